/*
 * These classes manage push subscriptions over the native CATS API, one kind each: the order queue
 * and stock match details for a symbol, and run logs for an algo instance. Sub and UnSub methods
 * lock m_Mutex and use m_bSubFlag and m_nSubCnt so that repeated requests are answered locally and
 * only the first subscribe or last unsubscribe reaches the native layer. The native layer answers
 * each request through a lambda that updates that state and reports to pAnsCB. Publish callbacks
 * drain the pushed records, convert them and pass them to the market-data or algo manager. ReSub
 * methods reissue a subscription from the cached parameters and only log the outcome.
 */
using System;
using System.Runtime.InteropServices;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
	/// <summary>
	/// private class
	/// </summary>
	class CCATSBizOrderQueueHolder : CCATSBizSubHolder
	{
		/// <summary>
		/// Source of the native handle used by every call in this class, and of the market-data
		/// manager that receives converted records.
		/// </summary>
		private CATSBizManager bizManager;

		//subinfo cache to resubscribe after cancel
		public string m_sSymbol;


		public CCATSBizOrderQueueHolder(CATSBizManager bizManager)
		{
			this.bizManager = bizManager;
		}

		/// <summary>
		/// Copies only the cached symbol and the subscription flag and count, not bizManager.
		/// </summary>
		public CCATSBizOrderQueueHolder(CCATSBizOrderQueueHolder holder)
		{
			m_sSymbol = holder.m_sSymbol;
			m_bSubFlag = holder.m_bSubFlag;
			m_nSubCnt = holder.m_nSubCnt;
		}


		/// <summary>
		/// Runs when the native side pushes order-queue data. It fetches the result set, then loops
		/// while CATSAPI_GetNext returns 0, and each iteration reads one record from the handle's
		/// buffer.
		/// </summary>
		void PubOrderQueueCallback(IntPtr pArg)
		{
			CATSAPI_MD.CATSAPI_Fetch_PubOrderQueueResult(bizManager.GetHandle());
			//循环调用CATSAPI_GetNext 
			for(;CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0;)
			{
				int nLen = 0;
				//获取推送数据缓冲区
				int nStructSize = Marshal.SizeOf(typeof(STRealMarketData_OrderQueue_Internal));
				IntPtr pData = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nLen);
				// A buffer shorter than the internal struct is skipped without conversion, and the
				// loop moves on to the next record.
				if(nLen < nStructSize) continue;

				// The public struct is filled field by field from the marshalled internal struct
				// in pData.
				STRealMarketData_OrderQueue nMarketData = new STRealMarketData_OrderQueue();

				nMarketData.abItems = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).abItems;

				nMarketData.date = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).date;

				nMarketData.orderCnt = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).orderCnt;

				// abItems serves as the element count for abVolume. For example, abItems = 3
				// copies entries 0, 1 and 2, each cast to uint.
				for (int i = 0; i < nMarketData.abItems; i++)
				{
					nMarketData.abVolume.Add((uint)(((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).abVolume[i]));
				}

				nMarketData.price = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).price;

				nMarketData.side = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).side;

				nMarketData.symbol = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).symbol;

				nMarketData.time = ((STRealMarketData_OrderQueue_Internal)Marshal.PtrToStructure(pData, typeof(STRealMarketData_OrderQueue_Internal))).time;

				// Each converted record is handed to the market-data manager inside the loop, one
				// call per record.
				bizManager.GetCatsMDManager().UpdateWhenOrderQueue(nMarketData);

			}
			//在子线程中处理须尽快返回, 耗时任务交由其它线程
		}


		/// <summary>
		/// Called with m_Mutex held for its whole body. When m_bSubFlag is false it sends a native
		/// subscribe for m_sSymbol. Otherwise it answers pAnsCB at once with code 0. In both
		/// non-throwing cases IncSubCnt runs afterwards, and the method returns 0.
		/// </summary>
		public int SubOrderQueue(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
		{
			lock (m_Mutex)
			{
				CRetVal<int> retVal = new CRetVal<int>();
				retVal.nId = 0;
				retVal.retVal = 0;
				retVal.arg = pAnsArg;

				if(!m_bSubFlag)  //NOSUB or SUBCANCEL
				{
					// The Pre call, the account and the symbol parameter are all set on the same
					// handle before CATSAPI_Subscribe_OrderQueue, so this order must be kept and
					// must stay under the lock.
					CATSAPI_MD.CATSAPI_PreSub_OrderQueue(bizManager.GetHandle());
					bizManager.SetCatsAcct();
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);

					// Answer lambda run by the native layer later. A nonzero last-error code means
					// the subscribe failed.
					if (CATSAPI_MD.CATSAPI_Subscribe_OrderQueue(bizManager.GetHandle(),
						PubOrderQueueCallback,
						IntPtr.Zero,
						(IntPtr x) => {
									string strErrorMsg;
									int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									if (nRetCode != 0)
									{
										// Undoes the IncSubCnt that ran after the synchronous call
										// returned, so a failed subscribe does not keep the count
										// raised.
										DecSubCnt(); //dec if sub fail
										SubCanceled();
									}
									else
									{
										SubSuccess();
									}

									retVal.nRetCode = nRetCode;
									retVal.sErrorMsg = strErrorMsg;
									try
									{
										// Exceptions from the caller's callback are logged here
										// and go no further, so they never reach the native
										// callback path.
										pAnsCB(retVal);
									}
									catch (Exception ex)
									{
										CATSBizManager.CATSBiz_logerror("{0}", ex);
									}
								},
						(IntPtr)pAnsArg) != 0)
					{
						// A nonzero return from the synchronous call throws CATSBizException
						// carrying the native code and message. IncSubCnt below is then skipped,
						// and the lock is released as the exception leaves.
						string strErrorMsg;
						int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("SubOrderQueue {0} failed({1})", m_sSymbol, strErrorMsg);

						CATSBizException e = new CATSBizException();
						e.ErrorCode = nRetCode;
						e.ErrorMsg = strErrorMsg;
						e.Level = ExceptionLevel.Normal;
						throw e;
					}

					//sub success
					SubSuccess();					
				}
				else
				{										
					// Already subscribed: the handle's last error is reset to 0, and pAnsCB is
					// called synchronously on this thread with a success result.
					CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
					retVal.nRetCode = 0;
					retVal.sErrorMsg = "";

					try
					{
						pAnsCB(retVal);
					}
					catch (Exception ex)
					{
						CATSBizManager.CATSBiz_logerror("{0}", ex);
					}
				}

				// Counted for every subscribe that did not throw, whether it went to the native
				// layer or was answered locally.
				IncSubCnt();

				return 0;
			}
		}


		/// <summary>
		/// Inverse of SubOrderQueue, also run under m_Mutex. It always decrements first, and only
		/// sends a native unsubscribe when this call leaves no remaining subscribers.
		/// </summary>
		public int UnSubOrderQueue(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
		{
			lock (m_Mutex)
			{
				// Done before the check, so the condition below sees the count remaining after
				// this caller leaves.
				DecSubCnt();

				CRetVal<int> retVal = new CRetVal<int>();
				retVal.nId = 0;
				retVal.retVal = 0;
				retVal.arg = pAnsArg;

				// Only the call that brings m_nSubCnt to zero or below while subscribed goes
				// native. Earlier calls, or calls made while not subscribed, fall to the else
				// branch and answer with code 0.
				if (m_bSubFlag && m_nSubCnt <= 0)
				{
					CATSAPI_MD.CATSAPI_PreUnSub_OrderQueue(bizManager.GetHandle());
					bizManager.SetCatsAcct();
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);

					// On unsubscribe, the answer lambda only logs a failure and forwards the
					// result. Subscription state is changed synchronously after the call instead.
					if (CATSAPI_MD.CATSAPI_UnSubscribe_OrderQueue(bizManager.GetHandle(),
						(IntPtr x) => {
									string strErrorMsg;
									int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									if (nRetCode != 0)
									{
										CATSAPI.logerror("UnSubOrderQueue {0} failed({1})", m_sSymbol, strErrorMsg);
									}

									retVal.nRetCode = nRetCode;
									retVal.sErrorMsg = strErrorMsg;
									try
									{
										pAnsCB(retVal);
									}
									catch (Exception ex)
									{
										CATSBizManager.CATSBiz_logerror("{0}", ex);
									}
								},
						(IntPtr)pAnsArg) != 0)
					{
						string strErrorMsg;
						int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("UnSubOrderQueue {0} failed({1})", m_sSymbol, strErrorMsg);

						CATSBizException e = new CATSBizException();
						e.ErrorCode = nRetCode;
						e.ErrorMsg = strErrorMsg;
						e.Level = ExceptionLevel.Normal;
						throw e;
					}
						
					//canceled
					SubCanceled();			
				}
				else
				{
					// Same local success answer as in SubOrderQueue, delivered synchronously.
					CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
					retVal.nRetCode = 0;
					retVal.sErrorMsg = "";

					try
					{
						pAnsCB(retVal);
					}
					catch (Exception ex)
					{
						CATSBizManager.CATSBiz_logerror("{0}", ex);
					}
				}

				return 0;
			}
		}


		/// <summary>
		/// Reissues the order-queue subscription for m_sSymbol without checking or changing
		/// m_bSubFlag or m_nSubCnt. No pAnsCB is involved, and both outcomes are only logged.
		/// </summary>
		public int ReSubOrderQueue()
		{
			lock (m_Mutex)
			{
				CATSAPI_MD.CATSAPI_PreSub_OrderQueue(bizManager.GetHandle());
				bizManager.SetCatsAcct();
				CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);

				if (CATSAPI_MD.CATSAPI_Subscribe_OrderQueue(bizManager.GetHandle(),
					PubOrderQueueCallback,
					IntPtr.Zero,
					(IntPtr x) => {
								string strErrorMsg;
								if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg) != 0)
								{
									CATSBizManager.CATSBiz_logerror("ReSubOrderQueue failed[{0}]", strErrorMsg);
								}
								else
								{
									CATSBizManager.CATSBiz_logerror("ReSubOrderQueue success");
								}
							},
					IntPtr.Zero) != 0)
				{
					// A synchronous failure is logged and nothing is thrown, so the method returns
					// 0 in every case.
					string strErrorMsg;
					CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
					CATSAPI.logerror("ReSubOrderQueue failed({0})", strErrorMsg);
				}
			}

			return 0;
		}

	}



	/// <summary>
	/// private class
	/// </summary>
	class CCATSBizStockMatchDetailHolder : CCATSBizSubHolder
	{
		/// <summary>
		/// Supplies the native handle for the match-detail calls and the market-data manager that
		/// receives converted records.
		/// </summary>
		private CATSBizManager bizManager;

		//subinfo cache to resubscribe after cancel
		public string m_sSymbol;


		public CCATSBizStockMatchDetailHolder(CATSBizManager bizManager)
		{
			this.bizManager = bizManager;
		}

		/// <summary>
		/// Copies only the cached symbol and the subscription flag and count, not bizManager.
		/// </summary>
		public CCATSBizStockMatchDetailHolder(CCATSBizStockMatchDetailHolder holder)
		{
			m_sSymbol = holder.m_sSymbol;
			m_bSubFlag = holder.m_bSubFlag;
			m_nSubCnt = holder.m_nSubCnt;
		}


		/// <summary>
		/// Drains pushed match-detail records with CATSAPI_GetNext. Each record is marshalled once
		/// into md and then copied into a CATSBizMatchDetail.
		/// </summary>
		void PubStockMatchDetailCallback(IntPtr pArg)
		{
			CATSAPI_MD.CATSAPI_Fetch_PubStockMatchDetailResult(bizManager.GetHandle());
			//循环调用CATSAPI_GetNext 
			for(;CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0;)
			{
				CATSBizMatchDetail matchDetail = new CATSBizMatchDetail();

				int nLen = 0;
				//获取推送数据缓冲区
				int nStructSize = Marshal.SizeOf(typeof(STRealMarketData_MatchDetail_Internal));
				IntPtr pData = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nLen);
				// Records whose buffer is shorter than the internal struct are skipped.
				if(nLen < nStructSize) continue;

				STRealMarketData_MatchDetail_Internal md = (STRealMarketData_MatchDetail_Internal)
										Marshal.PtrToStructure(pData, typeof(STRealMarketData_MatchDetail_Internal));
				matchDetail.m_strSymbol = md.symbol;
				// The native volume is narrowed to int by this cast.
				matchDetail.m_nVolume = (int)md.volume;
				matchDetail.m_nTime = md.time;
				matchDetail.m_nProp = md.prop;
				matchDetail.m_nIncrePosition = md.increPosition;
				matchDetail.m_nDate = md.date;

				// The price arrives scaled. For example, with price 123450 and a multi of 10000
				// the result is 12.345. A multi of 0 yields price 0 instead of dividing by zero.
				long multi = CATSBizBase.GetRelativeMulti(md.multiplier);
				matchDetail.m_dblPrice = multi != 0 ? (double)md.price / multi : 0;
				bizManager.GetCatsMDManager().UpdateWhenMatchDetail(matchDetail);
			}
			//在子线程中处理须尽快返回, 耗时任务交由其它线程
		}



		/// <summary>
		/// Same gating as SubOrderQueue: a native subscribe is sent only when m_bSubFlag is false,
		/// the answer is local otherwise, and IncSubCnt runs when no exception is thrown.
		/// </summary>
		public int SubStockMatchDetail(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
		{
			lock (m_Mutex)
			{
				CRetVal<int> retVal = new CRetVal<int>();
				retVal.nId = 0;
				retVal.retVal = 0;
				retVal.arg = pAnsArg;

				if(!m_bSubFlag)  //NOSUB or SUBCANCEL
				{
					CATSAPI_MD.CATSAPI_PreSub_StockMatchDetail(bizManager.GetHandle());
					bizManager.SetCatsAcct();
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);

					if (CATSAPI_MD.CATSAPI_Subscribe_StockMatchDetail(bizManager.GetHandle(),
						PubStockMatchDetailCallback,
						IntPtr.Zero,
						(IntPtr x) => {
									string strErrorMsg;
									int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									if (nRetCode != 0)
									{
										// Rolls back the count taken by IncSubCnt at the end of
										// this method when the native subscribe later reports
										// failure.
										DecSubCnt(); //dec if sub fail
										SubCanceled();
									}
									else
									{
										SubSuccess();
									}

									retVal.nRetCode = nRetCode;
									retVal.sErrorMsg = strErrorMsg;
									try
									{
										pAnsCB(retVal);
									}
									catch (Exception ex)
									{
										CATSBizManager.CATSBiz_logerror("{0}", ex);
									}
								},
						(IntPtr)pAnsArg) != 0)
					{
						string strErrorMsg;
						int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("SubStockMatchDetail {0} failed({1})", m_sSymbol, strErrorMsg);

						CATSBizException e = new CATSBizException();
						e.ErrorCode = nRetCode;
						e.ErrorMsg = strErrorMsg;
						e.Level = ExceptionLevel.Normal;
						throw e;
					}
			
					//sub success
					SubSuccess();					
				}
				else
				{										
					CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
					retVal.nRetCode = 0;
					retVal.sErrorMsg = "";

					try
					{
						pAnsCB(retVal);
					}
					catch (Exception ex)
					{
						CATSBizManager.CATSBiz_logerror("{0}", ex);
					}
				}

				// Reached by both branches. It is skipped only when the synchronous subscribe
				// throws.
				IncSubCnt();

				return 0;
			}
		}


		/// <summary>
		/// Decrements first, then sends a native unsubscribe only if subscribed with no remaining
		/// count. SubCanceled is applied after the synchronous call succeeds, not in the answer
		/// lambda.
		/// </summary>
		public int UnSubStockMatchDetail(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
		{
			lock (m_Mutex)
			{
				DecSubCnt();

				CRetVal<int> retVal = new CRetVal<int>();
				retVal.nId = 0;
				retVal.retVal = 0;
				retVal.arg = pAnsArg;

				// Any caller that does not reach this condition gets an immediate local success
				// through pAnsCB.
				if (m_bSubFlag && m_nSubCnt <= 0)
				{
					CATSAPI_MD.CATSAPI_PreUnSub_StockMatchDetail(bizManager.GetHandle());
					bizManager.SetCatsAcct();
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);

					if (CATSAPI_MD.CATSAPI_UnSubscribe_StockMatchDetail(bizManager.GetHandle(),
						(IntPtr x) => {
									string strErrorMsg;
									int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									if (nRetCode != 0)
									{
										CATSAPI.logerror("UnSubStockMatchDetail {0} failed({1})", m_sSymbol, strErrorMsg);
									}

									retVal.nRetCode = nRetCode;
									retVal.sErrorMsg = strErrorMsg;
									try
									{
										pAnsCB(retVal);
									}
									catch (Exception ex)
									{
										CATSBizManager.CATSBiz_logerror("{0}", ex);
									}
								},
						(IntPtr)pAnsArg) != 0)
					{
						string strErrorMsg;
						int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("UnSubStockMatchDetail {0} failed({1})", m_sSymbol, strErrorMsg);

						CATSBizException e = new CATSBizException();
						e.ErrorCode = nRetCode;
						e.ErrorMsg = strErrorMsg;
						e.Level = ExceptionLevel.Normal;
						throw e;
					}
						
					//canceled
					SubCanceled();			
				}
				else
				{
					CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
					retVal.nRetCode = 0;
					retVal.sErrorMsg = "";

					try
					{
						pAnsCB(retVal);
					}
					catch (Exception ex)
					{
						CATSBizManager.CATSBiz_logerror("{0}", ex);
					}
				}
					
				return 0;
			}
		}


		/// <summary>
		/// Reissues the match-detail subscription for m_sSymbol with no state changes and no caller
		/// callback. Success and failure are only logged.
		/// </summary>
		public int ReSubStockMatch()
		{
			lock (m_Mutex)
			{
				CATSAPI_MD.CATSAPI_PreSub_StockMatchDetail(bizManager.GetHandle());
				bizManager.SetCatsAcct();
				CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);

				if (CATSAPI_MD.CATSAPI_Subscribe_StockMatchDetail(bizManager.GetHandle(),
					PubStockMatchDetailCallback,
					IntPtr.Zero,
					(IntPtr x) => {
								string strErrorMsg;
								if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg) != 0)
								{
									CATSBizManager.CATSBiz_logerror("ReSubStockMatch failed[{0}]", strErrorMsg);
								}
								else
								{
									CATSBizManager.CATSBiz_logerror("ReSubStockMatch success");
								}
							},
					IntPtr.Zero) != 0)
				{
					string strErrorMsg;
					CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
					CATSAPI.logerror("ReSubStockMatch failed({0})", strErrorMsg);
				}
			}

			return 0;
		}

	}

	/// <summary>
	/// private class
	/// </summary>
	class CCATSBizAlgoInstanceRunLogHolder : CCATSBizSubHolder
	{
		/// <summary>
		/// Supplies the native handle for the run-log calls and the algo manager that receives
		/// pushed logs.
		/// </summary>
		private CATSBizManager bizManager;
		/// <summary>
		/// The algo id and instance id are sent as subscription parameters, and each ReSub uses
		/// them again.
		/// </summary>
		public String m_sAlgoId;
		public String m_sAlgoInstId;
		/// <summary>
		/// Accumulated run logs. Nothing in this class clears them, so every update adds to the
		/// list.
		/// </summary>
		private AlgoInstanceRunLog logCache = new AlgoInstanceRunLog();
		public CCATSBizAlgoInstanceRunLogHolder(CATSBizManager bizManager)
		{
			this.bizManager = bizManager;
		}

		public CCATSBizAlgoInstanceRunLogHolder(CCATSBizAlgoInstanceRunLogHolder holder)
		{
			m_bSubFlag = holder.m_bSubFlag;
			m_nSubCnt = holder.m_nSubCnt;
			m_sAlgoId = holder.m_sAlgoId;
			m_sAlgoInstId =  holder.m_sAlgoInstId;
		}

		/// <summary>
		/// Appends to the cache, not replaces. algoId and the instance id are overwritten by the
		/// latest record. This runs under m_Mutex, the same lock GetAlgoInstanceRunLog reads
		/// under.
		/// </summary>
		public int UpdateAlgoInstanceRunLog(AlgoInstanceRunLog algoRunLog)
		{
			lock (m_Mutex)
			{
				logCache.algoId = algoRunLog.algoId;
				m_sAlgoInstId = algoRunLog.algoInstanceId;
				// Records are added in the order they appear in algoRunLog.logs, after any already
				// cached.
				foreach(RunLog temp in algoRunLog.logs)
				{
					logCache.logs.Add(temp);
				}
			}

			return 0;
		}




		/// <summary>
		/// Pushed run-log data is nested. The outer GetNext loop walks instance records and reads
		/// their algoId and algoInstanceId. Each record's log entries are then fetched and read
		/// with their own loop.
		/// </summary>
		void PubAlgoRunLogCallback(IntPtr pArg)
		{
			CATSAPI_Algo.CATSAPI_Fetch_AlgoRunLogResult(bizManager.GetHandle());
			//循环调用CATSAPI_GetNext 
			for(;CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0;)
			{
				AlgoInstanceRunLog newAlgoRunLog = new AlgoInstanceRunLog();

				CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoId", out newAlgoRunLog.algoId);
				CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "algoInstanceId", out newAlgoRunLog.algoInstanceId);
				// Switches the handle to this record's nested log entries. The inner loop below
				// then drains them with the same GetNext cursor.
				CATSAPI_Algo.CATSAPI_Fetch_AlgoRunLogResult_Logs(bizManager.GetHandle());

				for(;CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0;)
				{
					RunLog tempRunLog = new RunLog();
					CATSAPI.CATSAPI_GetCStrField(bizManager.GetHandle(), "msg", out tempRunLog.message);
					// Level, date and time are read as integers by reference, so any field the
					// native side does not fill keeps the RunLog default.
					CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "level", ref tempRunLog.level);
					CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "date", ref tempRunLog.date);
					CATSAPI.CATSAPI_GetIntField(bizManager.GetHandle(), "time", ref tempRunLog.time);
					newAlgoRunLog.logs.Add(tempRunLog);
				}

				// Each assembled instance log goes to the algo manager, not directly into
				// logCache.
				bizManager.GetCatsAlgoManager().UpdateWhenAlgoRunLog(newAlgoRunLog);
			}
			//在子线程中处理须尽快返回, 耗时任务交由其它线程
		}


		/// <summary>
		/// Same subscribe pattern as the symbol holders, but keyed by both m_sAlgoId and
		/// m_sAlgoInstId. On synchronous failure it throws CATSBizException, and on an asynchronous
		/// failure the count is rolled back.
		/// </summary>
		public int SubAlgoInstanceRunLog(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
		{
			lock (m_Mutex)
			{
				CRetVal<int> retVal = new CRetVal<int>();
				retVal.nId = 0;
				retVal.retVal = 0;
				retVal.arg = pAnsArg;

				if(!m_bSubFlag)  //NOSUB or SUBCANCEL
				{
					CATSAPI_Algo.CATSAPI_PreSub_AlgoRunLog(bizManager.GetHandle());
					bizManager.SetCatsAcct();
					// Both ids must be set on the handle after the Pre call and before the
					// subscribe call.
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);

					if (CATSAPI_Algo.CATSAPI_Subscribe_AlgoRunLog(bizManager.GetHandle(),
						PubAlgoRunLogCallback,
						IntPtr.Zero,
						(IntPtr x) => {
									string strErrorMsg;
									int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									if (nRetCode != 0)
									{
										DecSubCnt(); //dec if sub fail
										SubCanceled();
									}
									else
									{
										SubSuccess();
									}

									retVal.nRetCode = nRetCode;
									retVal.sErrorMsg = strErrorMsg;
									try
									{
										pAnsCB(retVal);
									}
									catch (Exception ex)
									{
										CATSBizManager.CATSBiz_logerror("{0}", ex);
									}
								},
						(IntPtr)pAnsArg) != 0)
					{
						string strErrorMsg;
						int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("SubAlgoInstanceRunLog failed({0})", strErrorMsg);

						CATSBizException e = new CATSBizException();
						e.ErrorCode = nRetCode;
						e.ErrorMsg = strErrorMsg;
						e.Level = ExceptionLevel.Normal;
						throw e;
					}

					//sub success
					SubSuccess();					
				}
				else
				{										
					CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
					retVal.nRetCode = 0;
					retVal.sErrorMsg = "";

					try
					{
						pAnsCB(retVal);
					}
					catch (Exception ex)
					{
						CATSBizManager.CATSBiz_logerror("{0}", ex);
					}
				}

				IncSubCnt();

				return 0;
			}
		}


		/// <summary>
		/// Unlike the other unsubscribes, this one marks the subscription canceled before the
		/// native call and restores it if the cancel fails. Callers in the meantime see m_bSubFlag
		/// as not subscribed.
		/// </summary>
		public int UnSubAlgoInstanceRunLog(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
		{
			lock (m_Mutex)
			{
				DecSubCnt();

				CRetVal<int> retVal = new CRetVal<int>();
				retVal.nId = 0;
				retVal.retVal = 0;
				retVal.arg = pAnsArg;

				if (m_bSubFlag && m_nSubCnt <= 0)
				{
					CATSAPI_Algo.CATSAPI_PreUnSub_AlgoRunLog(bizManager.GetHandle());

					bizManager.SetCatsAcct();
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);

					// Applied before the native call, so the rollbacks in the lambda and in the
					// throw path below undo it.
					SubCanceled();
					if (CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoRunLog(bizManager.GetHandle(),
						(IntPtr x) => {
									string strErrorMsg;
									int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									if (nRetCode != 0)
									{
										// A failed cancel restores both the count and the
										// subscribed state, leaving the subscription as it was
										// before this call's decrement.
										IncSubCnt(); //restore counter since cancel failed
										SubSuccess();
									}
									else if (m_nSubCnt <= 0)
									{
										// Checked again when the answer arrives: if the count has
										// risen above zero since, the state set by any later
										// subscribe is left alone.
										SubCanceled();
									}

									retVal.nRetCode = nRetCode;
									retVal.sErrorMsg = strErrorMsg;
									try
									{
										pAnsCB(retVal);
									}
									catch (Exception ex)
									{
										CATSBizManager.CATSBiz_logerror("{0}", ex);
									}
								},
						(IntPtr)pAnsArg) != 0)
					{
						string strErrorMsg;
						int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("UnSubAlgoInstanceRunLog failed({0})", strErrorMsg);

						CATSBizException e = new CATSBizException();
						e.ErrorCode = nRetCode;
						e.ErrorMsg = strErrorMsg;
						e.Level = ExceptionLevel.Normal;
						// A synchronous failure restores the subscribed state before throwing. The
						// earlier DecSubCnt is not restored.
						SubSuccess();
						throw e;
					}
				}
				else
				{
					CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
					retVal.nRetCode = 0;
					retVal.sErrorMsg = "";

					try
					{
						pAnsCB(retVal);
					}
					catch (Exception ex)
					{
						CATSBizManager.CATSBiz_logerror("{0}", ex);
					}
				}
					
				return 0;
			}
		}


		/// <summary>
		/// Sends a native unsubscribe for the current ids whenever m_bSubFlag is set, without
		/// touching the count or the flag. Failures are only logged.
		/// </summary>
		public int UnSubAlgoInstanceRunLogForReSub()
		{
			lock (m_Mutex)
			{
				if (m_bSubFlag)
				{
					CATSAPI_Algo.CATSAPI_PreUnSub_AlgoRunLog(bizManager.GetHandle());

					bizManager.SetCatsAcct();

					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
					CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);

					if (CATSAPI_Algo.CATSAPI_UnSubscribe_AlgoRunLog(bizManager.GetHandle(),
						(IntPtr x) => {
									string strErrorMsg;
									CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
									// Called whether or not the cancel succeeded, so the manager
									// is notified once for each answered cancel.
									bizManager.OneTopicCancelSubComplete();
								},
						IntPtr.Zero) != 0)
					{
						string strErrorMsg;
						CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
						CATSAPI.logerror("UnSubAlgoInstanceRunLogForReSub {0} failed({1})", m_sAlgoInstId, strErrorMsg);
					}
				}
			}

			return 0;
		}



		//cancel后重订阅
		public int ReSubAlgoInstanceRunLog()
		{
			lock (m_Mutex)
			{
				// Reissues the run-log subscription with the cached ids and the same publish
				// callback. State is unchanged and only the outcome is logged.
				CATSAPI_Algo.CATSAPI_PreSub_AlgoRunLog(bizManager.GetHandle());
				bizManager.SetCatsAcct();
				CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoId", m_sAlgoId);
				CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "algoInstanceId", m_sAlgoInstId);

				if (CATSAPI_Algo.CATSAPI_Subscribe_AlgoRunLog(bizManager.GetHandle(),
					PubAlgoRunLogCallback,
					IntPtr.Zero,
					(IntPtr x) => {
								string strErrorMsg;
								if (CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg) != 0)
								{
									CATSBizManager.CATSBiz_logerror("ReSubAlgoInstanceRunLog failed[{0}]", strErrorMsg);
								}
								else
								{
									CATSBizManager.CATSBiz_logerror("ReSubAlgoInstanceRunLog success");
								}
							},
					IntPtr.Zero) != 0)
				{
					string strErrorMsg;
					CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out strErrorMsg);
					CATSAPI.logerror("ReSubAlgoInstanceRunLog failed({0})", strErrorMsg);
				}
			}
			return 0;
		}
		public AlgoInstanceRunLog GetAlgoInstanceRunLog()
		{
			lock (m_Mutex)
			{
				// The clone is taken under m_Mutex, so it cannot interleave with the appends in
				// UpdateAlgoInstanceRunLog.
				return logCache.DeepClone();
			}
		}
	}
}
