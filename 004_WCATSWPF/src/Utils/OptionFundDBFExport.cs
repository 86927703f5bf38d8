/*
 * Fills a DBF row from an AccountOptionFundViewModel by DBFOptionFundIdx. Every numeric column is
 * checked for NaN and written as "--" in that case. Balances and market value use two decimals.
 * The two margin risk ratios use a four-decimal percentage with commas stripped.
 */
using System;
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    public class OptionFundDBFExport : DBFFileRW<AccountOptionFundViewModel>
    {
        public OptionFundDBFExport(string dbfFilePath)
            : base(dbfFilePath, 8)
        {
        }

        protected override void ToRecord(AccountOptionFundViewModel optionFund)
        {
            SetField((uint)DBFOptionFundIdx.AcccountNo, optionFund.Account);
            SetField((uint)DBFOptionFundIdx.AccountType, optionFund.AccountType);
            SetField((uint)DBFOptionFundIdx.AccountComment,optionFund.AccountRemark);
            SetField((uint)DBFOptionFundIdx.AcccountCurrency, optionFund.Currency);
            // A TotalEquity of 10000 is written as "10000.00". The "f2" format adds no group
            // separators, so these columns need no RemoveDot.
            if (!double.IsNaN(optionFund.TotalEquity))
                SetField((uint)DBFOptionFundIdx.TotalEquity, optionFund.TotalEquity.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.TotalEquity, "--");
            if (!double.IsNaN(optionFund.TotalBalance))
                SetField((uint)DBFOptionFundIdx.TotalBalance, optionFund.TotalBalance.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.TotalBalance, "--");
            if (!double.IsNaN(optionFund.EnabledBalance))
                SetField((uint)DBFOptionFundIdx.EnabledBalance, optionFund.EnabledBalance.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.EnabledBalance, "--");
            if (!double.IsNaN(optionFund.FrozenBalance))
                SetField((uint)DBFOptionFundIdx.FrozenBalance, optionFund.FrozenBalance.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.FrozenBalance, "--");
            if (!double.IsNaN(optionFund.FetchBalance))
                SetField((uint)DBFOptionFundIdx.FetchBalance, optionFund.FetchBalance.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.FetchBalance, "--");
            if (!double.IsNaN(optionFund.UsedBailBalance))
                SetField((uint)DBFOptionFundIdx.UsedBailBalance, optionFund.UsedBailBalance.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.UsedBailBalance, "--");
            // With "p4" a ratio is multiplied by 100 and given four decimals plus the culture's
            // percent sign, so 0.123456 becomes 12.3456 with the sign. A ratio of 12.5 gives
            // "1,250.0000", which RemoveDot turns into "1250.0000".
            if (!double.IsNaN(optionFund.MarginRiskPercent))//MarginRiskPercent
                SetField((uint)DBFOptionFundIdx.MarginRiskPercent, RemoveDot(optionFund.MarginRiskPercent.ToString("p4")));
            else
                SetField((uint)DBFOptionFundIdx.MarginRiskPercent, "--");
            if (!double.IsNaN(optionFund.EnableBailBalance))
                SetField((uint)DBFOptionFundIdx.EnableBailBalance, optionFund.EnableBailBalance.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.EnableBailBalance, "--");
            // CurrentMarginRiskPercent feeds the CurrMarginRiskPercent column with the same
            // four-decimal percent handling.
            if (!double.IsNaN(optionFund.CurrentMarginRiskPercent))// CurrMarginRiskPercent
                SetField((uint)DBFOptionFundIdx.CurrMarginRiskPercent, RemoveDot(optionFund.CurrentMarginRiskPercent.ToString("p4")));
            else
                SetField((uint)DBFOptionFundIdx.CurrMarginRiskPercent, "--");
            if (!double.IsNaN(optionFund.PositionMarketValue))
                SetField((uint)DBFOptionFundIdx.PositionMarketValue, optionFund.PositionMarketValue.ToString("f2"));
            else
                SetField((uint)DBFOptionFundIdx.PositionMarketValue, "--");
        }

        /// <summary>
        /// Used only for the percent columns, where "p4" may insert group separators; null or empty
        /// input gives an empty string.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }
    }
}
