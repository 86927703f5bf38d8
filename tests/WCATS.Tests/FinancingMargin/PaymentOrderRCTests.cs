using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATS.Tests.FinancingMargin
{
    // The block message is read in the process's language, and this collection runs alone, so
    // the process-wide AcctParamHelper is not set by another class meanwhile.
    [Collection("ThemesLanguage")]
    public class PaymentOrderRCTests
    {
        // The repayment auto-scan stops an account after its set number of failures in a row,
        // and a success starts the row again.
        [Fact]
        public void FailuresInARowStopAtTheirOwnLimit()
        {
            AcctParamHelper.GetInstance().InitParams(new List<AcctParamItem>
            {
                new AcctParamItem { acctType = "A5", acct = "PAY-RC", paramKey = SettingConst.PaymentAutoScan_RIndex_FailOrderContinueCount, paramValue = "2", category = "RIDXTEST" },
            });
            LocalizationHelper.Singleton.Lang ??= LocalizationHelper.Chs;
            var rc = new PaymentOrderRC("A5", "PAY-RC");
            rc.FailOrderRR();
            Assert.True(rc.OrderRC(out _));
            rc.FailOrderRR();
            Assert.False(rc.OrderRC(out _));
            rc.SuccessOrderRR();
            Assert.True(rc.OrderRC(out _));
        }
    }
}
