/*
 * Keeps one account's regular trade-update subscription, reference-counted under m_Mutex, so only
 * the first SubTradeUpdate and the last UnSubTradeUpdates reach the native trade subscribe and
 * unsubscribe calls. Pushed trades reach PubTradeUpdateCallback, which groups them per account,
 * converts EQD and SWAP trade sides and hands each group to the account manager. Whether history
 * is pushed is taken from m_bNotPubHistory. ReSubTradeUpdates re-issues the native subscription
 * without changing the count or the flag, and only logs the outcome.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 成交订阅holder订上
    /// 理财/基金/贵金属/大宗商品(9091)
    /// </summary>
    class CCATSBizTradeUpdatesHolder : CCATSBizSubHolder
    {
        /// <summary>账户类型</summary>
        public string m_sAcctType;
        /// <summary>账号</summary>
        public string m_sAcct;
        /// <summary>否不推送历史成交记录</summary>
        public bool m_bNotPubHistory;
        /// <summary>
        /// Supplies the CATSAPI handle, the account setup, market data and the account manager.
        /// </summary>
        private CATSBizManager bizManager;
		
		/// <summary>
		/// constructor
		/// </summary>
        public CCATSBizTradeUpdatesHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager ;
        }

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="holder">holder</param>
		public CCATSBizTradeUpdatesHolder(CCATSBizTradeUpdatesHolder holder)
		{
			// Copies the subscription flag, the count, the account identity and the history option
			// from holder.
			m_bSubFlag = holder.m_bSubFlag;
			m_nSubCnt = holder.m_nSubCnt;
			m_sAcctType = holder.m_sAcctType;
			m_sAcct = holder.m_sAcct;
            m_bNotPubHistory = holder.m_bNotPubHistory;
		}
		
		/// <summary>
		/// SubTradeUpdate的内部notify回调
		/// </summary>
		/// <param name="pArg"></param>
		private void PubTradeUpdateCallback(IntPtr pArg)
		{
            // Each account record supplies the acctType/acct stamped on all of its trades.
            CATSAPI_Trade.CATSAPI_Fetch_TradeAcctInfoResult(bizManager.GetHandle());
			while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
			{
				string acctType = "";
				string acct = "";
				CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acctType", out acctType);
				CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "acct", out acct);
				
				// A new list for each account record; each one is passed to UpdateWhenTradeUpdate,
				// even when it is empty.
				List<TradeUpdate> tradeUpdates = new List<TradeUpdate>();
				
                CATSAPI_Trade.CATSAPI_Fetch_TradeResult(bizManager.GetHandle());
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
					// EQD sides are converted using the market-data commodity type, or an empty
					// string for an unknown symbol.
					if (CATSBizBase.IsEQDAcct(acctType))
                    {
                        Commodity commodity = bizManager.GetCatsMDManager().GetCommodity(tradeUpdate.symbol);
						tradeUpdate.tradeSide = CATSBizBase.EQDTradeSideConvertBack (tradeUpdate.tradeSide, commodity != null ? commodity.m_strCommodityType : string.Empty);
					}
					// Independent of the EQD check, so both conversions would apply if both tests
					// matched.
					if (CATSBizBase.IsSWAPAcct(acctType))
                    {
						tradeUpdate.tradeSide = CATSBizBase.SWAPTradeSideConvertBack (tradeUpdate.tradeSide);
					}
					tradeUpdates.Add(tradeUpdate);
				}

                bizManager.GetCatsAcctManager().UpdateWhenTradeUpdate(acctType, acct, tradeUpdates);
			}
		}

		/// <summary>
		/// subscribe for trade updates of a specific account
		/// </summary>
		/// <param name="pAnsCB">pAnsCB</param>
		/// <param name="pAnsArg">pAnsArg</param>
		public int SubTradeUpdate(T_CatsBizNotify<int> pAnsCB, System.Int64 pAnsArg)
		{
			// The flag and count check plus the native subscribe run under the mutex, so only one
			// caller can start the subscription.
			lock (m_Mutex)
			{
				CRetVal<int> ansRetVal = new CRetVal<int>();
				ansRetVal.nId = 0;
				ansRetVal.retVal = 0;
				ansRetVal.arg = pAnsArg;
				// An existing subscription is shared, and the caller is answered with success
				// right away.
				if (!m_bSubFlag)
				{
                    CATSAPI_Trade.CATSAPI_PreSub_Trade(bizManager.GetHandle());
                    bizManager.SetCatsAcct();	

                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                    // Sent as "true" or "false"; set m_bNotPubHistory before subscribing, because
                    // later changes only take effect on a new or renewed subscription.
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist",  m_bNotPubHistory.ToString().ToLower());
					
					// A nonzero return is a synchronous failure; otherwise the answer lambda
					// reports the asynchronous result to pAnsCB.
					if (CATSAPI_Trade.CATSAPI_Subscribe_Trade(bizManager.GetHandle(), new TS_Notify_t(PubTradeUpdateCallback), IntPtr.Zero,
						new TS_Notify_t((IntPtr pArg) =>
						{
							string sErrMsg = "";
                            int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
							// An asynchronous error removes this caller's reference and marks the
							// subscription cancelled.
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
						// The exception skips SubSuccess and IncSubCnt, so a failed call leaves
						// the count as it was.
						string sErrMsg = "";
                        int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
						CATSAPI.logerror("SubTradeUpdate {0} {1} failed({2})", m_sAcctType, m_sAcct, sErrMsg);
						throw new CATSBizException
						{
							ErrorCode = nErr,
							ErrorMsg = sErrMsg,
							Level = ExceptionLevel.Normal,
						};
					}

					// Marks the holder subscribed before the asynchronous answer, so later callers
					// share this subscription.
					SubSuccess();
				}
				else
				{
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
				// Each call that returns normally adds one reference.
				IncSubCnt();
			}
			return 0;
		}
		
		/// <summary>
		/// unsubscribe for trade updates of all accounts and orders
		/// </summary>
		/// <param name="pAnsCB"></param>
		/// <param name="pAnsArg"></param>
		public int UnSubTradeUpdates(T_CatsBizNotify<int> pAnsCB, System.Int64 pAnsArg)
        {
            lock (m_Mutex)
            {
                // The reference is released first; for example, a count of 2 becomes 1 and the
                // caller is only answered.
                DecSubCnt();
                CRetVal<int> ansRetVal = new CRetVal<int>();
                ansRetVal.nId = 0;
                ansRetVal.retVal = 0;
                ansRetVal.arg = pAnsArg;
                // The native unsubscribe runs only for an active subscription with no references
                // left.
                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_Trade.CATSAPI_PreUnSub_Trade(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);

                    // Marked cancelled before the call; every failure path below restores it with
                    // SubSuccess.
                    SubCanceled();
                    if (CATSAPI_Trade.CATSAPI_UnSubscribe_Trade(bizManager.GetHandle(),
                        new TS_Notify_t((IntPtr pArg) =>
                        {
                            string sErrMsg = "";
                            int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                            // An asynchronous failure puts the reference and the subscribed state
                            // back.
                            if (nErr != 0)
                            {
                                IncSubCnt();
                                SubSuccess();
                            }
                            else if (m_nSubCnt <= 0)
                            {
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
                        string sErrMsg = "";
                        int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
                        CATSAPI.logerror("UnSubTradeUpdates failed({0})", sErrMsg);
                        // Restores the subscribed state before the synchronous failure is thrown.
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
                    // Nothing was unsubscribed; the caller gets success after the last error is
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
		/// reconnect，而实际并不退订，用于sub_&_unsub多个账户的情形。
		/// bizmanager需要先配置addr，订阅完继续进行unsub（不退订，不回调用户），然后再进行该逻辑
		/// </summary>
		public void ReSubTradeUpdates()
        {
            lock (m_Mutex)
            {
                // Uses the same PreSub, account and parameter order as SubTradeUpdate, including
                // the stored history option.
                CATSAPI_Trade.CATSAPI_PreSub_Trade(bizManager.GetHandle());
                bizManager.SetCatsAcct();	

                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", m_sAcctType);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", m_sAcct);
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "notPubHist",  m_bNotPubHistory.ToString().ToLower());
                
                // Failures are only logged, whether synchronous or asynchronous; nothing is thrown
                // and no state changes.
                if (CATSAPI_Trade.CATSAPI_Subscribe_Trade(bizManager.GetHandle(), new TS_Notify_t(PubTradeUpdateCallback), IntPtr.Zero,
					new TS_Notify_t((IntPtr pArg) =>
				{
					string sErrMsg = "";
                    int nErr = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
					if (nErr != 0)
					{
						CATSBizManager.CATSBiz_logerror("ReSubTradeUpdates {0} {1} failed[{2}]", m_sAcctType, m_sAcct, sErrMsg);
						return;
					}
					
					CATSBizManager.CATSBiz_logerror("ReSubTradeUpdates {0} {1} success", m_sAcctType, m_sAcct);
				}), IntPtr.Zero) != 0)
				{
					string sErrMsg = "";
                    CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrMsg);
					CATSAPI.logerror("ReSubTradeUpdates {0} {1} failed({2})", m_sAcctType, m_sAcct, sErrMsg);
				}
			}
		}
	}
}
