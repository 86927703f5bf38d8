/*
 * Builds the overseas-futures trading screen. Account info and order list view models are created
 * lazily on first access. First load builds a filtered, account-grouped position view and then the
 * two trade widgets, and the constructor subscribes overseas assets and sets up a two-tab layout.
 * The position view's current item drives SelectedPositionItem through a weak CurrentChanged
 * handler. SelectedTabName and LastSelectedTabName share state: any non-null selection is also
 * recorded as the last one.
 */
using System;
using System.Windows;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;


namespace WCATSWPF.ViewModel.Trade.Future
{
    using CATSBizManager_CSharp;
    using global::DynamicData;
    using System.Collections.ObjectModel;

    public class FutureOverseaTradeComprehensiveViewModel : FutureTradeComprehensiveViewModel
    {
        private FutureOverseaAccountComprehensiveInfoViewModel _FutureAccountComprehensiveInfo;
        /// <summary>
        /// Created on the first get and cached, so every caller shares one overseas account-info
        /// instance.
        /// </summary>
        public override AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                if (this._FutureAccountComprehensiveInfo == null)
                {
                    this._FutureAccountComprehensiveInfo = new FutureOverseaAccountComprehensiveInfoViewModel();
                }
                return this._FutureAccountComprehensiveInfo;
            }
        }

        private OnlineOverseaFutureTradeOrderListViewModel _OnlineFutureTradeOrderList;
        public override OnlineTradeOrderListViewModel OnlineTradeOrderList
        {
            get
            {
                if (this._OnlineFutureTradeOrderList == null)
                {
                    // Built with a null argument on the first get and cached after that.
                    this._OnlineFutureTradeOrderList = new OnlineOverseaFutureTradeOrderListViewModel(null);
                }
                return this._OnlineFutureTradeOrderList;
            }
        }

        /// <summary>
        /// Left empty, so the base portfolio quote list setup is not run for this screen.
        /// </summary>
        protected override void InitPortfolioHQList()
        {
        }
        /// <summary>
        /// The position view is built first and the widgets after it; both methods guard against
        /// being built twice.
        /// </summary>
        protected override void OnFiristLoad()
        {
            this.InitPositionView();
            InitWidgets();
        }
        public override int LayoutRegionCount
        {
            get
            {
                return 4;
            }
        }
        /// <summary>
        /// Runs only while Widgets is null, so a second call keeps the existing limit-price and
        /// follow-price widgets.
        /// </summary>
        protected override void InitWidgets()
        {
            if (this.Widgets == null)
            {
                var widgets = new ObservableCollection<TradeWidgetBaseViewModel>();
                widgets.Add(new FutureOverseaLimitePriceTradeWidgetViewModel());
                widgets.Add(new FutureOverseaFollowPriceTradeWidgetViewModel());
                this.Widgets = widgets;
            }
        }
        /// <summary>
        /// A null view or a current item that is not a position both yield a null selection.
        /// </summary>
        protected void OnPositionViewCurrentChanged(object sender, EventArgs e)
        {
            this.SelectedPositionItem = this.PositionView != null ? this.PositionView.CurrentItem as BasePositionViewModel : null;
        }
        protected override void InitPositionView()
        {
            // Built once; later calls keep the existing view and its handler.
            if (this.PositionView == null)
            {
                var posiView = AccountOverseaFuturePositionView.CreatePositionView(CATSAssetAdapter.Singleton.GetPositionCollection(), CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                // Filter, live filtering and grouping are applied inside DeferRefresh, so the view
                // refreshes once when the block ends rather than after each setting.
                using (posiView.DeferRefresh())
                {
                    // Live filtering on CurrentQty re-runs the filter when a position's quantity
                    // changes, so a position that drops to 0 leaves the view without a manual
                    // refresh.
                    posiView.IsLiveFiltering = true;
                    posiView.LiveFilteringProperties.Add("CurrentQty");
                    posiView.Filter = delegate(object item)
                    {
                        BasePositionViewModel basePosition = item as BasePositionViewModel;
                        AccountFuturePositionViewModel position = item as AccountFuturePositionViewModel;
                        // Only AccountFuturePositionViewModel rows can be hidden as closed; other
                        // position types are never treated as closed here.
                        bool bClose = position != null && position.CurrentQty == 0;
                        return WHelper.IsOverseaFutureAcct(basePosition.AccountType) && CATSBizBase.IsFutureAcct(basePosition.AccountType) && !bClose;
                    };
                    posiView.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                }
                // Clearing the current item before the handler is attached leaves
                // SelectedPositionItem unset at start.
                posiView.MoveCurrentToPosition(-1);
                // A weak handler lets the shared position view raise CurrentChanged without
                // holding this view model alive.
                WeakEventManager<SyncNeedListCollecitonView, EventArgs>.AddHandler(posiView, "CurrentChanged", new EventHandler<EventArgs>(OnPositionViewCurrentChanged));
                this.PositionView = posiView;
            }
        }

        public static string _TabName_Position
        {
            get
            {
                return "Res_Holding";
            }
        }

        public static string _TabName_Fund
        {
            get
            {
                return "Res_Fund";
            }
        }

        private string[] _TabNameList;
        public string[] TabNameList
        {
            get
            {
                return this._TabNameList;
            }
            private set
            {
                if (this._TabNameList != value)
                {
                    this._TabNameList = value;
                    base.OnPropertyChanged("TabNameList");
                }
            }
        }

        private string _SelectedTabName;
        public string SelectedTabName
        {
            get
            {
                return this._SelectedTabName;
            }
            set
            {
                if (this._SelectedTabName != value)
                {
                    this._SelectedTabName = value;
                    base.OnPropertyChanged("SelectedTabName");
                    // A null selection leaves LastSelectedTabName at the previous tab.
                    if (value != null)
                    {
                        this.LastSelectedTabName = value;
                    }
                }
            }
        }

        private string _LastSelectedTabName;
        public string LastSelectedTabName
        {
            get
            {
                return this._LastSelectedTabName;
            }
            set
            {
                if (this._LastSelectedTabName != value)
                {
                    this._LastSelectedTabName = value;
                    base.OnPropertyChanged("LastSelectedTabName");
                }
            }
        }
        public AccountOverseaFutureAssetCollection OverseaAssets { get; private set; }

        public FutureOverseaTradeComprehensiveViewModel()
        {
            // Overseas assets are subscribed once per instance, at construction.
            OverseaAssets= CATSAssetAdapter.Singleton.SubOverseaAssets();

            LayoutInvisible();
            // The right column is fixed at 400 device-independent pixels.
            Layout_RightColumnWidth = new System.Windows.GridLength(400);
            this.TabNameList = new string[]
				{
					_TabName_Position,
					_TabName_Fund
				};
            // Selecting the holding tab also sets LastSelectedTabName to it through the setter.
            this.SelectedTabName = _TabName_Position;
        }
    }
}
