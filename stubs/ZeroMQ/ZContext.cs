// Stands in for ZeroMQ.ZContext of clrzmq4 (not served here). NetMQ keeps one context per
// process by itself, so this one only marks the scope the sockets are made in.
using System;

namespace ZeroMQ
{
    public class ZContext : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
