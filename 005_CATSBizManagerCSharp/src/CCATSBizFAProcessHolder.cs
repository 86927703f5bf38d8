/*
 * Keeps one subscription to FA process updates for the algo id in m_sAlgoId, counted through the
 * base holder's m_bSubFlag and m_nSubCnt under m_Mutex. SubFAProcess sends the subscribe request
 * only while the flag is clear and otherwise answers success at once, and each call that doesn't
 * throw raises the count. UnSubFAProcess lowers the count and sends the unsubscribe only when the
 * count reaches zero while the flag is set. Pushed data arrives in PubFAProcessCallback, which
 * reads nested result sets from the shared API handle and passes each algo's process list to the
 * algo manager. UnSubFAProcessForReSub and ReSubFAProcess redo the request without touching the
 * count, and UpdateFAProcess merges processes into m_FAProcess by id.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    internal class CCATSBizFAProcessHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Processes keyed by nId, written only by UpdateFAProcess; a process with an id already
        /// present replaces the stored one.
        /// </summary>
        public Dictionary<int, FAProcess> m_FAProcess = new Dictionary<int, FAProcess>();
        /// <summary>
        /// Sent as the "aiid" parameter on every subscribe and unsubscribe request; it stays null
        /// until a caller assigns it.
        /// </summary>
        public String m_sAlgoId = null;

        /// <summary>
        /// Owner of the API handle; every request, parameter and result read here goes through its
        /// GetHandle, so they all share one handle.
        /// </summary>
        private CATSBizManager bizManager = null;


        public CCATSBizFAProcessHolder(CATSBizManager bizManager):base()
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies the subscription flag, count and algo id from another holder.
        /// </summary>
        public CCATSBizFAProcessHolder(CCATSBizFAProcessHolder holder) : base()
        {
            base.m_bSubFlag = holder.m_bSubFlag;
            base.m_nSubCnt = holder.m_nSubCnt;
            this.m_sAlgoId = holder.m_sAlgoId;

        }


        /// <summary>
        /// Runs for each push. The outer fetch gives one row per algo; "aiid" is read from that
        /// row, then the nested fetch opens its process rows, read until GetNext stops returning a
        /// row, before the outer loop advances again.
        /// </summary>
        private void PubFAProcessCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_FAProcessResult(this.bizManager.GetHandle());
            while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == (int)CATSAPI_CSharp.FETCH_RET._FETCH_RET_ROW_)
            {
                FAProcesses fAProcesses = new FAProcesses();
                CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "aiid", out fAProcesses.sAlgoId);
                
                CATSAPI_Trade.CATSAPI_Fetch_FAProcessResult_Processes(this.bizManager.GetHandle());
                while (CATSAPI.CATSAPI_GetNext(this.bizManager.GetHandle()) == (int)CATSAPI_CSharp.FETCH_RET._FETCH_RET_ROW_)
                {
                    FAProcess fAProcess = new FAProcess();

                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "id", ref fAProcess.nId);
                    String str;
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "daNotPA", out str);
                    // A flag is true only for the exact text "true"; any other value, such as
                    // "True", "1" or null, gives false.
                    fAProcess.bDaNotPA = str == "true" ? true : false;
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "isAuto", out str);
                    fAProcess.bIsAuto = str == "true" ? true : false;
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "isT0", out str);
                    fAProcess.bIsT0 = str == "true" ? true : false;
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "state", ref fAProcess.nState);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "zyjRate", ref fAProcess.dblZYJRate);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "basisRate", ref fAProcess.dblBasisRate);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "threshold", ref fAProcess.dblThreshold);

                    // The same four fields are read for the CA, CB and Future suffixes; the keys
                    // mix "Qtyof" and "QtyOf" and are passed exactly as the server names them.
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "orderQtyofCA", ref fAProcess.nOrderQtyofCA);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "filledQtyOfCA", ref fAProcess.nFilledQtyOfCA);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "avgPriceOfCA", ref fAProcess.dblAvgPriceOfCA);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderFinishedOfCA", out str);
                    fAProcess.bOrderFinishedOfCA = str == "true" ? true : false;

                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "orderQtyofCB", ref fAProcess.nOrderQtyofCB);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "filledQtyOfCB", ref fAProcess.nFilledQtyOfCB);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "avgPriceOfCB", ref fAProcess.dblAvgPriceOfCB);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderFinishedOfCB", out str);
                    fAProcess.bOrderFinishedOfCB = str == "true" ? true : false;

                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "orderQtyOfFuture", ref fAProcess.nOrderQtyOfFuture);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "filledQtyOfFuture", ref fAProcess.nFilledQtyOfFuture);
                    CATSAPI.CATSAPI_GetFloatField(this.bizManager.GetHandle(), "avgPriceOfFuture", ref fAProcess.dblAvgPriceOfFuture);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "orderFinishedOfFuture", out str);
                    fAProcess.bOrderFinishedOfFuture = str == "true" ? true : false;

                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "beginTime", ref fAProcess.nBeginTime);
                    CATSAPI.CATSAPI_GetIntField(this.bizManager.GetHandle(), "endTime", ref fAProcess.nEndTime);
                    CATSAPI.CATSAPI_GetCStrField(this.bizManager.GetHandle(), "errorMsg", out fAProcess.sErrorMsg);

                    fAProcesses.processes.Add(fAProcess);
                }

                // One update per outer row, carrying that algo's id and every process read for it
                // in this push.
                this.bizManager.GetCatsAlgoManager().UpdateWhenFAProcess(fAProcesses.sAlgoId,fAProcesses);
            }

        }


        /// <summary>
        /// First caller sends the request and later callers share it; for example, two calls give
        /// one request and a count of 2. The reply reaches pAnsCB with pAnsArg, either from the
        /// reply lambda or at once when already subscribed.
        /// </summary>
        public int SubFAProcess(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (this.m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {
                    // Prepares the request, then sets the account and the "aiid" parameter before
                    // the subscribe call sends it.
                    CATSAPI_Trade.CATSAPI_PreSub_FAProcess(this.bizManager.GetHandle());

                    this.bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "aiid", this.m_sAlgoId);
                    // A nonzero return means the request was not sent: the last error is read and
                    // thrown as CATSBizException, so the flag stays clear and IncSubCnt at the end
                    // is skipped.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_FAProcess(this.bizManager.GetHandle(), PubFAProcessCallback, IntPtr.Zero,
                        (IntPtr x) =>
                        {
                            String sErrorMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                            // The reply comes later; on an error code it takes back the count
                            // raised at the end of this method and clears the flag, so the next
                            // caller sends a fresh request.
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
                            retVal.sErrorMsg = sErrorMsg;
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }

                        }, (IntPtr)pAnsArg) != 0)
                    {
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubFAProcess failed({0})", sErrorMsg);
                        throw new CATSBizException() { ErrorCode = nRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }

                    // The flag is set right after sending, so a caller arriving before the reply
                    // takes the shortcut instead of sending a second request.
                    SubSuccess();
                }
                else
                {

                    // Already subscribed: the last error is reset to 0 and pAnsCB gets success
                    // right away, while the lock is still held.
                    CATSAPI.CATSAPI_SetLastError(this.bizManager.GetHandle(), 0, "");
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
                // Counts each call that didn't throw, whether or not it sent a request.
                IncSubCnt();

            }

            return 0;
        }

        /// <summary>
        /// Lowers the count first, then sends the unsubscribe only for the last holder; for example
        /// a count of 2 drops to 1 and gets an immediate success reply, while 1 drops to 0 and
        /// sends the request.
        /// </summary>
        public Int32 UnSubFAProcess(T_CatsBizNotify<Int32> pAnsCB, long pAnsArg)
        {
            lock (this.m_Mutex)
            {
                DecSubCnt();

                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == true && m_nSubCnt <= 0)
                {

                    CATSAPI_Trade.CATSAPI_PreUnSub_FAProcess(this.bizManager.GetHandle());
                    this.bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "aiid", this.m_sAlgoId);

                    // Cleared before sending, so a caller arriving while the reply is pending
                    // sends its own subscribe request instead of taking the shortcut.
                    SubCanceled();
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_FAProcess(this.bizManager.GetHandle(), (IntPtr x) =>
                    {
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        // On an error reply the subscription is still live, so the count and flag
                        // are put back; on success the flag is cleared again only if no new
                        // subscriber raised the count while the reply was pending.
                        if (nRetCode != 0)
                        {
                            IncSubCnt();
                            SubSuccess();
                        }
                        else if (m_nSubCnt <= 0)
                        {
                            SubCanceled();
                        }
                        retVal.nRetCode = nRetCode;
                        retVal.sErrorMsg = sErrorMsg;
                        try
                        {
                            pAnsCB(retVal);
                        }
                        catch (Exception e)
                        {
                            CATSBizManager.CATSBiz_logerror(e.ToString());
                        }
                    }, (IntPtr)pAnsArg) != 0)
                    {
                        // Not sent: the flag is set again because the subscription stays live, the
                        // count keeps its decrement, and the error is thrown.
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubFAProcess failed({0})", sErrorMsg);
                        SubSuccess();
                        throw new CATSBizException() { ErrorCode = nRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }
                }
                else
                {

                    // Other holders remain or nothing is subscribed: success is answered at once
                    // without any request.
                    CATSAPI.CATSAPI_SetLastError(this.bizManager.GetHandle(), 0, "");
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
            }

            return 0;
        }

        /// <summary>
        /// Sends an unsubscribe while the flag is set, regardless of the count, and leaves flag and
        /// count as they are so ReSubFAProcess can restore the same subscription. The reply lambda
        /// signals OneTopicCancelSubComplete on the manager whether or not the reply carries an
        /// error; a failed send is only logged.
        /// </summary>
        public Int32 UnSubFAProcessForReSub()
        {

            lock (this.m_Mutex)
            {
                if (m_bSubFlag == true)
                {


                    CATSAPI_Trade.CATSAPI_PreUnSub_FAProcess(this.bizManager.GetHandle());
                    this.bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "aiid", this.m_sAlgoId);
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_FAProcess(this.bizManager.GetHandle(), (IntPtr x) =>
                    {
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        this.bizManager.OneTopicCancelSubComplete();

                    }, IntPtr.Zero) != 0)
                    {
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubFAProcessForReSub {0} failed({1})", this.m_sAlgoId, sErrorMsg);
                    }
                }

            }

            return 0;
        }

        /// <summary>
        /// Sends the subscribe request whatever the flag says, with the same data callback, and
        /// only logs the outcome; flag and count are left unchanged, so existing subscribers stay
        /// counted. A failed send is logged, not thrown, and 0 is returned either way.
        /// </summary>
        public Int32 ReSubFAProcess()
        {
            lock (this.m_Mutex)
            {
                CATSAPI_Trade.CATSAPI_PreSub_FAProcess(this.bizManager.GetHandle());
                this.bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "aiid", this.m_sAlgoId);
                if (CATSAPI_Trade.CATSAPI_Subscribe_FAProcess(this.bizManager.GetHandle(), PubFAProcessCallback, IntPtr.Zero,
                        (IntPtr x) =>
                        {
                            String sErrorMsg;
                            if (CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg) != 0)
                            {
                                CATSBizManager.CATSBiz_logerror("ReSubFAProcess failed[{0}]", sErrorMsg);
                            }
                            else
                            {
                                CATSBizManager.CATSBiz_logerror("ReSubFAProcess success");
                            }
                        }, IntPtr.Zero) != 0)
                {
                    String sErrorMsg;
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("ReSubFAProcess failed({0})", sErrorMsg);
                }

            }

            return 0;
        }

        /// <summary>
        /// Merges under the lock; if the list holds two processes with one nId, the later one is
        /// kept. The return value is always 0.
        /// </summary>
        public int UpdateFAProcess(List<FAProcess> processes)
        {
            lock (this.m_Mutex)
            {
                foreach (var process in processes)
                {
                    this.m_FAProcess[process.nId] = process;
                }
            }
            return 0;
        }
    }
}
