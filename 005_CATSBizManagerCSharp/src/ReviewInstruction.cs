/*
 * One instruction record for an account, with its ID, symbol, integer quantity, price, side, type
 * and status.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class ReviewInstruction
    {

        public string catsAcct { get; set; }
        public string acct { get; set; }
        public string acctType { get; set; }
        public string instID { get; set; }
        public string symbol { get; set; }
        public int qty { get; set; }
        public double price { get; set; }
        public string tradeSide { get; set; }
        public string instType { get; set; }
        public string status { get; set; }
    }
}
