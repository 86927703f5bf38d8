/*
 * Shows the given text and sets Fant bitmap scaling on Image; InitializeComponent runs first so
 * the XAML-named elements exist before use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public partial class RobotControl : UserControl
    {
        public RobotControl(string text)
        {
            InitializeComponent();
            Te.Text = text;
            RenderOptions.SetBitmapScalingMode(Image, BitmapScalingMode.Fant);
        }
    }
}
