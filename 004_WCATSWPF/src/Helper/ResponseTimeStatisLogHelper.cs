/*
 * Measures response times for orders, strategy signals and simulator sends, and writes them as
 * comma-separated lines through ClientUsageLogDetail. Each kind is switched on by an account
 * parameter that is read once, when the singleton is built. For orders, OrderConfirm and
 * OrderUpdate meet on a per-order entry in LogDic, and whichever arrives second completes it.
 * TryRecordLog then marks the entry null and passes it to RecordOrderLog on the thread pool. Order
 * and strategy samples are logged directly for the first two, then buffered in windows; only
 * samples that set a new running minimum or maximum are logged, and after 50 lines the window
 * grows to 100. Simulator samples are logged one by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.Threading.Tasks;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// 响应时间数据统计日志记录辅助类
    /// 需在B引导指标中开启设置
    /// </summary>
    public class ResponseTimeStatisLogHelper
    {
        #region 静态方法
        /// <summary>
        /// Created lazily by GetInstance. The recorder delegates reach the shared counters and
        /// buffers through this static field, because a field initializer cannot use this.
        /// </summary>
        private static ResponseTimeStatisLogHelper _instance;
        private static readonly Object _mutext = new Object();
        /// <summary>
        /// The lock is taken on every call, not only the first, so no caller sees a half-built
        /// instance. The first call also reads the three enable flags.
        /// </summary>
        public static ResponseTimeStatisLogHelper GetInstance()
        {
            lock (ResponseTimeStatisLogHelper._mutext)
            {
                if (_instance == null)
                {
                    _instance = new ResponseTimeStatisLogHelper();
                }
                return ResponseTimeStatisLogHelper._instance;
            }
        }
        /// <summary>
        /// 委托是否启用统计
        /// </summary>
        public bool IsOrderStatisLogEnable { get; private set; }
        /// <summary>
        /// 策略是否启用核对统计
        /// </summary>
        public bool IsStratgyStatisLogEnable { get; private set; }
        /// <summary>
        /// 模拟true是否启用响应统计
        /// </summary>
        public bool IsDummyStatisLogEnable { get; private set; }

        /// <summary>
        /// The constructor is private, so GetInstance is the only way to create the instance.
        /// </summary>
        private ResponseTimeStatisLogHelper()
        {
            // Each flag is true only when the stored parameter is exactly "1". The flags are set
            // here and nowhere else, so a later change to the setting is not seen by this
            // instance.
            IsOrderStatisLogEnable = AcctParamHelper.GetInstance().GetParam(SettingConst.Log_OrderStatis, "", "") == "1";
            IsStratgyStatisLogEnable = AcctParamHelper.GetInstance().GetParam(SettingConst.Log_StrategyStatis, "", "") == "1";
            IsDummyStatisLogEnable = AcctParamHelper.GetInstance().GetParam(SettingConst.Log_DummyStatis, "", "") == "1";
        }

        /// <summary>
        /// 解析策略类别
        /// </summary>
        /// <param name="instanceID"></param>
        /// <returns></returns>
        private static string GetStrategyType(string instanceID)
        {
            // Returns the text before the first '@'. For example, "ABC@1" gives "ABC". Both "@1"
            // (index 0) and "ABC" (no '@') give an empty string.
            if (string.IsNullOrEmpty(instanceID)) return string.Empty;
            int index = instanceID.IndexOf('@');
            if (index > 0)
                return instanceID.Substring(0, index);
            else
                return string.Empty;
        }

        #endregion

        #region 委托统计优化
        /// <summary>
        /// 记录委托统计的信息
        /// </summary>
        private class OrderLogItem
        {
            /// <summary>
            /// 委托编号
            /// </summary>
            public string OrderNo
            {
                get;
                set;
            } = string.Empty;
            /// <summary>
            /// 委托发送时间 
            /// </summary>
            private DateTime _BeginTime = DateTime.MinValue;
            /// <summary>
            /// DateTime.MinValue means no confirm has set the send time yet. OrderUpdate checks
            /// this to recognise entries created only by an update.
            /// </summary>
            public DateTime BeginTime
            {
                get { return _BeginTime; }
                set { _BeginTime = value; }
            }
            /// <summary>
            /// 第一个更新记录到的时间
            /// </summary>
            private DateTime _FirstUpdateTime = DateTime.MinValue;
            /// <summary>
            /// MinValue means no update has been seen. Only the first update sets this time; later
            /// updates keep it.
            /// </summary>
            public DateTime FirstUpdateTime
            {
                get { return _FirstUpdateTime; }
                set { _FirstUpdateTime = value; }
            }

            /// <summary>
            /// 委托确认耗用时
            /// </summary>
            private double _ConfirmElapseMS = double.NaN;
            /// <summary>
            /// NaN marks a duration that has not been measured yet, and IsComplete relies on this.
            /// </summary>
            public double ConfirmElapseMS
            {
                get { return _ConfirmElapseMS; }
                set { _ConfirmElapseMS = value; }
            }
            /// <summary>
            /// 第一个更新耗用时
            /// </summary>
            private double _FirstUpdateElapseMS = double.NaN;
            public double FirstUpdateElapseMS
            {
                get { return _FirstUpdateElapseMS; }
                set { _FirstUpdateElapseMS = value; }
            }
            /// <summary>
            /// 委托来源
            /// </summary>
            public string OrderSource
            {
                get;
                set;
            } = string.Empty;
            public OrderLogItem(string orderNo) { OrderNo = orderNo; }

            /// <summary>
            /// An entry is complete once both durations are numbers. That normally needs both a
            /// confirm and an update for the same order number.
            /// </summary>
            public bool IsComplete { get { return !double.IsNaN(ConfirmElapseMS) && !double.IsNaN(FirstUpdateElapseMS); } }
        }

        /// <summary>
        /// 缓存记录
        /// </summary>
        private IDictionary<string, OrderLogItem> LogDic = new Dictionary<string, OrderLogItem>();
        /// <summary>
        /// Number of lines written to the order log so far. Once it reaches 50, the batch window is
        /// widened.
        /// </summary>
        private int OrderLogRecordCount { get; set; }
        /// <summary>
        /// Number of completed orders received by RecordOrderLog. The first two are logged directly
        /// rather than batched.
        /// </summary>
        private int OrderLogTotalCount { get; set; }
        /// <summary>
        /// Batch size for buffered orders: 20 until 50 lines have been logged, then 100.
        /// </summary>
        private int OrderLogWindowCount { get; set; } = 20;//测试窗口
        /// <summary>
        /// The running extremes start at opposite ends of the double range, so the first warm-up
        /// sample replaces both the maximum and the minimum.
        /// </summary>
        private double MaxOrderConfirmElapseMS { get; set; } = double.MinValue;//最高耗时
        private double MaxOrderFirstUpdateElapseMS { get; set; } = double.MinValue;//最高耗时
        private double MinOrderConfirmElapseMS { get; set; } = double.MaxValue;//最低耗时
        private double MinOrderFirstUpdateElapseMS { get; set; } = double.MaxValue;//最低耗时
        /// <summary>
        /// 委托统计
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="orderNo"></param>
        /// <param name="source"></param>
        public void OrderConfirm(DateTime beginTime, DateTime endTime, string orderNo, string source = "")
        {
            // When order statistics are off, the call does nothing and LogDic never grows.
            if (IsOrderStatisLogEnable)
            {
                // Uses the same lock as OrderUpdate, so looking up and then creating an entry in
                // LogDic is atomic across threads.
                lock (this)
                {   
                    OrderLogItem log ;
                    // No entry means the confirm came first. The send time and confirm duration
                    // are stored and the entry waits for the first update. Example: sent at
                    // 10:00:00.000 and confirmed at .030 gives 30 ms.
                    if (!LogDic.TryGetValue(orderNo, out log))
                    {
                        log = new OrderLogItem(orderNo);
                        log.BeginTime = beginTime;
                        log.OrderSource = source;
                        log.ConfirmElapseMS = (endTime - log.BeginTime).TotalMilliseconds;
                        LogDic[orderNo] = log;
                    }
                    else
                    {
                        // A null value marks an order that has already been recorded, so later
                        // confirms for it are ignored.
                        if(log == null)
                        {
                            return;
                        }
                        // When an update came first, the entry holds FirstUpdateTime but no send
                        // time. Both durations are now measured from beginTime. Example: sent at
                        // .000, updated at .050 and confirmed at .080 gives 80 ms to confirm and
                        // 50 ms to first update.
                        log.BeginTime = beginTime;
                        log.OrderSource = source;
                        log.ConfirmElapseMS = (endTime - log.BeginTime).TotalMilliseconds;
                        log.FirstUpdateElapseMS = (log.FirstUpdateTime - log.BeginTime).TotalMilliseconds;
                        // Records and retires the entry if both durations are now numbers.
                        TryRecordLog(orderNo, log);
                    }
                }
            }
        }

        /// <summary>
        /// 委托统计, 一次委托多次确认
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="orderNos"></param>
        /// <param name="source"></param>
        public void OrderConfirm(DateTime beginTime, DateTime endTime, List<string> orderNos, string source= "")
        {
            // Every order number goes through the single-order overload with the same send time,
            // end time and source, and each call takes the lock separately.
            if (IsOrderStatisLogEnable)
            {
                foreach (var orderNo in orderNos)
                {
                    OrderConfirm(beginTime, endTime, orderNo, source);
                }
            }
        }

        /// <summary>
        /// 缓存记录
        /// </summary>
        private List<OrderLogItem> _CacheOrderLogs = new List<OrderLogItem>();
        /// <summary>
        /// Runs on a thread-pool task for each completed order. The lock on _CacheOrderLogs
        /// serialises these tasks and guards the counters and running extremes. The delegate
        /// reaches them through _instance, which is already set by then because only instance
        /// methods start the task.
        /// </summary>
        private Action<OrderLogItem> RecordOrderLog { get; set; } = new Action<OrderLogItem>((ResponseTimeStatisLogHelper.OrderLogItem log) =>
        {
            lock (ResponseTimeStatisLogHelper._instance._CacheOrderLogs)
            {
                // The first two samples take the else branch and are logged directly, which seeds
                // the running minimum and maximum.
                ResponseTimeStatisLogHelper._instance.OrderLogTotalCount++;
                if (ResponseTimeStatisLogHelper._instance.OrderLogTotalCount > 2)
                {
                    // 准备数据
                    ResponseTimeStatisLogHelper._instance._CacheOrderLogs.Add(log);
                    // A batch is evaluated once the buffer holds OrderLogWindowCount items.
                    if (ResponseTimeStatisLogHelper._instance._CacheOrderLogs.Count >= ResponseTimeStatisLogHelper._instance.OrderLogWindowCount)
                    {
                        // Two separate orderings find each duration's batch minimum (first
                        // element) and maximum (last element) independently.
                        List<ResponseTimeStatisLogHelper.OrderLogItem> list = ResponseTimeStatisLogHelper._instance._CacheOrderLogs.OrderBy((ResponseTimeStatisLogHelper.OrderLogItem x) => x.ConfirmElapseMS).ToList<ResponseTimeStatisLogHelper.OrderLogItem>();
                        List<ResponseTimeStatisLogHelper.OrderLogItem> list2 = ResponseTimeStatisLogHelper._instance._CacheOrderLogs.OrderBy((ResponseTimeStatisLogHelper.OrderLogItem x) => x.FirstUpdateElapseMS).ToList<ResponseTimeStatisLogHelper.OrderLogItem>();
                        // Clearing here starts the next window empty, while the sorted copies keep
                        // this batch for the comparisons below.
                        ResponseTimeStatisLogHelper._instance._CacheOrderLogs.Clear();
                        ResponseTimeStatisLogHelper.OrderLogItem orderLogItem = list[0];
                        ResponseTimeStatisLogHelper.OrderLogItem orderLogItem2 = list[list.Count - 1];
                        ResponseTimeStatisLogHelper.OrderLogItem orderLogItem3 = list2[0];
                        ResponseTimeStatisLogHelper.OrderLogItem orderLogItem4 = list2[list2.Count - 1];
                        // The HashSet stops an item that is an extreme for more than one measure
                        // from being logged twice. It stays null when nothing beats the running
                        // extremes.
                        ISet<ResponseTimeStatisLogHelper.OrderLogItem> set = null;
                        // A batch value is logged, and becomes the new extreme, only if it lies
                        // beyond the running extreme. Example: with a running confirm range of
                        // 30–50 ms and a batch range of 25–40 ms, the 25 ms item is logged and the
                        // minimum becomes 25; the 40 ms item is not logged.
                        if (orderLogItem2.ConfirmElapseMS > ResponseTimeStatisLogHelper._instance.MaxOrderConfirmElapseMS)
                        {
                            ResponseTimeStatisLogHelper._instance.MaxOrderConfirmElapseMS = orderLogItem2.ConfirmElapseMS;
                            if (set == null)
                            {
                                set = new HashSet<ResponseTimeStatisLogHelper.OrderLogItem>();
                            }
                            set.Add(orderLogItem2);
                        }
                        if (orderLogItem.ConfirmElapseMS < ResponseTimeStatisLogHelper._instance.MinOrderConfirmElapseMS)
                        {
                            ResponseTimeStatisLogHelper._instance.MinOrderConfirmElapseMS = orderLogItem.ConfirmElapseMS;
                            if (set == null)
                            {
                                set = new HashSet<ResponseTimeStatisLogHelper.OrderLogItem>();
                            }
                            set.Add(orderLogItem);
                        }
                        if (orderLogItem4.FirstUpdateElapseMS > ResponseTimeStatisLogHelper._instance.MaxOrderFirstUpdateElapseMS)
                        {
                            ResponseTimeStatisLogHelper._instance.MaxOrderFirstUpdateElapseMS = orderLogItem4.FirstUpdateElapseMS;
                            if (set == null)
                            {
                                set = new HashSet<ResponseTimeStatisLogHelper.OrderLogItem>();
                            }
                            set.Add(orderLogItem4);
                        }
                        if (orderLogItem3.FirstUpdateElapseMS < ResponseTimeStatisLogHelper._instance.MinOrderFirstUpdateElapseMS)
                        {
                            ResponseTimeStatisLogHelper._instance.MinOrderFirstUpdateElapseMS = orderLogItem3.FirstUpdateElapseMS;
                            if (set == null)
                            {
                                set = new HashSet<ResponseTimeStatisLogHelper.OrderLogItem>();
                            }
                            set.Add(orderLogItem3);
                        }
                        // Writes one line per selected item and passes two further lists holding
                        // set.Count null entries. The time of day is written as an integer from
                        // HHmmssfff, so 09:30:15.123 gives 93015123 (leading zero dropped), or -1
                        // if parsing fails. It is followed by ",,", the order number, the source
                        // and both durations rounded to whole milliseconds.
                        if (set != null && set.Count > 0)
                        {
                            // 记录
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_OrderStatis, Enumerable.ToList<string>(new string[set.Count]), Enumerable.ToList<string>(new string[set.Count]), Enumerable.ToList<string>(from x in set
                                                                                                                                                                                                                                    select string.Concat(new string[]
                                                                                                                                                                                                                                    {

                                                                                                                                                                                                                                        ((!int.TryParse(x.BeginTime.ToString("HHmmssfff"), out var tmptime1)) ? -1 : tmptime1).ToString(), ",,",
                                                                                                                                                                                                                                        x.OrderNo, ",",
                                                                                                                                                                                                                                        x.OrderSource, ",",
                                                                                                                                                                                                                                        x.ConfirmElapseMS.ToString("f0"), ",",
                                                                                                                                                                                                                                        x.FirstUpdateElapseMS.ToString("f0")
                                                                                                                                                                                                                                    })));
                            // Counts logged lines. At 50, the window grows to 100, so later
                            // batches are evaluated less often.
                            ResponseTimeStatisLogHelper._instance.OrderLogRecordCount += set.Count;
                            if (ResponseTimeStatisLogHelper._instance.OrderLogRecordCount >= 50)
                            {
                                ResponseTimeStatisLogHelper._instance.OrderLogWindowCount = 100;
                            }
                        }
                    }
                }
                else
                {
                    // A warm-up sample counts as a logged line and is folded into all four running
                    // extremes with Math.Max and Math.Min.
                    ResponseTimeStatisLogHelper._instance.OrderLogRecordCount++;
                    ResponseTimeStatisLogHelper._instance.MaxOrderConfirmElapseMS = Math.Max(ResponseTimeStatisLogHelper._instance.MaxOrderConfirmElapseMS, log.ConfirmElapseMS);
                    ResponseTimeStatisLogHelper._instance.MinOrderConfirmElapseMS = Math.Min(ResponseTimeStatisLogHelper._instance.MinOrderConfirmElapseMS, log.ConfirmElapseMS);
                    ResponseTimeStatisLogHelper._instance.MaxOrderFirstUpdateElapseMS = Math.Max(ResponseTimeStatisLogHelper._instance.MaxOrderFirstUpdateElapseMS, log.FirstUpdateElapseMS);
                    ResponseTimeStatisLogHelper._instance.MinOrderFirstUpdateElapseMS = Math.Min(ResponseTimeStatisLogHelper._instance.MinOrderFirstUpdateElapseMS, log.FirstUpdateElapseMS);
                    int tmptime;
                    // Uses the same line format as the batch path: time as an integer, ",,", order
                    // number, source and the two rounded durations.
                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_OrderStatis, string.Empty, string.Empty, ((!int.TryParse(log.BeginTime.ToString("HHmmssfff"), out tmptime)) ? -1 : tmptime) + ",," + log.OrderNo + "," + log.OrderSource + "," + log.ConfirmElapseMS.ToString("f0") + "," + log.FirstUpdateElapseMS.ToString("f0"));
                }
            }
        });

        /// <summary>
        /// 委托更新，记录第一个更新的时间
        /// </summary>
        /// <param name="orderNos"></param>
        public void OrderUpdate(IList<string> orderNos, DateTime dt)
        {
            if (IsOrderStatisLogEnable)
            {
                // Shares the lock with OrderConfirm, so an update and a confirm for the same order
                // never interleave on one entry.
                lock (this)
                {
                    // The continue statements below skip only the current order number; the
                    // remaining order numbers in the list are still processed.
                    foreach (var orderNo in orderNos)
                    {
                        OrderLogItem log;
                        // No entry means the update arrived before the confirm. Only the update
                        // time is stored, and OrderConfirm later computes both durations from it.
                        if (!LogDic.TryGetValue(orderNo, out log))
                        {
                            log = new OrderLogItem(orderNo);
                            LogDic[orderNo] = log;
                            log.FirstUpdateTime = dt;
                        }
                        else
                        {
                            // A null value marks an order that has already been recorded.
                            if(log == null)
                            {
                                continue;
                            }
                            // The entry was created by an earlier update and has not been
                            // confirmed yet. Its first update time is kept and this update is
                            // ignored.
                            if (log.BeginTime == DateTime.MinValue)
                            {
                                continue;
                            }
                            // Only the first update time counts; later updates reuse it.
                            if (log.FirstUpdateTime == DateTime.MinValue)
                            {
                                log.FirstUpdateTime = dt;
                            }
                            // Example: sent at 10:00:00.000, confirmed at .030 and first updated
                            // at .045 gives 45 ms, which makes the entry complete.
                            log.FirstUpdateElapseMS = (log.FirstUpdateTime - log.BeginTime).TotalMilliseconds;
                            TryRecordLog(orderNo, log);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called while OrderConfirm or OrderUpdate holds lock(this), so the change to LogDic is
        /// made under that lock.
        /// </summary>
        private void TryRecordLog(string orderNo, OrderLogItem log)
        {
            if (log.IsComplete)
            {
                // The key is kept with a null value instead of being removed, so later confirms
                // and updates for the same order number skip it. Each entry is therefore handed to
                // the recorder at most once.
                LogDic[orderNo] = null;
                // Recording runs off the caller's thread. LogDic no longer holds the item, so only
                // this task uses it from here on.
                Task.Run(() => { RecordOrderLog(log); });
            }
        }

        #endregion

        #region 策略统计优化

        /// <summary>
        /// Strategy counterparts of the order counters: lines logged, samples received, batch
        /// window (10, later 100) and the running extremes of confirm time.
        /// </summary>
        private int StrategyLogRecordCount { get; set; }
        private int StrategyLogTotalCount { get; set; }

        private int StrategyLogWindowCount { get; set; } = 10;//测试窗口
        private double MaxStrategyConfirmElapseMS { get; set; } = double.MinValue;//最高耗时
        private double MinStrategyConfirmElapseMS { get; set; } = double.MaxValue;//最低耗时

        /// <summary>
        /// 记录策略的统计信息
        /// </summary>
        private class StrategyLogItem
        {
            public string InstanceID
            {
                get;
                set;
            } = string.Empty;
            /// <summary>
            /// 委托发送时间 
            /// </summary>
            private DateTime _BeginTime = DateTime.MinValue;
            public DateTime BeginTime
            {
                get { return _BeginTime; }
                set { _BeginTime = value; }
            }
            /// <summary>
            /// 策略确认耗用时
            /// </summary>
            private double _ConfirmElapseMS = Double.NaN;
            public double ConfirmElapseMS
            {
                get { return _ConfirmElapseMS; }
                set { _ConfirmElapseMS = value; }
            }
        }

        /// <summary>
        /// 缓存记录
        /// </summary>
        private List<StrategyLogItem> _CacheStrategyLogs = new List<StrategyLogItem>();
        /// <summary>
        /// Follows the same scheme as RecordOrderLog with a single measure. The first two samples
        /// are logged directly; later ones are buffered, and each batch logs only items beyond the
        /// running minimum or maximum, all under the lock on _CacheStrategyLogs.
        /// </summary>
        private Action<StrategyLogItem> RecordStrategyConfirm { get; set; } = new Action<StrategyLogItem>((ResponseTimeStatisLogHelper.StrategyLogItem log) =>
        {
            lock (ResponseTimeStatisLogHelper._instance._CacheStrategyLogs)
            {
                ResponseTimeStatisLogHelper._instance.StrategyLogTotalCount++;
                if (ResponseTimeStatisLogHelper._instance.StrategyLogTotalCount > 2)
                {
                    ResponseTimeStatisLogHelper._instance._CacheStrategyLogs.Add(log);
                    // As in the order path, this buffer is cleared once a batch has been
                    // evaluated.
                    if (ResponseTimeStatisLogHelper._instance._CacheStrategyLogs.Count >= ResponseTimeStatisLogHelper._instance.StrategyLogWindowCount)
                    {
                        // 准备数据
                        List<ResponseTimeStatisLogHelper.StrategyLogItem> list = ResponseTimeStatisLogHelper._instance._CacheStrategyLogs.OrderBy((ResponseTimeStatisLogHelper.StrategyLogItem x) => x.ConfirmElapseMS).ToList<ResponseTimeStatisLogHelper.StrategyLogItem>();
                        ResponseTimeStatisLogHelper._instance._CacheStrategyLogs.Clear();
                        // The ascending order puts the fastest confirmation first and the slowest
                        // last.
                        ResponseTimeStatisLogHelper.StrategyLogItem strategyLogItem = list[0];
                        ResponseTimeStatisLogHelper.StrategyLogItem strategyLogItem2 = list[list.Count - 1];
                        ISet<ResponseTimeStatisLogHelper.StrategyLogItem> set = null;
                        if (strategyLogItem2.ConfirmElapseMS > ResponseTimeStatisLogHelper._instance.MaxStrategyConfirmElapseMS)
                        {
                            ResponseTimeStatisLogHelper._instance.MaxStrategyConfirmElapseMS = strategyLogItem2.ConfirmElapseMS;
                            if (set == null)
                            {
                                set = new HashSet<ResponseTimeStatisLogHelper.StrategyLogItem>();
                            }
                            set.Add(strategyLogItem2);
                        }
                        if (strategyLogItem.ConfirmElapseMS < ResponseTimeStatisLogHelper._instance.MinStrategyConfirmElapseMS)
                        {
                            ResponseTimeStatisLogHelper._instance.MinStrategyConfirmElapseMS = strategyLogItem.ConfirmElapseMS;
                            if (set == null)
                            {
                                set = new HashSet<ResponseTimeStatisLogHelper.StrategyLogItem>();
                            }
                            set.Add(strategyLogItem);
                        }
                        // Each line holds the time as an integer from HHmmssfff, ",,", the
                        // instance ID, its prefix before '@' from GetStrategyType, the confirm
                        // duration in whole milliseconds and a trailing comma.
                        if (set != null && set.Count > 0)
                        {
                            // 记录
                            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_StrategyStatis, Enumerable.ToList<string>(new string[set.Count]), Enumerable.ToList<string>(new string[set.Count]), Enumerable.ToList<string>(from x in set
                                                                                                                                                                                                                     select string.Concat(new string[]
                                                                                                                                                                                                                     {
                                                                                                                                                                                                                     (!int.TryParse(x.BeginTime.ToString("HHmmssfff"), out var num) ? -1 : num).ToString(), ",,",
                                                                                                                                                                                                                         x.InstanceID, ",",
                                                                                                                                                                                                                         GetStrategyType(x.InstanceID), ",",
                                                                                                                                                                                                                         x.ConfirmElapseMS.ToString("f0"), ","
                                                                                                                                                                                                                     })));
                            ResponseTimeStatisLogHelper._instance.StrategyLogRecordCount += set.Count;
                            // After 50 logged lines, the strategy window grows from 10 to 100.
                            if (ResponseTimeStatisLogHelper._instance.StrategyLogRecordCount >= 50)
                            {
                                ResponseTimeStatisLogHelper._instance.StrategyLogWindowCount = 100;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // 直接记录
                    ResponseTimeStatisLogHelper._instance.StrategyLogRecordCount++;
                    // Warm-up samples are counted as logged and seed the running extremes
                    // directly.
                    ResponseTimeStatisLogHelper._instance.MaxStrategyConfirmElapseMS = Math.Max(ResponseTimeStatisLogHelper._instance.MaxStrategyConfirmElapseMS, log.ConfirmElapseMS);
                    ResponseTimeStatisLogHelper._instance.MinStrategyConfirmElapseMS = Math.Min(ResponseTimeStatisLogHelper._instance.MinStrategyConfirmElapseMS, log.ConfirmElapseMS);
                    int num2;
                    ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_StrategyStatis, string.Empty, string.Empty, ((!int.TryParse(log.BeginTime.ToString("HHmmssfff"), out num2)) ? -1 : num2) + ",," + log.InstanceID + "," + ResponseTimeStatisLogHelper.GetStrategyType(log.InstanceID) + "," + log.ConfirmElapseMS.ToString("f0") + ",");
                }
            }
        });

        /// <summary>
        /// 策略信号发出和确认
        /// </summary>
        /// <param name="beginTime"></param>
        /// <param name="instanceID"></param>
        public void StrategyConfirm(DateTime beginTime, string instanceID)
        {
            // When strategy statistics are off, no item is built and no task is started.
            if (IsStratgyStatisLogEnable)
            {
                // The duration is measured against the clock at the moment of this call, so the
                // value reflects the confirmation time only if the call is made then. Each call
                // stands alone; nothing is paired by instance ID as orders are paired in LogDic.
                var item = new StrategyLogItem()
                {
                    InstanceID = instanceID,
                    BeginTime = beginTime,
                    ConfirmElapseMS = (DateTime.Now - beginTime).TotalMilliseconds
                };
                // Buffering, comparison and logging run on the thread pool under the recorder's
                // own lock.
                Task.Run(() => { RecordStrategyConfirm(item); });
            }
        }
        /// <summary>
        /// Logs each sample immediately, with no buffering, counting or extremes. The leading ",,"
        /// leaves the first two fields empty, and the duration uses default double formatting, so
        /// 12.5 stays 12.5 rather than being rounded.
        /// </summary>
        private Action<double, string> RecordDummyElapse = ((double elapsedMs, string errMsg) =>
        {
            ClientUsageLogDetail.GetInstance().AppendLog(ClientUsageLogKey.Detail_DummyStatis, string.Empty, string.Empty, ",," + errMsg + ",," + elapsedMs + ",");
        });
        /// <summary>
        /// 记录模拟器发送时间
        /// </summary>
        /// <param name="elapsedMs"></param>
        /// <param name="errMsg"></param>
        public void DummyElapse(double elapsedMs, string errMsg)
        {
            if (!IsDummyStatisLogEnable)
            {
                return;
            }
            // NaN is replaced by 0 so the logged line always carries a number.
            double elapsed = double.IsNaN(elapsedMs) ? 0 : elapsedMs;
            Task.Run(() => { RecordDummyElapse(elapsed, errMsg); });
        }
        #endregion
    }
}
