/*
 * Keeps a list of saved portfolios of one type (multi-strategy or HY), lets the user filter, sort,
 * select, delete and view them, and places orders for the current one. After first load a short
 * timer calls LoadPortfolios, which takes the adapter's portfolio list and syncs it into
 * OrdersCollection through PortfolioOrderViewModel wrappers. The same sync runs again whenever the
 * adapter raises its refresh event, which saving or deleting triggers. PortfolioViewCommand sets
 * the portfolio on show, SavePortfolioOrder makes an order current, and the CurrentOrder setter
 * wires parameter handlers that recompute amounts before OrderCommand starts the portfolio.
 * Imported or generated portfolios stay local until they are saved.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.MultiStrategy;

namespace WCATSWPF.ViewModel.SecuritiesLending {
    /// <summary>
    /// Implements IComparer so UpdateSort can install this instance itself as the view's
    /// CustomSort; the ordering it gives depends on IsTimeSort and IsNameSort at compare time.
    /// </summary>
    class OrdeBatchColection : CloseableViewModel, IComparer {
        string _SetTittle;
        ICommand _PortfolioViewCommand;
        ICommand _PortfolioClickCommand;
        /// <summary>
        /// Three-state selection summary: true when every row is selected, false when none is, null
        /// when only some are.
        /// </summary>
        bool? _IsAllSelected = false;
        /// <summary>
        /// Set only while UpdateIsAllSelectedAndCount runs, so the IsAllSelected setter does not
        /// push the computed value back onto every row.
        /// </summary>
        bool _FromSourceUpdated = false;
        ICommand _SourceUpdatedCommand;
        string _FilterString = string.Empty;
        int _SelectedCount = 0;
        bool? _IsTimeSort = false;
        /// <summary>
        /// Backing field of CurrentOrder; writing it directly skips the handler unsubscribe and
        /// subscribe done in the setter.
        /// </summary>
        public PortfolioOrderViewModel _CurrentOrder;
        static ICommand _SetDefaultParamCommand;  // 设置默认参数Command

        /// <summary>
        /// Cached after the first successful lookup under _root in SavePortfolioOrder.
        /// </summary>
        DataGrid _MultiPortfolioViewDataGrid = null;
        /// <summary>
        /// Set in OnLoad from the load parameter; stays null when that parameter is not a Grid,
        /// which turns off the data grid lookup.
        /// </summary>
        Grid _root = null;
        /// <summary>
        /// The list returned by the last RefreshPortfolios call in LoadPortfolios, kept so the
        /// refresh handler can re-sync from it.
        /// </summary>
        ObservableCollection<PortfolioViewModel> _PortfolioList;
        /// <summary>
        /// Created once and registered once with the adapter, so calling LoadPortfolios again does
        /// not add a second registration.
        /// </summary>
        EventHandler _PortfolioRefreshedHandler;

        /// <summary>
        /// Only the parameterless constructor assigns this; the other constructors leave it null.
        /// </summary>
        public PortfolioExtendOrderParameterViewModel ResumeParam {
            get;
            set;
        }
        /// <summary>
        /// PortfolioType stays empty here, so LoadPortfolios does nothing and OrdersCollection
        /// stays null.
        /// </summary>
        public OrdeBatchColection() {
            ResumeParam = new PortfolioExtendOrderParameterViewModel("");
        }
        public string SetTittle {
            get { return _SetTittle; }
            set {
                if (_SetTittle != value) {
                    _SetTittle = value;
                    OnPropertyChanged("SetTittle");
                }
            }
        }
        /// <summary>
        /// Builds a local multi-strategy portfolio named by tittle from the given components, shows
        /// it, then saves it at once. The shown wrapper and the saved wrapper are two separate
        /// PortfolioOrderViewModel instances over the same portfolio. Only a successful save makes
        /// the saved one current.
        /// </summary>
        public OrdeBatchColection(string portfolioType, ObservableCollection<PortfolioExtendComponetViewModel> mods, string tittle) {
            PortfolioType = portfolioType;
            _SetTittle = tittle;
            // The list holds resource keys, not resolved display text.
            ImportTextList = new string[3] { _ImportFile, _ImportAccountPosition, _ImportAccountZeroPosition };
            PortfolioViewModel portfolioVM = null;
            portfolioVM = new PortfolioViewModel() {
                PortfolioType = PortfolioCommon.MultiStrategyAlgoID,
                PortfolioId = tittle,
                PortfolioName = tittle,
                ExtraParam = string.Empty,
                Remark = string.Empty,
                IsLocalPortfolio = true,
            };
            // Returns false when there are more than 2000 components; the constructor then neither
            // shows nor saves anything.
            if (ParseFileContentToPortfolio_Multi(tittle, portfolioVM, mods)) {

                if (portfolioVM != null) {
                    PortfolioViewCommand.Execute(new PortfolioOrderViewModel(portfolioVM, "ZJ") { IsAmountPortfolio = false });
                    this.SavePortfolioOrder(new PortfolioOrderViewModel(portfolioVM, "ZJ"));
                }
            }
        }
        /// <summary>
        /// Takes one of three paths. A null order, or the order that is already current, clears
        /// CurrentOrder, so passing the current order again toggles it off. A local order is
        /// checked and saved in the background and becomes current only when the save succeeds. A
        /// non-local order is validated (multi-strategy components only) and then becomes current
        /// right away.
        /// </summary>
        public void SavePortfolioOrder(PortfolioOrderViewModel order) {
            if (order != null && CurrentOrder != order) {
                if (order.Portfolio.IsLocalPortfolio) {
                    // A local portfolio can't be saved without an id; the message is shown and
                    // nothing changes.
                    if (string.IsNullOrEmpty(order.Portfolio.PortfolioId)) {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCombinationID"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                        return;
                    }

                    // For HY portfolios the Remark records the import type as "ImportType_" plus
                    // the enum's integer value. An amount portfolio is stored as a specific-amount file
                    // import, and a specific-amount file import is saved as a plain file import.
                    if (order.Portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE) {
                        if (order.IsAmountPortfolio) {
                            order.Portfolio.Remark = "ImportType_" + ((int)(PortfolioImportType.ImportFromSpecificAmtFile)).ToString();
                        } else {
                            if (order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile) {
                                order.Portfolio.Remark = "ImportType_" + ((int)(PortfolioImportType.ImportFromFileNormal)).ToString();
                            }
                        }

                        // The flag is copied from the portfolio's import type so the order
                        // parameter matches it; it is skipped when the order has no Parameter.
                        if (order.Parameter != null) {
                            order.Parameter.IsSpecificAmt = order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile;
                        }
                    }

                    // The saved name is always overwritten with the id.
                    order.Portfolio.PortfolioName = order.Portfolio.PortfolioId;
                    // The callback runs when the save finishes. On failure the portfolio stays
                    // local, CurrentOrder keeps its old value and the adapter message is appended
                    // to the error text. On success the list refresh makes the refresh handler
                    // re-sync OrdersCollection.
                    order.Portfolio.SavePortfolio((ret, msg) => {
                        if (ret) {
                            CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                            // Once saved, the portfolio is no longer local, so a later call for
                            // this order takes the non-local branch.
                            order.Portfolio.IsLocalPortfolio = false;
                            CurrentOrder = order;
                        } else {
                            WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToSaveCombination_BaoCunZuHeShiBai", WordsType.Error) + "{0}", msg), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                        }
                    });
                } else {
                    if (order.Portfolio.PortfolioType == PortfolioCommon.MultiStrategyAlgoID) {
                        // Finds the first component that fails validation. Components that are not
                        // PortfolioExtendComponetViewModel reach the validator as null.
                        var invalidComponent = order.Portfolio.Componets.FirstOrDefault(x => !MultiStrategyPortfolioElementValidator.IsValide(x as PortfolioExtendComponetViewModel));
                        if (invalidComponent != null) {
                            // The grid is searched and scrolled only while it is not cached yet;
                            // once cached, this whole block is skipped and only the message below
                            // appears.
                            if (_root != null && _MultiPortfolioViewDataGrid == null) {
                                try {
                                    // Looks under the loaded root Grid for the element named
                                    // "_multidatagrid"; a non-DataGrid match leaves the cache
                                    // null.
                                    var curCol = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_multidatagrid");
                                    _MultiPortfolioViewDataGrid = curCol as DataGrid;
                                    if (_MultiPortfolioViewDataGrid != null) {
                                        _MultiPortfolioViewDataGrid.ScrollIntoView(invalidComponent);
                                    }
                                } catch (Exception) { }
                            }
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreInvalidLinesInTheCombinationPleaseHoverOverTheRedAreaOf"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                    }
                    // A valid non-local order becomes current straight away, with no save.
                    CurrentOrder = order;
                }
            } else {
                CurrentOrder = null;
            }
        }
        /// <summary>
        /// Toggles the portfolio on show. A null parameter, or the one already on show, clears
        /// ViewingPortfolio. A new one is shown, and if it already exists on the server its
        /// RefreshCommand reloads it; local portfolios are shown as built. A non-null parameter of
        /// any other type throws InvalidCastException.
        /// </summary>
        public ICommand PortfolioViewCommand {
            get {
                if (_PortfolioViewCommand == null) {
                    _PortfolioViewCommand = new RelayCommand(param => {
                        if (param != null && ViewingPortfolio != param) {
                            ViewingPortfolio = (PortfolioOrderViewModel)param;
                            if (!ViewingPortfolio.Portfolio.IsLocalPortfolio) {
                                ViewingPortfolio.Portfolio.RefreshCommand.Execute(null);
                            }
                        } else {
                            ViewingPortfolio = null;
                        }
                    });
                }
                return _PortfolioViewCommand;
            }
        }
        /// <summary>
        /// Outside edit mode a click views the portfolio. In edit mode it flips that row's
        /// selection and recomputes the select-all state and count.
        /// </summary>
        public ICommand PortfolioClickCommand {
            get {
                if (_PortfolioClickCommand == null) {
                    _PortfolioClickCommand = new RelayCommand(param => {
                        if (!IsEditingPortfolio) {
                            PortfolioViewCommand.Execute(param);
                        } else {
                            var curOrder = (PortfolioOrderViewModel)param;
                            if (curOrder != null) {
                                curOrder.IsSelected = !curOrder.IsSelected;
                                UpdateIsAllSelectedAndCount();
                            }
                        }
                    });
                }
                return _PortfolioClickCommand;
            }
        }
        /// <summary>
        /// Bound to the view's source-updated event so that checkbox edits made directly on rows
        /// update the select-all state and count.
        /// </summary>
        public ICommand SourceUpdatedCommand {
            get {
                if (_SourceUpdatedCommand == null) {
                    _SourceUpdatedCommand = new RelayCommand(o => {
                        UpdateIsAllSelectedAndCount();
                    });
                }
                return _SourceUpdatedCommand;
            }
        }
        public int SelectedCount {
            get { return _SelectedCount; }
            set {
                if (_SelectedCount != value) {
                    _SelectedCount = value;
                    OnPropertyChanged("SelectedCount");
                }
            }
        }

        private bool? CheckAllSelected(IList<PortfolioOrderViewModel> orders) {
            int curSelectedCount = 0;
            foreach (var order in orders) {
                if (order.IsSelected) {
                    curSelectedCount += 1;
                }
            }
            if (curSelectedCount == 0) {
                return false;
            } else if (curSelectedCount == orders.Count && orders.Count > 0) {
                return true;
            }
            return null;
        }
        /// <summary>
        /// Counts selected rows and derives the tri-state. Example: 3 rows with 2 selected gives
        /// null and count 2; 3 of 3 gives true; no rows gives false, because a zero count is tested
        /// first. OrdersCollection must be non-null here.
        /// </summary>
        private void UpdateIsAllSelectedAndCount() {
            _FromSourceUpdated = true;
            int curSelectedCount = 0;
            foreach (var order in OrdersCollection) {
                if (order.IsSelected) {
                    curSelectedCount += 1;
                }
            }
            if (curSelectedCount == 0) {
                IsAllSelected = false;
            } else if (curSelectedCount == OrdersCollection.Count && OrdersCollection.Count > 0) {
                IsAllSelected = true;
            } else {
                IsAllSelected = null;
            }
            SelectedCount = curSelectedCount;
            _FromSourceUpdated = false;
        }
        /// <summary>
        /// The setter raises the change and then, only when the user set it (not
        /// UpdateIsAllSelectedAndCount), applies true or false to every row and sets the count to
        /// match. Setting null leaves the rows as they are.
        /// </summary>
        public bool? IsAllSelected {
            get { return _IsAllSelected; }
            set {
                if (_IsAllSelected != value) {
                    _IsAllSelected = value;
                    OnPropertyChanged("IsAllSelected");
                    if (!_FromSourceUpdated && _IsAllSelected.HasValue) {
                        if (_IsAllSelected.Value) {
                            foreach (var order in OrdersCollection) {
                                order.IsSelected = true;
                            }
                            SelectedCount = OrdersCollection.Count;
                        } else if (!_IsAllSelected.Value) {
                            foreach (var order in OrdersCollection) {
                                order.IsSelected = false;
                            }
                            SelectedCount = 0;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resource keys for the three import choices, collected in ImportTextList by the
        /// constructors.
        /// </summary>
        string _ImportFile { get { return "Res_File"; } }
        string _ImportAccountPosition { get { return "Res_AccountPortfolio"; } }
        string _ImportAccountZeroPosition { get { return "Res_AccountOddLots"; } }
        public IEnumerable<string> ImportTextList { get; private set; }

        /// <summary>
        /// Static and created once, so every instance shares it. It opens a modal default-parameter
        /// dialog: multi-strategy types edit PortfolioExtendSaveParamCollection, all other
        /// non-empty types edit PortfolioParameterSaveViewModel. The view model's RequestClose
        /// closes the window. An empty or non-string parameter does nothing.
        /// </summary>
        public static ICommand SetDefaultParamCommand {
            get {
                if (_SetDefaultParamCommand == null) {
                    _SetDefaultParamCommand = new RelayCommand((param) => {
                        string portfolioType = param as string;
                        if (string.IsNullOrEmpty(portfolioType)) {
                            return;
                        }
                        if (portfolioType == PortfolioCommon.MultiStrategyAlgoID) {
                            var vModel = new PortfolioExtendSaveParamCollection(false);
                            var window = new DefaultWindow() { Title = ResourcesHelper.GetResource("Res_DefaultParametersSetting"), ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Width = 660, Height = 590 + 88, Content = vModel };
                            vModel.RequestClose += (o, e) => { window.Close(); };
                            window.ShowDialog();
                        } else {
                            var vModel = new PortfolioParameterSaveViewModel();
                            var window = new DefaultWindow() { Title = ResourcesHelper.GetResource("Res_DefaultParametersSetting"), ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Width = 660, Height = 432+88, Content = vModel };
                            vModel.RequestClose += (o, e) => { window.Close(); };
                            window.ShowDialog();
                        }
                    });
                }
                return _SetDefaultParamCommand;
            }
        }
        /// <summary>
        /// Loading is put off by 0.1 seconds on a DispatcherTimer so it runs on the UI thread after
        /// the first load returns. The timer stops on its first tick, so LoadPortfolios runs once
        /// per first load.
        /// </summary>
        protected override void OnFirstLoad(object param) {

            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(0.1);
            timer.Tick += (o, e) => {
                timer.Stop();
                LoadPortfolios();
            };
            timer.Start();

            base.OnFirstLoad(param);
        }
        /// <summary>
        /// Stores the root Grid that SavePortfolioOrder searches for the multi-strategy data grid.
        /// </summary>
        protected override void OnLoad(object param) {
            _root = param as Grid;
            base.OnLoad(param);

        }
        private bool _IsFirstLoading = false;                // 当前是否是第一次加载
        /// <summary>
        /// Turning this off recomputes IsPortfolioListEmpty. While it is on,
        /// UpdateOrderCollectionByPortfolioList leaves the empty flag alone.
        /// </summary>
        public bool IsFirstLoading {
            get { return _IsFirstLoading; }
            set {
                if (_IsFirstLoading != value) {
                    _IsFirstLoading = value;
                    OnPropertyChanged("IsFirstLoading");
                    if (!_IsFirstLoading) {
                        IsPortfolioListEmpty = OrdersCollection == null || OrdersCollection.Count == 0;
                    }
                }
            }
        }
        private bool _IsPortfolioListEmpty = false;         // 当前是否是空组合的列表
        public bool IsPortfolioListEmpty {
            get { return _IsPortfolioListEmpty; }
            set {
                if (_IsPortfolioListEmpty != value) {
                    _IsPortfolioListEmpty = value;
                    OnPropertyChanged("IsPortfolioListEmpty");
                }
            }
        }
        private bool _IsEditingPortfolio = false;           // 当前是否处于编辑状态
        /// <summary>
        /// Leaving edit mode sets IsAllSelected to false, which clears every row's selection and
        /// zeroes SelectedCount unless it was already false.
        /// </summary>
        public bool IsEditingPortfolio {
            get { return _IsEditingPortfolio; }
            set {
                if (_IsEditingPortfolio != value) {
                    _IsEditingPortfolio = value;
                    OnPropertyChanged("IsEditingPortfolio");
                    if (!_IsEditingPortfolio) {
                        IsAllSelected = false;              // 取消全选
                    }
                }
            }
        }

        private bool _IsDeleting = false;           // 当前是否正在删除
        /// <summary>
        /// True from the first deletion in DeleteOrders until its queue is empty.
        /// </summary>
        public bool IsDeleting {
            get { return _IsDeleting; }
            set {
                if (_IsDeleting != value) {
                    _IsDeleting = value;
                    OnPropertyChanged("IsDeleting");
                }
            }
        }


        private ObservableCollection<PortfolioOrderViewModel> _OrdersCollection = null;
        /// <summary>
        /// Filter and sort are attached to the default view of the current instance, so a new
        /// collection needs them reapplied; LoadPortfolios does this right after assigning it.
        /// </summary>
        public ObservableCollection<PortfolioOrderViewModel> OrdersCollection {
            get { return _OrdersCollection; }
            set {
                if (_OrdersCollection != value) {
                    _OrdersCollection = value;
                    OnPropertyChanged("OrdersCollection");
                }
            }
        }

        /// <summary>
        /// Refresh re-runs the filter installed in LoadPortfolios, which reads FilterString when it
        /// runs. Matching is a case-sensitive substring test on PortfolioId.
        /// </summary>
        public string FilterString {
            get { return _FilterString; }
            set {
                if (_FilterString != value) {
                    _FilterString = value;
                    OnPropertyChanged("FilterString");
                    if (OrdersCollection != null) {
                        CollectionViewSource.GetDefaultView(OrdersCollection).Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// true sorts by CreateTime ascending, false descending. A non-null value clears
        /// IsNameSort; that inner set to null does not recurse back, so one UpdateSort call
        /// follows.
        /// </summary>
        public bool? IsTimeSort {
            get { return _IsTimeSort; }
            set {
                if (_IsTimeSort != value) {
                    _IsTimeSort = value;
                    OnPropertyChanged("IsTimeSort");
                    if (value != null) {
                        IsNameSort = null;
                        UpdateSort();
                    }
                }
            }
        }
        
        private bool? _IsNameSort = null;
        /// <summary>
        /// true sorts by PortfolioId ascending, false descending; a non-null value clears
        /// IsTimeSort the same way.
        /// </summary>
        public bool? IsNameSort {
            get { return _IsNameSort; }
            set {
                if (_IsNameSort != value) {
                    _IsNameSort = value;
                    OnPropertyChanged("IsNameSort");
                    if (value != null) {
                        IsTimeSort = null;
                        UpdateSort();
                    }
                }
            }
        }
        /// <summary>
        /// Setting CustomSort on the ListCollectionView re-sorts it with Compare. With both sort
        /// flags null the comparer is removed and the view keeps collection order.
        /// </summary>
        void UpdateSort() {
            var view = CollectionViewSource.GetDefaultView(OrdersCollection) as ListCollectionView;
            if (view != null) {
                if (null != IsTimeSort || null != IsNameSort) {
                    view.CustomSort = this;
                } else {
                    view.CustomSort = null;
                }
            }
        }

        /// <summary>
        /// Matches three fixed PortfolioId values; the sync leaves out portfolios that match.
        /// </summary>
        private bool IsMyStockPortfolio(PortfolioViewModel portfolio) {
            if (portfolio != null
                && (portfolio.PortfolioId == "Res_OptionalShares"
                || portfolio.PortfolioId == "Res_FuturesOptionalStock"
                || portfolio.PortfolioId == "Res_OptionsOptionalStock")) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Time sort takes precedence over name sort. Name order uses string.CompareTo, which is
        /// culture-sensitive. It returns 0 when neither flag is set, though UpdateSort removes the
        /// comparer in that case.
        /// </summary>
        public int Compare(object x, object y) {
            var x1 = x as PortfolioOrderViewModel;
            var y1 = y as PortfolioOrderViewModel;
            if (this.IsTimeSort != null) {
                if (this.IsTimeSort.Value) {
                    return x1.Portfolio.CreateTime.CompareTo(y1.Portfolio.CreateTime);
                } else {
                    return y1.Portfolio.CreateTime.CompareTo(x1.Portfolio.CreateTime);
                }
            } else if (this.IsNameSort != null) {
                if (this.IsNameSort.Value) {
                    return x1.Portfolio.PortfolioId.CompareTo(y1.Portfolio.PortfolioId);
                } else {
                    return y1.Portfolio.PortfolioId.CompareTo(x1.Portfolio.PortfolioId);
                }
            } else {
                return 0;
            }
        }
        /// <summary>
        /// Raised by the adapter after a refresh; it re-syncs from the list kept by LoadPortfolios,
        /// not from the event arguments.
        /// </summary>
        private void PortfolioRefreshedHandler(object sender, EventArgs arg) {
            UpdateOrderCollectionByPortfolioList(_PortfolioList);
        }
        /// <summary>
        /// Merges the list into OrdersCollection without rebuilding it. Existing wrappers are
        /// matched by reference to their Portfolio, so their selection state survives. New
        /// portfolios get a new wrapper, and wrappers whose portfolio left the list are removed. An
        /// empty or null list clears every row.
        /// </summary>
        private void UpdateOrderCollectionByPortfolioList(ObservableCollection<PortfolioViewModel> portfolioList) {
            if (OrdersCollection == null) {
                OrdersCollection = new ObservableCollection<PortfolioOrderViewModel>();
            }
            if (portfolioList == null || portfolioList.Count == 0) {
                OrdersCollection.Clear();
            } else {
                foreach (var item in portfolioList) {
                    if (!IsMyStockPortfolio(item)) {
                        var curVM = OrdersCollection.FirstOrDefault(x => x.Portfolio == item);
                        if (curVM != null) {
                            // For HY portfolios already listed, the parameter's specific-amount
                            // flag is refreshed from the possibly changed import type.
                            if (curVM.Portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE) {
                                curVM.Parameter.IsSpecificAmt = curVM.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile;
                            }
                        } else {
                            var newAdd = new PortfolioOrderViewModel(item, "");
                            OrdersCollection.Add(newAdd);
                            // The requested initial portfolio is shown the first time it appears,
                            // and the id is cleared so later syncs don't show it again.
                            if (item.PortfolioId == _InitViewPortfolioID) {
                                _InitViewPortfolioID = string.Empty;
                                PortfolioViewCommand.Execute(newAdd);
                            }
                        }
                    }
                }
                // Runs after the adds, so wrappers for portfolios no longer in the list are
                // dropped.
                OrdersCollection.RemoveAll(x => !portfolioList.Contains(x.Portfolio));
            }
            if (!IsFirstLoading) {
                IsPortfolioListEmpty = OrdersCollection.Count == 0;
            }
        }
        /// <summary>
        /// Only multi-strategy and HY types load; for any other type OrdersCollection stays null.
        /// </summary>
        private void LoadPortfolios() {
            if (PortfolioType == PortfolioCommon.MultiStrategyAlgoID || PortfolioType == PortfolioCommon.HYPortfolio_TYPE) {
                if (_PortfolioRefreshedHandler == null) {
                    _PortfolioRefreshedHandler = new EventHandler(PortfolioRefreshedHandler);
                    CATSPortfolioListAdapter.RegisterWeakRefreshEvent(_PortfolioRefreshedHandler);
                }

                // Asks the adapter to refresh this type and keeps the list it returns for later
                // refresh events.
                _PortfolioList = CATSPortfolioListAdapter.RefreshPortfolios(PortfolioType);
                OrdersCollection = new ObservableCollection<PortfolioOrderViewModel>();
                UpdateOrderCollectionByPortfolioList(_PortfolioList);
                // The predicate keeps every row when FilterString is empty; otherwise it keeps
                // rows whose PortfolioId contains it.
                CollectionViewSource.GetDefaultView(OrdersCollection).Filter = item => {
                    var curViewModel = item as PortfolioOrderViewModel;
                    return string.IsNullOrEmpty(FilterString) || curViewModel.Portfolio.PortfolioId.Contains(FilterString);
                };
                UpdateSort();
            }
        }
        /// <summary>
        /// Moves parameter change handlers from the old order to the new one; ExtendParameter takes
        /// precedence over Parameter on both sides. An extended order gets a fresh Param from a new
        /// PortfolioExtendParamSaveViewModel each time it becomes current, then its amounts are
        /// recomputed. A plain order is initialized, and is subscribed and recomputed only when it
        /// is not specific-amount. Removing a handler that was never added has no effect, so the
        /// unsubscribe step is safe to run in every case.
        /// </summary>
        public PortfolioOrderViewModel CurrentOrder {
            get { return _CurrentOrder; }
            set {
                if (_CurrentOrder != value) {
                    #region 计算组合可买的股票和当前要买的股票
                    if (_CurrentOrder != null && _CurrentOrder.ExtendParameter != null) {
                        _CurrentOrder.ExtendParameter.PropertyChanged -= ExtendParameter_PropertyChanged;
                    } else if (_CurrentOrder != null && _CurrentOrder.Parameter != null) {
                        _CurrentOrder.Parameter.PropertyChanged -= Parameter_PropertyChanged;
                    }
                    #endregion
                    _CurrentOrder = value;

                    #region 计算组合可买的股票和当前要买的股票
                    if (_CurrentOrder != null && _CurrentOrder.ExtendParameter != null) {
                        PortfolioExtendParamSaveViewModel newOne = new PortfolioExtendParamSaveViewModel(false, "ZJ");
                        _CurrentOrder.ExtendParameter.Param = newOne.ParamViewModel;
                        _CurrentOrder.ExtendParameter.PropertyChanged += ExtendParameter_PropertyChanged;
                        _CurrentOrder.ReCalculateBuySellReferenceAmountInfo();
                    } else if (_CurrentOrder != null && _CurrentOrder.Parameter != null) {
                        _CurrentOrder.Parameter.Initialize();
                        if (!_CurrentOrder.Parameter.IsSpecificAmt) {
                            _CurrentOrder.Parameter.PropertyChanged += Parameter_PropertyChanged;
                            _CurrentOrder.ReCalculateBuySellReferenceAmountInfo();
                        }
                    }
                    #endregion
                    OnPropertyChanged("CurrentOrder");
                }
            }
        }
        /// <summary>
        /// Ignores the sender and recomputes amounts on CurrentOrder when NumCopies changes; the
        /// setter's unsubscribe keeps the sender and CurrentOrder the same order.
        /// </summary>
        private void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "NumCopies") {
                CurrentOrder.DoCalculateBuySellReferenceAmountInfo();
            }
        }
        private void ExtendParameter_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "NumCopies") {
                CurrentOrder.DoCalculateBuySellReferenceAmountInfo();
            }
        }
        /// <summary>
        /// Backing field of the portfolio on show; writing it directly raises no change
        /// notification.
        /// </summary>
        public PortfolioOrderViewModel _ViewingPortfolio;
        public PortfolioOrderViewModel ViewingPortfolio {
            get { return _ViewingPortfolio; }
            set {
                if (_ViewingPortfolio != value) {
                    _ViewingPortfolio = value;
                    OnPropertyChanged("ViewingPortfolio");
                }
            }
        }
        /// <summary>
        /// Only composite-trade settings are checked. Copies must be above 0, and the gap between
        /// rounds must cover every auto-cancel cycle: ExecuteGapSeconds &gt;= AutoCancelSec *
        /// (NumReplace + 1). Example: AutoCancelSec 10 and NumReplace 2 need a gap of at least 30,
        /// so 25 is rejected. int.Parse throws on text that is not an integer, and nothing here
        /// catches it.
        /// </summary>
        private bool CheckExtendParamInputComplete(PortfolioExtendOrderParameterViewModel parameter) {
            if (parameter.Param.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade) {
                if (int.Parse(parameter.NumCopies) <= 0) {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderLotSizeShouldBeGreaterThan0"), true);
                    return false;
                }
                if (int.Parse(parameter.Param.CompositeParam.ExecuteGapSeconds) < int.Parse(parameter.Param.CompositeParam.AutoCancelSec) * (int.Parse(parameter.Param.CompositeParam.NumReplace) + 1)) {
                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SingleRoundSingleInterval") + "（{0}）" + ResourcesHelper.GetResource("Res_ItShouldBeTheMaximumNumberOfWithdrawalAndCompensation") + "（{1}）+1 * " + ResourcesHelper.GetResource("Res_TimeOfAutomaticCancellation") + "({2})", 
                        parameter.Param.CompositeParam.ExecuteGapSeconds, 
                        parameter.Param.CompositeParam.NumReplace, 
                        parameter.Param.CompositeParam.AutoCancelSec), true);
                    return false;
                }
            }
            return true;
        }

        private ICommand _OrderCommand;
        /// <summary>
        /// CanExecute allows only non-local orders: one with a Parameter needs a selected account,
        /// one without needs a valid ExtendParameter. Execute starts the portfolio through the
        /// matching adapter and closes this view right away, without waiting for the result. A
        /// failure message appears later from the callback.
        /// </summary>
        public ICommand OrderCommand {
            get {
                if (_OrderCommand == null) {
                    _OrderCommand = new RelayCommand(param => {
                        if (param == null) {
                            return;
                        }
                        var curOrder = param as PortfolioOrderViewModel;
                        if (curOrder == null) {
                            return;
                        }

                        // UseSpCash is set on the order passed in, and only when it has an
                        // ExtendParameter.
                        if (curOrder.ExtendParameter != null) {
                            // This runs before the local check, so UseSpCash is changed even when
                            // nothing is started.
                            curOrder.ExtendParameter.Param.UseSpCash = true;
                        }
                        if (!curOrder.Portfolio.IsLocalPortfolio) {
                            if (curOrder.Parameter != null) {
                                CATSHYPortfolioAdapter.DoStartPortfolio(curOrder.Portfolio.PortfolioId, curOrder.Parameter, (ret, msg) => {
                                    if (!ret) {
                                        // The start callback's message is sent to the UI thread
                                        // with BeginInvoke before the message box is shown.
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                            WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                        }));
                                    }
                                });
                                CloseCommand.Execute(null);
                            } else if (curOrder.ExtendParameter != null && curOrder.ExtendParameter.IsValid) {
                                if (CheckExtendParamInputComplete(curOrder.ExtendParameter)) {
                                    // Starts with the copy count from ExtendParameter; the call is
                                    // made only when the composite-trade checks pass, otherwise
                                    // the view stays open.
                                    CATSHYExtendPortfolioAdapter.DoStartPortfolio(curOrder.Portfolio.PortfolioId, curOrder.ExtendParameter.Param, curOrder.ExtendParameter.NumCopies, false, (ret, msg) => {
                                        if (!ret) {
                                            WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                        }
                                    });
                                    CloseCommand.Execute(null);
                                }
                            }
                        }
                    }, param => {
                        if (param == null) {
                            return false;
                        }
                        var curOrder = param as PortfolioOrderViewModel;
                        if (curOrder == null || curOrder.Portfolio.IsLocalPortfolio) {
                            return false;
                        }
                        if (curOrder.Parameter != null) {
                            return curOrder.Parameter.SelectedAccount != null;
                        } else {
                            return curOrder.ExtendParameter != null && curOrder.ExtendParameter.IsValid;
                        }
                    });
                }
                return _OrderCommand;
            }
        }

        private ICommand _RemoveCommand;
        /// <summary>
        /// Deletes one portfolio after a Yes/No confirmation. The refresh in the completion
        /// callback runs whatever ret1 holds, and the refresh event then removes the row through
        /// the sync.
        /// </summary>
        public ICommand RemoveCommand {
            get {
                if (_RemoveCommand == null) {
                    _RemoveCommand = new RelayCommand(o => {
                        var order = o as PortfolioOrderViewModel;
                        if (order != null && order.Portfolio != null) {
                            if (WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheCombination") + "[{0}]" + ResourcesHelper.GetResource("Res_DoYou",WordsType.Warning),order.Portfolio.PortfolioName), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes) {
                                CATSPortfolioListAdapter.RemovePortfolio(
                                        order.Portfolio,
                                ret1 => {
                                    CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                                });
                            }
                        }
                    });
                }
                return _RemoveCommand;
            }
        }

        /// <summary>
        /// Queue of orders waiting for deletion; filled by RemoveSelectedCommand and emptied one at
        /// a time by DeleteOrders.
        /// </summary>
        private List<PortfolioOrderViewModel> _ToBeDeleteOrders = new List<PortfolioOrderViewModel>();
        /// <summary>
        /// Deletes queued orders one after another. Each completion callback removes its order
        /// under the lock and then calls DeleteOrders again for the next one. Only the callback
        /// that empties the queue refreshes the list. Example: 3 selected orders give 3 chained
        /// RemovePortfolio calls and one refresh, with IsDeleting true until the last one finishes.
        /// </summary>
        private void DeleteOrders() {
            if (_ToBeDeleteOrders.Count > 0) {
                IsDeleting = true;
                var order = _ToBeDeleteOrders[0];
                CATSPortfolioListAdapter.RemovePortfolio(
                        order.Portfolio,
                ret1 => {
                    lock (_Mutext) {
                        _ToBeDeleteOrders.Remove(order);
                        if (_ToBeDeleteOrders.Count == 0) {
                            CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                        }
                    }
                    DeleteOrders();
                });
            } else {
                IsDeleting = false;
            }
        }
        /// <summary>
        /// Guards _ToBeDeleteOrders between the command that fills it and the removal callbacks.
        /// </summary>
        object _Mutext = new object();
        private ICommand _RemoveSelectedCommand;
        /// <summary>
        /// The selected rows are copied into the queue before IsEditingPortfolio is set to false,
        /// because leaving edit mode clears every row's selection.
        /// </summary>
        public ICommand RemoveSelectedCommand {
            get {
                if (_RemoveSelectedCommand == null) {
                    _RemoveSelectedCommand = new RelayCommand(o => {
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmToCancelSelectedCombination"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes) {
                            lock (_Mutext) {
                                _ToBeDeleteOrders.Clear();
                                foreach (var order in OrdersCollection) {
                                    if (order.IsSelected) {
                                        _ToBeDeleteOrders.Add(order);
                                    }
                                }
                            }
                            IsEditingPortfolio = false;
                            DeleteOrders();
                        }
                    });
                }
                return _RemoveSelectedCommand;
            }
        }

        static ICommand _LoadDefaultExtendParamCommand;
        /// <summary>
        /// isForReplace picks which saved defaults load. The strategy type is checked only after
        /// the default index has been set, so the branch follows the newly loaded strategy.
        /// Composite and algo types load their own sub-parameter defaults; any other type gets
        /// none. A null parameter does nothing.
        /// </summary>
        static void LoadDefaultExtendParam(PortfolioExtendParamViewModel extendParam, bool isForReplace) {
            if (extendParam == null) {
                return;
            }
            extendParam.UseSpCash = PortfolioExtendParamSaveViewModel.LoadDefaultUseSpcash(isForReplace);
            extendParam.CheckedHedgeFlag = PortfolioExtendParamSaveViewModel.LoadDefaultCheckedHedgeFlag(isForReplace);
            extendParam.SelectedStrategyIndex = PortfolioExtendParamSaveViewModel.LoadDefaultSelectedStrategyIndex(isForReplace);
            if (extendParam.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade) {
                PortfolioExtendParamSaveViewModel.LoadDefaultCompositeParam(extendParam.CompositeParam, isForReplace);
            } else if (extendParam.SelectedStrategyType == PortfolioExtendParamViewModel._AlgoTrade) {
                PortfolioExtendParamSaveViewModel.LoadDefaultAlgoParam(extendParam.AlgoParam, isForReplace);
            }
        }
        /// <summary>
        /// Static and shared; loads the non-replace defaults into the parameter's Param and ignores
        /// parameters of any other type.
        /// </summary>
        public static ICommand LoadDefaultExtendParamCommand {
            get {
                if (_LoadDefaultExtendParamCommand == null) {
                    _LoadDefaultExtendParamCommand = new RelayCommand((param) => {
                        var curParam = param as PortfolioExtendOrderParameterViewModel;
                        if (curParam == null) {
                            return;
                        }
                        LoadDefaultExtendParam(curParam.Param, false);
                    });
                }
                return _LoadDefaultExtendParamCommand;
            }
        }

        static ICommand _LoadDefaultExtendReplaceParamCommand;
        /// <summary>
        /// Same as LoadDefaultExtendParamCommand except that it loads the replace defaults.
        /// </summary>
        public static ICommand LoadDefaultExtendReplaceParamCommand {
            get {
                if (_LoadDefaultExtendReplaceParamCommand == null) {
                    _LoadDefaultExtendReplaceParamCommand = new RelayCommand((param) => {
                        var curParam = param as PortfolioExtendOrderParameterViewModel;
                        if (curParam == null) {
                            return;
                        }
                        LoadDefaultExtendParam(curParam.Param, true);
                    });
                }
                return _LoadDefaultExtendReplaceParamCommand;
            }
        }

        private string _PortfolioType = string.Empty;
        /// <summary>
        /// Decides whether LoadPortfolios loads anything and which portfolio type it refreshes.
        /// </summary>
        public string PortfolioType {
            get { return _PortfolioType; }
            set {
                if (_PortfolioType != value) {
                    _PortfolioType = value;
                    OnPropertyChanged("PortfolioType");
                }
            }
        }
        /// <summary>
        /// Id of a portfolio to show the first time the sync adds it; cleared once used.
        /// </summary>
        string _InitViewPortfolioID = string.Empty;
        /// <summary>
        /// The list constructor: nothing loads until first load, and the given id is shown once it
        /// appears.
        /// </summary>
        public OrdeBatchColection(string portfolioType, string initViewPortfolioID) {
            PortfolioType = portfolioType;
            _InitViewPortfolioID = initViewPortfolioID;
            ImportTextList = new string[3] { _ImportFile, _ImportAccountPosition, _ImportAccountZeroPosition };
        }
        

        /// <summary>
        /// Accepts up to 2000 components (exactly 2000 passes) and adds each one to the portfolio
        /// in order; more than 2000 shows an error and adds nothing.
        /// </summary>
        private bool ParseFileContentToPortfolio_Multi(string fileName, PortfolioViewModel portfolioVM, ObservableCollection<PortfolioExtendComponetViewModel> mods) {
            if (mods != null && mods.Count > 2000) {
                WPFMessageBox.Show("Res_SelectionListDataDoesNotMeetTheRequirementsMoreThan2000", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                return false;
            }
            foreach (var mod in mods) {
                portfolioVM.AddComponet(mod);
            }
            return true;
        }

        /// <summary>
        /// Reads a CSV with exactly six fields per line: symbol, a second field that is not read,
        /// integer quantity, buy price, sell price and remark. Every line is checked and all errors
        /// are collected. Any error shows the full list and returns null, so a file is imported
        /// whole or not at all. The portfolio id and name are the file name without extension, and
        /// Remark records the import type.
        /// </summary>
        private PortfolioViewModel ParseFileContentToPortfolio(string fileName, PortfolioImportType imtype) {
            try {
                using (CSVReader cReader = new CSVReader(fileName, ',', '\"', false)) {
                    List<string> errMsgs = new List<string>();
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    #region 初始化组合内容
                    var portfolioVM = new PortfolioViewModel() {
                        PortfolioType = PortfolioCommon.HYPortfolio_TYPE,
                        PortfolioId = fileName,
                        PortfolioName = fileName,
                        ExtraParam = string.Empty,
                        Remark = "ImportType_" + ((int)imtype).ToString(),
                    };
                    #endregion
                    // A symbol is recorded before its exchange and number checks, so a repeat of a
                    // rejected symbol is still reported as a duplicate.
                    HashSet<string> existSymbols = new HashSet<string>();
                    cReader.Lines().ToList().ForEach(tokens => {
                        if (tokens.Length != 6) {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheNumberOfDataFieldsDoesNotMeetTheRequirements", WordsType.Error) + "{0}", string.Join(",", tokens)));
                            return;
                        }

                        string symbol = WHelper.PadSymbol(tokens[0]);
                        if (existSymbols.Contains(symbol)) {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_DuplicateCodeFound", WordsType.Error) + "{0}", symbol));
                            return;
                        }
                        existSymbols.Add(symbol);
                        // A symbol without a '.' after the exchange is appended is treated as
                        // having no known exchange and is rejected.
                        var symbolWithExchange = WHelper.AppendExchange(symbol, false, true);
                        if (!symbolWithExchange.Contains(".")) {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_ThereIsNoExchangeInformationOfThisCode", WordsType.Error) + "{0}", symbol));
                            return;
                        }

                        if (!tokens[2].IsInt()) {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingQuantityMustBeAnInteger", WordsType.Error) + "{1}", symbol, tokens[2]));
                            return;
                        }
                        if (!tokens[3].IsDouble()) {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingPriceIsEmptyOrInvalid", WordsType.Error) + "{1}", symbol, tokens[3]));
                            return;
                        }
                        if (!tokens[4].IsDouble()) {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingPriceIsEmptyOrInvalid", WordsType.Error) + "{1}", symbol, tokens[4]));
                            return;
                        }
                        portfolioVM.AddComponet(new PortfolioComponetViewModel {
                            Symbol = symbolWithExchange,
                            Qty = tokens[2],
                            BuyPrice = tokens[3],
                            SellPrice = tokens[4],
                            Remark = tokens[5],
                        });
                    });
                    if (errMsgs.Count > 0) {
                        WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ErrorInImportingDataTheDetailsAreAsFollows", WordsType.Error)+"\r\n{0}", string.Join("\r\n", errMsgs)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                    } else {
                        return portfolioVM;
                    }
                }
            } catch (Exception e) {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToImportFilePleaseTryAgainLater_DaoRuWenJianShiBaiQingShaoHouZhongShi") + "\n({0})", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true);
            }
            return null;
        }

        /// <summary>
        /// Sorts commodity types into three groups for the consistency check: IF, CF and TF map to
        /// "2", SO maps to "3", every other non-empty type maps to "1", and empty maps to empty.
        /// </summary>
        private string GetMyOwnCommodityType(string commodityType) {
            if (string.IsNullOrEmpty(commodityType)) {
                return string.Empty;
            } else {
                if (commodityType == CATSBizBase.COM_TYPE_IF || commodityType == CATSBizBase.COM_TYPE_CF ||
                    commodityType == CATSBizBase.COM_TYPE_TF) {
                    return "2";
                } else if (commodityType == CATSBizBase.COM_TYPE_SO) {
                    return "3";
                } else {
                    return "1";
                }
            }
        }
        /// <summary>
        /// Returns true when all components whose commodity is known fall in the same group.
        /// Symbols with no commodity are skipped, and null or empty input passes. The first known
        /// group sets the expected one, except that an empty group leaves it unset. Example: an SO
        /// component followed by an IF one gives "3" then "2", so the result is false.
        /// </summary>
        private bool CheckPortfolioComponent(IEnumerable<IPortfolioComponet> components) {
            if (components == null) {
                return true;
            }
            string curType = string.Empty;
            foreach (var compo in components) {
                var cmd = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(compo.Symbol);
                if (cmd != null) {
                    if (string.IsNullOrEmpty(curType)) {
                        curType = GetMyOwnCommodityType(cmd.m_strCommodityType);
                    } else {
                        if (curType != GetMyOwnCommodityType(cmd.m_strCommodityType)) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Lets the user pick one CSV file and parses it as an HY portfolio. Mixed commodity groups
        /// need a Yes to go on. The result is marked local and only shown, not saved.
        /// Specific-amount imports are flagged as amount portfolios, which SavePortfolioOrder later
        /// records in Remark.
        /// </summary>
        private void ImportFromCsvFile_HYPortfolio(PortfolioImportType imtype) {
            if (imtype == PortfolioImportType.NA) {
                return;
            }
            var openFileDialog = new System.Windows.Forms.OpenFileDialog() { Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*", FilterIndex = 1, Multiselect = false };
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                var curPortfolio = ParseFileContentToPortfolio(openFileDialog.FileName, imtype);
                if (curPortfolio != null) {
                    if (!CheckPortfolioComponent(curPortfolio.Componets)) {
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) == MessageBoxResult.No) {
                            return;
                        }
                    }
                    curPortfolio.IsLocalPortfolio = true;
                    // 导入组合
                    PortfolioViewCommand.Execute(new PortfolioOrderViewModel(curPortfolio, ""){IsAmountPortfolio = imtype == PortfolioImportType.ImportFromSpecificAmtFile});
                }
            }
        }

        /// <summary>
        /// Builds a local HY portfolio from the chosen account's positions after a modal account
        /// picker. It keeps only positions whose enabled quantity is above 0 and below enabledQty;
        /// for example, with 100, enabled quantities 1 to 99 are kept. The stored quantity is the
        /// current quantity and both prices are "0". An empty portfoioStr records an
        /// account-position import; any other value records a zero-position import and is appended
        /// to the account id.
        /// </summary>
        private void ImportPostion(string portfoioStr, int enabledQty) {
            var accSelVM = new AccountSelectViewModel();
            accSelVM.SelectEvent += account => {
                if (account != null) {
                    var portfolio = new PortfolioViewModel() { PortfolioType = PortfolioCommon.HYPortfolio_TYPE, PortfolioId = account.Account + portfoioStr, PortfolioName = account.Account + portfoioStr, ExtraParam = string.Empty, Remark = "ImportType_" + (string.IsNullOrEmpty(portfoioStr) ? ((int)PortfolioImportType.ImportFromAccountPosition).ToString() : ((int)PortfolioImportType.ImportFromAccountZeroPosition).ToString()) };
                    CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(account.AcctType, account.Account).Where(positionInfo => positionInfo.m_nEnabledQty > 0 && positionInfo.m_nEnabledQty < enabledQty).ToList().ForEach(positionInfo => portfolio.AddComponet(new PortfolioComponetViewModel() { Symbol = positionInfo.m_strSymbol, Qty = positionInfo.m_nCurrentQty.ToString(), BuyPrice = "0", SellPrice = "0", Remark = string.Empty }));
                    portfolio.IsLocalPortfolio = true;
                    PortfolioViewCommand.Execute(new PortfolioOrderViewModel(portfolio, ""){IsAmountPortfolio = false});
                }
            };
            var window = new DefaultWindow() { Title = ResourcesHelper.GetResource("Res_SelectAccount"), ShowInTaskbar = false, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner, Owner = Application.Current.MainWindow, Padding = new Thickness(0, 0, 0, 0), Width = 380, Height = 300, Content = accSelVM };
            accSelVM.RequestClose += (o, e) => { window.Close(); };
            window.ShowDialog();
        }
    }
}
