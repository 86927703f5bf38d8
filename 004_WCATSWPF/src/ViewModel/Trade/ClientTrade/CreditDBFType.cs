/*
 * Credit data source options, each tagged with a resource key: the base account, a CSV scan or a
 * DBF auto-scan.
 */
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public enum CreditDBFType
    {
        [Description("Res_CreditAccount")]
        Base,
        [Description("Res_ScanCSVFile")]
        CSV,
        [Description("Res_ScanDBFFile")]
        AutoScan
    }
}
