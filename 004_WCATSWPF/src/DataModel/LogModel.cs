using System;
using WCATSWPF.Const;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// Log基础数据
    /// </summary>
    public class LogModel
    {
        /// <summary>
        /// Time
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Source
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// LevelValue
        /// </summary>
        public int LevelValue { get; set; }

        /// <summary>
        /// Level
        /// </summary>
        public LogLevel Level
        {
            // The cast does not check range, so a LevelValue with no matching LogLevel member
            // comes back as an unnamed enum value rather than failing.
            get { return (LogLevel)LevelValue; }
        }

        /// <summary>
        /// 是不是交易消息
        /// </summary>
        public bool IsEventLog { get; set; }
    }
}
