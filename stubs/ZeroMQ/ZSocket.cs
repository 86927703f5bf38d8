// Stands in for ZeroMQ.ZSocket, ZSocketType, ZSocketOption and ZSocketFlags of clrzmq4 (not
// served here): a ROUTER or PUB socket that binds, sends and receives multi-frame messages
// through a NetMQ socket.
using System;
using System.Collections.Generic;
using System.Threading;
using NetMQ;
using NetMQ.Sockets;

namespace ZeroMQ
{
    public enum ZSocketType
    {
        PUB = 1,
        ROUTER = 6,
    }

    public enum ZSocketOption
    {
        RCVTIMEO = 27,
    }

    [Flags]
    public enum ZSocketFlags
    {
        None = 0,
        DontWait = 1,
        More = 2,
    }

    public class ZSocket : IDisposable
    {
        private readonly NetMQSocket _socket;

        /// <summary>Receive timeout in milliseconds; -1 waits for ever.</summary>
        private int _receiveTimeout = -1;

        public ZSocket(ZContext context, ZSocketType socketType)
        {
            switch (socketType)
            {
                case ZSocketType.PUB:
                    _socket = new PublisherSocket();
                    break;
                case ZSocketType.ROUTER:
                    _socket = new RouterSocket();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(socketType));
            }
        }

        public bool SetOption(ZSocketOption option, int value)
        {
            switch (option)
            {
                case ZSocketOption.RCVTIMEO:
                    _receiveTimeout = value;
                    return true;
                default:
                    return false;
            }
        }

        public void Bind(string endpoint)
        {
            try
            {
                _socket.Bind(endpoint);
            }
            catch (NetMQException e)
            {
                throw new ZException(ZError.From(e), "zmq_bind", e);
            }
        }

        /// <summary>
        /// Receives the next message, at most framesToReceive frames of it. When none comes within
        /// the receive timeout (or at once with DontWait) it returns null with EAGAIN.
        /// </summary>
        public IEnumerable<ZFrame> ReceiveFrames(int framesToReceive, ZSocketFlags flags, out ZError error)
        {
            var frames = new List<ZFrame>();
            try
            {
                byte[] data;
                bool more;
                TimeSpan timeout = (flags & ZSocketFlags.DontWait) != 0 || _receiveTimeout == 0
                    ? TimeSpan.Zero
                    : _receiveTimeout < 0 ? Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(_receiveTimeout);
                if (!_socket.TryReceiveFrameBytes(timeout, out data, out more))
                {
                    error = ZError.EAGAIN;
                    return null;
                }
                frames.Add(new ZFrame(data));
                // The frames of one message arrive together: the rest are there already.
                while (more && frames.Count < framesToReceive)
                {
                    data = _socket.ReceiveFrameBytes(out more);
                    frames.Add(new ZFrame(data));
                }
            }
            catch (NetMQException e)
            {
                error = ZError.From(e);
                return null;
            }
            error = ZError.None;
            return frames;
        }

        /// <summary>Sends the frames as one message.</summary>
        public void Send(IEnumerable<ZFrame> frames)
        {
            var list = new List<ZFrame>(frames);
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (i < list.Count - 1)
                        _socket.SendMoreFrame(list[i].Data);
                    else
                        _socket.SendFrame(list[i].Data);
                }
            }
            catch (NetMQException e)
            {
                throw new ZException(ZError.From(e), "zmq_msg_send", e);
            }
        }

        public void Dispose()
        {
            _socket.Dispose();
        }
    }
}
