// Stands in for CATS_CLA.WINDOWPLACEMENT of CATS_CLA (not served): the Win32 WINDOWPLACEMENT
// record in its native layout, for GetWindowPlacement/SetWindowPlacement. The normal position is
// a Win32 RECT (left, top, right, bottom) read and set as X, Y, Width, Height.
using System.Runtime.InteropServices;

namespace CATS_CLA
{
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public PlacementPoint ptMinPosition;
        public PlacementPoint ptMaxPosition;
        public PlacementRect rcNormalPosition;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PlacementPoint
    {
        public int X;
        public int Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct PlacementRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>Moving X keeps the width.</summary>
        public int X
        {
            get => Left;
            set
            {
                Right += value - Left;
                Left = value;
            }
        }

        /// <summary>Moving Y keeps the height.</summary>
        public int Y
        {
            get => Top;
            set
            {
                Bottom += value - Top;
                Top = value;
            }
        }

        public int Width
        {
            get => Right - Left;
            set => Right = Left + value;
        }

        public int Height
        {
            get => Bottom - Top;
            set => Bottom = Top + value;
        }
    }
}
