using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    /// <summary>
    /// The page of ComprehensiveStrategyViewModel; its thin mode looks this view up in the window
    /// and shrinks the window to the bottom of ThinGrid.
    /// </summary>
    public partial class ComprehensiveStrategyView : UserControl
    {
        public ComprehensiveStrategyView()
        {
            InitializeComponent();
        }
    }
}
