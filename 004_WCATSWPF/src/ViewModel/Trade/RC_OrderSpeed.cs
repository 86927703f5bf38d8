/*
 * Rate-limits orders over a sliding time window. Each admission is recorded as a time and count. A
 * request sums the counts still inside the window, subtracts them from the per-window quota, and
 * spreads the remainder over the execution slots left in the window to cap what goes out now.
 * RC_TryProcessOrdersCount makes this all-or-nothing by dropping a partial record.
 * GetValidIntervalMs estimates how long to wait before the next attempt.
 */
using System;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.Trade
{
    public class RC_OrderSpeed
	{
        /// <summary>
        /// 频度单位内执行订单的数量
        /// </summary>
        public int RIndex_OrderCountPerTimeUnit { get; private set; } = 1;
        /// <summary>
        /// 频度单位的毫秒设置
        /// </summary>
        public int RIndex_TimeUnitMilliseconds { get; private set; } = 1000;
        /// <summary>
        /// 频度单位内执行的次数
        /// </summary>
        public int RIndex_ExecuteTimes { get; private set; } = 1;
        /// <summary>
        /// 频度单位内执行的间隔
        /// </summary>
        public int RIndex_ExecuteIntervalMs { get; private set; } = 1000;
        /// <summary>
        /// 有时候频度单位内会出现执行的数量极小的情况，此设置保证了在RIndex_TimeUnitMilliseconds 范围内，每次RIndex_MinimumCount次执行
        /// </summary>
        public int RIndex_MinimumCount { get; private set; } = 1;

        /// <summary>
        /// 所有订单的时间记录,依据RIndex_TimeUnitMilliseconds作为筛选条件
        /// </summary>
        protected List<Tuple<DateTime, int>> _OrderCountPerTimeUnitRecords = new List<Tuple<DateTime, int>>();

        public RC_OrderSpeed(int orderCountPerTimeUnit, int timeUnitMilliseconds, int executeTimes = 1, int minimumCount = 1)
		{
            // A negative quota is clamped to 0, which makes every request admit nothing.
            RIndex_OrderCountPerTimeUnit = Math.Max(0, orderCountPerTimeUnit);
            // A unit of zero or less falls back to 1000 ms. A positive unit below 10 ms is raised
            // to 10.
            if (timeUnitMilliseconds <= 0) {
                RIndex_TimeUnitMilliseconds = 1000;
            } else
            {
                RIndex_TimeUnitMilliseconds = Math.Max(10, timeUnitMilliseconds);
            }
            RIndex_ExecuteTimes = Math.Max(1, executeTimes);
            // Integer division, so 1000 ms with 3 executions gives 333 ms.
            RIndex_ExecuteIntervalMs = RIndex_TimeUnitMilliseconds / RIndex_ExecuteTimes;
            RIndex_MinimumCount = Math.Max(1, minimumCount);
        }

        /// <summary>
        /// 确认是否能够能够下单成功，保护下单策略的准确性
        /// </summary>
        /// <returns></returns>
        public bool RC_TryProcessOrdersCount(int count)
        {
            var counts = RC_ProcessOrdersCount(count);
            // A partial admission removes the record just added, so nothing is counted against the
            // window. A zero admission added no record. Only a full admission returns true.
            if (counts > 0 && counts < count)
            {
                //remove count order
                _OrderCountPerTimeUnitRecords.RemoveAt(_OrderCountPerTimeUnitRecords.Count - 1);
            }
            return counts == count;
        }

        /// <summary>
        /// 返回当前能够下单的数量,然后可以根据此reject订单
        /// 包含计算处理的数量，会自动记录当前的下单数量
        /// </summary>
        /// <returns></returns>
        public int RC_ProcessOrdersCount(int count)
        {
            return RC_ProcessOrdersCount(count, DateTime.Now);
        }

        /// <summary>
        /// 返回当前能够下单的数量,然后可以根据此reject订单
        /// 包含计算处理的数量，会自动记录当前的下单数量
        /// </summary>
        /// <returns></returns>
        protected int RC_ProcessOrdersCount(int count, DateTime moment)
        {
            // Returns before any pruning or recording.
            if (count < 1)
            {
                return 0;
            }

            var fixedOrderCount = RIndex_OrderCountPerTimeUnit;
            var fixedExecuteCount = 0;
            //将之前的数据清理，再计算出剩余的额度.
            DateTime? baseTime = moment;
            // Walks from newest to oldest. Records are appended in time order, so the first one
            // outside the window means all older ones are outside too, and they are removed in one
            // call. baseTime ends as the oldest in-window time, or as moment when the window is
            // empty.
            int i = _OrderCountPerTimeUnitRecords.Count - 1;
            for (; i >= 0; i--)
            {
                if ((moment - _OrderCountPerTimeUnitRecords[i].Item1).TotalMilliseconds <= RIndex_TimeUnitMilliseconds)
                {
                    fixedExecuteCount += _OrderCountPerTimeUnitRecords[i].Item2;
                    baseTime = _OrderCountPerTimeUnitRecords[i].Item1;
                }
                else
                {
                    _OrderCountPerTimeUnitRecords.RemoveRange(0, i + 1);
                    break;
                }
            }
            // This can go negative when the window already holds more than the quota, and
            // GetStandardExecuteCount then returns 0.
            fixedOrderCount -= fixedExecuteCount;
            var canOrderCount = GetStandardExecuteCount(baseTime.GetValueOrDefault(), moment, fixedOrderCount);
            var interactCounts = Math.Min(count, canOrderCount);
            if (interactCounts > 0)
            {
                // Only positive admissions are recorded, so empty requests leave no trace.
                _OrderCountPerTimeUnitRecords.Add(new Tuple<DateTime, int>(moment, interactCounts));
            }
            return interactCounts;
        }

        /// <summary>
        /// 获取同RIndex_ExecuteIntervalMs 伍出的RIndex_ExecuteTimes*RIndex_TimeUnitMilliseconds的合法执行数量，
        /// 可以调整均衡每次执行次数(只用于限定最大额度化必须等待时间)
        /// </summary>
        /// <returns></returns>
        private int GetStandardExecuteCount(DateTime baseTime, DateTime currentMoment, int remainCount)
        {
            // Counts slots spaced one interval plus 1 ms apart, from now until baseTime plus the
            // unit. Example with 1000 ms and 333 ms: an empty window gives times 3 (0, 334, 668).
            // A base 800 ms old gives 1. The result is remain divided by times, at least 1, raised
            // to the minimum count but never above remain. So remain 10 with times 3 gives 3, or 5
            // if the minimum is 5.
            if (remainCount <= 0)
            {
                return 0;
            }
            //模拟执行次数N次达到RIndex_TimeUnitMilliseconds
            var times = 0;
            var _currentMoment = currentMoment;
            //用+1修正线程执时带来的间隔偏差,线程这边执行次数高于RIndex_MinimumCount, 如果和导致与预期相左
            while ((_currentMoment - baseTime).TotalMilliseconds <= RIndex_TimeUnitMilliseconds)
            {
                times++;
                _currentMoment = _currentMoment.AddMilliseconds(RIndex_ExecuteIntervalMs + 1);
            }
            if (times > 0)
            {
                //尽量均衡每次执行次数(未来风控情况下的每次都定额只会导致后续会很急躁)
                //RIndex_MinimumCount 有时候频度单位内会出现执行的数量极小的情况，此设置保证了在RIndex_TimeUnitMilliseconds 范围内，每次RIndex_MinimumCount次执行
                return Math.Max(remainCount < times ? 1 : remainCount / times , Math.Min(remainCount, this.RIndex_MinimumCount));
            }
            return 0;
        }

        /// <summary>
        /// 获取能够下单的合法有效间隔，具体是基于当前的记录相对合法的等待最小间隔 ms
        /// </summary>
        /// <returns></returns>
        public int GetValidIntervalMs()
        {
            // Unlike RC_ProcessOrdersCount, this neither prunes nor stops early. It sums every
            // record inside the window. With no records in the window the result is 0. With quota
            // left, it waits the shorter of one interval and the time until the oldest in-window
            // record expires. Example: oldest record 400 ms old in a 1000 ms unit with the quota
            // used up gives about 601 ms.
            var validIntervalMs = 0;
            var fixedOrderCount = this.RIndex_OrderCountPerTimeUnit;
            var fixedExecuteCount = 0;
            if (_OrderCountPerTimeUnitRecords.Count > 0)
            {
                DateTime moment = DateTime.Now;
                DateTime? baseTime = moment;
                for (var i = _OrderCountPerTimeUnitRecords.Count - 1; i >= 0; i--)
                {
                    if ((moment - _OrderCountPerTimeUnitRecords[i].Item1).TotalMilliseconds <= RIndex_TimeUnitMilliseconds)
                    {
                        fixedExecuteCount += _OrderCountPerTimeUnitRecords[i].Item2;
                        baseTime = _OrderCountPerTimeUnitRecords[i].Item1;
                    }
                }
                if (fixedExecuteCount > 0)
                {
                    fixedOrderCount -= fixedExecuteCount;
                    if (fixedOrderCount > 0)
                    {
                        validIntervalMs = Math.Min(this.RIndex_ExecuteIntervalMs, (int)(baseTime.Value.AddMilliseconds(RIndex_TimeUnitMilliseconds + 1) - DateTime.Now).TotalMilliseconds);
                    }
                    else
                    {
                        validIntervalMs = (int)(baseTime.Value.AddMilliseconds(RIndex_TimeUnitMilliseconds + 1) - DateTime.Now).TotalMilliseconds;
                    }

                }
            }
            return Math.Max(0, validIntervalMs);
        }
    }
}
