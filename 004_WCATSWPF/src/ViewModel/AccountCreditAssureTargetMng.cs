/*
 * Keeps one shared manager per account type and account, holding that account's collateral
 * targets. GetMng returns or creates the manager and switches its symbol filter. Refresh queries
 * the adapter for every target, caches the rows and fills the bound collection with those matching
 * Symbol. ReadDataFromCache refilters the cache without a query. QuerySyncObject guards the
 * collection, and CreateView registers it with WPF so bound views tolerate changes made off the UI
 * thread.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel
{
    public class AccountCreditAssureTargetMng : BindableBase
    {
        private static object _Mutext = new object();
        private static Dictionary<string, AccountCreditAssureTargetMng> _MngDic = new Dictionary<string, AccountCreditAssureTargetMng>();
        /// <summary>
        /// Each call overwrites Symbol on the shared instance, so every holder of that manager sees
        /// the latest filter.
        /// </summary>
        public static AccountCreditAssureTargetMng GetMng(string acctType, string acct, string symbol)
        {
            AccountCreditAssureTargetMng result = null;

            lock (_Mutext)
            {
                var key = GetDicKey(acctType, acct);
                if (_MngDic.ContainsKey(key))
                {
                    _MngDic[key].Symbol = symbol;
                    result = _MngDic[key];
                }
                else
                {
                    var newMng = new AccountCreditAssureTargetMng(acctType, acct);
                    newMng.Symbol = symbol;
                    _MngDic[key] = newMng;
                    result = newMng;
                }
            }

            return result;
        }

        /// <summary>
        /// Plain concatenation: "A" with "12" and "A1" with "2" both give "A12" and share one
        /// manager.
        /// </summary>
        private static string GetDicKey(string acctType, string acct)
        {
            return acctType + acct;
        }

        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
        private ObservableCollection<AssureTargetViewModel> AssureTargets { get; set; } = new ObservableCollection<AssureTargetViewModel>();
        private List<AssureTargetViewModel> _qtys = new List<AssureTargetViewModel>();
        private object QuerySyncObject { get; set; } = new object();
        private AccountCreditAssureTargetMng(string acctType = "", string acct = "")
        {
            AcctType = acctType;
            Acct = acct;
        }
        /// <summary>
        /// 创建视图
        /// </summary>
        /// <remarks>如果在UI线程创建，自动与SyncObject保持同步</remarks>
        /// <returns></returns>
        public SyncNeedListCollecitonView CreateView()
        {
            // Synchronisation is registered only when this runs on the UI thread. On any other
            // thread, CurrentDispatcher is that thread's own dispatcher, so the comparison is
            // false.
            if (System.Windows.Threading.Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(AssureTargets, QuerySyncObject);
            }

            return SyncNeedListCollecitonView.SafeCreateView(this.AssureTargets, this.QuerySyncObject);
        }

        public bool HasData { get; private set; }

        private bool _IsQuerying = false;
        public bool IsQuerying
        {
            get
            {
                return _IsQuerying;
            }
            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged(nameof(IsQuerying));
                }
            }
        }

        /// <summary> 
        /// 查询账户的担保品标的，并按品种代码过滤
        /// </summary>
        public async void Refresh()
        {
            // While IsQuerying is true, RefreshCommand cannot execute, so refreshes don't overlap.
            IsQuerying = true;
            List<AssureTargetViewModel> downloadData = await CATSCreditAssureTargetAdapter.Query(AcctType, Acct, null);

            lock (QuerySyncObject)
            {
                this._qtys.Clear();
                this._qtys.AddRange(downloadData);

                this.AssureTargets.Clear();
                // A blank Symbol shows every downloaded row. Otherwise Symbol "600000" keeps only
                // rows whose m_sSymbol equals it exactly.
                this.AssureTargets.AddRange(string.IsNullOrWhiteSpace(Symbol) ? downloadData : downloadData.FindAll(a => a.m_sSymbol == Symbol));
            }

            this.HasData = true;
            IsQuerying = false;

            // Asks WPF to re-evaluate every command's CanExecute, so the refresh command
            // re-enables now that IsQuerying is false.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
        }

        public async void Refresh(string symbol)
        {
            await CATSCreditAssureTargetAdapter.Query(AcctType, Acct, symbol);
        }

        private RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                        (param) =>
                        {
                            this.Refresh();
                        },
                        (param) =>
                        {
                            return !IsQuerying;
                        }
                    );
                }
                return _RefreshCommand;
            }
        }

        public void ReadDataFromCache()
        {
            // Refilters the last downloaded rows by the current Symbol, for example after GetMng
            // has changed it, with no adapter call. Before the first Refresh the cache is empty.
            this.AssureTargets.Clear();
            this.AssureTargets.AddRange(string.IsNullOrWhiteSpace(Symbol) ? this._qtys : this._qtys.FindAll(a => a.m_sSymbol == Symbol));
        }
    }
}
