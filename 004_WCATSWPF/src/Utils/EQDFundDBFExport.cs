/*
 * Two DBF exporters for AccountEQDFundViewModel rows, each filling columns through SetField in
 * ToRecord. EQDFundDBFExport writes account, currency and current balance by DBFEQDFundIdx.
 * EQDFundDBFExportEx also writes the account type and the enabled and used bail balances, by
 * DBFEQDFundExIdx. Numeric columns are two-decimal text, with "--" for NaN.
 */
using System;
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 证券经纪保证金账户信息导出DBF文件
    /// </summary>
    public class EQDFundDBFExport : DBFFileRW<AccountEQDFundViewModel>
    {
        /// <summary>
        /// Stored from the constructor and returned by GetOutputAllEqdFundFieldStatus.
        /// </summary>
        private bool _isOutputAllEqdFundField = false;
        public EQDFundDBFExport(string dbfFilePath, bool isOutputAllEqdFundField = false)
            : base(dbfFilePath, 8)
        {
            _isOutputAllEqdFundField = isOutputAllEqdFundField;
        }

        public bool GetOutputAllEqdFundFieldStatus()
        {
            return _isOutputAllEqdFundField;
        }
		
		/// <summary>
		/// 如果增加或删除字段要同时更新DBFColumnIdx.cs中的DBFEQDFundIdx
		/// </summary>
        protected override void ToRecord(AccountEQDFundViewModel eqdFund)
        {
			
            SetField((uint)DBFEQDFundIdx.AcccountNo, eqdFund.Account);
            SetField((uint)DBFEQDFundIdx.AcccountCurrency, eqdFund.Currency);
            // A CurrentBalance of 2500 is written as "2500.00", and NaN is written as "--".
            if (!double.IsNaN(eqdFund.CurrentBalance))
                SetField((uint)DBFEQDFundIdx.CurrBalance, eqdFund.CurrentBalance.ToString("f2"));
            else
                SetField((uint)DBFEQDFundIdx.CurrBalance, "--");
        }

        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Replace(",", "");
        }
    }

    /// <summary>
    /// 证券经纪保证金账户信息导出DBF文件
    /// </summary>
    public class EQDFundDBFExportEx : DBFFileRW<AccountEQDFundViewModel>
    {
        private bool _isOutputAllEqdFundField = false;
        /// <summary>
        /// Unlike in EQDFundDBFExport, the flag has no default here, so every caller must pass it.
        /// </summary>
        public EQDFundDBFExportEx(string dbfFilePath, bool isOutputAllEqdFundField)
            : base(dbfFilePath, 8)
        {
            _isOutputAllEqdFundField = isOutputAllEqdFundField;
        }

        public bool GetOutputAllEqdFundFieldStatus()
        {
            return _isOutputAllEqdFundField;
        }

        /// <summary>
        /// Applies the same NaN-to-"--" rule to three balances. The indexes come from
        /// DBFEQDFundExIdx rather than DBFEQDFundIdx, so changes to these columns belong in that
        /// enum.
        /// </summary>
        protected override void ToRecord(AccountEQDFundViewModel eqdFund)
        {
            SetField((uint)DBFEQDFundExIdx.AcccountNo, eqdFund.Account);
            SetField((uint)DBFEQDFundExIdx.AccountType, eqdFund.AccountType);
            SetField((uint)DBFEQDFundExIdx.AcccountCurrency, eqdFund.Currency);
            if (!double.IsNaN(eqdFund.CurrentBalance))
                SetField((uint)DBFEQDFundExIdx.CurrBalance, eqdFund.CurrentBalance.ToString("f2"));
            else
                SetField((uint)DBFEQDFundExIdx.CurrBalance, "--");
            if (!double.IsNaN(eqdFund.EnableBailBalance))
                SetField((uint)DBFEQDFundExIdx.EnableBailBalance, eqdFund.EnableBailBalance.ToString("f2"));
            else
                SetField((uint)DBFEQDFundExIdx.EnableBailBalance, "--");
            if (!double.IsNaN(eqdFund.UsedBailBalance))
                SetField((uint)DBFEQDFundExIdx.UsedBailBalance, eqdFund.UsedBailBalance.ToString("f2"));
            else
                SetField((uint)DBFEQDFundExIdx.UsedBailBalance, "--");
        }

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
