// Stands in for LiveCharts.ChartValues<T> of LiveCharts 0.9 (not served here): the values of one
// series, a collection that tells its chart when it changes.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}
