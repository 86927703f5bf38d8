/*
 * Extension methods over lists of SellInstance. CheckPosition throws at the first instance whose
 * Position is null, with a message that ends in the account-symbol string of that instance's first
 * DbEntry. SetDbEntry calls InitDbEntry on each instance while holding the adapter's
 * asset-collection lock, so the whole batch runs under that lock with no other holder
 * interleaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    public static class StareMarketHelper
    {
        public static void CheckPosition(this IList<SellInstance> buf)
        {
            foreach (var item in buf)
            {
                if (item.Position == null)
                {
                    // First throws if that instance's DbEntries is empty.
                    throw new Exception("Cats" + System.ResourcesHelper.GetResource("Res_TheServerDoesNotHoldAPositionAtPresentThisStrategyHasBeen", System.WordsType.Sentence) + "\n" + item.DbEntries.First().GetAccountSymbolString());
                }
            }
        }
        public static void SetDbEntry(this IList<SellInstance> buf)
        {
            lock (CATSAssetAdapter.Singleton._AssetCollectionSynchronizationLock)
            {
                foreach (var item in buf)
                {
                    item.InitDbEntry();
                }
            }
        }
    }

}
