/*
 * Subscribes once to risk control events and passes each pushed event to the trade manager.
 * SubRiskControlEvent sends the request only while the base holder's flag is clear, sets the flag
 * right after a successful send and raises the count on each call that doesn't throw; with no
 * reply callback, the send result alone decides success. PubRiskControlEventCallback reads only
 * the first row of each push, fills a RiskControlEvent from it with FillResponse and hands it on.
 */
using System;

using CATSAPI_CSharp;


namespace CATSBizManager_CSharp
{
    internal class CCATSRiskControlEventHolder : CCATSBizSubHolder
    {

        private CATSBizManager bizManager = null;


        public CCATSRiskControlEventHolder(CATSBizManager bizManager):base()
        {
            this.bizManager = bizManager;
        }




        private void PubRiskControlEventCallback(IntPtr pArg)
        {
            CATSAPI_Trade.CATSAPI_Fetch_RiskControlEventResult(bizManager.GetHandle());

            if (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == (int)CATSAPI_CSharp.FETCH_RET._FETCH_RET_ROW_)
            {
                RiskControlEvent riskControlEvent = new RiskControlEvent();
                CATSBizBase.FillResponse(bizManager, riskControlEvent);

                bizManager.GetCatsTrdManager().UpdateWhenRiskControlEventUpdateEvent(riskControlEvent);
            }
        }

        public int SubRiskControlEvent()
        {
            lock (this.m_Mutex)
            {


                if (m_bSubFlag == false)
                {

                    CATSAPI_Trade.CATSAPI_PreSub_RiskControlEvent(this.bizManager.GetHandle());

                    CATSBizManager.CATSBiz_loginfo("sub risk control event");

                    // A nonzero return throws CATSBizException, leaving the flag clear and
                    // skipping IncSubCnt.
                    if (CATSAPI_Trade.CATSAPI_Subscribe_RiskControlEvent(this.bizManager.GetHandle(), PubRiskControlEventCallback, IntPtr.Zero) != 0)
                    {
                        String sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(this.bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("sub risk control event error ({0})", sErrorMsg);
                        throw new CATSBizException() { ErrorCode = nRetCode, ErrorMsg = sErrorMsg, Level = ExceptionLevel.Normal };
                    }

                    SubSuccess();
                }

                IncSubCnt();
            }

            return 0;
        }


    }
}
