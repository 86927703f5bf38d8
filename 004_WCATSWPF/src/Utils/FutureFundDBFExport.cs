/*
 * Fills a DBF row from an AccountFutureFundViewModel. The four identity columns are written as
 * given. Equity, enabled balance, current margin and frozen margin are written with two decimals,
 * or "--" for NaN. The two profit columns use their default ToString text with commas removed.
 */
using System;
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    public class FutureFundDBFExport : DBFFileRW<AccountFutureFundViewModel>
    {
        public FutureFundDBFExport(string dbfFilePath)
            : base(dbfFilePath, 8)
        {
        }

        protected override void ToRecord(AccountFutureFundViewModel futureFund)
        {
            SetField((uint)DBFFutureFundIdx.AcccountNo, futureFund.Account);
            SetField((uint)DBFFutureFundIdx.AccountType, futureFund.AccountType);
            SetField((uint)DBFFutureFundIdx.AccountComment,futureFund.AccountRemark);
            SetField((uint)DBFFutureFundIdx.AcccountCurrency, futureFund.Currency);
            if (!double.IsNaN(futureFund.DynamicEquity))
                SetField((uint)DBFFutureFundIdx.DynamicEquity, futureFund.DynamicEquity.ToString("f2"));
            else
                SetField((uint)DBFFutureFundIdx.DynamicEquity, "--");
            if (!double.IsNaN(futureFund.EnabledBalance))
                SetField((uint)DBFFutureFundIdx.EnabledBalance, futureFund.EnabledBalance.ToString("f2"));
            else
                SetField((uint)DBFFutureFundIdx.EnabledBalance, "--");
            // These profit columns get no NaN check and no fixed decimal count; RemoveDot only
            // strips commas, so "1,234.5" becomes "1234.5".
            SetField((uint)DBFFutureFundIdx.PositionProfit, RemoveDot(futureFund.PositionProfit.ToString()));
            SetField((uint)DBFFutureFundIdx.CloseProfit, RemoveDot(futureFund.CloseProfit.ToString()));
            if (!double.IsNaN(futureFund.CurrMargin))
                SetField((uint)DBFFutureFundIdx.CurrMargin, futureFund.CurrMargin.ToString("f2"));
            else
                SetField((uint)DBFFutureFundIdx.CurrMargin, "--");
            if (!double.IsNaN(futureFund.FrozenMargin))
                SetField((uint)DBFFutureFundIdx.FrozenMargin, futureFund.FrozenMargin.ToString("f2"));
            else
                SetField((uint)DBFFutureFundIdx.FrozenMargin, "--");
        }

        /// <summary>
        /// Returns an empty string for null or empty input; otherwise returns the text with every
        /// comma removed.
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
