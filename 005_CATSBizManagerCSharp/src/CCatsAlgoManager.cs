/*
 * Wraps the algorithm part of the CATS native API for one business manager and caches the
 * algorithm data it pushes back. Request methods prepare a call on the manager's shared handle,
 * set its parameters and take a sequence id. They then execute with a lambda that reads the error
 * code and result rows back from the same handle and passes a CRetVal to the caller's callback.
 * Sub, UnSub and Update methods keep holder objects in dictionaries, with one lock and one shared
 * event per data kind, and the Get methods read those holders. ReSubAllTopic cancels and renews
 * every holder's subscription in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Each subscription kind exists in a plain and an Agent variant with separate maps, locks and
    /// events, and several readers look in both. All calls go through the bizManager handed to the
    /// base constructor, together with the base helpers BizBeforeExecCheck, BizAfterExecCheck and
    /// the logging methods.
    /// </summary>
    public class CCatsAlgoManager : CATSBizBase
    {
        //Algo实例状态初始化托管
        private object _AlgoInstanceExMutex = new object();
        /// <summary>
        /// Holders of pushed instance information, keyed by the algo id passed to Sub, UnSub or
        /// Update. A holder is created on the first use of a key by any of those calls, and no
        /// method of this class removes one. Every access takes _AlgoInstanceExMutex.
        /// </summary>
        private Dictionary<string, CCATSBizAlgoInstanceExHolder> _AlgoInstanceExHolderMap = new Dictionary<string, CCATSBizAlgoInstanceExHolder>();

        private object _AlgoInstStaticDataMutex = new object();
        /// <summary>
        /// Holders of execution static updates, keyed by algo id. UpdateWhenAlgoExecStaticUpdate
        /// takes the key from update.m_strAlgoId. Guarded by _AlgoInstStaticDataMutex.
        /// </summary>
        private Dictionary<string, CCATSBizAlgoExecStaticUpdateHolder> _AlgoInstExecStaticHolderMap = new Dictionary<string, CCATSBizAlgoExecStaticUpdateHolder>();

        private object _AgentAlgoInstanceExMutex = new object();
        /// <summary>
        /// Agent counterpart of _AlgoInstanceExHolderMap with its own lock. GetAlgoInstanceExList
        /// also reads it, after the plain map.
        /// </summary>
        private Dictionary<string, CCATSBizAgentAlgoInstanceExHolder> _AgentAlgoInstanceExHolderMap = new Dictionary<string, CCATSBizAgentAlgoInstanceExHolder>();

        private object _AgentAlgoInstStaticDataMutex = new object();
        /// <summary>
        /// Agent counterpart of the execution static holders. GetAlgoExecStaticUpdateCache falls
        /// back to it when the plain map has no matching entry.
        /// </summary>
        private Dictionary<string, CCATSBizAgentAlgoExecStaticUpdateHolder> _AgentAlgoInstExecStaticHolderMap = new Dictionary<string, CCATSBizAgentAlgoExecStaticUpdateHolder>();

        private object _AlgoInstRunLogMutex = new object();
        /// <summary>
        /// Run-log holders, keyed per instance as algoId + "~" + instId, so ids "A1" and "I7" give
        /// the key "A1~I7". Sub, UnSub, Update and GetAlgoInstanceRunLogCache each build the key
        /// this same way, and they find the same holder only while all four keep that format.
        /// </summary>
        Dictionary<string, CCATSBizAlgoInstanceRunLogHolder> _AlgoInstRunLogHolderMap = new Dictionary<string, CCATSBizAlgoInstanceRunLogHolder>();

        private object _AgentAlgoInstRunLogMutex = new object();
        /// <summary>
        /// Agent run-log holders with the same "algoId~instId" keys. GetAlgoInstanceRunLogCache
        /// searches them second.
        /// </summary>
        Dictionary<string, CCATSBizAgentAlgoInstanceRunLogHolder> _AgentAlgoInstRunLogHolderMap = new Dictionary<string, CCATSBizAgentAlgoInstanceRunLogHolder>();

        //algo info. cache
        Dictionary<string, ATRelevantAlgoInfo> algoMapCache = new Dictionary<string, ATRelevantAlgoInfo>();
        /// <summary>
        /// This map and algoMapCache start empty. On success, the callbacks of QueryAlgoInfo and
        /// QueryATRelevantParam replace each map whole. GetAlgoInfoMap and GetAlgoMap return the
        /// dictionary object itself, so a caller holding an older reference keeps the old contents
        /// after a later query.
        /// </summary>
        Dictionary<string, AlgoInfo> algoInfoMapCache = new Dictionary<string, AlgoInfo>();

        //算法类型信息
        List<AlgoTypeInfo> algoTypeList = new List<AlgoTypeInfo>();

        /// <summary>
        /// Only passes the manager to the base. Every map, list and event starts empty, so the Get
        /// readers return empty or null results until a Sub, Update or Query callback has filled
        /// them.
        /// </summary>
        public CCatsAlgoManager(CATSBizManager bizManager)
            : base(bizManager)
        {
        }

        #region Qry 比如QryOrderProp可以独立发，与其他Qry分开不然就会导致Subject被串起来了
        /// <summary>
        /// Queries algorithm instances filtered by algoCode, algoInstCode and status, and returns
        /// the request id at once. The callback receives the instances as a list, each with its
        /// parameter rows attached from a second result set.
        /// </summary>
        internal long AlgoInstQry(AlgoInstQryField field, T_CatsBizNotify<List<AlgoInstanceInfo>> pAnsCB, long arg)
        {
            // Every request method here calls this first, before Prepare and before any parameter
            // is written to the shared handle.
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_QryAlgoInstance(bizManager.GetHandle());
            // Plain requests set the account with SetCatsAcct after Prepare. The Agent control
            // methods call SetCepCatsAcct at the same point instead.
            bizManager.SetCatsAcct();

            // Filters are sent unconditionally, so an empty string is passed through as given
            // rather than being left out.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoCode", field.algoCode);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstCode", field.algoInstCode);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "status", field.status);

            // The sequence number is taken before Execute and copied into retVal.nId. The id this
            // method returns is therefore the same one the callback sees, which lets the caller
            // match each response to its request.
            Int64 nReqId = bizManager.GetNextSequence();

            // The lambda captures this list and hands it to pAnsCB. It stays empty when the error
            // code is non-zero.
            List<AlgoInstanceInfo> v_AlgoInstance = new List<AlgoInstanceInfo>();
            CRetVal<List<AlgoInstanceInfo>> retVal = new CRetVal<List<AlgoInstanceInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = v_AlgoInstance;
            retVal.arg = arg;

            // Execute receives the callback and arg cast to IntPtr. A non-zero return leads to
            // BizAfterExecCheck with ExceptionLevel.Normal, and nReqId is returned in either case.
            // Casting a long to IntPtr throws OverflowException in a 32-bit process when the value
            // lies outside the int range.
            if (CATSAPI_Algo.CATSAPI_Execute_QryAlgoInstance(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                // The error code and message are read from the handle inside the callback. Zero is
                // the only code for which result rows are fetched, and both values are copied into
                // retVal whatever the code is.
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (0 == nCATSRetCode)
                {
                    // Local index from instance code to the objects just added to the list, used
                    // only to attach parameter rows. If two rows share a code, the later one
                    // replaces the earlier in the map, so parameters go to the last instance with
                    // that code while the list still holds both.
                    Dictionary<string, AlgoInstanceInfo> v_AlgoInstanceMap = new Dictionary<string, AlgoInstanceInfo>();
                    // Fetch selects the instance result set on the handle. GetNext then steps row
                    // by row and returns 0 while a row is available, and the Get*Field calls read
                    // from that current row.
                    CATSAPI_Algo.CATSAPI_Fetch_QryAlgoInstResult_AlgoInst(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AlgoInstanceInfo aia = new AlgoInstanceInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstCode", out aia.algoInstCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsAcct", out aia.catsAcct);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "catsToken", out aia.catsToken);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoCode", out aia.algoCode);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "startTime", ref aia.startTime);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "stopTime", ref aia.stopTime);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "status", out aia.status);
                        v_AlgoInstance.Add(aia);
                        v_AlgoInstanceMap[aia.algoInstCode] = aia;
                    }
                    // The parameter result set is fetched only after the instance loop has filled
                    // v_AlgoInstanceMap, because each parameter row finds its parent through
                    // algoInstCode.
                    CATSAPI_Algo.CATSAPI_Fetch_QryAlgoInstResult_AlgoInstParams(bizManager.GetHandle());
                    while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
                    {
                        AlgoInstanceParamInfo aip = new AlgoInstanceParamInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstCode", out aip.algoInstCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramCode", out aip.paramCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramVal", out aip.paramVal);
                        AlgoInstanceInfo aia = null;
                        // A parameter whose algoInstCode matches no instance row is dropped and
                        // does not appear in the result.
                        if (v_AlgoInstanceMap.TryGetValue(aip.algoInstCode,out aia))
                        {
                            aia.v_Params.Add(aip);
                        }
                    }
                }
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                // An exception thrown by the caller's callback is caught and logged here, so it
                // does not leave the lambda that was handed to Execute.
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion

        #region 启动/停止算法实例
        /// <summary>
        /// Starts an instance of field.algoId with the parameters in field.mParams. On success the
        /// callback's retVal.retVal carries the new algoInstanceId; on failure it stays the empty
        /// string set below.
        /// </summary>
        public Int64 AlgoStart(AlgoStartField field, T_CatsBizNotify<string> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_StartAlgo(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            // Each mParams entry becomes one group parameter of the form name=<key>;value=<value>,
            // so {"qty":"100"} gives name=qty;value=100. AgentAlgoStart and AgentAlgoUpdate write
            // key= instead of name= here.
            foreach (var pair in field.mParams)
            {
                string param = String.Format("name={0};value={1}", pair.Key, pair.Value);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), param);
            }

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<string> retVal = new CRetVal<string>();
            retVal.nId = nReqId;
            retVal.retVal = "";
            retVal.arg = arg;

            // Logged before Execute, with the same entries joined as key=value and separated by
            // commas, such as qty=100,px=10.5. Both this log and the group parameters follow the
            // dictionary's enumeration order.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoStart({0}):{1},Params:{2}", nReqId, field.algoId, String.Join(",", field.mParams.Select(pair =>
                {
                    return String.Format("{0}={1}", pair.Key, pair.Value);
                }))));

            if (CATSAPI_Algo.CATSAPI_Execute_StartAlgo(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoStart({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                // Only a zero code leads to the result fetch. The instance id is then read from
                // the current row straight after Fetch, with no GetNext call.
                if (0 == nCATSRetCode)
                {
                    //Call Fetch
                    CATSAPI_Algo.CATSAPI_Fetch_StartAlgoResult(bizManager.GetHandle());
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out retVal.retVal);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoStart({0}) CB InstanceID : {1}", nReqId,retVal.retVal));
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        /// <summary>
        /// Stops the instance named by algoId and algoInstanceId. retVal.retVal is set to 0 and not
        /// changed afterwards, so the outcome is carried only by nRetCode and sErrorMsg.
        /// </summary>
        public Int64 AlgoStop(AlgoStopField field, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_StopAlgo(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoStop({0}):{1}", nReqId, DumpObjectSimple(field)));
            // Unlike AlgoStart, this callback fetches nothing. The code and message are stored and
            // logged before pAnsCB runs, so the log entry exists even when the callback throws.
            if (CATSAPI_Algo.CATSAPI_Execute_StopAlgo(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoStop({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion

        #region 动态调整
        /// <summary>
        /// Changes parameters of a running instance, named by algoId and algoInstanceId. Each
        /// mParams entry is sent as a name=...;value=... group parameter, as in AlgoStart, and only
        /// the return code comes back.
        /// </summary>
        public Int64 AlgoUpdate(AlgoUpdateField field, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_UpdateAlgoInstance(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);
            foreach (var pair in field.mParams)
            {
                string param = String.Format("name={0};value={1}", pair.Key, pair.Value);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), param);
            }

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            // This log line names the instance id, not the algo id, followed by the parameters as
            // comma-separated key=value pairs.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoUpdate({0}):{1},Params:{2}", nReqId, field.algoInstanceId, String.Join(",", field.mParams.Select(pair =>
            {
                return String.Format("{0}={1}", pair.Key, pair.Value);
            }))));
            if (CATSAPI_Algo.CATSAPI_Execute_UpdateAlgoInstance(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AlgoUpdate({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion

        /// <summary>
        /// Returns the parameters of algorithm instances as a flat list of records, each holding an
        /// instance code, a parameter code and a value. sAlgoId and sAlgoInstId are sent as the
        /// algoCode and algoInstCode filters. Unlike AlgoInstQry, nothing is grouped, so only one
        /// result set is fetched.
        /// </summary>
        public Int64 AlgoInstParamInfoQry(string sAlgoId, string sAlgoInstId, T_CatsBizNotify<List<CATSBizAlgoInstParamInfo>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();
            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_QryAlgoInstanceParams(bizManager.GetHandle());
            bizManager.SetCatsAcct();
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoCode", sAlgoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstCode", sAlgoInstId);

            Int64 nReqId = bizManager.GetNextSequence();
            List<CATSBizAlgoInstParamInfo> respField = new List<CATSBizAlgoInstParamInfo>();
            CRetVal<List<CATSBizAlgoInstParamInfo>> retVal = new CRetVal<List<CATSBizAlgoInstParamInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            if (CATSAPI_Algo.CATSAPI_Execute_QryAlgoInstanceParams(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (0 == nCATSRetCode)
                {
                    CATSAPI_Algo.CATSAPI_Fetch_AlgoInstanceParamsResult(bizManager.GetHandle());
                    // Each row becomes one record in respField, in the order the rows arrive. A
                    // non-zero code skips the loop and leaves the list empty.
                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        CATSBizAlgoInstParamInfo respUnit = new CATSBizAlgoInstParamInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstCode", out respUnit.m_strAlgoInstCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramCode", out respUnit.m_strAlgoParamCode);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramVal", out respUnit.m_strAlgoParamValue);
                        respField.Add(respUnit);
                    }
                }
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        #region 算法实例开放信息订阅
        /// <summary>
        /// One event serves every algo id, because UpdateWhenAlgoInstanceEx raises it for any key.
        /// A handler registered through one SubAlgoInstanceEx call therefore receives instance
        /// updates for all subscribed ids and has to filter them itself.
        /// </summary>
        event T_CatsPubNotify<AlgoInstanceInfoEx> _AlgoIntanceExEvent;
        //若sAlgoId为空串，则为订阅全量行情
        public int SubAlgoInstanceEx(string sAlgoId, T_CatsPubNotify<AlgoInstanceInfoEx> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            // The lock covers the holder lookup, the holder's subscribe call and the event
            // registration. Two concurrent Sub calls for the same id therefore share one holder
            // and cannot add the same handler twice.
            lock (_AlgoInstanceExMutex)
            {
                CCATSBizAlgoInstanceExHolder algoInstEx;
                // A missing holder is created and stored before the subscribe call, so its key
                // stays in the map and is renewed by ReSubAllTopic even if this subscribe returns
                // an error.
                if (!_AlgoInstanceExHolderMap.TryGetValue(sAlgoId, out algoInstEx))
                {
                    CCATSBizAlgoInstanceExHolder newAlgoInstEx = new CCATSBizAlgoInstanceExHolder(bizManager);
                    newAlgoInstEx.m_sAlgoId = sAlgoId;
                    _AlgoInstanceExHolderMap[sAlgoId] = newAlgoInstEx;
                    algoInstEx = newAlgoInstEx;
                }
                // pAnsCB and pAnsArg go to the holder, not to the event, and the holder's result
                // code is returned to the caller unchanged.
                int nRes = algoInstEx.SubAlgoInstanceEx(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_AlgoIntanceExEvent中
                if (nRes == 0)
                {
                    //先判断是否存在该pubNotify
                    bool bFound = false;
                    // Delegate.Equals compares target object and method, so a handler equal to one
                    // already in the invocation list is not added again and is not invoked twice
                    // per update.
                    if (null != _AlgoIntanceExEvent)
                    {
                        Delegate[] eventList = _AlgoIntanceExEvent.GetInvocationList();
                        for (int i = 0; i < eventList.Length; i++)
                        {
                            if (eventList[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _AlgoIntanceExEvent += pubNotify;
                    }
                }
                return nRes;
            }
        }
        //若sAlgoId为空串，则为取消订阅全量行情
        public int UnSubAlgoInstanceEx(string sAlgoId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // Creates an empty holder for an unknown id, so the holder's own UnSub always receives
            // the request. Handlers added to _AlgoIntanceExEvent by earlier Sub calls are left
            // attached.
            lock (_AlgoInstanceExMutex)
            {
                CCATSBizAlgoInstanceExHolder algoInstEx;
                if (!_AlgoInstanceExHolderMap.TryGetValue(sAlgoId, out algoInstEx))
                {
                    CCATSBizAlgoInstanceExHolder newAlgoInstEx = new CCATSBizAlgoInstanceExHolder(bizManager);
                    newAlgoInstEx.m_sAlgoId = sAlgoId;
                    _AlgoInstanceExHolderMap[sAlgoId] = newAlgoInstEx;
                    algoInstEx = newAlgoInstEx;
                }
                return algoInstEx.UnSubAlgoInstanceEx(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// Entry point for pushed instance data. The data is stored in the holder for sAlgoId while
        /// the lock is held, and the event is raised after the lock is released, so a slow handler
        /// does not delay other threads waiting on _AlgoInstanceExMutex. The holder's result is
        /// returned, and the event fires whatever that result is.
        /// </summary>
        public int UpdateWhenAlgoInstanceEx(string sAlgoId, AlgoInstanceInfoEx algoInstEx)
        {
            int nRet = 0;
            lock (_AlgoInstanceExMutex)
            {
                CCATSBizAlgoInstanceExHolder holder;
                if (!_AlgoInstanceExHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    CCATSBizAlgoInstanceExHolder newHolder = new CCATSBizAlgoInstanceExHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    _AlgoInstanceExHolderMap[sAlgoId] = newHolder;
                    holder = newHolder;
                }
                nRet = holder.UpdateAlgoInstance(algoInstEx);
            }
            // If a handler throws, invocation of the multicast delegate stops there and handlers
            // later in the list miss this update. The exception is logged rather than passed back
            // to the caller of the Update method.
            if (null != _AlgoIntanceExEvent)
            {
                try
                {
                    _AlgoIntanceExEvent(algoInstEx);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return nRet;
        }

        /// <summary>
        /// Returns deep clones of every cached instance for sAlgoId, first from the plain holder
        /// and then from the agent holder, so callers can change the list without touching the
        /// caches. An id with no holder in either map yields an empty list.
        /// </summary>
        public List<AlgoInstanceInfoEx> GetAlgoInstanceExList(string sAlgoId)
        {
            List<AlgoInstanceInfoEx> retList = new List<AlgoInstanceInfoEx>();

            lock (_AlgoInstanceExMutex)
            {
                CCATSBizAlgoInstanceExHolder holder;
                if (_AlgoInstanceExHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    foreach (var pair in holder.m_AlgoInstance)
                        retList.Add(pair.Value.DeepClone());
                }
            }

            // The two locks are taken one after the other and are not nested. The combined list is
            // therefore not a single snapshot of both maps.
            lock (_AgentAlgoInstanceExMutex)
            {
                CCATSBizAgentAlgoInstanceExHolder holder;
                if (_AgentAlgoInstanceExHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    foreach (var pair in holder.m_AlgoInstance)
                        retList.Add(pair.Value.DeepClone());
                }
            }

            return retList;
        }
        #endregion

        #region 算法实例执行时静态数据更新信息订阅
        /// <summary>
        /// Shared by every algo id, like _AlgoIntanceExEvent. It is raised for every update that
        /// reaches NotifyAlgoExecStaticUpdateEvent.
        /// </summary>
        event T_CatsPubNotify<CATSBizAlgoExecStaticUpdate> _AlgoIntExecStaticEvent;
        /// <summary>
        /// Adds pubNotify unless an equal delegate is already present, without sending any
        /// subscription request. SubAlgoExecStaticUpdate calls it while already holding
        /// _AlgoInstStaticDataMutex, and this works because a C# lock can be re-entered by the
        /// thread that holds it.
        /// </summary>
        public void RegisterAlgoExecStaticUpdateEvent(T_CatsPubNotify<CATSBizAlgoExecStaticUpdate> pubNotify)
        {
            lock (_AlgoInstStaticDataMutex)
            {
                bool bFound = false;
                if (null != _AlgoIntExecStaticEvent)
                {
                    Delegate[] eventList = _AlgoIntExecStaticEvent.GetInvocationList();
                    for (int i = 0; i < eventList.Length; i++)
                    {
                        if (eventList[i].Equals(pubNotify))
                        {
                            bFound = true;
                        }
                    }
                }
                if (!bFound)
                {
                    _AlgoIntExecStaticEvent += pubNotify;
                }
            }
        }

        /// <summary>
        /// Raises the event without taking a lock. A throwing handler is logged and stops the
        /// handlers after it for this update.
        /// </summary>
        internal void NotifyAlgoExecStaticUpdateEvent(CATSBizAlgoExecStaticUpdate update)
        {
            if (null != _AlgoIntExecStaticEvent)
            {
                try
                {
                    _AlgoIntExecStaticEvent(update);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
        }

        /// <summary>
        /// Follows the same flow as SubAlgoInstanceEx: get or create the holder for sAlgoId,
        /// subscribe through it, and on result 0 register pubNotify, here through
        /// RegisterAlgoExecStaticUpdateEvent.
        /// </summary>
        public int SubAlgoExecStaticUpdate(string sAlgoId, T_CatsPubNotify<CATSBizAlgoExecStaticUpdate> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            loginfo("SubExecUpdate:{0}", sAlgoId);
            lock (_AlgoInstStaticDataMutex)
            {
                CCATSBizAlgoExecStaticUpdateHolder holder;
                if (!_AlgoInstExecStaticHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    CCATSBizAlgoExecStaticUpdateHolder newHolder = new CCATSBizAlgoExecStaticUpdateHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    _AlgoInstExecStaticHolderMap[sAlgoId] = newHolder;
                    holder = newHolder;
                }
                int nRes = holder.SubAlgoExecStaticUpdate(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_AlgoIntExecStaticEvent中
                if (nRes == 0)
                {
                    RegisterAlgoExecStaticUpdateEvent(pubNotify);
                }
                return nRes;
            }
        }
        //若sAlgoId为空串，则为取消订阅全量行情
        public int UnSubAlgoExecStaticUpdate(string sAlgoId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // An unknown id gets an empty holder, so the holder's own UnSub is always called.
            // Registered handlers remain on the event.
            lock (_AlgoInstStaticDataMutex)
            {
                CCATSBizAlgoExecStaticUpdateHolder holder;
                if (!_AlgoInstExecStaticHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    CCATSBizAlgoExecStaticUpdateHolder newHolder = new CCATSBizAlgoExecStaticUpdateHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    _AlgoInstExecStaticHolderMap[sAlgoId] = newHolder;
                    holder = newHolder;
                }
                return holder.UnSubAlgoExecStaticUpdate(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// Keyed by update.m_strAlgoId rather than by a separate argument. The holder is updated
        /// under the lock, and the event is raised after the lock is released.
        /// </summary>
        public int UpdateWhenAlgoExecStaticUpdate(CATSBizAlgoExecStaticUpdate update)
        {
            int nRet = 0;
            lock (_AlgoInstStaticDataMutex)
            {
                CCATSBizAlgoExecStaticUpdateHolder holder;
                if (!_AlgoInstExecStaticHolderMap.TryGetValue(update.m_strAlgoId, out holder))
                {
                    CCATSBizAlgoExecStaticUpdateHolder newHolder = new CCATSBizAlgoExecStaticUpdateHolder(bizManager);
                    newHolder.m_sAlgoId = update.m_strAlgoId;
                    _AlgoInstExecStaticHolderMap[update.m_strAlgoId] = newHolder;
                    holder = newHolder;
                }
                nRet = holder.UpdateAlgoExecStaticUpdate(update);
            }
            NotifyAlgoExecStaticUpdateEvent(update);
            return nRet;
        }

        /// <summary>
        /// Searches for instance sAlgoInstId first in the plain holder for sAlgoId and then in the
        /// agent holder, and returns true at the first hit. The ref argument is only written,
        /// through the holders' out parameters or the final null, so its incoming value is not
        /// read.
        /// </summary>
        public bool GetAlgoExecStaticUpdateCache(string sAlgoId, string sAlgoInstId, ref CATSBizAlgoExecStaticUpdate execStaticUpdate)
        {
            lock (_AlgoInstStaticDataMutex)
            {
                CCATSBizAlgoExecStaticUpdateHolder holder = null;
                if (_AlgoInstExecStaticHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    // A holder that exists but lacks this instance does not end the search;
                    // control moves on to the agent map.
                    if (holder.GetAlgoExecStaticUpdate(sAlgoInstId, out execStaticUpdate))
                    {
                        return true;
                    }
                }
            }

            lock (_AgentAlgoInstStaticDataMutex)
            {
                CCATSBizAgentAlgoExecStaticUpdateHolder holder = null;
                if (_AgentAlgoInstExecStaticHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    if (holder.GetAgentAlgoExecStaticUpdate(sAlgoInstId, out execStaticUpdate))
                    {
                        return true;
                    }
                }
            }

            // Neither map had the instance, so the caller gets null and false.
            execStaticUpdate = null;
            return false;
        }
        #endregion

        #region 算法实例开放信息订阅
        /// <summary>
        /// Agent instance event, separate from _AlgoIntanceExEvent. Handlers added here receive
        /// only data passed to UpdateWhenAgentAlgoInstanceEx, again for every algo id.
        /// </summary>
        event T_CatsPubNotify<AlgoInstanceInfoEx> _AgentAlgoIntanceExEvent;
        //若sAlgoId为空串，则为订阅全量行情
        public int SubAgentAlgoInstanceEx(string sAlgoId, T_CatsPubNotify<AlgoInstanceInfoEx> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            // Agent copy of SubAlgoInstanceEx. It uses its own lock, map and event, and the
            // holder's subscribe result decides whether pubNotify is registered.
            lock (_AgentAlgoInstanceExMutex)
            {
                CCATSBizAgentAlgoInstanceExHolder algoInstEx;
                if (!_AgentAlgoInstanceExHolderMap.TryGetValue(sAlgoId, out algoInstEx))
                {
                    CCATSBizAgentAlgoInstanceExHolder newAlgoInstEx = new CCATSBizAgentAlgoInstanceExHolder(bizManager);
                    newAlgoInstEx.m_sAlgoId = sAlgoId;
                    _AgentAlgoInstanceExHolderMap[sAlgoId] = newAlgoInstEx;
                    algoInstEx = newAlgoInstEx;
                }
                int nRes = algoInstEx.SubAgentAlgoInstanceEx(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_AgentAlgoIntanceExEvent中
                if (nRes == 0)
                {
                    //先判断是否存在该pubNotify
                    bool bFound = false;
                    // Same duplicate check as in the plain variant: an equal delegate already in
                    // the list means pubNotify is not added again.
                    if (null != _AgentAlgoIntanceExEvent)
                    {
                        Delegate[] eventList = _AgentAlgoIntanceExEvent.GetInvocationList();
                        for (int i = 0; i < eventList.Length; i++)
                        {
                            if (eventList[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _AgentAlgoIntanceExEvent += pubNotify;
                    }
                }
                return nRes;
            }
        }
        //若sAlgoId为空串，则为取消订阅全量行情
        public int UnSubAgentAlgoInstanceEx(string sAlgoId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // An unknown id gets an empty agent holder before its UnSub is called. Handlers on the
            // agent event are left attached.
            lock (_AgentAlgoInstanceExMutex)
            {
                CCATSBizAgentAlgoInstanceExHolder algoInstEx;
                if (!_AgentAlgoInstanceExHolderMap.TryGetValue(sAlgoId, out algoInstEx))
                {
                    CCATSBizAgentAlgoInstanceExHolder newAlgoInstEx = new CCATSBizAgentAlgoInstanceExHolder(bizManager);
                    newAlgoInstEx.m_sAlgoId = sAlgoId;
                    _AgentAlgoInstanceExHolderMap[sAlgoId] = newAlgoInstEx;
                    algoInstEx = newAlgoInstEx;
                }
                return algoInstEx.UnSubAgentAlgoInstanceEx(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// Stores the agent instance data under _AgentAlgoInstanceExMutex, then raises the agent
        /// event outside the lock. A throwing handler is logged and stops the remaining handlers.
        /// </summary>
        public int UpdateWhenAgentAlgoInstanceEx(string sAlgoId, AlgoInstanceInfoEx algoInstEx)
        {
            int nRet = 0;
            lock (_AgentAlgoInstanceExMutex)
            {
                CCATSBizAgentAlgoInstanceExHolder holder;
                if (!_AgentAlgoInstanceExHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    CCATSBizAgentAlgoInstanceExHolder newHolder = new CCATSBizAgentAlgoInstanceExHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    _AgentAlgoInstanceExHolderMap[sAlgoId] = newHolder;
                    holder = newHolder;
                }
                nRet = holder.UpdateAgentAlgoInstance(algoInstEx);
            }
            if (null != _AgentAlgoIntanceExEvent)
            {
                try
                {
                    _AgentAlgoIntanceExEvent(algoInstEx);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return nRet;
        }
        #endregion

        #region 算法实例执行时静态数据更新信息订阅
        /// <summary>
        /// Agent execution static event, raised only by NotifyAgentAlgoExecStaticUpdateEvent, for
        /// updates of every agent algo id.
        /// </summary>
        event T_CatsPubNotify<CATSBizAlgoExecStaticUpdate> _AgentAlgoIntExecStaticEvent;
        /// <summary>
        /// Adds pubNotify to the agent event unless an equal delegate is already there. The lock is
        /// re-entered when SubAgentAlgoExecStaticUpdate calls this while holding it.
        /// </summary>
        public void RegisterAgentAlgoExecStaticUpdateEvent(T_CatsPubNotify<CATSBizAlgoExecStaticUpdate> pubNotify)
        {
            lock (_AgentAlgoInstStaticDataMutex)
            {
                bool bFound = false;
                if (null != _AgentAlgoIntExecStaticEvent)
                {
                    Delegate[] eventList = _AgentAlgoIntExecStaticEvent.GetInvocationList();
                    for (int i = 0; i < eventList.Length; i++)
                    {
                        if (eventList[i].Equals(pubNotify))
                        {
                            bFound = true;
                        }
                    }
                }
                if (!bFound)
                {
                    _AgentAlgoIntExecStaticEvent += pubNotify;
                }
            }
        }

        /// <summary>
        /// Raises the agent event without locking. An exception is logged and ends this update's
        /// delivery to later handlers.
        /// </summary>
        internal void NotifyAgentAlgoExecStaticUpdateEvent(CATSBizAlgoExecStaticUpdate update)
        {
            if (null != _AgentAlgoIntExecStaticEvent)
            {
                try
                {
                    _AgentAlgoIntExecStaticEvent(update);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }

        }

        /// <summary>
        /// Agent copy of SubAlgoExecStaticUpdate: the holder is found or created under the lock,
        /// and pubNotify is registered only when the holder's subscribe returns 0.
        /// </summary>
        public int SubAgentAlgoExecStaticUpdate(string sAlgoId, T_CatsPubNotify<CATSBizAlgoExecStaticUpdate> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            loginfo("SubAgentExecUpdate:{0}", sAlgoId);
            lock (_AgentAlgoInstStaticDataMutex)
            {
                CCATSBizAgentAlgoExecStaticUpdateHolder holder;
                if (!_AgentAlgoInstExecStaticHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    CCATSBizAgentAlgoExecStaticUpdateHolder newHolder = new CCATSBizAgentAlgoExecStaticUpdateHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    _AgentAlgoInstExecStaticHolderMap[sAlgoId] = newHolder;
                    holder = newHolder;
                }
                int nRes = holder.SubAgentAlgoExecStaticUpdate(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_AgentAlgoIntExecStaticEvent中
                if (nRes == 0)
                {
                    RegisterAgentAlgoExecStaticUpdateEvent(pubNotify);
                }
                return nRes;
            }
        }
        //若sAlgoId为空串，则为取消订阅全量行情
        public int UnSubAgentAlgoExecStaticUpdate(string sAlgoId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // Creates an empty agent holder for an unknown id so that its UnSub runs in every
            // case.
            lock (_AgentAlgoInstStaticDataMutex)
            {
                CCATSBizAgentAlgoExecStaticUpdateHolder holder;
                if (!_AgentAlgoInstExecStaticHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    CCATSBizAgentAlgoExecStaticUpdateHolder newHolder = new CCATSBizAgentAlgoExecStaticUpdateHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    _AgentAlgoInstExecStaticHolderMap[sAlgoId] = newHolder;
                    holder = newHolder;
                }
                return holder.UnSubAgentAlgoExecStaticUpdate(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// Keyed by update.m_strAlgoId. The holder is updated under the agent lock, and the agent
        /// event is raised after the lock is released.
        /// </summary>
        public int UpdateWhenAgentAlgoExecStaticUpdate(CATSBizAlgoExecStaticUpdate update)
        {
            int nRet = 0;
            lock (_AgentAlgoInstStaticDataMutex)
            {
                CCATSBizAgentAlgoExecStaticUpdateHolder holder;
                if (!_AgentAlgoInstExecStaticHolderMap.TryGetValue(update.m_strAlgoId, out holder))
                {
                    CCATSBizAgentAlgoExecStaticUpdateHolder newHolder = new CCATSBizAgentAlgoExecStaticUpdateHolder(bizManager);
                    newHolder.m_sAlgoId = update.m_strAlgoId;
                    _AgentAlgoInstExecStaticHolderMap[update.m_strAlgoId] = newHolder;
                    holder = newHolder;
                }
                nRet = holder.UpdateAgentAlgoExecStaticUpdate(update);
            }
            NotifyAgentAlgoExecStaticUpdateEvent(update);
            return nRet;
        }
        #endregion

        #region 算法实例实时信息缓存查询
        /// <summary>
        /// Reads only the plain holder map. Once a holder exists for sAlgoId, its answer is
        /// returned as it stands, so agent instances are not consulted here, unlike in
        /// GetAlgoInstanceExList and GetAlgoExecStaticUpdateCache.
        /// </summary>
        public bool GetAlgoInstanceInfoCache(string sAlgoId, string sAlgoInstId, ref AlgoInstanceInfoEx instanceInfo)
        {
            lock (_AlgoInstanceExMutex)
            {
                CCATSBizAlgoInstanceExHolder holder = null;
                if (_AlgoInstanceExHolderMap.TryGetValue(sAlgoId, out holder))
                {
                    return holder.GetAlgoInstanceInfo(sAlgoInstId, out instanceInfo);
                }
            }
            // No plain holder exists for sAlgoId, so the result is null and false.
            instanceInfo = null;
            return false;
        }
        #endregion

        #region 算法实例实时运行状态订阅
        /// <summary>
        /// One run-log event for all instances. Each pushed log reaches every registered handler,
        /// whichever instance the handler subscribed to.
        /// </summary>
        event T_CatsPubNotify<AlgoInstanceRunLog> _AlgoIntRunLogEvent;
        /// <summary>
        /// Run-log subscriptions are per instance: the key joins both ids with "~", so ("A1","I7")
        /// gives "A1~I7", and a new holder receives both ids before it subscribes.
        /// </summary>
        public int SubAlgoInstanceRunLog(string sAlgoId, string sAlgoInstId, T_CatsPubNotify<AlgoInstanceRunLog> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            loginfo("SubAlgoRunLog:{0} {1}", sAlgoId, sAlgoInstId);
            lock (_AlgoInstRunLogMutex)
            {
                CCATSBizAlgoInstanceRunLogHolder holder;
                string key = sAlgoId + "~" + sAlgoInstId;
                if (!_AlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    CCATSBizAlgoInstanceRunLogHolder newHolder = new CCATSBizAlgoInstanceRunLogHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    newHolder.m_sAlgoInstId = sAlgoInstId;
                    _AlgoInstRunLogHolderMap[key] = newHolder;
                    holder = newHolder;
                }
                int nRes = holder.SubAlgoInstanceRunLog(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_AlgoIntRunLogEvent中
                if (nRes == 0)
                {
                    //先判断是否存在该pubNotify
                    bool bFound = false;
                    // An equal handler already in the invocation list blocks a second
                    // registration, so one handler subscribing to several instances is invoked
                    // once per log.
                    if (null != _AlgoIntRunLogEvent)
                    {
                        Delegate[] eventList = _AlgoIntRunLogEvent.GetInvocationList();
                        for (int i = 0; i < eventList.Length; i++)
                        {
                            if (eventList[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _AlgoIntRunLogEvent += pubNotify;
                    }
                }
                return nRes;
            }
        }
        //若sAlgoId为空串，则为取消订阅全量行情
        public int UnSubAlgoInstanceRunLog(string sAlgoId, string sAlgoInstId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // Builds the same "algoId~instId" key as Sub and creates an empty holder when none
            // exists, so its UnSub always runs.
            lock (_AlgoInstRunLogMutex)
            {
                CCATSBizAlgoInstanceRunLogHolder holder;
                string key = sAlgoId + "~" + sAlgoInstId;
                if (!_AlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    CCATSBizAlgoInstanceRunLogHolder newHolder = new CCATSBizAlgoInstanceRunLogHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    newHolder.m_sAlgoInstId = sAlgoInstId;
                    _AlgoInstRunLogHolderMap[key] = newHolder;
                    holder = newHolder;
                }
                return holder.UnSubAlgoInstanceRunLog(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// The key is built from update.algoId and update.algoInstanceId, so a pushed log reaches
        /// the holder created by a subscription made with those two ids. The event fires after the
        /// lock is released.
        /// </summary>
        public int UpdateWhenAlgoRunLog(AlgoInstanceRunLog update)
        {
            int nRet = 0;
            lock (_AlgoInstRunLogMutex)
            {
                CCATSBizAlgoInstanceRunLogHolder holder;
                string key = update.algoId + "~" + update.algoInstanceId;
                if (!_AlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    CCATSBizAlgoInstanceRunLogHolder newHolder = new CCATSBizAlgoInstanceRunLogHolder(bizManager);
                    newHolder.m_sAlgoId = update.algoId;
                    newHolder.m_sAlgoInstId = update.algoInstanceId;
                    _AlgoInstRunLogHolderMap[key] = newHolder;
                    holder = newHolder;
                }
                nRet = holder.UpdateAlgoInstanceRunLog(update);
            }
            if (null != _AlgoIntRunLogEvent)
            {
                try
                {
                    _AlgoIntRunLogEvent(update);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return nRet;
        }

        /// <summary>
        /// When a plain holder exists for the pair, its log is returned even if that log is null,
        /// and the agent map is not tried. The agent map is searched only when the plain map has no
        /// holder, and null comes back when neither has one.
        /// </summary>
        public AlgoInstanceRunLog GetAlgoInstanceRunLogCache(string sAlgoId, string sAlgoInstId)
        {
            lock (_AlgoInstRunLogMutex)
            {
                CCATSBizAlgoInstanceRunLogHolder holder = null;
                string key = sAlgoId + "~" + sAlgoInstId;
                if (_AlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    return holder.GetAlgoInstanceRunLog();

                }
            }

            lock (_AgentAlgoInstRunLogMutex)
            {
                CCATSBizAgentAlgoInstanceRunLogHolder holder = null;
                string key = sAlgoId + "~" + sAlgoInstId;
                if (_AgentAlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    return holder.GetAgentAlgoInstanceRunLog();

                }
            }

            return null;
        }
        #endregion

        #region Agent算法实例实时运行状态订阅
        /// <summary>
        /// Agent run-log event, separate from _AlgoIntRunLogEvent. It is raised only by
        /// UpdateWhenAgentAlgoRunLog.
        /// </summary>
        event T_CatsPubNotify<AlgoInstanceRunLog> _AgentAlgoIntRunLogEvent;
        /// <summary>
        /// Agent copy of SubAlgoInstanceRunLog with the same "algoId~instId" key and its own lock,
        /// map and event.
        /// </summary>
        public int SubAgentAlgoInstanceRunLog(string sAlgoId, string sAlgoInstId, T_CatsPubNotify<AlgoInstanceRunLog> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg = 0)
        {
            loginfo("SubAgentAlgoRunLog:{0} {1}", sAlgoId, sAlgoInstId);
            lock (_AgentAlgoInstRunLogMutex)
            {
                CCATSBizAgentAlgoInstanceRunLogHolder holder;
                string key = sAlgoId + "~" + sAlgoInstId;
                if (!_AgentAlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    CCATSBizAgentAlgoInstanceRunLogHolder newHolder = new CCATSBizAgentAlgoInstanceRunLogHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    newHolder.m_sAlgoInstId = sAlgoInstId;
                    _AgentAlgoInstRunLogHolderMap[key] = newHolder;
                    holder = newHolder;
                }
                int nRes = holder.SubAgentAlgoInstanceRunLog(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_AgentAlgoIntRunLogEvent中
                if (nRes == 0)
                {
                    //先判断是否存在该pubNotify
                    bool bFound = false;
                    if (null != _AgentAlgoIntRunLogEvent)
                    {
                        Delegate[] eventList = _AgentAlgoIntRunLogEvent.GetInvocationList();
                        for (int i = 0; i < eventList.Length; i++)
                        {
                            if (eventList[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _AgentAlgoIntRunLogEvent += pubNotify;
                    }
                }
                return nRes;
            }
        }
        //若sAlgoId为空串，则为取消订阅全量行情
        public int UnSubAgentAlgoInstanceRunLog(string sAlgoId, string sAlgoInstId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (_AgentAlgoInstRunLogMutex)
            {
                // Same key format as the agent Sub method. An empty holder is created for an
                // unknown pair before its UnSub is called.
                CCATSBizAgentAlgoInstanceRunLogHolder holder;
                string key = sAlgoId + "~" + sAlgoInstId;
                if (!_AgentAlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    CCATSBizAgentAlgoInstanceRunLogHolder newHolder = new CCATSBizAgentAlgoInstanceRunLogHolder(bizManager);
                    newHolder.m_sAlgoId = sAlgoId;
                    newHolder.m_sAlgoInstId = sAlgoInstId;
                    _AgentAlgoInstRunLogHolderMap[key] = newHolder;
                    holder = newHolder;
                }
                return holder.UnSubAgentAlgoInstanceRunLog(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// The key comes from the update's two ids. The holder is updated under
        /// _AgentAlgoInstRunLogMutex, and the agent event is raised after the lock is released,
        /// with handler exceptions logged.
        /// </summary>
        public int UpdateWhenAgentAlgoRunLog(AlgoInstanceRunLog update)
        {
            int nRet = 0;
            lock (_AgentAlgoInstRunLogMutex)
            {
                CCATSBizAgentAlgoInstanceRunLogHolder holder;
                string key = update.algoId + "~" + update.algoInstanceId;
                if (!_AgentAlgoInstRunLogHolderMap.TryGetValue(key, out holder))
                {
                    CCATSBizAgentAlgoInstanceRunLogHolder newHolder = new CCATSBizAgentAlgoInstanceRunLogHolder(bizManager);
                    newHolder.m_sAlgoId = update.algoId;
                    newHolder.m_sAlgoInstId = update.algoInstanceId;
                    _AgentAlgoInstRunLogHolderMap[key] = newHolder;
                    holder = newHolder;
                }
                nRet = holder.UpdateAgentAlgoInstanceRunLog(update);
            }
            if (null != _AgentAlgoIntRunLogEvent)
            {
                try
                {
                    _AgentAlgoIntRunLogEvent(update);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return nRet;
        }

        #endregion

        /// <summary>
        /// Renews every subscription kind in this order: plain and agent instance data, plain and
        /// agent execution updates, plain and agent run logs, then FA processes. For each holder it
        /// cancels the subscription, blocks in WaitForOneTopicCancelSubComplete until that cancel
        /// is done, and then subscribes again, one holder at a time.
        /// </summary>
        public override void ReSubAllTopic()
        {
            // Each map's lock stays held through all of its waits. Sub, UnSub, Update and Get
            // calls of that kind therefore block until the whole map has been renewed, and no
            // entry can be added while the map is being enumerated.
            lock (_AlgoInstanceExMutex)
            {
                foreach (var pair in _AlgoInstanceExHolderMap)
                {
                    pair.Value.UnSubAlgoInstanceExForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubAlgoInstanceEx();
                }
            }

            lock (_AgentAlgoInstanceExMutex)
            {
                foreach (var pair in _AgentAlgoInstanceExHolderMap)
                {
                    pair.Value.UnSubAgentAlgoInstanceExForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubAgentAlgoInstanceEx();
                }
            }

            lock (_AlgoInstStaticDataMutex)
            {
                foreach (var pair in _AlgoInstExecStaticHolderMap)
                {
                    pair.Value.UnSubAlgoExecStaticUpdateForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubAlgoExecStaticUpdate();
                }
            }

            lock (_AgentAlgoInstStaticDataMutex)
            {
                foreach (var pair in _AgentAlgoInstExecStaticHolderMap)
                {
                    pair.Value.UnSubAgentAlgoExecStaticUpdateForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubAgentAlgoExecStaticUpdate();
                }
            }

            lock (_AlgoInstRunLogMutex)
            {
                foreach (var pair in _AlgoInstRunLogHolderMap)
                {
                    pair.Value.UnSubAlgoInstanceRunLogForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubAlgoInstanceRunLog();
                }
            }

            lock (_AgentAlgoInstRunLogMutex)
            {
                foreach (var pair in _AgentAlgoInstRunLogHolderMap)
                {
                    pair.Value.UnSubAgentAlgoInstanceRunLogForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubAgentAlgoInstanceRunLog();
                }
            }

            // The FA map and its lock are declared further down. FA process subscriptions are
            // renewed last.
            lock (_FAProcessMutex)
            {
                foreach (var pair in _FAProcessHolderMap)
                {
                    pair.Value.UnSubFAProcessForReSub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    pair.Value.ReSubFAProcess();
                }
            }
        }

        /// <summary>
        /// Returns the cache dictionary itself, not a copy. It stays empty until
        /// QueryATRelevantParam has succeeded once.
        /// </summary>
        public Dictionary<string, ATRelevantAlgoInfo> GetAlgoMap()
        {
            return algoMapCache;
        }

        #region 查询TradePlatform相关策略参数
        /// <summary>
        /// Queries the algorithms with their parameter definitions; the request has no parameters.
        /// On success, the parsed dictionary replaces algoMapCache, and the callback's list holds
        /// the same ATRelevantAlgoInfo objects as that cache.
        /// </summary>
        public Int64 QueryATRelevantParam(T_CatsBizNotify<List<ATRelevantAlgoInfo>> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_QueryATRelevantParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            Int64 nReqId = bizManager.GetNextSequence();

            List<ATRelevantAlgoInfo> respField = new List<ATRelevantAlgoInfo>();
            // Built fresh for each request and published to algoMapCache only after both result
            // sets have been read. A reader of GetAlgoMap therefore gets either the previous
            // dictionary or the completed new one.
            Dictionary<string, ATRelevantAlgoInfo> algoMap = new Dictionary<string, ATRelevantAlgoInfo>();
            CRetVal<List<ATRelevantAlgoInfo>> retVal = new CRetVal<List<ATRelevantAlgoInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;


            if (CATSAPI_Algo.CATSAPI_Execute_QueryATRelevantParam(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                if (0 == nCATSRetCode)
                {
                    CATSAPI_Algo.CATSAPI_Fetch_QueryATRelevantParamResult_Algos(bizManager.GetHandle());

                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        ATRelevantAlgoInfo respUnit = new ATRelevantAlgoInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out respUnit.sAlgoId);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "idx", ref respUnit.nIdx);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "displayName", out respUnit.sDisplayName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out respUnit.sRemark);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "owner", out respUnit.sOwner);
                        respField.Add(respUnit);
                        // Keyed by algoId. If two rows share an id, the later row replaces the
                        // earlier in the map, and only that later object receives the parameter
                        // rows.
                        algoMap[respUnit.sAlgoId] = respUnit;
                    }
                    
                    // Parameter rows are attached to their algorithm by algoId, which requires the
                    // algorithm loop above to have run first.
                    CATSAPI_Algo.CATSAPI_Fetch_QueryATRelevantParamResult_AlgosParams(bizManager.GetHandle());

                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        ATRelevantAlgoParamInfo algoParam = new ATRelevantAlgoParamInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out algoParam.sAlgoId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramName", out algoParam.sParamName);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "inOutFlag", ref algoParam.nInOutFlag);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "idx", ref algoParam.nIdx);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out algoParam.sType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "defaultVal", out algoParam.sDefaultVal);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stdName", out algoParam.sStdName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "displayName", out algoParam.sDisplayName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out algoParam.sRemark);
                        ATRelevantAlgoInfo atrelevantAlgoInfo = null;
                        // A parameter whose algoId has no algorithm row is dropped.
                        if (algoMap.TryGetValue(algoParam.sAlgoId,out atrelevantAlgoInfo))
                        {
                            atrelevantAlgoInfo.m_vParams.Add(algoParam);
                        }
                    }

                    // Reached only on a zero code. After a failed query the previous cache stays
                    // in place and the callback gets an empty list.
                    algoMapCache = algoMap;
                }

                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;

        }

        #endregion

        /// <summary>
        /// Returns the live algoInfoMapCache dictionary, empty until QueryAlgoInfo has succeeded
        /// once.
        /// </summary>
        public Dictionary<string, AlgoInfo> GetAlgoInfoMap()
        {
            return algoInfoMapCache;
        }

        #region 查询算法信息
        /// <summary>
        /// 查询算法信息
        /// </summary>
        /// <param name="sAlgoType">(非必填)算法类型。参考算法类型定义。为空则查询所有类型</param>
        /// <param name="sAlgoId">(非必填)算法ID</param>
        /// <param name="pAnsCB">响应回调方法</param>
        /// <param name="arg">响应参数</param>
        /// <returns></returns>
        public Int64 QueryAlgoInfo(string sAlgoType, string sAlgoId,T_CatsBizNotify<List<AlgoInfo>> pAnsCB, long arg = 0)
        {
            // Both filters are sent even when empty. On success algoInfoMapCache is replaced by
            // the new map, whose AlgoInfo objects are the same ones in the callback's list.
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_AlgoQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoType", sAlgoType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", sAlgoId);

            Int64 nReqId = bizManager.GetNextSequence();

            List<AlgoInfo> respField = new List<AlgoInfo>();
            Dictionary<string, AlgoInfo> algoMap = new Dictionary<string, AlgoInfo>();
            CRetVal<List<AlgoInfo>> retVal = new CRetVal<List<AlgoInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            // The request is logged with its id and both filters, and the callback logs the code
            // and message under the same id, so the two lines can be paired.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryAlgoInfo({0}):algoType={1},algoId={2}", retVal.nId, sAlgoType, sAlgoId));
            if (CATSAPI_Algo.CATSAPI_Execute_AlgoQuery(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryAlgoInfo({0}) CB {1},{2}", retVal.nId, nCATSRetCode, sErrorMsg));
                if (0 == nCATSRetCode)
                {
                    CATSAPI_Algo.CATSAPI_Fetch_AlgoQueryResult_Algos(bizManager.GetHandle());

                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AlgoInfo respUnit = new AlgoInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out respUnit.sAlgoId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoType", out respUnit.sAlgoType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "displayName", out respUnit.sDisplayName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "owner", out respUnit.sOwner);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "description", out respUnit.sDescription);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "purpose", out respUnit.sPurpose);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "riskLevel", out respUnit.sRiskLevel);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "scope", out respUnit.sScope);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "fee", out respUnit.sFee);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "useTimes", ref respUnit.nUserTimes);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "updateTime", out respUnit.sUpdateTime);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoName", out respUnit.sAlgoName);
                        respField.Add(respUnit);
                        // The later row wins for a repeated algoId, so parameters attach only to
                        // that last object while the list keeps every row.
                        algoMap[respUnit.sAlgoId] = respUnit;
                    }

                    // The parameter result set is read after the algorithm rows, because each
                    // parameter needs algoMap to find its owner.
                    CATSAPI_Algo.CATSAPI_Fetch_AlgoQueryResult_Params(bizManager.GetHandle());

                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AlgoParamInfo algoParam = new AlgoParamInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out algoParam.sAlgoId);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "paramName", out algoParam.sParamName);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "idx", ref algoParam.nIdx);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "type", out algoParam.sType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "defaultVal", out algoParam.sDefaultVal);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "stdName", out algoParam.sStdName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "displayName", out algoParam.sDisplayName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "remark", out algoParam.sRemark);
                        CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "inOutFlag", ref algoParam.nInOutFlag);
                        AlgoInfo algoInfo = null;
                        // Parameters of an algorithm that is missing from the first result set are
                        // not kept.
                        if (algoMap.TryGetValue(algoParam.sAlgoId, out algoInfo))
                        {
                            algoInfo.m_vParams.Add(algoParam);
                        }
                    }
                    // Publishes the finished map only after both loops. On a non-zero code this
                    // step is skipped and the old cache remains.
                    algoInfoMapCache = algoMap;
                }

                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion

        /// <summary>
        /// Returns the live list. After a successful QueryAlgoTypeInfo it is the very list that
        /// callback received in retVal.retVal, so a change made through either reference shows in
        /// the other.
        /// </summary>
        public List<AlgoTypeInfo> GetAlgoTypeList()
        {
            return algoTypeList;
        }

        #region 查询算法类型信息
        /// <summary>
        /// Queries every algorithm type with no filter. On success algoTypeList is replaced by the
        /// list given to the callback.
        /// </summary>
        public Int64 QueryAlgoTypeInfo( T_CatsBizNotify<List<AlgoTypeInfo>> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_AlgoTypeQuery(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            Int64 nReqId = bizManager.GetNextSequence();

            List<AlgoTypeInfo> respField = new List<AlgoTypeInfo>();
            CRetVal<List<AlgoTypeInfo>> retVal = new CRetVal<List<AlgoTypeInfo>>();
            retVal.nId = nReqId;
            retVal.retVal = respField;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryAlgoTypeInfo({0})", retVal.nId));
            if (CATSAPI_Algo.CATSAPI_Execute_AlgoTypeQuery(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz QueryAlgoTypeInfo({0}) CB {1},{2}", retVal.nId, nCATSRetCode, sErrorMsg));
                if (0 == nCATSRetCode)
                {
                    CATSAPI_Algo.CATSAPI_Fetch_AlgoTypeQueryResult(bizManager.GetHandle());

                    while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                    {
                        AlgoTypeInfo respUnit = new AlgoTypeInfo();
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoType", out respUnit.sAlgoType);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoTypeName", out respUnit.sAlgoTypeName);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "description", out respUnit.sDescription);
                        CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoFlag", out respUnit.sAlgoFlag);
                        respField.Add(respUnit);
                    }
                    // Replaced only on a zero code. After a failure the previous list stays and
                    // the callback receives an empty one.
                    algoTypeList = respField;
                }

                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion

        #region FixALGO增加订阅框架内数据
        //算法实例状态初始化托管
        private object _FAProcessMutex = new object();
        /// <summary>
        /// Holders of FA process data, keyed by the id string passed to SubFAProcess,
        /// UnSubFAProcess and UpdateWhenFAProcess; SubFAProcess stores its instance id in the
        /// holder's m_sAlgoId. Guarded by _FAProcessMutex, which ReSubAllTopic also takes.
        /// </summary>
        private Dictionary<string, CCATSBizFAProcessHolder> _FAProcessHolderMap = new Dictionary<string, CCATSBizFAProcessHolder>();

        /// <summary>
        /// A single FA process event for every key. Each update passed to UpdateWhenFAProcess
        /// reaches all handlers registered through SubFAProcess.
        /// </summary>
        event T_CatsPubNotify<FAProcesses> _FAProcessesEvent;
        //若sAlgoId为空串，则为订阅全量行情
        public int SubFAProcess(string sAlgoInstanceId, T_CatsPubNotify<FAProcesses> pubNotify, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // The holder is found or created under the lock. pubNotify is registered only when the
            // holder's subscribe returns 0, and only if an equal delegate is not already present.
            lock (_FAProcessMutex)
            {
                CCATSBizFAProcessHolder faProcessHolder;
                if (!_FAProcessHolderMap.TryGetValue(sAlgoInstanceId, out faProcessHolder))
                {
                    CCATSBizFAProcessHolder newFAProcessHolder = new CCATSBizFAProcessHolder(bizManager);
                    newFAProcessHolder.m_sAlgoId = sAlgoInstanceId;
                    _FAProcessHolderMap[sAlgoInstanceId] = newFAProcessHolder;
                    faProcessHolder = newFAProcessHolder;
                }
                int nRes = faProcessHolder.SubFAProcess(pAnsCB, pAnsArg);
                //仅在订阅请求成功后，才把回调函数pubNotify拷贝到_FAProcessesEvent中
                if (nRes == 0)
                {
                    //先判断是否存在该pubNotify
                    bool bFound = false;
                    if (null != _FAProcessesEvent)
                    {
                        Delegate[] eventList = _FAProcessesEvent.GetInvocationList();
                        for (int i = 0; i < eventList.Length; i++)
                        {
                            if (eventList[i].Equals(pubNotify))
                            {
                                bFound = true;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _FAProcessesEvent += pubNotify;
                    }
                }
                return nRes;
            }
        }

        //若sAlgoId为空串，则为取消订阅全量算法实例
        public int UnSubFAProcess(string sAlgoId, T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            // An unknown id gets an empty holder before its UnSub runs. Handlers already on
            // _FAProcessesEvent are not removed.
            lock (_FAProcessMutex)
            {
                CCATSBizFAProcessHolder faProcessHolder;
                if (!_FAProcessHolderMap.TryGetValue(sAlgoId, out faProcessHolder))
                {
                    CCATSBizFAProcessHolder newFAProcessHolder = new CCATSBizFAProcessHolder(bizManager);
                    newFAProcessHolder.m_sAlgoId = sAlgoId;
                    _FAProcessHolderMap[sAlgoId] = newFAProcessHolder;
                    faProcessHolder = newFAProcessHolder;
                }
                return faProcessHolder.UnSubFAProcess(pAnsCB, pAnsArg);
            }
        }
        /// <summary>
        /// The holder receives the inner processes.processes collection, while the event handlers
        /// get the whole FAProcesses object. The event fires after the lock is released.
        /// </summary>
        public int UpdateWhenFAProcess(string sAlgoId, FAProcesses processes)
        {
            int nRet = 0;
            lock (_FAProcessMutex)
            {
                CCATSBizFAProcessHolder faProcessHolder;
                if (!_FAProcessHolderMap.TryGetValue(sAlgoId, out faProcessHolder))
                {
                    CCATSBizFAProcessHolder newFAProcessHolder = new CCATSBizFAProcessHolder(bizManager);
                    newFAProcessHolder.m_sAlgoId = sAlgoId;
                    _FAProcessHolderMap[sAlgoId] = newFAProcessHolder;
                    faProcessHolder = newFAProcessHolder;
                }
                nRet = faProcessHolder.UpdateFAProcess(processes.processes);
            }

            if (null != _FAProcessesEvent)
            {
                try
                {
                    _FAProcessesEvent(processes);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }
            return nRet;
        }

        /// <summary>
        /// Returns deep clones of the FA processes cached for sAlgoId, so callers cannot change the
        /// holder's data. An unknown id gives an empty list.
        /// </summary>
        public List<FAProcess> GetFAProcess(string sAlgoId)
        {
            List<FAProcess> retList = new List<FAProcess>();

            lock (_FAProcessMutex)
            {
                CCATSBizFAProcessHolder faProcessHolder;
                if (_FAProcessHolderMap.TryGetValue(sAlgoId, out faProcessHolder))
                {
                    foreach (var pair in faProcessHolder.m_FAProcess)
                        retList.Add(pair.Value.DeepClone());
                }
            }
            return retList;
        }
        #endregion

        #region 提交算法实例参数请求 CommitAlgoInstanceParam
        /// <summary>
        /// Sends one set of instance parameters and gets only a return code back. The fixed
        /// account, algorithm and instance fields are always set, even when empty.
        /// </summary>
        public Int64 CommitAlgoInstanceParam(CommitAlgoInstanceParamReq paramReq,
            T_CatsBizNotify<int> pAnsCB, long arg)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_CommitAlgoInstanceParam(bizManager.GetHandle());
            bizManager.SetCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", paramReq.acct);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", paramReq.acctType);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", paramReq.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", paramReq.algoInstanceId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "stockAccount", paramReq.stockAccount);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "compactIdStr", paramReq.compactIdStr);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "cashgroupProp", paramReq.cashgroupProp);

            // Extra entries in paramReq.param are set as named parameters, one per key, after the
            // fixed fields. A null or empty dictionary is skipped.
            if (null != paramReq.param && paramReq.param.Count > 0)
            {
                foreach (var pair in paramReq.param)
                {
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), pair.Key, pair.Value);
                }
            }

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            // The log line lists only the fixed fields; the extra param entries are not logged.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommitAlgoInstanceParam({0}):{1},{2},{3},{4},{5},{6},{7}", nReqId, paramReq.acct,
                paramReq.acctType, paramReq.algoId, paramReq.algoInstanceId, paramReq.stockAccount,
                paramReq.compactIdStr, paramReq.cashgroupProp));

            // The callback fetches no rows. retVal.retVal remains 0, and the outcome is carried by
            // nRetCode and sErrorMsg, which are logged before pAnsCB runs.
            if (CATSAPI_Algo.CATSAPI_Execute_CommitAlgoInstanceParam(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz CommitAlgoInstanceParam({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }

        #endregion

        #region Agent算法实例控制接口

        /// <summary>
        /// Agent算法启动接口
        /// </summary>
        /// <param name="field"></param>
        /// <param name="pAnsCB"></param>
        /// <param name="arg"></param>
        /// <returns></returns>
        public Int64 AgentAlgoStart(AlgoStartField field, T_CatsBizNotify<string> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_AgentStartAlgo(bizManager.GetHandle());
            // Agent requests set the account through SetCepCatsAcct, where the plain methods use
            // SetCatsAcct.
            bizManager.SetCepCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            // Every agent start sends CEPClientId as clAlgoInstanceId. Nothing in field affects
            // this value.
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "clAlgoInstanceId", CEPClientId);

            // Agent group parameters use key=<key>;value=<value> instead of AlgoStart's name=, so
            // {"qty":"100"} gives key=qty;value=100.
            foreach (var pair in field.mParams)
            {
                string param = "key=" + pair.Key + ";" + "value=" + pair.Value;
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), param);
            }
            // Builds the key=value log text by hand, with a comma before every entry except the
            // first, such as qty=100,px=10.5. mParams is enumerated a second time for this, so it
            // must not change between the two loops.
            StringBuilder sb = new StringBuilder();
            foreach (var pair in field.mParams)
            {
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }
                sb.AppendFormat("{0}={1}", pair.Key, pair.Value);
            }

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<string> retVal = new CRetVal<string>();
            retVal.nId = nReqId;
            retVal.retVal = "";
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoStart({0}):{1},Params:{2}", nReqId, field.algoId, sb));

            if (CATSAPI_Algo.CATSAPI_Execute_AgentStartAlgo(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoStart({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                // A zero code leads to the start result fetch, and the new agent instance id is
                // read from the current row. On failure retVal.retVal stays empty.
                if (0 == nCATSRetCode)
                {
                    //Call Fetch
                    CATSAPI_Algo.CATSAPI_Fetch_AgentStartAlgoResult(bizManager.GetHandle());
                    CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out retVal.retVal);
                    CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoStart({0}) CB InstanceID : {1}", nReqId, retVal.retVal));
                }
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        /// <summary>
        /// Stops an agent instance named by algoId and algoInstanceId using the CEP account. Only
        /// the code and message reach the callback, and retVal.retVal stays 0.
        /// </summary>
        public Int64 AgentAlgoStop(AlgoStopField field, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_AgentStopAlgo(bizManager.GetHandle());
            bizManager.SetCepCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoStop({0}):{1}", nReqId, DumpObjectSimple(field)));
            if (CATSAPI_Algo.CATSAPI_Execute_AgentStopAlgo(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;
                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoStop({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        /// <summary>
        /// Agent counterpart of AlgoUpdate. It uses the CEP account and sends parameters as
        /// key=...;value=... group parameters instead of name=..., and only a return code comes
        /// back.
        /// </summary>
        public Int64 AgentAlgoUpdate(AlgoUpdateField field, T_CatsBizNotify<int> pAnsCB, long arg = 0)
        {
            BizBeforeExecCheck();

            //错误处理
            CATSAPI_Algo.CATSAPI_Prepare_AgentUpdateAlgoInstance(bizManager.GetHandle());
            bizManager.SetCepCatsAcct();

            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", field.algoId);
            CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", field.algoInstanceId);
            foreach (var pair in field.mParams)
            {
                string param = string.Format("key={0};value={1}", pair.Key, pair.Value);
                CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), param);
            }

            Int64 nReqId = bizManager.GetNextSequence();

            CRetVal<int> retVal = new CRetVal<int>();
            retVal.nId = nReqId;
            retVal.retVal = 0;
            retVal.arg = arg;

            // Logs the instance id and the parameters joined with commas, such as qty=100,px=10.5.
            // The algo id is not included.
            CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoUpdate({0}):{1},Params:{2}", nReqId, field.algoInstanceId,
                String.Join(",", field.mParams.Select(pair =>
                {
                    return string.Format("{0}={1}", pair.Key, pair.Value);
                }))));
            if (CATSAPI_Algo.CATSAPI_Execute_AgentUpdateAlgoInstance(bizManager.GetHandle(), (x) =>
            {
                //错误处理
                int nCATSRetCode = 0;
                string sErrorMsg = "";
                nCATSRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                retVal.nRetCode = nCATSRetCode;
                retVal.sErrorMsg = sErrorMsg;

                CATSBizManager.CATSBiz_loginfo(String.Format("Biz AgentAlgoUpdate({0}) CB {1} {2}", nReqId, nCATSRetCode, sErrorMsg));
                try
                {
                    pAnsCB(retVal);
                }
                catch (Exception e)
                {
                    CATSBizManager.CATSBiz_logerror(e.ToString());
                }
            }, (IntPtr)arg) != 0)
            {
                BizAfterExecCheck(ExceptionLevel.Normal);
            }

            return nReqId;
        }
        #endregion
    }
}
