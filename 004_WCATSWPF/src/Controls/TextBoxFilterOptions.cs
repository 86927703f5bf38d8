/*
 * Bit flags for text box input filtering; each value is a power of two, so options combine with
 * bitwise OR.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.Controls
{
    [Flags]
    public enum TextBoxFilterOptions
    {
        None = 0x00,
        Numeric = 0x01,
        Character = 0x02,
        Dot = 0x04,
        Other = 0x08
    }
}
