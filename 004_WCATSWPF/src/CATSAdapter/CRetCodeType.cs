using System;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Return codes of the margin-trading and business queries (CATSAwaitAdapter.AgreeMarginQueries.cs):
    /// success, failure, and a query that succeeded with no rows.
    /// </summary>
    public static class CRetCodeType
    {
        public const int e_return_success = 0;
        public const int e_return_fail = -1;
        public const int e_return_epmty_data = 1;
    }

    /// <summary>
    /// Text of a CRetCodeType code for the logs and the messages callers receive.
    /// </summary>
    public static class CATSHelper
    {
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
