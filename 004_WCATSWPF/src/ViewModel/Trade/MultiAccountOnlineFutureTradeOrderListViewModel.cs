/*
 * Narrows the inherited future order list to orders whose account appears in SelectedAccounts. The
 * account test is applied only after the base filter accepts an order.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade.Future;

namespace WCATSWPF.ViewModel.Trade
{
    public class MultiAccountOnlineFutureTradeOrderListViewModel : OnlineFutureTradeOrderListViewModel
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
                // Compared by reference: editing the current list in place raises no notification;
                // only assigning a new list does.
                if (selectedAccounts != value)
                {
                    selectedAccounts = value;
                    OnPropertyChanged("SelectedAccounts");
                }

            }
        }
        public MultiAccountOnlineFutureTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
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
                    // No account list hides every order. An empty list hides them too, since
                    // Exists then finds nothing.
                    return false;
                }

                // An order matches only when both Account and AcctType agree with the order's Acct
                // and AcctType.
                return SelectedAccounts.Exists(a => a.Account.Equals(order.Acct) && a.AcctType == order.AcctType);
            }
            return false;
        }

    }
}
