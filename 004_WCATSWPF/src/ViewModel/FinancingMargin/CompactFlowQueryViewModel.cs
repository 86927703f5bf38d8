/*
 * Backs the page that lists current credit compact flows for one selected account. It owns a
 * private CompactFlowAccountComprehensiveInfoViewModel, so its account choice is separate from
 * other pages. Each account change swaps in that account's shared manager from
 * CreditCompactFlowMng.GetMng, plus a new view over the manager's list. Data is fetched only when
 * the manager has none yet.
 */
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class CompactFlowQueryViewModel : BaseViewModel
    {
        public bool _IsQuerying;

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

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }

        private CreditCompactFlowMng _CompactFlowMng;
        public CreditCompactFlowMng CompactFlowMng
        {
            get => _CompactFlowMng;
            private set
            {
                if (_CompactFlowMng != value)
                {
                    _CompactFlowMng = value;
                    OnPropertyChanged("CompactFlowMng");
                }
            }
        }
        public ObservableCollectionPlus<CompactFlowViewModel> FlowCompacts { get; set; } = new ObservableCollectionPlus<CompactFlowViewModel>();
        private SyncNeedListCollecitonView _FlowCompactsView;
        public SyncNeedListCollecitonView FlowCompactsView
        {
            get => _FlowCompactsView;
            private set
            {
                if (_FlowCompactsView != value)
                {
                    _FlowCompactsView = value;
                    OnPropertyChanged("FlowCompactsView");
                }
            }
        }

        /// <summary>
        /// The handler is attached before the initial OnAccountChanged call, so the page is set up
        /// for whatever account the selector starts with and then follows every later change.
        /// </summary>
        public CompactFlowQueryViewModel()
        {
            //同一张页面，需要有两套内部的账户体系，以分隔不同的数据
            AccountComprehensiveInfo = new CompactFlowAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            this.OnAccountChanged();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            this.OnAccountChanged();
        }

        void OnAccountChanged()
        {
            // With no current account, both the manager and the view become null. Managers are
            // cached per account type and account, so switching back to an earlier account returns
            // the same manager with its rows.
            CompactFlowMng = AccountComprehensiveInfo.CurrentAccount == null ? null : CreditCompactFlowMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
            FlowCompactsView = CompactFlowMng?.CreateView();
            // HasData becomes true only after a refresh completes. Revisiting an account therefore
            // shows cached rows without querying again, while revisiting one whose first query is
            // still running starts another.
            if (CompactFlowMng != null && !CompactFlowMng.HasData)
            {
                CompactFlowMng.Refresh();
            }
        }
    }
}
