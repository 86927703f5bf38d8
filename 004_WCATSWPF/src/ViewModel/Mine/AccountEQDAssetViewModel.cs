/*
 * Represents one equity-derivative account as an AssetInfo, setting DisplayName to "EQD" and
 * creating a new fund object in the constructor. CreatePositionView builds a view over the
 * position collection for this asset's Currency and filters it to positions whose Account and
 * AccountType match this object.
 */
using WCATSWPF.CATSAdapter;
using System.Collections.Concurrent;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 权益类衍生品
    /// </summary>
    public class AccountEQDAssetViewModel : AssetInfo
    {
        /// <summary>
        /// 追保信息
        /// </summary>
        public AccountEQDFundViewModel Fund { get; set; }

        public AccountEQDAssetViewModel()
        {
            this.DisplayName = "EQD";
            this.Fund = new AccountEQDFundViewModel();
        }

        #region CreatePositionView
        public override SyncNeedListCollecitonView CreatePositionView()
        {
            var view = AccountEQDPositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(Currency),
                CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            // The filter is set while holding the collection's lock, and DeferRefresh delays the
            // view refresh until the using block ends, so the filter and live-filtering flag take
            // effect in one refresh.
            lock (view.SyncObject)
            {
                using (view.DeferRefresh())
                {
                    view.IsLiveFiltering = true;
                    view.Filter = (item) =>
                    {
                        BasePositionViewModel posVM = item as BasePositionViewModel;
                        return posVM != null && posVM.Account == this.Account && posVM.AccountType == this.AccountType;
                    };
                }
                return view;
            }
        }
        #endregion
    }
}
