/*
 * Drives the Pairs3 algorithm through one lazily created adapter instance that wraps
 * CATSAdapterBase. It hands the base adapter three callbacks: StartParams builds the start
 * dictionary, InstanceUpdate copies server parameters back into the view model, and
 * ExecStaticUpdate refreshes order counts and progress. The static Do methods and SubInstance
 * resolve that instance and forward to the base adapter, so the first such call also creates it.
 * ParamToDic and FillParamFromDic convert between Pairs3Params and the string dictionary in
 * opposite directions. Both use the same keys and inverse unit conversions (percent against
 * fraction, minutes against seconds), so a round trip gives back the original values.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Pairs3;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Pairs3 自动化下单
    /// </summary>
    public class CATSPairs3Adapter
    {  //算法标识
        public const string AlgoID = "Pairs3";

        /// <summary>
        /// Guards the lazy creation of _instance in GetInstance.
        /// </summary>
        private static readonly object _mutext = new object();
        private static CATSPairs3Adapter _instance = null;

        //算法操作静态类
        private CATSAdapterBase<Pairs3InstanceViewModel> _Adapter;

        //参数Key值 定义，从文件参数中获取		
        public static readonly string _acctTypeKey;			//账号类型
        public static readonly string _acctKey;				//账户号
        public static readonly string _symbolKey;			//品种合约
        public static readonly string _tradeSideKey;			//交易类型
        public static readonly string _targetQtyKey;			//标的数量
        public static readonly string _targetAmtKey;			//标的金额
        public static readonly string _limitPriceKey;			//设定价格

        public static readonly string _pairsIdKey;			//标的ID
        public static readonly string _pairsCntKey;			//标的数量

        public static readonly string _beginTimeKey;			//开始时间
        public static readonly string _endTimeKey;			//结束时间
        public static readonly string _durationKey;			//下单区间(秒)
        public static readonly string _participateRateKey;	//价格参与度
        public static readonly string _tradingStyleKey;		//订单类型，MKT | LMT
        public static readonly string _pegOrderAtLimitPriceKey; //pegOrderAtLimitPrice
        public static readonly string _recycleFlagKey;		//是否回收未成交

        public static readonly string _openCallPctKey;		//增加触发条件
        public static readonly string _closeCallPctKey;

        public static readonly string _iWouldPriceTypeIntKey;	//跟单价格类型
        public static readonly string _iWouldPriceFloatTypeIntKey;//浮动价方式
        public static readonly string _iWouldPriceFloatValueKey;//浮动价具体值

        public static readonly string _iWouldMaxKey;			//跟单量参与度MAX
        public static readonly string _confidence2Key;			//价格倾向MAX
        public static readonly string _iWouldPctKey;			//价格参与度
        public static readonly string _algoTypeKey;			//算法类型

        public static readonly string _expoPct_SellKey;		//放空比例 
        public static readonly string _expoAmt_SellKey;		//放空金额
        public static readonly string _expoPct_BuyKey;			//加杠杆比例
        public static readonly string _expoAmt_BuyKey;			//加杠杆金额

        //实例策略盈亏
        public const string pnl = "pnl";

        #region 订阅
        //获取算法实例
        public static CATSPairs3Adapter GetInstance()
        {
            // Holding the lock for both the check and the assignment means concurrent first calls
            // still create only one adapter.
            lock (_mutext)
            {
                if (_instance == null) _instance = new CATSPairs3Adapter();
                return _instance;
            }
        }
        private CATSPairs3Adapter()
        {
            // StartParams, InstanceUpdate and a lambda that forwards to ExecStaticUpdate are
            // passed in; the first and last arguments are null.
            _Adapter = new CATSAdapterBase<Pairs3InstanceViewModel>(null,
                                                                   InstanceUpdate,
                                                                   StartParams,
                                                                   (vm, update) => { ExecStaticUpdate(vm, update); },
                                                                   null);
        }

        public static void SubInstance()
        {
            // Subscribes under the AlgoID constant "Pairs3".
            var adapter = GetInstance()._Adapter;
            adapter.SubInstance(AlgoID);
        }

        bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            // Accepts every algo id, instance id and stopped state.
            return true;
        }
        #endregion

        #region 算法功能实现

        public static bool DoStart(Pairs3InstanceViewModel vm,Action<bool,string> callback = null)
        {
            // The result and the optional callback come straight from the base adapter's start
            // call.
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }
        public static bool DoStop(Pairs3InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoResume(Pairs3InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }
        public static bool DoPause(Pairs3InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }


        public static void DoUpdate(Pairs3InstanceViewModel vm,Dictionary<string, string> param,Action<bool,string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
        #endregion


        //组合开始参数
        Dictionary<string, string> StartParams(Pairs3InstanceViewModel vm)
        {
            // The dictionary is built only from vm.Param, so it carries ParamToDic's unit
            // conversions and empty strings.
            return ParamToDic(vm.Param);
        }

        void InstanceUpdate(Pairs3InstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // Null input is ignored rather than raising an error.
            if (vm == null || info == null) return;
            try
            {
                //更新实例参数
                var dic = info.m_Params;
                // A missing or empty parameter dictionary leaves vm.Param as it was; otherwise
                // only the keys present are overwritten.
                if (dic != null && dic.Count > 0)
                    FillParamFromDic(dic, vm.Param);

            }
            catch (Exception ex)
            {
                // Parse failures are logged with the instance id and not rethrown. Because
                // FillParamFromDic writes field by field, vm.Param may already hold some of the
                // new values.
                WHelper.AppendEventLog(Const.LogLevel.Error,
                                       Const.LogShowType.ConsoleEvent,
                                       "", "remind",
                                       "CATSPairs3Adapter background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}",
                                       info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        void ExecStaticUpdate(Pairs3InstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null ) return;

            // The view cached on the view model is preferred; if it is absent, the adapter looks
            // up the view by InstanceID.
            SyncNeedListCollecitonView? view = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            StrategyExecStatisDataViewModel? execVM = null;
            if (view != null)
            {
                IList<StrategyExecStatisDataViewModel>? statis = null;
                // The rows are copied under the view's SyncObject so the copy does not race
                // writers, and only the first row of that copy is used.
                lock (view.SyncObject)
                {
                    statis = view.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }
                execVM = statis.FirstOrDefault();
            }

            // With no view or no row, all three counts become 0.
            vm.OrderCount = execVM?.OrderCount ?? 0;
            vm.RejectCount = execVM?.RejectCount ?? 0;
            vm.CancelCount = execVM?.CancelCount ?? 0;
            // The cancel rate excludes rejected orders from the base. For example, 10 orders with
            // 2 rejects and 4 cancels give 4 / 8 = 0.5. It is 0 when orders minus rejects is not
            // positive.
            vm.CancelPercent = vm.OrderCount - vm.RejectCount > 0 ? (double)vm.CancelCount / (vm.OrderCount - vm.RejectCount) : 0;
            double percent = 0;
            // Progress follows whichever target is set. The quantity ratio uses the row's
            // TargetQty, while the amount ratio divides by FileInfo.targetAmt. The amount check
            // runs second, so it wins when both targets are positive: 250000 filled of 1000000
            // gives 0.25.
            if (vm.Param?.FileInfo?.targetQty > 0) percent = execVM != null ? (double)execVM.FilledQty / execVM.TargetQty : 0;
            if (vm.Param?.FileInfo?.targetAmt > 0) percent = execVM != null ? execVM.FillAmount / vm.Param.FileInfo.targetAmt : 0;
            vm.ArcProgressViewModel.Percent = percent;
        }
        #region 参数交换相关 静态 公用函数

        static CATSPairs3Adapter()
        {
            // These strings are the wire names shared by ParamToDic and FillParamFromDic; changing
            // one changes both directions at once.
            _acctTypeKey = "acctType";			//账号类型
            _acctKey = "acct";					//账户号
            _symbolKey = "symbol";				//品种合约
            _tradeSideKey = "tradeSide";			//交易类型
            _targetQtyKey = "targetVol";			//标的数量
            _targetAmtKey = "targetAmt";			//标的金额
            _limitPriceKey = "limitPrice";			//设定价格

            _pairsIdKey = "pairsId";				//标的ID
            _pairsCntKey = "pairsCnt";			//标的数量

            _beginTimeKey = "beginTime";			//开始时间
            _endTimeKey = "endTime";				//结束时间
            _durationKey = "duration";			//下单区间
            _participateRateKey = "participateRate";//价格参与度
            _tradingStyleKey = "tradingStyle";		//订单类型，MKT | LMT
            _pegOrderAtLimitPriceKey = "pegOrderAtLimitPrice"; //pegOrderAtLimitPrice
            _recycleFlagKey = "recycleFlag";		//是否回收未成交

            _openCallPctKey = "openCallPct";		//增加触发条件
            _closeCallPctKey = "closeCallPct";

            _iWouldPriceTypeIntKey = "iWouldPriceTypeInt";	//跟单价格类型
            _iWouldPriceFloatTypeIntKey = "iWouldPriceFloatTypeInt";//浮动价方式
            _iWouldPriceFloatValueKey = "iWouldPriceFloatValue";//浮动价具体值

            _iWouldMaxKey = "iWouldMax";			//跟单量参与度MAX
            _confidence2Key = "confidence2";		//价格倾向MAX
            _iWouldPctKey = "iWouldPct";			//价格参与度
            _algoTypeKey = "algoType";			//算法类型

            _expoPct_SellKey = "expoPct_Sell";		//放空比例 
            _expoAmt_SellKey = "expoAmt_Sell";		//放空金额
            _expoPct_BuyKey = "expoPct_Buy";		//加杠杆比例
            _expoAmt_BuyKey = "expoAmt_Buy";		//加杠杆金额
        }

        public static Dictionary<string, string> ParamToDic(Pairs3Params param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // A null param or FileInfo yields an empty dictionary.
            if (param == null || param.FileInfo == null) return dic;
            dic[_pairsIdKey] = param.pairsId;
            dic[_pairsCntKey] = param.pairsCnt;
            dic[_acctTypeKey] = param.FileInfo.acctType;
            dic[_acctKey] = param.FileInfo.acct;
            dic[_symbolKey] = param.FileInfo.symbol;

            dic[_tradeSideKey] = param.FileInfo.tradeSide;
            // NaN or infinite numbers are sent as empty strings.
            dic[_targetQtyKey] = Helpers.IsNaNOrInfinityDouble(param.FileInfo.targetQty) ? "" : param.FileInfo.targetQty.ToString();
            dic[_targetAmtKey] = Helpers.IsNaNOrInfinityDouble(param.FileInfo.targetAmt) ? "" : param.FileInfo.targetAmt.ToString();
            dic[_limitPriceKey] = Helpers.IsNaNOrInfinityDouble(param.FileInfo.limitPrice) ? "" : param.FileInfo.limitPrice.ToString();
            // Only the time of day is sent, as HHmmss: 09:30:00 becomes "093000".
            dic[_beginTimeKey] = param.BeginTime.ToString("HHmmss");
            dic[_endTimeKey] = param.EndTime.ToString("HHmmss");
            // Duration is held in minutes and sent in seconds: 5 becomes "300".
            dic[_durationKey] = (param.Duration * 60).ToString();
            // Rates are held as percentages and sent as fractions with four decimals: 12.5 becomes
            // "0.1250".
            dic[_participateRateKey] = Helpers.IsNaNOrInfinityDouble(param.ParticipateRate) ? "" : (param.ParticipateRate / 100).ToString("0.0000");
            dic[_tradingStyleKey] = param.TradingStyle;
            dic[_pegOrderAtLimitPriceKey] = param.PegOrderAtLimitPrice;
            dic[_recycleFlagKey] = param.RecycleFlag;
            dic[_openCallPctKey] = Helpers.IsNaNOrInfinityDouble(param.OpenCallPct) ? "" : (param.OpenCallPct / 100).ToString("0.0000");
            dic[_closeCallPctKey] = Helpers.IsNaNOrInfinityDouble(param.CloseCallPct) ? "" : (param.CloseCallPct / 100).ToString("0.0000");
            dic[_iWouldPriceTypeIntKey] = param.IWouldPriceTypeInt;
            dic[_iWouldPriceFloatTypeIntKey] = param.IWouldPriceFloatTypeInt;
            dic[_iWouldPriceFloatValueKey] = Helpers.IsNaNOrInfinityDouble(param.IWouldPriceFloatValue) ? "" : param.IWouldPriceFloatValue.ToString();
            dic[_iWouldMaxKey] = Helpers.IsNaNOrInfinityDouble(param.IWouldMax) ? "" : (param.IWouldMax / 100).ToString("0.0000");
            dic[_confidence2Key] = Helpers.IsNaNOrInfinityDouble(param.Confidence2) ? "" : (param.Confidence2 / 100).ToString("0.0000");
            dic[_iWouldPctKey] = Helpers.IsNaNOrInfinityDouble(param.IWouldPct) ? "" : (param.IWouldPct / 100).ToString("0.0000");
            dic[_algoTypeKey] = param.algoType;
            // Unlike the keys above, the exposure keys are left out entirely when their value is
            // NaN or infinite, instead of being sent as empty strings.
            if (!Helpers.IsNaNOrInfinityDouble(param.ExpoPctSell)) dic[_expoPct_SellKey] = (param.ExpoPctSell / 100).ToString("0.0000");
            if (!Helpers.IsNaNOrInfinityDouble(param.ExpoAmtSell)) dic[_expoAmt_SellKey] = param.ExpoAmtSell.ToString();
            if (!Helpers.IsNaNOrInfinityDouble(param.ExpoPctBuy)) dic[_expoPct_BuyKey] = (param.ExpoPctBuy / 100).ToString("0.0000");
            if (!Helpers.IsNaNOrInfinityDouble(param.ExpoAmtBuy)) dic[_expoAmt_BuyKey] = param.ExpoAmtBuy.ToString();
            return dic;

        }
        #region 开平仓标志相关显示定义
        public static string _OpenCloseName_Auto
        {
            get { return "Res_Automate"; }          //自动化
        }
        public static string _OpenCloseName_New
        {
            get { return "Res_OpenPosition"; }      //开仓
        }
        public static string _OpenCloseName_Close
        {
            get { return "Res_ClosePosition"; }     //非上期所品种平仓
        }
        public static string _OpenCloseName_CloseToday
        {
            get { return "Res_Today"; }               //今
        }
        public static string _OpenCloseName_CloseYesterday
        {
            get { return "Res_PingYesterday"; }     //昨
        }
        public static string _OpenCloseName_CoveredNew
        {
            get { return "Res_SellCoverCallToOpenPosition"; }   //卖备兑开仓
        }
        public static string _OpenCloseName_CoveredClose
        {
            get { return "Res_BuyCoverCallToClosePosition"; }   //买备兑平仓
        }

        public static string GetOpenCloseNameByTradeSide(string tradeSide)
        {
            // Trade-side codes map in pairs to the resource key names returned by the properties
            // above; any other code, including null, gives an empty string.
            if (tradeSide == "FO" || tradeSide == "FP")
                return _OpenCloseName_Auto;
            else if (tradeSide == "FA" || tradeSide == "FB")
                return _OpenCloseName_New;
            else if (tradeSide == "FC" || tradeSide == "FD")
                return _OpenCloseName_Close;
            else if (tradeSide == "FG" || tradeSide == "FH")
                return _OpenCloseName_CloseToday;
            else if (tradeSide == "FI" || tradeSide == "FJ")
                return _OpenCloseName_CloseYesterday;
            else if (tradeSide == "OA")
                return _OpenCloseName_CoveredNew;
            else if (tradeSide == "OB")
                return _OpenCloseName_CoveredClose;
            else
                return string.Empty;
        }
        #endregion

        public static void FillParamFromDic(Dictionary<string, string> dic, Pairs3Params param)
        {
            // FileInfo is created when missing so that the assignments below cannot hit a null
            // reference.
            if (dic == null || param == null) return;
            if (param.FileInfo == null) param.FileInfo = new PairFileInfo();
            // Each field is overwritten only when its key is present, so absent keys keep their
            // earlier values.
            if (dic.ContainsKey(_pairsIdKey)) param.pairsId = dic[_pairsIdKey];
            if (dic.ContainsKey(_pairsCntKey)) param.pairsCnt = dic[_pairsCntKey];
            if (dic.ContainsKey(_acctTypeKey)) param.FileInfo.acctType = dic[_acctTypeKey];
            if (dic.ContainsKey(_acctKey)) param.FileInfo.acct = dic[_acctKey];
            if (dic.ContainsKey(_symbolKey)) param.FileInfo.symbol = dic[_symbolKey];

            if (dic.ContainsKey(_tradeSideKey))
            {
                param.FileInfo.tradeSide = dic[_tradeSideKey];
                // For accounts that IsEQDAcct accepts, the received side is converted back using
                // the commodity type of the symbol. The symbol is read before this block, so a
                // symbol in the same dictionary is used here. With no symbol or no commodity
                // found, an empty type is passed.
                if (CATSBizBase.IsEQDAcct(param.FileInfo.acctType))
                {
                    Commodity? commodity = !string.IsNullOrEmpty(param.FileInfo.symbol) ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.FileInfo.symbol) : null;
                    param.FileInfo.tradeSide = CATSBizBase.EQDTradeSideConvertBack(param.FileInfo.tradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            // Targets are taken only when they parse to more than 0, so "0" or an empty value
            // never clears an existing target. limitPrice is copied whatever its value.
            if (dic.ContainsKey(_targetQtyKey) && dic[_targetQtyKey].ToDouble() > 0) param.FileInfo.targetQty = dic[_targetQtyKey].ToDouble();
            if (dic.ContainsKey(_targetAmtKey) && dic[_targetAmtKey].ToDouble() > 0) param.FileInfo.targetAmt = dic[_targetAmtKey].ToDouble();
            if (dic.ContainsKey(_limitPriceKey)) param.FileInfo.limitPrice = dic[_limitPriceKey].ToDouble();

            // Times are parsed with WHelper.ToDateTime, the counterpart of ParamToDic's HHmmss
            // format.
            if (dic.ContainsKey(_beginTimeKey)) param.BeginTime = WHelper.ToDateTime(dic[_beginTimeKey]);
            if (dic.ContainsKey(_endTimeKey)) param.EndTime = WHelper.ToDateTime(dic[_endTimeKey]);
            // This reverses ParamToDic: seconds divided by 60 give minutes ("300" becomes 5), and
            // the rate fractions below are multiplied by 100 ("0.1250" becomes 12.5). A value that
            // fails IsDoubleNotNaN leaves the field unchanged.
            if (dic.ContainsKey(_durationKey) && dic[_durationKey].IsDoubleNotNaN()) param.Duration = (double)dic[_durationKey].ToDouble() / 60;
            if (dic.ContainsKey(_participateRateKey) && dic[_participateRateKey].IsDoubleNotNaN()) param.ParticipateRate = (double)dic[_participateRateKey].ToDouble() * 100;
            if (dic.ContainsKey(_tradingStyleKey)) param.TradingStyle = dic[_tradingStyleKey];
            if (dic.ContainsKey(_pegOrderAtLimitPriceKey)) param.PegOrderAtLimitPrice = dic[_pegOrderAtLimitPriceKey];
            if (dic.ContainsKey(_recycleFlagKey)) param.RecycleFlag = dic[_recycleFlagKey];
            if (dic.ContainsKey(_openCallPctKey) && dic[_openCallPctKey].IsDoubleNotNaN()) param.OpenCallPct = (double)dic[_openCallPctKey].ToDouble() * 100;
            if (dic.ContainsKey(_closeCallPctKey) && dic[_closeCallPctKey].IsDoubleNotNaN()) param.CloseCallPct = (double)dic[_closeCallPctKey].ToDouble() * 100;
            if (dic.ContainsKey(_iWouldPriceTypeIntKey)) param.IWouldPriceTypeInt = dic[_iWouldPriceTypeIntKey];//跟单价格类型
            if (dic.ContainsKey(_iWouldPriceFloatTypeIntKey)) param.IWouldPriceFloatTypeInt = dic[_iWouldPriceFloatTypeIntKey];//浮动价方式
            if (dic.ContainsKey(_iWouldPriceFloatValueKey) && dic[_iWouldPriceFloatValueKey].IsDoubleNotNaN()) param.IWouldPriceFloatValue = dic[_iWouldPriceFloatValueKey].ToDouble();//浮动价具体值
            if (dic.ContainsKey(_iWouldMaxKey) && dic[_iWouldMaxKey].IsDoubleNotNaN()) param.IWouldMax = (double)dic[_iWouldMaxKey].ToDouble() * 100;
            if (dic.ContainsKey(_confidence2Key) && dic[_confidence2Key].IsDoubleNotNaN()) param.Confidence2 = (double)dic[_confidence2Key].ToDouble() * 100;
            if (dic.ContainsKey(_iWouldPctKey) && dic[_iWouldPctKey].IsDoubleNotNaN()) param.IWouldPct = (double)dic[_iWouldPctKey].ToDouble() * 100;
            if (dic.ContainsKey(_algoTypeKey)) param.algoType = dic[_algoTypeKey];//算法类型
            if (dic.ContainsKey(_expoPct_SellKey) && dic[_expoPct_SellKey].IsDoubleNotNaN()) param.ExpoPctSell = (double)dic[_expoPct_SellKey].ToDouble() * 100;
            // Exposure amounts are copied without scaling; only the exposure percentages are
            // multiplied by 100.
            if (dic.ContainsKey(_expoAmt_SellKey) && dic[_expoAmt_SellKey].IsDoubleNotNaN()) param.ExpoAmtSell = dic[_expoAmt_SellKey].ToDouble();
            if (dic.ContainsKey(_expoPct_BuyKey) && dic[_expoPct_BuyKey].IsDoubleNotNaN()) param.ExpoPctBuy = (double)dic[_expoPct_BuyKey].ToDouble() * 100;
            if (dic.ContainsKey(_expoAmt_BuyKey) && dic[_expoAmt_BuyKey].IsDoubleNotNaN()) param.ExpoAmtBuy = dic[_expoAmt_BuyKey].ToDouble();

        }
        #endregion
    }
}
