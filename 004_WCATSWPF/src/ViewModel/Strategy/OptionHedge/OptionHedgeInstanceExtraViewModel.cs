/*
 * Backs a strategy instance's detail panel, which has a cash-delta tab and a suborder tab, and
 * defines a tree node type that links option-hedge instances as parent and children. The panel
 * builds its suborder collection lazily. Selecting the suborder tab, or changing InstanceID while
 * that tab is selected, creates an OrderUpdateCollectionViewModel. Its predicate keeps orders
 * whose CorrId equals InstanceID and whose Status passes the chosen status filter. Changing the
 * status filter refreshes the existing collection instead of rebuilding it.
 */
using DynamicData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;


namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    #region OptionHedgeInstanceExtraViewModel
    /// <summary>
    /// Detail panel for one instance. InstanceID is pushed in from outside, and the suborder list
    /// depends on InstanceID, SelectedTabName and SelectedStatus together.
    /// </summary>
    public class OptionHedgeInstanceExtraViewModel : CloseableViewModel
    {
        #region Field
        private OptionHedgeInstanceCashDeltaViewModel _CashDeltaVM;
        private OrderUpdateCollectionViewModel _OrderCollection;
        #endregion Field

        #region Property
        /// <summary>
        /// Set once in the constructor. Setting it to a different object raises change notification
        /// so bindings pick up the new view model.
        /// </summary>
        public OptionHedgeInstanceCashDeltaViewModel CashDeltaVM
        {
            get
            {
                return _CashDeltaVM;
            }
            set
            {
                if (_CashDeltaVM != value)
                {
                    if (_CashDeltaVM != value)
                    {
                        _CashDeltaVM = value;
                        OnPropertyChanged("CashDeltaVM");
                    }
                }
            }
        }

        /// <summary>
        /// Stays null until the suborder tab is selected with a non-empty InstanceID. It is reset
        /// to null whenever InstanceID changes, so bindings must tolerate null.
        /// </summary>
        public OrderUpdateCollectionViewModel OrderCollection
        {
            get
            {
                return _OrderCollection;
            }
            private set
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged("OrderCollection");
                }
            }
        }
        #endregion Property

        #region Status TabName
        /// <summary>
        /// Tab names are matched by plain string equality in OnSelectedTabNameChanged and
        /// CreateTradeOrderCollection, so TabNameList entries must equal these values exactly.
        /// </summary>
        public static string _TabName_Stat
        {
            get { return "CashDelta"; }
        }

        public static string _TabName_OrderList { get { return "Res_Suborder"; } }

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
                    OnPropertyChanged("TabNameList");
                }
            }
        }

        public event EventHandler TabChangedEvent;

        private string _SelectedTabName;
        /// <summary>
        /// The order matters. Notification comes first, then OnSelectedTabNameChanged may build
        /// OrderCollection, and only then is TabChangedEvent raised, so its handlers already see
        /// the collection for the suborder tab.
        /// </summary>
        public string SelectedTabName
        {
            get
            {
                return _SelectedTabName;
            }
            set
            {
                if (_SelectedTabName != value)
                {
                    _SelectedTabName = value;
                    OnPropertyChanged("SelectedTabName");


                    OnSelectedTabNameChanged();
                    if (TabChangedEvent != null)
                    {
                        TabChangedEvent(this, new EventArgs());
                    }
                }
            }

        }

        /// <summary>
        /// A sentinel entry in StatusList that makes OrderStatusFilter accept every status.
        /// </summary>
        private static string _Status_All { get { return "Res_AllStatus"; } }
        private string[] _StatusList;
        public string[] StatusList
        {
            get
            {
                return _StatusList;
            }
            private set
            {
                if (_StatusList != value)
                {
                    _StatusList = value;
                    OnPropertyChanged("StatusList");
                }
            }
        }


        private string _SelectedStatus;
        /// <summary>
        /// The setter does not rebuild the collection. The predicate reads SelectedStatus on every
        /// call, so a RefreshView on the existing collection is enough.
        /// </summary>
        public string SelectedStatus
        {
            get
            {
                return _SelectedStatus;
            }
            set
            {
                if (_SelectedStatus != value)
                {
                    _SelectedStatus = value;
                    OnPropertyChanged("SelectedStatus");

                    if (OrderCollection != null)
                    {
                        OrderCollection.RefreshView();
                    }
                }
            }
        }
        #endregion Status TabName

        #region Method
        /// <summary>
        /// Compares the numeric status as text with the selected entry. For example, SelectedStatus
        /// "2" accepts status 2 and rejects 3, while the all-status sentinel accepts everything. A
        /// null SelectedStatus matches nothing.
        /// </summary>
        protected bool OrderStatusFilter(int status)
        {
            if (SelectedStatus == _Status_All)
                return true;
            return (status.ToString() == SelectedStatus);
        }
        #endregion Method

        #region PrivateMethod
        private void SetOrderListFilter()
        {
        }
        /// <summary>
        /// Builds the suborder list once the suborder tab is shown: this instance's orders that pass
        /// the status filter. It is rebuilt only after InstanceID changes.
        /// </summary>
        private void CreateTradeOrderCollection()
        {
            // All three conditions must hold: the suborder tab is selected, no collection exists
            // yet, and an instance id is known. Otherwise the call returns without building
            // anything.
            if (SelectedTabName == _TabName_OrderList && OrderCollection == null && !string.IsNullOrEmpty(InstanceID))
            {
                // The lambda reads InstanceID and SelectedStatus each time it runs rather than
                // capturing their current values.
                OrderCollection = new OrderUpdateCollectionViewModel(order => order.CorrId == InstanceID && OrderStatusFilter(order.Status));
            }
        }

        /// <summary>
        /// Called by OptionHedgeInstanceViewModel.OnLatestInstanceChanged through the UI
        /// dispatcher, and passes the current InstanceID to the relation adapter.
        /// </summary>
        public void OnUpdateChildIDs()
        {
            CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(this.InstanceID);
        }

        /// <summary>
        /// Only the suborder tab needs work on selection; selecting the cash-delta tab leaves
        /// everything as it is.
        /// </summary>
        private void OnSelectedTabNameChanged()
        {
            if (this.SelectedTabName == _TabName_Stat)
            {
            }
            else if (this.SelectedTabName == _TabName_OrderList)
            {
                CreateTradeOrderCollection();
            }
        }
        #endregion PrivateMethod

        #region PublicProperty
        /// <summary>
        /// A new id drops the old collection first, so its filter is never reused for another
        /// instance. A new one is built at once only if the suborder tab is showing; otherwise it
        /// waits for the tab to be selected.
        /// </summary>
        public string InstanceID
        {
            get
            {
                return _InstanceID;
            }
            set
            {
                if (_InstanceID != value)
                {
                    _InstanceID = value;
                    OnPropertyChanged("InstanceID");
                    OrderCollection = null;
                    CreateTradeOrderCollection();
                }
            }
        }
        
        private string _InstanceID = string.Empty;
        private string SymbolFull = string.Empty;
        #endregion PublicProperty

        /// <summary>
        /// Selecting the first tab goes through the SelectedTabName setter. That reaches the
        /// cash-delta branch, which does nothing, and TabChangedEvent has no subscribers yet at
        /// that point.
        /// </summary>
        public OptionHedgeInstanceExtraViewModel()
        {
            List<string> o_TabNameList = new List<string>();
            o_TabNameList.Add(_TabName_Stat);
            o_TabNameList.Add(_TabName_OrderList);
            this.TabNameList = o_TabNameList.ToArray();
            if (this.TabNameList.Length > 0)
            {
                this.SelectedTabName = TabNameList[0];
            }

            this.StatusList = new string[] 
            { _Status_All, "0", "1",
                "2", "3", "4", "5" };
            // Set through the field: no order collection exists yet to refresh.
            _SelectedStatus = _Status_All;

            CashDeltaVM = new OptionHedgeInstanceCashDeltaViewModel();

            // With the cash-delta tab selected and InstanceID still empty, this call builds
            // nothing. The collection appears only later, through the tab or InstanceID setters.
            CreateTradeOrderCollection();
        }
    }
    #endregion OptionHedgeInstanceExtraViewModel

    #region OptionHedgeInstanceNodeViewModel

    /// <summary>
    /// Tree node for nesting instances. Setting Parent does not add the node to the parent's
    /// Children, and adding to Children does not set Parent, so callers must keep both sides
    /// consistent.
    /// </summary>
    public class OptionHedgeInstanceNodeViewModel : BindableBase
    {
        #region Public Property

        private ObservableCollection<OptionHedgeInstanceNodeViewModel> _Children = new ObservableCollection<OptionHedgeInstanceNodeViewModel>();
        public ObservableCollection<OptionHedgeInstanceNodeViewModel> Children
        {
            get
            {
                return this._Children;
            }
            set
            {
                if (_Children != value)
                {
                    _Children = value;
                    OnPropertyChanged("Children");
                }
            }
        }

        private OptionHedgeInstanceNodeViewModel _Parent;
        public OptionHedgeInstanceNodeViewModel Parent
        {
            get { return _Parent; }
            set
            {
                if (_Parent != value)
                {
                    _Parent = value;
                    OnPropertyChanged("Parent");
                }
            }
        }

        private OptionHedgeInstanceViewModel _Instance;
        public OptionHedgeInstanceViewModel Instance
        {
            get { return _Instance; }
            set
            {
                if (_Instance != value)
                {
                    _Instance = value;
                    OnPropertyChanged("Instance");
                }
            }
        }
        #endregion Public Property
    }

    #endregion OptionHedgeInstanceNodeViewModel
}
