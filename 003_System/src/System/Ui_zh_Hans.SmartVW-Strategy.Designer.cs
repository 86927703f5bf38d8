namespace System {
    public partial class Ui_zh_Hans {
        
        /// <summary>
        ///   查找类似 智能定价算法 的本地化字符串。
        /// </summary>
        public static string Res_SmartVWAPAlgo {
            get {
                return ResourceManager.GetString("Res_SmartVWAPAlgo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 平滑 的本地化字符串。
        /// </summary>
        public static string Res_Smooth {
            get {
                return ResourceManager.GetString("Res_Smooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 快照匹配 的本地化字符串。
        /// </summary>
        public static string Res_SnapshotMatching {
            get {
                return ResourceManager.GetString("Res_SnapshotMatching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 狙击算法 的本地化字符串。
        /// </summary>
        public static string Res_SniperAlgo {
            get {
                return ResourceManager.GetString("Res_SniperAlgo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 社保股东账户 的本地化字符串。
        /// </summary>
        public static string Res_SocialGroups {
            get {
                return ResourceManager.GetString("Res_SocialGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 社保号码 的本地化字符串。
        /// </summary>
        public static string Res_SocialSecurityNumber {
            get {
                return ResourceManager.GetString("Res_SocialSecurityNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 软件更新 的本地化字符串。
        /// </summary>
        public static string Res_SoftwareUpdate {
            get {
                return ResourceManager.GetString("Res_SoftwareUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 软键盘enter回车键 的本地化字符串。
        /// </summary>
        public static string Res_SoftKeyboard {
            get {
                return ResourceManager.GetString("Res_SoftKeyboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 软件有更新 的本地化字符串。
        /// </summary>
        public static string Res_SoftwareUpdate_RuanJianYouGengXin {
            get {
                return ResourceManager.GetString("Res_SoftwareUpdate_RuanJianYouGengXin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 卖均价 的本地化字符串。
        /// </summary>
        public static string Res_SoldAvgPrice {
            get {
                return ResourceManager.GetString("Res_SoldAvgPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 当日卖现价 的本地化字符串。
        /// </summary>
        public static string Res_SoldOnTheSameDay {
            get {
                return ResourceManager.GetString("Res_SoldOnTheSameDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 组合排序 的本地化字符串。
        /// </summary>
        public static string Res_SortByCombination {
            get {
                return ResourceManager.GetString("Res_SortByCombination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 名称排序 的本地化字符串。
        /// </summary>
        public static string Res_SortByName {
            get {
                return ResourceManager.GetString("Res_SortByName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 状态排序 的本地化字符串。
        /// </summary>
        public static string Res_SortByStatus {
            get {
                return ResourceManager.GetString("Res_SortByStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 时间排序 的本地化字符串。
        /// </summary>
        public static string Res_SortByTime {
            get {
                return ResourceManager.GetString("Res_SortByTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 来源 的本地化字符串。
        /// </summary>
        public static string Res_Source {
            get {
                return ResourceManager.GetString("Res_Source", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 来源ID 的本地化字符串。
        /// </summary>
        public static string Res_SourceID {
            get {
                return ResourceManager.GetString("Res_SourceID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 南向港股通可取金额 的本地化字符串。
        /// </summary>
        public static string Res_SouthboundStockConnectAvailableCashBalance {
            get {
                return ResourceManager.GetString("Res_SouthboundStockConnectAvailableCashBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊 的本地化字符串。
        /// </summary>
        public static string Res_Special {
            get {
                return ResourceManager.GetString("Res_Special", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊配售持仓 的本地化字符串。
        /// </summary>
        public static string Res_SpecialBusinessPosition {
            get {
                return ResourceManager.GetString("Res_SpecialBusinessPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊融券归还 的本地化字符串。
        /// </summary>
        public static string Res_SpecialFinancingReturn {
            get {
                return ResourceManager.GetString("Res_SpecialFinancingReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊限价挂单 的本地化字符串。
        /// </summary>
        public static string Res_SpecialLimitOrder {
            get {
                return ResourceManager.GetString("Res_SpecialLimitOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊参与 的本地化字符串。
        /// </summary>
        public static string Res_SpecialParticipation {
            get {
                return ResourceManager.GetString("Res_SpecialParticipation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊头寸分配失败 的本地化字符串。
        /// </summary>
        public static string Res_Specialpositionallocationfailed {
            get {
                return ResourceManager.GetString("Res_Specialpositionallocationfailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊头寸划转 的本地化字符串。
        /// </summary>
        public static string Res_Specialpositiontransfer {
            get {
                return ResourceManager.GetString("Res_Specialpositiontransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊头寸划转成功 的本地化字符串。
        /// </summary>
        public static string Res_Specialpositiontransfersuccess {
            get {
                return ResourceManager.GetString("Res_Specialpositiontransfersuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊权证维持担保物归还 的本地化字符串。
        /// </summary>
        public static string Res_SpecialSecuritiesLendingForProducts {
            get {
                return ResourceManager.GetString("Res_SpecialSecuritiesLendingForProducts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 特殊融券归还 的本地化字符串。
        /// </summary>
        public static string Res_SpecialSecuritiesLendingReturn {
            get {
                return ResourceManager.GetString("Res_SpecialSecuritiesLendingReturn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定数量 的本地化字符串。
        /// </summary>
        public static string Res_SpecificedAmount {
            get {
                return ResourceManager.GetString("Res_SpecificedAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定价格 的本地化字符串。
        /// </summary>
        public static string Res_SpecificedPrice {
            get {
                return ResourceManager.GetString("Res_SpecificedPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定数量仅能应用于限价单 的本地化字符串。
        /// </summary>
        public static string Res_SpecifiedAmountCanOnlyApplyToLimitOrder {
            get {
                return ResourceManager.GetString("Res_SpecifiedAmountCanOnlyApplyToLimitOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定数量买入： 的本地化字符串。
        /// </summary>
        public static string Res_SpecifiedAmountToBuy {
            get {
                return ResourceManager.GetString("Res_SpecifiedAmountToBuy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定文件不存在： 的本地化字符串。
        /// </summary>
        public static string Res_SpecifiedFileDoseNotFound {
            get {
                return ResourceManager.GetString("Res_SpecifiedFileDoseNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定展期期限： 的本地化字符串。
        /// </summary>
        public static string Res_SpecifiedPeriodExtension {
            get {
                return ResourceManager.GetString("Res_SpecifiedPeriodExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定价格： 的本地化字符串。
        /// </summary>
        public static string Res_SpecifiedPrice {
            get {
                return ResourceManager.GetString("Res_SpecifiedPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 指定价格0或者现价1或者昨收价2高于成本价X元3内 的本地化字符串。
        /// </summary>
        public static string Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3 {
            get {
                return ResourceManager.GetString("Res_SpecifiedPrice0CurrentOffer1YesterdayPrice2AboveCostPriceYuan3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 请指定指令参数之间的空格 的本地化字符串。
        /// </summary>
        public static string Res_SpecifyCommandSpace {
            get {
                return ResourceManager.GetString("Res_SpecifyCommandSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 投机 的本地化字符串。
        /// </summary>
        public static string Res_Speculation {
            get {
                return ResourceManager.GetString("Res_Speculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 套期保值 的本地化字符串。
        /// </summary>
        public static string Res_SpeculationHedging {
            get {
                return ResourceManager.GetString("Res_SpeculationHedging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 新期账户设置为投机/套保持仓投机套保的标识字符 的本地化字符串。
        /// </summary>
        public static string Res_SpeculationHedgingMark {
            get {
                return ResourceManager.GetString("Res_SpeculationHedgingMark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 限速发送 的本地化字符串。
        /// </summary>
        public static string Res_SpeedLimitSending {
            get {
                return ResourceManager.GetString("Res_SpeedLimitSending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 进度速度 的本地化字符串。
        /// </summary>
        public static string Res_SpeedOfProgress {
            get {
                return ResourceManager.GetString("Res_SpeedOfProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 加速 的本地化字符串。
        /// </summary>
        public static string Res_SpeedUp {
            get {
                return ResourceManager.GetString("Res_SpeedUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 漏单 的本地化字符串。
        /// </summary>
        public static string Res_Spill {
            get {
                return ResourceManager.GetString("Res_Spill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分挂单 的本地化字符串。
        /// </summary>
        public static string Res_SpinOffOrder {
            get {
                return ResourceManager.GetString("Res_SpinOffOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分 的本地化字符串。
        /// </summary>
        public static string Res_Split {
            get {
                return ResourceManager.GetString("Res_Split", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分 的本地化字符串。
        /// </summary>
        public static string Res_Split_ChaiFen {
            get {
                return ResourceManager.GetString("Res_Split_ChaiFen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分和合并 的本地化字符串。
        /// </summary>
        public static string Res_SplitAndMerge {
            get {
                return ResourceManager.GetString("Res_SplitAndMerge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 将根据委托总量拆分成多个小单下单 的本地化字符串。
        /// </summary>
        public static string Res_SplitIntoMultipleOrdersAccordingToTheTotalEntrustedQuantity {
            get {
                return ResourceManager.GetString("Res_SplitIntoMultipleOrdersAccordingToTheTotalEntrustedQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分单 的本地化字符串。
        /// </summary>
        public static string Res_SplitOrder {
            get {
                return ResourceManager.GetString("Res_SplitOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分单模板 的本地化字符串。
        /// </summary>
        public static string Res_SplitOrderTemplate {
            get {
                return ResourceManager.GetString("Res_SplitOrderTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆单成交明细 的本地化字符串。
        /// </summary>
        public static string Res_SplitOrderTransactionDetails {
            get {
                return ResourceManager.GetString("Res_SplitOrderTransactionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分申报价格不能为0 的本地化字符串。
        /// </summary>
        public static string Res_SplitPriceOTC {
            get {
                return ResourceManager.GetString("Res_SplitPriceOTC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆单价格不能为0: 的本地化字符串。
        /// </summary>
        public static string Res_SplitPriceTips {
            get {
                return ResourceManager.GetString("Res_SplitPriceTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分数量 的本地化字符串。
        /// </summary>
        public static string Res_SplitQuantity {
            get {
                return ResourceManager.GetString("Res_SplitQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分数量应大于0 的本地化字符串。
        /// </summary>
        public static string Res_SplitQuantityMustBeGreaterThan0 {
            get {
                return ResourceManager.GetString("Res_SplitQuantityMustBeGreaterThan0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分状态 的本地化字符串。
        /// </summary>
        public static string Res_SplitStatus {
            get {
                return ResourceManager.GetString("Res_SplitStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 拆分操作 的本地化字符串。
        /// </summary>
        public static string Res_SplittingOperation {
            get {
                return ResourceManager.GetString("Res_SplittingOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 现货 的本地化字符串。
        /// </summary>
        public static string Res_Spot {
            get {
                return ResourceManager.GetString("Res_Spot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 现货市值 的本地化字符串。
        /// </summary>
        public static string Res_SpotMarketValue {
            get {
                return ResourceManager.GetString("Res_SpotMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 现货价(低的) 的本地化字符串。
        /// </summary>
        public static string Res_SpotPrice {
            get {
                return ResourceManager.GetString("Res_SpotPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 现货收益 的本地化字符串。
        /// </summary>
        public static string Res_SpotReturnRate {
            get {
                return ResourceManager.GetString("Res_SpotReturnRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 点差 的本地化字符串。
        /// </summary>
        public static string Res_SpreadPrice {
            get {
                return ResourceManager.GetString("Res_SpreadPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 单笔委托数量：最小 的本地化字符串。
        /// </summary>
        public static string Res_StackingQuantityOfSingleOrderHand {
            get {
                return ResourceManager.GetString("Res_StackingQuantityOfSingleOrderHand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 印花税 的本地化字符串。
        /// </summary>
        public static string Res_StampDuty {
            get {
                return ResourceManager.GetString("Res_StampDuty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 印花税 的本地化字符串。
        /// </summary>
        public static string Res_StampDutyForBuyOrder {
            get {
                return ResourceManager.GetString("Res_StampDutyForBuyOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 印花税 的本地化字符串。
        /// </summary>
        public static string Res_StampDutyForSellOrder {
            get {
                return ResourceManager.GetString("Res_StampDutyForSellOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停机位 的本地化字符串。
        /// </summary>
        public static string Res_Stand_TingJiWei {
            get {
                return ResourceManager.GetString("Res_Stand_TingJiWei", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 标准券 的本地化字符串。
        /// </summary>
        public static string Res_StandardCoupon {
            get {
                return ResourceManager.GetString("Res_StandardCoupon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 启动 的本地化字符串。
        /// </summary>
        public static string Res_Start {
            get {
                return ResourceManager.GetString("Res_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始/停止自动扫描 的本地化字符串。
        /// </summary>
        public static string Res_StartAndStopAutoScan {
            get {
                return ResourceManager.GetString("Res_StartAndStopAutoScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始/停止文件扫描 的本地化字符串。
        /// </summary>
        public static string Res_StartAndStopFileScanning {
            get {
                return ResourceManager.GetString("Res_StartAndStopFileScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始/停止监控 的本地化字符串。
        /// </summary>
        public static string Res_StartAndStopMonitoring {
            get {
                return ResourceManager.GetString("Res_StartAndStopMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始自动扫描 的本地化字符串。
        /// </summary>
        public static string Res_StartAutoScan {
            get {
                return ResourceManager.GetString("Res_StartAutoScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开启回测 的本地化字符串。
        /// </summary>
        public static string Res_StartBackTesting {
            get {
                return ResourceManager.GetString("Res_StartBackTesting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 起始日期 的本地化字符串。
        /// </summary>
        public static string Res_StartDate {
            get {
                return ResourceManager.GetString("Res_StartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 起始日期 的本地化字符串。
        /// </summary>
        public static string Res_StartDate1 {
            get {
                return ResourceManager.GetString("Res_StartDate1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 启用日期 的本地化字符串。
        /// </summary>
        public static string Res_StartDateOfUse {
            get {
                return ResourceManager.GetString("Res_StartDateOfUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始日期 的本地化字符串。
        /// </summary>
        public static string Res_StartDays {
            get {
                return ResourceManager.GetString("Res_StartDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始执行 的本地化字符串。
        /// </summary>
        public static string Res_StartExecution {
            get {
                return ResourceManager.GetString("Res_StartExecution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始文件扫描 的本地化字符串。
        /// </summary>
        public static string Res_StartFileScan {
            get {
                return ResourceManager.GetString("Res_StartFileScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 起点委比( 的本地化字符串。
        /// </summary>
        public static string Res_StartingPriceRate {
            get {
                return ResourceManager.GetString("Res_StartingPriceRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 集合竞价回报开始时间[9:15] 的本地化字符串。
        /// </summary>
        public static string Res_StartingTimeOfTheBiddingReport {
            get {
                return ResourceManager.GetString("Res_StartingTimeOfTheBiddingReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始做市发盘： 的本地化字符串。
        /// </summary>
        public static string Res_StartMakingFirmOffer {
            get {
                return ResourceManager.GetString("Res_StartMakingFirmOffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始监控 的本地化字符串。
        /// </summary>
        public static string Res_StartMonitoring {
            get {
                return ResourceManager.GetString("Res_StartMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 启动策略超速 的本地化字符串。
        /// </summary>
        public static string Res_StartPolicyOverspeed {
            get {
                return ResourceManager.GetString("Res_StartPolicyOverspeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 起始价 的本地化字符串。
        /// </summary>
        public static string Res_StartPrice {
            get {
                return ResourceManager.GetString("Res_StartPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 -开始运行策略 的本地化字符串。
        /// </summary>
        public static string Res_StartRunningStrategy {
            get {
                return ResourceManager.GetString("Res_StartRunningStrategy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始运行时间1 的本地化字符串。
        /// </summary>
        public static string Res_StartRunningTime1 {
            get {
                return ResourceManager.GetString("Res_StartRunningTime1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始运行时间2 的本地化字符串。
        /// </summary>
        public static string Res_StartRunningTime2 {
            get {
                return ResourceManager.GetString("Res_StartRunningTime2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始运行时间3 的本地化字符串。
        /// </summary>
        public static string Res_StartRunningTime3 {
            get {
                return ResourceManager.GetString("Res_StartRunningTime3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始扫描指令文件 的本地化字符串。
        /// </summary>
        public static string Res_StartScanCommandFile {
            get {
                return ResourceManager.GetString("Res_StartScanCommandFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始扫描 的本地化字符串。
        /// </summary>
        public static string Res_StartScanning {
            get {
                return ResourceManager.GetString("Res_StartScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开启语音播报 的本地化字符串。
        /// </summary>
        public static string Res_StartSoundBroadcast {
            get {
                return ResourceManager.GetString("Res_StartSoundBroadcast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开启自动扫描后，程序启动将执行下列操作：\n1. 可以指定数据集/可转债/策略/问财选股策略-报价适用的交易账户分组/程序数量。\n2. 当指定的交易账户分组存在可用的账户，则选择策略改变标识为真的账户总至少数量个数，作为 数据集/可转债/策略/问财选股策略-报价 运行的交易账户。如果超出程序数量，则多余的账户将被运行。\n3. 当指定的交易账户分组不存在可用的账户时，则选择策略改变 开始运行日期 为过去一周的交易账户，作为 数据集/可转债/策略/问财选股策略-报价 运行的交易账户。如果存在空闲的交易账户，则自动启动空闲的交易账户。\n 的本地化字符串。
        /// </summary>
        public static string Res_StartTheAutomaticScanAfterRunningTheSystemWillDoTheFollowing {
            get {
                return ResourceManager.GetString("Res_StartTheAutomaticScanAfterRunningTheSystemWillDoTheFollowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 起始密封数量(手) 的本地化字符串。
        /// </summary>
        public static string Res_StartTheQuantityOfSealedSheetHand {
            get {
                return ResourceManager.GetString("Res_StartTheQuantityOfSealedSheetHand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 起始时间 的本地化字符串。
        /// </summary>
        public static string Res_StartTime {
            get {
                return ResourceManager.GetString("Res_StartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 启动时间 的本地化字符串。
        /// </summary>
        public static string Res_StartTime_QiDongShiJian {
            get {
                return ResourceManager.GetString("Res_StartTime_QiDongShiJian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 格式：hh:mm 的本地化字符串。
        /// </summary>
        public static string Res_StartTimeDesc {
            get {
                return ResourceManager.GetString("Res_StartTimeDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始定时输出 的本地化字符串。
        /// </summary>
        public static string Res_StartTimingOutput {
            get {
                return ResourceManager.GetString("Res_StartTimingOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始申购ETF： 的本地化字符串。
        /// </summary>
        public static string Res_StartToApplyForETF {
            get {
                return ResourceManager.GetString("Res_StartToApplyForETF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 开始赎回ETF： 的本地化字符串。
        /// </summary>
        public static string Res_StartToRedeemETF {
            get {
                return ResourceManager.GetString("Res_StartToRedeemETF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 统计信息 的本地化字符串。
        /// </summary>
        public static string Res_StatisticalInformation {
            get {
                return ResourceManager.GetString("Res_StatisticalInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 统计金额 的本地化字符串。
        /// </summary>
        public static string Res_StatisticsAmount {
            get {
                return ResourceManager.GetString("Res_StatisticsAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 统计文件输出来源ID 的本地化字符串。
        /// </summary>
        public static string Res_StatisticsFileOutputInstanceId {
            get {
                return ResourceManager.GetString("Res_StatisticsFileOutputInstanceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 状态 的本地化字符串。
        /// </summary>
        public static string Res_Status {
            get {
                return ResourceManager.GetString("Res_Status", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 步骤 的本地化字符串。
        /// </summary>
        public static string Res_Step {
            get {
                return ResourceManager.GetString("Res_Step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票账户资金 的本地化字符串。
        /// </summary>
        public static string Res_StockAccountFunds {
            get {
                return ResourceManager.GetString("Res_StockAccountFunds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 沪深报价 的本地化字符串。
        /// </summary>
        public static string Res_StockAndFundsQuotation {
            get {
                return ResourceManager.GetString("Res_StockAndFundsQuotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 借入申请已经提交请在委托查询中进行查看 的本地化字符串。
        /// </summary>
        public static string Res_StockBorroringApplicationIsSubmittedPleaseCheckInOrderInquiry {
            get {
                return ResourceManager.GetString("Res_StockBorroringApplicationIsSubmittedPleaseCheckInOrderInquiry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融券接入（北京和深圳都使用这） 的本地化字符串。
        /// </summary>
        public static string Res_StockBorrowing {
            get {
                return ResourceManager.GetString("Res_StockBorrowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 融券接入 的本地化字符串。
        /// </summary>
        public static string Res_StockBorrowing_YueDingRongQuanJieRu {
            get {
                return ResourceManager.GetString("Res_StockBorrowing_YueDingRongQuanJieRu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票代码 的本地化字符串。
        /// </summary>
        public static string Res_StockCode {
            get {
                return ResourceManager.GetString("Res_StockCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 证券代码 的本地化字符串。
        /// </summary>
        public static string Res_StockCode_ZhengQuanDaiMa {
            get {
                return ResourceManager.GetString("Res_StockCode_ZhengQuanDaiMa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票代码不能为空: 的本地化字符串。
        /// </summary>
        public static string Res_StockCodeCannotBeEmpty {
            get {
                return ResourceManager.GetString("Res_StockCodeCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票代码不能为空！ 的本地化字符串。
        /// </summary>
        public static string Res_StockcodeemptyTips {
            get {
                return ResourceManager.GetString("Res_StockcodeemptyTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票代码 和 名称 的本地化字符串。
        /// </summary>
        public static string Res_StockCodeName {
            get {
                return ResourceManager.GetString("Res_StockCodeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票后缀不能为空！ 的本地化字符串。
        /// </summary>
        public static string Res_StockCodesuffixemptyTips {
            get {
                return ResourceManager.GetString("Res_StockCodesuffixemptyTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票佣金 的本地化字符串。
        /// </summary>
        public static string Res_StockCommissionFee {
            get {
                return ResourceManager.GetString("Res_StockCommissionFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票差额不能为空！ 的本地化字符串。
        /// </summary>
        public static string Res_StockdiffemptyTips {
            get {
                return ResourceManager.GetString("Res_StockdiffemptyTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票差额 的本地化字符串。
        /// </summary>
        public static string Res_Stockdifference {
            get {
                return ResourceManager.GetString("Res_Stockdifference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票差额类型不能为空！ 的本地化字符串。
        /// </summary>
        public static string Res_StockdiffTypeTips {
            get {
                return ResourceManager.GetString("Res_StockdiffTypeTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票资金 的本地化字符串。
        /// </summary>
        public static string Res_StockFund {
            get {
                return ResourceManager.GetString("Res_StockFund", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票报价 的本地化字符串。
        /// </summary>
        public static string Res_StockHandicap {
            get {
                return ResourceManager.GetString("Res_StockHandicap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股东 的本地化字符串。
        /// </summary>
        public static string Res_Stockholder {
            get {
                return ResourceManager.GetString("Res_Stockholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股指 的本地化字符串。
        /// </summary>
        public static string Res_StockIndex {
            get {
                return ResourceManager.GetString("Res_StockIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股指期货合约 的本地化字符串。
        /// </summary>
        public static string Res_StockIndexFutureContract {
            get {
                return ResourceManager.GetString("Res_StockIndexFutureContract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股指期货 的本地化字符串。
        /// </summary>
        public static string Res_StockIndexFutures {
            get {
                return ResourceManager.GetString("Res_StockIndexFutures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股指期货套期保值 的本地化字符串。
        /// </summary>
        public static string Res_StockIndexFuturesHedging {
            get {
                return ResourceManager.GetString("Res_StockIndexFuturesHedging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股指期权 的本地化字符串。
        /// </summary>
        public static string Res_StockIndexOptions {
            get {
                return ResourceManager.GetString("Res_StockIndexOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票列表不能为空！ 的本地化字符串。
        /// </summary>
        public static string Res_StocklistEmptyTips {
            get {
                return ResourceManager.GetString("Res_StocklistEmptyTips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股市行情 的本地化字符串。
        /// </summary>
        public static string Res_StockMarket {
            get {
                return ResourceManager.GetString("Res_StockMarket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票市值 的本地化字符串。
        /// </summary>
        public static string Res_StockMarketValue {
            get {
                return ResourceManager.GetString("Res_StockMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票名称 的本地化字符串。
        /// </summary>
        public static string Res_StockName {
            get {
                return ResourceManager.GetString("Res_StockName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 证券名称 的本地化字符串。
        /// </summary>
        public static string Res_StockName_ZhengQuanMingChen {
            get {
                return ResourceManager.GetString("Res_StockName_ZhengQuanMingChen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 证券下单框 的本地化字符串。
        /// </summary>
        public static string Res_StockOrderBox {
            get {
                return ResourceManager.GetString("Res_StockOrderBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票持仓 的本地化字符串。
        /// </summary>
        public static string Res_StockPosition {
            get {
                return ResourceManager.GetString("Res_StockPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票持仓 的本地化字符串。
        /// </summary>
        public static string Res_StockPosition_GuPiaoChiCang {
            get {
                return ResourceManager.GetString("Res_StockPosition_GuPiaoChiCang", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票数量 的本地化字符串。
        /// </summary>
        public static string Res_StockQuantity {
            get {
                return ResourceManager.GetString("Res_StockQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票报价 的本地化字符串。
        /// </summary>
        public static string Res_StockQuote {
            get {
                return ResourceManager.GetString("Res_StockQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 借券申请已经提交请在委托查询中进行查看 的本地化字符串。
        /// </summary>
        public static string Res_StockReturnApplicationIsSubmittedPleaseCheckInOrderInquiry {
            get {
                return ResourceManager.GetString("Res_StockReturnApplicationIsSubmittedPleaseCheckInOrderInquiry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票 的本地化字符串。
        /// </summary>
        public static string Res_Stocks {
            get {
                return ResourceManager.GetString("Res_Stocks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 证券 的本地化字符串。
        /// </summary>
        public static string Res_Stocks_ZhiGuPiao {
            get {
                return ResourceManager.GetString("Res_Stocks_ZhiGuPiao", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票账户 的本地化字符串。
        /// </summary>
        public static string Res_StocksAccount {
            get {
                return ResourceManager.GetString("Res_StocksAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票卖出 的本地化字符串。
        /// </summary>
        public static string Res_StockSale {
            get {
                return ResourceManager.GetString("Res_StockSale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 高于这个阈值的个股将不会被买入 的本地化字符串。
        /// </summary>
        public static string Res_StocksThatRiseAboveThisThresholdWillNotBeBought {
            get {
                return ResourceManager.GetString("Res_StocksThatRiseAboveThisThresholdWillNotBeBought", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票余额 的本地化字符串。
        /// </summary>
        public static string Res_StockSurplus {
            get {
                return ResourceManager.GetString("Res_StockSurplus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 股票过户费 的本地化字符串。
        /// </summary>
        public static string Res_StockTransferFee {
            get {
                return ResourceManager.GetString("Res_StockTransferFee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止自动运营 的本地化字符串。
        /// </summary>
        public static string Res_StopAutomaticOperation {
            get {
                return ResourceManager.GetString("Res_StopAutomaticOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止自动扫描 的本地化字符串。
        /// </summary>
        public static string Res_StopAutoScan {
            get {
                return ResourceManager.GetString("Res_StopAutoScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止自动T+1卖出 的本地化字符串。
        /// </summary>
        public static string Res_StopAutoSellingT1 {
            get {
                return ResourceManager.GetString("Res_StopAutoSellingT1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止回购价 的本地化字符串。
        /// </summary>
        public static string Res_StopBuyBackPrice {
            get {
                return ResourceManager.GetString("Res_StopBuyBackPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止买入 的本地化字符串。
        /// </summary>
        public static string Res_StopBuying {
            get {
                return ResourceManager.GetString("Res_StopBuying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止买入条件 的本地化字符串。
        /// </summary>
        public static string Res_StopBuyingConditions {
            get {
                return ResourceManager.GetString("Res_StopBuyingConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 第一腿不成交时停止执行 的本地化字符串。
        /// </summary>
        public static string Res_StopExecutionWhenTheFirstLegIsNotClosed {
            get {
                return ResourceManager.GetString("Res_StopExecutionWhenTheFirstLegIsNotClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 立即止损 的本地化字符串。
        /// </summary>
        public static string Res_StopIt {
            get {
                return ResourceManager.GetString("Res_StopIt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 全部止损 的本地化字符串。
        /// </summary>
        public static string Res_StopItAll {
            get {
                return ResourceManager.GetString("Res_StopItAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 定价 的本地化字符串。
        /// </summary>
        public static string Res_StopLimit {
            get {
                return ResourceManager.GetString("Res_StopLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 通过成本价来计算止损比例 的本地化字符串。
        /// </summary>
        public static string Res_StopLoseRatioCaculatedByUsingCostPrice {
            get {
                return ResourceManager.GetString("Res_StopLoseRatioCaculatedByUsingCostPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 通过使用最近最低价来计算止损比例 的本地化字符串。
        /// </summary>
        public static string Res_StopLoseRatioCaculatedByUsingPerviousLowestPrice {
            get {
                return ResourceManager.GetString("Res_StopLoseRatioCaculatedByUsingPerviousLowestPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止盈和止损 的本地化字符串。
        /// </summary>
        public static string Res_StopLoss {
            get {
                return ResourceManager.GetString("Res_StopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损盈亏 的本地化字符串。
        /// </summary>
        public static string Res_StopLoss_ZhiSunYingKui {
            get {
                return ResourceManager.GetString("Res_StopLoss_ZhiSunYingKui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损条件 的本地化字符串。
        /// </summary>
        public static string Res_StopLossConditions {
            get {
                return ResourceManager.GetString("Res_StopLossConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 跌到止损价时触发 的本地化字符串。
        /// </summary>
        public static string Res_StopLossDropToStopLossPrice {
            get {
                return ResourceManager.GetString("Res_StopLossDropToStopLossPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 高价( 的本地化字符串。
        /// </summary>
        public static string Res_StopLossPriceHighPrice {
            get {
                return ResourceManager.GetString("Res_StopLossPriceHighPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 低价( 的本地化字符串。
        /// </summary>
        public static string Res_StopLossPriceLowPrice {
            get {
                return ResourceManager.GetString("Res_StopLossPriceLowPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损比例 的本地化字符串。
        /// </summary>
        public static string Res_StopLossRatio {
            get {
                return ResourceManager.GetString("Res_StopLossRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损比例 的本地化字符串。
        /// </summary>
        public static string Res_StopLossRatio_ZhiSunBiLi {
            get {
                return ResourceManager.GetString("Res_StopLossRatio_ZhiSunBiLi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 高价止损 的本地化字符串。
        /// </summary>
        public static string Res_StopLossTrackingHighStopLoss {
            get {
                return ResourceManager.GetString("Res_StopLossTrackingHighStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止监控 的本地化字符串。
        /// </summary>
        public static string Res_StopMonitoring {
            get {
                return ResourceManager.GetString("Res_StopMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停靠左边 的本地化字符串。
        /// </summary>
        public static string Res_StopOnTheLeft {
            get {
                return ResourceManager.GetString("Res_StopOnTheLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停靠右边 的本地化字符串。
        /// </summary>
        public static string Res_StopOnTheRight {
            get {
                return ResourceManager.GetString("Res_StopOnTheRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止开始 的本地化字符串。
        /// </summary>
        public static string Res_StopOpeningTime {
            get {
                return ResourceManager.GetString("Res_StopOpeningTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损单设置 的本地化字符串。
        /// </summary>
        public static string Res_StopOrderSetting {
            get {
                return ResourceManager.GetString("Res_StopOrderSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止输出 的本地化字符串。
        /// </summary>
        public static string Res_StopOutput {
            get {
                return ResourceManager.GetString("Res_StopOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止输出DBF 的本地化字符串。
        /// </summary>
        public static string Res_StopOutputDBF {
            get {
                return ResourceManager.GetString("Res_StopOutputDBF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已停止 的本地化字符串。
        /// </summary>
        public static string Res_Stopped {
            get {
                return ResourceManager.GetString("Res_Stopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止文件扫描 的本地化字符串。
        /// </summary>
        public static string Res_StoppedFileScanning {
            get {
                return ResourceManager.GetString("Res_StoppedFileScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 已停止的实例才能重新启动,无已停止的实例 的本地化字符串。
        /// </summary>
        public static string Res_StoppedInstancesCanOnlyBeStartedAgainThereAreNoStoppedInstances {
            get {
                return ResourceManager.GetString("Res_StoppedInstancesCanOnlyBeStartedAgainThereAreNoStoppedInstances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止监控 的本地化字符串。
        /// </summary>
        public static string Res_StoppedMonitoring {
            get {
                return ResourceManager.GetString("Res_StoppedMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止损价 的本地化字符串。
        /// </summary>
        public static string Res_StopPrice {
            get {
                return ResourceManager.GetString("Res_StopPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止盈止损 的本地化字符串。
        /// </summary>
        public static string Res_StopProfitAndStopLoss {
            get {
                return ResourceManager.GetString("Res_StopProfitAndStopLoss", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止盈条件1 的本地化字符串。
        /// </summary>
        public static string Res_StopProfitCondition1 {
            get {
                return ResourceManager.GetString("Res_StopProfitCondition1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止盈条件2 的本地化字符串。
        /// </summary>
        public static string Res_StopProfitCondition2 {
            get {
                return ResourceManager.GetString("Res_StopProfitCondition2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 涨幅止盈触发价止盈 的本地化字符串。
        /// </summary>
        public static string Res_StopProfitRiseToStopProfitPrice {
            get {
                return ResourceManager.GetString("Res_StopProfitRiseToStopProfitPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 高价止盈 的本地化字符串。
        /// </summary>
        public static string Res_StopProfitSeekingHighProfit {
            get {
                return ResourceManager.GetString("Res_StopProfitSeekingHighProfit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止申告竞价禁止时间 的本地化字符串。
        /// </summary>
        public static string Res_StopReportingTime {
            get {
                return ResourceManager.GetString("Res_StopReportingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止回购价( 的本地化字符串。
        /// </summary>
        public static string Res_Stoprepurchaseprice {
            get {
                return ResourceManager.GetString("Res_Stoprepurchaseprice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 停止扫描指令文件 的本地化字符串。
        /// </summary>
        public static string Res_StopScanningCommandFile {
            get {
                return ResourceManager.GetString("Res_StopScanningCommandFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止售 的本地化字符串。
        /// </summary>
        public static string Res_StopSelling {
            get {
                return ResourceManager.GetString("Res_StopSelling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止售条件 的本地化字符串。
        /// </summary>
        public static string Res_StopSellingConditions {
            get {
                return ResourceManager.GetString("Res_StopSellingConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  止售持仓品质：0 的本地化字符串。
        /// </summary>
        public static string Res_StopSellingPositionQuality0_Format {
            get {
                return ResourceManager.GetString("Res_StopSellingPositionQuality0_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  止售持仓启用品质比值： 的本地化字符串。
        /// </summary>
        public static string Res_StopSellingPositionsEnabledQualityRatio_Format {
            get {
                return ResourceManager.GetString("Res_StopSellingPositionsEnabledQualityRatio_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似  止售涨跌幅：前{0}个涨幅大于： 的本地化字符串。
        /// </summary>
        public static string Res_StopSellingZDFFirstzdf_Format {
            get {
                return ResourceManager.GetString("Res_StopSellingZDFFirstzdf_Format", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止标余量 的本地化字符串。
        /// </summary>
        public static string Res_StopTargetRemaining {
            get {
                return ResourceManager.GetString("Res_StopTargetRemaining", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 止标量完成： 的本地化字符串。
        /// </summary>
        public static string Res_StopTargetVolumeComplete {
            get {
                return ResourceManager.GetString("Res_StopTargetVolumeComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 收纳左侧 的本地化字符串。
        /// </summary>
        public static string Res_StowTheLeftSide {
            get {
                return ResourceManager.GetString("Res_StowTheLeftSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 收纳右侧 的本地化字符串。
        /// </summary>
        public static string Res_StowTheRightSide {
            get {
                return ResourceManager.GetString("Res_StowTheRightSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 战略清仓 的本地化字符串。
        /// </summary>
        public static string Res_StrategicClearance {
            get {
                return ResourceManager.GetString("Res_StrategicClearance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 战略程序条件单 的本地化字符串。
        /// </summary>
        public static string Res_StrategicConditionalTrading {
            get {
                return ResourceManager.GetString("Res_StrategicConditionalTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 策略评估 的本地化字符串。
        /// </summary>
        public static string Res_StrategicEvaluation {
            get {
                return ResourceManager.GetString("Res_StrategicEvaluation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 战略框架 的本地化字符串。
        /// </summary>
        public static string Res_StrategicFramework {
            get {
                return ResourceManager.GetString("Res_StrategicFramework", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 战略交易 的本地化字符串。
        /// </summary>
        public static string Res_StrategicTrading {
            get {
                return ResourceManager.GetString("Res_StrategicTrading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 战略建仓 的本地化字符串。
        /// </summary>
        public static string Res_StrategicWarehouseBuilding {
            get {
                return ResourceManager.GetString("Res_StrategicWarehouseBuilding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查找类似 策略 的本地化字符串。
        /// </summary>
        public static string Res_Strategy {
            get {
                return ResourceManager.GetString("Res_Strategy", resourceCulture);
            }
        }
    }
}
