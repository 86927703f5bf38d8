/*
 * Keeps one list manager per account type, account and IsSpCash flag, created on first request by
 * the static GetMng under a lock. Each manager owns an ObservableCollection that Refresh fills
 * from CATSCreditEnsloSecuQtyAdapter.Query. The collection is only mutated while holding
 * QuerySyncObject, the same lock handed to every view that CreateView builds. RefreshCommand
 * rejects the summary account and is disabled while a query runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditEnsloSecuQtyMngEx : BindableBase
    {
        /// <summary>
        /// Guards _MngDic. Entries are only ever added, so each key keeps one manager for the life
        /// of the process.
        /// </summary>
        private static object _Mutext = new object();
        private static Dictionary<string, AccountCreditEnsloSecuQtyMngEx> _MngDic = new Dictionary<string, AccountCreditEnsloSecuQtyMngEx>();

        public static AccountCreditEnsloSecuQtyMngEx GetMng(string acctType, string acct, bool isSpcash)
        {
            string key;
            lock (_Mutext)
            {
                key = GetDicKey(acctType, acct, isSpcash);
                if (_MngDic.ContainsKey(key))
                {
                    return _MngDic[key];
                }

                // The manager is created inside the lock, so two threads asking for the same key
                // receive the same instance.
                AccountCreditEnsloSecuQtyMngEx dd = new AccountCreditEnsloSecuQtyMngEx(acctType, acct, isSpcash);
                _MngDic[key] = dd;
                return dd;
            }
        }

        private static string GetDicKey(string acctType, string acct, bool isSpcash)
        {
            // The key is the three parts joined without a separator; for example, ("X", "100",
            // true) gives "X100true".
            return string.Concat(acctType, acct, isSpcash ? "true" : "false");
        }

        public string AcctType { get; set; } = string.Empty;
        public string Acct { get; set; } = string.Empty;
        public bool IsSpCash { get; private set; } = true;

        private ObservableCollection<AccountCreditEnsloSecuQtyViewModel> CreditEnsloSecuQtys { get; set; } = new ObservableCollection<AccountCreditEnsloSecuQtyViewModel>();
        private object QuerySyncObject { get; set; } = new object();

        private AccountCreditEnsloSecuQtyMngEx(string acctType = "", string acct = "", bool isSpcash = true)
        {
            this.AcctType = acctType;
            this.Acct = acct;
            this.IsSpCash = isSpcash;
        }

        public SyncNeedListCollecitonView CreateView()
        {
            // EnableCollectionSynchronization is called here only on the application's UI thread.
            // The view factory also enables it with the same lock object.
            if (System.Windows.Threading.Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(CreditEnsloSecuQtys, this.QuerySyncObject);
            }
            return AccountCreditEnsloSecuQtyView.CreateAccountCreditEnsloSecuQtyView(CreditEnsloSecuQtys, QuerySyncObject, IsSpCash);
        }

        public bool HasData { get; private set; } = false;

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
        /// async void: returns before the query completes; a failed query leaves the list as it
        /// was. The summary pseudo-account is skipped.
        /// </summary>
        public async void Refresh()
        {
            if (this.Acct == CATSAssetAdapter._AccountSummaryString) return;

            this.IsQuerying = true;
            try
            {
            // The await runs outside the lock. Only the clear-and-refill below holds
            // QuerySyncObject, so views sharing that lock never read a half-filled list.
            List<AccountCreditEnsloSecuQtyViewModel> vms = await CATSCreditEnsloSecuQtyAdapter.Query(AcctType, Acct, string.Empty, IsSpCash);

            lock (this.QuerySyncObject)
            {
                CreditEnsloSecuQtys.Clear();
                CreditEnsloSecuQtys.AddRange(vms);
            }
            // Set only after a successful fill, and never reset to false.
            this.HasData = true;
            }
            catch (Exception)
            {
            }

            this.IsQuerying = false;
            // Re-evaluates command CanExecute on the UI thread, so that RefreshCommand, which is
            // disabled while IsQuerying is true, becomes available again.
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        public async void Refresh(string symbol)
        {
            await CATSCreditEnsloSecuQtyAdapter.Query(AcctType, Acct, symbol, IsSpCash);
        }

        private RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // The summary account gets a reminder instead of a query. CanExecute returns
                    // false while a refresh is running, so refreshes cannot overlap.
                    _RefreshCommand = new RelayCommand(param =>
                    {
                        if (Acct == CATSAssetAdapter._AccountSummaryString)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectSpecificAccountTheSummaryAccountDoesNotSupportThis"), ResourcesHelper.GetResource("Res_Remind"));
                            return;
                        }
                        Refresh();
                    }, param => { return !IsQuerying; });
                }
                return _RefreshCommand;
            }
        }
    }
}
