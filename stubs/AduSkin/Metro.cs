// 替身: AduSkin (AduSkin.Controls.Metro) 的控件, 本机的软件源没有此包。
// Stand-in for the AduSkin controls that sollaria uses: each is the plain WPF control it stands for,
// with only the members that the program calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AduSkin.Controls.Metro
{
    /// <summary>
    /// 密码输入框: Password 为输入的内容, 为空时显示 Watermark
    /// </summary>
    public class AduPasswordBox : TextBox
    {
        private string watermark = "";

        public AduPasswordBox()
        {
            TextChanged += (sender, e) => Show_Watermark();
        }

        public string Password
        {
            get { return Text; }
        }

        public string Watermark
        {
            get { return watermark; }
            set
            {
                watermark = value;
                Show_Watermark();
            }
        }

        private void Show_Watermark()
        {
            if (Text.Length > 0)
            {
                ClearValue(BackgroundProperty);
                return;
            }
            Background = new VisualBrush(new TextBlock { Text = watermark, Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) })
            {
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left
            };
        }
    }

    public class AduExpander : Expander
    {
    }

    public class AduRadioButtonIcon : RadioButton
    {
    }

    /// <summary>
    /// 复选框, IconWidth 为方框的大小
    /// </summary>
    public class AduCheckBox : CheckBox
    {
        public double IconWidth { get; set; }
    }

    public class AduDIYCheckBox : CheckBox
    {
    }

    /// <summary>
    /// 加载中的提示
    /// </summary>
    public class AduLoading : ProgressBar
    {
        public AduLoading()
        {
            IsIndeterminate = true;
        }
    }
}
