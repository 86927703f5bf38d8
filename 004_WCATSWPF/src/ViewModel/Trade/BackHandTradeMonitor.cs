/*
 * Watches one source order, found by its order number, and places a reverse "back-hand" trade once
 * a price target is reached. Once the source is filled, UpdateMonitor calls CreatePriceMonitor,
 * which turns percentage settings and the commodity tick size into an upper and a lower trigger
 * price. It then builds an HQPriceMonitor, subscribes to its PriceReachEvent and checks the price
 * at once. When the event fires, DoBackHandTrade submits an opposite-side single order for the
 * filled quantity at a configured price type shifted by ticks and clamped to the limit prices. The
 * order is tagged with the source order number. Cancel and a completed trade each set a flag that
 * stops any further monitor or trade. Every one of these paths shares one lock.
 */
using System;
using System.Linq;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 后手单交易监控类
    /// </summary>
    public class BackHandTradeMonitor : BindableBase
    {
        /// <summary>
        /// The number is the only link to the source order; the order itself is looked up again
        /// from the adapter each time it is needed.
        /// </summary>
        private string SourceOrderNo { get; set; }

        public BackHandTradeMonitor(string orderNo)
        {
            SourceOrderNo = orderNo;
            // Both flags start false; once either becomes true, UpdateMonitor builds no monitor
            // and DoBackHandTrade returns early.
            HasDoBackHandTrade = false;
            HasCancelled = false;
        }

        /// <summary>
        /// 后手原始单
        /// </summary>
        public OrderUpdateViewModel SourceOrderItem
        {
            // Fetched on every read, so it reflects the adapter's current state and is null if the
            // adapter does not know the number.
            get { return CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(SourceOrderNo); }
        }

        /// <summary>
        /// 行情监控类
        /// </summary>
        private HQPriceMonitor _PriceMonitor;
        public HQPriceMonitor PriceMonitor
        {
            get { return _PriceMonitor; }
            private set
            {
                if (_PriceMonitor != value)
                {
                    _PriceMonitor = value;
                    OnPropertyChanged(nameof(PriceMonitor));
                }
            }
        }

        private string _HigherTargetPriceString;
        /// <summary>
        /// 上边界价格显示文字
        /// </summary>
        public string HigherTargetPriceString
        {
            get { return _HigherTargetPriceString; }
            set
            {
                if (_HigherTargetPriceString != value)
                {
                    _HigherTargetPriceString = value;
                    OnPropertyChanged(nameof(HigherTargetPriceString));
                }
            }
        }

        private string _LowerTargetPriceString;
        //下边界价格显示文字
        public string LowerTargetPriceString
        {
            get { return _LowerTargetPriceString; }
            set
            {
                if (_LowerTargetPriceString != value)
                {
                    _LowerTargetPriceString = value;
                    OnPropertyChanged(nameof(LowerTargetPriceString));
                }
            }
        }

        /// <summary>
        /// 是否已经取消监控
        /// </summary>
        private bool HasCancelled { get; set; }

        /// <summary>
        /// 是否已经做了后手单
        /// </summary>
        private bool HasDoBackHandTrade { get; set; }

        /// <summary>
        /// Guards PriceMonitor and both flags across TryStartMonitor, UpdateMonitor, Cancel and
        /// DoBackHandTrade. C# lock is reentrant on the same thread, so TryStartMonitor can call
        /// UpdateMonitor while holding it. A PriceReachEvent raised synchronously during
        /// CheckPriceReach can likewise enter DoBackHandTrade.
        /// </summary>
        private object _Lock = new object();
        /// <summary>
        /// 开始该后手单的监控
        /// </summary>
        public bool TryStartMonitor()
        {
            lock(_Lock)
            {
                // A monitor is built only when none exists. The result is false when the source is
                // not filled, the back-hand side is disabled, percentUp is NaN, the commodity is
                // missing, or the monitor was already cancelled or traded.
                if(PriceMonitor == null)
                {
                    UpdateMonitor();
                }
                return PriceMonitor != null;
            }
        }

        /// <summary>
        /// 创建HQPriceMonitor监控
        /// </summary>
        /// <returns></returns>
        private HQPriceMonitor CreatePriceMonitor()
        {
            OrderUpdateViewModel orderItem = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(SourceOrderNo);
            // Only a filled source order yields a monitor; any other status, or an unknown order
            // number, falls through to the null return.
            if (orderItem != null && orderItem.Status == (int)OrderStatus.Filled)//需要对原始单完成的情况进行监控
            {
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(orderItem.Symbol);

                //初始化生成HQPriceMonitor
                BackHandTradeParamViewModel paramVM = new BackHandTradeParamViewModel();
                // For a buy source, percentUp comes from PriceUpPercent and percentDown from
                // PriceDownPercentForSell. For a sell source, they come from PriceDownPercent and
                // PriceUpPercentForBuy.
                double percentUp = WHelper.IsBuyTradeSide(orderItem.TradeSide) ? paramVM.PriceUpPercent : paramVM.PriceDownPercent;
                double percentDown = WHelper.IsBuyTradeSide(orderItem.TradeSide) ? paramVM.PriceDownPercentForSell : paramVM.PriceUpPercentForBuy;
                // A buy source needs the back-hand sell option enabled, and a sell source needs
                // the back-hand buy option.
                if ((WHelper.IsBuyTradeSide(orderItem.TradeSide) && paramVM.IsBackHandSellCheck) ||
                    (!WHelper.IsBuyTradeSide(orderItem.TradeSide) && paramVM.IsBackHandBuyCheck))
                {
                    // A NaN percentUp or a missing commodity means no monitor. A NaN percentDown
                    // only means there is no second bound, and priceDown stays NaN.
                    if (!double.IsNaN(percentUp) && commodity != null)
                    {
                        percentUp /= 100;
                        if (!double.IsNaN(percentDown))
                        {
                            percentDown /= 100;
                        }
                        //取得价格
                        double priceUp = WHelper.IsBuyTradeSide(orderItem.TradeSide) ? (orderItem.AvgPrice * (1 + percentUp)) : (orderItem.AvgPrice * (1 - percentUp));
                        double priceDown = double.NaN;
                        if (!double.IsNaN(percentDown))
                        {
                            priceDown = WHelper.IsBuyTradeSide(orderItem.TradeSide) ? (orderItem.AvgPrice * (1 - percentDown)) : (orderItem.AvgPrice * (1 + percentDown));
                        }
                        //按照TickSize进行取值
                        double limitPriceUp = Math.Round(priceUp, commodity.m_dblTickSize.GetPrecision());
                        double limitPriceDown = double.NaN;
                        if (!double.IsNaN(priceDown))
                        {
                            limitPriceDown = Math.Round(priceDown, commodity.m_dblTickSize.GetPrecision());
                        }
                        //对个别情况 特殊调整价格
                        if (WHelper.IsBuyTradeSide(orderItem.TradeSide))
                        {
                            if (limitPriceUp < priceUp)
                            {
                                limitPriceUp += commodity.m_dblTickSize;
                            }
                            if (!double.IsNaN(limitPriceDown) && limitPriceDown > priceDown)
                            {
                                limitPriceDown -= commodity.m_dblTickSize;
                            }
                        }
                        else
                        {
                            if (limitPriceUp > priceUp)
                            {
                                limitPriceUp -= commodity.m_dblTickSize;
                            }
                            if (!double.IsNaN(limitPriceDown) && limitPriceDown < priceDown)
                            {
                                limitPriceDown += commodity.m_dblTickSize;
                            }
                        }

                        WHelper.AppendEventLog(LogLevel.Info, "Start backhand monitoring of orderNo:{0} with upprice {1}(percent:{2}) and downprice {3}(percent:{4})",
                            orderItem.OrderNo, limitPriceUp, percentUp.ToString("p4"), !double.IsNaN(limitPriceDown) ? limitPriceDown.ToString() : "--", !double.IsNaN(percentDown) ? percentDown.ToString("p4") : "--");

                        // The argument order puts the higher price first on both sides: for a buy,
                        // limitPriceUp lies above the average, and for a sell, limitPriceDown
                        // does.
                        if (WHelper.IsBuyTradeSide(orderItem.TradeSide))
                        {
                            return new HQPriceMonitor(orderItem.Symbol, limitPriceUp, limitPriceDown);
                        }
                        else
                        {
                            return new HQPriceMonitor(orderItem.Symbol, limitPriceDown, limitPriceUp);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 更新设置
        /// </summary>
        /// <returns></returns>
        public bool UpdateMonitor()
        {
            lock(_Lock)
            {
                // The old monitor is unsubscribed and stopped before being replaced, so it can no
                // longer trigger a trade.
                if(PriceMonitor != null)
                {
                    PriceMonitor.PriceReachEvent -= PriceMonitor_PriceReachEvent;
                    PriceMonitor.StopMonitor();
                    PriceMonitor = null;
                }

                // After a trade or a cancel, no new monitor is built and the method returns false.
                if(!HasDoBackHandTrade && !HasCancelled)
                {
                    PriceMonitor = CreatePriceMonitor();
                    if (PriceMonitor != null)
                    {
                        OrderUpdateViewModel orderItem = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(SourceOrderNo);
                        Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(orderItem.Symbol);

                        // NaN > 0 is false, so a missing lower bound shows "--". A price of 10.52
                        // with a tick precision of 2 formats with "f2" as "10.52".
                        HigherTargetPriceString = PriceMonitor.HigherTargetPrice > 0 ? PriceMonitor.HigherTargetPrice.ToString($"f{commodity.m_dblTickSize.GetPrecision()}") : "--";
                        LowerTargetPriceString = PriceMonitor.LowerTargetPrice > 0 ? PriceMonitor.LowerTargetPrice.ToString($"f{commodity.m_dblTickSize.GetPrecision()}") : "--";

                        // The handler is subscribed before the immediate check, so a price that is
                        // already past a target triggers the trade through the event.
                        PriceMonitor.PriceReachEvent += PriceMonitor_PriceReachEvent;
                        PriceMonitor.CheckPriceReach();//检查下价格是否已经满足条件
                    }
                }

                return PriceMonitor != null;
            }
        }

        /// <summary>
        /// 取消按钮命令
        /// </summary>
        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if(_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand(
                        param =>
                        {
                            // Cancel runs only if the user answers Yes to the confirmation box.
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AfterTheOrderMonitoringIsCancelledTheBackhandTransactionOfThe"), 
                                ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question, true) == System.Windows.MessageBoxResult.Yes)
                            {
                                Cancel();
                            }
                        });
                }
                return _CancelCommand;
            }
        }

        /// <summary>
        /// 取消该后手单的监控
        /// </summary>
        public event EventHandler CancelEvent;
        public void Cancel()
        {
            lock(_Lock)
            {
                // Once the back-hand trade is done, Cancel does nothing: HasCancelled stays false
                // and no CancelEvent is raised.
                if(!HasDoBackHandTrade)//做过后手单已经处理完了就不需要取消操作了
                {
                    HasCancelled = true;

                    if(CancelEvent != null)
                    {
                        // CancelEvent is raised while the lock is held and before the monitor is
                        // stopped.
                        CancelEvent(this, new EventArgs());
                    }

                    if (PriceMonitor != null)
                    {
                        // The monitor is stopped but stays subscribed and assigned; HasCancelled
                        // is what keeps DoBackHandTrade from acting.
                        PriceMonitor.StopMonitor();
                    }
                }
            }
        }

        /// <summary>
        /// 下单提交事件
        /// </summary>
        public event Action<OrderViewModel> PrevBackTradeEvent;

        /// <summary>
        /// 后手单提交完事件
        /// </summary>
        public event EventHandler BackTradeDoneEvent;

        /// <summary>
        /// 做后手交易
        /// </summary>
        private void DoBackHandTrade()
        {
            lock (_Lock)
            {
                // Repeated price events, or events that arrive after a cancel, are ignored here.
                if (HasDoBackHandTrade || HasCancelled)
                {
                    return;
                }

                OrderUpdateViewModel orderItem = CATSOrderUpdateExAdapter.Singleton.GetOrderByOrderNo(SourceOrderNo);
                if (orderItem != null && orderItem.Status == (int)OrderStatus.Filled)//需要对原始单完成的情况进行监控
                {
                    BackHandTradeParamViewModel paramVM = new BackHandTradeParamViewModel();
                    // The side check is repeated on a fresh parameter view model. If that side is
                    // disabled, nothing is submitted and HasDoBackHandTrade stays false, but the
                    // monitor is still stopped below.
                    if ((WHelper.IsBuyTradeSide(orderItem.TradeSide) && paramVM.IsBackHandSellCheck) ||
                        (!WHelper.IsBuyTradeSide(orderItem.TradeSide) && paramVM.IsBackHandBuyCheck))
                    {
                        SingleOrderViewModel orderVM = new SingleOrderViewModel();
                        orderVM.Account = orderItem.Acct;
                        orderVM.AcctType = orderItem.AcctType;
                        orderVM.Symbol = orderItem.Symbol;
                        orderVM.AmountValue = orderItem.FilledQty;
                        // The new order's side is the opposite of the source: sell parameters
                        // after a buy, buy parameters after a sell.
                        orderVM.TradeSide = WHelper.IsBuyTradeSide(orderItem.TradeSide) ? paramVM.SellTradeSide : paramVM.BuyTradeSide;
                        orderVM.PriceType = "0";
                        //获取价格

                        double price = double.NaN;
                        price = WrapPriceTypeForSingleOrder.GetOrderPrice(orderItem.Symbol, WHelper.IsBuyTradeSide(orderItem.TradeSide) ? paramVM.SellPriceType : paramVM.BuyPriceType);
                        // A NaN price or a missing commodity returns without setting
                        // HasDoBackHandTrade or stopping the monitor, so a later price event can
                        // try again.
                        if (double.IsNaN(price))
                        {
                            return;
                        }
                        //tick偏移
                        Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(orderItem.Symbol);
                        if (commodity == null)
                        {
                            return;
                        }
                        int priceTick = WHelper.IsBuyTradeSide(orderItem.TradeSide) ? paramVM.SellPriceTick : paramVM.BuyPriceTick;
                        // With a base price of 10.50, a tick of 0.01 and priceTick -2, the price
                        // becomes 10.48. It is then clamped to at most m_dblUpPrice and at least
                        // m_dblDownPrice, so a m_dblUpPrice of 10.45 would give 10.45.
                        price += priceTick * commodity.m_dblTickSize;
                        price = Math.Min(price, commodity.m_dblUpPrice);
                        price = Math.Max(price, commodity.m_dblDownPrice);

                        orderVM.PriceValue = price;
                        //处理监控
                        orderVM.CorrType = "CLIENT_BACKHAND_ORDER";
                        orderVM.CorrId = SourceOrderNo;
                        orderVM.OrderParam = string.Empty;
                        orderVM.OrderErrorEvent += OrderVM_OrderErrorEvent;
                        // Just before the order is submitted, PrevBackTradeEvent receives the
                        // order view model.
                        orderVM.PrevSubmitOrderEvent += (sender, arg) =>
                        {
                            PrevBackTradeEvent?.Invoke(orderVM);
                        };
                        // The order is submitted without a confirmation prompt or an error popup;
                        // failures reach OrderVM_OrderErrorEvent instead.
                        orderVM.IgnoreConfirm = true;
                        orderVM.PopupErrorMsg = false;
                        orderVM.SubmitOrderCommand.Execute(orderVM.TradeSide);
                        // The flag is set as soon as Execute returns, so this monitor never
                        // submits a second back-hand order.
                        HasDoBackHandTrade = true;

                        if (BackTradeDoneEvent != null)
                        {
                            BackTradeDoneEvent(this, new EventArgs());
                        }

                        //log
                        if (WHelper.IsBuyTradeSide(orderItem.TradeSide))
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "Backhand selling parameters ：tradeSide:{0}，priceType:{1}，priceTick:{2}", paramVM.SellTradeSide, paramVM.SellPriceType, paramVM.SellPriceTick);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "Backhand buying parameters ：tradeSide:{0}，priceType:{1}，priceTick:{2}", paramVM.BuyTradeSide, paramVM.BuyPriceType, paramVM.BuyPriceTick);
                        }

                        // The interpolated string leaves the literal placeholders {0}{1}{2}{3}
                        // between the two resource texts. string.Format then fills them with the
                        // price, the side label, the commodity name and the amount.
                        string message = string.Format($"{ResourcesHelper.GetResource("Res_SubmitBackhandTransactionAtCommissionPrice", WordsType.WT_Sentence)}{{0}}{{1}}{{2}}{{3}}{ResourcesHelper.GetResource("Res_Shares", WordsType.WT_Sentence)}", price, ResourcesHelper.GetResource(WHelper.TradesideToUIKey(orderVM.TradeSide)), commodity.m_strCommodityName, orderVM.AmountValue);
                        // The alert is queued on the dispatcher with BeginInvoke, so it is
                        // appended later on the UI thread rather than inside the lock.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(message);
                        }));
                    }

                    // The monitor stops whenever the source is filled, including when the
                    // back-hand side turned out to be disabled.
                    PriceMonitor?.StopMonitor();
                }
            }
        }

        /// <summary>
        /// 发送后手单后出现问题
        /// </summary>
        private void OrderVM_OrderErrorEvent(SingleOrderViewModel orderVM, string errorMsg)
        {
            // The error box is queued onto the UI dispatcher so it can be raised from whichever
            // thread reports the failure.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AutomaticBackhandTransactionFailedErrorMessage", WordsType.WT_Decision) + "{0}", errorMsg),
                    ResourcesHelper.GetResource("Res_AutoBackhandError"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }));
        }

        /// <summary>
        /// 监控价格已到达
        /// </summary>
        private void PriceMonitor_PriceReachEvent(object sender, EventArgs e)
        {
            // Every price hit is routed to DoBackHandTrade, whose flags and lock keep the trade to
            // a single submission.
            DoBackHandTrade();
        }
    }
}
