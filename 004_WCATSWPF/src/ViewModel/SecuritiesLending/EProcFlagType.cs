/*
 * Lists the processing-status letter codes and maps them to labels. GetText also accepts the digit
 * codes "1", "2" and "0" as aliases of D, H and N.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 处理状态
    /// </summary>
    public class EProcFlagType
    {
        /// <summary>
        /// 预处理
        /// </summary>
        public const string Pretreatmentl = "P";
        /// <summary>
        /// 已办理
        /// </summary>
        public const string AlreadyDealtWith = "D";
        /// <summary>
        /// 失败
        /// </summary>
        public const string Fail = "F";
        /// <summary>
        /// 挂起
        /// </summary>
        public const string Hund = "H";
        /// <summary>
        ///未处理
        /// </summary>
        public const string Untreated = "N";
        /// <summary>
        /// 成功
        /// </summary>
        public const string Success = "S";
        /// <summary>
        /// 办理中
        /// </summary>
        public const string Inprocess = "W";
        /// <summary>
        /// 部分确认
        /// </summary>
        public const string PartConfirm = "T";

        public static string GetText(string type)
        {
            switch (type)
            {
                // Stacked case labels share one result, so GetText("1") and GetText("D") both give
                // "已办理".
                case "1" :
                case AlreadyDealtWith :
                    return "已办理";
                case Fail :
                    return "失败";
                case "2" :
                case Hund :
                    return "挂起";
                // "0" and "N" both read "未处理". No digit alias exists for the other letters, so
                // "3", for example, is returned unchanged.
                case "0" :
                case Untreated:
                    return "未处理";
                case Pretreatmentl :
                    return "预处理";
                case Success :
                    return "成功";
                case Inprocess :
                    return "办理中";
                case PartConfirm :
                    return "部分确认";
                // Unknown codes, lower-case letters included, are returned as given; "s" stays
                // "s".
                default:
                    return type;
            }
        }
    }
}
