/*
 * Drives a dialog that logs a fund account in through CATSAccountInfoAdapter with an operator
 * account and password, then exposes the stock accounts the login returns. LoginCommand and
 * EnterCommand both run DoLogin, which may start only when ValidateAccount finds all three inputs
 * filled and no login is running. A successful login appends the returned accounts to a list and
 * sets LoginResult to 0, which raises PledgeFundAccountLoginResultChanged so the owner can read
 * GetStockaccts. Operator credentials given to the constructor are kept as the last logged-in
 * pair. The check and uncheck commands decide whether the operator fields stay editable or go back
 * to that pair.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF;
using WCATSWPF.Helper;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class AddPledgeFundAccountViewModel : CloseableViewModel
    {
        private string _FundAccount = string.Empty;
        private string _OpAccount = string.Empty;
        private string _OpPassword = string.Empty;
        /// <summary>
        /// True while DoLogin awaits the adapter; it disables LoginCommand and makes CanOperate
        /// false, so neither command can start a second login.
        /// </summary>
        private bool _LoginInprogress;
        /// <summary>
        /// Operator password and account captured by the constructor; ChangOpAccountUnCheckCommand
        /// copies them back into OpPassword and OpAccount.
        /// </summary>
        private string _LastOpPasswd = string.Empty;
        private string _LastOpAccount = string.Empty;
        /// <summary>
        /// Together with IsOpAccountLogined this decides OpAccountInputEnable in
        /// OnOpAccountCheckChanged.
        /// </summary>
        private bool _ChangOpAccount;
        private bool _IsOpAccountLogined;
        private bool _OpAccountInputEnable = true;
        private bool _FundAccountInputEnable = true;
        private ICommand _LoginCommand;
        private ICommand _EnterCommand;
        /// <summary>
        /// -1 means no successful login yet; DoLogin resets it to -1 before each attempt and sets 0
        /// only on success.
        /// </summary>
        private int _LoginResult = -1;
        /// <summary>
        /// Accounts returned by successful logins; DoLogin appends to it, and GetStockaccts hands
        /// out this same list object rather than a copy.
        /// </summary>
        private List<CATSStockAcct> _StockAccts = new List<CATSStockAcct>();
        private List<PledgeCloseAcctTypeItems> _PledgeCloseAcctTypes;
        private string _SelectedPledgeCloseAcctType;

        public string FundAccount
        {
            get => _FundAccount;
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    OnPropertyChanged("FundAccount");
                }
            }
        }

        public string OpAccount
        {
            get => _OpAccount;
            set
            {
                if (_OpAccount != value)
                {
                    _OpAccount = value;
                    OnPropertyChanged("OpAccount");
                }
            }
        }

        public string OpPassword
        {
            get => _OpPassword;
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
            get => _LoginInprogress;
            set
            {
                if (_LoginInprogress != value)
                {
                    _LoginInprogress = value;
                    OnPropertyChanged("LoginInprogress");
                }
            }
        }

        public string LastOpPasswd
        {
            get => _LastOpPasswd;
            set
            {
                if (_LastOpPasswd != value)
                {
                    _LastOpPasswd = value;
                    OnPropertyChanged("LastOpPasswd");
                }
            }
        }

        public string LastOpAccount
        {
            get => _LastOpAccount;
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
            get => _ChangOpAccount;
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
            get => _IsOpAccountLogined;
            set
            {
                if (_IsOpAccountLogined != value)
                {
                    _IsOpAccountLogined = value;
                    OnPropertyChanged("IsOpAccountLogined");
                }
            }
        }

        public bool OpAccountInputEnable
        {
            get => _OpAccountInputEnable;
            set
            {
                if (_OpAccountInputEnable != value)
                {
                    _OpAccountInputEnable = value;
                    OnPropertyChanged("OpAccountInputEnable");
                }
            }
        }

        public bool FundAccountInputEnable
        {
            get => _FundAccountInputEnable;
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
                    // CanExecute repeats the in-progress check that CanOperate already makes, so
                    // the button stays disabled until all three fields are filled.
                    _LoginCommand = new RelayCommand(param =>
                    {
                        this.DoLogin();
                    }, param => !LoginInprogress && CanOperate());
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
                    // With no CanExecute, Enter always runs. On a complete form it logs in;
                    // otherwise it moves keyboard focus to the next control, so pressing Enter
                    // walks through the fields. While a login runs CanOperate is false, so Enter
                    // only moves focus.
                    _EnterCommand = new RelayCommand(param =>
                    {
                        if (CanOperate())
                        {
                            this.DoLogin();
                        }
                        else
                        {
                            if (System.Windows.Input.Keyboard.FocusedElement is UIElement element)
                            {
                                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
                        }
                    });
                }
                return _EnterCommand;
            }
        }

        /// <summary>
        /// 是否可以操作
        /// </summary>
        /// <returns></returns>
        public bool CanOperate()
        {
            // ValidateAccount returns null when all inputs are present, so this is true only
            // when the form is complete and no login is running.
            return !LoginInprogress && ValidateAccount().IsNullOrEmptyOrWhiteSpace();
        }

        public event EventHandler PledgeFundAccountLoginResultChanged;

        public int LoginResult
        {
            get => _LoginResult;
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    // The event is raised only on a real change, after the property notification.
                    // Because DoLogin first sets -1, a success that follows an earlier success
                    // still goes from -1 to 0 and raises it; the reset also raises it when the
                    // previous value was 0.
                    if (this.PledgeFundAccountLoginResultChanged != null)
                    {
                        this.PledgeFundAccountLoginResultChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// 获得资产账户
        /// </summary>
        public List<CATSStockAcct> GetStockaccts()
        {
            return this._StockAccts;
        }
        /// <summary>
        /// 执行登录
        /// </summary>
        private async void DoLogin()
        {
            LoginResult = -1;
            LoginInprogress = true;
            // The context carries the operator id and a forced-login flag; for OpAccount op01 it
            // becomes UserID=op01|UserForceLogin=1.
            string context = "UserID=" + OpAccount + "|UserForceLogin=1";
            // The selected account type string is sent as the account type, together with the fund
            // account and the operator password.
            CRetVal<List<CATSStockAcct>> ret = await CATSAccountInfoAdapter.TradeAcctLoginEx(SelectedPledgeCloseAcctType, FundAccount, OpPassword, context);
            if (ret.nRetCode == 0)
            {
                // Returned accounts are appended, not swapped in for earlier ones, so repeated
                // successful logins grow the list.
                if (ret.retVal.Count > 0)
                {
                    this._StockAccts.AddRange(ret.retVal);
                }
                LoginResult = 0;
            }
            else
            {
                // The failure message is marshalled to the UI dispatcher and awaited, so
                // LoginInprogress is cleared only after that dispatcher operation completes;
                // LoginResult stays -1 on failure.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.Colon) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                }));
            }
            LoginInprogress = false;
        }

        /// <summary>
        /// Checks the fund account, then the operator account, then the operator password, and
        /// returns the prompt for the first one that is empty or whitespace. It returns null when
        /// all three are present; the selected account type is not part of the check.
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

        ICommand _ChangOpAccountCheckCommand;
        /// <summary>
        /// 操作员登录
        /// </summary>
        public ICommand ChangOpAccountCheckCommand
        {
            get
            {
                if (_ChangOpAccountCheckCommand == null)
                {
                    _ChangOpAccountCheckCommand = new RelayCommand(param =>
                    {
                        // 使用操作员/密码登录
                        OnOpAccountCheckChanged();
                    });
                }
                return _ChangOpAccountCheckCommand;
            }
        }

        ICommand _ChangOpAccountUnCheckCommand;
        /// <summary>
        /// FA已登录，但账户/密码修改过
        /// </summary>
        public ICommand ChangOpAccountUnCheckCommand
        {
            get
            {
                if (_ChangOpAccountUnCheckCommand == null)
                {
                    // Unchecking restores the saved operator credentials only when the dialog was
                    // opened with them; otherwise the fields keep whatever was typed.
                    _ChangOpAccountUnCheckCommand = new RelayCommand(param =>
                    {
                        // 还原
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

        void OnOpAccountCheckChanged()
        {
            // The fields are editable when no operator was preloaded, or when the user asked to
            // change it. For example, preloaded credentials with ChangOpAccount false give false
            // and lock the fields.
            OpAccountInputEnable = !IsOpAccountLogined || ChangOpAccount;
        }



        public AddPledgeFundAccountViewModel(string fundAcct, string operAcct = "", string operPasswd = "")
        {
            // Both arguments are trimmed before the check, so they must not be null. Only when
            // both are non-blank are they used as the preloaded, already logged-in operator pair.
            if (!operAcct.Trim().IsNullOrEmptyOrWhiteSpace()
                && !operPasswd.Trim().IsNullOrEmptyOrWhiteSpace())
            {
                OpAccount = LastOpAccount = operAcct;
                OpPassword = LastOpPasswd = operPasswd;
                IsOpAccountLogined = true;
            }
            OnOpAccountCheckChanged();
            // The account-type list is built once here, before the view can bind to it.
            this.GetPledgeCloseAcctTypes();
        }

        public List<PledgeCloseAcctTypeItems> PledgeCloseAcctTypes
        {
            get => _PledgeCloseAcctTypes;
            set
            {
                if (_PledgeCloseAcctTypes != value)
                {
                    _PledgeCloseAcctTypes = value;
                    OnPropertyChanged("PledgeCloseAcctTypes");
                }
            }
        }

        public string SelectedPledgeCloseAcctType
        {
            get => _SelectedPledgeCloseAcctType;
            set
            {
                if (_SelectedPledgeCloseAcctType != value)
                {
                    _SelectedPledgeCloseAcctType = value;
                    OnPropertyChanged("SelectedPledgeCloseAcctType");
                }
            }
        }
        public void GetPledgeCloseAcctTypes()
        {
            PledgeCloseAcctTypes = new List<PledgeCloseAcctTypeItems>();
            // Only account-type dictionary keys that pass IsA5OPR0Acct are offered, and each item
            // shows the key with its description; key K with value D gives K[D].
            foreach (var item in WHelper.GetAccountTypeDic().Where(x => x.Key.IsA5OPR0Acct()))
            {
                PledgeCloseAcctTypes.Add(new PledgeCloseAcctTypeItems { accttype = item.Key, accttypeDesc = item.Key + "[" + item.Value + "]" });
            }
        }
    }

    /// <summary>
    /// Item for the account-type picker: accttype is the raw key and accttypeDesc is the display
    /// text built by GetPledgeCloseAcctTypes.
    /// </summary>
    public class PledgeCloseAcctTypeItems
    {
        public string accttype { get; set; }
        public string accttypeDesc { get; set; }
    }
}
