/*
 * Wraps the CATS native API for two kinds of FlatBuffers traffic: one-shot queries whose binary
 * result is copied into a managed ByteBuffer and passed to a callback, and subscriptions whose
 * pushed buffers are parsed into typed tables and raised as events. Subscriptions go through
 * holder objects kept per "catalog_primaryKey" key, in one map for the general channel and one for
 * the trade channel. SubFlatBuffersCallback picks the event for a pushed buffer by its catalog,
 * and option greeks are also cached by symbol. Each public Sub method asks the holder first and
 * attaches its listener only when the holder returns 0.
 */
using CATSAPI_CSharp;
using protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Google.FlatBuffers;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Shares the native handle and sequence counter of the CATSBizManager passed to the
    /// constructor, so every query and subscription here uses that one session.
    /// </summary>
    public class CatsFlatBuffersManager : CATSBizBase
    {
        /// <summary>
        /// Catalog names are joined to a primary key with "_" to form the holder map key, for
        /// example "RequestSummary_" plus the caller's key.
        /// </summary>
        public static readonly string _StatRequestSummaryCatalog = "RequestSummary";
        public static readonly string _StatOrderRequestSummaryPrimaryKey = "StatOrderRequestSummary";     
        public static readonly string _StatSmartOrderRequestSummaryPrimaryKey = "StatSmartOrderRequestSummary";
        public static readonly string _StatStartAlgoRequestSummaryPrimaryKey = "StatStartAlgoRequestSummary";

        public static readonly string _StatResponseSummaryCatalog = "ResponseSummary";
        public static readonly string _StatOrderResponseSummaryPrimaryKey = "StatOrderResponseSummary";    
        public static readonly string _StatSmartOrderResponseSummaryPrimaryKey = "StatSmartOrderResponseSummary";
        public static readonly string _StatStartAlgoResponseSummaryPrimaryKey = "StatStartAlgoResponseSummary";

        /// <summary>
        /// Catalog and its fixed primary key, used together by SubAcctTypeLatency and
        /// UnsubAcctTypeLatency.
        /// </summary>
        public static readonly string _AcctTypeSummaryCatalog = "accttypeSummary";
        public static readonly string _AcctTypeLatencyPrimaryKey = "latencyDistribution";

        /// <summary>
        /// Catalog and fixed primary key for SubCatsServerLatency.
        /// </summary>
        public static readonly string _CatsServerSummaryCatalog = "catserverSummary";
        public static readonly string _CatsServerLatencyPrimaryKey = "catsLatencyDistribution";

        /// <summary>
        /// Besides naming the catalog, equality with this value sets the boolean passed to each new
        /// holder's constructor, and it is the only catalog whose payloads are cached.
        /// </summary>
        public static readonly string _OptionDerivativeCatalog = "OptionGreeks";

        /// <summary>
        /// Per-account statistics catalog; its primary key is built as acct + "." + acctType.
        /// </summary>
        private readonly string _SubAcctStatCatalog = "AcctDetail";

        // cached option greeks objects
        private object _OptionGreeksCacheMutex = new object();
        /// <summary>
        /// Latest option greeks per symbol, replaced on each push and read by GetOptionGreeks. A
        /// FlatBuffers table struct wraps the ByteBuffer it was read from, so each entry keeps that
        /// buffer alive.
        /// </summary>
        private Dictionary<string, FB_OptionDerivative2> _OptionGreeksCache = new Dictionary<string, FB_OptionDerivative2>();

        /// <summary>
        /// Holders are created lazily on the first Sub or Unsub for a key and stay in the map
        /// afterwards; ReSubFlatBuffers walks this map.
        /// </summary>
        private IDictionary<string, CCATSFlatBuffersHolder> _FlatBuffersHolderMap = new System.Collections.Concurrent.ConcurrentDictionary<string, CCATSFlatBuffersHolder>();
        /// <summary>
        /// Same keying as _FlatBuffersHolderMap but for the trade channel, so an equal key here
        /// names a separate holder.
        /// </summary>
        private IDictionary<string, CCATSTradeFlatBuffersHolder> _TradeFlatBuffersHolderMap = new System.Collections.Concurrent.ConcurrentDictionary<string, CCATSTradeFlatBuffersHolder>();

        /// <summary>
        /// Serializes option greeks Sub/Unsub with ReSubFlatBuffers; the other Sub methods do not
        /// take it.
        /// </summary>
        private readonly object _FlatBuffersMutex = new object();

        /// <summary>
        /// One event per catalog, shared by every primary key in it, so a listener receives updates
        /// for all keys subscribed under that catalog, not just the one it passed.
        /// </summary>
        private event T_CatsPubNotify<FB_SidewayRequestStatSummary> _RequestSummaryUpdateEvent = null;
        private event T_CatsPubNotify<FB_SidewayResponseStatSummary> _ResponseSummaryUpdateEvent = null;
        private event T_CatsPubNotify<FB_SidewayAcctMetric> _SubAcctStatUpdateEvent = null;
        /// <summary>
        /// These two events carry the same table type but are fed by different catalogs and stay
        /// separate.
        /// </summary>
        private event T_CatsPubNotify<FB_SidewayResponseLatencyHist> _AcctTypeLatencyUpdateEvent = null;
        private event T_CatsPubNotify<FB_SidewayResponseLatencyHist> _CatsServerLatencyUpdateEvent = null;
        private event T_CatsPubNotify<FB_OptionDerivative2> _OptionDerivativeUpdateEvent = null;

        public static readonly string _SubRccWarningCatalog = "RccWarn";
        private event T_CatsPubNotify<FB_RccWarning> _SubRccWarningUpdateEvent = null;

        public static readonly string _SubLogCatalog = "LogAlerting";
        private event T_CatsPubNotify<FB_AlertingData> _SubLogUpdateEvent = null;

        /// <summary>
        /// The new modifier hides a member of the same name in CATSBizBase, so code in this class
        /// uses this value.
        /// </summary>
        public static readonly new string _SubDIOPVCatalog = "CALC.DIOPV";
        private event T_CatsPubNotify<FB_DIOPVResult> _SubDIOPVUpdateEvent = null;

        /// <summary>
        /// Also hides a base member; the trade-channel DIOPV and cash delta subscriptions both key
        /// on these names.
        /// </summary>
        public static readonly new string _SubCashDeltaCatalog = "CALC.CashDelta";
        private event T_CatsPubNotify<FB_CashDeltaResult> _SubCashDeltaUpdateEvent = null;

        public static readonly string _SubGoldETFDIOPVCatalog = "CALC.GoldETFDIOPV";
        private event T_CatsPubNotify<FB_GoldETFDIOPVResult> _SubGoldETFDIOPVUpdateEvent = null;

        /// <summary>
        /// The base class stores the manager as bizManager, which every method below uses for the
        /// handle.
        /// </summary>
        public CatsFlatBuffersManager(CATSBizManager bizManager) : base(bizManager)
        {}

        /// <summary>
        /// Order matters: prepare the request on the handle, set the account, then set reqName and
        /// reqBody, since all three write into the same pending request before execute. Returns the
        /// sequence id at once; the result arrives later through pAnsCB tagged with that id and
        /// pAnsArg.
        /// </summary>
        public Int64 QueryFlatBuffersData(string reqName, string reqParam, T_CatsBizNotify<ByteBuffer> pAnsCB, Int64 pAnsArg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_FlatBuffers.CATSAPI_Prepare_FlatBuffersExecute(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "reqName", reqName);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "reqBody", reqParam);

            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<ByteBuffer> retVal = new CRetVal<ByteBuffer>();
            retVal.nId = nReqId;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryFlatBuffersData({0}):reqName {1},reqBody {2}", nReqId, reqName, reqParam));

            // Runs when the native call completes; it reads the outcome from the handle's last
            // error rather than from its argument.
            TS_Notify_t onFlatBuffersFetch = (x) =>
            {
                int nRet = 0;
                string strMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = strMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryFlatBuffersData({0}) CB {1},{2}", nReqId, nRet, strMsg));

                if (nRet == 0)
                {
                    // The result is fetched and read only on success; on error the callback still
                    // fires with the code and message but no buffer.
                    CATSAPI_FlatBuffers.CATSAPI_Fetch_FlatBuffersExecuteResult(bizManager.GetHandle());

                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nlen = 0;
                        IntPtr ptr = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nlen);

                        // With an empty result nlen is 0 and retVal.retVal is left unset, so
                        // callers must check it before parsing.
                        if (nlen > 0) // important for empty result
                        {
                            byte[] buffer = new byte[nlen];
                            // Copies the native bytes into a managed array so the ByteBuffer holds
                            // its own data instead of the native pointer.
                            Marshal.Copy(ptr, buffer, 0, nlen);
                            retVal.retVal = new ByteBuffer(buffer);
                        }
                    }
                }

                // A throwing caller callback is logged here so the exception does not escape into
                // the native callback path.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };


            // A nonzero return means execute did not accept the request; BizAfterExecCheck is then
            // run, and nReqId is returned either way.
            if (CATSAPI_FlatBuffers.CATSAPI_Execute_FlatBuffersExecute(bizManager.GetHandle(), onFlatBuffersFetch, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }

            return nReqId;
        }

        /// <summary>
        /// Same flow as QueryFlatBuffersData but through the trade Prepare, Fetch and Execute entry
        /// points.
        /// </summary>
        public Int64 QueryTradeFlatBuffersData(string reqName, string reqParam, T_CatsBizNotify<ByteBuffer> pAnsCB, Int64 pAnsArg = 0)
        {
            BizBeforeExecCheck();

            CATSAPI_FlatBuffers.CATSAPI_Prepare_TradeFlatBuffersExecute(bizManager.GetHandle());

            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "reqName", reqName);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "reqBody", reqParam);

            Int64 nReqId = bizManager.GetNextSequence();
            CRetVal<ByteBuffer> retVal = new CRetVal<ByteBuffer>();
            retVal.nId = nReqId;
            retVal.arg = pAnsArg;

            CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryTradeFlatBuffersData({0}):reqName {1},reqBody {2}", nReqId, reqName, reqParam));

            TS_Notify_t onFlatBuffersFetch = (x) =>
            {
                int nRet = 0;
                string strMsg = "";
                nRet = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strMsg);

                retVal.nRetCode = nRet;
                retVal.sErrorMsg = strMsg;

                CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryTradeFlatBuffersData({0}) CB {1},{2}", nReqId, nRet, strMsg));

                if (nRet == 0)
                {
                    CATSAPI_FlatBuffers.CATSAPI_Fetch_TradeFlatBuffersExecuteResult(bizManager.GetHandle());

                    if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        int nlen = 0;
                        IntPtr ptr = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nlen);

                        if (nlen > 0) // important for empty result
                        {
                            byte[] buffer = new byte[nlen];
                            Marshal.Copy(ptr, buffer, 0, nlen);
                            retVal.retVal = new ByteBuffer(buffer);
                        }
                    }
                }

                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            };


            if (CATSAPI_FlatBuffers.CATSAPI_Execute_TradeFlatBuffersExecute(bizManager.GetHandle(), onFlatBuffersFetch, IntPtr.Zero) != 0)
            {
                BizAfterExecCheck();
            }

            return nReqId;
        }


        /// <summary>
        /// Returns the holder's result code, 0 meaning accepted. Example: catalog "AcctDetail" with
        /// primary key "A1.S" maps to key "AcctDetail_A1.S"; the first call creates and stores that
        /// holder, later calls reuse it.
        /// </summary>
        private int SubFlatBuffers(string catalog, string primaryKey, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {

                CCATSFlatBuffersHolder flatbuffersHolder;
                string key = catalog + "_" + primaryKey;
                if (!_FlatBuffersHolderMap.TryGetValue(key, out flatbuffersHolder))
                {
                    CCATSFlatBuffersHolder holder = new CCATSFlatBuffersHolder(bizManager, catalog == _OptionDerivativeCatalog);
                    holder.m_sCatalog = catalog;
                    holder.m_sPrimaryKey = primaryKey;
                    _FlatBuffersHolderMap[key] = holder;
                    flatbuffersHolder = holder;
                }

                return flatbuffersHolder.SubFlatBuffers(pAnsCB, pAnsArg);
        }

        /// <summary>
        /// An unsubscribe for a key never subscribed still creates and stores a holder, which
        /// ReSubFlatBuffers will later visit.
        /// </summary>
        private int UnsubFlatBuffers(string catalog, string primaryKey, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
                CCATSFlatBuffersHolder flatbuffersHolder;
                string key = catalog + "_" + primaryKey;
                if (!_FlatBuffersHolderMap.TryGetValue(key, out flatbuffersHolder))
                {
                    CCATSFlatBuffersHolder holder = new CCATSFlatBuffersHolder(bizManager, catalog == _OptionDerivativeCatalog);
                    holder.m_sCatalog = catalog;
                    holder.m_sPrimaryKey = primaryKey;
                    _FlatBuffersHolderMap[key] = holder;
                    flatbuffersHolder = holder;
                }

                return flatbuffersHolder.UnsubFlatBuffers(pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Trade-channel counterpart of SubFlatBuffers, using _TradeFlatBuffersHolderMap.
        /// </summary>
        private int SubTradeFlatBuffers(string catalog, string primaryKey, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
                CCATSTradeFlatBuffersHolder flatbuffersHolder;
                string key = catalog + "_" + primaryKey;
                if (!_TradeFlatBuffersHolderMap.TryGetValue(key, out flatbuffersHolder))
                {
                    CCATSTradeFlatBuffersHolder holder = new CCATSTradeFlatBuffersHolder(bizManager, catalog == _OptionDerivativeCatalog);
                    holder.m_sCatalog = catalog;
                    holder.m_sPrimaryKey = primaryKey;
                    _TradeFlatBuffersHolderMap[key] = holder;
                    flatbuffersHolder = holder;
                }

                return flatbuffersHolder.SubTradeFlatBuffers(pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Like UnsubFlatBuffers, creates a trade holder when none exists for the key.
        /// </summary>
        private int UnsubTradeFlatBuffers(string catalog, string primaryKey, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
                CCATSTradeFlatBuffersHolder flatbuffersHolder;
                string key = catalog + "_" + primaryKey;
                if (!_TradeFlatBuffersHolderMap.TryGetValue(key, out flatbuffersHolder))
                {
                    CCATSTradeFlatBuffersHolder holder = new CCATSTradeFlatBuffersHolder(bizManager, catalog == _OptionDerivativeCatalog);
                    holder.m_sCatalog = catalog;
                    holder.m_sPrimaryKey = primaryKey;
                    _TradeFlatBuffersHolderMap[key] = holder;
                    flatbuffersHolder = holder;
                }

                return flatbuffersHolder.UnsubTradeFlatBuffers(pAnsCB, pAnsArg);
        }
        
        /// <summary>
        /// Copies only the segment's window: with Offset 4 and Count 3 the result holds Array[4],
        /// Array[5] and Array[6].
        /// </summary>
        private byte[] ToArray(ArraySegment<byte> arraySeg)
        {
            byte[] byteArr = new byte[arraySeg.Count];
            Array.Copy(arraySeg.Array, arraySeg.Offset, byteArr, 0, byteArr.Length);
            return byteArr;
        }

        /// <summary>
        /// Chooses the event by exact catalog string; primaryKey plays no part, and a catalog
        /// matching none of the branches is dropped. Each parse wraps dataBuffer without copying
        /// it.
        /// </summary>
        internal void SubFlatBuffersCallback(string catalog, string primaryKey, ByteBuffer dataBuffer)
        {
            if (catalog == _StatRequestSummaryCatalog)
            {
                if (_RequestSummaryUpdateEvent != null)
                {
                    _RequestSummaryUpdateEvent.Invoke(FB_SidewayRequestStatSummary.GetRootAsFB_SidewayRequestStatSummary(dataBuffer));
                }
            }
            else if (catalog == _StatResponseSummaryCatalog)
            {
                if (_ResponseSummaryUpdateEvent != null)
                {
                    _ResponseSummaryUpdateEvent.Invoke(FB_SidewayResponseStatSummary.GetRootAsFB_SidewayResponseStatSummary(dataBuffer));
                }
            }
            else if (catalog == _SubAcctStatCatalog)
            {
                if (_SubAcctStatUpdateEvent != null)
                {
                    _SubAcctStatUpdateEvent.Invoke(FB_SidewayAcctMetric.GetRootAsFB_SidewayAcctMetric(dataBuffer));
                }
            }
            else if (catalog == _AcctTypeSummaryCatalog)
            {
                if (_AcctTypeLatencyUpdateEvent != null)
                {
                    _AcctTypeLatencyUpdateEvent.Invoke(FB_SidewayResponseLatencyHist.GetRootAsFB_SidewayResponseLatencyHist(dataBuffer));
                }
            }
            else if (catalog == _CatsServerSummaryCatalog)
            {
                if (_CatsServerLatencyUpdateEvent != null)
                {
                    _CatsServerLatencyUpdateEvent.Invoke(FB_SidewayResponseLatencyHist.GetRootAsFB_SidewayResponseLatencyHist(dataBuffer));
                }
            }
            else if (catalog == _OptionDerivativeCatalog)
            {
                // Parsed once so the same value is both cached and raised.
                FB_OptionDerivative2 optionDerivative = FB_OptionDerivative2.GetRootAsFB_OptionDerivative2(dataBuffer);

                lock (_OptionGreeksCacheMutex)
                {
                    // A push with a null or empty symbol is not cached but is still raised to
                    // listeners.
                    if (!string.IsNullOrEmpty(optionDerivative.Symbol))
                    {
                        _OptionGreeksCache[optionDerivative.Symbol] = optionDerivative;
                    }
                }

                if (_OptionDerivativeUpdateEvent != null)
                {
                    _OptionDerivativeUpdateEvent.Invoke(optionDerivative);
                }
            }
            else if (catalog == _SubRccWarningCatalog)
            {
                if (_SubRccWarningUpdateEvent != null)
                {
                    _SubRccWarningUpdateEvent.Invoke(FB_RccWarning.GetRootAsFB_RccWarning(dataBuffer));
                }
            }
            else if (catalog == _SubLogCatalog)
            {
                if (_SubLogUpdateEvent != null)
                {
                    _SubLogUpdateEvent.Invoke(FB_AlertingData.GetRootAsFB_AlertingData(dataBuffer));
                }
            }
            else if (catalog == _SubDIOPVCatalog)
            {
                if (_SubDIOPVUpdateEvent != null)
                {
                    _SubDIOPVUpdateEvent.Invoke(FB_DIOPVResult.GetRootAsFB_DIOPVResult(dataBuffer));
                }
            }
            else if (catalog == _SubCashDeltaCatalog)
            {
                if (_SubCashDeltaUpdateEvent != null)
                {
                    _SubCashDeltaUpdateEvent.Invoke(FB_CashDeltaResult.GetRootAsFB_CashDeltaResult(dataBuffer));
                }
            }
            else if (catalog == _SubGoldETFDIOPVCatalog)
            {
                if (_SubGoldETFDIOPVUpdateEvent != null)
                {
                    _SubGoldETFDIOPVUpdateEvent.Invoke(FB_GoldETFDIOPVResult.GetRootAsFB_GoldETFDIOPVResult(dataBuffer));
                }
            }
        }

        /// <summary>
        /// Pattern shared by the Sub methods: the holder is asked first, and the listener is added
        /// only on 0 and only if an equal delegate (same method and target) is not already in the
        /// invocation list, so subscribing several keys with one delegate does not make it fire
        /// twice per update.
        /// </summary>
        public int SubRequestSummary(string primaryKey, T_CatsPubNotify<FB_SidewayRequestStatSummary> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            int nRetCode = SubFlatBuffers(_StatRequestSummaryCatalog, primaryKey,
                pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_RequestSummaryUpdateEvent == null || (_RequestSummaryUpdateEvent != null && _RequestSummaryUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _RequestSummaryUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        /// <summary>
        /// Only the holder is asked to unsubscribe; the listener stays attached to
        /// _RequestSummaryUpdateEvent and still hears other keys in the catalog.
        /// </summary>
        public int UnsubRequestSummary(string primaryKey, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            return UnsubFlatBuffers(_StatRequestSummaryCatalog, primaryKey,
                pAnsCB, pAnsArg);
        }


        public int SubResponseSummary(string primaryKey, T_CatsPubNotify<FB_SidewayResponseStatSummary> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            int nRetCode = SubFlatBuffers(_StatResponseSummaryCatalog, primaryKey,
                pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_ResponseSummaryUpdateEvent == null || (_ResponseSummaryUpdateEvent != null && _ResponseSummaryUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _ResponseSummaryUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        public int UnsubResponseSummary(string primaryKey, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            return UnsubFlatBuffers(_StatResponseSummaryCatalog, primaryKey,
                pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Key order is account first, so acct "A1" with acctType "S" gives "A1.S";
        /// UnsubSubAcctStat must build it the same way.
        /// </summary>
        public int SubSubAcctStat(string acctType, string acct, T_CatsPubNotify<FB_SidewayAcctMetric> pubNotify,
                                    T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            string primaryKey = acct + "." + acctType;
            int nRetCode = SubFlatBuffers(_SubAcctStatCatalog, primaryKey, pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_SubAcctStatUpdateEvent == null || (_SubAcctStatUpdateEvent != null && _SubAcctStatUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _SubAcctStatUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        public int UnsubSubAcctStat(string acctType, string acct, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            string primaryKey = acct + "." + acctType;
            return UnsubFlatBuffers(_SubAcctStatCatalog, primaryKey, pAnsCB, pAnsArg);
        }


        /// <summary>
        /// Uses the fixed latency key, so every caller shares one holder for this catalog.
        /// </summary>
        public int SubAcctTypeLatency(T_CatsPubNotify<FB_SidewayResponseLatencyHist> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            int nRetCode = SubFlatBuffers(_AcctTypeSummaryCatalog, _AcctTypeLatencyPrimaryKey, pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_AcctTypeLatencyUpdateEvent == null || (_AcctTypeLatencyUpdateEvent != null && _AcctTypeLatencyUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _AcctTypeLatencyUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        public int SubCatsServerLatency(T_CatsPubNotify<FB_SidewayResponseLatencyHist> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            int nRetCode = SubFlatBuffers(_CatsServerSummaryCatalog, _CatsServerLatencyPrimaryKey, pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_CatsServerLatencyUpdateEvent == null || (_CatsServerLatencyUpdateEvent != null && _CatsServerLatencyUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _CatsServerLatencyUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        /// <summary>
        /// Leaves _AcctTypeLatencyUpdateEvent listeners attached.
        /// </summary>
        public int UnsubAcctTypeLatency(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            return UnsubFlatBuffers(_AcctTypeSummaryCatalog, _AcctTypeLatencyPrimaryKey, pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Runs under _FlatBuffersMutex so it cannot interleave with ReSubFlatBuffers or
        /// UnsubOptionGreeks.
        /// </summary>
        public int SubOptionGreeks(string symbol, T_CatsPubNotify<FB_OptionDerivative2> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            lock (_FlatBuffersMutex)
            {
                int nRetCode = SubFlatBuffers(_OptionDerivativeCatalog, symbol, pAnsCB, pAnsArg);

                if (nRetCode == 0)
                {
                    if (_OptionDerivativeUpdateEvent == null || (_OptionDerivativeUpdateEvent != null && _OptionDerivativeUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                    {
                        _OptionDerivativeUpdateEvent += pubNotify;
                    }
                }

                return nRetCode;
            }
        }

        /// <summary>
        /// Snapshots the map with ToList before looping, so holders added during the loop are not
        /// visited. It covers only _FlatBuffersHolderMap, not the trade map.
        /// </summary>
        public void ReSubFlatBuffers()
        {
            lock (_FlatBuffersMutex)
            {

                foreach (var holder in _FlatBuffersHolderMap.ToList())
                {
                    holder.Value.ReSubFlatBuffers();
                }
            }
        }

        public int UnsubOptionGreeks(string symbol, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            lock (_FlatBuffersMutex)
            {
                return UnsubFlatBuffers(_OptionDerivativeCatalog, symbol, pAnsCB, pAnsArg);
            }
        }

        /// <summary>
        /// Returns null for a null or empty symbol or one with no push received yet; otherwise the
        /// last cached value, which may be older than the latest push if no new one arrived.
        /// </summary>
        public FB_OptionDerivative2? GetOptionGreeks(string symbol)
        {
            lock (_OptionGreeksCacheMutex)
            {
                if (!string.IsNullOrEmpty(symbol) && _OptionGreeksCache.ContainsKey(symbol))
                {
                    return _OptionGreeksCache[symbol];
                }

                return null;
            }
        }

        /// <summary>
        /// Empty primary key, so the holder key is "RccWarn_" and one holder serves all callers.
        /// </summary>
        public int SubRccWarnings(T_CatsPubNotify<FB_RccWarning> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            int nRetCode = SubFlatBuffers(_SubRccWarningCatalog, "", pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_SubRccWarningUpdateEvent == null || (_SubRccWarningUpdateEvent != null && _SubRccWarningUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _SubRccWarningUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        public int UnsubRccWarnings(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            return UnsubFlatBuffers(_SubRccWarningCatalog, "", pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Empty primary key as in SubRccWarnings, giving the holder key "LogAlerting_".
        /// </summary>
        public int SubLogs(T_CatsPubNotify<FB_AlertingData> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            int nRetCode = SubFlatBuffers(_SubLogCatalog, "", pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_SubLogUpdateEvent == null || (_SubLogUpdateEvent != null && _SubLogUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _SubLogUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        public int UnsubLogs(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            return UnsubFlatBuffers(_SubLogCatalog, "", pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Goes through the trade holder map, keyed "CALC.DIOPV_" plus the symbol.
        /// </summary>
        public int SubDIOPV(string symbol, T_CatsPubNotify<FB_DIOPVResult> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            int nRetCode = SubTradeFlatBuffers(_SubDIOPVCatalog, symbol, pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_SubDIOPVUpdateEvent == null || (_SubDIOPVUpdateEvent != null && _SubDIOPVUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _SubDIOPVUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        /// <summary>
        /// Must reach the trade map like SubDIOPV, or it would address a different holder.
        /// </summary>
        public int UnsubDIOPV(string symbol, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            return UnsubTradeFlatBuffers(_SubDIOPVCatalog, symbol, pAnsCB, pAnsArg);
        }

        /// <summary>
        /// Trade holder keyed "CALC.CashDelta_" plus the symbol; listeners receive cash delta
        /// updates for every subscribed symbol.
        /// </summary>
        public int SubCashDelta(string symbol, T_CatsPubNotify<FB_CashDeltaResult> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            int nRetCode = SubTradeFlatBuffers(_SubCashDeltaCatalog, symbol, pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_SubCashDeltaUpdateEvent == null || (_SubCashDeltaUpdateEvent != null && _SubCashDeltaUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _SubCashDeltaUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }

        public int UnsubCashDelta(string symbol, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            return UnsubTradeFlatBuffers(_SubCashDeltaCatalog, symbol, pAnsCB, pAnsArg);
        }

        /// <summary>
        /// DIOPV of every gold ETF, through the trade holder map like SubDIOPV.
        /// </summary>
        public int SubGoldETFDIOPV(T_CatsPubNotify<FB_GoldETFDIOPVResult> pubNotify, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg = 0)
        {
            // Empty primary key, so a single trade holder keyed "CALC.GoldETFDIOPV_" serves every
            // caller.
            int nRetCode = SubTradeFlatBuffers(_SubGoldETFDIOPVCatalog, "", pAnsCB, pAnsArg);

            if (nRetCode == 0)
            {
                if (_SubGoldETFDIOPVUpdateEvent == null || (_SubGoldETFDIOPVUpdateEvent != null && _SubGoldETFDIOPVUpdateEvent.GetInvocationList().Any(x => x.Equals(pubNotify)) == false))
                {
                    _SubGoldETFDIOPVUpdateEvent += pubNotify;
                }
            }

            return nRetCode;
        }
    }
}
