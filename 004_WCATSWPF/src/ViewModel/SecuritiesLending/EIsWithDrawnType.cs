/*
 * Defines the yes/no codes "1" and "0". GetText turns them into "是" and "否" by literal match and
 * returns any other value unchanged.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 相关是否已提取判断
    /// </summary>
    public class EIsWithDrawnType
    {
        public const string YES = "1";
        public const string NO = "0";

        public static string GetText(string type)
        {
            switch (type)
            {
                case "0":
                    return "否";
                case "1":
                    return "是";
                default:
                    return type;
            }
        }
    }
}
