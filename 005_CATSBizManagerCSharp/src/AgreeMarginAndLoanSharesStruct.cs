using System;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 融资申请
    /// </summary>
    public class AgreeMarginApplyData
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { set; get; }

        /// <summary>
        /// 账户 
        /// </summary>
        public string acct { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 标的代码 
        /// </summary>
        public string symbol { set; get; }

        /// <summary>
        /// 委托金额
        /// </summary>
        public Single entrustAmount { set; get; }

        /// <summary>
        /// 委托数量
        /// </summary>
        public Single entrustBalance { set; get; }

        /// <summary>
        /// 约定期限
        /// </summary>
        public int compactTerm { set; get; }

        /// <summary>
        /// 约定费率 
        /// </summary>
        public Single fareRatio { set; get; }

        /// <summary>
        /// 次要费率 
        /// </summary>
        public Single subFareRatio { set; get; }

        /// <summary>
        /// 罚息利率 
        /// </summary>
        public Single fineRatio { set; get; }

        /// <summary>
        /// type has no stated meaning here. Pass it through as received.
        /// </summary>
        public string type { set; get; }

    }

   /// <summary>
   /// 融资了结
   /// </summary>
   public class AgreeMarginFinishReq
   {
       /// <summary>
       /// 账户类型 
       /// </summary>
       public string acctType { set; get; }

       /// <summary>
       /// 账户 
       /// </summary>
       public string acct { set; get; }

       /// <summary>
       /// Identifies the contract to settle. It matches allotNo in the query replies.
       /// </summary>
       public string allotNo { set; get; }

       /// <summary>
       /// 清偿金额 
       /// </summary>
       public Single repaidAmount { set; get; }
   }

   /// <summary>
   /// 融资了结 输出
   /// </summary>
   public class AgreeMarginFinishRsp
   {
       /// <summary>
       /// Echoes the contract number the settlement applied to.
       /// </summary>
       public string allotNo { set; get; }

       /// <summary>
       /// 需要清算的费用
       /// </summary>
       public double promiseFare { set; get; }

   }

    /// <summary>
    /// 融资了结查询
    /// </summary>
   public class AgreeMarginApplyQueryReq
   {
       /// <summary>
       /// 账户类型 
       /// </summary>
       public string acctType { set; get; }

       /// <summary>
       /// 账户
       /// </summary>
       public string acct { set; get; }

       /// <summary>
       /// 融资类型
       /// </summary>
       public string creditType { set; get; }

       /// <summary>
       /// 标的代码 
       /// </summary>
       public string symbol { set; get; }

       /// <summary>
       /// 约定期限 
       /// </summary>
       public int compactTerm { set; get; }

       /// <summary>
       /// 委托状态 
       /// </summary>
       public string status { set; get; }
   }

   /// <summary>
   /// Reply row for the financing application query. Amounts are double, while the request record
   /// uses Single.
   /// </summary>
   public class AgreeMarginApplyQueryRsp
   {
       /// <summary>
       /// 监控中心给出的时间 
       /// </summary>
       public string currDate { set; get; }

       /// <summary>
       /// 监控中心给出的时间 
       /// </summary>
       public string currTime { set; get; }

       /// <summary>
       /// 申请日期 
       /// </summary>
       public string initDate { set; get; }

       /// <summary>
       /// 合约编号 
       /// </summary>
       public string allotNo { set; get; }

       /// <summary>
       /// 营业部代码 
       /// </summary>
       public string branchNo { set; get; }

       /// <summary>
       /// 客户代码 
       /// </summary>
       public string clientId { set; get; }

       /// <summary>
       /// 资金账户 
       /// </summary>
       public string fundAccount { set; get; }

       /// <summary>
       /// 申请方式 
       /// </summary>
       public string appType { set; get; }

       /// <summary>
       /// 融资类型 
       /// </summary>
       public string creditType { set; get; }

       /// <summary>
       /// 货币类型 
       /// </summary>
       public string moneyType { set; get; }

       /// <summary>
       /// 交易所代码 
       /// </summary>
       public string exchange { set; get; }

       /// <summary>
       /// 股东账户 
       /// </summary>
       public string stockAccount { set; get; }

       /// <summary>
       /// 证券代码 
       /// </summary>
       public string stockCode { set; get; }

       /// <summary>
       /// 委托数量 
       /// </summary>
       public double entrustAmount { set; get; }

       /// <summary>
       /// 委托金额 
       /// </summary>
       public double entrustPrice { set; get; }

       /// <summary>
       /// 委托余额 
       /// </summary>
       public double entrustBalance { set; get; }

       /// <summary>
       /// 开始日期 
       /// </summary>
       public string beginDate { set; get; }

       /// <summary>
       /// 约定期限 
       /// </summary>
       public string compactTerm { set; get; }

       /// <summary>
       /// 约定费率 
       /// </summary>
       public double fareRatio { set; get; }

       /// <summary>
       /// 次要费率 
       /// </summary>
       public double subFareRatio { set; get; }

       /// <summary>
       /// 罚息利率 
       /// </summary>
       public double fineRatio { set; get; }

       /// <summary>
       /// 应计费用 
       /// </summary>
       public double promiseFare { set; get; }

       /// <summary>
       /// 状态 
       /// </summary>
       public string status { set; get; }

       /// <summary>
       /// 成交后的合约编号 
       /// </summary>
       public string confirmAllotNo { set; get; }

       /// <summary>
       /// 冻结数量 
       /// </summary>
       public double frozenAmount { set; get; }

       /// <summary>
       /// 冻结余额 
       /// </summary>
       public double frozenBalance { set; get; }

       /// <summary>
       /// 最低成交数量 
       /// </summary>
       public double minConfirmAmount { set; get; }

       /// <summary>
       /// 最低成交余额 
       /// </summary>
       public double minConfirmBalance { set; get; }

       /// <summary>
       /// 备注 
       /// </summary>
       public string remark { set; get; }

       /// <summary>
       /// 备注2 
       /// </summary>
       public string opStation { set; get; }

       /// <summary>
       /// 委托方式 
       /// </summary>
       public string opEntrustWay { set; get; }

       /// <summary>
       /// type, confirmAmount and entrustStatus are passed through without any rule attached.
       /// </summary>
       public string type { set; get; }

       public double confirmAmount { set; get; }

       public string entrustStatus { set; get; }
   }

    /// <summary>
    /// 余券查询
    /// </summary>
    public class LoanSharesQueryReq
   {
       /// <summary>
       /// 账户类型 
       /// </summary>
       public string acctType { set; get; }

       /// <summary>
       /// 账户
       /// </summary>
       public string acct { set; get; }

       /// <summary>
       /// 融资类型 
       /// </summary>
       public string creditType { set; get; }

       /// <summary>
       /// 标的代码 
       /// </summary>
       public string symbol { set; get; }
   }

    /// <summary>
    /// Lendable quantity is split into fixed term buckets of 0, 3, 7, 14, 28 and 182 days. A term
    /// outside these buckets has no field.
    /// </summary>
    public class LoanSharesQueryRsp
    {
        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 交易所代码 
        /// </summary>
        public string exchange { set; get; }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string stockCode { set; get; }

        /// <summary>
        /// 约定期限为 0 天可出借的余券数量 
        /// </summary>
        public double term0Amount { set; get; }

        /// <summary>
        /// 约定期限为 3 天可出借的余券数量
        /// </summary>
        public double term3Amount { set; get; }

        /// <summary>
        /// 约定期限为 7 天可出借的余券数量 
        /// </summary>
        public double term7Amount { set; get; }

        /// <summary>
        /// 约定期限为 14 天可出借的余券数量 
        /// </summary>
        public double term14Amount { set; get; }

        /// <summary>
        /// 约定期限为 28 天可出借的余券数量 
        /// </summary>
        public double term28Amount { set; get; }

        /// <summary>
        /// 约定期限为 182 天可出借的余券数量 
        /// </summary>
        public double term182Amount { set; get; }

        /// <summary>
        /// companyNo and type are reply fields with no stated meaning here.
        /// </summary>
        public int companyNo { set; get; }

        public string type { set; get; }

    }

    /// <summary>
    /// 余券查询
    /// </summary>
    public class LoanSharesQueryNewReq
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { set; get; }

        /// <summary>
        /// 账户
        /// </summary>
        public string acct { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 交易类型
        /// </summary>
        public string tradeType { set; get; }

        /// <summary>
        /// 标的代码 
        /// </summary>
        public string symbol { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string actionIn { set; get; }

        /// <summary>
        /// 最小期限 
        /// </summary>
        public int minTerm { set; get; }

        /// <summary>
        /// 最大期限
        /// </summary>
        public int maxTerm { set; get; }

        /// <summary>
        /// 可用仓位
        /// </summary>
        public string positionStr { set; get; }
    }

    /// <summary>
    /// Newer reply shape. It gives one row per term with its own term and maxTerm, instead of fixed
    /// bucket columns.
    /// </summary>
    public class LoanSharesQueryNewRsp
    {
        public string initDate { set; get; }
        public string teamNo { set; get; }
        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 交易所代码 
        /// </summary>
        public string exchange { set; get; }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string stockCode { set; get; }

        /// <summary>
        /// lendstkType, term, maxTerm and amount describe one lendable slice. amount is the
        /// quantity for that term.
        /// </summary>
        public string lendstkType { set; get; }
        /// <summary>
        /// Term is an int here, while compactTerm in the confirm reply is a string. Convert it
        /// before comparing the two.
        /// </summary>
        public int term { set; get; }
        public int maxTerm { set; get; }
        public double amount { set; get; }

        public int companyNo { set; get; }

        public string type { set; get; }
        public string note { set; get; }
        public string remark { set; get; }
    }

    /// <summary>
    /// 融资确认查询
    /// </summary>
    public class AgreeMarginConfirmQueryReq
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { set; get; }

        /// <summary>
        /// 账户 
        /// </summary>
        public string acct { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 标的代码 
        /// </summary>
        public string symbol { set; get; }

        /// <summary>
        /// 约定期限 
        /// </summary>
        public int compactTerm { set; get; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { set; get; }

    }

    /// <summary>
    /// 融资确认查询
    /// </summary>
    public class AgreeMarginConfirmQueryRsp
    {
        /// <summary>
        /// 申请日期 
        /// </summary>
        public string initDate { set; get; }

        /// <summary>
        /// 合约编号 
        /// </summary>
        public string allotNo { set; get; }

        /// <summary>
        /// 营业部代码 
        /// </summary>
        public string branchNo { set; get; }

        /// <summary>
        /// 客户代码 
        /// </summary>
        public string clientId { set; get; }

        /// <summary>
        /// 资金账户 
        /// </summary>
        public string fundAccount { set; get; }

        /// <summary>
        /// 合约委托方式 
        /// </summary>
        public string promiseType { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 货币类型 
        /// </summary>
        public string moneyType { set; get; }

        /// <summary>
        /// 交易所代码 
        /// </summary>
        public string exchange { set; get; }

        /// <summary>
        /// 证券代码 
        /// </summary>
        public string stockCode { set; get; }

        /// <summary>
        /// 成交数量 
        /// </summary>
        public double confirmAmount { set; get; }
        
        /// <summary>
        /// 成交价格 
        /// </summary>
        public double confirmPrice { set; get; }

        /// <summary>
        /// 成交余额 
        /// </summary>
        public double confirmBalance { set; get; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string beginDate { set; get; }

        /// <summary>
        /// 约定期限 
        /// </summary>
        public string compactTerm { set; get; }

        /// <summary>
        /// 实际占用天数 
        /// </summary>
        public int physicalDays { set; get; }

        /// <summary>
        /// 结束日期 
        /// </summary>
        public string endDate { set; get; }

        /// <summary>
        /// 最后清算日 
        /// </summary>
        public string subEndDate { set; get; }

        /// <summary>
        /// 约定费率 
        /// </summary>
        public double fareRatio { set; get; }

        /// <summary>
        /// 次要费率 
        /// </summary>
        public double subFareRatio { set; get; }

        /// <summary>
        /// 罚息利率 
        /// </summary>
        public double fineRatio { set; get; }

        /// <summary>
        /// 应计费用 
        /// </summary>
        public double promiseFare { set; get; }

        /// <summary>
        /// 已归还费用 
        /// </summary>
        public double repaidFare { set; get; }

        /// <summary>
        /// 罚息积数 
        /// </summary>
        public double fineIntegral { set; get; }

        /// <summary>
        /// 罚息计息日 
        /// </summary>
        public string fineDate { set; get; }

        /// <summary>
        /// 应计罚息 
        /// </summary>
        public double fineFare1 { set; get; }

        /// <summary>
        /// 已还罚息 
        /// </summary>
        public double fineFare2 { set; get; }

        /// <summary>
        /// 返还罚息 
        /// </summary>
        public double repaidFindFare { set; get; }

        /// <summary>
        /// 顺延指定 
        /// </summary>
        public string postponeFlag { set; get; }

        /// <summary>
        /// 顺延次数 
        /// </summary>
        public int postponeTimes { set; get; }

        /// <summary>
        /// 履约保证金 
        /// </summary>
        public double frozenAmount { set; get; }

        /// <summary>
        /// 冻结余额 
        /// </summary>
        public double frozenBalance { set; get; }

        /// <summary>
        /// 可归还数量 
        /// </summary>
        public double recoupAmount { set; get; }

        /// <summary>
        /// 可归还金额 
        /// </summary>
        public double recoupBalance { set; get; }

        /// <summary>
        /// 可归还本合约金额 
        /// </summary>
        public double recoupOtherBalance { set; get; }

        /// <summary>
        /// 已归还数量 
        /// </summary>
        public double repaidAmount { set; get; }

        /// <summary>
        /// 已归还金额 
        /// </summary>
        public double repaidBalance { set; get; }
        
        /// <summary>
        /// 状态 
        /// </summary>
        public string status { set; get; }

        /// <summary>
        /// 备注 
        /// </summary>
        public string remark { set; get; }

        /// <summary>
        /// 原始合约编号 
        /// </summary>
        public string oriAllotNo { set; get; }

        /// <summary>
        /// type has no stated meaning here. orderStatus below is a separate value from status.
        /// </summary>
        public string type { set; get; }

        /// <summary>
        /// 委托状态 
        /// </summary>
        public string orderStatus { set; get; }
    }

    /// <summary>
    /// 融资可撤查询
    /// </summary>
    public class AgreeMarginCanbeCanceledQueryReq
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { set; get; }

        /// <summary>
        /// 账户 
        /// </summary>
        public string acct { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 标的代码 
        /// </summary>
        public string symbol { set; get; }

        /// <summary>
        /// 约定期限 
        /// </summary>
        public int compactTerm { set; get; }

        /// <summary>
        /// 委托状态
        /// </summary>
        public string status { set; get; }
    }

    /// <summary>
    /// 融资可撤查询 输出
    /// </summary>
    public class AgreeMarginCanbeCanceledQueryRsp
    {
        /// <summary>
        /// 监控中心给出的时间 
        /// </summary>
        public string currDate { set; get; }
        
        /// <summary>
        /// 监控中心给出的时间 
        /// </summary>
        public string currTime { set; get; }

        /// <summary>
        /// 申请日期 
        /// </summary>
        public string initDate { set; get; }

        /// <summary>
        /// 合约编号 
        /// </summary>
        public string allotNo { set; get; }

        /// <summary>
        /// 营业部代码 
        /// </summary>
        public string branchNo { set; get; }

        /// <summary>
        /// 客户代码 
        /// </summary>
        public string clientId { set; get; }

        /// <summary>
        /// 资金账户 
        /// </summary>
        public string fundAccount { set; get; }

        /// <summary>
        /// 申请方式 
        /// </summary>
        public string appType { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 货币类型 
        /// </summary>
        public string moneyType { set; get; }

        /// <summary>
        /// 交易所代码 
        /// </summary>
        public string exchange { set; get; }

        /// <summary>
        /// 股东账户 
        /// </summary>
        public string stockAccount { set; get; }

        /// <summary>
        /// 证券代码 
        /// </summary>
        public string stockCode { set; get; }

        /// <summary>
        /// 委托数量 
        /// </summary>
        public double entrustAmount { set; get; }

        /// <summary>
        /// 委托价格 
        /// </summary>
        public double entrustPrice { set; get; }

        /// <summary>
        /// 委托余额 
        /// </summary>
        public double entrustBalance { set; get; }

        /// <summary>
        /// 开始日期 
        /// </summary>
        public string beginDate { set; get; }

        /// <summary>
        /// 约定期限 
        /// </summary>
        public string compactTerm { set; get; }

        /// <summary>
        /// 约定费率 
        /// </summary>
        public double fareRatio { set; get; }

        /// <summary>
        /// 次要费率 
        /// </summary>
        public double subFareRatio { set; get; }

        /// <summary>
        /// 罚息利率 
        /// </summary>
        public double fineRatio { set; get; }

        /// <summary>
        /// 应计费用 
        /// </summary>
        public double promiseFare { set; get; }

        /// <summary>
        /// 状态 
        /// </summary>
        public string status { set; get; }

        /// <summary>
        /// 成交后的合约编号 
        /// </summary>
        public string confirmAllotNo { set; get; }

        /// <summary>
        /// 冻结数量 
        /// </summary>
        public double frozenAmount { set; get; }

        /// <summary>
        /// 冻结金额 
        /// </summary>
        public double frozenBalance { set; get; }

        /// <summary>
        /// 最低成交数量 
        /// </summary>
        public double minConfirmAmount { set; get; }

        /// <summary>
        /// 最低成交余额 
        /// </summary>
        public double minConfirmBalance { set; get; }

        /// <summary>
        /// 备注 
        /// </summary>
        public string remark { set; get; }

        /// <summary>
        /// 备注2 
        /// </summary>
        public string opStation { set; get; }

        /// <summary>
        /// 委托方式 
        /// </summary>
        public string opEntrustWay { set; get; }
    }

    /// <summary>
    /// 能融资标的数量查询
    /// </summary>
    public class LoanSharesAmountCanbeBorrowedQueryReq
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { set; get; }

        /// <summary>
        /// 账户 
        /// </summary>
        public string acct { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 标的代码
        /// </summary>
        public string symbol { set; get; }
    }

    /// <summary>
    /// 能融资标的数量查询
    /// </summary>
    public class LoanSharesAmountCanbeBorrowedQueryRsp
    {
        /// <summary>
        /// 最大可融余额 
        /// </summary>
        public double maxBalance { set; get; }

        /// <summary>
        /// 最大可融金额 
        /// </summary>
        public double maxAmount { set; get; }
    }

    /// <summary>
    /// 融资了结查询
    /// </summary>
    public class AgreeMarginConfirmFinishedQueryReq
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { set; get; }

        /// <summary>
        /// 账户 
        /// </summary>
        public string acct { set; get; }

        /// <summary>
        /// 融资类型 
        /// </summary>
        public string creditType { set; get; }

        /// <summary>
        /// 标的代码 
        /// </summary>
        public string symbol { set; get; }

        /// <summary>
        /// 日期标志 
        /// </summary>
        public string dateFlag { set; get; }

        /// <summary>
        /// 开始日期 
        /// </summary>
        public string beginDate { set; get; }

        /// <summary>
        /// 结束日期 
        /// </summary>
        public string endDate { set; get; }

        /// <summary>
        /// 约定期限 
        /// </summary>
        public int compactTerm { set; get; }

        /// <summary>
        /// 委托状态 
        /// </summary>
        public string status { set; get; }
    }
}
