/*
 * Edits the expected production for three shifts, which are stored in the Product_exps setting as
 * one comma-separated string. On open, the window reads the Three_Shift setting into its checkbox,
 * and the checkbox shows or hides the three-shift border. load_date parses the setting into the
 * three text boxes, and Save_Button_Click parses the boxes and writes them back in the same form.
 * String_to_DoubleList does the parsing.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Windows;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// Pro_Product_WIndow_01.xaml 的交互逻辑
    /// </summary>
    public partial class Pro_Product_WIndow_01 : Window
    {
        public Pro_Product_WIndow_01()
        {
            InitializeComponent();
            Three_Shift_Checker.IsChecked = Properties.Settings.Default.Three_Shift;
            Three_Shift_Border.Visibility = Three_Shift_Checker.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
            load_date();
        }

        private void load_date()
        {
            double[] Cutting_exp = String_to_DoubleList(Properties.Settings.Default.Product_exps, -1);
            // Only the indexing is guarded here. A setting with fewer than three entries is
            // replaced by a default of three values and loaded again. An entry that does not parse
            // throws from the parse call above the try, which this catch does not cover.
            try
            {
                Shift1_exp.Text = Cutting_exp[0].ToString();
                Shift2_exp.Text = Cutting_exp[1].ToString();
                Shift3_exp.Text = Cutting_exp[2].ToString();
            }
            catch
            {
                Properties.Settings.Default.Product_exps= "514,514,0";
                Properties.Settings.Default.Save();
                load_date();
            }

        }


        private void Save_Button_Click(object sender, RoutedEventArgs e)
        {
            double[] exps = new double[3];
            // All three boxes must parse before anything is stored; if any box fails, the setting
            // is left unchanged.
            try
            {
                exps[0] = double.Parse(Shift1_exp.Text);
                exps[1] = double.Parse(Shift2_exp.Text);
                exps[2] = double.Parse(Shift3_exp.Text);
            }
            catch
            {
                MessageBox.Show("输入的格式不正确.");
                return;

            }
            // Written in the comma-separated form that load_date reads back; for example, 500, 480
            // and 0 are stored as "500,480,0".
            Properties.Settings.Default.Product_exps = string.Join(",", exps);
            Properties.Settings.Default.Save();
            MessageBox.Show("存储成功");

        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// A negative Padding keeps one value per entry. A non-negative Padding fixes the length:
        /// extra entries are dropped and missing ones become 100000. For example, "1,2" with
        /// Padding 4 gives [1, 2, 100000, 100000]. Any entry that does not parse throws.
        /// </summary>
        static double[] String_to_DoubleList(string s, int Padding = -1)
        {
            string[] s1 = s.Split(',');
            double[] d1 = new double[Padding < 0 ? s1.Length : Padding];
            for (int i = 0; i < d1.Length; i++)
            {
                if (i < s1.Length)
                {
                    d1[i] = double.Parse(s1[i]);
                }
                else
                {
                    d1[i] = 100000;
                }
            }

            return d1;
        }


        private void Three_Shift_Checked(object sender, RoutedEventArgs e)
        {
            Three_Shift_Border.Visibility = Three_Shift_Checker.IsChecked.Value ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
