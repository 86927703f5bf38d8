/*
 * Changes a trade account's password. The base class is given the original password and handles
 * the flow, and this subclass keeps the account type and account and sends the change through
 * CATSAwaitAdapter.
 */
using CATSBizManager_CSharp;
using System;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class TradeAcctPasswodChangeViewModel : PasswodChangeViewModel
    {
        public string AcctType { get; set; }
        public string Acct { get; set; }
        public TradeAcctPasswodChangeViewModel(string acctType, string acct, string originPwd) : base(originPwd)
        {
            this.AcctType = acctType;
            this.Acct = acct;
        }

        /// <summary>
        /// Only defers to the base rule; trade accounts add no strength check of their own.
        /// </summary>
        protected override string CheckPwdStrength(string pwd)
        {
            return base.CheckPwdStrength(pwd);
        }

        protected async override void DoChangePwd(string oldPwd, string newPwd, Action<bool, string> callback)
        {   
            CRetVal<int> result = await CATSAwaitAdapter.ChangeTradeAcctPwd(AcctType, Acct, oldPwd, newPwd);
            // The callback gets true and an empty message when nRetCode is 0, and false with the
            // server's error text otherwise.
            callback?.Invoke(result.nRetCode == 0, result.nRetCode == 0 ? string.Empty : result.sErrorMsg);            
        }
    }
}
