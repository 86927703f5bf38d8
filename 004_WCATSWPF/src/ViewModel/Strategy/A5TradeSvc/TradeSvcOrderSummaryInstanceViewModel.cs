/*
 * Holds one bindable summary row for an account and symbol. It carries the identity strings
 * (account, its name and type, symbol, trade side) and the pending, filled, cancelled and rejected
 * quantities, and each one raises PropertyChanged through BindableBase only when its value
 * actually changes. Two read-only display strings join the account with its name and the symbol
 * with its commodity name. Equality and hashing use only Acct, AcctType and Symbol, so two
 * instances with those three values match each other in a Dictionary or HashSet.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcOrderSummaryInstanceViewModel : BindableBase
    {
        #region public fields

        public string Acct
        {
            get { return _Acct; }
            set
            {
                // The guard compares strings by value, so assigning an equal string raises no
                // notification; every setter in this class follows the same pattern.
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
        /// <summary>
        /// The quantity counters start at zero and are plain longs with no range check, so a
        /// negative value is stored as given.
        /// </summary>
        long _PendingQty = 0;

        public long PendingQty
        {
            get { return _PendingQty; }
            set
            {
                if (_PendingQty != value)
                {
                    _PendingQty = value;
                    OnPropertyChanged("PendingQty");
                }
            }
        }
        long _FilledQty = 0;

        public long FilledQty
        {
            get { return _FilledQty; }
            set
            {
                if (_FilledQty != value)
                {
                    _FilledQty = value;
                    OnPropertyChanged("FilledQty");
                }
            }
        }
        long _CancelQty = 0;

        public long CancelQty
        {
            get { return _CancelQty; }
            set
            {
                if (_CancelQty != value)
                {
                    _CancelQty = value;
                    OnPropertyChanged("CancelQty");
                }
            }
        }
        long _RejectQty = 0;

        public long RejectQty
        {
            get { return _RejectQty; }
            set
            {
                if (_RejectQty != value)
                {
                    _RejectQty = value;
                    OnPropertyChanged("RejectQty");
                }
            }
        }
        /// <summary>
        /// For Acct "A1" and AcctName "Main" this yields "A1_Main"; when the name is null, empty or
        /// whitespace it falls back to "A1" alone.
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
        /// The underscore is always inserted, so if WHelper returns an empty commodity name the
        /// text ends in "_"; the lookup runs on every read.
        /// </summary>
        public string SymbolDesc
        {
            get
            {
                var commodityDesc = WHelper.GetCommodityName(Symbol);
                return Symbol + "_" + commodityDesc;
            }
        }
        #endregion
        #region private fields
        /// <summary>
        /// The identity strings start as empty rather than null, so AcctDesc and SymbolDesc
        /// concatenate cleanly and the hash takes the string branch until a caller assigns null.
        /// </summary>
        string _Acct = string.Empty;
        string _AcctName = string.Empty;
        string _AcctType = string.Empty;
        string _Symbol = string.Empty;
        string _TradeSide = string.Empty;
        #endregion
        #region Equality

        /// <summary>
        /// Null is unequal and the same reference is equal; otherwise Acct, AcctType and Symbol
        /// must match by ordinal value. TradeSide, AcctName and the quantities are ignored, so two
        /// rows that differ only in TradeSide compare equal.
        /// </summary>
        public bool Equals(TradeSvcOrderSummaryInstanceViewModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return String.Equals(Acct, other.Acct) && String.Equals(AcctType, other.AcctType) && String.Equals(Symbol, other.Symbol);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The runtime types must match exactly, so a derived-class instance never equals a
            // base instance through this overload.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((TradeSvcOrderSummaryInstanceViewModel)obj);
        }

        /// <summary>
        /// Built from the same three fields as Equals, so equal instances share a hash. The fields
        /// are settable, so changing Acct, AcctType or Symbol while an instance sits in a hashed
        /// collection leaves it under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (Acct != null ? Acct.GetHashCode() : 0);
                // unchecked lets the multiply by 397 wrap on overflow instead of throwing. Only
                // Acct is scaled; AcctType and Symbol are then XORed in, and a null contributes 0.
                hashCode = (hashCode * 397) ^ (AcctType != null ? AcctType.GetHashCode() : 0);
                hashCode = hashCode ^ (Symbol != null ? Symbol.GetHashCode() : 0);
                return hashCode;
            }
        }
        #endregion
    }
}
