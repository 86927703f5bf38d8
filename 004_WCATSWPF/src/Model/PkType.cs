using System.ComponentModel;

namespace WCATSWPF.Model
{

    /// <summary>
    /// 行情价格类型
    /// </summary>
    public enum PkType
    {
        /// <summary>
        /// 绝对价差
        /// </summary>
        [Description("PK1")]
        ABS = 0,
        /// <summary>
        /// 昨收
        /// </summary>
        [Description("PK2")]
        PRE_CLOSE = 1,
        /// <summary>
        /// 开盘
        /// </summary>
        [Description("PK3")]
        OPEN = 2,
        /// <summary>
        /// 最高
        /// </summary>
        [Description("PK4")]
        HIGH = 3,
        /// <summary>
        /// 最低
        /// </summary>
        [Description("PK5")]
        LOW = 4,
        /// <summary>
        /// 涨停
        /// </summary>
        [Description("PK6")]
        HIGH_LIMIT = 5,
        /// <summary>
        /// 跌停
        /// </summary>
        [Description("PK7")]
        LOW_LIMIT = 6,
        /// <summary>
        /// 最新价
        /// </summary>
        [Description("PK8")]
        LAST = 7,
        /// <summary>
        /// 卖1价
        /// </summary>
        [Description("PK9")]
        ASK_1 = 8,
        /// <summary>
        /// 卖2价
        /// </summary>
        [Description("PK10")]
        ASK_2 = 9,
        /// <summary>
        /// 卖3价
        /// </summary>
        [Description("PK11")]
        ASK_3 = 10,
        /// <summary>
        /// 卖4价
        /// </summary>
        [Description("PK12")]
        ASK_4 = 11,
        /// <summary>
        /// 卖5价
        /// </summary>
        [Description("PK13")]
        ASK_5 = 12,
        /// <summary>
        /// 买1价
        /// </summary>
        [Description("PK14")]
        BID_1 = 13,
        /// <summary>
        /// 买2价
        /// </summary>
        [Description("PK15")]
        BID_2 = 14,
        /// <summary>
        /// 买3价
        /// </summary>
        [Description("PK16")]
        BID_3 = 15,
        /// <summary>
        /// 买4价
        /// </summary>
        [Description("PK17")]
        BID_4 = 16,
        /// <summary>
        /// 买5价
        /// </summary>
        [Description("PK18")]
        BID_5 = 17,
        /// <summary>
        /// 市价
        /// </summary>
        [Description("PK19")]
        MARKET = 18,
        /// <summary>
        /// 自家限价，对方市价
        /// </summary>
        [Description("PK20")]
        AGGRESIVE_LIMIT = 19,
        /// <summary>
        /// 对方限价，自家市价
        /// </summary>
        [Description("PK21")]
        PASSIVE_LIMIT = 20
    }
}
