/*
 * Imports grid-trade strategy settings from a CSV file and turns each row into a strategy instance
 * that can be added, or added and started. Setting FileName, whether typed or picked through
 * SwitchFileCommand, clears the old state and calls LoadFile. LoadFile calls ParseFileContent,
 * which either returns one line view model per non-blank row or throws an exception that collects
 * every format error; LoadFile shows that message through ErrorMsg. Lines and HasInvalideLine feed
 * the view, and AddCommand stays disabled until every parsed line passes IsValide. AddStrategy
 * then copies each line into a GridTradeInstanceViewModel and either starts them all or registers
 * them one by one.
 */
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using System.Globalization;
namespace WCATSWPF.ViewModel.Strategy.GridTrade;

public class GridTradeCSVImportViewModel :CloseableViewModel
{
    private string _FileName = null;
    private string _ErrorMsg = null;
    private IEnumerable<GridTradeCSVLineViewModel> _Lines = null;
    private bool _HasInvalideLine = false;
    private ICommand _Addcommand = null;
    private ICommand _OpenFileCommand = null;
    private ICommand _LoadFileCommand = null;
    private ICommand _SwitchFileCommand = null;
    public string FileName
    {
        get
        {
            return _FileName;
        }
        set
        {
            if (_FileName != value)
            {
                _FileName = value;
                OnPropertyChanged("FileName");

                // Reset the old result before loading, so a failed load leaves Lines null and
                // ErrorMsg holding only the new error. Assigning the same name again skips this
                // whole block, so reloading an unchanged file goes through LoadFileCommand.
                Lines = null;
                HasInvalideLine = false;
                ErrorMsg = string.Empty;
                LoadFile();
            }
        }
    }
    public string ErrorMsg
    {
        get
        {
            return _ErrorMsg;
        }
        set
        {
            if (_ErrorMsg != value)
            {
                _ErrorMsg = value;
                OnPropertyChanged("ErrorMsg");
            }
        }
    }
    public IEnumerable<GridTradeCSVLineViewModel> Lines
    {
        get
        {
            return _Lines;
        }
        set
        {
            if (_Lines != value)
            {
                _Lines = value;
                OnPropertyChanged("Lines");

                // AddCommand's enabled state depends on Lines, so WPF is asked to query CanExecute
                // again whenever the collection is replaced.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
    public bool HasInvalideLine
    {
        get
        {
            return _HasInvalideLine;
        }
        set
        {
            if (_HasInvalideLine != value)
            {
                _HasInvalideLine = value;
                OnPropertyChanged("HasInvalideLine");
            }
        }
    }
    public ICommand AddCommand
    {
        get
        {
            if (_Addcommand == null)
            {
                // The command parameter is compared with the string "true": "true" adds and starts
                // the instances, and any other value only adds them. The dialog closes only when
                // AddStrategy reports success.
                _Addcommand = new WCATSWPF.Common.RelayCommand(o =>
                {
                    if(AddStrategy((string)o == "true" ? true : false))
                    {
                        CloseCommand.Execute("");
                    }
                }, o =>
                {
                    // An empty Lines collection also passes this check, because FirstOrDefault
                    // finds no invalid line, so AddStrategy would succeed with nothing to add.
                    return Lines != null && Lines.FirstOrDefault(x => !x.IsValide()) == null;
                });
            }

            return _Addcommand;
        }
    }
    /// <summary>
    /// Repeats the all-valid check from CanExecute, so a direct call with bad data returns false
    /// and creates nothing.
    /// </summary>
    private bool AddStrategy(bool start)
    {
        if (this.Lines != null && this.Lines.FirstOrDefault(x => !x.IsValide()) == null)
        {
            IList<StrategyInstanceViewModel> instances = new List<StrategyInstanceViewModel>();
            foreach(GridTradeCSVLineViewModel line in this.Lines)
            {
                // Each CSV line becomes a fresh instance. The account, type and symbol are copied
                // directly, and the grid parameters come through CopyTo into InputParam.
                GridTradeInstanceViewModel ins = new GridTradeInstanceViewModel();
                ins.Account = line.Account;
                ins.AccountType = line.AcctType;
                ins.SymbolFull = line.SymbolFull;
                line.CopyTo(ins.InputParam);
                // The running benchmark starts at the imported benchmark price. The sell lot is
                // set equal to the buy lot because the CSV carries only a single-order quantity
                // column.
                ins.CurrentBenchmarkPrice = ins.InputParam.BenchmarkPrice;
                ins.InputParam.SingleSellQty = ins.InputParam.SingleBuyQty;
                instances.Add(ins);
            }

            if(start)
            {
                // Starting receives the whole list in one call. Adding without starting registers
                // each instance separately with the factory.
                StrategyInstanceOperateUtils.StartInstances(instances);
            }
            else
            {
                foreach(var ins in instances)
                {
                    StrategyViewModelFactory.GetInstance().AddStrategy(ins);
                }
            }

            return true;
        }

        return false;
    }
    public ICommand OpenFileCommand
    {
        get
        {
            if (_OpenFileCommand == null)
            {
                _OpenFileCommand = new WCATSWPF.Common.RelayCommand(o =>
                {
                    if (!string.IsNullOrEmpty(FileName))
                    {
                        try
                        {
                            // UseShellExecute opens the CSV with whatever program the system
                            // associates with the file, instead of running it as an executable.
                            // Any failure, such as a missing file, is shown in an error box and
                            // not thrown.
                            var ProcessInfo = new System.Diagnostics.ProcessStartInfo(FileName)
                            {
                                UseShellExecute = true
                            };
                            System.Diagnostics.Process.Start(ProcessInfo);
                        }
                        catch (Exception ex)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error, true, false);
                        }
                    }

                }, o =>
                {
                    return !string.IsNullOrEmpty(FileName);
                });
            }

            return _OpenFileCommand;
        }
    }

    public ICommand LoadFileCommand
    {
        get
        {
            if (_LoadFileCommand == null)
            {
                _LoadFileCommand = new WCATSWPF.Common.RelayCommand(o =>
                {
                    // Clears the previous result, as the FileName setter does, then parses the
                    // file again; this is the way to reload after the file has been edited on
                    // disk.
                    ErrorMsg = string.Empty;
                    Lines = null;
                    HasInvalideLine = false;
                    LoadFile();
                }, o =>
                {
                    return !string.IsNullOrEmpty(FileName);
                });
            }

            return _LoadFileCommand;
        }
    }

    public ICommand SwitchFileCommand
    {
        get
        {
            if(_SwitchFileCommand == null)
            {
                _SwitchFileCommand = new RelayCommand(param =>
                {
                    // Uses the Windows Forms dialog with the CSV filter (index 1) preselected.
                    // FileName changes, and a load runs, only when the user confirms with OK.
                    System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                    openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.Multiselect = false;
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        FileName = openFileDialog.FileName;
                    }
                });
            }

            return _SwitchFileCommand;
        }
    }

    private void LoadFile()
    {
        try
        {
            // If ParseFileContent throws, this assignment does not happen, so Lines keeps the null
            // that callers set before calling LoadFile.
            Lines = ParseFileContent(FileName);
            // HasInvalideLine is updated only for a non-empty result. For an empty file it keeps
            // the false that callers set before calling.
            if (Lines != null && Lines.Count() > 0)
            {
                HasInvalideLine = Lines.FirstOrDefault(x => !x.IsValide()) != null;
            }
        }
        catch (Exception ex)
        {
            ErrorMsg = ex.Message;
        }
    }

    private string UpDownSpreadMode { get; set; } = string.Empty;
    private readonly string dateFormat = "yyyyMMdd";
    private readonly string timeFormat = "HH:mm:ss";
    /// <summary>
    /// The spread mode is copied onto every parsed line, where it decides whether the price or the
    /// percent spread values are validated.
    /// </summary>
    public GridTradeCSVImportViewModel(string upDownSpreadMode)
    {
        UpDownSpreadMode = upDownSpreadMode;
    }

    /// <summary>
    /// Returns NaN for null or unparsable text so that the line checks, which reject NaN, mark the
    /// field invalid: "12.5" gives 12.5, while "abc" or "" give NaN. TryParse uses the current
    /// culture's number format.
    /// </summary>
    public static double ToDoubleEx(string str)
    {
        double ret = double.NaN;
        if (str == null || !double.TryParse(str, out ret))
        {
            ret = double.NaN;
        }
        return ret;
    }
    /// <summary>
    /// Checking runs in two passes. The first pass rejects the whole file on a bad column count;
    /// the second fills one line view model per row and collects every row-level error. If any
    /// errors were collected, they are thrown together in one exception, and no partial list is
    /// returned.
    /// </summary>
    private List<GridTradeCSVLineViewModel> ParseFileContent(string fileName)
    {
        using (WCATSCS.Utils.CSVFile.CSVReader tReader = new WCATSCS.Utils.CSVFile.CSVReader(fileName, ',', '"',false))
        {
            List<GridTradeCSVLineViewModel> lines = new List<GridTradeCSVLineViewModel>();
            // Drops blank rows: rows with no fields, and rows whose only field is empty or
            // whitespace. Row numbers in later messages count only the rows kept here, starting at
            // 1.
            List<string[]> fileContents = tReader.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();
            List<string> failedLines = new List<string>();
            // Allowed widths are 14, 15, 17, 23 or 24 columns. The first row with any other width
            // adds one message and stops the scan, so only one column-count error is reported.
            for (int i= 0;i< fileContents.Count; ++i)
            {
                var fileLine = fileContents[i];
                if(fileLine.Length != 14 //无赚无赔：14个字段;
                && fileLine.Length != 15 //无赚无赔、融资买入：15个字段
                && fileLine.Length != 17 //无赚无赔、基准价涨跌更新规则：17个字段
                && fileLine.Length != 23 //无赚无赔、收盘平仓：23个字段
                && fileLine.Length != 24) //无赚无赔、融资买入、收盘平仓：24个字段
                {
                    failedLines.Add(ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheGridTradeFileContentDoesNotMeetTheRequirements"));
                    break;
                }
            }
            // Throwing here, before any field is read, keeps the fixed column indexes below from
            // going out of range on a short row.
            if (failedLines.Count > 0)
            {
                throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Phrase | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", failedLines)));
            }
            foreach (var line in fileContents)
            {
                GridTradeCSVLineViewModel tmpLine = new GridTradeCSVLineViewModel();
                tmpLine.UpDownSpreadMode = UpDownSpreadMode;

                tmpLine.AcctType = line[0].Trim();
                tmpLine.Account = line[1].Trim();
                try
                {
                    // The code is padded and given its exchange suffix. If that throws, the raw
                    // trimmed text is kept, and IsSymbolValide later rejects it when no commodity
                    // matches.
                    string tmpSymbol = WHelper.PadSymbol(line[2].Trim());
                    tmpLine.SymbolFull = WHelper.AppendExchange(tmpSymbol, true, true);
                }
                catch (Exception)
                {
                    tmpLine.SymbolFull = line[2].Trim();
                }

                tmpLine.BenchmarkPrice = ToDoubleEx(line[3].Trim());
                tmpLine.UpSpreadPrice = ToDoubleEx(line[4].Trim());
                tmpLine.DownSpreadPrice = ToDoubleEx(line[5].Trim());
                // Columns 4 and 5 fill both the price and the percent spread fields. Which pair
                // counts depends on UpDownSpreadMode in the line's validation.
                tmpLine.UpSpreadPercent = ToDoubleEx(line[4].Trim());
                tmpLine.DownSpreadPercent = ToDoubleEx(line[5].Trim());
                tmpLine.UpLimitPrice = ToDoubleEx(line[6].Trim());
                tmpLine.DownLimitPrice = ToDoubleEx(line[7].Trim());
                // The validation requires SingleBuyQty above 0 and the maximum quantities at 0 or
                // more, so a quantity of -1 fails those checks.
                tmpLine.SingleBuyQty = line[8].Trim().ToInt(-1);
                tmpLine.MaxBuyQty = line[9].Trim().ToInt(-1);
                tmpLine.MaxSellQty = line[10].Trim().ToInt(-1);
                tmpLine.MaxNetQty = line[11].Trim().ToInt(-1);
                // A single "1" in column 12 turns on both the buy-first and sell-first flags
                // together; any other value turns both off.
                if (line[12].Trim() == "1")
                {
                    tmpLine.IsPostBuyOrderFirst = true;
                    tmpLine.IsPostSellOrderFirst = true;
                }
                else
                {
                    tmpLine.IsPostBuyOrderFirst = false;
                    tmpLine.IsPostSellOrderFirst = false;
                }
                tmpLine.IsAcrossDay = line[13].Trim() == "1" ? true : false;
                // The margin flag is read only for credit accounts that have a non-blank column
                // 14. For other accounts, or when the column is blank, IsMaxginBuy keeps its
                // default.
                if (CATSBizBase.IsCreditAcct(tmpLine.AcctType) && line.Length >= 15 && !string.IsNullOrWhiteSpace(line[14].Trim()))
                {
                    tmpLine.IsMarginBuy = line[14].Trim() == "1" ? true : false;
                }
                // Only the 17-column layout takes the benchmark update rule from its last two
                // columns (15 and 16). The 23- and 24-column layouts read the same two columns in
                // their own block below.
                if (line.Length == 17) //因为基准价更新规则和下单价格不同时传，所以针对17和24个字段做单独处理
                {
                    var updateBenchmarkPriceTime = line[line.Length - 2].Trim();
                    var updateBenchmarkPriceTo = line[line.Length - 1].Trim();
                    // The update time must be "0" or "1". With "0", the target may be "0", "1" or
                    // "2"; with "1", only "1" or "2". For example, time "1" with target "0" fails
                    // the third check. The values are stored even when they are reported as
                    // errors.
                    if (updateBenchmarkPriceTime != "0" && updateBenchmarkPriceTime != "1") {
                        // IndexOf finds the row by reference, so two rows with the same content
                        // still get their own row numbers.
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BenchmarkPriceUpdateTimePoint", WordsType.Phrase) + "的值只能是0或1", fileContents.IndexOf(line) + 1));
                    }
                    if (updateBenchmarkPriceTime == "0" && updateBenchmarkPriceTo != "0" && updateBenchmarkPriceTo != "1" && updateBenchmarkPriceTo != "2") {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BenchmarkPriceUpdateTimePoint", WordsType.Phrase) + "的值为0时，基准价更新值的值只能是0或1或2", fileContents.IndexOf(line) + 1));
                    }
                    if (updateBenchmarkPriceTime == "1" && updateBenchmarkPriceTo != "1" && updateBenchmarkPriceTo != "2") {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BenchmarkPriceUpdateTimePoint", WordsType.Phrase) + "的值为1时，基准价更新值的值只能是1或2", fileContents.IndexOf(line) + 1));
                    }
                    tmpLine.UpdateBenchmarkPriceTime = updateBenchmarkPriceTime;
                    tmpLine.UpdateBenchmarkPriceTo = updateBenchmarkPriceTo;
                }
                // Defaults for layouts that carry no time window. The 23- and 24-column block
                // overwrites them when the time columns are filled.
                tmpLine.StartTime = DateTime.MinValue;
                tmpLine.EndTime = DateTime.MinValue;
                if (line.Length == 23 || line.Length == 24) //无赚无赔、收盘平仓：23个字段;无赚无赔、融资买入、收盘平仓：24个字段
                {
                    // The 23- and 24-column layouts repeat the same benchmark update rule checks
                    // on columns 15 and 16, then read a start and end time from columns 19 and 20.
                    var updateBenchmarkPriceTime = line[15].Trim();
                    var updateBenchmarkPriceTo = line[16].Trim();
                    if (updateBenchmarkPriceTime != "0" && updateBenchmarkPriceTime != "1") {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BenchmarkPriceUpdateTimePoint", WordsType.Phrase) + "的值只能是0或1", fileContents.IndexOf(line) + 1));
                    }
                    if (updateBenchmarkPriceTime == "0" && updateBenchmarkPriceTo != "0" && updateBenchmarkPriceTo != "1" && updateBenchmarkPriceTo != "2") {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BenchmarkPriceUpdateTimePoint", WordsType.Phrase) + "的值为0时，基准价更新值的值只能是0或1或2", fileContents.IndexOf(line) + 1));
                    }
                    if (updateBenchmarkPriceTime == "1" && updateBenchmarkPriceTo != "1" && updateBenchmarkPriceTo != "2") {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BenchmarkPriceUpdateTimePoint", WordsType.Phrase) + "的值为1时，基准价更新值的值只能是1或2", fileContents.IndexOf(line) + 1));
                    }
                    tmpLine.UpdateBenchmarkPriceTime = updateBenchmarkPriceTime;
                    tmpLine.UpdateBenchmarkPriceTo = updateBenchmarkPriceTo;
                    var startTimeStr = line[19].Trim();
                    var endTimeStr = line[20].Trim();
                    if (!startTimeStr.IsNullOrEmptyOrWhiteSpace())
                    {
                        TimeSpan tmpStartTime;
                        // Times may be written as "9:30:00" or "09:30:00"; a valid time is stored
                        // as today's date plus that time of day.
                        if (!TryParseTime(startTimeStr, out tmpStartTime))
                        {
                            failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_StartTime", WordsType.Phrase) + "格式无效，应为yyyyMMdd", fileContents.IndexOf(line) + 1));
                        }
                        else
                        {
                            tmpLine.StartTime = DateTime.Today + tmpStartTime;
                        }
                    }
                    else { tmpLine.StartTime = DateTime.MinValue; }
                    if (!endTimeStr.IsNullOrEmptyOrWhiteSpace())
                    {
                        TimeSpan tmpEndTime;
                        if (!TryParseTime(endTimeStr, out tmpEndTime))
                        {
                            failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_EndTime", WordsType.Phrase) + "格式无效，应为yyyyMMdd", fileContents.IndexOf(line) + 1));
                        }
                        else 
                        {
                            tmpLine.EndTime = DateTime.Today + tmpEndTime;
                        }
                    }
                    else { tmpLine.EndTime = DateTime.MinValue; }
                    // For ordinary accounts, the start time must not be after the end time. With a
                    // start of 14:00:00 and an empty end, EndTime stays MinValue, so this check
                    // fails.
                    if(!CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(tmpLine.AcctType) && !WHelper.IsOverseaFutureAcct(tmpLine.AcctType) && tmpLine.StartTime > tmpLine.EndTime)
                    {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_TheStartTimeCannotBeLaterThanTheEndTime", WordsType.Phrase), fileContents.IndexOf(line) + 1));
                    }
                    // EQD and overseas-futures accounts also carry a date range (columns 17 and
                    // 18, yyyyMMdd) and trade sides (columns 21 and 22). A blank date defaults to
                    // the current moment.
                    if (CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(tmpLine.AcctType) || WHelper.IsOverseaFutureAcct(tmpLine.AcctType))
                    {
                        var startDateStr = line[17].Trim();
                        var endDateStr = line[18].Trim();

                        if (!startDateStr.IsNullOrEmptyOrWhiteSpace())
                        {
                            if (!DateTime.TryParseExact(startDateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            {
                                failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_StartDate", WordsType.Phrase) + "格式无效，应为yyyyMMdd", fileContents.IndexOf(line) + 1));
                            }
                            if (DateTime.TryParseExact(startDateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            {
                                tmpLine.StartDate = DateTime.ParseExact(startDateStr, dateFormat, CultureInfo.InvariantCulture);
                            }
                        }
                        else { tmpLine.StartDate = DateTime.Now; }
                        if (!endDateStr.IsNullOrEmptyOrWhiteSpace())
                        {
                            if (!DateTime.TryParseExact(endDateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            {
                                failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_EndDate", WordsType.Phrase) + "格式无效，应为yyyyMMdd", fileContents.IndexOf(line) + 1));
                            }
                            if (DateTime.TryParseExact(endDateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            {
                                tmpLine.EndDate = DateTime.ParseExact(endDateStr, dateFormat, CultureInfo.InvariantCulture);
                            }
                        }
                        else { tmpLine.EndDate = DateTime.Now; }
                        // The date order is compared only when both dates are present and parse.
                        // For example, 20240105 to 20240103 is rejected.
                        if (!startDateStr.IsNullOrEmptyOrWhiteSpace() && !endDateStr.IsNullOrEmptyOrWhiteSpace() && DateTime.TryParseExact(startDateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _) && DateTime.TryParseExact(endDateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _) && DateTime.Compare(DateTime.ParseExact(startDateStr, dateFormat, CultureInfo.InvariantCulture), DateTime.ParseExact(endDateStr, dateFormat, CultureInfo.InvariantCulture)) > 0)
                        {
                            failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_TheStartDateMustBeBeforeTheEndDate", WordsType.Phrase), fileContents.IndexOf(line) + 1));
                        }
                        // When both date strings are equal, including when both are blank, the
                        // range lies within one day. Both times must then be present and parse,
                        // and the start time must not be after the end time.
                        if(startDateStr == endDateStr)
                        {
                            TimeSpan tmpStartTime;
                            TimeSpan tmpEndTime;
                            if (!TryParseTime(startTimeStr, out tmpStartTime) || !TryParseTime(endTimeStr, out tmpEndTime))
                            {
                                failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：时间格式无效，应为 h:mm:ss 或 hh:mm:ss", fileContents.IndexOf(line) + 1));
                            }
                            else if(tmpStartTime > tmpEndTime)
                            {
                                failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_TheStartTimeCannotBeLaterThanTheEndTime", WordsType.Phrase), fileContents.IndexOf(line) + 1));
                            }
                        }
                        var buyTradeSide = line[21].Trim();
                        var sellTradeSide = line[22].Trim();
                        tmpLine.IsEQDOrOverseaFutureAcct = true;
                        if (CATSBizManager_CSharp.CATSBizBase.IsEQDAcct(tmpLine.AcctType))
                        {
                            // For EQD accounts, the buy side must be "1" or "E40" and the sell
                            // side "2" or "E30". The values are stored even when they are reported
                            // as errors.
                            if (buyTradeSide != "1" && buyTradeSide != "E40") { failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_MultipleDirection", WordsType.Phrase) + "错误", fileContents.IndexOf(line) + 1)); }
                            if (sellTradeSide != "2" && sellTradeSide != "E30") { failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_BearDirection", WordsType.Phrase) + "错误", fileContents.IndexOf(line) + 1)); }
                            tmpLine.BuyTradeSide = buyTradeSide;
                            tmpLine.SellTradeSide = sellTradeSide;
                            tmpLine.IsEQDAcct = true;
                        }
                    }
                    // Because the check short-circuits, column 23 is read only in the 24-column
                    // layout. If that column is absent or blank, the order price type defaults to
                    // "1"; otherwise only "1" or "2" is accepted.
                    if (line.Length == 23 || line[23].Trim().IsNullOrEmptyOrWhiteSpace())
                    {
                        tmpLine.OrderPriceType = "1";
                    }
                    else if(line[23].Trim() != "1" && line[23].Trim() != "2")
                    {
                        failedLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Phrase) + "{0}行：" + ResourcesHelper.GetResource("Res_OrderPriceTypes", WordsType.Phrase) + "错误，只能传1或2或不传", fileContents.IndexOf(line) + 1));
                    }
                    else
                    {
                        tmpLine.OrderPriceType = line[23].Trim();
                    }
                }
                lines.Add(tmpLine);
            }
            if (failedLines.Count > 0)
            {
                throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Phrase | WordsType.Colon) + "\r\n{0}", string.Join("\r\n", failedLines)));
            }
            return lines;
        }
    }
    /// <summary>
    /// Accepts one- or two-digit hours with two-digit minutes and seconds in invariant culture.
    /// "9:30:00" parses, while "9:30" or "25:00:00" fail. The input is trimmed first.
    /// </summary>
    private bool TryParseTime(string input, out TimeSpan time)
    {
        return TimeSpan.TryParseExact(
            input.Trim(),
            new[] { @"h\:mm\:ss", @"hh\:mm\:ss" },
            CultureInfo.InvariantCulture,
            out time);
    }
}
