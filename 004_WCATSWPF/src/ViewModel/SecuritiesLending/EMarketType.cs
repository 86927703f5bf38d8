/*
 * Maps market codes to display labels, partly from localized resources, and builds code-to-label
 * dictionaries for market filters. Plain Shenzhen and Shanghai codes get the resource name plus
 * "A". Basket sub-codes get the bare resource name, and the cross-market basket uses a fixed
 * Chinese label.
 */
using System.Collections.Generic;
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public class EMarketType
    {
        public const string shenzhen = "0";
        public const string shanghai = "1";
        public const string basket = "B";
        public const string basketSh = "B1";
        public const string basketSz = "B2";
        public const string basketKsc = "B3";
        /// <summary>
        /// 深圳新股
        /// </summary>
        public const string ShenZhenNew = "2";
        /// <summary>
        /// 市场类型描述
        /// </summary>
        /// <param name="type">市场类型值</param>
        public static string GetText(string type)
        {
            switch (type)
            {
                // Codes "0" and "2" share one label, so GetText cannot tell the new-share Shenzhen
                // code from the ordinary one.
                case shenzhen :
                case ShenZhenNew:
                    return ResourcesHelper.GetResource("Res_Shenzhen") + "A";
                case shanghai :
                    return ResourcesHelper.GetResource("Res_Shanghai") + "A";
                case basket :
                    return ResourcesHelper.GetResource("Res_Basket");
                // "B1" and "B2" use the same resources as "1" and "0" but without the "A" suffix.
                case basketSh :
                    return ResourcesHelper.GetResource("Res_Shanghai");
                case basketSz :
                    return ResourcesHelper.GetResource("Res_Shenzhen");
                case basketKsc:
                    return "跨市场";
                default:
                    return type;
            }
        }

        /// <summary>
        /// 过滤市场类型
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值，值是实际显示值</returns>
        public static Dictionary<string, string> FilterMarketTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // The "all" label comes from the Res_All resource and is keyed by string.Empty, so
                // that key must not also appear in keys.
                dic.Add(string.Empty, ResourcesHelper.GetResource("Res_All"));
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
