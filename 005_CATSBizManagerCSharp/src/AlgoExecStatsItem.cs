using System;

namespace CATSBizManager_CSharp
{/// <summary>
/// 交易执行统计项 (用于 SubAlgoExecStats)
/// </summary>
    public class AlgoExecStatsItem
    {
        /// <summary>
        /// 算法标识
        /// </summary>
        public string AlgoId { get; set; }
        /// <summary>
        /// 算法实例标识
        /// </summary>
        public string AlgoInstanceId { get; set; }
        /// <summary>
        /// 账号类型
        /// </summary>
        public string AcctType { get; set; }
        /// <summary>
        /// 资金账号
        /// </summary>
        public string Acct { get; set; }
        /// <summary>
        /// 股东代码
        /// </summary>
        public string StockAcct { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// 买卖方向 BUY-买，SELL-卖
        /// </summary>
        public string TradeSide { get; set; }
        /// <summary>
        /// 目标数量，目标数量 - 已成交数量 = 未成交数量
        /// </summary>
        public int TargetQty { get; set; }
        /// <summary>
        /// 委托数量
        /// </summary>
        public int OrderQty { get; set; }
        /// <summary>
        /// 委托价格
        /// </summary>
        public double OrderPrice { get; set; }
        /// <summary>
        /// 成交数量
        /// </summary>
        public int FilledQty { get; set; }
        /// <summary>
        /// 未成交数量 = 委托数量 - 已成交数量 - 已撤数量 - 废单数量
        /// </summary>
        public int PendingQty { get; set; }
        /// <summary>
        /// 成交均价
        /// </summary>
        public double AvgPrice { get; set; }
        /// <summary>
        /// 已撤数量
        /// </summary>
        public int CancelQty { get; set; }
        /// <summary>
        /// 废单数量
        /// </summary>
        public int RejectQty { get; set; }
        /// <summary>
        /// 委托次数
        /// </summary>
        public int OrderCnt { get; set; }
        /// <summary>
        /// 撤单次数
        /// </summary>
        public int CancelCnt { get; set; }
        /// <summary>
        /// 成交次数
        /// </summary>
        public int FilledCnt { get; set; }
        /// <summary>
        /// 未成交次数
        /// </summary>
        public int PendingCnt { get; set; }
        /// <summary>
        /// 废单次数
        /// </summary>
        public int RejectCnt { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 最近一笔委托流水号
        /// </summary>
        public string LastOrderNo { get; set; }
        /// <summary>
        /// 最近一笔委托状态
        /// </summary>
        public int LastOrderStatus { get; set; }
        /// <summary>
        /// 最近一笔委托类型
        /// </summary>
        public string LastOrderType { get; set; }
        /// <summary>
        /// 最近一笔委托价格
        /// </summary>
        public double LastOrderPrice { get; set; }
        /// <summary>
        /// 最近一次交易异常信息
        /// </summary>
        public string LastError { get; set; }

        /// <summary>
        /// 重写 ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Dump(this);
        }

        /// <summary>
        /// 返回统计项的 Key
        /// </summary>
        /// <returns></returns>
        public string GetKey()
        {
            // The key joins five fields with '~', for example "inst1~A001~S0~600000.SH~BUY". A
            // null field becomes an empty segment, and a '~' inside any field would make two
            // different items produce the same key.
            return string.Format("{0}~{1}~{2}~{3}~{4}",
                      AlgoInstanceId, Acct, AcctType, Symbol, TradeSide);
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public AlgoExecStatsItem DeepClone()
        {
            // MemberwiseClone copies the references to strings, which are immutable, so this is a
            // full copy as long as every member is a value type or a string. A mutable reference
            // member added later would be shared between the original and the clone.
            return (AlgoExecStatsItem)this.MemberwiseClone();
        }

        /// <summary>
        /// 调试信息
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        private static string Dump(object o)
        {
            // Output is "Name=value, " pairs with a trailing comma and space. Null values print as
            // empty, and values are formatted by each type's ToString under the current culture.
            var sb = new System.Text.StringBuilder();
            Type t = o.GetType();

            // 遍历字段，返回信息
            var fi = t.GetFields();
            if (fi.Length > 0)
            {
                foreach (var f in fi)
                    sb.Append(f.Name).Append("=").Append(f.GetValue(o)).Append(", "); ;
            }

            // 遍历性质，返回相关信息
            var pi = t.GetProperties();
            if (pi.Length > 0)
            {
                foreach (var p in pi)
                    sb.Append(p.Name).Append("=").Append(p.GetValue(o, null)).Append(", ");
            }
            return sb.ToString();
        }
    }
}
