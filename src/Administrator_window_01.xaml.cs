/*
 * Code-behind for a password-protected administration window that edits stored maximum values,
 * selects counters to reset, lists records from a local SQLite file and opens child windows.
 * Controls start disabled; the constructor enables them at once in test mode, otherwise a matching
 * password entered with Enter enables them. Check boxes record their names in Check_list, which
 * Clear_Click turns back into titles and passes to Clear_Data_Event subscribers. The two "modify
 * max" handlers fill the shared Max_show panel from a comma-separated setting, remembering the
 * machine in curr, and Save_Button_Click writes that panel back to the matching setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data.SQLite;

namespace sollaria
{
    /// <summary>
    /// Administrator_window_01.xaml 的交互逻辑
    /// </summary>
    public partial class Administrator_window_01 : Window
    {

        /// <summary>
        /// Set only by the overload that takes a MainWindow; that overload runs the parameterless
        /// constructor first, so this field is assigned after all of that setup.
        /// </summary>
        MainWindow MainWindow;
        public Administrator_window_01()
        {
            // Must run first so the named XAML elements used below exist.
            InitializeComponent();
            password_box.Visibility = Visibility.Visible;
            // The check boxes are built disabled; only unlock_buttons enables them.
            Geng_CheckBox();
            TextBox_KeyDown_init();
            // Test mode hides the password prompt and enables every control without a password.
            if (sollaria.Properties.Settings.Default.Test＿Mode)
            {
                password_box.Visibility= Visibility.Collapsed;
                unlock_buttons();
            }
            MainWindow.Language_Change_Event += Language_init;
            // Unsubscribing on close stops the static event from calling into a closed window.
            Closed += (sender, e) => MainWindow.Language_Change_Event -= Language_init;
            // Applies the current language at once instead of waiting for the next change event.
            Language_init(MainWindow.curr_language);
        }

        public Administrator_window_01(MainWindow MainWindow) : this()
        {
            this.MainWindow = MainWindow;
        }

        /// <summary>
        /// Holds one entry, read from settings when the window is created; Contains needs an exact
        /// match with the typed text.
        /// </summary>
        string[] password_list = new string[] { Properties.Settings.Default.Admin_Password };
        /// <summary>
        /// The index of each title is the numeric suffix of its check box name (CB0 to CB8) and its
        /// position in the comma-separated CB_max_values setting, so the order must not change.
        /// </summary>
        public string[] CB_titles = new string[] { "扁管排齐寿命", "拍板仰起气缸寿命 ", "小车挡板气缸寿命", "梳齿升降气缸寿命", "切纸带气缸气缸寿命", "浆轮处扁管传感器", "安全光栅 ", "传送区传送丝杠", "鱼嘴传感器" };
        /// <summary>
        /// Same index rule as CB_titles for FM check boxes and FM_max_values; Geng_CheckBox gives a
        /// box only to some of these titles.
        /// </summary>
        public string[] FM_titles = new string[] { "收波轮1寿命", "收波轮2寿命", "背部涨紧寿命", "切刀寿命", "总翅片数", "0号滚刀寿命", "1号滚刀寿命", "前疏波轮寿命", "后疏波轮寿命", "翅片峰数", "收拢轮", "油雾喷头" };

        /// <summary>
        /// Each child window is created in advance and replaced with a fresh instance in its Closed
        /// handler, because a closed WPF Window cannot be shown again.
        /// </summary>
        Register_window_01 Rw1 = new Register_window_01();
        Pro_Product_WIndow_01 PPw1 = new Pro_Product_WIndow_01();
        Shift_window_01 Sw1 = new Shift_window_01();
        Scanner_Window1 Snw1 = new Scanner_Window1();
        /// <summary>
        /// Names of the currently checked boxes, such as "CB3" or "FM10", in the order they were
        /// checked.
        /// </summary>
        List<string> Check_list = new List<string> ();

        /// <summary>
        /// Static, so handlers attached to the class receive the live Check_list (not a copy) once
        /// the user confirms a reset.
        /// </summary>
        public static event Clear_Data Clear_Data_Event;
        public delegate void Clear_Data(List<string> Check_list);



        /// <summary>
        /// Hides all three panels and restores both toggle buttons to their "show" wording; any
        /// language other than English falls back to Chinese text.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            Max_holder.Visibility = Visibility.Collapsed;
            Data_Grid1.Visibility = Visibility.Collapsed;
            Data_Grid.Visibility = Visibility.Collapsed;
            Worker_info_Button.Content = MainWindow.curr_language == MainWindow.App_Language.ZH ? "员工一览" :
                                         MainWindow.curr_language == MainWindow.App_Language.EN ? "Worker list" : "员工一览";
            Data_Button.Content = MainWindow.curr_language == MainWindow.App_Language.ZH ? "查看检查信息" :
                                  MainWindow.curr_language == MainWindow.App_Language.EN ? "View inspection info" : "查看检查信息";
        }

        private void Login_Input_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key submits; other keys just type into the box.
            if (e.Key == Key.Return)
            {
                string login_string = password_inputer.Password;

                if (password_list.Contains(login_string))
                {
                    password_hit.Text = "登陆成功,已解锁";
                    password_box.Visibility = Visibility.Collapsed;
                    // Same unlocking as test mode.
                    unlock_buttons();
                }
                else
                {
                    password_hit.Text = "密码错误,请重新输入";
                    password_box.Visibility= Visibility.Visible;
                }
            }
        }

        private void Register_Button_Click(object sender, RoutedEventArgs e)
        {
            // The Closed handler is attached on every click, before the window is shown.
            Rw1.Closed += Rw1_Closed;
            // Shows the window only when it is not the active one.
            if (Rw1 == null || !Rw1.IsActive)
            {
                Rw1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Rw1.Show();
            }
        }

        private void Rw1_Closed(object sender, EventArgs e)
        {
            // Replaces the closed window so the next click can show a new one.
            Rw1 = new Register_window_01();
        }

        /// <summary>
        /// Enables every child of the CB, FM and worker panels plus the named buttons, including
        /// the check boxes created disabled in Geng_CheckBox.
        /// </summary>
        private void unlock_buttons()
        {
            foreach (UIElement item in this.CB.Children)
            {
                item.IsEnabled = true;
            }
            foreach (UIElement item in this.FM.Children)
            {
                item.IsEnabled = true;
            }
            foreach (UIElement item in this.Worker_stack.Children)
            {
                item.IsEnabled = true;
            }
            this.Register_Button.IsEnabled = true;
            this.Worker_info_Button.IsEnabled = true;
            this.Clear_Button.IsEnabled = true;
            this.Data_Button.IsEnabled = true;
            this.Scanner_Button.IsEnabled= true;
            this.pro_product_Button.IsEnabled = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the register window together with this one.
            Rw1.Close();
            this.Close();
        }
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            string temp = "";
            foreach (var item in this.Check_list)
            {
                // The first letter of the name picks the title table and the digits after the
                // two-letter prefix are the index, e.g. "FM10" gives FM_titles[10] and "CB3" gives
                // CB_titles[3].
                if (item[0] == 'C')
                {
                    temp += '\t' + CB_titles[int.Parse(item.Substring(2))] + '\n';
                    
                }
                else if (item[0] == 'F')
                {
                    temp += '\t' + FM_titles[int.Parse(item.Substring(2))] + '\n';

                }

            }
            // An empty string means nothing is checked, so no confirmation or event follows.
            if (temp == "")
            {
                MessageBox.Show("尚未选择条目", "提示");
            }
            else if (MessageBox.Show("将要清除\n" + temp + "以上数据,此操作不可逆\n\t请确认", "重要提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // Raised only after the user answers Yes to the irreversible-reset prompt.
                Clear_Data_Event(Check_list);
            }



        }
        private void Checked_change(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked both route here; IsChecked decides whether the name is added
            // or removed.
            if ((sender as AduSkin.Controls.Metro.AduCheckBox).IsChecked.Value)
            {
                Check_list.Add((sender as AduSkin.Controls.Metro.AduCheckBox).Name);
            }
            else if (!(sender as AduSkin.Controls.Metro.AduCheckBox).IsChecked.Value)
            {
                // List.Remove drops only the first matching name.
                Check_list.Remove((sender as AduSkin.Controls.Metro.AduCheckBox).Name); 
            }
            
        }

        /// <summary>
        /// Rebuilds both check box panels from the title arrays; the CB and FM panels are cleared
        /// first, so calling this again does not duplicate boxes.
        /// </summary>
        public void Geng_CheckBox()
        {
            CB.Children.Clear();
            FM.Children.Clear();

            // The existing "modify max" buttons are put back first so they stay at the top of each
            // panel.
            CB.Children.Add(CB_MAX);
            FM.Children.Add(FM_MAX);

            for (int i = 0; i < CB_titles.Length; i++)
            {
                AduSkin.Controls.Metro.AduCheckBox cb = new AduSkin.Controls.Metro.AduCheckBox();
                cb.Content = CB_titles[i];
                cb.FontSize = 14;
                cb.IconWidth = 16;
                // This name is what Checked_change stores and Clear_Click parses back into an
                // index.
                cb.Name = "CB" + i.ToString();
                cb.IsEnabled = false;

                cb.Checked += Checked_change;
                cb.Unchecked += Checked_change;

                CB.Children.Add(cb);
            }
            for (int i = 0; i < FM_titles.Length; i++)
            {
                AduSkin.Controls.Metro.AduCheckBox cb = new AduSkin.Controls.Metro.AduCheckBox();
                cb.Content = FM_titles[i];
                cb.FontSize = 14;
                cb.IconWidth = 16;
                cb.Name = "FM" + i.ToString();
                cb.IsEnabled = false;
                cb.Checked += Checked_change;
                cb.Unchecked += Checked_change;
                // Only titles containing one of these words get a box; of the FM titles, 总翅片数, 收拢轮
                // and 油雾喷头 are skipped, but the rest keep their original index, so 翅片峰数 is still
                // named FM9.
                if (FM_titles[i].Contains("寿命") || FM_titles[i].Contains("翅片峰数") || FM_titles[i].Contains("life") || FM_titles[i].Contains("fin length"))
                {
                    FM.Children.Add(cb);
                }

            }
        }

        /// <summary>
        /// Records which machine the Max_show panel currently shows, so Save_Button_Click writes to
        /// the right setting; the default is CB.
        /// </summary>
        enum curr_state { CB, FM }
        curr_state curr;

        /// <summary>
        /// A single TextBlock reused by both max panels; because a WPF element can have only one
        /// parent, Max_show is cleared before it is added again.
        /// </summary>
        private TextBlock max_title = new TextBlock()
        {
            Text = "设置CB的最大值,设置完成后需要点击按钮保存",
            Margin = new Thickness(20)
        };

        /// <summary>
        /// Shown for any entry whose stored list is too short to reach that title's index.
        /// </summary>
        double default_max_value = 100000;

        private void TextBox_KeyDown_init()
        {
            this.password_inputer.KeyDown += this.Login_Input_KeyDown;
        }

        private void InputBox_GotFocus(object sender, RoutedEventArgs e)
        { }

        /// <summary>
        /// Fills Max_show with one label and one text box per CB title, in title order, then the
        /// save and quit buttons; any unsaved edits from earlier are lost because the panel is
        /// rebuilt from settings.
        /// </summary>
        private void CB_MAX_Click(object sender, RoutedEventArgs e)
        {
            Data_Grid.Visibility= Visibility.Collapsed;
            Data_Grid1.Visibility = Visibility.Collapsed;
            Data_Button.Content = MainWindow.curr_language == MainWindow.App_Language.ZH ? "查看检查信息" :
                                  MainWindow.curr_language == MainWindow.App_Language.EN ? "View inspection info" : "查看检查信息";
            // Undoes the "hide" wording that Worker_info_Button_Click puts on the button, since
            // the worker grid is hidden here.
            Worker_info_Button.Content = Worker_info_Button.Content.ToString().Replace("隐藏", "员工").Replace("Hide", "Worker");
            Max_holder.Visibility = Visibility.Visible;
            curr = curr_state.CB;
            Max_show.Children.Clear();
            // Parsed outside the per-row try, so a non-numeric stored entry throws here rather
            // than falling back to the default.
            double[] db = String_to_DoubleList(sollaria.Properties.Settings.Default.CB_max_values);

            max_title.Text = "设置CB的最大值,设置完成后需要点击按钮保存";
            Max_show.Children.Add(max_title);

            for (int i = 0; i < CB_titles.Length; i++)
            {
                Max_show.Children.Add(new TextBlock()
                {
                    Text = CB_titles[i],
                    Width = 100,
                    Margin = new Thickness(40, 5, 10, 0),
                });
                // Indexing past the stored list throws and lands in the catch; e.g. with 5 stored
                // values and 9 titles, rows 5 to 8 show 100000.
                try
                {
                    Max_show.Children.Add(new TextBox()
                    {
                        Text = db[i].ToString(),
                        Width = 100,
                        Margin = new Thickness(10, 5, 20, 0),
                    });
                }
                catch
                {
                    Max_show.Children.Add(new TextBox()
                    {
                        Text = default_max_value.ToString(),
                        Width = 100,
                        Margin = new Thickness(10, 5, 20, 0),
                    });
                }


            }
            // The shared buttons are added last, after all text boxes.
            Max_show.Children.Add(Save_Button);
            Max_show.Children.Add(Quit_Save_Button);
        }

        /// <summary>
        /// Same layout as CB_MAX_Click but for all twelve FM titles and FM_max_values, including
        /// titles that have no check box.
        /// </summary>
        private void FM_MAX_Click(object sender, RoutedEventArgs e)
        {
            Data_Grid.Visibility = Visibility.Collapsed;
            Data_Grid1.Visibility = Visibility.Collapsed;
            Data_Button.Content = MainWindow.curr_language == MainWindow.App_Language.ZH ? "查看检查信息" :
                                  MainWindow.curr_language == MainWindow.App_Language.EN ? "View inspection info" : "查看检查信息";
            Max_holder.Visibility = Visibility.Visible;
            curr = curr_state.FM;
            Max_show.Children.Clear();
            var db = String_to_DoubleList(sollaria.Properties.Settings.Default.FM_max_values);
            max_title.Text = "设置FM的最大值,设置完成后需要点击按钮保存";
            Max_show.Children.Add(max_title);

            for (int i = 0; i < FM_titles.Length; i++)
            {
                Max_show.Children.Add(new TextBlock()
                {
                    Text = FM_titles[i],
                    Width = 100,
                    Margin = new Thickness(40, 5, 10, 0),
                });
                try
                {
                    Max_show.Children.Add(new TextBox()
                    {
                        Text = db[i].ToString(),
                        Width = 100,
                        Margin = new Thickness(10, 5, 20, 0),
                    });
                }
                catch
                {
                    Max_show.Children.Add(new TextBox()
                    {
                        Text = default_max_value.ToString(),
                        Width = 100,
                        Margin = new Thickness(10, 5, 20, 0),
                    });
                }


            }
            Max_show.Children.Add(Save_Button);
            Max_show.Children.Add(Quit_Save_Button);
        }

        /// <summary>
        /// Splits on commas and parses each piece with double.Parse, e.g. "100,2.5" gives [100,
        /// 2.5]; an empty or non-numeric piece throws.
        /// </summary>
        private static double[] String_to_DoubleList(string s)
        {
            string[] temp = s.Split(',');
            double[] db = new double[temp.Length];

            for (int i = 0; i < temp.Length; i++)
            {
                db[i] = double.Parse(temp[i]);
            }
            return db;
        }

        private void Max_show_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the title as wide as the panel and the buttons 150 units narrower.
            max_title.Width = Max_show.ActualWidth;
            Save_Button.Width = Max_show.ActualWidth - 150;
            Quit_Save_Button.Width = Max_show.ActualWidth - 150;
        }

        /// <summary>
        /// Reads the text boxes in panel order, which is title order, and skips the title and
        /// labels because they are TextBlocks.
        /// </summary>
        private void Save_Button_Click(object sender, RoutedEventArgs e)
        {
            List<string> str = new List<string>();

            foreach (var item in Max_show.Children)
            {
                if (item is TextBox)
                {
                    // Every box is checked before anything is saved, so one bad entry leaves both
                    // settings unchanged.
                    if (!double.TryParse((item as TextBox).Text, out double value))
                    {
                        MessageBox.Show(MainWindow.curr_language == MainWindow.App_Language.EN ? "The maximum value format is incorrect" : "最大值格式有误", "提示");
                        return;
                    }
                    // Stores the parsed number's own text, so "1e3" is saved as "1000".
                    str.Add(value.ToString());
                }
            }

            if (curr == curr_state.CB)
            {
                Properties.Settings.Default.CB_max_values = string.Join(",", str.ToArray());
            }
            else if (curr == curr_state.FM)
            {
                Properties.Settings.Default.FM_max_values = string.Join(",", str.ToArray());
            }
            // Persists the settings; without this the new values would last only until the
            // application exits.
            Properties.Settings.Default.Save();
            // Only Chinese and English show a confirmation; other languages save silently.
            switch (MainWindow.curr_language)
            {
                case MainWindow.App_Language.ZH:
                    MessageBox.Show("保存成功", "提示");
                    break;
                case MainWindow.App_Language.EN:
                    MessageBox.Show("Saved", "Message");
                    break;
            }
            // Lets the main window pick up the newly saved maximum values.
            this.MainWindow.Reset_Max_Base_Setting();
        }

        /// <summary>
        /// One static connection for all instances, opened and closed around each database
        /// operation; the file db.db sits in the application's base directory.
        /// </summary>
        private static SQLiteConnection sqlite = new SQLiteConnection("DataSource = " + AppDomain.CurrentDomain.BaseDirectory + "db.db");

        /// <summary>
        /// Row model for the inspection grid.
        /// </summary>
        public class Data
        {
            public string date { get; set; }
            public string Name { get; set; }
            public string info { get; set; }
        }

        /// <summary>
        /// Row model for the worker grid; del_id is filled with the same value as id.
        /// </summary>
        public class Worker
        {
            public string name { get; set; }
            public string id { get; set; }
            public string dev { get; set; }
            public string del_id { get; set; }
        }
        public List<Data> P_List
        {
            get;
            set;
        }

        /// <summary>
        /// Loads every row of the inspector table into Data_Grid; columns are read by position: 0 a
        /// date-time, 1 a name, 2 the info text.
        /// </summary>
        private void read_data()
        {
            List<Data> li = new List<Data>();
            sqlite.Open();

            // The transaction is never committed; for a read-only query this changes nothing.
            using (sqlite.BeginTransaction())
            {
                using (SQLiteCommand cmd = sqlite.CreateCommand())
                {
                    cmd.CommandText = "SElECT * FROM inspector";
                    SQLiteDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        Data da = new Data()
                        {
                            date = reader.GetDateTime(0).ToString("yyyy/MM/dd HH:mm:ss"),
                            Name = reader.GetString(1),
                            info = reader.GetString(2),
                        };
                        li.Add(da);
                    }
                }
            }
            sqlite.Close();
            Data_Grid.ItemsSource = li;
        }

        /// <summary>
        /// Loads every row of the Worker table into Data_Grid1 by column position: 0 name, 1 id, 2
        /// dev.
        /// </summary>
        private void read_data_worker()
        {
            List<Worker> li = new List<Worker>();
            sqlite.Open();

            using (sqlite.BeginTransaction())
            {
                using (SQLiteCommand cmd = sqlite.CreateCommand())
                {
                    cmd.CommandText = "SElECT * FROM Worker";
                    SQLiteDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        Worker da = new Worker()
                        {
                            name = reader.GetString(0),
                            id = reader.GetString(1),
                            dev = reader.GetString(2),
                            del_id = reader.GetString(1),
                        };
                        li.Add(da);
                    }
                }
            }
            sqlite.Close();
            Data_Grid1.ItemsSource = li;
        }


        /// <summary>
        /// Toggles the inspection grid; each time it is shown the rows are read again from the
        /// database, and the max panel is hidden.
        /// </summary>
        private void Data_Button_Click(object sender, RoutedEventArgs e)
        {
            if (Data_Grid.Visibility == Visibility.Collapsed)
            {
                read_data();
                Max_holder.Visibility = Visibility.Collapsed;
                Data_Grid.Visibility = Visibility.Visible;
                Data_Button.Content = MainWindow.curr_language == MainWindow.App_Language.ZH ? "隐藏检查信息" :
                                      MainWindow.curr_language == MainWindow.App_Language.EN ? "Hide inspection info" : "隐藏检查信息";
            }
            else
            {
                Data_Grid.Visibility = Visibility.Collapsed;
                Data_Button.Content = MainWindow.curr_language == MainWindow.App_Language.ZH ? "查看检查信息" :
                                      MainWindow.curr_language == MainWindow.App_Language.EN ? "View inspection info" : "查看检查信息";

            }
            
        }

        /// <summary>
        /// Deletes the worker whose id is carried in the clicked button's Tag, using a parameter
        /// rather than text pasted into the SQL.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            sqlite.Open();
            using (SQLiteTransaction tr = sqlite.BeginTransaction())
            {
                using (SQLiteCommand cmd = sqlite.CreateCommand())
                {
                    cmd.CommandText = "DElETE FROM Worker Where id=@id;";
                    cmd.Parameters.AddWithValue("@id", Convert.ToString((sender as Button).Tag));
                    cmd.ExecuteNonQuery();
                    // The commit makes the delete permanent before the transaction is disposed.
                    tr.Commit();
                }
            }
            sqlite.Close();
            // Reloads the grid so the deleted row disappears.
            read_data_worker();
        }

        private void Worker_info_Button_Click(object sender, RoutedEventArgs e)
        {
            if (Data_Grid1.Visibility == Visibility.Collapsed)
            {
                read_data_worker();
                Max_holder.Visibility = Visibility.Collapsed;
                Data_Grid1.Visibility = Visibility.Visible;
                // Swaps words in place, so "员工一览" becomes "隐藏一览" and "Worker list" becomes "Hide
                // list"; the else branch swaps them back.
                Worker_info_Button.Content = Worker_info_Button.Content.ToString().Replace("员工", "隐藏").Replace("Worker", "Hide");
            }
            else
            {
                Data_Grid1.Visibility = Visibility.Collapsed;
                Worker_info_Button.Content = Worker_info_Button.Content.ToString().Replace("隐藏", "员工").Replace("Hide", "Worker");
            }


        }

        /// <summary>
        /// Hides the panels without saving; edits in the max text boxes are discarded because the
        /// panel is rebuilt from settings next time.
        /// </summary>
        private void Quit_Save_Button_Click(object sender, RoutedEventArgs e)
        {
            Data_Grid.Visibility = Visibility.Collapsed;
            Data_Grid1.Visibility = Visibility.Collapsed;
            Max_holder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same show-or-reuse pattern as the register window, for the shift window.
        /// </summary>
        private void Class_info_Button_Click(object sender, RoutedEventArgs e)
        {

            Sw1.Closed += Sw1_Closed;
            if (Sw1 == null || !Sw1.IsActive)
            {
                Sw1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Sw1.Show();
            }
        }

        private void Sw1_Closed(object sender, EventArgs e)
        {
            Sw1 = new Shift_window_01();
        }

        private void Snw1_Closed(object sender, EventArgs e)
        {
            Snw1 = new Scanner_Window1();
        }

        /// <summary>
        /// Each Change_info call passes the English text and then the Chinese text for Chinese, and
        /// the reverse for English; any other language leaves the texts as they are.
        /// </summary>
        private void Language_init(MainWindow.App_Language app_Language)
        {
            switch (app_Language)
            {
                case MainWindow.App_Language.ZH:
                    MainWindow.Change_info(this.CB_head, "CB", "组装机");
                    MainWindow.Change_info(this.FM_head, "FM", "翅片机");
                    MainWindow.Change_info(this.Worker_head, "Worker & Shift", "员工与班次");
                    MainWindow.Change_info(this.Other_head, "Data & Other", "数据与其他");

                    MainWindow.Change_info( this.password_hit, "The operation of this page requires password", "此页面的操作需要验证密码");
                    MainWindow.Change_info(this.password_inputer, "Please enter password", "请输入密码");
                    MainWindow.Change_info( this.CB_MAX, "Modify MAX value", "修改最大值");
                    MainWindow.Change_info( this.FM_MAX, "Modify MAX value", "修改最大值");
                    MainWindow.Change_info( this.Register_Button, "Register", "员工注册");
                    MainWindow.Change_info( this.Worker_info_Button, "Worker list", "员工一览");
                    // Only the clear button passes the extra true and 24 arguments.
                    MainWindow.Change_info(this.Clear_Button, "Reset selected item", "重置选中项目",true,24);
                    MainWindow.Change_info(this.Data_Button, "Inspection info", "查看检查信息");
                    MainWindow.Change_info(this.cancelButton, "Quit", "退出管理界面");
                    MainWindow.Change_info(this.Class_info_Button, "Shift adjustment", "班次调整");
                    MainWindow.Change_info(Save_Button, "Save Changes", "保存修改");
                    MainWindow.Change_info(Quit_Save_Button, "Quit", "退出");
                    break;
                case MainWindow.App_Language.EN:
                    MainWindow.Change_info(this.CB_head, "组装机", "CB");
                    MainWindow.Change_info(this.FM_head, "翅片机", "FM");
                    MainWindow.Change_info(this.Worker_head, "员工与班次", "Worker & Shift");
                    MainWindow.Change_info(this.Other_head, "数据与其他", "Data & Other");

                    MainWindow.Change_info(this.password_hit, "此页面的操作需要验证密码", "The operation of this page requires password");
                    MainWindow.Change_info(this.password_inputer, "请输入密码", "Please enter password");
                    MainWindow.Change_info(this.CB_MAX, "修改最大值", "Modify MAX value");
                    MainWindow.Change_info(this.FM_MAX, "修改最大值", "Modify MAX value");
                    MainWindow.Change_info(this.Register_Button, "员工注册", "Register");
                    MainWindow.Change_info(this.Worker_info_Button, "员工一览", "Worker list");
                    MainWindow.Change_info(this.Clear_Button, "重置选中项目", "Reset selected item", true, 24);
                    MainWindow.Change_info(this.Data_Button, "查看检查信息", "Inspection info");
                    MainWindow.Change_info(this.cancelButton, "退出管理界面", "Quit");
                    MainWindow.Change_info(this.Class_info_Button, "班次调整", "Shift adjustment");
                    MainWindow.Change_info(Save_Button, "保存修改", "Save Changes");
                    MainWindow.Change_info(Quit_Save_Button, "退出", "Quit");
                    break;
                default:
                    break;
            }
        }


        private void CSV_Button_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Same show-or-reuse pattern as the register window, for the Pro_Product window.
        /// </summary>
        private void pro_product_Button_Click(object sender, RoutedEventArgs e)
        {
            PPw1.Closed += PPw1_Closed;
            if (PPw1 == null || !PPw1.IsActive)
            {
                PPw1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                PPw1.Show();
            }

        }

        private void PPw1_Closed(object sender, EventArgs e)
        {
            PPw1 = new Pro_Product_WIndow_01();
        }

        /// <summary>
        /// Same show-or-reuse pattern as the register window, for the scanner window.
        /// </summary>
        private void Scanner_Button_Click(object sender, RoutedEventArgs e)
        {
            Snw1.Closed += Snw1_Closed;
            if (Snw1 == null || !Snw1.IsActive)
            {
                Snw1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Snw1.Show();
            }
        }
    }
}
