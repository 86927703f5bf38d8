/*
 * Translates between futures-stock arbitrage view models and the flat string dictionaries
 * exchanged through CATSAdapterBase, for the four algorithm ids FutureStockOpenStrategy,
 * FutureStockCloseStrategy, FutureStockForceCloseStrategy and FutureRollForwardStrategy. A lazily
 * created singleton owns one CATSAdapterBase and passes it callbacks. InstanceCreator picks a view
 * model class from an algorithm id, InstanceUpdate copies incoming parameters onto a view model,
 * and StartParams builds outgoing start parameters. Keys written on the outgoing side are read
 * back by the same name on the incoming side. Static entry points subscribe to the four ids once,
 * then start, stop, pause, resume or update an instance through the shared adapter; only
 * StartInstance subscribes first.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Every public member is static and routes through the one object returned by GetInstance, so
    /// view models of all four strategy types share the same CATSAdapterBase and callbacks.
    /// </summary>
    public class CATSFSArbInstanceAdapter
    {
        /// <summary>
        /// Guards both the lazy creation of _instance and the one-time subscription in SubInstance.
        /// SubInstance calls GetInstance while already holding this lock, which works because a C#
        /// lock is reentrant on the same thread.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Set once the four algorithm ids have been subscribed, so repeated StartInstance calls do
        /// not subscribe again. It is static and nothing here resets it, so subscription happens at
        /// most once per process.
        /// </summary>
        private static bool _HasSubInstance = false;
        private static CATSFSArbInstanceAdapter _instance;
        /// <summary>
        /// Generic adapter built in the constructor with this class's callbacks; every static
        /// operation below reaches it through GetInstance()._Adapter.
        /// </summary>
        private CATSAdapterBase<FutureStockArbInstanceViewModel> _Adapter;

        /// <summary>
        /// Access is serialised by _mutext. The first caller builds the instance, and with it the
        /// adapter and its callbacks; later callers get the same object.
        /// </summary>
        public static CATSFSArbInstanceAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSFSArbInstanceAdapter();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private so that GetInstance is the only way to build one. Four delegates are passed in
        /// the order creator, update, start-parameter builder and static-update handler; the pause
        /// and resume parameter builders are registered afterwards through separate setters.
        /// </summary>
        private CATSFSArbInstanceAdapter()
        {
            _Adapter = new CATSAdapterBase<FutureStockArbInstanceViewModel>(InstanceCreator, InstanceUpdate, StartParams, ExecStaticUpdate);
            _Adapter.SetPauseParamFunc(PauseParams);
            _Adapter.SetResumeParamFunc(ResumeParams);
        }

        private void ExecStaticUpdate(FutureStockArbInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
        }

        /// <summary>
        /// Copies the string parameters of an incoming instance record onto an existing view model.
        /// Only keys present in info.m_Params are applied, so a partial record leaves the other
        /// properties at their previous values, and a null or empty dictionary changes nothing.
        /// Numbers go through int.Parse and double.Parse with the current culture, so malformed
        /// text throws FormatException out of this method. ZQ view models go to ZQInstanceUpdate
        /// because that strategy uses a different key set.
        /// </summary>
        private void InstanceUpdate(FutureStockArbInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            // The as cast yields null if a ZQ-typed view model is not a
            // FutureStockArbZQInstanceViewModel, and ZQInstanceUpdate then returns without
            // changing anything.
            if (vm.InstanceType == FutureStockArbInstanceType.ZQ)
            {
                ZQInstanceUpdate(vm as FutureStockArbZQInstanceViewModel, info);
                return;
            }
            if (vm == null || info == null) { return; }
            Dictionary<string, string> dicParams = info.m_Params;
            if (dicParams != null && dicParams.Count > 0)
            {
                if (dicParams.ContainsKey("basketOrETF"))
                {
                    // Only the exact text "1" clears IsBasket; "0", an empty string or any other
                    // value sets it. This matches the "0"/"1" values written by
                    // KCAndPCStartParams.
                    vm.IsBasket = !(dicParams["basketOrETF"] == "1");//1:ETF
                }

                string account_Future = string.Empty;
                string accountType_Future = string.Empty;
                // The account is applied only when both the account and its type are present, so
                // SetAccount never receives one of them alone. A record carrying only acct_Future
                // leaves the old account in place.
                if (dicParams.ContainsKey("acct_Future") && dicParams.ContainsKey("acctType_Future"))
                {
                    account_Future = dicParams["acct_Future"];
                    accountType_Future = dicParams["acctType_Future"];
                    vm.FutureParam.SetAccount(account_Future, accountType_Future);
                }

                if (dicParams.ContainsKey("futureCode"))
                {
                    vm.FutureParam.Symbol = dicParams["futureCode"];
                }

                if (dicParams.ContainsKey("priceType_Future"))
                {
                    vm.FutureParam.PriceType = dicParams["priceType_Future"];
                }

                if (dicParams.ContainsKey("replacePriceType_Future"))
                {
                    vm.FutureParam.PriceTypeBD = dicParams["replacePriceType_Future"];
                }

                if (dicParams.ContainsKey("autoCancelTime_Future"))
                {
                    // int.Parse turns e.g. "30" into 30, while "30.0" or an empty string throws.
                    vm.FutureParam.AutoCancelSec = int.Parse(dicParams["autoCancelTime_Future"]);
                }

                if (dicParams.ContainsKey("ticks_Future"))
                {
                    vm.FutureParam.PriceOffsetTicks = int.Parse(dicParams["ticks_Future"]);
                }

                if (dicParams.ContainsKey("replaceTicks_Future"))
                {
                    vm.FutureParam.ReplacePriceOffsetTicks = int.Parse(dicParams["replaceTicks_Future"]);
                }

                if (dicParams.ContainsKey("hedgeFlag"))
                {
                    vm.FutureParam.HedgeFlag = dicParams["hedgeFlag"];
                }

                if (dicParams.ContainsKey("maxReplaceCount_Future"))
                {
                    vm.FutureParam.NumReplace = int.Parse(dicParams["maxReplaceCount_Future"]);
                }

                if (dicParams.ContainsKey("tradeSide_Future"))
                {
                    vm.FutureParam.TradeSide = dicParams["tradeSide_Future"];
                }

                string account_Stock = string.Empty;
                string accountType_Stock = string.Empty;
                // Same rule as the futures leg: both stock account keys or neither.
                if (dicParams.ContainsKey("acct_Stock") && dicParams.ContainsKey("acctType_Stock"))
                {
                    account_Stock = dicParams["acct_Stock"];
                    accountType_Stock = dicParams["acctType_Stock"];
                    vm.PairParam.SetAccount(account_Stock, accountType_Stock);
                }

                if (dicParams.ContainsKey("tradeSide_Stock"))
                {
                    vm.PairParam.TradeSide = dicParams["tradeSide_Stock"];
                }

                if (dicParams.ContainsKey("indexCode"))
                {
                    // The stock leg's symbol comes from indexCode, the key KCAndPCStartParams
                    // fills from PairParam.Symbol for KC and PC.
                    vm.PairParam.Symbol = dicParams["indexCode"];
                }

                if (dicParams.ContainsKey("priceType_Stock"))
                {
                    vm.PairParam.PriceType = dicParams["priceType_Stock"];
                }

                if (dicParams.ContainsKey("replacePriceType_Stock"))
                {
                    vm.PairParam.PriceTypeBD = dicParams["replacePriceType_Stock"];
                }

                if (dicParams.ContainsKey("ticks_Stock"))
                {
                    vm.PairParam.PriceOffsetTicks = int.Parse(dicParams["ticks_Stock"]);
                }

                if (dicParams.ContainsKey("replaceTicks_Stock"))
                {
                    vm.PairParam.ReplacePriceOffsetTicks = int.Parse(dicParams["replaceTicks_Stock"]);
                }

                if (dicParams.ContainsKey("autoCancelTime_Stock"))
                {
                    vm.PairParam.AutoCancelSec = int.Parse(dicParams["autoCancelTime_Stock"]);
                }

                if (dicParams.ContainsKey("maxReplaceCount_Stock"))
                {
                    vm.PairParam.NumReplace = int.Parse(dicParams["maxReplaceCount_Stock"]);
                }

                //KC 和 PC的策略参数 start
                if (dicParams.ContainsKey("trigerPriceDiff"))
                {
                    // The trigger is stored twice: as the raw double in OtherParam and as a
                    // UIPrice on the view model built from that same value, so both get the same
                    // number on each update.
                    vm.OtherParam.TriggerBasis = double.Parse(dicParams["trigerPriceDiff"]);
                    vm.TriggerBasis = new UIPrice(vm.OtherParam.TriggerBasis, 0, "f2");
                }

                if (dicParams.ContainsKey("intervalTime"))
                {
                    vm.OtherParam.OrderInterval = int.Parse(dicParams["intervalTime"]);
                }

                if (dicParams.ContainsKey("singleQty"))
                {
                    vm.OtherParam.SingleOrderCount = int.Parse(dicParams["singleQty"]);
                }

                if (dicParams.ContainsKey("arbitrageCnt"))
                {
                    vm.OtherParam.TLTimes = int.Parse(dicParams["arbitrageCnt"]);
                }

                // executedCnt is progress reported back, not a key KCAndPCStartParams sends; it
                // feeds ExecutedTLItems.
                if (dicParams.ContainsKey("executedCnt"))
                {
                    vm.ExecutedTLItems= int.Parse(dicParams["executedCnt"]);
                }

                if (dicParams.ContainsKey("orderSequence"))
                {
                    vm.OtherParam.OrderSequence = dicParams["orderSequence"];
                }

                if (dicParams.ContainsKey("endTime"))
                {
                    // Only the time of day is encoded, e.g. "145700" parses to 14:57:00. With no
                    // date in the format, DateTime.ParseExact fills in the current date.
                    // KCAndPCStartParams writes endTime with the same "HHmmss" pattern, so the
                    // value round-trips.
                    vm.OtherParam.EndTime = DateTime.ParseExact(dicParams["endTime"], "HHmmss", CultureInfo.InvariantCulture);
                }

                if (dicParams.ContainsKey("currentPriceDiff_valid"))
                {
                    // Compared to the exact lowercase "true", so "True" or "1" count as invalid.
                    vm.CurrentPriceDiffValid  = dicParams["currentPriceDiff_valid"] == "true";
                }

                // When the flag is false, whether from this record or left from an earlier one,
                // the diff is replaced with NaN even if a currentPriceDiff value was sent. When
                // the flag is true but the key is missing, the previous diff is kept.
                if (vm.CurrentPriceDiffValid)
                {
                    if (dicParams.ContainsKey("currentPriceDiff"))
                    {
                        vm.CurrentPriceDiff = new UIPrice(double.Parse(dicParams["currentPriceDiff"]), 0, "f2");
                    }
                }
                else {
                    vm.CurrentPriceDiff = new UIPrice(double.NaN);
                }

                //KC 和 PC的策略参数 end

                if(vm.InstanceType != FutureStockArbInstanceType.ZQ)
                {
                    // ZQ records returned at the top, so this block handles the other types. The
                    // expected leg class follows IsBasket as just updated, and a PairParam of the
                    // other class is skipped by the as casts without error.
                    if(vm.IsBasket)
                    {
                        FutureStockArbBasketParam basketParam = vm.PairParam as FutureStockArbBasketParam;
                        if (basketParam != null)
                        {
                            if (dicParams.ContainsKey("completeRatio"))
                            {
                                basketParam.CompleteRatio  = double.Parse(dicParams["completeRatio"]);
                            }

                            if (dicParams.ContainsKey("basketCode"))
                            {
                                basketParam.BasketName = dicParams["basketCode"];
                            }

                            if (dicParams.ContainsKey("stockReplaceCode"))
                            {
                                basketParam.StockReplaceSymbolFull = dicParams["stockReplaceCode"];
                            }

                            if (dicParams.ContainsKey("stockReplaceType"))
                            {
                                basketParam.ComponentStockReplaceType = dicParams["stockReplaceType"];
                            }

                            if (dicParams.ContainsKey("componentsRatioOrQty"))
                            {
                                basketParam.ComponentStockQtyType = dicParams["componentsRatioOrQty"];
                            }

                            if (dicParams.ContainsKey("perBasket2FutureQty"))
                            {
                                // Unlike its neighbours, this value is converted with the ToInt
                                // extension from WCATSWPF.Common rather than int.Parse.
                                basketParam.PerBasket2FutureQty = dicParams["perBasket2FutureQty"].ToInt(1);
                            }
                        }

                        
                        // The basis calculation choice is read only when OtherParam is a
                        // FutureStockArbOpenBasketOtherParam; otherwise the key is ignored.
                        FutureStockArbOpenBasketOtherParam otherKCBasket = vm.OtherParam as FutureStockArbOpenBasketOtherParam;
                        if(otherKCBasket != null)
                        {
                            if (dicParams.ContainsKey("calPriceDiffByMarketOrPortfolio"))
                            {
                                otherKCBasket.BasisCalculateWay = dicParams["calPriceDiffByMarketOrPortfolio"];
                            }
                        }
                    }
                    else
                    {
                        // In the ETF branch the same completeRatio key feeds the ETF parameter
                        // object instead of the basket one.
                        FutureStockArbETFParam ETFParam = vm.PairParam as FutureStockArbETFParam;
                        if (ETFParam != null)
                        {
                            if (dicParams.ContainsKey("completeRatio"))
                            {
                                ETFParam.CompleteRatio = double.Parse(dicParams["completeRatio"]);
                            }

                            if (dicParams.ContainsKey("confidence"))
                            {
                                ETFParam.Confidence = dicParams["confidence"].ToDouble(-1);
                            }

                            // Recomputed on every update, even without a confidence key, from
                            // whatever Confidence now holds. 0.9 enables it, zero also enables it,
                            // and -1, the value KCAndPCStartParams sends when it is disabled,
                            // disables it.
                            ETFParam.EnableConfidence = ETFParam.Confidence >= 0;
                        }
                    }
                }

                // The is test also matches FPC view models, since InstanceCreator builds them as
                // FutureStockArbPCInstanceViewModel. String.Split keeps empty entries, so "3,7"
                // gives two ids and an empty string gives one empty id.
                if (vm is FutureStockArbPCInstanceViewModel)
                {
                    FutureStockArbPCInstanceViewModel pcVM = vm as FutureStockArbPCInstanceViewModel;
                    if (dicParams.ContainsKey("arbitrageIds"))
                    {
                        pcVM.ArbitrageIds = dicParams["arbitrageIds"].Split(',').ToList();
                    }
                }

                //关于KC的参数
                if (vm.InstanceType == FutureStockArbInstanceType.KC)
                {
                    // These three keys are read only for KC, matching the KC-only block in
                    // KCAndPCStartParams that writes them.
                    if (dicParams.ContainsKey("maxPlacingQty"))
                    {
                        vm.OtherParam.MaxPlacingQty = dicParams["maxPlacingQty"].ToInt(-1);
                    }

                    if (dicParams.ContainsKey("maxUnBlanceAmt"))
                    {
                        vm.OtherParam.MaxUnBlanceAmt = dicParams["maxUnBlanceAmt"].ToDouble(-1);
                    }

                    if (dicParams.ContainsKey("isDownStopStockNotBuy"))
                    {
                        vm.OtherParam.IsDownStopStockNotBuy = dicParams["isDownStopStockNotBuy"] == "true";
                    }
                }

                //关于PC的参数
                if (vm.InstanceType == FutureStockArbInstanceType.PC)
                {
                    // Read only for PC; KCAndPCStartParams writes this key only for PC as well.
                    if (dicParams.ContainsKey("isUpStopStockNotSell"))
                    {
                        vm.OtherParam.IsUpStopStockNotSell = dicParams["isUpStopStockNotSell"] == "true";
                    }
                }
            }
        }

        /// <summary>
        /// Applies a ZQ record, whose keys use nc and fc prefixes for the two legs instead of the
        /// _Future and _Stock suffixes. FutureParam receives the nc values, and PairParam receives
        /// the fc values only when it is a FutureStockArbFutureParam. As in InstanceUpdate, only
        /// present keys are applied, and int.Parse or double.Parse throw on malformed text.
        /// </summary>
        private void ZQInstanceUpdate(FutureStockArbZQInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null) { return; }
            Dictionary<string, string> dicParams = info.m_Params;
            
            if (dicParams != null && dicParams.Count > 0)
            {
                if (dicParams.ContainsKey("arbitrageIds"))
                {
                    vm.ArbitrageIds = dicParams["arbitrageIds"].Split(',').ToList();
                }

                if (dicParams.ContainsKey("ncSymbol"))
                {
                    vm.FutureParam.Symbol = dicParams["ncSymbol"];
                }

                if (dicParams.ContainsKey("ncOrderPriceType"))
                {
                    vm.FutureParam.PriceType = dicParams["ncOrderPriceType"];
                }

                if (dicParams.ContainsKey("ncOrderOffsetTicks"))
                {
                    vm.FutureParam.PriceOffsetTicks = int.Parse(dicParams["ncOrderOffsetTicks"]);
                }

                if (dicParams.ContainsKey("ncReplaceOrderPriceType"))
                {
                    vm.FutureParam.PriceTypeBD = dicParams["ncReplaceOrderPriceType"];
                }

                if (dicParams.ContainsKey("ncReplaceOrderOffsetTicks"))
                {
                    vm.FutureParam.ReplacePriceOffsetTicks = int.Parse(dicParams["ncReplaceOrderOffsetTicks"]);
                }

                if (dicParams.ContainsKey("ncAutoCancelTimeout"))
                {
                    vm.FutureParam.AutoCancelSec = int.Parse(dicParams["ncAutoCancelTimeout"]);
                }

                if (dicParams.ContainsKey("ncOrderMaxTryTime"))
                {
                    vm.FutureParam.NumReplace = int.Parse(dicParams["ncOrderMaxTryTime"]);
                }

                // If PairParam is not a futures parameter object, every fc key, including the
                // account, is ignored.
                FutureStockArbFutureParam FCparam = vm.PairParam as FutureStockArbFutureParam;
                if (FCparam!= null)
                {
                    string acct_Stock = string.Empty;
                    string acctType_Stock = string.Empty;
                    if (dicParams.ContainsKey("fcAcct") && dicParams.ContainsKey("fcAcctType"))
                    {
                        acct_Stock = dicParams["fcAcct"];
                        acctType_Stock = dicParams["fcAcctType"];
                        FCparam.SetAccount(acct_Stock, acctType_Stock);
                    }

                    if (dicParams.ContainsKey("fcSymbol"))
                    {
                        FCparam.Symbol = dicParams["fcSymbol"];
                    }

                    if (dicParams.ContainsKey("fcOrderPriceType"))
                    {
                        FCparam.PriceType = dicParams["fcOrderPriceType"];
                    }

                    if (dicParams.ContainsKey("fcOrderOffsetTicks"))
                    {
                        FCparam.PriceOffsetTicks = int.Parse(dicParams["fcOrderOffsetTicks"]);
                    }

                    if (dicParams.ContainsKey("fcReplaceOrderPriceType"))
                    {
                        FCparam.PriceTypeBD = dicParams["fcReplaceOrderPriceType"];
                    }

                    if (dicParams.ContainsKey("fcReplaceOrderOffsetTicks"))
                    {
                        FCparam.ReplacePriceOffsetTicks = int.Parse(dicParams["fcReplaceOrderOffsetTicks"]);
                    }

                    if (dicParams.ContainsKey("fcAutoCancelTimeout"))
                    {
                        FCparam.AutoCancelSec = int.Parse(dicParams["fcAutoCancelTimeout"]);
                    }

                    if (dicParams.ContainsKey("fcOrderMaxTryTime"))
                    {
                        FCparam.NumReplace = int.Parse(dicParams["fcOrderMaxTryTime"]);
                    }
                }
                
                // Same double storage as in InstanceUpdate, but read from priceDiffThreshold, the
                // key ZQStartParams and UpdateInstanceOpenParam use for ZQ.
                if (dicParams.ContainsKey("priceDiffThreshold"))
                {
                    vm.OtherParam.TriggerBasis = double.Parse(dicParams["priceDiffThreshold"]);
                    vm.TriggerBasis = new UIPrice(vm.OtherParam.TriggerBasis, 0, "f2");
                }

                if (dicParams.ContainsKey("currentPriceDiff_valid"))
                {
                    vm.CurrentPriceDiffValid = dicParams["currentPriceDiff_valid"] == "true";
                }

                // Unlike InstanceUpdate, this diff is not gated on currentPriceDiff_valid, so a
                // sent value is always shown. When no value is sent, the last one stays; NaN is
                // used only when no diff exists yet.
                if (dicParams.ContainsKey("currentPriceDiff"))
                {
                    vm.CurrentPriceDiff = new UIPrice(double.Parse(dicParams["currentPriceDiff"]), 0, "f2");
                }
                else if(vm.CurrentPriceDiff == null)
                {
                    vm.CurrentPriceDiff = new UIPrice(double.NaN);
                }

                if (dicParams.ContainsKey("totalArbCnt"))
                {
                    vm.OtherParam.TLTimes = int.Parse(dicParams["totalArbCnt"]);
                }

                if (dicParams.ContainsKey("executedArbCnt"))
                {
                    vm.ExecutedTLItems = int.Parse(dicParams["executedArbCnt"]);
                }

                // totalQty and executedQty are progress values reported in the record;
                // ZQStartParams sends neither.
                if (dicParams.ContainsKey("totalQty"))
                {
                    vm.TargetQty= int.Parse(dicParams["totalQty"]);
                }

                if (dicParams.ContainsKey("executedQty"))
                {
                    vm.RolloveredQty = int.Parse(dicParams["executedQty"]);
                }

                // Ordering, hedge flag, single roll quantity and interval are written to the
                // ZQ-specific OtherParam. closeFirstFlag is the key ZQStartParams fills from
                // OrderSequence. An OtherParam of another class skips all four.
                FutureStockArbZQOtherParam otherZQ= vm.OtherParam as FutureStockArbZQOtherParam;
                if(otherZQ!= null)
                {
                    if (dicParams.ContainsKey("closeFirstFlag"))
                    {
                        otherZQ.OrderSequence = dicParams["closeFirstFlag"];
                    }

                    if (dicParams.ContainsKey("hedgeFlag"))
                    {
                        otherZQ.HedgeFlag = dicParams["hedgeFlag"];
                    }

                    if (dicParams.ContainsKey("singleRollQty"))
                    {
                        otherZQ.SingleOrderCount = int.Parse(dicParams["singleRollQty"]);
                    }

                    if (dicParams.ContainsKey("intervalTime"))
                    {
                        otherZQ.OrderInterval = int.Parse(dicParams["intervalTime"]);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the view model class from the algorithm id. The open id builds the base class
        /// tagged KC. The close and force-close ids both build FutureStockArbPCInstanceViewModel,
        /// tagged PC or FPC, with IsBasket cleared. The roll-forward id builds
        /// FutureStockArbZQInstanceViewModel, and any other id returns null. These ids must match
        /// the strings subscribed in SubInstance.
        /// </summary>
        private FutureStockArbInstanceViewModel InstanceCreator(AlgoInstanceInfoEx info)
        {
            FutureStockArbInstanceViewModel vm = null;
            switch (info.algoId)
            {
                case "FutureStockOpenStrategy"://开仓
                    vm = new FutureStockArbInstanceViewModel(FutureStockArbInstanceType.KC);
                    break;
                case "FutureStockCloseStrategy"://期内平仓
                    vm = new FutureStockArbPCInstanceViewModel(FutureStockArbInstanceType.PC);
                    vm.IsBasket = false;
                    break;
                case "FutureStockForceCloseStrategy"://强平
                    vm = new FutureStockArbPCInstanceViewModel(FutureStockArbInstanceType.FPC);
                    vm.IsBasket = false;
                    break;
                case "FutureRollForwardStrategy"://展期
                    vm = new FutureStockArbZQInstanceViewModel();
                    break;
            }
            return vm;
        }

        /// <summary>
        /// Builds the start parameter dictionary for KC and PC, using the key names InstanceUpdate
        /// reads back. Keys are gated by type. KC alone sends accounts, futureCode, the stock trade
        /// side, basket details, singleQty, arbitrageCnt, orderSequence, endTime, maxPlacingQty,
        /// maxUnBlanceAmt and isDownStopStockNotBuy. PC alone sends isUpStopStockNotSell and
        /// arbitrage ids. Both send tradeSide_Future, indexCode, price types, offsets, cancel and
        /// replace settings, trigger, interval and isBeginAtOnce. Numbers use ToString() in the
        /// current culture, as InstanceUpdate parses them.
        /// </summary>
        private Dictionary<string, string> KCAndPCStartParams(FutureStockArbInstanceViewModel vm)
        {
            Dictionary<string, string> paraDic = new Dictionary<string, string>();

            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                // Only KC sends the futures account, its type and futureCode.
                paraDic["acctType_Future"] = vm.FutureParam.AcctType;
                paraDic["acct_Future"] = vm.FutureParam.Account;
                paraDic["futureCode"] = vm.FutureParam.Symbol;
            }

            paraDic["hedgeFlag"] = vm.FutureParam.HedgeFlag;

            if (vm.InstanceType == FutureStockArbInstanceType.KC || vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                paraDic["tradeSide_Future"] = vm.FutureParam.TradeSide;
            }

            paraDic["priceType_Future"] = vm.FutureParam.PriceType;
            paraDic["ticks_Future"] = vm.FutureParam.PriceOffsetTicks.ToString();
            paraDic["replacePriceType_Future"] = vm.FutureParam.PriceTypeBD;
            paraDic["replaceTicks_Future"] = vm.FutureParam.ReplacePriceOffsetTicks.ToString();
            paraDic["autoCancelTime_Future"] = vm.FutureParam.AutoCancelSec.ToString();
            paraDic["maxReplaceCount_Future"] = vm.FutureParam.NumReplace.ToString();

            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                paraDic["acctType_Stock"] = vm.PairParam.AcctType;
                paraDic["acct_Stock"] = vm.PairParam.Account;
                paraDic["tradeSide_Stock"] = vm.PairParam.TradeSide;
            }

            if (vm.InstanceType == FutureStockArbInstanceType.KC || vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                paraDic["indexCode"] = vm.PairParam.Symbol;
            }

            paraDic["priceType_Stock"] = vm.PairParam.PriceType;
            paraDic["ticks_Stock"] = vm.PairParam.PriceOffsetTicks.ToString();
            paraDic["replacePriceType_Stock"] = vm.PairParam.PriceTypeBD;
            paraDic["replaceTicks_Stock"] = vm.PairParam.ReplacePriceOffsetTicks.ToString();
            paraDic["autoCancelTime_Stock"] = vm.PairParam.AutoCancelSec.ToString();
            paraDic["maxReplaceCount_Stock"] = vm.PairParam.NumReplace.ToString();

            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                // KC sends "0" for a basket and "1" for an ETF, which InstanceUpdate maps back to
                // the same IsBasket; e.g. IsBasket true gives "0".
                paraDic["basketOrETF"] = vm.IsBasket ? "0" : "1";
                
            }

            if (vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                // PC reuses the basketOrETF key but fills it from IsPCFollowIndex rather than
                // IsBasket, so following the index sends "0". The cast relies on a PC-typed view
                // model being a FutureStockArbPCInstanceViewModel, as InstanceCreator builds it.
                paraDic["basketOrETF"] = ((FutureStockArbPCInstanceViewModel)vm).IsPCFollowIndex ? "0" : "1";
            }          

            // The leg details follow IsBasket. For PC, InstanceCreator sets it false, so a PC
            // instance takes the ETF branch unless IsBasket was set later, e.g. by an update. A
            // PairParam of the wrong class for the chosen branch aborts the start with a localized
            // exception instead of returning a partial dictionary.
            if (vm.IsBasket)
            {
                FutureStockArbBasketParam basketParam = vm.PairParam as FutureStockArbBasketParam;
                if (basketParam == null)
                {
                    throw new Exception(ResourcesHelper.GetResource("Res_WrongOpeningParametersOfFuturesNotEffectiveBasketOpening", null));
                }

                if (vm.InstanceType == FutureStockArbInstanceType.KC)
                {
                    paraDic["basketCode"] = basketParam.BasketName;
                    paraDic["stockReplaceType"] = basketParam.ComponentStockReplaceType;
                    // The replacement code is sent only when the replace type is exactly "0", and
                    // the per-basket quantity only when the quantity type is exactly "1"; any
                    // other value leaves those keys out.
                    if (basketParam.ComponentStockReplaceType == "0")
                    {
                        paraDic["stockReplaceCode"] = basketParam.StockReplaceSymbolFull;
                    }

                    paraDic["componentsRatioOrQty"] = basketParam.ComponentStockQtyType;
                    if (basketParam.ComponentStockQtyType == "1")
                    {
                        paraDic["perBasket2FutureQty"] = basketParam.PerBasket2FutureQty.ToString();
                    }
                }

                if (vm.InstanceType == FutureStockArbInstanceType.KC || vm.InstanceType == FutureStockArbInstanceType.PC)
                {
                    // completeRatio goes out for both KC and PC from whichever leg class holds it.
                    paraDic["completeRatio"] = basketParam.CompleteRatio.ToString();
                }
                if (vm.InstanceType == FutureStockArbInstanceType.KC)
                {
                    FutureStockArbOpenBasketOtherParam otherKCBasket = vm.OtherParam as FutureStockArbOpenBasketOtherParam;
                    if (otherKCBasket == null)
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_WrongOpeningParametersOfFuturesNotValidBasketOpeningOther", null));
                    }
                    paraDic["calPriceDiffByMarketOrPortfolio"] = otherKCBasket.BasisCalculateWay;
                }
            }
            else
            {
                if (vm.InstanceType == FutureStockArbInstanceType.KC || vm.InstanceType == FutureStockArbInstanceType.PC)
                {
                    FutureStockArbETFParam ETFParam = vm.PairParam as FutureStockArbETFParam;
                    if (ETFParam == null)
                    {
                        throw new Exception(ResourcesHelper.GetResource("Res_WrongOpeningParametersOfFuturesNotEffectiveETFOpening", null));
                    }

                    // A disabled confidence is sent as "-1". InstanceUpdate turns any negative
                    // value back into EnableConfidence false, so the flag round-trips.
                    if (ETFParam.EnableConfidence)
                    {
                        paraDic["confidence"] = ETFParam.Confidence.ToString();
                    }
                    else
                    {
                        paraDic["confidence"] = "-1";
                    }

                    paraDic["completeRatio"] = ETFParam.CompleteRatio.ToString();
                }
            }

            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                paraDic["singleQty"] = vm.OtherParam.SingleOrderCount.ToString();
                paraDic["arbitrageCnt"] = vm.OtherParam.TLTimes.ToString();
                paraDic["orderSequence"] = vm.OtherParam.OrderSequence;
                // Written as "HHmmss", e.g. 09:30:05 becomes "093005"; the date part is dropped.
                paraDic["endTime"] = vm.OtherParam.EndTime.ToString("HHmmss");
            }

            if (vm.InstanceType == FutureStockArbInstanceType.KC || vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                paraDic["trigerPriceDiff"] = vm.OtherParam.TriggerBasis.ToString();
            }

            // intervalTime is sent for every type that reaches this method.
            paraDic["intervalTime"] = vm.OtherParam.OrderInterval.ToString();

            if (vm.InstanceType == FutureStockArbInstanceType.KC || vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                paraDic["isBeginAtOnce"] = vm.IsBeginAtOnce ? "true" : "false";
            }

            // For PC the ids are joined with commas, e.g. [3,7] becomes "3,7"; a null or empty
            // list leaves the key out.
            if (vm.InstanceType == FutureStockArbInstanceType.PC || vm.InstanceType == FutureStockArbInstanceType.FPC)
            {
                FutureStockArbPCInstanceViewModel pcVM = vm as FutureStockArbPCInstanceViewModel;
                if (pcVM.ArbitrageIds != null && pcVM.ArbitrageIds.Count > 0)
                {
                    paraDic["arbitrageIds"] = string.Join(",", pcVM.ArbitrageIds);
                }
            }

            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                paraDic["maxPlacingQty"] = vm.OtherParam.MaxPlacingQty.ToString();
                // A NaN amount is sent as an empty string instead of "NaN"; any other value uses
                // ToString(), e.g. 50000 gives "50000".
                paraDic["maxUnBlanceAmt"] = !double.IsNaN(vm.OtherParam.MaxUnBlanceAmt) ? vm.OtherParam.MaxUnBlanceAmt.ToString() : string.Empty;
                paraDic["isDownStopStockNotBuy"] = vm.OtherParam.IsDownStopStockNotBuy ? "true" : "false";
            }

            if (vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                paraDic["isUpStopStockNotSell"] = vm.OtherParam.IsUpStopStockNotSell ? "true" : "false";
            }

            return paraDic;
        }

        /// <summary>
        /// Builds the smaller FPC start set for both legs: hedge flag, price types, offsets, cancel
        /// and replace settings, plus the interval and any arbitrage ids. No accounts, symbols,
        /// trade sides, trigger or basketOrETF key is sent. The final cast requires a
        /// FutureStockArbPCInstanceViewModel, which holds for FPC instances built by
        /// InstanceCreator.
        /// </summary>
        private Dictionary<string, string> ForcePCStartParams(FutureStockArbInstanceViewModel vm)
        {
            Dictionary<string, string> paraDic = new Dictionary<string, string>();

            paraDic["hedgeFlag"] = vm.FutureParam.HedgeFlag;
            paraDic["priceType_Future"] = vm.FutureParam.PriceType;
            paraDic["ticks_Future"] = vm.FutureParam.PriceOffsetTicks.ToString();
            paraDic["replacePriceType_Future"] = vm.FutureParam.PriceTypeBD;
            paraDic["replaceTicks_Future"] = vm.FutureParam.ReplacePriceOffsetTicks.ToString();
            paraDic["autoCancelTime_Future"] = vm.FutureParam.AutoCancelSec.ToString();
            paraDic["maxReplaceCount_Future"] = vm.FutureParam.NumReplace.ToString();

            paraDic["priceType_Stock"] = vm.PairParam.PriceType;
            paraDic["ticks_Stock"] = vm.PairParam.PriceOffsetTicks.ToString();
            paraDic["replacePriceType_Stock"] = vm.PairParam.PriceTypeBD;
            paraDic["replaceTicks_Stock"] = vm.PairParam.ReplacePriceOffsetTicks.ToString();
            paraDic["autoCancelTime_Stock"] = vm.PairParam.AutoCancelSec.ToString();
            paraDic["maxReplaceCount_Stock"] = vm.PairParam.NumReplace.ToString();
            paraDic["intervalTime"] = vm.OtherParam.OrderInterval.ToString();


            FutureStockArbPCInstanceViewModel pcVM = vm as FutureStockArbPCInstanceViewModel;
            if (pcVM.ArbitrageIds != null && pcVM.ArbitrageIds.Count > 0)
            {
                paraDic["arbitrageIds"] = string.Join(",", pcVM.ArbitrageIds);
            }


            return paraDic;
        }

        /// <summary>
        /// Builds the ZQ start set, with nc keys taken from FutureParam and fc keys from PairParam.
        /// PairParam must be a FutureStockArbFutureParam, or the first fc read throws
        /// NullReferenceException. No nc symbol or account is sent. Trigger, sequence and interval
        /// go out under priceDiffThreshold, closeFirstFlag and intervalTime, names ZQInstanceUpdate
        /// reads back.
        /// </summary>
        private Dictionary<string, string> ZQStartParams(FutureStockArbZQInstanceViewModel vm)
        {
            Dictionary<string, string> paraDic = new Dictionary<string, string>();
            FutureStockArbFutureParam NCParam = vm.FutureParam;
            FutureStockArbFutureParam FCParam = vm.PairParam as FutureStockArbFutureParam;

            // The fc account keys are always present but empty.
            paraDic["fcAcctType"] = string.Empty;
            paraDic["fcAcct"] = string.Empty;


            paraDic["ncOrderPriceType"] = NCParam.PriceType;
            paraDic["ncOrderOffsetTicks"] = NCParam.PriceOffsetTicks.ToString();
            paraDic["ncReplaceOrderPriceType"] = NCParam.PriceTypeBD;
            paraDic["ncReplaceOrderOffsetTicks"] = NCParam.ReplacePriceOffsetTicks.ToString();
            paraDic["ncAutoCancelTimeout"] = NCParam.AutoCancelSec.ToString();
            paraDic["ncOrderMaxTryTime"] = NCParam.NumReplace.ToString();
            paraDic["fcSymbol"] = FCParam.Symbol;
            paraDic["fcOrderPriceType"] = FCParam.PriceType;
            paraDic["fcOrderOffsetTicks"] = FCParam.PriceOffsetTicks.ToString();
            paraDic["fcReplaceOrderPriceType"] = FCParam.PriceTypeBD;
            paraDic["fcReplaceOrderOffsetTicks"] = FCParam.ReplacePriceOffsetTicks.ToString();
            paraDic["fcAutoCancelTimeout"] = FCParam.AutoCancelSec.ToString();
            paraDic["fcOrderMaxTryTime"] = FCParam.NumReplace.ToString();
            paraDic["hedgeFlag"] = NCParam.HedgeFlag;
            paraDic["priceDiffThreshold"] = vm.OtherParam.TriggerBasis.ToString();
            paraDic["closeFirstFlag"] = vm.OtherParam.OrderSequence;
            paraDic["intervalTime"] = vm.OtherParam.OrderInterval.ToString();
            paraDic["isBeginAtOnce"] = vm.IsBeginAtOnce ? "true" : "false";

            // Ids are joined with commas, and the key is left out when the list is null or empty.
            if (vm.ArbitrageIds != null && vm.ArbitrageIds.Count > 0)
            {
                paraDic["arbitrageIds"] = string.Join(",", vm.ArbitrageIds);
            }

            return paraDic;
        }

        /// <summary>
        /// Chooses the builder by instance type: KC and PC share one, while FPC and ZQ each have
        /// their own; any other type starts with an empty dictionary. For ZQ, the as cast yields
        /// null if the object is not a FutureStockArbZQInstanceViewModel, and ZQStartParams would
        /// then throw on its first property read.
        /// </summary>
        private Dictionary<string, string> StartParams(FutureStockArbInstanceViewModel vm)
        {
            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                return KCAndPCStartParams(vm);
            }

            if (vm.InstanceType == FutureStockArbInstanceType.PC)
            {
                return KCAndPCStartParams(vm);
            }

            if (vm.InstanceType == FutureStockArbInstanceType.FPC)
            {
                return ForcePCStartParams(vm);
            }
            if (vm.InstanceType == FutureStockArbInstanceType.ZQ)
            {
                return ZQStartParams(vm as FutureStockArbZQInstanceViewModel);
            }
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Subscribes the adapter to the four algorithm ids that InstanceCreator recognises, at
        /// most once per process. The flag is checked and set under _mutext, so concurrent first
        /// calls subscribe only once; GetInstance reenters the same lock.
        /// </summary>
        public static void SubInstance()
        {
            lock (_mutext)
            {
                if (!_HasSubInstance)
                {
                    _HasSubInstance = true;
                    CATSFSArbInstanceAdapter.GetInstance()._Adapter.SubInstance("FutureStockOpenStrategy");
                    CATSFSArbInstanceAdapter.GetInstance()._Adapter.SubInstance("FutureStockCloseStrategy");
                    CATSFSArbInstanceAdapter.GetInstance()._Adapter.SubInstance("FutureStockForceCloseStrategy");
                    CATSFSArbInstanceAdapter.GetInstance()._Adapter.SubInstance("FutureRollForwardStrategy");

                }
            }
        }

        /// <summary>
        /// Makes sure the subscriptions exist before starting, then passes the view model and
        /// optional callback to DoStartInstance and returns its result.
        /// </summary>
        public static bool StartInstance(FutureStockArbInstanceViewModel vm, Action<bool, string> callback = null)
        {
            SubInstance();
            return CATSFSArbInstanceAdapter.GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// Unlike StartInstance, this does not call SubInstance first.
        /// </summary>
        public static bool StopInstance(FutureStockArbInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return CATSFSArbInstanceAdapter.GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// Ignores the view model and returns a one-entry dictionary with type set to pause; it is
        /// registered through SetPauseParamFunc in the constructor.
        /// </summary>
        private static Dictionary<string, string> PauseParams(FutureStockArbInstanceViewModel vm)
        {
            Dictionary<string, string> pauseDic = new Dictionary<string, string>();
            pauseDic["type"] = "pause";
            return pauseDic;
        }

        /// <summary>
        /// Like StopInstance, this goes straight to the adapter without subscribing.
        /// </summary>
        public static bool PauseInstance(FutureStockArbInstanceViewModel vm)
        {
            return CATSFSArbInstanceAdapter.GetInstance()._Adapter.DoPauseInstance(vm);            
        }

        /// <summary>
        /// Mirror of PauseParams with type set to resume, registered through SetResumeParamFunc.
        /// </summary>
        private static Dictionary<string, string> ResumeParams(FutureStockArbInstanceViewModel vm)
        {
            Dictionary<string, string> resumeDic = new Dictionary<string, string>();
            resumeDic["type"] = "resume";
            return resumeDic;
        }

        public static bool ResumeInstance(FutureStockArbInstanceViewModel vm)
        {
            return CATSFSArbInstanceAdapter.GetInstance()._Adapter.DoResumeInstance(vm);
        }

        /// <summary>
        /// Sends a live change of trigger and arbitrage count, with a key set per type. KC sends
        /// trigerPriceDiff and arbitrageCnt, PC and FPC send only the trigger, and ZQ sends the
        /// trigger under priceDiffThreshold. tlTimes is ignored for every type but KC, and any
        /// other type sends only the type entry. A null view model returns false without reaching
        /// the adapter. Example: KC with 1.5 and 10 sends type update, trigerPriceDiff "1.5" and
        /// arbitrageCnt "10".
        /// </summary>
        public static bool UpdateInstanceOpenParam(double triggerBasis, int tlTimes, FutureStockArbInstanceViewModel vm) //for KC/PC
        {
            if (vm == null )
                return false;

            Dictionary<string, string> updateDic = new Dictionary<string, string>();

            updateDic["type"] = "update";

            if (vm.InstanceType == FutureStockArbInstanceType.KC)
            {
                updateDic["trigerPriceDiff"] = triggerBasis.ToString();
                updateDic["arbitrageCnt"] = tlTimes.ToString();
            }
            else if (vm.InstanceType == FutureStockArbInstanceType.PC || vm.InstanceType == FutureStockArbInstanceType.FPC)
            {
                updateDic["trigerPriceDiff"] = triggerBasis.ToString();
            }
            else if (vm.InstanceType == FutureStockArbInstanceType.ZQ)
            {
               // ZQ uses the same key name as ZQStartParams and ZQInstanceUpdate.
               updateDic["priceDiffThreshold"] = triggerBasis.ToString();
            }

            return CATSFSArbInstanceAdapter.GetInstance()._Adapter.DoUpdateInstance(vm, updateDic);
        }
    }
}
