/*
 * Summarises several selected domestic futures accounts at once. Only valid, non-overseas futures
 * accounts are offered, the position view is rebuilt from the current selection, and fund figures
 * are summed over the selected accounts. The constructor computes the totals once from the initial
 * selection, and each rebuild of the position view recomputes them.
 */
using System.Linq;
using WCATSWPF.ViewModel.Mine;
using System.Windows.Data;
using System.Collections.Generic;
using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Trade.Future
{
    public class MultiFutureSelectAccountComprehensiveInfoViewModel : MultiSelectAccountComprehensiveInfoViewModel
    {
        public MultiFutureSelectAccountComprehensiveInfoViewModel() : base()
        {
            var selectedAccounts = GetSelectedAccount();
            UpdateSelectedAccountFund(selectedAccounts);
        }

        #region 过滤账户
        /// <summary>
        /// All three conditions must hold: the account is valid, its type is a futures account
        /// type, and WHelper does not class that type as overseas.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            var accType = account.AcctType;
            bool isFutureAccount = CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(accType);
            return account.IsAccountValide && !Helper.WHelper.IsOverseaFutureAcct(accType) && isFutureAccount;
        }
        #endregion

        #region 汇总仓位View处理
        /// <summary>
        /// 仓位View
        /// </summary>
        protected override SyncNeedListCollecitonView CreateMultiAccountPositionView()
        {
            var selectedAccounts = GetSelectedAccount();

            SyncNeedListCollecitonView collectionView = null;

            // A single selected account uses that account's own position view from the asset
            // adapter, so no extra filter is needed.
            if (selectedAccounts.Count == 1)//如果用户只选择了一个账户，那么就返回该账户的仓位。
            {
                collectionView = CATSAssetAdapter.Singleton.CreatePositionView(
                    selectedAccounts[0].Account,
                    selectedAccounts[0].AcctType, 
                    null);
                // Changes are made under the view's sync lock and inside DeferRefresh, so the
                // grouping is applied with one refresh when the using block ends.
                lock (collectionView.SyncObject)
                {
                    using (collectionView.DeferRefresh())
                    {
                        // The count check keeps a second Account grouping from being added when
                        // the view already has one.
                        if (collectionView.GroupDescriptions.Count == 0)
                        {
                            collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                        }
                    }
                }
            }
            else
            {
                // With zero or several accounts, the view is built over the currency "0" position
                // collection and the adapter's shared lock. It is grouped by account and filtered
                // to positions whose account and account type match a selected account, so with
                // none selected every position is rejected.
                collectionView = AccountStockPositionView.CreatePositionView(
                    CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("0"), //用币种0的仓位列表创建
                    CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                lock (collectionView.SyncObject)
                {
                    using (collectionView.DeferRefresh())
                    {
                        collectionView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                        collectionView.Filter = (item) =>
                        {
                            BasePositionViewModel pos = item as BasePositionViewModel;
                            return selectedAccounts.Any(a => a.Account == pos.Account && pos.AccountType == a.AcctType);
                        };
                    }
                }
            }

            // Position -1 leaves no current item, so no row starts selected; the fund totals are
            // then refreshed for the same selection.
            collectionView.MoveCurrentToPosition(-1);
            UpdateSelectedAccountFund(selectedAccounts);

            return collectionView;
        }
        #endregion

        #region 总资金
        private void UpdateSelectedAccountFund(IList<ModelAccount> selectedAccounts)
        {
            // Totals are reset before summing so that repeated calls don't add onto the previous
            // result.
            EnabledBalance = 0;
            DynamicEquity = 0;
            PositionProfit = 0;
            CloseProfit = 0;
            CurrMargin = 0;
            FrozenMargin = 0;
            if (selectedAccounts.Count > 0)
            {
                foreach (var account in selectedAccounts)
                {
                    var fundList = CATSAssetAdapter.Singleton.GetFundList(account.Account, account.AcctType);
                    if (fundList != null && fundList.Count > 0)
                    {
                        // For each account, only the first fund with currency "0" and an empty or
                        // whitespace ExtAcct counts. Accounts without a fund list or without such
                        // a fund add nothing. For example, enabled balances of 1000 and 2500 give
                        // a total of 3500.
                        var fund = (AccountFutureFundViewModel)fundList.FirstOrDefault(x => x.Currency == "0" && x.ExtAcct.IsNullOrEmptyOrWhiteSpace());
                        if (fund != null)
                        {
                            EnabledBalance += fund.EnabledBalance;
                            DynamicEquity += fund.DynamicEquity;
                            // A missing position profit or close profit counts as 0.
                            PositionProfit += fund.PositionProfit?.Value ?? 0;
                            CloseProfit += fund.CloseProfit?.Value ?? 0;
                            CurrMargin += fund.CurrMargin;
                            FrozenMargin += fund.FrozenMargin;
                        }
                    }
                }
            }
        }

        private double _EnabledBalance;
        /// <summary>
        /// Each total raises a change notification only when its value actually changes, so
        /// resetting an already-zero total is silent.
        /// </summary>
        public double EnabledBalance
        {
            get { return _EnabledBalance; }
            set { if (_EnabledBalance != value) { _EnabledBalance = value; OnPropertyChanged("EnabledBalance"); } }
        }

        private double _DynamicEquity;
        public double DynamicEquity
        {
            get { return _DynamicEquity; }
            set { if (_DynamicEquity != value) { _DynamicEquity = value; OnPropertyChanged("DynamicEquity"); } }
        }

        private double _PositionProfit;
        public double PositionProfit
        {
            get { return _PositionProfit; }
            set { if (_PositionProfit != value) { _PositionProfit = value; OnPropertyChanged("PositionProfit"); } }
        }

        private double _CloseProfit;
        public double CloseProfit
        {
            get { return _CloseProfit; }
            set { if (_CloseProfit != value) { _CloseProfit = value; OnPropertyChanged("CloseProfit"); } }
        }

        private double _CurrMargin;
        public double CurrMargin
        {
            get { return _CurrMargin; }
            set { if (_CurrMargin != value) { _CurrMargin = value; OnPropertyChanged("CurrMargin"); } }
        }

        private double _FrozenMargin;
        public double FrozenMargin
        {
            get { return _FrozenMargin; }
            set { if (_FrozenMargin != value) { _FrozenMargin = value; OnPropertyChanged("FrozenMargin"); } }
        }
        #endregion
    }
}
