using System.Reflection;
using System.Runtime.CompilerServices;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATS.Tests.FinancingMargin;

// The texts compared here come from the resources in the process's language, which the Themes
// tests switch: these run in their collection, one after the other.
[Collection("ThemesLanguage")]
public class RepaymentRulesTests
{
    // File-scan repayment (auto-scan): each instruction line becomes the order that is sent;
    // a direct repayment (pay type 0 or 1 with no repay type) is named as such.
    [Fact]
    public void ScannedInstructionBecomesTheOrderAndOnlyAPlainPaymentIsADirectRepayment()
    {
        var ins = new PaymentInstruction
        {
            ClientId = "C001", AcctType = "A5", Acct = "1001", PayType = "1", RepayType = "",
            CashGroupProp = "2", MoneyType = "0", OccurBalance = 1234.5, CompactId = "K1",
            CompactIdStr = "K1|K2", PendfareIdStr = "P1", Reserved = "r",
        };
        var order = PaymentInstructionUtils.TranslateToOrder(ins);
        Assert.Equal(("C001", "A5", "1001", "1", "2", "0", 1234.5, "K1", "K1|K2", "P1", "r"),
            (order.ClientId, order.AcctType, order.Acct, order.PayType, order.CashGroupProp, order.MoneyType,
             order.OccurBalance, order.CompactId, order.CompactIdStr, order.PendfareIdStr, order.Reserved));
        Assert.Equal("Res_DirectRepayment".GetResource(), order.BusinessType);

        ins.RepayType = "3";
        Assert.Equal(string.Empty, PaymentInstructionUtils.TranslateToOrder(ins).BusinessType);
        ins.RepayType = "";
        ins.PayType = "2";
        Assert.Equal(string.Empty, PaymentInstructionUtils.TranslateToOrder(ins).BusinessType);
    }

    // File-scan repayment: a scanned order that names a one-character repay type passes the
    // field checks before it is sent (the processor's constructor needs the WPF dispatcher, so
    // the check is called on an uninitialised one).
    [Fact]
    public void ScannedOrderWithARepayTypePassesTheFieldChecks()
    {
        var order = new PaymentOrder("C001")
        {
            AcctType = "A5", Acct = "1001", PayType = "0", RepayType = "1",
            CashGroupProp = "1", MoneyType = "0", OccurBalance = 100,
        };
        var process = RuntimeHelpers.GetUninitializedObject(typeof(PaymentInstructionProcess));
        var check = typeof(PaymentInstructionProcess).GetMethod("CheckValue", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.True((bool)check.Invoke(process, new object[] { order }));
        Assert.Equal(string.Empty, order.ErrorMsg);
    }

    // A line of a batch repayment file needs its account, then its account type.
    [Fact]
    public void BatchRepaymentLineNeedsAccountThenAccountType()
    {
        var line = new CashRepaymentCsvBatchReqEntry { Row = 2 };
        var e = Assert.Throws<Exception>(line.Check);
        Assert.Equal("Res_AccountCannotBeEmpty".GetResource(), e.Message);

        line.Account = "1001";
        e = Assert.Throws<Exception>(line.Check);
        Assert.Equal("Res_AccountTypeCannotBeEmpty_ZhangHuLeiXingBuNengWeiKong".GetResource(), e.Message);

        line.AcctType = "A5";
        line.Check();
    }

    // File-scan repayment settings: the instruction folder must be named and the result file must
    // be a DBF file (the WPF binding asks through IDataErrorInfo, which hands on to this check).
    private sealed class ScanSettings : AutoScanRepaymentParam
    {
        public string ErrorOf(string column) => GetValidationError(column);
    }

    [Fact]
    public void ScanSettingsNeedAFolderAndADbfResultFile()
    {
        var p = new ScanSettings { InstructionFileDir = "", ProcessingResultFile = "out.csv" };
        Assert.Equal("Res_PleaseSpecifyTheDirectoryWhereTheCSVFileIsLocated".GetResource(), p.ErrorOf(nameof(p.InstructionFileDir)));
        Assert.Equal("Res_PleaseSpecifyTheDBFFile".GetResource(), p.ErrorOf(nameof(p.ProcessingResultFile)));

        p.InstructionFileDir = "CSVPaymentAutoScan";
        p.ProcessingResultFile = "payment_result_file.DBF";
        Assert.Null(p.ErrorOf(nameof(p.InstructionFileDir)));
        Assert.Null(p.ErrorOf(nameof(p.ProcessingResultFile)));
    }
}
