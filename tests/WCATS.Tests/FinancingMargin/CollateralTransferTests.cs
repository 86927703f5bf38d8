using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATS.Tests.FinancingMargin;

// Collateral transfer in batch (AssureSecurityTransferRequestBatchViewModel): each file line is
// checked in order and the first fault is the one reported.
[Collection("ThemesLanguage")]
public class CollateralTransferTests
{
    [Fact]
    public void BatchLineIsCheckedDirectionAccountsSymbolThenQuantity()
    {
        var line = new AssureSecurityTransferRequestCsvBatchEntry { TransferType = (TransferType)3, Row = 2 };
        void Fails(string key) => Assert.StartsWith(key.GetResource(), Assert.Throws<Exception>(line.Check).Message);

        Fails("Res_TransferDirectionSubmissionOfGuaranteedSecurities1ReturnOf");
        line.TransferType = TransferType.担保证券返还;
        Fails("Res_CreditAccountCannotBeEmpty");
        line.Account = "1001";
        Fails("Res_CreditAccountTypeCannotBeEmpty");
        line.AcctType = "0";
        Fails("Res_OrdinaryAccountCannotBeEmpty");
        line.StockAccount = "2001";
        Fails("Res_OrdinaryAccountTypeCannotBeEmpty");
        line.StockAccountType = "0";
        Fails("Res_SecurityCodeCannotBeEmpty");
        line.Symbol = "600000.SH";
        line.EntrustAmount = -100;
        Assert.EndsWith(">0:-100", Assert.Throws<Exception>(line.Check).Message);
        line.EntrustAmount = 100;
        line.Check();
    }

    // The batch sends its rows through a TaskSpeedLimitProcessor (5 a second by default): a window
    // whose requests were slow must not leave the next windows without a limit.
    [Fact]
    public async Task AfterASlowWindowTheNextWindowIsStillLimited()
    {
        var limit = new WCATSWPF.Utils.TaskSpeedLimit(200, 2, System.Threading.CancellationToken.None);
        await limit.LimitAsync();
        await Task.Delay(300);
        await limit.LimitAsync();

        var sw = System.Diagnostics.Stopwatch.StartNew();
        await limit.LimitAsync();
        await limit.LimitAsync();
        Assert.True(sw.ElapsedMilliseconds >= 150, $"second request of the new window after {sw.ElapsedMilliseconds} ms");
    }
}
