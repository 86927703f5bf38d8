/*
 * Turns sequences of lending, auction, close-position and portfolio view-model items into CSV text
 * for export. Each public method is a C# iterator. It writes one header row into a StringBuilder
 * and appends one comma-separated row per item. After each row it asks TryFlushBuff whether a
 * chunk is ready to yield, and after the loop it makes one last TryFlushBuff call that passes
 * true. Because iterators run lazily, nothing runs until the caller starts enumerating, not even
 * the header or the log line. The caller must join the yielded chunks in order to rebuild the
 * file. In every method the header and the row have the same number of cells, so a new column must
 * be added to both at the same position.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Controls;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;
using WCATSWPF.ViewModel.Strategy.PortfolioService;
using static WCATSWPF.Common.Helpers;

namespace WCATSWPF
{
    public static partial class ExportData
    {
        /// <summary>
        /// Writes six columns of impawn stock data. A null or empty source skips both the log line
        /// and the row loop, so only the header is left in the buffer for the final flush.
        /// </summary>
        public static IEnumerable<String> GetBondImpawnStockCSVData(IEnumerable<SecuImpawnAmtQryItem> agreeMargins)
        {
            // One builder holds the header and every row and lives across yields, so the chunks
            // come out in the order the text was written.
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append("证券代码").Append(",");
            // The first five titles are fixed literals and the sixth comes from ResourcesHelper,
            // so only the shareholder-code title changes with the resources.
            sb.Append("证券名称").Append(",");
            sb.Append("交易所库存").Append(",");
            sb.Append("交易期间出库").Append(",");
            sb.Append("交易期间入库").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ShareholderCode")).Append("\n");
            // Count() walks the source here and again in the log call, and the foreach walks it a
            // third time. The source must therefore give the same items on each pass, or the
            // logged count will not match the rows.
            if (agreeMargins != null && agreeMargins.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetBondImpawnStockCSVData export items count: {agreeMargins.Count()}");

                String s;
                foreach (SecuImpawnAmtQryItem item in agreeMargins)
                {
                    sb.Append(item.symbol).Append(",");
                    sb.Append(item.stockName).Append(",");
                    // The three amounts and the shareholder code get a tab before their separator,
                    // so the tab is part of those cells; the code and name cells get none. For
                    // example, symbol X, name Y and amounts 100, 0 and 5 for account A give the
                    // row X,Y,100\t,0\t,5\t,A\t followed by a newline.
                    sb.Append(item.storeAmount).Append('\t').Append(",");
                    sb.Append(item.preOutAmount).Append('\t').Append(",");
                    sb.Append(item.preInAmount).Append('\t').Append(",");
                    sb.Append(item.stockAccount).Append('\t').Append("\n");
                    // After each row the builder is passed to TryFlushBuff. When it returns true,
                    // s holds text that is yielded before the next item is read, so output can
                    // leave in pieces while rows are still being built.
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }
            String ret;
            // Runs after the loop whether or not any row was written. Passing true sets this call
            // apart from the per-row calls, and any text it returns is the last chunk.
            if (ExportData.TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes thirteen columns per expire item, and every cell, code and name included, gets a
        /// tab before its separator. The count is logged and the loop runs with no emptiness check,
        /// so an empty source gives just the header and the log line.
        /// </summary>
        public static IEnumerable<String> GetExpireInfoCSVData(IEnumerable<ExpireManageInputViewModel> agreeMargins)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DueQuantity")).Append(",");//"到期数量"
            sb.Append(ResourcesHelper.GetResource("Res_OverdueQuantity")).Append(",");//"违约数量"
            sb.Append(ResourcesHelper.GetResource("Res_QuantityNotReturned")).Append(",");//"未归还数量"
            sb.Append(ResourcesHelper.GetResource("Res_QuanitiyOfSharesToBeReturned")).Append(",");//"待归还数量"
            sb.Append(ResourcesHelper.GetResource("Res_SettlementQuantity")).Append(",");//"交收数量"
            sb.Append(ResourcesHelper.GetResource("Res_FrozenQuanitiy")).Append(",");//"冻结数量"
            sb.Append(ResourcesHelper.GetResource("Res_NumberOfExhibitions")).Append(",");//"展期数量"
            sb.Append(ResourcesHelper.GetResource("Res_SaleQuantityOfSecuritiesLending")).Append(",");//"融券卖出数量"
            sb.Append(ResourcesHelper.GetResource("Res_SalesQuantityOfFastDeliverySecurities")).Append(",");//"卖券还款数量"
            sb.Append(ResourcesHelper.GetResource("Res_TransferBackQuantity")).Append(",");//"划回转逆回购数量"
            sb.Append(ResourcesHelper.GetResource("Res_AdjustableQuantity")).Append("\n");//"可调拨数量"
            // Count() walks the source once here, before the foreach walks it again.
            WHelper.AppendEventLog(LogLevel.Info, $"GetExpireInfoTotalCSVData export items count: {agreeMargins.Count()}");

            String s;
            foreach (ExpireManageInputViewModel item in agreeMargins)
            {
                // The cells follow the header order: SECU_CODE and SECU_NAME first, then eleven
                // quantities from MATURITY_AMT through KJ_CAN_TRANS_QTY. Moving one column means
                // moving its title and its cell together.
                sb.Append(item.SECU_CODE).Append('\t').Append(",");
                sb.Append(item.SECU_NAME).Append('\t').Append(",");
                sb.Append(item.MATURITY_AMT).Append('\t').Append(",");
                sb.Append(item.OVERDUE_AMT).Append('\t').Append(",");
                sb.Append(item.PENDING).Append('\t').Append(",");
                sb.Append(item.RETURNED_AMT).Append('\t').Append(",");
                sb.Append(item.CLOSED_AMT).Append('\t').Append(",");
                sb.Append(item.FROZEN_AMT).Append('\t').Append(",");
                sb.Append(item.EXTENED_AMT).Append('\t').Append(",");
                sb.Append(item.AVAILABLE_QTY).Append('\t').Append(",");
                sb.Append(item.KJ_AVL_QTY).Append('\t').Append(",");
                sb.Append(item.TRANS_AMT).Append('\t').Append(",");
                sb.Append(item.KJ_CAN_TRANS_QTY).Append('\t').Append("\n");
                // The same per-row flush check as the other exports; s is reused on every pass.
                if (TryFlushBuff(sb, out s))
                {
                    yield return s;
                }
            }
            String ret;
            if (ExportData.TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes fourteen columns per auction round. The rate, status and date-type cells read the
        /// *_REMARK and *Remark properties rather than raw values. Unlike the order-detail export,
        /// no cell here gets a tab or goes through EscapeCsvStr.
        /// </summary>
        public static IEnumerable<String> GetBidRoundCSVData(IEnumerable<AuctionPrameViewModel> agreeMargins)
        {
            var sb = new StringBuilder();
            // Only the first three titles come from ResourcesHelper; the rest are fixed literals.
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");  // 证券代码（SECU_CODE）
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(","); // 证券名称（SECU_NAME）
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(","); // 业务类型（BUSI_CODE_REMARK）
            sb.Append("约定期限").Append(",");                        // 约定期限（SL_DAYS_SECTION）
            sb.Append("竞拍开始时间").Append(",");                    // 竞拍开始时间（BID_START_TIME）
            sb.Append("禁止撤单时间").Append(",");                    // 禁止撤单时间（BID_NONCANCEL_TIME）
            sb.Append("停止报单时间").Append(",");                    // 停止报单时间（BID_STOP_TIME）
            sb.Append("本场竞拍数量").Append(",");                    // 本场竞拍数量（CATS_AMOUNT）
            sb.Append("最小竞拍数量").Append(",");                    // 最小竞拍数量（MIN_AMOUNT）
            sb.Append("起拍费率").Append(",");                        // 起拍费率（START_RATE）
            sb.Append("最高竞拍价").Append(",");                      // 最高竞拍价（HIGHEST_RATE）
            sb.Append("竞拍场次状态").Append(",");                    // 竞拍场次状态（BID_STATUS）
            sb.Append("是否多日有效").Append(",");                    // 是否多日有效（APP_DATE_TYPE）
            sb.Append("该日(含)前有效").Append("\n");                 // 该日(含)前有效（APP_DATE）

            // Count() walks the source once for the log before the foreach walks it again.
            WHelper.AppendEventLog(LogLevel.Info, $"GetBidRoundCSVData export items count: {agreeMargins.Count()}");

            String s;
            foreach (AuctionPrameViewModel item in agreeMargins)
            {
                sb.Append(item.SECU_CODE).Append(",");
                sb.Append(item.SECU_NAME).Append(",");
                sb.Append(item.BUSI_CODE_REMARK).Append(",");
                sb.Append(item.SL_DAYS_SECTION).Append(",");
                sb.Append(item.BID_START_TIME).Append(",");
                sb.Append(item.BID_NONCANCEL_TIME).Append(",");
                sb.Append(item.BID_STOP_TIME).Append(",");
                sb.Append(item.CATS_AMOUNT).Append(",");
                sb.Append(item.MIN_AMOUNT).Append(",");
                // The rate columns take START_RATE_REMARK and HIGHEST_RATE_REMARK, so the exported
                // text is whatever those properties produce, not the numeric rates.
                sb.Append(item.START_RATE_REMARK).Append(",");
                sb.Append(item.HIGHEST_RATE_REMARK).Append(",");
                sb.Append(item.BID_STATUS_REMARK).Append(",");
                sb.Append(item.AppDateTypeRemark).Append(",");
                // AppDate closes the row with a newline instead of a comma, which keeps fourteen
                // cells in line with fourteen titles.
                sb.Append(item.AppDate).Append("\n");
                if (TryFlushBuff(sb, out s))
                {
                    yield return s;
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes eleven columns per bid order. It uses the same view-model type as the round
        /// export but a different set of properties. Every cell gets a tab before its separator,
        /// and only the remark passes through EscapeCsvStr.
        /// </summary>
        public static IEnumerable<String> GetBidOrderDetailCSVData(IEnumerable<AuctionPrameViewModel> agreeMargins)
        {
            var sb = new StringBuilder();
            // Literal titles are mixed with resource lookups for the code, name, business type and
            // remarks.
            sb.Append("竞拍报单编号").Append(",");                  // 竞拍报单编号（BID_ORDER_ID）
            sb.Append("竞拍场次代码").Append(",");                  // 竞拍场次代码（BID_CODE）
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");  // 证券代码（SECU_CODE）
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");  // 证券名称（SECU_NAME）
            sb.Append("报单状态").Append(",");                      // 报单状态（BID_ORDER_STATUS）
            sb.Append(ResourcesHelper.GetResource("Res_BusinessType")).Append(",");  // 业务类型（BUSI_CODE_REMARK）
            sb.Append("融券期限").Append(",");                      // 融券期限（SL_DAYS）
            sb.Append("报单费率").Append(",");                      // 报单费率（BID_RATE）
            sb.Append("报单数量").Append(",");                      // 报单数量（AMOUNT）
            sb.Append("报单时间").Append(",");                      // 报单时间（BID_ORDER_TIME）
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append("\n");  // 备注（REMARK）

            WHelper.AppendEventLog(LogLevel.Info, $"GetBidOrderDetailCSVData export items count: {agreeMargins.Count()}");

            String s;
            foreach (AuctionPrameViewModel item in agreeMargins)
            {
                sb.Append(item.BID_ORDER_ID).Append('\t').Append(",");  // 防止ID被Excel转为科学计数法
                sb.Append(item.BID_CODE).Append('\t').Append(",");
                sb.Append(item.SECU_CODE).Append('\t').Append(",");
                sb.Append(item.SECU_NAME).Append('\t').Append(",");
                sb.Append(item.BID_ORDER_STATUS_REMARK).Append('\t').Append(",");
                sb.Append(item.BUSI_CODE_REMARK).Append('\t').Append(",");
                // SL_DAYS, BID_RATE_REMARK and AMOUNT follow the same tab rule as the ID cells
                // above, so every cell of this row gets the tab.
                sb.Append(item.SL_DAYS).Append('\t').Append(",");
                sb.Append(item.BID_RATE_REMARK).Append('\t').Append(",");
                sb.Append(item.AMOUNT).Append('\t').Append(",");
                sb.Append(item.BID_ORDER_TIME).Append('\t').Append(",");
                // 处理可能包含逗号的备注
                sb.Append(EscapeCsvStr(item.REMARK)).Append('\t').Append("\n");

                // The yielded chunk can end in the middle of the export; only the concatenation of
                // all chunks is a complete file.
                if (TryFlushBuff(sb, out s))
                {
                    yield return s;
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes eight columns of close-position statistics. A null source yields nothing at all,
        /// not even a header, and this is the one export here that writes no log line.
        /// </summary>
        public static IEnumerable<String> GetClosePositionStatisticsDailyCSVData(IEnumerable<ClosePositionStatisticsDailyViewModleEntry?>? items)
        {
            // yield break ends the iterator before the builder is created, so the caller gets an
            // empty sequence rather than a header-only chunk.
            if (items == null)
            {
                yield break;
            }

            StringBuilder sb = new StringBuilder();

            // All eight titles come from ResourcesHelper.
            sb.Append(ResourcesHelper.GetResource("Res_Type")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Trade")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Volume")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvgPrice")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ExecutionAmount")).Append("\n");

            foreach (var item in items)
            {
                // Every cell passes through EscapeCsvStr. Each string value falls back to "" when
                // it is null, so no cell hands null to the escaper.
                sb.Append(EscapeCsvStr(item.SummaryType??"")).Append(",");
                sb.Append(EscapeCsvStr(item.Acct??"")).Append(",");
                sb.Append(EscapeCsvStr(item.Symbol??"")).Append(",");
                // The name is looked up from the symbol through WHelper rather than read from the
                // item; a null result becomes an empty cell.
                sb.Append(EscapeCsvStr(WHelper.GetCommodityName(item.Symbol)??"")).Append(",");
                // The trade side is first mapped to a UI key and then to resource text, so the
                // cell holds display text, not the raw side value. A null lookup leaves the cell
                // empty.
                sb.Append(EscapeCsvStr(ResourcesHelper.GetResource( WHelper.TradesideToUIKey(item.TradeSide))??"")).Append(",");
                // Numbers are turned into text by string interpolation, which formats with the
                // current culture, before escaping. For example, a quantity of 1500 is written as
                // 1500.
                sb.Append(EscapeCsvStr($"{item.Qty}")).Append(",");
                sb.Append(EscapeCsvStr($"{item.AvgPrice}")).Append(",");
                sb.Append(EscapeCsvStr($"{item.Amount}")).Append("\n");

                // The out variable is declared inline, and the flush pattern is the same as in the
                // other exports.
                if (TryFlushBuff(sb, out string s))
                {
                    yield return s;
                }
            }

            if (TryFlushBuff(sb, out string ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes fourteen columns per contract-voucher item. Three code fields become text through
        /// the GetText helpers of EBusiCodeType, EDateType and EFareWayAndBidType, and the four
        /// rate columns read from CurrentRateViewMod.
        /// </summary>
        public static IEnumerable<String> GetBatchApplyContractInfoCSVData(IEnumerable<ContractVoucherImportModel> agreeMargins)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append("账户类型").Append(",");
            sb.Append("账户").Append(",");
            sb.Append("股票代码").Append(",");
            sb.Append("股票名称").Append(",");
            sb.Append("约定模式").Append(",");
            sb.Append("融券期限").Append(",");
            sb.Append("申报数量").Append(",");
            sb.Append("约定日期类型").Append(",");
            sb.Append("约定日期").Append(",");
            sb.Append("费率类型").Append(",");
            sb.Append("竞价费率(%)").Append(",");
            sb.Append("约定融券费率(%)").Append(",");
            sb.Append("提前归还费率(%)").Append(",");
            sb.Append("违约金率(%)").Append("\n");
            // Count() walks the source once for the log before the loop walks it again.
            WHelper.AppendEventLog(LogLevel.Info, $"GetBatchApplyContractInfoCSVData export items count: {agreeMargins.Count()}");

            String s;
            foreach (ContractVoucherImportModel item in agreeMargins)
            {
                sb.Append(item.ACC_TYPE).Append(",");
                sb.Append(item.ACCOUNT).Append(",");
                sb.Append(item.SECU_CODE).Append(",");
                sb.Append(item.SECU_NAME).Append(",");
                // BUSI_CODE, APP_DATE_TYPE and BID_FLAG are written as the text GetText returns,
                // not as the codes themselves.
                sb.Append(EBusiCodeType.GetText(item.BUSI_CODE)).Append(",");
                sb.Append(item.SL_DAYS).Append(",");
                sb.Append(item.ORDER_QTY).Append(",");
                sb.Append(EDateType.GetText(item.APP_DATE_TYPE)).Append(",");
                sb.Append(item.APP_DATE).Append(",");
                sb.Append(EFareWayAndBidType.GetText(item.BID_FLAG)).Append(",");
                // All four rate cells dereference CurrentRateViewMod, so each item must have it
                // set before the export is enumerated.
                sb.Append(item.CurrentRateViewMod.BidRate).Append(",");
                sb.Append(item.CurrentRateViewMod.FeeRate).Append(",");
                sb.Append(item.CurrentRateViewMod.PreRate).Append(",");
                sb.Append(item.CurrentRateViewMod.PostRate).Append("\n");

                if (TryFlushBuff(sb, out s))
                {
                    yield return s;
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes twenty-two columns per lending entrust record. The stock name is looked up from
        /// the symbol, and the exchange cell holds resource text. No cell gets a tab or goes
        /// through escaping.
        /// </summary>
        public static IEnumerable<String> GetLendEntrustInfoCSVData(IEnumerable<ViewModel.Trade.LendEntrust.LendingEntrustDefViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append("委托日期").Append(",");
            sb.Append("委托时间").Append(",");
            sb.Append("委托编号").Append(",");
            sb.Append("原委托编号").Append(",");
            sb.Append("证券代码").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            // This circulation-type column is the one the history export leaves out. Apart from
            // it, the two exports write the same cells in the same order, though the
            // cancel-quantity title differs.
            sb.Append("流通类型/股份性质").Append(",");
            sb.Append("业务名称").Append(",");
            sb.Append("合约期限").Append(",");
            sb.Append("委托状态").Append(",");
            sb.Append("成交数量").Append(",");
            sb.Append("委托数量").Append(",");
            sb.Append("已撤数量").Append(",");
            sb.Append("约定序号").Append(",");
            sb.Append("对方席位代码").Append(",");
            sb.Append("对方股东代码").Append(",");
            sb.Append("原业务名称").Append(",");
            sb.Append("提前索还日期").Append(",");
            sb.Append("提前索还原因").Append(",");
            sb.Append("股东代码").Append(",");
            sb.Append("资金帐号").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Exchange")).Append("\n");
            // Count() walks items once here, before the loop walks them again.
            WHelper.AppendEventLog(LogLevel.Info, $"GetLendEntrustInfoCSVData export items count: {items.Count()}");

            String s;
            foreach (ViewModel.Trade.LendEntrust.LendingEntrustDefViewModel item in items)
            {
                sb.Append(item.InitDate).Append(",");
                sb.Append(item.CurrTime).Append(",");
                sb.Append(item.EntrustNo).Append(",");
                sb.Append(item.OrigEntrustNo).Append(",");
                sb.Append(item.Symbol).Append(",");
                // The name comes from WHelper.GetCommodityName on the symbol, not from a property
                // of the item.
                sb.Append(WHelper.GetCommodityName(item.Symbol)).Append(",");
                // ShdcCirculateTypeText fills the column that the history export lacks; removing
                // it would shift every later cell one title to the left.
                sb.Append(item.ShdcCirculateTypeText).Append(",");
                sb.Append(item.RefbusiCodeText).Append(",");
                sb.Append(item.RefTerm).Append(",");
                sb.Append(item.RefentrustStatusText).Append(",");
                sb.Append(item.FilledQty).Append(",");
                sb.Append(item.OrderQty).Append(",");
                sb.Append(item.CancelQty).Append(",");
                sb.Append(item.CbpconferId).Append(",");
                sb.Append(item.OppoSeatNo).Append(",");
                sb.Append(item.OppoStockAccount).Append(",");
                sb.Append(item.OrigRefbusiCodeText).Append(",");
                sb.Append(item.PreendDate).Append(",");
                sb.Append(item.PreendReasonText).Append(",");
                sb.Append(item.StockAccount).Append(",");
                sb.Append(item.Acct).Append(",");
                // The exchange goes through ConvertExchageToExtraShortNameUIKey and then
                // ResourcesHelper, so the cell holds resource text, not the raw exchange value.
                sb.Append(ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(item.Exchange))).Append("\n");

                if (TryFlushBuff(sb, out s))
                {
                    yield return s;
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes twenty-one columns. The row layout is that of GetLendEntrustInfoCSVData without
        /// the ShdcCirculateTypeText cell, and the header differs only in that column and the
        /// cancel-quantity title.
        /// </summary>
        public static IEnumerable<String> GetHisLendEntrustInfoCSVData(IEnumerable<ViewModel.Trade.LendEntrust.LendingEntrustDefViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append("委托日期").Append(",");
            sb.Append("委托时间").Append(",");
            sb.Append("委托编号").Append(",");
            sb.Append("原委托编号").Append(",");
            sb.Append("证券代码").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append("业务名称").Append(",");
            sb.Append("合约期限").Append(",");
            sb.Append("委托状态").Append(",");
            sb.Append("成交数量").Append(",");
            sb.Append("委托数量").Append(",");
            sb.Append("撤单数量").Append(",");
            sb.Append("约定序号").Append(",");
            sb.Append("对方席位代码").Append(",");
            sb.Append("对方股东代码").Append(",");
            sb.Append("原业务名称").Append(",");
            sb.Append("提前索还日期").Append(",");
            sb.Append("提前索还原因").Append(",");
            sb.Append("股东代码").Append(",");
            sb.Append("资金帐号").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Exchange")).Append("\n");
            // Count() walks items once for the log before the loop walks them again.
            WHelper.AppendEventLog(LogLevel.Info, $"GetHisLendEntrustInfoCSVData export items count: {items.Count()}");

            String s;
            foreach (ViewModel.Trade.LendEntrust.LendingEntrustDefViewModel item in items)
            {
                sb.Append(item.InitDate).Append(",");
                sb.Append(item.CurrTime).Append(",");
                sb.Append(item.EntrustNo).Append(",");
                sb.Append(item.OrigEntrustNo).Append(",");
                sb.Append(item.Symbol).Append(",");
                sb.Append(WHelper.GetCommodityName(item.Symbol)).Append(",");
                sb.Append(item.RefbusiCodeText).Append(",");
                sb.Append(item.RefTerm).Append(",");
                sb.Append(item.RefentrustStatusText).Append(",");
                sb.Append(item.FilledQty).Append(",");
                sb.Append(item.OrderQty).Append(",");
                sb.Append(item.CancelQty).Append(",");
                sb.Append(item.CbpconferId).Append(",");
                sb.Append(item.OppoSeatNo).Append(",");
                sb.Append(item.OppoStockAccount).Append(",");
                sb.Append(item.OrigRefbusiCodeText).Append(",");
                sb.Append(item.PreendDate).Append(",");
                sb.Append(item.PreendReasonText).Append(",");
                sb.Append(item.StockAccount).Append(",");
                sb.Append(item.Acct).Append(",");
                // The exchange cell ends the row, and its value is resolved through the same
                // key-then-resource lookup as in the current-day export.
                sb.Append(ResourcesHelper.GetResource(WHelper.ConvertExchageToExtraShortNameUIKey(item.Exchange))).Append("\n");

                if (TryFlushBuff(sb, out s))
                {
                    yield return s;
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes nine columns per product. A null or empty source skips the log line and the rows,
        /// leaving only the header for the final flush.
        /// </summary>
        public static IEnumerable<String> GetPortfolioInfoRecordCSVData(IEnumerable<ProductViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append("跟踪指数代码").Append(",");
            sb.Append("跟踪指数名称").Append(",");
            sb.Append("投资主题").Append(",");
            sb.Append("杠杆指数代码").Append(",");
            sb.Append("投资类型").Append(",");
            sb.Append("融资利率").Append(",");
            sb.Append("日均成交额(亿元)").Append("\n");
            // Count() is called here and again in the log line, and the foreach walks the items a
            // third time.
            if (items != null && items.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetPortfolioInfoRecordCSVData export items count: {items.Count()}");

                String s;
                foreach (ProductViewModel item in items)
                {
                    sb.Append(item.AcctType).Append(",");
                    sb.Append(item.Acct).Append(",");
                    sb.Append(item.ProdBasisCode).Append(",");
                    sb.Append(item.ProdBasis).Append(",");
                    sb.Append(item.InvObj).Append(",");
                    sb.Append(item.ProdCode2).Append(",");
                    // InvTypeText is written instead of a raw investment-type value.
                    sb.Append(item.InvTypeText).Append(",");
                    // InterestRate and Avg20Amt are turned into text with ToString, which follows
                    // the current culture, before RemoveDot is applied to them.
                    sb.Append(RemoveDot(item.InterestRate.ToString())).Append(",");
                    sb.Append(RemoveDot(RemoveDot(item.Avg20Amt.ToString()))).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes ten columns per product component. It has the same null-or-empty check as the
        /// product export, so such a source leaves only the header.
        /// </summary>
        public static IEnumerable<String> GetPortfolioComponentInfoRecordCSVData(IEnumerable<ProductDistViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append("公司名称").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Weights")).Append(",");
            sb.Append("流通规模(亿元)").Append(",");
            sb.Append("今日涨跌幅").Append(",");
            sb.Append("近1个月涨跌幅").Append(",");
            sb.Append("近6个月涨跌幅").Append("\n");
            if (items != null && items.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetPortfolioComponentInfoRecordCSVData export items count: {items.Count()}");

                String s;
                foreach (ProductDistViewModel item in items)
                {
                    sb.Append(item.AcctType).Append(",");
                    sb.Append(item.Acct).Append(",");
                    // The tab is joined to the code before Append, so it ends up inside the code
                    // cell.
                    sb.Append(item.ScrCode+"\t").Append(",");
                    sb.Append(item.ScrName).Append(",");
                    sb.Append(item.CompName).Append(",");
                    // Weight and the three change columns go through ToString and then RemoveDot.
                    // Only MarketValue uses a fixed format before RemoveDot.
                    sb.Append(RemoveDot(item.Weight.ToString())).Append(",");
                    // A null MarketValue is written as an empty cell. The "0.00"
                    // format fixes two decimals, for example 12.3 becomes "12.30".
                    sb.Append(item.MarketValue != null ? RemoveDot(item.MarketValue.Value.ToString("0.00")) : "").Append(",");
                    sb.Append(RemoveDot(item.TodayRnf.ToString())).Append(",");
                    sb.Append(RemoveDot(item.Last1MonthRnf.ToString())).Append(",");
                    sb.Append(RemoveDot(item.Last6MonthRnf.ToString())).Append("\n");
                    // The same per-row flush check; text yielded here can end partway through the
                    // export.
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }
            String ret;
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }

        /// <summary>
        /// Writes nine columns of cash info per item. A null or empty source skips the log line and
        /// the rows, leaving only the header.
        /// </summary>
        public static IEnumerable<String> GetAgreeMarginCashInfoRecordCSVData(IEnumerable<ViewModel.SecuritiesLending.CashinfoQueryViewModel> items)
        {
            StringBuilder sb = new StringBuilder();
            //title
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append("约定融券总量").Append(",");
            sb.Append("可用数量(实时)").Append(",");
            sb.Append("当日冻结数量").Append(",");
            sb.Append("融券卖出数量(当日新增)").Append(",");
            sb.Append("当日还券数量").Append(",");
            sb.Append("股份余量").Append(",");
            sb.Append("融券卖出数量(日初)").Append("\n");
            // Count() is called here and again in the log line, and the foreach walks the items a
            // third time.
            if (items != null && items.Count() > 0)
            {
                WHelper.AppendEventLog(LogLevel.Info, $"GetAgreeMarginCashInfoRecordCSVData export items count: {items.Count()}");
                String s;
                foreach (ViewModel.SecuritiesLending.CashinfoQueryViewModel item in items)
                {
                    // The code is written through interpolation, so a null StockCode gives an
                    // empty cell.
                    sb.Append($"{item.StockCode}").Append(",");
                    sb.Append(item.StockName).Append(",");
                    // The seven quantities LeftQty, AvailableQty, FrozenQty, RealSellQty,
                    // RealBuyQty, BeginAvailableQty and BeginSellQty fill the seven quantity
                    // titles in that order. Reordering one list means reordering the other.
                    sb.Append(item.LeftQty).Append(",");
                    sb.Append(item.AvailableQty).Append(",");
                    sb.Append(item.FrozenQty).Append(",");
                    sb.Append(item.RealSellQty).Append(",");
                    sb.Append(item.RealBuyQty).Append(",");
                    sb.Append(item.BeginAvailableQty).Append(",");
                    sb.Append(item.BeginSellQty).Append("\n");
                    if (TryFlushBuff(sb, out s))
                    {
                        yield return s;
                    }
                }
            }
            String ret;
            // The closing flush passes true, and its text, if any, is the last chunk the caller
            // gets.
            if (TryFlushBuff(sb, out ret, true))
            {
                yield return ret;
            }
        }
    }
}
