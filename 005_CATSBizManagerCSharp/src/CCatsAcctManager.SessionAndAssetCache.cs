/*
 * Sends account-level requests (connect, login, logout, sub-account add and delete, password
 * change) to the native CATS API and keeps the in-memory account and asset caches in step with
 * what comes back. Each request method calls Prepare, sets its parameters with SetParam on the
 * handle from bizManager.GetHandle(), takes a sequence id and builds a CRetVal. It then calls
 * Execute with a lambda that reads GetLastError, fetches and reads result rows with GetNext,
 * updates the caches and calls the caller's callback. The id is returned at once so the caller can
 * match it to the later callback. The cache methods merge pushed fund, position and detail
 * snapshots into the cached account under _catsAcctMutex, with _AssetUpdateMutex,
 * _OrderUpdateMutex and _PMSAssetUpdateMutex guarding the other maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSAPI_CSharp;


namespace CATSBizManager_CSharp
{
    public partial class CCatsAcctManager : CATSBizBase
    {






        #region CatsConnect

        /// <summary>
        /// Sends the connection request with the client, address, credential and trading and quote
        /// server parameters, and returns the sequence id before any reply. The callback gets a
        /// CATSBizCatsClientUpdateInfo that is filled only when the error code is 0 and a result
        /// row exists; otherwise its fields keep their defaults.
        /// </summary>
        public long CatsConnect(CatsConnectReqField catsConnReqField, T_CatsBizNotify<CATSBizCatsClientUpdateInfo> rspCallBack, long arg = 0)
        {
            // Prepare comes first; the SetParam calls below then fill its parameters on the same
            // handle, so the order Prepare, SetParam, Execute must hold.
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_CatsConnect(bizManager.GetHandle());

            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsClient", catsConnReqField.catsClient);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcPhyAddr", catsConnReqField.srcPhyAddr);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "srcIpAddr", catsConnReqField.srcIpAddr);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "serverName", catsConnReqField.serverName);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "user", catsConnReqField.user);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "password", catsConnReqField.password);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradingServerAddr", catsConnReqField.tradingServerAddr);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "tradingServerPort", catsConnReqField.tradingServerPort);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "hqServerAddr", catsConnReqField.hqServerAddr);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "hqServerPort", catsConnReqField.hqServerPort);


            // The id is taken before Execute so the same value is returned here and carried in
            // retVal.nId, which the callback and the log lines use to tie the reply to this call.
            long nId = bizManager.GetNextSequence();

            // Created outside the lambda so the callback fills and returns this same object
            // through retVal.retVal.
            CATSBizCatsClientUpdateInfo _catsClientInfo = new CATSBizCatsClientUpdateInfo();
            CRetVal<CATSBizCatsClientUpdateInfo> retVal = new CRetVal<CATSBizCatsClientUpdateInfo>();
            retVal.nId = nId;
            retVal.retVal = _catsClientInfo;
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CatsConnect({0}):trade={1}:{2},hq={3}:{4}", retVal.nId, catsConnReqField.tradingServerAddr, catsConnReqField.tradingServerPort, catsConnReqField.hqServerAddr, catsConnReqField.hqServerPort));

            // A nonzero return from Execute sends control to BizAfterExecCheck at Normal level;
            // nId is returned in either case.
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_CatsConnect(bizManager.GetHandle(), (x) =>
            {
                int nErrorCode = 0;
                String sError;
                // The error code is read first; only 0 leads to reading the result, and sError
                // goes to the caller unchanged on success or failure.
                nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                CATSBizCatsClientUpdateInfo catsClientUpdateInfo = _catsClientInfo;
                CATSBizManager.CATSBiz_loginfo(string.Format("Biz CatsConnect({0}) CB {1},{2}", retVal.nId, nErrorCode, sError));
                if (nErrorCode == 0)
                {

                    CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_CatsConnectResult(bizManager.GetHandle());
                    // Only the first result row is read here; CatsLogin loops over all rows
                    // instead.
                    if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "latestClientVersion", out catsClientUpdateInfo.m_sLatestClientVersion);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "updateServerUsername", out catsClientUpdateInfo.m_sUpdateServerUsername);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "updateServerPassword", out catsClientUpdateInfo.m_sUpdateServerPassword);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "updateServerIP", out catsClientUpdateInfo.m_sUpdateServerIP);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "updateServerPort", out catsClientUpdateInfo.m_sUpdateServerPort);
                        CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "updateFileUrl", out catsClientUpdateInfo.m_sUpdateFileUrl);

                        CATSAPI_CSharp.CATSAPI.logdebug("latestClientVersion:{0} updateServerIP:{1} upateServerPort:{2} upateFileUrl:{3}", catsClientUpdateInfo.m_sLatestClientVersion, catsClientUpdateInfo.m_sUpdateServerIP, catsClientUpdateInfo.m_sUpdateServerPort, catsClientUpdateInfo.m_sUpdateFileUrl);
                        // The update info is stored in the account manager before the callback
                        // runs, so the callback can already read it from there.
                        bizManager.GetCatsAcctManager().InitCatsClientUpdateInfo(catsClientUpdateInfo);

                    }
                }
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sError;
                // Unlike the other request methods, arg is written inside the callback rather than
                // before Execute; the value is the same either way.
                retVal.arg = arg;
                // Runs on success and failure alike; this call is not wrapped in try/catch, unlike
                // the sub-account and password methods, so an exception from it is not caught
                // here.
                rspCallBack(retVal);

                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        #endregion

        #region CatsLogin

        /// <summary>
        /// Logs in with the account, password, identity string and version, and returns the
        /// sequence id at once. The callback gets a CATSBizCatsAcctInfo holding only the name and
        /// account type; this method stores nothing in the manager.
        /// </summary>
        public long CatsLogin(CatsLoginReqField catsLoginReqField, T_CatsBizNotify<CATSBizCatsAcctInfo> rspCallBack, long arg = 0)
        {

            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_CatsLogin(bizManager.GetHandle());

            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsAcct", catsLoginReqField.catsAcct);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catsPassword", catsLoginReqField.catsPassword);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "identityString", catsLoginReqField.identityString);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "wealthCatsVersion", catsLoginReqField.wealthCatsVersion);

            long nId = bizManager.GetNextSequence();
            CATSBizCatsAcctInfo catsAcctInfo = new CATSBizCatsAcctInfo();
            CRetVal<CATSBizCatsAcctInfo> retVal = new CRetVal<CATSBizCatsAcctInfo>();
            retVal.nId = nId;
            retVal.retVal = catsAcctInfo;
            retVal.arg = arg;


            CATSBizManager.CATSBiz_loginfo(string.Format("Biz CatsLogin({0}):catsAcct={1}", retVal.nId, catsLoginReqField.catsAcct));
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_CatsLogin(bizManager.GetHandle(), (x) =>
                {
                    int nErrorCode = 0;
                    String sError;
                    nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    CATSBizManager.CATSBiz_loginfo(string.Format("Biz CatsLogin({0}) CB {1},{2}", retVal.nId, nErrorCode, sError));
                    if (nErrorCode == 0)
                    {
                        CATSBizManager.CATSBiz_loginfo("Biz CatsLogin CB Begin");
                        CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_CatsLoginResult(bizManager.GetHandle());
                        // Every result row writes the same two fields, so with several rows the
                        // last row's values are the ones returned.
                        while (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsName", out catsAcctInfo.m_sClientName);
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcctType", out catsAcctInfo.m_sClientType);
                        }
                        CATSBizManager.CATSBiz_loginfo("Biz CatsLogin CB End");


                    }
                    retVal.nRetCode = nErrorCode;
                    retVal.sErrorMsg = sError;
                    rspCallBack(retVal);
                    return;
                }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nId;
        }

        #endregion

        #region CatsLogout

        /// <summary>
        /// Logs out with no request parameters; arg is fixed at 0, so the callback's retVal.arg is
        /// 0.
        /// </summary>
        public long CatsLogout(T_CatsBizNotify<int> rspCallBack)
        {
            long arg = 0;
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_CATSAcctLogout(bizManager.GetHandle());
            // SetCatsAcct is called right after Prepare, as in the sub-account and password
            // methods.
            bizManager.SetCatsAcct();


            long nId = bizManager.GetNextSequence();
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nId;
            retVal.retVal = 0;
            retVal.arg = arg;

            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_CATSAcctLogout(bizManager.GetHandle(), (x) =>
                {
                    int nErrorCode = 0;
                    String sError = "";
                    nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nErrorCode == 0)
                    {
                        // Only a successful reply clears the logged-in flag; on failure it is left
                        // as it was.
                        bizManager.CATSLogined(false);
                    }
                    retVal.nRetCode = nErrorCode;
                    retVal.sErrorMsg = sError;
                    rspCallBack(retVal);
                    return;
                }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }
        #endregion

        #region RemoveSubAcct
        /// <summary>
        /// Removes the cached sub-account matching both type and id, and the first credit fund
        /// entry whose fund account is sAcctId when sAcctType is a credit type (the entry's own
        /// type is not compared). Each loop stops at its first match, so duplicates after it stay.
        /// If either list had a match, the asset and order update holders for that account key are
        /// dropped too and 0 is returned; otherwise -1 and nothing else changes.
        /// </summary>
        public int RemoveSubAcct(String sAcctType, String sAcctId)
        {

            bool bExist = false;
            lock (_catsAcctMutex)
            {
                for (int i = 0; i < _catsAcctInfo.vSubAccts.Count; ++i)
                {
                    CATSBizTradeAcctInfo acctInfo = _catsAcctInfo.vSubAccts[i];
                    if (acctInfo.m_strAcctType == sAcctType
                        && acctInfo.m_strAcct == sAcctId)
                    {
                        _catsAcctInfo.vSubAccts.RemoveAt(i);
                        bExist = true;
                        break;
                    }
                }
                for (int i = 0; i < _catsAcctInfo.vCreditAccts.Count; ++i)
                {
                    CATSBizCreditAcctFund acctInfo = _catsAcctInfo.vCreditAccts[i];
                    if (CATSBizBase.IsCreditAcct(sAcctType)
                        && acctInfo.m_strFundAcct == sAcctId)
                    {
                        _catsAcctInfo.vCreditAccts.RemoveAt(i);
                        bExist = true;
                        break;
                    }
                }
            }
            // The holder maps are cleared only when something was found in the account lists, so
            // holders for an account absent from both lists are kept.
            if (bExist)
            {

                CATSSubAcct subAcct = new CATSSubAcct();
                subAcct.acctType = sAcctType;
                subAcct.acct = sAcctId;

                // Each holder lock is taken after _catsAcctMutex has been released, so this method
                // never holds two of these locks together.
                lock (_AssetUpdateMutex)
                {
                    CCATSBizAssetUpdateHolder updateHolder;
                    if (_AssetUpdateHolderMap.TryGetValue(subAcct.GetKey(), out updateHolder))
                    {
                        _AssetUpdateHolderMap.Remove(subAcct.GetKey());
                    }
                }

                lock (_OrderUpdateMutex)
                {
                    CCATSBizOrderUpdateHolder orderHolder;
                    if (_OrderUpdateHolderMap.TryGetValue(subAcct.GetKey(), out orderHolder))
                    {
                        _OrderUpdateHolderMap.Remove(subAcct.GetKey());
                    }
                }



                return 0;
            }
            return -1;
        }


        #endregion

        #region UpdateAssetCache

        /// <summary>
        /// Linear search for the first sub-account matching both type and id, or null. It returns
        /// the cached object itself, so the caller's edits go straight into the cache; the callers
        /// shown hold _catsAcctMutex while using it.
        /// </summary>
        private CATSBizTradeAcctInfo GetTradeAcctInfo(String sAcctType, String sAcctId, CATSBizCatsAcctInfo catsAcctInfo)
        {
            CATSBizTradeAcctInfo acctInfo = null;
            for (int i = 0; i < catsAcctInfo.vSubAccts.Count(); ++i)
            {
                CATSBizTradeAcctInfo acct = catsAcctInfo.vSubAccts[i];
                if (acct.m_strAcctType == sAcctType
                    && acct.m_strAcct == sAcctId)
                {
                    acctInfo = acct;
                    break;
                }
            }
            return acctInfo;
        }


        /// <summary>
        /// Merges a pushed snapshot into the cached sub-account under _catsAcctMutex, returning -1
        /// and logging an error when the account is not cached, else 0. Incoming fund and position
        /// objects are stored into the cache maps as they are, after carrying over the cached
        /// market-derived values and quantity caches; keys not in the snapshot keep their old
        /// entries. It then recomputes market values for the pushed positions.
        /// </summary>
        public int UpdateAssetCache(String sAcctType, String sAcctId, CATSBizTradeAcctInfo tradeAcctInfo)
        {
            lock (_catsAcctMutex)
            {
                CATSBizTradeAcctInfo tradeAcctInfoCache = GetTradeAcctInfo(sAcctType, sAcctId, _catsAcctInfo);
                if (tradeAcctInfoCache == null)
                {
                    CATSBizManager.CATSBiz_logerror("本地找不到此交易账户:{0},{1}", sAcctType, sAcctId);
                    return -1;
                }

                CATSBizCreditAcctFund creditAcctFund = GetCreditAcct(sAcctType, sAcctId, _catsAcctInfo);
                // Only non-SELREVEX credit accounts that have a cached credit fund copy the
                // withdrawable balance, and only from the fund entry under key "0". Other fund
                // keys never feed the credit record.
                if (creditAcctFund != null && CATSBizBase.IsCreditAcct(sAcctType) && !CATSBizBase.IsSELREVEXCreditAcct(sAcctType)
                    && tradeAcctInfo.m_mFundInfo.ContainsKey("0"))
                {
                    // For example a pushed fund "0" with m_dblFetchBalance 5000 sets the credit
                    // record's withdrawable balance to 5000.
                    creditAcctFund.m_dblFetch_balance = tradeAcctInfo.m_mFundInfo["0"].m_dblFetchBalance;
                }
                foreach (KeyValuePair<string, CATSBizTradeAcctFund> fundPair in tradeAcctInfo.m_mFundInfo)
                {
                    CATSBizTradeAcctFund fund = fundPair.Value;
                    // Every fund in the push is marked updated, whether or not its key is already
                    // cached.
                    fund.m_bHasUpdate = true;
                    CATSBizTradeAcctFund fundCache = null;
                    if (tradeAcctInfoCache.m_mFundInfo.TryGetValue(fundPair.Key, out fundCache))
                    {
                        // For futures accounts the market-computed flag survives the push; when it
                        // is set, the three fields below come from the cache instead of the pushed
                        // values.
                        if (CATSBizBase.IsFutureAcct(sAcctType))
                        {
                            fund.m_bHasUpdateByMarket = fundCache.m_bHasUpdateByMarket;

                            if (fundCache.m_bHasUpdateByMarket) //报盘返回字段手续费、以及资金明细等不可用，通过市值计算算出
                            {
                                fund.m_dblPositionProfit = fundCache.m_dblPositionProfit;
                                fund.m_dblDynamicEquity = fundCache.m_dblDynamicEquity;
                                fund.m_dblEnabledBalance = fundCache.m_dblEnabledBalance;
                            }
                        }
                        // The cached fund is replaced by the incoming object, so any field not
                        // carried over above takes the pushed value.
                        tradeAcctInfoCache.m_mFundInfo[fundPair.Key] = fund;         //直接将此字段全部赋值，此字段的所有信息会在此时推送过来
                    }
                    else
                    {
                        // A fund key seen for the first time starts as not updated by market data.
                        fund.m_bHasUpdateByMarket = false;
                        tradeAcctInfoCache.m_mFundInfo[fundPair.Key] = fund;
                    }
                }




                foreach (KeyValuePair<String, CATSBizTradeAcctPosition> positionPair in tradeAcctInfo.m_mPositionInfo)
                {
                    String positionKey = positionPair.Key;
                    CATSBizTradeAcctPosition position = positionPair.Value;
                    position.m_bHasUpdate = true;   //对于底层rspCallBack返回的position，标记为已更新
                    CATSBizTradeAcctPosition positionCache = null;
                    if (!tradeAcctInfoCache.m_mPositionInfo.TryGetValue(positionKey, out positionCache))
                    {
                        // Debug logging only for keys containing ".CFFEX"; it has no effect on the
                        // merge.
                        if (positionKey.IndexOf(".CFFEX") >= 0)
                        {
                            CATSBizManager.CATSBiz_logdebug("Init position[symbol={0} currentQty={1} enableQty={2} todayQty={3}]", positionKey, position.m_nCurrentQty, position.m_nEnabledQty, position.m_nTodayPosition);
                        }

                        //init 
                        position.m_nCurrentQtyCache_C = position.m_nCurrentQty;
                        // A new position seeds its _C quantity caches from the pushed quantities,
                        // e.g. currentQty 10 gives m_nCurrentQtyCache_C 10; the _S caches keep
                        // whatever the incoming object holds.
                        position.m_nEnabledQtyCache_C = position.m_nEnabledQty;
                        position.m_nTodayPositionCache_C = position.m_nTodayPosition;
                        Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(position.m_strSymbol);

                        // Currency comes from the commodity record and is empty when the symbol
                        // has no commodity.
                        position.m_strCurrency_C = commodity != null ? commodity.m_sCurrency : string.Empty;
                        position.m_bHasUpdateByMarket_C = false;

                        tradeAcctInfoCache.m_mPositionInfo[positionKey] = position;
                    }
                    else
                    {
                        if (positionKey.IndexOf(".CFFEX") >= 0)
                        {
                            CATSBizManager.CATSBiz_logdebug("Update position[symbol={0} currentQty={1} enableQty={2} todayQty={3}]", positionKey, position.m_nCurrentQty, position.m_nEnabledQty, position.m_nTodayPosition);
                        }

                        //若底图推送的持仓被行情更新过，需要继续使用行情更新后的值。
                        position.m_bHasUpdateByMarket_C = positionCache.m_bHasUpdateByMarket_C;
                        // When the cached position was updated by market data, last price, market
                        // value and income are kept from the cache rather than the push.
                        if (positionCache.m_bHasUpdateByMarket_C)
                        {
                            position.m_dblLastPrice = positionCache.m_dblLastPrice;
                            position.m_dblMarketValue = positionCache.m_dblMarketValue;
                            position.m_dblIncomeBalance = positionCache.m_dblIncomeBalance;
                        }


                        //计算使用的Cache 不可被洗掉 只增减 用于计算UI界面展示用的Qty
                        position.m_nCurrentQtyCache_C = positionCache.m_nCurrentQtyCache_C;
                        // Both _C and _S caches are copied from the cache, while the pushed
                        // m_nCurrentQty, m_nEnabledQty and m_nTodayPosition themselves are kept as
                        // pushed.
                        position.m_nCurrentQtyCache_S = positionCache.m_nCurrentQtyCache_S;
                        position.m_nEnabledQtyCache_C = positionCache.m_nEnabledQtyCache_C;
                        position.m_nEnabledQtyCache_S = positionCache.m_nEnabledQtyCache_S;
                        position.m_nTodayPositionCache_C = positionCache.m_nTodayPositionCache_C;
                        position.m_nTodayPositionCache_S = positionCache.m_nTodayPositionCache_S;

                        // The currency is kept from when the position was first cached; it is not
                        // looked up again.
                        position.m_strCurrency_C = positionCache.m_strCurrency_C;


                        tradeAcctInfoCache.m_mPositionInfo[positionKey] = position;
                    }
                }


                // The loops below iterate the incoming positions, which are now the same objects
                // stored in the cache, so their updates land in the cache.
                if (CATSBizBase.IsFutureAcct(sAcctType))
                {
                    foreach (CATSBizTradeAcctPosition position in tradeAcctInfo.m_mPositionInfo.Values)
                    {
                        double lastPrice = 0;
                        double settlement = 0;
                        CATSBizMarketData marketData = bizManager.GetCatsMDManager().GetMarketData(position.m_strSymbol);

                        Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(position.m_strSymbol);
                        // Uses the commodity's multiplier when it is positive; otherwise 200 when
                        // the sub-type is COM_SUBTYPE_IC and 300 in every other case, including no
                        // commodity. E.g. a commodity with multiplier 0 and sub-type IC gives 200.
                        double multiplier = (commodity != null && commodity.m_dblMultiplier > 0) ? commodity.m_dblMultiplier : (commodity != null && commodity.m_strCommoditySubType == COM_SUBTYPE_IC) ? 200 : 300;

                        if (marketData != null)
                        {
                            lastPrice = marketData.m_dblLastPrice;
                            // A settlement of 0 or less falls back to the last price, e.g. last
                            // 3500 with settlement 0 gives 3500 for both.
                            settlement = (marketData.m_dblSettlement > 0) ? marketData.m_dblSettlement : marketData.m_dblLastPrice;
                        }
                        else if (commodity != null)
                        {
                            // Without market data, the previous close stands in for both prices.
                            lastPrice = commodity.m_dblPrevClose;
                            settlement = commodity.m_dblPrevClose;
                        }
                        else
                        {
                            logdebug(position.m_strSymbol + " has no commodity info");
                        }

                        // If either price is 0 the position keeps its pushed or carried values and
                        // is not recalculated.
                        if (lastPrice != 0 && settlement != 0)
                        {
                            UpdateFuturePositionMarketInfo(position, lastPrice, settlement, multiplier, sAcctType);
                        }
                    }

                    // The fund recalculation covers the whole cached account and runs even when no
                    // position was recalculated.
                    UpdateFutureFundMarketInfo(tradeAcctInfoCache);
                }

                else    //股票、信用、两融
                {
                    // Positions with both a snapshot and a commodity are recalculated; with a
                    // snapshot but no commodity they are left unchanged.
                    foreach (CATSBizTradeAcctPosition position in tradeAcctInfo.m_mPositionInfo.Values)
                    {
                        CATSBizMarketDataSnapshot marketSnap = bizManager.GetCatsMDManager().GetMarketDataSnapshot(position.m_strSymbol);
                        if (marketSnap == null)
                        {
                            // Without a snapshot, option positions with direction "1" or "2" and a
                            // positive market value are negated, e.g. 1200 becomes -1200; the
                            // positive check means a value already negative is not flipped back.
                            if (CATSBizBase.IsOptionAcct(sAcctType)
                                && (position.m_strDirection == "1"
                                || position.m_strDirection == "2")
                                && position.m_dblMarketValue > 0)
                            {
                                position.m_dblMarketValue *= -1;
                            }
                        }
                        else
                        {
                            Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(position.m_strSymbol);
                            if (commodity != null)
                            {
                                UpdateStockPositionMarketInfo(marketSnap, commodity, position, sAcctType, sAcctId);
                            }
                        }
                    }
                }
            }
            return 0;
        }

        #endregion

        #region UpdatePMSAssetCache



        /// <summary>
        /// Caches PMS account snapshots keyed by type and id under its own lock. The first snapshot
        /// for a key is stored as is; later ones overwrite fund and position entries key by key,
        /// and keys absent from a later snapshot keep their old entries. Always returns 0.
        /// </summary>
        public int UpdatePMSAssetCache(String sAcctType, String sAcctId, CATSBizPMSTradeAcctInfo tradeAcctInfo)
        {
            lock (_PMSAssetUpdateMutex)
            {
                CATSBizPMSTradeAcctInfo tradeAcctInfoCache = null;
                // E.g. type "S" and id "123" give the key "S~123".
                String sKeyId = sAcctType + "~" + sAcctId;
                if (!_PMSTradeAcctInfoMap.TryGetValue(sKeyId, out tradeAcctInfoCache))
                {
                    _PMSTradeAcctInfoMap[sKeyId] = tradeAcctInfo;
                    return 0;
                }
                foreach (KeyValuePair<string, CATSBizPMSTradeAcctFund> fundPair in tradeAcctInfo.m_mFundInfo)
                {
                    tradeAcctInfoCache.m_mFundInfo[fundPair.Key] = fundPair.Value;
                }
                foreach (KeyValuePair<String, CATSBizPMSTradeAcctPosition> positionPair in tradeAcctInfo.m_mPositionInfo)
                {
                    String positionKey = positionPair.Key;
                    tradeAcctInfoCache.m_mPositionInfo[positionKey] = positionPair.Value;
                }
            }
            return 0;
        }

        /// <summary>
        /// Stores futures position details into the cached sub-account under _catsAcctMutex,
        /// returning -1 when the account is not cached. Each entry is stored as the result of
        /// DeepClone rather than the incoming object, and existing keys not in the update remain.
        /// </summary>
        public int UpdateFuturePositionDetailCache(String sAcctType, String sAcctId, FuturePositonDetails detail)
        {
            lock (_catsAcctMutex)
            {
                CATSBizTradeAcctInfo tradeAcctInfoCache = GetTradeAcctInfo(sAcctType, sAcctId, _catsAcctInfo);
                if (tradeAcctInfoCache == null)
                {
                    logerror("本地找不到此交易账户:{0},{1}", sAcctType, sAcctId);
                    return -1;
                }
                foreach (KeyValuePair<String, FuturePositonDetail> fundPair in detail.m_PositionDetails)
                {
                    string key = fundPair.Key;
                    FuturePositonDetail tmp_detail = fundPair.Value.DeepClone();
                    tradeAcctInfoCache.m_mFuturePositonDetail[key] = tmp_detail;
                }
            }
            return 0;
        }


        #endregion

        #region UpdateSubAcct

        /// <summary>
        /// Adds a sub-account after BizBeforeExecCheck, sending mainFlag as "1" or "0". On success
        /// with a result row, the callback adds the returned account to the manager, adds an empty
        /// credit fund entry for credit types, and copies the returned fields to respField;
        /// otherwise respField keeps its defaults.
        /// </summary>
        public long CatsAddSubAcct(CatsAddSubAccReqField field, T_CatsBizNotify<AddSubAcctRespField> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_AddSubAcc(bizManager.GetHandle());
            bizManager.SetCatsAcct();


            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subAcctType", field.acctType);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subAcct", field.acctId);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subPassword", field.pwd);

            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "mainFlag", field.mainFlag ? "1" : "0");
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "branchName", field.branchName);
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "remark", field.remark);

            long nId = bizManager.GetNextSequence();

            AddSubAcctRespField respField = new AddSubAcctRespField();
            CRetVal<AddSubAcctRespField> retVal = new CRetVal<AddSubAcctRespField>();
            retVal.nId = nId;
            retVal.retVal = respField;
            retVal.arg = arg;
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_AddSubAcc(bizManager.GetHandle(), (x) =>
                {
                    int nErrorCode = 0;
                    String sError = "";
                    nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nErrorCode == 0)
                    {
                        CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_AddSubAccResult(bizManager.GetHandle());
                        if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            // Built from the reply's fields, not the request's, so the cache holds
                            // what the server returned.
                            CATSBizTradeAcctInfo subAcctInfo = new CATSBizTradeAcctInfo();

                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "subAcctType", out subAcctInfo.m_strAcctType);
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "subAcct", out subAcctInfo.m_strAcct);
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "branchName", out subAcctInfo.m_strBranchName);
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "name", out subAcctInfo.m_strName);
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "mainFlag", out subAcctInfo.m_strMainFlag);
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out subAcctInfo.m_strRemark);

                            // The new sub-account is marked logged in as soon as it is added.
                            subAcctInfo.m_bLoginFlag = true;

                            bizManager.GetCatsAcctManager().AddSubAcct(subAcctInfo);
                            if (CATSBizBase.IsCreditAcct(subAcctInfo.m_strAcctType))
                            {
                                // This empty credit entry is what GetCreditAcct can later find in
                                // UpdateAssetCache, where the withdrawable balance gets filled in.
                                CATSBizCreditAcctFund creditAcctFund = new CATSBizCreditAcctFund();
                                creditAcctFund.m_strFundAcct = subAcctInfo.m_strAcct;
                                creditAcctFund.m_strAcctType = subAcctInfo.m_strAcctType;
                                bizManager.GetCatsAcctManager().AddCreditSubAcct(creditAcctFund);
                            }


                            respField.branchName = subAcctInfo.m_strBranchName;
                            respField.mainFlag = subAcctInfo.m_strMainFlag;
                            respField.name = subAcctInfo.m_strName;
                            respField.subAcct = subAcctInfo.m_strAcct;
                            respField.subAcctType = subAcctInfo.m_strAcctType;
                            respField.remark = subAcctInfo.m_strRemark;

                        }
                    }
                    retVal.nRetCode = nErrorCode;
                    retVal.sErrorMsg = sError;
                    // Exceptions thrown by the caller's callback are logged and not passed back
                    // into the API's callback.
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                    return;
                }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }

        /// <summary>
        /// Deletes a sub-account after BizBeforeExecCheck. On success with a result row, the type
        /// and id are read back from the reply and passed to RemoveSubAcct; its -1 result is
        /// ignored, so the callback's code reflects only the API's error code.
        /// </summary>
        public long CatsDelSubAcct(CatsDelSubAccReqField field, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_DelSubAcc(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subAcctType", field.acctType);

            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subAcct", field.acctId);

            long nId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nId;
            retVal.retVal = 0;
            retVal.arg = arg;
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_DelSubAcc(bizManager.GetHandle(), (x) =>
                {
                    int nErrorCode = 0;
                    String sError = "";
                    nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                    if (nErrorCode == 0)
                    {
                        CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Fetch_DelSubAccResult(bizManager.GetHandle());
                        if (CATSAPI_CSharp.CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            string subAcctType;
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "subAcctType", out subAcctType);
                            string szAcct;
                            CATSAPI_CSharp.CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "subAcct", out szAcct);


                            bizManager.GetCatsAcctManager().RemoveSubAcct(subAcctType, szAcct);
                        }
                    }
                    retVal.nRetCode = nErrorCode;
                    retVal.sErrorMsg = sError;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                    return;
                }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }

        /// <summary>
        /// Changes the account password after BizBeforeExecCheck; no result rows are read, so the
        /// callback carries only the error code and message, with retVal fixed at 0.
        /// </summary>
        public long UpdateCatsPwd(CATSUpdatePwdReqField field, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Prepare_UpdateCatsPwd(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "oldPassword", field.oldPwd);

            CATSAPI_CSharp.CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "newPassword", field.newPwd);

            long nId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nId;
            retVal.retVal = 0;
            retVal.arg = arg;
            if (CATSAPI_CSharp.CATSAPI_Acc.CATSAPI_Execute_UpdateCatsPwd(bizManager.GetHandle(), (x) =>
            {
                int nErrorCode = 0;
                String sError = "";
                nErrorCode = CATSAPI_CSharp.CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                retVal.nRetCode = nErrorCode;
                retVal.sErrorMsg = sError;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nId;
        }

        #endregion

    }



}
