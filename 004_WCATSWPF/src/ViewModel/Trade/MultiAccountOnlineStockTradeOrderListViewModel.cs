/*
 * Limits the inherited stock order list to orders from the accounts in SelectedAccounts, on top of
 * the base filter.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade
{
    public class MultiAccountOnlineStockTradeOrderListViewModel : OnlineStockTradeOrderListViewModel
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
                // Reference comparison: only a new list instance notifies, not edits to the
                // current list.
                if (selectedAccounts != value)
                {
                    selectedAccounts = value;
                    OnPropertyChanged("SelectedAccounts");
                }
                
            }
        }
        /// <summary>
        /// The optional filter is handed to the base list unchanged.
        /// </summary>
        public MultiAccountOnlineStockTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter) 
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
                    // A null account list hides every order; an empty one hides them as well,
                    // since Exists finds no match.
                    return false;
                }

                // Both the account value and the account type must match the order's Acct and
                // AcctType.
                return SelectedAccounts.Exists(a => a.Account.Equals(order.Acct) && a.AcctType == order.AcctType);
            }
            return false;
        }
    }
}
