// Stands in for Visifire.Charts.Chart, DataSeries, IDataPoint and DataPoint of Visifire (a
// commercial chart library, not served): a chart control, the series it holds and their points,
// each point with its axis label, value and exploded (pulled-out slice) state.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Visifire.Charts
{
    public class Chart : Control
    {
        public Collection<DataSeries> Series { get; } = new ObservableCollection<DataSeries>();

        /// <summary>Draws the chart again, e.g. after its texts changed language.</summary>
        public void InvokeRender()
        {
            InvalidateVisual();
        }
    }

    public class DataSeries : FrameworkElement
    {
        public ObservableCollection<IDataPoint> DataPoints { get; } = new ObservableCollection<IDataPoint>();
    }

    public interface IDataPoint
    {
        string AxisXLabel { get; set; }

        bool? Exploded { get; set; }
    }

    public class DataPoint : FrameworkElement, IDataPoint
    {
        public string AxisXLabel { get; set; }

        public double YValue { get; set; }

        public bool? Exploded { get; set; }
    }
}
