/*
 * One white-list or black-list entry, chosen by isWhiteList, covering an account's symbol with
 * side exceptions and long and short quantities.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class WhiteBlackItem
    {
        public bool isWhiteList;
        public string catsAcct;
        public string acctType;
        public string acct;
        public string listFor;
        public string symbol;
        public string tradesideException;
        public int longQty;
        public int shortQty;
        public string createTime;
        public string lastUpdateTime;
    }
}
