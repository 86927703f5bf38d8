/*
 * Drives the combination exercise form for an option account: the user picks a long call and a
 * long put from two position views, the pair is checked locally, then confirmed with the server to
 * learn the exercisable quantity, and the exercise command sends the order. The view model listens
 * to its own PropertyChanged, so setting either selected leg starts the check and the confirm
 * request. Both position views are filtered by the current account and rebuilt when it changes.
 * Before sending, CheckValide re-checks the selections, warning text, quantity and exercise date;
 * the result is shown as a timed prompt, and success raises ExerciseEvent.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class ExerciseOptionCombinationViewModel : BaseViewModel
    {
        private string warnMessage = String.Empty;

        public ExerciseOptionCombinationViewModel()
        {
            // Subscribing to its own PropertyChanged lets the setters of SelectedCallPosition and
            // SelectedPutPosition start pair validation without extra calls.
            this.PropertyChanged += ExerciseOptionCombinationViewModel_PropertyChanged; ;

            // The account info must exist before the views are built, since CreateLongPositionView
            // reads its CurrentAccount.
            this.AccountComprehensiveInfo = new OptionAccountComprehensiveInfoViewModel();
            this.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            // Flag 1 keeps long call positions and flag 2 long put positions, one list per leg.
            this.CallLongPositionView = CreateLongPositionView(1);
            this.PutLongPositionView = CreateLongPositionView(2);
        }

        #region ICommand
        #region ClearInputCommand

        private ICommand _ClearInputCommand;

        public ICommand ClearInputCommand
        {
            get
            {
                if (_ClearInputCommand == null)
                {
                    _ClearInputCommand =
                        new RelayCommand(param =>
                        {
                            // Clearing both legs fires the PropertyChanged handler, which resets
                            // WarnMessage to empty because a leg is null.
                            this.IsDisplayEnableQty = false;
                            this.SelectedCallPosition = null;
                            this.SelectedPutPosition = null;
                            this.OrderQty = 0;
                        });
                }
                return _ClearInputCommand;
            }
        }
        #endregion


        #region ExerciseCommand

        /// <summary>
        /// 是否近发送中
        /// </summary>
        private bool IsExecuting { get; set; }

        private ICommand _ExerciseCommand;

        public ICommand ExerciseCommand
        {
            get
            {
                if (_ExerciseCommand == null)
                {
                    _ExerciseCommand =
                        new RelayCommand(param =>
                        {
                            // IsExecuting is only set once CheckValide passes, so rejected input
                            // never locks the command.
                            if (!IsExecuting)
                            {
                                DoExercise();
                            }
                        }
                        , param =>
                        {
                            return !IsExecuting;
                        });
                }
                return _ExerciseCommand;
            }
        }

        /// <summary>
        /// Exercisable quantity from the last successful confirm reply; CheckValide rejects any
        /// OrderQty above it.
        /// </summary>
        public int EnableQty
        {
            get
            {
                return this.enableQty;
            }
            set
            {
                this.UpdateProperty<int>(ref enableQty, value, "EnableQty");
            }
        }

        /// <summary>
        /// 是否显示可申报数量
        /// </summary>
        public bool IsDisplayEnableQty
        {
            get
            {
                return this._IsDisplayEnableQty;
            }
            set
            {
                this.UpdateProperty<bool>(ref this._IsDisplayEnableQty, value, "IsDisplayEnableQty");
            }
        }

        #endregion


        #endregion

        #region Account

        #region AccountComprehensiveInfo
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        #endregion
        #endregion

        #region Option Input

        private AccountOptionPositionView callLongPositionView;
        private AccountOptionPositionView putLongPositionView;
        private AccountOptionPositionViewModel selectedCallPosition;
        private AccountOptionPositionViewModel selectedPutPosition;
        private int orderQty;
        private int enableQty;
        private bool _IsDisplayEnableQty;
        private bool _IsNeedtoQuery;

        /// <summary>
        /// True only when both legs pass the local checks; it is left unchanged when a leg is
        /// cleared.
        /// </summary>
        public bool IsNeedtoQuery
        {
            get
            {
                return this._IsNeedtoQuery;
            }
            set
            {
                this.UpdateProperty<bool>(ref this._IsNeedtoQuery, value, "IsNeedtoQuery");
            }
        }

        /// <summary>
        /// Checks run in order and the first failure wins: same underlying, same exercise day, then
        /// call strike below put strike. Example: call 3.0 with put 3.5 passes; call 3.5 with put
        /// 3.5 fails with the strike warning. Only a pair with no warning is sent to the server for
        /// confirmation.
        /// </summary>
        private async void ExerciseOptionCombinationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedCallPosition" || e.PropertyName == "SelectedPutPosition")
            {
                if (this.SelectedCallPosition == null || this.SelectedPutPosition == null)
                {
                    this.WarnMessage = String.Empty;
                }
                else
                {
                    if (this.SelectedCallPosition.TargetSymbol != this.SelectedPutPosition.TargetSymbol)
                    {
                        this.IsNeedtoQuery = false;
                        this.WarnMessage = ResourcesHelper.GetResource("Res_TheCallAndPutMustBeTheSameUnderlyingOption"); //"认购与认沽必须为相同标的期权";
                    }
                    else if (this.SelectedCallPosition.ExecuteDay != this.SelectedPutPosition.ExecuteDay)
                    {
                        this.IsNeedtoQuery = false;
                        this.WarnMessage = ResourcesHelper.GetResource("Res_SubscriptionAndPutMustBeTheSameExerciseDate"); //"认购与认沽必须为相同行权日";
                    }
                    else if (this.SelectedCallPosition.StrikePrice >= this.SelectedPutPosition.StrikePrice)
                    {
                        this.IsNeedtoQuery = false;
                        this.WarnMessage = ResourcesHelper.GetResource("Res_PutOptionExercisePriceShouldBeHigherThanCallOption"); //"认沽期权行权价需高于认购期权行权价";
                    }
                    else
                    {
                        this.IsNeedtoQuery = true;
                        this.WarnMessage = String.Empty;
                    }

                    // The async void handler can interleave when legs change quickly. Only a reply
                    // for the pair that is still selected sets EnableQty.
                    if (String.IsNullOrEmpty(this.WarnMessage))
                    {
                        var callPosition = this.SelectedCallPosition;
                        var putPosition = this.SelectedPutPosition;
                        var retVal = await CATSAwaitAdapter.ConfirmExerciseOptionCombinationInfo(new ExerciseOptionCombinationConfirmReq()
                        {
                            acctType = this.CurrentAcctType,
                            acct = this.CurrentAcct,
                            firstOptionCode = this.SelectedCallPosition.SymbolFull,
                            secondOptionCode = this.SelectedPutPosition.SymbolFull
                        });

                        if (!ReferenceEquals(callPosition, this.SelectedCallPosition) || !ReferenceEquals(putPosition, this.SelectedPutPosition))
                        {
                            return;
                        }

                        // A failed confirm leaves a warning in WarnMessage, which CheckValide uses
                        // to block exercise until a later confirm clears it.
                        if (retVal.nRetCode == 0)
                        {
                            this.WarnMessage = String.Empty;
                            this.IsDisplayEnableQty = true;
                            this.EnableQty = retVal.retVal.enableAmount;
                        }
                        else
                        {
                            this.WarnMessage = ResourcesHelper.GetResource("Res_Combinationquerytryagain"); //"组合查询出错，请重试";
                            this.IsDisplayEnableQty = false;
                            MessageBoxUtils.WPFMessageBox.Show(retVal.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The filters built by CreateLongPositionView capture the account and type when created,
        /// so views built earlier would keep showing the previous account.
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            //account类型改变后，就得重新设置positionview
            this.CallLongPositionView = CreateLongPositionView(1);
            this.PutLongPositionView = CreateLongPositionView(2);
        }

        #region *******Paramter******
        /// <summary>
        /// 当前期权账户类型
        /// </summary>
        public string CurrentAcctType
        {
            get
            {
                // With no current account both getters return empty strings, so requests and
                // CurrentKey still get non-null values.
                if (this.AccountComprehensiveInfo.CurrentAccount == null)
                {
                    return string.Empty;
                }
                return AccountComprehensiveInfo.CurrentAccount.AcctType;
            }
        }
        /// <summary>
        /// 当前期权账户
        /// </summary>
        public string CurrentAcct
        {
            get
            {
                if (this.AccountComprehensiveInfo.CurrentAccount == null)
                {
                    return string.Empty;
                }
                return AccountComprehensiveInfo.CurrentAccount.Account;
            }
        }

        /// <summary>
        /// 当前期权账户
        /// </summary>
        public string CurrentKey
        {
            get
            {
                // Example: type X and account 123 give "X_123"; with no account the key is "_".
                return CurrentAcctType + "_" + CurrentAcct;
            }
        }
        #endregion
        /// <summary>
        /// 表格左边数据
        /// </summary>
        public AccountOptionPositionView CallLongPositionView
        {
            get
            {
                return this.callLongPositionView;
            }
            set
            {
                this.UpdateProperty<AccountOptionPositionView>(ref this.callLongPositionView, value, "CallLongPositionView");
            }
        }

        public AccountOptionPositionView PutLongPositionView
        {
            get
            {
                return this.putLongPositionView;
            }
            set
            {
                this.UpdateProperty<AccountOptionPositionView>(ref this.putLongPositionView, value, "PutLongPositionView");
            }
        }

        /// <summary>
        /// 当前左边最终选中的item
        /// </summary>
        public AccountOptionPositionViewModel SelectedCallPosition
        {
            get
            {
                return this.selectedCallPosition;
            }
            set
            {
                this.UpdateProperty<AccountOptionPositionViewModel>(ref this.selectedCallPosition, value, "SelectedCallPosition");
            }
        }

        public AccountOptionPositionViewModel SelectedPutPosition
        {
            get
            {
                return this.selectedPutPosition;
            }
            set
            {
                this.UpdateProperty<AccountOptionPositionViewModel>(ref this.selectedPutPosition, value, "SelectedPutPosition");
            }
        }

        /// <summary>
        /// 录入的行权数量
        /// </summary>
        public int OrderQty
        {
            get
            {
                return this.orderQty;
            }
            set
            {
                this.UpdateProperty<int>(ref orderQty, value, "OrderQty");
            }
        }

        /// <summary>
        /// callPutFlag 0 keeps long calls and puts, 1 only calls, 2 only puts. An item is kept only
        /// when its account and type equal the ones captured here, it is an
        /// AccountOptionPositionViewModel, WHelper.IsLongDirection accepts its direction, and its
        /// OptionType is "C" or "P". Without an account an empty view with its own lock object is
        /// returned.
        /// </summary>
        protected AccountOptionPositionView CreateLongPositionView(int callPutFlag)
        {
            AccountOptionPositionView ret = null;
            if (this.AccountComprehensiveInfo.CurrentAccount == null)
            {
                return AccountOptionPositionView.CreatePositionView(new List<object>(), new object());
            }
            var acctType = this.AccountComprehensiveInfo.CurrentAccount.AcctType;
            var acct = this.AccountComprehensiveInfo.CurrentAccount.Account;
            ret = CATSAssetAdapter.Singleton.CreatePositionView(acct, acctType, item =>
             {
                 var assetBase = item as AssetBaseInfo;
                 if (assetBase.Account == acct && assetBase.AccountType == acctType)
                 {
                     var option = assetBase as AccountOptionPositionViewModel;
                     if (option == null)
                     {
                         return false;
                     }
                     if (WHelper.IsLongDirection(option.Direction, option.AccountType))
                     {
                         if (option.OptionType == "C")
                         {
                             return callPutFlag == 0 || callPutFlag == 1;
                         }
                         else
                         {
                             return option.OptionType == "P" && (callPutFlag == 0 || callPutFlag == 2);
                         }
                     }
                     return false;
                 }
                 return false;
             }) as AccountOptionPositionView;
            return ret;
        }
        #endregion
        #region Prompt
        /// <summary>
        /// Created on the first non-empty prompt and reused afterwards.
        /// </summary>
        private DispatcherTimer _PromptTimer;

        /// <summary>
        /// 提示信息
        /// </summary>
        public string PromptText
        {
            get
            {
                return _PromptText;
            }
            set
            {
                if (_PromptText != value)
                {
                    _PromptText = value;
                    OnPropertyChanged("PromptText");
                }
            }
        }
        private string _PromptText;

        public string WarnMessage
        {
            get
            {
                return this.warnMessage;
            }
            set
            {
                this.UpdateProperty<string>(ref this.warnMessage, value, "WarnMessage");
            }
        }
        /// <summary>
        /// Shows the text and arranges for it to clear after 60 seconds. The first non-empty text
        /// creates and starts the timer; its tick clears the text and disables the timer, and later
        /// prompts re-enable it. Empty text only clears the prompt.
        /// </summary>
        private void PropmtForSeconds(string promptText)
        {
            this.PromptText = promptText;
            if (!String.IsNullOrEmpty(promptText))
            {
                if (this._PromptTimer == null)
                {
                    this._PromptTimer = new DispatcherTimer();
                    this._PromptTimer.Interval = TimeSpan.FromSeconds(60);
                    this._PromptTimer.Tick +=
                        (sender, arg) =>
                        {
                            this.PromptText = String.Empty;
                            this._PromptTimer.IsEnabled = false;
                        };
                    this._PromptTimer.Start();
                }
                else
                {
                    this._PromptTimer.IsEnabled = true;
                }
            }
        }
        #endregion

        #region validate

        /// <summary>
        /// Each failure shows a message and returns false, checked in this order: call selected,
        /// put selected, no warning, quantity above zero, quantity within EnableQty. Example:
        /// OrderQty 5 with EnableQty 3 fails at the last quantity check.
        /// </summary>
        private bool CheckValide()
        {
            if (this.SelectedCallPosition == null)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCallOptions"), ResourcesHelper.GetResource("Res_Remind"), true);//"请先选定认购期权"
                return false;
            }
            if (this.SelectedPutPosition == null)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectPutOptions"), ResourcesHelper.GetResource("Res_Remind"), true);//"请先选定认沽期权"
                return false;
            }
            if (!String.IsNullOrEmpty(this.WarnMessage))
            {
                MessageBoxUtils.WPFMessageBox.Show(this.WarnMessage, ResourcesHelper.GetResource("Res_Remind"), true);
                return false;
            }
            if (this.OrderQty <= 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExerciseQuantityMustBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);//"行权数量必须大于0"
                return false;
            }
            if (this.OrderQty > this.EnableQty)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ExerciseQuantity", WordsType.TrailingSpace) + this.OrderQty + ResourcesHelper.GetResource("Res_ItCannotBeGreaterThanTheNumberOfExercisableRights", WordsType.LeadingSpace | WordsType.TrailingSpace) + this.EnableQty, ResourcesHelper.GetResource("Res_Remind"), true);//"行权数量"+ this.OrderQty + "不能大于期权可行权数量" + this.EnableQty
                return false;
            }

            // Only the call leg's date is compared with today as yyyyMMdd; the put leg has the
            // same date whenever WarnMessage is empty. A different date asks for confirmation, and
            // any answer but OK cancels.
            if (this.SelectedCallPosition.ExecuteDay != DateTime.Now.ToString("yyyyMMdd"))
            {
                var ret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheExerciseDateIs", WordsType.TrailingSpace) + this.SelectedCallPosition.ExecuteDay + "," + ResourcesHelper.GetResource("Res_TodayIs", WordsType.TrailingSpace) + DateTime.Now.ToString("yyyyMMdd") + "," + ResourcesHelper.GetResource("Res_AreYouSureYouWantToContinueExercising", WordsType.Sentence),
                    ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, true, false);
                if (ret != MessageBoxResult.OK)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
        #region Execute
        public event EventHandler ExerciseEvent;
        /// <summary>
        /// Validation runs first; the request carries both legs' full symbols and orderQty. The
        /// reply is handled on the dispatcher: the prompt shows the success text followed by the
        /// returned value, or the server's error; IsExecuting is released, commands are requeried,
        /// and ExerciseEvent is raised only when nRetCode is 0.
        /// </summary>
        private async void DoExercise()
        {
            if (!CheckValide())
            {
                return;
            }

            // Set before the await so the guard in the command's Execute refuses a second send
            // while one is pending.
            this.IsExecuting = true;
            var retVal = await CATSAwaitAdapter.ExerciseOptionCombination(new ExerciseOptionCombinationReq()
            {
                acctType = this.CurrentAcctType,
                acct = this.CurrentAcct,
                firstOptionCode = this.SelectedCallPosition.SymbolFull,
                secondOptionCode = this.SelectedPutPosition.SymbolFull,
                orderQty = orderQty
            });

            await (App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                PropmtForSeconds(retVal.nRetCode == 0 ? ResourcesHelper.GetResource("Res_SuccessfulSubmissionOfCombinationExerciseCommissionNo", WordsType.Capitalize | WordsType.TrailingSpace) + retVal.retVal : retVal.sErrorMsg);
                this.IsExecuting = false;
                CommandManager.InvalidateRequerySuggested();
                if (retVal.nRetCode == 0)
                {
                    this.ExerciseEvent?.Invoke(this, new EventArgs());
                }
            })));
        }

        #endregion
    }
}
