/*
 * Represents one ToTimeOrder strategy instance for the UI. It holds the instance's market data
 * view, input parameters and an optional statistics view model, and passes start, stop, pause,
 * resume, parameter update and manual cancel to CATSToTimeOrderAdapter. The constructor subscribes
 * to its own PropertyChanged. InstanceID changes are pushed into the statistics view model, and
 * Message changes are converted to MsgLevel, both on the dispatcher. The update and view actions
 * open an AddDSWTViewModel dialog seeded from InputParam; only the update dialog writes edits back
 * and sends them. Adapter failures reported through callbacks are shown in a message box on the UI
 * thread.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ToTimeOrder
{
    public class ToTimeOrderInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        private CommonMDViewModel mdViewModel;

        public CommonMDViewModel MDViewModel
        {
            get
            {
                return mdViewModel;
            }
            set
            {
                if (mdViewModel != value)
                {
                    mdViewModel = value;
                    OnPropertyChanged(nameof(MDViewModel));
                }
            }
        }
        private string monitorSymbolFull;

        public string MonitorSymbolFull
        {
            get { return monitorSymbolFull; }
            set
            {
                if (monitorSymbolFull != value)
                {
                    monitorSymbolFull = value;
                    OnPropertyChanged(nameof(MonitorSymbolFull));
                }
            }
        }
        private string _TradeAmountOrHandCount = string.Empty;
        public string TradeAmountOrHandCount
        {
            get
            {
                return _TradeAmountOrHandCount;
            }
            set
            {
                if (_TradeAmountOrHandCount != value)
                {
                    _TradeAmountOrHandCount = value;
                    OnPropertyChanged(nameof(TradeAmountOrHandCount));
                }
            }
        }

        /// <summary>
        /// Used both to seed the update and view dialogs and to receive edits. Both dialogs read it
        /// without a null check, so it must be set before either is opened.
        /// </summary>
        private DSWTBasicViewModel _InputParam;

        public DSWTBasicViewModel InputParam
        {
            get
            {
                return _InputParam;
            }
            set
            {
                if (_InputParam != value)
                {
                    _InputParam = value;
                    OnPropertyChanged(nameof(InputParam));
                }
            }
        }
        private AlgoInstanceExtraViewModel instanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get
            {
                return instanceExtraViewModel;
            }
            set
            {
                if (instanceExtraViewModel != value)
                {
                    instanceExtraViewModel = value;
                    OnPropertyChanged(nameof(InstanceExtraViewModel));
                }
            }
        }

        /// <summary>
        /// Turning this on creates the statistics view model the first time only, using the
        /// SymbolFull and InstanceID current at that moment. Later InstanceID changes reach it
        /// through the constructor's handler. Turning it off keeps the existing object.
        /// </summary>
        private bool _IsShowingStat;
        public bool IsShowingStat
        {
            get
            {
                return _IsShowingStat;
            }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged(nameof(IsShowingStat));
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        // The output parameter is explicitly cleared on the new object.
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(SymbolFull, InstanceID, true, false, true) { AlgoOutputParam = null };
                    }
                }
            }
        }
        private Const.MessageLevel _MsgLevel;
        /// <summary>
        /// The setter is private. The only place that sets it is the Message handler in the
        /// constructor.
        /// </summary>
        public Const.MessageLevel MsgLevel
        {
            get
            {
                return _MsgLevel;
            }
            private set
            {
                if (_MsgLevel != value)
                {
                    _MsgLevel = value;
                    OnPropertyChanged(nameof(MsgLevel));
                }
            }
        }
        private string runStatus;
        public string RuStatus
        {
            get
            {
                return runStatus;
            }
            set
            {
                if (runStatus != value)
                {
                    runStatus = value;
                    OnPropertyChanged(nameof(RuStatus));
                    // Posted to the dispatcher so WPF re-queries CanExecute on bound commands.
                    // Checks such as CanUpdateInstance read RuStatus, so they would otherwise go
                    // stale.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }), null);
                }
            }
        }
        public ToTimeOrderInstanceViewModel() : base(WCATSWPF.ViewModel.StrategyType.ToTimeOrder)
        {
            // The handler reacts to this object's own property notifications. It does the work on
            // the UI thread through BeginInvoke, whatever thread raised the change.
            this.PropertyChanged += (sender, arg) =>
            {
                if(arg.PropertyName==nameof(InstanceID))
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {
                        // The null check runs when the posted action executes, so an InstanceID
                        // set before the statistics view model exists is only passed on when it is
                        // created later, through IsShowingStat.
                        if (InstanceExtraViewModel != null)
                        {
                            InstanceExtraViewModel.InstanceID = InstanceID;
                        }
                    }), null);
                }
                if(arg.PropertyName== nameof(Message))
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {
                        // A new converter is created for each Message change. Its result is cast
                        // directly to MessageLevel, so the converter must return that enum type.
                        var converter=new Common.Converter.StrategyMessageToIndicatorConverter();
                        MsgLevel=(Const.MessageLevel)converter.Convert(Message,null,null,null);
                    }), null);
                }
            };
        }

        private bool _IsPaused;

        /// <summary>
        /// PauseResumeCommand reads this flag to decide which way to toggle.
        /// </summary>
        public bool IsPaused
        {
            get { return _IsPaused; }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged(nameof(IsPaused));
                }
            }
        }

        private ICommand _pauseresumecommand;

        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand((param) => {
                        // Acts only while Running. A paused instance is resumed, and any other
                        // running instance is paused.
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
                    (param) => {
                        // Disabled while an operation is in progress (IsOperating) or when the
                        // instance is not Running.
                        return !IsOperating && CanPauseResume(param);
                    });
                }
                return _pauseresumecommand;
            }
        }

        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Running)
            {
                return true;
            }
            return false;
        }
        private void DoPause()
        {
            CATSToTimeOrderAdapter.PauseInstance(this);
        }
        private void DoResume()
        {
            CATSToTimeOrderAdapter.ResumeInstance(this);
        }

        /// <summary>
        /// This override passes null to the adapter rather than the given callback. DoStartEx is
        /// the variant that forwards the caller's callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSToTimeOrderAdapter.DoStart(this, null);
        }

        protected override void DoStop(Action<bool,string> callback)
        {
            CATSToTimeOrderAdapter.DoStop(this, callback);
        }
        /// <summary>
        /// Restart uses the same adapter start path as DoStart, again with no callback.
        /// </summary>
        protected override void DoRestart()
        {
            CATSToTimeOrderAdapter.DoStart(this, null);
        }

        public void DoStartEx(Action<bool, string> callback)
        {
            CATSToTimeOrderAdapter.DoStart(this, callback);
        }
        /// <summary>
        /// True only when RuStatus exactly matches the Res_Suspended text fetched with the
        /// LocalizationHelper.Chs argument. A null, empty or whitespace status gives false before
        /// the comparison is made.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return !string.IsNullOrWhiteSpace(RuStatus)&& RuStatus.Equals(System.ResourcesHelper.GetResource("Res_Suspended", System.LocalizationHelper.Chs));
        }
        protected override void DoUpdateInstance(object param)
        {
            AddDSWTViewModel vm = new AddDSWTViewModel();
            vm.IsForChangeParam = true;
            vm.IsJustViewing = false;
            // These three flags put the shared dialog into edit-an-existing-instance mode rather
            // than add or view-only.
            vm.IsAdd = false;

            vm.SetAccount(InputParam.Acct, InputParam.AcctType);
            vm.StartTime = InputParam.StartTime;
            vm.Symbol = InputParam.Symbol;
            vm.TotalAmount = InputParam.TotalOrderQty;
            vm.PerAmount = InputParam.SingleOrderQty;
            vm.Price = InputParam.OrderPrice;
            vm.TradeSide = InputParam.TradeSide;                              
            vm.HedgeFlag = InputParam.HedgeFlag;
            // Called after TradeSide is assigned, so the dialog's open/close choice is derived
            // from the side that was just loaded.
            vm.SetCheckOpenCloseByTradeSide(vm.TradeSide);

            DefaultWindow window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_Amend") + ResourcesHelper.GetResource(GetStrategyName(WCATSWPF.ViewModel.StrategyType.ToTimeOrder)) + ResourcesHelper.GetResource("Res_Parameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 420,
                Height =386,
                Content = vm
            };

            vm.RequestClose += (sender, e) =>
            {
                window.Close();
            };
            // The edits are copied into InputParam in place before the update is sent. The local
            // parameters therefore change even if the adapter later reports failure.
            vm.ChangeParamEvent += (sender, e) =>
            {
                InputParam.StartTime = vm.StartTime;
                InputParam.Symbol = vm.Symbol;
                InputParam.TotalOrderQty = vm.TotalAmount;
                InputParam.SingleOrderQty = vm.PerAmount;
                InputParam.OrderPrice = vm.Price;
                // For futures accounts, the trade side is rebuilt from the buy flag and the
                // checked open/close option. Other accounts keep the plain TradeSide.
                InputParam.TradeSide = vm.IsFutureAccountType ? vm.GetTradeSideWidthOpenClose(vm.IsBuy, vm.CheckedOpenCloseName) : vm.TradeSide;
                InputParam.HedgeFlag = vm.HedgeFlag;
                DoUpDateInstanceParam(InputParam);
            };
            window.ShowDialog();

        }
        /// <summary>
        /// Flattens the parameters into a string dictionary tagged with type "update" and sends it
        /// to the adapter. A null param sends nothing.
        /// </summary>
        private void DoUpDateInstanceParam(DSWTBasicViewModel param)
        {
            if (param == null)
                return;

            System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
            dict["type"] = "update";
            dict.Add("symbol", param.Symbol);
            dict.Add("tradeSide", param.TradeSide);
            dict.Add("singleOrderQty", param.SingleOrderQty.ToString());
            dict.Add("orderPrice", param.OrderPrice.ToString());
            dict.Add("startTime", param.StartTime);
            dict.Add("totalOrderQty", param.TotalOrderQty.ToString());
            dict.Add("hedgeFlag", param.HedgeFlag);
            // Invoke runs synchronously on the UI thread. A message box appears only on failure;
            // success is silent.
            CATSToTimeOrderAdapter.DoUpdate(this, dict, (bl, message) => { Application.Current.Dispatcher.Invoke(() => { if (!bl)MessageBoxUtils.WPFMessageBox.Show(message); }); });
        }
        /// <summary>
        /// The same dialog in view-only mode. No ChangeParamEvent handler is attached, so nothing
        /// is sent or written back.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            AddDSWTViewModel vm = new AddDSWTViewModel();
            vm.IsForChangeParam = false;
            vm.IsJustViewing = true;
            vm.SetAccount(InputParam.Acct, InputParam.AcctType);
            vm.StartTime = InputParam.StartTime;
            vm.Symbol = InputParam.Symbol;
            vm.TotalAmount = InputParam.TotalOrderQty;
            vm.PerAmount = InputParam.SingleOrderQty;
            vm.Price = InputParam.OrderPrice;
            vm.TradeSide = InputParam.TradeSide;
            vm.HedgeFlag = InputParam.HedgeFlag;
            vm.SetCheckOpenCloseByTradeSide(vm.TradeSide);

            DefaultWindow window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_Check") + ResourcesHelper.GetResource(GetStrategyName(WCATSWPF.ViewModel.StrategyType.ToTimeOrder)) + ResourcesHelper.GetResource("Res_Parameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 420,
                Height = 386,
                Content = vm
            };

            vm.RequestClose += (sender, e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }
        private ICommand _CancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new RelayCommand((p) =>
                    {
                        // The request carries only type "manualCancel", with no order fields. A
                        // failure message is shown on the UI thread just like an update failure.
                        System.Collections.Generic.Dictionary<string, string> dict = new System.Collections.Generic.Dictionary<string, string>();
                        dict["type"] = "manualCancel";
                        CATSToTimeOrderAdapter.DoUpdate(this, dict, (bl, message) =>
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (!bl) MessageBoxUtils.WPFMessageBox.Show(message);
                            });
                        });
                    });
                }
                return _CancelCommand;
            }
        }

    }
}
