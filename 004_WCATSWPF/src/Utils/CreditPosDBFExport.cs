/*
 * Exports credit positions with the columns and formatting of StockPosDBFExport, adding only a
 * constructor that forwards the file path.
 */
using System.Windows.Controls;

using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;

namespace WCATSWPF.Utils
{
    /// <summary>
    /// 信用持仓DBF导出
    /// </summary>
    public class CreditPosDBFExport:StockPosDBFExport
    {
        public CreditPosDBFExport(string dbfFilePath)
            :base(dbfFilePath)
        {
        }
    }
}
