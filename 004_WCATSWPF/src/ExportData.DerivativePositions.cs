/*
 * Builds CSV text for futures, overseas futures, option, stock and swap positions and for stock
 * fund assets. Each method writes a localized header row and then one comma-separated row per item
 * into a single StringBuilder. Each method is a lazy iterator, so nothing runs until the caller
 * enumerates the result. Text is handed out in chunks whenever TryFlushBuff returns true, and a
 * last call after the loop passes true so that its result can be yielded too. Header labels and
 * enum-like fields are looked up through ResourcesHelper.GetResource, so exported labels follow
 * the current UI language. In the stock, swap and asset layouts, missing or NaN numbers become
 * empty cells, so the column count still matches the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF
{
    public static partial class ExportData
    {
        /// <summary>
        /// Writes 12 columns for each domestic futures position. Header labels and row values must
        /// stay in the same order, so a new column has to be appended at matching positions in both
        /// the header block and the row block.
        /// </summary>
        public static IEnumerable<string> GetFuturePosCSVData(IEnumerable<AccountFuturePositionViewModel> poss)
        {
            // One buffer holds the header and every row until TryFlushBuff takes text out of it,
            // so its contents carry over from one loop iteration to the next.
            StringBuilder sb = new StringBuilder();

            //添加表头
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Contract")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Trade")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Holding")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_YesterdayPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AveragePriceOfCurrentPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossPLOfCurrentPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossPLOfClosingPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarginAmountUsed")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SpeculationHedging")).Append(",");
            // The last header cell ends with a newline instead of a comma. SymbolFull is written
            // literally rather than through a resource key, so this label is the same in every UI
            // language.
            sb.Append("SymbolFull").Append("\n");

            // A null or empty sequence skips the loop, so only the header text is in the buffer at
            // the final flush. Count() walks the sequence once and foreach walks it again, so a
            // lazily built sequence is enumerated twice.
            if (poss != null && poss.Count() > 0)
            {
                foreach (var pos in poss)
                {
                    // Rows whose runtime type is AccountOverseaFuturePositionViewModel, or a type
                    // derived from it, are left out here. GetOverseaFuturePosCSVData writes those
                    // with its own 14-column layout.
                    if (pos is AccountOverseaFuturePositionViewModel)
                    {
                        continue;
                    }

                    sb.Append(pos.Account).Append(",");
                    // Only the free-text remark goes through EscapeCsvStr before being written;
                    // the other cells are appended as they are.
                    sb.Append(Helpers.EscapeCsvStr(pos.AccountRemark)).Append(",");
                    // The Contract column gets the short symbol derived from SymbolFull, while the
                    // last column keeps SymbolFull itself, so both forms appear in every row.
                    sb.Append(SymbolFullToSymbol(pos.SymbolFull)).Append(",");
                    // Direction is first mapped to a UI resource key and then looked up, so the
                    // cell holds localized direction text rather than the raw value.
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.DirectionToUIKey(pos.Direction))).Append(",");
                    sb.Append(pos.CurrentQty).Append(",");
                    sb.Append(pos.PositionYesterday).Append(",");
                    // Average price and both profit figures are turned to text with the default
                    // ToString and then passed through RemoveDot before being appended.
                    sb.Append(RemoveDot(pos.PositionAvgPrice.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.PositionProfit.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.CloseProfit.ToString())).Append(",");
                    // Margin is appended directly, with neither RemoveDot nor a fixed format,
                    // unlike the profit columns next to it.
                    sb.Append(pos.CurrMargin).Append(",");
                    // The hedge flag is localized the same way as the direction: it is mapped to a
                    // UI key, then looked up.
                    sb.Append(ResourcesHelper.GetResource(Const.WConst.FutureHedgeFlagToUIKey(pos.HedgeFlag))).Append(",");
                    sb.Append(pos.SymbolFull).Append("\n");

                    // After each full row the buffer is offered to TryFlushBuff. When it returns
                    // true, the text it hands back is yielded, so the caller can write it before
                    // more rows are built.
                    if (TryFlushBuff(sb, out string str))
                    {
                        yield return str;
                    }
                }
            }

            // After the loop, TryFlushBuff is called with true. Whatever it returns, including a
            // buffer holding only the header when there were no rows, is yielded as the last
            // chunk.
            if (TryFlushBuff(sb, out string res, true))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Writes 14 columns for each overseas futures position. Unlike the domestic layout, it has
        /// no yesterday-position or closing-profit column, and it adds settlement price, two margin
        /// figures, market value and currency.
        /// </summary>
        public static IEnumerable<string> GetOverseaFuturePosCSVData(IEnumerable<AccountOverseaFuturePositionViewModel> poss)
        {
            StringBuilder sb = new StringBuilder();

            //添加表头
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Contract")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Trade")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Holding")).Append(",");

            sb.Append(ResourcesHelper.GetResource("Res_AveragePriceOfCurrentPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_YesterdaySettlementPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FloatingSurplus")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InitialMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MaintenanceMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Insure")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append("SymbolFull").Append("\n");

            // There is no type filter here, because the parameter type already limits the sequence
            // to overseas positions. Count() and foreach each enumerate the sequence.
            if (poss != null && poss.Count() > 0)
            {
                foreach (var pos in poss)
                {
                    sb.Append(pos.Account).Append(",");
                    sb.Append(Helpers.EscapeCsvStr(pos.AccountRemark)).Append(",");
                    sb.Append(SymbolFullToSymbol(pos.SymbolFull)).Append(",");
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.DirectionToUIKey(pos.Direction))).Append(",");
                    sb.Append(pos.CurrentQty).Append(",");
                    // Read header and row pairwise. CostPrice fills the average-price column, and
                    // the next cell, PreSettlePrice, fills the yesterday-settlement column.
                    sb.Append(RemoveDot(pos.CostPrice.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.PreSettlePrice.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.PositionProfit.ToString())).Append(",");
                    // CurrMargin fills the initial-margin column, and DutyUsedBail fills the
                    // maintenance-margin column.
                    sb.Append(RemoveDot(pos.CurrMargin.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.DutyUsedBail.ToString())).Append(",");
                    // MarketValue is the only value here fixed to two decimals before RemoveDot.
                    // For example, 1234.5 becomes 1234.50, with the decimal separator of the
                    // current culture.
                    sb.Append(RemoveDot((pos.MarketValue).ToString("0.00"))).Append(",");
                    // The localized hedge flag goes under the Res_Insure header label.
                    sb.Append(ResourcesHelper.GetResource(Const.WConst.FutureHedgeFlagToUIKey(pos.HedgeFlag))).Append(",");
                    // Currency is appended as the raw value, not looked up as a resource.
                    sb.Append(pos.Currency).Append(",");
                    sb.Append(pos.SymbolFull).Append("\n");

                    // Same chunking as the futures export: a row is complete before the buffer is
                    // offered for flushing.
                    if (TryFlushBuff(sb, out string str))
                    {
                        yield return str;
                    }
                }
            }

            // The final flush with true lets the last buffered text be yielded.
            if (TryFlushBuff(sb, out string res, true))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Writes 21 columns for each option position. The contract code, name and short symbol
        /// come first, followed by the short form of TargetSymbol.
        /// </summary>
        public static IEnumerable<string> GetOptionPosCSVData(IEnumerable<AccountOptionPositionViewModel> poss)
        {
            StringBuilder sb = new StringBuilder();

            //添加表头
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractCode")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractName")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Type_LeiXing")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PositionDirection")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableShares")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OpeningPosition_JinKaiCangChiCangLiang")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentClosingPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentClosingOrder")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentPrice_DangQianJia")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossPLOfClosingPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossPL")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LatestMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExerciseDay")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarginAmountUsed")).Append(",");
            // This layout has no SymbolFull column, so the last header cell is the remaining-days
            // label and it ends with the newline.
            sb.Append(ResourcesHelper.GetResource("Res_NoOfDaysRemaining")).Append("\n");

            if (poss != null && poss.Count() > 0)
            {
                foreach (var pos in poss)
                {
                    sb.Append(pos.Account).Append(",");
                    sb.Append(Helpers.EscapeCsvStr(pos.AccountRemark)).Append(",");
                    sb.Append(pos.ContractCode).Append(",");
                    // Name and short symbol both come from SymbolFull. The next cell puts
                    // TargetSymbol through the same helper to fill the stock-code column.
                    sb.Append(SymbolFullToName(pos.SymbolFull)).Append(",");
                    sb.Append(SymbolFullToSymbol(pos.SymbolFull)).Append(",");
                    sb.Append(SymbolFullToSymbol(pos.TargetSymbol)).Append(",");
                    // Option type and direction use option-specific key mappers, not the futures
                    // DirectionToUIKey.
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.OptionTypeToUIKey(pos.OptionType))).Append(",");
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.OptionDirectionToUIKey(pos.Direction))).Append(",");
                    // Quantities are written with ToString and no RemoveDot, while the price and
                    // profit columns below go through RemoveDot.
                    sb.Append(pos.CurrentQty.ToString()).Append(",");
                    sb.Append(pos.EnabledQty.ToString()).Append(",");
                    sb.Append(pos.RealOpenQty.ToString()).Append(",");
                    sb.Append(pos.RealDropQty.ToString()).Append(",");
                    sb.Append(pos.EntrustDropQty.ToString()).Append(",");
                    sb.Append(RemoveDot(pos.LastPrice.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.CostPrice.ToString())).Append(",");
                    // PositionProfit fills the closing-profit header column and ExecuteProfit
                    // fills the P&L column, so these two must stay in this order.
                    sb.Append(RemoveDot(pos.PositionProfit.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.ExecuteProfit.ToString())).Append(",");
                    sb.Append(RemoveDot(pos.MarketValue.ToString())).Append(",");
                    // ExecuteDay is appended using its own string form; no date format is applied
                    // here.
                    sb.Append(pos.ExecuteDay).Append(",");
                    sb.Append(pos.MarginCount.ToString()).Append(",");
                    sb.Append(pos.RemainDay.ToString()).Append("\n");

                    // The buffer is offered for flushing only after the row's newline has been
                    // written, so a yielded chunk contains whole rows.
                    if (TryFlushBuff(sb, out string str))
                    {
                        yield return str;
                    }
                }
            }

            // The last call passes true so that its result can be yielded even after an empty
            // input.
            if (TryFlushBuff(sb, out string res, true))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Stock position layout: 19 columns, with the shareholder code last. This method checks
        /// CostPrice, LastPrice, ProfitRate and Pnl for null before reading .Value, as
        /// GetSWAPPosCSVData does.
        /// </summary>
        public static IEnumerable<string> GetEQDPosCSVData(IEnumerable<AccountEQDPositionViewModel> poss)
        {
            // Header and rows share this buffer in the same way as the derivative exports above.
            StringBuilder sb = new StringBuilder();

            //添加表头
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PositionDirection")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Holding")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailablePosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OpenPositionToday")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ClosingPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AssetType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Exchange")).Append(",");
            // The final header label comes from Res_SubContractId, and the row writes StockAcct in
            // that position.
            sb.Append(ResourcesHelper.GetResource("Res_SubContractId")).Append("\n");//股东代码
            // A null or empty sequence writes only the header. A non-empty one is enumerated once
            // by Count() and again by foreach.
            if (poss != null && poss.Count() > 0)
            {
                // One converter instance is created per call and reused for every row's account
                // type. It is only built when there is at least one position.
                AccountTypeNameSubstringConverter acctTypeConv = new AccountTypeNameSubstringConverter();//子类型
                foreach (var pos in poss)
                {
                    // The market-type cell is the localized short name of pos.Exchange.
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.ConvertExchageToShortNameUIKey(pos.Exchange))).Append(",");
                    sb.Append(SymbolFullToSymbol(pos.SymbolFull)).Append(",");
                    sb.Append(SymbolFullToName(pos.SymbolFull)).Append(",");
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.EQDDirectionToUIKey(pos.Direction))).Append(",");
                    sb.Append(pos.CurrentQty.ToString()).Append(",");
                    sb.Append(pos.EnableQty.ToString()).Append(",");
                    sb.Append(pos.OpenQty.ToString()).Append(",");
                    sb.Append(pos.CloseQty.ToString()).Append(",");
                    // Null and NaN both produce an empty cell holding only the separator, so the
                    // row keeps its 19 cells. For example, a NaN CostPrice writes just a comma,
                    // and the LastPrice value still lands in the current-price column.
                    if (pos.CostPrice != null && !double.IsNaN(pos.CostPrice.Value))
                    {
                        // CostPrice is written with the nullable's default ToString, without the
                        // fixed two decimals used for market value, ratio and P&L.
                        sb.Append(pos.CostPrice.ToString()).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (pos.LastPrice != null && !double.IsNaN(pos.LastPrice.Value))
                    {
                        sb.Append(pos.LastPrice.ToString()).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // MarketValue is a plain double here, so only NaN is tested. The f2 format
                    // writes 1234.567 as 1234.57.
                    if (!double.IsNaN(pos.MarketValue))
                    {
                        sb.Append(String.Format("{0:f2}", pos.MarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // ProfitRate is written with two decimals and no scaling, so 0.1234 is written
                    // as 0.12.
                    if (pos.ProfitRate != null && !double.IsNaN(pos.ProfitRate.Value))
                    {
                        sb.Append(String.Format("{0:f2}", pos.ProfitRate.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (pos.Pnl != null && !double.IsNaN(pos.Pnl.Value))
                    {
                        sb.Append(String.Format("{0:f2}", pos.Pnl.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // Asset type and currency are mapped to UI keys and localized like the
                    // direction column.
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.CommodtiyTypeToUIKey(pos.CommodityType))).Append(",");
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.CurrencyToUIKey(pos.Currency))).Append(",");
                    // The account number is written under the Res_ContractNo header label.
                    sb.Append(pos.Account).Append(",");
                    // Convert receives the account type, the string "0:20" as its parameter and
                    // null for the other two arguments. Its result is appended as the cell text.
                    sb.Append(acctTypeConv.Convert(pos.AccountType, null, "0:20", null)).Append(",");
                    // This exchange cell is extracted from SymbolFull. It is separate from the
                    // market-type cell at the start of the row, which comes from pos.Exchange.
                    sb.Append(Helper.WHelper.ExtractExchange(pos.SymbolFull)).Append(",");
                    sb.Append(pos.StockAcct).Append("\n");//股东代码

                    // As in the other exports, flushing is only attempted between complete rows.
                    if (TryFlushBuff(sb, out string str))
                    {
                        yield return str;
                    }
                }
            }

            // The closing call with true lets the remaining text be yielded.
            if (TryFlushBuff(sb, out string res, true))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Takes the same view model type as GetEQDPosCSVData and writes the same first 15 columns.
        /// It ends with account and account type instead, giving 17 columns with no exchange or
        /// shareholder-code cell.
        /// </summary>
        public static IEnumerable<string> GetSWAPPosCSVData(IEnumerable<AccountEQDPositionViewModel> poss)
        {
            StringBuilder sb = new StringBuilder();

            //添加表头
            sb.Append(ResourcesHelper.GetResource("Res_MarketType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PositionDirection")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Holding")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailablePosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OpenPositionToday")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ClosingPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CostPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AssetType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append("\n");
            if (poss != null && poss.Count() > 0)
            {
                // Created once per call and only when there are rows, as in the stock export.
                AccountTypeNameSubstringConverter acctTypeConv = new AccountTypeNameSubstringConverter();//子类型
                foreach (var pos in poss)
                {
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.ConvertExchageToShortNameUIKey(pos.Exchange))).Append(",");
                    sb.Append(SymbolFullToSymbol(pos.SymbolFull)).Append(",");
                    sb.Append(SymbolFullToName(pos.SymbolFull)).Append(",");
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.EQDDirectionToUIKey(pos.Direction))).Append(",");
                    sb.Append(pos.CurrentQty.ToString()).Append(",");
                    sb.Append(pos.EnableQty.ToString()).Append(",");
                    sb.Append(pos.OpenQty.ToString()).Append(",");
                    sb.Append(pos.CloseQty.ToString()).Append(",");
                    // Missing or NaN prices leave an empty cell, so later columns stay under their
                    // headers.
                    if (pos.CostPrice != null && !double.IsNaN(pos.CostPrice.Value))
                    {
                        sb.Append(pos.CostPrice.ToString()).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (pos.LastPrice != null && !double.IsNaN(pos.LastPrice.Value))
                    {
                        sb.Append(pos.LastPrice.ToString()).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // Only NaN is checked, because MarketValue is not nullable. Valid values are
                    // written with two decimals.
                    if (!double.IsNaN(pos.MarketValue))
                    {
                        sb.Append(String.Format("{0:f2}", pos.MarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (pos.ProfitRate != null && !double.IsNaN(pos.ProfitRate.Value))
                    {
                        sb.Append(String.Format("{0:f2}", pos.ProfitRate.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (pos.Pnl != null && !double.IsNaN(pos.Pnl.Value))
                    {
                        sb.Append(String.Format("{0:f2}", pos.Pnl.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.CommodtiyTypeToUIKey(pos.CommodityType))).Append(",");
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.CurrencyToUIKey(pos.Currency))).Append(",");
                    sb.Append(pos.Account).Append(",");
                    // The converted account type is the last cell, so the row's newline is written
                    // here.
                    sb.Append(acctTypeConv.Convert(pos.AccountType, null, "0:20", null)).Append("\n");

                    // Each complete row is offered to TryFlushBuff, and any text it returns is
                    // yielded.
                    if (TryFlushBuff(sb, out string str))
                    {
                        yield return str;
                    }
                }
            }

            // Final flush with true, as in every export in this class.
            if (TryFlushBuff(sb, out string res, true))
            {
                yield return res;
            }
        }

        /// <summary>
        /// Writes 13 columns for each stock fund asset: account, remark, ten balance or
        /// market-value figures, and income.
        /// </summary>
        public static IEnumerable<string> GetStockFundAssetCSVData(IEnumerable<AccountStockAssetViewModel> assets)
        {
            StringBuilder sb = new StringBuilder();

            //添加表头
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_YesterdayBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableQuantityCanBeWithdrawn")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FrozenAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AccountAsset")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RepoMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ReferenceProfitAndLoss")).Append("\n");
            // A null or empty sequence writes only the header. A non-empty one is enumerated by
            // Count() and again by foreach.
            if (assets != null && assets.Count() > 0)
            {
                foreach (var asset in assets)
                {
                    // The account value itself is passed to ResourcesHelper.GetResource as a key,
                    // unlike the position exports, which append Account directly.
                    sb.Append(ResourcesHelper.GetResource(asset.Account)).Append(",");
                    sb.Append(Helpers.EscapeCsvStr(asset.AccountRemark)).Append(",");
                    // Each of the ten amounts is checked for NaN and formatted with f2. A missing
                    // figure leaves an empty cell and keeps later columns aligned; a value of 100
                    // is written as 100.00.
                    if (!double.IsNaN(asset.UI_BeginBalance))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_BeginBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (!double.IsNaN(asset.UI_CurrentBalance))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_CurrentBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (!double.IsNaN(asset.UI_EnabledBalance))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_EnabledBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // UI_FetchBalance fills the withdrawable-amount column, which sits between the
                    // available and frozen amounts.
                    if (!double.IsNaN(asset.UI_FetchBalance))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_FetchBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (!double.IsNaN(asset.UI_FrozenBalance))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_FrozenBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // UI_AccountAsset fills the account-asset column, ahead of the three
                    // market-value breakdowns.
                    if (!double.IsNaN(asset.UI_AccountAsset))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_AccountAsset)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // UI_StockMaketValue, UI_FundMaketValue and UI_RepurchaseMaketValue fill the
                    // stock, fund and repo market-value columns, in that order.
                    if (!double.IsNaN(asset.UI_StockMaketValue))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_StockMaketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (!double.IsNaN(asset.UI_FundMaketValue))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_FundMaketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    if (!double.IsNaN(asset.UI_RepurchaseMaketValue))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_RepurchaseMaketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // UI_MarketValue fills the reference market-value column, the last of the ten
                    // NaN-checked amounts.
                    if (!double.IsNaN(asset.UI_MarketValue))
                    {
                        sb.Append(string.Format("{0:f2}", asset.UI_MarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The income column is neither checked for NaN nor fixed to two decimals. It
                    // uses the default ToString followed by RemoveDot and ends the row with a
                    // newline.
                    sb.Append(RemoveDot(asset.UI_IncomeBalance.ToString())).Append("\n");

                    // Flushing is attempted once per asset, after the row is complete.
                    if (TryFlushBuff(sb, out string str))
                    {
                        yield return str;
                    }
                }
            }

            // The final call with true lets the remaining buffered text, header included, be
            // yielded.
            if (TryFlushBuff(sb, out string res, true))
            {
                yield return res;
            }
        }
    }
}
