using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 子账户基本信息
    /// </summary>
    /// 
    public class CATSSubAcct
    {
        /// <summary>
        /// acctType and acct together make the key built by GetKey.
        /// </summary>
        public string acctType;       // 账户类型
        public string acct;           // 资金账号
        public string m_strBranchNameEx; // 营业部名称
        public bool m_bBindWithCatsAcct = true; // 是否绑定
        public bool m_bLoginFlag;              //是否默认资金登录
        /// <summary>
        /// Created empty for each instance, so it is never null unless it is reassigned.
        /// </summary>
        public List<CATSStockAcct> m_listStockAcct = new List<CATSStockAcct>(); // 股东账户列表

        public string m_sRemark;         // 资金账户的备注信息
            public string m_strProdctId;        // 产品ID
            public string m_strBranchName;      // 营业部名称
            public string m_strName;            // 账户名称
            public string m_strMainFlag;        // 主资金账号标志

        /// <summary>
        /// Builds "type~acct", for example "0~12345". The key is only unique if the account type
        /// never contains "~".
        /// </summary>
        public string GetKey()
        {
            return acctType + "~" + acct;
        }

        /// <summary>
        /// "0" means the password is not checked and "1" means it is checked.
        /// </summary>
        public string m_spcashStatus;          //普通账户密码校验 0:不校验 1:校验
    }

    /// <summary>
    /// 股票账户信息
    /// </summary>
    /// 
public class CATSStockAcct
{
    /// <summary>
    /// Holds exchange codes such as SSEX, SZEX or HKEX.
    /// </summary>
    public string m_strExchange;    // 交易所代码       SSEX SZEX HKEX
    public string m_strStockAcct;   // 股票账户
    /// <summary>
    /// "T" marks the main account and "M" an ordinary account.
    /// </summary>
    public string m_strMainFlag;    // 主账户标志	T--主账户 M--普通账户
}
}
