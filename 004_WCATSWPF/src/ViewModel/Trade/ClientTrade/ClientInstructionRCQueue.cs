/*
 * Holds client instructions in first-in, first-out order and hands them out in amounts a rate
 * controller allows. Enqueue appends; Dequeue asks the controller how many of the front items may
 * go now and removes exactly that many. Every member takes the same lock, so producers and the
 * sending side can run on different threads. The constructor chosen decides whether the limit
 * counts orders alone or orders per symbol.
 */
using WCATSWPF.CATSAdapter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
	/// <summary>
	/// 带频控的指令队列实现
	/// </summary>
	public class ClientInstructionRCQueue
	{
		/// <summary>
		/// 下单频控
		/// </summary>
		public RC_OrderSpeed OrderRC { get; private set; }

		private object QueueLock => _QueueLock;
		private object _QueueLock = new object();

		/// <summary>
		/// Guarded by QueueLock in every member.
		/// </summary>
		List<ClientInstruction> Queue = new List<ClientInstruction>();

		/// <summary>
		/// 按下单笔数的频控，构造方法
		/// </summary>
		/// <param name="orderCountPerTimeUnit">一个时间单位内允许下单的总笔数</param>
		/// <param name="timeUnitMilliseconds">时间单位，以Milliseconds为单位的时间</param>
		public ClientInstructionRCQueue(int orderCountPerTimeUnit, int timeUnitMilliseconds)
		{
			OrderRC = new RC_OrderSpeed(orderCountPerTimeUnit, timeUnitMilliseconds);
		}

		/// <summary>
		/// 按品种的频控，构造方法
		/// </summary>
		/// <param name="codeCountPerTimeUnit">一个时间单位内所有品种组合总个数</param>
		/// <param name="orderCountPerTimeUnit">每个品种一个时间单位内允许下单的总笔数</param>
		/// <param name="timeUnitMilliseconds">时间单位，以Milliseconds为单位的时间</param>
		public ClientInstructionRCQueue(int codeCountPerTimeUnit, int orderCountPerTimeUnit, int timeUnitMilliseconds)
		{
			OrderRC = new RC_OrderSpeedWithCode(codeCountPerTimeUnit, orderCountPerTimeUnit, timeUnitMilliseconds);
		}

		public void Enqueue(ClientInstruction inst)
		{
			if (inst == null)
				return;

			lock (QueueLock)
			{
				Queue.Add(inst);
			}
		}

		/// <summary>
		/// 按照当前配置的频控，一次性获取最多可以发送的指令
		/// </summary>
		/// <returns></returns>
		public List<ClientInstruction> Dequeue(int maxCount = 0)
		{
			lock (QueueLock)
			{
				int trueCount = 0;
				if (OrderRC is RC_OrderSpeedWithCode)
				{//agent品种指令频控
					var rc = OrderRC as RC_OrderSpeedWithCode;
					// Only the symbols of the instructions under consideration are passed: the
					// first maxCount when maxCount is positive and smaller than the queue,
					// otherwise all of them.
					var codes = maxCount > 0 && maxCount < Queue.Count() ? Queue.Take(maxCount).Select(x => x.Symbol).ToList() : Queue.Select(x => x.Symbol).ToList();
					trueCount = rc.RC_ProcessOrdersCountWithCodes(codes);
				}
				else
				{
					// A maxCount of zero or less means no caller cap; maxCount 10 with 25 queued
					// asks for 10.
					trueCount = OrderRC.RC_ProcessOrdersCount(maxCount > 0 ? Math.Min(maxCount, Queue.Count) : Queue.Count);
				}
				if (trueCount > 0)
				{
					List<ClientInstruction> dequeues = Queue.Take(trueCount).ToList();
					Queue.RemoveRange(0, trueCount);
					return dequeues;
				}
			}
			// Returns null, not an empty list, when nothing may be sent, so callers must check for
			// null.
			return null;
		}

		public int Count
		{
			get
			{
				lock (QueueLock)
				{
					return Queue.Count();
				}
			}
		}

		/// <summary>
		/// 复制时线程同步
		/// </summary>
		/// <returns></returns>
		public List<ClientInstruction> CopyQueue()
		{
			lock (QueueLock)
			{
				return Queue.Select(x => x).ToList();
			}
		}

		public void Clear(Predicate<ClientInstruction> match = null)
		{
			lock (QueueLock)
			{
				// A null predicate removes everything.
				Queue.RemoveAll(match ?? (x => true));
			}
		}
	}
}
