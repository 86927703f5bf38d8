using WCATSWPF.ViewModel.Trade.ScanOrder;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>
    /// DBF_Open modes of the result writers.
    /// </summary>
    public enum OpenMode
    {
        OpenReadWrite = DBFLib.OPEN_MODE_READ_ONLY | DBFLib.OPEN_MODE_READ_WRITE
    }

    /// <summary>
    /// Columns of the result DBF (UniversalResultDBFWriter), in file order: ReadRecord reads
    /// fields 3 to 16 in this order.
    /// </summary>
    public enum OutputColumn : uint
    {
        Group = 0,
        SourceID,
        Status,
        AcctType,
        Acct,
        Symbol,
        Side,
        TargetQty,
        OrderQty,
        FilledQty,
        CancelQty,
        RejectQty,
        Count,
        OrderPrice,
        AvgPrice,
        LastOrderStatus,
        LastError,
        EventMsg,
        StrategyInstanceID
    }

    /// <summary>
    /// Columns of the full result DBF (UniversalAllResultDBFWriter), in file order: ReadRecord
    /// reads fields 4 to 25 in this order.
    /// </summary>
    public enum OutputAllColumn : uint
    {
        Group = 0,
        SourceID,
        SourceInstanceID,
        Status,
        AcctType,
        Acct,
        Symbol,
        Side,
        TargetQty,
        OrderQty,
        FilledQty,
        PendingQty,
        CancelQty,
        RejectQty,
        Count,
        FilledCount,
        PendingCount,
        CancelCount,
        RejectCount,
        OrderPrice,
        AvgPrice,
        LastOrderNumber,
        LastOrderStatus,
        LastOrderType,
        LastError,
        Remark,
        Reserved,
        EventMsg
    }
}
