/*
 * Dashboard panel of dash_board_Model gauges, one per entry in titles, shown twelve per page. The
 * constructor shows page 0 and creates and configures the boards through set_titles. It then fills
 * them with test_values and subscribes to Value_Load_Event, so later value arrays update the
 * gauges. Title and value assignment are both positional: the i-th child of boards takes titles[i]
 * and values[i], and a board without a matching entry falls back to a default.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// UserControl1.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// There are only eight entries for nine titles, so at startup the ninth board gets 0
        /// through the catch in dash_board_Model_Loaded.
        /// </summary>
        int[] test_values = new int[] { 100000, 100000, 100000, 100000, 100000, 
            100000, 100000, 100000 };

        public string[] titles = new string[] { "扁管排齐寿命", "拍板仰起气缸寿命 ",
                        "小车挡板气缸寿命", "梳齿升降气缸寿命", "切纸带气缸气缸寿命", 
                        "浆轮处扁管传感器", "安全光栅 ", "传送区传送丝杠", "鱼嘴传感器"};

        public UserControl1()
        {
            InitializeComponent();
            // Runs before set_titles adds boards, so it only affects children already present;
            // with nine titles every board falls on page 0 anyway.
            set_page(0);
            set_titles();
            dash_board_Model_Loaded(test_values);
            Value_Load_Event += dash_board_Model_Loaded;
        }
        private void set_boards()
        {
            foreach (dash_board_Model board in boards.Children)
            {
                board.scales_change(0.6);
                board.Margin = new Thickness(40, 10, 40, 10);

            }
        }

        public void set_titles() {

            // Nine titles give Math.Ceiling(9 / 12.0) = 1 page, so both page buttons are
            // collapsed.
            max_page = (int)Math.Ceiling(titles.Length / 12.0);
            Last_Button.Visibility = max_page > 1 ? Visibility.Visible : Visibility.Collapsed; ;
            Next_Button.Visibility = max_page > 1 ? Visibility.Visible : Visibility.Collapsed; ;

            int i = 0;

            // Boards are only added, never removed, so surplus children already present take the
            // 未命名 fallback below.
            if (boards.Children.Count < titles.Length)
            {
                int delt = titles.Length - boards.Children.Count;
                for (int j = 0; j < delt; j++)
                {
                    boards.Children.Add(new dash_board_Model()
                    { HorizontalAlignment = HorizontalAlignment.Center,
                      VerticalAlignment = VerticalAlignment.Stretch,
                      Height=270,Width=310, Margin =new Thickness(10)});
                }
                
            }
            

                foreach (dash_board_Model board in boards.Children)
            {
                try
                {
                    board.set_title(titles[i]);
                   
                    // The checks run in order, so the specific 合模速度 and 黑轮速度 titles are tested
                    // before the broader 速度 match that caps at 100.
                    if (titles[i].Contains("合模速度")|| titles[i].Contains("扁管长度"))

                    {
                        board.set_max(1000000);
                    }
                    else if (titles[i].Contains("黑轮速度"))
                    {
                        board.set_max(10000);
                    }
                    else if (titles[i].Contains("速度")|| titles[i].Contains("扁管宽度"))
                    {
                        board.set_max(100);
                    }
                    else if(titles[i].Contains("安全光栅"))
                    {
                        board.set_max(9000000);
                    }
                    else
                    {
                        board.set_max(1000000);
                    }
                    i++;
                }
                catch (Exception)
                {
                    // titles[i] throws once i passes the last title, so surplus boards get the 未命名
                    // label and a 100000 maximum.
                    board.set_title("未命名");
                    board.set_max(100000);
                    i++;
                }
            }
        }

        /// <summary>
        /// Overload that also sets each board's unit from the current language and takes maxima
        /// from max_value by position. Languages other than ZH and EN leave unit unchanged.
        /// </summary>
        public void set_titles(double[] max_value)
        {
            int i = 0;
            foreach (dash_board_Model board in boards.Children)
            {
                try
                {
                    switch (MainWindow.curr_language)
                    {
                        case MainWindow.App_Language.ZH:
                            if (titles[i].Contains("丝杠"))
                            {
                                board.unit = "小时";
                            }
                            else {
                                board.unit = "次";
                            }
                            break;
                        case MainWindow.App_Language.EN:

                            // Matched against titles[i] as stored, so it only applies when titles
                            // holds English text.
                            if (titles[i].Contains("guide screw"))
                            {
                                board.unit = "hour";
                            }
                            else
                            {
                                board.unit = "times";
                            }
                            break;
                    }
                    board.set_title(titles[i]);
                    board.set_max(max_value[i]);
                    i++;
                }
                catch
                {
                    // Reached when titles or max_value has no entry for this board.
                    board.set_title("未命名");
                    board.set_max(100000);
                    i++;
                }


            }
        }

        private void dash_board_Model_Loaded(int[] values) {
            int i = 0;
            foreach (dash_board_Model board in boards.Children)
            {
                try
                {
                    // A shorter array zeroes the remaining boards; surplus values in a longer one
                    // are ignored.
                    board.set_curr(values[i]);
                    i++;
                }
                catch {
                    board.set_curr(0);
                    i++;
                }
            }

        }

        private void dash_board_Model_Loaded_1(object sender, RoutedEventArgs e)
        {
        }
        int curr_page = 0;
        int max_page = 0;
        private void Last_Button_Click(object sender, RoutedEventArgs e)
        {
            set_page(last_page());
        }

        private void Next_Button_Click(object sender, RoutedEventArgs e)
        {
            set_page(next_page());
        }
        private int next_page() {
            // Wraps forward: with max_page 2 the sequence is 0, 1, 0. The result is stored in
            // curr_page and also returned.
            return curr_page = curr_page < max_page - 1 ? (++curr_page) : (0);
        }
        private int last_page()
        {
            // Wraps backward from page 0 to max_page - 1.
            return curr_page = curr_page > 0 ? (--curr_page) : (max_page - 1);
        }
        private void set_page(int p) {
            int i = 0;
            foreach (dash_board_Model board in boards.Children)
            {
                // Page p shows child indices p*12 to p*12+11, e.g. page 1 shows 12..23. Hidden
                // keeps the other boards' layout space reserved.
                if (i < p*12+12 & i >= p*12)
                {
                   board.Visibility = Visibility.Visible;
                }
                else
                {
                    board.Visibility = Visibility.Hidden;
                }
                i++;
            }
        }
    }
}
