namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI
{
    /// <summary>Column numbers of the result DBF file that UniversalResultDBFWriter writes and reads back
    /// (ReadRecord takes fields 3 to 16 in this order); the instance ID column is the optional last one.</summary>
    public enum OutputColumn
    {
        Group = 0,
        SourceID = 1,
        Status = 2,
        AcctType = 3,
        Acct = 4,
        Symbol = 5,
        Side = 6,
        TargetQty = 7,
        OrderQty = 8,
        FilledQty = 9,
        CancelQty = 10,
        RejectQty = 11,
        Count = 12,
        OrderPrice = 13,
        AvgPrice = 14,
        LastOrderStatus = 15,
        LastError = 16,
        EventMsg = 17,
        StrategyInstanceID = 18
    }

    /// <summary>Column numbers of the full result DBF file that UniversalAllResultDBFWriter writes and
    /// reads back (ReadRecord takes fields 4 to 25 in this order).</summary>
    public enum OutputAllColumn
    {
        Group = 0,
        SourceID = 1,
        SourceInstanceID = 2,
        Status = 3,
        AcctType = 4,
        Acct = 5,
        Symbol = 6,
        Side = 7,
        TargetQty = 8,
        OrderQty = 9,
        FilledQty = 10,
        PendingQty = 11,
        CancelQty = 12,
        RejectQty = 13,
        Count = 14,
        FilledCount = 15,
        PendingCount = 16,
        CancelCount = 17,
        RejectCount = 18,
        OrderPrice = 19,
        AvgPrice = 20,
        LastOrderNumber = 21,
        LastOrderStatus = 22,
        LastOrderType = 23,
        LastError = 24,
        Remark = 25,
        Reserved = 26,
        EventMsg = 27
    }
}
