/*
 * Feeds four order updates to HAUtils.CalcExecStatisUpdate and checks the single statistics update
 * it returns. The algo id is the text before '@' in the instance id. Totals are kept per key of
 * the form "acct~acctType~symbol~side". The order with an empty correlation id is left out, and a
 * null list gives an empty result.
 */
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.HA;

namespace WCATS.Tests.Start
{
    // HA fail-over: the backup service's orders are summed per algo instance and per
    // account/symbol/side into the execution statistics the strategy screens show.
    public class HAUtilsTests
    {
        /// <summary>
        /// Every order shares the account, the account type and side "1", and reports its order
        /// price as its average price. Only the symbol and the correlation id vary the grouping.
        /// </summary>
        private static CATSBizOrderUpdate Order(string corrId, string symbol, int qty, double price, int filled, int cancel, int status, string no) => new CATSBizOrderUpdate
        {
            strAcct = "A1", strAcctType = "S0", m_strSymbol = symbol, m_strTradeSide = "1", m_strCorrId = corrId,
            m_nOrderQty = qty, m_dblOrderPrice = price, m_nFilledQty = filled, m_dblAvgPrice = price, m_nCancelQty = cancel,
            m_nStatus = status, m_strOrderNo = no,
        };

        [Fact]
        public void OrdersAreGroupedByInstanceThenByAccountSymbolAndSide()
        {
            var ous = new List<CATSBizOrderUpdate>
            {
                Order("TWAP@7_HA", "600000.SH", 100, 10, 30, 20, 1, "n1"),
                Order("TWAP@7_HA", "600000.SH", 300, 12, 300, 0, 2, "n2"),
                Order("TWAP@7_HA", "000001.SZ", 50, 9, 0, 0, 5, "n3"),
                Order("", "600000.SH", 100, 10, 0, 0, 0, "n4"),
            };

            var update = Assert.Single(HAUtils.CalcExecStatisUpdate(ous));
            Assert.Equal("TWAP", update.m_strAlgoId);
            Assert.Equal("TWAP@7_HA", update.m_strAlgoInstanceId);
            Assert.Equal(2, update.m_ExecStaticDatas.Count);

            var s = update.m_ExecStaticDatas["A1~S0~600000.SH~1"];
            Assert.Equal(("A1", "S0", "600000.SH", "1"), (s.m_strAcct, s.m_strAcctType, s.m_strSymbol, s.m_strTradeSide));
            // n1 plus n2: ordered 100+300=400, filled 30+300=330, cancelled 20. Pending is
            // 400-330-20=50, all of it from n1 in status 1.
            Assert.Equal((400, 330, 20, 50), (s.m_nOrderQty, s.m_nFilledQty, s.m_nCancelQty, s.m_nPendingQty));
            Assert.Equal((2, 1, 1, 0), (s.m_nOrderCnt, s.m_nFilledCnt, s.m_nPendingCnt, s.m_nRejectCnt));
            // 11.5 equals both the plain mean of 10 and 12 and the quantity-weighted
            // (100×10+300×12)/400.
            Assert.Equal(11.5, s.m_dblOrderPrice, 10);
            // n2 is the last order, taken in list order.
            Assert.Equal(("n2", 2), (s.m_strLastOrderNo, s.m_nLastOrderStatus));

            var rejected = update.m_ExecStaticDatas["A1~S0~000001.SZ~1"];
            // n3, in status 5 with nothing filled, counts as one reject with no pending quantity.
            Assert.Equal((0, 1, 0), (rejected.m_nPendingQty, rejected.m_nRejectCnt, rejected.m_nPendingCnt));
            // The average price stays 0 even though n3 reported 9.
            Assert.Equal(0, rejected.m_dblAvgPrice);

            // A null list gives an empty result rather than an exception.
            Assert.Empty(HAUtils.CalcExecStatisUpdate(null));
        }
    }
}
