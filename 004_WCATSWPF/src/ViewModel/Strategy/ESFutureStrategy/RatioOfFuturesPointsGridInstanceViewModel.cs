/*
 * Holds the state of one ratio-of-futures-points grid strategy instance for the WPF UI: its basic,
 * grid and buy/sell trade parameters, plus live figures such as price ratio, P&L and fees. Setting
 * a call or put symbol on BasicParam runs SubMarketData, which subscribes market data for both
 * legs. Every refresh of either leg then runs MD_Updated, which recomputes PriceRate and Pnl. Pnl
 * is also recomputed when ExecStatisDataView or TotalFee changes, by walking the execution
 * statistics and marking each fill to its leg's latest price. Start, stop, pause, resume and
 * parameter updates are handed to CATSRatioOfFuturePointsGridAdapter. The view, amend and update
 * dialogs all work on copies of the parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// Implements IPausableStrategyViewModel through IsPaused and PauseResumeCommand. Changes to
    /// IsPaused and RunningStatus both post a command re-query, so buttons bound to
    /// CanUpdateInstance and PauseResumeCommand refresh their enabled state.
    /// </summary>
    public class RatioOfFuturesPointsGridInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// The constructor wires symbol-driven resubscription to the object it creates here. The
        /// amend dialog below updates that object in place through CopyTo.
        /// </summary>
        private RatioOfFuturesPointsParam _BasicParam;
        public RatioOfFuturesPointsParam BasicParam
        {
            get
            {
                return _BasicParam;
            }
            set
            {
                if (_BasicParam != value)
                {
                    _BasicParam = value;
                    OnPropertyChanged("BasicParam");
                }
            }
        }

        private RatioOfFuturesPointsGridParam _GridParam;
        public RatioOfFuturesPointsGridParam GridParam
        {
            get
            {
                return _GridParam;
            }
            set
            {
                if (_GridParam != value)
                {
                    _GridParam = value;
                    OnPropertyChanged("GridParam");
                }
            }
        }

        private RatioOfFuturesPointsTradeParam _BuyTradeParam;
        public RatioOfFuturesPointsTradeParam BuyTradeParam
        {
            get
            {
                return _BuyTradeParam;
            }
            set
            {
                if (_BuyTradeParam != value)
                {
                    _BuyTradeParam = value;
                    OnPropertyChanged("BuyTradeParam");
                }
            }
        }

        private RatioOfFuturesPointsTradeParam _SellTradeParam;
        public RatioOfFuturesPointsTradeParam SellTradeParam
        {
            get
            {
                return _SellTradeParam;
            }
            set
            {
                if (_SellTradeParam != value)
                {
                    _SellTradeParam = value;
                    OnPropertyChanged("SellTradeParam");
                }
            }
        }

        /// <summary>
        /// Live numeric figures start as NaN, meaning not yet known. Because NaN != NaN is true,
        /// assigning NaN while the value is already NaN still raises a change notification.
        /// </summary>
        private double _Pnl = double.NaN;
        public double Pnl
        {
            get
            {
                return _Pnl;
            }
            set
            {
                if (_Pnl != value)
                {
                    _Pnl = value;
                    OnPropertyChanged("Pnl");
                }
            }
        }

        private double _TotalFee = double.NaN;
        public double TotalFee
        {
            get
            {
                return _TotalFee;
            }
            set
            {
                if (_TotalFee != value)
                {
                    _TotalFee = value;
                    OnPropertyChanged("TotalFee");
                }
            }
        }

        /// <summary>
        /// When this is not NaN, DoUpdateInstance pre-fills the update dialog's benchmark ratio
        /// with it in place of the configured value.
        /// </summary>
        private double _CurrentBenchmarkRatio = double.NaN;
        public double CurrentBenchmarkRatio
        {
            get
            {
                return _CurrentBenchmarkRatio;
            }
            set
            {
                if (_CurrentBenchmarkRatio != value)
                {
                    _CurrentBenchmarkRatio = value;
                    OnPropertyChanged("CurrentBenchmarkRatio");
                }
            }
        }

        private double _QtyRatioOfCallPut = double.NaN;
        public double QtyRatioOfCallPut
        {
            get
            {
                return _QtyRatioOfCallPut;
            }
            set
            {
                if (_QtyRatioOfCallPut != value)
                {
                    _QtyRatioOfCallPut = value;
                    OnPropertyChanged("QtyRatioOfCallPut");
                }
            }
        }

        /// <summary>
        /// GetUSDRate returns this for the call symbol, and CalcPnlByExecStatis divides by it. A
        /// NaN or 0 here makes the whole Pnl NaN.
        /// </summary>
        private double _CallExchangeUSDRate = double.NaN;
        public double CallExchangeUSDRate
        {
            get
            {
                return _CallExchangeUSDRate;
            }
            set
            {
                if (_CallExchangeUSDRate != value)
                {
                    _CallExchangeUSDRate = value;
                    OnPropertyChanged("CallExchangeUSDRate");
                }
            }
        }

        private double _PutExchangeUSDRate = double.NaN;
        public double PutExchangeUSDRate
        {
            get
            {
                return _PutExchangeUSDRate;
            }
            set
            {
                if (_PutExchangeUSDRate != value)
                {
                    _PutExchangeUSDRate = value;
                    OnPropertyChanged("PutExchangeUSDRate");
                }
            }
        }

        /// <summary>
        /// Codes for RunningStatus. Each one maps through StatusTextMap to the resource key shown
        /// as RunningStatusText.
        /// </summary>
        public static readonly string RUNNING_STATUS_NORMAL = "0";
        public static readonly string RUNNING_STATUS_PLACING = "1";
        public static readonly string RUNNING_STATUS_REALMD_ERROR = "8";
        public static readonly string RUNNING_STATUS_TIME_ERROR = "7";
        private string _RunningStatus = string.Empty;
        public string RunningStatus
        {
            get
            {
                return _RunningStatus;
            }
            set
            {
                if (_RunningStatus != value)
                {
                    _RunningStatus = value;
                    OnPropertyChanged(nameof(RunningStatus));

                    // A code that is not in the map yields empty text rather than throwing.
                    if (StatusTextMap.ContainsKey(_RunningStatus))
                        RunningStatusText = StatusTextMap[_RunningStatus];
                    else RunningStatusText = string.Empty;
                    // The re-query is posted to the application dispatcher, so CanExecute checks
                    // run on the UI thread whichever thread set the status.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private string _RunningStatusText = string.Empty;
        public string RunningStatusText
        {
            get
            {
                return _RunningStatusText;
            }
            set
            {
                if (_RunningStatusText != value)
                {
                    _RunningStatusText = value;
                    OnPropertyChanged("RunningStatusText");
                }
            }
        }

        /// <summary>
        /// The values are resource keys, not display strings.
        /// </summary>
        private Dictionary<string, string> StatusTextMap = new Dictionary<string, string>()
        {
            {RUNNING_STATUS_NORMAL, "Res_DelegateReady_Ellipsis"},
            {RUNNING_STATUS_PLACING, "Res_PlacingAnOrder"},
            {RUNNING_STATUS_REALMD_ERROR, "Res_MarketNotAvailable"},
            {RUNNING_STATUS_TIME_ERROR, "Res_NotDuringTradingHours"},
        };

        /// <summary>
        /// The call leg's Zjcj divided by the put leg's Zjcj. It is NaN when either leg is missing,
        /// zero or NaN; see UpdatePriceRate.
        /// </summary>
        private double _PriceRate = double.NaN;
        public double PriceRate
        {
            get
            {
                return _PriceRate;
            }
            set
            {
                if (_PriceRate != value)
                {
                    _PriceRate = value;
                    OnPropertyChanged(nameof(PriceRate));
                }
            }
        }

        /// <summary>
        /// Market data and bid/ask subscriptions for the two legs. SubMarketData always replaces
        /// each leg's pair together.
        /// </summary>
        private BidAskBookViewModel CallBA { get; set; }
        private CommonMDViewModel CallMD { get; set; }
        private CommonMDViewModel PutMD { get; set; }
        private BidAskBookViewModel PutBA { get; set; }
        /// <summary>
        /// A single delegate instance is kept, so the same object is passed to both
        /// RegisterWeakRefreshEvent and UnRegisterWeakRefreshEvent.
        /// </summary>
        private EventHandler _MDUpdateHandler = null;

        /// <summary>
        /// The parameter objects are created before the handlers are hooked, so
        /// BasicParam_PropertyChanged listens to the final object. The self-subscription makes Pnl
        /// follow ExecStatisDataView and TotalFee.
        /// </summary>
        public RatioOfFuturesPointsGridInstanceViewModel() : base(StrategyType.RatioOfFuturesPointsGrid)
        {
            BasicParam = new RatioOfFuturesPointsParam();
            GridParam = new RatioOfFuturesPointsGridParam();
            BuyTradeParam = new RatioOfFuturesPointsTradeParam();
            SellTradeParam = new RatioOfFuturesPointsTradeParam();
            _MDUpdateHandler = new EventHandler(MD_Updated);
            BasicParam.PropertyChanged += BasicParam_PropertyChanged;

            this.PropertyChanged += RatioOfFuturesPointsGridInstanceViewModel_PropertyChanged;
        }

        private void RatioOfFuturesPointsGridInstanceViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Setting Pnl raises "Pnl", which this filter ignores, so the recalculation does not
            // loop.
            if(e.PropertyName == "ExecStatisDataView" || e.PropertyName == "TotalFee")
            {
                Pnl = CalcPnlByExecStatis();    
            }
        }

        private void BasicParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CallSymbolFull" || e.PropertyName == "PutSymbolFull")
            {
                SubMarketData();
            }
        }

        /// <summary>
        /// 订阅实时行情
        /// </summary>
        public void SubMarketData()
        {
            // An empty symbol leaves that leg's existing subscription untouched. A leg is
            // resubscribed only when its symbol differs from the subscribed one, so repeated calls
            // with the same symbols just refresh PriceRate.
            if (!string.IsNullOrEmpty(BasicParam.CallSymbolFull))
            {
                if (CallMD == null || CallMD.SymbolFull != BasicParam.CallSymbolFull)
                {
                    // The old leg's market data, bid/ask and refresh handler are all released
                    // before the new symbol is subscribed. This keeps only one symbol per leg
                    // feeding MD_Updated.
                    if (CallMD != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(CallMD);
                        CATSCommonMDAdapter.UnSubBidAsk(CallBA);
                        CallMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    CallMD = CATSCommonMDAdapter.SubCommonMD(BasicParam.CallSymbolFull);
                    CallBA = CATSCommonMDAdapter.SubBidAsk(BasicParam.CallSymbolFull);
                    CallMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
                }
            }
            if (!string.IsNullOrEmpty(BasicParam.PutSymbolFull))
            {
                if (PutMD == null || PutMD.SymbolFull != BasicParam.PutSymbolFull)
                {
                    if (PutMD != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(PutMD);
                        CATSCommonMDAdapter.UnSubBidAsk(PutBA);
                        PutMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                    }
                    PutMD = CATSCommonMDAdapter.SubCommonMD(BasicParam.PutSymbolFull);
                    PutBA = CATSCommonMDAdapter.SubBidAsk(BasicParam.PutSymbolFull);
                    PutMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
                }
            }
            // Recomputed immediately, so PriceRate reflects the current data without waiting for
            // the next refresh.
            UpdatePriceRate();
        }

        private void UpdatePriceRate()
        {
            if(CallMD != null && PutMD != null)
            {
                // A null Zjcj counts as 0, which the check below turns into NaN. Example: call
                // 4500 and put 1500 give PriceRate 3.0, while put 0 gives NaN instead of dividing
                // by zero.
                double callMDValue = (CallMD.Zjcj!=null)?CallMD.Zjcj.Value:0;
                double putMDValue = (PutMD.Zjcj!=null)?PutMD.Zjcj.Value:0;
                if(callMDValue != 0 && !double.IsNaN(callMDValue) && putMDValue != 0 && !double.IsNaN(putMDValue) )
                {
                    PriceRate = callMDValue / putMDValue;
                }
                else PriceRate = double.NaN;
            }
            else
            {
                PriceRate = double.NaN;
            }
        }

        /// <summary>
        /// Fires on a refresh of either leg. PriceRate and Pnl both depend on the latest prices, so
        /// both are recomputed.
        /// </summary>
        private void MD_Updated(object sender, EventArgs e)
        {
            UpdatePriceRate();
            Pnl = CalcPnlByExecStatis();
        }

        /// <summary>
        /// The put leg is checked before the call leg. Within a leg, a positive non-NaN
        /// SettlementPrice wins over Zjcj. Zjcj's value is returned even when it is NaN. A symbol
        /// matching neither leg gives NaN.
        /// </summary>
        public double GetLastPrice(string symbolFull)
        {
            if(PutMD != null && PutMD.SymbolFull == symbolFull)
            {
                if (PutMD.SettlementPrice != null && !PutMD.SettlementPrice.IsNaN && PutMD.SettlementPrice.Value > 0)
                    return PutMD.SettlementPrice.Value;
                else if (PutMD.Zjcj != null)
                    return PutMD.Zjcj.Value;
                else return double.NaN;
            }
            else if(CallMD != null && CallMD.SymbolFull == symbolFull)
            {
                if (CallMD.SettlementPrice != null && !CallMD.SettlementPrice.IsNaN && CallMD.SettlementPrice.Value > 0)
                    return CallMD.SettlementPrice.Value;
                else if (CallMD.Zjcj != null)
                    return CallMD.Zjcj.Value;
                else return double.NaN;
            }
            return double.NaN;
        }

        /// <summary>
        /// Matches against the configured symbols in BasicParam, not the subscribed MD objects, so
        /// the rate is found even before market data arrives.
        /// </summary>
        public double GetUSDRate(string symbolFull)
        {
            if (BasicParam.CallSymbolFull == symbolFull)
                return CallExchangeUSDRate;
            else if (BasicParam.PutSymbolFull == symbolFull)
                return PutExchangeUSDRate;
            return double.NaN;
        }

        /// <summary>
        /// Sums, over every execution-statistics row, the mark-to-market gain divided by that leg's
        /// USD rate, then subtracts TotalFee. Returns NaN when there is no view, when the view has
        /// no rows, or as soon as any row lacks a usable price or rate, so a partial total is never
        /// returned.
        /// </summary>
        public double CalcPnlByExecStatis()
        {
            if (ExecStatisDataView == null)
                return double.NaN;
            double retPnl = double.NaN;

            // The collection's SyncObject is held while iterating. The early returns inside
            // release it when they leave the lock block.
            lock (ExecStatisDataView.SyncObject)
            {
                foreach (StrategyExecStatisDataViewModel item in ExecStatisDataView.SourceCollection)
                {
                    double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType);
                    double lastPrice = GetLastPrice(item.SymbolFull);
                    if (double.IsNaN(lastPrice) || lastPrice == 0)
                        return double.NaN;
                    double usdRate = GetUSDRate(item.SymbolFull);
                    if (double.IsNaN(usdRate) || usdRate == 0)
                        return double.NaN;
                    // 汇率修改到一个点，可能会导致很大误差，具体取决于汇率价格值（例如txf对应汇率是4.5）
                    double singlePnl = (lastPrice * item.FilledQty * commodityMultiplier - item.FillAmount)/usdRate;
                    // Rows that are not buy side gain when the price falls, so the sign is
                    // flipped; the example above becomes -50.
                    if (!WHelper.IsBuyTradeSide(item.Tradeside))
                        singlePnl = -singlePnl;
                    // retPnl starts as NaN so that an empty collection stays NaN. The first row
                    // switches it to 0 before adding.
                    if (double.IsNaN(retPnl)) retPnl = 0;
                    retPnl += singlePnl;

                }
            }
            // A NaN TotalFee is treated as no fee rather than making Pnl NaN.
            if (!double.IsNaN(retPnl) && !double.IsNaN(TotalFee))
                retPnl -= TotalFee;
            return retPnl;
        }


        /// <summary>
        /// Parameters can be updated only on a running, paused instance. This matches
        /// CanUpdateInstance, which is checked again here because the state may have changed since
        /// the button was enabled.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            if (Status == StrategyStatus.Executing && IsPaused)
            {
                // The dialog edits copies. This instance's parameters only serve to pre-fill it.
                RatioOfFuturesPointsGridUpdateViewModel updateVM = new RatioOfFuturesPointsGridUpdateViewModel();
                this.GridParam.CopyTo(updateVM.GridParam);
                this.BuyTradeParam.CopyTo(updateVM.TradeParam.BuyTradeParam);
                this.SellTradeParam.CopyTo(updateVM.TradeParam.SellTradeParam);
                // Replaces the copied benchmark ratio with the live one, as text, whenever the
                // live one is known.
                if (!double.IsNaN(CurrentBenchmarkRatio))
                {
                    updateVM.GridParam.BenchmarkRatio = CurrentBenchmarkRatio.ToString();
                }

                DefaultWindow window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Update") + Common.Helpers.GetStrategyResource(StrategyType.RatioOfFuturesPointsGrid) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 580,
                    Content = updateVM,
                };
                // On confirm, the dialog values are flattened into string key/value pairs and sent
                // through the adapter. The spread entries use the Dbl values, which the setters
                // have already divided by 100, so an entry of "1.5" is sent as 0.015. The
                // quantities are sent as the raw entered text.
                updateVM.ConfirmEvent += (o, s) =>
                {
                    var dic = new Dictionary<string, string>();
                    dic["type"] = "updateParams";
                    dic["benchmarkRatio"] = updateVM.GridParam.BenchmarkRatio;
                    dic["upSpreadRatioPercent"] = updateVM.GridParam.DblUpSpreadRatioPercent.ToString();
                    dic["downSpreadRatioPercent"] = updateVM.GridParam.DblDownSpreadRatioPercent.ToString();
                    dic["singleTargetQty"] = updateVM.GridParam.SingleTargetQty;
                    dic["maxNetBuyQty"] = updateVM.GridParam.MaxNetBuyQty;
                    dic["maxNetSellQty"] = updateVM.GridParam.MaxNetSellQty;
                    dic["maxBuyPositionQty"] = updateVM.GridParam.MaxBuyPositionQty;
                    dic["maxSellPositionQty"] = updateVM.GridParam.MaxSellPositionQty;
                    dic["buyTradeSide"] = updateVM.TradeParam.BuyTradeParam.TradeSide;
                    dic["buyHedgeFlag"] = updateVM.TradeParam.BuyTradeParam.HedgeFlag;
                    dic["buyPriceType"] = updateVM.TradeParam.BuyTradeParam.PriceType;
                    dic["buyTicks"] = updateVM.TradeParam.BuyTradeParam.PriceOffsetTicks.ToString();
                    dic["buyAutoCancelTime"] = updateVM.TradeParam.BuyTradeParam.AutoCancelSec.ToString();
                    dic["buyReplacePriceType"] = updateVM.TradeParam.BuyTradeParam.PriceTypeBD;
                    dic["buyReplaceTicks"] = updateVM.TradeParam.BuyTradeParam.ReplacePriceOffsetTicks.ToString();
                    dic["buyMaxReplaceCount"] = updateVM.TradeParam.BuyTradeParam.NumReplace.ToString();
                    dic["sellTradeSide"] = updateVM.TradeParam.SellTradeParam.TradeSide;
                    dic["sellHedgeFlag"] = updateVM.TradeParam.SellTradeParam.HedgeFlag;
                    dic["sellPriceType"] = updateVM.TradeParam.SellTradeParam.PriceType;
                    dic["sellTicks"] = updateVM.TradeParam.SellTradeParam.PriceOffsetTicks.ToString();
                    dic["sellAutoCancelTime"] = updateVM.TradeParam.SellTradeParam.AutoCancelSec.ToString();
                    dic["sellReplacePriceType"] = updateVM.TradeParam.SellTradeParam.PriceTypeBD;
                    dic["sellReplaceTicks"] = updateVM.TradeParam.SellTradeParam.ReplacePriceOffsetTicks.ToString();
                    dic["sellMaxReplaceCount"] = updateVM.TradeParam.SellTradeParam.NumReplace.ToString();
                    CATSRatioOfFuturePointsGridAdapter.DoUpdate(this, dic, null);
                };
                // The view model drives closing. ShowDialog below blocks until then.
                updateVM.RequestClose += (a, b) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.Executing && IsPaused;
        }

        /// <summary>
        /// Opens the add dialog read-only (IsJustViewing) on copies, so nothing shown there can
        /// reach this instance.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            RatioOfFuturesPointsGridAddViewModel addVM = new RatioOfFuturesPointsGridAddViewModel();

            this.BasicParam.CopyTo(addVM.BasicParam);
            //设置日期和启动时间
            addVM.BasicParam.LoadTimeFromBase();
            addVM.BasicParam.LoadAcctFromBase();
            this.GridParam.CopyTo(addVM.GridParam);
            this.BuyTradeParam.CopyTo(addVM.TradeParam.BuyTradeParam);
            this.SellTradeParam.CopyTo(addVM.TradeParam.SellTradeParam);
            addVM.IsJustViewing = true;
            addVM.IsForChangeParam = false;

            Window window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType.RatioOfFuturesPointsGrid) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 400,
                Height = 600,
                Content = addVM,
            };
            addVM.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Editing is allowed only in Ready, before start; in any other state the call does
        /// nothing.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (this.Status == StrategyStatus.Ready)
            {
                RatioOfFuturesPointsGridAddViewModel addVM = new RatioOfFuturesPointsGridAddViewModel();

                this.BasicParam.CopyTo(addVM.BasicParam);
                //设置日期和启动时间
                addVM.BasicParam.LoadTimeFromBase();
                addVM.BasicParam.LoadAcctFromBase();
                this.GridParam.CopyTo(addVM.GridParam);
                this.BuyTradeParam.CopyTo(addVM.TradeParam.BuyTradeParam);
                this.SellTradeParam.CopyTo(addVM.TradeParam.SellTradeParam);
                addVM.IsJustViewing = false;
                addVM.IsForChangeParam = true;

                Window window = new DefaultWindow()
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + Common.Helpers.GetStrategyResource(StrategyType.RatioOfFuturesPointsGrid) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 600,
                    Content = addVM,
                };
                // Only ChangeParamEvent writes the edited copies back, in place. If CopyTo raises
                // CallSymbolFull or PutSymbolFull changes, BasicParam_PropertyChanged resubscribes
                // the affected leg.
                addVM.ChangeParamEvent += (sender, e) =>
                {
                    addVM.BasicParam.CopyTo(this.BasicParam);
                    addVM.GridParam.CopyTo(this.GridParam);
                    addVM.TradeParam.BuyTradeParam.CopyTo(this.BuyTradeParam);
                    addVM.TradeParam.SellTradeParam.CopyTo(this.SellTradeParam);
                };
                addVM.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        //暂停功能
        private bool _IsPaused;

        /// <summary>
        /// IsPaused decides whether CanUpdateInstance allows an update and which action
        /// PauseResumeCommand takes. A command re-query is therefore posted on every change.
        /// </summary>
        public bool IsPaused
        {
            get
            {
                return _IsPaused;
            }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged("IsPaused");
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private ICommand _pauseresumecommand;
        /// <summary>
        /// Created lazily, once. Execute checks Status again because the state may have changed
        /// since CanExecute ran. While executing, it resumes when paused and pauses otherwise.
        /// CanExecute also requires that no operation is in progress (IsOperating).
        /// </summary>
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand(
                        param =>
                        {
                            if (Status == StrategyStatus.Executing)
                            {
                                if (IsPaused)
                                {
                                    DoResume();
                                }
                                else
                                {
                                    DoPause();
                                }
                            }
                        },
                        param => !IsOperating && CanPauseResume(param)
                        );
                }
                return _pauseresumecommand;
            }
        }

        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The adapter carries out the request; IsPaused is not changed here.
        /// </summary>
        private void DoPause()//暂停功能
        {
            CATSRatioOfFuturePointsGridAdapter.DoPause(this);
        }

        private void DoResume()//恢复功能
        {
            CATSRatioOfFuturePointsGridAdapter.DoResume(this);
        }

        /// <summary>
        /// Start and stop are delegated to the adapter, which reports success and a message through
        /// the callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSRatioOfFuturePointsGridAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSRatioOfFuturePointsGridAdapter.DoStop(this, callback);
        }
    }
}
