// Stands in for Visifire.Charts.Chart, DataSeries and IDataPoint of Visifire (a commercial chart
// library, not served): a chart control, a data series and its points, each point with its axis
// label and exploded (pulled-out slice) state.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Visifire.Charts
{
    public class Chart : Control
    {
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
}
