/*
 * Exports stock-account fund view models to DBF with the same fields 0 to 14 as
 * StockFundDBFExport, plus field 15 for the margin in use. FromRecord throws, so the class only
 * writes. Amounts become two-decimal text or "--", and the income column is passed through
 * RemoveDot.
 */
using System;

using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 席位交易账户DBF数据处理类
    /// </summary>
    public class StockFundExDBFExport : DBFFileRW<AccountStockFundViewModel>
    {
        public StockFundExDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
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
            SetField(0, stockFund.Account);
            SetField(1, stockFund.AccountType);
            SetField(2, stockFund.AccountRemark);
            SetField(3, stockFund.Currency);

            // Only NaN is tested for these amounts. NaN is written as "--" and other values
            // through {0:f2}, so 1500 becomes "1500.00", while infinities are formatted rather
            // than replaced.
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
            // The income column uses its raw ToString text with commas stripped, so it is not
            // rounded to two decimals like the columns around it.
            SetField(14, RemoveDot(stockFund.IncomeBalance.ToString())); //当日盈亏
            // Unlike the NaN-only checks above, the margin column is guarded by
            // Helpers.IsNaNOrInfinityDouble. When that returns true the field gets "--"; otherwise
            // it gets two decimals.
            if (!Helpers.IsNaNOrInfinityDouble(stockFund.CurrMargin)) //保证金占用
                SetField(15, string.Format("{0:f2}", stockFund.CurrMargin));
            else
                SetField(15, "--");

        }

        /// <summary>
        /// Deletes every comma, so "12,000" becomes "12000"; null or empty text yields an empty
        /// string.
        /// </summary>
        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return text.Replace(",", "");
        }
    }
}
