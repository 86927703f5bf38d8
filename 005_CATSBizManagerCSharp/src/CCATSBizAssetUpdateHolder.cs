/*
 * Subscribes to asset-update pushes for one account through the native CATS API handle held by a
 * CATSBizManager, and turns each pushed account record into a CATSBizTradeAcctInfo with fund rows
 * keyed by money type and position rows keyed by a position key. SubAssetUpdate sends the native
 * subscription only while the inherited subscription flag is unset; otherwise it answers the
 * caller at once, and in both cases it raises the subscription count. ReSubAssetUpdate repeats the
 * native subscription without checking the flag or the count and only logs the outcome. The push
 * callback nests its fetches on the manager's single handle: for each account row it fetches that
 * account's fund set and then its position set, and only then calls GetNext for the next account.
 */
using System;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Holds the subscription state and account identity for one asset-update subscription;
    /// m_bSubFlag, m_nSubCnt, m_Mutex and the SubSuccess/SubCanceled/IncSubCnt/DecSubCnt helpers
    /// come from the base class.
    /// </summary>
    class CCATSBizAssetUpdateHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Supplies the native handle used for every call here, the account setup done before
        /// subscribing, and the account manager that receives the cached assets and notifications.
        /// </summary>
        private CATSBizManager bizManager;
        /// <summary>
        /// Sent as the "acctType" parameter when subscribing, so it must be assigned before
        /// SubAssetUpdate or ReSubAssetUpdate is called.
        /// </summary>
        public String m_sAcctType;
        /// <summary>
        /// Sent as the "acct" parameter when subscribing; like m_sAcctType it is read only at
        /// subscribe time, not by the push callback.
        /// </summary>
        public String m_sAcctId;

        /// <summary>
        /// Only the manager is stored; both account fields stay null until the caller assigns them.
        /// </summary>
        public CCATSBizAssetUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag and count together with the account type and id, so the new
        /// holder starts in the same subscribed state as the source.
        /// </summary>
        public CCATSBizAssetUpdateHolder(CCATSBizAssetUpdateHolder holder)
        {
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAcctType = holder.m_sAcctType;
            m_sAcctId = holder.m_sAcctId;
        }

        /// <summary>
        /// Fills the given position from the row the handle currently points at, so it must be
        /// called only after GetNext has returned 0; the results of the individual field getters
        /// are not checked, and the method returns 0 in every case.
        /// </summary>
        private static int ReadPositonInfo(IntPtr hCats, CATSBizTradeAcctPosition position)
        {
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "symbol", out position.m_strSymbol);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "stockAcct", out position.m_strStockAcct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "extAcct", out position.m_strExtAcct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "currentQty", ref position.m_nCurrentQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "enabledQty", ref position.m_nEnabledQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "frozenQty", ref position.m_nFrozenQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "unfrozenQty", ref position.m_nUnfrozenQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "beginQty", ref position.m_nBeginQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "realBuyQty", ref position.m_nRealBuyQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "realSellQty", ref position.m_nRealSellQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "costPrice", ref position.m_dblCostPrice);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "lastPrice", ref position.m_dblLastPrice);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "marketValue", ref position.m_dblMarketValue);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "incomeBalance", ref position.m_dblIncomeBalance);

            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "stockName", out position.m_strStockName);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "direction", out position.m_strDirection);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "positionDate", out position.m_strPositionDate);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(hCats, "hedgeFlag", out position.m_strHedgeFlag);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "longFrozen", ref position.m_nLongFrozen);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "shortFrozen", ref position.m_nShortFrozen);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "useMargin", ref position.m_dblUseMargin);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "positionCost", ref position.m_dblPositionCost);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "closeProfit", ref position.m_dblCloseProfit);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "ydPosition", ref position.m_nYdPosition);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "openVolume", ref position.m_nOpenVolume);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "closeVolume", ref position.m_nCloseVolume);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "openAmount", ref position.m_dblOpenAmount);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "closeAmount", ref position.m_dblCloseAmount);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "todayPosition", ref position.m_nTodayPosition);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "closeProfitByDate", ref position.m_dblCloseProfitByDate);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "closeProfitByTrade", ref position.m_dblCloseProfitByTrade);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "holdQty", ref position.m_dblHoldQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "realOpenQty", ref position.m_dblRealOpenQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "realDropQty", ref position.m_dblRealDropQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "entrustDropQty", ref position.m_dblEntrustDropQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "openAvgPrice", ref position.m_dblOpenAvgPrice);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "buyAvgQty", ref position.m_dblBuyAvgQty);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "avgIncomeBalance", ref position.m_dblAvgIncomeBalance);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "exerciseIncome", ref position.m_dblExerciseIncome);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(hCats, "dutyUsedBail", ref position.m_dblDutyUsedBail);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "purchaseableQtyForEtf", ref position.m_nPurchaseableQtyForEtf);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "redeemableQtyofEtf", ref position.m_nRedeemableQtyofEtf);
            CATSAPI_CSharp.CATSAPI.CATSAPI_GetInt64Field(hCats, "ydFrozenQty", ref position.m_nYdFrozenQty);

            return 0;
        }

        /// <summary>
        /// Registered as the push handler in both subscribe calls; pArg is not read, and all data
        /// comes from the result set the push leaves on the manager's handle.
        /// </summary>
        private void PubAssetUpdateCallback(IntPtr pArg)
        {
            // A non-zero fetch result means there is no readable push result, so nothing is cached
            // or notified.
            if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_AssetUpdateResult(bizManager.GetHandle()) != 0)
            {
                return;
            }

            // Each row of the outer result is one account; the loop ends when GetNext returns
            // non-zero.
            while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                string acct;
                string acctType;
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out acctType);
                CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out acct);
                // A new object is built for every account row, so each cache update stores a fresh
                // snapshot rather than changing the previous one.
                CATSBizTradeAcctInfo bizTradeAcctInfo = new CATSBizTradeAcctInfo();
                bizTradeAcctInfo.m_strAcctType = acctType;
                bizTradeAcctInfo.m_strAcct = acct;

                // If the fund set cannot be fetched, continue skips that account's positions,
                // cache update and notification, and moves on to the next account row.
                if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_AssetUpdateResult_Funds(bizManager.GetHandle()) != 0)
                {
                	continue;
                }

                // Each fund row is read into a new fund object from the handle's current row.
                while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    CATSBizTradeAcctFund bizTradeAcctFund = new CATSBizTradeAcctFund();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "moneyType", out bizTradeAcctFund.m_strMoneyType);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "currentBalance", ref bizTradeAcctFund.m_dblCurrentBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enabledBalance", ref bizTradeAcctFund.m_dblEnabledBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fundAcct", out bizTradeAcctFund.m_strFundAcct);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "extAcct", out bizTradeAcctFund.m_strExtAcct);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "deposit", ref bizTradeAcctFund.m_dblDeposit);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "withdraw", ref bizTradeAcctFund.m_dblWithdraw);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenMargin", ref bizTradeAcctFund.m_dblFrozenMargin);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenCash", ref bizTradeAcctFund.m_dblFrozenCash);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "currMargin", ref bizTradeAcctFund.m_dblCurrMargin);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "closeProfit", ref bizTradeAcctFund.m_dblCloseProfit);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "positionProfit", ref bizTradeAcctFund.m_dblPositionProfit);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "beginBalance", ref bizTradeAcctFund.m_dblBeginBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fetchBalance", ref bizTradeAcctFund.m_dblFetchBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenBalance", ref bizTradeAcctFund.m_dblFrozenBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "unfrozenBalace", ref bizTradeAcctFund.m_dblUnfrozenBalace);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preBalance", ref bizTradeAcctFund.m_dblPreBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preMargin", ref bizTradeAcctFund.m_dblPreMargin);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preDeposit", ref bizTradeAcctFund.m_dblPreDeposit);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preCredit", ref bizTradeAcctFund.m_dblPreCredit);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preMortgage", ref bizTradeAcctFund.m_dblPreMortgage);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "mortgage", ref bizTradeAcctFund.m_dblMortgage);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "credit", ref bizTradeAcctFund.m_dblCredit);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenCommission", ref bizTradeAcctFund.m_dblFrozenCommission);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "commission", ref bizTradeAcctFund.m_dblCommission);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dynamicEquity", ref bizTradeAcctFund.m_dblDynamicEquity);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "optionCloseProfile", ref bizTradeAcctFund.m_dblOptionCloseProfile);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enableBailBalance", ref bizTradeAcctFund.m_dblEnableBailBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usedBailBalance", ref bizTradeAcctFund.m_dblUsedBailBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usedPurBalance", ref bizTradeAcctFund.m_dblUsedPurBalance);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enablePurBalace", ref bizTradeAcctFund.m_dblEnablePurBalace);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "netBuyAmount", ref bizTradeAcctFund.m_dblNetBuyAmount);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "withdrawnRate", ref bizTradeAcctFund.m_dblWithdrawnRate);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "filledRate", ref bizTradeAcctFund.m_dblFilledRate);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "rejectedRate", ref bizTradeAcctFund.m_dblRejectedRate);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "clearAmt", ref bizTradeAcctFund.m_dblClearAmt);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "adjustAmt", ref bizTradeAcctFund.m_dblAdjustAmt);

                    // Keyed by money type, so two fund rows with the same moneyType leave only the
                    // one read last.
                    bizTradeAcctInfo.m_mFundInfo[bizTradeAcctFund.m_strMoneyType] = bizTradeAcctFund;
                }

                // Unlike the fund fetch, a failed position fetch only skips this block, and the
                // account is still cached and notified with its funds alone.
                if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Fetch_AssetUpdateResult_Positions(bizManager.GetHandle()) == 0)
                {
                    while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSBizTradeAcctPosition positionInfo = new CATSBizTradeAcctPosition();
                        ReadPositonInfo(bizManager.GetHandle(), positionInfo);
                        // The key combines the position with the account type read for this
                        // account; a row producing a key already present replaces the earlier
                        // entry.
                        String sKey = positionInfo.GetPositionKey(acctType);
                        bizTradeAcctInfo.m_mPositionInfo[sKey] = positionInfo;
                    }
                }

                // The cache is written before the notification is raised, so anything consulting
                // the cache from the notification already sees this snapshot.
                bizManager.GetCatsAcctManager().UpdateAssetCache(acctType, acct, bizTradeAcctInfo);
                bizManager.GetCatsAcctManager().AssetUpdateNotify(bizTradeAcctInfo);
            }
        }

        /// <summary>
        /// The whole call runs under m_Mutex; retVal is created once and captured by the response
        /// callback, so the callback reports the same nId, arg and retVal set here. Apart from the
        /// thrown exception, the method returns 0.
        /// </summary>
        public int SubAssetUpdate(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // Only the first subscriber, while the flag is unset, sends a native subscription
                // request.
                if (!m_bSubFlag)
                {
                    // PreSub is called first, then the account setup and the two parameters, all
                    // on the shared handle; holding the lock keeps another call on this holder
                    // from interleaving its own parameters before Subscribe sends them.
                    CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_AssetUpdate(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);
                    // The lambda is the response callback for this request and is given pAnsArg as
                    // an IntPtr, but it uses the captured retVal, which already carries pAnsArg.
                    if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_AssetUpdate(bizManager.GetHandle(),
                      PubAssetUpdateCallback, new IntPtr(), (IntPtr param)=>{
                          string errMsg = "";
                            int err = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                            // A response error undoes this caller's subscription: DecSubCnt
                            // reverses the IncSubCnt already done on the calling path, for example
                            // a count of 0 goes to 1 on the call and back to 0 here, and
                            // SubCanceled is called.
                            if (err != 0)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }
                            // The caller receives the error code and message from the handle's
                            // last error, with 0 meaning success.
                            retVal.nRetCode = err;
                            retVal.sErrorMsg = errMsg;
                            // An exception from the caller's callback is logged and not allowed to
                            // escape into the native callback.
                            try
                            {
                                pAnsCB(retVal);
                             }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }
                    },new IntPtr(pAnsArg)) != 0)
                    {
                        // A non-zero Subscribe result means the request was not sent; the last
                        // error is logged and thrown as a CATSBizException, so IncSubCnt and
                        // SubSuccess are skipped and the lock is released as the exception leaves.
                        string errMsg="";
                        int err = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(),out errMsg);
                        CATSAPI_CSharp.CATSAPI.logerror("SubAssetUpdate {0} failed({1})", m_sAcctId, errMsg);
                        CATSBizException e = new CATSBizException();
                        e.ErrorCode = err;
                        e.ErrorMsg = errMsg;
                        e.Level = ExceptionLevel.Normal;
                        throw e;
                    }
                    // SubSuccess is called as soon as the request is accepted, before any
                    // response, and again by the response callback when the response carries no
                    // error.
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the handle's last error is reset to 0 and the caller is
                    // answered at once on its own thread, still under the lock, without any native
                    // request.
                    CATSAPI_CSharp.CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
                // Runs on both the first-subscriber and the already-subscribed paths, so each
                // SubAssetUpdate call that does not throw adds one to the count.
                IncSubCnt();
            }

            return 0;
        }

        /// <summary>
        /// Sends the same native subscription as the first-subscriber path but does not check
        /// m_bSubFlag, change the count or call SubSuccess; the outcome is only logged and 0 is
        /// returned in every case.
        /// </summary>
        public int ReSubAssetUpdate()
        {
            lock (m_Mutex)
            {
                CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_PreSub_AssetUpdate(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);
                // This response callback reads the handle's last error and only logs failure or
                // success through the error log; no caller callback is involved.
                if (CATSAPI_CSharp.CATSAPI_Trade.CATSAPI_Subscribe_AssetUpdate(bizManager.GetHandle(),
                    PubAssetUpdateCallback, new IntPtr(), (IntPtr param)=>{
                              string errMsg="";
                            int err = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(),out errMsg);
                            if (err != 0)
                            {
                                CATSBizManager.CATSBiz_logerror("ReSubAssetUpdate {0} {1} failed[{2}]",m_sAcctType,m_sAcctId,errMsg);
                            }
                            else
                            {
                                CATSBizManager.CATSBiz_logerror("ReSubAssetUpdate {0} {1} success",m_sAcctType,m_sAcctId);
                            }
                    }, new IntPtr())!=0)
                {
                    // A non-zero Subscribe result here is logged and otherwise ignored, with no
                    // exception thrown, unlike SubAssetUpdate.
                    string errMsg="";
                    int err = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(),out errMsg);
                    CATSAPI_CSharp.CATSAPI.logerror("ReSubAssetUpdate {0} {1} failed({2})",m_sAcctType,m_sAcctId,errMsg);
                }
            }
            return 0;
        }
    }
}
