/*
 * Keeps a list of client jobs for the portfolio screen and drives a task panel from the job the
 * user selects. LoadClientJob queries current or historical jobs on a pool thread and wraps each
 * returned item in a new PortfolioClientJobViewModel. Then, on the dispatcher and under a static
 * lock, it replaces the list only when the reply's vacId equals _VacId, and selects the earlier
 * job again if it is still there. Selecting a job stamps the time and enables a 20 ms timer; its
 * tick loads that job's task trades into ClientTaskVm and then disables itself.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioClientJobViewModel : ClientJobViewModel
    {

        /// <summary>
        /// True when the last LoadClientJob asked for historical jobs. It stops a reload from
        /// selecting the earlier job again, and it makes a cleared selection also clear the task
        /// panel.
        /// </summary>
        private bool _IsHisClientJob = false;
        public bool IsHisClientJob { get => _IsHisClientJob; set => UpdateProperty(ref _IsHisClientJob, value); }

        /// <summary>
        /// Starts true; the double-click command sets it and the close command clears it. While it
        /// is false, the timer tick loads nothing and a reload does not select the remembered job
        /// again.
        /// </summary>
        private bool _IsShowingClientTaskView = true;

        public bool IsShowingClientTaskView
        {
            get { return _IsShowingClientTaskView; }
            set { UpdateProperty(ref _IsShowingClientTaskView, value); }
        }

        /// <summary>
        /// Created on the first enabling call and reused afterwards; later calls only switch
        /// IsEnabled.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _ClientHoldSelectTimer;

        public SyncNeedListCollecitonView ClientJobView { get; set; }
        /// <summary>
        /// Each row is itself a PortfolioClientJobViewModel, so every row builds its own empty
        /// list, view and task view model through the field initializers and the constructor.
        /// </summary>
        private ObservableCollection<PortfolioClientJobViewModel> _ClientJobSource = new ObservableCollection<PortfolioClientJobViewModel>();
        /// <summary>
        /// Stamp of the latest non-null selection. The timer tick measures from it, so quick
        /// successive selections push the load back.
        /// </summary>
        private DateTime _LatestSelectedClientHoldTime = DateTime.MinValue;
        private object _TimerLock = new object();

        /// <summary>
        /// The job selected before a reload; LoadClientJob looks for a row with the same JobId in
        /// the new list to select again.
        /// </summary>
        private ClientJobViewModel _LatestSelectClientJob;
        /// <summary>
        /// Static, so one lock is shared by the lists of every instance of this class, including
        /// the per-row instances.
        /// </summary>
        private static readonly object _SyncClientJobLock = new object();
        /// <summary>
        /// The vac id the caller expects; replies whose vacId differs are not shown.
        /// </summary>
        public string _VacId { get; set; } = string.Empty;
        /// <summary>
        /// Forgetting the remembered job as well means the next load will not try to select it
        /// again; the task view is left as it is.
        /// </summary>
        public void Clear()
        {
            _LatestSelectClientJob = null;
            _ClientJobSource.Clear();
        }
        public PortfolioClientJobViewModel()
        {
            ClientJobView = SyncNeedListCollecitonView.SafeCreateView(_ClientJobSource, _SyncClientJobLock);
        }
        /// <summary>
        /// Pass true to start or resume the delayed load and false to stop it; _TimerLock guards
        /// creation so that only one timer is made.
        /// </summary>
        private void OperatePortfolioSelectTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if (_ClientHoldSelectTimer == null)
                {
                    if (bEnable)
                    {
                        _ClientHoldSelectTimer = new System.Windows.Threading.DispatcherTimer();
                        _ClientHoldSelectTimer.Interval = TimeSpan.FromMilliseconds(20);
                        _ClientHoldSelectTimer.Tick += (sender, arg) =>
                        {
                            // Milliseconds is the 0–999 component of the elapsed span, not its
                            // total. For example, 350 ms since the last selection gives 350 and
                            // loads, while 1.1 s gives 100 and keeps waiting.
                            if ((DateTime.Now - _LatestSelectedClientHoldTime).Milliseconds >= 300)
                            {
                                if (IsShowingClientTaskView)
                                {
                                    if (CurrentSelectClientJob == null)
                                    {
                                        // Returning here leaves the timer enabled, so it keeps
                                        // ticking until a job is selected or the timer is
                                        // disabled.
                                        return;
                                    }
                                    ClientTaskVm?.LoadClientTaskTrade(CurrentSelectClientJob.AcctType, CurrentSelectClientJob.Acct, CurrentSelectClientJob.JobId, IsHisClientJob);
                                }


                                // Disabling here means a burst of selections leads to one load,
                                // and the next selection enables the timer again. This also runs
                                // when the task panel is hidden, in which case nothing is loaded.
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

        /// <summary>
        /// A non-null selection only schedules the load through the timer instead of loading at
        /// once. A null selection clears the task panel only when no job is remembered or the list
        /// is historical, so a current list that loses its selection keeps the panel's content.
        /// </summary>
        protected override void OnCurrentSelectedChanged()
        {
            if (CurrentSelectClientJob != null)
            {
                _LatestSelectedClientHoldTime = DateTime.Now;
                _LatestSelectClientJob = CurrentSelectClientJob;
                OperatePortfolioSelectTimer(true);
            }
            else if (_LatestSelectClientJob == null || IsHisClientJob)
            {
                ClientTaskVm?.Clear();
            }
            // Hands the selected job id, or null when nothing is selected, to the task view model.
            ClientTaskVm._JobId= CurrentSelectClientJob?.JobId; 
        }

        private bool _IsQuering;
        public bool IsQuering
        {
            get { return _IsQuering; }
            set { UpdateProperty(ref _IsQuering, value); }
        }
        /// <summary>
        /// Returns to its caller at the first await, so callers cannot wait for it or see its
        /// result. The query and the row copying run on a pool thread, and the list update runs on
        /// the dispatcher after that work ends.
        /// </summary>
        public async void LoadClientJob(string acctType, string acct, string beginDate, string endDate, string prodCode, string vacId, string jobStatus, bool isHisClientJob = false)
        {
            IsHisClientJob = isHisClientJob;
            IsQuering = true;
            CRetVal<List<ClientJobItrem>> ret = new CRetVal<List<ClientJobItrem>>();
            List<PortfolioClientJobViewModel> jobs = new List<PortfolioClientJobViewModel>();
            string ReturnVacId = string.Empty;
            await Task.Run(async () =>
            {
                if (IsHisClientJob)
                {
                    ret = await CATSDLIAwaitAdapter.QueryMarginHisClientJob(acctType: acctType, acct: acct, startDate: beginDate, endDate: endDate, prodCode: prodCode, vacId: vacId, jobStatus: jobStatus);
                }
                else
                {
                    ret = await CATSDLIAwaitAdapter.QueryMarginClientJob(acctType: acctType, acct: acct, startDate: beginDate, endDate: endDate, prodCode: prodCode, vacId: vacId, jobStatus: jobStatus);
                }
                // Cleared as soon as the reply arrives, before the rows are copied.
                IsQuering = false;
                if (ret?.nRetCode == 0)//success
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var job in ret.retVal)
                        {
                            if (job != null)
                            {
                                PortfolioClientJobViewModel js = new PortfolioClientJobViewModel();
                                PortfolioServiceUtils.CopyClientJob(js, job);
                                // Overwritten for each non-null item, so it ends as the vacId of
                                // the last one. With no items it stays empty and matches only an
                                // empty _VacId.
                                ReturnVacId = job.vacId;
                                jobs.Add(js);
                            }
                        }
                    }
                }
                return;
            }).ContinueWith(x =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (ret?.nRetCode == 0)//success
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncClientJobLock)
                            {
                                // The list is emptied before the vacId check, so a reply for
                                // another vac leaves it empty. Example: _VacId is "V2" but the
                                // rows carry "V1", so the list and the task panel are both
                                // cleared.
                                _ClientJobSource.Clear();
                                //vacid相同才应该刷新界面 进行内存缓存
                                if (ReturnVacId == _VacId)
                                {
                                    _ClientJobSource.AddRange(jobs);
                                    if (_LatestSelectClientJob != null && !IsHisClientJob)
                                    {
                                        // The earlier job is selected again only when a row with
                                        // its JobId is back, the list is current and the panel is
                                        // shown. Otherwise the remembered job is dropped and the
                                        // task panel cleared.
                                        if (_ClientJobSource.FirstOrDefault(a => a.JobId == _LatestSelectClientJob.JobId) != null && (!IsHisClientJob) && IsShowingClientTaskView)
                                        {
                                            // Selects the new row object for the same job; the old
                                            // object is no longer in the list.
                                            CurrentSelectClientJob = _ClientJobSource.FirstOrDefault(a => a.JobId == _LatestSelectClientJob.JobId);
                                        }
                                        else
                                        {
                                            _LatestSelectClientJob = null;
                                            ClientTaskVm?.Clear();
                                        }
                                    }
                                }
                                else
                                {
                                    ClientTaskVm?.Clear();
                                }
                            }
                        }
                        else
                        {
                            // A success code with no list is handled like a failure: the list is
                            // emptied and the reply logged.
                            lock (_SyncClientJobLock)
                            {
                                _ClientJobSource.Clear();
                            }
                            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginClientJob CB:{ret?.nRetCode}_{ret?.sErrorMsg}");
                        }
                    }
                    else
                    {
                        lock (_SyncClientJobLock)
                        {
                            _ClientJobSource.Clear();
                        }
                        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz QueryMarginClientJob CB:{ret?.nRetCode}_{ret?.sErrorMsg}");
                    }
                }));
            });
            // Makes WPF re-evaluate the commands' CanExecute now that loading has ended.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private PortfolioClientTaskViewModel _ClientTaskVm = new PortfolioClientTaskViewModel();
        public PortfolioClientTaskViewModel ClientTaskVm { get => _ClientTaskVm; set => UpdateProperty(ref _ClientTaskVm, value); }

        private ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    _LeftDoubleClickCommand = new RelayCommand(param =>
                    {
                        IsShowingClientTaskView = true;
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }

        private ICommand _CloseInstanceExtraViewCommand;
        public ICommand CloseInstanceExtraViewCommand
        {
            get
            {
                if (_CloseInstanceExtraViewCommand == null)
                {
                    _CloseInstanceExtraViewCommand = new RelayCommand(param =>
                    {
                        IsShowingClientTaskView = false;
                    });
                }
                return _CloseInstanceExtraViewCommand;
            }
        }

        private bool _IsExecuting;
        public bool IsExecuting { get => _IsExecuting; set => UpdateProperty(ref _IsExecuting, value); }

        /// <summary>
        /// IsExecuting stays true for the whole request, which disables ManualStopCommand through
        /// its CanExecute. A null reply or a non-zero code shows the failure message with the code
        /// and error text.
        /// </summary>
        private async void StopTradePlan(string acctType, string acct, string vacId, string jobId)
        {
            IsExecuting = true;
            CRetVal<string> result = await CATSDLIAwaitAdapter.QueryMarginManualStop(acctType, acct, vacId, jobId);
            IsExecuting = false;
            if (result != null && result.nRetCode == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("执行终止成功", ResourcesHelper.GetResource("Res_Remind"), true);
            }
            else
            {
                MessageBoxUtils.WPFMessageBox.Show($"执行终止失败:[{result?.nRetCode}]{result?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
            }

            // Re-evaluates CanExecute so that the stop command becomes available again now that
            // IsExecuting is false.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private ICommand _ManualStopCommand;
        public ICommand ManualStopCommand
        {
            get
            {
                if (_ManualStopCommand == null)
                {
                    _ManualStopCommand = new RelayCommand(param =>
                    {
                        // A parameter that is not a ClientJobViewModel does nothing. The stop uses
                        // the parameter's account, vac and job ids, not the current selection.
                        var aParam = param as ClientJobViewModel;
                        if (aParam != null)
                        {
                            // Cancelling the confirmation returns before any request is sent.
                            bool confirmStop = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ManualStopTips"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true, false) == MessageBoxResult.OK;
                            if (!confirmStop)
                            {
                                return;
                            }
                            StopTradePlan(aParam.AcctType, aParam.Acct, aParam.VacId, aParam.JobId);
                        }
                    }, param =>
                    {
                        return !IsExecuting;
                    });
                }
                return _ManualStopCommand;
            }
        }
    }
}
