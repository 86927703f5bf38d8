/*
 * Connects the basket-derivative strategy view model to the algorithm engine through one lazily
 * created CATSBDSAdapter that owns a CATSAdapterBase and gives it four callbacks: start
 * parameters, instance updates, execution statistics updates and a run-log filter. The static Do*
 * methods all forward to that single adapter. ParamToDic flattens a BDSParam into string key/value
 * pairs named by the key constants, and FillParamFromDic reads the same keys back into an existing
 * BDSParam, keeping the current value for any missing key. Instance updates go through
 * FillParamFromDic, and execution statistics updates recompute the net filled amounts on the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using System.Windows.Data;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.BasketDerivativeStrategy;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.CATSAdapter
{
    public class CATSBDSAdapter
    {
        /// <summary>
        /// Algorithm id passed to SubInstance when subscribing to this strategy's instances.
        /// </summary>
        public static readonly string BDS_AlgoID = "BasketDerivativeStrategy";
        /// <summary>
        /// Guards only the singleton check-and-create in GetInstance.
        /// </summary>
        private static readonly object _mutext = new object();

        /// <summary>
        /// Parameter keys below are shared by ParamToDic and FillParamFromDic, so changing a key's
        /// text changes both what is sent and what is recognised in updates.
        /// </summary>
        public static readonly string _DerivativeAcctType = "derivativeAcctType";
        public static readonly string _DerivativeAcct = "derivativeAcct";
        public static readonly string _DerivativeSymbol = "derivativeSymbol";
        public static readonly string _DerivativeTradeSide = "derivativeTradeSide";
        public static readonly string _DerivativeOrderParam = "derivativeOrderParam";
        public static readonly string _DerivativeTotalTargetQty = "derivativeTotalTargetQty";

        public static readonly string _BasketTrackingCode = "basketTrackingCode";

        public static readonly string _ABasketAcctType = "aBasketAcctType";
        public static readonly string _ABasketAcct = "aBasketAcct";
        public static readonly string _ABasketCode = "aBasketCode";
        public static readonly string _ABasketTradeSide = "aBasketTradeSide";
        public static readonly string _ABasketOrderParam = "aBasketOrderParam";
        public static readonly string _ABasketStockAcct = "aBasketStockAcct";

        public static readonly string _BBasketStockAcct = "bBasketStockAcct";
        /// <summary>
        /// ParamToDic writes this key on every call, and FillParamFromDic creates a second basket
        /// only when it reads "true".
        /// </summary>
        public static readonly string _BBasketOption = "bBasketOption"; //true,false
        public static readonly string _BBasketAcctType = "bBasketAcctType";
        public static readonly string _BBasketAcct = "bBasketAcct";
        public static readonly string _BBasketCode = "bBasketCode";
        public static readonly string _BBasketTradeSide = "bBasketTradeSide";
        public static readonly string _BBasketOrderParam = "bBasketOrderParam";

        /// <summary>
        /// Trigger and risk limit keys, all taken from OtherParam except IsBeginAtOnce.
        /// </summary>
        public static readonly string _TrigerPriceDiff = "trigerPriceDiff";
        public static readonly string _TrigerIntervalTime = "trigerIntervalTime";
        public static readonly string _TrigerSingleQty = "trigerSingleQty";
        public static readonly string _MaxPlacingQty = "maxPlacingQty";
        public static readonly string _MaxUnBlanceAmt = "maxUnBlanceAmt";
        public static readonly string _IsBeginAtOnce = "isBeginAtOnce";

        public static readonly string _BuyPriceType = "buyPriceType";
        public static readonly string _BuyTicks = "buyTicks";
        public static readonly string _BuyAutoCancelTime = "buyAutoCancelTime";
        public static readonly string _BuyReplacePriceType = "buyReplacePriceType";
        public static readonly string _BuyReplaceTicks = "buyReplaceTicks";
        public static readonly string _BuyMaxReplaceCount = "buyMaxReplaceCount";

        public static readonly string _SellPriceType = "sellPriceType";
        public static readonly string _SellTicks = "sellTicks";
        public static readonly string _SellAutoCancelTime = "sellAutoCancelTime";
        public static readonly string _SellReplacePriceType = "sellReplacePriceType";
        public static readonly string _SellReplaceTicks = "sellReplaceTicks";
        public static readonly string _SellMaxReplaceCount = "sellMaxReplaceCount";


        /// <summary>
        /// Reject limit and the interval value are written on every ParamToDic call, like the buy
        /// and sell order keys.
        /// </summary>
        public static readonly string _MaxRejectCount = "maxRejectCount";
        public static readonly string _DerivativeOrderFullFilledIntervalTime = "derivativeOrderFullFilledIntervalTime";

        /// <summary>
        /// These two flags are written only when set, so a false value is never sent explicitly.
        /// </summary>
        public static readonly string _UpNotBuyDownNotSell = "upNotBuyDownNotSell";
        public static readonly string _UpNotSellDownNotBuy = "upNotSellDownNotBuy";
        /// <summary>
        /// A value of "0" here is read back as the time-difference check being off, and any value
        /// above zero as on.
        /// </summary>
        public static readonly string _MaxMarketDataTimeDiffSec = "maxMarketDataTimeDiffSec";

        #region 单例
        private static CATSBDSAdapter _instance;

        /// <summary>
        /// Base adapter holding the callbacks built in the constructor; every static operation goes
        /// through it.
        /// </summary>
        CATSAdapterBase<BDSInstanceViewModel> _Adapter;

        /// <summary>
        /// The lock makes the null check and the creation one step, so concurrent callers all get
        /// the same instance.
        /// </summary>
        public static CATSBDSAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSBDSAdapter();
                }
                return _instance;
            }
        }

        private CATSBDSAdapter()
        {
            // Callback order is instance update, start parameters, execution statistics update,
            // then the run-log predicate.
            _Adapter = new CATSAdapterBase<BDSInstanceViewModel>(null
                , (vm, info) => InstanceUpdate(vm, info)
                , (vm) => StartParams(vm), (vm, su) => ExecStaticUpdate(vm, su)
                , ViewModelRunLogPredicate);
        }
        #endregion

        public static void SubInstance()
        {
            // Creates the singleton on first use, so subscribing also wires the callbacks.
            GetInstance()._Adapter.SubInstance(BDS_AlgoID);
        }

        /// <summary>
        /// Ignores the algorithm and instance ids and returns true only for instances that are not
        /// stopped.
        /// </summary>
        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return !isStopped;
        }
        //开始算法
        public static bool DoStart(BDSInstanceViewModel vm, Action<bool, string> callback = null)
        {
            // Callback is optional and passed through unchanged to the base adapter.
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(BDSInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        //继续算法
        public static bool DoResume(BDSInstanceViewModel vm)
        {
            // Resume and pause pass no callback, so callers get only the returned bool.
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }

        //暂停算法
        public static bool DoPause(BDSInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }
        //修改参数
        public static void DoUpdate(BDSInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            // The dictionary is passed as given; ParamToDic builds one in the expected key format.
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }

        private Dictionary<string, string> StartParams(BDSInstanceViewModel vm)
        {
            // A null Param yields an empty dictionary rather than an exception.
            return ParamToDic(vm.Param);
        }
        /// <summary>
        /// Applies engine-reported parameters onto the existing view model in place.
        /// </summary>
        private void InstanceUpdate(BDSInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                Dictionary<string, string> dic = info.m_Params;

                // An empty or null parameter map leaves the view model untouched.
                if (dic != null && dic.Count > 0)
                {
                    // currentPriceDiff is not one of the key constants; when absent the view model
                    // keeps its current value.
                    vm.CurrentPriceDiff = dic.ContainsKey("currentPriceDiff") ? dic["currentPriceDiff"].ToDouble(-1) : vm.CurrentPriceDiff;

                    // Mutates vm.Param directly, so bindings on it see each field change.
                    FillParamFromDic(dic, vm.Param);
                }
            }
            catch (Exception ex)
            {
                // Fields assigned before an exception stay updated; the error is logged with the
                // instance id and not rethrown.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind"
                    , "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        private void ExecStaticUpdate(BDSInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }
            // Prefers the view model's own statistics view and falls back to looking one up by
            // InstanceID.
            var hist = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            if (hist != null)
            {
                IList<StrategyExecStatisDataViewModel> curDataList = null;
                // Copies the rows under the view's SyncObject so the summary is computed on a
                // stable snapshot outside the lock.
                lock (hist.SyncObject)
                {
                    curDataList = (from local in hist.SourceCollection.Cast<StrategyExecStatisDataViewModel>()
                                   select local).ToList();
                }
                var sum = StrategyExecStatisDataViewModel.GetSummaryInfo(curDataList);
                // Each amount is buys minus sells, e.g. futures bought 1,000,000 and sold 200,000
                // gives 800,000; stocks bought 300,000 and sold 1,000,000 gives -700,000; net is
                // 100,000.
                vm.FutureFillAmount = sum.FutureBuyFilledAmount - sum.FutureSellFilledAmount;
                vm.StockFillAmount = sum.StockBuyFilledAmount - sum.StockSellFilledAmount;
                vm.NetFillAmount = vm.FutureFillAmount + vm.StockFillAmount;
            }
            else
            {
                // With no statistics view available all three amounts reset to zero.
                vm.FutureFillAmount = 0.0;
                vm.StockFillAmount = 0.0;
                vm.NetFillAmount = 0.0;
            }
        }
        #region 把viewmodel篮子转字典
        /// <summary>
        /// Besides param itself, DTargetInfo, ABasketInfo, BuyOrderParam, SellOrderParam and
        /// OtherParam are dereferenced without checks; only BBasketInfo may be null.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(BDSParam param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            if (param == null)
            {
                return dic;
            }

            dic[_DerivativeAcctType] = param.DTargetInfo.AcctType;
            dic[_DerivativeAcct] = param.DTargetInfo.Acct;
            dic[_DerivativeSymbol] = param.DTargetInfo.SymbolFull;
            dic[_DerivativeTradeSide] = param.DTargetInfo.TradeSide;

            // For FIX EQD accounts the raw trade side written above is overwritten with its
            // converted form; FillParamFromDic applies the matching ConvertBack.
            if (CATSBizBase.IsFixEQDAcct(param.DTargetInfo.AcctType))
            {
                dic[_DerivativeTradeSide] = CATSBizBase.EQDFutureTradeSideConvert(dic[_DerivativeTradeSide]);
            }

            //only future supported.
            dic[_DerivativeOrderParam] = CATSBizBase.IsFutureAcct(param.DTargetInfo.AcctType) ? param.DTargetInfo.HedgeFlag : string.Empty;
            // Target quantity goes out as plain ToString text and is read back with ToLong.
            dic[_DerivativeTotalTargetQty] = param.DTargetInfo.TargetQty.ToString();

            dic[_BasketTrackingCode] = param.ABasketInfo.TrackingIndexCode;
            dic[_ABasketAcctType] = param.ABasketInfo.AcctType;
            dic[_ABasketAcct] = param.ABasketInfo.Acct;

            // Stock account key is only written when supported, so on read-back the existing
            // StockAcct stays in place.
            if (param.ABasketInfo.IsSupportStockAcct)
            {
                dic[_ABasketStockAcct] = param.ABasketInfo.StockAcct;
            }

            dic[_ABasketCode] = param.ABasketInfo.BasketName;
            dic[_ABasketTradeSide] = param.ABasketInfo.TradeSide;

            // Same trade-side conversion as the derivative leg, using the stock variant of the
            // converter.
            if (CATSBizBase.IsFixEQDAcct(param.ABasketInfo.AcctType))
            {
                dic[_ABasketTradeSide] = CATSBizBase.EQDStockTradeSideConvert(dic[_ABasketTradeSide]);
            }
            // Order parameter is only set for credit accounts, choosing between the two WConst
            // texts by UseSpCash.
            if (CATSBizBase.IsCreditAcct(param.ABasketInfo.AcctType))
            {
                dic[_ABasketOrderParam] = param.ABasketInfo.UseSpCash ? WConst.UseSpcachText : WConst.NoneUseSpcachText;
            }

            // Written before the null check so the receiver can tell whether a second basket
            // exists.
            dic[_BBasketOption] = param.BBasketInfo != null ? "true" : "false";
            if (param.BBasketInfo != null)
            {
                dic[_BBasketAcctType] = param.BBasketInfo.AcctType;
                dic[_BBasketAcct] = param.BBasketInfo.Acct;
                // Second basket follows the same rules as the first: optional stock account,
                // converted side, credit-only order parameter.
                if (param.BBasketInfo.IsSupportStockAcct)
                {
                    dic[_BBasketStockAcct] = param.BBasketInfo.StockAcct;
                }

                dic[_BBasketCode] = param.BBasketInfo.BasketName;
                dic[_BBasketTradeSide] = param.BBasketInfo.TradeSide;

                if (CATSBizBase.IsFixEQDAcct(param.BBasketInfo.AcctType))
                {
                    dic[_BBasketTradeSide] = CATSBizBase.EQDStockTradeSideConvert(dic[_BBasketTradeSide]);
                }
                if (CATSBizBase.IsCreditAcct(param.BBasketInfo.AcctType))
                {
                    dic[_BBasketOrderParam] = param.BBasketInfo.UseSpCash ? WConst.UseSpcachText : WConst.NoneUseSpcachText;
                }

            }

            // Buy and sell order settings are written unconditionally as text; numeric ones are
            // read back with ToInt.
            dic[_BuyPriceType] = param.BuyOrderParam.PriceType;
            dic[_BuyTicks] = param.BuyOrderParam.PriceOffsetTicks.ToString();
            dic[_BuyAutoCancelTime] = param.BuyOrderParam.AutoCancelSec.ToString();
            dic[_BuyReplacePriceType] = param.BuyOrderParam.ReplacePriceType;
            dic[_BuyReplaceTicks] = param.BuyOrderParam.ReplacePriceOffsetTicks.ToString();
            dic[_BuyMaxReplaceCount] = param.BuyOrderParam.NumReplace.ToString();

            dic[_SellPriceType] = param.SellOrderParam.PriceType;
            dic[_SellTicks] = param.SellOrderParam.PriceOffsetTicks.ToString();
            dic[_SellAutoCancelTime] = param.SellOrderParam.AutoCancelSec.ToString();
            dic[_SellReplacePriceType] = param.SellOrderParam.ReplacePriceType;
            dic[_SellReplaceTicks] = param.SellOrderParam.ReplacePriceOffsetTicks.ToString();
            dic[_SellMaxReplaceCount] = param.SellOrderParam.NumReplace.ToString();

            dic[_TrigerPriceDiff] = param.OtherParam.TriggerBasis.ToString();
            dic[_TrigerIntervalTime] = param.OtherParam.OrderInterval.ToString();
            dic[_TrigerSingleQty] = param.OtherParam.SingleOrderCount.ToString();

            dic[_MaxPlacingQty] = param.OtherParam.MaxPlacingQty.ToString();

            dic[_MaxUnBlanceAmt] = param.OtherParam.MaxUnBlanceAmt.ToString();

            // Lowercase "true"/"false" matches the exact string comparison used when reading this
            // key back.
            dic[_IsBeginAtOnce] = param.IsBeginAtOnce ? "true" : "false";

            dic[_MaxRejectCount] = param.OtherParam.MaxRejectCount.ToString();

            dic[_DerivativeOrderFullFilledIntervalTime] = param.OtherParam.OrderFullFilledIntervalTime.ToString();

            if (param.OtherParam.IsUpNotBuyDownNotSell)
            {
                dic[_UpNotBuyDownNotSell] = "true";
            }
            if (param.OtherParam.IsUpNotSellDownNotBuy)
            {
                dic[_UpNotSellDownNotBuy] = "true";
            }
            // Three cases: check on with a number sends that number, check off sends "0", and
            // check on with NaN omits the key so the receiver keeps its previous value.
            if (param.OtherParam.IsMarketDataTimeDiffCheck && !double.IsNaN(param.OtherParam.MaxMarketDataTimeDiffSec))
            {
                dic[_MaxMarketDataTimeDiffSec] = param.OtherParam.MaxMarketDataTimeDiffSec.ToString();
            }
            else if (!param.OtherParam.IsMarketDataTimeDiffCheck)
            {
                dic[_MaxMarketDataTimeDiffSec] = "0";
            }
            return dic;
        }
        #endregion
        #region 把算法指令字典转篮子
        /// <summary>
        /// Each field takes the dictionary value when its key exists, otherwise keeps its current
        /// value; a null dictionary or param makes it a no-op.
        /// </summary>
        public static void FillParamFromDic(Dictionary<string, string> dic, BDSParam param)
        {
            if (dic == null || param == null)
            {
                return;
            }
            // Account and type are resolved separately and applied together through SetAccount.
            string derAcctType = dic.ContainsKey(_DerivativeAcctType) ? dic[_DerivativeAcctType] : param.DTargetInfo.AcctType;
            string derAcct = dic.ContainsKey(_DerivativeAcct) ? dic[_DerivativeAcct] : param.DTargetInfo.Acct;
            param.DTargetInfo.SetAccount(derAcct, derAcctType);
            param.DTargetInfo.SymbolFull = dic.ContainsKey(_DerivativeSymbol) ? dic[_DerivativeSymbol] : param.DTargetInfo.SymbolFull;
            param.DTargetInfo.TradeSide = dic.ContainsKey(_DerivativeTradeSide) ? dic[_DerivativeTradeSide] : param.DTargetInfo.TradeSide;
            param.DTargetInfo.HedgeFlag = dic.ContainsKey(_DerivativeOrderParam) ? dic[_DerivativeOrderParam] : param.DTargetInfo.HedgeFlag;
            // Numeric fields are parsed with -1 passed to the converter, unlike missing keys which
            // keep the old value.
            param.DTargetInfo.TargetQty = dic.ContainsKey(_DerivativeTotalTargetQty) ? dic[_DerivativeTotalTargetQty].ToLong(-1) : param.DTargetInfo.TargetQty;

            param.ABasketInfo.TrackingIndexCode = dic.ContainsKey(_BasketTrackingCode) ? dic[_BasketTrackingCode] : param.ABasketInfo.TrackingIndexCode;
            param.ABasketInfo.StockAcct = dic.ContainsKey(_ABasketStockAcct) ? dic[_ABasketStockAcct] : param.ABasketInfo.StockAcct;

            string Aacct = dic.ContainsKey(_ABasketAcct) ? dic[_ABasketAcct] : param.ABasketInfo.Acct;
            string aAccTtype = dic.ContainsKey(_ABasketAcctType) ? dic[_ABasketAcctType] : param.ABasketInfo.AcctType;
            param.ABasketInfo.SetAccount(Aacct, aAccTtype);
            param.ABasketInfo.BasketName = dic.ContainsKey(_ABasketCode) ? dic[_ABasketCode] : param.ABasketInfo.BasketName;
            param.ABasketInfo.TradeSide = dic.ContainsKey(_ABasketTradeSide) ? dic[_ABasketTradeSide] : param.ABasketInfo.TradeSide;

            // Uses the resolved account type, so the conversion back also runs on an unchanged
            // trade side when only the type key is present.
            if (CATSBizBase.IsFixEQDAcct(derAcctType))
            {
                param.DTargetInfo.TradeSide = CATSBizBase.EQDFutureTradeSideConvertBack(param.DTargetInfo.TradeSide);
            }
            if (CATSBizBase.IsCreditAcct(aAccTtype))
            {
                // UseSpCash becomes true only for the exact text "true"; any other text sets it
                // false, and non-credit accounts are not touched.
                param.ABasketInfo.UseSpCash = dic.ContainsKey(_ABasketOrderParam) ? (dic[_ABasketOrderParam] == "true" ? true : false) : param.ABasketInfo.UseSpCash;
            }
            if (CATSBizBase.IsFixEQDAcct(aAccTtype))
            {
                param.ABasketInfo.TradeSide = CATSBizBase.EQDStockTradeSideConvertBack(param.ABasketInfo.TradeSide);
            }

            // A second basket is created only when the option is "true" and none exists; "false"
            // never removes an existing one.
            if (dic.ContainsKey(_BBasketOption) && dic[_BBasketOption] == "true" && param.BBasketInfo == null)
            {
                param.BBasketInfo = new BDSBasketInfo();
            }
            // Runs for a newly created basket as well, so its fields come from the dictionary or
            // its defaults.
            if (param.BBasketInfo != null)
            {
                param.BBasketInfo.StockAcct = dic.ContainsKey(_BBasketStockAcct) ? dic[_BBasketStockAcct] : param.BBasketInfo.StockAcct;

                string bacct = dic.ContainsKey(_BBasketAcct) ? dic[_BBasketAcct] : param.BBasketInfo.Acct;
                string bAccTtype = dic.ContainsKey(_BBasketAcctType) ? dic[_BBasketAcctType] : param.BBasketInfo.AcctType;
                param.BBasketInfo.SetAccount(bacct, bAccTtype);
                param.BBasketInfo.BasketName = dic.ContainsKey(_BBasketCode) ? dic[_BBasketCode] : param.BBasketInfo.BasketName;
                param.BBasketInfo.TradeSide = dic.ContainsKey(_BBasketTradeSide) ? dic[_BBasketTradeSide] : param.BBasketInfo.TradeSide;


                if (CATSBizBase.IsCreditAcct(bAccTtype))
                {
                    param.BBasketInfo.UseSpCash = dic.ContainsKey(_BBasketOrderParam) ? (dic[_BBasketOrderParam] == "true" ? true : false) : param.BBasketInfo.UseSpCash;
                }
                if (CATSBizBase.IsFixEQDAcct(bAccTtype))
                {
                    param.BBasketInfo.TradeSide = CATSBizBase.EQDStockTradeSideConvertBack(param.BBasketInfo.TradeSide);
                }
            }

            param.BuyOrderParam.PriceType = dic.ContainsKey(_BuyPriceType) ? dic[_BuyPriceType] : param.BuyOrderParam.PriceType;
            param.BuyOrderParam.PriceOffsetTicks = dic.ContainsKey(_BuyTicks) ? dic[_BuyTicks].ToInt(-1) : param.BuyOrderParam.PriceOffsetTicks;
            param.BuyOrderParam.AutoCancelSec = dic.ContainsKey(_BuyAutoCancelTime) ? dic[_BuyAutoCancelTime].ToInt(-1) : param.BuyOrderParam.AutoCancelSec;
            param.BuyOrderParam.ReplacePriceType = dic.ContainsKey(_BuyReplacePriceType) ? dic[_BuyReplacePriceType] : param.BuyOrderParam.ReplacePriceType;
            param.BuyOrderParam.ReplacePriceOffsetTicks = dic.ContainsKey(_BuyReplaceTicks) ? dic[_BuyReplaceTicks].ToInt(-1) : param.BuyOrderParam.ReplacePriceOffsetTicks;
            param.BuyOrderParam.NumReplace = dic.ContainsKey(_BuyMaxReplaceCount) ? dic[_BuyMaxReplaceCount].ToInt(-1) : param.BuyOrderParam.NumReplace;

            param.SellOrderParam.PriceType = dic.ContainsKey(_SellPriceType) ? dic[_SellPriceType] : param.SellOrderParam.PriceType;
            param.SellOrderParam.PriceOffsetTicks = dic.ContainsKey(_SellTicks) ? dic[_SellTicks].ToInt(-1) : param.SellOrderParam.PriceOffsetTicks;
            param.SellOrderParam.AutoCancelSec = dic.ContainsKey(_SellAutoCancelTime) ? dic[_SellAutoCancelTime].ToInt(-1) : param.SellOrderParam.AutoCancelSec;
            param.SellOrderParam.ReplacePriceType = dic.ContainsKey(_SellReplacePriceType) ? dic[_SellReplacePriceType] : param.SellOrderParam.ReplacePriceType;
            param.SellOrderParam.ReplacePriceOffsetTicks = dic.ContainsKey(_SellReplaceTicks) ? dic[_SellReplaceTicks].ToInt(-1) : param.SellOrderParam.ReplacePriceOffsetTicks;
            param.SellOrderParam.NumReplace = dic.ContainsKey(_SellMaxReplaceCount) ? dic[_SellMaxReplaceCount].ToInt(-1) : param.SellOrderParam.NumReplace;

            param.OtherParam.TriggerBasis = dic.ContainsKey(_TrigerPriceDiff) ? dic[_TrigerPriceDiff].ToDouble(-1) : param.OtherParam.TriggerBasis;
            param.OtherParam.OrderInterval = dic.ContainsKey(_TrigerIntervalTime) ? dic[_TrigerIntervalTime].ToInt(-1) : param.OtherParam.OrderInterval;
            param.OtherParam.SingleOrderCount = dic.ContainsKey(_TrigerSingleQty) ? dic[_TrigerSingleQty].ToInt(-1) : param.OtherParam.SingleOrderCount;

            param.OtherParam.MaxPlacingQty = dic.ContainsKey(_MaxPlacingQty) ? dic[_MaxPlacingQty].ToInt(-1) : param.OtherParam.MaxPlacingQty;

            param.OtherParam.MaxUnBlanceAmt = dic.ContainsKey(_MaxUnBlanceAmt) ? dic[_MaxUnBlanceAmt].ToDouble(-1) : param.OtherParam.MaxUnBlanceAmt;

            // Exact "true" comparison, matching what ParamToDic writes.
            param.IsBeginAtOnce = dic.ContainsKey(_IsBeginAtOnce) ? (dic[_IsBeginAtOnce] == "true" ? true : false) : param.IsBeginAtOnce;

            param.OtherParam.MaxRejectCount = dic.ContainsKey(_MaxRejectCount) ? dic[_MaxRejectCount].ToInt(-1) : param.OtherParam.MaxRejectCount;

            param.OtherParam.OrderFullFilledIntervalTime = dic.ContainsKey(_DerivativeOrderFullFilledIntervalTime) ?
                dic[_DerivativeOrderFullFilledIntervalTime].ToInt(-1) : param.OtherParam.OrderFullFilledIntervalTime;
            // Flags parse with ToBoolean(false); since ParamToDic omits false flags, a missing key
            // keeps the old setting.
            param.OtherParam.IsUpNotSellDownNotBuy = dic.ContainsKey(_UpNotSellDownNotBuy) ? dic[_UpNotSellDownNotBuy].ToBoolean(false) : param.OtherParam.IsUpNotSellDownNotBuy;
            param.OtherParam.IsUpNotBuyDownNotSell = dic.ContainsKey(_UpNotBuyDownNotSell) ? dic[_UpNotBuyDownNotSell].ToBoolean(false) : param.OtherParam.IsUpNotBuyDownNotSell;
            // Computed before the next line assigns the value, so with no key it reflects the
            // previous limit; e.g. "0" gives false and "5" gives true.
            param.OtherParam.IsMarketDataTimeDiffCheck = dic.ContainsKey(_MaxMarketDataTimeDiffSec) ? dic[_MaxMarketDataTimeDiffSec].ToDouble(-1) > 0 : param.OtherParam.MaxMarketDataTimeDiffSec > 0;
            // With the key present the stored limit follows it, so "0" leaves both the check off
            // and the limit zero.
            param.OtherParam.MaxMarketDataTimeDiffSec = dic.ContainsKey(_MaxMarketDataTimeDiffSec) ? dic[_MaxMarketDataTimeDiffSec].ToDouble(-1) : param.OtherParam.MaxMarketDataTimeDiffSec;
        }
        #endregion
    }
}
