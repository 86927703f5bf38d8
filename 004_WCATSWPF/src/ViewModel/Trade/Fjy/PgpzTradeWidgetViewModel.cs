/*
 * Pgpz order widget: a FjySingleOrderViewModel with price type "0", the fixed order parameter
 * "PGPZ", and a command that clears the order's symbol, price and amount.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.ViewModel.Trade.Fjy;
using WCATSWPF.Common;
using WCATSWPF.Model;
using System.ComponentModel;
using WCATSWPF.Helper;
using Newtonsoft.Json;
using WCATSWPF.CATSAdapter;
using PaaSLib;

namespace WCATSWPF.ViewModel.Trade.Fjy
{
    /// <summary>
    /// PgpzTradeWidgetViewModel
    /// </summary>
    public class PgpzTradeWidgetViewModel : FjyTradeWidgetViewModel
    {
        /// <summary>
        /// _SingleOrder
        /// </summary>
        private FjySingleOrderViewModel _SingleOrder = new FjySingleOrderViewModel();

        /// <summary>
        /// Order
        /// </summary>
        public override FjyOrderViewModel Order { get { return _SingleOrder; } }

        /// <summary>
        /// 获取委托参数
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override string GetOrderParam(OrderViewModel order)
        {
            // A fixed tag, independent of the order passed in, which the base widget writes to
            // Order.OrderParam when PrevSubmitOrderEvent fires.
            return "PGPZ";
        }

        /// <summary>
        /// 创建PgpzTradeWidgetViewModel类的实例
        /// </summary>
        public PgpzTradeWidgetViewModel()
        {
            // DisplayName comes from a resource lookup, so its text depends on the loaded
            // resources; unlike the IPO widget, no Description is set.
            this.DisplayName = ResourcesHelper.GetResource("Res_RightsIssueWithDebt", null);
            Order.PriceType = "0";
        }

        /// <summary>
        /// _RefillCommand
        /// </summary>
        private ICommand _RefillCommand;
        /// <summary>
        /// RefillCommand
        /// </summary>
        public ICommand RefillCommand
        {
            get
            {
                if (_RefillCommand == null)
                {
                    _RefillCommand = new RelayCommand(
                    (object param) =>
                    {
                        // The reset is queued with BeginInvoke; null and NaN are the cleared
                        // states for the symbol, price and amount.
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Order.Symbol = null;
                            Order.PriceValue = double.NaN;
                            Order.AmountValue = double.NaN;
                        }));

                    });
                }
                return _RefillCommand;
            }
        }
    }
}
