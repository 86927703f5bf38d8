/*
 * Resolves risk-control settings (order, cancel and strategy counts, failure and reject rates,
 * enable switches, exchange bans) through one process-wide instance. The constructor loads shared
 * defaults once. Each property starts at its initializer value, and when AcctParamHelper is not
 * yet initialized, any valid value found in GlobalHelper's system parameters overwrites it. Each
 * public accessor then asks AcctParamHelper.GetParam for that setting's key with an account type
 * and account. It passes a converter that falls back to the loaded default when the looked-up
 * string is empty or does not parse. The user-confirm-order switch is the one writable setting: a
 * change is pushed to open strategy and Python backtest view models and saved.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using WCATSWPF.Const;
using WCATSWPF.DataService;
using WCATSWPF.Helper;

namespace WCATSWPF.DataService
{
    public class DataServiceRIndexs
    {
        #region Singleton
        /// <summary>
        /// Private so that instances come only from GetInstance; the defaults are loaded here once
        /// because the same instance serves every account.
        /// </summary>
        private DataServiceRIndexs()
        {
            //所有账户共用一套默认风控参数
            LoadDefaultRIndex();
        }
        private static readonly object _mutext = new object();
        private static DataServiceRIndexs _instance;
        /// <summary>
        /// The instance is created under the lock, so concurrent first calls still run the
        /// constructor and its loading only once.
        /// </summary>
        public static DataServiceRIndexs GetInstance()
        {
            lock (_mutext)
            {
                if(_instance == null)
                {
                    _instance = new DataServiceRIndexs();
                }
                return _instance;
            }
        }
        #endregion

        #region 
        //是否允许下单委托, 值为1时允许下单，即不阻止订单发送
        private bool RIndex_TradeEnable { get; set; }

        //是否允许启动策略， 值为1时，允许启动策略，即可以将新策略的启动指令发送到JS_STRATEGY_SERVICE
        private bool RIndex_StrategyEnable { get; set; }

        //股票期权订单最大错误次数，达到此风控级数后，RELEASER_DATA_SERVICE强制终止该账户委托(获取默认的风控参数value)
        private int RIndex_FailOrderCount { get; set; } = 100000;

        //股票期权订单最大废单次数，达到此风控级数后，RELEASER_DATA_SERVICE强制终止该账户委托(获取默认的风控参数value)
        private int RIndex_RejectOrderCount { get; set; } = 100000;

        //股票期权订单最大撤单失败次数，达到此风控级数后，RELEASER_DATA_SERVICE强制终止该账户委托(获取默认的风控参数value)
        private int RIndex_FailCancelCount { get; set; } = 100000;

        //单位时间内最大发送委托次数；
        private int RIndex_OrderCountPerTimeUnit { get; set; } = 1000;

        //相同委托最大允许撤单数量
        //如果某个账户给某个合约下的某个价格的订单，连续超过此次数的撤单次数，拒绝后续的单子的订单
        private int RIndex_SameCancelCount { get; set; } = 5;

        //时间单位，默认1000毫秒
        private int RIndex_TimeUnitMilliseconds { get; set; } = 1000;

        //最大同时运行的策略数量
        private int RIndex_StrategyCountPerTimeUnit { get; set; } = 20;

        //最大策略错误数量
        private int RIndex_FailStrategyCount { get; set; } = 50;

        //策略最大错误百分比
        private double RIndex_FailOrderPercent { get; set; } = 0.30;

        //策略最大错误百分比基数
        private int RIndex_FailOrderPercentBaseCount { get; set; } = 10000;

        //当笔错误数
        private int RIndex_FailOrderContinueCount { get; set; } = 1000;

        //策略最大废单百分比
        private double RIndex_RejectOrderPercent { get; set; } = 0.30;

        //策略最大废单百分比基数
        private int RIndex_RejectOrderPercentBaseCount { get; set; } = 10000;

        //是否委托风控启用
        private bool RIndex_OrderRCEnable { get; set; } = true;

        //是否策略风控启用
        private bool RIndex_StrategyRCEanble { get; set; } = true;

        //期权类账户, 单位时间最大发送同一笔指令的次数
        private int RIndex_OptionOrderCodeCountPerTimeUnit { get; set; } = 4;

        //是否禁止上交所交易
        private bool RIndex_ExchangeForbidden_SH { get; set; }

        //是否禁止深交所交易
        private bool RIndex_ExchangeForbidden_SZ { get; set; }
        #endregion

        /// <summary>
        /// Reads the global defaults into the private properties, then initializes the user-confirm
        /// switch. The whole global read is skipped when AcctParamHelper reports IsInited; in that
        /// case every default keeps its initializer and RIndex_MustUserConfirmOrder stays false.
        /// </summary>
        private void LoadDefaultRIndex()
        {
            var apHelper = WCATSWPF.Helper.AcctParamHelper.GetInstance();
            var globalSystemParam = GlobalHelper.GetInstance().GlobalSystemParam;
            if (!apHelper.IsInited)
            {
                // A missing key yields string.Empty, which the checks below treat like an
                // unparseable value, so the property keeps its initializer. For example, an absent
                // FailOrderCount key leaves 100000, while "250" sets 250. The percentages, base
                // counts, continue count, enable switches and exchange bans have no global read
                // here and keep their initializers.
                var str_FailOrderCount = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_FailOrderCount) ? globalSystemParam[SettingConst.DataService_RIndex_FailOrderCount] : string.Empty;
                var str_RejectOrderCount = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_RejectOrderCount) ? globalSystemParam[SettingConst.DataService_RIndex_RejectOrderCount] : string.Empty;
                var str_FailCancelCount = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_FailCancelCount) ? globalSystemParam[SettingConst.DataService_RIndex_FailCancelCount] : string.Empty;
                var str_OrderCountPerTimeUnit = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_OrderCountPerTimeUnit) ? globalSystemParam[SettingConst.DataService_RIndex_OrderCountPerTimeUnit] : string.Empty;
                var str_MustUserConfirmOrder = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_MustUserConfirmOrder) ? globalSystemParam[SettingConst.DataService_RIndex_MustUserConfirmOrder] : string.Empty;
                var str_SameCancelCount = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_SameCancelCount) ? globalSystemParam[SettingConst.DataService_RIndex_SameCancelCount] : string.Empty;
                var str_TimeUnitMilliseconds = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_TimeUnitMilliseconds) ? globalSystemParam[SettingConst.DataService_RIndex_TimeUnitMilliseconds] : string.Empty;
                var str_StrategyCountPerTimeUnit = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_StrategyCountPerTimeUnit) ? globalSystemParam[SettingConst.DataService_RIndex_StrategyCountPerTimeUnit] : string.Empty;
                var str_FailStrategyCount = globalSystemParam.ContainsKey(SettingConst.DataService_RIndex_FailStrategyCount) ? globalSystemParam[SettingConst.DataService_RIndex_FailStrategyCount] : string.Empty;
                //设置分类默认值
                if (!string.IsNullOrEmpty(str_FailOrderCount) && str_FailOrderCount.IsInt())
                {
                    this.RIndex_FailOrderCount = str_FailOrderCount.ToInt(-1);
                }
                if (!string.IsNullOrEmpty(str_RejectOrderCount) && str_RejectOrderCount.IsInt())
                {
                    this.RIndex_RejectOrderCount = str_RejectOrderCount.ToInt(-1);
                }
                if (!string.IsNullOrEmpty(str_FailCancelCount) && str_FailCancelCount.IsInt())
                {
                    this.RIndex_FailCancelCount = str_FailCancelCount.ToInt(-1);
                }
                if (!string.IsNullOrEmpty(str_OrderCountPerTimeUnit) && str_OrderCountPerTimeUnit.IsInt())
                {
                    this.RIndex_OrderCountPerTimeUnit = str_OrderCountPerTimeUnit.ToInt(-1);
                }
                // Unlike the numeric settings this one is always assigned: only the exact string
                // "1" gives true, while a missing key, "0" or any other text gives false.
                this.RIndex_MustUserConfirmOrder = str_MustUserConfirmOrder == "1";
                if (!string.IsNullOrEmpty(str_SameCancelCount) && str_SameCancelCount.IsInt())
                {
                    this.RIndex_SameCancelCount = str_SameCancelCount.ToInt(-1);
                }
                if (!string.IsNullOrEmpty(str_TimeUnitMilliseconds) && str_TimeUnitMilliseconds.IsInt())
                {
                    this.RIndex_TimeUnitMilliseconds = str_TimeUnitMilliseconds.ToInt(-1);
                }
                if (!string.IsNullOrEmpty(str_StrategyCountPerTimeUnit) && str_StrategyCountPerTimeUnit.IsInt())
                {
                    this.RIndex_StrategyCountPerTimeUnit = str_StrategyCountPerTimeUnit.ToInt(-1);
                }
                if (!string.IsNullOrEmpty(str_FailStrategyCount) && str_FailStrategyCount.IsInt())
                {
                    this.RIndex_FailStrategyCount = str_FailStrategyCount.ToInt(-1);
                }
            }            
            // When confirmation is mandatory the backing field is set directly, bypassing the
            // setter, so nothing is pushed to view models or saved; otherwise the setter below
            // runs.
            if (IsMustUserConfirmOrder)
            {
                _IsUserConfirmOrder = true;
            }
            else
            {
                // A missing key defaults to true. Because _IsUserConfirmOrder starts false, a true
                // result passes the setter's change check and triggers the propagation and the
                // save during construction, while a false result changes nothing.
                IsUserConfirmOrder = globalSystemParam.ContainsKey(SettingConst.DataService_UserConfirmOrder) ? globalSystemParam[SettingConst.DataService_UserConfirmOrder] == "1" : true;
            }
        }
        /// <summary>
        /// Assigned only in LoadDefaultRIndex; it is the value IsMustUserConfirmOrder returns when
        /// AcctParamHelper hands back an empty string.
        /// </summary>
        private bool RIndex_MustUserConfirmOrder { get; set; }

        private bool _IsUserConfirmOrder;
        /// <summary>
        /// The setter acts only on a real change. It then copies the value to every client strategy
        /// and Python backtest view model before saving it, so setting the same value twice costs
        /// nothing.
        /// </summary>
        public bool IsUserConfirmOrder
        {
            get
            {
                return _IsUserConfirmOrder;
            }
            set
            {
                if(_IsUserConfirmOrder != value)
                {
                    _IsUserConfirmOrder = value;
                    //同步修改策略和量化的参数
                    WCATSWPF.ViewModel.ClientStrategy.CSFrameViewModel.GetAllCS().ForEach(x => x.IsUserConfirmOrder = _IsUserConfirmOrder);
                    WCATSWPF.ViewModel.Strategy.PythonBackTest.PythonBackTestFrameViewModel.GetAllBackTest().ForEach(x => x.IsUserConfirmOrder = _IsUserConfirmOrder);

                    //保存到DB
                    List<CATSBizManager_CSharp.SystemParamValueField> needSaveFields = new List<CATSBizManager_CSharp.SystemParamValueField>();
                    // Stored as "1" or "0", the same form LoadDefaultRIndex compares against when
                    // it reads this key.
                    WHelper.AddToSaveSystemParamValueField(needSaveFields, SettingConst.DataService_UserConfirmOrder, _IsUserConfirmOrder ? "1" : "0", "", "WCATS");
                    WHelper.SaveSystemParamValueField(needSaveFields, false, false, 5000, true, null);
                }
            }
        }
        
        /// <summary>
        /// Entry point used by the confirm dialogs; the request is ignored while
        /// IsMustUserConfirmOrder is true.
        /// </summary>
        public void SetIsUserConfirmOrder(bool confirm)
        {
            // This uses the AcctParamHelper lookup, which falls back to the globally loaded field.
            if (!IsMustUserConfirmOrder)
            {
                IsUserConfirmOrder = confirm;
            }
        }
        /// <summary>
        /// Looked up with empty account type and account, so this is one value for all accounts. A
        /// non-empty string means true only when it is "1", and an empty one falls back to
        /// RIndex_MustUserConfirmOrder. It is evaluated on every read, not cached.
        /// </summary>
        public bool IsMustUserConfirmOrder
        {
            get
            {
                return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_MustUserConfirmOrder, SettingConst.DataService_RIndex_MustUserConfirmOrder, "", "");
            }
        }

        /// <summary>
        /// Same pattern for every integer accessor below: the string from GetParam is parsed when
        /// IsInt accepts it, otherwise the loaded default is returned. With the initializers, "abc"
        /// for this key yields 1000 and "200" yields 200.
        /// </summary>
        public int OrderCountPerTimeUnit(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_OrderCountPerTimeUnit, SettingConst.DataService_RIndex_OrderCountPerTimeUnit, acctType, acct);
        }

        /// <summary>
        /// Falls back to RIndex_TimeUnitMilliseconds, which is 1000 unless the global parameters
        /// changed it.
        /// </summary>
        public int TimeUnitMilliseconds(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_TimeUnitMilliseconds, SettingConst.DataService_RIndex_TimeUnitMilliseconds, acctType, acct);
        }

        public int FailOrderCounts(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_FailOrderCount, SettingConst.DataService_RIndex_FailOrderCount, acctType, acct);
        }

        public int RejectOrderCounts(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_RejectOrderCount, SettingConst.DataService_RIndex_RejectOrderCount, acctType, acct);
        }

        public int FailCancelCounts(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_FailCancelCount, SettingConst.DataService_RIndex_FailCancelCount, acctType, acct);
        }

        public int SameCancelCount(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_SameCancelCount, SettingConst.DataService_RIndex_SameCancelCount, acctType, acct);
        }

        public double FailOrderPercent(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsDouble() ? x.ToDouble(-1d) : RIndex_FailOrderPercent, SettingConst.DataService_RIndex_FailOrderPercent, acctType, acct);
        }

        public int FailOrderPercentBaseCount(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_FailOrderPercentBaseCount, SettingConst.DataService_RIndex_FailOrderPercentBaseCount, acctType, acct);
        }

        /// <summary>
        /// Default 1000; like the percent settings, this one is never read from the global
        /// parameters.
        /// </summary>
        public int FailOrderContinueCounts(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_FailOrderContinueCount, SettingConst.DataService_RIndex_FailOrderContinueCount, acctType, acct);
        }

        public double RejectOrderPercent(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsDouble() ? x.ToDouble(-1d) : RIndex_RejectOrderPercent, SettingConst.DataService_RIndex_RejectOrderPercent, acctType, acct);
        }

        public int RejectOrderPercentBaseCount(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_RejectOrderPercentBaseCount, SettingConst.DataService_RIndex_RejectOrderPercentBaseCount, acctType, acct);
        }

        /// <summary>
        /// Boolean accessors below share one rule: a non-empty string is true only if it equals
        /// "1", so "0", "true" or "yes" give false, and an empty string falls back to the default
        /// field. RIndex_TradeEnable and RIndex_StrategyEnable have no initializer and no global
        /// read, so their fallback is false.
        /// </summary>
        public bool IsTradeEnable(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_TradeEnable, SettingConst.DataService_RIndex_OrderEnable, acctType, acct);
        }

        public bool IsOrderRCEnable(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_OrderRCEnable, SettingConst.DataService_RIndex_OrderRCEnable, acctType, acct);
        }

        public bool IsStrategyEnable(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_StrategyEnable, SettingConst.DataService_RIndex_StrategyEnable, acctType, acct);
        }

        public int FailStrategyCounts(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_FailStrategyCount, SettingConst.DataService_RIndex_FailStrategyCount, acctType, acct);
        }

        public int StrategyCountPerTimeUnit(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_StrategyCountPerTimeUnit, SettingConst.DataService_RIndex_StrategyCountPerTimeUnit, acctType, acct);
        }

        public bool IsStrategyRCEnable(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_StrategyRCEanble, SettingConst.DataService_RIndex_StrategyRCEnable, acctType, acct);
        }

        /// <summary>
        /// Accounts that CATSBizBase.IsOptionAcct does not recognise as option accounts get a fixed
        /// 100000000 without any lookup. Option accounts get the configured value, default 4.
        /// </summary>
        public int OptionOrderCountCountPerTimeUinit(string acctType, string acct)
        {
            if (!CATSBizManager_CSharp.CATSBizBase.IsOptionAcct(acctType))
            {
                return 100000000;
            }
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => x.IsInt() ? x.ToInt(-1) : RIndex_OptionOrderCodeCountPerTimeUnit, SettingConst.DataService_RIndex_OptionOrderCodeCountPerTimeUnit, acctType, acct);
        }

        /// <summary>
        /// Both exchange-ban switches fall back to false, so they return true only for an explicit
        /// "1".
        /// </summary>
        public bool IsExchangeForbidden_SH(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_ExchangeForbidden_SH, SettingConst.DataService_RIndex_ExchangeForbidden_SH, acctType, acct);
        }

        public bool IsExchangeForbidden_SZ(string acctType, string acct)
        {
            return WCATSWPF.Helper.AcctParamHelper.GetInstance().GetParam(x => !string.IsNullOrEmpty(x) ? x == "1" : RIndex_ExchangeForbidden_SZ, SettingConst.DataService_RIndex_ExchangeForbidden_SZ, acctType, acct);
        }
    }
}
