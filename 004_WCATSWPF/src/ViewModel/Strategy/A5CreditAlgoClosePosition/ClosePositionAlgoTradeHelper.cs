/*
 * Builds the algorithm types and the algorithm map that AlgoHelper's constructor takes. The types
 * come from the algo manager unfiltered, while the map keeps only algorithms whose owner text
 * contains a fixed string.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    public class ClosePositionAlgoTradeHelper : AlgoHelper
    {
        public ClosePositionAlgoTradeHelper(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap) : base(algoTypes, algoInfoMap)
        {
        }

        public static Dictionary<string, AlgoInfo> BuildAlgoInfos()
        {
            Dictionary<string, AlgoInfo> algoInfos = new Dictionary<string, AlgoInfo>();
            Dictionary<string, AlgoInfo> allAlgoInfos = CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInfoMap().Copy();
            foreach (var kv in allAlgoInfos)
            {
                // string.Contains is ordinal and case-sensitive; matching entries keep their
                // original keys in a new dictionary.
                if (kv.Value.sOwner.Contains("证券金融"))
                {
                    algoInfos[kv.Key] = kv.Value;
                }
            }
            return algoInfos;
        }
        public static List<AlgoTypeInfo> BuildAlgoTypes()
        {
            // Unlike BuildAlgoInfos, no filter is applied to the types.
            List<AlgoTypeInfo> algoTypeInfos = CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoTypeList().Copy();
            return algoTypeInfos;
        }
    }
}
