/*
 * Gathers strategy execution results from instance-state updates and execution-statistics updates
 * into a lock-guarded queue that consumers drain. Both update paths build result items for
 * instances that the lookup finds and Filter accepts, then pass them to EnqueueResult.
 * EnqueueResult compares each item with the last cached item for the same instance and data key,
 * queues only changes, and raises EnqueueEvent once per call that queued anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
	public class UniversalResultQueue : IUniversalResultQueue
	{
		public event EventHandler? EnqueueEvent;
		object _QueueLock = new object();
		Queue<UniversalResultItem> _ResultQueue = new Queue<UniversalResultItem>();
		/// <summary>
		/// Holds the last accepted item per instance ID, then per data key. It is only ever
		/// replaced, so every later item is compared against it.
		/// </summary>
		Dictionary<string, Dictionary<string, UniversalResultItem>> _ResultCache = new Dictionary<string, Dictionary<string, UniversalResultItem>>();

		public UniversalResultQueue()
		{
		}

		/// <summary>
		/// Returns how many items were queued, not how many were passed in. Null or empty input
		/// returns 0 without locking or raising the event.
		/// </summary>
		public int EnqueueResult(IEnumerable<UniversalResultItem> results)
		{
			int nCount = 0;
			if (results != null && results.Count() > 0)
			{
				lock (_QueueLock)
				{
					foreach (var item in results)
					{
						if (_ResultCache.ContainsKey(item.StrategyInstanceID))
						{
							if (_ResultCache[item.StrategyInstanceID].ContainsKey(item.ExecStatis.GetDataKey()))
							{
								var old = _ResultCache[item.StrategyInstanceID][item.ExecStatis.GetDataKey()];
								// A repeat with the same status and equal compared fields is
								// neither cached nor queued. A change only in Message or IsPaused
								// is skipped too, because those fields are not compared.
								if (old.Status == item.Status && IsWriteFieldAllEqual(old.ExecStatis, item.ExecStatis))
								{
									continue;
								}
								else
								{
									_ResultCache[item.StrategyInstanceID][item.ExecStatis.GetDataKey()] = item;
								}
							}
							else
							{
								_ResultCache[item.StrategyInstanceID][item.ExecStatis.GetDataKey()] = item;
							}
						}
						else
						{
							_ResultCache[item.StrategyInstanceID] = new Dictionary<string, UniversalResultItem>();
							_ResultCache[item.StrategyInstanceID][item.ExecStatis.GetDataKey()] = item;
						}
						_ResultQueue.Enqueue(item);
						nCount += 1;
					}
				}
			}
			if (nCount > 0 && EnqueueEvent != null)
			{
				EnqueueEvent(this, new EventArgs());
			}
			return nCount;
		}
		/// <summary>
		/// Copies the queue in order and clears it under one lock, so no item is returned twice.
		/// Returns a new empty list when nothing is queued.
		/// </summary>
		public List<UniversalResultItem> DequeueAllResult()
		{
			lock (_QueueLock)
			{
				if (_ResultQueue.Count > 0)
				{
					UniversalResultItem[] resultItems = new UniversalResultItem[_ResultQueue.Count];
					_ResultQueue.CopyTo(resultItems, 0);
					_ResultQueue.Clear();
					return resultItems.ToList();
				}
			}
			return new List<UniversalResultItem>();
		}
		public UniversalResultItem? DequeueResult()
		{
			lock (_QueueLock)
			{
				if (_ResultQueue.Count > 0)
				{
					return _ResultQueue.Dequeue();
				}
			}
			return null;
		}
		public int OnStrategyInstanceUpdate(CATSBizManager_CSharp.AlgoInstanceInfoEx info)
		{
			if (info == null)
			{
				return 0;
			}
			// bool.Parse accepts only true or false text, in any case, and throws FormatException
			// for any other value of stoped.
			var status = bool.Parse(info.stoped) ? StrategyStatus.Stopped : StrategyStatus.Executing;
			// If the first cached entry already has this status, nothing is queued, even if the
			// statistics differ.
			if (_ResultCache.ContainsKey(info.algoInstId) && _ResultCache[info.algoInstId].Count > 0 &&
					_ResultCache[info.algoInstId].ToList()[0].Value.Status == status)
			{
				return 0;
			}

			var instance = StrategyViewModelFactory.GetInstance().GetInstanceByID(info.algoInstId);
			if (instance == null || !Filter(instance))
			{
				return 0;
			}
			CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate? execStatis = null;
			if (CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoExecStaticUpdateCache(info.algoId, info.algoInstId, ref execStatis))
			{
				var datas = execStatis.m_ExecStaticDatas.Values.ToList().Select(x =>
				{
					var item = new UniversalResultItem();
					item.StrategyInstanceID = info.algoInstId;
					item.SourceGroup = instance.SourceGroup;
					item.SourceID = instance.SourceID;
					item.Status = status;
					item.ExecStatis = x;
					item.Message = info.message;
					if (instance is Algo.AlgoInstanceViewModel)
					{
						var algoInstance = instance as Algo.AlgoInstanceViewModel;
						item.IsPaused = algoInstance != null ? algoInstance.IsPaused : false;
					}
					return item;
				}).ToList();
				return EnqueueResult(datas);
			}
			else
			{
				// Without cached statistics, a placeholder item is built from the instance's
				// account, symbol and side. It is queued only when the instance has stopped or its
				// algoId is in T0AlgoIds.
				if (status == StrategyStatus.Stopped || UniversalUtils.T0AlgoIds.Contains(info.algoId))
				{
					var item = new UniversalResultItem();
					item.StrategyInstanceID = info.algoInstId;
					item.SourceGroup = instance.SourceGroup;
					item.SourceID = instance.SourceID;
					item.Status = status;
					var exeItem = new CATSBizManager_CSharp.CATSBizExecStatisDatas();
					exeItem.m_strAcctType = instance.AccountType;
					exeItem.m_strAcct = instance.Account;
					exeItem.m_strSymbol = instance.SymbolFull;
					exeItem.m_strTradeSide = instance.TradeSide;
					exeItem.m_strRemark = "";
					exeItem.m_strLastOrderNo = "";
					exeItem.m_strLastOrderType = "";
					exeItem.m_strLastError = "";
					item.ExecStatis = exeItem;
					item.Message = info.message;
					return EnqueueResult(new List<UniversalResultItem>() { item });
				}
				return 0;
			}
		}
		/// <summary>
		/// Status and Message come from the instance, not from the update.
		/// </summary>
		public int OnExecStatisUpdate(CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate execStatis)
		{
			if (execStatis == null || execStatis.m_ExecStaticDatas.Count == 0)
			{
				return 0;
			}

			var instance = StrategyViewModelFactory.GetInstance().GetInstanceByID(execStatis.m_strAlgoInstanceId);
			if (instance == null || !Filter(instance))
			{
				return 0;
			}
			var datas = execStatis.m_ExecStaticDatas.Values.ToList().Select(x =>
			{
				var item = new UniversalResultItem();
				item.StrategyInstanceID = execStatis.m_strAlgoInstanceId;
				item.SourceGroup = instance.SourceGroup;
				item.SourceID = instance.SourceID;
				item.Status = instance.Status;
				item.ExecStatis = x;
				item.Message = instance.Message;
				if (instance is Algo.AlgoInstanceViewModel)
				{
					var algoInstance = instance as Algo.AlgoInstanceViewModel;
					item.IsPaused = algoInstance != null ? algoInstance.IsPaused : false;
				}
				return item;
			}).ToList();
			return EnqueueResult(datas);
		}
		/// <summary>
		/// Lets subclasses limit which instances produce results. The base accepts every instance.
		/// </summary>
		protected virtual bool Filter(StrategyInstanceViewModel instance)
		{
			return true;
		}

		/// <summary>
		/// Compares ten count, price, status and error fields exactly, including both doubles.
		/// Remark and last order number are ignored.
		/// </summary>
		public bool IsWriteFieldAllEqual(CATSBizManager_CSharp.CATSBizExecStatisDatas data1, CATSBizManager_CSharp.CATSBizExecStatisDatas data2)
		{
			return data2.m_nTargetQty == data1.m_nTargetQty &&
					data2.m_nOrderQty == data1.m_nOrderQty &&
					data2.m_nFilledQty == data1.m_nFilledQty &&
					data2.m_nCancelQty == data1.m_nCancelQty &&
					data2.m_nRejectQty == data1.m_nRejectQty &&
					data2.m_nOrderCnt == data1.m_nOrderCnt &&
					data2.m_dblOrderPrice == data1.m_dblOrderPrice &&
					data2.m_dblAvgPrice == data1.m_dblAvgPrice &&
					data2.m_nLastOrderStatus == data1.m_nLastOrderStatus &&
					data2.m_strLastError == data1.m_strLastError;
		}
	}
}
