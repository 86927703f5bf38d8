/*
 * Names the eight group status codes "1" to "8", and turns a status code into its Chinese status
 * text for display.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    /// <summary>
    /// 只有公募组合才使用
    /// </summary>
    public class EGroupStatus
    {
        /// <summary>
        /// 方案执行中
        /// </summary>
        public const String PlanExecuting = "1";

        /// <summary>
        /// 已完成
        /// </summary>
        public const String PlanSucceed = "2";

        /// <summary>
        /// 方案已执行
        /// </summary>
        public const String PlanExecuted = "3";

        /// <summary>
        /// 已退出
        /// </summary>
        public const String PlanQuit = "4";

        /// <summary>
        /// 参与失败
        /// </summary>
        public const String Fail = "5";

        /// <summary>
        /// 参与正常
        /// </summary>
        public const String Normal = "6";

        /// <summary>
        /// 注销失败
        /// </summary>
        public const String UnsubscribeFail = "7";

        /// <summary>
        /// 销户中
        /// </summary>
        public const String CloseAcct = "8";

        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetEGroupStatusText(string status)
        {
            // Cases compare against the constants, so changing a constant's value changes which
            // input matches without any edit to the switch. Each named status has exactly one
            // fixed Chinese label.
            switch (status)
            {
                case PlanExecuting:
                    return "方案执行中";
                case PlanSucceed:
                    return "已完成";
                case PlanExecuted:
                    return "方案已执行";
                case PlanQuit:
                    return "已退出";
                case Fail:
                    return "参与失败";
                case Normal:
                    // Code "6" is shown as 正常, without the 参与 wording in the field summary.
                    return "正常";
                case UnsubscribeFail:
                    return "注销失败";
                case CloseAcct:
                    return "销户中";
                default:
                    // Unrecognized codes, and null, are returned exactly as passed, so the caller
                    // always receives some text. For example, "9" comes back as "9".
                    return status;
            }
        }
    }
}
