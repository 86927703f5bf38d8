/*
 * Loads a client's operation log for an account, product, vac and date range into a list shown
 * through a synchronized view. Each call first records acctType, acct and prodCode, then queries
 * on a pool thread and copies every non-null row into a ClientOperateLogViewModel. On the
 * dispatcher, under a static lock, the reply replaces or clears the list only if its own arguments
 * still match the recorded ones. A reply that comes back after a newer request for another account
 * or product is therefore dropped.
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
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class PortfolioClientOperateLogViewModel : BaseViewModel
    {

        public SyncNeedListCollecitonView ClientOperateLogView { get; set; }
        private ObservableCollection<ClientOperateLogViewModel> _ClientOperateLogSource = new ObservableCollection<ClientOperateLogViewModel>();

        /// <summary>
        /// Static, so all instances share one lock.
        /// </summary>
        private static readonly object _SyncClientOperateLogLock = new object();
        /// <summary>
        /// The parts of the latest request's key. LoadClientOperateLog writes them before querying
        /// and compares them when the reply arrives.
        /// </summary>
        private string _Acct { get; set; } = string.Empty;
        private string _AcctType{ get; set; } = string.Empty;
        private string _prodCode{ get; set; } = string.Empty;
        public void Clear()
        {
            _ClientOperateLogSource.Clear();
        }
        public PortfolioClientOperateLogViewModel()
        {
            ClientOperateLogView = SyncNeedListCollecitonView.SafeCreateView(_ClientOperateLogSource, _SyncClientOperateLogLock);
        }

        private bool _IsQuerying;
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set { UpdateProperty(ref _IsQuerying, value); }
        }
        /// <summary>
        /// Returns at the first await and reports nothing back to the caller.
        /// </summary>
        public async void LoadClientOperateLog(string acctType, string acct, string prodCode, string vacId, string startDate, string endDate)
        {
            _Acct = acct;
            _AcctType = acctType;
            _prodCode = prodCode;
            IsQuerying = true;
            CRetVal<List<ClientOperateLogItem>> ret = new CRetVal<List<ClientOperateLogItem>>();
            List<ClientOperateLogViewModel> ClientOperateLogs = new List<ClientOperateLogViewModel>();
            await Task.Run(async () =>
            {
                ret = await CATSDLIAwaitAdapter.QueryClientOperateLog(acctType: acctType, acct: acct, prodCode: prodCode, vacId: vacId, startDate: startDate, endDate: endDate);
                // Cleared on the pool thread as soon as the reply arrives, before the rows are
                // copied.
                IsQuerying = false;
                if (ret?.nRetCode == 0)//success
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var Log in ret.retVal)
                        {
                            if (Log != null)
                            {
                                ClientOperateLogViewModel js = new ClientOperateLogViewModel();
                                PortfolioServiceUtils.CopyClientOperateLog(js, Log);
                                ClientOperateLogs.Add(js);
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
                            lock (_SyncClientOperateLogLock)
                            {
                                // The key is a plain concatenation with no separators, and vacId
                                // and the dates are not part of it. Example: a request for acct
                                // "A1" is overtaken by one for "A2"; when the A1 reply lands, "A1"
                                // differs from the recorded "A2" and the list is left alone. Two
                                // requests that differ only by date count as the same request.
                                if (acctType + acct + prodCode == _AcctType + _Acct + _prodCode)
                                {
                                    _ClientOperateLogSource.Clear();
                                    _ClientOperateLogSource.AddRange(ClientOperateLogs);
                                }
                            }
                        }
                        else
                        {
                            // As on the success path, failed or empty replies clear the list only
                            // when they belong to the latest request.
                            lock (_SyncClientOperateLogLock)
                            {
                                if (acctType + acct + prodCode == _AcctType + _Acct + _prodCode)
                                {
                                    _ClientOperateLogSource.Clear();
                                }
                            }
                            WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadClientOperateLog CB:{ret?.nRetCode}_{ret?.sErrorMsg}");
                        }
                    }
                    else
                    {
                        // A non-zero code uses the same key check before emptying the list.
                        lock (_SyncClientOperateLogLock)
                        {
                            if (acctType + acct + prodCode == _AcctType + _Acct + _prodCode)
                            {
                                _ClientOperateLogSource.Clear();
                            }
                        }
                        WCATSWPF.Helper.WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz LoadClientOperateLog CB:{ret?.nRetCode}_{ret?.sErrorMsg}");
                    }

                }));
            });
            // Lets WPF re-check the commands' CanExecute after the load.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
    }
}
