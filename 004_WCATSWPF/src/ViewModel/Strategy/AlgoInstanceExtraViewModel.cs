/*
 * Backs a tabbed detail view for one algo instance, whose tabs are chosen by the constructor
 * flags. Each tab's content is built lazily when that tab is selected: the FS tab builds an
 * FSViewModel and an order chart for SymbolFull, and the order-list tab builds an
 * OrderUpdateCollectionViewModel whose filter reads InstanceID, ChildInstIDs, SymbolFull and
 * SelectedStatus on every evaluation. Changing InstanceID discards and rebuilds the order
 * collection. Changing SelectedStatus or the child list only refreshes the existing view. The
 * builders check SelectedTabName and SymbolFull themselves, so calling them when those are not set
 * up yet does nothing.
 */
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy
{
    public class AlgoInstanceExtraViewModel : CloseableViewModel
    {


        #region Props
        private ObservableCollection<BaseAlgoParam> _AlgoOutputParam;
        public ObservableCollection<BaseAlgoParam> AlgoOutputParam
        {
            get { return _AlgoOutputParam; }
            set
            {
                _AlgoOutputParam = value;
                OnPropertyChanged(nameof(AlgoOutputParam));
            }
        }

        private FSViewModel _FSViewModel;
        public FSViewModel FSViewModel
        {
            get { return _FSViewModel; }
            set
            {
                if (_FSViewModel != value)
                {
                    _FSViewModel = value;
                    OnPropertyChanged(nameof(FSViewModel));
                }
            }
        }

        private AlgoFSTradeOrderChart _OrderChart;
        public AlgoFSTradeOrderChart OrderChart
        {
            get { return _OrderChart; }
            set
            {
                if (_OrderChart != value)
                {
                    _OrderChart = value;
                    OnPropertyChanged(nameof(OrderChart));
                }
            }
        }

        private OrderUpdateCollectionViewModel _OrderCollection;
        public OrderUpdateCollectionViewModel OrderCollection
        {
            get { return _OrderCollection; }
            private set
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged(nameof(OrderCollection));
                }
            }
        }


        #region TabName
        /// <summary>
        /// Each caption is read from resources on every access, and SelectedTabName is compared
        /// against these same values, so they also act as the tab keys.
        /// </summary>
        public static string _TabName_FS { get { return Res.Res_TimeSharing; } }
        public static string _TabName_Stat { get { return Res.Res_Performance; } }
        public static string _TabName_OrderList { get { return Res.Res_Suborder; } }

        private string[] _TabNameList;
        public string[] TabNameList
        {
            get
            {
                return _TabNameList;
            }
            private set
            {
                if (_TabNameList != value)
                {
                    _TabNameList = value;
                    OnPropertyChanged(nameof(TabNameList));
                }
            }
        }

        public event EventHandler TabChangedEvent;

        private string _SelectedTabName;
        public string SelectedTabName
        {
            get => _SelectedTabName;
            // The order matters: the new value is stored and announced, then the content for the
            // new tab is built, and only then are TabChangedEvent subscribers told.
            set
            {
                if (_SelectedTabName != value)
                {
                    _SelectedTabName = value;
                    OnPropertyChanged(nameof(SelectedTabName));
                    OnSelectedTabNameChanged();

                    if (TabChangedEvent != null)
                        TabChangedEvent(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Does nothing when the FS tab is absent or not selected. It rebuilds only when there is
        /// no FSViewModel yet or its stock code differs from SymbolFull. For example, returning to
        /// the FS tab with the same symbol keeps the existing models and only redraws the chart.
        /// </summary>
        private void CreateFSViewModel()
        {
            if (!TabNameList.Contains(_TabName_FS))
                return;

            if (OrderChart != null)
                OrderChart.UpdateDrawing();

            if (SelectedTabName == _TabName_FS)
            {
                if (FSViewModel == null || FSViewModel.Stock.CodeWidthMarket != SymbolFull)
                {
                    if (!string.IsNullOrEmpty(SymbolFull))
                    {
                        FSViewModel = new FSViewModel(new Common.StockInfo(SymbolFull));
                        FSViewModel.Adapter.MDViewModel = CATSCommonMDAdapter.SubCommonMD(SymbolFull);

                        // The chart is created after FSViewModel because CreateTradeOrderChart
                        // reads FSViewModel.Parameter, and it is tagged with the current
                        // InstanceID.
                        OrderChart = CreateTradeOrderChart();
                        OrderChart.InstanceID = InstanceID;
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to supply a different chart type; it relies on FSViewModel
        /// already being set.
        /// </summary>
        protected virtual AlgoFSTradeOrderChart CreateTradeOrderChart()
        {
            return new AlgoFSTradeOrderChart(FSViewModel.Parameter);
        }
        #endregion

        #region Status
        private static string _Status_All { get { return Res.Res_AllStatus; } }
        /// <summary>
        /// Built once on first access and shared by every instance; entry 0 is the "all" caption,
        /// which the filters treat as no status filtering.
        /// </summary>
        private static string[] _SharedStatusList;
        private static string[] SharedStatusList
        {
            get
            {
                if (_SharedStatusList == null)
                {
                    _SharedStatusList = new string[] { _Status_All, EGSMINEOrderState.ConString.ToString(), EGSMINEOrderState.ExeString.ToString(),
                                                   EGSMINEOrderState.CanString.ToString(), EGSMINEOrderState.PartCanString.ToString(),
                                                   EGSMINEOrderState.FilledString.ToString(), EGSMINEOrderState.RejString.ToString() };
                }

                return _SharedStatusList;
            }
        }

        private string[] _StatusList;
        public string[] StatusList
        {
            get { return _StatusList; }
            private set
            {
                if (_StatusList != value)
                {
                    _StatusList = value;
                    OnPropertyChanged(nameof(StatusList));
                }
            }
        }

        private string _SelectedStatus;
        public string SelectedStatus
        {
            get { return _SelectedStatus; }
            // An empty or whitespace value is replaced by the "all" entry through a nested set, so
            // the status can never end up blank. Each call refreshes the order view when it
            // exists, so filter changes take effect immediately.
            set
            {
                if (!value.IsNullOrEmptyOrWhiteSpace())
                {
                    if (_SelectedStatus != value)
                    {
                        _SelectedStatus = value;
                        OnPropertyChanged(nameof(SelectedStatus));
                    }
                }
                else
                    SelectedStatus = _Status_All;

                if (OrderCollection != null)
                    OrderCollection.RefreshView();
            }
        }

        /// <summary>
        /// Compares the status's text form with the selected entry; every status passes while "all"
        /// is selected.
        /// </summary>
        protected bool OrderStatusFilter(int status)
        {
            if (SelectedStatus == _Status_All)
                return true;
            return status.ToString() == SelectedStatus;
        }

        /// <summary>
        /// Passed to OrderUpdateCollectionViewModel as its predicate, so it combines the status
        /// choice with the instance, algo-type and symbol checks in Filter.
        /// </summary>
        private bool OrderUpdateFilter(OrderUpdateViewModel order)
        {
            if (SelectedStatus == _Status_All)
                return Filter(order);
            else
                return order.Status.ToString() == SelectedStatus && Filter(order);
        }

        private bool Filter(OrderUpdateViewModel order)
        {
            // An order passes when it belongs to this instance or one of its children, is an algo
            // order, and either no symbol is set or the symbol matches exactly.
            return (order.CorrId == InstanceID || (ChildInstIDs.Count() > 0 && ChildInstIDs.Contains(order.CorrId)))
                && (WHelper.IsAlgoOrder(order.CorrType)) && (String.IsNullOrEmpty(SymbolFull) || order.Symbol == SymbolFull);
        }

        /// <summary>
        /// Builds the collection only when the order-list tab exists and is selected, none exists
        /// yet, and a symbol is set. Otherwise it waits for a later tab switch or InstanceID
        /// change.
        /// </summary>
        private void CreateTradeOrderCollection()
        {
            if (!TabNameList.Contains(_TabName_OrderList))
                return;

            if (SelectedTabName == _TabName_OrderList && OrderCollection == null && !String.IsNullOrEmpty(SymbolFull))
            {
                OrderCollection = new OrderUpdateCollectionViewModel(OrderUpdateFilter);
            }
        }
        #endregion

        private string _InstanceID = String.Empty;
        public string InstanceID
        {
            get { return _InstanceID; }
            // A new ID throws away the old collection and tries to build a new one right away. It
            // also retags an existing chart, so both the order list and the chart follow the new
            // instance.
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged(nameof(InstanceID));
                    OrderCollection = null;
                    CreateTradeOrderCollection();
                    if (OrderChart != null)
                        OrderChart.InstanceID = _InstanceID;
                }
            }
        }

        private string _SymbolFull = String.Empty;
        public string SymbolFull
        {
            get { return _SymbolFull; }
            set
            {
                _SymbolFull = value;
                OnPropertyChanged(nameof(SymbolFull));
            }
        }

        /// <summary>
        /// IDs of child instances whose orders are also shown; filled from
        /// CATSAdapterInstanceRelationInfo in the constructor and in OnUpdateChildIDs.
        /// </summary>
        private List<string> ChildInstIDs = new List<string>();

        #endregion

        /// <summary>
        /// SelectedTabName is set before SymbolFull and InstanceID, so the tab-change handler runs
        /// while the symbol is still empty and builds nothing. The explicit calls at the end build
        /// the content for the first tab once all state is in place.
        /// </summary>
        public AlgoInstanceExtraViewModel(string symbolFull, string instanceID, bool hasFS = true, bool hasStat = true, bool hasOrderList = true)
        {
            List<string> tabNameList = new List<string>();
            if (hasFS)
                tabNameList.Add(_TabName_FS);
            if (hasStat)
                tabNameList.Add(_TabName_Stat);
            if (hasOrderList)
                tabNameList.Add(_TabName_OrderList);
            TabNameList = tabNameList.ToArray();

            if (TabNameList.Length > 0)
                SelectedTabName = TabNameList[0];

            StatusList = SharedStatusList;
            // Set on the field, so the setter's blank-value fallback and view refresh are not
            // triggered during construction.
            _SelectedStatus = _Status_All;

            SymbolFull = symbolFull;
            InstanceID = instanceID;

            // Loaded after InstanceID is set because the lookup is keyed on it. A null result
            // leaves the list empty, so only the instance's own orders pass the filter.
            IList<StrategyInstanceViewModel> childInstances = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(InstanceID);
            if (childInstances != null)
                ChildInstIDs = childInstances.Select(x => x.InstanceID).ToList();

            OrderCollection?.RefreshView();
            CreateFSViewModel();
            CreateTradeOrderCollection();
        }

        #region Functionality
        /// <summary>
        /// Re-reads the children of the current instance and refreshes the order view so orders
        /// from newly linked children appear. It does not rebuild the collection.
        /// </summary>
        public void OnUpdateChildIDs()
        {
            IList<StrategyInstanceViewModel> childInstances = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(InstanceID);
            if (childInstances != null)
                ChildInstIDs = childInstances.Select(x => x.InstanceID).ToList();

            OrderCollection?.RefreshView();
        }

        /// <summary>
        /// The statistics tab has no lazily built content. Whatever tab is chosen, an existing
        /// order chart is redrawn.
        /// </summary>
        private void OnSelectedTabNameChanged()
        {
            if (SelectedTabName == _TabName_FS)
            {
                CreateFSViewModel();
            }
            else if (SelectedTabName == _TabName_Stat)
            {
            }
            else if (SelectedTabName == _TabName_OrderList)
            {
                CreateTradeOrderCollection();
            }

            if (OrderChart != null)
                OrderChart.UpdateDrawing();
        }

        private ICommand _InstanceIDCopyCommand;
        public ICommand InstanceIDCopyCommand
        {
            get
            {
                if (_InstanceIDCopyCommand == null)
                    _InstanceIDCopyCommand = new RelayCommand(param =>
                    {
                        // Copies the instance ID to the Windows Forms clipboard, then shows it in
                        // a timed message with the copy-succeeded resource text.
                        System.Windows.Forms.Clipboard.SetDataObject(InstanceID);
                        WPFMessageBox.ShowTimeout(null, InstanceID, ResourcesHelper.GetResource(Res.Res_CopySucceeded), 1000, true, false);
                    });

                return _InstanceIDCopyCommand;
            }
        }
        #endregion
    }
}
