/*
 * Fills the Text_Block_Model children of blocks with strings by position. The first fill comes
 * from the three-entry local_t at construction, and later ones from each Text_Load_Event.
 */
using System.Windows;
using System.Windows.Controls;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// UserControl2.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl2 : UserControl
    {

        private void Text_Block_Model_Loaded(string[] texts)
        {
            int i = 0;
            foreach (Text_Block_Model block in blocks.Children)
            {
                try
                {
                    block.set_text(texts[i]);

                    // From the sixth block on (index 5 and up), set_color(2) switches to the
                    // alternate colours, whether or not text was supplied.
                    if (i > 4)
                    {
                        block.set_color(2);
                    }
                    i++;
                }
                catch {
                    // Blocks beyond the end of the array show 暂无数据.
                    block.set_text("暂无数据");
                    if (i > 4)
                    {
                        block.set_color(2);
                    }
                    i++;
                }
            }
        }
        string[] local_t = new string[]{
            "1","b","111"
        };
        public UserControl2()
        {
            InitializeComponent();
            Text_Block_Model_Loaded(local_t);
            Text_Load_Event += Text_Block_Model_Loaded;
        }
    }
}
