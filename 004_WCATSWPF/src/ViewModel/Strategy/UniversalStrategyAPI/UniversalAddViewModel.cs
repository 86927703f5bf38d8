/*
 * Shows a modal dialog that offers the strategy types allowed for one instruction. It builds the
 * add view model for the chosen type and pre-fills it from the instruction. It also links each
 * instance it creates to a given parent instance ID. ShowUniversalAddWindow builds the view model,
 * whose constructor filters the type list, picks an initial type, and then runs CreateVM followed
 * by SetStrategyParamWithRemain. After that, a handler on its own PropertyChanged repeats those
 * two steps whenever the selected type changes. When the child asks to close, this view model
 * closes too, and that closes the window. When the child reports a new instance, its parent ID and
 * source ID are filled in.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using System.Windows;
using DynamicData;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Linq;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// 通用策略添加 VM
    /// </summary>
    public class UniversalAddViewModel : CloseableViewModel
    {
        private StrategyType _CurrentSelectedStrategyType;
        /// <summary>
        /// 当前被选中的策略类型
        /// </summary>
        public StrategyType CurrentSelectedStrategyType
        {
            get => _CurrentSelectedStrategyType;
            set
            {
                if (_CurrentSelectedStrategyType != value)
                {
                    _CurrentSelectedStrategyType = value;
                    OnPropertyChanged("CurrentSelectedStrategyType");
                }
            }
        }

        private CloseableViewModel _CurrentAddViewModel;
        /// <summary>
        /// 当前添加策略与VM
        /// </summary>
        public CloseableViewModel CurrentAddViewModel
        {
            get => _CurrentAddViewModel;
            private set
            {
                if (_CurrentAddViewModel != value)
                {
                    _CurrentAddViewModel = value;
                    OnPropertyChanged("CurrentAddViewModel");
                }
            }
        }

        /// <summary>
        /// 增加策略接受的策略类型
        /// </summary>
        public List<StrategyType> StrategyTypeAcceptList { get; set; }

        /// <summary>
        /// 当前指令内容
        /// </summary>
        private UniversalInstruction Instruction { get; set; }

        /// <summary>
        /// 当前策略实例ID
        /// </summary>
        private string InstanceID { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="instruction"></param>
        private UniversalAddViewModel(UniversalInstruction instruction, string instranceID)
        {
            InstanceID = instranceID;
            Instruction = instruction;

            // Filters the four candidates by trade side and privileges. With an empty TradeSide,
            // both scan types pass the side check and only visibility decides. For a buy side on a
            // non-future symbol, Sell_ScanOrder is dropped and Buy_ScanOrder is kept if visible.
            // For a future symbol, both scan types are dropped.
            StrategyTypeAcceptList = new List<StrategyType>
            {
                StrategyType.Alog,
                StrategyType.SingleOrder,   //增加单笔下单的策略
                //增加两个手动扫描策略类型
                StrategyType.Buy_ScanOrder,
                StrategyType.Sell_ScanOrder,
            }.Where(x =>
            {
                if (!string.IsNullOrEmpty(instruction.TradeSide))
                {
                    if (x == StrategyType.Sell_ScanOrder)
                    {
                        //买或是期货合约时不处理
                        if (instruction.TradeSide.IsBuyTradeSide() || instruction.SymbolFull.IsFutureSymbol())
                        {
                            return false;
                        }
                    }
                    if (x == StrategyType.Buy_ScanOrder)
                    {
                        //非买或是期货合约时不处理
                        if (!instruction.TradeSide.IsBuyTradeSide() || instruction.SymbolFull.IsFutureSymbol())
                        {
                            return false;
                        }
                    }
                }
                // Every candidate that survives the side checks, including Alog and SingleOrder,
                // is kept only if StrategyPrivileges reports it visible.
                StrategyPrivileges privileges = new StrategyPrivileges(x);
                return privileges.IsVisible;
            }).ToList();

            // If no type can be derived from the instruction, the selection keeps the enum's
            // default value. If that default matches none of CreateVM's cases, no child view model
            // is built and SetStrategyParamWithRemain returns early.
            StrategyType? strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if (strategyType != null)
            {
                CurrentSelectedStrategyType = strategyType.Value;
            }

            // The property-changed handler is attached only after these calls. Setting the initial
            // type above therefore does not build the child twice; it is built here explicitly
            // instead.
            CreateVM();
            SetStrategyParamWithRemain();
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(UniversalAddViewModel_PropertyChanged);
        }

        /// <summary>
        /// 显示通用策略添加窗口
        /// </summary>
        /// <param name="instruction"></param>
        /// <param name="instranceID"> 创建实例的ID 外部传入的 如果是UniversalStrategyAPI新增子实例的类型 添加时会赋值 ParentInstanceID =instranceID </param>
        public static void ShowUniversalAddWindow(UniversalInstruction instruction, string instranceID)
        {
            // A null instruction opens no window, because the constructor and every later step
            // read its fields.
            if (instruction == null) return;

            UniversalAddViewModel vm = new UniversalAddViewModel(instruction, instranceID);
            var window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_OrderTheRemainingQuantity", null),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 1200,
                Height = 680,
                Content = vm
            };
            // Closing this view model closes the window, which ends the blocking ShowDialog call
            // below.
            vm.RequestClose += (o1, e) =>
            {
                window.Close();
            };

            window.ShowDialog();
        }

        void UniversalAddViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentSelectedStrategyType")
            {
                CreateVM();
                SetStrategyParamWithRemain();
            }
        }

        /// <summary>
        /// 创建策略添加VM
        /// </summary>
        private void CreateVM()
        {
            // Handlers are detached from the outgoing child before it is replaced. A discarded
            // child that still held them could otherwise close the dialog or re-parent instances.
            if (CurrentAddViewModel != null)
            {
                CurrentAddViewModel.RequestClose -= CurrentAddViewModel_RequestClose;
                if (CurrentAddViewModel is AlgoAddViewModelEx tempAlgoVM)
                {
                    tempAlgoVM.AddInstanceEvent -= UniversalAddViewModel_AddInstanceEvent;
                }
                else if (CurrentAddViewModel is SPAddViewModel tempSPVM)
                {
                    tempSPVM.AddInstanceEvent -= UniversalAddViewModel_AddInstanceEvent;
                }
                else if (CurrentAddViewModel is SingleOrderStrategyAddViewModel tempSingleOrderVM)
                {
                    tempSingleOrderVM.AddInstanceEvent -= UniversalAddViewModel_AddInstanceEvent;
                }
            }

            switch (CurrentSelectedStrategyType)
            {
                case StrategyType.Alog:
                    CurrentAddViewModel = new AlgoAddViewModelEx(Instruction.SourceChannel);
                    ((AlgoAddViewModelEx)CurrentAddViewModel).AddInstanceEvent += new Action<StrategyInstanceViewModel>(UniversalAddViewModel_AddInstanceEvent);
                    break;
                case StrategyType.Buy_ScanOrder:
                    // Both scan types use the same view model, built from the instruction's trade
                    // side. The filter in the constructor has already limited which of the two can
                    // be chosen.
                    CurrentAddViewModel = new SPAddViewModel(Instruction.TradeSide, Instruction.SourceChannel);
                    ((SPAddViewModel)CurrentAddViewModel).AddInstanceEvent += new Action<StrategyInstanceViewModel>(UniversalAddViewModel_AddInstanceEvent);
                    break;
                case StrategyType.Sell_ScanOrder:
                    CurrentAddViewModel = new SPAddViewModel(Instruction.TradeSide, Instruction.SourceChannel);
                    ((SPAddViewModel)CurrentAddViewModel).AddInstanceEvent += new Action<StrategyInstanceViewModel>(UniversalAddViewModel_AddInstanceEvent);
                    break;
                case StrategyType.SingleOrder:
                    CurrentAddViewModel = new SingleOrderStrategyAddViewModel(Instruction.SourceChannel);
                    ((SingleOrderStrategyAddViewModel)CurrentAddViewModel).AddInstanceEvent += new Action<StrategyInstanceViewModel>(UniversalAddViewModel_AddInstanceEvent);
                    break;
                default:
                    break;
            }

            // The close handler is attached only when a child exists, so the default branch leaves
            // CurrentAddViewModel null.
            if (CurrentAddViewModel != null)
            {
                CurrentAddViewModel.RequestClose += new EventHandler(CurrentAddViewModel_RequestClose);
            }
        }


        /// <summary>
        /// 添加实例完成时 传递 InstanceID 给子实例 完成主实例 ID关联
        /// </summary>
        /// <param name="instance"></param>
        private void UniversalAddViewModel_AddInstanceEvent(StrategyInstanceViewModel instance)
        {
            // ParentInstanceID is set to the ID passed in, even when that ID is null or empty.
            if (Instruction != null)
            {
                instance.ParentInstanceID = InstanceID;
                StrategyInstanceViewModel? parentInstance = StrategyViewModelFactory.GetInstance().GetInstanceByID(InstanceID);
                // A source ID is derived only when the parent has one and the new instance has
                // none. It is the parent's source ID plus "@" and a sequence number: with parent
                // "P1" and two existing copy children, the result is "P1@3"; with a null or empty
                // copy list, it is "P1@1".
                if (parentInstance != null && !string.IsNullOrEmpty(parentInstance.SourceID) && string.IsNullOrEmpty(instance.SourceID))
                {
                    IList<StrategyInstanceViewModel> copyChildInstanceList = CATSAdapterInstanceRelationInfo.GetCopyChildInstanceList(InstanceID);

                    instance.SourceID = parentInstance.SourceID + @"@" + ((copyChildInstanceList != null && copyChildInstanceList.Count > 0) ? copyChildInstanceList.Count + 1 : 1).ToString();
                }
            }
        }

        void CurrentAddViewModel_RequestClose(object sender, EventArgs e)
        {
            // Forwards a close request from the child into this view model's own close path, and
            // so on to the window.
            CloseCommand.Execute(null);
        }

        /// <summary>
        /// 根据所选的参数设置剩余
        /// </summary>
        private void SetStrategyParamWithRemain()
        {
            // Runs after every CreateVM call. The early return covers a selection for which no
            // child was built.
            if (Instruction == null || CurrentAddViewModel == null) return;

            switch (CurrentSelectedStrategyType)
            {
                case StrategyType.Alog:
                    SetAlgoParamWithRemain();
                    break;
                case StrategyType.Buy_ScanOrder:
                    SetSPParamWithRemain();
                    break;
                case StrategyType.Sell_ScanOrder:
                    SetSPParamWithRemain();
                    break;
                case StrategyType.SingleOrder:
                    SetSingleOrderParamWithRemain();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置算法参数为Remain
        /// </summary>
        private void SetAlgoParamWithRemain()
        {
            if (!(CurrentAddViewModel is AlgoAddViewModelEx vm) || Instruction == null) return;
            // The flags below are assigned after the Config call, so they are the final values
            // regardless of what the configuration sets. Base parameters are locked and the view
            // is limited to starting an instance.
            StrategyUtils.ConfigAlgoAddViewModel(vm, Instruction);

            vm.IsManipulationEnable = true;//AlogAdd里面的 可操作功能 必须要让它显示出来
            vm.CanBaseParamChange = false;
            vm.IsJustForStart = true;
        }

        /// <summary>
        /// 设置主动扫单参数为Remain
        /// </summary>
        private void SetSPParamWithRemain()
        {
            if (Instruction == null || !(CurrentAddViewModel is SPAddViewModel vm)) return;

            // Besides locking base parameters, this also freezes the account and symbol and leaves
            // view-only and change-parameter modes, so the scan view acts as a fresh start.
            StrategyUtils.ConfigSPAddViewModel(vm, Instruction);
            vm.IsJustViewing = false;
            vm.IsForChangeParam = false;
            vm.EnableAccountAndSymbolChange = false;
            vm.CanBaseParamChange = false;
            vm.IsJustForStart = true;
        }

        /// <summary>
        /// 设置打单参数为Remain
        /// </summary>
        private void SetSingleOrderParamWithRemain()
        {
            if (Instruction == null || !(CurrentAddViewModel is SingleOrderStrategyAddViewModel vm)) return;
            // Same pattern as the other two setters: configure from the instruction first, then
            // lock base parameters and restrict the view to starting an instance.
            StrategyUtils.ConfigSingleOrderAddViewModel(vm, Instruction);
            vm.CanBaseParamChange = false;
            vm.IsJustForStart = true;
        }
    }
}
