public partial class UiStrings {

    /// <summary>
    ///   查找类似 建议您使用实际报价或让系统计算出一个报价价格参考。(当前卖方收到价格{0}，买方支付价格{1}) 的本地化字符串。
    /// </summary>
    public static string Res_QuotaLocateListTip2 {
        get {
            return ResourceManager.GetString("Res_QuotaLocateListTip2", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 建议你使用相同的或相等的相对地位折算率。(当前用卖方报价折算成买方支付的地位{0}，用买方报价折算成卖方支付的地位{1}) 的本地化字符串。
    /// </summary>
    public static string Res_QuotaLocateListTip3 {
        get {
            return ResourceManager.GetString("Res_QuotaLocateListTip3", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价数量：（{0}）的本地化字符串。
    /// </summary>
    public static string Res_QuotaQuantity {
        get {
            return ResourceManager.GetString("Res_QuotaQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 您的报价未提交成功,被交易柜台拒绝  的本地化字符串。
    /// </summary>
    public static string Res_QuotaSubmitFailTips {
        get {
            return ResourceManager.GetString("Res_QuotaSubmitFailTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 您的报价已成功,是否立即发送给：  的本地化字符串。
    /// </summary>
    public static string Res_QuotaSubmitTips {
        get {
            return ResourceManager.GetString("Res_QuotaSubmitTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价 的本地化字符串。
    /// </summary>
    public static string Res_Quotation {
        get {
            return ResourceManager.GetString("Res_Quotation", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价管理 的本地化字符串。
    /// </summary>
    public static string Res_QuotationManagement {
        get {
            return ResourceManager.GetString("Res_QuotationManagement", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价比例 的本地化字符串。
    /// </summary>
    public static string Res_QuotationRate {
        get {
            return ResourceManager.GetString("Res_QuotationRate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价服务连接失败 的本地化字符串。
    /// </summary>
    public static string Res_QuotationServerConnectionFailure {
        get {
            return ResourceManager.GetString("Res_QuotationServerConnectionFailure", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价服务连接中断，请重启报价交易终端软件 的本地化字符串。
    /// </summary>
    public static string Res_QuotationServerConnectionInterrupted {
        get {
            return ResourceManager.GetString("Res_QuotationServerConnectionInterrupted", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 报价类型 的本地化字符串。
    /// </summary>
    public static string Res_QuotationsType {
        get {
            return ResourceManager.GetString("Res_QuotationsType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   用于新报价界面的报价类别
    /// </summary>
    public static string Res_QuotedPrice {
        get {
            return ResourceManager.GetString("Res_QuotedPrice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 ... 的本地化字符串。
    /// </summary>
    public static string Res_QutationDataFormating_Ellipsis {
        get {
            return ResourceManager.GetString("Res_QutationDataFormating_Ellipsis", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 随机时间间隔 的本地化字符串。
    /// </summary>
    public static string Res_RandomInterval {
        get {
            return ResourceManager.GetString("Res_RandomInterval", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 可采购的规模范围 的本地化字符串。
    /// </summary>
    public static string Res_RangeOfPurchasableScale {
        get {
            return ResourceManager.GetString("Res_RangeOfPurchasableScale", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 可加场仓位规模范围 的本地化字符串。
    /// </summary>
    public static string Res_RangeOfWarehouseSizeThatCanBeAdded {
        get {
            return ResourceManager.GetString("Res_RangeOfWarehouseSizeThatCanBeAdded", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 (0-99] 的本地化字符串。
    /// </summary>
    public static string Res_RangeUpDown_Percentage {
        get {
            return ResourceManager.GetString("Res_RangeUpDown_Percentage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 费率 的本地化字符串。
    /// </summary>
    public static string Res_Rate {
        get {
            return ResourceManager.GetString("Res_Rate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 费率类型 的本地化字符串。
    /// </summary>
    public static string Res_RateType {
        get {
            return ResourceManager.GetString("Res_RateType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 资金占比需大于0且小于100! 的本地化字符串。
    /// </summary>
    public static string Res_RatioOfFundUsingShouldBeGreaterThan0AndLessThan100 {
        get {
            return ResourceManager.GetString("Res_RatioOfFundUsingShouldBeGreaterThan0AndLessThan100", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 调整份额会产生费用 的本地化字符串。
    /// </summary>
    public static string Res_RccWarnTips {
        get {
            return ResourceManager.GetString("Res_RccWarnTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 是否清仓 的本地化字符串。
    /// </summary>
    public static string Res_RccWarnTips1 {
        get {
            return ResourceManager.GetString("Res_RccWarnTips1", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 准备调整 的本地化字符串。
    /// </summary>
    public static string Res_ReadyToAdjust {
        get {
            return ResourceManager.GetString("Res_ReadyToAdjust", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 准备清仓 的本地化字符串。
    /// </summary>
    public static string Res_ReadyToClose {
        get {
            return ResourceManager.GetString("Res_ReadyToClose", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 实现盈亏 的本地化字符串。
    /// </summary>
    public static string Res_RealizedProfitAndLoss {
        get {
            return ResourceManager.GetString("Res_RealizedProfitAndLoss", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 实时保证金 的本地化字符串。
    /// </summary>
    public static string Res_RealTimeMargin {
        get {
            return ResourceManager.GetString("Res_RealTimeMargin", resourceCulture);
        }
    }
    
    /// <summary>
    ///   用于查找 {0} 的相似本地化字符串。
    /// </summary>
    public static string Res_RealTimeRedemptionPercentage {
        get {
            return ResourceManager.GetString("Res_RealTimeRedemptionPercentage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 实时赎回数量 的本地化字符串。
    /// </summary>
    public static string Res_RealTimeRedemptionQuantity {
        get {
            return ResourceManager.GetString("Res_RealTimeRedemptionQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 实时风险等级 的本地化字符串。
    /// </summary>
    public static string Res_RealTimeRiskLevel {
        get {
            return ResourceManager.GetString("Res_RealTimeRiskLevel", resourceCulture);
        }
    }
    
    /// <summary>
    ///   用于查找 {0} 的相似本地化字符串。
    /// </summary>
    public static string Res_RealTimeSubscriptionPercentage {
        get {
            return ResourceManager.GetString("Res_RealTimeSubscriptionPercentage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 实时包销数量 的本地化字符串。
    /// </summary>
    public static string Res_RealTimeSubscriptionQuantity {
        get {
            return ResourceManager.GetString("Res_RealTimeSubscriptionQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 提前还款原因 的本地化字符串。
    /// </summary>
    public static string Res_ReasonForEarlyRepayment {
        get {
            return ResourceManager.GetString("Res_ReasonForEarlyRepayment", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 调仓 的本地化字符串。
    /// </summary>
    public static string Res_Rebalancing {
        get {
            return ResourceManager.GetString("Res_Rebalancing", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 仓位调动请先设置组合币种 的本地化字符串。
    /// </summary>
    public static string Res_RebalancingTips {
        get {
            return ResourceManager.GetString("Res_RebalancingTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 返点金额必须大于0，请重新输入! 的本地化字符串。
    /// </summary>
    public static string Res_ReboundAmountShouldBeGreaterThan0 {
        get {
            return ResourceManager.GetString("Res_ReboundAmountShouldBeGreaterThan0", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 回弹量 的本地化字符串。
    /// </summary>
    public static string Res_ReboundVolume {
        get {
            return ResourceManager.GetString("Res_ReboundVolume", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 回弹量类型 的本地化字符串。
    /// </summary>
    public static string Res_ReboundVolumeType {
        get {
            return ResourceManager.GetString("Res_ReboundVolumeType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已收到 的本地化字符串。
    /// </summary>
    public static string Res_Received {
        get {
            return ResourceManager.GetString("Res_Received", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 近期新闻 的本地化字符串。
    /// </summary>
    public static string Res_RecentNews {
        get {
            return ResourceManager.GetString("Res_RecentNews", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 推荐股 的本地化字符串。
    /// </summary>
    public static string Res_Recommendedstock {
        get {
            return ResourceManager.GetString("Res_Recommendedstock", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 记录 的本地化字符串。
    /// </summary>
    public static string Res_Record {
        get {
            return ResourceManager.GetString("Res_Record", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 恢复 的本地化字符串。
    /// </summary>
    public static string Res_Recovery {
        get {
            return ResourceManager.GetString("Res_Recovery", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 恢复的历史策略： 的本地化字符串。
    /// </summary>
    public static string Res_RecoveryHistoryStrategy_ {
        get {
            return ResourceManager.GetString("Res_RecoveryHistoryStrategy_", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 浮亏起点 的本地化字符串。
    /// </summary>
    public static string Res_RedAreaInList {
        get {
            return ResourceManager.GetString("Res_RedAreaInList", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 赎回 的本地化字符串。
    /// </summary>
    public static string Res_Redeem {
        get {
            return ResourceManager.GetString("Res_Redeem", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 赎回份额 的本地化字符串。
    /// </summary>
    public static string Res_RedeemedShares {
        get {
            return ResourceManager.GetString("Res_RedeemedShares", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 赎回上限 的本地化字符串。
    /// </summary>
    public static string Res_RedemptionCap {
        get {
            return ResourceManager.GetString("Res_RedemptionCap", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 转单后确认购买，需单独确认本次赎回金额是否超出当日可以转单金额的20% 的本地化字符串。
    /// </summary>
    public static string Res_Redemptionlimitconfirmpurchase {
        get {
            return ResourceManager.GetString("Res_Redemptionlimitconfirmpurchase", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 赎回限额不能为空! 的本地化字符串。
    /// </summary>
    public static string Res_RedemptionlimitemptyTips {
        get {
            return ResourceManager.GetString("Res_RedemptionlimitemptyTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 只允许股票卖出，不允许融券卖出！ 的本地化字符串。
    /// </summary>
    public static string Res_RedemptionOnlyAllowed {
        get {
            return ResourceManager.GetString("Res_RedemptionOnlyAllowed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 赎回单位 的本地化字符串。
    /// </summary>
    public static string Res_RedemptionUnit {
        get {
            return ResourceManager.GetString("Res_RedemptionUnit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重新下载 的本地化字符串。
    /// </summary>
    public static string Res_ReDownload {
        get {
            return ResourceManager.GetString("Res_ReDownload", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 理论减持市值 的本地化字符串。
    /// </summary>
    public static string Res_ReducedMarketValueEstimated {
        get {
            return ResourceManager.GetString("Res_ReducedMarketValueEstimated", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减仓份额 的本地化字符串。
    /// </summary>
    public static string Res_ReduceOnePositionSize {
        get {
            return ResourceManager.GetString("Res_ReduceOnePositionSize", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减仓份额必须大于0! 的本地化字符串。
    /// </summary>
    public static string Res_ReduceOnePositionTips {
        get {
            return ResourceManager.GetString("Res_ReduceOnePositionTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减持股数 的本地化字符串。
    /// </summary>
    public static string Res_ReduceOneSharesInListedCompany {
        get {
            return ResourceManager.GetString("Res_ReduceOneSharesInListedCompany", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减持比例 的本地化字符串。
    /// </summary>
    public static string Res_ReduceRatio {
        get {
            return ResourceManager.GetString("Res_ReduceRatio", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 0-99 的本地化字符串。
    /// </summary>
    public static string Res_ReduceRatio_Percentage {
        get {
            return ResourceManager.GetString("Res_ReduceRatio_Percentage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减价 的本地化字符串。
    /// </summary>
    public static string Res_ReduceThePrice {
        get {
            return ResourceManager.GetString("Res_ReduceThePrice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减持量 的本地化字符串。
    /// </summary>
    public static string Res_ReducingQuantity {
        get {
            return ResourceManager.GetString("Res_ReducingQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 0-99 的本地化字符串。
    /// </summary>
    public static string Res_ReducingRatio_Percentage {
        get {
            return ResourceManager.GetString("Res_ReducingRatio_Percentage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 扣减金额(元) 的本地化字符串。
    /// </summary>
    public static string Res_ReductionAmountYuan {
        get {
            return ResourceManager.GetString("Res_ReductionAmountYuan", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 成交量减仓比率 的本地化字符串。
    /// </summary>
    public static string Res_ReductionRatioOfSealSheet {
        get {
            return ResourceManager.GetString("Res_ReductionRatioOfSealSheet", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 减持策略 的本地化字符串。
    /// </summary>
    public static string Res_ReductionStrategy_JianChiCeLue {
        get {
            return ResourceManager.GetString("Res_ReductionStrategy_JianChiCeLue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考金额 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceAmount {
        get {
            return ResourceManager.GetString("Res_ReferenceAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考金额(买入) 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceAmountPurchase {
        get {
            return ResourceManager.GetString("Res_ReferenceAmountPurchase", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考金额(买入) 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceAmountPurchase_CanKaoJinEMaiRu {
        get {
            return ResourceManager.GetString("Res_ReferenceAmountPurchase_CanKaoJinEMaiRu", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考市值 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceMarketValue {
        get {
            return ResourceManager.GetString("Res_ReferenceMarketValue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考价格 的本地化字符串。
    /// </summary>
    public static string Res_ReferencePrice {
        get {
            return ResourceManager.GetString("Res_ReferencePrice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考价格 的本地化字符串。
    /// </summary>
    public static string Res_ReferencePrice_CanKaoJiaGe {
        get {
            return ResourceManager.GetString("Res_ReferencePrice_CanKaoJiaGe", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考盈亏 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceProfitAndLoss {
        get {
            return ResourceManager.GetString("Res_ReferenceProfitAndLoss", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考盈亏(美元) 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceProfitAndLossUSD {
        get {
            return ResourceManager.GetString("Res_ReferenceProfitAndLossUSD", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考占比 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceRatio {
        get {
            return ResourceManager.GetString("Res_ReferenceRatio", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 参考使用*{0}费 的本地化字符串。
    /// </summary>
    public static string Res_ReferenceToExpensesIncurred {
        get {
            return ResourceManager.GetString("Res_ReferenceToExpensesIncurred", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 补仓 的本地化字符串。
    /// </summary>
    public static string Res_Refill {
        get {
            return ResourceManager.GetString("Res_Refill", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 刷新 的本地化字符串。
    /// </summary>
    public static string Res_Refresh {
        get {
            return ResourceManager.GetString("Res_Refresh", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 刷新预估授权资信信息 的本地化字符串。
    /// </summary>
    public static string Res_RefreshAuthorizationInformation {
        get {
            return ResourceManager.GetString("Res_RefreshAuthorizationInformation", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 刷新持仓 的本地化字符串。
    /// </summary>
    public static string Res_RefreshPositionHolding {
        get {
            return ResourceManager.GetString("Res_RefreshPositionHolding", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 刷新时间 的本地化字符串。
    /// </summary>
    public static string Res_RefreshTime {
        get {
            return ResourceManager.GetString("Res_RefreshTime", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 缓存到本地时，刷新缓存以提高历史成交数据的加载速度!! 的本地化字符串。
    /// </summary>
    public static string Res_RefreshToBoostLoadSpeed {
        get {
            return ResourceManager.GetString("Res_RefreshToBoostLoadSpeed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒收 的本地化字符串。
    /// </summary>
    public static string Res_Refuse {
        get {
            return ResourceManager.GetString("Res_Refuse", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝金额不是有效的数值 的本地化字符串。
    /// </summary>
    public static string Res_RejectAmountNotValidTip {
        get {
            return ResourceManager.GetString("Res_RejectAmountNotValidTip", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已被拒收 的本地化字符串。
    /// </summary>
    public static string Res_Rejected {
        get {
            return ResourceManager.GetString("Res_Rejected", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝 的本地化字符串。
    /// </summary>
    public static string Res_Rejection {
        get {
            return ResourceManager.GetString("Res_Rejection", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝比例 的本地化字符串。
    /// </summary>
    public static string Res_RejectionRatio {
        get {
            return ResourceManager.GetString("Res_RejectionRatio", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝比例达到上限 的本地化字符串。
    /// </summary>
    public static string Res_RejectionRatioReachesTheUpperLimit {
        get {
            return ResourceManager.GetString("Res_RejectionRatioReachesTheUpperLimit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝次数 的本地化字符串。
    /// </summary>
    public static string Res_RejectionTimes {
        get {
            return ResourceManager.GetString("Res_RejectionTimes", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝次数达到上限 的本地化字符串。
    /// </summary>
    public static string Res_RejectionTimesReachedTheUpperLimit {
        get {
            return ResourceManager.GetString("Res_RejectionTimesReachedTheUpperLimit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝数量 的本地化字符串。
    /// </summary>
    public static string Res_RejectQuantity {
        get {
            return ResourceManager.GetString("Res_RejectQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拒绝数量不是有效的数值 的本地化字符串。
    /// </summary>
    public static string Res_RejectQuantityNotValidTip {
        get {
            return ResourceManager.GetString("Res_RejectQuantityNotValidTip", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 人工委托，需要拒单的最大委托金额设置拒单的最大委托金额 的本地化字符串。
    /// </summary>
    public static string Res_RejectTheMaximumCommissionAmountForManualCommissionSetTheMaximumCommissionAmountThatNeedsToBeRejected {
        get {
            return ResourceManager.GetString("Res_RejectTheMaximumCommissionAmountForManualCommissionSetTheMaximumCommissionAmountThatNeedsToBeRejected", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 人工委托，需要拒单的最大委托数量设置拒单的最大委托数量 的本地化字符串。
    /// </summary>
    public static string Res_RejectTheMaximumCommissionQuantityForManualCommissionSetTheMaximumCommissionQuantityThatNeedsToBeRejected {
        get {
            return ResourceManager.GetString("Res_RejectTheMaximumCommissionQuantityForManualCommissionSetTheMaximumCommissionQuantityTh" +
                    "atNeedsToBeRejected", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 关联刷新： 的本地化字符串。
    /// </summary>
    public static string Res_RelatedFlush {
        get {
            return ResourceManager.GetString("Res_RelatedFlush", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 相对昨收价格涨跌 的本地化字符串。
    /// </summary>
    public static string Res_RelativeToYesterdayPriceOffset {
        get {
            return ResourceManager.GetString("Res_RelativeToYesterdayPriceOffset", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 释放 的本地化字符串。
    /// </summary>
    public static string Res_Release {
        get {
            return ResourceManager.GetString("Res_Release", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 刷新 的本地化字符串。
    /// </summary>
    public static string Res_Reload {
        get {
            return ResourceManager.GetString("Res_Reload", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 卖券还款充张剩余金额 的本地化字符串。
    /// </summary>
    public static string Res_RemainingAmountFromSecuritiesLendingSales {
        get {
            return ResourceManager.GetString("Res_RemainingAmountFromSecuritiesLendingSales", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合约剩余合同金额 的本地化字符串。
    /// </summary>
    public static string Res_RemainingContractAmount {
        get {
            return ResourceManager.GetString("Res_RemainingContractAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合同剩余利息 的本地化字符串。
    /// </summary>
    public static string Res_RemainingInterestOnTheContract {
        get {
            return ResourceManager.GetString("Res_RemainingInterestOnTheContract", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合约剩余其他费用 的本地化字符串。
    /// </summary>
    public static string Res_RemainingOtherFeesInTheContract {
        get {
            return ResourceManager.GetString("Res_RemainingOtherFeesInTheContract", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合约剩余罚息 的本地化字符串。
    /// </summary>
    public static string Res_RemainingPenaltyInterestOnTheContract {
        get {
            return ResourceManager.GetString("Res_RemainingPenaltyInterestOnTheContract", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合约剩余本金 的本地化字符串。
    /// </summary>
    public static string Res_RemainingPrincipalOfTheContract {
        get {
            return ResourceManager.GetString("Res_RemainingPrincipalOfTheContract", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 合约剩余数量 的本地化字符串。
    /// </summary>
    public static string Res_RemainingQuantityOfContract {
        get {
            return ResourceManager.GetString("Res_RemainingQuantityOfContract", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 剩余待成交数量金额 的本地化字符串。
    /// </summary>
    public static string Res_RemainingTargetQuantityAmount {
        get {
            return ResourceManager.GetString("Res_RemainingTargetQuantityAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 备注修改失败 的本地化字符串。
    /// </summary>
    public static string Res_RemarkModificationFailed {
        get {
            return ResourceManager.GetString("Res_RemarkModificationFailed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 备注 的本地化字符串。
    /// </summary>
    public static string Res_Remarks {
        get {
            return ResourceManager.GetString("Res_Remarks", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 记住账号 的本地化字符串。
    /// </summary>
    public static string Res_RememberAccountNo {
        get {
            return ResourceManager.GetString("Res_RememberAccountNo", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 提醒 的本地化字符串。
    /// </summary>
    public static string Res_Remind {
        get {
            return ResourceManager.GetString("Res_Remind", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 提醒加码手数 的本地化字符串。
    /// </summary>
    public static string Res_RemindAccumulationHand {
        get {
            return ResourceManager.GetString("Res_RemindAccumulationHand", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 提醒级别 的本地化字符串。
    /// </summary>
    public static string Res_ReminderLevel {
        get {
            return ResourceManager.GetString("Res_ReminderLevel", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 提醒方式 的本地化字符串。
    /// </summary>
    public static string Res_ReminderMethod {
        get {
            return ResourceManager.GetString("Res_ReminderMethod", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 尾差 的本地化字符串。
    /// </summary>
    public static string Res_Remnant {
        get {
            return ResourceManager.GetString("Res_Remnant", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 移除 的本地化字符串。
    /// </summary>
    public static string Res_Remove {
        get {
            return ResourceManager.GetString("Res_Remove", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 删除账户 的本地化字符串。
    /// </summary>
    public static string Res_RemoveAccount {
        get {
            return ResourceManager.GetString("Res_RemoveAccount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 移出自选股票 的本地化字符串。
    /// </summary>
    public static string Res_RemoveFromOptionalShares {
        get {
            return ResourceManager.GetString("Res_RemoveFromOptionalShares", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 删除标的 的本地化字符串。
    /// </summary>
    public static string Res_RemoveSubjectMatter {
        get {
            return ResourceManager.GetString("Res_RemoveSubjectMatter", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 还 的本地化字符串。
    /// </summary>
    public static string Res_Repay {
        get {
            return ResourceManager.GetString("Res_Repay", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 按金额还款 的本地化字符串。
    /// </summary>
    public static string Res_RepaymentAccordingToTheAmount {
        get {
            return ResourceManager.GetString("Res_RepaymentAccordingToTheAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 还款金额 的本地化字符串。
    /// </summary>
    public static string Res_RepaymentAmount {
        get {
            return ResourceManager.GetString("Res_RepaymentAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 卖券还款 的本地化字符串。
    /// </summary>
    public static string Res_RepaymentBySellingBonds {
        get {
            return ResourceManager.GetString("Res_RepaymentBySellingBonds", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 还款导入模板 的本地化字符串。
    /// </summary>
    public static string Res_RepaymentImportTemplate {
        get {
            return ResourceManager.GetString("Res_RepaymentImportTemplate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 还款方式 的本地化字符串。
    /// </summary>
    public static string Res_RepaymentMethod {
        get {
            return ResourceManager.GetString("Res_RepaymentMethod", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重复撤销次数达到上限 的本地化字符串。
    /// </summary>
    public static string Res_RepeatedCancellationTimesReachedTheUpperLimit {
        get {
            return ResourceManager.GetString("Res_RepeatedCancellationTimesReachedTheUpperLimit", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 被替代 的本地化字符串。
    /// </summary>
    public static string Res_Replaced {
        get {
            return ResourceManager.GetString("Res_Replaced", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 替代金额 的本地化字符串。
    /// </summary>
    public static string Res_ReplacementAmount {
        get {
            return ResourceManager.GetString("Res_ReplacementAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 替代价格类型为现价或对手方一档时，需要填写价格偏移 的本地化字符串。
    /// </summary>
    public static string Res_ReplacePriceOrOffset {
        get {
            return ResourceManager.GetString("Res_ReplacePriceOrOffset", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 替代价格类型 的本地化字符串。
    /// </summary>
    public static string Res_ReplacePriceType {
        get {
            return ResourceManager.GetString("Res_ReplacePriceType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 取消并重报 的本地化字符串。
    /// </summary>
    public static string Res_ReplaceReject {
        get {
            return ResourceManager.GetString("Res_ReplaceReject", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 补单价格 的本地化字符串。
    /// </summary>
    public static string Res_ReplenishmentPriceType {
        get {
            return ResourceManager.GetString("Res_ReplenishmentPriceType", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 回购初始值 的本地化字符串。
    /// </summary>
    public static string Res_RepoMarketValue {
        get {
            return ResourceManager.GetString("Res_RepoMarketValue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已申报 的本地化字符串。
    /// </summary>
    public static string Res_Reported {
        get {
            return ResourceManager.GetString("Res_Reported", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 查询EqdContractList应答错误 的本地化字符串。
    /// </summary>
    public static string Res_RequestEqdContractListError {
        get {
            return ResourceManager.GetString("Res_RequestEqdContractListError", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 请求中，请稍候... 的本地化字符串。
    /// </summary>
    public static string Res_RequestPleaseWait_Ellipsis {
        get {
            return ResourceManager.GetString("Res_RequestPleaseWait_Ellipsis", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 所需现金替代金额描述 的本地化字符串。
    /// </summary>
    public static string Res_RequiredCashSubstitutionAmountDesc {
        get {
            return ResourceManager.GetString("Res_RequiredCashSubstitutionAmountDesc", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已撤 的本地化字符串。
    /// </summary>
    public static string Res_Rescinded {
        get {
            return ResourceManager.GetString("Res_Rescinded", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重新发送 的本地化字符串。
    /// </summary>
    public static string Res_Resend {
        get {
            return ResourceManager.GetString("Res_Resend", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 目标证券的预约 的本地化字符串。
    /// </summary>
    public static string Res_Reservationoftargetsecurities {
        get {
            return ResourceManager.GetString("Res_Reservationoftargetsecurities", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 预留库存 的本地化字符串。
    /// </summary>
    public static string Res_ReserveWarehouse {
        get {
            return ResourceManager.GetString("Res_ReserveWarehouse", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重置 的本地化字符串。
    /// </summary>
    public static string Res_Reset {
        get {
            return ResourceManager.GetString("Res_Reset", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 复位≫ 的本地化字符串。
    /// </summary>
    public static string Res_Reset_FuWei {
        get {
            return ResourceManager.GetString("Res_Reset_FuWei", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重置交易密码 的本地化字符串。
    /// </summary>
    public static string Res_ResetPassword {
        get {
            return ResourceManager.GetString("Res_ResetPassword", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重置交易密码为原始密码,点击确定后需要重新输入交易密码. 的本地化字符串。
    /// </summary>
    public static string Res_ResetPasswordTips {
        get {
            return ResourceManager.GetString("Res_ResetPasswordTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 居住证 的本地化字符串。
    /// </summary>
    public static string Res_ResidenceBooklet {
        get {
            return ResourceManager.GetString("Res_ResidenceBooklet", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 剩余指令 的本地化字符串。
    /// </summary>
    public static string Res_ResidualInstruction {
        get {
            return ResourceManager.GetString("Res_ResidualInstruction", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 剩余市值申代 的本地化字符串。
    /// </summary>
    public static string Res_ResidualMarketValueSubstitution {
        get {
            return ResourceManager.GetString("Res_ResidualMarketValueSubstitution", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 立刻重启 的本地化字符串。
    /// </summary>
    public static string Res_RestartNow {
        get {
            return ResourceManager.GetString("Res_RestartNow", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 恢复默认参数 的本地化字符串。
    /// </summary>
    public static string Res_RestoreDefaultParameters {
        get {
            return ResourceManager.GetString("Res_RestoreDefaultParameters", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 恢复默认窗口 的本地化字符串。
    /// </summary>
    public static string Res_RestoreWindow {
        get {
            return ResourceManager.GetString("Res_RestoreWindow", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 限制申购市场 的本地化字符串。
    /// </summary>
    public static string Res_RestrictedSubscriptionMarket {
        get {
            return ResourceManager.GetString("Res_RestrictedSubscriptionMarket", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 结果检测 的本地化字符串。
    /// </summary>
    public static string Res_ResultDetection {
        get {
            return ResourceManager.GetString("Res_ResultDetection", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 继续执行/重新规划剩余剩余参数 的本地化字符串。
    /// </summary>
    public static string Res_ResumeExecutionRePlanTheResidualParameters {
        get {
            return ResourceManager.GetString("Res_ResumeExecutionRePlanTheResidualParameters", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 继续执行历史消费额消费序列历史数据 的本地化字符串。
    /// </summary>
    public static string Res_ResumeHistoricalFirmOffer {
        get {
            return ResourceManager.GetString("Res_ResumeHistoricalFirmOffer", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 继续执行 的本地化字符串。
    /// </summary>
    public static string Res_ResumeRun {
        get {
            return ResourceManager.GetString("Res_ResumeRun", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 继续执行 的本地化字符串。
    /// </summary>
    public static string Res_ResumptionOfExecution {
        get {
            return ResourceManager.GetString("Res_ResumptionOfExecution", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 重试… 的本地化字符串。
    /// </summary>
    public static string Res_Retry {
        get {
            return ResourceManager.GetString("Res_Retry", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 返回≫ 的本地化字符串。
    /// </summary>
    public static string Res_Return_FanHui {
        get {
            return ResourceManager.GetString("Res_Return_FanHui", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 返还申请已提交 的本地化字符串。
    /// </summary>
    public static string Res_ReturnApplicationSubmitted {
        get {
            return ResourceManager.GetString("Res_ReturnApplicationSubmitted", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 笔还款 的本地化字符串。
    /// </summary>
    public static string Res_ReturnByPen {
        get {
            return ResourceManager.GetString("Res_ReturnByPen", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 归还类别 的本地化字符串。
    /// </summary>
    public static string Res_ReturnCategory {
        get {
            return ResourceManager.GetString("Res_ReturnCategory", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 归还日期 的本地化字符串。
    /// </summary>
    public static string Res_ReturnDate {
        get {
            return ResourceManager.GetString("Res_ReturnDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 约定归还日期 的本地化字符串。
    /// </summary>
    public static string Res_ReturnDueDate {
        get {
            return ResourceManager.GetString("Res_ReturnDueDate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已归还利息 的本地化字符串。
    /// </summary>
    public static string Res_ReturnedInterest {
        get {
            return ResourceManager.GetString("Res_ReturnedInterest", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 归还成功 的本地化字符串。
    /// </summary>
    public static string Res_ReturnedSuccessfully {
        get {
            return ResourceManager.GetString("Res_ReturnedSuccessfully", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 返还冻结金额 的本地化字符串。
    /// </summary>
    public static string Res_ReturnFrozenAmount {
        get {
            return ResourceManager.GetString("Res_ReturnFrozenAmount", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 返还冻结数量 的本地化字符串。
    /// </summary>
    public static string Res_ReturnFrozenQuantity {
        get {
            return ResourceManager.GetString("Res_ReturnFrozenQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 返还单信息 的本地化字符串。
    /// </summary>
    public static string Res_Returninformation {
        get {
            return ResourceManager.GetString("Res_Returninformation", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 还款顺序 的本地化字符串。
    /// </summary>
    public static string Res_ReturnInOrder {
        get {
            return ResourceManager.GetString("Res_ReturnInOrder", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 归还列表 的本地化字符串。
    /// </summary>
    public static string Res_ReturnList {
        get {
            return ResourceManager.GetString("Res_ReturnList", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 冻结资金返还 的本地化字符串。
    /// </summary>
    public static string Res_ReturnOfFrozenFunds {
        get {
            return ResourceManager.GetString("Res_ReturnOfFrozenFunds", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 证券保证金返还 的本地化字符串。
    /// </summary>
    public static string Res_ReturnOfSecurityBonds {
        get {
            return ResourceManager.GetString("Res_ReturnOfSecurityBonds", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 归还数量 的本地化字符串。
    /// </summary>
    public static string Res_ReturnQuantity {
        get {
            return ResourceManager.GetString("Res_ReturnQuantity", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 逆转买入幅度 的本地化字符串。
    /// </summary>
    public static string Res_ReversalBuyAmplitude {
        get {
            return ResourceManager.GetString("Res_ReversalBuyAmplitude", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 反向 的本地化字符串。
    /// </summary>
    public static string Res_Reverse {
        get {
            return ResourceManager.GetString("Res_Reverse", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 反向公式 的本地化字符串。
    /// </summary>
    public static string Res_ReverseFormula {
        get {
            return ResourceManager.GetString("Res_ReverseFormula", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 时间序反转 的本地化字符串。
    /// </summary>
    public static string Res_ReverseTimeOrder {
        get {
            return ResourceManager.GetString("Res_ReverseTimeOrder", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 逆向交易方向 的本地化字符串。
    /// </summary>
    public static string Res_ReverseTradeDirection {
        get {
            return ResourceManager.GetString("Res_ReverseTradeDirection", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 已复核 的本地化字符串。
    /// </summary>
    public static string Res_Reviewed {
        get {
            return ResourceManager.GetString("Res_Reviewed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 复核失败 的本地化字符串。
    /// </summary>
    public static string Res_Reviewfailed {
        get {
            return ResourceManager.GetString("Res_Reviewfailed", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 撤单进行中 的本地化字符串。
    /// </summary>
    public static string Res_Revocationinprogress {
        get {
            return ResourceManager.GetString("Res_Revocationinprogress", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 权益 的本地化字符串。
    /// </summary>
    public static string Res_RightsAndInterests {
        get {
            return ResourceManager.GetString("Res_RightsAndInterests", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 配股 的本地化字符串。
    /// </summary>
    public static string Res_RightsIssue {
        get {
            return ResourceManager.GetString("Res_RightsIssue", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 可转债配售 的本地化字符串。
    /// </summary>
    public static string Res_RightsIssueWithDebt {
        get {
            return ResourceManager.GetString("Res_RightsIssueWithDebt", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 上涨 的本地化字符串。
    /// </summary>
    public static string Res_Rise {
        get {
            return ResourceManager.GetString("Res_Rise", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 近半年涨跌 的本地化字符串。
    /// </summary>
    public static string Res_RiseAndFallInThePast6Months {
        get {
            return ResourceManager.GetString("Res_RiseAndFallInThePast6Months", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 上涨幅度 的本地化字符串。
    /// </summary>
    public static string Res_RiseIncrement {
        get {
            return ResourceManager.GetString("Res_RiseIncrement", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 上涨幅度（组数） 的本地化字符串。
    /// </summary>
    public static string Res_RiseIncrementGroupingSetup {
        get {
            return ResourceManager.GetString("Res_RiseIncrementGroupingSetup", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 深度开启：其涨跌幅若在此范围内，则会触发提醒，设置默认100为不触发提醒 的本地化字符串。
    /// </summary>
    public static string Res_RiseThreshold {
        get {
            return ResourceManager.GetString("Res_RiseThreshold", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 (0-99] 的本地化字符串。
    /// </summary>
    public static string Res_RiseThreshold_Format {
        get {
            return ResourceManager.GetString("Res_RiseThreshold_Format", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 (0-100] 的本地化字符串。
    /// </summary>
    public static string Res_RiseThreshold_ZhangFuYuZhi {
        get {
            return ResourceManager.GetString("Res_RiseThreshold_ZhangFuYuZhi", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 上涨到止盈价 的本地化字符串。
    /// </summary>
    public static string Res_RiseToTakeProfitPrice {
        get {
            return ResourceManager.GetString("Res_RiseToTakeProfitPrice", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 浮盈结束 的本地化字符串。
    /// </summary>
    public static string Res_RisingRange {
        get {
            return ResourceManager.GetString("Res_RisingRange", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 拉升 的本地化字符串。
    /// </summary>
    public static string Res_RisingTrendWhenThePriceOfTheMonitoringObjectRisesMoreThanCertain {
        get {
            return ResourceManager.GetString("Res_RisingTrendWhenThePriceOfTheMonitoringObjectRisesMoreThanCertain", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风控指标 的本地化字符串。
    /// </summary>
    public static string Res_RiskControlIndex {
        get {
            return ResourceManager.GetString("Res_RiskControlIndex", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风控指标 的本地化字符串。
    /// </summary>
    public static string Res_RiskControlIndexOf {
        get {
            return ResourceManager.GetString("Res_RiskControlIndexOf", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风控消息 的本地化字符串。
    /// </summary>
    public static string Res_RiskControlMessage {
        get {
            return ResourceManager.GetString("Res_RiskControlMessage", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风控扫单 的本地化字符串。
    /// </summary>
    public static string Res_RiskControlOfSweepTransaction {
        get {
            return ResourceManager.GetString("Res_RiskControlOfSweepTransaction", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风险控制参数 的本地化字符串。
    /// </summary>
    public static string Res_RiskControlParameters {
        get {
            return ResourceManager.GetString("Res_RiskControlParameters", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风险程度 的本地化字符串。
    /// </summary>
    public static string Res_RiskDegree {
        get {
            return ResourceManager.GetString("Res_RiskDegree", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风险披露 的本地化字符串。
    /// </summary>
    public static string Res_RiskDisclosure {
        get {
            return ResourceManager.GetString("Res_RiskDisclosure", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 无风险利率=无风险利率 的本地化字符串。
    /// </summary>
    public static string Res_RiskFreeInterestRateDesc {
        get {
            return ResourceManager.GetString("Res_RiskFreeInterestRateDesc", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风险等级 的本地化字符串。
    /// </summary>
    public static string Res_RiskGradeTips {
        get {
            return ResourceManager.GetString("Res_RiskGradeTips", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风控管理 的本地化字符串。
    /// </summary>
    public static string Res_RiskManager {
        get {
            return ResourceManager.GetString("Res_RiskManager", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风险利率%，市场交易时间内的校对 的本地化字符串。
    /// </summary>
    public static string Res_RiskRate {
        get {
            return ResourceManager.GetString("Res_RiskRate", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 风控设置 的本地化字符串。
    /// </summary>
    public static string Res_RiskSetting {
        get {
            return ResourceManager.GetString("Res_RiskSetting", resourceCulture);
        }
    }
}
