using System.Windows.Media;

namespace WCATSWPF.Common
{
    /// <summary>
    /// 界面展示数据
    /// </summary>
    public interface IUIData
    {
        /// <summary>
        /// 值
        /// </summary>
        double Value { get; }
        /// <summary>
        /// 刷子
        /// </summary>
        Brush Brush { get; }
    }
}
