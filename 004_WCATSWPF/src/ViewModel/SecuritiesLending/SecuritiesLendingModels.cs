using Newtonsoft.Json;

using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 登录鉴权接口( c# dll 接口)
    /// </summary>
    public class ClientIdLogin
    {
        /// <summary>
        /// Every string property in these models uses default! to satisfy nullable analysis.
        /// Nothing here guarantees a non-null value when a payload omits the field.
        /// </summary>
        public string AcctType { get; set; } = default!;
        public string FundAccount { get; set; } = default!;
        public string ClientId { get; set; } = default!;
        public string Token { get; set; } = default!;
    }

    /// <summary>
    /// CATS 通协议 融出池查询
    /// </summary>
    public class AvailablepoolCatsQueryItem
    {
        /// <summary>
        /// All fields, including dates, terms and quantities, are kept as strings just as they are
        /// received. Callers parse them where they need numbers.
        /// </summary>
        public string TrdDate { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 最小期限
        /// </summary>
        public string MinTerm { get; set; } = default!;

        /// <summary>
        /// 最大期限
        /// </summary>
        public string Term { get; set; } = default!;

        /// <summary>
        /// 期限类别
        /// </summary>
        public string TermType { get; set; } = default!;

        /// <summary>
        /// 额度
        /// </summary>
        public string Qty { get; set; } = default!;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 费用算法
        /// </summary>
        public string FareWay { get; set; } = default!;
    }
    /// <summary>
    /// 推荐标的 融出池列表
    /// </summary>
    public class RecommendSecuListQuerysumItem
    {
        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 最小期限
        /// </summary>
        public string MinTerm { get; set; } = default!;

        /// <summary>
        /// 最大期限
        /// </summary>
        public string MaxTerm { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 总额度
        /// </summary>
        public string Qty { get; set; } = default!;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; } = default!;
        /// <summary>
        /// 费用收取类型
        /// </summary>
        public string FareWay { get; set; } = default!;
    }


/// <summary>
/// 推荐标的 费率查询(cats)
/// </summary>
public class TPricingStrategyPricingQueryCatsItem
    {
        /// <summary>
        /// 费率
        /// </summary>
        public string FeeRate { get; set; } = default!;

        /// <summary>
        /// 借方固定
        /// </summary>
        public string PreRate { get; set; } = default!;

        /// <summary>
        /// 贷方年化收益率
        /// </summary>
        public string PostRate { get; set; } = default!;

        /// <summary>
        /// 贷方固定收益率
        /// </summary>
        public string DisRate { get; set; } = default!;

        /// <summary>
        /// 费率
        /// </summary>
        public string ZqRate { get; set; } = default!;

        /// <summary>
        /// 借方固定
        /// </summary>
        public string ZqPreRate { get; set; } = default!;

        /// <summary>
        /// 贷方年化收益率
        /// </summary>
        public string ZqPostRate { get; set; } = default!;
        /// <summary>
        /// 竞价标记
        /// </summary>
        public string BidFlag { get; set; } = default!;

    }
    /// <summary>
    /// 推荐标的 借方成本预估(cats)
    /// </summary>
    public class TPricingStrategyBidPreRateQueryItem
    {

        /// <summary>
        /// 资金账号
        /// </summary>
        public string FundAccount { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 期限天数
        /// </summary>
        public string TermInDays { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 定价类型
        /// </summary>
        public string PricingType { get; set; } = default!;

        /// <summary>
        /// 竞价费率
        /// </summary>
        public string BidFeeRate { get; set; } = default!;

        /// <summary>
        /// Same raw string form as the other rate fields. The estimate is not parsed here.
        /// </summary>
        public string PreRate { get; set; } = default!;


    }
    /// <summary>
    /// 竞价合格证券上报
    /// </summary>
    public class PriceBidItem
    {
        /// <summary>
        /// 审核结果
        /// </summary>
        public string Qualification { get; set; } = default!;

        /// <summary>
        /// ICF版本
        /// </summary>
        public string ICFVersion { get; set; } = default!;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; } = default!;
    }
    /// <summary>
    /// 竞价证券(不含竞价明细)
    /// </summary>
    public class PriceBidBidMatchItem
    {
        /// <summary>
        /// 竞价代码
        /// </summary>
        public string BidCode { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 最小期限
        /// </summary>
        public string MinTerm { get; set; } = default!;

        /// <summary>
        /// 最大期限
        /// </summary>
        public string MaxTerm { get; set; } = default!;

        /// <summary>
        /// 竞价开始时间
        /// </summary>
        public string BidStartTime { get; set; } = default!;

        /// <summary>
        /// 竞价取消截止时间
        /// </summary>
        public string BidFbtCancelTime { get; set; } = default!;

        /// <summary>
        /// 竞价截止时间
        /// </summary>
        public string BidEndTime { get; set; } = default!;

        /// <summary>
        /// 单笔可见量
        /// </summary>
        public string ShowQty { get; set; } = default!;

        /// <summary>
        /// 单笔最低量
        /// </summary>
        public string MinBidQty { get; set; } = default!;

        /// <summary>
        /// 单笔委托费率下限
        /// </summary>
        public string MinBidRate { get; set; } = default!;

        /// <summary>
        /// 单笔委托费率上限
        /// </summary>
        public string MaxBidRate { get; set; } = default!;

        /// <summary>
        /// 竞价客户数量
        /// </summary>
        public string BidCustCount { get; set; } = default!;

        /// <summary>
        /// 竞价状态
        /// </summary>
        public string BidStatus { get; set; } = default!;

        /// <summary>
        /// 申报日期类型
        /// </summary>
        public string AppDateType { get; set; } = default!;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string AppDate { get; set; } = default!;

    }
    /// <summary>
    /// 竞价证券(含竞价明细)
    /// </summary>
    public class PriceBidBidMatchDetailItem
    {
        /// <summary>
        /// 竞价代码
        /// </summary>
        public string BidCode { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 最小期限
        /// </summary>
        public string MinTerm { get; set; } = default!;

        /// <summary>
        /// 最大期限
        /// </summary>
        public string MaxTerm { get; set; } = default!;

        /// <summary>
        /// 竞价开始时间
        /// </summary>
        public string BidStartTime { get; set; } = default!;

        /// <summary>
        /// 竞价取消截止时间
        /// </summary>
        public string BidFbtCancelTime { get; set; } = default!;

        /// <summary>
        /// 竞价截止时间
        /// </summary>
        public string BidEndTime { get; set; } = default!;

        /// <summary>
        /// 单笔可见量
        /// </summary>
        public string ShowQty { get; set; } = default!;

        /// <summary>
        /// 单笔最低量
        /// </summary>
        public string MinBidQty { get; set; } = default!;

        /// <summary>
        /// 单笔费率起点
        /// </summary>
        public string MinBidRate { get; set; } = default!;

        /// <summary>
        /// 单笔费率跳跃
        /// </summary>
        public string BidIncrement { get; set; } = default!;

        /// <summary>
        /// 单笔委托费率上限
        /// </summary>
        public string MaxBidRate { get; set; } = default!;

        /// <summary>
        /// 竞价客户数量
        /// </summary>
        public string BidCustCount { get; set; } = default!;

        /// <summary>
        /// 竞价状态
        /// </summary>
        public string BidStatus { get; set; } = default!;

        /// <summary>
        /// 申报日期类型
        /// </summary>
        public string AppDateType { get; set; } = default!;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string AppDate { get; set; } = default!;

        /// <summary>
        /// 竞价费率1
        /// </summary>
        public string BidPrice1 { get; set; } = default!;

        /// <summary>
        /// 竞价费率2
        /// </summary>
        public string BidPrice2 { get; set; } = default!;

        /// <summary>
        /// 竞价费率3
        /// </summary>
        public string BidPrice3 { get; set; } = default!;

        /// <summary>
        /// 竞价费率4
        /// </summary>
        public string BidPrice4 { get; set; } = default!;

        /// <summary>
        /// 竞价费率5
        /// </summary>
        public string BidPrice5 { get; set; } = default!;

        /// <summary>
        /// 竞价量1
        /// </summary>
        public string BidQty1 { get; set; } = default!;

        /// <summary>
        /// 竞价量2
        /// </summary>
        public string BidQty2 { get; set; } = default!;

        /// <summary>
        /// 竞价量3
        /// </summary>
        public string BidQty3 { get; set; } = default!;

        /// <summary>
        /// 竞价量4
        /// </summary>
        public string BidQty4 { get; set; } = default!;

        /// <summary>
        /// 竞价量5
        /// </summary>
        public string BidQty5 { get; set; } = default!;

        /// <summary>
        /// 总剩余量
        /// </summary>
        public string SumQty { get; set; } = default!;

    }
    /// <summary>
    /// 竞价入场(融出方)
    /// </summary>
    public class PriceBidAppBidOrderItem
    {
        /// <summary>
        /// 证券申请编码
        /// </summary>
        public string BidAppNo { get; set; } = default!;
    }

    /// <summary>
    /// 竞价委托
    /// </summary>
    public class PriceBidBidOrderItem
    {

        /// <summary>
        /// 证券申请编码
        /// </summary>
        public string BidAppNo { get; set; } = default!;

        /// <summary>
        /// 竞价委托流水
        /// </summary>
        public string BidCode { get; set; } = default!;

        /// <summary>
        /// 法人代码
        /// </summary>
        public string CorpCode { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 期限
        /// </summary>
        public string Term { get; set; } = default!;

        /// <summary>
        /// 委托量
        /// </summary>
        public string OrderQty { get; set; } = default!;

        /// <summary>
        /// 预分配量
        /// </summary>
        public string PreAllocateQty { get; set; } = default!;

        /// <summary>
        /// 分配量
        /// </summary>
        public string AssignQty { get; set; } = default!;

        /// <summary>
        /// 委托费率
        /// </summary>
        public string BidRate { get; set; } = default!;

        /// <summary>
        /// 委托时间
        /// </summary>
        public string BidOrderTime { get; set; } = default!;

        /// <summary>
        /// 委托状态
        /// </summary>
        public string BidOrderStatus { get; set; } = default!;

        /// <summary>
        /// 申报日期类型
        /// </summary>
        public string AppDateType { get; set; } = default!;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; } = default!;
    }
    /// <summary>
    /// 竞价查询证券申请信息(融资方)
    /// </summary>
    public class PriceBidAppBlBOrderForBidItem
    {
        /// <summary>
        /// 证券申请编码
        /// </summary>
        public string AppNo { get; set; } = default!;
    }


    /// <summary>
    /// 撮合后资金头寸明细
    /// </summary>
    public class TDirectTradingUpstreamOrdersQryItem
    {

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 分配量
        /// </summary>
        public string AllocateQty { get; set; } = default!;

        /// <summary>
        /// 期限
        /// </summary>
        public string Term { get; set; } = default!;

        /// <summary>
        /// 费率
        /// </summary>
        public string Rate { get; set; } = default!;

        /// <summary>
        /// 撮合配单标识
        /// </summary>
        public string CbpconferId { get; set; } = default!;

        /// <summary>
        /// 分配状态(1=正常生效,2=自由撤单成功)
        /// </summary>
        public string OrderStatus { get; set; } = default!;
    }

    /// <summary>
    /// 成交合约查询(直接对手成交)
    /// </summary>
    public class TDirectTradingRefBCompactOpenQryItem
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 合约编号
        /// </summary>
        public string CsfCompactNo { get; set; } = default!;

        /// <summary>
        /// 对手合约编号
        /// </summary>
        public string OppCsfCompactNo { get; set; } = default!;

        /// <summary>
        /// 剩余量
        /// </summary>
        public string LeftQty { get; set; } = default!;

        /// <summary>
        /// 期限
        /// </summary>
        public string Term { get; set; } = default!;

        /// <summary>
        /// 起始日期
        /// </summary>
        public string StartDate { get; set; } = default!;

        /// <summary>
        /// 到期日期
        /// </summary>
        public string EndDate { get; set; } = default!;

        /// <summary>
        /// 业务来源(1=直接对手,2=撮合配单,3=竞价配对,4=一揽子竞价,5=指定证券量化对手,6=指定证券量化竞价)
        /// </summary>
        public string SourceType { get; set; } = default!;

        /// <summary>
        /// 客户名称
        /// </summary>
        public string ClientName { get; set; } = default!;

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; } = default!;

        /// <summary>
        /// 分配量
        /// </summary>
        public string AllocateQty { get; set; } = default!;

        /// <summary>
        /// 源分配量
        /// </summary>
        public string SrcAssignQty { get; set; } = default!;

        /// <summary>
        /// 展期量
        /// </summary>
        public string ExQty { get; set; } = default!;

        /// <summary>
        /// 展期期限
        /// </summary>
        public string ExIndex { get; set; } = default!;

        /// <summary>
        /// 展期到期日
        /// </summary>
        public string ExCloseDate { get; set; } = default!;

        /// <summary>
        /// 展期状态(0=未展期，1=展期提交成功，2=展期确认成功，9=展期终止)
        /// </summary>
        public string ExStatus { get; set; } = default!;
    }

    /// <summary>
    /// 展期请求推送证金的报文
    /// </summary>
    public class ExtendQuotaQueryParamItem
    {
        /// <summary>
        /// 现合约到期日
        /// </summary>
        public string CompactEndDate { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 总可展期量
        /// </summary>
        public string ExtendSumQty { get; set; } = default!;

        /// <summary>
        /// 参考期限/到期日
        /// </summary>
        public string ExtendReferTerm { get; set; } = default!;

        /// <summary>
        /// 参考额度
        /// </summary>
        public string ExtendReferQty { get; set; } = default!;
    }

    /// <summary>
    /// 专项未冻结明细查询
    /// </summary>
    public class DedicatedPoolFrozenQueryItem
    {
        /// <summary>
        /// 交易日
        /// </summary>
        public string TrdDate { get; set; } = default!;

        /// <summary>
        /// 资金账号
        /// </summary>
        public string FundAccount { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 客户名称
        /// </summary>
        public string ClientName { get; set; } = default!;

        /// <summary>
        /// 证券账号
        /// </summary>
        public string StockAccount { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 到期日
        /// </summary>
        public string EndDate { get; set; } = default!;

        /// <summary>
        /// 到期量
        /// </summary>
        public string MaturityQty { get; set; } = default!;

        /// <summary>
        /// 逾期量
        /// </summary>
        public string OverdueQty { get; set; } = default!;

        /// <summary>
        /// 已展期量
        /// </summary>
        public string ExtendedQty { get; set; } = default!;

        /// <summary>
        /// 已归还量
        /// </summary>
        public string ReturnedQty { get; set; } = default!;

        /// <summary>
        /// 已卖量
        /// </summary>
        public string SoldQty { get; set; } = default!;

        /// <summary>
        /// 已冻结量
        /// </summary>
        public string FrozenQty { get; set; } = default!;

        /// <summary>
        /// 处理结转量
        /// </summary>
        public string TransQty { get; set; } = default!;

        /// <summary>
        /// 已提前了结量
        /// </summary>
        public string ClosedQty { get; set; } = default!;

        /// <summary>
        /// 应还量
        /// </summary>
        public string NeedReturn { get; set; } = default!;

        /// <summary>
        /// 在途量
        /// </summary>
        public string Pending { get; set; } = default!;

        /// <summary>
        /// 待冻结量
        /// </summary>
        public string NeedFreeze { get; set; } = default!;

        /// <summary>
        /// 可卖量
        /// </summary>
        public string AvailableQty { get; set; } = default!;

        /// <summary>
        /// 可可交易量
        /// </summary>
        public string KjAvlQty { get; set; } = default!;

        /// <summary>
        /// 可返还量
        /// </summary>
        public string BrReturnAvl { get; set; } = default!;

        /// <summary>
        /// Kept as the raw string received. The meaning of its values is not defined in this file.
        /// </summary>
        public string SysType { get; set; } = default!;

        /// <summary>
        /// 可可转托量
        /// </summary>
        public string KjCanTransQty { get; set; } = default!;

        /// <summary>
        /// 冻结类型（0=未冻结，1=业务解冻，2=结转代为冻结，3=踏空撤单冻结，4=踏空申报冻结 ）
        /// </summary>
        public string FreezeType { get; set; } = default!;

        /// <summary>
        /// 已提前了结量
        /// </summary>
        public string EarlyClsQty { get; set; } = default!;
    }

    /// <summary>
    /// 方案制订查询 cats
    /// </summary>
    public class ProgrammeMakeQueryCatsItem
    {
        /// <summary>
        /// 申报编号
        /// </summary>
        public string AppNo { get; set; } = default!;

        /// <summary>
        /// 交易日
        /// </summary>
        public string TrdDate { get; set; } = default!;

        /// <summary>
        /// 业务代码
        /// </summary>
        public string BusiCode { get; set; } = default!;

        /// <summary>
        /// 资金账号
        /// </summary>
        public string FundAccount { get; set; } = default!;

        /// <summary>
        /// 证券市场
        /// </summary>
        public string ExchangeType { get; set; } = default!;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; } = default!;

        /// <summary>
        /// 申报日期
        /// </summary>
        public string AppDate { get; set; } = default!;

        /// <summary>
        /// 申报日期类型
        /// </summary>
        public string AppDateType { get; set; } = default!;

        /// <summary>
        /// 网点号
        /// </summary>
        public string BranchNo { get; set; } = default!;

        /// <summary>
        /// 客户代码
        /// </summary>
        public string ClientID { get; set; } = default!;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName { get; set; } = default!;

        /// <summary>
        /// 期限
        /// </summary>
        public string Term { get; set; } = default!;

        /// <summary>
        /// 融券量
        /// </summary>
        public string Qty { get; set; } = default!;

        /// <summary>
        /// 费率
        /// </summary>
        public string FeeRate { get; set; } = default!;

        /// <summary>
        /// 借方固定收益率
        /// </summary>
        public string PreRate { get; set; } = default!;

        /// <summary>
        /// 贷方固定收益率
        /// </summary>
        public string PostRate { get; set; } = default!;

        /// <summary>
        /// 法人代码
        /// </summary>
        public string CorpCode { get; set; } = default!;

        /// <summary>
        /// 竞价标识
        /// </summary>
        public string BidFlag { get; set; } = default!;

        /// <summary>
        /// 费用
        /// </summary>
        public string BidRate { get; set; } = default!;

        /// <summary>
        /// Kept as a raw string alongside AppNo. No conversion or check is applied to it here.
        /// </summary>
        public string HsAppNo { get; set; } = default!;

        /// <summary>
        /// 制订人
        /// </summary>
        public string OrderMaker { get; set; } = default!;

        /// <summary>
        /// 制订备注
        /// </summary>
        public string OrderRemark { get; set; } = default!;

        /// <summary>
        /// 制订时间
        /// </summary>
        public string OrderMakerTime { get; set; } = default!;

        /// <summary>
        /// 操作状态
        /// </summary>
        public string OrderStatus { get; set; } = default!;

        /// <summary>
        /// Holds the flag exactly as received. Interpreting its values is left to the consumer.
        /// </summary>
        public string AutoPostponeFlag { get; set; } = default!;
    }

}
