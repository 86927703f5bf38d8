/*
 * Maps the three history performance index codes pe, pb and close to their Chinese labels.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EHistoryPerfIndex
    {
        /// <summary>
        /// 市盈率
        /// </summary>
        public const String pe = "pe";

        /// <summary>
        /// 市净率
        /// </summary>
        public const String pb = "pb";

        /// <summary>
        /// 日涨跌
        /// </summary>
        public const String close = "close";


        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static String GetHistoryPerfIndexText(String code)
        {
            // Matching is exact and case-sensitive, so "PE" or "Close" is not recognized. Such
            // codes come back unchanged, as does any other unknown code or null.
            switch (code)
            {
                case pe:
                    return "市盈率";
                case pb:
                    return "市净率";
                case close:
                    return "日涨跌";
                default:
                    return code;
            }
        }

    }
}
