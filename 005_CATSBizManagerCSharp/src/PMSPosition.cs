/*
 * Holds per-portfolio position records and their profit and loss. PMSPosition carries quantities,
 * average prices and cash for one account and symbol. PMSPositionPnl repeats those fields and adds
 * price, validity and P&L values. PMSPortfolioPnl holds portfolio-level figures and keeps its
 * position entries in both a list and a dictionary. Each type copies itself with DeepClone, and
 * the portfolio copy clones every entry too. AcctSymbolComparer makes hash-based collections treat
 * positions as equal by account type, account and symbol alone.
 */
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 组合持仓
    /// </summary>
    public class PMSPosition
    {
        public string sCatsAcct;
        public string sPortfolioId;
        public string sAcctType;
        public string sAcct;
        public string sSymbol;
        public int nNetQty;
        public double dblAvgPx;
        public double dblRealizedPnl;
        public double dblCash;
        public int nOvernightNetQty;
        public double dblOvernightCash;
        public double dblCommission;
        public int nLongQty;
        public double dblLongAvgPx;
        public int nCumBuyQty;
        public double dblCumBuyAvgPx;
        public int nLongOvernightQty;
        public int nLongOpenTodayQty;
        public int nLongCloseOvernightQty;
        public int nLongCloseTodayQty;
        public int nShortQty;
        public double dblShortAvgPx;
        public int nCumSellQty;
        public double dblCumSellAvgPx;
        public int nShortOvernightQty;
        public int nShortOpenTodayQty;
        public int nShortCloseOvernightQty;
        public int nShortCloseTodayQty;
        public string sExtraParam;

        /// <summary>
        /// Every field is a string or a number, so MemberwiseClone yields a fully independent copy.
        /// </summary>
        public PMSPosition DeepClone()
        {
            return (PMSPosition)MemberwiseClone();
        }

        /// <summary>
        /// 按账户类型、账户、证券代码比较
        /// </summary>
        public static IEqualityComparer<PMSPosition> AcctSymbolComparer { get; } = new _AcctSymbolComparer();

        /// <summary>
        /// Ignores sCatsAcct, sPortfolioId and every quantity, so positions of one account and
        /// symbol held in different portfolios compare equal.
        /// </summary>
        private sealed class _AcctSymbolComparer : IEqualityComparer<PMSPosition>
        {
            public bool Equals(PMSPosition x, PMSPosition y)
            {
                // The same reference, including both being null, is equal; exactly one null is
                // not.
                if (ReferenceEquals(x, y)) return true;
                if (ReferenceEquals(x, null)) return false;
                if (ReferenceEquals(y, null)) return false;
                // Requires the exact same runtime type, so a subclass instance never equals a
                // plain PMSPosition with the same keys.
                if (x.GetType() != y.GetType()) return false;
                // String == compares ordinally and case-sensitively, and two null fields count as
                // equal.
                return x.sAcctType == y.sAcctType && x.sAcct == y.sAcct && x.sSymbol == y.sSymbol;
            }

            public int GetHashCode(PMSPosition obj)
            {
                // Unchecked lets the multiplication wrap on overflow instead of throwing in a
                // checked build.
                unchecked
                {
                    // A null field hashes to 0, which matches Equals treating two nulls as equal.
                    // Example: with all three fields null the result is (0*397^0)*397^0 = 0.
                    int hashCode = (obj.sAcctType != null ? obj.sAcctType.GetHashCode() : 0);
                    // Multiplying by 397 before each XOR makes field order matter, so swapping the
                    // sAcct and sSymbol values generally changes the hash.
                    hashCode = (hashCode * 397) ^ (obj.sAcct != null ? obj.sAcct.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (obj.sSymbol != null ? obj.sSymbol.GetHashCode() : 0);
                    return hashCode;
                }
            }
        }
    }

    /// <summary>
    /// 持仓盈亏
    /// </summary>
    public class PMSPositionPnl
    {
        public string sCatsAcct;
        public string sPortfolioId;
        public string sAcctType;
        public string sAcct;
        public string sSymbol;
        public int nNetQty;
        public double dblAvgPx;
        public double dblRealizedPnl;
        public double dblCash;
        public int nOvernightNetQty;
        public double dblOvernightCash;
        public double dblCommission;
        public int nLongQty;
        public double dblLongAvgPx;
        public int nCumBuyQty;
        public double dblCumBuyAvgPx;
        public int nLongOvernightQty;
        public int nLongOpenTodayQty;
        public int nLongCloseOvernightQty;
        public int nLongCloseTodayQty;
        public int nShortQty;
        public double dblShortAvgPx;
        public int nCumSellQty;
        public double dblCumSellAvgPx;
        public int nShortOvernightQty;
        public int nShortOpenTodayQty;
        public int nShortCloseOvernightQty;
        public int nShortCloseTodayQty;
        public string sExtraParam;
        public bool bValid;
        public double dblPrice;
        public double dblPnlRealizedPnl;
        public double dblUnrealizedPnl;
        public double dblPnl;
        public double dblIntradayPnl;
        public double dblMarketValue;
        public double dblLongMarketValue;
        public double dblShortMarketValue;

        /// <summary>
        /// As with PMSPosition, the fields are only strings, numbers and a bool, so a memberwise
        /// copy is independent.
        /// </summary>
        public PMSPositionPnl DeepClone()
        {
            return (PMSPositionPnl)MemberwiseClone();
        }
    }

    /// <summary>
    /// 组合盈亏
    /// </summary>
    public class PMSPortfolioPnl
    {
        public string sPortfolioId;
        public bool bValid;
        public double dblPrice;
        public double dblRealizedPnl;
        public double dblUnrealizedPnl;
        public double dblPnl;
        public double dblIntradayPnl;
        public double dblMarketValue;
        public double dblLongMarketValue;
        public double dblShortMarketValue;

        /// <summary>
        /// The two collections are rebuilt so the clone can add or remove entries without touching
        /// this instance. Each PMSPositionPnl is cloned too, so editing one entry does not show in
        /// the other instance.
        /// </summary>
        public PMSPortfolioPnl DeepClone()
        {
            // MemberwiseClone also copies the references to pnlList and pnlMap. The next two lines
            // replace them; without that, the clone would share the original's collections.
            PMSPortfolioPnl clone = (PMSPortfolioPnl)MemberwiseClone();
            clone.pnlList = new List<PMSPositionPnl>();
            clone.pnlMap = new Dictionary<string, PMSPositionPnl>();
            // The clone's list is filled from pnlMap alone. It therefore follows the map's
            // enumeration order and holds only positions that are in the map; entries present only
            // in the original pnlList are not carried over.
            foreach (KeyValuePair<string, PMSPositionPnl> kv in pnlMap)
            {
                // One cloned entry goes into both the list and the map, so both collections point
                // at the same object, as they do in the original.
                PMSPositionPnl entry = kv.Value.DeepClone();
                clone.pnlList.Add(entry);
                clone.pnlMap[kv.Key] = entry;
            }
            return clone;
        }

        public List<PMSPositionPnl> pnlList = new List<PMSPositionPnl>();
        public Dictionary<string, PMSPositionPnl> pnlMap = new Dictionary<string, PMSPositionPnl>();
    }
}
