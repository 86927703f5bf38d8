/*
 * Exports stock-account fund view models to DBF; FromRecord throws, so nothing is read back.
 * ToRecord fills fields 0 to 14 with four text columns, ten amounts and the income balance. The
 * amounts are checked for NaN and written with two decimals or "--", while the income column goes
 * through RemoveDot instead.
 */
using System;

using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 席位交易账户DBF数据处理类
    /// </summary>
    public class StockFundDBFExport : DBFFileRW<AccountStockFundViewModel>
    {
        public StockFundDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// 不支持从记录读取实体。
        /// </summary>
        /// <param name="index">记录行号，从0开始。</param>
        /// <returns>行号处的实体。</returns>
        protected override AccountStockFundViewModel FromRecord(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 将单个记录写入 DBF 文件流。
        /// </summary>
        /// <param name="stockFund">要写入的证券账户实体对象。</param>
        protected override void ToRecord(AccountStockFundViewModel stockFund)
        {
            // Fields 0 to 3 are copied as text; every later index assumes these four stay in
            // place.
            SetField(0, stockFund.Account);
            SetField(1, stockFund.AccountType);
            SetField(2, stockFund.AccountRemark);
            SetField(3, stockFund.Currency);

            // These amounts are plain doubles, so only NaN is tested. NaN gives "--", and other
            // values use {0:f2} in the current culture, so 98765.4321 gives "98765.43"; infinities
            // pass the check and are formatted.
            if (!double.IsNaN(stockFund.BeginBalance))
                SetField(4, string.Format("{0:f2}", stockFund.BeginBalance));
            else
                SetField(4, "--");
            if (!double.IsNaN(stockFund.CurrentBalance))
                SetField(5, string.Format("{0:f2}", stockFund.CurrentBalance));
            else
                SetField(5, "--");
            if (!double.IsNaN(stockFund.EnabledBalance))
                SetField(6, string.Format("{0:f2}", stockFund.EnabledBalance));
            else
                SetField(6, "--");
            if (!double.IsNaN(stockFund.FetchBalance))
                SetField(7, string.Format("{0:f2}", stockFund.FetchBalance));
            else
                SetField(7, "--");
            if (!double.IsNaN(stockFund.FrozenBalance))
                SetField(8, string.Format("{0:f2}", stockFund.FrozenBalance));
            else
                SetField(8, "--");
            if (!double.IsNaN(stockFund.AccountAsset))
                SetField(9, string.Format("{0:f2}", stockFund.AccountAsset));
            else
                SetField(9, "--");
            if (!double.IsNaN(stockFund.StockMaketValue))
                SetField(10, string.Format("{0:f2}", stockFund.StockMaketValue));
            else
                SetField(10, "--");
            if (!double.IsNaN(stockFund.FundMaketValue))
                SetField(11, string.Format("{0:f2}", stockFund.FundMaketValue));
            else
                SetField(11, "--");
            if (!double.IsNaN(stockFund.RepurchaseMaketValue))
                SetField(12, string.Format("{0:f2}", stockFund.RepurchaseMaketValue));
            else
                SetField(12, "--");
            if (!double.IsNaN(stockFund.MarketValue))
                SetField(13, string.Format("{0:f2}", stockFund.MarketValue));
            else
                SetField(13, "--");
            // IncomeBalance skips both the NaN guard and the two-decimal format. Its default
            // ToString text is passed through RemoveDot, so it keeps whatever precision that text
            // carries.
            SetField(14, RemoveDot(stockFund.IncomeBalance.ToString())); //当日盈亏


        }
        /// <summary>
        /// Deletes every comma from the text, so "1,234.50" becomes "1234.50"; null or empty input
        /// gives an empty string.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return text.Replace(",", "");
        }
    }
}
