/*
 * Backs one ToPriceOrder strategy instance in the WPF interface: it holds the instance's
 * parameters, follows market data for the monitored symbol and shows a live amount-or-lots figure.
 * Whenever MonitorSymbolFull changes, a self-subscribed PropertyChanged handler in the constructor
 * drops the old market-data subscription, subscribes to the new symbol and recomputes that figure.
 * Start, stop and restart go to CATSToPriceOrderAdapter. Viewing and amending parameters both
 * build a ToPriceOrderAddViewModel from InputParam and choose a parameter sub-view from
 * InstanceType, then show it in a modal DefaultWindow. On amend, the dialog's ChangeParamEvent
 * checks the edited values and writes them back into the same InputParam object.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

using Color = System.Windows.Media.Color;
using WCATSWPF.Common.Converter;


namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// Strategy instance view model fixed to StrategyType.ToPriceOrder through the base
    /// constructor. InstanceType picks which monitoring sub-view the view and amend dialogs build.
    /// InputParam is the one parameter object that the dialogs read from and write back to, and
    /// that the adapter calls receive along with this instance.
    /// </summary>
    public class ToPriceOrderInstanceViewModel : StrategyInstanceViewModel
    {
        /// <summary>
        /// Current market-data view model for MonitorSymbolFull. It is null while no monitor symbol
        /// is set. The constructor's MonitorSymbolFull handler replaces it and unsubscribes the
        /// previous one.
        /// </summary>
        CommonMDViewModel mdViewModel;
        /// <summary>
        /// UpdateTradeAmountOrHandCount reads Cjje and Cjsl from here. Assigning a new instance
        /// raises PropertyChanged only when the reference differs, so setting the same object again
        /// does nothing.
        /// </summary>
        public CommonMDViewModel MDViewModel
        {
            get
            {
                return mdViewModel;
            }

            set
            {
                if (this.mdViewModel != value)
                {
                    this.mdViewModel = value;
                    OnPropertyChanged("MDViewModel");
                }
            }
        }

        /// <summary>
        /// Full code of the symbol whose market data is followed. It is the trigger for
        /// resubscribing. The amend handler sets it together with InputParam.MonitorSymbol in one
        /// chained assignment.
        /// </summary>
        string monitorSymbolFull;
        public string MonitorSymbolFull
        {
            get
            {
                return monitorSymbolFull;
            }

            set
            {
                // The equality guard means that setting the same symbol again raises no event. The
                // subscription is then left alone rather than torn down and rebuilt.
                if (monitorSymbolFull != value)
                {
                    monitorSymbolFull = value;
                    OnPropertyChanged("MonitorSymbolFull");
                }
            }
        }

        /// <summary>
        /// Display text for the monitored amount or lot count. It starts empty and goes back to
        /// empty whenever the inputs it needs are missing or MonitorPriceType is neither "10" nor
        /// "11".
        /// </summary>
        string _TradeAmountOrHandCount = string.Empty;
        /// <summary>
        /// Written only by UpdateTradeAmountOrHandCount. A change notification is raised only when
        /// the formatted text actually differs, so repeated market ticks with equal values do not
        /// refresh bindings.
        /// </summary>
        public string TradeAmountOrHandCount
        {
            get
            {
                return this._TradeAmountOrHandCount;
            }
            set
            {
                if (this._TradeAmountOrHandCount != value)
                {
                    this._TradeAmountOrHandCount = value;
                    OnPropertyChanged("TradeAmountOrHandCount");
                }
            }
        }

        /// <summary>
        /// Parameter object for this instance. The amend dialog mutates it in place rather than
        /// replacing it, which is why the amend handler raises "InputParam" itself at the end.
        /// </summary>
        ToPriceOrderBasicViewModel _InputParam;
        public ToPriceOrderBasicViewModel InputParam
        {
            get
            {
                return _InputParam;
            }
            set
            {
                // Detach from the outgoing object first, so an old parameter object that is still
                // held elsewhere no longer triggers recomputation here.
                if (this._InputParam != null)
                {
                    _InputParam.PropertyChanged -= _InputParam_PropertyChanged;
                }
                if (this._InputParam != value)
                {
                    this._InputParam = value;
                    OnPropertyChanged("InputParam");
                }
                // Reattach after the swap. When the same instance is assigned again, it is
                // detached above and reattached here, so it keeps exactly one subscription and the
                // handler never runs twice per change.
                if (this._InputParam != null)
                {
                    _InputParam.PropertyChanged += _InputParam_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only a change of MonitorPriceType matters. That value decides whether the display shows
        /// Cjje, Cjsl or nothing. Changes to the monitored symbol come through MonitorSymbolFull on
        /// this object instead.
        /// </summary>
        void _InputParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MonitorPriceType")
            {
                this.UpdateTradeAmountOrHandCount();
            }
        }

        /// <summary>
        /// Sub-type chosen through SetInputParam. Both GetViewInstanceParam and
        /// DoChangeInstanceParam switch on it to build the matching parameter view model.
        /// DoViewInstanceParam also uses it for the window size and the title resource.
        /// </summary>
        public DJXDStrategeSubType InstanceType
        {
            get;
            set;
        }

        /// <summary>
        /// Extra statistics view model. It is created lazily the first time IsShowingStat becomes
        /// true, and the constructor keeps its InstanceID in step with this instance.
        /// </summary>
        AlgoInstanceExtraViewModel instanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get
            {
                return instanceExtraViewModel;
            }

            set
            {
                if (this.instanceExtraViewModel != value)
                {
                    this.instanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }

        /// <summary>
        /// Starts false, so no extra view model exists until statistics are first requested.
        /// </summary>
        bool _IsShowingStat = false;
        public bool IsShowingStat
        {
            get
            {
                return this._IsShowingStat;
            }

            set
            {
                if (this._IsShowingStat != value)
                {
                    this._IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");
                    // Built only on the first true while none exists. It is never cleared when the
                    // flag goes back to false, so later toggles reuse the same object. It takes
                    // the SymbolFull and InstanceID current at creation time, and InstanceID
                    // changes later reach it through the constructor handler. AlgoOutputParam
                    // starts null here.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        this.InstanceExtraViewModel = new AlgoInstanceExtraViewModel(SymbolFull, InstanceID);
                        this.InstanceExtraViewModel.AlgoOutputParam = null;
                    }
                }
            }
        }

        /// <summary>
        /// Created once in the constructor so that the very same delegate instance goes to
        /// RegisterWeakRefreshEvent and to UnRegisterWeakRefreshEvent. A fresh delegate at each
        /// call would not match the registered one.
        /// </summary>
        EventHandler _MarketDataUpdatedHandler;

        /// <summary>
        /// Starts at Normal until the first Message change has been converted.
        /// </summary>
        WCATSWPF.Const.MessageLevel _MsgLevel = MessageLevel.Normal;
        /// <summary>
        /// The setter is private. The only writer is the constructor's Message handler, which
        /// derives the level from Message through StrategyMessageToIndicatorConverter.
        /// </summary>
        public WCATSWPF.Const.MessageLevel MsgLevel
        {
            get
            {
                return this._MsgLevel;
            }
            private set
            {
                if (this._MsgLevel != value)
                {
                    this._MsgLevel = value;
                    OnPropertyChanged("MsgLevel");
                }
            }
        }

        /// <summary>
        /// Wires the market-data callback and then subscribes to this object's own PropertyChanged.
        /// From then on, changes to InstanceID, Message and MonitorSymbolFull (including those made
        /// by the base class or by the amend dialog) trigger the follow-up work below.
        /// </summary>
        public ToPriceOrderInstanceViewModel() : base(StrategyType.ToPriceOrder)
        {
            _MarketDataUpdatedHandler = new EventHandler(this.MarketData_Updated);
            this.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == "InstanceID")
                {
                    // BeginInvoke queues the copy onto the UI dispatcher, so it runs after this
                    // handler returns and on the UI thread. The null check runs at that later
                    // time, so an extra view model created in between still gets the id.
                    App.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (InstanceExtraViewModel != null) InstanceExtraViewModel.InstanceID = this.InstanceID;
                    });
                }
                if (arg.PropertyName == "Message")
                {
                    // Also dispatched. The converter is called directly, outside any binding, with
                    // null target type, parameter and culture, and its result is cast to
                    // MessageLevel. Changing the converter's return type would break this cast at
                    // run time.
                    App.Current.Dispatcher.BeginInvoke(() =>
                    {
                        var c = new StrategyMessageToIndicatorConverter();
                        this.MsgLevel = (WCATSWPF.Const.MessageLevel)c.Convert(this.Message, null, null, null);
                    });
                }
                // Runs synchronously when MonitorSymbolFull changes: it tears down the old
                // subscription, builds the new one and then refreshes the display text. The old
                // MDViewModel is still set here, which is what lets it be unsubscribed.
                if (arg.PropertyName == "MonitorSymbolFull")
                {
                    if (this.MDViewModel != null)
                    {
                        // The refresh handler is removed before the adapter unsubscription, so the
                        // old view model stops calling MarketData_Updated before it is released.
                        this.MDViewModel.UnRegisterWeakRefreshEvent(this._MarketDataUpdatedHandler);
                        CATSCommonMDAdapter.UnSubCommonMD(this.MDViewModel);
                    }
                    // A symbol that is null, empty or only whitespace counts as none. MDViewModel
                    // becomes null, and UpdateTradeAmountOrHandCount then clears the text through
                    // its guard.
                    if(!string.IsNullOrWhiteSpace(this.MonitorSymbolFull))
                    {
                        // SubCommonMD returns the view model that is then registered for refresh.
                        // The result is used without a null check, so a null result would throw on
                        // the next line.
                        this.MDViewModel = CATSCommonMDAdapter.SubCommonMD(this.MonitorSymbolFull);
                        this.MDViewModel.RegisterWeakRefreshEvent(this._MarketDataUpdatedHandler);
                    }
                    else
                    {
                        this.MDViewModel = null;
                    }
                    // Recompute right away so the text reflects the new symbol, or clears, without
                    // waiting for the first market tick.
                    this.UpdateTradeAmountOrHandCount();
                }
            };
        }

        /// <summary>
        /// Sets the sub-type and gives the instance a fresh, empty parameter object. Call it before
        /// either dialog method, because both read InstanceType and dereference InputParam.
        /// </summary>
        public void SetInputParam(DJXDStrategeSubType type)
        {
            this.InstanceType = type;
            // Goes through the property setter, which attaches the MonitorPriceType listener. The
            // display text is not recomputed here; that waits for a later MonitorPriceType,
            // MonitorSymbolFull or market-data event.
            InputParam = new ToPriceOrderBasicViewModel();

        }

        /// <summary>
        /// Refresh callback registered on MDViewModel. Each market-data update recomputes the
        /// display text from the latest Cjje or Cjsl.
        /// </summary>
        void MarketData_Updated(object sender, EventArgs e)
        {
            this.UpdateTradeAmountOrHandCount();
        }

        /// <summary>
        /// Builds the display text from MonitorPriceType and the current market data. "11" shows
        /// Cjje divided by 10000 with two decimals followed by the Res_TenThousand resource. "10"
        /// shows Cjsl.HandCount with no decimals followed by Res_Lot. Any other value gives an
        /// empty string. A null Cjje or Cjsl also gives an empty string.
        /// </summary>
        private void UpdateTradeAmountOrHandCount()
        {
            // Without market data, parameters or a MonitorPriceType there is nothing to format, so
            // the text is cleared rather than left stale.
            if (this.MDViewModel == null || this.InputParam == null || this.InputParam.MonitorPriceType == null)
            {
                this.TradeAmountOrHandCount = string.Empty;
                return;
            }
            // Compared as a string, so a stored value such as "11.0" or " 11" takes the else
            // branch. Example: Cjje 2500000 gives 2500000 / 10000 = 250, formatted as "250.00",
            // and then the Res_TenThousand text is appended. N2 uses the current culture's group
            // and decimal separators.
            if (this.InputParam.MonitorPriceType.Equals(11.ToString()))
            {
                this.TradeAmountOrHandCount = this.MDViewModel.Cjje != null ? (this.MDViewModel.Cjje.Value / 10000).ToString("N2") + ResourcesHelper.GetResource("Res_TenThousand") : string.Empty;
            }
            else if (this.InputParam.MonitorPriceType.Equals(10.ToString()))
            {
                // HandCount is formatted with N0, so 12345 becomes "12,345" in an English culture,
                // followed by the Res_Lot resource text.
                this.TradeAmountOrHandCount = this.MDViewModel.Cjsl != null ? this.MDViewModel.Cjsl.HandCount.ToString("N0") + ResourcesHelper.GetResource("Res_Lot") : string.Empty;
            }
            else
            {
                this.TradeAmountOrHandCount = string.Empty;
            }
        }

        /// <summary>
        /// Public start entry point. It calls the adapter with a null callback, so the caller's
        /// callback is not forwarded here; DoStartEx is the path that forwards one.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSToPriceOrderAdapter.DoStart(this, null);
        }
        /// <summary>
        /// Stop is the only one of the base overrides that forwards its callback to the adapter.
        /// </summary>
        protected override void DoStop(Action<bool,string> callback)
        {
            CATSToPriceOrderAdapter.DoStop(this, callback);
        }
        /// <summary>
        /// Restart is implemented as a plain start with no callback. No stop is issued from this
        /// method.
        /// </summary>
        protected override void DoRestart()
        {
            CATSToPriceOrderAdapter.DoStart(this, null);
        }

        /// <summary>
        /// Same adapter start as DoStart, but the caller's callback is passed through so completion
        /// can be reported.
        /// </summary>
        public void DoStartEx(Action<bool, string> callback)
        {
            CATSToPriceOrderAdapter.DoStart(this, callback);
        }
        /// <summary>
        /// Returns true only when all of these hold: the account info is non-null, the symbol is
        /// non-empty, the market-data manager knows the commodity, a position view exists, and some
        /// entry in that view has SymbolFull equal to the symbol. Any missing piece gives false.
        /// </summary>
        private bool HasPosition(AccountComprehensiveInfoViewModel accountComprehensiveInfo, string symbol)
        {
            if (accountComprehensiveInfo == null || string.IsNullOrEmpty(symbol))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(symbol) && CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol) != null && accountComprehensiveInfo.CurrentAccountPositionView != null)
            {
                // The position view is enumerated under its SyncObject lock, so other code that
                // locks the same object cannot change the collection while FirstOrDefault scans
                // it.
                lock (accountComprehensiveInfo.CurrentAccountPositionView.SyncObject)
                {
                    return accountComprehensiveInfo.CurrentAccountPositionView.Cast<BasePositionViewModel>().FirstOrDefault(x => x.SymbolFull == symbol) != null;
                }
            }
            return false;
        }
        /// <summary>
        /// Amend dialog, available only while Status is Ready; in any other status the method does
        /// nothing. It loads the current InputParam into a ToPriceOrderAddViewModel in Alter mode.
        /// In the modal window, ChangeParamEvent checks the edits. When every check for the
        /// sub-type passes, it writes them into InputParam and raises "InputParam".
        /// </summary>
        protected override void DoChangeInstanceParam(object p)
        {
            if (this.Status == StrategyStatus.Ready)
            {
                // Alter mode separates this dialog from the View-mode one built by
                // GetViewInstanceParam. The ZZZY, XQZY and DZZS parameter views below are also set
                // to Alter.
                ToPriceOrderAddViewModel vm = new ToPriceOrderAddViewModel(this.InstanceType, OprationTypeEnum.Alter);
                vm.SetAccount(this.Account, this.AccountType);
                vm.SymbolFull = this.SymbolFull;
                // IsForChangeParam false and IsJustViewing true while the fields are being filled.
                // They are flipped at the end of setup, just before the window is created.
                vm.IsForChangeParam = false;
                vm.IsJustViewing = true;
                // vm.SymbolFull is set twice, first from this.SymbolFull and then from
                // InputParam.TradeSymbol. The dialog keeps the trade symbol stored in the
                // parameters.
                vm.TradeAmount = InputParam.TradeAmount;
                vm.SymbolFull = InputParam.TradeSymbol;
                // For a futures symbol, the side is reduced to "1" for buy and "2" otherwise.
                // vm.TradeSide and CheckedOpenCloseName are assigned again below from InputParam,
                // and those later values are the ones the dialog ends up with.
                if (WHelper.IsFutureSymbol(this.SymbolFull))
                {
                    if (WHelper.IsBuyTradeSide(this.TradeSide))
                    {
                        vm.TradeSide = "1";
                    }
                    else
                    {
                        vm.TradeSide = "2";
                    }
                }
                else
                {
                    vm.TradeSide = this.TradeSide;
                }
                vm.CheckedOpenCloseName = GetOpenCloseNameByTradeSide(this.TradeSide);
                vm.TradeSide = InputParam.TradeSide;
                vm.CheckedHedgeFlag = InputParam.HedgeFlag;
                vm.CheckedOpenCloseName = GetOpenCloseNameByTradeSide(InputParam.TradeSide);
                // A stored price type of 1 or more is turned into its UI key. Anything below 1
                // falls back to the first entry of OptionPriceTypeList, so the dialog always has
                // some price type selected.
                vm.TradePriceType = (InputParam.TradePriceType >= 1) ? ToPriceOrerType.PriceTypeToUIKey(InputParam.TradePriceType) : ToPriceOrerType.OptionPriceTypeList[0];
                vm.TradePrice = InputParam.TradePrice;
                vm.PriceDiffType = InputParam.TradePriceDiffType;
                vm.TradePriceDiffValue = InputParam.TradePriceDiffValue;
                // The replace-price type is stored as a string and converted with ToInt(-1). A
                // result below 1 falls back to the first option-list entry, just like
                // TradePriceType.
                vm.ReplacePriceType = InputParam.ReplacePriceType.ToInt(-1) >= 1 ? ToPriceOrerType.PriceTypeToUIKey(InputParam.ReplacePriceType.ToInt(-1)) : ToPriceOrerType.OptionPriceTypeList[0];
                vm.ReplacePrice = InputParam.ReplacePrice;
                vm.ReplacePriceDiffValue = InputParam.ReplacePriceDiffValue.ToDouble(-1);
                vm.ReplaceMaxCount = InputParam.ReplaceMaxCount.ToInt(-1);
                vm.AutoCancelSec = InputParam.AutoCancelSec.ToInt(-1);
                // Default window size is 700 by 500. ZZZY, XQZY, ZZZS and DZZS enlarge it to 860
                // by 540. strName stays empty for any sub-type not listed in the switch.
                string strName = string.Empty;
                double width = 700;
                double height = 500;
                // Each case builds the parameter view model for the sub-type from the monitor
                // fields stored in InputParam. The stored strings are parsed with TryParse, so
                // text that is missing or cannot be parsed shows as 0 instead of throwing.
                switch (InstanceType)
                {
                    // SZTP keeps only a percentage: MonitorPrice2DiffValue is always loaded into
                    // UpOverPrecent. Its write-back stores diff type "2" and MonitorPriceType "3"
                    // as fixed values.
                    case DJXDStrategeSubType.SZTP:
                        strName = "Res_MoreThan";
                        {
                            var paraVM = new UpOverParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            double monitorDiff = 0;
                            // When parsing fails, TryParse leaves monitorDiff at 0. The dialog
                            // then shows 0, which the SZTP check rejects as not greater than 0 if
                            // saved unchanged.
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            paraVM.UpOverPrecent = monitorDiff;
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // XDTP mirrors SZTP, using DownOverPrecent for the parsed percentage.
                    case DJXDStrategeSubType.XDTP:
                        strName = "Res_MoreThan_DieFuChaoGuo";
                        {
                            var paraVM = new DownOverParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            paraVM.DownOverPrecent = monitorDiff;
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // For SZQS, MonitorPrice2DiffType "1" loads the value as an absolute amount
                    // and any other type loads it as a percentage. When MonitorPriceType is "1",
                    // MonitorPrice is parsed as well. The .Equals calls throw if either stored
                    // type is null.
                    case DJXDStrategeSubType.SZQS:
                        strName = "Res_UpTrend";
                        {
                            var paraVM = new RasingTrendParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                            {
                                paraVM.UpOverAbsolute = monitorDiff;
                            }
                            else
                            {
                                paraVM.UpOverPrecent = monitorDiff;
                            }
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // XDQS, CGHL and CDFT below repeat the SZQS loading with their own view-model
                    // types. Each uses the same UpOverAbsolute and UpOverPrecent fields for the
                    // absolute and percentage modes.
                    case DJXDStrategeSubType.XDQS:
                        {
                            strName = "Res_DownTrend";
                            var paraVM = new FallTrendParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                            {
                                paraVM.UpOverAbsolute = monitorDiff;
                            }
                            else
                            {
                                paraVM.UpOverPrecent = monitorDiff;
                            }
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    case DJXDStrategeSubType.CGHL:
                        {
                            strName = "Res_HighAndLow";
                            var paraVM = new FallDownParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                            {
                                paraVM.UpOverAbsolute = monitorDiff;
                            }
                            else
                            {
                                paraVM.UpOverPrecent = monitorDiff;
                            }
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    case DJXDStrategeSubType.CDFT:
                        {
                            strName = "Res_BottomBounce";
                            var paraVM = new BounceBackParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                            {
                                paraVM.UpOverAbsolute = monitorDiff;
                            }
                            else
                            {
                                paraVM.UpOverPrecent = monitorDiff;
                            }
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // For DLXD, MonitorPriceType "11" loads the monitored amount and "10" loads
                    // the monitored number, switching the two mode flags to match. Any other value
                    // leaves both flags and values at the view model's own defaults.
                    case DJXDStrategeSubType.DLXD:
                        {
                            strName = "Res_TheEstimatedTotalAmountExceeds";
                            var paraVM = new EstimatedTotalAmountExceededParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            paraVM.UpOverPrecent = monitorDiff;
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(11.ToString()))
                            {
                                paraVM.IsMonitorAmt = true;
                                paraVM.IsMonitorNumber = false;
                                double param = 0.0;
                                double.TryParse(InputParam.MonitorAmt, out param);
                                paraVM.MonitorAmt = param;
                            }
                            if (InputParam.MonitorPriceType.Equals(10.ToString()))
                            {
                                paraVM.IsMonitorAmt = false;
                                paraVM.IsMonitorNumber = true;
                                int param = 0;
                                int.TryParse(InputParam.MonitorVol, out param);
                                paraVM.MonitorNumber = param;
                            }
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // ZZZY shares the dialog's AccountComprehensiveInfo. MonitorPrice is loaded
                    // only when the type is "1" and CostPriceFlag is blank. Its
                    // OnSymbolChangedEvent is forwarded to the dialog's
                    // Model_OnSymbolChangedEvent.
                    case DJXDStrategeSubType.ZZZY:
                        {
                            var paraVM = new ToTargetProfitRiseParamViewModel();
                            paraVM.AccountComprehensiveInfo = vm.AccountComprehensiveInfo;
                            paraVM.OprationType = OprationTypeEnum.Alter;
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            paraVM.UpOverPrecent = monitorDiff;
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()) && string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            paraVM.CostPriceFlag = InputParam.CostPriceFlag;
                            strName = "Res_RiseToTakeProfitPrice";
                            height = 540;
                            width = 860;
                            paraVM.OnSymbolChangedEvent += vm.Model_OnSymbolChangedEvent;
                            vm.ParamViewModel = paraVM;
                        }
                        break;
                    // XQZY loads like ZZZY, and also reads the absolute-or-percentage diff type.
                    // When CostPriceFlag is set, it also loads MonitorPriceDiffValue instead of
                    // MonitorPrice.
                    case DJXDStrategeSubType.XQZY:
                        {
                            var paraVM = new ToTargetProfitHighStopParamViewModel();
                            paraVM.AccountComprehensiveInfo = vm.AccountComprehensiveInfo;
                            paraVM.OprationType = OprationTypeEnum.Alter;
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                            {
                                paraVM.UpOverAbsolute = monitorDiff;
                            }
                            else
                            {
                                paraVM.UpOverPrecent = monitorDiff;
                            }

                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()) && string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            paraVM.CostPriceFlag = InputParam.CostPriceFlag;
                            if(!string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                            {
                                double vMonitorPriceDiffValue = 0.0;
                                double.TryParse(InputParam.MonitorPriceDiffValue, out vMonitorPriceDiffValue);
                                paraVM.MonitorPriceDiffValue = vMonitorPriceDiffValue;
                            }
                            strName = "Res_SeekingHighProfit";
                            height = 540;
                            width = 860;
                            paraVM.OnSymbolChangedEvent += vm.Model_OnSymbolChangedEvent;
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // ZZZS sets no account info and no operation type. The diff type sets two
                    // mutually exclusive flags: "1" selects absolute (UpOverAbsolution) and
                    // anything else selects percentage.
                    case DJXDStrategeSubType.ZZZS:
                        {
                            var paraVM = new ToTargetLossHighPointParamViewModel();
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                            {
                                paraVM.IsMonitorDiffTypeAbsolute = true;
                                paraVM.IsMonitorDiffTypePercent = false;
                                paraVM.UpOverAbsolution = monitorDiff;
                            }
                            else
                            {
                                paraVM.IsMonitorDiffTypeAbsolute = false;
                                paraVM.IsMonitorDiffTypePercent = true;
                                paraVM.UpOverPrecent = monitorDiff;
                            }
                            strName = "Res_TrackingHighStopLoss";
                            height = 540;
                            width = 860;
                            paraVM.OnSymbolChangedEvent += vm.Model_OnSymbolChangedEvent;
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                    // DZZS loads like ZZZY with its own view-model type and keeps only the
                    // percentage diff value.
                    case DJXDStrategeSubType.DZZS:
                        {
                            var paraVM = new ToTargetLossDropParamViewModel();
                            paraVM.AccountComprehensiveInfo = vm.AccountComprehensiveInfo;
                            paraVM.OprationType = OprationTypeEnum.Alter;
                            paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                            double monitorDiff = 0;
                            double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                            paraVM.UpOverPrecent = monitorDiff;
                            paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                            if (InputParam.MonitorPriceType.Equals(1.ToString()) && string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                            {
                                double vTradePrice = 0.0;
                                double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                                paraVM.MonitorPrice = vTradePrice;
                            }
                            paraVM.CostPriceFlag = InputParam.CostPriceFlag;
                            strName = "Res_DropToStopLossPrice";
                            height = 540;
                            width = 860;
                            paraVM.OnSymbolChangedEvent += vm.Model_OnSymbolChangedEvent;
                            vm.ParamViewModel = paraVM;
                            break;
                        }
                }
                // The flags are flipped only after every field and the parameter view are in
                // place, so the dialog opens editable. This follows the same pattern as the
                // initial false and true pair above.
                vm.IsForChangeParam = true;
                vm.IsJustViewing = false;
                // The title joins three resource strings: the amend prefix, the strName chosen by
                // the switch and the parameters suffix. The window is owned by the main window and
                // centred on it. Its content is the dialog view model itself.
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + ResourcesHelper.GetResource(strName) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = width,
                    Height = height,
                    Content = vm
                };
                // The dialog closes the window by raising RequestClose; nothing else here closes
                // it. The closure captures this window instance.
                vm.RequestClose += (sender, e) =>
                {
                    window.Close();
                };
                // Runs when the user submits. The checks run in order, and the first failure shows
                // a reminder box and returns. In that case InputParam is left untouched and the
                // dialog stays open for correction. Only when every check for the sub-type passes
                // are the values copied back.
                vm.ChangeParamEvent += (sender, e) =>
                {
                    // Upper bound is inclusive: 1000000 is accepted and 1000001 is rejected. Zero
                    // and negative amounts are rejected by the next check.
                    if (vm.TradeAmount > 1000000)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MaximumTargetVolumeCannTBeGreaterThan1Million"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    if (vm.TradeAmount <= 0)
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TargetVolumeMustBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                        return;
                    }
                    // Lot checks apply only to buy sides. Sell amounts skip both the KCB minimum
                    // and the lot-multiple rule.
                    if (WHelper.IsBuyTradeSide(vm.TradeSide))
                    {
                        // Lot size comes from this instance's SymbolFull and the dialog's current
                        // account type. The null-conditional access passes null when no account is
                        // loaded.
                        var lotSize = CATSBizBase.GetCommodityLotSize(this.SymbolFull, vm.AccountComprehensiveInfo?.CurrentAccount?.AcctType);
                        // KCB symbols need at least 200 and are exempt from the lot-multiple rule.
                        // So 201 passes, while 199 is refused.
                        if (BaseOrderViewModel.IsKCBSymbol(this.SymbolFull))
                        {
                            if (vm.TradeAmount < 200)
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                                return;
                            }
                        }
                        else if (lotSize != 0 && vm.TradeAmount % lotSize != 0)
                        {
                            // Reached for a non-KCB buy whose amount is not a multiple of a
                            // non-zero lot size. For example, 350 with a lot size of 100 leaves
                            // 350 % 100 = 50, so the box reports that lot size. A lot size of 0
                            // skips the check.
                            WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_PurchaseQuantityShouldBeGreaterThan0And") + "{0}" + ResourcesHelper.GetResource("Res_IntegralMultipleOf"), lotSize), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                            return;
                        }
                    }
                    // Second stage: each sub-type checks its own fields and then copies the dialog
                    // values into InputParam. A sub-type not listed here skips straight to the
                    // final property-change notification.
                    switch (InstanceType)
                    {
                        // SZTP checks, in order: account, monitor symbol, a percentage that is not
                        // NaN and is above 0, trade symbol, trade side and price type. The cast
                        // result paraVM is used without a null check.
                        case DJXDStrategeSubType.SZTP:
                            {
                                var paraVM = vm.ParamViewModel as UpOverParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if(double.IsNaN(paraVM.UpOverPrecent))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheProportionOfIncreaseOver"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.UpOverPrecent <= 0)
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheIncreaseShouldBeGreaterThan0_ZhangFuChaoGuoYingGaiDaYu"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                // Writing Account and AccountType changes the instance itself, not
                                // just the parameters. AccountType is read through
                                // AccountComprehensiveInfo.CurrentAccount without null checks.
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                // SZTP and XDTP store MonitorPriceType "3", an empty MonitorPrice
                                // and diff type "2" as fixed values. The user's input reaches only
                                // MonitorPrice2DiffValue, taken from the view's
                                // MonitorDiffPriceValue.
                                InputParam.MonitorPriceType = "3";
                                InputParam.MonitorPrice = "";
                                // This chained assignment updates MonitorSymbolFull as well. That
                                // fires the constructor handler, which resubscribes market data
                                // for the new monitor symbol and recomputes the display text
                                // immediately.
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = "2";
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceValue;
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.GetTradeSide();
                                // HedgeFlag is written only when the dialog says one is needed.
                                // Otherwise InputParam keeps whatever hedge flag it already had.
                                if (vm.IsNeedHedgeFlag)
                                {
                                    InputParam.HedgeFlag = vm.CheckedHedgeFlag;
                                }
                                InputParam.TradeAmount = vm.TradeAmount;
                                // If the selected price type is the first entry of PriceTypeList,
                                // the diff type becomes "1" and the diff value 0. Any other
                                // selection stores "2" with the dialog's TradePriceDiffValue.
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                // Each successful save stamps a new key from the current time's
                                // Windows file time, a count of 100-nanosecond ticks, written as
                                // decimal text. Two saves within the same tick would produce the
                                // same key.
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                            }
                            break;
                        // XDTP is checked and saved exactly like SZTP, except that it checks
                        // DownOverPrecent with its own messages.
                        case DJXDStrategeSubType.XDTP:
                            {
                                var paraVM = vm.ParamViewModel as DownOverParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (double.IsNaN(paraVM.DownOverPrecent))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseEnterTheProportionOfTheDecreaseOver"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.DownOverPrecent <= 0)
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DropMoreThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = "3";
                                InputParam.MonitorPrice = "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = "2";
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceValue;
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.GetTradeSide();
                                if (vm.IsNeedHedgeFlag)
                                {
                                    InputParam.HedgeFlag = vm.CheckedHedgeFlag;
                                }
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                break;
                            }
                        // SZQS checks only the field that matches the selected diff type: the
                        // percentage for RATIO and the absolute amount for ABS. Under any other
                        // diff type neither value is checked before saving.
                        case DJXDStrategeSubType.SZQS:
                            {
                                var paraVM = vm.ParamViewModel as RasingTrendParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                                {
                                    if (double.IsNaN(paraVM.UpOverPrecent))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheIncrease"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverPrecent <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheIncreaseShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                {
                                    if (double.IsNaN(paraVM.UpOverAbsolute))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheIncrease"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverAbsolute <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheIncreaseShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                // MonitorPrice is saved only when MonitorPriceType is "1" and is
                                // emptied otherwise. The diff type enum is stored as its integer
                                // text, and the diff value comes from the absolute or percentage
                                // field to match.
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = ((int)paraVM.MonitorDiffPriceType).ToString();
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? paraVM.UpOverAbsolute.ToString() : paraVM.UpOverPrecent.ToString();
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.GetTradeSide();
                                if (vm.IsNeedHedgeFlag)
                                {
                                    InputParam.HedgeFlag = vm.CheckedHedgeFlag;
                                }
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                break;
                            }
                        // XDQS uses the same checks and write-back as SZQS, with drop messages.
                        case DJXDStrategeSubType.XDQS:
                            {
                                var paraVM = vm.ParamViewModel as FallTrendParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                                {
                                    if (double.IsNaN(paraVM.UpOverPrecent))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheDropAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverPrecent <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DropShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                {
                                    if (double.IsNaN(paraVM.UpOverAbsolute))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheDropAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverAbsolute <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DropShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = ((int)paraVM.MonitorDiffPriceType).ToString();
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? paraVM.UpOverAbsolute.ToString() : paraVM.UpOverPrecent.ToString();
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.GetTradeSide();
                                if (vm.IsNeedHedgeFlag)
                                {
                                    InputParam.HedgeFlag = vm.CheckedHedgeFlag;
                                }
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                break;
                            }
                        // CDFT uses the same checks and write-back as SZQS, with rebound messages.
                        case DJXDStrategeSubType.CDFT:
                            {
                                var paraVM = vm.ParamViewModel as BounceBackParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                                {
                                    if (double.IsNaN(paraVM.UpOverPrecent))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputReboundAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverPrecent <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ReboundAmountShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                {
                                    if (double.IsNaN(paraVM.UpOverAbsolute))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputReboundAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverAbsolute <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ReboundAmountShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = ((int)paraVM.MonitorDiffPriceType).ToString();
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? paraVM.UpOverAbsolute.ToString() : paraVM.UpOverPrecent.ToString();
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.GetTradeSide();
                                if (vm.IsNeedHedgeFlag)
                                {
                                    InputParam.HedgeFlag = vm.CheckedHedgeFlag;
                                }
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                break;
                            }
                        // CGHL uses the same checks and write-back as SZQS, with falling messages.
                        case DJXDStrategeSubType.CGHL:
                            {
                                var paraVM = vm.ParamViewModel as FallDownParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO)
                                {
                                    if (double.IsNaN(paraVM.UpOverPrecent))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheFallingAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverPrecent <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFallingAmountShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS)
                                {
                                    if (double.IsNaN(paraVM.UpOverAbsolute))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheFallingAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.UpOverAbsolute <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFallingAmountShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = ((int)paraVM.MonitorDiffPriceType).ToString();
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? paraVM.UpOverAbsolute.ToString() : paraVM.UpOverPrecent.ToString();
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.GetTradeSide();
                                if (vm.IsNeedHedgeFlag)
                                {
                                    InputParam.HedgeFlag = vm.CheckedHedgeFlag;
                                }
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                break;
                            }
                        // DLXD checks the amount (not NaN and above 0) in mode "11", or the number
                        // (above 0) in mode "10". The inactive one of MonitorVol and MonitorAmt is
                        // saved as an empty string. The diff fields and HedgeFlag are not written,
                        // and TradeSide is copied as-is rather than through GetTradeSide.
                        case DJXDStrategeSubType.DLXD:
                            {
                                var paraVM = vm.ParamViewModel as EstimatedTotalAmountExceededParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (paraVM.MonitorPriceType.Equals(11.ToString()))
                                {
                                    if (double.IsNaN(paraVM.MonitorAmt))
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputMonitoringAmount"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    if (paraVM.MonitorAmt <= 0)
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheAmountToBeMonitioredShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                if (paraVM.MonitorPriceType.Equals(10.ToString()) && paraVM.MonitorNumber <= 0)
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityToBeMonitioredShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorVol = paraVM.MonitorPriceType.Equals(10.ToString()) ? paraVM.MonitorNumber.ToString() : "";
                                InputParam.MonitorAmt = paraVM.MonitorPriceType.Equals(11.ToString()) ? paraVM.MonitorAmt.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.TradeSide;
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                this.InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                break;
                            }
                        // ZZZY forces Alter on its view and requires a monitor price type. It then
                        // requires the trade symbol to pass the dialog's position check before
                        // anything is saved. Besides the monitor fields, it also saves the cost
                        // price and all Replace and auto-cancel settings.
                        case DJXDStrategeSubType.ZZZY:
                            {
                                var paraVM = vm.ParamViewModel as ToTargetProfitRiseParamViewModel;
                                paraVM.OprationType = OprationTypeEnum.Alter;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }

                                if (string.IsNullOrWhiteSpace(paraVM.MonitorPriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MustSelectPriceTypeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }

                                // CurrentSymbol on the shared account info is set to the monitor
                                // symbol just before vm.HasPosition checks the trade symbol, so
                                // that check runs against the updated account info.
                                vm.AccountComprehensiveInfo.CurrentSymbol = paraVM.MoniterSymbolFull;
                                if (!vm.HasPosition(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" + ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter"), vm.SymbolFull), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                // CostPrice is stored with two fixed decimals, so 12.3 is saved as
                                // "12.30". The diff type and diff value are copied directly as the
                                // strings the view exposes.
                                InputParam.CostPrice = paraVM.CostPrice.ToString("F2");
                                InputParam.CostPriceFlag = paraVM.CostPriceFlag;
                                InputParam.MonitorPrice2DiffType = paraVM.MonitorDiffPriceType;
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceValue;
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.TradeSide;
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                // The selected replace-price label is turned back into its numeric
                                // type through its index in PriceTypeList and stored as text. This
                                // is the reverse of the PriceTypeToUIKey mapping used when the
                                // dialog was loaded.
                                InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.ReplacePriceType)).ToString();
                                InputParam.ReplacePrice = vm.ReplacePrice;
                                InputParam.ReplacePriceDiffValue = vm.ReplacePriceDiffValue.ToString();
                                InputParam.ReplaceMaxCount = vm.ReplaceMaxCount.ToString();
                                InputParam.AutoCancelSec = vm.AutoCancelSec.ToString();
                            }
                            break;
                        // XQZY differs from ZZZY in three ways: its price-type prompt uses a
                        // different message, the diff type is stored as the integer text of the
                        // enum, and MonitorPriceDiffValue is also saved with two decimals.
                        case DJXDStrategeSubType.XQZY:
                            {
                                var paraVM = vm.ParamViewModel as ToTargetProfitHighStopParamViewModel;
                                paraVM.OprationType = OprationTypeEnum.Alter;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTransactionPriceType_QingXuanZeChengJiaoJiaGeLeiXing"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MonitorPriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MustSelectPriceTypeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }

                                vm.AccountComprehensiveInfo.CurrentSymbol = paraVM.MoniterSymbolFull;
                                if (!vm.HasPosition(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" + ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter"), vm.SymbolFull), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.CostPrice = paraVM.CostPrice.ToString("F2");
                                InputParam.CostPriceFlag = paraVM.CostPriceFlag;
                                InputParam.MonitorPrice2DiffType = ((int)paraVM.MonitorDiffPriceType).ToString();
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceType == TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS ? paraVM.UpOverAbsolute.ToString() : paraVM.UpOverPrecent.ToString();
                                InputParam.MonitorPriceDiffValue = paraVM.MonitorPriceDiffValue.ToString("F2");
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.TradeSide;
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.ReplacePriceType)).ToString();
                                InputParam.ReplacePrice = vm.ReplacePrice;
                                InputParam.ReplacePriceDiffValue = vm.ReplacePriceDiffValue.ToString();
                                InputParam.ReplaceMaxCount = vm.ReplaceMaxCount.ToString();
                                InputParam.AutoCancelSec = vm.AutoCancelSec.ToString();
                            }
                            break;
                        // DZZS uses the same checks and write-back as ZZZY, including the position
                        // check, the cost price and the Replace settings.
                        case DJXDStrategeSubType.DZZS:
                            {
                                var paraVM = vm.ParamViewModel as ToTargetLossDropParamViewModel;
                                paraVM.OprationType = OprationTypeEnum.Alter;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MonitorPriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_MustSelectPriceTypeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }

                                vm.AccountComprehensiveInfo.CurrentSymbol = paraVM.MoniterSymbolFull;
                                if (!vm.HasPosition(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" + ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter"), vm.SymbolFull), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.CostPrice = paraVM.CostPrice.ToString("F2");
                                InputParam.CostPriceFlag = paraVM.CostPriceFlag;
                                InputParam.MonitorPrice2DiffType = paraVM.MonitorDiffPriceType;
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceValue;
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.TradeSide;
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.ReplacePriceType)).ToString();
                                InputParam.ReplacePrice = vm.ReplacePrice;
                                InputParam.ReplacePriceDiffValue = vm.ReplacePriceDiffValue.ToString();
                                InputParam.ReplaceMaxCount = vm.ReplaceMaxCount.ToString();
                                InputParam.AutoCancelSec = vm.AutoCancelSec.ToString();
                            }
                            break;
                        // ZZZS does not require a monitor price type and does not set an operation
                        // type. Otherwise it follows ZZZY, including the position check and the
                        // Replace settings, but saves no cost price.
                        case DJXDStrategeSubType.ZZZS:
                            {
                                var paraVM = vm.ParamViewModel as ToTargetLossHighPointParamViewModel;
                                if (string.IsNullOrWhiteSpace(vm.Account))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelect"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(paraVM.MoniterSymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCodeToBeMonitiored"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectProductCode"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradeSide))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectTheTradingDirection_QingXuanZeJiaoYiFangXiang"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                if (string.IsNullOrWhiteSpace(vm.TradePriceType))
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPriceType"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                vm.AccountComprehensiveInfo.CurrentSymbol = paraVM.MoniterSymbolFull;
                                if (!vm.HasPosition(vm.SymbolFull))
                                {
                                    WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_CurrentTarget") + " {0}" + ResourcesHelper.GetResource("Res_NotInPositionListPleaseReEnter"), vm.SymbolFull), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                                this.Account = vm.Account;
                                this.AccountType = vm.AccountComprehensiveInfo.CurrentAccount.AcctType;
                                var inputParam = this.InputParam;
                                InputParam.MonitorPriceType = paraVM.MonitorPriceType;
                                InputParam.MonitorPrice = paraVM.MonitorPriceType.Equals("1") ? paraVM.MonitorPrice.ToString() : "";
                                MonitorSymbolFull = InputParam.MonitorSymbol = paraVM.MoniterSymbolFull;
                                InputParam.MonitorPrice2DiffType = paraVM.MonitorDiffPriceType;
                                InputParam.MonitorPrice2DiffValue = paraVM.MonitorDiffPriceValue;
                                InputParam.TradePrice = vm.TradePriceValue;
                                InputParam.TradePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.TradePriceType));
                                InputParam.TradeSymbol = vm.SymbolFull;
                                InputParam.TradeSide = vm.TradeSide;
                                InputParam.TradeAmount = vm.TradeAmount;
                                InputParam.TradePriceDiffType = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? "1" : "2";
                                InputParam.TradePriceDiffValue = vm.TradePriceType.Equals(vm.PriceTypeList[0]) ? 0 : vm.TradePriceDiffValue;
                                InputParam.InstanceKey = DateTime.Now.ToFileTime().ToString();
                                InputParam.ReplacePriceType = ToPriceOrerType.ToPriceType(vm.PriceTypeList.IndexOf(vm.ReplacePriceType)).ToString();
                                InputParam.ReplacePrice = vm.ReplacePrice;
                                InputParam.ReplacePriceDiffValue = vm.ReplacePriceDiffValue.ToString();
                                InputParam.ReplaceMaxCount = vm.ReplaceMaxCount.ToString();
                                InputParam.AutoCancelSec = vm.AutoCancelSec.ToString();
                            }
                            break;
                    }
                    // InputParam was changed in place, so the property setter never ran. Raising
                    // the name here tells bindings and listeners that the parameters changed. It
                    // is reached only after the sub-type's checks pass, or directly for a sub-type
                    // with no case.
                    this.OnPropertyChanged("InputParam");
                };
                // Blocks until the window closes. Every save attempt in between runs through the
                // ChangeParamEvent handler above.
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Read-only view of the parameters. The window is sized by sub-type: 860 by 540 for the
        /// four tracking sub-types, 660 by 420 for DLXD, and 700 by 500 otherwise. Unlike the amend
        /// dialog, it opens in any status.
        /// </summary>
        protected override void DoViewInstanceParam(object o)
        {
            var vm = this.GetViewInstanceParam();
            double height = 500;
            double width = 700;
            switch (InstanceType)
            {
                case DJXDStrategeSubType.ZZZY:
                    height = 540;
                    width = 860;
                    break;
                case DJXDStrategeSubType.XQZY:
                    height = 540;
                    width = 860;
                    break;
                case DJXDStrategeSubType.ZZZS:
                    height = 540;
                    width = 860;
                    break;
                case DJXDStrategeSubType.DZZS:
                    height = 540;
                    width = 860;
                    break;
                case DJXDStrategeSubType.DLXD:
                    height = 420;
                    width = 660;
                    break;
                default:
                    break;
            }
            // Here the resource key for the title comes from InstanceType's description attribute.
            // The amend dialog instead uses keys written into its own switch.
            string strName = Common.Helpers.GetCustomAttributeDescriptionEx(this.InstanceType);
            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_Check") + ResourcesHelper.GetResource(strName) + ResourcesHelper.GetResource("Res_Parameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = width,
                Height = height,
                Content = vm
            };
            vm.RequestClose += (sender, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        /// <summary>
        /// Resource keys for the open and close labels. They are returned as keys, not translated
        /// text, and are stored as-is in CheckedOpenCloseName.
        /// </summary>
        public static string _OpenCloseName_Auto
        {
            get
            {
                return "Res_Automate";//自动
            }
        }

        public static string _OpenCloseName_New
        {
            get
            {
                return "Res_OpenPosition";// 开仓";
            }
        }

        public static string _OpenCloseName_Close
        {
            get
            {
                return "Res_ClosePosition";//平仓";
            }
        }

        public static string _OpenCloseName_CloseToday
        {
            get
            {
                return "Res_Today";//平今";
            }
        }
        /// <summary>
        /// 根据买卖方向获取开平仓方向名称
        /// </summary>
        public static string GetOpenCloseNameByTradeSide(string tradeSide)
        {
            // Trade-side codes map in pairs: FO or FP to the automatic key, FA or FB to open, FC
            // or FD to close, and FG or FH to the today key. Any other code, such as "1", null or
            // an empty string, gives an empty string.
            if (tradeSide == "FO" || tradeSide =="FP" )
            {
                return _OpenCloseName_Auto;
            }
            else if(tradeSide == "FA" || tradeSide == "FB")
            {
                return _OpenCloseName_New;
            }
            else if(tradeSide == "FC" || tradeSide == "FD")
            {
                return _OpenCloseName_Close;
            }
            else if(tradeSide == "FG" || tradeSide == "FH")
            {
                return _OpenCloseName_CloseToday;
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the View-mode dialog model from InputParam without showing it. Unlike the amend
        /// setup, it reads the side from InputParam for futures and sets HedgeFlag up front. It
        /// loads the Replace fields only for the ZZZY, XQZY, ZZZS and DZZS sub-types.
        /// </summary>
        public ToPriceOrderAddViewModel GetViewInstanceParam()
        {
            ToPriceOrderAddViewModel vm = new ToPriceOrderAddViewModel(this.InstanceType, OprationTypeEnum.View);
            vm.SetAccount(this.Account, this.AccountType);
            vm.SymbolFull = this.SymbolFull;
            vm.IsForChangeParam = false;
            vm.IsJustViewing = true;
            vm.TradeAmount = InputParam.TradeAmount;
            vm.SymbolFull = InputParam.TradeSymbol;
            // For a futures symbol, the buy test is made on the stored InputParam.TradeSide,
            // reduced to "1" or "2". Other symbols show the stored side unchanged.
            if (WHelper.IsFutureSymbol(this.SymbolFull))
            {
                if (WHelper.IsBuyTradeSide(InputParam.TradeSide))
                {
                    vm.TradeSide = "1";
                }
                else
                {
                    vm.TradeSide = "2";
                }
            }
            else
            {
                vm.TradeSide = InputParam.TradeSide;
            }
            vm.CheckedOpenCloseName = GetOpenCloseNameByTradeSide(InputParam.TradeSide);
            vm.TradePriceType = (InputParam.TradePriceType >= 1) ? ToPriceOrerType.PriceTypeToUIKey(InputParam.TradePriceType) : ToPriceOrerType.OptionPriceTypeList[0];
            vm.TradePrice = InputParam.TradePrice;
            vm.PriceDiffType = InputParam.TradePriceDiffType;
            vm.TradePriceDiffValue = InputParam.TradePriceDiffValue;
            vm.CheckedHedgeFlag = InputParam.HedgeFlag;
            // Same monitor-field loading as in the amend dialog. The four tracking sub-types
            // additionally mark their view as View mode with IsSpecifiedPrice false, except ZZZS,
            // and copy the Replace and auto-cancel settings onto the dialog.
            switch (InstanceType)
            {
                case DJXDStrategeSubType.SZTP:
                    {
                        var paraVM = new UpOverParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        paraVM.UpOverPrecent = monitorDiff;
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.XDTP:
                    {
                        var paraVM = new DownOverParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        paraVM.DownOverPrecent = monitorDiff;
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.SZQS:
                    {
                        var paraVM = new RasingTrendParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                        double monitorDiff = 0.0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                        {
                            paraVM.UpOverAbsolute = monitorDiff;
                        }
                        else
                        {
                            paraVM.UpOverPrecent = monitorDiff;
                        }
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.XDQS:
                    {
                        var paraVM = new FallTrendParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                        double monitorDiff = 0.0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                        {
                            paraVM.UpOverAbsolute = monitorDiff;
                        }
                        else
                        {
                            paraVM.UpOverPrecent = monitorDiff;
                        }
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.CGHL:
                    {
                        var paraVM = new FallDownParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                        double monitorDiff = 0.0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                        {
                            paraVM.UpOverAbsolute = monitorDiff;
                        }
                        else
                        {
                            paraVM.UpOverPrecent = monitorDiff;
                        }
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.CDFT:
                    {
                        var paraVM = new BounceBackParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                        double monitorDiff = 0.0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                        {
                            paraVM.UpOverAbsolute = monitorDiff;
                        }
                        else
                        {
                            paraVM.UpOverPrecent = monitorDiff;
                        }
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.DLXD:
                    {
                        var paraVM = new EstimatedTotalAmountExceededParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        paraVM.UpOverPrecent = monitorDiff;
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(11.ToString()))
                        {
                            paraVM.IsMonitorAmt = true;
                            paraVM.IsMonitorNumber = false;
                            double param = 0.0;
                            double.TryParse(InputParam.MonitorAmt, out param);
                            paraVM.MonitorAmt = param;
                        }
                        if (InputParam.MonitorPriceType.Equals(10.ToString()))
                        {
                            paraVM.IsMonitorAmt = false;
                            paraVM.IsMonitorNumber = true;
                            int param = 0;
                            int.TryParse(InputParam.MonitorVol, out param);
                            paraVM.MonitorNumber = param;
                        }
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                // In View mode, a ReplacePriceType below 1 shows as an empty string rather than
                // the first option. ReplaceDiffType is loaded here even though the amend path does
                // not write it.
                case DJXDStrategeSubType.ZZZY:
                    {
                        var paraVM = new ToTargetProfitRiseParamViewModel();
                        paraVM.IsSpecifiedPrice = false;
                        paraVM.OprationType = OprationTypeEnum.View;
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        paraVM.UpOverPrecent = monitorDiff;
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()) && string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        paraVM.CostPriceFlag = InputParam.CostPriceFlag;
                        vm.AutoCancelSec = InputParam.AutoCancelSec.ToInt(-1);
                        vm.ReplaceMaxCount = InputParam.ReplaceMaxCount.ToInt(-1);
                        vm.ReplacePrice = InputParam.ReplacePrice;
                        // An empty selection tells the viewer that no replace-price type was set,
                        // instead of showing a default that was never chosen.
                        vm.ReplacePriceType = (InputParam.ReplacePriceType.ToInt(-1) >= 1) ? ToPriceOrerType.PriceTypeToUIKey(InputParam.ReplacePriceType.ToInt(-1)) : string.Empty;
                        vm.ReplaceDiffType = InputParam.ReplacePriceDiffType;
                        vm.ReplacePriceDiffValue = InputParam.ReplacePriceDiffValue.ToDouble(-1);
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.XQZY:
                    {
                        var paraVM = new ToTargetProfitHighStopParamViewModel();
                        paraVM.IsSpecifiedPrice = false;
                        paraVM.OprationType = OprationTypeEnum.View;
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        paraVM.MonitorPrice2DiffType = InputParam.MonitorPrice2DiffType;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                        {
                            paraVM.UpOverAbsolute = monitorDiff;
                        }
                        else
                        {
                            paraVM.UpOverPrecent = monitorDiff;
                        }

                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()) && string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        paraVM.CostPriceFlag = InputParam.CostPriceFlag;
                        if ( !string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                        {
                            double vMonitorPriceDiffValue = 0.0;
                            double.TryParse(InputParam.MonitorPriceDiffValue, out vMonitorPriceDiffValue);
                            paraVM.MonitorPriceDiffValue = vMonitorPriceDiffValue;
                        }
                        vm.AutoCancelSec = InputParam.AutoCancelSec.ToInt(-1);
                        vm.ReplaceMaxCount = InputParam.ReplaceMaxCount.ToInt(-1);
                        vm.ReplacePrice = InputParam.ReplacePrice;
                        vm.ReplacePriceType = (InputParam.ReplacePriceType.ToInt(-1) >= 1) ? ToPriceOrerType.PriceTypeToUIKey(InputParam.ReplacePriceType.ToInt(-1)) : string.Empty;
                        vm.ReplaceDiffType = InputParam.ReplacePriceDiffType;
                        vm.ReplacePriceDiffValue = InputParam.ReplacePriceDiffValue.ToDouble(-1);
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                // ZZZS shows the diff as absolute or percentage through the two flags and also
                // loads the Replace settings. No operation type or IsSpecifiedPrice is set for it.
                case DJXDStrategeSubType.ZZZS:
                    {
                        var paraVM = new ToTargetLossHighPointParamViewModel();
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        if (InputParam.MonitorPrice2DiffType.Equals(1.ToString()))
                        {
                            paraVM.IsMonitorDiffTypeAbsolute = true;
                            paraVM.IsMonitorDiffTypePercent = false;
                            paraVM.UpOverAbsolution = monitorDiff;
                        }
                        else
                        {
                            paraVM.IsMonitorDiffTypeAbsolute = false;
                            paraVM.IsMonitorDiffTypePercent = true;
                            paraVM.UpOverPrecent = monitorDiff;
                        }
                        vm.AutoCancelSec = InputParam.AutoCancelSec.ToInt(-1);
                        vm.ReplaceMaxCount = InputParam.ReplaceMaxCount.ToInt(-1);
                        vm.ReplacePrice = InputParam.ReplacePrice;
                        vm.ReplacePriceType = (InputParam.ReplacePriceType.ToInt(-1) >= 1) ? ToPriceOrerType.PriceTypeToUIKey(InputParam.ReplacePriceType.ToInt(-1)) : string.Empty;
                        vm.ReplaceDiffType = InputParam.ReplacePriceDiffType;
                        vm.ReplacePriceDiffValue = InputParam.ReplacePriceDiffValue.ToDouble(-1);
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                case DJXDStrategeSubType.DZZS:
                    {
                        var paraVM = new ToTargetLossDropParamViewModel();
                        paraVM.IsSpecifiedPrice = false;
                        paraVM.OprationType = OprationTypeEnum.View;
                        paraVM.MoniterSymbolFull = InputParam.MonitorSymbol;
                        double monitorDiff = 0;
                        double.TryParse(InputParam.MonitorPrice2DiffValue, out monitorDiff);
                        paraVM.UpOverPrecent = monitorDiff;
                        paraVM.MonitorPriceType = InputParam.MonitorPriceType;
                        if (InputParam.MonitorPriceType.Equals(1.ToString()) && string.IsNullOrWhiteSpace(InputParam.CostPriceFlag))
                        {
                            double vTradePrice = 0.0;
                            double.TryParse(InputParam.MonitorPrice, out vTradePrice);
                            paraVM.MonitorPrice = vTradePrice;
                        }
                        paraVM.CostPriceFlag = InputParam.CostPriceFlag;
                        vm.AutoCancelSec = InputParam.AutoCancelSec.ToInt(-1);
                        vm.ReplaceMaxCount = InputParam.ReplaceMaxCount.ToInt(-1);
                        vm.ReplacePrice = InputParam.ReplacePrice;
                        vm.ReplacePriceType = (InputParam.ReplacePriceType.ToInt(-1) >= 1) ? ToPriceOrerType.PriceTypeToUIKey(InputParam.ReplacePriceType.ToInt(-1)) : string.Empty;
                        vm.ReplaceDiffType = InputParam.ReplacePriceDiffType;
                        vm.ReplacePriceDiffValue = InputParam.ReplacePriceDiffValue.ToDouble(-1);
                        vm.ParamViewModel = paraVM;
                        break;
                    }
                // For a sub-type not listed, ParamViewModel is left unset and the dialog shows
                // only the common trade fields.
                default:
                    break;
            }
            // The caller owns the returned model. DoViewInstanceParam wires its RequestClose to
            // close the window it builds.
            return vm;
        }
    }
}
