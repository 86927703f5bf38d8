/*
 * Backs a dialog for defining an arbitrage portfolio strategy. It has two fixed legs (A and B), up
 * to six optional legs (C to H), an order-setting section, buy and sell order parameters and three
 * begin/end time pairs. Optional legs are appended in C-to-H order and removed only from the tail,
 * and AllLegs is kept in step with whichever leg properties are set so the view can list them.
 * CopyToParam and CopyFromParam move the whole form to and from an ArbParam, which is the shared
 * path for creating a strategy instance, saving a .sty file and loading one. The add and
 * change-parameter commands are enabled only while every present section passes its CheckValide
 * test. Adding hands the new instance to listeners and the strategy factory before starting its
 * operation.
 */
using MessageBoxUtils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy
{
    /// <summary>
    /// Holds the editable state of one strategy definition; the leg properties, AllLegs and
    /// IsTargetFull must change together, which the commands and the load path below take care of.
    /// </summary>
    public class ArbAddViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        /// <summary>
        /// Name of the last file saved or loaded, without extension. CreateInstance copies it into
        /// the new instance's SourceGroup, and it stays empty until a save or load succeeds, unless
        /// it is set from outside.
        /// </summary>
        public string StrategyFileName { get; set; } = string.Empty;

        #region Property As Param

        /// <summary>
        /// Leg A is created in the constructor and never set to null by this class, so CopyToParam,
        /// CopyFromParam and IsInputCompleted dereference it without a check; the same holds for
        /// leg B.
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
        /// Optional legs C to H are null when absent. Each of their setters recomputes
        /// IsTargetFull, so assigning through the property rather than the field is what keeps that
        /// flag current.
        /// </summary>
        private ArbTargetInfoViewModel _TargetC;
        public ArbTargetInfoViewModel TargetC
        {
            get { return _TargetC; }
            set
            {
                if (_TargetC != value)
                {
                    _TargetC = value;
                    OnPropertyChanged("TargetC");
                    IsTargetFull = getIsTargetFull();
                }
            }
        }

        private ArbTargetInfoViewModel _TargetD;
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

        private ArbTargetInfoViewModel _TargetH;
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
        /// True only when all six optional legs exist; legs A and B are not checked because they
        /// are always present. Example: with C, D and E set and F, G, H null, this returns false
        /// and another leg can still be appended.
        /// </summary>
        private bool getIsTargetFull()
        {
            return (TargetC != null && TargetD != null && TargetE != null && TargetF != null && TargetG != null && TargetH != null);
        }

        /// <summary>
        /// Derived flag written only by the optional-leg setters; a value set from outside is
        /// overwritten by the next change to legs C to H.
        /// </summary>
        private bool _IsTargetFull;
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
        /// Ordered list of present legs for the view, starting with A and B. It is maintained by
        /// hand alongside the leg properties, so any code that creates a leg or sets one to null
        /// must also add it here or remove it from here.
        /// </summary>
        private ObservableCollection<ArbTargetInfoViewModel> _AllLegs;
        public ObservableCollection<ArbTargetInfoViewModel> AllLegs
        {
            get { return _AllLegs; }
            set
            {
                if (_AllLegs != value)
                {
                    _AllLegs = value;
                    OnPropertyChanged("AllLegs");
                }
            }
        }

        /// <summary>
        /// Builds a new arbitrage instance whose Param receives the current form values through
        /// CopyToParam, tagged with the current StrategyFileName.
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            ArbInstanceViewModel impliedModel = new ArbInstanceViewModel();
            CopyToParam(impliedModel.Param);
            impliedModel.SourceGroup = StrategyFileName;
            return impliedModel;
        }

        /// <summary>
        /// Writes form values into an existing ArbParam and does nothing when it is null. The fixed
        /// legs, settings and order parameters are copied into objects the param already holds,
        /// while optional legs get a fresh ArbTargetInfo when the param lacks one. When a
        /// view-model leg is null, the param's matching leg is not touched and keeps whatever it
        /// held before the call.
        /// </summary>
        public void CopyToParam(ArbParam arbParam)
        {
            if (arbParam == null)
            {
                return;
            }

            TargetA.TargetInfo.CopyTo(arbParam.TargetA);
            TargetB.TargetInfo.CopyTo(arbParam.TargetB);
            // Each optional leg is copied only if it exists in the form; the inner null check
            // creates the target object that CopyTo needs to write into.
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

            // SettingInfo, BuyOrderParam and SellOrderParam are always created in the constructor,
            // so they are copied without null checks.
            SettingInfo.SettingInfo.CopyTo(arbParam.SettingInfo);
            BuyOrderParam.OrderParam.CopyTo(arbParam.BuyOrderParam);
            SellOrderParam.OrderParam.CopyTo(arbParam.SellOrderParam);

            // The three trading time windows are plain DateTime values and are assigned directly
            // rather than copied through CopyTo.
            arbParam.BeginTime1 = this.BeginTime1;
            arbParam.EndTime1 = this.EndTime1;
            arbParam.BeginTime2 = this.BeginTime2;
            arbParam.EndTime2 = this.EndTime2;
            arbParam.BeginTime3 = this.BeginTime3;
            arbParam.EndTime3 = this.EndTime3;
        }

        /// <summary>
        /// Loads a param into the form and does nothing when it is null. AllLegs is rebuilt from
        /// scratch: A and B first, then each optional leg the param carries, in C-to-H order,
        /// creating a view model for any leg that is missing. Optional legs that exist in the form
        /// but not in the param are dropped from AllLegs, yet their properties stay set. A caller
        /// that wants the form to match the param must null them afterwards, as LoadFromFile does.
        /// </summary>
        public void CopyFromParam(ArbParam arbParam)
        {
            if (arbParam == null)
            {
                return;
            }
            // Clearing first keeps AllLegs free of duplicates, since the existing A and B
            // instances are added back just below.
            AllLegs.Clear();

            // Values are copied into the existing leg view models rather than replacing them, so
            // anything bound to TargetA and TargetB stays attached to the same objects.
            arbParam.TargetA.CopyTo(TargetA.TargetInfo);
            arbParam.TargetB.CopyTo(TargetB.TargetInfo);

            AllLegs.Add(TargetA);
            AllLegs.Add(TargetB);

            if (arbParam.TargetC != null)
            {
                // Creating the leg through the property raises its change notification and
                // refreshes IsTargetFull.
                if (TargetC == null)
                {
                    TargetC = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractC"));
                }
                arbParam.TargetC.CopyTo(TargetC.TargetInfo);
                AllLegs.Add(TargetC);
            }
            if (arbParam.TargetD != null)
            {
                if (TargetD == null)
                {
                    TargetD = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractD"));
                }
                arbParam.TargetD.CopyTo(TargetD.TargetInfo);
                AllLegs.Add(TargetD);
            }
            if (arbParam.TargetE != null)
            {
                if (TargetE == null)
                {
                    TargetE = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractE"));
                }
                arbParam.TargetE.CopyTo(TargetE.TargetInfo);
                AllLegs.Add(TargetE);
            }
            if (arbParam.TargetF != null)
            {
                if (TargetF == null)
                {
                    TargetF = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractF"));
                }
                arbParam.TargetF.CopyTo(TargetF.TargetInfo);
                AllLegs.Add(TargetF);
            }
            if (arbParam.TargetG != null)
            {
                if (TargetG == null)
                {
                    TargetG = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractG"));
                }
                arbParam.TargetG.CopyTo(TargetG.TargetInfo);
                AllLegs.Add(TargetG);
            }
            if (arbParam.TargetH != null)
            {
                if (TargetH == null)
                {
                    TargetH = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractH"));
                }
                arbParam.TargetH.CopyTo(TargetH.TargetInfo);
                AllLegs.Add(TargetH);
            }

            arbParam.SettingInfo.CopyTo(SettingInfo.SettingInfo);
            arbParam.BuyOrderParam.CopyTo(BuyOrderParam.OrderParam);
            arbParam.SellOrderParam.CopyTo(SellOrderParam.OrderParam);

            // Setting through the properties raises change notifications only for values that
            // actually differ.
            BeginTime1 = arbParam.BeginTime1;
            EndTime1 = arbParam.EndTime1;
            BeginTime2 = arbParam.BeginTime2;
            EndTime2 = arbParam.EndTime2;
            BeginTime3 = arbParam.BeginTime3;
            EndTime3 = arbParam.EndTime3;
        }

        /// <summary>
        /// Adds the next optional leg: the first null one in the order C, D, E, F, G, H is created
        /// with its resource title and appended to AllLegs. Example: with C and D present, a call
        /// creates E. When all six exist, the command body does nothing.
        /// </summary>
        private ICommand _AppendLegCommand;
        public ICommand AppendLegCommand
        {
            get
            {
                if (_AppendLegCommand == null)
                {
                    _AppendLegCommand = new RelayCommand(param =>
                    {
                        if (TargetC == null)
                        {
                            TargetC = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractC"));
                            AllLegs.Add(TargetC);
                        }
                        else if (TargetD == null)
                        {
                            TargetD = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractD"));
                            AllLegs.Add(TargetD);
                        }
                        else if (TargetE == null)
                        {
                            TargetE = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractE"));
                            AllLegs.Add(TargetE);
                        }
                        else if (TargetF == null)
                        {
                            TargetF = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractF"));
                            AllLegs.Add(TargetF);
                        }
                        else if (TargetG == null)
                        {
                            TargetG = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractG"));
                            AllLegs.Add(TargetG);
                        }
                        else if (TargetH == null)
                        {
                            TargetH = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractH"));
                            AllLegs.Add(TargetH);
                        }
                    });
                }

                return _AppendLegCommand;
            }
        }

        /// <summary>
        /// Removes an optional leg, but only the last one present. This keeps the present optional
        /// legs contiguous from C, which AppendLegCommand relies on when it fills the first gap.
        /// </summary>
        private ICommand _DeleteLegCommand;
        public ICommand DeleteLegCommand
        {
            get
            {
                if (_DeleteLegCommand == null)
                {
                    _DeleteLegCommand = new RelayCommand(param =>
                    {
                        // The command parameter is the leg to delete; anything that is not an
                        // ArbTargetInfoViewModel is ignored.
                        var arbTarget = param as ArbTargetInfoViewModel;
                        if (arbTarget != null)
                        {
                            // Legs A and B match none of these branches, so they can never be
                            // deleted. H is always the tail when present, so it is removed
                            // unconditionally.
                            if (arbTarget == TargetH)
                            {
                                AllLegs.Remove(TargetH);
                                TargetH = null;
                            }
                            else if (arbTarget == TargetG)
                            {
                                // Each earlier leg is removed only when every later leg is null.
                                // Example: with C, D and E present, deleting D does nothing
                                // because E is still set; deleting E first and then D succeeds.
                                if (TargetH == null)
                                {
                                    AllLegs.Remove(TargetG);
                                    TargetG = null;
                                }
                            }
                            else if (arbTarget == TargetF)
                            {
                                if (TargetH == null && TargetG == null)
                                {
                                    AllLegs.Remove(TargetF);
                                    TargetF = null;
                                }
                            }
                            else if (arbTarget == TargetE)
                            {
                                if (TargetH == null && TargetG == null && TargetF == null)
                                {
                                    AllLegs.Remove(TargetE);
                                    TargetE = null;
                                }
                            }
                            else if (arbTarget == TargetD)
                            {
                                if (TargetH == null && TargetG == null && TargetF == null && TargetE == null)
                                {
                                    AllLegs.Remove(TargetD);
                                    TargetD = null;
                                }
                            }
                            else if (arbTarget == TargetC)
                            {
                                if (TargetH == null && TargetG == null && TargetF == null && TargetE == null && TargetD == null)
                                {
                                    AllLegs.Remove(TargetC);
                                    TargetC = null;
                                }
                            }
                        }
                    }, param =>
                    {
                        // Mirrors the checks in the execute body, so the delete action for a leg
                        // is enabled only when that leg is the current tail. A null or non-leg
                        // parameter, and legs A and B, yield false.
                        var arbTarget = param as ArbTargetInfoViewModel;
                        if (arbTarget != null)
                        {
                            if (arbTarget == TargetH)
                            {
                                return true;
                            }
                            else if (arbTarget == TargetG)
                            {
                                return TargetH == null;
                            }
                            else if (arbTarget == TargetF)
                            {
                                return TargetG == null && TargetH == null;
                            }
                            else if (arbTarget == TargetE)
                            {
                                return TargetG == null && TargetH == null && TargetF == null;
                            }
                            else if (arbTarget == TargetD)
                            {
                                return TargetG == null && TargetH == null && TargetF == null && TargetE == null;
                            }
                            else if (arbTarget == TargetC)
                            {
                                return TargetG == null && TargetH == null && TargetF == null && TargetE == null && TargetD == null;
                            }
                        }

                        return false;
                    });
                }
                return _DeleteLegCommand;
            }
        }

        private bool _IsJustViewing;
        public bool IsJustViewing
        {
            get
            {
                return _IsJustViewing;
            }
            set
            {
                if (_IsJustViewing != value)
                {
                    _IsJustViewing = value;
                    OnPropertyChanged("IsJustViewing");
                }
            }
        }

        private bool _IsForChangeParam;
        public bool IsForChangeParam
        {
            get
            {
                return _IsForChangeParam;
            }
            set
            {
                if (_IsForChangeParam != value)
                {
                    _IsForChangeParam = value;
                    OnPropertyChanged("IsForChangeParam");
                }
            }
        }

        /// <summary>
        /// Raised by ChangeParamCommand just before the dialog closes, with this view model as
        /// sender.
        /// </summary>
        public event EventHandler ChangeParamEvent;
        private ICommand _ChangeParamCommand;
        public ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Notifies listeners and then closes, so handlers run before CloseCommand
                    // executes. The command is enabled only while IsInputCompleted passes.
                    _ChangeParamCommand = new RelayCommand(param =>
                        {
                            ChangeParamEvent?.Invoke(this, new EventArgs());
                            CloseCommand.Execute(null);
                        }, param => IsInputCompleted());
                }

                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// First of three begin/end time pairs that CopyToParam and CopyFromParam copy as a block;
        /// no ordering between a begin and its end is enforced here.
        /// </summary>
        private DateTime _BeginTime1;
        public DateTime BeginTime1
        {
            get
            {
                return _BeginTime1;
            }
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
        public DateTime EndTime1
        {
            get
            {
                return _EndTime1;
            }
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
        public DateTime BeginTime2
        {
            get
            {
                return _BeginTime2;
            }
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
        public DateTime EndTime2
        {
            get
            {
                return _EndTime2;
            }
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
        public DateTime BeginTime3
        {
            get
            {
                return _BeginTime3;
            }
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
        public DateTime EndTime3
        {
            get
            {
                return _EndTime3;
            }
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

        /// <summary>
        /// Sets up the minimum shape of a strategy: legs A and B, the settings section and the buy
        /// and sell order parameters, with AllLegs holding A and B. Optional legs start null, so
        /// IsTargetFull starts false.
        /// </summary>
        public ArbAddViewModel()
        {
            TargetA = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractA"));
            TargetB = new ArbTargetInfoViewModel(ResourcesHelper.GetResource("Res_ContractB"));
            SettingInfo = new ArbOrderSettingInfoViewModel();
            // The buy and sell sections differ only in the boolean passed to
            // ArbOrderParamViewModel and in their resource title. Both get a new
            // StrategyOrderParam built with the same argument.
            BuyOrderParam = new ArbOrderParamViewModel(true) { OrderParam = new StrategyOrderParam(50000), Title = ResourcesHelper.GetResource("Res_ParameterBuy") };
            SellOrderParam = new ArbOrderParamViewModel(false) { OrderParam = new StrategyOrderParam(50000), Title = ResourcesHelper.GetResource("Res_ParameterSell") };
            // A and B are listed first here, and CopyFromParam restores the same order after
            // clearing.
            AllLegs = new ObservableCollection<ArbTargetInfoViewModel>()
            {
                TargetA,
                TargetB
            };
        }

        /// <summary>
        /// Adds the strategy and closes the dialog. The command parameter is cast to string and
        /// compared with "true" to decide whether the strategy starts at once. Null or any other
        /// string means false, while a non-string parameter makes the cast throw.
        /// </summary>
        private ICommand _addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(param =>
                    {
                        // The same-direction confirmation applies only when the secondary-confirm
                        // setting is on and AllLegs holds at least two legs; otherwise the
                        // strategy is added without asking.
                        if (BasicSettingViewModel.GetMultiVarietyArbitrageSecondaryConfirmCheck() && AllLegs != null && AllLegs.Count > 1)
                        {
                            // Both flags test every leg's TradeSide: IsAAllBuy is true when all
                            // legs are buy, and IsAAllSell when none is. Example: legs A, B and C
                            // all buy gives IsAAllBuy true and a prompt, while A buy and B sell
                            // gives both false and no prompt.
                            bool IsAAllBuy = AllLegs.All(item => item.TargetInfo.TradeSide.IsBuyTradeSide());
                            bool IsAAllSell = AllLegs.All(item => !item.TargetInfo.TradeSide.IsBuyTradeSide());

                            if (IsAAllBuy || IsAAllSell)
                            {
                                // Only OK proceeds; Cancel returns with nothing added and the
                                // dialog left open.
                                if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_InTheSameDirectionConfirm"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                                {
                                    // AddStrategy always returns true, so the dialog closes after
                                    // every add that reaches it.
                                    var flag = AddStrategy((string)param == "true" ? true : false);
                                    if (flag)
                                    {
                                        CloseCommand.Execute("");
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                var flag = AddStrategy((string)param == "true" ? true : false);
                                if (flag)
                                {
                                    CloseCommand.Execute("");
                                }
                            }
                        }
                        else
                        {
                            var flag = AddStrategy((string)param == "true" ? true : false);
                            if (flag)
                            {
                                CloseCommand.Execute("");
                            }
                        }
                    }, param =>
                     {
                         // Re-evaluated by the command system, so the add action follows the
                         // validation state of all present sections.
                         return IsInputCompleted();
                     });
                }

                return _addcommand;
            }
        }

        /// <summary>
        /// Returns true only when every present section validates, where CheckValide returns 0 for
        /// a valid value. Absent optional legs are skipped, while A, B, the settings and both order
        /// parameters are always checked. The &amp;&amp; chain stops at the first failing section.
        /// </summary>
        private bool IsInputCompleted()
        {
            return TargetA.TargetInfo.CheckValide() == 0
                  && TargetB.TargetInfo.CheckValide() == 0
                  && (TargetC == null || TargetC.TargetInfo.CheckValide() == 0)
                  && (TargetD == null || TargetD.TargetInfo.CheckValide() == 0)
                  && (TargetE == null || TargetE.TargetInfo.CheckValide() == 0)
                  && (TargetF == null || TargetF.TargetInfo.CheckValide() == 0)
                  && (TargetG == null || TargetG.TargetInfo.CheckValide() == 0)
                  && (TargetH == null || TargetH.TargetInfo.CheckValide() == 0)
                  && SettingInfo.SettingInfo.CheckValide() == 0
                  && BuyOrderParam.OrderParam.CheckValide() == 0
                  && SellOrderParam.OrderParam.CheckValide() == 0;
        }

        /// <summary>
        /// Raised with the new instance before it is registered with StrategyViewModelFactory and
        /// before its operation command runs.
        /// </summary>
        public event Action<StrategyInstanceViewModel> AddInstanceEvent;
        /// <summary>
        /// 最终添加的实例
        /// </summary>
        protected bool AddStrategy(bool start)
        {
            // CreateInstance always builds an ArbInstanceViewModel, which is what makes the cast
            // below hold. IsBeginAtOnce carries the start flag taken from the command parameter.
            StrategyInstanceViewModel model = CreateInstance();
            ((ArbInstanceViewModel)model).Param.IsBeginAtOnce = start;
            AddInstanceEvent?.Invoke(model);
            // Registration with the shared factory comes before OperationCommand runs, so the
            // factory already holds the instance when its operation starts.
            StrategyViewModelFactory.GetInstance().AddStrategy(model);
            model.OperationCommand.Execute(null);
            // There is no failure result here; exceptions from the calls above propagate out of
            // the command.
            return true;
        }

        #region 文件保存与读取
        /// <summary>
        /// Command wrappers for saving and loading; no can-execute delegate is passed to either
        /// RelayCommand.
        /// </summary>
        private ICommand _SaveToFileCommand;
        public ICommand SaveToFileCommand
        {
            get
            {
                if (_SaveToFileCommand == null)
                {
                    _SaveToFileCommand = new RelayCommand(param =>
                    {
                        SaveToFile();
                    });
                }

                return _SaveToFileCommand;
            }
        }

        private ICommand _LoadFromFileCommand;
        public ICommand LoadFromFileCommand
        {
            get
            {
                if (_LoadFromFileCommand == null)
                {
                    _LoadFromFileCommand = new RelayCommand(param =>
                    {
                        LoadFromFile();
                    });
                }

                return _LoadFromFileCommand;
            }
        }

        /// <summary>
        /// Asks for a target path, copies the current form into a new ArbParam, serializes it and
        /// writes the text to the chosen file. StrategyFileName changes only after the write
        /// succeeds. Any exception from copying, serializing or writing is shown with its message
        /// and leaves the name unchanged.
        /// </summary>
        private void SaveToFile()
        {
            var openFileDlg = new System.Windows.Forms.SaveFileDialog();
            // Offers .sty files first, with an all-files fallback; DefaultExt supplies the
            // extension when the user types a name without one.
            openFileDlg.Filter = "Strategy Files|*.sty|All Files (*.*)|*.*";
            openFileDlg.DefaultExt = ".sty";
            if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    ArbParam param = new ArbParam();
                    CopyToParam(param);

                    string content = ArbUtils.GetSerializeStr(param);
                    WHelper.SaveToFile(openFileDlg.FileName, content);
                    StrategyFileName = System.IO.Path.GetFileNameWithoutExtension(openFileDlg.FileName);
                }
                catch (Exception ex)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileSaveFailed", WordsType.English_specific) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), isClearButtonVisible: true);
                }
            }
        }

        /// <summary>
        /// Asks for a strategy file and reads it whole. It then parses the text into a key/value
        /// dictionary and, when that dictionary is non-empty, fills an ArbParam through the CATS
        /// adapter and loads it into the form.
        /// </summary>
        private void LoadFromFile()
        {
            var openFileDlg = new System.Windows.Forms.OpenFileDialog();
            openFileDlg.Filter = "Strategy Files|*.sty|All Files (*.*)|*.*";
            // The dialog itself accepts paths that do not exist; the File.Exists check below
            // rejects them, and a missing file ends the method without a message.
            openFileDlg.CheckFileExists = false;
            if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && System.IO.File.Exists(openFileDlg.FileName))
            {
                //打开文本文件  
                string paramStr = string.Empty;
                try
                {
                    // FileShare.None asks for exclusive access, so a file that another process
                    // holds open fails to open and takes the catch path.
                    using (FileStream objFileStream = new FileStream(openFileDlg.FileName, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        //通String.StreamRead对象读取文件的值  
                        using (StreamReader objStreamReader = new StreamReader(objFileStream))
                        {
                            paramStr = objStreamReader.ReadToEnd();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After a read failure the error is shown, but execution continues to the
                    // parsing step with paramStr still empty.
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoadPolicyFile", WordsType.English_spaceAfter) + openFileDlg.FileName + ResourcesHelper.GetResource("Res_Failed", WordsType.English_spaceAfter | WordsType.English_spaceBefore | WordsType.English_specific) + ex.Message, ResourcesHelper.GetResource("Res_Remind"), isClearButtonVisible: true);
                }

                var paramDic = ArbUtils.ParseSerializeStr(paramStr);
                // An empty dictionary leaves the form and StrategyFileName unchanged.
                if (paramDic.Count > 0)
                {
                    ArbParam param = new ArbParam();
                    CATSArbitragePortfolioStrategyAdapter.FillParamFromDic(paramDic, param);
                    // Loading overwrites A, B, the settings, the order parameters and the time
                    // windows, and rebuilds AllLegs from the file's legs.
                    CopyFromParam(param);
                    // CopyFromParam never clears optional legs, so those absent from the file are
                    // nulled here. They are already out of AllLegs because CopyFromParam cleared
                    // it, and each assignment refreshes IsTargetFull. Example: the form has C, D
                    // and E and the file has only C, so D and E are set to null here.
                    if (param.TargetC == null && TargetC != null)
                    {
                        TargetC = null;
                    }
                    if (param.TargetD == null && TargetD != null)
                    {
                        TargetD = null;
                    }
                    if (param.TargetE == null && TargetE != null)
                    {
                        TargetE = null;
                    }
                    if (param.TargetF == null && TargetF != null)
                    {
                        TargetF = null;
                    }
                    if (param.TargetG == null && TargetG != null)
                    {
                        TargetG = null;
                    }
                    if (param.TargetH == null && TargetH != null)
                    {
                        TargetH = null;
                    }
                    
                    // Recorded only when the file parsed into at least one entry, so a later
                    // CreateInstance tags the instance with this file name.
                    StrategyFileName = System.IO.Path.GetFileNameWithoutExtension(openFileDlg.FileName);
                }
            }
        }
        #endregion
    }
}
