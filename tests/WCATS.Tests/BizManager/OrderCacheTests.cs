/*
 * Drives UpdateOrderCache on the singleton account manager using a hand-made account whose
 * m_mOrderUpdates already holds the cached order. Each call passes the account, the cached update
 * and the incoming one. The test then checks which object ends up stored under the order number,
 * and whether it is also listed in m_mRejectOrderUpdates.
 */
using System.Text;
using CATSBizManager_CSharp;

namespace WCATS.Tests.BizManager
{
    // The order cache behind the order lists: a late or stale update must not roll an order back,
    // and exchange rejects are listed apart.
    public class OrderCacheTests
    {
        static OrderCacheTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        /// <summary>
        /// Every update carries order number N1, so each incoming update meets the cached entry
        /// under the same key.
        /// </summary>
        static CATSBizOrderUpdate Order(int status, int filled, string text = "") =>
            new CATSBizOrderUpdate { m_strOrderNo = "N1", m_nStatus = status, m_nFilledQty = filled, m_strText = text };

        [Fact]
        public void LateUpdatesKeepTheFinalStateAndRejectsAreListed()
        {
            var manager = CATSBizManager.GetInstance().GetCatsAcctManager();
            var acct = new CATSBizTradeAcctInfo();

            var filled = Order((int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_FILLED, 300);
            acct.m_mOrderUpdates["N1"] = filled;
            // A SEND arriving after FILLED leaves the filled object in place, but its text is
            // taken from the late update.
            manager.UpdateOrderCache(acct, filled, Order((int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_SEND, 0, "late"));
            Assert.Same(filled, acct.m_mOrderUpdates["N1"]);
            Assert.Equal("late", filled.m_strText);

            var part = Order((int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_PARTFILLED, 200);
            acct.m_mOrderUpdates["N1"] = part;
            // An incoming fill of 100 does not replace a cached partial fill of 200.
            manager.UpdateOrderCache(acct, part, Order((int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_PARTFILLED, 100));
            Assert.Same(part, acct.m_mOrderUpdates["N1"]);

            var reject = Order((int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_EXCHREJECT, 0, CATSBizBase.ExchangeRejectPrefix + " price out of range");
            var sent = Order((int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_SEND, 0);
            acct.m_mOrderUpdates["N1"] = sent;
            // A SEND is replaced by an exchange reject whose text starts with
            // ExchangeRejectPrefix. The reject object is then stored in both maps.
            manager.UpdateOrderCache(acct, sent, reject);
            Assert.Same(reject, acct.m_mOrderUpdates["N1"]);
            Assert.Same(reject, acct.m_mRejectOrderUpdates["N1"]);
        }
    }
}
