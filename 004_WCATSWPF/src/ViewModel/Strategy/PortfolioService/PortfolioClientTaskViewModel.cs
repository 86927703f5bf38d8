/*
 * Holds a portfolio client's child task list and loads the orders of whichever task is selected.
 * LoadClientTaskTrade queries current or historical tasks off the UI thread. It then, on the
 * dispatcher and under a shared lock, replaces the collection behind TaskTradeView and reselects
 * the previously chosen task by InstnId. Setting CurrentSelecteClientTask records a timestamp and
 * starts a 20 ms DispatcherTimer. The timer asks ClientOrderVm to load orders only once 300 ms
 * have passed since the last selection, so a burst of selection changes yields one load.
 * IsShowingClientOrderView, switched by the two commands, gates both that load and the
 * reselection.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioClientTaskViewModel : TaskTradeViewModel
    {
        /// <summary>
        /// Remembers the last non-null selection so a reload can pick the matching task again; it
        /// is forgotten by Clear and when a reload no longer contains that InstnId.
        /// </summary>
        private TaskTradeViewModel _LatestSelecteClientTask = null;
        private TaskTradeViewModel _CurrentSelecteClientTask = null;
        public TaskTradeViewModel CurrentSelecteClientTask
        {
            get { return _CurrentSelecteClientTask; }
            set
            {
                if (_CurrentSelecteClientTask != value)
                {
                    _CurrentSelecteClientTask = value;
                    OnPropertyChanged(nameof(CurrentSelecteClientTask));
                    // Each non-null selection resets the hold time and so restarts the 300 ms
                    // wait. For example, selecting at t=0 and again at t=200 loads orders only
                    // once the tick sees t≥500.
                    if (CurrentSelecteClientTask != null)
                    {
                        _LatestSelectedClientHoldTime = DateTime.Now;
                        _LatestSelecteClientTask = CurrentSelecteClientTask;

                        OperatePortfolioSelectTimer(true);
                    }
                    else if (_LatestSelecteClientTask == null || IsQueryHisTaskTrade)
                    {
                        ClientOrderVm.Clear();
                    }

                    // The order view's instrument follows the selection and becomes null when the
                    // selection is cleared.
                    ClientOrderVm._instnId = CurrentSelecteClientTask?.InstnId;
                }
            }
        }

        public SyncNeedListCollecitonView TaskTradeView { get; set; }

        /// <summary>
        /// Job the displayed list belongs to; replies whose items carry another jobId are discarded
        /// in LoadClientTaskTrade.
        /// </summary>
        public string _JobId { get; set; } = string.Empty;

        #region 父策略下面的策略
        private ObservableCollection<TaskTradeViewModel> _TaskTradeSource = new ObservableCollection<TaskTradeViewModel>();
        /// <summary>
        /// Static, so every instance shares this lock; it guards the collection both for the
        /// synchronized view and for the reload.
        /// </summary>
        private static readonly object _SyncTaskTradeLock = new object();
        #endregion

        // 策略的单子
        private PortfolioClientOrderViewModel _ClientOrderVm = new PortfolioClientOrderViewModel();
        private DateTime _LatestSelectedClientHoldTime = DateTime.MinValue;
        private object _TimerLock = new object();
        private DispatcherTimer _ClientHoldSelectTimer = null;

        private bool _IsShowingClientOrderView = true;

        public PortfolioClientTaskViewModel() : base()
        {
            // The view is created over _TaskTradeSource with the same lock the reload takes before
            // changing that collection.
            TaskTradeView = SyncNeedListCollecitonView.SafeCreateView(_TaskTradeSource, _SyncTaskTradeLock);
        }

        public PortfolioClientOrderViewModel ClientOrderVm
        {
            get { return _ClientOrderVm; }
            set { this.UpdateProperty(ref _ClientOrderVm, value); }
        }

        /// <summary>
        /// Empties the list and forgets the remembered task, but leaves CurrentSelecteClientTask
        /// and the loaded orders as they are.
        /// </summary>
        public void Clear()
        {
            _LatestSelecteClientTask = null;
            _TaskTradeSource.Clear();          
        }

        /// <summary>
        /// Creates the timer on the first enable and afterwards only switches IsEnabled; a disable
        /// request before any timer exists does nothing.
        /// </summary>
        private void OperatePortfolioSelectTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_ClientHoldSelectTimer == null)
                {
                    if (bEnable)
                    {
                        _ClientHoldSelectTimer = new DispatcherTimer();
                        _ClientHoldSelectTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _ClientHoldSelectTimer.Tick += (sender, arg) =>
                        {
                            // Ticks before 300 ms have elapsed simply keep polling.
                            if ((DateTime.Now - _LatestSelectedClientHoldTime).TotalMilliseconds >= 300)
                            {
                                // When the order view is hidden or nothing is selected, the timer
                                // still stops, but no orders are loaded.
                                if (IsShowingClientOrderView && CurrentSelecteClientTask != null)
                                {
                                     ClientOrderVm?.LoadClientOrder(CurrentSelecteClientTask.AcctType
                                    , CurrentSelecteClientTask.Acct
                                    , CurrentSelecteClientTask.AlgoId
                                    , IsQueryHisTaskTrade);
                                }
                                
                                // Stops the timer after a single fire; the next selection
                                // re-enables it through the else branch.
                                OperatePortfolioSelectTimer(false);
                            }
                        };
                        _ClientHoldSelectTimer.Start();
                    }
                }
                else
                {
                    _ClientHoldSelectTimer.IsEnabled = bEnable;
                }
            }
        }

        private bool IsQueryHisTaskTrade { get; set; }
        /// <summary>
        /// Sets the history flag before querying, builds the view models on the thread pool, then
        /// applies them on the UI thread.
        /// </summary>
        public async void LoadClientTaskTrade(string acctType, string acct, string jobId, bool isQueryHisTaskTrade = false)
        {
            IsQueryHisTaskTrade = isQueryHisTaskTrade;

            string ReturnJobId = string.Empty;

            CRetVal<List<TaskTradeItem>> ret = new CRetVal<List<TaskTradeItem>>();
            List<TaskTradeViewModel> tasktrades = new List<TaskTradeViewModel>();
           
            await Task.Run(async () =>
            {
                if (isQueryHisTaskTrade)
                {
                    ret = await CATSDLIAwaitAdapter.QueryMarginClientHisTaskTrade(
                    acctType,
                    acct,
                    jobId);
                }
                else
                {
                    ret = await CATSDLIAwaitAdapter.QueryMarginClientTaskTrade(
                    acctType,
                    acct,
                    jobId);
                }
                
                // A nonzero code or a null list leaves tasktrades empty, and the failure path
                // below clears the list.
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var item in ret.retVal)
                        {
                            if (item != null)
                            {
                                // Ends up holding the jobId of the last non-null item; if there is
                                // none, it keeps its initial value.
                                ReturnJobId = item.jobId;
                                TaskTradeViewModel tasktrade = new TaskTradeViewModel();
                                PortfolioServiceUtils.CopyTaskTrade(tasktrade, item);
                                tasktrades.Add(tasktrade);
                            }
                        }
                    }
                }
            }).ContinueWith(t =>
            {
                // The continuation runs whether or not the query task completed normally. Invoke
                // moves the collection and selection updates onto the UI thread.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncTaskTradeLock)
                            {
                                _TaskTradeSource.Clear();
                                
                                // Keeps the results only when they belong to the job now in
                                // _JobId. For example, if _JobId is B and the reply items carry A,
                                // the list stays empty and the orders are cleared.
                                if (ReturnJobId == _JobId)
                                {
                                    _TaskTradeSource.AddRange(tasktrades);

                                    // Reselection happens only for current tasks, never for
                                    // history.
                                    if (_LatestSelecteClientTask != null && !IsQueryHisTaskTrade)
                                    {
                                        if (_TaskTradeSource.FirstOrDefault(a => a.InstnId == _LatestSelecteClientTask.InstnId) != null 
                                            && IsShowingClientOrderView)
                                        {
                                            // Assigns the freshly built instance, so the setter
                                            // runs again, restarting the delay and reloading that
                                            // task's orders.
                                            CurrentSelecteClientTask = _TaskTradeSource.FirstOrDefault(a => a.InstnId == _LatestSelecteClientTask.InstnId);
                                        }
                                        else
                                        {
                                            // The remembered task is gone or the order view is
                                            // hidden, so the selection is forgotten and the stale
                                            // orders are dropped.
                                            _LatestSelecteClientTask = null;
                                            ClientOrderVm.Clear();
                                        }

                                        
                                    }
                                }
                                else
                                {
                                    ClientOrderVm.Clear();
                                }
                            }
                            
                            // Success returns here, so only failed or empty replies reach the
                            // clear and log below.
                            return;
                        }
                    }

                    // Failure path: empties the list under the lock, then logs the return code and
                    // message.
                    lock (_SyncTaskTradeLock)
                    {
                        _TaskTradeSource.Clear();                           
                    }
                    Helper.WHelper.AppendEventLog(LogLevel.Debug, $"Biz QueryMarginClientHisTaskTrade CB:{ret.nRetCode}_{ret.sErrorMsg}");
                });
            });
        }

        public bool IsShowingClientOrderView
        {
            get
            {
                return _IsShowingClientOrderView;
            }
            set
            {
                if (_IsShowingClientOrderView != value)
                {
                    _IsShowingClientOrderView = value;
                    OnPropertyChanged("IsShowingClientOrderView");
                }
            }
        }

        private ICommand _LeftDoubleClickCommand = null;
        private ICommand _CloseInstanceExtraViewCommand = null;

        /// <summary>
        /// Double-click shows the order view; orders are loaded on the next selection change, not
        /// by this command.
        /// </summary>
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand(param =>
                    {
                        IsShowingClientOrderView = true;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }
        /// <summary>
        /// Hiding the view makes any pending timer tick stop without loading orders.
        /// </summary>
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingClientOrderView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }
    }
}
