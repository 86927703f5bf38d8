/*
 * Describes one strategy account tied to a brokerage account: its type, account number, login flag
 * and descriptive text, plus dictionaries of fund records and position records. DeepClone returns
 * a copy with new dictionaries whose values come from each value's own DeepClone, so adding or
 * removing entries in the copy does not change the source.
 */
using System;
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 策略账户信息实体类
    /// 每个账户对应一个经纪业务账户
    /// </summary>
    public class CATSBizPMSTradeAcctInfo
    {
        public System.String m_strAcctType = null;//账户类型
        public System.String m_strAcct = null;//经纪业务账户
        /// <summary>
        /// Defaults to false, so a new instance counts as not logged in until the flag is set.
        /// </summary>
        public System.Boolean m_bLoginFlag = false;//登陆标志：true--已登入；false--未登入
        public System.String m_strBranchName = null;//营业部名称
        public System.String m_strName = null;//客户姓名
        public System.String m_strMainFlag = null;//是否主账户：y/n
        public System.String m_strRemark = null;//备注

        /// <summary>
        /// m_mFundInfo = new Dictionary&lt;String,CATSBizPMSTradeAcctFund&gt;()//账户资金情况。key值格式为：catsTradeAcct + "-" + tradeAcct + "-" + acctType
        /// </summary>
        public Dictionary<System.String, CATSBizPMSTradeAcctFund> m_mFundInfo = new Dictionary<System.String, CATSBizPMSTradeAcctFund>();

        /// <summary>
        /// m_mPositionInfo = new Dictionary&lt;System.String, CATSBizPMSTradeAcctPosition&gt;()//账户持仓情况
        /// </summary>
        public Dictionary<System.String, CATSBizPMSTradeAcctPosition> m_mPositionInfo = new Dictionary<System.String, CATSBizPMSTradeAcctPosition>();

        /// <summary>
        /// MemberwiseClone copies the flag and the strings. Each dictionary is then replaced and
        /// refilled key by key before returning. A null value throws NullReferenceException, and an
        /// empty dictionary yields an empty one.
        /// </summary>
        public CATSBizPMSTradeAcctInfo DeepClone()
        {
            CATSBizPMSTradeAcctInfo dataClone = (CATSBizPMSTradeAcctInfo)MemberwiseClone();

            // The new dictionary must be assigned before the loop, or the writes would land in the
            // source's dictionary.
            dataClone.m_mFundInfo = new Dictionary<string, CATSBizPMSTradeAcctFund>();
            foreach (KeyValuePair<string, CATSBizPMSTradeAcctFund> entry in m_mFundInfo)
            {
                CATSBizPMSTradeAcctFund tmp = entry.Value.DeepClone();
                dataClone.m_mFundInfo[entry.Key] = tmp;
            }

            dataClone.m_mPositionInfo = new Dictionary<string, CATSBizPMSTradeAcctPosition>();
            foreach (KeyValuePair<string, CATSBizPMSTradeAcctPosition> entry in m_mPositionInfo)
            {
                CATSBizPMSTradeAcctPosition tmp = entry.Value.DeepClone();
                dataClone.m_mPositionInfo[entry.Key] = tmp;
            }


            return dataClone;
        }
    }
}
