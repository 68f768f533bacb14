/*
 * Edits and stores the scanner code settings. On open it shows the current model from MainWindow
 * and fills the three inputs from application settings, but only when init_Code() returns true.
 * Saving parses the two numeric fields, writes all three settings and persists them, then raises
 * Scanner_Update_Event so subscribers can reload.
 */
using System.Windows;
using System.Windows.Controls;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// Scanner_Window1.xaml 的交互逻辑
    /// </summary>
    public partial class Scanner_Window1 : Window
    {
        public Scanner_Window1()
        {
            InitializeComponent();
            Curr_Production.Content= curr_Model;
            load_data();
        }

        /*更新事件*/
        public delegate void Scanner_Update();
        /// <summary>
        /// Static, so handlers register on the class rather than on a window instance and stay
        /// attached after this window closes.
        /// </summary>
        public static event Scanner_Update Scanner_Update_Event;

        /*
            加载数据*/
        private void load_data() {
            if (init_Code()) {
                Total_Length_input.Text = Properties.Settings.Default.Code_Length.ToString();
                Material_CODE_input.Text = Properties.Settings.Default.M_Code;
                Material_POS_input.Text = Properties.Settings.Default.M_Code_Start.ToString();
            }
        }

        /*保存数据*/
        private void Save_Button_Click(object sender, RoutedEventArgs e)
        {
            // Both numeric fields must parse as integers. Any failure, including an empty box,
            // shows the format message and returns before Save, so nothing is persisted.
            try { 
            Properties.Settings.Default.Code_Length = int.Parse(Total_Length_input.Text);
            Properties.Settings.Default.M_Code = Material_CODE_input.Text;
            Properties.Settings.Default.M_Code_Start = int.Parse(Material_POS_input.Text);
            }catch {
                MessageBox.Show(
                curr_language==App_Language.ZH?"输入的格式不正确":
                curr_language == App_Language.EN ? "The input format is incorrect" :
                "The input format is incorrect");
                return;
            }
            Properties.Settings.Default.Save();
            
            MessageBox.Show(
            curr_language == App_Language.ZH ? "存储成功" :
            curr_language == App_Language.EN ? "Storage Success" :
            "存储成功");
            // Raised only after Save, so handlers read the stored values.
            Scanner_Update_Event();

        }

        /*
            关闭界面
         */
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
