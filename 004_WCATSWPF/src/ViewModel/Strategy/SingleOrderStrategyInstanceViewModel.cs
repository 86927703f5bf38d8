/*
 * Holds the state of one single-order strategy instance. That state is its target quantity, the
 * fill figures for the one-click linked parent/child order, and a
 * SingleOrderStrategyParamViewModel. Start and stop go to CATSSingleOrderStrategyAdapter, and
 * view/amend open modal dialogs built from this instance. When Stopped, the instance can still be
 * operated only if a child instance is running or IsMergeRemainTradeEnable is set. Restarting then
 * forwards to the child, or builds an instruction for the quantity still left. The detail panel's
 * AlgoInstanceExtraViewModel is created on first expansion and kept in step with InstanceID and
 * child changes on the UI dispatcher.
 */
using PaaSLib;
using System;
using System.Collections.Generic;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows;
using MessageBoxUtils;
using System.Windows.Controls.Primitives;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// 单笔挂单策略实例
    /// </summary>
    public class SingleOrderStrategyInstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra, IUniversalInstance
    {
        #region 策略参数 
        /// <summary>
        /// 目标数量
        /// </summary>
        private long mTargetQty;
        public long TargetQty
        {
            get { return mTargetQty; }
            set
            {
                // Unlike the other setters here, this one raises PropertyChanged even when the
                // value is unchanged.
                mTargetQty = value;
                OnPropertyChanged("TargetQty");
            }
        }

        private long _MergeFilledQty;
        /// <summary>
        /// 一键联动子母单已成交的单数
        /// </summary>
        public long MergeFilledQty
        {
            get { return _MergeFilledQty; }
            set
            {
                // Each setter in this class compares first, so bindings get a notification only on
                // a real change.
                if (_MergeFilledQty != value)
                {
                    _MergeFilledQty = value;
                    OnPropertyChanged("MergeFilledQty");
                    
                }
            }
        }
   

        private double _MergeFillAmount;
        /// <summary>
        /// 一键联动子母单已成交的金额
        /// </summary>
        public double MergeFillAmount
        {
            get => _MergeFillAmount;
            set
            {
                if (_MergeFillAmount != value)
                {
                    _MergeFillAmount = value;
                    OnPropertyChanged("MergeFillAmount");
                }
            }
        }

        UIPrice _MergeAvgFilledPrice;
        /// <summary>
        /// 一键联动子母单平均成交价的URP
        /// </summary>
        public WCATSWPF.Common.UIPrice MergeAvgFilledPrice
        {
            get { return _MergeAvgFilledPrice; }
            set
            {
                if (_MergeAvgFilledPrice != value)
                {
                    _MergeAvgFilledPrice = value;
                    OnPropertyChanged("MergeAvgFilledPrice");
                }
            }
        }
        /// <summary>
        /// Created once in the constructor; the private setter keeps callers from swapping the
        /// progress view model out.
        /// </summary>
        private ArcProgressViewModel _MergeArcProgressViewModel;
        /// <summary>
        /// 环状进度条ViewModel
        /// </summary>
        public ArcProgressViewModel MergeArcProgressViewModel
        {
            get => _MergeArcProgressViewModel;
            private set
            {
                if (_MergeArcProgressViewModel != value)
                {
                    _MergeArcProgressViewModel = value;
                    OnPropertyChanged("MergeArcProgressViewModel");
                }
            }
        }

        private string _MergeMessage = string.Empty;
        /// <summary>
        /// 一键联动子母单脚本消息
        /// </summary>
        public string MergeMessage
        {
            get => _MergeMessage;
            set
            {
                if (_MergeMessage != value)
                {
                    _MergeMessage = value;
                    OnPropertyChanged("MergeMessage");
                }
            }
        }
        /// <summary>
        /// 一键联动子母单撤单包装状态
        /// </summary>
        private int _MergeWrapStatus { set; get; }
        /// <summary>
        /// The backing store is a private auto-property rather than a field; the change check and
        /// notification work the same way.
        /// </summary>
        public int MergeWrapStatus
        {
            get => _MergeWrapStatus;
            set
            {
                if (_MergeWrapStatus != value)
                {
                    _MergeWrapStatus = value;
                    OnPropertyChanged("MergeWrapStatus");
                }
            }
        }


        private bool _IsMergeRemainTradeEnable = false;
        /// <summary>
        /// 是否可以继续交易，用于一键联动子母单
        /// </summary>
        public bool IsMergeRemainTradeEnable
        {
            get => _IsMergeRemainTradeEnable;
            set
            {
                if (_IsMergeRemainTradeEnable !=value)
                {
                    _IsMergeRemainTradeEnable = value;
                    OnPropertyChanged("IsMergeRemainTradeEnable");
                    // Forces WPF to re-query CanExecute, because CanOperation reads this flag
                    // while the instance is Stopped; without it a bound button could stay disabled
                    // or enabled until some other input event.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }


        private string _HedgeFlag = string.Empty;
        /// <summary>
        /// 期货投保标识
        /// </summary>
        public string HedgeFlag
        {
            get => _HedgeFlag;
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged("HedgeFlag");
                }
            }
        }
        private bool _ShowUseSpCash;
        /// <summary>
        /// 是否显示使用专项资金
        /// </summary>
        public bool ShowUseSpCash
        {
            get => _ShowUseSpCash;
            set
            {
                if (_ShowUseSpCash != value)
                {
                    _ShowUseSpCash = value;
                    OnPropertyChanged("ShowUseSpCash");
                }
            }
        }
        private bool _UseSpCash;
        /// <summary>
        /// 使用专项资金
        /// </summary>
        public bool UseSpCash
        {
            get => _UseSpCash;
            set
            {
                if (_UseSpCash != value)
                {
                    _UseSpCash = value;
                    OnPropertyChanged("UseSpCash");
                }
            }
        }

        private SingleOrderStrategyParamViewModel _Param;
        /// <summary>
        /// 策略参数
        /// </summary>
        public SingleOrderStrategyParamViewModel Param
        {
            get => _Param;
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged("Param");
                }
            }
        }
        #endregion

        #region 策略运行数据
        private bool _IsShowingStat = false;
        /// <summary>
        /// 策略实例详情是否已折叠
        /// </summary>
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged("IsShowingStat");

                    // The extra view model is built lazily on the first expansion and is never
                    // cleared here, so collapsing and re-expanding reuses the same object.
                    if (_IsShowingStat && InstanceExtraViewModel == null)
                    {
                        InstanceExtraViewModel = new AlgoInstanceExtraViewModel(this.SymbolFull, this.InstanceID, true, false, true);
                        InstanceExtraViewModel.AlgoOutputParam = null; // 单笔挂单策略的统计数据就是AlgoOrder的，不需要在下面区域显示（上面的统计区域）
                    }
                }
            }
        }

        private AlgoInstanceExtraViewModel _InstanceExtraViewModel = null;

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
        #endregion

        #region 普通算法的添加/修改订单，也叫母单改单（用于一键联动）
        /// <summary>
        /// 通用实例辅助类对象，可使用其AddViewTitle和AddCommand
        /// </summary>
        private UniversalInstanceHelper UniversalHelper { get; set; }
        #endregion
        #region 构造函数
        /// <summary>
        /// Param and the progress model are set before the PropertyChanged handler is attached, so
        /// their initial assignments do not reach that handler.
        /// </summary>
        public SingleOrderStrategyInstanceViewModel() : base(StrategyType.SingleOrder)
        {
            Param = new SingleOrderStrategyParamViewModel();
            MergeArcProgressViewModel = new ArcProgressViewModel(10,18);

            UniversalHelper = new UniversalInstanceHelper(this);
            // Only InstanceID changes are forwarded. The update is queued with BeginInvoke, so it
            // runs later on the UI thread and reads InstanceID as it is at that moment.
            this.PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == nameof(InstanceID))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (InstanceExtraViewModel != null)
                        {
                            InstanceExtraViewModel.InstanceID =  InstanceID;
                        }
                    });
                }
            };
            // The average fill price starts as NaN rather than 0 until statistics arrive.
            ExecStatisData = new StrategyExecStatisDataViewModel();
            ExecStatisData.AvgFilledPrice = new UIPrice(double.NaN);
        }

        /// <summary>
        /// Example: a Stopped instance with no running child and IsMergeRemainTradeEnable false
        /// returns false. Every other status defers to the base rule.
        /// </summary>
        protected override bool CanOperation(object param)
        {
            if (Status == StrategyStatus.Stopped)
            {
                return RunningChildInstance != null || IsMergeRemainTradeEnable;
            }
            else
                return base.CanOperation(param);
        }

        /// <summary>
        /// Builds a read-only add view model from a snapshot of this instance. If the factory
        /// returns some other type, the cast gives null and nothing is shown.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            // 汇总数据
            var vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromSingleOrderInstance(this)) as SingleOrderStrategyAddViewModel;
            if (vm == null)
                return;
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            // Modal and owned by the main window; ShowDialog blocks until RequestClose closes it.
            Window window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_ViewParameters"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 560,
                Height = 580,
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
            // Amending is offered only while Ready; in any other status the call does nothing.
            if (Status == StrategyStatus.Ready)
            {
                var vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromSingleOrderInstance(this)) as SingleOrderStrategyAddViewModel;
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                Window window = new DefaultWindow()
                {
                    Title = $"{ResourcesHelper.GetResource("Res_Amend")}{Common.Helpers.GetStrategyResource(StrategyType.SingleOrder)}{ResourcesHelper.GetResource("Res_Parameters")}",
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = System.Windows.Application.Current.MainWindow,
                    Width = 480,
                    Height = 580,
                    Content = vm
                };

                vm.RequestClose += (o, e) =>
                {
                    window.Close();
                };
                // Runs only when the dialog raises ChangeParamEvent, copying the edited values
                // back onto this instance.
                vm.ChangeParamEvent += (sender, e) =>
                {

                    this.Account = vm.Account;
                    this.AccountType = vm.AccountType;
                    this.SymbolFull = vm.SymbolFull;
                    this.TradeSide = vm.GetTradeSide();
                    // StockAcct is written only when the dialog supports stock accounts; otherwise
                    // the previous value stays.
                    if (vm.IsSupportStockAcct)
                    {
                        this.StockAcct = vm.StockAcct;
                    }
                    this.TargetQty = vm.TargetQty;
                    // HedgeFlag is taken only for futures symbols; for other types the old flag is
                    // kept.
                    if (vm.SymbolType == (int)SymbolTypeEnum.FutureType)
                    {
                        this.HedgeFlag = vm.CheckedHedgeFlag;
                    }
                    this.ShowUseSpCash = vm.ShowUseSpCash;
                    this.UseSpCash = vm.UseSpCash;
                    // Values are copied into the existing Param object instead of replacing it, so
                    // bindings that point at Param keep working.
                    vm.Param.CopyTo(this.Param);
                };

                window.ShowDialog();
            }
        }

        /// <summary>
        /// Queued on the UI dispatcher. It has no effect until the detail panel has been opened
        /// once and the extra view model exists.
        /// </summary>
        protected override void OnLatestInstanceChanged()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (InstanceExtraViewModel != null)
                {
                    InstanceExtraViewModel.OnUpdateChildIDs();
                }
            });
        }

        protected override void DoRestart()
        {
            // With no running child, a new order is needed for the remaining quantity. A null
            // instruction means nothing is left to trade, so the user is told and nothing opens.
            if (RunningChildInstance == null)
            {
                var ins = CreateTradeRemainInstruction();
                if (ins == null)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SubtractingTheVolumeOfTransactionsAndOrdersTheRemainingTarget"), ResourcesHelper.GetResource("Res_Remind"), true);
                    return;
                }
                // Opens the universal add window, prefilled from the latest instance and linked to
                // this InstanceID.
                UniversalAddViewModel.ShowUniversalAddWindow(ins, InstanceID);
            }
            else
            {
                // With a child running, the restart goes to that child's own operation command
                // instead.
                RunningChildInstance.OperationCommand.Execute(null);
            }
        }

        #endregion

        public override void DoStart(Action<bool, string> callback)

        {
            CATSSingleOrderStrategyAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSSingleOrderStrategyAdapter.DoStop(this, callback);
        }

        #region 原算法改单函数
        /// <summary>
        /// 根据自身状态，创建需要的算法交易指令
        /// </summary>
        /// <returns></returns>
        public UniversalInstruction CreateTradeRemainInstruction()
        {
            // Returns null unless the instance is Stopped with no running child, so callers cannot
            // build a second order while one is live.
            if (this.Status == StrategyStatus.Stopped && this.RunningChildInstance == null)
            {
                // 策略拷贝过来的剩余数量会减去子单未成交的数量，这种场景应该继续减去
                var pendingQty = MergeExecStatisData?.PendingQty ?? ExecStatisData?.PendingQty ?? 0;
                // Pending quantity prefers MergeExecStatisData, then ExecStatisData, then 0.
                // Example: TargetQty 1000, MergeFilledQty 300 and PendingQty 200 give newQty 500.
                int newQty = (int)(TargetQty - MergeFilledQty - pendingQty );
                // Zero or negative means the fills and open orders already cover the target.
                if (newQty <= 0)
                {
                    return null;
                }

                // Every field comes from LatestInstance; only TargetQty is replaced, as a string.
                var ins = UniversalUtils.FromInstance(this.LatestInstance);
                ins.TargetQty = newQty.ToString();
                return ins;
            }
            else
                return null;
        }
        #endregion

    }

}
