/*
 * Jcyysg order widget built like the IPO and Pgpz widgets, except that its order is a
 * NotNeedPriceOrderViewModel that reports no price value is needed. Its order parameter is
 * "JCYYSG", and it sets no order description.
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
    /// JcyysgTradeWidgetViewModel
    /// </summary>
    public class JcyysgTradeWidgetViewModel : FjyTradeWidgetViewModel
    {
        /// <summary>
        /// _SingleOrder
        /// </summary>
        private NotNeedPriceOrderViewModel _SingleOrder = new NotNeedPriceOrderViewModel();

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
            // A fixed tag, independent of the order passed in, which the base widget copies into
            // Order.OrderParam before every submission.
            return "JCYYSG";
        }

        /// <summary>
        /// 创建JcyysgTradeWidgetViewModel类的实例
        /// </summary>
        public JcyysgTradeWidgetViewModel()
        {
            this.DisplayName = ResourcesHelper.GetResource("Res_CancellationOfTenderOffer", null);
            // PriceType "0" is set even though this order reports that it needs no price value.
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
                        // The reset is queued through BeginInvoke, and PriceValue is cleared to
                        // NaN along with the symbol and amount.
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
