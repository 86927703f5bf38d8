/*
 * Manages a CATS account session's topic subscriptions and several request/response calls made
 * through bizManager's shared handle. Each Sub method keeps one holder per key (account,
 * sub-account or category) in a map guarded by a lock. It asks that holder to subscribe and, on
 * success, adds the caller's notify delegate once to an event shared by the whole class.
 * ReSubAllTopic walks every holder map and asks each holder to subscribe again. The query and
 * system-parameter methods share one sequence: prepare, set the account and parameters, take a
 * sequence id, then execute with a callback that reads the last error, fetches rows into a CRetVal
 * and passes it to the caller. QueryDictionary also caches its rows in _DictionaryMap, which both
 * GetDictionary overloads read back as deep copies.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{

    public partial class CCatsAcctManager : CATSBizBase
    {
        #region TradeUpdates
        /// <summary>
        /// Finds or creates the trade-update holder for a key built from acctType, acct and
        /// skipHistory. For example, "A", "1001", true gives "A_1001_True", so the same account
        /// with and without history gets two separate holders. The whole body runs under
        /// _TradeUpdateMutex, so two callers with the same key never create two holders. pAnsCB and
        /// pAnsArg are passed to the holder, and the holder's SubTradeUpdate code is returned
        /// unchanged.
        /// </summary>
        public int SubTradeUpdates(string acctType, string acct, bool skipHistory, T_CatsPubNotify<List<TradeUpdate>> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CCATSBizTradeUpdatesHolder updateHolder;
            lock (_TradeUpdateMutex)
            {
                string holderKey = String.Format("{0}_{1}_{2}", acctType, acct, skipHistory);
                if (!_TradeUpdateHolderMap.TryGetValue(holderKey, out updateHolder))
                {
                    // The holder is stored in the map before its subscribe call, so it stays there
                    // even when SubTradeUpdate returns nonzero, and ReSubAllTopic still visits it.
                    CCATSBizTradeUpdatesHolder holder = new CCATSBizTradeUpdatesHolder(this.bizManager);
                    holder.m_sAcctType = acctType;
                    holder.m_sAcct = acct;
                    holder.m_bNotPubHistory = skipHistory;
                    _TradeUpdateHolderMap[holderKey] = holder;
                    updateHolder = holder;
                }
                int nRetcode = updateHolder.SubTradeUpdate(pAnsCB, pAnsArg);
                // The notify delegate is registered only on success. It goes into
                // _TradeUpdateEvent, which is shared by all trade-update holders and by
                // SubCEPTradeUpdates, not into the holder itself.
                if (nRetcode == 0)
                {

                    Boolean bFound = false;
                    if (_TradeUpdateEvent != null)
                    {
                        // Delegate.Equals matches an entry with the same target and method, so
                        // passing the same handler for a second account does not add it twice. A
                        // multicast pubNotify matches no single entry and is always combined.
                        Delegate[] dels = _TradeUpdateEvent.GetInvocationList();
                        for (int i = 0; i < dels.Length; ++i)
                        {
                            if (dels[i].Equals(pubNotify))
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        // A null pubNotify gets here, but += with null leaves the event unchanged.
                        _TradeUpdateEvent += pubNotify;
                    }
                }
                return nRetcode;
            }
        }

        /// <summary>
        /// Looks up the holder by the same acctType_acct_skipHistory key as SubTradeUpdates and
        /// asks it to unsubscribe. Returns 0 both for an unknown key and for a found one, and the
        /// holder's own result is not passed back. The holder stays in _TradeUpdateHolderMap and no
        /// delegate is removed from _TradeUpdateEvent.
        /// </summary>
        public int UnSubTradeUpdates(string acctType, string acct, bool skipHistory, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            string holderKey = String.Format("{0}_{1}_{2}", acctType, acct, skipHistory);
            CCATSBizTradeUpdatesHolder updateHolder;
            if (!_TradeUpdateHolderMap.TryGetValue(holderKey, out updateHolder))
            {
                return 0;
            }
            updateHolder.UnSubTradeUpdates(pAnsCB, pAnsArg);
            return 0;
        }

        /// <summary>
        /// Same steps as SubTradeUpdates, but with CEP holders kept in _CEPTradeUpdateHolderMap.
        /// The key format is identical, yet the maps are separate, so one key can have both a plain
        /// and a CEP holder. It takes _TradeUpdateMutex and adds pubNotify to the same
        /// _TradeUpdateEvent.
        /// </summary>
        public int SubCEPTradeUpdates(string acctType, string acct, bool skipHistory, T_CatsPubNotify<List<TradeUpdate>> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CCATSBizCEPTradeUpdatesHolder updateHolder;
            lock (_TradeUpdateMutex)
            {
                string holderKey = String.Format("{0}_{1}_{2}", acctType, acct, skipHistory);
                if (!_CEPTradeUpdateHolderMap.TryGetValue(holderKey, out updateHolder))
                {
                    CCATSBizCEPTradeUpdatesHolder holder = new CCATSBizCEPTradeUpdatesHolder(this.bizManager);
                    holder.m_sAcctType = acctType;
                    holder.m_sAcct = acct;
                    holder.m_bNotPubHistory = skipHistory;
                    _CEPTradeUpdateHolderMap[holderKey] = holder;
                    updateHolder = holder;
                }
                int nRetcode = updateHolder.SubCEPTradeUpdate(pAnsCB, pAnsArg);
                if (nRetcode == 0)
                {

                    Boolean bFound = false;
                    if (_TradeUpdateEvent != null)
                    {
                        Delegate[] dels = _TradeUpdateEvent.GetInvocationList();
                        for (int i = 0; i < dels.Length; ++i)
                        {
                            if (dels[i].Equals(pubNotify))
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _TradeUpdateEvent += pubNotify;
                    }
                }
                return nRetcode;
            }
        }
        #endregion
        #region CreditMargin持仓
        /// <summary>
        /// Holders are keyed by subAcct.GetKey() and built from subAcct's acctType and acct, so
        /// subAcct must not be null. The duplicate scan below runs through the whole invocation
        /// list without breaking, which gives the same answer as stopping at the first match.
        /// </summary>
        public int SubFuturePositionDetail(CATSSubAcct subAcct, T_CatsPubNotify<FuturePositonDetails> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            CCATSBizFuturePositionDetailHolder updateHolder;
            lock (_FuturePositionDetailMutex)
            {

            
                if (!_FuturePositionDetailHolderMap.TryGetValue(subAcct.GetKey(), out updateHolder))
                {
                    CCATSBizFuturePositionDetailHolder holder = new CCATSBizFuturePositionDetailHolder(this.bizManager);
                    holder.m_sAcctType = subAcct.acctType;
                    holder.m_sAcctId = subAcct.acct;
                    _FuturePositionDetailHolderMap[subAcct.GetKey()] = holder;
                    updateHolder = holder;
                }
                int nRetcode = updateHolder.SubPositionDetail(pAnsCB, pAnsArg);
                if (nRetcode == 0)
                {

                    Boolean bFound = false;
                    if (_FuturePositionDetailEvent != null)
                    {
                        Delegate[] dels = _FuturePositionDetailEvent.GetInvocationList();
                        for (int i = 0; i < dels.Length; ++i)
                        {
                            if (dels[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _FuturePositionDetailEvent += pubNotify;
                    }
                }
                return nRetcode;
            }
        }
        #endregion
        #region CreditMargin

        /// <summary>
        /// Raises _CreditAssetUpdateEvent with fundInfo to every registered handler, whatever
        /// account the update belongs to; only fundInfo is passed on. An exception from a handler
        /// is logged rather than rethrown. Because multicast invocation stops at the handler that
        /// throws, handlers after it in the list miss this update.
        /// </summary>
        internal void ExecCreditAssetUpdateCB(string sAcctType, string sAcctId, CATSBizCreditAcctFund fundInfo)
        {
            if (_CreditAssetUpdateEvent != null)
            {
                try
                {
                    _CreditAssetUpdateEvent(fundInfo);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Keeps one credit-asset holder per subAcct.GetKey() in _CreditAssetUpdateHolderMap. It
        /// takes _FuturePositionDetailMutex, the same lock as SubFuturePositionDetail, so the two
        /// methods serialize with each other.
        /// </summary>
        public int SubCreditAssetUpdate(CATSSubAcct subAcct, T_CatsPubNotify<CATSBizCreditAcctFund> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            CCATSBizCreditAssetUpdateHolder updateHolder;
            lock (_FuturePositionDetailMutex)
            {
                if (!_CreditAssetUpdateHolderMap.TryGetValue(subAcct.GetKey(), out updateHolder))
                {
                    CCATSBizCreditAssetUpdateHolder holder = new CCATSBizCreditAssetUpdateHolder(this.bizManager);
                    holder.m_sAcctType = subAcct.acctType;
                    holder.m_sAcctId = subAcct.acct;
                    _CreditAssetUpdateHolderMap[subAcct.GetKey()] = holder;
                    updateHolder = holder;
                }
                int nRetcode = updateHolder.SubCreditAssetUpdate(pAnsCB, pAnsArg);
                if (nRetcode == 0)
                {

                    Boolean bFound = false;
                    if (_CreditAssetUpdateEvent != null)
                    {
                        Delegate[] dels = _CreditAssetUpdateEvent.GetInvocationList();
                        for (int i = 0; i < dels.Length; ++i)
                        {
                            if (dels[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        // Handlers added here are the ones ExecCreditAssetUpdateCB invokes.
                        _CreditAssetUpdateEvent += pubNotify;
                    }
                }
                return nRetcode;
            }
        }
        #endregion
        #region TAG

        /// <summary>
        /// Holders are keyed by the category string alone, so each category has at most one holder
        /// however many callers subscribe. The notify delegate is added once to _TagEvent.
        /// </summary>
        public int SubTag(string category, T_CatsPubNotify<List<TagRspItem>> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CCATSBizTagHolder updateHolder;
            lock (_TagMutex)
            {
                string holderKey = category;
                if (!_TagHolderMap.TryGetValue(holderKey, out updateHolder))
                {
                    CCATSBizTagHolder holder = new CCATSBizTagHolder(this.bizManager);
                    holder.m_sCategory = category;
                    _TagHolderMap[holderKey] = holder;
                    updateHolder = holder;
                }
                int nRetcode = updateHolder.SubTag(pAnsCB, pAnsArg);
                if (nRetcode == 0)
                {

                    Boolean bFound = false;
                    if (_TagEvent != null)
                    {
                        Delegate[] dels = _TagEvent.GetInvocationList();
                        for (int i = 0; i < dels.Length; ++i)
                        {
                            if (dels[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _TagEvent += pubNotify;
                    }
                }
                return nRetcode;
            }
        }
        #endregion
        #region SubRccSubscribeSubAcctOrderStat

        /// <summary>
        /// The key is acctType + "_" + acct with no history flag; for example "A" and "1001" give
        /// "A_1001". The map is guarded here by _OrderUpdateMutex, the lock ReSubAllTopic also uses
        /// for the order-update maps.
        /// </summary>
        public int SubRccSubscribeSubAcctOrderStat(string acctType, string acct, T_CatsPubNotify<List<RccSubAcctOrderStat>> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            CCATSRccSubAcctOrderStatHolder updateHolder;
            lock (_OrderUpdateMutex)
            {

            
                string holderKey = acctType + "_" + acct;
                if (!_RccSubAcctOrderStatHolderMap.TryGetValue(holderKey, out updateHolder))
                {
                    CCATSRccSubAcctOrderStatHolder holder = new CCATSRccSubAcctOrderStatHolder(this.bizManager);
                    holder.m_sAcctType = acctType;
                    holder.m_sAcctId = acct;
                    _RccSubAcctOrderStatHolderMap[holderKey] = holder;
                    updateHolder = holder;
                }
                int nRetcode = updateHolder.SubRccSubAcctOrderStat(pAnsCB, pAnsArg);
                if (nRetcode == 0)
                {

                    Boolean bFound = false;
                    if (_RccSubAcctOrderStatEvent != null)
                    {
                        Delegate[] dels = _RccSubAcctOrderStatEvent.GetInvocationList();
                        for (int i = 0; i < dels.Length; ++i)
                        {
                            if (dels[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _RccSubAcctOrderStatEvent += pubNotify;
                    }
                }
                return nRetcode;
            }
        }
        #endregion

        #region 数据字典

        /// <summary>
        /// Sends a dictionary query for one dictCode and key and returns the sequence id at once.
        /// The result arrives later through pAnsCB, carrying the same id in retVal.nId. The
        /// prepare, SetCatsAcct and SetParam calls all act on bizManager's shared handle and come
        /// in this order before Execute.
        /// </summary>
        public Int64 QueryDictionary(QueryDictionaryReqField queryDictionaryReqField, T_CatsBizNotify<List<DictionaryItem>> pAnsCB, Int64 pAnsArg = 0)
        {
            CATSAPI_Acc.CATSAPI_Prepare_QueryDictionary(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "dictCode", queryDictionaryReqField.m_sDictCode);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "key", queryDictionaryReqField.m_sKey);
            // The id is taken before Execute so that it can be logged and captured by the
            // callback. It is returned even when Execute reports failure.
            Int64 nid = bizManager.GetNextSequence();
            // retVal and v_Dict are created fresh on each call and captured by the callback, so
            // every request fills its own list.
            var retVal = new CRetVal<List<DictionaryItem>>();
            List<DictionaryItem> v_Dict = new List<DictionaryItem>();
            retVal.nId = nid;
            retVal.retVal = v_Dict;
            retVal.arg = pAnsArg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryDictionary({0}):dictCode={1},key={2}", retVal.nId, queryDictionaryReqField.m_sDictCode, queryDictionaryReqField.m_sKey));

            // The callback ignores its IntPtr argument and uses the captured retVal, whose arg
            // already holds pAnsArg.
            int bRet = CATSAPI_Acc.CATSAPI_Execute_QueryDictionary(bizManager.GetHandle(), delegate(IntPtr param)
                {
                    int nRetcode = 0;
                    string sErrorMsg = "";
                    // This code decides everything that follows. Only 0 fetches rows, but pAnsCB
                    // is called in both cases, with an empty list on error.
                    nRetcode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                    //输出返回结果
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryDictionary({0}) CB {1},{2}", retVal.nId, nRetcode, sErrorMsg));

                    if (nRetcode == 0)
                    {
                        CATSAPI_Acc.CATSAPI_Fetch_QueryDictionaryResult(bizManager.GetHandle());
                        // GetNext returns 0 while a row is available, so rows are read until it
                        // returns nonzero. With no rows, v_Dict stays empty and the cache is
                        // untouched.
                        while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                        {
                            DictionaryItem respField = new DictionaryItem();
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "dictCode", out respField.m_sDictCode);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "key", out respField.m_sKey);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out respField.m_sValue);
                            CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out respField.m_sRemark);
                            v_Dict.Add(respField);
                        }

                        //本次查询替换并更新_DictonaryMap
                        lock (_DictionaryMutex)
                        {
                            // Entries are upserted by dictCode and then by key. A key returned
                            // again overwrites the cached item, keys absent from this result stay
                            // cached, and a repeated code and key within one result keeps the
                            // later row. The cached objects are the same instances handed to
                            // pAnsCB in v_Dict.
                            foreach (var pitem in v_Dict)
                            {
                                string sCode = pitem.m_sDictCode;
                                Dictionary<string, DictionaryItem> pDict = null;
                                if (!_DictionaryMap.TryGetValue(sCode, out pDict))
                                {
                                    pDict = new Dictionary<string, DictionaryItem>();
                                    _DictionaryMap[sCode] = pDict;
                                }
                                pDict[pitem.m_sKey] = pitem;

                            }
                        }
                    }

                    retVal.nRetCode = nRetcode;
                    retVal.sErrorMsg = sErrorMsg;
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex)
                    {
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }

                }, (IntPtr)pAnsArg);
            // Only a nonzero Execute result leads to BizAfterExecCheck at Normal level. nid is
            // returned either way.
            if (bRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nid;
        }
        /// <summary>
        /// Appends deep clones of every cached item for sDictCode to v_Dict without clearing it, so
        /// earlier entries in the caller's list remain. Returns false for a null list or for a code
        /// QueryDictionary never cached. A cached code always has at least one item, because its
        /// inner map is created only when a row is added.
        /// </summary>
        public bool GetDictionary(string sDictCode, List<DictionaryItem> v_Dict)
        {
            lock (_DictionaryMutex)
            {
                if (v_Dict == null)
                {
                    return false;
                }
                Dictionary<string, DictionaryItem> pDict = null;
                if (!_DictionaryMap.TryGetValue(sDictCode, out pDict))
                {
                    return false;
                }
                foreach (var pitem in pDict)
                {
                    v_Dict.Add(pitem.Value.DeepClone());
                }
                return true;
            }
        }

        /// <summary>
        /// Returns a new map of deep clones keyed like the cache. An unknown code yields an empty
        /// map, not null; since a cached code is never empty, an empty result means the code has
        /// not been cached.
        /// </summary>
        public Dictionary<string, DictionaryItem> GetDictionary(string sDictCode)
        {
            lock (_DictionaryMutex)
            {
                Dictionary<string, DictionaryItem> rtnDictionary = new Dictionary<string, DictionaryItem>();
                Dictionary<string, DictionaryItem> pDict = null;
                if (_DictionaryMap.TryGetValue(sDictCode, out pDict))
                {
                    foreach (var pitem in pDict)
                    {
                        rtnDictionary[pitem.Key] = pitem.Value.DeepClone();
                    }
                }
                return rtnDictionary;
            }
        }
        #endregion
        #region QueryCatsFunctionProp

        /// <summary>
        /// Follows the same request steps as QueryDictionary for one function id, sent as the
        /// wcatsFunctionId parameter. Each row yields functionId, isVisible and isEnable as
        /// strings. Nothing is cached, so the list reaches the caller only through pAnsCB.
        /// </summary>
        public Int64 QueryCatsFunctionProp(string sFunctionId, T_CatsBizNotify<List<CatsFunctionProp>> pAnsCB, Int64 pAnsArg = 0)
        {
            CATSAPI_Acc.CATSAPI_Prepare_QueryCatsFunction(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "wcatsFunctionId", sFunctionId);
            Int64 nid = bizManager.GetNextSequence();
            var retVal = new CRetVal<List<CatsFunctionProp>>();
            List<CatsFunctionProp> itemList = new List<CatsFunctionProp>();
            retVal.nId = nid;
            retVal.retVal = itemList;
            retVal.arg = pAnsArg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryCatsFunctionProp({0}):wcatsFunctionId={1}", retVal.nId, sFunctionId));

            int bRet = CATSAPI_Acc.CATSAPI_Execute_QueryCatsFunction(bizManager.GetHandle(), delegate(IntPtr param)
            {
                int nRetcode = 0;
                string sErrorMsg = "";
                nRetcode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                //输出返回结果
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryCatsFunctionProp({0}) CB {1},{2}", retVal.nId, nRetcode, sErrorMsg));

                if (nRetcode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QueryCatsFunctionResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CatsFunctionProp respField = new CatsFunctionProp();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "functionId", out respField.m_sFunctionId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isVisible", out respField.m_sIsVisible);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "isEnable", out respField.m_sIsEnable);
                        itemList.Add(respField);
                    }
                }

                retVal.nRetCode = nRetcode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

            }, (IntPtr)pAnsArg);
            if (bRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nid;
        }
        #endregion

        /// <summary>
        /// Asks every holder in every subscription map to subscribe again, map by map in a fixed
        /// order. Each map is walked under its own lock, and the locks are taken one after another,
        /// never nested, so no two are held at once. The maps themselves are not changed: no holder
        /// is added, removed or recreated.
        /// </summary>
        public override void ReSubAllTopic()
        {
            lock (_AssetUpdateMutex)
            {
                foreach (var pholder in _AssetUpdateHolderMap)
                {
                    pholder.Value.ReSubAssetUpdate();
                }
            }
            lock (_CreditAssetUpdateMutex)
            {
                foreach (var pholder in _CreditAssetUpdateHolderMap)
                {
                    pholder.Value.ReSubCreditAssetUpdate();
                }
            }
            lock (_OrderUpdateMutex)
            {
                foreach (var pholder in _CEPOrderUpdateHolderMap)
                {
                    pholder.Value.ReSubCEPOrderUpdate();
                }
            }
            lock (_OrderUpdateMutex)
            {
                foreach (var pholder in _OrderUpdateHolderMap)
                {
                    // Order holders record which form they were subscribed with, and
                    // IsSubOrderUpdateEx selects the matching resubscribe call.
                    if (pholder.Value.IsSubOrderUpdateEx)
                    {
                        pholder.Value.ReSubOrderUpdateEx();
                    }
                    else
                    {
                        pholder.Value.ReSubOrderUpdate();
                    }
                }
            }
            lock (_PMSAssetUpdateMutex)
            {
                foreach (var pholder in _PMSAssetUpdateHolderMap)
                {
                    pholder.Value.ReSubPMSAssetUpdate();
                }
            }
            lock (_TradeUpdateMutex)
            {
                foreach (var pholder in _CEPTradeUpdateHolderMap)
                {
                    pholder.Value.ReSubCEPTradeUpdates();
                }
            }
            lock (_TradeUpdateMutex)
            {
                foreach (var pholder in _TradeUpdateHolderMap)
                {
                    pholder.Value.ReSubTradeUpdates();
                }
            }
            lock (_TagMutex)
            {
                foreach (var pholder in _TagHolderMap)
                {
                    pholder.Value.ReSubTag();
                }
            }
            lock (_RccSubAcctOrderStatMutex)
            {
                foreach (var pholder in _RccSubAcctOrderStatHolderMap)
                {
                    pholder.Value.ReSubRccSubAcctOrderStat();
                }
            }
        }

        #region 系统参数
        /// <summary>
        /// Calls BizBeforeExecCheck before preparing, which the two queries above do not do.
        /// Queries by category and paramKey, and turns each row into a CATSBizSystemParam holding
        /// account, category, key, value and remark strings.
        /// </summary>
        public long QuerySytemParam(SystemParamKeyField field, T_CatsBizNotify<List<CATSBizSystemParam>> pAnsCB, Int64 arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_QuerySystemParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", field.category);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", field.paramKey);

            Int64 nid = bizManager.GetNextSequence();
            var respField = new List<CATSBizSystemParam>();

            CRetVal<List<CATSBizSystemParam>> retVal = new CRetVal<List<CATSBizSystemParam>>();
            retVal.nId = nid;
            retVal.retVal = respField;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz QuerySytemParam({0}):{1}", retVal.nId, DumpObjectSimple(field)));

            int bRet = CATSAPI_Acc.CATSAPI_Execute_QuerySystemParam(bizManager.GetHandle(), delegate(IntPtr param) {
                int nRetcode = 0;
                string sErrorMsg = "";
                nRetcode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                //输出返回结果
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz QuerySytemParam({0}) CB {1},{2}", retVal.nId, nRetcode, sErrorMsg));

                if (nRetcode == 0)
                {
                    CATSAPI_Acc.CATSAPI_Fetch_QuerySystemParamResult(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        CATSBizSystemParam item = new CATSBizSystemParam();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out item.m_strCatsAcct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "category", out item.m_strCategory);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramKey", out item.m_strParamKey);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramValue", out item.m_strParamValue);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out item.m_strRemark);
                        respField.Add(item);
                    }
                }
                retVal.nRetCode = nRetcode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }, (IntPtr)arg);
            if (bRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nid;
        }

        /// <summary>
        /// Sends category, paramKey, paramValue and remark and reports only a result code.
        /// retVal.retVal stays 0, and the callback receives nRetCode and sErrorMsg from the last
        /// error. Unlike the query methods, neither the request nor the reply is logged.
        /// </summary>
        public long AddSystemParam(SystemParamValueField field, T_CatsBizNotify<int> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_AddSystemParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", field.category);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", field.paramKey);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramValue", field.paramValue);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "remark", field.remark);

            Int64 nid = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nid;
            retVal.retVal = 0;
            retVal.arg = arg;
            int bRet = CATSAPI_Acc.CATSAPI_Execute_AddSystemParam(bizManager.GetHandle(), delegate(IntPtr param) {
                int nRetcode = 0;
                string sErrorMsg = "";
                nRetcode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRetcode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

            }, (IntPtr)arg);
            if (bRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nid;
        }

        /// <summary>
        /// Takes the same field type as AddSystemParam but sends only category and paramKey;
        /// paramValue and remark are never read.
        /// </summary>
        public long DelSystemParam(SystemParamValueField field, T_CatsBizNotify<int> pAnsCB, Int64 arg)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_DelSystemParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", field.category);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", field.paramKey);

            Int64 nid = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nid;
            retVal.retVal = 0;
            retVal.arg = arg;
            int bRet = CATSAPI_Acc.CATSAPI_Execute_DelSystemParam(bizManager.GetHandle(), delegate(IntPtr param) {
                int nRetcode = 0;
                string sErrorMsg = "";
                nRetcode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRetcode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

            }, (IntPtr)arg);
            if (bRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nid;
        }

        /// <summary>
        /// Sends a batch of parameters in one call. isClearAll is "true" or "false" from
        /// bCleanAllBeforeSave, and each field becomes one group parameter. Only one category is
        /// sent, the last field's, so any other category set on earlier fields is not sent. For
        /// example, fields (C,k1,v1,r1) and (C,k2,v2,r2) give
        /// "paramKey=k1;paramValue=v1;remark=r1", then "paramKey=k2;paramValue=v2;remark=r2", then
        /// category "C". An empty list sends no group parameters and an empty category.
        /// </summary>
        public long SaveSystemParam(List<SystemParamValueField> v_fields, Boolean bCleanAllBeforeSave, T_CatsBizNotify<int> pAnsCB, Int64 arg = 0)
        {
            BizBeforeExecCheck();
            CATSAPI_Acc.CATSAPI_Prepare_SaveSystemParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            if (bCleanAllBeforeSave)
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isClearAll", "true");
            }
            else
            {
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "isClearAll", "false");
            }
            string category = "";

            foreach (var field in v_fields)
            {
                String groupParam = String.Format("paramKey={0};paramValue={1};remark={2}", field.paramKey, field.paramValue, field.remark);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), groupParam);
                category = field.category;
            }
           
            //必须在所有组域之后再设置category
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", category);

            Int64 nid = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nid;
            retVal.retVal = 0;
            retVal.arg = arg;
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz SaveSystemParam({0}):{1}", retVal.nId, category));
            foreach (var field in v_fields)
            {
                // Numbering is 1-based and comes from IndexOf, which returns the first matching
                // position.
                CATSBizManager.CATSBiz_loginfo(String.Format("{0}、{1}={2}", v_fields.IndexOf(field) + 1, field.paramKey, field.paramValue));
            }

            // Unlike AddSystemParam and DelSystemParam, the reply is logged here before pAnsCB
            // runs.
            int bRet = CATSAPI_Acc.CATSAPI_Execute_SaveSystemParam(bizManager.GetHandle(), delegate(IntPtr param) {
                int nRetcode = 0;
                string sErrorMsg = "";
                nRetcode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);

                retVal.nRetCode = nRetcode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz SaveSystemParam({0}) CB {1},{2}", retVal.nId, nRetcode, sErrorMsg));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }

            }, (IntPtr)arg);
            if (bRet != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return nid;
        }
        #endregion
    }
}
