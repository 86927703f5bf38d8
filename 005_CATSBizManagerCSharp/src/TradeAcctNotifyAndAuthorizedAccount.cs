using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 交易类账户状态提醒
    /// </summary>
    public class TradeAcctNotifyItem
    {
        /// <summary>
        /// 详细信息
        /// </summary>
        public string sKey;
        public string sValue;
        /// <summary>
        /// 扩展参数
        /// </summary>
        public string sExtraParam;
    }
    /// <summary>
    /// 交易类账户状态提醒
    /// </summary>
    public class TradeAcctNotify
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string sAcctType;
        /// <summary>
        /// 账户
        /// </summary>
        public string sAcct;
        /// <summary>
        /// 提醒大类
        /// </summary>
        public string sType;
        /// <summary>
        /// 提醒子类
        /// </summary>
        public string sSubType;
        /// <summary>
        /// 提醒标题
        /// </summary>
        public string sTitle;
        /// <summary>
        /// 提醒日期
        /// </summary>
        public string sDate;
        /// <summary>
        /// 提醒时间
        /// </summary>
        public string sTime;
        /// <summary>
        /// 备注信息
        /// </summary>
        public List<TradeAcctNotifyItem> items = new List<TradeAcctNotifyItem>();
    }

    /// <summary>
    /// 产品授权账户信息
    /// </summary>
    public class ProductAuthorizedAccount
    {
        /// <summary>
        /// CATS账户
        /// </summary>
        public string sCatsacct;
        /// <summary>
        /// 投资经理
        /// </summary>
        public string sManagerId;
        /// <summary>
        /// 产品ID
        /// </summary>
        public string sProductId;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string sProductName;
        /// <summary>
        /// 账户类型
        /// </summary>
        public string sAccttype;
        /// <summary>
        /// 账户
        /// </summary>
        public string sAcct;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string sClientName;
        /// <summary>
        /// 状态 已停用("0")；已启用("1");已变更
        /// </summary>
        public string sStatus;
        /// <summary>
        /// 错误代码 0-正常 1-账户信息变更
        /// </summary>
        public string sErrorCode;
        /// <summary>
        /// 账户状态描述
        /// </summary>
        public string sErrorMsg;
    }
}
