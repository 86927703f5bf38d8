/*
 * Sell-side row of the Instance table, with the same Children tree and level scheme as the buy
 * row. No branch of UpdateObj or InitData assigns anything, so UpdateObj returns InstanceData as
 * it stands and InitData never creates one. Init tags the row StareMarketSell and starts it in the
 * Ready state.
 */
using System.Collections.Generic;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    [Helper.DbTable(Name = InstanceEntry.TabName)]
    public class StareMarketInstanceDbSellEntry : InstanceEntry
    {
        public List<StareMarketInstanceDbSellEntry> Children { get; set; } = new List<StareMarketInstanceDbSellEntry>();
        public StareMarketInstanceDbSellEntry() : base()
        {

        }
        public override object UpdateObj()
        {
            if (!string.IsNullOrEmpty(Data))
            {
                switch ((InstanceLevel)InstanceSubType)
                {
                    case InstanceLevel.Level0:
                        break;
                    case InstanceLevel.Level1:
                        break;
                    case InstanceLevel.Level2:
                        break;
                    default:
                        break;
                }
            }
            return InstanceData;
        }
        public void InitData()
        {
            if (InstanceData == null)
            {
                switch ((InstanceLevel)InstanceSubType)
                {
                    case InstanceLevel.Level0:
                        break;
                    case InstanceLevel.Level1:
                        break;
                    case InstanceLevel.Level2:
                        break;
                    default:
                        break;
                }
            }

        }
        public override void Init()
        {
            base.Init();
            InstanceType = "StareMarketSell";
            // Only sell rows start as Ready here; the buy row's Init leaves State at its default.
            StateProxy = StrategyDbStatus.Ready;
        }

    }
}
