using System.Windows.Controls;
using System.Windows;

namespace WCATSWPF.Common.Behaviors
{
    /// <summary>
    /// 行类型
    /// </summary>
    public enum RowType
    {
        /// <summary>
        /// ListBox
        /// </summary>
        ListBox,
        /// <summary>
        /// DataGrid，右键需要鼠标在该行上才能选中
        /// </summary>
        DataGrid
    }
}
