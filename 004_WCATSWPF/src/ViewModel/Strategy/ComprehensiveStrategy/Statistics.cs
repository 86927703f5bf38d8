/*
 * Holds the account's available funds and financing-available funds as bindable values that
 * include both stocks and futures.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
	/// <summary>
	/// 统计数据类，包括股票和期货已经计算过合并可用的
	/// </summary>
	public class Statistics : ViewModelBase
    {
        protected double _AvailableAmt;
        /// <summary>
        /// 可用金额
        /// </summary>
        public double AvailableAmt
        {
            get
            {
                return _AvailableAmt;
            }
            set
            {
                // Change notification fires only when the stored double differs exactly from the
                // new one.
                if (_AvailableAmt != value)
                {
                    _AvailableAmt = value;
                    OnPropertyChanged("AvailableAmt");
                }
            }
        }

        protected double _FinancingAvailableAmt;
        /// <summary>
        /// 融资可用资金
        /// </summary>
        public double FinancingAvailableAmt
        {
            get
            {
                return _FinancingAvailableAmt;
            }
            set
            {
                if (_FinancingAvailableAmt != value)
                {
                    _FinancingAvailableAmt = value;
                    OnPropertyChanged("FinancingAvailableAmt");
                }
            }
        }

    }
}
