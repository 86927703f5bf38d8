/*
 * Stock trading view model for the holographic quote screen. It adds two intraday chart panes, one
 * for a chosen stock-index future contract and one for a chosen market index. Selecting an entry
 * releases the previous pane's market-data subscription, builds a fresh FSViewModel for the new
 * symbol and subscribes it. The last non-null selection of each kind is remembered so that OnLoad
 * can restore it. A change of the inherited Symbol property moves the index pane to the index
 * entry on the same exchange as that symbol. Both candidate lists are built on first read and then
 * cached for the life of the instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{

    /// <summary>
    /// 股票交易_综合行情
    /// (全息行情中的股票交易视图模型)
    /// </summary>
    public class TradeStockHQComprehensiveViewModel : TradeHQComprehensiveViewModel
    {
        
        /// <summary>
        /// Chart pane for the selected future contract; only SelectedFutureCommodity replaces it.
        /// </summary>
        private FSViewModel _indexfsviewmodel;
        public FSViewModel IndexFSViewModel
        {
            get { return _indexfsviewmodel; }
            set
            {
                if(_indexfsviewmodel != value)
                {
                    _indexfsviewmodel = value;
                    OnPropertyChanged("IndexFSViewModel");
                }
            }
        }

        /// <summary>
        /// Chart pane for the selected index; only SelectedIndustryIndexCommodity replaces it.
        /// </summary>
        private FSViewModel _IndustryFSViewModel;
        public FSViewModel IndustryFSViewModel
        {
            get { return _IndustryFSViewModel; }
            set
            {
                if (_IndustryFSViewModel != value)
                {
                    _IndustryFSViewModel = value;
                    OnPropertyChanged("IndustryFSViewModel");
                }
            }
        }



        /// <summary>
        /// 期货商品合约表
        /// </summary>
        IEnumerable<ModelCATSEditCommodity> _FutureCommodityList;
        /// <summary>
        /// Holds up to six contracts: at most two IF, then two IH, then two IC, in that order. The
        /// list is built once and never refreshed, so contracts listed after the first read do not
        /// appear.
        /// </summary>
        public IEnumerable<ModelCATSEditCommodity> FutureCommodityList
        {
            get
            {
                if (_FutureCommodityList == null)
                {
                    // Each prefix search is narrowed to contracts of type COM_TYPE_IF whose code
                    // contains the same prefix. Take(2) keeps the first two in the order Search
                    // returns them.
                    IEnumerable<ModelCATSEditCommodity> IF_list = WCATSWPF.Helper.CommodityIndexer.GetInstance().Search("IF", null)
                        .Where(x => x.m_strCommodityType == CATSBizBase.COM_TYPE_IF && x.m_strCommodityCode.Contains("IF"))
                        .Select(x => new ModelCATSEditCommodity(x))
                        .Take(2);

                    ////merge subSet IH & IC
                    IEnumerable<ModelCATSEditCommodity> IH_list = WCATSWPF.Helper.CommodityIndexer.GetInstance().Search("IH", null)
                        .Where(x => x.m_strCommodityType == CATSBizBase.COM_TYPE_IF && x.m_strCommodityCode.Contains("IH"))
                        .Select(x => new ModelCATSEditCommodity(x))
                        .Take(2);

                    IEnumerable<ModelCATSEditCommodity> IC_list = WCATSWPF.Helper.CommodityIndexer.GetInstance().Search("IC", null)
                        .Where(x => x.m_strCommodityType == CATSBizBase.COM_TYPE_IF && x.m_strCommodityCode.Contains("IC"))
                        .Select(x => new ModelCATSEditCommodity(x))
                        .Take(2);

                    // Copying into a list runs the three deferred queries only once. Later
                    // enumerations therefore return the same ModelCATSEditCommodity instances and
                    // do not build new ones.
                    List<ModelCATSEditCommodity> futureList = new List<ModelCATSEditCommodity>();

                    foreach (var x in IF_list)
                    {
                        futureList.Add(x);
                    }
                    foreach (var x in IH_list)
                    {
                        futureList.Add(x);
                    }
                    foreach (var x in IC_list)
                    {
                        futureList.Add(x);
                    }
                    _FutureCommodityList = futureList;
                }
                return _FutureCommodityList;
            }
        }

        // 当前选中的对应期货
        ModelCATSEditCommodity _SelectedFutureCommodity;
        public ModelCATSEditCommodity SelectedFutureCommodity
        {
            get { return _SelectedFutureCommodity; }
            // Each real change swaps the future chart pane. Setting null removes the pane but
            // keeps LastSelectedFutureCommodity.
            set
            {
                if (_SelectedFutureCommodity != value)
                {
                    _SelectedFutureCommodity = value;
                    OnPropertyChanged("SelectedFutureCommodity");

                    // The old pane's subscription is released and detached before the pane is
                    // replaced, so only one future symbol stays subscribed through this property.
                    if (IndexFSViewModel != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(IndexFSViewModel.Adapter.MDViewModel);
                        IndexFSViewModel.Adapter.MDViewModel = null;
                    }

                    if (_SelectedFutureCommodity != null)
                    {
                        // A new FSViewModel is built for every selection, and its adapter is then
                        // given a fresh subscription for the same full symbol.
                        IndexFSViewModel = new FSViewModel(new StockInfo(_SelectedFutureCommodity.SymbolFull));
                        IndexFSViewModel.Adapter.MDViewModel = CATSCommonMDAdapter.SubCommonMD(_SelectedFutureCommodity.SymbolFull);
                    }
                    else
                    {
                        IndexFSViewModel = null;
                    }

                    // Only non-null values are recorded, so clearing the selection still leaves
                    // something for OnLoad to restore.
                    if (value != null)
                        LastSelectedFutureCommodity = value;
                }
            }
        }



        private ModelCATSEditCommodity _LastSelectedFutureCommodity;
        public ModelCATSEditCommodity LastSelectedFutureCommodity
        {
            get { return _LastSelectedFutureCommodity; }
            // Private setter; the value changes only as a side effect of SelectedFutureCommodity.
            private set
            {
                if (_LastSelectedFutureCommodity != value)
                {
                    _LastSelectedFutureCommodity = value;
                    OnPropertyChanged("LastSelectedFutureCommodity");
                }
            }
        }

        IEnumerable<ModelCATSEditCommodity> _IndustryIndexCommodityList;
        public IEnumerable<ModelCATSEditCommodity> IndustryIndexCommodityList
        {
            get
            {
                if(_IndustryIndexCommodityList == null)
                {
                    // Fixed to two entries, one with an .SH symbol and one with a .SZ symbol.
                    // SwitchToCorrespondIndustryIndex picks the first entry whose exchange
                    // matches, so the order matters.
                    _IndustryIndexCommodityList = new List<ModelCATSEditCommodity>()
                    {
                        new ModelCATSEditCommodity(CATSBizManager.GetInstance().GetCatsMDManager()
                            .GetCommodity("000001.SH")),
                        new ModelCATSEditCommodity(CATSBizManager.GetInstance().GetCatsMDManager()
                            .GetCommodity("399001.SZ")),

                    };
                }
                return _IndustryIndexCommodityList;
            }
        }

        ModelCATSEditCommodity _SelectedIndustryIndexCommodity;
        public ModelCATSEditCommodity SelectedIndustryIndexCommodity
        {
            get { return _SelectedIndustryIndexCommodity; }
            // Works like SelectedFutureCommodity, but for the index chart pane and its remembered
            // selection.
            set
            {
                if (_SelectedIndustryIndexCommodity != value)
                {
                    _SelectedIndustryIndexCommodity = value;
                    OnPropertyChanged("SelectedIndustryIndexCommodity");

                    // Releases the previous index subscription before a new pane replaces it.
                    if (IndustryFSViewModel != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(IndustryFSViewModel.Adapter.MDViewModel);
                        IndustryFSViewModel.Adapter.MDViewModel = null;
                    }

                    if (_SelectedIndustryIndexCommodity != null)
                    {
                        IndustryFSViewModel = new FSViewModel(new StockInfo(_SelectedIndustryIndexCommodity.SymbolFull));
                        IndustryFSViewModel.Adapter.MDViewModel = CATSCommonMDAdapter.SubCommonMD(_SelectedIndustryIndexCommodity.SymbolFull);
                    }
                    else
                    {
                        IndustryFSViewModel = null;
                    }

                    if (value != null)
                        LastSelectedIndustryIndexCommodity = value;
                }
            }
        }

        private ModelCATSEditCommodity _LastSelectedIndustryIndexCommodity;
        public ModelCATSEditCommodity LastSelectedIndustryIndexCommodity
        {
            get { return _LastSelectedIndustryIndexCommodity; }
            private set
            {
                if (_LastSelectedIndustryIndexCommodity != value)
                {
                    _LastSelectedIndustryIndexCommodity = value;
                    OnPropertyChanged("LastSelectedIndustryIndexCommodity");
                }
            }
        }
        /// <summary>
        /// After the base load, each pane is restored only when its selection is empty and a
        /// previous choice exists. The index pane is restored first, then the future pane.
        /// </summary>
        protected override void OnLoad(object param)
        {
            base.OnLoad(param);
            if (SelectedIndustryIndexCommodity == null
                && LastSelectedIndustryIndexCommodity != null)
            {
                SelectedIndustryIndexCommodity = LastSelectedIndustryIndexCommodity;
            }

            if (SelectedFutureCommodity == null
                && LastSelectedFutureCommodity != null)
            {
                SelectedFutureCommodity = LastSelectedFutureCommodity;
            }
        }

        /// <summary>
        /// Looks up the commodity for the full symbol. An empty or unknown symbol leaves the index
        /// selection as it is. Otherwise the first list entry whose Exchange equals the commodity's
        /// m_strExchange is selected. If no entry matches, nothing changes. For example, a symbol
        /// whose exchange matches the .SH entry selects that entry and rebuilds the index pane.
        /// </summary>
        void SwitchToCorrespondIndustryIndex(string symbolFull)
        {
            var commodity = string.IsNullOrEmpty(symbolFull)
                ? null
                : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbolFull);

            if (commodity == null)
            {
                return;
            }

            foreach (var item in IndustryIndexCommodityList)
            {
                if (item.Exchange == commodity.m_strExchange)
                {
                    SelectedIndustryIndexCommodity = item;
                    return;
                }
            }
        }

        public TradeStockHQComprehensiveViewModel()
        {
            // The view model listens to its own notifications so that a base-class Symbol change
            // can drive the index pane.
            PropertyChanged += TradeStockHQComprehensiveViewModel_PropertyChanged;
        }

        private void TradeStockHQComprehensiveViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Symbol":
                    // Runs after every Symbol notification, including one that sets an empty
                    // symbol, which the method then ignores.
                    SwitchToCorrespondIndustryIndex(Symbol);
                    break;
            }
        }

        /// <summary>
        /// Supplies the plain TradeStockComprehensiveViewModel as the trade panel, not the Ex
        /// subclass.
        /// </summary>
        public override TradeComprehensiveViewModel CreateTradeComprehensive()
        {
            return new TradeStockComprehensiveViewModel();
        }
    }

}
