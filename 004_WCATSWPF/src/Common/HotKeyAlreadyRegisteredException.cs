/*
 * Exception that carries the HotKey whose registration was refused because it is already taken.
 * Both public constructors set HotKey, but the serialization constructor restores only the base
 * exception data and does not restore HotKey.
 */
using System;
using System.Runtime.Serialization;

namespace WCATSWPF.Common
{
    [Serializable]
    public class HotKeyAlreadyRegisteredException : Exception
    {
        public HotKey HotKey { get; set; }

        public HotKeyAlreadyRegisteredException(string message, HotKey hotKey) : base(message)
        {
            this.HotKey = hotKey;
        }

        public HotKeyAlreadyRegisteredException(string message, HotKey hotKey, Exception inner) : base(message, inner)
        {
            this.HotKey = hotKey;
        }

        protected HotKeyAlreadyRegisteredException(
         SerializationInfo info,
         StreamingContext context) : base(info, context)
        { }
    }
}
