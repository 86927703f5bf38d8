/*
 * Checks AcctParamHelper's lookup order and its reset. A row for the exact account type and
 * account wins, and a row with both empty serves any other account. A key with no row gives an
 * empty string, which the converter overload turns into its own default.
 */
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATS.Tests.Core
{
    // AcctParamHelper is process-wide: the classes that set it run one after the other
    [Collection("AcctParamHelper")]
    public class AcctParamHelperTests
    {
        [Fact]
        public void AccountValueWinsThenCatsLevelThenEmptyAndConverterPicksDefault()
        {
            var helper = AcctParamHelper.GetInstance();
            // The helper is a singleton, so it is reset first and must report not initialised
            // before this test loads its rows.
            helper.ResetParams();
            Assert.False(helper.IsInited);
            helper.InitParams(new List<AcctParamItem>
            {
                new AcctParamItem { acctType = "", acct = "", paramKey = "limit", paramValue = "10", category = "RC" },
                new AcctParamItem { acctType = "S", acct = "001", paramKey = "limit", paramValue = "20", category = "RC" },
                new AcctParamItem { acctType = "", acct = "", paramKey = "py", paramValue = "1", category = "PYTHON" },
            });
            Assert.True(helper.IsInited);
            Assert.Equal("20", helper.GetParam("limit", "S", "001"));
            // Account 002 has no row of its own, so it gets the empty-account value 10.
            Assert.Equal("10", helper.GetParam("limit", "S", "002"));
            Assert.Equal("", helper.GetParam("missing", "S", "001"));
            // the converter gets "" for an absent key and decides the default itself
            Assert.Equal(7, helper.GetParam(x => int.TryParse(x, out var v) ? v : 7, "missing", "S", "001"));
            Assert.Equal(20, helper.GetParam(x => int.Parse(x), "limit", "S", "001"));
            Assert.Single(helper.GetParamListByCategory("PYTHON"));
            helper.ResetParams();
            Assert.False(helper.IsInited);
            // After the reset every category list is empty, including the RC rows.
            Assert.Empty(helper.GetParamListByCategory("RC"));
        }
    }
}
