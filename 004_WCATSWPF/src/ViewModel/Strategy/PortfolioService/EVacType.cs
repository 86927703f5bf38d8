/*
 * Converts the single virtual account type code "1" into its Chinese label.
 */
namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EVacType
    {
        /// <summary>
        /// 信用组合虚账号
        /// </summary>
        public const string CreditPofolioAcct = "1";


        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetVacTypeText(string type)
        {
            // Only CreditPofolioAcct has a label. Any other type, including null, is returned as
            // passed.
            switch (type)
            {
                case CreditPofolioAcct:
                    return "信用组合虚账号";
                default:
                    return type;
            }
        }
    }
}
