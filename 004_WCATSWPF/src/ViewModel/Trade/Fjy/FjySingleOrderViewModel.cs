/*
 * Single order used by the Fjy widgets. Submit refuses money-amount orders. Otherwise it passes
 * the order, with CorrType, CorrId and PortfolioId, to CATSOrderSingleAdapter.SubSingleOrder, and
 * it handles the result later on the UI dispatcher. The result raises OrderSuccessEvent or
 * OrderErrorEvent and then calls SubComplete with a localized status text.
 */
using System;
using System.Windows;
using WCATSWPF.CATSAdapter;
using PaaSLib;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// FjySingleOrderViewModel
    /// </summary>
    public class FjySingleOrderViewModel : FjyOrderViewModel
    {   
        /// <summary>
        /// _CorrType
        /// </summary>
        private string _CorrType = String.Empty;

        /// <summary>
        /// _CorrId
        /// </summary>
        private string _CorrId = String.Empty;

        /// <summary>
        /// 投资组合名称
        /// </summary>
        private string _PortfolioId = String.Empty;

        /// <summary>
        /// CorrType
        /// </summary>
        public string CorrType
        {
            get => _CorrType; set
            {
                if (_CorrType != value)
                {
                    _CorrType = value;
                    OnPropertyChanged(nameof(CorrType));
                }
            }
        }

        /// <summary>
        /// CorrId
        /// </summary>
        public string CorrId
        {
            get => _CorrId; set
            {
                if (_CorrId != value)
                {
                    _CorrId = value;
                    OnPropertyChanged(nameof(CorrId));
                }
            }
        }

        /// <summary>
        /// 投资组合名称
        /// </summary>
        public string PortfolioId
        {
            // Declared again here with its own backing field. Code that works through a
            // FjySingleOrderViewModel reference, including Submit, uses this value, while code
            // that uses a FjyOrderViewModel reference sees the base property.
            get => _PortfolioId; set
            {
                if (_PortfolioId != value)
                {
                    _PortfolioId = value;
                    OnPropertyChanged(nameof(PortfolioId));
                }
            }
        }

        /// <summary>
        /// OrderSuccessEvent
        /// </summary>
        public event Action<FjySingleOrderViewModel, String> OrderSuccessEvent;

        /// <summary>
        /// OrderErrorEvent
        /// </summary>
        public event Action<FjySingleOrderViewModel, String> OrderErrorEvent;

        /// <summary>
        /// 提交委托
        /// </summary>
        protected override bool Submit()
        {
            // A money-amount order is refused with a localized message and Submit returns false,
            // so nothing reaches the adapter.
            if (IsMoneyAmount)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheSpecifiedAmountDelegationMethodIsNotSupported", null), ResourcesHelper.GetResource("Res_Remind", null), MessageBoxButton.OK, true, false);
                return false;
            }
            CATSOrderSingleAdapter.SubSingleOrder(this, (ret, msg) =>
            {
                // Result handling is queued onto the application dispatcher with BeginInvoke, so
                // the events and SubComplete run on the UI thread whichever thread makes the
                // callback.
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret)
                    {
                        OrderSuccessEvent?.Invoke(this, msg);
                    }
                    else
                    {
                        OrderErrorEvent?.Invoke(this, msg);
                    }

                   // The status text is a localized prefix followed by msg. A success with msg
                   // "1001" gives the success prefix then "1001"; a failure gives the failure
                   // prefix then the returned message.
                   SubComplete(ret,
                        ret
                        ? string.Format(ResourcesHelper.GetResource("Res_SuccessfulOrderOrderNo", WordsType.COMMON, null) + "{0}", msg)
                        : string.Format(ResourcesHelper.GetResource("Res_OrderFailed", WordsType.COMMON, null) + "{0}", msg));
                }));
            }, this.CorrType, this.CorrId, this.PortfolioId);

            // True means the order was handed to the adapter, not that it succeeded; the outcome
            // arrives later through the callback.
            return true;
        }
        /// <summary>
        /// 创建FjySingleOrderViewModel类的实例
        /// </summary>
        public FjySingleOrderViewModel()
        {
        }

    }
}
