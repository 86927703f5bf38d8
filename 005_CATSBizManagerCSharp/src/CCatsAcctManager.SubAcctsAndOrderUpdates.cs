/*
 * Keeps the account manager's in-memory sub-account, order, trade and credit-asset caches in step
 * with pushes from the trading API, and passes the results on to subscribers through events. Order
 * and trade pushes name an account type and id, are resolved to a CATSBizTradeAcctInfo under
 * _catsAcctMutex, are deduplicated or merged into per-order and per-trade maps, and are then
 * handed to _OrderUpdateEvent or _TradeUpdateEvent while that lock is still held. For eligible
 * futures accounts, order updates also drive an incremental position cache keyed by symbol,
 * direction and hedge flag; that work waits until the account's m_bInitPositionCacheFlag is set.
 * On the order path, three HS close account types live in a separate list guarded by
 * _closePositionTradeAcctMutex, which is taken inside _catsAcctMutex. Sub-account password calls
 * forward to CATSAPI_Acc with the manager's handle, and a small list of accounts for public
 * history download is kept under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {
        /// <summary>
        /// Builds a snapshot of every entry in _catsAcctInfo.vSubAccts as a new CATSSubAcct list.
        /// The fields are copied while _catsAcctMutex is held, so AddA5OPERCloseAcct cannot change
        /// vSubAccts during the walk. The returned list is not tied to the lock and can be iterated
        /// freely. An empty vSubAccts gives an empty list, not null.
        /// </summary>
        public List<CATSSubAcct> GetSubAcctList()
        {
            List<CATSSubAcct> sAcctList = new List<CATSSubAcct>();
            lock (_catsAcctMutex)
            {
                foreach (CATSBizTradeAcctInfo sAcct in _catsAcctInfo.vSubAccts)
                {
                    CATSSubAcct sCatsAcct = new CATSSubAcct();
                    sCatsAcct.acctType = sAcct.m_strAcctType;
                    sCatsAcct.acct = sAcct.m_strAcct;
                    sCatsAcct.m_bLoginFlag = sAcct.m_bLoginFlag;
                    sCatsAcct.m_sRemark = sAcct.m_strRemark;
                    sCatsAcct.m_spcashStatus = sAcct.m_spcashStatus;
                    sCatsAcct.m_strBranchName = sAcct.m_strBranchName;
                    sCatsAcct.m_strMainFlag = sAcct.m_strMainFlag;
                    sCatsAcct.m_strName = sAcct.m_strName;
                    sCatsAcct.m_strProdctId = sAcct.m_strProdctId;
                    sCatsAcct.m_bBindWithCatsAcct = sAcct.m_bBindWithCatsAcct;
                    // Appends the source's stock-account entries to the snapshot's own
                    // m_listStockAcct rather than assigning the source list. Later additions to
                    // the cached entry therefore do not show up in this snapshot's list.
                    sCatsAcct.m_listStockAcct.AddRange(sAcct.m_listStockAcct);
                    sAcctList.Add(sCatsAcct);
                }
            }
            return sAcctList;
        }

        /// <summary>
        /// Registers a sub-account keyed by the pair of account type and account id. It returns 1
        /// when a matching entry already existed and was merged into. It returns 0 when the passed
        /// object itself was appended to vSubAccts; in that case the caller's object becomes the
        /// cached entry, so later changes to it show in the cache.
        /// </summary>
        public int AddA5OPERCloseAcct(CATSBizTradeAcctInfo tradeAcctInfo)
        {
            // Both flags are set on the incoming object before the lock, so they hold whichever
            // branch runs. MergeA50OPERCloseAcct sets the same two values on the existing entry.
            tradeAcctInfo.m_bLoginFlag = true;
            tradeAcctInfo.m_bBindWithCatsAcct = false;

            lock (_catsAcctMutex)
            {
                for (int i = 0; i < _catsAcctInfo.vSubAccts.Count; i++)
                {
                    CATSBizTradeAcctInfo sInfo = _catsAcctInfo.vSubAccts[i];
                    // Matching is exact string equality on both type and id. The loop returns at
                    // the first match, so only that entry is merged into.
                    if (sInfo.m_strAcctType == tradeAcctInfo.m_strAcctType && sInfo.m_strAcct == tradeAcctInfo.m_strAcct)
                    {
                        MergeA50OPERCloseAcct(sInfo, tradeAcctInfo);
                        return 1;
                    }
                }
                _catsAcctInfo.vSubAccts.Add(tradeAcctInfo);
                return 0;
            }
        }

        /// <summary>
        /// Merges an incoming account into an existing cache entry in place. A stock account is
        /// added only when no existing one matches on all three of stock account, exchange and main
        /// flag; existing entries are never removed or updated. Example: existing {A,E1,1} with
        /// incoming {A,E1,1},{B,E2,0} leaves {A,E1,1},{B,E2,0}. A null argument makes the call a
        /// no-op.
        /// </summary>
        private void MergeA50OPERCloseAcct(CATSBizTradeAcctInfo existAcctInfo, CATSBizTradeAcctInfo operAcctInfo)
        {
            if (existAcctInfo == null || operAcctInfo == null) { return; }
            // When called from AddA5OPERCloseAcct, these two values already match, because the
            // lookup used the same type and id.
            existAcctInfo.m_strAcctType = operAcctInfo.m_strAcctType;
            existAcctInfo.m_strAcct = operAcctInfo.m_strAcct;


            operAcctInfo.m_listStockAcct.ForEach(x =>
            {
                CATSStockAcct acct = existAcctInfo.m_listStockAcct.FirstOrDefault(y => y.m_strStockAcct == x.m_strStockAcct && y.m_strExchange == x.m_strExchange && y.m_strMainFlag == x.m_strMainFlag);
                if (acct == null)
                {
                    existAcctInfo.m_listStockAcct.Add(x);
                }
            });

            existAcctInfo.m_bLoginFlag = true;
            existAcctInfo.m_bBindWithCatsAcct = false;
        }

        /// <summary>
        /// Forwards to CATSAPI_Acc with the native handle from bizManager.GetHandle() and returns
        /// its int result unchanged. The methods down to ClearSubAccBankPwd follow the same pattern
        /// for the login, fund and bank password kinds. Because the API parameter is out, whatever
        /// sValue held on entry is discarded.
        /// </summary>
        public int GetSubAccPwd(string sCatsId, string sSubAccType, string sSubAccId, ref string sValue)
        {
            return CATSAPI_Acc.CATSAPI_GetSubAccPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId, out sValue);
        }

        /// <summary>
        /// Same forward pattern. The native return code is the only success signal, since nothing
        /// is checked or logged here.
        /// </summary>
        public int ClearSubAccPwd(string sCatsId, string sSubAccType, string sSubAccId)
        {
            return CATSAPI_Acc.CATSAPI_ClearSubAccPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId);
        }

        /// <summary>
        /// fundPwd is passed through as given, with no checks in this method.
        /// </summary>
        public int SetSubAccFundPwd(string sCatsId, string sSubAccType, string sSubAccId, string fundPwd)
        {
            return CATSAPI_Acc.CATSAPI_SetSubAccFundPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId, fundPwd);
        }

        public int GetSubAccFundPwd(string sCatsId, string sSubAccType, string sSubAccId, out string sValue)
        {
            return CATSAPI_Acc.CATSAPI_GetSubAccFundPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId, out sValue);
        }

        /// <summary>
        /// Mirrors ClearSubAccPwd for the fund password kind, using the same handle and the same
        /// account triple.
        /// </summary>
        public int ClearSubAccFundPwd(string sCatsId, string sSubAccType, string sSubAccId)
        {
            return CATSAPI_Acc.CATSAPI_ClearSubAccFundPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId);
        }

        /// <summary>
        /// bankPwd is passed through as given. The Get and Clear calls below address it by the same
        /// three identifiers.
        /// </summary>
        public int SetSubAccBankPwd(string sCatsId, string sSubAccType, string sSubAccId, string bankPwd)
        {
            return CATSAPI_Acc.CATSAPI_SetSubAccBankPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId, bankPwd);
        }

        public int GetSubAccBankPwd(string sCatsId, string sSubAccType, string sSubAccId, out string sValue)
        {
            return CATSAPI_Acc.CATSAPI_GetSubAccBankPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId, out sValue);
        }

        public int ClearSubAccBankPwd(string sCatsId, string sSubAccType, string sSubAccId)
        {
            return CATSAPI_Acc.CATSAPI_ClearSubAccBankPwd(bizManager.GetHandle(), sCatsId, sSubAccType, sSubAccId);
        }

        /// <summary>
        /// Updates the order cache.
        /// </summary>
        /// <param name="pTradeAcctInfo">The p trade acct info.</param>
        /// <param name="cacheOrder">The cache order.</param>
        /// <param name="updateOrder">The update order.</param>
        internal void UpdateOrderCache(CATSBizTradeAcctInfo pTradeAcctInfo, CATSBizOrderUpdate cacheOrder, CATSBizOrderUpdate updateOrder)
        {
            // Decides whether updateOrder replaces the cached order in m_mOrderUpdates. The cache
            // is kept when the update is a SEND, so a late SEND cannot roll back a later state. It
            // is also kept when the cached order is already FILLED, REJECT, CANCEL or EXCHREJECT,
            // or when it is PARTFILLED with more filled than the update. Example: cached
            // PARTFILLED with 5 filled and an update with 3 filled is kept; an update with 5 or
            // more replaces it, because the test is strictly greater.
            if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_SEND
                || cacheOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_FILLED
                || cacheOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_REJECT
                || cacheOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_CANCEL
                || cacheOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_EXCHREJECT
                || (cacheOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_PARTFILLED
                && cacheOrder.m_nFilledQty > updateOrder.m_nFilledQty))
            {
                // On the keep path the text is always overwritten, even with an empty value. The
                // three fields below are copied only when the update carries a non-empty value.
                cacheOrder.m_strText = updateOrder.m_strText;

                // 设置和改成相应的值,突然没有改成空值
                if (!string.IsNullOrEmpty(updateOrder.m_strCorrType))
                {
                    cacheOrder.m_strCorrType = updateOrder.m_strCorrType;
                }
                if (!string.IsNullOrEmpty(updateOrder.m_strCorrId))
                {
                    cacheOrder.m_strCorrId = updateOrder.m_strCorrId;
                }
                if (!string.IsNullOrEmpty(updateOrder.m_strPortfolioId))
                {
                    cacheOrder.m_strPortfolioId = updateOrder.m_strPortfolioId;
                }
                return;
            }

            // Replacing stores the update object itself under the cached order number. The
            // dictionary then refers to the caller's update, not to an altered copy of the old
            // entry.
            pTradeAcctInfo.m_mOrderUpdates[cacheOrder.m_strOrderNo] = updateOrder;
            // Exchange rejects whose text begins with ExchangeRejectPrefix are also recorded in
            // m_mRejectOrderUpdates under the same order number. Other rejects are kept only in
            // m_mOrderUpdates.
            if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_EXCHREJECT
                && updateOrder.m_strText.StartsWith(ExchangeRejectPrefix))
            {
                pTradeAcctInfo.m_mRejectOrderUpdates[cacheOrder.m_strOrderNo] = updateOrder;
            }
        }

        /// <summary>
        /// Applies a batch of order pushes for one account. It updates the per-order cache, adjusts
        /// the position cache for eligible futures accounts, raises _OrderUpdateEvent with the
        /// filtered batch, and then calls AssetUpdateNotify. It returns FAIL only when no account
        /// entry is found, in which case no event or asset notification is raised. Otherwise it
        /// returns SUCCESS, even if a handler throws.
        /// </summary>
        public int UpdateWhenOrderUpdate(string sAcctType, string sAcctId, List<CATSBizOrderUpdate> orders)
        {
            // Updates whose status is not in _OrderStatusSet are dropped first, so they neither
            // touch the caches nor reach _OrderUpdateEvent. The parameter is reassigned to a new
            // list, so the caller's list keeps its contents.
            orders = orders.Where(x => _OrderStatusSet.Contains(x.m_nStatus)).ToList();

            lock (_catsAcctMutex)
            {
                // Computed once per batch. Together with IsESFutureAcct and the init flag, it
                // decides whether any position arithmetic runs below.
                bool bFutureFlag = CATSBizBase.IsFutureAcct(sAcctType);
                CATSBizTradeAcctInfo pTradeAcctInfo = GetTradeAcctInfo(sAcctType, sAcctId, _catsAcctInfo);
                // The three HS close account types replace the main lookup result with an entry
                // from _closePositionTradeAcctsInfo. That list is guarded by
                // _closePositionTradeAcctMutex, taken here while _catsAcctMutex is already held,
                // so code taking both locks should take them in this order. A missing entry is
                // created and added, so these types never reach the not-found failure below.
                if (sAcctType == ACCT_TYPE_HS_CREDIT_CLOSE
                    || sAcctType == ACCT_TYPE_HS_STOCK_CLOSE
                    || sAcctType == ACCT_TYPE_HS_HKSTOCK_CLOSE)
                {
                    lock (_closePositionTradeAcctMutex)
                    {
                        pTradeAcctInfo = _closePositionTradeAcctsInfo.Find(x => x.m_strAcctType == sAcctType && x.m_strAcct == sAcctId);
                        if (pTradeAcctInfo == null)
                        {
                            pTradeAcctInfo = new CATSBizTradeAcctInfo() { m_strAcctType = sAcctType, m_strAcct = sAcctId };
                            _closePositionTradeAcctsInfo.Add(pTradeAcctInfo);
                        }
                    }
                }
                if (pTradeAcctInfo == null)
                {
                    CATSBizManager.CATSBiz_logerror("Can't find {0} {1} trade acct info when update order!", sAcctType, sAcctId);
                    return (int)CATSBIZ_ERROR.CATSBIZ_ERROR_FAIL;
                }

                bool flag = false;
                for (int i = 0; i < orders.Count(); i++)
                {
                    CATSBizOrderUpdate updateOrder = orders[i];
                    CATSBizOrderUpdate cacheOrder = null;
                    // m_mOrderUpdates holds the latest accepted state per order number.
                    // UpdateOrderCache decides whether a known order's entry is replaced; an
                    // unknown order is simply inserted.
                    if (pTradeAcctInfo.m_mOrderUpdates.TryGetValue(updateOrder.m_strOrderNo, out cacheOrder))
                    {
                        UpdateOrderCache(pTradeAcctInfo, cacheOrder, updateOrder);
                    }
                    else
                    {
                        pTradeAcctInfo.m_mOrderUpdates[updateOrder.m_strOrderNo] = updateOrder;
                        // Same exchange-reject bookkeeping that UpdateOrderCache applies when it
                        // replaces an entry.
                        if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_EXCHREJECT
                            && updateOrder.m_strText.StartsWith(ExchangeRejectPrefix))
                        {
                            pTradeAcctInfo.m_mRejectOrderUpdates[updateOrder.m_strOrderNo] = updateOrder;
                        }
                    }

                    // Position work is skipped for non-futures accounts, for ES futures accounts,
                    // and while the account's position cache is not initialized. Orders skipped
                    // this way are in m_mOrderUpdates but not in m_mOrderDealCache. If they arrive
                    // again after initialization, they are handled as first sightings below.
                    if (!bFutureFlag//不然后面处理缓存的
                        || CATSBizBase.IsESFutureAcct(sAcctType)//系统产生的平仓
                        || (!pTradeAcctInfo.m_bInitPositionCacheFlag && !flag))//主动查询里面的
                    {
                        continue;
                    }

                    CATSBizManager.CATSBiz_logdebug("[{0}] [{1}] To process order update for symbol[{2}] tradeside[{3}] orderno[{4}] orderqty[{5}] filledqty[{6}] cancelqty[{7}] status[{8}] ordertime[{9}]"
                        , pTradeAcctInfo.m_bInitPositionCacheFlag ? "T" : "F", flag ? "T" : "F"
                        , updateOrder.m_strSymbol, updateOrder.m_strTradeSide, updateOrder.m_strOrderNo, updateOrder.m_nOrderQty, updateOrder.m_nFilledQty
                        , updateOrder.m_nCancelQty, updateOrder.m_nStatus, updateOrder.m_strOrderTime);
                    // Maps the trade side to an open/close flag and a position direction. FA opens
                    // direction 2, FB opens direction 3, FC closes direction 3 and FD closes
                    // direction 2, so FC reduces what FB builds and FD reduces what FA builds. Any
                    // other side is logged, but processing continues with an empty direction and
                    // bOpenFlag false, that is, as a close.
                    string direction = "";
                    bool bOpenFlag = false;
                    if (updateOrder.m_strTradeSide == "FA")
                    {
                        bOpenFlag = true;
                        direction = "2";
                    }
                    else if (updateOrder.m_strTradeSide == "FB")
                    {
                        bOpenFlag = true;
                        direction = "3";
                    }
                    else if (updateOrder.m_strTradeSide == "FC")
                    {
                        bOpenFlag = false;
                        direction = "3";
                    }
                    else if (updateOrder.m_strTradeSide == "FD")
                    {
                        bOpenFlag = false;
                        direction = "2";
                    }
                    else
                    {
                        CATSBizManager.CATSBiz_logerror("Process order update error for tradeside [{0}]", updateOrder.m_strTradeSide);
                    }
                    string hedgeFlag = updateOrder.m_strOrderParam;
                    // The position cache key joins symbol, direction and hedge flag (taken from
                    // m_strOrderParam) with underscores. Example: symbol X, side FA and order
                    // param 1 give X_2_1. An unknown side gives X__1.
                    string strPosiKey = updateOrder.m_strSymbol + "_" + direction + "_" + hedgeFlag;

                    CATSBizManager.CATSBiz_logdebug("Process order update[position={0} orderno={1} orderstatus={2} orderqty={3} filledqty={4} canceledqty={5}]"
                        , strPosiKey, updateOrder.m_strOrderNo, updateOrder.m_nStatus, updateOrder.m_nOrderQty, updateOrder.m_nFilledQty, updateOrder.m_nCancelQty);

                    CATSBizOrderUpdate pOrderUpdateCache = null;
                    // m_mOrderDealCache holds, per order, the last update used for position
                    // arithmetic, separately from m_mOrderUpdates. Later updates are applied as
                    // deltas against it. Both lookups happen before any change, so pPositionCache
                    // is null whenever bPositionFound is false.
                    bool bFound = pTradeAcctInfo.m_mOrderDealCache.TryGetValue(updateOrder.m_strOrderNo, out pOrderUpdateCache);
                    CATSBizTradeAcctPosition pPositionCache = null;
                    bool bPositionFound = pTradeAcctInfo.m_mPositionInfo.TryGetValue(strPosiKey, out pPositionCache);

                    if (!bFound)
                    {
                        // First sighting: the update is recorded now, and its full quantities (not
                        // deltas) are applied according to its status.
                        pTradeAcctInfo.m_mOrderDealCache[updateOrder.m_strOrderNo] = updateOrder;
                        if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_SEND)
                        {
                            if (!bOpenFlag)
                            {
                                if (bPositionFound)
                                {
                                    // A new close order reserves its quantity. The enabled cache
                                    // is lowered by the order qty, so earlier reservations stay.
                                    // Example: enabled cache 10, order qty 3 gives an enabled
                                    // cache of 7. An open order at SEND leaves positions as they
                                    // are.
                                    pPositionCache.m_nEnabledQtyCache_C -= updateOrder.m_nOrderQty;
                                    pPositionCache.m_bHasUpdate = true;
                                    CATSBizManager.CATSBiz_logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                }
                                else
                                {
                                    CATSBizManager.CATSBiz_logerror("Cal cache positon error(no position record) for order {0} {1} {2}", strPosiKey, updateOrder.m_strOrderNo, updateOrder.m_nStatus);
                                }
                            }
                        }
                        else if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_PARTFILLED
                            || updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_FILLED)
                        {
                            // An open fill either creates the position with all three quantities
                            // set to the filled qty, or adds the filled qty to each. Example:
                            // current 10, enabled 10, today 4 and a fill of 3 give 13, 13 and 7.
                            if (bOpenFlag)
                            {
                                if (!bPositionFound)
                                {
                                    // This is the only branch in this method that creates a
                                    // position. Every other branch logs and leaves the cache
                                    // unchanged when the key is missing.
                                    pPositionCache = new CATSBizTradeAcctPosition();
                                    pPositionCache.m_strSymbol = updateOrder.m_strSymbol;
                                    pPositionCache.m_strHedgeFlag = hedgeFlag;
                                    pPositionCache.m_strDirection = direction;
                                    pPositionCache.m_nCurrentQtyCache_C = updateOrder.m_nFilledQty;
                                    pPositionCache.m_nEnabledQtyCache_C = updateOrder.m_nFilledQty;
                                    pPositionCache.m_nTodayPositionCache_C = updateOrder.m_nFilledQty;
                                    pPositionCache.m_dblCloseProfit = 0;
                                    pPositionCache.m_dblCloseProfitByDate = 0;
                                    pPositionCache.m_dblCloseProfitByTrade = 0;
                                    pPositionCache.m_dblCostPrice = 0;
                                    pPositionCache.m_dblIncomeBalance = 0;
                                    pPositionCache.m_dblLastPrice = 0;
                                    pPositionCache.m_dblMarketValue = 0;
                                    pPositionCache.m_bHasUpdate = true;
                                    pTradeAcctInfo.m_mPositionInfo[strPosiKey] = pPositionCache;
                                    CATSBizManager.CATSBiz_logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                }
                                else
                                {
                                    pPositionCache.m_nCurrentQtyCache_C += updateOrder.m_nFilledQty;
                                    pPositionCache.m_nEnabledQtyCache_C += updateOrder.m_nFilledQty;
                                    pPositionCache.m_nTodayPositionCache_C += updateOrder.m_nFilledQty;
                                    pPositionCache.m_bHasUpdate = true;
                                    CATSBizManager.CATSBiz_logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                }
                            }
                            else
                            {
                                // A first-seen close fill lowers current and enabled by the filled
                                // qty, because no SEND for this order has reduced enabled yet.
                                // Today's qty is then capped at current. Example: current 10,
                                // enabled 10, today 9 and a fill of 3 give 7, 7 and 7.
                                if (!bPositionFound)
                                {
                                    CATSBizManager.CATSBiz_logerror("Cal cache position error!No position record when close positon {0} {1}", strPosiKey, updateOrder.m_strOrderNo);
                                }
                                else
                                {
                                    pPositionCache.m_nCurrentQtyCache_C -= updateOrder.m_nFilledQty;
                                    pPositionCache.m_nEnabledQtyCache_C -= updateOrder.m_nFilledQty;
                                    if (pPositionCache.m_nTodayPositionCache_C > pPositionCache.m_nCurrentQtyCache_C)
                                    {
                                        pPositionCache.m_nTodayPositionCache_C = pPositionCache.m_nCurrentQtyCache_C;
                                    }
                                    pPositionCache.m_bHasUpdate = true;
                                    CATSBizManager.CATSBiz_logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                }
                            }
                        }
                        else if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_CANCEL
                            || updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_REJECT)
                        {

                            // A first-seen open cancel or reject adds only its filled part to all
                            // three quantities. Unlike the fill branch, a missing position is only
                            // debug-logged and is not created.
                            if (bOpenFlag)
                            {
                                if (!bPositionFound)
                                {
                                    CATSBizManager.CATSBiz_logdebug("Cal cache position error!No positon record when cancel order update! {0} {1}", strPosiKey, updateOrder.m_strOrderNo);
                                }
                                else
                                {
                                    pPositionCache.m_nCurrentQtyCache_C += updateOrder.m_nFilledQty;
                                    pPositionCache.m_nEnabledQtyCache_C += updateOrder.m_nFilledQty;
                                    pPositionCache.m_nTodayPositionCache_C += updateOrder.m_nFilledQty;
                                    pPositionCache.m_bHasUpdate = true;
                                    CATSBizManager.CATSBiz_logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                }
                            }
                            else
                            {
                                // A first-seen close cancel or reject removes the filled part from
                                // current and enabled, adds the cancelled qty back to enabled, and
                                // then caps today at current.
                                if (!bPositionFound)
                                {
                                    CATSBizManager.CATSBiz_logdebug("Cal cache position error!No position record when cancel order {0} {1}", strPosiKey, updateOrder.m_strOrderNo);
                                }
                                else
                                {
                                    pPositionCache.m_nCurrentQtyCache_C -= updateOrder.m_nFilledQty;
                                    pPositionCache.m_nEnabledQtyCache_C -= updateOrder.m_nFilledQty;
                                    pPositionCache.m_nEnabledQtyCache_C += updateOrder.m_nCancelQty;
                                    if (pPositionCache.m_nTodayPositionCache_C > pPositionCache.m_nCurrentQtyCache_C)
                                    {
                                        pPositionCache.m_nTodayPositionCache_C = pPositionCache.m_nCurrentQtyCache_C;
                                    }
                                    pPositionCache.m_bHasUpdate = true;
                                    CATSBizManager.CATSBiz_logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Repeat sighting: a repeated SEND changes no position and only refreshes
                        // the deal cache below. Fills and cancels apply the difference from the
                        // cached filled qty.
                        if (updateOrder.m_nStatus != (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_SEND)
                        {
                            if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_PARTFILLED
                                || updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_FILLED)
                            {
                                // A fill that does not raise the filled qty is treated as out of
                                // order. continue also skips the deal-cache refresh, so the older,
                                // higher cached values remain the baseline.
                                if (pOrderUpdateCache.m_nFilledQty >= updateOrder.m_nFilledQty)//部分撤销的可能性
                                {
                                    logerror("Order update sequence error!");
                                    continue;
                                }
                                else if (bOpenFlag)
                                {
                                    if (!bPositionFound)
                                    {
                                        logerror("Cal cache position error when get position next time! {0} {1} {2}", strPosiKey, updateOrder.m_strOrderNo, updateOrder.m_nStatus);
                                    }
                                    else
                                    {
                                        // Open fills add the fill delta to all three quantities.
                                        // Example: cached filled 2 and update filled 5 give +3 to
                                        // each.
                                        pPositionCache.m_nCurrentQtyCache_C += updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty;
                                        pPositionCache.m_nEnabledQtyCache_C += updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty;
                                        pPositionCache.m_nTodayPositionCache_C += updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty;
                                        pPositionCache.m_bHasUpdate = true;
                                        logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                    }
                                }
                                else
                                {

                                    if (!bPositionFound)
                                    {
                                        logerror("Cal cache position error!No position record when close positon {0} {1}", strPosiKey, updateOrder.m_strOrderNo);
                                    }
                                    else
                                    {
                                        // A close fill lowers current by the delta but leaves
                                        // enabled alone, because a SEND seen first already lowered
                                        // enabled by the whole order qty. Example: current 20 with
                                        // enabled 10 after a SEND of 10, cached filled 0 and a
                                        // fill of 4 give current 16 and enabled 10.
                                        pPositionCache.m_nCurrentQtyCache_C -= (updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty);
                                        if (pPositionCache.m_nTodayPositionCache_C > pPositionCache.m_nCurrentQtyCache_C)
                                        {
                                            pPositionCache.m_nTodayPositionCache_C = pPositionCache.m_nCurrentQtyCache_C;
                                        }
                                        pPositionCache.m_bHasUpdate = true;
                                        logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                    }
                                }
                            }
                            else if (updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_CANCEL
                                || updateOrder.m_nStatus == (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_REJECT)
                            {
                                
                                // A cancel or reject counts as out of order only when neither the
                                // filled nor the cancelled qty grew. If either grew, it is
                                // applied.
                                if (pOrderUpdateCache.m_nFilledQty >= updateOrder.m_nFilledQty && pOrderUpdateCache.m_nCancelQty >= updateOrder.m_nCancelQty)
                                {
                                    logerror("Order update sequence error!");
                                    continue;
                                }
                                else if (bOpenFlag)
                                {
                                    if (!bPositionFound)
                                    {
                                        logerror("Cal cache position error!No positon record when cancel order update! {0} {1}", strPosiKey, updateOrder.m_strOrderNo);
                                    }
                                    else
                                    {
                                        pPositionCache.m_nCurrentQtyCache_C += updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty;
                                        pPositionCache.m_nEnabledQtyCache_C += updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty;
                                        pPositionCache.m_nTodayPositionCache_C += updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty;
                                        pPositionCache.m_bHasUpdate = true;
                                        logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                    }
                                }
                                else
                                {
                                    if (!bPositionFound)
                                    {
                                        logerror("Cal cache position error!No position record when cancel order {0} {1}", strPosiKey, updateOrder.m_strOrderNo);
                                    }
                                    else
                                    {
                                        // A close cancel removes the fill delta from current and
                                        // enabled, then returns the whole cancelled qty to
                                        // enabled, releasing the reserve taken at SEND. Example:
                                        // after a SEND of 10, enabled is 10 with current 20. Fills
                                        // of 4 bring current to 16. A cancel with filled 4 and
                                        // cancelled 6 then gives delta 0, current 16 and enabled
                                        // 16.
                                        pPositionCache.m_nCurrentQtyCache_C -= (updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty);
                                        pPositionCache.m_nEnabledQtyCache_C -= (updateOrder.m_nFilledQty - pOrderUpdateCache.m_nFilledQty);
                                        pPositionCache.m_nEnabledQtyCache_C += updateOrder.m_nCancelQty;
                                        if (pPositionCache.m_nTodayPositionCache_C > pPositionCache.m_nCurrentQtyCache_C)
                                        {
                                            pPositionCache.m_nTodayPositionCache_C = pPositionCache.m_nCurrentQtyCache_C;
                                        }
                                        pPositionCache.m_bHasUpdate = true;
                                        logdebug("After order update process,Position[symbol:{0} currentqty={1} enableqty={2} todayqty={3}]", strPosiKey, pPositionCache.m_nCurrentQtyCache_C, pPositionCache.m_nEnabledQtyCache_C, pPositionCache.m_nTodayPositionCache_C);
                                    }
                                }
                            }
                        }
                        // The deal cache moves to this update once it has been applied, including
                        // repeated SENDs. The next update's deltas are measured from here.
                        pTradeAcctInfo.m_mOrderDealCache[updateOrder.m_strOrderNo] = updateOrder;
                    }
                }
                // An empty batch (after filtering), arriving while the position cache is not
                // initialized, sets m_bInitPositionCacheFlag and enables position work for later
                // batches. A batch whose updates were all filtered out counts as empty.
                if (orders.Count() == 0 && !pTradeAcctInfo.m_bInitPositionCacheFlag)
                {
                    logdebug("Empty order update result set for first sub order update of [{0} {1}]", sAcctType, sAcctId);
                    pTradeAcctInfo.m_bInitPositionCacheFlag = true;
                }
                try
                {
                    // Handlers run while _catsAcctMutex is held. C# locks are reentrant on the
                    // same thread, but a handler waiting on another thread that needs this lock
                    // would block. A throwing handler is logged, and the method still returns
                    // SUCCESS.
                    if (_OrderUpdateEvent != null)
                    {
                        _OrderUpdateEvent(orders);
                    }
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            try
            {
                // Called after the lock is released, with a new, empty CATSBizTradeAcctInfo rather
                // than this account's entry. Its exceptions are logged and not propagated.
                AssetUpdateNotify(new CATSBizTradeAcctInfo());
            }
            catch (Exception ex)
            {
                CATSBizManager.CATSBiz_logerror(ex.ToString());
            }
            return (int)CATSBIZ_ERROR.CATSBIZ_ERROR_SUCCESS;
        }

        /// <summary>
        /// Appends new trades for one account and raises _TradeUpdateEvent with only those not seen
        /// before, deduplicated by tradeNo. Duplicates within one batch are also dropped, because
        /// the map is updated as the loop runs. It returns FAIL when the account is not found,
        /// otherwise SUCCESS.
        /// </summary>
        public int UpdateWhenTradeUpdate(string sAcctType, string sAcctId, List<TradeUpdate> trades)
        {
            lock (_catsAcctMutex)
            {
                CATSBizTradeAcctInfo pTradeAcctInfo = GetTradeAcctInfo(sAcctType, sAcctId, _catsAcctInfo);
                // For the HS credit close type, a fresh entry is built on every call and never
                // stored, so its dedup map starts empty. Every trade whose number is unique within
                // the batch is notified, and nothing is kept afterwards. The other close types use
                // the main lookup here, unlike the order path.
                if (sAcctType == ACCT_TYPE_HS_CREDIT_CLOSE)
                {
                    pTradeAcctInfo = new CATSBizTradeAcctInfo() { m_strAcctType = sAcctType, m_strAcct = sAcctId };
                }
                if (pTradeAcctInfo == null)
                {
                    CATSBizManager.CATSBiz_logerror("Can't find {0} {1} trade acct info when update trade!", sAcctType, sAcctId);
                    return (int)CATSBIZ_ERROR.CATSBIZ_ERROR_FAIL;
                }

                List<TradeUpdate> notifyTrades = new List<TradeUpdate>();

                foreach (TradeUpdate pTrade in trades)
                {
                    if (!pTradeAcctInfo.m_mTradeUpdates.ContainsKey(pTrade.tradeNo))
                    {
                        // m_mTradeUpdates supports lookup by trade number, and m_listTradeUpdates
                        // keeps arrival order. Both receive the same objects.
                        pTradeAcctInfo.m_mTradeUpdates[pTrade.tradeNo] = pTrade;
                        pTradeAcctInfo.m_listTradeUpdates.Add(pTrade);
                        notifyTrades.Add(pTrade);
                    }
                }

                try
                {
                    // No event is raised when every trade in the batch was a duplicate.
                    if (notifyTrades.Count > 0)
                    {
                        _TradeUpdateEvent?.Invoke(notifyTrades);
                    }
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            return (int)CATSBIZ_ERROR.CATSBIZ_ERROR_SUCCESS;
        }

        /// <summary>
        /// Copies a credit-asset snapshot into the cached CATSBizCreditAcctFund for the account. It
        /// returns FAIL, with only a debug log, when the account has no credit entry. Each scalar
        /// is copied by name, so a field not listed below keeps its cached value.
        /// </summary>
        public int UpdateCreditAssetCache(string sAcctType, string sAcctId, CATSBizCreditAcctFund creditAcctInfo)
        {
            lock (_catsAcctMutex)
            {
                CATSBizCreditAcctFund pCreditInfo = GetCreditAcct(sAcctType, sAcctId, _catsAcctInfo);
                if (pCreditInfo == null)
                {
                    logdebug("Can't find the sub credit acct for [{0}]", sAcctId);
                    return (int)CATSBIZ_ERROR.CATSBIZ_ERROR_FAIL;
                }

                //信用账户可取金额对齐资金账户
                CATSBizTradeAcctInfo sStockInfo = GetTradeAcctInfo(sAcctType, sAcctId, _catsAcctInfo);
                // For credit accounts that are not SELREVEX, the withdrawable amount comes from the
                // stock account's fund entry "0" instead of the incoming snapshot. If that entry
                // is missing, the incoming value is kept. The incoming object itself is modified.
                if (sStockInfo != null && CATSBizBase.IsCreditAcct(sAcctType) && !CATSBizBase.IsSELREVEXCreditAcct(sAcctType))
                {
                    if (sStockInfo.m_mFundInfo.ContainsKey("0"))
                    {
                        creditAcctInfo.m_dblFetch_balance = sStockInfo.m_mFundInfo["0"].m_dblFetchBalance;
                    }
                }

                pCreditInfo.m_dblFund_asset = creditAcctInfo.m_dblFund_asset;
                pCreditInfo.m_dblMarket_value = creditAcctInfo.m_dblMarket_value;
                pCreditInfo.m_dblAssure_asset = creditAcctInfo.m_dblAssure_asset;
                pCreditInfo.m_dblTotal_debit = creditAcctInfo.m_dblTotal_debit;
                pCreditInfo.m_dblFetch_balance = creditAcctInfo.m_dblFetch_balance;
                pCreditInfo.m_dblPer_assurescale_value = creditAcctInfo.m_dblPer_assurescale_value;
                pCreditInfo.m_dblEnable_bail_balance = creditAcctInfo.m_dblEnable_bail_balance;
                pCreditInfo.m_dblUsed_bail_balance = creditAcctInfo.m_dblUsed_bail_balance;
                pCreditInfo.m_dblAssure_enbuy_balance = creditAcctInfo.m_dblAssure_enbuy_balance;
                pCreditInfo.m_dblFin_enbuy_balance = creditAcctInfo.m_dblFin_enbuy_balance;
                pCreditInfo.m_dblSlo_enrepaid_balance = creditAcctInfo.m_dblSlo_enrepaid_balance;
                pCreditInfo.m_dblFin_enrepaid_balance = creditAcctInfo.m_dblFin_enrepaid_balance;
                pCreditInfo.m_dblFin_max_quota = creditAcctInfo.m_dblFin_max_quota;
                pCreditInfo.m_dblFin_enable_quota = creditAcctInfo.m_dblFin_enable_quota;
                pCreditInfo.m_dblFin_used_quota = creditAcctInfo.m_dblFin_used_quota;
                pCreditInfo.m_dblFin_used_bail = creditAcctInfo.m_dblFin_used_bail;
                pCreditInfo.m_dblFin_compact_balance = creditAcctInfo.m_dblFin_compact_balance;
                pCreditInfo.m_dblFin_compact_fare = creditAcctInfo.m_dblFin_compact_fare;
                pCreditInfo.m_dblFin_compact_interest = creditAcctInfo.m_dblFin_compact_interest;
                pCreditInfo.m_dblFin_market_value = creditAcctInfo.m_dblFin_market_value;
                pCreditInfo.m_dblFin_income = creditAcctInfo.m_dblFin_income;
                pCreditInfo.m_dblSlo_max_quota = creditAcctInfo.m_dblSlo_max_quota;
                pCreditInfo.m_dblSlo_enable_quota = creditAcctInfo.m_dblSlo_enable_quota;
                pCreditInfo.m_dblSlo_used_quota = creditAcctInfo.m_dblSlo_used_quota;
                pCreditInfo.m_dblSlo_used_bail = creditAcctInfo.m_dblSlo_used_bail;
                pCreditInfo.m_dblSlo_compact_balance = creditAcctInfo.m_dblSlo_compact_balance;
                pCreditInfo.m_dblSlo_compact_fare = creditAcctInfo.m_dblSlo_compact_fare;
                pCreditInfo.m_dblSlo_compact_interest = creditAcctInfo.m_dblSlo_compact_interest;
                pCreditInfo.m_dblSlo_market_value = creditAcctInfo.m_dblSlo_market_value;
                pCreditInfo.m_dblSlo_income = creditAcctInfo.m_dblSlo_income;
                pCreditInfo.m_dblOther_fare = creditAcctInfo.m_dblOther_fare;
                pCreditInfo.m_dblUnderly_market_value = creditAcctInfo.m_dblUnderly_market_value;
                pCreditInfo.m_dblTotal_asset = creditAcctInfo.m_dblTotal_asset;
                pCreditInfo.m_dblNet_asset = creditAcctInfo.m_dblNet_asset;
                pCreditInfo.m_dblSlo_Surplus_balance = creditAcctInfo.m_dblSlo_Surplus_balance;
                pCreditInfo.m_dblSlo_sell_balance = creditAcctInfo.m_dblSlo_sell_balance;
                pCreditInfo.m_dblRefcost_fare = creditAcctInfo.m_dblRefcost_fare;
                pCreditInfo.m_dblOther_compact_balance = creditAcctInfo.m_dblOther_compact_balance;
                pCreditInfo.m_dblOther_compact_interest = creditAcctInfo.m_dblOther_compact_interest;

                // Compacts and client ratios are merged by key using DeepClone, so the cache
                // shares no objects with the snapshot. Keys missing from the snapshot are not
                // removed and stay in the cache.
                foreach (KeyValuePair<string, CreditCompact> pair in creditAcctInfo.m_Compacts)
                {
                    pCreditInfo.m_Compacts[pair.Key] = pair.Value.DeepClone();
                }
                foreach (KeyValuePair<string, CreditClientRatio> pair in creditAcctInfo.m_ClientRatios)
                {
                    pCreditInfo.m_ClientRatios[pair.Key] = pair.Value.DeepClone();
                }
            }
            return (int)CATSBIZ_ERROR.CATSBIZ_ERROR_SUCCESS;
        }

        /// <summary>
        /// Forwards tag responses to _TagEvent without taking any lock. A throwing handler is
        /// logged and swallowed. No null or empty check is made, so handlers receive the list
        /// exactly as passed.
        /// </summary>
        public void UpdateWhenTagUpdate(List<TagRspItem> tags)
        {
            try
            {
                if (_TagEvent != null)
                {
                    _TagEvent(tags);
                }
            }
            catch (Exception ex)
            {
                CATSBizManager.CATSBiz_logerror(ex.ToString());
            }
        }

        /// <summary>
        /// Alerts the cancel reject orders.
        /// </summary>
        /// <param name="orders">The orders.</param>
        public void AlertCancelRejectOrders(List<CATSBizOrderUpdate> orders)
        {
            // Null or empty batches are dropped, so _NotifyCancelRejectEvent handlers only see
            // non-empty lists.
            if (orders == null || orders.Count == 0) { return; }
            try
            {
                if (_NotifyCancelRejectEvent != null)
                {
                    _NotifyCancelRejectEvent(orders);
                }
            }
            catch (Exception ex)
            {
                CATSBizManager.CATSBiz_logerror(ex.ToString());
            }
        }

        /// <summary>
        /// Adds the pub history down trade acct.
        /// </summary>
        /// <param name="acctType">Type of the acct.</param>
        /// <param name="acct">The acct.</param>
        public void AddPubHistDownTradeAcct(string acctType, string acct)
        {
            // Records an account for public history download once per type and id pair.
            // PubHistDownAcctAdded fires only for a new pair, and only after _PubHistDownMutex is
            // released, so the lock is not held while handlers run.
            bool flag = false;
            lock (_PubHistDownMutex)
            {
                CATSBizTradeAcctInfo exist = _PubHistDownTradeAccts.FirstOrDefault(x => x.m_strAcctType == acctType && x.m_strAcct == acct);
                if (exist == null)
                {
                    _PubHistDownTradeAccts.Add(new CATSBizTradeAcctInfo() { m_strAcctType = acctType, m_strAcct = acct });
                    flag = true;
                }
            }
            if (flag)
            {
                PubHistDownAcctAdded?.Invoke(new Tuple<string, string>(acctType, acct));
            }
        }

        /// <summary>
        /// Gets the pub history down trade acct.
        /// </summary>
        /// <returns></returns>
        public List<Tuple<string, string>> GetPubHistDownTradeAcct()
        {
            // Returns a fresh list of (type, id) tuples copied under the lock, in insertion order.
            // Later additions do not appear in a list already returned.
            List<Tuple<string, string>> accts = new List<Tuple<string, string>>();
            lock (_PubHistDownMutex)
            {
                _PubHistDownTradeAccts.ForEach(x =>
                {
                    accts.Add(new Tuple<string, string>(x.m_strAcctType, x.m_strAcct));
                });
            }
            return accts;
        }

        /// <summary>
        /// Forwards RCC sub-account order statistics to _RccSubAcctOrderStatEvent. Exceptions are
        /// logged, and 0 is returned in every case, with or without a subscriber.
        /// </summary>
        internal int UpdateWhenRccSubAcctOrderStat(List<RccSubAcctOrderStat> orderStat)
        {
            if (_RccSubAcctOrderStatEvent != null)
            {
                try
                { _RccSubAcctOrderStatEvent(orderStat); }
                catch (Exception ex)
                { CATSBizManager.CATSBiz_logerror(ex.ToString()); }
            }
            return 0;
        }
    }
}
