/*
 * Holds one trade push record with account, symbol, side, order and trade numbers, quantity,
 * price, time, type and balance. DeepClone copies it independently, since all fields are strings
 * or numbers.
 */
namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 成交推送
    /// </summary>
    public class TradeUpdate
    {
        public string acctType;
        public string acct;
        public string symbol;
        public string tradeSide;
        public string orderNo;
        public string tradeNo;
        public long quantity;
        public double price;
        public string time;
        public string tradeType;
        public double balance;

        public TradeUpdate DeepClone()
        {
            return (TradeUpdate)MemberwiseClone();
        }
    }
}
