/*
 * Registers operators in the SQLite Worker table. On Register, the fields are validated first, and
 * then the database is checked for the ID. If the ID already exists, its name and department are
 * updated, but only after the user agrees to overwrite; otherwise a new row is inserted. Each
 * database step opens and closes the static shared connection, and a successful save clears the
 * form. The window subscribes to MainWindow's language event when built and unsubscribes when
 * closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Data.SQLite;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// Register_window_01.xaml 的交互逻辑
    /// </summary>
    public partial class Register_window_01 : Window
    {
        public Register_window_01()
        {
            InitializeComponent();
            Language_Change_Event += Language_init;
            Closed += (sender, e) => Language_Change_Event -= Language_init;
            Language_init(curr_language);
        }

        /// <summary>
        /// Besides the labelled controls, this also sets the window title. Each branch passes the
        /// other language's text first and its own second, so the labels switch in either
        /// direction.
        /// </summary>
        void Language_init(App_Language app_Language)
        {
            switch (app_Language)
            {
                case App_Language.ZH:
                    Title = "操作工注册";
                    Change_info(title, "Operator registration", "操作工注册", false);
                    Change_info(name, "Name", "姓名", false);
                    Change_info(ID, "ID", "工号", false);
                    Change_info(ID_C, "confirm ID", "确认工号", false);
                    Change_info(dep, "Department", "部门", false);
                    Change_info(registeredButton, "Registration", "注册", false, -1);
                    Change_info(cancelButton, "Quit", "退出", false, -1);
                    break;
                case App_Language.EN:
                    Title = "Operator registration";
                    Change_info(title, "操作工注册", "Operator registration", false);
                    Change_info(name, "姓名", "Name", false);
                    Change_info(ID, "工号", "ID", false);
                    Change_info(ID_C, "确认工号", "confirm ID", false);
                    Change_info(dep, "部门", "Department", false);
                    Change_info(registeredButton, "注册", "Registration", false, -1);
                    Change_info(cancelButton, "退出", "Quit", false, -1);
                    break;
            }
        }
        static SQLiteConnection sqlite = new SQLiteConnection("DataSource = " + AppDomain.CurrentDomain.BaseDirectory + "DB.db");

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void registeredButton_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs before any database access, so an incomplete form never opens the
            // connection.
            if (Input_error_check())
            {
                MessageBox.Show(Input_error, "错误");
                return;
            }

            if (Registered_error_check() )
            {
                // Choosing No returns without writing and keeps the input in the form.
                if (MessageBox.Show(Registered_error + "\n是否覆盖注册?","警告", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    sqlite.Open();
                    using (var transaction = sqlite.BeginTransaction())
                    {
                        using (var command = sqlite.CreateCommand())
                        {
                            // The ID is the match key and is not changed; only the name and
                            // department are overwritten.
                            command.CommandText = "Update Worker Set Name = @name, dep = @dep Where id = @id";
                            command.Parameters.AddWithValue("@name", Name_input.Text);
                            command.Parameters.AddWithValue("@dep", registered_dep.Text);
                            command.Parameters.AddWithValue("@id", Worker_ID_input.Text);
                            command.ExecuteReader();
                            transaction.Commit();
                        }
                    }
                    sqlite.Close();
                    MessageBox.Show("注册成功!");
                    clear_input();
                }
                else return;

            }
            else
            {
                sqlite.Open();
                using (var transaction = sqlite.BeginTransaction())
                {
                    using (var command = sqlite.CreateCommand())
                    {
                        // The values are positional, so the Worker table's columns must be name,
                        // id and department, in that order.
                        command.CommandText = "INSERT INTO Worker VALUES (@name, @id, @dep)";
                        command.Parameters.AddWithValue("@name", Name_input.Text);
                        command.Parameters.AddWithValue("@id", Worker_ID_input.Text);
                        command.Parameters.AddWithValue("@dep", registered_dep.Text);
                        command.ExecuteReader();
                        transaction.Commit();
                    }
                }
                sqlite.Close();
                MessageBox.Show("注册成功!");
                clear_input();
            }
        }


        void clear_input()
        {
            Name_input.Text = "";
            Worker_ID_input.Text = "";
            Worker_ID_check.Text = "";
            registered_dep.Text = "";
        }

        string Input_error = "";
        string Registered_error = "";
        /// <summary>
        /// The first failing check sets the message. For example, with the name filled in and both
        /// department and ID empty, only the department message is shown. The two ID fields must
        /// match exactly, case included.
        /// </summary>
        bool Input_error_check()
        {
            Input_error = Name_input.Text.Length == 0 ? "请填写姓名" :
                registered_dep.Text.Length == 0 ? "请填写部门" :
                Worker_ID_input.Text.Length == 0 ? "请填写工号" :
                !(Worker_ID_input.Text.Equals(Worker_ID_check.Text)) ? "请核对工号" :
                "";
            return Input_error != "";
        }
        /// <summary>
        /// Any row with the same ID counts as already registered. The reader is closed before the
        /// commit, so the connection can be closed right after.
        /// </summary>
        bool Registered_error_check()
        {
            sqlite.Open();
            using (var transaction = sqlite.BeginTransaction())
            {
                using (var command = sqlite.CreateCommand())
                {
                    command.CommandText = "SELECT * from Worker Where id = @id";
                    command.Parameters.AddWithValue("@id", Worker_ID_input.Text);
                    SQLiteDataReader reader = command.ExecuteReader();
                    Registered_error = reader.HasRows ? "此工号已被注册" : "";
                    reader.Close();
                    transaction.Commit();
                }
            }
            sqlite.Close();

            return Registered_error != "";
        }




        private void Name_input_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
    }
}
