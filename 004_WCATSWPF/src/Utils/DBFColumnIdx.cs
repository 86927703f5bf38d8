namespace WCATSWPF.Utils
{
    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFFuturePositionIdx
    {
        AcccountNo = 0,
        AccountType = 1,
        AccountComment = 2,
        Symbol = 3,
        Direction = 4,
        QtyCurr = 5,
        QtyYesterday = 6,
        AvgPrice = 7,
        PositionProfit = 8,
        CovertProfit = 9,
        CurrMargin = 10,
        HedgeFlag = 11
    }

    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFFutureFundIdx
    {
        AcccountNo = 0,
        AccountType = 1,
        AccountComment = 2,
        AcccountCurrency = 3,
        DynamicEquity = 4,
        EnabledBalance = 5,
        PositionProfit = 6,
        CloseProfit = 7,
        CurrMargin = 8,
        FrozenMargin = 9
    }

    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFOptionFundIdx
    {
        AcccountNo = 0,
        AccountType = 1,
        AccountComment = 2,
        AcccountCurrency = 3,
        TotalEquity = 4,
        TotalBalance = 5,
        EnabledBalance = 6,
        FrozenBalance = 7,
        FetchBalance = 8,
        UsedBailBalance = 9,
        MarginRiskPercent = 10,
        EnableBailBalance = 11,
        CurrMarginRiskPercent = 12,
        PositionMarketValue = 13
    }

    /// <summary>Column numbers of the credit fund file, in the order the exporter fills them.</summary>
    public enum DBFCreditFundBaseIdx
    {
        AcccountNo = 0,
        AcccountType = 1,
        AccountComment = 2,
        AcccountCurrency = 3,
        CashAsset = 4,
        MarketAsset = 5,
        GaranteeAsset = 6,
        Debt = 7,
        GaranteeRatio = 8,
        Fetchable = 9,
        EnabledMargin = 10,
        UsedMargin = 11,
        MDBPKYZJ = 12,
        MRZBDKYZJ = 13,
        TotalAsset = 14,
        NetAsset = 15
    }

    /// <summary>Column numbers of the extended credit fund file: its columns follow the 16 of DBFCreditFundBaseIdx, in the order the exporter fills them.</summary>
    public enum DBFCreditFundAllIdx
    {
        RZMaxQuota = 16,
        RZEnableQuota = 17,
        RZUsedQuota = 18,
        RZUsedBail = 19,
        RZMarketValue = 20,
        RZIncome = 21,
        RZCompactBalance = 22,
        RZCompactFare = 23,
        RZCompactInterest = 24,
        RQMaxQuota = 25,
        RQEnableQuota = 26,
        RQUsedQuota = 27,
        RQUsedBail = 28,
        RQMarketValue = 29,
        RQIncome = 30,
        RQCompactBalance = 31,
        RQCompactFare = 32,
        RQCompactInterest = 33,
        Slo_sell_balance = 34,
        Slo_Surplus_Balance = 35,
        Refcost_fare = 36,
        Other_compact_balance = 37,
        Other_compact_interest = 38
    }

    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFEQDFundIdx
    {
        AcccountNo = 0,
        AcccountCurrency = 1,
        CurrBalance = 2
    }

    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFEQDFundExIdx
    {
        AcccountNo = 0,
        AccountType = 1,
        AcccountCurrency = 2,
        CurrBalance = 3,
        EnableBailBalance = 4,
        UsedBailBalance = 5
    }

    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFEQDPosIdx
    {
        Market = 0,
        Symbol = 1,
        Name = 2,
        Flag = 3,
        CurrentVol = 4,
        AvailVol = 5,
        OpenVol = 6,
        CloseVol = 7,
        CommodityType = 8,
        Currency = 9,
        AccountNo = 10,
        AccountType = 11
    }

    /// <summary>Column numbers of the DBF file the exporter of the same name writes, in the order the exporter fills them.</summary>
    public enum DBFEQDAvaAmountIdx
    {
        AccountType = 0,
        AccountNo = 1,
        Currency = 2,
        RT_AVA_AMOUNT = 3
    }

    /// <summary>Column numbers of the option position DBF file OptionPosDBFExport writes, in the order it fills them.</summary>
    public enum AccountOptionPositionViewModelFieldIdx
    {
        Account = 0,
        AccountType = 1,
        AccountRemark = 2,
        ContractCode = 3,
        SymbolName = 4,
        SymbolFull = 5,
        TargetSymbol = 6,
        OptionType = 7,
        Direction = 8,
        CurrentQty = 9,
        EnabledQty = 10,
        OpenQty = 11,
        CloseQty = 12,
        StopQty = 13,
        LastPrice = 14,
        CostPrice = 15,
        PositionProfit = 16,
        ExecuteProfit = 17,
        MarketValue = 18,
        ExecuteDay = 19,
        RequirementMargin = 20,
        RestDay = 21
    }
}
