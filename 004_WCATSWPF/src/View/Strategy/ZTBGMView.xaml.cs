/*
 * Code-behind for a user control; the constructor loads its XAML layout.
 */
using System.Windows.Controls;

namespace WCATSWPF.View.Strategy
{
    /// <summary>
    /// 주도테마
    /// </summary>
    public partial class ZTBGMView : UserControl
    {
        public ZTBGMView()
        {
            InitializeComponent();
        }
    }
}
