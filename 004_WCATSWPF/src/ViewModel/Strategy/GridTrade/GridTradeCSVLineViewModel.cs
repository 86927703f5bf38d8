/*
 * Holds the fields of one imported grid-trade CSV row, on top of the grid parameters it inherits,
 * and decides whether the row can become a strategy instance. IsValide combines eleven per-field
 * checks, and both IsFieldValide and GetErrorDescription route a field enum to the same checks, so
 * the view can mark individual cells. Account and symbol checks look up live account and market
 * data, so a row's validity can change while it is shown. The date, time, trade-side and
 * benchmark-rule columns are not checked here; the import parser rejects bad values in those
 * columns before a line is created.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.GridTrade;
public class GridTradeCSVLineViewModel : GridTradeParamViewModel
{
    private string mSymbolFull = string.Empty;

    private string _AcctType = null;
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
                OnPropertyChanged("AcctType");
            }
        }
    }

    private string _Account = null;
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
                OnPropertyChanged("Account");
            }
        }
    }

    public string SymbolFull
    {
        get
        {
            return this.mSymbolFull;
        }
        set
        {
            // Unlike the other setters, this one raises the change notification even when the
            // value is the same.
            this.mSymbolFull = value;

            OnPropertyChanged("SymbolFull");
        }
    }

    public GridTradeCSVLineViewModel()
    {
    }

    /// <summary>
    /// The checks short-circuit from left to right, so the account and symbol lookups run first,
    /// and a failing account skips all the later checks.
    /// </summary>
    public bool IsValide()
    {
        return IsAccountValide()
            && IsSymbolValide()
            && IsBenchmarkPriceValide()
            && IsUpSpreadPriceValide()
            && IsDownSpreadPriceValide()
            && IsUpLimitPriceValide()
            && IsDownLimitPriceValide()
            && IsSingleQtyValide()
            && IsMaxBuyQtyValide()
            && IsMaxSellQtyValide()
            && IsMaxNetQtyValide()
            ;
    }
    /// <summary>
    /// Returns false for any enum value without a case, so an unknown field is shown as invalid.
    /// </summary>
    public bool IsFieldValide(GridTradeCSVLineFields field)
    {
        switch (field)
        {
            case GridTradeCSVLineFields.Account:
                return IsAccountValide();
            case GridTradeCSVLineFields.Symbol:
                return IsSymbolValide();
            case GridTradeCSVLineFields.BenchmarkPrice:
                return IsBenchmarkPriceValide();
            case GridTradeCSVLineFields.UpSpreadPrice:
                return IsUpSpreadPriceValide();
            case GridTradeCSVLineFields.DownSpreadPrice:
                return IsDownSpreadPriceValide();
            case GridTradeCSVLineFields.UpLimtePrice:
                return IsUpLimitPriceValide();
            case GridTradeCSVLineFields.DownLimitePrice:
                return IsDownLimitPriceValide();
            case GridTradeCSVLineFields.SingleQty:
                return IsSingleQtyValide();
            case GridTradeCSVLineFields.MaxBuyQty:
                return IsMaxBuyQtyValide();
            case GridTradeCSVLineFields.MaxSellQty:
                return IsMaxSellQtyValide();
            case GridTradeCSVLineFields.MaxNetQty:
                return IsMaxNetQtyValide();
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// These hold resource keys, not display text. GetErrorDescription returns a key as is, so
    /// callers must resolve it to the message.
    /// </summary>
    private static string _AccountError => "Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized";
    private static readonly string _UpLimitPriceError = "Res_PleaseEnterTheUpperPrice";
    private static readonly string _DownLimitPriceError = "Res_PleaseEnterTheFloorPrice";
    private static string _SymbolEmptyError => "Res_StockCodeCannotBeEmpty";
    private static string _SymbolNotExistError => "Res_TheStockCodeDoesNotExist";
    private static string _BenchmarkPriceError => "Res_PleaseEnterValidBenchmarkPrice";
    private static string _SpreadPriceError => "Res_PleaseEnterValidPriceDifference";
    private static string _SingleQtyError => "Res_TheSingleDelegationQuantityMustBeGreaterThan0";
    private static string _MaxBuyQtyError => "Res_TheMaximumPurchaseQuantityMustBeGreaterThanOrEqualTo0";
    private static string _MaxSellQtyError => "Res_MaximumSoldQuantityMustBeGreaterThanOrEqualTo0";
    private static string _MaxNetQtyError => "Res_TheMaximumOffsetQuantityMustBeGreaterThanOrEqualTo0";
    /// <summary>
    /// Returns an empty string when the field is valid or has no case here. Only the symbol has two
    /// possible errors: an empty code and a code with no matching commodity.
    /// </summary>
    public string GetErrorDescription(GridTradeCSVLineFields field)
    {
        switch (field)
        {
            case GridTradeCSVLineFields.Account:
                if (!IsAccountValide())
                {
                    return _AccountError;
                }
                break;
            case GridTradeCSVLineFields.Symbol:
                if (string.IsNullOrEmpty(SymbolFull))
                {
                    return _SymbolEmptyError;
                }
                if (!IsSymbolValide())
                {
                    return _SymbolNotExistError;
                }
                break;
            case GridTradeCSVLineFields.BenchmarkPrice:
                if (!IsBenchmarkPriceValide())
                {
                    return _BenchmarkPriceError;
                }
                break;
            case GridTradeCSVLineFields.UpSpreadPrice:
                if (!IsUpSpreadPriceValide())
                {
                    return _SpreadPriceError;
                }
                break;
            case GridTradeCSVLineFields.DownSpreadPrice:
                if (!IsDownSpreadPriceValide())
                {
                    return _SpreadPriceError;
                }
                break;
            case GridTradeCSVLineFields.UpLimtePrice:
                if (!IsUpLimitPriceValide())
                {
                    return _UpLimitPriceError;
                }
                break;
            case GridTradeCSVLineFields.DownLimitePrice:
                if (!IsDownLimitPriceValide())
                {
                    return _DownLimitPriceError;
                }
                break;
            case GridTradeCSVLineFields.SingleQty:
                if (!IsSingleQtyValide())
                {
                    return _SingleQtyError;
                }
                break;
            case GridTradeCSVLineFields.MaxBuyQty:
                if (!IsMaxBuyQtyValide())
                {
                    return _MaxBuyQtyError;
                }
                break;
            case GridTradeCSVLineFields.MaxSellQty:
                if (!IsMaxSellQtyValide())
                {
                    return _MaxSellQtyError;
                }
                break;
            case GridTradeCSVLineFields.MaxNetQty:
                if (!IsMaxNetQtyValide())
                {
                    return _MaxNetQtyError;
                }
                break;
            default:
                break;
        }
        return string.Empty;
    }

    private bool IsAccountValide()
    {
        return CATSAccountInfoAdapter.IsAccountValide(this.Account, this.AcctType);
    }
    private bool IsSymbolValide()
    {
        // A symbol counts as valid only when the market-data manager finds a commodity for the
        // full code, including its exchange suffix. An unresolved code kept by the parser
        // therefore fails here.
        return CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(SymbolFull) != null;
    }
    private bool IsBenchmarkPriceValide()
    {
        return !double.IsNaN(BenchmarkPrice) && BenchmarkPrice > 0;
    }
    private bool IsUpSpreadPriceValide()
    {
        // In percent mode, the percent value from the same CSV column is checked instead of the
        // price. Both must be a number greater than 0, so NaN, 0 and negative values all fail.
        if (UpDownSpreadMode == _UpDownSpreadPercentMode)
        {
            return !double.IsNaN(UpSpreadPercent) && UpSpreadPercent > 0;
        }
        return !double.IsNaN(UpSpreadPrice) && UpSpreadPrice > 0;
    }
    private bool IsDownSpreadPriceValide()
    {
        if (UpDownSpreadMode == _UpDownSpreadPercentMode)
        {
            return !double.IsNaN(DownSpreadPercent) && DownSpreadPercent > 0;
        }
        return !double.IsNaN(DownSpreadPrice) && DownSpreadPrice > 0;
    }
    private bool IsUpLimitPriceValide()
    {
        return !double.IsNaN(UpLimitPrice) && UpLimitPrice > 0;
    }
    private bool IsDownLimitPriceValide()
    {
        return !double.IsNaN(DownLimitPrice) && DownLimitPrice > 0;
    }
    /// <summary>
    /// Only the buy quantity is checked; AddStrategy later copies it into the sell quantity.
    /// </summary>
    private bool IsSingleQtyValide()
    {
        return SingleBuyQty > 0;
    }
    private bool IsMaxBuyQtyValide()
    {
        // Zero is allowed for the three maximum quantities, while the single-order quantity must
        // be at least 1.
        return MaxBuyQty >= 0;
    }
    private bool IsMaxSellQtyValide()
    {
        return MaxSellQty >= 0;
    }
    private bool IsMaxNetQtyValide()
    {
        return MaxNetQty >= 0;
    }
}
