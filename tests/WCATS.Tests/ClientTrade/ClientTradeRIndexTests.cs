/*
 * Loads account parameter rows into the process-wide AcctParamHelper and checks what
 * ClientTradeRIndexs and ClientOrderRC take from them. The first test sets values for some
 * accounts only, including ones that do not parse and a negative one, to show which value each
 * getter returns. The second test turns risk control on for one stock account and drives its
 * counters until orders, repeated cancels and an exchange are refused.
 */
using System;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATS.Tests.ClientTrade
{
    /// <summary>
    /// The per-account limits of the scanners: the account's parameter, else the CATS account's,
    /// else the built-in default; and the account's ClientOrderRC built from them.
    /// </summary>
    // AcctParamHelper is process-wide: the classes that set it run one after the other
    [Collection("AcctParamHelper")]
    public class ClientTradeRIndexTests
    {
        private static AcctParamItem P(string acctType, string acct, string key, string value) =>
            new AcctParamItem { acctType = acctType, acct = acct, paramKey = key, paramValue = value, category = "RIDXTEST" };

        [Fact]
        public void AccountValuesWinAndBadOrMissingOnesFallBackToTheDefaults()
        {
            AcctParamHelper.GetInstance().InitParams(new List<AcctParamItem>
            {
                P("B", "RIX-O1", SettingConst.ClientTrade_RIndex_OptionRCEnable, "2"),
                P("0", "RIX-S1", SettingConst.ClientTrade_RIndex_StockRCEnable, "2"),
                P("0", "RIX-S2", SettingConst.ClientTrade_RIndex_StockRCEnable, "1"),
                P("0", "RIX-S1", SettingConst.ClientTrade_RIndex_StockOrderCountPerTimeUnit, "abc"),
                P("0", "RIX-S2", SettingConst.ClientTrade_RIndex_StockOrderCountPerTimeUnit, "20"),
                P("0", "RIX-S1", SettingConst.ClientTrade_RIndex_FailOrderCount, "7"),
                P("B", "RIX-O1", SettingConst.ClientTrade_RIndex_OptionOrderCodeCountPerTimeUnit, "-3"),
            });
            var r = ClientTradeRIndexs.GetInstance();

            // options opt out ("0" disables, anything else enables); the other kinds opt in with "1"
            Assert.True(r.IsRCEnable("B", "RIX-O1"));
            // RIX-O2 has no row and is still on, so option risk control is enabled by default;
            // RIX-O1's "2" counts as on because only "0" turns it off.
            Assert.True(r.IsRCEnable("B", "RIX-O2"));
            // For stock accounts only "1" turns risk control on: RIX-S1's "2" leaves it off, and
            // so does RIX-S3 having no row.
            Assert.False(r.IsRCEnable("0", "RIX-S1"));
            Assert.True(r.IsRCEnable("0", "RIX-S2"));
            Assert.False(r.IsRCEnable("0", "RIX-S3"));
            // An account type the class does not handle makes IsRCEnable throw a plain Exception
            // instead of returning false.
            Assert.Throws<Exception>(() => r.IsRCEnable("X", "RIX-S1"));

            // RIX-S1's "abc" does not parse, so it gets 1000, the value without a usable
            // parameter; RIX-S2's "20" is taken as it stands.
            Assert.Equal(1000, r.OrderCountPerTimeUnit("0", "RIX-S1"));
            Assert.Equal(20, r.OrderCountPerTimeUnit("0", "RIX-S2"));
            // RIX-O1 sets no order count, so 6 is the option account's fallback, which differs
            // from the stock one.
            Assert.Equal(6, r.OrderCountPerTimeUnit("B", "RIX-O1"));
            // RIX-S1's own failure count is used, while RIX-S2 has none and falls back to 100000.
            Assert.Equal(7, r.FailOrderCounts("0", "RIX-S1"));
            Assert.Equal(100000, r.FailOrderCounts("0", "RIX-S2"));
            Assert.Equal(5, r.SameCancelCount("0", "RIX-S1"));
            Assert.False(r.IsTradeEnable("0", "RIX-S1"));

            // the per-code option limit: none for other accounts, a negative value is 0
            Assert.Equal(100000000, r.OptionOrderCountCountPerTimeUinit("0", "RIX-S1"));
            // RIX-O1's "-3" comes back as 0, and RIX-O2, which has no row, gets 4.
            Assert.Equal(0, r.OptionOrderCountCountPerTimeUinit("B", "RIX-O1"));
            Assert.Equal(4, r.OptionOrderCountCountPerTimeUinit("B", "RIX-O2"));
        }

        [Fact]
        public void AccountRiskControlBlocksFailuresInARowRepeatedCancelsAndForbiddenExchanges()
        {
            AcctParamHelper.GetInstance().InitParams(new List<AcctParamItem>
            {
                P("0", "RIX-RC", SettingConst.ClientTrade_RIndex_StockRCEnable, "1"),
                P("0", "RIX-RC", SettingConst.ClientTrade_RIndex_FailOrderContinueCount, "2"),
                P("0", "RIX-RC", SettingConst.ClientTrade_RIndex_SameCancelCount, "1"),
                P("0", "RIX-RC", SettingConst.ClientTrade_RIndex_ExchangeForbidden_SH, "1"),
            });
            // The object is built after the rows are loaded, so it runs with risk control on, 2
            // failures in a row, 1 cancel per order number and SH forbidden.
            var rc = new ClientOrderRC("0", "RIX-RC");

            Assert.False(rc.ExchangeRC("SH", out string msg));
            Assert.True(rc.ExchangeRC("SZ", out msg));
            // One recorded cancel of N1 reaches the limit of 1, so another cancel of N1 is
            // refused, while N2 has no recorded cancel and passes.
            rc.CancelRR("N1");
            Assert.False(rc.CancelRC("N1", out msg));
            Assert.True(rc.CancelRC("N2", out msg));
            // Two failures in a row meet the limit of 2, so the next order check refuses.
            rc.FailOrderRR();
            rc.FailOrderRR();
            Assert.False(rc.OrderRC(out msg));

            // with risk control off nothing is counted and nothing blocks
            var off = new ClientOrderRC("0", "RIX-OFF");
            // RIX-OFF has no StockRCEnable row, so 1000 failures at once and a recorded cancel of
            // N1 make no difference.
            off.FailOrderRR(1000);
            off.CancelRR("N1");
            Assert.True(off.OrderRC(out msg) && off.CancelRC("N1", out msg) && off.ExchangeRC("SH", out msg));
        }
    }
}
