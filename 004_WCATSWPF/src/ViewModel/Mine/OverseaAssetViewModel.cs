using CATSBizManager_CSharp;
using System.ComponentModel;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 海外资产VM类
    /// </summary>
    public class OverseaAssetViewModel : BaseViewModel, IAssetViewModel
    {
        #region Field
        /// <summary>
        /// 海外账户资产
        /// </summary>
        public AccountOverseaFutureAssetCollection OverseaAssets{ get; private set; }

        /// <summary>
        /// 选中的头寸
        /// </summary>
        private SyncNeedListCollecitonView _SelectedAccountPositionView;
        #endregion

        #region Property
        /// <summary>
        /// 选中的账户头寸视图
        /// </summary>
        public SyncNeedListCollecitonView SelectedAccountPositionView
        {
            get { return _SelectedAccountPositionView; }
            set
            {
                // Assigning the same view again raises no PropertyChanged.
                if (_SelectedAccountPositionView != value)
                {
                    _SelectedAccountPositionView = value;
                    OnPropertyChanged("SelectedAccountPositionView");
                }

            }
        }
        #endregion

        #region ILayoutRegionVM
        public override int LayoutRegionCount { get { return 2; }}
        #endregion

        #region Constructor       
        public OverseaAssetViewModel()
        {
            DisplayName = "Res_OverseasMarket";

            // The position view is built once here, independently of LoadData, and it filters the
            // shared position collection.
            SelectedAccountPositionView = CreateOverseaPositionView();
        }
        #endregion

        #region Method
        /// <summary>
        /// Subscribes to oversea assets only on the first call; later calls keep the existing
        /// collection.
        /// </summary>
        public void LoadData()
        {
            if (OverseaAssets == null)
            {
                OverseaAssets = CATSAssetAdapter.Singleton.SubOverseaAssets();
            }
        }
        /// <summary>
        ///创建OverseaPositionView
        /// </summary>
        public SyncNeedListCollecitonView CreateOverseaPositionView()
        {
            // Builds the view over the adapter's shared position collection together with that
            // collection's sync lock.
            var result = AccountOverseaFuturePositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollection(), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            // Holds the view's SyncObject while configuring, so changes to the underlying
            // collection cannot interleave with the setup.
            lock (result.SyncObject)
            {
                // DeferRefresh batches the filter, live-filter and grouping changes into a single
                // refresh when the using block ends.
                using (result.DeferRefresh())
                {
                    // Live filtering on CurrentQty re-runs the filter when a quantity changes, so
                    // a position dropping to 0 leaves the view without a manual refresh.
                    result.IsLiveFiltering = true;
                    result.LiveFilteringProperties.Add("CurrentQty");
                    result.Filter = item =>
                    {
                        var position = item as BasePositionViewModel;
                        var position2 = item as AccountFuturePositionViewModel;
                        // The zero-quantity test applies only to AccountFuturePositionViewModel
                        // items; other position types never count as zero here.
                        var isCurrentQtyZero = position2 != null && position2.CurrentQty == 0;
                        // For example, a future position on an oversea future account is shown
                        // with CurrentQty 3 and hidden with CurrentQty 0.
                        return CATSBizBase.IsFutureAcct(position.AccountType) && WHelper.IsOverseaFutureAcct(position.AccountType) && !isCurrentQtyZero;
                    };
                    // Rows are grouped by the item's Account property, one group per account.
                    result.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                };

                // Returned after the deferred refresh has been applied; the lock is released on
                // return.
                return result;
            }
        }
        #endregion
    }
}
