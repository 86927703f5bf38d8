using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.PortfolioService
{
    #region 子单／分单

    /// <summary>
    /// One algorithm sub-task row as the portfolio service returns it. Every field is a string, so
    /// amounts, quantities, prices and ratios must be parsed by whoever reads them. An empty string
    /// means the service sent nothing for that field.
    /// </summary>
    public class TaskTradeItem
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } = string.Empty;

        /// <summary>
        /// 交易计划ID
        /// </summary>
        public string jobId { get; set; } = string.Empty;

        /// <summary>
        /// 任务单ID VAC维度唯一
        /// </summary>
        public string vacId { get; set; } = string.Empty;

        /// <summary>
        /// 算法模板ID
        /// </summary>
        public string algoId { get; set; } = string.Empty;

        /// <summary>
        /// 内部任务ID
        /// 算法自己维护唯一
        /// </summary>
        public string instnId { get; set; } = string.Empty;

        /// <summary>
        /// 代码
        /// </summary>
        public string scrCode { get; set; } = string.Empty;

        /// <summary>
        /// 代码名
        /// </summary>
        public string scrName { get; set; } = string.Empty;

        /// <summary>
        /// 交易方向
        /// </summary>
        public string txnDrc { get; set; } = string.Empty;

        /// <summary>
        /// 算法类型
        /// </summary>
        public string algoType { get; set; } = string.Empty;

        /// <summary>
        /// 执行目标总金额
        /// </summary>
        public string targetAmt { get; set; } = string.Empty;

        /// <summary>
        /// 执行目标总股数
        /// </summary>
        public string targetQty { get; set; } = string.Empty;

        /// <summary>
        /// 成交总金额
        /// </summary>
        public string dealAmt { get; set; } = string.Empty;

        /// <summary>
        /// 成交总股数
        /// </summary>
        public string dealQty { get; set; } = string.Empty;

        /// <summary>
        /// 均价
        /// </summary>
        public string avgPrice { get; set; } = string.Empty;

        /// <summary>
        /// 完成比例 0.12表示12%
        /// </summary>
        public string completionPercent { get; set; }

        /// <summary>
        /// 限价
        /// </summary>
        public string limitPrice { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; } = string.Empty;
    }

    #endregion

    #region 客户查询当前交易计划子任务详情

    /// <summary>
    /// Holds the same sub-task fields as TaskTradeItem plus the product basis and product code 2
    /// fields.
    /// </summary>
    public class ClientAllTaskTradeItem
    {
        /// <summary>
        /// 虚拟账户
        /// </summary>
        public string acct { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } = string.Empty;

        /// <summary>
        /// 交易计划ID
        /// </summary>
        public string jobId { get; set; } = string.Empty;

        /// <summary>
        /// 任务单ID VAC维度唯一
        /// </summary>
        public string vacId { get; set; } = string.Empty;

        /// <summary>
        /// 算法模板ID
        /// </summary>
        public string algoId { get; set; } = string.Empty;

        /// <summary>
        /// 内部任务ID
        /// 算法自己维护唯一
        /// </summary>
        public string instnId { get; set; } = string.Empty;

        /// <summary>
        /// 代码
        /// </summary>
        public string scrCode { get; set; } = string.Empty;

        /// <summary>
        /// 代码名
        /// </summary>
        public string scrName { get; set; } = string.Empty;

        /// <summary>
        /// 交易方向
        /// </summary>
        public string txnDrc { get; set; } = string.Empty;

        /// <summary>
        /// 算法类型
        /// </summary>
        public string algoType { get; set; } = string.Empty;

        /// <summary>
        /// 执行目标总金额
        /// </summary>
        public string targetAmt { get; set; } = string.Empty;

        /// <summary>
        /// 执行目标总股数
        /// </summary>
        public string targetQty { get; set; } = string.Empty;

        /// <summary>
        /// 成交总金额
        /// </summary>
        public string dealAmt { get; set; } = string.Empty;

        /// <summary>
        /// 成交总股数
        /// </summary>
        public string dealQty { get; set; } = string.Empty;

        /// <summary>
        /// 均价
        /// </summary>
        public string avgPrice { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; } = string.Empty;

        /// <summary>
        /// 完成比例 0.12表示12%
        /// </summary>
        public string completionPercent { get; set; } = string.Empty;

        /// <summary>
        /// 限价
        /// </summary>
        public string limitPrice { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础路径
        /// </summary>
        public string prodBasis { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础码
        /// </summary>
        public string prodBasisCode { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础路径2
        /// </summary>
        public string prodBasis2 { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础2码
        /// </summary>
        public string prodBasis2Code { get; set; } = string.Empty;

        /// <summary>
        /// 产品编码2
        /// </summary>
        public string prodCode2 { get; set; } = string.Empty;
    }

    #endregion

    #region 客户查询当前交易计划子任务底层委托委托对象

    /// <summary>
    /// One underlying order under a sub-task. Quantities, prices and amounts arrive as strings and
    /// are not checked here.
    /// </summary>
    public class ClientOrderItem
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } = string.Empty;

        /// <summary>
        /// 算法模板ID
        /// </summary>
        public string algoId { get; set; } = string.Empty;

        /// <summary>
        /// 子账户订单ID
        /// </summary>
        public string orderId { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string scrCode { get; set; } = string.Empty;

        /// <summary>
        /// 股票名称
        /// </summary>
        public string scrName { get; set; } = string.Empty;

        /// <summary>
        /// 交易方向
        /// </summary>
        public string txnDrc { get; set; } = string.Empty;

        /// <summary>
        /// 交易日期
        /// </summary>
        public string txnDate { get; set; } = string.Empty;

        /// <summary>
        /// 委托号
        /// </summary>
        public string entrtNo { get; set; } = string.Empty;

        /// <summary>
        /// 委托时间
        /// </summary>
        public string entrtTime { get; set; } = string.Empty;

        /// <summary>
        /// 委托数量
        /// </summary>
        public string entrtQty { get; set; } = string.Empty;

        /// <summary>
        /// 委托价格
        /// </summary>
        public string entrtPrc { get; set; } = string.Empty;

        /// <summary>
        /// 成交金额
        /// </summary>
        public string dealAmt { get; set; } = string.Empty;

        /// <summary>
        /// 成交数量
        /// </summary>
        public string dealQty { get; set; } = string.Empty;

        /// <summary>
        /// 成交价格
        /// </summary>
        public string dealPrc { get; set; } = string.Empty;

        /// <summary>
        /// 底层委托状态
        /// </summary>
        public string subOrdrStCode { get; set; } = string.Empty;
    }

    #endregion

    #region 客户用户查询虚拟账户融资融券相关信息

    /// <summary>
    /// Margin and credit figures for one account, keyed by vacId. All values are strings, and no
    /// parsing, range check or ordering is done in this type.
    /// </summary>
    public class ClientMarginCreditInfoItem
    {
        /// <summary>
        /// 可用保证金
        /// </summary>
        public string freeMargin { get; set; } = string.Empty;

        /// <summary>
        /// 融资额度
        /// </summary>
        public string finCredit { get; set; } = string.Empty;

        /// <summary>
        /// 融券额度
        /// </summary>
        public string lendCredit { get; set; } = string.Empty;

        /// <summary>
        /// 融资保证金比例
        /// </summary>
        public string finMarginRatio { get; set; } = string.Empty;

        /// <summary>
        /// 融券保证金比例
        /// </summary>
        public string lendMarginRatio { get; set; } = string.Empty;

        /// <summary>
        /// 维持担保比例下限
        /// </summary>
        public string minInitAmt { get; set; } = string.Empty;

        /// <summary>
        /// 维持担保比例上限
        /// </summary>
        public string maxInitAmt { get; set; } = string.Empty;

        /// <summary>
        /// 平仓线
        /// </summary>
        public string maxLever { get; set; } = string.Empty;

        /// <summary>
        /// 融资权重 
        /// </summary>
        public string finWeight { get; set; } = string.Empty;

        /// <summary>
        /// 杠杆上限
        /// </summary>
        public string leverCap { get; set; } = string.Empty;

        /// <summary>
        /// 杠杆下限
        /// </summary>
        public string leverFloor { get; set; } = string.Empty;

        /// <summary>
        /// 资产回撤下限
        /// </summary>
        public string assetFloor { get; set; } = string.Empty;

        /// <summary>
        /// 资产回撤上限
        /// </summary>
        public string assetCap { get; set; } = string.Empty;

        /// <summary>
        /// 是否已担保买入冻结资金
        /// </summary>
        public string assureEnbuyBalance { get; set; } = string.Empty;

        /// <summary>
        /// 初始杠杆
        /// </summary>
        public string leverInit { get; set; } = string.Empty;

        /// <summary>
        /// 任务单ID
        /// </summary>
        public string vacId { get; set; } = string.Empty;

        /// <summary>
        /// 冻结金额
        /// </summary>
        public string frozenAmt { get; set; } = string.Empty;
    }

    #endregion

    #region 客户查询交易计划目标明细

    /// <summary>
    /// 查询的目标明细对象
    /// </summary>
    public class TradeDetail
    {
        /// <summary>
        /// 代码
        /// </summary>
        public string scrCode { get; set; } = string.Empty;

        /// <summary>
        /// 名称
        /// </summary>
        public string scrName { get; set; } = string.Empty;

        /// <summary>
        /// 委托目标金额
        /// </summary>
        public string targetAmt { get; set; } = string.Empty;

        /// <summary>
        /// 委托目标数量
        /// </summary>
        public string targetQty { get; set; } = string.Empty;

        /// <summary>
        /// 交易方向
        /// </summary>
        public string txnDrc { get; set; } = string.Empty;

        /// <summary>
        /// 是否融资交易
        /// </summary>
        public string isMargin { get; set; } = string.Empty;

        /// <summary>
        /// 任务ID
        /// </summary>
        public string taskId { get; set; } = string.Empty;

        /// <summary>
        /// 证券交易市场
        /// </summary>
        public string marketCode { get; set; } = string.Empty;
    }

    #endregion

    #region 查询历史交易计划返回数据

    /// <summary>
    /// 历史交易计划对象
    /// </summary>
    public class TradePlanItem
    {
        /// <summary>
        /// 计划ID
        /// </summary>
        public string planId { get; set; } = string.Empty;

        /// <summary>
        /// 计划类型
        /// </summary>
        public string planType { get; set; } = string.Empty;

        /// <summary>
        /// 任务单ID
        /// </summary>
        public string vacId { get; set; } = string.Empty;

        /// <summary>
        /// 产品编码
        /// </summary>
        public string prodCode { get; set; } = string.Empty;

        /// <summary>
        /// 操作时间
        /// </summary>
        public string opTime { get; set; } = string.Empty;

        /// <summary>
        /// 计划详情
        /// </summary>
        public string detail { get; set; } = string.Empty;
    }

    #endregion

    #region 客户端查询产品PNL结果

    /// <summary>
    /// 客户端查询产品PNL条目
    /// </summary>
    public class ClientPnlItem
    {
        /// <summary>
        /// 交易日
        /// </summary>
        public string tradeDate { get; set; } = string.Empty;

        /// <summary>
        /// 当日pnl
        /// </summary>
        public string pnl { get; set; } = string.Empty;

        /// <summary>
        /// 当日pnl占比
        /// </summary>
        public string pnlRatio { get; set; } = string.Empty;

        /// <summary>
        /// 总pnl 累计到当日的
        /// </summary>
        public string totalPnl { get; set; } = string.Empty;

        /// <summary>
        /// 总pnl比率
        /// </summary>
        public string totalPnlRatio { get; set; } = string.Empty;
    }

    #endregion

    #region 客户端查询产品杠杆比例条目

    /// <summary>
    /// 客户端查询产品杠杆比例条目
    /// </summary>
    public class ProductProdLeverratioItem
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } = string.Empty;

        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } = string.Empty;

        /// <summary>
        /// 产品编码
        /// </summary>
        public string prodCode { get; set; } = string.Empty;

        /// <summary>
        /// 当日杠杆比例
        /// </summary>
        public string lerverRatio { get; set; } = string.Empty;
    }

    #endregion

    #region 客户端查询产品权重属性条目

    /// <summary>
    /// 客户端查询产品权重属性条目
    /// </summary>
    public class ProductProdCalculationWeightItem
    {
        /// <summary>
        /// 产品编码
        /// </summary>
        public string prodCode { get; set; } = string.Empty;

        /// <summary>
        /// 权重属性枚举
        /// EIndicesWeighting
        /// </summary>
        public string weightType { get; set; } = string.Empty;

        /// <summary>
        /// 权重文档JSON
        /// - {scrCode}: 证券代码
        /// - {scrName}: 证券名称
        /// - {weight}:  权重
        /// </summary>
        public string componentWeight { get; set; } = string.Empty;
    }

    #endregion

    #region 客户端查询产品权重属性方法返回结果

    /// <summary>
    /// 客户端查询产品权重属性组件权重
    /// scrCode      VARCHAR(8)     NOT NULL COMMENT '证券代码',
    /// scrName      VARCHAR(8)     NOT NULL COMMENT '证券名称'(ScrName已经被使用，改为scrName),
    /// weight       DECIMAL(20,10) NOT NULL DEFAULT 0 COMMENT '权重（百分比；空头为负）',
    /// </summary>
    public class ComponentWeightItem
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string scrCode { get; set; } = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string scrName { get; set; } = string.Empty;
        /// <summary>
        /// 权重 （元）
        /// 权重（百分比；空头为负）
        /// </summary>
        public string weight { get; set; } = string.Empty;
    }

    #endregion

    #region 客户端查询产品投资比例

    /// <summary>
    /// Product lever range for display. leverFloor and leverCap are strings here, while the
    /// SetProdByCustomerReq and UpdProdByCustomerReq requests carry them as double.
    /// </summary>
    public class SetCustomizedProdLeverItem
    {
        /// <summary>
        /// 产品编码
        /// </summary>
        public string prodCode { get; set; } = string.Empty;

        /// <summary>
        /// 产品名称
        /// </summary>
        public string prodName { get; set; } = string.Empty;

        /// <summary>
        /// 杠杆下限
        /// </summary>
        public string leverFloor { get; set; } = string.Empty;

        /// <summary>
        /// 杠杆上限
        /// </summary>
        public string leverCap { get; set; } = string.Empty;
    }

    #endregion

    #region 根据客户号修改一条产品请求参数

    /// <summary>
    /// 根据客户号修改一条产品请求参数
    /// </summary>
    public class SetProdByCustomerReq
    {
        /// <summary>
        /// The virtual account (vac) whose product status the CSSvcSetProdByCustomerReq request
        /// sets.
        /// </summary>
        public string vacId { get; set; } = string.Empty;

        /// <summary>
        /// 产品单元
        /// </summary>
        public string prodUnit { get; set; } = string.Empty;

        /// <summary>
        /// 产品分布
        /// </summary>
        public string prodDist { get; set; } = string.Empty;

        /// <summary>
        /// 产品编码
        /// </summary>
        public string prodCode { get; set; } = string.Empty;

        /// <summary>
        /// 投资成分类型
        /// </summary>
        public string invComponentType { get; set; } = string.Empty;

        /// <summary>
        /// 投资成分
        /// </summary>
        public string invComponents { get; set; } = string.Empty;

        /// <summary>
        /// 产品编码2 
        /// </summary>
        public string prodCode2 { get; set; } = string.Empty;

        /// <summary>
        /// 产品名称 
        /// </summary>
        public string prodName { get; set; } = string.Empty;

        /// <summary>
        /// 产品英文名称 
        /// </summary>
        public string prodEnglishName { get; set; } = string.Empty;

        /// <summary>
        /// 部门 
        /// </summary>
        public string prodDepartment { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型 普通账户类型  E
        /// </summary>
        public string prodType { get; set; } = string.Empty;

        /// <summary>
        /// 产品状态 E 
        /// </summary>
        public string prodStatus { get; set; } = string.Empty;

        /// <summary>
        /// 产品描述
        /// </summary>
        public string prodDesc { get; set; } = string.Empty;

        /// <summary>
        /// Weight type is sent as a string, matching weightType in
        /// ProductProdCalculationWeightItem.
        /// </summary>
        public string weightType { get; set; } = string.Empty;

        /// <summary>
        /// 标的 E
        /// </summary>
        public string invObj { get; set; } = string.Empty;

        /// <summary>
        /// 投资类型 E 
        /// </summary>
        public string invType { get; set; } = string.Empty;

        /// <summary>
        /// 投资子类型 E 
        /// </summary>
        public string invSubType { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础 
        /// </summary>
        public string prodBasis { get; set; } = string.Empty;

        /// <summary>
        /// 基准码 
        /// </summary>
        public string prodBasisCode { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础2
        /// </summary>
        public string prodBasis2 { get; set; } = string.Empty;

        /// <summary>
        /// 基础2码 
        /// </summary>
        public string prodBasis2Code { get; set; } = string.Empty;

        /// <summary>
        /// 收益基准日 
        /// </summary>
        public string basisDate { get; set; } = string.Empty;

        /// <summary>
        /// 收益基准 E 
        /// </summary>
        public string compactrateKindStr { get; set; } = string.Empty;

        /// <summary>
        /// 开仓方向 E 
        /// </summary>
        public string openDir { get; set; } = string.Empty;

        /// <summary>
        /// 产品分类
        /// </summary>
        public string prodCategory { get; set; } = string.Empty;

        /// <summary>
        /// 产品分类初始金额 
        /// </summary>
        public string prodDistInit { get; set; } = string.Empty;

        /// <summary>
        /// 资产下限 
        /// </summary>
        public double assetFoor { get; set; }

        /// <summary>
        /// 资产上限 
        /// </summary>
        public double assetCap { get; set; }

        /// <summary>
        /// 杠杆下限 
        /// </summary>
        public double leverFloor { get; set; }

        /// <summary>
        /// 杠杆上限 
        /// </summary>
        public double leverCap { get; set; }

        /// <summary>
        /// 初始杠杆 
        /// </summary>
        public double leverInit { get; set; }

        /// <summary>
        /// 年化利率 
        /// </summary>
        public double interestRate { get; set; }

        /// <summary>
        /// 更新权重（默认0不变） 
        /// </summary>
        public double updWeight { get; set; }
    }

    /// <summary>
    /// 根据客户号修改一条产品请求参数
    /// </summary>
    public class UpdProdByCustomerReq
    {
        /// <summary>
        /// 产品编码 
        /// </summary>
        public string prodCode { get; set; } = string.Empty;

        /// <summary>
        /// 产品编码2 
        /// </summary>
        public string prodCode2 { get; set; } = string.Empty;

        /// <summary>
        /// 产品名称 
        /// </summary>
        public string prodName { get; set; } = string.Empty;

        /// <summary>
        /// 产品英文名称 
        /// </summary>
        public string prodEnglishName { get; set; } = string.Empty;

        /// <summary>
        /// 部门 
        /// </summary>
        public string prodDepartment { get; set; } = string.Empty;

        /// <summary>
        /// 账户类型 普通账户类型  E
        /// </summary>
        public string prodType { get; set; } = string.Empty;

        /// <summary>
        /// 产品状态 E 
        /// </summary>
        public string prodStatus { get; set; } = string.Empty;

        /// <summary>
        /// 产品描述
        /// </summary>
        public string prodDesc { get; set; } = string.Empty;

        /// <summary>
        /// Update request. It has the same fields as SetProdByCustomerReq plus prodCode, which is
        /// the only field here that names an existing product by prodCode.
        /// </summary>
        public string weightType { get; set; } = string.Empty;

        /// <summary>
        /// 标的 E
        /// </summary>
        public string invObj { get; set; } = string.Empty;

        /// <summary>
        /// 投资类型 E 
        /// </summary>
        public string invType { get; set; } = string.Empty;

        /// <summary>
        /// 投资子类型 E 
        /// </summary>
        public string invSubType { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础 
        /// </summary>
        public string prodBasis { get; set; } = string.Empty;

        /// <summary>
        /// 基准码 
        /// </summary>
        public string prodBasisCode { get; set; } = string.Empty;

        /// <summary>
        /// 产品基础2
        /// </summary>
        public string prodBasis2 { get; set; } = string.Empty;

        /// <summary>
        /// 基础2码 
        /// </summary>
        public string prodBasis2Code { get; set; } = string.Empty;

        /// <summary>
        /// 收益基准日 
        /// </summary>
        public string basisDate { get; set; } = string.Empty;

        /// <summary>
        /// 收益基准 E 
        /// </summary>
        public string compactrateKindStr { get; set; } = string.Empty;

        /// <summary>
        /// 开仓方向 E 
        /// </summary>
        public string openDir { get; set; } = string.Empty;

        /// <summary>
        /// 产品分类
        /// </summary>
        public string prodCategory { get; set; } = string.Empty;

        /// <summary>
        /// 产品分类初始金额 
        /// </summary>
        public string prodDistInit { get; set; } = string.Empty;

        /// <summary>
        /// 资产下限 
        /// </summary>
        public double assetFoor { get; set; }

        /// <summary>
        /// 资产上限 
        /// </summary>
        public double assetCap { get; set; }

        /// <summary>
        /// 杠杆下限 
        /// </summary>
        public double leverFloor { get; set; }

        /// <summary>
        /// 杠杆上限 
        /// </summary>
        public double leverCap { get; set; }

        /// <summary>
        /// 初始杠杆 
        /// </summary>
        public double leverInit { get; set; }

        /// <summary>
        /// 年化利率 
        /// </summary>
        public double interestRate { get; set; }

        /// <summary>
        /// 更新权重（默认0不变） 
        /// </summary>
        public double updWeight { get; set; }
    }
    /// <summary>
    /// 查询冻结担保证券
    /// </summary>
    public class ClientGuaranteeSecurityInfoItem
    {
        /// <summary>
        /// 交易市场
        /// 1.CON 沪；
        /// 2.SEH 深
        /// </summary>
        public string exchangeType { get; set; } = string.Empty;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string stockCode { get; set; } = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string stockName { get; set; } = string.Empty;

        /// <summary>
        /// 担保比例
        /// </summary>
        public string assureRatio { get; set; } = string.Empty;
        /// <summary>
        ///  上下浮动比例 
        /// </summary>
        public string floatRatio { get; set; } = string.Empty;

        /// <summary>
        /// 担保状态1:可担保2：部分可担保3：不可担保4：ST标志5：退市标志
        /// </summary>
        public string assureStatus { get; set; } = string.Empty;

        /// <summary>
        /// 担保价
        /// </summary>
        public string assetPrice { get; set; } = string.Empty;
        /// <summary>
        /// 证券持仓
        /// </summary>
        public string positionStr { get; set; } = string.Empty;
        /// <summary>
        /// 是否融券标的证券 N-否 Y-是
        /// </summary>
        public string sloSellbuyStatus { get; set; } = string.Empty;
        /// <summary>
        ///  公允价格
        /// </summary>
        public string fairPrice { get; set; } = string.Empty;
        /// <summary>
        ///  公允价格标志
        /// </summary>
        public string fairPriceFlag { get; set; } = string.Empty;
        /// <summary>
        ///  证券名称长
        /// </summary>
        public string stockNameLong { get; set; } = string.Empty;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; } = string.Empty;
        /// <summary>
        ///  静态市盈率（证监会行业平均） 
        /// </summary>
        public string staticPeRatio { get; set; } = string.Empty;

        /// <summary>
        ///  担保证券组号 
        /// </summary>
        public string stockgroupNo { get; set; } = string.Empty;

        /// <summary>
        ///  担保证券组名称 
        /// </summary>
        public string stockgroupName { get; set; } = string.Empty;

        /// <summary>
        ///  担保折算率 
        /// </summary>
        public string collateralRatio { get; set; } = string.Empty;
    }

    /// <summary>
    /// 查询生效合约
    /// </summary>
    public class CreditContractItem
    {
        /// <summary>
        /// 合同开立日期
        /// </summary>
        public string openDate { get; set; } = string.Empty;

        /// <summary>
        /// 合同编号
        /// </summary>
        public string compactId { get; set; } = string.Empty;

        /// <summary>
        /// 资金账户
        /// </summary>
        public string fundAccount { get; set; } = string.Empty;

        /// <summary>
        /// 资金类别
        /// </summary>
        public string moneyType { get; set; } = string.Empty;

        /// <summary>
        /// 交易市场
        /// 1.CON 沪；
        /// 2.SEH 深
        /// </summary>
        public string exchangeType { get; set; } = string.Empty;

        /// <summary>
        /// 股东账户
        /// </summary>
        public string stockAccount { get; set; } = string.Empty;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string stockCode { get; set; } = string.Empty;

        /// <summary>
        /// 融资保证金比例
        /// 合同使用的融资保证金比例
        /// </summary>
        public string crdtRatio { get; set; } = string.Empty;

        /// <summary>
        /// 委托编号
        /// </summary>
        public string entrustNo { get; set; } = string.Empty;

        /// <summary>
        /// 委托价格
        /// </summary>
        public string entrustPrice { get; set; } = string.Empty;

        /// <summary>
        /// 委托数量
        /// </summary>
        public string entrustAmount { get; set; } = string.Empty;

        /// <summary>
        /// 合约总成交数量
        /// </summary>
        public string businessAmount { get; set; } = string.Empty;

        /// <summary>
        /// 成交总金额
        /// </summary>
        public string businessBalance { get; set; } = string.Empty;

        /// <summary>
        /// 成交总费用
        /// 融资融券过程中发生的交易性费用（不含手续费）
        /// </summary>
        public string businessFare { get; set; } = string.Empty;

        /// <summary>
        /// 合约类型
        /// 1-融资合约
        /// 2-融券合约
        /// </summary>
        public string compactType { get; set; } = string.Empty;

        /// <summary>
        /// 合约状态
        /// 0-开仓委托
        /// 1-开仓成交   
        /// 2-盈亏待结
        /// 3-现金待偿
        /// 7-开仓待报  
        /// 8-部分成交  
        /// 9-开仓废单  
        /// e-合同展期  
        /// f-合同续作  
        /// A-待築专储  
        /// G-异常业券  
        /// </summary>
        public string compactStatus { get; set; } = string.Empty;

        /// <summary>
        /// 初始买入/卖出数量
        /// </summary>
        public string beginCompactAmount { get; set; } = string.Empty;

        /// <summary>
        /// 初始买入/卖出数量 * 价格
        /// </summary>
        public string beginCompactBalance { get; set; } = string.Empty;

        /// <summary>
        /// 初始开仓费用
        /// </summary>
        public string beginCompactFare { get; set; } = string.Empty;

        /// <summary>
        /// 当前委托数量*价格
        /// </summary>
        public string realCompactBalance { get; set; } = string.Empty;

        /// <summary>
        /// 当前委托数量  
        /// </summary>
        public string realCompactAmount { get; set; } = string.Empty;

        /// <summary>
        /// 当前委托数量   
        /// </summary>
        public string realCompactFare { get; set; } = string.Empty;

        /// <summary>
        /// 累计利息  
        /// 到目前为止生成的费率收益总额
        /// </summary>
        public string realCompactInterest { get; set; } = string.Empty;

        /// <summary>
        /// 已归还利息总额  
        /// </summary>
        public string repaidInterest { get; set; } = string.Empty;

        /// <summary>
        /// 已归还数量
        /// </summary>
        public string repaidAmount { get; set; } = string.Empty;

        /// <summary>
        /// 已归还的金额
        /// </summary>
        public string repaidBalance { get; set; } = string.Empty;

        /// <summary>
        /// 未归还的利息总额
        /// 到目前为止还未归还的利息
        /// </summary>
        public string compactInterest { get; set; } = string.Empty;

        /// <summary>
        /// 未归还的保证金金额
        /// </summary>
        public string usedBailBalance { get; set; } = string.Empty;

        /// <summary>
        /// 使用的年化利率  
        ///  除以100是实际的利率
        /// </summary>
        public string yearRate { get; set; } = string.Empty;

        /// <summary>
        /// 到期日  
        /// </summary>
        public string retEndDate { get; set; } = string.Empty;

        /// <summary>
        /// 最迟处理日期 
        /// </summary>
        public string dateClear { get; set; } = string.Empty;

        /// <summary>
        /// 交易组 
        /// 证券账户所属交易组 
        /// </summary>
        public string cashgroupNo { get; set; } = string.Empty;

        /// <summary>
        /// 合同来源 
        /// 0-本人开仓 ；
        /// 2-大宗交易盘后固定价格买入；
        /// 3-纯协议交易买入；
        /// 7-证券池买入； 
        /// 8-套利买入； 
        /// 9-开放式基金申购；
        /// A-持仓业务到期； 
        /// C-新股申购；
        /// E-国债买入;
        /// F-指定交易转换； 
        /// H-红利或送股入账； 
        /// I-提前了结持仓业务多方；
        /// J-国债品种； 
        /// K-基金受减； 
        /// L-基金认购； 
        /// 1-两融融资入账
        /// P-配股认购入账 ；
        /// S-指定交易业券卖出；
        /// T-新三板入账 ；
        /// U-转增股入账；
        /// V-转托管转出；
        /// W-指定交易转换转入业券；
        /// X-指定交易转换转出业券；
        /// Y-提前了结持仓业务空方；
        /// Z-股权激励行权 
        /// </summary>
        public string compactSource { get; set; } = string.Empty;

        /// <summary>
        /// 理财合约产生的累计融资收益 
        /// 到目前为止理财金额产生的收益金额
        /// </summary>
        public string finIncome { get; set; } = string.Empty;

        /// <summary>
        /// 理财合约产生的累计融券收益 
        /// 到目前为止理券金额产生的收益金额
        /// </summary>
        public string sloIncome { get; set; } = string.Empty;

        /// <summary>
        /// 展期日期
        /// </summary>
        public string postponeEndDate { get; set; } = string.Empty;

        /// <summary>
        /// 证券持仓
        /// </summary>
        public string positionStr { get; set; } = string.Empty;

        /// <summary>
        /// 成交价格 
        /// </summary>
        public string businessPrice { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string stockName { get; set; } = string.Empty;

        /// <summary>
        /// 违规欠费总额 
        /// </summary>
        public string totalDebit { get; set; } = string.Empty;

        /// <summary>
        /// 展期已处理的次数 
        /// </summary>
        public string compactPostponeTimes { get; set; } = string.Empty;

        /// <summary>
        /// 展期状态
        /// Y-展期、
        /// N-正常
        /// </summary>
        public string compactPostponeStatus { get; set; } = string.Empty;

        /// <summary>
        /// 息费违规次数
        /// 融资融券欠息或欠费被罚次数
        /// </summary>
        public string fineIntegral { get; set; } = string.Empty;

        /// <summary>
        /// 欠息或费优惠利率  
        /// </summary>
        public string fineRate { get; set; } = string.Empty;

        /// <summary>
        /// 计提的前日利息总额 
        /// 到目前为止计提的前日利息总额
        /// </summary>
        public string realCompactPreInterest { get; set; } = string.Empty;

        /// <summary>
        /// 历史已还数量 
        /// </summary>
        public string hisRepaidBalance { get; set; } = string.Empty;

        /// <summary>
        /// 今日已还数量 
        /// </summary>
        public string todayRepaidBalance { get; set; } = string.Empty;

        /// <summary>
        /// 历史已还金额 
        /// </summary>
        public string hisRepaidAmount { get; set; } = string.Empty;

        /// <summary>
        /// 今日已还金额 
        /// </summary>
        public string todayRepaidAmount { get; set; } = string.Empty;

        /// <summary>
        /// 历史归还利息 
        /// </summary>
        public string hisRepaidInterest { get; set; } = string.Empty;

        /// <summary>
        /// 今日归还利息  
        /// </summary>
        public string todayRepaidInterest { get; set; } = string.Empty;

        /// <summary>
        /// 理折溢价收益总额 
        /// </summary>
        public string wholeSloIncome { get; set; } = string.Empty;

        /// <summary>
        /// 投资类型
        /// </summary>
        public string stockType { get; set; } = string.Empty;

        /// <summary>
        /// 融券合约头寸标的股成本价 
        /// </summary>
        public string sloCostprice { get; set; } = string.Empty;

        /// <summary>
        /// 标识罚息、展期费计算方式
        /// Y-按休前利率和期限计算；
        /// N-按合同记录中的休前利率和期限及违规休前利率和期限分段计算 
        /// </summary>
        public string followdateFlag { get; set; } = string.Empty;

        /// <summary>
        /// 休前日罚息优惠利率  
        /// </summary>
        public string followdateDayFineRate { get; set; } = string.Empty;

        /// <summary>
        /// 休前日展期费优惠利率 
        /// </summary>
        public string followdateDayPostponeRate { get; set; } = string.Empty;

        /// <summary>
        /// 休前日年化利率 
        /// </summary>
        public string followdateDayYearRate { get; set; } = string.Empty;

        /// <summary>
        /// 当前未还款罚息总额  
        /// </summary>
        public string unrepaidFineInterest { get; set; } = string.Empty;

        /// <summary>
        /// 合约资金占用天数  
        /// </summary>
        public string fundOccupedDays { get; set; } = string.Empty;

        /// <summary>
        /// 当前未还款利息总额  
        /// </summary>
        public string unrepaidInterest { get; set; } = string.Empty;

        /// <summary>
        /// 证券名称长
        /// </summary>
        public string stockNameLong { get; set; } = string.Empty;

        /// <summary>
        /// 账户预约直接还款展期标志  
        /// Y-到期自动直接还款展期
        /// N-不自动直接还款展期 
        /// </summary>
        public string preengageDirretFlag { get; set; } = string.Empty;

        /// <summary>
        /// 有异常业券的合约，
        /// 展期后的最迟归还日，即最迟处理日期
        /// </summary>
        public string sloCompactEndDate { get; set; } = string.Empty;

        /// <summary>
        /// 原始合约到期日，
        /// 包含展期的初始合同的原到期日期
        /// </summary>
        public string origEndDate { get; set; } = string.Empty;
    }

    #endregion
    /// <summary>
    ///查询两融标的信息
    /// </summary>
    public class ClientSloSellbuyItem
    {
        /// <summary>
        /// 证券代码
        /// </summary>
        public string stockCode { get; set; } = string.Empty;
        /// <summary>
        /// 交易市场
        /// 1.CON 沪；
        /// 2.SEH 深
        /// </summary>
        public string exchangeType { get; set; } = string.Empty;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string stockName { get; set; } = string.Empty;
        /// <summary>
        /// 担保比例
        /// </summary>
        public string assureRatio { get; set; } = string.Empty;
        /// <summary>
        ///  上下浮动比例 
        /// </summary>
        public string floatRatio { get; set; } = string.Empty;
        /// <summary>
        /// 担保状态1:可担保2：部分可担保3：不可担保4：ST标志5：退市标志
        /// </summary>
        public string assureStatus { get; set; } = string.Empty;
        /// <summary>
        /// 担保价
        /// </summary>
        public string assetPrice { get; set; } = string.Empty;
    }
    /// <summary>
    /// 查询客户去的融资融券页面所隐藏的标签的调用记录
    /// </summary>
    public class ClientOperateLogItem
    {
        /// <summary>
        /// 账户
        /// </summary>
        public string acct { get; set; } = string.Empty;
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; } = string.Empty;
        /// <summary>
        /// 操作日期
        /// </summary>
        public string createDate { get; set; } = string.Empty;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string createTime { get; set; } = string.Empty;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string operateType { get; set; } = string.Empty;
        /// <summary>
        /// 产品编码
        /// </summary>
        public string prodCode2 { get; set; } = string.Empty;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string prodName { get; set; } = string.Empty;
        /// <summary>
        /// 子账户
        /// </summary>
        public string subAccount { get; set; } = string.Empty;
        /// <summary>
        /// 金额
        /// </summary>
        public string amount { get; set; } = string.Empty;
        /// <summary>
        /// 描述
        /// </summary>
        public string remark { get; set; } = string.Empty;

    }
    #region 算法服务通用实体类
    /// <summary>
    /// 算法服务通用实体类
    /// </summary>
    public class AlgoParamVo
    {
        /// <summary>
        /// 算法类型
        /// </summary>
        public string algoType { get; set; }
        /// <summary>
        /// 最小交易金额
        /// </summary>
        public string minAmount { get; set; }
        /// <summary>
        /// 最小可用总量
        /// </summary>
        public string minAvailableQty { get; set; }
        /// <summary>
        /// 剩余总量
        /// </summary>
        public string leaveQty { get; set; }
    }
    #endregion 算法服务通用实体类
}
