using WCATSWPF.Common;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;
using WCATSWPF.ViewModel.Strategy.StareMarket;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// 三大主窗口数据模板安装器
    /// </summary>
    public class Window1 : ResourceDictionary
    {
    }
}
