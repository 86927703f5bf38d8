/*
 * Keeps one trade FlatBuffers subscription for a catalog and primary key on a CATSBizManager's
 * native handle, using the Trade entry points of CATSAPI_FlatBuffers. Pushed trade buffers are
 * unwrapped from their FB_CommonPubData envelope and handed to the same FlatBuffers manager
 * callback that CCATSFlatBuffersHolder uses. SubTradeFlatBuffers and UnsubTradeFlatBuffers hold
 * the inherited m_Mutex and share a subscriber count through IncSubCnt and DecSubCnt, so repeat
 * subscribes and early unsubscribes are answered without a native call. ReSubFlatBuffers resends
 * the trade subscribe for the stored keys with no caller callback.
 */
using System;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSTradeFlatBuffersHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Provides the handle, sequence numbers, account setup and the FlatBuffers manager that
        /// receives trade pushes.
        /// </summary>
        private CATSBizManager bizManager;
        public String m_sCatalog = String.Empty;
        /// <summary>
        /// Public and empty by default; its value at request time is sent as the "primaryKey"
        /// parameter.
        /// </summary>
        public String m_sPrimaryKey = String.Empty;
        /// <summary>
        /// Picks the WithoutCount trade pre-call and subscribe entry points in SubTradeFlatBuffers
        /// and ReSubFlatBuffers; UnsubTradeFlatBuffers ignores it.
        /// </summary>
        public bool m_isWithoutCountSub = false;

        public CCATSTradeFlatBuffersHolder(CATSBizManager bizManager, bool subWithoutCount = false)
        {
            this.bizManager = bizManager;
            this.m_isWithoutCountSub = subWithoutCount;
        }

        /// <summary>
        /// Returns a fresh array holding just the segment's Count bytes from Offset on; e.g. Offset
        /// 2 and Count 5 copy source elements 2 through 6 to indexes 0 through 4.
        /// </summary>
        byte[] ToArray(ArraySegment<byte> arraySeg)
        {
            byte[] buff = new byte[arraySeg.Count];
            Array.Copy(arraySeg.Array, arraySeg.Offset, buff, 0, buff.Length);
            return buff;
        }

        /// <summary>
        /// Trade push handler; pArg is unused. It loads the trade result into the handle and acts
        /// only when GetNext returns 0, copying the native bytes into a managed array that
        /// ByteBuffer can wrap.
        /// </summary>
        void PubTradeFlatBuffersCallback(IntPtr pArg)
        {
            CATSAPI_FlatBuffers.CATSAPI_Fetch_TradeFlatBuffersResult(bizManager.GetHandle());
            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                int nBufLen = 0;
                IntPtr pBuffer = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nBufLen);
                // An empty buffer is skipped without calling the manager.
                if (nBufLen > 0)
                {
                    byte[] buff = new byte[nBufLen];
                    System.Runtime.InteropServices.Marshal.Copy(pBuffer, buff, 0, nBufLen);
                    Google.FlatBuffers.ByteBuffer buffer1 = new Google.FlatBuffers.ByteBuffer(buff);
                    protocol.FB_CommonPubData data = protocol.FB_CommonPubData.GetRootAsFB_CommonPubData(buffer1);
                    // The inner payload is copied out so its FlatBuffers root is read from index 0
                    // of its own buffer rather than from inside the envelope. .Value requires the
                    // data vector to be present.
                    Google.FlatBuffers.ByteBuffer ff = new Google.FlatBuffers.ByteBuffer(ToArray(data.GetDataBytes().Value));
                    // Trade data goes to the same manager callback as non-trade data, routed by
                    // the envelope's catalog and primary key.
                    bizManager.GetFlatBuffersManager().SubFlatBuffersCallback(data.Catalog, data.PrimaryKey, ff);
                }
            }
        }

        /// <summary>
        /// Always returns 0 unless it throws; a CATSBizException means the native trade subscribe
        /// call was rejected. The caller's answer comes through pAnsCB, with pAnsArg echoed in
        /// retVal.arg.
        /// </summary>
        public int SubTradeFlatBuffers(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex) {
                // The lambda captures this object, so the code and message it fills in later are
                // what pAnsCB receives.
                CRetVal<int> retVal = new CRetVal<int>();
                Int64 nReqId = bizManager.GetNextSequence();
                retVal.nId = nReqId;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // While m_bSubFlag is set, no native request is made and the caller is answered
                // here with code 0.
                if (!m_bSubFlag) {
                    if (m_isWithoutCountSub)
                    {
                        CATSAPI_FlatBuffers.CATSAPI_PreSub_TradeFlatBuffersWithoutCount(bizManager.GetHandle());
                    }
                    else
                    {
                        CATSAPI_FlatBuffers.CATSAPI_PreSub_TradeFlatBuffers(bizManager.GetHandle());
                    }
                    // Account and key parameters are placed on the shared handle after the
                    // pre-call, for the subscribe that follows.
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catalog", m_sCatalog);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "primaryKey", m_sPrimaryKey);
                    CATSBizManager.CATSBiz_loginfo("Biz SubFlatBuffers({0}) {1} {2}", nReqId, m_sCatalog, m_sPrimaryKey);
                    bool ret = false;
                    if (m_isWithoutCountSub)
                    {
                        // Acceptance is a return of 0; the answer lambda later reads its result
                        // from the handle's last error and ignores its argument.
                        ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_TradeFlatBuffersWithoutCount(bizManager.GetHandle(), PubTradeFlatBuffersCallback, IntPtr.Zero,
                        (x) =>
                        {
                            String sErrorMsg = "";
                            int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            // A failed answer calls DecSubCnt and SubCanceled; a successful one
                            // calls SubSuccess. Either way the caller is then notified.
                            if (nRetCode_0 != 0)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            retVal.nRetCode = nRetCode_0;
                            retVal.sErrorMsg = sErrorMsg;
                            CATSBizManager.CATSBiz_loginfo("Biz SubTradeFlatBuffers({0}) CB {1},{2}", nReqId, retVal.nRetCode, retVal.sErrorMsg);
                            // Caller exceptions are logged, not rethrown into the native layer.
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception ex)
                            {
                                CATSBizManager.CATSBiz_logerror(ex.ToString());
                            }
                        }, (System.IntPtr)pAnsArg) == 0;
                    }
                    else
                    {
                        // Identical to the WithoutCount branch apart from the native entry point.
                        ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_TradeFlatBuffers(bizManager.GetHandle(), PubTradeFlatBuffersCallback, IntPtr.Zero,
                        (x) =>
                        {
                            String sErrorMsg = "";
                            int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            if (nRetCode_0 != 0)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            retVal.nRetCode = nRetCode_0;
                            retVal.sErrorMsg = sErrorMsg;
                            CATSBizManager.CATSBiz_loginfo("Biz SubTradeFlatBuffers({0}) CB {1},{2}", nReqId, retVal.nRetCode, retVal.sErrorMsg);
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception ex)
                            {
                                CATSBizManager.CATSBiz_logerror(ex.ToString());
                            }
                        }, (System.IntPtr)pAnsArg) == 0;
                    }
                    // A rejected call throws with the handle's last error code and message, and
                    // IncSubCnt is not reached.
                    if (!ret)
                    {
                        String errorMsg = "";
                        int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
                        CATSAPI.logerror("SubTradeFlatBuffers {0} {1} error ({2})", m_sCatalog, m_sPrimaryKey, errorMsg);
                        throw new CATSBizException()
                        {
                            ErrorCode = retCode,
                            ErrorMsg = errorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                    // Runs as soon as the call is accepted, ahead of the asynchronous answer.
                    SubSuccess();
                }
                else
                {
                    // Resets the handle's last error to 0 and an empty message before reporting
                    // success to the caller.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex_0)
                    {
                        CATSBizManager.CATSBiz_logerror(ex_0.ToString());
                    }
                }
                // Counts both a newly accepted subscribe and a repeat answered locally.
                this.IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// Resends the trade subscribe for the stored keys and push handler regardless of
        /// m_bSubFlag or the count, with no caller callback; the answer is only logged and a
        /// rejected call is logged rather than thrown.
        /// </summary>
        public int ReSubFlatBuffers()
        {
            lock (m_Mutex) {
                if (m_isWithoutCountSub)
                {
                    CATSAPI_FlatBuffers.CATSAPI_PreSub_TradeFlatBuffersWithoutCount(bizManager.GetHandle());
                }
                else
                {
                    CATSAPI_FlatBuffers.CATSAPI_PreSub_TradeFlatBuffers(bizManager.GetHandle());
                }
                
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catalog", m_sCatalog);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "primaryKey", m_sPrimaryKey);
                bool ret = false;
                if (m_isWithoutCountSub)
                {
                    ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_TradeFlatBuffersWithoutCount(bizManager.GetHandle(), PubTradeFlatBuffersCallback, IntPtr.Zero,
                    (x) =>
                    {
                        String sErrorMsg = "";
                        int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (nRetCode_0 != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubTradeFlatBuffers failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_logerror("ReSubTradeFlatBuffers success");
                    }, System.IntPtr.Zero) == 0;
                }
                else
                {
                    ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_TradeFlatBuffers(bizManager.GetHandle(), PubTradeFlatBuffersCallback, IntPtr.Zero,
                    (x) =>
                    {
                        String sErrorMsg = "";
                        int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (nRetCode_0 != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubTradeFlatBuffers failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_logerror("ReSubTradeFlatBuffers success");
                    }, System.IntPtr.Zero) == 0;
                }
                if (!ret)
                {
                    String errorMsg = "";
                    // The code is dropped because this path only logs.
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
                    CATSAPI.logerror("SubFlatBuffers {0} {1} error ({2})", m_sCatalog, m_sPrimaryKey, errorMsg);
                }
                SubSuccess();
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 unless the native unsubscribe call is rejected, in which case a
        /// CATSBizException carries the handle's last error.
        /// </summary>
        public int UnsubTradeFlatBuffers(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex) {
                // Runs before the check below, so m_nSubCnt is read after this call.
                DecSubCnt();
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = bizManager.GetNextSequence();
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // Goes native only when m_bSubFlag is set and m_nSubCnt is 0 or less; otherwise
                // the caller is told code 0 at once.
                if (m_bSubFlag && this.m_nSubCnt <= 0) {
                    CATSAPI_FlatBuffers.CATSAPI_PreUnSub_TradeFlatBuffers(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catalog", m_sCatalog);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "primaryKey", m_sPrimaryKey);
                    CATSBizManager.CATSBiz_loginfo("Biz UnsubTradeFlatBuffers({0}) {1} {2}", retVal.nId, m_sCatalog, m_sPrimaryKey);
                    // A nonzero return is a rejection here. The answer lambda fills retVal and
                    // notifies the caller but changes no holder state.
                    if (CATSAPI_FlatBuffers.CATSAPI_UnSubscribe_TradeFlatBuffers(bizManager.GetHandle(), (x) =>
                    {
                        String sErrorMsg = "";
                        int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        retVal.nRetCode = nRetCode_0;
                        retVal.sErrorMsg = sErrorMsg;
                        CATSBizManager.CATSBiz_loginfo("Biz UnsubTradeFlatBuffers({0}) CB {1},{2}", retVal.nId, retVal.nRetCode, retVal.sErrorMsg);
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception ex)
                        {
                            CATSBizManager.CATSBiz_logerror(ex.ToString());
                        }
                    }, (System.IntPtr)pAnsArg) != 0)
                    {
                        String errorMsg = "";
                        int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
                        CATSAPI.logerror("UnsubTradeFlatBuffers {0} {1} error ({2})", m_sCatalog, m_sPrimaryKey, errorMsg);
                        throw new CATSBizException()
                        {
                            ErrorCode = retCode,
                            ErrorMsg = errorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                    // Called synchronously once the unsubscribe is accepted.
                    this.SubCanceled();
                }
                else
                {
                    // The handle's last error is reset so it shows success for this locally
                    // answered request.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception ex_0)
                    {
                        CATSBizManager.CATSBiz_logerror(ex_0.ToString());
                    }
                }
            }
            return 0;
        }
    }
}
