/*
 * Defines plain data holders for products, product accounts, database and Tca query responses,
 * product rules, graded-fund pairs, FA arbitrage processes and client notifications. Most members
 * are public fields with no checks on their values. Several classes override ToString to render a
 * fixed subset of their fields as name:value text. FAProcess can copy itself with DeepClone, and
 * FAProcesses groups processes under one algorithm id and prints them one per line. Collection
 * fields start as empty lists, so callers can add entries without a null check.
 */
using System.Collections.Generic;

namespace CATSBizManager_CSharp
{
    /// <summary>
    /// 产品信息
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Identity and descriptive fields of a product; ToString prints the block from here
        /// through iProductShare.
        /// </summary>
        public string sProductId;
        public string sProductName;
        public string sProductShortName;
        public string sProductType;
        public string sProductManager;
        public string sTrustee;
        public string sTACode;
        public string sStartDay;
        public string sEndDay;
        public string sManagerId;
        public string sIopvCalcType;
        public double iTotalShares;
        public string sCurrency;
        public double dblSecurityMarketValue;
        public double dblStockMarketValue;
        public double dblFutureMarketValue;
        public double dblBondMarketValue;
        public double dblFundMarketValue;
        public double dblChinextMarketValue;
        public double dblSmeMarketValue;
        public double dblBFundMarketValue;
        public double dblIndexFutureMarketValue;
        public double dblCommodityFutureMarketValue;
        public double dblBondFutureMarketValue;
        public double dblIndexFutureLongMarketValue;
        public double dblIndexFutureShortMarketValue;
        public double dblCommodityFutureLongMarketValue;
        public double dblCommodityFutureShortMarketValue;
        public double dblBondFutureLongMarketValue;
        public double dblBondFutureShortMarketValue;
        public double dblSecurityEnableBalance;
        public double dblFutureEnableBalance;
        public double dblFutureMargin;
        public double dblFutureUseMargin;
        public double dblIndexFutureUseMargin;
        public double dblCommodityFutureUseMargin;
        public double dblBondFutureUseMargin;  
        public double dblNetValue;//当前净值
        public double dblPreNetValeu;//昨日净值
        public double dblUnitNetValue;//单位净值
        public double dblPreUnitNetValue;//昨单位净值
        public double dblBFundUnitNetValue;//货币基金单位净值
        public double dblBFundPreUnitNetValue;
        public double dblFirstTenStockRatio;//金额前十证券仓位
        public double dblSecurityAcctEquity;//证券账户净值
        public double dblFutureAcctEquity;//期货账户净值
        public int iProductShare;//产品簇份数
        public string sProductGroup;
        public string sStatus;
        public string sCurrentPeriodSerial;
        public string sEarningSettleDay;
        public string sRedeemSettleDay;
        public string sNextOpenTime;
        public string sNextCloseTime;
        public string sYieldCompoundStatus;
        public string sInvestObject;
        public string sInvestStrategy;
        public string sScene;
        public string sIsRestrictProvince;
        /// <summary>
        /// Placeholders run from {0} to {46}, one for each argument in the same order, ending at
        /// iProductShare. The fields declared after it, sProductGroup through sIsRestrictProvince,
        /// are not printed. Adding a field means appending a placeholder with the next index and a
        /// matching argument; an index past the argument count makes string.Format throw
        /// FormatException. Null strings print as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sProductId:{0} sProductName:{1} sProductShortName:{2} sProductType:{3} sProductManager:{4} sTrustee:{5} sTACode:{6} sStartDay:{7} sEndDay:{8} sManagerId:{9} sIopvCalcType:{10} iTotalShares:{11} sCurrency:{12} dblSecurityMarketValue:{13} dblStockMarketValue:{14} dblFutureMarketValue:{15} dblBondMarketValue:{16} dblFundMarketValue:{17} dblChinextMarketValue:{18} dblSmeMarketValue:{19} dblBFundMarketValue:{20} dblIndexFutureMarketValue:{21} dblCommodityFutureMarketValue:{22} dblBondFutureMarketValue:{23} dblIndexFutureLongMarketValue:{24} dblIndexFutureShortMarketValue:{25} dblCommodityFutureLongMarketValue:{26} dblCommodityFutureShortMarketValue:{27} dblBondFutureLongMarketValue:{28} dblBondFutureShortMarketValue:{29} dblSecurityEnableBalance:{30} dblFutureEnableBalance:{31} dblFutureMargin:{32} dblFutureUseMargin:{33} dblIndexFutureUseMargin:{34} dblCommodityFutureUseMargin:{35} dblBondFutureUseMargin:{36} dblNetValue:{37} dblPreNetValeu:{38} dblUnitNetValue:{39} dblPreUnitNetValue:{40} dblBFundUnitNetValue:{41} dblBFundPreUnitNetValue:{42} dblFirstTenStockRatio:{43} dblSecurityAcctEquity:{44} dblFutureAcctEquity:{45} iProductShare:{46} ", sProductId, sProductName, sProductShortName, sProductType, sProductManager, sTrustee, sTACode, sStartDay, sEndDay, sManagerId, sIopvCalcType, iTotalShares, sCurrency, dblSecurityMarketValue, dblStockMarketValue, dblFutureMarketValue, dblBondMarketValue, dblFundMarketValue, dblChinextMarketValue, dblSmeMarketValue, dblBFundMarketValue, dblIndexFutureMarketValue, dblCommodityFutureMarketValue, dblBondFutureMarketValue, dblIndexFutureLongMarketValue, dblIndexFutureShortMarketValue, dblCommodityFutureLongMarketValue, dblCommodityFutureShortMarketValue, dblBondFutureLongMarketValue, dblBondFutureShortMarketValue, dblSecurityEnableBalance, dblFutureEnableBalance, dblFutureMargin, dblFutureUseMargin, dblIndexFutureUseMargin, dblCommodityFutureUseMargin, dblBondFutureUseMargin, dblNetValue, dblPreNetValeu, dblUnitNetValue, dblPreUnitNetValue, dblBFundUnitNetValue, dblBFundPreUnitNetValue, dblFirstTenStockRatio, dblSecurityAcctEquity, dblFutureAcctEquity, iProductShare);
        }
    }  
    /// <summary>
    /// 产品账号信息
    /// </summary>
    public class ProductAccount
    {
        /// <summary>
        /// Links a product to one account, identified by account type and account.
        /// </summary>
        public string sProductId;
        public string sProductShortName;
        public string sAcctType;
        public string sAcct;
    }

    /// <summary>
    /// 通用数据库管理功能响应
    /// </summary>
    public class CommonManageFuncResp
    {
        /// <summary>
        /// 返回自定义语句执行结果
        /// </summary>
        public List<List<string>>       resultList = new List<List<string>>();
        /// <summary>
        /// 处理额外返回的结果集
        /// </summary>
        public List<List<string>>       rs1List = new List<List<string>>();
    }

    /// <summary>
    /// 通用TCA数据库处理功能响应
    /// </summary>
    public class CommonTcaFuncResp
    {
        /// <summary>
        /// Metadata for one column of the result.
        /// </summary>
        public class ColumnInfo
        {
            public string   name = "";//列名
            /// <summary>
            /// Defaults to -1 rather than 0, so a column whose type was never filled in can be told
            /// apart from one whose type code is 0.
            /// </summary>
            public int      type = -1;//类型 对应DataType
            /// <summary>
            /// Stays 0 when not set.
            /// </summary>
            public int      precision;
        }
        /// <summary>
        /// 结果表头列元数据
        /// </summary>
        public List<ColumnInfo>         tableColumns = new List<ColumnInfo>();
        /// <summary>
        /// 结果集
        /// </summary>
        public List<List<string>>       tableResult = new List<List<string>>();
    }

    /// <summary>
    /// Attaches a rule id, a rule name and a parameter string to a product.
    /// </summary>
    public class ProductRule
    {
        public string sProductId;
        public string sRuleId;
        public string sRuleName;
        public string sParam;
        /// <summary>
        /// Prints only the four identifying fields; sCurrentVal is declared after this method and
        /// is not part of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sProductId:{0} sRuleId:{1} sRuleName:{2} sParam:{3} ", sProductId, sRuleId, sRuleName, sParam);
        }
        /// <summary>
        /// 当前检查值 目前为策略返回的风险度（0-100）
        /// </summary>
        public string sCurrentVal;//仅DLL查询回来有 数据库查询无此参数
    }

    /// <summary>
    /// 分级基金信息
    /// </summary>
    public class GradeFundInfo
    {
        public string sPSymbol;
        public string sCaSymbol;
        /// <summary>
        /// Paired with sCaSymbol, just as dblCbRatio below is paired with sCbSymbol.
        /// </summary>
        public double dblCaRatio;
        public string sCbSymbol;
        public double dblCbRatio;
        public double dblPNetWorthYes;
        public string sIndexCode;
        public string sNetWorthDate;
        public string sMasterPSymbol;
        public string sSlaveType;
        /// <summary>
        /// Prints the first seven fields only; sNetWorthDate, sMasterPSymbol and sSlaveType are
        /// left out of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sPSymbol:{0} sCaSymbol:{1} dblCaRatio:{2} sCbSymbol:{3} dblCbRatio:{4} dblPNetWorthYes:{5} sIndexCode:{6} ", sPSymbol, sCaSymbol, dblCaRatio, sCbSymbol, dblCbRatio, dblPNetWorthYes, sIndexCode);
        }
    }

    /// <summary>
    /// FA基准指数套利算法中一个流程
    /// </summary>
    public class FAProcess
    {
        public int nId;
        public bool bDaNotPA;
        public bool bIsAuto;
        public bool bIsT0;
        public int nState;//0 初始化中 1进行下一个流程步骤 2报错
        public double dblZYJRate;
        public double dblBasisRate;
        public double dblThreshold;//触发当天可套利额度
        public int nOrderQtyofCA;//CA目标委托数量 此处的委托数量已经是调整后的数量 不需要再次调整
        /// <summary>
        /// Filled quantity and average price are tracked separately from the target quantity for
        /// each leg (CA, CB, future), each with its own finished flag.
        /// </summary>
        public int nFilledQtyOfCA;//CA成交数量
        public double dblAvgPriceOfCA;//CA成交均价
        public bool bOrderFinishedOfCA;//CA成交是否完成
        public int nOrderQtyofCB;//CB目标委托数量
        public int nFilledQtyOfCB;//CB成交数量
        public double dblAvgPriceOfCB;//CB成交均价
        public bool bOrderFinishedOfCB;//CB成交情况
        public int nOrderQtyOfFuture;//期货目标成交数量
        public int nFilledQtyOfFuture;//期货成交数量
        public double dblAvgPriceOfFuture;//期货成交均价
        public bool bOrderFinishedOfFuture;//期货成交是否完成
        public int nBeginTime;//统一开始时间
        public int nEndTime;//结束时间
        public string sErrorMsg;//错误原因

        /// <summary>
        /// One line of name:value pairs covering all 23 fields, indices {0} to {22}, in declaration
        /// order.
        /// </summary>
        public override string ToString()
        {
            return string.Format("nId:{0} bDaNotPA:{1} bIsAuto:{2} bIsT0:{3} nState:{4} dblZYJRate:{5} dblBasisRate:{6} dblThreshold:{7} nOrderQtyofCA:{8} nFilledQtyOfCA:{9} dblAvgPriceOfCA:{10} bOrderFinishedOfCA:{11} nOrderQtyofCB:{12} nFilledQtyOfCB:{13} dblAvgPriceOfCB:{14} bOrderFinishedOfCB:{15} nOrderQtyOfFuture:{16} nFilledQtyOfFuture:{17} dblAvgPriceOfFuture:{18} bOrderFinishedOfFuture:{19} nBeginTime:{20} nEndTime:{21} sErrorMsg:{22} ", nId, bDaNotPA, bIsAuto, bIsT0, nState, dblZYJRate, dblBasisRate, dblThreshold, nOrderQtyofCA, nFilledQtyOfCA, dblAvgPriceOfCA, bOrderFinishedOfCA, nOrderQtyofCB, nFilledQtyOfCB, dblAvgPriceOfCB, bOrderFinishedOfCB, nOrderQtyOfFuture, nFilledQtyOfFuture, dblAvgPriceOfFuture, bOrderFinishedOfFuture, nBeginTime, nEndTime, sErrorMsg);
        }

        /// <summary>
        /// MemberwiseClone gives a fully independent copy here because every field is an int, bool,
        /// double or string. If a mutable reference field such as a list is ever added, both copies
        /// would share it and it would have to be copied by hand.
        /// </summary>
        public FAProcess DeepClone()
        {
            return (FAProcess)MemberwiseClone();
        }
    }

    /// <summary>
    /// FA基准指数套利某一批流程
    /// </summary>
    public class FAProcesses
    {
        /// <summary>
        /// Printed under the label "AlgoInstId" by ToString.
        /// </summary>
        public string sAlgoId;
        /// <summary>
        /// Starts empty; ToString walks it in list order.
        /// </summary>
        public List<FAProcess> processes = new List<FAProcess>();
        public override string ToString()
        {
            // Builds the header first, then appends each process on its own line.
            string sProceses = "";
            sProceses += "AlgoInstId:" + sAlgoId;
            foreach (FAProcess p in processes)
            {
                // Calling ToString on a null entry in the list throws NullReferenceException.
                sProceses += "\n" + p.ToString();
            }
            // Example: with sAlgoId "A1" and two processes the result has three lines,
            // "AlgoInstId:A1" followed by each process's text. An empty list gives the header line
            // alone, and a null sAlgoId prints as "AlgoInstId:".
            return sProceses;
        }

    }

    /// <summary>
    /// 用户端提醒
    /// </summary>
    public class ClientNotifyItem
    {
        /// <summary>
        /// 详细信息
        /// </summary>
        public string sKey;
        /// <summary>
        /// Together with sKey it forms one key/value entry in a ClientNotify items list.
        /// </summary>
        public string sValue;
        /// <summary>
        /// 扩展参数
        /// </summary>
        public string sExtraParam;
    }
    /// <summary>
    /// 用户端提醒
    /// </summary>
    public class ClientNotify
    {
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
        public List<ClientNotifyItem> items = new List<ClientNotifyItem>();
    }
}
