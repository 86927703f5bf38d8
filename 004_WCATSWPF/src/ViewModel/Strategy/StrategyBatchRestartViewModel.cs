/*
 * Turns a batch of running strategy instances into restart instructions for their remaining
 * quantity, and lets the user edit those instructions one at a time in a modal window before
 * running them all in sequence. Only algo, SP and single-order instances produce instructions;
 * instances of any other type are dropped. When a different instruction is selected, the edits
 * held by the previous add view model are first written back into the previous instruction. A
 * fresh add view model is then built for the new selection and filled in on a later dispatcher
 * pass. Confirm saves the current edits once more, executes the instructions in list order and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy {
    /// <summary>
    /// 批量重启策略实例剩余量的VM，与StrategyBatchRestartWithSameParamViewModel区分，本VM可以逐个修改策略的参数，并重启，
    /// 本VM可重启的策略类型只有算法、SP、单账号
    /// </summary>
    public class StrategyBatchRestartViewModel : CloseableViewModel {
        /// <summary>
        /// Instructions are built once, here. Later edits change these same objects in place rather
        /// than replacing list entries. The handler is attached after Instructions is set, and no
        /// instruction is selected yet, so no add view model exists until the view sets
        /// CurrentInstruction.
        /// </summary>
        public StrategyBatchRestartViewModel(IEnumerable<StrategyInstanceViewModel> instanceList, bool recordChildRelationInfo = true) {
            this.Instructions = this.InitInstancesToInstructions(instanceList, recordChildRelationInfo);
            this.PropertyChanged += this.StrategyBatchRestartViewModel_PropertyChanged;
        }
        /// <summary>
        /// A null list opens nothing, but an empty list still opens the window with no
        /// instructions. ShowDialog blocks until the view model raises RequestClose, which closes
        /// the window.
        /// </summary>
        public static void ShowBatchRestartWindow(IEnumerable<StrategyInstanceViewModel> instanceList, bool recordChildRelationInfo = true) {
            if(instanceList == null) {
                return;
            }
            var vm = new StrategyBatchRestartViewModel(instanceList, recordChildRelationInfo);
            var win = new DefaultWindow {
                Title = ResourcesHelper.GetResource("Res_OrderTheRemainingQuantity"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 1400,
                Height = 680,
                Content = vm,
            };
            vm.RequestClose += (o1, e) => {
                win.Close();
            };
            win.ShowDialog();
        }
        #region 界面元素绑定VM属性--Private
        private UniversalInstruction _CurrentInstruction = null; //只有修改当前这一个的参数；可以选择查看全部，但当前参数只针对一个，满足当前可以修改参数的需求
        /// <summary>
        /// 可重启的策略类型只有算法、SP、单账号
        /// </summary>
        private IStrategyAddViewModel _CurrentAddViewModel = null;
        #endregion

        #region 界面元素绑定VM属性--Public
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
                // Only a different object triggers a save and a rebuild. Reassigning the same
                // instruction leaves any unsaved edits sitting in the add view model.
                if(!object.ReferenceEquals(this._CurrentInstruction, value)) {
                    // The save runs before the field changes, so the edits go into the instruction
                    // being left. Done after the assignment, it would write one instruction's
                    // edits into another.
                    this.SaveAddInfo(this.CurrentInstruction, this.CurrentAddViewModel);
                    this._CurrentInstruction = value;
                    this.OnPropertyChanged("CurrentInstruction");
                }
            }
        }
        /// <summary>
        /// 当前重启策略相关联的AddViewModel
        /// </summary>
        public IStrategyAddViewModel CurrentAddViewModel {
            get { return this._CurrentAddViewModel; }
            private set {
                if(!object.ReferenceEquals(this._CurrentAddViewModel, value)) {
                    this._CurrentAddViewModel = value;
                    this.OnPropertyChanged("CurrentAddViewModel");
                }
            }
        }
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand {
            get {
                if(_ConfirmCommand == null) {
                    // The command is created on the first read and reused afterwards. Only an
                    // execute action is passed.
                    this._ConfirmCommand = new RelayCommand(
                        (param) => {
                            this.DoConfirm();
                        }
                    );
                }
                return _ConfirmCommand;
            }
        }
        #endregion

        #region private method
        private void StrategyBatchRestartViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if(e.PropertyName == "CurrentInstruction") {
                if(this.CurrentInstruction != null) {
                    // A new empty add view model is made on every switch, so between switches the
                    // edits live only in the instruction objects.
                    var addVM = StrategyUtils.CreateEmptyAddViewModel(this.CurrentInstruction);
                    this.CurrentAddViewModel = addVM;
                    // Configuration and the InitAddVM flags are queued on the UI dispatcher, so
                    // they run after this handler returns and after the CurrentAddViewModel change
                    // has been raised. The queued action reads CurrentInstruction when it runs,
                    // not when it was queued.
                    Application.Current.Dispatcher.BeginInvoke(new Action(
                        () => {
                            StrategyUtils.ConfigAddViewModel(addVM, this.CurrentInstruction);
                            this.InitAddVM(addVM);
                        }
                    ));
                }
            }
        }
        /// <summary>
        /// Puts each supported add view model into a start-only mode: base parameters cannot change
        /// and its own confirm button is hidden, leaving confirmation to ConfirmCommand. Null or
        /// unknown types are left untouched.
        /// </summary>
        private void InitAddVM(object addVM) {
            if(addVM == null) {
                return;
            }
            if(addVM is WCATSWPF.ViewModel.Strategy.Algo.AlgoAddViewModelEx) {
                (addVM as WCATSWPF.ViewModel.Strategy.Algo.AlgoAddViewModelEx).IsManipulationEnable = true; //batch开的算法，需要做方便操作
                (addVM as WCATSWPF.ViewModel.Strategy.Algo.AlgoAddViewModelEx).CanBaseParamChange = false;
                (addVM as WCATSWPF.ViewModel.Strategy.Algo.AlgoAddViewModelEx).IsJustForStart = true;
                (addVM as WCATSWPF.ViewModel.Strategy.Algo.AlgoAddViewModelEx).IsNoneConfirmButton = true;
            } else if(addVM is SPAddViewModel) {
                (addVM as SPAddViewModel).IsJustViewing = false;
                (addVM as SPAddViewModel).IsForChangeParam = false;
                (addVM as SPAddViewModel).EnableAccountAndSymbolChange = false;
                (addVM as SPAddViewModel).CanBaseParamChange = false;
                (addVM as SPAddViewModel).IsJustForStart = true;
                (addVM as SPAddViewModel).IsNoneConfirmButton = true;
            } else if(addVM is SingleOrderStrategyAddViewModel) {
                (addVM as SingleOrderStrategyAddViewModel).CanBaseParamChange = false;
                (addVM as SingleOrderStrategyAddViewModel).IsJustForStart = true;
                (addVM as SingleOrderStrategyAddViewModel).IsNoneConfirmButton = true;
            }
        }
        /// <summary>
        /// Maps each instance, by its runtime type, to a remaining-quantity instruction. Instances
        /// of other types, or whose factory returns null, are filtered out, so the result can be
        /// shorter than the input.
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
                        // Without relation recording, the parent ID is emptied, so the new
                        // instruction is not linked to the instance it came from.
                        ins.ParentInstanceID = recordChildRelationInfo ? x.InstanceID : string.Empty;
                        if(recordChildRelationInfo && !string.IsNullOrEmpty(x.SourceID) && string.IsNullOrEmpty(ins.SourceID)) { //不是指定批量重启的场景：根据原父子关系添加新的父子关系（如切片需重启剩余量）
                            IList<StrategyInstanceViewModel> copyChildInsList = CATSAdapter.CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(x.InstanceID);
                            // The suffix numbers this restart after the copies already recorded
                            // for the instance. With SourceID "S1" and two recorded copy children,
                            // cnt is 3 and SourceID becomes "S1@3"; with none, it becomes "S1@1".
                            // An instruction that already has a SourceID keeps it.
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
        /// Writes the add view model's current fields back into the given instruction. The add view
        /// model builds a new instance, which is converted to a universal instruction. The target's
        /// ParentInstanceID, SourceGroup and SourceID are copied onto it first, so CopyTo updates
        /// the parameters in place while the relation data stays as it was. Nothing is written if
        /// either argument is null, if CreateInstance returns null, or if the add view model is of
        /// another type.
        /// </summary>
        private void SaveAddInfo(UniversalInstruction instruction, IStrategyAddViewModel addVM) {
            if(instruction == null || addVM == null) {
                return;
            }
            var ins = addVM.CreateInstance(); //包含未设置参数
            if(ins == null) {  //包括ConfirmEnable == false的情况
                return;
            }
            #region set param
            if(addVM is WCATSWPF.ViewModel.Strategy.Algo.AlgoAddViewModelEx) {
                var newIns = UniversalUtils.FromAlgoInstance(ins as WCATSWPF.ViewModel.Strategy.Algo.AlgoInstanceViewModel);
                if(newIns != null) {
                    newIns.ParentInstanceID = instruction.ParentInstanceID; //ParentInstanceID信息复制
                    newIns.SourceGroup = instruction.SourceGroup; //原父子关系复制
                    newIns.SourceID = instruction.SourceID;
                    newIns.CopyTo(instruction); //修改现有的（启动项也保持不变）；点击指令时将参数赋给UI
                }
            } else if(addVM is SPAddViewModel) {
                var newIns = UniversalUtils.FromSPInstance(ins as SPViewModel);
                if(newIns != null) {
                    newIns.ParentInstanceID = instruction.ParentInstanceID; //ParentInstanceID信息复制
                    newIns.SourceGroup = instruction.SourceGroup; //原父子关系复制
                    newIns.SourceID = instruction.SourceID;
                    newIns.CopyTo(instruction); //修改现有的（启动项也保持不变）；点击指令时将参数赋给UI
                }
            } else if(addVM is SingleOrderStrategyAddViewModel) {
                var newIns = UniversalUtils.FromSingleOrderInstance(ins as SingleOrderStrategyInstanceViewModel);
                if(newIns != null) {
                    newIns.ParentInstanceID = instruction.ParentInstanceID; //ParentInstanceID信息复制
                    newIns.SourceGroup = instruction.SourceGroup; //原父子关系复制
                    newIns.SourceID = instruction.SourceID;
                    newIns.CopyTo(instruction);
                }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// 注：如果外层重启失败，则不应该执行内层重启
        /// </summary>
        private void DoConfirm() {
            // The setter only saves when the selection switches, so without this call the edits to
            // the still-selected instruction would be lost. Instructions that were never selected
            // run with the values they got from CreateTradeRemainInstruction.
            this.SaveAddInfo(this.CurrentInstruction, this.CurrentAddViewModel);
            // Runs every instruction in list order, edited or not.
            UniversalAPI.SequenceExecuteInstructions(this.Instructions);
            this.CloseCommand.Execute(null); //触发isClose property Change的事件
        }
    }
}
