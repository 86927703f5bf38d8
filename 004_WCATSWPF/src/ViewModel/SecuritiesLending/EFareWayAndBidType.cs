/*
 * Lists the four fee-way and bid-type codes "0" to "3" with their labels and builds dictionaries
 * for selection lists. Its "3" is the same string as EFareWayType.discount, whose GetText also
 * labels it 折扣.
 */
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.SecuritiesLending
{

    public class EFareWayAndBidType
    {
        /// <summary>
        /// 普通
        /// </summary>
        public const string NORMAL = "0";
        /// <summary>
        /// 竞价
        /// </summary>
        public const string BID = "1";
        /// <summary>
        /// 竞拍
        /// </summary>
        public const string AUCTION = "2";
        /// <summary>
        /// 折扣
        /// </summary>
        public const string DISCOUNT = "3";

        /// <summary>
        /// Unknown codes are returned as given, so a null input gives a null result.
        /// </summary>
        public static string GetText(string type)
        {
            switch (type)
            {
                case "0":
                    return "普通";
                case "1":
                    return "竞价";
                case "2":
                    return "竞拍";
                case "3":
                    return "折扣";
                default:
                    return type;
            }
        }

        /// <summary>
        /// isAddAll defaults to false here, unlike in EFareWayType. When it is true, the
        /// empty-string 全部 entry is added before the keys, and a key equal to "" then throws
        /// ArgumentException as a duplicate.
        /// </summary>
        public static Dictionary<string, string> FilteFareWayAndBidTypeDic(bool isAddAll = false, params string[] keys)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (isAddAll)
            {
                dic.Add(string.Empty, "全部");
            }

            if (keys != null && keys.Length > 0)
            {
                foreach (string key in keys)
                {
                    dic.Add(key, GetText(key));
                }
            }

            return dic;
        }
    }
}
