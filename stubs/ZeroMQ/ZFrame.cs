// Stands in for ZeroMQ.ZFrame of clrzmq4 (not served here): one frame of a message, its bytes
// and a read position; strings are UTF-8 as clrzmq4's default encoding.
using System;
using System.Text;

namespace ZeroMQ
{
    public class ZFrame
    {
        private readonly byte[] _data;
        private int _position;

        public ZFrame(string str)
            : this(Encoding.UTF8.GetBytes(str ?? string.Empty))
        {
        }

        internal ZFrame(byte[] data)
        {
            _data = data ?? Array.Empty<byte>();
        }

        internal byte[] Data => _data;

        public static ZFrame CopyFrom(ZFrame frame)
        {
            return new ZFrame((byte[])frame._data.Clone());
        }

        /// <summary>Reads the rest of the frame from the read position as a UTF-8 string.</summary>
        public string ReadString()
        {
            string s = Encoding.UTF8.GetString(_data, _position, _data.Length - _position);
            _position = _data.Length;
            return s;
        }
    }
}
