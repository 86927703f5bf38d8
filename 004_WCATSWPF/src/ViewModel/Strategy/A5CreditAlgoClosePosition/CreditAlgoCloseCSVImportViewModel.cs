/*
 * Imports a CSV of credit-account close-position instructions, logs in every row's account in the
 * background, and then starts one close algorithm per row in turn. Setting FileName or running
 * LoadFileCommand clears the previous state and calls LoadFile. LoadFile advances a load
 * generation, starts the login poller, parses the rows and queues them for login. Each row's
 * LoginResultChanged handler counts results under _calLoginCountLock, and CsvIsValid turns true
 * only once every row has logged in successfully. AddCommand then runs StartStrategy, which starts
 * the rows one by one, waiting for each start callback and then committing extra close parameters.
 */
using ICSharpCode.AvalonEdit;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using CATSBizManager_CSharp;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    /// <summary>
    /// 信用账户一键平仓策略批量导入
    /// </summary>
    public class CreditAlgoCloseCSVImportViewModel : CloseableViewModel
    {
        #region 参数在创建前设置

        /// <summary>
        /// Set by the constructor from TargetType: the Res_Element resource for amount imports,
        /// Res_Shares otherwise. Because the setter is public, a caller can still overwrite it.
        /// </summary>
        public string UnitText { get; set; } = string.Empty;

        #endregion


        #region 属性

        private string _FileName;
        /// <summary>
        /// Assigning a different path reparses the file at once. Assigning the same path does
        /// nothing, so re-reading an unchanged path needs LoadFileCommand.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                    // Drops the previous rows and flags before LoadFile, so a parse that throws
                    // leaves only the new error on screen, not stale rows.
                    Lines = null;
                    HasInvalideLine = false;
                    ErrorMsg = string.Empty; //设置文件名时，占先清空错误提示
                    LoadFile();
                }
            }
        }

        /// <summary>
        /// The poller reads the operator number and password when it logs each row in, so they must
        /// be set before FileName triggers a load.
        /// </summary>
        public string OperatorNo { get; set; } = string.Empty;

        public string OperatorPasswd { get; set; } = string.Empty;



        private string _ErrorMsg;
        public string ErrorMsg
        {
            get { return _ErrorMsg; }
            set
            {
                if (_ErrorMsg != value)
                {
                    _ErrorMsg = value;
                    OnPropertyChanged("ErrorMsg");
                }
            }
        }

        /// <summary>
        /// Set to false at the start of every parse. It becomes true only when every row's login
        /// succeeded and no row failed its own check. AddCommand's CanExecute depends on it.
        /// </summary>
        private bool _CsvIsValid;
        public bool CsvIsValid
        {
            get { return _CsvIsValid; }
            set
            {
                if (_CsvIsValid != value)
                {
                    _CsvIsValid = value;
                    OnPropertyChanged("CsvIsValid");
                }
            }
        }
        /// <summary>
        /// The setter calls InvalidateRequerySuggested so that the CanExecute of the commands is
        /// re-evaluated whenever the row list is replaced.
        /// </summary>
        private List<CreditAlgoCloseCSVLineViewModel> _Lines;
        public List<CreditAlgoCloseCSVLineViewModel> Lines
        {
            get { return _Lines; }
            set
            {
                if (_Lines != value)
                {
                    _Lines = value;
                    OnPropertyChanged("Lines");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Queue shared between ParseFileContent, which adds rows, and the login poller, which logs
        /// them in and empties it. Both sides hold _doLoginLock.
        /// </summary>
        private List<CreditAlgoCloseCSVLineViewModel> _DoAccountLoginList = new List<CreditAlgoCloseCSVLineViewModel>();
        private object _doLoginLock = new object();
        /// <summary>
        /// Guards _LoadGeneration, _LoginCompleteCount and _LoginIsComplete, which the parse, the
        /// row handlers and the poller thread all read and write.
        /// </summary>
        private object _calLoginCountLock = new object();


        /// <summary>
        /// True when any parsed row fails IsValide. It suppresses the reference totals and stops a
        /// login pass from marking the CSV valid.
        /// </summary>
        private bool _HasInvalideLine;
        public bool HasInvalideLine
        {
            get { return _HasInvalideLine; }
            set
            {
                if (_HasInvalideLine != value)
                {
                    _HasInvalideLine = value;
                    OnPropertyChanged("HasInvalideLine");
                }
            }
        }

        private ICommand _Addcommand;
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    _Addcommand = new RelayCommand(o =>//add
                    {
                        // Anything other than Yes returns with nothing started and the window left
                        // open.
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmAllStart"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                        StartStrategy();

                        // StartStrategy returns before the rows finish starting: the work runs
                        // either on a background task or as an async void past its first await.
                        // The window therefore closes while starts are still in progress.
                        this.CloseCommand.Execute("");

                    }, o =>
                    {
                        // Enabled only when all logins succeeded, rows are loaded, and no row
                        // fails IsValide.
                        return CsvIsValid
                                             && Lines != null
                                             &&
                         Lines.FirstOrDefault(x => false == x.IsValide()) == null;
                    });
                }
                return _Addcommand;
            }
        }

        private CreditAlgoCloseCSVImportTargetType _TargetType;
        public CreditAlgoCloseCSVImportTargetType TargetType
        {
            get { return _TargetType; }
            private set
            {
                if (_TargetType != value)
                {
                    _TargetType = value;
                    OnPropertyChanged("TargetType");
                }
            }
        }

        #endregion

        public CreditAlgoCloseCSVImportViewModel(CreditAlgoCloseCSVImportTargetType targetType)
        {
            TargetType = targetType;
            // Amount imports label the target column in currency units; quantity imports label it
            // in shares.
            UnitText = TargetType == CreditAlgoCloseCSVImportTargetType.Amt ? ResourcesHelper.GetResource("Res_Element") : ResourcesHelper.GetResource("Res_Shares");
        }

        /// <summary>
        /// Rechecks that every row is valid, then copies the rows into a list of its own, so the
        /// batch is unaffected if Lines is later replaced.
        /// </summary>
        private void StartStrategy()
        {
            if (Lines != null && Lines.FirstOrDefault(x => false == x.IsValide()) == null)
            {
                var startInstanceList = new List<CreditAlgoCloseCSVLineViewModel>();

                foreach (CreditAlgoCloseCSVLineViewModel line in Lines)
                {
                    startInstanceList.Add(line);
                }

                // With several rows the whole sequence runs on a pool task. A single row starts on
                // the calling thread and runs until its first await.
                if (startInstanceList.Count() > 1)
                {
                    Task.Factory.StartNew(() =>
                    {
                        StartInstanceOnebyOne(startInstanceList);
                    });
                }
                else
                {
                    StartInstanceOnebyOne(startInstanceList);
                }

            }

        }

        /// <summary>
        /// In amount mode, first checks that every row's algo supports amount targets and abandons
        /// the whole batch if any does not. It then handles rows in file order: builds the
        /// parameter dictionary, awaits the contract query, skips rows that are not applied, and
        /// starts the algo. The thread blocks until that start reports back, so two starts never
        /// overlap.
        /// </summary>
        private async void StartInstanceOnebyOne(List<CreditAlgoCloseCSVLineViewModel> startInstanceList)
        {
            if (startInstanceList == null || startInstanceList.Count() == 0)
            {
                return;
            }

            // Taken before any row is handled, so the logged time covers queries, waits and
            // skipped rows.
            DateTime beforeDt = DateTime.Now;

            if (TargetType == CreditAlgoCloseCSVImportTargetType.Amt)
            {
                var errCount = 0;
                // A set, so an algo used by several rows is named once while errCount counts rows.
                // Example: rows using unsupported algos A, A and B give errCount 3 and the message
                // lists A，B.
                var errAlgos = new HashSet<string>();
                foreach (var instruction in startInstanceList)
                {
                    var algoParam = instruction.ConvertToAlgoParam();
                    if (false == algoParam.IsSupportAmtTarget)
                    {
                        errCount++;
                        errAlgos.Add(instruction.AlgoID);
                    }
                }

                if (errCount > 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(
                                                 ResourcesHelper.GetResource("Res_Algo", WordsType.SpaceAfter) + string.Join("，", errAlgos.ToArray()) + ResourcesHelper.GetResource("Res_OrderByTargetAmountIsNotSupported", WordsType.SpaceBefore | WordsType.LowerFirst),
                                                 ResourcesHelper.GetResource("Res_Remind"));
                    return;
                }
            }

            for (int i = 0; i < startInstanceList.Count; i++)
            {
                // A fresh, unsignalled event for each row. The start callback sets it, and
                // WaitOne(-1) below waits with no timeout.
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                var dic = new Dictionary<string, string>();
                dic["account"] = startInstanceList[i].Account;
                dic["accountType"] = startInstanceList[i].AccountType;
                dic["symbolFull"] = startInstanceList[i].SymbolFull;
                if (TargetType == CreditAlgoCloseCSVImportTargetType.Amt)
                {
                    // The amount text is parsed and re-formatted, so "1000.50" is sent as
                    // "1000.5". A non-numeric value throws here.
                    dic["targetAmt"] = double.Parse(startInstanceList[i].TargetQty).ToString();
                }
                else
                {
                    dic["targetQty"] = startInstanceList[i].TargetQty.ToString();
                }

                // Operate types outside the three known codes map to an empty trade side.
                dic["tradeSide"] = GetTradeSideFromOperateType(startInstanceList[i].OperateType);

                //融资融券是否申报完成
                var ret2 = await CATSAwaitAdapter.ClientContractInfoQuery(startInstanceList[i].AccountType, startInstanceList[i].Account);
                // Counts as applied only when the query returned code 0, gave a result, and that
                // result's crdtFlag equals "3". Every other outcome skips the row.
                bool hasApplied = false;
                if (ret2.nRetCode == 0 && ret2.retVal != null)
                {
                    if (ret2.retVal.crdtFlag == "3")
                    {
                        hasApplied = true;
                    }
                }
                if (!hasApplied)
                {
                    WHelper.AppendEventLog(Const.LogLevel.Info, $"start algo failed:unapplied close order：{startInstanceList[i].Account}");
                    // Awaits the dispatched UI call, so the next row waits until that call
                    // completes. The continue below skips only this row.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart")
                                           + "：" + ResourcesHelper.GetResource("Res_TheClientDidNotApplyForALiquidationOrder") + "：" + startInstanceList[i].Account, ResourcesHelper.GetResource("Res_Remind"));
                    }));
                    continue;
                }

                var algoParam = startInstanceList[i].ConvertToAlgoParam();
                Algo.AlgoParamViewModel algoParamVM = algoParam;

                var algoVM = new CreditAlgoCloseAddViewModel(dic, algoParamVM);
                // Tags the started algo with this channel name.
                algoVM.SourceChannel = "creditClose";
                if (algoVM != null)
                {
                    // The callback receives a success flag and either the new instance ID or, on
                    // failure, text that is shown in place of an ID.
                    algoVM.StartAlgo((ret, instanceId) =>
                    {
                        if (ret && instanceId.Length > 0)
                        {
                            // Starts with empty stock account, compact IDs and cashgroup. The
                            // operate type and compact type then decide which of these are filled.
                            CommitAlgoInstanceParamReq req = new CommitAlgoInstanceParamReq();

                            req.acct = startInstanceList[i].Account;
                            req.acctType = startInstanceList[i].AccountType;
                            req.algoId = algoParamVM.AlgoId;
                            req.algoInstanceId = instanceId;
                            req.stockAccount = "";
                            req.compactIdStr = "";
                            req.cashgroupProp = "";
                            // For MQCK the row's stock account is sent, with a compact ID string
                            // taken from WConst under the key HYBH. For MQHK and MQHQ the row's
                            // own compact IDs are sent, already comma-joined by the parse.
                            if (startInstanceList[i].OperateType == "MQCK") //卖券还券
                            {
                                req.stockAccount = startInstanceList[i].StockAccount;
                                req.compactIdStr = WConst.CreditAlgoCloseCompactTypeMap["HYBH"];
                            }
                            else if (startInstanceList[i].OperateType == "MQHK" || startInstanceList[i].OperateType == "MQHQ")//卖券还款・买券还券
                            {
                                req.compactIdStr = startInstanceList[i].CompactId;
                            }
                            // cashgroupProp stays empty unless the row's CompactType is a key in
                            // CreditAlgoCloseCompactType2Soucre.
                            if (WConst.CreditAlgoCloseCompactType2Soucre.ContainsKey(startInstanceList[i].CompactType))
                            {
                                req.cashgroupProp = WConst.CreditAlgoCloseCompactType2Cashgroup[startInstanceList[i].CompactType];
                            }

                            // The commit reports back asynchronously. Only failures are surfaced,
                            // marshalled to the UI thread as a message box.
                            CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(req, (retCommit, retmsg) =>
                            {
                                if (!retCommit)
                                {
                                    //报错弹框
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AlgorithmFailedToStart")
                                                           + "：" + retmsg, ResourcesHelper.GetResource("Res_Remind"));
                                    }));
                                }

                            });

                        }
                        else
                        {
                            //报错弹框
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WPFMessageBox.Show("第" + Convert.ToString(i) + "行" + ResourcesHelper.GetResource("Res_AlgorithmFailedToStart")
                                                   + "：" + instanceId, ResourcesHelper.GetResource("Res_Remind"));
                            }));
                        }
                        // Set in both branches, so the waiting loop resumes whether the start
                        // succeeded or failed. The commit call does not hold the loop back.
                        autoEvent.Set();
                    }, false, "", "", "");
                    // Blocks the running thread until the callback above fires.
                    autoEvent.WaitOne(-1);
                }

            }
            // Elapsed wall time for the whole batch, logged with the row count.
            var totalMs = (DateTime.Now - beforeDt).TotalMilliseconds;
            WHelper.AppendEventLog(LogLevel.Info, $"{startInstanceList.Count()} strategyinstance start total {totalMs} ms");
        }

        #region 导入逻辑

        private ICommand _OpenFileCommand;
        /// <summary>
        /// Hands the loaded path to the shell, which opens it in whatever application is associated
        /// with the file. Any exception is shown in an error box rather than thrown.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    _OpenFileCommand = new RelayCommand(o =>
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            // use process to open file.
                            try
                            {
                                System.Diagnostics.Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true });
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"),
                                                   MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }, o => { return !string.IsNullOrEmpty(FileName); });
                }

                return _OpenFileCommand;
            }
        }


        private ICommand _LoadFileCommand;
        /// <summary>
        /// Reloads the current path even when it has not changed, clearing the error, the rows and
        /// the invalid flag first, as the FileName setter does.
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    _LoadFileCommand = new RelayCommand(o =>
                    {
                        //清空错误信息再导入
                        ErrorMsg = string.Empty;
                        Lines = null;
                        HasInvalideLine = false;

                        LoadFile();
                    }, o => { return !string.IsNullOrEmpty(FileName); });
                }

                return _LoadFileCommand;
            }
        }

        private ICommand _SwitchFileCommand;
        /// <summary>
        /// Choosing a file only assigns FileName. The reload happens only if the path differs from
        /// the current one, and cancelling changes nothing.
        /// </summary>
        public ICommand SwitchFileCommand
        {
            get
            {
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand(param =>
                    {
                        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                        openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.Multiselect = false;
                        var res = openFileDialog.ShowDialog();
                        if (res == System.Windows.Forms.DialogResult.OK)
                        {
                            FileName = openFileDialog.FileName; //triger the LoadFile() above
                        }
                    });
                }

                return _SwitchFileCommand;
            }
        }

        /// <summary>
        /// RunDoAccountLogin must run first: it advances the generation and starts the poller that
        /// consumes the rows ParseFileContent queues. When no login results can arrive,
        /// _LoginIsComplete is set here so that poller exits instead of looping.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                RunDoAccountLogin();
                List<CreditAlgoCloseCSVLineViewModel> lines = ParseFileContent(FileName);
                if (lines != null && lines.Count() > 0)
                {
                    // Valid means no row fails IsValide.
                    var isValid = lines.FirstOrDefault(x => x.IsValide() == false) == null;
                    HasInvalideLine = !isValid;
                }
                else
                {
                    // With zero rows no LoginResultChanged handler ever fires, so completion is
                    // marked directly.
                    lock (_calLoginCountLock)
                    {
                        _LoginIsComplete = true;
                    }
                }
                Lines = lines;

                // Totals are computed only for an all-valid file. Otherwise both are set to NaN so
                // the view shows no sum.
                if (!HasInvalideLine)
                {
                    //可能期货合约预估金额暂时没有，需要动态计算
                    DoCalculateBuySellReferenceAmountInfo(Lines);
                }
                else
                {
                    //清空合计金额显示
                    ReferenceTatoalBuyAmount = double.NaN;
                    ReferenceTatoalSellAmount = double.NaN;
                }

            }
            catch (Exception ex)
            {
                // Parse failures, including the combined field-count report, reach the view
                // through ErrorMsg.
                ErrorMsg = ex.Message;
                // Lines is still null when the parse threw before assigning rows. No handlers will
                // report in that case, so completion is marked to stop the poller.
                if (Lines == null)
                {
                    lock (_calLoginCountLock)
                    {
                        _LoginIsComplete = true;
                    }
                }

                //清空合计金额显示
                ReferenceTatoalBuyAmount = double.NaN;
                ReferenceTatoalSellAmount = double.NaN;
            }
        }


        /// <summary>
        /// Returns true when no two rows share both account and full symbol, using "account_symbol"
        /// as the key. Example: account 1001 listed twice with symbol X returns false at the second
        /// row. A null list throws.
        /// </summary>
        public static bool CheckRepeat(List<CreditAlgoCloseCSVLineViewModel> lines)
        {
            HashSet<string> accountSymbolSet = new HashSet<string>();
            foreach (CreditAlgoCloseCSVLineViewModel line in lines)
            {
                string key = $"{line.Account}_{line.SymbolFull}";
                if (accountSymbolSet.Contains(key))
                {
                    return false;
                }
                accountSymbolSet.Add(key);
            }
            return true;
        }

        /// <summary>
        /// Reads the file with comma separators and double-quote quoting. It captures the current
        /// load generation so its row handlers can tell whether a newer load has started since.
        /// </summary>
        private List<CreditAlgoCloseCSVLineViewModel> ParseFileContent(string fileName)
        {
            using (CSVReader reader = new CSVReader(fileName, ',', '\"', false))
            {
                // The success counter is reset for this file before any handler of the new rows
                // can run.
                _LoginSuccessCount = 0;
                int loadGeneration;
                lock (_calLoginCountLock)
                {
                    loadGeneration = _LoadGeneration;
                }
                CsvIsValid = false;
                List<CreditAlgoCloseCSVLineViewModel> lines = new List<CreditAlgoCloseCSVLineViewModel>();
                // Drops rows with no fields and rows whose single field is blank, so blank lines
                // count neither toward the field check nor toward the login totals.
                var allLines = reader.Lines().Where(x => (x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim())))).ToList();
                List<string> errorLines = new List<string>();
                for (int i = 0; i < allLines.Count; i++)
                {
                    // Every remaining row must have exactly 11 fields. Bad rows are collected,
                    // numbered by position in the filtered list starting at 0, and reported in a
                    // single exception, so any bad row yields no rows at all.
                    if (allLines[i].Length != 11)
                    {
                        errorLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements", WordsType.SpaceBefore | WordsType.SpaceAfter), i));
                    }
                }
                if (errorLines.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.SpaceAfter | WordsType.EndWithColon) + "\r\n{0}", string.Join("\r\n", errorLines)));

                }
                foreach (var items in allLines)
                {
                    // Column order: account type, account, stock account, operate type, compact
                    // type, symbol, order type, compact IDs, target quantity or amount, algo ID,
                    // param.
                    CreditAlgoCloseCSVLineViewModel line = new CreditAlgoCloseCSVLineViewModel();
                    line.AccountType = items[0].Trim();
                    line.Account = items[1].Trim();
                    line.StockAccount = items[2].Trim();
                    line.OperateType = items[3].Trim();
                    line.CompactType = items[4].Trim();
                    try
                    {
                        // Pads the symbol and appends its exchange. If either step throws, the raw
                        // trimmed text is kept so the row still loads and is left to the row's own
                        // check.
                        var fSymbol = WHelper.PadSymbol(items[5].Trim());
                        line.SymbolFull = WHelper.AppendExchange(fSymbol, true, true);
                    }
                    catch (Exception)
                    {
                        line.SymbolFull = items[5].Trim();
                    }
                    line.OrderType = items[6].Trim();
                    // Compact IDs may be separated by semicolons in the file. They become commas
                    // and the trailing comma is removed, so "C1;C2;" becomes "C1,C2".
                    line.CompactId = items[7].Trim().Replace(';', ',');
                    line.CompactId = line.CompactId.TrimEnd(',');
                    line.TargetQty = items[8].Trim();
                    line.AlgoID = items[9].Trim();
                    line.Param = items[10].Trim();

                    // Queued as soon as each row is built, so logins can begin before the parse
                    // ends.
                    lock (_doLoginLock)
                    {
                        _DoAccountLoginList.Add(line);
                    }

                    // Every login result is counted under the lock, and results from an older load
                    // are ignored. When the count reaches the row count, completion is flagged so
                    // the poller exits, and commands are requeried on the UI thread.
                    line.LoginResultChanged += (o, e) =>
                    {
                        lock (_calLoginCountLock)
                        {
                            // Handlers left from an earlier load are ignored.
                            if (loadGeneration != _LoadGeneration)
                            {
                                return;
                            }
                            _LoginCompleteCount += 1;

                            if (_LoginCompleteCount == allLines.Count())
                            {
                                _LoginIsComplete = true;
                                _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }
                        }

                        // Successes are counted separately. Example: with 3 rows, 2 successes and
                        // 1 failure, the complete count reaches 3 but the success count stays at
                        // 2, so CsvIsValid stays false.
                        if (line.LoginResult == AccountLoginResultType.SUCCESS)
                        {
                            if (Interlocked.Increment(ref _LoginSuccessCount) == allLines.Count())
                            {
                                CsvIsValid = true && !HasInvalideLine;
                            }
                        }
                    };

                    lines.Add(line);
                }
                ;
                return lines;
            }
        }

        private void RunDoAccountLogin()
        {
            // Polls every 10 ms and logs in whatever rows have been queued. It exits after every
            // row of the current file has reported a login result, or when a newer load starts.
            int loadGeneration;
            // Advancing the generation makes any earlier poller and the row handlers of any
            // earlier load stop acting. The counters are reset for the new load.
            lock (_calLoginCountLock)
            {
                _LoadGeneration++;
                _LoginCompleteCount = 0;
                _LoginIsComplete = false;
                loadGeneration = _LoadGeneration;
            }
            Task.Factory.StartNew(() =>
            {
                while (true)
                {

                    lock (_calLoginCountLock)
                    {
                        if (loadGeneration != _LoadGeneration)
                        {
                            break;
                        }
                        if (_LoginIsComplete)
                        {
                            _LoginCompleteCount = 0;
                            _LoginIsComplete = false;
                            break;
                        }
                    }

                    // The lock is held for a whole pass, so ParseFileContent's adds wait while
                    // logins run. DoAccountLogin is called for each queued row, with a 100 ms
                    // pause after every 21st call.
                    lock (_doLoginLock)
                    {
                        int j = 0;
                        foreach (var item in _DoAccountLoginList)
                        {
                            j++;
                            item.DoAccountLogin(this.OperatorNo, this.OperatorPasswd);
                            if (j > 20)
                            {
                                Thread.Sleep(100);
                                j = 0;
                            }
                        }
                        // Emptied after each pass so each queued row is logged in once.
                        _DoAccountLoginList.Clear();
                    }

                    Thread.Sleep(10);
                }
            });

        }
        #endregion
        #region 校验相关
        /// <summary>
        /// Login results received for the current load, compared against the row count.
        /// </summary>
        private int _LoginCompleteCount;
        /// <summary>
        /// Successful logins for the current load. It is reset by ParseFileContent and incremented
        /// with Interlocked.
        /// </summary>
        private int _LoginSuccessCount;
        /// <summary>
        /// Signals the poller to stop. It is set when all results are in, or directly when no rows
        /// exist.
        /// </summary>
        private bool _LoginIsComplete;
        /// <summary>
        /// Incremented on every load so pollers and handlers from earlier loads can recognise
        /// themselves as stale.
        /// </summary>
        private int _LoadGeneration;
        #endregion

        #region 合计金额统计

        private double _ReferenceTatoalBuyAmount;
        private double _ReferenceTatoalSellAmount;

        public double ReferenceTatoalBuyAmount
        {
            get { return _ReferenceTatoalBuyAmount; }
            set
            {
                if (_ReferenceTatoalBuyAmount != value)
                {
                    _ReferenceTatoalBuyAmount = value;
                    OnPropertyChanged("ReferenceTatoalBuyAmount");
                }
            }
        }

        public double ReferenceTatoalSellAmount
        {
            get { return _ReferenceTatoalSellAmount; }
            set
            {
                if (_ReferenceTatoalSellAmount != value)
                {
                    _ReferenceTatoalSellAmount = value;
                    OnPropertyChanged("ReferenceTatoalSellAmount");
                }
            }
        }

        /// <summary>
        /// Sums reference amounts by side, using GetTradeSideFromOperateType and IsBuyTradeSide. In
        /// amount mode the target itself is the amount. In quantity mode it is previous close ×
        /// quantity × commodity multiplier. Example: close 10.5, quantity 2000, multiplier 1 gives
        /// 21000, shown as 2.1.
        /// </summary>
        public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<CreditAlgoCloseCSVLineViewModel> instructions)
        {
            double tempReferenceTatoalBuyAmount = 0;
            double tempReferenceTatoalSellAmount = 0;
            // A null or empty list leaves both totals at 0, not NaN.
            if (instructions != null && instructions.Count() > 0)
            {
                //按目标金额导入
                if (TargetType == CreditAlgoCloseCSVImportTargetType.Amt)
                {
                    foreach (var instruction in instructions)
                    {
                        double referenceAmount = 0;
                        // A target that is not numeric contributes 0 to the amount total.
                        if (instruction.TargetQty.IsDouble())
                        {
                            referenceAmount = instruction.TargetQty.ToDouble(-1);
                        }
                        if (WHelper.IsBuyTradeSide(GetTradeSideFromOperateType(instruction.OperateType)))
                        {
                            tempReferenceTatoalBuyAmount += referenceAmount;
                        }
                        else
                        {
                            tempReferenceTatoalSellAmount += referenceAmount;
                        }
                    }
                }
                //按数量导入
                else
                {
                    foreach (var instruction in instructions)
                    {
                        int referenceQty = 0;
                        // A quantity that is not an integer contributes 0 to the quantity total.
                        if (instruction.TargetQty.IsInt())
                        {
                            referenceQty = instruction.TargetQty.ToInt();
                        }
                        if (WHelper.IsBuyTradeSide(GetTradeSideFromOperateType(instruction.OperateType)))
                        {
                            tempReferenceTatoalBuyAmount += WHelper.GetPrevClosePrice(instruction.SymbolFull) * referenceQty * CATSBizBase.GetCommodityMultiplier(instruction.SymbolFull, instruction.AccountType);
                        }
                        else
                        {
                            tempReferenceTatoalSellAmount += WHelper.GetPrevClosePrice(instruction.SymbolFull) * referenceQty * CATSBizBase.GetCommodityMultiplier(instruction.SymbolFull, instruction.AccountType);
                        }
                    }
                }
            }

            //换算成万元
            tempReferenceTatoalBuyAmount = tempReferenceTatoalBuyAmount / 10000;
            tempReferenceTatoalSellAmount = tempReferenceTatoalSellAmount / 10000;

            //一次性更新界面
            ReferenceTatoalBuyAmount = tempReferenceTatoalBuyAmount;
            ReferenceTatoalSellAmount = tempReferenceTatoalSellAmount;

        }
        #endregion

        /// <summary>
        /// Maps MQHQ, MQCK and MQHK to CBC, CS and CSC respectively. Any other value returns an
        /// empty string.
        /// </summary>
        private string GetTradeSideFromOperateType(string operateType)
        {
            string outStr = string.Empty;
            //买券还券
            if (operateType == "MQHQ")
            {
                outStr = "CBC";
            }
            else if (operateType == "MQCK")
            {
                outStr = "CS";
            }
            //卖券还款
            else if (operateType == "MQHK")
            {
                outStr = "CSC";
            }
            return outStr;

        }

    }
}
