/*
 * Turns UniversalInstruction records into strategy view-model instances, registers them with the
 * strategy factory and, when asked, starts them. A batch enters through
 * SequenceExecuteInstructions: one instruction runs on the calling thread, while several run on a
 * background task in two groups, single-order instructions first. Within each group every
 * instruction waits a few milliseconds for its start callback before the next one goes.
 * ExecuteInstruction validates an instruction and dispatches it by strategy type to one builder
 * per kind, which fills an instance, adds it to StrategyViewModelFactory and calls DoStart with
 * the caller's callback. Failures are logged and reported through the callback as a false flag
 * with a message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.GPDX;
using WCATSWPF.ViewModel.Strategy.GYT0;
using WCATSWPF.ViewModel.Strategy.VolT02;

namespace WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

/// <summary>
/// All members are static and the class keeps no fields, so calls share nothing except the
/// singletons they reach (factories, alert manager, event log).
/// </summary>
public class UniversalAPI
{
    /// <summary>
    /// The callback receives the instruction it belongs to, the success flag and a message. With
    /// more than one instruction this returns before any of them has run, because the work moves to
    /// a background task.
    /// </summary>
    public static void SequenceExecuteInstructions(
        IList<UniversalInstruction> instructions,
        Action<UniversalInstruction, bool, string> callback = null)
    {
        /// 按照生成顺序 一条接一条处理
        ExecuteInstructionsOneByOne(instructions, callback: callback);
    }

    /// <summary>
    /// Execute one by one
    /// </summary>
    private static void ExecuteInstructionsOneByOne(IList<UniversalInstruction> instructions, Action<UniversalInstruction, bool, string> callback = null)
    {
        // A null or empty list returns at once, and the callback is never invoked.
        if (instructions is not { Count: > 0 })
        {
            return;
        }

        // A lone instruction is handled synchronously with returnExtraMsg set, so a validation
        // failure reports the detailed description rather than the raw instruction text.
        if (instructions.Count == 1)
        {
            var instruction = instructions[0];

            ExecuteInstruction(instruction, (ret, msg) =>
                callback?.Invoke(instruction, ret, msg), true, true);
        }
        else
        {
            // 指令多的时候，一定要多线程，确保GUI界面不变灰
            Task.Factory.StartNew(() =>
            {
                // Where keeps list order inside each group, but the groups are reordered. Example:
                // [A other, B single, C other] runs B, then A, then C.
                var SpList = instructions.Where(x => x.StrategyType == UniversalUtils._SingleOrder_TypeKey).ToList();
                var OtherList = instructions.Where(x => x.StrategyType != UniversalUtils._SingleOrder_TypeKey).ToList();

                if (SpList.Count > 0)
                {
                    // Single-order instructions wait at most 2 ms each for their start callback.
                    ExecuteInstructionsOneByOneWithTimeout(SpList, 2, callback);
                }

                if (OtherList.Count > 0)
                {
                    // The other strategy kinds wait at most 5 ms each.
                    ExecuteInstructionsOneByOneWithTimeout(OtherList, 5, callback);
                }
            });
        }
    }

    /// <summary>
    /// Execute with millisecondsTimeout wait on each instruction execute
    /// </summary>
    private static void ExecuteInstructionsOneByOneWithTimeout(IList<UniversalInstruction> instructions, int millisecondsTimeout, Action<UniversalInstruction, bool, string> callback = null)
    {
        // Used only to time the batch for the debug log below.
        var startDT = DateTime.Now;
        for (var i = 0; i < instructions.Count; i++)
        {
            var instruction = instructions[i];

            // Each instruction gets its own event, which the wrapped callback sets when the start
            // result arrives.
            var autoEvent = new AutoResetEvent(false);
            // The wait happens only when ExecuteInstruction returned true, meaning the instruction
            // was dispatched. On failure the callback has already fired synchronously, so the loop
            // moves straight on.
            if (ExecuteInstruction(instruction, (ret, msg) =>
            {
                callback?.Invoke(instruction, ret, msg);
                autoEvent.Set();
            }, true, true))
            {
                // There is nothing to pace after the last instruction, so it is not waited on.
                if (i < instructions.Count - 1)
                {
                    // The timeout bounds the wait. If the callback has not come within the limit,
                    // the loop continues anyway and ignores the false return of WaitOne.
                    autoEvent.WaitOne(millisecondsTimeout);
                }
            }
        }

        var totalDuration = (DateTime.Now - startDT).TotalMilliseconds;
        WHelper.AppendEventLog(LogLevel.Debug,$"{instructions.Count} instructions execute total {totalDuration} ms");
    }

    /// <summary>
    /// Activate target stg according to instruction param and return starting result 
    /// </summary>
    /// <returns>return the executing result directly without callback if executing immediately</returns>
    public static bool ExecuteInstruction(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true, bool returnExtraMsg = false)
    {
        // A null instruction is rejected before the try block, with a fixed message.
        if (instruction == null)
        {
            callback?.Invoke(false, "instruction cannot be Null");
            return false;
        }
        try
        {
            // Validation failure path: log the full text, find a human-readable reason, raise a
            // local alert, and report false.
            if (UniversalUtils.CheckInstructionValide(instruction) == false)
            {
                // 打印并 Bubble popup error info
                var errorInfo = $"invalid universal instruction ： {instruction.ToString()}";
                WHelper.AppendEventLog(LogLevel.Error, errorInfo);

                var details = string.Empty;
                // Enum values are tried in declaration order, and the first non-empty localized
                // description wins. If none has text, details ends up empty.
                foreach (UniversalInstructionFields err in Enum.GetValues(typeof(UniversalInstructionFields)))
                {
                    details = UniversalUtils.GetErrorDescription(err, instruction).GetResource();
                    if (string.IsNullOrEmpty(details) == false)
                    {
                        break;
                    }
                }

                // Only the alert and callback copies are cut to 500 characters; the event log
                // above already holds the full text.
                if (errorInfo.Length > 500)
                {
                    errorInfo = errorInfo.Substring(0, 500);
                }

                ClientAlertManager.Singleton.AppendLocalAlert(errorInfo, details);

                // The detailed reason is sent only when the caller asked for it and one was found.
                // Otherwise the possibly truncated raw text is sent.
                var ret = returnExtraMsg && !string.IsNullOrEmpty(details) ? details : errorInfo;
                callback?.Invoke(false, ret);
                return false;
            }

            // Intraday T0 instructions are matched on the raw type key before GetInstructionType
            // is consulted, so they never go through the type switch.
            if (instruction.StrategyType == UniversalUtils._DTrade_TypeKey)
            {
                ExecuteT0Inst(instruction, callback, bStart);
                return true;
            }

            var type = UniversalUtils.GetInstructionType(instruction.StrategyType, instruction.TradeSide).Value;
            switch (type)
            {
                // A true return here means only that the instruction was dispatched. The outcome
                // of the start itself arrives later through the callback from DoStart.
                case StrategyType.Alog:
                    ExecuteAlgoInst(instruction, callback, bStart);
                    return true;

                case StrategyType.Buy_ScanOrder:
                case StrategyType.Sell_ScanOrder:
                    ExecuteSPInst(instruction, callback, bStart);
                    return true;

                case StrategyType.SingleOrder:
                    ExecuteSingleOrderInst(instruction, callback, bStart);
                    return true;

                case StrategyType.GPDX:
                    ExecuteGPDXInst(instruction, callback, bStart);
                    return true;

                case StrategyType.VolT02:
                    ExecuteVOLT02Inst(instruction, callback, bStart);
                    return true;

                // Unmatched types fall out of the switch to the final "do not executed" report.
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            var info = $"exception in ExecuteInstruction : {ex.Message}";
            WHelper.AppendEventLog(LogLevel.Error, info);
            callback?.Invoke(false, info);
            return false;
        }

        // Reached only when the resolved type matches none of the cases above.
        callback?.Invoke(false, "instruction do not executed");
        return false;
    }

    /// <summary>
    /// execute general alogrithm strategy
    /// </summary>
    private static void ExecuteAlgoInst(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true)
    {
        var instance = UniversalUtils.ToAlgoInstance(instruction);

        // An amount target is refused for algorithms that do not support one. This happens before
        // any factory registration, so nothing appears in the GUI.
        if (instance.TargetAmt > 0 && instance.AlgoParam.IsSupportAmtTarget == false)
        {
            var info = $"algo not support Amount Target ： {instruction.ToString()}";
            WHelper.AppendEventLog(LogLevel.Error, info);
            ClientAlertManager.Singleton.AppendLocalAlert(info,string.Empty);
            callback?.Invoke(false, info);
            return;
        }

        // The parent link is copied separately from the conversion call.
        instance.ParentInstanceID = instruction.ParentInstanceID;

        // Seeds the statistics with the instance's target quantity; the cast to int drops any
        // fractional part.
        if (instance.ExecStatisData != null)
        {
            // Update ExecStatisData.TargetQty initial value
            instance.ExecStatisData.TargetQty = (int)instance.TargetQty;
        }

        // 所有涉及到GUI界面显示的，都需要在Param检查通过之后做
        StrategyViewModelFactoryEx.GetInstance().AddStrategy(instance);
        // Algo instances are the only ones registered with both StrategyViewModelFactoryEx and
        // StrategyViewModelFactory.
        StrategyViewModelFactory.GetInstance().AddStrategy(instance);

        // With bStart false the instance is registered but not started, and this method never
        // invokes the callback.
        if (bStart)
        {
            instance.DoStart(callback);
        }
    }

    /// <summary>
    /// execute scan order strategy
    /// </summary>
    private static void ExecuteSPInst(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true)
    {
        // Scan-order instances go through the same seed, register and start sequence as algo ones,
        // without the amount-target check or the parent link.
        var instance = UniversalUtils.ToSPInstance(instruction);

        if (instance.ExecStatisData != null)
        {
            // Update ExecStatisData.TargetQty initial value
            instance.ExecStatisData.TargetQty = (int)instance.TargetQty;
        }

        // 所有涉及到GUI界面显示的，都需要在Param检查通过之后做
        StrategyViewModelFactory.GetInstance().AddStrategy(instance);
        if (bStart)
        {
            instance.DoStart(callback);
        }
    }

    /// <summary>
    /// execute single order strategy
    /// </summary>
    private static void ExecuteSingleOrderInst(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true)
    {
        // Single-order instances follow the same sequence as scan orders.
        var instance = UniversalUtils.ToSingleOrderInstance(instruction);

        if (instance.ExecStatisData != null)
        {
            // Update ExecStatisData.TargetQty initial value
            instance.ExecStatisData.TargetQty = (int)instance.TargetQty;
        }

        // 所有涉及到GUI界面显示的，都需要在Param检查通过之后做
        StrategyViewModelFactory.GetInstance().AddStrategy(instance);
        if (bStart)
        {
            instance.DoStart(callback);
        }
    }

    // GPDX策略处理
    private static void ExecuteGPDXInst(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true)
    {
        var instance = new GPDXInstanceViewModel();
        // Base fields come from the shared copy helper; the GPDX-specific inputs are read from the
        // key/value map built from the Param string.
        UniversalUtils.CopyBaseInfoFromInstructionToInstance(instance, instruction);
        instance.ParentInstanceID = instruction.ParentInstanceID;
        var paramMap = UniversalUtils.ToDictionary(instruction.Param);

        instance.InputParam.SpreadThreshold = paramMap[UniversalUtils._GPDX_SpreadThresholdKey].ToDouble(-1);
        instance.InputParam.TrendReverseThreshold = paramMap[UniversalUtils._GPDX_TrendReverseThresholdKey].ToDouble(-1);
        instance.InputParam.EachOrderQty = paramMap[UniversalUtils._GPDX_EachOrderQtyKey].ToInt(-1);
        instance.InputParam.MaxPositionUseQty = paramMap[UniversalUtils._GPDX_MaxUseEnableQty].ToInt(-1);
        instance.InputParam.MaxNetBuyQty = paramMap[UniversalUtils._GPDX_MaxNetBuyQty].ToInt(-1);
        instance.InputParam.AutoCancelSec = paramMap[UniversalUtils._GPDX_AutoCancelSec].ToInt(-1);
        instance.InputParam.ReplaceMaxCount = paramMap[UniversalUtils._GPDX_ReplaceMaxCount].ToInt(-1);
        // Times use the exact "HHmmss" pattern with the invariant culture. For example, "093000"
        // gives 09:30:00 on the current date, and a string in any other shape throws
        // FormatException.
        instance.InputParam.BeginTime = DateTime.ParseExact(paramMap[UniversalUtils._GPDX_BeginTime], "HHmmss", CultureInfo.InvariantCulture);
        instance.InputParam.EndTime = DateTime.ParseExact(paramMap[UniversalUtils._GPDX_EndTime], "HHmmss", CultureInfo.InvariantCulture);
        // The flag is true for "true" in any letter case or for "1". For example, "TRUE" gives
        // true, while "yes" or "0" give false.
        instance.InputParam.EnableBalancePosition = paramMap[UniversalUtils._GPDX_EnableBalancePosition].ToLower() == "true" || paramMap[UniversalUtils._GPDX_EnableBalancePosition] == "1";
        instance.InputParam.MinSpreadDiff = paramMap[UniversalUtils._GPDX_MinSpreadDiff].ToDouble(-1);
        instance.InputParam.CloseSpreadThreshold = paramMap[UniversalUtils._GPDX_CloseSpreadThreshold].ToDouble(-1);
        instance.InputParam.StopClosePnl = paramMap[UniversalUtils._GPDX_StopClosePnl].ToDouble(-1);
        instance.InputParam.StopOpenPosTime = DateTime.ParseExact(paramMap[UniversalUtils._GPDX_StopOpenPosTime], "HHmmss", CultureInfo.InvariantCulture);
        instance.InputParam.BuyCostRate = paramMap[UniversalUtils._GPDX_BuyCostRate].ToDouble(-1);
        instance.InputParam.SellCostRate = paramMap[UniversalUtils._GPDX_SellCostRate].ToDouble(-1);

        // Registration comes after every parameter is parsed, so a parse failure above never
        // leaves a half-filled instance in the GUI.
        StrategyViewModelFactory.GetInstance().AddStrategy(instance);
        if (bStart)
        {
            instance.DoStart(callback);
        }
    }

    // VOLT02策略处理
    private static void ExecuteVOLT02Inst(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true)
    {
        var instance = new VolT02InstanceViewModel();
        UniversalUtils.CopyBaseInfoFromInstructionToInstance(instance, instruction);
        instance.ParentInstanceID = instruction.ParentInstanceID;
        var paramMap = UniversalUtils.ToDictionary(instruction.Param);

        // Long and short accounts are set as account-type and account pairs from their own keys.
        instance.Param.SetAccountLong(paramMap[UniversalUtils._AcctTypeLongKey], paramMap[UniversalUtils._AcctLongKey]);
        instance.Param.SetAccountShort(paramMap[UniversalUtils._AcctTypeShortKey], paramMap[UniversalUtils._AcctShortKey]);
        instance.Param.TradeSideLong = paramMap[UniversalUtils._TradeSideLongKey];
        instance.Param.TradeSideShort = paramMap[UniversalUtils._TradeSideShortKey];

        // Long One Symbol List
        if (paramMap[UniversalUtils._SymbolLongKey].IsNullOrEmptyOrWhiteSpace() == false)
        {
            var isAmount = false;
            var LongList = new List<VolT0WhiteItem>();
            var symbols = paramMap[UniversalUtils._SymbolLongKey].Split(",");
            string[] amts = null;
            string[] qtys = null;

            // 策略对象是可能会有很多个标的的 但一个并不是所有都有固定的 AMT QTY ，只有少部分是有的，其余的为ALL
            if (paramMap[UniversalUtils._TargetAmtLongKey].IsNullOrEmptyOrWhiteSpace() == false)
            {
                isAmount = true;
                amts = paramMap[UniversalUtils._TargetAmtLongKey].Split(",");
            }

            if (paramMap[UniversalUtils._TargetQtyLongKey].IsNullOrEmptyOrWhiteSpace() == false)
            {
                qtys = paramMap[UniversalUtils._TargetQtyLongKey].Split(",");
            }

            // Symbols are paired with amounts and quantities by position. For example, symbols
            // "A,B,C" with amounts "1000,2000" leave C's TargetAmt unset.
            for (var i = 0; i < symbols.Length; i++)
            {
                var item = new VolT0WhiteItem()
                {
                    SymbolFull = symbols[i]
                };

                if (amts != null && i < amts.Length)
                {
                    item.TargetAmt = amts[i].ToDouble(-1);
                }

                if (qtys != null && i < qtys.Length)
                {
                    item.TargetQty = qtys[i].ToInt(-1);
                }

                LongList.Add(item);
            }

            if (LongList.Count > 0)
            {
                // The parsed list replaces whatever the new instance's white list held.
                instance.Param.LongWhiteList.Clear();
                instance.Param.LongWhiteList.AddRange(LongList);
                instance.Param.IsLongAmtImport = isAmount;
                if (instance.Param.IsLongAmtImport)
                {
                    // The side total is the sum over items. With the example above, TargetAmtLong
                    // is 3000 plus C's unset amount.
                    instance.Param.TargetAmtLong = instance.Param.LongWhiteList.Sum(x => x.TargetAmt);
                }
                else
                {
                    instance.Param.TargetQtyLong = instance.Param.LongWhiteList.Sum(x => x.TargetQty);
                }
            }
        }

        // Short One Symbol List
        if (paramMap[UniversalUtils._SymbolShortKey].IsNullOrEmptyOrWhiteSpace() == false)
        {
            var ShortList = new List<VolT0WhiteItem>();
            var symbols = paramMap[UniversalUtils._SymbolShortKey].Split(",");
            var isAmount = false;
            string[] amts = null;
            string[] qtys = null;

            // 策略对象是可能会有很多个标的的 但一个并不是所有都有固定的 AMT QTY ，只有少部分是有的，其余的为ALL
            if (paramMap[UniversalUtils._TargetAmtShortKey].IsNullOrEmptyOrWhiteSpace() == false)
            {
                amts = paramMap[UniversalUtils._TargetAmtShortKey].Split(",");
            }

            if (paramMap[UniversalUtils._TargetQtyShortKey].IsNullOrEmptyOrWhiteSpace() == false)
            {
                qtys = paramMap[UniversalUtils._TargetQtyShortKey].Split(",");
            }

            for (var i = 0; i < symbols.Length; i++)
            {
                var item = new VolT0WhiteItem()
                {
                    SymbolFull = symbols[i]
                };

                if (amts != null && i < amts.Length)
                {
                    // Here the amount flag is raised inside the loop. Any non-blank amount string
                    // yields at least one element, so index 0 sets it, and the result matches the
                    // long side's rule.
                    isAmount = true;
                    item.TargetAmt = amts[i].ToDouble(-1);
                }

                if (qtys != null && i < qtys.Length)
                {
                    item.TargetQty = qtys[i].ToInt(-1);
                }

                ShortList.Add(item);
            }

            if (ShortList.Count > 0)
            {
                instance.Param.ShortWhiteList.Clear();
                instance.Param.ShortWhiteList.AddRange(ShortList);
                instance.Param.IsShortAmtImport = isAmount;
                if (instance.Param.IsShortAmtImport)
                {
                    instance.Param.TargetAmtShort = instance.Param.ShortWhiteList.Sum(static x => x.TargetAmt);
                }
                else
                {
                    instance.Param.TargetQtyShort = instance.Param.ShortWhiteList.Sum(static x => x.TargetQty);
                }
            }
        }

        // MaxNetAmt and the embedded algorithm parameters are read after both lists, from the same
        // map.
        instance.Param.MaxNetAmt = paramMap[UniversalUtils._MaxNetAmtKey].ToDouble(-1);
        // The whole map is passed along, and the conversion picks out the algorithm parameters it
        // needs.
        instance.Param.AlgoParam = UniversalUtils.ToAlgoParam(paramMap);

        StrategyViewModelFactory.GetInstance().AddStrategy(instance);
        if (bStart)
        {
            instance.DoStart(callback);
        }
    }

    // 日内T0策略处理
    private static void ExecuteT0Inst(UniversalInstruction instruction, Action<bool, string> callback = null, bool bStart = true)
    {
        var paramMap = UniversalUtils.ToDictionary(instruction.Param);
        var paramAlgoType = paramMap[UniversalUtils._DTrade_AlgoType];

        // An algo type missing from the T0 map returns without creating an instance or invoking
        // the callback, and ExecuteInstruction still returns true.
        if (UniversalUtils._T0StrategyTypeMap.ContainsKey(paramAlgoType) == false)
        {
            return;
        }

        var t0EnumType = UniversalUtils._T0StrategyTypeMap[paramAlgoType];
        var instance = new GYT0InstanceViewModel(t0EnumType);

        // T0 instances take account fields one by one instead of using
        // CopyBaseInfoFromInstructionToInstance.
        instance.AccountType = instruction.AcctType;
        instance.Account = instruction.Account;

        // Start and end times are converted by WHelper.ToDateTime rather than by the "HHmmss"
        // parsing used for GPDX.
        instance.Param.StartTime = WHelper.ToDateTime(paramMap[UniversalUtils._DTrade_StartTime]);
        instance.Param.EndTime = WHelper.ToDateTime(paramMap[UniversalUtils._DTrade_EndTime]);

        // Each branch reads only the keys of its own T0 variants, so a key absent from the map
        // matters only for the variants that read it.
        if (t0EnumType is StrategyType.HXT0 or StrategyType.HXSTableT0)
        {
            instance.Param.BuyTradeSide = paramMap[UniversalUtils._DTrade_BuyTradeSide];
            instance.Param.SellTradeSide = paramMap[UniversalUtils._DTrade_SellTradeSide];
            instance.Param.ExtraParam = paramMap[UniversalUtils._DTrade_ExtraParam];
        }

        if (t0EnumType is StrategyType.KFT0 or StrategyType.KFPlusT0 or StrategyType.JGT0 or StrategyType.SYWT0)
        {
            instance.Param.BuyTradeSide = paramMap[UniversalUtils._DTrade_BuyTradeSide];
            instance.Param.SellTradeSide = paramMap[UniversalUtils._DTrade_SellTradeSide];
        }

        // ZCETFT0 reads only the amount limit and no trade sides.
        if (t0EnumType == StrategyType.ZCETFT0)
        {
            instance.Param.SummitAmountAlimit = paramMap[UniversalUtils._DTrade_SummitAmountAlimit].ToDouble(-1);
        }

        if (t0EnumType == StrategyType.QNDT0)
        {
            instance.Param.BuyTradeSide = paramMap[UniversalUtils._DTrade_BuyTradeSide];
            instance.Param.SellTradeSide = paramMap[UniversalUtils._DTrade_SellTradeSide];
            instance.Param.CaptialAmount = paramMap[UniversalUtils._DTrade_CaptialAmount].ToDouble(-1);
            instance.Param.SubOrderMinAmount = paramMap[UniversalUtils._DTrade_SubOrderMinAmount].ToDouble(-1);
            instance.Param.SubOrderMaxAmount = paramMap[UniversalUtils._DTrade_SubOrderMaxAmount].ToDouble(-1);
        }

        if (t0EnumType is StrategyType.FTT0 or StrategyType.XHT0)
        {
            instance.Param.CaptialAmount = paramMap[UniversalUtils._DTrade_CaptialAmount].ToDouble(-1);
            instance.Param.BuyTradeSide = paramMap[UniversalUtils._DTrade_BuyTradeSide];
            instance.Param.SellTradeSide = paramMap[UniversalUtils._DTrade_SellTradeSide];
        }

        if (t0EnumType is StrategyType.KFGYT0 or StrategyType.KFGYPlusT0)
        {
            instance.Param.BuyTradeSide = paramMap[UniversalUtils._DTrade_BuyTradeSide];
            instance.Param.SellTradeSide = paramMap[UniversalUtils._DTrade_SellTradeSide];
            instance.Param.ExtraParam = paramMap[UniversalUtils._DTrade_ExtraParam];
        }

        // Every key that begins with the _DTrade_Symbol prefix carries one white-list entry; the
        // rest of the key is the symbol and the value is its long limit quantity.
        var extraParams = paramMap
               .Where(kvp => kvp.Key.StartsWith(UniversalUtils._DTrade_Symbol))
               .Select(kvp => new KeyValuePair<string, string>(kvp.Key, kvp.Value))
               .ToList();
        // Import of the white list is switched on whenever at least one such key exists.
        instance.Param.IsCheckedImportWhiteList = extraParams.Count > 0;
        foreach (var param in extraParams)
        {
            // For example, the prefix followed by 600000, with value "500", gives Symbol "600000"
            // and LongLimitQty 500.
            var symbol = param.Key[UniversalUtils._DTrade_Symbol.Length..];
            // A symbol already in the list is skipped, so the first entry for a symbol is kept.
            if (instance.Param.ImportWhiteList.FirstOrDefault(x => x.Symbol == symbol) == null)
            {
                instance.Param.ImportWhiteList.Add(new GYT0ImportWhiteListItem()
                {
                    Symbol = symbol,
                    LongLimitQty = param.Value.ToInt(-1),
                });
            }
        }

        // Source group, ID and channel are copied so that result output managers can filter
        // instances by origin, such as the auto-scan channel check.
        instance.SourceGroup = instruction.SourceGroup;
        instance.SourceID = instruction.SourceID;
        instance.SourceChannel = instruction.SourceChannel;

        StrategyViewModelFactory.GetInstance().AddStrategy(instance);
        if (bStart)
        {
            instance.DoStart(callback);
        }
    }
}
