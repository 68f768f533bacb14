/*
 * A WPF main window that polls two PLC links through ActiveX communication controls and turns
 * register values into screen pages, alarm records, production counts, OEE figures, scan records
 * and CSV log lines, backed by a SQLite file beside the program. The constructor builds the pages,
 * loads the register lists from JSON and connects. connect_check then decides between a dialog, a
 * background reconnect loop or Connected, and Connected starts a worker that hooks data,
 * Code_ScannerAsync, bw2_start and refresh_method onto a half-second DispatcherTimer. Those
 * handlers share the counters, shift figures and active-alarm dictionary held in fields, so they
 * depend on running in subscription order on the UI thread. Each method that uses the static
 * SQLite connection opens it and closes it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices.ComTypes;
using LiveCharts.Wpf;

namespace sollaria
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        #region 跟plc有关的一些变量
        /// <summary>
        /// 警报数据寄存器起始点
        /// </summary>
        string warnning_register_title = "d";
        /// <summary>
        /// bw2_DoWork joins warnning_register_title with warnning_register plus 0..14, so the CB
        /// alarm words are read from "d200" through "d214".
        /// </summary>
        int warnning_register = 200;
        string warnning_register2_title = "d";
        /// <summary>
        /// bw2_DoWork reads "d0" through "d6" from this start through read_Double_Data40, which
        /// treats register numbers below 10 as single words, so each of these is one unsigned
        /// 16-bit word.
        /// </summary>
        int warnning_register2 = 0;
        /// <summary>
        /// 警报类别字典：前一键值为警报类型，后一键值为数据位置
        /// </summary>
        Dictionary<string, int> warnning_dict = new Dictionary<string, int>();
        /// <summary>
        /// 产品数据寄存器起始点
        /// </summary>
        string product_register_title = "d";
        int product_register = 6686;
        /// <summary>
        /// 设备状态数据寄存器起始点
        /// </summary>
        string running_register_title = "d";
        int running_register = 6770;
        /// <summary>
        /// Last run signal seen by running(): -1 before the first call, then 0 or 1; any value of 0
        /// or below counts as "not running" for the rising-edge insert.
        /// </summary>
        int running_save = -1;
        int curr_running_rowid = -1;
        /// <summary>
        /// 页面1数据寄存器起始点
        /// </summary>
        string page1_register_title = "d";
        int page1_register_start = 6658;
        int page1_data_num = 12;
        /// <summary>
        /// 页面3数据寄存器起始点
        /// </summary>
        string page3_register_title = "d";
        int page3_register_start = 6752;
        int page3_data_num = 9;

        string[] CB_tcpdata = { "D1000" };

        /// <summary>
        /// Default CB register list; Reset_data_Base_Json replaces it with the CB addresses from
        /// the JSON file, in file order. page1_update and Clear_data index it by that order.
        /// </summary>
        string[] CB_registers = { "D700", "D702", "D704", "D706", "D708", "D710", "D712", "D714", "D716" };
        /// <summary>
        /// Default FM register list, replaced by Reset_data_Base_Json in the same way as
        /// CB_registers; page3_update reads each entry through read_Double_Data40.
        /// </summary>
        string[] FM_registers = { "D2010", "D2012", "D2014", "D2006", "D178", "D2000", "D2002", "D2016", "D2018", "D1008", "D2020", "D2008" };

        /// <summary>
        /// 与39连接
        /// </summary>
        AxActProgTypeLib.AxActProgType axActProgType39 = new AxActProgTypeLib.AxActProgType();
        /// <summary>
        /// Fallback used by the 39 write methods when the Prog control throws; the 39 read path
        /// does not fall back to it.
        /// </summary>
        AxActUtlTypeLib.AxActUtlType axActUtlType39 = new AxActUtlTypeLib.AxActUtlType();
        /// <summary>
        /// 与40连接
        /// </summary>
        AxActProgTypeLib.AxActProgType axActProgType40 = new AxActProgTypeLib.AxActProgType();
        AxActUtlTypeLib.AxActUtlType axActUtlType40 = new AxActUtlTypeLib.AxActUtlType();
        /// <summary>
        /// 连接状态变量
        /// </summary>
        bool connected = false;
        /// <summary>
        /// Per-link flags set by connect39/connect40 on a zero return code and cleared by
        /// read_Data39/read_Data40 when a read returns a non-zero code; connected is the overall
        /// flag that Connected sets and the refresh methods test.
        /// </summary>
        bool connected39 = false;
        bool connected40 = false;
        /// <summary>
        /// 是否提醒连接信息
        /// </summary>
        bool connected_warnning = false;
        /// <summary>
        /// 当前是否采用通讯模式,是啧运行控制器,否则制冷控制器
        /// </summary>
        public bool tcp_mode = true;
        /// <summary>
        /// 当前页面的
        /// </summary>
        int page = 0;
        /// <summary>
        /// 页面更新的计时器
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        UserControl1 page1 = null;
        UserControl3 page3 = null;
        UserControl4 page4 = null;
        UserControl5 page5 = null;
        #endregion
        #region 一些变量
        /// <summary>
        /// 窗口状态
        /// </summary>
        int window_state = 2;
        /// <summary>
        /// 重连准备Flag
        /// </summary>
        bool First_start = true;
        /// <summary>
        /// 重连锁
        /// </summary>
        bool Auto_Connect_Locker = false;
        int warnning_state = 0;
        int error_type = 0;
        int save_minute = -1;
        int save_hour = -1;
        int save_shift = -1;
        int test_10Minute = -1;
        int last_signal = 0;
        /// <summary>
        /// 寄存器中的生产数量（用于记录产品生产的批次）
        /// </summary>
        int count = -1;
        /// <summary>
        /// 寄存器中的不合格数量（用于记录产品生产的批次）
        /// </summary>
        int count_defective = -1;
        /// <summary>
        /// 数据库行号
        /// </summary>
        int curr_rowid = -1;
        /// <summary>
        /// 从上次读取寄存器获取小时滚动计数
        /// </summary>
        int hour_product = 0;
        /// <summary>
        /// 小时内的不合格品计数
        /// </summary>
        int hour_product_defective = 0;
        /// <summary>
        /// 分钟内计数
        /// </summary>
        int minute_product = 0;

        /// <summary>
        /// Toggled by data() so its body runs on every second tick: with the 0.5 s timer that gives
        /// roughly one pass per second.
        /// </summary>
        int data_ex = 0;
        /// <summary>
        /// 第二天标志,第一次可写入
        /// </summary>
        bool ready_4_new_day = true;
        /// <summary>
        /// 用于有效小时的计时器
        /// </summary>
        int main_count = 0;
        int curr_day_rowid = -1;
        /// <summary>
        /// Set on the first pass of data() so the running and alarm time marks start from that
        /// moment, not from DateTime's default.
        /// </summary>
        private bool time_init = false;

        /// <summary>
        /// 测试数据
        /// </summary>
        int test_data = 70000;
        /// <summary>
        /// OEE批次
        /// </summary>
        public int test_num = 1;

        /// <summary>
        /// 更新锁
        /// </summary>
        private bool update_lock = false;
        /// <summary>
        /// 当前班次好品计数
        /// </summary>
        double shift_product = 0;
        /// <summary>
        /// 当前班次不合格品计数
        /// </summary>
        double shift_product_defective = 0;

        /// <summary>
        /// 设备启动log
        /// </summary>
        bool Is_warnning = false;
        /// <summary>
        /// Seconds of running and alarm time in the current hour, accumulated by data(), restored
        /// from the last Product row after a restart within the hour and zeroed at each hour
        /// rollover.
        /// </summary>
        bool Is_running = false;
        int Is_warnning_time = 0;
        int Is_running_time = 0;
#endregion
        #region 一些变量
        /// <summary>
        /// Lamp brushes for the connection indicators; color_init centres them after construction.
        /// </summary>
        System.Windows.Media.RadialGradientBrush brush_red = new System.Windows.Media.RadialGradientBrush(Color.FromRgb(255, 0, 0), Color.FromRgb(0,0,0));
        System.Windows.Media.RadialGradientBrush brush_green = new System.Windows.Media.RadialGradientBrush(Color.FromRgb(0, 255, 0), Color.FromRgb(0, 0, 0));
        System.Windows.Media.RadialGradientBrush brush_gray = new System.Windows.Media.RadialGradientBrush(Color.FromRgb(153, 153, 153), Color.FromRgb(0, 0, 0));
        /// <summary>
        /// Set by Connected after it checks connect_button; the next connect_Click consumes it and
        /// returns early when both links and the overall flag are already up.
        /// </summary>
        bool color_change_locker = false;
        #endregion
        #region 其他变量
        private Connect_Window_01 CW;
        private BackgroundWorker bw;
        private BackgroundWorker bw2;
        private BackgroundWorker init;
        private DateTime Running_start_time;
        private DateTime Warnning_start_time;
        private DateTime last_email_date;
        private TaskCompletionSource<MessageBoxResult> tcs;
        /// <summary>
        /// Static so other windows and the static helpers read the same language; ReadParameter
        /// picks the JSON file by it.
        /// </summary>
        public static App_Language curr_language;

        /// <summary>
        /// 单字寄存器列表
        /// </summary>
        int[] CB_S = { 700, 702, 704, 706, 708, 710, 712, 714, 716 };
        /// <summary>
        /// Register numbers on the 40 link that read_Double_Data40 treats as single words;
        /// Reset_data_Base_Json unions in the FM single_data addresses.
        /// </summary>
        int[] FM_S = { 1002, 1004, 1001, 1006, 1007, 1008 };
        Administrator_window_01 Aw1 = new Administrator_window_01();
        /// <summary>
        /// 翅带机比值压缩缓存
        /// </summary>
        List<double> Compress_buffer = new List<double>();
        /// <summary>
        /// work_No, work_St and tt are plain values held by the window.
        /// </summary>
        int tt = 0;
        byte work_No = 11;
        byte work_St = 22;
        bool timer_init = false;
        /// <summary>
        /// Bit weights 2^0..2^15 used by bw2_DoWork to peel set bits off an alarm word from the
        /// highest bit down.
        /// </summary>
        int[] pows_2 = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768 };

        /// <summary>
        /// 扫码相关
        /// </summary>
        int last_Scanner_sign = -1;
        /// <summary>
        /// Gate for OnPreviewTextInput: typed text reaches scannerInput only while
        /// Code_ScannerAsync has this set.
        /// </summary>
        bool is_Scanning = false;
        bool Save_Code = true;
        /// <summary>
        /// True while the duplicate-code dialog is open; scanner ticks that run meanwhile clear the
        /// input instead of reading it.
        /// </summary>
        bool Msg_Box_isDuplicate = false;
        /// <summary>
        /// Scanner text seen on the previous tick; a scan counts as finished when two consecutive
        /// ticks see the same non-empty text.
        /// </summary>
        string last_Scan_Code = null;
        /// <summary>
        /// Last accepted code; Get_CSV_Data_from_PLC writes it into one log line and then resets it
        /// to "/".
        /// </summary>
        string Curr_Code = "";

        /// <summary>
        /// 班次相关
        /// </summary>
        DateTime Shift_Today = DateTime.Now.Date;
        /// <summary>
        /// Class_Time holds six (hour, minute) pairs: shift 1 start and end, shift 2 start and end,
        /// shift 3 start and end; init_shift_list turns them into offsets from the first start.
        /// </summary>
        double[] Shift_times = String_to_DoubleList(Properties.Settings.Default.Class_Time);
        /// <summary>
        /// Offsets from the shift-1 start, one per Class_Time pair; get_shift compares against
        /// entries 2 and 4, and get_shift_Percentage also uses 1, 3 and 5 as shift ends.
        /// </summary>
        TimeSpan[] Shift_timeSpans = new TimeSpan[6];
        /// <summary>
        /// Day, night and third shift counts for the current production day, reloaded from
        /// Day_product each minute and used in the CSV lines and OEE.
        /// </summary>
        int[] shifts_products = new int[3];
        /// <summary>
        /// Expected pieces per running hour per shift, computed in init_shift_list from
        /// Product_exps and the ShiftN_Running_exps settings.
        /// </summary>
        double[] shifts_products_per_hour = new double[3];
        DateTime[] shifts = new DateTime[6];
        int shift1_end_hour = 17;
        int shift2_start_hour = 8;
        /// <summary>
        /// When true the constructor skips the connection attempts and goes straight to
        /// connect_check.
        /// </summary>
        bool off_line = false;
        int test_int = 1;

        /// <summary>
        /// One shared connection to DB.db in the program folder; data() replaces it with a new
        /// instance after a storage failure.
        /// </summary>
        private static SQLiteConnection sqlite = new SQLiteConnection("DataSource = " + System.AppDomain.CurrentDomain.BaseDirectory + "DB.db");
        /// <summary>
        /// Model text decoded from the 39 link by Product_editer; stored with Product and Items
        /// rows and used as the key for Code_Setting.
        /// </summary>
        public static string curr_Model = "Standard";
        /// <summary>
        /// Starts as "/" so the first scanner tick differs from curr_Model and loads the code
        /// settings through init_Code.
        /// </summary>
        public static string last_Model = "/";
        /// <summary>
        /// Header row for the daily parameter log; its columns line up with Get_CSV_Data_from_PLC:
        /// time, three shift counts, the code, 18 values read over the 40 link and 15 over the 39
        /// link.
        /// </summary>
        private static string csv_titles = "日期,白班产量,夜班产量,第三班产量,二维码,EFD下喷头流量（ml/min）,EFD上喷头流量（ml/min）,背部张紧力矩 [%],收波轮 #1 速度 %,收波轮 #2 速度 %,疏波轮 #3 速度 %,翅片峰数,传送带速度(HZ),拍板 速度(主电机转速比）,成型滚刀齿数,翅片高度 (毫米),稳波轮原点偏移（1/30）峰,切刀起始位置 (度),切刀速度 (deg/min),凸轮启动间波峰,凸轮加速间波峰,凸轮减速间波峰,凸轮停止间波峰,后压头开始位置,后压头保持位置,后压头预压紧位置,后压头压紧位置,后压头安装边板位置,后压头升降安装边板位置,后压头升降芯体位置,拍板升降最终位置,拍板升降晃动位置,左侧合模开始位置,左侧合模最终位置,右侧合模开始位置,右侧合模最终位置,组装机气源压力,翅带机气源压力";
        /// <summary>
        /// English header row, written as the second line of a new parameter log file.
        /// </summary>
        private static string csv_titles_EN = "Time,Day shift production,Night shift production,Third shift production,QR-Code,EFD Down-nozzle flow（ml/min）,EFD Up-nozzle flow（ml/min）,Back tension torque [%],Packup #1 speed %,Packup #2 speed %,Pullout #3 speed %,Fin Length peaks number,Conveyor speed(HZ),Tamper speed(Main motor speed ratio）,Form roll teeth number,Fin height (mm),Scroll home offset(1/30)peak,Guillotine Home(deg),Guillotine V(deg/min),CAM start points,CAM acceleration points,CAM deceleration points,CAM end points,Compress start (mm),compress hold position(mm),Compress pre(mm),Compress full(mm),Compress hold(mm),Compress lift hold(mm),Compress assemble core(mm),Tamper final position(mm),Tamper offset pos(mm),LHS header start (mm),LHS header final (mm),RHS header start (mm),RHS header final(mm),CB air pressure,FM air pressure";
        /// <summary>
        /// Header row for WriteFile_Product_Log files.
        /// </summary>
        private static string csv_product_titles = "日期,产量,运行时间(分钟),报警时间(分钟)";
        #endregion
        #region 事件
        /// <summary>
        /// Static events raised by this window for the pages and other windows that subscribe to
        /// them; they are invoked directly, so each needs a subscriber before it is raised.
        /// </summary>
        public static event Text_Load Text_Load_Event;
        public static event Value_Load Value_Load_Event;
        public static event P3_Value_Load P3_Value_Load_Event;
        public static event P4_CSV_Load P4_CSV_Load_Event;
        public static event P5_Warnning_Load P5_Warnning_Load_Event;
        public static event Language_Change Language_Change_Event;
        public static event Test_Load Test_Load_Event;
        #endregion
        /// <summary>
        /// Order matters here: the pages must exist before Reset_data_Base_Json writes their
        /// titles, and Reset_Max_Base_Setting needs those titles to size its value arrays.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            Logo1();
            Logo3();
            // Called before any connection, so only the default labels are written.
            Product_editer(0,0,0);
            TextBox_KeyDown_init();
            color_init();
            init_shift_list();
            // normal_end closes every other window of the application when this one closes.
            Closing += normal_end;
            Language_Change_Event += Language_init;

            page1 = new UserControl1();
            page3 = new UserControl3();
            page4 = new UserControl4();
            page5 = new UserControl5();
            CW = new Connect_Window_01();
            // Filters keyboard input into the scanner box so it is accepted only while a scan is
            // requested.
            scannerInput.PreviewTextInput += this.OnPreviewTextInput;

            // In test mode no PLC connection is attempted and the chart button is disabled.
            if (Properties.Settings.Default.Test＿Mode)
            {
                Chart_button.IsEnabled = false;
            }
            else
            {
                // Dispatcher.Invoke from the UI thread runs inline, so both blocking Open calls
                // finish before connect_check decides what to show; connect_check may close the
                // window if the user cancels.
                Dispatcher.Invoke(new Action(
                    () =>
                    {
                        if (!off_line)
                        {
                            connect39();
                            connect40();
                        }
                        connect_check();
                    }
                ));
                Test_block.Visibility = Visibility.Collapsed;
                Test_button.Visibility = Visibility.Collapsed;
                test_running.Visibility = Visibility.Collapsed;
            }
            // Online test mode shows the test controls again after the branch above collapsed
            // them.
            if(sollaria.Properties.Settings.Default.Online_Test_Mode)
            {
                Test_block.Visibility = Visibility.Visible;
                Test_button.Visibility = Visibility.Visible;
                test_running.Visibility = Visibility.Visible;
            }

            // Lets the chart pull the last 20 compressed ratio values on demand.
            Line_Chart.Compress_Value_Load_Event += Compress_reader;

            Administrator_window_01.Clear_Data_Event += Clear_data;

            Shift_window_01.Shift_Update_Event += init_shift_list;

            Scanner_Window1.Scanner_Update_Event += init_scanner_set;

            // The first load uses whatever curr_language holds at this point; language_wait on
            // Loaded raises Language_Change_Event, whose Language_init handler reloads the lists
            // for the saved language.
            Reset_data_Base_Json();
            Reset_Max_Base_Setting();
            curr_language = (App_Language)Properties.Settings.Default.Language;
            Loaded += language_wait;

            OEE_Time.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
        }

        /// <summary>
        /// 状态灯画刷初始化
        /// </summary>
        private void color_init()
        {
            // Centres each gradient with radius 1 so the lamps show a bright centre fading to
            // black at the edge.
            brush_red.Center = new Point(0.5, 0.5);
            brush_red.GradientOrigin = new Point(0.5, 0.5);
            brush_red.RadiusX = 1;
            brush_red.RadiusY = 1;
            brush_green.Center = new Point(0.5, 0.5);
            brush_green.GradientOrigin = new Point(0.5, 0.5);
            brush_green.RadiusX = 1;
            brush_green.RadiusY = 1;
            brush_gray.Center = new Point(0.5, 0.5);
            brush_gray.GradientOrigin = new Point(0.5, 0.5);
            brush_gray.RadiusX = 1;
            brush_gray.RadiusY = 1;
        }

        #region 对json参数的操作
        /// <summary>
        /// 读取一个json文件
        /// </summary>
        /// <param name="jsonfile"></param>
        /// <returns></returns>
        public string Readjson(string jsonfile)
        {
            // Parses the whole file as one JSON token and returns it re-serialised as text; IO and
            // parse errors propagate to ReadParameter.
            using (StreamReader fopen = File.OpenText(jsonfile))
            {
                using (JsonTextReader fget = new JsonTextReader(fopen))
                {
                    return JToken.ReadFrom(fget).ToString();
                }
            }
        }
        /// <summary>
        /// 写入一个json文件
        /// </summary>
        /// <param name="jsonfile"></param>
        /// <param name="jObject"></param>
        public void Writejson(string jsonfile, JObject jObject)
        {
            // Overwrites the file with the object's JSON text.
            using (StreamWriter sw = new StreamWriter(jsonfile))
            {
                sw.Write(jObject.ToString());
            }
        }

        /// <summary>
        /// 写入json初始文件(更新json文件需要，先更新此文件）
        /// </summary>
        public void init_items()
        {           
            // Writes a two-entry sample list to Default_Data.json, replacing the file; Json.NET
            // writes each View_Item's public fields with the enums as numbers, which is the shape
            // ReadParameter expects.
            View_Item item = new View_Item("测试名", Data_Page.CB, "X114", Data_Type.double_data);
            View_Item item2 = new View_Item("测试名2", Data_Page.CB, "X514", Data_Type.double_data);

            View_Item[] arrays = { item, item2 };
            string list = JsonConvert.SerializeObject(arrays);
            StreamWriter file = new StreamWriter("Default_Data.json");
            file.Write(list);
            file.Close();
            Console.WriteLine(list);
        }

        /// <summary>
        /// 读取json参数
        /// </summary>
        /// <returns></returns>
        public View_Item[] ReadParameter()
        {
            // Chooses Default_Data.json for ZH and Default_Data_EN.json otherwise; on any read or
            // parse error it shows the message and returns null.
            try
            {
                View_Item[] arrays = JsonConvert.DeserializeObject<View_Item[]>(Readjson(curr_language==App_Language.ZH? "Default_Data.json":"Default_Data_EN.json"));
                return arrays;
            }
            catch (Exception e)
            {
                MessageBox.Show("读取配置参数出现异常!" + e);
                return null;
            }
        }

        /// <summary>
        /// Splits the configured items into CB and FM lists in file order; with aw1_only only the
        /// admin window's titles are refreshed and the live registers and page titles stay as they
        /// are.
        /// </summary>
        public void Reset_data_Base_Json(bool aw1_only = false)
        {
            List<string> CB_title_list = new List<string>();
            List<string> CB_register_list = new List<string>();
            List<int> CB_S_list = new List<int>();
            List<string> FM_title_list = new List<string>();
            List<string> FM_register_list = new List<string>();
            List<int> FM_S_list = new List<int>();

            foreach (View_Item item in ReadParameter())
            {
                if (item.data_Page == Data_Page.CB)
                {
                    CB_title_list.Add(item.name);
                    CB_register_list.Add(item.address);
                    if (item.data_Type == Data_Type.single_data)
                    {
                        // The address must be one letter followed by digits: "D700" gives 700,
                        // while other text makes int.Parse throw.
                        CB_S_list.Add(int.Parse(item.address.Substring(1)));
                    }
                }
                else if (item.data_Page == Data_Page.FM)
                {
                    FM_title_list.Add(item.name);
                    FM_register_list.Add(item.address);
                    if(item.data_Type == Data_Type.single_data)
                    {
                        FM_S_list.Add(int.Parse(item.address.Substring(1)));
                    }
                }
            }
            if (!aw1_only)
            {
                CB_registers = CB_register_list.ToArray();
                page1.titles = CB_title_list.ToArray();
                // Union keeps the existing single-word numbers and drops duplicates, so this
                // method only ever adds entries to CB_S and FM_S.
                CB_S = CB_S.Union(CB_S_list.ToArray()).ToArray();
                page1.set_titles();
                FM_registers = FM_register_list.ToArray();
                page3.titles = FM_title_list.ToArray();
                FM_S = FM_S.Union(FM_S_list.ToArray()).ToArray();
                page3.set_titles();
            }
            // The admin window gets the same title lists so Geng_CheckBox can build one checkbox
            // per register, in the order Clear_data indexes.
            Aw1.CB_titles = CB_title_list.ToArray();
            Aw1.FM_titles = FM_title_list.ToArray();
            Aw1.Geng_CheckBox();
        }

        public void Reset_Max_Base_Setting()
        {
            // Pads or truncates the saved maxima to the title count, so a page with 5 titles and
            // the setting "10,20" gets [10,20,100000,100000,100000].
            page1.set_titles(String_to_DoubleList(Properties.Settings.Default.CB_max_values, page1.titles.Length));
            page3.set_titles(String_to_DoubleList(Properties.Settings.Default.FM_max_values, page3.titles.Length));
        }

        private static double[] String_to_DoubleList(string s, int Padding = -1)
        {
            // An empty setting splits into one empty field and double.Parse throws; the fields are
            // parsed with the current culture.
            string[] ss = s.Split(',');
            // A negative Padding keeps exactly as many values as the text has; otherwise the
            // result has Padding slots.
            double[] d = new double[Padding < 0 ? ss.Length : Padding];
            for (int i = 0; i < d.Length; i++)
            {
                if(i < ss.Length)
                {
                    d[i] = double.Parse(ss[i]);
                }
                else
                {
                    // Slots past the end of the text get 100000.
                    d[i] = 100000;
                }
            }
            return d;
        }
        #endregion

        #region 连接PLC
        private void data_reset()
        {
            // Zeroes the per-connection counters; count = -1 makes the next data() pass take the
            // current PLC count as its baseline instead of adding the whole register as new
            // production.
            warnning_state = 0;
            error_type = 0;
            save_minute = -1;
            save_hour = -1;
            last_signal = 0;
            count = -1;
            hour_product = 0;
            main_count = 0;
        }
        /// <summary>
        /// 同步与39连接
        /// </summary>
        private void connect39()
        {
            // Each call builds a fresh Prog control, so repeated reconnects do not reuse a control
            // whose Open failed.
            data_reset();
            axActProgType39 = new AxActProgTypeLib.AxActProgType();
            int lRetCode;
            // Creates the ActiveX instances before their properties are set.
            axActProgType39.CreateControl();
            axActUtlType39.CreateControl();
            try
            {
                axActProgType39.ActUnitType = 44;        //CPU单元指定
                axActProgType39.ActProtocolType = 5;
                axActProgType39.ActPassword = ""; ;       //密码指定
                axActProgType39.ActHostAddress = "192.168.1.39";  //IP地址指定
                // Open returns 0 on success; any other code leaves connected39 false, and an
                // exception shows its message and returns without changing the flag.
                lRetCode = axActProgType39.Open();        //连接开始
            }
            catch (Exception e)
            {
                //连接失败显示
                System.Windows.MessageBox.Show(e.Message, this.Name);
                return;
            }
            // Both outcomes uncheck the button; Connected checks it again once the link state is
            // settled.
            if (lRetCode == 0)
            {
                //连接成功
                connected39 = true;
                this.connect_button.IsChecked = false;
            }
            else
            {
                //连接失败
                this.connect_button.IsChecked = false;
            }
        }
        /// <summary>
        /// 异步与39连接，
        /// </summary>
        private async void connect39_async()
        {
            // Same steps as connect39, with only Open run on a thread-pool thread so the UI keeps
            // responding while it waits.
            data_reset();
            axActProgType39 = new AxActProgTypeLib.AxActProgType();
            axActProgType39.CreateControl();
            axActUtlType39.CreateControl();
            int iReturnCode;
            try
            {
                axActProgType39.ActUnitType = 44;        //CPU单元指定
                axActProgType39.ActProtocolType = 5;
                axActProgType39.ActPassword = ""; ;       //密码指定
                axActProgType39.ActHostAddress = "192.168.1.39";  //IP地址指定

                // The await resumes on the UI thread, so the flag and button below are set there.
                iReturnCode = await Task.Run(() =>
                {
                    return axActProgType39.Open();
                });

            }
            catch (Exception e)
            {
                //连接失败显示
                System.Windows.MessageBox.Show(e.Message, this.Name);
                return;
            }
            if (iReturnCode == 0)
            {
                //连接成功
                connected39 = true;
                this.connect_button.IsChecked = false;
            }
            else
            {
                //连接失败
                this.connect_button.IsChecked = false;
            }
        }

        /// <summary>
        /// 同步与40连接
        /// </summary>
        private void connect40()
        {
            // Unlike connect39 this does not call data_reset, so reconnecting only the 40 link
            // keeps the production counters.
            axActProgType40 = new AxActProgTypeLib.AxActProgType();
            int lRetCode;
            axActProgType40.CreateControl();
            axActUtlType40.CreateControl();
            try
            {
                axActProgType40.ActUnitType = 44;        //CPU单元指定
                axActProgType40.ActProtocolType = 5;
                axActProgType40.ActPassword = ""; ;       //密码指定
                axActProgType40.ActHostAddress = "192.168.1.40";  //IP地址指定   
                lRetCode = axActProgType40.Open();        //连接开始
            }
            catch (Exception e)
            {
                //连接失败显示
                System.Windows.MessageBox.Show(e.Message, this.Name);
                return;
            }
            if (lRetCode == 0)
            {
                //连接成功
                connected40 = true;
                this.connect_button.IsChecked = false;
            }
            else
            {
                //连接失败
                this.connect_button.IsChecked = false;
            }
        }
        /// <summary>
        /// 检查连接状态，如有异常断开则提示重设
        /// </summary>
        private void connect_check()
        {
            // First_start routes the very first check to the dialog below; afterwards, with
            // Auto_Reconnect on and either link down, a banner and a background retry loop take
            // over.
            if(!First_start && Properties.Settings.Default.Auto_Reconnect && (!connected40 || !connected39))
            {
                Connect39_Status.Fill = connected39 ? brush_green : brush_gray;
                Connect40_Status.Fill = connected40 ? brush_green : brush_gray;
                Top_Message_box.Visibility = Visibility.Visible;
                // The banner lists the down links: with only 39 down it reads "连接已断开:组装机", and
                // with both down "连接已断开:组装机,翅带机".
                Top_Message_box.Text = "连接已断开:" + (connected39 ? "" : "组装机") + (connected40 || connected39 ? "" : ",") + (connected40 ? "" : "翅带机");
                // Auto_Connect_Locker keeps a second check from starting another retry loop while
                // one is running.
                if (!Auto_Connect_Locker)
                {
                    Task wait = Task.Run(()=>{
                        // The loop ends when both links are up or Auto_Reconnect is switched off;
                        // each pass waits 30 s before trying.
                        while(Properties.Settings.Default.Auto_Reconnect && (!connected39 || !connected40))
                        {
                            Thread.Sleep(30*1000);
                            // The connect calls touch UI controls and the ActiveX controls, so
                            // they are marshalled to the UI thread; Invoke blocks the loop until
                            // they finish.
                            this.Dispatcher.Invoke(new Action(
                                () => {
                                    Top_Message_box.Text = "正在尝试重连";
                                    if (!connected39) connect39();
                                    if (!connected40) connect40();
                                    Top_Message_box.Text = "连接已断开:" + (connected39 ? "" : "组装机") + (connected40 || connected39 ? "" : ",") + (connected40 ? "" : "翅带机");

                                }
                            ));
                        }
                        // When the loop ends the banner is hidden, the lamps refreshed and
                        // Connected called, which starts polling again.
                        this.Dispatcher.Invoke(new Action(
                                () => {
                                    Top_Message_box.Visibility = Visibility.Collapsed;
                                    Connect39_Status.Fill = connected39 ? brush_green : brush_gray;
                                    Connect40_Status.Fill = connected40 ? brush_green : brush_gray;
                                    Connected();
                                }
                            ));
                        // Cleared only by the task itself, after its final UI update, so a new
                        // loop can start on a later disconnect.
                        Auto_Connect_Locker = false;
                    });
                    // Set right after the task starts; the task's first 30 s sleep keeps it from
                    // clearing the flag before this line runs.
                    Auto_Connect_Locker = true;
                }
            }
            else if(!connected40 || !connected39)
            {
                // Names the one link that is up, or reports that none is.
                string Current_message = connected39 ? "仅连接了组装机" : connected40 ? "仅连接了翅带机" : "未连接任何机器";
                // The default button is Cancel; Cancel closes this window, OK carries on with
                // whatever is connected.
                switch (System.Windows.Forms.MessageBox.Show( Current_message +",要继续吗?","确认", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2))
                {
                    case System.Windows.Forms.DialogResult.Cancel:
                        Close();
                        return;
                    case System.Windows.Forms.DialogResult.OK:
                        Connect39_Status.Fill = connected39 ? brush_green : brush_gray;
                        Connect40_Status.Fill = connected40 ? brush_green : brush_gray;
                        // With one link up the half-connected button appears and polling starts on
                        // that link alone.
                        if(connected40 || connected39)
                        {
                            connect_half_button.Visibility = Visibility.Visible;
                            connect_half_button.IsChecked = false;
                            Connected();
                        }
                        else
                        {
                            // With no link up the timer is stopped and any running worker is asked
                            // to cancel.
                            connect_half_button.Visibility = Visibility.Hidden;
                            connect_button.IsChecked = false;
                            connected = false;
                            if(bw != null && bw.IsBusy)
                            {
                                timer.Stop();
                                bw.CancelAsync();
                            }
                        }
                        // Both dialog outcomes return here, so the code below runs only when both
                        // links are up or after the banner branch above.
                        First_start = false;
                        return;
                }
            }
            // Also reached after the banner branch, so Connected runs at once with the links as
            // they stand, while the retry loop keeps running.
            First_start = false;
            connect_half_button.Visibility = Visibility.Hidden;
            Connect39_Status.Fill = connected39 ? brush_green : brush_gray;
            Connect40_Status.Fill = connected40 ? brush_green : brush_gray;
            Connected();
        }
        private void Connected()
        {
            // Set before the writes so the refresh methods treat the window as connected even if a
            // write below throws.
            connected = true;
            try
            {
                // Writes 1 to D750 on the 39 link and to D650 on the 40 link; the return values
                // are not checked.
                write_Data39("D750", "1");
                write_Data40("D650", "1");             
                // Marks the button check as done by code so the next connect_Click can tell it
                // apart from a user click.
                color_change_locker = true;
                connect_button.IsChecked = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
            // Each call starts a new worker, but bw_DoWork attaches the timer handlers only once.
            bw_start();
        }
        /// <summary>
        /// 连接按钮被点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void connect_Click(object sender, RoutedEventArgs e)
        {
            // Consumes the flag set by Connected; when everything is already connected the click
            // does nothing more.
            if (color_change_locker)
            {
                color_change_locker = false;
                if (connected && connected39 && connected40)
                {
                    return;
                }
            }
            // Only the links that are down are reopened, then connect_check decides what to show.
            if (!connected39)
                connect39();
            if (!connected40)
                connect40();
            connect_check();
        }
        #endregion
        #region 对PLC的读写函数
        /// <summary>
        /// 39read
        /// </summary>
        /// <param name="devName"></param>
        /// <returns></returns>
        private string[] read_Data39(string devName)
        {
            // Returns one signed 16-bit value as text: "0" when the link is down or the read
            // fails, "123" after an exception.
            if(!connected39)
            {
                return new string[] { "0" };
            }
            int lRetCode;
            int iSize = 1;
            short[] wData = new short[iSize];
            try
            {
                try
                {
                    // ReadDeviceBlock2 fills one 16-bit word; a word holding 0xFFFF comes back as
                    // "-1".
                    lRetCode = axActProgType39.ReadDeviceBlock2(devName, iSize, out wData[0]);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message + "************0************" + devName, this.Name);
                    return new string[] { "123" };
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message + "************************" + devName, this.Name);
                return new string[] { "123" };
            }

            // Return code 0 means the word in wData is valid.
            if (lRetCode == 0)
            {
                string[] ans = new string[iSize];
                for (int i = 0; i < iSize; i++)
                {
                    ans[i] = wData[i].ToString();
                }
                return ans;
            }
            else
            {
                // A failed read marks the link down and runs connect_check, which may start the
                // retry loop or show the dialog, before returning "0".
                connected39 = false;
                connect_check();
                return new string[] { "0" };
            }
        }

        /// <summary>
        /// 40read
        /// </summary>
        /// <param name="devName"></param>
        /// <returns></returns>
        private string[] read_Data40(string devName)
        {            
            // Same contract as read_Data39, except that an exception returns "-1" instead of
            // "123".
            if(!connected40)
            {
                return new string[] { "0" };
            }
            int lRetCode;
            int iSize = 1;
            short[] wData = new short[iSize];
            try
            {
                try
                {
                    lRetCode = axActProgType40.ReadDeviceBlock2(devName, iSize, out wData[0]);
                }
                catch (Exception e)
                {
                    System.Windows.MessageBox.Show(e.Message + "**********内***********"+ devName, this.Name);
                    // After the message the Utl control is tried, but "-1" is returned whatever
                    // that read gives.
                    lRetCode = axActUtlType40.ReadDeviceBlock2(devName, iSize, out wData[0]);
                    return new string[] { "-1" };
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message +"**********外***********" + devName, this.Name);
                return new string[] { "-1" };
            }

            if (lRetCode == 0)
            {
                string[] ans = new string[iSize];
                for (int i = 0; i < iSize; i++)
                {
                    ans[i] = wData[i].ToString();
                }
                return ans;
            }
            else
            {
                connected40 = false;
                connect_check();
                return new string[] { "0" };
            }
        }

        /// <summary>
        /// 39获取双位寄存器值
        /// </summary>
        /// <param name="devName"></param>
        /// <returns></returns>
        private int read_Double_Data39(string devName)
        {
            // The high word is the next register number with the same prefix letter: "D700" pairs
            // with "D701", "d730" with "d731".
            string devName2 = devName[0].ToString() + (int.Parse(devName.Substring(1)) + 1).ToString();
            // The low word is read first and always.
            int ans = int.Parse(read_Data39(devName)[0]);
            // Makes the low word unsigned: -2 becomes 65534.
            ans += ans < 0 ? 65536 : 0;
            // Numbers listed in CB_S return the low word alone; others add the signed high word
            // times 65536, so low -2 and high 1 give 65536 + 65534 = 131070, and high -1 gives a
            // negative result.
            return (CB_S.Contains(int.Parse(devName.Substring(1))))? ans: (int.Parse(read_Data39(devName2)[0]))* 65536 + ans;
        }

        /// <summary>
        /// 40获取双位寄存器值
        /// </summary>
        /// <param name="devName"></param>
        /// <returns></returns>
        private int read_Double_Data40(string devName)
        {
            // Same pairing as read_Double_Data39 for the 40 link.
            string devName2 = devName[0].ToString() + (int.Parse(devName.Substring(1))+1).ToString();
            int ans = int.Parse(read_Data40(devName)[0]);
            ans += ans < 0 ? 65536 : 0;
            // Register numbers below 10 or listed in FM_S return only the unsigned low word, so
            // "d3" holding 0x8001 gives 32769.
            return (FM_S.Contains(int.Parse(devName.Substring(1))) || (int.Parse(devName.Substring(1)) < 10)) ? ans : (int.Parse(read_Data40(devName2)[0])) * 65536 + ans;
        }

        /// <summary>
        /// 40write
        /// </summary>
        /// <param name="szDeviceName"></param>
        /// <param name="input"></param>
        /// <returns>成功返回true 失败返回false</returns>
        private bool write_Data40(string szDeviceName, string input)
        {
            // Writes one 16-bit word to the 40 link; the connection flag is not checked before the
            // write.
            int iReturnCode;
            int iSize = 1;
            short[] wData;

            int iRepeat = 1;
            wData = new short[iSize];
            for (int i = 0; i < iRepeat; i++)
            {
                try
                {
                    // Text outside -32768..32767 or non-numeric text makes Convert.ToInt16 throw,
                    // and that exception reaches the caller.
                    wData[i] = Convert.ToInt16(input);
                }
                catch { wData[i] = Convert.ToInt16(input); }
            }

            try
            {
                // The Utl control is used only when the Prog call throws; a non-zero return code
                // from Prog is not retried.
                iReturnCode = axActProgType40.WriteDeviceBlock2(szDeviceName, iSize, ref wData[0]);
            }
            catch
            {
                iReturnCode = axActUtlType40.WriteDeviceBlock2(szDeviceName, iSize, ref wData[0]);
            }
            // True only for return code 0.
            return iReturnCode == 0;
        }

        /// <summary>
        /// 39write
        /// </summary>
        /// <param name="szDeviceName"></param>
        /// <param name="input"></param>
        /// <returns>成功返回true 失败返回false</returns>
        private bool write_Data39(string szDeviceName, string input)
        {
            // Same as write_Data40 for the 39 link, with the Prog control first and the Utl
            // control after an exception.
            int iReturnCode;
            int iSize = 1;
            short[] wData;

            int iRepeat = 1;
            wData = new short[iSize];
            for (int i = 0; i < iRepeat; i++)
            {
                try
                {
                    wData[i] = Convert.ToInt16(input);
                }
                catch { wData[i] = Convert.ToInt16(input); }
            }

            try
            {
                iReturnCode = axActProgType39.WriteDeviceBlock2(szDeviceName, iSize, ref wData[0]);
            }
            catch
            {
                iReturnCode = axActUtlType39.WriteDeviceBlock2(szDeviceName, iSize, ref wData[0]);
            }
            return iReturnCode == 0;
        }

        /// <summary>
        /// 39 双位 write
        /// </summary>
        /// <param name="szDeviceName"></param>
        /// <param name="input"></param>
        /// <returns>两个字都写入成功返回true</returns>
        private bool write_Double_Data39(string szDeviceName, string input)
        {
            // Writes the same text to both words, and the first result is kept so the second write
            // is attempted even when the first fails.
            bool written = write_Data39(szDeviceName, input);
            string szDeviceName2 = szDeviceName[0].ToString() + (int.Parse(szDeviceName.Substring(1)) + 1).ToString();
            // "0" clears a 32-bit value; a non-zero input such as "5" puts 5 in both words, which
            // read_Double_Data39 reads back as 5 * 65536 + 5 = 327685.
            return write_Data39(szDeviceName2, input) && written;
        }

        /// <summary>
        /// 40 双位 write
        /// </summary>
        /// <param name="szDeviceName"></param>
        /// <param name="input"></param>
        /// <returns>两个字都写入成功返回true</returns>
        private bool write_Double_Data40(string szDeviceName, string input)
        {
            // Same two-word write for the 40 link.
            bool written = write_Data40(szDeviceName, input);
            string szDeviceName2 = szDeviceName[0].ToString() + (int.Parse(szDeviceName.Substring(1)) + 1).ToString();
            return write_Data40(szDeviceName2, input) && written;
        }

        /// <summary>
        /// 用于tcp的输入
        /// </summary>
        /// <param name="devName"></param>
        /// <returns></returns>
        private string[] read_Data_bit(string devName)
        {
            // Reads 200 consecutive words from the 40 link starting at devName, falling back to
            // the Utl control when the Prog call throws.
            int lRetCode;
            int iSize = 200;
            short[] wData = new short[iSize];
            try
            {
                try
                {
                    lRetCode = axActProgType40.ReadDeviceBlock2(devName, iSize, out wData[0]);
                }
                catch
                {
                    lRetCode = axActUtlType40.ReadDeviceBlock2(devName, iSize, out wData[0]);
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message, this.Name);
                return new string[] { "" };
            }

            if (lRetCode == 0)
            {
                string[] ans = new string[iSize];
                for (int i = 0; i < iSize; i++)
                {
                    ans[i] = wData[i].ToString();
                }
                return ans;
            }
            // A non-zero code is returned as one entry, for example "error:0x0000000a" for code
            // 10; an exception returns one empty string.
            return new string[] { "error:" + string.Format("0x{0:x8}", lRetCode) };
        }
        #endregion
        #region 按钮点击事件
        /// <summary>
        /// 管理界面打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Register_Button_Click(object sender, RoutedEventArgs e)
        {
            // A new admin window is built each time and its title lists are filled before it is
            // shown; the live register lists are left as they are.
            Aw1 = new Administrator_window_01(this);
            Reset_data_Base_Json(true);

            Aw1.Closed += Aw1_Closed;
            // A window that has just been created is not active, so it is always shown here.
            if (Aw1 == null || !Aw1.IsActive)
            {
                Aw1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Aw1.Show();
            }
        }
        /// <summary>
        /// AW1关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Aw1_Closed(object sender, EventArgs e)
        {
            // Replaces the closed window with a new one, which Reset_data_Base_Json fills on its
            // next call.
            Aw1 = new Administrator_window_01(this);
        }
        #endregion
        /// <summary>
        /// 按键关注
        /// </summary>
        private void TextBox_KeyDown_init()
        {
            // Hooks the worker ID box so Enter triggers the lookup.
            Worker_Num_Input.KeyDown += new System.Windows.Input.KeyEventHandler(Worker_Num_Input_KeyDown);
        }
        /// <summary>
        /// 工号文本框按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_Num_Input_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers the lookup; the parameterised query looks up the typed ID in the
            // Worker table.
            if (e.Key == Key.Return)
            {
                // The connection is opened and closed around the lookup; the transaction only
                // wraps the read.
                sqlite.Open();
                using (var tr = sqlite.BeginTransaction())
                {
                    using (var command = sqlite.CreateCommand())
                    {
                        // Columns are read by position: 0 holds the name and 2 the department, so
                        // the Worker table's column order must stay as it is.
                        command.CommandText = "SELECT * from Worker Where id = @id";
                        command.Parameters.AddWithValue("@id", Worker_Num_Input.Text);
                        SQLiteDataReader reader = command.ExecuteReader();
                        if (!reader.HasRows)
                        {
                            switch (curr_language)
                            {
                                case App_Language.ZH: MessageBox.Show("未找到工号 " + Worker_Num_Input.Text + "\n 请重新输入", "消息"); break;
                                case App_Language.EN: MessageBox.Show("ID not found " + Worker_Num_Input.Text + "\n please enter again", "Message"); break;
                            }
                        }
                        else
                        {
                            reader.Read();
                            switch (curr_language)
                            {
                                case App_Language.ZH:
                                    Worker_name.Text = "   姓名: " + reader.GetString(0);
                                    Worker_Dep.Text = "   部门: " + reader.GetString(2);
                                    break;
                                case App_Language.EN:
                                    Worker_name.Text = "   Name: " + reader.GetString(0);
                                    Worker_Dep.Text = "   Dep.: " + reader.GetString(2);
                                    break;
                            }
                            
                            reader.Close();
                        }
                        tr.Commit();
                    }
                }
                sqlite.Close();
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear_data(List<string> Check_list)
        {
            // Each entry is a page letter followed by a separator and an index: "C_3" zeroes both
            // words of CB_registers[3], "F_0" those of FM_registers[0].
            bool reset = true;
            foreach (string item in Check_list)
            {
                if (item[0] == 'C')
                {
                    // The AND keeps reset false once any write fails; an empty list reports
                    // success.
                    reset &= write_Double_Data39(CB_registers[int.Parse(item.Substring(2))], "0");
                }
                else if (item[0] == 'F')
                {
                    reset &= write_Double_Data40(FM_registers[int.Parse(item.Substring(2))], "0");
                }
            }
            switch (curr_language)
            {
                case App_Language.ZH: MessageBox.Show(reset ? "所选数据已重置" : "重置失败", "提示"); break;
                case App_Language.EN: MessageBox.Show(reset ? "Selected data has been reset" : "Reset failed", "Message"); break;
            }

        }

        #region Log操作

        #region scanner_log
        private void Log_Method(object sender, EventArgs e)
        {
            // Writes a placeholder line to the parameter log at most once per 60 minutes; the last
            // write time is kept in settings, so the interval carries across restarts.
            DateTime now = System.DateTime.Now;

            if ((now - Properties.Settings.Default.Last_log_date).TotalMinutes >= 60)
            {
                WriteFile_Log("", string.Format("{0},数据1,数据2", now));

                Properties.Settings.Default.Last_log_date = now;
                Properties.Settings.Default.Save();

            }
        }
        /// <summary>
        /// 页面3 数据更新 定时方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void refresh_method(object sender, EventArgs e)
        {
            // Runs on every timer tick; the "connect" message is shown once and later ticks return
            // quietly while disconnected.
            if (!connected)
            {
                if (!connected_warnning)
                {
                    switch (curr_language)
                    {
                        case App_Language.ZH: MessageBox.Show("请连接PLC", "消息"); break;
                        case App_Language.EN: MessageBox.Show("Please connect to PLC", "Message"); break;
                    }
                        connected_warnning = true;
                }
                return;
            }
            // The tcp_update values are refreshed on every tick whatever page is open; Invoke from
            // the timer's UI thread runs inline.
            this.Dispatcher.Invoke(new Action(tcp_update));

            // page decides which page also gets fresh values; pages 2 and 5 need nothing per tick.
            if (page == 1)
            {
                this.Dispatcher.Invoke(new Action(page1_update));
                return;
            }
            if (page == 2)
            {
                return;
            }
            if (page == 3)
            {
                this.Dispatcher.Invoke(new Action(page3_update));
                return;

            }
            if (page == 4)
            {
                this.Dispatcher.Invoke(new Action(page4_update));
                // Page 4 loads its CSV only once: page is reset to 0 so later ticks skip it until
                // page4_Click sets it again.
                page = 0;
                return;
            }
            if (page == 5)
            {
                return;
            }
        }

        /// <summary>
        /// 无视窗口式的数据刷新
        /// </summary>
        private void tcp_update()
        {
            // Reads a fixed set of registers into CW's fields each tick, with the same once-only
            // message when disconnected.
            if (!connected)
            {
                if (!connected_warnning)
                {
                    switch (curr_language)
                    {
                        case App_Language.ZH: MessageBox.Show("请连接PLC", "消息"); break;
                        case App_Language.EN: MessageBox.Show("Please connect to PLC", "Message"); break;
                    }
                    connected_warnning = true;
                }
                return;
            }
            // Returns byte y of the double-word value in BitConverter order, which is low byte
            // first on little-endian machines: 0x1234 gives 0x34 for y = 0 and 0x12 for y = 1.
            Func<string, int, byte> cb = delegate (string x, int y) { return BitConverter.GetBytes(read_Double_Data39(x))[y]; };
            try
            {
                // If CW.Not_null throws, a new CW instance is created before the fields are
                // written.
                CW.Not_null();
            }
            catch
            {
                CW = new Connect_Window_01();
                
            }
            // G_num takes D1000's second and first bytes and D1002's first byte.
            CW.G_num[0] = cb("D1000", 1);
            CW.G_num[1] = cb("D1000", 0);
            CW.G_num[2] = cb("D1002", 0);
            // The four bytes of D1004's double word are reversed, so emp holds them most
            // significant first on a little-endian machine.
            byte[] emp = BitConverter.GetBytes(read_Double_Data39("D1004"));
            Array.Reverse(emp);
            CW.emp = emp;
            // Each box shows six characters from normal_padding or normal_padding40.
            CW.data1_box.Text = normal_padding("D800");
            CW.data2_box.Text = normal_padding("D372");
            CW.data3_box.Text = normal_padding("D1200");
            CW.data4_box.Text = normal_padding40("D800");
            CW.data5_box.Text = normal_padding40("D1402");
            CW.data6_box.Text = normal_padding40("D70");
            CW.data7_box.Text = normal_padding("D1040");
            CW.data8_box.Text = normal_padding("D1042");
            CW.data9_box.Text = normal_padding("D1044");
            CW.data10_box.Text = normal_padding("D1046");
            // The last two boxes get fixed zero text.
            CW.data11_box.Text = "000000";
            CW.data12_box.Text = "0000";
        }

        /// <summary>
        /// 产品视频checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Video_Checked(object sender, RoutedEventArgs e)
        {
            // tcp_mode decides whether the CW window opens or the video page becomes the
            // DataContext.
            if (tcp_mode)
            {
                try
                {
                    CW.Show();
                }
                catch
                {
                    // Show on a window that has been closed throws in WPF, so a new one is created
                    // and shown.
                    CW = new Connect_Window_01();
                    CW.Show();
                }
            }
            else
            {
                Video_Page_01 vp1 = new Video_Page_01();
                DataContext = vp1;
            }
        }

        /// <summary>
        /// Builds a digit string from the double word read by read_Double_Data39: bytes are
        /// reversed to most significant first and bytes 1..3 formatted, so 0x00010203 gives
        /// "010203" with form "d2".
        /// </summary>
        private string get_string(string s, string form = "d2")
        {
            string ans = "";

            byte[] cb = BitConverter.GetBytes(read_Double_Data39(s));
            Array.Reverse(cb);
            for (int i = 1; i < cb.Length; i++)
            {
                ans += cb[i].ToString(form);
            }
            return ans;
        }
        /// <summary>
        /// Pads or truncates to six characters: 42 gives "000042", 1234567 gives "123456", and -5
        /// gives "0000-5".
        /// </summary>
        private string normal_padding(string s)
        {
            return read_Double_Data39(s).ToString().PadLeft(6, '0').Substring(0, 6);
        }
        /// <summary>
        /// Same six-character padding for a double word read from the 40 link.
        /// </summary>
        private string normal_padding40(string s)
        {
            return read_Double_Data40(s).ToString().PadLeft(6, '0').Substring(0, 6);
        }
        /// <summary>
        /// 页面1 数据更新 
        /// </summary>
        private void page1_update()
        {
            // Reads every CB register as a double word and hands the array to the page through
            // Value_Load_Event.
            if (!connected)
            {
                if (!connected_warnning)
                {
                    switch (curr_language)
                    {
                        case App_Language.ZH: MessageBox.Show("请连接PLC", "消息"); break;
                        case App_Language.EN: MessageBox.Show("Please connect to PLC", "Message"); break;
                    }
                    connected_warnning = true;
                }
                return;
            }
            // The array follows CB_registers order, which is the JSON order, so it lines up with
            // page1's titles.
            int[] values = new int[CB_registers.Length];
            for (int i = 0; i < CB_registers.Length; i++)
            {
                try
                {
                    values[i] = read_Double_Data39(CB_registers[i]);
                }
                catch
                {
                    // On a failed read the slot stays 0 and the register is read again only to
                    // show its value.
                    MessageBox.Show(read_Double_Data39(CB_registers[i]).ToString(), "消息");
                }
            }

            Value_Load_Event(values);           
        }

        /// <summary>
        /// 翅带机比值压缩记录器
        /// </summary>
        private void Compress_update()
        {
            // Pads the buffer to 20 entries with zeros, so the chart always gets 20 points.
            while(Compress_buffer.Count < 20)
            {
                Compress_buffer.Add(0);
            }
            try
            {
                // Called once a minute from data(); d730 is shown with two decimals, so a raw 1234
                // is stored as 12.34.
                Compress_buffer.Add(double.Parse(minify(read_Data39("d730")[0],2)));
            }
            catch
            {
                MessageBox.Show(minify(read_Data39("d730")[0], 2));
            }

            // Drops the oldest entries so only the latest 20 remain.
            while (Compress_buffer.Count > 20)
            {
                Compress_buffer.RemoveAt(0);
            }         

        }

        /// <summary>
        /// 翅带机比值压缩记录器
        /// </summary>
        public double[] Compress_reader()
        {
            // Returns a copy, so the chart cannot change the buffer.
            return Compress_buffer.ToArray();
        }

        /// <summary>
        /// 页面3 数据更新 
        /// </summary>
        private void page3_update()
        {
            // Same as page1_update for the FM registers over the 40 link; slots that fail stay 0.
            if (!connected)
            {
                if (!connected_warnning)
                {
                    switch (curr_language)
                    {
                        case App_Language.ZH: MessageBox.Show("请连接PLC", "消息"); break;
                        case App_Language.EN: MessageBox.Show("Please connect to PLC", "Message"); break;
                    }
                    connected_warnning = true;
                }
                return;
            }
            int[] values = new int[FM_registers.Length];
            for (int i = 0; i < FM_registers.Length; i++)
            {
                try
                {
                    values[i] = read_Double_Data40(FM_registers[i]);
                }
                catch
                {
                    MessageBox.Show("读取失败", "消息");
                }
            }
            P3_Value_Load_Event(values);

        }

        /// <summary>
        /// 页面4 
        /// </summary>
        private void page4_update()
        {
            // Asks page 4's subscriber to load its CSV data.
            P4_CSV_Load_Event();
        }
        #endregion
        #endregion
        /// <summary>
        /// 页面1 click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void page1_Click(object sender, RoutedEventArgs e)
        {
            // The page gets values immediately instead of waiting for the next tick, and page
            // selects it for the per-tick refresh.
            Dispatcher.Invoke(new Action(() => { DataContext = page1; }));
            Dispatcher.Invoke(new Action(() => { page1_update(); }));
            page = 1;
        }
        /// <summary>
        /// 页面3 click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void page3_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() => { DataContext = page3; }));
            this.Dispatcher.Invoke(new Action(page3_update));
            page = 3;
        }

        private void page4_Click(object sender, RoutedEventArgs e)
        {
            // The CSV load happens on the next tick through refresh_method.
            DataContext = page4;
            page = 4;
        }
        private void page5_Click(object sender, RoutedEventArgs e)
        {
            DataContext = page5;
            // Page 5 receives the keys of the alarms that are active now, such as "CB_17".
            P5_Warnning_Load_Event(warnning_dict.Keys.ToArray());
            page = 5;
        }

        private void warnning_button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the alarm page from the warning button, then hides that button.
            DataContext = page5;
            Warnning_info.IsChecked = true;
            page = 5;
            P5_Warnning_Load_Event(warnning_dict.Keys.ToArray());
            warnning_button.IsChecked = false;
            warnning_button.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 拼接函数
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private byte[] merge(byte[] a, byte[] b)
        {
            // Returns a new array with a's bytes followed by b's bytes.
            byte[] c = new byte[a.Length + b.Length];
            Array.Copy(a, c, a.Length);
            Array.Copy(b, 0, c, a.Length, b.Length);
            return c;
        }

        /// <summary>
        /// 测试用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void test(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// BackgroundWorker init 分线工人
        /// </summary>
        public void bw_init()
        {
            // A new worker is built on each start; only the DoWork handler does any work.
            bw = new BackgroundWorker();

            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(
               bw_DoWork);
            bw.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(
            bw_RunWorkerCompleted);
        }

        /// <summary>
        /// bw分支
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {

            // timer_init makes sure the four handlers are attached once, however many times
            // Connected starts a worker; they run in this order on each tick.
            if(!timer_init)
            {
                timer_init = true;
                // data must come first: it updates the counters and curr_Model that the scanner
                // and the refresh use within the same tick.
                timer.Tick += new EventHandler(data);
                timer.Tick += new EventHandler(Code_ScannerAsync);
                timer.Tick += new EventHandler(bw2_start);
                timer.Tick += new EventHandler(refresh_method);
            }

            // Half-second ticks; data() acts on every second one.
            timer.Interval = TimeSpan.FromSeconds(0.5);
            timer.Start();

        }

        /// <summary>
        /// 终止回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// 分线工人开始工作
        /// </summary>
        public void bw_start()
        {
            // A fresh worker each time avoids starting a worker that is still busy.
            bw_init();
            bw.RunWorkerAsync();
        }
        #region bw2
        /// <summary>
        /// BackgroundWorker init 分线工人
        /// </summary>
        public void bw2_init()
        {
            // Like bw_init; bw2_start makes a new worker on every tick.
            bw2 = new BackgroundWorker();

            bw2.WorkerSupportsCancellation = true;
            bw2.DoWork += new DoWorkEventHandler(
               bw2_DoWork);
            bw2.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(
            bw2_RunWorkerCompleted);
        }

        /// <summary>
        /// bw分支
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw2_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker thread only queues the scan; all PLC reads and database writes below run
            // later on the UI thread through BeginInvoke.
            Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    // warnning_dict maps each active alarm key to its Warnning row id;
                    // show_messages starts as a copy of those keys, each bit still set removes its
                    // key, and keys left at the end are alarms that cleared.
                    ArrayList show_messages = new ArrayList(warnning_dict.Keys);
                    int i = 0;
                    for (; i < 15; i++)
                    {

                        // Reads the 15 CB alarm words one at a time; a key is "CB_" + (word * 16 +
                        // bit).
                        int change = int.Parse(read_Data39(warnning_register_title + (warnning_register + i).ToString())[0]);

                        if (change == 0)
                        {

                        }
                        else
                            {
                                // A negative word has bit 15 set, which is handled first: -32767
                                // (0x8001) on word 0 gives CB_15, then 32768 is added, leaving 1.
                                if (change < 0)
                                {
                                    change = 32768 + change;
                                    string new_var = "CB_" + (i * 16 + 15).ToString();
                                    if (show_messages.Contains(new_var))
                                    {
                                        show_messages.Remove(new_var);
                                    }
                                    else
                                    {
                                        warnning_log(new_var, true);
                                    }
                                }

                                
                                // Peels bits from 14 down: word 2 holding 5 gives keys CB_34 and
                                // CB_32, and the loop stops once the value reaches 0.
                                for (int j = 14; j >= 0; j--)
                                {
                                    if (change >= pows_2[j])
                                    {
                                        string new_var = "CB_" + (i * 16 + j).ToString();
                                        change -= pows_2[j];
                                        if (show_messages.Contains(new_var))
                                        {
                                            show_messages.Remove(new_var);
                                        }
                                        else
                                        {
                                            warnning_log(new_var, true);
                                        }
                                    }
                                    if (change == 0)
                                    {
                                        break;
                                    }
                                }                                
                            }                           
                    }

                    // The FM words come back unsigned from read_Double_Data40, so bit 15 shows as
                    // a value of 32768 or more instead of a negative number.
                    for (int j = 0; j < 7; j++)
                    {

                        // Reads "d0" through "d6" from the 40 link; keys are "FM_" + (word * 16 +
                        // bit).
                        int change = read_Double_Data40(warnning_register2_title + (warnning_register2 + j).ToString());

                        if (change == 0)
                        {

                        }
                        else
                        {
                            if (change >= 32768)
                            {
                                change -= 32768;
                                string new_var = "FM_" + (j*16+15).ToString();
                                if (show_messages.Contains(new_var))
                                {
                                    show_messages.Remove(new_var);
                                }
                                else
                                {
                                    warnning_log(new_var, true);
                                }
                            }
                                for (int x = 14; x >= 0; x--)
                                {
                                    if (change >= pows_2[x])
                                    {
                                        string new_var = "FM_" + (j * 16 + x).ToString();
                                        change -= pows_2[x];
                                        if (show_messages.Contains(new_var))
                                        {
                                            show_messages.Remove(new_var);
                                        }
                                        else
                                        {
                                            warnning_log(new_var, true);
                                        }                                        
                                    }
                                    if (change == 0)
                                    {
                                        break;
                                    }
                                }
                            
                        }
                    }
                    // Every key not seen again this scan is closed in the database and dropped
                    // from warnning_dict.
                    foreach (string item in show_messages)
                    {
                        warnning_log(item, false);
                    }
                    // data() also sets Is_warnning from D734, so the style shows whichever of the
                    // two ran last.
                    Is_warnning = warnning_dict.Count()>0;
                    string newval = Is_warnning? "ResourcesButtonStyle":"";
                    // A missing resource key yields null, which clears the style.
                    Warnning_info.SetValue(StyleProperty, Resources[newval]);
                }
            ));
        }

        /// <summary>
        /// 终止回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        /// <summary>
        /// 分线工人开始工作
        /// </summary>
        public void bw2_start(object sender, EventArgs e)
        {
            // Called on each tick, so one alarm scan is queued every half second.
            bw2_init();
            bw2.RunWorkerAsync();
        }
        #endregion
        #region init
        /// <summary>
        /// BackgroundWorker init
        /// </summary>
        public void init_init()
        {
            // DoWork is empty, so starting this worker does nothing.
            init = new BackgroundWorker();
            init.WorkerSupportsCancellation = true;
            init.DoWork += new DoWorkEventHandler(init_DoWork);
        }

        private void init_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void init_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        public void init_start()
        {
            init_init();
            init.RunWorkerAsync();
        }
        #endregion
        #region 工具
        /// <summary>
        /// 主菜单产品信息刷新
        /// </summary>
        private void Product_editer(int day, int night, int shift3)
        {
            // Builds the product labels in the current language; the PLC is read only while
            // connected, otherwise only the default labels are written.
            string Product = 
                    (curr_language == App_Language.ZH) ? "产品号: " : (curr_language == App_Language.EN) ? "Product ID: " : "产品号: ";
            string Info = 
                    (curr_language == App_Language.ZH) ? "产品说明: \n" : (curr_language == App_Language.EN) ? "Product Info: \n" : "产品说明: \n";
            // These two values are fixed here; they drive the schedule text and the progress bar
            // below.
            int Number_curr = 989;
            int Number_total = 999;
            DateTime Time = DateTime.Now;
            if (connected)
            {
                // D800 on the 39 link gives the product number.
                Product = ((curr_language == App_Language.ZH) ? "产品号: " : (curr_language == App_Language.EN) ? "Product ID: " : "产品号: ") + int.Parse(read_Data39("D800")[0]).ToString();
                // D1025 on the 40 link, read as a double word, gives the batch quantity.
                int E_Product = read_Double_Data40("D1025");
                Info =
                    (curr_language == App_Language.ZH) ? "产品说明: \n" : (curr_language == App_Language.EN) ? "Product Info: \n" : "产品说明: \n";
                byte[] p_n_m = new byte[2];
                int[] product_num_model = new int[10];

                // Ten words d810..d819 hold the model text, two ASCII characters per word.
                for (int i = 0; i < 10; i++)
                {
                    product_num_model[i] = int.Parse(read_Data39("d" + (810+i).ToString())[0]);
                }
                string ans = "";
                foreach (var item in product_num_model)
                {
                    // Low byte first: word 0x4241 gives "AB"; a word with both bytes zero is
                    // skipped.
                    p_n_m[0] = (byte)(item % 256);
                    p_n_m[1] = (byte)(item / 256);
                    if(p_n_m[0] > 0 | p_n_m[1] > 0)
                    {
                        ans += Encoding.ASCII.GetString(p_n_m);
                    }

                }
                // The last character of the decoded text is removed.
                if (ans.Length >= 1)
                {
                    ans = ans.Remove(ans.Length - 1, 1);
                }
                // curr_Model feeds the Product and Items rows and the Code_Setting lookup.
                curr_Model = ans;
                Info += curr_Model;
                E_product.Text = ((curr_language == App_Language.ZH) ? "批次数量: " : (curr_language == App_Language.EN) ? "batch quantity: " : "批次数量: ") + E_Product.ToString();
                day_product.Text = ((curr_language == App_Language.ZH) ? "白班产量: " : (curr_language == App_Language.EN) ? "Day shift: " : "白班产量: ") + day.ToString();
                night_product.Text = ((curr_language == App_Language.ZH) ? "夜班产量: " : (curr_language == App_Language.EN) ? "Night shift: " : "夜班产量: ") + night.ToString();
                shift3_product.Text = ((curr_language == App_Language.ZH) ? "三班产量: " : (curr_language == App_Language.EN) ? "3RD shift: " : "三班产量: ") + shift3.ToString();
                // The third-shift label is shown only when Three_Shift is set.
                shift3_product.Visibility = sollaria.Properties.Settings.Default.Three_Shift ? Visibility.Visible : Visibility.Collapsed;
            }
            Product_Name.Text = Product;

            Product_Info.Text = Info;
            Product_Schedule.Text = "当前/计划:"+ Number_curr.ToString() + "/" + Number_total.ToString();
            // With the values above the bar shows 989 / 999 * 100, about 99.0.
            Product_bar.Value = Convert.ToDouble(Number_curr) / Number_total * 100;

            Product_Care.Text = "日期: \n" + Time.ToString();
        }
        /// <summary>
        /// 窗口相关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the window borderless, topmost and exactly the size of the primary screen.
            WindowState = WindowState.Normal;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Topmost = true;

            Left = 0.0;
            Top = 0.0;
            Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            Height = System.Windows.SystemParameters.PrimaryScreenHeight;
        }

        /// <summary>
        /// 语言设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void language_wait(object sender, RoutedEventArgs e)
        {
            // Raised on Loaded, when control templates have been applied, because Language_init
            // looks up named elements inside templates.
            Language_Change_Event(curr_language);
        }

        /// <summary>
        /// Logo
        /// </summary>
        private void Logo3()
        {
            // Starts the logo_anime storyboard from the window's resources.
            Storyboard sb_scale = this.Resources["logo_anime"] as Storyboard;
            sb_scale.Begin(this);
        }

        /// <summary>
        /// Logo
        /// </summary>
        private void Logo1()
        {
            //创建一个缩放动画。
            ScaleTransform scaleTransform = new ScaleTransform();
            // Animates ScaleX from 1 to -1 over 0.7 s and back, starting after 1 s, so the logo
            // flips around its centre and returns after 1.4 s.
            DoubleAnimation doubleanimat = new DoubleAnimation();
            //设置动画对象。
            logo_pic.RenderTransform = scaleTransform;
            //设置缩放动画。
            scaleTransform.CenterX = logo_pic.Width / 2;
            scaleTransform.CenterY = logo_pic.Height / 2;
            scaleTransform.ScaleX = 1;
            scaleTransform.ScaleY = 1;
            doubleanimat.From = 1;
            doubleanimat.To = -1;
            doubleanimat.Duration = TimeSpan.FromSeconds(0.7);
            doubleanimat.AutoReverse = true;
            doubleanimat.BeginTime = TimeSpan.FromSeconds(1);
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, doubleanimat);
        }
        #endregion
        /// <summary>
        /// 设置窗口键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // From full screen (state 2), Escape or F11 switches to a normal bordered window
            // (state 0); from state 0 only F11 goes back to maximised and borderless.
            if (window_state != 0 && (Keyboard.IsKeyDown(Key.Escape) || Keyboard.IsKeyDown(Key.F11)))
            {
                window_state = 0;
                this.WindowState = WindowState.Normal;
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                return;
            }
            else if (Keyboard.IsKeyDown(Key.F11))
            {
                // Reached only when window_state is already 0.
                window_state = 2;
                this.WindowState = WindowState.Maximized;
                this.WindowStyle = WindowStyle.None;
                return;
            }
        }
        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void normal_end(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closes every other window of the application when this one closes.
            foreach (Window window in Application.Current.Windows)
            {
                if (window != this)
                {
                    window.Close();
                }
            }
        }
        /// <summary>
        /// 警报日志记载
        /// </summary>
        /// <param name="type"></param>
        /// <param name="state"></param>
        private void warnning_log(string type, bool state)
        {
            // state true for a key not yet in warnning_dict inserts a Warnning row (start time,
            // "/" as end, key) and remembers its rowid; a key that is in warnning_dict gets its
            // End_time set and is removed.
            int id_buffer = -1;
            sqlite.Open();
            using (var tr = sqlite.BeginTransaction())
            {
                using (var command = sqlite.CreateCommand())
                {
                    // A call with state true for a key already present takes the second branch and
                    // closes it; bw2_DoWork passes true only for keys not in its active copy.
                    if (state & !warnning_dict.ContainsKey(type))
                    {
                        // Times are written in the sortable "s" format, for example
                        // yyyy-MM-ddTHH:mm:ss.
                        command.CommandText = "INSERT INTO Warnning VALUES (" + "\"" + DateTime.Now.ToString("s") + "\",\"/\",\"" + type + "\")";
                        command.ExecuteNonQuery();

                        // The new row's id is read back as the highest rowid.
                        command.CommandText = "SELECT rowid,* from Warnning ORDER BY rowid DESC LIMIT 1";
                        SQLiteDataReader reader = command.ExecuteReader();
                        reader.Read();
                        id_buffer = reader.GetInt32(0);
                        warnning_dict.Add(type, id_buffer);
                        reader.Close();
                    }
                    else if (warnning_dict.ContainsKey(type))
                    {
                        // Ends the alarm's row by the rowid stored when it started.
                        command.CommandText = "UPDATE Warnning SET End_time = " + "\"" + DateTime.Now.ToString("s") + "\" WHERE rowid =" + warnning_dict[type];
                        command.ExecuteNonQuery();

                        warnning_dict.Remove(type);
                    }

                    // A false call for an unknown key changes nothing except committing an empty
                    // transaction.
                    tr.Commit();
                }
            }
            sqlite.Close();
        }
        private void running()
        {
            // The low bit of D733 is the running signal.
            int signal = int.Parse(read_Data39("D733")[0])%2;
            Is_running = signal == 1;
            int id_buffer = -1;
            sqlite.Open();
            using (var tr = sqlite.BeginTransaction())
            {
                using (var command = sqlite.CreateCommand())
                {
                    // Rising edge: a new Running row starts with start and end both set to now and
                    // 0 hours.
                    if (signal == 1 & running_save <= 0)
                    {
                        running_save = signal;
                        command.CommandText = "INSERT INTO Running VALUES (" + "\"" + DateTime.Now.ToString("s") + "\",\"" + DateTime.Now.ToString("s") + "\",0)";
                        command.ExecuteNonQuery();
                    }
                    else if (running_save >= 1)
                    {
                        // While the previous signal was 1, each call extends the latest row and
                        // stores the new signal, so the falling edge gets one last update and then
                        // stops.
                        running_save = signal;
                        // The latest row is assumed to be the open run; its start time comes from
                        // column 1.
                        command.CommandText = "SELECT rowid,* from Running ORDER BY rowid DESC LIMIT 1";
                        SQLiteDataReader reader = command.ExecuteReader();
                        reader.Read();
                        id_buffer = reader.GetInt32(0);
                        DateTime start_time = reader.GetDateTime(1);
                        reader.Close();
                        // Running time is in hours, rounded to two places: a start at 08:00 and a
                        // call at 09:30 store 1.5.
                        TimeSpan ts = DateTime.Now.Subtract(start_time);
                        command.CommandText = "UPDATE Running SET End_time = " + "\"" + DateTime.Now.ToString("s") + "\",Running_time = \"" + Math.Round(ts.TotalHours,2).ToString() + "\" WHERE rowid = " + id_buffer.ToString();
                        command.ExecuteNonQuery();
                    }

 
                    tr.Commit();
                }
            }
            sqlite.Close();
        }

        private void check_day()
        {
        }
        
        /// <summary>
        /// Scaner
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Code_ScannerAsync(object sender, EventArgs e)
        {
            // Runs every tick; D691 is the scan request state and D690 carries the answer, written
            // as 0 when a new request arrives, 1 accepted, 2 duplicate, 3 rejected and 4 quit.
            bool new_sign = false;
            // last_Scanner_sign starts at -1, so the first read always counts as a new request.
            int Scanner_sign = int.Parse(read_Data39("D691")[0]);
            if (last_Scanner_sign != Scanner_sign)
            {
                new_sign = true;
                last_Scanner_sign = Scanner_sign;
            }
            // A model change reloads Code_Length, M_Code and M_Code_Start from Code_Setting for
            // the new model.
            if(curr_Model != last_Model)
            {
                init_Code();
                last_Model = curr_Model;
            }
            // State 0 clears the input, state 1 validates and checks duplicates, state 2 stores
            // any finished code, and other values clear the input.
            switch(last_Scanner_sign)
            {
                case 0:
                    scannerInput.Text = "";
                    is_Scanning = false;
                    Quit_Scanner_button.Visibility = Visibility.Collapsed;
                    break;
                // Validated mode; while the duplicate dialog is open, ticks only clear the input.
                case 1:
                    if (Msg_Box_isDuplicate)
                    {
                        scannerInput.Text = "";
                    }
                    else
                    {
                        // A code length of 0 in settings means no scan is needed, so D690 is
                        // answered 1 at once.
                        if (Properties.Settings.Default.Code_Length == 0)
                        {
                            write_Data39("D690", "1");
                            break;
                        }

                        Quit_Scanner_button.Visibility = Visibility.Visible;
                        is_Scanning = true;
                        // D690 is set to 0 only on the tick where the request first appears.
                        if (new_sign)
                        {
                            write_Data39("D690", "0");
                        }
                        // Focuses the box with an English input language so scanner keystrokes
                        // arrive as plain ASCII.
                        if (!scannerInput.IsFocused && !Msg_Box_isDuplicate)
                        {
                            Activate();
                            scannerInput.Focus();
                            InputLanguageManager.SetInputLanguage(scannerInput, CultureInfo.GetCultureInfo("en-US"));
                        }

                        //两次读取一致时视为扫码完成
                        if (last_Scan_Code == scannerInput.Password && scannerInput.Password != "")
                        {
                            // The input is cleared once the same text has been seen on two ticks
                            // in a row.
                            scannerInput.Text = "";
                            string M_Code = Properties.Settings.Default.M_Code;
                            // The length must equal Code_Length, and the M_Code text must appear
                            // at M_Code_Start; the settings must keep M_Code_Start + M_Code length
                            // within Code_Length, or Substring throws.
                            if (last_Scan_Code.Length == Properties.Settings.Default.Code_Length && last_Scan_Code.Substring(Properties.Settings.Default.M_Code_Start,M_Code.Length) == M_Code)
                            {                             
                                // The duplicate check looks the code up in the Items table.
                                sqlite.Open();
                                bool isDuplicate;
                                using (var tr = sqlite.BeginTransaction())
                                {
                                    using (var command = sqlite.CreateCommand())
                                    {
                                        //重码判断
                                        command.CommandText = "SELECT EXISTS(SELECT 1 FROM Items WHERE Code = @code)";
                                        command.Parameters.AddWithValue("@code", last_Scan_Code);
                                        isDuplicate = (long)command.ExecuteScalar() > 0;
                                    }
                                    tr.Commit();
                                }
                                sqlite.Close();

                                if (isDuplicate)
                                    {
                                        // The message box runs a nested message loop, so timer
                                        // ticks continue while it is open; this flag makes those
                                        // ticks clear the input.
                                        Msg_Box_isDuplicate = true;
                                        write_Data39("D690", "2");
                                        tcs = new TaskCompletionSource<MessageBoxResult>();
                                        // The dialog result is passed out through tcs so the
                                        // handler can await it.
                                        await Application.Current.Dispatcher.InvokeAsync(() =>
                                        {
                                            MessageBoxResult r = MessageBox.Show(this,"错误：重码\n是否放行", "警报", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);                                            
                                            tcs.SetResult(r);
                                        });
                                        MessageBoxResult msg_result = await tcs.Task;
                                        Msg_Box_isDuplicate = false;

                                        // Anything but Yes answers 3 and leaves without storing;
                                        // Yes continues as for a new code.
                                        if (msg_result != MessageBoxResult.Yes)
                                        {
                                            write_Data39("D690", "3");
                                            break;
                                        }
                                    }
                                // The accepted code goes into the next CSV line, D690 gets 1, and
                                // an Items row (model, code, time) is added.
                                Curr_Code = last_Scan_Code;
                                write_Data39("D690", "1");
                                sqlite.Open();
                                using (var tr = sqlite.BeginTransaction())
                                {
                                    using (var command = sqlite.CreateCommand())
                                    {
                                        command.CommandText = string.Format("INSERT INTO Items VALUES (@model,@code,\"{0:s}\")", DateTime.Now);
                                        command.Parameters.AddWithValue("@model", curr_Model);
                                        command.Parameters.AddWithValue("@code", last_Scan_Code);
                                        command.ExecuteNonQuery();
                                    }

                                    tr.Commit();
                                }
                                sqlite.Close();
                            }
                            else
                            {
                                //写入错误代码
                                write_Data39("D690", "3");
                            }
                        }
                        else
                        {
                            // Not finished yet: remember this tick's text for comparison on the
                            // next tick.
                            last_Scan_Code = scannerInput.Password;
                        }
                    }
                        break;
                // Fixed-output mode: D690 is answered 1 on every tick in this state, and finished
                // codes are stored without the length, M_Code or duplicate checks.
                case 2:
                    //固定输出时的储存
                    write_Data39("D690", "1");
                    is_Scanning = true;

                    // With a code length of 0 nothing is captured in this state either.
                    if (Properties.Settings.Default.Code_Length == 0)
                    {
                        write_Data39("D690", "1");
                        break;
                    }

                    Quit_Scanner_button.Visibility = Visibility.Visible;

                    if (!scannerInput.IsFocused)
                    {
                        Activate();
                        scannerInput.Focus();
                        InputLanguageManager.SetInputLanguage(scannerInput, CultureInfo.GetCultureInfo("en-US"));
                    }

                    //两次读取一致时视为扫码完成
                    if (last_Scan_Code == scannerInput.Password && scannerInput.Password != "")
                    {
                        // Two equal non-empty reads in a row complete the scan, which is stored in
                        // Items straight away.
                        scannerInput.Text = "";
                        //写入
                        Curr_Code = last_Scan_Code;
                        sqlite.Open();
                        using (var tr = sqlite.BeginTransaction())
                        {
                            using (var command = sqlite.CreateCommand())
                            {
                                command.CommandText = string.Format("INSERT INTO Items VALUES (@model,@code,\"{0:s}\")", DateTime.Now);
                                command.Parameters.AddWithValue("@model", curr_Model);
                                command.Parameters.AddWithValue("@code", last_Scan_Code);
                                command.ExecuteNonQuery();
                            }

                            tr.Commit();
                        }
                        sqlite.Close();
                    }
                    else
                    {
                        // Keeps this tick's text for the comparison on the next tick.
                        last_Scan_Code = scannerInput.Password;
                    }
                    break;
                default:
                    scannerInput.Text = "";
                    is_Scanning = false;
                    break;
            }
        }

        /// <summary>
        /// 核心方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void data(object sender, EventArgs e)
        {
            {
                // Does nothing while the 39 link is down; the flag is tested again after the count
                // reads because a failed read can clear it.
                if(!connected39) return;
                // Skips every other tick, so the body runs about once a second.
                if (data_ex > 0)
                {
                    data_ex = 0;
                    return;
                }
                data_ex++;
                if(!time_init)
                {
                    Running_start_time = DateTime.Now;
                    Warnning_start_time = DateTime.Now;
                    time_init = true;
                }
                DateTime now_time = DateTime.Now;
                // Low bits of D733 and D734 are the running and alarm signals.
                Is_running = int.Parse(read_Data39("D733")[0]) % 2 == 1;
                Is_warnning = int.Parse(read_Data39("D734")[0]) % 2 == 1;
                if(Is_running) 
                {
                    // Whole seconds since the mark; the mark moves forward by exactly that many,
                    // so fractions carry over: mark 10:00:00.0 and now 10:00:01.7 add 1 s and
                    // leave the mark at 10:00:01.0.
                    int delta = (int)(now_time - Running_start_time).TotalSeconds;
                    Running_start_time = Running_start_time.AddSeconds(delta);
                    // Gaps over 5 s, such as after the UI was blocked, add nothing, although the
                    // mark is still moved to now.
                    if(delta > 5)
                    {
                        delta = 0;
                    }
                    Is_running_time += delta;
                }
                else
                {
                    Running_start_time = now_time;
                }
                if(Is_warnning) 
                {
                    int delta = (int)(now_time - Warnning_start_time).TotalSeconds;
                    Warnning_start_time = Warnning_start_time.AddSeconds(delta);
                    if(delta > 5)
                    {
                        delta = 0;
                    }
                    Is_warnning_time += delta;
                }
                else
                {
                    Warnning_start_time = now_time;
                }
                // D378 is the running production count and D404 the defective count on the 39
                // link.
                int change = int.Parse(read_Data39("D378")[0]);
                int change_defective = int.Parse(read_Data39("D404")[0]);
                if(!connected39) return;
                // count is -1 after data_reset; taking the current values as baseline makes the
                // first delta zero.
                if (count < 0)
                {
                    count = change;
                    count_defective = change_defective;
                }
                string new_var = Is_warnning ? "ResourcesButtonStyle" : "";
                Warnning_info.SetValue(StyleProperty, Resources[new_var]);
                // Any increase since the last pass appends one parameter line to today's CSV log,
                // whatever the size of the increase.
                if (change - count > 0)
                {
                    WriteFile_Log("", Get_CSV_Data_from_PLC());
                }
            // A counter that went down adds nothing: count 120 then 5 adds 0, and 5 becomes the
            // new baseline.
            minute_product += count > change ? 0 : change - count;
            hour_product += count > change ? 0 : change - count;
            hour_product_defective += count_defective > change_defective ? 0 : change_defective - count_defective;
            count = change;
            count_defective = change_defective;
            // The block below runs once per wall-clock minute.
            if (save_minute != now_time.Minute)
            {
                // update_lock keeps a second pass out while this block is still running, for
                // example while its error message box pumps messages.
                if (update_lock)
                {
                    return;
                }
                    update_lock = true;
                // Refreshes the production day and appends the minute's compression value before
                // saving.
                check_date();
                Compress_update();
                // Holds the SQL texts shown in the Chinese error message if saving fails.
                string[] sql_buffer = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
                try
                {
                    sqlite.Open();
                    using (var tr = sqlite.BeginTransaction())
                    {
                        using (var command = sqlite.CreateCommand())
                        {
                            // First save after start: if the newest Product row is under an hour
                            // old, the hour's count, running seconds, alarm seconds and model
                            // resume from it.
                            if (save_minute < 0)
                            {
                                // On an empty Product table Read finds no row and GetDateTime
                                // throws, which ends in the error message below.
                                command.CommandText = "SELECT rowid,* from Product ORDER BY rowid DESC LIMIT 1";
                                SQLiteDataReader last_reader = command.ExecuteReader();
                                last_reader.Read();
                                DateTime lasttime = last_reader.GetDateTime(1);
                                if ((now_time - lasttime).TotalHours < 1)
                                {
                                    hour_product = last_reader.GetInt32(2);
                                    Is_running_time = last_reader.GetInt32(3);
                                    Is_warnning_time = last_reader.GetInt32(4);
                                    curr_Model = last_reader.GetString(5);
                                }
                                last_reader.Close();
                                // The hour is remembered so a change can be detected on later
                                // minutes.
                                test_10Minute = now_time.Minute / 10;
                                save_hour = now_time.Hour;
                            }

                            save_minute = now_time.Minute;
                            DateTime time_4_save = now_time;
                            // Truncates to the start of the hour: 10:37:12 becomes 10:00:00.
                            time_4_save = time_4_save.AddMinutes(-time_4_save.Minute);
                            time_4_save = time_4_save.AddSeconds(-time_4_save.Second);
                            // When the hour has changed since save_hour the row is dated to the
                            // hour just finished: at 10:00:03 with save_hour 9 it is dated 09:00.
                            if (save_hour != now_time.Hour)
                            {
                                time_4_save = time_4_save.AddHours(-1);
                            }
                                // Inserts a row every minute with the hour's running totals, so
                                // one hour gets several rows.
                                command.CommandText = string.Format("INSERT INTO Product VALUES (\"{0:s}\",{1},{2},{3},@model)", time_4_save, hour_product, Is_running_time,Is_warnning_time);
                                command.Parameters.AddWithValue("@model", curr_Model);
                                command.ExecuteNonQuery();
                                command.Parameters.Clear();


                                // Looks up the Day_product row for the production day set by
                                // check_date.
                                command.CommandText = string.Format("select * from Day_product where Date = \"{0:s}\"", Shift_Today);
                                sql_buffer[2] = command.CommandText;
                                sql_buffer[3] = minute_product.ToString();
                                SQLiteDataReader reader = command.ExecuteReader();
                                sql_buffer[1] = reader.HasRows.ToString();
                                // No row yet: one is inserted with this minute's count in the
                                // current shift's column; shifts_products is not reloaded in this
                                // branch.
                                if (!reader.HasRows)
                                {
                                    reader.Close();
                                    switch (get_shift())
                                    {
                                        case 1:
                                            command.CommandText = string.Format("INSERT INTO Day_product VALUES (\"{0:s}\",{1},{2},{3})", Shift_Today, minute_product, 0, 0);
                                            break;
                                        case 2:
                                            command.CommandText = string.Format("INSERT INTO Day_product VALUES (\"{0:s}\",{1},{2},{3})", Shift_Today, 0, minute_product, 0);
                                            break;
                                        case 3:
                                            command.CommandText = string.Format("INSERT INTO Day_product VALUES (\"{0:s}\",{1},{2},{3})", Shift_Today, 0, 0, minute_product);
                                            break;
                                        default:
                                            command.CommandText = string.Format("INSERT INTO Day_product VALUES (\"{0:s}\",{1},{2},{3})", Shift_Today, 0, 0, 0);
                                            break;
                                    }
                                    command.ExecuteNonQuery();
                                    minute_product = 0;
                                }
                                else
                                {
                                    // Existing row: its three counts are loaded, the minute's
                                    // count is added to the current shift, and the full row is
                                    // inserted again.
                                    reader.Read();

                                    shifts_products = new int[] { reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3) };
                                    // get_shift returns 1..3, so subtracting 1 gives the array
                                    // index.
                                    shifts_products[get_shift(now_time) - 1] += minute_product;
                                    reader.Close();
                                    command.CommandText = string.Format("INSERT INTO Day_product VALUES (\"{0:s}\",{1})", Shift_Today, string.Join(",", shifts_products));
                                    sql_buffer[4] = command.CommandText;
                                    command.ExecuteNonQuery();
                                    minute_product = 0;
                                    //产量更新
                                }
                                minute_product = 0;

                                // Refreshes the product panel with the updated shift counts.
                                Product_editer(shifts_products[0], shifts_products[1], shifts_products[2]);

                                // Hour rollover: shift bookkeeping, OEE row, counter reset and
                                // old-data cleanup happen once per hour.
                                if (save_hour != now_time.Hour)
                                {
                                    // save_shift starts at -1, so the first rollover after start
                                    // counts as a shift change.
                                    if (save_shift != get_shift())
                                    {
                                        // A new shift zeroes the PLC defective counter and
                                        // restarts the shift's running seconds from this hour's
                                        // value.
                                        write_Data39("D404", "0");
                                        save_shift = get_shift();
                                        shift_product = 0;
                                        shift_product_defective = 0;
                                        Properties.Settings.Default.Curr_Shift_Time_Passed = Is_running_time;
                                        Properties.Settings.Default.Save();
                                    }
                                    else
                                    {
                                        // The same shift goes on: this hour's good and defective
                                        // counts and its running seconds are added.
                                        shift_product += hour_product;
                                        shift_product_defective += hour_product_defective;

                                        Properties.Settings.Default.Curr_Shift_Time_Passed += Is_running_time;
                                        Properties.Settings.Default.Save();
                                    }
                                    // OEE_data[0] is availability, [1] efficiency and [2] quality
                                    // for the current shift.
                                    double[] OEE_data = new double[4];
                                    switch (get_shift())
                                    {
                                        // Example: 14400 s passed and 8 expected hours give 0.5;
                                        // 300 pieces with half the shift gone and 800 expected
                                        // give 0.75; 15 defective give 285 / 300 = 0.95.
                                        case 1: OEE_data[0] = (double)Properties.Settings.Default.Curr_Shift_Time_Passed / 3600 / Properties.Settings.Default.Shift1_Running_exps; OEE_data[1] = shifts_products[0] / (get_shift_Percentage()*String_to_DoubleList(Properties.Settings.Default.Product_exps)[0]);OEE_data[2] = (shifts_products[0] - shift_product_defective) / shifts_products[0]; break;
                                        case 2: OEE_data[0] = (double)Properties.Settings.Default.Curr_Shift_Time_Passed / 3600 / Properties.Settings.Default.Shift2_Running_exps; OEE_data[1] = shifts_products[1] / (get_shift_Percentage()*String_to_DoubleList(Properties.Settings.Default.Product_exps)[1]);OEE_data[2] = (shifts_products[1] - shift_product_defective) / shifts_products[1]; break;
                                        case 3: OEE_data[0] = (double)Properties.Settings.Default.Curr_Shift_Time_Passed / 3600 / Properties.Settings.Default.Shift3_Running_exps; OEE_data[1] = shifts_products[2] / (get_shift_Percentage()*String_to_DoubleList(Properties.Settings.Default.Product_exps)[2]);OEE_data[2] = (shifts_products[2] - shift_product_defective) / shifts_products[2]; break;
                                    }
                                    
                                    // Zero output gives 0/0 = NaN, which becomes 0, and values of
                                    // 10 or more are capped at 9.9999.
                                    for (int i = 0; i < OEE_data.Length; i++)
                                    {
                                        if (double.IsNaN(OEE_data[i]) || double.IsInfinity(OEE_data[i])) 
                                            OEE_data[i] = 0; 
                                        if (OEE_data[i] >= 10) 
                                            OEE_data[i] = 9.9999;
                                    }

                                    // The overall figure is the product of the three: 0.5 * 0.75 *
                                    // 0.95 = 0.35625 in the example above.
                                    command.CommandText = string.Format("INSERT INTO OEE VALUES (\"{0:s}\",{1},{2},{3},{4})", time_4_save, OEE_data[0], OEE_data[1], OEE_data[2], OEE_data[0] * OEE_data[1] * OEE_data[2]);
                                    command.ExecuteNonQuery();

                                    OEE_Time.Text = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                                    Time_OEE.Text = string.Format("时间稼动率:{0:0.00}%", OEE_data[0] * 100);
                                    Product_OEE.Text = string.Format("效率:{0:0.00}%", OEE_data[1] * 100);
                                    Pass_OEE.Text = string.Format("合格率:{0:0.00}%", OEE_data[2] * 100);
                                    Total_OEE.Text = string.Format("整体OEE:{0:0.00}%", OEE_data[0] * OEE_data[1] * OEE_data[2] * 100);
                                    // The hour counters start again from zero and the current PLC
                                    // count.
                                    count = change;
                                    hour_product = 0;
                                    hour_product_defective = 0;
                                    Is_running_time = 0;
                                    Is_warnning_time = 0;
                                    save_hour = now_time.Hour;
                                    test_10Minute = now_time.Minute / 10;
                                    // Retention: Product, Day_Product and Running rows older than
                                    // 365 days and Items rows older than 100 days are deleted,
                                    // measured against local time.
                                    command.CommandText = "DELETE FROM Product WHERE julianday(datetime('now','localtime'))-julianday(Date) > 365";
                                    command.ExecuteNonQuery();
                                    command.CommandText = "DELETE FROM Day_Product WHERE julianday(datetime('now','localtime'))-julianday(Date) > 365";
                                    command.ExecuteNonQuery();
                                    command.CommandText = "DELETE FROM Running WHERE julianday(datetime('now','localtime'))-julianday(Start_time) > 365";
                                    command.ExecuteNonQuery();
                                    command.CommandText = "DELETE FROM Items WHERE julianday(datetime('now','localtime'))-julianday(Date) > 100";
                                    command.ExecuteNonQuery();
                                }
                                tr.Commit();
                        }
                    }
                    // Closed before running(), which opens the shared connection itself.
                    sqlite.Close();

                    // The running log is updated once a minute, after this minute's save.
                    running();
                }
                catch (Exception ex)
                {
                    // The Chinese message also lists the SQL texts gathered in sql_buffer.
                    switch (curr_language)
                    {
                        case App_Language.ZH: MessageBox.Show("存储失败！" + ex.ToString() + "sql:"+ string.Join("\r\n", sql_buffer), "警告！"); break;
                        case App_Language.EN: MessageBox.Show("Store Failed！" + ex.ToString(), "Warnning！"); break;
                    }
                        sqlite.Close();
                    // The failed connection is replaced so the next minute starts with a fresh
                    // one; save_minute may already point at this minute, in which case this minute
                    // is not saved again.
                    sqlite = new SQLiteConnection("DataSource = " + System.AppDomain.CurrentDomain.BaseDirectory + "DB.db");
                }
                finally
                {
                    // The lock is released whether the save worked or not.
                    update_lock = false;
                }
                }
               }
        }

        /// <summary>
        /// Inserts a decimal point t digits from the right, padding with zeros: ("1234",2) gives
        /// "12.34", ("5",2) gives "0.05", ("-5",1) gives "-0.5", and t = 0 leaves a trailing point,
        /// so ("42",0) gives "42.".
        /// </summary>
        public static string minify(string org, int t)
        {
            string neg = "";            
            if (org[0] == '-')
            {
                org = org.Remove(0, 1);
                neg = "-";
            }
            // The insert position comes from the unpadded length and is at least 1, so padding
            // supplies the leading zero.
            return neg+org.PadLeft(t + 1, '0').Insert(Math.Max(1, org.Length - t), ".");
        }
        private string Get_CSV_Data_from_PLC()
        {
            // The time is formatted with the current culture and followed by the shift counts from
            // the last Day_product load.
            string a = string.Format("{0},{1},", DateTime.Now, string.Join(",", shifts_products));
            a += Curr_Code + ",";
            // The code appears only in the first line written after a scan; later lines carry "/".
            Curr_Code = "/";
            // Eighteen values from the 40 link, each scaled by its own number of decimals.
            a += minify(read_Data40("D501")[0], 1) + ",";
            a += minify(read_Data40("D502")[0], 1) + ",";
            a += minify(read_Data40("D1001")[0], 1) + ",";
            a += minify(read_Data40("D1002")[0], 1) + ",";
            a += minify(read_Data40("D1004")[0], 1) + ",";
            a += minify(read_Data40("D1006")[0], 1) + ",";
            a += minify(read_Data40("D1008")[0], 0) + ",";
            a += minify(read_Data40("D1009")[0], 1) + ",";
            a += minify(read_Data40("D1017")[0], 1) + ",";
            a += minify(read_Data40("D1020")[0], 0) + ",";
            a += minify(read_Data40("D1021")[0], 2) + ",";
            a += minify(read_Data40("D1027")[0], 0) + ",";
            a += minify(read_Data40("D1029")[0], 1) + ",";
            a += minify(read_Data40("D1031")[0], 0) + ",";
            a += minify(read_Data40("D1040")[0], 0) + ",";
            a += minify(read_Data40("D1041")[0], 0) + ",";
            a += minify(read_Data40("D1042")[0], 0) + ",";
            a += minify(read_Data40("D1043")[0], 0) + ",";
            // Fifteen values from the 39 link, the last two with two decimals.
            a += minify(read_Data39("D1270")[0],1) + ",";
            a += minify(read_Data39("D1271")[0],1) + ",";
            a += minify(read_Data39("D1272")[0],1) + ",";
            a += minify(read_Data39("D1274")[0],1) + ",";
            a += minify(read_Data39("D1276")[0],1) + ",";
            a += minify(read_Data39("D1277")[0],1) + ",";
            a += minify(read_Data39("D1278")[0],1) + ",";
            a += minify(read_Data39("D1308")[0],1) + ",";
            a += minify(read_Data39("D1309")[0],1) + ",";
            a += minify(read_Data39("D1310")[0],1) + ",";
            a += minify(read_Data39("D1311")[0],1) + ",";
            a += minify(read_Data39("D1314")[0],1) + ",";
            a += minify(read_Data39("D1315")[0],1) + ",";
            a += minify(read_Data39("D730")[0],2) + ",";
            a += minify(read_Data39("D732")[0],2);
            return a;
        }
        private string Get_CSV_Data_from_DB()
        {
            // The same fields as Get_CSV_Data_from_PLC without the code column, so its lines have
            // one column fewer than the headers.
            string a = string.Format("{0},{1},", DateTime.Now, string.Join(",", shifts_products));
            a += minify(read_Data40("D501")[0], 1) + ",";
            a += minify(read_Data40("D502")[0], 1) + ",";
            a += minify(read_Data40("D1001")[0], 1) + ",";
            a += minify(read_Data40("D1002")[0], 1) + ",";
            a += minify(read_Data40("D1004")[0], 1) + ",";
            a += minify(read_Data40("D1006")[0], 1) + ",";
            a += minify(read_Data40("D1008")[0], 0) + ",";
            a += minify(read_Data40("D1009")[0], 1) + ",";
            a += minify(read_Data40("D1017")[0], 1) + ",";
            a += minify(read_Data40("D1020")[0], 0) + ",";
            a += minify(read_Data40("D1021")[0], 2) + ",";
            a += minify(read_Data40("D1027")[0], 0) + ",";
            a += minify(read_Data40("D1029")[0], 1) + ",";
            a += minify(read_Data40("D1031")[0], 0) + ",";
            a += minify(read_Data40("D1040")[0], 0) + ",";
            a += minify(read_Data40("D1041")[0], 0) + ",";
            a += minify(read_Data40("D1042")[0], 0) + ",";
            a += minify(read_Data40("D1043")[0], 0) + ",";
            a += minify(read_Data39("D1270")[0],1) + ",";
            a += minify(read_Data39("D1271")[0],1) + ",";
            a += minify(read_Data39("D1272")[0],1) + ",";
            a += minify(read_Data39("D1274")[0],1) + ",";
            a += minify(read_Data39("D1276")[0],1) + ",";
            a += minify(read_Data39("D1277")[0],1) + ",";
            a += minify(read_Data39("D1278")[0],1) + ",";
            a += minify(read_Data39("D1308")[0],1) + ",";
            a += minify(read_Data39("D1309")[0],1) + ",";
            a += minify(read_Data39("D1310")[0],1) + ",";
            a += minify(read_Data39("D1311")[0],1) + ",";
            a += minify(read_Data39("D1314")[0],1) + ",";
            a += minify(read_Data39("D1315")[0],1) + ",";
            a += minify(read_Data39("D730")[0],2) + ",";
            a += minify(read_Data39("D732")[0],2);
            return a;
        }

        /// <summary>
        /// 计算生产日
        /// </summary>
        /// <param name="date"></param>
        private void check_date(DateTime date = new DateTime())
        {
            // The production day is the date after subtracting the shift-1 start: with 8,0 at the
            // start of Class_Time, 03:00 falls on the previous day and 09:00 on the same day.
            double[] times_from_setting = String_to_DoubleList(Properties.Settings.Default.Class_Time);
            Shift_Today = DateTime.Now.AddMinutes(-times_from_setting[1]).AddHours(-times_from_setting[0]).Date;
            // A non-default date argument is used in place of now.
            if (date != new DateTime())
                Shift_Today = date.AddMinutes(-times_from_setting[1]).AddHours(-times_from_setting[0]).Date;
        }

        /// <summary>
        /// init_scanner_set
        /// </summary>
        private void init_scanner_set()
        {
            // Stores the current code settings for curr_Model as a new Code_Setting row; any
            // failure is shown as a message.
            try
            {
                sqlite.Open();
                using (var tr = sqlite.BeginTransaction())
                {
                    using (var command = sqlite.CreateCommand())
                    {
                        command.CommandText = string.Format("INSERT INTO Code_Setting VALUES (@model,{0},@mcode,{1})", Properties.Settings.Default.Code_Length, Properties.Settings.Default.M_Code_Start);
                        command.Parameters.AddWithValue("@model", curr_Model);
                        command.Parameters.AddWithValue("@mcode", Properties.Settings.Default.M_Code);
                        command.ExecuteNonQuery();
                    }
                    tr.Commit();
                }
                sqlite.Close();
            }
            catch(Exception e)
            {
                MessageBox.Show(string.Format("二维码设定存储失败:{0}",e));
            }
        }

        /// <summary>
        /// init_shift_list
        /// </summary>
        private void init_shift_list()
        {
            // Class_Time must hold at least 12 numbers, otherwise the loop below indexes past the
            // end.
            Shift_timeSpans[0] = new System.TimeSpan();
            
            //调整采集数据的时间段
            double[] times_from_setting = String_to_DoubleList(Properties.Settings.Default.Class_Time);
            // Shift-boundary hours earlier than the first start are moved to the next day: with a
            // start of 8, an hour of 2 becomes 26.
            for (int i = 2; i < times_from_setting.Length; i +=2)
            {
                if (times_from_setting[i] < times_from_setting[0]) times_from_setting[i]+= 24;
            }
            check_date();
            // Each offset is built from hour and minute differences, and negative minutes are
            // allowed: start 8:30 and 17:00 give TimeSpan(9, -30, 0) = 8 h 30 min.
            for (int i = 0; i < 6; i++)
            {
                Shift_timeSpans[i] = new System.TimeSpan((int)(times_from_setting[i*2] - times_from_setting[0]), (int)(times_from_setting[i*2+1] - times_from_setting[1]), 0);
            }


            // Expected pieces per hour are the shift targets divided by the expected running
            // hours.
            double[] products_from_setting = String_to_DoubleList(Properties.Settings.Default.Product_exps);
            shifts_products_per_hour[0] = products_from_setting[0] / Properties.Settings.Default.Shift1_Running_exps;
            shifts_products_per_hour[1] = products_from_setting[1] / Properties.Settings.Default.Shift2_Running_exps;
            shifts_products_per_hour[2] = products_from_setting[2] / Properties.Settings.Default.Shift3_Running_exps;
        }

        /// <summary>
        /// 换班计算
        /// </summary>
        /// <returns></returns>
        private int get_shift(DateTime var_time = new DateTime())
        {
            //调整采集数据的时间段
            double[] times_from_setting = String_to_DoubleList(Properties.Settings.Default.Class_Time);
            // The span is measured from the latest shift-1 start, which is yesterday's when now is
            // earlier in the day.
            var time_now = DateTime.Now;
            if (var_time != new DateTime())
            {
                time_now = var_time;
            }
            // Example: start 8:00 and now 02:00 give a negative span, so it is measured from
            // yesterday 08:00: 18 h.
            var span = time_now - time_now.Date.AddMinutes(times_from_setting[1]).AddHours(times_from_setting[0]);
            if (span < new TimeSpan())
            {
                span = time_now - time_now.Date.AddMinutes(times_from_setting[1]).AddHours(times_from_setting[0]).AddDays(-1);
            }

            // Before offset 2 it is shift 1, before offset 4 shift 2, otherwise shift 3.
            if (span < Shift_timeSpans[2])
            {
                return 1;
            }
            else if (span < Shift_timeSpans[4])
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        private double get_shift_Percentage(DateTime var_time = new DateTime())
        {
            // Returns the fraction of the current shift already passed, using the same span as
            // get_shift.
            double[] times_from_setting = String_to_DoubleList(Properties.Settings.Default.Class_Time);
            var time_now = DateTime.Now;
            if (var_time != new DateTime())
            {
                time_now = var_time;
            }
            var span = time_now - time_now.Date.AddMinutes(times_from_setting[1]).AddHours(times_from_setting[0]);
            if (span < new TimeSpan())
            {
                span = time_now - time_now.Date.AddMinutes(times_from_setting[1]).AddHours(times_from_setting[0]).AddDays(-1);
            }

            // Shift 1 ends at offset 1: with 9 h and a span of 4.5 h the result is 0.5.
            if (span < Shift_timeSpans[2])
            { 
                return span.TotalSeconds / Shift_timeSpans[1].TotalSeconds;
            }
            else if (span < Shift_timeSpans[4])
            {
                // Shifts 2 and 3 run from their start offset (2 or 4) to their end offset (3 or
                // 5).
                return (span.TotalSeconds - Shift_timeSpans[2].TotalSeconds) / (Shift_timeSpans[3].TotalSeconds - Shift_timeSpans[2].TotalSeconds);
            }
            else
            {
                return (span.TotalSeconds - Shift_timeSpans[4].TotalSeconds) / (Shift_timeSpans[5].TotalSeconds - Shift_timeSpans[4].TotalSeconds);
            }
        }

        public static bool init_Code()
        {
            // Returns false when curr_Model has no Code_Setting row, leaving the settings
            // unchanged.
            bool isNewItem = true;
            sqlite.Open();
            using (var tr = sqlite.BeginTransaction())
            {
                using (var command = sqlite.CreateCommand())
                {
                    command.CommandText = "SELECT * from Code_Setting Where Model_Name = @model";
                    command.Parameters.AddWithValue("@model", curr_Model);
                    SQLiteDataReader reader = command.ExecuteReader();
                    if (!reader.HasRows)
                    {
                        reader.Close();
                        isNewItem = false;
                    }
                    else
                    {
                        reader.Read();

                        // Columns 1, 2 and 3 hold the code length, M_Code text and its start
                        // position; they are copied into settings for the scanner.
                        Properties.Settings.Default.Code_Length = reader.GetInt32(1);
                        Properties.Settings.Default.M_Code = reader.GetString(2);
                        Properties.Settings.Default.M_Code_Start = reader.GetInt32(3);
                        Properties.Settings.Default.Save();

                        reader.Close();
                    }

                    tr.Commit();
                }
            }
            sqlite.Close();
            return isNewItem;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
        }

        #region 日志文件
        /// <summary>
        /// 写入参数日志
        /// </summary>
        public static void WriteFile_Log(string Path = "", string Strings = "")
        {
            // The default path is log_files\yy-MM\yyMMdd_log.csv under the program folder, so each
            // day gets its own file inside a folder for the month.
            DateTime now = DateTime.Now;
            if (Path == "")
            {
                Path = AppDomain.CurrentDomain.BaseDirectory + string.Format("log_files\\{0:yy-MM}\\{1:yyMMdd}_log.csv", now, now);
            }
            StreamWriter sw;
            // A new file gets the Chinese and the English header lines before any data.
            if (!File.Exists(Path))
            {
                // The month folder under log_files is created whatever Path was passed.
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + string.Format("log_files\\{0:yy-MM}", now));
                FileStream fs = File.Create(Path);
                fs.Close();
                fs.Dispose();
                StreamWriter title_writer = new StreamWriter(Path, true, Encoding.UTF8);
                title_writer.WriteLine(csv_titles);
                title_writer.WriteLine(csv_titles_EN);
                title_writer.Close();
                title_writer.Dispose();
            }
            // Every call appends one UTF-8 line and closes the file again.
            sw = new StreamWriter(Path, true, Encoding.UTF8);
            sw.WriteLine(Strings);
            sw.Close();
            sw.Dispose();
        }

        /// <summary>
        /// 写入产量日志
        /// </summary>
        public static void WriteFile_Product_Log(string Path = "", string Strings = "")
        {
            // Same as WriteFile_Log with a _product_log.csv name and one header line.
            DateTime now = DateTime.Now;
            if (Path == "")
            {
                Path = AppDomain.CurrentDomain.BaseDirectory + string.Format("log_files\\{0:yy-MM}\\{1:yyMMdd}_product_log.csv", now, now);
            }
            StreamWriter sw;
            if (!File.Exists(Path))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + string.Format("log_files\\{0:yy-MM}", now));
                FileStream fs = File.Create(Path);
                fs.Close();
                fs.Dispose();
                StreamWriter title_writer = new StreamWriter(Path, true, Encoding.UTF8);
                title_writer.WriteLine(csv_product_titles);
                title_writer.Close();
                title_writer.Dispose();
            }
            sw = new StreamWriter(Path, true, Encoding.UTF8);
            sw.WriteLine(Strings);
            sw.Close();
            sw.Dispose();
        }
        #endregion

        #region 语言
        /// <summary>
        /// 语言切换按钮
        /// </summary>
        private async void Language_Switch_Click(object sender, RoutedEventArgs e)
        {
            (sender as UIElement).IsEnabled = false;
            // The button is shrunk and disabled for 100 ms to show the click.
            Language_Scale.ScaleX = 0.9;
            Language_Scale.ScaleY = 0.9;
            // Toggles between ZH and EN and saves the choice.
            curr_language = curr_language != App_Language.ZH ? App_Language.ZH : App_Language.EN;
            Properties.Settings.Default.Language = (int)curr_language;
            Properties.Settings.Default.Save();
            // Subscribers, including Language_init, relabel their controls.
            Language_Change_Event(curr_language);
            await Task.Delay(100);
            (sender as UIElement).IsEnabled = true;
            Language_Scale.ScaleX = 1;
            Language_Scale.ScaleY = 1;
        }

        /// <summary>
        /// 主界面语言刷新
        /// </summary>
        private void Language_init(App_Language app_Language)
        {
            // Reloads the register titles from the JSON file of the new language and reapplies the
            // maxima.
            Reset_data_Base_Json();
            Reset_Max_Base_Setting();
            Properties.Settings.Default.last_max_message = DateTime.Now;
            Product_editer(0, 0, 0);
            Thickness margin;
            // Change_info only replaces text that is there, so each label must currently contain
            // the old wording.
            switch (app_Language)
            {
                case App_Language.ZH:
                    Change_info(connect_button.Template.FindName("connect_info", connect_button) as TextBlock, "Connect", "连接PLC");
                    Change_info(connect_half_button.Template.FindName("connect_info", connect_half_button) as TextBlock, "Connect", "连接PLC");
                    Change_info(CB_info.Template.FindName("info", CB_info) as TextBlock, " Info", "参数");
                    Change_info(FM_info.Template.FindName("info", FM_info) as TextBlock, " Info", "参数");
                    Change_info(Table_info.Template.FindName("info", Table_info) as TextBlock, "Table", "表格");
                    Change_info(Warnning_info.Template.FindName("info", Warnning_info) as TextBlock, "Alarm", "警报");
                    Change_info(Chart_button.Template.FindName("info", Chart_button) as TextBlock, "NET", "通讯");
                    Change_info(CB_Connect_info_block, "CB Link:", "组装机连接:");
                    Change_info(FM_Connect_info_block, "FM Link:", "翅带机连接:");
                    Change_info(Register_Button, "Management", "管理界面");
                    Change_info(worker_title, "Worker Info", "工作人员");
                    Change_info(Worker_name, "Name", "姓名");
                    Change_info(Worker_Num, "ID", "工号");
                    Change_info(Worker_Dep, "Dep", "部门");
                    Change_info(OEE_Title, "curr ", "当前");
                    Change_info(Time_OEE, "Time Act", "时间稼动率");
                    Change_info(Product_OEE, "Efficiency", "效率");
                    Change_info(Pass_OEE, "Pass Rate", "合格率");
                    Change_info(Total_OEE, "Total ", "整体");
                    // Switching to ZH shrinks the management button by 40 and moves it right by
                    // 20, but only while it is wider than 140.
                    if (Register_Button.Width > 140)
                    {
                        Register_Button.Width -= 40;
                        margin = Register_Button.Margin;
                        margin.Left += 20;
                        Register_Button.Margin = margin;
                    }
                    break;
                case App_Language.EN:
                    Change_info(connect_button.Template.FindName("connect_info", connect_button) as TextBlock, "连接PLC", "Connect");
                    Change_info(connect_half_button.Template.FindName("connect_info", connect_half_button) as TextBlock, "连接PLC", "Connect");
                    Change_info(CB_info.Template.FindName("info", CB_info) as TextBlock, "参数", " Info");
                    Change_info(FM_info.Template.FindName("info", FM_info) as TextBlock, "参数", " Info");
                    Change_info(Table_info.Template.FindName("info", Table_info) as TextBlock, "表格", "Table");
                    Change_info(Warnning_info.Template.FindName("info", Warnning_info) as TextBlock, "警报", "Alarm");
                    Change_info(Chart_button.Template.FindName("info", Chart_button) as TextBlock, "通讯", "NET");
                    Change_info(CB_Connect_info_block, "组装机连接:", "CB Link:");
                    Change_info(FM_Connect_info_block, "翅带机连接:", "FM Link:");
                    Change_info(Register_Button, "管理界面", "Management");
                    Change_info(worker_title, "工作人员", "Worker Info");
                    Change_info(Worker_name, "姓名", "Name");
                    Change_info(Worker_Num, "工号", "ID");
                    Change_info(Worker_Dep, "部门", "Dep");
                    Change_info(OEE_Title, "当前", "curr ");
                    Change_info(Time_OEE, "时间稼动率", "Time Act");
                    Change_info(Product_OEE, "效率", "Efficiency");
                    Change_info(Pass_OEE, "合格率", "Pass Rate");
                    Change_info(Total_OEE, "整体", "Total ");
                    // Each EN application widens the button by 40 and moves it left by 20,
                    // including when EN is applied on load.
                    Register_Button.Width += 40;
                    margin = Register_Button.Margin;
                    margin.Left -= 20;
                    Register_Button.Margin = margin;
                    break;
            }
        }

        public static void Change_info(TextBlock tb, string oldValue, string newValue, bool try_change_fontsize = false, int default_size = -1)
        {
            // With try_change_fontsize the size drops by 10 when the new text is over twice as
            // long: "参数" (2) to " Info" (5) shrinks it; the reverse grows it by 10.
            if (newValue.Length > oldValue.Length * 2 & try_change_fontsize)
            {
                tb.FontSize = (default_size > 0 ? default_size : tb.FontSize) - 10;
            }
            else if (newValue.Length * 2 < oldValue.Length & try_change_fontsize)
            {
                tb.FontSize = (default_size > 0 ? default_size : tb.FontSize) + 10;
            }
            // Replaces every occurrence of oldValue in the text.
            tb.Text = tb.Text.Replace(oldValue, newValue);
        }

        public static void Change_info(Button bt, string oldValue, string newValue, bool try_change_fontsize = false, int default_size = -1)
        {
            if (newValue.Length > oldValue.Length * 2 & try_change_fontsize)
            {
                bt.FontSize = (default_size > 0 ? default_size : bt.FontSize) - 10;
            }
            else if (newValue.Length * 2 < oldValue.Length & try_change_fontsize)
            {
                bt.FontSize = (default_size > 0 ? default_size : bt.FontSize) + 10;
            }
            // Same rule for a button's content text.
            bt.Content = bt.Content.ToString().Replace(oldValue, newValue);
        }

        public static void Change_info(Label lb, string oldValue, string newValue, bool try_change_fontsize = false)
        {
            if (newValue.Length > oldValue.Length * 2 & try_change_fontsize)
            {
                lb.FontSize -= 10;
            }
            else if (newValue.Length * 2 < oldValue.Length & try_change_fontsize)
            {
                lb.FontSize += 10;
            }
            // Same rule for a label, always starting from its current font size.
            lb.Content = lb.Content.ToString().Replace(oldValue, newValue);
        }

        public static void Change_info(AduSkin.Controls.Metro.AduRadioButtonIcon Arb, string oldValue, string newValue, bool try_change_fontsize = false, int default_size = -1)
        {
            if (newValue.Length > oldValue.Length * 2 & try_change_fontsize)
            {
                Arb.FontSize = (default_size > 0 ? default_size : Arb.FontSize) - 10;
            }
            else if (newValue.Length * 2 < oldValue.Length & try_change_fontsize)
            {
                Arb.FontSize = (default_size > 0 ? default_size : Arb.FontSize) + 10;
            }
            Arb.Content = Arb.Content.ToString().Replace(oldValue, newValue);
        }

        public static void Change_info(AduSkin.Controls.Metro.AduExpander ae, string oldValue, string newValue)
        {
            // Replaces the text in an expander's header.
            ae.Header = ae.Header.ToString().Replace(oldValue, newValue);
        }

        public static void Change_info(AduSkin.Controls.Metro.AduPasswordBox ap, string oldValue, string newValue)
        {
            // Replaces the text in a password box's watermark.
            ap.Watermark = ap.Watermark.Replace(oldValue, newValue);
        }
        #endregion

        /// <summary>
        /// 测试按钮
        /// </summary>
        private async void Test_button_Click(object sender, RoutedEventArgs e)
        {
            (sender as UIElement).IsEnabled = false;
            // Shows the duplicate-code dialog the same way as the scanner does, for testing;
            // exceptions go to Test_block.
            Test_Scale.ScaleX = 0.9;
            Test_Scale.ScaleY = 0.9;
            try
            {
                // The result is handed over through tcs and awaited.
                tcs = new TaskCompletionSource<MessageBoxResult>();
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    MessageBoxResult r = MessageBox.Show(this, "错误：重码\n是否放行", "警报", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    tcs.SetResult(r);
                });
                MessageBoxResult msg_result = await tcs.Task;
                if (msg_result != MessageBoxResult.Yes)
                {
                    MessageBox.Show("3");
                }
                MessageBox.Show("33");
            }
            catch (Exception ex)
            {
                Test_block.Text = string.Format("寄:{0}", ex);
            }
            await Task.Delay(100);
            (sender as UIElement).IsEnabled = true;
            Test_Scale.ScaleX = 1;
            Test_Scale.ScaleY = 1;
        }

        private void MessageBoxCallback(MessageBoxResult result)
        {
            // Sets tcs's result on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                tcs.SetResult(result);
            }));
        }

        private async Task<bool> test_ping()
        {
            // Pings the loopback address on a thread-pool thread.
            return await Task.Run(() =>
            {
                Ping ping = new Ping();
                return ping.Send(IPAddress.Parse("127.0.0.1")).Status == IPStatus.Success;
            });
        }

        private async Task<bool> Re_connect()
        {
            // Runs while Auto_Reconnect is on and both links are down, showing a message and
            // queueing a reconnect every 5 s.
            return await Task.Run(async () =>
            {
                while (Properties.Settings.Default.Auto_Reconnect && !connected39 && !connected40)
                {
                    Thread.Sleep(5000);
                    MessageBox.Show("将要尝试重连");
                    // BeginInvoke only queues the connect calls, so the loop checks the flags
                    // again before they may have run.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (!connected39) connect39();
                        if (!connected40) connect40();
                    }));
                }
                return true;
            });
        }

        /// <summary>
        /// 发送邮件（附带当日及前一日日志）
        /// </summary>
        private void SendEmail(string[] sendTo_list, string[] sendCC, string fromEmail, string fromName, string title, string body)
        {
            // Builds a UTF-8 HTML mail with every To address and any CC addresses.
            MailMessage mail = new MailMessage();
            foreach (string sendTo in sendTo_list)
            {
                mail.To.Add(sendTo);
            }
            if (sendCC.Length != 0)
            {
                foreach (string cc in sendCC)
                {
                    mail.CC.Add(cc);
                }
            }
            mail.From = new MailAddress(fromEmail, fromName);
            mail.Subject = title;
            mail.SubjectEncoding = Encoding.UTF8;
            mail.Body = body;
            mail.BodyEncoding = Encoding.UTF8;
            mail.IsBodyHtml = true;
            // Today's and yesterday's parameter logs are attached when present; a missing file
            // makes Attachment throw, which is ignored.
            DateTime log_date = DateTime.Now;
            try
            {
                string log_path = AppDomain.CurrentDomain.BaseDirectory + string.Format("log_files\\{0:yy-MM}\\{1:yyMMdd}_log.csv", log_date, log_date);
                mail.Attachments.Add(new Attachment(log_path));
            }
            catch
            {
            }
            log_date = log_date.AddDays(-1);
            try
            {
                string log_path = AppDomain.CurrentDomain.BaseDirectory + string.Format("log_files\\{0:yy-MM}\\{1:yyMMdd}_log.csv", log_date, log_date);
                mail.Attachments.Add(new Attachment(log_path));
            }
            catch
            {
            }
            // SMTP on port 25 with SSL enabled, signing in as fromEmail.
            SmtpClient client = new SmtpClient();
            client.Host = "smtp.exmail.qq.com";
            client.Port = 25;
            client.EnableSsl = true;
            client.Credentials = new NetworkCredential(fromEmail, "<smtp-password>");
            // The timeout is in milliseconds, so 500 s.
            client.Timeout = 500000;
            // Prints six progress dots to the console over about six seconds while Send runs.
            Task.Run(() =>
            {
                Console.Write("Sending");
                for (int i = 0; i < 6; i++)
                {
                    Thread.Sleep(1000);
                    Console.Write(".");
                }
            });
            Console.WriteLine("------");
            // Send blocks the calling thread until the server answers or the timeout expires.
            client.Send(mail);
        }

        private void scannerInput_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 扫码框输入, 仅在PLC请求扫码时接收
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text, so the box accepts input only
            // while a scan is requested.
            e.Handled = !is_Scanning;
        }

        /// <summary>
        /// 退出扫码
        /// </summary>
        private void Quit_Scanner_button_Click(object sender, RoutedEventArgs e)
        {
            // Answers 4 on D690 to end the scan request.
            write_Data39("D690", "4");
        }

        #region 数据类型
        /// <summary>
        /// One configurable register: display name, page, address as a letter plus digits, and
        /// whether it is read as one word or two.
        /// </summary>
        public class View_Item
        {
            public string name;
            public Data_Page data_Page;
            public string address;
            public Data_Type data_Type;
            /// <summary>
            /// Json.NET builds items through this constructor, matching JSON fields to the
            /// parameter names.
            /// </summary>
            public View_Item(string name, Data_Page data_Page, string address, Data_Type data_Type)
            {
                this.name = name;
                this.data_Page = data_Page;
                this.address = address;
                this.data_Type = data_Type;
            }
        }

        /// <summary>
        /// Saved in settings as its number.
        /// </summary>
        public enum App_Language
        {
            ZH = 0,
            EN = 1,
        }

        /// <summary>
        /// Decides which page's register list an item joins in Reset_data_Base_Json.
        /// </summary>
        public enum Data_Page
        {
            CB = 0,
            FM = 1,
        }

        /// <summary>
        /// single_data items have their address number added to CB_S or FM_S and are read as one
        /// word.
        /// </summary>
        public enum Data_Type
        {
            single_data = 0,
            double_data = 1,
        }

        /// <summary>
        /// Signatures of the static events this window raises.
        /// </summary>
        public delegate void Language_Change(App_Language app_Language);
        public delegate void P3_Value_Load(int[] values);
        public delegate void P4_CSV_Load();
        public delegate void P5_Warnning_Load(string[] type);
        public delegate void Test_Load();
        public delegate void Text_Load(string[] texts);
        public delegate void Value_Load(int[] values);
        #endregion
    }
}
