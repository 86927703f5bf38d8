/*
 * Holds one row of daily close-position statistics for WPF binding. A summary type, account,
 * account type, symbol and trade side identify the row, while Amount, AvgPrice, Qty,
 * TransactionProportion and Cjje carry its figures. Each inline setter raises PropertyChanged only
 * when the value differs. Equality and the hash code both use only the five identifying strings,
 * so two rows with the same keys but different figures compare equal and hash alike.
 */
using System;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    /// <summary>
    /// Inherits BindableBase for OnPropertyChanged and UpdateProperty. Every key field is a string
    /// that may be null, and both Equals and GetHashCode handle a null key.
    /// </summary>
    public class ClosePositionStatisticsDailyViewModleEntry : BindableBase
    {
        /// <summary>
        /// Forms the identity key together with the four string fields below. It is compared in
        /// Equals and hashed first in GetHashCode.
        /// </summary>
        protected string _SummaryType;
        /// <summary>
        /// 账户
        /// </summary>
        protected string _Acct;
        /// <summary>
        /// 账户分类
        /// </summary>
        protected string _AcctType;
        /// <summary>
        /// 合约代码
        /// </summary>
        protected string _Symbol;
        /// <summary>
        /// 买卖方向 1:买入，2卖出
        /// </summary>
        protected string _TradeSide;
        /// <summary>
        /// 成交金额
        /// </summary>
        protected double _Amount;
        /// <summary>
        /// 平均成交价
        /// </summary>
        protected double _AvgPrice;
        /// <summary>
        /// 累计成交量
        /// </summary>
        protected int _Qty;
        /// <summary>
        /// 成交占比
        /// </summary>
        private UIPrice _TransactionProportion = new UIPrice(double.NaN) { NAString = "--" };
        /// <summary>
        /// Starts null, unlike TransactionProportion, which starts as a NaN price with NAString
        /// "--" until a value is set.
        /// </summary>
        private UICjl _cjje;

        public string SummaryType
        {
            get { return _SummaryType; }
            set { if (_SummaryType != value) { _SummaryType = value; OnPropertyChanged("SummaryType"); } }
        }
        /// <summary>
        /// 账户
        /// </summary>
        public string Acct
        {
            get { return _Acct; }
            set { if (_Acct != value) { _Acct = value; OnPropertyChanged("Acct"); } }
        }
        /// <summary>
        /// 账户分类
        /// </summary>
        public string AcctType
        {
            get { return _AcctType; }
            set { if (_AcctType != value) { _AcctType = value; OnPropertyChanged("AcctType"); } }
        }
        /// <summary>
        /// 合约代码
        /// </summary>
        public string Symbol
        {
            get { return _Symbol; }
            set { if (_Symbol != value) { _Symbol = value; OnPropertyChanged("Symbol"); } }
        }
        /// <summary>
        /// 买卖方向 1:买入，2卖出
        /// </summary>
        public string TradeSide
        {
            get { return _TradeSide; }
            set { if (_TradeSide != value) { _TradeSide = value; OnPropertyChanged("TradeSide"); } }
        }
        /// <summary>
        /// 成交金额
        /// </summary>
        public double Amount
        {
            get { return _Amount; }
            // The double comparison is exact. Because NaN never equals itself, assigning NaN to an
            // Amount that is already NaN still raises PropertyChanged; AvgPrice behaves the same
            // way.
            set { if (_Amount != value) { _Amount = value; OnPropertyChanged("Amount"); } }
        }
        /// <summary>
        /// 平均成交价
        /// </summary>
        public double AvgPrice
        {
            get { return _AvgPrice; }
            set { if (_AvgPrice != value) { _AvgPrice = value; OnPropertyChanged("AvgPrice"); } }
        }
        /// <summary>
        /// 累计成交量
        /// </summary>
        public int Qty
        {
            get { return _Qty; }
            set { if (_Qty != value) { _Qty = value; OnPropertyChanged("Qty"); } }
        }
        /// <summary>
        /// 成交占比
        /// </summary>
        public UIPrice TransactionProportion
        {
            get { return _TransactionProportion; }
            // The change check and the notification are left to the base class's UpdateProperty
            // instead of the inline pattern that the other setters use.
            set { UpdateProperty(ref _TransactionProportion, value); }
        }

        public UICjl Cjje
        {
            get { return _cjje; }
            set { if (_cjje != value) { _cjje = value; OnPropertyChanged("Cjje"); } }
        }

        /// <summary>
        /// 判断相等
        /// </summary>
        public bool Equals(ClosePositionStatisticsDailyViewModleEntry other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Compares the five keys with ordinal, case-sensitive string.Equals, where two nulls
            // count as equal. Amount, AvgPrice, Qty, TransactionProportion and Cjje are ignored.
            return string.Equals(this.SummaryType, other.SummaryType) 
                && string.Equals(this.Acct, other.Acct) 
                && string.Equals(this.AcctType, other.AcctType) 
                && string.Equals(this.Symbol, other.Symbol) 
                && string.Equals(this.TradeSide, other.TradeSide);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so a subclass instance never equals a base-class
            // instance, even when all keys are identical.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((ClosePositionStatisticsDailyViewModleEntry)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (SummaryType != null ? SummaryType.GetHashCode() : 0);
                // Only Acct is multiplied by 397; the other hashes are XORed in unchanged. The
                // unchecked block lets the multiply wrap instead of throwing, and equal keys
                // always give equal hashes, which keeps the hash consistent with Equals.
                hashCode ^= (Acct != null ? Acct.GetHashCode() : 0) * 397;
                hashCode ^= (AcctType != null ? AcctType.GetHashCode() : 0);
                hashCode ^= (Symbol != null ? Symbol.GetHashCode() : 0);
                hashCode ^= (TradeSide != null ? TradeSide.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
