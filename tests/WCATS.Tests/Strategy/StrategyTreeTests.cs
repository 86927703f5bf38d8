using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.StrategyOpenClose;

namespace WCATS.Tests.Strategy
{
    // The strategy tree: which nodes the privileges show; the close rules of strategy open/close.
    public class StrategyTreeTests
    {
        [Fact]
        public void TreeShowsANodeOnlyWhereItsFunctionIsVisible()
        {
            var privileges = GlobalHelper.GetInstance().GlobalFuncPrivilege;
            var ids = new[] { FuncPrivilegeConst.STRATEGY_ALGO_ORDER, FuncPrivilegeConst.STRATEGY_TOPRICE, FuncPrivilegeConst.STRATEGY_GRIDTRADE };
            privileges[ids[0]] = new CatsFunctionProp { m_sIsVisible = "1", m_sIsEnable = "0" };
            privileges[ids[1]] = new CatsFunctionProp { m_sIsVisible = "1", m_sIsEnable = "1" };
            privileges[ids[2]] = new CatsFunctionProp { m_sIsVisible = "0", m_sIsEnable = "1" };
            try
            {
                Assert.True(StrategyViewModel.IsFuncVisible("AlgoOrder"));
                Assert.False(new StrategyPrivileges(StrategyType.Alog).IsEnable); // shown, yet not to be opened
                Assert.False(StrategyViewModel.IsFuncVisible("GridTrade"));
                Assert.False(StrategyViewModel.IsFuncVisible("TrackLimit"));      // no entry: hidden
                // the four to-price leaves follow the one to-price privilege
                Assert.All(new[] { "ToPriceOrder", "ToVolumeOrder", "ToTargetProfit", "ToTargetLoss" },
                    k => Assert.True(StrategyViewModel.IsFuncVisible(k)));
                // every key the navigation list walks is a known node; an unknown one is refused
                foreach (var key in StrategyViewModel.StrategyKeyToTypeMap.Keys.Concat(StrategyViewModel.StrategyNoAlgoId))
                    StrategyViewModel.IsFuncVisible(key);
                Assert.Throws<ArgumentException>(() => StrategyViewModel.IsFuncVisible("NoSuchNode"));
            }
            finally
            {
                foreach (var id in ids) privileges.Remove(id);
            }
        }

        // Strategy close: a monitored position closes once a take-profit rule (rate at or above)
        // or a stop-loss rule (at or below) holds inside its time window.
        [Fact]
        public void PositionClosesOnProfitOrLossOnlyInsideTheWindow()
        {
            var now = DateTime.Now;
            var item = new PositionMonitorItem();
            item.ProfitConditions.Add(new PositionCloseCondition(now.AddHours(-1), now.AddHours(1), 0.05));
            item.LossConditions.Add(new PositionCloseCondition(now.AddHours(-1), now.AddHours(1), -0.03));
            Assert.True(item.CheckCondition(0.05));
            Assert.True(item.CheckCondition(-0.04));
            Assert.False(item.CheckCondition(0.01));
            Assert.False(item.CheckCondition(double.NaN));

            var later = new PositionMonitorItem();
            later.ProfitConditions.Add(new PositionCloseCondition(now.AddHours(1), now.AddHours(2), 0.05));
            Assert.False(later.CheckCondition(0.5));
        }

        // Only a stop-loss set: the two profit entries stay null, yet the stop-loss still fires.
        [Fact]
        public void PositionClosesOnStopLossWhenNoProfitRuleIsSet()
        {
            var now = DateTime.Now;
            var item = new PositionMonitorItem();
            item.ProfitConditions.Add(null);
            item.ProfitConditions.Add(null);
            item.LossConditions.Add(new PositionCloseCondition(now.AddHours(-1), now.AddHours(1), -0.03));
            Assert.True(item.CheckCondition(-0.04));
        }
    }
}
