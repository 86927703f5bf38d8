/*
 * Builds FlatBuffers messages in memory with FlatBufferBuilder and the generated protocol tables,
 * then reads them back. It covers a published envelope whose data vector holds a nested DIOPV
 * result, a fetched-order response converted into CATSBizOrderUpdate objects, and a
 * request-statistics summary carrying two nested metric tables. Each test relies on every field
 * value surviving the round trip unchanged.
 */
using System;
using System.Linq;
using System.Text;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using protocol;

namespace WCATS.Tests.BizManager
{
    // Buffers built with the builder and read back the way the subscription and fetch paths of
    // 005 read what the server pushes.
    public class FlatBuffersTablesTests
    {
        /// <summary>
        /// Makes the code-page encodings available through Encoding.GetEncoding, which .NET Core
        /// lacks by default.
        /// </summary>
        static FlatBuffersTablesTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [Fact]
        public void PushedEnvelopeCarriesCatalogKeyAndAnInnerTable()
        {
            // The inner table is finished in its own builder, so its bytes form a standalone
            // buffer that can be embedded whole as a byte vector.
            var inner = new FlatBufferBuilder(256);
            inner.Finish(FB_DIOPVResult.CreateFB_DIOPVResult(inner, inner.CreateString("518880.SH"),
                iOPV: 4.5, dIOPV: 4.51, bid1DIOPV: 4.49, ask1DIOPV: 4.52, discountEE: -0.1, premiumEE: 0.2).Value);
            byte[] innerBytes = inner.SizedByteArray();

            var outer = new FlatBufferBuilder(512);
            // The catalog string comes from _SubDIOPVCatalog and is asserted below to read
            // "CALC.DIOPV".
            var catalog = outer.CreateString(CatsFlatBuffersManager._SubDIOPVCatalog);
            var key = outer.CreateString("518880.SH");
            // The inner bytes are written into the outer buffer as a plain byte vector; the outer
            // schema does not know the DIOPV type.
            var data = FB_CommonPubData.CreateDataVector(outer, innerBytes);
            outer.Finish(FB_CommonPubData.CreateFB_CommonPubData(outer, catalog, key, data).Value);

            // As CCATSFlatBuffersHolder does: the envelope, then the inner bytes in their own buffer.
            var pub = FB_CommonPubData.GetRootAsFB_CommonPubData(new ByteBuffer(outer.SizedByteArray()));
            Assert.Equal("CALC.DIOPV", pub.Catalog);
            Assert.Equal("518880.SH", pub.PrimaryKey);
            // GetDataBytes gives a segment over the outer buffer, and ToArray copies it so that
            // the inner root offset is read from position zero.
            var seg = pub.GetDataBytes().Value;
            var diopv = FB_DIOPVResult.GetRootAsFB_DIOPVResult(new ByteBuffer(seg.ToArray()));
            Assert.Equal(("518880.SH", 4.5, 4.51, 4.49, 4.52, -0.1, 0.2),
                (diopv.EtfSymbol, diopv.IOPV, diopv.DIOPV, diopv.Bid1DIOPV, diopv.Ask1DIOPV, diopv.DiscountEE, diopv.PremiumEE));
        }

        [Fact]
        public void FetchedOrdersBecomeOrderUpdates()
        {
            var b = new FlatBufferBuilder(1024);
            // Every string offset is created as an argument before CreateFB_Order begins the
            // table. FlatBuffers rejects creating strings while a table is being built.
            Offset<FB_Order> Order(string acctType, string orderNo, string side, int status) =>
                FB_Order.CreateFB_Order(b, b.CreateString(acctType), b.CreateString("1001"), b.CreateString("600000.SH"),
                    orderQty: 300, orderPrice: 10.5, tradeSideOffset: b.CreateString(side), orderNoOffset: b.CreateString(orderNo),
                    filledQty: 100, avgPrice: 10.4, cancelQty: 200, orderTime: 93000123, status: status,
                    orderDateOffset: b.CreateString("20260105"), textOffset: b.CreateString("ok"));
            // The first order uses account type "0", side "1" and status 3. The second uses a SWAP
            // account, side "FC" and status 4.
            var orders = new[] { Order("0", "N1", "1", 3), Order("SWAP", "N2", "FC", 4) };
            var vec = TdsFetchOrderResponse.CreateOrderVector(b, orders);
            // The 5 here is read back as NextPositionId.
            b.Finish(TdsFetchOrderResponse.CreateTdsFetchOrderResponse(b, 5, vec).Value);

            var rsp = TdsFetchOrderResponse.GetRootAsTdsFetchOrderResponse(new ByteBuffer(b.SizedByteArray()));
            Assert.Equal(5, rsp.NextPositionId);
            // The updates come out in vector order, N1 then N2.
            var updates = CCATSBizCEPOrderUpdateHolder.ConvertOrderUpdate(rsp);

            Assert.Equal(new[] { "N1", "N2" }, updates.Select(x => x.m_strOrderNo));
            var first = updates[0];
            // The integer order time 93000123 comes back as the string "93000123".
            Assert.Equal(("0", "1001", "600000.SH", 300, 10.5, 100, 10.4, 200, "93000123", 3, "20260105", "ok"),
                (first.strAcctType, first.strAcct, first.m_strSymbol, first.m_nOrderQty, first.m_dblOrderPrice, first.m_nFilledQty,
                 first.m_dblAvgPrice, first.m_nCancelQty, first.m_strOrderTime, first.m_nStatus, first.m_strOrderDate, first.m_strText));
            // A swap account's side comes back in the terminal's own form.
            Assert.Equal("E40", updates[1].m_strTradeSide);
        }

        [Fact]
        public void RequestSummaryCarriesItsTopTables()
        {
            var b = new FlatBufferBuilder(1024);
            // Every item gets the same fixed first two strings and the extra values 1 and 2; only
            // the account and the value differ.
            Offset<FB_AccountMetricItem> Item(string acct, double v) =>
                FB_AccountMetricItem.CreateFB_AccountMetricItem(b, b.CreateString("C1"), b.CreateString("0"), b.CreateString(acct), v, 1, 2);
            // Two separate tables are built: a two-item one that becomes PeriodTopOrderCount and a
            // one-item one that becomes PeriodTopOrderRps.
            var count = FB_AccountMetricTable.CreateFB_AccountMetricTable(b, FB_AccountMetricTable.CreateItemsVector(b, new[] { Item("a", 9), Item("b", 7) }));
            var rps = FB_AccountMetricTable.CreateFB_AccountMetricTable(b, FB_AccountMetricTable.CreateItemsVector(b, new[] { Item("c", 3) }));
            var id = b.CreateString("order");
            // The arguments after the id are, in order, the timestamp, the time window 60, the
            // total of 1000, the period count of 25, and the two tables.
            b.Finish(FB_SidewayRequestStatSummary.CreateFB_SidewayRequestStatSummary(b, id, 638000000000000000, 60, 1000, 25, count, rps).Value);

            var s = FB_SidewayRequestStatSummary.GetRootAsFB_SidewayRequestStatSummary(new ByteBuffer(b.SizedByteArray()));
            Assert.Equal(("order", 638000000000000000L, 60, 1000.0, 25.0), (s.StatTypeId, s.Timestamp, s.TimeWindow, s.TotalGlobalRequest, s.PeriodGlobalRequest));
            var top = s.PeriodTopOrderCount.Value;
            Assert.Equal(2, top.ItemsLength);
            // Items(1) is the second item added, "b", with value 7 and ExtValue2 2.
            Assert.Equal(("b", 7.0, 2.0), (top.Items(1).Value.Acct, top.Items(1).Value.Value, top.Items(1).Value.ExtValue2));
            Assert.Equal("c", s.PeriodTopOrderRps.Value.Items(0).Value.Acct);
        }
    }
}
