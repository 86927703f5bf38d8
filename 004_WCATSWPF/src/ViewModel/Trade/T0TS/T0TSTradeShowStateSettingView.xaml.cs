/*
 * Code-behind for a window that only loads its XAML and contains no other logic.
 */
using System.Windows;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    /// <summary>
    /// T0TSTradeShowStateSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class T0TSTradeShowStateSettingView : Window
    {
        public T0TSTradeShowStateSettingView()
        {
            InitializeComponent();
        }
    }
}
