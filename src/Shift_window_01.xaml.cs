/*
 * Edits the shift schedule. The constructor syncs the three-shift checkbox from settings, then
 * load_date decodes the stored Class_Time string into "HH:MM" text boxes through
 * String_to_DoubleList and DoubleList_to_SimpleTime. Saving validates the planned working hours
 * and the six time fields, then rebuilds Class_Time as a comma-separated list of hour,minute
 * pairs. It persists the result and raises Shift_Update_Event. When three shifts are off, shift 3
 * is stored as the placeholder pair 50,0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// Shift_window_01.xaml 的交互逻辑
    /// </summary>
    public partial class Shift_window_01 : Window
    {
        public Shift_window_01()
        {
            InitializeComponent();
            Three_Shift_Checker.IsChecked = Properties.Settings.Default.Three_Shift;
            Three_Shift_Border.Visibility = Three_Shift_Checker.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
            load_date();
        }

        /*更新事件*/
        public delegate void Shift_Update();
        public static event Shift_Update Shift_Update_Event;

        /*
            关闭界面
         */
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /*保存数据*/
        private void Save_Button_Click(object sender, RoutedEventArgs e)
        {

            string set = "";

            // Order matters: the entries are start/end pairs for shifts 1 to 3, so indices 4 and 5
            // belong to shift 3.
            string[] time_strs = new string[]{
                Shift1_Start_input.Text,Shift1_End_input.Text,
                Shift2_Start_input.Text,Shift2_End_input.Text,
                Shift3_Start_input.Text,Shift3_End_input.Text
            };

            /*检查计划工作耗时*/
            try
            {
                // These must parse as integers here, although they are stored below with
                // double.Parse, so a value like 7.5 is rejected as a format error.
                if (int.Parse(Running_shift1.Text) <= 0 || int.Parse(Running_shift2.Text) <= 0 || int.Parse(Running_shift3.Text) <= 0)
                {
                    MessageBox.Show(
                                curr_language == App_Language.ZH ? "计划工作时间须大于零" :
                                curr_language == App_Language.EN ? "Scheduled working hours must be greater than zero" :
                                "计划工作时间须大于零");
                    return;
                }

            }
            catch
            {
                MessageBox.Show(
                                curr_language == App_Language.ZH ? "计划工作时间格式有误" :
                                curr_language == App_Language.EN ? "Scheduled working hours format is incorrect" :
                                "计划工作时间格式有误");
                return;
            }


            for (int i = 0; i < time_strs.Length; i++) {

                // Uses the saved Three_Shift flag, which Three_Shift_Checked writes as soon as the
                // box changes, so it matches the checkbox.
                if (!Properties.Settings.Default.Three_Shift & i > 3)
                {
                    time_strs[i] = "50:00";
                    set += $",50,0";

                }
                else {
                    // Full-width colons are normalised, so "8：30" is accepted. Input without a
                    // colon leaves local with one element, and reading local[1] then throws into
                    // the catch below.
                    string[] local = time_strs[i].Replace('：', ':').Split(':');
                    try {

                        /*更新存储内容*/
                        Properties.Settings.Default.Shift1_Running_exps = double.Parse(Running_shift1.Text);
                        Properties.Settings.Default.Shift2_Running_exps = double.Parse(Running_shift2.Text);
                        Properties.Settings.Default.Shift3_Running_exps = double.Parse(Running_shift3.Text);


                        // Hours 0..24 and minutes 0..59 are accepted, so 24:00 can mark the end of
                        // the day. The text is appended as typed, e.g. "08:30" adds ",08,30".
                        if (int.Parse(local[0]) <= 24 & int.Parse(local[0]) >=0 & 
                            int.Parse(local[1]) <= 59 & int.Parse(local[1]) >= 0) {
                            set += $",{local[0]},{local[1]}";
                        } else {
                            MessageBox.Show(
                                curr_language == App_Language.ZH ? $"{i}:输入的时间格式不正确" :
                                curr_language == App_Language.EN ? $"{i}:The time entered is not in the correct format" :
                                $"{i}:输入的时间格式不正确");
                            return;
                        }
                    }
                    catch
                    {
                        // The index in the message is zero-based: 0 is the shift 1 start and 5 is
                        // the shift 3 end.
                        MessageBox.Show(
                                curr_language == App_Language.ZH ? $"{i}:输入的时间格式不正确" :
                                curr_language == App_Language.EN ? $"{i}:The time entered is not in the correct format" :
                                $"{i}:输入的时间格式不正确");
                        return;
                    }
                }
            }
            // Drops the leading comma that every appended pair starts with.
            Properties.Settings.Default.Class_Time = set.Remove(0, 1);
            Properties.Settings.Default.Save();
            Shift_Update_Event();
            MessageBox.Show(
            curr_language == App_Language.ZH ? "存储成功" :
            curr_language == App_Language.EN ? "Storage Success" :
            "存储成功");
        }

        private void load_date() {
            // Stored pairs become "HH:MM" strings, e.g. "8,30,17,30" gives "08:30" and "17:30".
            string[] loaded = DoubleList_to_SimpleTime(
                String_to_DoubleList(Properties.Settings.Default.Class_Time));
            try
            {
                Shift1_Start_input.Text = loaded[0];
                Shift1_End_input.Text = loaded[1];
                Shift2_Start_input.Text = loaded[2];
                Shift2_End_input.Text = loaded[3];
                // Shift 3 boxes stay empty unless three shifts are enabled, which keeps the 50:00
                // placeholder out of view.
                Shift3_Start_input.Text = Properties.Settings.Default.Three_Shift?loaded[4]:"";
                Shift3_End_input.Text = Properties.Settings.Default.Three_Shift ? loaded[5] : "";
                Running_shift1.Text = Properties.Settings.Default.Shift1_Running_exps.ToString();
                Running_shift2.Text = Properties.Settings.Default.Shift2_Running_exps.ToString();
                Running_shift3.Text = Properties.Settings.Default.Shift3_Running_exps.ToString();
            }
            catch {
                // Reached when the decoded list is too short for the boxes being filled, so
                // indexing throws. Defaults are written and saved, then the method calls itself
                // again and now reads 08:30, 17:30, 18:00, 24:00, 50:00 and 50:00.
                Properties.Settings.Default.Class_Time = "8,30,17,30,18,0,24,0,50,0,50,0";
                Properties.Settings.Default.Shift1_Running_exps = 8;
                Properties.Settings.Default.Shift2_Running_exps = 8;
                Properties.Settings.Default.Shift3_Running_exps = 8;
                Properties.Settings.Default.Save();

                load_date();
            }
        }

        private void Three_Shift_Checked(object sender, RoutedEventArgs e)
        {
            // Persisted at once, independently of the Save button, and later read by the save
            // loop.
            Properties.Settings.Default.Three_Shift = (bool)Three_Shift_Checker.IsChecked;
            Properties.Settings.Default.Save();
            Three_Shift_Border.Visibility = Three_Shift_Checker.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
        }

        private void Next_Day_Checked(object sender, RoutedEventArgs e)
        {

        }

        /*
         * 字符串转Double 列表
         * */
        private static double[] String_to_DoubleList(string s,int Padding= -1) {
            string[] split_str = s.Split(',');
            // A negative Padding keeps one entry per comma-separated part. A larger Padding fills
            // the missing slots with 100000, and a smaller one drops extra parts, e.g. "8,30" with
            // Padding 4 gives 8, 30, 100000, 100000.
            double[] list = new double[Padding < 0 ? split_str.Length : Padding];
            for (int i = 0; i < list.Length; i++) {
                if (i < split_str.Length)
                {
                    list[i] = double.Parse(split_str[i]);
                }
                else {
                    list[i] = 100000;
                }
            }
            return list;
        }


        /*
         * double时间,转化为string时间段
         * */
        private static string[] DoubleList_to_SimpleTime(double[] l) {
            string[] ls = new string[l.Length / 2];
            for (int i = 0; i < l.Length; i += 2) {
                // Each pair is hour then minute, each padded to two digits, so 18 and 0 give
                // "18:00".
                ls[i / 2] = $"{l[i].ToString().PadLeft(2, '0')}:{l[i + 1].ToString().PadLeft(2, '0')}";
            }
            return ls;
        }
    }
}
