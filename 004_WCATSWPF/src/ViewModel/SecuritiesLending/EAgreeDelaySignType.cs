/*
 * Maps the seven agreed-extension flag codes, "0" to "6", to Chinese display labels and builds
 * code-to-label dictionaries for selection lists. GetText turns one code into its label.
 * FilteAgreeDelaySignTypeDic calls GetText for each requested code and can first add an "all"
 * entry.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 委托报价集，约定展期标志
    /// </summary>
    public class EAgreeDelaySignType
    {
        /// <summary>
        /// 属性约定展期标志 0:未展期；1：提出展期-已确认；2：提出展期-未确认；3：提出展期-已撤单；4：已拒绝展期；5：提出展期-待确认；6：提出展期-办理中
        /// </summary>
        public const string NoDelay = "0";
        public const string PutForwardHasConfirm = "1";
        public const string PutForwardNoConfirm = "2";
        public const string PutForwardHasCancel = "3";
        public const string HasRejectForward = "4";
        public const string PutForwardWaitConfirm = "5";
        public const string PutForwardHasHandling = "6";
        /// <summary>
        /// 获取展期标志描述值
        /// </summary>
        /// <param name="type">展期标志值</param>
        public static string GetText(string type)
        {
            // Unknown codes, null included, fall to the default branch and come back unchanged, so
            // a code not listed here shows as its raw value instead of failing.
            switch (type)
            {
                case NoDelay :
                    return "未展期";
                case PutForwardHasConfirm:
                    return "提出展期-已确认";
                case PutForwardNoConfirm:
                    return "提出展期-未确认";
                case PutForwardHasCancel:
                    return "提出展期-已撤单";
                case HasRejectForward:
                    return "已拒绝展期";
                case PutForwardWaitConfirm:
                    return "提出展期-待确认";
                case PutForwardHasHandling:
                    return "提出展期-办理中";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤约定展期标志
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值|显示描述，值是实际显示值</returns>
        public static Dictionary<string, string> FilteAgreeDelaySignTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The empty-string key stands for the "all" choice; passing string.Empty in keys
                // as well makes Add throw on the duplicate key.
                dic.Add(string.Empty, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // Dictionary.Add throws on a repeated key, so keys must be distinct: for
                    // example ("1","1") throws, and a null entry also throws.
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
