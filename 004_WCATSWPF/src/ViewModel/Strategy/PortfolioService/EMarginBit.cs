/*
 * Names the four margin-eligibility codes "0" to "3" and converts a code into Chinese text stating
 * both the financing and the short-selling status.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EMarginBit
    {
        /// <summary>
        /// 融资暂停，融券暂停
        /// </summary>
        public const String NoShortingNoMarginFinancing = "0";
        /// <summary>
        /// 融资标的，融券暂停
        /// </summary>
        public const String ShortingNoMarginFinancing = "1";
        /// <summary>
        /// 融资暂停，融券标的
        /// </summary>
        public const String NoShortingMarginFinancing = "2";
        /// <summary>
        /// 融资标的，融券标的
        /// </summary>
        public const String ShortingAndMarginFinancing = "3";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetMarginBitText(string value)
        {
            // Each label gives the 融资 state first and the 融券 state second, e.g. "2" gives
            // 融资暂停，融券标的.
            switch (value)
            {
                case NoShortingNoMarginFinancing:
                    return "融资暂停，融券暂停";
                case ShortingNoMarginFinancing:
                    return "融资标的，融券暂停";
                case NoShortingMarginFinancing:
                    return "融资暂停，融券标的";
                case ShortingAndMarginFinancing:
                    return "融资标的，融券标的";
                default:
                    // Unknown values and null fall through here and are returned unchanged.
                    return value;
            }
        }
    }
}
