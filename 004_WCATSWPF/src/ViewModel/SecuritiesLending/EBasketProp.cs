/*
 * Lists the basket-property codes "0", "1" and "2" and converts each to its label; GetText returns
 * any other code unchanged.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 篮子属性
    /// </summary>
    public class EBasketProp
    {
        /// <summary>
        /// 简单证券
        /// </summary>
        public const string NoBasket = "0";
        /// <summary>
        /// 母篮子
        /// </summary>
        public const string FBaseket = "1";
        /// <summary>
        /// 子篮子
        /// </summary>
        public const string CBasket = "2";
        public static string GetText(string type)
        {
            // Dispatch is on the code string itself, so "1" gives "母篮子" and an unknown "7" is
            // returned as "7".
            switch (type)
            {
                case NoBasket :
                    return "非篮子";
                case FBaseket :
                    return "母篮子";
                case CBasket :
                    return "子篮子";
                default:
                    return type;
            }
        }
    }
}
