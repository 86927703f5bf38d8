/*
 * Request fields for a market-data ranking-list query, selecting by depth count, security type,
 * exchange, main-contract flag and product.
 */
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    public class MDRankListReqField
    {
        public int topnum;               //档位个数 可为空，为空代表查交易所最优的50档
        public string security_type;     //证券类型
        public string exchange;          //交易所
        public string main_contract;     //主力合约标识--主力合约的次月或者次季合约不是主力合约；金属期货合约月份1和7的才是主力合约；硬期权买卖各五档行情主力合约是3和（6或9）；
        public string product;           //271市场行情中的商品代码
    }
}
