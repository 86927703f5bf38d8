/*
 * Represents one YLGESS account asset with its fund figures, and builds a live-filtered view over
 * the shared position collection for its currency that shows only positions matching this asset's
 * account and account type.
 */
namespace WCATSWPF.ViewModel.Mine
{
    public class AccountYLGESSAssetViewModel : AssetInfo
    {
        public AccountYLGESSFundViewModel Fund { get; set; }
        public AccountYLGESSAssetViewModel()
        {
            DisplayName = "YLGESS";
            Fund = new AccountYLGESSFundViewModel();
        }

        override public SyncNeedListCollecitonView CreatePositionView()
        {
            var view = AccountYLGESSPositionView.CreatePositionView(WCATSWPF.CATSAdapter.CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(this.Currency), WCATSWPF.CATSAdapter.CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());

            // Holding the list's sync lock keeps the filter setup from interleaving with writers
            // of the shared list, and DeferRefresh applies both settings in a single refresh.
            lock (view.SyncObject)
            {
                using (view.DeferRefresh())
                {
                    view.IsLiveFiltering = true;
                    view.Filter = (item) =>
                    {
                        var iGroup = item as BasePositionViewModel;
                        return iGroup != null && iGroup.Account == this.Account && iGroup.AccountType == this.AccountType;
                    };
                }
            }

            return view;
        }
    }
}
