using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 订单速度集合
    /// </summary>
    public class RC_OrderSpeedWithCode: RC_OrderSpeed
    {
        /// <summary>
        /// 频度单位内最大标的code数量
        /// </summary>
        public int RIndex_OrderCodeCountPerTimeUnit { get; private set; } = 4;
        //各个code下单的记录
        private List<Tuple<DateTime, string>> _OrderCodePerTimeUnitRecords = new List<Tuple<DateTime, string>>();

        public RC_OrderSpeedWithCode(int orderCodeCountPerTimeUnit, int orderCountPerTimeUnit, int timeUnitMilliseconds, int executeTimes = 1, int minimumCount = 1) : 
            base(orderCountPerTimeUnit, timeUnitMilliseconds, executeTimes, minimumCount)
        {
            RIndex_OrderCodeCountPerTimeUnit = orderCodeCountPerTimeUnit;
        }

        /// <summary>
        /// 确认是否能够继续下单，需要区分标的; 返回当前能够下单的数量,然后可以根据此reject订单, rk-1173 add
        /// </summary>
        /// <returns></returns>
        public int RC_ProcessOrdersCountWithCodes(List<string> codes)
        {
            int processCount = 0;
            return RC_ProcessOrdersCountWithCodes(codes, DateTime.Now, out processCount);
        }

        /// <summary>
        /// 测试时间的下单记录,忽略之前的记录，需要区分标的， 返回当前能够下单的数量,然后可以根据此reject订单, 
        /// pushOrdersCount 实际记录下单的数量, 只有返回大于0并与 orders总数相等时，才是完全执行通过
        /// rk-1173 add.
        /// </summary>
        /// <returns></returns>
        public int RC_ProcessOrdersCountWithCodes(List<string> codes, DateTime moment, out int pushRecordsCount)
        {
            pushRecordsCount = 0;
            if (codes == null || codes.Count == 0)
            {
                return 0;
            }
            // Walks newest to oldest collecting codes still inside the window; at the first
            // expired record, it and everything older are dropped, so the list is assumed to be in
            // time order.
            var i = _OrderCodePerTimeUnitRecords.Count - 1;
            var ordered_codes = new HashSet<string>();
            for (; i >= 0; i--)
            {
                if((moment - _OrderCodePerTimeUnitRecords[i].Item1).TotalMilliseconds <= RIndex_TimeUnitMilliseconds)
                {
                    ordered_codes.Add(_OrderCodePerTimeUnitRecords[i].Item2);
                } else
                {
                    _OrderCodePerTimeUnitRecords.RemoveRange(0, i + 1);
                    break;
                }
            }

            //查找不同的代码至少尽量达到RIndex_OrderCodeCountPerTimeUnit
            i = 0;
            // i stops at the first order that would add a new code beyond the code limit, so only
            // that prefix of orders is considered. Example: limit 4, three codes in window, input
            // A,A,B gives i=3 after B... the loop ends at the order that would add a fifth code.
            while (i < codes.Count)
            {
                var xcode = codes[i];
                if (!string.IsNullOrEmpty(xcode) && !ordered_codes.Contains(xcode))
                {
                    if (ordered_codes.Count >= RIndex_OrderCodeCountPerTimeUnit)
                    {
                        break;
                    }
                    ordered_codes.Add(xcode);
                }
                i++;
            }
            // Also records the allowed count in the base speed log.
            var counts = Math.Min(RC_ProcessOrdersCount(i, moment), i);
            ordered_codes.Clear();
            for (i = 0; i < counts; i++) {
                // Each distinct code from the accepted prefix is logged once per call;
                // pushRecordsCount is how many records were added.
                if (!string.IsNullOrEmpty(codes[i]) && !ordered_codes.Contains(codes[i]))
                {
                    _OrderCodePerTimeUnitRecords.Add(new Tuple<DateTime, string>(moment, codes[i]));
                    ordered_codes.Add(codes[i]);
                }
            }
            pushRecordsCount = ordered_codes.Count;
            return counts;
        }

        /// <summary>
        /// 确认是否能够能够下单成功，保护下单策略的准确性
        /// </summary>
        /// <returns></returns>
        public bool RC_TryProcessOrdersCountWithCodes(List<string> codes)
        {
            int pushRecordsCount = 0;
            var count = RC_ProcessOrdersCountWithCodes(codes, DateTime.Now, out pushRecordsCount);
            // On a partial result, both the speed record and the code records just added are
            // rolled back, so a rejected batch uses no quota. A zero result added nothing, so
            // nothing is undone.
            if (count > 0 && count < codes.Count) 
            {   
                //remove count order
                _OrderCountPerTimeUnitRecords.RemoveAt(_OrderCountPerTimeUnitRecords.Count - 1);
                //remove pushed codes
                for (var i = 0; i < pushRecordsCount; i++)
                {
                    if (_OrderCodePerTimeUnitRecords.Count > 0)
                    {
                        _OrderCodePerTimeUnitRecords.RemoveAt(_OrderCodePerTimeUnitRecords.Count - 1);
                    }
                }
            }
            return count == codes.Count;
        }
    }
}
