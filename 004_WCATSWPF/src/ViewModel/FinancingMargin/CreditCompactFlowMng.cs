/*
 * Keeps one flow manager per account, created on demand through GetMng and stored in a static
 * dictionary guarded by a lock. Each manager owns an observable list of CompactFlowViewModel rows
 * guarded by QuerySyncObject. CreateView wraps that list for binding, and Refresh replaces its
 * contents with the adapter's query result. IsQuerying is true while a query runs and disables
 * RefreshCommand; after each refresh, CommandManager re-evaluates commands so the command enables
 * again. HasData records that a refresh has finished, which the page uses to decide whether to
 * fetch.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 融资融券合约流水管理器
    /// </summary>
    public class CreditCompactFlowMng : BindableBase
    {
        /// <summary>
        /// Guards _MngDic, so concurrent GetMng calls for the same key still receive the same
        /// instance.
        /// </summary>
        private static object _Mutext = new object();
        private static Dictionary<string, CreditCompactFlowMng> _MngDic = new Dictionary<string, CreditCompactFlowMng>();

        public static CreditCompactFlowMng GetMng(string acctType, string acct)
        {
            lock (_Mutext)
            {
                var key = GetDicKey(acctType, acct);
                // Entries are never removed, so a manager and its rows stay cached for the life of
                // the process.
                if (_MngDic.ContainsKey(key)) return _MngDic[key];
                else
                {
                    var val = new CreditCompactFlowMng(acctType, acct);
                    _MngDic[key] = val;
                    return val;
                }
            }
        }
        private static string GetDicKey(string acctType, string acct)
        {
            // The key is plain concatenation with no separator; for example, acctType "1" with
            // acct "A001" gives "1A001".
            return acctType + acct;
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType { get; set; } = string.Empty;
        /// <summary>
        /// 账户
        /// </summary>
        public string Acct { get; set; } = string.Empty;

        private ObservableCollectionPlus<CompactFlowViewModel> FlowCompacts { get; set; } = new ObservableCollectionPlus<CompactFlowViewModel>();
        private object QuerySyncObject { get; set; } = new object();

        #region 构造
        private CreditCompactFlowMng(string acctType = "", string acct = "")
        {
            this.AcctType = acctType;
            this.Acct = acct;
        }

        #endregion

        public SyncNeedListCollecitonView CreateView()
        {
            // EnableCollectionSynchronization is called only when running on the application's UI
            // dispatcher; after that, WPF takes QuerySyncObject whenever a binding reads the list.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(this.FlowCompacts, this.QuerySyncObject);
            }
            return SyncNeedListCollecitonView.SafeCreateView(this.FlowCompacts, this.QuerySyncObject);
        }

        public bool HasData { get; private set; }

        private bool _IsQuerying;
        public bool IsQuerying
        {
            get { return _IsQuerying; }
            set
            {
                if (_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged("IsQuerying");
                }
            }
        }
        public async void Refresh()
        {
            IsQuerying = true;
            var result = await WCATSWPF.CATSAdapter.CATSCreditCompactFlowAdapter.Query(AcctType, Acct);
            // The list is cleared and refilled under the same lock the views use, so a binding
            // never reads it half-replaced.
            lock (QuerySyncObject)
            {
                this.FlowCompacts.Clear();
                // A null or empty result leaves the list empty, yet HasData still becomes true, so
                // an account with no flows is not re-queried automatically.
                if (result != null && result.Count > 0)
                {
                    this.FlowCompacts.InsertRange(result);
                }
            }
            this.HasData = true;
            this.IsQuerying = false;
            // RefreshCommand's CanExecute depends on IsQuerying, which WPF does not watch. A
            // requery is therefore forced on the UI dispatcher so the command enables again.
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (this._RefreshCommand == null)
                {
                    // The command is created once, on first access, and ignores its parameter.
                    this._RefreshCommand = new RelayCommand((param) =>
                    {
                        Refresh();
                    }, (param) =>
                    {
                        return !IsQuerying;
                    });
                }

                return this._RefreshCommand;
            }
        }
    }
}
