/*
 * Names the long and short open-direction codes "0" and "1" and converts them to leverage labels.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EOpenDir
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
        /// <param name="code"></param>
        /// <returns></returns>
        public static String GetOpenDirText(String code)
        {
            // Returns 多头杠杆 for "0" and 空头杠杆 for "1". Any other code, null included, comes back
            // unchanged.
            switch (code)
            {
                case LongPosition:
                    return "多头杠杆";
                case ShortSale:
                    return "空头杠杆";
                default:
                    return code;
            }
        }

    }
}
