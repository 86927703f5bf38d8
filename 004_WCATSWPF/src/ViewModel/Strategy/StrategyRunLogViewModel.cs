/*
 * Holds one strategy log entry (its level, message and time) as plain auto-properties that raise
 * no change notifications.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>策略运行中的日志</summary>
    public class StrategyRunLogViewModel : BindableBase
    {
        public int Level { get; set; }

        public string Message { get; set; }

        public DateTime Time { get; set; }
    }
}
