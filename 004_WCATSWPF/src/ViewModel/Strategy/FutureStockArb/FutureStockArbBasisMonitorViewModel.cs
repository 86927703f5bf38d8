/*
 * Drives a monitor of basis rows, each pairing a future with the instrument it tracks. The
 * constructor subscribes through CATSFSArbBasisAdapter and takes a lockable collection view of
 * FutureStockArbBasisViewModel rows, which it groups and filters on each row's IsNeedToShow flag.
 * Two checkbox lists sit beside the view: one item per distinct future symbol, and one per
 * distinct pair of two-letter future prefix and tracked symbol. Each list has tri-state group
 * checkboxes for IC, IF and IH. Ticking an item or a group rebuilds the selected-filter list,
 * recounts the group states and schedules UpdateFilter, which rewrites IsNeedToShow so live
 * filtering hides or shows rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.ViewModel.Strategy.Algo;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    /// <summary>
    /// A group status of true means every item in that group is ticked, false means none is, and
    /// null means some are. Only true and false are pushed down to the items. New rows arriving in
    /// the view add new, unchecked filter items, and AddInstanceCommand opens a position dialog
    /// prefilled from a chosen row.
    /// </summary>
    public class FutureStockArbBasisMonitorViewModel : BaseViewModel
    {
        #region 字段
        /// <summary>
        /// Group checkbox states for the future-symbol list; null is the mixed state that
        /// UpdateFutureCheckStatus assigns.
        /// </summary>
        bool? _ICCheckStatus = false;
        bool? _IHCheckStatus = false;
        bool? _IFCheckStatus = false;
        /// <summary>
        /// The same three states for the tracked-symbol list, recounted by UpdateTrackCheckStatus.
        /// </summary>
        bool? _ICTrackCheckStatus = false;
        bool? _IHTrackCheckStatus = false;
        bool? _IFTrackCheckStatus = false;

        private ICommand _addinstancecommand;
        /// <summary>
        /// Holds one AlgoFilterItem per distinct FutureSymbolFull, whose FilterProperty is the
        /// first basis row seen with that symbol.
        /// </summary>
        private ObservableCollection<AlgoFilterItem> _FutureSymbolFilterItems;
        /// <summary>
        /// Holds one item per distinct pair of future-symbol prefix and TrackSymbolFull, e.g. rows
        /// IC01/T1 and IC02/T1 share one item, while IF01/T1 gets its own.
        /// </summary>
        private ObservableCollection<AlgoFilterItem> _TrackSymbolFilterItems;
        private bool _HasSetFutureSymbolFilter = false;
        private bool _HasSetTrackSymbolFilter = false;
        #endregion

        #region 属性
        /// <summary>
        /// Row view from the adapter. Its SyncObject guards enumeration of SourceCollection in this
        /// class, and ConfigBasisView adds grouping and the IsNeedToShow filter to it.
        /// </summary>
        public SyncNeedListCollecitonView BasisView { get; private set; }

        /// <summary>
        /// Created on first read and then reused. The command parameter is cast to a row, and any
        /// other value, including null, opens the dialog with no prefill.
        /// </summary>
        public ICommand AddInstanceCommand
        {
            get
            {
                if (_addinstancecommand == null)
                {
                    _addinstancecommand = new RelayCommand(o =>
                    {
                        DoAddInstance(o as FutureStockArbBasisViewModel);
                    });
                }
                return _addinstancecommand;
            }
        }

        /// <summary>
        /// Builds the open-position dialog as a fixed-size modal window owned by the main window
        /// and blocks in ShowDialog until it closes. With no row, IndexOrETF defaults to true. With
        /// a row, its future symbol goes into FutureParam and its tracked symbol goes to whichever
        /// pair-parameter type the dialog built, chosen by IsBasket.
        /// </summary>
        private void DoAddInstance(FutureStockArbBasisViewModel basis)
        {
            bool indexOrETF = basis != null ? basis.IndexOrETF : true;
            FutureStockArbOpenViewModel viewModel = new FutureStockArbOpenViewModel(indexOrETF);
            Window window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_FuturesSpotArbitrageToOpeningPosition"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 660,
                Height = 740,
                Content = viewModel
            };
            // Lets the dialog view model close its host window.
            viewModel.RequestClose += (o, e) =>
            {
                window.Close();
            };
            if (basis != null)
            {
                viewModel.FutureParam.Symbol = basis.FutureSymbolFull;
                // If PairParam is not the type that IsBasket implies, the pattern check fails and
                // the tracked symbol is silently left unset.
                if (viewModel.IsBasket)
                {
                    if (viewModel.PairParam is FutureStockArbBasketParamViewModel basketparam)
                    {
                        basketparam.SetSelectedETFIndexInfoBySymbol(basis.TrackSymbolFull);
                    }
                }
                else
                {
                    if (viewModel.PairParam is FutureStockArbETFParamViewModel etfparam)
                    {
                        etfparam.SetSelectedETFIndexInfoBySymbol(basis.TrackSymbolFull);
                    }
                }
            }
            window.ShowDialog();
        }

        /// <summary>
        /// Setting true or false ticks or clears every future-symbol item whose symbol starts with
        /// IC, then runs UpdateFutureSymbolFilters once. Setting null, the mixed state, changes no
        /// item.
        /// </summary>
        public bool? ICCheckStatus
        {
            get
            {
                return _ICCheckStatus;
            }
            set
            {
                if (this._ICCheckStatus != value)
                {
                    this._ICCheckStatus = value;
                    OnPropertyChanged(nameof(ICCheckStatus));
                    if (this._ICCheckStatus != null)
                    {
                        foreach (AlgoFilterItem item in FutureSymbolFilterItems)
                        {
                            // Requires FilterProperty to be a basis row and FutureSymbolFull to
                            // have at least two characters, or the cast or Substring throws.
                            if ((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == "IC")
                            {
                                // The per-item handler is detached around each write, so the group
                                // loop does not rebuild the filter and recount the group status
                                // once per item.
                                item.PropertyChanged -= FutureFilterItem_PropertyChanged;
                                item.IsChecked = this._ICCheckStatus.Value;
                                item.PropertyChanged += FutureFilterItem_PropertyChanged;
                            }
                        }
                        UpdateFutureSymbolFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Works like ICCheckStatus, for future symbols starting with IH.
        /// </summary>
        public bool? IHCheckStatus
        {
            get
            {
                return _IHCheckStatus;
            }
            set
            {
                if (this._IHCheckStatus != value)
                {
                    this._IHCheckStatus = value;
                    OnPropertyChanged(nameof(IHCheckStatus));
                    if (this._IHCheckStatus != null)
                    {
                        foreach (AlgoFilterItem item in FutureSymbolFilterItems)
                        {
                            if ((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == "IH")
                            {
                                item.PropertyChanged -= FutureFilterItem_PropertyChanged;
                                item.IsChecked = this._IHCheckStatus.Value;
                                item.PropertyChanged += FutureFilterItem_PropertyChanged;
                            }
                        }
                        UpdateFutureSymbolFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Works like ICCheckStatus, for future symbols starting with IF.
        /// </summary>
        public bool? IFCheckStatus
        {
            get
            {
                return _IFCheckStatus;
            }
            set
            {
                if (this._IFCheckStatus != value)
                {
                    this._IFCheckStatus = value;
                    OnPropertyChanged(nameof(IFCheckStatus));
                    if (this._IFCheckStatus != null)
                    {
                        foreach (AlgoFilterItem item in FutureSymbolFilterItems)
                        {
                            if ((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == "IF")
                            {
                                item.PropertyChanged -= FutureFilterItem_PropertyChanged;
                                item.IsChecked = this._IFCheckStatus.Value;
                                item.PropertyChanged += FutureFilterItem_PropertyChanged;
                            }
                        }
                        UpdateFutureSymbolFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Works like ICCheckStatus but over TrackSymbolFilterItems. It matches on the first two
        /// letters of the future symbol and calls UpdateTrackSymbolFilters.
        /// </summary>
        public bool? ICTrackCheckStatus
        {
            get
            {
                return _ICTrackCheckStatus;
            }
            set
            {
                if (this._ICTrackCheckStatus != value)
                {
                    this._ICTrackCheckStatus = value;
                    OnPropertyChanged(nameof(ICTrackCheckStatus));
                    if (this._ICTrackCheckStatus != null)
                    {
                        foreach (AlgoFilterItem item in TrackSymbolFilterItems)
                        {
                            if ((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == "IC")
                            {
                                item.PropertyChanged -= TrackFilterItem_PropertyChanged;
                                item.IsChecked = this._ICTrackCheckStatus.Value;
                                item.PropertyChanged += TrackFilterItem_PropertyChanged;
                            }
                        }
                        UpdateTrackSymbolFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Tracked-list counterpart for the IH prefix.
        /// </summary>
        public bool? IHTrackCheckStatus
        {
            get
            {
                return _IHTrackCheckStatus;
            }
            set
            {
                if (this._IHTrackCheckStatus != value)
                {
                    this._IHTrackCheckStatus = value;
                    OnPropertyChanged(nameof(IHTrackCheckStatus));
                    if (this._IHTrackCheckStatus != null)
                    {
                        foreach (AlgoFilterItem item in TrackSymbolFilterItems)
                        {
                            if ((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == "IH")
                            {
                                item.PropertyChanged -= TrackFilterItem_PropertyChanged;
                                item.IsChecked = this._IHTrackCheckStatus.Value;
                                item.PropertyChanged += TrackFilterItem_PropertyChanged;
                            }
                        }
                        UpdateTrackSymbolFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Tracked-list counterpart for the IF prefix.
        /// </summary>
        public bool? IFTrackCheckStatus
        {
            get
            {
                return _IFTrackCheckStatus;
            }
            set
            {
                if (this._IFTrackCheckStatus != value)
                {
                    this._IFTrackCheckStatus = value;
                    OnPropertyChanged(nameof(IFTrackCheckStatus));
                    if (this._IFTrackCheckStatus != null)
                    {
                        foreach (AlgoFilterItem item in TrackSymbolFilterItems)
                        {
                            if ((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == "IF")
                            {
                                item.PropertyChanged -= TrackFilterItem_PropertyChanged;
                                item.IsChecked = this._IFTrackCheckStatus.Value;
                                item.PropertyChanged += TrackFilterItem_PropertyChanged;
                            }
                        }
                        UpdateTrackSymbolFilters();
                    }
                }
            }
        }

        /// <summary>
        /// Assigning a different collection attaches prefix grouping to that collection's default
        /// view, which the group status recount depends on.
        /// </summary>
        public ObservableCollection<AlgoFilterItem> FutureSymbolFilterItems
        {
            get
            {
                return _FutureSymbolFilterItems;
            }
            set
            {
                if (this._FutureSymbolFilterItems != value)
                {
                    this._FutureSymbolFilterItems = value;
                    OnPropertyChanged(nameof(FutureSymbolFilterItems));
                    DoFutureFilterGroup();
                }
            }
        }

        /// <summary>
        /// Assigning a different collection attaches the same future-prefix grouping to the tracked
        /// list's default view.
        /// </summary>
        public ObservableCollection<AlgoFilterItem> TrackSymbolFilterItems
        {
            get
            {
                return _TrackSymbolFilterItems;
            }
            set
            {
                if (this._TrackSymbolFilterItems != value)
                {
                    this._TrackSymbolFilterItems = value;
                    OnPropertyChanged(nameof(TrackSymbolFilterItems));
                    DoTrackFilterGroup();
                }
            }
        }

        /// <summary>
        /// Selected future symbols, or null when nothing is ticked; UpdateFilter treats null as no
        /// restriction on this axis.
        /// </summary>
        private List<string> FutureSymbolFilter { get; set; }

        /// <summary>
        /// True while FutureSymbolFilter is non-null, meaning at least one future-symbol item is
        /// ticked.
        /// </summary>
        public bool HasSetFutureSymbolFilter
        {
            get
            {
                return _HasSetFutureSymbolFilter;
            }
            set
            {
                if (_HasSetFutureSymbolFilter != value)
                {
                    _HasSetFutureSymbolFilter = value;
                    OnPropertyChanged(nameof(HasSetFutureSymbolFilter));
                }
            }
        }

        /// <summary>
        /// Selected (prefix, tracked symbol) pairs, or null for no restriction. Tuple equality is
        /// by value, so Contains in UpdateFilter matches freshly built tuples.
        /// </summary>
        private List<Tuple<string, string>> TrackSymbolFilter { get; set; }

        /// <summary>
        /// True while TrackSymbolFilter is non-null.
        /// </summary>
        public bool HasSetTrackSymbolFilter
        {
            get
            {
                return _HasSetTrackSymbolFilter;
            }
            set
            {
                if (_HasSetTrackSymbolFilter != value)
                {
                    _HasSetTrackSymbolFilter = value;
                    OnPropertyChanged(nameof(HasSetTrackSymbolFilter));
                }
            }
        }

        /// <summary>
        /// Reports a single layout region to the base class.
        /// </summary>
        public override int LayoutRegionCount
        {
            get
            {
                return 1;
            }
        }

        #endregion

        #region 构造
        /// <summary>
        /// Order matters here. The view must exist before ConfigBasisView runs and before
        /// UpdateFilterItems locks its SyncObject. The filter collections are assigned through
        /// their setters so grouping is attached before UpdateFilterItems fills them. The
        /// CollectionChanged handler is attached before the first fill, and since UpdateFilterItems
        /// skips existing keys, a later dispatcher pass adds no duplicates.
        /// </summary>
        public FutureStockArbBasisMonitorViewModel()
        {
            WCATSWPF.CATSAdapter.CATSFSArbBasisAdapter.SubFutureStockArbBasis();
            BasisView = WCATSWPF.CATSAdapter.CATSFSArbBasisAdapter.GetInstance().CreateBasisView();
            ((INotifyCollectionChanged)BasisView).CollectionChanged += FutureStockArbBasisMonitorViewModel_CollectionChanged;
            ConfigBasisView();
            FutureSymbolFilterItems = new ObservableCollection<AlgoFilterItem>();
            TrackSymbolFilterItems = new ObservableCollection<AlgoFilterItem>();
            UpdateFilterItems();
            LayoutInvisible();
        }

        /// <summary>
        /// Adds filter items only for keys not yet present and never removes any, so items remain
        /// after their rows leave the view. Each lookup scans the whole list. New items start
        /// unchecked and are hooked to the matching handler. This method does not call
        /// UpdateFilter, so IsNeedToShow on new rows is not re-evaluated here.
        /// </summary>
        private void UpdateFilterItems()
        {
            lock (BasisView.SyncObject)
            {
                foreach (FutureStockArbBasisViewModel item in BasisView.SourceCollection)
                {
                    if (FutureSymbolFilterItems.FirstOrDefault(x => (x.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull == item.FutureSymbolFull) == null)
                    {
                        AlgoFilterItem algoFilterItem = new AlgoFilterItem();
                        algoFilterItem.FilterProperty = item;
                        algoFilterItem.IsChecked = false;
                        algoFilterItem.PropertyChanged += FutureFilterItem_PropertyChanged;
                        FutureSymbolFilterItems.Add(algoFilterItem);
                    }
                    // Keyed on prefix plus tracked symbol, so IC01/T1 followed by IC02/T1 yields
                    // one item.
                    if (TrackSymbolFilterItems.FirstOrDefault(x => (x.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2) == item.FutureSymbolFull.Substring(0, 2) &&
                        (x.FilterProperty as FutureStockArbBasisViewModel).TrackSymbolFull == item.TrackSymbolFull) == null)
                    {
                        AlgoFilterItem algoFilterItem = new AlgoFilterItem();
                        algoFilterItem.FilterProperty = item;
                        algoFilterItem.IsChecked = false;
                        algoFilterItem.PropertyChanged += TrackFilterItem_PropertyChanged;
                        TrackSymbolFilterItems.Add(algoFilterItem);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds FutureSymbolFilter from the ticked items, e.g. with IC01 and IF01 ticked it
        /// becomes [IC01, IF01]. With nothing ticked it becomes null, which means show all.
        /// HasSetFutureSymbolFilter updates at once, while row visibility changes only in the
        /// deferred pass.
        /// </summary>
        private void UpdateFutureSymbolFilters()
        {
            List<string> selectedFilters = new List<string>();
            foreach (var item in FutureSymbolFilterItems)
            {
                if (item.IsChecked)
                {
                    selectedFilters.Add((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull);
                }
            }
            if (selectedFilters.Count == 0)
            {
                FutureSymbolFilter = null;
            }
            else
            {
                FutureSymbolFilter = selectedFilters;
            }
            HasSetFutureSymbolFilter = FutureSymbolFilter != null;

            // Waits about 50 ms on the thread pool, then queues UpdateFilter on the UI dispatcher.
            // Each call queues its own pass, and every pass reads the filter lists as they stand
            // when it runs.
            Task.Delay(50).ContinueWith(x =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    UpdateFilter();
                });
            });
        }

        /// <summary>
        /// Works like UpdateFutureSymbolFilters but collects (prefix, tracked symbol) pairs, e.g.
        /// ("IC", "T1") for a ticked IC01/T1 item.
        /// </summary>
        private void UpdateTrackSymbolFilters()
        {
            List<Tuple<string, string>> selectedFilters = new List<Tuple<string, string>>();
            foreach (var item in TrackSymbolFilterItems)
            {
                if (item.IsChecked)
                {
                    selectedFilters.Add(new Tuple<string, string>((item.FilterProperty as FutureStockArbBasisViewModel).FutureSymbolFull.Substring(0, 2),
                        (item.FilterProperty as FutureStockArbBasisViewModel).TrackSymbolFull));
                }
            }
            if (selectedFilters.Count == 0)
            {
                TrackSymbolFilter = null;
            }
            else
            {
                TrackSymbolFilter = selectedFilters;
            }
            HasSetTrackSymbolFilter = TrackSymbolFilter != null;

            Task.Delay(50).ContinueWith(x =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    UpdateFilter();
                });
            });
        }

        /// <summary>
        /// A row stays visible only if it passes both filters, and a null list passes everything.
        /// For example, with FutureSymbolFilter [IC01] and TrackSymbolFilter null, row IC01/T1
        /// shows and IF01/T1 hides. Because IsNeedToShow is a live filtering property, the view
        /// re-runs its Filter as each flag changes.
        /// </summary>
        private void UpdateFilter()
        {
            // Locks on the view's SyncObject, as the other blocks do.
            lock (BasisView.SyncObject)
            {
                foreach (FutureStockArbBasisViewModel item in BasisView.SourceCollection)
                {
                    if ((FutureSymbolFilter != null && !FutureSymbolFilter.Contains(item.FutureSymbolFull)) ||
                        (TrackSymbolFilter != null && !TrackSymbolFilter.Contains(new Tuple<string, string>(item.FutureSymbolFull.Substring(0, 2), item.TrackSymbolFull))))
                    {
                        item.IsNeedToShow = false;
                    }
                    else
                    {
                        item.IsNeedToShow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the IC, IF and IH statuses from the grouped default view of
        /// FutureSymbolFilterItems. All ticked gives true, none gives false, and anything else
        /// gives null, e.g. 1 of 3 gives null. Groups with other names are ignored. When a status
        /// changes to true or false, its setter writes the value back to the items and calls
        /// UpdateFutureSymbolFilters, so one tick can schedule a second filter pass.
        /// </summary>
        private void UpdateFutureCheckStatus()
        {
            ListCollectionView listColView = CollectionViewSource.GetDefaultView(FutureSymbolFilterItems) as ListCollectionView;
            // With no groups, for example an empty list, the statuses keep their previous values.
            if (listColView != null && listColView.Groups != null && listColView.Groups.Count > 0)
            {
                foreach (CollectionViewGroup item in listColView.Groups)
                {
                    if ((string)item.Name == "IC")
                    {
                        int count = 0;
                        foreach (AlgoFilterItem algoFilterItem in item.Items)
                        {
                            if (algoFilterItem.IsChecked)
                            {
                                count++;
                            }
                        }
                        if (count == item.Items.Count)
                        {
                            ICCheckStatus = true;
                        }
                        else if (count == 0)
                        {
                            ICCheckStatus = false;
                        }
                        else
                        {
                            ICCheckStatus = null;
                        }
                    }
                    else if ((string)item.Name == "IF")
                    {
                        int count = 0;
                        foreach (AlgoFilterItem algoFilterItem in item.Items)
                        {
                            if (algoFilterItem.IsChecked)
                            {
                                count++;
                            }
                        }
                        if (count == item.Items.Count)
                        {
                            IFCheckStatus = true;
                        }
                        else if (count == 0)
                        {
                            IFCheckStatus = false;
                        }
                        else
                        {
                            IFCheckStatus = null;
                        }
                    }
                    else if ((string)item.Name == "IH")
                    {
                        int count = 0;
                        foreach (AlgoFilterItem algoFilterItem in item.Items)
                        {
                            if (algoFilterItem.IsChecked)
                            {
                                count++;
                            }
                        }
                        if (count == item.Items.Count)
                        {
                            IHCheckStatus = true;
                        }
                        else if (count == 0)
                        {
                            IHCheckStatus = false;
                        }
                        else
                        {
                            IHCheckStatus = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same recount over TrackSymbolFilterItems and sets the Track statuses; these
        /// groups are also keyed by future prefix.
        /// </summary>
        private void UpdateTrackCheckStatus()
        {
            ListCollectionView listColView = CollectionViewSource.GetDefaultView(TrackSymbolFilterItems) as ListCollectionView;
            if (listColView != null && listColView.Groups != null && listColView.Groups.Count > 0)
            {
                foreach (CollectionViewGroup item in listColView.Groups)
                {
                    if ((string)item.Name == "IC")
                    {
                        int count = 0;
                        foreach (AlgoFilterItem algoFilterItem in item.Items)
                        {
                            if (algoFilterItem.IsChecked)
                            {
                                count++;
                            }
                        }
                        if (count == item.Items.Count)
                        {
                            ICTrackCheckStatus = true;
                        }
                        else if (count == 0)
                        {
                            ICTrackCheckStatus = false;
                        }
                        else
                        {
                            ICTrackCheckStatus = null;
                        }
                    }
                    else if ((string)item.Name == "IF")
                    {
                        int count = 0;
                        foreach (AlgoFilterItem algoFilterItem in item.Items)
                        {
                            if (algoFilterItem.IsChecked)
                            {
                                count++;
                            }
                        }
                        if (count == item.Items.Count)
                        {
                            IFTrackCheckStatus = true;
                        }
                        else if (count == 0)
                        {
                            IFTrackCheckStatus = false;
                        }
                        else
                        {
                            IFTrackCheckStatus = null;
                        }
                    }
                    else if ((string)item.Name == "IH")
                    {
                        int count = 0;
                        foreach (AlgoFilterItem algoFilterItem in item.Items)
                        {
                            if (algoFilterItem.IsChecked)
                            {
                                count++;
                            }
                        }
                        if (count == item.Items.Count)
                        {
                            IHTrackCheckStatus = true;
                        }
                        else if (count == 0)
                        {
                            IHTrackCheckStatus = false;
                        }
                        else
                        {
                            IHTrackCheckStatus = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to IsChecked: it rebuilds the future filter first and then recounts the
        /// group statuses. Other property changes are ignored.
        /// </summary>
        private void FutureFilterItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AlgoFilterItem.IsChecked))
            {
                UpdateFutureSymbolFilters();
                UpdateFutureCheckStatus();
            }
        }

        /// <summary>
        /// Tracked-list counterpart: it rebuilds TrackSymbolFilter and then recounts the Track
        /// statuses.
        /// </summary>
        private void TrackFilterItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(AlgoFilterItem.IsChecked))
            {
                UpdateTrackSymbolFilters();
                UpdateTrackCheckStatus();
            }
        }

        /// <summary>
        /// Queues the rebuild on the dispatcher instead of running it inside the notification.
        /// UpdateFilterItems takes the view lock itself.
        /// </summary>
        private void FutureStockArbBasisMonitorViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                UpdateFilterItems();
            });
        }
        #endregion

        #region 方法

        /// <summary>
        /// Runs only when the view has no group descriptions yet, so an already configured view
        /// does not get a second grouping or filter. DeferRefresh batches the changes into one
        /// refresh on dispose. Listing IsNeedToShow under LiveFilteringProperties lets flag changes
        /// re-filter rows without a manual Refresh. The filter admits only basis rows whose flag is
        /// true.
        /// </summary>
        private void ConfigBasisView()
        {
            if (BasisView != null && BasisView.GroupDescriptions.Count == 0)
            {
                lock (BasisView.SyncObject)
                {
                    using (BasisView.DeferRefresh())
                    {
                        BasisView.IsLiveGrouping = true;
                        BasisView.IsLiveFiltering = true;
                        BasisView.GroupDescriptions.Add(new PropertyGroupDescription("FutureSymbolFull", new FutureIFSymbolGroupConverter()));
                        BasisView.LiveFilteringProperties.Add("IsNeedToShow");
                        BasisView.Filter += (item) =>
                        {
                            FutureStockArbBasisViewModel basisColumn = item as FutureStockArbBasisViewModel;
                            return (basisColumn != null && basisColumn.IsNeedToShow == true);
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Groups the current future-symbol list's default view by FilterProperty.FutureSymbolFull
        /// through FutureIFSymbolGroupConverter. UpdateFutureCheckStatus compares the resulting
        /// group names with IC, IF and IH.
        /// </summary>
        private void DoFutureFilterGroup()
        {
            if (FutureSymbolFilterItems != null)
            {
                ListCollectionView listColView = CollectionViewSource.GetDefaultView(FutureSymbolFilterItems) as ListCollectionView;
                if (listColView != null)
                {
                    listColView.IsLiveGrouping = true;
                    listColView.GroupDescriptions.Add(new PropertyGroupDescription("FilterProperty.FutureSymbolFull", new FutureIFSymbolGroupConverter()));
                }
            }
        }

        /// <summary>
        /// Applies the same grouping to the tracked list, so its groups follow the future prefix
        /// rather than the tracked symbol.
        /// </summary>
        private void DoTrackFilterGroup()
        {
            if (TrackSymbolFilterItems != null)
            {
                ListCollectionView listColView = CollectionViewSource.GetDefaultView(TrackSymbolFilterItems) as ListCollectionView;
                if (listColView != null)
                {
                    listColView.IsLiveGrouping = true;
                    listColView.GroupDescriptions.Add(new PropertyGroupDescription("FilterProperty.FutureSymbolFull", new FutureIFSymbolGroupConverter()));
                }
            }
        }
        #endregion
    }
}
