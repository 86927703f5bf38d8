using System;

namespace WCATSWPF.ViewModel.Strategy.StrategyConditionTrade
{
    /// <summary>
    /// Raises TriggerEvent with an int and a string when the condition fires; Stop should be
    /// callable after a failed Start.
    /// </summary>
    public interface IConditionTrigger
    {
        /// <summary>
        /// 条件触发器的触发事件
        /// </summary>
        event Action<int, string> TriggerEvent;

        /// <summary>
        /// 启动触发器
        /// </summary>
        /// <returns>启动结果，true=启动成功；false=启动失败</returns>
        bool Start();

        /// <summary>
        /// 停止触发器
        /// </summary>
        void Stop();
    }
}
