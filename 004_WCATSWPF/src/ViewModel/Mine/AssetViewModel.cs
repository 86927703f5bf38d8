/*
 * Drives one market's asset page, with Currency "0" for mainland and "2" for Hong Kong. LoadData
 * queues an idle-priority dispatcher callback. That callback pulls the summary, position groups,
 * fund groups and per-account-type asset collections from the CATSAssetAdapter singleton, then
 * hooks the default collection views of those collections and of AssetTabs. After that, any change
 * of current tab or current account runs UpdatePositionsInfo, which swaps in a cached or empty
 * position view. Pie-chart clicks turn exploded slices into selected groups and SelectedGroup, and
 * the comprehensive-view command clears that selection in both charts. Pie visibility is saved to
 * configuration, and IsDisplayAcctDetails follows a global setting refreshed through a registered
 * event.
 */
using CATSBizManager_CSharp;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Visifire.Charts;

using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel.Mine
{
    public class AssetViewModel : BaseViewModel, IAssetViewModel
    {
        #region 

        /// <summary>
        /// Starts true, and the constructor then overwrites it from configuration.
        /// </summary>
        bool _Layout_IsPieVisible = true;
        public bool Layout_IsPieVisible
        {
            get => _Layout_IsPieVisible;
            // Acts only when the value changes, so setting the same value neither notifies nor
            // rewrites the configuration.
            set
            {
                if (_Layout_IsPieVisible != value)
                {
                    _Layout_IsPieVisible = value;
                    OnPropertyChanged("Layout_IsPieVisible");

                    // Stores "1" or "0" under the pie-visibility key, which is the value the
                    // constructor reads back and maps to this flag.
                    WHelper.ModifyConfiguration(SettingConst.GUI_Asset_PieVisible,
                                                Layout_IsPieVisible ? "1" : "0", "");
                }
            }
        }

        /// <summary>
        /// The fund and position series last passed to the click commands; they stay null until the
        /// first click, so the collapse helpers do nothing before then.
        /// </summary>
        DataSeries _FundDataSeries = null;
        private DataSeries _PositionDataSeries;

        /// <summary>
        /// Un-explodes every slice of the last clicked fund pie, so the chart no longer shows a
        /// selection that SelectedGroup no longer reflects.
        /// </summary>
        void CollapseAllFundDataPoint()
        {
            if (_FundDataSeries != null)
            {
                foreach (var point in _FundDataSeries.DataPoints)
                {
                    point.Exploded = false;
                }
            }
        }

        /// <summary>
        /// Same as CollapseAllFundDataPoint, for the last clicked position pie.
        /// </summary>
        private void CollapseAllPositionDataPoint()
        {
            if (_PositionDataSeries != null)
            {
                foreach (IDataPoint point in _PositionDataSeries.DataPoints)
                {
                    point.Exploded = false;
                }
            }
        }

        /// <summary>
        /// Returns to the overall view. When a group is selected, it empties both selected-group
        /// lists, nulls SelectedGroup and collapses every slice in both pies, so neither chart
        /// keeps a highlighted slice; with nothing selected it does nothing.
        /// </summary>
        public ICommand ShowComprehensiveViewCommand => _ShowComprehensiveViewCommand ?? (_ShowComprehensiveViewCommand = new RelayCommand(
                                                                param =>
                                                                {
                                                                    if (SelectedGroup != null)
                                                                    {
                                                                        FundGroup.SelectedGroups.Clear();
                                                                        PositionGroup.SelectedGroups.Clear();
                                                                        SelectedGroup = null;
                                                                        CollapseAllPositionDataPoint();
                                                                        CollapseAllFundDataPoint();
                                                                    }
                                                                }));

        private ICommand _ShowComprehensiveViewCommand;

        #endregion

        #region 

        /// <summary>
        /// Executed with the position pie's DataSeries. It rebuilds PositionGroup.SelectedGroups
        /// from the currently exploded slices and points SelectedGroup at the first match; a
        /// parameter that isn't a DataSeries only clears the remembered series.
        /// </summary>
        public ICommand PositionGroupClickCommand => _PositionGroupClickCommand ?? (_PositionGroupClickCommand = new RelayCommand(
                                                                    new Action<object>(
                                                                        (o) =>
                                                                        {
                                                                            DataSeries series = o as DataSeries;
                                                                            _PositionDataSeries = series;
                                                                            if (series != null)
                                                                            {
                                                                                // Empties the previous selection first, so the list
                                                                                // ends up holding exactly the groups whose slices
                                                                                // are exploded now.
                                                                                this.PositionGroup.SelectedGroups.RemoveAll(x => true);
                                                                                foreach (var point in series.DataPoints)
                                                                                {
                                                                                    if (point.Exploded.Value)
                                                                                    {
                                                                                        // Searches Groups while holding the collection's
                                                                                        // sync lock, so the lookup cannot interleave with
                                                                                        // changes to Groups made under that same lock.
                                                                                        lock (this.PositionGroup.GetCollectionSyncLock())
                                                                                        {
                                                                                            // Position slices are labelled with the group's
                                                                                            // DisplayName, so a label with no matching group is
                                                                                            // silently skipped.
                                                                                            var group = this.PositionGroup.Groups.FirstOrDefault(x => x.DisplayName == point.AxisXLabel);
                                                                                            if (group != null)
                                                                                            {
                                                                                                group.IsSelected = true;
                                                                                                this.PositionGroup.SelectedGroups.Add(group);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }

                                                                                // With several exploded slices the first one in
                                                                                // data-point order wins. Collapsing the fund pie
                                                                                // keeps only one chart showing a selection; if no
                                                                                // slice is exploded, SelectedGroup becomes null.
                                                                                if (this.PositionGroup.SelectedGroups.Count > 0)
                                                                                {
                                                                                    CollapseAllFundDataPoint();
                                                                                    SelectedGroup = this.PositionGroup.SelectedGroups[0];
                                                                                }
                                                                                else
                                                                                {
                                                                                    SelectedGroup = null;
                                                                                }
                                                                            }
                                                                        })));

        /// <summary>
        /// Mirror of PositionGroupClickCommand for the fund pie, except that matched groups are
        /// only added to SelectedGroups here.
        /// </summary>
        public ICommand FundGroupClickCommand => _FundGroupClickCommand ?? (_FundGroupClickCommand = new RelayCommand(
                                                                    new Action<object>(
                                                                        (o) =>
                                                                        {
                                                                            DataSeries series = o as DataSeries;
                                                                            _FundDataSeries = series;
                                                                            if (series != null)
                                                                            {
                                                                                this.FundGroup.SelectedGroups.RemoveAll(x => true);
                                                                                foreach (var point in series.DataPoints)
                                                                                {
                                                                                    if (point.Exploded.Value)
                                                                                    {
                                                                                        lock (this.FundGroup.GetCollectionSyncLock())
                                                                                        {
                                                                                            // Fund slices carry the group name derived from the
                                                                                            // account type, so each group's DisplayName goes
                                                                                            // through AccountTypeToGroupConverter.GetGroupName
                                                                                            // before comparing it with the slice label.
                                                                                            var group = this.FundGroup.Groups.FirstOrDefault(x => AccountTypeToGroupConverter.GetGroupName(((BaseViewModel)x).DisplayName) == point.AxisXLabel);
                                                                                            if (group != null)
                                                                                            {
                                                                                                this.FundGroup.SelectedGroups.Add(group);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }

                                                                                if (this.FundGroup.SelectedGroups.Count > 0)
                                                                                {
                                                                                    // Selecting a fund group collapses the position pie,
                                                                                    // which keeps the two charts mutually exclusive.
                                                                                    CollapseAllPositionDataPoint();
                                                                                    SelectedGroup = this.FundGroup.SelectedGroups[0];
                                                                                }
                                                                                else
                                                                                {
                                                                                    SelectedGroup = null;
                                                                                }
                                                                            }
                                                                        })));

        private ICommand _PositionGroupClickCommand;
        private ICommand _FundGroupClickCommand;


        #endregion

        #region 

        /// <summary>
        /// "0" or "2"; this picks which adapter subscriptions LoadData makes, sets IsHKAsset, and
        /// is copied onto the current stock account before its position view is fetched.
        /// </summary>
        public String Currency { get; set; }

        /// <summary>
        /// For Hong Kong only StockAssets gets assigned, so the credit, future and option
        /// collections stay null; UpdatePositionsInfo and LoadData check for that.
        /// </summary>
        private AccountStockAssetCollection StockAssets { get; set; }
        private AccountCreditAssetCollection CreditAssets { get; set; }
        private AccountFutureAssetCollection FutureAssets { get; set; }
        private AccountOptionAssetCollection OptionAssets { get; set; }

        public AssetSummary Summary
        {
            get => _Summary;
            private set
            {
                if (_Summary != value)
                {
                    _Summary = value;
                    OnPropertyChanged("Summary");
                }
            }
        }
        /// <summary>
        /// The single summary object; Summarys wraps it in a one-item list for list-style bindings.
        /// </summary>
        private AssetSummary _Summary;

        public IList<AssetSummary> Summarys
        {
            get => _Summarys;
            private set
            {
                if (_Summarys != value)
                {
                    _Summarys = value;
                    OnPropertyChanged("Summarys");
                }
            }
        }
        private IList<AssetSummary> _Summarys;

        /// <summary>
        /// Holds either a position group or a fund group taken from the last pie click, or null
        /// when the overall view is shown.
        /// </summary>
        public object SelectedGroup
        {
            get => _SelectedGroup;
            set
            {
                if (_SelectedGroup != value)
                {
                    _SelectedGroup = value;
                    OnPropertyChanged("SelectedGroup");
                }
            }
        }
        private object _SelectedGroup;

        public PositionGroupGroup PositionGroup
        {
            get => _PositionGroup;
            set
            {
                if (_PositionGroup != value)
                {
                    _PositionGroup = value;
                    OnPropertyChanged("PositionGroup");
                }
            }
        }
        private PositionGroupGroup _PositionGroup;

        public FundGroupGroup FundGroup
        {
            get => _FundGroup;
            set
            {
                if (_FundGroup != value)
                {
                    _FundGroup = value;
                    OnPropertyChanged("FundGroup");
                }
            }
        }
        private FundGroupGroup _FundGroup;

        public YieldCollection Yields
        {
            get => _Yields;
            private set
            {
                if (_Yields != value)
                {
                    _Yields = value;
                    OnPropertyChanged("Yields");
                }
            }
        }

        private YieldCollection _Yields;

        /// <summary>
        /// Tab sources, in the order stock, credit, future, option (stock only for Hong Kong). The
        /// current item of their default view tells UpdatePositionsInfo which kind of account is
        /// active.
        /// </summary>
        public IEnumerable<object> AssetTabs
        {
            get => _AssetTabs;
            private set
            {
                if (_AssetTabs != value)
                {
                    _AssetTabs = value;
                    OnPropertyChanged("AssetTabs");
                }
            }
        }

        private IEnumerable<object> _AssetTabs;

        /// <summary>
        /// The positions grid source. UpdatePositionsInfo replaces it whenever the active tab or
        /// account changes.
        /// </summary>
        public SyncNeedListCollecitonView SelectedAccountPositionView
        {
            get => _SelectedAccountPositionView;
            set
            {
                if (_SelectedAccountPositionView != value)
                {
                    _SelectedAccountPositionView = value;
                    OnPropertyChanged("SelectedAccountPositionView");
                }
            }
        }
        private SyncNeedListCollecitonView _SelectedAccountPositionView;

        /// <summary>
        /// Keeps one position view per account. Entries are created on first request and nothing
        /// here removes them, so returning to an account reuses its existing view.
        /// </summary>
        Dictionary<AssetInfo, SyncNeedListCollecitonView> PositionViewCache = new Dictionary<AssetInfo, SyncNeedListCollecitonView>();

        bool _ShowYields;
        /// <summary>
        /// Set to false in the constructor, and nothing else in this class changes it.
        /// </summary>
        public bool ShowYields
        {
            get => _ShowYields;
            private set
            {
                if (_ShowYields != value)
                {
                    _ShowYields = value;
                    OnPropertyChanged("ShowYields");
                }
            }
        }


        /// <summary>
        /// Lazily creates and caches the view. For example, the first call for account A runs
        /// A.CreatePositionView() and stores the result; later calls for A return that same
        /// instance.
        /// </summary>
        private SyncNeedListCollecitonView GetPositionView(AssetInfo asset)
        {
            if (!PositionViewCache.ContainsKey(asset))
            {
                PositionViewCache[asset] = asset.CreatePositionView();
            }
            return PositionViewCache[asset];
        }


        /// <summary>
        /// -1 means no credit tab index has been recorded yet, and Restore skips in that case.
        /// </summary>
        int PrevCreditPositionViewSelectedTabItemIndex { get; set; } = -1;
        /// <summary>
        /// Captures the inner tab index of the credit view that is about to be replaced. If the
        /// current view is not a credit view, the earlier recorded value is kept.
        /// </summary>
        private void RecordPrevCreditPositionViewSelectedTabItemIndex()
        {
            if (SelectedAccountPositionView != null)
            {
                if (SelectedAccountPositionView is AccountCreditPositionView)
                {
                    PrevCreditPositionViewSelectedTabItemIndex = ((AccountCreditPositionView)SelectedAccountPositionView).SelectedTabItemIndex;
                }
            }
        }
        /// <summary>
        /// Applies the recorded index to the new view only when that view is a credit view, so
        /// switching between credit accounts keeps the same inner tab open.
        /// </summary>
        private void RestorePrevCreditPositionViewSelectedTabItemIndex()
        {
            if (PrevCreditPositionViewSelectedTabItemIndex >= 0)
            {
                #region 

                if (SelectedAccountPositionView != null)
                {
                    if (SelectedAccountPositionView is AccountCreditPositionView)
                    {
                        ((AccountCreditPositionView)SelectedAccountPositionView).SelectedTabItemIndex = PrevCreditPositionViewSelectedTabItemIndex;
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Works out which tab is current and rebuilds SelectedAccountPositionView from the current
        /// account in that tab's collection view. It uses the cached view when an account is
        /// current, otherwise a fresh empty view built from an empty ArrayList and a new lock
        /// object, so the grid is cleared instead of still showing the previous account's
        /// positions.
        /// </summary>
        private void UpdatePositionsInfo()
        {
            var assetView = CollectionViewSource.GetDefaultView(this.AssetTabs);

            #region 
            // Compares by reference with the stored collection. The null check stops a null
            // CurrentItem from matching a collection that was never loaded, for example the null
            // CreditAssets of a Hong Kong page.
            if ((assetView.CurrentItem as AccountStockAssetCollection) == this.StockAssets && this.StockAssets != null)
            {
                if (this.StockAssets.Count > 0 && (CollectionViewSource.GetDefaultView(this.StockAssets).CurrentItem != null))
                {
                    var currentItem = (AccountStockAssetViewModel)CollectionViewSource.GetDefaultView(this.StockAssets).CurrentItem;
                    if (currentItem != null)
                    {
                        // The currency is stamped on the stock account before its view is fetched
                        // or created, so the cached view sees the page's currency.
                        currentItem.AssetCurrency = Currency;
                        SelectedAccountPositionView = this.GetPositionView(currentItem);
                    }
                }
                else
                {
                    SelectedAccountPositionView = AccountStockPositionView.CreatePositionView(new ArrayList(0), new object());
                }
            }
            #endregion

            #region 
            else if ((assetView.CurrentItem as AccountCreditAssetCollection) == this.CreditAssets && this.CreditAssets != null)
            {
                #region 

                // Record and restore bracket the replacement: the old credit view's tab index is
                // read before SelectedAccountPositionView changes, then written into the new view.
                RecordPrevCreditPositionViewSelectedTabItemIndex();

                #endregion

                #region 
                if (this.CreditAssets.Count > 0 && (CollectionViewSource.GetDefaultView(this.CreditAssets).CurrentItem != null))
                {
                    SelectedAccountPositionView = this.GetPositionView((AccountCreditAssetViewModel)CollectionViewSource.GetDefaultView(this.CreditAssets).CurrentItem);
                }
                else
                {
                    SelectedAccountPositionView = AccountCreditPositionView.CreatePositionView(new ArrayList(0), new object(), "", "");
                }

                #endregion

                RestorePrevCreditPositionViewSelectedTabItemIndex();
            }

            #endregion

            #region 
            else if ((assetView.CurrentItem as AccountFutureAssetCollection) == this.FutureAssets && this.FutureAssets != null)
            {
                if (this.FutureAssets.Count > 0 && (CollectionViewSource.GetDefaultView(this.FutureAssets).CurrentItem != null))
                {
                    SelectedAccountPositionView = this.GetPositionView((AccountFutureAssetViewModel)CollectionViewSource.GetDefaultView(this.FutureAssets).CurrentItem);
                }
                else
                {
                    SelectedAccountPositionView = AccountFuturePositionView.CreatePositionView(new ArrayList(0), new object());
                }
            }
            #endregion

            #region 
            else if ((assetView.CurrentItem as AccountOptionAssetCollection) == this.OptionAssets && this.OptionAssets != null)
            {
                if (this.OptionAssets.Count > 0 && CollectionViewSource.GetDefaultView(this.OptionAssets).CurrentItem != null)
                {
                    SelectedAccountPositionView = this.GetPositionView((AccountOptionAssetViewModel)CollectionViewSource.GetDefaultView(this.OptionAssets).CurrentItem);
                }
                else
                {
                    SelectedAccountPositionView = AccountOptionPositionView.CreatePositionView(new ArrayList(0), new object());
                }
            }
            #endregion
        }

        /// <summary>
        /// Subscribed to CurrentChanged of every asset collection view and of the tab view, so
        /// picking another account or another tab rebuilds the positions.
        /// </summary>
        private void PositionChangeHandler(object sender, EventArgs args)
        {
            UpdatePositionsInfo();
        }

        #endregion

        #region 

        /// <summary>
        /// Maps the currency code to a resource key: "0" gives "Res_ChinaMarket", "2" gives
        /// "Res_HongKongMarket", and any other value gives an empty string.
        /// </summary>
        private string GetDisplayName(string currency)
        {
            String result = "";
            if (currency == "0")
            {
                result = "Res_ChinaMarket";
            }
            else if (currency == "2")
            {
                result = "Res_HongKongMarket";
            }
            else if (currency == "1")
            {
                result = "";
            };
            return result;
        }

        /// <summary>
        /// Runs the adapter subscriptions once. PositionGroup stays null until the queued callback
        /// has assigned it, so calls made after a finished load do nothing.
        /// </summary>
        public void LoadData()
        {
            if (this.PositionGroup == null)
            {
                // The work is queued at SystemIdle on the calling thread's dispatcher, so it runs
                // only after pending UI work there has been processed.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
                {

                    #region 

                    // A currency other than "0" or "2" assigns none of these, which leaves every
                    // collection null and Summary null.
                    if (Currency == "0")                                                    
                    {
                        this.Summary = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandAssetSummary();
                        this.PositionGroup = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandPositions();
                        this.FundGroup = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandFunds();
                        this.Yields = new YieldCollection();
                        this.StockAssets = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandStockAssets();

                        this.CreditAssets = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandCreditAssets();
                        this.FutureAssets = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandFutureAssets();
                        this.OptionAssets = CATSAdapter.CATSAssetAdapter.Singleton.SubMainlandOptionAssets();

                        // This order is the tab order. Credit, future and option entries may be
                        // null if the adapter returns null for them.
                        this.AssetTabs = new ObservableCollection<object>() { StockAssets, CreditAssets, FutureAssets, OptionAssets };
                    }
                    else if (Currency == "2")
                    {
                        this.Summary = CATSAdapter.CATSAssetAdapter.Singleton.SubHKAssetSummary();
                        this.PositionGroup = CATSAdapter.CATSAssetAdapter.Singleton.SubHKPositions();
                        this.FundGroup = CATSAdapter.CATSAssetAdapter.Singleton.SubHKFunds();
                        this.Yields = new YieldCollection();
                        this.StockAssets = CATSAdapter.CATSAssetAdapter.Singleton.SubHKStockAssets();

                        this.AssetTabs = new ObservableCollection<object>() { StockAssets };
                    }
                    #endregion

                    // A one-element list. Moving its current position to -1 afterwards leaves no
                    // summary row selected at first.
                    Summarys = new List<AssetSummary>()
                    {
                        Summary
                    };
                    CollectionViewSource.GetDefaultView(this.Summarys).MoveCurrentToPosition(-1);

                    // CurrentChanged refreshes the positions for the new account, and
                    // CollectionChanged restores a current item once rows arrive in a collection
                    // whose current item was lost.
                    if (this.StockAssets != null)
                    {
                        CollectionViewSource.GetDefaultView(this.StockAssets).CurrentChanged += PositionChangeHandler;
                        CollectionViewSource.GetDefaultView(this.StockAssets).CollectionChanged += AssetViewModel_CollectionChanged;
                    }

                    if (this.CreditAssets != null)
                    {
                        CollectionViewSource.GetDefaultView(this.CreditAssets).CurrentChanged += PositionChangeHandler;
                        CollectionViewSource.GetDefaultView(this.CreditAssets).CollectionChanged += AssetViewModel_CollectionChanged;
                    }

                    if (this.FutureAssets != null)
                    {
                        CollectionViewSource.GetDefaultView(this.FutureAssets).CurrentChanged += PositionChangeHandler;
                        CollectionViewSource.GetDefaultView(this.FutureAssets).CollectionChanged += AssetViewModel_CollectionChanged;
                    }

                    if (this.OptionAssets != null)
                    {
                        CollectionViewSource.GetDefaultView(this.OptionAssets).CurrentChanged += PositionChangeHandler;
                        CollectionViewSource.GetDefaultView(this.OptionAssets).CollectionChanged += AssetViewModel_CollectionChanged;
                    }
                    // Switching tabs also rebuilds the positions, through the same handler.
                    if (this.AssetTabs != null)
                    {
                        CollectionViewSource.GetDefaultView(this.AssetTabs).CurrentChanged += PositionChangeHandler;
                    }
                }));
            }
        }

        /// <summary>
        /// When the collection changes while nothing is current, such as rows arriving in an empty
        /// list, the handler selects the first row. Changing the current item raises
        /// CurrentChanged, which then loads that account's positions.
        /// </summary>
        private void AssetViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ICollectionView iView = sender as ICollectionView;
            if (iView != null && iView.CurrentItem == null)
            {
                iView.MoveCurrentToFirst();
            }
        }

        #endregion

        public override int LayoutRegionCount => 1;

        private EventHandler _SettingChangedHandler = null;

        /// <summary>
        /// Only cheap setup happens here: identity, layout flag and settings. Asset data arrives
        /// later through LoadData.
        /// </summary>
        public AssetViewModel(string currency)
        {
            this.Currency = currency;
            IsHKAsset = this.Currency == "2";
            DisplayName = this.GetDisplayName(currency);
            ShowYields = false;

            var visible = WHelper.GetConfigByKey(SettingConst.GUI_Asset_PieVisible);
            // An empty or missing setting means visible, "0" means hidden, and any other value
            // means visible.
            this.Layout_IsPieVisible = string.IsNullOrEmpty(visible) ? true : visible == "0" ? false : true;

            #region settings
            var settings = GlobalHelper.GetInstance().GlobalSystemParam;
            // True only when the key is present and equal to "1"; a missing key or any other value
            // gives false.
            IsDisplayAcctDetails = settings.ContainsKey(SettingConst.Display_Acct_Details) ? settings[SettingConst.Display_Acct_Details] == "1" ? true : false : false;

            // The delegate is kept in a field, and GlobalEventCenter calls it whenever settings
            // change.
            this._SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(this._SettingChangedHandler);
            #endregion
        }

        /// <summary>
        /// Re-applies the constructor's rule each time global settings change, so the
        /// account-detail display follows the setting without reloading the page.
        /// </summary>
        void SettingChangedHandler(object sender, EventArgs args)
        {
            var settings = GlobalHelper.GetInstance().GlobalSystemParam;
            IsDisplayAcctDetails = settings.ContainsKey(SettingConst.Display_Acct_Details) ? settings[SettingConst.Display_Acct_Details] == "1" ? true : false : false;
        }

        bool _IsDisplayAcctDetails;
        public bool IsDisplayAcctDetails { get => _IsDisplayAcctDetails; set => UpdateProperty(ref _IsDisplayAcctDetails, value); }

        /// <summary>
        /// Set once in the constructor from Currency "2".
        /// </summary>
        public bool IsHKAsset { get; set; }
    }
}
