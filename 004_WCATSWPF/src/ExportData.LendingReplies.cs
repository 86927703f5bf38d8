/*
 * Turns lists of securities-lending view models into CSV text for export, one method per grid:
 * promise entrusts, entrust replies, current and historical contracts, and confirm replies. Each
 * method writes a header row and then one row per item into a single StringBuilder, with each
 * row's fields in the same order as the header's columns. After each row it asks TryFlushBuff
 * whether a chunk is ready and yields it, and one last forced call yields what remains. Callers
 * therefore get the file as an ordered sequence of string pieces to join. Being iterators, the
 * methods do no work until enumerated, and they start again from the header on each new
 * enumeration.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.Common.Converter;
using System;

namespace WCATSWPF
{
    using WCATSWPF.Const;
    using WCATSWPF.Helper;

    public static partial class ExportData
    {
        /// <summary>
        /// Builds the promise-entrust export with 24 columns, ending in the commission number; the
        /// header here and the row built in the loop must change together, column for column.
        /// </summary>
        public static IEnumerable<string> GetPromiseEntrustRspCSVData(IEnumerable<AgreeMarginEntrustViewModel> margins)
        {
            // One buffer holds both the header and the rows, and its text only leaves the method
            // through TryFlushBuff, so the header is written first to lead the exported text.
            StringBuilder sb = new StringBuilder();
            // Header labels are looked up by key through ResourcesHelper, except for the few
            // literal texts written directly, which do not change with the resource lookup.
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AgreedDate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AppointmentDateType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQty")).Append(",");
            sb.Append("期限").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExpiryDay")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InterestRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ConfirmedQuanity")).Append(",");
            sb.Append("确认状态").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Processinformation")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarlySettlementRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RateType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EstimatedInterest")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderTime")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PenaltyInterestRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Automaticextensionsign")).Append(",");
            sb.Append("自动展期天数").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundAccount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShareholderCode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Market")).Append(",");
            // The last header column ends with a newline instead of a comma; each row built below
            // likewise ends its final field with "\n".
            sb.Append(ResourcesHelper.GetResource("Res_CommissionNo")).Append("\n");
            // A null or empty input skips the loop, and the header still reaches the caller
            // through the forced flush after it. Count() walks a sequence that is not a
            // collection, and the foreach walks it again, so the input must give the same items
            // each time it is enumerated.
            if (margins != null && margins.Count() > 0)
            {
                // Logs the item count before exporting; this count comes from another Count() call
                // over the input.
                WHelper.AppendEventLog(LogLevel.Info, $"GetEntrustRspCSVData export items count: {margins.Count()}");

                var conv = new RZRQConverter();
                foreach (var item in margins)
                {
                    // Fields follow the header's order one for one: BusiCodeText under the
                    // business-type column, AppDate under the agreed date, and so on to AppNo
                    // under the commission number. A null value appends nothing and leaves an
                    // empty cell.
                    sb.Append(item.BusiCodeText).Append(",");
                    sb.Append(item.AppDate).Append(",");
                    sb.Append(item.AppDateTypeText).Append(",");
                    // The tab after the stock code, and after the account and number fields below,
                    // stays inside the cell so that a spreadsheet opening the file reads the value
                    // as text; a code like 000001 keeps its leading zeros.
                    sb.Append(item.StockCode).Append("\t").Append(",");
                    sb.Append(item.StockName).Append(",");
                    sb.Append(item.OrderQty).Append(",");
                    sb.Append(item.Term).Append(",");
                    sb.Append(item.EndDate).Append(",");
                    sb.Append(item.FeeRateText).Append(",");
                    sb.Append(item.ConfirmQty).Append(",");
                    sb.Append(item.ConfirmStatusText).Append(",");
                    sb.Append(item.RetMsg).Append(",");
                    sb.Append(item.PreRateText).Append(",");
                    sb.Append(item.BidFlagText).Append(",");
                    sb.Append(item.Amount).Append(",");
                    sb.Append(item.AppFee).Append(",");
                    sb.Append(item.CurrTimeFormat).Append(",");
                    sb.Append(item.PostRateText).Append(",");
                    sb.Append(item.AutoPostponeFlagText).Append(",");
                    sb.Append(item.PostponeDays).Append(",");
                    sb.Append(item.FundAccount).Append("\t").Append(",");
                    sb.Append(item.StockAccount).Append("\t").Append(",");
                    sb.Append(item.ExchangeTypeText).Append(",");
                    sb.Append(item.AppNo).Append("\t").Append("\n");
                    // TryFlushBuff decides after each row whether the buffer has enough to hand
                    // out. When it returns true the chunk is yielded at once, and the loop resumes
                    // with the next item only when the caller asks for more.
                    if (TryFlushBuff(sb, out var result))
                    {
                        yield return result;
                    }
                }
            }
            // The true argument forces out whatever is still buffered. This is how the header
            // reaches the caller when no row was written; nothing is yielded if the call returns
            // false.
            if (TryFlushBuff(sb, out var final, true))
            {
                yield return final;
            }
        }

        /// <summary>
        /// Builds the entrust-reply export with 24 columns. Unlike the promise export, it starts
        /// with the application type and the current contract's end date and ends with the contract
        /// number, the commission number and the order time.
        /// </summary>
        public static IEnumerable<string> GetEntrustRspCSVData(IEnumerable<AgreeMarginEntrustViewModel> margins, ExportDataType type)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(",");
            sb.Append("当前合约到期日").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQty")).Append(",");
            sb.Append("期限").Append(",");
            sb.Append("展期到期日").Append(",");
            sb.Append("展期费率").Append(",");
            sb.Append("确认状态").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Processinformation")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarlySettlementRate")).Append(",");
            sb.Append("当前合约数量").Append(",");
            sb.Append("违约金率").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RateType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currentcontractrate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Automaticextensionsign")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EstimatedInterest")).Append(",");
            sb.Append("自动展期天数").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundAccount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShareholderCode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Market")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CommissionNo")).Append(",");
            // Order time is the last header column here, so CurrTimeFormat must stay the last
            // field of each row.
            sb.Append(ResourcesHelper.GetResource("Res_OrderTime")).Append("\n");
            if (margins != null && margins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetEntrustRspCSVData export items count: {margins.Count()}");

                var conv = new RZRQConverter();
                // Each item adds exactly one line, ending in "\n".
                foreach (var item in margins)
                {
                    // Row fields match the header position by position. AppTypeText goes under the
                    // business-type column and CompactEndDate under the current contract end date,
                    // and CompactLeftQty, twelfth, sits under the current contract quantity.
                    sb.Append(item.AppTypeText).Append(",");
                    sb.Append(item.CompactEndDate).Append(",");
                    sb.Append(item.StockCode).Append("\t").Append(",");
                    sb.Append(item.StockName).Append(",");
                    sb.Append(item.OrderQty).Append(",");
                    sb.Append(item.Term).Append(",");
                    sb.Append(item.EndDate).Append(",");
                    sb.Append(item.FeeRateText).Append(",");
                    // Among the text columns the confirm status also carries the trailing tab, so
                    // its cell is read as text as well.
                    sb.Append(item.ConfirmStatusText).Append("\t").Append(",");
                    sb.Append(item.RetMsg).Append(",");
                    sb.Append(item.PreRateText).Append(",");
                    sb.Append(item.CompactLeftQty).Append(",");
                    sb.Append(item.PostRateText).Append(",");
                    sb.Append(item.BidFlagText).Append(",");
                    sb.Append(item.CompactRateText).Append(",");
                    sb.Append(item.AutoPostponeFlagText).Append(",");
                    sb.Append(item.AppFee).Append(",");
                    sb.Append(item.PostponeDays).Append(",");
                    sb.Append(item.FundAccount).Append("\t").Append(",");
                    sb.Append(item.StockAccount).Append("\t").Append(",");
                    sb.Append(item.ExchangeTypeText).Append(",");
                    sb.Append(item.CompactNo).Append("\t").Append(",");
                    sb.Append(item.AppNo).Append("\t").Append(",");
                    // The row ends with the formatted order time and a newline, matching the
                    // header's last column.
                    sb.Append(item.CurrTimeFormat).Append("\n");
                    if (TryFlushBuff(sb, out var result))
                    {
                        yield return result;
                    }
                }
            }
            // The forced flush hands out the remaining rows, or the header alone for an empty
            // input when the call returns true.
            if (TryFlushBuff(sb, out var final, true))
            {
                yield return final;
            }
        }

        /// <summary>
        /// Builds the current-contract export with 30 columns, the widest in this set; each row
        /// carries dates, quantities, fees and three contract numbers: current, original and
        /// previous.
        /// </summary>
        public static IEnumerable<string> GetContractRspCSVData(IEnumerable<AgreeMarginCompactViewModel> margins)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(",");
            sb.Append("起始日").Append(",");
            sb.Append("到期日").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append("合约剩余数量").Append(",");
            sb.Append("期限").Append(",");
            sb.Append("约定融券费率").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarlyReturnRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue")).Append(",");
            sb.Append("约定融券价格").Append(",");
            sb.Append("预计利息").Append(",");
            sb.Append("展期状态").Append(",");
            sb.Append("展期申请数量").Append(",");
            sb.Append("预计超期利息").Append(",");
            sb.Append("违约金率").Append(",");
            sb.Append("预计违约金").Append(",");
            sb.Append("合约状态").Append(",");
            sb.Append("初始合约数量").Append(",");
            sb.Append("已归还利息").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Automaticextensionsign")).Append(",");
            sb.Append("自动展期天数").Append(",");
            sb.Append("展期次数").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RateType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append("证券市场").Append(",");
            sb.Append("证券账号").Append(",");
            sb.Append("合约编号").Append(",");
            sb.Append("原合约编号").Append(",");
            // The previous-contract-number column closes the header, so LastCompactNo must remain
            // the final field of each row.
            sb.Append("上笔合约编号").Append("\n");
            if (margins != null && margins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetContractRspCSVData export items count: {margins.Count()}");

                var conv = new RZRQConverter();
                foreach (var item in margins)
                {
                    // As with the header, fields line up by position. For example, the sixth field
                    // is LeftQty under the remaining-quantity column, the twelfth is IntFee under
                    // the estimated interest, and the nineteenth is Qty under the initial contract
                    // quantity.
                    sb.Append(item.BusiCodeText).Append(",");
                    sb.Append(item.StartDate).Append(",");
                    sb.Append(item.EndDate).Append(",");
                    sb.Append(item.StockCode).Append("\t").Append(",");
                    sb.Append(item.StockName).Append(",");
                    sb.Append(item.LeftQty).Append(",");
                    sb.Append(item.Term).Append(",");
                    sb.Append(item.FeeRateText).Append(",");
                    sb.Append(item.PreRateText).Append(",");
                    sb.Append(item.Amount).Append(",");
                    sb.Append(item.Price).Append(",");
                    sb.Append(item.IntFee).Append(",");
                    sb.Append(item.ExFlagText).Append(",");
                    sb.Append(item.ExQty).Append(",");
                    sb.Append(item.PostFee1).Append(",");
                    sb.Append(item.PostRateText).Append(",");
                    sb.Append(item.PostFee2).Append(",");
                    sb.Append(item.CompactStatusText).Append(",");
                    sb.Append(item.Qty).Append(",");
                    sb.Append(item.ReturnFee).Append("\t").Append(",");
                    sb.Append(item.AutoPostponeFlagText).Append(",");
                    sb.Append(item.PostponeDays).Append(",");
                    sb.Append(item.ExIndex).Append(",");
                    sb.Append(item.BidFlagText).Append("\t").Append(",");
                    // Remark is the one free-text field passed through Common.Helpers.EscapeCsvStr
                    // before it is written, and it also gets a trailing tab.
                    sb.Append(Common.Helpers.EscapeCsvStr(item.Remark)).Append("\t").Append(",");
                    sb.Append(item.ExchangeTypeText).Append("\t").Append(",");
                    sb.Append(item.StockAccount).Append(",");
                    sb.Append(item.CompactNo).Append("\t").Append(",");
                    sb.Append(item.OrigCompactNo).Append("\t").Append(",");
                    // The previous contract number gets a tab and then the newline that ends the
                    // row.
                    sb.Append(item.LastCompactNo).Append("\t").Append("\n");
                    if (TryFlushBuff(sb, out var result))
                    {
                        yield return result;
                    }
                }
            }
            if (TryFlushBuff(sb, out var final, true))
            {
                yield return final;
            }
        }

        /// <summary>
        /// Builds the historical-contract export with 25 columns. It uses the same view model as
        /// the current-contract export but puts contract status and return date near the front and
        /// ends with the remark.
        /// </summary>
        public static IEnumerable<string> GetHisContractRspCSVData(IEnumerable<AgreeMarginCompactViewModel> margins)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(",");
            sb.Append("合约状态").Append(",");
            sb.Append("归还日").Append(",");
            sb.Append("起始日").Append(",");
            sb.Append("到期日").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append("合约数量").Append(",");
            sb.Append("期限").Append(",");
            sb.Append("约定融券费率").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarlyReturnRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue")).Append(",");
            sb.Append("约定融券价格").Append(",");
            sb.Append("已归还利息").Append(",");
            sb.Append("违约金率").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RateType")).Append(",");
            sb.Append("展期数量").Append(",");
            sb.Append("展期次数").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Automaticextensionsign")).Append(",");
            sb.Append("自动展期天数").Append(",");
            sb.Append("证券市场").Append(",");
            sb.Append("证券账号").Append(",");
            sb.Append("合约编号").Append(",");
            sb.Append("原合约编号").Append(",");
            // Remarks is the final header column here, so the escaped remark closes every row.
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append("\n");
            if (margins != null && margins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetContractRspCSVData export items count: {margins.Count()}");

                var conv = new RZRQConverter();
                foreach (var item in margins)
                {
                    // Fields follow the header order, with CompactStatusText second and ReturnDate
                    // third, then the start and end dates. Qty, eighth, falls under the contract
                    // quantity, and ReturnFee, fourteenth, under the interest already returned.
                    sb.Append(item.BusiCodeText).Append(",");
                    sb.Append(item.CompactStatusText).Append(",");
                    sb.Append(item.ReturnDate).Append(",");
                    sb.Append(item.StartDate).Append(",");
                    sb.Append(item.EndDate).Append(",");
                    sb.Append(item.StockCode).Append("\t").Append(",");
                    sb.Append(item.StockName).Append(",");
                    sb.Append(item.Qty).Append(",");
                    sb.Append(item.Term).Append(",");
                    sb.Append(item.FeeRateText).Append(",");
                    sb.Append(item.PreRateText).Append(",");
                    sb.Append(item.Amount).Append(",");
                    sb.Append(item.Price).Append(",");
                    sb.Append(item.ReturnFee).Append(",");
                    sb.Append(item.PostRateText).Append(",");
                    sb.Append(item.BidFlagText).Append(",");
                    sb.Append(item.ExQty).Append(",");
                    sb.Append(item.ExIndex).Append(",");
                    sb.Append(item.AutoPostponeFlagText).Append(",");
                    sb.Append(item.PostponeDays).Append(",");
                    sb.Append(item.ExchangeTypeText).Append(",");
                    sb.Append(item.StockAccount).Append("\t").Append(",");
                    sb.Append(item.CompactNo).Append("\t").Append(",");
                    sb.Append(item.OrigCompactNo).Append("\t").Append(",");
                    // The remark goes through Common.Helpers.EscapeCsvStr and ends the row with a
                    // newline, so no tab is added after it.
                    sb.Append(Common.Helpers.EscapeCsvStr(item.Remark)).Append("\n");
                    if (TryFlushBuff(sb, out var result))
                    {
                        yield return result;
                    }
                }
            }
            if (TryFlushBuff(sb, out var final, true))
            {
                yield return final;
            }
        }

        /// <summary>
        /// Builds the confirm-reply export with 28 columns. Unlike the other exports it derives
        /// several cells as it goes: the stock name comes from market data, the contract type and
        /// credit-type mark come through the converter, and status, postpone flag and exchange come
        /// through resource keys.
        /// </summary>
        public static IEnumerable<string> GetAgreeMarginConfirmRspCSVData(IEnumerable<AgreeMarginConfirmRspViewModel> margins)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_TradeDate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DateOfExpriy")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DateOfReturn")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractMode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AgreedMarginPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractPeriodDays")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractStatus")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExhibitionLogo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NumberOfExhibitions_ZhanQiCiShu")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceToExpensesIncurred")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccruedInterest")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Penalty")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InterestPaid")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EarlyReturnRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PenaltyRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReturnFrozenQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReturnFrozenAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OriginalContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundAccount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TradingMarket")).Append(",");
            // The credit-type filter column ends the header; its row value is the same converted
            // CreditType as in the contract-type column.
            sb.Append(ResourcesHelper.GetResource("Res_FilteringMarkOfMarginTrading")).Append("\n");
            if (margins != null && margins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetAgreeMarginConfirmRspCSVData export items count: {margins.Count()}");

                // The converter is created once per export and reused for each row; it is called
                // with only the value and null for the other three arguments.
                var conv = new RZRQConverter();
                foreach (var item in margins)
                {
                    // BeginDate fills the trade-date column and EndDate the expiry column, in
                    // header order.
                    sb.Append(item.BeginDate).Append(",");
                    sb.Append(item.EndDate).Append(",");
                    // The return-date column takes SubEndDate, the date that goes with the early
                    // return rate (SubFareRatio) as EndDate goes with the contract rate.
                    sb.Append(item.SubEndDate).Append(",");
                    sb.Append(item.StockCode).Append(",");

                    // The stock name is not in the reply, so each row looks it up by code through
                    // the CATSBizManager singleton's market-data manager.
                    var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(item.StockCode);
                    // When no commodity is found, the code is written again in the name column, so
                    // an unknown code shows the code itself there.
                    sb.Append(commodity == null ? item.StockCode : commodity.m_strCommodityName).Append(",");
                    // CreditType is written twice per row through the same converter: here as the
                    // contract type, and again in the last column.
                    sb.Append(conv.Convert(item.CreditType, null, null, null)).Append(",");
                    // The contract mode is appended as WHelper.AggreMarginTTypeToUIValue returns
                    // it, without a resource lookup, while status and postpone flag below go
                    // through a key first.
                    sb.Append(WHelper.AggreMarginTTypeToUIValue(item.Type)).Append(",");
                    sb.Append(item.ConfirmPrice).Append(",");
                    sb.Append(item.ConfirmAmount).Append(",");
                    sb.Append(item.ConfirmBalance).Append(",");
                    sb.Append(item.CompactTerm).Append(",");
                    // Status is mapped to a resource key by WHelper and then resolved through
                    // ResourcesHelper, so the cell shows the resource text for that status.
                    sb.Append(ResourcesHelper.GetResource(WHelper.AgreeMarginStatusToUIKey(item.Status))).Append(",");
                    sb.Append(ResourcesHelper.GetResource(WHelper.AgreeMarginPostponeFlagToUIKey(item.PostponeFlag))).Append(",");
                    sb.Append(item.PostponeTimes).Append(",");
                    sb.Append(item.RepaidFindFare).Append(",");
                    sb.Append(item.PromiseFare).Append(",");
                    sb.Append(item.FineFare1).Append(",");
                    sb.Append(item.RepaidFare).Append(",");
                    sb.Append(item.FareRatio).Append(",");
                    sb.Append(item.SubFareRatio).Append(",");
                    sb.Append(item.FineRatio).Append(",");
                    sb.Append(item.FrozenAmount).Append(",");
                    sb.Append(item.FrozenBalance).Append(",");
                    sb.Append(item.AllotNo).Append(",");
                    sb.Append(item.OriAllotNo).Append(",");
                    sb.Append(item.FundAccount).Append(",");
                    // The exchange is turned into a short-name resource key and resolved in the
                    // same two steps as the status.
                    sb.Append(ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(item.Exchange))).Append(",");
                    // This export adds no tabs or escaping; every field, codes and numbers
                    // included, is appended as-is, and the row ends with a newline.
                    sb.Append(conv.Convert(item.CreditType, null, null, null)).Append("\n");
                    if (TryFlushBuff(sb, out var result))
                    {
                        yield return result;
                    }
                }
            }
            // As in the other exports, the forced flush delivers the remaining rows, or the header
            // alone for an empty input when the call returns true.
            if (TryFlushBuff(sb, out var final, true))
            {
                yield return final;
            }
        }
    }
}
