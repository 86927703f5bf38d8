/*
 * Request and response fields for repaying with securities directly: account, symbol, whole-number
 * quantity and contract go in, and an entrust number comes back.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class DirectStockRepayReqField
    {
        public string acctType;          //账户类型
        public string acct;                 //账户
        public string symbol;               //证券代码
        public int qty;                        //证券数量
        public string compactId;               //合同ID
        public string cashgroupProp;        //指定待还款现金组最小资产属性
        public string lockFlag;           //锁定标志
    }

    public class DirectStockRepayRspField
    {
        public string entustNo;               //委托编号
    }
}
