/*
 * Holds one selectable transfer entry: account type and account, fund and bank passwords, amount,
 * direction, a response message and three balance texts. Every property except IsHandleSuccessful
 * raises PropertyChanged only when its value changes, so binding keeps the view in step. Separate
 * error strings carry a per-field message for display, and IsCurrentEditable lets the view lock
 * the entry. Setting a new Balance also raises BalanceChangedEvent so an owner can react to amount
 * edits.
 */
using System;
using CATSBizManager_CSharp;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// ISelectableItem is satisfied through IsSelected, which notifies only on a real change.
    /// </summary>
    public class BanlanceTransferReqFieldViewModel : BaseViewModel, ISelectableItem
    {
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Raised from the Balance setter only when the value changes, with empty EventArgs. It
        /// fires before the Balance PropertyChanged notification, after the new value is stored, so
        /// handlers read the updated amount.
        /// </summary>
        public event EventHandler BalanceChangedEvent;

        /// <summary>
        /// This starts true, so a new entry is editable until something sets it false.
        /// </summary>
        private bool isCurrentEditable = true;
        public bool IsCurrentEditable
        {
            get
            {
                return isCurrentEditable;
            }
            set
            {
                if(isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        /// <summary>
        /// Each error text pairs with one input below: AcctType, Acct, FunPassword, BankPassword
        /// and Balance. It has the same change-only notification, so setting an identical message
        /// raises nothing.
        /// </summary>
        private string acctypeerror;
        /// <summary>
        /// 账户类型错误
        /// </summary>
        public string AcctTypeError
        {
            get
            {
                return acctypeerror;
            }
            set
            {
                if (acctypeerror != value)
                {
                    acctypeerror = value;
                    OnPropertyChanged("AcctTypeError");
                }
            }
        }

        private string accterror;
        /// <summary>
        /// 账户错误
        /// </summary>
        public string AcctError
        {
            get
            {
                return accterror;
            }
            set
            {
                if (accterror != value)
                {
                    accterror = value;
                    OnPropertyChanged("AcctError");
                }
            }
        }

        private string funPasswordError;
        /// <summary>
        /// 资金密码错误
        /// </summary>
        public string FunPasswordError
        {
            get
            {
                return funPasswordError;
            }
            set
            {
                if (funPasswordError != value)
                {
                    funPasswordError = value;
                    OnPropertyChanged("FunPasswordError");
                }
            }
        }

        private string bankPasswordError;
        /// <summary>
        /// 银行密码错误
        /// </summary>
        public string BankPasswordError
        {
            get
            {
                return bankPasswordError;
            }
            set
            {
                if (bankPasswordError != value)
                {
                    bankPasswordError = value;
                    OnPropertyChanged("BankPasswordError");
                }
            }
        }

        private string balanceError;
        /// <summary>
        /// 划拨金额错误
        /// </summary>
        public string BalanceError
        {
            get
            {
                return balanceError;
            }
            set
            {
                if (balanceError != value)
                {
                    balanceError = value;
                    OnPropertyChanged("BalanceError");
                }
            }
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        string acctType;
        public string AcctType
        {
            get
            {
                return acctType;
            }
            set
            {
                if (acctType != value)
                {
                    acctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        /// <summary>
        /// 账户信息
        /// </summary>
        string acct;
        public string Acct
        {
            get 
            {
                return acct;
            }
            set
            {
                if(acct != value)
                {
                    acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        /// <summary>
        /// 资金密码
        /// </summary>
        string fundPassword;
        /// <summary>
        /// The public name is FunPassword while the field is fundPassword. Bindings must use
        /// FunPassword, which is also the name raised in PropertyChanged.
        /// </summary>
        public string FunPassword 
        {
            get
            {
                return fundPassword;
            }
            set
            {
                if (fundPassword != value)
                {
                    fundPassword = value;
                    OnPropertyChanged("FunPassword");
                }
            }
        }

        /// <summary>
        /// 银行密码
        /// </summary>
        string bankpassword;
        public string BankPassword 
        {
            get
            {
                return bankpassword;
            }
            set
            {
                if (bankpassword != value)
                {
                    bankpassword = value;
                    OnPropertyChanged("BankPassword");
                }
            }
        }

        /// <summary>
        /// 划拨金额
        /// </summary>
        double balance;
        /// <summary>
        /// Unlike the other inputs, the amount is a double. It starts at 0, and an exact comparison
        /// decides whether a change happened.
        /// </summary>
        public double Balance
        {
            get
            {
                return balance;
            }
            set
            {
                // Assigning the same value again raises neither BalanceChangedEvent nor
                // PropertyChanged. For example, setting 100 twice notifies only once.
                if (balance != value)
                {
                    balance = value;
                    BalanceChangedEvent?.Invoke(this, new EventArgs());
                    OnPropertyChanged("Balance");
                }
            }
        }

        /// <summary>
        /// 1.转入 2.转出
        /// </summary>
        string transDirection;
        public string TransDirection {
            get
            {
                return transDirection;
            }
            set
            {
                if (transDirection != value)
                {
                    transDirection = value;
                    OnPropertyChanged("TransDirection");
                }
            }
        }

        /// <summary>
        /// 响应信息
        /// </summary>
        string ret_msg;
        public string Ret_Msg 
        {
            get
            {
                return ret_msg;
            }
            set
            {
                if (ret_msg != value)
                {
                    ret_msg = value;
                    OnPropertyChanged("Ret_Msg");
                }
            }
        }

        /// <summary>
        /// 借方可提余额
        /// </summary>
        string fetchcash;
        /// <summary>
        /// These balance values are strings, unlike Balance, so they hold display text and are
        /// never compared or summed numerically here.
        /// </summary>
        public string FetchCash
        {
            get
            {
                return fetchcash;
            }
            set
            {
                if (fetchcash != value)
                {
                    fetchcash = value;
                    OnPropertyChanged("FetchCash");
                }
            }
        }

        /// <summary>
        /// 贷方可用余额
        /// </summary>
        string enbalance;
        public string EnabledBalance
        {
            get
            {
                return enbalance;
            }
            set
            {
                if (enbalance != value)
                {
                    enbalance = value;
                    OnPropertyChanged("EnabledBalance");
                }
            }
        }

        /// <summary>
        /// 可提余额
        /// </summary>
        private string _FetchBalance;
        public string FetchBalance
        {
            get
            {
                return _FetchBalance;
            }
            set
            {
                if (_FetchBalance != value)
                {
                    _FetchBalance = value;
                    OnPropertyChanged("FetchBalance");
                }
            }
        }

        /// <summary>
        /// 业务是否办理成功
        /// </summary>
        public bool IsHandleSuccessful { get; set; }

        /// <summary>
        /// The constructor sets nothing. All strings start null, Balance starts at 0, IsSelected
        /// and IsHandleSuccessful start false, and IsCurrentEditable starts true.
        /// IsHandleSuccessful is a plain auto-property, so changing it does not notify bindings.
        /// </summary>
        public BanlanceTransferReqFieldViewModel()
        {

        }
    }
}
