using System;

namespace WCATSWPF.Common.Mvvm
{
    /// <summary>
    /// 行为调用器工厂
    /// </summary>
    public interface IActionInvokerFactory
    {
        /// <summary>
        /// 创建行为调用器
        /// </summary>
        /// <typeparam name="TMessage">消息类型</typeparam>
        /// <param name="recipient">注册对象引用</param>
        /// <param name="action">行为代理</param>
        /// <returns></returns>
        IActionInvoker CreateActionInvoker<TMessage>(object recipient, Action<TMessage> action);
    }
}
