using CATSBizManager_CSharp;
using WCATSWPF.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using static WCATSWPF.Const.WConst;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.ArbitragePortfolioStrategy;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// 系统自动交易，跨品类稳健套利策略（新增标准版）
    /// </summary>
    public class CATSArbitragePortfolioStrategyAdapter
    {
        public static readonly string ArbitragePortfolioStrategy_AlgoID = "ArbitragePortfolioStrategy";
        private static readonly object _mutext = new object();
        private static CATSArbitragePortfolioStrategyAdapter _instance = null;

        /// <summary>
        /// This is a lazily created singleton. Creation and the read both happen under the lock, so
        /// concurrent first calls still get one instance.
        /// </summary>
        public static CATSArbitragePortfolioStrategyAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSArbitragePortfolioStrategyAdapter();
                }
                return _instance;
            }
        }

        private CATSAdapterBase<ArbInstanceViewModel> _Adapter;
        private CATSArbitragePortfolioStrategyAdapter()
        {
            // The adapter base is wired to this strategy's callbacks. Start parameters come from
            // ParamToDic through StartParams.
            _Adapter = new CATSAdapterBase<ArbInstanceViewModel>(null, new ViewModelInstanceUpdate<ArbInstanceViewModel>(InstanceUpdate), new ViewModelAlgoFieldParams<ArbInstanceViewModel>(StartParams), new ViewModelExecStaticUpdate<ArbInstanceViewModel>(ExecStaticUpdate), new ViewModelRunLogPredicate<ArbInstanceViewModel>(ViewModelRunLogPredicate));
        }

        public static void SubInstance()
        {
            GetInstance()._Adapter.SubInstance(ArbitragePortfolioStrategy_AlgoID);
        }

        /// <summary>
        /// Run-log entries are accepted only while the instance is not stopped.
        /// </summary>
        private bool ViewModelRunLogPredicate(string algoId, string instanceID, bool isStopped)
        {
            return !isStopped;
        }

        public static bool DoStart(ArbInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStartInstance(vm, callback);
        }

        public static bool DoStop(ArbInstanceViewModel vm, Action<bool, string> callback = null)
        {
            return GetInstance()._Adapter.DoStopInstance(vm, callback);
        }

        public static bool DoResume(ArbInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoResumeInstance(vm, null);
        }

        public static bool DoPause(ArbInstanceViewModel vm)
        {
            return GetInstance()._Adapter.DoPauseInstance(vm, null);
        }
        public static void DoUpdate(ArbInstanceViewModel vm, Dictionary<string, string> param, Action<bool, string> callback = null)
        {
            GetInstance()._Adapter.DoUpdateInstance(vm, param, callback);
        }

        /// <summary>
        /// A null Param yields an empty map, because ParamToDic returns early.
        /// </summary>
        private Dictionary<string, string> StartParams(ArbInstanceViewModel vm)
        {
            return ParamToDic(vm.Param);
        }

        public static readonly string _IsBeginPauseKey = "isPause";

        //A边
        public static readonly string _AAcctTypeKey = "aAcctType";
        public static readonly string _AAcctKey = "aAcct";
        public static readonly string _ASymbolKey = "aSymbol";
        public static readonly string _AHedgeFlag = "aHedgeFlag";
        public static readonly string _AOppositeHedgeFlag = "aOppositeHedgeFlag";
        public static readonly string _ATradeSideKey = "aTradeSide";
        public static readonly string _ADelayHedgeKey = "aDelayFlag";
        public static readonly string _AOppositeTradeSideKey = "aOppositeTradeSide";
        public static readonly string _ATargetQtyKey = "aTargetQty";
        public static readonly string _AReferencePriceTypeKey = "aReferencePriceType";
        public static readonly string _AOppositeReferencePriceTypeKey = "aOppositeReferencePriceType";
        public static readonly string _AImpliedVolatilityCompareTypeKey = "aImpliedVolatilityCompareType";
        public static readonly string _AImpliedVolatilityCompareValueKey = "aImpliedVolatilityCompareValue";
        public static readonly string _AIsForIOPVCalcKey = "aIsForIOPVCalc";
        //B边
        public static readonly string _BAcctTypeKey = "bAcctType";
        public static readonly string _BAcctKey = "bAcct";
        public static readonly string _BSymbolKey = "bSymbol";
        public static readonly string _BHedgeFlag = "bHedgeFlag";
        public static readonly string _BOppositeHedgeFlag = "bOppositeHedgeFlag";
        public static readonly string _BTradeSideKey = "bTradeSide";
        public static readonly string _BDelayHedgeKey = "bDelayFlag";
        public static readonly string _BOppositeTradeSideKey = "bOppositeTradeSide";
        public static readonly string _BTargetQtyKey = "bTargetQty";
        public static readonly string _BReferencePriceTypeKey = "bReferencePriceType";
        public static readonly string _BOppositeReferencePriceTypeKey = "bOppositeReferencePriceType";
        public static readonly string _BImpliedVolatilityCompareTypeKey = "bImpliedVolatilityCompareType";
        public static readonly string _BImpliedVolatilityCompareValueKey = "bImpliedVolatilityCompareValue";
        public static readonly string _BIsForIOPVCalcKey = "bIsForIOPVCalc";
        //C边
        public static readonly string _COptionKey = "cOption";
        public static readonly string _CAcctTypeKey = "cAcctType";
        public static readonly string _CAcctKey = "cAcct";
        public static readonly string _CSymbolKey = "cSymbol";
        public static readonly string _CHedgeFlag = "cHedgeFlag";
        public static readonly string _COppositeHedgeFlag = "cOppositeHedgeFlag";
        public static readonly string _CTradeSideKey = "cTradeSide";
        public static readonly string _CDelayHedgeKey = "cDelayFlag";
        public static readonly string _COppositeTradeSideKey = "cOppositeTradeSide";
        public static readonly string _CTargetQtyKey = "cTargetQty";
        public static readonly string _CReferencePriceTypeKey = "cReferencePriceType";
        public static readonly string _COppositeReferencePriceTypeKey = "cOppositeReferencePriceType";
        public static readonly string _CImpliedVolatilityCompareTypeKey = "cImpliedVolatilityCompareType";
        public static readonly string _CImpliedVolatilityCompareValueKey = "cImpliedVolatilityCompareValue";
        public static readonly string _CIsForIOPVCalcKey = "cIsForIOPVCalc";
        //D边
        public static readonly string _DOptionKey = "dOption";
        public static readonly string _DAcctTypeKey = "dAcctType";
        public static readonly string _DAcctKey = "dAcct";
        public static readonly string _DSymbolKey = "dSymbol";
        public static readonly string _DHedgeFlag = "dHedgeFlag";
        public static readonly string _DOppositeHedgeFlag = "dOppositeHedgeFlag";
        public static readonly string _DTradeSideKey = "dTradeSide";
        public static readonly string _DDelayHedgeKey = "dDelayFlag";
        public static readonly string _DOppositeTradeSideKey = "dOppositeTradeSide";
        public static readonly string _DTargetQtyKey = "dTargetQty";
        public static readonly string _DReferencePriceTypeKey = "dReferencePriceType";
        public static readonly string _DOppositeReferencePriceTypeKey = "dOppositeReferencePriceType";
        public static readonly string _DImpliedVolatilityCompareTypeKey = "dImpliedVolatilityCompareType";
        public static readonly string _DImpliedVolatilityCompareValueKey = "dImpliedVolatilityCompareValue";
        public static readonly string _DIsForIOPVCalcKey = "dIsForIOPVCalc";
        //E边
        public static readonly string _EOptionKey = "eOption";
        public static readonly string _EAcctTypeKey = "eAcctType";
        public static readonly string _EAcctKey = "eAcct";
        public static readonly string _ESymbolKey = "eSymbol";
        public static readonly string _EHedgeFlag = "eHedgeFlag";
        public static readonly string _EOppositeHedgeFlag = "eOppositeHedgeFlag";
        public static readonly string _ETradeSideKey = "eTradeSide";
        public static readonly string _EDelayHedgeKey = "eDelayFlag";
        public static readonly string _EOppositeTradeSideKey = "eOppositeTradeSide";
        public static readonly string _ETargetQtyKey = "eTargetQty";
        public static readonly string _EReferencePriceTypeKey = "eReferencePriceType";
        public static readonly string _EOppositeReferencePriceTypeKey = "eOppositeReferencePriceType";
        public static readonly string _EImpliedVolatilityCompareTypeKey = "eImpliedVolatilityCompareType";
        public static readonly string _EImpliedVolatilityCompareValueKey = "eImpliedVolatilityCompareValue";
        public static readonly string _EIsForIOPVCalcKey = "eIsForIOPVCalc";
        //F边
        public static readonly string _FOptionKey = "fOption";
        public static readonly string _FAcctTypeKey = "fAcctType";
        public static readonly string _FAcctKey = "fAcct";
        public static readonly string _FSymbolKey = "fSymbol";
        public static readonly string _FHedgeFlag = "fHedgeFlag";
        public static readonly string _FOppositeHedgeFlag = "fOppositeHedgeFlag";
        public static readonly string _FTradeSideKey = "fTradeSide";
        public static readonly string _FDelayHedgeKey = "fDelayFlag";
        public static readonly string _FOppositeTradeSideKey = "fOppositeTradeSide";
        public static readonly string _FTargetQtyKey = "fTargetQty";
        public static readonly string _FReferencePriceTypeKey = "fReferencePriceType";
        public static readonly string _FOppositeReferencePriceTypeKey = "fOppositeReferencePriceType";
        public static readonly string _FImpliedVolatilityCompareTypeKey = "fImpliedVolatilityCompareType";
        public static readonly string _FImpliedVolatilityCompareValueKey = "fImpliedVolatilityCompareValue";
        public static readonly string _FIsForIOPVCalcKey = "fIsForIOPVCalc";
        //G边
        public static readonly string _GOptionKey = "gOption";
        public static readonly string _GAcctTypeKey = "gAcctType";
        public static readonly string _GAcctKey = "gAcct";
        public static readonly string _GSymbolKey = "gSymbol";
        public static readonly string _GHedgeFlag = "gHedgeFlag";
        public static readonly string _GOppositeHedgeFlag = "gOppositeHedgeFlag";
        public static readonly string _GTradeSideKey = "gTradeSide";
        public static readonly string _GDelayHedgeKey = "gDelayFlag";
        public static readonly string _GOppositeTradeSideKey = "gOppositeTradeSide";
        public static readonly string _GTargetQtyKey = "gTargetQty";
        public static readonly string _GReferencePriceTypeKey = "gReferencePriceType";
        public static readonly string _GOppositeReferencePriceTypeKey = "gOppositeReferencePriceType";
        public static readonly string _GImpliedVolatilityCompareTypeKey = "gImpliedVolatilityCompareType";
        public static readonly string _GImpliedVolatilityCompareValueKey = "gImpliedVolatilityCompareValue";
        public static readonly string _GIsForIOPVCalcKey = "gIsForIOPVCalc";
        //H边
        public static readonly string _HOptionKey = "hOption";
        public static readonly string _HAcctTypeKey = "hAcctType";
        public static readonly string _HAcctKey = "hAcct";
        public static readonly string _HSymbolKey = "hSymbol";
        public static readonly string _HHedgeFlag = "hHedgeFlag";
        public static readonly string _HOppositeHedgeFlag = "hOppositeHedgeFlag";
        public static readonly string _HTradeSideKey = "hTradeSide";
        public static readonly string _HDelayHedgeKey = "hDelayFlag";
        public static readonly string _HOppositeTradeSideKey = "hOppositeTradeSide";
        public static readonly string _HTargetQtyKey = "hTargetQty";
        public static readonly string _HReferencePriceTypeKey = "hReferencePriceType";
        public static readonly string _HOppositeReferencePriceTypeKey = "hOppositeReferencePriceType";
        public static readonly string _HImpliedVolatilityCompareTypeKey = "hImpliedVolatilityCompareType";
        public static readonly string _HImpliedVolatilityCompareValueKey = "hImpliedVolatilityCompareValue";
        public static readonly string _HIsForIOPVCalcKey = "hIsForIOPVCalc";

        //下单设置
        public static readonly string _StrategyOrderTypeKey = "strategyOrderType";
        public static readonly string _StrategySplitOptionKey = "strategySplitOption";
        public static readonly string _StrategyOrderProtectTypeKey = "strategyOrderProtectType";
        public static readonly string _OSProtectSecKey = "osProtectSec";
        public static readonly string _MSProtectSecKey = "msProtectSec";
        public static readonly string _UseDirectPriceKey = "useDirectPrice";
        public static readonly string _Price1PlusTicksCountKey = "price1PlusTicksCount";

        public static readonly string _ExpressionKey = "expression";
        public static readonly string _PrecisionKey = "precision";
        public static readonly string _CompareTypeKey = "compareType";
        public static readonly string _CompareValueKey = "compareValue";

        public static readonly string _OppositeOptionKey = "oppositeOption";
        public static readonly string _IgnoreCheckDepthVolumeKey = "ignoreCheckDepthVolume";
        public static readonly string _TotalCycleCountKey = "totalCycleCount";
        public static readonly string _OppositeCompareTypeKey = "oppositeCompareType";
        public static readonly string _OppositeCompareValueKey = "oppositeCompareValue";

        public static readonly string _TotalTargetUnitCntKey = "totalTargetUnitCnt";
        public static readonly string _SingleOrderMaxUnitKey = "singleOrderMaxUnit";
        public static readonly string _BeforeHandOrderPriceLevelKey = "beforeHandOrderPriceLevel";
        public static readonly string _MaxCancelQty = "maxCancelQty";

        //BUY边
        public static readonly string _BuyPriceTypeKey = "buyPriceType";
        public static readonly string _BuyTicksKey = "buyTicks";
        public static readonly string _BuyReplacePriceTypeKey = "buyReplacePriceType";
        public static readonly string _BuyReplaceTicksKey = "buyReplaceTicks";
        public static readonly string _BuyAutoCancelTimeKey = "buyAutoCancelTime";
        public static readonly string _BuyMaxReplaceCountKey = "buyMaxReplaceCount";

        //SELL边
        public static readonly string _SellPriceTypeKey = "sellPriceType";
        public static readonly string _SellTicksKey = "sellTicks";
        public static readonly string _SellReplacePriceTypeKey = "sellReplacePriceType";
        public static readonly string _SellReplaceTicksKey = "sellReplaceTicks";
        public static readonly string _SellAutoCancelTimeKey = "sellAutoCancelTime";
        public static readonly string _SellMaxReplaceCountKey = "sellMaxReplaceCount";

        public static readonly string _FirstorderCancelSecKey = "firstOrderCancelSec";

        public static readonly string _BeginTime1Key = "beginTime1";
        public static readonly string _EndTime1Key = "endTime1";
        public static readonly string _BeginTime2Key = "beginTime2";
        public static readonly string _EndTime2Key = "endTime2";
        public static readonly string _BeginTime3Key = "beginTime3";
        public static readonly string _EndTime3Key = "endTime3";

        public static readonly string _TrigerIntervalTime = "trigerIntervalTime";

        public static readonly string _CurStrategySideKey = "curStrategySide";

        public static readonly string _ForwardExpressionResultKey = "forwardExpressionResult";
        public static readonly string _OppositeExpressionResultKey = "oppositeExpressionResult";
        public static readonly string _ForwardValueKey = "forwardValue";
        public static readonly string _OppositeValueKey = "oppositeValue";

        public static readonly string _IgnoreOddLotKey = "ignoreOddLot";

        /// <summary>
        /// Builds the server key/value map. A null param gives an empty map. Legs that are null
        /// write no keys, except for the option flags of C to H.
        /// </summary>
        public static Dictionary<string, string> ParamToDic(ArbParam param)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (param == null)
            {
                return dic;
            }

            // The server flag means "start paused", so it is the inverse of IsBeginAtOnce.
            dic[_IsBeginPauseKey] = param.IsBeginAtOnce ? "false" : "true";

            if (param.TargetA != null)
            {
                dic[_AAcctTypeKey] = param.TargetA.AcctType;
                dic[_AAcctKey] = param.TargetA.Acct;
                dic[_ASymbolKey] = param.TargetA.SymbolFull;
                dic[_AHedgeFlag] = param.TargetA.HedgeFlag;
                // The opposite hedge flag is always sent, as empty, and is overwritten only for
                // credit accounts. This keeps the key present for every leg that is included.
                dic[_AOppositeHedgeFlag] = string.Empty;
                dic[_ATargetQtyKey] = param.TargetA.TargetQty.ToString();
                dic[_ATradeSideKey] = param.TargetA.TradeSide;
                dic[_ADelayHedgeKey] = param.TargetA.IsDelayHedge ? "true" : "false";
                dic[_AOppositeTradeSideKey] = param.TargetA.OppositeTradeSide;
                dic[_AReferencePriceTypeKey] = param.TargetA.ReferencePriceType;
                dic[_AOppositeReferencePriceTypeKey] = param.TargetA.OppositeReferencePriceType;

                // The three account branches exclude each other. A credit account never sends the
                // implied-volatility keys, and only EQD accounts have their trade sides converted.
                if (CATSBizBase.IsCreditAcct(param.TargetA.AcctType))
                {
                    if (param.TargetA.UseSpCash)
                    {
                        // For credit accounts the hedge-flag slot carries the special-cash choice
                        // instead of the user's hedge flag. FillParamFromDic reads it back by
                        // comparing it with UseSpcachText.
                        dic[_AHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_AHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetA.OppositeUseSpCash)
                    {
                        dic[_AOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_AOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetA.AcctType))
                {
                    // The EQD trade side depends on the commodity type. If the commodity is
                    // unknown, an empty type is passed to the converter.
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetA.SymbolFull);
                    dic[_ATradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetA.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_AOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetA.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetA.AcctType) && param.TargetA.UseVolatilityCompare)
                {
                    dic[_AImpliedVolatilityCompareTypeKey] = param.TargetA.ImpliedVolatilityCompareType.ToString();
                    dic[_AImpliedVolatilityCompareValueKey] = param.TargetA.ImpliedVolatilityCompareValue.ToString();
                }

                // The IOPV flag is sent only for ETF symbols. For other symbols the key is absent,
                // so the reader keeps the local value.
                if (param.TargetA.IsETFSymbol)
                {
                    dic[_AIsForIOPVCalcKey] = param.TargetA.IsUseIOPVCalc ? "true" : "false";
                }
            }
            // Legs A and B have no option key and are always expected. From C onward, an "xOption"
            // flag tells the server whether the leg exists.
            if (param.TargetB != null)
            {
                dic[_BAcctTypeKey] = param.TargetB.AcctType;
                dic[_BAcctKey] = param.TargetB.Acct;
                dic[_BSymbolKey] = param.TargetB.SymbolFull;
                dic[_BHedgeFlag] = param.TargetB.HedgeFlag;
                dic[_BOppositeHedgeFlag] = string.Empty;
                dic[_BTargetQtyKey] = param.TargetB.TargetQty.ToString();
                dic[_BTradeSideKey] = param.TargetB.TradeSide;
                dic[_BDelayHedgeKey] = param.TargetB.IsDelayHedge ? "true" : "false";
                dic[_BOppositeTradeSideKey] = param.TargetB.OppositeTradeSide;
                dic[_BReferencePriceTypeKey] = param.TargetB.ReferencePriceType;
                dic[_BOppositeReferencePriceTypeKey] = param.TargetB.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetB.AcctType))
                {
                    if (param.TargetB.UseSpCash)
                    {
                        dic[_BHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_BHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetB.OppositeUseSpCash)
                    {
                        dic[_BOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_BOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetB.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetB.SymbolFull);
                    dic[_BTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetB.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_BOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetB.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetB.AcctType) && param.TargetB.UseVolatilityCompare)
                {
                    dic[_BImpliedVolatilityCompareTypeKey] = param.TargetB.ImpliedVolatilityCompareType.ToString();
                    dic[_BImpliedVolatilityCompareValueKey] = param.TargetB.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetB.IsETFSymbol)
                {
                    dic[_BIsForIOPVCalcKey] = param.TargetB.IsUseIOPVCalc ? "true" : "false";
                }
            }

            // The option flag is written even when the leg is null, so the server sees "false"
            // instead of a missing key.
            dic[_COptionKey] = param.TargetC == null ? "false" : "true";
            if (param.TargetC != null)
            {
                dic[_CAcctTypeKey] = param.TargetC.AcctType;
                dic[_CAcctKey] = param.TargetC.Acct;
                dic[_CSymbolKey] = param.TargetC.SymbolFull;
                dic[_CHedgeFlag] = param.TargetC.HedgeFlag;
                dic[_COppositeHedgeFlag] = string.Empty;
                dic[_CTargetQtyKey] = param.TargetC.TargetQty.ToString();
                dic[_CTradeSideKey] = param.TargetC.TradeSide;
                dic[_CDelayHedgeKey] = param.TargetC.IsDelayHedge ? "true" : "false";
                dic[_COppositeTradeSideKey] = param.TargetC.OppositeTradeSide;
                dic[_CReferencePriceTypeKey] = param.TargetC.ReferencePriceType;
                dic[_COppositeReferencePriceTypeKey] = param.TargetC.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetC.AcctType))
                {
                    if (param.TargetC.UseSpCash)
                    {
                        dic[_CHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_CHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetC.OppositeUseSpCash)
                    {
                        dic[_COppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_COppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetC.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetC.SymbolFull);
                    dic[_CTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetC.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_COppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetC.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetC.AcctType) && param.TargetC.UseVolatilityCompare)
                {
                    dic[_CImpliedVolatilityCompareTypeKey] = param.TargetC.ImpliedVolatilityCompareType.ToString();
                    dic[_CImpliedVolatilityCompareValueKey] = param.TargetC.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetC.IsETFSymbol)
                {
                    dic[_CIsForIOPVCalcKey] = param.TargetC.IsUseIOPVCalc ? "true" : "false";
                }
            }
            dic[_DOptionKey] = param.TargetD == null ? "false" : "true";
            if (param.TargetD != null)
            {
                dic[_DAcctTypeKey] = param.TargetD.AcctType;
                dic[_DAcctKey] = param.TargetD.Acct;
                dic[_DSymbolKey] = param.TargetD.SymbolFull;
                dic[_DHedgeFlag] = param.TargetD.HedgeFlag;
                dic[_DOppositeHedgeFlag] = string.Empty;
                dic[_DTargetQtyKey] = param.TargetD.TargetQty.ToString();
                dic[_DTradeSideKey] = param.TargetD.TradeSide;
                dic[_DDelayHedgeKey] = param.TargetD.IsDelayHedge ? "true" : "false";
                dic[_DOppositeTradeSideKey] = param.TargetD.OppositeTradeSide;
                dic[_DReferencePriceTypeKey] = param.TargetD.ReferencePriceType;
                dic[_DOppositeReferencePriceTypeKey] = param.TargetD.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetD.AcctType))
                {
                    if (param.TargetD.UseSpCash)
                    {
                        dic[_DHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_DHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetD.OppositeUseSpCash)
                    {
                        dic[_DOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_DOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetD.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetD.SymbolFull);
                    dic[_DTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetD.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_DOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetD.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetD.AcctType) && param.TargetD.UseVolatilityCompare)
                {
                    dic[_DImpliedVolatilityCompareTypeKey] = param.TargetD.ImpliedVolatilityCompareType.ToString();
                    dic[_DImpliedVolatilityCompareValueKey] = param.TargetD.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetD.IsETFSymbol)
                {
                    dic[_DIsForIOPVCalcKey] = param.TargetD.IsUseIOPVCalc ? "true" : "false";
                }
            }
            dic[_EOptionKey] = param.TargetE == null ? "false" : "true";
            if (param.TargetE != null)
            {
                dic[_EAcctTypeKey] = param.TargetE.AcctType;
                dic[_EAcctKey] = param.TargetE.Acct;
                dic[_ESymbolKey] = param.TargetE.SymbolFull;
                dic[_EHedgeFlag] = param.TargetE.HedgeFlag;
                dic[_EOppositeHedgeFlag] = string.Empty;
                dic[_ETargetQtyKey] = param.TargetE.TargetQty.ToString();
                dic[_ETradeSideKey] = param.TargetE.TradeSide;
                dic[_EDelayHedgeKey] = param.TargetE.IsDelayHedge ? "true" : "false";
                dic[_EOppositeTradeSideKey] = param.TargetE.OppositeTradeSide;
                dic[_EReferencePriceTypeKey] = param.TargetE.ReferencePriceType;
                dic[_EOppositeReferencePriceTypeKey] = param.TargetE.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetE.AcctType))
                {
                    if (param.TargetE.UseSpCash)
                    {
                        dic[_EHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_EHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetE.OppositeUseSpCash)
                    {
                        dic[_EOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_EOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetE.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetE.SymbolFull);
                    dic[_ETradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetE.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_EOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetE.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetE.AcctType) && param.TargetE.UseVolatilityCompare)
                {
                    dic[_EImpliedVolatilityCompareTypeKey] = param.TargetE.ImpliedVolatilityCompareType.ToString();
                    dic[_EImpliedVolatilityCompareValueKey] = param.TargetE.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetE.IsETFSymbol)
                {
                    dic[_EIsForIOPVCalcKey] = param.TargetE.IsUseIOPVCalc ? "true" : "false";
                }
            }
            dic[_FOptionKey] = param.TargetF == null ? "false" : "true";
            if (param.TargetF != null)
            {
                dic[_FAcctTypeKey] = param.TargetF.AcctType;
                dic[_FAcctKey] = param.TargetF.Acct;
                dic[_FSymbolKey] = param.TargetF.SymbolFull;
                dic[_FHedgeFlag] = param.TargetF.HedgeFlag;
                dic[_FOppositeHedgeFlag] = string.Empty;
                dic[_FTargetQtyKey] = param.TargetF.TargetQty.ToString();
                dic[_FTradeSideKey] = param.TargetF.TradeSide;
                dic[_FDelayHedgeKey] = param.TargetF.IsDelayHedge ? "true" : "false";
                dic[_FOppositeTradeSideKey] = param.TargetF.OppositeTradeSide;
                dic[_FReferencePriceTypeKey] = param.TargetF.ReferencePriceType;
                dic[_FOppositeReferencePriceTypeKey] = param.TargetF.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetF.AcctType))
                {
                    if (param.TargetF.UseSpCash)
                    {
                        dic[_FHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_FHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetF.OppositeUseSpCash)
                    {
                        dic[_FOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_FOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetF.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetF.SymbolFull);
                    dic[_FTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetF.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_FOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetF.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetF.AcctType) && param.TargetF.UseVolatilityCompare)
                {
                    dic[_FImpliedVolatilityCompareTypeKey] = param.TargetF.ImpliedVolatilityCompareType.ToString();
                    dic[_FImpliedVolatilityCompareValueKey] = param.TargetF.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetF.IsETFSymbol)
                {
                    dic[_FIsForIOPVCalcKey] = param.TargetF.IsUseIOPVCalc ? "true" : "false";
                }
            }
            dic[_GOptionKey] = param.TargetG == null ? "false" : "true";
            if (param.TargetG != null)
            {
                dic[_GAcctTypeKey] = param.TargetG.AcctType;
                dic[_GAcctKey] = param.TargetG.Acct;
                dic[_GSymbolKey] = param.TargetG.SymbolFull;
                dic[_GHedgeFlag] = param.TargetG.HedgeFlag;
                dic[_GOppositeHedgeFlag] = string.Empty;
                dic[_GTargetQtyKey] = param.TargetG.TargetQty.ToString();
                dic[_GTradeSideKey] = param.TargetG.TradeSide;
                dic[_GDelayHedgeKey] = param.TargetG.IsDelayHedge ? "true" : "false";
                dic[_GOppositeTradeSideKey] = param.TargetG.OppositeTradeSide;
                dic[_GReferencePriceTypeKey] = param.TargetG.ReferencePriceType;
                dic[_GOppositeReferencePriceTypeKey] = param.TargetG.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetG.AcctType))
                {
                    if (param.TargetG.UseSpCash)
                    {
                        dic[_GHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_GHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetG.OppositeUseSpCash)
                    {
                        dic[_GOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_GOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetG.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetG.SymbolFull);
                    dic[_GTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetG.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_GOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetG.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetG.AcctType) && param.TargetG.UseVolatilityCompare)
                {
                    dic[_GImpliedVolatilityCompareTypeKey] = param.TargetG.ImpliedVolatilityCompareType.ToString();
                    dic[_GImpliedVolatilityCompareValueKey] = param.TargetG.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetG.IsETFSymbol)
                {
                    dic[_GIsForIOPVCalcKey] = param.TargetG.IsUseIOPVCalc ? "true" : "false";
                }
            }
            dic[_HOptionKey] = param.TargetH == null ? "false" : "true";
            if (param.TargetH != null)
            {
                dic[_HAcctTypeKey] = param.TargetH.AcctType;
                dic[_HAcctKey] = param.TargetH.Acct;
                dic[_HSymbolKey] = param.TargetH.SymbolFull;
                dic[_HHedgeFlag] = param.TargetH.HedgeFlag;
                dic[_HOppositeHedgeFlag] = string.Empty;
                dic[_HTargetQtyKey] = param.TargetH.TargetQty.ToString();
                dic[_HTradeSideKey] = param.TargetH.TradeSide;
                dic[_HDelayHedgeKey] = param.TargetH.IsDelayHedge ? "true" : "false";
                dic[_HOppositeTradeSideKey] = param.TargetH.OppositeTradeSide;
                dic[_HReferencePriceTypeKey] = param.TargetH.ReferencePriceType;
                dic[_HOppositeReferencePriceTypeKey] = param.TargetH.OppositeReferencePriceType;

                if (CATSBizBase.IsCreditAcct(param.TargetH.AcctType))
                {
                    if (param.TargetH.UseSpCash)
                    {
                        dic[_HHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_HHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                    if (param.TargetH.OppositeUseSpCash)
                    {
                        dic[_HOppositeHedgeFlag] = WConst.UseSpcachText;
                    }
                    else
                    {
                        dic[_HOppositeHedgeFlag] = WConst.NoneUseSpcachText;
                    }
                }
                else if (CATSBizBase.IsEQDAcct(param.TargetH.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetH.SymbolFull);
                    dic[_HTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetH.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    dic[_HOppositeTradeSideKey] = CATSBizBase.EQDTradeSideConvert(param.TargetH.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
                else if (CATSBizBase.IsOptionAcct(param.TargetH.AcctType) && param.TargetH.UseVolatilityCompare)
                {
                    dic[_HImpliedVolatilityCompareTypeKey] = param.TargetH.ImpliedVolatilityCompareType.ToString();
                    dic[_HImpliedVolatilityCompareValueKey] = param.TargetH.ImpliedVolatilityCompareValue.ToString();
                }

                if (param.TargetH.IsETFSymbol)
                {
                    dic[_HIsForIOPVCalcKey] = param.TargetH.IsUseIOPVCalc ? "true" : "false";
                }
            }

            if (param.SettingInfo != null)
            {
                dic[_StrategyOrderTypeKey] = param.SettingInfo.OperationType.ToString();
                dic[_StrategySplitOptionKey] = param.SettingInfo.NeedSplitOrder ? "true" : "false";
                dic[_StrategyOrderProtectTypeKey] = param.SettingInfo.ProtectType.ToString();
                // Only the seconds value of the selected protect type is sent. The other one is
                // not included.
                if (param.SettingInfo.ProtectType == ArbOrderProtectType.MS)
                {
                    dic[_MSProtectSecKey] = param.SettingInfo.MSProtectSec.ToString();
                }
                else if (param.SettingInfo.ProtectType == ArbOrderProtectType.OS)
                {
                    dic[_OSProtectSecKey] = param.SettingInfo.OSProtectSec.ToString();
                }

                // The direct-price and plus-ticks settings are sent only for the ZA to ZD
                // operation types, and only at price level NT1.
                if (param.SettingInfo.OperationType == ArbOperationType.ZA ||
                    param.SettingInfo.OperationType == ArbOperationType.ZB ||
                    param.SettingInfo.OperationType == ArbOperationType.ZC ||
                    param.SettingInfo.OperationType == ArbOperationType.ZD)
                {
                    if (param.SettingInfo.BeforeHandOrderPriceLevel == ArbBeforeHandOrderPriceLevel.NT1)
                    {
                        dic[_UseDirectPriceKey] = param.SettingInfo.UseDirectPriceEnable ? "true" : "false";
                        dic[_Price1PlusTicksCountKey] = param.SettingInfo.Price1PlusTicksCount.ToString();
                    }
                }

                dic[_ExpressionKey] = param.SettingInfo.Expression;
                dic[_CompareTypeKey] = param.SettingInfo.CompareType.ToString();
                dic[_CompareValueKey] = param.SettingInfo.CompareValue.ToString();

                dic[_OppositeOptionKey] = param.SettingInfo.OppositeExpressionEnable ? "true" : "false";
                if (param.SettingInfo.OppositeExpressionEnable)
                {
                    // The cycle count is clamped to at least 1 and sent only when the opposite
                    // expression is on. For example, 0 is sent as 1.
                    dic[_TotalCycleCountKey] = Math.Max(1, param.SettingInfo.TotalCycleCount).ToString();
                    dic[_OppositeCompareTypeKey] = param.SettingInfo.OppositeCompareType.ToString();
                    dic[_OppositeCompareValueKey] = param.SettingInfo.OppositeCompareValue.ToString();
                }
                dic[_IgnoreCheckDepthVolumeKey] = param.SettingInfo.IgnoreCheckDepthVolume ? "true" : "false";
                dic[_PrecisionKey] = param.SettingInfo.Precision.ToString();

                dic[_TotalTargetUnitCntKey] = param.SettingInfo.TotalTargetUnitCnt.ToString();
                dic[_SingleOrderMaxUnitKey] = param.SettingInfo.SingleOrderMaxUnit.ToString();
                dic[_FirstorderCancelSecKey] = param.SettingInfo.FirstOrderCancelSec.ToString();
                dic[_BeforeHandOrderPriceLevelKey] = param.SettingInfo.BeforeHandOrderPriceLevel.ToString();
                // Negative values are sent as 0.
                dic[_MaxCancelQty] = Math.Max(0, param.SettingInfo.MaxCancelQty).ToString();


                // NaN or infinity would turn into non-numeric text, so in that case the key is
                // left out.
                if (!Helpers.IsNaNOrInfinityDouble(param.SettingInfo.TrigerIntervalTime))
                {
                    dic[_TrigerIntervalTime] = param.SettingInfo.TrigerIntervalTime.ToString();
                }
            }
            if (param.BuyOrderParam != null)
            {
                dic[_BuyPriceTypeKey] = param.BuyOrderParam.PriceType;
                dic[_BuyTicksKey] = param.BuyOrderParam.PriceOffsetTicks.ToString();
                dic[_BuyReplacePriceTypeKey] = param.BuyOrderParam.ReplacePriceType;
                dic[_BuyReplaceTicksKey] = param.BuyOrderParam.ReplacePriceOffsetTicks.ToString();
                dic[_BuyAutoCancelTimeKey] = param.BuyOrderParam.AutoCancelSec.ToString();
                dic[_BuyMaxReplaceCountKey] = param.BuyOrderParam.NumReplace.ToString();
            }
            if (param.SellOrderParam != null)
            {
                dic[_SellPriceTypeKey] = param.SellOrderParam.PriceType;
                dic[_SellTicksKey] = param.SellOrderParam.PriceOffsetTicks.ToString();
                dic[_SellReplacePriceTypeKey] = param.SellOrderParam.ReplacePriceType;
                dic[_SellReplaceTicksKey] = param.SellOrderParam.ReplacePriceOffsetTicks.ToString();
                dic[_SellAutoCancelTimeKey] = param.SellOrderParam.AutoCancelSec.ToString();
                dic[_SellMaxReplaceCountKey] = param.SellOrderParam.NumReplace.ToString();
            }
            // DateTime.MinValue means "window not set", and the key is left out. Only the time of
            // day is sent, formatted as HHmmss.
            if (param.BeginTime1 != DateTime.MinValue)
            {
                dic[_BeginTime1Key] = param.BeginTime1.ToString("HHmmss");
            }
            if (param.EndTime1 != DateTime.MinValue)
            {
                dic[_EndTime1Key] = param.EndTime1.ToString("HHmmss");
            }
            if (param.BeginTime2 != DateTime.MinValue)
            {
                dic[_BeginTime2Key] = param.BeginTime2.ToString("HHmmss");
            }
            if (param.EndTime2 != DateTime.MinValue)
            {
                dic[_EndTime2Key] = param.EndTime2.ToString("HHmmss");
            }
            if (param.BeginTime3 != DateTime.MinValue)
            {
                dic[_BeginTime3Key] = param.BeginTime3.ToString("HHmmss");
            }
            if (param.EndTime3 != DateTime.MinValue)
            {
                dic[_EndTime3Key] = param.EndTime3.ToString("HHmmss");
            }

            return dic;
        }

        /// <summary>
        /// This overlays dictionary values onto an existing ArbParam. A missing key keeps the
        /// current value, while a present key that does not parse becomes the given fallback,
        /// mostly -1. Enum keys throw on unknown text.
        /// </summary>
        public static void FillParamFromDic(Dictionary<string, string> dic, ArbParam param)
        {
            if (dic == null || param == null)
            {
                return;
            }

            // Legs A and B are always created, so later code can use them without null checks.
            if (param.TargetA == null)
            {
                param.TargetA = new ArbTargetInfo();
            }
            var acctTypeA = (dic.ContainsKey(_AAcctTypeKey) ? dic[_AAcctTypeKey] : param.TargetA.AcctType);
            var acctA = (dic.ContainsKey(_AAcctKey) ? dic[_AAcctKey] : param.TargetA.Acct);
            // Account and account type are set together through SetAccount, using the dictionary
            // values when present.
            param.TargetA.SetAccount(acctA, acctTypeA);
            param.TargetA.SymbolFull = (dic.ContainsKey(_ASymbolKey) ? dic[_ASymbolKey] : param.TargetA.SymbolFull);
            param.TargetA.HedgeFlag = (dic.ContainsKey(_AHedgeFlag) ? dic[_AHedgeFlag] : param.TargetA.HedgeFlag);

            // The account type is taken from the dictionary when present, not from the object, so
            // the branch follows what the server sent.
            if (CATSBizBase.IsCreditAcct(acctTypeA))
            {
                // For credit accounts the hedge-flag slot encodes special-cash use. This mirrors
                // ParamToDic.
                param.TargetA.UseSpCash = (dic.ContainsKey(_AHedgeFlag) ? 
                    dic[_AHedgeFlag] == WConst.UseSpcachText : param.TargetA.UseSpCash);
                param.TargetA.OppositeUseSpCash = (dic.ContainsKey(_AOppositeHedgeFlag) ?
                    dic[_AOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetA.OppositeUseSpCash);
            }
            else if (CATSBizBase.IsOptionAcct(acctTypeA))
            {
                // Once enabled, the volatility comparison is never turned off here. An absent or
                // empty key leaves the current setting.
                param.TargetA.UseVolatilityCompare = (dic.ContainsKey(_AImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_AImpliedVolatilityCompareTypeKey])) || param.TargetA.UseVolatilityCompare;
                param.TargetA.ImpliedVolatilityCompareType = (dic.ContainsKey(_AImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_AImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_AImpliedVolatilityCompareTypeKey], true) :
                    param.TargetA.ImpliedVolatilityCompareType);
                param.TargetA.ImpliedVolatilityCompareValue = (dic.ContainsKey(_AImpliedVolatilityCompareValueKey) ? dic[_AImpliedVolatilityCompareValueKey].ToDouble(-1) : 
                    param.TargetA.ImpliedVolatilityCompareValue);
            }

            param.TargetA.TargetQty = (dic.ContainsKey(_ATargetQtyKey) ? dic[_ATargetQtyKey].ToLong(-1L) : param.TargetA.TargetQty);
            param.TargetA.TradeSide = (dic.ContainsKey(_ATradeSideKey) ? dic[_ATradeSideKey] : param.TargetA.TradeSide);
            param.TargetA.IsDelayHedge = (dic.ContainsKey(_ADelayHedgeKey) ? dic[_ADelayHedgeKey] == "true" ? true : false : param.TargetA.IsDelayHedge);
            param.TargetA.OppositeTradeSide = (dic.ContainsKey(_AOppositeTradeSideKey) ? dic[_AOppositeTradeSideKey] : param.TargetA.OppositeTradeSide);
            param.TargetA.ReferencePriceType = (dic.ContainsKey(_AReferencePriceTypeKey) ? dic[_AReferencePriceTypeKey] : param.TargetA.ReferencePriceType);
            param.TargetA.OppositeReferencePriceType = (dic.ContainsKey(_AOppositeReferencePriceTypeKey) ? dic[_AOppositeReferencePriceTypeKey] : param.TargetA.OppositeReferencePriceType);

            param.TargetA.IsUseIOPVCalc = (dic.ContainsKey(_AIsForIOPVCalcKey) ? dic[_AIsForIOPVCalcKey] == "true" ? true : false : param.TargetA.IsUseIOPVCalc);

            // The conversion back is applied after TradeSide is read and uses the newly read
            // symbol. ParamToDic converted the sides for EQD accounts, so this undoes it.
            if (CATSBizBase.IsEQDAcct(param.TargetA.AcctType))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetA.SymbolFull);
                param.TargetA.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetA.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                param.TargetA.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetA.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
            }

            if (param.TargetB == null)
            {
                param.TargetB = new ArbTargetInfo();
            }
            var acctTypeB = (dic.ContainsKey(_BAcctTypeKey) ? dic[_BAcctTypeKey] : param.TargetB.AcctType);
            var acctB = (dic.ContainsKey(_BAcctKey) ? dic[_BAcctKey] : param.TargetB.Acct);
            param.TargetB.SetAccount(acctB, acctTypeB);
            param.TargetB.SymbolFull = (dic.ContainsKey(_BSymbolKey) ? dic[_BSymbolKey] : param.TargetB.SymbolFull);
            param.TargetB.HedgeFlag = (dic.ContainsKey(_BHedgeFlag) ? dic[_BHedgeFlag] : param.TargetB.HedgeFlag);

            if (CATSBizBase.IsCreditAcct(acctTypeB))
            {
                param.TargetB.UseSpCash = (dic.ContainsKey(_BHedgeFlag) ?
                    dic[_BHedgeFlag] == WConst.UseSpcachText : param.TargetB.UseSpCash);
                param.TargetB.OppositeUseSpCash = (dic.ContainsKey(_BOppositeHedgeFlag) ?
                    dic[_BOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetB.OppositeUseSpCash);
            }
            else if (CATSBizBase.IsOptionAcct(acctTypeB))
            {
                param.TargetB.UseVolatilityCompare = (dic.ContainsKey(_BImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_BImpliedVolatilityCompareTypeKey])) || param.TargetB.UseVolatilityCompare;
                param.TargetB.ImpliedVolatilityCompareType = (dic.ContainsKey(_BImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_BImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_BImpliedVolatilityCompareTypeKey], true) :
                    param.TargetB.ImpliedVolatilityCompareType);
                param.TargetB.ImpliedVolatilityCompareValue = (dic.ContainsKey(_BImpliedVolatilityCompareValueKey) ? dic[_BImpliedVolatilityCompareValueKey].ToDouble(-1) :
                    param.TargetB.ImpliedVolatilityCompareValue);
            }

            param.TargetB.TargetQty = (dic.ContainsKey(_BTargetQtyKey) ? dic[_BTargetQtyKey].ToLong(-1L) : param.TargetB.TargetQty);
            param.TargetB.TradeSide = (dic.ContainsKey(_BTradeSideKey) ? dic[_BTradeSideKey] : param.TargetB.TradeSide);
            param.TargetB.IsDelayHedge = (dic.ContainsKey(_BDelayHedgeKey) ? dic[_BDelayHedgeKey] == "true" ? true : false : param.TargetB.IsDelayHedge);
            param.TargetB.OppositeTradeSide = (dic.ContainsKey(_BOppositeTradeSideKey) ? dic[_BOppositeTradeSideKey] : param.TargetB.OppositeTradeSide);
            param.TargetB.ReferencePriceType = (dic.ContainsKey(_BReferencePriceTypeKey) ? dic[_BReferencePriceTypeKey] : param.TargetB.ReferencePriceType);
            param.TargetB.OppositeReferencePriceType = (dic.ContainsKey(_BOppositeReferencePriceTypeKey) ? dic[_BOppositeReferencePriceTypeKey] : param.TargetB.OppositeReferencePriceType);

            param.TargetB.IsUseIOPVCalc = (dic.ContainsKey(_BIsForIOPVCalcKey) ? dic[_BIsForIOPVCalcKey] == "true" ? true : false : param.TargetB.IsUseIOPVCalc);

            if (CATSBizBase.IsEQDAcct(param.TargetB.AcctType))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetB.SymbolFull);
                param.TargetB.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetB.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                param.TargetB.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetB.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
            }

            // An optional leg is created only when its option flag is exactly "true". A "false"
            // flag does not null out a leg that already exists.
            if (dic.ContainsKey(_COptionKey) && dic[_COptionKey] == "true" && param.TargetC == null)
            {
                param.TargetC = new ArbTargetInfo();
            }
            if (param.TargetC != null)
            {
                var acctTypeC = (dic.ContainsKey(_CAcctTypeKey) ? dic[_CAcctTypeKey] : param.TargetC.AcctType);
                var acctC = (dic.ContainsKey(_CAcctKey) ? dic[_CAcctKey] : param.TargetC.Acct);
                param.TargetC.SetAccount(acctC, acctTypeC);
                param.TargetC.SymbolFull = (dic.ContainsKey(_CSymbolKey) ? dic[_CSymbolKey] : param.TargetC.SymbolFull);
                param.TargetC.HedgeFlag = (dic.ContainsKey(_CHedgeFlag) ? dic[_CHedgeFlag] : param.TargetC.HedgeFlag);

                if (CATSBizBase.IsCreditAcct(acctTypeC))
                {
                    param.TargetC.UseSpCash = (dic.ContainsKey(_CHedgeFlag) ?
                        dic[_CHedgeFlag] == WConst.UseSpcachText : param.TargetC.UseSpCash);
                    param.TargetC.OppositeUseSpCash = (dic.ContainsKey(_COppositeHedgeFlag) ?
                        dic[_COppositeHedgeFlag] == WConst.UseSpcachText : param.TargetC.OppositeUseSpCash);
                }
                else if (CATSBizBase.IsOptionAcct(acctTypeC))
                {
                    param.TargetC.UseVolatilityCompare = (dic.ContainsKey(_CImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_CImpliedVolatilityCompareTypeKey])) || param.TargetC.UseVolatilityCompare;
                    param.TargetC.ImpliedVolatilityCompareType = (dic.ContainsKey(_CImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_CImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_CImpliedVolatilityCompareTypeKey], true) :
                        param.TargetC.ImpliedVolatilityCompareType);
                    param.TargetC.ImpliedVolatilityCompareValue = (dic.ContainsKey(_CImpliedVolatilityCompareValueKey) ? dic[_CImpliedVolatilityCompareValueKey].ToDouble(-1) :
                        param.TargetC.ImpliedVolatilityCompareValue);
                }

                param.TargetC.TargetQty = (dic.ContainsKey(_CTargetQtyKey) ? dic[_CTargetQtyKey].ToLong(-1L) : param.TargetC.TargetQty);
                param.TargetC.TradeSide = (dic.ContainsKey(_CTradeSideKey) ? dic[_CTradeSideKey] : param.TargetC.TradeSide);
                param.TargetC.IsDelayHedge = (dic.ContainsKey(_CDelayHedgeKey) ? dic[_CDelayHedgeKey] == "true" ? true : false : param.TargetC.IsDelayHedge);
                param.TargetC.OppositeTradeSide = (dic.ContainsKey(_COppositeTradeSideKey) ? dic[_COppositeTradeSideKey] : param.TargetC.OppositeTradeSide);
                param.TargetC.ReferencePriceType = (dic.ContainsKey(_CReferencePriceTypeKey) ? dic[_CReferencePriceTypeKey] : param.TargetC.ReferencePriceType);
                param.TargetC.OppositeReferencePriceType = (dic.ContainsKey(_COppositeReferencePriceTypeKey) ? dic[_COppositeReferencePriceTypeKey] : param.TargetC.OppositeReferencePriceType);

                param.TargetC.IsUseIOPVCalc = (dic.ContainsKey(_CIsForIOPVCalcKey) ? dic[_CIsForIOPVCalcKey] == "true" ? true : false : param.TargetC.IsUseIOPVCalc);

                if (CATSBizBase.IsEQDAcct(param.TargetC.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetC.SymbolFull);
                    param.TargetC.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetC.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    param.TargetC.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetC.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (dic.ContainsKey(_DOptionKey) && dic[_DOptionKey] == "true" && param.TargetD == null)
            {
                param.TargetD = new ArbTargetInfo();
            }
            if (param.TargetD != null)
            {
                var acctTypeD = (dic.ContainsKey(_DAcctTypeKey) ? dic[_DAcctTypeKey] : param.TargetD.AcctType);
                var acctD = (dic.ContainsKey(_DAcctKey) ? dic[_DAcctKey] : param.TargetD.Acct);
                param.TargetD.SetAccount(acctD, acctTypeD);
                param.TargetD.SymbolFull = (dic.ContainsKey(_DSymbolKey) ? dic[_DSymbolKey] : param.TargetD.SymbolFull);
                param.TargetD.HedgeFlag = (dic.ContainsKey(_DHedgeFlag) ? dic[_DHedgeFlag] : param.TargetD.HedgeFlag);

                if (CATSBizBase.IsCreditAcct(acctTypeD))
                {
                    param.TargetD.UseSpCash = (dic.ContainsKey(_DHedgeFlag) ?
                        dic[_DHedgeFlag] == WConst.UseSpcachText : param.TargetD.UseSpCash);
                    param.TargetD.OppositeUseSpCash = (dic.ContainsKey(_DOppositeHedgeFlag) ?
                        dic[_DOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetD.OppositeUseSpCash);
                }
                else if (CATSBizBase.IsOptionAcct(acctTypeD))
                {
                    param.TargetD.UseVolatilityCompare = (dic.ContainsKey(_DImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_DImpliedVolatilityCompareTypeKey])) || param.TargetD.UseVolatilityCompare;
                    param.TargetD.ImpliedVolatilityCompareType = (dic.ContainsKey(_DImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_DImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_DImpliedVolatilityCompareTypeKey], true) :
                        param.TargetD.ImpliedVolatilityCompareType);
                    param.TargetD.ImpliedVolatilityCompareValue = (dic.ContainsKey(_DImpliedVolatilityCompareValueKey) ? dic[_DImpliedVolatilityCompareValueKey].ToDouble(-1) :
                        param.TargetD.ImpliedVolatilityCompareValue);
                }

                param.TargetD.TargetQty = (dic.ContainsKey(_DTargetQtyKey) ? dic[_DTargetQtyKey].ToLong(-1L) : param.TargetD.TargetQty);
                param.TargetD.TradeSide = (dic.ContainsKey(_DTradeSideKey) ? dic[_DTradeSideKey] : param.TargetD.TradeSide);
                param.TargetD.IsDelayHedge = (dic.ContainsKey(_DDelayHedgeKey) ? dic[_DDelayHedgeKey] == "true" ? true : false : param.TargetD.IsDelayHedge);
                param.TargetD.OppositeTradeSide = (dic.ContainsKey(_DOppositeTradeSideKey) ? dic[_DOppositeTradeSideKey] : param.TargetD.OppositeTradeSide);
                param.TargetD.ReferencePriceType = (dic.ContainsKey(_DReferencePriceTypeKey) ? dic[_DReferencePriceTypeKey] : param.TargetD.ReferencePriceType);
                param.TargetD.OppositeReferencePriceType = (dic.ContainsKey(_DOppositeReferencePriceTypeKey) ? dic[_DOppositeReferencePriceTypeKey] : param.TargetD.OppositeReferencePriceType);

                param.TargetD.IsUseIOPVCalc = (dic.ContainsKey(_DIsForIOPVCalcKey) ? dic[_DIsForIOPVCalcKey] == "true" ? true : false : param.TargetD.IsUseIOPVCalc);

                if (CATSBizBase.IsEQDAcct(param.TargetD.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetD.SymbolFull);
                    param.TargetD.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetD.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    param.TargetD.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetD.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (dic.ContainsKey(_EOptionKey) && dic[_EOptionKey] == "true" && param.TargetE == null)
            {
                param.TargetE = new ArbTargetInfo();
            }
            if (param.TargetE != null)
            {
                var acctTypeE = (dic.ContainsKey(_EAcctTypeKey) ? dic[_EAcctTypeKey] : param.TargetE.AcctType);
                var acctE = (dic.ContainsKey(_EAcctKey) ? dic[_EAcctKey] : param.TargetE.Acct);
                param.TargetE.SetAccount(acctE, acctTypeE);
                param.TargetE.SymbolFull = (dic.ContainsKey(_ESymbolKey) ? dic[_ESymbolKey] : param.TargetE.SymbolFull);
                param.TargetE.HedgeFlag = (dic.ContainsKey(_EHedgeFlag) ? dic[_EHedgeFlag] : param.TargetE.HedgeFlag);

                if (CATSBizBase.IsCreditAcct(acctTypeE))
                {
                    param.TargetE.UseSpCash = (dic.ContainsKey(_EHedgeFlag) ?
                        dic[_EHedgeFlag] == WConst.UseSpcachText : param.TargetE.UseSpCash);
                    param.TargetE.OppositeUseSpCash = (dic.ContainsKey(_EOppositeHedgeFlag) ?
                        dic[_EOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetE.OppositeUseSpCash);
                }
                else if (CATSBizBase.IsOptionAcct(acctTypeE))
                {
                    param.TargetE.UseVolatilityCompare = (dic.ContainsKey(_EImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_EImpliedVolatilityCompareTypeKey])) || param.TargetE.UseVolatilityCompare;
                    param.TargetE.ImpliedVolatilityCompareType = (dic.ContainsKey(_EImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_EImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_EImpliedVolatilityCompareTypeKey], true) :
                        param.TargetE.ImpliedVolatilityCompareType);
                    param.TargetE.ImpliedVolatilityCompareValue = (dic.ContainsKey(_EImpliedVolatilityCompareValueKey) ? dic[_EImpliedVolatilityCompareValueKey].ToDouble(-1) :
                        param.TargetE.ImpliedVolatilityCompareValue);
                }

                param.TargetE.TargetQty = (dic.ContainsKey(_ETargetQtyKey) ? dic[_ETargetQtyKey].ToLong(-1L) : param.TargetE.TargetQty);
                param.TargetE.TradeSide = (dic.ContainsKey(_ETradeSideKey) ? dic[_ETradeSideKey] : param.TargetE.TradeSide);
                param.TargetE.IsDelayHedge = (dic.ContainsKey(_EDelayHedgeKey) ? dic[_EDelayHedgeKey] == "true" ? true : false : param.TargetE.IsDelayHedge);
                param.TargetE.OppositeTradeSide = (dic.ContainsKey(_EOppositeTradeSideKey) ? dic[_EOppositeTradeSideKey] : param.TargetE.OppositeTradeSide);
                param.TargetE.ReferencePriceType = (dic.ContainsKey(_EReferencePriceTypeKey) ? dic[_EReferencePriceTypeKey] : param.TargetE.ReferencePriceType);
                param.TargetE.OppositeReferencePriceType = (dic.ContainsKey(_EOppositeReferencePriceTypeKey) ? dic[_EOppositeReferencePriceTypeKey] : param.TargetE.OppositeReferencePriceType);

                param.TargetE.IsUseIOPVCalc = (dic.ContainsKey(_EIsForIOPVCalcKey) ? dic[_EIsForIOPVCalcKey] == "true" ? true : false : param.TargetE.IsUseIOPVCalc);

                if (CATSBizBase.IsEQDAcct(param.TargetE.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetE.SymbolFull);
                    param.TargetE.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetE.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    param.TargetE.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetE.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (dic.ContainsKey(_FOptionKey) && dic[_FOptionKey] == "true" && param.TargetF == null)
            {
                param.TargetF = new ArbTargetInfo();
            }
            if (param.TargetF != null)
            {
                var acctTypeF = (dic.ContainsKey(_FAcctTypeKey) ? dic[_FAcctTypeKey] : param.TargetF.AcctType);
                var acctF = (dic.ContainsKey(_FAcctKey) ? dic[_FAcctKey] : param.TargetF.Acct);
                param.TargetF.SetAccount(acctF, acctTypeF);
                param.TargetF.SymbolFull = (dic.ContainsKey(_FSymbolKey) ? dic[_FSymbolKey] : param.TargetF.SymbolFull);
                param.TargetF.HedgeFlag = (dic.ContainsKey(_FHedgeFlag) ? dic[_FHedgeFlag] : param.TargetF.HedgeFlag);

                if (CATSBizBase.IsCreditAcct(acctTypeF))
                {
                    param.TargetF.UseSpCash = (dic.ContainsKey(_FHedgeFlag) ?
                        dic[_FHedgeFlag] == WConst.UseSpcachText : param.TargetF.UseSpCash);
                    param.TargetF.OppositeUseSpCash = (dic.ContainsKey(_FOppositeHedgeFlag) ?
                        dic[_FOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetF.OppositeUseSpCash);
                }
                else if (CATSBizBase.IsOptionAcct(acctTypeF))
                {
                    param.TargetF.UseVolatilityCompare = (dic.ContainsKey(_FImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_FImpliedVolatilityCompareTypeKey])) || param.TargetF.UseVolatilityCompare;
                    param.TargetF.ImpliedVolatilityCompareType = (dic.ContainsKey(_FImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_FImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_FImpliedVolatilityCompareTypeKey], true) :
                        param.TargetF.ImpliedVolatilityCompareType);
                    param.TargetF.ImpliedVolatilityCompareValue = (dic.ContainsKey(_FImpliedVolatilityCompareValueKey) ? dic[_FImpliedVolatilityCompareValueKey].ToDouble(-1) :
                        param.TargetF.ImpliedVolatilityCompareValue);
                }

                param.TargetF.TargetQty = (dic.ContainsKey(_FTargetQtyKey) ? dic[_FTargetQtyKey].ToLong(-1L) : param.TargetF.TargetQty);
                param.TargetF.TradeSide = (dic.ContainsKey(_FTradeSideKey) ? dic[_FTradeSideKey] : param.TargetF.TradeSide);
                param.TargetF.IsDelayHedge = (dic.ContainsKey(_FDelayHedgeKey) ? dic[_FDelayHedgeKey] == "true" ? true : false : param.TargetF.IsDelayHedge);
                param.TargetF.OppositeTradeSide = (dic.ContainsKey(_FOppositeTradeSideKey) ? dic[_FOppositeTradeSideKey] : param.TargetF.OppositeTradeSide);
                param.TargetF.ReferencePriceType = (dic.ContainsKey(_FReferencePriceTypeKey) ? dic[_FReferencePriceTypeKey] : param.TargetF.ReferencePriceType);
                param.TargetF.OppositeReferencePriceType = (dic.ContainsKey(_FOppositeReferencePriceTypeKey) ? dic[_FOppositeReferencePriceTypeKey] : param.TargetF.OppositeReferencePriceType);

                param.TargetF.IsUseIOPVCalc = (dic.ContainsKey(_FIsForIOPVCalcKey) ? dic[_FIsForIOPVCalcKey] == "true" ? true : false : param.TargetF.IsUseIOPVCalc);

                if (CATSBizBase.IsEQDAcct(param.TargetF.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetF.SymbolFull);
                    param.TargetF.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetF.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    param.TargetF.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetF.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (dic.ContainsKey(_GOptionKey) && dic[_GOptionKey] == "true" && param.TargetG == null)
            {
                param.TargetG = new ArbTargetInfo();
            }
            if (param.TargetG != null)
            {
                var acctTypeG = (dic.ContainsKey(_GAcctTypeKey) ? dic[_GAcctTypeKey] : param.TargetG.AcctType);
                var acctG = (dic.ContainsKey(_GAcctKey) ? dic[_GAcctKey] : param.TargetG.Acct);
                param.TargetG.SetAccount(acctG, acctTypeG);
                param.TargetG.SymbolFull = (dic.ContainsKey(_GSymbolKey) ? dic[_GSymbolKey] : param.TargetG.SymbolFull);
                param.TargetG.HedgeFlag = (dic.ContainsKey(_GHedgeFlag) ? dic[_GHedgeFlag] : param.TargetG.HedgeFlag);

                if (CATSBizBase.IsCreditAcct(acctTypeG))
                {
                    param.TargetG.UseSpCash = (dic.ContainsKey(_GHedgeFlag) ?
                        dic[_GHedgeFlag] == WConst.UseSpcachText : param.TargetG.UseSpCash);
                    param.TargetG.OppositeUseSpCash = (dic.ContainsKey(_GOppositeHedgeFlag) ?
                        dic[_GOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetG.OppositeUseSpCash);
                }
                else if (CATSBizBase.IsOptionAcct(acctTypeG))
                {
                    param.TargetG.UseVolatilityCompare = (dic.ContainsKey(_GImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_GImpliedVolatilityCompareTypeKey])) || param.TargetG.UseVolatilityCompare;
                    param.TargetG.ImpliedVolatilityCompareType = (dic.ContainsKey(_GImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_GImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_GImpliedVolatilityCompareTypeKey], true) :
                        param.TargetG.ImpliedVolatilityCompareType);
                    param.TargetG.ImpliedVolatilityCompareValue = (dic.ContainsKey(_GImpliedVolatilityCompareValueKey) ? dic[_GImpliedVolatilityCompareValueKey].ToDouble(-1) :
                        param.TargetG.ImpliedVolatilityCompareValue);
                }

                param.TargetG.TargetQty = (dic.ContainsKey(_GTargetQtyKey) ? dic[_GTargetQtyKey].ToLong(-1L) : param.TargetG.TargetQty);
                param.TargetG.TradeSide = (dic.ContainsKey(_GTradeSideKey) ? dic[_GTradeSideKey] : param.TargetG.TradeSide);
                param.TargetG.IsDelayHedge = (dic.ContainsKey(_GDelayHedgeKey) ? dic[_GDelayHedgeKey] == "true" ? true : false : param.TargetG.IsDelayHedge);
                param.TargetG.OppositeTradeSide = (dic.ContainsKey(_GOppositeTradeSideKey) ? dic[_GOppositeTradeSideKey] : param.TargetG.OppositeTradeSide);
                param.TargetG.ReferencePriceType = (dic.ContainsKey(_GReferencePriceTypeKey) ? dic[_GReferencePriceTypeKey] : param.TargetG.ReferencePriceType);
                param.TargetG.OppositeReferencePriceType = (dic.ContainsKey(_GOppositeReferencePriceTypeKey) ? dic[_GOppositeReferencePriceTypeKey] : param.TargetG.OppositeReferencePriceType);

                param.TargetG.IsUseIOPVCalc = (dic.ContainsKey(_GIsForIOPVCalcKey) ? dic[_GIsForIOPVCalcKey] == "true" ? true : false : param.TargetG.IsUseIOPVCalc);

                if (CATSBizBase.IsEQDAcct(param.TargetG.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetG.SymbolFull);
                    param.TargetG.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetG.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    param.TargetG.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetG.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (dic.ContainsKey(_HOptionKey) && dic[_HOptionKey] == "true" && param.TargetH == null)
            {
                param.TargetH = new ArbTargetInfo();
            }
            if (param.TargetH != null)
            {
                var acctTypeH = (dic.ContainsKey(_HAcctTypeKey) ? dic[_HAcctTypeKey] : param.TargetH.AcctType);
                var acctH = (dic.ContainsKey(_HAcctKey) ? dic[_HAcctKey] : param.TargetH.Acct);
                param.TargetH.SetAccount(acctH, acctTypeH);
                param.TargetH.SymbolFull = (dic.ContainsKey(_HSymbolKey) ? dic[_HSymbolKey] : param.TargetH.SymbolFull);
                param.TargetH.HedgeFlag = (dic.ContainsKey(_HHedgeFlag) ? dic[_HHedgeFlag] : param.TargetH.HedgeFlag);

                if (CATSBizBase.IsCreditAcct(acctTypeH))
                {
                    param.TargetH.UseSpCash = (dic.ContainsKey(_HHedgeFlag) ?
                        dic[_HHedgeFlag] == WConst.UseSpcachText : param.TargetH.UseSpCash);
                    param.TargetH.OppositeUseSpCash = (dic.ContainsKey(_HOppositeHedgeFlag) ?
                        dic[_HOppositeHedgeFlag] == WConst.UseSpcachText : param.TargetH.OppositeUseSpCash);
                }
                else if (CATSBizBase.IsOptionAcct(acctTypeH))
                {
                    param.TargetH.UseVolatilityCompare = (dic.ContainsKey(_HImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_HImpliedVolatilityCompareTypeKey])) || param.TargetH.UseVolatilityCompare;
                    param.TargetH.ImpliedVolatilityCompareType = (dic.ContainsKey(_HImpliedVolatilityCompareTypeKey) && !string.IsNullOrEmpty(dic[_HImpliedVolatilityCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_HImpliedVolatilityCompareTypeKey], true) :
                        param.TargetH.ImpliedVolatilityCompareType);
                    param.TargetH.ImpliedVolatilityCompareValue = (dic.ContainsKey(_HImpliedVolatilityCompareValueKey) ? dic[_HImpliedVolatilityCompareValueKey].ToDouble(-1) :
                        param.TargetH.ImpliedVolatilityCompareValue);
                }

                param.TargetH.TargetQty = (dic.ContainsKey(_HTargetQtyKey) ? dic[_HTargetQtyKey].ToLong(-1L) : param.TargetH.TargetQty);
                param.TargetH.TradeSide = (dic.ContainsKey(_HTradeSideKey) ? dic[_HTradeSideKey] : param.TargetH.TradeSide);
                param.TargetH.IsDelayHedge = (dic.ContainsKey(_HDelayHedgeKey) ? dic[_HDelayHedgeKey] == "true" ? true : false : param.TargetH.IsDelayHedge);
                param.TargetH.OppositeTradeSide = (dic.ContainsKey(_HOppositeTradeSideKey) ? dic[_HOppositeTradeSideKey] : param.TargetH.OppositeTradeSide);
                param.TargetH.ReferencePriceType = (dic.ContainsKey(_HReferencePriceTypeKey) ? dic[_HReferencePriceTypeKey] : param.TargetH.ReferencePriceType);
                param.TargetH.OppositeReferencePriceType = (dic.ContainsKey(_HOppositeReferencePriceTypeKey) ? dic[_HOppositeReferencePriceTypeKey] : param.TargetH.OppositeReferencePriceType);

                param.TargetH.IsUseIOPVCalc = (dic.ContainsKey(_HIsForIOPVCalcKey) ? dic[_HIsForIOPVCalcKey] == "true" ? true : false : param.TargetH.IsUseIOPVCalc);

                if (CATSBizBase.IsEQDAcct(param.TargetH.AcctType))
                {
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(param.TargetH.SymbolFull);
                    param.TargetH.TradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetH.TradeSide, commodity?.m_strCommodityType ?? string.Empty);
                    param.TargetH.OppositeTradeSide = CATSBizBase.EQDTradeSideConvertBack(param.TargetH.OppositeTradeSide, commodity?.m_strCommodityType ?? string.Empty);
                }
            }

            if (param.SettingInfo == null)
            {
                param.SettingInfo = new ArbOrderSettingInfo();
            }

            param.SettingInfo.OperationType = (dic.ContainsKey(_StrategyOrderTypeKey) && !string.IsNullOrEmpty(dic[_StrategyOrderTypeKey]) ? (ArbOperationType)Enum.Parse(typeof(ArbOperationType), dic[_StrategyOrderTypeKey], true) : param.SettingInfo.OperationType);
            param.SettingInfo.NeedSplitOrder = (dic.ContainsKey(_StrategySplitOptionKey) ? dic[_StrategySplitOptionKey] == "true" ? true : false : param.SettingInfo.NeedSplitOrder);
            param.SettingInfo.ProtectType = (dic.ContainsKey(_StrategyOrderProtectTypeKey) && !string.IsNullOrEmpty(dic[_StrategyOrderProtectTypeKey]) ? (ArbOrderProtectType)Enum.Parse(typeof(ArbOrderProtectType), dic[_StrategyOrderProtectTypeKey], true) : param.SettingInfo.ProtectType);
            param.SettingInfo.MSProtectSec = (dic.ContainsKey(_MSProtectSecKey) ? dic[_MSProtectSecKey].ToDouble(-1) : param.SettingInfo.MSProtectSec);
            param.SettingInfo.OSProtectSec = (dic.ContainsKey(_OSProtectSecKey) ? dic[_OSProtectSecKey].ToDouble(-1) : param.SettingInfo.OSProtectSec);
            param.SettingInfo.UseDirectPriceEnable = (dic.ContainsKey(_UseDirectPriceKey) ? dic[_UseDirectPriceKey] == "true" ? true : false : param.SettingInfo.UseDirectPriceEnable);
            // An empty or unparsable value falls back to 1, not -1.
            param.SettingInfo.Price1PlusTicksCount = (dic.ContainsKey(_Price1PlusTicksCountKey) && !string.IsNullOrEmpty(dic[_Price1PlusTicksCountKey]) ? dic[_Price1PlusTicksCountKey].ToInt(1) : param.SettingInfo.Price1PlusTicksCount);

            param.SettingInfo.Expression = (dic.ContainsKey(_ExpressionKey) ? dic[_ExpressionKey] : param.SettingInfo.Expression);
            param.SettingInfo.CompareType = (dic.ContainsKey(_CompareTypeKey) && !string.IsNullOrEmpty(dic[_CompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_CompareTypeKey], true) :
                param.SettingInfo.CompareType);
            param.SettingInfo.CompareValue = (dic.ContainsKey(_CompareValueKey) ? dic[_CompareValueKey].ToDouble(-1) : param.SettingInfo.CompareValue);

            param.SettingInfo.OppositeExpressionEnable = (dic.ContainsKey(_OppositeOptionKey) ? dic[_OppositeOptionKey] == "true" ? true : false : param.SettingInfo.OppositeExpressionEnable);

            param.SettingInfo.IgnoreCheckDepthVolume = (dic.ContainsKey(_IgnoreCheckDepthVolumeKey) ? dic[_IgnoreCheckDepthVolumeKey] == "true" ? true : false : param.SettingInfo.IgnoreCheckDepthVolume);
            param.SettingInfo.TotalCycleCount = (dic.ContainsKey(_TotalCycleCountKey) && !string.IsNullOrEmpty(dic[_TotalCycleCountKey]) ? dic[_TotalCycleCountKey].ToInt(1) : param.SettingInfo.TotalCycleCount);
            param.SettingInfo.OppositeCompareType = (dic.ContainsKey(_OppositeCompareTypeKey) && !string.IsNullOrEmpty(dic[_OppositeCompareTypeKey]) ? (ExpressionCompareType)Enum.Parse(typeof(ExpressionCompareType), dic[_OppositeCompareTypeKey], true) :
                param.SettingInfo.OppositeCompareType);
            param.SettingInfo.OppositeCompareValue = (dic.ContainsKey(_OppositeCompareValueKey) ? dic[_OppositeCompareValueKey].ToDouble(-1) : param.SettingInfo.OppositeCompareValue);
            param.SettingInfo.Precision = (dic.ContainsKey(_PrecisionKey) ? dic[_PrecisionKey].ToInt(-1) : param.SettingInfo.Precision);

            param.SettingInfo.TotalTargetUnitCnt = (dic.ContainsKey(_TotalTargetUnitCntKey) ? dic[_TotalTargetUnitCntKey].ToInt(-1) : param.SettingInfo.TotalTargetUnitCnt);
            param.SettingInfo.SingleOrderMaxUnit = (dic.ContainsKey(_SingleOrderMaxUnitKey) ? dic[_SingleOrderMaxUnitKey].ToInt(-1) : param.SettingInfo.SingleOrderMaxUnit);
            param.SettingInfo.FirstOrderCancelSec = (dic.ContainsKey(_FirstorderCancelSecKey) ? dic[_FirstorderCancelSecKey].ToInt(-1) : param.SettingInfo.FirstOrderCancelSec);
            param.SettingInfo.BeforeHandOrderPriceLevel = (dic.ContainsKey(_BeforeHandOrderPriceLevelKey) && !string.IsNullOrEmpty(dic[_BeforeHandOrderPriceLevelKey]) ?
                (ArbBeforeHandOrderPriceLevel)Enum.Parse(typeof(ArbBeforeHandOrderPriceLevel), dic[_BeforeHandOrderPriceLevelKey], true) :
                param.SettingInfo.BeforeHandOrderPriceLevel);
            // An empty or unparsable value falls back to 0, which matches the clamp in ParamToDic.
            param.SettingInfo.MaxCancelQty = (dic.ContainsKey(_MaxCancelQty) && !string.IsNullOrEmpty(dic[_MaxCancelQty]) ? dic[_MaxCancelQty].ToInt(0) : param.SettingInfo.MaxCancelQty);
            param.SettingInfo.TrigerIntervalTime = (dic.ContainsKey(_TrigerIntervalTime) ? dic[_TrigerIntervalTime].ToDouble(-1) : param.SettingInfo.TrigerIntervalTime);

            if (param.BuyOrderParam == null)
            {
                // A missing order block is created with the constructor argument before values are
                // overlaid.
                param.BuyOrderParam = new StrategyOrderParam(50000);
            }
            param.BuyOrderParam.PriceType = (dic.ContainsKey(_BuyPriceTypeKey) ? dic[_BuyPriceTypeKey] : param.BuyOrderParam.PriceType);
            param.BuyOrderParam.PriceOffsetTicks = (dic.ContainsKey(_BuyTicksKey) ? dic[_BuyTicksKey].ToInt(-1) : param.BuyOrderParam.PriceOffsetTicks);
            param.BuyOrderParam.ReplacePriceType = (dic.ContainsKey(_BuyReplacePriceTypeKey) ? dic[_BuyReplacePriceTypeKey] : param.BuyOrderParam.ReplacePriceType);
            param.BuyOrderParam.ReplacePriceOffsetTicks = (dic.ContainsKey(_BuyReplaceTicksKey) ? dic[_BuyReplaceTicksKey].ToInt(-1) : param.BuyOrderParam.ReplacePriceOffsetTicks);
            param.BuyOrderParam.AutoCancelSec = (dic.ContainsKey(_BuyAutoCancelTimeKey) ? dic[_BuyAutoCancelTimeKey].ToInt(-1) : param.BuyOrderParam.AutoCancelSec);
            param.BuyOrderParam.NumReplace = (dic.ContainsKey(_BuyMaxReplaceCountKey) ? dic[_BuyMaxReplaceCountKey].ToInt(-1) : param.BuyOrderParam.NumReplace);

            if (param.SellOrderParam == null)
            {
                param.SellOrderParam = new StrategyOrderParam(50000);
            }
            param.SellOrderParam.PriceType = (dic.ContainsKey(_SellPriceTypeKey) ? dic[_SellPriceTypeKey] : param.SellOrderParam.PriceType);
            param.SellOrderParam.PriceOffsetTicks = (dic.ContainsKey(_SellTicksKey) ? dic[_SellTicksKey].ToInt(-1) : param.SellOrderParam.PriceOffsetTicks);
            param.SellOrderParam.ReplacePriceType = (dic.ContainsKey(_SellReplacePriceTypeKey) ? dic[_SellReplacePriceTypeKey] : param.SellOrderParam.ReplacePriceType);
            param.SellOrderParam.ReplacePriceOffsetTicks = (dic.ContainsKey(_SellReplaceTicksKey) ? dic[_SellReplaceTicksKey].ToInt(-1) : param.SellOrderParam.ReplacePriceOffsetTicks);
            param.SellOrderParam.AutoCancelSec = (dic.ContainsKey(_SellAutoCancelTimeKey) ? dic[_SellAutoCancelTimeKey].ToInt(-1) : param.SellOrderParam.AutoCancelSec);
            param.SellOrderParam.NumReplace = (dic.ContainsKey(_SellMaxReplaceCountKey) ? dic[_SellMaxReplaceCountKey].ToInt(-1) : param.SellOrderParam.NumReplace);

            // These read back the HHmmss text written by ParamToDic.
            param.BeginTime1 = (dic.ContainsKey(_BeginTime1Key) ? dic[_BeginTime1Key].ToDateTimeNew() : param.BeginTime1);
            param.EndTime1 = (dic.ContainsKey(_EndTime1Key) ? dic[_EndTime1Key].ToDateTimeNew() : param.EndTime1);
            param.BeginTime2 = (dic.ContainsKey(_BeginTime2Key) ? dic[_BeginTime2Key].ToDateTimeNew() : param.BeginTime2);
            param.EndTime2 = (dic.ContainsKey(_EndTime2Key) ? dic[_EndTime2Key].ToDateTimeNew() : param.EndTime2);
            param.BeginTime3 = (dic.ContainsKey(_BeginTime3Key) ? dic[_BeginTime3Key].ToDateTimeNew() : param.BeginTime3);
            param.EndTime3 = (dic.ContainsKey(_EndTime3Key) ? dic[_EndTime3Key].ToDateTimeNew() : param.EndTime3);
        }

        /// <summary>
        /// This applies a server instance update: display fields first, then the settings, then the
        /// odd-lot values and fill totals.
        /// </summary>
        private void InstanceUpdate(ArbInstanceViewModel vm, AlgoInstanceInfoEx info)
        {
            if (vm == null || info == null)
            {
                return;
            }

            // Enum.Parse in FillParamFromDic throws on unknown text. The catch logs the error and
            // leaves the view model partly updated.
            try
            {
                var param = info.m_Params;
                // An empty map is treated as "no update", so the existing display values stay as
                // they are.
                if (param != null && param.Count > 0)
                {
                    vm.CurStrategySide = param.ContainsKey(_CurStrategySideKey) ? param[_CurStrategySideKey] : vm.CurStrategySide;

                    vm.ForwardExpressionResult = param.ContainsKey(_ForwardExpressionResultKey) ? param[_ForwardExpressionResultKey] : vm.ForwardExpressionResult;
                    vm.OppositeExpressionResult = param.ContainsKey(_OppositeExpressionResultKey) ? param[_OppositeExpressionResultKey] : vm.OppositeExpressionResult;
                    // A value that does not parse becomes -1, not NaN.
                    vm.ForwardExpressionResultValue = param.ContainsKey(_ForwardValueKey) ? param[_ForwardValueKey].ToDouble(-1) : vm.ForwardExpressionResultValue;
                    vm.OppositeExpressionResultValue = param.ContainsKey(_OppositeValueKey) ? param[_OppositeValueKey].ToDouble(-1) : vm.OppositeExpressionResultValue;

                    // The server's parameter map is merged back into the view model's settings, so
                    // server-side changes show in the UI. Keys that are absent keep their current
                    // values.
                    FillParamFromDic(param, vm.Param);

                    if (param.ContainsKey(_IgnoreOddLotKey))
                    {
                        // The value is a ';'-separated list of 16 numbers: the first eight are
                        // forward legs A to H, the next eight are opposite legs A to H. Any other
                        // count is ignored, which leaves the earlier odd-lot values in place.
                        var value = param[_IgnoreOddLotKey].Split(';');
                        if (value != null && value.Length == 16)
                        {
                            vm.AIgnoreOddLotQty = value[0].ToDouble(-1);
                            vm.BIgnoreOddLotQty = value[1].ToDouble(-1);
                            vm.CIgnoreOddLotQty = value[2].ToDouble(-1);
                            vm.DIgnoreOddLotQty = value[3].ToDouble(-1);
                            vm.EIgnoreOddLotQty = value[4].ToDouble(-1);
                            vm.FIgnoreOddLotQty = value[5].ToDouble(-1);
                            vm.GIgnoreOddLotQty = value[6].ToDouble(-1);
                            vm.HIgnoreOddLotQty = value[7].ToDouble(-1);

                            vm.AOppoIgnoreOddLotQty = value[8].ToDouble(-1);
                            vm.BOppoIgnoreOddLotQty = value[9].ToDouble(-1);
                            vm.COppoIgnoreOddLotQty = value[10].ToDouble(-1);
                            vm.DOppoIgnoreOddLotQty = value[11].ToDouble(-1);
                            vm.EOppoIgnoreOddLotQty = value[12].ToDouble(-1);
                            vm.FOppoIgnoreOddLotQty = value[13].ToDouble(-1);
                            vm.GOppoIgnoreOddLotQty = value[14].ToDouble(-1);
                            vm.HOppoIgnoreOddLotQty = value[15].ToDouble(-1);

                            // Fill figures depend on the odd-lot values just read, so they are
                            // recomputed here, after parsing.
                            UpdateFillQtys(vm);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEvent, string.Empty, "remind", "Background parameter incomplete or abnormal, instance not shown,ID{0},information:{1},\n{2}", info.algoInstId, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Any change to the execution statistics triggers a recomputation of fills and completed
        /// rounds.
        /// </summary>
        private void ExecStaticUpdate(ArbInstanceViewModel vm, CATSBizAlgoExecStaticUpdate staticUpdate)
        {
            UpdateFillQtys(vm);
        }

        /// <summary>
        /// This splits each leg's filled quantity into the part in the current round and the part
        /// from completed rounds, for the forward and opposite sides, and derives the
        /// completed-round counts.
        /// </summary>
        private void UpdateFillQtys(ArbInstanceViewModel vm)
        {
            if (vm == null)
            {
                return;
            }

            // The view cached on the view model is preferred. The adapter lookup is the fallback
            // when it is not yet attached.
            var view = vm.ExecStatisDataView == null ? _Adapter.GetExecStatisDatasView(vm.InstanceID) : vm.ExecStatisDataView;
            if (view == null)
            {
                return;
            }

            var param = vm.Param;
            if (param == null)
            {
                return;
            }

            // All per-leg figures are reset to NaN first, so a leg that has no matching execution
            // row shows as empty rather than keeping a stale value.
            vm.ACurFilledQty = double.NaN;
            vm.AFinishFilledQty = double.NaN;
            vm.AOppoCurFilledQty = double.NaN;
            vm.AOppoFinishFilledQty = double.NaN;
            vm.BCurFilledQty = double.NaN;
            vm.BFinishFilledQty = double.NaN;
            vm.BOppoCurFilledQty = double.NaN;
            vm.BOppoFinishFilledQty = double.NaN;
            vm.CCurFilledQty = double.NaN;
            vm.CFinishFilledQty = double.NaN;
            vm.COppoCurFilledQty = double.NaN;
            vm.COppoFinishFilledQty = double.NaN;
            vm.DCurFilledQty = double.NaN;
            vm.DFinishFilledQty = double.NaN;
            vm.DOppoCurFilledQty = double.NaN;
            vm.DOppoFinishFilledQty = double.NaN;
            vm.ECurFilledQty = double.NaN;
            vm.EFinishFilledQty = double.NaN;
            vm.EOppoCurFilledQty = double.NaN;
            vm.EOppoFinishFilledQty = double.NaN;
            vm.FCurFilledQty = double.NaN;
            vm.FFinishFilledQty = double.NaN;
            vm.FOppoCurFilledQty = double.NaN;
            vm.FOppoFinishFilledQty = double.NaN;
            vm.GCurFilledQty = double.NaN;
            vm.GFinishFilledQty = double.NaN;
            vm.GOppoCurFilledQty = double.NaN;
            vm.GOppoFinishFilledQty = double.NaN;
            vm.HCurFilledQty = double.NaN;
            vm.HFinishFilledQty = double.NaN;
            vm.HOppoCurFilledQty = double.NaN;
            vm.HOppoFinishFilledQty = double.NaN;

            // The execution statistics collection is enumerated under its own sync object, because
            // other code updates it while this loop runs.
            lock (view.SyncObject)
            {
                // There is one slot per leg, A to H, in that order. The value -1 marks "no data
                // for this leg", and the slot indexes below depend on this order.
                var finishTimesList = new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1 };
                var oppoFinishTimesList = new List<int>() { -1, -1, -1, -1, -1, -1, -1, -1 };

                // One row can match several legs when they share a symbol. Within one leg, the
                // forward side is checked first, so a trade side equal to both the forward and the
                // opposite side counts only as forward.
                foreach (StrategyExecStatisDataViewModel item in view.SourceCollection)
                {
                    if (param.TargetA != null && param.TargetA.SymbolFull == item.SymbolFull)
                    {
                        // Quantity of this leg in one full round: TotalTargetUnitCnt × per-unit
                        // TargetQty, e.g. 10 units × 200 = 2000. It uses SettingInfo without a
                        // null check, so SettingInfo must be set before fills arrive;
                        // FillParamFromDic always creates it.
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetA.TargetQty;
                        if (param.TargetA.TradeSide == item.Tradeside)
                        {
                            // The ignored odd-lot quantity is added before the modulo so that the
                            // remainder lines up with round boundaries. Example: filled 4500, odd
                            // lot 100, round 2000 gives (4600 % 2000) = 600 in the current round
                            // and 3900 counted as finished. When val is 0 the double modulo yields
                            // NaN rather than throwing.
                            vm.ACurFilledQty = (item.FilledQty + vm.AIgnoreOddLotQty) % val;
                            vm.AFinishFilledQty = item.FilledQty - vm.ACurFilledQty;

                            // This guard keeps the round count at -1 when the round size is zero
                            // or negative, so a leg with no target does not drag the overall
                            // minimum to zero or fail the division.
                            if (val > 0)
                            {
                                // The count is truncated toward zero. 3900 / 2000 gives 1
                                // completed round.
                                finishTimesList[0] = (int)(vm.AFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetA.OppositeTradeSide == item.Tradeside)
                        {
                            vm.AOppoCurFilledQty = (item.FilledQty + vm.AOppoIgnoreOddLotQty) % val;
                            vm.AOppoFinishFilledQty = item.FilledQty - vm.AOppoCurFilledQty;

                            if (val > 0)
                            {
                                oppoFinishTimesList[0] = (int)(vm.AOppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetB != null && param.TargetB.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetB.TargetQty;

                        if (param.TargetB.TradeSide == item.Tradeside)
                        {
                            vm.BCurFilledQty = (item.FilledQty + vm.BIgnoreOddLotQty) % val;
                            vm.BFinishFilledQty = item.FilledQty - vm.BCurFilledQty;

                            if (val > 0)
                            {
                                finishTimesList[1] = (int)(vm.BFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetB.OppositeTradeSide == item.Tradeside)
                        {
                            vm.BOppoCurFilledQty = (item.FilledQty + vm.BOppoIgnoreOddLotQty) % val;
                            vm.BOppoFinishFilledQty = item.FilledQty - vm.BOppoCurFilledQty;

                            if (val > 0)
                            {
                                oppoFinishTimesList[1] = (int)(vm.BOppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetC != null && param.TargetC.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetC.TargetQty;
                        if (param.TargetC.TradeSide == item.Tradeside)
                        {
                            vm.CCurFilledQty = (item.FilledQty + vm.CIgnoreOddLotQty) % val;
                            vm.CFinishFilledQty = item.FilledQty - vm.CCurFilledQty;

                            if (val > 0)
                            {
                                finishTimesList[2] = (int)(vm.CFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetC.OppositeTradeSide == item.Tradeside)
                        {
                            vm.COppoCurFilledQty = (item.FilledQty + vm.COppoIgnoreOddLotQty) % val;
                            vm.COppoFinishFilledQty = item.FilledQty - vm.COppoCurFilledQty;

                            if (val > 0)
                            {
                                oppoFinishTimesList[2] = (int)(vm.COppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetD != null && param.TargetD.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetD.TargetQty;
                        if (param.TargetD.TradeSide == item.Tradeside)
                        {
                            vm.DCurFilledQty = (item.FilledQty + vm.DIgnoreOddLotQty) % val;
                            vm.DFinishFilledQty = item.FilledQty - vm.DCurFilledQty;
                            if (val > 0)
                            {
                                finishTimesList[3] = (int)(vm.DFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetD.OppositeTradeSide == item.Tradeside)
                        {
                            vm.DOppoCurFilledQty = (item.FilledQty + vm.DOppoIgnoreOddLotQty) % val;
                            vm.DOppoFinishFilledQty = item.FilledQty - vm.DOppoCurFilledQty;
                            if (val > 0)
                            {
                                oppoFinishTimesList[3] = (int)(vm.DOppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetE != null && param.TargetE.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetE.TargetQty;
                        if (param.TargetE.TradeSide == item.Tradeside)
                        {
                            vm.ECurFilledQty = (item.FilledQty + vm.EIgnoreOddLotQty) % val;
                            vm.EFinishFilledQty = item.FilledQty - vm.ECurFilledQty;

                            if (val > 0)
                            {
                                finishTimesList[4] = (int)(vm.EFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetE.OppositeTradeSide == item.Tradeside)
                        {
                            vm.EOppoCurFilledQty = (item.FilledQty + vm.EOppoIgnoreOddLotQty) % val;
                            vm.EOppoFinishFilledQty = item.FilledQty - vm.EOppoCurFilledQty;

                            if (val > 0)
                            {
                                oppoFinishTimesList[4] = (int)(vm.EOppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetF != null && param.TargetF.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetF.TargetQty;
                        if (param.TargetF.TradeSide == item.Tradeside)
                        {
                            vm.FCurFilledQty = (item.FilledQty + vm.FIgnoreOddLotQty) % val;
                            vm.FFinishFilledQty = item.FilledQty - vm.FCurFilledQty;

                            if (val > 0)
                            {
                                finishTimesList[5] = (int)(vm.FFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetF.OppositeTradeSide == item.Tradeside)
                        {
                            vm.FOppoCurFilledQty = (item.FilledQty + vm.FOppoIgnoreOddLotQty) % val;
                            vm.FOppoFinishFilledQty = item.FilledQty - vm.FOppoCurFilledQty;

                            if (val > 0)
                            {
                                oppoFinishTimesList[5] = (int)(vm.FOppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetG != null && param.TargetG.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetG.TargetQty;
                        if (param.TargetG.TradeSide == item.Tradeside)
                        {
                            vm.GCurFilledQty = (item.FilledQty + vm.GIgnoreOddLotQty) % val;
                            vm.GFinishFilledQty = item.FilledQty - vm.GCurFilledQty;

                            if (val > 0)
                            {
                                finishTimesList[6] = (int)(vm.GFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetG.OppositeTradeSide == item.Tradeside)
                        {
                            vm.GOppoCurFilledQty = (item.FilledQty + vm.GOppoIgnoreOddLotQty) % val;
                            vm.GOppoFinishFilledQty = item.FilledQty - vm.GOppoCurFilledQty;
                            if (val > 0)
                            {
                                oppoFinishTimesList[6] = (int)(vm.GOppoFinishFilledQty / val);
                            }
                        }
                    }
                    if (param.TargetH != null && param.TargetH.SymbolFull == item.SymbolFull)
                    {
                        var val = param.SettingInfo.TotalTargetUnitCnt * param.TargetH.TargetQty;
                        if (param.TargetH.TradeSide == item.Tradeside)
                        {
                            vm.HCurFilledQty = (item.FilledQty + vm.HIgnoreOddLotQty) % val;
                            vm.HFinishFilledQty = item.FilledQty - vm.HCurFilledQty;
                            if (val > 0)
                            {
                                finishTimesList[7] = (int)(vm.HFinishFilledQty / val);
                            }
                        }
                        else if (param.TargetH.OppositeTradeSide == item.Tradeside)
                        {
                            vm.HOppoCurFilledQty = (item.FilledQty + vm.HOppoIgnoreOddLotQty) % val;
                            vm.HOppoFinishFilledQty = item.FilledQty - vm.HOppoCurFilledQty;
                            if (val > 0)
                            {
                                oppoFinishTimesList[7] = (int)(vm.HOppoFinishFilledQty / val);
                            }
                        }
                    }
                }
                // Slots still at -1 are legs with no matching execution row, or with a zero round
                // size. They are dropped so that only legs with real data limit the count.
                var legalFinishTimesList = finishTimesList?.Where(x => x != -1).ToList();
                var legalOppoFinishTimesList = oppoFinishTimesList?.Where(x => x != -1).ToList();
                // Completed rounds are set by the slowest leg. For example, legs at 3, 2 and 5
                // give 2. When no leg reports, the value is 0.
                vm.FinishTimes = legalFinishTimesList == null || legalFinishTimesList.Count <= 0 ? 0 : legalFinishTimesList.Min();
                vm.OppoFinishTimes = legalOppoFinishTimesList == null || legalOppoFinishTimesList.Count <= 0 ? 0 : legalOppoFinishTimesList.Min();
            }
        }
    }
}
