/*
 * Validates strategy instructions and converts them to and from the strategy view models. An
 * instruction names a strategy kind by a type key and carries its parameters as one string of
 * ';'-separated key=value pairs. Each field has a boolean check, and for most fields a matching
 * error-description method reports the first rule that fails. Converters move shared fields and
 * per-strategy parameters between instructions and the algo, scan-order (SP) and single-order view
 * models; the file also maps market-making parameters and derives a unified strategy status. The
 * only shared state is the static key constants and lookup tables. ConvertStrategyType has to run
 * before validation for an algo instruction to take the VolT02 path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.FutureMarketMake;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI {
    /// <summary>
    /// Holds only static members, so the class keeps no per-call state. Every check rebuilds its
    /// parameter dictionary from the instruction's Param string.
    /// </summary>
    public class UniversalUtils {
        /// <summary>
        /// 内部渠道
        /// </summary>
        public static readonly string _AutoScanSourceChannel = "autoScanUniversal";
        /// <summary>
        /// These channel names, like the two commented ones around them, are public constants that
        /// nothing in this class reads. Callers use them to tag where an instruction came from.
        /// </summary>
        public static readonly string _PositionReduceSourceChannel = "positionReduceUniversal";
        public static readonly string _CommonUniversalChannel = "commonUniversal";
        public static readonly string _StrategyOpenChannel = "strategyOpenUniversal";
        public static readonly string _StrategyCloseChannel = "strategyCloseUniversal";
        public static readonly string _StrategyConditionTradeChannel = "strategyConditionTradeUniversal";
        /// <summary>
        /// 客户端服务开仓下单渠道
        /// </summary>
        public static readonly string _ClientServiceChannel = "clientServiceChannel";

        /// <summary>
        /// Type keys are matched against the instruction's StrategyType with the default,
        /// case-sensitive string comparison, both as dictionary keys and through ==. "ALGO"
        /// therefore does not match "algo".
        /// </summary>
        public static readonly string _Algo_TypeKey = "algo";
        public static readonly string _SP_TypeKey = "sp";
        public static readonly string _GPDX_TypeKey = "gpdx";
        public static readonly string _SingleOrder_TypeKey = "singleorder";
        /// <summary>
        /// The value "VolT0V2" is compared in two places: against StrategyType, and against the
        /// AlgoType parameter of an "algo" instruction (see ConvertStrategyType and
        /// DicToAlgoParam).
        /// </summary>
        public static readonly string _VolT02_TypeKey = "VolT0V2";
        /// <summary>
        /// "dtrade" is deliberately absent from _StrategyTypeMap. Every check that accepts it tests
        /// for this key separately, because its StrategyType comes from the AlgoType parameter
        /// through _T0StrategyTypeMap.
        /// </summary>
        public static readonly string _DTrade_TypeKey = "dtrade";
        /// <summary>
        /// Sell_ScanOrder has no key here: "sp" maps to Buy_ScanOrder, and the sell variant is
        /// chosen from the trade side. GetInstructionTypeKey folds Sell back to Buy, so both
        /// directions serialize as "sp".
        /// </summary>
        private static readonly IDictionary<string, StrategyType> _StrategyTypeMap = new Dictionary<string, StrategyType> {
             {_Algo_TypeKey, StrategyType.Alog},
             {_SP_TypeKey, StrategyType.Buy_ScanOrder},
             {_GPDX_TypeKey, StrategyType.GPDX},
             {_SingleOrder_TypeKey, StrategyType.SingleOrder},
             {_VolT02_TypeKey, StrategyType.VolT02}
         };

        // 日内算法
        public static readonly IDictionary<string, StrategyType> _T0StrategyTypeMap = new Dictionary<string, StrategyType> {
             {CATSAdapter.CATSGYT0Adapter.HXT0_AlgoID, StrategyType.HXT0},
             {CATSAdapter.CATSGYT0Adapter.KFT0_AlgoID, StrategyType.KFT0},
             {CATSAdapter.CATSGYT0Adapter.QNDT0_AlgoID, StrategyType.QNDT0},
             {CATSAdapter.CATSGYT0Adapter.HXSTableT0_AlgoID, StrategyType.HXSTableT0},
             {CATSAdapter.CATSGYT0Adapter.KFPlusT0_AlgoID, StrategyType.KFPlusT0},
             {CATSAdapter.CATSGYT0Adapter.XHT0_AlgoID, StrategyType.XHT0},
             {CATSAdapter.CATSGYT0Adapter.JGT0_AlgoID, StrategyType.JGT0},
             {CATSAdapter.CATSGYT0Adapter.KFGYT0_AlgoID, StrategyType.KFGYT0},
             {CATSAdapter.CATSGYT0Adapter.KFGYPlusT0_AlgoID, StrategyType.KFGYPlusT0},
             {CATSAdapter.CATSGYT0Adapter.SYWT0_AlgoID, StrategyType.SYWT0},
             {CATSAdapter.CATSGYT0Adapter.FTT0_AlgoID,StrategyType.FTT0}
         };
        /// <summary>
        /// Holds the same algorithm IDs as the keys of _T0StrategyTypeMap, as a list. This class
        /// does not read it.
        /// </summary>
        public static readonly List<string> T0AlgoIds = new List<string> {
                 CATSAdapter.CATSGYT0Adapter.HXT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.KFT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.QNDT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.HXSTableT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.KFPlusT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.XHT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.JGT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.KFGYT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.KFGYPlusT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.SYWT0_AlgoID,
                 CATSAdapter.CATSGYT0Adapter.FTT0_AlgoID
             };

        /// <summary>
        /// 本地化：交易方向不能为空,
        /// </summary>
        private static readonly string _TradeSideEmptyError = $"{ResourcesHelper.GetResource("Res_TradingDirectionCannotBeEmpty")} ";
        /// <summary>
        /// Algo parameter keys. "AlgoType" is the same text as _DTrade_AlgoType. hedgeFlag and
        /// stockAcct are extras that CheckUndefinedParam tolerates even when the selected algorithm
        /// does not declare them.
        /// </summary>
        public static readonly string _AlgoIDKey = "AlgoType";
        public static readonly string _Algo_HedgeFlagKey = "hedgeFlag";
        public static readonly string _AcctTypeKey = "AcctType";
        public static readonly string _Algo_StockAcctKey = "stockAcct";
        /// <summary>
        /// SP keys. autoCancelSec, scanDepth, sdRatio and lowestTradeInterval are required by
        /// CheckSPParam. priceLimitValue is optional and may be empty. priceRangeLowestVols is
        /// copied through but never validated.
        /// </summary>
        public static readonly string _SP_AutoCancelSecKey = "autoCancelSec";
        public static readonly string _SP_ScanDepthKey = "scanDepth";
        public static readonly string _SP_SPBLKey = "sdRatio";
        public static readonly string _SP_SPPLKey = "lowestTradeInterval";
        public static readonly string _SP_SPLimitPriceKey = "priceLimitValue";
        public static readonly string _SP_PriceRangeVolsKey = "priceRangeLowestVols";
        /// <summary>
        /// Single-order keys. priceType, replacePriceType, autoCancelTime and maxReplaceCount are
        /// required; the rest are optional and checked only when present. hedgeFlag has the same
        /// text as the algo hedge flag key.
        /// </summary>
        public static readonly string _SingleOrder_OrderPriceKey = "orderPrice";
        public static readonly string _SingleOrder_PriceTypeKey = "priceType";
        public static readonly string _SingleOrder_PriceTicksKey = "ticks";
        public static readonly string _SingleOrder_PriceOffsetPercentKey = "ratio";
        public static readonly string _SingleOrder_ReplacePriceTypeKey = "replacePriceType";
        public static readonly string _SingleOrder_ReplacePriceTicksKey = "replaceTicks";
        public static readonly string _SingleOrder_ReplacePriceoffsetPercentKey = "replaceRatio";
        public static readonly string _SingleOrder_AutoCancelTimeKey = "autoCancelTime";
        public static readonly string _SingleOrder_MaxReplaceCountKey = "maxReplaceCount";
        public static readonly string _SingleOrder_HedgeFlagKey = "hedgeFlag";
        public static readonly string _SingleOrder_PendingFlagKey = "isPendingLastOrder";
        public static readonly string _SingleOrder_ConfidenceKey = "confidence";
        public static readonly string _SingleOrder_ScanDepthKey = "scanDepth";
        public static readonly string _SingleOrder_CallAuctionLimitRatioKey = "callAuctionLimitRatio";
        public static readonly string _SingleOrder_ContinuousAuctionLimitRatioKey = "continuousAuctionLimitRatio";

        /// <summary>
        /// 单方下单最大委托时间
        /// </summary>
        public static readonly int _SingleOrder_Const_MaxAutoCancelTime = 600;
        /// <summary>
        /// 单方下单最大重报次数
        /// </summary>
        public static readonly int _SingleOrder_Const_MaxReplaceCount = 5;

        /// <summary>
        /// GPDX keys. CheckGPDXParam requires all sixteen. Twelve must also parse as numbers;
        /// beginTime, endTime, enableBalancePosition and stopOpenPosTime are only checked for
        /// presence.
        /// </summary>
        public static readonly string _GPDX_SpreadThresholdKey = "spreadThreshold";
        public static readonly string _GPDX_TrendReverseThresholdKey = "trendReverseThreshold";
        public static readonly string _GPDX_EachOrderQtyKey = "eachOrderQty";
        public static readonly string _GPDX_MaxUseEnableQty = "maxUseEnableQty";
        public static readonly string _GPDX_MaxNetBuyQty = "maxPos";
        public static readonly string _GPDX_AutoCancelSec = "autoCancelSec";
        public static readonly string _GPDX_ReplaceMaxCount = "replaceMaxCount";
        public static readonly string _GPDX_BeginTime = "beginTime";
        public static readonly string _GPDX_EndTime = "endTime";
        public static readonly string _GPDX_EnableBalancePosition = "enableBalancePosition";
        public static readonly string _GPDX_MinSpreadDiff = "minSpreadDiff";
        public static readonly string _GPDX_CloseSpreadThreshold = "closeSpreadThreshold";
        public static readonly string _GPDX_StopClosePnl = "stopClosePnl";
        public static readonly string _GPDX_StopOpenPosTime = "stopOpenPosTime";
        public static readonly string _GPDX_BuyCostRate = "buyCostRate";
        public static readonly string _GPDX_SellCostRate = "sellCostRate";

        /// <summary>
        /// Market-making keys. Times are written as HHmmss followed by "000" and read back with the
        /// format "HHmmssfff", so writer and reader must change together.
        /// </summary>
        public static readonly string _FutureMarketMake_BeginAtOnceKey = "isBeginAtOnce";
        public static readonly string _FutureMarketMake_StartTimeKey = "startTime";
        public static readonly string _FutureMarketMake_EndTimeKey = "endTime";
        public static readonly string _FutureMarketMake_TickSizeKey = "tickSize";
        public static readonly string _FutureMarketMake_MaxSingleLegVolKey = "maxSingleLegVol";
        public static readonly string _FutureMarketMake_OrderVolKey = "orderVol";
        public static readonly string _FutureMarketMake_CancelTimeout = "cancelTimeout";


        /// <summary>
        /// VolT02 pair-trade keys for a long leg and a short leg. All fourteen, including maxNetAmt
        /// and subAlgoId, are required. The symbol and target keys hold comma-separated lists that
        /// must line up one to one.
        /// </summary>
        public static readonly string _AcctTypeLongKey = "acctTypeLong";
        public static readonly string _AcctLongKey = "acctLong";
        public static readonly string _AcctTypeShortKey = "acctTypeShort";
        public static readonly string _AcctShortKey = "acctShort";
        public static readonly string _TradeSideLongKey = "tradeSideLong";
        public static readonly string _TradeSideShortKey = "tradeSideShort";
        public static readonly string _SymbolLongKey = "symbolLong";
        public static readonly string _SymbolShortKey = "symbolShort";
        public static readonly string _TargetAmtLongKey = "targetAmtLong";
        public static readonly string _TargetAmtShortKey = "targetAmtShort";
        public static readonly string _TargetQtyLongKey = "targetQtyLong";
        public static readonly string _TargetQtyShortKey = "targetQtyShort";
        public static readonly string _MaxNetAmtKey = "maxNetAmt";
        /// <summary>
        /// subAlgoId names the real algorithm a VolT02 instruction runs. Its declared parameters
        /// are the ones validated, and DicToAlgoParam selects it instead of AlgoType.
        /// </summary>
        public static readonly string _SubAlgoIdKey = "subAlgoId";

        // 日内算法
        public static readonly string _DTrade_AlgoType = "AlgoType";
        /// <summary>
        /// Intraday (dtrade) keys. The algorithm key is "AlgoType", the same key the algo strategy
        /// uses, and its value selects an entry of _T0StrategyTypeMap.
        /// </summary>
        public static readonly string _DTrade_AcctType = "acctType";
        public static readonly string _DTrade_Acct = "acct";
        /// <summary>
        /// startTime and endTime are read twice: ToDateTime for the 15-minute window check and
        /// ToInt for the HHmmss bound checks, as in 145500 for 14:55:00.
        /// </summary>
        public static readonly string _DTrade_StartTime = "startTime";
        public static readonly string _DTrade_EndTime = "endTime";
        public static readonly string _DTrade_WithdrawnRate = "withdrawnRate";
        public static readonly string _DTrade_BuyTradeSide = "buyType";
        public static readonly string _DTrade_SellTradeSide = "sellType";
        public static readonly string _DTrade_Remark = "remark";
        public static readonly string _DTrade_ExtraParam = "extraParam";
        public static readonly string _DTrade_SummitAmountAlimit = "summit_amount_alimit";
        public static readonly string _DTrade_CaptialAmount = "captialAmount";
        public static readonly string _DTrade_SubOrderMinAmount = "subOrderMinAmount";
        public static readonly string _DTrade_SubOrderMaxAmount = "subOrderMaxAmount";

        /// <summary>
        /// These are key prefixes, not whole keys. Any parameter key starting with "symbol_" counts
        /// as one whitelist entry, so "symbol_1=...;symbol_2=..." is two entries. status_ and
        /// catsAcct are not read here.
        /// </summary>
        public static readonly string _DTrade_Status = "status_";
        public static readonly string _DTrade_CatsAcct = "catsAcct";
        public static readonly string _DTrade_Symbol = "symbol_";

        /// <summary>
        /// 策略类型不能为空
        /// </summary>
        private static string _InstructionTypeEmptyError => "Res_PolicyTypeCannotBeEmpty";

        /// <summary>
        /// Builds the allowed-type hint on each access: the localized prefix, then each mapped key
        /// followed by a full-width comma, then "dtrade,", then the localized closing phrase.
        /// Adding a key to _StrategyTypeMap updates the hint without further change.
        /// </summary>
        private static string InstructionTypeError {
            get {
                var map = ResourcesHelper.GetResource("Res_TheListOfPolicyTypesIsAsFollows", WordsType.Colon);
                foreach (var key in _StrategyTypeMap.Keys)
                    map += key + "，";
                map += "dtrade,";
                return map + ResourcesHelper.GetResource("Res_PleaseEnterOneOfThem");
            }
        }

        /// <summary>
        /// 策略未授权
        /// </summary>
        private static string _InstructionTypeNotAuthError => "Res_ThePolicyHasNotBeenAuthorizedPleaseContactTheStaffFor";

        /// <summary>
        /// Shared by the Account field description. Reported when CATSAccountInfoAdapter rejects
        /// the account and account-type pair.
        /// </summary>
        private static string _AccountError => "Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized";

        private static string _AlgoIDEmptyError => "Res_AlgorithmNameCannotBeEmptyPleaseEnterAlgotypeTwapAsFollows";

        private static string _AlgoIDNotExistError => "Res_TheNameOfTheAlgorithmIsWrongTheAlgorithmDoesNotExist";

        private static string _AlgoIDNotAuthError => "Res_TheAlgorithmIsNotAuthorized";

        private static string _SymbolEmptyError => "Res_StockCodeCannotBeEmpty";//合约为空，

        private static string _SymbolNotExistError => "Res_TheStockCodeDoesNotExist";//指定的合约不存在


        private static string _TradeSideError => "Res_WrongDirection";

        private static string _TargetQtyError => "Res_QuantityCannotBeEmptyOrLessThan0";

        private static string _ParamError => "Res_PleaseCheckWhetherSomeParametersAreMissingWhetherTheParameter";
        /// <summary>
        /// 账户类型和合约不匹配，不能交易,
        /// </summary>
        private static string _ConsistencyError => "Res_UnderlyingCodeAndAccountTypeAreNotMatchedCanTTrade";

        /// <summary>
        /// Mirrors CheckAlgoParam step for step and returns the message for the first failing step,
        /// or string.Empty when all pass. The two methods must keep the same order and rules, or
        /// the message will not match the verdict.
        /// </summary>
        private static string GetAlgoParamErrorDescription(UniversalInstruction instruction) {
            var dicParam = ToDictionary(instruction.Param);

            if (!dicParam.ContainsKey(_AlgoIDKey)) {
                return _AlgoIDEmptyError;
            }

            // Existence is checked before authorization, so an unknown ID reports "does not exist"
            // rather than "not authorized".
            var modelInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(dicParam[_AlgoIDKey]);
            if (modelInfo == null) {
                return _AlgoIDNotExistError;
            }

            if (!IsAlgoIDValide(dicParam[_AlgoIDKey])) {
                return _AlgoIDNotAuthError;
            }

            // The algorithm's declared parameters come from LoadBaseParam on the looked-up model
            // key. Both helper checks below compare the input keys against this list.
            var paramList = new System.Collections.ObjectModel.ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(modelInfo.Key));
            var undefinedParam = CheckUndefinedParam(paramList, dicParam);
            if (undefinedParam != null && undefinedParam.Count > 0) {
                // Joins the unknown names with commas after the localized prefix. For example,
                // undefined keys foo and bar give "...: foo,bar".
                return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect", WordsType.Colon | WordsType.Space)}{string.Join(",", undefinedParam)}";
            }

            var invalideParam = GetInvalidAlgoParam(paramList, dicParam);
            if (invalideParam != null && invalideParam.Count > 0) {
                // Lists each bad pair as key=value. For example, a rejected beginTime of abc
                // appears as "beginTime=abc".
                return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.Colon | WordsType.Space)}{string.Join(",", invalideParam.Select(x => x.Key + "=" + x.Value))}";
            }

            return string.Empty;
        }

        /// <summary>
        /// SP and GPDX do not itemize failures: any parameter failure yields the generic message
        /// naming no key.
        /// </summary>
        private static string GetSPParamErrorDescription(UniversalInstruction instruction) {
            return _ParamError;
        }

        private static string GetSingleOrderStrategyParamErrorDescription(UniversalInstruction instruction) {
            var dicParam = ToDictionary(instruction.Param);
            var missingParam = GetMissingSingleOrderStrategyParam(dicParam);
            if (missingParam != null && missingParam.Count > 0) {
                return $"{ResourcesHelper.GetResource("Res_TheFollowingRequiredParametersAreMissing", WordsType.Colon | WordsType.Space)}{string.Join(",", missingParam)}";
            }

            var invalideParam = GetInvalideSingleOrderStrategyParam(dicParam);
            if (invalideParam != null && invalideParam.Count > 0) {
                return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.Colon | WordsType.Space)}{string.Join(",", invalideParam.Select(x => x.Key + "=" + x.Value))}";
            }

            return string.Empty;
        }

        private static string GetGPDXParamErrorDescription(UniversalInstruction instruction) {
            return _ParamError;
        }

        /// <summary>
        /// Authorization requires both flags: an algorithm that is visible but disabled, or enabled
        /// but hidden, is rejected.
        /// </summary>
        private static bool IsAlgoIDValide(string algoID) {
            return AlgoHelper.GetInstance().IsAlgoVisible(algoID) && AlgoHelper.GetInstance().IsAlgoEnabled(algoID);
        }

        /// <summary>
        /// Returns the message for one field, or string.Empty when that field passes or the
        /// instruction is null. CheckInstanceValide calls it for every field in turn and uses the
        /// first non-empty result, so each branch returns early on its first failing rule.
        /// </summary>
        public static string GetErrorDescription(UniversalInstructionFields field, UniversalInstruction instruction) {
            if (instruction == null) {
                return string.Empty;
            }
            // A VolT02 instruction keeps its accounts, symbols, sides and targets per leg inside
            // Param. Only InstructionType and Param are described for it; every other field yields
            // an empty string.
            if (instruction.StrategyType == _VolT02_TypeKey) {
                switch (field) {
                    case UniversalInstructionFields.InstructionType:
                        if (string.IsNullOrEmpty(instruction.StrategyType)) {
                            return _InstructionTypeEmptyError;
                        }

                        if (!_StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                            return InstructionTypeError;
                        }

                        // Builds privileges from the mapped strategy type on each call. The type
                        // must be both visible and enabled.
                        var priv = new StrategyPrivileges(_StrategyTypeMap[instruction.StrategyType]);
                        if (!priv.IsVisible || !priv.IsEnable) {
                            return _InstructionTypeNotAuthError;
                        }

                        break;
                    case UniversalInstructionFields.Param:
                        if (string.IsNullOrEmpty(instruction.StrategyType)) {
                            return _InstructionTypeEmptyError;
                        }
                        if (!_StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                            return InstructionTypeError;
                        }
                        // Here StrategyType already equals the VolT02 key, so the VolT02 case is
                        // the one taken.
                        switch (_StrategyTypeMap[instruction.StrategyType]) {
                            case StrategyType.VolT02:
                                return GetVolT02ParamErrorDescription(instruction);
                        }
                        break;
                }
            } else {
                switch (field) {
                    // Uses the same account check as CheckInstructionAccount, so the message and
                    // the boolean verdict agree.
                    case UniversalInstructionFields.Account:
                        if (!CheckInstructionAccount(instruction)) {
                            return _AccountError;
                        }

                        break;
                    case UniversalInstructionFields.Symbol:
                        // An unknown type is reported under Symbol as well as under
                        // InstructionType. dtrade passes here because its symbols are the
                        // "symbol_" whitelist inside Param.
                        if (!_StrategyTypeMap.ContainsKey(instruction.StrategyType) && _DTrade_TypeKey != instruction.StrategyType) {
                            return InstructionTypeError;
                        }

                        if (_StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                            if (string.IsNullOrEmpty(instruction.SymbolFull)) {
                                return _SymbolEmptyError;
                            }

                            // A null result from the market-data manager means SymbolFull is not a
                            // known commodity.
                            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instruction.SymbolFull) == null) {
                                return _SymbolNotExistError;
                            }

                            // Even a known symbol fails when it does not match the account type.
                            // WHelper makes this judgment from AcctType and SymbolFull.
                            if (!CheckAccountAndSymbolConsistency(instruction)) {
                                return _ConsistencyError;
                            }
                        }
                        break;
                    // dtrade has no single trade side (it uses buyType and sellType params), so
                    // this field is skipped for it.
                    case UniversalInstructionFields.TradeSide:
                        if (_DTrade_TypeKey != instruction.StrategyType) {
                            if (string.IsNullOrEmpty(instruction.TradeSide)) {
                                return _TradeSideEmptyError;
                            }

                            if (!CheckInstructionTradeSide(instruction)) {
                                return _TradeSideError;
                            }
                        }

                        break;
                    // Shares CheckInstructionAmount, so the rule that TargetAmt wins over
                    // TargetQty applies to the message too.
                    case UniversalInstructionFields.TargetQty:
                        if (_DTrade_TypeKey != instruction.StrategyType) {
                            if (!CheckInstructionAmount(instruction)) {
                                return _TargetQtyError;
                            }
                        }

                        break;
                    case UniversalInstructionFields.InstructionType:
                        if (string.IsNullOrEmpty(instruction.StrategyType)) {
                            return _InstructionTypeEmptyError;
                        }

                        // dtrade is accepted without a privilege check here, because its strategy
                        // type depends on AlgoType. Its privileges are checked in the Param branch
                        // and in CheckInstructionType.
                        if (false == _StrategyTypeMap.ContainsKey(instruction.StrategyType) && _DTrade_TypeKey != instruction.StrategyType) {
                            return InstructionTypeError;
                        }


                        if (_StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                            var priv = new StrategyPrivileges(_StrategyTypeMap[instruction.StrategyType]);
                            if (!priv.IsVisible || !priv.IsEnable) {
                                return _InstructionTypeNotAuthError;
                            }
                        }

                        break;
                    case UniversalInstructionFields.Param:
                        if (string.IsNullOrEmpty(instruction.StrategyType)) {
                            return _InstructionTypeEmptyError;
                        }

                        // Looks for a detailed reason only when the boolean check fails; a passing
                        // Param breaks out and yields an empty string.
                        if (!CheckInstructionParam(instruction)) {
                            if (_DTrade_TypeKey != instruction.StrategyType) {
                                if (!_StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                                    return InstructionTypeError;
                                }
                                // The map yields Buy_ScanOrder for "sp", and both scan-order
                                // values share one handler. VolT02 needs no case here because the
                                // outer branch has already taken it.
                                switch (_StrategyTypeMap[instruction.StrategyType]) {
                                    case StrategyType.Alog:
                                        return GetAlgoParamErrorDescription(instruction);
                                    case StrategyType.Buy_ScanOrder:
                                    case StrategyType.Sell_ScanOrder:
                                        return GetSPParamErrorDescription(instruction);
                                    case StrategyType.SingleOrder:
                                        return GetSingleOrderStrategyParamErrorDescription(instruction);
                                    case StrategyType.GPDX:
                                        return GetGPDXParamErrorDescription(instruction);
                                }
                            } else {
                                // Re-runs the intraday rules in a fixed order and reports the
                                // first that fails. If all of these pass, the generic parameter
                                // message is returned, since CheckInstructionParam has already
                                // rejected the input, for example for a missing algorithm-specific
                                // key.
                                var dicParam = ToDictionary(instruction.Param);
                                if (!dicParam.ContainsKey(_DTrade_AlgoType)) {
                                    return _ParamError;
                                }

                                var algoId = dicParam[_DTrade_AlgoType];
                                // Computed before the rules below. GetValueOrDefault yields null
                                // for an absent time key, and ToDateTime then decides the result.
                                var timespan = dicParam.GetValueOrDefault(_DTrade_EndTime).ToDateTime() - dicParam.GetValueOrDefault(_DTrade_StartTime).ToDateTime();

                                if (!_T0StrategyTypeMap.ContainsKey(algoId)) {
                                    // Returns literal text rather than a resource key. It is
                                    // reached when AlgoType names no entry in _T0StrategyTypeMap.
                                    return "暂不支持该日内算法";
                                }

                                var priv = new StrategyPrivileges(_T0StrategyTypeMap[algoId]);
                                // The whitelist needs at least one key with the "symbol_" prefix,
                                // matched ordinally.
                                if (!dicParam.Keys.Any(key => key.StartsWith(_DTrade_Symbol, StringComparison.Ordinal))) {
                                    return "Res_Thewhitelistcannotbeempty";
                                }
                                // The end time is compared as an HHmmss integer: 145500 passes and
                                // 150000 fails.
                                if (dicParam.GetValueOrDefault(_DTrade_EndTime).ToInt() > 145500) {
                                    return "Res_TheEndTimeCannotBeLaterThan1455";
                                }
                                // The parsed end must be at least 15 minutes after the parsed
                                // start. A 10-minute window fails, and so does an end earlier than
                                // the start, which gives a negative span.
                                if (timespan.TotalMinutes < 15) {
                                    return "Res_TheEndTimeShouldBe15MinutesLaterThanTheStartTime";
                                }
                                // Counts the same "symbol_" entries. 2000 passes and 2001 fails.
                                if (dicParam.Where(kvp => kvp.Key.StartsWith(_DTrade_Symbol)).ToList().Count > 2000) {
                                    return "Res_TheNumberOfT0WhitelistsCannotExceed2000";
                                }
                                // Privileges are checked after the structural rules, so a
                                // malformed and unauthorized instruction reports the structural
                                // error first.
                                if (!priv.IsVisible || !priv.IsEnable) {
                                    return "Res_ThisAlgorithmIsNotAuthorized";
                                }

                                // The start time must be at least 90500 as an HHmmss integer. For
                                // example, 90000 (09:00:00) fails.
                                if (dicParam.GetValueOrDefault(_DTrade_StartTime).ToInt() < 90500) {
                                    return "IllegalStartTimeTheCurrentTimeIsBefore905AM";
                                }

                                return _ParamError;
                            }
                        }

                        break;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Dispatches one field to its boolean check. A null instruction or a field value not
        /// listed gives false. Unlike CheckInstructionValide, this does not treat VolT02 specially.
        /// </summary>
        public static bool CheckInstructionFieldValide(UniversalInstructionFields field, UniversalInstruction instruction) {
            if (instruction == null) {
                return false;
            }

            switch (field) {
                case UniversalInstructionFields.Account:
                    return CheckInstructionAccount(instruction);
                case UniversalInstructionFields.Symbol:
                    return CheckInstructionSymbol(instruction);
                case UniversalInstructionFields.TradeSide:
                    return CheckInstructionTradeSide(instruction);
                case UniversalInstructionFields.TargetQty:
                    return CheckInstructionAmount(instruction);
                case UniversalInstructionFields.InstructionType:
                    return CheckInstructionType(instruction);
                case UniversalInstructionFields.Param:
                    return CheckInstructionParam(instruction);
            }

            return false;
        }

        /// <summary>
        /// A reverse lookup by scanning the map. Sell_ScanOrder is folded to Buy_ScanOrder first,
        /// so both give "sp". A type with no key, such as an intraday type, returns string.Empty.
        /// </summary>
        public static string GetInstructionTypeKey(StrategyType type) {
            if (type == StrategyType.Sell_ScanOrder) {
                type = StrategyType.Buy_ScanOrder;
            }

            foreach (var key in _StrategyTypeMap.Keys) {
                if (_StrategyTypeMap[key] == type) {
                    return key;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for an empty or unmapped key, including "dtrade". For "sp", the direction
        /// picks the variant: when WHelper.IsBuyTradeSide(tradeSide) is false the result is
        /// Sell_ScanOrder.
        /// </summary>
        public static StrategyType? GetInstructionType(string typeKey, string tradeSide) {
            if (!string.IsNullOrEmpty(typeKey) && _StrategyTypeMap.ContainsKey(typeKey)) {
                var type = _StrategyTypeMap[typeKey];
                if (type == StrategyType.Buy_ScanOrder && !WHelper.IsBuyTradeSide(tradeSide)) {
                    type = StrategyType.Sell_ScanOrder;
                }

                return type;
            }

            return null;
        }

        /// <summary>
        /// The account and account type are validated together as a pair by the adapter.
        /// </summary>
        public static bool CheckInstructionAccount(UniversalInstruction instruction) {
            return CATSAccountInfoAdapter.IsAccountValide(instruction.Account, instruction.AcctType);
        }

        /// <summary>
        /// dtrade always passes, because its symbols live in Param. Other types need a commodity
        /// found in market data and an account type that matches the symbol.
        /// </summary>
        public static bool CheckInstructionSymbol(UniversalInstruction instruction) {
            if (instruction.StrategyType == _DTrade_TypeKey) {
                return true;
            }
            var ouput = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(instruction.SymbolFull);
            return (ouput != null) && CheckAccountAndSymbolConsistency(instruction);
        }

        /// <summary>
        /// Only requires a non-empty side; the value itself is not checked here. GPDX and dtrade
        /// are exempt.
        /// </summary>
        public static bool CheckInstructionTradeSide(UniversalInstruction instruction) {
            if (instruction.StrategyType == _GPDX_TypeKey || instruction.StrategyType == _DTrade_TypeKey) {
                return true;
            }

            return !string.IsNullOrEmpty(instruction.TradeSide);
        }

        /// <summary>
        /// GPDX and dtrade are exempt. Otherwise a non-empty TargetAmt is used exclusively: it must
        /// parse as a double of at least 0, and a bad amount is not rescued by a valid TargetQty.
        /// Examples: Amt="", Qty="100" passes; Amt="abc", Qty="100" fails; Amt="0" passes.
        /// </summary>
        public static bool CheckInstructionAmount(UniversalInstruction instruction) {
            if (instruction.StrategyType == _GPDX_TypeKey || instruction.StrategyType == _DTrade_TypeKey) {
                return true;
            }

            if (!string.IsNullOrEmpty(instruction.TargetAmt)) {
                var ouput = 0.0;
                if (double.TryParse(instruction.TargetAmt, out ouput)) {
                    return ouput >= 0;
                }
            } else {
                var output = 0L;
                if (!string.IsNullOrEmpty(instruction.TargetQty) && long.TryParse(instruction.TargetQty, out output)) {
                    return output >= 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks that the type is known and authorized. For "sp", a non-buy side is checked
        /// against Sell_ScanOrder privileges, which may differ from the buy privileges. For
        /// "dtrade", the privileges come from the T0 type named by AlgoType; a missing AlgoType
        /// becomes an empty key that is not in the map, so the result is false.
        /// </summary>
        public static bool CheckInstructionType(UniversalInstruction instruction) {
            if (!string.IsNullOrEmpty(instruction.StrategyType) && _StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                var type = _StrategyTypeMap[instruction.StrategyType];
                if (instruction.StrategyType == _SP_TypeKey && !WHelper.IsBuyTradeSide(instruction.TradeSide)) {
                    type = StrategyType.Sell_ScanOrder;
                }

                var priv = new StrategyPrivileges(type);
                return priv.IsVisible && priv.IsEnable;
            } else if (instruction.StrategyType == _DTrade_TypeKey) {
                // 日内算法的type标识与algoID相关
                var dicParam = ToDictionary(instruction.Param);
                var algoTye = dicParam.GetValueOrDefault(_DTrade_AlgoType, string.Empty);
                if (!_T0StrategyTypeMap.ContainsKey(algoTye)) {
                    return false;
                }
                var priv = new StrategyPrivileges(_T0StrategyTypeMap[algoTye]);
                return priv.IsVisible && priv.IsEnable;
            }

            return false;
        }

        /// <summary>
        /// Routes Param to the validator for its strategy type. For dtrade, the T0 privileges are
        /// checked before CheckDTradeParam. An empty StrategyType fails both conditions and returns
        /// false.
        /// </summary>
        public static bool CheckInstructionParam(UniversalInstruction instruction) {
            if (!string.IsNullOrEmpty(instruction.StrategyType) && _DTrade_TypeKey != instruction.StrategyType) {
                if (!_StrategyTypeMap.ContainsKey(instruction.StrategyType)) {
                    return false;
                }

                switch (_StrategyTypeMap[instruction.StrategyType]) {
                    case StrategyType.Alog:
                        return CheckAlgoParam(instruction.Param);
                    case StrategyType.Buy_ScanOrder:
                    case StrategyType.Sell_ScanOrder:
                        return CheckSPParam(instruction.Param);
                    case StrategyType.SingleOrder:
                        return CheckSingleOrderStrategyParam(instruction.Param);
                    case StrategyType.GPDX:
                        return CheckGPDXParam(instruction.Param);
                    case StrategyType.VolT02:
                        return CheckVolT02Param(instruction.Param);
                }
            } else if (_DTrade_TypeKey == instruction.StrategyType){
                var dicParam = ToDictionary(instruction.Param);
                var algoId = dicParam.GetValueOrDefault(_DTrade_AlgoType, string.Empty);
                if (!_T0StrategyTypeMap.ContainsKey(algoId)) {
                    return false;
                }

                var priv = new StrategyPrivileges(_T0StrategyTypeMap[algoId]);
                if (!priv.IsVisible || !priv.IsEnable) {
                    return false;
                }
                return CheckDTradeParam(instruction.Param);
            }

            return false;
        }

        /// <summary>
        /// 检查账户类型和合约是否匹配
        /// </summary>
        public static bool CheckAccountAndSymbolConsistency(UniversalInstruction instruction) {
            return WHelper.CheckAccountAndSymbolConsistency(instruction.AcctType, instruction.SymbolFull);
        }

        /// <summary>
        /// CheckInstructionType runs first, so an unknown or unauthorized type fails before any
        /// field is parsed. A VolT02 instruction is judged on Param alone, because its legs carry
        /// the accounts and symbols. Other types must pass every field check; &amp;&amp; stops at
        /// the first failure.
        /// </summary>
        public static bool CheckInstructionValide(UniversalInstruction instruction) {
            if (CheckInstructionType(instruction)) {
                if (instruction.StrategyType == _VolT02_TypeKey) {
                    return CheckInstructionParam(instruction);
                } else {
                    return CheckInstructionAccount(instruction)
                       && CheckInstructionSymbol(instruction)
                       && CheckInstructionTradeSide(instruction)
                       && CheckInstructionAmount(instruction)
                       && CheckInstructionParam(instruction);
                }
            }

            return false;
        }

        /// <summary>
        /// Rewrites the type in place: an "algo" instruction whose AlgoType is "VolT0V2" becomes a
        /// VolT02 instruction. Without this call the instruction stays on the algo path and is
        /// validated as an ordinary algorithm.
        /// </summary>
        public static void ConvertStrategyType(UniversalInstruction instruction) {
            if (instruction.StrategyType == _Algo_TypeKey) {
                var dicParam = ToDictionary(instruction.Param);
                if (dicParam.ContainsKey(_AlgoIDKey) && dicParam[_AlgoIDKey] == _VolT02_TypeKey) {
                    instruction.StrategyType = _VolT02_TypeKey;
                }
            }
        }

        /// <summary>
        /// Parses the Param format, with ';' between pairs and '=' between key and value, as in
        /// autoCancelSec=5;scanDepth=1. FromDictionary writes the same format back.
        /// </summary>
        public static Dictionary<string, string> ToDictionary(string paramValueString) {
            return WHelper.StringToDic(paramValueString, ";", "=");
        }

        public static string FromDictionary(Dictionary<string, string> dic) {
            return WHelper.DicToString(dic, ";", "=");
        }

        /// <summary>
        /// Each tuple holds a parameter key, a label, an example value and a remark. The algo and
        /// SP labels and remarks are resource keys, while the single-order ones are resolved text.
        /// GPDX and any other type return null.
        /// </summary>
        public static List<Tuple<string, string, string, string>> GetParamDescriptions(StrategyType type) {
            switch (type) {
                case StrategyType.Alog:
                    return GetAlgoParamDescriptions();
                case StrategyType.Buy_ScanOrder:
                case StrategyType.Sell_ScanOrder:
                    return GetSPParamDescriptions();
                case StrategyType.SingleOrder:
                    return GetSingleOrderParamDescriptions();
                case StrategyType.GPDX:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Converts the instance to an instruction, validates it with CheckInstructionValide, and
        /// on failure fills errMsg with the first non-empty field message. Only the algo, SP and
        /// single-order view models are supported. If validation fails but no field reports a
        /// message, errMsg ends up empty while the result is still false.
        /// </summary>
        public static bool CheckInstanceValide(StrategyInstanceViewModel instance, out string errMsg) {
            if (instance == null) {
                errMsg = ResourcesHelper.GetResource("Res_NullValue");
                return false;
            }

            UniversalInstruction inst = null;
            if (instance is Algo.AlgoInstanceViewModel) {
                inst = FromAlgoInstance(instance as Algo.AlgoInstanceViewModel);
            } else if (instance is SPViewModel) {
                inst = FromSPInstance(instance as SPViewModel);
            } else if (instance is SingleOrderStrategyInstanceViewModel) {
                inst = FromSingleOrderInstance(instance as SingleOrderStrategyInstanceViewModel);
            }

            if (inst == null) {
                errMsg = ResourcesHelper.GetResource("Res_UnsupportedPolicyType");
                return false;
            }

            if (!CheckInstructionValide(inst)) {
                string res = string.Empty;
                // Enum.GetValues returns values sorted by their numeric value, so that order
                // decides which field's message wins. Each description is passed through
                // GetResource to resolve resource keys.
                foreach (UniversalInstructionFields field in Enum.GetValues(typeof(UniversalInstructionFields))) {
                    res = ResourcesHelper.GetResource(GetErrorDescription(field, inst));
                    if (!string.IsNullOrEmpty(res)) {
                        break;
                    }
                }
                errMsg = res;
                return false;
            }

            errMsg = string.Empty;
            return true;
        }

        /// <summary>
        /// Copies the shared identity fields from instruction to instance. SourceID flows this way
        /// only; the reverse copy below leaves it out. ParentInstanceID and the targets are handled
        /// by each To... method.
        /// </summary>
        public static void CopyBaseInfoFromInstructionToInstance(StrategyInstanceViewModel instance, UniversalInstruction instruction) {
            if (instance == null || instruction == null) {
                return;
            }

            instance.Account = instruction.Account;
            instance.AccountType = instruction.AcctType;
            instance.SymbolFull = instruction.SymbolFull;
            instance.TradeSide = instruction.TradeSide;
            instance.SourceGroup = instruction.SourceGroup;
            instance.SourceID = instruction.SourceID;
            instance.SourceChannel = instruction.SourceChannel;
        }

        /// <summary>
        /// The reverse copy, used by the From... converters. StockAcct, targets and parameters are
        /// set by the caller afterward.
        /// </summary>
        public static void CopyBaseInfoFromInstanceToInstruction(UniversalInstruction instruction, StrategyInstanceViewModel instance) {
            if (instance == null || instruction == null) {
                return;
            }

            instruction.Account = instance.Account;
            instruction.AcctType = instance.AccountType;
            instruction.SymbolFull = instance.SymbolFull;
            instruction.TradeSide = instance.TradeSide;
            instruction.SourceGroup = instance.SourceGroup;
            instruction.SourceChannel = instance.SourceChannel;
        }

        /// <summary>
        /// Uses the same type tests as CheckInstanceValide; any other instance type gives null.
        /// </summary>
        public static UniversalInstruction FromInstance(StrategyInstanceViewModel instance) {
            if (instance == null) {
                return null;
            }

            if (instance is Algo.AlgoInstanceViewModel) {
                return FromAlgoInstance(instance as Algo.AlgoInstanceViewModel);
            } else if (instance is SPViewModel) {
                return FromSPInstance(instance as SPViewModel);
            } else if (instance is SingleOrderStrategyInstanceViewModel) {
                return FromSingleOrderInstance(instance as SingleOrderStrategyInstanceViewModel);
            }

            return null;
        }

        #region Algo

        /// <summary>
        /// 检查未知参数
        /// </summary>
        private static List<string> CheckUndefinedParam(IList<BaseAlgoParam> paramList, Dictionary<string, string> mapInputParam) {
            if (paramList == null || mapInputParam == null) {
                return null;
            }

            var listInputParam = paramList.Select(x => x.ParamName).ToList();
            var undefinedParam = mapInputParam.Keys.ToList().Except(listInputParam).ToList();
            undefinedParam.Remove(_AlgoIDKey);
            undefinedParam.Remove(_Algo_HedgeFlagKey);
            undefinedParam.Remove(_Algo_StockAcctKey);
            return undefinedParam;
        }

        /// <summary>
        /// 获取无效参数
        /// </summary>
        private static Dictionary<string, string> GetInvalidAlgoParam(IList<BaseAlgoParam> paramList, Dictionary<string, string> mapInputParam) {
            var retDic = new Dictionary<string, string>();
            foreach (var input in mapInputParam) {
                if (input.Key == _AlgoIDKey) {
                    continue;
                }

                var param = paramList.FirstOrDefault(x => x.ParamName == input.Key);
                if (param != null) {
                    if (!param.IsStringValueValide(input.Value)) {
                        retDic[input.Key] = input.Value;
                        continue;
                    }
                }
            }
            return retDic;
        }

        /// <summary>
        /// The boolean twin of GetAlgoParamErrorDescription, with the same steps in the same order:
        /// AlgoType present, algorithm found, algorithm authorized, no unknown keys, no invalid
        /// values.
        /// </summary>
        private static bool CheckAlgoParam(string param) {
            var dicParam = ToDictionary(param);

            if (!dicParam.ContainsKey(_AlgoIDKey)) {
                return false;
            }

            var modelInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(dicParam[_AlgoIDKey]);
            if (modelInfo == null) {
                return false;
            }

            if (!IsAlgoIDValide(dicParam[_AlgoIDKey])) {
                return false;
            }

            var paramList = new System.Collections.ObjectModel.ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(modelInfo.Key));
            var undefinedParam = CheckUndefinedParam(paramList, dicParam);
            if (undefinedParam != null && undefinedParam.Count > 0) {
                return false;
            }

            var invalideParam = GetInvalidAlgoParam(paramList, dicParam);
            if (invalideParam != null && invalideParam.Count > 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an algo parameter view model from the dictionary. With subAlgoId present and
        /// AlgoType "VolT0V2", the sub-algorithm is selected and account-type defaults are skipped.
        /// Otherwise AlgoType is selected and, when acctType is given, defaults are applied before
        /// any explicit value, so explicit values win. It returns null when AlgoType is missing or
        /// the selection produced no InputParam.
        /// </summary>
        private static AlgoParamViewModel DicToAlgoParam(Dictionary<string, string> mapInputParam, string acctType = "") {
            if (mapInputParam == null || !mapInputParam.ContainsKey(_AlgoIDKey))
                return null;

            var param = new AlgoParamViewModel();
            if (mapInputParam.ContainsKey(_SubAlgoIdKey) && mapInputParam[_AlgoIDKey] == _VolT02_TypeKey) {
                param.SelectAlgoByID(mapInputParam[_SubAlgoIdKey], false);
            } else {
                param.SelectAlgoByID(mapInputParam[_AlgoIDKey], false);
                // 设置默认值
                if (!acctType.IsNullOrEmptyOrWhiteSpace()) {
                    AlgoHelper.SetAlgoParamByAcctType(acctType, param);
                }
            }

            if (param.InputParam == null) {
                return null;
            }

            // Overwrites the StringValue of each input parameter whose name matches a dictionary
            // key. Keys the algorithm does not declare, and AlgoType itself, are ignored.
            foreach (var input in mapInputParam) {
                if (input.Key == _AlgoIDKey) {
                    continue;
                }

                var value = param.InputParam.FirstOrDefault(x => x.ParamName == input.Key);
                if (value != null) {
                    value.StringValue = input.Value;
                }
            }

            return param;
        }

        /// <summary>
        /// Parses the Param string and passes acctType through, so account-type defaults apply for
        /// a plain algo.
        /// </summary>
        public static AlgoParamViewModel ToAlgoParam(string instructionParam, string acctType = "") {
            return DicToAlgoParam(ToDictionary(instructionParam), acctType);
        }

        /// <summary>
        /// Writes AlgoType from the view model's AlgoId, then one entry per input parameter.
        /// Without a selected algorithm the result is an empty dictionary, and FromAlgoParam turns
        /// that into an empty Param string.
        /// </summary>
        public static Dictionary<string, string> DicFromAlgoParam(AlgoParamViewModel algoParam) {
            var dic = new Dictionary<string, string>();
            if (algoParam != null && algoParam.SelectedAlgoItem != null) {
                dic[UniversalUtils._AlgoIDKey] = algoParam.AlgoId;

                foreach (var param in algoParam.InputParam) {
                    dic[param.ParamName] = param.StringValue;
                }
            }

            return dic;
        }

        public static string FromAlgoParam(AlgoParamViewModel algoParam) {
            return FromDictionary(DicFromAlgoParam(algoParam));
        }

        /// <summary>
        /// The example values (TWAP, 093000, 144500, ...) are shown to users as sample input; the
        /// validators do not use them as defaults.
        /// </summary>
        private static List<Tuple<string, string, string, string>> GetAlgoParamDescriptions() {
            var ret = new List<Tuple<string, string, string, string>> {
                new Tuple<string, string, string, string>(UniversalUtils._AlgoIDKey, "Res_AlgoType", "TWAP", ""),
                new Tuple<string, string, string, string>("beginTime", "Res_StartTime", "093000", ""),
                new Tuple<string, string, string, string>("endTime", "Res_EndTime", "144500", ""),
                new Tuple<string, string, string, string>("limitPrice", "Res_LimitPrice", "0", "Res_PriceLimit0MeansNoPriceLimitTheDefaultIs0"),
                new Tuple<string, string, string, string>("participateRate", "Res_MarketParticipationRate", "0", "Res_MaximumMarketParticipationRateVolumeRatio0MeansUnlimitedThe"),
                new Tuple<string, string, string, string>("tradingStyle", "Res_TradingStyle", "1", "Res_TradingStyle0Tight1Normal2Wide")
            };

            return ret;
        }

        /// <summary>
        /// Exactly one target is set: TargetAmt, formatted with two decimals, when positive
        /// (12345.678 becomes "12345.68"), otherwise TargetQty. CheckInstructionAmount reads
        /// TargetAmt first, so this choice survives validation. hedgeFlag and stockAcct go into
        /// Param as tolerated extras, and StockAcct is also set on the instruction itself.
        /// </summary>
        public static UniversalInstruction FromAlgoInstance(Algo.AlgoInstanceViewModel instance) {
            if (instance == null) {
                return null;
            }

            UniversalInstruction dupping = new UniversalInstruction();
            CopyBaseInfoFromInstanceToInstruction(dupping, instance);
            if (instance.TargetAmt > 0) {
                dupping.TargetAmt = instance.TargetAmt.ToString("f2");
            } else {
                dupping.TargetQty = instance.TargetQty.ToString();
            }
            dupping.StrategyType = GetInstructionTypeKey(instance.StrategyType);
            var dicParam = UniversalUtils.DicFromAlgoParam(instance.AlgoParam);
            if (!string.IsNullOrEmpty(instance.HedgeFlag)) {
                dicParam[UniversalUtils._Algo_HedgeFlagKey] = instance.HedgeFlag;
            }
            if (!string.IsNullOrEmpty(instance.StockAcct)) {
                dicParam[UniversalUtils._Algo_StockAcctKey] = instance.StockAcct;
            }
            dupping.Param = UniversalUtils.FromDictionary(dicParam);
            dupping.StockAcct = instance.StockAcct;
            return dupping;
        }

        /// <summary>
        /// Rebuilds an algo instance from an instruction. A non-empty TargetAmt is used instead of
        /// TargetQty, matching CheckInstructionAmount. The parameters are built with the
        /// instruction's AcctType, so account-type defaults fill anything the Param string leaves
        /// out.
        /// </summary>
        public static Algo.AlgoInstanceViewModel ToAlgoInstance(UniversalInstruction instruction) {
            if (instruction == null) {
                return null;
            }

            Algo.AlgoInstanceViewModel ret = new Algo.AlgoInstanceViewModel();
            CopyBaseInfoFromInstructionToInstance(ret, instruction);
            if (!string.IsNullOrEmpty(instruction.TargetAmt)) {
                ret.TargetAmt = instruction.TargetAmt.ToDouble(-1);
            } else {
                ret.TargetQty = instruction.TargetQty.ToLong();
            }
            var paramDic = ToDictionary(instruction.Param);
            if (paramDic != null && paramDic.ContainsKey(_Algo_HedgeFlagKey)) {
                ret.HedgeFlag = paramDic[_Algo_HedgeFlagKey];
            }
            if (paramDic != null && paramDic.ContainsKey(_Algo_StockAcctKey)) {
                ret.StockAcct = paramDic[_Algo_StockAcctKey];
            }
            ret.AlgoParam = DicToAlgoParam(paramDic, instruction.AcctType);
            return ret;
        }
        #endregion

        #region SP
        /// <summary>
        /// The four required keys must parse: autoCancelSec, scanDepth and lowestTradeInterval as
        /// ints, sdRatio as a double. priceLimitValue may be absent or empty, but if it has text
        /// that text must be a double. For example,
        /// "autoCancelSec=5;scanDepth=1;sdRatio=0.5;lowestTradeInterval=5" passes, and adding
        /// "priceLimitValue=abc" fails.
        /// </summary>
        public static bool CheckSPParam(string param) {
            var dicParam = ToDictionary(param);

            if (dicParam.ContainsKey(_SP_AutoCancelSecKey) && dicParam.ContainsKey(_SP_ScanDepthKey) && dicParam.ContainsKey(_SP_SPBLKey) && dicParam.ContainsKey(_SP_SPPLKey)) {
                bool flag = dicParam[UniversalUtils._SP_AutoCancelSecKey].IsInt() && dicParam[UniversalUtils._SP_ScanDepthKey].IsInt() && dicParam[UniversalUtils._SP_SPBLKey].IsDouble() && dicParam[UniversalUtils._SP_SPPLKey].IsInt();
                return dicParam.ContainsKey(_SP_SPLimitPriceKey) ? flag && (string.IsNullOrEmpty(dicParam[_SP_SPLimitPriceKey]) || dicParam[_SP_SPLimitPriceKey].IsDouble()) : flag;
            }

            return false;
        }

        /// <summary>
        /// Starts from the defaults of a new SPParam of the given type and overwrites only the keys
        /// present. An empty priceLimitValue keeps the default limit price.
        /// </summary>
        private static SPParam DicToSPParam(Dictionary<string, string> paramMap, SPParamType type) {
            if (paramMap == null) {
                return null;
            }

            SPParam param = new SPParam(type);
            if (paramMap.ContainsKey(_SP_SPLimitPriceKey) && !string.IsNullOrEmpty(paramMap[_SP_SPLimitPriceKey])) {
                param.SPLimitPrice = paramMap[_SP_SPLimitPriceKey].ToDouble(-1);
            }
            if (paramMap.ContainsKey(_SP_ScanDepthKey)) {
                param.SPPKValue = paramMap[_SP_ScanDepthKey].ToInt(-1);
            }
            if (paramMap.ContainsKey(_SP_SPBLKey)) {
                param.SPBL = paramMap[_SP_SPBLKey].ToDouble(-1);
            }
            if (paramMap.ContainsKey(_SP_SPPLKey)) {
                param.SPPL = paramMap[_SP_SPPLKey].ToInt(-1);
            }
            if (paramMap.ContainsKey(_SP_AutoCancelSecKey)) {
                param.AutoCancelSec = paramMap[_SP_AutoCancelSecKey].ToInt(-1);
            }
            if (paramMap.ContainsKey(_SP_PriceRangeVolsKey)) {
                param.PriceRangeVolsString = paramMap[_SP_PriceRangeVolsKey];
            }

            return param;
        }

        /// <summary>
        /// The limit price is written only when it is not NaN, so NaN acts as "no limit" and
        /// round-trips as an absent key. The other five keys are always written.
        /// </summary>
        public static Dictionary<string, string> DicFromSPParam(SPParam param) {
            var retDic = new Dictionary<string, string>();
            if (param == null) {
                return retDic;
            }

            if (!double.IsNaN(param.SPLimitPrice)) {
                retDic[_SP_SPLimitPriceKey] = param.SPLimitPrice.ToString();
            }
            retDic[_SP_ScanDepthKey] = param.SPPKValue.ToString();
            retDic[_SP_SPBLKey] = param.SPBL.ToString();
            retDic[_SP_SPPLKey] = param.SPPL.ToString();
            retDic[_SP_AutoCancelSecKey] = param.AutoCancelSec.ToString();
            retDic[_SP_PriceRangeVolsKey] = param.PriceRangeVolsString;
            return retDic;
        }

        public static SPParam ToSPParam(string instructionParam, SPParamType type) {
            return DicToSPParam(ToDictionary(instructionParam), type);
        }

        public static string FromSPParam(SPParam param) {
            return FromDictionary(DicFromSPParam(param));
        }

        private static List<Tuple<string, string, string, string>> GetSPParamDescriptions() {
            var ret = new List<Tuple<string, string, string, string>> {
                new Tuple<string, string, string, string>(UniversalUtils._SP_AutoCancelSecKey, "Res_TimeOfOrderCancellationSecond", "5", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SP_ScanDepthKey, "Res_CleaningDiscOpening", "1", "Res_WhenBuying1RepresentsSelling12RepresentsSelling2AndSoOnWhen"),
                new Tuple<string, string, string, string>(UniversalUtils._SP_SPBLKey, "Res_ScanningRatio", "0.5", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SP_SPPLKey, "Res_DiskScanningFrequencySEC", "5", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SP_SPLimitPriceKey, "Res_HighestLowestPrice", "", "Res_BuyMeansTheHighestPriceHigherThanTheHighestPriceWillNotBuySell")
            };

            return ret;
        }

        /// <summary>
        /// GetInstructionTypeKey folds a sell scan order to "sp". The direction survives in
        /// TradeSide, and ToSPInstance and GetInstructionType use it to pick the variant again.
        /// </summary>
        public static UniversalInstruction FromSPInstance(SPViewModel instance) {
            if (instance == null) {
                return null;
            }

            UniversalInstruction dupping = new UniversalInstruction();
            CopyBaseInfoFromInstanceToInstruction(dupping, instance);
            dupping.TargetQty = instance.TargetQty.ToString();
            dupping.StrategyType = GetInstructionTypeKey(instance.StrategyType);
            dupping.Param = FromSPParam(instance.InputParam);
            return dupping;
        }

        /// <summary>
        /// The trade side decides the concrete class: a buy side gives SPMRViewModel, anything else
        /// gives SPMCViewModel. The parameters are parsed for that instance's own ParamType and
        /// then copied onto its InputParam.
        /// </summary>
        public static SPViewModel ToSPInstance(UniversalInstruction instruction) {
            if (instruction == null) {
                return null;
            }

            SPViewModel ret = null;
            if (WHelper.IsBuyTradeSide(instruction.TradeSide)) {
                ret = new SPMRViewModel();
            } else {
                ret = new SPMCViewModel();
            }
            CopyBaseInfoFromInstructionToInstance(ret, instruction);
            ret.ParentInstanceID = instruction.ParentInstanceID;
            ret.TargetQty = instruction.TargetQty.ToInt();
            ToSPParam(instruction.Param, ret.InputParam.ParamType).CopyTo(ret.InputParam);
            return ret;
        }
        #endregion

        #region SingleOrderParam
        /// <summary>
        /// Lists the four required single-order keys that are absent, in a fixed order. An empty
        /// list means all are present.
        /// </summary>
        private static List<string> GetMissingSingleOrderStrategyParam(Dictionary<string, string> paramMap) {
            List<string> missKey = new List<string>();
            if (!paramMap.ContainsKey(_SingleOrder_PriceTypeKey)) {
                missKey.Add(_SingleOrder_PriceTypeKey);
            }
            if (!paramMap.ContainsKey(_SingleOrder_ReplacePriceTypeKey)) {
                missKey.Add(_SingleOrder_ReplacePriceTypeKey);
            }
            if (!paramMap.ContainsKey(_SingleOrder_AutoCancelTimeKey)) {
                missKey.Add(_SingleOrder_AutoCancelTimeKey);
            }
            if (!paramMap.ContainsKey(_SingleOrder_MaxReplaceCountKey)) {
                missKey.Add(_SingleOrder_MaxReplaceCountKey);
            }
            return missKey;
        }

        /// <summary>
        /// Collects each present value that breaks its rule. Price types must be non-empty. Tick
        /// counts must be ints and offset ratios non-NaN doubles, each only when non-empty.
        /// autoCancelTime must be an int above 0 and maxReplaceCount an int of at least 0.
        /// confidence must lie strictly between 0 and 1, and scanDepth in 1..10.
        /// </summary>
        private static Dictionary<string, string> GetInvalideSingleOrderStrategyParam(Dictionary<string, string> paramMap) {
            Dictionary<string, string> errValue = new Dictionary<string, string>();

            if (paramMap.ContainsKey(_SingleOrder_PriceTypeKey) && string.IsNullOrEmpty(paramMap[_SingleOrder_PriceTypeKey])) {
                errValue[_SingleOrder_PriceTypeKey] = paramMap[_SingleOrder_PriceTypeKey];
            }

            if (paramMap.ContainsKey(_SingleOrder_PriceTicksKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_PriceTicksKey])) {
                if (!paramMap[_SingleOrder_PriceTicksKey].IsInt()) {
                    errValue[_SingleOrder_PriceTicksKey] = paramMap[_SingleOrder_PriceTicksKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_PriceOffsetPercentKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_PriceOffsetPercentKey])) {
                if (!paramMap[_SingleOrder_PriceOffsetPercentKey].IsDoubleNotNaN()) {
                    errValue[_SingleOrder_PriceOffsetPercentKey] = paramMap[_SingleOrder_PriceOffsetPercentKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_ReplacePriceTypeKey) && string.IsNullOrEmpty(paramMap[_SingleOrder_ReplacePriceTypeKey])) {
                errValue[_SingleOrder_ReplacePriceTypeKey] = paramMap[_SingleOrder_ReplacePriceTypeKey];
            }

            if (paramMap.ContainsKey(_SingleOrder_ReplacePriceTicksKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_ReplacePriceTicksKey])) {
                if (!paramMap[_SingleOrder_ReplacePriceTicksKey].IsInt()) {
                    errValue[_SingleOrder_ReplacePriceTicksKey] = paramMap[_SingleOrder_ReplacePriceTicksKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_ReplacePriceoffsetPercentKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_ReplacePriceoffsetPercentKey])) {
                if (!paramMap[_SingleOrder_ReplacePriceoffsetPercentKey].IsDoubleNotNaN()) {
                    errValue[_SingleOrder_ReplacePriceoffsetPercentKey] = paramMap[_SingleOrder_ReplacePriceoffsetPercentKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_OrderPriceKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_OrderPriceKey])) {
                if (!paramMap[_SingleOrder_OrderPriceKey].IsDouble()) {
                    errValue[_SingleOrder_OrderPriceKey] = paramMap[_SingleOrder_OrderPriceKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_AutoCancelTimeKey)) {
                // Both conditions must hold: "0" and "-3" fail through the second test, and "abc"
                // fails through IsInt.
                if (!paramMap[_SingleOrder_AutoCancelTimeKey].IsInt() || paramMap[_SingleOrder_AutoCancelTimeKey].ToInt(-1) <= 0) {
                    errValue[_SingleOrder_AutoCancelTimeKey] = paramMap[_SingleOrder_AutoCancelTimeKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_MaxReplaceCountKey)) {
                if (!paramMap[_SingleOrder_MaxReplaceCountKey].IsInt() || paramMap[_SingleOrder_MaxReplaceCountKey].ToInt(-1) < 0) {
                    errValue[_SingleOrder_MaxReplaceCountKey] = paramMap[_SingleOrder_MaxReplaceCountKey];
                }
            }

            if (paramMap.ContainsKey((_SingleOrder_ConfidenceKey))) {
                // Comparisons with NaN are false, so the negated tests also reject NaN. 0.5
                // passes, while 0 and 1 both fail because the bounds are exclusive.
                double val = paramMap[_SingleOrder_ConfidenceKey].ToDouble();
                if (double.IsNaN(val) || !(val > 0) || !(val < 1)) {
                    errValue[_SingleOrder_ConfidenceKey] = paramMap[_SingleOrder_ConfidenceKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_ScanDepthKey)) {
                // Only the range is tested here, on the value returned by ToInt(). 1 and 10 pass;
                // 0 and 11 fail.
                int val = paramMap[_SingleOrder_ScanDepthKey].ToInt();
                if (val <= 0 || val > 10) {
                    errValue[_SingleOrder_ScanDepthKey] = paramMap[_SingleOrder_ScanDepthKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_CallAuctionLimitRatioKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_CallAuctionLimitRatioKey])) {
                if (!paramMap[_SingleOrder_CallAuctionLimitRatioKey].IsDoubleNotNaN()) {
                    errValue[_SingleOrder_CallAuctionLimitRatioKey] = paramMap[_SingleOrder_CallAuctionLimitRatioKey];
                }
            }

            if (paramMap.ContainsKey(_SingleOrder_ContinuousAuctionLimitRatioKey) && !string.IsNullOrEmpty(paramMap[_SingleOrder_ContinuousAuctionLimitRatioKey])) {
                if (!paramMap[_SingleOrder_ContinuousAuctionLimitRatioKey].IsDoubleNotNaN()) {
                    errValue[_SingleOrder_ContinuousAuctionLimitRatioKey] = paramMap[_SingleOrder_ContinuousAuctionLimitRatioKey];
                }
            }

            return errValue;
        }

        /// <summary>
        /// The boolean twin of GetSingleOrderStrategyParamErrorDescription: missing keys first,
        /// then invalid values.
        /// </summary>
        public static bool CheckSingleOrderStrategyParam(string param) {
            var dicParam = ToDictionary(param);

            var missing = GetMissingSingleOrderStrategyParam(dicParam);
            if (missing != null && missing.Count > 0) {
                return false;
            }

            var errorValue = GetInvalideSingleOrderStrategyParam(dicParam);
            if (errorValue != null && errorValue.Count > 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills a new view model, assigning only values that parse, so a bad value leaves the
        /// model's default in place. The pending flag is true only for "true" in any letter case.
        /// Absent auction-ratio keys set the matching NotUse flag, so presence of the key alone
        /// switches the ratio on.
        /// </summary>
        private static SingleOrderStrategyParamViewModel DicToSingleOrderParam(Dictionary<string, string> paramMap) {
            if (paramMap == null) {
                return null;
            }

            SingleOrderStrategyParamViewModel param = new SingleOrderStrategyParamViewModel();
            if (paramMap.ContainsKey(_SingleOrder_OrderPriceKey) && paramMap[_SingleOrder_OrderPriceKey].IsDoubleNotNaN()) {
                param.OrderPrice = paramMap[_SingleOrder_OrderPriceKey].ToDouble(-1);
            }

            if (paramMap.ContainsKey(_SingleOrder_PriceTypeKey)) {
                param.PriceType = paramMap[_SingleOrder_PriceTypeKey];
            }

            if (paramMap.ContainsKey(_SingleOrder_ReplacePriceTypeKey)) {
                param.ReplacePriceType = paramMap[_SingleOrder_ReplacePriceTypeKey];
            }

            if (paramMap.ContainsKey(_SingleOrder_AutoCancelTimeKey) && paramMap[_SingleOrder_AutoCancelTimeKey].IsInt()) {
                param.AutoCancelSec = paramMap[_SingleOrder_AutoCancelTimeKey].ToInt(-1);
            }

            if (paramMap.ContainsKey(_SingleOrder_MaxReplaceCountKey) && paramMap[_SingleOrder_MaxReplaceCountKey].IsInt()) {
                param.NumReplace = paramMap[_SingleOrder_MaxReplaceCountKey].ToInt(-1);
            }

            if (paramMap.ContainsKey(_SingleOrder_PendingFlagKey)) {
                param.AllowPendingLastOrder = paramMap[_SingleOrder_PendingFlagKey].ToLower() == "true" ? true : false;
            } else {
                param.AllowPendingLastOrder = false;
            }

            if (paramMap.ContainsKey(_SingleOrder_ConfidenceKey) && paramMap[_SingleOrder_ConfidenceKey].IsDoubleNotNaN()) {
                param.DegreeOfConfidence = paramMap[_SingleOrder_ConfidenceKey].ToDouble(-1);
            }

            if (paramMap.ContainsKey(_SingleOrder_ScanDepthKey)) {
                param.SPPK = paramMap[_SingleOrder_ScanDepthKey];
            }

            
            if (paramMap.ContainsKey(_SingleOrder_CallAuctionLimitRatioKey) && paramMap[_SingleOrder_CallAuctionLimitRatioKey].IsDoubleNotNaN()) {
                param.CallAuctionLimitRatio = paramMap[_SingleOrder_CallAuctionLimitRatioKey].ToDouble(-1);
            }

            if (paramMap.ContainsKey(_SingleOrder_ContinuousAuctionLimitRatioKey) && paramMap[_SingleOrder_ContinuousAuctionLimitRatioKey].IsDoubleNotNaN()) {
                param.ContinuousAuctionLimitRatio = paramMap[_SingleOrder_ContinuousAuctionLimitRatioKey].ToDouble(-1);
            }

            param.NotUseCallAuctionLimitRatio = !paramMap.ContainsKey(_SingleOrder_CallAuctionLimitRatioKey);
            param.NotUseContinuousAuctionLimitRatio = !paramMap.ContainsKey(_SingleOrder_ContinuousAuctionLimitRatioKey);
            
            // Presence of the ticks key alone selects tick mode, even if the value does not parse.
            // The offset percent is used only when there is no ticks key and the ratio parses.
            // With neither key, IsTicks keeps its default. DicFromSingleOrderParam writes exactly
            // one of the two keys, so a round trip keeps the mode.
            if (paramMap.ContainsKey(_SingleOrder_PriceTicksKey)) {
                param.PriceTicks = paramMap[_SingleOrder_PriceTicksKey].ToInt(-1);
                param.IsTicks = true;
                // IsTicks was just set to true, so this always stores 1.
                param.PriceParamIndex = param.IsTicks ? 1 : 0;
            } else if (paramMap.ContainsKey(_SingleOrder_PriceOffsetPercentKey) && paramMap[_SingleOrder_PriceOffsetPercentKey].IsDoubleNotNaN()) {
                param.PriceOffsetPercent = paramMap[_SingleOrder_PriceOffsetPercentKey].ToDouble(-1);
                param.IsTicks = false;
            }

            // The same selection as for the order price, applied to the replacement price fields.
            if (paramMap.ContainsKey(_SingleOrder_ReplacePriceTicksKey)) {
                param.ReplacePriceTicks = paramMap[_SingleOrder_ReplacePriceTicksKey].ToInt(-1);
                param.IsReplaceTicks = true;
                param.ReplacePriceParamIndex = param.IsReplaceTicks ? 1 : 0;
            } else if (paramMap.ContainsKey(_SingleOrder_ReplacePriceoffsetPercentKey) && paramMap[_SingleOrder_ReplacePriceoffsetPercentKey].IsDoubleNotNaN()) {
                param.ReplacePriceOffsetPercent = paramMap[_SingleOrder_ReplacePriceoffsetPercentKey].ToDouble(-1);
                param.IsReplaceTicks = false;
            }

            return param;
        }

        public static SingleOrderStrategyParamViewModel ToSingleOrderParam(string instructionParam) {
            return DicToSingleOrderParam(ToDictionary(instructionParam));
        }

        public static string FromSingleOrderParam(SingleOrderStrategyParamViewModel param) {
            return FromDictionary(DicFromSingleOrderParam(param));
        }

        /// <summary>
        /// orderPrice is written only when it is not NaN. Confidence, scan depth and the auction
        /// ratios are written only when IsNeedSPPK is set, and each ratio only when its NotUse flag
        /// is clear. Exactly one of ticks or ratio is written for each price, chosen by IsTicks and
        /// IsReplaceTicks.
        /// </summary>
        public static Dictionary<string, string> DicFromSingleOrderParam(SingleOrderStrategyParamViewModel param) {
            var retDic = new Dictionary<string, string>();
            if (param == null) {
                return retDic;
            }

            if (!double.IsNaN(param.OrderPrice)) {
                retDic[_SingleOrder_OrderPriceKey] = param.OrderPrice.ToString();
            }

            retDic[_SingleOrder_PriceTypeKey] = param.PriceType;
            retDic[_SingleOrder_ReplacePriceTypeKey] = param.ReplacePriceType;
            retDic[_SingleOrder_AutoCancelTimeKey] = param.AutoCancelSec.ToString();
            retDic[_SingleOrder_MaxReplaceCountKey] = param.NumReplace.ToString();
            retDic[_SingleOrder_PendingFlagKey] = param.AllowPendingLastOrder ? "true" : "false";
            if (param.IsNeedSPPK) {
                retDic[_SingleOrder_ConfidenceKey] = param.DegreeOfConfidence.ToString();
                retDic[_SingleOrder_ScanDepthKey] = param.SPPK ?? string.Empty;

                if (!param.NotUseCallAuctionLimitRatio) {
                    retDic[_SingleOrder_CallAuctionLimitRatioKey] = param.CallAuctionLimitRatio.ToString();
                }

                if (!param.NotUseContinuousAuctionLimitRatio) {
                    retDic[_SingleOrder_ContinuousAuctionLimitRatioKey] = param.ContinuousAuctionLimitRatio.ToString();
                }
            }

            if (param.IsTicks) {
                retDic[_SingleOrder_PriceTicksKey] = param.PriceTicks.ToString();
            } else {
                retDic[_SingleOrder_PriceOffsetPercentKey] = param.PriceOffsetPercent.ToString();
            }
            if (param.IsReplaceTicks) {
                retDic[_SingleOrder_ReplacePriceTicksKey] = param.ReplacePriceTicks.ToString();
            } else {
                retDic[_SingleOrder_ReplacePriceoffsetPercentKey] = param.ReplacePriceOffsetPercent.ToString();
            }

            return retDic;
        }

        /// <summary>
        /// spcashStatus is written as "1" or "0" only when ShowUseSpCash is set.
        /// ToSingleOrderInstance turns the key's presence back into ShowUseSpCash, so the option's
        /// visibility survives a round trip.
        /// </summary>
        public static UniversalInstruction FromSingleOrderInstance(SingleOrderStrategyInstanceViewModel instance) {
            if (instance == null) {
                return null;
            }

            UniversalInstruction dupping = new UniversalInstruction();
            CopyBaseInfoFromInstanceToInstruction(dupping, instance);
            dupping.TargetQty = instance.TargetQty.ToString();
            dupping.StrategyType = GetInstructionTypeKey(instance.StrategyType);
            var dicParam = DicFromSingleOrderParam(instance.Param);
            if (!string.IsNullOrEmpty(instance.HedgeFlag)) {
                dicParam[_SingleOrder_HedgeFlagKey] = instance.HedgeFlag;
            }
            if (instance.ShowUseSpCash) {
                dicParam["spcashStatus"] = instance.UseSpCash ? "1" : "0";
            }
            dupping.Param = FromDictionary(dicParam);
            dupping.StockAcct = instance.StockAcct;
            return dupping;
        }

        /// <summary>
        /// Rebuilds a single-order instance. hedgeFlag and spcashStatus are read from Param, and
        /// the parsed values are then copied onto the existing Param view model.
        /// </summary>
        public static SingleOrderStrategyInstanceViewModel ToSingleOrderInstance(UniversalInstruction instruction) {
            var ret = new SingleOrderStrategyInstanceViewModel();
            CopyBaseInfoFromInstructionToInstance(ret, instruction);
            ret.ParentInstanceID = instruction.ParentInstanceID;
            ret.TargetQty = instruction.TargetQty.ToInt();
            var paramDic = ToDictionary(instruction.Param);
            if (paramDic.ContainsKey(_SingleOrder_HedgeFlagKey)) {
                ret.HedgeFlag = paramDic[_SingleOrder_HedgeFlagKey];
            }
            if (paramDic.ContainsKey("spcashStatus")) {
                ret.ShowUseSpCash = true;
                ret.UseSpCash = paramDic["spcashStatus"] == "1";
            } else {
                ret.ShowUseSpCash = false;
            }
            DicToSingleOrderParam(paramDic).CopyTo(ret.Param);
            return ret;
        }

        private static List<Tuple<string, string, string, string>> GetSingleOrderParamDescriptions() {
            // These codes are paired by position with the '|'-separated localized labels. Zip
            // stops at the shorter list, and the pairs are joined as "code:label | code:label".
            // The result is used as the remark for both price-type rows.
            string[] keys = "1|2|3|4|5|8|9|10|11|12|13|14|15|16|17|18|22".Split("|".ToCharArray());
            string[] values = ResourcesHelper.GetResource(SingleOrderStrategyParamViewModelEx.OPTION_PRICE_TYPE_CN, null).Split("|".ToCharArray());
            var datas = keys.Zip(values, (f, s) => f + ":" + s);
            var desc = new StringBuilder();
            foreach (var item in datas) {
                if (desc.Length > 0) {
                    desc.Append(" | ");
                }
                desc.Append(item);
            }
            var ret = new List<Tuple<string, string, string, string>> {
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_OrderPriceKey, ResourcesHelper.GetResource("Res_Price_WeiTuoJiaGe", null), "16.5", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_PriceTypeKey, ResourcesHelper.GetResource("Res_OrderPriceType", null), "1", desc.ToString()),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_PriceTicksKey, ResourcesHelper.GetResource("Res_UpAndDownTicks", WordsType.Space) + "tick", "0", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_ReplacePriceTypeKey, ResourcesHelper.GetResource("Res_ReplenishmentPriceType", null), "1", desc.ToString()),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_ReplacePriceTicksKey, ResourcesHelper.GetResource("Res_UpAndDownTicks", WordsType.Space) + "tick", "0", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_AutoCancelTimeKey, ResourcesHelper.GetResource("Res_AutomaticCancellationTimeSeconds", null), "5", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_MaxReplaceCountKey, ResourcesHelper.GetResource("Res_WithdrawalTimes", null), "3", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_HedgeFlagKey, ResourcesHelper.GetResource("Res_FuturesHedgingMark", null), "", ""),
                new Tuple<string, string, string, string>(UniversalUtils._SingleOrder_PendingFlagKey, ResourcesHelper.GetResource("Res_IsItAllowedToEntrustTheBill", null), "false", "")
            };

            return ret;
        }
        #endregion

        #region gpdx
        /// <summary>
        /// All sixteen GPDX keys must be present, and twelve of them must parse as int or double.
        /// &amp;&amp; stops at the first missing key, so the indexers after the presence checks
        /// never see an absent key.
        /// </summary>
        private static bool CheckGPDXParam(string param) {
            var dicParam = ToDictionary(param);

            return dicParam.ContainsKey(_GPDX_SpreadThresholdKey) &&
                dicParam.ContainsKey(_GPDX_TrendReverseThresholdKey) &&
                dicParam.ContainsKey(_GPDX_EachOrderQtyKey) &&
                dicParam.ContainsKey(_GPDX_MaxUseEnableQty) &&
                dicParam.ContainsKey(_GPDX_MaxNetBuyQty) &&
                dicParam.ContainsKey(_GPDX_AutoCancelSec) &&
                dicParam.ContainsKey(_GPDX_ReplaceMaxCount) &&
                dicParam.ContainsKey(_GPDX_BeginTime) &&
                dicParam.ContainsKey(_GPDX_EndTime) &&
                dicParam.ContainsKey(_GPDX_EnableBalancePosition) &&
                dicParam.ContainsKey(_GPDX_MinSpreadDiff) &&
                dicParam.ContainsKey(_GPDX_CloseSpreadThreshold) &&
                dicParam.ContainsKey(_GPDX_StopClosePnl) &&
                dicParam.ContainsKey(_GPDX_StopOpenPosTime) &&
                dicParam.ContainsKey(_GPDX_BuyCostRate) &&
                dicParam.ContainsKey(_GPDX_SellCostRate) &&
                dicParam[_GPDX_SpreadThresholdKey].IsDouble() &&
                dicParam[_GPDX_TrendReverseThresholdKey].IsDouble() &&
                dicParam[_GPDX_EachOrderQtyKey].IsInt() &&
                dicParam[_GPDX_MaxUseEnableQty].IsInt() &&
                dicParam[_GPDX_MaxNetBuyQty].IsInt() &&
                dicParam[_GPDX_AutoCancelSec].IsInt() &&
                dicParam[_GPDX_ReplaceMaxCount].IsInt() &&
                dicParam[_GPDX_MinSpreadDiff].IsDouble() &&
                dicParam[_GPDX_CloseSpreadThreshold].IsDouble() &&
                dicParam[_GPDX_StopClosePnl].IsDouble() &&
                dicParam[_GPDX_BuyCostRate].IsDouble() &&
                dicParam[_GPDX_SellCostRate].IsDouble();
        }
        #endregion


        #region FutureMarketMake
        /// <summary>
        /// Times are written as HHmmss plus "000" for milliseconds: 09:30:15 becomes "093015000". A
        /// NaN cancel timeout is written as an empty string; everything else uses default ToString.
        /// </summary>
        public static Dictionary<string, string> ConvertFutureMarketMakeParamToDic(FutureMarketMakeParam param) {
            var retDic = new Dictionary<string, string>();
            if (param == null) {
                return retDic;
            }

            retDic[_FutureMarketMake_BeginAtOnceKey] = param.IsBeginAtOnce ? "true" : "false";
            retDic[_FutureMarketMake_StartTimeKey] = param.StartTime.ToString("HHmmss") + "000";
            retDic[_FutureMarketMake_EndTimeKey] = param.EndTime.ToString("HHmmss") + "000";
            retDic[_FutureMarketMake_TickSizeKey] = param.TickSize.ToString();
            retDic[_FutureMarketMake_MaxSingleLegVolKey] = param.MaxSingleLegVolume.ToString();
            retDic[_FutureMarketMake_OrderVolKey] = param.OrderVolume.ToString();
            retDic[_FutureMarketMake_CancelTimeout] = !double.IsNaN(param.CancelTimeOut) ? param.CancelTimeOut.ToString() : string.Empty;

            return retDic;
        }

        /// <summary>
        /// Overwrites only the fields whose keys are present and leaves the rest as they were. The
        /// time strings must match "HHmmssfff" exactly, or ParseExact throws FormatException. Since
        /// the format holds no date, the parsed DateTime falls on the current date.
        /// </summary>
        public static void FillToFutureMarketMakeParam(Dictionary<string, string> dic, FutureMarketMakeParam param) {
            if (dic == null || param == null) {
                return;
            }
            param.IsBeginAtOnce = dic.ContainsKey(_FutureMarketMake_BeginAtOnceKey) ? dic[_FutureMarketMake_BeginAtOnceKey] == "true" ? true : false : param.IsBeginAtOnce;
            param.StartTime = dic.ContainsKey(_FutureMarketMake_StartTimeKey) ? DateTime.ParseExact(dic[_FutureMarketMake_StartTimeKey], "HHmmssfff", System.Globalization.CultureInfo.InvariantCulture) : param.StartTime;
            param.EndTime = dic.ContainsKey(_FutureMarketMake_EndTimeKey) ? DateTime.ParseExact(dic[_FutureMarketMake_EndTimeKey], "HHmmssfff", System.Globalization.CultureInfo.InvariantCulture) : param.EndTime;
            param.TickSize = dic.ContainsKey(_FutureMarketMake_TickSizeKey) ? dic[_FutureMarketMake_TickSizeKey].ToDecimal(-1) : param.TickSize;
            param.MaxSingleLegVolume = (dic.ContainsKey(_FutureMarketMake_MaxSingleLegVolKey) ? dic[_FutureMarketMake_MaxSingleLegVolKey].ToInt(-1) : param.MaxSingleLegVolume);
            param.OrderVolume = dic.ContainsKey(_FutureMarketMake_OrderVolKey) ? dic[_FutureMarketMake_OrderVolKey].ToInt(-1) : param.OrderVolume;
            param.CancelTimeOut = dic.ContainsKey(_FutureMarketMake_CancelTimeout) ? dic[_FutureMarketMake_CancelTimeout].ToDouble(-1) : param.CancelTimeOut;
        }
        #endregion


        #region VolT02
        /// <summary>
        /// Lists the required VolT02 keys that are absent, all fourteen of them.
        /// </summary>
        private static List<string> GetMissingVolT02ParamStrategyParam(Dictionary<string, string> paramMap) {
            List<string> missKey = new List<string>();
            if (!paramMap.ContainsKey(_AcctTypeLongKey)) {
                missKey.Add(_AcctTypeLongKey);
            }
            if (!paramMap.ContainsKey(_AcctLongKey)) {
                missKey.Add(_AcctLongKey);
            }
            if (!paramMap.ContainsKey(_AcctTypeShortKey)) {
                missKey.Add(_AcctTypeShortKey);
            }
            if (!paramMap.ContainsKey(_AcctShortKey)) {
                missKey.Add(_AcctShortKey);
            }
            if (!paramMap.ContainsKey(_TradeSideLongKey)) {
                missKey.Add(_TradeSideLongKey);
            }
            if (!paramMap.ContainsKey(_TradeSideShortKey)) {
                missKey.Add(_TradeSideShortKey);
            }
            if (!paramMap.ContainsKey(_SymbolLongKey)) {
                missKey.Add(_SymbolLongKey);
            }
            if (!paramMap.ContainsKey(_SymbolShortKey)) {
                missKey.Add(_SymbolShortKey);
            }
            if (!paramMap.ContainsKey(_TargetAmtLongKey)) {
                missKey.Add(_TargetAmtLongKey);
            }
            if (!paramMap.ContainsKey(_TargetAmtShortKey)) {
                missKey.Add(_TargetAmtShortKey);
            }
            if (!paramMap.ContainsKey(_TargetQtyLongKey)) {
                missKey.Add(_TargetQtyLongKey);
            }
            if (!paramMap.ContainsKey(_TargetQtyShortKey)) {
                missKey.Add(_TargetQtyShortKey);
            }
            if (!paramMap.ContainsKey(_MaxNetAmtKey)) {
                missKey.Add(_MaxNetAmtKey);
            }
            if (!paramMap.ContainsKey(_SubAlgoIdKey)) {
                missKey.Add(_SubAlgoIdKey);
            }
            return missKey;
        }

        /// <summary>
        /// Flags blank values; a long side that is not a buy; a short side that is a buy; a leg
        /// with both amount and quantity blank; and target lists whose comma-separated count
        /// differs from the leg's symbol list. Several lookups below index keys directly, so
        /// callers run GetMissingVolT02ParamStrategyParam first and stop if anything is missing.
        /// </summary>
        private static Dictionary<string, string> GetInvalideVolT02StrategyParam(Dictionary<string, string> paramMap) {
            Dictionary<string, string> errValue = new Dictionary<string, string>();
            if (paramMap.ContainsKey(_AcctTypeLongKey) && paramMap[_AcctTypeLongKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_AcctTypeLongKey] = paramMap[_AcctTypeLongKey];
            }
            if (paramMap.ContainsKey(_AcctLongKey) && paramMap[_AcctLongKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_AcctLongKey] = paramMap[_AcctLongKey];
            }
            if (paramMap.ContainsKey(_AcctTypeShortKey) && paramMap[_AcctTypeShortKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_AcctTypeShortKey] = paramMap[_AcctTypeShortKey];
            }
            if (paramMap.ContainsKey(_AcctShortKey) && paramMap[_AcctShortKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_AcctShortKey] = paramMap[_AcctShortKey];
            }
            if (paramMap.ContainsKey(_SymbolLongKey) && paramMap[_SymbolLongKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_SymbolLongKey] = paramMap[_SymbolLongKey];
            }
            if (paramMap.ContainsKey(_SymbolShortKey) && paramMap[_SymbolShortKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_SymbolShortKey] = paramMap[_SymbolShortKey];
            }
            if (paramMap.ContainsKey(_TradeSideLongKey) && paramMap[_TradeSideLongKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_TradeSideLongKey] = paramMap[_TradeSideLongKey];
            }
            // The long leg must be a buy and the short leg, below, must not be. A blank side can
            // also fail this test, which then overwrites the same entry with the same value.
            if (paramMap.ContainsKey(_TradeSideLongKey) && !WHelper.IsBuyTradeSide(paramMap[_TradeSideLongKey])) {
                errValue[_TradeSideLongKey] = paramMap[_TradeSideLongKey];
            }

            if (paramMap.ContainsKey(_TradeSideShortKey) && paramMap[_TradeSideShortKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_TradeSideShortKey] = paramMap[_TradeSideShortKey];
            }
            if (paramMap.ContainsKey(_TradeSideShortKey) && WHelper.IsBuyTradeSide(paramMap[_TradeSideShortKey])) {
                errValue[_TradeSideShortKey] = paramMap[_TradeSideShortKey];
            }
            if (paramMap.ContainsKey(_TargetAmtLongKey) && paramMap[_TargetAmtLongKey].IsNullOrEmptyOrWhiteSpace()
                && paramMap.ContainsKey(_TargetQtyLongKey) && paramMap[_TargetQtyLongKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_TargetAmtLongKey] = paramMap[_TargetAmtLongKey];
                errValue[_TargetQtyLongKey] = paramMap[_TargetQtyLongKey];
            }
            if (paramMap.ContainsKey(_TargetAmtShortKey) && paramMap[_TargetAmtShortKey].IsNullOrEmptyOrWhiteSpace()
                && paramMap.ContainsKey(_TargetQtyShortKey) && paramMap[_TargetQtyShortKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_TargetAmtShortKey] = paramMap[_TargetAmtShortKey];
                errValue[_TargetQtyShortKey] = paramMap[_TargetQtyShortKey];
            }

            // Counts come from splitting on commas. For example, symbolLong "A,B,C" with
            // targetAmtLong "100,200" gives 3 against 2, and both keys are flagged.
            if (!paramMap[_TargetAmtLongKey].IsNullOrEmptyOrWhiteSpace()
                && paramMap[_SymbolLongKey].Split(',').Count() != paramMap[_TargetAmtLongKey].Split(',').Count()) {
                errValue[_TargetAmtLongKey] = paramMap[_TargetAmtLongKey];
                errValue[_SymbolLongKey] = paramMap[_SymbolLongKey];
            }

            if (!paramMap[_TargetQtyLongKey].IsNullOrEmptyOrWhiteSpace()
                && paramMap[_SymbolLongKey].Split(',').Count() != paramMap[_TargetQtyLongKey].Split(',').Count()) {
                errValue[_TargetQtyLongKey] = paramMap[_TargetQtyLongKey];
                errValue[_SymbolLongKey] = paramMap[_SymbolLongKey];
            }

            if (!paramMap[_TargetAmtShortKey].IsNullOrEmptyOrWhiteSpace()
                && paramMap[_SymbolShortKey].Split(',').Count() != paramMap[_TargetAmtShortKey].Split(',').Count()) {
                errValue[_TargetAmtShortKey] = paramMap[_TargetAmtShortKey];
                errValue[_SymbolShortKey] = paramMap[_SymbolShortKey];
            }

            if (!paramMap[_TargetQtyShortKey].IsNullOrEmptyOrWhiteSpace()
                && paramMap[_SymbolShortKey].Split(',').Count() != paramMap[_TargetQtyShortKey].Split(',').Count()) {
                errValue[_TargetQtyShortKey] = paramMap[_TargetQtyShortKey];
                errValue[_SymbolShortKey] = paramMap[_SymbolShortKey];
            }

            if (paramMap.ContainsKey(_MaxNetAmtKey) && paramMap[_MaxNetAmtKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_MaxNetAmtKey] = paramMap[_MaxNetAmtKey];
            }

            if (paramMap.ContainsKey(_SubAlgoIdKey) && paramMap[_SubAlgoIdKey].IsNullOrEmptyOrWhiteSpace()) {
                errValue[_SubAlgoIdKey] = paramMap[_SubAlgoIdKey];
            }
            return errValue;
        }

        /// <summary>
        /// Checks in this order: keys present, values well formed, sub-algorithm authorized, long
        /// account valid, short account valid, sub-algorithm found, then the input keys against the
        /// sub-algorithm's declared parameters. The account checks use the per-leg account and
        /// account-type pairs.
        /// </summary>
        private static bool CheckVolT02Param(string param) {
            var dicParam = ToDictionary(param);
            var missing = GetMissingVolT02ParamStrategyParam(dicParam);
            if (missing != null && missing.Count > 0) {
                return false;
            }

            var errorValue = GetInvalideVolT02StrategyParam(dicParam);
            if (errorValue != null && errorValue.Count > 0) {
                return false;
            }

            if (!IsAlgoIDValide(dicParam[_SubAlgoIdKey])) {
                return false;
            }

            if (!CATSAccountInfoAdapter.IsAccountValide(dicParam[UniversalUtils._AcctLongKey], dicParam[UniversalUtils._AcctTypeLongKey])) {
                return false;
            }

            if (!CATSAccountInfoAdapter.IsAccountValide(dicParam[UniversalUtils._AcctShortKey], dicParam[UniversalUtils._AcctTypeShortKey])) {
                return false;
            }

            var modelInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(dicParam[UniversalUtils._SubAlgoIdKey]);
            if (modelInfo == null) {
                return false;
            }

            if (!IsAlgoIDValide(dicParam[UniversalUtils._SubAlgoIdKey])) {
                return false;
            }

            // Loads the sub-algorithm's declared parameters. CheckUndefinedVolT02Param tolerates
            // the VolT02 keys on top of that list, while GetInvalidAlgoParam checks only declared
            // names.
            var paramList = new System.Collections.ObjectModel.ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(modelInfo.Key));
            var undefinedParam = CheckUndefinedVolT02Param(paramList, dicParam);
            if (undefinedParam != null && undefinedParam.Count > 0) {
                return false;
            }

            var invalideParam = GetInvalidAlgoParam(paramList, dicParam);
            if (invalideParam != null && invalideParam.Count > 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes no account type, so the algorithm's own defaults stay and no account-type
        /// defaults apply.
        /// </summary>
        public static AlgoParamViewModel ToAlgoParam(Dictionary<string, string> paramDic) {
            return DicToAlgoParam(paramDic);
        }

        /// <summary>
        /// Missing or malformed VolT02 keys produce only the generic message, without naming the
        /// keys. After that it requires AlgoType, reports an unknown sub-algorithm before an
        /// unauthorized one, and names the failing leg account with resolved text.
        /// </summary>
        private static string GetVolT02ParamErrorDescription(UniversalInstruction instruction) {
            var dicParam = ToDictionary(instruction.Param);
            var missing = GetMissingVolT02ParamStrategyParam(dicParam);
            if (missing != null && missing.Count > 0) {
                return _ParamError;
            }

            var errorValue = GetInvalideVolT02StrategyParam(dicParam);
            if (errorValue != null && errorValue.Count > 0) {
                return _ParamError;
            }

            if (!dicParam.ContainsKey(_AlgoIDKey)) {
                return _AlgoIDEmptyError;
            }

            var modelInfo = AlgoHelper.GetInstance().QueryAlgoInfoByID(dicParam[_SubAlgoIdKey]);
            if (modelInfo == null) {
                return _AlgoIDNotExistError;
            }

            if (!IsAlgoIDValide(dicParam[_SubAlgoIdKey])) {
                return _AlgoIDNotAuthError;
            }

            if (!CATSAccountInfoAdapter.IsAccountValide(dicParam[_AcctLongKey], dicParam[_AcctTypeLongKey])) {
                return ResourcesHelper.GetResource("Res_TheLongAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized");
            }

            if (!CATSAccountInfoAdapter.IsAccountValide(dicParam[_AcctShortKey], dicParam[_AcctTypeShortKey])) {
                return ResourcesHelper.GetResource("Res_TheShortAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized");
            }

            var paramList = new System.Collections.ObjectModel.ObservableCollection<BaseAlgoParam>(AlgoHelper.GetInstance().LoadBaseParam(modelInfo.Key));
            var undefinedParam = CheckUndefinedVolT02Param(paramList, dicParam);
            if (undefinedParam != null && undefinedParam.Count > 0) {
                return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterNamesAreIncorrect", WordsType.Colon | WordsType.Space)}{string.Join(",", undefinedParam)}";
            }

            var invalideParam = GetInvalidAlgoParam(paramList, dicParam);
            if (invalideParam != null && invalideParam.Count > 0) {
                return $"{ResourcesHelper.GetResource("Res_TheFollowingParameterValuesAreNotValidValues", WordsType.Colon | WordsType.Space)}{string.Join(",", invalideParam.Select(x => x.Key + "=" + x.Value))}";
            }

            return string.Empty;
        }

        /// <summary>
        /// 检查未知参数
        /// </summary>
        private static List<string> CheckUndefinedVolT02Param(IList<BaseAlgoParam> paramList, Dictionary<string, string> mapInputParam) {
            if (paramList == null || mapInputParam == null) {
                return null;
            }

            var listInputParam = paramList.Select(x => x.ParamName).ToList();
            var undefinedParam = mapInputParam.Keys.ToList().Except(listInputParam).ToList();
            undefinedParam.Remove(_AlgoIDKey);
            undefinedParam.Remove(_AcctTypeLongKey);
            undefinedParam.Remove(_AcctLongKey);
            undefinedParam.Remove(_AcctTypeShortKey);
            undefinedParam.Remove(_AcctShortKey);
            undefinedParam.Remove(_TradeSideLongKey);
            undefinedParam.Remove(_TradeSideShortKey);
            undefinedParam.Remove(_SymbolLongKey);
            undefinedParam.Remove(_SymbolShortKey);
            undefinedParam.Remove(_TargetAmtLongKey);
            undefinedParam.Remove(_TargetAmtShortKey);
            undefinedParam.Remove(_TargetQtyLongKey);
            undefinedParam.Remove(_TargetQtyShortKey);
            undefinedParam.Remove(_MaxNetAmtKey);
            undefinedParam.Remove(_SubAlgoIdKey);
            return undefinedParam;
        }
        #endregion

        #region StrategyStatusEx

        /// <summary>
        /// 统一策略状态
        /// </summary>
        public static int GetStrategyStatusEx(StrategyStatus strategyStatus, bool isPause, string message) {
            StrategyStatusEx ret = StrategyStatusEx.UnKnown;
            if (IsRunning(strategyStatus, isPause)) {
                ret = StrategyStatusEx.Running;
            } else if (IsPaused(strategyStatus, isPause)) {
                ret = StrategyStatusEx.Pause;
            } else if (IsCompleted(strategyStatus, message)) {
                ret = StrategyStatusEx.Complete;
            } else if (IsStopped(strategyStatus, message)) {
                ret = StrategyStatusEx.Stopped;
            } else if (IsRejected(strategyStatus, message)) {
                ret = StrategyStatusEx.Rejected;
            } else if (IsOverdue(strategyStatus, message)) {
                ret = StrategyStatusEx.Overdue;
            }
            return (int)ret;
        }

        public static bool IsRunning(StrategyStatus strategyStatus, bool isPause) {
            return strategyStatus != StrategyStatus.Stopped && !isPause;
        }

        public static bool IsPaused(StrategyStatus strategyStatus, bool isPause) {
            return strategyStatus != StrategyStatus.Stopped && isPause;
        }

        /// <summary>
        /// Case-insensitive substring tests that do not depend on order. For example, "Strategy
        /// stopped by itself, status=3" is complete, and the same text with "status=5" is rejected
        /// by IsRejected.
        /// </summary>
        public static bool IsCompleted(StrategyStatus strategyStatus, string message) {
            message = message.ToLower();
            return strategyStatus == StrategyStatus.Stopped
                && message.Contains("stopped")
                && message.Contains("by itself")
                && message.Contains("status=3");
        }

        /// <summary>
        /// Any stopped message containing "by external request" counts, whatever else it says.
        /// </summary>
        public static bool IsStopped(StrategyStatus strategyStatus, string message) {
            message = message.ToLower();
            return strategyStatus == StrategyStatus.Stopped
                && message.Contains("by external request");
        }

        public static bool IsRejected(StrategyStatus strategyStatus, string message) {
            message = message.ToLower();
            return strategyStatus == StrategyStatus.Stopped
                && message.Contains("stopped")
                && message.Contains("by itself")
                && message.Contains("status=5");
        }

        /// <summary>
        /// The catch-all for a stopped strategy: Overdue whenever none of the three message
        /// patterns match, including an empty message.
        /// </summary>
        public static bool IsOverdue(StrategyStatus strategyStatus, string message) {
            message = message.ToLower();
            return strategyStatus == StrategyStatus.Stopped
                && !IsCompleted(strategyStatus, message)
                && !IsStopped(strategyStatus, message)
                && !IsRejected(strategyStatus, message);
        }
        #endregion

        #region DTrade
        /// <summary>
        /// Applies the checks shared by every intraday algorithm (start and end present, a
        /// non-empty "symbol_" whitelist of at most 2000 entries, end at most 145500, start at
        /// least 90500, window of at least 15 minutes), then the keys required by the specific
        /// AlgoType. An AlgoType that matches no branch, or a missing AlgoType key, returns false.
        /// </summary>
        private static bool CheckDTradeParam(string param) {
            var dicParam = ToDictionary(param);
            if (dicParam.ContainsKey(_DTrade_AlgoType)) {
                bool keyFlag = false;
                // Computed before the presence checks, so absent times reach ToDateTime as null.
                // keyFlag still fails in that case, because it requires both keys.
                var timespan = dicParam.GetValueOrDefault(_DTrade_EndTime).ToDateTime() - dicParam.GetValueOrDefault(_DTrade_StartTime).ToDateTime();
                // The same whitelist count as the 2000 limit in GetErrorDescription. Here a count
                // of 0 also fails keyFlag.
                var cnt = dicParam.Where(kvp => kvp.Key.StartsWith(_DTrade_Symbol)).ToList().Count;
                if (dicParam.ContainsKey(_DTrade_StartTime) &&
                    dicParam.ContainsKey(_DTrade_EndTime) &&
                    dicParam.Keys.Any(key => key.StartsWith(_DTrade_Symbol, StringComparison.Ordinal)) &&
                    dicParam[_DTrade_EndTime].ToInt() <= 145500 &&
                    timespan.TotalMinutes >= 15 &&
                    cnt > 0 && cnt <= 2000 &&
                    dicParam[_DTrade_StartTime].ToInt() >= 90500
                ) {
                    keyFlag = true;
                }
                if (CATSGYT0Adapter.HXT0_AlgoID == dicParam[_DTrade_AlgoType] ||
                    CATSGYT0Adapter.HXSTableT0_AlgoID == dicParam[_DTrade_AlgoType]) {
                    // HXT0 and HXSTableT0 additionally need buyType, sellType and extraParam; only
                    // their presence is checked, not their values.
                    return dicParam.ContainsKey(_DTrade_BuyTradeSide) &&
                        dicParam.ContainsKey(_DTrade_SellTradeSide) &&
                        dicParam.ContainsKey(_DTrade_ExtraParam) && keyFlag;
                }
                else if (CATSGYT0Adapter.KFT0_AlgoID == dicParam[_DTrade_AlgoType] ||
                    CATSGYT0Adapter.KFPlusT0_AlgoID == dicParam[_DTrade_AlgoType]) {
                    // KFT0 and KFPlusT0 additionally need buyType and sellType to be present.
                    return dicParam.ContainsKey(_DTrade_BuyTradeSide) &&
                        dicParam.ContainsKey(_DTrade_SellTradeSide) && keyFlag;
                }
                else if (CATSGYT0Adapter.ZCETFT0_AlgoID == dicParam[_DTrade_AlgoType] &&
                    dicParam.ContainsKey(_DTrade_SummitAmountAlimit)) {
                    // This branch is entered only when summit_amount_alimit is present. Without
                    // that key, control moves on through the later branches and ends at false.
                    return dicParam[_DTrade_SummitAmountAlimit].IsDouble() && keyFlag;
                }
                else if (CATSGYT0Adapter.QNDT0_AlgoID == dicParam[_DTrade_AlgoType] &&
                    dicParam.ContainsKey(_DTrade_BuyTradeSide) &&
                    dicParam.ContainsKey(_DTrade_SellTradeSide) &&
                    dicParam.ContainsKey(_DTrade_CaptialAmount) &&
                    dicParam.ContainsKey(_DTrade_SubOrderMinAmount) &&
                    dicParam.ContainsKey(_DTrade_SubOrderMaxAmount)) {
                    // QNDT0 requires buyType, sellType and three amounts, and the amounts must
                    // parse as doubles. If any of the five keys is missing, the branch is skipped
                    // and the method ends at false.
                    return dicParam[_DTrade_CaptialAmount].IsDouble() &&
                        dicParam[_DTrade_SubOrderMinAmount].IsDouble() &&
                        dicParam[_DTrade_SubOrderMaxAmount].IsDouble() && keyFlag;
                }
                else if (CATSGYT0Adapter.FTT0_AlgoID == dicParam[_DTrade_AlgoType] &&
                    dicParam.ContainsKey(_DTrade_BuyTradeSide) &&
                    dicParam.ContainsKey(_DTrade_SellTradeSide) &&
                    dicParam.ContainsKey(_DTrade_CaptialAmount)) {
                    // FTT0 requires buyType, sellType and a captialAmount that parses as a double.
                    return dicParam[_DTrade_CaptialAmount].IsDouble() && keyFlag;
                }

                // 无独有的参数
                else if (CATSGYT0Adapter.LHHJT0_AlgoID == dicParam[_DTrade_AlgoType] ||
                         CATSGYT0Adapter.YLT0_AlgoID == dicParam[_DTrade_AlgoType] ||
                         CATSGYT0Adapter.ZCT0_AlgoID == dicParam[_DTrade_AlgoType]) {
                    // These three algorithms have no parameters of their own, so only the shared
                    // checks decide.
                    return keyFlag;
                }
            }

            return false;
        }
        #endregion
    }
}
