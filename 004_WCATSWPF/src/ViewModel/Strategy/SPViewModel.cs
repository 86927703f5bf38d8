/*
 * Backs one buy-or-sell strategy instance whose side is chosen from the StrategyType given to the
 * constructor. It keeps the target, fill, progress and cost figures, a second set of merged-order
 * figures, the pause state, and the order-book level picked by InputParam.SPPKValue. It listens to
 * its own PropertyChanged and to InputParam's, and queues follow-up work on the WPF dispatcher:
 * recomputing progress and cost price, reselecting the book item, or pushing values into the
 * lazily created InstanceExtraViewModel. Start, stop, pause and resume are handed to
 * CATSSPAdapter. Amend, view and change-parameter actions open modal dialogs, and restart either
 * forwards to a running child or builds a remaining-quantity instruction.
 */
using CefSharp;
using MessageBoxUtils;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Most public properties raise PropertyChanged only when the new value differs. Several of
    /// them (InstanceID, AlgoOutputParam, BidAsk, FilledQty, TargetQty) are also handled by
    /// SPViewModel_PropertyChanged below, so setting them has side effects beyond the UI binding.
    /// </summary>
    public class SPViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel, IStrategyInstanceWithExtra, IUniversalInstance, IStrategyInstanceMD
    {
        /// <summary>
        /// 在合成買或賣單指令中，該指令成交量
        /// </summary>
        private long _MergeFilledQty;

        /// <summary>
        /// 在合成買或賣單指令中，該指令成交金額
        /// </summary>
        private double _MergeFillAmount;

        /// <summary>
        /// 在合成買或賣單指令中，該指令成交均價
        /// </summary>
        private UIPrice _MergeAvgFilledPrice;

        /// <summary>
        /// 在合成買或賣單指令中，Arc 進度條的 ViewModel
        /// </summary>
        private ArcProgressViewModel _MergeArcProgressViewModel;

        /// <summary>
        /// 在合成買或賣單指令中，Arc 進度條的 ViewModel 的屬性
        /// </summary>
        public ArcProgressViewModel MergeArcProgressViewModel
        {
            get { return _MergeArcProgressViewModel; }
            private set
            {
                if (_MergeArcProgressViewModel != value)
                {
                    _MergeArcProgressViewModel = value;
                    OnPropertyChanged(nameof(MergeArcProgressViewModel));
                }
            }
        }

        /// <summary>
        /// 在合成買或賣單指令中，成交量屬性
        /// </summary>
        public long MergeFilledQty
        {
            get { return _MergeFilledQty; }
            set
            {
                if (_MergeFilledQty != value)
                {
                    _MergeFilledQty = value;
                    OnPropertyChanged(nameof(MergeFilledQty));
                }
            }
        }
        public double MergeFillAmount
        {
            get { return _MergeFillAmount; }
            set
            {
                if (_MergeFillAmount != value)
                {
                    _MergeFillAmount = value;
                    OnPropertyChanged(nameof(MergeFillAmount));
                }
            }
        }
        public UIPrice MergeAvgFilledPrice
        {
            get { return _MergeAvgFilledPrice; }
            set
            {
                if (_MergeAvgFilledPrice != value)
                {
                    _MergeAvgFilledPrice = value;
                    OnPropertyChanged(nameof(MergeAvgFilledPrice));
                }
            }
        }


        /// <summary>
        /// MergeMessage 用於存儲顯示在介面上的消息文字
        /// </summary>
        private string _MergeMessage = string.Empty;

        /// <summary>
        /// 設置和獲取 MergeMessage 的屬性，當值改變時觸發 PropertyChanged 事件
        /// </summary>
        public string MergeMessage
        {
            get { return _MergeMessage; }
            set
            {
                // 檢查新值和當前值是否不同
                if (_MergeMessage != value)
                {
                    _MergeMessage = value;
                    OnPropertyChanged(nameof(MergeMessage));
                }
            }
        }

        /// <summary>
        /// 負責追蹤和管理合成引擎的最新狀態 (從細引擎狀態映射而來)。
        /// </summary>
        private int _MergeWrapStatus { get; set; }

        /// <summary>
        /// 顯示合成狀態於 UI ，由 MergeWrapStatus 的 Setter 被更新。
        /// </summary>
        public int MergeWrapStatus
        {
            get { return _MergeWrapStatus; }
            set
            {
                // 檢查新值和當前值是否不同
                if (_MergeWrapStatus != value)
                {
                    _MergeWrapStatus = value;
                    OnPropertyChanged(nameof(MergeWrapStatus));
                }
            }
        }

        /// <summary>
        /// IsMergeRemainTradeEnable 用於追蹤是否允許顯示並執行合成下單功能
        /// 這將決定操作按鈕的啟用狀態
        /// </summary>
        private bool _IsMergeRemainTradeEnable;

        /// <summary>
        /// IsMergeRemainTradeEnable 的公開屬性，設置時觸發 UI 更新
        /// </summary>
        public bool IsMergeRemainTradeEnable
        {
            get { return _IsMergeRemainTradeEnable; }
            set
            {
                // 檢查新值和當前值是否不同
                if (_IsMergeRemainTradeEnable != value)
                {
                    _IsMergeRemainTradeEnable = value;
                    OnPropertyChanged(nameof(IsMergeRemainTradeEnable));
                    // CanOperation reads this flag while the strategy is Stopped, so WPF is asked
                    // to re-evaluate command CanExecute states at once instead of waiting for its
                    // next input-driven requery.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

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
                    OnPropertyChanged(nameof(IsPaused));
                    // IsPaused feeds CanUpdateInstance and the pause/resume toggle, so commands
                    // bound to them are requeried as soon as it flips.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private ObservableCollection<BaseAlgoParam> _AlgoOutputParam;

        public ObservableCollection<BaseAlgoParam> AlgoOutputParam
        {
            get
            {
                return _AlgoOutputParam;
            }
            set
            {
                // Unlike the other setters, this one does not compare values, so assigning the
                // same collection again still raises the event and re-pushes it into
                // InstanceExtraViewModel through SPViewModel_PropertyChanged.
                _AlgoOutputParam = value;
                OnPropertyChanged(nameof(AlgoOutputParam));
            }
        }

        private long _TargetQty = 0;

        public long TargetQty
        {
            get
            {
                return _TargetQty;
            }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged(nameof(TargetQty));
                }
            }
        }

        private int _filledqty = 0;
        public int FilledQty
        {
            get
            {
                return _filledqty;
            }
            set
            {
                if (_filledqty != value)
                {
                    _filledqty = value;
                    OnPropertyChanged(nameof(FilledQty));
                }
            }
        }

        /// <summary>
        /// Starts as NaN and is only replaced by the FilledQty branch of
        /// SPViewModel_PropertyChanged once WHelper.CalculateCostPrice returns a non-empty string.
        /// </summary>
        private UIPrice _CostPrice = new UIPrice(double.NaN);
        public UIPrice CostPrice
        {
            get
            {
                return _CostPrice;
            }
            set
            {
                if (_CostPrice != value)
                {
                    _CostPrice = value;
                    OnPropertyChanged(nameof(CostPrice));
                }
            }
        }

        private CommonMDViewModel _CommonMD;

        /// <summary>
        /// 商品基本資訊 html 頁面
        /// </summary>
        public CommonMDViewModel CommonMD
        {
            get { return _CommonMD; }
            set
            {
                if (_CommonMD != value)
                {
                    _CommonMD = value;
                    OnPropertyChanged(nameof(CommonMD));
                }
            }
        }

        private BidAskBookViewModel _BidAsk;

        /// <summary>
        /// 委託簿 html 頁面
        /// </summary>
        public BidAskBookViewModel BidAsk
        {
            get { return _BidAsk; }
            set
            {
                if (_BidAsk != value)
                {
                    _BidAsk = value;
                    OnPropertyChanged(nameof(BidAsk));
                }
            }
        }

        private BidAskBookItem _pkbookitem;

        public BidAskBookItem SPPKBookItem
        {
            get { return _pkbookitem; }
            private set
            {
                if (_pkbookitem != value)
                {
                    _pkbookitem = value;
                    OnPropertyChanged(nameof(SPPKBookItem));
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
                    // The execute body checks Status again, so an Execute call made without going
                    // through CanExecute does nothing unless the strategy is Running or Trading.
                    // Inside that check it toggles: a paused instance is resumed, and any other is
                    // paused.
                    _pauseresumecommand = new RelayCommand(param =>
                    {
                        if (Status == StrategyStatus.Running ||
                                                    Status == StrategyStatus.Trading)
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
                    }, (param) => !IsOperating && CanPauseResume(param));
                }
                return _pauseresumecommand;
            }
        }

        protected override void OnExecStatisDataPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a FilledQty change on ExecStatisData moves the main arc. The work is queued on
            // the UI dispatcher because ArcProgressViewModel is bound to the UI.
            if (e.PropertyName == nameof(StrategyExecStatisDataViewModel.FilledQty))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    double percent = 0;
                    // A zero target, or missing statistics, leaves the percent at 0 instead of
                    // dividing by zero. For example, 300 filled of a 1000 target gives 0.3.
                    if (TargetQty != 0 && ExecStatisData != null)
                    {
                        percent = ExecStatisData.FilledQty / (double)TargetQty;
                    }
                    // SPViewModel_PropertyChanged also writes this Percent from the instance's own
                    // FilledQty, so whichever queued callback runs last sets the shown value.
                    ArcProgressViewModel.Percent = percent;
                });
               
            }
        }

        private ArcProgressViewModel _ArcProgressViewModel;

        public ArcProgressViewModel ArcProgressViewModel
        {
            get { return _ArcProgressViewModel; }
            private set
            {
                if (_ArcProgressViewModel != value)
                {
                    _ArcProgressViewModel = value;
                    OnPropertyChanged(nameof(ArcProgressViewModel));
                }
            }
        }

        private bool _IsShowingStat = false;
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

                    // The extra view model is created on the first switch to showing and is kept
                    // afterwards, including when IsShowingStat goes back to false. It receives the
                    // same AlgoOutputParam collection reference, and later replacements reach it
                    // through SPViewModel_PropertyChanged.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(this.SymbolFull, this.InstanceID, true, true, true);
                        InstanceExtraViewModel.AlgoOutputParam = this.AlgoOutputParam;
                    }
                }
            }
        }

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;

        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get
            {
                return _InstanceExtraViewModel;
            }
            private set
            {
                if (_InstanceExtraViewModel != value)
                {
                    _InstanceExtraViewModel = value;
                    OnPropertyChanged(nameof(InstanceExtraViewModel));
                }
            }
        }

        /// <summary>
        /// 買或賣單策略的輸入參數
        /// </summary>
        private SPParam _InputParam;

        public SPParam InputParam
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

        protected SPViewModel(StrategyType type) : base(type)
        {
            // The merged-order arc and the main arc are built with the same two arguments, so they
            // render alike.
            this.MergeArcProgressViewModel = new ArcProgressViewModel(10, 18);
            this.UniversalHelper = new UniversalInstanceHelper(this);

            ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            // Buy_ScanOrder gives TradeSide "1" and the SPMR parameter type. Every other
            // StrategyType passed here gives "2" and SPMC.
            TradeSide = type == StrategyType.Buy_ScanOrder ? "1" : "2";
            InputParam = new SPParam(type == StrategyType.Buy_ScanOrder ? SPParamType.SPMR : SPParamType.SPMC);

            // Both handlers are attached after InputParam has been assigned, so the handler below
            // is bound to this initial SPParam object.
            this.PropertyChanged += SPViewModel_PropertyChanged;
            this.InputParam.PropertyChanged += InputParam_PropertyChanged;

            // AvgFilledPrice starts as NaN until fills arrive.
            ExecStatisData = new StrategyExecStatisDataViewModel();
            ExecStatisData.AvgFilledPrice = new UIPrice(double.NaN);
        }

        private UniversalInstanceHelper UniversalHelper { get; set; }

        #region 暫停與恢復

        /// <summary>
        /// Also used as the CanExecute of PauseResumeCommand, combined there with !IsOperating.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            return Status == StrategyStatus.Running || Status == StrategyStatus.Trading;
        }

        /// <summary>
        /// Pause and resume both call the SPMR adapter methods whatever the StrategyType. DoPause
        /// is virtual so a subclass can replace it.
        /// </summary>
        protected virtual void DoPause()
        {
            CATSSPAdapter.DoPauseSPMR(this);
        }
        protected void DoResume()
        {
            CATSSPAdapter.DoResumeSPMR(this);
        }

        #endregion

        private void InputParam_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the book level needs the selected book item refreshed. Other
            // parameter changes are ignored here.
            if (e.PropertyName == nameof(SPParam.SPPKValue))
            {
                SelectCurrentSPPKBootItem();
            }
        }

        /// <summary>
        /// SPPKValue is treated as a 1-based level index into the ask side for Buy_ScanOrder and
        /// the bid side otherwise. For example, SPPKValue 3 with five ask levels selects
        /// AskBookItems[2]. A value of 0 or less, a value above the level count, a null list, or no
        /// BidAsk all fall through and clear SPPKBookItem to null.
        /// </summary>
        private void SelectCurrentSPPKBootItem()
        {
            if (BidAsk != null)
            {
                if (this.StrategyType == StrategyType.Buy_ScanOrder)
                {
                    if (BidAsk.AskBookItems != null && BidAsk.AskBookItems.Count >= InputParam.SPPKValue && InputParam.SPPKValue > 0)
                    {
                        SPPKBookItem = BidAsk.AskBookItems[InputParam.SPPKValue - 1];
                        return;
                    }
                }
                else
                {
                    if (BidAsk.BidBookItems != null && BidAsk.BidBookItems.Count >= InputParam.SPPKValue && InputParam.SPPKValue > 0)
                    {
                        SPPKBookItem = BidAsk.BidBookItems[InputParam.SPPKValue - 1];
                        return;
                    }
                }
            }
            SPPKBookItem = null;
        }

        protected override void OnLatestInstanceChanged()
        {
            // Queued on the UI thread because InstanceExtraViewModel is a bound view model.
            // Nothing happens if the stats view has never been opened.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (InstanceExtraViewModel != null)
                {
                    InstanceExtraViewModel.OnUpdateChildIDs();
                }
            });
        }

        public override void DoStart(Action<bool, string> callback)
        {
            CATSSPAdapter.DoStartSPMR(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSSPAdapter.DoStopSPMR(this, callback);
        }

        /// <summary>
        /// Routes changes of this instance's own properties. Every branch queues its work on
        /// Application.Current.Dispatcher, so the work runs on the UI thread whichever thread
        /// raised the change.
        /// </summary>
        private void SPViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(InstanceID))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (InstanceExtraViewModel != null)
                    {
                        InstanceExtraViewModel.InstanceID = InstanceID;
                    }
                });
            }
            else if (e.PropertyName == nameof(AlgoOutputParam))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    if (InstanceExtraViewModel != null)
                    {
                        InstanceExtraViewModel.AlgoOutputParam = this.AlgoOutputParam; 
                    }
                });
            }
            else if (e.PropertyName == nameof(BidAsk))
            {
                // A new BidAsk book means the previously selected level item belongs to the old
                // book, so it is looked up again.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    SelectCurrentSPPKBootItem();
                });
            }
            else if (e.PropertyName == nameof(FilledQty))
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // Commands are requeried after each fill change so that their enabled states
                    // follow the new fill.
                    CommandManager.InvalidateRequerySuggested();
                    // An empty or null result leaves CostPrice unchanged. When CommonMD.Zrsp is
                    // available, its value is passed as the second UIPrice argument.
                    string cp = WHelper.CalculateCostPrice(Account, AccountType, SymbolFull);
                    if (!string.IsNullOrEmpty(cp))
                    {
                        if (CommonMD != null && CommonMD.Zrsp != null)
                        {
                            CostPrice = new UIPrice(double.Parse(cp), CommonMD.Zrsp.Value);
                        }
                        else
                        {
                            CostPrice = new UIPrice(double.Parse(cp));
                        }
                    }

                    // This percent uses the instance's own FilledQty. For example, 250 of 1000
                    // gives 0.25, and a zero target leaves it at 0.
                    double percent = 0;
                    if (TargetQty != 0)
                    {
                        percent = FilledQty / (double)TargetQty;
                    }
                    ArcProgressViewModel.Percent = percent;
                });
            }
            else if (e.PropertyName == nameof(TargetQty))
            {
                // The same percent is recomputed when the target changes. For example, 250 filled
                // with a new target of 500 moves the arc from 0.25 to 0.5.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    double percent = 0;
                    if (TargetQty != 0)
                    {
                        percent = FilledQty / (double)TargetQty;
                    }
                    ArcProgressViewModel.Percent = percent;
                });
            }
        }

        #region 更改價格

        protected override bool CanUpdateInstance(object param)
        {
            // Amending is allowed only while the strategy is active and not paused. This matches
            // the guard inside DoUpdateInstance.
            return (Status == StrategyStatus.Running || Status == StrategyStatus.Trading) && !IsPaused;
        }
        protected override void DoUpdateInstance(object param)
        {
            // The check is repeated here because the method may be reached without
            // CanUpdateInstance. The dialog title joins the amend verb with the highest-price or
            // lowest-price resource depending on whether TradeSide is a buy side.
            if ((Status == StrategyStatus.Running || Status == StrategyStatus.Trading) && !IsPaused)
            {
                SPLimitPriceUpdateViewModel vm = new SPLimitPriceUpdateViewModel(this);
                DefaultWindow _progresswindow = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_Amend", WordsType.Verb, null) + (WHelper.IsBuyTradeSide(TradeSide) ? ResourcesHelper.GetResource("Res_HighestPrice") : ResourcesHelper.GetResource("Res_LowestPrice")),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 240,
                    Height = 160,
                    Content = vm
                };

                // The dialog has no close logic of its own; the view model's RequestClose closes
                // it. ShowDialog blocks until then.
                vm.RequestClose += (a, b) =>
                {
                    _progresswindow.Close();
                };

                _progresswindow.ShowDialog();
            }
        }

        #endregion

        #region 操作

        protected override bool CanOperation(object param)
        {
            // Once stopped, the operation stays available if a child instance is still running or
            // if merged remaining-quantity trading is enabled. Every other status uses the base
            // rule.
            if (Status == StrategyStatus.Stopped)
            {
                return RunningChildInstance != null || IsMergeRemainTradeEnable;
            }
            return base.CanOperation(param);
        }

        protected override void DoRestart()
        {
            // With no running child, a remaining-quantity instruction is built. A null result
            // (nothing left, or not Stopped) shows a reminder instead of opening the add window.
            // The add window receives this InstanceID as the parent.
            if (RunningChildInstance == null)
            {
                UniversalInstruction child = CreateTradeRemainInstruction();
                if (child == null)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SubtractingTheVolumeOfTransactionsAndOrdersTheRemainingTarget"), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                else
                {
                    UniversalAddViewModel.ShowUniversalAddWindow(child, this.InstanceID);
                }
            }
            else
            {
                // With a running child, the operation is forwarded to that child's own command.
                RunningChildInstance.OperationCommand.Execute(null);
            }
        }

        #endregion

        #region 檢視策略下單參數

        protected override void DoViewInstanceParam(object param)
        {
            // The add view model is rebuilt from this instance's parameters and used read-only.
            // The `as` cast yields null if the factory returns a different view model type.
            SPAddViewModel vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromSPInstance(this)) as SPAddViewModel;
            vm.IsJustViewing = true;
            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 490,
                Height = 488,
                Content = vm
            };

            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Parameters can only be changed while the strategy is Ready. In any other status,
            // nothing is shown.
            if (Status == StrategyStatus.Ready)
            {
                SPAddViewModel vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromSPInstance(this)) as SPAddViewModel;
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;

                var window = new DefaultWindow
                {
                    Title = ResourcesHelper.GetResource("Res_ModifyParameters"),
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 360,
                    Height = 420,
                    Content = vm
                };

                vm.RequestClose += (sender, e) =>
                {
                    window.Close();
                };

                // On confirmation, account, symbol, target and every SP parameter are copied back
                // from the dialog into this instance.
                vm.ChangeParamEvent += (sender, e) =>
                {
                    Account = vm.SelectedAccount.Account;
                    AccountType = vm.SelectedAccount.AcctType;
                    // Only a real symbol change re-subscribes the book. The old BidAsk is
                    // unsubscribed before the new one is assigned, and that assignment triggers
                    // the BidAsk branch of SPViewModel_PropertyChanged to reselect the level item.
                    if (SymbolFull != vm.SymbolFull)
                    {
                        SymbolFull = vm.SymbolFull;
                        if (BidAsk != null)
                        {
                            CATSCommonMDAdapter.UnSubBidAsk(BidAsk);
                        }
                        BidAsk = CATSCommonMDAdapter.SubBidAsk(SymbolFull);
                    }
                    TargetQty = vm.TargetQty;
                    InputParam.SPLimitPrice = vm.ParamViewModel.SPLimitPrice;
                    // Setting SPPKValue fires InputParam_PropertyChanged, which reselects
                    // SPPKBookItem immediately.
                    InputParam.SPPKValue = vm.ParamViewModel.SPPKValue;
                    InputParam.SPBL = vm.ParamViewModel.SPBL;
                    InputParam.SPPL = vm.ParamViewModel.SPPL;
                    InputParam.AutoCancelSec = vm.ParamViewModel.AutoCancelSec;
                };

                window.ShowDialog();
            }
        }

        #endregion

        /// <summary>
        /// 建立子指令，用於讓使用者進行合成下單（剩餘量）
        /// </summary>
        /// <returns>合成下單的指令</returns>
        public UniversalInstruction CreateTradeRemainInstruction()
        {
            // 只有在主指令完全停止，且沒有子指令在執行時，才允許執行合成下單
            if (Status == StrategyStatus.Stopped && RunningChildInstance == null)
            {
                // 計算預掛中的量 (Pending Qty)
                int PendQty = this.MergeExecStatisData != null ?
                    this.MergeExecStatisData.PendingQty
                    : (this.ExecStatisData != null ? this.ExecStatisData.PendingQty : 0);

                // 計算剩餘量 (Target - Merged Filled - Pending)
                int RemainQty = (int)(this.TargetQty - this.MergeFilledQty - PendQty);

                // Pending quantity comes from MergeExecStatisData when present, otherwise from
                // ExecStatisData, otherwise 0. For example, target 1000, merged filled 600 and
                // pending 100 leave 300. A fully filled or over-committed target gives 0 or less,
                // and no instruction is made.
                if (RemainQty <= 0)
                {
                    return null;
                }

                // The instruction copies LatestInstance, and only its TargetQty, held as a string,
                // is replaced with the remaining quantity.
                UniversalInstruction uni = UniversalUtils.FromInstance(LatestInstance);

                uni.TargetQty = RemainQty.ToString();

                return uni;
            }
            // Also reached while a child is running or the status is not Stopped. DoRestart treats
            // this null the same as "nothing remains".
            return null;
        }
    }
}
