/*
 * A user control that owns a SidewayMonitorViewModel created with the instance. It loads its XAML
 * layout and then calls StartMonitor on that view model from the constructor.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WCATSWPF.View
{
    /// <summary>
    /// Interaction logic for GraphicDemoView.xaml
    /// </summary>
    public partial class GraphicDemoView : UserControl
    {
        public SidewayMonitorViewModel Monitor
        {
            get; set;
        } = new SidewayMonitorViewModel();
        public GraphicDemoView()
        {
            InitializeComponent();
            Monitor.StartMonitor();
        }
    }
}
