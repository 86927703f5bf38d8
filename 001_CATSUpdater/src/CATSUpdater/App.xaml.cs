/*
 * Starts the updater's WPF application. Before any window exists, it passes its own assembly
 * location and the fourth raw command-line entry to Helpers.Initialize. On Startup it builds a
 * MainWindowViewModel from the first two startup arguments and shows it as the content of the main
 * window.
 */
using System;
using System.IO;
using System.Reflection;

using CATSUpdateDll;
using CATSUpdateDll.Localization;

using System.Windows;

namespace CATSUpdater
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            {
                // The executable's own location and the language (the third argument the terminal
                // passes) are passed on to Helpers.Initialize.
                FileInfo currentFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
                string updateHostExe = null;
                string[] args = Environment.GetCommandLineArgs();
                // Environment.GetCommandLineArgs puts the executable path at index 0, so args[3]
                // is the third user argument; with fewer than three user arguments, null is
                // passed.
                if (args.Length > 3) updateHostExe = args[3];
                CATSUpdateDll.Localization.Helpers.Initialize(currentFile, updateHostExe);
            }

            // The process ends when the window later assigned to Current.MainWindow is closed.
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            this.Startup += (sender, args) =>
            {
                var view = new MainWindowViewModel();
                // StartupEventArgs.Args omits the executable path, so index 0 is the first user
                // argument here; a missing argument becomes an empty string.
                view.RemoteUri = args.Args != null && args.Args.Length > 0 ? args.Args[0] : string.Empty;
                view.HostExe = args.Args != null && args.Args.Length > 1 ? args.Args[1] : string.Empty;

                var window = new MainWindow();
                window.Padding = new Thickness(4, 4, 4, 4);
                window.Content = view;
                window.Title = Ui.SoftwareUpdate;
                window.Show();
                Current.MainWindow = window;
            };
        }
    }
}
