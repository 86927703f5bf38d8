using WCATSWPF.View.Window.Trade.Algo;
using WCATSWPF.Model;
using System.Windows;
using WCATSWPF.View.Control;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.View.Window.Result;
using WCATSWPF.TradeUIService;

namespace WCATSWPF.ViewModel.Strategy.VolT02
{
    /// <summary>
    /// Whether an imported target is a quantity or an amount.
    /// </summary>
    public enum ImportTargetType
    {
        Qty,
        Amt
    }

    /// <summary>
    /// Pages of the VolT02 setup flow, in display order.
    /// </summary>
    public enum VolT02PageIndex
    {
        WhiteListPage,
        OrderParamPage
    }

}
