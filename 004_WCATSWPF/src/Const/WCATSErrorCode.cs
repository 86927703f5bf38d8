namespace WCATSWPF
{
    /// <summary>
    /// Result codes the terminal itself puts in a CRetVal's nRetCode (0 is success, as for the
    /// business layer's calls).
    /// </summary>
    public static class WCATSErrorCode
    {
        public enum ErrCode
        {
            SuccessCode = 0,
            /// <summary>The signed-in user may not do this (for example a consultant).</summary>
            InvalidUserCode = -1001,
            /// <summary>The account cannot be used (for example its password is not known).</summary>
            InvalidAcctCode = -1002
        }
    }
}
