/*
 * Holds one account and symbol row of order quantities for data binding. Each setter raises a
 * change notification only when the new value differs from the stored one. Two read-only display
 * strings join the account with its name, and the symbol with a commodity name. Equality and
 * hashing use only Acct, AcctType and Symbol, so rows that differ only in name or quantities count
 * as the same.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class TradeSvcOrderSummaryInstanceViewModel : Common.BindableBase
    {
        /// <summary>
        /// The string fields start as empty strings rather than null, so a fresh instance compares
        /// and displays without null checks.
        /// </summary>
        private string _Acct = string.Empty;
        public string Acct
        {
            get { return _Acct; }
            set
            {
                if (_Acct != value)
                {
                    _Acct = value;
                    OnPropertyChanged(nameof(Acct));
                }
            }
        }

        private string _AcctName = string.Empty;
        public string AcctName
        {
            get { return _AcctName; }
            set
            {
                if (_AcctName != value)
                {
                    _AcctName = value;
                    OnPropertyChanged(nameof(AcctName));
                }
            }

        }

        private string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }

        private string _Symbol = string.Empty;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }

        private string _TradeSide = string.Empty;
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                if (_TradeSide != value)
                {
                    _TradeSide = value;
                    OnPropertyChanged(nameof(TradeSide));
                }
            }
        }

        /// <summary>
        /// The four quantity counters are 64-bit and start at zero. Assigning a count equal to the
        /// current one raises no notification.
        /// </summary>
        private long _PendingQty = 0;
        public long PendingQty
        {
            get { return _PendingQty; }
            set
            {
                if (_PendingQty != value)
                {
                    _PendingQty = value;
                    OnPropertyChanged(nameof(PendingQty));
                }
            }
        }

        private long _FilledQty = 0;
        public long FilledQty
        {
            get { return _FilledQty; }
            set
            {
                if (_FilledQty != value)
                {
                    _FilledQty = value;
                    OnPropertyChanged(nameof(FilledQty));
                }
            }
        }

        private long _CancelQty = 0;
        public long CancelQty
        {
            get { return _CancelQty; }
            set
            {
                if (_CancelQty != value)
                {
                    _CancelQty = value;
                    OnPropertyChanged(nameof(CancelQty));
                }
            }
        }

        private long _RejectQty = 0;
        public long RejectQty
        {
            get { return _RejectQty; }
            set
            {
                if (_RejectQty != value)
                {
                    _RejectQty = value;
                    OnPropertyChanged(nameof(RejectQty));
                }
            }
        }

        public string AcctDesc
        {
            get
            {
                // When AcctName has text, the account and name are joined with an underscore: Acct
                // "A1" with AcctName "Main" gives "A1_Main". Otherwise only Acct is returned.
                if (!AcctName.IsNullOrEmptyOrWhiteSpace())
                {
                    return $"{Acct}_{AcctName}";
                }
                return Acct;
            }
        }

        public string SymbolDesc
        {
            get
            {
                // The underscore is always added, followed by whatever GetCommodityName returns
                // for the symbol. The separator therefore appears even when that lookup yields an
                // empty string.
                return $"{Symbol}_{Helper.WHelper.GetCommodityName(Symbol)}";
            }
        }

        /// <summary>
        /// Identity is the triple Acct, AcctType and Symbol, compared ordinally. AcctName,
        /// TradeSide and every quantity are ignored, so two rows differing only in TradeSide are
        /// equal.
        /// </summary>
        public bool Equals(TradeSvcOrderSummaryInstanceViewModel other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(Acct, other.Acct) && string.Equals(AcctType, other.AcctType) && string.Equals(Symbol, other.Symbol);
        }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type check stops a derived instance from comparing equal to a base
            // instance, which keeps Equals symmetric.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TradeSvcOrderSummaryInstanceViewModel)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields that Equals compares, so equal instances hash alike,
            // and null fields contribute 0. Because * binds tighter than ^, the result is
            // (hash(Acct)*397) ^ hash(AcctType) ^ hash(Symbol). Changing any of these fields while
            // the instance is a dictionary key or set member makes it unreachable there.
            return (Acct != null ? Acct.GetHashCode() : 0) * 397 ^ (AcctType != null ? AcctType.GetHashCode() : 0) ^ (Symbol != null ? Symbol.GetHashCode() : 0);
        }

    }
}
