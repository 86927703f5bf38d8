using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// Product states with no text lookup here, so callers only compare against these codes.
    /// </summary>
    public class EProductStatus
    {
        /// <summary>
        /// 已经开户初始化
        /// </summary>
        public const String Initialize = "0";

        /// <summary>
        /// 开户中
        /// </summary>
        public const String Open = "1";

        /// <summary>
        /// 终止
        /// </summary>
        public const String Delete = "2";
   
    }
}
