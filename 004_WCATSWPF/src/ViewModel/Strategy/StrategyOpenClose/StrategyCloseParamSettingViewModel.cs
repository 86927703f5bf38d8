/*
 * Backs the dialog for editing one position's close settings: a strategy type chosen from those
 * the user may see, that type's parameter view model, two take-profit conditions, one stop-loss
 * condition and an optional whole-position close condition. Callers construct it, load values with
 * InitSettingParam and InitTotalParam, show it, and read the values back with GetSettingParam and
 * GetTotalParam after ConfirmEvent. Rates are fractions in the parameter objects but percentages
 * on the edit objects, so loading multiplies by 100 and saving divides by 100. Changing
 * SelectedStrategyType replaces StrategyParamVM with a new empty view model for the new type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel;
using static System.Globalization.CultureInfo;
namespace WCATSWPF.ViewModel.Strategy.StrategyOpenClose
{
    /// <summary>
    /// 策略条件参数设置vm
    /// </summary>
    public class StrategyCloseParamSettingViewModel : CloseableViewModel
    {       
         /// <summary>
         /// Starts at the enum's default value, so setting that same value later does not run
         /// OnStrategyTypeChanged.
         /// </summary>
         private StrategyType _SelectedStrategyType;

        /// <summary>
        /// 可平仓策略类型集合
        /// </summary>
        public List<StrategyType> StrategyTypeAcceptList { get; set; }

        /// <summary>
        /// 当前选中的策略类型
        /// </summary>
        public StrategyType SelectedStrategyType
        {
            get
            {
                return _SelectedStrategyType;
            }
            set
            {
                // Any actual change discards the current parameter view model. Code that loads
                // saved parameters must therefore set the type first and assign StrategyParamVM
                // afterwards.
                if (_SelectedStrategyType != value)
                {
                    _SelectedStrategyType = value;
                    OnPropertyChanged("SelectedStrategyType");
                    OnStrategyTypeChanged();
                }
            }
        }

        /// <summary>
        /// Holds whichever type-specific view model matches SelectedStrategyType. GetSettingParam
        /// casts it back according to that type.
        /// </summary>
        private object _StrategyParamVM;

        /// <summary>
        /// 当前策略参数设置VM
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
                    _StrategyParamVM = value;
                    OnPropertyChanged("StrategyParamVM");
                }
            }
        }

        /// <summary>
        /// 止盈条件1
        /// </summary>
        public EditPositionCloseCondition ProfitCondition1 { get; private set; }

        /// <summary>
        /// 止盈条件2
        /// </summary>
        public EditPositionCloseCondition ProfitCondition2 { get; private set; }

        /// <summary>
        /// 止损条件
        /// </summary>
        public EditPositionCloseCondition LossCondition { get; private set; }


        /// <summary>
        /// Stays null unless InitTotalParam receives a condition, in which case GetTotalParam
        /// returns null.
        /// </summary>
        private EditPositionTotalCloseCondition _TotalCloseCondition;

        /// <summary>
        /// 整体平仓设置
        /// </summary>
        public EditPositionTotalCloseCondition TotalCloseCondition
        {
            get
            {
                return _TotalCloseCondition;
            }
            set
            {
                if(_TotalCloseCondition != value)
                {
                    _TotalCloseCondition = value;
                    this.OnPropertyChanged("TotalCloseCondition");
                }
            }
        }

        public event EventHandler ConfirmEvent;

        private System.Windows.Input.ICommand _ConfirmCommand;
        public System.Windows.Input.ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Raises ConfirmEvent before closing, so handlers can read the settings while
                    // the view model is still intact.
                    _ConfirmCommand = new WCATSWPF.Common.RelayCommand(param =>
                    {
                        this.ConfirmEvent?.Invoke(this, new EventArgs());
                        this.CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }

        public StrategyCloseParamSettingViewModel()
        {
            // Offers only the algo, sell scan order and single-order types, filtered by
            // StrategyPrivileges visibility. The list can end up empty.
            StrategyTypeAcceptList = new List<StrategyType>
            {
                StrategyType.Alog,
                StrategyType.Sell_ScanOrder,
                StrategyType.SingleOrder
            }.Where(x =>
            {
                var vm = new StrategyPrivileges(x);
                return vm.IsVisible;
            }).ToList();

            // The edit conditions exist from construction, so bindings have targets even before
            // InitSettingParam runs.
            ProfitCondition1 = new EditPositionCloseCondition();
            ProfitCondition2 = new EditPositionCloseCondition();
            LossCondition = new EditPositionCloseCondition();
        }

        #region //Public method

        /// <summary>
        /// 初始化平仓条件配置参数
        /// </summary>
        /// <param name="param"></param>
        public void InitSettingParam(StrategyCloseParam param)
        {
            // A null param leaves the constructed defaults in place.
            if (param != null)
            {

                var instrType = UniversalUtils.GetInstructionType(param.StrategyType, "2");
                if (instrType.HasValue)
                {
                    // Buy scan orders are edited as sell scan orders. The setter resets
                    // StrategyParamVM, and the switch below then replaces it with the parsed
                    // values.
                    if (instrType.Value == StrategyType.Buy_ScanOrder)
                    {
                        SelectedStrategyType = StrategyType.Sell_ScanOrder;
                    }
                    else
                    {
                        SelectedStrategyType = instrType.Value;
                    }

                    switch (SelectedStrategyType)
                    {
                        case StrategyType.Alog:
                            {
                                var algoParam = UniversalUtils.ToAlgoParam(param.StrategyParam);
                                this.StrategyParamVM = algoParam;
                            }
                            break;
                        case StrategyType.Buy_ScanOrder:
                        case StrategyType.Sell_ScanOrder:
                            {
                                var sp = UniversalUtils.ToSPParam(param.StrategyParam, SPParamType.SPMC);
                                var spMonitor = new SPParamViewModel(SPParamType.SPMC, new FocusManagerLogicBox());
                                sp.CopyTo(spMonitor);

                                this.StrategyParamVM = spMonitor;
                            }
                            break;
                        case StrategyType.SingleOrder:
                            {
                                var so = UniversalUtils.ToSingleOrderParam(param.StrategyParam);
                                SingleOrderStrategyParamViewModelEx so2 = new SingleOrderStrategyParamViewModelEx();
                                so.CopyTo(so2);
                                this.StrategyParamVM = so2;
                            }
                            break;
                        default:
                            break;
                    }

                    // StrategyParamVM can still be null here for two reasons: the setter did not
                    // fire because the type was unchanged, or the type has no parameter view
                    // model. This call fills in a default view model where the type has one.
                    if (StrategyParamVM == null)
                    {
                        OnStrategyTypeChanged();
                    }
                }
                else
                {
                    // An unrecognized type key falls back to algo with empty parameters. The
                    // explicit call covers the case where Alog was already selected and the setter
                    // skipped the reset.
                    SelectedStrategyType = StrategyType.Alog;
                    OnStrategyTypeChanged();
                }

                // A null condition leaves its edit object as it was.
                CopyToEdit(param.ProfitCondition1, ProfitCondition1);
                CopyToEdit(param.ProfitCondition2, ProfitCondition2);
                CopyToEdit(param.LossCondition, LossCondition);
            }
        }

        /// <summary>
        /// 初始化总平参数
        /// </summary>
        /// <param name="condition"></param>
        public void InitTotalParam(PositionTotalCloseCondition condition)
        {
            if (condition != null)
            {
                // Creates a new edit object on each call, replacing any earlier one.
                TotalCloseCondition = new EditPositionTotalCloseCondition();
                CopyToTotalEdit(condition, TotalCloseCondition);
            }
        }
        public StrategyCloseParam GetSettingParam()
        {
            StrategyCloseParam closeParam = new StrategyCloseParam();
            // Stores the type as its instruction key, the text form that InitSettingParam and
            // PositionMonitorItemEx parse back with GetInstructionType.
            closeParam.StrategyType = UniversalUtils.GetInstructionTypeKey(SelectedStrategyType);

            switch (SelectedStrategyType)
            {
                case StrategyType.Alog:
                    {
                        // The as casts give null when StrategyParamVM is not of the expected type.
                        // Types outside this switch leave StrategyParam null.
                        closeParam.StrategyParam = UniversalUtils.FromAlgoParam(StrategyParamVM as AlgoParamViewModel);
                    }
                    break;
                case StrategyType.Buy_ScanOrder:
                case StrategyType.Sell_ScanOrder:
                    {
                        closeParam.StrategyParam = UniversalUtils.FromSPParam(StrategyParamVM as SPParam);
                    }
                    break;
                case StrategyType.SingleOrder:
                    {
                        closeParam.StrategyParam = UniversalUtils.FromSingleOrderParam(StrategyParamVM as SingleOrderStrategyParamViewModel);
                    }
                    break;
            }
            // The loss condition's time text is built from its begin time only, while the profit
            // conditions use begin and end.
            closeParam.ProfitCondition1 = CreateCondition(ProfitCondition1);
            closeParam.ProfitCondition2 = CreateCondition(ProfitCondition2);
            closeParam.LossCondition = CreateCondition(LossCondition, true);
            return closeParam;
        }

        /// <summary>
        /// 获取总平参数
        /// </summary>
        /// <returns></returns>
        public PositionTotalCloseCondition GetTotalParam()
        {
            if(TotalCloseCondition != null)
            {
                var condition2 = new PositionTotalCloseCondition();
                CopyFromEdit(condition2, TotalCloseCondition);
                return condition2;
            }
            return null;
        }
        #endregion

        #region //private method
        /// <summary>
        /// 复制至编辑对象
        /// </summary>
        /// <param name="condition1"></param>
        /// <param name="condition2"></param>
        private void CopyToEdit(PositionCloseCondition condition1, EditPositionCloseCondition condition2)
        {
            if (condition1 != null && condition2 != null)
            {
                condition2.BeginTime = condition1.BeginTime;
                condition2.EndTime = condition1.EndTime;
                // Converts fractions to percentages; for example, 0.01 becomes 1.
                condition2.HundredProfitRate = condition1.ProfitRate * 100;
            }
        }

        private void CopyToTotalEdit(PositionTotalCloseCondition condition1, EditPositionTotalCloseCondition condition2)
        {
            if (condition1 != null && condition2 != null)
            {
                // Empty text maps to DateTime.MaxValue, which marks "no time". Otherwise
                // ParseExact gives today's date at that time (for example, 093000 becomes
                // 09:30:00) and throws on text not in HHmmss form.
                condition2.Time = !string.IsNullOrEmpty(condition1.HHmmssTime) ? DateTime.ParseExact(condition1.HHmmssTime, "HHmmss", InvariantCulture) : DateTime.MaxValue;
                condition2.HundredProfitRate = condition1.ProfitRate * 100;
                condition2.HundredLossRate = condition1.LossRate * 100;
            }
        }

        private void CopyFromEdit(PositionTotalCloseCondition condition1, EditPositionTotalCloseCondition condition2)
        {
            if (condition1 != null && condition2 != null)
            {
                // Reverses CopyToTotalEdit: MaxValue becomes empty text, and percentages become
                // fractions (for example, 1.5 becomes 0.015), with NaN kept as NaN.
                condition1.HHmmssTime = condition2.Time != DateTime.MaxValue ? condition2.Time.ToString("HHmmss") : string.Empty;
                condition1.ProfitRate = !double.IsNaN(condition2.HundredProfitRate) ? condition2.HundredProfitRate / 100 : double.NaN;
                condition1.LossRate = !double.IsNaN(condition2.HundredLossRate) ? condition2.HundredLossRate / 100 : double.NaN;
            }
        }

        /// <summary>
        /// 根据编辑对象创建止盈止损条件
        /// </summary>
        /// <param name="editCondition"></param>
        /// <returns></returns>
        private PositionCloseCondition CreateCondition(EditPositionCloseCondition editCondition, bool isLoss = false)
        {
            // A NaN rate means the condition was left blank, so no condition is created.
            if (editCondition == null || double.IsNaN(editCondition.HundredProfitRate))
            {
                return null;
            }
            // The rate is divided by 100 and turned into text with the current culture; for
            // example, 2 becomes 0.02.
            return StrategyOpenCloseUtils.CreateCondition(
                isLoss ? StrategyOpenCloseUtils.GetTimeText(editCondition.BeginTime) : StrategyOpenCloseUtils.GetTimeText(editCondition.BeginTime, editCondition.EndTime),
                (editCondition.HundredProfitRate / 100).ToString());
        }


        /// <summary>
        /// 当前策略类型切换时，设置对应的参数VM
        /// </summary>
        private void OnStrategyTypeChanged()
        {
            // Types without a parameter view model set StrategyParamVM to null.
            switch (SelectedStrategyType)
            {
                case StrategyType.Alog:
                    {
                        StrategyParamVM = new AlgoParamViewModel(null);
                    }
                    break;
                case StrategyType.Buy_ScanOrder:
                case StrategyType.Sell_ScanOrder:
                    {
                        StrategyParamVM = new SPParamViewModel(SPParamType.SPMC, new FocusManagerLogicBox());
                    }
                    break;
                case StrategyType.SingleOrder:
                    {
                        StrategyParamVM = new SingleOrderStrategyParamViewModelEx();
                    }
                    break;
                default:
                    StrategyParamVM = null;
                    break;
            }
        }
        #endregion
    }
}
