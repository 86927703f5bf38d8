/*
 * Builds CSV text from account summaries, strategy instances, TCA grid rows and securities-lending
 * records. Each method writes a header row of titles, mostly looked up through ResourcesHelper and
 * sometimes literal, then appends one line per record, with cells separated by commas and rows
 * ended by "\n". Every method is an iterator, so nothing is built until the caller enumerates the
 * result, and the text comes back as a sequence of chunks rather than one string. After each row
 * the shared TryFlushBuff helper is asked for a chunk, and any string it returns is yielded. A
 * last call with the third argument true follows the loop. In every method the order of header
 * titles must stay matched to the order in which a row appends its values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel.Strategy;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Strategy;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.TCA;

namespace WCATSWPF
{
    /// <summary>
    /// 导出数据
    /// 统一复制结果结构按字段的顺序复制到粘贴板
    /// </summary>
    public static partial class ExportData
    {
        /// <summary>
        /// Writes the asset summaries as CSV: seven header titles, then seven values per summary in
        /// the same order.
        /// </summary>
        public static IEnumerable<string> GetAssetSummaryCSVData(IEnumerable<AssetSummary> summarys)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_TotalAsset", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashMarketTotalValue", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FuturesMarketTotalValue", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalLiabilities", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentBalance", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableBalance", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceProfitAndLoss", null)).Append("\n");

            string value;
            // A null or empty sequence skips the rows, but the header still waits in the builder
            // for the final flush. Count() walks the sequence once and the foreach walks it again,
            // so the argument must be safe to enumerate twice.
            if (summarys != null && summarys.Count() > 0)
            {
                foreach (var summary in summarys)
                {
                    // A NaN asset becomes "--". The other amounts are not checked for NaN and are
                    // always formatted to two decimals, so 1234.5 is written as "1234.50".
                    sb.Append(!double.IsNaN(summary.Asset) ? string.Format("{0:f2}", summary.Asset) : "--").Append(",");
                    sb.Append(string.Format("{0:f2}", summary.CommodityMarketValue)).Append(",");
                    sb.Append(string.Format("{0:f2}", summary.FutureMarketValue)).Append(",");
                    sb.Append(string.Format("{0:f2}", summary.Debt)).Append(",");
                    sb.Append(string.Format("{0:f2}", summary.CurrentBalance)).Append(",");
                    sb.Append(string.Format("{0:f2}", summary.EnalbedBalance)).Append(",");
                    // Pnl is not given fixed decimals; its default string passes through
                    // RemoveDot, and this last cell ends the row.
                    sb.Append(RemoveDot(summary.Pnl.ToString())).Append("\n");

                    // After every row the helper may hand back a chunk, which is yielded before
                    // the next summary is read.
                    if (TryFlushBuff(sb, out value))
                    {
                        yield return value;
                    }
                }
            }

            // The closing call passes true, and any string it returns is yielded as the last
            // chunk.
            if (TryFlushBuff(sb, out value, true))
            {
                yield return value;
            }
        }

        /// <summary>
        /// Writes one CSV row of execution statistics per strategy instance, with 18 columns that
        /// match the 18 header titles. An instance for which no statistics can be found is logged
        /// and left out.
        /// </summary>
        public static IEnumerable<string> GetUniversalStrategyStatisCSVData(IEnumerable<StrategyInstanceViewModel> instances)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_FileName", null)).Append(",");
            sb.Append("id").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StrategyStatus", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountType", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Direction", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TargetVolumeAmount", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity_WeiTuoLiang", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Volume", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NoOfOrderCancellation", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NoOfOrderRejection", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NoOfOrders", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvgPriceOfOrder", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvgPrice", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LatestSubOrderStatus", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_WhatNew", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Time", null)).Append("\n");

            // The sequence is counted twice here, once for the test and once for the log, and then
            // enumerated again by the foreach.
            if (instances != null && instances.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetStrategyStatisCSVData export items count: {instances.Count()}");
                foreach (var instance in instances)
                {
                    // Statistics are taken from the first available source: the merged data, then
                    // the instance's own data, and failing both a merge of every item in the
                    // statistics view.
                    var statisVm = instance.MergeExecStatisData != null ? instance.MergeExecStatisData : instance.ExecStatisData;
                    if (statisVm == null && instance.ExecStatisDataView != null)
                    {
                        // The view's SyncObject is held while its SourceCollection is cast and
                        // copied into a list, so code that takes the same lock cannot change the
                        // collection during the copy.
                        lock (instance.ExecStatisDataView.SyncObject)
                        {
                            statisVm = StrategyExecStatisDataViewModel.MergeExecStatisData(instance.ExecStatisDataView.SourceCollection.Cast<StrategyExecStatisDataViewModel>().ToList());
                        }
                    }
                    // No statistics from any source means no row at all for this instance. The log
                    // line gives the symbol and instance id so the gap can be traced.
                    if (statisVm == null)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, $"no execStatis Data: " + instance.SymbolFull + ", " + instance.InstanceID);
                        continue;
                    }
                    // Both casts yield null for an instance that does not implement the interface,
                    // and the target column below falls back accordingly.
                    var uInstance = instance as ViewModel.Strategy.UniversalStrategyAPI.IUniversalInstance;
                    var uInstance2 = instance as ViewModel.Strategy.UniversalStrategyAPI.IUniversalInstanceEx;
                    sb.Append(instance.SourceGroup).Append(",");
                    sb.Append(instance.SourceID).Append(",");
                    // The status is written as its underlying integer value, not as its name.
                    sb.Append((int)instance.Status).Append(",");
                    sb.Append(instance.AccountType).Append(",");
                    sb.Append(instance.Account).Append(",");
                    sb.Append(instance.SymbolFull).Append(",");
                    sb.Append(instance.TradeSide).Append(",");
                    // A positive target amount wins and is written with two decimals, so 150000
                    // gives "150000.00". Otherwise the target quantity is taken from
                    // IUniversalInstance when the cast worked, and from the statistics when it did
                    // not.
                    if (uInstance2 != null && uInstance2.TargetAmt > 0)
                    {
                        sb.Append(uInstance2.TargetAmt.ToString("f2")).Append(",");
                    }
                    else
                    {
                        sb.Append(uInstance != null ? uInstance.TargetQty : statisVm.TargetQty).Append(",");
                    }
                    sb.Append(statisVm.OrderQty).Append(",");
                    sb.Append(statisVm.FilledQty).Append(",");
                    sb.Append(statisVm.CancelQty).Append(",");
                    sb.Append(statisVm.RejectQty).Append(",");
                    sb.Append(statisVm.OrderCount).Append(",");
                    // A missing or NaN order price becomes "--". The average filled price gets six
                    // decimals, so 10.5 is written as "10.500000".
                    sb.Append(statisVm.OrderPrice != null && !statisVm.OrderPrice.IsNaN ? statisVm.OrderPrice.ToString() : "--").Append(",");
                    sb.Append(statisVm.AvgFilledPrice != null && !statisVm.AvgFilledPrice.IsNaN ? statisVm.AvgFilledPrice.Value.ToString("f6") : "--").Append(",");
                    sb.Append(statisVm.LastOrderStatus).Append(",");
                    sb.Append(RemoveEnter(ReplaceDot(statisVm.Message))).Append(",");  // message需要移除掉换行、逗号
                    // DateTime.MinValue counts as unset and leaves its side empty. A start of
                    // 09:30:05 with no stop gives "09:30:05--", and with a stop at 10:00:00 gives
                    // "09:30:05--10:00:00".
                    var startTimeStr = instance.StartTime != DateTime.MinValue ? instance.StartTime.ToString("HH:mm:ss") : string.Empty;
                    var stopTimeStr = instance.StopTime != DateTime.MinValue ? instance.StopTime.ToString("HH:mm:ss") : string.Empty;
                    sb.Append($"{startTimeStr}--{stopTimeStr}").Append("\n");

                    if (TryFlushBuff(sb, out var value))
                    {
                        yield return value;
                    }
                }
            }

            // The builder is offered once more with the final flag so that rows not yet yielded
            // are handed out.
            if (TryFlushBuff(sb, out var value1, true))
            {
                yield return value1;
            }
        }

        /// <summary>
        /// Writes one CSV row of algorithm performance per instance, with 11 columns that match the
        /// header. Only instances that are AlgoInstanceViewModel produce rows; others are skipped
        /// and nothing is logged for them.
        /// </summary>
        public static IEnumerable<string> GetUniversalStrategyPerformanceCSVData(IEnumerable<StrategyInstanceViewModel> instances)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_FileName", null)).Append(",");
            sb.Append("id").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InstanceID_ShiLi", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Algo", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Time", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountType", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Direction", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TargetVolumeAmount", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Performance", null)).Append("\n");

            if (instances != null && instances.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetUniversalStrategyPerformanceCSVData export items count: {instances.Count()}");
                foreach (var instance in instances)
                {
                    var algoInstance = instance as AlgoInstanceViewModel;
                    // A failed cast gives null, and such an instance adds nothing to the builder.
                    if (algoInstance != null)
                    {
                        sb.Append(instance.SourceGroup).Append(",");
                        sb.Append(instance.SourceID).Append(",");
                        sb.Append(instance.InstanceID).Append(",");
                        // A null AlgoParam makes the expression null, and Append adds nothing for
                        // null, which leaves an empty cell before the comma.
                        sb.Append(algoInstance.AlgoParam?.AlgoId).Append(",");
                        // Start and end times are written with their default string form, joined
                        // by "--".
                        sb.Append($"{algoInstance.AlgoStartTime}--{algoInstance.AlgoEndTime}").Append(",");
                        sb.Append(instance.AccountType).Append(",");
                        sb.Append(instance.Account).Append(",");
                        sb.Append(instance.SymbolFull).Append(",");
                        sb.Append(instance.TradeSide).Append(",");
                        // A positive target amount is exported in place of the quantity. Unlike
                        // the statistics export, no fixed decimal format is applied here.
                        sb.Append(algoInstance.TargetAmt > 0 ? algoInstance.TargetAmt : algoInstance.TargetQty).Append(",");
                        // Output parameters become "name:value" pairs joined by "^", so two
                        // parameters give "a:1^b:2" within a single cell. A null list leaves the
                        // cell empty.
                        sb.Append(algoInstance.AlgoOutputParam != null ? string.Join("^", algoInstance.AlgoOutputParam.Select(x => x.ParamName + ":" + x.StringValue)) : string.Empty).Append("\n");

                        if (TryFlushBuff(sb, out var value))
                        {
                            yield return value;
                        }
                    }
                }
            }

            if (TryFlushBuff(sb, out var value1, true))
            {
                yield return value1;
            }
        }

        /// <summary>
        /// Exports a TCA grid: one header cell per column header, then one line per dictionary row.
        /// If the grid has no headers or no rows, nothing is written, not even a header, and only
        /// the final flush runs.
        /// </summary>
        public static IEnumerable<string> GetAlgoPerformance(TCADataGridViewModel dataGridVm)
        {
            StringBuilder sb = new StringBuilder();
            if (dataGridVm != null && dataGridVm.ColumnHeaders != null && dataGridVm.ColumnHeaders.Count > 0 &&
                dataGridVm.Rows != null && dataGridVm.Rows.Count > 0)
            {
                foreach (var columnHeader in dataGridVm.ColumnHeaders)
                {
                    // Every header gets a cell. As in the grid, a column with no definition is
                    // titled with its raw name, and a blank display name leaves the cell empty.
                    var columnDef = TCAUtils.GetColumnDefinition(columnHeader);
                    if (columnDef != null && !string.IsNullOrWhiteSpace(columnDef.display_name))
                    {
                        sb.Append(columnDef.display_name).Append(",");
                    }
                    else
                    {
                        sb.Append(columnDef == null ? columnHeader : string.Empty).Append(",");
                    }
                }
                // Every header cell, including the last one, is followed by a comma, so the header
                // line ends with ",\n". Data lines end the same way.
                sb.Append("\n");

                foreach (var item in dataGridVm.Rows)
                {
                    // Null rows and rows that are not IDictionary<string, object> are skipped
                    // without producing a line.
                    if (item != null)
                    {
                        if (item is IDictionary<string, object> dict)
                        {
                            // Cells follow the header order, not the dictionary's own key order.
                            foreach (var columnHeader in dataGridVm.ColumnHeaders)
                            {
                                // 先找到对应的数据项
                                if (dict.ContainsKey(columnHeader))
                                {
                                    // A key that is present but holds null gives an empty cell;
                                    // any other value is written with ToString(). A header whose
                                    // key is absent adds no cell at all, so later values in that
                                    // line move one column to the left.
                                    sb.Append(dict[columnHeader] == null ? string.Empty : dict[columnHeader].ToString()).Append(",");
                                }
                            }

                            sb.Append("\n");

                            // Only lines that were actually written are followed by a flush check;
                            // a skipped row yields nothing.
                            if (TryFlushBuff(sb, out var value))
                            {
                                yield return value;
                            }
                        }
                    }
                }
            }

            // The final flush runs even when the grid guard failed and the builder is still empty.
            if (TryFlushBuff(sb, out var value1, true))
            {
                yield return value1;
            }
        }

        /// <summary>
        /// Writes the credit contract records as CSV with 18 columns, and each record adds one
        /// line.
        /// </summary>
        public static IEnumerable<string> GetAgreeMarginCSVData(IEnumerable<AccountCreditCompactViewModel> agreeMargins)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen", null)).Append(",");  // export新增<证券名称>一栏
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarginRatio", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Price_WeiTuoJiaGe", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuanitiyOfOpeningPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AmountOfOpeningPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FeeOfOpeningPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractType", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractStatus", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_QuantityOfOutstandingPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AmountOfOutstandingPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FeeChargesOnOutstandingPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InterestChargesOnOutstandingPosition", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarginAmountUsed", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DeadlineOfReturn", null)).Append("\n");

            // As elsewhere, the sequence is enumerated for the test, for the log and for the loop,
            // so it must support repeated enumeration.
            if (agreeMargins != null && agreeMargins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetAgreeMarginCSVData export items count: {agreeMargins.Count()}");
                foreach (var column in agreeMargins)
                {
                    // The account cell starts with a tab, so its text does not begin with a digit.
                    // A spreadsheet may then keep a long number such as an account id as text
                    // instead of converting it.
                    sb.Append("\t").Append(column.Account).Append(",");
                    sb.Append(column.Stock_code).Append(",");
                    // The name column is derived from the stock code through SymbolFullToName
                    // rather than read from the record.
                    sb.Append(SymbolFullToName(column.Stock_code)).Append(",");
                    // The contract number gets the same leading tab as the account.
                    sb.Append("\t").Append(column.Compact_id).Append(",");
                    sb.Append(column.Crdt_ratio).Append(",");
                    sb.Append(column.Entrust_price).Append(",");
                    sb.Append(column.Entrust_amount).Append(",");
                    sb.Append(column.Business_amount).Append(",");
                    sb.Append(column.Business_balance).Append(",");
                    sb.Append(column.Business_fare).Append(",");
                    sb.Append(column.Compact_type_Desc).Append(",");
                    sb.Append(column.Compact_status_Desc).Append(",");
                    sb.Append(column.Real_compact_amount).Append(",");
                    sb.Append(column.Real_compact_balance).Append(",");
                    sb.Append(column.Real_compact_fare).Append(",");
                    sb.Append(column.Real_compact_interest).Append(",");
                    sb.Append(column.Used_bail_balance).Append(",");
                    // The return deadline is the 18th and last cell, so it ends the line instead
                    // of adding a comma.
                    sb.Append(column.Ret_end_date).Append("\n");

                    if (TryFlushBuff(sb, out var value))
                    {
                        yield return value;
                    }
                }
            }

            if (TryFlushBuff(sb, out var value1, true))
            {
                yield return value1;
            }
        }

        /// <summary>
        /// Writes account, code, name and available quantity for each lending-quantity record, four
        /// columns in all.
        /// </summary>
        public static IEnumerable<string> GetCreditEnsloQtyCSVData(IEnumerable<AccountCreditEnsloSecuQtyViewModel> creditEnsloQtys)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Account", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableAmount", null)).Append("\n");

            if (creditEnsloQtys != null && creditEnsloQtys.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetCreditEnsloQtyCSVData export items count: {creditEnsloQtys.Count()}");
                foreach (var column in creditEnsloQtys)
                {
                    // The account is again prefixed with a tab, as in the contract export.
                    sb.Append("\t").Append(column.Account).Append(",");
                    sb.Append(column.SymbolFull).Append(",");
                    // Each row makes its own lookup in the market-data manager, keyed by the full
                    // symbol.
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(column.SymbolFull);
                    // When no commodity is found the symbol itself fills the name column, so that
                    // cell repeats the code and is not left empty.
                    sb.Append(commodity != null ? commodity.m_strCommodityName : column.SymbolFull).Append(",");
                    sb.Append(column.Qty).Append("\n");

                    if (TryFlushBuff(sb, out var value))
                    {
                        yield return value;
                    }
                }
            }

            if (TryFlushBuff(sb, out var value1, true))
            {
                yield return value1;
            }
        }

        /// <summary>
        /// Writes the directed lending order responses as CSV with 26 columns, and each response
        /// adds one line in header order.
        /// </summary>
        public static IEnumerable<string> GetOrienteeringEntrusttRspCSVData(IEnumerable<AgreeMarginEntrustViewModel> margins)
        {
            StringBuilder sb = new StringBuilder();
            // These literal titles, and the ones at the term, confirmation-status and
            // auto-extension-days columns, are not resource lookups, so they appear as written
            // whatever resource language is active.
            sb.Append("券源选择").Append(",");
            sb.Append("上游匹配数量").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AgreedDate", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AppointmentDateType", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQty", null)).Append(",");
            sb.Append("期限").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExpiryDay", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InterestRate", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ConfirmedQuanity", null)).Append(",");
            sb.Append("确认状态").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Processinformation", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarlySettlementRate", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RateType", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EstimatedInterest", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderTime", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PenaltyInterestRate", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Automaticextensionsign", null)).Append(",");
            sb.Append("自动展期天数").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundAccount", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShareholderCode", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Market", null)).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CommissionNo", null)).Append("\n");

            if (margins != null && margins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetOrienteeringEntrustRspCSVData export items count: {margins.Count()}");
                var rzrqConvert = new RZRQConverter();
                // Each response fills its 26 cells in the same order as the header.
                foreach (var margin in margins)
                {
                    sb.Append(margin.CompanyShortName).Append(",");
                    sb.Append(margin.LinkedQty).Append(",");
                    sb.Append(margin.BusiCodeText).Append(",");
                    sb.Append(margin.AppDate).Append(",");
                    sb.Append(margin.AppDateTypeText).Append(",");
                    // Here the tab is appended after the stock code rather than before it, so the
                    // cell text still begins with the code.
                    sb.Append(margin.StockCode + "\t").Append(",");
                    sb.Append(margin.StockName).Append(",");
                    sb.Append(margin.OrderQty).Append(",");
                    sb.Append(margin.Term).Append(",");
                    sb.Append(margin.EndDate).Append(",");
                    sb.Append(margin.FeeRateText).Append(",");
                    sb.Append(margin.ConfirmQty).Append(",");
                    sb.Append(margin.ConfirmStatusText).Append(",");
                    sb.Append(margin.RetMsg).Append(",");
                    sb.Append(margin.PreRateText).Append(",");
                    sb.Append(margin.BidFlagText).Append(",");
                    // Amount and AppFee are appended without formatting, as are the other raw
                    // numbers in this row.
                    sb.Append(margin.Amount).Append(",");
                    sb.Append(margin.AppFee).Append(",");
                    sb.Append(margin.CurrTimeFormat).Append(",");
                    sb.Append(margin.PostRateText).Append(",");
                    sb.Append(margin.AutoPostponeFlagText).Append(",");
                    sb.Append(margin.PostponeDays).Append(",");
                    // The fund account and shareholder code also carry a trailing tab.
                    sb.Append(margin.FundAccount + "\t").Append(",");
                    sb.Append(margin.StockAccount + "\t").Append(",");
                    sb.Append(margin.ExchangeTypeText).Append(",");
                    // The order number closes the line with the same trailing tab before "\n".
                    sb.Append(margin.AppNo + "\t").Append("\n");

                    if (TryFlushBuff(sb, out var value))
                    {
                        yield return value;
                    }
                }
            }

            // The closing flush with the final flag yields any remaining chunk, which completes
            // the export.
            if (TryFlushBuff(sb, out var value1, true))
            {
                yield return value1;
            }
        }
    }
}
