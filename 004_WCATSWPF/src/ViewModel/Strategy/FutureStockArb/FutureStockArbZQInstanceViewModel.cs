/*
 * Instance view model of the ZQ kind: it passes FutureStockArbInstanceType.ZQ to its base and adds
 * the ids of the arbitrages it acts on plus target and rolled-over quantities. Each of these
 * raises a change only when the value differs. FutureStockArbZQViewModel.DoZQ fills ArbitrageIds
 * and the inherited parameter objects, then runs OperationCommand.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbZQInstanceViewModel :FutureStockArbInstanceViewModel
    {
        private List<String> _ArbitrageIds;
        public List<String> ArbitrageIds
        {
            get
            {
                return _ArbitrageIds;
            }
            set
            {
                // Compares references, so adding to or removing from the same list raises no
                // notification; only assigning a different list does.
                if (_ArbitrageIds != value)
                {
                    _ArbitrageIds = value;
                    OnPropertyChanged(nameof(ArbitrageIds));
                }
            }
        }

        private int _TargetQty;
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        private int _RolloveredQty;
        public int RolloveredQty
        {
            get { return _RolloveredQty; }
            set
            {
                if (_RolloveredQty != value)
                {
                    _RolloveredQty = value;
                    OnPropertyChanged(nameof(RolloveredQty));
                }
            }
        }

        #region Constructor
        public FutureStockArbZQInstanceViewModel()
            :base(FutureStockArbInstanceType.ZQ)
        {

        }
        #endregion
    }
}
