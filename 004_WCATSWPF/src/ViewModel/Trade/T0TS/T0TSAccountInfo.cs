/*
 * Keeps position-level and account-level profit, fee and limit figures. The rows come from the
 * limit records in T0TSLimitInfoMng, and the fill data comes from T0TSOrderUpdateMng. Init
 * rebuilds the Positions and AccountStatisInfos collections at construction and each time the
 * limit manager raises PositionInitedEvent, then raises PositionUpdateEvent. A DispatcherTimer
 * calls RefreshAccountInfo once a second; it first recomputes every position, then sums positions
 * into account rows, then sums account rows into the Total properties, and each stage reads the
 * one before it. When at least 10 seconds have passed since the last save, the tick also sends
 * per-account profit to T0TSProfitMng.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.Common;

using WCATSWPF.ViewModel.Trade.T0TS;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    public class T0TSAccountInfo : BindableBase
    {
        #region Property

        /// <summary>
        /// One row per distinct AcctType and Acct pair found in the limit records; Init skips
        /// duplicates, and RefreshAccountInfo overwrites the row's figures on every tick.
        /// </summary>
        public ObservableCollection<T0TSAccountStatisInfo> AccountStatisInfos { get; set; } = new ObservableCollection<T0TSAccountStatisInfo>();

        /// <summary>
        /// One row per limit record, keyed by AcctType, Acct and Symbol; every refresh matches
        /// fills and limits to a row by that triple.
        /// </summary>
        public ObservableCollection<T0TSPostionViewModel> Positions { get; set; } = new ObservableCollection<T0TSPostionViewModel>();

        private double _TotalFee;
        public double TotalFee
        {
            get { return _TotalFee; }
            set
            {
                if (_TotalFee != value)
                {
                    _TotalFee = value;
                    OnPropertyChanged("TotalFee");
                }
            }
        }

        private double _TotalMarketValue;
        public double TotalMarketValue
        {
            get { return _TotalMarketValue; }
            set
            {
                if (_TotalMarketValue != value)
                {
                    _TotalMarketValue = value;
                    OnPropertyChanged("TotalMarketValue");
                }
            }
        }

        private double _TotalPositionProfit;
        public double TotalPositionProfit
        {
            get { return _TotalPositionProfit; }
            set
            {
                if (_TotalPositionProfit != value)
                {
                    _TotalPositionProfit = value;
                    OnPropertyChanged("TotalPositionProfit");
                }
            }
        }

        private double _TotalCloseProfit;
        public double TotalCloseProfit
        {
            get { return _TotalCloseProfit; }
            set
            {
                if (_TotalCloseProfit != value)
                {
                    _TotalCloseProfit = value;
                    OnPropertyChanged("TotalCloseProfit");
                }
            }
        }

        private bool _HasInitPositionInfo = false;
        public bool HasInitPositionInfo
        {
            get { return _HasInitPositionInfo; }
            set
            {
                if (_HasInitPositionInfo != value)
                {
                    _HasInitPositionInfo = value;
                    OnPropertyChanged("HasInitPositionInfo");

                    HasInitAll = HasInitAccountInfo && HasInitPositionInfo;
                }
            }
        }

        private bool _HasInitAccountInfo = false;
        public bool HasInitAccountInfo
        {
            get { return _HasInitAccountInfo; }
            set
            {
                if (_HasInitAccountInfo != value)
                {
                    _HasInitAccountInfo = value;
                    OnPropertyChanged("HasInitAccountInfo");

                    HasInitAll = HasInitAccountInfo && HasInitPositionInfo;
                }
            }
        }

        /// <summary>
        /// A derived flag, written only by the two init setters above as the AND of both flags, so
        /// it becomes true only after both have been set true, in either order.
        /// </summary>
        private bool _HasInitAll;
        public bool HasInitAll
        {
            get { return _HasInitAll; }
            set
            {
                if (_HasInitAll != value)
                {
                    _HasInitAll = value;
                    OnPropertyChanged("HasInitAll");
                }
            }
        }

        /// <summary>
        /// When true, PositionViewFilter hides rows whose NetFilledQty is 0; the change itself
        /// triggers PositionView.Refresh through this class's own PropertyChanged handler.
        /// </summary>
        private bool _HideZeroPosition;
        public bool HideZeroPosition
        {
            get { return _HideZeroPosition; }
            set
            {
                if (_HideZeroPosition != value)
                {
                    _HideZeroPosition = value;
                    OnPropertyChanged("HideZeroPosition");
                }
            }
        }

        public ICollectionView AccountStatisInfoView { get; set; }

        public ICollectionView PositionView { get; set; }

        #endregion Property

        #region Event

        public event EventHandler PositionUpdateEvent;

        public event EventHandler AccountUpdateEvent;

        #endregion Event

        #region Member

        /// <summary>
        /// DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
        /// refreshes update the bound collections on that thread; Dispose stops it and drops the
        /// reference.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _Timer = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Set to the construction time in the constructor, so the first save comes about 10
        /// seconds after start and not on the first tick.
        /// </summary>
        private DateTime _LastSaveProfitTime = DateTime.MinValue;

        private bool disposed;

        #endregion Member

        #region Constructor

        public T0TSAccountInfo()
        {
            PropertyChanged += T0TSAccountInfo_PropertyChanged;

            // The views wrap the ObservableCollections before Init fills them, so they track the
            // rows as they are added or cleared.
            PositionView = new ListCollectionViewEx(Positions);
            AccountStatisInfoView = new ListCollectionViewEx(AccountStatisInfos);
            T0TSLimitInfoMng.GetInstance().PositionInitedEvent += T0TSAccountInfo_PositionInitedEvent;
            T0TSLimitInfoMng.GetInstance().AccountInitedEvent += T0TSAccountInfo_AccountInitedEvent;
            // If the limit manager already has positions, rows are built now; otherwise both
            // collections stay empty until the PositionInitedEvent handler runs Init again.
            Init();

            ConfigPositionView();

            _LastSaveProfitTime = DateTime.Now;
            _Timer.Interval = TimeSpan.FromMilliseconds(1000);
            _Timer.Tick += _Timer_Tick;
            _Timer.Start();
        }
        #endregion Constructor

        #region Method
        /// <summary>
        /// Every row passes while HideZeroPosition is off; otherwise only rows with a nonzero net
        /// quantity remain, e.g. 300 bought and 300 sold gives 0 and the row is hidden.
        /// </summary>
        protected bool PositionViewFilter(T0TSPostionViewModel pos)
        {
            if (!HideZeroPosition)
            {
                return true;
            }
            return pos.NetFilledQty != 0;
        }

        protected void ConfigPositionView()
        {
            // DeferRefresh gathers the setting changes below into a single refresh when the using
            // block ends.
            using (PositionView.DeferRefresh())
            {
                // Filtering is set up only when the view is a ListCollectionView; otherwise the
                // view stays unfiltered.
                if (PositionView is ListCollectionView lcv)
                {
                    // Live filtering re-runs the filter for an item when it reports a change to a
                    // listed property, so a position that goes flat or reopens is hidden or shown
                    // on the next tick without a manual Refresh.
                    lcv.IsLiveFiltering = true;
                    // The count check keeps NetFilledQty from being listed twice if this method
                    // runs again.
                    if (lcv.LiveFilteringProperties.Count == 0)
                    {
                        lcv.LiveFilteringProperties.Add(nameof(T0TSPostionViewModel.NetFilledQty));
                    }
                    lcv.Filter = item => PositionViewFilter(item as T0TSPostionViewModel);
                }
            }
        }

        private void T0TSAccountInfo_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // HideZeroPosition is not a live filtering property, so the view has to be refreshed
            // by hand to apply the new filter to all rows.
            if (e.PropertyName == nameof(HideZeroPosition))
            {
                PositionView.Refresh();
            }
        }

        private void _Timer_Tick(object? sender, EventArgs e)
        {
            RefreshAccountInfo();

            DateTime curTime = DateTime.Now;
            // Wall-clock time between saves is measured, so the save happens on the first tick at
            // or after 10 seconds, not after a fixed number of ticks.
            if ((curTime - _LastSaveProfitTime).TotalSeconds >= 10)
            {
                _LastSaveProfitTime = curTime;
                SaveProfit();
            }
        }

        public void SaveProfit()
        {
            // The five lists are built from the same enumeration of AccountStatisInfos, so index i
            // in each list refers to the same account.
            T0TSProfitMng.GetInstance().UpdatePnl(AccountStatisInfos.Select(x => x.AcctType).ToList(),
                AccountStatisInfos.Select(x => x.Acct).ToList(),
                AccountStatisInfos.Select(x => x.CloseProfit).ToList(),
                AccountStatisInfos.Select(x => x.PositionProfit).ToList(),
                AccountStatisInfos.Select(x => x.Fee).ToList());
        }

        public void UploadProfit()
        {
            T0TSProfitMng.GetInstance().UploadPnl();
        }

        private void RefreshAccountInfo()
        {
            foreach (var pos in Positions)
            {
                // Fill snapshots are copied into the row's own BuyFill and SellFill; when the
                // order manager has no entry for a side, the row keeps its previous values for
                // that side.
                T0TSFillInfo buySideFillInfo = T0TSOrderUpdateMng.GetInstance().GetBuySideFillInfo(pos.AcctType, pos.Acct, pos.Symbol);
                if (buySideFillInfo != null)
                {
                    buySideFillInfo.CopyTo(pos.BuyFill);
                }

                T0TSFillInfo sellSideFillInfo = T0TSOrderUpdateMng.GetInstance().GetSellSideFillInfo(pos.AcctType, pos.Acct, pos.Symbol);
                if (sellSideFillInfo != null)
                {
                    sellSideFillInfo.CopyTo(pos.SellFill);
                }

                // The net quantity is signed: positive means net long and negative means net
                // short. Example: 300 bought and 150 sold gives 150.
                pos.NetFilledQty = pos.BuyFill.FilledQty - pos.SellFill.FilledQty;
                T0TSLimitInfo limitInfo = T0TSLimitInfoMng.GetInstance().GetLimitInfo(pos.AcctType, pos.Acct, pos.Symbol);
                // Remaining quantity on each side is the same starting limit less that side's
                // filled, pending and onload quantity; with no limit record both sides are 0.
                // Example: limit 1000, filled 300, pending 100, onload 50 gives 550.
                pos.BuySideCurrentLimitQty = limitInfo != null ? limitInfo.BeginLimitQty - pos.BuyFill.FilledQty - pos.BuyFill.PendingQty - T0TSOrderUpdateMng.GetInstance().GetBuySideOnloadQty(pos.AcctType, pos.Acct, pos.Symbol) : 0;
                pos.SellSideCurrentLimitQty = limitInfo != null ? limitInfo.BeginLimitQty - pos.SellFill.FilledQty - pos.SellFill.PendingQty - T0TSOrderUpdateMng.GetInstance().GetSellSideOnloadQty(pos.AcctType, pos.Acct, pos.Symbol) : 0;

                pos.TotalFillAmount = pos.BuyFill.FilledAmount + pos.SellFill.FilledAmount;

                if (pos.NetFilledQty == 0)//持仓0
                {
                    // With the position flat, all sells are matched against all buys, so realized
                    // profit is total sell proceeds less total buy cost less the three fee fields
                    // on every fill.
                    pos.CloseProfit = pos.SellFill.FilledAmount - pos.BuyFill.FilledAmount
                        - pos.SellFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ)
                        - pos.BuyFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ);
                    pos.PositionProfit = 0;
                    pos.CostPrice = 0;
                }
                else if (pos.NetFilledQty > 0)//净多头
                {
                    //计算中去除虚假的平仓成交回报
                    List<T0TSSimpleOrderUpdate> orderUpdates = ExtractOutFakeCloseOrderUpdate(pos.BuyFill.SimpleOrderUpdates, pos.SellFill.FilledQty);
                    // The extracted buys are the earliest ones that cover the sold quantity.
                    // Example: buys of 100 for 1000 and then 200 for 2200, with sells of 150 for
                    // 1800, keep the first 100 plus 50 of the second at ratio 0.25 (550), so
                    // amount is 1550.
                    double amount = orderUpdates.Sum(x => x.m_dblFilledAmount);
                    double fee = orderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ);

                    double rAmount = pos.BuyFill.FilledAmount - amount;//剩余的持仓的总成本
                    double rFee = pos.BuyFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ) - fee;//剩余的持仓的总手续费

                    // Continuing the example with zero fees: close profit is 1800 - 1550 = 250 and
                    // the remaining cost is 3200 - 1550 = 1650.
                    pos.CloseProfit = pos.SellFill.FilledAmount - amount - pos.SellFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ) - fee;
                    // At LastPrice 12 the open 150 are worth 1800, so position profit is 150 and
                    // CostPrice is 1650 / 150 = 11; fees on the open part raise the cost price.
                    pos.PositionProfit = pos.LastPrice * pos.NetFilledQty - rAmount - rFee;
                    pos.CostPrice = (rAmount + rFee) / pos.NetFilledQty;
                }
                else//净空头
                {
                    //计算中去除虚假的平仓成交回报
                    List<T0TSSimpleOrderUpdate> orderUpdates = ExtractOutFakeCloseOrderUpdate(pos.SellFill.SimpleOrderUpdates, pos.BuyFill.FilledQty);
                    // For a net short, the earliest sells up to the bought quantity count as
                    // closed, so amount is the sell proceeds matched against the buys.
                    double amount = orderUpdates.Sum(x => x.m_dblFilledAmount);
                    double fee = orderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ);

                    double rAmount = pos.SellFill.FilledAmount - amount;//剩余的持仓的总成本
                    double rFee = pos.SellFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ) - fee;//剩余的持仓的总手续费

                    pos.CloseProfit = amount - pos.BuyFill.FilledAmount - pos.BuyFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ) - fee;
                    // Remaining sell proceeds less the current value of the shares still short,
                    // less their fees; Math.Abs is needed because NetFilledQty is negative in this
                    // branch.
                    pos.PositionProfit = rAmount - Math.Abs(pos.LastPrice * pos.NetFilledQty) - rFee;
                    // For a short, the cost price is net proceeds per share, so fees are
                    // subtracted from rAmount here instead of added.
                    pos.CostPrice = Math.Abs((rAmount - rFee) / pos.NetFilledQty);
                }

                // Fee covers every fill on both sides, whether that fill is closed or still open.
                pos.Fee = pos.BuyFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ)
                    + pos.SellFill.SimpleOrderUpdates.Sum(x => x.Fee_GHF + x.Fee_YHS + x.Fee_YJ);
            }

            foreach (var asi in AccountStatisInfos)
            {
                // Each account row sums the positions whose AcctType and Acct both match; an
                // account with no matching positions gets zeros.
                var posList = Positions.Where(x => x.AcctType == asi.AcctType && x.Acct == asi.Acct).ToList();
                asi.Fee = posList.Sum(x => x.Fee);
                asi.PositionProfit = posList.Sum(x => x.PositionProfit);
                asi.CloseProfit = posList.Sum(x => x.CloseProfit);
                asi.BuyQty = posList.Sum(x => x.BuyFill.FilledQty);
                asi.BuyAmount = posList.Sum(x => x.BuyFill.FilledAmount);
                asi.BuyPendingQty = posList.Sum(x => x.BuyFill.PendingQty);
                asi.BuyPendingAmount = posList.Sum(x => x.BuyFill.PendingAmount);
                asi.SellQty = posList.Sum(x => x.SellFill.FilledQty);
                asi.SellAmount = posList.Sum(x => x.SellFill.FilledAmount);
                asi.SellPendingQty = posList.Sum(x => x.SellFill.PendingQty);
                asi.SellPendingAmount = posList.Sum(x => x.SellFill.PendingAmount);
                // Account limit, less filled buys, pending buys and onload buy amount, plus filled
                // sells. Example: limit 100000, 30000 bought, 10000 sold, 5000 pending, 2000
                // onload gives 73000.
                asi.CurrentLimitAmount = T0TSLimitInfoMng.GetInstance().GetLimitAmount(asi.AcctType, asi.Acct) - asi.BuyAmount + asi.SellAmount - asi.BuyPendingAmount - T0TSOrderUpdateMng.GetInstance().GetBuySideOnloadAmount(asi.AcctType, asi.Acct);
            }
            // These totals read the account rows updated just above, so they must stay after that
            // loop; TotalMarketValue instead sums each position's MarketValue directly.
            TotalFee = AccountStatisInfos.Sum(x => x.Fee);
            TotalMarketValue = Positions.Sum(x => x.MarketValue);
            TotalPositionProfit = AccountStatisInfos.Sum(x => x.PositionProfit);
            TotalCloseProfit = AccountStatisInfos.Sum(x => x.CloseProfit);
        }

        /// <summary>
        /// Returns the earliest fills by m_OrderTime whose quantities add up to closeQty, with the
        /// last one prorated into a new T0TSSimpleOrderUpdate so the input items are left
        /// unchanged. Returns an empty list for null or empty input or a closeQty of 0 or less, and
        /// returns all fills if they total less than closeQty.
        /// </summary>
        private List<T0TSSimpleOrderUpdate> ExtractOutFakeCloseOrderUpdate(List<T0TSSimpleOrderUpdate> orderUpdates, int closeQty)
        {
            List<T0TSSimpleOrderUpdate> realUpdates = new List<T0TSSimpleOrderUpdate>();
            if (orderUpdates != null && orderUpdates.Count > 0 && closeQty > 0)
            {
                List<T0TSSimpleOrderUpdate> temp = orderUpdates.OrderBy(x => x.m_OrderTime).ToList();
                foreach (var orderUpdate in temp)
                {
                    if (closeQty <= 0)
                    {
                        break;
                    }
                    if (orderUpdate.m_nFilledQty <= closeQty)
                    {
                        closeQty -= orderUpdate.m_nFilledQty;
                        realUpdates.Add(orderUpdate);
                    }
                    else
                    {
                        // The share of this fill still needed; the cast to double keeps integer
                        // division from truncating it to 0.
                        double ratio = ((double)closeQty) / orderUpdate.m_nFilledQty;
                        T0TSSimpleOrderUpdate fakeUpdate = new T0TSSimpleOrderUpdate();
                        fakeUpdate.m_nOrderQty = closeQty;
                        fakeUpdate.m_strOrderNo = orderUpdate.m_strOrderNo;
                        fakeUpdate.m_nFilledQty = closeQty;
                        fakeUpdate.m_dblFilledAmount = orderUpdate.m_dblFilledAmount * ratio;
                        fakeUpdate.m_OrderTime = orderUpdate.m_OrderTime;
                        fakeUpdate.m_LastTime = orderUpdate.m_LastTime;
                        fakeUpdate.Fee_GHF = orderUpdate.Fee_GHF * ratio;
                        fakeUpdate.Fee_YHS = orderUpdate.Fee_YHS * ratio;
                        fakeUpdate.Fee_YJ = orderUpdate.Fee_YJ * ratio;
                        realUpdates.Add(fakeUpdate);

                        // Zeroing closeQty makes the next iteration break, so no fill after the
                        // partial one is taken.
                        closeQty = 0;
                    }
                }
            }

            return realUpdates;
        }

        private void T0TSAccountInfo_PositionInitedEvent(object? sender, EventArgs e)
        {
            Init();
        }

        private void T0TSAccountInfo_AccountInitedEvent(object? sender, EventArgs e)
        {
            // The flag is copied from the manager and not simply set to true, so a manager that
            // reports not inited clears it and HasInitAll.
            HasInitAccountInfo = T0TSLimitInfoMng.GetInstance().HasAccountInited;
            if (AccountUpdateEvent != null)
            {
                AccountUpdateEvent(this, new EventArgs());
            }
        }

        private void Init()
        {
            // Both collections are cleared first, so a repeated PositionInitedEvent rebuilds the
            // rows from scratch and drops their previous figures.
            Positions.Clear();
            AccountStatisInfos.Clear();
            HasInitPositionInfo = T0TSLimitInfoMng.GetInstance().HasPositionInited;
            if (HasInitPositionInfo)
            {
                // Each limit record becomes one position row; records are not deduplicated here.
                T0TSLimitInfoMng.GetInstance().GetLimitInfos().Select(x => new T0TSPostionViewModel() { AcctType = x.AcctType, Acct = x.Acct, Symbol = x.Symbol }).ToList().ForEach(x =>
                {
                    Positions.Add(x);
                });

                T0TSLimitInfoMng.GetInstance().GetLimitInfos().Select(x => new T0TSAccountStatisInfo() { AcctType = x.AcctType, Acct = x.Acct }).ToList().ForEach(x =>
                {
                    // Several symbols can share an account, so only the first record for each
                    // AcctType and Acct pair adds an account row.
                    if (AccountStatisInfos.FirstOrDefault(y => x.AcctType == y.AcctType && x.Acct == y.Acct) != null)
                    {
                        return;
                    }
                    AccountStatisInfos.Add(x);
                });
            }
            // Refreshing right away fills the new rows without waiting for the next tick; with no
            // position data it sets every total to 0.
            RefreshAccountInfo();
            if (PositionUpdateEvent != null)
            {
                PositionUpdateEvent(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls return early; the timer is stopped only on
            // the disposing path.
            if (disposed)
                return;

            if (disposing)
            {
                _Timer.Stop();
                _Timer = null;
            }
            disposed = true;

            base.Dispose(disposing);
        }
        #endregion Method
    }
}
