/*
 * One summary row of fills for an account, account type, symbol and trade side. It has
 * change-notifying properties for binding and display strings used as grouping keys. Equality and
 * hashing use exactly the four identifying fields and exclude names and totals. This lets the
 * statistics code bucket orders by these rows and match old rows to recomputed ones.
 */
using CATSBizManager_CSharp;
using System;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class TradeSvcStatisticsDailyViewModleEntry : Common.BindableBase
    {
        #region 成交统计数据
        protected string _Acct;
        protected string _AcctName;
        /// <summary>
        /// 账户类型
        /// </summary>
        protected string _AcctType;
        protected string _Symbol;
        /// <summary>
        /// 交易方向
        /// </summary>
        protected string _TradeSide;
        /// <summary>
        /// 成交金额
        /// </summary>
        protected double _Amount;
        /// <summary>
        /// 成交均价
        /// </summary>
        protected double _AvgPrice;
        /// <summary>
        /// 成交数量
        /// </summary>
        protected int _Qty;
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
                    OnPropertyChanged(nameof(Acct));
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
                    OnPropertyChanged(nameof(AcctName));
                }
            }
        }
        /// <summary>
        /// 账户类型
        /// </summary>
        public string AcctType
        {
            get => _AcctType;
            set
            {
                // object.Equals here compares by value through string's Equals override, so it
                // behaves like the != used by the other setters.
                if (!object.Equals(_AcctType, value))
                {
                    _AcctType = value;
                    OnPropertyChanged(nameof(AcctType));
                }
            }
        }
        /// <summary>
        /// 商品
        /// </summary>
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
        /// <summary>
        /// 交易方向
        /// </summary>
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
        /// 成交金额
        /// </summary>
        public double Amount
        {
            get => _Amount;
            set
            {
                // The double comparison is exact, so a recomputed amount that differs only in its
                // last bits still raises a change.
                if (_Amount != value)
                {
                    _Amount = value;
                    OnPropertyChanged(nameof(Amount));
                }
            }
        }
        /// <summary>
        /// 成交均价
        /// </summary>
        public double AvgPrice
        {
            get => _AvgPrice;
            set
            {
                if (_AvgPrice != value)
                {
                    _AvgPrice = value;
                    OnPropertyChanged(nameof(AvgPrice));
                }
            }
        }
        /// <summary>
        /// 成交量
        /// </summary>
        public int Qty
        {
            get => _Qty;
            set
            {
                // object.Equals boxes both ints and compares their values, so the result matches a
                // plain !=; setting 100 over 100 raises nothing.
                if (!object.Equals(_Qty, value))
                {
                    _Qty = value;
                    OnPropertyChanged(nameof(Qty));
                }
            }
        }

        protected string _Tag = string.Empty;
        public string Tag
        {
            get { return _Tag; }
            set
            {
                if (_Tag != value)
                {
                    _Tag = value;
                    OnPropertyChanged(nameof(Tag));
                }
            }
        }

        public string AcctDesc
        {
            get
            {
                // With AcctName "Main" and Acct "A1" this returns "A1_Main". A blank name returns
                // Acct alone, so rows without a name group under the bare account.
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
                // The underscore is always present, followed by whatever GetCommodityName returns
                // for the symbol.
                return $"{Symbol}_{Helper.WHelper.GetCommodityName(Symbol)}";
            }
        }

        /// <summary>
        /// AcctName, Tag and all totals are ignored, so a row and its recomputed copy are equal
        /// even when their totals differ. That is what lets UpdateExecStatis copy new totals onto
        /// the existing row.
        /// </summary>
        public bool Equals(TradeSvcStatisticsDailyViewModleEntry other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return string.Equals(Acct, other.Acct) 
                && string.Equals(AcctType, other.AcctType)
                && string.Equals(Symbol, other.Symbol)
                && string.Equals(TradeSide, other.TradeSide);
        }

        public override bool Equals(object? obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((TradeSvcStatisticsDailyViewModleEntry)obj);
        }

        public override int GetHashCode()
        {
            // Acct's hash is multiplied by 397, and the other three hashes are XORed in unchanged.
            // Because XOR ignores order, swapping the Symbol and TradeSide values gives the same
            // hash, which costs a collision but not correctness. Changing any of the four fields
            // while the row is a dictionary key loses it there.
            return (Acct != null ? Acct.GetHashCode() : 0) * 397 ^ (AcctType != null ? AcctType.GetHashCode() : 0) ^ (Symbol != null ? Symbol.GetHashCode() : 0) ^ (TradeSide != null ? TradeSide.GetHashCode() : 0);
        }

        #endregion
    }
}
