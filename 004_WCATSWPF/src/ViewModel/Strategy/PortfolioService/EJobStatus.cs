/*
 * Names five job status codes "0" to "4" and converts a status code to display text, some of it
 * fixed and some of it localized.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    public class EJobStatus
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public const String Initialize = "0";

        /// <summary>
        /// 执行中
        /// </summary>
        public const String Executing = "1";

        /// <summary>
        /// 部分完成
        /// </summary>
        public const String PartSuccess = "2";
        /// <summary>
        /// 完成
        /// </summary>
        public const String Success = "3";

        /// <summary>
        /// 失败
        /// </summary>
        public const String Failed = "4";
        /// <summary>
        /// 根据字典项返回对应值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetJobStatusText(string type)
        {
            // Initialize and PartSuccess return fixed Chinese text, while the other three go
            // through ResourcesHelper. Only those three therefore follow the resource language.
            switch (type)
            {
                case EJobStatus.Initialize:
                    return "初始化";
                case EJobStatus.Executing:
                    return System.ResourcesHelper.GetResource("Res_InExecution");  //执行中
                case EJobStatus.PartSuccess:
                    return "部分完成";
                case EJobStatus.Success:
                    return System.ResourcesHelper.GetResource("Res_Complete_WanCheng");  //完成
                case EJobStatus.Failed:
                    return System.ResourcesHelper.GetResource("Res_Failed");   //失败
                default:
                    // Unknown codes are returned unchanged, and null comes back as null.
                    return type;
            }
        }
    }
}
