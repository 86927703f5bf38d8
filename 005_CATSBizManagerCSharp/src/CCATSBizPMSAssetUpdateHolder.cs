/*
 * Keeps one reference-counted subscription to asset updates for the account held in m_sAcctType
 * and m_sAcctId, which the caller sets before subscribing. SubPMSAssetUpdate stages PreSub, the
 * account and the parameters on bizManager's handle. It subscribes only for the first caller and
 * answers later callers at once, with the base holder's m_bSubFlag, m_nSubCnt and m_Mutex carrying
 * that state. Each push runs PubPMSAssetUpdateCallback, which reads an account header row and then
 * the funds and positions result sets through the same handle. From these it builds one
 * CATSBizPMSTradeAcctInfo, stores it in the account manager's cache and then notifies.
 * ReSubPMSAssetUpdate sends the subscription again and only logs the result.
 */
using CATSAPI_CSharp;
using System;

namespace CATSBizManager_CSharp
{
    class CCATSBizPMSAssetUpdateHolder : CCATSBizSubHolder
    {
        CATSBizManager bizManager;

        /// <summary>
        /// Sent as the acctType parameter by both subscribe methods, exactly as stored; nothing
        /// here checks it.
        /// </summary>
        public string m_sAcctType;
        /// <summary>
        /// Sent as the acct parameter alongside m_sAcctType, and also written into the subscribe
        /// failure logs.
        /// </summary>
        public string m_sAcctId;

        public CCATSBizPMSAssetUpdateHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, count and account fields; bizManager keeps its default.
        /// </summary>
        public CCATSBizPMSAssetUpdateHolder(CCATSBizPMSAssetUpdateHolder holder)
        {
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
            this.m_sAcctType = holder.m_sAcctType;
            this.m_sAcctId = holder.m_sAcctId;
        }

        /// <summary>
        /// Reads the handle's current row straight into position's fields through out and ref,
        /// covering the common fields and the futures ones below. Getter return codes are ignored
        /// and the result is always 0, so a field a row lacks keeps the value position already
        /// held.
        /// </summary>
        static int ReadPositonInfo(IntPtr hCats, CATSBizPMSTradeAcctPosition position)
        {
            CATSAPI.CATSAPI_GetCStrField(hCats, "symbol", out position.m_strSymbol);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "currentQty", ref position.m_nCurrentQty);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "enabledQty", ref position.m_nEnabledQty);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "frozenQty", ref position.m_nFrozenQty);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "unfrozenQty", ref position.m_nUnfrozenQty);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "beginQty", ref position.m_nBeginQty);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "realBuyQty", ref position.m_nRealBuyQty);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "realSellQty", ref position.m_nRealSellQty);
            CATSAPI.CATSAPI_GetFloatField(hCats, "costPrice", ref position.m_dblCostPrice);
            CATSAPI.CATSAPI_GetFloatField(hCats, "lastPrice", ref position.m_dblLastPrice);
            CATSAPI.CATSAPI_GetFloatField(hCats, "marketValue", ref position.m_dblMarketValue);
            CATSAPI.CATSAPI_GetFloatField(hCats, "incomeBalance", ref position.m_dblIncomeBalance);
            CATSAPI.CATSAPI_GetCStrField(hCats, "stockName", out position.m_strStockName);

            // 期货特有字段
            CATSAPI.CATSAPI_GetCStrField(hCats, "direction", out position.m_strDirection);
            CATSAPI.CATSAPI_GetCStrField(hCats, "positionDate", out position.m_strPositionDate);
            CATSAPI.CATSAPI_GetCStrField(hCats, "hedgeFlag", out position.m_strHedgeFlag);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "longFrozen", ref position.m_nLongFrozen);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "shortFrozen", ref position.m_nShortFrozen);
            CATSAPI.CATSAPI_GetFloatField(hCats, "useMargin", ref position.m_dblUseMargin);
            CATSAPI.CATSAPI_GetFloatField(hCats, "positionCost", ref position.m_dblPositionCost);
            CATSAPI.CATSAPI_GetFloatField(hCats, "closeProfit", ref position.m_dblCloseProfit);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "ydPosition", ref position.m_nYdPosition);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "openVolume", ref position.m_nOpenVolume);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "closeVolume", ref position.m_nCloseVolume);
            CATSAPI.CATSAPI_GetFloatField(hCats, "openAmount", ref position.m_dblOpenAmount);
            CATSAPI.CATSAPI_GetFloatField(hCats, "closeAmount", ref position.m_dblCloseAmount);
            CATSAPI.CATSAPI_GetInt64Field(hCats, "todayPosition", ref position.m_nTodayPosition);
            CATSAPI.CATSAPI_GetFloatField(hCats, "closeProfitByDate", ref position.m_dblCloseProfitByDate);
            CATSAPI.CATSAPI_GetFloatField(hCats, "closeProfitByTrade", ref position.m_dblCloseProfitByTrade);
            CATSAPI.CATSAPI_GetFloatField(hCats, "holdQty", ref position.m_dblHoldQty);
            CATSAPI.CATSAPI_GetFloatField(hCats, "realOpenQty", ref position.m_dblRealOpenQty);
            CATSAPI.CATSAPI_GetFloatField(hCats, "realDropQty", ref position.m_dblRealDropQty);
            CATSAPI.CATSAPI_GetFloatField(hCats, "entrustDropQty", ref position.m_dblEntrustDropQty);
            CATSAPI.CATSAPI_GetFloatField(hCats, "openAvgPrice", ref position.m_dblOpenAvgPrice);
            CATSAPI.CATSAPI_GetFloatField(hCats, "buyAvgQty", ref position.m_dblBuyAvgQty);
            CATSAPI.CATSAPI_GetFloatField(hCats, "avgIncomeBalance", ref position.m_dblAvgIncomeBalance);
            CATSAPI.CATSAPI_GetFloatField(hCats, "exerciseIncome", ref position.m_dblExerciseIncome);
            CATSAPI.CATSAPI_GetFloatField(hCats, "dutyUsedBail", ref position.m_dblDutyUsedBail);


            return 0;
        }
        void PubPMSAssetUpdateCallback(IntPtr pArg)
        {
            // Runs on each push. A failed fetch logs the failure and drops the push, so the cache
            // and listeners see nothing.
            if (CATSAPI_Trade.CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult(bizManager.GetHandle()) != 0)
            {
                CATSAPI.logerror("CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult failed");
                return;
            }

            // Only one row is read here (if, not while); it carries the account type and id. With
            // no row, the push is dropped silently.
            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                string acct;
                string type;
                // type and acct are read before the funds fetch below, which moves the handle onto
                // another result set. type is the pushed type, not m_sAcctType.
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out type);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out acct);

                CATSBizPMSTradeAcctInfo info = new CATSBizPMSTradeAcctInfo();
                info.m_strAcctType = type;
                info.m_strAcct = acct;

                // A failed funds fetch is only logged. Positions are still read, so info can reach
                // the cache with an empty fund map.
                if (CATSAPI_Trade.CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Funds(bizManager.GetHandle()) != 0)
                {
                    CATSAPI.logerror("CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Funds failed");
                }
                else
                {
                    // One fund record per row. As in ReadPositonInfo, unchecked getters leave a
                    // missing field at the new object's default.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSBizPMSTradeAcctFund fund = new CATSBizPMSTradeAcctFund();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "moneyType", out fund.m_strMoneyType);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "currentBalance", ref fund.m_dblCurrentBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enabledBalance", ref fund.m_dblEnabledBalance);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fundAcct", out fund.m_strFundAcct);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "deposit", ref fund.m_dblDeposit);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "withdraw", ref fund.m_dblWithdraw);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenMargin", ref fund.m_dblFrozenMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenCash", ref fund.m_dblFrozenCash);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "currMargin", ref fund.m_dblCurrMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "closeProfit", ref fund.m_dblCloseProfit);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "positionProfit", ref fund.m_dblPositionProfit);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "beginBalance", ref fund.m_dblBeginBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "fetchBalance", ref fund.m_dblFetchBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenBalance", ref fund.m_dblFrozenBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "unfrozenBalace", ref fund.m_dblUnfrozenBalace);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preBalance", ref fund.m_dblPreBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preMargin", ref fund.m_dblPreMargin);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preDeposit", ref fund.m_dblPreDeposit);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preCredit", ref fund.m_dblPreCredit);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "preMortgage", ref fund.m_dblPreMortgage);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "mortgage", ref fund.m_dblMortgage);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "credit", ref fund.m_dblCredit);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "frozenCommission", ref fund.m_dblFrozenCommission);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "commission", ref fund.m_dblCommission);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "dynamicEquity", ref fund.m_dblDynamicEquity);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "optionCloseProfile", ref fund.m_dblOptionCloseProfile);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enableBailBalance", ref fund.m_dblEnableBailBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usedBailBalance", ref fund.m_dblUsedBailBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "usedPurBalance", ref fund.m_dblUsedPurBalance);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "enablePurBalace", ref fund.m_dblEnablePurBalace);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "netBuyAmount", ref fund.m_dblNetBuyAmount);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "withdrawnRate", ref fund.m_dblWithdrawnRate);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "filledRate", ref fund.m_dblFilledRate);
                        CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "rejectedRate", ref fund.m_dblRejectedRate);
                        // Keyed by moneyType; a later row with the same money type replaces the
                        // earlier one.
                        info.m_mFundInfo[fund.m_strMoneyType] = fund;
                    }

                }

                // Positions are fetched whether or not the funds fetch succeeded.
                if (CATSAPI_Trade.CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Positions(bizManager.GetHandle()) != 0)
                {
                    CATSAPI.logerror("CATSAPI_Fetch_PMSTrdAcctAssetUpdateResult_Positions failed");
                }
                else
                {
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSBizPMSTradeAcctPosition position = new CATSBizPMSTradeAcctPosition();
                        ReadPositonInfo(bizManager.GetHandle(), position);
                        String strSymbol = position.m_strSymbol;
                        // Positions are keyed by symbol, except for future, credit and option
                        // accounts, which use GetFutureKey. A repeated key keeps the last row
                        // read.
                        if (CATSBizBase.IsFutureAcct(type) || CATSBizBase.IsCreditAcct(type) || CATSBizBase.IsOptionAcct(type))
                        {
                            strSymbol = position.GetFutureKey();
                        }
                        info.m_mPositionInfo[strSymbol] = position;
                    }
                }

                // The cache is updated before the notify, so by the time PMSAssetUpdateNotify
                // runs, info is already stored under this type and acct.
                bizManager.GetCatsAcctManager().UpdatePMSAssetCache(type, acct, info);
                bizManager.GetCatsAcctManager().PMSAssetUpdateNotify(info);
            }
        }
        public int SubPMSAssetUpdate(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            // The lock keeps the flag and count check, the request and the count change together.
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                // The completion lambda below captures retVal and fills in its code and message
                // when the server answers.
                retVal.arg = pAnsArg;

                // Only the first caller reaches the server. With a count of 1, a second call takes
                // the else branch, is answered at once and leaves the count at 2.
                if (!m_bSubFlag)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_PMSTrdAcctAssetUpdate(bizManager.GetHandle());

                    bizManager.SetCatsAcct();

                    // The stored account is staged between PreSub and Subscribe; both values are
                    // sent as they stand.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);

                    if (CATSAPI_Trade.CATSAPI_Subscribe_PMSTrdAcctAssetUpdate(
                        bizManager.GetHandle(), PubPMSAssetUpdateCallback, System.IntPtr.Zero,
                            x => {
                                string errMsg;
                                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                                if (nRetCode != 0)
                                {
                                    DecSubCnt();
                                    SubCanceled();
                                }
                                else
                                {
                                    SubSuccess();
                                }
                                retVal.nRetCode = nRetCode;
                                retVal.sErrorMsg = errMsg;
                                try { pAnsCB(retVal); } catch (Exception e) { CATSBizManager.CATSBiz_logerror(e.ToString()); }
                            }, (IntPtr)pAnsArg) != 0)
                    {
                        // A nonzero return means the request was not sent. Throwing here leaves
                        // the lock before IncSubCnt, so the count does not rise.
                        String sError;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("SubPMSAssetUpdate {0} failed({1})", m_sAcctId, sError);
                        CATSBizException be = new CATSBizException();
                        be.ErrorCode = nRetCode;
                        be.ErrorMsg = sError;
                        be.Level = ExceptionLevel.Normal;
                        throw be;
                    }
                    // Marked subscribed before the server confirms; the completion lambda reverses
                    // this on an error.
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the last error is reset to 0, and the callback runs
                    // synchronously with success.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try { pAnsCB(retVal); } catch (Exception e) { CATSBizManager.CATSBiz_logerror(e.ToString()); }
                }
                // Each call that gets this far adds one, whether it created the subscription or
                // joined it.
                IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// Checks neither m_bSubFlag nor the count and sends no unsubscribe first. It re-sends the
        /// subscription for the stored account and leaves the flag and count unchanged.
        /// </summary>
        public int ReSubPMSAssetUpdate()
        {
            lock (m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_PMSTrdAcctAssetUpdate(bizManager.GetHandle());

                bizManager.SetCatsAcct();

                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcctId);

                if (CATSAPI_Trade.CATSAPI_Subscribe_PMSTrdAcctAssetUpdate(
                    bizManager.GetHandle(), PubPMSAssetUpdateCallback, System.IntPtr.Zero,
                        x => {
                            string errMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                            if (nRetCode != 0)
                            {
                                CATSBizManager.CATSBiz_logerror("ReSubPMSAssetUpdate {0} {1} failed[{2}]", m_sAcctType, m_sAcctId, errMsg);
                            }
                            else
                            {
                                CATSBizManager.CATSBiz_logerror("ReSubPMSAssetUpdate {0} {1} success", m_sAcctType, m_sAcctId);
                            }

                        }, System.IntPtr.Zero) != 0)
                {
                    // A send failure is logged with the account; nothing is thrown and 0 is
                    // returned.
                    String sError;
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    CATSAPI.logerror("ReSubPMSAssetUpdate {0} {1} failed({2})", m_sAcctType, m_sAcctId, sError);
                }
            }
            return 0;
        }
    }
}; // namespace CATSBizManager_CSharp
