using System.Windows;

namespace WCATSWPF.View.SplashScreen
{
    /// <summary>
    /// The window SplashScreenContainer shows: the parameter's message, with a busy bar when it
    /// names no message box image.
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
        }
    }
}
