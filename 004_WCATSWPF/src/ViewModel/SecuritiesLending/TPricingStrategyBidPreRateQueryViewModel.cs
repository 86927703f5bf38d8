/*
 * Bindable holder for one numeric initial rate, PreRate, stored as a double without formatting,
 * whose setter passes the backing field and name to UpdateProperty.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 行情显示TPricingStrategyBidPreRateQueryViewModel
    /// </summary>
    public class TPricingStrategyBidPreRateQueryViewModel : BindableBase
    {
        /// <summary>
        /// 初始利率
        /// </summary>
        private double _PreRate;
        public double PreRate
        {
            get { return _PreRate; }
            set { this.UpdateProperty(ref _PreRate, value, "PreRate"); }
        }
    }
}
