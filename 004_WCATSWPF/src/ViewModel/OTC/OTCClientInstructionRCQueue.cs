/*
 * Holds OTC client instructions in a locked list and releases them in arrival order, at a pace set
 * by a rate controller. One constructor limits by order count per time unit. The other also limits
 * by symbol count per time unit. Dequeue picks the check that matches the controller type.
 */
using WCATSWPF.ViewModel.Trade;
using System.Collections.Generic;
using System.Linq;
using System;

namespace WCATSWPF.ViewModel.OTC
{
	public class OTCClientInstructionRCQueue
	{
		/// <summary>
		/// Set once in a constructor; its runtime type decides which path Dequeue takes.
		/// </summary>
		public RC_OrderSpeed OrderRC { get; private set; }
		private object QueueLock { get; set; } = new object();
		private List<OTCClientInstruction> Queue = new List<OTCClientInstruction>();
		public OTCClientInstructionRCQueue(int orderCountPerTimeUnit, int timeUnitMilliseconds)
		{
			OrderRC = new RC_OrderSpeed(orderCountPerTimeUnit, timeUnitMilliseconds);
		}
		public OTCClientInstructionRCQueue(int codeCountPerTimeUnit, int orderCountPerTimeUnit, int timeUnitMilliseconds)
		{
			OrderRC = new RC_OrderSpeedWithCode(codeCountPerTimeUnit, orderCountPerTimeUnit, timeUnitMilliseconds);
		}

		public void Enqueue(OTCClientInstruction inst)
		{
			if (inst == null) { return; }
			lock (QueueLock)
			{
				Queue.Add(inst);
			}
		}

		/// <summary>
		/// A maxCount of zero or less means no cap. Returns null rather than an empty list when the
		/// controller allows none; with 10 queued and maxCount 4, the plain controller is asked
		/// about 4.
		/// </summary>
		public List<OTCClientInstruction> Dequeue(int maxCount = 0)
		{
			lock (QueueLock)
			{
				int dequeCount = 0;
				if (OrderRC is RC_OrderSpeedWithCode)
				{
					var rc = OrderRC as RC_OrderSpeedWithCode;
					// Symbols of the first maxCount instructions, or of the whole queue when
					// maxCount is zero or not below the queue length.
					var codes  = maxCount > 0 && maxCount < Queue.Count()
						? Queue.Take(maxCount).Select(x => x.Symbol).ToList()
						: Queue.Select(x => x.Symbol).ToList();
					dequeCount = rc.RC_ProcessOrdersCountWithCodes(codes);
				}
				else
				{
					dequeCount = OrderRC.RC_ProcessOrdersCount(
						maxCount > 0 ? Math.Min(maxCount, Queue.Count) : Queue.Count);
				}
				if (dequeCount > 0)
				{
					var retList = Queue.Take(dequeCount).ToList();
					Queue.RemoveRange(0, dequeCount);
					return retList;
				}
				return null;
			}
		}

		public int Count { 
			get
			{
				lock (QueueLock)
				{
					return Queue.Count();
				}
			}
		}

		public List<OTCClientInstruction> CopyQueue()
		{
			lock (QueueLock)
			{
				// A new list sharing the same instruction objects, taken under the lock.
				return Queue.Select(x => x).ToList();
			}
		}

		public void Clear(Predicate<OTCClientInstruction> match = null)
		{
			lock (QueueLock)
			{
				// A null match removes every instruction.
				Queue.RemoveAll(match ?? (x => true));
			}
		}
	}
}
