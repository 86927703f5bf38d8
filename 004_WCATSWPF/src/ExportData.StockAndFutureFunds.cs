/*
 * Builds CSV text for account grids: stock funds, domestic futures funds, overseas futures funds,
 * and YLGESS funds and positions. Each public method is a lazy iterator. It writes a header row of
 * column titles into one StringBuilder, mostly looked up through ResourcesHelper and partly
 * literal. It then appends one comma-separated row per item, writing NaN numbers as empty cells
 * and other numbers as fixed two-decimal text. After every row, and once more at the end, the
 * builder is passed to TryFlushBuff; any string that call hands back is yielded, so the caller
 * receives the text as a sequence of strings in that order.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Common;

namespace WCATSWPF
{
    /// <summary>
    /// 资金导出
    /// </summary>
    public static partial class ExportData
    {
        /// <summary>
        /// Nothing here runs until the caller starts enumerating, and each step of the enumeration
        /// runs only up to the next yield. The output has 13 columns: account, escaped remark, ten
        /// two-decimal money values, and the income balance written through RemoveDot. Cells are
        /// matched to titles only by their position, so the header appends and the row appends must
        /// keep the same order.
        /// </summary>
        public static IEnumerable<string> GetStockFundCSVData(IEnumerable<AccountStockFundViewModel> funds)
        {
            // One builder holds the header and then every row. It is handed to TryFlushBuff after
            // each row, so whatever that call leaves in it is where the next row continues.
            var sb = new StringBuilder();
            // Every title but the last is followed by a comma, and the last is followed by a
            // newline. That gives 13 cells with no trailing separator, and each row below is built
            // to the same count.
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

            // This is the shared out variable for every TryFlushBuff call in this method. It is
            // yielded only when the call returns true.
            string str;

            // Null and empty input both skip the row loop but still fall through to the final
            // flush, so the header text is still offered to TryFlushBuff. Count() walks the
            // sequence once here and the foreach walks it again, so the source is enumerated
            // twice.
            if (funds != null && funds.Count() > 0)
            {
                foreach (var fund in funds)
                {
                    // In this row only the remark goes through EscapeCsvStr. The account and the
                    // numeric cells are appended as they are.
                    sb.Append(fund.Account).Append(",");
                    sb.Append(WCATSWPF.Common.Helpers.EscapeCsvStr(fund.AccountRemark)).Append(",");
                    // This pattern repeats for each money column. NaN becomes an empty cell (just
                    // the comma); any other value is fixed-point with two decimals, so 1234.5
                    // becomes 1234.50 and 7 becomes 7.00. Infinities are not NaN, so they take the
                    // formatting branch. Either branch appends exactly one comma, so later cells
                    // never shift columns.
                    if (!double.IsNaN(fund.BeginBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.BeginBalance)).Append(",");
                    }
                    else
                    {
                        // The empty cell is only the separator, which keeps the number of cells in
                        // step with the header.
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.CurrentBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.CurrentBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.EnabledBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.EnabledBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // FetchBalance fills cell 6, under the Res_AvailableQuantityCanBeWithdrawn
                    // title.
                    if (!double.IsNaN(fund.FetchBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FetchBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FrozenBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FrozenBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.AccountAsset))
                    {
                        sb.Append(string.Format("{0:f2}", fund.AccountAsset)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // StockMaketValue, FundMaketValue and RepurchaseMaketValue fill cells 9 to 11,
                    // in the same order as their three market value titles.
                    if (!double.IsNaN(fund.StockMaketValue))
                    {
                        sb.Append(string.Format("{0:f2}", fund.StockMaketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FundMaketValue))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FundMaketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.RepurchaseMaketValue))
                    {
                        sb.Append(string.Format("{0:f2}", fund.RepurchaseMaketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // MarketValue fills cell 12, under the Res_ReferenceMarketValue title.
                    if (!double.IsNaN(fund.MarketValue))
                    {
                        sb.Append(string.Format("{0:f2}", fund.MarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The last cell is built differently. The value's default ToString text is
                    // passed to RemoveDot, with no NaN test and no f2 rounding, and the row is
                    // closed with a newline instead of a comma.
                    sb.Append(RemoveDot(fund.IncomeBalance.ToString())).Append("\n");

                    // This is called after every completed row with false. When it returns true,
                    // the text it hands back in str is yielded, and the method pauses here until
                    // the caller asks for more.
                    if (TryFlushBuff(sb, out str, false))
                        yield return str;
                }
            }

            // This final call with true runs once after the loop, including for null or empty
            // input. The true flag is the only difference from the per-row calls; if it returns
            // false, the sequence ends without yielding.
            if (TryFlushBuff(sb, out str, true))
                yield return str;
        }
        /// <summary>
        /// Eight-column export for futures fund rows. Items whose runtime type is
        /// AccountOverseaFutureFundViewModel are passed over; GetOverseaFutureFundCSVData below
        /// writes that type with its own 31-column layout.
        /// </summary>
        public static IEnumerable<string> GetFutureFundCSVData(IEnumerable<AccountFutureFundViewModel> funds)
        {
            var sb = new StringBuilder();
            // The order of these titles fixes the order of the cells appended per row: account,
            // remark, dynamic equity, available fund, position profit, close profit, margin used
            // and order freeze.
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_DynamicEquity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableFund")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossPLOfCurrentPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossPLOfClosingPosition")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarginAmountUsed")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderFreeze")).Append("\n");

            string str;

            // As in the stock export, null or empty input skips the loop but still reaches the
            // final flush.
            if (funds != null && funds.Count() > 0)
            {
                foreach (var fund in funds)
                {
                    // The type test skips the whole row, including its TryFlushBuff call, so a
                    // skipped item adds nothing to the builder and yields nothing.
                    if (!(fund is AccountOverseaFutureFundViewModel))
                    {
                        sb.Append(fund.Account).Append(",");
                        sb.Append(WCATSWPF.Common.Helpers.EscapeCsvStr(fund.AccountRemark)).Append(",");
                        // Dynamic equity uses the same rule as the stock export: NaN gives an
                        // empty cell, any other value gives two decimals, so 5 becomes 5.00.
                        if (!double.IsNaN(fund.DynamicEquity))
                        {
                            sb.Append(string.Format("{0:f2}", fund.DynamicEquity)).Append(",");
                        }
                        else
                        {
                            sb.Append(",");
                        }
                        if (!double.IsNaN(fund.EnabledBalance))
                        {
                            sb.Append(string.Format("{0:f2}", fund.EnabledBalance)).Append(",");
                        }
                        else
                        {
                            sb.Append(",");
                        }
                        // Position profit and close profit bypass the NaN check. Each is RemoveDot
                        // applied to its default text, the same path as the stock export's last
                        // column.
                        sb.Append(RemoveDot(fund.PositionProfit.ToString())).Append(",");
                        sb.Append(RemoveDot(fund.CloseProfit.ToString())).Append(",");
                        if (!double.IsNaN(fund.CurrMargin))
                        {
                            sb.Append(string.Format("{0:f2}", fund.CurrMargin)).Append(",");
                        }
                        else
                        {
                            sb.Append(",");
                        }
                        // This is the last cell. Both branches end the row with a newline, so a
                        // NaN frozen margin still closes the line, with an empty eighth cell.
                        if (!double.IsNaN(fund.FrozenMargin))
                        {
                            sb.Append(string.Format("{0:f2}", fund.FrozenMargin)).Append("\n");
                        }
                        else
                        {
                            sb.Append("\n");
                        }

                        // This per-row flush is reached only for rows that were actually written.
                        if (TryFlushBuff(sb, out str, false))
                            yield return str;
                    }
                }
            }

            // The closing flush with true runs whether or not any futures row passed the type
            // test.
            if (TryFlushBuff(sb, out str, true))
                yield return str;
        }
        /// <summary>
        /// This is the widest layout here, with 31 columns: account, escaped remark, currency, then
        /// 28 numeric cells. Most of them use the NaN and two-decimal rule. EnablePurBalance,
        /// NetBuyAmount, CloseProfit, CurrMargin, UnFrozenBalance, PositionProfit and PreCredit
        /// instead go through RemoveDot on their default text. No type filter is applied, unlike
        /// the domestic futures export.
        /// </summary>
        public static IEnumerable<string> GetOverseaFutureFundCSVData(IEnumerable<AccountOverseaFutureFundViewModel> funds)
        {
            var sb = new StringBuilder();
            // The first title uses Res_FundAccount, not the Res_Account key used by the stock and
            // futures exports. Titles pair with cells only by position, so the thirty-one appends
            // below must keep this order.
            sb.Append(ResourcesHelper.GetResource("Res_FundAccount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CanBeUsedToday")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CanBeWithdrawnToday")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TodayCash")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PresentRightsAndInterests")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TradingCommission")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SettlementFee")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrecnyExchangeFee")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FreezeMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FreezingServiceCharge")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InitialMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MaintenanceMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FloatingSurplus")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EveryStrokeIsFull")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Pingying")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BalanceTheProfitsOneByOne")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OpenBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Royalty")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashWithdraw")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashDeposit")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CapitalAdjustment")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RiskRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_YesterdayCash")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_YesterdayRightsAndInterests")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CanBeUsedYesterday")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_YesterdayBalanceWasNotSettled")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Deposit")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Discount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OriginalDepositAndWithdrawal")).Append("\n");

            string str;

            // Null or empty input skips the loop; the final flush with true still runs.
            if (funds != null && funds.Count() > 0)
            {
                foreach (var fund in funds)
                {
                    sb.Append(fund.Account).Append(",");
                    sb.Append(WCATSWPF.Common.Helpers.EscapeCsvStr(fund.AccountRemark)).Append(",");
                    // Currency is appended with its default string form. The YLGESS export maps
                    // its currency through a resource lookup instead.
                    sb.Append(fund.Currency).Append(",");
                    // This is cell 4 of 31. The blocks from here to Mortgage run in header order,
                    // so adding a column means adding a title and a block at the same position.
                    if (!double.IsNaN(fund.EnabledBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.EnabledBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FetchBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FetchBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // CurrentBalance fills cell 6, under the Res_TodayCash title.
                    if (!double.IsNaN(fund.CurrentBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.CurrentBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.EnablBailBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.EnablBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.Commission))
                    {
                        sb.Append(string.Format("{0:f2}", fund.Commission)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.UsedBailBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.UsedBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.UsedPurBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.UsedPurBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FrozenCash))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FrozenCash)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FrozenCommission))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FrozenCommission)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // BeginBalance and FrozenBalance fill cells 13 and 14, the last two money
                    // cells before the RemoveDot group.
                    if (!double.IsNaN(fund.BeginBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.BeginBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FrozenBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FrozenBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The next five cells in a row skip the NaN check. Each is the default
                    // ToString text passed to RemoveDot, so no f2 rounding is applied to them.
                    sb.Append(RemoveDot(fund.EnablePurBalance.ToString())).Append(",");
                    sb.Append(RemoveDot(fund.NetBuyAmount.ToString())).Append(",");
                    sb.Append(RemoveDot(fund.CloseProfit.ToString())).Append(",");
                    sb.Append(RemoveDot(fund.CurrMargin.ToString())).Append(",");
                    sb.Append(RemoveDot(fund.UnFrozenBalance.ToString())).Append(",");
                    // Credit, Withdraw and Deposit fill cells 20 to 22 under the normal NaN and
                    // two-decimal rule.
                    if (!double.IsNaN(fund.Credit))
                    {
                        sb.Append(string.Format("{0:f2}", fund.Credit)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.Withdraw))
                    {
                        sb.Append(string.Format("{0:f2}", fund.Withdraw)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.Deposit))
                    {
                        sb.Append(string.Format("{0:f2}", fund.Deposit)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // PositionProfit is cell 23 and also takes the RemoveDot path.
                    sb.Append(RemoveDot(fund.PositionProfit.ToString())).Append(",");
                    // DynamicEquity through PreDeposit fill cells 24 to 27, each as an empty cell
                    // on NaN.
                    if (!double.IsNaN(fund.DynamicEquity))
                    {
                        sb.Append(string.Format("{0:f2}", fund.DynamicEquity)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.PreBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.PreBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.PreMargin))
                    {
                        sb.Append(string.Format("{0:f2}", fund.PreMargin)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.PreDeposit))
                    {
                        sb.Append(string.Format("{0:f2}", fund.PreDeposit)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // PreCredit, cell 28, is the last RemoveDot cell in this row.
                    sb.Append(RemoveDot(fund.PreCredit.ToString())).Append(",");
                    if (!double.IsNaN(fund.PreMortgage))
                    {
                        sb.Append(string.Format("{0:f2}", fund.PreMortgage)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.FrozenMargin))
                    {
                        sb.Append(string.Format("{0:f2}", fund.FrozenMargin)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // Mortgage is cell 31 and closes the row with a newline in both branches.
                    if (!double.IsNaN(fund.Mortgage))
                    {
                        sb.Append(string.Format("{0:f2}", fund.Mortgage)).Append("\n");
                    }
                    else
                    {
                        sb.Append("\n");
                    }

                    // This per-row flush is identical to the other exports; a true result yields
                    // str at once.
                    if (TryFlushBuff(sb, out str, false))
                        yield return str;
                }
            }

            // The final flush with true runs after the last oversea row, or straight after the
            // header when there are none.
            if (TryFlushBuff(sb, out str, true))
                yield return str;
        }
        /// <summary>
        /// 19 columns: account, 17 numeric cells and a currency cell. Unlike the other fund exports
        /// there is no remark column, so nothing in the row passes through EscapeCsvStr.
        /// </summary>
        public static IEnumerable<string> GetYLGESSFundCSVData(IEnumerable<AccountYLGESSFundViewModel> funds)
        {
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_AccountNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CurrentBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableBalance")).Append(",");
            // Several titles in this header are literal Chinese strings, not resource keys. They
            // do not pass through ResourcesHelper, so they stay the same whatever it returns for
            // the keyed titles.
            sb.Append("可提余额").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FloatingProfitAndLoss")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_PurchaseAmount_MaiRuJinE")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SalesAmount_MaiChuJinE")).Append(",");
            sb.Append("交易冻结资金").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_InitialMargin")).Append(",");
            sb.Append("开户保证金").Append(",");
            sb.Append("提货保证金").Append(",");
            sb.Append("仓储费保证金").Append(",");
            sb.Append("铂金冻结资金").Append(",");
            sb.Append("白银货款资金").Append(",");
            sb.Append("远期浮亏冻结").Append(",");
            sb.Append("交易费用").Append(",");
            sb.Append("当日入金").Append(",");
            sb.Append("当日出金").Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append("\n");

            string str;

            // Null or empty input skips the loop and goes straight to the final flush.
            if (funds != null && funds.Count() > 0)
            {
                foreach (var fund in funds)
                {
                    // Account fills cell 1. The blocks below fill cells 2 to 18 in header order,
                    // and currency fills cell 19.
                    sb.Append(fund.Account).Append(",");
                    if (!double.IsNaN(fund.CurrentBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.CurrentBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.EnabledBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.EnabledBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.fetchBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.fetchBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // marketPrice fills cell 5, under the Res_FloatingProfitAndLoss title. Cells
                    // are bound to titles only by their place in the sequence.
                    if (!double.IsNaN(fund.marketPrice))
                    {
                        sb.Append(string.Format("{0:f2}", fund.marketPrice)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // preBalance and preMargin fill cells 6 and 7, under the purchase and sale
                    // amount titles.
                    if (!double.IsNaN(fund.preBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.preBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.preMargin))
                    {
                        sb.Append(string.Format("{0:f2}", fund.preMargin)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.frozenBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.frozenBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.mortgage))
                    {
                        sb.Append(string.Format("{0:f2}", fund.mortgage)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.optionCloseProfile))
                    {
                        sb.Append(string.Format("{0:f2}", fund.optionCloseProfile)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // enableBailBalance fills cell 11, under the first of the literal margin
                    // titles.
                    if (!double.IsNaN(fund.enableBailBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.enableBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.usedBailBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.usedBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.usedPurBalance))
                    {
                        sb.Append(string.Format("{0:f2}", fund.usedPurBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // enablePurBalace fills cell 14.
                    if (!double.IsNaN(fund.enablePurBalace))
                    {
                        sb.Append(string.Format("{0:f2}", fund.enablePurBalace)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.frozenCash))
                    {
                        sb.Append(string.Format("{0:f2}", fund.frozenCash)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.commission))
                    {
                        sb.Append(string.Format("{0:f2}", fund.commission)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(fund.deposit))
                    {
                        sb.Append(string.Format("{0:f2}", fund.deposit)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // withdraw fills cell 18, the last numeric cell. It still ends with a comma
                    // because the currency cell follows.
                    if (!double.IsNaN(fund.withdraw))
                    {
                        sb.Append(string.Format("{0:f2}", fund.withdraw)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The currency goes through Helper.WHelper.CurrencyToUIKey, and the result is
                    // used as a key for ResourcesHelper.GetResource, the same lookup the keyed
                    // header titles use. The row then ends with a newline. This cell has no NaN
                    // test because it is not formatted as a number.
                    sb.Append(ResourcesHelper.GetResource(Helper.WHelper.CurrencyToUIKey(fund.Currency))).Append("\n");

                    // This is the per-row flush with false; a returned string is yielded before
                    // the next fund is read.
                    if (TryFlushBuff(sb, out str, false))
                        yield return str;
                }
            }

            // The closing flush with true runs once after all YLGESS fund rows.
            if (TryFlushBuff(sb, out str, true))
                yield return str;
        }
        /// <summary>
        /// 23 columns: full symbol, symbol name and 21 numeric cells. Every numeric cell uses the
        /// NaN and two-decimal rule, so volume and quantity cells also show two decimals; for
        /// example, a position of 3 is written as 3.00.
        /// </summary>
        public static IEnumerable<string> GetYLGESSPositionCSVData(IEnumerable<AccountYLGESSPositionViewModel> positions)
        {
            var sb = new StringBuilder();
            // Only the Code and Name titles go through ResourcesHelper. The remaining 21 titles
            // are literal strings.
            sb.Append(ResourcesHelper.GetResource("Res_Code")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Name")).Append(",");
            sb.Append("当前多仓").Append(",");
            sb.Append("当前空仓").Append(",");
            sb.Append("可用多仓").Append(",");
            sb.Append("可用空仓").Append(",");
            sb.Append("当日开多仓").Append(",");
            sb.Append("当日开空仓").Append(",");
            sb.Append("当日平多仓").Append(",");
            sb.Append("当日平空仓").Append(",");
            sb.Append("当日交割多仓").Append(",");
            sb.Append("当日交割空仓").Append(",");
            sb.Append("当日平多仓冻结").Append(",");
            sb.Append("当日平空仓冻结").Append(",");
            sb.Append("当日交割多仓冻结").Append(",");
            sb.Append("多头开仓均价").Append(",");
            sb.Append("空头开仓均价").Append(",");
            sb.Append("多头持仓均价").Append(",");
            sb.Append("空头持仓均价").Append(",");
            sb.Append("多头持仓保证金").Append(",");
            sb.Append("空头持仓保证金").Append(",");
            sb.Append("上日结算价").Append(",");
            sb.Append("当日结算价").Append("\n");

            string str;

            // Null or empty positions skip the loop but still reach the final flush after it.
            if (positions != null && positions.Count() > 0)
            {
                foreach (var position in positions)
                {
                    // SymbolFull and SymbolName are the only text cells; every later cell is
                    // numeric.
                    sb.Append(position.SymbolFull).Append(",");
                    sb.Append(position.SymbolName).Append(",");
                    // ydPosition fills cell 3, under the first literal title. The 21 blocks that
                    // follow map to titles 3 to 23 strictly by order, so moving one block shifts
                    // every later cell under a different title.
                    if (!double.IsNaN(position.ydPosition))
                    {
                        sb.Append(string.Format("{0:f2}", position.ydPosition)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.longFrozen))
                    {
                        sb.Append(string.Format("{0:f2}", position.longFrozen)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.shortFrozen))
                    {
                        sb.Append(string.Format("{0:f2}", position.shortFrozen)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.useMargin))
                    {
                        sb.Append(string.Format("{0:f2}", position.useMargin)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // positionCost fills cell 7, under the first closing-position title.
                    if (!double.IsNaN(position.positionCost))
                    {
                        sb.Append(string.Format("{0:f2}", position.positionCost)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.todayPosition))
                    {
                        sb.Append(string.Format("{0:f2}", position.todayPosition)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.closeProfit))
                    {
                        sb.Append(string.Format("{0:f2}", position.closeProfit)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.openVolume))
                    {
                        sb.Append(string.Format("{0:f2}", position.openVolume)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.openAmount))
                    {
                        sb.Append(string.Format("{0:f2}", position.openAmount)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.closeVolume))
                    {
                        sb.Append(string.Format("{0:f2}", position.closeVolume)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.closeAmount))
                    {
                        sb.Append(string.Format("{0:f2}", position.closeAmount)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // closeProfitByDate and closeProfitByTrade fill cells 14 and 15, under the two
                    // freeze titles that follow the delivery titles.
                    if (!double.IsNaN(position.closeProfitByDate))
                    {
                        sb.Append(string.Format("{0:f2}", position.closeProfitByDate)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.closeProfitByTrade))
                    {
                        sb.Append(string.Format("{0:f2}", position.closeProfitByTrade)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.realOpenQty))
                    {
                        sb.Append(string.Format("{0:f2}", position.realOpenQty)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.realDropQty))
                    {
                        sb.Append(string.Format("{0:f2}", position.realDropQty)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.entrustDropQty))
                    {
                        sb.Append(string.Format("{0:f2}", position.entrustDropQty)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // openAvgPrice fills cell 19, under the title for the average price of held
                    // long positions.
                    if (!double.IsNaN(position.openAvgPrice))
                    {
                        sb.Append(string.Format("{0:f2}", position.openAvgPrice)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.buyAvgQty))
                    {
                        sb.Append(string.Format("{0:f2}", position.buyAvgQty)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.avgIncomeBalance))
                    {
                        sb.Append(string.Format("{0:f2}", position.avgIncomeBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(position.exerciseIncome))
                    {
                        sb.Append(string.Format("{0:f2}", position.exerciseIncome)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // dutyUsedBail is cell 23 and ends the row with a newline whichever branch
                    // runs.
                    if (!double.IsNaN(position.dutyUsedBail))
                    {
                        sb.Append(string.Format("{0:f2}", position.dutyUsedBail)).Append("\n");
                    }
                    else
                    {
                        sb.Append("\n");
                    }
                    // This per-row flush with false hands back any text TryFlushBuff releases
                    // before the next position is read.
                    if (TryFlushBuff(sb, out str, false))
                        yield return str;
                }
            }

            // The final flush with true ends the position export, including when positions is null
            // or empty.
            if (TryFlushBuff(sb, out str, true))
                yield return str;
        }
    }
}
