/*
 * Converts between the client's tracking-limit strategy view models and the string key/value
 * parameters exchanged with the CATS algorithm service. One lazily created instance owns a
 * CATSAdapterBase and gives it three delegates. StartParams builds the outgoing parameter map for
 * a start. InstanceUpdate copies pushed parameters back onto the view model and raises local
 * alerts. ExecStaticUpdate receives execution-statistics pushes. The public static methods reach
 * that base adapter through GetInstance, and the percentage-like values are scaled one way going
 * out and the other way coming in, so the two mapping methods must change together.
 */
using System;
using System.Collections.Generic;
using WCATSWPF.ViewModel.Strategy.TrackLimit;
using CATSBizManager_CSharp;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Other;
using static System.ResourcesHelper;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Construction is private, so callers reach the one base adapter only through GetInstance or
    /// the static wrappers below.
    /// </summary>
    public class CATSTrackingLimitAdapter
    {
        /// <summary>
        /// Algorithm ID the base adapter subscribes to in SubTrackingLimitInstance; it is used as
        /// given and not interpreted here.
        /// </summary>
        public const string AlgoIDZTBYJ = "ZZTBCL";
        /// <summary>
        /// Lock object guarding creation of the single instance in GetInstance.
        /// </summary>
        static readonly object _mutext = new object();
        private static CATSTrackingLimitAdapter _instance = null;
        /// <summary>
        /// Created once in the constructor and shared by every static wrapper below.
        /// </summary>
        private CATSAdapterBase<TrackingLimitInstanceViewModel> _Adapter;
        /// <summary>
        /// Returns the single adapter and creates it on the first call. The null check and the
        /// creation both sit inside the lock, so two threads calling at once cannot each build one.
        /// Every call takes the lock, even after the instance exists.
        /// </summary>
        public static CATSTrackingLimitAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSTrackingLimitAdapter();
                }
                return _instance;
            }
        }

        private CATSTrackingLimitAdapter()
        {
             // Registers this class's three mapping methods as delegates on the base adapter; the
             // first constructor argument is passed as null.
             _Adapter = new CATSAdapterBase<TrackingLimitInstanceViewModel>(null, InstanceUpdate, StartParams, ExecStaticUpdate);
        }

        /// <summary>
        /// Builds the parameter map sent when an instance is started. Symbol, account type and
        /// account are always included, and the other keys depend on InstanceType. A type not
        /// listed in the switch gets only those three keys. Each branch adds every key at most
        /// once, because Dictionary.Add throws on a duplicate. If InputParam is not the view-model
        /// type the branch expects, the as-cast yields null and the first property read throws,
        /// uncaught here.
        /// </summary>
        private Dictionary<string, string> StartParams(TrackingLimitInstanceViewModel vm)
        {
            var ret = new Dictionary<string, string>();
            ret.Add("symbol", vm.SymbolFull);//代码
            ret.Add("acctType", vm.AccountType);//账户类型
            ret.Add("account", vm.Account);//账户

            // strategyType codes written per branch are 0 for BL, 1 for ZSSL, 2 for MR and CBMR, 3
            // for ZMLMR and 4 for ZTMR; InstanceUpdate reads this key back to choose its branch.
            switch (vm.InstanceType)
            {
                case TrackingLimitInstanceType.BL:
                    var inputParam = vm.InputParam as TrackingLimitBLBasicViewModel;
                    ret.Add("markVol", inputParam.MarkVol.ToString());//标记量
                    // The screen holds a percentage and the service gets a fraction, so 5 entered
                    // here is sent as 0.05, and InstanceUpdate multiplies it by 100 again.
                    ret.Add("ztVolDecPct", (inputParam.ZtVolDecPct/100).ToString());//涨停板下降百分比
                    ret.Add("alertOrOrderFlag", ((int)inputParam.AlertOrOrderFlag).ToString());

                    // In alert-only mode the order keys are still sent, with empty values, so the
                    // same set of keys reaches the service in both modes.
                    if (inputParam.AlertOrOrderFlag == AlertOrOrderFlag.Alert)
                    {
                        ret.Add("tradePriceType", string.Empty);
                        ret.Add("tradePrice", string.Empty);
                        ret.Add("tradePriceDiffType", string.Empty);
                        ret.Add("tradePriceDiffValue", string.Empty);
                        ret.Add("targetVol", string.Empty);
                    }
                    else
                    {
                        // With Boardblock pricing neither the price type nor a price is sent, but
                        // the diff type, diff value and target volume below are still added.
                        if (TradePriceType.Boardblock == inputParam.TradePriceType)
                        {
                            ret.Add("tradePriceType", string.Empty);
                            ret.Add("tradePrice", string.Empty);

                        }
                        else
                        {
                            ret.Add("tradePriceType", ((int)inputParam.TradePriceType).ToString());
                            // Only a special price carries an explicit price; every other price
                            // type sends tradePrice empty.
                            if (TradePriceType.SpecicalPrice == inputParam.TradePriceType)
                            {
                                ret.Add("tradePrice", inputParam.TradePrice.ToString());//成交价
                            }
                            else
                            {
                                ret.Add("tradePrice", string.Empty);//成交价
                            }
                        }

                        ret.Add("tradePriceDiffType", ((int)inputParam.TradePriceDiffType).ToString());//浮动价格类型
                        // Same percent-to-fraction scaling as above: a diff of 2 goes out as 0.02.
                        ret.Add("tradePriceDiffValue", (inputParam.TradePriceDiffValue/100).ToString());//浮动价格值
                        ret.Add("targetVol", inputParam.TargetVol.ToString());//委托量
                    }
                    ret.Add("strategyType", "0");
                    break;
                case TrackingLimitInstanceType.ZSSL:
                    var inputParam1 = vm.InputParam as TrackingLimitZSSLBasicViewModel;
                    ret.Add("markVol", inputParam1.MarkVol.ToString());//标记量
                    // Unlike the BL values, this one is multiplied by 100 before sending, so 3
                    // goes out as 300; InstanceUpdate divides the returned value by 100.
                    ret.Add("ztVolMin", (inputParam1.ZtVolMin*100).ToString());//涨停方量小于百分比
                    ret.Add("alertOrOrderFlag", ((int)inputParam1.AlertOrOrderFlag).ToString());//触发预警或下单

                    if (inputParam1.AlertOrOrderFlag == AlertOrOrderFlag.Alert)
                    {
                        ret.Add("tradePriceType", string.Empty);
                        ret.Add("tradePrice", string.Empty);
                        ret.Add("tradePriceDiffType", string.Empty);
                        ret.Add("tradePriceDiffValue", string.Empty);
                        ret.Add("targetVol", string.Empty);
                    }
                    else
                    {
                        // In order mode ZSSL has no Boardblock special case, so the price type is
                        // always sent as its integer value.
                        ret.Add("tradePriceType", ((int)inputParam1.TradePriceType).ToString());
                        if (TradePriceType.SpecicalPrice == inputParam1.TradePriceType)
                        {
                            ret.Add("tradePrice", inputParam1.TradePrice.ToString());//成交价
                        }
                        else
                        {
                            ret.Add("tradePrice", string.Empty);//成交价
                        } 
                        ret.Add("tradePriceDiffType", ((int)inputParam1.TradePriceDiffType).ToString());
                        ret.Add("tradePriceDiffValue", (inputParam1.TradePriceDiffValue/100).ToString());
                        ret.Add("targetVol", inputParam1.TargetVol.ToString());//委托量
                    }
                    ret.Add("strategyType", "1");
                    break ;
                case TrackingLimitInstanceType.MR:
                // MR and CBMR share one parameter view model and strategyType 2. The extra cbFlag
                // key set for CBMR is what lets InstanceUpdate tell them apart.
                case TrackingLimitInstanceType.CBMR:
                    
                    var inputParam2 = vm.InputParam as TrackingLimitMRBasicViewModel;
                    ret.Add("markVol", inputParam2.MarkVol.ToString());//标记量
                    // These types have no alert-only path with empty values; target amount and
                    // target volume are sent whatever the flag.
                    ret.Add("alertOrOrderFlag", ((int)inputParam2.AlertOrOrderFlag).ToString());//触发预警或下单
                    ret.Add("targetAmt", inputParam2.TargetAmt.ToString());//委托金额
                    ret.Add("targetVol", inputParam2.TargetVol.ToString());//委托量
                    ret.Add("strategyType", "2");
                    if (TrackingLimitInstanceType.CBMR == vm.InstanceType)
                    {
                        ret.Add("cbFlag", "1");
                    }
                    break;
                 case TrackingLimitInstanceType.ZMLMR:
                     var inputParam3 = vm.InputParam as TrackingLimitZMLMRBasicViewModel;
                    ret.Add("markVol", inputParam3.MarkVol.ToString());//标记量
                    // Scaled by 100 going out and divided by 100 when InstanceUpdate reads it
                    // back.
                    ret.Add("ztSaleMinVol", (inputParam3.ZtSaleMinVol*100).ToString());
                    ret.Add("alertOrOrderFlag", ((int)inputParam3.AlertOrOrderFlag).ToString());//触发预警或下单
                    ret.Add("targetAmt", inputParam3.TargetAmt.ToString());//委托金额
                    ret.Add("targetVol", inputParam3.TargetVol.ToString());//委托量
                    ret.Add("strategyType", "3");
                    break;
                 case TrackingLimitInstanceType.ZTMR:
                     var inputParam4 = vm.InputParam as TrackingLimitZTMRBasicViewModel;
                    ret.Add("markVol", inputParam4.MarkVol.ToString());//标记量
                    // Same scaling as the ZMLMR case above.
                    ret.Add("ztSaleMinVol", (inputParam4.ZtSaleMinVol*100).ToString());
                    ret.Add("alertOrOrderFlag", ((int)inputParam4.AlertOrOrderFlag).ToString());//触发预警或下单
                    ret.Add("targetAmt", inputParam4.TargetAmt.ToString());//委托金额
                    ret.Add("targetVol", inputParam4.TargetVol.ToString());//委托量
                    ret.Add("strategyType", "4");
                    break;
            } 

            return ret;
        }

        /// <summary>
        /// Applies a parameter push from the service to the view model. A null argument, a null
        /// parameter map or an empty map leaves the view model unchanged. Each field is overwritten
        /// only when its key is present, so a push carrying some of the keys keeps the rest, and a
        /// present key whose value fails to parse becomes 0. A null InputParam is replaced by a new
        /// view model of the branch's type. Any exception is caught and logged with the instance
        /// ID, including the null from the as-cast when InputParam holds another type.
        /// </summary>
        private void InstanceUpdate(TrackingLimitInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            try
            {
                // 瞬时Tick
                ulong tickVol = (ulong)WHelper.GetCommodityTickSize(vm.SymbolFull);
                // The tick size divides the raw queue volumes below; 0 falls back to 100 so those
                // divisions never divide by zero.
                if (tickVol == 0)
                {
                    tickVol = 100;
                }
            
                var dict = info.m_Params;
                if (dict != null)
                {
                    if (dict.Count > 0)
                    {
                        // The tick size was read from the symbol the view model held before this
                        // push, even if the pushed symbol replaces it here.
                        vm.SymbolFull = dict.ContainsKey("symbol") ? dict["symbol"] : vm.SymbolFull;
                        // When strategyType is present it sets the instance type, so the switch
                        // below follows the service's type, not the one the view model had.
                        vm.InstanceType = dict.ContainsKey("strategyType") ? (TrackingLimitInstanceType)StringSafeConvetToIntSafe(dict["strategyType"]) : vm.InstanceType;

                        switch (vm.InstanceType)
                        {
                            case TrackingLimitInstanceType.BL:
                                if (vm.InputParam == null)
                                {
                                    vm.InputParam = new TrackingLimitBLBasicViewModel();
                                }
                                var inputParam = vm.InputParam as TrackingLimitBLBasicViewModel;
                                // Account and account type come from the instance view model, not
                                // from the pushed map.
                                inputParam.Account = vm.Account;
                                inputParam.AcctType = vm.AccountType;
                                inputParam.MarkVol = dict.ContainsKey("markVol") ? StringSafeConvetToDoubleSafe(dict["markVol"]) : inputParam.MarkVol;
                                // Reverses the division in StartParams, so 0.05 received becomes 5
                                // on screen.
                                inputParam.ZtVolDecPct = dict.ContainsKey("ztVolDecPct") ? StringSafeConvetToDoubleSafe(dict["ztVolDecPct"])*100 : inputParam.ZtVolDecPct;
                                inputParam.AlertOrOrderFlag = dict.ContainsKey("alertOrOrderFlag") ? (AlertOrOrderFlag)StringSafeConvetToIntSafe(dict["alertOrOrderFlag"]) : inputParam.AlertOrOrderFlag;
                                inputParam.TradePriceType = dict.ContainsKey("tradePriceType") ? (TradePriceType)StringSafeConvetToIntSafe(dict["tradePriceType"]) : inputParam.TradePriceType;
                                inputParam.TradePrice = dict.ContainsKey("tradePrice") ? StringSafeConvetToDoubleSafe(dict["tradePrice"]) : inputParam.TradePrice;
                                inputParam.TradePriceDiffType = dict.ContainsKey("tradePriceDiffType") ? (TradePriceDiffTypeEnum)StringSafeConvetToIntSafe(dict["tradePriceDiffType"]) : inputParam.TradePriceDiffType;
                                inputParam.TradePriceDiffValue = dict.ContainsKey("tradePriceDiffValue") ? StringSafeConvetToDoubleSafe(dict["tradePriceDiffValue"])*100 : inputParam.TradePriceDiffValue;
                                inputParam.TargetVol = dict.ContainsKey("targetVol") ? StringSafeConvetToDoubleSafe(dict["targetVol"]) : inputParam.TargetVol;
                                // Integer division by the tick size: 1550 with a tick of 100 gives
                                // 15, and the remainder is dropped.
                                inputParam.CurrentBuy1Vol = dict.ContainsKey("currentBuy1Vol") ? StringSafeConvetToULongSafe(dict["currentBuy1Vol"])/tickVol : inputParam.CurrentBuy1Vol;
                                inputParam.AlertFlag = dict.ContainsKey("alertFlag") ? dict["alertFlag"] : inputParam.AlertFlag;
                                inputParam.OrderFlag = dict.ContainsKey("orderFlag") ? dict["orderFlag"] : inputParam.OrderFlag;
                                // The same parsed object is also stored on the type-specific
                                // property of the instance view model.
                                vm.BlBasicViewModel = inputParam;

                                // An alert is appended on every update that carries alertFlag "1"
                                // while the instance is not stopped, so repeated pushes with the
                                // flag still set append repeated alerts.
                                if (vm.Status != StrategyStatus.Stopped && !string.IsNullOrWhiteSpace(inputParam.AlertFlag) && inputParam.AlertFlag.Equals("1"))
                                {
                                    ClientAlertManager.Singleton.AppendLocalAlert(GetResource("Res_SalesOfReducedProportionOfSealedOrders") + "--" + vm.InstanceID + GetResource("Res_GenerateAlarm", WordsType.LowerWithSpace),
                                        "");
                                }
                                break;
                            case TrackingLimitInstanceType.ZSSL:
                                if (vm.InputParam == null)
                                {
                                    vm.InputParam = new TrackingLimitZSSLBasicViewModel();
                                }
                                var inputParam1 = vm.InputParam as TrackingLimitZSSLBasicViewModel;
                                inputParam1.Account = vm.Account;
                                inputParam1.AcctType = vm.AccountType;
                                inputParam1.MarkVol = dict.ContainsKey("markVol") ? StringSafeConvetToDoubleSafe(dict["markVol"]) : inputParam1.MarkVol;
                                // Parsed as an unsigned integer and divided by 100 with integer
                                // division, the reverse of the multiplication in StartParams.
                                inputParam1.ZtVolMin = dict.ContainsKey("ztVolMin") ? StringSafeConvetToUIntSafe(dict["ztVolMin"])/100 : inputParam1.ZtVolMin;
                                inputParam1.AlertOrOrderFlag = dict.ContainsKey("alertOrOrderFlag") ? (AlertOrOrderFlag)StringSafeConvetToIntSafe(dict["alertOrOrderFlag"]) : inputParam1.AlertOrOrderFlag;
                                inputParam1.TradePriceType = dict.ContainsKey("tradePriceType") ? (TradePriceType)StringSafeConvetToIntSafe(dict["tradePriceType"]) : inputParam1.TradePriceType;
                                inputParam1.TradePrice = dict.ContainsKey("tradePrice") ? StringSafeConvetToDoubleSafe(dict["tradePrice"]) : inputParam1.TradePrice;
                                inputParam1.TradePriceDiffType = dict.ContainsKey("tradePriceDiffType") ? (TradePriceDiffTypeEnum)StringSafeConvetToIntSafe(dict["tradePriceDiffType"]) : inputParam1.TradePriceDiffType;
                                inputParam1.TradePriceDiffValue = dict.ContainsKey("tradePriceDiffValue") ? StringSafeConvetToDoubleSafe(dict["tradePriceDiffValue"])*100 : inputParam1.TradePriceDiffValue;
                                inputParam1.TargetVol = dict.ContainsKey("targetVol") ? StringSafeConvetToDoubleSafe(dict["targetVol"]) : inputParam1.TargetVol;
                                inputParam1.AlertFlag = dict.ContainsKey("alertFlag") ? dict["alertFlag"] : inputParam1.AlertFlag;
                                inputParam1.OrderFlag = dict.ContainsKey("orderFlag") ? dict["orderFlag"] : inputParam1.OrderFlag;
                                vm.ZSSLBasicViewModel = inputParam1;

                                if (vm.Status != StrategyStatus.Stopped && !string.IsNullOrWhiteSpace(inputParam1.AlertFlag) && inputParam1.AlertFlag.Equals("1"))
                                {
                                    ClientAlertManager.Singleton.AppendLocalAlert(GetResource("Res_MinimumNumberOfCovers") + "--" + vm.InstanceID + GetResource("Res_GenerateAlarm", WordsType.LowerWithSpace),
                                        "");
                                }
                                break;
                            case TrackingLimitInstanceType.MR:
                            case TrackingLimitInstanceType.CBMR:

                                if (vm.InputParam == null)
                                {
                                    vm.InputParam = new TrackingLimitMRBasicViewModel();
                                }
                                var inputParam2 = vm.InputParam as TrackingLimitMRBasicViewModel;

                                inputParam2.Account = vm.Account;
                                inputParam2.AcctType = vm.AccountType;
                                inputParam2.MarkVol = dict.ContainsKey("markVol") ? StringSafeConvetToDoubleSafe(dict["markVol"]) : inputParam2.MarkVol;
                                inputParam2.AlertOrOrderFlag = dict.ContainsKey("alertOrOrderFlag") ? (AlertOrOrderFlag)StringSafeConvetToIntSafe(dict["alertOrOrderFlag"]) : inputParam2.AlertOrOrderFlag;
                                inputParam2.TargetAmt = dict.ContainsKey("targetAmt") ? StringSafeConvetToDoubleSafe(dict["targetAmt"]) : inputParam2.TargetAmt;
                                inputParam2.TargetVol = dict.ContainsKey("targetVol") ? StringSafeConvetToDoubleSafe(dict["targetVol"]) : inputParam2.TargetVol;
                                inputParam2.AlertFlag = dict.ContainsKey("alertFlag") ? dict["alertFlag"] : inputParam2.AlertFlag;
                                inputParam2.OrderFlag = dict.ContainsKey("orderFlag") ? dict["orderFlag"] : inputParam2.OrderFlag;
                                // MR and CBMR arrive with the same strategyType, so cbFlag "1" is
                                // what restores CBMR. Without it the type stays as the switch
                                // selected it.
                                if (dict.ContainsKey("cbFlag") && "1".Equals(dict["cbFlag"]))
                                {
                                    vm.InstanceType = TrackingLimitInstanceType.CBMR;
                                }
                                vm.MRBasicViewModel = inputParam2;
                                break;
                            case TrackingLimitInstanceType.ZMLMR:
                                if (vm.InputParam == null)
                                {
                                    vm.InputParam = new TrackingLimitZMLMRBasicViewModel();
                                }
                                var inputParam3 = vm.InputParam as TrackingLimitZMLMRBasicViewModel;

                                inputParam3.Account = vm.Account;
                                inputParam3.AcctType = vm.AccountType;
                                inputParam3.MarkVol = dict.ContainsKey("markVol") ? StringSafeConvetToDoubleSafe(dict["markVol"]) : inputParam3.MarkVol;
                                // Parsed as int and divided by 100 with integer division,
                                // reversing the multiplication by 100 in StartParams.
                                inputParam3.ZtSaleMinVol = dict.ContainsKey("ztSaleMinVol") ? StringSafeConvetToIntSafe(dict["ztSaleMinVol"])/100 : inputParam3.ZtSaleMinVol;
                                inputParam3.AlertOrOrderFlag = dict.ContainsKey("alertOrOrderFlag") ? (AlertOrOrderFlag)StringSafeConvetToIntSafe(dict["alertOrOrderFlag"]) : inputParam3.AlertOrOrderFlag;
                                inputParam3.TargetAmt = dict.ContainsKey("targetAmt") ? StringSafeConvetToDoubleSafe(dict["targetAmt"]) : inputParam3.TargetAmt;
                                inputParam3.TargetVol = dict.ContainsKey("targetVol") ? StringSafeConvetToDoubleSafe(dict["targetVol"]) : inputParam3.TargetVol;
                                // Raw sale volume divided by the tick size, truncated as for
                                // currentBuy1Vol in the BL branch.
                                inputParam3.CurrentSaleVol = dict.ContainsKey("currentSaleVol") ? StringSafeConvetToULongSafe(dict["currentSaleVol"])/tickVol : inputParam3.CurrentSaleVol;
                                inputParam3.AlertFlag = dict.ContainsKey("alertFlag") ? dict["alertFlag"] : inputParam3.AlertFlag;
                                inputParam3.OrderFlag = dict.ContainsKey("orderFlag") ? dict["orderFlag"] : inputParam3.OrderFlag;
                                vm.ZMLMRBasicViewModel = inputParam3;
                                break;
                            case TrackingLimitInstanceType.ZTMR:
                                if (vm.InputParam == null)
                                {
                                    vm.InputParam = new TrackingLimitZTMRBasicViewModel();
                                }
                                var inputParam4 = vm.InputParam as TrackingLimitZTMRBasicViewModel;

                                inputParam4.Account = vm.Account;
                                inputParam4.AcctType = vm.AccountType;
                                inputParam4.MarkVol = dict.ContainsKey("markVol") ? StringSafeConvetToDoubleSafe(dict["markVol"]) : inputParam4.MarkVol;
                                inputParam4.ZtSaleMinVol = dict.ContainsKey("ztSaleMinVol") ? StringSafeConvetToIntSafe(dict["ztSaleMinVol"]) / 100 : inputParam4.ZtSaleMinVol;
                                inputParam4.AlertOrOrderFlag = dict.ContainsKey("alertOrOrderFlag") ? (AlertOrOrderFlag)StringSafeConvetToIntSafe(dict["alertOrOrderFlag"]) : inputParam4.AlertOrOrderFlag;
                                inputParam4.TargetAmt = dict.ContainsKey("targetAmt") ? StringSafeConvetToDoubleSafe(dict["targetAmt"]) : inputParam4.TargetAmt;
                                inputParam4.TargetVol = dict.ContainsKey("targetVol") ? StringSafeConvetToDoubleSafe(dict["targetVol"]) : inputParam4.TargetVol;
                                // Reads the same currentSaleVol key as ZMLMR, but stores it in
                                // CurrentSale1Vol.
                                inputParam4.CurrentSale1Vol = dict.ContainsKey("currentSaleVol") ? StringSafeConvetToULongSafe(dict["currentSaleVol"]) / tickVol : inputParam4.CurrentSale1Vol;
                                inputParam4.AlertFlag = dict.ContainsKey("alertFlag") ? dict["alertFlag"] : inputParam4.AlertFlag;
                                inputParam4.OrderFlag = dict.ContainsKey("orderFlag") ? dict["orderFlag"] : inputParam4.OrderFlag;
                                vm.ZTMRBasicViewModel = inputParam4;
                                break; 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // info is non-null here because of the guard at the top, so its instance ID can be
                // logged.
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, "", "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }
         

        /// <summary>
        /// Parsing helpers for InstanceUpdate. Each one returns 0 when TryParse fails, including
        /// for null, empty or out-of-range text, so callers cannot tell a bad value from a real 0.
        /// </summary>
        int StringSafeConvetToIntSafe(string t)
        {
            int result=0;
            if (!int.TryParse(t, out result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// With no format provider given, double.TryParse uses the current culture's number format.
        /// </summary>
        double StringSafeConvetToDoubleSafe(string t)
        {
            double result = 0;
            if (!double.TryParse(t, out result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// Negative text fails to parse as ulong and so yields 0.
        /// </summary>
        ulong StringSafeConvetToULongSafe(string t)
        {
            ulong result = 0;
            if (!ulong.TryParse(t, out result))
            {
                return 0;
            }
            return result;
        }
        /// <summary>
        /// As with the ulong helper, negative text yields 0.
        /// </summary>
        UInt32 StringSafeConvetToUIntSafe(string t)
        {
            UInt32 result = 0;
            if (!UInt32.TryParse(t, out result))
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// Handles execution-statistics pushes. It uses the statistics view already attached to the
        /// instance and falls back to a lookup by InstanceID on the base adapter. It returns
        /// without action when either the instance or that view is missing.
        /// </summary>
        private void ExecStaticUpdate(TrackingLimitInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            if (vm == null)
            {
                return;
            }
            var staticData = vm.ExecStatisDataView ?? _Adapter.GetExecStatisDatasView(vm.InstanceID);
            if (staticData == null)
            {
                return;
            }

            lock (staticData.SyncObject)
            {
            }
        }

        /// <summary>
        /// Subscribes the base adapter to instances of the algorithm ID above. As with every static
        /// method here, the first call also creates the singleton.
        /// </summary>
        public static void SubTrackingLimitInstance()
        {
            GetInstance()._Adapter.SubInstance(AlgoIDZTBYJ);
        }

        /// <summary>
        /// Passes the instance and the optional callback, which may stay null, to the base adapter
        /// and returns its result.
        /// </summary>
        public static bool DoStart(TrackingLimitInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        /// <summary>
        /// Same pattern as DoStart, forwarding a stop request and its optional callback.
        /// </summary>
        public static bool DoStop(TrackingLimitInstanceViewModel vm, Action<bool,string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        /// <summary>
        /// Resume takes no callback, unlike start and stop, and returns the base adapter's result.
        /// </summary>
        public static bool DoResume(TrackingLimitInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm);
        }

        /// <summary>
        /// Pause also takes no callback and returns the base adapter's result.
        /// </summary>
        public static bool DoPause(TrackingLimitInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm);
        }
    }
}
