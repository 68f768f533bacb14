/*
 * Draws a line chart on a WPF user control, showing either production counts read from the SQLite
 * Product table for a chosen date window, or pressure values returned by a handler of the static
 * Compress_Value_Load_Event. Chart_state, taken from the clicked element's Uid, selects the data
 * source: both loaders are called on each switch, and each returns early unless the state matches
 * its own. A loader rebuilds Labels and SeriesCollection, then resets DataContext from null back
 * to this, so the bindings read the new values of these plain properties. Language changes arrive
 * through MainWindow's Language_Change_Event while the control is loaded. The SQLite connection is
 * static, so every instance shares it and opens and closes it around each query.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.Collections;
using System.Data.SQLite;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using static sollaria.Maximum_value_window;
using static sollaria.MainWindow;

namespace sollaria
{
    /// <summary>
    /// Line_Chart.xaml 的交互逻辑
    /// </summary>
    public partial class Line_Chart : UserControl
    {

        public Line_Chart()
        {
            InitializeComponent();
            // Defaults the picker to today, so Load_product_data takes the branch that uses the
            // selected date rather than the branch for an empty selection.
            Date_picker.SelectedDate = DateTime.Now;
            // Subscribing on Loaded and unsubscribing on Unloaded ties the static event's
            // reference to this control to its time in the visual tree; a control that is loaded
            // again subscribes again.
            Loaded += language_wait;
            Unloaded += (sender, e) => Language_Change_Event -= Language_init;
        }

        /// <summary>
        /// Applies the current language right after subscribing, so the labels are correct even if
        /// the language changed while the control was not loaded.
        /// </summary>
        private async void language_wait(object sender, RoutedEventArgs e)
        {
            Language_Change_Event += Language_init;
            Language_init(curr_language);
        }

        /// <summary>
        /// The ZH and EN branches pass the same pair of texts in reverse order, so each branch
        /// changes the toggles from the other language's text to its own.
        /// </summary>
        void Language_init(App_Language app_Language)
        {
            switch (app_Language)
            {
                case App_Language.ZH:
                    Change_info(product, "product", "产量", false,-1);
                    Change_info(pressure, "pressure", "压力", false, -1);
                    break;
                case App_Language.EN:
                    Change_info(product, "产量", "product", false, -1);
                    Change_info(pressure, "压力", "pressure", false, -1);
                    break;
            }


        }


        /// <summary>
        /// Load_compress_data invokes the event directly, so it needs at least one handler before
        /// the pressure chart is shown; with several handlers, the array returned by the last one
        /// is the one used.
        /// </summary>
        public delegate double[] Compress_Value_Load();
        public static event Compress_Value_Load Compress_Value_Load_Event;

        static SQLiteConnection sqlite = new SQLiteConnection("DataSource = " + AppDomain.CurrentDomain.BaseDirectory + "db.db");
        /// <summary>
        /// 0 selects the production chart and 1 the pressure chart, matching the early returns in
        /// the two loaders.
        /// </summary>
        int Chart_state = 0;


        private void Chart_switch(object sender, RoutedEventArgs e)
        {
            // The Uid must be an integer string, or int.Parse throws; for example, Uid "1" sets
            // state 1, so only Load_compress_data does any work.
            Chart_state = int.Parse((sender as UIElement).Uid);
            Load_compress_data();
            Load_product_data();
        }

        public void Load_compress_data()
        {
            if (Chart_state != 1) return;
            double[] pressure_data = Compress_Value_Load_Event();
            // Clearing DataContext first and setting it back at the end makes the bindings read
            // SeriesCollection and Labels again, because these properties raise no change
            // notification.
            DataContext = null;
            ChartValues<double> temp = new ChartValues<double>();
            ArrayList temp2 = new ArrayList();
            // The X labels are just the array indexes; for example, three pressure values give the
            // labels "0", "1" and "2".
            for (int i = 0; i < pressure_data.Length; i++)
            {
                temp2.Add(i.ToString());
                temp.Add(pressure_data[i]);
            }
            Labels = (string[])temp2.ToArray(typeof(string));


            SeriesCollection = new SeriesCollection
                {
                    new LineSeries
                    {
                        Title="压力值",
                        LineSmoothness=.3d,
                        Foreground=new SolidColorBrush(System.Windows.Media.Color.FromRgb(236,173,158)),
                        Values = temp
                    }
                };

            sqlite.Close();
            DataContext = this;
        }
        /// <summary>
        /// Builds the production series for a window of days that ends on the selected date. The
        /// window's length is the days slider value, clamped to at least 1.
        /// </summary>
        void Load_product_data()
        {
            if(Chart_state != 0)
            {
                return;
            }

            DataContext = null;
            sqlite.Open();
            // The finally block closes the shared connection even when the query throws;
            // date_change checks the connection state before it loads, so a connection left open
            // would stop later reloads.
            try
            {
                using (var transaction = sqlite.BeginTransaction())
                {
                    using (var command = sqlite.CreateCommand())
                    {
                        // With selected day D and the slider at 3, the lower bound is D−2 and the
                        // upper bound is D+1. Both comparisons are strict, so rows whose date text
                        // starts with D−2, D−1 or D fall in the range. A slider value of 0 is
                        // clamped to 1, which covers D only.
                        if (Date_picker == null)
                            command.CommandText = string.Format("SElECT * FROM Product where date > \"{0:yyyy-MM-dd}\" and date< \"{1:yyyy-MM-dd}\"", DateTime.Now, DateTime.Now.AddDays(1));
                        else if (!Date_picker.SelectedDate.HasValue)
                        {
                            Date_picker.SelectedDate = DateTime.Now;
                            command.CommandText = string.Format("SElECT * FROM Product where date > \"{0:yyyy-MM-dd}\" and date< \"{1:yyyy-MM-dd}\"", DateTime.Now.AddDays(1 - Math.Max(1, (int)days.Value)), DateTime.Now.AddDays(1));
                        }
                        else
                        {
                            command.CommandText = string.Format("SElECT * FROM Product where date > \"{0:yyyy-MM-dd}\" and date< \"{1:yyyy-MM-dd}\"", Date_picker.SelectedDate.Value.AddDays(1 - Math.Max(1, (int)days.Value)), Date_picker.SelectedDate.Value.AddDays(1));
                        }
                        using var reader = command.ExecuteReader();
                        ChartValues<double> temp = new ChartValues<double>();
                        ArrayList temp2 = new ArrayList();
                        while (reader.Read())
                        {

                            // Column 0 is read as a DateTime and shown only as its hour, so a
                            // window of several days repeats the hour labels; column 1 is read as
                            // an integer count.
                            temp2.Add(reader.GetDateTime(0).ToString("HH"));

                            temp.Add(reader.GetInt32(1));
                        }

                        Labels = (string[])temp2.ToArray(typeof(string));

                        if (Properties.Settings.Default.Three_Shift)
                        {
                            SeriesCollection = new SeriesCollection
                        {
                            new LineSeries
                            {
                                Title=curr_language== App_Language.ZH?"产量":"products",
                                LineSmoothness=.3d,
                                Foreground=new SolidColorBrush(System.Windows.Media.Color.FromRgb(236,173,158)),
                                Values = temp
                            }
                        };
                        }
                        else
                        {
                            SeriesCollection = new SeriesCollection
                        {
                            new LineSeries
                            {
                                Title=curr_language== App_Language.ZH?"产量":"products",
                                LineSmoothness=.3d,
                                Foreground=new SolidColorBrush(System.Windows.Media.Color.FromRgb(236,173,158)),
                                Values = temp
                            }
                        };
                        }
                    }
                }
            }
            finally
            {
                sqlite.Close();
            }
            // Reached only when the load succeeds; if it throws, the exception leaves the method
            // and DataContext stays null, so the chart shows nothing.
            DataContext = this;
        }


        /// <summary>
        /// Updates the days caption in the current language, then reloads. The null check covers
        /// calls made before the val element exists.
        /// </summary>
        private void reload(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (val != null)
                val.Text = curr_language == App_Language.ZH ? "当前显示:" + ((int)days.Value).ToString() + "天" : "Currently:" + ((int)days.Value).ToString() + "Days";
            Load_product_data();
        }

        private void date_change(object sender, SelectionChangedEventArgs e)
        {
            // When the production toggle is unchecked, checking it leaves the loading to the
            // toggle's own handlers. Only if setting it throws is the data loaded here directly,
            // and only while the shared connection is not in use.
            if (product.IsChecked == false)
            {
                try { product.IsChecked = true; }
                catch
                {
                    if (sqlite.State != System.Data.ConnectionState.Open)
                    {
                        Load_product_data();
                    }
                }
            }
            else
            {
                if (sqlite.State != System.Data.ConnectionState.Open)
                {
                    Load_product_data();
                }
            }



        }

        /// <summary>
        /// Loads one selected day's rows and uses column 0's raw text as the labels. It needs a
        /// selected date and sets DataContext without clearing it first.
        /// </summary>
        void read_data()
        {
            ChartValues<double> temp = new ChartValues<double>();
            ArrayList temp2 = new ArrayList();
            sqlite.Open();
            using (SQLiteTransaction transaction = sqlite.BeginTransaction())
            {
                using (SQLiteCommand command = sqlite.CreateCommand())
                {

                    command.CommandText = string.Format("SElECT * FROM Product where date > \"{0:yyyy-MM-dd}\" and date< \"{1:yyyy-MM-dd}\"", Date_picker.SelectedDate.Value, Date_picker.SelectedDate.Value.AddDays(1));

                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {


                        temp2.Add(reader.GetString(0));
                        temp.Add(reader.GetInt32(1));
                    }
                    MessageBox.Show(command.CommandText);
                    transaction.Commit();
                }
                sqlite.Close();
            }




            SeriesCollection = new SeriesCollection
                {
                    new LineSeries
                    {
                        Title=curr_language== App_Language.ZH?"产量":"products",
                        LineSmoothness=.3d,
                        Foreground=new SolidColorBrush(System.Windows.Media.Color.FromRgb(236,173,158)),
                        Values = temp
                    }
                };
            DataContext = this;
        }

        #region ChartProperty
        /// <summary>
        /// Plain auto-properties read by the XAML bindings; they raise no change notification,
        /// which is why every loader resets DataContext.
        /// </summary>
        public SeriesCollection SeriesCollection { get; set; }

        public string[] Labels { get; set; }

        public Func<double, string> YFormatter { get; set; }
        #endregion
    }
}
