/*
 * Supplies application-wide window commands for XAML to bind to, each created on first access and
 * then reused. The command parameter is expected to be the target Window. It is cast directly, so
 * a non-Window parameter throws InvalidCastException, while null passes the cast and is ignored.
 */
using System.Windows.Input;
using System.Windows;

namespace WCATSWPF.Common
{
    public static class GlobalStaticCommands
    {
        #region Defines

        /// <summary>
        /// Each field stays null until the matching property getter first runs; after that it holds
        /// the single instance handed out to every caller.
        /// </summary>
        private static ICommand _MinimizeWindowCommand = null;
        private static ICommand _NormalOrMaximizeWindowCommand = null;
        private static ICommand _CloseWindowCommand = null;

        #endregion

        #region Public Members

        public static ICommand MinimizeWindowCommand
        {
            get
            {
                if (_MinimizeWindowCommand == null)
                {
                    // Built as a RelayCommand without a predicate, so the command can always
                    // execute.
                    _MinimizeWindowCommand = new RelayCommand((o) =>
                    {
                        var window = (Window)o;
                        if (window != null)
                        {
                            window.WindowState = WindowState.Minimized;
                        }
                    });
                }
                return _MinimizeWindowCommand;
            }
        }

        public static ICommand NormalOrMaximizeWindowCommand
        {
            get
            {
                if (_NormalOrMaximizeWindowCommand == null)
                {
                    _NormalOrMaximizeWindowCommand = new RelayCommand((o) =>
                    {
                        var window = (Window)o;
                        if (window != null)
                        {
                            // Toggles between Maximized and Normal; a minimized window matches
                            // neither branch and is left as it is.
                            if (window.WindowState == WindowState.Maximized)
                                window.WindowState = WindowState.Normal;
                            else if (window.WindowState == WindowState.Normal)
                                window.WindowState = WindowState.Maximized;

                        }
                    });
                }
                return _NormalOrMaximizeWindowCommand;
            }
        }

        public static ICommand CloseWindowCommand
        {
            get
            {
                if (_CloseWindowCommand == null)
                {
                    _CloseWindowCommand = new RelayCommand((o) =>
                    {
                        var window = (Window)o;
                        if (window != null)
                        {
                            // Closing the application's CATSUpdater.MainWindow shuts down the
                            // whole application, while any other window is only closed.
                            if (window is CATSUpdater.MainWindow)
                                Application.Current.Shutdown();
                            else
                                window.Close();
                        }
                    });
                }
                return _CloseWindowCommand;
            }
        }

        /// <summary>
        /// Closes the given window straight away; no animation runs here.
        /// </summary>
        public static void AnimationClose(Window window)
        {
            window.Close();
        }


        public static ICommand _TestCommand = null;
        public static ICommand TestCommand
        {
            get
            {
                if (_TestCommand == null)
                {
                    // Executing this command does nothing.
                    _TestCommand = new RelayCommand((o) =>
                    {
                    });
                }
                return _TestCommand;
            }
        }

        #endregion
    }
}
