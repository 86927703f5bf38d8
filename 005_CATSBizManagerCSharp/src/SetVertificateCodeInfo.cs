/*
 * Carries account type, account, password, vertificateCode and loginParam together as one request.
 */
namespace CATSBizManager_CSharp
{
    public class SetVertificateCodeInfo
    {
        public string acctType { get; set; }
        public string acct { get; set; }
        public string password { get; set; }
        public string vertificateCode { get; set; }
        public string loginParam { get; set; }
    }
}
