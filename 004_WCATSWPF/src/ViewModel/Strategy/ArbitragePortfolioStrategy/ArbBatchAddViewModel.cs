/*
 * Turns many loaded multi-leg arbitrage parameter sets into strategy instances in one action. The
 * view model keeps one editable copy of every setting: legs A to H, the arbitrage settings, buy
 * and sell order parameters and three time windows. AddCommand loads each parameter set into that
 * copy with CopyFromParam and checks it with IsInputCompleted. For each set that passes,
 * AddStrategy builds an instance through CreateInstance and CopyToParam, raises AddInstanceEvent
 * and registers the instance with the strategy factory. Because the copy is shared, a set must be
 * loaded before it is checked and before its instance is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>多品种套利批量添加</summary>
    public class ArbBatchAddViewModel : CloseableViewModel
    {
        /// <summary>
        /// Each list element is a dictionary keyed by strategy file name, so one element can carry
        /// several parameter sets. The list must not be null, because its Count is read below.
        /// </summary>
        public ArbBatchAddViewModel(List<Dictionary<string, ArbParam>> listparms)
        {
            Listparms = listparms;

            // Legs A and B always exist from construction onward; CopyFromParam, CopyToParam and
            // IsInputCompleted use them without a null check. Legs C to H stay null until a
            // parameter set supplies them.
            TargetA = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractA"));
            TargetB = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractB"));

            SettingInfo = new ArbOrderSettingInfoViewModel();
            // Buy and sell order parameters each start from their own StrategyOrderParam instance.
            // CopyFromParam later overwrites their contents for each parameter set.
            BuyOrderParam = new ArbOrderParamViewModel(true) { OrderParam = new WCATSWPF.ViewModel.StrategyOrderParam(50000), Title = System.ResourcesHelper.GetResource("Res_ParameterBuy") };

            SellOrderParam = new ArbOrderParamViewModel(false) { OrderParam =new WCATSWPF.ViewModel.StrategyOrderParam(50000), Title = System.ResourcesHelper.GetResource("Res_ParameterSell") };

            // The count is of list elements, not of parameter sets. For example, two dictionaries
            // holding three entries each make the text say 2, while the command processes six
            // sets.
            FileCount = string.Format("您已选择了{0} 个多品种套利策略文件，请执行以下操作。 ", listparms.Count);
        }
        /// <summary>
        /// Every property below raises change notification only when the assigned value differs
        /// from the stored one.
        /// </summary>
        private ArbTargetInfoViewModel _TargetA;
        public ArbTargetInfoViewModel TargetA
        {
            get { return _TargetA; }
            set
            {
                if (_TargetA != value)
                {
                    _TargetA = value;
                    OnPropertyChanged("TargetA");
                }
            }
        }
        private ArbTargetInfoViewModel _TargetB;
        public ArbTargetInfoViewModel TargetB
        {
            get { return _TargetB; }
            set
            {
                if (_TargetB != value)
                {
                    _TargetB = value;
                    OnPropertyChanged("TargetB");
                }
            }
        }
        /// <summary>
        /// Legs C to H are optional. Their setters also recompute IsTargetFull, so replacing a leg
        /// through the property keeps that flag current; assigning the backing field directly would
        /// not.
        /// </summary>
        private ArbTargetInfoViewModel _TargetC;
        /// <summary>多品种套利-品种C设置</summary>
        public ArbTargetInfoViewModel TargetC
        {
            get { return _TargetC; }
            set
            {
                if (_TargetC != value)
                {
                    _TargetC = value;
                    OnPropertyChanged("TargetC");
                    // Runs after the notification for TargetC, so a listener that reads
                    // IsTargetFull during that notification still sees the previous value.
                    IsTargetFull = getIsTargetFull();
                }
            }
        }
        private ArbTargetInfoViewModel _TargetD;
        /// <summary>多品种套利-品种D设置</summary>
        public ArbTargetInfoViewModel TargetD
        {
            get { return _TargetD; }
            set
            {
                if (_TargetD != value)
                {
                    _TargetD = value;
                    OnPropertyChanged("TargetD");
                    IsTargetFull = getIsTargetFull();
                }
            }
        }
        private ArbTargetInfoViewModel _TargetE;
        public ArbTargetInfoViewModel TargetE
        {
            get { return _TargetE; }
            set
            {
                if (_TargetE != value)
                {
                    _TargetE = value;
                    OnPropertyChanged("TargetE");
                    IsTargetFull = getIsTargetFull();
                }
            }
        }
        private ArbTargetInfoViewModel _TargetF;
        public ArbTargetInfoViewModel TargetF
        {
            get { return _TargetF; }
            set
            {
                if (_TargetF != value)
                {
                    _TargetF = value;
                    OnPropertyChanged("TargetF");
                    IsTargetFull = getIsTargetFull();
                }
            }
        }
        private ArbTargetInfoViewModel _TargetG;
        public ArbTargetInfoViewModel TargetG
        {
            get { return _TargetG; }
            set
            {
                if (_TargetG != value)
                {
                    _TargetG = value;
                    OnPropertyChanged("TargetG");
                    IsTargetFull = getIsTargetFull();
                }
            }
        }
        /// <summary>
        /// Status text built once in the constructor.
        /// </summary>
        private string _FileCount;
        public string FileCount
        {
            get { return _FileCount; }
            set
            {
                if (_FileCount != value)
                {
                    _FileCount = value;
                    OnPropertyChanged("FileCount");
                }
            }
        }
        /// <summary>
        /// Set only in the constructor; AddCommand walks it in list order and then in each
        /// dictionary's own enumeration order.
        /// </summary>
        private List<Dictionary<string, ArbParam>> Listparms;
        private ArbTargetInfoViewModel _TargetH;
        /// <summary>多品种套利-品种H设置</summary>
        public ArbTargetInfoViewModel TargetH
        {
            get { return _TargetH; }
            set
            {
                if (_TargetH != value)
                {
                    _TargetH = value;
                    OnPropertyChanged("TargetH");
                    IsTargetFull = getIsTargetFull();
                }
            }
        }
        /// <summary>
        /// The command is created lazily on first read and then reused.
        /// </summary>
        private ICommand _addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new Common.RelayCommand(o =>
                    {
                        // Collects the names of sets that fail validation, one file name plus
                        // ".sty" per line, for a single message after the loop.
                        StringBuilder builder = new StringBuilder();
                        foreach (var item in Listparms)
                        {
                            foreach (var param in item)
                            {
                                // Loads this set into the shared editing state. A leg C to H
                                // created for an earlier set is not cleared when this set lacks
                                // that leg, so it is still present for the check and the copy that
                                // follow.
                                CopyFromParam(param.Value);
                                // A failing set is skipped and named in the message; the loop
                                // still goes on with the remaining sets.
                                if (!IsInputCompleted())
                                {
                                    builder.Append(param.Key + ".sty");
                                    builder.Append("\r\n");
                                    continue;
                                }
                                // Must be assigned before AddStrategy, because CreateInstance
                                // reads it as the instance's SourceGroup.
                                StrategyFileName = param.Key;
                                // Only the exact string "true" starts the strategy at once; null
                                // or any other string gives false. A command parameter of another
                                // type fails the cast.
                                bool isStart = (string)o == "true" ? true : false;
                                if (AddStrategy(isStart, param.Value))
                                {
                                    // Runs once for every set that is added, inside the loop, so
                                    // later sets are still processed after it.
                                    CloseCommand.Execute("");
                                }
                            }
                        }

                        if (builder.Length > 0)
                        {
                            // Shown after every set has been tried, listing each incomplete file
                            // on its own line.
                            MessageBoxUtils.WPFMessageBox.Show(string.Format("以下策略文件:\r\n{0}参数不完整,请重新检查输入.", builder.ToString()), "提示", true);
                        }
                        // Reached whether all sets, some sets or no sets were added.
                        OnRequestClose();
                    });
                }
                return _addcommand;
            }
        }
        /// <summary>
        /// Copies one stored parameter set into the editing view models. A null argument leaves the
        /// current state unchanged. Legs A and B are always overwritten, while legs C to H are
        /// overwritten only when the set has them. A missing view model for such a leg is created
        /// first through its property setter.
        /// </summary>
        public void CopyFromParam(ArbParam arbParam)
        {
            if (arbParam == null)
            {
                return;
            }
            arbParam.TargetA.CopyTo(TargetA.TargetInfo);
            arbParam.TargetB.CopyTo(TargetB.TargetInfo);
            if (arbParam.TargetC != null)
            {
                if (TargetC == null)
                {
                    // Created through the property so change notification fires and IsTargetFull
                    // is recomputed.
                    TargetC = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractC"));
                }
                arbParam.TargetC.CopyTo(TargetC.TargetInfo);
            }
            if (arbParam.TargetD != null)
            {
                if (TargetD == null)
                {
                    TargetD = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractD"));
                }
                arbParam.TargetD.CopyTo(TargetD.TargetInfo);
            }
            if (arbParam.TargetE != null)
            {
                if (TargetE == null)
                {
                    TargetE = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractE"));
                }
                arbParam.TargetE.CopyTo(TargetE.TargetInfo);
            }
            if (arbParam.TargetF != null)
            {
                if (TargetF == null)
                {
                    TargetF = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractF"));
                }
                arbParam.TargetF.CopyTo(TargetF.TargetInfo);
            }
            if (arbParam.TargetG != null)
            {
                if (TargetG == null)
                {
                    TargetG = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractG"));
                }
                arbParam.TargetG.CopyTo(TargetG.TargetInfo);
            }
            if (arbParam.TargetH != null)
            {
                if (TargetH == null)
                {
                    TargetH = new ArbTargetInfoViewModel(System.ResourcesHelper.GetResource("Res_ContractH"));
                }
                arbParam.TargetH.CopyTo(TargetH.TargetInfo);
            }

            // The setting and order view models are assumed to exist; the constructor creates
            // them.
            arbParam.SettingInfo.CopyTo(SettingInfo.SettingInfo);
            //买下单参数
            arbParam.BuyOrderParam.CopyTo(BuyOrderParam.OrderParam);
            //卖下单参数
            arbParam.SellOrderParam.CopyTo(SellOrderParam.OrderParam);

            // The three time windows are copied as they are, with no ordering or range check.
            this.BeginTime1 = arbParam.BeginTime1;
            this.EndTime1 = arbParam.EndTime1;
            this.BeginTime2 = arbParam.BeginTime2;
            this.EndTime2 = arbParam.EndTime2;
            this.BeginTime3 = arbParam.BeginTime3;
            this.EndTime3 = arbParam.EndTime3;
        }

        /// <summary>
        /// A zero result from CheckValide counts as valid. Legs C to H are checked only when they
        /// exist.
        /// </summary>
        private bool IsInputCompleted()
        {
            // The && chain stops at the first part whose CheckValide result is not zero, so later
            // parts are not evaluated once one fails.
            return TargetA.TargetInfo.CheckValide() == 0 &&
                   TargetB.TargetInfo.CheckValide() == 0 &&
                   (TargetC == null || TargetC.TargetInfo.CheckValide() == 0) &&
                   (TargetD == null || TargetD.TargetInfo.CheckValide() == 0) &&
                   (TargetE == null || TargetE.TargetInfo.CheckValide() == 0) &&
                   (TargetF == null || TargetF.TargetInfo.CheckValide() == 0) &&
                   (TargetG == null || TargetG.TargetInfo.CheckValide() == 0) &&
                   (TargetH == null || TargetH.TargetInfo.CheckValide() == 0) &&

                   SettingInfo.SettingInfo.CheckValide() == 0 &&        //套利设置参数
                   BuyOrderParam.OrderParam.CheckValide() == 0 &&  //买下单参数
                   SellOrderParam.OrderParam.CheckValide() == 0; //卖下单参数
        }
        /// <summary>
        /// Holds the key of the set being added. It is empty until AddCommand handles its first
        /// valid set.
        /// </summary>
        public string StrategyFileName { get; set; } = string.Empty;
        /// <summary>
        /// Raised for each new instance before it is registered with the factory and before its
        /// OperationCommand runs.
        /// </summary>
        public event Action<StrategyInstanceViewModel> AddInstanceEvent;
        /// <summary>
        /// Builds an instance from the current editing state, then replaces its Param with the set
        /// passed in and sets IsBeginAtOnce on that set. Returns true on every path that completes.
        /// </summary>
        protected bool AddStrategy(bool start, ArbParam Param)
        {

            // CreateInstance copies the editing state into the new instance's own Param and stamps
            // SourceGroup from StrategyFileName.
            StrategyInstanceViewModel instance = CreateInstance();
            (instance as ArbInstanceViewModel).Param = Param;
            (instance as ArbInstanceViewModel).Param.IsBeginAtOnce = start;
            AddInstanceEvent?.Invoke(instance);
            // Registration happens after subscribers to AddInstanceEvent have seen the instance.
            StrategyViewModelFactory.GetInstance().AddStrategy(instance);

            // Runs the instance's operation command with a null parameter once it is registered.
            instance.OperationCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// True only when all six optional legs C to H exist. Since A and B always exist, that
        /// means eight legs.
        /// </summary>
        private bool getIsTargetFull()
        {
            return TargetC != null && TargetD != null && TargetE != null && TargetF != null && TargetG != null && TargetH != null;
        }

        /// <summary>
        /// Updated only by the setters of TargetC to TargetH; it starts false and nothing else
        /// changes it.
        /// </summary>
        private bool _IsTargetFull;

        /// <summary>是否设置合约达到8个</summary>
        public bool IsTargetFull
        {
            get { return _IsTargetFull; }
            set
            {
                if (_IsTargetFull != value)
                {
                    _IsTargetFull = value;
                    OnPropertyChanged("IsTargetFull");
                }
            }
        }
        private ArbOrderSettingInfoViewModel _SettingInfo;

        /// <summary>套利设置参数</summary>
        public ArbOrderSettingInfoViewModel SettingInfo
        {
            get { return _SettingInfo; }
            set
            {
                if (_SettingInfo != value)
                {
                    _SettingInfo = value;
                    OnPropertyChanged("SettingInfo");
                }
            }
        }
        private ArbOrderParamViewModel _BuyOrderParam;

        /// <summary>买下单参数</summary>
        public ArbOrderParamViewModel BuyOrderParam
        {
            get { return _BuyOrderParam; }
            set
            {
                if (_BuyOrderParam != value)
                {
                    _BuyOrderParam = value;
                    OnPropertyChanged("BuyOrderParam");
                }
            }
        }
        private ArbOrderParamViewModel _SellOrderParam;

        /// <summary>卖下单参数</summary>
        public ArbOrderParamViewModel SellOrderParam
        {
            get { return _SellOrderParam; }
            set
            {
                if (_SellOrderParam != value)
                {
                    _SellOrderParam = value;
                    OnPropertyChanged("SellOrderParam");
                }
            }
        }
        /// <summary>
        /// Returns a new ArbInstanceViewModel whose Param is filled from the editing state. If that
        /// Param is null, CopyToParam returns early and only SourceGroup is set.
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            ArbInstanceViewModel result = new ArbInstanceViewModel();
            CopyToParam(result.Param);
            result.SourceGroup = this.StrategyFileName;
            return result;
        }
        /// <summary>
        /// 填充数据到Param中去
        /// </summary>
        /// <param name="arbParam"></param>
        public void CopyToParam(ArbParam arbParam)
        {
            // A null target is ignored, so nothing is written.
            if (arbParam == null)
            {
                return;
            }
            // Legs A and B are always written into the target.
            TargetA.TargetInfo.CopyTo(arbParam.TargetA);
            TargetB.TargetInfo.CopyTo(arbParam.TargetB);
            // Mirrors CopyFromParam in the other direction. A leg present here gets a new
            // ArbTargetInfo in the target when the target lacks one. A leg absent here leaves the
            // target's value for that leg untouched.
            if (TargetC != null)
            {
                if (arbParam.TargetC == null)
                {
                    arbParam.TargetC = new ArbTargetInfo();
                }
                TargetC.TargetInfo.CopyTo(arbParam.TargetC);
            }
            if (TargetD != null)
            {
                if (arbParam.TargetD == null)
                {
                    arbParam.TargetD = new ArbTargetInfo();
                }
                TargetD.TargetInfo.CopyTo(arbParam.TargetD);
            }
            if (TargetE != null)
            {
                if (arbParam.TargetE == null)
                {
                    arbParam.TargetE = new ArbTargetInfo();
                }
                TargetE.TargetInfo.CopyTo(arbParam.TargetE);
            }
            if (TargetF != null)
            {
                if (arbParam.TargetF == null)
                {
                    arbParam.TargetF = new ArbTargetInfo();
                }
                TargetF.TargetInfo.CopyTo(arbParam.TargetF);
            }
            if (TargetG != null)
            {
                if (arbParam.TargetG == null)
                {
                    arbParam.TargetG = new ArbTargetInfo();
                }
                TargetG.TargetInfo.CopyTo(arbParam.TargetG);
            }
            if (TargetH != null)
            {
                if (arbParam.TargetH == null)
                {
                    arbParam.TargetH = new ArbTargetInfo();
                }
                TargetH.TargetInfo.CopyTo(arbParam.TargetH);
            }
            // Copies the settings and both order parameter sets into objects the target already
            // holds; no new objects are created for them.
            SettingInfo.SettingInfo.CopyTo(arbParam.SettingInfo);

            //买下单参数
            BuyOrderParam.OrderParam.CopyTo(arbParam.BuyOrderParam);

            //卖下单参数
            SellOrderParam.OrderParam.CopyTo(arbParam.SellOrderParam);

            // All six time values are overwritten every time, including default DateTime values
            // that were never set.
            arbParam.BeginTime1 = this.BeginTime1;
            arbParam.EndTime1 = this.EndTime1;
            arbParam.BeginTime2 = this.BeginTime2;
            arbParam.EndTime2 = this.EndTime2;
            arbParam.BeginTime3 = this.BeginTime3;
            arbParam.EndTime3 = this.EndTime3;
        }

        #region 多时段设置

        /// <summary>
        /// Three begin and end pairs of trading windows. CopyFromParam fills them for each set, and
        /// CopyToParam copies them out again.
        /// </summary>
        private DateTime _BeginTime1;
        /// <summary>起始时间1</summary>
        public DateTime BeginTime1
        {
            get { return _BeginTime1; }
            set
            {
                if (_BeginTime1 != value)
                {
                    _BeginTime1 = value;
                    OnPropertyChanged("BeginTime1");
                }
            }
        }
        private DateTime _EndTime1;
        /// <summary>结束时间1</summary>
        public DateTime EndTime1
        {
            get { return _EndTime1; }
            set
            {
                if (_EndTime1 != value)
                {
                    _EndTime1 = value;
                    OnPropertyChanged("EndTime1");
                }
            }
        }
        private DateTime _BeginTime2;
        /// <summary>起始时间2</summary>
        public DateTime BeginTime2
        {
            get { return _BeginTime2; }
            set
            {
                if (_BeginTime2 != value)
                {
                    _BeginTime2 = value;
                    OnPropertyChanged("BeginTime2");
                }
            }
        }
        private DateTime _EndTime2;
        /// <summary>结束时间2</summary>
        public DateTime EndTime2
        {
            get { return _EndTime2; }
            set
            {
                if (_EndTime2 != value)
                {
                    _EndTime2 = value;
                    OnPropertyChanged("EndTime2");
                }
            }
        }
        private DateTime _BeginTime3;
        /// <summary>起始时间3</summary>
        public DateTime BeginTime3
        {
            get { return _BeginTime3; }
            set
            {
                if (_BeginTime3 != value)
                {
                    _BeginTime3 = value;
                    OnPropertyChanged("BeginTime3");
                }
            }
        }
        private DateTime _EndTime3;
        /// <summary>结束时间3</summary>
        public DateTime EndTime3
        {
            get { return _EndTime3; }
            set
            {
                if (_EndTime3 != value)
                {
                    _EndTime3 = value;
                    OnPropertyChanged("EndTime3");
                }
            }
        }
        #endregion
    }

}
