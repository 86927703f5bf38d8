/*
 * Names six virtual account status codes "0" to "5" and converts a status code to display text,
 * mixing fixed Chinese labels with resource lookups.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EVacStatus
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public const String Initialize = "0";

        /// <summary>
        /// 正常
        /// </summary>
        public const String Normal = "1";
        /// <summary>
        /// 销户中
        /// </summary>
        public const String AccountCancellationInProgress = "2";

        /// <summary>
        /// 已销户
        /// </summary>
        public const String AccountClosed = "3";

        /// <summary>
        /// 异常
        /// </summary>
        public const String Abnormal = "4";
        /// <summary>
        /// 冻结状态
        /// </summary>
        public const String Freeze = "5";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetVacStatusText(string type)
        {
            // Normal and Abnormal go through ResourcesHelper, so they follow the resource
            // language. The other statuses are fixed Chinese strings.
            switch (type)
            {
                case EVacStatus.Initialize:
                    return "初始化";
                case EVacStatus.Normal:
                    return System.ResourcesHelper.GetResource("Res_Normal_ZhengChang");  //正常
                case EVacStatus.AccountCancellationInProgress:
                    return "销户中";
                case EVacStatus.AccountClosed:
                    return "已销户";
                case EVacStatus.Abnormal:
                    return System.ResourcesHelper.GetResource("Res_Abnormal");   //异常
                // This literal equals the Freeze constant's value, so it acts as the Freeze case.
                // If Freeze were given another value, the two would no longer match.
                case "5":
                    return "冻结";
                default:
                    // Any other code, null included, is returned unchanged.
                    return type;
            }
        }
    }
}
