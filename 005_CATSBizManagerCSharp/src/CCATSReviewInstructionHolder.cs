/*
 * Keeps one counted subscription to review instructions for the account type and account in
 * m_sAcctType and m_sAcct, with the base holder's flag and count guarded by m_Mutex.
 * SubReviewInstructions sends the request only while the flag is clear and otherwise answers
 * success at once; each call that doesn't throw raises the count. Pushed data reaches
 * PubReviewInstructionCallback, which reads every row into one list and hands it to the trade
 * manager. ReSubReviewInstructions repeats the request without checking or changing the flag or
 * count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Timers;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    internal class CCATSReviewInstructionHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Sent as the "acctType" parameter, and m_sAcct as "acct", on every subscribe; both stay
        /// null until a caller sets them.
        /// </summary>
        public String m_sAcctType = null;
        public String m_sAcct = null;
        private CATSBizManager bizManager = null;


        public CCATSReviewInstructionHolder(CATSBizManager bizManager):base()
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies only the subscription flag and count from another holder.
        /// </summary>
        public CCATSReviewInstructionHolder(CCATSReviewInstructionHolder holder) : base()
        {
            base.m_bSubFlag = holder.m_bSubFlag;
            base.m_nSubCnt = holder.m_nSubCnt;
        }

        /// <summary>
        /// Builds one ReviewInstruction per row; the keys "instId", "side" and "instructionType"
        /// fill instID, tradeSide and instType, and qty and price pass 0 and 0.0 as their defaults.
        /// </summary>
        private void PubReviewInstructionCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_ReviewInstructionResult_Insts(bizManager.GetHandle());

            List<ReviewInstruction> reviewInstructions = new List<ReviewInstruction>();
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_CSharp.FETCH_RET._FETCH_RET_ROW_)
            {
                ReviewInstruction reviewInstruction = new ReviewInstruction();
                reviewInstruction.catsAcct = CATSBizBase.GetRSString(bizManager, "catsAcct");
                reviewInstruction.acct = CATSBizBase.GetRSString(bizManager, "acct");
                reviewInstruction.acctType = CATSBizBase.GetRSString(bizManager, "acctType");

                reviewInstruction.instID = CATSBizBase.GetRSString(bizManager, "instId");
                reviewInstruction.symbol = CATSBizBase.GetRSString(bizManager, "symbol");
                reviewInstruction.qty = CATSBizBase.GetRSInt32(bizManager, "qty", 0);
                reviewInstruction.price = CATSBizBase.GetRSDouble(bizManager, "price", 0.0);
                reviewInstruction.tradeSide = CATSBizBase.GetRSString(bizManager, "side");

                reviewInstruction.instType = CATSBizBase.GetRSString(bizManager, "instructionType");
                reviewInstruction.status = CATSBizBase.GetRSString(bizManager, "status");


                reviewInstructions.Add(reviewInstruction);
            }
            // The whole batch is cached first, then the same list goes to the update event; both
            // calls happen even when no row was read.
            bizManager.GetCatsTrdManager().CacheReviewInstructions(reviewInstructions);

            bizManager.GetCatsTrdManager().UpdateWhenReviewInstructionUpdateEvent(reviewInstructions);
        }



        /// <summary>
        /// First caller sends the subscribe request and later callers share it, each raising the
        /// count; the reply goes to pAnsCB with pAnsArg.
        /// </summary>
        public int SubReviewInstructions(T_CatsBizNotify<Int32> pAnsCB, long pAnsArg)
        {
            lock (this.m_Mutex)
            {

                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag == false)
                {
                    CATSAPI_Trade.CATSAPI_PreSub_ReviewInstruction(this.bizManager.GetHandle());

                    // Sets the account, then the account type and account parameters, before the
                    // subscribe call sends them.
                    this.bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", this.m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", this.m_sAcct);
                    CATSBizManager.CATSBiz_loginfo("sub review instruction:" + this.m_sAcctType + "_" + this.m_sAcct);

                    if (CATSAPI_Trade.CATSAPI_Subscribe_ReviewInstruction(this.bizManager.GetHandle(), PubReviewInstructionCallback, IntPtr.Zero,
                        (IntPtr x) =>
                        {
                            String sErrorMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                            // On an error reply the count raised at the end of this method is
                            // taken back and the flag cleared, so the next caller sends a fresh
                            // request.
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
                                CATSBizManager.CATSBiz_logerror( e.ToString());
                            }
                        }, (IntPtr)pAnsArg) != 0)
                    {
                        // Not sent: the error is thrown as CATSBizException, so the flag stays
                        // clear and the count isn't raised.
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("sub review instruction error ({0})", sErrorMsg);
                        throw new CATSBizException() { ErrorCode = nRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }

                    // Set right after sending, so a caller arriving before the reply takes the
                    // shortcut instead of sending again.
                    SubSuccess();
                }
                else
                {

                    // Already subscribed: the last error is reset to 0 and success is answered
                    // right away.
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
        /// Reply and send failure are only logged, and 0 is returned either way.
        /// </summary>
        public Int32 ReSubReviewInstructions()
        {

            lock (this.m_Mutex)
            {

                // This step prepares the request through the ReviewInstruction call, matching the
                // subscribe call below.
                CATSAPI_Trade.CATSAPI_PreSub_ReviewInstruction(this.bizManager.GetHandle());
                this.bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", this.m_sAcctType);
                CATSAPI.CATSAPI_SetParam(this.bizManager.GetHandle(), "acct", this.m_sAcct);
                CATSBizManager.CATSBiz_loginfo("resub review instruction:" + this.m_sAcctType + "_" + this.m_sAcct);

                if (CATSAPI_Trade.CATSAPI_Subscribe_ReviewInstruction(this.bizManager.GetHandle(), PubReviewInstructionCallback, IntPtr.Zero,
                    (IntPtr x) =>
                    {
                        String sErrorMsg;
                        if (CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg) != 0)
                        {
                            CATSBizManager.CATSBiz_logerror("resub review instruction {0} {1}error。[{2}]", this.m_sAcctType, this.m_sAcct, sErrorMsg);
                        }
                        else
                        {
                            CATSBizManager.CATSBiz_logerror("resub review instruction {0} {1}success。", this.m_sAcctType, this.m_sAcct);
                        }

                    }, IntPtr.Zero) != 0)
                {
                    String sErrorMsg;
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("resub review instruction error ({0})", sErrorMsg);
                }
            }

            return 0;
        }


    }
}
