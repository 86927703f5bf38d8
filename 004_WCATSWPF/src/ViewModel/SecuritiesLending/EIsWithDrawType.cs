/*
 * Pairs the yes/no codes "1" and "0" with the GetText labels "是" and "否". GetText matches the
 * literal strings, which equal YES and NO, and returns any other input unchanged.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 不获取大宗金额
    /// </summary>
    public class EIsWithDrawType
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
