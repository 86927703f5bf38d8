/*
 * Holds one repayment order as a bindable object. Every property except Time has a private backing
 * field, and its setter stores the value and raises PropertyChanged only when the new value
 * differs from the stored one, so assigning the same value twice notifies bindings once. The
 * client id is set at construction through its property, and the caller that builds the order
 * fills the other fields afterwards. ToString flattens the order into one line of text, showing
 * null strings as empty.
 */
using System;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 还款订单
    /// </summary>
    public class PaymentOrder : BaseViewModel, IPaymentOrder
    {
        /// <summary>
        /// All string fields start as string.Empty rather than null, so readers see empty text
        /// until a caller assigns a value. A setter still accepts null, and ToString guards each
        /// string with ?? for that case.
        /// </summary>
        private string _ClientId = string.Empty;
        private string _AcctType = string.Empty;
        private string _Acct = string.Empty;
        private string _PayType = string.Empty;
        private string _RepayType = string.Empty;
        private string _CashGroupProp = string.Empty;
        private string _MoneyType = string.Empty;
        /// <summary>
        /// OccurBalance is the only numeric field and starts at 0.0. ResultBalance is kept as text
        /// in a string field.
        /// </summary>
        private double _OccurBalance;
        private string _CompactId = string.Empty;
        private string _CompactIdStr = string.Empty;
        private string _PendfareIdStr = string.Empty;
        private string _Reserved = string.Empty;
        private string _ResultBalance = string.Empty;
        private string _OrderNo = string.Empty;
        private string _ErrorMsg = string.Empty;
        private string _ClientRemark = string.Empty;
        private string _BusinessType = string.Empty;

        /// <summary>
        /// The id goes through the ClientId setter rather than the field, so a non-empty id raises
        /// PropertyChanged once during construction. An empty id equals the initial field value and
        /// raises nothing.
        /// </summary>
        public PaymentOrder(string clientId)
        {
            this.ClientId = clientId;
        }

        public string ClientId
        {
            get { return _ClientId; }
            set
            {
                // String comparison here is by value, so assigning an equal string from a
                // different instance changes nothing and fires no event.
                if (_ClientId != value)
                {
                    _ClientId = value;
                    this.OnPropertyChanged("ClientId");
                }
            }
        }

        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    this.OnPropertyChanged("AcctType");
                }
            }
        }

        /// <summary>
        /// 账户
        /// </summary>
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    this.OnPropertyChanged("Acct");
                }
            }
        }

        public string PayType
        {
            get { return _PayType; }
            set
            {
                if (_PayType != value)
                {
                    _PayType = value;
                    this.OnPropertyChanged("PayType");
                }
            }
        }

        public string RepayType
        {
            get { return _RepayType; }
            set
            {
                if (_RepayType != value)
                {
                    _RepayType = value;
                    this.OnPropertyChanged("RepayType");
                }
            }
        }

        public string CashGroupProp
        {
            get { return _CashGroupProp; }
            set
            {
                if (_CashGroupProp != value)
                {
                    _CashGroupProp = value;
                    this.OnPropertyChanged("CashGroupProp");
                }
            }
        }

        public string MoneyType
        {
            get { return _MoneyType; }
            set
            {
                if (_MoneyType != value)
                {
                    _MoneyType = value;
                    this.OnPropertyChanged("MoneyType");
                }
            }
        }

        public double OccurBalance
        {
            get { return _OccurBalance; }
            set
            {
                // Doubles are compared exactly. 100 and 100.0000001 count as different and notify,
                // while assigning 100 over 100 does not. NaN never equals itself, so assigning NaN
                // notifies on every set.
                if (_OccurBalance != value)
                {
                    _OccurBalance = value;
                    this.OnPropertyChanged("OccurBalance");
                }
            }
        }

        public string CompactId
        {
            get { return _CompactId; }
            set
            {
                if (_CompactId != value)
                {
                    _CompactId = value;
                    this.OnPropertyChanged("CompactId");
                }
            }
        }

        public string CompactIdStr
        {
            get { return _CompactIdStr; }
            set
            {
                if (_CompactIdStr != value)
                {
                    _CompactIdStr = value;
                    this.OnPropertyChanged("CompactIdStr");
                }
            }
        }

        public string PendfareIdStr
        {
            get { return _PendfareIdStr; }
            set
            {
                if (_PendfareIdStr != value)
                {
                    _PendfareIdStr = value;
                    this.OnPropertyChanged("PendfareIdStr");
                }
            }
        }

        public string Reserved
        {
            get { return _Reserved; }
            set
            {
                if (_Reserved != value)
                {
                    _Reserved = value;
                    this.OnPropertyChanged("Reserved");
                }
            }
        }

        public string ResultBalance
        {
            get { return _ResultBalance; }
            set
            {
                if (_ResultBalance != value)
                {
                    _ResultBalance = value;
                    this.OnPropertyChanged("ResultBalance");
                }
            }
        }

        public string OrderNo
        {
            get { return _OrderNo; }
            set
            {
                if (_OrderNo != value)
                {
                    _OrderNo = value;
                    this.OnPropertyChanged("OrderNo");
                }
            }
        }

        public string ErrorMsg
        {
            get { return _ErrorMsg; }
            set
            {
                if (_ErrorMsg != value)
                {
                    _ErrorMsg = value;
                    this.OnPropertyChanged("ErrorMsg");
                }
            }
        }

        public string ClientRemark
        {
            get { return _ClientRemark; }
            set
            {
                if (_ClientRemark != value)
                {
                    _ClientRemark = value;
                    this.OnPropertyChanged("ClientRemark");
                }
            }
        }

        public string BusinessType
        {
            get { return _BusinessType; }
            set
            {
                if (_BusinessType != value)
                {
                    _BusinessType = value;
                    this.OnPropertyChanged("BusinessType");
                }
            }
        }

        /// <summary>
        /// Time is a plain auto-property that raises no PropertyChanged, so bindings are not told
        /// when it changes.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// The text lists fifteen values by position: the request fields, OccurBalance,
        /// ClientRemark, ErrorMsg and BusinessType. ResultBalance, OrderNo and Time are not part of
        /// it. OccurBalance is formatted with the current culture's number format, so its decimal
        /// separator follows the user's settings.
        /// </summary>
        public override string ToString()
        {
            // When editing, keep the {n} indexes and the argument order in step. string.Format
            // throws FormatException if an index exceeds the argument count, and any other
            // mismatch puts values under the wrong labels without an error.
            return string.Format("ClientId:{0},AcctType:{1},Acct:{2},PayType:{3},RepayType:{4},CashGroupProp:{5},MoneyType:{6},OccurBalance:{7},CompactId:{8},CompactIdStr:{9},PendfareIdStr:{10},Reserved:{11},ClientRemark{12},ErrorMsg{13},BusinessType{14}",
                this.ClientId ?? string.Empty,
                this.AcctType ?? string.Empty,
                this.Acct ?? string.Empty,
                this.PayType ?? string.Empty,
                this.RepayType ?? string.Empty,
                this.CashGroupProp ?? string.Empty,
                this.MoneyType ?? string.Empty,
                this.OccurBalance,
                this.CompactId ?? string.Empty,
                this.CompactIdStr ?? string.Empty,
                this.PendfareIdStr ?? string.Empty,
                this.Reserved ?? string.Empty,
                this.ClientRemark ?? string.Empty,
                this.ErrorMsg ?? string.Empty,
                this.BusinessType ?? string.Empty);
        }
    }
}
