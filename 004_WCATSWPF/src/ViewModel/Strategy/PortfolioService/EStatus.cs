/*
 * Names the long and short codes "0" and "1" and converts a status code to the plain label 多头 or
 * 空头.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EStatus
    {
        /// <summary>
        /// 多头
        /// </summary>
        public const String LongPosition = "0";

        /// <summary>
        /// 空头
        /// </summary>
        public const String ShortSale = "1";


        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetStatusText(string status)
        {
            // Uses the same code values as EOpenDir but returns labels without 杠杆. An unknown or
            // null status comes back as passed.
            switch (status)
            {
                case LongPosition:
                    return "多头";
                case ShortSale:
                    return "空头";
                default:
                    return status;
            }
        }
    }
}
