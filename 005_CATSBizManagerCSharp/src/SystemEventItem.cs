using System;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 系统事件项
    /// </summary>
    public class SystemEventItem
    {
        /// <summary>
        /// 来源
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 级别
        /// VERBOSE, 运行时日志
        /// DEBUG, 调试日志
        /// INFO-1~3, 信息日志
        /// WARN, 警告日志
        /// ERROR, 错误日志
        /// FATAL 致命错误
        /// </summary>
        public string Level { get; set; }
        /// <summary>
        /// 组件名称
        /// </summary>
        public string Component { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Time { get; set; }
    }
}
