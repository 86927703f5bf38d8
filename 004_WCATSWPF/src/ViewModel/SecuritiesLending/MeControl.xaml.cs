/*
 * Shows the given text as a message labelled "我", and draws the bd element with high-quality
 * bitmap scaling.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// MeControl.xaml 的交互逻辑
    /// </summary>
    public partial class MeControl : UserControl
    {
        public MeControl(string text)
        {
            InitializeComponent();
            Te.Text = text;
            RenderOptions.SetBitmapScalingMode(bd, BitmapScalingMode.HighQuality);
            UName.Text = "我";
        }
    }
}
