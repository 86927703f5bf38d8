/*
 * Runs a dialog that imports a CSV of credit close-position algo instructions, logs each row's
 * account in on a background loop, shows reference buy and sell totals, and on confirmation starts
 * one algo instance per row. Picking a file sets FileName, which resets state and calls LoadFile;
 * ParseFileContent builds one row view model per CSV line, queues each for login and hooks its
 * login result. RunDoAccountLogin drains that queue on a worker task. A generation counter shared
 * under a lock makes callbacks and loops from an earlier load stop counting. AddCommand is enabled
 * only after every row has logged in successfully and passes IsValide; StartStrategy then hands
 * the rows to StartInstanceOnebyOne, which starts them strictly one after another.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSCS.Utils.CSVFile;
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Threading;
using WCATSWPF.ViewModel.Strategy.Algo;
using System.Data;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    /// <summary>
    /// Derives from CloseableViewModel, whose CloseCommand AddCommand runs to close the dialog once
    /// the start has been kicked off.
    /// </summary>
    public class CreditAlgoCloseCSVImportViewModel : CloseableViewModel
    {
        public string FileName
        {
            get
            {
                return _FileName;
            }
            // Setting a new path clears the previous rows, invalid flag and error first, then
            // loads at once. Setting the same path again does nothing, so reloading an unchanged
            // path goes through LoadFileCommand.
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    this.OnPropertyChanged("FileName");
                    // Cleared before LoadFile so that if parsing throws, the grid shows no rows
                    // from the previous file.
                    this.Lines = null;
                    this.HasInvalideLine = false;
                    ErrorMsg = string.Empty;
                    this.LoadFile();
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

        /// <summary>
        /// Set to false at the start of every parse and set to true only from a login callback,
        /// after every row has logged in successfully. It can therefore be written from a non-UI
        /// thread.
        /// </summary>
        public bool CsvIsValid
        {
            get
            {
                return _CsvIsValid;
            }
            set
            {
                if (_CsvIsValid != value)
                {
                    _CsvIsValid = value;
                    this.OnPropertyChanged("CsvIsValid");
                }
            }
        }

        public List<CreditAlgoCloseCSVLineViewModel> Lines
        {
            get
            {
                return _Lines;
            }
            // InvalidateRequerySuggested makes WPF re-run the CanExecute predicates, which read
            // Lines, so the buttons follow the newly loaded rows.
            set
            {
                if (_Lines != value)
                {
                    _Lines = value;
                    this.OnPropertyChanged("Lines");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// True when at least one parsed row fails IsValide. While it is set, CsvIsValid is never
        /// raised and the totals become NaN.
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
        /// Lazily creates the start command. Executing it asks for a Yes/No confirmation; anything
        /// other than Yes returns without starting anything.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    _Addcommand = new RelayCommand((o) =>
                    {
                        {
                            var result = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmAllStart"), ResourcesHelper.GetResource("Res_Remind"), System.Windows.MessageBoxButton.YesNo);
                            if (result != System.Windows.MessageBoxResult.Yes)
                            {
                                return;
                            }
                            this.StartStrategy();
                            // Closing follows StartStrategy directly. With several rows the starts
                            // continue on a worker task after the dialog closes.
                            this.CloseCommand.Execute("");
                        }
                    }, (o) =>
                    {
                        // Enabled only when all rows have logged in (CsvIsValid), rows are loaded
                        // and none fails IsValide. It is re-checked when the login loop signals
                        // completion through InvalidateRequerySuggested.
                        return CsvIsValid && this.Lines != null && this.Lines.FirstOrDefault(x => !x.IsValide()) == null;
                    });
                }
                return _Addcommand;
            }
        }

        /// <summary>
        /// Queue of rows still waiting for DoAccountLogin. ParseFileContent fills it and the
        /// RunDoAccountLogin loop drains it; both sides hold _doLoginLock.
        /// </summary>
        private readonly List<CreditAlgoCloseCSVLineViewModel> _DoAccountLoginList = new List<CreditAlgoCloseCSVLineViewModel>();
        private readonly object _doLoginLock = new object();
        /// <summary>
        /// Guards _LoginGeneration, _LoginCompleteCount and _LoginIsComplete, which are shared by
        /// the parser, the login loop and login callbacks.
        /// </summary>
        private readonly object _calLoginCountLock = new object();

        /// <summary>
        /// The target type is fixed for the life of the dialog; Amt shows the Res_Element unit
        /// text, every other type shows Res_Shares.
        /// </summary>
        public CreditAlgoCloseCSVImportViewModel(CreditAlgoCloseCSVImportTargetType targetType) 
        {
            TargetType = targetType;
            UnitText = TargetType == CreditAlgoCloseCSVImportTargetType.Amt ? ResourcesHelper.GetResource("Res_Element") : ResourcesHelper.GetResource("Res_Shares");
        }

        /// <summary>
        /// Rechecks that rows exist and are all valid, because the command may run after state has
        /// changed.
        /// </summary>
        private void StartStrategy()
        {
            List<CreditAlgoCloseCSVLineViewModel> startInstanceList;

            if (this.Lines == null
                || this.Lines.FirstOrDefault(x => !x.IsValide()) != null)
            {
                return;
            }
            // Copies Lines into a new list, so the worker iterates a fixed list even if Lines is
            // replaced by a reload.
            startInstanceList = new List<CreditAlgoCloseCSVLineViewModel>();
            foreach (var line in this.Lines)
            {
                startInstanceList.Add(line);
            }
            if (startInstanceList.Count() == 0)
            {
                return;
            }
            // A single row is started on the calling thread. Several rows go to a worker task,
            // because each start blocks on WaitOne until its callback arrives.
            if (startInstanceList.Count() == 1)
            {
                this.StartInstanceOnebyOne(startInstanceList);
                return;
            }
            else
            {
                Task.Factory.StartNew(() =>
                {
                    this.StartInstanceOnebyOne(startInstanceList);
                });
            }
        }

        /// <summary>
        /// Starts the instances in list order. For Amt targets it first checks that every algo
        /// accepts an amount target, then for each row checks payoff, starts the algo and waits for
        /// its result before moving to the next row.
        /// </summary>
        private async void StartInstanceOnebyOne(List<CreditAlgoCloseCSVLineViewModel> startInstanceList)
        {
            if (startInstanceList == null || startInstanceList.Count() == 0)
            {
                return;
            }
            DateTime beforeDt = DateTime.Now;
            if (TargetType == CreditAlgoCloseCSVImportTargetType.Amt)
            {
                // Counts rows whose algo rejects amount targets and gathers their distinct
                // AlgoIDs. For example, three unsupported rows using algos A, A and B give a count
                // of 3 and a message listing A，B. Any such row aborts the whole batch before any
                // start.
                int targetQty = 0;
                HashSet<string> unsupportAmtAlgoId = new HashSet<string>();
                foreach (var algo in startInstanceList)
                {
                    if (!algo.ConvertToAlgoParam().IsSupportAmtTarget)
                    {
                        targetQty += 1;
                        unsupportAmtAlgoId.Add(algo.AlgoID);
                    }
                }
                if (targetQty > 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Algo") + string.Join("，", unsupportAmtAlgoId.ToArray()) + ResourcesHelper.GetResource("Res_OrderByTargetAmountIsNotSupported"),
                        ResourcesHelper.GetResource("Res_Remind"));
                    return;
                }
            }
            // Collects per-row payoff failures so they can be shown together in one message after
            // the loop.
            List<string> resultVal = new List<string>();
            for (int i = 0; i < startInstanceList.Count; ++i)
            {
                // A fresh event for each row. The StartAlgo callback sets it and WaitOne below
                // blocks until then, so instances are started one at a time.
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic["account"] = startInstanceList[i].Account;
                dic["accountType"] = startInstanceList[i].AccountType;
                dic["symbolFull"] = startInstanceList[i].SymbolFull;
                if (TargetType == CreditAlgoCloseCSVImportTargetType.Amt)
                {
                    // Amount mode passes the target through double.Parse and back to text; text
                    // that is not a number throws a FormatException here.
                    dic["targetAmt"] = double.Parse(startInstanceList[i].TargetQty).ToString();
                }
                else
                {
                    dic["targetQty"] = startInstanceList[i].TargetQty.ToString();
                }
                // Operate types other than the three mapped codes give an empty trade side.
                dic["tradeSide"] = this.GetTradeSideFromOperateType(startInstanceList[i].OperateType);


                // A row whose payoff check fails is logged, recorded in resultVal and skipped; the
                // remaining rows are still processed.
                var resultPay = await CATSCreditClosePositionAdapter.CheckDrdtPayoff(startInstanceList[i].Account);
                if (!resultPay.retVal)
                {
                    WHelper.AppendEventLog(LogLevel.Info, "start algo failed:unapplied close order：" + startInstanceList[i].Account);

                    // Row numbers in this message are 1-based (i + 1).
                    resultVal.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + "行" + ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") + "："
                        + ResourcesHelper.GetResource("Res_TheClientDidNotApplyForALiquidationOrder") +"：" + "{1}", i + 1, startInstanceList[i].Account));
                    continue;
                }
                var algoParam = startInstanceList[i].ConvertToAlgoParam();
                // Builds the add view model from the field dictionary and the row's algo
                // parameters, then starts the instance without showing that view.
                var vm = new CreditAlgoCloseAddViewModel(dic, algoParam, "CreditAlgoClose");
                if (vm != null)
                {
                    vm.StartAlgo((ret, instanceId) =>
                     {
                         // Success needs both ret and a non-empty instanceId. On failure
                         // instanceId carries the text shown to the user in the else branch.
                         if (ret && instanceId.Length > 0)
                         {
                             // All optional request fields start empty and are filled only for the
                             // operate types below that use them.
                             CommitAlgoInstanceParamReq commitAlgoInstanceParamReq = new CommitAlgoInstanceParamReq();
                             commitAlgoInstanceParamReq.acct = startInstanceList[i].Account;
                             commitAlgoInstanceParamReq.acctType = startInstanceList[i].AccountType;
                             commitAlgoInstanceParamReq.algoId = algoParam.AlgoId;
                             commitAlgoInstanceParamReq.algoInstanceId = instanceId;
                             commitAlgoInstanceParamReq.stockAccount = "";
                             commitAlgoInstanceParamReq.compactIdStr = "";
                             commitAlgoInstanceParamReq.cashgroupProp = "";
                             if (startInstanceList[i].OperateType == "MQCK")
                             {
                                 //卖出平仓：需要传入stockAccount和券源类型
                                 commitAlgoInstanceParamReq.stockAccount = startInstanceList[i].StockAccount;
                                 commitAlgoInstanceParamReq.compactIdStr = WConst.CreditAlgoCloseCompactTypeMap["HYBH"];
                             }
                             else if (startInstanceList[i].OperateType == "MQHK" || startInstanceList[i].OperateType == "MQHQ")
                             {
                                 // Uses the contract ids as ParseFileContent prepared them:
                                 // semicolons turned into commas and trailing commas removed, so
                                 // "A;B;" arrives as "A,B".
                                 commitAlgoInstanceParamReq.compactIdStr = startInstanceList[i].CompactId;
                             }
                             // cashgroupProp is filled only when the row's compact type is a key
                             // of the Soucre map; otherwise it stays empty.
                             if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(startInstanceList[i].CompactType))
                             {
                                 commitAlgoInstanceParamReq.cashgroupProp = WConst.CreditAlgoCloseCompactType2Cashgroup[startInstanceList[i].CompactType];
                             }
                             // The commit result arrives in its own callback. autoEvent is set
                             // right after this call is issued, not after the commit completes, so
                             // the next row can start while a commit is still pending.
                             CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(commitAlgoInstanceParamReq, (retCommit, retmsg) =>
                             {
                                 if (!retCommit)
                                 {
                                     // The message box is marshalled to the UI thread because the
                                     // commit callback may run on another thread.
                                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                     {
                                         MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") +"：" + retmsg, ResourcesHelper.GetResource("Res_Remind"));
                                     }), new object[] { });
                                 }
                             });
                         }
                         else
                         {
                             // Copies the row number into a local before the dispatcher runs the
                             // message later.
                             int lineNo = i + 1;
                             Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                             {
                                 MessageBoxUtils.WPFMessageBox.Show( "第" + Convert.ToString(lineNo) + "行" + ResourcesHelper.GetResource("Res_AlgorithmFailedToStart") +"：" + instanceId, ResourcesHelper.GetResource("Res_Remind"));
                             }), new object[] { });
                         }
                         // Reached on both branches, so WaitOne below is always released once
                         // StartAlgo reports back.
                         autoEvent.Set();
                     }, false);
                    // Blocks the current thread until this row's start callback has run.
                    autoEvent.WaitOne();
                }
            }
            // Shows all payoff failures in one message, one line per row.
            if (resultVal.Count > 0)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Join("\r\n", resultVal.ToArray()), ResourcesHelper.GetResource("Res_Remind"));
                }), new object[] { });
            }
            // Logs how many rows were processed and the elapsed milliseconds since beforeDt.
            WHelper.AppendEventLog(LogLevel.Warn, $"{startInstanceList.Count} strategyinstance start total {(DateTime.Now - beforeDt).TotalMilliseconds} ms");
        }

      

        /// <summary>
        /// Opens the selected file with the default application through the shell; a failed launch
        /// is reported in an error message box.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    _OpenFileCommand = new RelayCommand((o) =>
                    {
                        if (!string.IsNullOrEmpty(this.FileName))
                        {
                            try
                            {
                                Process process = new Process();
                                process.StartInfo = new ProcessStartInfo(this.FileName);
                                process.StartInfo.UseShellExecute = true;
                                process.Start();
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                        }
                    }, (o) =>
                    {
                        return !string.IsNullOrEmpty(FileName);
                    });

                }
                return _OpenFileCommand;
            }
        }


        /// <summary>
        /// Reloads the current path with the same reset the FileName setter does, for re-reading a
        /// file whose path did not change.
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    _LoadFileCommand = new RelayCommand((o) =>
                    {
                        this.ErrorMsg = string.Empty;
                        this.Lines = null;
                        this.HasInvalideLine = false;
                        this.LoadFile();
                    }, (o) =>
                    {
                        return !string.IsNullOrEmpty(this.FileName);
                    });
                }
                return _LoadFileCommand;
            }
        }

        /// <summary>
        /// Shows a WinForms open dialog with the CSV filter selected (FilterIndex is 1-based).
        /// Confirming assigns FileName, which triggers the load; cancelling changes nothing.
        /// </summary>
        public ICommand SwitchFileCommand
        {
            get
            {
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand((param) =>
                    {
                        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                        openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.Multiselect = false;
                        if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            this.FileName = openFileDialog.FileName;
                        }
                    });

                }
                return _SwitchFileCommand;
            }
        }

        /// <summary>
        /// The background login loop starts after parsing and picks up the rows that
        /// ParseFileContent queued. Any parse error is shown through ErrorMsg, and both totals
        /// become NaN.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                var lines = ParseFileContent(this.FileName);
                if (lines != null && lines.Count() > 0)
                {
                    // The login loop is started only when at least one row was parsed, and it
                    // starts before the invalid-row check.
                    RunDoAccountLogin();
                    var invalideItem = lines.FirstOrDefault(x => !x.IsValide());
                    if (invalideItem != null)
                    {
                        this.HasInvalideLine = true;
                    }
                }
                // Assigned even when the file yields no rows, so an empty file shows an empty grid
                // rather than none.
                this.Lines = lines;
                if (!this.HasInvalideLine)
                {
                    // Totals are computed only when every row is valid.
                    DoCalculateBuySellReferenceAmountInfo(this.Lines);
                }
                else 
                {
                    this.ReferenceTatoalBuyAmount = double.NaN;
                    this.ReferenceTatoalSellAmount = double.NaN;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                this.ReferenceTatoalBuyAmount = double.NaN;
                this.ReferenceTatoalSellAmount = double.NaN;
            }
        }

        /// <summary>
        /// Returns false at the first repeated account and symbol pair, using keys such as "A1_S1";
        /// it returns true for an empty list.
        /// </summary>
        public static bool CheckRepeat(List<CreditAlgoCloseCSVLineViewModel> lines)
        {
            HashSet<string> headSet = new HashSet<string>();
            foreach (CreditAlgoCloseCSVLineViewModel line in lines)
            {
                string head = String.Format("{0}_{1}", line.Account, line.SymbolFull);
                if (headSet.Contains(head))
                    return false;
                else
                    headSet.Add(head);
            }
            return true;
        }

        /// <summary>
        /// Reads the CSV into row view models. It starts a new login generation, rejects the file
        /// unless every non-blank row has exactly ten fields, queues each row for login and counts
        /// its login results toward completion and success.
        /// </summary>
        private List<CreditAlgoCloseCSVLineViewModel> ParseFileContent(string fileName)
        {
            int loginGeneration;
            lock (_calLoginCountLock)
            {
                // Bumping the generation makes callbacks and loops from an earlier load see a
                // mismatch and stop counting or looping.
                loginGeneration = ++this._LoginGeneration;
                this._LoginCompleteCount = 0;
                this._LoginIsComplete = false;
            }
            using (var csvReader = new CSVReader(fileName, ',', '"', false))
            {
                // This count is reset here and incremented with Interlocked in the callbacks
                // below.
                this._LoginSuccessCount = 0;
                this.CsvIsValid = false;
                List<CreditAlgoCloseCSVLineViewModel> lines = new List<CreditAlgoCloseCSVLineViewModel>();
                // Drops rows with no fields or a single blank field, so blank lines count neither
                // as data nor toward the completion targets.
                var strings = csvReader.Lines().Where(x => x.Length != 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();
                List<String> formatCheck = new List<String>();
                for (int i = 0; i < strings.Count; i++)
                {
                    // Every bad row is collected first, then reported in a single exception that
                    // LoadFile shows through ErrorMsg.
                    if (strings[i].Length != 10)
                    {
                        formatCheck.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements"), i));
                    }
                }
                if (formatCheck.Count > 0)
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", formatCheck.ToArray())));

                // Field order is 0 account, 1 stock account, 2 operate type, 3 compact type, 4
                // symbol, 5 order type, 6 contract ids, 7 target, 8 algo id, 9 param.
                foreach (string[] row in strings)
                {
                    var csvLine = new CreditAlgoCloseCSVLineViewModel();
                    csvLine.AccountType = CATSBizBase.ACCT_TYPE_HS_CREDIT_CLOSE;
                    csvLine.Account = row[0].Trim();        //资金账号
                    csvLine.StockAccount = row[1].Trim();   //股东代码
                    csvLine.OperateType = row[2].Trim();    //操作类型
                    csvLine.CompactType = row[3].Trim();    //合约类型
                    // If padding the symbol or adding the exchange throws, the raw trimmed symbol
                    // is kept.
                    try
                    {
                        String symbol = WHelper.PadSymbol(row[4].Trim());
                        csvLine.SymbolFull = WHelper.AppendExchange(symbol, true, true);
                    }
                    catch (Exception ex)
                    {
                        csvLine.SymbolFull = row[4].Trim();
                    }      //证券代码
                    csvLine.OrderType = row[5].Trim();
                    csvLine.CompactId = row[6].Trim().Replace(';', ','); ; //合同Id
                    csvLine.CompactId = csvLine.CompactId.TrimEnd(',');
                    csvLine.TargetQty = row[7].Trim();      //目标金额
                    csvLine.AlgoID = row[8].Trim();         //算法ID
                    csvLine.Param = row[9].Trim();
                    // Queued under the lock because the login loop may be draining the queue at
                    // the same time.
                    lock (_doLoginLock)
                    {
                        _DoAccountLoginList.Add(csvLine);
                    }
                    // The handler captures this load's generation and the filtered row count.
                    // Every result event counts toward completion, and only successes count toward
                    // validity.
                    csvLine.LoginResultChanged += (o, e) =>
                    {
                        lock (_calLoginCountLock)
                        {
                            if (loginGeneration != this._LoginGeneration)
                            {
                                return;
                            }
                            this._LoginCompleteCount += 1;
                            // Completion is reached when the count equals the number of rows; with
                            // 3 rows, the third result event sets the flag and requeries commands
                            // on the UI thread.
                            if (this._LoginCompleteCount == strings.Count)
                            {
                                this._LoginIsComplete = true;
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }), new object[] { });
                            }
                        }
                        if (csvLine.LoginResult == AccountLoginResultType.SUCCESS)
                        {
                            // CsvIsValid turns true only when the success count reaches the row
                            // count; with 3 rows, a single failed login keeps it false for this
                            // load.
                            if (Interlocked.Increment(ref this._LoginSuccessCount) == strings.Count)
                            {
                                this.CsvIsValid = !this.HasInvalideLine;
                            }
                        }
                    };
                    lines.Add(csvLine);
                }
                return lines;
            }
        }

        /// <summary>
        /// Captures the current generation and runs a worker loop that logs in every queued row.
        /// The loop ends when a newer load changes the generation, or when all results are in, in
        /// which case it resets the completion state; otherwise it re-polls every 10 ms.
        /// </summary>
        private void RunDoAccountLogin() 
        {
            int loginGeneration;
            lock (_calLoginCountLock)
            {
                loginGeneration = this._LoginGeneration;
            }
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    lock (_calLoginCountLock)
                    {
                        if (loginGeneration != this._LoginGeneration)
                        {
                            break;
                        }
                        if (this._LoginIsComplete)
                        {
                            this._LoginCompleteCount = 0;
                            this._LoginIsComplete = false;
                            break;
                        }
                    }
                    lock (_doLoginLock)
                    {
                        // Throttles logins: after every 21st call the loop sleeps 100 ms, so 50
                        // queued rows pause after the 21st and the 42nd.
                        int tmp_index = 0;
                        foreach (var line in this._DoAccountLoginList)
                        {
                            tmp_index += 1;
                            line.DoAccountLogin();
                            if (tmp_index > 20) 
                            {
                                Thread.Sleep(100);
                                tmp_index = 0;
                            }
                        }
                        // Cleared while still holding the lock, so rows queued by a concurrent
                        // parse wait until this pass has finished.
                        this._DoAccountLoginList.Clear();
                    }
                    Thread.Sleep(10);
                }
            });
        }

        /// <summary>
        /// Set only by the constructor; Amt means targets are amounts, any other value means share
        /// quantities.
        /// </summary>
        public CreditAlgoCloseCSVImportTargetType TargetType
        {
            get
            {
                return _TargetType;
            }
            private set
            {
                if (_TargetType != value)
                {
                    _TargetType = value;
                    this.OnPropertyChanged("TargetType");
                }
            }
        }

        /// <summary>
        /// Plain property with no change notification; it is set once in the constructor.
        /// </summary>
        public String UnitText { get; set; } = String.Empty;

        /// <summary>
        /// Number of login results received for the current generation, compared against the row
        /// count.
        /// </summary>
        private int _LoginCompleteCount = 0;

        /// <summary>
        /// Number of successful logins for the current load, updated with Interlocked.
        /// </summary>
        private int _LoginSuccessCount = 0;

        /// <summary>
        /// Set when every row has reported a result; it tells the login loop to stop.
        /// </summary>
        private bool _LoginIsComplete = false;

        /// <summary>
        /// Incremented by each parse; loops and callbacks holding an older value stop acting.
        /// </summary>
        private int _LoginGeneration = 0;

        public double ReferenceTatoalBuyAmount
        {
            get
            {
                return _ReferenceTatoalBuyAmount;
            }
            set
            {
                if (_ReferenceTatoalBuyAmount != value)
                {
                    _ReferenceTatoalBuyAmount = value;
                    this.OnPropertyChanged("ReferenceTatoalBuyAmount");
                }
            }
        }

        public double ReferenceTatoalSellAmount
        {
            get
            {
                return _ReferenceTatoalSellAmount;
            }
            set
            {
                if (_ReferenceTatoalSellAmount != value)
                {
                    _ReferenceTatoalSellAmount = value;
                    this.OnPropertyChanged("ReferenceTatoalSellAmount");
                }
            }
        }

        /// <summary>
        /// Sums reference buy and sell values into the two total properties, in units of ten
        /// thousand. Amt mode adds the target itself, and a target that does not parse as a double
        /// adds 0. Quantity mode adds previous close times quantity times commodity multiplier; for
        /// example 10 × 2000 × 1 = 20000, shown as 2.
        /// </summary>
        public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<CreditAlgoCloseCSVLineViewModel> instructions)
        {
            double totalBuyReferenceAmount = 0;
            double totalSellReferenceAmount = 0;

            if (instructions != null && instructions.Count() > 0)
            {
                if (TargetType == CreditAlgoCloseCSVImportTargetType.Amt)   // 以金额为目标
                {
                    foreach (var order in instructions)
                    {
                        double amount = 0;
                        if (order.TargetQty.IsDouble())
                        {
                            amount = order.TargetQty.ToDouble(-1);
                        }
                        // Rows that WHelper does not judge to be on the buy side are added to the
                        // sell total.
                        if (WHelper.IsBuyTradeSide(GetTradeSideFromOperateType(order.OperateType)))
                        {
                            totalBuyReferenceAmount += amount;
                        }
                        else
                        {
                            totalSellReferenceAmount += amount;
                        }
                    }
                }
                else    // 以股数为目标
                {
                    foreach (var order in instructions)
                    {
                        int quantitiy = 0;
                        if (order.TargetQty.IsInt())
                        {
                            quantitiy = order.TargetQty.ToInt(-1);
                        }
                        if (WHelper.IsBuyTradeSide(GetTradeSideFromOperateType(order.OperateType)))
                        {
                            totalBuyReferenceAmount += WHelper.GetPrevClosePrice(order.SymbolFull) * quantitiy * CATSBizBase.GetCommodityMultiplier(order.SymbolFull, order.AccountType);
                        }
                        else
                        {
                            totalSellReferenceAmount += WHelper.GetPrevClosePrice(order.SymbolFull) * quantitiy * CATSBizBase.GetCommodityMultiplier(order.SymbolFull, order.AccountType);
                        }
                    }
                }
            }
            //加标以万元为单位
            totalBuyReferenceAmount = totalBuyReferenceAmount / 10000;
            totalSellReferenceAmount = totalSellReferenceAmount / 10000;

            this.ReferenceTatoalBuyAmount = totalBuyReferenceAmount;
            this.ReferenceTatoalSellAmount = totalSellReferenceAmount;
        }

        /// <summary>
        /// Maps the three known operate codes to trade-side codes by exact, case-sensitive
        /// comparison; any other value returns an empty string.
        /// </summary>
        private String GetTradeSideFromOperateType(String operateType)
        {
            String tradeSide = String.Empty;
            if (operateType == "MQHQ")
            {
                tradeSide = "C";
            }
            else if (operateType == "MQCK")
            {
                tradeSide = "2";
            }
            else if (operateType == "MQHK")
            {
                tradeSide = "D";
            }
            return tradeSide;
        }

        /// <summary>
        /// Backing fields for the notifying properties and the lazily created commands above.
        /// </summary>
        private string _FileName;
        private string _ErrorMsg;
        private bool _CsvIsValid;
        private List<CreditAlgoCloseCSVLineViewModel> _Lines;
        private bool _HasInvalideLine;
        private ICommand _Addcommand;
        private CreditAlgoCloseCSVImportTargetType _TargetType;
        private ICommand _OpenFileCommand;
        private ICommand _LoadFileCommand;
        private ICommand _SwitchFileCommand;
        private double _ReferenceTatoalBuyAmount;
        private double _ReferenceTatoalSellAmount;
    }
}
