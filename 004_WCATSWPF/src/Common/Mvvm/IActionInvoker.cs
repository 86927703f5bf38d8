using System;

namespace WCATSWPF.Common.Mvvm
{
    /// <summary>
    /// 行为调用器接口
    /// </summary>
    public interface IActionInvoker
    {
        /// <summary>
        /// 调用目标的对象
        /// </summary>
        object Target { get; }

        /// <summary>
        /// 执行与消息类型匹配的注册行为
        /// </summary>
        /// <param name="messageTargetType">消息类型</param>
        /// <param name="parameter">参数</param>
        void ExecuteIfMatched(Type messageTargetType, object parameter);

        /// <summary>
        /// 对指定代理下的对象的匹配方法进行清除
        /// </summary>
        /// <param name="action">代理</param>
        /// <param name="recipient">对象</param>
        void ClearIfMatched(Delegate action, object recipient);
    }
}
