// Stands in for ZeroMQ.ZError and ZeroMQ.ZException of clrzmq4 (not served here): the error a
// socket call ends with, by number as the Windows build of libzmq gives it, and the exception
// that carries it.
using System;
using NetMQ;

namespace ZeroMQ
{
    public sealed class ZError
    {
        public static readonly ZError None = new ZError(0, "None", string.Empty);
        public static readonly ZError EAGAIN = new ZError(11, "EAGAIN", "Resource temporarily unavailable");
        public static readonly ZError EADDRINUSE = new ZError(100, "EADDRINUSE", "Address in use");

        private ZError(int number, string name, string text)
        {
            Number = number;
            Name = name;
            Text = text;
        }

        public int Number { get; }

        public string Name { get; }

        public string Text { get; }

        internal static ZError From(NetMQException e)
        {
            switch (e.ErrorCode)
            {
                case ErrorCode.AddressAlreadyInUse:
                    return EADDRINUSE;
                case ErrorCode.TryAgain:
                    return EAGAIN;
                default:
                    // Codes other than these two become a new error numbered and named after
                    // NetMQ's ErrorCode rather than a libzmq errno, and it compares equal to any
                    // ZError with that number.
                    return new ZError((int)e.ErrorCode, e.ErrorCode.ToString(), e.Message);
            }
        }

        public static bool operator ==(ZError left, ZError right)
        {
            if (ReferenceEquals(left, right))
                return true;
            if (left is null || right is null)
                return false;
            return left.Number == right.Number;
        }

        public static bool operator !=(ZError left, ZError right) => !(left == right);

        public override bool Equals(object obj) => obj is ZError other && other.Number == Number;

        public override int GetHashCode() => Number;

        public override string ToString() => Name + "(" + Number + "): " + Text;
    }

    public class ZException : Exception
    {
        public ZException(ZError error, string message = null, Exception inner = null)
            : base((message ?? error.Name) + ": " + error.Text, inner)
        {
            Error = error;
        }

        public ZError Error { get; }

        public int ErrNo => Error.Number;
    }
}
