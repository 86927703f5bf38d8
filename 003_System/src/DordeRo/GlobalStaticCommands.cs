/*
 * Exposes window commands for minimising, toggling between normal and maximised, and closing, as
 * static ICommand properties that each expect the target Window as the command parameter. Each
 * RelayCommand is built on the first read of its property and cached in a static field, so every
 * binding shares one instance. The close command first lets the window's content react through
 * ICloseable before the window closes.
 */
using System;
using System.Dynamic;
using System.Windows;
using System.Windows.Input;

namespace DordeRo  // 顶层命名空间 WCATSThemes
{
    /// <summary>  全局静态命令集合类  </summary>
    public static class GlobalStaticCommands
    {
        // 窗体最小化（Command）
        private static ICommand _MinimizeWindowCommand;
        public static ICommand MinimizeWindowCommand
        {
            get
            {
                // The RelayCommand is given no predicate, so CanExecute always returns true and
                // the command is never disabled.
                if (_MinimizeWindowCommand == null)
                {
                    _MinimizeWindowCommand = new RelayCommand(param =>
                    {
                        // The parameter is cast to Window, so a parameter of any other type throws
                        // InvalidCastException, while a null parameter becomes null and is
                        // skipped.
                        Window wnd = (Window)param;
                        if (wnd != null) wnd.WindowState = WindowState.Minimized;
                    });
                }
                return _MinimizeWindowCommand;
            }
        }

        // 窗体常规X最大化（Command）
        private static ICommand _NormalOrMaximizeWindowCommand;
        public static ICommand NormalOrMaximizeWindowCommand
        {
            get
            {
                if (_NormalOrMaximizeWindowCommand == null)
                {
                    _NormalOrMaximizeWindowCommand = new RelayCommand(param =>
                    {
                        Window wnd = (Window)param;
                        if (wnd != null)
                        {
                            // Only Maximized and Normal are swapped; a Minimized window is left as
                            // it is.
                            if (wnd.WindowState == WindowState.Maximized) wnd.WindowState = WindowState.Normal;
                            else if (wnd.WindowState == WindowState.Normal) wnd.WindowState = WindowState.Maximized;
                        }
                    });
                }
                return _NormalOrMaximizeWindowCommand;
            }
        }

        // 窗体关闭（Command）
        private static ICommand _CloseWindowCommand;
        public static ICommand CloseWindowCommand
        {
            get
            {
                if (_CloseWindowCommand == null)
                {
                    _CloseWindowCommand = new RelayCommand(param =>
                    {
                        var wnd = (Window)param;
                        if (wnd != null)
                        {
                            //先处理内容区域
                            var content = wnd.Content;
                            // Content implementing ICloseable gets PrevRequestClose while the
                            // window is still open, before Close runs; other content gets no call.
                            if (content is ICloseable) (content as ICloseable).PrevRequestClose();

                            //在处理窗体本身
                            if (wnd.WindowStyle==WindowStyle.None)
                            {
                                wnd.Close();  //关闭窗体
                            }
                            else
                            {
                                wnd.Close();  //关闭窗体
                            }                                                       
                        }
                    });
                }
                return _CloseWindowCommand;
            }
        }
        public static void AnimationClose(Window window)
        {
            window.Close();
        }
        // 测试命令（Command）
        public static ICommand _TestCommand;
        public static ICommand TestCommand
        {
            get
            {
                if (_TestCommand == null)
                {
                    _TestCommand = new RelayCommand(param =>
                    {
                    });
                }
                return _TestCommand;
            }
        }
    }

    public class FloatEventArgs : EventArgs
    {
        public string Source;
    }

}
