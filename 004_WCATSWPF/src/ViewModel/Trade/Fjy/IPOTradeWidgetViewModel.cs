/*
 * IPO order widget with its own FjySingleOrderViewModel, a fixed order parameter, a price type of
 * "0", a localized name and description, and a refill command that clears the symbol, price and
 * amount.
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
    /// IPOTradeWidgetViewModel
    /// </summary>
    public class IPOTradeWidgetViewModel : FjyTradeWidgetViewModel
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
        /// 这是一个必须字段,对应订单类型,内部处理指定要求,单笔柜台限制拆分委托
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        protected override string GetOrderParam(OrderViewModel order)
        {
            // Returned unchanged for every order. The base widget copies it into Order.OrderParam
            // just before submission, so changing it here changes what every IPO order sends.
            return "XGSG|SO_ENABLE_SPLIT=0";
        }

        /// <summary>
        /// 创建IPOTradeWidgetViewModel类的实例
        /// </summary>
        public IPOTradeWidgetViewModel()
        {
            this.DisplayName = ResourcesHelper.GetResource("Res_IPOSubscription", null);

            Order.Description = ResourcesHelper.GetResource("Res_NewSharesNewBondsAndAdditionalIssuanceCanAllBeEntrustedInThisMenu", null);
            // PriceType is fixed to "0" here and nothing in this class changes it afterwards.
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
                // The command is created on first access and reused afterwards.
                if (_RefillCommand == null)
                {
                    _RefillCommand = new RelayCommand(
                    (object param) =>
                    {
                        // The reset is queued on the dispatcher instead of running inline, so it
                        // runs after the current command handling; the symbol becomes null and the
                        // price and amount become NaN.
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
