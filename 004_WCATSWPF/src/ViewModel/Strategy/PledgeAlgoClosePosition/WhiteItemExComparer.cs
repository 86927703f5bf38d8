/*
 * Treats two WhiteItemEx entries as equal when both SubAcctType and SubAcct match, so hash-based
 * sets keep one entry per sub-account. The hash XORs those two fields' hashes, and a null item
 * hashes to 0.
 */
using System.Collections.Generic;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class WhiteItemExComparer : IEqualityComparer<WhiteListSetViewModel.WhiteItemEx>
    {
        public bool Equals(WhiteListSetViewModel.WhiteItemEx x, WhiteListSetViewModel.WhiteItemEx y)
        {
            if (x == null)
                return y == null;
            if (y == null)
                return false;

            return x.SubAcctType == y.SubAcctType && x.SubAcct == y.SubAcct;
        }

        public int GetHashCode(WhiteListSetViewModel.WhiteItemEx obj)
        {
            if (obj == null)
                return 0;

            return obj.SubAcctType.GetHashCode() ^ obj.SubAcct.GetHashCode();
        }
    }
}
