namespace WCATSWPF.Common
{
    /// <summary>
    /// Result codes of the margin-trading service requests (the nRetCode of their CRetVal, the
    /// RetCode of their answers): 0 success, a negative code a failed request, and a positive one a
    /// request that succeeded with no rows.
    /// </summary>
    public static class CRetCodeType
    {
        public const int e_return_success = 0;
        public const int e_return_fail = -1;
        public const int e_return_epmty_data = 1;
    }

    public static class CATSHelper
    {
        /// <summary>The text of a CRetCodeType code for logs and messages; other codes give their number.</summary>
        public static string CRetCodeTypeToString(int retCode)
        {
            switch (retCode)
            {
                case CRetCodeType.e_return_success:
                    return "成功";
                case CRetCodeType.e_return_fail:
                    return "失败";
                case CRetCodeType.e_return_epmty_data:
                    return "无数据";
                default:
                    return retCode.ToString();
            }
        }
    }
}
