/*
 * Keeps one account's CEP trade-update subscription and feeds each batch of trades to the account
 * manager as TradeUpdate lists. SubCEPTradeUpdate and UnSubCEPTradeUpdates reference-count callers
 * under m_Mutex, so only the first subscribe and the last unsubscribe reach the CATSAPI
 * agent-trade calls; the others answer the caller at once. Pushed trades arrive through
 * PubCEPTradeUpdateCallback. ReSubCEPTradeUpdates first reloads trade history through paged
 * TDS_fetchTrade_B64 queries (one bounded by a 10 s timeout, the rest run in the background) and
 * then subscribes again. Pushed and queried trades pass through the same EQD/SWAP trade-side
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CATSAPI_CSharp;
using Google.FlatBuffers;
using System.Threading.Tasks;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 成交订阅holder订上
    /// 理财/基金/贵金属(9095)
    /// </summary>
    class CCATSBizCEPTradeUpdatesHolder : CCATSBizSubHolder
    {
        /// <summary>账户类型</summary>
        public string m_sAcctType;
        /// <summary>账号</summary>
        public string m_sAcct;
        /// <summary>否不推送历史成交记录</summary>
    public bool m_bNotPubHistory = true;//带委托和成交的必须是TRUE
        /// <summary>
        /// Manager that supplies the CATSAPI handle, account setup, market data and the account
        /// manager used by the subscribe and push paths.
        /// </summary>
        private CATSBizManager bizManager;
        /// <summary>
        /// Number of trades asked for per TDS_fetchTrade_B64 page; it is also the threshold for
        /// continuing pagination.
        /// </summary>
        private int PageSize = 500;

        /// <summary>
        /// constructor
        /// </summary>
        public CCATSBizCEPTradeUpdatesHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="holder">holder</param>
        public CCATSBizCEPTradeUpdatesHolder(CCATSBizCEPTradeUpdatesHolder holder)
        {
            // Copies the subscription flag, the count and the account identity from holder.
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            m_sAcctType = holder.m_sAcctType;
            m_sAcct = holder.m_sAcct;
        }

        /// <summary>
        /// SubAgentTradeUpdate的内部notify回调
        /// </summary>
        /// <param name="pArg"></param>
        private void PubCEPTradeUpdateCallback(IntPtr pArg)
        {
            // Walks the pushed result as account records; each one carries the acctType/acct that
            // is stamped on all of its trades.
            CATSAPI_Trade.CATSAPI_Fetch_AgentTradeAcctInfoResult(bizManager.GetHandle());
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                string acctType = "";
                string acct = "";
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out acctType);
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out acct);

                // A new list for each account record, so each UpdateWhenTradeUpdate call gets only
                // that account's trades.
                List<TradeUpdate> tradeUpdates = new List<TradeUpdate>();

                // Opens the trade records of the current account record and reads them with the
                // same handle.
                CATSAPI_Trade.CATSAPI_Fetch_AgentTradeResult(bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                {
                    TradeUpdate tradeUpdate = new TradeUpdate();
                    tradeUpdate.acctType = acctType;
                    tradeUpdate.acct = acct;
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out tradeUpdate.symbol);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeSide", out tradeUpdate.tradeSide);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "orderNo", out tradeUpdate.orderNo);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeNo", out tradeUpdate.tradeNo);
                    CATSAPI.CATSAPI_GetInt64Field(bizManager.GetHandle(), "quantity", ref tradeUpdate.quantity);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "price", ref tradeUpdate.price);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "time", out tradeUpdate.time);
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "tradeType", out tradeUpdate.tradeType);
                    CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "balance", ref tradeUpdate.balance);

                    // EQD sides are converted using the commodity type from the market-data
                    // manager; an unknown symbol passes an empty string.
                    if (CATSBizBase.IsEQDAcct(acctType))
                    {
                        Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(tradeUpdate.symbol);
                        tradeUpdate.tradeSide = CATSBizBase.EQDTradeSideConvertBack(tradeUpdate.tradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty);
                    }
                    // A separate check, so an account type matched by both tests is converted
                    // twice, EQD first.
                    if (CATSBizBase.IsSWAPAcct(acctType))
                    {
                        tradeUpdate.tradeSide = CATSBizBase.SWAPTradeSideConvertBack(tradeUpdate.tradeSide);
                    }
                    tradeUpdates.Add(tradeUpdate);
                }

                // Called once per account record, even when no trade rows were read and the list
                // is empty.
                bizManager.GetCatsAcctManager().UpdateWhenTradeUpdate(acctType, acct, tradeUpdates);
            }
        }

        /// <summary>
        /// subscribe for CEP trade updates
        /// </summary>
        /// <param name="pAnsCB">pAnsCB</param>
        /// <param name="pAnsArg">pAnsArg</param>
        public int SubCEPTradeUpdate(T_CatsBizNotify<int> pAnsCB, System.Int64 pAnsArg)
        {
            // The mutex covers the flag and count check and the native subscribe call, so
            // concurrent callers cannot both start a subscription.
            lock (m_Mutex)
            {
                CRetVal<int> ansRetVal = new CRetVal<int>();
                ansRetVal.nId = 0;
                ansRetVal.retVal = 0;
                ansRetVal.arg = pAnsArg;
                // Only when not already subscribed does a native subscription start; otherwise the
                // caller is answered with success at once.
                if (!m_bSubFlag)
                {
                    // The order matters: PreSub, then the account setup, then the parameters, and
                    // only then Subscribe.
                    CATSAPI_Trade.CATSAPI_PreSub_AgentTrade(bizManager.GetHandle());
                    bizManager.SetCatsAcct();

                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                    // History is not requested from the push here; ReSubCEPTradeUpdates loads
                    // history by query before it subscribes.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "true");

                    // Arguments are the push callback, its argument, the answer callback and the
                    // caller's pAnsArg. A nonzero return is a synchronous failure; otherwise the
                    // answer callback runs later.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_AgentTrade(bizManager.GetHandle(), new TS_Notify_t(PubCEPTradeUpdateCallback), IntPtr.Zero,
                        new TS_Notify_t((IntPtr pArg) =>
                        {
                            string sErrMsg = "";
                            int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                            // An asynchronous error undoes the IncSubCnt done below and marks the
                            // subscription cancelled before the caller hears the error code.
                            if (nErr != 0)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            // bizmanager回调用户
                            ansRetVal.nRetCode = nErr;
                            ansRetVal.sErrorMsg = sErrMsg;
                            // Exceptions from the user callback are logged and swallowed, so they
                            // never propagate back into the CATSAPI callback.
                            try
                            {
                                pAnsCB(ansRetVal);
                            }
                            catch (Exception ex)
                            {
                                // 程序异常退出则忽略异常
                                CATSBizManager.CATSBiz_logerror(ex.ToString());
                            }
                        }), new IntPtr(pAnsArg)) != 0)
                    {
                        // Synchronous failure: the error is logged and thrown, which skips
                        // SubSuccess and IncSubCnt, so the count is unchanged.
                        string sErrMsg = "";
                        int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                        CATSAPI.logerror("SubAgentTradeUpdate {0} {1} failed({2})", m_sAcctType, m_sAcct, sErrMsg);
                        throw new CATSBizException
                        {
                            ErrorCode = nErr,
                            ErrorMsg = sErrMsg,
                            Level = ExceptionLevel.Normal,
                        };
                    }

                    // Marks the holder as subscribed right after the request is accepted, before
                    // the asynchronous answer, so a second caller takes the already-subscribed
                    // branch.
                    SubSuccess();
                }
                else
                {
                    // Clears the last error so a caller reading it after this immediate answer
                    // sees success.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    ansRetVal.nRetCode = 0;
                    ansRetVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(ansRetVal);
                    }
                    catch (Exception ex)
                    {
                        // 程序异常退出则忽略异常
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }
                // Every call that returns normally adds one reference. For example, two subscribes
                // give a count of 2, and an asynchronous failure brings it back down.
                IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// unsubscribe for cep trade updates of all accounts and orders
        /// </summary>
        /// <param name="pAnsCB"></param>
        /// <param name="pAnsArg"></param>
        public int UnSubCEPTradeUpdates(T_CatsBizNotify<int> pAnsCB, System.Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                // Drops this caller's reference first; the native unsubscribe runs only when the
                // subscription is active and no reference is left. For example, a count of 2
                // becomes 1 and the caller is only answered.
                DecSubCnt();
                CRetVal<int> ansRetVal = new CRetVal<int>();
                ansRetVal.nId = 0;
                ansRetVal.retVal = 0;
                ansRetVal.arg = pAnsArg;
                // Another holder user may still hold a reference, in which case the else branch
                // answers without unsubscribing.
                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_Trade.CATSAPI_PreUnSub_AgentTrade(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);

                    // Marked cancelled before the native call; each failure path below restores it
                    // with SubSuccess.
                    SubCanceled();
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_AgentTrade(bizManager.GetHandle(),
                        new TS_Notify_t((IntPtr pArg) =>
                        {
                            string sErrMsg = "";
                            int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                            // If the unsubscribe failed asynchronously, the reference and the
                            // subscribed state are put back so a later unsubscribe can retry.
                            if (nErr != 0)
                            {
                                IncSubCnt();
                                SubSuccess();
                            }
                            else if (m_nSubCnt <= 0)
                            {
                                // Marked cancelled again only if no new subscriber took a
                                // reference while the unsubscribe was pending.
                                SubCanceled();
                            }

                            // bizmanager回调用户
                            ansRetVal.nRetCode = nErr;
                            ansRetVal.sErrorMsg = sErrMsg;
                            try
                            {
                                pAnsCB(ansRetVal);
                            }
                            catch (Exception ex)
                            {
                                // 程序异常退出则忽略异常
                                CATSBizManager.CATSBiz_logerror(ex.ToString());
                            }
                        }), new IntPtr(pAnsArg)) != 0)
                    {
                        // Synchronous failure: SubSuccess restores the subscribed state before the
                        // exception is thrown.
                        string sErrMsg = "";
                        int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                        CATSAPI.logerror("UnSubAgentTradeUpdates failed({0})", sErrMsg);
                        SubSuccess();
                        throw new CATSBizException
                        {
                            ErrorCode = nErr,
                            ErrorMsg = sErrMsg,
                            Level = ExceptionLevel.Normal,
                        };
                    }
                }
                else
                {
                    // Nothing was unsubscribed; the caller is told success after the last error is
                    // cleared.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    ansRetVal.nRetCode = 0;
                    ansRetVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(ansRetVal);
                    }
                    catch (Exception ex)
                    {
                        // 程序异常退出则忽略异常
                        CATSBizManager.CATSBiz_logerror(ex.ToString());
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Called to re-establish the push without touching the reference count or flag. History is
        /// loaded first so that trades missed while disconnected reach the account manager.
        /// </summary>
        public async void ReSubCEPTradeUpdates()
        {
            // 重新sub
            await QueryCEPTradeUpdates(m_sAcctType, m_sAcct);

            lock (m_Mutex)
            {
                // The same sequence as the first subscribe, but the answer is only logged and no
                // user callback or pAnsArg is involved.
                CATSAPI_Trade.CATSAPI_PreSub_AgentTrade(bizManager.GetHandle());
                bizManager.SetCatsAcct();

                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist", "true");

                // The subscribe runs after the first history page has been processed or has
                // failed. Any further pages continue on a separate task and may still be arriving
                // when pushes resume.
                if (CATSAPI_Trade.CATSAPI_Subscribe_AgentTrade(bizManager.GetHandle(), new TS_Notify_t(PubCEPTradeUpdateCallback), IntPtr.Zero,
                    new TS_Notify_t((IntPtr pArg) =>
                    {
                        string sErrMsg = "";
                        int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                        if (nErr != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubAgentTradeUpdates {0} {1} failed[{2}]", m_sAcctType, m_sAcct, sErrMsg);
                            return;
                        }

                        CATSBizManager.CATSBiz_logerror("ReSubTradeUpdates {0} {1} success", m_sAcctType, m_sAcct);
                    }), IntPtr.Zero) != 0)
                {
                    // A synchronous failure is only logged here; no exception is thrown and no
                    // state changes.
                    string sErrMsg = "";
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                    CATSAPI.logerror("ReSubAgentTradeUpdates {0} {1} failed({2})", m_sAcctType, m_sAcct, sErrMsg);
                }
            }
        }

        public async Task QueryCEPTradeUpdates(string acctType, string acct)
        {
            // Paging starts from position 0, that is, from the beginning of this account's trades.
            int nextPositionId = 0;
            var firstQueryRet = await ProcessFirstQueryWithTimeout(acctType, acct, nextPositionId);
            // Pagination goes on in the background only if the first query succeeded and the
            // returned next position id is at least PageSize (500).
            if (firstQueryRet.Key && firstQueryRet.Value >= PageSize)
            {
                // Not awaited, so QueryCEPTradeUpdates, and the resubscribe after it, continue
                // while the remaining pages load.
                Task.Run(() => ContinuePagination(acctType, acct, firstQueryRet.Value));
            }
        }

        /// <summary>
        /// Returns (success, nextPositionId); every failure, the timeout and any exception give
        /// (false, 0), which stops pagination.
        /// </summary>
        private async Task<KeyValuePair<bool, int>> ProcessFirstQueryWithTimeout(string acctType, string acct, int nextPositionId)
        {
            try
            {
                // The request is a TdsFetchTradeRequest FlatBuffer with the account, an empty CEP
                // string, the start position and PageSize; it is sent as Base64 text.
                FlatBufferBuilder _fbb = new FlatBufferBuilder(1024);
                var acctTypeOffset = _fbb.CreateString(acctType);
                var acctOffset = _fbb.CreateString(acct);
                var cepOffset = _fbb.CreateString("");
                _fbb.Finish(protocol.TdsFetchTradeRequest.CreateTdsFetchTradeRequest(_fbb, acctTypeOffset, acctOffset, cepOffset, nextPositionId, PageSize).Value);
                string query = Convert.ToBase64String(_fbb.DataBuffer.ToSizedArray());
                CATSAPI.loginfo($"Biz ReSubTradeUpdates TDS_fetchTrade_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");
                var queryTask = CATSBizBase.QueryTradeFlatBuffer("TDS_fetchTrade_B64", query, CATSBizManager.GetInstance());
                // The query races a 10000 ms delay; after a timeout the query task is left running
                // and its result is ignored.
                var delayTask = Task.Delay(10000);

                if (await Task.WhenAny(queryTask, delayTask) == queryTask)
                {
                    var bb = await queryTask;
                    if (bb.nRetCode == 0)
                    {
                        protocol.TdsFetchTradeResponse tradeRsp = protocol.TdsFetchTradeResponse.GetRootAsTdsFetchTradeResponse(bb.retVal);
                        CATSAPI.loginfo($"Biz ReSubTradeUpdates TDS_fetchTrade_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{tradeRsp.NextPositionId},{tradeRsp.TradeLength}");

                        // The position returned by the server is the value handed on to
                        // ContinuePagination.
                        nextPositionId = tradeRsp.NextPositionId;
                        // An empty page still counts as success; only the returned position
                        // matters to the caller.
                        if (tradeRsp.TradeLength > 0)
                        {
                            List<TradeUpdate> tradeUpdates = ConvertTradeUpdate(tradeRsp);
                            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenTradeUpdate(acctType, acct, tradeUpdates);
                        }
                        // Success with the next position id, which QueryCEPTradeUpdates compares
                        // with PageSize to decide whether to keep paging.
                        return new KeyValuePair<bool, int>(true, nextPositionId);
                    }
                    else
                    {
                        CATSAPI.logerror($"ReSubTradeUpdates QueryCEPTradeUpdates {acctType}（{acct}）failed in nextPositionId {nextPositionId}： {bb.sErrorMsg}");
                        return new KeyValuePair<bool, int>(false, 0);
                    }
                }
                else
                {
                    CATSAPI.logerror("ReSubTradeUpdates QueryCEPTradeUpdates timeout: " + acctType + "_" + acct);
                    return new KeyValuePair<bool, int>(false, 0);
                }
            }
            catch (Exception e)
            {
                CATSAPI.logerror("ReSubTradeUpdates QueryCEPTradeUpdates first exception: " + acctType + "_" + acct + "," + e.Message);
                return new KeyValuePair<bool, int>(false, 0);
            }
        }

        /// <summary>
        /// Fetches the pages after the first, applying each to the account manager, until a page
        /// comes back shorter than PageSize, the server returns an error, or the query limit is
        /// reached.
        /// </summary>
        private async Task ContinuePagination(string acctType, string acct, int initialNextPositionId)
        {
            try
            {
                int nextPositionId = initialNextPositionId;
                // The first query counts as 1. With the check at the end, the loop runs at most
                // 1999 times, stopping when queryTimes reaches 2000.
                int queryTimes = 1;
                int tradeLength = 0;

                do
                {
                    // Unlike the first page, these queries are awaited with no timeout.
                    queryTimes++;
                    FlatBufferBuilder _fbb = new FlatBufferBuilder(1024);
                    var acctTypeOffset = _fbb.CreateString(acctType);
                    var acctOffset = _fbb.CreateString(acct);
                    var cepOffset = _fbb.CreateString("");
                    var request = protocol.TdsFetchTradeRequest.CreateTdsFetchTradeRequest(_fbb, acctTypeOffset, acctOffset, cepOffset, nextPositionId, PageSize);
                    _fbb.Finish(request.Value);
                    string query = Convert.ToBase64String(_fbb.DataBuffer.ToSizedArray());

                    CATSAPI.loginfo($"Biz ReSubTradeUpdates TDS_fetchTrade_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");
                    var bb = await CATSBizBase.QueryTradeFlatBuffer("TDS_fetchTrade_B64", query, CATSBizManager.GetInstance());
                    if (bb.nRetCode == 0)
                    {
                        protocol.TdsFetchTradeResponse tradeRsp = protocol.TdsFetchTradeResponse.GetRootAsTdsFetchTradeResponse(bb.retVal);
                        CATSAPI.loginfo($"Biz ReSubTradeUpdates TDS_fetchTrade_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{tradeRsp.NextPositionId},{tradeRsp.TradeLength}");

                        // Each response supplies the position for the next request.
                        nextPositionId = tradeRsp.NextPositionId;
                        tradeLength = tradeRsp.TradeLength;
                        // An empty page ends paging, and nothing is sent to the account manager
                        // for it.
                        if (tradeRsp.TradeLength <= 0)
                        {
                            break;
                        }

                        List<TradeUpdate> tradeUpdates = ConvertTradeUpdate(tradeRsp);
                        CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenTradeUpdate(acctType, acct, tradeUpdates);
                    }
                    else
                    {
                        // A server error stops paging for good; pages already applied are kept.
                        CATSAPI.logerror($"ReSubTradeUpdates QueryCEPTradeUpdates continue {acctType}（{acct}）failed in nextPositionId {nextPositionId}： {bb.sErrorMsg}");
                        return;
                    }

                    // Waits 100 ms between pages. The loop continues only if this page was full;
                    // for example, 500 trades requests another page, while 499 ends paging.
                    Thread.Sleep(100);
                } while (tradeLength >= PageSize && queryTimes < 2000);
            } catch (Exception e)
            {
                // Any exception, including one from decoding a response, ends pagination and is
                // only logged.
                CATSAPI.logerror("ReSubTradeUpdates QueryCEPTradeUpdates continue exception: " + acctType + "_" + acct + "," + e.Message);
            }
        }

        /// <summary>
        /// Turns each FB_Trade of a fetch response into a TradeUpdate, applying the same side
        /// conversions as the push path.
        /// </summary>
        public List<TradeUpdate> ConvertTradeUpdate(protocol.TdsFetchTradeResponse tradeRsp)
        {
            List<TradeUpdate> tradeList = new List<TradeUpdate>();

            for (int i = 0; i < tradeRsp.TradeLength; i++)
            {
                protocol.FB_Trade trade = tradeRsp.Trade(i).Value;
                TradeUpdate update = new TradeUpdate();
                // The account comes from each trade record, not from the query arguments, and it
                // also decides which conversion below applies.
                update.acctType = trade.AcctType;
                update.acct = trade.Acct;
                update.symbol = trade.Symbol;
                update.tradeSide = trade.TradeSide;
                update.orderNo = trade.OrderNo;
                update.tradeNo = trade.TradeNo;
                update.quantity = trade.Quantity;
                update.price = trade.Price;
                update.time = trade.Time;
                update.tradeType = trade.TradeType;
                update.balance = trade.Balance;

                // The singleton's market-data manager supplies the commodity type; an unknown
                // symbol passes an empty string.
                if (CATSBizBase.IsEQDAcct(update.acctType))
                {
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(update.symbol);
                    update.tradeSide = CATSBizBase.EQDTradeSideConvertBack(update.tradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty);
                }
                if (CATSBizBase.IsSWAPAcct(update.acctType))
                {
                    update.tradeSide = CATSBizBase.SWAPTradeSideConvertBack(update.tradeSide);
                }

                tradeList.Add(update);
            }
            return tradeList;
        }
    }
}
