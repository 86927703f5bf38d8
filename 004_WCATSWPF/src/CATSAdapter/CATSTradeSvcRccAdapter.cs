/*
 * Checks whether an order may be placed by testing it against a cached set of per-account,
 * per-symbol rule rows, and returns a WhiteListCheckResult code as an int. ReLoadTradeSvcRccItems
 * fills that cache. It awaits QueryTradeSvcControlParam and the "TradeSvc" white list, splits
 * combined "account|name" fields through ParseAcctName, and keeps only the rows that have a
 * matching white item, storing them in a list and a dictionary under _SyncItems. CheckTradeSvcRcc,
 * CheckAlgoQty and CheckItemValid look rows up by account, account name and symbol, and GetErrMsg
 * turns a code into display text. The quantity and amount limits combine live order updates from
 * CATSOrderUpdateExAdapter with algo strategy instances from StrategyViewModelFactory. Until a
 * reload succeeds the cache is empty, so every lookup-based check returns InnerError.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// The class declares no constructor, so the implicit public one exists; the cached rows are
    /// shared only by callers that go through GetInstance, and an object created with new starts
    /// with its own empty cache.
    /// </summary>
    public class CATSTradeSvcRccAdapter
    {
        /// <summary>
        /// Created on the first GetInstance call and never reset in this class.
        /// </summary>
        private static CATSTradeSvcRccAdapter _instance;
        /// <summary>
        /// Guards only the creation of _instance; the cached rows are protected by _SyncItems
        /// instead.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Passed to CATSAwaitAdapter.QueryWhiteList to select which white list the reload joins
        /// against.
        /// </summary>
        private const string ListFor = "TradeSvc";

        /// <summary>
        /// The null test and the creation both happen inside the lock, so concurrent first calls
        /// still get one object; the cost is that the lock is taken on every call.
        /// </summary>
        public static CATSTradeSvcRccAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSTradeSvcRccAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds the key from acct, acctName and symbol in the same shape that
        /// ReLoadTradeSvcRccItems uses when storing. acctType is accepted but is not part of the
        /// key, so rows differ only by account, name and symbol. The cached object itself is
        /// returned; a later reload does not change it but swaps new objects into the dictionary.
        /// Null means no row, and every caller maps that to InnerError.
        /// </summary>
        private OrderTradeSvcControlParamRspItem GetTellerOrderRccItem(string acctType, string acct, string acctName, string symbol)
        {
            lock (_SyncItems)
            {
                if (_TellerOrderRccItemListDic == null)
                {
                    return null;
                }
                // Example: acct "ACC", acctName "PF" and symbol "SYM" give the key "ACC_PF_SYM".
                var key = $"{acct}_{acctName}_{symbol}";
                if (_TellerOrderRccItemListDic.ContainsKey(key))
                {
                    return _TellerOrderRccItemListDic[key];
                }
                return null;
            }
        }

        /// <summary>
        /// Taken under _SyncItems so ReLoadTradeSvcRccItems cannot clear or refill the list while
        /// ObjectExtensions.Copy walks it; callers get what Copy returns rather than the field.
        /// </summary>
        public List<OrderTradeSvcControlParamRspItem> GetTradeSvcRccItems()
        {
            lock (_SyncItems)
            {
                return WCATSWPF.Helper.ObjectExtensions.Copy<List<OrderTradeSvcControlParamRspItem>>(_TellerOrderRccItems);
            }
        }

        /// <summary>
        /// Rows that passed the join in ReLoadTradeSvcRccItems, in query order; unlike the
        /// dictionary it keeps rows with duplicate keys, so GetTradeSvcRccItems hands out every
        /// one.
        /// </summary>
        private List<OrderTradeSvcControlParamRspItem> _TellerOrderRccItems = new List<OrderTradeSvcControlParamRspItem>();
        /// <summary>
        /// The same rows keyed by "acct_acctname_symbol" for the check methods; when two rows share
        /// a key, the later one in the query reply wins here.
        /// </summary>
        private Dictionary<string, OrderTradeSvcControlParamRspItem> _TellerOrderRccItemListDic { get; set; } = new Dictionary<string, OrderTradeSvcControlParamRspItem>();
        /// <summary>
        /// Both collections are read and rebuilt only while holding this object, so a check never
        /// sees a half-cleared or half-filled cache.
        /// </summary>
        private object _SyncItems = new object();
        /// <summary>
        /// The two queries are awaited outside the lock, so checks keep answering from the old
        /// cache during the wait. If either reply has a nonzero nRetCode the method returns before
        /// touching the cache, which leaves the last good rows in place. Only the clear-and-refill
        /// runs under the lock.
        /// </summary>
        public async Task ReLoadTradeSvcRccItems()
        {
            var tradeSvcRet = await QueryTradeSvcControlParam();
            if (tradeSvcRet.nRetCode != 0)
            {
                return;
            }

            var whiteListRet = await CATSAwaitAdapter.QueryWhiteList(ListFor);
            if (whiteListRet.nRetCode != 0)
            {
                return;
            }
            // Must run before the join, because the join compares acct with SubAcct and acctname
            // with SubAcctName, and those fields hold the split parts only after this call.
            // Example: "ACC|PF" becomes account "ACC" and name "PF" on both sides.
            ParseAcctName(tradeSvcRet.retVal, whiteListRet.retVal);
            lock (_SyncItems)
            {
                // The cache is cleared before the emptiness tests, so a successful but empty
                // parameter reply or white list leaves no rows, and every later lookup fails with
                // InnerError.
                _TellerOrderRccItems.Clear();
                _TellerOrderRccItemListDic.Clear();
                if (tradeSvcRet.retVal != null && tradeSvcRet.retVal.Count > 0)
                {
                    if (whiteListRet.retVal != null && whiteListRet.retVal.Count > 0)
                    {
                        foreach (OrderTradeSvcControlParamRspItem item in tradeSvcRet.retVal)
                        {
                            // A parameter row is cached only when a white item has the same
                            // account, account name and symbol; rows with no such item are
                            // dropped, and when several items match, the first in white-list order
                            // is used.
                            var whiteItem = whiteListRet.retVal.FirstOrDefault(x => x.SubAcct == item.acct && x.SubAcctName == item.acctname && x.Symbol == item.symbol);
                            if (whiteItem != null)
                            {
                                // The row's own tradeside list is replaced by the white item's
                                // ForbiddenTradeSides. This list is what CheckTradeSvcRcc,
                                // CheckAlgoQty and CheckItemValid search for the requested side,
                                // and ToList gives the row a list of its own.
                                item.tradeside = whiteItem.ForbiddenTradeSides.ToList();
                                _TellerOrderRccItems.Add(item);

                                var key = $"{item.acct}_{item.acctname}_{item.symbol}";
                                // Assigning through the indexer instead of Add lets a duplicate
                                // key overwrite the earlier row instead of throwing and aborting
                                // the rebuild.
                                _TellerOrderRccItemListDic[key] = item;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the callback-based query in an awaitable task: the callback completes a
        /// TaskCompletionSource with the reply passed through TranslateRetVal using an identity
        /// selector. Only the logged-in CATS account is sent, and the other three filters are empty
        /// strings. A CATSBizException thrown synchronously by the call completes the task with an
        /// error result instead of faulting it; any other exception type propagates to the caller.
        /// </summary>
        public static Task<CRetVal<List<OrderTradeSvcControlParamRspItem>>> QueryTradeSvcControlParam()
        {
            string subAccount = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
            var tcs = new TaskCompletionSource<CRetVal<List<OrderTradeSvcControlParamRspItem>>>();
            try
            {
                CATSBizManager.GetInstance().GetCatsInnerManager().QueryTradeSvcControlParam(
                    subAccount, string.Empty, string.Empty, string.Empty, ret =>
                    {
                        // TrySetResult rather than SetResult, so a second invocation of the
                        // callback, or the catch path after a callback, does not throw on a task
                        // that is already complete.
                        tcs.TrySetResult(CATSUtilityAdapter.TranslateRetVal<List<OrderTradeSvcControlParamRspItem>, List<OrderTradeSvcControlParamRspItem>>(ret, x => x));
                    });
            }
            catch (CATSBizException ex)
            {
                // nRetCode -1 makes ReLoadTradeSvcRccItems return early, just as it does on a
                // server-side error code.
                var error = new CRetVal<List<OrderTradeSvcControlParamRspItem>>() { nRetCode = -1, sErrorMsg = ex.ToString() };
                WHelper.AppendEventLog(LogLevel.Error, $"Biz QueryTradeSvcControlParam {error.sErrorMsg}");
                tcs.TrySetResult(error);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Rewrites rows from both replies in place. A field holding exactly one "|" is split into
        /// account and name; values with no "|" or with several keep their original account and
        /// name fields. StringSplitOptions.None keeps empty parts, so "ACC|" becomes account "ACC"
        /// with an empty name. "ACC|PF|X" has three parts and is left unchanged.
        /// </summary>
        private void ParseAcctName(List<OrderTradeSvcControlParamRspItem> tradeSvcItems, List<WhiteItem> whiteItems)
        {
            tradeSvcItems.ForEach(x => {
                if (x.acct.Contains("|"))
                {
                    string[] strArray = x.acct.Split(new char[] { '|' }, StringSplitOptions.None);
                    if (strArray != null && strArray.Length == 2)
                    {
                        x.acct = strArray[0];
                        x.acctname = strArray[1];
                    }
                }
            });

            whiteItems.ForEach(x => {
                if (x.SubAcct.Contains("|"))
                {
                    string[] strArray = x.SubAcct.Split(new char[] { '|' }, StringSplitOptions.None);
                    if (strArray != null && strArray.Length == 2)
                    {
                        x.SubAcct = strArray[0];
                        x.SubAcctName = strArray[1];
                    }
                }
            });
        }

        /// <summary>
        /// Runs the rules in a fixed order and returns the code of the first one that fails, or
        /// Success (0) when all pass. The order is: row lookup, trade side, date window, time
        /// window, limit price, single-order quantity, total quantity, total amount, then the
        /// limit-up and limit-down options. Both null input and a missing row give InnerError.
        /// Because the first failure wins, reordering the blocks changes which message the user
        /// sees when several rules fail at once.
        /// </summary>
        public int CheckTradeSvcRcc(TradeSvcCheckItem checkItem)
        {
            if (checkItem == null)
                return (int)WhiteListCheckResult.InnerError;

            var item = GetTellerOrderRccItem(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol);
            if (item == null)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] not in the tradeSvcRcc list");
                return (int)WhiteListCheckResult.InnerError;
            }
            // The side passes only if it appears, by exact string equality, in the row's tradeside
            // list, which the reload filled from ForbiddenTradeSides; a null list also fails.
            var tradeSideItem = item.tradeside?.FirstOrDefault(x => x == checkItem.tradeSide);
            if (tradeSideItem == null)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] tradeSide({checkItem.tradeSide}) is forbidden in tradeSvcRcc list");
                return (int)WhiteListCheckResult.TradeSideIsForbidden;
            }

            // The start-date rule applies only when ToInt(-1) yields a positive number for
            // beginday. The value is then parsed as yyyyMMdd, and a number that is not a real date
            // throws into the catch below, which blocks the order.
            if (item.beginday.ToInt(-1) > 0)
            {
                try
                {
                    DateTime beginDate = DateTime.ParseExact(item.beginday, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    // Manual orders, and algo orders without their own start date, compare today's
                    // date with the start date. An algo order that carries algoBeginDate is judged
                    // by that date instead, so it passes when it is scheduled to begin on or after
                    // the start day even if today is earlier.
                    if (!checkItem.isAlgo || checkItem.algoBeginDate.IsNullOrEmptyOrWhiteSpace())
                    {
                        if (DateTime.Compare(DateTime.Now.Date, beginDate) < 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] beginDay({beginDate}) not earlier than beginDay");
                            return (int)WhiteListCheckResult.ForbidTradeInThisDate;
                        }
                    }
                    else if (!checkItem.algoBeginDate.IsNullOrEmptyOrWhiteSpace())
                    {
                        DateTime algoBeginDate = DateTime.ParseExact(checkItem.algoBeginDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        if (DateTime.Compare(algoBeginDate, beginDate) < 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] algoBeginDay({beginDate}) not earlier than beginDay");
                            return (int)WhiteListCheckResult.ForbidTradeInThisDate;
                        }
                    }
                }
                catch
                {
                    // Any parse failure here, whether of the row's date or of algoBeginDate, is
                    // reported as a date violation rather than as InnerError.
                    return (int)WhiteListCheckResult.ForbidTradeInThisDate;
                }
            }
            // Mirrors the start-date rule. Today, or the algo's own end date when given, must not
            // fall after the row's end date; the end day itself passes because only a positive
            // comparison fails.
            if (item.endday.ToInt(-1) > 0)
            {
                try
                {
                    DateTime endDate = DateTime.ParseExact(item.endday, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    if (!checkItem.isAlgo || checkItem.algoEndDate.IsNullOrEmptyOrWhiteSpace())
                    {
                        if (DateTime.Compare(DateTime.Now.Date, endDate) > 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] endDay({endDate}) not later than endday");
                            return (int)WhiteListCheckResult.ForbidTradeAfterEndDate;
                        }
                    }
                    else if (!checkItem.algoEndDate.IsNullOrEmptyOrWhiteSpace())
                    {
                        DateTime algoEndDat = DateTime.ParseExact(checkItem.algoEndDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                        if (DateTime.Compare(algoEndDat, endDate) > 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] algoEndDay({endDate}) not later than endday");
                            return (int)WhiteListCheckResult.ForbidTradeAfterEndDate;
                        }
                    }
                }
                catch
                {
                    // A malformed end date in the row or in algoEndDate rejects the order with
                    // this code.
                    return (int)WhiteListCheckResult.ForbidTradeAfterEndDate;
                }
            }
            // Row times are converted with ToDateTime. Manual orders compare the full current
            // DateTime.Now against them. Unlike the date rule, an algo order without algoBeginTime
            // skips this check instead of falling back to the clock.
            if (item.begintime.ToInt(-1) > 0)
            {
                try
                {
                    DateTime beginTime = item.begintime.ToDateTime();
                    if (!checkItem.isAlgo)
                    {
                        if (DateTime.Compare(DateTime.Now, beginTime) < 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $") not early than beginDay{checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] beginTime({beginTime}) not earlier than begintime");
                            return (int)WhiteListCheckResult.ForbidTradeInThisTime;
                        }
                    }
                    else if (!checkItem.algoBeginTime.IsNullOrEmptyOrWhiteSpace())
                    {
                        DateTime algoBeginTime = checkItem.algoBeginTime.ToDateTime();
                        if (DateTime.Compare(algoBeginTime, beginTime) < 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] algoBeginTime({algoBeginTime}) not earlier than begintime");
                            return (int)WhiteListCheckResult.ForbidTradeInThisTime;
                        }
                    }
                }
                catch
                {
                    return (int)WhiteListCheckResult.ForbidTradeInThisTime;
                }
            }
            // Manual orders fail once the current time is past the end time. Algo orders fail when
            // their algoEndTime is later than it, and skip the check when they carry no end time.
            if (item.endtime.ToInt(-1) > 0)
            {
                try
                {
                    DateTime endTime = item.endtime.ToDateTime();
                    if (!checkItem.isAlgo)
                    {
                        if (DateTime.Compare(DateTime.Now, endTime) > 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] beginTime({endTime}) not later than begintime");
                            return (int)WhiteListCheckResult.ForbidTradeAfterEndTime;
                        }
                    }
                    else if (!checkItem.algoEndTime.IsNullOrEmptyOrWhiteSpace())
                    {
                        DateTime algoEndTime = checkItem.algoEndTime.ToDateTime();
                        if (DateTime.Compare(algoEndTime, endTime) > 0)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] algoEndTime({algoEndTime}) not later than begintime");
                            return (int)WhiteListCheckResult.ForbidTradeAfterEndTime;
                        }
                    }
                }
                catch
                {
                    return (int)WhiteListCheckResult.ForbidTradeAfterEndTime;
                }
            }
            if (!checkItem.limitPrice.IsNullOrEmptyOrWhiteSpace())
            {
                double limitPrice = checkItem.limitPrice.ToDouble(-1);
                if (WHelper.IsBuyTradeSide(checkItem.tradeSide))
                {
                    if (item.buylimitprice > 0 && limitPrice > item.buylimitprice)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] buylimitprice({limitPrice}) not in the tradeSvcRcc list");
                        return (int)WhiteListCheckResult.BuyLimitPriceInvalid;
                    }
                }
                else
                {
                    if (item.selllimitprice > 0 && limitPrice < item.selllimitprice)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {checkItem.symbol}[{checkItem.acctType}_{checkItem.acct}_{checkItem.acctName}] selllimitprice({limitPrice}) not in the tradeSvcRcc list");
                        return (int)WhiteListCheckResult.SellLimitPriceInvalid;
                    }
                }
            }
            // Algo orders skip the per-order cap; they are bounded only by the total quantity and
            // amount rules that follow. Example: with orderQtyLimit 5000, a manual order of 5001
            // fails and 5000 passes.
            if (!checkItem.isAlgo)
            {
                // 单笔下单不能超过单笔委托最高数量
                if (item.orderQtyLimit > 0)
                {
                    if (checkItem.orderQty > item.orderQtyLimit)
                    {
                        return (int)WhiteListCheckResult.ExceedOneOrderLimitQty;
                    }
                }
            }

            // An algo update goes through CheckAlgoUpdateTargetQty, which leaves the instance
            // being updated out of the sum so its old target is not counted against its new one.
            // New orders go to CheckMaxBuyCount or CheckMaxSellCount. Those also receive the row's
            // amount limit and test it when it is positive.
            if (item.totalOrderQtyLimit > 0)
            {
                if (checkItem.isAlgoUpdate)
                {
                    if (!CheckAlgoUpdateTargetQty(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol, checkItem.tradeSide, checkItem.instanceId, checkItem.orderQty, item.totalOrderQtyLimit))
                    {
                        return (int)WhiteListCheckResult.ExceedOrderTotalQtyLimit;
                    }
                }
                else
                {
                    if (WHelper.IsBuyTradeSide(checkItem.tradeSide))
                    {
                        if (!CheckMaxBuyCount(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol, item.totalOrderQtyLimit, checkItem.orderQty, item.totalOrderAmtLimit))
                        {
                            return (int)WhiteListCheckResult.ExceedOrderTotalQtyLimit;
                        }
                    }
                    else
                    {
                        if (!CheckMaxSellCount(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol, item.totalOrderQtyLimit, checkItem.orderQty, item.totalOrderAmtLimit))
                        {
                            return (int)WhiteListCheckResult.ExceedOrderTotalQtyLimit;
                        }
                    }
                }
            }

            // Order value is estimated from the last traded price, not the limit price, as
            // quantity × last price × multiplier. Example: 1000 × 12.5 × 10 gives 125000. A zero
            // last price gives a zero amount, which passes any remaining room of zero or more.
            if (item.totalOrderAmtLimit > 0)
            {
                double lasePrice = WHelper.GetCommodityLastPrice(checkItem.symbol);
                double multiplier = CATSBizBase.GetCommodityMultiplier(checkItem.symbol); 
                double targetAmt = checkItem.orderQty * lasePrice * multiplier;

                if (checkItem.isAlgoUpdate)
                {
                    if (!CheckAlgoUpdateTargetAmt(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol, checkItem.tradeSide, checkItem.instanceId, targetAmt, item.totalOrderAmtLimit))
                    {
                        return (int)WhiteListCheckResult.ExceedMaxOrderAmtLimit;
                    }
                }
                else
                {
                    if (WHelper.IsBuyTradeSide(checkItem.tradeSide))
                    {
                        if (!CheckMaxBuyAmount(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol, item.totalOrderAmtLimit, targetAmt, item.totalOrderQtyLimit))
                        {
                            return (int)WhiteListCheckResult.ExceedMaxOrderAmtLimit;
                        }
                    }
                    else
                    {
                        if (!CheckMaxSellAmount(checkItem.acctType, checkItem.acct, checkItem.acctName, checkItem.symbol, item.totalOrderAmtLimit, targetAmt, item.totalOrderQtyLimit))
                        {
                            return (int)WhiteListCheckResult.ExceedMaxOrderAmtLimit;
                        }
                    }
                }
            }

            // Algo orders must carry the same limit-up and limit-down flags as the row; the second
            // flag is compared only when the caller supplies it. Manual orders are instead tested
            // directly against the day's limit prices from market data.
            if (checkItem.isAlgo)
            {
                if (item.isdownorupstopstocknottrade != checkItem.isDownOrUpStopStockNotTrade)
                {
                    return (int)WhiteListCheckResult.DownOrUpOptionInvalid;
                }

                if (checkItem.isDownStopNotSellOrUpStopNotBuy != null)
                {
                    if (item.isdownstopnotsellorupstopnotbuy != (bool)checkItem.isDownStopNotSellOrUpStopNotBuy)
                    {
                        return (int)WhiteListCheckResult.DownOrUpOption2Invalid;
                    }
                }
            }
            else
            {
                // With this flag set, a buy at or below the down price returns 15 and a sell at or
                // above the up price returns 16. Example: with a down price of 9.00, a buy at 9.00
                // is rejected and one at 9.01 passes. When GetCommodity returns null, the step is
                // skipped and the order passes it.
                if (item.isdownorupstopstocknottrade)
                {
                    double limitPrice = checkItem.limitPrice.ToDouble(-1);
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(checkItem.symbol);
                    if (commodity != null)
                    {
                        if (WHelper.IsBuyTradeSide(checkItem.tradeSide))
                        {
                            if (limitPrice <= commodity.m_dblDownPrice)
                            {
                                return (int)WhiteListCheckResult.ExceedBuyDownPriceLimit;
                            }
                        }
                        else
                        {
                            if (limitPrice >= commodity.m_dblUpPrice)
                            {
                                return (int)WhiteListCheckResult.ExceedSellUpPriceLimit;
                            }
                        }
                    }
                }

                // This flag reverses the pairing of side and limit: a buy at or above the up price
                // returns 18 and a sell at or below the down price returns 17. A missing commodity
                // again skips the step.
                if (item.isdownstopnotsellorupstopnotbuy)
                {
                    double limitPrice = checkItem.limitPrice.ToDouble(-1);
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(checkItem.symbol);
                    if (commodity != null)
                    {
                        if (WHelper.IsBuyTradeSide(checkItem.tradeSide))
                        {
                            if (limitPrice >= commodity.m_dblUpPrice)
                            {
                                return (int)WhiteListCheckResult.ExceedBuyUpPriceLimit;
                            }
                        }
                        else
                        {
                            if (limitPrice <= commodity.m_dblDownPrice)
                            {
                                return (int)WhiteListCheckResult.ExceedSellDownPriceLimit;
                            }
                        }
                    }
                }
            }

            return (int)WhiteListCheckResult.Success;
        }

        /// <summary>
        /// Runs a subset of CheckTradeSvcRcc for algo quantities: row lookup, trade side, and the
        /// total quantity and amount rules with the same helpers. It has no date, time, price or
        /// flag checks and no update path, so every existing algo instance on that side, including
        /// one being edited, counts against the limits.
        /// </summary>
        public int CheckAlgoQty(string acctType, string acct, string acctName, string symbol, string tradeSide, double orderQty)
        {
            var item = GetTellerOrderRccItem(acctType, acct, acctName, symbol);
            if (item == null)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {symbol}[{acctType}_{acct}_{acctName}] not in the tradeSvcRcc list");
                return (int)WhiteListCheckResult.InnerError;
            }
            var tradeSideItem = item.tradeside?.FirstOrDefault(x => x == tradeSide);
            if (tradeSideItem == null)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {symbol}[{acctType}_{acct}_{acctName}] tradeSide({tradeSide}) is forbidden in tradeSvcRcc list");
                return (int)WhiteListCheckResult.TradeSideIsForbidden;
            }

            if (item.totalOrderQtyLimit > 0)
            {
                if (WHelper.IsBuyTradeSide(tradeSide))
                {
                    if (!CheckMaxBuyCount(acctType, acct, acctName, symbol, item.totalOrderQtyLimit, orderQty, item.totalOrderAmtLimit))
                    {
                        return (int)WhiteListCheckResult.ExceedOrderTotalQtyLimit;
                    }
                }
                else
                {
                    if (!CheckMaxSellCount(acctType, acct, acctName, symbol, item.totalOrderQtyLimit, orderQty, item.totalOrderAmtLimit))
                    {
                        return (int)WhiteListCheckResult.ExceedOrderTotalQtyLimit;
                    }
                }
            }

            if (item.totalOrderAmtLimit > 0)
            {
                double lasePrice = WHelper.GetCommodityLastPrice(symbol);
                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                double targetAmt = orderQty * lasePrice * multiplier;

                if (WHelper.IsBuyTradeSide(tradeSide))
                {
                    if (!CheckMaxBuyAmount(acctType, acct, acctName, symbol, item.totalOrderAmtLimit, targetAmt, item.totalOrderQtyLimit))
                    {
                        return (int)WhiteListCheckResult.ExceedMaxOrderAmtLimit;
                    }
                }
                else
                {
                    if (!CheckMaxSellAmount(acctType, acct, acctName, symbol, item.totalOrderAmtLimit, targetAmt, item.totalOrderQtyLimit))
                    {
                        return (int)WhiteListCheckResult.ExceedMaxOrderAmtLimit;
                    }
                }
            }
            return (int)WhiteListCheckResult.Success;
        }

        /// <summary>
        /// Checks only that the row exists and, when a side is given, that the side is in its list.
        /// The empty default skips the side test. Unlike the other checks, a rejected side is
        /// returned here without a log entry.
        /// </summary>
        public int CheckItemValid(string acctType, string acct, string acctName, string symbol, string tradeSide = "")
        {
            var item = GetTellerOrderRccItem(acctType, acct, acctName, symbol);
            if (item == null)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckTradeSvcRcc: {symbol}[{acctType}_{acct}_{acctName}] not in the tradeSvcRcc list");
                return (int)WhiteListCheckResult.InnerError;
            }
            if (!tradeSide.IsNullOrEmptyOrWhiteSpace())
            {
                var tradeSideItem = item.tradeside?.FirstOrDefault(x => x == tradeSide);
                if (tradeSideItem == null)
                {
                    return (int)WhiteListCheckResult.TradeSideIsForbidden;
                }
            }
            return (int)WhiteListCheckResult.Success;
        }

        /// <summary>
        /// The quantity room is maxBuyQty minus manual buy orders (pending ones at full quantity,
        /// others at filled quantity) minus GetAlgoTargetQty over buy-side algo instances. Example:
        /// limit 10000, manual 3000 and algo 4000 leave 3000, so a target of 3000 passes and 3001
        /// fails. When maxBuyAmt is positive, the estimated amount must also fit the amount room.
        /// </summary>
        public bool CheckMaxBuyCount(string acctType, string acct, string acctName, string symbol, int maxBuyQty, double targetQty, double maxBuyAmt)
        {
            int algoSellPendingAndFilledQty = 0, manualSellPendingAndFilledQty = 0;
            double algoSellPendingAndFilledAmt = 0, manualSellPendingAndFilledAmt = 0;
            GetSellPendingAndFilledCount(acctType, acct, acctName, symbol, true, out algoSellPendingAndFilledQty, out manualSellPendingAndFilledQty);
            var algoTargetQty = GetAlgoTargetQty(acctType, acct, acctName, symbol, true);//算法单所有委托单的下单数量+所有终止单的成交数量估算值

            if (targetQty > (maxBuyQty - manualSellPendingAndFilledQty - algoTargetQty))
            {
                return false;
            }

            if (maxBuyAmt > 0)
            {
                // The amount branch subtracts both the manual and the algo order-update amounts,
                // whereas the quantity branch above subtracts algo instance targets instead.
                GetSellPendingAndFilledAmount(acctType, acct, acctName, symbol, true, out algoSellPendingAndFilledAmt, out manualSellPendingAndFilledAmt);
                double lasePrice = WHelper.GetCommodityLastPrice(symbol);
                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                double targetAmt = targetQty * lasePrice * multiplier;
                if (targetAmt > (maxBuyAmt - manualSellPendingAndFilledAmt - algoSellPendingAndFilledAmt))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same two-step test as CheckMaxBuyCount, with isBuy false, so only non-buy orders and
        /// instances fill up the sell limits.
        /// </summary>
        public bool CheckMaxSellCount(string acctType, string acct, string acctName, string symbol, int maxSellQty, double targetQty, double maxSellAmt)
        {
            int algoSellPendingAndFilledQty = 0, manualSellPendingAndFilledQty = 0;
            double algoSellPendingAndFilledAmt = 0, manualSellPendingAndFilledAmt = 0;
            GetSellPendingAndFilledCount(acctType, acct, acctName, symbol, false, out algoSellPendingAndFilledQty, out manualSellPendingAndFilledQty);
            var algoTargetQty = GetAlgoTargetQty(acctType, acct, acctName, symbol, false);
            if (targetQty > (maxSellQty - manualSellPendingAndFilledQty - algoTargetQty))
            {
                return false;
            }
            if (maxSellAmt > 0)
            {
                GetSellPendingAndFilledAmount(acctType, acct, acctName, symbol, false, out algoSellPendingAndFilledAmt, out manualSellPendingAndFilledAmt);
                double lasePrice = WHelper.GetCommodityLastPrice(symbol);
                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                double targetAmt = targetQty * lasePrice * multiplier;
                if (targetAmt > (maxSellAmt - manualSellPendingAndFilledAmt - algoSellPendingAndFilledAmt))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tests the amount first: the room is maxBuyAmt minus the manual buy amount minus
        /// GetAlgoTargetAmt. If a quantity limit is set and both last price and multiplier are
        /// positive, it converts targetAmt back to units and tests the quantity room the same way
        /// CheckMaxBuyCount does. Example: 125000 / 12.5 / 10 gives 1000 units. Without a positive
        /// price or multiplier, the quantity part is skipped.
        /// </summary>
        public bool CheckMaxBuyAmount(string acctType, string acct, string acctName, string symbol, double maxBuyAmt, double targetAmt, int maxBuyQty)
        {
            int algoSellPendingAndFilledQty = 0, manualSellPendingAndFilledQty = 0;
            double algoSellPendingAndFilledAmt = 0, manualSellPendingAndFilledAmt = 0;
            GetSellPendingAndFilledAmount(acctType, acct, acctName, symbol, true, out algoSellPendingAndFilledAmt, out manualSellPendingAndFilledAmt);
            var algoTargetAmt = GetAlgoTargetAmt(acctType, acct, acctName, symbol, true);
            if (targetAmt > (maxBuyAmt - manualSellPendingAndFilledAmt - algoTargetAmt))
            {
                return false;
            }
            if (maxBuyQty > 0)
            {
                double lasePrice = WHelper.GetCommodityLastPrice(symbol);
                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                if (lasePrice > 0 && multiplier > 0)
                {
                    GetSellPendingAndFilledCount(acctType, acct, acctName, symbol, true, out algoSellPendingAndFilledQty, out manualSellPendingAndFilledQty);
                    var algoTargetQty = GetAlgoTargetQty(acctType, acct, acctName, symbol, true);
                    if ((targetAmt / lasePrice / multiplier) > (maxBuyQty - manualSellPendingAndFilledQty - algoTargetQty))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sell-side mirror of CheckMaxBuyAmount, using non-buy orders and instances for both the
        /// amount and the converted quantity tests.
        /// </summary>
        public bool CheckMaxSellAmount(string acctType, string acct, string acctName, string symbol, double maxSellAmt, double targetAmt, int maxSellQty)
        {
            int algoSellPendingAndFilledQty = 0, manualSellPendingAndFilledQty = 0;
            double algoSellPendingAndFilledAmt = 0, manualSellPendingAndFilledAmt = 0;
            GetSellPendingAndFilledAmount(acctType, acct, acctName, symbol, false, out algoSellPendingAndFilledAmt, out manualSellPendingAndFilledAmt);
            var algoTargetAmt = GetAlgoTargetAmt(acctType, acct, acctName, symbol, false);
            if (targetAmt > (maxSellAmt - manualSellPendingAndFilledAmt - algoTargetAmt))
            {
                return false;
            }
            if (maxSellQty > 0)
            {
                double lasePrice = WHelper.GetCommodityLastPrice(symbol);
                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                if (lasePrice > 0 && multiplier > 0)
                {
                    GetSellPendingAndFilledCount(acctType, acct, acctName, symbol, false, out algoSellPendingAndFilledQty, out manualSellPendingAndFilledQty);
                    var algoTargetQty = GetAlgoTargetQty(acctType, acct, acctName, symbol, false);
                    if ((targetAmt / lasePrice / multiplier) > (maxSellQty - manualSellPendingAndFilledQty - algoTargetQty))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sums quantity on one side of the symbol for the account, split into algo and manual
        /// orders by IsAlgoOrder on CorrType. acctName is compared with PortfolioId. An order
        /// counts when it is pending or has any fill; a pending order adds its full OrderQty, and
        /// any other adds FilledQty. Example: a pending order of 500 with 200 filled adds 500, and
        /// a non-pending one with 200 filled adds 200. If SubOrders returns null, both outputs stay
        /// zero.
        /// </summary>
        public void GetSellPendingAndFilledCount(string acctType, string acct, string acctName, string symbol, bool isBuy, out int algoQty, out int manualQty)
        {
            algoQty = 0;
            manualQty = 0;
            var orders = CATSOrderUpdateExAdapter.Singleton.SubOrders()?.ToList().Where(x =>
                x.AcctType == acctType &&
                x.Acct == acct &&
                x.PortfolioId == acctName &&
                x.Symbol == symbol && (isBuy ? x.TradeSide.IsBuyTradeSide() : !x.TradeSide.IsBuyTradeSide()) &&
                (x.FilledQty > 0 || x.Status == OrderUpdateStatus.Pending));
            var orderList = orders?.ToList();
            if (orderList != null && orderList.Count() > 0)
            {
                var algoOrders = orderList.Where(x => WHelper.IsAlgoOrder(x.CorrType));
                var manualOrders = orderList.Where(x => !WHelper.IsAlgoOrder(x.CorrType));
                foreach (OrderUpdateViewModel order in algoOrders)
                {
                    if (order.Status == OrderUpdateStatus.Pending)
                    {
                        algoQty += order.OrderQty;
                    }
                    else
                    {
                        algoQty += order.FilledQty;
                    }
                }
                foreach (OrderUpdateViewModel order in manualOrders)
                {
                    if (order.Status == OrderUpdateStatus.Pending)
                    {
                        manualQty += order.OrderQty;
                    }
                    else
                    {
                        manualQty += order.FilledQty;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same filter as the count method but sums value. A pending order adds OrderQty ×
        /// OrderPrice and any other adds FilledQty × AvgPrice. Example: pending 500 at 10 adds
        /// 5000, and a non-pending order with 200 filled at an average of 9.8 adds 1960.
        /// </summary>
        public void GetSellPendingAndFilledAmount(string acctType, string acct, string acctName, string symbol, bool isBuy, out double algoAmt, out double manualAmt)
        {
            algoAmt = 0;
            manualAmt = 0;
            var orders = CATSOrderUpdateExAdapter.Singleton.SubOrders()?.ToList().Where(x =>
                 x.AcctType == acctType &&
                 x.Acct == acct &&
                 x.PortfolioId == acctName &&
                 x.Symbol == symbol && (isBuy ? x.TradeSide.IsBuyTradeSide() : !x.TradeSide.IsBuyTradeSide()) &&
                 (x.FilledQty > 0 || x.Status == OrderUpdateStatus.Pending));

            var orderList = orders?.ToList();
            if (orderList != null && orderList.Count() > 0)
            {
                var algoOrders = orderList.Where(x => WHelper.IsAlgoOrder(x.CorrType));
                var manualOrders = orderList.Where(x => !WHelper.IsAlgoOrder(x.CorrType));
                foreach (OrderUpdateViewModel order in algoOrders)
                {
                    if (order.Status == OrderUpdateStatus.Pending)
                    {
                        algoAmt += order.OrderQty * order.OrderPrice;
                    }
                    else
                    {
                        algoAmt += order.FilledQty * order.AvgPrice;
                    }
                }
                foreach (OrderUpdateViewModel order in manualOrders)
                {
                    if (order.Status == OrderUpdateStatus.Pending)
                    {
                        manualAmt += order.OrderQty * order.OrderPrice;
                    }
                    else
                    {
                        manualAmt += order.FilledQty * order.AvgPrice;
                    }
                }
            }
        }

        /// <summary>
        /// Used when an existing algo instance is changed. Other instances with the identical
        /// TradeSide string add MergeFilledQty if stopped; otherwise they add TargetQty, or
        /// TargetAmt converted at last price and multiplier and truncated. Manual order quantity is
        /// then subtracted as well. If instanceId is not among the matching instances, the method
        /// returns true without checking. Unlike GetAlgoTargetQty, matching is by exact side
        /// string, not by buy or sell class.
        /// </summary>
        public bool CheckAlgoUpdateTargetQty(string acctType, string acct, string acctName, string symbol, string tradeSide, string instanceId, double targetQty, int maxQty)
        {
            var algoItems = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog).Select(x => x as AlgoInstanceViewModel).Where(x => x.AccountType == acctType && x.Account == acct && x.SourceID == acctName && x.SymbolFull == symbol && x.TradeSide == tradeSide).ToList();
            var target = algoItems.FirstOrDefault(x => x.InstanceID == instanceId);
            long algoTargetQty = 0;//算法单所有委托单的下单数量+所有终止单的成交数量估算值
            int algoSellPendingAndFilledQty = 0, manualSellPendingAndFilledQty = 0;
            GetSellPendingAndFilledCount(acctType, acct, acctName, symbol, tradeSide.IsBuyTradeSide(), out algoSellPendingAndFilledQty, out manualSellPendingAndFilledQty);
            if (target != null)
            {
                foreach (AlgoInstanceViewModel model in algoItems)
                {
                    if (model.InstanceID != target.InstanceID)
                    {
                        if (model.Status == StrategyStatus.Stopped)
                        {
                            algoTargetQty += model.MergeFilledQty;
                        }
                        else
                        {
                            if (model.TargetQty > 0)
                            {
                                algoTargetQty += model.TargetQty;
                            }
                            else
                            {
                                double lastPrice = WHelper.GetCommodityLastPrice(model.SymbolFull);
                                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                                // An amount-only instance adds nothing while the last price is
                                // zero or negative.
                                if (lastPrice != 0 && lastPrice > 0)
                                {
                                    algoTargetQty += (long)(model.TargetAmt / lastPrice / multiplier);
                                }
                            }
                        }
                    }
                }

                // Equality passes. Example: maxQty 10000, other instances 4000 and manual 3000
                // leave 3000, so a new target of 3000 is allowed and 3000.5 is not.
                return (maxQty - algoTargetQty - manualSellPendingAndFilledQty) >= targetQty;
            }

            return true;
        }

        /// <summary>
        /// Amount counterpart of CheckAlgoUpdateTargetQty. Other stopped instances add
        /// MergeFillAmount, and running ones add TargetQty × last price × multiplier or their
        /// TargetAmt. The check passes when maxAmt minus those sums and the manual amount is at
        /// least targetAmt. An unknown instanceId again returns true.
        /// </summary>
        public bool CheckAlgoUpdateTargetAmt(string acctType, string acct, string acctName, string symbol, string tradeSide, string instanceId, double targetAmt, double maxAmt)
        {
            var algoItems = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog).Select(x => x as AlgoInstanceViewModel).Where(x => x.AccountType == acctType && x.Account == acct && x.SourceID == acctName && x.SymbolFull == symbol && x.TradeSide == tradeSide).ToList();
            var target = algoItems.FirstOrDefault(x => x.InstanceID == instanceId);
            double algoTargetAmt = 0;
            double algoSellPendingAndFilledAmt = 0, manualSellPendingAndFilledAmt = 0;
            GetSellPendingAndFilledAmount(acctType, acct, acctName, symbol, tradeSide.IsBuyTradeSide(), out algoSellPendingAndFilledAmt, out manualSellPendingAndFilledAmt);
            if (target != null)
            {
                foreach (AlgoInstanceViewModel model in algoItems)
                {
                    if (model.InstanceID != target.InstanceID)
                    {
                        if (model.Status == StrategyStatus.Stopped)
                        {
                            algoTargetAmt += model.MergeFillAmount;
                        }
                        else
                        {
                            if (model.TargetQty > 0)
                            {
                                double lastPrice = WHelper.GetCommodityLastPrice(model.SymbolFull);
                                double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                                algoTargetAmt += model.TargetQty * lastPrice * multiplier;
                            }
                            else
                            {
                                algoTargetAmt += model.TargetAmt;
                            }
                        }
                    }
                }

                return (maxAmt - algoTargetAmt - manualSellPendingAndFilledAmt) >= targetAmt;
            }

            return true;
        }

        /// <summary>
        /// Estimates algo quantity on one side from the strategy instances, not from their orders.
        /// A stopped instance adds MergeFilledQty. A running one adds TargetQty when positive,
        /// otherwise TargetAmt divided by the current last price and multiplier, truncated toward
        /// zero. Example: TargetAmt 50000 at last price 12.5 and multiplier 1 adds 4000, and
        /// nothing is added when the price is not positive.
        /// </summary>
        public long GetAlgoTargetQty(string acctType, string acct, string acctName, string symbol, bool isBuy)
        {
            long algoTargetQty = 0;//算法单所有委托单的下单数量+所有终止单的成交数量估算值
            var algoItems = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog).Select(x => x as AlgoInstanceViewModel).Where(x => x.AccountType == acctType && x.Account == acct && x.SourceID == acctName && x.SymbolFull == symbol && (isBuy ? x.TradeSide.IsBuyTradeSide() : !x.TradeSide.IsBuyTradeSide())).ToList();
            if (algoItems == null)
            {
                return 0;
            }
            double lastPrice = WHelper.GetCommodityLastPrice(symbol);
            double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
            foreach (AlgoInstanceViewModel model in algoItems)
            {
                if (model.Status == StrategyStatus.Stopped)
                {
                    algoTargetQty += model.MergeFilledQty;
                }
                else
                {
                    if (model.TargetQty > 0)
                    {
                        algoTargetQty += model.TargetQty;
                    }
                    else
                    {
                        if (lastPrice > 0 && multiplier > 0)
                        {
                            algoTargetQty += (long)(model.TargetAmt / lastPrice / multiplier);
                        }
                    }
                }
            }
            return algoTargetQty;
        }

        /// <summary>
        /// Amount counterpart of GetAlgoTargetQty. A running instance with a quantity target is
        /// valued at the current last price × multiplier, so it adds zero while no last price is
        /// available; amount targets and stopped fills are added as they are.
        /// </summary>
        public double GetAlgoTargetAmt(string acctType, string acct, string acctName, string symbol, bool isBuy)
        {
            double algoTargetAmt = 0;
            var algoItems = StrategyViewModelFactory.GetInstance().GetInstanceList(StrategyType.Alog).Select(x => x as AlgoInstanceViewModel).Where(x => x.AccountType == acctType && x.Account == acct && x.SourceID == acctName && x.SymbolFull == symbol && (isBuy ? x.TradeSide.IsBuyTradeSide() : !x.TradeSide.IsBuyTradeSide())).ToList();
            if (algoItems == null)
            {
                return 0;
            }
            double lastPrice = WHelper.GetCommodityLastPrice(symbol);
            double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
            foreach (AlgoInstanceViewModel model in algoItems)
            {
                if (model.Status == StrategyStatus.Stopped)
                {
                    algoTargetAmt += model.MergeFillAmount;
                }
                else
                {
                    if (model.TargetQty > 0)
                    {
                        algoTargetAmt += model.TargetQty * lastPrice * multiplier;
                    }
                    else
                    {
                        algoTargetAmt += model.TargetAmt;
                    }
                }
            }
            return algoTargetAmt;
        }

        /// <summary>
        /// Maps codes 1 to 19 to text that starts with the white-list-failed resource and a
        /// full-width comma; 0 and any unknown code give an empty string. Several codes append
        /// inline text instead of a second resource lookup, so that part does not go through
        /// ResourcesHelper.
        /// </summary>
        public string GetErrMsg(int errcode)
        {
            switch (errcode)
            {
                case 1:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_TheAccountOrTargetDoesNotExist");
                case 2:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_ThisTradingDirectionIsNotAllowedToPlaceAnOrder");
                case 3:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotBeLessThanTheStartDate");
                case 4:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotBeGreaterThanTheDueDate");
                case 5:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotBeLessThanTheStartTime");
                case 6:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotBeGreaterThanTheEndtime");
                case 7:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotBeHigherThanTheBuyLimitPrice");
                case 8:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotBeLowerThanTheSellLimitPrice");
                case 9:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_LimitPrice") + ResourcesHelper.GetResource("Res_CannotExceedThePriceLimit");
                case 10:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_CannotExceedThePriceLimit");
                case 11:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，“跌停不买，涨停不卖”选项与白名单不一致";
                case 12:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_ExceedingTheMaximumNumberOfConsignmentsForASingleTransaction");
                case 13:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，" + ResourcesHelper.GetResource("Res_ExceedingTheDailyTradingVolume");
                case 14:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，“跌停不卖，涨停不买”选项与白名单不一致";
                case 15:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，委托价格小于等于跌停价格，跌停不买";
                case 16:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，委托价格大于等于涨停价格，涨停不卖";
                case 17:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，委托价格小于等于跌停价格，跌停不卖";
                case 18:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，委托价格大于等于涨停价格，涨停不买";
                case 19:
                    return ResourcesHelper.GetResource("Res_WhitelistCheckFailed") + "，超过日交易总金额";
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Results of CheckTradeSvcRcc and CheckItemValid; GetErrMsg gives the text of each code.
    /// </summary>
    public enum WhiteListCheckResult
    {
        /// <summary>
        /// The check methods return these values cast to int, and GetErrMsg matches them as integer
        /// literals, so renumbering or inserting a member requires changing that switch as well.
        /// </summary>
        Success = 0,
        InnerError = 1,
        TradeSideIsForbidden = 2,
        ForbidTradeInThisDate = 3,
        ForbidTradeAfterEndDate = 4,
        ForbidTradeInThisTime = 5,
        ForbidTradeAfterEndTime = 6,
        BuyLimitPriceInvalid = 7,
        SellLimitPriceInvalid = 8,
        LimitPriceExceedPriceLimit = 9,
        ExceedPriceLimit = 10,
        DownOrUpOptionInvalid = 11,
        ExceedOneOrderLimitQty = 12,
        ExceedOrderTotalQtyLimit = 13,
        DownOrUpOption2Invalid = 14,
        ExceedBuyDownPriceLimit = 15,
        ExceedSellUpPriceLimit = 16,
        ExceedSellDownPriceLimit = 17,
        ExceedBuyUpPriceLimit = 18,
        ExceedMaxOrderAmtLimit = 19,
    }

    /// <summary>
    /// Status of an order update (OrderUpdateViewModel.Status) that the white-list counts read:
    /// an order accepted and still waiting in the market.
    /// </summary>
    public static class OrderUpdateStatus
    {
        /// <summary>
        /// The count and amount helpers value an order with this status at its full OrderQty and
        /// OrderPrice; orders with any other status count only through FilledQty and AvgPrice, and
        /// only when something has filled.
        /// </summary>
        public const int Pending = CATSBizBase.ORDER_STATUS_NEW;
    }
}

