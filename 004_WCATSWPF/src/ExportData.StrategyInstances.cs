/*
 * Turns strategy-instance view models into CSV text for export, with one generator per strategy
 * kind. Each method is an iterator, so nothing runs until the caller enumerates it, and a null
 * argument yields an empty sequence. Each method writes a localized header row into a
 * StringBuilder, then one comma-separated row per record, ending each row with a bare "\n". Most
 * cells pass through EscapeCsvStr. The two PendingAndFillInfos overloads may yield text in chunks
 * through TryFlushBuff after each row, while the other three yield only through the final
 * TryFlushBuff call that passes true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WCATSWPF.Common.Converter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.GridTrade;
using WCATSWPF.ViewModel.Strategy.GXPair3;
using WCATSWPF.ViewModel.Strategy.GYT0;
using WCATSWPF.ViewModel.Strategy.TTrade;
using WCATSWPF.ViewModel.Strategy.VolT0;
using static WCATSWPF.Common.Helpers;

namespace WCATSWPF
{
    public static partial class ExportData
    {
        /// <summary>
        /// Writes one row per entry in each instance's PendingAndFillInfos and repeats the
        /// instance's account type, account and ID on every row. An instance with no entries adds
        /// no row. Calling with no arguments gives an empty params array, so only the header
        /// reaches the final flush.
        /// </summary>
        public static IEnumerable<string> GetPendingAndFillInfosCSVData(params GYT0InstanceViewModel[]? obj)
        {
            // Because this is an iterator, the check runs on the first MoveNext, not at the call.
            // A null array ends the sequence with no output at all, not even a header.
            if(obj == null) yield break;

            // 构建CSV头
            var sb = new StringBuilder();
            // Header labels are localized resource strings appended without EscapeCsvStr. The
            // fourteen labels match, one to one, the fourteen cells written for each row below.
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetMarketCapitalization")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetBillQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RealizedProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FloatingProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PurchaseVolumeCostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuantitySoldCostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MaximumNumberOfParticipatingBottomSilos")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarningRate")).Append(",");
            // The last header cell ends with "\n" instead of a comma, and each data row below ends
            // the same way with InstanceID.
            sb.Append(ResourcesHelper.GetResource("Res_InstanceID_ShiLi")).Append("\n");

            foreach (var ins in obj)
            {
                // The inner loop goes over fill entries, not instances, so one instance can
                // produce many rows.
                foreach(var d in ins.PendingAndFillInfos)
                {
                    sb.Append(EscapeCsvStr(ins.AccountType??""))
                    .Append(",");

                    sb.Append(EscapeCsvStr(ins.Account ?? ""))
                    .Append(",");

                    sb.Append(EscapeCsvStr(d.SymbolFull ?? ""))
                    .Append(",");

                    // The display name is looked up from the full symbol, and a null result is
                    // replaced with an empty string before escaping.
                    sb.Append(EscapeCsvStr(WHelper.GetCommodityName(d.SymbolFull) ?? ""))
                    .Append(",");

                    // The converter returns an object that interpolation turns into text through
                    // ToString before escaping, whether it stands for a number or a NaN
                    // replacement.
                    sb.Append(EscapeCsvStr($"{DoubleNanToHorizontalLineConverter.Convert(d.PositionMarketValue)}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.NetFilledQty}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.NetPendingQty}"))
                    .Append(",");

                    // CloseProfitExcludeFee is written with default formatting and no NaN
                    // conversion, unlike the market-value and floating P&L cells beside it.
                    sb.Append(EscapeCsvStr($"{d.CloseProfitExcludeFee}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{DoubleNanToHorizontalLineConverter.Convert(d.PositionProfitExcludeFee)}"))
                    .Append(",");

                    object _LongFilledPriceWithCVConverter = ZeroToHorizontalLineConverter.Convert(d.LongAvgFilledPrice);
                    string LongFilledPrice = _LongFilledPriceWithCVConverter is float ? $"{(float)_LongFilledPriceWithCVConverter:f4}" : _LongFilledPriceWithCVConverter.ToString();
                    sb.Append(EscapeCsvStr($"{d.LongFilledQty}@{LongFilledPrice}"))
                    .Append(",");

                    // The short side gets the same qty@price treatment, using ShortFilledQty and
                    // ShortAvgFilledPrice.
                    object _ShortFilledPriceWithCVConverter = ZeroToHorizontalLineConverter.Convert(d.ShortAvgFilledPrice);
                    string ShortFilledPrice = _ShortFilledPriceWithCVConverter is float ? $"{(float)_ShortFilledPriceWithCVConverter:f4}" : _ShortFilledPriceWithCVConverter.ToString();
                    sb.Append(EscapeCsvStr($"{d.ShortFilledQty}@{ShortFilledPrice}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.ParticipateQty}"))
                    .Append(",");

                    // The profit rate goes through the NaN converter, like the market value, not
                    // the zero converter used for prices.
                    sb.Append(EscapeCsvStr($"{DoubleNanToHorizontalLineConverter.Convert(d.RealProfitRate)}"))
                    .Append(",");

                    // InstanceID closes the row, and a null ID gives an empty final cell.
                    sb.Append(EscapeCsvStr(ins.InstanceID ?? ""))
                    .Append("\n");

                    // The check comes after the row's closing "\n", so it never runs partway
                    // through a row. When TryFlushBuff returns true, the text in buff goes to the
                    // caller before the next row is written.
                    if (TryFlushBuff(sb, out var buff))
                        yield return buff;
                }
            }

            // add remaining buffer
            if (TryFlushBuff(sb, out var remaining, true))
                yield return remaining;
        }

        /// <summary>
        /// Same columns and logic as the GYT0InstanceViewModel overload, applied to
        /// TTradeInstanceViewModel. The two differ only in parameter type, so a column change must
        /// be made in both.
        /// </summary>
        public static IEnumerable<string> GetPendingAndFillInfosCSVData(params TTradeInstanceViewModel[]? obj)
        {
            // As in the other overload, the null check is deferred until the sequence is first
            // enumerated.
            if(obj == null) yield break;

            // 构建CSV头
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetMarketCapitalization")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetBillQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RealizedProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FloatingProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PurchaseVolumeCostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuantitySoldCostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MaximumNumberOfParticipatingBottomSilos")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarningRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InstanceID_ShiLi")).Append("\n");

            foreach (var ins in obj)
            {
                // Rows come from each instance's PendingAndFillInfos, and the instance-level
                // fields repeat on every row.
                foreach(var d in ins.PendingAndFillInfos)
                {
                    sb.Append(EscapeCsvStr(ins.AccountType??""))
                    .Append(",");

                    sb.Append(EscapeCsvStr(ins.Account ?? ""))
                    .Append(",");

                    sb.Append(EscapeCsvStr(d.SymbolFull ?? ""))
                    .Append(",");

                    sb.Append(EscapeCsvStr(WHelper.GetCommodityName(d.SymbolFull) ?? ""))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{DoubleNanToHorizontalLineConverter.Convert(d.PositionMarketValue)}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.NetFilledQty}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.NetPendingQty}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.CloseProfitExcludeFee}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{DoubleNanToHorizontalLineConverter.Convert(d.PositionProfitExcludeFee)}"))
                    .Append(",");

                    // Long-side cell: a float from the converter gets four decimals, anything else
                    // its own ToString, and the result is joined to the quantity as qty@price.
                    object _LongFilledPriceWithCVConverter = ZeroToHorizontalLineConverter.Convert(d.LongAvgFilledPrice);
                    string LongFilledPrice = _LongFilledPriceWithCVConverter is float ? $"{(float)_LongFilledPriceWithCVConverter:f4}" : _LongFilledPriceWithCVConverter.ToString();
                    sb.Append(EscapeCsvStr($"{d.LongFilledQty}@{LongFilledPrice}"))
                    .Append(",");

                    object _ShortFilledPriceWithCVConverter = ZeroToHorizontalLineConverter.Convert(d.ShortAvgFilledPrice);
                    string ShortFilledPrice = _ShortFilledPriceWithCVConverter is float ? $"{(float)_ShortFilledPriceWithCVConverter:f4}" : _ShortFilledPriceWithCVConverter.ToString();
                    sb.Append(EscapeCsvStr($"{d.ShortFilledQty}@{ShortFilledPrice}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{d.ParticipateQty}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr($"{DoubleNanToHorizontalLineConverter.Convert(d.RealProfitRate)}"))
                    .Append(",");

                    sb.Append(EscapeCsvStr(ins.InstanceID ?? ""))
                    .Append("\n");

                    // Per-row yield point, placed after the row is complete, as in the other
                    // overload.
                    if (TryFlushBuff(sb, out var buff))
                        yield return buff;
                }
            }

            // add remaining buffer
            if (TryFlushBuff(sb, out var remaining, true))
                yield return remaining;
        }

        /// <summary>
        /// Writes one row per GXPair3 instance, taking the symbol and target quantity from its
        /// Param rather than from a per-fill list. TryFlushBuff is not called inside the loop, so
        /// all rows are built first and handed out only through the final flush.
        /// </summary>
        public static IEnumerable<string> GetGXPair3CSVData(params GXPair3InstanceViewModel[]? obj)
        {
            if(obj == null) yield break;

            // 构建CSV头
            var sb = new StringBuilder();
            // The fifteen header labels match the fifteen cells written for each row below.
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TargetVolumeAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CompletionRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PurchaseQuantityAveragePrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExecutionAmountBuy")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SalesVolumeAveragePrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExecutionAmountSell")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SalesVolumeDifference")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DifferenceBetweenSalesAndPurchaseAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatio_YingKuiBiLu")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CancellationRatio")).Append("\n");

            // Each element, its Param and its ArcProgressViewModel are dereferenced without
            // checks, so they must be non-null. Only the string fields are null-coalesced.
            foreach (var d in obj)
            {
                sb.Append(EscapeCsvStr(d.AccountType??""))
                .Append(",");

                sb.Append(EscapeCsvStr(d.Account ?? ""))
                .Append(",");

                sb.Append(EscapeCsvStr(d.Param.SymbolFull ?? ""))
                .Append(",");

                sb.Append(EscapeCsvStr(WHelper.GetCommodityName(d.Param.SymbolFull) ?? ""))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.Param.TargetQty}"))
                .Append(",");

                // The completion ratio is the progress view model's Percent, written with default
                // formatting.
                sb.Append(EscapeCsvStr($"{d.ArcProgressViewModel.Percent}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledQtyLong}@{d.FilledAvgPriceLong}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledAmtLong}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledQtyShort}@{d.FilledAvgPriceShort}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledAmtShort}"))
                .Append(",");

                // The net quantity and net amount come straight from the view model, with no
                // derivation here.
                sb.Append(EscapeCsvStr($"{d.NetFilledQty}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.NetFilledAmt}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.CurrentPnl}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.ProfitRate}"))
                .Append(",");

                // CancelPercent closes the row with "\n" in place of a comma.
                sb.Append(EscapeCsvStr($"{d.CancelPercent}"))
                .Append("\n");
            }

            // add remaining buffer
            if (TryFlushBuff(sb, out var remaining, true))
                yield return remaining;
        }

        /// <summary>
        /// Same columns and cell logic as GetGXPair3CSVData, but for VolT0InstanceViewModel, so
        /// keep the two in step when changing the layout. Output is likewise yielded only by the
        /// final flush.
        /// </summary>
        public static IEnumerable<string> GetVolT0CSVData(params VolT0InstanceViewModel[]? obj)
        {
            if(obj == null) yield break;

            // 构建CSV头
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TargetVolumeAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CompletionRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PurchaseQuantityAveragePrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExecutionAmountBuy")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SalesVolumeAveragePrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExecutionAmountSell")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SalesVolumeDifference")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DifferenceBetweenSalesAndPurchaseAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatio_YingKuiBiLu")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CancellationRatio")).Append("\n");

            // One row per instance. Param and ArcProgressViewModel are dereferenced without
            // checks, so they must be set.
            foreach (var d in obj)
            {
                sb.Append(EscapeCsvStr(d.AccountType??""))
                .Append(",");

                sb.Append(EscapeCsvStr(d.Account ?? ""))
                .Append(",");

                sb.Append(EscapeCsvStr(d.Param.SymbolFull ?? ""))
                .Append(",");

                sb.Append(EscapeCsvStr(WHelper.GetCommodityName(d.Param.SymbolFull) ?? ""))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.Param.TargetQty}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.ArcProgressViewModel.Percent}"))
                .Append(",");

                // Long and short fills use the same qty@avgPrice form with default number
                // formatting.
                sb.Append(EscapeCsvStr($"{d.FilledQtyLong}@{d.FilledAvgPriceLong}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledAmtLong}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledQtyShort}@{d.FilledAvgPriceShort}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.FilledAmtShort}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.NetFilledQty}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.NetFilledAmt}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.CurrentPnl}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.ProfitRate}"))
                .Append(",");

                sb.Append(EscapeCsvStr($"{d.CancelPercent}"))
                .Append("\n");
            }

            // add remaining buffer
            if (TryFlushBuff(sb, out var remaining, true))
                yield return remaining;
        }

        /// <summary>
        /// Writes one row per grid-trade instance that has both InputParam and InstanceStatisData,
        /// and skips the others. Many cells here are appended directly rather than through
        /// EscapeCsvStr, and several optional values become empty cells. Output is yielded only by
        /// the final flush.
        /// </summary>
        public static IEnumerable<string> GetGridTradeCSVData(params GridTradeInstanceViewModel[]? obj)
        {
            if(obj == null) yield break;

            // 构建CSV头
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            // The second label here uses Res_Account rather than Res_AccountNo.
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuantityOfCurrentPositionHolding")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableQuantityOfPositionHoldingCanBeUsed")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLoss")).Append(",");

            // The seventeen header labels, up to Res_News, line up with the seventeen cells
            // written for each kept row.
            sb.Append(ResourcesHelper.GetResource("Res_InitialBasePrice"));//初始基准价
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentBasePrice"));//当前基准价
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SellSpread"));//卖出价差
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BuySpread"));//买入价差
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SingleOrderQuantity"));//单次下单数量
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BoughtAvgPrice"));//已买入-平均价
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuantityOfBuyWorkingOrder"));//买入工作订单数量
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SoldAvgPrice"));//已卖出-平均价
            sb.Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuantityOfSellWorkingOrder"));//卖出工作订单数量
            sb.Append(",");

            sb.Append(ResourcesHelper.GetResource("Res_News")).Append("\n");

            foreach (var d in obj)
            {
                // Both objects are read further down, and a row is started only when both are
                // present, so a skipped instance leaves no partial line.
                if(d.InputParam != null && d.InstanceStatisData != null)
                {
                    // These first cells are appended raw through StringBuilder.Append's own
                    // formatting, and a null value appends nothing, which leaves an empty cell.
                    sb.Append(d.AccountType).Append(",");

                    sb.Append(d.Account).Append(",");

                    sb.Append(d.SymbolFull).Append(",");

                    sb.Append(WHelper.GetCommodityName(d.SymbolFull)).Append(",");

                    sb.Append(d.CurrentQty).Append(",");

                    sb.Append(d.EnabledQty).Append(",");

                    // A NaN P&L becomes an empty cell, and any other value gets two decimals, so
                    // 1234.5678 becomes 1234.57. Both branches emit exactly one comma, which keeps
                    // later columns aligned.
                    if (!double.IsNaN(d.TotalPnl))
                    {
                        sb.Append(string.Format("{0:f2}", d.TotalPnl)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }


                    // The initial base price is the parameter's display value after RemoveDot.
                    sb.Append(RemoveDot(d.InputParam.ShowBenchmarkPrice.ToString())).Append(",");//"Res_InitialBasePrice"

                    // The current base price takes as many decimals as the tick size shows. A tick
                    // of 0.01 gives the string "0.01" with the dot at index 1, so digitCount is 4
                    // - 1 - 1 = 2, and the format "f2" turns 10.5 into "10.50". A tick string with
                    // no dot, such as "1", falls back to the default ToString.
                    string price = "";
                    var length = d.InputParam.CurrentSymbolTickSize.ToString();
                    int index = length.IndexOf('.');
                    if (index > -1)
                    {
                        var digitCount = length.Length - index - 1;
                        price = d.CurrentBenchmarkPrice.ToString(("f" + digitCount.ToString()));
                    }
                    else
                    {
                        price = d.CurrentBenchmarkPrice.ToString();
                    }
                    sb.Append(RemoveDot(price)).Append(",");//"Res_CurrentBasePrice"

                    // In percent mode, each spread is written as the localized percent label, a
                    // colon and the value to two decimals, such as label:1.50, and NaN gives an
                    // empty cell. In other modes the display prices are appended as they are.
                    if (d.InputParam.UpDownSpreadMode == GridTradeParamViewModel._UpDownSpreadPercentMode)
                    {
                        if (!double.IsNaN(d.InputParam.UpSpreadPercent))
                        {
                            sb.Append($"{ResourcesHelper.GetResource("Res_Percentage_BaiFenBi")}:{d.InputParam.UpSpreadPercent.ToString("f2")}").Append(",");//"Res_SellSpread"
                        }
                        else
                        {
                            sb.Append(",");
                        }

                        if (!double.IsNaN(d.InputParam.DownSpreadPercent))
                        {
                            sb.Append($"{ResourcesHelper.GetResource("Res_Percentage_BaiFenBi")}:{d.InputParam.DownSpreadPercent.ToString("f2")}").Append(",");//"Res_BuySpread"
                        }
                        else
                        {
                            sb.Append(",");
                        }
                    }
                    else
                    {
                        sb.Append(d.InputParam.ShowUpSpreadPrice).Append(",");//"Res_SellSpread"
                        sb.Append(d.InputParam.ShowDownSpreadPrice).Append(",");//"Res_BuySpread"
                    }

                    // The single order quantity from the input parameters is appended raw.
                    sb.Append(d.InputParam.SingleBuyQty).Append(",");//"Res_SingleOrderQuantity"

                    // The bought cell is qty@avgPrice only when BuyQty is positive. Zero or a
                    // negative value gives an empty cell, which keeps the comma count fixed.
                    if (d.InstanceStatisData.BuyQty > 0)
                    {
                        sb.Append(EscapeCsvStr($"{d.InstanceStatisData.BuyQty}@{RemoveDot(d.InstanceStatisData.BuyAvgPrice.ToString())}")).Append(",");//"Res_BoughtAvgPrice"
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // The quantity of working buy orders is appended raw, even when it is zero.
                    sb.Append(d.InstanceStatisData.PendingBuyQty).Append(",");//"Res_QuantityOfBuyWorkingOrder"

                    // The sell side mirrors the buy side: qty@avgPrice when SellQty is positive,
                    // otherwise an empty cell.
                    if (d.InstanceStatisData.SellQty > 0)
                    {
                        sb.Append($"{d.InstanceStatisData.SellQty}@{RemoveDot(d.InstanceStatisData.SellAvgPrice.ToString())}").Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // The quantity of working sell orders comes before the message, which is the
                    // final cell.
                    sb.Append(d.InstanceStatisData.PendingSellQty).Append(",");

                    // A null Message becomes an empty, escaped cell, and the row ends with "\n".
                    sb.Append(EscapeCsvStr(d.Message??"")).Append("\n");
                }
            }

            // add remaining buffer
            if (TryFlushBuff(sb, out var remaining, true))
                yield return remaining;
        }
    }
}
