/*
 * Collects risk-control events in one shared instance and shows them in a single message window.
 * NotifyRCEvent appends each event to RiskControlEvents, which keeps at most 1000 entries, and
 * copies its text into EventMsg. Setting a non-empty EventMsg records the time and runs a
 * one-second DispatcherTimer, which stops itself ten seconds after the last set. ShowRCEventMsgs
 * runs on the UI thread. It builds the window the first time and later only scrolls its grid to
 * the newest event. Closing the window clears the stored window and grid under _WindowMutext, so
 * the next show builds a fresh one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows.Controls;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.RiskControl;

namespace WCATSWPF.ViewModel.Other
{
    public class APIRiskControlMng : BindableBase
    {
        /// <summary>
        /// The instance is created on first read of Singleton, with no lock around the null check.
        /// </summary>
        private static APIRiskControlMng _Singleton;
        public static APIRiskControlMng Singleton
        {
            get
            {
                if (_Singleton == null)
                {
                    _Singleton = new APIRiskControlMng();
                }
                return _Singleton;
            }
        }
        /// <summary>
        /// 事件信息展示命令，<see cref="ShowCommand" />
        /// </summary>
        private static ICommand _ShowCommand;
        /// <summary>
        /// The command is static and always acts on Singleton, so every binding to it shows the
        /// same event list and window.
        /// </summary>
        public static ICommand ShowCommand
        {
            get
            {
                if (_ShowCommand == null)
                {
                    _ShowCommand = new RelayCommand(param =>
                    {
                        Singleton.ShowRCEventMsgs();
                    }
                    ,
                    param =>
                    {
                        // CanExecute is true only while at least one event is stored, so the show
                        // action stays disabled on an empty list.
                        return Singleton.RiskControlEvents.Count() > 0;
                    });
                }
                return _ShowCommand;
            }
        }
        public ObservableCollection<RiskControlEventViewModel> RiskControlEvents { get; private set; } = new ObservableCollection<RiskControlEventViewModel>();
        /// <summary>
        /// 事件信息清除命令，<see cref="ClearCommand" />
        /// </summary>
        private ICommand _ClearCommand;
        /// <summary>
        /// Clearing EventMsg to empty also stops the timer through the setter. CloseCommand then
        /// closes any open window, and its Closing handler resets the window references.
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new RelayCommand(param =>
                    {
                        RiskControlEvents.Clear();
                        EventMsg = string.Empty;
                        CloseCommand.Execute(null);
                    });
                }
                return _ClearCommand;
            }
        }
        /// <summary>
        /// 窗口关闭命令，<see cref="CloseCommand" />
        /// </summary>
        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new RelayCommand(param =>
                    {
                        // Window.Close raises Closing on this same thread, and Window_Closing
                        // locks _WindowMutext again. C# lock is reentrant for the owning thread,
                        // so this does not block.
                        lock (_WindowMutext)
                        {
                            if (_ShowingWindow != null)
                            {
                                _ShowingWindow.Close();
                            }
                        }
                    });
                }
                return _CloseCommand;
            }
        }

        
        /// <summary>
        /// 通知风控事件
        /// </summary>
        /// <param name="rcEvent">风控事件内容</param>
        public void NotifyRCEvent(RiskControlEvent rcEvent)
        {
            RiskControlEvents.Add(new RiskControlEventViewModel(rcEvent));
            // Adding the 1001st event removes index 0, the oldest, so the count settles back at
            // 1000.
            if (RiskControlEvents.Count > 1000)
            {
                RiskControlEvents.RemoveAt(0);
            }
            // Each notification assigns EventMsg, even with the same text as before, so the
            // ten-second window restarts on every event.
            EventMsg = rcEvent.eventMsg;
        }

       
        private readonly int _EventMsgShowSeconds = 10;
        private DateTime _EventMsgSetTime = DateTime.MinValue;
        public string EventMsg
        {
            get
            {
                return _EventMsg;
            }
            // PropertyChanged fires only when the text changes, but the timestamp and timer are
            // refreshed on every non-empty assignment. Null or empty resets the time to MinValue
            // and stops the timer.
            set
            {
                if (_EventMsg != value)
                {
                    _EventMsg = value;
                    OnPropertyChanged("EventMsg");
                }
                if (!string.IsNullOrEmpty(_EventMsg))
                {
                    _EventMsgSetTime = DateTime.Now;
                    StartEventMsgTimer();
                }
                else
                {
                    _EventMsgSetTime = DateTime.MinValue;
                    StopEventMsgTimer();
                }
            }
        }
        private string _EventMsg = string.Empty;

        /// <summary>
        /// The timer is created once, on first use, with a one-second interval. Later calls only
        /// re-enable it, so the Tick handler is attached a single time.
        /// </summary>
        private void StartEventMsgTimer()
        {
            if (_EventMsgTimer == null)
            {
                _EventMsgTimer = new DispatcherTimer();
                _EventMsgTimer.Tick += _EventMsgTimer_Tick;
                _EventMsgTimer.Interval = TimeSpan.FromSeconds(1);
                _EventMsgTimer.IsEnabled = true;
                _EventMsgTimer.Start();
            }
            else
            {
                _EventMsgTimer.IsEnabled = true;
            }
        }

        private void StopEventMsgTimer()
        {
            if (_EventMsgTimer != null)
            {
                _EventMsgTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// If EventMsg was set at time t, the ticks at t+1 through t+9 do nothing and the tick at
        /// t+10 stops the timer. Only the timestamp is reset here, not EventMsg.
        /// </summary>
        private void _EventMsgTimer_Tick(object sender, EventArgs e)
        {
            if ((DateTime.Now - _EventMsgSetTime).TotalSeconds >= _EventMsgShowSeconds)
            {
                _EventMsgSetTime = DateTime.MinValue;
                StopEventMsgTimer();
            }
        }

        private DispatcherTimer _EventMsgTimer;
        private Window _ShowingWindow;
        private DataGrid _MessageDataGrid;

        public void ShowRCEventMsgs()
        {
            // BeginInvoke queues the work on the UI thread, so callers on any thread can use this.
            // The empty-list and main-window checks run when the queued work executes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (RiskControlEvents.Count == 0)
                {
                    return;
                }
                if (Application.Current.MainWindow == null)
                {
                    return;
                }
                lock (_WindowMutext)
                {
                    // Only one window exists at a time. With no owner and Topmost set, it stays
                    // above other windows whether or not the main window is active.
                    if (_ShowingWindow == null)
                    {
                        Window window = new DefaultWindow()
                        {
                            Title = ResourcesHelper.GetResource("Res_RiskControlMessage"),
                            Focusable = false,
                            ShowInTaskbar = true,
                            ResizeMode = ResizeMode.CanResize,
                            WindowStartupLocation = WindowStartupLocation.CenterScreen,
                            Owner = null,
                            Topmost = true,
                            Width = 800,
                            Height = 600,
                            Content = this,
                            ContentTemplate = Application.Current.Resources["_apiriskdialog"] as DataTemplate
                        };
                        // The grid named "_datagrid" exists only after the template is applied at
                        // load. Once found, the window scrolls to the newest event, and any
                        // failure here is ignored.
                        window.Loaded += (object o, RoutedEventArgs e) =>
                        {
                            try
                            {
                                _MessageDataGrid = WPFHelper.FindElement<FrameworkElement>(window, "_datagrid") as DataGrid;
                                if (_MessageDataGrid != null)
                                {
                                    _MessageDataGrid.ScrollIntoView(RiskControlEvents[RiskControlEvents.Count - 1]);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        };
                        window.Closing += Window_Closing;
                        _ShowingWindow = window;
                        _ShowingWindow.Show();
                    }
                    else
                    {
                        // A window is already open, so it only scrolls its grid to the latest
                        // event and is not recreated.
                        try
                        {
                            if (_MessageDataGrid != null)
                            {
                                _MessageDataGrid.ScrollIntoView(RiskControlEvents[RiskControlEvents.Count - 1]);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }));
        }

        private object _WindowMutext = new object();

        /// <summary>
        /// Nulling both references makes the next ShowRCEventMsgs build a new window instead of
        /// scrolling a grid that belongs to a closed one.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            lock (_WindowMutext)
            {
                _ShowingWindow = null;
                _MessageDataGrid = null;
            }
        }
    }
}
