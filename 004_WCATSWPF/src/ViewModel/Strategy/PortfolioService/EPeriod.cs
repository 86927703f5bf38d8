using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// Period codes pair a count with a unit of D, W, M or Y. For example, "6M" is six months and
    /// "0D" is the current day.
    /// </summary>
    public class EPeriod
    {
        /// <summary>
        /// 当日
        /// </summary>
        public const String Today = "0D";

        /// <summary>
        /// 最近一周
        /// </summary>
        public const String Last1Week = "1W";

        /// <summary>
        /// 最近一个月
        /// </summary>
        public const String Last1Month = "1M";

        /// <summary>
        /// 最近半年
        /// </summary>
        public const String Last6Month = "6M";

        /// <summary>
        /// 最近一年
        /// </summary>
        public const String Last1Year = "1Y";

        /// <summary>
        /// 最近三年
        /// </summary>
        public const String Last3Year = "3Y";
    }
}
