namespace WCATSWPF.Common
{
    /// <summary>
    /// 坐标方向
    /// </summary>
    public enum CoordinateType
    {
        /// <summary>
        /// Left, Center and Right are horizontal positions; Top and Bottom are vertical.
        /// </summary>
        Left,
        Center,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// The side of the layout where a panel is placed.
    /// </summary>
    public enum LayoutLocation
    {
        Left,
        Top,
        Right,
        Bottom
    }

    /// <summary>
    /// 屏幕方向
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>
        /// The four screen rotations, with flipped variants turned 180 degrees.
        /// </summary>
        Landscape,
        Portrait,
        LandscapeFlipped,
        PortraitFlipped
    }

    /// <summary>
    /// 执行函数结果类型
    /// </summary>
    internal enum FuncResultType
    {
        /// <summary>
        /// 无操作函数
        /// </summary>
        NoneFunc,
        /// <summary>
        /// 需要等待
        /// </summary>
        NeedWait,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 成功
        /// </summary>
        Success
    }
}
