/*
 * Base view model for a page that turns a list of per-account position targets into strategy
 * instances. A derived class supplies PositionAdjustInfo, and its TradeSide decides which strategy
 * types are offered. Picking a type builds an empty parameter view model, and for algo parameters
 * a start time already in the past is moved to now. AddCommand checks every target row, then
 * builds one instance per row with a positive quantity. Participation values are scaled by each
 * row's share of the total. The instances are then started or just registered, and the page
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.Algo
{
    /// <summary>
    /// 用于帐户仓位调整页面的ViewModel
    /// </summary>
    public abstract class AlgoAccountPositionAdjustViewModel : CloseableViewModel
    {
        /// <summary>
        /// Supplied by the derived class. The base constructor reads it and subscribes to it, so it
        /// must return a usable object before the derived constructor body runs. It is disposed
        /// when the page requests closing.
        /// </summary>
        public abstract AlgoAccountPositionAdjustInfo PositionAdjustInfo { get; }

        /// <summary>
        /// A 在 B 之前
        /// 例如24个时段  
        /// 1表示：非深沪的所有时段（每周：7:00~次7:00 24时）**
        /// A表示：非深沪的日盘时段（每周二至周六：7:00 - 15:00 09:00-15:30和21:00-次日3:00）
        /// C表示：非深沪的夜盘时段（每周二至周六：21:00 - 次日3:00 和 每周一至周五次日3:30-7:00）
        /// 2表示：仅深沪的所有时段（每周：7:30~次7:30 24时）
        /// B表示：仅深沪的日盘时段（每周周二至周六：7:30  至 15:30）
        /// D表示：仅深沪的夜盘时段（每周周二至周六：21:00~ 次日3:00 和 每周周一至周五：次日3:30 至 7:30）
        /// </summary>
        private IEnumerable<string> _TradeSideList;
        /// <summary>
        /// Filled once in the constructor with the six codes, in the order described above; only
        /// derived classes may replace it.
        /// </summary>
        public IEnumerable<string> TradeSideList
        {
            get
            {
                return _TradeSideList;
            }
            protected set
            {
                if (_TradeSideList != value)
                {
                    _TradeSideList = value;
                    OnPropertyChanged("TradeSideList");
                }
            }
        }

        /// <summary>
        /// Rebuilt by ResetStrategyTypes from OnlyStrategyType and PositionAdjustInfo.TradeSide;
        /// the first entry becomes the default selection.
        /// </summary>
        private List<StrategyType> _StrategyTypeAcceptList;
        /// <summary>
        /// 可选的策略
        /// </summary>
        public List<StrategyType> StrategyTypeAcceptList
        {
            get
            {
                return _StrategyTypeAcceptList;
            }
            set
            {
                if (_StrategyTypeAcceptList != value)
                {
                    _StrategyTypeAcceptList = value;
                    OnPropertyChanged("StrategyTypeAcceptList");
                }
            }
        }

        /// <summary>
        /// Every change raises PropertyChanged, which this class's own handler uses to replace
        /// StrategyParamVM with a fresh empty one.
        /// </summary>
        private StrategyType? _CurrentSelectedStrategyType;
        /// <summary>
        /// 当前选中的策略类型
        /// </summary>
        public StrategyType? CurrentSelectedStrategyType
        {
            get
            {
                return _CurrentSelectedStrategyType;
            }
            set
            {
                if (_CurrentSelectedStrategyType != value)
                {
                    _CurrentSelectedStrategyType = value;
                    OnPropertyChanged("CurrentSelectedStrategyType");
                }
            }
        }

        /// <summary>
        /// Typed as object because DoAddInstance accepts an AlgoParamViewModel, SPParamViewModel or
        /// SingleOrderStrategyParamViewModelEx here; any other non-null type makes instance
        /// building throw.
        /// </summary>
        private object _StrategyParamVM;
        /// <summary>
        /// 当前选中的策略参数ViewModel
        /// </summary>
        public object StrategyParamVM
        {
            get
            {
                return _StrategyParamVM;
            }
            set
            {
                if (_StrategyParamVM != value)
                {
                    // Detach from the previous algo parameters first, so a replaced view model no
                    // longer triggers the start-time adjustment.
                    if (_StrategyParamVM != null && _StrategyParamVM is AlgoParamViewModel)
                    {
                        ((AlgoParamViewModel)_StrategyParamVM).PropertyChanged -= _AlgoParam_PropertyChanged;
                    }

                    _StrategyParamVM = value;
                    OnPropertyChanged("StrategyParamVM");

                    if (_StrategyParamVM != null && _StrategyParamVM is AlgoParamViewModel)
                    {
                        ((AlgoParamViewModel)_StrategyParamVM).PropertyChanged += _AlgoParam_PropertyChanged;
                    }

                    // Single-order parameters get AllowPendingLastOrder = true and NumReplace = 0
                    // every time they are assigned, overriding whatever the new view model held.
                    if(_StrategyParamVM!=null && _StrategyParamVM is SingleOrderStrategyParamViewModelEx)
                    {
                        ((SingleOrderStrategyParamViewModelEx)_StrategyParamVM).AllowPendingLastOrder = true;
                        ((SingleOrderStrategyParamViewModelEx)_StrategyParamVM).NumReplace = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Read only inside ResetStrategyTypes, so changing it later has no effect until TradeSide
        /// changes again.
        /// </summary>
        private StrategyType? _OnlyStrategyType = null;
        /// <summary>
        /// 用户选择策略时的限制，如果非空，则表示只能选择特定的策略
        /// </summary>
        public StrategyType? OnlyStrategyType
        {
            get
            {
                return _OnlyStrategyType;
            }
            set
            {
                if (_OnlyStrategyType != value)
                {
                    _OnlyStrategyType = value;
                    OnPropertyChanged("OnlyStrategyType");
                }
            }
        }
        /// <summary>
        /// 是否可以更改策略类型
        /// </summary>
        private bool _CanChangeStrategyType = true;
        /// <summary>
        /// Kept by ResetStrategyTypes: false whenever OnlyStrategyType is set, true otherwise.
        /// </summary>
        public bool CanChangeStrategyType
        {
            get
            {
                return _CanChangeStrategyType;
            }
            set
            {
                if (_CanChangeStrategyType != value)
                {
                    _CanChangeStrategyType = value;
                    OnPropertyChanged("CanChangeStrategyType");
                }
            }
        }

        /// <summary>
        /// Copied to every built instance as SourceGroup, and to algo instances as SourceFileName.
        /// </summary>
        private string _FileName = string.Empty;
        /// <summary>
        /// 导入的文件名
        /// </summary>
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        private ICommand _addcommand;
        /// <summary>
        /// 添加策略实例的命令
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    // The command parameter "true" starts the instances; any other string or null
                    // only adds them. CanExecute is always true, because the checks happen inside
                    // DoAddInstance.
                    _addcommand = new RelayCommand(
                        o => DoAddInstance(((string)o) == "true" ? true : false),
                        o => true
                        );
                }
                return _addcommand;
            }
        }

        /// <summary>
        /// Stays empty when the constructor receives null; it is stamped onto every built instance.
        /// </summary>
        public string SourceChannel { get; private set; } = string.Empty;

        public AlgoAccountPositionAdjustViewModel(string sourceChannel, StrategyType? onlyStrategyType = null)
        {
            if (sourceChannel != null)
            {
                this.SourceChannel = sourceChannel;
            }
            // OnlyStrategyType must be set before ResetStrategyTypes runs below, since it
            // restricts the candidate list.
            this.OnlyStrategyType = onlyStrategyType;
            this.TradeSideList = new List<string>()
            {
                "1",
                "A",
                "C",
                "2",
                "B",
                "D"
            };

            // Both handlers are attached before the reset, so the selection the reset makes
            // already builds its parameter view model.
            this.PropertyChanged += AlgoAccountPositionAdjustViewModel_PropertyChanged;
            this.RequestClosing += AlgoAccountPositionAdjustViewModel_RequestClosing;

            this.PositionAdjustInfo.PropertyChanged += PositionAdjustInfo_PropertyChanged;

            // If TradeSide is still empty here, nothing is computed and the accept list stays null
            // until TradeSide is set.
            this.ResetStrategyTypes();
        }

        private void AlgoAccountPositionAdjustViewModel_PropertyChanged(
            object sender,
            PropertyChangedEventArgs e
            )
        {
            if (e.PropertyName == "CurrentSelectedStrategyType")
            {
                // A cleared selection drops the parameters. Any other selection replaces them with
                // an empty set for that type, discarding values the user entered.
                if (!this.CurrentSelectedStrategyType.HasValue)
                {
                    this.StrategyParamVM = null;
                }
                else
                {
                    this.StrategyParamVM = StrategyUtils.CreateEmptyParamVM(
                        this.CurrentSelectedStrategyType.Value);
                }
            }
        }

        private void PositionAdjustInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TradeSide")
            {
                this.ResetStrategyTypes();
            }
        }

        /// <summary>
        /// Example: a buy TradeSide with no OnlyStrategyType keeps Alog, SingleOrder and
        /// Buy_ScanOrder, each only if StrategyPrivileges marks it visible. Sell_ScanOrder is
        /// always dropped in that case.
        /// </summary>
        private void ResetStrategyTypes()
        {
            // An empty TradeSide leaves the previous list and selection untouched.
            if (String.IsNullOrEmpty(this.PositionAdjustInfo.TradeSide))
            {
                return;
            }
            if (this.OnlyStrategyType != null)
            {
                this.CanChangeStrategyType = false;
            }
            else
            {
                this.CanChangeStrategyType = true;
            }
            var tmpTypes = this.OnlyStrategyType == null ? new List<StrategyType>()
            {
                StrategyType.Alog,
                StrategyType.SingleOrder,
                StrategyType.Buy_ScanOrder,
                StrategyType.Sell_ScanOrder
            } :
            new List<StrategyType>()
            {
                this.OnlyStrategyType.Value
            };

            this.StrategyTypeAcceptList = tmpTypes.Where(x =>
            {
                // The direction is recomputed for each candidate; it depends only on TradeSide, so
                // it gives the same answer each time.
                bool isBuy = WHelper.IsBuyTradeSide(this.PositionAdjustInfo.TradeSide);
                if (x == StrategyType.Sell_ScanOrder && isBuy)
                {
                    //买入交易方向不支持卖出目标
                    return false;
                }
                else if (x == StrategyType.Buy_ScanOrder && !isBuy)
                {
                    //卖出交易方向不支持买入目标
                    return false;
                }
                StrategyPrivileges p = new StrategyPrivileges(x);
                return p.IsVisible;
            }).ToList();
            if (this.StrategyTypeAcceptList.Count > 0)
            {
                // A selection that is still in the new list is kept together with its parameters;
                // otherwise the first allowed type is chosen.
                if (!this.CurrentSelectedStrategyType.HasValue ||
                    !this.StrategyTypeAcceptList.Contains(this.CurrentSelectedStrategyType.Value))
                {
                    this.CurrentSelectedStrategyType = this.StrategyTypeAcceptList[0];

                    // The selection change above has already built parameters through the handler;
                    // this assignment replaces them with another empty set of the same type.
                    this.StrategyParamVM = StrategyUtils.CreateEmptyParamVM(
                        this.CurrentSelectedStrategyType.Value);
                }
            }
            else
            {
                // With no allowed type, both are cleared, and DoAddInstance will then stop at its
                // missing-strategy check.
                this.CurrentSelectedStrategyType = null;
                this.StrategyParamVM = null;
            }
        }

        private void AlgoAccountPositionAdjustViewModel_RequestClosing(
            object sender,
            EventArgs e
            )
        {
            // Handlers on PositionAdjustInfo are not detached here; only Dispose is called.
            this.PositionAdjustInfo.Dispose();
        }

        /// <summary>
        /// 修改起始时间，如果是现在之前的，则改为现在
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _AlgoParam_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replacement of the whole InputParam list is watched, not edits to single
            // parameter values.
            if (e.PropertyName == "InputParam")
            {
                AlgoParamViewModel AlgoParam = sender as AlgoParamViewModel;
                if (AlgoParam != null && AlgoParam.InputParam != null)
                {
                    foreach (var p in AlgoParam.InputParam)
                    {
                        if (p.ParamName == "startTime" || p.ParamName == "beginTime")
                        {
                            try
                            {
                                if (p is DateTimeHMAlgoParam || p is DateTimeHMSAlgoParam)
                                {
                                    // For date-time parameters the full date and time is compared,
                                    // so a time earlier today becomes the current moment.
                                    if ((DateTime)p.Value <= DateTime.Now)
                                    {
                                        p.Value = DateTime.Now;
                                    }
                                }
                                else if (p is IntegerAlgoParam) //HHmmss
                                {
                                    // HHmmss parsed as a number drops the leading zero. At
                                    // 10:15:20 now is 101520, so a stored 93000 (09:30:00) is
                                    // raised to 101520.
                                    long now = long.Parse(DateTime.Now.ToString("HHmmss"));
                                    if ((long)p.Value < now)
                                    {
                                        p.Value = now;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WHelper.AppendEventLog(Const.LogLevel.Error,
                                    "Exception : {0} \r\n{1}", ex.Message, ex.StackTrace);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加并启动策略实例
        /// </summary>
        private void DoAddInstance(bool start)
        {
            // The checks run in this order, and the first failure shows a reminder and returns
            // without building anything.
            if (this.PositionAdjustInfo.TargetInfos.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    Res.Res_PleaseUploadTheAccountNoListWhichNeedToTrade,
                    Res.Res_Remind,
                    true);
                return;
            }

            // Every target account must pass the login check; the message lists the account number
            // of each one that fails.
            var notLoggnedIn = this.PositionAdjustInfo.TargetInfos.Where(x =>
            {
                return !CATSAccountInfoAdapter.IsAccountValide(x.Acct, x.AcctType);
            }).ToList();
            if(notLoggnedIn.Count>0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFollowingAccountIsNotLoggedIn", WordsType.Sentence, null) + $"\r\n{string.Join("\r\n", notLoggnedIn.Select(x => x.Acct).ToList())}",
                   Res.Res_Remind,
                   true);
                return;
            }

            if (this.PositionAdjustInfo.TargetInfos.Exists(x => string.IsNullOrEmpty(x.SymbolFull)))
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    Res.Res_PleaseSelectTradeUnderlying,
                    Res.Res_Remind,
                    true);
                return;
            }

            if (this.PositionAdjustInfo.TargetInfos.Exists(x => string.IsNullOrEmpty(x.TradeSide)))
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    Res.Res_PleaseSelectTheTradingDirection,
                    Res.Res_Remind,
                    true);
                return;
            }

            // Happens when ResetStrategyTypes found no allowed type.
            if (this.StrategyParamVM == null)
            {
                MessageBoxUtils.WPFMessageBox.Show(
                    Res.Res_NoSuitableStrategyCanBeUsed,
                    Res.Res_Remind,
                    true);
                return;
            }

            // Only algo parameters have a validity check; SP and single-order parameters skip it.
            if (this.StrategyParamVM is AlgoParamViewModel)
            {
                if (!((AlgoParamViewModel)this.StrategyParamVM).IsValid)
                {
                    MessageBoxUtils.WPFMessageBox.Show(
                        Res.Res_PleaseSelectAlgoType,
                        Res.Res_Remind,
                        true);
                    return;
                }
            }

            // Each row's account type must suit its symbol; the failing accounts are listed by
            // account number.
            var inconsistent = this.PositionAdjustInfo.TargetInfos
                .Where(x => !WHelper.CheckAccountAndSymbolConsistency(x.AcctType, x.SymbolFull))
                .ToList();
            if (inconsistent.Count > 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheFollowingAccountIsNotTheTargetAccountTypeAndCannotBeTraded", WordsType.Sentence, null) + $"\r\n{string.Join("\r\n", inconsistent.Select(x => x.Acct).ToList())}",
                   Res.Res_Remind,
                   true);
                return;
            }
            // The total counts only positive targets, the same ones instances are built for, so
            // the scaled shares of the built instances add up to the rate entered.
            long totalTargetQty = this.PositionAdjustInfo.TargetInfos.Where(x => x.TargetQty > 0L).Sum(x => x.TargetQty);
            // Rows with zero or negative TargetQty get no instance. Example: targets 300, 100 and
            // 0 give a total of 400 and two instances.
            var list = this.PositionAdjustInfo.TargetInfos.Where(x => x.TargetQty > 0L).Select(x =>
            {
                StrategyInstanceViewModel instance;
                if (this.StrategyParamVM is AlgoParamViewModel)
                {
                    string participateRateKey = "participateRate";
                    string participateRateThresholdsKey = "participateRateThresholds";
                    instance = new AlgoInstanceViewModel()
                    {
                        TargetQty = x.TargetQty,
                    };
                    // Each row gets its own parameter list, filled from Copy() of each parameter
                    // on the page. The scaling below writes to that list, not to the page's
                    // parameters.
                    AlgoParamViewModel paramVM = new AlgoParamViewModel();
                    paramVM.SelectAlgoByID(((AlgoParamViewModel)this.StrategyParamVM).AlgoId, false);
                    // Whatever SelectAlgoByID loaded is cleared, so only the page's parameters
                    // remain.
                    paramVM.InputParam.Clear();
                    paramVM.InputParam.AddRange(((AlgoParamViewModel)this.StrategyParamVM).InputParam.Select(y => y.Copy()).ToList());
                    var participateRate = paramVM.InputParam.FirstOrDefault(y => y.ParamName == participateRateKey);
                    if (participateRate != null && participateRate is PercentageAlgoParam && totalTargetQty>0)
                    {
                        // Example: a rate of 0.2 with targets 300 and 100 out of 400 becomes 0.15
                        // and 0.05, which add back to 0.2.
                        participateRate.Value = (double)participateRate.Value * x.TargetQty / totalTargetQty;
                    }
                    var participateRateThresholds = paramVM.InputParam.FirstOrDefault(y => y.ParamName == participateRateThresholdsKey);
                    if (participateRateThresholds != null && participateRateThresholds is StringAlgoParameter && totalTargetQty>0)
                    {
                        string data = (string)participateRateThresholds.Value;
                        if(!string.IsNullOrEmpty(data))
                        {
                            // Thresholds are comma-separated and trimmed. They are rescaled only
                            // when every part parses as a double; otherwise the string is kept as
                            // entered.
                            var l= data.Split(",".ToCharArray()).Select(y => y.Trim()).ToList();
                            if(l.All(y=>y.IsDouble()))
                            {
                                // Example: "0.1, 0.2" with a 300/400 share becomes
                                // "0.0750,0.1500", formatted to four decimals.
                                participateRateThresholds.Value = string.Join(",", l.Select(y => (y.ToDouble(-1) * x.TargetQty / totalTargetQty).ToString("f4")).ToList());
                            }
                        }
                    }
                    ((AlgoInstanceViewModel)instance).AlgoParam = paramVM;
                    ((AlgoInstanceViewModel)instance).SourceFileName = this.FileName;
                }
                else if (this.StrategyParamVM is SPParamViewModel)
                {
                    // The buy/sell instance type is chosen from the page-level
                    // PositionAdjustInfo.TradeSide, not from this row's TradeSide.
                    if (WHelper.IsBuyTradeSide(this.PositionAdjustInfo.TradeSide))
                    {
                        instance = new SPMRViewModel();
                    }
                    else
                    {
                        instance = new SPMCViewModel();
                    }
                    ((SPViewModel)instance).TargetQty = x.TargetQty;
                    ((SPParamViewModel)this.StrategyParamVM).CopyTo(
                        ((SPViewModel)instance).InputParam);
                    if (totalTargetQty > 0L)
                    {
                        ((SPViewModel)instance).InputParam.SPBL = ((SPViewModel)instance).InputParam.SPBL * x.TargetQty / totalTargetQty;
                    }
                }
                else if (this.StrategyParamVM is SingleOrderStrategyParamViewModelEx)
                {
                    // Single-order parameters are copied unchanged; they get no quantity-based
                    // scaling.
                    instance = new SingleOrderStrategyInstanceViewModel();
                    ((SingleOrderStrategyInstanceViewModel)instance).TargetQty = x.TargetQty;
                    ((SingleOrderStrategyParamViewModelEx)this.StrategyParamVM).CopyTo(
                        ((SingleOrderStrategyInstanceViewModel)instance).Param);
                }
                else
                {
                    // ToList runs this selector for every row before any instance is started or
                    // added, so this exception stops the whole batch.
                    throw new Exception("");
                }
                // Row fields are applied to every instance type the same way, after the
                // type-specific setup.
                instance.Account = x.Acct;
                instance.AccountType = x.AcctType;
                instance.SymbolFull = x.SymbolFull;
                instance.TradeSide = x.TradeSide;
                instance.SourceGroup = this.FileName;
                instance.SourceChannel = this.SourceChannel;
                return instance;
            }).ToList();

            if (list.Count > 0)
            {
                if (start)
                {
                    // Starting is handed over as one batch to StartInstances.
                    StrategyInstanceOperateUtils.StartInstances(list);
                }
                else
                {
                    foreach (var x in list)
                    {
                        // Alog instances are registered with both factories; every other type only
                        // with StrategyViewModelFactory.
                        if (x.StrategyType == StrategyType.Alog)
                        {
                            StrategyViewModelFactoryEx.GetInstance().AddStrategy(x);
                        }
                        StrategyViewModelFactory.GetInstance().AddStrategy(x);
                    }
                }
                // The page closes only after instances were handed over; a failed check keeps it
                // open.
                this.CloseCommand.Execute(null);
            }
            else
            {
                // Reached when no row has a positive target quantity.
                MessageBoxUtils.WPFMessageBox.Show(
                    Res.Res_TheCalculatedTargetQuantityOfEntrustmentIs0AndItIsNotNecessaryTo,
                    Res.Res_Remind,
                    true);
            }
        }
    }
}
