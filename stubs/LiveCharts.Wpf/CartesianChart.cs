// 替身: LiveCharts.Wpf 的 CartesianChart, Axis 与 LineSeries, 本机的软件源没有此包。
// Stand-in that draws each series' values as a line scaled into the chart's area, in the series' brush,
// the titles as a legend on top and the labels of the first X axis under the points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    public class LineSeries
    {
        public string Title { get; set; }

        /// <summary>
        /// Stored but never read: the stub always joins the points with straight segments, unlike
        /// LiveCharts, where this value (0 straight, 1 fully curved) bends the line.
        /// </summary>
        public double LineSmoothness { get; set; }

        public Brush Foreground { get; set; }

        /// <summary>
        /// The stub never listens to changes in these values, so adding or changing a value does
        /// not redraw the chart, unlike LiveCharts, which updates on changes to ChartValues.
        /// </summary>
        public ChartValues<double> Values { get; set; }
    }

    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register("Labels", typeof(IList<string>), typeof(Axis),
            new PropertyMetadata(null, (d, e) => ((d as Axis).Parent as UIElement)?.InvalidateVisual()));

        public IList<string> Labels
        {
            get { return (IList<string>)GetValue(LabelsProperty); }
            set { SetValue(LabelsProperty, value); }
        }
    }

    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register("Series", typeof(SeriesCollection), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        public LegendLocation LegendLocation { get; set; }

        public ObservableCollection<Axis> AxisX { get; } = new ObservableCollection<Axis>();

        public CartesianChart()
        {
            //轴在图表的逻辑树中, 以继承其 DataContext
            AxisX.CollectionChanged += (sender, e) =>
            {
                foreach (Axis axis in e.NewItems ?? new List<Axis>())
                {
                    AddLogicalChild(axis);
                }
                InvalidateVisual();
            };
        }

        protected override IEnumerator LogicalChildren
        {
            get { return AxisX.GetEnumerator(); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double top = LegendLocation == LegendLocation.Top ? 26 : 6, bottom = ActualHeight - 22, left = 20, right = ActualWidth - 20;
            if (Series == null || bottom <= top || right <= left)
            {
                return;
            }
            List<double> all = Series.Where(s => s.Values != null).SelectMany(s => s.Values).ToList();
            double min = Math.Min(0, all.DefaultIfEmpty(0).Min()), max = all.DefaultIfEmpty(1).Max();
            if (max <= min)
            {
                max = min + 1;
            }
            int count = Series.Max(s => s.Values == null ? 0 : s.Values.Count);
            double step = count > 1 ? (right - left) / (count - 1) : 0;
            Func<int, double, Point> point = (i, v) => new Point(left + i * step, bottom - (v - min) / (max - min) * (bottom - top));

            // The legend is drawn even when LegendLocation is None, unlike LiveCharts, which shows
            // no legend then; here the value only moves the plot's top edge.
            double legend_x = left;
            foreach (LineSeries series in Series)
            {
                Brush brush = series.Foreground ?? Brushes.Black;
                FormattedText title = Text(series.Title, brush);
                dc.DrawRectangle(brush, null, new Rect(legend_x, 6, 12, 12));
                dc.DrawText(title, new Point(legend_x + 16, 4));
                legend_x += title.Width + 36;

                if (series.Values == null || series.Values.Count == 0)
                {
                    continue;
                }
                StreamGeometry line = new StreamGeometry();
                using (StreamGeometryContext context = line.Open())
                {
                    context.BeginFigure(point(0, series.Values[0]), false, false);
                    for (int i = 1; i < series.Values.Count; i++)
                    {
                        context.LineTo(point(i, series.Values[i]), true, true);
                    }
                }
                dc.DrawGeometry(null, new Pen(brush, 2), line);
            }

            IList<string> labels = AxisX.Count > 0 ? AxisX[0].Labels : null;
            for (int i = 0; labels != null && i < labels.Count && i < count; i++)
            {
                FormattedText label = Text(labels[i], Brushes.Gray);
                dc.DrawText(label, new Point(point(i, min).X - label.Width / 2, bottom + 4));
            }
        }

        private FormattedText Text(string text, Brush brush)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Microsoft YaHei"), 13, brush,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }
    }
}
