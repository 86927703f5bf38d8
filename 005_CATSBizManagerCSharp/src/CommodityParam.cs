/*
 * Describes a market and product selection together with the account types it applies to.
 * Instances can be copied, compared on their four string fields, and rendered as a
 * semicolon-joined request string.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class CommodityParam
    {
        /// <summary>
        /// 账号类型列表
        /// </summary>
        public List<string> acctTypes = new List<string>();

        /// <summary>
        /// 交易市场
        /// </summary>
        public string commodityType;

        /// <summary>
        /// 交易品种
        /// </summary>
        public string commoditySubType;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string exchange;

        /// <summary>
        /// 参数
        /// </summary>
        public string flag;

        public void CopyTo(CommodityParam commodityParam)
        {
            commodityParam.commodityType = commodityType;
            commodityParam.commoditySubType = commoditySubType;
            commodityParam.exchange = exchange;
            commodityParam.flag = flag;
            // A new list is built so the target never shares the source's list; the strings in it
            // are immutable, so the copy is complete.
            commodityParam.acctTypes = new List<string>(this.acctTypes);
        }
        public string ToReqString()
        {
            // Example: type A, subtype B, exchange C and a null flag give "A;B;C;", because
            // concatenating null adds nothing.
            return this.commodityType + ";" + this.commoditySubType + ";" + this.exchange + ";" + this.flag;
        }

        public static bool CommodityParamEqual(CommodityParam x, CommodityParam y)
        {
            bool result = false;
            // If either argument is null the result is false, even when both are null. acctTypes
            // plays no part in the comparison.
            if (x != null && y != null)
            {
                result = (x.commodityType == y.commodityType &&
                    x.commoditySubType == y.commoditySubType &&
                    x.exchange == y.exchange &&
                    x.flag == y.flag);
            }
            return result;
        }
    }
}
