/*
 * Code-behind for the ZTBGM dashboard control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace WCATSWPF.View.Strategy.ZTBGM;

/// <summary>
/// ZTBGMDashboard.xaml 的交互逻辑
/// </summary>
public partial class ZTBGMDashboard : UserControl
{
    public ZTBGMDashboard()
    {
        InitializeComponent();
    }
}
