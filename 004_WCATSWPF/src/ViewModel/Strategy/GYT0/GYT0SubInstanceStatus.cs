using System.Linq.Expressions;
using System.Windows;
using WCATSWPF.Contracts;
using WCATSWPF.DataService;
using WCATSWPF.ViewModel.Mine;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    /// <summary>
    /// Pending, Running, PendingStop and Stopped follow the lifecycle order. Unknown = 0 is the
    /// default.
    /// </summary>
    public enum GYT0SubInstanceStatus
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 待办
        /// </summary>
        Pending = 1,
        /// <summary>
        /// 执行中
        /// </summary>
        Running = 2,
        /// <summary>
        /// 待停止
        /// </summary>
        PendingStop = 3,
        /// <summary>
        /// 已停止
        /// </summary>
        Stopped = 4
    } 
}
