/*
 * Checks the static classification and conversion helpers of CATSBizBase against fixed inputs. It
 * covers account types read from their type strings, exchange codes taken from symbol suffixes,
 * commodity lot sizes and multipliers, power-of-ten price scales, trade-side codes in both
 * directions, order-status mapping and CRetVal translation. Every call takes plain strings,
 * numbers or Commodity objects.
 */
using System.Text;
using CATSBizManager_CSharp;

namespace WCATS.Tests.BizManager
{
    // The account, exchange and commodity rules of CATSBizBase that decide which tabs, order
    // types and quantities the terminal offers. None of them reaches catsapi.dll.
    public class BizRulesTests
    {
        /// <summary>
        /// Makes the code-page encodings available through Encoding.GetEncoding, which .NET Core
        /// lacks by default.
        /// </summary>
        static BizRulesTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        [Fact]
        public void AccountTypesAreToldApartByTheirSuffix()
        {
            // A type ending in "C" is a credit account and is not also a stock account.
            Assert.True(CATSBizBase.IsStockAcct("A50"));
            Assert.True(CATSBizBase.IsCreditAcct("A5C"));
            Assert.False(CATSBizBase.IsStockAcct("A5C"));
            Assert.True(CATSBizBase.IsFutureAcct("GA") && CATSBizBase.IsGWFutureAcct("GA"));
            Assert.True(CATSBizBase.IsOptionAcct("A50B"));
            // An empty type string is not an option account.
            Assert.False(CATSBizBase.IsOptionAcct(""));

            // Among the SELREVEX types, a trailing "C" marks credit and a trailing "0" marks
            // stock.
            Assert.True(CATSBizBase.IsSELREVEXCreditAcct("SELREVEXC"));
            Assert.True(CATSBizBase.IsSELREVEXStockAcct("SELREVEX0"));
            Assert.False(CATSBizBase.IsSELREVEXStockAcct("SELREVEXC"));
            Assert.True(CATSBizBase.IsZYA8FutureAcct("ZYA8A"));
            Assert.True(CATSBizBase.IsCSICRAcct("CSICR"));
            // A null type string gives false instead of throwing.
            Assert.False(CATSBizBase.IsCSICRAcct(null));
            // CATSBizManager gives the same answer as CATSBizBase for the A5OPR credit type.
            Assert.True(CATSBizBase.IsA5CreditCloseAcct("A5OPRC") && CATSBizManager.IsA5CreditCloseAcct("A5OPRC"));

            // GW stock accounts are a fixed list of stock types, not a suffix.
            Assert.True(CATSBizBase.IsGWStockAcct("G20"));
            // "G2A" is not one of the listed GW stock types.
            Assert.False(CATSBizBase.IsGWStockAcct("G2A"));
        }

        [Fact]
        public void EqdAccountsSplitIntoFixGlobalAndQuick()
        {
            // Plain FEQD is both fix and normal, the G prefix makes it global rather than fix, and
            // the Q prefix makes it quick, which is not normal.
            Assert.True(CATSBizBase.IsFixEQDAcct("FEQD"));
            Assert.False(CATSBizBase.IsFixEQDAcct("GFEQD"));
            Assert.True(CATSBizBase.IsGFixEQDAcct("GFEQD"));
            Assert.True(CATSBizBase.IsQuickFEQDAcct("QGFEQD"));
            Assert.False(CATSBizBase.IsNormalFEQDAcct("QFEQD"));
            Assert.True(CATSBizBase.IsNormalFEQDAcct("FEQD"));
        }

        [Fact]
        public void SymbolMarketIsTheSuffixShareholderAccountsAreMatchedOn()
        {
            // The market is the text after the dot. A symbol with no suffix gives an empty string,
            // and 010107.SH maps to the Shanghai stock exchange constant.
            Assert.Equal("SH", CATSBizBase.ExtractExchange("600000.SH"));
            Assert.Equal("SZ", CATSBizBase.GetMarketNo("000001.SZ"));
            Assert.Equal(string.Empty, CATSBizBase.GetMarketNo("600000"));
            Assert.Equal(CATSBizBase.EXCHANGE_CODE_STOCK_SHANGHAI, CATSBizBase.GetMarketNo("010107.SH"));
        }

        [Fact]
        public void LotSizeAndMultiplierFallBackAndScaleShanghaiBondsForGwAccounts()
        {
            var index = new Commodity { m_strCommodityType = CATSBizBase.COM_TYPE_IF, m_strCommoditySubType = CATSBizBase.COM_SUBTYPE_IF };
            var ic = new Commodity { m_strCommodityType = CATSBizBase.COM_TYPE_IF, m_strCommoditySubType = CATSBizBase.COM_SUBTYPE_IC };
            // An IF subtype gives 300 and an IC subtype gives 200. A null commodity gives 1, so
            // multiplying by the result leaves a value unchanged.
            Assert.Equal(300, CATSBizBase.GetCommodityMultiplier(index));
            Assert.Equal(200, ic.GetCommodityMultiplier());
            Assert.Equal(1, CATSBizBase.GetCommodityMultiplier((Commodity)null));

            // A Shanghai bond with lot size 100 and multiplier 1 gives 10 and 10 for the GW stock
            // type "G20", but keeps 100 for "A50". A blank commodity falls back to a lot size of
            // 100.
            var bond = new Commodity { m_strCommodityType = CATSBizBase.COM_TYPE_BONDS, m_strExchange = "SH", m_dblLotSize = 100, m_dblMultiplier = 1 };
            Assert.Equal(10, bond.GetCommodityLotSize("G20"));
            Assert.Equal(10, bond.GetCommodityMultiplier("G20"));
            Assert.Equal(100, bond.GetCommodityLotSize("A50"));
            Assert.Equal(100, CATSBizBase.GetCommodityLotSize(new Commodity()));
        }

        [Fact]
        public void QuotePricesScaleByPowersOfTen()
        {
            // The result is ten to the given power, so 0 gives 1 and 4 gives 10000, while 12 gives
            // 0 instead of 10^12.
            Assert.Equal(1, CATSBizBase.GetRelativeMulti(0));
            Assert.Equal(10000, CATSBizBase.GetRelativeMulti(4));
            Assert.Equal(0, CATSBizBase.GetRelativeMulti(12));
        }

        [Fact]
        public void TradeSidesConvertBothWaysByAccountAndCommodity()
        {
            // A short open on an index future goes out as FB, on a stock as B, and comes back.
            Assert.Equal("FB", CATSBizBase.EQDTradeSideConvert("E30", CATSBizBase.COM_TYPE_IF));
            // "E30" on a stock goes out as "B". Coming back, "C" on a stock and the swap side "FC"
            // both become "E40".
            Assert.Equal("B", CATSBizBase.EQDTradeSideConvert("E30", CATSBizBase.COM_TYPE_STOCK));
            Assert.Equal("E40", CATSBizBase.EQDTradeSideConvertBack("C", CATSBizBase.COM_TYPE_STOCK));
            Assert.Equal("E40", CATSBizBase.SWAPTradeSideConvertBack("FC"));

            // For an A5OPRC account, "2" becomes CREDIT_SELL and converts back to "2". On an A5C
            // account the same "2" passes through unchanged.
            Assert.Equal(CATSBizBase.CREDIT_SELL, CATSBizBase.A5OPRAccTradeSideConvert("A5OPRC", "2"));
            Assert.Equal("2", CATSBizBase.A5OPRAccTradeSideConvertBack("A5OPRC", CATSBizBase.CREDIT_SELL));
            Assert.Equal("2", CATSBizBase.A5OPRAccTradeSideConvert("A5C", "2"));
        }

        [Fact]
        public void OrderStatusesMapToTheStandardSetTheCacheFilters()
        {
            // NOTACCEPT becomes REJECT, PENDING_NEW becomes NEW, and CANCEL_REJECT stays as it is.
            Assert.Equal(CATSBizBase.ORDER_STATUS_REJECT, CATSBizBase.ConvertNewOMSOrderStatusToStandard(CATSBizBase.ORDER_STATUS_NOTACCEPT));
            Assert.Equal(CATSBizBase.ORDER_STATUS_NEW, CATSBizBase.ConvertNewOMSOrderStatusToStandard(CATSBizBase.ORDER_STATUS_PENDING_NEW));
            Assert.Equal(CATSBizBase.ORDER_STATUS_CANCEL_REJECT, CATSBizBase.ConvertNewOMSOrderStatusToStandard(CATSBizBase.ORDER_STATUS_CANCEL_REJECT));
            // The position cache releases a reserved close on CANCEL or REJECT: a reject must be
            // the status the server sends for it.
            Assert.Equal(CATSBizBase.ORDER_STATUS_REJECT, (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_REJECT);
            // The cancel constant must equal the server enum value for the same reason the reject
            // one must.
            Assert.Equal(CATSBizBase.ORDER_STATUS_CANCELED, (int)CATSBIZ_ORDERSTATUS.CATSBIZ_ORDERSTATUS_CANCEL);
            // The pair ("1", "2") counts as a reject, but not when the first argument is blank.
            Assert.True(CATSBizBase.OrderIsForReject("1", "2"));
            Assert.False(CATSBizBase.OrderIsForReject(" ", "2"));
        }

        [Fact]
        public void TranslatedAnswerKeepsTheHeaderAndConvertsOnlyOnSuccess()
        {
            // On success (nRetCode 0) the converter runs, so 21 becomes "42", and nId and arg are
            // carried over.
            var ok = new CRetVal<int> { nId = 7, nRetCode = 0, sErrorMsg = "", arg = 3, retVal = 21 };
            CRetVal<string> t = ok.TranslateRetVal(x => (x * 2).ToString());
            Assert.Equal(("42", 7L, 3L), (t.retVal, t.nId, t.arg));

            // On failure the converter is not called, since this one would throw. The code and
            // message are carried over, and retVal stays null.
            var failed = new CRetVal<int> { nId = 8, nRetCode = -1, sErrorMsg = "denied", retVal = 21 };
            CRetVal<string> f = failed.TranslateRetVal<int, string>(x => throw new System.InvalidOperationException());
            Assert.Equal((-1, "denied", (string)null), (f.nRetCode, f.sErrorMsg, f.retVal));
        }
    }
}
