/*
 * Turns the algorithm type code "18" into the label ZJPOV6.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EAlgoType
    {
        /// <summary>
        /// POV6算法
        /// </summary>
        public const String ZJPOV6 = "18";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetAlgoTypeText(string type)
        {
            // Starts empty, so any other code, null included, yields an empty string rather than
            // the input.
            string text = string.Empty;
            if (type == ZJPOV6)
            {
                text = "ZJPOV6";
            }

            return text;
        }
    }
}
