/*
 * Builds the filtered position view for a stock-style account asset. The position collection is
 * picked by this.Currency, or by the literal money code "2" when WHelper.IsGGTAcct accepts the
 * account type. Under the collection's sync lock it then sets a live filter. The summary account
 * sees every stock or credit position, grouped by Account; any other account sees only its own
 * positions.
 */
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountAssetViewModel : AssetInfo
    {
        public AccountAssetViewModel() { }

        public override SyncNeedListCollecitonView CreatePositionView()
        {
            // Both branches pass the same adapter-wide lock object; only the money key used to
            // pick the collection differs.
            SyncNeedListCollecitonView syncView = WHelper.IsGGTAcct(this.AccountType)
                ? AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("2"), CATSAssetAdapter
                    .Singleton.GetPositionCollectionSyncLock())
                : AccountStockPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(this.Currency),
                    CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());

            // The filter and grouping are set while holding the collection's lock and inside
            // DeferRefresh, so the view refreshes once when the using block is disposed, which
            // happens before the return completes, instead of after each change.
            lock (syncView.SyncObject)
            {
                using (syncView.DeferRefresh())
                {
                    syncView.IsLiveFiltering = true;
                    // The summary account string stands for all accounts, so positions are matched
                    // only by account type here, not by account.
                    if (this.Account == CATSAssetAdapter._AccountSummaryString)
                    {
                        syncView.Filter = item =>
                        {
                            var basePositionViewModel = item as BasePositionViewModel;
                            return CATSBizBase.IsStockAcct(basePositionViewModel.AccountType)
                                   || CATSBizBase.IsCreditAcct(basePositionViewModel.AccountType);
                        };
                        syncView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    else
                    {
                        // The lambda captures this, so each evaluation compares against the
                        // asset's current Account and AccountType.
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
    }
}
