/*
 * Backs the dialog that creates one ratio-of-futures-points strategy instance from the single
 * parameter object held in Param. The constructor loads time values into Param. It then decides
 * whether adding should offer to store those times as defaults, and reselects the buy and sell
 * accounts remembered in static fields from the previous add. AddCommand, enabled only while
 * Param.CheckValide passes, may save the times, then builds an instance through CreateInstance,
 * hands it to AddInstanceEvent subscribers and to StrategyViewModelFactory, starts it on request,
 * records the accounts and closes. ChangeParamCommand creates nothing: it raises ChangeParamEvent
 * and closes, leaving the edited Param to the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    public class RatioOfFuturesPointsAddViewModel : CloseableViewModel, IStrategyAddViewModel
    {
        private System.Windows.Input.ICommand _SaveTimeToDefaultCommand;
        public System.Windows.Input.ICommand SaveTimeToDefaultCommand
        {
            get
            {
                if (_SaveTimeToDefaultCommand == null)
                {
                    // Clearing IsPromptToSaveTime first means a later AddCommand in this dialog no
                    // longer asks whether to save times that are already stored.
                    _SaveTimeToDefaultCommand = new RelayCommand(param =>
                    {
                        IsPromptToSaveTime = false;
                        Param.SaveToDefaultTimes();
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheDefaultTimeIsSavedSuccessfullyTheDefaultTimeWillBeLoaded"), ResourcesHelper.GetResource("Res_Remind"));
                    });
                }

                return _SaveTimeToDefaultCommand;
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
                        // The Yes/No question appears only while IsPromptToSaveTime is set,
                        // because && skips the dialog otherwise; answering No only skips saving,
                        // and the strategy is still added below.
                        if (IsPromptToSaveTime && WPFMessageBox.Show(ResourcesHelper.GetResource("Res_DoYouWantToSetTheTimeAsTheDefaultTimeSoThatTheTimeParameterIs"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            Param.SaveToDefaultTimes();
                        }

                        // The command parameter selects start-after-add: exactly the string "true"
                        // starts the instance; null or any other string adds without starting, and
                        // a non-string parameter makes the cast throw InvalidCastException.
                        if ( AddStrategy((string)o == "true") )
                        {
                            // AddStrategy in this class returns true on every path, so the dialog
                            // closes after each add.
                            CloseCommand.Execute("");
                        }
                    }, o =>
                    {
                        // Enablement follows Param.CheckValide; Param_PropertyChanged makes WPF
                        // re-ask this after every change in Param.
                        return IsInputCompleted();
                    });
                }
                return _addcommand;
            }

        }

        /// <summary>
        /// Set once in the constructor, true only when all eight begin and end time strings are
        /// null or empty after both loads; afterwards only SaveTimeToDefaultCommand clears it.
        /// </summary>
        private bool IsPromptToSaveTime { get; set; }

        /// <summary>
        /// IsJustViewing and IsForChangeParam are only stored and announced here; a setter given
        /// the current value raises no PropertyChanged.
        /// </summary>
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

        /// <summary>
        /// Raised by ChangeParamCommand with this view model as sender, so a handler can read Param
        /// before the dialog closes.
        /// </summary>
        public event EventHandler ChangeParamEvent = null;

        private System.Windows.Input.ICommand _ChangeParamCommand;
        public System.Windows.Input.ICommand ChangeParamCommand
        {
            get
            {
                if (_ChangeParamCommand == null)
                {
                    // Handlers run synchronously before CloseCommand, and this path neither calls
                    // AddStrategy nor updates the remembered accounts.
                    _ChangeParamCommand = new RelayCommand(param =>
                    {
                        if (ChangeParamEvent != null)
                        {
                            ChangeParamEvent(this, new EventArgs());
                        }
                        CloseCommand.Execute(null);
                    }, param =>
                    {
                        // Same validity rule as AddCommand, so changed parameters can be submitted
                        // only when complete.
                        return IsInputCompleted();
                    });
                }

                return _ChangeParamCommand;
            }
        }

        /// <summary>
        /// Created inline, so it exists before the constructor body runs; assigning another object
        /// later raises no PropertyChanged and leaves the constructor's PropertyChanged
        /// subscription on the old object.
        /// </summary>
        public RatioOfFuturesPointsParamViewModel Param { get; set; } = new RatioOfFuturesPointsParamViewModel();

        /// <summary>
        /// These four statics are shared by every object of this class for the life of the process
        /// and stay empty until the first AddStrategy; account and type are kept apart because
        /// reselection must match both.
        /// </summary>
        private static string _LastestCallAccount = string.Empty; //上次使用的买入账户
        private static string _LastestCallAccountType = string.Empty;
        private static string _LastestPutAccount = string.Empty; //上次使用的卖出账户
        private static string _LastestPutAccountType = string.Empty;

        public RatioOfFuturesPointsAddViewModel()
        {
            // Both loads run before IsPromptToSaveTime is computed, so the flag reflects the times
            // left after LoadTimeFromBase.
            Param.LoadDefaultTimes();
            Param.LoadTimeFromBase();

            IsPromptToSaveTime = string.IsNullOrEmpty(Param.BeginTime1) && string.IsNullOrEmpty(Param.BeginTime2) &&
                                 string.IsNullOrEmpty(Param.BeginTime3) && string.IsNullOrEmpty(Param.BeginTime4) &&
                                 string.IsNullOrEmpty(Param.EndTime1) && string.IsNullOrEmpty(Param.EndTime2) &&
                                 string.IsNullOrEmpty(Param.EndTime3) && string.IsNullOrEmpty(Param.EndTime4);

            // Subscribing only after the loads means changes made while loading do not trigger
            // command requeries.
            Param.PropertyChanged += Param_PropertyChanged;

            // Reselection needs both the remembered account and its type, and a logged-in account
            // matching both; if none matches, the view's current item is left as it was.
            if (!string.IsNullOrEmpty(_LastestCallAccount) && !string.IsNullOrEmpty(_LastestCallAccountType))//默认是上一次设置的买入账户
            {
                ModelAccount callAccount = Param.CallAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>()
                          .FirstOrDefault(x => x.Account == _LastestCallAccount && x.AcctType == _LastestCallAccountType);
                if (callAccount!=null)
                {
                    Param.CallAccountComprehensiveInfo.LoginedAccountsView.MoveCurrentTo(callAccount);
                }
            }
            // The sell side follows the same rule with its own remembered pair, independently of
            // the buy side.
            if (!string.IsNullOrEmpty(_LastestPutAccount) && !string.IsNullOrEmpty(_LastestPutAccountType))//默认是上一次设置的卖出账户
            {
                ModelAccount putAccount = Param.PutAccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>()
                          .FirstOrDefault(x => x.Account == _LastestPutAccount && x.AcctType == _LastestPutAccountType);
                if (putAccount != null)
                {
                    Param.PutAccountComprehensiveInfo.LoginedAccountsView.MoveCurrentTo(putAccount);
                }
            }
        }

        /// <summary>
        /// Reacts to any property of Param without looking at its name, so every change prompts WPF
        /// to re-evaluate all command CanExecute checks.
        /// </summary>
        private void Param_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();//让界面中的Command有机会重新刷新IsEnable属性
        }

        /// <summary>
        /// The dialog adds no checks of its own; completeness is whatever Param.CheckValide
        /// reports.
        /// </summary>
        private bool IsInputCompleted()
        {
            return Param.CheckValide();
        }

        /// <summary>
        /// The new instance keeps its own Param, filled by CopyTo from this dialog's Param rather
        /// than sharing the object.
        /// </summary>
        public StrategyInstanceViewModel CreateInstance()
        {
            var instance = new RatioOfFuturesPointsInstanceViewModel();
            Param.CopyTo(instance.Param);
            return instance;
        }

        public event Action<StrategyInstanceViewModel> AddInstanceEvent = null;

        /// <summary>
        /// Order matters: AddInstanceEvent subscribers see the instance before the factory receives
        /// it, and the optional start through OperationCommand comes after registration. Accounts
        /// are remembered last, from Param's CallAcct/CallAcctType and PutAcct/PutAcctType, so the
        /// next dialog of this class preselects them.
        /// </summary>
        protected bool AddStrategy(bool start)
        {
            StrategyInstanceViewModel instance = CreateInstance();
            if (AddInstanceEvent != null) AddInstanceEvent(instance);
            StrategyViewModelFactory.GetInstance().AddStrategy(instance);
            if (start)
                instance.OperationCommand.Execute(null);

            _LastestCallAccount = Param.CallAcct;
            _LastestCallAccountType = Param.CallAcctType;
            _LastestPutAccount = Param.PutAcct;
            _LastestPutAccountType = Param.PutAcctType;
            return true;
        }
    }
}
