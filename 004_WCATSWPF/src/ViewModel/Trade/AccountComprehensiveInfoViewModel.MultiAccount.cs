/*
 * Lets the user pick several logged-in accounts and shows their positions grouped by account. The
 * base class's logged-in account view is mirrored into a list of clones, and an
 * ItemsSelectionManager selects from that list. Each change to the selected count rebuilds the
 * summary strings and raises SelectChanged. Its handler then asks the subclass to build a new
 * position view a short delay later, on the UI thread. The two concrete subclasses differ only in
 * which accounts their AccountFilter admits.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade
{
    public abstract class MultiSelectAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        public event EventHandler SelectChanged;

        /// <summary>
        /// Clones of the base login accounts, matched by Account and AcctType, serving as the
        /// source collection of the selection manager.
        /// </summary>
        private ObservableCollection<ModelAccount> CloneLoginedAccounts { get; set; } = new ObservableCollection<ModelAccount>();

        public ItemsSelectionManager SelectionManager { get; set; }

        /// <summary>
        /// Starts as the placeholder resource key and returns to it whenever the selection becomes
        /// empty.
        /// </summary>
        private string _SelectedAccountString = "Res_PleaseSelectAnAccount_QingXuanZeZhangHu";

        /// <summary>
        /// Called on the UI thread after every selection change; a null result is tolerated and
        /// just leaves no CurrentChanged subscription.
        /// </summary>
        protected abstract SyncNeedListCollecitonView CreateMultiAccountPositionView();

        private SyncNeedListCollecitonView _MultiAccountPositionView;
        public SyncNeedListCollecitonView MultiAccountPositionView
        {
            get => _MultiAccountPositionView;
            set
            {
                if (_MultiAccountPositionView != value)
                {
                    _MultiAccountPositionView = value;
                    OnPropertyChanged(nameof(MultiAccountPositionView));
                }
            }
        }

        public string SelectedAccountString
        {
            get => _SelectedAccountString;
            set
            {
                if (_SelectedAccountString != value)
                {
                    _SelectedAccountString = value;
                    OnPropertyChanged(nameof(SelectedAccountString));
                }
            }
        }

        private string _SelectedAccountTotalText;
        public string SelectedAccountTotalText
        {
            get => _SelectedAccountTotalText;
            set
            {
                if (_SelectedAccountTotalText != value)
                {
                    _SelectedAccountTotalText = value;
                    OnPropertyChanged(nameof(SelectedAccountTotalText));
                }
            }
        }
        public MultiSelectAccountComprehensiveInfoViewModel() : base()
        {
            SelectChanged += MultiSelectAccountComprehensiveInfoViewModel_SelectChanged;

            // Keeps the clone list in step with logins and logouts after construction.
            LoginedAccountsView.CollectionChanged += LoginedAccountsView_CollectionChanged;

            // The selection manager works over the clones, not the login view itself, so the clone
            // list must be filled before a current item can be chosen.
            SelectionManager = new ItemsSelectionManager(new ListCollectionViewEx(CloneLoginedAccounts), new object());
            UpdateCloneLoginedAccounts();
            if (!SelectionManager.ItemsView.IsEmpty)
            {
                SelectionManager.ItemsView.MoveCurrentToPosition(0);
            }
            SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;
            // Queued on the dispatcher, so the edit command runs with the argument "0"
            // asynchronously, after the constructor has returned rather than inside it.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                SelectionManager.EditCommand.Execute(0.ToString());
            });
        }

        /// <summary>
        /// Waits 100 ms, then replaces MultiAccountPositionView on the UI dispatcher with a fresh
        /// view for the current selection. The Task.Delay continuation runs on a thread-pool
        /// thread, so the dispatcher hop keeps view creation and the property change on the UI
        /// thread. Rapid selection changes each schedule their own rebuild, and the last one to run
        /// wins.
        /// </summary>
        private void MultiSelectAccountComprehensiveInfoViewModel_SelectChanged(object sender, EventArgs e)
        {
            Task.Delay(100).ContinueWith(x =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MultiAccountPositionView = CreateMultiAccountPositionView();
                    if (MultiAccountPositionView != null)
                    {
                        // A weak subscription, so the view's CurrentChanged event does not keep
                        // this view model alive.
                        WeakEventManager<SyncNeedListCollecitonView, System.EventArgs>.AddHandler(MultiAccountPositionView, nameof(MultiAccountPositionView.CurrentChanged), OnCurrentAccountPositionViewCurrentChanged);
                    }
                });
            });
        }

        /// <summary>
        /// Two-way sync keyed by the Account plus AcctType pair: new login accounts are cloned in,
        /// and clones whose pair no longer appears are removed. Existing clones stay the same
        /// objects in the selection manager's view. Example: logins {A/1, B/1} against clones {A/1,
        /// C/2} adds a clone of B/1 and removes C/2, leaving A/1 and B/1.
        /// </summary>
        private void UpdateCloneLoginedAccounts()
        {
            // A deferred Cast, so each enumeration below, including every RemoveAll test, reads
            // the view's current contents.
            var loginAccounts = LoginedAccountsView.Cast<ModelAccount>();
            foreach (ModelAccount account in loginAccounts)
            {
                if (CloneLoginedAccounts.FirstOrDefault(x => x.Account == account.Account && x.AcctType == account.AcctType) == null)
                {
                    CloneLoginedAccounts.Add(account.Clone());
                }
            }
            CloneLoginedAccounts.RemoveAll(x => loginAccounts.FirstOrDefault(y => x.Account == y.Account && x.AcctType == y.AcctType) == null);
        }

        private void LoginedAccountsView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateCloneLoginedAccounts();
        }

        /// <summary>
        /// Handles only SelectedCount changes. The selected accounts are joined with commas and
        /// counted. For example, A, B and C give "A,B,C" and the Res_Selected text followed by
        /// "(3)". An empty selection restores the placeholder key and clears the total.
        /// </summary>
        private void SelectionManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectionManager.SelectedCount))
            {
                var accounts = GetSelectedAccount();
                StringBuilder sb = new StringBuilder();
                foreach (var item in accounts)
                {
                    sb.Append(item.Account);
                    if (accounts.IndexOf(item) < accounts.ToList().Count - 1)
                    {
                        sb.Append(',');
                    }
                }
                // Clearing first forces a change notification even when the joined string equals
                // the previous one.
                SelectedAccountString = string.Empty;
                SelectedAccountString = sb.ToString();
                SelectedAccountTotalText = $"{ResourcesHelper.GetResource("Res_Selected")}({accounts.Count})";
                if (accounts == null || accounts.ToList().Count <= 0)
                {
                    SelectedAccountString = "Res_PleaseSelectAnAccount_QingXuanZeZhangHu";
                    SelectedAccountTotalText = string.Empty;
                }
                if (!SelectionManager.ItemsView.IsEmpty && SelectionManager.ItemsView.CurrentItem == null)
                {
                    SelectionManager.ItemsView.MoveCurrentToPosition(0);
                }
                // Raised on every SelectedCount change; the constructor's own handler schedules
                // the position view rebuild.
                SelectChanged?.Invoke(this, new EventArgs());
            }
        }

        public IList<ModelAccount> GetSelectedAccount() => SelectionManager.GetSelectedItems<ModelAccount>();
    }

    public class MultiSelectStockAccountWithoutHKComprehensiveInfoViewModel : MultiSelectAccountComprehensiveInfoViewModel
    {
        public MultiSelectStockAccountWithoutHKComprehensiveInfoViewModel() : base()
        {
        }

        /// <summary>
        /// With exactly one selected account, the adapter's position view for that account is used,
        /// and Account grouping is added only if the view has none. Otherwise a view over the
        /// GetPositionCollectionByMoney("0") collection is filtered to positions whose Account and
        /// AccountType match a selected account. With no selection, that filter passes nothing.
        /// Either way, no position starts as current.
        /// </summary>
        protected override SyncNeedListCollecitonView CreateMultiAccountPositionView()
        {
            var selectedAccounts = GetSelectedAccount();
            if (selectedAccounts.Count == 1)
            {
                var view = CATSAssetAdapter.Singleton.CreatePositionView(selectedAccounts[0].Account, selectedAccounts[0].AcctType, null);
                // The grouping is changed under the view's SyncObject lock and inside
                // DeferRefresh, so it is applied with a single refresh and excluded from other
                // code that holds the same lock.
                lock (view.SyncObject)
                {
                    using (view.DeferRefresh())
                    {
                        if (view.GroupDescriptions.Count == 0)
                        {
                            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BasePositionViewModel.Account)));
                        }
                    }
                }
                view.MoveCurrentToPosition(-1);
                return view;
            }

            var view1 = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("0"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            lock (view1.SyncObject)
            {
                using (view1.DeferRefresh())
                {
                    view1.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BasePositionViewModel.Account)));
                    // The filter captures this selection list; a later selection change builds a
                    // new view rather than updating this one.
                    view1.Filter = item =>
                    {
                        BasePositionViewModel pos = item as BasePositionViewModel;
                        return selectedAccounts.Any(a => a.Account == pos.Account && pos.AccountType == a.AcctType);
                    };
                }
            }
            view1.MoveCurrentToPosition(-1);
            return view1;
        }

        /// <summary>
        /// Admits valid accounts of stock or credit type, except those that WHelper.IsGGTAcct
        /// reports.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            if (account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType)))
            {
                return !WHelper.IsGGTAcct(account.AcctType);
            }
            return false;
        }
    }

    public class MultiSelectCreditAccountComprehensiveInfoViewModel : MultiSelectAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Builds the same single-account or filtered multi-account view as the stock variant; only
        /// the accounts offered for selection differ, through AccountFilter.
        /// </summary>
        protected override SyncNeedListCollecitonView CreateMultiAccountPositionView()
        {
            var selectedAccounts = GetSelectedAccount();
            if (selectedAccounts.Count == 1)
            {
                var view = CATSAssetAdapter.Singleton.CreatePositionView(selectedAccounts[0].Account, selectedAccounts[0].AcctType, null);
                lock (view.SyncObject)
                {
                    using (view.DeferRefresh())
                    {
                        if (view.GroupDescriptions.Count == 0)
                        {
                            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BasePositionViewModel.Account)));
                        }
                    }
                }
                view.MoveCurrentToPosition(-1);
                return view;
            }

            var view1 = AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("0"), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            lock (view1.SyncObject)
            {
                using (view1.DeferRefresh())
                {
                    view1.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BasePositionViewModel.Account)));
                    view1.Filter = item =>
                    {
                        BasePositionViewModel pos = item as BasePositionViewModel;
                        return selectedAccounts.Any(a => a.Account == pos.Account && pos.AccountType == a.AcctType);
                    };
                }
            }
            view1.MoveCurrentToPosition(-1);
            return view1;
        }

        protected override bool AccountFilter(ModelAccount account) => account.IsAccountValide && CATSBizBase.IsCreditAcct(account.AcctType);
    }
}
