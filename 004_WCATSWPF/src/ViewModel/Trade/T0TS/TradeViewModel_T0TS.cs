/*
 * View models and a local profit store for the high-speed (T0TS) trading screens.
 * T0TSOrderUpdateViewModel builds a tab frame over order and execution lists, and those lists
 * share one filter from the T0TSOrderUpdateMng singleton. T0TSOrderViewModel runs three limit
 * checks before it sends an order. While the order is in flight it registers the order with
 * T0TSOrderUpdateMng, so later checks count its quantity and amount as in transit.
 * T0TSPostionViewModel is one position row; it follows market data for its symbol and recomputes
 * its market value. T0TSProfitMng keeps per-account daily profit rows in an encrypted SQLite file
 * under one shared lock, and turns today's rows into usage-log records for upload.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using System.Collections;
using System.Windows;

using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using System.Windows.Controls;
using Microsoft.Data.Sqlite;
using System.Text;
using static WCATSWPF.Common.Helpers;
using System.Text.Json;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    #region T0TSOrderUpdateViewModel
    /// <summary>
    /// 高速交易订单、成交再添加总列表
    /// </summary>
    class T0TSOrderUpdateViewModel : CloseableViewModel
    {
        /// <summary>
        /// 订单列表
        /// </summary>
        public T0TSCancelableTradeOrderListViewModel CancelableTradeOrderList
        {
            get;
            private set;
        }
        /// <summary>
        /// 框架视图模型
        /// </summary>
        public FrameViewModelEx Frame
        {
            get;
            private set;
        } = new FrameViewModelEx() { FloatWindowType = typeof(T0TSBaseWindow) };

        /// <summary>
        /// Only the cancelable order list is built here; the two tabs get Generator lambdas that
        /// create their list view models later. All three lists receive the same OrderUpdateFilter
        /// instance from the T0TSOrderUpdateMng singleton, so a filter change applies to each of
        /// them.
        /// </summary>
        public T0TSOrderUpdateViewModel(System.Windows.Threading.Dispatcher dispatcher)
        {
            //订单列表与成交合为一体
            //今日委托
            CancelableTradeOrderList =
                 new T0TSCancelableTradeOrderListViewModel(dispatcher, T0TSOrderUpdateMng.GetInstance().OrderUpdateFilter);
            // Subscribing to RequestClosing lets windows that were split off through FloatToWindow
            // close along with this view model.
            RequestClosing += T0TSOrderUpdateViewModel_RequestClosing;
            // The Header value is a resource key, and it also serves as the lookup key in
            // FloatOrderToWindow. Changing the string here without changing it there makes
            // floating return null.
            Frame.AppendTab(new TabHeaderedContentViewModel()
            {
                Header = "Res_OrderRecord",
                IconSource = "/WCATSWPF;component/Image/ordericon.png",
                AccentIconSource = "/WCATSWPF;component/Image/ordericonaccent.png",
                Generator = () =>
                {
                    return new T0TSTradeOrderListViewModel(dispatcher, T0TSOrderUpdateMng.GetInstance().OrderUpdateFilter);
                }
            });
            Frame.AppendTab(new TabHeaderedContentViewModel()
            {
                Header = "Res_ExecutionRecord",
                IconSource = "/WCATSWPF;component/Image/statis.png",
                AccentIconSource = "/WCATSWPF;component/Image/statisaccent.png",
                Generator = () =>
                {
                    return new T0TSFilledTradeOrderListViewModel(dispatcher, T0TSOrderUpdateMng.GetInstance().OrderUpdateFilter);
                }
            });
            // Selects the first appended tab, the order record. FirstOrDefault would give null
            // only if no tab had been appended.
            Frame.SelectedTab = Frame.Tabs.FirstOrDefault();
        }

        /// <summary>
        /// 响应关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void T0TSOrderUpdateViewModel_RequestClosing(object sender, EventArgs e)
        {
            // Closes every window opened through this frame's FloatToWindow, so floated tabs do
            // not stay open after the owner closes.
            Frame.CloseAllFloatWindow();
        }

        /// <summary>
        /// 把当日委托选项卡浮动到窗口
        /// </summary>
        /// <param name="initSize">初始化大小</param>
        /// <param name="left">left</param>
        /// <param name="top">top</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns></returns>
        public Window FloatOrderToWindow(bool initSize, double left, double top, double width, double height)
        {
            // Finds the tab by the exact header key assigned in the constructor.
            var tabVm = this.Frame.Tabs.FirstOrDefault(x => (string)(x as TabHeaderedContentViewModel).Header == "Res_OrderRecord");
            if (tabVm != null)
            {
                (tabVm as TabHeaderedContentViewModel).DoGenerate();
                // DoGenerate is called on the line above so the tab builds its content before it
                // is moved into the new window. The position and size arguments are passed through
                // unchanged.
                return this.Frame.FloatToWindow(tabVm, initSize, left, top, width, height);
            }
            else
            {
                // A null return means no tab carries the header key, so callers must check the
                // returned Window for null.
                return null;
            }
        }

        /// <summary>
        /// 把当日成交选项卡浮动到窗口
        /// </summary>
        /// <param name="initSize">初始化大小</param>
        /// <param name="left">left</param>
        /// <param name="top">top</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns></returns>
        public Window FloatFilledToWindow(bool initSize, double left, double top, double width, double height)
        {
            // Same lookup as FloatOrderToWindow, keyed on the execution-record header instead.
            var tabVm = this.Frame.Tabs.FirstOrDefault(x => (string)(x as TabHeaderedContentViewModel).Header == "Res_ExecutionRecord");
            if (tabVm != null)
            {
                (tabVm as TabHeaderedContentViewModel).DoGenerate();
                // Content is generated first here too, then the tab is moved into a window with
                // the given geometry.
                return this.Frame.FloatToWindow(tabVm, initSize, left, top, width, height);
            }
            else
            {
                return null;
            }
        }
    }
    #endregion T0TSOrderUpdateViewModel

    #region T0TSOrderViewModel
    /// <summary>
    /// (高速交易)下单视图模型 
    /// </summary>
    class T0TSOrderViewModel : SingleOrderViewModel
    {
        /// <summary>
        /// Submit passes CorrType to CATSOrderSingleAdapter.SubSingleOrder, which marks orders
        /// placed from this view model as speedy-client orders.
        /// </summary>
        public T0TSOrderViewModel()
        {
            CorrType = "CLIENT_SPEEDY_ORDER";
        }

        /// <summary>
        /// 检查用户额度
        /// </summary>
        /// <returns></returns>
        private bool CheckT0TSPositionLimit()
        {
            // The limit is looked up per account type, account and symbol. A null result means no
            // quota exists for that symbol, and the order is refused below.
            var limitInfo = T0TSLimitInfoMng.GetInstance().GetLimitInfo(this.AcctType, this.Account, this.Symbol);
            if (limitInfo != null)
            {
                // The side decides which fill totals and which in-transit quantity are compared
                // against the single BeginLimitQty.
                bool isBuySide = TradeSide.IsBuyTradeSide();
                //买入检查买入成交+买入等成+已发出订单+新订单之和是否超过买限额，
                //卖出检查卖出成交+卖出等成+已发出订单+新订单之和是否超过卖限额。

                var fillInfo = isBuySide ? T0TSOrderUpdateMng.GetInstance().GetBuySideFillInfo(this.AcctType, this.Account, this.Symbol) : T0TSOrderUpdateMng.GetInstance().GetSellSideFillInfo(this.AcctType, this.Account, this.Symbol);
                // A symbol with no fill record yet counts as zero filled and zero pending.
                var filledQty = fillInfo != null ? fillInfo.FilledQty : 0;
                var pendingQty = fillInfo != null ? fillInfo.PendingQty : 0;
                var onloadQty = isBuySide ?
                    T0TSOrderUpdateMng.GetInstance().GetBuySideOnloadQty(this.AcctType, this.Account, this.Symbol) : T0TSOrderUpdateMng.GetInstance().GetSellSideOnloadQty(this.AcctType, this.Account, this.Symbol);
                // The sum must not exceed the quota, and equality passes. Example: filled 300 +
                // pending 100 + in transit 200 + new 400 = 1000 against a quota of 1000 passes,
                // while a new order of 500 gives 1100 and is refused. AmountValue is truncated to
                // int before it is added.
                if (filledQty + pendingQty + onloadQty + (int)AmountValue <=
                    limitInfo.BeginLimitQty)
                    return true;
                MessageBoxUtils.WPFMessageBox.Show($"{"Res_NumberOfTransactions_YiChengJiaoShuLiang".GetResource()}{filledQty}+{"Res_BillQuantity".GetResource()}{pendingQty}+{"Res_QuantityInTransit".GetResource()}{onloadQty}+{"Res_OrderQuantity".GetResource()}{(int)AmountValue}"

                    + $" > {"Res_QuotaQuantity".GetResource()}{limitInfo.BeginLimitQty}",
                    "Res_Remind".GetResource());
            }
            else
            {
                // Reached when no quota record exists; the message names the account and symbol.
                MessageBoxUtils.WPFMessageBox.Show($"{"Res_AccountNo".GetResource()}{this.Account}{"Res_NoTargetSet".GetResource()}{ this.Symbol}{"Res_TradingAuthority".GetResource()}", "Res_Remind".GetResource());
            }
            // The over-quota path and the missing-quota path both end here, after their message
            // has been shown.
            return false;
        }

        /// <summary>
        /// 检查账户金额额度
        /// </summary>
        /// <returns></returns>
        private bool CheckT0TSAccountAmountLimit()
        {
            // Only buy orders are checked against the account money limit; sell orders pass
            // straight through at the else branch.
            if (TradeSide.IsBuyTradeSide())
            {
                var limitAmount = T0TSLimitInfoMng.GetInstance().GetLimitAmount(this.AcctType, this.Account);

                // Current account statistics come from the main view model. When no row matches
                // the account type and account, used and pending amounts stay zero.
                var quotedAmountInfo = T0TSUtils.GetMainViewModel().AccountInfo.AccountStatisInfos.FirstOrDefault(x => x.AcctType == this.AcctType && x.Acct == this.Account);
                double updateAmountBuy = 0;
                double updateAmountPending = 0;
                double onLoadAmount = T0TSOrderUpdateMng.GetInstance().GetBuySideOnloadAmount(this.AcctType, this.Account);
                // The new order's value is quantity times price. For example, 100 × 25.5 = 2550.
                double amountOrder = AmountValue * PriceValue;
                if (quotedAmountInfo != null)
                {
                    // Used amount is net of sells. For example, bought 50000 and sold 20000 gives
                    // 30000.
                    updateAmountBuy = quotedAmountInfo.BuyAmount - quotedAmountInfo.SellAmount;
                    updateAmountPending = quotedAmountInfo.BuyPendingAmount;
                }

                // Equality passes. Example: limit 100000 against 30000 used + 10000 pending + 2550
                // order + 5000 in transit = 47550, which passes.
                if (limitAmount >= (updateAmountBuy + updateAmountPending + amountOrder + onLoadAmount))
                {
                    return true;
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{"Res_AmountUsed".GetResource()}{updateAmountBuy}+{"Res_BillAmount".GetResource()}{updateAmountPending }+{"Res_AmountInTransit".GetResource()}{onLoadAmount}+{"Res_OrderAmount".GetResource()}{amountOrder} > {"Res_LimitAmount".GetResource()}{limitAmount}", "Res_Remind".GetResource());
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 检查账户盈亏限额
        /// </summary>
        /// <returns></returns>
        private bool CheckPnlLimit()
        {
            // Account profit is realised (close) profit plus floating (position) profit, read from
            // the shared account info on the main view model.
            double pnl = T0TSUtils.GetMainViewModel().AccountInfo.TotalCloseProfit +
                         T0TSUtils.GetMainViewModel().AccountInfo.TotalPositionProfit;
            var maxLoss = Helpers.SystemConfig.MaxTolerateLoss;
            // Only a loss can block trading, and reaching the threshold exactly blocks. Example:
            // with MaxTolerateLoss 5000, a pnl of -5000 blocks and -4999 passes. If
            // MaxTolerateLoss is 0, any negative pnl blocks.
            if ((pnl < 0) && (Math.Abs(pnl) >= maxLoss))
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    $"{"Res_TotalAmountOfLoss".GetResource()}{pnl.ToString("f0")}{"Res_TheStandHasBeenReached".GetResource()}{maxLoss.ToString("f0")}，{"Res_NoMoreTrading".GetResource()}",
                    "Res_Remind".GetResource());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the checks in a fixed order: loss, then symbol quota, then account money. The first
        /// failure shows its own message and returns false without sending anything. The returned
        /// value says only whether a request was sent; the broker result arrives later through the
        /// callback.
        /// </summary>
        protected override bool Submit()
        {
            if (!CheckPnlLimit())
            {
                return false;
            }

            if (!CheckT0TSPositionLimit())
            {
                return false;
            }

            if (!CheckT0TSAccountAmountLimit())
            {
                return false;
            }

            //将委托请求信息状态变为初始化状态
            T0TSSimpleOrderInfo onloadOrder = new T0TSSimpleOrderInfo()
            {
                SubmitTime = DateTime.Now,
                HostOrderViewModel = this,
                AcctType = AcctType,
                Acct = Account,
                Symbol = Symbol,
                TradeSide = TradeSide,
                OrderQty = (int)AmountValue,
                OrderPrice = PriceValue
            };
            // The order is registered before the request goes out. The name of FailOrder and the
            // note on the failure branch show that AppendNewOrder places it in the in-transit
            // queue, where later submissions count it in the onload quantity and amount.
            T0TSOrderUpdateMng.GetInstance().AppendNewOrder(onloadOrder);
            // The callback's msg holds the order number on success and the failure text otherwise.
            // The trader ID from T0TSLimitInfoMng is sent with the order.
            CATSOrderSingleAdapter.SubSingleOrder(this, (bool ret, string msg) =>
            {
                if (ret)
                {
                    // Records the broker order number on the in-transit entry that was registered
                    // before sending.
                    onloadOrder.OrderNo = msg;
                }
                else
                {
                    //报单失败的情况,从OnloadOrder队列里移除
                    T0TSOrderUpdateMng.GetInstance().FailOrder(onloadOrder);
                }
                // SubComplete is posted through this view model's Dispatcher, so the result
                // reaches the UI on the dispatcher thread whichever thread runs the callback.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.SubComplete(ret,
                        ret
                            ? string.Format($"{"Res_SuccessfulOrderOrderNo".GetResource()}{{0}}", msg)
                            : string.Format($"{"Res_OrderFailed".GetResource()}{{0}}", msg));
                }));
            }, CorrType, T0TSLimitInfoMng.GetInstance().TraderID);
            // True here means the request was handed to the adapter; success or failure is
            // reported afterwards by SubComplete.
            return true;
        }
    }
    #endregion T0TSOrderViewModel

    #region T0TSPositionShowViewModel
    /// <summary>
    /// Holds one T0TSAccountInfo as a fixed reference for binding; the property cannot be replaced
    /// after construction.
    /// </summary>
    public class T0TSPositionShowViewModel
    {
        public T0TSAccountInfo AccountInfo
        {
            get;
            private set;
        }

        public T0TSPositionShowViewModel(T0TSAccountInfo accountInfo)
        {
            this.AccountInfo = accountInfo;
        }
    }
    #endregion T0TSPositionShowViewModel

    #region T0TSPostionViewModel
    /// <summary>
    /// One row of per-account, per-symbol position data. Setting Symbol moves the market-data
    /// subscription to the new symbol. MarketValue is recomputed when Symbol or NetFilledQty
    /// changes and on each market-data refresh.
    /// </summary>
    public class T0TSPostionViewModel : BindableBase, IDoubleClickItem
    {
        /// <summary>
        /// Every property setter here raises PropertyChanged only when the new value differs from
        /// the stored one. Assigning the same value therefore triggers no recalculation.
        /// </summary>
        private string _Acct = string.Empty;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        private string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        private string _Symbol = string.Empty;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }

        /// <summary>
        /// BuyFill and SellFill are created once in the constructor and cannot be replaced from
        /// outside. Callers update the fields of the existing objects instead.
        /// </summary>
        private T0TSFillInfo _BuyFill;
        public T0TSFillInfo BuyFill
        {
            get { return _BuyFill; }
            private set
            {
                if (_BuyFill != value)
                {
                    _BuyFill = value;
                    OnPropertyChanged("BuyFill");
                }
            }
        }

        private T0TSFillInfo _SellFill;
        public T0TSFillInfo SellFill
        {
            get { return _SellFill; }
            private set
            {
                if (_SellFill != value)
                {
                    _SellFill = value;
                    OnPropertyChanged("SellFill");
                }
            }
        }

        /// <summary>
        /// Changing this value makes the PropertyChanged handler recompute MarketValue.
        /// </summary>
        private double _NetFilledQty;
        public double NetFilledQty
        {
            get { return _NetFilledQty; }
            set
            {
                if (_NetFilledQty != value)
                {
                    _NetFilledQty = value;
                    OnPropertyChanged("NetFilledQty");
                }
            }
        }

        /// <summary>
        /// Starts as NaN, which means not computed yet. The first Symbol assignment or NetFilledQty
        /// change sets it to a number.
        /// </summary>
        private double _MarketValue = double.NaN;
        public double MarketValue
        {
            get { return _MarketValue; }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }

        /// <summary>
        /// Stays NaN until something outside this class assigns it; nothing here computes it.
        /// </summary>
        private double _CostPrice = double.NaN;
        public double CostPrice
        {
            get { return _CostPrice; }
            set
            {
                if (_CostPrice != value)
                {
                    _CostPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }

        private int _BuySideCurrentLimitQty;
        public int BuySideCurrentLimitQty
        {
            get { return _BuySideCurrentLimitQty; }
            set
            {
                if (_BuySideCurrentLimitQty != value)
                {
                    _BuySideCurrentLimitQty = value;
                    OnPropertyChanged("BuySideCurrentLimitQty");
                }
            }
        }

        private int _SellSideCurrentLimitQty;
        public int SellSideCurrentLimitQty
        {
            get { return _SellSideCurrentLimitQty; }
            set
            {
                if (_SellSideCurrentLimitQty != value)
                {
                    _SellSideCurrentLimitQty = value;
                    OnPropertyChanged("SellSideCurrentLimitQty");
                }
            }
        }

        private double _TotalFillAmount;
        public double TotalFillAmount
        {
            get { return _TotalFillAmount; }
            set
            {
                if (_TotalFillAmount != value)
                {
                    _TotalFillAmount = value;
                    OnPropertyChanged("TotalFillAmount");
                }
            }
        }

        private double _PositionProfit;
        public double PositionProfit
        {
            get { return _PositionProfit; }
            set
            {
                if (_PositionProfit != value)
                {
                    _PositionProfit = value;
                    OnPropertyChanged("PositionProfit");
                }
            }
        }

        private double _CloseProfit;
        public double CloseProfit
        {
            get { return _CloseProfit; }
            set
            {
                if (_CloseProfit != value)
                {
                    _CloseProfit = value;
                    OnPropertyChanged("CloseProfit");
                }
            }
        }

        private double _Fee;
        public double Fee
        {
            get { return _Fee; }
            set
            {
                if (_Fee != value)
                {
                    _Fee = value;
                    OnPropertyChanged("Fee");
                }
            }
        }

        /// <summary>
        /// Replaced on every Symbol change; it holds the subscription returned by
        /// CATSMDSnapshotAdapter.SubCommonMD.
        /// </summary>
        private BasicMDViewModel _MD;
        public BasicMDViewModel MD
        {
            get { return _MD; }
            private set
            {
                if (_MD != value)
                {
                    _MD = value;
                    OnPropertyChanged("MD");
                }
            }
        }

        /// <summary>
        /// The refresh handler is stored in a field, so registering and unregistering use one
        /// delegate instance that this object keeps referenced. The fills are created before the
        /// PropertyChanged subscription, so assigning them does not enter the handler.
        /// </summary>
        public T0TSPostionViewModel()
        {
            this._MDViewModelUpdatedHandler = this.MDViewModel_Updated;
            this.BuyFill = new T0TSFillInfo();
            this.SellFill = new T0TSFillInfo();
            this.PropertyChanged += this.T0TSPostionViewModel_PropertyChanged;
        }

        /// <summary>
        /// Market value is LastPrice × |NetFilledQty|, and it is 0 when the position is flat or no
        /// market data is subscribed. Example: a net position of -200 at a last price of 10.5 gives
        /// 2100.
        /// </summary>
        private void CalcMarketValue()
        {
            if (this.NetFilledQty == 0 || MD == null)
            {
                this.MarketValue = 0;
                return;
            }

            // Math.Abs makes a short position report a positive market value, the same as a long
            // position of equal size.
            this.MarketValue = this.LastPrice * Math.Abs(this.NetFilledQty);

        }

        /// <summary>
        /// Uses the latest trade price (Zjcj) when it is present and not NaN, otherwise the
        /// symbol's previous close. It reads MD without a null check, so callers must first make
        /// sure MD is set, as CalcMarketValue does.
        /// </summary>
        public double LastPrice
        {
            get
            {
                return (this.MD.Zjcj != null && !this.MD.Zjcj.IsNaN) ? this.MD.Zjcj.Value : Symbol.GetPrevClosePrice();
            }

        }

        /// <summary>
        /// Holds the same delegate for the whole lifetime of the row; see the constructor.
        /// </summary>
        private EventHandler _MDViewModelUpdatedHandler;
        private void MDViewModel_Updated(object sender, EventArgs e)
        {
            CalcMarketValue();
        }

        /// <summary>
        /// Handles this object's own PropertyChanged events. A Symbol change moves the market-data
        /// subscription and refreshes the value; a NetFilledQty change only refreshes the value.
        /// </summary>
        private void T0TSPostionViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                if (this.MD != null)
                {
                    // The handler is detached before the old subscription is released, so the
                    // previous symbol's data no longer updates this row.
                    this.MD.UnRegisterWeakRefreshEvent(this._MDViewModelUpdatedHandler);
                    CATSAdapter.CATSMDSnapshotAdapter.UnSubCommonMD(this.MD);
                }
                // Subscribes to the new symbol and attaches the refresh handler, so later ticks
                // for that symbol call CalcMarketValue.
                this.MD = CATSAdapter.CATSMDSnapshotAdapter.SubCommonMD(this.Symbol);
                this.MD.RegisterWeakRefreshEvent(this._MDViewModelUpdatedHandler);
                CalcMarketValue();
            }
            else if (e.PropertyName == "NetFilledQty")
            {
                CalcMarketValue();
            }
        }

        /// <summary>
        /// The command is created on first access and then reused, so every binding shares one
        /// instance.
        /// </summary>
        private System.Windows.Input.ICommand _DoubleClickCommand;
        public System.Windows.Input.ICommand DoubleClickCommand
        {
            get
            {
                if (this._DoubleClickCommand == null)
                {
                    this._DoubleClickCommand = new RelayCommand((param) =>
                    {
                        // Opens a trade window only for a non-empty symbol that the CATS
                        // market-data manager recognises as a commodity; otherwise a double-click
                        // does nothing.
                        if (!string.IsNullOrEmpty(this.Symbol) && CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.Symbol) != null)
                        {
                            T0TSUtils.BeginInvoke(() =>
                            {
                                // The command parameter is one comma-joined string in the order
                                // symbol, account type, account. Execution is posted through
                                // T0TSUtils.BeginInvoke.
                                T0TSUtils.ShowTradeWindowCommand.Execute($"{this.Symbol},{this.AcctType},{this.Acct}");
                            });
                        }
                    });
                }

                return _DoubleClickCommand;
            }
        }
    }
    #endregion T0TSPostionViewModel

    /// <summary>
    /// Per-account profit figures with change notification; the setters follow the same
    /// equality-guarded pattern as the position row.
    /// </summary>
    public class T0TSProfitInfo : BindableBase
    {
        private string _Acct = string.Empty;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        private string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        private double _PositionProfit;
        public double PositionProfit
        {
            get { return _PositionProfit; }
            set
            {
                if (_PositionProfit != value)
                {
                    _PositionProfit = value;
                    OnPropertyChanged("PositionProfit");
                }
            }
        }

        private double _CloseProfit;
        public double CloseProfit
        {
            get { return _CloseProfit; }
            set
            {
                if (_CloseProfit != value)
                {
                    _CloseProfit = value;
                    OnPropertyChanged("CloseProfit");
                }
            }
        }

        private double _Fee;
        public double Fee
        {
            get { return _Fee; }
            set
            {
                if (_Fee != value)
                {
                    _Fee = value;
                    OnPropertyChanged("Fee");
                }
            }
        }
    }

    /// <summary>
    /// 增加日期的盈亏信息
    /// </summary>
    class T0TSProfitInfoEx : T0TSProfitInfo
    {
        /// <summary>
        /// This setter uses the base UpdateProperty helper instead of the explicit
        /// compare-and-notify pattern.
        /// </summary>
        private DateTime _Date;
        public DateTime Date
        {
            get { return _Date; }
            set { this.UpdateProperty(ref this._Date, value); }
        }
    }

    /// <summary>
    /// 自有盈亏的缓存和同步
    /// </summary>
    class T0TSProfitMng : BindableBase
    {
        /// <summary>
        /// 盈亏缓存文件路径
        /// </summary>
        private static readonly string _SqliteFilePath = "TSPnl.dat";

        /// <summary>
        /// Table name; the file path and the password constant above are passed together to every
        /// SqliteHelper call.
        /// </summary>
        private static readonly string TableName = "Pnl";
        private static readonly string _Pwd = "<SQLITE_PASSWORD>";

        /// <summary>
        /// Column names. Init creates them in the order DATE, CATSACCT, ACCTTYPE, ACCT,
        /// CLOSEPROFIT, POSITIONPROFIT, FEE, TRADERID, and FetchToUsageLog reads rows by these
        /// ordinals 0–7 through select *. Reordering the arrays in Init changes what each ordinal
        /// returns.
        /// </summary>
        private static readonly string Field_Date = "DATE";
        private static readonly string Field_CatsAcct = "CATSACCT";
        private static readonly string Field_AcctType = "ACCTTYPE";
        private static readonly string Field_Acct = "ACCT";
        private static readonly string Field_CloseProfit = "CLOSEPROFIT";
        private static readonly string Field_PositionProfit = "POSITIONPROFIT";
        private static readonly string Field_Fee = "FEE";
        private static readonly string Field_TradeID = "TRADERID";

        #region 单例模式方法区
        /// <summary>
        /// Single shared instance, created on first use by GetInstance.
        /// </summary>
        private static T0TSProfitMng _instance = null;
        /// <summary>
        /// This one lock object guards creating and disposing the instance and also every database
        /// read and write in the class. File access is therefore serialized across threads.
        /// </summary>
        private static object _mutext = new Object();
        /// <summary>
        /// Creates the instance and runs Init under the lock, so the file and table setup happens
        /// once before any caller receives the instance.
        /// </summary>
        public static T0TSProfitMng GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new T0TSProfitMng(_SqliteFilePath);
                    _instance.Init();
                }
            }

            return _instance;
        }

        /// <summary>
        /// After disposing the instance, clears it so the next GetInstance builds a new one and
        /// runs Init again.
        /// </summary>
        public static void DisposeInstance()
        {
            lock (_mutext)
            {
                if (_instance != null)
                {
                    _instance.Dispose();
                    _instance = null;
                }
            }
        }
        #endregion

        public string SqliteFilePath { get; private set; }

        public T0TSProfitMng(string filePath)
        {
            this.SqliteFilePath = filePath;
        }


        private bool disposed = false;
        /// <summary>
        /// The flag makes repeated Dispose calls forward to the base only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the encrypted file and the Pnl table with every column typed as text. The last
        /// argument is the comma-joined list of the identifying columns: date, CATS account,
        /// account type, account and trader ID.
        /// </summary>
        public void Init()
        {
            try
            {
                SqliteHelper.CreateFile(this.SqliteFilePath, _Pwd);
                SqliteHelper.CreateTable(this.SqliteFilePath, TableName, _Pwd,
                    new string[] { Field_Date, Field_CatsAcct, Field_AcctType, Field_Acct, Field_CloseProfit, Field_PositionProfit, Field_Fee, Field_TradeID },
                    new string[] { "text", "text", "text", "text", "text", "text", "text", "text" },
                    string.Join(",", new string[] { Field_Date, Field_CatsAcct, Field_AcctType, Field_Acct, Field_TradeID }));
            }
            catch (Exception ex)
            {
                // Setup errors are only logged at debug level. Later database calls then fail
                // inside their own try blocks and return false or empty results.
                WHelper.AppendEventLog(LogLevel.Debug, "init t0pnl exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills one command with a replace-into of a full row. replace into swaps out a row that
        /// conflicts on a unique constraint, so the identifying columns passed to CreateTable
        /// decide whether a repeated save overwrites or adds a row. Null strings are stored as
        /// empty text, and numbers become text with four decimals, for example 123.456789 becomes
        /// "123.4568".
        /// </summary>
        private void BuildUpdateSql(SqliteCommand cmd, string catsAcct, string date, string acctType, string acct, double closeProfit, double positionProfit, double fee, string traderID)
        {
            cmd.CommandText = $"replace into {TableName}({Field_Date}, {Field_CatsAcct}, {Field_AcctType}, {Field_Acct}, {Field_CloseProfit}, {Field_PositionProfit}, {Field_Fee},{Field_TradeID})" +
                              " values (@date, @catsAcct, @acctType, @acct, @closeProfit, @positionProfit, @fee, @traderID)";
            // Clearing the parameters lets the batch UpdatePnl reuse one command object for every
            // row without duplicate parameter names.
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@date", date ?? string.Empty);
            cmd.Parameters.AddWithValue("@catsAcct", catsAcct ?? string.Empty);
            cmd.Parameters.AddWithValue("@acctType", acctType ?? string.Empty);
            cmd.Parameters.AddWithValue("@acct", acct ?? string.Empty);
            cmd.Parameters.AddWithValue("@closeProfit", closeProfit.ToString("f4"));
            cmd.Parameters.AddWithValue("@positionProfit", positionProfit.ToString("f4"));
            cmd.Parameters.AddWithValue("@fee", fee.ToString("f4"));
            cmd.Parameters.AddWithValue("@traderID", traderID ?? string.Empty);
        }

        /// <summary>
        /// Saves one account's profit under today's local date in yyyyMMdd form, the current CATS
        /// account and the trader ID. It returns true when a row was affected and false on any
        /// exception. Unlike the batch overload, it runs even when the trader ID is empty, and then
        /// stores empty text.
        /// </summary>
        public bool UpdatePnl(string acctType, string acct, double closeProfit, double positionProfit, double fee)
        {
            lock (_mutext)
            {
                try
                {
                    using (SqliteConnection conn = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            string catsAccount = CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                            string date = DateTime.Now.ToString("yyyyMMdd");
                            BuildUpdateSql(cmd, catsAccount, date, acctType, acct, closeProfit, positionProfit, fee, T0TSLimitInfoMng.GetInstance().TraderID);
                            return cmd.ExecuteNonQuery() > 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "update t0pnl exception: " + ex.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Saves several accounts at once from parallel lists, where the same index across the five
        /// lists describes one account. It refuses null lists, lists of unequal length and empty
        /// lists, and an empty trader ID. All rows are written in one transaction.
        /// </summary>
        public bool UpdatePnl(IList<string> acctTypes, IList<string> accts, IList<double> closeProfits, IList<double> positionProfits, IList<double> fees)
        {
            // The trader ID is checked before the lock is taken, so a missing trader ID returns
            // immediately without waiting for other database users.
            if (string.IsNullOrEmpty(T0TSLimitInfoMng.GetInstance().TraderID))
                return false;

            lock (_mutext)
            {
                if (acctTypes == null ||
                    accts == null ||
                    closeProfits == null ||
                    positionProfits == null ||
                    fees == null ||
                    acctTypes.Count != accts.Count ||
                    accts.Count != closeProfits.Count ||
                    closeProfits.Count != positionProfits.Count ||
                    positionProfits.Count != fees.Count)
                {
                    return false;
                }

                // Empty lists pass the length checks but are still reported as false, so callers
                // cannot tell "nothing to save" apart from a failure.
                if (acctTypes.Count == 0)
                    return false;

                try
                {
                    using (SqliteConnection conn = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (SqliteTransaction tran = conn.BeginTransaction())
                        {
                            using (SqliteCommand cmd = conn.CreateCommand())
                            {
                                string catsAccount = CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                                string date = DateTime.Now.ToString("yyyyMMdd");
                                // Every row of the batch shares the same CATS account and date,
                                // which are read once before the loop.
                                for (int index = 0; index < acctTypes.Count; ++index)
                                {
                                    BuildUpdateSql(cmd, catsAccount, date, acctTypes[index], accts[index], closeProfits[index], positionProfits[index], fees[index], T0TSLimitInfoMng.GetInstance().TraderID);
                                    cmd.ExecuteNonQuery();
                                }
                                // Commits only after every row has executed. An exception in the
                                // loop skips the commit, and disposing the uncommitted transaction
                                // rolls back all rows of the batch.
                                tran.Commit();
                            }
                        }
                    }


                    return true;
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "update t0pnl exception: " + ex.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Reads today's rows for the current CATS account and trader and turns each into an
        /// add-type usage log record. It then deletes that account and trader's rows from other
        /// dates. On an exception it logs and returns whatever rows were collected before the
        /// failure.
        /// </summary>
        private List<CATSBizManager_CSharp.UsageLog> FetchToUsageLog()
        {
            lock (_mutext)
            {
                List<CATSBizManager_CSharp.UsageLog> ret = new List<CATSBizManager_CSharp.UsageLog>();
                try
                {
                    using (SqliteConnection conn = SqliteHelper.OpenFile(this.SqliteFilePath, _Pwd))
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            string catsAccount = CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount;
                            string traderID = T0TSLimitInfoMng.GetInstance().TraderID;
                            string date = DateTime.Now.ToString("yyyyMMdd");
                            string sql = $"select * from {TableName} where {Field_Date}=@date and {Field_CatsAcct}=@catsAcct and {Field_TradeID}=@traderID";
                            cmd.CommandText = sql;
                            cmd.Parameters.AddWithValue("@date", date);
                            cmd.Parameters.AddWithValue("@catsAcct", catsAccount ?? string.Empty);
                            cmd.Parameters.AddWithValue("@traderID", traderID ?? string.Empty);
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Ordinals 0–3 are date, CATS account, account type and
                                    // account, following the column order created in Init. The
                                    // item code joins the TS_Pnl key and the trader ID with a dot.
                                    var usageLog = new CATSBizManager_CSharp.UsageLog()
                                    {
                                        useddate = reader.GetString(0),
                                        catsAcct = reader.GetString(1),
                                        acctType = reader.GetString(2),
                                        acct = reader.GetString(3),
                                        itemType = Helper.ClientUsageLog.ClientItemType,
                                        itemCode = $"{Helper.ClientUsageLogKey.TS_Pnl}.{traderID}",
                                        terminateState = Helper.ClientUsageLog.TerminateState_Finish,
                                        usedCount = "1",
                                        paramExt = string.Empty
                                    };
                                    usageLog.reqType = Helper.ClientUsageLog.RequestType_Add;
                                    // Overrides the empty paramExt from the initializer with three
                                    // empty leading fields followed by fee, close profit and
                                    // position profit. Example: ",,,12.5000,300.0000,-50.0000".
                                    usageLog.paramExt = $",,,{reader.GetString(6)},{reader.GetString(4)},{reader.GetString(5)}";
                                    ret.Add(usageLog);
                                }
                            }

                            //移除非当天的数据
                            sql = $"delete from {TableName} where {Field_Date}<>@date and {Field_CatsAcct}=@catsAcct and {Field_TradeID}=@traderID";
                            cmd.CommandText = sql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "fetch t0pnl exception: " + ex.Message);
                }
                // Returns an empty list when nothing matched or the read failed early.
                return ret;
            }
        }

        /// <summary>
        /// 盈亏上传
        /// </summary>
        public void UploadPnl()
        {
            // Without a trader ID no rows can be selected, since the fetch filters on it, so the
            // upload is skipped.
            if (string.IsNullOrEmpty(T0TSLimitInfoMng.GetInstance().TraderID))
                return;

            // The fetch takes the shared lock itself; the hand-off to ClientUsageLog.UpdateLog
            // runs outside it.
            List<CATSBizManager_CSharp.UsageLog> logList = this.FetchToUsageLog();
            Helper.ClientUsageLog.GetInstance().UpdateLog(logList);
        }
    }
}
