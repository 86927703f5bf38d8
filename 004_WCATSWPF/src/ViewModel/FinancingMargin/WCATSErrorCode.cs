namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// Return codes the credit-account translation and login of AgreeMarginAutoHSCreditAcctTradeLoginMng
    /// put in its results' nRetCode: 0 when it succeeded, as the adapters' answers give it.
    /// </summary>
    internal static class WCATSErrorCode
    {
        public enum ErrCode
        {
            SuccessCode = 0,
            /// <summary>The signed-in user may not act on the account (a consultant).</summary>
            InvalidUserCode = -1,
            /// <summary>The account cannot be logged in (no stored password).</summary>
            InvalidAcctCode = -2,
        }
    }
}
