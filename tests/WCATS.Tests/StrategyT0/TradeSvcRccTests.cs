/*
 * Puts one white-list entry into the trade-service adapter's private list, then sends a series of
 * orders through CheckTradeSvcRcc and compares each result code with the rule that order is built
 * to break. The entry is keyed by account, account name and symbol joined with underscores. It is
 * removed in the finally block because GetInstance returns one shared adapter that other tests
 * also see.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;

namespace WCATS.Tests.StrategyT0
{
    // Trading services: the white-list rules every trade-service order (manual or algo) is checked
    // against before it is sent (CATSTradeSvcRccAdapter.CheckTradeSvcRcc). The list itself comes
    // from the server through catsapi.dll; the test puts one entry where the reload puts it.
    public class TradeSvcRccTests
    {
        [Fact]
        public void OrdersAreCheckedAgainstTheWhiteListEntryFirstFailureFirst()
        {
            var entry = new OrderTradeSvcControlParamRspItem
            {
                acct = "1001", acctname = "fund", symbol = "600000.SH", tradeside = new List<string> { "1", "2" },
                endday = DateTime.Today.AddDays(-1).ToString("yyyyMMdd"), buylimitprice = 11, selllimitprice = 9, orderQtyLimit = 1000,
            };
            var adapter = CATSTradeSvcRccAdapter.GetInstance();
            // Reflection reaches the dictionary the reload fills, so the check reads this entry as
            // if the server had sent it.
            var dict = (Dictionary<string, OrderTradeSvcControlParamRspItem>)typeof(CATSTradeSvcRccAdapter)
                .GetProperty("_TellerOrderRccItemListDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adapter);
            dict["1001_fund_600000.SH"] = entry;
            try
            {
                TradeSvcCheckItem Order(string side, string price, double qty, bool algo = false, string algoEnd = null) => new()
                {
                    acctType = "S0", acct = "1001", acctName = "fund", symbol = "600000.SH", tradeSide = side,
                    limitPrice = price, orderQty = qty, isAlgo = algo, algoEndDate = algoEnd,
                };
                int Check(TradeSvcCheckItem o) => adapter.CheckTradeSvcRcc(o);

                // No entry exists under 1001_fund_000001.SZ, so the lookup fails and the result is
                // InnerError.
                Assert.Equal((int)WhiteListCheckResult.InnerError, Check(new TradeSvcCheckItem { acct = "1001", acctName = "fund", symbol = "000001.SZ" }));
                Assert.Equal((int)WhiteListCheckResult.TradeSideIsForbidden, Check(Order("A", "10", 100)));
                // Past its end day only an algo order ending by then passes the date rule.
                Assert.Equal((int)WhiteListCheckResult.ForbidTradeAfterEndDate, Check(Order("1", "10", 100)));
                // The entry ended yesterday. An algo order ending today runs past that day, while
                // the next one, ending on the end day itself, passes.
                Assert.Equal((int)WhiteListCheckResult.ForbidTradeAfterEndDate, Check(Order("1", "10", 100, true, DateTime.Today.ToString("yyyyMMdd"))));
                Assert.Equal((int)WhiteListCheckResult.Success, Check(Order("1", "10", 100, true, entry.endday)));
                // Clearing the end day lifts the date rule, so the price and quantity checks below
                // can be reached.
                entry.endday = "";
                Assert.Equal((int)WhiteListCheckResult.BuyLimitPriceInvalid, Check(Order("1", "11.01", 100)));
                Assert.Equal((int)WhiteListCheckResult.SellLimitPriceInvalid, Check(Order("2", "8.99", 100)));
                Assert.Equal((int)WhiteListCheckResult.ExceedOneOrderLimitQty, Check(Order("2", "9", 1001)));
                // Limits are inclusive: a buy at 11 for exactly 1000 shares passes, where 11.01, a
                // sell at 8.99 and 1001 shares failed.
                Assert.Equal((int)WhiteListCheckResult.Success, Check(Order("1", "11", 1000)));
                // An algo order with a blank price and 5000 shares, five times the per-order
                // limit, still passes.
                Assert.Equal((int)WhiteListCheckResult.Success, Check(Order("1", "", 5000, true)));
            }
            finally
            {
                dict.Remove("1001_fund_600000.SH");
            }
        }
    }
}
