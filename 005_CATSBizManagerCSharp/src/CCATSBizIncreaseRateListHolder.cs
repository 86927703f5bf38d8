/*
 * Keeps one shared, reference-counted subscription to the increase-rate ranking feed on
 * bizManager's handle, with the base holder's m_bSubFlag, m_nSubCnt and m_Mutex as shared state.
 * The first SubIncreaseRateList call stages PreSub, the account and the cnt/minRatio parameters,
 * then subscribes. Later calls only raise the count and answer the caller at once.
 * UnSubIncreaseRateList lowers the count and sends a real unsubscribe only when the count reaches
 * zero. Each push runs PubIncreaseRateListCallback, which turns every result row into an
 * IncreaseRateItem and hands the list to the market-data manager. ReSubIncreaseRateList cancels
 * the live subscription and re-creates it with the stored parameters.
 */
using CATSAPI_CSharp;
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    //！ 短线精灵-涨幅榜 订阅接口
    class CCATSBizIncreaseRateListHolder : CCATSBizSubHolder
    {
        /// <summary>
        /// Row count sent as the cnt parameter. It is set only by the subscribe call that creates
        /// the server subscription, so values passed by later subscribers are ignored. While it
        /// stays 0, ReSubIncreaseRateList does nothing.
        /// </summary>
        int nCnt;
        /// <summary>
        /// Sent as minRatio. Like nCnt, it is fixed by the first real subscription and sent again
        /// on unsubscribe and resubscribe.
        /// </summary>
        double dblMinRatio;
        CATSBizManager bizManager;


        public CCATSBizIncreaseRateListHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }

        /// <summary>
        /// Copies only the subscription flag and count from holder; bizManager, nCnt and
        /// dblMinRatio keep their defaults.
        /// </summary>
        public CCATSBizIncreaseRateListHolder(CCATSBizIncreaseRateListHolder holder)
        {
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
        }

        //！ 订阅回调上文函数
        void PubIncreaseRateListCallback(IntPtr pArg)
        {
            // Runs on each push. The fetch loads the result onto the shared handle; a nonzero
            // return logs the failure and drops this push without notifying anyone.
            if (CATSAPI_MD.CATSAPI_Fetch_IncreaseRateListResult(bizManager.GetHandle()) != 0)
            {
                Console.WriteLine("CATSAPI_Fetch_IncreaseRateListResult failed");
                return;
            }

            List<IncreaseRateItem> items = new List<IncreaseRateItem>();
            // GetNext returns 0 while a row is current, and every field read below comes from that
            // row. The getters' return codes are not checked, so a field that isn't filled keeps
            // its initial 0.
            while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
            {
                IncreaseRateItem item = new IncreaseRateItem();
                string symbol;
                int date = 0;
                int time = 0;
                double lastPrice = 0;
                double bidPrice1 = 0;
                double askPrice1 = 0;
                double increaseRate = 0;
                int curVol = 0;
                Int64 volume = 0;
                CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "symbol", out symbol);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref date);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref time);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "lastPrice", ref lastPrice);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "bidPrice1", ref bidPrice1);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "askPrice1", ref askPrice1);
                CATSAPI.CATSAPI_GetFloatField(bizManager.GetHandle(), "increaseRate", ref increaseRate);
                CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "curVol", ref curVol);
                CATSAPI.CATSAPI_GetInt64Field(bizManager.GetHandle(), "volume", ref volume);

                item.sSymbol = symbol;
                item.nDate = date;
                item.nTime = time;
                item.dblLastPrice = lastPrice;
                item.dblBidPrice1 = bidPrice1;
                item.dblAskPrice1 = askPrice1;
                item.dblIncreaseRate = increaseRate;
                item.nCurVol = curVol;
                item.nVolume = volume;

                items.Add(item);
            }

            // Called even when no rows came back, so the manager can receive an empty list.
            bizManager.GetCatsMDManager().UpdateWhenIncreaseRateListEvent(items);
        }

        //！ \brief 订阅涨幅榜
        //！ \param dblMinRatio 最小涨跌幅
        //！ \param pAnsArg 上下文
        public int SubIncreaseRateList(double dblMinRatio, int nCnt, T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            // The lock keeps the flag and count check, the request and the count change together
            // against unsubscribe and resubscribe.
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                // The completion lambda below captures retVal and fills in its code and message
                // when the server answers.
                retVal.arg = pAnsArg;

                // Only the first subscriber reaches the server. For example, two calls in a row
                // leave m_nSubCnt at 2 with one live subscription.
                if (!m_bSubFlag)
                {
                    CATSAPI_MD.CATSAPI_PreSub_IncreaseRateList(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    this.nCnt = nCnt;
                    this.dblMinRatio = dblMinRatio;

                    // Parameters are staged on the handle after PreSub and SetCatsAcct and before
                    // Subscribe, the order every request in this class follows.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "cnt", nCnt.ToString());
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "minRatio", dblMinRatio.ToString());

                    if (CATSAPI_MD.CATSAPI_Subscribe_IncreaseRateList(
                        bizManager.GetHandle(), PubIncreaseRateListCallback, System.IntPtr.Zero,
                            x => {
                                string errMsg;
                                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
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
                                retVal.sErrorMsg = errMsg;
                                try {
                                    pAnsCB(retVal); 
                                }
                                catch (Exception e) {
                                    CATSBizManager.CATSBiz_logerror(e.ToString()); 
                                }
                            }, (IntPtr)pAnsArg) != 0)
                    {
                        // A nonzero return means the request was not sent. The error is thrown as
                        // CATSBizException, which leaves the lock before IncSubCnt, so the count
                        // does not rise.
                        String sError;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("SubIncreaseRateList failed({0})", sError);
                        CATSBizException be=new CATSBizException();
                        be.ErrorCode = nRetCode;
                        be.ErrorMsg = sError;
                        be.Level = ExceptionLevel.Normal;
                        throw be;
                    }
                    // Marked subscribed at once, before the server confirms; the completion lambda
                    // undoes this if the answer is an error.
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the handle's last error is reset to 0, and the callback
                    // runs synchronously on this thread with success.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e) { CATSBizManager.CATSBiz_logerror(e.ToString()); }
                }
                // Each call that gets this far adds one, whether it created the subscription or
                // joined it.
                IncSubCnt();
            }
            return 0;
        }

        //！ 反订阅涨幅榜
        //！ \param pAnsArg 上下文
        public int UnSubIncreaseRateList(T_CatsBizNotify<int> pAnsCB, Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                // The count is lowered before the check. With a count of 2, the first call leaves
                // 1 and only answers the caller; the second leaves 0 and sends the unsubscribe.
                DecSubCnt();

                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_MD.CATSAPI_PreUnSub_IncreaseRateList(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "cnt", nCnt.ToString());
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "minRatio", dblMinRatio.ToString());

                    // The flag is cleared before the request goes out. If the request can't be
                    // sent, the SubSuccess call below restores the flag before throwing.
                    SubCanceled();
                    if (CATSAPI_MD.CATSAPI_UnSubscribe_IncreaseRateList(bizManager.GetHandle(),
                        x => {
                            string errMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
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
                            retVal.sErrorMsg = errMsg;
                            try { pAnsCB(retVal); } catch (Exception e) { CATSBizManager.CATSBiz_logerror(e.ToString()); }
                        }, (IntPtr)pAnsArg) != 0)
                    {
                        String sError;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("UnSubIncreaseRateList failed({0})", sError);
                        CATSBizException be = new CATSBizException();
                        be.ErrorCode = nRetCode;
                        be.ErrorMsg = sError;
                        be.Level = ExceptionLevel.Normal;
                        SubSuccess();
                        throw be;
                    }
                }
                else
                {
                    // Not subscribed, or other subscribers remain: no request is sent, and the
                    // caller is answered at once with success.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try { pAnsCB(retVal); } catch (Exception e) { CATSBizManager.CATSBiz_logerror(e.ToString()); }
                }
            }
            return 0;
        }

        /// <summary>
        /// Unsubscribes without changing the count or the flag. Its completion only calls
        /// bizManager.OneTopicCancelSubComplete, and no caller callback is involved.
        /// </summary>
        private int UnSubIncreaseRateListForResub()
        {
            lock (m_Mutex)
            {
                if (m_bSubFlag)
                {
                    CATSAPI_MD.CATSAPI_PreUnSub_IncreaseRateList(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "cnt", nCnt.ToString());
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "minRatio", dblMinRatio.ToString());
                    // A send failure is only logged; no exception is thrown and 0 is returned.
                    if (CATSAPI_MD.CATSAPI_UnSubscribe_IncreaseRateList(bizManager.GetHandle(),
                        x => {
                            bizManager.OneTopicCancelSubComplete();
                        },
                        System.IntPtr.Zero) != 0)
                    {
                        String sError;
                        CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("UnSubIncreaseRateListForResub failed({0})", sError);
                    }
                }
            }
            return 0;
        }
        public int ReSubIncreaseRateList()
        {
            lock (m_Mutex)
            {
                // Skipped unless a subscription is live and nCnt came from a real subscribe call.
                if (m_bSubFlag && nCnt > 0)
                {
                    // C# lock is reentrant, so the nested lock in UnSubIncreaseRateListForResub
                    // does not block this thread. The wait that follows is paired with the
                    // OneTopicCancelSubComplete call in that method's completion, and only after
                    // it comes the new subscribe.
                    UnSubIncreaseRateListForResub();
                    bizManager.WaitForOneTopicCancelSubComplete();
                    CATSAPI_MD.CATSAPI_PreSub_IncreaseRateList(bizManager.GetHandle());

                    bizManager.SetCatsAcct();
                    // The stored cnt and minRatio are sent again on resubscribe.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "cnt", nCnt.ToString());
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "minRatio", dblMinRatio.ToString());

                    if (CATSAPI_MD.CATSAPI_Subscribe_IncreaseRateList(
                        bizManager.GetHandle(), PubIncreaseRateListCallback, System.IntPtr.Zero,
                            x => {
                                string errMsg;
                                int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out errMsg);
                                if (nRetCode != 0)
                                {
                                    CATSBizManager.CATSBiz_logerror("ReSubIncreaseRateList failed[{0}]", errMsg);
                                }
                                else
                                {
                                    CATSBizManager.CATSBiz_logerror("ReSubIncreaseRateList success");
                                }
                            }, System.IntPtr.Zero) != 0)
                    {
                        // A send failure is logged, and 0 is still returned.
                        String sError;
                        CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sError);
                        CATSAPI.logerror("ReSubIncreaseRateList failed({0})", sError);
                    }
                }
            }
            return 0;
        }
    }

};//namespace CATSBizManager_CSharp
