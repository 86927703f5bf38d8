/*
 * Exports stock position view models to DBF; FromRecord throws, so the class only writes. ToRecord
 * fills seventeen fields, 0 to 16: account text, the symbol and its looked-up name, six quantities
 * and six further numeric columns.
 */
using System;

using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 席位持仓账户DBF数据处理类
    /// </summary>
    public class StockPosDBFExport : DBFFileRW<AccountStockPositionViewModel>
    {
        public StockPosDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// 合约代码国际编码转合约名称
        /// </summary>
        /// <param name="symbolFull"></param>
        /// <returns></returns>
        private static string SymbolFullToName(string symbolFull)
        {
            // Blank or whitespace symbols map to an empty name and never reach
            // WHelper.GetCommodityName.
            if (symbolFull.IsNullOrEmptyOrWhiteSpace())
                return string.Empty;
            return WHelper.GetCommodityName(symbolFull);
        }

        private static string RemoveDot(string text)
        {
            // Removes all commas from the text, so "1,250.75" gives "1250.75"; null or empty input
            // gives an empty string.
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            return text.Replace(",", "");
        }

        /// <summary>
        /// 不支持从记录读取实体。
        /// </summary>
        /// <param name="index">记录行号，从0开始。</param>
        /// <returns>行号处的实体。</returns>
        protected override AccountStockPositionViewModel FromRecord(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 将单个记录写入 DBF 文件流。
        /// </summary>
        /// <param name="stockPosition">要写入的证券持仓实体对象。</param>
        protected override void ToRecord(AccountStockPositionViewModel stockPosition)
        {
            SetField(0, stockPosition.Account);
            SetField(1, stockPosition.AccountType);
            SetField(2, stockPosition.AccountRemark);
            SetField(3, stockPosition.SymbolFull);
            SetField(4, SymbolFullToName(stockPosition.SymbolFull));
            // Quantities use their default ToString text, with no comma stripping.
            SetField(5, stockPosition.BeginQty.ToString());
            SetField(6, stockPosition.CurrentQty.ToString());
            SetField(7, stockPosition.EnabledQty.ToString());
            SetField(8, stockPosition.FrozenQty.ToString());
            SetField(9, stockPosition.RealBuyQty.ToString());
            SetField(10, stockPosition.RealSellQty.ToString());
            // Fields 11 to 16 go through RemoveDot but get no NaN check and no two-decimal
            // rounding, so they keep whatever precision ToString produces.
            SetField(11, RemoveDot(stockPosition.CostPrice.ToString()));
            SetField(12, RemoveDot(stockPosition.LastPrice.ToString()));
            SetField(13, RemoveDot(stockPosition.RnF.ToString()));
            SetField(14, RemoveDot(stockPosition.MarketValue.ToString()));
            SetField(15, RemoveDot(stockPosition.ProfitRate.ToString()));
            SetField(16, RemoveDot(stockPosition.Pnl.ToString()));
        }
    }
}
