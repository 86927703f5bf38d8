namespace WCATSWPF.Const
{
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// 调试日志
        /// </summary>
        Debug = 1,
        /// <summary>
        /// 信息日志
        /// </summary>
        Info = 2,
        /// <summary>
        /// 警告日志
        /// </summary>
        Warn = 3,
        /// <summary>
        /// 错误日志
        /// </summary>
        Error = 4,
        /// <summary>
        /// 关键错误日志
        /// </summary>
        Fatal = 5,
        /// <summary>
        /// Other names the callers give the levels; None logs nothing.
        /// </summary>
        None = 0,
        Verbose = Debug,
        DEBUG = Debug,
        INFO = Info,
        Warning = Warn,
        ERROR = Error
    }
}
