/*
 * Presents assets and stock positions for the CYMEREL accounts. Assets is fetched from the asset
 * adapter singleton on the first LoadData call, which also subscribes to updates. The position
 * view is built once in the constructor over the adapter's shared position collection. It is
 * filtered live to positions whose account type passes both the stock-account check and the
 * CYMEREL-account check, and grouped by account.
 */
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows.Data;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 股老账固定资产一览表
    /// </summary>
    public class CYMERELAssetViewModel : BaseViewModel, IAssetViewModel
    {
        #region IAssetViewModel
        /// <summary>
        /// 账户资产集合
        /// </summary>
        public AccountStockAssetCollection Assets { get; set; }

        /// <summary>
        /// 账户持仓集合
        /// </summary>
        #region SelectedAccountPositionView
        private SyncNeedListCollecitonView _SelectedAccountPositionView;
        public SyncNeedListCollecitonView SelectedAccountPositionView
        {
            get { return this._SelectedAccountPositionView; }
            set
            {
                if (this._SelectedAccountPositionView != value)
                {
                    this._SelectedAccountPositionView = value;
                    this.OnPropertyChanged("SelectedAccountPositionView");
                }
            }
        }
        #endregion
        #endregion

        #region BaseViewModel
        public override int LayoutRegionCount
        {
            get
            {
                // A constant; this view model always reports two layout regions.
                return 2;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CYMERELAssetViewModel()
        {
            this.DisplayName = "CYMEREL";

            // The position view does not depend on LoadData, so positions can show before assets
            // are requested.
            this.SelectedAccountPositionView = this.CreatePositionView();
        }
        #endregion

        #region LoadData
        public void LoadData()
        {
            // The null check makes LoadData idempotent: only the first call subscribes, and later
            // calls keep the same collection.
            if (this.Assets == null)
                this.Assets = WCATSWPF.CATSAdapter.CATSAssetAdapter.Singleton.SubCYMERELAssets(); //订阅,发送请求到BCore
        }
        #endregion

        #region CreatePositionView
        /// <summary>
        /// 获得股票持仓集合视图(该Collection中所有对象均是有效的)
        /// </summary>
        public SyncNeedListCollecitonView CreatePositionView()
        {
            // Wraps the adapter's shared position collection and hands over its sync lock, so the
            // view and the adapter lock the same object.
            SyncNeedListCollecitonView accountPositionView = AccountStockPositionView.CreatePositionView(WCATSWPF.CATSAdapter.CATSAssetAdapter.Singleton.GetPositionCollection(), WCATSWPF.CATSAdapter.CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
            // Taking the collection's lock keeps the filter and grouping setup from interleaving
            // with updates made under that lock; DeferRefresh then gives a single refresh when it
            // is disposed instead of one per setting.
            lock (accountPositionView.SyncObject)
            {
                using (accountPositionView.DeferRefresh())
                {
                    // Live filtering asks the view to re-check items whose properties change, not
                    // only items that are added.
                    accountPositionView.IsLiveFiltering = true;
                    accountPositionView.Filter = (object item) =>
                    {
                        BasePositionViewModel position = item as BasePositionViewModel;
                        // A position must pass both account-type checks to show; failing either
                        // hides it.
                        return CATSBizManager_CSharp.CATSBizBase.IsStockAcct(position.AccountType) && WCATSWPF.Helper.WHelper.IsCYMERELAcct(position.AccountType); // csb股老账户
                    };
                    // nameof ties the grouping to the Account property's name, so a rename is
                    // caught at compile time.
                    accountPositionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(BasePositionViewModel.Account)));
                }

                return accountPositionView;
            }
        }
        #endregion
    }
}
