/*
 * Extends the future-stock arbitrage instance view model with a list of arbitrage ids and an
 * on/off flag, each raising a change notification only when its value actually changes.
 */
using System.Collections.Generic;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbPCInstanceViewModel : FutureStockArbInstanceViewModel
    {
        private List<string> _ArbitrageIds;
        /// <summary>
        /// The setter compares list references, so adding to or removing from the same list raises
        /// no notification; only assigning a different list does.
        /// </summary>
        public List<string> ArbitrageIds
        {
            get
            {
                return _ArbitrageIds;
            }
            set
            {
                if (_ArbitrageIds != value)
                {
                    _ArbitrageIds = value;
                    this.OnPropertyChanged("ArbitrageIds");
                }
            }
        }

        /// <summary>
        /// Starts true and stays so until a caller sets it false.
        /// </summary>
        private bool _IsPCFollowIndex=true;
        public bool IsPCFollowIndex
        {
            get
            {
                return _IsPCFollowIndex;
            }
            set
            {
                if (_IsPCFollowIndex != value)
                {
                    _IsPCFollowIndex = value;
                    this.OnPropertyChanged("IsPCFollowIndex");
                }
            }
        }

        public FutureStockArbPCInstanceViewModel(FutureStockArbInstanceType instanceType)
            : base(instanceType)
        {

        }
    }
}
