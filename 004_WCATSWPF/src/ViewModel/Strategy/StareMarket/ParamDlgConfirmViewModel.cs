/*
 * A bindable holder for a single ParamEntry, the nested type of StareMarketBuyParam.
 */
using WCATSWPF.Common;
using static WCATSWPF.ViewModel.Strategy.StareMarket.StareMarketBuyParam;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public class ParamDlgConfirmViewModel : BindableBase
    {
        public ParamEntry Param { get; set; }
    }
}
