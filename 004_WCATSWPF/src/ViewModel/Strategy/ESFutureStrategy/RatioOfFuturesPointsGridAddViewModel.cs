/*
 * Backs a three-step wizard that builds one ratio-of-futures-points grid strategy instance from a
 * basic page (BasicParam), a grid page (GridParam) and a trade page (TradeParam, with buy and sell
 * halves). CurrentParam holds the page on show, and the IsFirstStep/IsLastStep flags derived from
 * it enable or disable the step commands. NextStepCommand validates the current page before moving
 * on; PrevStepCommand moves back without checks. AddCommand needs every page valid, may store the
 * basic times as defaults, checks the replace counts, then creates, announces, registers and
 * optionally starts the instance and records the chosen accounts. ChangeParamCommand raises
 * ChangeParamEvent and closes instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using System.Windows;
using System.Transactions;
using static WCATSWPF.Common.BindableBase;
using System.Windows.Controls;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsGridAddViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        /// <summary>
        /// Each of the three page objects is created once in the constructor; these setters raise
        /// PropertyChanged only when handed a different reference.
        /// </summary>
        private RatioOfFuturesPointsParamViewModel _BasicParam;
        public RatioOfFuturesPointsParamViewModel BasicParam
        {
            get { return _BasicParam; }
            set
            {
                if (_BasicParam != value)
                {
                    _BasicParam = value;
                    OnPropertyChanged("BasicParam");
                }
            }
        }

        private RatioOfFuturesPointsGridParam _GridParam;
        public RatioOfFuturesPointsGridParam GridParam
        {
            get { return _GridParam; }
            set
            {
                if (_GridParam != value)
                {
                    _GridParam = value;
                    OnPropertyChanged("GridParam");
                }
            }
        }

        private RatioOfFuturesPointsGridTradeParam _TradeParam;
        public RatioOfFuturesPointsGridTradeParam TradeParam
        {
            get { return _TradeParam; }
            set
            {
                if (_TradeParam != value)
                {
                    _TradeParam = value;
                    OnPropertyChanged("TradeParam");
                }
            }
        }

        /// <summary>
        /// The page shown by the view. Its setter derives the step flags from the object's type:
        /// the basic page sets IsFirstStep, the trade page sets IsLastStep, and the grid page
        /// clears both. For example, moving from BasicParam to GridParam turns IsFirstStep from
        /// true to false while IsLastStep stays false.
        /// </summary>
        private object _CurrentParam;
        public object CurrentParam
        {
            get
            {
                return _CurrentParam;
            }
            set
            {
                if (_CurrentParam != value)
                {
                    _CurrentParam = value;
                    OnPropertyChanged("CurrentParam");

                    this.IsFirstStep = _CurrentParam is RatioOfFuturesPointsParamViewModel;
                    this.IsLastStep = _CurrentParam is RatioOfFuturesPointsGridTradeParam;
                }
            }
        }

        /// <summary>
        /// Starts true to match the constructor, which shows BasicParam first; that assignment
        /// therefore changes neither flag.
        /// </summary>
        private bool _IsFirstStep = true;
        public bool IsFirstStep
        {
            get { return _IsFirstStep; }
            set
            {
                if (_IsFirstStep != value)
                {
                    _IsFirstStep = value;
                    OnPropertyChanged("IsFirstStep");
                    // Next and Prev enablement reads these flags, so WPF is told to re-query
                    // commands as soon as a flag changes.
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Starts false; only a switch to the trade page sets it.
        /// </summary>
        private bool _IsLastStep;
        public bool IsLastStep
        {
            get
            {
                return _IsLastStep;
            }
            set
            {
                if (_IsLastStep != value)
                {
                    _IsLastStep = value;
                    OnPropertyChanged("IsLastStep");
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        private bool _IsJustViewing;
        public bool IsJustViewing
        {
            get { return _IsJustViewing; }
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

        public event EventHandler ChangeParamEvent = null;

        private System.Windows.Input.ICommand _ChangeParamCommand;
        public System.Windows.Input.ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Like AddCommand, this is enabled only when every page is valid; handlers run
                    // before the dialog closes, and nothing is created or remembered on this path.
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    }, param =>
                   {
                       return IsInputCompleted();
                   });
                }

                return _ChangeParamCommand;
            }
        }

        private System.Windows.Input.ICommand _NextStepCommand;
        public System.Windows.Input.ICommand NextStepCommand
        {
            get
            {
                if (_NextStepCommand == null)
                {
                    _NextStepCommand = new RelayCommand(param =>
                    {
                        // Leaving the basic page requires BasicParam.CheckValide; on failure a
                        // message is shown and CurrentParam stays where it is.
                        if (this.CurrentParam is RatioOfFuturesPointsParamViewModel)
                        {
                            if (!BasicParam.CheckValide())
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputTheCompletedParameters"), ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            this.CurrentParam = GridParam;
                        }
                        else if (this.CurrentParam is RatioOfFuturesPointsGridParam)
                        {
                            // GridParam.CheckValide returns an int code where 0 means valid; any
                            // other code is turned into message text by GetInvalideCodeText and
                            // the step is refused.
                            int invalidCode = GridParam.CheckValide();
                            if (invalidCode != 0)
                            {
                                WPFMessageBox.Show(RatioOfFuturesPointsGridParam.GetInvalideCodeText(invalidCode), ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            this.CurrentParam = TradeParam;
                        }
                    }, param =>
                    {
                        // The trade page has no branch above, and this check disables the command
                        // there.
                        return !this.IsLastStep;
                    });
                }
                return _NextStepCommand;
            }
        }

        private System.Windows.Input.ICommand _PrevStepCommand;
        public System.Windows.Input.ICommand PrevStepCommand
        {
            get
            {
                if (_PrevStepCommand == null)
                {
                    _PrevStepCommand = new RelayCommand(param =>
                    {
                        // Going back skips validation; the basic page needs no branch because
                        // IsFirstStep disables the command on it.
                        if (this.CurrentParam is RatioOfFuturesPointsGridTradeParam)
                        {
                            this.CurrentParam = GridParam;
                        }
                        else if (this.CurrentParam is RatioOfFuturesPointsGridParam)
                        {
                            this.CurrentParam = BasicParam;
                        }
                    }, param =>
                    {
                        return !IsFirstStep;
                    });
                }
                return _PrevStepCommand;
            }
        }

        private System.Windows.Input.ICommand _addcommand;
        public System.Windows.Input.ICommand AddCommand
        {
            get
            {
                if (_addcommand == null)
                {
                    _addcommand = new RelayCommand(o =>
                    {
                        // Asked only while IsPromptToSaveTime is set; answering No only skips
                        // saving BasicParam's times, and adding continues.
                        if (IsPromptToSaveTime && WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToSetTheTimeAsTheDefaultTimeSoThatTheTimeParameterIs"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            BasicParam.SaveToDefaultTimes();
                        }

                        // Exactly the string "true" starts the instance after adding. AddStrategy
                        // can return false here, in which case the dialog stays open.
                        if (AddStrategy((string)o == "true"))
                        {
                            CloseCommand.Execute("");
                        }
                    }, o =>
                    {
                        // Enabled once every page is valid, whatever step is on show, so adding
                        // does not require reaching the trade page.
                        return IsInputCompleted();
                    });
                }
                return _addcommand;
            }

        }

        /// <summary>
        /// True only when all eight BasicParam time strings are null or empty after loading;
        /// SaveTimeToDefaultCommand clears it.
        /// </summary>
        private bool IsPromptToSaveTime { get; set; }

        private System.Windows.Input.ICommand _SaveTimeToDefaultCommand;
        public System.Windows.Input.ICommand SaveTimeToDefaultCommand
        {
            get
            {
                if (_SaveTimeToDefaultCommand == null)
                {
                    _SaveTimeToDefaultCommand = new RelayCommand(param =>
                    {
                        // Cleared first so AddCommand no longer asks about saving times that were
                        // just stored.
                        IsPromptToSaveTime = false;
                        BasicParam.SaveToDefaultTimes();
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheDefaultTimeIsSavedSuccessfullyTheDefaultTimeWillBeLoaded"), ResourcesHelper.GetResource("Res_Remind"));
                    });
                }

                return _SaveTimeToDefaultCommand;
            }
        }

        /// <summary>
        /// Static fields belong to this class alone, so this wizard remembers accounts apart from
        /// the single-instance add dialog; they stay empty until the first successful AddStrategy.
        /// </summary>
        private static string _LastestCallAccount = string.Empty; //上次使用的买入账户
        private static string _LastestCallAccountType = string.Empty;
        private static string _LastestPutAccount = string.Empty; //上次使用的卖出账户
        private static string _LastestPutAccountType = string.Empty;

        /// <summary>
        /// The three pages are created first because the time loading, the prompt flag and the
        /// account reselection below all go through BasicParam.
        /// </summary>
        public RatioOfFuturesPointsGridAddViewModel()
        {
            this.BasicParam = new RatioOfFuturesPointsParamViewModel();
            this.GridParam = new RatioOfFuturesPointsGridParam();
            this.TradeParam = new RatioOfFuturesPointsGridTradeParam();

            // IsPromptToSaveTime is computed after both loads, from the times they leave in
            // BasicParam.
            BasicParam.LoadDefaultTimes();
            BasicParam.LoadTimeFromBase();

            IsPromptToSaveTime = string.IsNullOrEmpty(BasicParam.BeginTime1) && string.IsNullOrEmpty(BasicParam.BeginTime2) &&
                                 string.IsNullOrEmpty(BasicParam.BeginTime3) && string.IsNullOrEmpty(BasicParam.BeginTime4) &&
                                 string.IsNullOrEmpty(BasicParam.EndTime1) && string.IsNullOrEmpty(BasicParam.EndTime2) &&
                                 string.IsNullOrEmpty(BasicParam.EndTime3) && string.IsNullOrEmpty(BasicParam.EndTime4);

            // The step flags already match the basic page, so this assignment only announces
            // CurrentParam.
            this.CurrentParam = BasicParam;

            // The last buy account is reselected only when both its number and type were
            // remembered and a logged-in account matches both; otherwise the current item is left
            // alone.
            if (!string.IsNullOrEmpty(_LastestCallAccount) && !string.IsNullOrEmpty(_LastestCallAccountType))//默认是上一次设置的买入账户
            {
                ModelAccount callAccount = BasicParam.CallAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>()
                          .FirstOrDefault(x => x.Account == _LastestCallAccount && x.AcctType == _LastestCallAccountType);
                if (callAccount != null)
                {
                    BasicParam.CallAccountComprehensiveInfo.LoginedAccountsView.MoveCurrentTo(callAccount);
                }
            }
            // The sell side follows the same rule, independently of the buy side.
            if (!string.IsNullOrEmpty(_LastestPutAccount) && !string.IsNullOrEmpty(_LastestPutAccountType))//默认是上一次设置的卖出账户
            {
                ModelAccount putAccount = BasicParam.PutAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>()
                          .FirstOrDefault(x => x.Account == _LastestPutAccount && x.AcctType == _LastestPutAccountType);
                if (putAccount != null)
                {
                    BasicParam.PutAccountComprehensiveInfo.LoginedAccountsView.MoveCurrentTo(putAccount);
                }
            }
        }

        /// <summary>
        /// Short-circuits left to right: BasicParam's bool check first, then the grid code and the
        /// buy and sell trade codes, each of which must be 0. For example, a valid basic page with
        /// a nonzero grid code fails without checking the trade halves.
        /// </summary>
        private bool IsInputCompleted()
        {
            return BasicParam.CheckValide()
                && GridParam.CheckValide() == 0
                && TradeParam.BuyTradeParam.CheckValide() == 0
                && TradeParam.SellTradeParam.CheckValide() == 0;
        }

        /// <summary>
        /// The instance receives four separately copied parts; TradeParam itself is not copied,
        /// only its BuyTradeParam and SellTradeParam, into the instance's own properties of those
        /// names.
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            var instance = new RatioOfFuturesPointsGridInstanceViewModel();
            BasicParam.CopyTo(instance.BasicParam);
            GridParam.CopyTo(instance.GridParam);
            TradeParam.BuyTradeParam.CopyTo(instance.BuyTradeParam);
            TradeParam.SellTradeParam.CopyTo(instance.SellTradeParam);
            return instance;
        }

        public event Action<StrategyInstanceViewModel> AddInstanceEvent = null;

        protected bool AddStrategy(bool start)
        {
            // A side passes when NumReplace is at most its MaxReplaceNum, so equal values pass: 3
            // against a maximum of 3 is accepted, while 4 against 3 on either side is rejected.
            if (TradeParam.BuyTradeParam.NumReplace > TradeParam.BuyTradeParam.MaxReplaceNum || TradeParam.SellTradeParam.NumReplace > TradeParam.SellTradeParam.MaxReplaceNum)
            {
                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheNumberOfWithdrawalAndCompensationCannotExceed", WordsType.StrategyWords)}{TradeParam.BuyTradeParam.MaxReplaceNum}{ResourcesHelper.GetResource("Res_Second_Ci", WordsType.Grid)}", ResourcesHelper.GetResource("Res_Remind"));
                // Returning false leaves the dialog open and creates, registers and remembers
                // nothing.
                return false;
            }
            // After the check the order matches the single-instance dialog: AddInstanceEvent
            // subscribers first, then the factory, then the optional start through
            // OperationCommand.
            StrategyInstanceViewModel instance = CreateInstance();
            if (AddInstanceEvent != null) AddInstanceEvent(instance);
            StrategyViewModelFactory.GetInstance().AddStrategy(instance);
            if (start)
                instance.OperationCommand.Execute(null);

            // Accounts are remembered only after a successful add, taken from BasicParam, for the
            // next wizard of this class.
            _LastestCallAccount = BasicParam.CallAcct;
            _LastestCallAccountType = BasicParam.CallAcctType;
            _LastestPutAccount = BasicParam.PutAcct;
            _LastestPutAccountType = BasicParam.PutAcctType;
            return true;
        }
    }
}
