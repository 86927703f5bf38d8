/*
 * Narrows the algorithm catalog from CATSBizManager to three algorithm ids for this strategy;
 * algorithm types are passed through as an unfiltered copy.
 */
using System;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using System.Linq;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.VolT02;

public class VolT02AlgoHelper : AlgoHelper
{
    private static List<string> _AlgoIds = new List<string> { "ZJTWAP6", "ZJVWAP6", "ZJPOV6" };

    public VolT02AlgoHelper(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap) :
        base(algoTypes, algoInfoMap)
    {
    }

    /// <summary>
    /// Walks a copy of the catalog map and keeps each entry whose sAlgoId matches a listed id,
    /// ignoring case, under its original key; returns an empty dictionary when nothing matches.
    /// </summary>
    public static Dictionary<string, AlgoInfo> BuildAlgoInfos()
    {
        Dictionary<string, AlgoInfo> algoInfos = new Dictionary<string, AlgoInfo>();
        foreach (var kv in CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInfoMap().Copy())
        {
            if (_AlgoIds.Any(x => x.Equals(kv.Value.sAlgoId, StringComparison.OrdinalIgnoreCase)))
            {
                algoInfos[kv.Key] = kv.Value;
            }
        }

        return algoInfos;
    }

    public static List<AlgoTypeInfo> BuildAlgoTypes()
    {
        return CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoTypeList().Copy();
    }
}
