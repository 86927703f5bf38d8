using System;
using System.Runtime.InteropServices;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// Flashes a window's caption and taskbar button (user32 FlashWindowEx) to draw the user to an
    /// alert or a confirmation waiting in it; the flashing stops when the window comes to the front.
    /// </summary>
    public static class FlashWindowHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        private const uint FLASHW_ALL = 3;
        private const uint FLASHW_TIMERNOFG = 12;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        public static bool Flash(IntPtr hwnd)
        {
            var info = new FLASHWINFO
            {
                cbSize = (uint)Marshal.SizeOf<FLASHWINFO>(),
                hwnd = hwnd,
                dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG,
                uCount = uint.MaxValue,
                dwTimeout = 0
            };
            return FlashWindowEx(ref info);
        }
    }
}
