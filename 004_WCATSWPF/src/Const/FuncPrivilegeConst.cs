using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;

namespace WCATSWPF.Const
{
    /// <summary>
    /// 功能权限设置常量
    /// </summary>
    public class FuncPrivilegeConst
    {
        /// <summary>
        /// 功能是否启用
        /// </summary>
        public static bool IsEnabled(string functionID)
        {
            // A missing entry is treated as disabled rather than an error, so an identifier not
            // present in the privilege table always yields false. The comparison is an exact
            // ordinal match against the string "1": values such as "Y", "true", " 1" or null all
            // count as not enabled, and keys must match the stored identifier exactly, including
            // letter case, unless the dictionary was built with its own comparer.
            Dictionary<string, CatsFunctionProp> privileges = GlobalHelper.GetInstance().GlobalFuncPrivilege;
            // ContainsKey is checked before the indexer because the Dictionary indexer throws
            // KeyNotFoundException for an absent key. A null functionID would make ContainsKey
            // throw ArgumentNullException, so callers must pass one of the non-null identifiers
            // below. The dictionary is read afresh from the shared instance on each call, so a
            // reloaded privilege table takes effect on the next check.
            return privileges.ContainsKey(functionID) && privileges[functionID].m_sIsEnable == "1";
        }

        /// <summary>
        /// 功能是否可见
        /// </summary>
        public static bool IsVisible(string functionID)
        {
            // Visibility is stored independently of enablement, so a feature can be visible yet
            // disabled, or enabled yet hidden; callers that gate a control should check whichever
            // flag governs the behaviour they need. As with IsEnabled, only the exact string "1"
            // counts, and an absent entry yields false.
            Dictionary<string, CatsFunctionProp> privileges = GlobalHelper.GetInstance().GlobalFuncPrivilege;
            // The guard order is the same as in IsEnabled: the key test must come first, or an
            // unknown identifier would throw instead of returning false.
            return privileges.ContainsKey(functionID) && privileges[functionID].m_sIsVisible == "1";
        }

        //===============面板======
        /// <summary>
        /// 期权
        /// </summary>
        public static readonly string PANEL_OPTION = "panel_OPTION";

        /// <summary>
        /// 策略
        /// </summary>
        public static readonly string PANEL_STRATEGY = "panel_STRATEGY";

        /// <summary>
        /// 组合
        /// </summary>
        public static readonly string PANEL_PORTFOLIO = "panel_PORTFOLIO";

        /// <summary>
        /// 交易
        /// </summary>
        public static readonly string PANEL_TRADING = "panel_TRADING";

        /// <summary>
        /// 报表
        /// </summary>
        public static readonly string PANEL_REPORT = "panel_REPORT";

        /// <summary>
        /// 投研
        /// </summary>
        public static readonly string PANEL_PB = "panel_PB";

        /// <summary>
        /// 专区
        /// </summary>
        public static readonly string PANEL_ED = "panel_ED";

        /// <summary>
        /// 交易
        /// </summary>
        public static readonly string PANEL_TRADE = "panel_TRADE";

        /// <summary>
        /// 行情
        /// </summary>
        public static readonly string PANEL_HQ = "panel_HQ";

        //=============实际功能项=====================

        /// <summary>
        /// 帐户管理 新增子账户
        /// </summary>
        public static readonly string FUNC_ADD_SUBACCT = "func_AddSubAcct";

        /// <summary>
        /// 交易面板
        /// </summary>
        public static readonly string FUNC_TRADEPANEL = "func_TradePanel";

        /// <summary>
        /// 行情
        /// </summary>
        public static readonly string FUNC_HQPANEL = "func_HQPanel";

        /// <summary>
        /// 行情-股票
        /// </summary>
        public static readonly string FUNC_HQPANEL_STOCK = "func_HQ_Stock";

        /// <summary>
        /// 行情-期货
        /// </summary>
        public static readonly string FUNC_HQPANEL_FUTURE = "func_HQ_Future";

        /// <summary>
        /// 行情-期权
        /// </summary>
        public static readonly string FUNC_HQPANEL_OPTION = "func_HQ_Option";

        /// <summary>
        /// 行情-T型报价（期权）
        /// </summary>
        public static readonly string FUNC_HQPANEL_TOPTION = "func_HQ_TOption";

        /// <summary>
        /// PB - DTRS
        /// </summary>
        public static readonly string FUNC_PB_DTRS = "func_PB_DTRS";

        /// <summary>
        /// PB - RISK
        /// </summary>
        public static readonly string FUNC_PB_RISK = "func_PB_RISK";

        /// <summary>
        /// ETF分级基金
        /// </summary>
        public static readonly string FUNC_ETFGradingFunds = "func_ETFGradingFunds";

        /// <summary>
        /// 组合交易
        /// </summary>
        public static readonly string FUNC_AUTOPORTFOLIOTRADE = "func_AutoPortfolioTrade";

        /// <summary>
        /// 组合交易-输出DBF
        /// </summary>
        public static readonly string FUNC_AUTOPORTFOLIOTRADE_DBFOUT = "func_AutoPortfolioTradeDBFOut";

        /// <summary>
        /// 通用策略参数（可扩展交易策略模块）
        /// </summary>
        public static readonly string FUNC_ALGOTRADE_GENERALPARAM = "func_AlgoTradeGeneralParam";

        /// <summary>
        /// 快速下单
        /// </summary>
        public static readonly string FUNC_SCAN_ORDER = "func_ScanOrder";

        /// <summary>
        /// 基金在线回测
        /// </summary>
        public static readonly string FUNC_LOCAL_BACKTEST = "func_BackTest";

        /// <summary>
        /// 基金智能回测
        /// </summary>
        public static readonly string FUNC_LOCAL_BACKTESTLIVE = "func_BackTestLive";

        /// <summary>
        /// 客户策略
        /// </summary>
        public static readonly string FUNC_CLIENTSTRATEGY = "func_ClientStrategy";

        /// <summary>
        /// TCA
        /// </summary>
        public static readonly string FUNC_TCA = "func_TCA";

        /// <summary>
        /// 快速下单-未解除报单
        /// </summary>
        public static readonly string FUNC_SCAN_ORDER_AUTO = "func_ScanOrder_Auto";


        /// <summary>
        /// 通用
        /// </summary>
        public static readonly string FUNC_UNIVERSAL = "func_Universal";

        /// <summary>
        /// 通用智能交易策略
        /// </summary>
        public static readonly string FUNC_ALGOTRADE_MULTIACCOUNT = "func_AlgoTrade_MultiAccount";

        /// <summary>
        /// 通用策略智能策略
        /// </summary>
        public const string FUNC_UniversalStrategyInstructions = "func_Universal_Instructions";

        /// <summary>
        /// [CATS]자동스캔
        /// </summary>
        public static readonly string FUNC_UNIVERSALAUTOSCAN = "func_UniversalAutoScan";

        /// <summary>
        /// 回笼筹码
        /// </summary>
        public static readonly string FUNC_POSITIONREDUCE = "func_PositionReduce";

        /// <summary>
        /// 委托单-Open/Clse,日内T0,盘后T1,波段T0
        /// </summary>
        public static readonly string FUNC_StrategyOpenClose = "func_StrategyOpenClose";

        /// <summary>
        ///委托单-Condition
        /// </summary>
        public static readonly string FUNC_StrategyConditionTrade = "func_StrategyConditionTrade";

        /// <summary>
        ///(T0,slt)
        /// </summary>
        public static readonly string FUNC_T0TS = "func_T0TS";

        /// <summary>
        /// ETF自营交易
        /// </summary>
        public static readonly string FUNC_ETFSELFENTRUST = "func_ETFSelfEntrust";

        /// <summary>
        /// This identifier, like the three tick backtest identifiers that follow, is looked up by
        /// exact string in the privilege table, so renaming the value silently hides the feature
        /// for every user whose permission record still carries the old key.
        /// </summary>
        public static readonly string FUNC_RQ = "func_RQ";

        /// <summary>
        /// The tick backtest identifiers differ only by suffix ("", "Live", "Ai"); each is a
        /// separate privilege entry, so granting one never implies the others.
        /// </summary>
        public static readonly string FUNC_TICK_BACKTEST = "func_TickBackTest";

        /// <summary>
        /// Checked independently of func_TickBackTest; a user may hold this key without the base
        /// backtest key.
        /// </summary>
        public static readonly string FUNC_TICK_BACKTESTLIVE = "func_TickBackTestLive";

        /// <summary>
        /// Checked independently of the other two tick backtest keys; the suffix is part of the
        /// exact key, so its casing must stay as written.
        /// </summary>
        public static readonly string FUNC_TICK_BACKTESTAI = "func_TickBackTestAi";

        /// <summary>
        ///成交明细输出
        /// </summary>
        public static readonly string FUNC_TRADEUPDATEOUTPUT = "func_TradeUpdateOutput";

        /// <summary>
        ///中登数据输出
        /// </summary>
        public static readonly string FUNC_CREDITINFOOUTPUT = "func_CreditInfoOutput";

        /// <summary>
        ///证券质押数量明细输出
        /// </summary>
        public static readonly string FUNC_SECUIMPAWNAMTOUTPUT = "func_SecuImpawnAmtOutput";

        /// <summary>
        ///衍生品自动领钱
        /// </summary>
        public static readonly string FUNC_AUTOSCANPAYMENT = "func_AutoScanPayment";

        /// <summary>
        /// DBF格式 快速下单
        /// </summary>
        public static readonly string FUNC_DBFUNIQUEID_SCAN_ORDER = "func_DBFScanOrder";
        /// <summary>
        /// DBF格式 快速下单-未解除报单
        /// </summary>
        public static readonly string FUNC_DBFUNIQUEID_SCAN_ORDER_AUTO = "func_DBFScanOrder_Auto";
        /// <summary>
        /// DBF格式 成交明细输出
        /// </summary>
        public static readonly string FUNC_DBFUNIQUEID_TRADEUPDATEOUTPUT = "func_DBFTrdUpdOut";

        /// <summary>
        /// DBF格式 中登数据输出
        /// </summary>
        public static readonly string FUNC_DBFUNIQUEID_CREDITINFOOUTPUT = "func_DBFCreditInfoOut";
        /// <summary>
        /// DBF格式 证券质押数量明细输出
        /// </summary>
        public static readonly string FUNC_DBFUNIQUEID_SECUIMPAWNAMTOUTPUT = "func_DBFSecuImpawnAmtOut";

        //策略
        /// <summary>
        /// Dswt策略
        /// </summary>
        public static readonly string STRATEGY_DSWT = "strategy_DSWT";

        /// <summary>
        /// 清单
        /// </summary>
        public static readonly string STRATEGY_GYQD = "strategy_GYQD";

        /// <summary>
        /// 竞价买入
        /// </summary>
        public static readonly string STRATEGY_SPMR = "strategy_SPMR";

        /// <summary>
        /// 竞价卖出
        /// </summary>
        public static readonly string STRATEGY_SPMC = "strategy_SPMC";

        /// <summary>
        /// 组合股票买入
        /// </summary>
        public static readonly string STRATEGY_ZDGPMR = "strategy_ZDGPMR";

        /// <summary>
        /// 组合股票卖出
        /// </summary>
        public static readonly string STRATEGY_ZDGPMC = "strategy_ZDGPMC";

        /// <summary>
        /// 一篮子算法交易CBA
        /// </summary>
        public static readonly string STRATEGY_CBA = "strategy_CBA";

        /// <summary>
        /// Dalpha策略
        /// </summary>
        public static readonly string STRATEGY_GALTALIO = "strategy_GALTALIO";

        /// <summary>
        /// 算法下单策略
        /// </summary>
        public static readonly string STRATEGY_ALGO_ORDER = "strategy_ALGO_ORDER";

        /// <summary>
        /// 组合策略
        /// </summary>
        public static readonly string STRATEGY_HYPORTFOLIO = "strategy_HYPortfolio";

        /// <summary>
        /// 一篮子误差会证套利
        /// </summary>
        public static readonly string STRATEGY_BASKET_IF_ARB = "strategy_BASKET_IF_ARB";

        /// <summary>
        /// 时速一号
        /// </summary>
        public static readonly string STRATEGY_SHISHUYIHAO = "strategy_SHISHUYIHAO";

        /// <summary>
        /// 趋势跟随
        /// </summary>
        public static readonly string STRATEGY_HSTRENDFOLLOWING = "strategy_HSTRENDFOLLOWING";

        /// <summary>
        /// 涨停板跟踪买入
        /// </summary>
        public static readonly string STRATEGY_ZTBGM = "strategy_ZTBGM";

        /// <summary>
        /// 涨停板撤流
        /// </summary>
        public static readonly string STRATEGY_ZZTBCL = "strategy_ZZTBCL";

        /// <summary>
        /// 股指期货套利
        /// </summary>
        public static readonly string STRATEGY_IF_ARBITRAGE = "strategy_IFArbitrage";

        /// <summary>
        /// ETF套利
        /// </summary>
        public static readonly string STRATEGY_ETFArbitrage = "strategy_ETFArbitrage";

        /// <summary>
        /// ETF自营交易
        /// </summary>
        public static readonly string STRATEGY_ETFSelfEntrust = "strategy_ETFSelfEntrust";

        /// <summary>
        /// 定向
        /// </summary>
        public static readonly string STRATEGY_GPDX = "strategy_GPDX";

        /// <summary>
        /// 雪球理财
        /// </summary>
        public static readonly string STRATEGY_XUEQIU = "strategy_XUEQIU";

        /// <summary>
        /// Dalpha进阶策略
        /// </summary>
        public static readonly string STRATEGY_GaltalioArbitrage = "strategy_GaltalioArbitrage";

        /// <summary>
        /// 组合交易策略
        /// </summary>
        public static readonly string STRATEGY_PORTFOLIOTRADE = "strategy_PortfolioTrade";

        /// <summary>
        /// 组合交易策略
        /// </summary>
        public static readonly string STRATEGY_FSTPORTFOLIOTRADE = "strategy_FSTPortfolioTrade";

        /// <summary>
        /// 本地策略
        /// </summary>
        public static readonly string STRATEGY_LOCALSTRATEGY = "strategy_LocalStrategy";

        /// <summary>
        /// 网格交易
        /// </summary>
        public static readonly string STRATEGY_GRIDTRADE = "strategy_GridTrade";

        /// <summary>
        /// 单量m均速
        /// </summary>
        public static readonly string STRATEGY_SINGLEORDER = "strategy_SingleOrder";

        /// <summary>
        /// 期货做市
        /// </summary>
        public static readonly string STRATEGY_FUTUREMARKETMAKE = "strategy_FutureMarketMake";

        /// <summary>
        /// 买至卖至
        /// </summary>
        public static readonly string STRATEGY_TOPRICE = "strategy_toPrice";

        ///<summary>
        ///账户组合买入功能
        ///</summary>
        public static readonly string STRATEGY_ACCOUNTPORTFOLIOBUY = "strategy_AccountPortfolioBuy";

        ///<summary>
        ///期指基差策略
        ///</summary>
        public static readonly string STRATEGY_RATIOOFFUTURESPOINTS = "strategy_RatioOfFuturesPoints";
        ///<summary>
        ///期指基差策略网路
        ///</summary>
        public static readonly string STRATEGY_RATIOOFFUTURESPOINTSGRID = "strategy_ROFPointsGrid";

        ///<summary>
        ///期ETFAndFutures指基差策略
        ///</summary>
        public static readonly string STRATEGY_ETFANDFUTURESHEDGE = "strategy_ETFAndFuturesHedge";

        ///<summary>
        ///ArbitragePortfolio
        ///</summary>
        public static readonly string STRATEGY_ARBITRAGEPORTFOLIO = "strategy_ArbitragePortfolio";

        ///<summary>
        ///一篮子衍生品交易策略
        ///</summary>
        public static readonly string STRATEGY_BASKETDERIVATIVESTRATEGY = "strategy_BasketDerivative";

        ///<summary>
        ///日内t0策略
        ///</summary>
        public static readonly string STRATEGY_GYT0STRATEGY = "strategy_GYT0";

        ///<summary>
        ///沪深300指数期货套利
        ///</summary>
        public static readonly string STRATEGY_GYT0PlusSTRATEGY = "strategy_GYT0Plus";

        ///<summary>
        ///趋势跟踪
        ///</summary>
        public static readonly string STRATEGY_LLT0PlusSTRATEGY = "strategy_LLT0Plus";

        ///<summary>
        ///注视市场
        ///</summary>
        public static readonly string STRATEGY_STAREMARKET = "strategy_StareMarket";

        ///<summary>
        ///波动率策略
        ///</summary>
        public static readonly string STRATEGY_VOLT0STRATEGY = "strategy_VolT0";

        /// <summary>
        ///综合策略
        /// </summary>
        public static readonly string STRATEGY_COMPREHENSIVESTRATEGY = "strategy_ZhenJiangCustomer";

        ///<summary>
        ///配对套利策略3
        ///</summary>
        public static readonly string STRATEGY_GXPAIR3 = "strategy_GXPair3";

        ///<summary>
        ///TTRADE策略
        ///</summary>
        public static readonly string STRATEGY_TTRADE = "strategy_TTRADE";

        ///<summary>
        ///信用组合平仓
        ///</summary>
        public static readonly string STRATEGY_CREDITALGOCLOSEPOSITION = "strategy_CreditAlgoClose";

        ///<summary>
        ///质押组合平仓
        ///</summary>
        public static readonly string STRATEGY_PLEDGEALGOCLOSEPOSITION = "strategy_PledgeAlgoClose";

        /// <summary>
        ///交易服务-篮子委托分拆
        /// </summary>
        public static readonly string STRATEGY_TRADESVC = "strategy_TradeSvc";

        /// <summary>
        /// 低吸溢价卖出：1036 策略
        /// </summary>
        public static readonly string STRATEGY_GYBUYBACK = "strategy_GYBuyBack";

        /// <summary>
        /// 期权对冲：1025 策略
        /// </summary>
        public static readonly string STRATEGY_OPTIONHEDGE = "strategy_OptionHedge";

        /// <summary>
        /// T0策略
        /// </summary>
        public static readonly string STRATEGY_LHHJT0 = "strategy_LHHJT0";

        ///<summary>
        /// 指数T0
        ///</summary>
        public static readonly string STRATEGY_PortfolioService = "strategy_WELLAVEX";

        /// <summary>
        /// 日内T0策略
        /// </summary>
        public static readonly string STRATEGY_TLT0 = "strategy_TLT0";

        /// <summary>
        /// 日内T0策略(VIP)
        /// </summary>
        public static readonly string STRATEGY_TLT0_ZY = "strategy_TLT0_ZY";

        /// <summary>
        ///日内T策略
        /// </summary>
        public static readonly string STRATEGY_HXT0 = "strategy_HXT0";

        /// <summary>
        ///T0策略
        /// </summary>
        public static readonly string STRATEGY_YLT0 = "strategy_YLT0";

        /// <summary>
        ///ETF T0策略
        /// </summary>
        public static readonly string STRATEGY_ZCETFT0 = "strategy_ZCETFT0";

        /// <summary>
        ///T0策略
        /// </summary>
        public static readonly string STRATEGY_ZCT0 = "strategy_ZCT0";

        /// <summary>
        /// T0策略
        /// </summary>
        public static readonly string STRATEGY_KFT0 = "strategy_KFT0";

        /// <summary>
        /// DLI交易
        /// </summary>
        public static readonly string FUNC_DLITRADE = "func_WELLAVEX_Trade";

        ///<summary>
        /// pairTrading3 策略
        /// </summary>
        public static readonly string STRATEGY_PAIRTRADING3 = "strategy_PairTrading3";

        ///<summary>
        /// T0策略
        /// </summary>
        public static readonly string STRATEGY_QNDT0 = "strategy_QNDT0";

        /// <summary>
        /// T0策略
        /// </summary>
        public static readonly string STRATEGY_XTT0 = "strategy_XTT0";

        /// <summary>
        /// 波动率二号策略
        /// </summary>
        public static readonly string STRATEGY_VolT02 = "strategy_VolT02";

        /// <summary>
        ///T0策略
        /// </summary>
        public static readonly string STRATEGY_FTT0 = "strategy_FTT0";

        /// <summary>
        /// 日内Table T0策略
        /// </summary>
        public static readonly string STRATEGY_HXSTableT0 = "strategy_HXSTBLT0";

        /// <summary>
        /// T0策略Plus
        /// </summary>
        public static readonly string STRATEGY_KFPlusT0 = "strategy_KFT0PLUS";

        /// <summary>
        /// 黄金ETF
        /// </summary>
        public static readonly string STRATEGY_GOLDETF = "strategy_GoldETF";

        /// <summary>
        ///2pair
        /// </summary>
        public static readonly string STRATEGY_PAIRS3 = "strategy_Pairs3";

        /// <summary>
        ///T0策略
        /// </summary>
        public static readonly string STRATEGY_XHT0 = "strategy_XHT0";

        /// <summary>
        ///T0 策略
        /// </summary>
        public static readonly string STRATEGY_JGT0 = "strategy_JGT0";

        /// <summary>
        ///T0
        /// </summary>
        public static readonly string STRATEGY_KFT0_GY = "strategy_KFT0_GY";

        /// <summary>
        ///Plus T0
        /// </summary>
        public static readonly string STRATEGY_KFT0PLUS_GY = "strategy_KFT0PLUS_GY";

        /// <summary>
        ///visiondataIndex
        /// </summary>
        public static readonly string STRATEGY_SYWT0 = "strategy_SYWT0";
    }
}
