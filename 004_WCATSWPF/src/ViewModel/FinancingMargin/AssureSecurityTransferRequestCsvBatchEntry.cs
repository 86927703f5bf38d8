/*
 * One CSV row of a batch collateral-transfer request. The class and each imported property carry a
 * CsvEntry attribute with Res_ keys; on TransferType the attribute has a second key. Setters raise
 * change notifications only when the value really changes. Check validates the row and throws an
 * Exception with a localized message at the first rule broken. It checks, in order, the direction,
 * the credit account and its type, the ordinary account pair, the symbol and the quantity. The
 * batch view model turns each row into an AssureSecurityTransferRequestViewModel, converting the
 * integer quantity into that class's double field.
 */
using System;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.FinancingMargin;

[CsvEntry("Res_CollateralTransfer")]
public class AssureSecurityTransferRequestCsvBatchEntry : BindableBase
{
    #region 属性
    /// <summary>
    /// Only the two TransferType members tested in Check are accepted; the value's number is sent
    /// as the request's EntrustBs text.
    /// </summary>
    protected TransferType _TransferType;
    [CsvEntry("Res_TurningDirection", "Res_SubmissionOfGuaranteedSecurities1ReturnOfGuaranteedSecurities2")]
    public TransferType TransferType
    {
        get
        {
            return _TransferType;
        }
        set
        {
            if (_TransferType != value)
            {
                _TransferType = value;
                OnPropertyChanged(nameof(TransferType));
            }
        }
    }

    /// <summary>
    /// Credit account type; through WHelper, Check uses it to decide whether the ordinary account
    /// fields are required.
    /// </summary>
    protected string _AcctType;
    [CsvEntry("Res_CreditAccountType")]
    public string AcctType
    {
        get
        {
            return _AcctType;
        }
        set
        {
            if (_AcctType != value)
            {
                _AcctType = value;
                OnPropertyChanged(nameof(AcctType));
            }
        }
    }

    protected string _Account;
    [CsvEntry("Res_CreditAccount")]
    public string Account
    {
        get
        {
            return _Account;
        }
        set
        {
            if (_Account != value)
            {
                _Account = value;
                OnPropertyChanged(nameof(Account));
            }
        }
    }


    /// <summary>
    /// Together with StockAccount this identifies the ordinary account. Both may be blank for
    /// SELREVEX credit accounts, and in that case Check turns null into an empty string.
    /// </summary>
    private string stockAccountType;
    [CsvEntry("Res_GeneralAccountType")]
    public string StockAccountType
    {
        get => stockAccountType;
        set
        {
            if (stockAccountType != value)
            {
                stockAccountType = value;
                OnPropertyChanged(nameof(StockAccountType));
            }
        }
    }

    private string stockAccount;
    [CsvEntry("Res_NormalAccount")]
    public string StockAccount
    {
        get => stockAccount;
        set
        {
            if (stockAccount != value)
            {
                stockAccount = value;
                OnPropertyChanged(nameof(StockAccount));
            }
        }
    }

    protected string _Symbol;
    [CsvEntry("Res_StockCode_ZhengQuanDaiMa")]
    public string Symbol
    {
        get
        {
            return _Symbol;
        }
        set
        {
            if (_Symbol != value)
            {
                _Symbol = value;
                OnPropertyChanged(nameof(Symbol));
            }
        }
    }

    /// <summary>
    /// Integer quantity; the batch command rejects any value at or below zero before submitting,
    /// and Check applies the same rule per row.
    /// </summary>
    protected int _EntrustAmount;
    [CsvEntry("Res_TransferQuantity")]
    public int EntrustAmount
    {
        get
        {
            return _EntrustAmount;
        }
        set
        {
            if (_EntrustAmount != value)
            {
                _EntrustAmount = value;
                OnPropertyChanged(nameof(EntrustAmount));
            }
        }
    }
    #endregion

    public int Row
    {
        get; set;
    }


    /// <summary>
    /// Throws on the first failed rule, so one call reports only one problem. A passing row is left
    /// unchanged, except that nulls are replaced in the SELREVEX case.
    /// </summary>
    public void Check()
    {
        // Any direction other than the two named enum members is rejected, including a value not
        // defined in the enum.
        if (TransferType != TransferType.担保证券提交 && TransferType != TransferType.担保证券返还)
        {
            throw new Exception(ResourcesHelper.GetResource("Res_TransferDirectionSubmissionOfGuaranteedSecurities1ReturnOf"));
        }

        if (string.IsNullOrEmpty(Account))
        {
            throw new Exception(ResourcesHelper.GetResource("Res_CreditAccountCannotBeEmpty"));
        }
        if (string.IsNullOrEmpty(AcctType))
        {
            throw new Exception(ResourcesHelper.GetResource("Res_CreditAccountTypeCannotBeEmpty"));
        }
        // For SELREVEX credit accounts the ordinary account may be blank; nulls become empty strings so
        // later code gets a non-null string.
        if (WHelper.IsSELREVEXCreditAcct(this.AcctType))
        {
            if (this.StockAccount == null)
                StockAccount = string.Empty;
            if (this.StockAccountType == null)
                StockAccountType = string.Empty;
        }
        else
        {
            // Other credit account types need both ordinary account fields non-empty; an empty
            // string fails here just as null does.
            if (string.IsNullOrEmpty(StockAccount))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_OrdinaryAccountCannotBeEmpty"));
            }
            if (string.IsNullOrEmpty(StockAccountType))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_OrdinaryAccountTypeCannotBeEmpty"));
            }
        }

        if (string.IsNullOrEmpty(Symbol))
        {
            throw new Exception(ResourcesHelper.GetResource("Res_SecurityCodeCannotBeEmpty"));
        }
        // A quantity of 0 gives the resource text followed by ">0:0", which shows the rejected
        // value.
        if (EntrustAmount <= 0)
        {
            throw new Exception($"{ResourcesHelper.GetResource("Res_TransferQuantityMustBe")}>0:{EntrustAmount}");
        }
    }
}
