
/*
 * Enums for trade-service CSV import: the column positions of a line, whether the target is a
 * quantity or an amount, and order status codes.
 */
namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public enum TradeSvcCSVLineFields
    {
        AccountType,        //0
        Account,            //1
        AccountName,        //2
        SymbolFull,         //3
        StockAccount,       //4
        TargetQty,          //5
        TradeSide,          //6
        AlgoID,             //7
        Param,               //8
    }

    public enum TradeSvcImportTargetType
    {
        Qty,
        Amt
    }

    /// <summary>
    /// Implicit values run from New=0 to NewAndPartialFilled=6.
    /// </summary>
    public enum TradeSvcOrderStatus
    {
        New,
        PartialFilled,
        Filled,
        PartialCanceled,
        Canceled,
        Reject,
        NewAndPartialFilled,
    }
}
