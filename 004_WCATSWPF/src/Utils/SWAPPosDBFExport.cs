/*
 * Writes futures position view models as DBF records, filling twelve fields from exchange through
 * account type; FromRecord throws, so the class only writes.
 */
using System;

using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 金融期货账户(交易账户持仓)DBF数据处理类
    /// </summary>
    public class SWAPPosDBFExport : DBFFileRW<AccountEQDPositionViewModel>
    {
        public SWAPPosDBFExport(string dbfFilePath) : base(dbfFilePath, 8)
        {
        }

        /// <summary>
        /// 不支持从记录读取实体。
        /// </summary>
        /// <param name="index">记录行号，从0开始。</param>
        /// <returns>行号处的实体。</returns>
        protected override AccountEQDPositionViewModel FromRecord(int index)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 合约代码国际编码转合约名称
        /// </summary>
        /// <param name="symbolFull"></param>
        /// <returns></returns>
        private static string SymbolFullToName(string symbolFull)
        {
            // A null, empty or whitespace symbol yields an empty name without calling
            // WHelper.GetCommodityName.
            if (symbolFull.IsNullOrEmptyOrWhiteSpace())
                return string.Empty;
            return WHelper.GetCommodityName(symbolFull);
        }

        /// <summary>
        /// 将单个记录写入 DBF 文件流。
        /// </summary>
        /// <param name="eqdPosition">要写入的交易账户持仓实体对象。</param>
        protected override void ToRecord(AccountEQDPositionViewModel eqdPosition)
        {
            SetField(0, eqdPosition.Exchange);
            SetField(1, eqdPosition.SymbolFull);
            // The name column is derived from the same SymbolFull written to field 1, so the code
            // and its name always come from one value.
            SetField(2, SymbolFullToName(eqdPosition.SymbolFull));
            SetField(3, eqdPosition.Direction);
            // Quantities are written as their plain ToString text, with no two-decimal formatting
            // and no "--" placeholder.
            SetField(4, eqdPosition.CurrentQty.ToString());
            SetField(5, eqdPosition.EnableQty.ToString());
            SetField(6, eqdPosition.OpenQty.ToString());
            SetField(7, eqdPosition.CloseQty.ToString());
            SetField(8, eqdPosition.CommodityType);
            SetField(9, eqdPosition.Currency);
            SetField(10, eqdPosition.Account);
            SetField(11, eqdPosition.AccountType);
        }
    }
}
