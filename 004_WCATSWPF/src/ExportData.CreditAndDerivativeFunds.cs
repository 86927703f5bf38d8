/*
 * Five methods turn collections of fund view models into CSV text, each written as a lazy iterator
 * that yields the text in chunks. Each one appends header captions to a single StringBuilder and
 * then appends one line per fund. Numbers are formatted as fixed two-decimal values or
 * percentages, and a NaN value becomes either an empty cell or the text "--". After every line the
 * buffer is offered to TryFlushBuff with false, and one final call with true runs after the loop
 * whether or not any rows were written. Because these are iterators, nothing is built until the
 * result is enumerated, and each new enumeration starts over with a fresh buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Helper;
using WCATSWPF.Common;

namespace WCATSWPF
{
    public static partial class ExportData
    {

        /// <summary>
        /// Writes 40 header captions, and each fund row writes 40 values in the same order, so the
        /// two lists must change together. The last value of a row is closed by a newline instead
        /// of a comma. Like the other methods here, the body is an iterator: resource lookups and
        /// formatting happen only while the caller enumerates the result.
        /// </summary>
        public static IEnumerable<string> GetCreditFundCSVData(IEnumerable<AccountCreditFundViewModel> funds)
        {
            // The header and every row go into this one builder, so the header reaches the caller
            // through the same TryFlushBuff calls as the data rows.
            StringBuilder sb = new StringBuilder();
            // Captions come from ResourcesHelper.GetResource at the moment enumeration runs, not
            // when the method is called, so they follow whatever resource set is active at that
            // time.
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashAssets")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CollateralAssets")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalAmountOfLiabilities")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MaintenanceGuaranteeRatio")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_CashWithdrawal")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_UsedMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundCanBeUsedForPurchasingCollateral")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundCanBeUsedForPurchasingMarginFinancingProducts")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalAsset")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NetAssets")).Append(",");
            // From here on the captions are literal text passed straight to Append instead of
            // resource keys, so they are written the same way whichever resource set is active.
            sb.Append("融资合约金额").Append(", ");
            sb.Append("融资合约费用").Append(",");
            sb.Append("融资合约利息").Append(",");
            sb.Append("融券合约金额").Append(",");
            sb.Append("融券合约费用").Append(",");
            sb.Append("融券合约利息").Append(",");
            sb.Append("融资最高额度").Append(",");
            sb.Append("融资可用额度").Append(",");
            sb.Append("融资已用额度").Append(",");
            sb.Append("融资已用保证金额").Append(",");
            sb.Append("融资市值").Append(",");
            sb.Append("融资合约盈亏").Append(",");
            sb.Append("融券最高额度").Append(",");
            sb.Append("融券可用额度").Append(",");
            sb.Append("融券已用额度").Append(",");
            sb.Append("融券已用保证金额").Append(",");
            sb.Append("融券市值").Append(",");
            sb.Append("融券合约盈亏").Append(",");
            sb.Append("融券卖出所得剩余金额").Append(",");
            sb.Append("融券卖出所得总额").Append(",");
            sb.Append("应还约定费用").Append(",");
            sb.Append("其他负债合约金额").Append(",");
            sb.Append("其他负债合约利息").Append(",");
            sb.Append("科创板净持仓集中度").Append(",");
            sb.Append("双创板净持仓集中度").Append(",");
            // The last caption ends the header line with a newline instead of a comma, which
            // matches how each row ends with its last ratio field.
            sb.Append("特定板块净持仓集中度").Append("\n");

            // A null or empty input skips the loop, and the header stays in the buffer for the
            // final flush below. Count() serves only as an emptiness test here.
            if (funds != null && funds.Count() > 0)
            {
                // Declared once outside the loop and reused as the out target of every per-row
                // flush.
                string flush;
                foreach (var f in funds)
                {
                    // The account is appended as it is, while the remark goes through
                    // Helpers.EscapeCsvStr, so only the remark is escaped in this row.
                    sb.Append(f.Account).Append(",");
                    sb.Append(Helpers.EscapeCsvStr(f.AccountRemark)).Append(",");
                    // Every numeric field follows one pattern. A NaN value writes only the comma,
                    // which leaves an empty cell so the later columns don't shift left. Any other
                    // value is formatted with f2, fixed two decimals using the current culture's
                    // separator, so 1234.5 becomes 1234.50 and 3 becomes 3.00.
                    if (!double.IsNaN(f.CashAsset))
                    {
                        sb.Append(string.Format("{0:f2}", f.CashAsset)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.MarketValue))
                    {
                        sb.Append(string.Format("{0:f2}", f.MarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.GaranteeAsset))
                    {
                        sb.Append(string.Format("{0:f2}", f.GaranteeAsset)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Debt))
                    {
                        sb.Append(string.Format("{0:f2}", f.Debt)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The ratio uses p2, which multiplies by 100 and adds the culture's percent
                    // sign, so 1.5 becomes 150.00 with a percent sign. That text is then passed
                    // through RemoveDot before it is written.
                    if (!double.IsNaN(f.GarenteeRatio))
                    {
                        sb.Append(RemoveDot(string.Format("{0:p2}", f.GarenteeRatio))).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Fetchable))
                    {
                        sb.Append(string.Format("{0:f2}", f.Fetchable)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.EnabledMargin))
                    {
                        sb.Append(string.Format("{0:f2}", f.EnabledMargin)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.UsedMargin))
                    {
                        sb.Append(string.Format("{0:f2}", f.UsedMargin)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // MDBPKYZJ and then MRZBDKYZJ fill the two purchasing-fund captions, in header
                    // order.
                    if (!double.IsNaN(f.MDBPKYZJ))
                    {
                        sb.Append(string.Format("{0:f2}", f.MDBPKYZJ)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.MRZBDKYZJ))
                    {
                        sb.Append(string.Format("{0:f2}", f.MRZBDKYZJ)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.TotalAsset))
                    {
                        sb.Append(string.Format("{0:f2}", f.TotalAsset)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.NetAsset))
                    {
                        sb.Append(string.Format("{0:f2}", f.NetAsset)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // From here the values line up with the literal captions, starting with
                    // RZCompactBalance under the first literal caption. The three RZ compact
                    // fields come first, then the three RQ ones.
                    if (!double.IsNaN(f.RZCompactBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZCompactBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZCompactFare))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZCompactFare)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZCompactInterest))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZCompactInterest)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQCompactBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQCompactBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQCompactFare))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQCompactFare)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQCompactInterest))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQCompactInterest)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // Six RZ quota fields follow: max, enable, used quota, used bail, market value
                    // and income, under the first group of six quota captions.
                    if (!double.IsNaN(f.RZMaxQuota))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZMaxQuota)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZEnableQuota))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZEnableQuota)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZUsedQuota))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZUsedQuota)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZUsedBail))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZUsedBail)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZMarketValue))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZMarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RZIncome))
                    {
                        sb.Append(string.Format("{0:f2}", f.RZIncome)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }

                    // The RQ group repeats the RZ order field for field, so it lines up with the
                    // second group of six quota captions.
                    if (!double.IsNaN(f.RQMaxQuota))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQMaxQuota)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQEnableQuota))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQEnableQuota)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQUsedQuota))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQUsedQuota)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQUsedBail))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQUsedBail)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQMarketValue))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQMarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.RQIncome))
                    {
                        sb.Append(string.Format("{0:f2}", f.RQIncome)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The five fields from here to the other-compact interest map one to one onto
                    // the remaining literal amount captions.
                    if (!double.IsNaN(f.Slo_Surplus_Balance))
                    {
                        sb.Append(string.Format("{0:f2}", f.Slo_Surplus_Balance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Slo_sell_balance))
                    {
                        sb.Append(string.Format("{0:f2}", f.Slo_sell_balance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Refcost_fare))
                    {
                        sb.Append(string.Format("{0:f2}", f.Refcost_fare)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Other_compact_balance))
                    {
                        sb.Append(string.Format("{0:f2}", f.Other_compact_balance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Other_compact_interest))
                    {
                        sb.Append(string.Format("{0:f2}", f.Other_compact_interest)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The three concentration ratios are handled like the guarantee ratio: p2
                    // formatting, then RemoveDot.
                    if (!double.IsNaN(f.Stib_client_net_conc_ratio))
                    {
                        sb.Append(RemoveDot(string.Format("{0:p2}", f.Stib_client_net_conc_ratio))).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.Stib_gem_net_conc_ratio))
                    {
                        sb.Append(RemoveDot(string.Format("{0:p2}", f.Stib_gem_net_conc_ratio))).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The last field writes a newline in both branches instead of a comma. A NaN
                    // here still ends the row, so the next fund begins on its own line.
                    if (!double.IsNaN(f.Special_net_conc_ratio))
                    {
                        sb.Append(RemoveDot(string.Format("{0:p2}", f.Special_net_conc_ratio))).Append("\n");
                    }
                    else
                    {
                        sb.Append("\n");
                    }
                    // After each row the buffer goes to TryFlushBuff with false. Only when that
                    // call returns true is its out string yielded, so one chunk the caller
                    // receives may hold the header, several rows, or both.
                    if (TryFlushBuff(sb, out flush, false))
                    {
                        yield return flush;
                    }
                }
            }
            // The final call passes true and runs whether or not the loop ran. For null or empty
            // input this is the only point where anything can be yielded.
            string flush2;
            if (TryFlushBuff(sb, out flush2, true))
            {
                yield return flush2;
            }
        }


        /// <summary>
        /// Follows the same path as the credit export: twelve captions, all taken from resources,
        /// then for each fund the account, the escaped remark and ten numeric fields. Unlike the
        /// credit rows, every value here, the last one included, is followed by a comma, and a
        /// separate newline closes the line.
        /// </summary>
        public static IEnumerable<string> GetOptionFundCSVData(IEnumerable<AccountOptionFundViewModel> funds)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Remarks")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ClientTotalEquity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalFundAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_AvailableFund")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FrozenFund")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FundCanBeWithdrawn")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_UsedMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MarginRiskLevel")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RealTimeMargin")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_RealTimeRiskLevel")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_FloatingMarketValueOfCurrentPosition")).Append("\n");

            // A null or empty input leaves only the header for the final flush.
            if (funds != null && funds.Count() > 0)
            {
                // Reused out target for each per-row flush.
                string flush;
                foreach (var f in funds)
                {
                    sb.Append(f.Account).Append(",");
                    sb.Append(Helpers.EscapeCsvStr(f.AccountRemark)).Append(",");
                    // Numeric fields use the same rule as the credit rows: NaN writes a bare comma
                    // and leaves an empty cell, while any other value is written with f2.
                    if (!double.IsNaN(f.TotalEquity))
                    {
                        sb.Append(string.Format("{0:f2}", f.TotalEquity)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.TotalBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.TotalBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.EnabledBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.EnabledBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.FrozenBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.FrozenBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.FetchBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.FetchBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // UsedBailBalance fills the used-margin caption, the sixth caption in header
                    // order.
                    if (!double.IsNaN(f.UsedBailBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.UsedBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // Risk levels use p4: four decimals after scaling by 100, so 0.123456 becomes
                    // 12.3456 followed by the percent sign. The text is then passed through
                    // RemoveDot.
                    if (!double.IsNaN(f.MarginRiskPercent))
                    {
                        sb.Append(RemoveDot(string.Format("{0:p4}", f.MarginRiskPercent))).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The real-time margin caption takes EnableBailBalance, and the real-time risk
                    // level after it takes CurrentMarginRiskPercent, also formatted with p4.
                    if (!double.IsNaN(f.EnableBailBalance))
                    {
                        sb.Append(string.Format("{0:f2}", f.EnableBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.CurrentMarginRiskPercent))
                    {
                        sb.Append(RemoveDot(string.Format("{0:p4}", f.CurrentMarginRiskPercent))).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    if (!double.IsNaN(f.PositionMarketValue))
                    {
                        sb.Append(string.Format("{0:f2}", f.PositionMarketValue)).Append(",");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    // The row ends here, after the last value's comma, and is then offered to
                    // TryFlushBuff with false as in the credit export.
                    sb.Append("\n");
                    if (TryFlushBuff(sb, out flush, false))
                    {
                        yield return flush;
                    }
                }
            }
            // The final flush with true runs even when no rows were added.
            string flush2;
            if (TryFlushBuff(sb, out flush2, true))
            {
                yield return flush2;
            }
        }
        /// <summary>
        /// Writes one line per fund with the account under the contract-number caption, a currency,
        /// and three balances. Unlike the credit and option exports, a NaN becomes the text "--"
        /// instead of an empty cell, and each number in its cell starts with a tab character.
        /// </summary>
        public static IEnumerable<string> GetEQDFundCSVData(IEnumerable<AccountEQDFundViewModel> funds)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Balance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LongBalance")).Append(",");
            // The trailing comma before the newline gives the header an empty last field. The rows
            // match this, since each of them also ends with a comma before its newline.
            sb.Append(ResourcesHelper.GetResource("Res_ShortBalance")).Append(",").Append("\n");
            if (funds != null && funds.Count() > 0)
            {
                string flush;
                foreach (var f in funds)
                {
                    // The account is written without escaping.
                    sb.Append(f.Account).Append(",");
                    // CurrencyToUIKey turns the raw currency into a resource key. When it gives
                    // null, empty or whitespace, the raw currency text is written instead, so a
                    // currency with no key still shows its code. Otherwise the key is resolved
                    // through GetResource.
                    if (WHelper.CurrencyToUIKey(f.Currency).IsNullOrEmptyOrWhiteSpace())
                    {
                        sb.Append(f.Currency).Append(",");
                    }
                    else
                    {
                        sb.Append(ResourcesHelper.GetResource(WHelper.CurrencyToUIKey(f.Currency))).Append(",");
                    }
                    // The Balance caption takes CurrentBalance. The value is written as a tab
                    // followed by the f2 number, so 250 becomes a tab and 250.00, and NaN becomes
                    // "--" so the cell is never empty.
                    if (!double.IsNaN(f.CurrentBalance))
                    {
                        sb.Append(string.Format("\t{0:f2}", f.CurrentBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    // The long-balance caption is filled from EnableBailBalance, and the
                    // short-balance caption that follows from UsedBailBalance.
                    if (!double.IsNaN(f.EnableBailBalance))
                    {
                        sb.Append(string.Format("\t{0:f2}", f.EnableBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.UsedBailBalance))
                    {
                        sb.Append(string.Format("\t{0:f2}", f.UsedBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    // The newline comes after the last value's comma, so each row keeps the same
                    // empty last field as the header.
                    sb.Append("\n");
                    // Offers the buffer to TryFlushBuff with false after every row and yields only
                    // when the call returns true.
                    if (TryFlushBuff(sb, out flush, false))
                    {
                        yield return flush;
                    }
                }
            }
            // The final flush runs whether or not any fund was written.
            string flush2;
            if (TryFlushBuff(sb, out flush2, true))
            {
                yield return flush2;
            }
        }

        /// <summary>
        /// The compiler picks this overload when the elements are typed as FundBaseViewModel. It
        /// adds an account-type column in front and fills the balance column from EnabledBalance
        /// instead of CurrentBalance. The currency fallback, the tab prefix, "--" for NaN and the
        /// flushing all work as in the overload above.
        /// </summary>
        public static IEnumerable<string> GetEQDFundCSVData(IEnumerable<FundBaseViewModel> funds)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ContractNo")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Balance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_LongBalance")).Append(",");
            // As above, the header ends with a trailing comma, which matches the comma that closes
            // each row's last value.
            sb.Append(ResourcesHelper.GetResource("Res_ShortBalance")).Append(",").Append("\n");
            if (funds != null && funds.Count() > 0)
            {
                string flush;
                foreach (var f in funds)
                {
                    // Account type and account are both written as they are, without escaping.
                    sb.Append(f.AccountType).Append(",");
                    sb.Append(f.Account).Append(",");
                    // A currency whose key comes back null, empty or whitespace is written raw.
                    // Otherwise its key is looked up.
                    if (WHelper.CurrencyToUIKey(f.Currency).IsNullOrEmptyOrWhiteSpace())
                    {
                        sb.Append(f.Currency).Append(",");
                    }
                    else
                    {
                        sb.Append(ResourcesHelper.GetResource(WHelper.CurrencyToUIKey(f.Currency))).Append(",");
                    }
                    // The balance column reads EnabledBalance here: a tab and then the f2 value,
                    // or "--" for NaN.
                    if (!double.IsNaN(f.EnabledBalance))
                    {
                        sb.Append(string.Format("\t{0:f2}", f.EnabledBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    // Long and short balances come from EnableBailBalance and UsedBailBalance, the
                    // same as in the first overload.
                    if (!double.IsNaN(f.EnableBailBalance))
                    {
                        sb.Append(string.Format("\t{0:f2}", f.EnableBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.UsedBailBalance))
                    {
                        sb.Append(string.Format("\t{0:f2}", f.UsedBailBalance)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    sb.Append("\n");
                    // A per-row flush with false, yielded only when TryFlushBuff returns true.
                    if (TryFlushBuff(sb, out flush, false))
                    {
                        yield return flush;
                    }
                }
            }
            string flush2;
            // The final flush with true runs even for null or empty input.
            if (TryFlushBuff(sb, out flush2, true))
            {
                yield return flush2;
            }
        }

        /// <summary>
        /// Writes account type, account and currency, then eight M and E pairs: init, frozen,
        /// change, available, settle, profit, total asset and market value, one pair for each pair
        /// of captions. Each figure is read through its Value member and written with f2 and no tab
        /// prefix, and NaN becomes "--".
        /// </summary>
        public static IEnumerable<string> GetSWAPFundCSVData(IEnumerable<AccountSWAPFundViewModel> funds)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_AccountType")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Account")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_Currency")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MInitBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EInitBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MFrozenBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EFrozenBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MChangeBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EChangeBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MFundAvl")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EFundAvl")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MSettleBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ESettleBalance")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MProfit")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_EProfit")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MTotalAsset")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ETotalAsset")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_MMarketValue")).Append(",");
            // The trailing comma before the newline matches the comma each row writes after its
            // last value.
            sb.Append(ResourcesHelper.GetResource("Res_EMarketValue")).Append(",").Append("\n");
            if (funds != null && funds.Count() > 0)
            {
                string flush;
                foreach (var f in funds)
                {
                    sb.Append(f.AccountType).Append(",");
                    sb.Append(f.Account).Append(",");
                    // There is no fallback for the currency here, unlike the EQD exports. The key
                    // from CurrencyToUIKey is always passed to GetResource, so what appears for a
                    // currency with no mapping is whatever that lookup returns.
                    sb.Append(ResourcesHelper.GetResource(WHelper.CurrencyToUIKey(f.Currency))).Append(",");
                    // M and E figures alternate in the same order as their captions, so 1000 in
                    // MInitBalance is written as 1000.00 under the first M caption. Moving a
                    // column means moving its caption and its partner together.
                    if (!double.IsNaN(f.MInitBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MInitBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.EInitBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.EInitBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.MFrozenBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MFrozenBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.EFrozenBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.EFrozenBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.MChangeBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MChangeBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.EChangeBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.EChangeBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.MFundAvl.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MFundAvl.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.EFundAvl.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.EFundAvl.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.MSettleBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MSettleBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.ESettleBalance.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.ESettleBalance.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    // The profit pair keeps the same M-then-E order as the pairs before it.
                    if (!double.IsNaN(f.MProfit.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MProfit.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.EProfit.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.EProfit.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.MTotalAsset.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MTotalAsset.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.ETotalAsset.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.ETotalAsset.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.MMarketValue.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.MMarketValue.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    if (!double.IsNaN(f.EMarketValue.Value))
                    {
                        sb.Append(string.Format("{0:f2}", f.EMarketValue.Value)).Append(",");
                    }
                    else
                    {
                        sb.Append("--").Append(",");
                    }
                    // The newline follows the last value's comma, as in the header.
                    sb.Append("\n");
                    // A per-row flush with false, yielded only when TryFlushBuff returns true.
                    if (TryFlushBuff(sb, out flush, false))
                    {
                        yield return flush;
                    }
                }
            }
            string flush2;
            // The final flush with true hands over whatever TryFlushBuff produces at the end, even
            // when the loop never ran.
            if (TryFlushBuff(sb, out flush2, true))
            {
                yield return flush2;
            }
        }
    }
}
