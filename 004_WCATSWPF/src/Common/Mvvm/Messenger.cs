/*
 * Keeps one locked list of registrations, each pairing a message type and token with an invoker
 * that holds the recipient and its action. Send picks the matching registrations under the lock
 * and runs them after releasing it, so handlers never run while the lock is held. A registration
 * added during a send misses that message, and one cleared meanwhile is skipped by its IsCleared
 * check. Unregister marks matching invokers cleared and drops those from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WCATSWPF.Common.Mvvm
{
    /// <summary>
    /// Hands messages from senders to the recipients registered for their type and token: a
    /// recipient registered with a token gets only messages sent with an equal token (null matches
    /// null). With receiveInheritedMessages a registration also gets messages of derived types.
    /// Registrations hold their recipient until it unregisters.
    /// </summary>
    public class Messenger : IMessenger
    {
        /// <summary>
        /// One entry per Register call; duplicates are kept, so registering the same recipient and
        /// action twice runs the action twice per message.
        /// </summary>
        private sealed class Registration
        {
            public Type MessageType;
            public object Token;
            public bool ReceiveInheritedMessages;
            public IActionInvoker Invoker;
        }

        /// <summary>
        /// Lets Remove see whether ClearIfMatched took effect; Remove casts every invoker to it, so
        /// each invoker must come from this class's factory.
        /// </summary>
        private interface IClearableInvoker : IActionInvoker
        {
            bool IsCleared { get; }
        }

        private sealed class ActionInvoker<TMessage> : IClearableInvoker
        {
            private readonly Action<TMessage> _action;

            public ActionInvoker(object recipient, Action<TMessage> action)
            {
                Target = recipient;
                _action = action;
            }

            public object Target { get; private set; }

            public bool IsCleared { get; private set; }

            public void ExecuteIfMatched(Type messageTargetType, object parameter)
            {
                // A null target type reaches every recipient; otherwise the recipient must be an
                // instance of it, so a target of typeof(Window) reaches a recipient deriving from
                // Window, and a null recipient is never reached.
                if (!IsCleared && (messageTargetType == null || (Target != null && messageTargetType.IsInstanceOfType(Target))))
                {
                    // The cast holds because Send only picks registrations whose message type is
                    // the sent type or, with inherited messages, a base of it.
                    _action((TMessage)parameter);
                }
            }

            public void ClearIfMatched(Delegate action, object recipient)
            {
                // Clears only for the same recipient instance; a null action clears any action of
                // that recipient, otherwise the delegate must equal the registered one (same
                // method and target).
                if (ReferenceEquals(Target, recipient) && (action == null || action.Equals(_action)))
                {
                    IsCleared = true;
                }
            }
        }

        private sealed class InvokerFactory : IActionInvokerFactory
        {
            public IActionInvoker CreateActionInvoker<TMessage>(object recipient, Action<TMessage> action)
            {
                return new ActionInvoker<TMessage>(recipient, action);
            }
        }

        /// <summary>
        /// Shared instance for app-wide messages; each separate Messenger keeps its own list.
        /// </summary>
        private static readonly Messenger _default = new Messenger();
        private readonly object _lock = new object();
        private readonly List<Registration> _registrations = new List<Registration>();
        private readonly IActionInvokerFactory _factory = new InvokerFactory();

        public static Messenger Default
        {
            get { return _default; }
        }

        public void Register<TMessage>(object recipient, object token, bool receiveInheritedMessages, Action<TMessage> action)
        {
            var registration = new Registration
            {
                MessageType = typeof(TMessage),
                Token = token,
                ReceiveInheritedMessages = receiveInheritedMessages,
                Invoker = _factory.CreateActionInvoker(recipient, action),
            };
            lock (_lock)
            {
                _registrations.Add(registration);
            }
        }

        public void Send<TMessage>(TMessage message, Type messageTargetType, object token)
        {
            List<Registration> matched;
            lock (_lock)
            {
                // Tokens compare with object.Equals, so two null tokens match and a tokened
                // registration never gets untokened sends. The static TMessage is matched, not the
                // message's runtime type: a registration for object with inherited messages gets
                // every send, one for string without it only Send<string>.
                matched = _registrations.Where(r => Equals(r.Token, token)
                    && (r.MessageType == typeof(TMessage) || (r.ReceiveInheritedMessages && r.MessageType.IsAssignableFrom(typeof(TMessage))))).ToList();
            }
            foreach (var registration in matched)
            {
                registration.Invoker.ExecuteIfMatched(messageTargetType, message);
            }
        }

        public void Unregister(object recipient)
        {
            // A null action clears every registration of the recipient, for any type and token.
            Remove(r => ReferenceEquals(r.Invoker.Target, recipient), null, recipient);
        }

        public void Unregister<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            // The type must match exactly here, unlike the inherited matching in Send.
            Remove(r => r.MessageType == typeof(TMessage) && Equals(r.Token, token) && ReferenceEquals(r.Invoker.Target, recipient), action, recipient);
        }

        private void Remove(Func<Registration, bool> match, Delegate action, object recipient)
        {
            lock (_lock)
            {
                // ToList copies the matches so removing from the list does not break the
                // enumeration.
                foreach (var registration in _registrations.Where(match).ToList())
                {
                    registration.Invoker.ClearIfMatched(action, recipient);
                    // Only a registration whose action matched is removed; others of the same
                    // recipient stay.
                    if (((IClearableInvoker)registration.Invoker).IsCleared)
                    {
                        _registrations.Remove(registration);
                    }
                }
            }
        }
    }
}
