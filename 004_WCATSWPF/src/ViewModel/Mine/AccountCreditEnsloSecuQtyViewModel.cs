/*
 * Represents one position row for a credit account: account, account type, full symbol and
 * available quantity. It also carries per-row UI state for selection, editability, a returned
 * message and success. Every property raises PropertyChanged only when its value changes. Qty also
 * drives TransferQty, so each new quantity resets the amount to transfer.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditEnsloSecuQtyViewModel : BindableBase, ISelectableItem
    {
        //用于修改持仓标志
        //格式为：Account char(20) //账户代码
        //AccountType char(5) //账户类型
        //SymbolFull char(16) //证券代码
        //Qty int //可用数量

        private string _Account = string.Empty;
        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                if (_Account != value)
                {
                    _Account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }
        private string _AccountType = string.Empty;
        public string AccountType
        {
            get
            {
                return _AccountType;
            }
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        private string _SymbolFull = string.Empty;
        public string SymbolFull
        {
            get
            {
                return _SymbolFull;
            }
            set
            {
                if (_SymbolFull != value)
                {
                    _SymbolFull = value;
                    OnPropertyChanged(nameof(SymbolFull));
                }
            }
        }

        private int _Qty = 0;
        public int Qty
        {
            get
            {
                return _Qty;
            }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    // Copies the new Qty into TransferQty before Qty is announced. For example,
                    // setting Qty to 300 sets TransferQty to 300 and overwrites any edited value,
                    // while writing the same Qty again keeps the edited TransferQty.
                    TransferQty = Qty;
                    OnPropertyChanged(nameof(Qty));
                }
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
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
        /// Starts true, so a new row is editable until something clears the flag.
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
                if (isCurrentEditable != value)
                {
                    isCurrentEditable = value;
                    OnPropertyChanged(nameof(IsCurrentEditable));
                }
            }
        }

        /// <summary>
        /// Starts null, unlike the string fields above, which start empty.
        /// </summary>
        private string retmsg;
        public string RetMsg
        {
            get
            {
                return retmsg;
            }
            set
            {
                if (retmsg != value)
                {
                    retmsg = value;
                    OnPropertyChanged(nameof(RetMsg));
                }
            }
        }

        /// <summary>
        /// Stays 0 until Qty is first set to a non-zero value, because assigning 0 to Qty raises no
        /// change and does not copy it.
        /// </summary>
        private int _TransferQty;
        public int TransferQty
        {
            get { return _TransferQty; }
            set
            {
                if (_TransferQty != value)
                {
                    _TransferQty = value;
                    OnPropertyChanged(nameof(TransferQty));
                }
            }
        }

        /// <summary>
        /// No code in this class links it to Qty or TransferQty.
        /// </summary>
        private int _TransferableQuantity;
        public int TransferableQuantity
        {
            get { return _TransferableQuantity; }
            set
            {
                if (_TransferableQuantity != value)
                {
                    _TransferableQuantity = value;
                    OnPropertyChanged(nameof(TransferableQuantity));
                }
            }
        }

        /// <summary>
        /// Starts false for every new row.
        /// </summary>
        private bool ishandlesuccess = false;
        public bool IsHandleSuccess
        {
            get
            {
                return ishandlesuccess;
            }
            set
            {
                if (ishandlesuccess != value)
                {
                    ishandlesuccess = value;
                    OnPropertyChanged(nameof(IsHandleSuccess));
                }
            }
        }
    }
}
