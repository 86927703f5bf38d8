using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Fund balances for each currency. Every amount is a double, so sums can carry small binary
    /// rounding errors.
    /// </summary>
    public class ExactFundAllQryRsp
    {
        /// <summary>
        /// 币种
        /// </summary>
        public string moneyType;
        /// <summary>
        /// 当前余额
        /// </summary>
        public double currentBalance;
        /// <summary>
        /// 期初余额
        /// </summary>
        public double beginBalance;
        /// <summary>
        /// 可用金额
        /// </summary>
        public double enableBalance;
        /// <summary>
        /// 最大取款余额
        /// </summary>
        public double foregiftBalance;
        /// <summary>
        /// 质押冻结资金
        /// </summary>
        public double mortgageBalance;
        /// <summary>
        /// 冻结资金
        /// </summary>
        public double frozenBalance;
        /// <summary>
        /// 解冻资金
        /// </summary>
        public double unfrozenBalance;
        /// <summary>
        /// 取现冻结资金
        /// </summary>
        public double fetchBalance;
        /// <summary>
        /// 取现金额
        /// </summary>
        public double fetchCash;
        /// <summary>
        /// 买入委托金额
        /// </summary>
        public double entrustBuyBalance;
        /// <summary>
        /// 证券市值
        /// </summary>
        public double marketValue;
        /// <summary>
        /// 总资产
        /// </summary>
        public double assetBalance;
    }
}
