/*
 * Limits the algorithmic strategy instance list to the account currently selected in the account
 * info view model, with optional status and message-level filters. The constructor subscribes to
 * AccountChanged and runs the handler once so the first view is already filtered. InstanceFilter
 * reads the current account anew on every call, so an account change only needs a view refresh.
 */
using System;
using System.Windows.Controls;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoStrategyCategoryViewModelEx : AlgoStrategyCategoryViewModel
    {
        private AccountComprehensiveInfoViewModel AccountComprehensiveInfo;
        public AlgoStrategyCategoryViewModelEx(AccountComprehensiveInfoViewModel accountComprehensiveInfo)
        {
            AccountComprehensiveInfo = accountComprehensiveInfo;
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // Called directly with null sender and args so the initial view matches the account
            // selected at construction.
            AccountComprehensiveInfo_AccountChanged(null, null);
        }

        /// <summary>
        /// An instance passes only when the adapter accepts its account and its account and type
        /// equal the current ones. When WrapStatusFilter or MessageLevelFilter is set, its status
        /// and level must also be in them; a null filter restricts nothing.
        /// </summary>
        protected override bool InstanceFilter(StrategyInstanceViewModel instance)
        {
            string AcctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string Account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            if (CATSAccountInfoAdapter.IsAccountValide(instance.Account, instance.AccountType) && instance.Account == Account && instance.AccountType == AcctType)
            {
                if (WrapStatusFilter != null && !WrapStatusFilter.Contains(((AlgoInstanceViewModel)(object)instance).WrapStatus))
                {
                    return false;
                }
                if (MessageLevelFilter != null && !MessageLevelFilter.Contains(((AlgoInstanceViewModel)(object)instance).MsgLevel))
                {
                    return false;
                }

                return true;
            }
            return false;
        }
   
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            string AcctType = AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string Account = AccountComprehensiveInfo?.CurrentAccount?.Account;
            // The filter holds no cached account, so refreshing is enough to apply the new
            // selection.
            RefreshView();
        }
    }
}
