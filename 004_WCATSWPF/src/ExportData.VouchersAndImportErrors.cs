/*
 * Turns collections of view models for margin agreements, securities lists, buy-back history,
 * contract vouchers, baskets and import rows with errors into CSV text. Every method is a lazy
 * iterator with the same shape. It writes one header row into a StringBuilder, then appends one
 * line per item with the fields in header order. After each line it passes the builder to
 * TryFlushBuff with false and yields a chunk only when that call returns true. A last TryFlushBuff
 * call with true runs after the loop, so chunks come out in order and the caller writes them one
 * after another. Header text comes either from ResourcesHelper lookups or from literal strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.FinancingMargin;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Strategy.GYBB;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF;

public static partial class ExportData {
    /// <summary>
    /// Builds the 24-column export of agreement margin entrusts. Because the method is an iterator,
    /// nothing here runs until the caller starts enumerating the result, not even the header or the
    /// log call. Enumerating the result twice builds the whole text twice.
    /// </summary>
    public static IEnumerable<string> GetAgreeMarginEntrustCSVData(IEnumerable<AgreeMarginRspViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        // Header cells are written in the same order as the row fields below. Adding or moving a
        // column means changing both places, or values land under the wrong header. Every header
        // cell except the last ends with a comma, and the last ends with "\n".
        sb.Append(ResourcesHelper.GetResource("Res_TradeDate")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_BusinessName")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractType")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractMode")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockCode")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Price_WeiTuoJiaGe")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_OrderAmount")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractPeriodDays")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Status")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ConfirmedQuanity")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_EstimatedInterest")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractRate")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_EarlyReturnRate")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_PenaltyRate")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_MinimumConfirmedAmount")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ReturnFrozenQuantity")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ReturnOfFrozenFunds")).Append(",");

        // This second header group holds the account, market and contract number columns. It
        // matches the second group of row fields, which starts with the tab-prefixed FundAccount.
        sb.Append(ResourcesHelper.GetResource("Res_AccountNo_ZiJinZhangHu")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ShareholderCode")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_TradingMarket")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_OriginalContractNo")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append("\n");
        // A null or empty sequence skips the loop, so the final flush is the only place output can
        // come from. Count() walks the whole sequence. Together with the log call and the foreach,
        // the input is enumerated up to three times, so a deferred query would be re-run each
        // time.
        if (agreeMargins != null && agreeMargins.Count()>0) {
            WHelper.AppendEventLog(Const.LogLevel.Info,$"GetAgreeMarginEntrustCSVData export items count: {agreeMargins.Count()}");
            // The converters are created once per export and reused for every row. Each is called
            // with only the value and null for the other three arguments, and its result is
            // appended as text.
            var agreeMarginAppyTypeConv = new AgreeMarginApplyTypeConverter();
            var rZRQConv = new RZRQConverter();
            var tradingSystemConv = new TradingSystemConverter();
            var agreeMarginApplyConv = new AgreeMarginApplyStatusConverter();
            var exShortNameConv = new ExchangeToExtraShortNameConverter();

            foreach (var item in agreeMargins) {
                // The tab is written before the date inside the same cell, so the cell text starts
                // with a tab character. The account and contract number fields below use the same
                // prefix.
                sb.Append("\t").Append(item.CurrDate).Append(",");
                sb.Append(agreeMarginAppyTypeConv.Convert(item.AppType,null,null,null)).Append(",");
                sb.Append(rZRQConv.Convert(item.CreditType, null, null, null)).Append(",");
                sb.Append(tradingSystemConv.Convert(item.Type, null, null, null)).Append(",");
                sb.Append(item.StockCode).Append(",");
                sb.Append(item.EntrustPrice).Append(",");
                sb.Append(item.EntrustAmount).Append(",");
                sb.Append(item.EntrustBalance).Append(",");
                sb.Append(item.CompactTerm).Append(",");
                sb.Append(agreeMarginApplyConv.Convert(item.EntrustStatus,null,null,null)).Append(",");
                sb.Append(item.ConfirmAmount).Append(",");
                sb.Append(item.PromiseFare).Append(",");
                sb.Append(item.FareRatio).Append(",");
                sb.Append(item.SubFareRatio).Append(",");
                sb.Append(item.FineRatio).Append(",");
                sb.Append(item.MinConfirmBalance).Append(",");
                sb.Append(item.FrozenAmount).Append(",");
                sb.Append(item.FrozenBalance).Append(",");

                // FundAccount and StockAccount carry the same leading tab as the date. The
                // exchange value below does not.
                sb.Append("\t").Append(item.FundAccount).Append(",");
                sb.Append("\t").Append(item.StockAccount).Append(",");
                // The exchange column goes through the ExchangeToExtraShortNameConverter created
                // above.
                sb.Append(exShortNameConv.Convert(item.Exchange, null, null, null)).Append(",");
                // Both contract numbers keep the leading tab, AllotNo first and then
                // ConfirmAllotNo, matching the two contract number headers.
                sb.Append("\t").Append(item.AllotNo).Append(",");
                sb.Append("\t").Append(item.ConfirmAllotNo).Append(",");
                // Remark is the only field in this row passed through Helpers.EscapeCsvStr; the
                // other values are appended as their plain text. The row ends with "\n", never
                // "\r\n".
                sb.Append(Helpers.EscapeCsvStr(item.Remark)).Append("\n");
                // Called with false after every row. str is read only when the call returns true,
                // so a row may leave the method in a later chunk than the one it was appended in.
                if (TryFlushBuff(sb,out string str, false))
                    yield return str;
            }
        }
        // The closing call passes true and runs even when the loop was skipped. Its chunk is
        // yielded only if it returns true. For an empty export this is the only call that can hand
        // back the header row.
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }


    /// <summary>
    /// Exports margin target rows in seven columns: account type, account, symbol, stock name, two
    /// ratios and the remark.
    /// </summary>
    public static IEnumerable<string> GetSecuritiesEnquiryCSVData(IEnumerable<MarginTargetViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Financingmarginratio")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Marginratioofsecuritieslending")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetSecuritiesEnquiryCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                // Unlike the agreement export, the tab goes after the value, between it and its
                // comma, so the cell ends with a tab. m_dblSloRatio below is written without one.
                sb.Append(item.AccountType).Append("\t").Append(",");
                sb.Append(item.Account).Append("\t").Append(",");
                sb.Append(item.m_sSymbol).Append("\t").Append(",");
                sb.Append(item.m_sStockName).Append("\t").Append(",");
                sb.Append(item.m_dblFinRatio).Append("\t").Append(",");
                sb.Append(item.m_dblSloRatio).Append(",");
                // Remark is the last column and the only escaped field in this row.
                sb.Append(Helpers.EscapeCsvStr(item.Remark)).Append("\n");
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }

    /// <summary>
    /// Exports assure target rows in ten columns with no tab characters at all. Every value,
    /// including the names and the status text, is appended as its plain text.
    /// </summary>
    public static IEnumerable<string> GetSecuritiesAssureTargetCSVData(IEnumerable<AssureTargetViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Exchange")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Exchangrate")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Buyandturnintostatus")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Fairprice")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Fairpriceenabledmark")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Groupingofconcentration")).Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetSecuritiesAssureTargetCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.AccountType).Append(",");
                sb.Append(item.Account).Append(",");
                sb.Append(item.m_sSymbol).Append(",");
                sb.Append(item.m_sStockName).Append(",");
                sb.Append(item.ExchangeName).Append(",");
                sb.Append(item.m_dblAssureRatio).Append(",");
                sb.Append(item.m_sAssureStatusText).Append(",");
                sb.Append(item.m_fair_price).Append(",");
                sb.Append(item.m_fair_price_flag_text).Append(",");
                // The group name closes the row with "\n" in place of a comma, matching the last
                // header cell.
                sb.Append(item.m_stockgroup_name).Append("\n");
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }

    /// <summary>
    /// Exports buy-back filled quantity history in six columns: account type, account, symbol,
    /// name, date and filled quantity. Each value is appended untouched.
    /// </summary>
    public static IEnumerable<string> GetBuyBackHisRecordCSVData(IEnumerable<GYBBHisFilledQtyDetailEx> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Date")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Quantity")).Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetSecuritiesAssureTargetCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                // The fields use the history type's own names (AcctType, Acct, date, filledQty).
                // They fill the same first four header columns as the assure target export.
                sb.Append(item.AcctType).Append(",");
                sb.Append(item.Acct).Append(",");
                sb.Append(item.Symbol).Append(",");
                sb.Append(item.SymbolName).Append(",");
                sb.Append(item.date).Append(",");
                sb.Append(item.filledQty).Append("\n");
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }


    /// <summary>
    /// Exports four columns per voucher: code, name, business code remark and changed quantity.
    /// Every value is followed by a tab, including the last, where the tab sits just before the
    /// line break.
    /// </summary>
    public static IEnumerable<string> GetTicketTotalCSVData(IEnumerable<ContractVoucherInputViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractMode")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Total_ZongLiang")).Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetTicketTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.SECU_CODE).Append("\t").Append(",");
                sb.Append(item.SECU_NAME).Append("\t").Append(",");
                sb.Append(item.BUSI_CODE_REMARK).Append("\t").Append(",");
                sb.Append(item.CHG_QTY).Append("\t").Append("\n");
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }


    /// <summary>
    /// Exports seven columns per voucher. The first header cell is a literal string and the rest
    /// are resource lookups.
    /// </summary>
    public static IEnumerable<string> GetTicketDetailCSVData(IEnumerable<ContractVoucherInputViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append("类型").Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractMode")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractPeriod")).Append(",");
        sb.Append(ResourcesHelper.GetResource("Res_ContractQuantity")).Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetTicketTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                // FareWay_Remark fills the first column and is the only escaped field. REMARK,
                // under the resource remarks header, is written as-is.
                sb.Append(Helpers.EscapeCsvStr(item.FareWay_Remark)).Append("\t").Append(",");
                sb.Append(item.REMARK).Append("\t").Append(",");
                sb.Append(item.SECU_CODE).Append("\t").Append(",");
                sb.Append(item.SECU_NAME).Append("\t").Append(",");
                sb.Append(item.BUSI_CODE_REMARK).Append("\t").Append(",");
                // SL_DAYS_SECTION fills the period column, and CHG_QTY closes the row with a tab
                // before "\n".
                sb.Append(item.SL_DAYS_SECTION).Append("\t").Append(",");
                sb.Append(item.CHG_QTY).Append("\t").Append("\n");
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }

    /// <summary>
    /// Writes the fields of each contract voucher import row back out, together with its row index
    /// and error message, in twelve columns.
    /// </summary>
    public static IEnumerable<string> GetImportContractErrorInfoCSVData(IEnumerable<ContractVoucherImportModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        // These headers are literal strings, not resource lookups, so they do not change with the
        // resource set.
        sb.Append("行号").Append(",");
        sb.Append("账户类型").Append(",");
        sb.Append("账户").Append(",");
        sb.Append("股票代码").Append(",");
        sb.Append("约定模式").Append(",");
        sb.Append("融券期限").Append(",");
        sb.Append("申报数量").Append(",");
        sb.Append("约定日期类型").Append(",");
        sb.Append("约定日期").Append(",");
        sb.Append("是否竞价").Append(",");
        sb.Append("竞价费率(%)").Append(",");
        sb.Append("错误信息").Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetTicketTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.RowIndex).Append("\t").Append(",");
                sb.Append(item.ACC_TYPE).Append("\t").Append(",");
                sb.Append(item.ACCOUNT).Append("\t").Append(",");
                sb.Append(item.SECU_CODE).Append("\t").Append(",");
                sb.Append(item.BUSI_CODE).Append("\t").Append(",");
                sb.Append(item.SL_DAYS).Append("\t").Append(",");
                sb.Append(item.ORDER_QTY).Append("\t").Append(",");
                sb.Append(item.APP_DATE_TYPE).Append("\t").Append(",");
                sb.Append(item.APP_DATE).Append("\t").Append(",");
                sb.Append(item.BID_FLAG).Append("\t").Append(",");
                sb.Append(item.SL_RATE).Append("\t").Append(",");
                // Error_Msg must not be null: calling Replace on null throws
                // NullReferenceException, which ends the enumeration partway through. Only the
                // "\r\n" pair is replaced by a space. For example, "bad code\r\nbad qty" becomes
                // "bad code bad qty".
                sb.Append(item.Error_Msg.Replace("\r\n", " ")).Append("\t").Append("\n");//换行符会请独立一行数据，导致读取csv出错，因此替换。
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }


    /// <summary>
    /// Same layout as the contract import error export except in two places. The bid flag and bid
    /// rate columns give way to FARE_RATE and CompanyName, so the count stays at twelve columns.
    /// </summary>
    public static IEnumerable<string> GetImportOrientationContractErrorInfoCSVData(IEnumerable<ContractVoucherImportModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append("行号").Append(",");
        sb.Append("账户类型").Append(",");
        sb.Append("账户").Append(",");
        sb.Append("股票代码").Append(",");
        sb.Append("约定模式").Append(",");
        sb.Append("融券期限").Append(",");
        sb.Append("申报数量").Append(",");
        sb.Append("约定日期类型").Append(",");
        sb.Append("约定日期").Append(",");
        sb.Append("约定融券费率(%)").Append(",");
        sb.Append("券源方").Append(",");
        sb.Append("错误信息").Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetTicketTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.RowIndex).Append("\t").Append(",");
                sb.Append(item.ACC_TYPE).Append("\t").Append(",");
                sb.Append(item.ACCOUNT).Append("\t").Append(",");
                sb.Append(item.SECU_CODE).Append("\t").Append(",");
                sb.Append(item.BUSI_CODE).Append("\t").Append(",");
                sb.Append(item.SL_DAYS).Append("\t").Append(",");
                sb.Append(item.ORDER_QTY).Append("\t").Append(",");
                sb.Append(item.APP_DATE_TYPE).Append("\t").Append(",");
                sb.Append(item.APP_DATE).Append("\t").Append(",");
                sb.Append(item.FARE_RATE).Append("\t").Append(",");
                sb.Append(item.CompanyName).Append("\t").Append(",");
                // As in the export above, a null Error_Msg throws here, leaving this row
                // unfinished in the builder and yielding no further chunks.
                sb.Append(item.Error_Msg.Replace("\r\n", " ")).Append("\t").Append("\n");//换行符会请独立一行数据，导致读取csv出错，因此替换。
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }


    /// <summary>
    /// Writes delay import rows in nine columns. RowIndex comes first, then account type,
    /// FundAccount, CompactNo, StockCode, ExQty, DelayTo and PostponeDays, with ErrorMsg last.
    /// Every field gets a trailing tab.
    /// </summary>
    public static IEnumerable<string> GetImportDelayErrorInfoCSVData(IEnumerable<ImportForwordDataViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append("行号").Append(",");
        sb.Append("账户类型").Append(",");
        sb.Append("账户").Append(",");
        sb.Append("合约编号").Append(",");
        sb.Append("证券代码").Append(",");
        sb.Append("展期数量").Append(",");
        sb.Append("展期至").Append(",");
        sb.Append("展期天数").Append(",");
        sb.Append("错误信息").Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetTicketTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.RowIndex).Append("\t").Append(",");
                sb.Append(item.AcctType).Append("\t").Append(",");
                sb.Append(item.FundAccount).Append("\t").Append(",");
                sb.Append(item.CompactNo).Append("\t").Append(",");
                sb.Append(item.StockCode).Append("\t").Append(",");
                sb.Append(item.ExQty).Append("\t").Append(",");
                sb.Append(item.DelayTo).Append("\t").Append(",");
                sb.Append(item.PostponeDays).Append("\t").Append(",");
                // ErrorMsg follows the same rule as Error_Msg in the contract exports. A null
                // value throws before the row is complete.
                sb.Append(item.ErrorMsg.Replace("\r\n", " ")).Append("\t").Append("\n");//换行符会请独立一行数据，导致读取csv出错，因此替换。
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }


    /// <summary>
    /// Writes return import rows in seven columns. RowIndex, AcctType and ReturnQty are written
    /// without a tab, while FundAccount, CompactNo and StockCode get a trailing tab, so the tab
    /// pattern differs column by column.
    /// </summary>
    public static IEnumerable<string> GetImportGiveBackErrorInfoCSVData(IEnumerable<ImportReturnDataViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append("行号").Append(",");
        sb.Append("账户类型").Append(",");
        sb.Append("账户").Append(",");
        sb.Append("合约编号").Append(",");
        sb.Append("证券代码").Append(",");
        sb.Append("归还数量").Append(",");
        sb.Append("错误信息").Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetTicketTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.RowIndex).Append(",");
                sb.Append(item.AcctType).Append(",");
                sb.Append(item.FundAccount).Append("\t").Append(",");
                sb.Append(item.CompactNo).Append("\t").Append(",");
                sb.Append(item.StockCode).Append("\t").Append(",");
                sb.Append(item.ReturnQty).Append(",");
                // ErrorMsg is the only field here that is transformed. Its CRLF pairs become
                // spaces, and a null value throws as in the other error exports.
                sb.Append(item.ErrorMsg.Replace("\r\n", " ")).Append("\t").Append("\n");//换行符会请独立一行数据，导致读取csv出错，因此替换。
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }

    /// <summary>
    /// Exports basket members in five columns: basket code, market remark, security code, security
    /// name and AMOUNT under the weight quantity header. Each value is followed by a tab.
    /// </summary>
    public static IEnumerable<string> GetBasketDetailInfoCSVData(IEnumerable<ContractVoucherInputViewModel> agreeMargins) {
        StringBuilder sb = new StringBuilder();
        sb.Append("篮子代码").Append(",");
        sb.Append("市场名称").Append(",");
        sb.Append("证券代码").Append(",");
        sb.Append("证券名称").Append(",");
        sb.Append("权重数量").Append("\n");
        if (agreeMargins != null && agreeMargins.Count() > 0) {
            WHelper.AppendEventLog(Const.LogLevel.Info, $"GetBasketDetailTotalCSVData export items count: {agreeMargins.Count()}");
            foreach (var item in agreeMargins) {
                sb.Append(item.BASKET_CODE).Append("\t").Append(",");
                sb.Append(item.MARKET_REMARK).Append("\t").Append(",");
                sb.Append(item.SECU_CODE).Append("\t").Append(",");
                sb.Append(item.SECU_NAME).Append("\t").Append(",");
                // AMOUNT ends the row with a tab before "\n", the same closing pattern as the
                // voucher exports above.
                sb.Append(item.AMOUNT).Append("\t").Append("\n");
                if (TryFlushBuff(sb, out string str, false))
                    yield return str;
            }
        }
        if (TryFlushBuff(sb, out string str2, true))
            yield return str2;
    }
}
