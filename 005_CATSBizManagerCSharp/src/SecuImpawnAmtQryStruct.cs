using CATSAPI_CSharp;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    #region 证券可质押数量查询(GC0175003)
    /// <summary>
    /// Pledge data per security and shareholder account, with inventory, pending in and pending
    /// out, plus the ratios used for concentration limits.
    /// </summary>
    public class SecuImpawnAmtQryItem
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
        /// <summary>
        /// 股东账户
        /// </summary>
        public string stockAccount { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public double storeAmount { get; set; }
        /// <summary>
        /// 预出库数量
        /// </summary>
        public double preOutAmount { get; set; }
        /// <summary>
        /// 预入库数量
        /// </summary>
        public double preInAmount { get; set; }
        /// <summary>
        /// 交易市场简称
        /// </summary>
        public string exchangeName { get; set; }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string stockName { get; set; }
        /// <summary>
        /// 债券评级
        /// </summary>
        public string bondLevel { get; set; }
        /// <summary>
        /// 单一债可计入授信并集中度
        /// </summary>
        public double singleConcRatio { get; set; }
        /// <summary>
        /// 授信债券集中度比例
        /// </summary>
        public double credBondConcRatio { get; set; }
        /// <summary>
        /// 发行主体
        /// </summary>
        public string issueMain { get; set; }
        /// <summary>
        /// 发行主体信用评级
        /// </summary>
        public string issueMainGrade { get; set; }
        /// <summary>
        /// 发行主体集中度比例
        /// </summary>
        public double mainConcRatio { get; set; }
        /// <summary>
        /// 质押折扣率
        /// </summary>
        public double impawnRate { get; set; }
    }
    /// <summary>
    /// Items starts as an empty list. Its auto-property initialiser needs C# 6 or later.
    /// </summary>
    public class SecuImpawnAmtQryRsp
    {
        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }
        /// <summary>
        /// 查询条目列表
        /// </summary>
        public List<SecuImpawnAmtQryItem> Items { get; set; } = new List<SecuImpawnAmtQryItem>();
    }
    #endregion
}
