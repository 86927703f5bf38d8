/*
 * Declares the shared constants and static state of ZMQService: string function IDs and reserved
 * message keys, two countdown holders for pending order and instruction confirmations, and
 * per-account caches of rate-limited query functions. Every ZMQService field declared here is
 * static, so one copy is shared by all callers in the process. OrderEntity and InstructionEntity
 * carry a topic, an instruction ID, a callback and a ZFrame, and each CountDown call lowers the
 * remaining seconds and copies them onto the attached view models. GetNewSharesEquityQtyFunc
 * builds an IntervalLimitFunc the first time an account is seen and returns the cached one
 * afterwards.
 */
#pragma warning disable CS1134

using CATSBizManager_CSharp;
using CefSharp;
using DynamicData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Google.FlatBuffers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Properties;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.SecuritiesLending;
using ZeroMQ;
using static WCATSWPF.Common.ViewModelBase;
#pragma warning disable CS0612
#pragma warning restore CS0162
#pragma warning restore IDE0060

namespace WCATSWPF.DataService;

public partial class ZMQService
{
    /// <summary>
    /// Static, so a single flag serves the whole process rather than one per ZMQService instance.
    /// </summary>
    private static bool HasSubOrderUpdateForRC { get; set; } = false;
    /// <summary>
    /// Groups a list of orders under one topic and instruction ID with a shared countdown; Callback
    /// and Frame are only stored here, never invoked.
    /// </summary>
    public class OrderEntity
    {
        #region 属性
        public string TopicString { get; set; } = string.Empty;
        public string InstID { get; set; } = string.Empty;
        public int RemainSeconds { get; set; }
        public List<ToBeConfirmOrderViewModel> Orders { get; set; }
        public IList<string> SourceIDs { get; set; }
        public Action<string, string, string, ZFrame> Callback { get; set; }
        public ZFrame Frame { get; set; }
        public bool IsFromOrderBatch { get; set; } = false;
        #endregion

        #region 方法
        /// <summary>
        /// The timeout is the countdown's starting value; a zero or negative start is clamped to 0
        /// by the first CountDown call.
        /// </summary>
        public OrderEntity(int timeoutSecs)
        {
            this.RemainSeconds = timeoutSecs;
        }

        /// <summary>
        /// Each call removes one, floored at zero: from 30, the thirtieth call reaches 0 and later
        /// calls leave it at 0. The new value is pushed onto every order so all of them show the
        /// same remaining time; a null or empty Orders list only updates the counter.
        /// </summary>
        public void CountDown()
        {
            this.RemainSeconds = Math.Max(this.RemainSeconds - 1, 0);
            if (this.Orders != null && this.Orders.Count > 0)
            {
                this.Orders.ForEach(x => x.RemainSeconds = this.RemainSeconds);
            }
        }
        #endregion
    }

    /// <summary>
    /// Same countdown scheme as OrderEntity, but for a single instruction view model instead of a
    /// list of orders.
    /// </summary>
    public class InstructionEntity
    {
        #region 属性
        public string TopicString { get; set; } = string.Empty;
        public string InstID { get; set; } = string.Empty;
        public int RemainSeconds { get; set; }
        public ToBeConfirmInstructionViewModel Instruction { get; set; }
        public Action<string, string, string, ZFrame> Callback { get; set; }
        public ZFrame Frame { get; set; }
        #endregion

        #region 方法
        public InstructionEntity(int timeoutSecs)
        {
            RemainSeconds = timeoutSecs;
        }

        /// <summary>
        /// Clamps at zero like OrderEntity.CountDown; with a null Instruction only the counter
        /// changes.
        /// </summary>
        public void CountDown()
        {
            RemainSeconds = Math.Max(RemainSeconds - 1, 0);
            if (Instruction != null)
            {
                Instruction.RemainSeconds = RemainSeconds;
            }
        }
        #endregion
    }

    /// <summary>
    /// Comma used to split or join parameter values packed into one string.
    /// </summary>
    private static readonly char _ParamSepChar = ',';

    /// <summary>
    /// Reserved field names carried in request and reply messages; the padding underscores keep
    /// them from clashing with ordinary field names.
    /// </summary>
    private static readonly string _FuncKey = "____funckey____"; //请求或返回的FuncKey
    private static readonly string _UUIDKey = "____uuidkey____"; //请求或返回的UUID   
    private static readonly string _RetCodeKey = "____retcode____"; //请求或返回的函数执行结果
                                                                     //行情
    private static readonly string _SubMarketData_FuncID = "10000";
    private static readonly string _UnSubMarketData_FuncID = "10001";
    private static readonly string _GetMinuteBar_FuncID = "10002";
    private static readonly string _GetCandle_FuncID = "10003";
    private static readonly string _SubMarketDataSnapshot_FuncID = "10004";
    private static readonly string _UnSubMarketDataSnapshot_FuncID = "10005";
    private static readonly string _DownloadMDCandles_FuncID = "10006";
    private static readonly string _GetLastMinuteBar_FuncID = "10007"; //查询品种报价信息 查询当日分钟Bar
    private static readonly string _GetMDRankingList_FuncID = "10008"; //个股排行榜
    //交易
    private static readonly string _GetTradeFundInfo_FuncID = "20000";
    private static readonly string _GetPMSTradeFundInfo_FuncID = "20001";
    private static readonly string _GetTradePosInfo_FuncID = "20002";
    private static readonly string _GetPMSTradePosInfo_FuncID = "20003";
    private static readonly string _GetOrderUpdate_FuncID = "20004";
    private static readonly string _GetTradeUpdate_FuncID = "20005";
    private static readonly string _SubTradeUpdate_FuncID = "20006";
    private static readonly string _UnSubTradeUpdate_FuncID = "20007";
    private static readonly string _SubOrderUpdate_FuncID = "20008";
    private static readonly string _UnSubOrderUpdate_FuncID = "20009";
    private static readonly string _GetFuturePositionDetail_FuncID = "20010";
    private static readonly string _SubStrategyStats_FuncID = "20011";
    private static readonly string _UnSubStrategyStats_FuncID = "20012";
    private static readonly string _GetCreditFundInfo_FuncID = "20013"; //转融资额度（含融资期限）
    /// <summary>
    /// These two cancel-notice IDs sit among the trade entries but use the 101xx range, so they do
    /// not follow the 20xxx numbering around them.
    /// </summary>
    private static readonly string _SubCancelOrderNotice_FuncID = "10100";
    private static readonly string _UnSubCancelOrderNotice_FuncID = "10101";
    private static readonly string _GetCreditCompact_FuncID = "20014"; //负债的在途孳息
    private static readonly string _GetCreditEnsloSecuQty_FuncID = "20015"; //持仓约券查询
    private static readonly string _QueryOptionCombinationTypes_FuncID = "20016"; //组合类型查询
    private static readonly string _QueryOptionCombinationPositions_FuncID = "20017"; //期权组合查询
    private static readonly string _QueryOptionCombinationOrderUpdates_FuncID = "20018"; //期权组合组策略单更新查询
    private static readonly string _QueryOptionCombinationEnableQty_FuncID = "20019"; //期权组合策略可用数量查询
    private static readonly string _QueryOptionCombinationExerciseEnableQty_FuncID = "20020"; //组合期权行权可用数量查询
    private static readonly string _QueryOptionCombinationExerciseOrdeUpdates_FuncID = "20021"; //组合期权行权委托查询
    private static readonly string _GetCreditMarginTarget_FuncID = "20022"; //保证金比例查询
    private static readonly string _GetCreditAgreeMarginSecu_FuncID = "20023"; //约定购回标的券查询
    private static readonly string _GetCreditUnfinishedContract_FuncID = "20024"; //约定购回未了结合同查询
    private static readonly string _CreditAgreeMarginApply_FuncID = "20025"; //约定购回合同申报
    private static readonly string _CreditAgreeMarginForward_FuncID = "20026"; //约定购回合同展期
    private static readonly string _QueryCreditAgreeMarginCompact_FuncID = "20027"; //约定购回合同查询
    private static readonly string _QueryCreditAgreeMarginApplyOrder_FuncID = "20028"; //约定购回最大可申报数量查询
    private static readonly string _QueryCreditAgreeMarginFeeRate_FuncID = "20029"; //约定购回手续费查询
    private static readonly string _CreditAgreeMarginReturn_FuncID = "20030"; //约定购回指令
    private static readonly string _CreditAgreeMarginExpireMonitor_FuncID = "20031"; //约定购回到期监控查询
    private static readonly string _QueryAssureTarget_FuncId = "20032"; //卖券还款和保证金可用里的担保资产查询
    /// <summary>
    /// From here on several names drop the _FuncID suffix or spell it _FunID; they are still
    /// function IDs in the 20xxx sequence.
    /// </summary>
    private static readonly string _QueryBusiLendEntrust = "20033"; //可转融资券负债查询
    private static readonly string _QueryBusiHisLendEntrust = "20034"; //可转融资券历史负债查询
    private static readonly string _QueryAgreeMarginExtendQuota_FuncID = "20035";  //约购可展期额度查询
    private static readonly string _DoSubOrderUpdateAll_FuncID = "20036";
    private static readonly string _DoUnSubOrderUpdateAll_FuncID = "20037";
    private static readonly string _DoSubTradeUpdateAll_FuncID = "20038";
    private static readonly string _DoUnSubTradeUpdateAll_FuncID = "20039";
    private static readonly string _QueryAgreeMarginCashinfo_FuncID = "20040";  //资金现金流
    private static readonly string _DoSpecialStockTransfer_FunID = "20041"; //特殊股票转托
    private static readonly string _QueryCreditJysJzdGfxgp_FunID = "20042"; //查询特殊:查询转融通_金牛_每日17:01提供得非限量股票
    private static readonly string _QuerySecurPool_FunID = "20043"; // 查询证券池
    private static readonly string _QueryWhiteListSwapOrd = "20044"; // 查询白名单
    private static readonly string _DoQuotaSetOrder = "20045"; // 额度设置
    private static readonly string _QueryQuotaOrderList = "20046"; // 额度设置列表
    private static readonly string _GetEqdBlacklistFast_FunID = "20047"; // 黑名单查询
    private static readonly string _GetQuotaAdjustList_FunID = "20048"; // 额度调整查询
    private static readonly string _GetNodelayRecallOrder_FunID = "20049"; // 无延迟召回
    private static readonly string _GetQuotaLocateList_FunID = "20050";
    private static readonly string _QueryIPOQty_FunID = "20052";


    //交易
    private static readonly string _DoOrderSingle_FuncID = "30000";
    private static readonly string _CancelOrder_FuncID = "30001"; //全撤订单功能
                                                                    //策略
    private static readonly string _DoStartAlgoInstance_FuncID = "30002";
    private static readonly string _DoStartSingleOrderInstance_FuncID = "30003";
    private static readonly string _DoStartSPInstance_FuncID = "30004"; //启动收盘价策略
    private static readonly string _DoStopUniversalInstance_FuncID = "30005"; //停止instno策略
    private static readonly string _DoRzrqCashRepayment_FuncID = "30006"; //转融资融资自动归还
    private static readonly string _DoRzrqDirectStockReturn_FuncID = "30007"; //转融资卖券归还
    private static readonly string _DoOptionCombinationOrder_FuncID = "30008"; //组合类策略委托下单
    private static readonly string _DoOptionCombinationExercise_FuncID = "30009"; //组合类一键行权
    private static readonly string _DoOrderBatch_FuncID = "30010"; //批量委托指令
    private static readonly string _DoStartAlgoInstanceSupportAmt_FuncID = "30011"; //金额算法（22.2.17版）
 
    private static readonly string _GetFDData_FuncID = "40000";
    private static readonly string _GetCommodity_FuncID = "40001";

    private static readonly string _GetETFInfo_FuncID = "40002"; //查询ETF信息
    private static readonly string _GetETFComponents_FuncID = "40003"; //查询ETF篮子成分券信息
                                                                        //回测
    private static readonly string _BTLiveStatus_FuncID = "50000";
    private static readonly string _BTLiveResult_FuncID = "50001";
    private static readonly string _BTLiveInstanceList_FuncID = "50002";

    /// <summary>
    /// Unlike the other IDs these two are public, so code outside ZMQService can reference the
    /// query-args and change-args function codes.
    /// </summary>
    public static readonly string _ClientStrategyQueryArgs_FuncID = "70000";
    public static readonly string _ClientStrategyChangeArgs_FuncID = "70001";
    private static readonly string _ClientStrategyStop_FuncID = "70002";
    private static readonly string _ClientStrategyRegister_FuncID = "80001";
    private static readonly string _ClientStrategyStatus_FuncID = "80002";
    private static readonly string _ClientStrategyArguments_FuncID = "80003";
    private static readonly string _ClientStrategyAuthorise_FuncID = "80004";

    private static readonly string _ClientStrategyOpenFileCheck_FuncID = "80005"; //策略打开文件检查

    private static readonly string _Get_CloudTokenAndUrlId_FuncID = "80006"; //获取策略验证token

    /// <summary>
    /// A HashSet keeps each string once, so adding a key that is already present leaves the set
    /// unchanged.
    /// </summary>
    private static ISet<string> HasUploadUsageMessage { get; set; } = new HashSet<string>();

    /// <summary>
    /// Map an instruction ID to a time; assigning through the indexer with an existing ID replaces
    /// the stored time rather than adding a second entry.
    /// </summary>
    private static Dictionary<string, DateTime> DicApolyInstid = new Dictionary<string, DateTime>();
    private static Dictionary<string, DateTime> DicForwardInstid = new Dictionary<string, DateTime>();
    /// <summary>
    /// Each map holds one IntervalLimitFunc per key, so repeated lookups for the same key reuse one
    /// rate-limited function and its timing state.
    /// </summary>
    private static Dictionary<string, IntervalLimitFunc<List<AgreeMarginCompactViewModel>>> _LimitCompactFuncDic = new Dictionary<string, IntervalLimitFunc<List<AgreeMarginCompactViewModel>>>();
    private static Dictionary<string, IntervalLimitFunc<List<AgreeMarginEntrustViewModel>>> _LimitEntrustFuncDic = new Dictionary<string, IntervalLimitFunc<List<AgreeMarginEntrustViewModel>>>();
    /// <summary>
    /// All start at DateTime.MinValue, earlier than any real time, so any comparison against the
    /// current time treats them as long past until they are assigned.
    /// </summary>
    private static DateTime dtStart { get; set; } = DateTime.MinValue;
    private static DateTime dtEnd { get; set; } = DateTime.MinValue;
    private static DateTime dtHisStart { get; set; } = DateTime.MinValue;
    private static DateTime dtHisEnd { get; set; } = DateTime.MinValue;
    private static DateTime dtQueryQuotaStart { get; set; } = DateTime.MinValue;
    private static DateTime dtQueryQuotaEnd { get; set; } = DateTime.MinValue;

    /// <summary>
    /// The interval values differ in scale, with 5, 1000 and 10000 side by side; each is read in
    /// whatever unit IntervalLimitFunc takes as its first argument, as GetNewSharesEquityQtyFunc
    /// shows for IntervalNewSharesEquityQtyTime. None are readonly, so they can be changed at run
    /// time.
    /// </summary>
    private static int IntervalMonitorTime = 10000;
    private static Dictionary<string, IntervalLimitFunc<List<ExpireManageInputViewModel>>> _GetLimitMonitorInfoDic = new Dictionary<string, IntervalLimitFunc<List<ExpireManageInputViewModel>>>();
    private static int IntervalFeeRateTime = 1000;
    private static Dictionary<string, IntervalLimitFunc<ContractVoucherInputViewModel>> _GetLimitFeeRateDic = new Dictionary<string, IntervalLimitFunc<ContractVoucherInputViewModel>>();
    private static Dictionary<string, IntervalLimitFunc<List<CashinfoQueryItem>>> _LimitCashInfoFuncDic = new Dictionary<string, IntervalLimitFunc<List<CashinfoQueryItem>>>();

    private static int IntervalOTCSecurPoolInfoTime = 5;
    private static Dictionary<string, IntervalLimitFunc<List<OTCGetQuotaSummaryListItemViewModel>>> _GetLimitOTCSecurPoolInfoDic = new Dictionary<string, IntervalLimitFunc<List<OTCGetQuotaSummaryListItemViewModel>>>();
    private static int IntervalOTCWhiteListSwapOrdInfoTime = 1000;
    private static Dictionary<string, IntervalLimitFunc<List<OTCGetWhiteListSwapOrdItemViewModel>>> _GetLimitOTCWhiteListSwapOrdInfoDic = new Dictionary<string, IntervalLimitFunc<List<OTCGetWhiteListSwapOrdItemViewModel>>>();
    private static int IntervalOTCQuotaOrderListInfoTime = 5;
    private static Dictionary<string, IntervalLimitFunc<List<OTCGetQuotaOrderListItemViewModel>>> _GetLimitOTCQuotaOrderListInfoDic = new Dictionary<string, IntervalLimitFunc<List<OTCGetQuotaOrderListItemViewModel>>>();

    private static int IntervalEqdBlackListFastTime = 1000;
    private static Dictionary<string, IntervalLimitFunc<List<EqdBlacklistFastItemViewModel>>> _GetLimitEqdBlackListFastInfoDic = new Dictionary<string, IntervalLimitFunc<List<EqdBlacklistFastItemViewModel>>>();

    private static int IntervalEqdQuotaAdjustListTime = 5;
    private static Dictionary<string, IntervalLimitFunc<List<EqdQuotaAdjustItemViewModel>>> _GetLimitEqdQuotaAdjustListInfoDic = new Dictionary<string, IntervalLimitFunc<List<EqdQuotaAdjustItemViewModel>>>();

    private static int IntervalEqdNodelayRecallOrderTime = 5;
    private static Dictionary<string, IntervalLimitFunc<List<EqdNodelayRecallOrderItemViewModel>>> _GetLimitEqdNodelayRecallOrderInfoDic = new Dictionary<string, IntervalLimitFunc<List<EqdNodelayRecallOrderItemViewModel>>>();

    private static int IntervalEqdQuotaLocateListTime = 5;
    private static Dictionary<string, IntervalLimitFunc<List<OTCGetQuotaLocateListItemViewModel>>> _GetLimitEqdQuotaLocateListInfoDic = new Dictionary<string, IntervalLimitFunc<List<OTCGetQuotaLocateListItemViewModel>>>();

    private static int IntervalNewSharesEquityQtyTime = 5;
    private static Dictionary<string, IntervalLimitFunc<List<NewSharesEquityQtyItem>>> _GetNewSharesEquityQtyDic = new Dictionary<string, IntervalLimitFunc<List<NewSharesEquityQtyItem>>>();
    /// <summary>
    /// The cache key is acctType and acct joined with no separator, so ("A", "BC") and ("AB", "C")
    /// both give "ABC" and share one cached function. Entries are never removed, so each distinct
    /// key keeps its function for the life of the process.
    /// </summary>
    private static IntervalLimitFunc<List<NewSharesEquityQtyItem>> GetNewSharesEquityQtyFunc(string acctType, string acct)
    {
        var keyStr = acctType + acct;
        if (!_GetNewSharesEquityQtyDic.TryGetValue(keyStr, out var tmpFunc))
        {
            // The delegate awaits the adapter query and copies retVal into a fresh list; a null
            // result or a null retVal yields an empty list rather than null.
            tmpFunc = new IntervalLimitFunc<List<NewSharesEquityQtyItem>>(IntervalNewSharesEquityQtyTime, async () =>
            {
                var list = new List<NewSharesEquityQtyItem>();
                var result = await CATSAwaitAdapter.QueryNewSharesEquityQty(acctType, acct);
                if (result?.retVal is not null)
                {
                    list.AddRange(result.retVal);
                }
                return list;
            }, true);
            // Storing the new function before returning makes the next call with the same key
            // reuse it instead of building another with fresh timing.
            _GetNewSharesEquityQtyDic[keyStr] = tmpFunc;
        }
        return tmpFunc;
    }

    /// <summary>
    /// Maps an instruction ID to a time, one entry per ID, like the other instruction-ID
    /// dictionaries above.
    /// </summary>
    private static readonly Dictionary<string, DateTime> _DicReturnInstid = new Dictionary<string, DateTime>();
    #region ORDER CONFIRM EVENT HANDLER
    /// <summary>
    /// Intended starting value for an entity countdown: an entity built with it reaches zero on its
    /// thirtieth CountDown call.
    /// </summary>
    private static readonly int OrderConfirmTimeoutSecs = 30;
    #endregion
    private static Dictionary<string, System.DateTime> _DicOptionCombinationInstId = new Dictionary<string, System.DateTime>();
    private static Dictionary<string, System.DateTime> _DicOptionCombinationExerciseInstId = new Dictionary<string, System.DateTime>();
    private static readonly int InstructionConfirmTimeoutSecs = 30;
    /// <summary>
    /// The only concurrent map among these fields, so its ETF entries can be read and written from
    /// several threads without extra locking.
    /// </summary>
    private static ConcurrentDictionary<string, ETFInfo> S_ETFInfoDic = new ConcurrentDictionary<string, ETFInfo>();

    /// <summary>
    /// Type labels for strategy frameworks and backtests; the V2 labels use mixed case, unlike the
    /// older upper-case ones, and C# string equality is case-sensitive by default.
    /// </summary>
    private static readonly string _JStrategy_Framework_Type = "JCLIENT_STRATEGY_FRAMEWORK";
    private static readonly string _PYStrategy_Framework_Type = "STRATEGY_FRAMEWORK";
    private static readonly string _BackTest_Type = "BACK_TEST";
    private static readonly string _BackTest_Live_Type = "BACK_TEST_LIVE";
    private static readonly string _BackTest_Type_V2 = "BackTestV2";
    private static readonly string _BackTest_Live_Type_V2 = "BackTestRealTradingV2";
}
