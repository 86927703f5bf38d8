/*
 * These are view models for one strategy instance and its dialogs. ZDGPInstanceViewModel holds the
 * instance's inputs, order book, fills, cost price and progress. It listens to its own
 * PropertyChanged events and posts the follow-up work to the UI dispatcher. Start, stop, pause,
 * resume and limit-price changes are passed to CATSAdapter.CATSZDGPMRAdapter.
 * ZDGPLimitPriceUpdateViewModel is the content of the amend dialog: it offers prices derived from
 * the previous close and sends the chosen one. ZDGPMCInstanceViewModel is the same instance built
 * with Sell_AutoFollowOrder and trade side "2".
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.ViewModel.Strategy.SP;
using WCATSWPF.Common;
using System.Collections.ObjectModel;
using System;
using WCATSWPF.DataModel.Strategy;
using CATSBizManager_CSharp;
using static System.Math;

namespace WCATSWPF.ViewModel.Strategy.ZDGP
{
    /// <summary>
    /// Instance view model shared by the buy and sell variants. The constructor wires two handlers:
    /// ZDGPMRInstanceViewModel_PropertyChanged for its own properties and
    /// InputParam_PropertyChanged for the SPPKValue input. These handlers keep SPPKBookItem,
    /// CostPrice, the progress arc and the stats panel in step with the fields they depend on.
    /// </summary>
    public class ZDGPInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel,IStrategyInstanceWithExtra,IStrategyInstanceMD
    {
        private bool _IsPaused;

        public bool IsPaused
        {
            get => _IsPaused;
            set
            {
                // The equality guard avoids redundant notifications. InvalidateRequerySuggested
                // makes WPF query CanExecute again, since PauseResumeCommand and CanUpdateInstance
                // both depend on IsPaused.
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged("IsPaused");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private ObservableCollection<BaseAlgoParam> _AlgoOutputParam;
        public ObservableCollection<BaseAlgoParam> AlgoOutputParam
        {
            get => _AlgoOutputParam;
            set
            {
                // This setter has no equality guard, so assigning even the same collection raises
                // AlgoOutputParam. The handler then pushes it to InstanceExtraViewModel if that
                // panel exists.
                _AlgoOutputParam = value;
                OnPropertyChanged("AlgoOutputParam");
            }
        }

        private double _TargetAmount;
        public double TargetAmount
        {
            get => _TargetAmount;
            set
            {
                if (_TargetAmount != value)
                {
                    _TargetAmount = value;
                    OnPropertyChanged("TargetAmount");
                }
            }
        }
        private int _filledqty;
        public int FilledQty
        {
            get => _filledqty;
            set
            {
                if (_filledqty != value)
                {
                    _filledqty = value;
                    OnPropertyChanged("FilledQty");
                }
            }
        }

        /// <summary>
        /// CostPrice starts as NaN and stays NaN until a FilledQty change produces a non-empty
        /// result from CalculateCostPrice.
        /// </summary>
        private UIPrice _CostPrice = new UIPrice(Double.NaN);
        public UIPrice CostPrice
        {
            get => _CostPrice;
            set
            {
                if (_CostPrice != value)
                {
                    _CostPrice = value;
                    OnPropertyChanged("CostPrice");
                }
            }
        }

        private CommonMDViewModel _CommonMD;
        public CommonMDViewModel CommonMD
        {
            get => _CommonMD;
            set
            {
                if (_CommonMD != value)
                {
                    _CommonMD = value;
                    OnPropertyChanged("CommonMD");
                }
            }
        }

        private BidAskBookViewModel _BidAsk;
        public BidAskBookViewModel BidAsk
        {
            get => _BidAsk;
            set
            {
                if (_BidAsk != value)
                {
                    _BidAsk = value;
                    OnPropertyChanged("BidAsk");
                }
            }
        }

        /// <summary>
        /// SPPKBookItem is the book level chosen by InputParam.SPPKValue: ask levels for
        /// Buy_AutoFollowOrder, bid levels otherwise. It is null when that level does not exist.
        /// Only SelectCurrentSPPKBootItem assigns it.
        /// </summary>
        private BidAskBookItem _pkbookitem;
        public BidAskBookItem SPPKBookItem { get => _pkbookitem; private set
            {
                if(_pkbookitem!=value)
                {
                    _pkbookitem = value;
                    OnPropertyChanged("SPPKBookItem");
                }
            } }

        private ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // The command is created lazily on first access and then reused. Its execute
                    // action toggles between DoResume and DoPause according to IsPaused.
                    _pauseresumecommand = new RelayCommand(param =>
                    {
                        // Status is checked again here because Execute can be called directly,
                        // without a prior CanExecute check.
                        if (Status == StrategyStatus.Executing)
                        {
                            if (IsPaused)
                                DoResume();
                            else
                                DoPause();
                        }
                    }, param =>
                    {
                        // The button is disabled while the base class reports IsOperating, and
                        // also whenever Status is not Executing.
                        return !IsOperating && CanPauseResume(param);

                    });
                }
                return _pauseresumecommand;
            }
        }


        /// <summary>
        /// Only FillAmount changes on the statistics object matter here. The percent is recomputed
        /// on the dispatcher, so ArcProgressViewModel is written on the UI thread.
        /// </summary>
        protected override void OnExecStatisDataPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FillAmount")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Example: FillAmount 25000 and TargetAmount 100000 give Percent 0.25. When
                    // TargetAmount is 0 the division is skipped and the arc shows 0 instead of an
                    // infinite or NaN value.
                    double pct = 0; //直接定单无目标，但预留字段，故保留计算
                    if (TargetAmount != 0 && ExecStatisData != null)
                        pct = ExecStatisData.FillAmount / TargetAmount;

                    ArcProgressViewModel.Percent = pct;

                }));

            }
        }

        private ArcProgressViewModel _ArcProgressViewModel;
        public ArcProgressViewModel ArcProgressViewModel
        {
            get => _ArcProgressViewModel;
            private set
            {
                if (_ArcProgressViewModel != value)
                {
                    _ArcProgressViewModel = value;
                    OnPropertyChanged("ArcProgressViewModel");
                }
            }
        }

        private bool _IsShowingStat;
        public bool IsShowingStat
        {
            get => _IsShowingStat;
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");
                    // The extra stats view model is created only the first time the panel is
                    // shown, and it is kept when the panel is hidden again. It gets the current
                    // AlgoOutputParam here; later replacements are forwarded by the
                    // AlgoOutputParam branch of the property handler.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(SymbolFull, InstanceID, true, true,true);
                        InstanceExtraViewModel.AlgoOutputParam = AlgoOutputParam;
                    }
                }
            }
        }

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get => _InstanceExtraViewModel;
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged("InstanceExtraViewModel");
                }
            }
        }

        private SPParam _InputParam;
        public SPParam InputParam
        {
            get => _InputParam;
            set
            {
                if (_InputParam != value)
                {
                    _InputParam = value;
                    OnPropertyChanged("InputParam");
                }
            }
        }

        /// <summary>
        /// Buy_AutoFollowOrder with trade side "1" is the default, and ZDGPMCInstanceViewModel
        /// passes the sell type instead. ArcProgressViewModel is built first because the handlers
        /// wired below write its Percent.
        /// </summary>
        public ZDGPInstanceViewModel(StrategyType type = StrategyType.Buy_AutoFollowOrder) : base(type)
        {
            ArcProgressViewModel = new ArcProgressViewModel(10, 18);

            TradeSide = "1";

            InputParam = new SPParam(SPParamType.ZDGPMR);


            this.PropertyChanged += ZDGPMRInstanceViewModel_PropertyChanged;
            // This handler is attached to the SPParam created just above. A SPParam assigned later
            // through the InputParam setter does not get it.
            InputParam.PropertyChanged += InputParam_PropertyChanged;

            ExecStatisData = new StrategyExecStatisDataViewModel();
            // AvgFilledPrice starts as NaN, the same as CostPrice, until fills report a real
            // value.
            ExecStatisData.AvgFilledPrice = new UIPrice(Double.NaN);

        }

        private void InputParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new SPPKValue picks a different book level, so the selection is recomputed at
            // once.
            if (e.PropertyName == "SPPKValue")
            {
                SelectCurrentSPPKBootItem();
            }
        }

        /// <summary>
        /// Example: SPPKValue 3 on a buy instance with five ask levels selects AskBookItems[2]. A
        /// value of 0, or 6 with only five levels, falls through, and SPPKBookItem becomes null. A
        /// null BidAsk or book list also gives null.
        /// </summary>
        private void SelectCurrentSPPKBootItem()
        {
            if (BidAsk != null)
            {
                if (this.StrategyType == StrategyType.Buy_AutoFollowOrder)
                {
                    if (BidAsk.AskBookItems != null && BidAsk.AskBookItems.Count >= InputParam.SPPKValue && InputParam.SPPKValue > 0)
                    {
                        // SPPKValue is 1-based, so one is subtracted to get the list index.
                        SPPKBookItem = BidAsk.AskBookItems[InputParam.SPPKValue - 1];
                        return; //Return here
                    }
                }
                else
                {
                    if (BidAsk.BidBookItems != null && BidAsk.BidBookItems.Count >= InputParam.SPPKValue && InputParam.SPPKValue > 0)
                    {
                        SPPKBookItem = BidAsk.BidBookItems[InputParam.SPPKValue - 1];
                        return; //Return here
                    }
                }
            }

            SPPKBookItem = null; //Nothing can be match       
        }

        /// <summary>
        /// Starting is handled entirely by the adapter, which gets this instance and reports
        /// success and a message through the callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSAdapter.CATSZDGPMRAdapter.DoStartZDGPMR(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSAdapter.CATSZDGPMRAdapter.DoStopZDGPMR(this, callback);
        }

        /// <summary>
        /// Each branch posts its work to the UI dispatcher, so the changes happen on the UI thread
        /// whichever thread raised the notification.
        /// </summary>
        private void ZDGPMRInstanceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InstanceID")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (InstanceExtraViewModel != null)
                    {
                        // The stats panel is built with the InstanceID known at that moment. It is
                        // updated here when an ID arrives later.
                        InstanceExtraViewModel.InstanceID = InstanceID;
                    }

                }));
            }
            else if (e.PropertyName == "AlgoOutputParam")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (InstanceExtraViewModel != null)
                    {
                        InstanceExtraViewModel.AlgoOutputParam = AlgoOutputParam;
                    }

                }));
            }
            else if (e.PropertyName == "BidAsk")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A new or replaced order book needs the SPPK level selected again from its
                    // lists.
                    SelectCurrentSPPKBootItem();
                }));
            }
            else if (e.PropertyName == "Status")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // CanPauseResume and CanUpdateInstance both read Status, so bound buttons must
                    // query their state again.
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
            else if (e.PropertyName == "FilledQty")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();

                    // Cost price is recomputed from account, account type and symbol after each
                    // change in filled quantity. An empty result leaves the previous CostPrice
                    // unchanged. Zrsp from CommonMD is passed to UIPrice when market data is
                    // present.
                    var ret = Helper.WHelper.CalculateCostPrice(Account, AccountType, SymbolFull);
                    if (!string.IsNullOrEmpty(ret))
                    {
                        if (CommonMD != null && CommonMD.Zrsp != null)
                            CostPrice = new UIPrice(Double.Parse(ret), CommonMD.Zrsp.Value);
                        else
                            CostPrice = new UIPrice(Double.Parse(ret));
                    }
                }));

            }
            else if (e.PropertyName == "TargetAmount")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // This is the same progress formula as in OnExecStatisDataPropertyChanged,
                    // rerun when the target changes. Example: TargetAmount raised from 50000 to
                    // 100000 with FillAmount 25000 moves Percent from 0.5 to 0.25.
                    if (ExecStatisData != null)
                    {
                        double pct = 0; //直接定单无目标，但预留字段，故保留计算
                        if (TargetAmount != 0 && ExecStatisData != null)
                            pct = ExecStatisData.FillAmount / TargetAmount;

                        ArcProgressViewModel.Percent = pct;
                    }
                }));
            }
            else if(e.PropertyName=="ExecStatisData")
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A replaced statistics object needs the arc recomputed from its FillAmount.
                    if (ExecStatisData != null)
                    {
                        double pct = 0; //直接定单无目标，但预留字段，故保留计算
                        if (TargetAmount != 0 && ExecStatisData != null)
                            pct = ExecStatisData.FillAmount / TargetAmount;

                        ArcProgressViewModel.Percent = pct;
                    }
                }));
            }
        }

        /// <summary>
        /// The param argument is ignored. Pause and resume are allowed only while Status is
        /// Executing.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Executing)
                return true;
            return false;
        }

        protected virtual void DoPause()
        {
            CATSAdapter.CATSZDGPMRAdapter.DoPauseZDGPMR(this);
        }

        protected void DoResume()
        {
            CATSAdapter.CATSZDGPMRAdapter.DoResumeZDGPMR(this);
        }

        /// <summary>
        /// A limit price can be amended only while the strategy is running and not paused.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.Executing && !IsPaused;
        }

        protected override void DoUpdateInstance(object param)
        {
            // The same condition is checked again because DoUpdateInstance can run without a
            // CanExecute check.
            if (Status == StrategyStatus.Executing && !IsPaused)
            {
                var vm = new ZDGPLimitPriceUpdateViewModel(this);

                // The title reads as amending the highest price for a buy trade side and the
                // lowest price for a sell one. ShowDialog is modal, and RequestClose from the view
                // model closes it, for example after UpdateLimitPriceCommand runs.
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend", WordsType.TrailingSpace) + (Helper.WHelper.IsBuyTradeSide(TradeSide) ? ResourcesHelper.GetResource("Res_HighestPrice") : ResourcesHelper.GetResource("Res_LowestPrice")),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 240,
                    Height = 180,
                    Content = vm
                };
                vm.RequestClose += (a, b) => { window.Close(); };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// This opens the parameter form read-only for any Status. IsForChangeParam false means no
        /// change event is expected.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            ZDGPMRAddViewModel vm = new ZDGPMRAddViewModel(this);
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            Window window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 360,
                Height = 450,
                Content = vm
            };
            vm.RequestClose += (object o, EventArgs e) => { window.Close(); };
            window.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Parameters can be changed only before the instance starts, while Status is Ready.
            if (Status == StrategyStatus.Ready)
            {
                var vm = new ZDGPMRAddViewModel(this);
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend") + Common.Helpers.GetStrategyResource(StrategyType.Buy_AutoFollowOrder) + ResourcesHelper.GetResource("Res_Parameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 460,
                    Height = 450,
                    Content = vm
                };
                vm.RequestClose += (object sender, EventArgs e) => { window.Close(); };
                // The edits are copied back only when the form raises ChangeParamEvent. Closing
                // without it leaves the instance unchanged.
                vm.ChangeParamEvent += (object sender, EventArgs e) =>
                {
                    //Apply the change
                    Account = vm.SelectedAccount.Account;
                    AccountType = vm.SelectedAccount.AcctType;
                    // When the symbol changes, the old book subscription is released before
                    // subscribing to the new symbol. Setting BidAsk then reselects SPPKBookItem
                    // through the property handler.
                    if (SymbolFull != vm.SymbolFull)
                    {
                        SymbolFull = vm.SymbolFull;
                        if (BidAsk != null)
                            CATSAdapter.CATSCommonMDAdapter.UnSubBidAsk(BidAsk);

                        BidAsk = CATSAdapter.CATSCommonMDAdapter.SubBidAsk(SymbolFull);
                    }

                    TargetAmount = vm.TargetAmount;
                    InputParam.SPLimitPrice = vm.ParamViewModel.SPLimitPrice;
                    // If SPParam raises SPPKValue, this assignment also reselects SPPKBookItem,
                    // this time against the book that may have just been replaced above.
                    InputParam.SPPKValue = vm.ParamViewModel.SPPKValue;
                    InputParam.SPBL = vm.ParamViewModel.SPBL;
                    InputParam.SPPL = vm.ParamViewModel.SPPL;
                    InputParam.AutoCancelSec = vm.ParamViewModel.AutoCancelSec;
                };

                window.ShowDialog();
            }
        }
    }

 
    /// <summary>
    /// Content of the amend-limit-price dialog. It loads the instance's current SPLimitPrice and
    /// the symbol's tick and lot sizes. It builds candidate prices from the commodity's previous
    /// close and sends a changed price through the adapter.
    /// </summary>
    public class ZDGPLimitPriceUpdateViewModel : CloseableViewModel
    {
        /// <summary>
        /// Defaults of 0.01 and 100 apply when the commodity cannot be found. The constructor sets
        /// the same values explicitly in that case.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01;
        /// <summary>
        /// 绝对价格最小跳点，如AU1912,最小跳点为0.2
        /// </summary>
        public double CurrentSymbolTickSize
        {
            get => _CurrentSymbolTickSize;
            set
            {
                if (_CurrentSymbolTickSize != value)
                {
                    _CurrentSymbolTickSize = value;
                    OnPropertyChanged("CurrentSymbolTickSize");
                }
            }
        }

        private double _CurrentSymbolLotSize = 100;

        /// <summary>
        /// 合约每手数量，如AU1912，为1000克
        /// </summary>
        public double CurrentSymbolLotSize
        {
            get => _CurrentSymbolLotSize;
            set
            {
                if (_CurrentSymbolLotSize != value)
                {
                    _CurrentSymbolLotSize = value;
                    OnPropertyChanged("CurrentSymbolLotSize");
                }
            }
        }

        /// <summary>
        /// The instance being amended. Its Status and IsPaused decide whether the update command is
        /// enabled.
        /// </summary>
        private ZDGPInstanceViewModel TargetInstance { get; set; }



        private System.Collections.Generic.List<PriceTuple> _CandidatePriceList;
        /// <summary>
        /// 价格候选集合
        /// </summary>
        public System.Collections.Generic.List<PriceTuple> CandidatePriceList
        {
            get => _CandidatePriceList;
            private set
            {
                if (_CandidatePriceList != value)
                {
    
                    _CandidatePriceList = value;

                    OnPropertyChanged("CandidatePriceList");
                }
            }
        }

        /// <summary>
        /// Starts at the instance's current SPLimitPrice, so the command sends nothing unless the
        /// user changes it.
        /// </summary>
        private double _LimitPrice;
        /// <summary>
        /// 委托均价
        /// </summary>
        public double LimitPrice
        {
            get => _LimitPrice;
            set
            {
                if (_LimitPrice != value)
                {
                    _LimitPrice = value;
                    OnPropertyChanged("LimitPrice");
                }
            }
        }


        private ICommand _UpdateLimitPriceCommand;
        public ICommand UpdateLimitPriceCommand
        {
            get
            {
                if (_UpdateLimitPriceCommand == null)
                {
                    // The price is sent only if the instance is still Executing, not paused, and
                    // the price differs from SPLimitPrice. The dialog closes in every case once
                    // TargetInstance is non-null, including when nothing was sent.
                    _UpdateLimitPriceCommand = new RelayCommand(param =>
                    {
                        if (TargetInstance == null)
                            return;

                        if (TargetInstance.Status == StrategyStatus.Executing &&
                            !TargetInstance.IsPaused &&
                            LimitPrice != TargetInstance.InputParam.SPLimitPrice)
                        {

                            CATSAdapter.CATSZDGPMRAdapter.DoUpdateLimitPrice(TargetInstance, LimitPrice);
                        }
                        CloseCommand.Execute(null);
                    }, param =>
                    {
                        return CanUpdateLimitPrice(param);
                    });
                }
                return _UpdateLimitPriceCommand;
            }
        }

        /// <summary>
        /// Enabled only while a target exists and is Executing and not paused, the same rule as
        /// CanUpdateInstance on the instance.
        /// </summary>
        private bool CanUpdateLimitPrice(object param)
        {
            if (TargetInstance == null)
                return false;

            if (TargetInstance.Status == StrategyStatus.Executing && !TargetInstance.IsPaused)
                return true;
            return false;
        }

        public ZDGPLimitPriceUpdateViewModel(ZDGPInstanceViewModel instance)
        {
            this.TargetInstance = instance;

            // The limit price is taken before the price list is built. InitPriceList reads the
            // same TargetInstance for symbol and trade side.
            LimitPrice = TargetInstance.InputParam.SPLimitPrice;

            InitPriceList();

            if (TargetInstance != null)
            {
                // An empty SymbolFull skips the market-data lookup and goes straight to the fixed
                // fallback sizes.
                Commodity t = !string.IsNullOrEmpty(TargetInstance.SymbolFull) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(TargetInstance.SymbolFull) : null;
                if (t != null)
                {
                    CurrentSymbolTickSize = t.m_dblTickSize;
                    // Lot size comes from the commodity together with the instance's account type,
                    // so the same symbol can give different lot sizes for different account types.
                    CurrentSymbolLotSize = CATSBizManager_CSharp.CATSBizBase.GetCommodityLotSize(t, TargetInstance.AccountType);
                }
                else //未找到时，返回一个固定值吧
                {
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100;
                }
            }
        }

        /// <summary>
        /// Nothing is built if the commodity is not found, and CandidatePriceList stays null. Buy
        /// instances get prices above the previous close, ending with the up-limit price. Sell
        /// instances get prices below it, ending with the down-limit price.
        /// </summary>
        private void InitPriceList()
        {
            if (TargetInstance == null)
                return;

            Commodity t = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(TargetInstance.SymbolFull);
            if (t != null)
            {
                var ret = new System.Collections.Generic.List<PriceTuple>();
                var Tick = 0.01;
                // The display format uses the precision given by GetPricePrecision. Example:
                // precision 2 gives "f2", so 10.5 is shown as "10.50".
                var pricePrecisionFormat = "f" + Helper.WHelper.GetPricePrecision(t);
                if (Helper.WHelper.IsBuyTradeSide(TargetInstance.TradeSide))
                {
                    // The step i grows from 0.01 in increments of 0.01 while it stays at or below
                    // 0.1. Example: previous close 10.00 and i = 0.05 give 10.00 × 1.05 = 10.50,
                    // labeled with 5% formatted with no decimals.
                    for (double i = Tick; i <= 0.1; i += Tick)
                    {
                        // Each price is rounded to the number of decimals that GetPrecision
                        // derives from the tick size, before it is formatted.
                        var price = Round(t.m_dblPrevClose * (1 + i), t.m_dblTickSize.GetPrecision());
                        ret.Add(new PriceTuple(price.ToString(pricePrecisionFormat),
                            ResourcesHelper.GetResource("Res_ThePriceWasCollectedYesterday") + string.Format("{0:p0}", i)));
                    }
                    //加入涨停价
                    ret.Add(new PriceTuple(t.m_dblUpPrice.ToString(pricePrecisionFormat), ResourcesHelper.GetResource("Res_UpLimitPrice")));
                }
                else
                {
                    // This mirrors the buy loop with negative steps. Example: previous close 10.00
                    // and i = -0.05 give 9.50, labeled with -5%.
                    for (double i = -Tick; i >= -0.1; i -= Tick)
                    {
                        var price = Round(t.m_dblPrevClose * (1 + i), t.m_dblTickSize.GetPrecision());
                        ret.Add(new PriceTuple(price.ToString(pricePrecisionFormat),
                            ResourcesHelper.GetResource("Res_PreviousClosingPrice")+ string.Format("{0:p0}", i)));
                    }
                    //加入跌停价
                    ret.Add(new PriceTuple(t.m_dblDownPrice.ToString(pricePrecisionFormat), ResourcesHelper.GetResource("Res_DownLimitPrice")));
                }

                // The list is assigned as one new object, so the setter's reference check raises
                // CandidatePriceList once.
                CandidatePriceList = ret;
            }
        }
    }

    /// <summary>
    /// Sell-side variant: only the strategy type and trade side "2" differ. This makes
    /// SelectCurrentSPPKBootItem use bid levels, and the price list step down from the previous
    /// close.
    /// </summary>
    public class ZDGPMCInstanceViewModel : ZDGPInstanceViewModel
    {
        public ZDGPMCInstanceViewModel() : base(StrategyType.Sell_AutoFollowOrder)
        {
            TradeSide = "2";
        }
    }
}
