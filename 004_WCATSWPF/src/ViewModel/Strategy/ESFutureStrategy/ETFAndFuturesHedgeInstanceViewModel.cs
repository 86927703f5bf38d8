/*
 * Drives one running instance of the ETF and futures hedge strategy: its market data
 * subscriptions, live profit and loss, manual ETF orders and parameter dialogs. Changing any of
 * the three leg symbols in Param resubscribes market data through CATSCommonMDAdapter. Every
 * market data refresh, and every change to the execution statistics or the fee, recomputes Pnl
 * from the execution rows. Trade, cancel, change and pause commands check Status and the
 * RunningStatus code, then send string dictionaries through CATSETFAndFuturesHedgeAdapter. Dialogs
 * are modal windows owned by the main window, so each command blocks until its window closes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class ETFAndFuturesHedgeInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// Running status codes are plain strings compared with RunningStatus by value, and each is
        /// also a key of StatusTextMap. Only RUNNING_STATUS_NORMAL enables the trade and cancel
        /// commands, and only RUNNING_STATUS_PAUSE enables live parameter updates.
        /// </summary>
        public static readonly string RUNNING_STATUS_NORMAL = "0";
        public static readonly string RUNNING_STATUS_PLACING = "1";
        public static readonly string RUNNING_STATUS_REALMD_ERROR = "8";
        public static readonly string RUNNING_STATUS_TIME_ERROR = "7";
        public static readonly string RUNNING_STATUS_STOP = "D";
        public static readonly string RUNNING_STATUS_PAUSE = "P";

        private ETFAndFuturesHedgeParamViewModel _Param;
        /// <summary>
        /// The setter raises a change only for a different reference. The constructor subscribes to
        /// PropertyChanged of the first Param it creates, and that subscription is what calls
        /// SubMarketData when a symbol changes.
        /// </summary>
        public ETFAndFuturesHedgeParamViewModel Param
        {
            get
            {
                return _Param;
            }
            set
            {
                if (_Param != value)
                {
                    _Param = value;

                    OnPropertyChanged("Param");
                }
            }
        }

        /// <summary>
        /// The quantity, ratio, money and rate properties below start as NaN until assigned. NaN
        /// never equals NaN, so assigning NaN to a property that already holds NaN still passes the
        /// inequality check and raises PropertyChanged again.
        /// </summary>
        private double _CurrentIdxFTTargetQty = Double.NaN;
        public double CurrentIdxFTTargetQty
        {
            get
            {
                return _CurrentIdxFTTargetQty;
            }
            set
            {
                if (_CurrentIdxFTTargetQty != value)
                {
                    _CurrentIdxFTTargetQty = value;
                    OnPropertyChanged("CurrentIdxFTTargetQty");
                }
            }
        }

        private double _CurrentIdxFTFilledQty = Double.NaN;
        public double CurrentIdxFTFilledQty
        {
            get
            {
                return _CurrentIdxFTFilledQty;
            }
            set
            {
                if (_CurrentIdxFTFilledQty != value)
                {
                    _CurrentIdxFTFilledQty = value;
                    OnPropertyChanged("CurrentIdxFTFilledQty");
                }
            }
        }

        private double _CurrentExcgRateFTTargetQty = Double.NaN;
        public double CurrentExcgRateFTTargetQty
        {
            get
            {
                return _CurrentExcgRateFTTargetQty;
            }
            set
            {
                if (_CurrentExcgRateFTTargetQty != value)
                {
                    _CurrentExcgRateFTTargetQty = value;
                    OnPropertyChanged("CurrentExcgRateFTTargetQty");
                }
            }
        }

        private double _CurrentExcgRateFTFilledQty = Double.NaN;
        public double CurrentExcgRateFTFilledQty
        {
            get
            {
                return _CurrentExcgRateFTFilledQty;
            }
            set
            {
                if (_CurrentExcgRateFTFilledQty != value)
                {
                    _CurrentExcgRateFTFilledQty = value;
                    OnPropertyChanged("CurrentExcgRateFTFilledQty");
                }
            }
        }

        /// <summary>
        /// The two ETF unit quantities start at 0 rather than NaN, so they read as zero until
        /// assigned.
        /// </summary>
        private double _EtfUnitQtyForIdxFT;
        public double EtfUnitQtyForIdxFT
        {
            get
            {
                return _EtfUnitQtyForIdxFT;
            }
            set
            {
                if (_EtfUnitQtyForIdxFT != value)
                {
                    _EtfUnitQtyForIdxFT = value;
                    OnPropertyChanged("EtfUnitQtyForIdxFT");
                }
            }
        }

        private double _EtfUnitQtyForExcgRateFT;
        public double EtfUnitQtyForExcgRateFT
        {
            get
            {
                return _EtfUnitQtyForExcgRateFT;
            }
            set
            {
                if (_EtfUnitQtyForExcgRateFT != value)
                {
                    _EtfUnitQtyForExcgRateFT = value;
                    OnPropertyChanged("EtfUnitQtyForExcgRateFT");
                }
            }
        }

        private string _RunningStatus = String.Empty;
        public string RunningStatus
        {
            get
            {
                return _RunningStatus;
            }
            // Setting a new code also sets RunningStatusText to the matching StatusTextMap entry,
            // which is a resource key such as Res_Finished rather than display text; an unknown
            // code clears the text. The trade, cancel and update commands depend on this value, so
            // the setter then queues a command requery so WPF re-evaluates their CanExecute.
            set
            {
                if (_RunningStatus != value)
                {
                    _RunningStatus = value;
                    OnPropertyChanged("RunningStatus");
                    if (StatusTextMap.ContainsKey(_RunningStatus))
                    {
                        RunningStatusText = StatusTextMap[_RunningStatus];
                    }
                    else
                    {
                        RunningStatusText = String.Empty;
                    }
                    // BeginInvoke queues InvalidateRequerySuggested onto the application
                    // dispatcher without blocking the caller. It needs Application.Current to be
                    // non-null.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                }
            }
        }

        private string _RunningStatusText = String.Empty;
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

        private double _RatioOfCallPut = Double.NaN;
        public double RatioOfCallPut
        {
            get
            {
                return _RatioOfCallPut;
            }
            set
            {
                if (_RatioOfCallPut != value)
                {
                    _RatioOfCallPut = value;
                    OnPropertyChanged("RatioOfCallPut");
                }
            }
        }

        /// <summary>
        /// CalcPnlByExecStatis recomputes this whenever ExecStatisDataView or TotalFee changes and
        /// on every market data refresh. The recalculation handler ignores the Pnl property itself,
        /// so assigning Pnl does not loop.
        /// </summary>
        private double _Pnl = Double.NaN;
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

        private double _TotalFee = Double.NaN;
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
        /// These per-leg USD conversion rates are looked up by GetUSDRate. While the rate for any
        /// row's symbol is NaN or zero, CalcPnlByExecStatis returns NaN.
        /// </summary>
        private double _EtfExchangeUSDRate = Double.NaN;
        public double EtfExchangeUSDRate
        {
            get
            {
                return _EtfExchangeUSDRate;
            }
            set
            {
                if (_EtfExchangeUSDRate != value)
                {
                    _EtfExchangeUSDRate = value;
                    OnPropertyChanged("EtfExchangeUSDRate");
                }
            }
        }

        private double _IdxFTExchangeUSDRate = Double.NaN;
        public double IdxFTExchangeUSDRate
        {
            get
            {
                return _IdxFTExchangeUSDRate;
            }
            set
            {
                if (_IdxFTExchangeUSDRate != value)
                {
                    _IdxFTExchangeUSDRate = value;
                    OnPropertyChanged("IdxFTExchangeUSDRate");
                }
            }
        }

        private double _ExcgRateFTExchangeUSDRate = Double.NaN;
        public double ExcgRateFTExchangeUSDRate
        {
            get
            {
                return _ExcgRateFTExchangeUSDRate;
            }
            set
            {
                if (_ExcgRateFTExchangeUSDRate != value)
                {
                    _ExcgRateFTExchangeUSDRate = value;
                    OnPropertyChanged("ExcgRateFTExchangeUSDRate");
                }
            }
        }

        private double _PriceRate = Double.NaN;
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
                    OnPropertyChanged("PriceRate");
                }
            }
        }

        /// <summary>
        /// Each leg (ETF, index future and exchange-rate future) has one common market data model
        /// and one bid/ask book. SubMarketData always replaces a leg's pair together, so once
        /// subscribed both refer to the same symbol.
        /// </summary>
        private BidAskBookViewModel ETFBA { get; set; }
        private CommonMDViewModel ETFMD { get; set; }
        private CommonMDViewModel FutureMD { get; set; }
        private BidAskBookViewModel FutureBA { get; set; }
        private CommonMDViewModel RateFutureMD { get; set; }
        private BidAskBookViewModel RateFutureBA { get; set; }

        /// <summary>
        /// Maps each running status code to a resource key; the RunningStatus setter copies the key
        /// into RunningStatusText.
        /// </summary>
        private Dictionary<string, string> StatusTextMap = new Dictionary<string, string>
        {
            {RUNNING_STATUS_NORMAL,"Res_DelegateReady_Ellipsis"},
            {RUNNING_STATUS_PLACING,"Res_PlacingAnOrder"},
            {RUNNING_STATUS_REALMD_ERROR,"Res_MarketNotAvailable"},
            {RUNNING_STATUS_TIME_ERROR,"Res_NotDuringTradingHours"},
            {RUNNING_STATUS_STOP,"Res_Finished"},
            {RUNNING_STATUS_PAUSE,"Res_Suspended"}
        };

        /// <summary>
        /// Creates a fresh Param, then builds the market data handler once and keeps it in a field
        /// so the same delegate can later be passed to UnRegisterWeakRefreshEvent. Subscribing to
        /// its own PropertyChanged lets a replaced ExecStatisDataView or a new TotalFee trigger a
        /// Pnl recalculation.
        /// </summary>
        public ETFAndFuturesHedgeInstanceViewModel() : base(StrategyType.ETFAndFuturesHedge)
        {
            Param = new ETFAndFuturesHedgeParamViewModel();
            _MDUpdateHandler = new EventHandler(MD_Updated);
            Param.PropertyChanged += Param_PropertyChanged;
            this.PropertyChanged += RatioOfFuturesPointsInstanceViewModel_PropertyChanged;
        }

        /// <summary>
        /// Recomputes Pnl when the execution statistics view is replaced or the total fee changes.
        /// Pnl, which this handler sets, is not in the filter, so the recalculation does not
        /// re-enter itself.
        /// </summary>
        private void RatioOfFuturesPointsInstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ExecStatisDataView" || e.PropertyName == "TotalFee")
            {
                Pnl = CalcPnlByExecStatis();
            }
        }

        /// <summary>
        /// Only the three leg symbols matter here. Other parameter changes need no resubscription,
        /// and SubMarketData itself skips legs whose symbol is empty or already subscribed.
        /// </summary>
        private void Param_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EtfSymbol" || e.PropertyName == "IdxFTSymbol" || e.PropertyName == "ExcgRateFTSymbol")
            {
                SubMarketData();
            }
        }

        /// <summary>
        /// For each leg with a non-empty symbol, resubscribes only when nothing is subscribed yet
        /// or SymbolFull differs from the configured symbol. The old market data and bid/ask
        /// subscriptions are released and their handlers unregistered before the new ones are
        /// created, so a leg never holds two subscriptions. An empty symbol leaves that leg's
        /// previous subscription in place. Example: changing IdxFTSymbol to another contract
        /// releases FutureMD and FutureBA, subscribes both for the new contract and registers the
        /// handlers on them.
        /// </summary>
        public void SubMarketData()
        {
            if (!String.IsNullOrEmpty(Param.EtfSymbol))
            {
                if (ETFMD == null || ETFMD.SymbolFull != Param.EtfSymbol)
                {
                    // On a leg's first subscription there is nothing to release, so unsubscribing
                    // and unregistering are skipped.
                    if (ETFMD != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(ETFMD);
                        CATSCommonMDAdapter.UnSubBidAsk(ETFBA);
                        ETFMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                        ETFBA.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                    }
                    ETFMD = CATSCommonMDAdapter.SubCommonMD(Param.EtfSymbol);
                    ETFBA = CATSCommonMDAdapter.SubBidAsk(Param.EtfSymbol);
                    ETFMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    ETFBA.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                }
            }

            if (!String.IsNullOrEmpty(Param.IdxFTSymbol))
            {
                if (FutureMD == null || FutureMD.SymbolFull != Param.IdxFTSymbol)
                {
                    if (FutureMD != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(FutureMD);
                        CATSCommonMDAdapter.UnSubBidAsk(FutureBA);
                        FutureMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                        FutureBA.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                    }
                    FutureMD = CATSCommonMDAdapter.SubCommonMD(Param.IdxFTSymbol);
                    FutureBA = CATSCommonMDAdapter.SubBidAsk(Param.IdxFTSymbol);
                    FutureMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    FutureBA.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                }
            }

            if (!String.IsNullOrEmpty(Param.ExcgRateFTSymbol))
            {
                if (RateFutureMD == null || RateFutureMD.SymbolFull != Param.ExcgRateFTSymbol)
                {
                    if (RateFutureMD != null)
                    {
                        CATSCommonMDAdapter.UnSubCommonMD(RateFutureMD);
                        CATSCommonMDAdapter.UnSubBidAsk(RateFutureBA);
                        RateFutureMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                        RateFutureBA.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                    }
                    RateFutureMD = CATSCommonMDAdapter.SubCommonMD(Param.ExcgRateFTSymbol);
                    RateFutureBA = CATSCommonMDAdapter.SubBidAsk(Param.ExcgRateFTSymbol);
                    RateFutureMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
                    RateFutureBA.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                }
            }
        }

        /// <summary>
        /// Any refresh on a subscribed market data model recomputes Pnl, because GetLastPrice reads
        /// its prices from those models.
        /// </summary>
        private void MD_Updated(object sender, EventArgs e)
        {
            Pnl = CalcPnlByExecStatis();
        }

        /// <summary>
        /// Returns the price used to value a position: a positive, non-NaN settlement price wins,
        /// otherwise Zjcj, otherwise NaN. Legs are checked in the order index future, ETF,
        /// exchange-rate future, so if two legs share a symbol the first match answers. A symbol
        /// matching no subscribed leg gives NaN. Example: settlement 0 and Zjcj 3.2 returns 3.2,
        /// because the settlement price must be above zero.
        /// </summary>
        public double GetLastPrice(string symbolFull)
        {
            if (FutureMD != null && FutureMD.SymbolFull == symbolFull)
            {
                if (FutureMD.SettlementPrice != null && !FutureMD.SettlementPrice.IsNaN && FutureMD.SettlementPrice.Value > 0)
                {
                    return FutureMD.SettlementPrice.Value;
                }

                // Zjcj is not checked for NaN or zero here; CalcPnlByExecStatis rejects either
                // result.
                if (FutureMD.Zjcj != null)
                {
                    return FutureMD.Zjcj.Value;
                }
                else
                {
                    return Double.NaN;
                }
            }

            if (ETFMD != null && ETFMD.SymbolFull == symbolFull)
            {
                if (ETFMD.SettlementPrice != null && !ETFMD.SettlementPrice.IsNaN && ETFMD.SettlementPrice.Value > 0)
                {
                    return ETFMD.SettlementPrice.Value;
                }

                if (ETFMD.Zjcj != null)
                {
                    return ETFMD.Zjcj.Value;
                }
                else
                {
                    return Double.NaN;
                }
            }

            if (RateFutureMD != null && RateFutureMD.SymbolFull == symbolFull)
            {
                if (RateFutureMD.SettlementPrice != null && !RateFutureMD.SettlementPrice.IsNaN && RateFutureMD.SettlementPrice.Value > 0)
                {
                    return RateFutureMD.SettlementPrice.Value;
                }

                if (RateFutureMD.Zjcj != null)
                {
                    return RateFutureMD.Zjcj.Value;
                }
                else
                {
                    return Double.NaN;
                }
            }

            return Double.NaN;
        }

        /// <summary>
        /// Matches against the configured Param symbols, not the subscribed models, in the order
        /// ETF, index future, exchange-rate future. Any other symbol returns NaN.
        /// </summary>
        public double GetUSDRate(string symbolFull)
        {
            if (Param.EtfSymbol == symbolFull)
            {
                return EtfExchangeUSDRate;
            }

            if (Param.IdxFTSymbol == symbolFull)
            {
                return IdxFTExchangeUSDRate;
            }

            if (Param.ExcgRateFTSymbol == symbolFull)
            {
                return ExcgRateFTExchangeUSDRate;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Sums a value for each execution statistics row, then subtracts TotalFee. A row's value
        /// is GetLastPrice times FilledQty times the commodity multiplier, minus FillAmount,
        /// divided by the row's USD rate, and it is negated for non-buy sides. Example: price 10,
        /// FilledQty 100, multiplier 1, FillAmount 950 and rate 1 give (1000 - 950) / 1 = 50 for a
        /// buy and -50 for a sell. Returns NaN if the view is null, if it has no rows, or if any
        /// row lacks a usable price or rate.
        /// </summary>
        public double CalcPnlByExecStatis()
        {
            if (this.ExecStatisDataView == null)
            {
                return Double.NaN;
            }
            double rtn = Double.NaN;
            // Holding SyncObject keeps the row collection stable during enumeration; returning
            // from inside the lock still releases it.
            lock (ExecStatisDataView.SyncObject)
            {
                foreach (StrategyExecStatisDataViewModel item in this.ExecStatisDataView.SourceCollection)
                {
                    double qtyMultplier = CATSBizManager_CSharp.CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType);

                    double midPrice = GetLastPrice(item.SymbolFull);
                    // A single unpriced row makes the whole result NaN rather than a partial sum.
                    if (Double.IsNaN(midPrice) || midPrice == 0)
                    {
                        return Double.NaN;
                    }

                    double rateUSD = GetUSDRate(item.SymbolFull);
                    if (Double.IsNaN(rateUSD) || rateUSD == 0)
                    {
                        return Double.NaN;
                    }

                    double tmpPnlValue = (midPrice * item.FilledQty * qtyMultplier - item.FillAmount) / rateUSD;

                    if (!WHelper.IsBuyTradeSide(item.Tradeside))
                    {
                        tmpPnlValue *= -1;
                    }

                    // rtn starts as NaN so an empty collection stays NaN; the first valid row
                    // switches it to zero before adding.
                    if (Double.IsNaN(rtn))
                    {
                        rtn = 0;
                    }
                    rtn += tmpPnlValue;
                }
            }

            // The fee is subtracted only when both values are known; a NaN TotalFee leaves the
            // gross sum unchanged.
            if ((!Double.IsNaN(rtn)) && (!Double.IsNaN(TotalFee)))
            {
                rtn -= TotalFee;
            }
            return rtn;
        }

        /// <summary>
        /// Buy and sell open the same ETF order dialog with a different side. Each is enabled only
        /// while the instance is Running with the normal running status, and a RunningStatus change
        /// triggers the requery that refreshes this.
        /// </summary>
        private ICommand _BuyTradeCommand = null;
        public ICommand BuyTradeCommand
        {
            get
            {
                if (_BuyTradeCommand == null)
                {
                    _BuyTradeCommand = new RelayCommand(
                        (param) =>
                        {
                            DoTrade(true);
                        },
                        (param) =>
                        {
                            if (Status == StrategyStatus.Running && RunningStatus == RUNNING_STATUS_NORMAL)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    );
                }
                return _BuyTradeCommand;
            }
        }

        private ICommand _SellTradeCommand = null;
        public ICommand SellTradeCommand
        {
            get
            {
                if (_SellTradeCommand == null)
                {
                    _SellTradeCommand = new RelayCommand(
                        (param) =>
                        {
                            DoTrade(false);
                        },
                        (param) =>
                        {
                            if (Status == StrategyStatus.Running && RunningStatus == RUNNING_STATUS_NORMAL)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    );
                }
                return _SellTradeCommand;
            }
        }

        /// <summary>
        /// Shows a modal ETF order dialog prefilled with the ETF symbol and account. Confirming
        /// forwards the dialog model to DoTradeInstance, the dialog's RequestClose closes the
        /// window, and ShowDialog blocks until then.
        /// </summary>
        private void DoTrade(bool isBuyCall)
        {
            ETFBuyOrSellViewModel vm = new ETFBuyOrSellViewModel(isBuyCall);
            vm.Symbol = Param.EtfSymbol;
            vm.ETFAccount = Param.EtfAcct;
            vm.Symbol = Param.EtfSymbol;
            // The lambda captures vm, so DoTradeInstance receives the same model the user edited.
            vm.ConfirmEvent += (object o, EventArgs s) =>
            {
                DoTradeInstance(vm);
            };

            Window window = new DefaultWindow
            {
                Title = isBuyCall ? ResourcesHelper.GetResource("Res_BuyETF") : ResourcesHelper.GetResource("Res_SellETF"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 250,
                Height = 300,
                Content = vm
            };
            vm.RequestClose += (object o, EventArgs e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Status is checked again because it may have changed while the dialog was open. The order
        /// goes out as strings: type buy or sell, side 1 for buy or 2 for sell, and an auto-cancel
        /// of 0 seconds.
        /// </summary>
        private void DoTradeInstance(ETFBuyOrSellViewModel updateParam)
        {
            if (Status != StrategyStatus.Running) return;
            if (updateParam == null) return;
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["type"] = updateParam.IsBuy ? "buy" : "sell";
            param["etfOrderQty"] = updateParam.Amount.ToString();
            param["etfTradeSide"] = updateParam.IsBuy ? "1" : "2";
            param["etfOrderPrice"] = updateParam.PriceValue.ToString();
            param["etfOrderType"] = updateParam.PricreType;
            param["etfAutoCancelSec"] = "0";

            CATSETFAndFuturesHedgeAdapter.DoUpdate(this, param, null);
        }

        /// <summary>
        /// Both cancel commands ask for Yes before sending cancelETFOrders. The buy variant sends
        /// side 1 and the sell variant side 2, matching the side codes in DoTradeInstance, and both
        /// are enabled under the same rule as the trade commands.
        /// </summary>
        private ICommand cancelBuyCommand = null;
        public ICommand CancelBuyCommand
        {
            get
            {
                if (cancelBuyCommand == null)
                {
                    cancelBuyCommand = new RelayCommand(
                        new Action<object>(p =>
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmWithdrawal"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                Dictionary<string, string> param = new Dictionary<string, string>();
                                param["type"] = "cancelETFOrders";
                                param["etfTradeSide"] = "1";
                                CATSETFAndFuturesHedgeAdapter.DoUpdate(this, param);
                            }
                        }),
                        new Predicate<object>(p =>
                        {
                            if (Status == StrategyStatus.Running && RunningStatus == RUNNING_STATUS_NORMAL)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        })
                    );
                }
                return cancelBuyCommand;
            }
        }

        private ICommand cancelSellCommand = null;
        public ICommand CancelSellCommand
        {
            get
            {
                if (cancelSellCommand == null)
                {
                    cancelSellCommand = new RelayCommand(
                        new Action<object>(p =>
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmCancellationOrder"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                Dictionary<string, string> param = new Dictionary<string, string>();
                                param["type"] = "cancelETFOrders";
                                param["etfTradeSide"] = "2";
                                CATSETFAndFuturesHedgeAdapter.DoUpdate(this, param);
                            }
                        }),
                        new Predicate<object>(p =>
                        {
                            if (Status == StrategyStatus.Running && RunningStatus == RUNNING_STATUS_NORMAL)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        })
                    );
                }
                return cancelSellCommand;
            }
        }

        /// <summary>
        /// Kept as fields so SubMarketData can unregister exactly the delegate instances it
        /// registered.
        /// </summary>
        private EventHandler _MDUpdateHandler;
        private EventHandler _BidAskBookUpdateHandler;

        /// <summary>
        /// Start and stop are passed to the adapter together with the caller's callback, which
        /// takes a success flag and a message.
        /// </summary>
        public override void DoStart(Action<bool, string> ETFBAck)
        {
            CATSETFAndFuturesHedgeAdapter.DoStart(this, ETFBAck);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSETFAndFuturesHedgeAdapter.DoStop(this, callback);
        }

        /// <summary>
        /// Opens the parameter dialog read-only. The dialog's Param and this instance's Param are
        /// paired through CopyTo, then CopyInstanceToParam spreads the flat buy and sell fields
        /// into the dialog's side editors before the window opens.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            ETFAndFuturesHedgeAddViewModel vm = new ETFAndFuturesHedgeAddViewModel();
            vm.Param.CopyTo(Param);
            this.CopyInstanceToParam(vm);
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType.ETFAndFuturesHedge) + ResourcesHelper.GetResource("Res_InstanceParameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 600,
                Height = 728,
                Content = vm
            };
            vm.RequestClose += (object o, EventArgs e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Full parameter editing is allowed only while the instance is Ready; in any other status
        /// the call does nothing. On confirmation the side editors are folded back into the
        /// dialog's flat fields, with the trade sides fixed at 1 for buy and 2 for sell, before
        /// CopyTo pairs the dialog parameters with Param.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (Status == StrategyStatus.Ready)
            {
                ETFAndFuturesHedgeAddViewModel vm = new ETFAndFuturesHedgeAddViewModel();
                vm.Param.CopyTo(Param);
                this.CopyInstanceToParam(vm);
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                Window window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + Common.Helpers.GetStrategyResource(StrategyType.ETFAndFuturesHedge) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 600,
                    Height = 728,
                    Content = vm
                };
                vm.ChangeParamEvent += delegate (object sender, EventArgs e)
                {
                    vm.Param.BuyTradeSide = "1";
                    vm.Param.BuyAutoCancelTime = vm.BuyParam.AutoCancelTime;
                    vm.Param.BuyHedgeFlag = vm.BuyParam.HedgeFlag;
                    vm.Param.BuyMaxReplaceCount = vm.BuyParam.MaxReplaceCount;
                    vm.Param.BuyPriceType = vm.BuyParam.PriceType;
                    vm.Param.BuyReplacePriceType = vm.BuyParam.PriceTypeBD;
                    vm.Param.BuyReplaceTicks = vm.BuyParam.ReplaceTicks;
                    vm.Param.BuyTicks = vm.BuyParam.Ticks;
                    vm.Param.SellTradeSide = "2";
                    vm.Param.SellAutoCancelTime = vm.SellParam.AutoCancelTime;
                    vm.Param.SellHedgeFlag = vm.SellParam.HedgeFlag;
                    vm.Param.SellMaxReplaceCount = vm.SellParam.MaxReplaceCount;
                    vm.Param.SellPriceType = vm.SellParam.PriceType;
                    vm.Param.SellReplacePriceType = vm.SellParam.PriceTypeBD;
                    vm.Param.SellReplaceTicks = vm.SellParam.ReplaceTicks;
                    vm.Param.SellTicks = vm.SellParam.Ticks;

                    Param.CopyTo(vm.Param);
                };
                vm.RequestClose += (object o, EventArgs e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Copies the flat Buy* and Sell* fields of the dialog's Param into its BuyParam and
        /// SellParam editors, with the replace price type going into PriceTypeBD. This is the
        /// reverse of the mapping done on ChangeParamEvent.
        /// </summary>
        private void CopyInstanceToParam(ETFAndFuturesHedgeAddViewModel vm)
        {
            vm.BuyParam.AutoCancelTime = vm.Param.BuyAutoCancelTime;
            vm.BuyParam.HedgeFlag = vm.Param.BuyHedgeFlag;
            vm.BuyParam.MaxReplaceCount = vm.Param.BuyMaxReplaceCount;
            vm.BuyParam.PriceType = vm.Param.BuyPriceType;
            vm.BuyParam.PriceTypeBD = vm.Param.BuyReplacePriceType;
            vm.BuyParam.ReplaceTicks = vm.Param.BuyReplaceTicks;
            vm.BuyParam.Ticks = vm.Param.BuyTicks;
            vm.SellParam.AutoCancelTime = vm.Param.SellAutoCancelTime;
            vm.SellParam.HedgeFlag = vm.Param.SellHedgeFlag;
            vm.SellParam.MaxReplaceCount = vm.Param.SellMaxReplaceCount;
            vm.SellParam.PriceType = vm.Param.SellPriceType;
            vm.SellParam.PriceTypeBD = vm.Param.SellReplacePriceType;
            vm.SellParam.ReplaceTicks = vm.Param.SellReplaceTicks;
            vm.SellParam.Ticks = vm.Param.SellTicks;
        }

        /// <summary>
        /// Live parameter updates are offered only in the paused running status.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return RunningStatus == RUNNING_STATUS_PAUSE;
        }

        /// <summary>
        /// Fills a smaller update dialog from Param. On confirmation the edited values are written
        /// straight into Param, so the local parameters change before DoUpDateInstanceParam sends
        /// them; if the status is no longer paused by then, that call does nothing.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            if (RunningStatus == RUNNING_STATUS_PAUSE)
            {
                ETFAndFuturesHedgeUpdateParamViewModel vm = new ETFAndFuturesHedgeUpdateParamViewModel();
                vm.BuyParam.AutoCancelTime = Param.BuyAutoCancelTime;
                vm.BuyParam.HedgeFlag = Param.BuyHedgeFlag;
                vm.BuyParam.MaxReplaceCount = Param.BuyMaxReplaceCount;
                vm.BuyParam.PriceType = Param.BuyPriceType;
                vm.BuyParam.PriceTypeBD = Param.BuyReplacePriceType;
                vm.BuyParam.ReplaceTicks = Param.BuyReplaceTicks;
                vm.BuyParam.Ticks = Param.BuyTicks;
                vm.SellParam.AutoCancelTime = Param.SellAutoCancelTime;
                vm.SellParam.HedgeFlag = Param.SellHedgeFlag;
                vm.SellParam.MaxReplaceCount = Param.SellMaxReplaceCount;
                vm.SellParam.PriceType = Param.SellPriceType;
                vm.SellParam.PriceTypeBD = Param.SellReplacePriceType;
                vm.SellParam.ReplaceTicks = Param.SellReplaceTicks;
                vm.SellParam.Ticks = Param.SellTicks;

                Window window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + Common.Helpers.GetStrategyResource(StrategyType.ETFAndFuturesHedge) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 400,
                    Height = 400,
                    Content = vm
                };
                // Only order settings are written here, not symbols, so Param_PropertyChanged
                // starts no resubscription.
                vm.ChangeParamEvent += delegate (object sender, EventArgs e)
                {
                    Param.BuyTradeSide = "1";
                    Param.BuyAutoCancelTime = vm.BuyParam.AutoCancelTime;
                    Param.BuyHedgeFlag = vm.BuyParam.HedgeFlag;
                    Param.BuyMaxReplaceCount = vm.BuyParam.MaxReplaceCount;
                    Param.BuyPriceType = vm.BuyParam.PriceType;
                    Param.BuyReplacePriceType = vm.BuyParam.PriceTypeBD;
                    Param.BuyReplaceTicks = vm.BuyParam.ReplaceTicks;
                    Param.BuyTicks = vm.BuyParam.Ticks;
                    Param.SellTradeSide = "2";
                    Param.SellAutoCancelTime = vm.SellParam.AutoCancelTime;
                    Param.SellHedgeFlag = vm.SellParam.HedgeFlag;
                    Param.SellMaxReplaceCount = vm.SellParam.MaxReplaceCount;
                    Param.SellPriceType = vm.SellParam.PriceType;
                    Param.SellReplacePriceType = vm.SellParam.PriceTypeBD;
                    Param.SellReplaceTicks = vm.SellParam.ReplaceTicks;
                    Param.SellTicks = vm.SellParam.Ticks;

                    DoUpDateInstanceParam(Param);
                };
                vm.RequestClose += (object o, EventArgs e) =>
                {
                    window.Close();
                };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Sends every buy and sell order setting as an updateParams request. The buy side is sent
        /// as a literal 1, while the sell side comes from SellTradeSide, which the update dialog
        /// sets to 2 just before calling here.
        /// </summary>
        private void DoUpDateInstanceParam(ETFAndFuturesHedgeParamViewModel param)
        {
            if (RunningStatus != RUNNING_STATUS_PAUSE) return;
            if (param == null) return;

            Dictionary<string, string> updParams = new Dictionary<string, string>();
            updParams["type"] = "updateParams";
            updParams["buyTradeSide"] = "1";
            updParams["buyHedgeFlag"] = param.BuyHedgeFlag;
            updParams["buyPriceType"] = param.BuyPriceType;
            updParams["buyTicks"] = param.BuyTicks;
            updParams["buyAutoCancelTime"] = param.BuyAutoCancelTime;
            updParams["buyReplacePriceType"] = param.BuyReplacePriceType;
            updParams["buyReplaceTicks"] = param.BuyReplaceTicks;
            updParams["buyMaxReplaceCount"] = param.BuyMaxReplaceCount;
            updParams["sellTradeSide"] = param.SellTradeSide;
            updParams["sellHedgeFlag"] = param.SellHedgeFlag;
            updParams["sellPriceType"] = param.SellPriceType;
            updParams["sellTicks"] = param.SellTicks;
            updParams["sellAutoCancelTime"] = param.SellAutoCancelTime;
            updParams["sellReplacePriceType"] = param.SellReplacePriceType;
            updParams["sellReplaceTicks"] = param.SellReplaceTicks;
            updParams["sellMaxReplaceCount"] = param.SellMaxReplaceCount;

            CATSETFAndFuturesHedgeAdapter.DoUpdate(this, updParams);
        }


        #region 暂停/恢复

        /// <summary>
        /// This class only reads IsPaused, to choose between resume and pause, and never assigns
        /// it. It is tracked separately from the RUNNING_STATUS_PAUSE code.
        /// </summary>
        private bool _IsPaused = false;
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
                }
            }
        }

        /// <summary>
        /// Toggles pause and resume while the instance is Running. CanExecute also requires
        /// IsOperating to be false.
        /// </summary>
        ICommand _pauseresumecommand = null;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand(
                        (param) =>
                        {
                            if (Status == StrategyStatus.Running)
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
                        (param) =>
                        {
                            return !IsOperating && CanPauseResume(param);
                        }
                    );
                }
                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// True only while Status is Running, whatever RunningStatus or IsPaused hold.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Running)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pause and resume are passed to the adapter for this instance.
        /// </summary>
        private void DoPause()
        {
            CATSETFAndFuturesHedgeAdapter.PauseInstance(this);
        }

        private void DoResume()
        {
            CATSETFAndFuturesHedgeAdapter.ResumeInstance(this);
        }

        #endregion
    }
}
