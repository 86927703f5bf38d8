/*
 * Restarts the remaining quantity of a batch of strategy instances with one shared set of
 * parameters, entered on a single page in a modal window. The constructor converts the instances
 * to instructions and narrows the offered strategy types by the trade sides and futures found
 * among them and by the user's privileges. It then selects the first allowed type. Changing the
 * selected type replaces the parameter view model with an empty one of the matching kind. Confirm
 * rewrites every instruction with the page parameters and the chosen type, keeping each one's own
 * hedge flag for algo and single-order, then validates the first instruction and, if it passes,
 * executes them all in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy {
    /// <summary>
    /// 批量重启策略实例的（订自主复制的策略剩余）的VM，与StrategyInstanceResetPricesViewModel区分，它是可以修改单个策略的参数，并重启，
    /// 本VM对应于批量重启一次性属性相同的策略，故参数都一样，故没有修改单个策略重启的功能，只有一行参数的设置，
    /// 本VM可重启的策略类型只有算法、SP、单账号
    /// </summary>
    public class StrategyBatchRestartWithSameParamViewModel : CloseableViewModel {
        /// <summary>
        /// The constructor is private, so ShowBatchRestartWindow is the only way to create this
        /// view model.
        /// </summary>
        private StrategyBatchRestartWithSameParamViewModel(IEnumerable<StrategyInstanceViewModel> instanceList, StrategyType? onlyStrategyType = null, bool recordChildRelationInfo = true) {
            this.Instructions = this.InitInstancesToInstructions(instanceList, recordChildRelationInfo);
            var unifyTradeSide = this.GetUnifyTradeSide(this.Instructions); //买卖边动情况
            var isHasFuture = this.HasFuture(this.Instructions); //是否有期货
            // A forced type cannot be changed in the view. It still goes through the side, future
            // and privilege filters below, so the list can end up empty.
            this.CanChangeStrategyType = !onlyStrategyType.HasValue;
            var strategyAcceptList = new List<StrategyType> { StrategyType.Alog, StrategyType.SingleOrder, StrategyType.Buy_ScanOrder, StrategyType.Sell_ScanOrder };
            if(onlyStrategyType.HasValue) {
                strategyAcceptList = new List<StrategyType> { onlyStrategyType.Value };
            }
            this.StrategyTypeAcceptList = strategyAcceptList.Where(
                (x) => {
                    // Examples: all buy with no futures keeps Alog, SingleOrder and Buy_ScanOrder;
                    // all sell with a future keeps only Alog and SingleOrder; mixed buy and sell
                    // drops both scan-order types. An empty instruction list also counts as mixed,
                    // because GetUnifyTradeSide then returns null.
                    if(!unifyTradeSide.HasValue) { //表示买卖边混合，则sp不能开
                        if(x == StrategyType.Buy_ScanOrder || x == StrategyType.Sell_ScanOrder) {
                            return false;
                        }
                    } else { //买卖边相同，则判断是否有期货
                        if(x == StrategyType.Sell_ScanOrder && (unifyTradeSide.Value == true || isHasFuture)) { //卖方跟期货一起判断
                            return false;
                        }
                        if(x == StrategyType.Buy_ScanOrder && (unifyTradeSide.Value == false || isHasFuture)) { //买方跟期货一起判断
                            return false;
                        }
                    }
                    // Types hidden by the user's privileges are dropped last, whatever the trade
                    // sides are.
                    var conf = new StrategyPrivileges(x);
                    if(!conf.IsVisible) {
                        return false;
                    }
                    return true;
                }
            ).ToList();
            // With an empty list, the selected type stays at the field's initial Alog value, and
            // the parameter view model below is created for Alog.
            if(this.StrategyTypeAcceptList.Count > 0) {
                this.CurrentSelectedStrategyType = this.StrategyTypeAcceptList[0];
            }
            this.StrategyParamVM = StrategyUtils.CreateEmptyParamVM(this.CurrentSelectedStrategyType);
            // The handler is attached only after the initial type is set, so that assignment does
            // not also build a parameter view model; the line above builds it directly.
            this.PropertyChanged += this.StrategyBatchRestartWithSameParamViewModel_PropertyChanged;
        }
        public static void ShowBatchRestartWindow(IEnumerable<StrategyInstanceViewModel> instanceList, StrategyType? onlyStrategyType = null, bool recordChildRelationInfo = true) {
            if(instanceList == null) {
                return;
            }
            var vm = new StrategyBatchRestartWithSameParamViewModel(instanceList, onlyStrategyType, recordChildRelationInfo);
            // Only a forced Alog gets the narrower window; every other case uses 1080.
            var width = 1080;
            if(onlyStrategyType.HasValue) {
                if(onlyStrategyType.Value == StrategyType.Alog) {
                    width = 950;
                }
            }
            var win = new DefaultWindow {
                Title = ResourcesHelper.GetResource("Res_OrderTheRemainingQuantity"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = width,
                Height = 750,
                Content = vm,
            };
            vm.RequestClose += (o1, e) => {
                win.Close();
            };
            win.ShowDialog();
        }

        #region 界面元素绑定VM属性--Private
        private StrategyType _CurrentSelectedStrategyType = StrategyType.Alog;
        private UniversalInstruction _CurrentInstruction = null;
        private object _StrategyParamVM = null;
        private ICommand _ConfirmCommand = null;
        #endregion

        #region 界面元素绑定VM属性--Public
        /// <summary>
        /// 可以重启的策略类型；可在DataTemplate里区分，如果单个重启策略类型的dataTemplate，需要设置DataTemplate的Key；可在界面控制显示
        /// </summary>
        public List<StrategyType> StrategyTypeAcceptList { get; set; }
        /// <summary>
        /// 当前选择的策略类型
        /// </summary>
        public StrategyType CurrentSelectedStrategyType {
            get { return this._CurrentSelectedStrategyType; }
            set {
                if(this._CurrentSelectedStrategyType != value) {
                    this._CurrentSelectedStrategyType = value;
                    this.OnPropertyChanged("CurrentSelectedStrategyType");
                }
            }
        }
        /// <summary>
        /// 当前待重启的策略：设置参数是针对当前重启策略的；VM中只能重启策略，所以复制、修改参数并重启通过该属性是对当前重启策略的操作
        /// </summary>
        public IList<UniversalInstruction> Instructions { get; private set; }
        /// <summary>
        /// 当前重启策略相关联的UniversalInstruction
        /// </summary>
        public UniversalInstruction CurrentInstruction {
            get { return this._CurrentInstruction; }
            set {
                // Selecting an instruction saves nothing and plays no part in DoConfirm, since
                // every instruction gets the page parameters.
                if(!object.ReferenceEquals(this._CurrentInstruction, value)) {
                    this._CurrentInstruction = value;
                    this.OnPropertyChanged("CurrentInstruction");
                }
            }
        }
        /// <summary>
        /// 与CurrentSelectedStrategyType属性相关联（本类会控制改变本属性的值及类型）
        /// </summary>
        public object StrategyParamVM {
            get { return this._StrategyParamVM; }
            set {
                // The field is typed object, so this is a reference comparison; any new instance
                // raises the change.
                if(this._StrategyParamVM != value) {
                    this._StrategyParamVM = value;
                    this.OnPropertyChanged("StrategyParamVM");
                }
            }
        }
        public ICommand ConfirmCommand {
            get {
                if(_ConfirmCommand == null) {
                    this._ConfirmCommand = new RelayCommand(
                        (param) => {
                            this.DoConfirm();
                        }
                    );
                }
                return _ConfirmCommand;
            }
        }
        /// <summary>
        /// 是否能够改变策略的类型
        /// </summary>
        private bool _CanChangeStrategyType = true;
        public bool CanChangeStrategyType {
            get { return this._CanChangeStrategyType; }
            set {
                if(this._CanChangeStrategyType != value) {
                    this._CanChangeStrategyType = value;
                    this.OnPropertyChanged("CanChangeStrategyType");
                }
            }
        }
        #endregion

        #region private method
        private void StrategyBatchRestartWithSameParamViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if(e.PropertyName == "CurrentSelectedStrategyType") {
                // Every type change builds a new empty parameter view model, so values typed for
                // the previous type are dropped.
                this.StrategyParamVM = StrategyUtils.CreateEmptyParamVM(this.CurrentSelectedStrategyType);
            }
        }
        /// <summary>
        /// Maps each instance, by runtime type, to a remaining-quantity instruction and drops the
        /// rest. With relation recording, an instance with SourceID "S1" and one recorded copy
        /// child gives an instruction SourceID of "S1@2", unless the instruction already has one.
        /// </summary>
        private IList<UniversalInstruction> InitInstancesToInstructions(IEnumerable<StrategyInstanceViewModel> instanceList, bool recordChildRelationInfo = true) {
            if(instanceList == null || instanceList.Count() == 0) {
                return new List<UniversalInstruction>();
            }
            var list = instanceList.Select(
                (x) => {
                    UniversalInstruction ins = null;
                    if(x is WCATSWPF.ViewModel.Strategy.Algo.AlgoInstanceViewModel) {
                        ins = (x as WCATSWPF.ViewModel.Strategy.Algo.AlgoInstanceViewModel).CreateTradeRemainInstruction();
                    } else if(x is SPViewModel) {
                        ins = (x as SPViewModel).CreateTradeRemainInstruction();
                    } else if(x is SingleOrderStrategyInstanceViewModel) {
                        ins = (x as SingleOrderStrategyInstanceViewModel).CreateTradeRemainInstruction();
                    }
                    if(ins != null) {
                        ins.ParentInstanceID = recordChildRelationInfo ? x.InstanceID : string.Empty;
                        if(recordChildRelationInfo && !string.IsNullOrEmpty(x.SourceID) && string.IsNullOrEmpty(ins.SourceID)) { //不是指定批量重启的场景：根据原父子关系添加新的父子关系（如切片需重启剩余量）
                            IList<StrategyInstanceViewModel> copyChildInsList = CATSAdapter.CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(x.InstanceID);
                            var cnt = (copyChildInsList != null && copyChildInsList.Count > 0) ? copyChildInsList.Count + 1 : 1;
                            ins.SourceID = x.SourceID + "@" + cnt.ToString();
                        }
                        return ins;
                    }
                    return null;
                }
            ).Where((x) => x != null);
            return list.ToList();
        }
        /// <summary>
        /// -----判断买卖边情况，执行前检查：SP只能全买，或全卖，不能一买一卖
        /// 返回null表示买卖边混合，true表示均买，false表示均卖
        /// </summary>
        /// <param name="instructionList"></param>
        /// <returns></returns>
        private bool? GetUnifyTradeSide(IEnumerable<UniversalInstruction> instructionList) {
            // A null list counts as all buy. The constructor never passes null, because
            // InitInstancesToInstructions returns an empty list instead.
            if(instructionList == null) {
                return true;
            }
            // Stays null for an empty list, which the constructor treats as mixed.
            bool? re = null;
            foreach(var ins in instructionList) {
                if(!re.HasValue) {
                    re = WHelper.IsBuyTradeSide(ins.TradeSide);
                } else {
                    // Example: buy, buy, sell holds true after the first two and returns null at
                    // the third; buy, buy returns true.
                    if(re.Value != WHelper.IsBuyTradeSide(ins.TradeSide)) {
                        return null;
                    }
                }
            }
            return re;
        }
        private bool HasFuture(IEnumerable<UniversalInstruction> instructionList) {
            // Returns true as soon as one instruction's full symbol is a future. A null or empty
            // list gives false.
            if(instructionList == null) {
                return false;
            }
            foreach(var ins in instructionList) {
                if(WHelper.IsFutureSymbol(ins.SymbolFull)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Serializes the page parameters for the selected type. Both scan-order sides share the SP
        /// serializer, and any other type yields an empty string. Each as cast gives null when
        /// StrategyParamVM is not of the expected kind.
        /// </summary>
        private string GenerateStrategyParam() {
            switch(this.CurrentSelectedStrategyType) {
                case StrategyType.Alog:
                    return UniversalUtils.FromAlgoParam(this.StrategyParamVM as AlgoParamViewModel);
                case StrategyType.Buy_ScanOrder:
                case StrategyType.Sell_ScanOrder:
                    return UniversalUtils.FromSPParam(this.StrategyParamVM as SPParam);
                case StrategyType.SingleOrder:
                    return UniversalUtils.FromSingleOrderParam(this.StrategyParamVM as SingleOrderStrategyParamViewModel);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Dictionary form of the same choice, so single fields can be replaced before serializing.
        /// Unmatched types get an empty dictionary.
        /// </summary>
        private Dictionary<string, string> GenerateStrategyParamDic() {
            switch(this.CurrentSelectedStrategyType) {
                case StrategyType.Alog:
                    return UniversalUtils.DicFromAlgoParam(this.StrategyParamVM as AlgoParamViewModel);
                case StrategyType.Buy_ScanOrder:
                case StrategyType.Sell_ScanOrder:
                    return UniversalUtils.DicFromSPParam(this.StrategyParamVM as SPParam);
                case StrategyType.SingleOrder:
                    return UniversalUtils.DicFromSingleOrderParam(this.StrategyParamVM as SingleOrderStrategyParamViewModel);
                default:
                    return new Dictionary<string, string>();
            }
        }
        #endregion

        /// <summary>
        /// 注：如果外层重启失败，则不应该执行内层重启
        /// </summary>
        private void DoConfirm() {
            // An empty batch does nothing and leaves the window open.
            if(this.Instructions == null || this.Instructions.Count == 0) {
                return;
            }
            // A fresh dictionary of page parameters is built for every instruction. Only the hedge
            // flag key is overwritten per instruction, taken from that instruction's own parameters.
            // If an instruction lacks that key, it keeps the page value.
            var param = this.GenerateStrategyParamDic(); //use dic这样在界面控制每个字段的使用
            foreach(var ins in this.Instructions) {
                param = this.GenerateStrategyParamDic();
                // The selected type replaces each instruction's original type, so, for example, an
                // algo instance can be restarted as a single order.
                ins.StrategyType = UniversalUtils.GetInstructionTypeKey(this.CurrentSelectedStrategyType);
                #region 保护HedgeFlag字段
                if(this.CurrentSelectedStrategyType == StrategyType.Alog) {
                    // ins.Param still holds this instruction's previous parameters here, because
                    // it is only overwritten at the end of the loop body.
                    var dic = UniversalUtils.ToDictionary(ins.Param);
                    if(dic.ContainsKey(UniversalUtils._Algo_HedgeFlagKey)) {
                        param[UniversalUtils._Algo_HedgeFlagKey] = dic[UniversalUtils._Algo_HedgeFlagKey]; //其他字段用页面的，HedgeFlag字段为原值
                    }
                } else if(this.CurrentSelectedStrategyType == StrategyType.SingleOrder) {
                    var dic = UniversalUtils.ToDictionary(ins.Param);
                    if(dic.ContainsKey(UniversalUtils._SingleOrder_HedgeFlagKey)) {
                        param[UniversalUtils._SingleOrder_HedgeFlagKey] = dic[UniversalUtils._SingleOrder_HedgeFlagKey]; //其他字段用页面的，HedgeFlag字段为原值
                    }
                }
                #endregion
                ins.Param = UniversalUtils.FromDictionary(param);
            }
            // The check runs after every instruction has been rewritten, so a failure leaves them
            // changed but not executed, with the window still open. A second confirm rebuilds them
            // from the page and reads back the hedge flag kept on the first pass.
            if(!UniversalUtils.CheckInstructionParam(this.Instructions[0])) { //批量重启的策略参数一样，验证一个
                var errDescription = ResourcesHelper.GetResource(UniversalUtils.GetErrorDescription(UniversalInstructionFields.Param, this.Instructions[0]));
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_WrongPolicyParameter", WordsType.Colon) + errDescription, ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            // Executes in list order; the window closes only after this call returns.
            UniversalAPI.SequenceExecuteInstructions(this.Instructions);
            this.CloseCommand.Execute(null); //触发isClose property Change的事件
        }
    }
}
