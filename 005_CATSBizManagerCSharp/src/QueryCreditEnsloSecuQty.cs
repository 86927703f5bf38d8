using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request for lendable security quantities. The note on acctType gives the accepted values,
    /// and an empty value means an ordinary single-holder account.
    /// </summary>
    public class QueryCreditEnsloSecuQtyReq
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 账户类型
        /// "singleStockFutureUnified"： 单一股东期货统保；
        /// "costSplit"：登记公司股份代管；
        /// 为空：单一股东普通账户
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }
        /// <summary>
        /// 请求笔数
        /// </summary>
        public int requestNum { get; set; }
        /// <summary>
        /// 分现金组标志
        /// </summary>
        public string cashGroup { get; set; }
    }

    /// <summary>
    /// qty and transferableQuantity are ints, so values above int.MaxValue cannot be held.
    /// </summary>
    public class CreditEnsloSecuQty
    {
        public string symbol;
        public int qty;
        public int transferableQuantity;
    }

    public class QueryCreditEnsloSecuQtyRsp
    {
        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }

        /// <summary>
        /// The list starts empty, never null, so an empty page reads as zero rows.
        /// </summary>
        public List<CreditEnsloSecuQty> m_Qtys = new List<CreditEnsloSecuQty>();

    }
}
