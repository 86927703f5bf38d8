/*
 * Extends the other-parameter set of an opening with a hedge flag string and a switch for
 * continuing when the first leg's order fails; both setters notify only on an actual change.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbZQOtherParam : FutureStockArbOpenOtherParam
    {
        #region Field
        /// <summary>
        /// Starts null; FutureStockArbZQViewModel treats null or empty as unset and fills in the
        /// first entry of HedgeFlags.
        /// </summary>
        private String _HedgeFlag;
        private Boolean continueIfFirstLegOrderFailed;
        #endregion

        #region Property
        public String HedgeFlag
        {
            get
            {
                return _HedgeFlag;
            }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }

        public bool ContinueIfFirstLegOrderFailed
        {
            get
            {
                return continueIfFirstLegOrderFailed;
            }
            set
            {
                // Starts false, the Boolean default, until it is set.
                if (continueIfFirstLegOrderFailed != value)
                {
                    continueIfFirstLegOrderFailed = value;
                    OnPropertyChanged(nameof(ContinueIfFirstLegOrderFailed));
                }
            }
        }
        #endregion
    }
}
