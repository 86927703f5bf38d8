/*
 * Holds the state of a login form for a fund account that is accessed through an operator account,
 * and runs the login itself. The constructor can pre-fill operator credentials from an earlier
 * login, sets whether the operator fields are editable, and loads the account types accepted by
 * CATSBizBase.IsA5OPR0Acct. LoginCommand and EnterCommand start DoLogin once ValidateAccount finds
 * no empty field. DoLogin calls CATSAccountInfoAdapter.TradeAcctLoginEx, appends any returned
 * stock accounts to _StockAccts for GetStockaccts, and reports success by setting LoginResult to
 * 0, which raises TradeSvcFundAccountLoginResultChanged. The check and uncheck commands read
 * ChangOpAccount but do not set it, and the uncheck command restores the saved operator
 * credentials.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    /// <summary>
    /// A5交易指令客户端登陆处理
    /// </summary>
    public class AddTradeSvcFundAccountViewModel : CloseableViewModel
    {
        /// <summary>
        /// Set for the span of one DoLogin call; CanOperate treats it as passing, and the
        /// LoginCommand and EnterCommand guards block a second login while one is running.
        /// </summary>
        private bool _LoginInprogress = false;
        /// <summary>
        /// Together with _IsOpAccountLogined, this flag decides OpAccountInputEnable in
        /// OnOpAccountCheckChanged.
        /// </summary>
        private bool _ChangOpAccount = false;
        /// <summary>
        /// In this class, only the constructor sets this, and only when it receives both a
        /// non-blank operator account and a non-blank password.
        /// </summary>
        private bool _IsOpAccountLogined = false;
        private ICommand _LoginCommand;
        private ICommand _EnterCommand;
        private List<TradeSvcAcctTypeItems> _TradeSvcAcctTypes;
        /// <summary>
        /// Passed as the first argument to TradeAcctLoginEx. ValidateAccount does not check it, so
        /// a login can start with no account type selected.
        /// </summary>
        private string _SelectedTradeSvcAcctType;
        private ICommand _ChangOpAccountCheckCommand;
        private ICommand _ChangOpAccountUnCheckCommand;

        private string _FundAccount = string.Empty;
        public string FundAccount
        {
            get { return _FundAccount; }
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged("FundAccount");
                }
            }
        }

        private string _OpAccount = string.Empty;
        public string OpAccount
        {
            get { return _OpAccount; }
            set
            {
                if (_OpAccount != value)
                {
                    _OpAccount = value;
                    OnPropertyChanged("OpAccount");
                }
            }
        }

        /// <summary>
        /// Sent as the password argument of TradeAcctLoginEx together with FundAccount. The
        /// operator account itself travels only inside the extra argument string.
        /// </summary>
        private string _OpPassword = string.Empty;
        public string OpPassword
        {
            get { return _OpPassword; }
            set
            {
                if (_OpPassword != value)
                {
                    _OpPassword = value;
                    OnPropertyChanged("OpPassword");
                }
            }
        }

        public bool LoginInprogress
        {
            get { return _LoginInprogress; }
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }

        /// <summary>
        /// A snapshot of the password given to the constructor. The uncheck command copies it back
        /// into OpPassword.
        /// </summary>
        private string _LastOpPasswd = string.Empty;
        public string LastOpPasswd
        {
            get { return _LastOpPasswd; }
            set
            {
                if (_LastOpPasswd != value)
                {
                    _LastOpPasswd = value;
                    OnPropertyChanged("LastOpPasswd");
                }
            }
        }

        /// <summary>
        /// A snapshot of the operator account given to the constructor, restored by the uncheck
        /// command.
        /// </summary>
        private string _LastOpAccount = string.Empty;
        public string LastOpAccount
        {
            get { return _LastOpAccount; }
            set
            {
                if (_LastOpAccount != value)
                {
                    _LastOpAccount = value;
                    OnPropertyChanged("LastOpAccount");
                }
            }
        }

        public bool ChangOpAccount
        {
            get { return _ChangOpAccount; }
            set
            {
                if (_ChangOpAccount != value)
                {
                    _ChangOpAccount = value;
                    OnPropertyChanged("ChangOpAccount");
                }
            }
        }

        public bool IsOpAccountLogined
        {
            get { return _IsOpAccountLogined; }
            set
            {
                if (_IsOpAccountLogined != value)
                {
                    _IsOpAccountLogined = value;
                    OnPropertyChanged("IsOpAccountLogined");
                }
            }
        }

        private bool _OpAccountInputEnable = true;
        public bool OpAccountInputEnable
        {
            get { return _OpAccountInputEnable; }
            set
            {
                if (_OpAccountInputEnable != value)
                {
                    _OpAccountInputEnable = value;
                    OnPropertyChanged("OpAccountInputEnable");
                }
            }
        }

        private bool _FundAccountInputEnable = true;
        public bool FundAccountInputEnable
        {
            get { return _FundAccountInputEnable; }
            set
            {
                if (_FundAccountInputEnable != value)
                {
                    _FundAccountInputEnable = value;
                    OnPropertyChanged("FundAccountInputEnable");
                }
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    // CanOperate is always true while a login is running, so the !LoginInprogress
                    // term is what disables the command during a login.
                    _LoginCommand = new RelayCommand(param => DoLogin(),
                        param => !LoginInprogress && CanOperate());
                }
                return _LoginCommand;
            }
        }

        public ICommand EnterCommand
        {
            get
            {
                if (_EnterCommand == null)
                {
                    // This command has no CanExecute predicate, so Enter always reaches it. On a
                    // complete form it logs in; otherwise it moves keyboard focus forward, so
                    // repeated Enter presses walk through the empty fields. During a login it does
                    // nothing.
                    _EnterCommand = new RelayCommand(param =>
                    {
                        if (CanOperate())
                        {
                            if (!LoginInprogress)
                                DoLogin();
                        }
                        else
                        {
                            // If the focused element is null or is not a UIElement, the pattern
                            // fails and focus stays where it is.
                            if (System.Windows.Input.Keyboard.FocusedElement is UIElement curControl)
                                curControl.MoveFocus(
                                    new System.Windows.Input.TraversalRequest(
                                        System.Windows.Input.FocusNavigationDirection.Next));
                        }
                    });
                }

                return _EnterCommand;
            }
        }

        /// <summary>
        /// True while a login is running or once every field is filled. EnterCommand reads it to
        /// choose between logging in and moving focus on, and both commands add their own
        /// LoginInprogress check on top.
        /// </summary>
        public bool CanOperate()
        {
            // The message text from ValidateAccount is never shown here; only whether it is blank
            // matters.
            return LoginInprogress || ValidateAccount().IsNullOrEmptyOrWhiteSpace();
        }

        /// <summary>
        /// -1 means no successful login yet or a login in progress; 0 means success. A failed login
        /// leaves it at -1.
        /// </summary>
        private int _LoginResult = -1;
        public int LoginResult
        {
            get { return _LoginResult; }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    // Fires only on a real change, after PropertyChanged. Example: a failed first
                    // login keeps -1, so no event fires. A success moves it to 0 and fires. A
                    // second login then moves it to -1 (fires) and, on success, back to 0 (fires
                    // again).
                    if (TradeSvcFundAccountLoginResultChanged != null)
                    {
                        TradeSvcFundAccountLoginResultChanged(this, new EventArgs());
                    }
                }
            }
        }

        public event EventHandler TradeSvcFundAccountLoginResultChanged;

        /// <summary>
        /// Each successful login appends to this list and nothing here clears it, so entries from
        /// earlier logins remain.
        /// </summary>
        private List<CATSStockAcct> _StockAccts = new List<CATSStockAcct>();

        public AddTradeSvcFundAccountViewModel(string fundAcct, string operAcct = "", string operPasswd = "")
        {
            // Trim is called on both optional arguments, so callers must not pass null. If either
            // value is blank, the fields stay empty and IsOpAccountLogined stays false.
            if (!operAcct.Trim().IsNullOrEmptyOrWhiteSpace() && !operPasswd.Trim().IsNullOrEmptyOrWhiteSpace())
            {
                // The chained assignment stores the same value as both the current and the last
                // value, so the uncheck command can restore it later.
                OpAccount = LastOpAccount = operAcct;
                OpPassword = LastOpPasswd = operPasswd;
                IsOpAccountLogined = true;
            }
            // This must run after IsOpAccountLogined is set. Example: with pre-filled credentials
            // and ChangOpAccount false, !true || false gives false, so operator input starts
            // disabled.
            OnOpAccountCheckChanged();
            GetTradeSvcAcctTypes();
        }

        /// <summary>
        /// Returns the internal list instance itself, so callers see later additions.
        /// </summary>
        public List<CATSStockAcct> GetStockaccts()
        {
            return _StockAccts;
        }

        private async void DoLogin()
        {
            // Resetting to -1 first ensures that a success following an earlier success still
            // changes the value and raises the event.
            LoginResult = -1;
            LoginInprogress = true;
            // Example: OpAccount "op01" gives "UserID=op01|UserForceLogin=1".
            string extraArgument = $"UserID={OpAccount}" + "|UserForceLogin=1";
            var ret = await CATSAccountInfoAdapter.TradeAcctLoginEx(SelectedTradeSvcAcctType, FundAccount, OpPassword, extraArgument);
            if (ret.nRetCode == 0)
            {
                if (ret.retVal.Count > 0)
                {
                    // Appends only on a zero return code; an empty result list still counts as
                    // success.
                    _StockAccts.AddRange(ret.retVal);
                }

                LoginResult = 0;
            }
            else
            {
                // Awaiting the DispatcherOperation means LoginInprogress is cleared only after the
                // Show call returns on the UI thread.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError") + ret.sErrorMsg,
                            ResourcesHelper.GetResource("Res_Remind"), true);
                    }));
            }

            // Cleared on both paths. On failure, LoginResult keeps the -1 set at the start.
            LoginInprogress = false;
        }

        /// <summary>
        /// Checks the fields in order (fund account, operator account, operator password) and
        /// returns the message for the first blank one, or null when all three are filled.
        /// </summary>
        private string ValidateAccount()
        {
            if (FundAccount.IsNullOrEmptyOrWhiteSpace())
                return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");

            if (OpAccount.IsNullOrEmptyOrWhiteSpace())
                return "请输入柜员账户";

            if (OpPassword.IsNullOrEmptyOrWhiteSpace())
                return "请输入柜员密码";

            return null;
        }

        public ICommand ChangOpAccountCheckCommand
        {
            get
            {
                if (_ChangOpAccountCheckCommand == null)
                {
                    // Only recomputes whether the operator fields can be edited. ChangOpAccount
                    // must already have been updated by its binding.
                    _ChangOpAccountCheckCommand = new RelayCommand(param => OnOpAccountCheckChanged());
                }

                return _ChangOpAccountCheckCommand;
            }
        }

        public ICommand ChangOpAccountUnCheckCommand
        {
            get
            {
                if (_ChangOpAccountUnCheckCommand == null)
                {
                    _ChangOpAccountUnCheckCommand = new RelayCommand(param =>
                    {
                        // Only when credentials were pre-filled: any edits made while the box was
                        // checked are discarded in favor of the constructor's values.
                        if (IsOpAccountLogined)
                        {
                            OpAccount = LastOpAccount;
                            OpPassword = LastOpPasswd;
                        }

                        OnOpAccountCheckChanged();
                    });
                }

                return _ChangOpAccountUnCheckCommand;
            }
        }

        private void OnOpAccountCheckChanged()
        {
            // Truth table: with no prior login, operator input is always enabled; after one, it is
            // enabled only while ChangOpAccount is true.
            OpAccountInputEnable = !IsOpAccountLogined || ChangOpAccount;
        }

        /// <summary>
        /// 获取A5交易服务账户
        /// </summary>
        public void GetTradeSvcAcctTypes()
        {
            // A new list replaces the old one on each call, so repeated calls do not accumulate
            // items.
            TradeSvcAcctTypes = new List<TradeSvcAcctTypeItems>();
            var acctTypelist = WHelper.GetAccountTypeDic().Where(x => CATSBizBase.IsA5OPR0Acct(x.Key));
            foreach (var acctType in acctTypelist)
            {
                TradeSvcAcctTypeItems item = new TradeSvcAcctTypeItems();
                item.accttype = acctType.Key;
                // Example: key "K" with value "V" gives "K[V]".
                item.accttypeDesc = acctType.Key + "[" + acctType.Value + "]";
                TradeSvcAcctTypes.Add(item);
            }
        }

        public List<TradeSvcAcctTypeItems> TradeSvcAcctTypes
        {
            get { return _TradeSvcAcctTypes; }
            set
            {
                // Compares references, so assigning a new list with the same contents still raises
                // the notification.
                if (!ReferenceEquals(_TradeSvcAcctTypes, value))
                {
                    _TradeSvcAcctTypes = value;
                    OnPropertyChanged("TradeSvcAcctTypes");
                }
            }

        }

        public string SelectedTradeSvcAcctType
        {
            get { return _SelectedTradeSvcAcctType; }
            set
            {
                if (_SelectedTradeSvcAcctType != value)
                {
                    _SelectedTradeSvcAcctType = value;
                    OnPropertyChanged("SelectedTradeSvcAcctType");
                }
            }

        }

        /// <summary>
        /// accttype holds the dictionary key and accttypeDesc the display text built in
        /// GetTradeSvcAcctTypes.
        /// </summary>
        public class TradeSvcAcctTypeItems
        {
            public string accttype { get; set; }
            public string accttypeDesc { get; set; }
        }
    }
}
