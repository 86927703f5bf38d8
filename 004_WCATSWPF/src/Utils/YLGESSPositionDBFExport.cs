/*
 * Exports commodity position view models to DBF; FromRecord throws, so the class only writes.
 * ToRecord writes account, account type, symbol and symbol name as text in fields 0 to 3, then
 * twenty-one numeric columns in fields 4 to 24. Every numeric column, quantities included, is
 * checked for NaN and written with two decimals, or as "--".
 */
using System;

using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 壹隆商品交易账户(交易账户持仓)DBF数据处理类
    /// </summary>
    public class YLGESSPositionDBFExport : DBFFileRW<AccountYLGESSPositionViewModel>
    {
        /// <summary>
        /// Forwards the path and the value 8 to the DBFFileRW base unchanged.
        /// </summary>
        public YLGESSPositionDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// 不支持从记录读取实体。
        /// </summary>
        /// <param name="index">记录行号，从0开始。</param>
        /// <returns>行号处的实体。</returns>
        protected override AccountYLGESSPositionViewModel FromRecord(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 将单个记录写入 DBF 文件流。
        /// </summary>
        /// <param name="ylgessPos">要写入的交易账户持仓实体对象。</param>
        protected override void ToRecord(AccountYLGESSPositionViewModel ylgessPos)
        {
            // The four text columns are converted with an explicit ToString, and the name is read
            // from SymbolName rather than looked up from the symbol.
            SetField(0, ylgessPos.Account.ToString());
            SetField(1, ylgessPos.AccountType.ToString());
            SetField(2, ylgessPos.SymbolFull.ToString());
            SetField(3, ylgessPos.SymbolName.ToString());
            // Quantities get the same two-decimal format as money, so a position of 3 is written
            // as "3.00"; NaN gives "--".
            if (!double.IsNaN(ylgessPos.ydPosition))
                SetField(4, string.Format("{0:f2}", ylgessPos.ydPosition));
            else
                SetField(4, "--");
            if (!double.IsNaN(ylgessPos.longFrozen))
                SetField(5, string.Format("{0:f2}", ylgessPos.longFrozen));
            else
                SetField(5, "--");
            if (!double.IsNaN(ylgessPos.shortFrozen))
                SetField(6, string.Format("{0:f2}", ylgessPos.shortFrozen));
            else
                SetField(6, "--");
            // Margin and cost at 7 and 8 follow the same rule; infinities pass the NaN check and
            // are formatted, not replaced.
            if (!double.IsNaN(ylgessPos.useMargin))
                SetField(7, string.Format("{0:f2}", ylgessPos.useMargin));
            else
                SetField(7, "--");
            if (!double.IsNaN(ylgessPos.positionCost))
                SetField(8, string.Format("{0:f2}", ylgessPos.positionCost));
            else
                SetField(8, "--");
            if (!double.IsNaN(ylgessPos.todayPosition))
                SetField(9, string.Format("{0:f2}", ylgessPos.todayPosition));
            else
                SetField(9, "--");
            if (!double.IsNaN(ylgessPos.closeProfit))
                SetField(10, string.Format("{0:f2}", ylgessPos.closeProfit));
            else
                SetField(10, "--");
            // Volumes are rounded to two decimals too, so an open volume of 12 appears as "12.00".
            if (!double.IsNaN(ylgessPos.openVolume))
                SetField(11, string.Format("{0:f2}", ylgessPos.openVolume));
            else
                SetField(11, "--");
            if (!double.IsNaN(ylgessPos.openAmount))
                SetField(12, string.Format("{0:f2}", ylgessPos.openAmount));
            else
                SetField(12, "--");
            if (!double.IsNaN(ylgessPos.closeVolume))
                SetField(13, string.Format("{0:f2}", ylgessPos.closeVolume));
            else
                SetField(13, "--");
            if (!double.IsNaN(ylgessPos.closeAmount))
                SetField(14, string.Format("{0:f2}", ylgessPos.closeAmount));
            else
                SetField(14, "--");
            if (!double.IsNaN(ylgessPos.closeProfitByDate))
                SetField(15, string.Format("{0:f2}", ylgessPos.closeProfitByDate));
            else
                SetField(15, "--");
            if (!double.IsNaN(ylgessPos.closeProfitByTrade))
                SetField(16, string.Format("{0:f2}", ylgessPos.closeProfitByTrade));
            else
                SetField(16, "--");
            if (!double.IsNaN(ylgessPos.realOpenQty))
                SetField(17, string.Format("{0:f2}", ylgessPos.realOpenQty));
            else
                SetField(17, "--");
            if (!double.IsNaN(ylgessPos.realDropQty))
                SetField(18, string.Format("{0:f2}", ylgessPos.realDropQty));
            else
                SetField(18, "--");
            if (!double.IsNaN(ylgessPos.entrustDropQty))
                SetField(19, string.Format("{0:f2}", ylgessPos.entrustDropQty));
            else
                SetField(19, "--");
            // The average price also keeps only two decimals, so 4521.3 is written as "4521.30".
            if (!double.IsNaN(ylgessPos.openAvgPrice))
                SetField(20, string.Format("{0:f2}", ylgessPos.openAvgPrice));
            else
                SetField(20, "--");
            if (!double.IsNaN(ylgessPos.buyAvgQty))
                SetField(21, string.Format("{0:f2}", ylgessPos.buyAvgQty));
            else
                SetField(21, "--");
            if (!double.IsNaN(ylgessPos.avgIncomeBalance))
                SetField(22, string.Format("{0:f2}", ylgessPos.avgIncomeBalance));
            else
                SetField(22, "--");
            if (!double.IsNaN(ylgessPos.exerciseIncome))
                SetField(23, string.Format("{0:f2}", ylgessPos.exerciseIncome));
            else
                SetField(23, "--");
            // dutyUsedBail fills the last index, 24, so each record carries twenty-five fields.
            if (!double.IsNaN(ylgessPos.dutyUsedBail))
                SetField(24, string.Format("{0:f2}", ylgessPos.dutyUsedBail));
            else
                SetField(24, "--");
        }

        private static string RemoveDot(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return text.Replace(",", "");
        }
    }
}
