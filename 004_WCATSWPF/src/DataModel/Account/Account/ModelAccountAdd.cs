/*
 * Plain settable container for the type, account, password, branch and remark text of an account
 * addition.
 */
namespace WCATSWPF.DataModel.Account.Account
{
    public class ModelAccountAdd
    {
        public string AcctType { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string Branch { get; set; }
        public string Remark { get; set; }

    }
}
