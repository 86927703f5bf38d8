/*
 * Pairs an account type code with its display name.
 */
namespace WCATSWPF.DataModel.Account.Account
{
    public class ModelAccountType
    {
        public string AccountTypeCode { get; set; }
        public string AccountTypeName { get; set; }
    }
}
