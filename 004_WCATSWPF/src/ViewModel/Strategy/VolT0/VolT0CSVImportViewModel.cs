/*
 * Reads a comma-separated file of VolT0 strategy parameter rows, checks every row, and turns the
 * rows into strategy instances that are either added or started at once. Choosing a file through
 * SwitchFileCommand assigns FileName, whose setter clears Lines, HasInvalideLine and ErrorMsg and
 * then calls LoadFile. LoadFile runs ParseFileContent and turns any exception into ErrorMsg. Each
 * parsed VolT0CSVLineViewModel checks itself against account, market-data and stock-account
 * lookups through IsValide, and AddCommand stays disabled until Lines is set and every row passes.
 * IsCurrentTargetAmt is fixed by the constructor argument and decides whether the target column is
 * read as an amount or a quantity.
 */
using CATSBizManager_CSharp;
using System;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using System.Collections.Generic;
using System.Linq;
using WCATSWPF.Common;
using System.Windows.Forms;
using System.Diagnostics;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
namespace WCATSWPF.ViewModel.Strategy.VolT0
{
    /// <summary>
    /// 策略参数_VolT0量化_量化参数_csv
    /// </summary>
    public class VolT0CSVImportViewModel : CloseableViewModel
    {
        private string _FileName;
        private string _ErrorMsg;
        /// <summary>
        /// Parsed rows of the current file; null means nothing has loaded yet, or the last load
        /// failed after Lines had been cleared.
        /// </summary>
        private IEnumerable<VolT0CSVLineViewModel> _Lines;
        private bool _HasInvalideLine;
        /// <summary>
        /// Command fields are created lazily by their property getters and then reused, so every
        /// binding sees the same instance.
        /// </summary>
        private ICommand _Addcommand;
        private ICommand _OpenFileCommand;
        private ICommand _LoadFileCommand;
        private ICommand _SwitchFileCommand;
        /// <summary>
        /// Assigning a new name resets all derived state and reloads at once; assigning the same
        /// name again does nothing, which is why LoadFileCommand exists.
        /// </summary>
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
                    this.OnPropertyChanged("FileName");
                    // Lines is cleared before LoadFile runs, so a parse that throws leaves Lines
                    // null and AddCommand disabled instead of keeping the previous file's rows.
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
                    this.OnPropertyChanged("ErrorMsg");
                }
            }
        }
        public IEnumerable<VolT0CSVLineViewModel> Lines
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
                    this.OnPropertyChanged("Lines");
                    // AddCommand's CanExecute depends on Lines, so WPF is asked to re-query
                    // command states whenever the row set changes.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Set only by LoadFile, and only when at least one row was parsed; every reload path
        /// resets it to false first.
        /// </summary>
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
                    this.OnPropertyChanged("HasInvalideLine");
                }
            }
        }
        /// <summary>
        /// The command parameter string "true" starts the imported instances; any other value only
        /// adds them. When AddStrategy succeeds, the inherited CloseCommand closes this view.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    _Addcommand = new RelayCommand(
                    o =>
                    {
                        if (AddStrategy((string)o == "true"? true: false))
                        {
                            CloseCommand.Execute("");
                        }
                    },
                    o => {
                        // Uses the same test as AddStrategy. An empty but non-null Lines also
                        // enables the command; AddStrategy then adds nothing and still returns
                        // true.
                        return Lines != null && Lines.FirstOrDefault(x=>!x.IsValide()) == null;
                    });
                }
                return _Addcommand;
            }
        }   
        /// <summary>
        /// Checks validity again, builds one VolT0InstanceViewModel per row by copying the row's
        /// parameters, and then either starts or adds them. Returns false, leaving the view open,
        /// when Lines is null or any row is invalid.
        /// </summary>
        private bool AddStrategy(bool start = false)
        {
            if (Lines != null)
            {
                var invalide = Lines.FirstOrDefault(x => !x.IsValide());
                if (invalide == null)
                {
                    IList<StrategyInstanceViewModel> importStrategies = new List<StrategyInstanceViewModel>();
                    foreach (var line in Lines)
                    {
                        var volt0Instance = new VolT0InstanceViewModel();
                        line.CopyTo(volt0Instance.Param);                      
                        // Parsing already stored 0 in the unused target field of each line;
                        // repeating it on the copied parameters means only the field chosen by
                        // IsCurrentTargetAmt carries a value. For example, in amount mode
                        // TargetQty is forced to 0.
                        if (IsCurrentTargetAmt)
                        {
                            volt0Instance.Param.TargetQty = 0;
                        }
                        else
                        {
                            volt0Instance.Param.TargetAmt = 0;
                        }
                        importStrategies.Add(volt0Instance);               
                    }
                    // Starting passes the whole list to StartInstances in one call, while adding
                    // registers each instance separately with the factory.
                    if (start)
                    {
                        StrategyInstanceOperateUtils.StartInstances(importStrategies);
                    }
                    else
                    {
                        foreach (var importStrategy in importStrategies)
                        {
                            StrategyViewModelFactory.GetInstance().AddStrategy(importStrategy);
                        }
                    }
                    return true;
                }
            }
            
            return false;
        }

        #region OpenFile
        /// <summary>
        /// Opens the chosen file through the shell's file association. Any exception from
        /// Process.Start is shown in an error message box rather than passed to the caller.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                if (this._OpenFileCommand == null)
                {
                    this._OpenFileCommand = new RelayCommand(
                    (o) =>
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            try
                            {
                                Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true });
                            }
                            catch (Exception e)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(e.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK,
                                        MessageBoxImage.Error, true, false);
                            }
                        }
                    }, o =>
                    {
                        return !string.IsNullOrEmpty(FileName);
                    });
                }
                return this._OpenFileCommand;
            }
        }
        #endregion

        #region LoadFile
        /// <summary>
        /// Re-reads the current file with the same reset steps as the FileName setter. The setter
        /// cannot do this when the same name is assigned again.
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (this._LoadFileCommand == null)
                {
                    this._LoadFileCommand = new RelayCommand(
                    (o) =>
                    {
                        ErrorMsg = string.Empty;
                        Lines = null;
                        HasInvalideLine = false;
                        LoadFile();
                    }, o =>
                    {
                        return !string.IsNullOrEmpty(FileName);
                    });
                }
                return this._LoadFileCommand;
            }
        }
        #endregion

        #region SwitchFile
        /// <summary>
        /// No CanExecute predicate is given, so this command is always enabled.
        /// </summary>
        public ICommand SwitchFileCommand
        {
            get
            {
                if (this._SwitchFileCommand == null)
                {
                    this._SwitchFileCommand = new RelayCommand(
                    (param) =>
                    {
                        OpenFileDialog fileDialog = new OpenFileDialog();
                        fileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        // FilterIndex is 1-based, so 1 selects the CSV entry of the filter string.
                        fileDialog.FilterIndex = 1;
                        fileDialog.Multiselect = false;
                        var dialogResult = fileDialog.ShowDialog();
                        // Only a confirmed dialog assigns FileName, which triggers the reload
                        // through the setter; cancelling leaves the loaded rows and messages
                        // unchanged.
                        if (dialogResult == DialogResult.OK)
                        {
                            FileName = fileDialog.FileName;
                        }
                    });
                }
                return this._SwitchFileCommand;
            }
        }
        #endregion

        /// <summary>
        /// Any failure is caught here, including opening or reading the file, a wrong column count,
        /// and the combined format errors, and it becomes ErrorMsg. Lines is assigned only when
        /// parsing returns, so callers clear it beforehand.
        /// </summary>
        private void LoadFile()
        {
            
            try
            {
                Lines = ParseFileContent(FileName);
                // HasInvalideLine is computed only for a non-empty result; an empty file leaves it
                // at the false value set by the caller.
                if (Lines != null && Lines.Count() >0)
                {
                    HasInvalideLine = Lines.FirstOrDefault(x => !x.IsValide()) != null;
                }
            }
            catch (Exception e)
            {
                ErrorMsg = e.Message;
            }
        }

        /// <summary>
        /// Copied into each parsed line during ParseFileContent, and read again by AddStrategy when
        /// zeroing the unused target field.
        /// </summary>
        public bool IsCurrentTargetAmt { get; set; }
        /// <summary>
        /// Any argument that is not a VolT0CSVLineFields value, including null, counts as
        /// TargetQty. Passing VolT0CSVLineFields.TargetAmt gives true; passing null or
        /// VolT0CSVLineFields.Symbol gives false.
        /// </summary>
        public VolT0CSVImportViewModel(object param) :base()
        {
            IsCurrentTargetAmt =(param is VolT0CSVLineFields
    ? (VolT0CSVLineFields)param
    : VolT0CSVLineFields.TargetQty) == VolT0CSVLineFields.TargetAmt;
        }
        /// <summary>
        /// Works in two passes over the non-blank rows. The first pass checks column counts and
        /// throws before any row is built. The second pass builds lines, collects per-row errors,
        /// and throws them together, so the caller gets either every row or an exception, never
        /// part of the list.
        /// </summary>
        private List<VolT0CSVLineViewModel> ParseFileContent(string fileName)
        {
            using (CSVReader reader = new CSVReader(fileName, ','))
            {

                List<VolT0CSVLineViewModel> lines = new List<VolT0CSVLineViewModel>();
                // Drops rows with no fields and rows whose single field is blank, such as an empty
                // or whitespace-only line. A line of bare commas still has several fields and is
                // kept.
                var content = reader.Lines().Where(x => x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim())  )).ToList();
                List<string> errors = new List<string>();

                for (int i = 0; i < content.Count; i++)
                {
                    var fields = content[i];

                    // Only 14 to 17 columns are accepted. The loop stops at the first bad row, so
                    // only one column-count message is reported however many rows are wrong.
                    if (fields.Length < 14 || fields.Length > 17)
                    {
                        errors.Add(ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirements"));
                        break;
                    }

                }
                if (errors.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errors)));
                }


                // Keys have the form "AcctType_Acct_Symbol" and hold the long and short sides of
                // rows already accepted. Example: row 1 is long on account A and short on account
                // B for symbol X; row 2 is long on B and short on A for X. Row 2's long key
                // matches row 1's short key, so row 2 is rejected.
                ISet<string> multiAccountLongSymbols = new HashSet<string>();
                ISet<string> multiAccountShortSymbols = new HashSet<string>();
                foreach (var fields in content)
                {
                    VolT0CSVLineViewModel line = new VolT0CSVLineViewModel();
                    // The 14/15-column layout: columns 0-1 go to SetAccountLong, 2-3 to
                    // SetAccountShort, 4 is the symbol, 5-6 the trade sides, 7 the rate, 8 the
                    // target amount or quantity, 9 the maximum net quantity, 10 the maximum loss,
                    // 11-12 the times, 13 the trading style, and the optional 14 the flag.
                    if (fields.Length ==14 || fields.Length == 15)
                    {
                        line.SetAccountLong(fields[0].Trim(), fields[1].Trim());
                        line.SetAccountShort(fields[2].Trim(), fields[3].Trim());
                        try
                        {
                            // The symbol is normalised by padding and then appending its exchange.
                            // If either step throws, the raw trimmed text is kept, so the row
                            // still loads and IsSymbolValide later reports it.
                            string padSymbol = WHelper.PadSymbol(fields[4].Trim());
                            line.SymbolFull = WHelper.AppendExchange(padSymbol, true, true);
                        }
                        catch (Exception e)
                        {
                            line.SymbolFull = fields[4].Trim();
                        }


                        string longAcct = $"{line.AcctTypeLong}_{line.AcctLong}_{line.SymbolFull}";
                        string shortAcct = $"{line.AcctTypeShort}_{line.AcctShort}_{line.SymbolFull}";
                        //一个目标中不能在相同的两个交易账户上分别着多空
                        if (multiAccountLongSymbols.Contains(shortAcct))
                        {
                            errors.Add(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd") + line.SymbolFull);
                            continue;
                        }
                        if (multiAccountShortSymbols.Contains(longAcct))
                        {
                            errors.Add(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd") + line.SymbolFull);
                            continue;
                        }

                        // The long side must be exactly "1", "A" or "C"; anything else records an
                        // error and skips the row without registering its keys.
                        if (fields[5].Trim().IsNullOrEmptyOrWhiteSpace() || (fields[5].Trim() != "1" && fields[5].Trim() != "A" && fields[5].Trim() != "C"))
                        {
                            errors.Add($"{ResourcesHelper.GetResource("Res_LongTradingDirection")}只能是{"1"}或{"A"}或{"C"}");
                            continue;
                        }

                        // The short side must be exactly "2" or "D".
                        if (fields[6].Trim().IsNullOrEmptyOrWhiteSpace() || (fields[6].Trim() != "2" && fields[6].Trim() != "D"))
                        {
                            errors.Add($"{ResourcesHelper.GetResource("Res_ShortTradingDirection")}只能是{"2"}或{"D"}");
                            continue;
                        }

                        // Keys are registered only now, so rows rejected above cannot cause
                        // conflicts for later rows.
                        multiAccountLongSymbols.Add(longAcct);
                        multiAccountShortSymbols.Add(shortAcct);
                        line.TradeSideLong = fields[5].Trim();
                        line.TradeSideShort = fields[6].Trim();
                        line.TargetRate = fields[7].Trim().ToDouble();
                        // Column 8 is read as a double for an amount or as an int for a quantity,
                        // and the other target field is set to 0, so each line holds only one of
                        // them.
                        if (IsCurrentTargetAmt)
                        {
                            line.TargetAmt = fields[8].Trim().ToDouble();
                            line.TargetQty = 0;
                        }
                        else
                        {
                            line.TargetAmt = 0;
                            line.TargetQty = fields[8].Trim().ToInt();
                        }
                        line.MaxNetQty = fields[9].Trim().ToInt();
                        line.MaxLoss = fields[10].Trim().ToDouble();
                        // Times are given as HHmmss digits and left-padded to six, so "93000"
                        // becomes "093000", which is 09:30:00. Validity later rejects
                        // DateTime.MinValue.
                        line.StartTime = fields[11].Trim().PadLeft(6, '0').ToDateTime("HHmmss");
                        line.EndTime = fields[12].Trim().PadLeft(6, '0').ToDateTime("HHmmss");
                        // An empty style column falls back to _TradingStylePerfermancePrefer, and
                        // an empty or missing flag column falls back to true.
                        if (fields.Length > 13 && !string.IsNullOrEmpty(fields[13].Trim()))
                        {
                            line.TradingStyle = fields[13].Trim();
                        }
                        else
                        {
                            line.TradingStyle = VolT0Param._TradingStylePerfermancePrefer;
                        }
                        if (fields.Length > 14 && !string.IsNullOrEmpty(fields[14].Trim()))
                        {
                            line.IsNotSellOnLLAndBuyOnHL = fields[14].Trim().ToBoolean(true);
                        }
                        else
                        {
                            line.IsNotSellOnLLAndBuyOnHL = true;
                        }
                        line.IsCurrentTargetAmt = IsCurrentTargetAmt;
                    }
                    else if(fields.Length == 16 || fields.Length == 17)
                    {
                        line.SetAccountLong(fields[0].Trim(), fields[1].Trim());
                        line.SetAccountShort(fields[3].Trim(), fields[4].Trim());
                        try
                        {
                            string padSymbol = WHelper.PadSymbol(fields[6].Trim());
                            line.SymbolFull = WHelper.AppendExchange(padSymbol, true, true);
                        }
                        catch (Exception e)
                        {
                            line.SymbolFull = fields[6].Trim();
                        }

                        string longAcct =$"{line.AcctTypeLong}_{line.AcctLong}_{line.SymbolFull}";
                        string shortAcct = $"{line.AcctTypeShort}_{line.AcctShort}_{line.SymbolFull}";
                        //一个目标中不能在相同的两个交易账户上分别着多空
                        if (multiAccountLongSymbols.Contains(shortAcct))
                        {
                            errors.Add(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd") + line.SymbolFull);
                            continue;
                        }
                        if (multiAccountShortSymbols.Contains(longAcct))
                        {
                            errors.Add(ResourcesHelper.GetResource("Res_ATargetInDifferentInstancesOfTheSameTradingAccountHasBothLongAnd") + line.SymbolFull);
                            continue;
                        }

                        if (fields[7].Trim().IsNullOrEmptyOrWhiteSpace() || (fields[7].Trim() != "1" && fields[7].Trim() != "A" && fields[7].Trim() != "C"))
                        {
                            errors.Add($"{ResourcesHelper.GetResource("Res_LongTradingDirection")}只能是{"1"}或{"A"}或{"C"}");
                            continue;
                        }

                        if (fields[8].Trim().IsNullOrEmptyOrWhiteSpace() || (fields[8].Trim() != "2" && fields[8].Trim() != "D"))
                        {
                            errors.Add($"{ResourcesHelper.GetResource("Res_ShortTradingDirection")}只能是{"2"}或{"D"}");
                            continue;
                        }

                        multiAccountLongSymbols.Add(longAcct);
                        multiAccountShortSymbols.Add(shortAcct);
                        line.TradeSideLong = fields[7].Trim();
                        line.TradeSideShort = fields[8].Trim();
                        line.TargetRate = fields[9].Trim().ToDouble();
                        if (IsCurrentTargetAmt)
                        {
                            line.TargetAmt = fields[10].Trim().ToDouble();
                            line.TargetQty = 0;
                        }
                        else
                        {
                            line.TargetAmt = 0;
                            line.TargetQty = fields[10].Trim().ToInt();
                        }
                        line.MaxNetQty = fields[11].Trim().ToInt();
                        line.MaxLoss = fields[12].Trim().ToDouble();
                        line.StartTime = fields[13].Trim().PadLeft(6, '0').ToDateTime("HHmmss");
                        line.EndTime = fields[14].Trim().PadLeft(6, '0').ToDateTime("HHmmss");
                        if (fields.Length > 15 && !string.IsNullOrEmpty(fields[15].Trim()))
                        {
                            line.TradingStyle = fields[15].Trim();
                        }
                        else
                        {
                            line.TradingStyle = VolT0Param._TradingStylePerfermancePrefer;
                        }
                        if (fields.Length > 16 && !string.IsNullOrEmpty(fields[16].Trim()))
                        {
                            line.IsNotSellOnLLAndBuyOnHL = fields[16].Trim().ToBoolean(true);
                        }
                        else
                        {
                            line.IsNotSellOnLLAndBuyOnHL = true;
                        }
                        // The stock accounts are set only after SymbolFull is final, because their
                        // exchange is taken from it. The shorter layout never sets stock accounts.
                        string exchange = WHelper.ExtractExchange(line.SymbolFull);
                        line.SetStockAccountLong(exchange, fields[2].Trim());
                        line.SetStockAccountShort(exchange, fields[5].Trim());
                        line.IsCurrentTargetAmt = IsCurrentTargetAmt;
                    }
                    lines.Add(line);
                }
                // All row errors are joined with CRLF under a single heading message and thrown
                // together; LoadFile then shows them through ErrorMsg.
                if (errors.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errors)));
                }
                return lines;
            }
        }


    }


    /// <summary>
    /// One parsed row, built on VolT0Param so its values can be copied into an instance's
    /// parameters. It adds checks that report validity for the whole row, for one column, or as an
    /// error key for one column.
    /// </summary>
    public class VolT0CSVLineViewModel : VolT0Param
    {
        /// <summary>
        /// These return resource keys unchanged, and GetErrorDescription passes them on as they
        /// are. Only _TradingStyleError builds ready text that lists the entries of
        /// _TradingStyleDic.
        /// </summary>
        private static string _AccountLongError => "Res_MultipleAccountsDoNotExistHaveNotBeenLoggedInOrHaveNotBeen";
        private static string _AccountShortError => "Res_TheShortAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeen";
        private static string _SymbolEmptyError => "Res_StockCodeCannotBeEmpty";
        private static string _SymbolNotExistError => "Res_TheStockCodeDoesNotExist";
        private static string _StockAcctShortError => "Res_TheShortStockAcctError";
        private static string _StockAcctLongError => "Res_TheLongStockAcctError";
        private static string _TradeSideLongEmptyError => "Res_PleaseEnterTheLongTradingDirection";
        private static string _TradeSideShortEmptyError => "Res_PleaseEnterShortTradingDirection";
        private static string _TargetQtyError => "Res_TargetNumberMustBeGreaterThan0";
        private static string _TargetAmtError => "Res_TargetAmountMustBeGreaterThan0";
        private static string _TargetRateError => "Res_TheFollowingProportionMustBeGreaterThan0AndLessThanOrEqualTo1";
        private static string _MaxNetQtyError => "Res_TheMaximumOffsetQuantityMustBeGreaterThan0";
        private static string _MaxLossError => "Res_MaximumLossAmountMustBeGreaterThan0";
        
        private static string _StartTimeError => "Res_PleaseEnterValidStartTime";
        private static string _EndTimeError => "Res_PleaseEnterValidEndTime";
        private static string _TradingStyleError => $"请输入有效的交易风格({WHelper.DicToString(VolT0Param._TradingStyleDic,",", " ")})";
        /// <summary>
        /// Set by the parser to match the import view, so IsValide checks the same target field
        /// that was filled.
        /// </summary>
        public bool IsCurrentTargetAmt { get; set; }
        
        /// <summary>
        /// The &amp;&amp; chain stops at the first failing check, so market-data and stock-account
        /// lookups run only when the earlier, cheaper checks pass. Only one of the amount or
        /// quantity checks is applied, chosen by IsCurrentTargetAmt.
        /// </summary>
        public bool IsValide()
        {
            return IsAccountLongValide()
            && IsAccountShortValide()
            && IsSymbolValide()
            && IsTradeSideLongValide()
            && IsTradeSideShortValide()
            && IsTargetRateValide()
            && (IsCurrentTargetAmt ? IsTargetAmtValide():IsTargetQtyValide())
            && IsMaxNetQtyValide()
            && IsMaxLossValide()
            && IsStartTimeValide()
            && IsEndTimeValide()
            && IsTradeStyleValide()
            && IsStockAcctShortValide()
            && IsStockAcctLongValide();
        }


        /// <summary>
        /// Checks a single column for display. NotSellOnLLAndBuyOnHL is always valid and unknown
        /// fields are invalid. TargetQty and TargetAmt are checked whatever IsCurrentTargetAmt
        /// says, so the unused one, which holds 0, reports false here while IsValide ignores it.
        /// </summary>
        public bool IsFieldValide(VolT0CSVLineFields field)
        {
            switch (field)
            {
                case VolT0CSVLineFields.AccountLong:
                    return IsAccountLongValide();
                case VolT0CSVLineFields.AccountShort:
                    return IsAccountShortValide();
                case VolT0CSVLineFields.Symbol:
                    return IsSymbolValide();
                case VolT0CSVLineFields.TradeSideLong:
                    return IsTradeSideLongValide();
                case VolT0CSVLineFields.TradeSideShort:
                    return IsTradeSideShortValide();
                case VolT0CSVLineFields.TargetQty:
                    return IsTargetQtyValide();
                case VolT0CSVLineFields.TargetAmt:
                    return IsTargetAmtValide();
                case VolT0CSVLineFields.TargetRate:
                    return IsTargetRateValide();
                case VolT0CSVLineFields.MaxNetQty:
                    return IsMaxNetQtyValide();
                case VolT0CSVLineFields.MaxLoss:
                    return IsMaxLossValide();
                case VolT0CSVLineFields.TradeStyle:
                    return IsTradeStyleValide();
                case VolT0CSVLineFields.NotSellOnLLAndBuyOnHL:
                    return true;
                case VolT0CSVLineFields.StartTime:
                    return IsStartTimeValide();
                case VolT0CSVLineFields.EndTime:
                    return IsEndTimeValide();
                case VolT0CSVLineFields.StockAcctShort:
                    return IsStockAcctShortValide();
                case VolT0CSVLineFields.StockAcctLong:
                    return IsStockAcctLongValide();
                default:
                    return false;
            }
        }

        /// <summary>
        /// An empty string means no error. Symbol tells an empty code apart from a code that the
        /// market data does not know.
        /// </summary>
        public string GetErrorDescription(VolT0CSVLineFields field)
        {
            switch (field)
            {
                case VolT0CSVLineFields.AccountLong:
                    if (!IsAccountLongValide())
                    {
                        return _AccountLongError;
                    }
                    break;
                case VolT0CSVLineFields.AccountShort:
                    if (!IsAccountShortValide())
                    {
                        return _AccountShortError;
                    }
                    break;
                case VolT0CSVLineFields.Symbol:
                    if (string.IsNullOrEmpty(this.SymbolFull))
                    {
                        return _SymbolEmptyError;
                    }
                    if (!IsSymbolValide())
                    {
                        return _SymbolNotExistError;
                    }
                    break;
                case VolT0CSVLineFields.TradeSideLong:
                    if (!IsTradeSideLongValide())
                    {
                        return _TradeSideLongEmptyError;
                    }
                    break;
                case VolT0CSVLineFields.TradeSideShort:
                    if (!IsTradeSideShortValide())
                    {
                        return _TradeSideShortEmptyError;
                    }
                    break;
                case VolT0CSVLineFields.TargetQty:
                    if (!IsTargetQtyValide())
                    {
                        return _TargetQtyError;
                    }
                    break;
                case VolT0CSVLineFields.TargetAmt:
                    if (!IsTargetAmtValide())
                    {
                        return _TargetAmtError;
                    }
                    break;
                case VolT0CSVLineFields.TargetRate:
                    if (!IsTargetRateValide())
                    {
                        return _TargetRateError;
                    }
                    break;
                case VolT0CSVLineFields.MaxNetQty:
                    if (!IsMaxNetQtyValide())
                    {
                        return _MaxNetQtyError;
                    }
                    break;
                case VolT0CSVLineFields.MaxLoss:
                    if (!IsMaxLossValide())
                    {
                        return _MaxLossError;
                    }
                    break;
                case VolT0CSVLineFields.StartTime:
                    if (!IsStartTimeValide())
                    {
                        return _StartTimeError;
                    }
                    break;
                case VolT0CSVLineFields.EndTime:
                    if (!IsEndTimeValide())
                    {
                        return _EndTimeError;
                    }
                    break;
                case VolT0CSVLineFields.TradeStyle:
                    if (!IsTradeStyleValide())
                    {
                        return _TradingStyleError;
                    }
                    break;
                case VolT0CSVLineFields.StockAcctShort:
                    if (!IsStockAcctShortValide())
                    {
                        return _StockAcctShortError;
                    }
                    break;
                case VolT0CSVLineFields.StockAcctLong:
                    if (!IsStockAcctLongValide())
                    {
                        return _StockAcctLongError;
                    }
                    break;
                default:
                    return string.Empty;
            }
            return string.Empty;
        }

        private bool IsAccountLongValide()
        {
            // Long and short accounts use the same adapter lookup, keyed by account and account
            // type.
            return CATSAccountInfoAdapter.IsAccountValide(this.AcctLong, this.AcctTypeLong);
        }

        private bool IsAccountShortValide()
        {
            return CATSAccountInfoAdapter.IsAccountValide(this.AcctShort, this.AcctTypeShort);
        }

        private bool IsSymbolValide()
        {
            // A symbol is valid only if the market-data manager returns a commodity for the full
            // symbol, exchange included.
            return CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(this.SymbolFull) != null;
        }

        private bool IsTradeSideLongValide()
        {
            return !string.IsNullOrEmpty(this.TradeSideLong);
        }

        private bool IsTradeSideShortValide()
        {
            return !string.IsNullOrEmpty(this.TradeSideShort);
        }

        private bool IsTargetRateValide()
        {
            // The rate must lie in (0, 1]: 0.5 passes, 0 and 1.2 fail.
            return !double.IsNaN(this.TargetRate) && this.TargetRate >0 && this.TargetRate <=1;
        }

        private bool IsTargetQtyValide()
        {
            return this.TargetQty > 0;
        }

        private bool IsTargetAmtValide()
        {
            return this.TargetAmt > 0;
        }

        private bool IsMaxNetQtyValide()
        {
            return this.MaxNetQty > 0;
        }

        private bool IsMaxLossValide()
        {
            return !double.IsNaN(this.MaxLoss) && this.MaxLoss > 0;
        }

        /// <summary>
        /// DateTime.MinValue is treated as "no valid time"; any other parsed value passes, with no
        /// check on its order against EndTime.
        /// </summary>
        private bool IsStartTimeValide()
        {
            return this.StartTime != DateTime.MinValue;
        }

        private bool IsEndTimeValide()
        {
            return this.EndTime != DateTime.MinValue;
        }

        /// <summary>
        /// Only exact matches of the two style constants pass, so any other text read from the
        /// style column makes the row invalid.
        /// </summary>
        private bool IsTradeStyleValide()
        {
            return this.TradingStyle == VolT0Param._TradingStylePerfermancePrefer ||
                   this.TradingStyle == VolT0Param._TradingStyleWithdrawPrefer;
        }
        /// <summary>
        /// A blank stock account is allowed. Otherwise it must match one of the account's stock
        /// accounts on the symbol's exchange; the exchange is compared case-insensitively, the
        /// account number exactly.
        /// </summary>
        private bool IsStockAcctShortValide()
        {
            string exchange = WHelper.ExtractExchange(this.SymbolFull);
            return this.StockAcctShort.IsNullOrEmptyOrWhiteSpace() || WHelper.GetStockAccts(this.AcctTypeShort, this.AcctShort).FirstOrDefault(x => x.Exchange.ToUpper() ==exchange.ToUpper() && x.StockAcct == this.StockAcctShort) != null;
        }
        /// <summary>
        /// Mirrors the short-side check, using the long account and its stock account.
        /// </summary>
        private bool IsStockAcctLongValide()
        {
            string exchange = WHelper.ExtractExchange(this.SymbolFull);
            return this.StockAcctLong.IsNullOrEmptyOrWhiteSpace() || WHelper.GetStockAccts(this.AcctTypeLong, this.AcctLong).FirstOrDefault(x => x.Exchange.ToUpper() == exchange.ToUpper() && x.StockAcct == this.StockAcctLong) != null;
        }

    }
}
