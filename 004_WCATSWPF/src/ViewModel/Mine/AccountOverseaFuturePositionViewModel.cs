/*
 * Extends the future position row for overseas contracts with CostPrice, DutyUsedBail and
 * PreSettlePrice, each raising PropertyChanged only when its value changes. As an
 * AccountFuturePositionViewModel, it is subject to the zero-quantity check in the overseas asset
 * position filter.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine


{
    [Serializable]
    public class AccountOverseaFuturePositionViewModel : AccountFuturePositionViewModel
    {
        public AccountOverseaFuturePositionViewModel() { }
        private UIPrice _CostPrice;
        public UIPrice CostPrice 
        {
            get { return _CostPrice; }
            set 
            { 
                if(_CostPrice!=value)
                {
                    _CostPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }
        private double _DutyUsedBail = 0;
        public double DutyUsedBail 
        {
            get { return _DutyUsedBail; }
            set 
            { 
                if(_DutyUsedBail!=value)
                {
                    _DutyUsedBail = value;
                    OnPropertyChanged("DutyUsedBail");
                }
            }
        }
        /// <summary>
        /// Like CostPrice, this UIPrice starts null until assigned, whereas DutyUsedBail starts at
        /// 0.
        /// </summary>
        private UIPrice _PreSettlePrice;
        public UIPrice PreSettlePrice 
        {
            get { return _PreSettlePrice; }
            set 
            { 
                if(_PreSettlePrice!=value)
                {
                    _PreSettlePrice = value;
                    OnPropertyChanged("PreSettlePrice");
                }
            }
        }
    }
}
