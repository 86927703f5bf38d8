/*
 * Turns trading view-model collections into CSV text, with one lazy iterator per export that
 * yields the file as string chunks for the caller to join in order. Each exporter first writes a
 * header row of localized column titles fetched through GetResource, then one row per item. Inside
 * the row loops it calls TryFlushBuff after each row's newline, which hands back and clears the
 * buffer once it grows past MaxBuffSize, so a mid-export chunk never splits a row. A final forced
 * flush returns whatever is left. Because the methods use yield, nothing runs until the result is
 * enumerated, and optional columns are added to the header and to every row together so cell
 * counts stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Strategy.VolT0;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.T0TS;
using static WCATSWPF.Common.Helpers;

namespace WCATSWPF
{
    public static partial class ExportData
    {
        /// <summary>
        /// Builds the whole volume-T0 summary in one buffer and returns it as a single chunk.
        /// Unlike the other exporters it never flushes mid-way, so the output is one string however
        /// many instances are passed. A null array yields nothing at all, not even the header,
        /// while an empty array yields only the header row.
        /// </summary>
        public static IEnumerable<string> GetPendingAndFillInfosCSVData(
            params VolT0InstanceViewModel[] obj
        )
        {
            if (obj is null)
            {
                yield break;
            }

            var sb = new StringBuilder();
            // 账户类型
            sb.Append("Res_AccountType".GetResource()).Append(",");
            // 账户
            sb.Append("Res_AccountNo".GetResource()).Append(",");
            // 代码
            sb.Append("Res_Code".GetResource()).Append(",");
            // 名称
            sb.Append("Res_Name".GetResource()).Append(",");
            // 目标总量
            sb.Append("Res_TargetVolumeAmount".GetResource()).Append(",");
            // 完成比
            sb.Append("Res_CompletionRatio".GetResource()).Append(",");
            // 买入数量@均价
            sb.Append("Res_PurchaseQuantityAveragePrice".GetResource()).Append(",");
            // 买成交金额
            sb.Append("Res_ExecutionAmountBuy".GetResource()).Append(",");
            // 卖出数量@均价
            sb.Append("Res_SalesVolumeAveragePrice".GetResource()).Append(",");
            // 卖成交金额
            sb.Append("Res_ExecutionAmountSell".GetResource()).Append(",");
            // 成交数量差
            sb.Append("Res_SalesVolumeDifference".GetResource()).Append(",");
            // 成交金额相差
            sb.Append("Res_DifferenceBetweenSalesAndPurchaseAmount".GetResource()).Append(",");
            // 损益金额
            sb.Append("Res_ProfitAndLossAmount".GetResource()).Append(",");
            // 盈亏比例
            sb.Append("Res_ProfitAndLossRatio_YingKuiBiLu".GetResource()).Append(",");
            // 撤单比例
            sb.Append("Res_CancellationRatio".GetResource());
            sb.Append("\n");
            foreach (var vm in obj)
            {
                // Text fields fall back to an empty string, so a null value still produces an
                // empty cell and each row keeps the 15 columns of the header.
                sb.Append(EscapeCsvStr(vm.AccountType ?? "")).Append(",");
                sb.Append(EscapeCsvStr(vm.Account ?? "")).Append(",");
                sb.Append(EscapeCsvStr(vm.Param.SymbolFull ?? "")).Append(",");
                // The name column is looked up from SymbolFull through GetCommodityName rather
                // than read from the view model.
                sb.Append(EscapeCsvStr(vm.Param.SymbolFull.GetCommodityName() ?? "")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.Param.TargetQty}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.ArcProgressViewModel.Percent}")).Append(",");

                sb.Append(EscapeCsvStr($"{vm.FilledQtyLong}@{vm.FilledAvgPriceLong}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.FilledAmtLong}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.FilledQtyShort}@{vm.FilledAvgPriceShort}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.FilledAmtShort}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.NetFilledQty}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.NetFilledAmt}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.CurrentPnl}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.ProfitRate}")).Append(",");
                sb.Append(EscapeCsvStr($"{vm.CancelPercent}"));
                sb.Append("\n");
            }
            // The forced flush returns the buffer because the header is present; this is the
            // method's only yield when the array is non-null.
            if (sb.TryFlushBuff(out var s, isFlushAll: true))
            {
                yield return s;
            }
        }

        /// <summary>
        /// Used by every exporter in this file. It returns the accumulated text and empties the
        /// builder when asked to flush everything or when the buffer has outgrown MaxBuffSize, and
        /// otherwise leaves the builder untouched.
        /// </summary>
        public static bool TryFlushBuff(this StringBuilder buf, out string s, bool isFlushAll = false)
        {
            // && binds tighter than ||, so this reads as (isFlushAll && Length > 0) || Length >
            // MaxBuffSize. A size overflow flushes even when isFlushAll is false, but a forced flush
            // of an empty buffer yields nothing.
            if (isFlushAll && buf.Length > 0 || buf.Length > MaxBuffSize)
            {
                s = buf.ToString();
                // Clearing right after copying makes the next chunk start empty, so joining the
                // yielded chunks in order reproduces the file with no text repeated.
                buf.Clear();
                return true;
            }
            // s is null whenever false is returned, and callers read it only inside the true
            // branch.
            s = null;
            return false;
        }

        /// <summary>
        /// Exports daily transaction statistics. A null sequence yields nothing; otherwise the
        /// header, the rows and the final remainder are yielded in chunks as the buffer fills.
        /// </summary>
        public static IEnumerable<string> GetTransactionsStatisticsDailyCSVData(
            IEnumerable<TransactionsStatisticsDailyEntry> items
        )
        {
            if (items is null)
            {
                yield break;
            }
            var sb = new StringBuilder();
            sb.Append("Res_Account".GetResource()).Append(",");

            // The setting is read once and reused in the row loop, so the header and every row
            // agree on whether the account type and remark columns are present.
            bool isDisplayAcctDetails = BasicSettingViewModel.DisplayAcctDetails();
            if (isDisplayAcctDetails)
            {
                sb.Append("Res_AccountType".GetResource()).Append(",");
                sb.Append("Res_Remarks".GetResource()).Append(",");
            }

            sb.Append("Res_StockCode_ZhengQuanDaiMa".GetResource()).Append(",");
            sb.Append("Res_StockName_ZhengQuanMingChen".GetResource()).Append(",");
            sb.Append("Res_Trade".GetResource()).Append(",");
            sb.Append("Res_Volume".GetResource()).Append(",");
            sb.Append("Res_AvgPrice".GetResource()).Append(",");
            sb.Append("Res_ExecutionAmount".GetResource());

            // The Tag column is added only if at least one item has a non-blank tag, and items
            // without one then get an empty cell. This scan runs before the row loop enumerates
            // items again, so the sequence must give the same items on the second pass.
            bool hasTag = items.FirstOrDefault(x => !x.Tag.IsNullOrEmptyOrWhiteSpace()) is not null;
            if (hasTag)
            {
                sb.Append(",").Append("Res_Tag".GetResource()).Append("\n");
            }
            else
            {
                sb.Append("\n");
            }

            foreach (var item in items)
            {
                sb.Append(EscapeCsvStr(item.Acct ?? "")).Append(",");
                if (isDisplayAcctDetails)
                {
                    sb.Append(EscapeCsvStr(item.AcctType ?? "")).Append(",");
                    sb.Append(EscapeCsvStr(item.Remark ?? "")).Append(",");
                }
                sb.Append(EscapeCsvStr(item.Symbol ?? "")).Append(",");
                sb.Append(EscapeCsvStr(item.Symbol.GetCommodityName() ?? "")).Append(",");
                // The trade side becomes a localized label: TradesideToUIKey maps it to a resource
                // key, and an empty string is used if the lookup gives null.
                sb.Append(
                    EscapeCsvStr(
                        item.TradeSide
                            .TradesideToUIKey()
                            .GetResource()
                        ?? ""
                    )
                ).Append(",");
                sb.Append(EscapeCsvStr($"{item.Qty}")).Append(",");
                sb.Append(EscapeCsvStr($"{item.AvgPrice}")).Append(",");
                sb.Append(EscapeCsvStr($"{item.Amount}"));

                if (hasTag)
                {
                    sb.Append(",").Append(EscapeCsvStr(item.Tag ?? "")).Append("\n");
                }
                else
                {
                    sb.Append("\n");
                }

                // A non-forced flush returns a chunk only once the buffer exceeds MaxBuffSize, and
                // it runs right after a complete row.
                if (sb.TryFlushBuff(out var s, isFlushAll: false))
                {
                    yield return s;
                }
            }
            // Forced flush of the remainder; with an empty sequence this is just the header row.
            if (sb.TryFlushBuff(out var s1, isFlushAll: true))
            {
                yield return s1;
            }
        }

        /// <summary>
        /// Private exporter for profit lines with date, account, closing profit, position profit
        /// and fee columns. A null sequence yields nothing.
        /// </summary>
        private static IEnumerable<string> GetProfitCSVData(
            IEnumerable<T0TSProfitInfoEx> items
        )
        {
            if (items is null)
            {
                yield break;
            }
            var sb = new StringBuilder();
            // 日期
            sb.Append("Res_Date".GetResource()).Append(",");
            // 账户
            sb.Append("Res_AccountNo".GetResource()).Append(",");
            // 平仓盈亏(PL)
            sb.Append("Res_ProfitAndLossPLOfClosingPosition".GetResource()).Append(",");
            // 浮动盈亏(CL)
            sb.Append("Res_ProfitAndLossPLOfCurrentPosition".GetResource()).Append(",");
            // 手续费
            sb.Append("Res_HandlingFee".GetResource());

            sb.Append("\n");

            foreach (var item in items)
            {
                // The date is written as eight digits with no separators (year, month, then day)
                // using the yyyyMMdd format.
                sb.Append(EscapeCsvStr($"{item.Date:yyyyMMdd}")).Append(",");
                sb.Append(EscapeCsvStr(item.Acct ?? "")).Append(",");
                sb.Append(EscapeCsvStr($"{item.CloseProfit}")).Append(",");
                sb.Append(EscapeCsvStr($"{item.PositionProfit}")).Append(",");
                // The fee cell ends the row, so a newline is appended here instead of a comma.
                sb.Append(EscapeCsvStr($"{item.Fee}")).Append("\n");

                if (sb.TryFlushBuff(out var s, isFlushAll: false))
                {
                    yield return s;
                }
            }
            if (sb.TryFlushBuff(out var s1, isFlushAll: true))
            {
                yield return s1;
            }
        }

        /// <summary>
        /// Exports orders with 22 fixed columns plus an optional Tag column. There is no early exit
        /// on null, so the header is always written. When orderItems is null or empty, its line
        /// terminator is never added, because the newline is appended only inside the branch that
        /// handles items, and the output is the header text alone.
        /// </summary>
        public static IEnumerable<string> GetOrderCSVData(
            IEnumerable<OrderUpdateViewModel> orderItems
        )
        {
            var sb = new StringBuilder();
            // 下单时间
            sb.Append("Res_OrderTime".GetResource()).Append(",");
            // 刷新时间
            sb.Append("Res_RefreshTime".GetResource()).Append(",");
            // 账户
            sb.Append("Res_Account".GetResource()).Append(",");
            // 代码
            sb.Append("Res_Code".GetResource()).Append(",");
            // 名称
            sb.Append("Res_Name".GetResource()).Append(",");
            // 订单状态
            sb.Append("Res_Status".GetResource()).Append(",");
            // 完成状态
            sb.Append("Res_CompletionStatus_WanChengZhuangTai".GetResource()).Append(",");
            // 交易
            sb.Append("Res_Trade".GetResource()).Append(",");
            // 委托价格
            sb.Append("Res_OrderPrice".GetResource()).Append(",");
            // 委托量
            sb.Append("Res_OrderQuantity_WeiTuoLiang".GetResource()).Append(",");
            // 成交量
            sb.Append("Res_Volume".GetResource()).Append(",");
            // 成交均价
            sb.Append("Res_AvgPrice".GetResource()).Append(",");
            // 成交金额
            sb.Append("Res_ExecutionAmount".GetResource()).Append(",");
            // 未成交量
            sb.Append("Res_Entrustedremainingquantity".GetResource()).Append(",");
            // 撤单量
            sb.Append("Res_NoOfOrderCancellation".GetResource()).Append(",");
            // 订单类型
            sb.Append("Res_Type".GetResource()).Append(",");
            // 订单号
            sb.Append("Res_OrderNumber_DingDanHao".GetResource()).Append(",");
            // 父订单号
            sb.Append("Res_AlgorithmID".GetResource()).Append(",");
            // 来源
            sb.Append("Res_Source".GetResource()).Append(",");
            // 来源ID
            sb.Append("Res_SourceID".GetResource()).Append(",");
            // CATS账户
            sb.Append("Res_CATSAccount".GetResource()).Append(",");
            // SymbolFull
            sb.Append("SymbolFull");

            bool hasTag = false;
            // Count() walks the whole sequence. Together with the tag scan and the row loop,
            // orderItems is enumerated up to three times, so it must yield the same items each
            // time.
            if (orderItems is not null && orderItems.Count() > 0)
            {
                hasTag = orderItems.FirstOrDefault(x => !x.Tag.IsNullOrEmptyOrWhiteSpace()) is not null;
                if (hasTag)
                {
                    sb.Append(",").Append("Res_Tag".GetResource()).Append("\n");
                }
                else
                {
                    sb.Append("\n");
                }

                foreach (var vm in orderItems)
                {
                    // Both timestamps use a fixed 24-hour pattern; for example, 2:05:07 PM prints
                    // its time part as 14:05:07.
                    sb.Append(vm.OrderTime.ToString("yyyy-MM-dd HH:mm:ss")).Append(",");
                    sb.Append(vm.LastTime.ToString("yyyy-MM-dd HH:mm:ss")).Append(",");
                    sb.Append(vm.Acct).Append(",");
                    // The code and name columns are both derived from the full symbol, which is
                    // also written unchanged as the last column.
                    sb.Append(vm.Symbol.SymbolFullToSymbol()).Append(",");
                    sb.Append(vm.Symbol.SymbolFullToName()).Append(",");
                    // Status is cast to OrderStatus to get a localized label, and any order Text
                    // is appended in parentheses; for example, a label X with Text "limit" becomes
                    // "X(limit)".
                    var status = ((OrderStatus)vm.Status).OrderStatusToUIKey().GetResource();
                    if (!string.IsNullOrEmpty(vm.Text))
                    {
                        status += string.Format("({0})", vm.Text);
                    }

                    // Of this row's cells, only the status is passed through EscapeCsvStr; it is
                    // the cell that can carry the order's free-form Text.
                    sb.Append(EscapeCsvStr(status)).Append(",");
                    // The completion column depends only on OrderIsCompleted for the status: the
                    // closed-order label if true, the outstanding-order label otherwise.
                    sb.Append(
                        ((OrderStatus)vm.Status).OrderIsCompleted()
                             ? "Res_ClosedOrder".GetResource()
                             : "Res_OutstandingOrders".GetResource()
                    ).Append(",");
                    // The account type is passed along with the side when choosing the resource
                    // key for the trade label.
                    sb.Append(vm.TradeSide.TradeSideToUIKey(vm.AcctType).GetResource()).Append(",");
                    sb.Append(OrderUpdateViewModel.OrderPriceText(vm).RemoveDot()).Append(",");
                    sb.Append(vm.OrderQty).Append(",");
                    sb.Append(vm.FilledQty).Append(",");
                    sb.Append(OrderUpdateViewModel.AvgPriceText(vm).RemoveDot()).Append(",");
                    sb.Append(vm.FilledAmount).Append(",");
                    sb.Append(vm.OrderRemainQty).Append(",");
                    sb.Append(vm.CancelQty).Append(",");
                    sb.Append(vm.OrderType.OrderTypeToUIKey().GetResource()).Append(",");
                    sb.Append(vm.OrderNo).Append(",");
                    // The parent order column is the part of CorrId before the first '@'; for
                    // example, "P1@C9" gives "P1". A CorrId that is null, empty or has no '@'
                    // gives an empty cell.
                    sb.Append(
                        (!string.IsNullOrEmpty(vm.CorrId) && vm.CorrId.Contains('@'))
                            ? vm.CorrId.Split('@').FirstOrDefault() : string.Empty
                    ).Append(",");
                    sb.Append(vm.CorrType.CorrTypeToUIKey().GetResource()).Append(",");
                    // The full CorrId, including any '@' part, is repeated in the source ID
                    // column.
                    sb.Append(vm.CorrId).Append(",");
                    sb.Append(vm.CatsAcct).Append(",");
                    sb.Append(vm.Symbol);

                    if (hasTag)
                    {
                        // A row carries a Tag cell only when the header got one, so every row has
                        // the same cell count; the tag is appended as-is.
                        sb.Append(",").Append(vm.Tag).Append("\n");
                    }
                    else
                    {
                        sb.Append("\n");
                    }

                    if (sb.TryFlushBuff(out var s, isFlushAll: false))
                    {
                        yield return s;
                    }
                }
            }
            // Forced flush of what remains, which for null or empty input is the header alone.
            if (sb.TryFlushBuff(out var s1, isFlushAll: true))
            {
                yield return s1;
            }
        }

        /// <summary>
        /// Exports stock positions in 17 columns, one row per position. The header always ends with
        /// a newline here, so null or empty input yields just the header line.
        /// </summary>
        public static IEnumerable<string> GetStockPosCSVData(
            IEnumerable<AccountStockPositionViewModel> poss
        )
        {
            var sb = new StringBuilder();

            //账户
            sb.Append("Res_Account".GetResource()).Append(",");
            //备注
            sb.Append("Res_Remarks".GetResource()).Append(",");
            //代码
            sb.Append("Res_Code".GetResource()).Append(",");
            //名称
            sb.Append("Res_Name".GetResource()).Append(",");
            //	昨日余额
            sb.Append("Res_YesterdayBalance".GetResource()).Append(",");
            //当前余额
            sb.Append("Res_CurrentBalance".GetResource()).Append(",");
            //可用数量
            sb.Append("Res_AvailableAmount".GetResource()).Append(",");
            //冻结数量
            sb.Append("Res_FrozenAmount".GetResource()).Append(",");
            //今买量
            sb.Append("Res_TodayBuy".GetResource()).Append(",");
            //今卖量
            sb.Append("Res_TodaySell".GetResource()).Append(",");
            //成本价
            sb.Append("Res_CostPrice".GetResource()).Append(",");
            //当前价
            sb.Append("Res_CurrentPrice".GetResource()).Append(",");
            //涨跌幅
            sb.Append("Res_PriceMovement".GetResource()).Append(",");
            //参考市值
            sb.Append("Res_ReferenceMarketValue".GetResource()).Append(",");
            //盈亏比例
            sb.Append("Res_ProfitAndLossRatio_YingKuiBiLu".GetResource()).Append(",");
            //参考盈亏
            sb.Append("Res_ReferenceProfitAndLoss".GetResource()).Append(",");
            //SymbolFull
            sb.Append("SymbolFull");
            sb.Append("\n");

            // Count() enumerates poss once before the loop enumerates it again, so the sequence
            // must be repeatable.
            if (poss is not null && poss.Count() > 0)
            {
                foreach (var vm in poss)
                {
                    sb.Append(vm.Account).Append(",");
                    // Only the account remark is escaped; it is the one free-text field among
                    // these cells.
                    sb.Append(EscapeCsvStr(vm.AccountRemark)).Append(",");
                    sb.Append(vm.SymbolFull.SymbolFullToSymbol()).Append(",");
                    sb.Append(vm.SymbolFull.SymbolFullToName()).Append(",");
                    sb.Append(vm.BeginQty).Append(",");
                    sb.Append(vm.CurrentQty).Append(",");
                    sb.Append(vm.EnabledQty).Append(",");
                    sb.Append(vm.FrozenQty).Append(",");
                    sb.Append(vm.RealBuyQty).Append(",");
                    sb.Append(vm.RealSellQty).Append(",");
                    // Price and ratio values are turned into text with ToString and then passed
                    // through RemoveDot before being written.
                    sb.Append(vm.CostPrice.ToString().RemoveDot()).Append(",");

                    sb.Append(vm.LastPrice.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.RnF.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.MarketValue.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.ProfitRate.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.Pnl.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.SymbolFull);
                    sb.Append("\n");

                    // Mid-way flush after each complete row, as in the other exporters.
                    if (sb.TryFlushBuff(out var s, isFlushAll: false))
                    {
                        yield return s;
                    }
                }
            }

            if (sb.TryFlushBuff(out var s1, isFlushAll: true))
            {
                yield return s1;
            }
        }

        /// <summary>
        /// Uses the same 17-column layout and chunked flushing as the stock position export,
        /// applied to credit positions. The rows read the same members from
        /// AccountCreditPositionViewModel, so any column change has to be made in both methods to
        /// keep their files alike.
        /// </summary>
        public static IEnumerable<string> GetCreditPosCSVData(
            IEnumerable<AccountCreditPositionViewModel> poss
        )
        {
            var sb = new StringBuilder();

            //账户
            sb.Append("Res_Account".GetResource()).Append(",");
            //备注
            sb.Append("Res_Remarks".GetResource()).Append(",");
            //代码
            sb.Append("Res_Code".GetResource()).Append(",");
            //名称
            sb.Append("Res_Name".GetResource()).Append(",");
            //	昨日余额
            sb.Append("Res_YesterdayBalance".GetResource()).Append(",");
            //当前余额
            sb.Append("Res_CurrentBalance".GetResource()).Append(",");
            //可用数量
            sb.Append("Res_AvailableAmount".GetResource()).Append(",");
            //冻结数量
            sb.Append("Res_FrozenAmount".GetResource()).Append(",");
            //今买量
            sb.Append("Res_TodayBuy".GetResource()).Append(",");
            //今卖量
            sb.Append("Res_TodaySell".GetResource()).Append(",");
            //成本价
            sb.Append("Res_CostPrice".GetResource()).Append(",");
            //当前价
            sb.Append("Res_CurrentPrice".GetResource()).Append(",");
            //涨跌幅
            sb.Append("Res_PriceMovement".GetResource()).Append(",");
            //参考市值
            sb.Append("Res_ReferenceMarketValue".GetResource()).Append(",");
            //盈亏比例
            sb.Append("Res_ProfitAndLossRatio_YingKuiBiLu".GetResource()).Append(",");
            //参考盈亏
            sb.Append("Res_ReferenceProfitAndLoss".GetResource()).Append(",");
            //SymbolFull
            sb.Append("SymbolFull");
            sb.Append("\n");

            if (poss is not null && poss.Count() > 0)
            {
                foreach (var vm in poss)
                {
                    sb.Append(vm.Account).Append(",");
                    // As in the stock export, only the remark is escaped.
                    sb.Append(EscapeCsvStr(vm.AccountRemark)).Append(",");
                    sb.Append(vm.SymbolFull.SymbolFullToSymbol()).Append(",");
                    sb.Append(vm.SymbolFull.SymbolFullToName()).Append(",");
                    sb.Append(vm.BeginQty).Append(",");
                    sb.Append(vm.CurrentQty).Append(",");
                    sb.Append(vm.EnabledQty).Append(",");
                    sb.Append(vm.FrozenQty).Append(",");
                    sb.Append(vm.RealBuyQty).Append(",");
                    sb.Append(vm.RealSellQty).Append(",");
                    sb.Append(vm.CostPrice.ToString().RemoveDot()).Append(",");

                    sb.Append(vm.LastPrice.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.RnF.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.MarketValue.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.ProfitRate.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.Pnl.ToString().RemoveDot()).Append(",");
                    sb.Append(vm.SymbolFull);
                    sb.Append("\n");

                    if (sb.TryFlushBuff(out var s, isFlushAll: false))
                    {
                        yield return s;
                    }
                }
            }

            // Forced flush of the remainder, which is the header line alone when there are no
            // positions.
            if (sb.TryFlushBuff(out var s1, isFlushAll: true))
            {
                yield return s1;
            }
        }

        /// <summary>
        /// Exports instructions in eight columns. The header always ends with a newline, so null or
        /// empty input yields only the header line.
        /// </summary>
        public static IEnumerable<string> GetInstructionCSVData(
            IEnumerable<ReviewInstructionViewModel> instructions
        )
        {
            var sb = new StringBuilder();
            //CATS账户
            sb.Append("Res_CATSAccount".GetResource()).Append(",");
            //账户
            sb.Append("Res_Account".GetResource()).Append(",");
            //代码
            sb.Append("Res_Code".GetResource()).Append(",");
            //名称
            sb.Append("Res_Name".GetResource()).Append(",");
            //交易
            sb.Append("Res_Trade".GetResource()).Append(",");
            //委托量
            sb.Append("Res_OrderQuantity_WeiTuoLiang".GetResource()).Append(",");
            //委托价
            sb.Append("Res_Price_WeiTuoJiaGe".GetResource()).Append(",");
            //状态
            sb.Append("Res_InstructionStatus".GetResource()).Append("\n");

            if (instructions is not null && instructions.Count() > 0)
            {
                foreach (var vm in instructions)
                {
                    sb.Append(vm.CatsAcct).Append(",");
                    sb.Append(vm.Acct).Append(",");
                    // The code column is the full symbol as stored, while the name column is
                    // derived from it with SymbolFullToName.
                    sb.Append(vm.Symbol).Append(",");
                    sb.Append(vm.Symbol.SymbolFullToName()).Append(",");
                    sb.Append(vm.TradeSide.TradesideToUIKey().GetResource()).Append(",");
                    sb.Append(vm.Qty).Append(",");
                    sb.Append(vm.Price).Append(",");
                    // The status label comes from the static StatusToUIKey mapping on
                    // ReviewInstructionViewModel; it ends the row, so no comma follows.
                    sb.Append(ReviewInstructionViewModel.StatusToUIKey(vm.Status).GetResource());
                    sb.Append("\n");

                    if (sb.TryFlushBuff(out var s, isFlushAll: false))
                    {
                        yield return s;
                    }
                }
            }

            // Final forced flush, returning any rows still buffered below the size limit.
            if (sb.TryFlushBuff(out var s1, isFlushAll: true))
            {
                yield return s1;
            }
        }
    }
}
