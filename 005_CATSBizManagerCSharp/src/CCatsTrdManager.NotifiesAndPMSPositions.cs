/*
 * Wraps CATSAPI trade calls for publishing notifications, subscribing to notification and position
 * feeds, and querying basket or portfolio links, and it keeps in-memory caches of PMS positions
 * and portfolio PnL. Request methods share one sequence on the bizManager handle: Prepare,
 * SetCatsAcct, set parameters, take a sequence id, then Execute with a callback that reads the
 * error code, fetches any rows and passes a CRetVal to the caller's delegate. Subscribe methods
 * keep one holder per key in a map guarded by a mutex, forward the subscription to that holder,
 * and attach the caller's handler once to a single event shared by every key. The UpdateWhen
 * methods merge incoming data into the caches under the same mutexes the getters use, then raise
 * the shared event after the lock is released.
 */
using System;
using System.Collections.Generic;

using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    // Data Subscribe
    public partial class CCatsTrdManager : CATSBizBase
    {
        #region Client Notify
        /// <summary>
        /// Sends a client notification to targetCatsAcct and returns a sequence id at once; the
        /// outcome arrives later through pAnsCB, whose CRetVal carries the same nId and the
        /// caller's arg so the two can be matched.
        /// </summary>
        public long PublishClientNotify(string targetCatsAcct, ClientNotify notify, bool bizCheck, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            // Passing bizCheck as false skips the pre-execution check, so the request is built and
            // sent without it.
            if (bizCheck)
            {
                BizBeforeExecCheck();
            }

            // Every parameter below is written onto the shared bizManager handle, so they must
            // follow Prepare and come before Execute for this request.
            CATSAPI_Trade.CATSAPI_Prepare_PublishClientNotify(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notifyCASAcct", targetCatsAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", notify.sType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subType", notify.sSubType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "title", notify.sTitle);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "date", notify.sDate);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "time", notify.sTime);
            // Each item becomes one group parameter in key=value; form, e.g. sKey "k", sValue "v",
            // sExtraParam "e" gives "key=k;value=v;extraParam=e"; an empty items list sends no
            // group parameters.
            foreach (var item in notify.items)
            {
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), "key=" + item.sKey + ";"
                    + "value=" + item.sValue + ";"
                    + "extraParam=" + item.sExtraParam
                    );
            }
            // The CRetVal is created before Execute and captured by the callback closure, so the
            // callback fills in the code and message on the same object the id came from.
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = bizManager.GetNextSequence();
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz PublishClientNotify({0}): targetCatsAcct {1},Count {2}", retVal.nId, targetCatsAcct, notify.items.Count));
            // index is captured by the lambda and incremented on each call, so the items are
            // logged as "1. …", "2. …" in list order.
            int index = 1;
            notify.items.ForEach(x => CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", index++, CATSBizBase.DumpObjectSimple(x))));

            // A nonzero return from Execute means the request was not sent and is handed to
            // BizAfterExecCheck; the callback's ansArg is not used, and the caller's arg reaches
            // pAnsCB through retVal instead.
            if (CATSAPI_Trade.CATSAPI_Execute_PublishClientNotify(bizManager.GetHandle(), delegate (IntPtr ansArg)
            {
                int _nRetCode = 0;
                string _sErrorMsg = "";
                // The result code and message are read from the handle inside the callback, where
                // they describe this request's answer.
                _nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out _sErrorMsg);
                retVal.nRetCode = _nRetCode;
                retVal.sErrorMsg = _sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz PublishClientNotify({0}) CB {1},{2}", retVal.nId, _nRetCode, _sErrorMsg));
                // The result is fetched only when the code is 0; no fields are read from it, so
                // the callback reports only the code and message.
                if (_nRetCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_PublishClientNotifyResult(bizManager.GetHandle());
                }
                // Exceptions thrown by the caller's callback are logged here and do not escape
                // back into the CATSAPI callback.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, new IntPtr(0)) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            // The id is returned whether or not Execute succeeded, as long as BizAfterExecCheck
            // returns normally.
            return retVal.nId;
        }

        /// <summary>
        /// Subscribes to client notifications of type sType through a per-type holder and returns
        /// the holder's result code; pubNotify is attached to the shared client-notify event only
        /// when that code is 0.
        /// </summary>
        public int SubClientNotify(string sType, T_CatsPubNotify<ClientNotify> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSBizClientNotifyHolder _clientNotifyHolder;
            int retcode;
            lock (_ClientNotifyMutex)
            {
                // The holder for a type is created on first use and stays in the map even if its
                // subscription later returns nonzero, so a repeat call reuses it.
                if (!_ClientNotifyEventHolderMap.TryGetValue(sType, out _clientNotifyHolder))
                {
                    CCATSBizClientNotifyHolder local_clientNotifyHolder = new CCATSBizClientNotifyHolder(bizManager);
                    local_clientNotifyHolder.m_sType = sType;
                    _ClientNotifyEventHolderMap[sType] = local_clientNotifyHolder;
                    _clientNotifyHolder = local_clientNotifyHolder;
                }

                // The subscription is forwarded while the lock is held, so two callers for the
                // same type never create two holders.
                retcode = _clientNotifyHolder.SubClientNotify(pAnsCB, pAnsArg);
                if (retcode == 0)
                {
                    bool bFound = false;
                    // Delegate.Equals compares target and method, so a handler already in the
                    // invocation list, from any type, is not added twice and receives each raised
                    // notification once.
                    if (_ClientNotifyEvent != null)
                    {
                        Delegate[] l = _ClientNotifyEvent.GetInvocationList();
                        for (int i = 0; i < l.Length; ++i)
                        {
                            if (l[i].Equals(pubNotify))
                            {
                                bFound = true; break;
                            }
                        }
                    }

                    // Update Event Handler Global List
                    if (!bFound)
                    {
                        _ClientNotifyEvent += pubNotify;
                    }
                }
            }
            return retcode;
        }

        /// <summary>
        /// Looks up the holder for sType without taking the mutex and forwards the unsubscribe; it
        /// returns 0 whether or not a holder was found, and pubNotify stays attached to the shared
        /// event.
        /// </summary>
        public int UnSubClientNotify(string sType, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSBizClientNotifyHolder _clientNotifyHolder;
            if (_ClientNotifyEventHolderMap.TryGetValue(sType, out _clientNotifyHolder))
            {
                _clientNotifyHolder.UnSubClientNotify(pAnsCB, pAnsArg);
            }
            return 0;
        }
        #endregion

        #region TradeAcct Notify
        /// <summary>
        /// Publishes a notification for one trade account, identified by acctType and acct, using
        /// the same build, execute and callback sequence as PublishClientNotify.
        /// </summary>
        public long PublishTradeAcctNotify(TradeAcctNotify notify, bool bizCheck, T_CatsBizNotify<int> pAnsCB, long arg)
        {
            if (bizCheck)
            {
                BizBeforeExecCheck();
            }

            CATSAPI_Trade.CATSAPI_Prepare_PublishTradeAcctNotify(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", notify.sAcctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", notify.sAcct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "type", notify.sType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "subType", notify.sSubType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "title", notify.sTitle);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "date", notify.sDate);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "time", notify.sTime);
            foreach (var item in notify.items)
            {
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), "key=" + item.sKey + ";"
                    + "value=" + item.sValue + ";"
                    + "extraParam=" + item.sExtraParam
                    );
            }
            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = bizManager.GetNextSequence();
            retVal.arg = arg;

            // The account is logged as acctType_acct, e.g. "S_100", together with the item count.
            CATSBizManager.CATSBiz_loginfo(string.Format("Biz PublishTradeAcctNotify({0}):{1}_{2},Count {3}", retVal.nId, notify.sAcctType, notify.sAcct, notify.items.Count));
            int index = 1;
            notify.items.ForEach(x => CATSBizManager.CATSBiz_loginfo(string.Format("{0}. {1}", index++, CATSBizBase.DumpObjectSimple(x))));

            if (CATSAPI_Trade.CATSAPI_Execute_PublishTradeAcctNotify(bizManager.GetHandle(), delegate (IntPtr ansArg)
            {
                int _nRetCode = 0;
                string _sErrorMsg = "";
                _nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out _sErrorMsg);
                retVal.nRetCode = _nRetCode;
                retVal.sErrorMsg = _sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz PublishTradeAcctNotify({0}) CB {1},{2}", retVal.nId, _nRetCode, _sErrorMsg));
                if (_nRetCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_PublishTradeAcctNotifyResult(bizManager.GetHandle());
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, new IntPtr(0)) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return retVal.nId;
        }

        /// <summary>
        /// Subscribes to trade-account notifications, with one holder per account, and returns the
        /// holder's result code; on 0, pubNotify is added once to the shared trade-account event.
        /// </summary>
        public int SubTradeAcctNotify(string acctType, string acct, T_CatsPubNotify<TradeAcctNotify> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSBizTradeAcctNotifyHolder _tradeAcctNotifyHolder;
            int retcode;
            lock (_TradeAcctNotifyMutex)
            {
                // The map key joins type and account with an underscore, e.g. acctType "S" and
                // acct "100" give "S_100".
                if (!_TradeAcctNotifyEventHolderMap.TryGetValue(acctType + "_" + acct, out _tradeAcctNotifyHolder))
                {
                    CCATSBizTradeAcctNotifyHolder local_tradeAcctNotifyHolder = new CCATSBizTradeAcctNotifyHolder(bizManager);
                    local_tradeAcctNotifyHolder.m_sAcctType = acctType;
                    local_tradeAcctNotifyHolder.m_sAcct = acct;
                    _TradeAcctNotifyEventHolderMap[acctType + "_" + acct] = local_tradeAcctNotifyHolder;
                    _tradeAcctNotifyHolder = local_tradeAcctNotifyHolder;
                }

                // The holder keeps its own account fields, set only when it is created, and the
                // subscription itself is made through it.
                retcode = _tradeAcctNotifyHolder.SubTradeAcctNotify(pAnsCB, pAnsArg);
                if (retcode == 0)
                {
                    bool bFound = false;
                    if (_TradeAcctNotifyEvent != null)
                    {
                        Delegate[] l = _TradeAcctNotifyEvent.GetInvocationList();
                        for (int i = 0; i < l.Length; ++i)
                        {
                            if (l[i].Equals(pubNotify))
                            {
                                bFound = true; break;
                            }
                        }
                    }

                    // Update Event Handler Global List
                    if (!bFound)
                    {
                        _TradeAcctNotifyEvent += pubNotify;
                    }
                }
            }
            return retcode;
        }

        /// <summary>
        /// Forwards the unsubscribe to the holder stored under sType exactly as given, without
        /// taking the mutex; it returns 0 whether or not a holder is found.
        /// </summary>
        public int UnSubTradeAcctNotify(string sType, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSBizTradeAcctNotifyHolder _tradeAcctNotifyHolder;
            if (_TradeAcctNotifyEventHolderMap.TryGetValue(sType, out _tradeAcctNotifyHolder))
            {
                _tradeAcctNotifyHolder.UnSubTradeAcctNotify(pAnsCB, pAnsArg);
            }
            return 0;
        }
        #endregion

        #region Query XueQiu Portfolio By CatsAcct
        // ==============================================
        public long QueryXueQiuPortfolioByCatsAcct(
            T_CatsBizNotify<List<string>> pAnsCB, long arg)
        {
            // Unlike the publish methods, this query always runs the pre-execution check.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_QueryXueQiuPortfolioByCatsAcct(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            long _nID = bizManager.GetNextSequence();

            // The result list is attached to retVal before Execute and is filled inside the
            // callback, so the caller receives an empty list when the code is nonzero.
            List<string> _pRespField = new List<string>();
            CRetVal<List<string>> retVal = new CRetVal<List<string>>();
            retVal.nId = _nID;
            retVal.retVal = _pRespField;
            retVal.arg = arg;

            // arg is passed to Execute as the callback argument and also stored in retVal; the
            // callback reads it from retVal.
            if (CATSAPI_Trade.CATSAPI_Execute_QueryXueQiuPortfolioByCatsAcct(bizManager.GetHandle(), delegate (IntPtr ansArg)
            {
                int _nRetCode = 0;
                string _sErrorMsg = "";
                _nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out _sErrorMsg);
                if (_nRetCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryXueQiuPortfolioByCatsAcctResult(bizManager.GetHandle());
                    // GetNext returns 0 while rows remain; the "value" field of each row is added
                    // in row order.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string _val;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "value", out _val);
                        _pRespField.Add(_val);
                    }
                }
                retVal.nRetCode = _nRetCode;
                retVal.sErrorMsg = _sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return _nID;
        }
        #endregion

        #region Subscribe XueQiu Portfolio Update
        /// <summary>
        /// Subscribes to updates for one XueQiu portfolio id through a per-id holder; on a 0 result
        /// code, pubNotify is attached once to the shared update event.
        /// </summary>
        public int SubXueQiuPortfolioUpdate(string sXueQiuPortfolioId,
            T_CatsPubNotify<XueQiuPortfolioUpdate> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSXueQiuPositionUpdateHolder _holder;
            int _retCode;
            lock (_XueQiuPortfolioUpdateMutex)
            {
                if (!_XueQiuPortfolioUpdateHolderMap.TryGetValue(sXueQiuPortfolioId, out _holder))
                {
                    CCATSXueQiuPositionUpdateHolder local_holder = new CCATSXueQiuPositionUpdateHolder(bizManager);
                    local_holder.sXueQiuPortfolioId = sXueQiuPortfolioId;
                    _XueQiuPortfolioUpdateHolderMap[sXueQiuPortfolioId] = local_holder;
                    _holder = local_holder;
                }

                // The portfolio id is passed to the holder as well as stored on it when it is
                // created.
                _retCode = _holder.SubscribeXueQiuPortfolioUpdate(sXueQiuPortfolioId, pAnsCB, pAnsArg);
                if (_retCode == 0)
                {
                    bool bFound = false;
                    if (_XueQiuPortfolioUpdateEvent != null)
                    {
                        Delegate[] l = _XueQiuPortfolioUpdateEvent.GetInvocationList();
                        for (int i = 0; i < l.Length; ++i)
                        {
                            if (l[i].Equals(pubNotify))
                            {
                                bFound = true; break;
                            }
                        }
                    }

                    // Update Event Handler Global List
                    if (!bFound)
                    {
                        _XueQiuPortfolioUpdateEvent += pubNotify;
                    }
                }
            }
            return _retCode;
        }

        public int UnSubXueQiuPortfolioUpdate(string sXueQiuPortfolioId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSXueQiuPositionUpdateHolder _holder;
            if (_XueQiuPortfolioUpdateHolderMap.TryGetValue(sXueQiuPortfolioId, out _holder))
            {
                _holder.UnSubscribeXueQiuPortfolioUpdate(pAnsCB, pAnsArg);
            }
            return 0;
        }
        #endregion

        #region Subscribe PMSPosition
        /// <summary>
        /// Raised from UpdateWhenPMSPositionUpdateEvent for every portfolio's update, so a handler
        /// subscribed for one portfolio also receives the lists of others.
        /// </summary>
        public event T_CatsPubNotify<List<PMSPosition>> _PMSPositionUpdateEvent;

        /// <summary>
        /// Subscribes to PMS position updates for one portfolio through a per-portfolio holder; on
        /// a 0 result code, pubNotify is added once to _PMSPositionUpdateEvent.
        /// </summary>
        public int SubPMSPositionUpdate(string sPortfolioId,
            T_CatsPubNotify<List<PMSPosition>> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            CCATSPMSPositionUpdateHolder _holder;
            int _retCode;
            lock (_PMSPositionUpdateMutex)
            {
                if (!_PMSPositionUpdateHolderMap.TryGetValue(sPortfolioId, out _holder))
                {
                    CCATSPMSPositionUpdateHolder local_holder = new CCATSPMSPositionUpdateHolder(bizManager);
                    local_holder.sPMSPortfolioId = sPortfolioId;
                    // bPubHist is set to true only when the holder is created; a holder that
                    // already exists keeps its current value.
                    local_holder.bPubHist = true;
                    _PMSPositionUpdateHolderMap[sPortfolioId] = local_holder;
                    _holder = local_holder;
                }

                _retCode = _holder.SubscribePMSPositionUpdate(pAnsCB, pAnsArg);
                if (_retCode == 0)
                {
                    bool bFound = false;
                    if (_PMSPositionUpdateEvent != null)
                    {
                        Delegate[] l = _PMSPositionUpdateEvent.GetInvocationList();
                        for (int i = 0; i < l.Length; ++i)
                        {
                            if (l[i].Equals(pubNotify))
                            {
                                bFound = true; break;
                            }
                        }
                    }

                    // Update Event Handler Global List
                    if (!bFound)
                    {
                        _PMSPositionUpdateEvent += pubNotify;
                    }
                }
            }
            return _retCode;
        }

        /// <summary>
        /// Forwards the unsubscribe to the portfolio's holder without taking the mutex and returns
        /// 0 even when no holder exists; the cache and the event handlers are left unchanged.
        /// </summary>
        public int UnSubPMSPositionUpdate(string sPortfolioId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSPMSPositionUpdateHolder _holder;
            if (_PMSPositionUpdateHolderMap.TryGetValue(sPortfolioId, out _holder))
            {
                _holder.UnSubPMSPositionUpdate(pAnsCB, pAnsArg);
            }
            return 0;
        }

        private string GetPMSPositionKey(string acctType, string acct, string symbol)
        {
            return (acctType ?? string.Empty) + "_" + (acct ?? string.Empty) + "_" + (symbol ?? string.Empty);
        }

        /// <summary>
        /// Merges a batch of positions into the cache, which is keyed portfolio, then
        /// acctType_acct, then symbol, and then raises _PMSPositionUpdateEvent; it always returns
        /// 0.
        /// </summary>
        internal int UpdateWhenPMSPositionUpdateEvent(string portfolioID, List<PMSPosition> positionList)
        {
            lock (_PMSPositionUpdateMutex)
            {
                Dictionary<string, Dictionary<string, PMSPosition>> accountPositions;
                if (!_PMSPositionMap.TryGetValue(portfolioID, out accountPositions))
                {
                    accountPositions = new Dictionary<string, Dictionary<string, PMSPosition>>();
                    _PMSPositionMap[portfolioID] = accountPositions;
                }

                // Positions are only added or replaced, never removed; a later entry in the same
                // list with the same account and symbol overwrites an earlier one.
                foreach (var position in positionList)
                {
                    Dictionary<string, PMSPosition> positions;
                    // Example: sAcctType "S", sAcct "100", sSymbol "600000" is stored at
                    // map[portfolioID]["S_100"]["600000"].
                    string accountKey = position.sAcctType + "_" + position.sAcct;
                    if (!accountPositions.TryGetValue(accountKey, out positions))
                    {
                        positions = new Dictionary<string, PMSPosition>();
                        accountPositions[accountKey] = positions;
                    }
                    // A null symbol is stored under the empty string.
                    positions[position.sSymbol ?? string.Empty] = position;
                }
            }
            // The event is raised after the lock is released, with the incoming list rather than
            // the merged cache, and handler exceptions are logged.
            if (_PMSPositionUpdateEvent != null)
            {
                try
                {
                    _PMSPositionUpdateEvent(positionList);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// Flattens one portfolio's cache into a single dictionary; a null or empty id, or an
        /// unknown one, gives an empty dictionary.
        /// </summary>
        public Dictionary<string, PMSPosition> GetPMSPosition(string sPortfolioId)
        {
            Dictionary<string, Dictionary<string, PMSPosition>> accountPositions = null;
            Dictionary<string, PMSPosition> result = new Dictionary<string, PMSPosition>();

            lock (_PMSPositionUpdateMutex)
            {
                if (!string.IsNullOrEmpty(sPortfolioId) && _PMSPositionMap.TryGetValue(sPortfolioId, out accountPositions))
                {
                    foreach (var accountPosition in accountPositions)
                    {
                        foreach (var position in accountPosition.Value)
                        {
                            // The account and symbol keys are joined with an underscore, e.g.
                            // "S_100" and "600000" give "S_100_600000"; the values are the cached
                            // objects themselves, not DeepClone copies.
                            result[accountPosition.Key + "_" + position.Key] = position.Value;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one account's positions in a portfolio, keyed by symbol; the result is empty
        /// unless the portfolio, acctType and acct are non-empty and found.
        /// </summary>
        public Dictionary<string, PMSPosition> GetPMSPosition(string sPortfolioId, string acctType, string acct)
        {
            Dictionary<string, Dictionary<string, PMSPosition>> accountPositions = null;
            Dictionary<string, PMSPosition> result = new Dictionary<string, PMSPosition>();
            lock (_PMSPositionUpdateMutex)
            {
                if (!string.IsNullOrEmpty(sPortfolioId)
                    && _PMSPositionMap.TryGetValue(sPortfolioId, out accountPositions)
                    && !string.IsNullOrEmpty(acctType) && !string.IsNullOrEmpty(acct))
                {
                    Dictionary<string, PMSPosition> positions;
                    string accountKey = acctType + "_" + acct;
                    if (accountPositions.TryGetValue(accountKey, out positions))
                    {
                        foreach (var position in positions)
                        {
                            // Each value is a DeepClone, so changes made by the caller do not
                            // reach the cache.
                            result[position.Key] = position.Value.DeepClone();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a DeepClone of a single cached position, or null when any key is empty or not
        /// found.
        /// </summary>
        public PMSPosition GetPMSPosition(string portfolioId, string acctType, string acct, string symbol)
        {
            Dictionary<string, Dictionary<string, PMSPosition>> accountPositions = null;
            lock (_PMSPositionUpdateMutex)
            {
                if (!string.IsNullOrEmpty(portfolioId)
                    && _PMSPositionMap.TryGetValue(portfolioId, out accountPositions)
                    && !string.IsNullOrEmpty(acctType) && !string.IsNullOrEmpty(acct))
                {
                    Dictionary<string, PMSPosition> positions;
                    string accountKey = acctType + "_" + acct;
                    if (accountPositions.TryGetValue(accountKey, out positions))
                    {
                        // An empty symbol gives null, so a position cached under the empty-string
                        // symbol cannot be returned by this overload.
                        if(!string.IsNullOrEmpty(symbol) && positions.ContainsKey(symbol))
                        {
                            return positions[symbol].DeepClone();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Checks every cached portfolio for the account and symbol and returns true at the first
        /// match; it returns false if any argument is null or empty.
        /// </summary>
        public bool HasPosition(string acctType, string acct, string symbol)
        {
            lock (_PMSPositionUpdateMutex)
            {
                if (!string.IsNullOrEmpty(acctType)
                    && !string.IsNullOrEmpty(acct) && !string.IsNullOrEmpty(symbol))
                {
                    foreach (var accountPositions in _PMSPositionMap.Values)
                    {
                        string accountKey = acctType + "_" + acct;
                        if (accountPositions.ContainsKey(accountKey))
                        {
                            if (accountPositions[accountKey].ContainsKey(symbol))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches portfolios in the map's enumeration order and returns the first matching
        /// position; the result is null if any argument is empty or nothing matches.
        /// </summary>
        public PMSPosition FirstPosition(string acctType, string acct, string symbol)
        {
            lock (_PMSPositionUpdateMutex)
            {
                if (!string.IsNullOrEmpty(acctType)
                    && !string.IsNullOrEmpty(acct) && !string.IsNullOrEmpty(symbol))
                {
                    foreach (var accountPositions in _PMSPositionMap.Values)
                    {
                        string accountKey = acctType + "_" + acct;
                        if (accountPositions.ContainsKey(accountKey))
                        {
                            if (accountPositions[accountKey].ContainsKey(symbol))
                            {
                                // Returns the cached instance itself, not a DeepClone.
                                return accountPositions[accountKey][symbol];
                            }
                        }
                    }
                }
            }
            return null;
        }

        // ==============================================
        // QueryBasketID2PortfolioID
        public long QueryBasketID2PortfolioID(
            string basketID,
            T_CatsBizNotify<Dictionary<string, List<string>>> pAnsCB, long arg)
        {
            // Queries the portfolio ids linked to basketID and delivers them grouped by basket id;
            // the returned id matches nId in the callback.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_QueryBasketID2PortfolioID(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "basketID",
                basketID);

            long _nID = bizManager.GetNextSequence();

            Dictionary<string, List<string> > _pRespField = new Dictionary<string, List<string>>();
            CRetVal<Dictionary<string, List<string>>> retVal = new CRetVal<Dictionary<string, List<string>>>();
            retVal.nId = _nID;
            retVal.retVal = _pRespField;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_QueryBasketID2PortfolioID(bizManager.GetHandle(), delegate (IntPtr ansArg)
            {
                int _nRetCode = 0;
                string _sErrorMsg = "";
                _nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out _sErrorMsg);
                if (_nRetCode == 0)
                {
                    CATSAPI_Trade.CATSAPI_Fetch_QueryBasketID2PortfolioIDResult(bizManager.GetHandle());
                    // Rows are read with GetNext until it returns nonzero; each row gives one
                    // basket id and portfolio id pair.
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        string _sBasketID;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "basketID", out _sBasketID);
                        string _sPfID;
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "portfolioID", out _sPfID);

                        List<string> pfList;
                        // Rows with the same basket id append to one list, e.g. (B1,P1), (B1,P2),
                        // (B2,P3) give {B1:[P1,P2], B2:[P3]}.
                        if (!_pRespField.TryGetValue(_sBasketID, out pfList))
                        {
                            pfList = new List<string>();
                            _pRespField[_sBasketID] = pfList;
                        }
                        if(pfList != null)
                        {
                            pfList.Add(_sPfID);
                        }
                    }
                }
                // The code and message are set after the rows are collected, so the dictionary is
                // complete when pAnsCB runs.
                retVal.nRetCode = _nRetCode;
                retVal.sErrorMsg = _sErrorMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return _nID;

        }

        // DeleteBasketID2PortfolioID
        public long DeleteBasketID2PortfolioID(
            string basketID, string sPortfolioId,
            T_CatsBizNotify<int> pAnsCB, long arg)
        {
            // Removes the link between basketID and sPortfolioId; the outcome is reported only
            // through nRetCode and sErrorMsg in the callback.
            BizBeforeExecCheck();
            CATSAPI_Trade.CATSAPI_Prepare_DeleteBasketID2PortfolioID(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "basketID",
                basketID);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "portfolioID",
                sPortfolioId);

            long _nID = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = _nID;
            // retVal.retVal stays 0 whatever the outcome; callers should check nRetCode instead.
            retVal.retVal = 0;
            retVal.arg = arg;

            if (CATSAPI_Trade.CATSAPI_Execute_DeleteBasketID2PortfolioID(bizManager.GetHandle(), delegate (IntPtr ansArg)
            {
                int _nRetCode = 0;
                string _sErrorMsg = "";
                _nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out _sErrorMsg);
                retVal.nRetCode = _nRetCode;
                retVal.sErrorMsg = _sErrorMsg;

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
                return;
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }
            return _nID;
        }

        #endregion

        #region Subscribe PMSPositionPnl
        /// <summary>
        /// A private event, so handlers can only be attached through SubPMSPositionPnlUpdate; it is
        /// raised for every portfolio's PnL update.
        /// </summary>
        private event T_CatsPubNotify<PMSPortfolioPnl> _PMSPositionPnlUpdateEvent;

        /// <summary>
        /// Subscribes to PnL updates for one portfolio through a per-portfolio holder; on a 0
        /// result code, pubNotify is added once to the shared PnL event.
        /// </summary>
        public int SubPMSPositionPnlUpdate(string sPortfolioId,
            T_CatsPubNotify<PMSPortfolioPnl> pubNotify,
            T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSPMSPositionPnlUpdateHolder _holder;
            int _retCode;
            lock (_PMSPositionPnlUpdateMutex)
            {
                if (!_PMSPositionPnlUpdateHolderMap.TryGetValue(sPortfolioId, out _holder))
                {
                    CCATSPMSPositionPnlUpdateHolder local_holder = new CCATSPMSPositionPnlUpdateHolder(bizManager);
                    local_holder.sPMSPortfolioId = sPortfolioId;
                    local_holder.bPubHist = true;
                    _PMSPositionPnlUpdateHolderMap[sPortfolioId] = local_holder;
                    _holder = local_holder;
                }

                _retCode = _holder.SubscribePMSPositionPnlUpdate(pAnsCB, pAnsArg);
                if (_retCode == 0)
                {
                    bool bFound = false;
                    if (_PMSPositionPnlUpdateEvent != null)
                    {
                        Delegate[] l = _PMSPositionPnlUpdateEvent.GetInvocationList();
                        for (int i = 0; i < l.Length; ++i)
                        {
                            if (l[i].Equals(pubNotify))
                            {
                                bFound = true; break;
                            }
                        }
                    }

                    // Update Event Handler Global List
                    if (!bFound)
                    {
                        _PMSPositionPnlUpdateEvent += pubNotify;
                    }
                }
            }
            return _retCode;
        }

        /// <summary>
        /// Forwards the unsubscribe to the portfolio's holder without taking the mutex and returns
        /// 0 whether or not a holder exists.
        /// </summary>
        public int UnSubPMSPositionPnlUpdate(string sPortfolioId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            CCATSPMSPositionPnlUpdateHolder _holder;
            if (_PMSPositionPnlUpdateHolderMap.TryGetValue(sPortfolioId, out _holder))
            {
                _holder.UnSubPMSPositionPnlUpdate(pAnsCB, pAnsArg);
            }
            return 0;
        }

        /// <summary>
        /// Caches the latest PnL per portfolio and then raises the PnL event with the incoming
        /// object; it always returns 0.
        /// </summary>
        internal int UpdateWhenPMSPositionPnlUpdateEvent(string portfolioID, PMSPortfolioPnl portfolioPnl)
        {
            lock (_PMSPositionPnlUpdateMutex)
            {
                PMSPortfolioPnl oldPnl = null;
                // An existing entry is updated field by field in place, so the cached object keeps
                // its identity.
                if (_PMSPositionPnlMap.TryGetValue(portfolioID, out oldPnl))
                {
                    oldPnl.bValid = portfolioPnl.bValid;
                    oldPnl.dblIntradayPnl = portfolioPnl.dblIntradayPnl;
                    oldPnl.dblMarketValue = portfolioPnl.dblMarketValue;
                    oldPnl.dblLongMarketValue = portfolioPnl.dblLongMarketValue;
                    oldPnl.dblPnl = portfolioPnl.dblPnl;
                    oldPnl.dblPrice = portfolioPnl.dblPrice;
                    oldPnl.dblRealizedPnl = portfolioPnl.dblRealizedPnl;
                    oldPnl.dblShortMarketValue = portfolioPnl.dblShortMarketValue;
                    oldPnl.dblUnrealizedPnl = portfolioPnl.dblUnrealizedPnl;
                    // pnlMap is merged: keys in the update overwrite the old values, and keys
                    // absent from the update keep their old values.
                    foreach (var x in portfolioPnl.pnlMap)
                    {
                        oldPnl.pnlMap[x.Key] = x.Value;
                    }
                }
                else
                {
                    // The first update for a portfolio stores the incoming object itself, not a
                    // copy.
                    _PMSPositionPnlMap[portfolioID] = portfolioPnl;
                }
            }
            // Handlers receive the incoming portfolioPnl, not the merged cache entry, and
            // exceptions they throw are logged.
            if (_PMSPositionPnlUpdateEvent != null)
            {
                try
                {
                    _PMSPositionPnlUpdateEvent(portfolioPnl);
                }
                catch (Exception ex)
                {
                    CATSBizManager.CATSBiz_logerror(ex.ToString());
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a DeepClone of the cached PnL for the portfolio, or null when none has been
        /// received.
        /// </summary>
        public PMSPortfolioPnl getPMSPositionPnlByPortfolioId(string sPortfolioId)
        {
            PMSPortfolioPnl result = null;

            PMSPortfolioPnl retItem = null;
            lock (_PMSPositionPnlUpdateMutex)
            {
                if (_PMSPositionPnlMap.TryGetValue(sPortfolioId, out retItem))
                {
                    result = retItem.DeepClone();
                }
            }
            
            return result;
        }

        #endregion
    }
}
