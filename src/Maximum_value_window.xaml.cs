/*
 * Records an inspector's sign-off in the SQLite inspector table. The window prepends the given
 * message to its info text. The confirm button needs a name and an accepted password, then inserts
 * the time, the name and the info text. After the insert it stores the current time in the
 * last_max_message setting and closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using System.Data.SQLite;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// Maximum_value_window.xaml 的交互逻辑
    /// </summary>
    public partial class Maximum_value_window : Window
    {
        static SQLiteConnection sqlite = new SQLiteConnection("DataSource = " + AppDomain.CurrentDomain.BaseDirectory + "db.db");
        /// <summary>
        /// Input is lowercased before the lookup, so only lowercase entries here can ever match.
        /// </summary>
        string[] password_list = { "password_placeholder" };

        public Maximum_value_window()
        {
            InitializeComponent();

        }

        public Maximum_value_window(string message)
        {
            InitializeComponent();
            info.Text = message + info.Text;
            // The message check runs after the info text is set; a matching message closes the
            // window during construction.
            if (message == "未命名")
            {
                this.Close();
            }
        }


        /// <summary>
        /// The checks run in order: an empty name is reported before the password is checked.
        /// Nothing is written until both pass.
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (name_box.Text == "" )
            {
                MessageBox.Show("尚未写入姓名");
                return;
            }
            else if (password_list.Contains(password_inputer.Password.ToLower()) == false)
            {
                MessageBox.Show("密码错误");
                return;
            }

            sqlite.Open();
            using (var transaction = sqlite.BeginTransaction())
            {
                using (var command = sqlite.CreateCommand())
                {
                    command.CommandText = "INSERT INTO inspector VALUES (@time, @name, @info)";
                    // The "s" format writes a sortable local timestamp such as
                    // 2024-05-10T08:30:00, without an offset.
                    command.Parameters.AddWithValue("@time", DateTime.Now.ToString("s"));
                    command.Parameters.AddWithValue("@name", name_box.Text);
                    command.Parameters.AddWithValue("@info", info.Text);
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
            }
            sqlite.Close();
            // The setting is saved only after the insert has committed, so a failed insert leaves
            // the previous time in place.
            Properties.Settings.Default.last_max_message = DateTime.Now;
            Properties.Settings.Default.Save();
            Close();
        }
    }
}
