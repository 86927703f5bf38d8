namespace WCATSWPF.Common.Threads
{
    /// <summary>
    /// 对象状态, 一般情况当前状态位置与下一个状态位置同步
    /// </summary>
    public enum TObjectKind
    {
        /// <summary>
        /// 空
        /// </summary>
        None,
        /// <summary>
        /// 运行中
        /// </summary>
        Runing,
        /// <summary>
        /// 暂停
        /// </summary>
        Pause,
        /// <summary>
        /// 停止
        /// </summary>
        Stop,
        /// <summary>
        /// 线程终止
        /// </summary>
        Abort,
        /// <summary>
        /// 终止成功
        /// </summary>
        End
    }
}
