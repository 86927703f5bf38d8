/*
 * Each overload forwards to IMessenger with receiveInheritedMessages false and, for sends, a null
 * target type so every matching recipient gets the message; overloads without a token pass null,
 * which reaches only registrations also made without a token.
 */
using System;

namespace WCATSWPF.Common.Mvvm
{
    /// <summary>The short forms of registering and sending: exact message type, any recipient type.</summary>
    public static class MessengerExtensions
    {
        public static void Register<TMessage>(this IMessenger messenger, object recipient, object token, Action<TMessage> action)
        {
            messenger.Register(recipient, token, false, action);
        }

        public static void Register<TMessage>(this IMessenger messenger, object recipient, Action<TMessage> action)
        {
            messenger.Register(recipient, null, false, action);
        }

        public static void Send<TMessage>(this IMessenger messenger, TMessage message, object token)
        {
            messenger.Send(message, null, token);
        }

        public static void Send<TMessage>(this IMessenger messenger, TMessage message)
        {
            messenger.Send(message, null, null);
        }
    }
}
