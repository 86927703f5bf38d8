/*
 * Turns one AccountCreditFundViewModel into a row of a DBF file through the DBFFileRW base, whose
 * SetField writes each column by its index from DBFCreditFundBaseIdx or DBFCreditFundAllIdx. Text
 * columns are copied as they are. Each numeric column is formatted as fixed-point with two
 * decimals, or as a percentage with commas removed. A NaN value becomes "--" so a column never
 * shows "NaN". A flag chosen at construction adds the RZ, RQ and other contract columns to every
 * row the exporter writes.
 */
using System;
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 融资融券账户信息导出DBF文件
    /// </summary>
    public class CreditFundDBFExport : DBFFileRW<AccountCreditFundViewModel>
    {
        /// <summary>
        /// Fixed at construction and read by ToRecord for every record, so all rows from one
        /// exporter carry the same column set; false writes only the base columns.
        /// </summary>
        private bool _isOutputAllCreditFundField = false;

        /// <param name="isOutputAllCreditFundField">是否扩展融资融券的字段集</param>
        public CreditFundDBFExport(string dbfFilePath, bool isOutputAllCreditFundField = false)
            : base(dbfFilePath, 8)
        {
            _isOutputAllCreditFundField = isOutputAllCreditFundField;
        }

        /// <summary>
        /// Reports the flag given to the constructor, so callers can tell whether this exporter
        /// writes the extended columns.
        /// </summary>
        public bool GetOutputAllCreditFundFieldStatus()
        {
            return _isOutputAllCreditFundField;
        }

        /// <summary>
        /// Fills the columns of one record through SetField. The four identity columns are copied
        /// as strings. Every numeric value goes through the same NaN test: CashAsset 1234.5 becomes
        /// "1234.50", while NaN becomes "--".
        /// </summary>
        protected override void ToRecord(AccountCreditFundViewModel creditFund)
        {
            SetField((uint)DBFCreditFundBaseIdx.AcccountNo,creditFund.Account); 
            SetField((uint)DBFCreditFundBaseIdx.AcccountType,creditFund.AccountType ); 
            SetField((uint)DBFCreditFundBaseIdx.AccountComment,creditFund.AccountRemark ); 
            SetField((uint)DBFCreditFundBaseIdx.AcccountCurrency, creditFund.Currency);
            // The "f2" format rounds to two decimals and adds no group separators, so 1234567.891
            // is written as "1234567.89" and needs no comma removal.
            if (!double.IsNaN(creditFund.CashAsset))
                SetField((uint)DBFCreditFundBaseIdx.CashAsset, creditFund.CashAsset.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.CashAsset, "--");
            // MarketValue from the view model goes into the MarketAsset column.
            if (!double.IsNaN(creditFund.MarketValue))
                SetField((uint)DBFCreditFundBaseIdx.MarketAsset, creditFund.MarketValue.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.MarketAsset, "--");
            if (!double.IsNaN(creditFund.GaranteeAsset))
                SetField((uint)DBFCreditFundBaseIdx.GaranteeAsset, creditFund.GaranteeAsset.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.GaranteeAsset, "--");
            if (!double.IsNaN(creditFund.Debt))
                SetField((uint)DBFCreditFundBaseIdx.Debt, creditFund.Debt.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.Debt, "--");
            // The ratio is formatted with "p2", which multiplies by 100, adds the culture's
            // percent sign and may insert group separators. A ratio of 15.5 gives "1,550.00" plus
            // the sign, and RemoveDot stores it as "1550.00" plus the sign.
            if (!double.IsNaN(creditFund.GarenteeRatio))
                SetField((uint)DBFCreditFundBaseIdx.GaranteeRatio, RemoveDot(creditFund.GarenteeRatio.ToString("p2")));
            else
                SetField((uint)DBFCreditFundBaseIdx.GaranteeRatio, "--");
            if (!double.IsNaN(creditFund.Fetchable))
                SetField((uint)DBFCreditFundBaseIdx.Fetchable, creditFund.Fetchable.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.Fetchable, "--");
            if (!double.IsNaN(creditFund.EnabledMargin))
                SetField((uint)DBFCreditFundBaseIdx.EnabledMargin, creditFund.EnabledMargin.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.EnabledMargin, "--");
            if (!double.IsNaN(creditFund.UsedMargin))
                SetField((uint)DBFCreditFundBaseIdx.UsedMargin, creditFund.UsedMargin.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.UsedMargin, "--");
            // MDBPKYZJ and MRZBDKYZJ map to columns of the same names and use the plain
            // two-decimal format.
            if (!double.IsNaN(creditFund.MDBPKYZJ))
                SetField((uint)DBFCreditFundBaseIdx.MDBPKYZJ, creditFund.MDBPKYZJ.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.MDBPKYZJ, "--");
            if (!double.IsNaN(creditFund.MRZBDKYZJ))
                SetField((uint)DBFCreditFundBaseIdx.MRZBDKYZJ, creditFund.MRZBDKYZJ.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.MRZBDKYZJ, "--");
            // TotalAsset and NetAsset close the base column set and are written whether or not the
            // extended flag is set.
            if (!double.IsNaN(creditFund.TotalAsset))
                SetField((uint)DBFCreditFundBaseIdx.TotalAsset, creditFund.TotalAsset.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.TotalAsset, "--");
            if (!double.IsNaN(creditFund.NetAsset))
                SetField((uint)DBFCreditFundBaseIdx.NetAsset, creditFund.NetAsset.ToString("f2"));
            else
                SetField((uint)DBFCreditFundBaseIdx.NetAsset, "--");

            // Extended columns are indexed by DBFCreditFundAllIdx and are written only when the
            // constructor flag was true. They follow the same NaN-to-"--" rule as the base
            // columns.
            if (_isOutputAllCreditFundField)
            {
                // The RZ quota, bail, market value, income and contract columns come first, then
                // the matching RQ columns, each keyed by its own DBFCreditFundAllIdx value.
                if (!double.IsNaN(creditFund.RZMaxQuota))
                    SetField((uint)DBFCreditFundAllIdx.RZMaxQuota, creditFund.RZMaxQuota.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZMaxQuota, "--");
                if (!double.IsNaN(creditFund.RZEnableQuota))
                    SetField((uint)DBFCreditFundAllIdx.RZEnableQuota, creditFund.RZEnableQuota.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZEnableQuota, "--");
                if (!double.IsNaN(creditFund.RZUsedQuota))
                    SetField((uint)DBFCreditFundAllIdx.RZUsedQuota, creditFund.RZUsedQuota.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZUsedQuota, "--");
                if (!double.IsNaN(creditFund.RZUsedBail))
                    SetField((uint)DBFCreditFundAllIdx.RZUsedBail, creditFund.RZUsedBail.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZUsedBail, "--");
                if (!double.IsNaN(creditFund.RZMarketValue))
                    SetField((uint)DBFCreditFundAllIdx.RZMarketValue, creditFund.RZMarketValue.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZMarketValue, "--");
                if (!double.IsNaN(creditFund.RZIncome))
                    SetField((uint)DBFCreditFundAllIdx.RZIncome, creditFund.RZIncome.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZIncome, "--");
                if (!double.IsNaN(creditFund.RZCompactBalance))
                    SetField((uint)DBFCreditFundAllIdx.RZCompactBalance, creditFund.RZCompactBalance.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZCompactBalance, "--");
                if (!double.IsNaN(creditFund.RZCompactFare))
                    SetField((uint)DBFCreditFundAllIdx.RZCompactFare, creditFund.RZCompactFare.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZCompactFare, "--");
                if (!double.IsNaN(creditFund.RZCompactInterest))
                    SetField((uint)DBFCreditFundAllIdx.RZCompactInterest, creditFund.RZCompactInterest.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RZCompactInterest, "--");
                if (!double.IsNaN(creditFund.RQMaxQuota))
                    SetField((uint)DBFCreditFundAllIdx.RQMaxQuota, creditFund.RQMaxQuota.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQMaxQuota, "--");
                if (!double.IsNaN(creditFund.RQEnableQuota))
                    SetField((uint)DBFCreditFundAllIdx.RQEnableQuota, creditFund.RQEnableQuota.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQEnableQuota, "--");
                if (!double.IsNaN(creditFund.RQUsedQuota))
                    SetField((uint)DBFCreditFundAllIdx.RQUsedQuota, creditFund.RQUsedQuota.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQUsedQuota, "--");
                if (!double.IsNaN(creditFund.RQUsedBail))
                    SetField((uint)DBFCreditFundAllIdx.RQUsedBail, creditFund.RQUsedBail.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQUsedBail, "--");
                if (!double.IsNaN(creditFund.RQMarketValue))
                    SetField((uint)DBFCreditFundAllIdx.RQMarketValue, creditFund.RQMarketValue.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQMarketValue, "--");
                if (!double.IsNaN(creditFund.RQIncome))
                    SetField((uint)DBFCreditFundAllIdx.RQIncome, creditFund.RQIncome.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQIncome, "--");
                if (!double.IsNaN(creditFund.RQCompactBalance))
                    SetField((uint)DBFCreditFundAllIdx.RQCompactBalance, creditFund.RQCompactBalance.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQCompactBalance, "--");
                if (!double.IsNaN(creditFund.RQCompactFare))
                    SetField((uint)DBFCreditFundAllIdx.RQCompactFare, creditFund.RQCompactFare.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQCompactFare, "--");
                if (!double.IsNaN(creditFund.RQCompactInterest))
                    SetField((uint)DBFCreditFundAllIdx.RQCompactInterest, creditFund.RQCompactInterest.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.RQCompactInterest, "--");
                // The remaining Slo_, Refcost_ and Other_compact_ columns are formatted like the
                // rest, with two decimals or "--".
                if (!double.IsNaN(creditFund.Slo_sell_balance))
                    SetField((uint)DBFCreditFundAllIdx.Slo_sell_balance, creditFund.Slo_sell_balance.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.Slo_sell_balance, "--");
                if (!double.IsNaN(creditFund.Slo_Surplus_Balance))
                    SetField((uint)DBFCreditFundAllIdx.Slo_Surplus_Balance, creditFund.Slo_Surplus_Balance.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.Slo_Surplus_Balance, "--");
                if (!double.IsNaN(creditFund.Refcost_fare))
                    SetField((uint)DBFCreditFundAllIdx.Refcost_fare, creditFund.Refcost_fare.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.Refcost_fare, "--");
                if (!double.IsNaN(creditFund.Other_compact_balance))
                    SetField((uint)DBFCreditFundAllIdx.Other_compact_balance, creditFund.Other_compact_balance.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.Other_compact_balance, "--");
                if (!double.IsNaN(creditFund.Other_compact_interest))
                    SetField((uint)DBFCreditFundAllIdx.Other_compact_interest, creditFund.Other_compact_interest.ToString("f2"));
                else
                    SetField((uint)DBFCreditFundAllIdx.Other_compact_interest, "--");
            }
        }

        /// <summary>
        /// Strips every comma from formatted text and keeps the decimal point, so "1,234.56"
        /// becomes "1234.56".
        /// </summary>
        private static string RemoveDot(string text)
        {
            // Null and empty input are both folded to an empty string, so a null is never passed
            // on to SetField.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }
    }
}
