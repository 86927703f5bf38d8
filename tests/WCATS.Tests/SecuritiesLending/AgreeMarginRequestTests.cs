using System;
using System.Linq;
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.SecuritiesLending;
using zentevia;

namespace WCATS.Tests.SecuritiesLending
{
    /// <summary>
    /// The agreed-margin requests the lending tab sends (CATSAwaitAdapter: the qualification query
    /// the tab opens with, the securities return of a contract, the pricing query that gives the
    /// lending fee rate) as the service reads them, and
    /// the service's replies read as the adapter reads what catsapi.dll hands back.
    /// </summary>
    public class AgreeMarginRequestTests
    {
        private const string AcctType = "0", Acct = "880026";

        static AgreeMarginRequestTests()
        {
            // What the fund-account login caches for the account: the header carries it.
            SecuritiesLendingHelper.AddFundAcctInfo(new ClientIdLogin { AcctType = AcctType, FundAccount = Acct, ClientId = "c26", Token = "tk26" });
        }

        private static string[] Columns(Row row) =>
            Enumerable.Range(0, row.AstColValLength).Select(i => row.AstColVal(i).Value.SzColName + "=" + row.AstColVal(i).Value.SzColValue).ToArray();

        private static Request Sent(string base64)
        {
            var root = RootData.GetRootAsRootData(new ByteBuffer(Convert.FromBase64String(base64)));
            Assert.Equal(TransData.Request, root.StDataType);
            var request = root.StData<Request>().Value;
            Assert.Equal(new[] { "OP_CODE=" + Acct, "ROUTE_ID=W", "OP_TOKEN=tk26" }, Columns(request.StHeader.Value).Where(c => !c.StartsWith("OP_SITE=")));
            return request;
        }

        private static CRetVal<ByteBuffer> Reply(int code, string error, params (string name, string value)[] cols)
        {
            var b = new FlatBufferBuilder(256);
            var offs = cols.Select(c => ColVal.CreateColVal(b, b.CreateString(c.name), b.CreateString(c.value))).ToArray();
            var row = Row.CreateRow(b, 0, Row.CreateAstColValVector(b, offs));
            var resp = Response.CreateResponse(b, b.CreateString("svc"), code, b.CreateString(error), Response.CreateAstOutputVector(b, new[] { row }));
            b.Finish(RootData.CreateRootData(b, TransData.Response, resp.Value).Value);
            return new CRetVal<ByteBuffer> { retVal = b.DataBuffer };
        }

        [Fact]
        public void QualificationQueryAsksForTheFundAccountAndReadsItsFlags()
        {
            var request = Sent(CATSAwaitAdapter.AgreeMarginQualificationRequest(AcctType, Acct));
            Assert.Equal("QualificationQuery", request.SzSvcName);
            Assert.Equal(new[] { "FundAccount=" + Acct }, Columns(request.StInput.Value));

            var read = CATSAwaitAdapter.ReadAgreeMarginQualification(Reply(0, "", ("Qualification", "1"), ("LendQualification", "0"), ("Unknown", "x")), AcctType, Acct);

            Assert.Equal(0, read.nRetCode);
            Assert.Equal(("1", "0", Acct, AcctType), (read.retVal.Qualification, read.retVal.LendQualification, read.retVal.Acct, read.retVal.AcctType));
        }

        // A refusal of the service comes back as its code and text, with an empty contract.
        [Fact]
        public void SecuritiesReturnSendsContractAndQuantityAndPassesOnARefusal()
        {
            var request = Sent(CATSAwaitAdapter.AppBOrderReturnRequest(AcctType, Acct, "HT001", 300));
            Assert.Equal("AppBOrderReturn", request.SzSvcName);
            Assert.Equal(new[] { "FundAccount=" + Acct, "CompactNo=HT001", "Qty=300" }, Columns(request.StInput.Value));

            var done = CATSAwaitAdapter.ReadAppBOrderReturn(Reply(0, "", ("ORDER_ID", "A77")), AcctType, Acct);
            Assert.Equal((0, "A77", Acct), (done.nRetCode, done.retVal.ORDER_ID, done.retVal.ACCOUNT));

            var refused = CATSAwaitAdapter.ReadAppBOrderReturn(Reply(-12, "contract closed"), AcctType, Acct);
            Assert.Equal((-12, "contract closed", null), (refused.nRetCode, refused.sErrorMsg, refused.retVal.ORDER_ID));
        }

        // The fee rate of a contract's extension (QueryCreditAgreeMarginFeeRate): the code without its
        // exchange, market "0" as "2", the business code as given; the rates land, kept to two
        // decimals, where the extension list and the apply page read them.
        [Fact]
        public void FeeRatePricingQuerySendsStockTermAndContractAndReadsTheRates()
        {
            var request = Sent(CATSAwaitAdapter.ComboQuoteRequest(AcctType, Acct, "600000.SH", "0", 30, "11ZB", "HT001"));
            Assert.Equal("TPricingStrategyPricingQueryCats", request.SzSvcName);
            Assert.Equal(new[] { "PricingType=Stock", "FundAccount=" + Acct, "ExchangeType=2", "StockCode=600000", "TermInDays=30", "BusiCode=11ZB", "CompactNo=HT001" },
                Columns(request.StInput.Value));

            var read = CATSAwaitAdapter.ReadComboQuote(Reply(0, "", ("FeeRate", "8.5"), ("PreRate", "8"), ("PostRate", "12"),
                ("ZqRate", "9"), ("ZqPreRate", "8.8"), ("ZqPostRate", "13"), ("BidFlag", "3")), AcctType, Acct);
            Assert.Equal(0, read.nRetCode);
            Assert.Equal(("8.50", "8.00", "12.00", "3", Acct), (read.retVal.SL_RATE, read.retVal.SUB_FEE_RATE, read.retVal.PENALTY_RATE, read.retVal.BID_FLAG, read.retVal.ACCOUNT));
            Assert.Equal(("9.00", "8.80", "13.00"), (read.retVal.ZqRate, read.retVal.ZqPreRate, read.retVal.ZqPostRate));
        }

        // The auction rounds (QueryAgreeMarginBidRound): the service names its columns as
        // PriceBidBidMatchItem has them; a round lands under the names the auction screen reads, an
        // SZ market ("2") as "0", on the account it was asked for.
        [Fact]
        public void BidRoundsAreReadUnderTheNamesTheAuctionScreenReads()
        {
            var result = new CRetVal<System.Collections.Generic.List<AuctionPrameViewModel>> { retVal = new() };
            var rounds = CATSAwaitAdapter.ReadPriceBidBidMatch(Reply(0, "", ("BidCode", "B01"), ("ExchangeType", "2"), ("StockCode", "000001"),
                ("MinTerm", "7"), ("MaxTerm", "28"), ("BidStartTime", "09:30:00"), ("MinBidQty", "1000")), result, AcctType, Acct);

            var round = Assert.Single(rounds);
            Assert.Equal(("B01", "0", "000001", "7", "28", "09:30:00", "1000"),
                (round.BID_CODE, round.MARKET, round.SECU_CODE, round.MIN_SL_DAYS, round.MAX_SL_DAYS, round.BID_START_TIME, round.MIN_AMOUNT));
            Assert.Equal((AcctType, Acct, 0), (round.Acc_Type, round.ACCOUNT, result.nRetCode));
        }
    }
}
