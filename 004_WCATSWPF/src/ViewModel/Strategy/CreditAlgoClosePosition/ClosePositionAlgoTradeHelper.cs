/*
 * Supplies the algorithm data for the credit close-position screen and passes it to the AlgoHelper
 * base. BuildAlgoInfos keeps only the algos whose owner text contains the literal in its filter.
 * BuildAlgoTypes takes the manager's algo type list as it stands. Both read through
 * CATSBizManager.GetInstance().
 */
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{

    public class ClosePositionAlgoTradeHelper : AlgoHelper
    {
        public ClosePositionAlgoTradeHelper(List<AlgoTypeInfo> algoTypes, IDictionary<string, AlgoInfo> algoInfoMap)
            : base(algoTypes, algoInfoMap)
        {
        }

        /// <summary>
        /// 创建此界面需要使用的算法
        /// 证券金融TWAP\0426\0427\0428
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, AlgoInfo> BuildAlgoInfos()
        {
            Dictionary<string, AlgoInfo> algoInfos = new Dictionary<string, AlgoInfo>();
            var rawAlgos = CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoInfoMap().Copy();
            foreach (var item in rawAlgos)
            {
                // Keys come from a dictionary, so each is written once; if no owner matches, an
                // empty dictionary is returned.
                if (item.Value.sOwner.Contains("证券金融"))
                {
                    algoInfos[item.Key] = item.Value;
                }
            }

            return algoInfos;
        }

        /// <summary>
        /// 创建此界面需要使用的算法类型
        /// 只取algoInfoMap中的算法类型
        /// </summary>
        /// <returns></returns>
        public static List<AlgoTypeInfo> BuildAlgoTypes()
        {
            return CATSBizManager.GetInstance().GetCatsAlgoManager().GetAlgoTypeList().Copy();
        }
    }
}
