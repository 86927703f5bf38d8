using System;
using System.Linq;
using WCATSWPF.ViewModel.SecuritiesLending;

namespace WCATS.Tests.SecuritiesLending
{
    /// <summary>
    /// The filter lists the source, voucher and auction screens fill their choice boxes from.
    /// </summary>
    public class LendingFilterTests
    {
        [Fact]
        public void ContractTypeFilterPutsAllFirstAndLabelsTheCodes()
        {
            // As the general-source screens ask it: "all", then real-time and booked contracts.
            var dic = EBusiCodeType.FilterContractTypeDic(true, new string[] { "110B", "111B" });
            Assert.Equal(new[] { string.Empty, "110B", "111B" }, dic.Keys.ToArray());
            Assert.Equal(new[] { "全部", "实时", "预约" }, dic.Values.ToArray());

            // A code no label knows is shown raw.
            Assert.Equal("999X", EBusiCodeType.FilterContractTypeDic(false, "999X")["999X"]);
        }

        [Fact]
        public void VoucherAndBidFiltersKeepOnlyTheAskedKeysAndRejectRepeats()
        {
            // The voucher import's date-type and bid-type lists.
            var dates = EDateType.FilterDateTypeDic(false, EDateType.DayOnly);
            Assert.Equal(new[] { "仅该日有效" }, dates.Values.ToArray());
            var bids = EFareWayAndBidType.FilteFareWayAndBidTypeDic(false, "0", "1");
            Assert.Equal(new[] { "普通", "竞价" }, bids.Values.ToArray());

            // The auction session list has no "all" entry; a key asked twice throws.
            Assert.Single(EBidSessionStatus.FilteEBidSessionStatusDic("0"));
            Assert.Throws<ArgumentException>(() => EBidSessionStatus.FilteEBidSessionStatusDic("0", "0"));
        }
    }
}
