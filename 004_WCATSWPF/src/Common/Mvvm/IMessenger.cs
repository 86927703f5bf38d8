using System;

namespace WCATSWPF.Common.Mvvm
{
    /// <summary>
    /// 消息代理接口
    /// </summary>
    public interface IMessenger
    {
        /// <summary>
        /// 注册指定消息类型的行为代理
        /// </summary>
        /// <typeparam name="TMessage">消息类型</typeparam>
        /// <param name="recipient">注册对象</param>
        /// <param name="token">令牌</param>
        /// <param name="receiveInheritedMessages">是否需要接受派生消息</param>
        /// <param name="action">行为代理</param>
        void Register<TMessage>(object recipient, object token, bool receiveInheritedMessages, Action<TMessage> action);

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <typeparam name="TMessage">消息类型</typeparam>
        /// <param name="message">消息</param>
        /// <param name="messageTargetType">消息目标类型</param>
        /// <param name="token">令牌</param>
        void Send<TMessage>(TMessage message, Type messageTargetType, object token);

        /// <summary>
        /// 清除所有已注册的消息
        /// </summary>
        /// <param name="recipient">已注册的指定对象</param>
        void Unregister(object recipient);

        /// <summary>
        /// 清除指定消息类型的匹配行为代理
        /// </summary>
        /// <typeparam name="TMessage">消息类型</typeparam>
        /// <param name="recipient">已注册的指定对象</param>
        /// <param name="token">令牌</param>
        /// <param name="action">行为代理</param>
        void Unregister<TMessage>(object recipient, object token, Action<TMessage> action);
    }
}
