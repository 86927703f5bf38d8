/*
 * Keeps an in-memory copy of the pledge-close whitelist and answers lookups by account type,
 * account and symbol. ReLoadPledgeCloseWhiteItems queries the list named by PledgeCloseListFor and
 * rebuilds the map, and lookups and rebuilds take the same lock, so a reader sees either the old
 * set or the new one.
 */
using System.Collections.Generic;
using WCATSWPF.ViewModel.Base;
using CATSBizManager_CSharp;
using System.Threading.Tasks;

namespace WCATSWPF.CATSAdapter
{
    public class CATSPledgeCloseWhiteListAdapter
    {
        private static readonly object _mutext = new();
        private static CATSPledgeCloseWhiteListAdapter _instance = null;

        public static CATSPledgeCloseWhiteListAdapter GetInstance()
        {
            lock (_mutext)
            {
                _instance ??= new CATSPledgeCloseWhiteListAdapter();
                return _instance;
            }
        }

        public WhiteItem? GetdPledgeCloseWhiteItem(string acctType, string acct, string symbol)
        {
            lock (_SyncItems)
            {
                if (_PledgeCloseWhiteItemDic == null)
                {
                    return null;
                }

                // Keys join the three parts with underscores, matching the reload loop: account
                // type "T", account "A1", symbol "S1" give "T_A1_S1"; no entry returns null.
                var key = $"{acctType}_{acct}_{symbol}";
                return _PledgeCloseWhiteItemDic.ContainsKey(key) ? _PledgeCloseWhiteItemDic[key] : null;
            }
        }

        public static readonly string PledgeCloseListFor = "ForPledgeClose";
        private object _SyncItems = new object();
        private List<WhiteItem> _PledgeCloseWhiteItems { get; set; } = new List<WhiteItem>();
        private Dictionary<string, WhiteItem> _PledgeCloseWhiteItemDic { get; set; } = new Dictionary<string, WhiteItem>();

        public async Task ReLoadPledgeCloseWhiteItems()
        {
            var retValue = await CATSAwaitAdapter.QueryWhiteList(PledgeCloseListFor);
            // A nonzero return code leaves the previous entries in place.
            if (retValue.nRetCode != 0)
            {
                return;
            }
            lock (_SyncItems)
            {
                _PledgeCloseWhiteItemDic.Clear();
                // A successful reply with no list leaves the map empty.
                if (retValue.retVal != null)
                {
                    foreach (var item in retValue.retVal)
                    {
                        if (item == null) continue;
                        // A duplicate key overwrites the earlier entry, so the dictionary is always
                        // fully filled.
                        _PledgeCloseWhiteItemDic[item.SubAcctType + "_" + item.SubAcct + "_" + item.Symbol] = item;
                    }
                }
            }
        }
    }
}
