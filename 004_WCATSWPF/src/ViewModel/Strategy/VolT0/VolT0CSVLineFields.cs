/*
 * Names the sixteen fields of a VolT0 CSV line, with implicit values from AccountLong=0 to
 * EndTime=15, pairing the long and short entries.
 */
using WCATSWPF.Model;

namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    public enum VolT0CSVLineFields
    {
        AccountLong,  //long
        AccountShort,  // short
        Symbol,
        StockAcctLong,
        StockAcctShort,
        TradeSideLong,
        TradeSideShort,
        TargetRate,
        TargetQty,
        TargetAmt,
        MaxNetQty,
        MaxLoss,
        TradeStyle,
        NotSellOnLLAndBuyOnHL,
        StartTime,
        EndTime,
    }
}
