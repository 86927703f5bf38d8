/*
 * Hosts the updater view. App sets the window's Content to a MainWindowViewModel, and the Loaded
 * handler runs that model's LoadCommand with no parameter.
 */
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common;
using System.Windows.Controls.Primitives;
using CATSUpdateDll.Localization;
using CATSUpdateDll;

namespace CATSUpdater
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If Content is not a MainWindowViewModel, the ?. skips the call and no load is started.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (Content as MainWindowViewModel)?.LoadCommand.Execute(null);
        }
    }
}
