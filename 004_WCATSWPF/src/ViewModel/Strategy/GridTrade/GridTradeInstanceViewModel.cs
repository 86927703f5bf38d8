/*
 * Run-time view model for one grid strategy instance. It holds the input parameters, the live
 * benchmark price, trade statistics, position figures and an optional extra chart view model.
 * Start, stop, pause, resume and live parameter updates are handed to CATSGridTradeAdapter. A
 * PropertyChanged handler set up in the constructor posts follow-up work to the UI dispatcher.
 * That work refreshes tick and lot size, the message level, the account text and the benchmark
 * lines whenever the related property changes. The extra chart view model is created lazily the
 * first time IsShowingStat becomes true. Parameter edits open a modal dialog: before the run the
 * result is copied back locally, and while executing it goes to the adapter.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using static CATSBizManager_CSharp.Const.Const;

namespace WCATSWPF.ViewModel.Strategy.GridTrade
{
    //Grid 策略实例运行时视图模型
    public class GridTradeInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel, IStrategyInstanceWithExtra
    {
        #region Param

        private GridTradeParamViewModel _InputParam;
        /// <summary>
        /// The handlers read UpSpreadPrice and the price format from this object, so it must stay
        /// non-null; the constructor creates it.
        /// </summary>
        public GridTradeParamViewModel InputParam
        {
            get { return _InputParam; }
            set
            {
                if(_InputParam != value)
                {
                    _InputParam = value;
                    OnPropertyChanged("InputParam");
                }
            }
        }

        private string _AcctDesc = string.Empty;
        public string AcctDesc
        {
            get { return _AcctDesc; }
            set
            {
                if (_AcctDesc != value)
                {
                    _AcctDesc = value;
                    OnPropertyChanged("AcctDesc");
                }
            }
        }

        private double _CurrentBenchmarkPrice;
        /// <summary>
        /// While executing, a change here is pushed to the extra chart's benchmark lines by the
        /// constructor's handler.
        /// </summary>
        public double CurrentBenchmarkPrice
        {
            get { return _CurrentBenchmarkPrice; }
            set
            {
                if (_CurrentBenchmarkPrice != value)
                {
                    _CurrentBenchmarkPrice = value;
                    OnPropertyChanged("CurrentBenchmarkPrice");
                }
            }
        }

        private double _TotalPnl;
        public double TotalPnl
        {
            get { return _TotalPnl; }
            set
            {
                if (_TotalPnl != value)
                {
                    _TotalPnl = value;
                    OnPropertyChanged("TotalPnl");
                }
            }
        }

        private GridTradeInstanceStatisDataViewModel _InstanceStatisData;
        public GridTradeInstanceStatisDataViewModel InstanceStatisData
        {
            get { return _InstanceStatisData; }
            set
            {
                if(_InstanceStatisData != value)
                {
                    _InstanceStatisData = value;
                    OnPropertyChanged("InstanceStatisData");
                }
            }
        }

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        /// <summary>
        /// Only the IsShowingStat setter creates this, so it stays null until statistics are first
        /// shown.
        /// </summary>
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

        private bool _IsShowingStat; //用于错开行情数据加载和统计数据加载
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if(_IsShowingStat == value)
                {
                    return;
                }
                _IsShowingStat = value;
                OnPropertyChanged("IsShowingStat");
                // Only the first switch to true creates the extra view model; switching back to
                // false keeps it.
                if (_IsShowingStat)
                {
                    if(InstanceExtraViewModel == null)
                    {
                        // Arguments ask for the intraday chart and the order list but not the
                        // statistics panel.
                        InstanceExtraViewModel = new GridTradeInstanceExtraViewModel(SymbolFull, InstanceID, true, false, true);
                        InstanceExtraViewModel.AlgoOutputParam = null;
                        // Benchmark lines are shown only while executing; otherwise NaN and an
                        // empty format make the extra view model show none.
                        if (Status == StrategyStatus.Executing)
                        {
                            ((GridTradeInstanceExtraViewModel)InstanceExtraViewModel).SetBenchmarkPrice(CurrentBenchmarkPrice, InputParam.UpSpreadPrice, InputParam.GetPriceFormatString());
                        }
                        else
                        {
                            ((GridTradeInstanceExtraViewModel)InstanceExtraViewModel).SetBenchmarkPrice(double.NaN, double.NaN, string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set only by the Message handler in the constructor, through
        /// StrategyMessageToIndicatorConverter.
        /// </summary>
        private MessageLevel _MsgLevel;
        //消息提示层级
        public MessageLevel MsgLevel
        {
            get { return _MsgLevel; }
            private set
            {
                if (_MsgLevel != value)
                {
                    _MsgLevel = value;
                    OnPropertyChanged("MsgLevel");
                }
            }
        }

        /// <summary>
        /// 当前持仓数
        /// </summary>
        private double _CurrentQty = double.NaN;
        /// <summary>
        /// Starts as NaN until a position is assigned; because NaN != NaN, assigning NaN again
        /// still notifies.
        /// </summary>
        public double CurrentQty
        {
            get { return _CurrentQty; }
            set
            {
                if (_CurrentQty != value)
                {
                    _CurrentQty = value;
                    OnPropertyChanged("CurrentQty");
                }
            }
        }

        /// <summary>
        /// 当前可下单量
        /// </summary>
        private double _EnabledQty = double.NaN;
        /// <summary>
        /// Also starts as NaN, with the same re-notify behaviour as CurrentQty.
        /// </summary>
        public double EnabledQty
        {
            get { return _EnabledQty; }
            set
            {
                if (_EnabledQty != value)
                {
                    _EnabledQty = value;
                    OnPropertyChanged("EnabledQty");
                }
            }
        }


        #endregion

        #region Change Param

        protected override bool CanChangeParam(object param)
        {
            // Parameters can be changed before the start or during execution, not after the
            // instance stops.
            return Status == StrategyStatus.Ready || Status == StrategyStatus.Executing;
        }

        /// <summary>
        /// The dialog edits a copy of InputParam, so nothing changes unless the dialog raises
        /// ChangeParamEvent.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (Status == StrategyStatus.Ready || Status == StrategyStatus.Executing) //未启动或运行中才可“修改参数”
            {
                var vm = new GridTradeAddViewModel();
                vm.SetAccount(this.Account, this.AccountType);
                vm.SymbolFull = this.SymbolFull;
                this.InputParam.CopyTo(vm.ParamViewModel);
                vm.IsForChangeParam = true;
                vm.IsJustViewing = false;
                // True only for Ready, which lets the dialog tell a pre-run edit from a live one.
                vm.IsForChangeBeforeRun = this.Status == StrategyStatus.Ready;  //StrategyStatus.Ready
                if(Status == StrategyStatus.Executing)  //运行时的修改
                {
                    // A live edit starts from the current benchmark rather than the one originally
                    // entered.
                    vm.ParamViewModel.BenchmarkPrice = this.CurrentBenchmarkPrice; //修改参数面板的基准价格替换为（实时）当前基准价格
                }
                vm.EnableAcrossPrompt();

                // Width is 570 when the interface language is Chinese and 770 otherwise.
                var win = new WCATSWPF.DefaultWindowEx
                {
                    Title = $"{ResourcesHelper.GetResource("Res_Amend")}{Common.Helpers.GetStrategyResource(StrategyType.GridTrade)}{ResourcesHelper.GetResource("Res_Parameters")}",
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.CanResizeWithGrip,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsChs ? 570 : 770,
                    Height = 640,
                    Content = vm
                };

                vm.RequestClose += (sender, e) => { win.Close(); };
                vm.ChangeParamEvent += (sender, e) =>
                {
                    // Status is read when the event fires, not when the dialog opened.
                    if (Status == StrategyStatus.Ready)  //未启动XX策略实例前修改参数
                    {
                        // Falls back to empty strings when the dialog has no current account.
                        Account = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.Account : string.Empty;
                        AccountType = vm.AccountComprehensiveInfo.CurrentAccount != null ? vm.AccountComprehensiveInfo.CurrentAccount.AcctType : string.Empty;
                        SymbolFull = vm.SymbolFull;
                        vm.ParamViewModel.CopyTo(InputParam);
                        // Reassigning the benchmark raises CurrentBenchmarkPrice, which the
                        // constructor's handler reacts to.
                        CurrentBenchmarkPrice = InputParam.BenchmarkPrice;
                    }
                    else  //XX策略实例运行中修改参数
                    {
                        // A separate copy goes to the adapter; InputParam itself is not changed on
                        // this path.
                        var paramViewModel = new GridTradeParamViewModel();
                        vm.ParamViewModel.CopyTo(paramViewModel);
                        CATSGridTradeAdapter.DoUpdateGridTrade(this, paramViewModel, (ret, msg) =>
                        {
                            if (!ret)//更改失败
                            {
                                // Posted through the dispatcher, so the failure message box
                                // appears on the UI thread whatever thread the callback uses.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToModifyPolicy", WordsType.Policy) + msg, ResourcesHelper.GetResource("Res_Remind"), true)), (System.Array.Empty<object>()));
                            }
                        });
                    }
                };
                // Blocks until the dialog closes through RequestClose or the window itself.
                win.ShowDialog();
            }
        }

        protected override void DoViewInstanceParam(object param)
        {
            // Read-only view: the same dialog with IsJustViewing set and no change handler
            // attached.
            var vm = new GridTradeAddViewModel();
            vm.SetAccount(this.Account, this.AccountType);
            vm.SymbolFull = this.SymbolFull;
            this.InputParam.CopyTo(vm.ParamViewModel);
            vm.IsForChangeParam = false;
            vm.IsJustViewing = true;

            var win = new WCATSWPF.DefaultWindowEx
            {
                Title = $"{ResourcesHelper.GetResource("Res_Check")}{Common.Helpers.GetStrategyResource(StrategyType.GridTrade)}{ResourcesHelper.GetResource("Res_Parameters")}",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsChs ? 570 : 770,
                Height = 640,
                Content = vm
            };

            vm.RequestClose += (sender, e) => { win.Close(); };
            win.ShowDialog();
        }

        #endregion

        #region Pause/Resume

        bool _IsPaused;
        /// <summary>
        /// Nothing in this class sets this; the command only reads it to choose between pause and
        /// resume.
        /// </summary>
        public bool IsPaused
        {
            get { return _IsPaused; }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged("IsPaused");
                }
            }
        }

        private ICommand _pauseresumecommand;
        public ICommand PauseResumeCommand //“暂停/恢复”按钮点击事件命令
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    // Created once and cached. The command can run only when no operation is in
                    // progress and the instance is executing. It pauses when not paused and
                    // resumes when paused.
                    _pauseresumecommand = new RelayCommand(param =>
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
                    }, param => !IsOperating && CanPauseResume(param));
                }
                return _pauseresumecommand;
            }
        }

        #endregion

        #region Constructor

        public GridTradeInstanceViewModel() : base(StrategyType.GridTrade)
        {
            // Both average prices start as NaN UIPrices, and InputParam is created before the
            // handler is attached, so the handlers can dereference it.
            InstanceStatisData = new GridTradeInstanceStatisDataViewModel();
            InstanceStatisData.BuyAvgPrice = new UIPrice(double.NaN);
            InstanceStatisData.SellAvgPrice = new UIPrice(double.NaN);
            InputParam = new GridTradeParamViewModel();
            // Each branch posts its work to the dispatcher, so the queued code reads the property
            // values current when it runs, not when the event fired.
            PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == "InstanceID")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                    {
                        if(InstanceExtraViewModel != null)
                        {
                            // Keeps the extra view model's InstanceID in step with this instance's
                            // ID.
                            InstanceExtraViewModel.InstanceID = this.InstanceID;
                        }
                    }), null);
                }
                else if (arg.PropertyName == "Message")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var con = new StrategyMessageToIndicatorConverter();
                        MsgLevel = (MessageLevel)con.Convert(Message, null, null, null);
                    }), null);
                }
                else if (arg.PropertyName == "SymbolFull")
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Uses the commodity's tick size and lot size; without a symbol or
                        // commodity, the defaults are 0.01 and 100.
                        var commodity = !string.IsNullOrEmpty(SymbolFull) ?  CATSBizManager_CSharp.CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) : null;
                        if (commodity != null)
                        {
                            InputParam.CurrentSymbolTickSize = commodity.m_dblTickSize;
                            InputParam.CurrentSymbolLotSize = CATSBizManager_CSharp.CATSBizBase.GetCommodityLotSize(commodity, AccountType);
                        }
                        else
                        {
                            InputParam.CurrentSymbolTickSize = 0.01;
                            InputParam.CurrentSymbolLotSize = 100;
                        }
                    }), null);
                }
                else if (arg.PropertyName == "CurrentBenchmarkPrice" || arg.PropertyName == "Status")
                {
                    // Fires for both a benchmark change and a status change, so the lines appear
                    // on entering Executing and clear on leaving it.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (InstanceExtraViewModel != null)
                        {
                            if (Status == StrategyStatus.Executing)
                            {
                                ((GridTradeInstanceExtraViewModel)InstanceExtraViewModel).SetBenchmarkPrice(CurrentBenchmarkPrice, InputParam.UpSpreadPrice, InputParam.GetPriceFormatString());
                            }
                            else
                            {
                                ((GridTradeInstanceExtraViewModel)InstanceExtraViewModel).SetBenchmarkPrice(double.NaN, double.NaN, string.Empty);
                            }
                        }
                    }), null);
                }
                else if (arg.PropertyName == "AccountType")
                {
                    // Lot size can depend on the account type, so it is recomputed for the current
                    // symbol.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(SymbolFull))
                        {
                            InputParam.CurrentSymbolLotSize = CATSBizManager_CSharp.CATSBizBase.GetCommodityLotSize(SymbolFull, AccountType);
                        }
                    }), null);
                }

                // A separate if, not part of the chain above, so an AccountType change also
                // updates AcctDesc.
                if (arg.PropertyName == "Account" || arg.PropertyName == "AccountType")
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() => 
                    {
                        // Account "A" with type "T" gives "A  [T]  ".
                        this.AcctDesc = this.Account + "  [" + this.AccountType + "]  ";
                    }), null);
                }
            };
        }

        #endregion

        #region Implement

        public override void DoStart(Action<bool, string> callback)
        {
            // Start, stop, pause and resume all delegate to CATSGridTradeAdapter; only start and
            // stop pass a result callback.
            CATSGridTradeAdapter.DoStartGridTrade(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSGridTradeAdapter.DoStopGridTrade(this, callback);
        }

        public bool CanPauseResume(object param)
        {
            // Same condition the command's execute action checks, so pause and resume are possible
            // only while executing.
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        private void DoPause()
        {
            CATSGridTradeAdapter.DoPauseGridTrade(this);
        }

        private void DoResume()
        {
            CATSGridTradeAdapter.DoResumeGridTrade(this);
        }

        #endregion
    }
}
