/*
 * Restricts the inherited option order list to orders belonging to the accounts in
 * SelectedAccounts, checked after the base filter has passed.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade.Option;

namespace WCATSWPF.ViewModel.Trade
{
    public class MultiAccountOnlineOptionTradeOrderListViewModel : OnlineOptionTradeOrderListViewModel
    {
        private List<ModelAccount> selectedAccounts;
        /// <summary>
        /// 分表显示股票账户列表
        /// </summary>
        public List<ModelAccount> SelectedAccounts
        {
            get { return selectedAccounts; }
            set
            {
                // Only assigning a different list instance notifies; changing the existing list's
                // contents does not.
                if (selectedAccounts != value)
                {
                    selectedAccounts = value;
                    OnPropertyChanged("SelectedAccounts");
                }

            }
        }
        public MultiAccountOnlineOptionTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
        }
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            //先进行基础筛选
            if (base.OrderViewFilter(order))
            {
                //再根据账户进行筛选
                if (SelectedAccounts == null)
                {
                    // With SelectedAccounts null, nothing is shown; an empty list has the same
                    // effect through Exists.
                    return false;
                }

                // Requires a selected account whose Account equals the order's Acct and whose
                // AcctType also matches.
                return SelectedAccounts.Exists(a => a.Account.Equals(order.Acct) && a.AcctType == order.AcctType);
            }
            return false;
        }
    }
}
