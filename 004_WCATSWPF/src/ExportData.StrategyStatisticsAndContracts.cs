/*
 * Builds CSV text for several exports: margin-agreement contracts, strategy execution statistics,
 * futures-stock arbitrage details and credit contract records. Each builder is a lazy iterator
 * that writes a header row into a StringBuilder and then appends one comma-separated row per input
 * item. After each row, TryFlushBuff decides whether to yield the buffered text as a chunk, and
 * one forced call after the loop yields whatever is left. GetStrategyInstanceStatisCSVData
 * collects every instance's statistics rows, stamps them with the instance ID and passes them to
 * GetStrategyStatisCSVDataEx. No output is produced until the caller enumerates the returned
 * sequence.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF
{
    public static partial class ExportData
    {
        /// <summary>
        /// Writes one row per margin-agreement confirmation, with 25 fields that match the 25
        /// header captions in order. Because this is an iterator, nothing below runs, not even the
        /// header, until the caller starts enumerating.
        /// </summary>
        public static IEnumerable<string> GetContractCSVData(IEnumerable<AgreeMarginConfirmRspViewModel> contracts)
        {
            // Header captions come from the localized resource table, so column titles follow the
            // UI language while the rows hold raw values. A column added here needs a matching
            // Append at the same position in the row loop.
            var sb = new System.Text.StringBuilder();
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_TradeDate", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractType", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AgreedMarginPrice", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractQuantity", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractAmount", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractPeriodDays", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractStatus", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ExhibitionLogo", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NumberOfExhibitions_ZhanQiCiShu", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_DateOfExpriy", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_DateOfReturn", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AccruedInterest", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_FareRatio", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_SubFareRatio", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_FineRatio", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Penalty", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractMode", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ReturnFrozenQuantity", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ReturnFrozenAmount", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AccountNo_ZiJinZhangHu", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_TradingMarket", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ContractNo", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_OriginalContractNo", null)).Append("\n");

            string result = null;
            // A null or empty sequence skips the row loop but leaves the header in sb, so the
            // forced flush at the end still yields a header-only CSV. Count() is evaluated here
            // and again for the log line.
            if (contracts != null && contracts.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetContractCSVData export items count: {contracts.Count()}");
                // One converter instance is reused for every row. Its Convert result is an object,
                // appended through its ToString, and a null result leaves the field empty.
                var creditTypeConv = new RZRQConverter();

                foreach (var p in contracts)
                {
                    sb.Append(p.BeginDate).Append(",");
                    sb.Append(creditTypeConv.Convert(p.CreditType, null, null, null)).Append(",");
                    sb.Append(p.StockCode).Append(",");
                    // The name column is looked up from the stock code through SymbolFullToName,
                    // not read from the contract.
                    sb.Append(SymbolFullToName(p.StockCode)).Append(",");
                    sb.Append(p.ConfirmPrice).Append(",");
                    sb.Append(p.ConfirmAmount).Append(",");
                    sb.Append(p.ConfirmBalance).Append(",");
                    sb.Append(p.CompactTerm).Append(",");
                    // Status and postpone flag are stored as codes. WHelper maps each to a
                    // resource key, and the resource table turns that key into the localized label
                    // written to the cell.
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.AgreeMarginStatusToUIKey(p.Status), null)).Append(",");
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.AgreeMarginPostponeFlagToUIKey(p.PostponeFlag), null)).Append(",");
                    sb.Append(p.PostponeTimes).Append(",");
                    sb.Append(p.EndDate).Append(",");
                    // The return-date column takes SubEndDate, the date that goes with
                    // SubFareRatio as EndDate goes with FareRatio.
                    sb.Append(p.SubEndDate).Append(",");
                    sb.Append(p.PromiseFare).Append(",");
                    sb.Append(p.FareRatio).Append(",");
                    sb.Append(p.SubFareRatio).Append(",");
                    sb.Append(p.FineRatio).Append(",");
                    sb.Append(p.FineFare1).Append(",");
                    // The contract mode column takes WHelper.AggreMarginTTypeToUIValue directly,
                    // with no resource lookup, unlike the status columns above.
                    sb.Append(WHelper.AggreMarginTTypeToUIValue(p.Type)).Append(",");
                    sb.Append(p.FrozenAmount).Append(",");
                    sb.Append(p.FrozenBalance).Append(",");
                    sb.Append(p.FundAccount).Append(",");
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(p.Exchange), null)).Append(",");
                    sb.Append(p.AllotNo).Append(",");
                    sb.Append(p.OriAllotNo).Append("\n");

                    // After each row, TryFlushBuff decides whether the buffer is handed out now as
                    // a chunk. When it yields, the caller receives result before the next row is
                    // built.
                    if (TryFlushBuff(sb, out result))
                        yield return result;
                }
            }

            // The third argument true is passed only after the loop, so rows still held in sb get
            // their last chance to be yielded. When there were no rows, that is just the header.
            if (TryFlushBuff(sb, out result, true))
                yield return result;
        }

        /// <summary>
        /// This method is not an iterator itself: the lock, ID stamping and copy below run at call
        /// time, and only the returned CSV sequence is lazy. Output uses the Ex layout without the
        /// pre-close market value column.
        /// </summary>
        public static IEnumerable<string> GetStrategyInstanceStatisCSVData(IEnumerable<StrategyInstanceViewModel> instances)
        {
            if (instances != null && instances.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetStrategyInstanceStatisCSVData export items count: {instances.Count()}");

                // Rows are copied into this list under each instance's lock, so
                // GetStrategyStatisCSVDataEx can enumerate them later without holding any lock.
                // The list holds the same row objects, not copies of them.
                var execStatisDataView = new List<StrategyExecStatisDataViewModel>();
                foreach (var p in instances)
                {
                    if (p.ExecStatisDataView != null)
                    {
                        // SyncObject guards the instance's statistics view, so stamping and
                        // copying happen as one step against concurrent changes to that view. Cast
                        // throws if an item is not a StrategyExecStatisDataViewModel.
                        lock (p.ExecStatisDataView.SyncObject)
                        {
                            foreach (var q in p.ExecStatisDataView.Cast<StrategyExecStatisDataViewModel>())
                            {
                                // Each statistics row gets its owning instance's ID written into
                                // it, because the Ex export writes InstanceID as its last column.
                                // The change stays on the shared row objects after this call.
                                q.InstanceID = p.InstanceID;
                            }

                            execStatisDataView.AddRange(p.ExecStatisDataView.Cast<StrategyExecStatisDataViewModel>());
                        }
                    }
                }

                // For example, with two instances holding 3 and 5 rows, the list holds 8 rows in
                // instance order, and the CSV gets 8 data rows under one header.
                return GetStrategyStatisCSVDataEx(execStatisDataView);
            }
            else
            {
                // Null or empty input still returns a header-only export rather than an empty
                // sequence.
                return GetStrategyStatisCSVDataEx(new List<StrategyExecStatisDataViewModel>());
            }
        }

        /// <summary>
        /// Builds an 18-column statistics layout that includes completion percentage and target
        /// volume, puts the average fill price just before the latest status, and has no instance
        /// ID column.
        /// </summary>
        public static IEnumerable<string> GetStrategyStatisCSVData(IEnumerable<StrategyExecStatisDataViewModel> execStatis)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AccountType", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Code", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Name", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Trade", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Completion", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_TargetVolume", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Volume", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ExecutionAmount", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NoOfOrderCancellation", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NoOfOrderRejection", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_PendingQty", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NoOfOrders", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AvgPriceOfOrder", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AvgPrice", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_LatestSubOrderStatus", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_WhatNew", null)).Append("\n");

            string result = null;
            if (execStatis != null && execStatis.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetStrategyStatisCSVData export items count: {execStatis.Count()}");
                var symbolNameConv = new SymbolFullToSymbolNameConverter();
                foreach (var p in execStatis)
                {
                    sb.Append(p.AcctType).Append(",");
                    sb.Append(p.Acct).Append(",");
                    sb.Append(p.SymbolFull).Append(",");
                    // The converter is called directly rather than through binding. The as string
                    // cast turns a non-string result into null, which StringBuilder appends as
                    // nothing, leaving an empty name field.
                    sb.Append(symbolNameConv.Convert(p.SymbolFull, null, null, null) as string).Append(",");
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.TradesideToUIKey(p.Tradeside), null)).Append(",");
                    // Format "p2" multiplies by 100 and keeps two decimals, so a ratio of 0.1234
                    // prints as 12.34 with the current culture's percent sign and spacing.
                    sb.Append(p.CompletePercent.ToString("p2")).Append(",");
                    sb.Append(p.TargetQty).Append(",");
                    sb.Append(p.OrderQty).Append(",");
                    sb.Append(p.FilledQty).Append(",");
                    sb.Append(p.FillAmount).Append(",");
                    sb.Append(p.CancelQty).Append(",");
                    sb.Append(p.RejectQty).Append(",");
                    sb.Append(p.PendingQty).Append(",");
                    sb.Append(p.OrderCount).Append(",");
                    // A price that is null or NaN prints as "--". Otherwise its own ToString text
                    // is passed through RemoveDot instead of being given a fixed decimal format.
                    sb.Append(p.OrderPrice != null && !p.OrderPrice.IsNaN ? RemoveDot(p.OrderPrice.ToString()) : "--").Append(",");
                    // The average fill price is fixed to six decimals, so 10.5 prints as
                    // 10.500000. A null or NaN value prints as "--".
                    sb.Append((p.AvgFilledPrice != null && !p.AvgFilledPrice.IsNaN) ? p.AvgFilledPrice.Value.ToString("f6") : "--").Append(",");
                    // LastOrderStatus is cast to the OrderStatus enum so WHelper can map it to a
                    // resource key for the localized status name.
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.OrderStatusToUIKey((OrderStatus)p.LastOrderStatus), null)).Append(",");
                    // Message is free text, so it goes through ReplaceDot and then RemoveEnter
                    // before it is written as the row's final field.
                    sb.Append(RemoveEnter(ReplaceDot(p.Message))).Append("\n");

                    if (TryFlushBuff(sb, out result))
                        yield return result;
                }
            }

            if (TryFlushBuff(sb, out result, true))
                yield return result;
        }

        /// <summary>
        /// Builds a 17-column statistics layout, or 18 columns when isAddPreCloseMarketValue is
        /// true. The flag is read for the header and again for every row, so the optional column
        /// stays aligned in both.
        /// </summary>
        public static IEnumerable<string> GetStrategyStatisCSVDataEx(IEnumerable<StrategyExecStatisDataViewModel> execStatis, bool isAddPreCloseMarketValue = false)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AccountType", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Code", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Name", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Trade", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Volume", null)).Append(",");
            // The optional caption goes right after the volume column. The matching value sits at
            // the same position in the row loop, which keeps headers and data aligned.
            if (isAddPreCloseMarketValue)
            {
                sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_MarketValueAsOfPreviousClosingPrice", null)).Append(",");
            }
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ExecutionAmount", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AvgPrice", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NoOfOrderCancellation", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NoOfOrderRejection", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_PendingQty", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_NoOfOrders", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AvgPriceOfOrder", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_LatestSubOrderStatus", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_WhatNew", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_InstanceID_ShiLi", null)).Append("\n");

            string result = null;
            if (execStatis != null && execStatis.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetStrategyStatisCSVDataEx export items count: {execStatis.Count()}");
                var symbolNameConv = new SymbolFullToSymbolNameConverter();
                foreach (var p in execStatis)
                {
                    sb.Append(p.AcctType).Append(",");
                    sb.Append(p.Acct).Append(",");
                    sb.Append(p.SymbolFull).Append(",");
                    sb.Append(symbolNameConv.Convert(p.SymbolFull, null, null, null) as string).Append(",");
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.TradesideToUIKey(p.Tradeside), null)).Append(",");
                    sb.Append(p.OrderQty).Append(",");
                    sb.Append(p.FilledQty).Append(",");
                    // This value sits in the same position as the optional header caption, between
                    // filled quantity and fill amount.
                    if (isAddPreCloseMarketValue)
                    {
                        sb.Append(p.PreCloseMarketValue).Append(",");
                    }
                    sb.Append(p.FillAmount).Append(",");
                    sb.Append((p.AvgFilledPrice != null && !p.AvgFilledPrice.IsNaN) ? p.AvgFilledPrice.Value.ToString("f6") : "--").Append(",");
                    sb.Append(p.CancelQty).Append(",");
                    sb.Append(p.RejectQty).Append(",");
                    sb.Append(p.PendingQty).Append(",");
                    sb.Append(p.OrderCount).Append(",");
                    sb.Append(p.OrderPrice != null && !p.OrderPrice.IsNaN ? RemoveDot(p.OrderPrice.ToString()) : "--").Append(",");
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.OrderStatusToUIKey((OrderStatus)p.LastOrderStatus), null)).Append(",");
                    sb.Append(RemoveEnter(ReplaceDot(p.Message))).Append(",");
                    // InstanceID ends each row. For rows that come through
                    // GetStrategyInstanceStatisCSVData it was stamped just before the export;
                    // otherwise it is whatever the row already held.
                    sb.Append(p.InstanceID).Append("\n");

                    if (TryFlushBuff(sb, out result))
                        yield return result;
                }
            }

            if (TryFlushBuff(sb, out result, true))
                yield return result;
        }

        /// <summary>
        /// Writes per-symbol arbitrage iteration details in 14 columns. The code is read from
        /// Symbol, and the name is looked up from it through the same converter the statistics
        /// exports use.
        /// </summary>
        public static IEnumerable<string> GetFutureStockArbDetailCSVData(IEnumerable<FutureStockArbIterationDetailViewModel> details)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AccountType", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Code", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_Name", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_TargetVolume", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_CumulativePurchase", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AveragePurchasePrice", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AccumulatedSales", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_AverageSellingPrice", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_ReferencePrice_CanKaoJiaGe", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_MarketValue", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_FloatingProfitAndLoss", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_RealizedProfitAndLoss", null)).Append(",");
            sb.Append(Common.Lang.ResourcesHelper.GetResource("Res_TotalProfitAndLoss", null)).Append("\n");

            string result = null;
            if (details != null && details.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetFutureStockArbDetailCSVData export items count: {details.Count()}");
                var symbolNameConv = new SymbolFullToSymbolNameConverter();
                foreach (var p in details)
                {
                    sb.Append(p.AcctType).Append(",");
                    sb.Append(p.Acct).Append(",");
                    sb.Append(p.Symbol).Append(",");
                    sb.Append(symbolNameConv.Convert(p.Symbol, null, null, null) as string).Append(",");
                    sb.Append(p.TargetQty).Append(",");
                    sb.Append(p.BuyQty).Append(",");
                    // Buy and sell averages use six fixed decimals. The reference price, market
                    // value and the three profit-and-loss columns below pass their ToString text
                    // through RemoveDot instead. Every one of these prints "--" when null or NaN.
                    sb.Append(p.BuyAvgPrice != null && !p.BuyAvgPrice.IsNaN ? p.BuyAvgPrice.Value.ToString("f6") : "--").Append(",");
                    sb.Append(p.SellQty).Append(",");
                    sb.Append(p.SellAvgPrice != null && !p.SellAvgPrice.IsNaN ? p.SellAvgPrice.Value.ToString("f6") : "--").Append(",");
                    sb.Append(p.RefPrice != null && !p.RefPrice.IsNaN ? RemoveDot(p.RefPrice.ToString()) : "--").Append(",");
                    sb.Append(p.MarketValue != null && !p.MarketValue.IsNaN ? RemoveDot(p.MarketValue.ToString()) : "--").Append(",");
                    sb.Append(p.UnrealizedPnl != null && !p.UnrealizedPnl.IsNaN ? RemoveDot(p.UnrealizedPnl.ToString()) : "--").Append(",");
                    sb.Append(p.RealizedPnl != null && !p.RealizedPnl.IsNaN ? RemoveDot(p.RealizedPnl.ToString()) : "--").Append(",");
                    sb.Append(p.Pnl != null && !p.Pnl.IsNaN ? RemoveDot(p.Pnl.ToString()) : "--").Append("\n");

                    if (TryFlushBuff(sb, out result))
                        yield return result;
                }
            }

            if (TryFlushBuff(sb, out result, true))
                yield return result;
        }

        /// <summary>
        /// Writes credit contract records with 25 column titles that are fixed Chinese literals
        /// rather than resource lookups, so the titles do not follow the UI language. Rows read the
        /// CreditCompact's raw fields directly.
        /// </summary>
        public static IEnumerable<string> GetRZRQAgreeConfirmRspCSVData(IEnumerable<CreditCompact> items)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("开仓日期").Append(", ");
            sb.Append("归还截止日").Append(",");
            sb.Append("了结日期").Append(",");
            sb.Append("证券代码").Append(",");
            sb.Append("委托价格").Append(",");
            sb.Append("委托数量").Append(",");
            sb.Append("开仓数量").Append(",");
            sb.Append("开仓金额").Append(",");
            sb.Append("开仓费用").Append(",");
            sb.Append("合约类型").Append(",");
            sb.Append("合约状态").Append(",");
            sb.Append("未还合约金额").Append(",");
            sb.Append("未还合约数量").Append(",");
            sb.Append("未还合约费用").Append(",");
            sb.Append("未还合约利息").Append(",");
            sb.Append("已还数量").Append(",");
            sb.Append("已还金额").Append(",");
            sb.Append("已还利息").Append(",");
            sb.Append("合约总利息").Append(",");
            sb.Append("合约年利率").Append(",");
            sb.Append("占用保证金").Append(",");
            sb.Append("融资融券保证金比例").Append(",");
            sb.Append("交易类别").Append(",");
            sb.Append("合约编号").Append(",");
            sb.Append("股东号").Append("\n");

            string result = null;

            if (items != null && items.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetRZRQAgreeConfirmRspCSVData export items count : {items.Count()}");
                var converter = new RZRQConverter();
                foreach (var info in items)
                {
                    sb.Append(info.m_nOpen_date).Append(",");
                    sb.Append(info.m_nRet_end_date).Append(",");
                    sb.Append(info.m_nDate_clear).Append(",");
                    // The stock code column always holds the code itself.
                    sb.Append(info.m_strStock_code).Append(",");
                    sb.Append(info.m_dblEntrust_price).Append(",");
                    sb.Append(info.m_dblEntrust_amount).Append(",");
                    sb.Append(info.m_dblBusiness_amount).Append(",");
                    sb.Append(info.m_dblBusiness_balance).Append(",");
                    sb.Append(info.m_dblBusiness_fare).Append(",");
                    // The contract type code goes through RZRQConverter, the same converter the
                    // contract export uses for its credit type column.
                    sb.Append(converter.Convert(info.m_strCompact_type, null, null, null)).Append(",");
                    // The compact status string goes through the same status-to-key mapping as the
                    // margin-agreement export, then through the resource table.
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.AgreeMarginStatusToUIKey(info.m_strCompact_status), null)).Append(",");
                    sb.Append(info.m_dblReal_compact_balance).Append(",");
                    sb.Append(info.m_dblReal_compact_amount).Append(",");
                    sb.Append(info.m_dblReal_compact_fare).Append(",");
                    sb.Append(info.m_dblReal_compact_interest).Append(",");
                    sb.Append(info.m_dblRepaid_amount).Append(",");
                    sb.Append(info.m_dblRepaid_balance).Append(",");
                    sb.Append(info.m_dblRepaid_interest).Append(",");
                    sb.Append(info.m_dblCompact_interest).Append(",");
                    sb.Append(info.m_dblYear_rate).Append(",");
                    sb.Append(info.m_dblUsed_bail_balance).Append(",");
                    sb.Append(info.m_dblCrdt_ratio).Append(",");
                    // The exchange type becomes a short market name through WHelper's key mapping
                    // and the resource table, the same lookup that fills the market column in the
                    // contract export.
                    sb.Append(Common.Lang.ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(info.m_strExchange_type), null)).Append(",");
                    sb.Append(info.m_strCompact_id).Append(",");
                    sb.Append(info.m_strStock_account).Append(",").Append("\n");

                    if (TryFlushBuff(sb, out result))
                        yield return result;
                }
            }

            // As in the other builders, the forced flush yields whatever remains, including a
            // header-only buffer when items was null or empty.
            if (TryFlushBuff(sb, out result, true))
                yield return result;
        }
    }
}
