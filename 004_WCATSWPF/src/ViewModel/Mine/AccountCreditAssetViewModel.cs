/*
 * Represents a credit account's assets and builds its two filtered, synchronized views: positions
 * in the asset's currency, and credit compacts. Both methods follow the same steps. They take the
 * shared collection and its lock from CATSAssetAdapter, then, under that lock and a deferred
 * refresh, turn on live filtering and set the filter. The summary account shows every credit
 * account, grouped by Account; any other account shows only rows matching its own Account and
 * AccountType.
 */
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditAssetViewModel : AssetInfo
    {
        /// <summary>
        /// The constructor sets this to a new AccountCreditFundViewModel.
        /// </summary>
        public AccountCreditFundViewModel Fund { get; set; }

        public AccountCreditAssetViewModel()
        {
            this.DisplayName = "Res_Credit";
            this.Fund = new AccountCreditFundViewModel();
        }

        public override SyncNeedListCollecitonView CreatePositionView()
        {
            // Unlike the stock asset, the credit position view also receives this account type and
            // account, and the collection is always chosen by this.Currency.
            AccountCreditPositionView syncView = AccountCreditPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(this.Currency),
                CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock(), this.AccountType, this.Account);
            lock (syncView.SyncObject)
            {
                using (syncView.DeferRefresh())
                {
                    syncView.IsLiveFiltering = true;
                    // The summary filter admits only credit account types, while the stock asset's
                    // summary filter also admits stock accounts.
                    if (this.Account == CATSAssetAdapter._AccountSummaryString)
                    {
                        syncView.Filter = item =>
                        {
                            var basePositionViewModel = item as BasePositionViewModel;
                            return CATSBizBase.IsCreditAcct(basePositionViewModel.AccountType);
                        };
                        syncView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    else
                    {
                        syncView.Filter = item =>
                        {
                            var basePositionViewModel = item as BasePositionViewModel;
                            return basePositionViewModel.Account == this.Account &&
                                   basePositionViewModel.AccountType == this.AccountType;
                        };
                    }
                    return syncView;
                }
            }
        }

        /// <summary>
        /// Compacts come from one adapter-wide collection that is not selected by currency; the
        /// same filter and grouping rules as positions apply, with each item read as an
        /// AccountCreditCompactViewModel.
        /// </summary>
        public SyncNeedListCollecitonView CreateCompactView()
        {
            SyncNeedListCollecitonView syncView = AccountCreditCompactView.CreateCompactView(CATSAssetAdapter.Singleton.GetCreditCompactCollection(),
                CATSAssetAdapter.Singleton.GetCreditCompactCollectionSyncLock());
            lock (syncView.SyncObject)
            {
                using (syncView.DeferRefresh())
                {
                    syncView.IsLiveFiltering = true;
                    if (this.Account == CATSAssetAdapter._AccountSummaryString)
                    {
                        syncView.Filter = item =>
                        {
                            var AccountCreditCompactViewModel = item as AccountCreditCompactViewModel;
                            return CATSBizBase.IsCreditAcct(AccountCreditCompactViewModel.AccountType);
                        };
                        syncView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    else
                    {
                        syncView.Filter = item =>
                        {
                            var AccountCreditCompactViewModel = item as AccountCreditCompactViewModel;
                            return AccountCreditCompactViewModel.Account == this.Account &&
                                   AccountCreditCompactViewModel.AccountType == this.AccountType;
                        };
                    }
                    // Returning inside the using block disposes the deferral first, so the view is
                    // refreshed before the caller gets it, and the lock is released after that.
                    return syncView;
                }
            }
        }
    }
}
