/*
 * Represents one daily statistics row. It holds the account, account type, symbol and trade side
 * that identify the row, the filled quantity, amount and average price aggregated for it, and a
 * tag; each raises PropertyChanged only on an actual change. CalExecStatisDatas builds these
 * entries as grouping keys, and UpdateExecStatis matches new rows against the shown ones. Both
 * rely on the value equality defined here over the four identity fields. AcctDesc and SymbolDesc
 * supply the texts the view groups by.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcStatisticsDailyViewModleEntry : BindableBase
    {
        protected string _Acct;
        protected string _AcctName;
        protected string _AcctType;
        protected string _Symbol;
        protected string _TradeSide;
        /// <summary>
        /// Only Tag starts as empty; the other strings stay null until they are assigned.
        /// </summary>
        protected string _Tag = string.Empty;
        protected double _Amount;
        protected double _AvgPrice;
        /// <summary>
        /// Qty is an int, while Amount and AvgPrice are doubles compared with != in their setters,
        /// so any floating-point difference raises a notification.
        /// </summary>
        protected int _Qty;

        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }
        public string AcctName
        {
            get { return _AcctName; }
            set
            {
                if (_AcctName != value)
                {
                    _AcctName = value;
                    OnPropertyChanged("AcctName");
                }
            }
        }
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");
                }
            }
        }
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged("TradeSide");
                }
            }
        }
        public double Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount != value)
                {
                    _Amount = value;
                    OnPropertyChanged("Amount");
                }
            }
        }
        public double AvgPrice
        {
            get { return _AvgPrice; }
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged("AvgPrice");
                }
            }
        }
        public int Qty
        {
            get { return _Qty; }
            set
            {
                if (_Qty != value)
                {
                    _Qty = value;
                    OnPropertyChanged("Qty");
                }
            }
        }

        public string Tag
        {
            get { return _Tag; }
            set
            {
                if (_Tag != value)
                {
                    _Tag = value;
                    OnPropertyChanged("Tag");
                }
            }
        }

        /// <summary>
        /// Acct "A1" with AcctName "Main" gives "A1_Main", and a blank name gives "A1". The view
        /// groups on this text, so rows for one account that carry different names fall into
        /// separate groups.
        /// </summary>
        public string AcctDesc
        {
            get
            {
                var userName = this.AcctName;
                if (!String.IsNullOrWhiteSpace(userName))
                {
                    return Acct + "_" + userName;
                }
                return Acct;
            }
        }

        /// <summary>
        /// The underscore is always present, so a symbol "X" with an empty or null commodity name
        /// yields "X_".
        /// </summary>
        public string SymbolDesc
        {
            get
            {
                var commodityDesc = WHelper.GetCommodityName(Symbol);
                return Symbol + "_" + commodityDesc;
            }
        }

        #region Equality
        /// <summary>
        /// Rows match on Acct, AcctType, Symbol and TradeSide by ordinal value, with two nulls
        /// counting as equal. The name, tag and aggregates are ignored, which is what lets a
        /// recomputed row find the shown row it updates.
        /// </summary>
        public bool Equals(TradeSvcStatisticsDailyViewModleEntry other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return String.Equals(Acct, other.Acct) && String.Equals(AcctType, other.AcctType) && String.Equals(Symbol, other.Symbol) && String.Equals(TradeSide, other.TradeSide);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly, so a derived-class instance never equals a
            // base instance.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((TradeSvcStatisticsDailyViewModleEntry)obj);
        }

        /// <summary>
        /// Uses the same four fields as Equals. They are settable, so an entry must not change them
        /// while it is a dictionary key, or lookups will miss it.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (Acct != null ? Acct.GetHashCode() : 0);
                // Only Acct is multiplied by 397; AcctType, Symbol and TradeSide are XORed in
                // unscaled, a null adds 0, and unchecked lets the multiply wrap.
                hashCode = (hashCode * 397) ^ (AcctType != null ? AcctType.GetHashCode() : 0);
                hashCode = hashCode ^ (Symbol != null ? Symbol.GetHashCode() : 0);
                hashCode = hashCode ^ (TradeSide != null ? TradeSide.GetHashCode() : 0);
                return hashCode;
            }
        }
        #endregion
    }
}
