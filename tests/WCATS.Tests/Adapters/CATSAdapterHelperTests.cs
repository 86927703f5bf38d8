using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Adapters
{
    /// <summary>
    /// The strategy type an instance's algo id stands for, as the instance lists read it.
    /// </summary>
    public class CATSAdapterHelperTests
    {
        [Fact]
        public void AlgoIdsMapToTheirStrategyTypesAndAnUnknownIdThrows()
        {
            // the whole table is built on each call: a key listed twice would throw here
            Assert.Equal(StrategyType.FutureStockArbitrage, CATSAdapterHelper.GetStrategyTypeByAlgoID("FutureRollForwardStrategy"));
            Assert.Equal(StrategyType.GaltalioArbitrage, CATSAdapterHelper.GetStrategyTypeByAlgoID("FutureRollingForwardStrategy"));
            Assert.Equal(StrategyType.GXPair3, CATSAdapterHelper.GetStrategyTypeByAlgoID("Pair3"));
            // gold ETF instances (the HA import subscribes their type by it)
            Assert.Equal(StrategyType.GoldETF, CATSAdapterHelper.GetStrategyTypeByAlgoID("GoldArbitrageStrategy"));
            Assert.Throws<Exception>(() => CATSAdapterHelper.GetStrategyTypeByAlgoID("NoSuchAlgo"));
        }

        [Fact]
        public void TheTrackingLimitAlgoIdMapsBackToTrackLimit()
        {
            // GetAlgoID gives this id for a tracking-limit instance
            Assert.Equal(StrategyType.Track_Limit, CATSAdapterHelper.GetStrategyTypeByAlgoID(CATSTrackingLimitAdapter.AlgoIDZTBYJ));
        }
    }
}
