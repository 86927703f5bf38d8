/*
 * Holds the white list and black list for one feature, named by ListFor. Each list is indexed into
 * a dictionary keyed by "type_acct" whose values are dictionaries keyed by symbol, and order
 * checks use that index. The Update methods must run before checks give real answers: with no
 * index, black checks return 0 and white checks return 1. Load and ResetUpload pass ListFor to
 * CATSAwaitAdapter. Load results do not update this object; the caller passes them to
 * UpdateWhiteList or UpdateBlackList.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Base
{
    public class BlackWhiteListMng : BindableBase
    {
        /// <summary>
        /// Feature keys passed to the constructor as ListFor; they select which stored lists are
        /// queried, deleted and uploaded.
        /// </summary>
        public static readonly string ManagerInstructionWhiteBlackListFor = "ForManagerInstruction";
        public static readonly string GYT0WhiteBlackListFor = "ForGYT0";
        public static readonly string GYT0PlusWhiteBlackListFor = "ForGYT0Plus";
        public static readonly string LLT0PlusWhiteBlackListFor = "ForLLT0Plus";
        public static readonly string TTradeWhiteBlackListFor = "ForTTradeStrategy";
        public static readonly string LHHJWhiteBlackListFor = "ForLHHJT0";
        public static readonly string TLT0WhiteBlackListFor = "ForTLT0";
        public static readonly string TLT0ZYWhiteBlackListFor = "ForTLT0ZY";
        public static readonly string HXT0WhiteBlackListFor = "ForHXT0";
        public static readonly string YLT0WhiteBlackListFor = "ForYLT0";
        public static readonly string ZCETFT0WhiteBlackListFor = "ForZCETFT0";
        public static readonly string ZCT0WhiteBlackListFor = "ForZCT0";
        public static readonly string KFT0WhiteBlackListFor = "ForKFT0";
        public static readonly string QNDT0WhiteBlackListFor = "ForQNDT0";
        public static readonly string XTT0WhiteBlackListFor = "ForXTT0";
        public static readonly string FTT0WhiteBlackListFor = "ForFTT0";
        public static readonly string HXSTableT0WhiteBlackListFor = "ForHXSTBLT0";
        public static readonly string KFPlusT0WhiteBlackListFor = "ForKFT0Plus";
        public static readonly string XHT0WhiteBlackListFor = "ForXHT0";
        public static readonly string JGT0WhiteBlackListFor = "ForJGT0";
        public static readonly string KFGYT0WhiteBlackListFor = "ForKFT0GY";
        public static readonly string KFGYPlusT0WhiteBlackListFor = "ForKFT0PlusGY";
        public static readonly string SYWT0WhiteBlackListFor = "ForSYWT0";

        /// <summary>
        /// A null constructor argument is stored as an empty string.
        /// </summary>
        public string ListFor { get; private set; } = string.Empty;
        private List<WhiteItem> _WhiteList;
        public List<WhiteItem> WhiteList
        {
            get => _WhiteList;
            private set
            {
                if (_WhiteList != value)
                {
                    _WhiteList = value;
                    OnPropertyChanged(nameof(WhiteList));
                }
            }
        }

        private List<BlackItem> _BlackList;
        public List<BlackItem> BlackList
        {
            get => _BlackList;
            private set
            {
                if (_BlackList != value)
                {
                    _BlackList = value;
                    OnPropertyChanged(nameof(BlackList));
                }
            }
        }

        /// <summary>
        /// The outer key is SubAcctType + "_" + SubAcct and the inner key is Symbol. An entry with
        /// empty type and account lands under "_".
        /// </summary>
        private Dictionary<string, Dictionary<string, WhiteItem>> WhiteListDic { get; set; }
        private Dictionary<string, Dictionary<string, BlackItem>> BlackListDic { get; set; }

        public BlackWhiteListMng(string listFor)
        {
            ListFor = listFor ?? string.Empty;
        }

        /// <summary>
        /// Looks up "type_acct" first and falls back to the "_" bucket only when that account has
        /// no bucket at all. For example, ("S","123","600000") checks "S_123", and if that key is
        /// absent it checks "_". An account bucket that exists but lacks the symbol returns null
        /// without trying "_".
        /// </summary>
        public WhiteItem GetWhiteItem(string acctType, string acct, string symbol)
        {
            if (WhiteListDic == null)
            {
                return null;
            }

            var key = acctType + "_" + acct;
            var dic = WhiteListDic.ContainsKey(key) ? WhiteListDic[key] : null;
            dic = dic ?? (WhiteListDic.ContainsKey("_") ? WhiteListDic["_"] : null);
            // Comparing with true makes a null bucket yield null instead of throwing.
            return dic?.ContainsKey(symbol) == true? dic[symbol] : null;
        }

        public BlackItem GetBlackItem(string acctType, string acct, string symbol)
        {
            if (BlackListDic == null)
            {
                return null;
            }

            var key = acctType + "_" + acct;
            var dic = BlackListDic.ContainsKey(key) ? BlackListDic[key] : null;
            dic = dic ?? (BlackListDic.ContainsKey("_") ? BlackListDic["_"] : null);
            return dic?.ContainsKey(symbol) == true ? dic[symbol] : null;
        }

        /// <summary>
        /// Later items with the same account and symbol overwrite earlier ones. A null list throws
        /// at foreach, so callers must pass a list.
        /// </summary>
        private Dictionary<string, Dictionary<string, WhiteItem>> BuildWhiteDic(List<WhiteItem> list)
        {
            var retDic = new Dictionary<string, Dictionary<string, WhiteItem>>();

            foreach (var item in list)
            {
                Dictionary<string, WhiteItem> dic = null;
                var key = item.SubAcctType + "_" + item.SubAcct;
                if (!retDic.TryGetValue(key, out dic))
                {
                    dic = new Dictionary<string, WhiteItem>();
                    retDic[key] = dic;
                }
                dic[item.Symbol] = item;
            }

            return retDic;
        }

        private Dictionary<string, Dictionary<string, BlackItem>> BuildBlackDic(List<BlackItem> list)
        {
            var retDic = new Dictionary<string, Dictionary<string, BlackItem>>();

            foreach (var item in list)
            {
                Dictionary<string, BlackItem> dic = null;
                var key = item.SubAcctType + "_" + item.SubAcct;
                if (!retDic.TryGetValue(key, out dic))
                {
                    dic = new Dictionary<string, BlackItem>();
                    retDic[key] = dic;
                }
                dic[item.Symbol] = item;
            }

            return retDic;
        }

        /// <summary>
        /// Stores the reference and rebuilds the index. Later in-place edits to the list are not
        /// reflected in lookups until Update is called again.
        /// </summary>
        public void UpdateWhiteList(List<WhiteItem> whiteList)
        {
            WhiteList = whiteList;
            WhiteListDic = BuildWhiteDic(WhiteList);
        }

        public void UpdateBlackList(List<BlackItem> blackList)
        {
            BlackList = blackList;
            BlackListDic = BuildBlackDic(BlackList);
        }

        /// <summary>
        /// Returns 1 when the symbol is black-listed for the account or the "_" bucket, and 0
        /// otherwise.
        /// </summary>
        public int CheckBlackList(string acctType, string acct, string symbol)
        {
            var ret = GetBlackItem(acctType, acct, symbol) != null;
            if (ret)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckBlackList: {symbol}[{acctType}_{acct}] in the black list");
            }
            return ret ? 1 : 0;
        }

        /// <summary>
        /// Result codes: 1 not white-listed, 2 trade side forbidden, 3 over long limit, 4 over
        /// short limit, 0 allowed. A limit of 0 means no limit for that direction, so when both are
        /// 0 the order is allowed without querying orders or positions.
        /// </summary>
        public int CheckWhiteList(string acctType, string acct, string symbol, string tradeSide, int qty)
        {
            var white = GetWhiteItem(acctType, acct, symbol);
            if (white == null)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckWhiteList: {symbol}[{acctType}_{acct}] not in the white list");
                return 1;
            }

            if (white.IsForbidenTradeSide(tradeSide))
            {
                WHelper.AppendEventLog(LogLevel.Info, $"CheckWhiteList: {symbol}[{acctType}_{acct}] tradeSide({tradeSide}) is forbidden in white list");
                return 2;
            }

            if (white.LongLimitQty == 0 && white.ShortLimitQty == 0)
            {
                return 0;
            }
            // For each order on the account, yields pending open quantity as (buy, sell): order
            // qty minus filled minus cancelled, and 0 for rejected orders or other symbols. For
            // example, 1000 ordered, 300 filled and 200 cancelled leaves 400 pending.
            var orderResult = CATSBizManager.GetInstance().GetCatsAcctManager().Select_OrderUpdate(acctType, acct, (order) =>
            {
                int buyOrderQty = 0;
                int sellOrderQty = 0;
                if (order.m_strSymbol != symbol)
                {
                    return new Tuple<int, int>(0, 0);
                }
                if (white.LongLimitQty > 0 && WHelper.IsBuyTradeSide(order.m_strTradeSide) && WHelper.IsOpenTradeSide(order.m_strTradeSide))
                {
                    buyOrderQty = order.m_nStatus == (int)OrderStatus.Reject ? 0 : order.m_nOrderQty - order.m_nFilledQty - order.m_nCancelQty;
                }
                if (white.ShortLimitQty > 0 && !WHelper.IsBuyTradeSide(order.m_strTradeSide) && WHelper.IsOpenTradeSide(order.m_strTradeSide))
                {
                    sellOrderQty = order.m_nStatus == (int)OrderStatus.Reject ? 0 : order.m_nOrderQty - order.m_nFilledQty - order.m_nCancelQty;
                }
                return new Tuple<int, int>(buyOrderQty, sellOrderQty);
            });
            
            var posList = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acctType, acct);
            // For stock and credit accounts, only positions that WHelper.IsMainStockPos accepts
            // for the account's stock accounts are counted.
            if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCreditAcct(acctType))
            {
                posList = posList.Where(x => WHelper.IsMainStockPos(WHelper.GetStockAccts(acctType, acct), x)).ToList();
            }

            if (WHelper.IsBuyTradeSide(tradeSide))
            {
                if (white.LongLimitQty == 0)
                {
                    return 0;
                }
                var sumBuyOrderQty = orderResult.Select(x => x.Item1).Sum();
                var sumBuyPosQty = posList.Where(y => y.m_strSymbol == symbol && WHelper.IsLongDirection(y.m_strDirection, acctType)).Sum(z => z.m_nCurrentQty);
                // Pending buys, the long position and the new quantity must not exceed
                // LongLimitQty. With limit 5000, 400 pending, 4000 held and 700 new, 5100 > 5000
                // gives 3.
                if (sumBuyOrderQty + sumBuyPosQty + qty > white.LongLimitQty)
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"CheckWhiteList: {symbol}[{acctType}_{acct}], {tradeSide}, {qty} + {sumBuyOrderQty} + {sumBuyPosQty} exceed the white list long qty limit {white.LongLimitQty}");
                    return 3;
                }
            }
            else
            {
                if (white.ShortLimitQty == 0)
                {
                    return 0;
                }
                var sumSellOrderQty = orderResult.Select(x => x.Item2).Sum();
                var sumSellPosQty = posList.Where(y => y.m_strSymbol == symbol && !WHelper.IsLongDirection(y.m_strDirection, acctType)).Sum(z => z.m_nCurrentQty);
                if (sumSellOrderQty + sumSellPosQty + qty > white.ShortLimitQty)
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"CheckWhiteList: {symbol}[{acctType}_{acct}], {tradeSide}, {qty} + {sumSellOrderQty} + {sumSellPosQty} exceed the white list short qty limit {white.ShortLimitQty}");
                    return 4;
                }
            }

            return 0;
        }

        public Task<CRetVal<List<WhiteItem>>> LoadWhiteList()
        {
            return CATSAwaitAdapter.QueryWhiteList(ListFor);
        }

        public Task<CRetVal<List<BlackItem>>> LoadBlackList()
        {
            return CATSAwaitAdapter.QueryBlackList(ListFor);
        }

        /// <summary>
        /// Deletes the stored list first and uploads only if the delete returned code 0; otherwise
        /// the delete result is returned.
        /// </summary>
        public async Task<CRetVal<int>> ResetUploadWhiteList(List<WhiteItem> whiteList)
        {
            var ret = await CATSAwaitAdapter.DeleteWhiteList(ListFor);
            if (ret.nRetCode == 0)
            {
                return await CATSAwaitAdapter.UpdateWhiteList(ListFor, whiteList);
            }
            return ret;
        }

        public async Task<CRetVal<int>> ResetUploadBlackList(List<BlackItem> blackList)
        {
            var ret = await CATSAwaitAdapter.DeleteBlackList(ListFor);
            if (ret.nRetCode == 0)
            {
                return await CATSAwaitAdapter.UpdateBlackList(ListFor, blackList);
            }
            return ret;
        }
    }
}
