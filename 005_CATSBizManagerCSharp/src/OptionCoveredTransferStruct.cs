using System.Collections.Generic;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// Every field is marked required. qty is a long, and lockDirection chooses between locking and
    /// unlocking.
    /// </summary>
    public class OptionCoveredTransferReq
    {
        /// <summary>
        /// 信用账户类型
        /// </summary>
        public string acctType { get; set; } //required

        /// <summary>
        /// 信用账户
        /// </summary>
        public string acct { get; set; } //required

        /// <summary>
        /// 股东账户类型
        /// </summary>
        public string stockAcctType { get; set; } //required

        /// <summary>
        /// 转出或转入的股东账户,必须为所属机构的花生远期或花生远期普通账户
        /// </summary>
        public string stockAcct { get; set; } //required

        /// <summary>
        /// 转出或转入的花生远期或者花生远期普通账户关联的最近的一个的单一股东普通账户
        /// </summary>
        public string stockStockAcct { get; set; } //required

        /// <summary>
        /// 单一股东需要限制的证券代码,必须为期权代码
        /// </summary>
        public string symbol { get; set; } //required

        /// <summary>
        /// 转锁定或解锁定证券数量
        /// </summary>
        public long qty { get; set; } //required

        /// <summary>
        /// 锁定转转单方向
        /// </summary>
        public string lockDirection { get; set; } //required
    }

    /// <summary>
    /// 备兑锁定证券数量查询
    /// </summary>
    public class QueryOptionCoveredQtyReq
    {
        /// <summary>
        /// 信用账户类型
        /// </summary>
        public string acctType { get; set; } //required

        /// <summary>
        /// 信用账户
        /// </summary>
        public string acct { get; set; } //required

        /// <summary>
        /// 股东账户类型
        /// </summary>
        public string stockAcctType { get; set; } //required

        /// <summary>
        /// 证券账户
        /// </summary>
        public string stockAcct { get; set; } //required

        /// <summary>
        /// 转出或转入的花生远期或者花生远期普通账户关联的最近的一个单一股东普通账户
        /// </summary>
        public string stockStockAcct { get; set; } //required

        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; } //required

        /// <summary>
        /// 锁定方向
        /// </summary>
        public string lockDirection { get; set; } //required
    }

    /// <summary>
    /// 券源券来源查询
    /// </summary>
    public class RefBusiLendEntrustQueryReq
    {
        /// <summary>
        /// 账户类型 
        /// </summary>
        public string acctType { get; set; } //required

        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } //required

        /// <summary>
        /// 接口输入方向
        /// </summary>
        public string actionIn { get; set; } //required

        /// <summary>
        /// 查询类型
        /// 0-所有委托类型 1-普通委托类型
        /// </summary>
        public string queryType { get; set; } //required

        /// <summary>
        /// 转融通业务代码
        /// </summary>
        public string refBusiCode { get; set; } //optional

        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchange { get; set; } //optional

        /// <summary>
        /// 股东账户
        /// </summary>
        public string stockAccount { get; set; } //optional

        /// <summary>
        /// 
        /// 转融通期限
        /// </summary>
        public int refTerm { get; set; } //optional

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string symbol { get; set; } //optional

        /// <summary>
        /// 
        /// 委托编号
        /// </summary>
        public string entrustNo { get; set; } //optional

        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; } //optional

        /// <summary>
        /// 请求笔数
        /// </summary>
        public int requestNum { get; set; } //optional

    }


    /// <summary>
    /// 历史券源券来源查询
    /// </summary>
    public class RefBusiHisLendEntrustQueryReq
    {
        /// <summary>
        /// 账户类型
        /// 当账户类型为空时：使用符合条件的所有账户类型
        /// </summary>
        public string acctType { get; set; } //required

        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } //required

        /// <summary>
        /// 查询日期起始
        /// </summary>
        public int beginDate { get; set; } //required

        /// <summary>
        /// 查询日期结束
        /// </summary>
        public int endDate { get; set; } //required

        /// <summary>
        /// 转融通业务代码
        /// </summary>
        public string refBusiCode { get; set; } //optional

        /// <summary>
        /// 交易市场
        /// </summary>
        public string exchange { get; set; } //optional

        /// <summary>
        /// 股东账户
        /// </summary>
        public string stockAccount { get; set; } //optional

        /// <summary>
        /// 
        /// 转融通期限
        /// </summary>
        public int refTerm { get; set; } //optional

        /// <summary>
        /// 
        /// 证券代码
        /// </summary>
        public string symbol { get; set; } //optional

        /// <summary>
        /// 
        /// 委托编号
        /// </summary>
        public string entrustNo { get; set; } //optional

        /// <summary>
        /// 排序方向
        /// </summary>
        public string sortDirection { get; set; } //optional

        /// <summary>
        /// 定位串
        /// </summary>
        public string positionStr { get; set; } //optional

        /// <summary>
        /// 请求笔数
        /// </summary>
        public int requestNum { get; set; } //optional
    }

    /// <summary>
    /// 券源券来源查询Rsp
    /// </summary>
    public class RefBusiLendEntrust
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } //required

        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } //required

        /// <summary>
        /// 业务发生日期
        /// </summary>
        public int initDate { get; set; } //required

        /// <summary>
        /// 委托编号
        /// </summary>
        public string entrustNo { get; set; } //required

        /// <summary>
        /// 原始委托编号
        /// </summary>
        public string origEntrustNo { get; set; } //required

        /// <summary>
        /// 申报日期
        /// </summary>
        public int currDate { get; set; } //required

        /// <summary>
        /// 申报时间
        /// </summary>
        public int currTime { get; set; } //required

        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; } //required

        /// <summary>
        /// 股东账户
        /// </summary>
        public string stockAccount { get; set; } //required

        /// <summary>
        /// 席位代码
        /// </summary>
        public string seatNo { get; set; } //required

        /// <summary>
        /// 转融通业务代码
        /// </summary>
        public string refbusiCode { get; set; } //optional

        /// <summary>
        /// 成交合同编号
        /// </summary>
        public string cbpconferId { get; set; } //optional

        /// <summary>
        /// 对手方席位号
        /// </summary>
        public string oppoSeatNo { get; set; } //optional

        /// <summary>
        /// 对手方股东代码
        /// </summary>
        public string oppoStockAccount { get; set; } //optional

        /// <summary>
        /// 原转融通业务代码
        /// </summary>
        public string origRefbusiCode { get; set; } //optional

        /// <summary>
        /// 预计到期日期
        /// </summary>
        public int preendDate { get; set; } //optional

        /// <summary>
        /// 预计到期原因
        /// </summary>
        public string preendReason { get; set; } //optional

        /// <summary>
        /// 申报数量
        /// </summary>
        public long orderQty { get; set; } //optional

        /// <summary>
        /// 资产属性
        /// </summary>
        public string moneyType { get; set; } //optional

        /// <summary>
        /// 申报金额
        /// </summary>
        public double orderAmount { get; set; } //optional

        /// <summary>
        /// 有效撤单笔数
        /// </summary>
        public long cancelQty { get; set; } //optional

        /// <summary>
        /// 成交数量
        /// </summary>
        public long filledQty { get; set; } //required

        /// <summary>
        /// 成交金额
        /// </summary>
        public double filledAmount { get; set; } //optional

        /// <summary>
        /// 可展期标志
        /// </summary>
        public string reserveFlag { get; set; } //optional

        /// <summary>
        /// 期满融通期限
        /// </summary>
        public int enRefTerm { get; set; } //optional

        /// <summary>
        /// 融通期限
        /// </summary>
        public int refTerm { get; set; } //optional

        /// <summary>
        /// 转融通业务委托状态
        /// </summary>
        public string refentrustStatus { get; set; } //optional

        /// <summary>
        /// 合约编号
        /// </summary>
        public string agreementId { get; set; } //optional

        /// <summary>
        /// 上海流通受限类型
        /// </summary>
        public string shdcCirculateType { get; set; } //optional

        /// <summary>
        /// 证券属性
        /// </summary>
        public string stockProperty { get; set; } //optional

    }


    /// <summary>
    /// 券源券来源查询rsp
    /// </summary>
    public class RefBusiLendEntrustQueryRsp
    {
        ///定位串
        public string positionStr { get; set; }

        /// <summary>
        /// 返回查询结果集合
        /// </summary>
        public List<RefBusiLendEntrust> Entrusts { get; set; } = new List<RefBusiLendEntrust>();
    }

    /// <summary>
    /// 历史券源券来源查询rsp
    /// </summary>
    public class RefBusiHisLendEntrustQueryRsp
    {
        ///定位串
        public string positionStr { get; set; }

        /// <summary>
        /// 返回查询结果集合
        /// </summary>
        public List<RefBusiLendEntrust> Entrusts { get; set; } = new List<RefBusiLendEntrust>();
    }
}
