/*
 * A WPF gauge that draws a semicircular scale on a canvas. It shows a current value against a
 * maximum as a needle point and a progress bar, coloured green, yellow or red by the fraction of
 * full scale. set_max redraws the ticks and refreshes, while set_curr refreshes only when the
 * value changes. Reaching the maximum opens Maximum_value_window at most once per five minutes,
 * throttled by a timestamp saved in application settings. The label language follows MainWindow's
 * static change event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;


namespace sollaria
{
    /// <summary>
    /// dash_board_Model.xaml 的交互逻辑
    /// </summary>
    public partial class dash_board_Model : UserControl
    {
        /// <summary>
        /// curr and max start at 90 and 100000 until callers set them. min stays 0 throughout.
        /// </summary>
        double curr = 90;
        double max = 100000;
        /// <summary>
        /// Tick counter for DrawScale, which resets it before drawing.
        /// </summary>
        int count = 4;
        int min = 0;
        /// <summary>
        /// True once a yellow or red fill has been applied, so the green fill is rebuilt only on
        /// the way back down.
        /// </summary>
        bool warnning = false;
        public string unit = "";

        public dash_board_Model()
        {
            InitializeComponent();

            MainWindow.Language_Change_Event += Language_init;
            // Applied right away so the label is correct before any change event fires.
            Language_init(MainWindow.curr_language);
        }

        #region private methods
        /// <summary>
        /// 将 刻度值 由数字转为字符串
        /// </summary>
        /// <param name="value">对应的刻度值(curr/MAX) </param>
        /// <returns></returns>
        private string Format_Scale(double value)
        {

            // Default ToString, so 2000 shows as "2000" and a value such as 1/3 shows all its
            // decimals.
            return value.ToString();


        }

        private void DrawScale()
        {
            // Old ticks and labels are found by Uid and gathered first, because removing from
            // Children while enumerating it would throw.
            List<UIElement> list = new List<UIElement>();
            foreach (var c in dash_board .Children)
            {
                if ((c as UIElement).Uid == "Scale_Value") list.Add(c as UIElement);
            }

            foreach (var c in list)
            {
                dash_board.Children.Remove(c);
            }

            // Starting at 4 makes the first increment reach 5, so i = 0, 5, …, 50 are the 11 major
            // ticks among the 51.
            count = 4;
            for (double i = 0; i <= 50; i++)
            {
                count++;
                Line l = new Line() { Uid = "Scale_Value" };
                if (count == 5)
                {
                    count = 0;
                    // Angle i·π/50 runs from the left end (i = 0, x = 10 on the outer radius) over
                    // the top to the right end (i = 50, x = 390), around the centre (200, 200).
                    l.X1 = 200 - 170 * Math.Cos(i * Math.PI / 50);
                    l.Y1 = 200 - 170 * Math.Sin(i * Math.PI / 50);
                    l.Stroke = new SolidColorBrush(Color.FromRgb(90, 255, 90));
                    l.StrokeThickness = 3;
                    // The label reads min + (max − min)·i/50. For example, with max 100000, i = 25
                    // gives 50000.
                    var t = new TextBlock() { Text = Format_Scale(min + (max - min) * i / 50), FontSize = 15, Uid = "Scale_Value" };
                    Canvas.SetLeft(t, 200 - i / 2 -  165 * Math.Cos(i * Math.PI / 50));
                    Canvas.SetTop(t, 200 - 170 * Math.Sin(i * Math.PI / 50));
                    dash_board.Children.Add(t);
                }
                else
                {
                    // Minor ticks are thin, red, and run from radius 180 to 190; major ticks run
                    // from 170.
                    l.X1 = 200 - 180 * Math.Cos(i * Math.PI / 50);
                    l.Y1 = 200 - 180 * Math.Sin(i * Math.PI / 50);
                    l.Stroke = new SolidColorBrush(Color.FromRgb(255, 90, 90));
                    l.StrokeThickness = 1;
                }
                l.X2 = 200 - 190 * Math.Cos(i * Math.PI / 50);
                l.Y2 = 200 - 190 * Math.Sin(i * Math.PI / 50);
                dash_board.Children.Add(l);


            }
        }

        private void update()
        {
            curr_txt.Text = Format_Scale(curr) + "/" + Format_Scale(max)+" "+unit;
            // At or below min, the needle sits at the left end (50, 200) and the bar is set near
            // zero. It returns before any colour change.
            if (curr <= min)
            {
                curr_value.Point = new Point(50, 200);
                P_bar.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action<DependencyProperty, object>(P_bar.SetValue), ProgressBar.ValueProperty, 0.00001);
                return;
            }
            // Values above max are clamped, so the needle and bar stop at full scale.
            if (curr >= max)
            {
                curr = max;
                #region 预警
                // The timestamp lives in saved settings, so the five-minute gap holds across
                // restarts and across every gauge.
                if (Properties.Settings.Default.last_max_message.AddMinutes(5) <= DateTime.Now)
                {
                    Properties.Settings.Default.last_max_message = DateTime.Now;
                    Properties.Settings.Default.Save();
                    Maximum_value_window a = new Maximum_value_window(title.Text);
                    a.Activate();
                    a.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    a.Show();
                }

                #endregion
            }
            // Fraction of full scale. For example, curr 25000 with max 100000 gives 0.25.
            double per = (curr - min) / (max - min);

            Matrix m = new Matrix();
            Point p = new Point(0, 200);


            // The needle starts at (50, 200) and rotates clockwise on screen by per·180° about the
            // centre. For example, per 0.5 gives 90° and the point (200, 50) at the top.
            m.Translate(50, 0);
            m.RotateAt(per * 180, 200, 200);

            // Up to 0.8 is green, 0.95 and above is red, and anything between is yellow.
            if (per <= 0.8)
            {
                curr_value.Point = m.Transform(p);
                if (warnning == true)
                {
                    var z1 = new RadialGradientBrush(Color.FromRgb(0, 100, 0), Color.FromRgb(0, 255, 0));
                    z1.Center = new Point(0.5, 1);
                    z1.GradientOrigin = new Point(0.5, 1);
                    z1.RadiusX = 1.7;
                    z1.RadiusY = 1.5;
                    sector.Fill = z1;
                    P_bar.Style = this.Resources["normal_bar"] as Style;
                    warnning = false;
                }
            }
            else if (per >= 0.95)
            {
                curr_value.Point = m.Transform(p);
                var z1 = new RadialGradientBrush(Color.FromRgb(100, 0, 0), Color.FromRgb(255, 0, 0));
                z1.Center = new Point(0.5, 1);
                z1.GradientOrigin = new Point(0.5, 1);
                z1.RadiusX = 1.7;
                z1.RadiusY = 1.5;
                sector.Fill = z1;
                P_bar.Style = this.Resources["danger_bar"] as Style;
                warnning = true;

            }
            else
            {
                curr_value.Point = m.Transform(p);
                var z1 = new RadialGradientBrush(Color.FromRgb(200, 200, 0), Color.FromRgb(255, 255, 150));
                z1.Center = new Point(0.5, 1);
                z1.GradientOrigin = new Point(0.5, 1);
                z1.RadiusX = 1.7;
                z1.RadiusY = 1.5;
                sector.Fill = z1;
                P_bar.Style = this.Resources["warn_bar"] as Style;
                warnning = true;
            }





            double per_num = per * 100;


            // The bar gets a percentage; for example, per 0.42 gives 42.
            P_bar.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action<DependencyProperty, object>(P_bar.SetValue), ProgressBar.ValueProperty, per_num);
        }

        #endregion

        #region public methods interface

        public void set_curr(double curr)
        {
            // Titles containing 速度 get the value divided by ten before comparing; for example,
            // 1234 becomes 123.4.
            if ( title.Text.Contains("速度"))
            {
                curr /= 10;
            }
            // An unchanged value skips update, so the ceiling alarm is not re-checked either.
            if (this.curr != curr)
            {
                this.curr = curr;
                update();
            }
        }
        public void set_max(double max)
        {
            if (this.max != max)
            {
                this.max = max;
            }
            // Redraws even when max is unchanged. Dispatcher.Invoke lets callers on other threads
            // use this method.
            this.Dispatcher.Invoke(new Action(DrawScale));
            this.Dispatcher.Invoke(new Action(update));
        }

        public void set_title(string title_name)
        {
            title.Text = title_name;
            // The pattern only checks the first character, so a title starting with a Latin letter
            // gets 30 pt and any other gets 35 pt.
            if(System.Text.RegularExpressions.Regex.IsMatch(title_name, "^[A-Za-z]+"))
            {
                title.FontSize = 30;
            }
            else
            {
                title.FontSize = 35;
            }
        }
        #endregion
        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void dash_board_Model_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        public void scales_change(double size)
        {
            // Uniform scaling, so the round dial keeps its shape.
            scales.ScaleX = size;
            scales.ScaleY = size;
        }

        /// <summary>
        /// 多语言设计
        /// </summary>
        /// <param name="app_Language"></param>
        private void Language_init(MainWindow.App_Language app_Language)
        {
            // Passes the Chinese and English label texts in opposite order for each target
            // language. Any other enum value leaves the label unchanged.
            switch (app_Language)
            {
                case MainWindow.App_Language.ZH:
                    MainWindow.Change_info(def_txt, "Curr/MAX", "当前值/最大值");
                    break;
                case MainWindow.App_Language.EN:
                    MainWindow.Change_info(def_txt, "当前值/最大值", "Curr/MAX");
                    break;
            }

        }
    }
}
