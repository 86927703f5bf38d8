/*
 * Algorithmic-order trade widget with the display name TWAP. It replaces the inherited Order with
 * its own AlgoOrderViewModel and limits the price types to a single "0" entry for the SZ, SH and
 * HKZ markets.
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

using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 算法单
    /// </summary>
    public class StockAlgoTradeWidgetViewModel : StockTradeWidgetViewModel
    {
        #region 属性
        /// <summary>
        /// Created once with the widget, so the read-only Order override returns the same instance
        /// for the widget's whole lifetime.
        /// </summary>
        private AlgoOrderViewModel _AlgoOrder = new AlgoOrderViewModel();
        public override OrderViewModel Order { get { return _AlgoOrder; } }


        #endregion

        public StockAlgoTradeWidgetViewModel() : base()
        {
            this.DisplayName = "TWAP";
        }

        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            // Tests the Market property rather than the market argument. Any other market returns
            // null, which leaves no price types to choose from.
            IList<string> priceList = null;
            if (Market == "SZ")
            {
                priceList = new List<string>() { "0" };
            }
            else if (Market == "SH")
            {
                priceList = new List<string>() { "0" };
            }
            else if (Market == "HKZ")
            {
                priceList = new List<string>() { "0" };
            }
            else
            {
                priceList = null;
            }

            return priceList;
        }
    }
}
