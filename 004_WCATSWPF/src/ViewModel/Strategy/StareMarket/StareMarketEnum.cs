using System;

namespace WCATSWPF.ViewModel.Strategy.StareMarket
{
    /// <summary>
    /// Values are day counts for the moving averages; FixedPrice uses 65535 so it can never collide
    /// with a day count.
    /// </summary>
    public enum ReferenceAverageType
    {
        [System.ComponentModel.Description("Res__5DaysMovingAverageLineChart")]
        Day5 = 5,
        [System.ComponentModel.Description("Res__10DaysMovingAverageLineChart")]
        Day10 = 10,
        [System.ComponentModel.Description("Res_FixedCost")]
        FixedPrice = 65535
    }

    /// <summary>
    /// Members are used as an index into the reference price data, so their order must not change:
    /// inserting one shifts every later index.
    /// </summary>
    public enum CommissionPriceType
    {
        /// <summary>
        /// 限价(委托价格为触发价加价差; 不是参考数据的索引, 故为 -1)
        /// </summary>
        [System.ComponentModel.Description("Res_LimitPrice")]
        None = -1,
        /// <summary>
        /// 最新价(委托价格使用的参考数据的索引)
        /// </summary>
        [System.ComponentModel.Description("Res_CurrentPrice")]
        最新价,
        /// <summary>
        /// 买一价
        /// </summary>
        [System.ComponentModel.Description("Res_Buy1")]
        买一价,
        /// <summary>
        /// 买二价
        /// </summary>
        [System.ComponentModel.Description("Res_Buy2")]
        买二价,
        /// <summary>
        /// 买三价
        /// </summary>
        [System.ComponentModel.Description("Res_Buy3")]
        买三价,
        /// <summary>
        /// 买四价
        /// </summary>
        [System.ComponentModel.Description("Res_Buy4")]
        买四价,
        /// <summary>
        /// 买五价
        /// </summary>
        [System.ComponentModel.Description("Res_Buy5")]
        买五价,
        /// <summary>
        /// 卖一价
        /// </summary>
        [System.ComponentModel.Description("Res_Sell1")]
        卖一价,
        /// <summary>
        /// 卖二价
        /// </summary>
        [System.ComponentModel.Description("Res_Sell2")]
        卖二价,
        /// <summary>
        /// 卖三价
        /// </summary>
        [System.ComponentModel.Description("Res_Sell3")]
        卖三价,
        /// <summary>
        /// 卖四价
        /// </summary>
        [System.ComponentModel.Description("Res_Sell4")]
        卖四价,
        /// <summary>
        /// 卖五价
        /// </summary>
        [System.ComponentModel.Description("Res_Sell5")]
        卖五价,
        /// <summary>
        /// 涨停价
        /// </summary>
        [System.ComponentModel.Description("Res_UpLimitPrice")]
        涨停价,
        /// <summary>
        /// 跌停价
        /// </summary>
        [System.ComponentModel.Description("Res_DownLimitPrice")]
        跌停价,
    }

    /// <summary>
    /// Default is MaximumComparison, the first member with value 0.
    /// </summary>
    public enum PositionBalanceControlType
    {
        /// <summary>
        /// 取最大的(默认)
        /// </summary>
        [System.ComponentModel.Description("Res_MostComparisons")]
        MaximumComparison,
        /// <summary>
        /// 每笔
        /// </summary>
        [System.ComponentModel.Description("Res_EachComparison")]
        EachComparison,
    }

    /// <summary>
    /// 成本稀释类型
    /// </summary>
    public enum CostDilutionType
    {
        /// <summary>
        /// 不在小摊内稀释(默认)
        /// </summary>
        [System.ComponentModel.Description("Res_UnSharing")]
        NoDilution = 1,
        /// <summary>
        /// 3层成本稀释
        /// </summary>
        [System.ComponentModel.Description("Res_ThreeLevelCostDilution")]
        Level3CostDilution = 3,
        /// <summary>
        /// 5层成本稀释
        /// </summary>
        [System.ComponentModel.Description("Res_FiveLevelCostDilution")]
        Level5CostDilution = 5,
    }

    /// <summary>
    /// State of the automatic sell flow; Default is the value 0.
    /// </summary>
    public enum AutoSellState
    {
        Default,
        IsTrigger,
        HasTimedOut
    }


    /// <summary>
    /// 等待市场执行阶段
    /// </summary>
    public enum StepType
    {
        /// <summary>
        /// 集合竞价(默认)
        /// </summary>
        [System.ComponentModel.Description("Res_CallAuction")]
        CallAuction = 0,
        /// <summary>
        /// 盘中
        /// </summary>
        [System.ComponentModel.Description("Res_Plate")]
        StockMiddle = 1,
        /// <summary>
        /// 盘尾
        /// </summary>
        [System.ComponentModel.Description("Res_TailOfDisc")]
        StockEnd = 2,
    }

    /// <summary>
    /// 例子对象层级
    /// </summary>
    public enum InstanceLevel
    {
        /// <summary>
        /// The numeric value equals the tree depth.
        /// </summary>
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
    }


    /// <summary>
    /// 树节点选择类型
    /// </summary>
    public enum PathType
    {
        /// <summary>
        /// 未知状态(打开一个新页面时默认使用)
        /// </summary>
        None = 0,
        /// <summary>
        /// 选择"Level0"
        /// </summary>
        Level0Header = 1,
        /// <summary>
        /// 选择"Line"
        /// </summary>
        Line = 2,
        /// <summary>
        /// 选择"Level0"
        /// </summary>
        Level0 = 3,
        /// <summary>
        /// 选择"Level1"
        /// </summary>
        Level1 = 4,
    }

    /// <summary>
    /// Numeric values 0 and 1 distinguish buy and sell strategies; keep them stable if they are
    /// persisted.
    /// </summary>
    public enum StareMarketStrategySubType
    {
        [System.ComponentModel.Description("Res_StrategyForBuy")]
        Buy = 0,
        [System.ComponentModel.Description("Res_StrategyForSell")]
        Sell = 1
    }

    /// <summary>
    /// 公式类型
    /// </summary>
    public enum TypeCode
    {
        /// <summary>
        /// 风控参数
        /// </summary>
        [System.ComponentModel.Description("Res_RiskControlParameters")]
        RiskControlParameters,
        /// <summary>
        /// 一键卖出参数
        /// </summary>
        [System.ComponentModel.Description("Res_ClickToSell")]
        OneClickSelling
    }
}
