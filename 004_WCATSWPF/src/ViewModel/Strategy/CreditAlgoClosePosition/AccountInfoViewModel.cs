/*
 * Holds one account row for the credit algo close-position screens: branch, client, account type
 * and fund account text, plus selection, editability and delete flags. Each settable property
 * stores its value and raises a change notification only when the new value differs.
 * AccountTypeDesc and FundDesc are derived from the stored fields on every read.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class AccountInfoViewModel : BaseViewModel, ISelectableItem
    {
        protected bool _IsSelected;
        /// <summary>
        /// Every text field starts as an empty string rather than null, so on a fresh object
        /// FundDesc yields "()" and the AccountTypeDesc lookup gets a non-null key.
        /// </summary>
        private string _branchNo = string.Empty;
        private string _branchName = string.Empty;
        private string _clientName = string.Empty;
        private string _clientStatus = string.Empty;
        private string _fullName = string.Empty;
        private string _clientId = string.Empty;
        private string _accountType = string.Empty;
        private string _accountName = string.Empty;
        private string _accountTypeDesc = string.Empty;
        private string _fundAccount = string.Empty;
        private string _fundDesc = string.Empty;

        public string BranchNo
        {
            get
            {
                return this._branchNo;
            }

            set
            {
                // String != compares text, not references, so assigning equal text raises nothing;
                // every setter in this class follows the same pattern.
                if (this._branchNo != value)
                {
                    this._branchNo = value;
                    this.OnPropertyChanged("BranchNo");
                }
            }
        }

        public string BranchName
        {
            get
            {
                return this._branchName;
            }

            set
            {
                if (this._branchName != value)
                {
                    this._branchName = value;
                    this.OnPropertyChanged("BranchName");
                }
            }
        }

        public string ClientName
        {
            get
            {
                return this._clientName;
            }

            set
            {
                if (this._clientName != value)
                {
                    this._clientName = value;
                    this.OnPropertyChanged("ClientName");
                }
            }
        }

        public string ClientStatus
        {
            get
            {
                return this._clientStatus;
            }

            set
            {
                if (this._clientStatus != value)
                {
                    this._clientStatus = value;
                    this.OnPropertyChanged("ClientStatus");
                }
            }
        }

        public string FullName
        {
            get
            {
                return this._fullName;
            }

            set
            {
                if (this._fullName != value)
                {
                    this._fullName = value;
                    this.OnPropertyChanged("FullName");
                }
            }
        }

        public string ClientId
        {
            get
            {
                return this._clientId;
            }

            set
            {
                if (this._clientId != value)
                {
                    this._clientId = value;
                    this.OnPropertyChanged("ClientId");
                }
            }
        }

        public string AccountType
        {
            get
            {
                return this._accountType;
            }

            set
            {
                if (this._accountType != value)
                {
                    this._accountType = value;
                    this.OnPropertyChanged("AccountType");
                }
            }
        }

        public string AccountName
        {
            get
            {
                return this._accountName;
            }

            set
            {
                if (this._accountName != value)
                {
                    this._accountName = value;
                    this.OnPropertyChanged("AccountName");
                }
            }
        }

        /// <summary>
        /// 账户类型描述
        /// </summary>
        public string AccountTypeDesc
        {
            get
            {
                // Looks AccountType up in WConst.AlgoCloseAccountTypeMap and falls back to an
                // empty string when there is no entry. The result is not cached; it is recomputed
                // on every read.
                if (WConst.AlgoCloseAccountTypeMap.TryGetValue(this.AccountType, out var desc))
                {
                    return desc;
                }
                return string.Empty;
            }
        }

        public string FundAccount
        {
            get
            {
                return this._fundAccount;
            }

            set
            {
                if (this._fundAccount != value)
                {
                    this._fundAccount = value;
                    this.OnPropertyChanged("FundAccount");
                }
            }
        }

        /// <summary>
        /// 组合账户描述
        /// </summary>
        public string FundDesc
        {
            get
            {
                // Combines the two fields on each read; for example, FundAccount "1001" and
                // FullName "Alpha" give "1001(Alpha)". Like AccountTypeDesc, it has no setter and
                // raises no notification of its own.
                return this.FundAccount + "(" + this.FullName + ")";
            }
        }

        /// <summary>
        /// 是否被选择
        /// </summary>
        public bool IsSelected
        {
            // Selection state for the ISelectableItem contract this class declares; it starts
            // false and notifies only on a real change.
            get => _IsSelected;
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 当前账户是否可以编辑
        /// false:账户信息查询窗口，所以和账户关联的编辑控件都不能编辑
        /// </summary>
        protected bool _IsCurrentEditable = true;
        /// <summary>
        /// Defaults to true through its backing field, so rows are editable unless a caller turns
        /// this off.
        /// </summary>
        public bool IsCurrentEditable
        {
            get
            {
                return this._IsCurrentEditable;
            }

            set
            {
                if (this._IsCurrentEditable != value)
                {
                    this._IsCurrentEditable = value;
                    this.OnPropertyChanged("IsCurrentEditable");
                }
            }
        }

        private bool _isDelete;
        /// <summary>
        /// A flag only: setting it raises IsDelete, and nothing in this class removes or hides the
        /// row.
        /// </summary>
        public bool IsDelete {
            get
            {
                return _isDelete;
            }
            set {
                if (this._isDelete != value) { 
                    _isDelete = value;
                    this.OnPropertyChanged("IsDelete");
                }
            }
        }
    }

}
