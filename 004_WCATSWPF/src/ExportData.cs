/*
 * Exports a set of data as a CSV file through a lazily built WPF command. The command's parameter
 * carries both the data and an ExportDataType. The type picks the default file name, through
 * GetDefaultFileName, and picks how GetCSVData turns the data into text blocks. The blocks are
 * streamed into the file the user chooses. The user can then open the file. The small string
 * helpers at the end trim or rewrite symbol and text values so they fit into CSV fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.Common;

namespace WCATSWPF;

public static partial class ExportData
{
    private const int MaxBuffSize = 2 * 1024;

    /// <summary>
    /// Cache for the command; it is built on the first read of ExportDataCommand and the same
    /// instance is returned afterwards.
    /// </summary>
    private static ICommand _ExportDataCommand;

    /// <summary>
    /// Bound from XAML or view-models; the command parameter must be an object array of two items:
    /// the data to export, then the ExportDataType.
    /// </summary>
    public static ICommand ExportDataCommand
    {
        get
        {
            // Lazy creation; the check-then-assign is not locked, so it relies on being read from
            // the UI thread.
            if (_ExportDataCommand == null)
            {
                _ExportDataCommand = new RelayCommand((param) =>
                {
                    var paramList = param as object[];
                    // Any other parameter shape is ignored without feedback: a non-array, a wrong
                    // length, null data, or a second item that is not an ExportDataType. For
                    // example, new object[] { rows, ExportDataType.Orders } passes, but new
                    // object[] { null, ExportDataType.Orders } does nothing.
                    if (paramList != null && paramList.Length == 2 && paramList[0] != null && paramList[1] is ExportDataType)
                    {
                        // A single catch covers the dialog, the file write, CSV generation and
                        // launching the file, so any failure ends as a message box instead of
                        // escaping the command.
                        try
                        {
                            // This is a WinForms SaveFileDialog, not the WPF one, which is why the
                            // result is compared with System.Windows.Forms.DialogResult. The
                            // default name comes from the export type and may be empty.
                            var saveFileDialog = new SaveFileDialog
                            {
                                DefaultExt = "*.csv",
                                AddExtension = true,
                                Filter = "csv files|*.csv",

                                // show an overwrite prompt
                                OverwritePrompt = true,
                                // check if the directory exists
                                CheckPathExists = true,
                                Title = ResourcesHelper.GetResource("Res_ExportInformation"),
                                FileName = GetDefaultFileName((ExportDataType)paramList[1])
                            };
                            // Cancelling the dialog leaves the command with no file written and no
                            // message.
                            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (saveFileDialog.FileName != null)
                                {
                                    // Passing false for append truncates an existing file. The
                                    // user has already accepted the overwrite prompt.
                                    // Encoding.UTF8 makes StreamWriter emit a byte-order mark at
                                    // the start of the file.
                                    using (var sw = new StreamWriter(saveFileDialog.FileName, false, Encoding.UTF8))
                                    {
                                        // Produces the CSV content as a sequence of string blocks
                                        // for the given data and type; the blocks are written in
                                        // order without separators, so each block must carry its
                                        // own commas and line breaks.
                                        var csvData = GetCSVData(paramList[0], (ExportDataType)paramList[1]);
                                        foreach (var block in csvData)
                                        {
                                            sw.Write(block);
                                        }
                                        // Ends the file with one extra line terminator after the
                                        // last block.
                                        sw.WriteLine();
                                    }

                                    // Asked only after the writer is disposed, so the file is
                                    // flushed and closed before it can be opened by another
                                    // program.
                                    if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                                    {
                                        // UseShellExecute lets the operating system open the .csv
                                        // path with whatever application is associated with that
                                        // extension, rather than running it as an executable.
                                        var info = new ProcessStartInfo()
                                        {
                                            FileName = saveFileDialog.FileName,
                                            UseShellExecute = true,
                                        };
                                        var proc = new Process()
                                        {
                                            StartInfo = info,
                                        };
                                        proc.Start();
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Shows the exception's own message under a localized reminder
                            // caption; nothing is retried or rethrown.
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }

                    }
                });
            }
            return _ExportDataCommand;
        }
    }

    /// <summary>
    /// Maps each export type to the file name suggested in the save dialog. Most names come from
    /// localized resources; some are fixed literal strings. Any type not listed falls through to
    /// default and yields an empty string, so the dialog opens with no suggested name.
    /// </summary>
    private static string GetDefaultFileName(ExportDataType type)
    {
        var title = string.Empty;
        switch (type)
        {
            case ExportDataType.Orders:
                title = ResourcesHelper.GetResource("Res_Order");
                break;

            case ExportDataType.StockPositions:
                title = ResourcesHelper.GetResource("Res_StockPosition_GuPiaoChiCang");
                break;

            case ExportDataType.CreditPositions:
                title = ResourcesHelper.GetResource("Res_CreditPosition");
                break;

            case ExportDataType.FuturePositions:
                title = ResourcesHelper.GetResource("Res_FuturesPosition");
                break;

            case ExportDataType.OptionPositions:
                title = ResourcesHelper.GetResource("Res_OptionsPosition");
                break;

            case ExportDataType.EQDPositions:
                // EQD exports get an underscore and a local-time stamp in the pattern yyyyMMdd
                // HHmmss. That is eight date digits, a space and six time digits, so repeated
                // exports get distinct names.
                title = ResourcesHelper.GetResource("Res_EqdPosition") + "_" + DateTime.Now.ToString("yyyyMMdd HHmmss");
                break;

            case ExportDataType.StockFunds:
                title = ResourcesHelper.GetResource("Res_StockAccountFunds");
                break;

            case ExportDataType.CreditFunds:
                title = ResourcesHelper.GetResource("Res_CreditAccountFunds");
                break;

            case ExportDataType.FutureFunds:
                title = ResourcesHelper.GetResource("Res_FuturesAccountFunds");
                break;

            case ExportDataType.OptionFunds:
                title = ResourcesHelper.GetResource("Res_OptionsAccountFunds");
                break;

            case ExportDataType.EQDFunds:
                title = ResourcesHelper.GetResource("Res_EqdAccountFunds") + "_" + DateTime.Now.ToString("yyyyMMdd HHmmss");
                break;

            case ExportDataType.AssetSummary:
                title = ResourcesHelper.GetResource("Res_AssetInformation");
                break;

            case ExportDataType.UniversalExecStatis:
                title = ResourcesHelper.GetResource("Res_PolicyExecutionStatistics");
                break;

            case ExportDataType.AlgoPerformance:
                title = ResourcesHelper.GetResource("Res_Performance");
                break;

            case ExportDataType.AgreeMargin:
                title = ResourcesHelper.GetResource("Res_Contract");
                break;
            // Shares the same resource key as AgreeMargin, so both exports suggest the same file
            // name; the same holds for ExecStatis and ExecStatisEx and for DTradePnl and
            // TTradePnl.
            case ExportDataType.AgreeMarginConfirmRsp:
                title = ResourcesHelper.GetResource("Res_Contract");
                break;

            case ExportDataType.ExecStatis:
                title = ResourcesHelper.GetResource("Res_PerformStatistics");
                break;

            case ExportDataType.ExecStatisEx:
                title = ResourcesHelper.GetResource("Res_PerformStatistics");
                break;

            case ExportDataType.FutureStockArbDetail:
                title = ResourcesHelper.GetResource("Res_FuturesSpotArbitrage");
                break;

            case ExportDataType.HistoricalProfitLoss:
                title = ResourcesHelper.GetResource("Res_HistoricalProfitAndLoss");
                break;
            case ExportDataType.TransactionsStatisticsDaily:
                // Here the resource key is taken from TransactionsStatisticsDaily.Name rather than
                // a string literal.
                title = ResourcesHelper.GetResource(TransactionsStatisticsDaily.Name);
                break;
            case ExportDataType.DTradePnl:
                title = ResourcesHelper.GetResource("Res_NetProfitAndLoss");
                break;
            case ExportDataType.TTradePnl:
                title = ResourcesHelper.GetResource("Res_NetProfitAndLoss");
                break;
            case ExportDataType.GXPair3:
                title = ResourcesHelper.GetResource("Res_GXPair3");
                break;
            case ExportDataType.VolT0:
                title = ResourcesHelper.GetResource("Res_VolT0");
                break;
            case ExportDataType.CreditEnsloSecuQty:
                title = ResourcesHelper.GetResource("Res_AgreedMargin");
                break;
            case ExportDataType.FinishedContract:
                title = ResourcesHelper.GetResource("Res_FinishedContractQuery");
                break;
            case ExportDataType.UnfinishedContract:
                title = ResourcesHelper.GetResource("Res_UnfinishedContractQuery");
                break;
            case ExportDataType.PromiseEntrust:
                // From here on several types use fixed literal titles, not resource lookups, so
                // these names stay the same whatever the UI language.
                title = "约券委托";
                break;
            case ExportDataType.OrienteeringEntrust:
                title = "目标券源约券委托";
                break;
            // Contract reuses the unfinished-contract resource key, so it suggests the same name
            // as UnfinishedContract.
            case ExportDataType.Contract:
                title = ResourcesHelper.GetResource("Res_UnfinishedContractQuery");
                break;
            case ExportDataType.HisContract:
                title = "历史合约";
                break;
            case ExportDataType.Entrust:
                title = "合约委托";
                break;
            case ExportDataType.AgreeMarginEntrust:
                title = "约定委托";
                break;
            case ExportDataType.SecuritiesEnquiry:
                title = ResourcesHelper.GetResource("Res_Underlyingtargetstockquery");
                break;
            case ExportDataType.TicketTotal:
                title = "券单总量";
                break;
            case ExportDataType.TicketDetail:
                title = "个券明细";
                break;
            case ExportDataType.ContractErrorData:
                title = "约券导入模板出错明细";
                break;
            case ExportDataType.DelayErrorData:
                title = "展期导入模板出错明细";
                break;
            case ExportDataType.GiveBackErrorData:
                title = "归还导入模板出错明细";
                break;
            case ExportDataType.OrientationContractErrorData:
                title = "定向约券导入模板出错明细";
                break;
            case ExportDataType.BasketDetail:
                title = "篮子明细";
                break;
            case ExportDataType.ExpireInfo:
                title = "到期监控信息";
                break;
            case ExportDataType.BondImpawnStockDetail:
                title = "质押在库明细";
                break;
            case ExportDataType.BidRound:
                title = "竞拍场次";
                break;
            case ExportDataType.BidOrderDetail:
                title = "竞拍详情";
                break;
            case ExportDataType.ClosePositionStatisticsDaily:
                title = ResourcesHelper.GetResource("Res_TradeSummary");
                break;
            case ExportDataType.BatchApplyContractInfo:
                title = "批量约券信息";
                break;
            case ExportDataType.AssureTarget:
                title = ResourcesHelper.GetResource("Res_Assurestockquery");
                break;
            case ExportDataType.BuyBackHisRecord:
                title = "回购策略历史执行详情";
                break;
            case ExportDataType.LendEntrust:
                title = "出借委托查询";
                break;
            case ExportDataType.HisLendEntrust:
                title = "历史出借委托查询";
                break;
            case ExportDataType.PortfolioInfo:
                title = "杠杆指数信息";
                break;
            case ExportDataType.PortfolioComponentInfo:
                title = "杠杆指数成分信息";
                break;
            case ExportDataType.AgreeMarginCashInfo:
                title = "头寸信息";
                break;
            case ExportDataType.PortfolioClientOrder:
                title = "算法子单信息";
                break;
            case ExportDataType.BasketCompactItem:
                title = "篮子子合约详细";
                break;

            case ExportDataType.SecurPoolInquiry:
                title = ResourcesHelper.GetResource("Res_SearchSecuritiesPool");
                break;

            case ExportDataType.SubSecurOrderInquiry:
                title = ResourcesHelper.GetResource("Res_SearchApplicationOfSecurities");
                break;
            case ExportDataType.WhiteListSwap:
                // The date stamp yyyy-MM-dd is appended directly with no separator, unlike the EQD
                // cases, which insert an underscore and use a compact stamp with time.
                title = ResourcesHelper.GetResource("Res_WhiteList") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            case ExportDataType.WhiteListSwapOrd:
                title = ResourcesHelper.GetResource("Res_WhiteList") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            //度标查询
            case ExportDataType.RiskQuotaStatus:
                title = ResourcesHelper.GetResource("Res_QuotaApplicationInquiry") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            //库存股
            case ExportDataType.ComponentStockInfoContent:
                title = ResourcesHelper.GetResource("Res_ComponentStockInfoContent") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            //今日现金差额明细
            case ExportDataType.CashDifferenceDetails:
                title = ResourcesHelper.GetResource("Res_CashDifferenceDetails") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            //历史现金差额明细
            case ExportDataType.HistoricalCashDifference:
                title = ResourcesHelper.GetResource("Res_HistoricalCashDifference") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            case ExportDataType.GYT0SuccessWhite:
                title = ResourcesHelper.GetResource("Res_ImportedWhitelistList") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            case ExportDataType.GYT0FailWhite:
                title = ResourcesHelper.GetResource("Res_FailedWhitelistList") + DateTime.Now.ToString("yyyy-MM-dd");
                break;
            case ExportDataType.CreditCompactFlow:
                title = "当日合约流水";
                break;
            case ExportDataType.CreditHisCompactFlow:
                title = "历史合约流水";
                break;
            case ExportDataType.ETFIOPV:
                title = "iopv";
                break;
            // Unlisted types keep the empty title set at the start.
            default:
                break;
        }
        return title;
    }

    /// <summary>
    /// Extension that turns a full symbol into the plain symbol via RipExchange. Blank input, as
    /// judged by IsNullOrEmptyOrWhiteSpace, gives an empty string, so CSV cells never receive null.
    /// </summary>
    private static string SymbolFullToSymbol(this string symbolFull)
    {
        if (symbolFull.IsNullOrEmptyOrWhiteSpace())
        {
            return string.Empty;
        }

        return symbolFull.RipExchange();
    }

    /// <summary>
    /// Extension that looks up a display name for a full symbol via GetCommodityName; blank input
    /// short-circuits to an empty string before the lookup is tried.
    /// </summary>
    private static string SymbolFullToName(this string symbolFull)
    {
        if (symbolFull.IsNullOrEmptyOrWhiteSpace())
        {
            return string.Empty;
        }

        return symbolFull.GetCommodityName();
    }

    /// <summary>
    /// Despite the name, removes ASCII commas, which are the CSV field separator. For example,
    /// "1,234.56" becomes "1234.56". Null or empty input gives an empty string.
    /// </summary>
    private static string RemoveDot(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        return text.Replace(",", "");
    }

    /// <summary>
    /// Keeps the text readable but CSV-safe by swapping each ASCII comma for the full-width comma
    /// "，". For example, "a,b" becomes "a，b" and stays in one column. Null or empty input gives an
    /// empty string.
    /// </summary>
    private static string ReplaceDot(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        return text.Replace(",", "，");
    }

    /// <summary>
    /// Drops only line-feed characters so a value cannot start a new CSV row; carriage returns are
    /// left as they are. For example, "x\r\ny" becomes "x\ry". Null or empty input gives an empty
    /// string.
    /// </summary>
    private static string RemoveEnter(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        return text.Replace("\n", "");
    }
}
