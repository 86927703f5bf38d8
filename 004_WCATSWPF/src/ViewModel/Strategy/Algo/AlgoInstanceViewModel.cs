/*
 * Holds the view state for one algorithmic trading instance in the strategy list. It carries
 * bindable account, target, progress and status fields and turns execution statistics into
 * progress arcs, status lights and remain tooltips. It also opens dialogs to view, change, amend
 * or continue the instance. Changes reach it through PropertyChanged and
 * ExecStatisDataUpdateEvent, and the constructor's handler queues the follow-up work on the UI
 * dispatcher, where OnUpdateQtys, CheckTradeRemainEnable and CheckWrapStatus recompute the derived
 * state. The remaining target is worked out twice: in TradeRemainQtyCommand for a prefilled order
 * dialog and in CreateTradeRemainInstruction for restarts, both from the output values kept in
 * CalRemainQtyParamDic. Start, stop, pause, resume and parameter updates go through
 * CATSAlgoAdapterEx, and its callbacks surface failures in message boxes.
 */
using PaaSLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    public class AlgoInstanceViewModel : StrategyInstanceViewModel, IStrategyInstanceWithExtra, IUniversalInstanceEx, IUniversalInstance, IPausableStrategyViewModel
    {
        /// <summary>
        /// The first four keys are the ones InitCalRemainQtyParamDic seeds into
        /// CalRemainQtyParamDic. Both remain calculations read them back as executed, pending and
        /// ordered quantity and algo VWAP.
        /// </summary>
        public static readonly string _QtyExecutedParamKey = "qtyExecuted";
        public static readonly string _QtyPendingParamKey = "qtyPending";
        public static readonly string _QtyOrderParamKey = "qtyOrder";
        public static readonly string _AlgoVWAPParamKey = "algoVWAP";
        public static readonly string _MarketVWAPParamKey = "marketVWAP";
        /// <summary>
        /// Name of the input parameter whose float format and step UpdateLimitPriceTickSize adapts
        /// to the commodity's tick size.
        /// </summary>
        private static readonly string LimitPrice_ParamKey = "limitPrice";

        public static readonly string _SourceFileNameParamKey = "file_name_group";
        #region binding
        /// <summary>
        /// Filled on the UI dispatcher by the constructor's PropertyChanged handler whenever
        /// Account or AccountType changes. It reads as account, bracketed type and the account
        /// model's remark, and the remark is left empty when no model is found.
        /// </summary>
        private string _AcctDesc = string.Empty;
        /// <summary>
        /// Account + AccountType + AccountName 账户描述
        /// </summary>
        public string AcctDesc
        {
            get { return _AcctDesc; }
            set
            {
                if( _AcctDesc != value)
                {
                    _AcctDesc = value;
                    OnPropertyChanged(nameof(AcctDesc));
                }
            }
        }

        /// <summary>
        /// Set alongside AcctDesc by the same handler, with SourceID in place of the remark.
        /// </summary>
        private string _AcctDescEx = string.Empty;
        /// <summary>
        /// Account + AccountType + SourceID 账户简易描述
        /// </summary>
        public string AcctDescEx
        {
            get { return _AcctDescEx; }
            set
            {
                if (_AcctDescEx != value)
                {
                    _AcctDescEx = value;
                    OnPropertyChanged(nameof(AcctDescEx));
                }
            }
        }

        /// <summary>
        /// 目标金额
        /// </summary>
        public override double TargetAmt
        {
            // Only passes through to the base. The constructor's handler still reacts to a
            // TargetAmt notification by queuing OnUpdateQtys.
            get => base.TargetAmt;
            set => base.TargetAmt = value;
        }

        private long mTargetQty = 0;
        /// <summary>
        /// 目标数量
        /// </summary>
        public long TargetQty 
        {
            get => mTargetQty;
            set
            {
                // Unlike most setters here, this one notifies even when the value is unchanged, so
                // assigning the same quantity still queues OnUpdateQtys through the constructor's
                // handler.
                mTargetQty = value;
                OnPropertyChanged(nameof(TargetQty));
            }
        }

        /// <summary>
        /// Filled quantity from the merged table. Both remain calculations take it as a lower bound
        /// for the filled total read from output values, and the fallback path of
        /// CreateTradeRemainInstruction uses it directly.
        /// </summary>
        private long _MergeFilledQty = 0;
        /// <summary>
        /// 合并表成交数量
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

        /// <summary>
        /// CreateTradeRemainInstruction subtracts this from TargetAmt when the output values in
        /// CalRemainQtyParamDic are incomplete.
        /// </summary>
        private double _MergeFillAmount = 0;
        /// <summary>
        /// 合并表成交金额(tql 计算)
        /// </summary>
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

        private UIPrice _MergeAvgFilledPrice;
        /// <summary>
        /// 合并表成交价,成交均价
        /// </summary>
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
        /// Arc for the merged table, created once in the constructor with the same arguments as the
        /// instance arc. Its setter is private.
        /// </summary>
        private ArcProgressViewModel _MergeArcProgressViewModel;
        /// <summary>
        /// 合并表弧形进度UI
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

        private string _MergeMessage = string.Empty;
        /// <summary>
        /// 合并表备注
        /// </summary>
        public string MergeMessage
        {
            get { return _MergeMessage; }
            set
            {
                if (_MergeMessage != value)
                {
                    _MergeMessage = value;
                    OnPropertyChanged(nameof(MergeMessage));
                }
            }
        }

        private string _LimitPrice = string.Empty;
        /// <summary>
        /// 限价
        /// </summary>
        public string LimitPrice
        {
            get { return _LimitPrice; }
            set
            {
                if (_LimitPrice != value)
                {
                    _LimitPrice = value;
                    OnPropertyChanged(nameof(LimitPrice));
                }
            }
        }

        /// <summary>
        /// 交易所 委托列表用
        /// </summary>
        public string Exchange
        {
            get
            {
                // Returns null, not an empty string, when SymbolFull is blank or the market-data
                // manager has no commodity for it.
                Commodity commodity = (!SymbolFull.IsNullOrEmptyOrWhiteSpace()) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) : null;
                if (commodity == null)
                {
                    return null;
                }
                return commodity.m_strExchange;
            }
        }

        /// <summary>
        /// 合并表订单状态指示灯样式
        /// 0 Ready
        /// 1 Pending 
        /// 2 Finished
        /// 3 Stopped
        /// </summary>
        private int _MergeWrapStatus { get; set; }
        /// <summary>
        /// Same 0 to 3 light codes as WrapStatus, but CheckWrapStatus never assigns this value and
        /// nothing in this class recomputes it.
        /// </summary>
        public int MergeWrapStatus
        {
            get { return _MergeWrapStatus; }
            set
            {
                if (_MergeWrapStatus != value)
                {
                    _MergeWrapStatus = value;
                    OnPropertyChanged(nameof(MergeWrapStatus));
                }
            }
        }

        private string _CfwEsopId = string.Empty;
        /// <summary>
        /// 保留HTTP下的esop唯一标识，button-一级菜单id
        /// </summary>
        public string CfwEsopId
        {
            get { return _CfwEsopId; }
            set
            {
                if (_CfwEsopId != value)
                {
                    _CfwEsopId = value;
                    OnPropertyChanged(nameof(CfwEsopId));
                }
            }
        }

        private bool _IsMergeRemainTradeEnable = false;
        /// <summary>
        /// 合并表 剩余未成交部分或被撤单部分 余单开启
        /// </summary>
        public bool IsMergeRemainTradeEnable
        {
            get { return _IsMergeRemainTradeEnable; }
            set
            {
                if (_IsMergeRemainTradeEnable != value)
                {
                    _IsMergeRemainTradeEnable = value;
                    OnPropertyChanged(nameof(IsMergeRemainTradeEnable));
                    // Makes WPF re-run CanExecute on bound commands, so buttons that depend on
                    // CanOperation, which reads this flag for stopped instances, update at once.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Arc whose Percent OnUpdateQtys sets and CheckTradeRemainEnable and the abnormal-stop
        /// alert read.
        /// </summary>
        private ArcProgressViewModel _ArcProgressViewModel;
        /// <summary>
        /// 弧形进度UI
        /// </summary>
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

        private AlgoParamViewModel _AlgoParam;
        /// <summary>
        /// 算法参数
        /// </summary>
        public AlgoParamViewModel AlgoParam
        {
            get { return _AlgoParam; }
            set
            {
                if (_AlgoParam != value)
                {
                    // Detaches from the outgoing parameter object first, so that object's later
                    // selection changes no longer rewrite this instance's StrategyLongName.
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.SelectionChanged -= _AlgoParam_SelectionChanged;
                    }
                    _AlgoParam = value;
                    OnPropertyChanged(nameof(AlgoParam));
                    if (_AlgoParam != null)
                    {
                        _AlgoParam.SelectionChanged += _AlgoParam_SelectionChanged;
                    }

                    // Runs even when the new value is null; UpdateLongName then falls back to the
                    // strategy name alone.
                    UpdateLongName();
                }
            }
        }

        /// <summary>
        /// Fires when the parameter object reports a new algo selection and keeps StrategyLongName
        /// in step with it.
        /// </summary>
        private void _AlgoParam_SelectionChanged(object sender, EventArgs e)
        {
            UpdateLongName();
        }

        /// <summary>
        /// Builds StrategyLongName from the localized strategy name and, when an algo is selected,
        /// its English name joined by a double dash, giving "&lt;strategy
        /// name&gt;--&lt;NameEn&gt;". With no parameter object or no selection, only the localized
        /// name remains.
        /// </summary>
        private void UpdateLongName()
        {
            if (AlgoParam != null && AlgoParam.SelectedAlgoItem != null)
            {
                StrategyLongName = $"{ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName(StrategyType))}--{AlgoParam.SelectedAlgoItem.NameEn}";
            }
            else
            {
                StrategyLongName = $"{ResourcesHelper.GetResource(StrategyInstanceViewModel.GetStrategyName(StrategyType))}";
            }
        }

        /// <summary>
        /// 算法输出参数
        /// </summary>
        private ObservableCollection<BaseAlgoParam> _AlgoOutputParam;
        /// <summary>
        /// Replacing the collection notifies bindings. If the extra view model exists, the
        /// constructor's handler then passes the new reference to it, so the statistics window
        /// shows the same collection.
        /// </summary>
        public ObservableCollection<BaseAlgoParam> AlgoOutputParam
        {
            get { return _AlgoOutputParam; }
            set { _AlgoOutputParam = value;  OnPropertyChanged(nameof(AlgoOutputParam)); }
        }

        private string _HedgeFlag = string.Empty;
        /// <summary>
        /// 套保标志
        /// </summary>
        public string HedgeFlag
        {
            get { return _HedgeFlag; }
            set
            {
                if (_HedgeFlag != value)
                {
                    _HedgeFlag = value;
                    OnPropertyChanged(nameof(HedgeFlag));
                }
            }
        }

        private string _ExtOrderParam = string.Empty;
        /// <summary>
        /// 交易託管参数
        /// </summary>
        public string ExtOrderParam
        {
            get { return _ExtOrderParam; }
            set
            {
                if (_ExtOrderParam != value)
                {
                    _ExtOrderParam = value;
                    OnPropertyChanged(nameof(ExtOrderParam));
                }
            }
        }

        private bool _IsShowingStat = false;
        /// <summary>
        /// 扩展信息显示开关
        /// </summary>
        public bool IsShowingStat
        {
            get { return _IsShowingStat; }
            set
            {
                if (_IsShowingStat != value)
                {
                    _IsShowingStat = value;
                    OnPropertyChanged(nameof(IsShowingStat));
                    if (_IsShowingStat)
                    {
                        // The extra view model is created lazily on the first switch to true and
                        // kept afterwards. Switching back to false leaves it in place.
                        if (InstanceExtraViewModel == null)
                        {
                            InstanceExtraViewModel = new AlgoInstanceExtraViewModel(SymbolFull, InstanceID, true, true, true);
                            // Hands over the current collection reference at creation; later
                            // replacements are pushed by the constructor's AlgoOutputParam
                            // handler.
                            InstanceExtraViewModel.AlgoOutputParam = AlgoOutputParam;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 算法是否支持更改
        /// </summary>
        public bool IsSupportModify
        {
            get
            {
                // Modifiability depends only on the selected algo id, looked up through
                // AlgoHelper. Without a parameter object the answer is false.
                return AlgoParam != null && AlgoHelper.GetInstance().IsSupportModify(AlgoParam.AlgoId);
            }
        }

        /// <summary>
        /// 是否支持暂停
        /// </summary>
        public bool IsSupportPause
        {
            get {
                return AlgoParam != null && AlgoHelper.GetInstance().IsSupportPause(AlgoParam.AlgoId);
            }
        }

        private ICommand _ShowExtraViewDialogCommand = null;
        public ICommand ShowExtraViewDialogCommand
        {
            get
            {
                if (_ShowExtraViewDialogCommand == null)
                {
                    _ShowExtraViewDialogCommand = new RelayCommand((param) =>
                    {
                        // Setting the flag creates InstanceExtraViewModel on first use, which the
                        // null check right after relies on.
                        IsShowingStat = true;
                        if (InstanceExtraViewModel != null)
                        {
                            DefaultWindow win = new DefaultWindow();
                            win.Title = ResourcesHelper.GetResource("Res_ViewAlgorithmPerformanceAndOrders");
                            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            win.ShowInTaskbar = false;
                            win.Owner = Application.Current.MainWindow;
                            win.Width = 800;
                            win.Height = 420;
                            win.Content = InstanceExtraViewModel;
                            win.ResizeMode = ResizeMode.NoResize;

                            // RequestClose from the content closes the window, and closing in turn
                            // clears IsShowingStat. The extra view model itself stays for the next
                            // opening.
                            InstanceExtraViewModel.RequestClose += (o, e) =>
                            {
                                win.Close();
                            };
                            win.Closed += (o, e) =>
                            {
                                IsShowingStat = false;
                            };
                            // ShowDialog blocks until the window closes, so the command returns
                            // only after IsShowingStat has been reset by the Closed handler.
                            win.ShowDialog();
                        }
                    });
                }
                return _ShowExtraViewDialogCommand;
            }
        }

        private ICommand _ViewCreditAlgoCloseInstanceParamsCommand = null;
        /// <summary>
        /// 查看信用算法平仓参数
        /// </summary>
        public ICommand ViewCreditAlgoCloseInstanceParamsCommand
        {
            get
            {
                if (_ViewCreditAlgoCloseInstanceParamsCommand == null)
                {
                    _ViewCreditAlgoCloseInstanceParamsCommand = new RelayCommand((param) =>
                    {
                        // Rebuilds an add view model from this instance's data. If the result is
                        // not an AlgoAddViewModelEx, the command opens nothing.
                        var vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromAlgoInstance(this)) as AlgoAddViewModelEx;
                        if (vm != null)
                        {
                            Dictionary<string, string> baseParams = new Dictionary<string, string>();
                            baseParams["account"] = this.Account;
                            baseParams["accountType"] = this.AccountType;
                            baseParams["symbolFull"] = this.SymbolFull;
                            // Only one target goes into the base parameters: quantity when
                            // positive, otherwise amount plus the IsCurrentTargetAmt flag. An
                            // instance with TargetQty 0 and TargetAmt 50000 therefore passes
                            // targetAmt "50000".
                            if (TargetQty > 0)
                            {
                                baseParams["targetQty"] = TargetQty.ToString();
                            }
                            else
                            {
                                baseParams["targetAmt"] = TargetAmt.ToString();
                                baseParams["IsCurrentTargetAmt"] = true.ToString();
                            }

                            baseParams["tradeSide"] = vm.TradeSide;
                            // The command parameter goes unchanged to the credit close view model,
                            // which is built with CanBaseParamChange turned off.
                            var viewModel = new CreditAlgoCloseAddViewModel(baseParams, vm.AlgoParam, param);
                            viewModel.CanBaseParamChange = false;

                            Window win = new DefaultWindow();
                            win.Title = ResourcesHelper.GetResource("Res_Check") + Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Parameters");
                            win.ShowInTaskbar = false;
                            win.ResizeMode = ResizeMode.NoResize;
                            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            win.Owner = Application.Current.MainWindow;
                            // The width depends on whether Chinese localization is active: 460 for
                            // Chinese, 500 otherwise.
                            win.Width = LocalizationHelper.Singleton.IsZh ? 460 : 500;
                            win.Height = 600;
                            win.Content = viewModel;

                            viewModel.RequestClose += (sender, e) =>
                            {
                                win.Close();
                            };
                            win.ShowDialog();
                        }
                    });
                }
                return _ViewCreditAlgoCloseInstanceParamsCommand;
            }
        }

        private ICommand _UpdateCreditCloseInstanceCommand = null;
        /// <summary>
        /// 修改信用算法平仓实例
        /// </summary>
        public ICommand UpdateCreditCloseInstanceCommand
        {
            get
            {
                if (_UpdateCreditCloseInstanceCommand == null)
                {
                    _UpdateCreditCloseInstanceCommand = new RelayCommand(
                        (param) =>
                        {
                            // The parameter is the algo type string, and null or blank values make
                            // the command a no-op. Later, the values "TradeSvc" and "PledgeClose"
                            // select extra pre-checks before the update is sent.
                            if (param == null)
                            {
                                return;
                            }
                            string algoType = param as string;
                            if (algoType.IsNullOrEmptyOrWhiteSpace())
                            {
                                return;
                            }

                            try
                            {
                                // Amending applies only to an instance in SentInstruction; in any
                                // other status the command does nothing.
                                if (Status == StrategyStatus.SentInstruction)
                                {
                                    // 算法参数
                                    AlgoAddViewModelEx vmOld = StrategyUtils.CreateAddViewModel(UniversalUtils.FromAlgoInstance(this)) as AlgoAddViewModelEx;
                                    // vmOld keeps the instance's current targets. The PledgeClose
                                    // branch later compares them with the edited ones.
                                    if (TargetAmt > 0)
                                    {
                                        vmOld.TargetAmt = TargetAmt;
                                        vmOld.IsCurrentTargetAmt = true;
                                    }
                                    vmOld.CanBaseParamChange = false;
                                    vmOld.IsManipulationEnable = true;   // 下单前可修改
                                    vmOld.IsForChangeParam = true;  // 过滤无效参数
                                    vmOld.IsUpdateInstanceParam = true;
                                    vmOld.AlgoParam.IsEnableSelectAlgoType = false;
                                    {
                                        // The reset runs only when IsAEVersion reports false, and
                                        // it touches every input parameter named duration.
                                        if (!CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion())
                                        {
                                            //非印尼
                                            foreach (BaseAlgoParam item in vmOld.AlgoParam.InputParam)
                                            {
                                                if (item.ParamName == "duration")
                                                {
                                                    // 持续时间，设为0分钟
                                                    item.Value = 0;
                                                }
                                            }
                                        }
                                    }

                                    Dictionary<string, string> baseParams = new Dictionary<string, string>();
                                    baseParams["account"] = this.Account;
                                    baseParams["accountType"] = this.AccountType;
                                    baseParams["symbolFull"] = this.SymbolFull;
                                    if (TargetQty > 0)
                                    {
                                        baseParams["targetQty"] = TargetQty.ToString();
                                    }
                                    else
                                    {
                                        baseParams["targetAmt"] = TargetAmt.ToString();
                                        baseParams["IsCurrentTargetAmt"] = true.ToString();
                                    }

                                    baseParams["tradeSide"] = vmOld.TradeSide;
                                    // Built from vmOld's parameters and the same base parameters
                                    // as the view command, but with editing enabled and the algo
                                    // type locked.
                                    var vmCreditAlgoClose = new CreditAlgoCloseAddViewModel(baseParams, vmOld.AlgoParam, param);
                                    vmCreditAlgoClose.CanBaseParamChange = false;
                                    vmCreditAlgoClose.IsManipulationEnable = true;   // 下单前可修改
                                    vmCreditAlgoClose.IsUpdateInstanceParam = true;
                                    vmCreditAlgoClose.AlgoParam.IsEnableSelectAlgoType = false;

                                    Window win = new DefaultWindow();
                                    win.Title = ResourcesHelper.GetResource("Res_Amend") + Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Parameters");
                                    win.ShowInTaskbar = false;
                                    win.ResizeMode = ResizeMode.NoResize;
                                    win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                    win.Owner = Application.Current.MainWindow;
                                    win.Width = 460;
                                    win.Height = 560;
                                    win.Content = vmCreditAlgoClose;
                                    vmCreditAlgoClose.RequestClose += (sender, e) =>
                                    {
                                        win.Close();
                                    };
                                    vmCreditAlgoClose.UpdateInstanceParamEvent += (sender, e) =>
                                    {
                                        // Status is checked again when the dialog confirms,
                                        // because the instance may have left SentInstruction while
                                        // the dialog was open. In that case nothing is sent.
                                        if (Status == StrategyStatus.SentInstruction)
                                        {
                                            Dictionary<string, string> dic = new Dictionary<string, string>();
                                            // The update payload maps parameter names to strings.
                                            // Float and percentage parameters use
                                            // Value.ToString(), all others StringValue, and "type"
                                            // marks it as a parameter update.
                                            dic["type"] = "updateParams";
                                            foreach (BaseAlgoParam item in vmCreditAlgoClose.AlgoParam.InputParam)
                                            {
                                                if (item is FloatAlgoParam || item is PercentageAlgoParam)
                                                {
                                                    dic[item.ParamName] = item.Value.ToString();
                                                }
                                                else
                                                {
                                                    dic[item.ParamName] = item.StringValue;
                                                }
                                            }
                                            // The target kind follows the instance's current
                                            // TargetAmt, not the dialog's choice, and the key is
                                            // renamed by StdNameToParamName for this algo. Amounts
                                            // get two decimals, so 12345.6 becomes "12345.60".
                                            if (TargetAmt > 0)
                                            {
                                                dic[AlgoHelper.GetInstance().StdNameToParamName(vmCreditAlgoClose.AlgoParam.AlgoId, "targetAmt")] = vmCreditAlgoClose.TargetAmt.ToString("f2");// 保留2位小数
                                            }
                                            else
                                            {
                                                dic[AlgoHelper.GetInstance().StdNameToParamName(vmCreditAlgoClose.AlgoParam.AlgoId, "targetQty")] = vmCreditAlgoClose.TargetQty.ToString();
                                            }

                                            if (algoType == "TradeSvc")
                                            {
                                                // TradeSvc pre-check: gathers limit price, dates and
                                                // times from the edited parameters, each null when
                                                // its parameter is absent. The begin time falls back
                                                // to startTime and stays empty if neither exists.
                                                string strLimitPrice = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "limitPrice")?.StringValue;
                                                string strBeginDate = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "beginDate")?.StringValue;
                                                string strEndDate = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "endDate")?.StringValue;
                                                string strBeginTime = "";
                                                if (vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "beginTime") != null)
                                                {
                                                    strBeginTime = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "beginTime")?.StringValue;
                                                }
                                                else if (vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "startTime") != null)
                                                {
                                                    strBeginTime = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "startTime")?.StringValue;
                                                }
                                                string strEndTime = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "endTime")?.StringValue;
                                                // The two flags default differently: the first is
                                                // true when its parameter is missing, the second
                                                // stays null. A present parameter is parsed with
                                                // ToBoolean, given false as fallback.
                                                bool? isDownOrUpStopStockNotTrade = true;
                                                if (vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownOrUpStopStockNotTrade") != null)
                                                {
                                                    isDownOrUpStopStockNotTrade = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownOrUpStopStockNotTrade").StringValue.ToBoolean(false);
                                                }
                                                bool? isDownStopNotSellOrUpStopNotBuy = default;
                                                if (vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownStopNotSellOrUpStopNotBuy") != null)
                                                {
                                                    isDownStopNotSellOrUpStopNotBuy = vmCreditAlgoClose.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == "isDownStopNotSellOrUpStopNotBuy").StringValue.ToBoolean(false);
                                                }
                                                // Quantity for the check is the edited TargetQty if
                                                // positive. Otherwise it is the amount divided by
                                                // last price and multiplier, for example 100000 / 20
                                                // / 1 = 5000. With no positive last price or a zero
                                                // multiplier it stays 0.
                                                double orderQty = 0;
                                                if (vmCreditAlgoClose.TargetQty > 0)
                                                {
                                                    orderQty = vmCreditAlgoClose.TargetQty;
                                                }
                                                else
                                                {
                                                    double cmPickup = CATSBizBase.GetCommodityMultiplier(SymbolFull, "");
                                                    double lastPirce = WHelper.GetCommodityLastPrice(SymbolFull);
                                                    if (lastPirce > 0 && cmPickup != 0)
                                                    {
                                                        orderQty = vmCreditAlgoClose.TargetAmt / lastPirce / cmPickup;
                                                    }
                                                }
                                                TradeSvcCheckItem tradeItem = new TradeSvcCheckItem
                                                {
                                                    acctType = AccountType,
                                                    acct = Account,
                                                    acctName = SourceID,
                                                    symbol = SymbolFull,
                                                    tradeSide = TradeSide,
                                                    limitPrice = strLimitPrice,
                                                    orderQty = orderQty,
                                                    algoBeginDate = strBeginDate,
                                                    algoEndDate = strEndDate,
                                                    algoBeginTime = strBeginTime,
                                                    algoEndTime = strEndTime,
                                                    isDownOrUpStopStockNotTrade = (bool)isDownOrUpStopStockNotTrade,
                                                    isAlgo = true,
                                                    isAlgoUpdate = true,//是更改
                                                    instanceId = InstanceID,
                                                    isDownStopNotSellOrUpStopNotBuy = isDownStopNotSellOrUpStopNotBuy
                                                };
                                                // A non-zero result aborts the update: the matching
                                                // error text is shown through the dispatcher, and
                                                // DoUpdate is never called.
                                                int ret = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(tradeItem);
                                                if (ret != 0)
                                                {
                                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        MessageBoxUtils.WPFMessageBox.Show(CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(ret), ResourcesHelper.GetResource("Res_Remind"), true);
                                                    });
                                                    return;
                                                }

                                            }
                                            else if (algoType == "PledgeClose")
                                            {
                                                // PledgeClose pre-check runs only when the edited
                                                // quantity is larger than the current one and a
                                                // white-list item exists for that account and
                                                // symbol.
                                                if (vmCreditAlgoClose.TargetQty > vmOld.TargetQty)
                                                {
                                                    var item = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(vmCreditAlgoClose.AccountType, vmCreditAlgoClose.Account, vmCreditAlgoClose.SymbolFull);
                                                    if (item != null)
                                                    {
                                                        int pendingQty = 0;
                                                        int filledQty = 0;
                                                        PledgeCloseUtils.GetSellPendingAndFilledCount(vmCreditAlgoClose.AccountType, vmCreditAlgoClose.Account, vmCreditAlgoClose.SymbolFull, out pendingQty, out filledQty);
                                                        int algoSellQty = PledgeCloseUtils.GetAlgoSellTargetQty(vmCreditAlgoClose.AccountType, vmCreditAlgoClose.Account, vmCreditAlgoClose.SymbolFull);
                                                        // The increase must fit into ShortLimitQty minus
                                                        // filled sells and algo sell targets. With limit
                                                        // 10000, filled 3000 and algo targets 4000 the room
                                                        // is 3000, so raising 4000 to 7500 (an increase of
                                                        // 3500) is refused.
                                                        if (vmCreditAlgoClose.TargetQty - vmOld.TargetQty > item.ShortLimitQty - (filledQty + algoSellQty))
                                                        {
                                                            Application.Current.Dispatcher.BeginInvoke(() =>
                                                            {
                                                                MessageBoxUtils.WPFMessageBox.Show("超过最大可卖数量", ResourcesHelper.GetResource("Res_Remind"), true);
                                                            });
                                                            return;
                                                        }
                                                    }
                                                }
                                            }

                                            // Sends the payload. Success is silent; only a failure
                                            // message is shown, queued through the dispatcher.
                                            CATSAlgoAdapterEx.DoUpdate(this, dic, (ret, msg) =>
                                            {
                                                if (!ret)
                                                {
                                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                                    {
                                                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                                    });
                                                }
                                            });
                                        }
                                    };

                                    win.ShowDialog();
                                }
                            }
                            catch (Exception exc)
                            {
                                // Exceptions raised while building or showing the dialog are
                                // reported in an error box instead of leaving the command.
                                MessageBoxUtils.WPFMessageBox.ShowError(exc);
                            }
                        },
                        (param) =>
                        {
                            // Enabled only when no operation is in progress and CanUpdateInstance
                            // holds, that is, the instance is sent and its algo supports
                            // modification.
                            return !IsOperating && CanUpdateInstance(param);
                        }
                        );
                }
                return _UpdateCreditCloseInstanceCommand;
            }
        }

        private bool _IsRemainTradeEnable = false;
        /// <summary>
        /// 剩余未成交部分或被撤单部分 余单开启
        /// </summary>
        public bool IsRemainTradeEnable
        {
            get { return _IsRemainTradeEnable; }
            set
            {
                if (_IsRemainTradeEnable != value)
                {
                    _IsRemainTradeEnable = value;
                    OnPropertyChanged(nameof(IsRemainTradeEnable));
                    // Requeries commands so that TradeRemainQtyCommand, whose CanExecute returns
                    // this flag, enables or disables at once.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Output values the remain calculations depend on, keyed by the constants above. Each
        /// value is a string parsed when read, and CreateTradeRemainInstruction also reads the
        /// dictionaries of child instances.
        /// </summary>
        public ConcurrentDictionary<string, string> CalRemainQtyParamDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Seeds the four keys with null. The dictionary indexer throws for a missing key, so this
        /// must run before any remain calculation reads them, which the constructor ensures.
        /// </summary>
        private void InitCalRemainQtyParamDic()
        {
            CalRemainQtyParamDic[_QtyExecutedParamKey] = null;
            CalRemainQtyParamDic[_QtyPendingParamKey] = null;
            CalRemainQtyParamDic[_QtyOrderParamKey] = null;
            CalRemainQtyParamDic[_AlgoVWAPParamKey] = null;
        }
        /// <summary>
        /// True only once all four values are non-null. If any is still missing, both remain
        /// calculations fall back to ExecStatisData or the merged-table figures.
        /// </summary>
        private bool IsCalRemainQtyDependOnOutParam()
        {
            return CalRemainQtyParamDic[_QtyExecutedParamKey] != null
                && CalRemainQtyParamDic[_QtyPendingParamKey] != null
                && CalRemainQtyParamDic[_QtyOrderParamKey] != null
                && CalRemainQtyParamDic[_AlgoVWAPParamKey] != null;
        }

        private ICommand _TradeRemainQtyCommand = null;
        // 余下继续
        public ICommand TradeRemainQtyCommand
        {
            get
            {
                if (_TradeRemainQtyCommand == null)
                {
                    _TradeRemainQtyCommand = new RelayCommand(
                        (o) =>
                        {
                            double targetAmtRemainQty = 0;
                            long targetQtyRemainQty = 0;

                            // With complete output values, filled, pending and ordered quantities
                            // and the algo VWAP come from CalRemainQtyParamDic, parsed with -1 as
                            // fallback. Pending is then reconciled against ExecStatisData.
                            if (IsCalRemainQtyDependOnOutParam())
                            {
                                long dependTotalFilledQty = CalRemainQtyParamDic[_QtyExecutedParamKey] != null ? CalRemainQtyParamDic[_QtyExecutedParamKey].ToLong(-1) : 0;
                                long dependTotalPendingQty = CalRemainQtyParamDic[_QtyPendingParamKey] != null ? CalRemainQtyParamDic[_QtyPendingParamKey].ToLong(-1) : 0;
                                long dependTotalOrdQty = CalRemainQtyParamDic[_QtyOrderParamKey] != null ? CalRemainQtyParamDic[_QtyOrderParamKey].ToLong(-1) : 0;
                                double algoVwap = CalRemainQtyParamDic[_AlgoVWAPParamKey] != null ? CalRemainQtyParamDic[_AlgoVWAPParamKey].ToDouble(-1) : 0;

                                int thisOrderQty = ExecStatisData != null ? ExecStatisData.OrderQty : 0;
                                int thisPendingQty = ExecStatisData != null ? ExecStatisData.PendingQty : 0;


                                // Taking the maximum means an output value of 800 with
                                // MergeFilledQty 1000 counts 1000 as filled.
                                dependTotalFilledQty = Math.Max(dependTotalFilledQty, MergeFilledQty); // 用合并表更新过的成交数量
                                // When both sources agree on ordered quantity, the smaller pending
                                // figure wins, so 300 against 200 gives 200. Otherwise the output
                                // value is kept only if its ordered quantity is the smaller one,
                                // and ExecStatisData's pending replaces it in every other case.
                                // The quantity remainder is then TargetQty minus filled minus
                                // pending, for example 5000 − 3000 − 200 = 1800.
                                if (dependTotalOrdQty == thisOrderQty)
                                {
                                    // 最后一个算法在挂着 完成
                                    if (dependTotalPendingQty != thisPendingQty)
                                    {
                                        dependTotalPendingQty = Math.Min(dependTotalPendingQty, thisPendingQty);
                                    }
                                }
                                else
                                {
                                    dependTotalPendingQty = dependTotalOrdQty < thisOrderQty ? dependTotalPendingQty : thisPendingQty;// 最后一个算法在挂着
                                }

                                // Amount targets cannot be recomputed while anything is pending,
                                // so the command warns and stops instead of opening the dialog.
                                if (TargetAmt > 0)
                                {
                                    // 金额
                                    if (dependTotalPendingQty > 0)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AsThereAreStillStandingOrdersNotRemovedThereIsNoWayToAccurately"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    double allAmt = 0;
                                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                                    double productMultiply = CATSBizBase.GetCommodityMultiplier(commodity, AccountType);
                                    // For the bond subtype COM_SUBTYPE_GZNHG the filled amount is
                                    // quantity times 100, ignoring VWAP. Otherwise it is quantity
                                    // times VWAP times multiplier, for example 1000 × 10.5 × 1 =
                                    // 10500, which leaves 9500 of a 20000 target.
                                    if (commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                                    {
                                        allAmt = dependTotalFilledQty * 100;
                                    }
                                    else
                                    {
                                        allAmt = dependTotalFilledQty * algoVwap * productMultiply;
                                    }

                                    targetAmtRemainQty = TargetAmt - allAmt;
                                }
                                else
                                {
                                    // 数量
                                    targetQtyRemainQty = TargetQty - dependTotalFilledQty - dependTotalPendingQty;
                                }
                            }
                            else
                            {
                                // 不保证合并表的数据  不区分金额数量
                                if (TargetAmt > 0)
                                {
                                    // Without complete output values the figures come from
                                    // ExecStatisData alone. A missing ExecStatisData leaves the
                                    // remainder at 0, which ends the command a few steps later.
                                    if (ExecStatisData != null && ExecStatisData.PendingQty > 0)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AsThereAreStillStandingOrdersNotRemovedThereIsNoWayToAccurately"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                    targetAmtRemainQty = ExecStatisData != null ? (TargetAmt - ExecStatisData.FillAmount) : 0;
                                }
                                else
                                {
                                    targetQtyRemainQty = ExecStatisData != null ? (TargetQty - ExecStatisData.FilledQty - ExecStatisData.PendingQty) : 0;//表格上亮合并表的规则
                                }
                            }


                            // If nothing is left in either unit, the command ends silently without
                            // a message.
                            if (targetQtyRemainQty <= 0 && targetAmtRemainQty <= 0) return;

                            // Builds a fresh add view model for the remainder on the same account,
                            // symbol and stock account.
                            AlgoAddViewModelEx vm = new AlgoAddViewModelEx("");
                            vm.SetAccount(this.Account, this.AccountType);
                            vm.SymbolFull = this.SymbolFull;
                            string exchange = WHelper.ExtractExchange(this.SymbolFull);
                            vm.SetStockAcct(exchange, this.StockAcct);
                            // For futures and options on accounts that are neither EQD nor SWAP,
                            // the side is reduced to "1" for buy sides and "2" for all others.
                            // Every other case copies TradeSide unchanged.
                            if (vm.SymbolType == (int)SymbolTypeEnum.FutureType || vm.SymbolType == (int)SymbolTypeEnum.OptionType)
                            {
                                // 期货 债券
                                if (!CATSBizBase.IsEQDAcct(vm.AccountType) && !CATSBizBase.IsSWAPAcct(vm.AccountType))
                                {
                                    //非EQD账户：只区分买卖方向；
                                    if (WHelper.IsBuyTradeSide(TradeSide))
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
                                    //EQD账户：买卖方向跟主单保持一致；
                                    vm.TradeSide = TradeSide;
                                }
                            }
                            else
                            {
                                vm.TradeSide = TradeSide;
                            }
                            vm.CheckedOpenCloseName = AlgoAddViewModelEx.GetOpenCloseNameByTradeSide(TradeSide);
                            vm.CheckedHedgeFlag = HedgeFlag;

                            // The remainder decides the unit: a positive amount remainder wins,
                            // otherwise the quantity remainder is used and amount mode is turned
                            // off.
                            if (targetAmtRemainQty > 0)
                            {
                                vm.TargetAmt = targetAmtRemainQty;
                                vm.IsCurrentTargetAmt = true;
                            }
                            else
                            {
                                vm.TargetQty = targetQtyRemainQty;
                                vm.IsCurrentTargetAmt = false;
                            }

                            // The same algo is selected by id, and its default inputs are then
                            // replaced by the result of Copy() on each of this instance's inputs.
                            vm.AlgoParam = new AlgoParamViewModel();
                            vm.AlgoParam.SelectAlgoByID(this.AlgoParam.AlgoId);

                            //与当前算法参数一致
                            if (this.AlgoParam.InputParam != null && vm.AlgoParam.InputParam != null)
                            {
                                vm.AlgoParam.InputParam.Clear();
                                vm.AlgoParam.InputParam.AddRange(this.AlgoParam.InputParam.Select(x => x.Copy()).ToList());
                                // Tick-size formatting is redone for the copied limit price before
                                // the dynamic tick-size parameters are set up.
                                UpdateLimitPriceTickSize(vm);
                                vm.SetupDynamicTickSizeParams();
                            }
                            vm.IsManipulationEnable = true;//可修改
                            Window win = new DefaultWindowEx();
                            win.Title = vm.IsCurrentTargetAmt
                                ? $"{ResourcesHelper.GetResource("Res_OrderWithRemainingAmount")}{targetAmtRemainQty}{ResourcesHelper.GetResource("Res_Element")}"//按金额余下继续
                            : $"{ResourcesHelper.GetResource("Res_OrderTheRemainingQuantity_ShengYuLiangXiaDan")}{targetQtyRemainQty}{ResourcesHelper.GetResource("Res_Shares")}";
                            win.ShowInTaskbar = false;
                            win.ResizeMode = ResizeMode.CanResizeWithGrip;
                            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            win.Owner = Application.Current.MainWindow;
                            // The width depends on the multi-column setting and the language: 1380
                            // or 1420 for multiple columns, 1080 or 1120 otherwise, with the
                            // Chinese value first.
                            win.Width = (BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? (LocalizationHelper.Singleton.IsZh ? 1200 + 180 : 1200 + 220) : (LocalizationHelper.Singleton.IsZh ? 1080 : 1120));
                            win.Height = 680;
                            win.Content = vm;
                            // After loading, the parameter grid scrolls to its selected row, the
                            // parameter view model is told the view is loaded, and focus goes to
                            // the element named _symbol if it is found.
                            win.Loaded += (sender, e) =>
                            {
                                DataGrid dataGrid = WPFHelper.FindElement<DataGrid>(win, "_algoParamGrid");
                                if (dataGrid != null)
                                {
                                    dataGrid.ScrollIntoView(dataGrid.SelectedItem);
                                }
                                vm.AlgoParam.OnViewLoaded();

                                var f = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                                if (f != null)
                                {
                                    f.Focus();
                                }
                            };

                            vm.RequestClose += (sender, e) =>
                            {
                                win.Close();
                            };
                            win.ShowDialog();
                        },
                        (o) =>
                        {
                            return IsRemainTradeEnable;
                        }
                    );
                }
                return _TradeRemainQtyCommand;
            }
        }

        /// <summary>
        /// Adapts the limitPrice input's display format and step to the symbol's tick size. It does
        /// nothing when the input is missing or is not a FloatAlgoParam.
        /// </summary>
        private void UpdateLimitPriceTickSize(AlgoAddViewModelEx vm)
        {
            if (vm == null || vm.AlgoParam == null || vm.AlgoParam.InputParam == null)
            {
                return;
            }
            BaseAlgoParam param = vm.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == LimitPrice_ParamKey);
            if (param == null)
            {
                return;
            }
            FloatAlgoParam floatParam = param as FloatAlgoParam;
            if (floatParam == null)
            {
                return;
            }

            var commodity = !vm.SymbolFull.IsNullOrEmptyOrWhiteSpace() ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(vm.SymbolFull) : null;
            if (commodity != null)
            {
                // The tick size's decimal places set the format, never below
                // FloatAlgoParam.DefaultTick. A tick of 0.001 has 3 places and gives "N3" when
                // DefaultTick is at most 3; the tick itself becomes the step only when its places
                // exceed DefaultTick.
                int limitPriceTickSizeDigits = WHelper.GetDoubleDecimalPlaces(commodity.m_dblTickSize);
                floatParam.FormatType = "N" + Math.Max(limitPriceTickSizeDigits, FloatAlgoParam.DefaultTick);
                floatParam.IncrementValue = limitPriceTickSizeDigits > FloatAlgoParam.DefaultTick ? commodity.m_dblTickSize.ToString() : FloatAlgoParam.DefaultIncrement;
            }
            else
            {
                // Without commodity data, the FloatAlgoParam default format and step are restored.
                floatParam.FormatType = FloatAlgoParam.DefaultFormatString;
                floatParam.IncrementValue = FloatAlgoParam.DefaultIncrement;

            }
        }

        /// <summary>
        /// A stopped instance stays operable only if a child instance is still running or the
        /// merged-table remain flag is on. Other statuses follow the base rule.
        /// </summary>
        protected override bool CanOperation(object param)
        {
            if (Status == StrategyStatus.Stopped)
            {
                return RunningChildInstance != null || IsMergeRemainTradeEnable;
            }
            else
            {
                return base.CanOperation(param);
            }
        }

        /// <summary>
        /// Builds the instruction for continuing a stopped instance that has no running child, with
        /// the remainder in TargetAmt or TargetQty and the other field emptied. Returns null when
        /// either condition fails, when an amount target still has pending orders, or when nothing
        /// remains.
        /// </summary>
        public UniversalInstruction CreateTradeRemainInstruction()
        {
            if (Status == StrategyStatus.Stopped && RunningChildInstance == null)
            {
                double targetAmtRemainQty = 0;
                long targetQtyRemainQty = 0;
                // When this instance's output values are complete, totals cover this instance and
                // every child in the copied child list that is an AlgoInstanceViewModel; other
                // child types are skipped.
                if (IsCalRemainQtyDependOnOutParam())
                {
                    bool isYYSD = false;
                    // 不同算法实现不一样
                    long dependTotalFilledQty = 0;
                    long dependTotalPendingQty = 0;
                    long dependTotalOrdQty = 0;
                    double dependFillAmt = 0;
                    // The child list fetched for InstanceID may be null, and then only this
                    // instance's own values count.
                    IList<StrategyInstanceViewModel> childInstanceList = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(InstanceID);
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull);
                    double productMultiply = CATSBizBase.GetCommodityMultiplier(commodity, AccountType);
                    // isYYSD is set for the bond subtype COM_SUBTYPE_GZNHG, which counts filled
                    // amount as quantity times 100 instead of using VWAP.
                    if (commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                    {
                        isYYSD = true;
                    }

                    if (childInstanceList != null)
                    {
                        foreach (var instance in childInstanceList)
                        {
                            if (instance is AlgoInstanceViewModel)
                            {
                                var childAlgoInstance = instance as AlgoInstanceViewModel;
                                long execQty = childAlgoInstance.CalRemainQtyParamDic[_QtyExecutedParamKey] != null ? childAlgoInstance.CalRemainQtyParamDic[_QtyExecutedParamKey].ToLong(-1) : 0;
                                dependTotalFilledQty += execQty;
                                dependTotalPendingQty += childAlgoInstance.CalRemainQtyParamDic[_QtyPendingParamKey] != null ? childAlgoInstance.CalRemainQtyParamDic[_QtyPendingParamKey].ToLong(-1) : 0;
                                dependTotalOrdQty += childAlgoInstance.CalRemainQtyParamDic[_QtyOrderParamKey] != null ? childAlgoInstance.CalRemainQtyParamDic[_QtyOrderParamKey].ToLong(-1) : 0;

                                // Each child's amount uses its own VWAP but this instance's
                                // multiplier. Children with 400 at 10.0 and 600 at 10.5 and a
                                // multiplier of 1 add 4000 + 6300 = 10300.
                                if (isYYSD)
                                {
                                    dependFillAmt += execQty * 100;
                                }
                                else
                                {
                                    dependFillAmt += execQty * (childAlgoInstance.CalRemainQtyParamDic[_AlgoVWAPParamKey] != null ? childAlgoInstance.CalRemainQtyParamDic[_AlgoVWAPParamKey].ToDouble(-1) : 0) * productMultiply;
                                }
                            }
                        }
                    }
                    if (isYYSD)
                    {
                        dependFillAmt += (CalRemainQtyParamDic[_QtyExecutedParamKey] != null ? CalRemainQtyParamDic[_QtyExecutedParamKey].ToInt(-1) : 0) * 100;
                    }
                    else
                    {
                        dependFillAmt += (CalRemainQtyParamDic[_QtyExecutedParamKey] != null ? CalRemainQtyParamDic[_QtyExecutedParamKey].ToInt(-1) : 0) * (CalRemainQtyParamDic[_AlgoVWAPParamKey] != null ? CalRemainQtyParamDic[_AlgoVWAPParamKey].ToDouble(-1) : 0) * productMultiply;
                    }
                    dependTotalFilledQty += CalRemainQtyParamDic[_QtyExecutedParamKey] != null ? CalRemainQtyParamDic[_QtyExecutedParamKey].ToLong(-1) : 0;
                    dependTotalPendingQty += CalRemainQtyParamDic[_QtyPendingParamKey] != null ? CalRemainQtyParamDic[_QtyPendingParamKey].ToLong(-1) : 0;
                    dependTotalOrdQty += CalRemainQtyParamDic[_QtyOrderParamKey] != null ? CalRemainQtyParamDic[_QtyOrderParamKey].ToLong(-1) : 0;

                    // Reference figures prefer MergeExecStatisData, then ExecStatisData, then 0.
                    int thisOrderQty = MergeExecStatisData != null ? MergeExecStatisData.OrderQty : (ExecStatisData != null ? ExecStatisData.OrderQty : 0);
                    int thisPendingQty = MergeExecStatisData != null ? MergeExecStatisData.PendingQty : (ExecStatisData != null ? ExecStatisData.PendingQty : 0);

                    dependTotalFilledQty = Math.Max(dependTotalFilledQty, MergeFilledQty); // 用合并表更新过的成交数量
                    // Same pending reconciliation as in TradeRemainQtyCommand, now against totals
                    // over parent and children.
                    if (dependTotalOrdQty == thisOrderQty)
                    {
                        // 最后一个算法在挂着 完成
                        if (dependTotalPendingQty != thisPendingQty)
                        {
                            dependTotalPendingQty = Math.Min(dependTotalPendingQty, thisPendingQty);
                        }

                    }
                    else
                    {
                        dependTotalPendingQty = dependTotalOrdQty < thisOrderQty ? dependTotalPendingQty : thisPendingQty;
                    }

                    // An amount target with anything pending yields null, so DoRestart shows its
                    // remind message instead of a window.
                    if (TargetAmt > 0)
                    {
                        // 金额
                        if (dependTotalPendingQty > 0)
                        {
                            return null;
                        }

                        targetAmtRemainQty = TargetAmt - dependFillAmt;
                    }
                    else
                    {
                        // 数量
                        targetQtyRemainQty = TargetQty - dependTotalFilledQty - dependTotalPendingQty;
                    }
                }
                else
                {
                    // 挂单、撤单的剩余量不会重新计算
                    int thisPendingQty = MergeExecStatisData != null ? MergeExecStatisData.PendingQty : (ExecStatisData != null ? ExecStatisData.PendingQty : 0);
                    // The fallback uses the merged-table fill figures directly. TargetQty 10000
                    // with MergeFilledQty 6000 and 500 pending leaves 3500.
                    if (TargetAmt > 0)
                    {
                        // 金额
                        if (thisPendingQty > 0)
                        {
                            return null;
                        }
                        targetAmtRemainQty = TargetAmt - MergeFillAmount;
                    }
                    else
                    {
                        // 数量
                        targetQtyRemainQty = TargetQty - MergeFilledQty - thisPendingQty;
                    }
                }

                // If nothing is left in either unit, it returns null, and DoRestart reports that
                // as no remaining target.
                if (targetQtyRemainQty <= 0 && targetAmtRemainQty <= 0)
                {
                    return null;
                }

                // The instruction starts from LatestInstance's data, and only the target fields
                // are overwritten. An amount of 9500 is written as "9500.00", with TargetQty
                // emptied.
                UniversalInstruction instruction = UniversalUtils.FromInstance(LatestInstance);
                if (targetAmtRemainQty > 0)
                {
                    instruction.TargetAmt = targetAmtRemainQty.ToString("f2"); // 保留2位小数
                    instruction.TargetQty = string.Empty;
                }
                else
                {
                    instruction.TargetAmt = string.Empty;
                    instruction.TargetQty = targetQtyRemainQty.ToString();
                }
                return instruction;
            }

            return null;
        }

        /// <summary>
        /// Child IDs in the extra view model are refreshed on the UI dispatcher, and only if the
        /// extra view has been opened before.
        /// </summary>
        protected override void OnLatestInstanceChanged()
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (InstanceExtraViewModel != null)
                {
                    InstanceExtraViewModel.OnUpdateChildIDs();
                }
            });
        }

        /// <summary>
        /// Without a running child, the instance restarts through a universal add window prefilled
        /// with the remaining target. With a running child, that child's OperationCommand runs
        /// instead.
        /// </summary>
        protected override void DoRestart()
        {
            if (RunningChildInstance == null)
            {
                UniversalInstruction instruction = CreateTradeRemainInstruction();
                if (instruction == null)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AfterDeductingTheAmountOfTransactionsAndOrdersTheRemainingTarget"), ResourcesHelper.GetResource("Res_Remind"), true);
                    return;
                }
                // ShowUniversalAddWindow receives this InstanceID together with the instruction.
                UniversalAddViewModel.ShowUniversalAddWindow(instruction, InstanceID);
            }
            else
            {
                RunningChildInstance.OperationCommand.Execute(null);
            }
        }

        /// <summary>
        /// Shows the parameters read-only, including optional ones. An amount target is copied onto
        /// the rebuilt view model and marked current before display.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            var vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromAlgoInstance(this)) as AlgoAddViewModelEx;
            if (TargetAmt > 0)
            {
                vm.TargetAmt = TargetAmt;
                vm.IsCurrentTargetAmt = true;
            }
            vm.IsManipulationEnable = false;//不可修改
            vm.AlgoParam.ShowOptionalParam = true;
            vm.CanBaseParamChange = false;
            vm.AlgoParam.IsEnableSelectAlgoType = false;
            Window win = new DefaultWindow();
            win.Title = ResourcesHelper.GetResource("Res_Check") + Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Parameters");
            win.ShowInTaskbar = false;
            win.ResizeMode = BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            win.Owner = Application.Current.MainWindow;
            // Width is 810 or 850 in multi-column mode and 610 or 650 otherwise, Chinese value
            // first; only the multi-column layout can be resized.
            win.Width = (BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? (LocalizationHelper.Singleton.IsZh ? 800 + 10 : 800 + 50) : (LocalizationHelper.Singleton.IsZh ? 610 : 650));
            win.Height = 680;
            win.Content = vm;

            vm.RequestClose += (sender, e) =>
            {
                win.Close();
            };
            win.ShowDialog();
        }

        /// <summary>
        /// Only instances still in Ready can have their base parameters changed. Confirming copies
        /// account, symbol, side, stock account, targets, hedge flag and parameters back onto this
        /// instance.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (Status == StrategyStatus.Ready)
            {
                var vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromAlgoInstance(this)) as AlgoAddViewModelEx;
                // An amount target is copied onto the rebuilt view model so the dialog opens in
                // amount mode.
                if (TargetAmt > 0)
                {
                    vm.TargetAmt = TargetAmt;
                    vm.IsCurrentTargetAmt = true;
                }
                vm.IsManipulationEnable = true;   // 下单前可修改
                vm.IsForChangeParam = true;  // 过滤无效参数

                Window win = new DefaultWindow();
                win.Title = ResourcesHelper.GetResource("Res_Amend") + Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Parameters");
                win.ShowInTaskbar = false;
                win.ResizeMode = ResizeMode.NoResize;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                win.Owner = Application.Current.MainWindow;
                win.Width = LocalizationHelper.Singleton.IsZh ? 1080 : 1120;
                win.Height = 680;
                win.Content = vm;
                vm.RequestClose += (sender, e) =>
                {
                    win.Close();
                };
                vm.ChangeParamEvent += (sender, e) =>
                {
                    this.Account = vm.Account;
                    this.AccountType = vm.AccountType;
                    this.SymbolFull = vm.SymbolFull;
                    // The trade side is taken from GetTradeSide, and the stock account only when
                    // the dialog supports one.
                    this.TradeSide = vm.GetTradeSide();
                    if (vm.IsSupportStockAcct)
                    {
                        this.StockAcct = vm.StockAcct;
                    }

                    // Targets stay exclusive: the unused one is set to 0. The TargetQty assignment
                    // queues OnUpdateQtys through the constructor's handler.
                    if (vm.IsCurrentTargetAmt)
                    {
                        this.TargetAmt = vm.TargetAmt;
                        TargetQty = 0;
                    }
                    else
                    {
                        this.TargetAmt = 0;
                        TargetQty = vm.TargetQty;
                    }
                    // HedgeFlag is taken over only for futures; other symbol types keep the
                    // previous value.
                    if (vm.SymbolType == (int)SymbolTypeEnum.FutureType)
                    {
                        HedgeFlag = vm.CheckedHedgeFlag;
                    }

                    // Taking over the dialog's parameter object goes through the AlgoParam setter,
                    // which moves the SelectionChanged subscription and refreshes
                    // StrategyLongName.
                    this.AlgoParam = vm.AlgoParam;
                };
                win.Loaded += (sender, e) =>
                {
                    DataGrid dataGrid = WPFHelper.FindElement<DataGrid>(win, "_algoParamGrid");
                    if (dataGrid != null)
                    {
                        dataGrid.ScrollIntoView(dataGrid.SelectedItem);
                    }
                    vm.AlgoParam.OnViewLoaded();

                    var f = WPFHelper.FindElement<FrameworkElement>(win, "_symbol");
                    if (f != null)
                    {
                        f.Focus();
                    }
                };

                win.ShowDialog();
            }
        }

        protected override void DoUpdateInstance(object param)
        {
            // Only a sent instance can be amended. The dialog is prepared like the credit close
            // amendment but sends without its pre-checks.
            if (Status == StrategyStatus.SentInstruction)
            {
                AlgoAddViewModelEx vm = StrategyUtils.CreateAddViewModel(UniversalUtils.FromAlgoInstance(this)) as AlgoAddViewModelEx;
                if (TargetAmt > 0)
                {
                    vm.TargetAmt = TargetAmt;
                    vm.IsCurrentTargetAmt = true;
                }
                vm.CanBaseParamChange = false;
                vm.IsManipulationEnable = true;   // 下单前可修改
                vm.IsForChangeParam = true;  // 过滤无效参数
                vm.IsUpdateInstanceParam = true;
                vm.AlgoParam.IsEnableSelectAlgoType = false;
                {
                    if (!CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion())
                    {
                        //非印尼
                        foreach (BaseAlgoParam item in vm.AlgoParam.InputParam)
                        {
                            if (item.ParamName == "duration")
                            {
                                // 持续时间，设为0分钟
                                item.Value = 0;
                            }
                        }
                    }
                }

                Window win = new DefaultWindow();
                win.Title = ResourcesHelper.GetResource("Res_Amend") + Helpers.GetStrategyResource(StrategyType.Alog) + ResourcesHelper.GetResource("Res_Parameters");
                win.ShowInTaskbar = false;
                win.ResizeMode = BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                win.Owner = Application.Current.MainWindow;
                win.Width = (BasicSettingViewModel.GetDisplayAlgorithmParametersInMultipleColumns() ? (LocalizationHelper.Singleton.IsZh ? 800 + 10 : 800 + 50) : (LocalizationHelper.Singleton.IsZh ? 610 : 650));
                win.Height = 680;
                win.Content = vm;
                vm.RequestClose += (sender, e) =>
                {
                    win.Close();
                };
                vm.UpdateInstanceParamEvent += (sender, e) =>
                {
                    // Status is rechecked on confirmation; an instance that left SentInstruction
                    // while the dialog was open sends nothing.
                    if (Status == StrategyStatus.SentInstruction)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic["type"] = "updateParams";
                        foreach (BaseAlgoParam item in vm.AlgoParam.InputParam)
                        {
                            // Float-like parameters are sent as Value.ToString(). A value that
                            // Helpers.IsNaNOrInfinityDouble flags after parsing with -1 as
                            // fallback is sent as an empty string instead. All other parameters
                            // send StringValue.
                            if (item is FloatAlgoParam || item is PercentageAlgoParam || item is FloatPerciseAlgoParam || item is FloatRangeAlgoParam)
                            {
                                dic[item.ParamName] = Helpers.IsNaNOrInfinityDouble(item.Value.ToString().ToDouble(-1)) ? "" : item.Value.ToString();
                            }
                            else
                            {
                                dic[item.ParamName] = item.StringValue;
                            }
                        }
                        // As in the credit close path, the target kind follows the instance's
                        // current TargetAmt and its key is renamed by StdNameToParamName for this
                        // algo id.
                        if (TargetAmt > 0)
                        {
                            dic[AlgoHelper.GetInstance().StdNameToParamName(vm.AlgoParam.AlgoId, "targetAmt")] = vm.TargetAmt.ToString("f2");// 保留2位小数
                        }
                        else
                        {
                            dic[AlgoHelper.GetInstance().StdNameToParamName(vm.AlgoParam.AlgoId, "targetQty")] = vm.TargetQty.ToString();
                        }

                        CATSAlgoAdapterEx.DoUpdate(this, dic, (ret, msg) =>
                        {
                            if (!ret)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                });
                            }
                        });
                    }
                };

                win.ShowDialog();
            }
        }

        /// <summary>
        /// The values of WrapStatus under the names the status filters of the screens use.
        /// </summary>
        public enum WrapedStatus
        {
            Ready = 0,
            Executing = 1,
            StopAndFinish = 2,
            /// <summary>
            /// CheckWrapStatus returns these codes. 3 means stopped with progress below 1, and 2
            /// means stopped with progress of 1 or more.
            /// </summary>
            StopAndRemain = 3
        }

        /// <summary>
        /// Recomputed by CheckWrapStatus in OnUpdateQtys and after every Status change.
        /// </summary>
        private int _WrapStatus;
        /// <summary>
        /// 订单状态指示灯样式
        /// 0 Ready
        /// 1 Pending
        /// 2 Finished
        /// 3 Stopped
        /// </summary>
        public int WrapStatus
        {
            get { return _WrapStatus; }
            set
            {
                if (_WrapStatus != value)
                {
                    _WrapStatus = value;
                    OnPropertyChanged(nameof(WrapStatus));
                }
            }
        }

        /// <summary>
        /// Set on the UI dispatcher from Message through StrategyMessageToIndicatorConverter
        /// whenever Message changes.
        /// </summary>
        private MessageLevel _MsgLevel;
        public MessageLevel MsgLevel
        {
            get { return _MsgLevel; }
            private set
            {
                if (_MsgLevel != value)
                {
                    _MsgLevel = value;
                    OnPropertyChanged(nameof(MsgLevel));
                }
            }
        }
        
        private string _AlgoStartTime = string.Empty;
        public string AlgoStartTime
        {
            get { return _AlgoStartTime; }
            set
            {
                if (_AlgoStartTime != value)
                {
                    _AlgoStartTime = value;
                    OnPropertyChanged(nameof(AlgoStartTime));
                }
            }
        }

        private string _AlgoEndTime = string.Empty;
        public string AlgoEndTime
        {
            get { return _AlgoEndTime; }
            set
            {
                if (_AlgoEndTime != value)
                {
                    _AlgoEndTime = value;
                    OnPropertyChanged(nameof(AlgoEndTime));
                }
            }
        }



        /// <summary>
        /// Created on the first switch of IsShowingStat to true and kept afterwards. The
        /// constructor's handlers and OnLatestInstanceChanged keep its instance id, output
        /// parameters and child ids in step.
        /// </summary>
        private AlgoInstanceExtraViewModel _InstanceExtraViewModel;
        public AlgoInstanceExtraViewModel InstanceExtraViewModel
        {
            get { return _InstanceExtraViewModel; }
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
        /// Continuing is possible only for a stopped instance whose progress is below 1, such as
        /// 0.6 after filling 6000 of 10000. ArcProgressViewModel must already exist, which the
        /// constructor ensures.
        /// </summary>
        private bool CheckTradeRemainEnable()
        {
            return Status == StrategyStatus.Stopped && ArcProgressViewModel.Percent < 1;
        }

        /// <summary>
        /// Maps status to the light code: Ready 0, SentInstruction 1, Stopped 2 or 3 depending on
        /// CheckTradeRemainEnable, and any other status 0.
        /// </summary>
        private int CheckWrapStatus()
        {
            if (Status == StrategyStatus.Ready)
            {
                return 0;
            }
            else if (Status == StrategyStatus.SentInstruction)
            {
                return 1;
            }
            else if (Status == StrategyStatus.Stopped)
            {
                if (!CheckTradeRemainEnable())
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
            else
            {
                return 0;
            }
        }

        private string _RemainTextForToolTip = "";
        public string RemainTextForToolTip
        {
            get { return _RemainTextForToolTip; }
            set
            {
                if (_RemainTextForToolTip != value)
                {
                    _RemainTextForToolTip = value;
                    OnPropertyChanged(nameof(RemainTextForToolTip));
                }
            }
        }

        /// <summary>
        /// 用ExecStatisData，更新TargetQty/TargetAmt
        /// </summary>
        public void OnUpdateQtys()
        {
            // Progress is filled quantity over TargetQty, for example 2500 / 10000 = 0.25. When
            // TargetAmt is also positive, the amount ratio assigned second replaces it. Without
            // ExecStatisData, progress is 0.
            double schedule = 0;

            if (TargetQty > 0)
            {
                schedule = ExecStatisData != null ? ExecStatisData.FilledQty / ((double)TargetQty) : 0;
            }

            if (TargetAmt > 0)
            {
                schedule = ExecStatisData != null ? ExecStatisData.FillAmount / TargetAmt : 0;
            }

            // Progress is stored before the remain flag and light, because CheckTradeRemainEnable
            // reads the Percent just set.
            this.ArcProgressViewModel.Percent = schedule;
            IsRemainTradeEnable = CheckTradeRemainEnable();
            WrapStatus = CheckWrapStatus();
            if (TargetAmt > 0)
            {
                // An amount remainder is shown only when nothing is pending, for example 120000 −
                // 30000 = 90000 followed by the unit resource; otherwise a cannot-calculate text
                // appears. A quantity remainder subtracts both filled and pending quantity.
                if (ExecStatisData != null && ExecStatisData.PendingQty == 0)
                {
                    RemainTextForToolTip = (TargetAmt - ExecStatisData.FillAmount) + ResourcesHelper.GetResource("Res_Element");
                }
                else
                {
                    RemainTextForToolTip = ResourcesHelper.GetResource("Res_TheRemainingAmountCannotBeAccuratelyCalculatedForTheTimeBeing");
                }
            }
            else if (TargetQty > 0)
            {
                RemainTextForToolTip = ExecStatisData != null ? (TargetQty - ExecStatisData.FilledQty - ExecStatisData.PendingQty) + ResourcesHelper.GetResource("Res_Shares") : ResourcesHelper.GetResource("Res_TheRemainingQuantityCannotBeCalculatedTemporarily");
            }
            else
            {
                RemainTextForToolTip = 0.ToString();
            }
        }

        private string _SourceFileName = string.Empty;
        /// <summary>
        /// 来源文件名 比如批量下单 
        /// </summary>
        public string SourceFileName
        {
            get { return _SourceFileName; }
            set
            {
                if (_SourceFileName != value)
                {
                    _SourceFileName = value;
                    OnPropertyChanged(nameof(SourceFileName));
                }
            }
        }
        #endregion

        #region instance
        /// <summary>
        /// Sets up the instance: subscribes to execution updates, creates the parameter, progress
        /// and helper objects, and routes selected property changes to refreshes queued on the
        /// dispatcher. It then starts with an empty statistics object and seeds
        /// CalRemainQtyParamDic.
        /// </summary>
        public AlgoInstanceViewModel() : base(StrategyType.Alog)
        {
            ExecStatisDataUpdateEvent += AlgoInstanceViewModel_ExecStatisDataUpdateEvent;
            // 设置子项
            AlgoParam = new AlgoParamViewModel();
            // The two progress arcs are built with the same arguments, one for the instance and
            // one for the merged table. Both exist before any handler can call OnUpdateQtys.
            ArcProgressViewModel = new ArcProgressViewModel(10, 18);
            MergeArcProgressViewModel = new ArcProgressViewModel(10, 18);
            UniversalHelper = new UniversalInstanceHelper(this);
            // Each branch queues its work with BeginInvoke, so setters return at once and the
            // refresh runs later on the UI thread, whatever thread raised the change.
            PropertyChanged += (sender, arg) =>
            {
                if (arg.PropertyName == nameof(InstanceID))
                {
                    // The extra view model follows the instance id, but only if it already exists.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (InstanceExtraViewModel != null)
                        {
                            InstanceExtraViewModel.InstanceID = InstanceID;
                        }
                    });
                }
                else if (arg.PropertyName == nameof(AlgoOutputParam))
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (InstanceExtraViewModel != null)
                        {
                            InstanceExtraViewModel.AlgoOutputParam = AlgoOutputParam;
                        }
                    });
                }
                else if (arg.PropertyName == nameof(TargetQty) || arg.PropertyName == nameof(TargetAmt))
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        OnUpdateQtys();
                    });
                }
                else if (arg.PropertyName == nameof(Status))
                {
                    // A status change refreshes the remain flag and the light, then schedules the
                    // abnormal-stop alert check.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        IsRemainTradeEnable = CheckTradeRemainEnable();
                        WrapStatus = CheckWrapStatus();
                        OnShowAlgoAlert();
                    });
                }
                else if (arg.PropertyName == nameof(Message))
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        StrategyMessageToIndicatorConverter messageConverter = new StrategyMessageToIndicatorConverter();
                        // The converter is called directly with null arguments rather than through
                        // a binding, and its result is cast to MessageLevel.
                        MsgLevel = (MessageLevel)messageConverter.Convert(Message, null, null, null);
                    });
                }
                else if (arg.PropertyName == nameof(Account) || arg.PropertyName == nameof(AccountType))
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // 账户描述
                        var acctModel = CATSAccountInfoAdapter.GetModelAccount(Account, AccountType);
                        // When no account model is found, the remark part is left empty but the
                        // separators remain.
                        if (acctModel != null)
                        {
                            AcctDesc = $"{Account}  [{AccountType}]  {acctModel.Remark}";
                        }
                        else
                        {
                            AcctDesc = $"{Account}  [{AccountType}]  ";
                        }
                        // AcctDescEx is recomputed only on Account or AccountType changes, so a
                        // later SourceID change alone does not refresh it.
                        AcctDescEx = $"{Account}  [{AccountType}]  {SourceID}";
                    });
                }
            };

            // ExecStatisData starts with a NaN average price before any statistics arrive.
            ExecStatisData = new StrategyExecStatisDataViewModel();
            ExecStatisData.AvgFilledPrice = new UIPrice(Double.NaN);

            InitCalRemainQtyParamDic();
        }

        /// <summary>
        /// Matches when the message contains both "by itself" and "link" in any letter case.
        /// </summary>
        private bool IsNeedAlertMessage(string msg)
        {
            return msg.ToLower().Contains("by itself") && msg.ToLower().Contains("link");
        }

        private void OnShowAlgoAlert()
        {
            // Waits two seconds on a task continuation, then re-reads status and Message. Only a
            // stop that still shows code 3 with a matching message raises a local alert naming
            // account, symbol and completion ratio.
            Task.Delay(2 * 1000).ContinueWith((x) => // 延迟2秒
            {
                int status = CheckWrapStatus();
                if (status == 3 && IsNeedAlertMessage(Message)) //仅考虑停止时的报警
                {
                    string message = $"{ResourcesHelper.GetResource("Res_AlgorithmStoppedAbnormally")}" + $"{ResourcesHelper.GetResource("Res_Comma")}" + $"{ResourcesHelper.GetResource("Res_Account")}" + $"{ResourcesHelper.GetResource("Res_Colon")}" + this.AccountType + "_" + this.Account + $"{ResourcesHelper.GetResource("Res_Comma")}" + $"{ResourcesHelper.GetResource("Res_Code")}" + $"{ResourcesHelper.GetResource("Res_Colon")}" + this.SymbolFull + $"{ResourcesHelper.GetResource("Res_Comma")}" + $"{ResourcesHelper.GetResource("Res_CompletionRatio")}" + $"{ResourcesHelper.GetResource("Res_Colon")}" + this.ArcProgressViewModel.Percent;
                    ClientAlertManager.Singleton.AppendLocalAlert(message, "");
                }
            });
        }

        /// <summary>
        /// Under the view's SyncObject lock the source rows are snapshotted. With two or more rows
        /// they are merged into ExecStatisData, while a single row leaves ExecStatisData as it is.
        /// Progress is refreshed after the lock is released.
        /// </summary>
        private void AlgoInstanceViewModel_ExecStatisDataUpdateEvent(object sender, EventArgs e)
        {
            if (this.ExecStatisDataView != null)
            {
                lock (ExecStatisDataView.SyncObject)
                {
                    List<StrategyExecStatisDataViewModel> snapshotDataViewModels = ExecStatisDataView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                    if (snapshotDataViewModels != null && snapshotDataViewModels.Count > 1)
                    {
                        ExecStatisData = StrategyExecStatisDataViewModel.MergeExecStatisData(snapshotDataViewModels);
                    }
                }
            }

            OnUpdateQtys();
        }

        /// <summary>
        /// Created in the constructor around this instance.
        /// </summary>
        private UniversalInstanceHelper UniversalHelper { get; set; }
        #endregion

        #region api
        /// <summary>
        /// Start and stop are handed to CATSAlgoAdapterEx, which reports the outcome through the
        /// callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
            => CATSAlgoAdapterEx.DoStart(this, callback);

        protected override void DoStop(Action<bool, string> callback)
            => CATSAlgoAdapterEx.DoStop(this, callback);

        /// <summary>
        /// Fails through the callback without calling the adapter when the algo cannot pause or the
        /// instance is already paused.
        /// </summary>
        protected override void DoPause(Action<bool, string> callback)
        {
            if(AlgoHelper.GetInstance().IsSupportPause(AlgoParam.AlgoId))
            {
                if(!IsPaused)
                {
                    CATSAlgoAdapterEx.DoPause(this, callback);
                }
                else
                {
                    callback?.Invoke(false, "instance has been paused");
                }
            }
            else
            {
                callback?.Invoke(false, "instance does not support pausing");
            }
        }

        /// <summary>
        /// Mirror of DoPause: resumes only a paused instance whose algo supports pausing.
        /// </summary>
        protected override void DoResume(Action<bool, string> callback)
        {
            if(AlgoHelper.GetInstance().IsSupportPause(AlgoParam.AlgoId))
            {
                if(IsPaused)
                {
                    CATSAlgoAdapterEx.DoResume(this, callback);
                }
                else
                {
                    callback?.Invoke(false, "instance is running");
                }
            }
            else
            {
                callback?.Invoke(false, "instance does not support pausing");
            }
        }

        /// <summary>
        /// Also used by UpdateCreditCloseInstanceCommand's CanExecute.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.SentInstruction && IsSupportModify;
        }
        #endregion

        #region IPausableStrategyViewModel
        private bool _IsPaused = false;

        public bool IsPaused
        {
            get { return _IsPaused; }
            set
            {
                if(_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged(nameof(IsPaused));
                }
            }
        }

        private ICommand _pauseresumecommand = null;
        public ICommand PauseResumeCommand
        {
            get
            {
                if(_pauseresumecommand == null)
                {
                    // The parameter's string form, parsed as a boolean, decides whether failures
                    // are shown; null means silent. The direction follows IsPaused, which the
                    // commands here read but never set.
                    _pauseresumecommand = new RelayCommand((param) =>
                        {
                            bool showerrmsg = false;
                            if(param != null)
                            {
                                showerrmsg = param.ToString().ToBoolean(false);
                            }
                            if(Status == StrategyStatus.SentInstruction)
                            {
                                if(IsPaused)
                                {
                                    // These calls resolve to the private bool overloads, which
                                    // skip the support checks of the overridden DoPause and
                                    // DoResume; CanExecute covers that by requiring
                                    // IsSupportPause.
                                    DoResume(showerrmsg);
                                }
                                else
                                {
                                    DoPause(showerrmsg);
                                }
                            }
                        },
                        (param) =>
                        {
                            return IsOperating == false && CanPauseResume(param);
                        }
                    );
                }
                return _pauseresumecommand;
            }
        }

        /// <summary>
        /// True only for a sent instance whose algo supports pausing.
        /// </summary>
        public bool CanPauseResume(object param)
        {
            if(Status == StrategyStatus.SentInstruction && IsSupportPause)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Failure messages are shown only when requested, through the UI dispatcher; success is
        /// silent.
        /// </summary>
        private void DoPause(bool showErrmsg = false)
        {
            CATSAlgoAdapterEx.DoPause(this, (ret, msg) =>
            {
                if(showErrmsg && !ret)
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                    });
                }
            });
        }

        private void DoResume(bool showErrmsg = false)
        {
            CATSAlgoAdapterEx.DoResume(this, (ret, msg) =>
            {
                if(showErrmsg && !ret)
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                    });
                }
            });
        }
        #endregion
    }
}
