/*
 * Bridges PairTrading3 strategy instances in the UI to the CATS back end. A lazily created
 * singleton wraps a generic base adapter and hands it three callbacks: StartParams flattens a view
 * model's parameters into a string dictionary for starting, InstanceUpdate copies parameters the
 * back end reports into the view model, and ExecStaticUpdate refreshes order counts and progress
 * from the instance's execution-statistics view. The static Do* methods forward start, stop,
 * pause, resume and update requests to that base adapter. ParamToDic and FillParamFromDic are
 * inverse conversions: percentages shown as 0–100 in the UI travel as fractions, and times travel
 * as HHmmss strings.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.PairTrading3;

namespace WCATSWPF.CATSAdapter
{
    public class CATSPairTrading3Adapter
    {
        public const string AlgoID = "PairTrading3";

        /// <summary>
        /// Lock object guarding creation of the single instance in GetInstance.
        /// </summary>
        private static readonly object _mutext = new();
        static CATSPairTrading3Adapter()
        {
        }
        private static CATSPairTrading3Adapter _instance = null;
        private readonly CATSAdapterBase<PairTrading3InstanceViewModel> _Adapter;

        public static CATSPairTrading3Adapter GetInstance()
        {
            lock (_mutext)
            {
                // Created on the first call only; the lock keeps two threads from building two
                // adapters, and the private constructor makes this the only way to get one.
                _instance ??= new CATSPairTrading3Adapter();
                return _instance;
            }

        }
        private CATSPairTrading3Adapter()
        {
            // InstanceUpdate, StartParams and ExecStaticUpdate are handed to the generic base
            // adapter here, which is the only place these callbacks are registered.
            _Adapter = new CATSAdapterBase<PairTrading3InstanceViewModel>(null,
                InstanceUpdate,
                StartParams,
                ExecStaticUpdate,
                null);
        }
        public static void SubInstance()
        {
            // Subscribes to instances under the AlgoID key through the shared adapter; GetInstance
            // creates the adapter first if needed.
            GetInstance()._Adapter.SubInstance(AlgoID);
        }

        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            // PairTrading3 processes all instances
            return true;
        }

        /// <summary>
        /// Each static entry point resolves the singleton and delegates to the base adapter,
        /// returning whatever result it reports.
        /// </summary>
        public static bool DoStart(PairTrading3InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }
        public static bool DoStop(PairTrading3InstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }
        public static bool DoResume(PairTrading3InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }
        public static bool DoPause(PairTrading3InstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }
        //callback根据实际算法实现情况添加
        public static void DoUpdate(PairTrading3InstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }
        private System.Collections.Generic.Dictionary<string, string> StartParams(PairTrading3InstanceViewModel vm)
        {
            // Starting uses the same field mapping as ParamToDic, so a null Param yields an empty
            // dictionary.
            return ParamToDic(vm.Param);
        }

        private void InstanceUpdate(PairTrading3InstanceViewModel vm, CATSBizManager_CSharp.AlgoInstanceInfoEx info)
        {
            // Either argument missing ends the update without touching the view model.
            if (vm == null || info == null)
            {
                return;
            }
            try
            {
                var paramDic = info.m_Params;
                // An empty or missing parameter map leaves the current UI values as they are
                // instead of clearing them.
                if (paramDic != null && paramDic.Count > 0)
                {
                    FillParamFromDic(paramDic, vm.Param);
                }
            }
            catch (Exception ex)
            {
                // Parse failures inside FillParamFromDic land here and are logged with the
                // instance ID and stack; fields written before the failure keep their new values.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }
        private void ExecStaticUpdate(PairTrading3InstanceViewModel vm, CATSBizManager_CSharp.CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }
            StrategyExecStatisDataViewModel viewModel = null;
            // Statistics come from the view model's own view if it has one, else from the base
            // adapter's view for this instance ID; with neither, all counts fall to zero.
            var execViewSource = vm.ExecStatisDataView ?? _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (execViewSource != null)
            {
                IList<StrategyExecStatisDataViewModel> models = null;
                // The source collection is copied under its SyncObject so enumeration does not
                // overlap changes from another thread; only the first row is used.
                lock (execViewSource.SyncObject)
                {
                    models = execViewSource.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList();
                }
                viewModel = models?.FirstOrDefault();
            }
            vm.OrderCount = viewModel?.OrderCount ?? 0;
            vm.RejectCount = viewModel?.RejectCount ?? 0;
            vm.CancelCount = viewModel?.CancelCount ?? 0;
            // Cancel rate is taken over accepted orders: 10 orders, 2 rejects and 4 cancels give 4
            // / (10 - 2) = 0.5; with no accepted orders it is 0 rather than a division by zero.
            vm.CancelPercent = vm.OrderCount - vm.RejectCount > 0 ? ((double)vm.CancelCount) / (vm.OrderCount - vm.RejectCount) : 0;

            double percent = 0d;
            // A positive quantity target uses filled quantity over the statistics row's target
            // quantity.
            if ((vm.Param?.TargetQty ?? 0) > 0)
            {
                percent = viewModel != null ? (double)viewModel.FilledQty / viewModel.TargetQty : 0;
            }
            // The amount check runs second, so when both targets are positive the amount ratio
            // wins: FillAmount 25000 against TargetAmt 100000 gives 0.25.
            if (vm.Param?.TargetAmt > 0)
            {
                percent = viewModel != null ? viewModel.FillAmount / vm.Param.TargetAmt : 0;
            }
            vm.ArcProgressViewModel.Percent = percent;
        }

        #region Param
        public const string pnl = "pnl";

        #endregion//Param
        #region UI字段转换相关
        /// <summary>
        /// Builds the key/value map sent to the back end; FillParamFromDic reads the same keys
        /// back. A null param gives an empty map.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(PairTrading3ParamsEx param)
        {
            var dic = new Dictionary<string, string>();
            if (param == null)
            {
                return dic;
            }
            dic["pairId"] = param.PairId;
            dic["symbol"] = param.SymbolFull;
            dic["acctType"] = param.AccountType;
            dic["acct"] = param.Acct;
            //大陆期权 交易方向转换为 开平仓+买卖方向，算法识别
            if (CATSBizBase.IsEQDAcct(param.AccountType))
            {
                // The commodity lookup is skipped for an empty symbol, and a missing commodity
                // passes an empty commodity type to the converter.
                var commodity = string.IsNullOrEmpty(param.SymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.SymbolFull);
                dic["tradeSide"] = CATSBizBase.EQDTradeSideConvert(param.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
            }
            else
            {
                dic["tradeSide"] = param.TradeSide;
            }
            // hedgeFlag is sent only when the params say one is needed; otherwise the key is
            // absent.
            if (param.NeedHedgeFlag())
            {
                dic["hedgeFlag"] = param.CheckedHedgeFlag;
            }
                
            // Only one target is sent: targetAmt when the amount target is selected, otherwise
            // targetVol.
            if (param.IsCurrentTargetAmt)
            {
                dic["targetAmt"] = param.TargetAmt.ToString();
            }
            else
            {
                dic["targetVol"] = param.TargetQty.ToString();
            }
            dic["limitPrice"] = param.LimitPrice.ToString();
            // The UI holds percent values, so 15 becomes 0.15 here and FillParamFromDic multiplies
            // it back by 100.
            dic["participateRate"] = (param.ParticipateRate / 100d).ToString();
            // A null SellFirst omits the key instead of sending false.
            if (param.SellFirst != null)
            {
                dic["sellFirst"] = param.SellFirst == true ? "true" : "false";
            }
            dic["relative"] = param.Relative;
            // With relative "1", ratio goes out as a fraction (5 becomes 0.05) and offset
            // unchanged; otherwise offset is treated as a percent, so 1 becomes 0.01.
            if (string.Equals("1", param.Relative))//比例差
            {
                dic["ratio"] = (param.Ratio / 100d).ToString();//比例差相对值，百分比处理
                dic["offset"] = param.Offset.ToString();//最大差值 绝对值
            }
            else
            {
                dic["offset"] = (param.Offset / 100d).ToString();//基差，百分比处理
            }

            dic["refPrice"] = param.RefPrice.ToString();
            dic["mode"] = param.Mode;
            // Times go out as six-digit strings, for example 09:30:00 becomes 093000.
            dic["beginTime"] = param.StartTime.ToString("HHmmss");
            dic["endTime"] = param.EndTime.ToString("HHmmss");
            dic["algoType"] = param.AlgoType.ToString();
            // Exposure follows the same percent-to-fraction rule, 50 becoming 0.5.
            dic["exposure"] = (param.Exposure / 100d).ToString();
            return dic;
        }
        #region openClose
        public static string _OpenCloseName_Auto { get { return "Res_Automate"; } }//"自动"
        public static string _OpenCloseName_New { get { return "Res_OpenPosition"; } }//"开仓"
        public static string _OpenCloseName_Close { get { return "Res_ClosePosition"; } }//"平仓"
        public static string _OpenCloseName_CloseToday { get { return "Res_Today"; } }//"平今"
        public static string _OpenCloseName_CloseYesterday { get { return "Res_PingYesterday"; } }//"平昨"
        public static string _OpenCloseName_CoveredNew { get { return "Res_SellCoverCallToOpenPosition"; } }//"卖备兑"
        public static string _OpenCloseName_CoveredClose { get { return "Res_BuyCoverCallToClosePosition"; } }//"买备兑"

        /// <summary>
        /// Maps a trade-side code pair to a resource key name for the open/close label; null or
        /// unrecognised codes give an empty string.
        /// </summary>
        public static string GetOpenCloseNameByTradeSide(string tradeSide)
        {
            if (tradeSide == "FO" || tradeSide == "FP")
            {
                return _OpenCloseName_Auto;
            }
            else
            {
                if (tradeSide == "FA" || tradeSide == "FB")
                {
                    return _OpenCloseName_New;
                }
                if (tradeSide == "FC" || tradeSide == "FD")
                {
                    return _OpenCloseName_Close;
                }
                if (tradeSide == "FG" || tradeSide == "FH")
                {
                    return _OpenCloseName_CloseToday;
                }
                if (tradeSide == "FI" || tradeSide == "FJ")
                {
                    return _OpenCloseName_CloseYesterday;
                }
                if (tradeSide == "OA")
                {
                    return _OpenCloseName_CoveredNew;
                }
                if (tradeSide == "OB")
                {
                    return _OpenCloseName_CoveredClose;
                }
            }
            return string.Empty;
        }
        #endregion

        //实例化
        public static void FillParamFromDic(Dictionary<string, string> dic, PairTrading3ParamsEx param)
        {
            // Every key is optional: a missing key leaves that field unchanged, so this overlays
            // the dictionary on existing values rather than resetting them.
            if (dic == null || param == null)
            {
                return;
            }
            if (dic.ContainsKey("pairId"))
            {
                param.PairId = dic["pairId"];
            }
            if (dic.ContainsKey("symbol"))
            {
                param.SymbolFull = dic["symbol"];
            }
            if (dic.ContainsKey("acct"))
            {
                param.Acct = dic["acct"];
            }
            // Account type and symbol are read before tradeSide, since the account-type check and
            // commodity lookup below depend on them.
            if (dic.ContainsKey("acctType"))
            {
                param.AccountType = dic["acctType"];
            }
            if (dic.ContainsKey("tradeSide"))
            {
                // The label is derived from the raw code first, because for EQD accounts TradeSide
                // is then converted back and replaced.
                param.TradeSide = dic["tradeSide"];
                //根据tradeside填充openclose
                param.CheckedOpenCloseName = GetOpenCloseNameByTradeSide(param.TradeSide);
                //大陆期权 交易方向转换为 开平仓+买卖方向，算法识别
                if (CATSBizBase.IsEQDAcct(param.AccountType))
                {
                    var commodity = string.IsNullOrEmpty(param.SymbolFull) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.SymbolFull);
                    param.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (dic.ContainsKey("hedgeFlag"))
            {
                param.CheckedHedgeFlag = dic["hedgeFlag"];
            }

            // If both targets are present, targetVol is read second and leaves IsCurrentTargetAmt
            // false.
            if (dic.ContainsKey("targetAmt") && dic["targetAmt"].IsDoubleNotNaN())
            {
                param.TargetAmt = double.Parse(dic["targetAmt"]);
                param.IsCurrentTargetAmt = true;
            }
            if (dic.ContainsKey("targetVol") && dic["targetVol"].IsDoubleNotNaN())
            {
                param.TargetQty = int.Parse(dic["targetVol"]);
                param.IsCurrentTargetAmt = false;
            }

            if (dic.ContainsKey("limitPrice") && dic["limitPrice"].IsDoubleNotNaN())
            {
                param.LimitPrice = double.Parse(dic["limitPrice"]);
            }
            if (dic.ContainsKey("participateRate") && dic["participateRate"].IsDoubleNotNaN())
            {
                param.ParticipateRate = double.Parse(dic["participateRate"]) * 100d;
            }
            if (dic.ContainsKey("sellFirst"))
            {
                // The comparison ignores case; any value other than "true" sets false.
                param.SellFirst = dic["sellFirst"].ToUpper() == "TRUE" ? true : false;
            }
            if (dic.ContainsKey("relative"))
            {
                param.Relative = dic["relative"];
            }
            // This tests Relative after the overlay, so an earlier value decides the branch when
            // the dictionary lacks "relative".
            if (string.Equals("1", param.Relative))//比例差,相比输入框计算给定的数据，底层double取值对百分号进行*100处理
            {
                if (dic.ContainsKey("ratio") && dic["ratio"].IsDoubleNotNaN())
                {
                    param.Ratio = double.Parse(dic["ratio"]) * 100d;//交易界面的比例差是百分比
                }
                if (dic.ContainsKey("offset") && dic["offset"].IsDoubleNotNaN())
                {
                    param.Offset = double.Parse(dic["offset"]);//最大差值 绝对值
                }
            }
            else//基差
            {
                if (dic.ContainsKey("offset") && dic["offset"].IsDoubleNotNaN())
                {
                    param.Offset = double.Parse(dic["offset"]) * 100d;//交易界面的基差0.1得到的Double值为1
                }
            }
            if (dic.ContainsKey("refPrice") && dic["refPrice"].IsDoubleNotNaN())
            {
                param.RefPrice = double.Parse(dic["refPrice"]);
            }
            if (dic.ContainsKey("mode"))
            {
                param.Mode = dic["mode"];
            }
            if (dic.ContainsKey("beginTime"))
            {
                param.StartTime = dic["beginTime"].ToDateTime();
                // AlgoStartTime holds a colon-separated form: 093000 becomes 09:30:00 through
                // FormatIntegerTime.
                param.AlgoStartTime = FormatIntegerTime(param.StartTime.ToString("HHmmss"));
            }
            if (dic.ContainsKey("endTime"))
            {
                param.EndTime = dic["endTime"].ToDateTime();
                param.AlgoEndTime = FormatIntegerTime(param.EndTime.ToString("HHmmss"));
            }
            if (dic.ContainsKey("algoType"))
            {
                // Reads back the enum name written by ParamToDic; a name that is not a member
                // makes Enum.Parse throw.
                param.AlgoType = (AlgoType)Enum.Parse(typeof(AlgoType), dic["algoType"]);
            }
            if (dic.ContainsKey("exposure") && dic["exposure"].IsDoubleNotNaN())
            {
                param.Exposure = double.Parse(dic["exposure"]) * 100d;
            }
        }

        /// <summary>
        /// 格式化整数类型的时间
        /// </summary>
        /// <param name="time">时间字符串</param>
        /// <returns>格式化后的时间字符串</returns>
        private static string FormatIntegerTime(string time)
        {
            // Null or empty input gives an empty string.
            if (string.IsNullOrEmpty(time))
            {
                return string.Empty;
            }

            // Input of four characters or fewer is zero-padded, so "930" becomes "0930" and then
            // "09:30"; five or six characters give HH:mm:ss.
            try
            {
                // 处理可能的整数格式时间 (HHmm或HHmmss格式)
                if (time.Length <= 4)
                {
                    // HH:mm 格式
                    var timeValue = DateTime.ParseExact(time.PadLeft(4, '0'), "HHmm", System.Globalization.CultureInfo.InvariantCulture);
                    return timeValue.ToString("HH:mm");
                }
                else if (time.Length <= 6)
                {
                    // HH:mm:ss 格式
                    var timeValue = DateTime.ParseExact(time.PadLeft(6, '0'), "HHmmss", System.Globalization.CultureInfo.InvariantCulture);
                    return timeValue.ToString("HH:mm:ss");
                }
            }
            catch (FormatException)
            {
                // 如果解析失败，返回原始字符串
                return time;
            }

            // Strings longer than six characters come back unchanged, as do strings that fail to
            // parse.
            return time;
        }
        #endregion
    }
}
