/*
 * Keeps one FlatBuffers subscription, keyed by a catalog and primary key, on the native handle
 * owned by a CATSBizManager, and turns each pushed native buffer into a call on that manager's
 * FlatBuffers manager. SubFlatBuffers and UnsubFlatBuffers run under the inherited m_Mutex and
 * pair IncSubCnt with DecSubCnt, so only some calls reach the native API and the rest are answered
 * at once. ReSubFlatBuffers repeats the native subscribe for the stored keys without touching the
 * count or any caller callback. Each native request is staged on the shared handle in the same
 * order: pre-call, account, catalog and primaryKey parameters, then the call itself.
 */
using System;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    class CCATSFlatBuffersHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Supplies the native handle, request sequence numbers, account setup and the FlatBuffers
        /// manager that receives pushed data.
        /// </summary>
        private CATSBizManager bizManager;
        /// <summary>
        /// Public and empty by default; whatever it holds when a request is built is sent as the
        /// "catalog" parameter.
        /// </summary>
        public String m_sCatalog = String.Empty;
        public String m_sPrimaryKey = String.Empty;
        /// <summary>
        /// When true, subscribe and resubscribe use the WithoutCount pre-call and subscribe entry
        /// points; unsubscribe uses one entry point either way.
        /// </summary>
        public bool m_isWithoutCountSub;

        public CCATSFlatBuffersHolder(CATSBizManager bizManager, bool subWithoutCount = false)
        {
            this.bizManager = bizManager;
            this.m_isWithoutCountSub = subWithoutCount;
        }

        /// <summary>
        /// Copies only the segment's window into a new array that starts at index 0; e.g. an Array
        /// of 10 bytes with Offset 4 and Count 3 gives a 3-byte array holding elements 4, 5 and 6.
        /// </summary>
        byte[] ToArray(ArraySegment<byte> arraySeg)
        {
            byte[] buff = new byte[arraySeg.Count];
            Array.Copy(arraySeg.Array, arraySeg.Offset, buff, 0, buff.Length);
            return buff;
        }

        /// <summary>
        /// Push handler given to both native subscribe calls; pArg is ignored. It fetches the
        /// pushed result into the handle and, when GetNext returns 0, copies the native buffer into
        /// managed memory, because the FlatBuffers ByteBuffer wraps a byte[] rather than a native
        /// pointer.
        /// </summary>
        void PubFlatBuffersCallback(IntPtr pArg)
        {
            CATSAPI_FlatBuffers.CATSAPI_Fetch_FlatBuffersResult(bizManager.GetHandle());
            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                int nBufLen = 0;
                IntPtr pBuffer = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nBufLen);
                // A zero length leaves nothing to decode, so nothing is forwarded.
                if (nBufLen > 0)
                {
                    byte[] buff = new byte[nBufLen];
                    System.Runtime.InteropServices.Marshal.Copy(pBuffer, buff, 0, nBufLen);
                    Google.FlatBuffers.ByteBuffer buffer1 = new Google.FlatBuffers.ByteBuffer(buff);
                    // The outer message is an FB_CommonPubData envelope whose Catalog and
                    // PrimaryKey route the inner payload.
                    protocol.FB_CommonPubData data = protocol.FB_CommonPubData.GetRootAsFB_CommonPubData(buffer1);
                    // The payload vector sits at an offset inside the outer buffer; ToArray
                    // rebases it to index 0 so it can be read as its own FlatBuffers root. .Value
                    // requires the data vector to be present in the envelope.
                    Google.FlatBuffers.ByteBuffer ff = new Google.FlatBuffers.ByteBuffer(ToArray(data.GetDataBytes().Value));
                    bizManager.GetFlatBuffersManager().SubFlatBuffersCallback(data.Catalog, data.PrimaryKey, ff);
                }
            }
        }

        /// <summary>
        /// 订阅FlatBuffers数据
        /// </summary>
        /// <exception cref="CATSBizException"></exception>
        public int SubFlatBuffers(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            // Returns 0 on every path that does not throw; the result reaches the caller through
            // pAnsCB, either at once or from the native answer. A CATSBizException is thrown only
            // when the native subscribe call is rejected, and the lock is released as it
            // propagates.
            lock (m_Mutex) {
                // One CRetVal per call, captured by the answer lambda, so the fields the lambda
                // sets later land in this same object; pAnsArg is echoed in it and also handed to
                // the native call.
                CRetVal<int> retVal = new CRetVal<int>();
                Int64 nReqId = bizManager.GetNextSequence();
                retVal.nId = nReqId;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // A native subscribe is sent only while m_bSubFlag is false; otherwise the caller
                // is answered synchronously with code 0.
                if (!m_bSubFlag) {
                    if (m_isWithoutCountSub)
                    {
                        CATSAPI_FlatBuffers.CATSAPI_PreSub_FlatBuffersWithoutCount(bizManager.GetHandle());
                    }
                    else
                    {
                        CATSAPI_FlatBuffers.CATSAPI_PreSub_FlatBuffers(bizManager.GetHandle());
                    }
                    // The two key parameters are set on the handle after the pre-call and account,
                    // right before the subscribe call that follows.
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catalog", m_sCatalog);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "primaryKey", m_sPrimaryKey);
                    CATSBizManager.CATSBiz_loginfo("Biz SubFlatBuffers({0}) {1} {2}", nReqId, m_sCatalog, m_sPrimaryKey);
                    bool ret = false;
                    if (m_isWithoutCountSub)
                    {
                        // A return of 0 means the native side accepted the request. The lambda
                        // runs later with the answer, ignores its argument and reads the result
                        // from the handle's last error.
                        ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_FlatBuffersWithoutCount(bizManager.GetHandle(), PubFlatBuffersCallback, IntPtr.Zero,
                        (x) =>
                        {
                            String sErrorMsg = "";
                            int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            // A nonzero answer code calls DecSubCnt and SubCanceled before the
                            // caller is told; a zero code calls SubSuccess.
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
                            CATSBizManager.CATSBiz_loginfo("Biz SubFlatBuffers({0}) CB {1},{2}", nReqId, retVal.nRetCode, retVal.sErrorMsg);
                            // An exception from the caller's callback is logged and swallowed, so
                            // it does not escape into the native callback path.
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
                        // Same answer handling as the WithoutCount branch; only the native entry
                        // point differs.
                        ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_FlatBuffers(bizManager.GetHandle(), PubFlatBuffersCallback, IntPtr.Zero,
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
                            CATSBizManager.CATSBiz_loginfo("Biz SubFlatBuffers({0}) CB {1},{2}", nReqId, retVal.nRetCode, retVal.sErrorMsg);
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
                    // On rejection the code and message come from the handle's last error;
                    // throwing here leaves the method before IncSubCnt runs.
                    if (!ret)
                    {
                        String errorMsg = "";
                        int retCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
                        CATSAPI.logerror("SubFlatBuffers {0} {1} error ({2})", m_sCatalog, m_sPrimaryKey, errorMsg);
                        throw new CATSBizException()
                        {
                            ErrorCode = retCode,
                            ErrorMsg = errorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                    // Called right after acceptance, before the asynchronous answer arrives.
                    SubSuccess();
                }
                else
                {
                    // The handle's last error is reset to 0 with an empty message, then the caller
                    // gets code 0 at once while the lock is still held.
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
                // Reached after an accepted subscribe or the already-subscribed branch, so both
                // count toward later UnsubFlatBuffers calls.
                this.IncSubCnt();
            }
            return 0;
        }

        /// <summary>
        /// 订阅Flat数据
        /// </summary>
        public int ReSubFlatBuffers()
        {
            // Sends the same staged subscribe as SubFlatBuffers with the stored keys and the same
            // push handler, but skips the m_bSubFlag check, the count and any caller callback. Its
            // answer lambda only logs, and a rejected call is logged without throwing.
            lock (m_Mutex) {
                if (m_isWithoutCountSub)
                {
                    CATSAPI_FlatBuffers.CATSAPI_PreSub_FlatBuffersWithoutCount(bizManager.GetHandle());
                }
                else
                {
                    CATSAPI_FlatBuffers.CATSAPI_PreSub_FlatBuffers(bizManager.GetHandle());
                }
                
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catalog", m_sCatalog);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "primaryKey", m_sPrimaryKey);
                bool ret = false;
                if (m_isWithoutCountSub)
                {
                    ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_FlatBuffersWithoutCount(bizManager.GetHandle(), PubFlatBuffersCallback, IntPtr.Zero,
                    (x) =>
                    {
                        String sErrorMsg = "";
                        int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (nRetCode_0 != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubFlatBuffers failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_logerror("ReSubFlatBuffers success");
                    }, System.IntPtr.Zero) == 0;
                }
                else
                {
                    ret = CATSAPI_FlatBuffers.CATSAPI_Subscribe_FlatBuffers(bizManager.GetHandle(), PubFlatBuffersCallback, IntPtr.Zero,
                    (x) =>
                    {
                        String sErrorMsg = "";
                        int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (nRetCode_0 != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("ReSubFlatBuffers failed[{0}]", sErrorMsg);
                            return;
                        }
                        CATSBizManager.CATSBiz_logerror("ReSubFlatBuffers success");
                    }, System.IntPtr.Zero) == 0;
                }
                if (!ret)
                {
                    String errorMsg = "";
                    // Only the message is kept; the code is discarded because nothing is thrown.
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errorMsg);
                    CATSAPI.logerror("SubFlatBuffers {0} {1} error ({2})", m_sCatalog, m_sPrimaryKey, errorMsg);
                }
                SubSuccess();
            }
            return 0;
        }

        /// <summary>
        /// 退订FlatBuffers数据
        /// </summary>
        /// <exception cref="CATSBizException"></exception>
        public int UnsubFlatBuffers(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            // DecSubCnt runs first, so the m_nSubCnt test below sees the value after that call.
            lock (m_Mutex) {
                this.DecSubCnt();
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = bizManager.GetNextSequence();
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                // The native unsubscribe is sent only when m_bSubFlag is set and m_nSubCnt is 0 or
                // less; every other case answers the caller at once with code 0.
                if (m_bSubFlag && this.m_nSubCnt <= 0) {
                    CATSAPI_FlatBuffers.CATSAPI_PreUnSub_FlatBuffers(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "catalog", m_sCatalog);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "primaryKey", m_sPrimaryKey);
                    CATSBizManager.CATSBiz_loginfo("Biz UnsubFlatBuffers({0}) {1} {2}", retVal.nId, m_sCatalog, m_sPrimaryKey);
                    // Unlike subscribe, a nonzero return here means rejection. The answer lambda
                    // only copies the code and message into retVal and notifies the caller; it
                    // changes no holder state.
                    if (CATSAPI_FlatBuffers.CATSAPI_UnSubscribe_FlatBuffers(bizManager.GetHandle(), (x) =>
                    {
                        String sErrorMsg = "";
                        int nRetCode_0 = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        retVal.nRetCode = nRetCode_0;
                        retVal.sErrorMsg = sErrorMsg;
                        CATSBizManager.CATSBiz_loginfo("Biz UnsubFlatBuffers({0}) CB {1},{2}", retVal.nId, retVal.nRetCode, retVal.sErrorMsg);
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
                        CATSAPI.logerror("UnsubFlatBuffers {0} {1} error ({2})", m_sCatalog, m_sPrimaryKey, errorMsg);
                        throw new CATSBizException()
                        {
                            ErrorCode = retCode,
                            ErrorMsg = errorMsg,
                            Level = ExceptionLevel.Normal
                        };
                    }
                    // Runs synchronously once the unsubscribe is accepted, before the answer
                    // arrives.
                    this.SubCanceled();
                }
                else
                {
                    // Reset so anything reading the handle's last error sees success for this
                    // request answered locally.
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
