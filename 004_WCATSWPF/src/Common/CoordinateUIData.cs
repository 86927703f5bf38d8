namespace WCATSWPF.Common;

#region 数据结构
/// <summary>
/// 坐标 + 数据
/// </summary>
public class CoordinateUIData
{
    /// <summary>
    /// Coordinates default to measuring from the left and top edges.
    /// </summary>
    public CoordinateUIData(IUIData data, double x, double y)
    {
        Data = data;
        X = x;
        Y = y;
        XType = CoordinateType.Left;
        YType = CoordinateType.Top;
    }

    /// <summary>
    /// 数据
    /// </summary>
    public IUIData Data { get; private set; }
    /// <summary>
    /// 坐标X
    /// </summary>
    public double X { get; set; }
    /// <summary>
    /// 坐标Y
    /// </summary>
    public double Y { get; set; }

    /// <summary>
    /// X坐标的类型
    /// </summary>
    public CoordinateType XType { get; set; }
    /// <summary>
    /// Y坐标的类型
    /// </summary>
    public CoordinateType YType { get; set; }

    /// <summary>
    /// Shows the data's text so lists and debugging display the content instead of the type name.
    /// </summary>
    public override string ToString()
    {
        if (Data != null)
        {
            return Data.ToString();
        }
        return base.ToString();
    }
}
#endregion
