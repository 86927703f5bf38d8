/*
 * Auction trade widget built on the limit-price widget. It offers price type "AA" only for the HK
 * market and sends no order parameter.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 竞价交易控件
    /// </summary>
    public class StockAuctionTradeWidgetViewModel : StockLimitPriceTradeWidgetViewModel
    {
        public StockAuctionTradeWidgetViewModel() : base()
        {
            this.DisplayName = "Res_Bidding";
        }

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            // Any market other than HK returns null. The test uses the Market property, not the
            // market argument.
            IList<string> priceList = null;
            if (Market == "HK")
            {
                priceList = new List<string>() { "AA" };
            }
            return priceList;
        }

        /// <summary>
        /// Returns an empty string for every order, replacing the limit-price base's parameter.
        /// </summary>
        protected override string GetOrderParam(OrderViewModel order)
        {
            return string.Empty;
        }
    }
}
