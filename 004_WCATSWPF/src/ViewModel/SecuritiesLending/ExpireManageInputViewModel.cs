/*
 * Holds one row of data for a selectable list: a selection flag, an editability flag and a set of
 * string fields. Every property setter compares the new value with the stored one and raises
 * PropertyChanged, named through nameof, only when they differ. Bindings therefore refresh without
 * echoing unchanged assignments. No field is parsed or validated here; amounts and quantities stay
 * as the text they are given.
 */
using WCATSWPF.ViewModel.Strategy;
using System.Collections.Concurrent;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
	/// <summary>
	/// NC-0021 到期提前处理
	/// </summary>
    public class ExpireManageInputViewModel : PortfolioComponetViewModel, ISelectableItem
    {
        /// <summary>
        /// Starts false; only the IsSelected setter changes it from the outside.
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// Rows start editable; a new instance reports true until IsCurrentEditable is set to
        /// false.
        /// </summary>
        private bool isCurrentEditable = true;
        private string _MARKET;
        private string _TRD_DATE;
        private string _SYS_TYPE;
        private string _ACCOUNT;
        /// <summary>
        /// Backing field for PASSWORD. The field name differs from the property name, so look for
        /// _PASSWORDT when tracing where the value is kept.
        /// </summary>
        private string _PASSWORDT;
        private string _AccountType;
        private string _SECU_CODE;
        private string _SECU_CODE_SUFFIX;
        private string _SECU_NAME;
        private string _MATURITY_AMT;
        private string _OVERDUE_AMT;
        private string _PENDING;
        private string _ENABLE_AMT;
        private string _RETURNED_AMT;
        private string _CLOSED_AMT;
        private string _FROZEN_AMT;
        private string _EXTENED_AMT;
        private string _AVAILABLE_QTY;
        private string _KJ_AVL_QTY;
        private string _TRANS_AMT;
        private string _KJ_CAN_TRANS_QTY;
        private string _REMARK;
        /// <summary>
        /// This field is public, so code that assigns it directly bypasses TradeQty and raises no
        /// change notification. Assign through the property to keep bindings current.
        /// </summary>
        public string _TradeQty;

        /// <summary>
        /// Raises only on a real change: setting true twice in a row raises once.
        /// </summary>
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
        /// Flipping the flag raises one notification; setting its current value again raises none.
        /// </summary>
        public bool IsCurrentEditable
        {
            get => isCurrentEditable;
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
        /// Strings are compared by value here, so assigning an equal string raises nothing, while
        /// going from null to "" counts as a change and raises.
        /// </summary>
        public string MARKET
        {
            get => _MARKET;
            set
            {
                if (_MARKET != value)
                {
                    _MARKET = value;
                    OnPropertyChanged(nameof(MARKET));
                }
            }
        }

        public string TRD_DATE
        {
            get => _TRD_DATE;
            set
            {
                if (_TRD_DATE != value)
                {
                    _TRD_DATE = value;
                    OnPropertyChanged(nameof(TRD_DATE));
                }
            }
        }

        /// <summary>
        /// Same compare-then-notify pattern. These setters have no side effects beyond the
        /// notification, so the order in which they are set does not matter.
        /// </summary>
        public string SYS_TYPE
        {
            get => _SYS_TYPE;
            set
            {
                if (_SYS_TYPE != value)
                {
                    _SYS_TYPE = value;
                    OnPropertyChanged(nameof(SYS_TYPE));
                }
            }
        }

        public string ACCOUNT
        {
            get => _ACCOUNT;
            set
            {
                if (_ACCOUNT != value)
                {
                    _ACCOUNT = value;
                    OnPropertyChanged(nameof(ACCOUNT));
                }
            }
        }

        /// <summary>
        /// Exposed as PASSWORD but stored in _PASSWORDT; the notification uses nameof(PASSWORD), so
        /// it carries the bound property name.
        /// </summary>
        public string PASSWORD
        {
            get => _PASSWORDT;
            set
            {
                if (_PASSWORDT != value)
                {
                    _PASSWORDT = value;
                    OnPropertyChanged(nameof(PASSWORD));
                }
            }
        }

        public string AccountType
        {
            get => _AccountType;
            set
            {
                if (_AccountType != value)
                {
                    _AccountType = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }

        /// <summary>
        /// SECU_CODE and SECU_CODE_SUFFIX are kept separately; nothing in this class joins them.
        /// </summary>
        public string SECU_CODE
        {
            get => _SECU_CODE;
            set
            {
                if (_SECU_CODE != value)
                {
                    _SECU_CODE = value;
                    OnPropertyChanged(nameof(SECU_CODE));
                }
            }
        }

        public string SECU_CODE_SUFFIX
        {
            get => _SECU_CODE_SUFFIX;
            set
            {
                if (_SECU_CODE_SUFFIX != value)
                {
                    _SECU_CODE_SUFFIX = value;
                    OnPropertyChanged(nameof(SECU_CODE_SUFFIX));
                }
            }
        }

        public string SECU_NAME
        {
            get => _SECU_NAME;
            set
            {
                if (_SECU_NAME != value)
                {
                    _SECU_NAME = value;
                    OnPropertyChanged(nameof(SECU_NAME));
                }
            }
        }

        /// <summary>
        /// Like every amount and quantity property below, this is held as text, so sorting or
        /// arithmetic on it needs parsing by the caller. Null or empty values are stored as they
        /// come.
        /// </summary>
        public string MATURITY_AMT
        {
            get => _MATURITY_AMT;
            set
            {
                if (_MATURITY_AMT != value)
                {
                    _MATURITY_AMT = value;
                    OnPropertyChanged(nameof(MATURITY_AMT));
                }
            }
        }

        public string OVERDUE_AMT
        {
            get => _OVERDUE_AMT;
            set
            {
                if (_OVERDUE_AMT != value)
                {
                    _OVERDUE_AMT = value;
                    OnPropertyChanged(nameof(OVERDUE_AMT));
                }
            }
        }

        public string PENDING
        {
            get => _PENDING;
            set
            {
                if (_PENDING != value)
                {
                    _PENDING = value;
                    OnPropertyChanged(nameof(PENDING));
                }
            }
        }

        /// <summary>
        /// Setting the same text twice raises at most one notification in total, and only on the
        /// first assignment if that changed the value.
        /// </summary>
        public string ENABLE_AMT
        {
            get => _ENABLE_AMT;
            set
            {
                if (_ENABLE_AMT != value)
                {
                    _ENABLE_AMT = value;
                    OnPropertyChanged(nameof(ENABLE_AMT));
                }
            }
        }

        public string RETURNED_AMT
        {
            get => _RETURNED_AMT;
            set
            {
                if (_RETURNED_AMT != value)
                {
                    _RETURNED_AMT = value;
                    OnPropertyChanged(nameof(RETURNED_AMT));
                }
            }
        }

        public string CLOSED_AMT
        {
            get => _CLOSED_AMT;
            set
            {
                if (_CLOSED_AMT != value)
                {
                    _CLOSED_AMT = value;
                    OnPropertyChanged(nameof(CLOSED_AMT));
                }
            }
        }

        public string FROZEN_AMT
        {
            get => _FROZEN_AMT;
            set
            {
                if (_FROZEN_AMT != value)
                {
                    _FROZEN_AMT = value;
                    OnPropertyChanged(nameof(FROZEN_AMT));
                }
            }
        }

        /// <summary>
        /// The notification name comes from nameof, so renaming the property keeps the raised name
        /// in step without editing a string.
        /// </summary>
        public string EXTENED_AMT
        {
            get => _EXTENED_AMT;
            set
            {
                if (_EXTENED_AMT != value)
                {
                    _EXTENED_AMT = value;
                    OnPropertyChanged(nameof(EXTENED_AMT));
                }
            }
        }

        public string AVAILABLE_QTY
        {
            get => _AVAILABLE_QTY;
            set
            {
                if (_AVAILABLE_QTY != value)
                {
                    _AVAILABLE_QTY = value;
                    OnPropertyChanged(nameof(AVAILABLE_QTY));
                }
            }
        }

        /// <summary>
        /// KJ_AVL_QTY and KJ_CAN_TRANS_QTY are independent strings; no property here derives one
        /// from another.
        /// </summary>
        public string KJ_AVL_QTY
        {
            get => _KJ_AVL_QTY;
            set
            {
                if (_KJ_AVL_QTY != value)
                {
                    _KJ_AVL_QTY = value;
                    OnPropertyChanged(nameof(KJ_AVL_QTY));
                }
            }
        }

        public string TRANS_AMT
        {
            get => _TRANS_AMT;
            set
            {
                if (_TRANS_AMT != value)
                {
                    _TRANS_AMT = value;
                    OnPropertyChanged(nameof(TRANS_AMT));
                }
            }
        }

        public string KJ_CAN_TRANS_QTY
        {
            get => _KJ_CAN_TRANS_QTY;
            set
            {
                if (_KJ_CAN_TRANS_QTY != value)
                {
                    _KJ_CAN_TRANS_QTY = value;
                    OnPropertyChanged(nameof(KJ_CAN_TRANS_QTY));
                }
            }
        }
        /// <summary>
        /// Free text, stored and notified like the other strings.
        /// </summary>
        public string REMARK
        {
            get => _REMARK;
            set
            {
                if (_REMARK != value)
                {
                    _REMARK = value;
                    OnPropertyChanged(nameof(REMARK));
                }
            }
        }
        /// <summary>
        /// The only property whose backing field is public; writes that skip this setter raise no
        /// notification.
        /// </summary>
        public string TradeQty
        {
            get => _TradeQty;
            set
            {
                if (_TradeQty != value)
                {
                    _TradeQty = value;
                    OnPropertyChanged(nameof(TradeQty));
                }
            }
        }
    }
}
