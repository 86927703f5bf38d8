using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 市场类型
    /// </summary>
    public class EExchgeType
    {
        /// <summary>
        /// 上海证券交易所
        /// </summary>
        public const String sh = "1";
        /// <summary>
        /// 深圳证券交易所
        /// </summary>
        public const String sz = "2";
        /// <summary>
        /// 北京证券交易所
        /// </summary>
        public const String bj = "9";

        /// <summary>
        /// 沪股通
        /// </summary>
        public const String hgt = "G";
        /// <summary>
        /// 深股通
        /// </summary>
        public const String sgt = "S";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetExchgeTypeText(string type)
        {
            // Only the three exchanges get abbreviations. The Connect codes "G" and "S" come back
            // as raw codes.
            switch (type)
            {
                case EExchgeType.sh:
                    return "SH";
                case EExchgeType.sz:
                    return "SZ";
                case EExchgeType.bj:
                    return "BJ";
                default:
                    return type;
            }
        }
    }
}
