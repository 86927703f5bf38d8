/*
 * Links a lending account selection and an order symbol to a historical lend-entrust manager,
 * fetched by account type, account and symbol. A change of account rebuilds the manager and its
 * collection view, then calls Refresh when the manager has no data and reads its cache otherwise.
 * A change of symbol only reassigns the manager and reads its cache; HisLendEntrustView is left as
 * it was. The constructor wires both events and then runs the account logic once, so the first
 * account is loaded without waiting for an event.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.LendEntrust
{
    public class HisLendingEntrustViewModel : BaseViewModel
    {
        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;

        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get => _AccountComprehensiveInfo;
            set => this.UpdateProperty(ref _AccountComprehensiveInfo, value);
        }

        OrderViewModel _order;

        public OrderViewModel Order
        {
            get => _order;
            set => this.UpdateProperty(ref _order, value);
        }

        AccountStockHisLendEntrustMng _HisLendEntrustMng;

        public AccountStockHisLendEntrustMng HisLendEntrustMng
        {
            get => _HisLendEntrustMng;
            set => this.UpdateProperty(ref _HisLendEntrustMng, value);
        }

        SyncNeedListCollecitonView _HisLendEntrustView;
        public SyncNeedListCollecitonView HisLendEntrustView
        {
            get => _HisLendEntrustView;
            set => this.UpdateProperty(ref _HisLendEntrustView, value);
        }

        public HisLendingEntrustViewModel()
        {
            // Order must exist before OnAccountChanged runs below, because the manager lookup
            // reads Order?.Symbol.
            Order = new OrderViewModel();
            Order.SymbolChanged += OrderSymbolChanged;

            AccountComprehensiveInfo = new LendAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged; ;
            this.OnAccountChanged();
        }

        void OrderSymbolChanged(object sender, EventArgs e)
        {
            // With no current account the manager becomes null, and the null-conditional call
            // below then skips the cache read.
            HisLendEntrustMng = AccountComprehensiveInfo.CurrentAccount == null ? null : 
                AccountStockHisLendEntrustMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);
            HisLendEntrustMng?.ReadDataFromCache();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            this.OnAccountChanged();
        }

        void OnAccountChanged()
        {
            HisLendEntrustMng = AccountComprehensiveInfo.CurrentAccount == null ? null :
                AccountStockHisLendEntrustMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, Order?.Symbol);
            HisLendEntrustView = HisLendEntrustMng?.CreateView();

            // A manager that has no data yet is filled through Refresh; one that has data, or a
            // null manager, only reads from the cache.
            if (HisLendEntrustMng != null && !HisLendEntrustMng.HasData)
            {
                HisLendEntrustMng.Refresh();
            }
            else
            {
                HisLendEntrustMng?.ReadDataFromCache();
            }
        }

    }
}
