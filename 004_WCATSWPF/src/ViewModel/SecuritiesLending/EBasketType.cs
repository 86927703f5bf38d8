/*
 * Converts the basket-type codes "A", "0" and "5" to labels and builds code-to-label dictionaries
 * for selection lists. Only these three codes are declared, so other codes named in the class
 * summary come back unchanged from GetText.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 篮子类型，value：0：证金篮子(可约)；1：客户篮子(可约)；3：自营篮子（可约）；4：证金篮子(不可约)；5：客户篮子(不可约)
    /// </summary>
    public class EBasketType
    {
        public const string All = "A";
        public const string ZjBasket = "0";
        public const string CustomerBasket = "5";

        /// <summary>
        /// 获取状态描述值
        /// </summary>
        /// <param name="type">状态值</param>
        public static string GetText(string type)
        {
            switch (type)
            {
                case All:
                    return "全部";
                case ZjBasket:
                    return "证金篮子(可约)";
                case CustomerBasket:
                    return "客户篮子(不可约)";
                default:
                    return type;
            }
        }
        /// <summary>
        /// 过滤合约类型
        /// </summary>
        /// <param name="isAddAll">是否新增"全部"值</param>
        /// <param name="keys">待过滤的键组</param>
        /// <returns>过滤后的结果集，键是值|显示描述，值是实际显示值</returns>
        public static Dictionary<string, string> FilterEBasketTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                // Here the "all" entry is keyed by "A" rather than string.Empty, so passing "A" in
                // keys as well makes Add throw.
                dic.Add(All, "全部");
            }
            if (keys != null && keys.Length > 0)
            {
                foreach (var key in keys)
                {
                    // For example, "0" adds "证金篮子(可约)", while a code such as "1" is stored with
                    // the label "1".
                    dic.Add(key, GetText(key));
                }
            }
            return dic;
        }
    }
}
