/*
 * Maps a fixed set of quote-based price choices to strings and turns a choice plus a symbol into
 * an order price. GetWrapPriceTypeCns lists the strings, and the string overload of GetOrderPrice
 * maps one back to its enum member and calls the enum overload. That overload looks up the
 * commodity, subscribes to common market data and the bid/ask book, reads the chosen price, and
 * then unsubscribes both. A missing symbol, commodity or feed gives double.NaN.
 */
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade
{
    public static class WrapPriceTypeForSingleOrder
    {
        public enum WrapPriceType
        {
            Open,
            UpLimitPrice,
            DownLimitPrice,
            LastPrice,
            AskPrice1,
            AskPrice2,
            AskPrice3,
            AskPrice4,
            AskPrice5,
            BidPrice1,
            BidPrice2,
            BidPrice3,
            BidPrice4,
            BidPrice5,
        }

        /// <summary>
        /// Each enum member has exactly one string. The string overload searches this map by value,
        /// so the strings must stay distinct for the lookup to pick a single member.
        /// </summary>
        private static readonly IDictionary<WrapPriceType, string> _WrapPriceTypeMap
            = new Dictionary<WrapPriceType, string>
              {
                  {WrapPriceType.Open,"Res_OpeningPrice"},
                  {WrapPriceType.UpLimitPrice, "Res_UpLimitPrice" },
                  {WrapPriceType.DownLimitPrice, "Res_DownLimitPrice" },
                  {WrapPriceType.LastPrice, "Res_CurrentPrice" },
                  {WrapPriceType.AskPrice1, "Res_Sell1" },
                  {WrapPriceType.AskPrice2, "Res_Sell2" },
                  {WrapPriceType.AskPrice3, "Res_Sell3" },
                  {WrapPriceType.AskPrice4, "Res_Sell4" },
                  {WrapPriceType.AskPrice5, "Res_Sell5" },
                  {WrapPriceType.BidPrice1, "Res_Buy1" },
                  {WrapPriceType.BidPrice2, "Res_Buy2" },
                  {WrapPriceType.BidPrice3, "Res_Buy3" },
                  {WrapPriceType.BidPrice4, "Res_Buy4" },
                  {WrapPriceType.BidPrice5, "Res_Buy5" },
              };

        /// <summary>
        /// Returns a new list of the map's strings, which GetOrderPrice(string, string) accepts
        /// back.
        /// </summary>
        public static List<string> GetWrapPriceTypeCns()
        {
            return _WrapPriceTypeMap.Values.ToList();
        }

        /// <summary>
        /// 通过行情加工类型计算指定品种的下单价
        /// </summary>
        public static double GetOrderPrice(string symbol, string wrapPriceTypeCn)
        {
            // A linear search by value. A string that is not in the map matches nothing, and the
            // method returns NaN.
            foreach (var pair in _WrapPriceTypeMap)
            {
                if (pair.Value == wrapPriceTypeCn)
                {
                    return GetOrderPrice(symbol, pair.Key);
                }
            }
            return double.NaN;
        }

        /// <summary>
        /// 通过行情加工类型计算指定品种的下单价
        /// </summary>
        public static double GetOrderPrice(string symbol, WrapPriceType priceType)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return double.NaN;
            }

            var commodity = CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);

            if (commodity == null)
            {
                return double.NaN;
            }

            // Both feeds are subscribed only for this single read and are released after the
            // switch.
            var md = WCATSWPF.CATSAdapter.CATSCommonMDAdapter.SubCommonMD(symbol);
            var bidAsk = WCATSWPF.CATSAdapter.CATSCommonMDAdapter.SubBidAsk(symbol);
            if (md == null || bidAsk == null)
            {
                return double.NaN;
            }

            double priceValue = double.NaN;

            switch (priceType)
            {
                case WrapPriceType.Open:
                    // Open and LastPrice read nullable market data fields and give NaN when the
                    // value is absent. The limit prices come straight from the commodity record.
                    priceValue = md.Jrkp != null ? md.Jrkp.Value : double.NaN;
                    break;
                case WrapPriceType.UpLimitPrice:
                    priceValue = commodity.m_dblUpPrice;
                    break;
                case WrapPriceType.DownLimitPrice:
                    priceValue = commodity.m_dblDownPrice;
                    break;
                case WrapPriceType.LastPrice:
                    priceValue = md.Zjcj != null ? md.Zjcj.Value : double.NaN;
                    break;
                case WrapPriceType.AskPrice1:
                    // Levels 1 to 5 become book indices 0 to 4 inside GetAskPrice and GetBidPrice.
                    priceValue = GetAskPrice(md, bidAsk, 1);
                    break;
                case WrapPriceType.AskPrice2:
                    priceValue = GetAskPrice(md, bidAsk, 2);
                    break;
                case WrapPriceType.AskPrice3:
                    priceValue = GetAskPrice(md, bidAsk, 3);
                    break;
                case WrapPriceType.AskPrice4:
                    priceValue = GetAskPrice(md, bidAsk, 4);
                    break;
                case WrapPriceType.AskPrice5:
                    priceValue = GetAskPrice(md, bidAsk, 5);
                    break;
                case WrapPriceType.BidPrice1:
                    priceValue = GetBidPrice(md, bidAsk, 1);
                    break;
                case WrapPriceType.BidPrice2:
                    priceValue = GetBidPrice(md, bidAsk, 2);
                    break;
                case WrapPriceType.BidPrice3:
                    priceValue = GetBidPrice(md, bidAsk, 3);
                    break;
                case WrapPriceType.BidPrice4:
                    priceValue = GetBidPrice(md, bidAsk, 4);
                    break;
                case WrapPriceType.BidPrice5:
                    priceValue = GetBidPrice(md, bidAsk, 5);
                    break;
            }

            WCATSWPF.CATSAdapter.CATSCommonMDAdapter.UnSubCommonMD(md);
            WCATSWPF.CATSAdapter.CATSCommonMDAdapter.UnSubBidAsk(bidAsk);

            return priceValue;
        }

        /// <summary>
        /// Walks from the requested level toward level 1 and returns the first price that is
        /// present and not NaN. For example, index 3 with level 3 empty and level 2 at 10.05
        /// returns 10.05. If no level has a price, the last price Zjcj is used, or NaN when that is
        /// absent too. AskBookItems must hold at least index entries.
        /// </summary>
        private static double GetAskPrice(CommonMDViewModel md, BidAskBookViewModel bidAsk, int index)
        {
            var resultValue = double.NaN;

            for (; index - 1 >= 0; index--)
            {
                var item = bidAsk.AskBookItems[index - 1];
                if (item.Price != null
                    && !double.IsNaN(item.Price.Value))
                {
                    resultValue = item.Price.Value;
                    break;
                }
            }

            if (double.IsNaN(resultValue))
            {
                resultValue = md.Zjcj != null ? md.Zjcj.Value : double.NaN;
            }

            return resultValue;
        }

        /// <summary>
        /// Works like GetAskPrice but over BidBookItems: the requested level first, then each level
        /// closer to level 1, then Zjcj as the fallback.
        /// </summary>
        private static double GetBidPrice(CommonMDViewModel md, BidAskBookViewModel bidAsk, int index)
        {
            var resultValue = double.NaN;

            for (; index - 1 >= 0; index--)
            {
                var item = bidAsk.BidBookItems[index - 1];
                if (item.Price != null
                    && !double.IsNaN(item.Price.Value))
                {
                    resultValue = item.Price.Value;
                    break;
                }
            }
            if (double.IsNaN(resultValue))
            {
                resultValue = md.Zjcj != null ? md.Zjcj.Value : double.NaN;
            }

            return resultValue;
        }
    }
}
