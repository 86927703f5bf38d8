/*
 * Event data that carries the HotKey the event is about.
 */
using System;

namespace WCATSWPF.Common
{
    public class HotKeyEventArgs : EventArgs
    {
        public HotKey HotKey { get; set; }

        public HotKeyEventArgs(HotKey hotKey)
        {
            this.HotKey = hotKey;
        }
    }
}
