/*
 * Drives the securities-lending entrust query. An account selector limited to valid stock accounts
 * supplies the account, and an order model supplies the symbol. Together they pick an
 * AccountStockLendEntrustMng whose view feeds the entrust list. The constructor wires both change
 * events and then loads data for the initial account once.
 */
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.LendEntrust
{
    /// <summary>转融通委托MVM</summary>
    public class LendingEntrustViewModel : BaseViewModel
    {
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private OrderViewModel _order;
        private AccountStockLendEntrustMng _LendEntrustMng;
        private SyncNeedListCollecitonView _LendEntrustView;
        /// <summary>转融通帐户信息选择界面 </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            set { UpdateProperty(ref _AccountComprehensiveInfo, value); }
        }
        public OrderViewModel Order
        {
            get { return _order; }
            set { UpdateProperty(ref _order, value); }
        }
        /// <summary>转融通管理类</summary>
        public AccountStockLendEntrustMng LendEntrustMng
        {
            get { return _LendEntrustMng; }
            set { UpdateProperty(ref _LendEntrustMng, value); }
        }
        /// <summary> 委托列表显示CollectionView</summary>
        public SyncNeedListCollecitonView LendEntrustView
        {
            get { return _LendEntrustView; }
            set { UpdateProperty(ref _LendEntrustView, value); }
        }
        /// <summary>构造</summary>
        public LendingEntrustViewModel()
        {
            // Order and AccountComprehensiveInfo must exist before OnAccountChanged runs, because
            // it reads the current account and Order?.Symbol.
            Order = new OrderViewModel();
            Order.SymbolChanged += OrderSymbolChanged;
            AccountComprehensiveInfo = new LendAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            OnAccountChanged();
        }
        /// <summary>委托代码改变事件</summary>
        private void OrderSymbolChanged(object sender, System.EventArgs e)
        {
            // A symbol change only replaces the manager and reloads it from cache; LendEntrustView
            // keeps the view created in the last OnAccountChanged.
            LendEntrustMng = AccountComprehensiveInfo.CurrentAccount == null ? null : AccountStockLendEntrustMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);
            LendEntrustMng?.ReadDataFromCache();
        }
        /// <summary>当前查询账号改变需要刷新数据</summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            OnAccountChanged();
        }
        /// <summary>
        /// 当前查询账号改变需要刷新数据或者其切换代码的变更
        /// </summary>
        private void OnAccountChanged()
        {
            // Example: with no current account, the manager and view both become null. With an
            // account whose manager has no data yet, Refresh is called; otherwise cached data is
            // read back.
            LendEntrustMng = AccountComprehensiveInfo.CurrentAccount == null ? null : AccountStockLendEntrustMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);
            LendEntrustView = LendEntrustMng?.CreateView();
            if (LendEntrustMng != null && !LendEntrustMng.HasData)
            {
                LendEntrustMng.Refresh();
            }
            else
            {
                LendEntrustMng?.ReadDataFromCache();
            }
        }

    }	// public class LendingEntrustViewModel : BaseViewModel
    /// <summary>转融资与转融券证券贷款的账户筛选选项</summary>
    public class LendAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(DataModel.ModelAccount account)
        {
            // Any valid account whose type is a stock account is listed; the futures and overseas
            // checks used elsewhere do not apply here.
            return account.IsAccountValide && CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType);
        }
    }
}
