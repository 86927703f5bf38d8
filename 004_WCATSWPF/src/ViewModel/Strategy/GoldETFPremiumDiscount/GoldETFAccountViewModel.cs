/*
 * Holds the logged-in accounts for gold ETF screens, wraps them in a synchronized collection view
 * and publishes the view's current item as CurrentAccount. Each change of CurrentAccount raises
 * AccountChanged, so listeners follow account selection through that event instead of watching the
 * view.
 */
using System;
using System.Collections.ObjectModel;
using WCATSWPF.Common;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    /// <summary>
    /// 黄金ETF账户
    /// </summary>
    public class GoldETFAccountViewModel : BaseViewModel
    {
        #region events
        public event EventHandler AccountChanged;
        #endregion

        #region members
        /// <summary>
        /// Starts empty. The view created in the constructor wraps this same collection instance.
        /// </summary>
        ObservableCollection<ModelAccount> _loginedAccounts { get; set; } = new ObservableCollection<ModelAccount>();
        public SyncNeedListCollecitonView LoginedAccountsView1 { get; set; }

        #endregion

        #region properties

        ModelAccount _CurrentAccount;
        public ModelAccount CurrentAccount
        {
            private set
            {
                if (_CurrentAccount != value)
                {
                    _CurrentAccount = value;
                    OnPropertyChanged("CurrentAccount");
                    if (AccountChanged != null)
                    {
                        AccountChanged(this, new EventArgs());
                    }
                }
            }
            get
            {
                return _CurrentAccount;
            }
        }
        #endregion

        #region constructor
        public GoldETFAccountViewModel()
        {
            LoginedAccountsView1 = SyncNeedListCollecitonView.SafeCreateView(_loginedAccounts, new object());

        }
        #endregion

        #region methods

        /// <summary>
        /// Accepts every account here; it is virtual so subclasses can narrow it.
        /// </summary>
        protected virtual bool AccountFilter(ModelAccount account)
        {
            return true;
        }

        private void LoginedAccountsView_CurrentChanged(object sender, EventArgs e)
        {
            OnAccountSelectionChanged();
        }

        void OnAccountSelectionChanged()
        {
            // When the current item is missing or is not a ModelAccount, CurrentAccount becomes
            // null. That raises AccountChanged if an account was selected before.
            this.CurrentAccount = LoginedAccountsView1.CurrentItem as ModelAccount;
        }
        #endregion
    }
}
