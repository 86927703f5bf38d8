/*
 * Turns lists of view-model rows into CSV text for export: portfolio client orders,
 * securities-lending compacts, OTC quota and whitelist-swap records, risk-quota status, and ETF
 * component and cash-difference details. Each method is a lazy iterator. It writes a header row
 * into one StringBuilder, then appends one comma-separated, newline-ended row per item. After
 * every row it passes the builder to TryFlushBuff, so text is yielded in chunks rather than built
 * into one string. A last TryFlushBuff call with true takes whatever remains. Nothing runs, logs
 * or throws until the caller starts enumerating the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.Const;
using WCATSWPF.ViewModel.OTC;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Strategy.ETF;
using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF
{
    public static partial class ExportData
    {
        /// <summary>
        /// Writes 14 columns per client order, and the header labels and row values are kept in the
        /// same order, so adding or moving a column means editing both blocks together. Because the
        /// method is an iterator, an exception from a row, such as an unparsable status code,
        /// surfaces during enumeration after earlier chunks may already have been yielded.
        /// </summary>
        public static IEnumerable<string> GetPortfolioClientOrderRecordCSVData(IEnumerable<WCATSWPF.ViewModel.Strategy.PortfolioService.ClientOrderViewModel> items)
        {
            // Header row: some labels are fixed text and others come from ResourcesHelper, so they
            // follow the UI language. The last label ends with "\n" instead of a comma, which is
            // the row terminator used by every row below.
            StringBuilder sb = new StringBuilder();
            sb.Append("委托时间").Append(",");
            sb.Append("交易日期").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName")).Append(",");
            sb.Append("交易类型").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Status")).Append(",");
            sb.Append("委托数量").Append(",");
            sb.Append("委托价格").Append(",");
            sb.Append("成交数量").Append(",");
            sb.Append("成交金额").Append(",");
            sb.Append("委托编号").Append(",");
            sb.Append("成交均价").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AlgorithmID")).Append(",");
            sb.Append("子单ID").Append("\n");

            string s;
            // Count() walks the sequence when it is not a collection, and the foreach walks it
            // again, so items must be safe to enumerate more than once. A null or empty input
            // skips the log entry and the loop, leaving only the header in the builder.
            if (items != null && items.Count() > 0)
            {
                // Logged once per export, and only when there is at least one item.
                AppendEventLog(LogLevel.Info, $"GetPortfolioInfoRecordCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    sb.Append(item.EntrtTime).Append(",");
                    sb.Append(item.TxnDate).Append(",");
                    sb.Append(item.ScrCode).Append(",");
                    sb.Append(item.ScrName).Append(",");
                    // The trade side is mapped to a UI resource key and then to localized text. A
                    // null lookup becomes an empty string, so EscapeCsvStr always receives a
                    // string.
                    sb.Append(Common.Helpers.EscapeCsvStr(ResourcesHelper.GetResource(Helper.WHelper.TradesideToUIKey(item.TxnDrc)) ?? "")).Append(",");
                    // SubOrdrStCode holds numeric text that is cast to OrderStatus before lookup.
                    // For example "2" parses, while null, empty or "2a" makes int.Parse throw,
                    // which ends the export partway through.
                    sb.Append(Common.Helpers.EscapeCsvStr(ResourcesHelper.GetResource(Helper.WHelper.OrderStatusToUIKey((OrderStatus)int.Parse(item.SubOrdrStCode))) ?? "")).Append(",");
                    // Quantities, prices and amounts go through ToString(), which formats with the
                    // current culture, and the resulting text is then passed to RemoveDot before
                    // it is appended.
                    sb.Append($"{RemoveDot(item.EntrtQty.ToString())}").Append(",");
                    sb.Append($"{RemoveDot(item.EntrtPrc.ToString())}").Append(",");
                    sb.Append($"{RemoveDot(item.DealQty.ToString())}").Append(",");
                    sb.Append($"{RemoveDot(item.DealAmt.ToString())}").Append(",");
                    // Order number, algorithm ID and order ID are appended as they are, without
                    // escaping, unlike the two label columns above.
                    sb.Append(item.EntrtNo).Append(",");
                    sb.Append(RemoveDot(item.DealPrc.ToString())).Append(",");
                    sb.Append(item.AlgoId).Append(",");
                    sb.Append(item.OrderId).Append("\n");
                    // TryFlushBuff decides whether the builder's content is handed out now. When
                    // it returns true, the chunk s is yielded and the loop resumes with the next
                    // row on the following MoveNext.
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            // The trailing true marks this as the final flush after the loop. Whatever is left in
            // the builder goes out here, which is the lone header row when items was null or
            // empty.
            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Exports securities-lending compact records as 35 columns, mixing resource labels with
        /// fixed labels. Most values are preformatted ...Text properties or raw properties of the
        /// view model, so display formatting for them is decided there rather than in this method.
        /// </summary>
        public static IEnumerable<string> GetBasketCompactItemsRecordCSVData(IEnumerable<WCATSWPF.ViewModel.SecuritiesLending.AgreeMarginCompactViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_CompactId")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TradeDate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(",");
            sb.Append("申报编号").Append(",");
            sb.Append("客户代码").Append(",");
            sb.Append("证券账号").Append(",");
            sb.Append("交易市场").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append("申报股数").Append(",");
            sb.Append("融券期限").Append(",");
            sb.Append("合约数量").Append(",");
            sb.Append("未还数量").Append(",");
            sb.Append("融券费率").Append(",");
            sb.Append("合约到期日").Append(",");
            sb.Append("应归还日期").Append(",");
            sb.Append("合约金额").Append(",");
            sb.Append("预计息费").Append(",");
            sb.Append("处理标识").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append("分支机构").Append(",");
            sb.Append("原合约编号").Append(",");
            sb.Append("展期序号").Append(",");
            sb.Append("展期状态").Append(",");
            sb.Append("已提展期数量").Append(",");
            sb.Append("罚息费率").Append(",");
            sb.Append("预计罚息").Append(",");
            sb.Append("合约状态").Append(",");
            sb.Append("合约剩余金额").Append(",");
            sb.Append("合约剩余本金").Append(",");
            sb.Append("合约剩余利息").Append(",");
            sb.Append("合约剩余罚息").Append(",");
            sb.Append("合约剩余其他费").Append(",");
            sb.Append("开始使用日期").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BiddingOrNot")).Append("\n");

            string s;
            // Same guard as the other exports: the count walks the sequence, and null or empty
            // input yields only the header.
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetBasketCompactItemsRecordCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    // The compact number is followed by a tab inside the same field, before the
                    // comma, so the cell value is the ID plus a trailing tab rather than a bare
                    // number. AppNo and OrigCompactNo get the same treatment.
                    sb.Append(item.CompactNo).Append("\t").Append(",");
                    sb.Append(item.TrdDate).Append(",");
                    sb.Append(item.BusiCodeText).Append(",");
                    sb.Append(item.AppNo).Append("\t").Append(",");                    
                    sb.Append(item.ClientID).Append(",");
                    sb.Append(item.StockAccount).Append(",");
                    sb.Append(item.ExchangeTypeText).Append(",");
                    sb.Append(item.StockCode).Append(",");
                    sb.Append(item.StockName).Append(",");
                    // Quantities and amounts in this export are appended with their default
                    // formatting and are not passed through RemoveDot.
                    sb.Append(item.OrderQty).Append(",");
                    sb.Append(item.Term).Append(",");
                    sb.Append(item.Qty).Append(",");
                    sb.Append(item.LeftQty).Append(",");
                    sb.Append(item.FeeRateText).Append(",");
                    sb.Append(item.EndDate).Append(",");
                    sb.Append(item.ReturnDate).Append(",");
                    sb.Append(item.Amount).Append(",");
                    sb.Append(item.IntFee).Append(",");
                    sb.Append(item.ProcFlagText).Append(",");
                    // Remark is the only field in this row passed through EscapeCsvStr. Every
                    // other value is written as it is.
                    sb.Append(Common.Helpers.EscapeCsvStr(item.Remark)).Append(",");
                    sb.Append(item.BranchNo).Append(",");
                    sb.Append(item.OrigCompactNo).Append("\t").Append(",");
                    sb.Append(item.ExIndex).Append(",");
                    sb.Append(item.ExFlagText).Append(",");
                    sb.Append(item.ExQty).Append(",");                    
                    sb.Append(item.PostRateText).Append(",");
                    sb.Append(item.PostFee2).Append(",");
                    sb.Append(item.CompactStatusText).Append(",");
                    sb.Append(item.LeftAmount).Append(",");
                    sb.Append(item.LeftPrincipal).Append(",");
                    sb.Append(item.LeftInterest).Append(",");
                    sb.Append(item.LeftPenalty).Append(",");
                    sb.Append(item.LeftOtherFee).Append(",");
                    sb.Append(item.StartDate).Append(",");
                    // BidFlagText closes the row with "\n", matching the 35th header label.
                    sb.Append(item.BidFlagText).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            // Final forced flush of the remaining rows, or of the header alone for empty input.
            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Five columns of quota summary rows. LoanRate is the only value sent through RemoveDot,
        /// while the available count is appended directly.
        /// </summary>
        public static IEnumerable<string> GetSecurPoolInfoRecordCSVData(IEnumerable<OTCGetQuotaSummaryListItemViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LoanRate")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetSecurPoolInfoRecordCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    // Interpolating Symbol turns a null value into an empty field.
                    sb.Append($"{item.Symbol}").Append(",");
                    sb.Append(item.SymbolShortName).Append(",");
                    sb.Append(item.ExchangeText).Append(",");
                    sb.Append(item.AvailableCount).Append(",");
                    sb.Append(RemoveDot(item.LoanRate.ToString())).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Ten columns of quota order rows. AcctType fills the contract-type column and ContractId
        /// the contract-ID column, in the same order as the header labels, and no value is escaped.
        /// </summary>
        public static IEnumerable<string> GetSubSecurPoolInfoRecordCSVData(IEnumerable<OTCGetQuotaOrderListItemViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_ContractType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractID")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ApprovalQuantities")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ApplicationStatus")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TradeDate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ApplicationDate")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetSubSecurPoolInfoRecordCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    // Interpolation writes an empty field for a null account type or contract ID
                    // instead of throwing.
                    sb.Append($"{item.AcctType}").Append(",");
                    sb.Append($"{item.ContractId}").Append(",");
                    sb.Append($"{item.Symbol}").Append(",");
                    sb.Append(item.SymbolShortName).Append(",");
                    sb.Append(item.ExchangeText).Append(",");
                    // OrderCount and DealCount fill the available-shares and approval-quantity
                    // columns, in that order.
                    sb.Append(item.OrderCount).Append(",");
                    sb.Append(item.DealCount).Append(",");
                    sb.Append(item.OrderStatusText).Append(",");
                    sb.Append(item.TradeDate).Append(",");
                    sb.Append(item.RequestDate).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Twenty columns of whitelist swap terms: code, name, market and asset type, then four
        /// groups of four numeric values. Each group lines up one-to-one with the four header
        /// labels written in the matching block.
        /// </summary>
        public static IEnumerable<string> GetWhiteListSwapInfoRecordCSVData(IEnumerable<OTCGetWhiteListSwapItemViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AssetType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalLongBuyRateAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalShortBuyRateAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalLongSellRateAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalShortSellRateAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LongInitialMarginRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShortInitialMarginRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LongMaintenanceMarginRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShortMaintenanceMarginRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalLongBuyFeeShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalShortBuyFeeShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalLongSellFeeShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalShortSellFeeShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LongProfitConversionRate_Guarantee")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShortProfitConversionRate_Guarantee")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LongLossConversionRate_Guarantee")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShortLossConversionRate_Guarantee")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                // Count runs before logging, so a lazy source is enumerated once here and again by
                // the foreach.
                AppendEventLog(LogLevel.Info, $"GetWhiteListSwapInfoRecordCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    sb.Append($"{item.Symbol}").Append(",");
                    sb.Append(item.SymbolName).Append(",");
                    sb.Append(item.ExchangeText).Append(",");
                    sb.Append(item.AssetTypeText).Append(",");
                    // Each rate goes through ToString() and RemoveDot. Buy, BuyCover, Sell and
                    // ShortSell pair with the long-buy, short-buy, long-sell and short-sell
                    // headers, in that order.
                    sb.Append(RemoveDot(item.BuyAmtFeeRate.ToString())).Append(",");
                    sb.Append(RemoveDot(item.BuyCoverAmtFeeRate.ToString())).Append(",");
                    sb.Append(RemoveDot(item.SellAmtFeeRate.ToString())).Append(",");
                    sb.Append(RemoveDot(item.ShortSellAmtFeeRate.ToString())).Append(",");
                    // The LI, SI, LM and SM suffixes pair with the long initial, short initial,
                    // long maintenance and short maintenance margin headers, in that order.
                    sb.Append(RemoveDot(item.MarginRatioLI.ToString())).Append(",");
                    sb.Append(RemoveDot(item.MarginRatioSI.ToString())).Append(",");
                    sb.Append(RemoveDot(item.MarginRatioLM.ToString())).Append(",");
                    sb.Append(RemoveDot(item.MarginRatioSM.ToString())).Append(",");
                    sb.Append(RemoveDot(item.BuyQtyFeeRate.ToString())).Append(",");
                    sb.Append(RemoveDot(item.BuyCoverQtyFeeRate.ToString())).Append(",");
                    sb.Append(RemoveDot(item.SellQtyFeeRate.ToString())).Append(",");
                    sb.Append(RemoveDot(item.ShortSellQtyFeeRate.ToString())).Append(",");
                    // LP, SP, LL and SL pair with the long profit, short profit, long loss and
                    // short loss conversion headers, so swapping two lines swaps the columns
                    // silently.
                    sb.Append(RemoveDot(item.DiscountRatioLP.ToString())).Append(",");
                    sb.Append(RemoveDot(item.DiscountRatioSP.ToString())).Append(",");
                    sb.Append(RemoveDot(item.DiscountRatioLL.ToString())).Append(",");
                    sb.Append(RemoveDot(item.DiscountRatioSL.ToString())).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Three columns only: code, name and market of each whitelist swap order item.
        /// </summary>
        public static IEnumerable<string> GetWhiteListSwapOrdCSVData(IEnumerable<OTCGetWhiteListSwapOrdItemViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetWhiteListSwapOrdCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    sb.Append($"{item.Symbol}").Append(",");
                    sb.Append(item.SymbolShortName).Append(",");
                    // With a single short row per item, a long list reaches TryFlushBuff many
                    // times per chunk emitted.
                    sb.Append(item.ExchangeText).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Seven columns of risk quota status. AppNo fills the number column and Acct the
        /// contract-ID column.
        /// </summary>
        public static IEnumerable<string> GetRiskQuotaStatusCSVData(IEnumerable<OTCGetRiskQuotaStatusItemViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Number")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractID")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ApplicationQuota")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ApplicationStatus")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetRiskQuotaStatusCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    sb.Append($"{item.AppNo}").Append(",");
                    sb.Append(item.Acct).Append(",");
                    sb.Append(item.Symbol).Append(",");
                    sb.Append(item.SymbolShortName).Append(",");
                    sb.Append(item.ExchangeText).Append(",");
                    // AddQuantityLimit is written with its default formatting, not through
                    // RemoveDot, unlike the rate columns in the swap export.
                    sb.Append(item.AddQuantityLimit).Append(",");
                    // IsValidText is the already-formatted status label and closes the row.
                    sb.Append(item.IsValidText).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Seven columns of ETF component stocks. The substitution flag becomes a localized label,
        /// while the two ratios and the substitution amount keep their default formatting.
        /// </summary>
        public static IEnumerable<string> GetComponentStockInfoContentCSVData(IEnumerable<ETFComponentViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_StockCode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Alternatives")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashReplacementPremiumRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashSubstitutionDiscountRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReplacementAmount")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetComponentStockInfoContentCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    // SymbolFull, not a short symbol, fills the stock code column.
                    sb.Append($"{item.SymbolFull}").Append(",");
                    sb.Append(item.SymbolName).Append(",");
                    sb.Append(item.Quantity).Append(",");
                    // CashSubstituteToCn yields a resource key that is then looked up. There is no
                    // ?? fallback here, but StringBuilder.Append ignores a null string, so a
                    // missing resource leaves an empty column rather than throwing.
                    sb.Append(ResourcesHelper.GetResource(ETFUtils.CashSubstituteToCn(item.CashSubstitute))).Append(",");
                    sb.Append(item.CashSubstituteRatio).Append(",");
                    sb.Append(item.CashSubstituteDiscountRatio).Append(",");
                    sb.Append(item.CashSubstituteAmt).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Nine columns of ETF cash-difference rows. Unlike the other exports, the stock name and
        /// market label are looked up from the symbol and exchange at export time instead of being
        /// read from the row.
        /// </summary>
        public static IEnumerable<string> GetCashDifferenceDetailsCSVData(IEnumerable<ETFDetailItemViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_StockCode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Market")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ActualNumberShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Listshares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Stockdifference")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_WeightP")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Lastmonthprice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PreviousClosingPrice")).Append("\n");

            string s;
            if (items != null && items.Count() > 0)
            {
                AppendEventLog(LogLevel.Info, $"GetCashDifferenceDetailsCSVData export items count: {items.Count()}");
                foreach (var item in items)
                {
                    sb.Append($"{item.Symbol}").Append(",");
                    // GetCommodityName is called once per row. A null name becomes an empty string
                    // before EscapeCsvStr, since names are free text.
                    sb.Append($"{Common.Helpers.EscapeCsvStr(Helper.WHelper.GetCommodityName(item.Symbol)??"")}").Append(",");
                    // The exchange is converted to its extra-short-name UI key and then resolved
                    // through ResourcesHelper, so the column follows the UI language.
                    sb.Append($"{ResourcesHelper.GetResource(ConvertExchageToExtraShortNameUIKey(item.Exchange))}").Append(",");
                    // Real quantity, listed quantity and their spread are read from the row as
                    // given. The spread is not recomputed here, so it matches whatever the view
                    // model holds.
                    sb.Append($"{item.RealQty}").Append(",");
                    sb.Append($"{item.Quantity}").Append(",");
                    sb.Append($"{item.StockQtySpread}").Append(",");
                    // Weight and the two prices use default formatting, so any decimal places come
                    // straight from the values' ToString output.
                    sb.Append($"{item.Weight}").Append(",");
                    sb.Append($"{item.LastMonthPrice}").Append(",");
                    sb.Append($"{item.LastClosePrice}").Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }

            // Final forced flush. For an empty or null list, this emits only the nine-column
            // header line.
            if (TryFlushBuff(sb, out s, true))
            {
                yield return s;
            }
        }
    }
}
