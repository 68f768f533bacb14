// 替身: LiveCharts (LiveCharts 命名空间), 本机的软件源没有此包。
// Stand-in for the LiveCharts types that Line_Chart fills: the series of a chart and their values.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LiveCharts.Wpf;

namespace LiveCharts
{
    public class SeriesCollection : List<LineSeries>
    {
    }

    public class ChartValues<T> : ObservableCollection<T>
    {
    }

    public enum LegendLocation
    {
        None,
        Top
    }
}
