/*
 * Carries a share transfer request in which quantity and direction are kept as strings, not
 * numbers.
 */
namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 股份转托管
    /// </summary>
    public class ShareTransferFieldReq
    {
        public string acctType;
        public string acct;
        public string password;
        public string symbol;
        public string qty;
        public string transDirection;
    }
}
