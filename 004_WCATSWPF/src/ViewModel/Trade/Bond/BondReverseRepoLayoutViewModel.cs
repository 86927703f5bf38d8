/*
 * Lays out the reverse repo screen. It selects commodities of subtype COM_SUBTYPE_GZNHG whose
 * spell starts with "R-" or "GC", subscribes their market data in one batch, and splits them into
 * "SH" and "SZ" list views. Moving the current row in either view pushes that symbol through
 * NotifyCenterComponentSymolChanged. The four Dispatch overrides then forward a symbol change to
 * the base class only when it resolves to a GZNHG commodity. The order list shows only orders
 * whose CorrType is "CLIENT_GZNHG_ORDER", the same value the two ReverseRepoTradeWidgeViewModel
 * widgets stamp on their orders.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Trade.Bond
{
    public class BondReverseRepoLayoutViewModel : TradeStockLayoutComprehensiveViewModel
    {
        /// <summary>
        /// Pairs a commodity code with its market data view model so one list row can bind to both.
        /// </summary>
        public class SimpleCommodity
        {
            public SimpleCommodity(string symbolFull, BasicMDViewModel md)
            {
                SymbolFull = symbolFull;
                MD = md;
            }
            public string SymbolFull { get; private set; }
            public BasicMDViewModel MD { get; private set; }
        }
        private int _SelectedTabItemIndex;
        public CollectionView SHBondView { get; private set; }
        public CollectionView SZBondView { get; private set; }
        public BondReverseRepoLayoutViewModel()
        {
            // The left side is hidden by setting the field directly and collapsing its column to
            // zero width.
            _Layout_IsLeftSideVisible = false;
            Layout_LeftColumnWidth = new GridLength(0);

            // A commodity needs both the GZNHG subtype and an "R-" or "GC" spell prefix;
            // ReverseRepoTradeWidgeViewModel.GZNHGSymbols uses the same filter.
            var repoCodeList = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity().Where(x => x.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG && (x.m_strCommoditySpell.StartsWith("R-") || x.m_strCommoditySpell.StartsWith("GC"))).ToList();

            var mds = CATSMDSnapshotAdapter.BatchSubCommonMD(repoCodeList.Select(x => x.m_strCommodityCode).ToList());
            // Snapshots are keyed by SymbolFull, and the lookups below index them by commodity
            // code. Every selected code therefore needs exactly one snapshot whose SymbolFull
            // equals it. A missing key throws KeyNotFoundException, and a repeated SymbolFull
            // makes ToDictionary throw.
            var mdsDic = mds.ToDictionary(x => x.SymbolFull);

            // Only exchanges "SH" and "SZ" are listed, so a repo code on any other exchange
            // appears in neither view.
            var x_shList = repoCodeList.Where(x => x.m_strExchange == "SH").Select(x => new SimpleCommodity(x.m_strCommodityCode, mdsDic[x.m_strCommodityCode])).ToList();
            var x_szList = repoCodeList.Where(x => x.m_strExchange == "SZ").Select(x => new SimpleCommodity(x.m_strCommodityCode, mdsDic[x.m_strCommodityCode])).ToList();
            SHBondView = new ListCollectionView(x_shList);
            SZBondView = new ListCollectionView(x_szList);

            // WeakEventManager holds the listener weakly, so these subscriptions do not by
            // themselves keep this view model alive through the views.
            WeakEventManager<ListCollectionView, EventArgs>.AddHandler((ListCollectionView)SHBondView, "CurrentChanged", OnBondViewCurrentChanged);
            WeakEventManager<ListCollectionView, EventArgs>.AddHandler((ListCollectionView)SZBondView, "CurrentChanged", OnBondViewCurrentChanged);
        }

        /// <summary>
        /// Passed to the order list as its predicate; only orders carrying the CorrType set by
        /// ReverseRepoTradeWidgeViewModel pass.
        /// </summary>
        private bool FilterEx(OrderUpdateViewModel order)
        {
            return order.CorrType == "CLIENT_GZNHG_ORDER";
        }
        public override OnlineTradeOrderListViewModel CreateOnlineTradeOrderList()
        {
            return new OnlineSpecificAccountTradeOrderListViewModel(FilterEx);
        }
        /// <summary>
        /// Does nothing when the sender is not a ListCollectionView or the current item is not a
        /// SimpleCommodity, for example when no row is current.
        /// </summary>
        protected void OnBondViewCurrentChanged(object sender, EventArgs e)
        {
            var collectionview = sender as ListCollectionView;
            if (collectionview is not null)
            {
                var curBond = collectionview.CurrentItem as SimpleCommodity;
                if (curBond is not null)
                {
                    NotifyCenterComponentSymolChanged(curBond.SymbolFull);
                }
            }
        }

        public int SelectedTabItemIndex
        {
            get { return _SelectedTabItemIndex; }
            set
            {
                if (_SelectedTabItemIndex != value)
                {
                    _SelectedTabItemIndex = value;
                    OnPropertyChanged("SelectedTabItemIndex");
                }
            }
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new StockAccountComprehensiveInfoViewModel();
        }

        /// <summary>
        /// Left empty on purpose here, so this layout builds no portfolio quote list.
        /// </summary>
        protected override void InitPortfolioHQList()
        {

        }

        /// <summary>
        /// Builds the widgets only when Widgets is still null, so a repeated call keeps the
        /// existing instances. Side "2" gets display name "Res_GZNHG"; side "1" gets "Res_GZZHG".
        /// </summary>
        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                Widgets = new System.Collections.ObjectModel.ObservableCollection<TradeWidgetBaseViewModel>()
                {
                    new ReverseRepoTradeWidgeViewModel("2") { IsAllowCodeInput = true },
                    new ReverseRepoTradeWidgeViewModel("1") { IsAllowCodeInput = true }
                };
            }
        }

        /// <summary>
        /// Looks up Symbol again on each call. An unknown symbol, or one of another subtype, never
        /// reaches the trade widgets. The three overrides below apply the same gate to their own
        /// targets.
        /// </summary>
        protected override void DispatchToTradeWidgetSymbolChanged()
        {
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            if (comm != null && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
            {
                base.DispatchToTradeWidgetSymbolChanged();
            }
        }
        /// <summary>
        /// Uses the same GZNHG gate before updating the account info panel.
        /// </summary>
        protected override void DispatchToAccountComprehensiveInfoSymbolChanged()
        {
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            if (comm != null && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
            {
                base.DispatchToAccountComprehensiveInfoSymbolChanged();
            }
        }
        /// <summary>
        /// Uses the same gate before updating the common market data component.
        /// </summary>
        protected override void DispatchToCommonMarketDataSymbolChanged()
        {
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            if (comm != null && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
            {
                base.DispatchToCommonMarketDataSymbolChanged();
            }
        }
        /// <summary>
        /// Uses the same gate before updating the quote list.
        /// </summary>
        protected override void DispatchToHQListSymbolChanged()
        {
            var comm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            if (comm != null && comm.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
            {
                base.DispatchToHQListSymbolChanged();
            }
        }
    }
}
