/*
 * Names for ETF premium and discount arbitrage: string constants for operation steps and operation
 * types, plus the direction enum. The structs hold only constants, so they are used by name, such
 * as OperationType.BuyETF, and never need an instance.
 */
namespace WCATSWPF.ViewModel.Strategy.ETF
{
    /// <summary>
    /// 溢折套利操作步骤类型
    /// </summary>
    public struct OperationStep
    {
        /// <summary>
        /// Constants are compile-time strings, so they are copied into the code that uses them.
        /// </summary>
        public const string Start = "start";
        public const string Pause = "pause";
        public const string Continue = "continue";
    }

    /// <summary>
    /// 溢折套利操作类型
    /// </summary>
    public struct OperationType
    {
        /// <summary>
        /// Default string equality is case-sensitive, so "buyETF" and "BuyETF" do not match.
        /// </summary>
        public const string BuyETF = "buyETF";
        public const string RedeemETF = "redeemETF";
        public const string SellStocks = "sellStocks";
        public const string BuyStocks = "buyStocks";
        public const string CreateETF = "createETF";
        public const string SellETF = "sellETF";
        public const string Restart = "restart";
        public const string UpdatePrice = "updatePrice";
        public const string UpdateConfig = "updateConfig";
        public const string UpdateFundCompanyFeeRate = "updateFundCompanyFeeRate";
    }
    /// <summary>
    /// 溢折套利操作方向类型
    /// </summary>
    public enum Enum_ETFFlag
    {
        //折价
        Discount,

        //溢价
        Premium,
    }
}
