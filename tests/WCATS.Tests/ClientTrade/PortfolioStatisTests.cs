using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.Trade.ClientTrade;
using WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade;

namespace WCATS.Tests.ClientTrade
{
    /// <summary>The execution statistics the portfolio CSV scan writes per portfolio file.</summary>
    public class PortfolioStatisTests
    {
        // (setting a symbol or account type asks the market data and account adapters: rows differ by side here)
        private static ClientOrder Order(string side, double qty) =>
            new ClientOrder("PF1") { Account = "A1", TradeSide = side, AmountValue = qty };

        private static CATSBizOrderUpdate Fill(string orderNo, string side, int qty, int filled, OrderStatus status) =>
            new CATSBizOrderUpdate { m_strOrderNo = orderNo, strAcct = "A1", m_strTradeSide = side, m_nOrderQty = qty, m_nFilledQty = filled, m_nStatus = (int)status };

        [Fact]
        public void FillsUpdateEachOrdersRowOnlyForwardAndThePortfolioTurnsDoneWhenAllAre()
        {
            var mng = new PortfolioExecStatisDataManager();
            var seen = new List<(string side, int filled, int status)>();
            mng.ExecStatisDataUpdateEvent += r => seen.Add((r.Stat.m_strTradeSide, r.Stat.m_nFilledQty, r.Status));
            var a = Order("1", 100);
            var b = Order("2", 200);

            // orders not yet sent: one row each, sent again unchanged: nothing new
            mng.OnClientOrderUpdate("G1", new[] { a, b });
            mng.OnClientOrderUpdate("G1", new[] { a, b });
            Assert.Equal(new[] { ("1", 0, 0), ("2", 0, 0) }, seen);
            Assert.Same(a, mng.FindPortfolioOrders("PF1").First());

            a.OrderNo = "N1";
            b.OrderNo = "N2";
            seen.Clear();
            mng.OnOrderUpdate(new[] { Fill("N1", "1", 100, 100, OrderStatus.Filled) });
            // a late report with less filled does not take the row back; an unknown order is dropped
            mng.OnOrderUpdate(new[] { Fill("N1", "1", 100, 50, OrderStatus.PartialFilled), Fill("N9", "1", 100, 100, OrderStatus.Filled) });
            Assert.Equal(new[] { ("1", 100, 0) }, seen);

            seen.Clear();
            mng.OnOrderUpdate(new[] { Fill("N2", "2", 200, 200, OrderStatus.Filled) });
            Assert.Equal(new[] { ("2", 200, 0), ("1", 100, 2), ("2", 200, 2) }, seen);
        }
    }
}
