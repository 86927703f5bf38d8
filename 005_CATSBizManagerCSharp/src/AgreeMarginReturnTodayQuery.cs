using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Request for margin contracts repaid today. It pages like the other queries, passing
    /// positionStr back with up to requestNum rows per call.
    /// </summary>
    public class AgreeMarginReturnTodayQueryReq
    {
        /// <summary>
        /// 
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }

        /// <summary>
        /// 
        /// 账户
        /// </summary>
        public string acct { get; set; }

        /// <summary>
        /// 
        /// 授信类型
        /// </summary>
        public string creditType { get; set; }

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }

        /// <summary>
        /// 
        /// 定位串
        /// </summary>
        public string positionStr { get; set; }

        /// <summary>
        /// 
        /// 请求个数
        /// </summary>
        public int requestNum { get; set; }

    }

    /// <summary>
    /// Row for a contract repaid today. The fields are the same as in
    /// AgreeMarginConfirmFinishedQueryRsp, so a mapper can be shared if the two stay in step.
    /// compactTerm is a string, while physicalDays and postponeTimes are ints.
    /// </summary>
    public class AgreeMarginReturnTodayQueryRsp
    {
        /// <summary>
        /// 
        /// 成交日期
        /// </summary>
        public string initDate { get; set; }

        /// <summary>
        /// 
        /// 分配合同编号
        /// </summary>
        public string allotNo { get; set; }

        /// <summary>
        /// 
        /// 机构
        /// </summary>
        public string branchNo { get; set; }

        /// <summary>
        /// 
        /// 资金账户
        /// </summary>
        public string clientId { get; set; }

        /// <summary>
        /// 
        /// 股东账户
        /// </summary>
        public string fundAccount { get; set; }

        /// <summary>
        /// 
        /// 合约类型
        /// </summary>
        public string promiseType { get; set; }

        /// <summary>
        /// 
        /// 授信类型
        /// </summary>
        public string creditType { get; set; }

        /// <summary>
        /// 
        /// 融资币种
        /// </summary>
        public string moneyType { get; set; }

        /// <summary>
        /// 
        /// 市场
        /// </summary>
        public string exchange { get; set; }

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string stockCode { get; set; }

        /// <summary>
        /// 
        /// 规定数量金额
        /// </summary>
        public double confirmAmount { get; set; }

        /// <summary>
        /// 
        /// 规定价格
        /// </summary>
        public double confirmPrice { get; set; }

        /// <summary>
        /// 
        /// 约定金额
        /// </summary>
        public double confirmBalance { get; set; }

        /// <summary>
        /// 
        /// 开始日期
        /// </summary>
        public string beginDate { get; set; }

        /// <summary>
        /// 
        /// 规定期限
        /// </summary>
        public string compactTerm { get; set; }

        /// <summary>
        /// 
        /// 实际天数
        /// </summary>
        public int physicalDays { get; set; }

        /// <summary>
        /// 
        /// 到期日期
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        /// 
        /// 原始一期
        /// </summary>
        public string subEndDate { get; set; }

        /// <summary>
        /// 
        /// 费率
        /// </summary>
        public double fareRatio { get; set; }

        /// <summary>
        /// 
        /// 应续费率
        /// </summary>
        public double subFareRatio { get; set; }

        /// <summary>
        /// 
        /// 罚息利率
        /// </summary>
        public double fineRatio { get; set; }

        /// <summary>
        /// 
        /// 应还利息
        /// </summary>
        public double promiseFare { get; set; }

        /// <summary>
        /// 
        /// 已还利息
        /// </summary>
        public double repaidFare { get; set; }

        /// <summary>
        /// 
        /// 违约罚息本金
        /// </summary>
        public double fineIntegral { get; set; }

        /// <summary>
        /// 
        /// 利息罚息开始日期
        /// </summary>
        public string fineDate { get; set; }

        /// <summary>
        /// 
        /// 利息罚息利息
        /// </summary>
        public double fineFare1 { get; set; }

        /// <summary>
        /// 
        /// 利息罚息本金
        /// </summary>
        public double fineFare2 { get; set; }

        /// <summary>
        /// 
        /// 已还罚息
        /// </summary>
        public double repaidFindFare { get; set; }

        /// <summary>
        /// 
        /// 展期标识
        /// </summary>
        public string postponeFlag { get; set; }

        /// <summary>
        /// 
        /// 展期次数
        /// </summary>
        public int postponeTimes { get; set; }

        /// <summary>
        /// 
        /// 互斥冻结证券数量
        /// </summary>
        public double frozenAmount { get; set; }

        /// <summary>
        /// 
        /// 互斥冻结金额
        /// </summary>
        public double frozenBalance { get; set; }

        /// <summary>
        /// 
        /// 可用证券数量
        /// </summary>
        public double recoupAmount { get; set; }

        /// <summary>
        /// 
        /// 可用金额
        /// </summary>
        public double recoupBalance { get; set; }

        /// <summary>
        /// 
        /// 其他金额
        /// </summary>
        public double recoupOtherBalance { get; set; }

        /// <summary>
        /// 
        /// 还出证券数量
        /// </summary>
        public double repaidAmount { get; set; }

        /// <summary>
        /// 
        /// 还出金额
        /// </summary>
        public double repaidBalance { get; set; }

        /// <summary>
        /// 
        /// 合约状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 
        /// 原始分配合同编号
        /// </summary>
        public string oriAllotNo { get; set; }

        /// <summary>
        /// 
        /// 合约种类
        /// </summary>
        public string type { get; set; }
    }
}
