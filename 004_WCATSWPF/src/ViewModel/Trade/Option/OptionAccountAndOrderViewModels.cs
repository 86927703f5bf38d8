/*
 * Provides the option-account view models. A multi-account panel builds a grouped position view
 * and sums fund figures across the selected option accounts. Two order-list filters limit orders
 * to option accounts or to known combination types. The combination margin page rebuilds its order
 * collections and combination position view on the UI dispatcher after each account change, then
 * triggers refreshes. Position managers are cached per CurrentKey in PositionMngDic, so returning
 * to an account reuses its manager. Order managers are read from OrderUpdateMngDic. A successful
 * unpack schedules a refresh of orders and combination positions one second later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using CATSAwaitAdapter = WCATSWPF.CATSAdapter.CATSAwaitAdapter;

namespace WCATSWPF.ViewModel.Trade.Option
{
    /// <summary>
    /// Summary panel for several selected option accounts at once: the position list and the four
    /// fund totals below are always rebuilt together from the same selection.
    /// </summary>
    public class MultiOptionSelectAccountComprehensiveInfoViewModel : MultiSelectAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// The four totals are reset and re-summed by UpdateSelectedAccountFund. Each setter raises
        /// PropertyChanged only on a real change, so a reset followed by a sum can notify twice for
        /// one rebuild.
        /// </summary>
        private double _TotalEquity = 0.0;
        public double TotalEquity { get { return _TotalEquity; } set { if (_TotalEquity != value) { _TotalEquity = value; OnPropertyChanged("TotalEquity"); } } }

        private double _EnableBailBalance = 0.0;
        public double EnableBailBalance { get { return _EnableBailBalance; } set { if (_EnableBailBalance != value) { _EnableBailBalance = value; OnPropertyChanged("EnableBailBalance"); } } }

        /// <summary>
        /// Stored as a plain ratio, not a percentage: EnableBailBalance 30000 over TotalEquity
        /// 120000 gives 0.25.
        /// </summary>
        private double _CurrentMarginRiskPercent = 0.0;
        public double CurrentMarginRiskPercent { get { return _CurrentMarginRiskPercent; } set { if (_CurrentMarginRiskPercent != value) { _CurrentMarginRiskPercent = value; OnPropertyChanged("CurrentMarginRiskPercent"); } } }

        private double _PositionMarketValue = 0.0;
        public double PositionMarketValue { get { return _PositionMarketValue; } set { if (_PositionMarketValue != value) { _PositionMarketValue = value; OnPropertyChanged("PositionMarketValue"); } } }
        /// <summary>
        /// Only valid accounts whose type CATSBizBase.IsOptionAcct accepts are offered for
        /// selection.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && CATSBizManager_CSharp.CATSBizBase.IsOptionAcct(account.AcctType);
        }

        /// <summary>
        /// One selected account uses the adapter's per-account view. Any other count, zero
        /// included, builds a view over the money-"0" position collection, filtered to the selected
        /// accounts. With an empty selection, Any over an empty list rejects every row, so the view
        /// is empty.
        /// </summary>
        protected override SyncNeedListCollecitonView CreateMultiAccountPositionView()
        {
            var selectedAccounts = GetSelectedAccount();
            SyncNeedListCollecitonView view;
            if (selectedAccounts.Count == 1)
            {
                view = CATSAdapter.CATSAssetAdapter.Singleton.CreatePositionView(selectedAccounts[0].Account, selectedAccounts[0].AcctType, null);
                // Grouping and filter changes happen under the view's SyncObject so they don't
                // interleave with updates to the shared source. DeferRefresh batches them into one
                // refresh when it is disposed.
                lock (view.SyncObject)
                {
                    using (view.DeferRefresh())
                    {
                        // The count check stops repeated calls from stacking a second Account
                        // grouping onto a view that already has one.
                        if (view.GroupDescriptions.Count == 0)
                        {
                            view.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                        }
                    }
                }
            }
            else
            {
                view = ViewModel.Mine.AccountStockPositionView.CreatePositionView(CATSAdapter.CATSAssetAdapter.Singleton.GetPositionCollectionByMoney("0"), CATSAdapter.CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());
                lock (view.SyncObject)
                {
                    using (view.DeferRefresh())
                    {
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                        // The lambda captures this call's selectedAccounts list, so a later change
                        // of selection needs a new view to take effect.
                        view.Filter = item =>
                        {
                            var pos = item as ViewModel.Mine.BasePositionViewModel;
                            return selectedAccounts.Any(a => a.Account == pos.Account && pos.AccountType == a.AcctType);
                        };
                    }
                }
            }

            // Position -1 leaves the view with no current item, so no row starts out selected.
            view.MoveCurrentToPosition(-1);

            // Runs on every rebuild so the fund figures always describe the same accounts as the
            // position list.
            UpdateSelectedAccountFund(selectedAccounts);
            return view;
        }

        /// <summary>
        /// For each account it takes the first fund whose Currency is "0" and whose ExtAcct is
        /// blank, and adds that fund's balances. Accounts with no funds or no such row are skipped
        /// silently. Example: A (TotalBalance 100000, EnableBailBalance 20000) plus B (50000,
        /// 10000) give 150000 and 30000, a ratio of 0.2.
        /// </summary>
        private void UpdateSelectedAccountFund(IList<ModelAccount> selectedAccounts)
        {
            TotalEquity = 0.0;
            EnableBailBalance = 0.0;
            CurrentMarginRiskPercent = 0.0;
            PositionMarketValue = 0;
            if (selectedAccounts.Count > 0)
            {
                foreach (var subAcct in selectedAccounts)
                {
                    var funds = CATSAdapter.CATSAssetAdapter.Singleton.GetFundList(subAcct.Account, subAcct.AcctType);
                    if (funds == null || funds.Count == 0)
                    {
                        continue;
                    }
                    // The direct cast expects every matching fund entry to be an
                    // AccountOptionFundViewModel.
                    var accountFund = (ViewModel.Mine.AccountOptionFundViewModel)funds.FirstOrDefault(x => x.Currency == "0" && x.ExtAcct.IsNullOrEmptyOrWhiteSpace());

                    if (accountFund == null)
                    {
                        continue;
                    }
                    TotalEquity += accountFund.TotalBalance;
                    EnableBailBalance += accountFund.EnableBailBalance;
                    PositionMarketValue += accountFund.PositionMarketValue;
                }

                // Zero when either sum is not positive, which also avoids dividing by a zero
                // TotalEquity.
                CurrentMarginRiskPercent = (EnableBailBalance > 0) && (TotalEquity > 0) ? EnableBailBalance / TotalEquity : 0;
            }
        }
    }
    /// <summary>
    /// Order list that shows only option combination orders whose code and exchange pair appears in
    /// OCTypes.
    /// </summary>
    public class OCOrderUpdateCollectionViewModel : EnhanceOrderUpdateCollectionViewModelEx
    {
        public List<OptionCombinationTypeViewModel> OCTypes { get; private set; }

        public OCOrderUpdateCollectionViewModel(ObservableCollection<OrderUpdateViewModel> orderSource, object syncLock, List<OptionCombinationTypeViewModel> ocTypes)
            : base(orderSource, syncLock)
        {
            // ToList stores a separate list, so later edits to the caller's list don't change the
            // filter. A null argument becomes an empty list, which rejects every order.
            OCTypes = ocTypes != null ? ocTypes.ToList() : new List<OptionCombinationTypeViewModel>();
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            var ocOrder = order as OptionCombinationOrderUpdateViewModel;
            if (ocOrder != null)
            {
                var ocType = OCTypes?.FirstOrDefault(x => x.OptionCombinationCode == ocOrder.OptionCombinationCode && x.Exchange == ocOrder.Exchange);
                return ocType != null;
            }
            // Orders that are not OptionCombinationOrderUpdateViewModel are always excluded.
            return false;
        }
    }
    /// <summary>
    /// 在线交易委托列表
    /// </summary>
    public class OnlineOptionTradeOrderListViewModel : OnlineTradeOrderListViewModel
    {
        public OnlineOptionTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
        }

        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // Keeps the base filter, including any filter passed to the constructor, and also
            // requires an option account type.
            return base.OrderViewFilter(order) && CATSBizBase.IsOptionAcct(order.AcctType);
        }
    }

    /// <summary>
    /// 期权账户的综合信息
    /// </summary>
    public class OptionAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && CATSBizBase.IsOptionAcct(account.AcctType);
        }
    }

    /// <summary>
    /// Combination margin page for one exchange, given to the constructor. It holds the combination
    /// order lists, the combination position view and the option position view for the current
    /// account.
    /// </summary>
    public class OptionCombinationMarginViewModel : OptionCombinationViewModel
    {
        public ViewModel.Mine.AccountOptionPositionView PositionView
        {
            get => positionView;
            set
            {
                UpdateProperty(ref positionView, value);
            }
        }
        public int TabSelectedIndex
        {
            get => tabSelectedIndex;
            set
            {
                UpdateProperty(ref tabSelectedIndex, value);
            }
        }

        public OCOrderUpdateCollectionViewModel OUCollection
        {
            get => oUCollection;
            set
            {
                UpdateProperty(ref oUCollection, value);
            }
        }

        public PackOrderUpdateCollectionViewModel PackOUCollection
        {
            get => packOUCollection;
            set
            {
                UpdateProperty(ref packOUCollection, value);
            }
        }

        public UnPackOrderUpdateCollectionViewModel UnPackOUCollection
        {
            get => unPackOUCollection;
            set
            {
                UpdateProperty(ref unPackOUCollection, value);
            }
        }

        public SyncNeedListCollecitonView CombinationPositionView
        {
            get => combinationPositionView;
            set => UpdateProperty(ref combinationPositionView, value);
        }

        public SyncNeedListCollecitonView CombinationPositionViewForOCSC
        {
            get => combinationPositionViewForOCSC;
            set => UpdateProperty(ref combinationPositionViewForOCSC, value);
        }

        /// <summary>
        /// Created once on first read. It refreshes the position manager stored under CurrentKey
        /// and does nothing if OnAccountChanged has not yet created one for that key.
        /// </summary>
        public ICommand RefreshCombinationPositionCommand
        {
            get
            {
                _RefreshCombinationPositionCommand ??= new RelayCommand(
                    (param) =>
                    {
                        if (PositionMngDic.ContainsKey(CurrentKey))
                        {
                            PositionMngDic[CurrentKey].Refresh();
                        }
                    });
                return _RefreshCombinationPositionCommand;
            }
        }

        public override int LayoutRegionCount => 2;

        public EnhanceOrderUpdateCollectionViewModel OcscOUCollection
        {
            get => ocscOUCollection;
            set
            {
                UpdateProperty(ref ocscOUCollection, value);
            }
        }

        #region private property&variant
        /// <summary>
        /// Keyed by CurrentKey and never cleared, so each account's manager and its loaded
        /// positions last as long as this view model.
        /// </summary>
        private Dictionary<string, OptionCombinationPositionMng> PositionMngDic { get; set; } = new Dictionary<string, OptionCombinationPositionMng>();
        private ViewModel.Mine.TradeOrderFilter OCSCFilter { get; set; }

        private ViewModel.Mine.AccountOptionPositionView positionView;
        private OCOrderUpdateCollectionViewModel oUCollection;
        private PackOrderUpdateCollectionViewModel packOUCollection;
        private UnPackOrderUpdateCollectionViewModel unPackOUCollection;
        private EnhanceOrderUpdateCollectionViewModel ocscOUCollection;

        private SyncNeedListCollecitonView combinationPositionView;
        private SyncNeedListCollecitonView combinationPositionViewForOCSC;

        private int tabSelectedIndex;
        private ICommand _RefreshCombinationPositionCommand;
        #endregion

        public OptionCombinationMarginViewModel(string exchange) : base(exchange)
        {
        }

        /// <summary>
        /// Accepts only orders whose TradeSide is exactly "OCSC". Null is rejected.
        /// </summary>
        private bool OCSCOrderFilter(OrderUpdateViewModel order)
        {
            return order != null && order.TradeSide == "OCSC";
        }

        /// <summary>
        /// Runs the base account change first, then does all rebuilding in one dispatcher action.
        /// Awaiting the DispatcherOperation means this method finishes only after that action has
        /// run.
        /// </summary>
        protected override async Task OnAccountChanged()
        {
            await base.OnAccountChanged();
            // Marshalled to the UI thread because it replaces collections and views that the UI
            // binds to.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // If there is no order manager for the key, the three order collections keep
                // whatever they held before.
                OptionCombinationOrderUpdateMng ocOrderUpdateMng = OrderUpdateMngDic.ContainsKey(CurrentKey) ? OrderUpdateMngDic[CurrentKey] : null;
                if (ocOrderUpdateMng != null)
                {
                    // All three lists wrap the same SubOrders collection and lock. Only their
                    // filter classes differ.
                    OUCollection = new OCOrderUpdateCollectionViewModel(ocOrderUpdateMng.SubOrders(), ocOrderUpdateMng.GetCollectionSynchronizationLock(), OptionCombinationTypes);
                    PackOUCollection = new PackOrderUpdateCollectionViewModel(ocOrderUpdateMng.SubOrders(), ocOrderUpdateMng.GetCollectionSynchronizationLock(), OptionCombinationTypes);
                    UnPackOUCollection = new UnPackOrderUpdateCollectionViewModel(ocOrderUpdateMng.SubOrders(), ocOrderUpdateMng.GetCollectionSynchronizationLock(), OptionCombinationTypes);

                    // Each list starts with the all-orders text as its checked-order selection.
                    OUCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModelEx._OrderAllText;
                    PackOUCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModelEx._OrderAllText;
                    UnPackOUCollection.CheckedOrderText = EnhanceOrderUpdateCollectionViewModelEx._OrderAllText;
                }

                // Reuses the cached manager for this key, or creates one for the current account
                // type and account.
                if (!PositionMngDic.TryGetValue(CurrentKey, out var ocPositionMng))
                {
                    ocPositionMng = new OptionCombinationPositionMng(CurrentAcctType, CurrentAcct);
                    PositionMngDic[CurrentKey] = ocPositionMng;
                }
                CombinationPositionView = SyncNeedListCollecitonView.SafeCreateView(ocPositionMng.SubPositions(), ocPositionMng.GetCollectionSynchronizationLock());
                // Keeps positions whose code and exchange match one of OptionCombinationTypes. As
                // a side effect of filtering, it also fills in the display name from the first
                // leg's commodity (empty if the commodity is unknown) and both legs' hold types.
                CombinationPositionView.Filter = x =>
                {
                    var pos = x as OptionCombinationPositionViewModel;
                    var ret = false;
                    var type = OptionCombinationTypes.FirstOrDefault(y => y.OptionCombinationCode == pos.OptionCombinationCode && y.Exchange == pos.Exchange);
                    if (pos != null && type != null)
                    {
                        var code = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.FirstOptionCode);
                        pos.OptionCombinationName = code != null ? code.m_strCommodityName : "";
                        pos.FirstOptionHoldType = type.FirstOptionHoldType;
                        pos.SecondOptionHoldType = type.SecondOptionHoldType;
                        ret = true;
                    }
                    return ret;
                };
                // Must run after the manager is in PositionMngDic, because the refresh command
                // looks it up by CurrentKey.
                CreatePositionView();
                RefreshCombinationPositionCommand.Execute(null);
                RefreshOrderUpdateCommand.Execute(null);
            }));
        }

        protected override bool CombinationTypeFilter(OptionCombinationTypeViewModel ocType)
        {
            // Excludes the covered and normal conversion codes, and null, from the combination
            // types this page offers.
            return ocType != null && ocType.OptionCombinationCode != OptionCombinationViewModel._OptionCombinationCodeToCovered && ocType.OptionCombinationCode != OptionCombinationViewModel._OptionCombinationCodeToNormal;
        }

        /// <summary>
        /// With no current account it binds an empty list with a throwaway lock. Otherwise it asks
        /// the adapter for a view filtered by PositionFilter. The `as` cast yields null if the
        /// adapter returns another view type.
        /// </summary>
        private void CreatePositionView()
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                PositionView = ViewModel.Mine.AccountOptionPositionView.CreatePositionView(new List<object>(), new object());
            }
            else
            {
                var acctType = AccountComprehensiveInfo.CurrentAccount.AcctType;
                var acct = AccountComprehensiveInfo.CurrentAccount.Account;
                PositionView = CATSAdapter.CATSAssetAdapter.Singleton.CreatePositionView(acct, acctType, item => PositionFilter(item, acctType, acct)) as ViewModel.Mine.AccountOptionPositionView;
            }
        }

        /// <summary>
        /// A row passes only if it belongs to the captured account and type and is an option
        /// position. On an "SH" page, a row of that account with Exchange "SZ" is rejected. An
        /// empty Exchange keeps every exchange.
        /// </summary>
        private bool PositionFilter(object item, string acctType, string acct)
        {
            var pos = item as ViewModel.Mine.AssetBaseInfo;

            if (pos.Account == acct && pos.AccountType == acctType)
            {
                var optionPos = item as ViewModel.Mine.AccountOptionPositionViewModel;
                if (optionPos == null)
                {
                    return false;
                }
                //查询组合持仓时，过滤当前交易所的持仓
                return string.IsNullOrEmpty(Exchange) || optionPos.Exchange == Exchange;
            }

            return false;
        }

        /// <summary>
        /// The continuation of Task.Delay runs off the UI thread, so the refreshes are posted to
        /// the dispatcher. Orders are refreshed first, then combination positions, one second after
        /// the success callback.
        /// </summary>
        protected override void OnUnPackSuccess(UnPackOptionCombinationViewModel packVM)
        {
            Task.Delay(1000).ContinueWith(x => inInvoke());

            void inInvoke()
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshOrderUpdateCommand.Execute(null);
                    RefreshCombinationPositionCommand.Execute(null);
                }));
            }
        }
    }
}
