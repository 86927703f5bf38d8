/*
 * Keeps one credit compact manager per account type and account, and loads that account's compacts
 * into a collection shared by every view it creates. GetMng returns the cached instance for a key,
 * creating it under a static lock. CreateView wraps the collection in an AccountCreditCompactView
 * tied to the manager's lock object. Refresh queries the adapter asynchronously and swaps the
 * results into the collection under that lock. It also sets IsQuerying so RefreshCommand is
 * disabled while a query runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditCompactMngEx : BindableBase
    {
        /// <summary>
        /// Repeated calls with the same pair return the same instance, so every view of one account
        /// shares its data; the lookup and insert both run under _Mutext because the dictionary is
        /// static.
        /// </summary>
        public static AccountCreditCompactMngEx GetMng(string acctType, string acct)
        {
            string key;
            AccountCreditCompactMngEx rlt;
            lock (_Mutext)
            {
                key = GetDicKey(acctType, acct);
                if (_MngDic.ContainsKey(key))
                {
                    rlt = _MngDic[key];
                    return rlt;
                }

                AccountCreditCompactMngEx mng = new AccountCreditCompactMngEx(acctType, acct);
                _MngDic[key] = mng;
                rlt = mng;
            }

            return rlt;
        }

        /// <summary>
        /// The key is acctType followed directly by acct, e.g. "X" and "100" give "X100".
        /// </summary>
        private static string GetDicKey(string acctType, string acct)
        {
            return acctType + acct;
        }

        public string AcctType { get; set; }
        public string Acct { get; set; }
        private ObservableCollectionPlus<AccountCreditCompactViewModel> CreditCompacts { get; set; } = new ObservableCollectionPlus<AccountCreditCompactViewModel>();
        private object QuerySyncObject { get; set; } = new object();

        public AccountCreditCompactMngEx(string acctType, string acct)
        {
            this.AcctType = acctType;
            this.Acct = acct;
        }

        public AccountCreditCompactView CreateView()
        {
            // Synchronization is registered here only when called on the application's UI
            // dispatcher thread; the list and lock are then also passed to CreateCompactView.
            if (Dispatcher.CurrentDispatcher == Application.Current.Dispatcher)
            {
                BindingOperations.EnableCollectionSynchronization(this.CreditCompacts, this.QuerySyncObject);
            }

            return AccountCreditCompactView.CreateCompactView(this.CreditCompacts, this.QuerySyncObject);
        }
        /// <summary>
        /// Set to true after the first successful Refresh and never reset here; it raises no change
        /// notification.
        /// </summary>
        public bool HasData { get; private set; } = false;

        bool _IsQuerying = false;

        public bool IsQuerying
        {
            get { return this._IsQuerying; }
            set
            {
                if (this._IsQuerying != value)
                {
                    this._IsQuerying = value;
                    OnPropertyChanged("IsQuerying");
                }
            }
        }

        private static object _Mutext = new object();
        private static Dictionary<string, AccountCreditCompactMngEx> _MngDic = new Dictionary<string, AccountCreditCompactMngEx>();

        /// <summary>
        /// Being async void, callers cannot await this or observe its exceptions; a failed query
        /// only clears IsQuerying and requests a command requery, leaving the previous compacts in
        /// place.
        /// </summary>
        public async void Refresh()
        {
            // The summary account is never queried.
            if (this.Acct == CATSAssetAdapter._AccountSummaryString)
            {
                return;
            }

            this.IsQuerying = true;
            List<AccountCreditCompactViewModel> list;
            try
            {
                var listAsync = await CATSCreditCompactAdapter.Query(this.AcctType, this.Acct, null);
                list = listAsync;
            }
            catch (Exception)
            {
                this.IsQuerying = false;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));
                return;
            }

            // Clear and insert run under the same lock the views synchronize on; a null or empty
            // result leaves the collection empty.
            lock (this.QuerySyncObject)
            {
                this.CreditCompacts.Clear();
                if (list != null && list.Count > 0)
                {
                    this.CreditCompacts.InsertRange(list);
                }
            }

            this.HasData = true;
            this.IsQuerying = false;
            // Posted to the UI dispatcher so WPF re-evaluates CanExecute, letting RefreshCommand
            // enable again now that IsQuerying is false.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        #region CMD
        private RelayCommand _RefreshCommand;

        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                        param =>
                        {
                            // The summary account gets a reminder box instead of a refresh,
                            // matching the early return in Refresh.
                            if (this.Acct == CATSAssetAdapter._AccountSummaryString)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectSpecificAccountTheSummaryAccountDoesNotSupportThis", null),
                                    ResourcesHelper.GetResource("Res_Remind", null), true);
                                return;
                            }
                            this.Refresh();
                        },
                        param => { return !this.IsQuerying; }
                    );
                }
                return _RefreshCommand;
            }
        }
        #endregion
    }
}
