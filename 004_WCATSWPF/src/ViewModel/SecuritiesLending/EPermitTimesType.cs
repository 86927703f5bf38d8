/*
 * Defines whether a strategy declaration may be repeated, "0" for no and "1" for yes, and converts
 * those codes to "否" and "是"; other codes are returned unchanged.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 策略申报的允许交易类型
    /// </summary>
    public class EPermitTimesType
    {
        /// <summary>
        /// 不允许重复申报
        /// </summary>
        public const string NomultConfirm = "0";
        /// <summary>
        /// 允许重复申报
        /// </summary>
        public const string MultConfirm = "1";

        public static string GetText(string type)
        {
            switch (type)
            {
                case NomultConfirm:
                    return "否";
                case MultConfirm:
                    return "是";
                default:
                    return type;
            }
        }
    }
}
