/*
 * Wraps account requests (the usage-log query and batch entry, account extension parameters and
 * the account parameter dictionary) as asynchronous calls on the handle that bizManager holds.
 * Every method follows one order: BizBeforeExecCheck, a Prepare call for its command, SetCatsAcct,
 * then either named parameters or one group parameter per list item, a fresh sequence number, and
 * an Execute call that takes an anonymous callback. That callback reads the last error from the
 * same handle and walks the result rows with GetNext only when that error is 0. It then hands
 * pAnsCB a CRetVal holding the error, the message, the sequence number and the caller's arg.
 * BizAfterExecCheck runs only when Execute returns a nonzero value, and every method except
 * AddUsageLogDetail returns the sequence number so a reply can be matched to its request.
 */
using System;
using System.Collections.Generic;
using CATSAPI_CSharp;


namespace CATSBizManager_CSharp
{
	public partial class CCatsAcctManager : CATSBizBase
	{

		/************************************************************************/
		/*                                                                      */
		/*                        对应CAPP命令调用等接口                         */
		/*                                                                      */
		/************************************************************************/

		////查询用量记录明细
		public long QueryUsageLog( String itemType,String itemCode,String terminateState,
									DateTime startDate, DateTime endDate, String acctType,String acct, 
									T_CatsBizNotify<List<UsageLog>> pAnsCB, long arg = 0)
		{
			// Runs before anything is staged on the handle, as in every method here; keep it first
			// when adding a command.
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_QueryUsageLog(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// Parameters are set on the handle Prepare just used, so Prepare must come first.
			// These strings are passed as given, without the null-to-empty replacement that
			// QueryAcctParam applies.
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() ,  "itemType" ,    itemType);//计费条目类型   C
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() , "itemCode" ,itemCode);//计费条目编码 M
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() , "terminateState" , terminateState);//计费中止标记
			// DateTime.MinValue means no bound and is sent as an empty string. Any other date is
			// sent as a four-digit year, two-digit month and two-digit day with no separators, and
			// its time of day is dropped.
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() , "startDate" ,      startDate == DateTime.MinValue ? string.Empty : startDate.ToString("yyyyMMdd"));//OK 查询开始日期
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() , "endDate" , endDate == DateTime.MinValue ? string.Empty : endDate.ToString("yyyyMMdd"));//OK 查询结束日期
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() , "acctType" , acctType);//账号类型
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle() , "acct" , acct);//账号


			//获取序列号
			long nReqId = bizManager.GetNextSequence();

			//初始化返回结构
			List<UsageLog> itemList = new List<UsageLog>();
			// retVal and itemList are created here but filled inside the callback, which captures
			// them. The caller receives this same object, and its list is still empty if the reply
			// carried an error.
			CRetVal<List<UsageLog>> retVal = new CRetVal<List<UsageLog>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			// arg is stored in the result and also cast to IntPtr for Execute, so the caller gets
			// it back in pAnsCB without keeping its own lookup.
			retVal.arg = arg;

			// Logged with the sequence number so it can be paired with the callback's log line
			// when the reply arrives.
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryUsageLog({0})",nReqId));

			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_QueryUsageLog(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				// The callback's pData argument is never read; the error, message and rows all
				// come from the handle.
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				// Error code and message are copied before any row is read, so pAnsCB receives
				// them even when rows are skipped.
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;

				// The reply log line repeats the sequence number, pairing it with the request line
				// written before Execute.
				CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryUsageLog({0}) CB {1},{2}",nReqId,nError,sErr));

				// A nonzero error skips row reading entirely, leaving retVal.retVal as the empty
				// list created above.
				if(nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_QueryUsageLogResult(bizManager.GetHandle());
					// Both fetch calls run before the loop, and the GetNext loop walks rows after
					// the later fetch, the one on the Logs set.
					CATSAPI_Acc.CATSAPI_Fetch_QueryUsageLogResult_Logs(bizManager.GetHandle());
					// GetNext returning 0 means a row is current, and any other value ends the
					// loop. A reply with no rows therefore yields an empty list together with
					// error 0.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						UsageLog item = new UsageLog();
						FillResponse(item);
						// The six extension values are read one by one after FillResponse, with 0
						// as the default for the int and double fields.
						int intParam1 = GetRSInt32(bizManager, "intParam1", 0);
						int intParam2 = GetRSInt32(bizManager, "intParam2", 0);
						String strParam1 = GetRSString(bizManager, "strParam1");
						String strParam2 = GetRSString(bizManager, "strParam2");
						double numParam1 = GetRSDouble(bizManager, "numParam1", 0);
						double numParam2 = GetRSDouble(bizManager, "numParam2", 0);
						// The six values are joined in fixed order with commas. For example,
						// intParam1 3, intParam2 0, strParam1 "a", strParam2 "", numParam1 1.5 and
						// numParam2 0 give "3,0,a,,1.5,0". The doubles are formatted with the
						// current culture.
						item.paramExt = string.Format("{0},{1},{2},{3},{4},{5}", intParam1, intParam2, strParam1, strParam2, numParam1, numParam2);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					// Exceptions from the caller's handler are caught and logged, so they do not
					// propagate back into the API code that invoked this callback.
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;
			}, (IntPtr)arg) != 0)
			{
				// Reached only when Execute returns nonzero; the sequence number is returned below
				// either way.
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}

		////批量记录交易级用量日志
		public void AddUsageLogDetail( List<UsageLogDetail> infos, T_CatsBizNotify<int> pAnsCB)
		{
			// Same prepare, stage and execute order as QueryUsageLog. This method returns nothing,
			// though, so the caller cannot match the reply by sequence number, and the result
			// always carries arg 0.
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_AddUsageLogDetail(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// One group parameter is added per detail. An empty list stages none, and Execute is
			// still called.
			foreach (UsageLogDetail item in infos)
			{
				string kvList = string.Empty;
				// Each record becomes key=value pairs joined by semicolons; for example, catsAcct
				// "A1" and acctType "2" start the string as "catsAcct=A1;acctType=2;". Values are
				// inserted as they are, with no escaping, and a null field yields an empty value
				// after its key.
				kvList = "catsAcct=" + item.catsAcct + ";acctType=" + item.acctType + ";acct=" + item.acct + ";itemType=" + item.itemType + ";itemCode=" + item.itemCode + ";terminateState=" + item.terminateState + ";paramExt=" + item.paramExt;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
			}
                
			//获取序列号
			long nReqId = bizManager.GetNextSequence();

			//初始化返回结构
			CRetVal<int> retVal = new CRetVal<int>();
			retVal.nId = nReqId;
			// retVal.retVal stays 0 whatever the reply, so pAnsCB has only nRetCode and sErrorMsg
			// to judge the outcome.
			retVal.retVal = 0;
			retVal.arg = 0;

			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_AddUsageLogDetail(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				// No result rows are fetched and no callback log line is written for this command;
				// only the error code and message reach pAnsCB.
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;
			}, 0) != 0)
			{
				BizAfterExecCheck();
			}
		}
		
		#region 账号扩展参数
		/// <summary>
		/// 查询账号扩展参数
		/// </summary>
		public long QueryAcctParam(string acctType,string acct,string category,string paramKey, T_CatsBizNotify<List<AcctParamItem>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_QueryAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// Null arguments are replaced with empty strings before staging, so the request always
			// carries all four keys.
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acctType", acctType ?? string.Empty);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "acct", acct ?? string.Empty);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", category ?? string.Empty);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", paramKey ?? string.Empty);

			//获取序列号
			long nReqId = bizManager.GetNextSequence();

			//初始化返回结构
			List<AcctParamItem> itemList = new List<AcctParamItem>();
			CRetVal<List<AcctParamItem>> retVal = new CRetVal<List<AcctParamItem>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;

			// The raw arguments are logged, so a null argument shows as empty text in this line
			// even though an empty string was staged.
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryAcctParam({0}):acctType={1},acct={2},category={3},paramKey={4}", nReqId,acctType,acct,category,paramKey));
			
			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_QueryAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;

				CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryAcctParam({0}) CB {1},{2}", nReqId, nError, sErr));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_QueryAcctParamResult(bizManager.GetHandle());
					// Rows from the main query result become AcctParamItem objects in reply order;
					// an error leaves the list empty.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamItem item = new AcctParamItem();
						FillResponse(item);
						itemList.Add(item);
					}
				}
				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;
			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		
		}
		/// <summary>
		/// 添加账号扩展参数
		/// </summary>
		public long AddAcctParam(List<AcctParamItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_AddAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// The sequence number is taken before the items are staged, so the request line and
			// each numbered item line below share this id in the log.
			long nReqId = bizManager.GetNextSequence();
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz AddAcctParam({0})", nReqId));
			// cnt numbers the logged items from 1, so the second item logs as "2、catsAcct=…".
			int cnt = 1;
			foreach (AcctParamItem item in items)
			{
				string kvList = string.Empty;
				// Eight fields per item go into the string in fixed order: catsAcct, acctType,
				// acct, category, paramKey, paramValue, createTime and lastUpdateTime. Any field
				// that is not a string is rendered by its ToString during concatenation.
				kvList = "catsAcct=" + item.catsAcct + ";acctType=" + item.acctType + ";acct=" + item.acct + ";category=" + item.category + ";paramKey=" + item.paramKey + ";paramValue=" + item.paramValue + ";createTime=" + item.createTime + ";lastUpdateTime=" + item.lastUpdateTime;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
				CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", cnt++,kvList));
			}

			//初始化返回结构
			List<AcctParamResult> itemList = new List<AcctParamResult>();
			CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			// itemList receives one AcctParamResult per sub-result row of the reply, not one per
			// staged item by construction.
			retVal.arg = arg;
			
			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_AddAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;

				CATSBizManager.CATSBiz_loginfo(string.Format("Biz AddAcctParam({0}) CB {1},{2}", nReqId, nError, sErr));
				
				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_AddAcctParamResult_SubResults(bizManager.GetHandle());
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamResult item = new AcctParamResult();
						FillResponse(item);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;

			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}
		/// <summary>
		/// 更新账号扩展参数
		/// </summary>
		public long UpdateAcctParam(List<AcctParamItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_UpdateAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// Same staging and logging as AddAcctParam; only the Prepare, Execute and Fetch calls
			// name the update command.
			long nReqId = bizManager.GetNextSequence();
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateAcctParam({0})", nReqId));
			int cnt = 1;
			foreach (AcctParamItem item in items)
			{
				string kvList = string.Empty;
				// The whole item is sent, not just its key fields, so an update also carries the
				// caller's paramValue, createTime and lastUpdateTime.
				kvList = "catsAcct=" + item.catsAcct + ";acctType=" + item.acctType + ";acct=" + item.acct + ";category=" + item.category + ";paramKey=" + item.paramKey + ";paramValue=" + item.paramValue + ";createTime=" + item.createTime + ";lastUpdateTime=" + item.lastUpdateTime;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
				CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", cnt++, kvList));
			}

			//初始化返回结构
			List<AcctParamResult> itemList = new List<AcctParamResult>();
			CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;

			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_UpdateAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;
				
				CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateAcctParam({0}) CB {1},{2}", nReqId, nError, sErr));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_UpdateAcctParamResult_SubResults(bizManager.GetHandle());
					// Update replies are read from the update SubResults set in the same way as
					// for add.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamResult item = new AcctParamResult();
						FillResponse(item);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;

			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}
		/// <summary>
		/// 删除账号扩展参数
		/// </summary>
		public long DeleteAcctParam(List<AcctParamItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_DeleteAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			long nReqId = bizManager.GetNextSequence();
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteAcctParam({0})", nReqId));
			int cnt = 1;
			foreach (AcctParamItem item in items)
			{
				string kvList = string.Empty;
				// Delete stages the same eight-field string as add and update, not only category
				// and paramKey.
				kvList = "catsAcct=" + item.catsAcct + ";acctType=" + item.acctType + ";acct=" + item.acct + ";category=" + item.category + ";paramKey=" + item.paramKey + ";paramValue=" + item.paramValue + ";createTime=" + item.createTime + ";lastUpdateTime=" + item.lastUpdateTime;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
				CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", cnt++, kvList));
			}

			//初始化返回结构
			List<AcctParamResult> itemList = new List<AcctParamResult>();
			CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;

			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_DeleteAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;
				
				CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteAcctParam({0}) CB {1},{2}", nReqId,nError,sErr ));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_DeleteAcctParamResult_SubResults(bizManager.GetHandle());
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamResult item = new AcctParamResult();
						FillResponse(item);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;

			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}
		#endregion 账号扩展参数
		#region 账号参数字典
		/// <summary>
		/// 查询账号参数字典
		/// </summary>
		public long QueryDictAcctParam(string category, string paramKey, T_CatsBizNotify<List<DictAcctParamItem>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_QueryDictAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// Only category and paramKey are sent, each with null replaced by empty; the
			// dictionary query stages no account fields.
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "category", category ?? string.Empty);
			CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "paramKey", paramKey ?? string.Empty);

			//获取序列号
			long nReqId = bizManager.GetNextSequence();

			//初始化返回结构
			List<DictAcctParamItem> itemList = new List<DictAcctParamItem>();
			CRetVal<List<DictAcctParamItem>> retVal = new CRetVal<List<DictAcctParamItem>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;
			
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryDictAcctParam({0}):category={1},paramKey={2}", nReqId, category, paramKey));
			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_QueryDictAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;
				
				CATSBizManager.CATSBiz_loginfo(string.Format("Biz QueryDictAcctParam({0}) CB {1},{2}", nReqId,nError,sErr));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_QueryDictAcctParamResult(bizManager.GetHandle());
					// Rows become DictAcctParamItem, the same type that the add, update and delete
					// dictionary methods take as input.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						DictAcctParamItem item = new DictAcctParamItem();
						FillResponse(item);
						itemList.Add(item);
					}
				}
				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;
			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;

		}
		/// <summary>
		/// 添加账号参数字典
		/// </summary>
		public long AddDictAcctParam(List<DictAcctParamItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_AddDictAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			// Dictionary writes mirror the extension-parameter writes: the sequence number comes
			// first, each staged item gets a numbered log line, and the reply comes back as
			// AcctParamResult rows.
			long nReqId = bizManager.GetNextSequence();
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz AddDictAcctParam({0})", nReqId));
			int cnt = 1;
			foreach (DictAcctParamItem item in items)
			{
				string kvList = string.Empty;
				// Four fields per dictionary entry, with no catsAcct, acctType or acct. For
				// example, category "c", paramKey "k", paramName "n" and direction "1" give
				// "category=c;paramKey=k;paramName=n;direction=1".
				kvList = "category=" + item.category + ";paramKey=" + item.paramKey + ";paramName=" + item.paramName + ";direction=" + item.direction;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
				CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", cnt++, kvList));
			}

			//初始化返回结构
			List<AcctParamResult> itemList = new List<AcctParamResult>();
			CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;
			
			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_AddDictAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;
				
				CATSBizManager.CATSBiz_loginfo(string.Format("Biz AddDictAcctParam({0}) CB {1},{2}", nReqId,nError,sErr));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_AddDictAcctParamResult_SubResults(bizManager.GetHandle());
					// SubResults rows are read into AcctParamResult, the same result type that the
					// extension-parameter writes use.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamResult item = new AcctParamResult();
						FillResponse(item);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;

			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}
		/// <summary>
		/// 更新账号参数字典
		/// </summary>
		public long UpdateDictAcctParam(List<DictAcctParamItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_UpdateDictAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			long nReqId = bizManager.GetNextSequence();
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateDictAcctParam({0})", nReqId));
			int cnt = 1;
			foreach (DictAcctParamItem item in items)
			{
				string kvList = string.Empty;
				// Same four-field string as AddDictAcctParam; only the command differs.
				kvList = "category=" + item.category + ";paramKey=" + item.paramKey + ";paramName=" + item.paramName + ";direction=" + item.direction;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
				CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", cnt++, kvList));
			}
			
			//初始化返回结构
			List<AcctParamResult> itemList = new List<AcctParamResult>();
			CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;

			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_UpdateDictAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;

				CATSBizManager.CATSBiz_loginfo(string.Format("Biz UpdateDictAcctParam({0}) CB {1},{2}", nReqId,nError,sErr));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_UpdateDictAcctParamResult_SubResults(bizManager.GetHandle());
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamResult item = new AcctParamResult();
						FillResponse(item);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;

			}, (IntPtr)arg) != 0)
			{
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}
		/// <summary>
		/// 删除账号参数字典
		/// </summary>
		public long DeleteDictAcctParam(List<DictAcctParamItem> items, T_CatsBizNotify<List<AcctParamResult>> pAnsCB, long arg = 0)
		{
			BizBeforeExecCheck();

			//准备处理
			CATSAPI_Acc.CATSAPI_Prepare_DeleteDictAcctParam(bizManager.GetHandle());

			//设置请求参数
			bizManager.SetCatsAcct();
			long nReqId = bizManager.GetNextSequence();
			CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteDictAcctParam({0})", nReqId));
			int cnt = 1;
			foreach (DictAcctParamItem item in items)
			{
				string kvList = string.Empty;
				// Delete sends all four fields, including paramName and direction, not only the
				// category and key pair.
				kvList = "category=" + item.category + ";paramKey=" + item.paramKey + ";paramName=" + item.paramName + ";direction=" + item.direction;
				CATSAPI.CATSAPI_SetGroupParam(bizManager.GetHandle(), kvList);
				CATSBizManager.CATSBiz_loginfo(string.Format("{0}、{1}", cnt++, kvList));
			}
			
			//初始化返回结构
			List<AcctParamResult> itemList = new List<AcctParamResult>();
			CRetVal<List<AcctParamResult>> retVal = new CRetVal<List<AcctParamResult>>();
			retVal.nId = nReqId;
			retVal.retVal = itemList;
			retVal.arg = arg;

			//执行
			if (CATSAPI_Acc.CATSAPI_Execute_DeleteDictAcctParam(bizManager.GetHandle(), delegate(IntPtr pData)
			{
				///收到响应
				int nError = 0;
				string sErr = "";

				//取响应信息
				nError = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErr);
				retVal.nRetCode = nError;
				retVal.sErrorMsg = sErr;

				CATSBizManager.CATSBiz_loginfo(string.Format("Biz DeleteDictAcctParam({0}) CB {1},{2}", nReqId,nError,sErr));

				if (nError == 0)
				{
					//接收
					CATSAPI_Acc.CATSAPI_Fetch_DeleteDictAcctParamResult_SubResults(bizManager.GetHandle());
					// Each sub-result row becomes one AcctParamResult. On a nonzero error none are
					// read, and pAnsCB gets an empty list alongside the error.
					while (CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()) == 0)
					{
						AcctParamResult item = new AcctParamResult();
						FillResponse(item);
						itemList.Add(item);
					}
				}

				//回调响应
				try
				{
					pAnsCB(retVal);
				}
				catch (Exception e)
				{
					CATSBizManager.CATSBiz_logerror(e.ToString());
				}

				return;

			}, (IntPtr)arg) != 0)
			{
				// As in every method here, the sequence number returned below does not depend on
				// what Execute returned.
				BizAfterExecCheck();
			}

			//返回序列号
			return nReqId;
		}
		#endregion 账号参数字典
	}
}
