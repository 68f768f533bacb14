/*
 * Code-behind for a dashboard panel that shows one gauge per entry in titles, arranged in a boards
 * container and paged twelve gauges at a time. Constructing the control creates or reuses the
 * gauges and gives each a title and full scale. It then fills them with test_values and subscribes
 * to MainWindow's P3_Value_Load_Event, so later value arrays update the gauges. Gauge i always
 * receives titles[i], max_value[i] and values[i] by position in boards.Children. The Last and Next
 * buttons change curr_page, and set_page shows only that page's twelve gauges.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace sollaria
{
    /// <summary>
    /// UserControl3.xaml 的交互逻辑
    /// </summary>
    public partial class UserControl3 : UserControl
    {
        /// <summary>
        /// Placeholder readings shown at construction, eight entries, so gauges past the eighth
        /// start at 0 through the catch in dash_board_Model_Loaded.
        /// </summary>
        int[] test_values = new int[8] { 10000, 10000, 10000, 10000, 10000, 10000 ,10000 ,10000 };

        public string[] titles = new string[] { "收波轮1寿命", "收波轮2寿命", "背部涨紧寿命", "切刀寿命", "总翅片数", "0号滚刀寿命", "1号滚刀寿命", "前疏波轮寿命", "后疏波轮寿命", "翅片峰数", "收拢轮", "油雾喷头" };

        /// <summary>
        /// 设置标题
        /// </summary>
        public void set_titles()
        {
            // Twelve titles give Math.Ceiling(12 / 12.0) = 1 page, so both paging buttons are
            // collapsed; thirteen titles would give 2 pages.
            max_page = (int)Math.Ceiling(titles.Length / 12.0);

            Last_Button.Visibility = max_page > 1 ? Visibility.Visible : Visibility.Collapsed;

            Next_Button.Visibility = max_page > 1 ? Visibility.Visible : Visibility.Collapsed;

            int curr_index = 0;

            // Gauges are only ever added, never removed, so calling this again with fewer titles
            // keeps the extra gauges.
            if (boards.Children.Count < titles.Length)
            {
                int diff = titles.Length - boards.Children.Count;

                for (int i = 0; i < diff; i++)
                {
                    boards.Children.Add(new dash_board_Model()
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Height = 270,
                        Width = 310,
                        Margin = new Thickness(10)
                    });
                }
            }

            foreach (dash_board_Model c in boards.Children)
            {
                try
                {
                    // Any gauge without a matching title throws IndexOutOfRangeException here, and
                    // the catch names it "未命名" with a 100000 full scale.
                    c.set_title(titles[curr_index]);
                    // Branch order matters: "0号滚刀寿命" and "1号滚刀寿命" both match "滚刀寿命" and get
                    // 4.2e+9. "背部涨紧寿命" does not contain "涨紧值", so it falls through to 100000.
                    if (titles[curr_index].Contains("速度") || titles[curr_index].Contains("涨紧值"))
                    {
                        c.set_max( 100);
                    }
                    else if (titles[curr_index].Contains("翅片峰数"))
                    {
                        c.set_max(2000 );
                    }
                    else if (titles[curr_index].Contains("滚刀寿命"))
                    {
                        c.set_max(4.2e+9);
                    }
                    else if (titles[curr_index].Contains("切刀寿命"))
                    {
                        c.set_max(9e+8);
                    }
                    else if (titles[curr_index].Contains("总翅片数"))
                    {
                        c.set_max(1e+9);
                    }
                    else if (titles[curr_index].Contains("油雾喷头"))
                    {
                        c.set_max(600000);
                    }
                    else
                    {
                        c.set_max(100000);
                    }

                    curr_index++;
                }
                catch
                {
                    c.set_title("未命名");
                    c.set_max(100000);
                    // The index still advances so the next gauge pairs with the next title.
                    curr_index++;
                }
            }
        }

        /// <summary>
        /// 设置标题和满量程
        /// </summary>
        /// <param name="max_value"></param>
        public void set_titles(double[] max_value)
        {

            int curr_index = 0;

            foreach (dash_board_Model c in boards.Children)
            {
                // The unit is chosen from the current title before the try, so it indexes titles
                // directly. For the default language the unit is left unchanged.
                switch (MainWindow.curr_language)
                {
                    case MainWindow.App_Language.ZH:
                        // "翅片峰数" contains "峰" and is handled by this first branch, before the "滚刀"
                        // and "切刀" tests.
                        if (titles[curr_index].Contains("峰"))
                        {
                            c.unit = "峰";
                        }
                        else if (titles[curr_index].Contains("滚刀"))
                        {
                            c.unit = "千峰";
                        }
                        else if (titles[curr_index].Contains("切刀"))
                        {
                            c.unit = "次";
                        }
                        else if (titles[curr_index].Contains("总翅片数"))
                        {
                            c.unit = "根";
                        }
                        else
                        {
                            c.unit = "小时";
                        }
                        break;
                    case MainWindow.App_Language.EN:
                        if (titles[curr_index].Contains("roll") || titles[curr_index].Contains("fin"))
                        {
                            c.unit = "fins";
                        }
                        else if (titles[curr_index].Contains("Guillotine"))
                        {
                            c.unit = "times";
                        }
                        else if (titles[curr_index].Contains("fins produced"))
                        {
                            c.unit = "pieces";
                        }
                        else
                        {
                            c.unit = "hours";
                        }
                        break;
                    default:
                        break;
                }




                // If max_value is null or shorter than the board count, set_title may already have
                // run, but the catch then renames the gauge "未命名" with a 100000 full scale.
                try
                {
                    c.set_title(titles[curr_index]);
                    c.set_max(max_value[curr_index]);
                    curr_index++;
                }
                catch
                {
                    c.set_title("未命名");
                    c.set_max(100000);
                    curr_index++;
                }
            }
        }

        /// <summary>
        /// 实时数据更新
        /// </summary>
        /// <param name="values"></param>
        private void dash_board_Model_Loaded(int[] values)
        {
            int curr_index = 0;

            // Values are matched to gauges by position. A null or short array makes each unmatched
            // gauge show 0 instead of failing the whole update.
            foreach (dash_board_Model c in boards.Children)
            {
                try
                {
                    c.set_curr(values[curr_index]);
                    curr_index++;
                }
                catch
                {
                    c.set_curr(0);
                    curr_index++;
                }
            }
        }

        /// <summary>
        /// Zero-based index of the visible page. max_page is computed in set_titles.
        /// </summary>
        private int curr_page = 0;
        private int max_page = 0;
        public UserControl3()
        {
            InitializeComponent();
            // InitializeComponent must run first because set_titles and the value load use boards
            // and the paging buttons it creates.
            set_titles();

            dash_board_Model_Loaded(test_values);

            // Later arrays raised through this static event go through the same positional update
            // as the test values.
            MainWindow.P3_Value_Load_Event += new MainWindow.P3_Value_Load(dash_board_Model_Loaded);

        }

        private void a_Click(object sender, RoutedEventArgs e)
        {
            // Each click multiplies only the first placeholder by ten and pushes the whole array
            // again, e.g. 10000 becomes 100000.
            test_values[0] *= 10;
            dash_board_Model_Loaded(test_values);
        }

        private void Last_Button_Click(object sender, RoutedEventArgs e)
        {
            set_page(last_page());
        }

        private void Next_Button_Click(object sender, RoutedEventArgs e)
        {
            set_page(next_page());
        }

        private int next_page()
        {
            // Wraps forward: with max_page 2, page 1 goes back to 0.
            curr_page = curr_page >= max_page - 1 ? 0 : ++curr_page;
            return curr_page;
        }

        private int last_page()
        {
            // Wraps backward: from page 0 it jumps to max_page - 1.
            curr_page = curr_page <= 0 ? max_page - 1 : --curr_page;
            return curr_page;
        }

        private void set_page(int p)
        {
            int curr_index = 0;
            foreach (dash_board_Model c in boards.Children)
            {
                // Page p covers indices p*12 through p*12+11, e.g. page 1 shows gauges 12 to 23.
                if (curr_index < p * 12 + 12 && curr_index >= p * 12)
                {
                    c.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden, not Collapsed, so off-page gauges still keep their layout space.
                    c.Visibility = Visibility.Hidden;
                }
                curr_index++;
            }

        }
    }
}
