/*
 * Code-behind for a user control whose only work is loading its XAML layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace sollaria
{
    /// <summary>
    /// Schematic_Page_01.xaml 的交互逻辑
    /// </summary>
    public partial class Schematic_Page_01 : UserControl
    {
        public Schematic_Page_01()
        {
            InitializeComponent();
        }
    }
}
