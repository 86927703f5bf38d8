/*
 * Builds two dialog windows, each owned by the application's main window, centred on it, fixed in
 * size, kept out of the taskbar and given the view model as content. They differ only in size:
 * 800×580 for GetWindow and 500×750 for GetUpdateWindow. Callers set the title and show the
 * window.
 */
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.PairTrading3
{
    public static class PairTrading3Helpers
    {
        public static DefaultWindow GetWindow(object vm)
        {
            DefaultWindow win = new DefaultWindow
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 800d,
                Height = 580d,
                Content = vm
            };

            return win;
        }

        public static DefaultWindow GetUpdateWindow(object vm)
        {
            DefaultWindow win = new DefaultWindow
            {
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 500d,
                Height = 750d,
                Content = vm
            };

            return win;
        }
    }
}
