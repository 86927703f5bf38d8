/*
 * Provides view models for a funds panel. They are a base row with change-notifying balance and
 * margin fields, aggregate rows that total a shared collection of fund rows, and a grouping row
 * that splits that collection by account type. FundGroup and FutureFundGroup enable WPF
 * cross-thread collection synchronization on the UI dispatcher with a lock the caller passes in.
 * Both register for asset updates on the CATS asset adapter singleton and recompute their totals
 * under that same lock on each update. FundGroupGroup builds a grouped collection view over the
 * funds and keeps its Groups list of per-type aggregates in step with the view's groups.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
namespace WCATSWPF.ViewModel.Mine {
    /// <summary>
    /// Base row. Each setter raises PropertyChanged only when the value actually changes, so
    /// assigning the same total again produces no notification.
    /// </summary>
    public class FundBaseViewModel : AssetBaseInfo {
        private bool? _isExpanded = null;
        public bool? IsExpanded {
            get { return _isExpanded; }
            set {
                if (_isExpanded != value) {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        private double _CurrentBalance;
        public double CurrentBalance {
            get { return _CurrentBalance; }
            set {
                // Uses exact double equality, so even a tiny difference in a recomputed sum raises
                // a notification.
                if (_CurrentBalance != value) {
                    _CurrentBalance = value;
                    OnPropertyChanged("CurrentBalance");
                }
            }
        }

        private double _EnabledBalance;
        public double EnabledBalance {
            get { return _EnabledBalance; }
            set {
                if (_EnabledBalance != value) {
                    _EnabledBalance = value;
                    OnPropertyChanged("EnabledBalance");
                }
            }
        }

        private double _EnableBailBalance;
        /// <summary>
        /// 可用保证金余额
        /// </summary>
        public double EnableBailBalance
        {
            get { return _EnableBailBalance; }
            set
            {
                if (_EnableBailBalance != value)
                {
                    _EnableBailBalance = value;
                    OnPropertyChanged("EnableBailBalance");
                }
            }
        }

        private double _UsedBailBalance;
        /// <summary>
        /// 已用保证金余额
        /// </summary>
        public double UsedBailBalance
        {
            get { return _UsedBailBalance; }
            set
            {
                if (_UsedBailBalance != value)
                {
                    _UsedBailBalance = value;
                    OnPropertyChanged("UsedBailBalance");
                }
            }
        }

        private double _ClearAmt;
        public double ClearAmt {
            get { return _ClearAmt; }
            set {
                if (_ClearAmt != value) {
                    _ClearAmt = value;
                    OnPropertyChanged("ClearAmt");
                }
            }
        }

        private double _AdjustAmt;
        public double AdjustAmt {
            get { return _AdjustAmt; }
            set {
                if (_AdjustAmt != value) {
                    _AdjustAmt = value;
                    OnPropertyChanged("AdjustAmt");
                }
            }
        }

        private double _CurrMargin;
        /// <summary>
        /// 当前保证金
        /// </summary>
        public double CurrMargin {
            get { return _CurrMargin; }
            set {
                // Goes through the UpdateProperty helper rather than the hand-written
                // compare-and-notify pattern used by the other properties.
                this.UpdateProperty(ref _CurrMargin, value, "CurrMargin");
            }
        }
    }

    /// <summary>
    /// Aggregate row over a collection of fund rows. It is itself a FundBaseViewModel, so its
    /// totals bind like those of any single fund.
    /// </summary>
    public class FundGroup : FundBaseViewModel, IFundGroup {
        /// <summary>
        /// The lock shared with whoever changes the funds collection. WPF takes it when bindings
        /// read the collection, and Update takes it while summing, so every party must use this
        /// same object.
        /// </summary>
        protected object _CollectionSynchronizationLock;
        private System.Collections.ObjectModel.ReadOnlyObservableCollection<FundBaseViewModel> _Funds { get; set; }
        public System.Collections.Generic.IEnumerable<object> Funds {
            get { return _Funds; }
        }

        /// <summary>
        /// The synchronization registration has to be made from the UI thread. From any other
        /// thread the call is pushed through Application.Current.Dispatcher.Invoke, which blocks
        /// until the registration is done.
        /// </summary>
        private void EnableCollectionSynchronization(System.Collections.IEnumerable collection) {
            if (collection == null) { return; }
            if (!System.Windows.Threading.Dispatcher.CurrentDispatcher.Equals(System.Windows.Application.Current.Dispatcher))
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
                }));
            } else
            {
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
            }
            
        }

        public object GetCollectionSyncLock() {
            return _CollectionSynchronizationLock;
        }
        /// <summary>
        /// Order matters here. The lock must be stored before synchronization is enabled and before
        /// Init runs Update, which locks on it.
        /// </summary>
        public FundGroup(System.Collections.ObjectModel.ReadOnlyObservableCollection<FundBaseViewModel> funds, object synchronizationLock) {
            _Funds = funds;
            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();
        }

        public FundGroup(System.Collections.ObjectModel.ObservableCollection<FundBaseViewModel> funds, object synchronizationLock) 
        {
            // Wraps the writable collection in a read-only view. Later changes to funds still show
            // through this wrapper and raise its change events.
            _Funds = new System.Collections.ObjectModel.ReadOnlyObservableCollection<FundBaseViewModel>(funds);
            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();
        }

        private bool _HasItems;
        public bool HasItems {
            get { return _HasItems; }
            set {
                if (_HasItems != value) {
                    _HasItems = value;
                    OnPropertyChanged("HasItems");
                }
            }
        }

        #region 事件处理
        private EventHandler _UpdateHandler;

        /// <summary>
        /// The handler delegate is created once and reused, so RegisterAssetUpdate always receives
        /// the same instance. Update also runs immediately, even when there are no funds to
        /// register for, so the totals are set before the first asset event.
        /// </summary>
        private void Init() {
            if (_Funds != null) {
                if (_UpdateHandler == null) {
                    _UpdateHandler = new EventHandler(UpdateHandler);
                }
                CATSAdapter.CATSAssetAdapter.Singleton.RegisterAssetUpdate(_UpdateHandler);
            }
            Update();
        }

        private void UpdateHandler(object sender, EventArgs arg) {
            Update();
        }
        #endregion
        private void Update() {
            // Totals restart from zero, and each += below raises a notification as it grows. For
            // example, funds with CurrentBalance 100 and 50 make the property go 0, 100, 150.
            CurrentBalance = EnabledBalance = 0.0D;
            lock (_CollectionSynchronizationLock) {
                foreach (FundBaseViewModel f in _Funds) {
                    this.CurrentBalance += f.CurrentBalance;
                    this.EnabledBalance += f.EnabledBalance;
                }
                // Computed inside the same lock, so it matches the collection the totals were just
                // summed over.
                HasItems = (_Funds != null && _Funds.Count > 0);
            }
        }

    }

    /// <summary>
    /// Top-level aggregate that also splits the same funds into per-account-type aggregates exposed
    /// through Groups. SelectedGroups starts empty and nothing here fills it.
    /// </summary>
    public class FundGroupGroup : FundGroup, IFundGroupGroup {
        private System.Collections.ObjectModel.ObservableCollection<IFundGroup> _Groups = new System.Collections.ObjectModel.ObservableCollection<IFundGroup>();
        public System.Collections.Generic.IEnumerable<IFundGroup> Groups { get { return _Groups; } }
        private System.Collections.ObjectModel.ObservableCollection<IFundGroup> _SelectedGroups = new System.Collections.ObjectModel.ObservableCollection<IFundGroup>();
        public System.Collections.ObjectModel.ObservableCollection<IFundGroup> SelectedGroups { get { return _SelectedGroups; } }
        public System.ComponentModel.ICollectionView View { get; set; }
        public FundGroupGroup(System.Collections.ObjectModel.ReadOnlyObservableCollection<FundBaseViewModel> funds, object synchronizationLock) 
        : base(funds, synchronizationLock) {
            ConfigViewSource();
        }

        public FundGroupGroup(System.Collections.ObjectModel.ObservableCollection<FundBaseViewModel> funds, object synchronizationLock)
        : base(funds, synchronizationLock) {
            ConfigViewSource();
        }

        /// <summary>
        /// Runs after the base constructor, so Funds and the sync lock are already set. It does
        /// nothing when Funds is null.
        /// </summary>
        private void ConfigViewSource() {
            if (Funds != null) {
                lock (GetCollectionSyncLock()) {
                    // The base's ReadOnlyObservableCollection is passed as an IList and grouped by
                    // AccountType through AccountTypeToGroupConverter. CreateFundGroup later
                    // matches the converter's group names against its constants.
                    this.View = new ListCollectionViewEx(Funds as System.Collections.IList);
                    this.View.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("AccountType", new AccountTypeToGroupConverter()));
                    ((System.Collections.Specialized.INotifyCollectionChanged)this.View.Groups).CollectionChanged += (sender, arg) => {
                        // Groups that the view adds later each get a new aggregate, and groups it
                        // removes drop their matching aggregate. A null from CreateFundGroup is
                        // skipped in both places.
                        if (arg.NewItems != null && arg.NewItems.Count > 0) {
                            foreach (System.Windows.Data.CollectionViewGroup viewGroup in arg.NewItems) {
                                IFundGroup fundGroup = CreateFundGroup(viewGroup);
                                if (fundGroup != null) {
                                    _Groups.Add(fundGroup);
                                }
                            }
                        }
                        if (arg.OldItems != null && arg.OldItems.Count > 0) {
                            foreach (System.Windows.Data.CollectionViewGroup viewGroup in arg.OldItems) {
                                // Matched by reference. FutureFundGroup keeps the very Items
                                // collection it receives and returns it from Funds, so the removed
                                // group's Items identifies its wrapper.
                                _Groups.RemoveAll(x => x.Funds == viewGroup.Items);
                            }
                        }
                    };
                    // The handler is attached before this loop wraps the groups that already
                    // exist, so groups present at creation come from here and later ones come from
                    // the handler. The seeding runs inside the sync lock taken above.
                    if (this.View.Groups.Count > 0) {
                        foreach (System.Windows.Data.CollectionViewGroup viewGroup in this.View.Groups) {
                            IFundGroup fundGroup = CreateFundGroup(viewGroup);
                            if (fundGroup != null) {
                                _Groups.Add(fundGroup);
                            }
                        }
                    }                    
                }
            }
        }

        /// <summary>
        /// Maps a view group to an aggregate by its name. A name matching none of the four
        /// converter constants returns null, so that group gets no entry in Groups. Every aggregate
        /// shares this instance's lock and takes the group name as its DisplayName. Being virtual,
        /// a subclass can return other aggregates.
        /// </summary>
        protected virtual IFundGroup CreateFundGroup(System.Windows.Data.CollectionViewGroup viewGroup) {
            IFundGroup fundGroup = null;
            if ((string)viewGroup.Name == AccountTypeToGroupConverter._AccountType_Stock) {
                fundGroup = new StockFundGroup(viewGroup.Items, _CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
            } else if ((string)viewGroup.Name == AccountTypeToGroupConverter._AccountType_Credit) {
                fundGroup = new CreditFundGroup(viewGroup.Items, _CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
            } else if ((string)viewGroup.Name == AccountTypeToGroupConverter._AccountType_Future) {
                fundGroup = new FutureFundGroup(viewGroup.Items, _CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
            } else if ((string)viewGroup.Name == AccountTypeToGroupConverter._AccountType_Option) {
                fundGroup = new OptionFundGroup(viewGroup.Items, _CollectionSynchronizationLock) { DisplayName = (string)viewGroup.Name };
            }
            return fundGroup;
        }
    }


    /// <summary>
    /// Aggregate for futures accounts built from one view group. It derives from the single-account
    /// futures row, so the summary shows the same fields as its children and can sit in one list
    /// with them.
    /// </summary>
    class FutureFundGroup : 
        AccountFutureFundViewModel,
        IFundGroup {
        #region 初始化列表展现
        /// <summary>
        /// Yields the group row first and then, when expanded, each child while holding the sync
        /// lock. The lock stays held across those yields until enumeration ends or the iterator is
        /// disposed. Expanded with three children this gives four rows; collapsed it gives one.
        /// </summary>
        private System.Collections.Generic.IEnumerable<AccountFutureFundViewModel> IterateTree(FutureFundGroup group) {
            yield return group;
            // Init sets IsExpanded to false during construction, so .Value has a value here unless
            // null is assigned later.
            if (group.IsExpanded.Value) {
                lock (group.GetCollectionSyncLock()) {
                    foreach (AccountFutureFundViewModel item in group.Funds) {
                        yield return item;
                    }
                }
            }
        }
        public System.Collections.Generic.IEnumerable<object> DisplayFunds {
            get {
                // Returns a new lazy iterator on each read, so the rows reflect IsExpanded and the
                // children at the moment a binding enumerates them.
                return IterateTree(this);
            }
        }
        #endregion

        public System.Collections.Generic.IEnumerable<object> Funds {
            get { return _Funds; }
        }

        /// <summary>
        /// Holds the exact collection passed in, which is what the by-reference removal in
        /// FundGroupGroup relies on.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<object> _Funds { get; private set; }

        private void EnableCollectionSynchronization(System.Collections.IEnumerable collection) {
            if (collection == null) { return; }
            if (!System.Windows.Threading.Dispatcher.CurrentDispatcher.Equals(System.Windows.Application.Current.Dispatcher)) {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                    System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
                }));
            } else {
                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
            }
        }

        public object GetCollectionSyncLock() {
            return _CollectionSynchronizationLock;
        }
        public FutureFundGroup(System.Collections.ObjectModel.ReadOnlyObservableCollection<object> funds, object synchronizationLock) {
            _Funds = funds;
            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();
        }

        public FutureFundGroup(System.Collections.ObjectModel.ObservableCollection<object> funds, object synchronizationLock) {
            _Funds = new System.Collections.ObjectModel.ReadOnlyObservableCollection<object>(funds);
            _CollectionSynchronizationLock = synchronizationLock;
            EnableCollectionSynchronization(_Funds);
            Init();
        }

        #region 事件处理
        private EventHandler _UpdateHandler;
        private object _CollectionSynchronizationLock;

        private void Init() {
            // Subscribed before IsExpanded is assigned below, so that assignment can already
            // re-raise DisplayFunds.
            PropertyChanged += FutureFundGroup_PropertyChanged;
            if (_Funds != null) {
                if (_UpdateHandler == null) {
                    _UpdateHandler = new EventHandler(UpdateHandler);
                }
                CATSAdapter.CATSAssetAdapter.Singleton.RegisterAssetUpdate(_UpdateHandler);
            }
            Update();
            // Starts collapsed, so DisplayFunds at first yields only the summary row.
            IsExpanded = false;
        }
        /// <summary>
        /// DisplayFunds has no setter, so binding targets learn about expanding and collapsing only
        /// through this re-raised notification.
        /// </summary>
        private void FutureFundGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "IsExpanded") {
                OnPropertyChanged("DisplayFunds");
            }
        }

        private void UpdateHandler(object sender, EventArgs arg) {
            Update();
        }
        private void Update() {
            // The totals below are built with += on the properties themselves, so they add onto
            // whatever values Reset leaves.
            Reset();
            double closeProfit = 0, positionProfit = 0;
            lock (_CollectionSynchronizationLock) {
                foreach (AccountFutureFundViewModel f in _Funds) {
                    this.CurrentBalance += f.CurrentBalance;
                    this.EnabledBalance += f.EnabledBalance;
                    this.DynamicEquity += f.DynamicEquity;
                    // Profits are summed into locals through .Value. Each is then wrapped once in
                    // a UIPrice with n2 two-decimal formatting instead of being updated per child.
                    closeProfit += f.CloseProfit.Value;
                    positionProfit += f.PositionProfit.Value;
                    this.CurrMargin += f.CurrMargin;
                    this.FrozenMargin += f.FrozenMargin;
                    this.MarketValue += f.MarketValue;
                }
            }
            CloseProfit = new Common.UIPrice(closeProfit, 0d, "n2");
            PositionProfit = new Common.UIPrice(positionProfit, 0d, "n2");
            // The label is the localized summary text followed by the child count in parentheses.
            // For example, three accounts give the summary text plus "(3)". The count is read
            // after the lock is released.
            Account = ResourcesHelper.GetResource("Res_AccountSummary", null) + "(" + _Funds.Count.ToString() + ")";
        }
        #endregion
    }

    /// <summary>
    /// Futures positions grouping that adds nothing to PositionGroupGroup. Both constructors pass
    /// the collection and the lock through unchanged.
    /// </summary>
    public class FuturePositionGroupGroup : PositionGroupGroup {
        public FuturePositionGroupGroup(System.Collections.ObjectModel.ReadOnlyObservableCollection<object> items, object synchronizationLock)
        : base(items, synchronizationLock) {
        }

        public FuturePositionGroupGroup(System.Collections.ObjectModel.ObservableCollection<object> items, object synchronizationLock)
        : base(items, synchronizationLock) {
        }
    }
}
