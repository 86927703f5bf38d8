/*
 * Static hub for the T0TS window set. ShowMainWindow runs the main window on its own STA thread
 * with its own dispatcher loop. Closing that window saves the layout, releases profit data,
 * hotkeys and the managers' singletons, then stops the loop, after which the thread clears the
 * static references. The profit statistics and order update windows are single instances held in
 * static properties and cleared when they close, while trade windows are created on every request.
 * At close, Serialize writes one entry per open T0TSBaseWindow to TSLayout.txt. On the next start,
 * Deserialize reads those entries back and recreates trade windows, repositions windows and
 * re-floats panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Runtime.InteropServices;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using DordeRo;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Interop;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSUtils
    {
        #region
        /// <summary>
        /// Used by RestoreWindow, together with ShowWindowAsync, to bring a window back and
        /// activate it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// ShowWindow nCmdShow values; of these only SW_RESTORE is passed in this class.
        /// </summary>
        const int SW_HIDE = 0;
        const int SW_SHOWNORMAL = 1;
        const int SW_SHOWMINIMIZED = 2;
        const int SW_SHOWMAXIMIZED = 3;
        const int SW_SHOWNOACTIVATE = 4;
        const int SW_RESTORE = 9;
        const int SW_SHOWDEFAULT = 10;

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        static extern bool IsIconic(IntPtr hWnd);
        #endregion

        #region ShowProfitStatisWindowCommmand
        /// <summary>
        /// The open profit statistics window, or null when none is open; the Closed handler resets
        /// it so the next call builds a new one.
        /// </summary>
        static T0TSBaseWindow ProfitStatisWindow { get; set; }
        /// <summary>
        /// Creates the window the first time, or restores and activates the existing one, so at
        /// most one copy is open at a time. Width is 700 when the English UI is active and 650
        /// otherwise.
        /// </summary>
        static T0TSBaseWindow ShowProfitStatisWindow()
        {
            if (ProfitStatisWindow == null)
            {
                T0TSProfitStatisViewModel vm = new T0TSProfitStatisViewModel();
                T0TSBaseWindow win = new T0TSBaseWindow()
                {
                    Title = "Res_CheckHistoryOfProfitAndLoss",
                    ShowInTaskbar = true,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = null,
                    Width = LocalizationHelper.Singleton.IsEn ? 700 : 650,
                    Height = 620,
                    Content = vm,
                };
                // A close request from the view model closes the window, which raises Closed and
                // clears the static reference.
                vm.RequestClose += (o, e1) =>
                {
                    win.Close();
                };
                win.Closed += (o, e) =>
                {
                    ProfitStatisWindow = null;
                };
                ProfitStatisWindow = win;
                win.Show();
            }
            else
                RestoreWindow(ProfitStatisWindow);
            return ProfitStatisWindow;
        }
        static ICommand _ShowProfitStatisWindowCommmand = null;
        /// <summary>
        /// The command is created on first read and the same instance is returned afterwards.
        /// </summary>
        public static ICommand ShowProfitStatisWindowCommmand
        {
            get
            {
                if (_ShowProfitStatisWindowCommmand == null)
                {
                    _ShowProfitStatisWindowCommmand = new RelayCommand((param) => ShowProfitStatisWindow());
                }

                return _ShowProfitStatisWindowCommmand;
            }
        }

        #endregion

        #region SettingCommand
        private static DelegateCommand _SettingCommand;

        public static DelegateCommand SettingCommand
        {
            get
            {
                // Created once on first access; CanExecuteSettingCommand keeps it enabled at all
                // times.
                return _SettingCommand ?? (_SettingCommand = new DelegateCommand(ExecuteSettingCommand, CanExecuteSettingCommand));
            }
        }

        /// <summary>
        /// When Helpers.IsOpenWindow reports a settings view already open, nothing new is created.
        /// Any exception while opening is caught and discarded, so executing the command never
        /// throws.
        /// </summary>
        protected static void ExecuteSettingCommand()
        {
            try
            {
                if (Helpers.IsOpenWindow<T0TSTradeSettingView>(true))
                    return;
                T0TSTradeSettingView window = new T0TSTradeSettingView();
                Helpers.RegSingletonWindow(window);
                window.Show();
            }
            catch (Exception)
            {
            }
        }

        protected static bool CanExecuteSettingCommand()
        {
            return true;
        }
        #endregion

        #region ShowTradeWindowCommand

        /// <summary>
        /// args are positional: symbol, account type, account. Missing or empty entries are
        /// ignored, and the account is set only when both account type and account are present. For
        /// example, "ABC,T1,A1" split gives symbol ABC on account A1 of type T1, while "ABC" alone
        /// sets only the symbol. A saved layout, when given, is applied before Show so the window
        /// opens at the saved place.
        /// </summary>
        private static T0TSTradeWindow CreateTradeWindow(T0TSTradeWindowSerialize serialize, params string[] args)
        {
            T0TSTradeWindow win = new T0TSTradeWindow();

            // Default size, replaced by the saved size when serialize is not null.
            win.Width = 400;
            win.Height = 606;

            string symbol = string.Empty;
            string acctType = string.Empty;
            string acct = string.Empty;
            if (args != null)
            {
                if (args.Length > 0)
                    symbol = args[0];
                if (args.Length > 1)
                    acctType = args[1];
                if (args.Length > 2)
                    acct = args[2];
            }

            if (!string.IsNullOrEmpty(symbol))
                win.VM.Order.Symbol = symbol;
            if (!string.IsNullOrEmpty(acctType) && !string.IsNullOrEmpty(acct))
                win.VM.AccountComprehensiveInfo.SetAccount(acct, acctType);

            if (serialize != null)
                DeserializeWindowLocaltion(win, serialize);

            win.Show();
            // Restoring after Show un-minimises and activates the new window so it comes up in
            // front.
            RestoreWindow(win);

            return win;
        }

        static ICommand _ShowTradeWindowCommand = null;
        public static ICommand ShowTradeWindowCommand
        {
            get
            {
                if (_ShowTradeWindowCommand == null)
                {
                    _ShowTradeWindowCommand = new RelayCommand((param) =>
                    {
                        string p = param as string;
                        // The parameter is a comma-separated string. Split keeps empty pieces, so
                        // ",T1,A1" yields an empty symbol that CreateTradeWindow then ignores. A
                        // null or empty parameter opens a window with no preset symbol or account.
                        CreateTradeWindow(null, !string.IsNullOrEmpty(p) ? p.Split(',') : null);
                    });
                }

                return _ShowTradeWindowCommand;
            }
        }

        #endregion

        #region ShowOrderUpdateWindowCommmand
        static T0TSBaseWindow OrderUpdateWindow { get; set; }
        /// <summary>
        /// Single-instance order update window. The view model gets the dispatcher of the calling
        /// thread, so this must run on the thread that will own the window. A saved layout is
        /// applied to a new window before Show, and to an existing one before it is restored.
        /// </summary>
        static T0TSBaseWindow ShowOrderUpdateWindow(T0TSWindowSerialize serialize = null)
        {
            if (OrderUpdateWindow == null)
            {
                T0TSOrderUpdateViewModel vm = new T0TSOrderUpdateViewModel(Dispatcher.CurrentDispatcher);
                T0TSBaseWindow win = new T0TSBaseWindow()
                {
                    Title = "Res_Order",
                    ShowInTaskbar = true,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = null,
                    Width = 640,
                    Height = 620,
                    Padding = new Thickness(0, 4, 0, 0),
                    Content = vm,
                };
                // Same close chain as the profit window: the view model request closes the window,
                // and Closed clears OrderUpdateWindow.
                vm.RequestClose += (o, e1) =>
                {
                    win.Close();
                };
                win.Closed += (o, e) =>
                {
                    OrderUpdateWindow = null;
                };
                OrderUpdateWindow = win;

                if (serialize != null)
                    DeserializeWindowLocaltion(win, serialize);

                win.Show();
            }
            else
            {
                if (serialize != null)
                    DeserializeWindowLocaltion(OrderUpdateWindow, serialize);

                RestoreWindow(OrderUpdateWindow);
            }

            return OrderUpdateWindow;
        }

        public static ICommand ShowOrderUpdateWindowCommmand
        {
            get
            {
                if (_ShowOrderUpdateWindowCommmand == null)
                {
                    _ShowOrderUpdateWindowCommmand = new RelayCommand((param) => ShowOrderUpdateWindow());
                }

                return _ShowOrderUpdateWindowCommmand;
            }
        }
        static ICommand _ShowOrderUpdateWindowCommmand = null;
        #endregion

        #region ShowMainWindowCommand
        /// <summary>
        /// T0TSWindow, T0TSMainVM and T0TSThread are set on the T0TS thread. They are cleared after
        /// its dispatcher loop ends, and _Mutext guards both starting and clearing.
        /// </summary>
        static T0TSMainWindow T0TSWindow { get; set; }
        static T0TSMainViewModel T0TSMainVM { get; set; }
        static object _Mutext = new object();

        static Thread T0TSThread { get; set; }
        /// <summary>
        /// With show true, a running T0TS thread only gets its main window restored; otherwise a
        /// new STA thread builds the window and runs a dispatcher loop. With show false, the
        /// running window is closed on its own thread with the closing prompt turned off. The lock
        /// keeps two callers from starting two threads.
        /// </summary>
        private static void ShowMainWindow(bool show = true)
        {
            lock (_Mutext)
            {
                if (show)
                {
                    if (T0TSThread != null)
                    {
#pragma warning disable VSTHRD001
                        // WPF windows may only be touched from their owning thread, so the restore
                        // is posted to that thread's dispatcher instead of being run here.
                        Dispatcher.FromThread(T0TSThread).BeginInvoke(new Action(() => RestoreWindow(T0TSWindow)));
#pragma warning restore VSTHRD001
                        return;
                    }

                    T0TSThread = new Thread(new ThreadStart(() =>
                    {
                        T0TSMainViewModel vm = new T0TSMainViewModel();
                        T0TSMainWindow win = new T0TSMainWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_QuickTrade"),
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = null,
                            Width = 600,
                            Height = 600,
                            MaxWidth = 600,
                            Content = vm,
                            IsClosingPrompt = true
                        };
                        ExtensionWindowProperty.SetHasMaximalBtn(win, false);

                        // Closing through the view model goes through the same Closing and Closed
                        // handlers as closing by hand.
                        vm.RequestClose += (o, e1) => { win.Close(); };

                        // The layout is saved only when no earlier handler has cancelled the
                        // close, so a declined close prompt leaves the file untouched.
                        win.Closing += (o, e) =>
                        {
                            if (!e.Cancel)
                                Serialize();
                        };

                        // Teardown order: save and upload profit, dispose account info, unregister
                        // hotkeys, close all base windows, dispose the manager singletons. Last,
                        // the dispatcher shutdown is queued, which makes Dispatcher.Run return on
                        // this thread.
                        win.Closed += (o, e) =>
                        {
                            T0TSMainVM.AccountInfo.SaveProfit();
                            T0TSMainVM.AccountInfo.UploadProfit();
                            T0TSMainVM.AccountInfo.Dispose();
                            EnableT0TSHotkey(false, null);
                            T0TSBaseWindow.CloseAll();
                            T0TSOrderUpdateMng.DisposeInstance();
                            T0TSLimitInfoMng.DisposeInstance();
                            T0TSProfitMng.DisposeInstance();
                            win.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
                        };
                        // These are assigned before Deserialize because Deserialize positions
                        // T0TSWindow and floats panels through its content.
                        T0TSWindow = win;
                        T0TSMainVM = vm;

                        // The layout is applied before Show so the main window first appears at
                        // its saved place. Hotkeys are enabled after Show because
                        // PresentationSource.FromVisual needs a window that already has a handle.
                        Deserialize();
                        win.Show();
                        EnableT0TSHotkey(true, win);
                        // Blocks this thread, pumping its messages until the Closed handler shuts
                        // the dispatcher down.
                        Dispatcher.Run();
                        // Clearing under the lock lets a later ShowMainWindow see no thread and
                        // start a fresh one.
                        lock (_Mutext)
                        {
                            T0TSMainVM = null;
                            T0TSWindow = null;
                            T0TSThread = null;
                        }
                    }));

                    T0TSThread.Name = "T0UIThread";
                    // WPF requires a single-threaded apartment for any thread that creates
                    // windows.
                    T0TSThread.SetApartmentState(ApartmentState.STA);
                    T0TSThread.Start();
                    return;
                }
                else
                {
                    if (T0TSThread != null)
                    {
#pragma warning disable VSTHRD001
                        Dispatcher.FromThread(T0TSThread).BeginInvoke(new Action(() =>
                        {
                            // Turning off the prompt lets the programmatic close proceed without
                            // asking. The Closing and Closed handlers still run, so the layout is
                            // saved and resources are released.
                            T0TSWindow.IsClosingPrompt = false;
                            T0TSWindow.Close();
                        }));
#pragma warning restore VSTHRD001
                    }
                }
            }
        }

        static ICommand _ShowMainWindowCommand = null;
        public static ICommand ShowMainWindowCommand
        {
            get
            {
                if (_ShowMainWindowCommand == null)
                {
                    _ShowMainWindowCommand = new RelayCommand((param) => ShowMainWindow(true));
                }

                return _ShowMainWindowCommand;
            }
        }
        #endregion

        #region HotKey

        /// <summary>
        /// The row of the hot key settings grid whose key is being set (the grid's selected row).
        /// </summary>
        public static T0TSHotKeyFunction CurrentHotKeyItem { get; set; }

        /// <summary>
        /// While set, the settings grid takes the keys pressed as the current row's hot key.
        /// </summary>
        public static bool IsEdit { get; set; }

        /// <summary>
        /// These three are non-null from the first enable until disable, and Hk_HotKeyPressed
        /// checks them to ignore presses after disable.
        /// </summary>
        static HotKeyHost T0TSHKHost { get; set; } = null;
        static T0TSHotKeyFunctionMng T0TSGlobalHotKeyFuncMng = null;
        static T0TSHotKeyFunctionHandler T0TSHotKeyHandler = null;
        /// <summary>
        /// First enable copies the global hotkey functions into a private manager and binds a host
        /// to the window's HwndSource. It then hooks the handler's events and registers each key; a
        /// key that fails to register is logged and the rest still register. Enabling again while a
        /// host exists only re-enables its keys and ignores window. Disabling disposes the host and
        /// drops all three references. Any other exception is logged with a register or unregister
        /// message depending on bEnable.
        /// </summary>
        public static void EnableT0TSHotkey(bool bEnable, Window window)
        {
            try
            {
                if (bEnable)
                {
                    if (T0TSHKHost == null)
                    {
                        T0TSGlobalHotKeyFuncMng = new T0TSHotKeyFunctionMng();
                        T0TSHotKeyFunctionMng.GetGlobal().Clone(T0TSHotKeyFunctionScope.Global).ForEach(x =>
                        {
                            T0TSGlobalHotKeyFuncMng.Add(x);
                        });

                        T0TSHKHost = new HotKeyHost((HwndSource)PresentationSource.FromVisual(window));
                        T0TSHotKeyHandler = new T0TSHotKeyFunctionHandler();

                        T0TSHotKeyHandler.CreateTradeWindowEvent += T0TSHotKeyHandler_CreateTradeWindowEvent;
                        T0TSHotKeyHandler.RestoreAllWindowsEvent += T0TSHotKeyHandler_RestoreAllWindowsEvent;

                        foreach (HotKey hk in T0TSGlobalHotKeyFuncMng.HotKeys())
                        {
                            hk.HotKeyPressed += Hk_HotKeyPressed;

                            try
                            {
                                T0TSHKHost.AddHotKey(hk);
                            }
                            catch (Exception exp)
                            {
                                string desc = string.Format("register hotkey ({0} + {1}) failed in " + "T0TS" + ": {2}", hk.Key, hk.Modifiers, exp.Message);
                                WHelper.AppendEventLog(Const.LogLevel.Error, desc);
                            }
                        }
                    }
                    else
                    {
                        foreach (HotKey hk in T0TSHKHost.HotKeys)
                        {
                            hk.Enabled = true;
                        }
                    }
                }
                else
                {
                    if (T0TSHKHost != null)
                    {
                        T0TSHKHost.Dispose();
                        T0TSHKHost = null;
                        T0TSGlobalHotKeyFuncMng = null;
                        T0TSHotKeyHandler.CreateTradeWindowEvent -= T0TSHotKeyHandler_CreateTradeWindowEvent;
                        T0TSHotKeyHandler.RestoreAllWindowsEvent -= T0TSHotKeyHandler_RestoreAllWindowsEvent;

                        T0TSHotKeyHandler = null;
                    }
                }
            }
            catch (Exception exp)
            {
                if (bEnable)
                    WHelper.AppendEventLog(Const.LogLevel.Error, "register hotkey failed in " + "T0TS" + ": " + exp.Message);
                else
                    WHelper.AppendEventLog(Const.LogLevel.Error, "unregister hotkey failed in " + "T0TS" + ": " + exp.Message);
            }
        }

        /// <summary>
        /// When the main window is in Normal state, every base window is restored and activated in
        /// turn, so the last one ends up in front. Otherwise their WindowState is only set to
        /// Normal, without activating them.
        /// </summary>
        private static void T0TSHotKeyHandler_RestoreAllWindowsEvent(T0TSHotKeyFunction obj)
        {
            var T0TSBaseWins = T0TSBaseWindow.GetAllWindows();
            if (T0TSWindow.WindowState == WindowState.Normal)
            {
                foreach (var window in T0TSBaseWins)
                {
                    RestoreWindow(window);
                }
                return;
            }

            foreach (var window in T0TSBaseWins)
            {
                window.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// A null window is ignored. The handle comes from WindowInteropHelper, SW_RESTORE returns
        /// a minimised or maximised window to its normal size, and SetForegroundWindow then
        /// activates it. Return values of both calls are ignored.
        /// </summary>
        public static void RestoreWindow(Window window)
        {
            if (window == null)
                return;

            var wh = new System.Windows.Interop.WindowInteropHelper(window);

            var fLastProcHwnd = wh.Handle;

            ShowWindowAsync(fLastProcHwnd, SW_RESTORE);
            SetForegroundWindow(fLastProcHwnd);
        }

        private static void T0TSHotKeyHandler_CreateTradeWindowEvent(T0TSHotKeyFunction obj)
        {
            // Opens an empty trade window, as the command does with no parameter.
            ShowTradeWindowCommand.Execute(null);
        }

        /// <summary>
        /// Every press is logged. It is acted on only while hotkeys are enabled and the key maps to
        /// a function in the private manager; otherwise it is ignored.
        /// </summary>
        private static void Hk_HotKeyPressed(object sender, HotKeyEventArgs e)
        {
            WHelper.AppendEventLog(LogLevel.Info, "hotkey " + e.HotKey.ToString() + " pressed");
            if (T0TSGlobalHotKeyFuncMng != null && T0TSHotKeyHandler != null)
            {
                T0TSHotKeyFunction func = T0TSGlobalHotKeyFuncMng.Find(e.HotKey);
                if (func != null)
                {
                    T0TSHotKeyHandler.HandleFunc(func);
                }
            }
        }
        #endregion

        public static void Close()
        {
            // Closes the main window on the T0TS thread when it is running; when it is not,
            // nothing happens.
            ShowMainWindow(false);
        }

        public static bool IsRunning()
        {
            // True from the moment the thread is created until its dispatcher loop has ended and
            // the references are cleared.
            return T0TSThread != null;
        }

        public static bool IsT0TSThreadObject(IT0TSDispatcherObject t0tsObject)
        {
            // Matches by dispatcher, so it is true only for objects created on the T0TS thread
            // while its main window exists.
            return T0TSWindow != null && T0TSWindow.Dispatcher == t0tsObject.Dispatcher;
        }
        /// <summary>
        /// Posts to the T0TS dispatcher when the main window exists, otherwise to the calling
        /// thread's dispatcher.
        /// </summary>
        public static void BeginInvoke(Delegate method, params object[] args)
        {
            if (T0TSWindow != null)
                T0TSWindow.Dispatcher.BeginInvoke(method, args);
            else
                Dispatcher.CurrentDispatcher.BeginInvoke(method, args);
        }

        public static T0TSMainViewModel GetMainViewModel()
        {
            return T0TSMainVM;
        }

        /// <summary>
        /// Builds one entry per open base window. Trade windows use the derived type with symbol,
        /// account and shown trade side. Other windows are tagged by window class or content type;
        /// tab content that matches none of the checks keeps the default SerializeType. The file is
        /// truncated and rewritten only when there is at least one entry, so with no windows open
        /// the previous layout stays.
        /// </summary>
        private static void Serialize()
        {
            List<T0TSWindowSerialize> t0TSWindowSerializes = T0TSBaseWindow.GetAllWindows().Select<T0TSBaseWindow, T0TSWindowSerialize>(x =>
            {
                if (x is T0TSTradeWindow)
                {
                    return new T0TSTradeWindowSerialize
                    {
                        Left = x.Left,
                        Top = x.Top,
                        Width = x.Width,
                        Height = x.Height,
                        Symbol = (x as T0TSTradeWindow).VM.Order.Symbol,
                        AcctType = (x as T0TSTradeWindow).VM.Order.AcctType,
                        Acct = (x as T0TSTradeWindow).VM.Order.Account,
                        TradeSide = (x as T0TSTradeWindow).VM.ShowingTradeSide,
                        SerializeType = T0TSWindowSerializeType.Trade
                    };
                }

                T0TSWindowSerialize serialize = new T0TSWindowSerialize()
                {
                    Left = x.Left,
                    Top = x.Top,
                    Width = x.Width,
                    Height = x.Height
                };
                if (x is T0TSMainWindow)
                {
                    serialize.SerializeType = T0TSWindowSerializeType.Main;
                    return serialize;
                }
                if (x.Content is T0TSOrderUpdateViewModel)
                {
                    serialize.SerializeType = T0TSWindowSerializeType.OrderUpdateContainer;
                    return serialize;
                }
                if (x.Content is TabHeaderedContentViewModel)
                {
                    TabHeaderedContentViewModel vm = x.Content as TabHeaderedContentViewModel;
                    if (vm.Content is T0TSFilledTradeOrderListViewModel)
                        serialize.SerializeType = T0TSWindowSerializeType.FilledOrderUpdate;
                    else if (vm.Content is T0TSTradeOrderListViewModel)
                        serialize.SerializeType = T0TSWindowSerializeType.OrderUpdate;
                    else if (vm.Content is T0TSPositionShowViewModel)
                        serialize.SerializeType = T0TSWindowSerializeType.Position;
                    else if (vm.Content is T0TSAccountStatisInfoShowViewModel)
                        serialize.SerializeType = T0TSWindowSerializeType.AccountStatis;
                }
                return serialize;
            }).ToList();

            if (t0TSWindowSerializes != null && t0TSWindowSerializes.Count > 0)
            {
                try
                {
                    // The serializer is created for the base type with the derived
                    // T0TSTradeWindowSerialize as a known type, so trade window entries can be
                    // written and read back.
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T0TSWindowSerialize), new Type[] { typeof(T0TSTradeWindowSerialize) });
                    using (Stream stream = new FileStream("TSLayout.txt", FileMode.Create, FileAccess.Write))
                    {
                        t0TSWindowSerializes.ForEach(x =>
                        {
                            // Objects are written one after another into the same stream, so the
                            // file is a sequence of XML root elements rather than one document.
                            // Deserialize therefore reads it in fragment mode.
                            serializer.WriteObject(stream, x);
                        });
                    }
                }
                catch (Exception exp)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "T0TS serialize exception: " + exp.Message);
                }
            }
        }

        /// <summary>
        /// Copies the saved position and size; a null window or layout leaves everything as is.
        /// </summary>
        private static void DeserializeWindowLocaltion(Window window, T0TSWindowSerialize serialize)
        {
            if (window == null || serialize == null)
                return;

            window.Left = serialize.Left;
            window.Top = serialize.Top;
            window.Width = serialize.Width;
            window.Height = serialize.Height;
        }

        /// <summary>
        /// Reads objects until no further element remains. An exception is logged at Debug level,
        /// and everything read before it is still applied.
        /// </summary>
        private static void Deserialize()
        {
            // A missing file throws on open, which is logged, and the list stays empty, so nothing
            // is restored. MoveToContent skips whitespace between fragments, and at end of input
            // it returns no element, which ends the loop.
            List<T0TSWindowSerialize> list = new List<T0TSWindowSerialize>();
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(T0TSWindowSerialize), new Type[] { typeof(T0TSTradeWindowSerialize) });
                using (Stream stream = new FileStream("TSLayout.txt", FileMode.Open, FileAccess.Read))
                using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }))
                {
                    while (true)
                    {
                        T0TSWindowSerialize serialize = reader.MoveToContent() == XmlNodeType.Element ? (T0TSWindowSerialize)serializer.ReadObject(reader) : null;
                        if (serialize == null)
                            break;

                        list.Add(serialize);
                    }
                }
            }
            catch (Exception exp)
            {
                WHelper.AppendEventLog(LogLevel.Debug, "T0TS deserialize exception: " + exp.Message);
            }
            if (list.Count > 0)
            {
                list.ForEach(x =>
                {
                    // Trade entries create the window with its saved geometry and then apply the
                    // saved symbol, account and trade side. A null trade side becomes an empty
                    // string.
                    if (x is T0TSTradeWindowSerialize)
                    {
                        T0TSTradeWindowSerialize serialize = x as T0TSTradeWindowSerialize;
                        T0TSTradeWindow win = CreateTradeWindow(serialize, null);
                        win.VM.Order.Symbol = serialize.Symbol;
                        win.VM.AccountComprehensiveInfo.SetAccount(serialize.Acct, serialize.AcctType);
                        win.VM.ShowingTradeSide = serialize.TradeSide ?? string.Empty;
                        return;
                    }
                    if (x.SerializeType == T0TSWindowSerializeType.Main)
                    {
                        // Runs on the T0TS thread before Show, so the main window is moved before
                        // it first appears.
                        DeserializeWindowLocaltion(T0TSWindow, x);
                        return;
                    }
                    if (x.SerializeType == T0TSWindowSerializeType.OrderUpdateContainer)
                    {
                        // Deserialize runs on the T0TS thread, so the order update window, and the
                        // dispatcher its view model captures, belong to that thread.
                        ShowOrderUpdateWindow(x);
                        return;
                    }
                });

                // Floating panels are handled after the loop so the order update window already
                // exists. Only the first entry of each type is used. The order and filled panels
                // are restored only when an order update window was reopened.
                T0TSWindowSerialize tradeOrderSerialize = list.FirstOrDefault(x => x.SerializeType == T0TSWindowSerializeType.OrderUpdate); ;
                if (tradeOrderSerialize != null && OrderUpdateWindow != null)
                {
                    (OrderUpdateWindow.Content as T0TSOrderUpdateViewModel).FloatOrderToWindow(true, tradeOrderSerialize.Left, tradeOrderSerialize.Top, tradeOrderSerialize.Width, tradeOrderSerialize.Height);
                }
                T0TSWindowSerialize filledTradeOrderSerialize = list.FirstOrDefault(x => x.SerializeType == T0TSWindowSerializeType.FilledOrderUpdate);
                if (filledTradeOrderSerialize != null && OrderUpdateWindow != null)
                {
                    (OrderUpdateWindow.Content as T0TSOrderUpdateViewModel).FloatFilledToWindow(true, filledTradeOrderSerialize.Left, filledTradeOrderSerialize.Top, filledTradeOrderSerialize.Width, filledTradeOrderSerialize.Height);
                }
                // Position and account statistics panels float off the main window's view model,
                // which always exists at this point.
                T0TSWindowSerialize positionSerialize = list.FirstOrDefault(x => x.SerializeType == T0TSWindowSerializeType.Position);
                if (positionSerialize != null)
                {
                    (T0TSWindow.Content as T0TSMainViewModel).FloatPositionToWindow(true, positionSerialize.Left, positionSerialize.Top, positionSerialize.Width, positionSerialize.Height);
                }
                T0TSWindowSerialize accountStatisInfoSerialize = list.FirstOrDefault(x => x.SerializeType == T0TSWindowSerializeType.AccountStatis);
                if (accountStatisInfoSerialize != null)
                {
                    (T0TSWindow.Content as T0TSMainViewModel).FloatAccountStatisInfoToWindow(true, accountStatisInfoSerialize.Left, accountStatisInfoSerialize.Top, accountStatisInfoSerialize.Width, accountStatisInfoSerialize.Height);
                }
            }
        }
    }

    /// <summary>
    /// The [Serializable] attribute lets DataContractSerializer write the public fields below
    /// without data contract attributes.
    /// </summary>
    [System.Serializable]
    internal class T0TSWindowSerialize
    {
        public double Top;
        public double Left;
        public double Width;
        public double Height;
        /// <summary>
        /// Tells Deserialize how to restore the entry: main window position, order update window,
        /// or which panel to float.
        /// </summary>
        public T0TSWindowSerializeType SerializeType;
    }
}
