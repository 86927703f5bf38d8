/*
 * Loads the graded fund list through the trading manager's QueryGradeFund callback into a static
 * property that other view models read. A failed query is logged and leaves the list null.
 */
using System.Collections.Generic;

using CATSBizManager_CSharp;


using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class FJJJArbCommon
    {
        public const string ALGOID = "FJJJArbitrage";

        public static List<GradeFundInfo> GradeFundInfos { get; set; }

        public static void Init()
        {
            // Init returns early once the list is set; while it is still null, each call issues a
            // new query.
            if (GradeFundInfos != null)
            {
                return;
            }

            CATSBizManager.GetInstance().GetCatsTrdManager().QueryGradeFund("", (CRetVal <List<GradeFundInfo>> cb) => {
                if (cb.nRetCode == 0)
                {
                    GradeFundInfos = cb.retVal;
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventAlert, nameof(FJJJArbCommon),
                        "Failed to load classified fund information",
                        "Error message:{0}", cb.sErrorMsg);
                }
            }, 0);
        }
    }
}
