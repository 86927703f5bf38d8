/*
 * Dialog view model for changing three opening parameters of a running basket arbitrage instance:
 * trigger basis, TLTimes and single order count. The constructor seeds them from the instance's
 * OtherParam. UpdateCommand stays disabled until at least one value differs, and running it sends
 * all three to CATSBasketFuturesArbAdapter.UpdateInstanceOpenParam before closing the dialog.
 */
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.GaltalioStrategy.BasketFutturesIndexArb
{
    public class BasketFuturesIndexArbOtherParamChangeViewModel : CloseableViewModel
    {
        private double _TriggerBasis;
        private int _TLTimes;
        private int _SingleOrderCount;
        /// <summary>
        /// The instance being edited. If it is null, the fields keep their zero defaults and
        /// IsParamChanged reports false, so Update stays disabled.
        /// </summary>
        private BasketFuturesIndexArbInstanceViewModel ToUpdateInstance { get; set; }

        public double TriggerBasis
        {
            get { return _TriggerBasis; }
            set { if (_TriggerBasis != value) { _TriggerBasis = value; OnPropertyChanged("TriggerBasis"); } }
        }

        public int TLTimes
        {
            get { return _TLTimes; }
            set { if (_TLTimes != value) { _TLTimes = value; OnPropertyChanged("TLTimes"); } }
        }

        public int SingleOrderCount
        {
            get { return _SingleOrderCount; }
            set { if (_SingleOrderCount != value) { _SingleOrderCount = value; OnPropertyChanged("SingleOrderCount"); } }
        }

        private ICommand _UpdateCommand = null;
        /// <summary>
        /// 修改操作
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                if (_UpdateCommand == null)
                    _UpdateCommand = new RelayCommand(
                        delegate(object o)
                    {
                        // All three values are sent together, including any left unchanged; the
                        // instance's OtherParam is not modified here.
                        CATSBasketFuturesArbAdapter.UpdateInstanceOpenParam(TriggerBasis, TLTimes, SingleOrderCount, ToUpdateInstance);
                        //关闭当前窗体
                        this.CloseCommand.Execute(null);
                    },
                        delegate(object o)
                        {
                            return IsParamChanged();
                        });
                return _UpdateCommand;
            }
        }

        /// <summary>
        /// 比较界面上的值是否发生变化
        /// </summary>
        /// <returns></returns>
        private bool IsParamChanged()
        {
            if (ToUpdateInstance == null || ToUpdateInstance.OtherParam == null)
            {
                return false;
            }

            // A single difference is enough to enable Update, e.g. changing only SingleOrderCount
            // from 5 to 10.
            return (
                ToUpdateInstance.OtherParam.TriggerBasis != TriggerBasis
                || ToUpdateInstance.OtherParam.TLTimes != TLTimes
                || ToUpdateInstance.OtherParam.SingleOrderCount != SingleOrderCount
                );
        }


        public BasketFuturesIndexArbOtherParamChangeViewModel(BasketFuturesIndexArbInstanceViewModel toUpdateInstance)
        {
            ToUpdateInstance = toUpdateInstance;

            if (ToUpdateInstance != null && ToUpdateInstance.OtherParam != null)
            {
                this.TriggerBasis = ToUpdateInstance.OtherParam.TriggerBasis;
                this.TLTimes = ToUpdateInstance.OtherParam.TLTimes;
                this.SingleOrderCount = ToUpdateInstance.OtherParam.SingleOrderCount;
            }
        }
    }
}
