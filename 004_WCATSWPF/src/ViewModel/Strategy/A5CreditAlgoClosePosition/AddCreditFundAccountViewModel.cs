/*
 * Drives a dialog that logs a credit fund account in through a teller account and password and
 * keeps the stock accounts the login returns. The constructor may prefill teller credentials and
 * mark them as logged in, which locks teller input until ChangOpAccount is set; the check and
 * uncheck commands recompute that lock, and uncheck restores the prefilled credentials.
 * LoginCommand and EnterCommand both lead to DoLogin, which awaits
 * CATSAccountInfoAdapter.TradeAcctLoginEx with the selected account type and sets LoginResult to 0
 * on success. Each change of LoginResult raises CreditFundAccountLoginResultChanged so the owner
 * can react. The offered account types come from the helper's account-type dictionary, filtered by
 * CATSBizBase.IsA5OPRCAcct.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    public class AddCreditFundAccountViewModel:CloseableViewModel
    {
        private string _FundAccount = string.Empty;
        private string _OpAccount = string.Empty;
        private string _OpPassword = string.Empty;
        /// <summary>
        /// The Last fields keep the credentials passed to the constructor so the uncheck command
        /// can restore them.
        /// </summary>
        private string _LastOpPasswd = string.Empty;
        private string _LastOpAccount = string.Empty;
        private bool _LoginInprogress = false;
        private bool _ChangOpAccount = false;
        private bool _IsOpAccountLogined = false;
        /// <summary>
        /// Set only through OnOpAccountCheckChanged, never from user input.
        /// </summary>
        private bool _OpAccountInputEnable = true;
        private bool _FundAccountInputEnable = true;
        private ICommand _LoginCommand;
        private ICommand _EnterCommand;
        public event EventHandler CreditFundAccountLoginResultChanged;
        /// <summary>
        /// -1 means no successful login yet; 0 means the last login succeeded. Failure leaves it at
        /// -1.
        /// </summary>
        private int _LoginResult = -1;
        /// <summary>
        /// Successful logins append to this list and nothing clears it, so two successful logins
        /// leave both results in it.
        /// </summary>
        private List<CATSStockAcct> _StockAccts = new List<CATSStockAcct>();


        public string FundAccount
        {
            get { return _FundAccount; }
            set
            {
                if (_FundAccount != value)
                {
                    _FundAccount = value;
                    this.OnPropertyChanged("FundAccount");
                }
            }
        }

        public string OpAccount
        {
            get { return _OpAccount; }
            set
            {
                if (_OpAccount != value)
                {
                    _OpAccount = value;
                    this.OnPropertyChanged("OpAccount");
                }
            }
        }
        public string OpPassword
        {
            get { return _OpPassword; }
            set
            {
                if (_OpPassword != value)
                {
                    _OpPassword = value;
                    this.OnPropertyChanged("OpPassword");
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
                    this.OnPropertyChanged("LoginInprogress");
                }
            }
        }
        public string LastOpPasswd
        {
            get { return _LastOpPasswd; }
            set
            {
                if (_LastOpPasswd != value)
                {
                    _LastOpPasswd = value;
                    this.OnPropertyChanged("LastOpPasswd");
                }
            }
        }
        public string LastOpAccount
        {
            get { return _LastOpAccount; }
            set
            {
                if (_LastOpAccount != value)
                {
                    _LastOpAccount = value;
                    this.OnPropertyChanged("LastOpAccount");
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
                    this.OnPropertyChanged("ChangOpAccount");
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
                    this.OnPropertyChanged("IsOpAccountLogined");
                }
            }
        }

        public bool OpAccountInputEnable
        {
            get { return _OpAccountInputEnable; }
            set
            {
                if (_OpAccountInputEnable != value)
                {
                    _OpAccountInputEnable = value;
                    this.OnPropertyChanged("OpAccountInputEnable");
                }
            }
        }
        public bool FundAccountInputEnable
        {
            get { return _FundAccountInputEnable; }
            set
            {
                if (_FundAccountInputEnable != value)
                {
                    _FundAccountInputEnable = value;
                    this.OnPropertyChanged("FundAccountInputEnable");
                }
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                if (_LoginCommand == null)
                {
                    // Enabled only when no login is running and ValidateAccount reports nothing
                    // missing; the in-progress branch inside CanOperate is masked here by the
                    // first test.
                    _LoginCommand = new RelayCommand(
                        param => { DoLogin(); },
                        param => { return !LoginInprogress && CanOperate(); });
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
                    // With every field filled, Enter starts a login unless one is already running;
                    // otherwise it moves keyboard focus to the next element, so repeated Enter
                    // walks through the empty inputs.
                    _EnterCommand = new RelayCommand(
                        param => 
                        {
                            if (CanOperate())
                            {
                                if (!LoginInprogress)
                                    DoLogin();
                            }
                            else if (Keyboard.FocusedElement is UIElement keyboardFocus)
                            {
                                keyboardFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                            }
						}
                        );
                }
                return _EnterCommand;
            }
        }
        public bool CanOperate()
        {
            // Returns true during a login regardless of the inputs; otherwise true only when
            // ValidateAccount yields null or blank text.
            return (LoginInprogress || ExtensionMethods.IsNullOrEmptyOrWhiteSpace(ValidateAccount()));

        }

        public int LoginResult
        {
            get
            {
                return _LoginResult;
            }
            set
            {
                if (_LoginResult != value)
                {
                    _LoginResult = value;
                    OnPropertyChanged("LoginResult");
                    // Fires after the property notification and only on an actual change, so a
                    // repeated successful login, reset to -1 and then set to 0, raises the event
                    // twice.
                    if (CreditFundAccountLoginResultChanged != null)
                        CreditFundAccountLoginResultChanged(this, new EventArgs());
                }
            }
        }

        private List<CreditCloseAcctTypeItems> _CreditCloseAcctTypes;
        public List<CreditCloseAcctTypeItems> CreditCloseAcctTypes
        {
            get { return _CreditCloseAcctTypes; }
            set
            {
                if (!object.ReferenceEquals(_CreditCloseAcctTypes, value))
                {
                    _CreditCloseAcctTypes = value;
                    this.OnPropertyChanged("CreditCloseAcctTypes");
                }
            }
        }

        private string _SelectedCreditCloseAcctType;
        /// <summary>
        /// Passed as the first argument of the login call; it stays null until a type is chosen.
        /// </summary>
        public string SelectedCreditCloseAcctType
        {
            get { return _SelectedCreditCloseAcctType; }
            set
            {
                if (_SelectedCreditCloseAcctType != value)
                {
                    _SelectedCreditCloseAcctType = value;
                    OnPropertyChanged("SelectedCreditCloseAcctType");
                }
            }
        }




        public AddCreditFundAccountViewModel(string fundAcct, string operAcct = "", string operPasswd = "")
        {
            // Prefill happens only when both teller values are non-blank after trimming; they are
            // stored untrimmed as both current and last credentials.
            if (!ExtensionMethods.IsNullOrEmptyOrWhiteSpace(operAcct.Trim()) && !ExtensionMethods.IsNullOrEmptyOrWhiteSpace(operPasswd.Trim()))
            {
                this.OpAccount = this.LastOpAccount = operAcct;
                this.OpPassword = this.LastOpPasswd = operPasswd;
                this.IsOpAccountLogined = true;
            }
            // Must run after the prefill so the input lock reflects IsOpAccountLogined; a
            // prefilled dialog starts with teller input disabled.
            OnOpAccountCheckChanged();
            GetCreditCloseAcctTypes();
        }
        /// <summary>
        /// Hands out the internal list itself, so the caller also sees entries added by later
        /// logins.
        /// </summary>
        public List<CATSStockAcct> GetStockaccts()
        {
            return _StockAccts;
        }
        
        private async void DoLogin()
        {
            // Reset before awaiting, so a later success is a fresh change that raises the result
            // event.
            LoginResult = -1;
            LoginInprogress = true;
            // Pipe-separated key=value pairs; teller "op1" gives "UserID=op1|UserForceLogin=1".
            // The password sent is the teller's OpPassword.
            string extInfo = "UserID=" + OpAccount + "|UserForceLogin=1";
            var ret = await CATSAccountInfoAdapter.TradeAcctLoginEx(SelectedCreditCloseAcctType,FundAccount, OpPassword, extInfo);
            if (ret.nRetCode == 0)
            {
                // An empty result list still counts as success; only the append is skipped.
                if (ret.retVal.Count > 0)
                {
                    this._StockAccts.AddRange(ret.retVal);
                }
                LoginResult = 0;
            }
            else
            {
                // The error box is shown through the application dispatcher, with the adapter's
                // message appended to a localized prefix.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_LoginError", WordsType.Colon) + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                }));
            }
            // Cleared on both the success and the failure path.
            LoginInprogress = false;
        }

        private string ValidateAccount()
        {
            // Checks run in a fixed order (fund account, teller account, teller password), and
            // only the first missing field's message is returned; null means all three are filled.
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(FundAccount))
            {
                return ResourcesHelper.GetResource("Res_PleaseEnterTheAccountNumber");
            }

            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(OpAccount))
            {
                return "请输入柜员账户";
            }
            if (ExtensionMethods.IsNullOrEmptyOrWhiteSpace(OpPassword))
            {
                return "请输入柜员密码";
            }
            return null;
        }



        private ICommand _ChangOpAccountCheckCommand;
        public ICommand ChangOpAccountCheckCommand
        {
            get
            {
                if (_ChangOpAccountCheckCommand == null)
                {
                    _ChangOpAccountCheckCommand = new RelayCommand(
                        param =>
                        {
                            OnOpAccountCheckChanged();
                        });
                }
                return _ChangOpAccountCheckCommand;
            }
        }
        private ICommand _ChangOpAccountUnCheckCommand;
        public ICommand ChangOpAccountUnCheckCommand
        {
            get
            {
                if (_ChangOpAccountUnCheckCommand == null)
                {
                    _ChangOpAccountUnCheckCommand = new RelayCommand(
                        param =>
                        {
                            // Restores the prefilled credentials only if the constructor supplied
                            // them; otherwise the typed values stay.
                            if (IsOpAccountLogined)
                            {
                                this.OpAccount = this.LastOpAccount;
                                this.OpPassword = this.LastOpPasswd;
                            }
                            OnOpAccountCheckChanged();
                        });
                }
                return _ChangOpAccountUnCheckCommand;
            }
        }
        private void OnOpAccountCheckChanged()
        {
            // Input is enabled unless prefilled credentials exist and no change is requested;
            // logged in with ChangOpAccount false gives false.
            OpAccountInputEnable = !(IsOpAccountLogined) || (ChangOpAccount);

        }
        public void GetCreditCloseAcctTypes()
        {
            // A fresh list is assigned on each call, so calling it again does not accumulate
            // entries.
            CreditCloseAcctTypes = new List<CreditCloseAcctTypeItems>();
            foreach (var item in WCATSWPF.Helper.WHelper.GetAccountTypeDic().Where((x) => { return CATSBizBase.IsA5OPRCAcct(x.Key); }))
            {
                // Key "X" with value "Y" gives the description "X[Y]".
                CreditCloseAcctTypes.Add(new CreditCloseAcctTypeItems()
                {
                    accttype = item.Key,
                    accttypeDesc = item.Key + "[" + item.Value + "]"
                });
            }
        }
    }

    /// <summary>
    /// Plain pair of an account-type key and its display text.
    /// </summary>
    public class CreditCloseAcctTypeItems
    {
        public string accttype { get; set; }
        public string accttypeDesc { get; set; }
    }
}
