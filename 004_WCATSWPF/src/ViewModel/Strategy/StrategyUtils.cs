/*
 * Turns a UniversalInstruction into a strategy add view model and fills it from the instruction.
 * The instruction's strategy type and trade side are first mapped to a StrategyType. That value
 * picks both which view model to construct (algo, buy or sell scan order, or single order) and
 * which Config method copies account, symbol, quantity, trade side and the type-specific
 * parameters parsed from instruction.Param. Creation and configuration run together through
 * CreateAddViewModel, or separately through CreateEmptyAddViewModel followed by
 * ConfigAddViewModel. Unmapped types yield null, and every Config method returns unchanged when
 * given a null view model or instruction.
 */
using PaaSLib;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;
using MessageBoxUtils;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Only static helpers; the sole state is the limit-price parameter key at the end.
    /// </summary>
    public class StrategyUtils
    {
        #region temp when send and receive 

        /// <summary>
        /// Builds the view model that matches the instruction's mapped type, leaving most values
        /// for ConfigAddViewModel to fill later. The sell scan-order case is also configured here
        /// at once. Returns null for a null instruction, an unmapped type, or a type with no case
        /// below.
        /// </summary>
        public static IStrategyAddViewModel CreateEmptyAddViewModel(UniversalInstruction instruction)
        {
            if (instruction == null)
                return null;
            // A null result means the strategy type and trade side map to no known StrategyType.
            var strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if (strategyType == null)
                return null;

            IStrategyAddViewModel addVM = null;
            var type = strategyType.Value;
            switch (type)
            {
                case StrategyType.Alog:                    
                    addVM = new AlgoAddViewModelEx(instruction.SourceChannel);                    
                    break;
                case StrategyType.Buy_ScanOrder:                    
                    // The scan-order view model receives the trade side at construction;
                    // ConfigSPAddViewModel later compares it with the instruction's side.
                    addVM = new SPAddViewModel(instruction.TradeSide, instruction.SourceChannel);                    
                    break;
                case StrategyType.Sell_ScanOrder:
                    addVM = new SPAddViewModel(instruction.TradeSide, instruction.SourceChannel);

                    ConfigSPAddViewModel(addVM as SPAddViewModel, instruction);
                    break;
                case StrategyType.SingleOrder:
                    addVM = new SingleOrderStrategyAddViewModel(instruction.SourceChannel);                   
                    break;
                default:
                    break;
            }
            return addVM;
        }

        /// <summary>
        /// Second step after CreateEmptyAddViewModel: it re-derives the type and dispatches to the
        /// matching Config method. Each cast uses as, so a view model of another class arrives as
        /// null and that Config method does nothing.
        /// </summary>
        public static void ConfigAddViewModel(IStrategyAddViewModel addVM, UniversalInstruction instruction)
        {
            if (addVM == null || instruction == null)
                return;
            var strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if (strategyType == null)
                return;
            switch (strategyType.Value)
            {
                case StrategyType.Alog:
                    ConfigAlgoAddViewModel(addVM as AlgoAddViewModelEx, instruction);
                    break;
                case StrategyType.Buy_ScanOrder:
                    ConfigSPAddViewModel(addVM as SPAddViewModel, instruction);
                    break;
                case StrategyType.Sell_ScanOrder:
                    ConfigSPAddViewModel(addVM as SPAddViewModel, instruction);
                    break;
                case StrategyType.SingleOrder:
                    ConfigSingleOrderAddViewModel(addVM as SingleOrderStrategyAddViewModel, instruction);
                    break;
                default:
                    break;
            }
        }

        #endregion temp

        /// <summary>
        /// One-step form that constructs and configures in the same switch. For example, an
        /// instruction mapping to Buy_ScanOrder yields an SPAddViewModel built with the
        /// instruction's trade side and then filled by ConfigSPAddViewModel; a type outside the
        /// four cases returns null.
        /// </summary>
        public static IStrategyAddViewModel CreateAddViewModel(UniversalInstruction instruction)
        {
            if (instruction == null)
                return null;

            var strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if (strategyType == null)
                return null;

            IStrategyAddViewModel addVM = null;
            var type = strategyType.Value;
            switch (type)
            {
                case StrategyType.Alog:
                    addVM = new AlgoAddViewModelEx(instruction.SourceChannel);
                    ConfigAlgoAddViewModel(addVM as AlgoAddViewModelEx, instruction);
                    break;
                case StrategyType.Buy_ScanOrder:
                    addVM = new SPAddViewModel(instruction.TradeSide, instruction.SourceChannel);
                    ConfigSPAddViewModel(addVM as SPAddViewModel, instruction);
                    break;
                case StrategyType.Sell_ScanOrder:
                    addVM = new SPAddViewModel(instruction.TradeSide, instruction.SourceChannel);
                    ConfigSPAddViewModel(addVM as SPAddViewModel, instruction);
                    break;
                case StrategyType.SingleOrder:
                    addVM = new SingleOrderStrategyAddViewModel(instruction.SourceChannel);
                    ConfigSingleOrderAddViewModel(addVM as SingleOrderStrategyAddViewModel, instruction);
                    break;
                default:
                    break;
            }
            return addVM;
        }

        /// <summary>
        /// Copies an instruction into an algo view model: account, symbol, stock account, target
        /// amount or quantity, trade side and open/close name. For algo instructions it also copies
        /// the hedge flag, stock account and algorithm inputs parsed from Param.
        /// </summary>
        public static void ConfigAlgoAddViewModel(AlgoAddViewModelEx addVM, UniversalInstruction instruction)
        {
            if (addVM == null || instruction == null)
                return;
            addVM.SymbolFull = instruction.SymbolFull;            
            addVM.SetAccount(instruction.Account, instruction.AcctType);            
            // Reads the symbol assigned just above, so it must follow that assignment; the
            // resulting exchange is passed with the stock account to SetStockAcct.
            string exchange = WHelper.ExtractExchange(addVM.SymbolFull);
            addVM.SetStockAcct(exchange, instruction.StockAcct);

            // A non-empty target amount takes precedence, and only otherwise is the target
            // quantity used; IsCurrentTargetAmt records which one was set. For example, TargetAmt
            // "50000" sets the amount and TargetQty is ignored.
            if (!string.IsNullOrEmpty(instruction.TargetAmt))
            {
                addVM.TargetAmt = instruction.TargetAmt.ToDouble(-1);
                addVM.IsCurrentTargetAmt = true;

            }
            else
            {
                addVM.TargetQty = instruction.TargetQty.ToInt(-1);
                addVM.IsCurrentTargetAmt = false;
            }

            //买卖方向，存在需处理的情况,1买,2卖
            if (addVM.SymbolType == (int)SymbolTypeEnum.FutureType || addVM.SymbolType == (int)SymbolTypeEnum.OptionType)
            {
                if (CATSBizBase.IsEQDAcct(addVM.AccountType) || CATSBizBase.IsSWAPAcct(addVM.AccountType))
                {
                    addVM.TradeSide = instruction.TradeSide;
                }
                else
                {
                    addVM.TradeSide = WHelper.IsBuyTradeSide(instruction.TradeSide) ? "1" : "2";
                }
            }
            else
            {
                addVM.TradeSide = instruction.TradeSide;
            }

            // The open/close name comes from the instruction's original trade side, not from the
            // possibly collapsed value assigned above.
            addVM.CheckedOpenCloseName = AlgoAddViewModelEx.GetOpenCloseNameByTradeSide(instruction.TradeSide);

            // The type is mapped again so that parameter parsing matches the instruction even when
            // this method is called directly rather than through a dispatcher.
            var strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if(strategyType != null)
            {
                switch (strategyType.Value)
                {
                    case StrategyType.Alog:
                        {
                            //从指令的Param，取对应的Algo参数
                            var paramDic = UniversalUtils.ToDictionary(instruction.Param);

                            // Missing keys give empty strings. The StockAcct assignment below
                            // replaces whatever value addVM held before with the Param value.
                            addVM.CheckedHedgeFlag = paramDic.ContainsKey(UniversalUtils._Algo_HedgeFlagKey) ? paramDic[UniversalUtils._Algo_HedgeFlagKey] : string.Empty;

                            addVM.StockAcct = paramDic.ContainsKey(UniversalUtils._Algo_StockAcctKey) ? paramDic[UniversalUtils._Algo_StockAcctKey] : string.Empty;
                            // A null parse result leaves the view model's existing algo parameters
                            // untouched.
                            var algoParam = UniversalUtils.ToAlgoParam(instruction.Param, instruction.AcctType);
                            if (algoParam != null)
                            {
                                // A fresh parameter view model replaces any previous one before
                                // the algorithm is selected by its id, with false passed as the
                                // second argument.
                                addVM.AlgoParam = new AlgoParamViewModel(null);
                                addVM.AlgoParam.SelectAlgoByID(algoParam.AlgoId, false);
                                //根据账户类型设置一些变了
                                AlgoHelper.SetAlgoParamByAcctType(addVM.AccountType, algoParam);

                                // Both input lists must exist. The selected algorithm's inputs are
                                // cleared and replaced by Copy of each parsed input, in parsed
                                // order. The limit-price tick adjustment that follows searches
                                // this replaced list, so it must come after the replacement.
                                if (algoParam.InputParam != null && addVM.AlgoParam.InputParam != null)
                                {
                                    addVM.AlgoParam.InputParam.Clear();
                                    addVM.AlgoParam.InputParam.AddRange(algoParam.InputParam.Select(x => x.Copy()).ToList());

                                    //为添加入参的限价最小变动价位加了个非常小的限制
                                    UpdateLimitPriceTickSize(addVM);

                                    //选中算法后，检查当前算法是否存在动态步长最小变动单位参数，并自动匹配
                                    addVM.SetupDynamicTickSizeParams();
                                }
                            }
                            break;
                        }

                    // A single-order instruction routed through this method gets only its hedge
                    // flag, read from the single-order key.
                    case StrategyType.SingleOrder:
                        {
                            //从指令的Param，取对应的Algo参数
                            var paramDic = UniversalUtils.ToDictionary(instruction.Param);
                            addVM.CheckedHedgeFlag = paramDic.ContainsKey(UniversalUtils._SingleOrder_HedgeFlagKey) ? paramDic[UniversalUtils._SingleOrder_HedgeFlagKey] : string.Empty;
                            break;
                        }
                }
            }

           
        }

        /// <summary>
        /// Sets the display format and step of the limit-price input from the symbol's tick size.
        /// Does nothing when the inputs are missing, when no input's name equals
        /// LimitPrice_ParamKey, or when that input is not a FloatAlgoParam.
        /// </summary>
        private static void UpdateLimitPriceTickSize(AlgoAddViewModelEx addVM)
        {
            if (addVM == null || addVM.AlgoParam == null || addVM.AlgoParam.InputParam == null)
                return;

            var limitPriceParam = addVM.AlgoParam.InputParam.FirstOrDefault(x => x.ParamName == LimitPrice_ParamKey);
            if (limitPriceParam == null)
                return;

            var floatAlgoParam = limitPriceParam as FloatAlgoParam;
            if (floatAlgoParam == null)
                return;

            // A blank symbol skips the market-data lookup and falls through to the defaults below;
            // so does a symbol for which the manager returns no commodity.
            var Commodity = !addVM.SymbolFull.IsNullOrEmptyOrWhiteSpace() ? CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(addVM.SymbolFull) : null;
            if (Commodity != null)
            {
                //只有TickSize的小数位数超过FloatAlgoParam.DefaultTick需要重新设置小数位数，
                //否则为FloatAlgoParam本身默认
                
                int confPrecision = WHelper.GetDoubleDecimalPlaces(Commodity.m_dblTickSize);
                // Precision never drops below DefaultTick. For example, a tick of 0.001 gives a
                // precision of 3, so the format is "N" plus the larger of 3 and DefaultTick. The
                // increment becomes "0.001" only if 3 exceeds DefaultTick; otherwise
                // DefaultIncrement is used.
                floatAlgoParam.FormatType = "N" + Math.Max(confPrecision, FloatAlgoParam.DefaultTick);
                floatAlgoParam.IncrementValue = confPrecision > FloatAlgoParam.DefaultTick ? Commodity.m_dblTickSize.ToString() : FloatAlgoParam.DefaultIncrement;
            }
            else
            {
                // Without a commodity, both values return to the FloatAlgoParam defaults,
                // replacing any earlier adjustment.
                floatAlgoParam.FormatType = FloatAlgoParam.DefaultFormatString;
                floatAlgoParam.IncrementValue = FloatAlgoParam.DefaultIncrement;
            }
        }

        /// <summary>
        /// Fills a single-order view model: account, symbol, quantity and stock account first, then
        /// trade side and open/close name. For single-order instructions it also sets the hedge
        /// flag, the spcash flag and the parsed order parameters.
        /// </summary>
        public static void ConfigSingleOrderAddViewModel(SingleOrderStrategyAddViewModel addVM, UniversalInstruction instruction)
        {
            if (addVM == null || instruction == null)
                return;
            addVM.SetAccount(instruction.Account, instruction.AcctType);
            addVM.SymbolFull = instruction.SymbolFull;
            addVM.TargetQty = instruction.TargetQty.ToInt(-1);
           
            // Must follow the symbol assignment above, since the exchange is extracted from
            // addVM.SymbolFull.
            string exchange = WHelper.ExtractExchange(addVM.SymbolFull);
            addVM.SetStockAcct(exchange, instruction.StockAcct);

            //买卖方向，存在需处理的情况
            if (addVM.SymbolType == (int)SymbolTypeEnum.FutureType)
            {
                addVM.TradeSide = WHelper.IsBuyTradeSide(instruction.TradeSide) ? "1" : "2";
            }
            else
            {
                addVM.TradeSide = instruction.TradeSide;
            }

            addVM.CheckedOpenCloseName = AlgoAddViewModelEx.GetOpenCloseNameByTradeSide(instruction.TradeSide);

            var strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if (strategyType != null)
            {
                switch (strategyType.Value)
                {
                    case StrategyType.SingleOrder:
                        {
                            //从指令的Param，取对应的Algo参数
                            var paramDic = UniversalUtils.ToDictionary(instruction.Param);
                            addVM.CheckedHedgeFlag = paramDic.ContainsKey(UniversalUtils._SingleOrder_HedgeFlagKey) ? paramDic[UniversalUtils._SingleOrder_HedgeFlagKey] : string.Empty;
                            // UseSpCash changes only when the key is present: "1" gives true and
                            // any other value gives false. An absent key leaves the current value.
                            if (paramDic.ContainsKey("spcashStatus"))
                            {
                                addVM.UseSpCash = paramDic["spcashStatus"] == "1";
                            }

                            // Parsed parameters are applied with CopyTo onto the existing
                            // addVM.Param object; a null parse leaves it as it was.
                            var param = UniversalUtils.ToSingleOrderParam(instruction.Param);
                            if (param != null)
                                param.CopyTo(addVM.Param);

                            break;
                        }
                    // An algo instruction routed here sets only the hedge flag and stock account
                    // from the algo keys, each an empty string when missing.
                    case StrategyType.Alog:
                        {
                            //从指令的Param，取对应的Algo参数
                            var paramDic = UniversalUtils.ToDictionary(instruction.Param);
                            addVM.CheckedHedgeFlag = paramDic.ContainsKey(UniversalUtils._Algo_HedgeFlagKey) ? paramDic[UniversalUtils._Algo_HedgeFlagKey] : string.Empty;
                            addVM.StockAcct = paramDic.ContainsKey(UniversalUtils._Algo_StockAcctKey) ? paramDic[UniversalUtils._Algo_StockAcctKey] : string.Empty;

                            break;
                        }
                }
            }           
        }

        /// <summary>
        /// Fills a scan-order view model. Account, symbol and quantity are always copied. The
        /// scan-order parameters are applied only when the view model was built with the same trade
        /// side as the instruction, so a view model built for the other side keeps its own
        /// parameters.
        /// </summary>
        public static void ConfigSPAddViewModel(SPAddViewModel addVM, UniversalInstruction instruction)
        {
            if (addVM == null || instruction == null)
                return;
            addVM.SetAccount(instruction.Account, instruction.AcctType);
            addVM.SymbolFull = instruction.SymbolFull;
            addVM.TargetQty = instruction.TargetQty.ToInt(-1);

            var strategyType = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide);
            if (strategyType != null && addVM.TradeSide == instruction.TradeSide)
            {
                switch (strategyType.Value)
                {
                    case StrategyType.Buy_ScanOrder:
                    case StrategyType.Sell_ScanOrder:
                        {
                            //从指令的Param，取对应的SP参数
                            var spt = WHelper.IsBuyTradeSide(instruction.TradeSide) ? SPParamType.SPMR : SPParamType.SPMC;
                            // The parse type follows the trade side: SPMR for a buy side and SPMC
                            // otherwise. These are the same types CreateEmptyParamVM uses for buy
                            // and sell scan orders.
                            SPParam param = UniversalUtils.ToSPParam(instruction.Param, spt);
                            if (param != null)
                            {
                                addVM.ParamViewModel.SPLimitPrice = param.SPLimitPrice;
                                addVM.ParamViewModel.SPPKValue = param.SPPKValue;
                                addVM.ParamViewModel.SPBL = param.SPBL;
                                addVM.ParamViewModel.SPPL = param.SPPL;
                                addVM.ParamViewModel.AutoCancelSec = param.AutoCancelSec;
                                // Runs only after every parsed value has been assigned to the
                                // parameter view model.
                                addVM.ParamViewModel.SelectCurrentSPPKBootItem();
                            }
                        }
                        break;
                }
            }
        }

        public static UniversalInstruction InstructionFromAlgoAddVM(AlgoAddViewModelEx addVM)
        {
            return null;
        }

        public static StrategyInstanceViewModel InstanceFromAlgoAddVM(AlgoAddViewModelEx  addVM)
        {
            return null;
        }

        #region StrategyParamViewModel

        /// <summary>
        /// Creates a blank parameter view model for a strategy type, returned as object so the
        /// caller must cast it. Each scan-order instance gets its own new FocusManagerLogicBox, and
        /// types without a case return null.
        /// </summary>
        public static object CreateEmptyParamVM(StrategyType type)
        {
            object paramVM = null;
            switch (type)
            {
                case StrategyType.Alog:
                    paramVM = new AlgoParamViewModel(null);
                    break;
                case StrategyType.Buy_ScanOrder:
                    paramVM = new SPParamViewModel(SPParamType.SPMR, new Common.FocusManagerLogicBox());
                    break;
                case StrategyType.Sell_ScanOrder:
                    paramVM = new SPParamViewModel(SPParamType.SPMC, new Common.FocusManagerLogicBox());
                    break;
                case StrategyType.SingleOrder:
                    paramVM = new SingleOrderStrategyParamViewModelEx();
                    break;
            }
            return paramVM;
        }

        #endregion StrategyParamViewModel

        /// <summary>
        /// Matched by exact, case-sensitive string equality in UpdateLimitPriceTickSize. As a
        /// static readonly field, it is initialized before any static method of the class runs.
        /// </summary>
        private static readonly string LimitPrice_ParamKey = "limitPrice";

    }
}
