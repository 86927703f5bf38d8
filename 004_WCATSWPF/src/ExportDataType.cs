/*
 * Names each kind of data the program can export, one member per kind. The members have no
 * explicit values, so each is numbered by its position.
 */
namespace WCATSWPF
{
    /// <summary>
    /// 导出数据类型
    /// </summary>
    public enum ExportDataType
    {
        /// <summary>
        /// Orders is 0 and each member after it is one higher, so ETFIOPV, the 73rd member, is 72.
        /// Inserting or moving a member renumbers everything after it and changes the meaning of
        /// any value already stored as a number.
        /// </summary>
        Orders,
        AssetSummary,
        StockFunds,
        CreditFunds,
        FutureFunds,
        OptionFunds,
        EQDFunds,
        StockPositions,
        CreditPositions,
        FuturePositions,
        OptionPositions,
        EQDPositions,
        UniversalExecStatis,
        AlgoPerformance,
        AgreeMargin,
        ExecStatis,
        ExecStatisEx,
        ExecStatisExPreCloseMarketValue,
        FutureStockArbDetail,
        AgreeMarginConfirmRsp,
        HistoricalProfitLoss,
        TransactionsStatisticsDaily,
        DTradePnl,
        CreditCompact,
        TTradePnl,
        GXPair3,
        VolT0,
        CreditEnsloSecuQty,
        FinishedContract,
        UnfinishedContract,
        PromiseEntrust,
        OrienteeringEntrust,
        Contract,
        Entrust,
        HisContract,
        AgreeMarginEntrust,
        SecuritiesEnquiry,
        TicketTotal,
        TicketDetail,
        ContractErrorData,
        DelayErrorData,
        GiveBackErrorData,
        OrientationContractErrorData,
        BasketDetail,
        ExpireInfo,
        BondImpawnStockDetail,
        BidRound,
        BidOrderDetail,
        ClosePositionStatisticsDaily,
        BatchApplyContractInfo,
        AssureTarget,
        BuyBackHisRecord,
        LendEntrust,
        HisLendEntrust,
        PortfolioInfo,
        PortfolioComponentInfo,
        AgreeMarginCashInfo,
        PortfolioClientOrder,
        BasketCompactItem,
        SecurPoolInquiry,
        SubSecurOrderInquiry,
        WhiteListSwap,
        WhiteListSwapOrd,
        RiskQuotaStatus,
        VolT02,
        ComponentStockInfoContent,
        CashDifferenceDetails,
        HistoricalCashDifference,
        GYT0SuccessWhite,
        GYT0FailWhite,
        CreditCompactFlow,
        CreditHisCompactFlow,
        /// <summary>
        /// New kinds added after ETFIOPV leave every existing member's number unchanged.
        /// </summary>
        ETFIOPV
    }
}
