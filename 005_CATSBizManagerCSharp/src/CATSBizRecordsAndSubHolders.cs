/*
 * Defines the plain request and response records exchanged with callers. It also provides a locked
 * map that parks objects by request ID, and reference-counted holders for market-data and Level-2
 * match-detail subscriptions. Each holder keeps a subscriber count and a subscribed flag under one
 * mutex. The first Sub call issues the native subscribe on the shared handle (PreSub, SetCatsAcct,
 * the symbol parameter, then Subscribe); later calls only raise the count and answer at once.
 * Unsub issues the native unsubscribe only when the count falls to zero or below. Native data
 * callbacks drain result rows with CATSAPI_GetNext and pass them to the market-data manager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CATSAPI_CSharp;

namespace CATSBizManager_CSharp
{
    //账户合同信息查询回应结构
    public class ContractInfo
    {
        /// <summary>
        /// 合同编号
        /// </summary>
        public string contractId { get; set; }
        /// <summary>
        /// 营业部代码
        /// </summary>
        public string branchNo { get; set; }
        /// <summary>
        /// 客户代码
        /// </summary>
        public string clientId { get; set; }
        /// <summary>
        /// 资金账号
        /// </summary>
        public string fundAcct { get; set; }
        /// <summary>
        /// 授信方式
        /// </summary>
        public string crdtintMode { get; set; }
        /// <summary>
        /// 结息方式
        /// </summary>
        public string settpayMode { get; set; }
        /// <summary>
        /// 授信利率字符串
        /// </summary>
        public string crdtFareStr { get; set; }
        /// <summary>
        /// 合同权益
        /// </summary>
        public string contractRights { get; set; }
        /// <summary>
        /// 融资限额
        /// </summary>
        public string finMaxQuota { get; set; }
        /// <summary>
        /// 融券限额
        /// </summary>
        public string sloMaxQuota { get; set; }
        /// <summary>
        /// 总限额
        /// </summary>
        public string totalMaxQuota { get; set; }
        /// <summary>
        /// 纸质合约编号
        /// </summary>
        public string papercontId { get; set; }
        /// <summary>
        /// 合同期限
        /// </summary>
        public string compactTerm { get; set; }
        /// <summary>
        /// 合同开始日期
        /// </summary>
        public string beginDate { get; set; }
        /// <summary>
        /// 合同结束日期
        /// </summary>
        public string endDate { get; set; }
        /// <summary>
        /// 资金组编号
        /// </summary>
        public string cashgroupNo { get; set; }
        /// <summary>
        /// 信用账户
        /// </summary>
        public string clientcrId { get; set; }
        /// <summary>
        /// 合同状态
        /// </summary>
        public string contractStatus { get; set; }
        /// <summary>
        /// 自动结息方式
        /// </summary>
        public string autoInterestMode { get; set; }
        /// <summary>
        /// 自动结息周期
        /// </summary>
        public string autoInterestCycle { get; set; }
    }
    //信用交易级别查询应答扩展位置信息结构体
    public class QueryCreditJysJzdGfxgpRsp
    {
        /// <summary>
        /// A position string plus a list of info strings. Both are public fields with no checks.
        /// </summary>
        public string positionStr;
        public List<string> infos;
        /// <summary>
        /// infos starts empty rather than null, so callers can Add without a null test.
        /// </summary>
        public QueryCreditJysJzdGfxgpRsp() { infos = new List<string>(); }
    }
    //节点间资金转账请求结构体
    public class FundTransferBetweenNodesReqField
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 账户号
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 第二账户类型
        /// </summary>
        public string acctTypeSecond { get; set; }
        /// <summary>
        /// 第二账户号
        /// </summary>
        public string acctSecond { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string fundPassword { get; set; }
        /// <summary>
        /// 币种
        /// </summary>
        public string moneyType { get; set; }
        /// <summary>
        /// 转账金额
        /// </summary>
        public string occurBalance { get; set; }
        /// <summary>
        /// 0:正常
        /// 1:反向
        /// </summary>
        public string direction { get; set; }
        /// <summary>
        /// 扩展字段：
        /// 主要用于资金划拨
        /// 证券划转赋值formulight = 1
        /// </summary>
        public string extraParam { get; set; }
    }
    //节点间证券转账请求结构体
    public class StockTransferBetweenNodesReqField
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 账户号
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 第二账户类型
        /// </summary>
        public string acctTypeSecond { get; set; }
        /// <summary>
        /// 第二账户号
        /// </summary>
        public string acctSecond { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string fundPassword { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string transQty { get; set; }
        /// <summary>
        /// 0 正常1 反向
        /// </summary>
        public string direction { get; set; }
        /// <summary>
        /// 扩展字段：
        /// 主要用于资金划拨
        /// 证券划转赋值formulight = 1
        /// </summary>
        public string extraParam { get; set; }
    }
    //节点间保证金转账请求结构体
    public class MarginTransferBetweenNodesReqField
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 账户号
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 第二账户类型
        /// </summary>
        public string acctTypeSecond { get; set; }
        /// <summary>
        /// 第二账户号
        /// </summary>
        public string acctSecond { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public string fundPassword { get; set; }
        /// <summary>
        /// 转账金额
        /// </summary>
        public string occurBalance { get; set; }
        /// <summary>
        /// 0 正常 1 反向
        /// </summary>
        public string direction { get; set; }
        /// <summary>
        /// 扩展字段：
        /// 主要用于资金划拨
        /// 证券划转赋值formulight = 1
        /// </summary>
        public string extraParam { get; set; }
    }
    //节点间合同额度转账请求结构体
    public class ContractlimitTransferBetweenNodesReqField
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType { get; set; }
        /// <summary>
        /// 账户号
        /// </summary>
        public string acct { get; set; }
        /// <summary>
        /// 第二账户类型
        /// </summary>
        public string acctTypeSecond { get; set; }
        /// <summary>
        /// 第二账户号
        /// </summary>
        public string acctSecond { get; set; }
        /// <summary>
        /// 交易密码
        /// </summary>
        public string fundPassword { get; set; }
        /// <summary>
        /// 资金限额
        /// </summary>
        public string finQuota { get; set; }
        /// <summary>
        /// 证券限额
        /// </summary>
        public string shtsQuota { get; set; }
        /// <summary>
        /// 0 正常 1 反向
        /// </summary>
        public string direction { get; set; }
        /// <summary>
        /// 扩展字段：
        /// 主要用于资金划拨
        /// 证券划转赋值formulight = 1
        /// </summary>
        public string extraParam { get; set; }
    }
    //账户节点信息应答结构体
    public class AcctNodeInfoRsp
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType;
        /// <summary>
        /// 账户
        /// </summary>
        public string acct;
        /// <summary>
        /// 系统类型
        /// </summary>
        public string systemType;
        /// <summary>
        /// 市场（若未设置通账户，则填写未绑定）
        /// </summary>
        public string exchange;
        /// <summary>
        /// 节点（若未设置通账户，则必须填写未绑定）
        /// </summary>
        public string nodeID;
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string extraParam;
    }
    //ETF套利盈亏快照信息
    public class ETFArbitragePNLUpdateItem
    {
        /// <summary>
        /// One per-symbol row of an ETF P&amp;L snapshot. The doubles are carried as given, with no
        /// unit scaling applied in this type.
        /// </summary>
        public string symbol;            //成分股代码，或者可交易ETF的代码
        public double estimateCash;      //成分股估计替代金额
        public double fee;               //成分股交易费用，按成分股逐笔统计
        public double pnl;               //成分股的估计P&L（不含手续费）
        public double replaceAmt;        //成分股可支配现金替代金额
        public double fundCompanyFee;     //成分股所产生的基金公司费用
    }
    //ETF套利盈亏快照整体信息
    public class ETFArbitragePNLUpdate
    {
        public string algoInstanceId;
        /// <summary>
        /// Initialised inline, so an update with no rows holds an empty list, not null.
        /// </summary>
        public List<ETFArbitragePNLUpdateItem> ETFPNLUpdates = new List<ETFArbitragePNLUpdateItem>();
    }
    /// <summary>
    /// ETF申赎篮子超限委托信息
    /// </summary>
    public class ETFDiscountBasketInfo
    {
        /// <summary>
        /// 股票代码
        /// </summary>
        public string sSymbol;
        /// <summary>
        /// 是否禁止卖出
        /// </summary>
        public bool bIsNotForSale;

        public override string ToString()
        {
            // A bool is formatted as True or False. For example, it prints "sSymbol:600000
            // bIsNotForSale:True".
            return string.Format("sSymbol:{0} bIsNotForSale:{1}", sSymbol, bIsNotForSale);
        }
    }
    /// <summary>
    /// 改单结构体
    /// </summary>
    public class CancelReplaceInfo
    {
        /// <summary>
        /// 账户类型 =2 普通交易账户
        /// =3 融资融券账户
        /// =32 ETF合并账户
        /// =13 期权账户
        /// =16 个股期权合并账户
        /// </summary>
        public string acctType;
        /// <summary>
        /// 客户号
        /// </summary>
        public string acct;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string symbol;
        /// <summary>
        /// 买卖类别
        /// =1 买入
        /// =2 卖出
        /// =5 ETF申购
        /// =6 ETF赎回
        /// =D 预受要约
        /// =F 撤销要约
        /// =U 预受要券
        /// =V 撤销要券
        /// </summary>
        public string tradeSide;
        /// <summary>
        /// 原委托单号
        /// </summary>
        public string origOrderNo;
        /// <summary>
        /// 委托数量
        /// </summary>
        public string orderQty;
        /// <summary>
        /// 委托价格等于 G 表示发行人补款申报
        ///当 tradeSide =5 or =6，且非分点价格模式的篮子，orderPrice 取值必须为：
        ///1 对手方最优价格
        ///A 本方最优价格（上海）
        ///6 本方最优价格（深圳）
        /// </summary>
        public string orderPrice;
        /// <summary>
        /// 市价委托指令类别
        /// </summary>
        public string orderType;
        /// <summary>
        /// #
        /// 参数下标分隔符号，参照协议3.1.7其他参数
        /// #5@3@1
        /// </summary>
        public string orderParam;
        /// <summary>
        /// 业务备注信息
        /// </summary>
        public string remarks;
    }
    /// <summary>
    /// RCC风控13参数请求结构体
    /// </summary>
    public class RccRiskCheck13Params
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType;
        /// <summary>
        /// 账户
        /// </summary>
        public string acct;
        /// <summary>
        /// 熵（非0 那么key value必须是cats sdk的扩展委托参数）
        /// </summary>
        public int entropy;
        /// <summary>
        /// RCC_Params_13 请求值<key,value>第1、2、7、8字段必须有值，其他可变
        /// key: 交易所.OberveStockCode/XQStockCode/JYSXHBZ
        /// value:没有传空串（信控参数，不一定使用，有特性要求的从风控端问）
        /// </summary>
        public Dictionary<string, string> rccParamsDic = new Dictionary<string, string>();
        /// <summary>
        ///  第1个字段： 系统号
        ///  第2个字段： 模块编号
        ///  第3个字段： 股东代码
        ///  第4个字段： 品种（1：证券 2：期权 4：债券）
        ///  第5个字段： 买卖方向
        ///  第6个字段： 比较方向（0 大于 1 小于）
        ///  第7个字段： 触发方式 0：条件满足 1 订阅态止损
        ///  第8个字段： 市场（11 上海 12 深圳）
        ///  第9个字段： 证券代码
        ///  第10个字段： 证券名称
        ///  第11个字段： 操作类型
        ///  第12个字段： 系统所有者
        ///  第13个字段： 警告标记键值对
        ///  
        ///#1#1#股东代码#2#2#1#12#300750#宁德时代#0#atsct#OberveStockCode=>300750,XQStockCode=>300750;
        /// </summary>
        public string rccParams;
    }
    /// <summary>
    /// RCC子账户撤单委托统计
    /// </summary>
    public class RccSubAcctOrderStat
    {
        /// <summary>
        /// 账户类型
        /// </summary>
        public string acctType;
        /// <summary>
        /// 账户
        /// </summary>
        public string acct;
        /// <summary>
        /// 股东代码
        /// </summary>
        public string stockAcct;
        /// <summary>
        /// 深市委托数
        /// </summary>
        public int szSubmitedOrderCnt;
        /// <summary>
        /// 撤单数
        /// </summary>
        public int szCanceledOrderCnt;
        /// <summary>
        /// 总委托和撤单数
        /// </summary>
        public int szTotalSubmitAndCancelCnt;
        /// <summary>
        /// 沪市委托数
        /// </summary>
        public int shSubmitedOrderCnt;
        /// <summary>
        /// 撤单数
        /// </summary>
        public int shCanceledOrderCnt;
        /// <summary>
        /// 总委托和撤单数
        /// </summary>
        public int shTotalSubmitAndCancelCnt;
        /// <summary>
        /// 是否用公有账户进行的上报
        /// </summary>
        public bool fromPub;
    }
    /// <summary>
    /// ETF申赎交易监控预警结构体
    /// </summary>
    public class ETFSubFailInfo
    {
        /// <summary>
        /// etf代码
        /// </summary>
        public string symbol;
        /// <summary>
        /// 错误码
        /// </summary>
        public int errCode;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errMsg;
    }
    /// <summary>
    /// 账户合同额度信息
    /// </summary>
    public class ClientContractInfo
    {
        /// <summary>
        /// 合同编号
        /// </summary>
        public string contractId;
        /// <summary>
        /// 合同额度 （必然等于 融资额度+融券额度）
        /// </summary>
        public string contractQuota;
        /// <summary>
        /// 融资额度
        /// </summary>
        public string finQuota;
        /// <summary>
        /// 融券额度
        /// </summary>
        public string shtsQuota;
        /// <summary>
        /// 结息模式
        /// </summary>
        public string intrFinishModel;
        /// <summary>
        /// 合同过期日期
        /// </summary>
        public string contractEndDate;
        /// <summary>
        /// 营业部代码
        /// </summary>
        public string branchNo;
        /// <summary>
        /// 融资级别
        /// </summary>
        public string crdtLevel;
        /// <summary>
        /// 开始日期
        /// </summary>
        public string beginDate;
        /// <summary>
        /// 融资利率
        /// </summary>
        public string finRate;
        /// <summary>
        /// 融券利率
        /// </summary>
        public string shtsRate;
        /// <summary>
        /// 信用标识
        /// </summary>
        public string crdtFlag;
    }
    /// <summary>
    /// counterName is a plain field, and counterInfo starts as an empty list through the property
    /// initialiser.
    /// </summary>
    public class CounterInfo{
        public string counterName;
        public List<string> counterInfo{ get; set; } =  new List<string>();
    }
    /// <summary>
    /// All four values are strings, and no numeric parsing is done here.
    /// </summary>
    public class SYTAVOAvailableFunds
    {
        public string EnabledBalance { get; set; }
        public string MoneyType { get; set; }
        public string FundAcct { get; set; }
        public string ExtAcct { get; set; }
    }
    /// <summary>
    /// 下发短信响应
    /// </summary>
    public class SendSmsRsp
    {
        /// <summary>
        /// 交易密码修改请求付费id
        /// </summary>
        public string pwdFlowId;
        /// <summary>
        /// 推送短信的客户手机号码
        /// </summary>
        public string mobile;
    }
    /// <summary>
    /// 债券风险警示确认请求
    /// </summary>
    public class BondRiskConfirmReqField
    {
        /// <summary>
        /// 股东账号类别（略） 
        /// </summary>
        public string acctType;
        /// <summary>
        /// 资金账户       
        /// </summary>
        public string acct;
        /// <summary>
        /// 证券市场      
        /// </summary>
        public string market;     // 登录参数
        /// <summary>
        /// 股东账号 
        /// </summary>
        public string stockAccount;
        /// <summary>
        /// 操作类型
        /// 查询（可忽略）
        /// </summary>
        public int type;
        /// <summary>
        /// 确认结果
        /// 0：取消交易
        /// 1：继续交易
        /// 2：拒绝交易（可忽略）
        /// </summary>
        public int confirmResult;
        /// <summary>
        /// 风险提示信息完整内容      
        /// </summary>
        public string content;
    }
    /// <summary>
    /// 风险警示确认请求响应
    /// </summary>
    public class BondRiskConfirmRsp
    {
        /// <summary>
        /// 子协议响应包内部记录风控审核流水号
        /// </summary>
        public string serialNo;
    }
    /// <summary>
    /// 交易前风险警示请求
    /// </summary>
    public class BondRiskCheckReqField
    {
        /// <summary>
        /// 股东账号类别（略）  
        /// </summary>
        public string acctType;
        /// <summary>
        /// 资金账户 
        /// </summary>
        public string acct;
        /// <summary>
        /// 证券市场  
        /// </summary>
        public string market;
        /// <summary>
        /// 折算标准券代码、用户输入的国债逆回购代码       
        /// </summary>
        public string stockCode;
        /// <summary>
        /// 委托价格       
        /// </summary>
        public float entrustPrice;
    }
    /// <summary>
    /// 交易前风险警示请求返回消息结构
    /// </summary>
    public class BondRiskCheckRsp
    {
        /// <summary>
        /// 市场
        /// </summary>
        public string market;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string stockCode;
        /// <summary>
        /// 专项品种标识     
        /// </summary>
        public string specBond;
        /// <summary>
        /// 全净价交易类型标识位
        /// </summary>
        public string cleanPriceFlag;
        /// <summary>
        /// 估值全价    
        /// </summary>
        public double valuCleanPrice;
        /// <summary>
        /// 估值净价     
        /// </summary>
        public double valuFullPrice;
        /// <summary>
        /// 价格偏离幅度     
        /// </summary>
        public double priceDeviation;
        /// <summary>
        /// 检查结果0无风险，1股东代码风险，2市场标志风险，3标准券代码风险，4数量风险，5价格风险      
        /// </summary>
        public int checkResult;
        /// <summary>
        /// 提示字符串     
        /// </summary>
        public string note;
    }
    /// <summary>
    /// A thread-safe map from request ID to a pending object of type T. All access goes through
    /// _lock.
    /// </summary>
    class CBizObjQueue<T>{
        public int PushObj(long nReqId, T element)
        {
            lock (_lock)
            {
                // The indexer overwrites any object already stored under the same ID. Push returns
                // 0 in every case.
                m_mContainer[nReqId] = element;
                return 0;
            }
        }
        public int PopObj(long nReqId, out T element)
        {
            lock (_lock)
            {
                // A hit removes the entry, so each ID can be popped once and returns 0. A miss
                // returns -1 with element set to default(T).
                if (m_mContainer.TryGetValue(nReqId, out element))
                {
                    m_mContainer.Remove(nReqId);
                    return 0;
                }
                element = default(T);
                return -1;
            }
        }
        private Dictionary<long, T> m_mContainer = new Dictionary<long, T>();
        private Object _lock = new Object();
    }
    /// <summary>
    /// Base for subscription holders. It keeps a subscriber count and a subscribed flag. m_Mutex is
    /// protected so derived classes lock the same object. Because C# locks are reentrant, the
    /// derived Sub and Unsub methods can call IncSubCnt, DecSubCnt, SubSuccess and SubCanceled
    /// while already holding m_Mutex.
    /// </summary>
    class CCATSBizSubHolder
    {
        protected int m_nSubCnt;
        protected bool m_bSubFlag;

        protected Object m_Mutex = new Object();

        public CCATSBizSubHolder()
        {
            m_nSubCnt = 0;
            m_bSubFlag = false;
        }
        public int IncSubCnt()
        {
            lock (m_Mutex)
            {
                // Pre-increment returns the new count: going from 0 gives 1.
                return ++m_nSubCnt;
            }

        }
        public int DecSubCnt()
        {
            lock (m_Mutex)
            {
                // The count is not floored at zero. Decrementing from 0 gives -1, which the Unsub
                // methods treat the same as 0 through their <= 0 test.
                return --m_nSubCnt;
            }
        }
        /// <summary>
        /// Virtual, so a derived holder can add work when a subscription is confirmed or cancelled.
        /// </summary>
        public virtual void SubSuccess()
        {
            lock (m_Mutex)
            {
                m_bSubFlag = true;
            }
        }
        public virtual void SubCanceled()
        {
            lock (m_Mutex)
            {
                m_bSubFlag = false;
            }
        }

        public bool GetSubFlag()
        {
            lock (m_Mutex)
            {
                return m_bSubFlag;
            }
        }
        public int GetSubCnt()
        {
            lock (m_Mutex)
            {
                return m_nSubCnt;
            }
        }
    };

    /// <summary>
    /// Reference-counted subscription to real-time market data for one symbol, m_sSymbol. The
    /// symbol must be set before SubMarketData, because it is written to the handle as the "symbol"
    /// parameter.
    /// </summary>
    class CCATSBizMarketDataHolder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;
        public string m_sSymbol;

        public CCATSBizMarketDataHolder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Copies the symbol, flag, count and manager. The copy gets its own new m_Mutex from the
        /// field initialiser, so the copy and the original do not lock each other.
        /// </summary>
        public CCATSBizMarketDataHolder(CCATSBizMarketDataHolder holder)
        {
            m_sSymbol = holder.m_sSymbol;
            m_bSubFlag = holder.m_bSubFlag;
            m_nSubCnt = holder.m_nSubCnt;
            this.bizManager = holder.bizManager;
        }
        /// <summary>
        /// The first call, with the flag clear, issues the native subscribe and sets the flag as
        /// soon as the call is accepted. The asynchronous answer callback later confirms the
        /// subscription or reverses it. When already subscribed, pAnsCB is called immediately with
        /// code 0. Either way the count rises by one. If the native call itself fails, this throws
        /// CATSBizException and the count is left unchanged.
        /// </summary>
        public int SubMarketData(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                // retVal is captured by the answer lambda below. On the first call, the code and
                // message reach pAnsCB only when the native answer arrives; arg always carries
                // pAnsArg.
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    CATSAPI.logdebug("SubMarketData:{0}", m_sSymbol);
                    // The order matters: PreSub prepares the request on the shared handle, then
                    // the account, token and symbol parameters are set on it, and only then is
                    // Subscribe sent.
                    CATSAPI_MD.CATSAPI_PreSub_MarketData(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);
                    if (0 != CATSAPI_MD.CATSAPI_Subscribe_MarketData(bizManager.GetHandle(),
                        new TS_Notify_t((IntPtr x) =>
                        {
                            // Data callback. It fetches the pushed result, then reads rows until
                            // CATSAPI_GetNext returns non-zero.
                            CATSAPI_MD.CATSAPI_Fetch_MarketDataResult(bizManager.GetHandle());

                            while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                            {
                                int nLen = 0;
                                int nNeedLen = Marshal.SizeOf(typeof(STRealMarketData));
                                IntPtr pBuf = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nLen);
                                // Rows shorter than STRealMarketData are skipped, so a short
                                // buffer is never marshalled into the struct.
                                if (nLen >= nNeedLen)
                                {
                                    STRealMarketData marketData = (STRealMarketData)Marshal.PtrToStructure(pBuf,
                                        typeof(STRealMarketData));
                                    // A new STRealMarketData is built from the marshalled one, and
                                    // that new value is what the market-data manager receives.
                                    STRealMarketData marketDataClone = new STRealMarketData(marketData);
                                    bizManager.GetCatsMDManager().UpdateWhenMarketDataUpdate(marketDataClone);
                                }
                            }
                            return;
                        }),
                        IntPtr.Zero,
                        new TS_Notify_t((IntPtr x) =>
                        {
                            string sErrorMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            // On a non-zero code the answer reverses the optimistic state: the
                            // count goes down and the flag clears. For example, a first subscriber
                            // whose request is rejected goes from count 1 back to 0, and the next
                            // Sub retries the native call.
                            if (0 != nRetCode)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            retVal.nRetCode = nRetCode;
                            retVal.sErrorMsg = sErrorMsg;
                            // An exception from the caller's callback is logged, not rethrown, so
                            // it does not escape into the native callback.
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }
                            return;
                        }),
                        (IntPtr)pAnsArg))
                    {
                        // The synchronous call was refused. The error is read from the handle and
                        // thrown, and the lock is released as the exception leaves the block.
                        // IncSubCnt below is not reached.
                        string sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubMarketData {0} failed({1})", m_sSymbol, sErrorMsg);
                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    // Set optimistically once the request is accepted, before the native answer.
                    // The answer callback clears it again on failure.
                    SubSuccess();
                }
                else
                {
                    // Clears the handle's last error, so a caller reading it after an
                    // already-subscribed call sees success.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
                // Runs for both the first and any later subscriber, so after N successful calls
                // the count is N.
                IncSubCnt();
            }
            // When subscribed, any market data already cached for the symbol is pushed through
            // MarketDataNotify. A new subscriber gets the current snapshot without waiting for the
            // next tick.
            if (m_bSubFlag)
            {
                CATSBizMarketData data = bizManager.GetCatsMDManager().GetMarketData(m_sSymbol);
                if (data != null)
                {
                    bizManager.GetCatsMDManager().MarketDataNotify(data);
                }
            }

            return 0;
        }

        /// <summary>
        /// Decrements first, then sends the native unsubscribe only if the flag is set and no
        /// subscribers remain. With two subscribers, the first Unsub takes the count to 1 and is
        /// answered at once with 0. The second takes it to 0 and issues the native call. If the
        /// native call is refused, this throws, and the count stays decremented.
        /// </summary>
        public int UnSubMarketData(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                DecSubCnt();
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_MD.CATSAPI_PreUnSub_MarketData(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);
                    // The answer callback only logs and forwards the result. It does not change
                    // the flag or the count.
                    if (0 != CATSAPI_MD.CATSAPI_UnSubscribe_MarketData(bizManager.GetHandle(),
                        new TS_Notify_t((IntPtr x) =>
                        {
                            string sErrorMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            if (0 != nRetCode)
                            {
                                CATSAPI.logerror("UnSubMarketData {0} failed({1})", m_sSymbol, sErrorMsg);
                            }
                            retVal.nRetCode = nRetCode;
                            retVal.sErrorMsg = sErrorMsg;
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }
                            return;
                        }),
                        (IntPtr)pAnsArg))
                    {
                        string sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubMarketData {0} failed({1})", m_sSymbol, sErrorMsg);

                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    // The flag clears as soon as the unsubscribe request is accepted, so the next
                    // Sub issues a fresh native subscribe.
                    SubCanceled();
                }
                else
                {
                    // Covers Unsub calls that still leave subscribers, and Unsub calls made while
                    // not subscribed. Both report success at once.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
            }

            return 0;
        }
    };

    /// <summary>
    /// Reference-counted subscription to Level-2 match details (ticks) for one symbol. It follows
    /// the same count-and-flag rules as the market-data holder, plus a forced resubscribe.
    /// </summary>
    class CCATSBizMatchDetailL2Holder : CCATSBizSubHolder
    {
        private CATSBizManager bizManager;
        public string m_sSymbol;
        public CCATSBizMatchDetailL2Holder(CATSBizManager bizManager)
        {
            this.bizManager = bizManager;
        }
        /// <summary>
        /// Copies the symbol, flag, count and manager. The copy gets its own new m_Mutex.
        /// </summary>
        public CCATSBizMatchDetailL2Holder(CCATSBizMatchDetailL2Holder holder)
        {
            this.m_sSymbol = holder.m_sSymbol;
            this.m_bSubFlag = holder.m_bSubFlag;
            this.m_nSubCnt = holder.m_nSubCnt;
            this.bizManager = holder.bizManager;
        }
        /// <summary>
        /// Same flow as SubMarketData: the first call subscribes natively and sets the flag early,
        /// the answer callback confirms it or reverses the count and flag, and later calls answer
        /// at once. The count rises only if no exception is thrown. Unlike market data, no cached
        /// snapshot is pushed after subscribing.
        /// </summary>
        public int SubMatchDetailL2(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;

                if (!m_bSubFlag)
                {
                    CATSAPI_MD.CATSAPI_PreSub_StockMatchDetailL2(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);
                    if (0 != CATSAPI_MD.CATSAPI_Subscribe_StockMatchDetailL2(bizManager.GetHandle(),
                        new TS_Notify_t((IntPtr x) =>
                        {
                            // Each data notification collects every row into one batch. The whole
                            // batch is passed to UpdateWhenMatchDetailL2, even when it is empty.
                            CATSAPI_MD.CATSAPI_Fetch_PubStockMatchDetailResultL2(
                                bizManager.GetHandle());

                            List<CATSBizMatchDetailL2> lstDetail = new List<CATSBizMatchDetailL2>();

                            while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                            {
                                int nLen = 0;
                                int nNeedLen = Marshal.SizeOf(typeof(STRealMarketData_Tick));
                                IntPtr pBuf = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nLen);
                                if (nLen >= nNeedLen)
                                {
                                    CATSBizMatchDetailL2 detail = new CATSBizMatchDetailL2();
                                    STRealMarketData_Tick tick = (STRealMarketData_Tick)Marshal.PtrToStructure(pBuf,
                                        typeof(STRealMarketData_Tick));
                                    detail.m_strSymbol = tick.symbol;
                                    detail.m_nVolume = tick.volume;
                                    detail.m_nTime = tick.time;
                                    detail.m_nDate = tick.date;
                                    // Price and turnover arrive as integers scaled by 10000.
                                    // Dividing by 10000.0 gives a double: a raw price of 123450
                                    // becomes 12.345.
                                    detail.m_dblPrice = tick.price / 10000.0;
                                    detail.m_dblTurnover = tick.turnover / 10000.0;
                                    lstDetail.Add(detail);
                                }
                            }
                            bizManager.GetCatsMDManager().UpdateWhenMatchDetailL2(lstDetail);

                            return;
                        }),
                        IntPtr.Zero,
                        new TS_Notify_t((IntPtr x) =>
                        {
                            string sErrorMsg;
                            int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                            // A failed answer undoes the optimistic subscribe, so count and flag
                            // match the server's refusal.
                            if (0 != nRetCode)
                            {
                                DecSubCnt();
                                SubCanceled();
                            }
                            else
                            {
                                SubSuccess();
                            }

                            retVal.nRetCode = nRetCode;
                            retVal.sErrorMsg = sErrorMsg;
                            try
                            {
                                pAnsCB(retVal);
                            }
                            catch (Exception e)
                            {
                                CATSBizManager.CATSBiz_logerror(e.ToString());
                            }
                            return;
                        }),
                        (IntPtr)pAnsArg))
                    {
                        // A refused native call throws before IncSubCnt, so a failed first
                        // subscriber is not counted.
                        string sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("SubMatchDetailL2 {0} failed({1})", m_sSymbol, sErrorMsg);

                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    SubSuccess();
                }
                else
                {
                    // Already subscribed: the last error is cleared and the caller is told 0 at
                    // once, with no native traffic.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
                IncSubCnt();
            }

            return 0;
        }
        /// <summary>
        /// Re-sends the native subscription for m_sSymbol without checking or changing the flag or
        /// the count. It has no caller callback: IntPtr.Zero is passed as the answer argument, and
        /// both an asynchronous failure and a refused call are only logged. It returns 0 in every
        /// case.
        /// </summary>
        public int ReSubMatchDetailL2()
        {
            lock (m_Mutex)
            {
                CATSAPI_MD.CATSAPI_PreSub_StockMatchDetailL2(bizManager.GetHandle());
                bizManager.SetCatsAcct();
                CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);
                if (0 != CATSAPI_MD.CATSAPI_Subscribe_StockMatchDetailL2(bizManager.GetHandle(),
                    new TS_Notify_t((IntPtr x) =>
                    {
                        // Same batching and 10000 price scaling as the data callback in
                        // SubMatchDetailL2.
                        CATSAPI_MD.CATSAPI_Fetch_PubStockMatchDetailResultL2(bizManager.GetHandle());

                        List<CATSBizMatchDetailL2> lstDetail = new List<CATSBizMatchDetailL2>();

                        while (0 == CATSAPI.CATSAPI_GetNext(bizManager.GetHandle()))
                        {
                            int nLen = 0;
                            int nNeedLen = Marshal.SizeOf(typeof(STRealMarketData_Tick));
                            IntPtr pBuf = CATSAPI.CATSAPI_GetBuffer(bizManager.GetHandle(), ref nLen);
                            if (nLen >= nNeedLen)
                            {
                                CATSBizMatchDetailL2 detail = new CATSBizMatchDetailL2();
                                STRealMarketData_Tick tick = (STRealMarketData_Tick)Marshal.PtrToStructure(pBuf,
                                    typeof(STRealMarketData_Tick));
                                detail.m_strSymbol = tick.symbol;
                                detail.m_nVolume = tick.volume;
                                detail.m_nTime = tick.time;
                                detail.m_nDate = tick.date;
                                detail.m_dblPrice = tick.price / 10000.0;
                                detail.m_dblTurnover = tick.turnover / 10000.0;
                                lstDetail.Add(detail);
                            }
                        }
                        bizManager.GetCatsMDManager().UpdateWhenMatchDetailL2(lstDetail);

                        return;
                    }),
                    IntPtr.Zero,
                    new TS_Notify_t((IntPtr x) =>
                    {
                        string sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        if (0 != nRetCode)
                        {
                            CATSAPI.logerror("ReSubMatchDetailL2 {0} failed({1})", m_sSymbol, sErrorMsg);
                        }
                        return;
                    }),
                    IntPtr.Zero))
                {
                    string sErrorMsg;
                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                    CATSAPI.logerror("ReSubMatchDetailL2 {0} failed({1})", m_sSymbol, sErrorMsg);
                }
            }

            return 0;
        }
        /// <summary>
        /// Same rules as UnSubMarketData: decrement first, then issue the native unsubscribe only
        /// when the flag is set and the count is 0 or below. Otherwise answer 0 at once. If the
        /// native call is refused, this throws, and the count has already been reduced.
        /// </summary>
        public int UnSubMatchDetailL2(T_CatsBizNotify<int> pAnsCB, long pAnsArg)
        {
            lock (m_Mutex)
            {
                DecSubCnt();
                CRetVal<int> retVal = new CRetVal<int>();
                retVal.nId = 0;
                retVal.retVal = 0;
                retVal.arg = pAnsArg;
                if (m_bSubFlag && m_nSubCnt <= 0)
                {
                    CATSAPI_MD.CATSAPI_PreUnSub_StockMatchDetailL2(bizManager.GetHandle());
                    bizManager.SetCatsAcct();
                    CATSAPI.CATSAPI_SetParam(bizManager.GetHandle(), "symbol", m_sSymbol);
                    if (0 != CATSAPI_MD.CATSAPI_UnSubscribe_StockMatchDetailL2(bizManager.GetHandle(),
                            new TS_Notify_t((IntPtr x) =>
                                {
                                    string sErrorMsg;
                                    int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                                    if (0 != nRetCode)
                                    {
                                        CATSAPI.logerror("UnSubMatchDetailL2 {0} failed({1})", m_sSymbol, sErrorMsg);
                                    }
                                    retVal.nRetCode = nRetCode;
                                    retVal.sErrorMsg = sErrorMsg;
                                    try
                                    {
                                        pAnsCB(retVal);
                                    }
                                    catch (Exception e)
                                    {
                                        CATSBizManager.CATSBiz_logerror(e.ToString());
                                    }
                                    return;
                                }),
                            (IntPtr)pAnsArg))
                    {
                        string sErrorMsg;
                        int nRetCode = CATSAPI.CATSAPI_GetLastError(bizManager.GetHandle(), out sErrorMsg);
                        CATSAPI.logerror("UnSubMatchDetailL2 {0} failed({1})", m_sSymbol, sErrorMsg);

                        CATSBizException ex = new CATSBizException();
                        ex.ErrorCode = nRetCode;
                        ex.ErrorMsg = sErrorMsg;
                        ex.Level = ExceptionLevel.Normal;
                        throw ex;
                    }
                    // Clears the flag once the request is accepted, so the next SubMatchDetailL2
                    // subscribes natively again.
                    SubCanceled();
                }
                else
                {
                    // Covers the cases where other subscribers remain or nothing was subscribed.
                    // Both report success synchronously.
                    CATSAPI.CATSAPI_SetLastError(bizManager.GetHandle(), 0, "");
                    retVal.nRetCode = 0;
                    retVal.sErrorMsg = "";
                    try
                    {
                        pAnsCB(retVal);
                    }
                    catch (Exception e)
                    {
                        CATSBizManager.CATSBiz_logerror(e.ToString());
                    }
                }
            }

            return 0;
        }
    };
}
