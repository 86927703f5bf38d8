/*
 * Login response shapes. The consultant login returns accounts linked to products, while the
 * ordinary login returns client and branch details together with a list of shareholder accounts
 * per exchange.
 */
using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    #region 登录响应回包属性-理财姐	GC00375002
        public class ConsultantLoginAccount
	    {
		public string productId;		/*产品代码*/
		public string acct;			    /*账户*/
		public string acctType;			/*账户类型*/
        public string productShortName; /*产品简称*/
	    }
    #endregion

    #region 登录响应回包属性-普通	GC00375102,GC00375103
    public class StockAccount
    {
        public string exchange;
        public string exchangeType;
        public string stockAcct;
        public string mainFlag;
        public string holderKind;
        public string seatNo;
    }
    public class AccountInfoRsp
    {
        public string branchNo;         /* 机构号*/
        public string branchName;       /* 机构名称*/
        public string clientName;       /* 客户姓名*/
        public string clientStatus;     /* 客户状态描述*/
        public string fullName;         /* 客户全称 */
        public string clientId;         /* 客户号 */
        public string fundAccount;      /*基金账户*/

        /// <summary>
        /// Initialised empty, so a login with no shareholder accounts gives an empty list rather
        /// than null.
        /// </summary>
        public List<StockAccount> stockAccounts = new List<StockAccount>();
    }
    #endregion
}
