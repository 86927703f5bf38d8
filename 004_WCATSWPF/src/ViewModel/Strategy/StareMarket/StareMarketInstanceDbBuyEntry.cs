/*
 * Buy-side row of the Instance table that forms a tree through Children, where InstanceSubType
 * selects the level. Only Level0 rows carry a typed payload, a BuyDataEntry kept as JSON in Data.
 * UpdateObj reads that payload back after loading, and InitData creates an empty one for a new
 * row. GetMessage walks the tree, joining the messages of Level1 children and reporting Level2
 * rows once they reach a finished state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    [Helper.DbTable(Name = InstanceEntry.TabName)]
    public class StareMarketInstanceDbBuyEntry : InstanceEntry
    {
        /// <summary>
        /// Children has no DbColumn attribute, so the tree is not stored with the row itself.
        /// </summary>
        public List<StareMarketInstanceDbBuyEntry> Children { get; set; } = new List<StareMarketInstanceDbBuyEntry>();
        public StareMarketInstanceDbBuyEntry() : base()
        {

        }

        public override object UpdateObj()
        {
            if (!string.IsNullOrEmpty(Data))
            {
                // Level1, Level2 and unknown levels leave InstanceData untouched, and empty Data
                // returns whatever InstanceData already holds.
                InstanceLevel instanceLevel = (InstanceLevel)InstanceSubType;
                switch (instanceLevel)
                {
                    case InstanceLevel.Level0:
                        InstanceData = Helpers.JsonDeserializeObject<BuyDataEntry>(Data);
                        break;
                    case InstanceLevel.Level1:
                    case InstanceLevel.Level2:
                    default:
                        break;
                }
            }
            return InstanceData;
        }
        public void InitData()
        {
            // An existing payload is kept, so calling this after UpdateObj does not discard loaded
            // data.
            if (InstanceData == null)
            {
                InstanceLevel instanceLevel = (InstanceLevel)InstanceSubType;
                switch (instanceLevel)
                {
                    case InstanceLevel.Level0:
                        InstanceData = new BuyDataEntry();
                        break;
                    case InstanceLevel.Level1:
                    case InstanceLevel.Level2:
                    default:
                        break;
                }
            }

        }

        internal string GetMessage()
        {
            try
            {
                InstanceLevel instanceLevel = (InstanceLevel)InstanceSubType;
                switch (instanceLevel)
                {
                    case InstanceLevel.Level1:
                        // string.Join writes a null child message as an empty line.
                        return string.Join(Environment.NewLine, Children.Select(p => p.GetMessage()));
                    case InstanceLevel.Level2:
                        switch (StateProxy)
                        {
                            // A row that is still ready or executing yields null, as do Level0
                            // rows and any exception raised while building the text.
                            case StrategyDbStatus.Executing:
                            case StrategyDbStatus.Ready:
                                break;
                            case StrategyDbStatus.Stopped:
                            case StrategyDbStatus.Done:
                            case StrategyDbStatus.CancelSuccessed:
                            case StrategyDbStatus.CancelFailed:
                                return ToString();
                            default:
                                break;
                        }
                        break;
                    case InstanceLevel.Level0:
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public override void Init()
        {
            base.Init();
            // Set after base.Init, which fills CatsAccount and CreateTime; this string separates
            // buy rows from sell rows in the shared table.
            InstanceType = "StareMarketBuy";
        }

    }

    /// <summary>
    /// Payload serialized into Data for Level0 buy rows, holding V, an error message and a
    /// StareMarketBuyParam.ParamEntry.
    /// </summary>
    public class BuyDataEntry
    {
        public long V { get; set; }
        public string ErrorMsg { get; set; }
        public StareMarketBuyParam.ParamEntry Param { get; set; }
    }
}
