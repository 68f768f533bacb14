/*
 * Small display block whose text is set through set_text and whose colours can be switched by
 * set_color.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace sollaria
{
    /// <summary>
    /// Text_Block_Model.xaml 的交互逻辑
    /// </summary>
    public partial class Text_Block_Model : UserControl

    {
        public void set_text(string str) {
            box.Text = str;

        }

        public void set_color(int i) {
            // Values above 1 assign two fixed blue shades to c1 and c2; 1 or less leaves them
            // unchanged.
            if (i > 1)
            {
                c1.Color = Color.FromRgb(86, 86, 255);
                c2.Color = Color.FromRgb(170, 170, 255);
            }
        }

        public Text_Block_Model()
        {
            InitializeComponent();
        }
    }
}
