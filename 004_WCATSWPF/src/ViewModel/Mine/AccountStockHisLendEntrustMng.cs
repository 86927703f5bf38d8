/*
 * Keeps one history lend-entrust manager per account type and account in a static dictionary
 * guarded by a static lock, and GetMng hands out that shared instance after setting its Symbol.
 * Refresh runs the asynchronous history query and turns each returned record into a
 * LendingEntrustDefViewModel kept in a cache list. It then fills the bound collection with the
 * cached entries for Symbol, or with all of them when Symbol is blank. ReadDataFromCache reapplies
 * the Symbol filter to the cache without a query. CreateView wraps the bound collection in a view
 * that shares QuerySyncObject, the lock Refresh holds while replacing the contents.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade.LendEntrust;
using System.Windows.Input;
using WCATSWPF.Helper;
using static System.Net.WebRequestMethods;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountStockHisLendEntrustMng : BindableBase
    {
        private static object _Mutext = new object();
        public static AccountStockHisLendEntrustMng GetMng(string acctType,string acct,string symbol)
        {
            lock( _Mutext )
            {
                string key = GetDicKey(acctType, acct);
                if(_MngDic.ContainsKey(key))
                {
                    // The cached instance is shared, so the latest caller's symbol replaces the
                    // previous one; the new filter takes effect at the next Refresh or
                    // ReadDataFromCache.
                    _MngDic[key].Symbol = symbol;
                    return _MngDic[key];
                }
                else
                {
                    AccountStockHisLendEntrustMng o = new AccountStockHisLendEntrustMng(acctType, acct);
                    o.Symbol = symbol;
                    _MngDic[key] = o;
                    return o;
                }
            }
        }

        static Dictionary<string, AccountStockHisLendEntrustMng> _MngDic = new Dictionary<string, AccountStockHisLendEntrustMng>();
        private static string GetDicKey(string acctType, string acct)
        {
            return acctType + acct;
        }
        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
        List<LendingEntrustDefViewModel> _qtys = new List<LendingEntrustDefViewModel>();
        private ObservableCollection<LendingEntrustDefViewModel> LendEntrusts { get; set; } = new ObservableCollection<LendingEntrustDefViewModel>();
        private object QuerySyncObject { get; set; } = new object();
        /// <summary>
        /// Private, so instances come only from GetMng and each key maps to one manager.
        /// </summary>
        private AccountStockHisLendEntrustMng(string acctType="", string acct="")
        {
            this.AcctType = acctType;
            this.Acct = acct;
        }

        public SyncNeedListCollecitonView CreateView()
        {
            // WPF expects EnableCollectionSynchronization to be called on the UI thread, so the
            // registration is skipped when this runs on any other thread.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                //UI线程中调用
                BindingOperations.EnableCollectionSynchronization(LendEntrusts, QuerySyncObject);
            }

            return SyncNeedListCollecitonView.SafeCreateView(LendEntrusts, QuerySyncObject);
        }
        public bool HasData { get; private set; } = false;
        private bool _IsQuerying = false;
        public bool IsQuerying { get { return _IsQuerying; } set { if (_IsQuerying != value) { _IsQuerying = value; OnPropertyChanged(nameof(IsQuerying)); } } }
        /// <summary>
        /// async void: errors from the query are not seen by the caller. If the query throws,
        /// IsQuerying is reset so RefreshCommand is enabled again.
        /// </summary>
        public async void Refresh()
        {
            // Disables RefreshCommand through its CanExecute until the query ends, whether it
            // succeeds or throws.
            IsQuerying= true;
            CRetVal<List<RefBusiLendEntrust>> ret;
            try
            {
                ret = await CATSAwaitAdapter.RefBusiHisLendEntrustQuery(AcctType, Acct, 0, 0, "", "", "", 0, "", "");
            }
            catch (Exception)
            {
                IsQuerying = false;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                return;
            }

            lock (QuerySyncObject)
            {
                // The cache is rebuilt from scratch; a null result or an empty list leaves both
                // the cache and the bound collection empty.
                this._qtys.Clear();
                if (ret != null && ret.retVal.Count > 0)
                {
                    foreach(var i in ret.retVal)
                    {
                        LendingEntrustDefViewModel m = new LendingEntrustDefViewModel();
                        LendingEntrustUtils.CopyLendingEntrustData(m, i);
                        this._qtys.Add(m);
                    }
                }
                LendEntrusts.Clear();
                // Example: with Symbol "X" and three cached entries of which one has Symbol "X",
                // the bound collection gets that one entry; with a blank Symbol it gets all three.
                LendEntrusts.AddRange(string.IsNullOrWhiteSpace(this.Symbol) ? _qtys : _qtys.FindAll(a => a.Symbol == this.Symbol));
            }

            // HasData becomes true after the first completed query, even one that returned
            // nothing, and raises no property change.
            HasData = true;
            IsQuerying = false;
            // WPF re-checks CanExecute only when asked, so a requery is triggered on the UI
            // dispatcher to re-enable the command.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }
        public async void Refresh(string symbol)
        {
            await CATSAwaitAdapter.RefBusiHisLendEntrustQuery(AcctType, Acct, 0, 0, "", "", "", 0, "", "");
        }

        RelayCommand _RefreshCommand = null;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Created once on first read; CanExecute follows IsQuerying, so the command
                    // cannot start a second refresh while one is running.
                    _RefreshCommand = new RelayCommand(param => { this.Refresh(); }
                        , param => { return !this.IsQuerying; });
                }
                return _RefreshCommand;
            }
        }

        public void ReadDataFromCache()
        {
            LendEntrusts.Clear();
            LendEntrusts.AddRange(string.IsNullOrWhiteSpace(this.Symbol) ? _qtys : _qtys.FindAll(a => a.Symbol == this.Symbol));
        }


    }
}
