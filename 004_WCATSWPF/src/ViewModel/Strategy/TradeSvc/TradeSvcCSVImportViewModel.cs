/*
 * Loads a CSV of algorithm orders, logs in each row's account in the background, and then starts
 * one algorithm instance per row. Setting FileName or running LoadFileCommand calls LoadFile.
 * LoadFile starts a polling login loop, parses the rows into a queue that the loop drains, and
 * wires a handler on each row that counts login results. Per-row and per-load state is tracked in
 * counters guarded by _calLoginCountLock and tagged with _LoadGeneration. Once every row has
 * logged in successfully, AddCommand becomes usable: it checks each merged account/symbol/side
 * group against the daily quantity limit, asks for confirmation and starts the rows one at a time.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;
using static CATSBizManager_CSharp.CATSBizBase;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    /// <summary>
    /// TradeSvcCSVImportViewModel 委托导入视图模型
    /// </summary>
    public class TradeSvcCSVImportViewModel : CloseableViewModel
    {
        /// <summary>
        /// Decides whether column 5 of the CSV holds a quantity or an amount. This affects the
        /// confirmation text, the parameter key ("targetQty" or "targetAmt") and how reference
        /// amounts are derived.
        /// </summary>
        private TradeSvcImportTargetType _ImportTargetType;
        public TradeSvcImportTargetType ImportTargetType
        {
            get { return this._ImportTargetType; }
            set { this.UpdateProperty(ref this._ImportTargetType, value, "ImportTargetType"); }
        }

        /// <summary>
        /// Rows waiting for login. ParseFileContent adds to it and the RunDoAccountLogin loop
        /// drains it, both under _doLoginLock.
        /// </summary>
        private List<TradeSvcCSVLineViewModel> _DoAccountLoginList = new List<TradeSvcCSVLineViewModel>();
        private object _doLoginLock = new object();
        private object _calLoginCountLock = new object();
        /// <summary>
        /// Volatile so the background login loop sees the value set in LoadFile's finally block
        /// without taking a lock.
        /// </summary>
        private volatile bool _ParseIsDone = false;
        /// <summary>
        /// Merged rows keyed by account type, account, symbol and side, holding summed quantities.
        /// DoCalculateBuySellReferenceAmountInfo fills it, AddCommand reads it, and LoadFile clears
        /// it.
        /// </summary>
        private Dictionary<string, TradeSvcCSVLineViewModel> GroupInsts = new Dictionary<string, TradeSvcCSVLineViewModel>();

        public TradeSvcCSVImportViewModel(TradeSvcImportTargetType type)
        {
            ImportTargetType = type;
        }

        #region Public Properties

        /// <summary>
        /// FileName
        /// </summary>
        private string _FileName;
        /// <summary>
        /// FileName
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set
            {
                // Only a changed path triggers a reload; reloading the same path goes through
                // LoadFileCommand.
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");

                    // Old rows and errors are cleared before LoadFile runs synchronously, so a
                    // failed load leaves Lines null and only ErrorMsg set.
                    Lines = null;
                    HasInvalideLine = false;
                    ErrorMsg = string.Empty;

                    LoadFile();
                }
            }
        }

        /// <summary>
        /// ErrorMsg
        /// </summary>
        private string _ErrorMsg;
        /// <summary>
        /// ErrorMsg
        /// </summary>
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
        /// CsvIsValid 文件格式是否正确
        /// </summary>
        private bool _CsvIsValid;
        /// <summary>
        /// CsvIsValid
        /// </summary>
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
        /// _Lines
        /// </summary>
        private List<TradeSvcCSVLineViewModel> _Lines;
        /// <summary>
        /// Lines
        /// </summary>
        public List<TradeSvcCSVLineViewModel> Lines
        {
            get { return _Lines; }
            set
            {
                if (_Lines != value)
                {
                    _Lines = value;
                    OnPropertyChanged("Lines");

                    // Forces WPF to re-evaluate CanExecute, because AddCommand's availability
                    // depends on Lines.
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// HasInvalideLine 是否有无效的行
        /// </summary>
        private bool _HasInvalideLine;
        /// <summary>
        /// HasInvalideLine 是否有无效的行
        /// </summary>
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

        /// <summary>
        /// 加入策略指令
        /// </summary>
        private ICommand _Addcommand;
        /// <summary>
        /// 加入策略指令
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    // Runs the per-group limit check, then the confirmation, then the start, in
                    // that order; any failure or a "No" answer stops before anything is started.
                    _Addcommand = new RelayCommand(o =>
                    {
                        //增加用户总交易量检查
                        foreach (var item in GroupInsts)
                        {
                            var data = item.Value;
                            // TargetQty here is always a quantity, even in amount mode, because
                            // the group entries hold converted quantities; unparsable text becomes
                            // -1.0.
                            int retCheck = CATSTradeSvcRccAdapter.GetInstance().CheckAlgoQty(data.AccountType, data.Account, data.AccountName, data.SymbolFull, data.TradeSide, ExtensionMethods.ToDouble(data.TargetQty, -1.0));
                            string msg = CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(retCheck);
                            // Falls back to a fixed "exceeds daily total trading volume" text when
                            // the adapter gives no message; the text is shown only if retCheck is
                            // non-zero.
                            if (msg.IsNullOrEmptyOrWhiteSpace())
                            {
                                msg = "超过日交易总量";
                            }
                            // The first group that fails aborts the whole import, and its key is
                            // shown so the user can locate it.
                            if (retCheck != 0)
                            {
                                MessageBoxUtils.WPFMessageBox.Show($"{item.Key}:{msg}", ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                        }
                        // Both prompts ask the user to confirm starting every order, one by target
                        // quantity and the other by target amount.
                        if (ImportTargetType == TradeSvcImportTargetType.Qty)
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show("算法单是按目标量下单，确认全部启动？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }
                        else
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show("算法单是按目标金额下单，确认全部启动？", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                        }

                        StartStrategy();

                        // The window closes right after StartStrategy returns; with more than one
                        // row the starts are still running on a background task at that point.
                        CloseCommand.Execute("");

                    }, o => CsvIsValid && Lines != null && Lines.FirstOrDefault(x => !x.IsValide()) == null);
                }

                return _Addcommand;
            }
        }

        /// <summary>
        /// 下单
        /// </summary>
        private void StartStrategy()
        {
            // Validity is checked again here, so nothing starts if any row is invalid.
            if (Lines != null)
            {
                var invalidOne = Lines.FirstOrDefault(x => !x.IsValide());
                if (invalidOne == null)
                {
                    // Starts from a separate list, so a later reassignment or change of Lines does
                    // not alter the rows being started.
                    List<TradeSvcCSVLineViewModel> startInstanceList = new List<TradeSvcCSVLineViewModel>();
                    foreach (var one in Lines)
                    {
                        startInstanceList.Add(one);
                    }

                    // Several rows run on a background task because each start blocks until its
                    // callback fires; a single row is started on the calling thread.
                    if (startInstanceList.Count() > 1)
                    {
                        Task.Factory.StartNew(() => { StartInstanceOnebyOne(startInstanceList); });
                    }
                    else
                    {
                        StartInstanceOnebyOne(startInstanceList);
                    }

                }
            }
        }

        private void StartInstanceOnebyOne(List<TradeSvcCSVLineViewModel> startInstanceList)
        {
            if (startInstanceList == null || startInstanceList.Count() == 0)
            {
                return;
            }
            DateTime startTime = DateTime.Now;
            for (int i = 0; i < startInstanceList.Count; i++)
            {
                // Each row gets its own event so the loop waits for that row's start callback
                // before moving to the next row.
                var autoEvent = new AutoResetEvent(false);
                Dictionary<string, string> basicParams = new Dictionary<string, string>();
                basicParams["account"] = startInstanceList[i].Account;
                basicParams["accountType"] = startInstanceList[i].AccountType;
                basicParams["symbolFull"] = startInstanceList[i].SymbolFull;
                if (this.ImportTargetType == TradeSvcImportTargetType.Qty)
                {
                    // The same TargetQty text is sent under "targetQty" or "targetAmt" depending
                    // on the import type.
                    basicParams["targetQty"] = startInstanceList[i].TargetQty.ToString();
                }
                else
                {
                    basicParams["targetAmt"] = startInstanceList[i].TargetQty.ToString();
                }
                basicParams["tradeSide"] = startInstanceList[i].TradeSide.ToString();
                // 算法参数
                var algoParam = startInstanceList[i].ConvertToAlgoParam();
                // The "TradeSvc" argument and SourceID set from the account name are passed to the
                // algorithm start along with the row's parameters.
                var algoViewModel = new CreditAlgoCloseAddViewModel(basicParams, algoParam, "TradeSvc");
                algoViewModel.SourceID = startInstanceList[i].AccountName;
                // On success the callback receives the instance id; on failure the second argument
                // is shown as the error text.
                algoViewModel.StartAlgo(new Action<bool, string>((ret, instanceId) =>
                {
                    if (ret && instanceId.Length > 0)
                    {
                        // The request reads startInstanceList[i] inside the callback. This is
                        // correct only because the loop is still blocked on this row's event here;
                        // setting the event earlier would let i move to the next row.
                        CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CommitAlgoInstanceParamReq()
                        {
                            acct = startInstanceList[i].Account,
                            acctType = startInstanceList[i].AccountType,
                            algoId = algoParam.AlgoId,
                            algoInstanceId = instanceId,
                            stockAccount = startInstanceList[i].StockAccount,
                            compactIdStr = "",
                            cashgroupProp = ""
                        }, new Action<bool, string>((retCommit, retmsg) =>
                        {
                            // The commit callback may arrive off the UI thread, so the error box
                            // is shown through the dispatcher.
                            if (!retCommit)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AlgorithmFailedToStart")}：{retmsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                                }));
                            }
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_AlgorithmFailedToStart")}：{instanceId}", ResourcesHelper.GetResource("Res_Remind"), true);
                        }));
                    }
                    // Set on both success and failure, so one failed row does not stop the rest.
                    // It is set before the commit result arrives, so the next start does not wait
                    // for the commit.
                    autoEvent.Set();
                }), false, "");

                // There is no timeout, so the next row starts only after this row's start callback
                // has run.
                autoEvent.WaitOne();
            }

            // Logs how many rows were started and the total elapsed time in milliseconds.
            WHelper.AppendEventLog(LogLevel.INFO, $"{startInstanceList.Count} strategyinstance start total {(DateTime.Now - startTime).TotalMilliseconds} ms");
        }

        private ICommand _OpenFileCommand;
        /// <summary>
        /// OpenFile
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
                            try
                            {
                                // Opens the CSV with whatever program the shell associates with
                                // it; any failure is shown in a message box.
                                Process.Start(new ProcessStartInfo(FileName) { UseShellExecute = true });
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error, true);
                            }
                        }
                    },
                    o => !string.IsNullOrEmpty(FileName));
                }

                return _OpenFileCommand;
            }
        }

        private ICommand _LoadFileCommand;
        /// <summary>
        /// LoadFile
        /// </summary>
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    _LoadFileCommand = new RelayCommand(o =>
                    {
                        // Clears state the same way the FileName setter does, so the unchanged
                        // path can be loaded again.
                        this.ErrorMsg = string.Empty;
                        this.Lines = null;
                        this.HasInvalideLine = false;

                        LoadFile();
                    },
                    o => !string.IsNullOrEmpty(FileName));
                }

                return _LoadFileCommand;
            }
        }

        /// <summary>
        /// SwitchFileCommand
        /// </summary>
        private ICommand _SwitchFileCommand;
        /// <summary>
        /// SwitchFileCommand
        /// </summary>
        public ICommand SwitchFileCommand
        {
            get
            {
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand(param =>
                    {
                        // Uses the WinForms file dialog with CSV files as the default filter;
                        // choosing a file sets FileName, which loads it only if the path differs.
                        System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog();
                        openFileDlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDlg.FilterIndex = 1;
                        openFileDlg.Multiselect = false;

                        if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            FileName = openFileDlg.FileName;
                        }
                    });
                }
                return _SwitchFileCommand;
            }
        }
        #endregion

        #region Command Method

        /// <summary>
        /// LoadFile
        /// </summary>
        private void LoadFile()
        {
            try
            {
                // Group entries from the previous load are dropped; otherwise
                // DoCalculateBuySellReferenceAmountInfo would add new quantities onto old ones.
                GroupInsts.Clear();
                //并行登录账户
                lock (_calLoginCountLock)
                {
                    // Bumping the generation makes LoginResultChanged handlers from earlier loads
                    // ignore their events. Resetting the counters starts the completion count for
                    // this load from zero.
                    _LoadGeneration++;
                    _LoginCompleteCount = 0;
                    _LoginIsComplete = false;
                }
                // Cleared before the loop starts, so the loop cannot exit before this parse has
                // queued its rows.
                _ParseIsDone = false;
                // Started before parsing so logins begin while rows are still being queued.
                RunDoAccountLogin();

                List<TradeSvcCSVLineViewModel> lines = null;
                try
                {
                    lines = ParseFileContent(FileName);
                }
                finally
                {
                    // Set even when parsing throws, so the login loop drains whatever was queued
                    // and then exits.
                    _ParseIsDone = true;
                }
                if (lines != null && lines.Count() > 0)
                {
                    // Computed only when there are rows; an empty file leaves it false.
                    HasInvalideLine = lines.FirstOrDefault(x => !x.IsValide()) != null;
                }

                this.Lines = lines;
                // Reference totals are computed only when every row is valid; otherwise they are
                // NaN.
                if (!HasInvalideLine)
                {
                    DoCalculateBuySellReferenceAmountInfo(Lines);
                }
                else
                {
                    ReferenceTatoalBuyAmount = double.NaN;
                    ReferenceTatoalSellAmount = double.NaN;
                }
            }
            catch (Exception ex)
            {
                // Also receives the column-count error built by ParseFileContent; in that case
                // Lines stays null.
                this.ErrorMsg = ex.Message;
                ReferenceTatoalBuyAmount = double.NaN;
                ReferenceTatoalSellAmount = double.NaN;
            }
        }

        private List<TradeSvcCSVLineViewModel> ParseFileContent(string fileName)
        {
            // Comma-separated, with double quotes as the quote character.
            using (CSVReader reader = new CSVReader(fileName, ',', '"', false))
            {
                // Reset without a lock; the handlers below update this counter with Interlocked.
                _LoginSuccessCount = 0;
                // Captured by each row's handler to compare with the current generation when a
                // login result arrives.
                int loadGeneration = _LoadGeneration;
                // Stays false until every row reports a successful login.
                CsvIsValid = false;
                List<TradeSvcCSVLineViewModel> lines = new List<TradeSvcCSVLineViewModel>();

                // Drops rows with no fields and rows whose single field is blank. For example, an
                // empty line or a line of spaces is skipped, and later indexes count only the
                // remaining rows.
                var csvLines = reader.Lines().Where(x => x.Length > 0 && (x.Length != 1 || (!string.IsNullOrEmpty(x[0].Trim())))).ToList();

                List<string> errFormatLines = new List<string>();
                // Every remaining row must have exactly 9 fields. Each offending row's zero-based
                // index among the kept rows goes into one combined message.
                for (int i = 0; i < csvLines.Count; i++)
                {
                    //检查列数是否是9列
                    if (csvLines[i].Length != 9)
                    {
                        errFormatLines.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Res_TheFirst) + "{0}" + ResourcesHelper.GetResource("Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements", WordsType.Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements), i));
                    }
                }
                if (errFormatLines.Count > 0)
                {
                    // Thrown before any row is queued for login, so a malformed file logs in
                    // nothing.
                    throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Res_WrongDataFormatTheDetailsAreAsFollows) + "\r\n{0}", string.Join("\r\n", errFormatLines)));
                }

                // Column order: account type, account, account name, stock account, symbol,
                // target, side, algorithm id, parameters.
                foreach (var item in csvLines)
                {
                    TradeSvcCSVLineViewModel line = new TradeSvcCSVLineViewModel(ImportTargetType);
                    line.AccountType = item[0].Trim();
                    line.Account = item[1].Trim();
                    line.AccountName = item[2].Trim();
                    line.StockAccount = item[3].Trim();
                    try
                    {
                        // The symbol is padded and given an exchange suffix; if that throws, the
                        // raw trimmed text is kept.
                        string str1 = WHelper.PadSymbol(item[4].Trim());
                        line.SymbolFull = WHelper.AppendExchange(str1, true);
                    }
                    catch (Exception)
                    {
                        line.SymbolFull = item[4].Trim();
                    }
                    line.TargetQty = item[5].Trim();
                    line.TradeSide = item[6].Trim();
                    line.AlgoID = item[7].Trim();
                    line.Param = item[8].Trim();
                    // Locked because the background loop may be iterating or clearing the list at
                    // the same moment.
                    lock (_doLoginLock)
                    {
                        _DoAccountLoginList.Add(line);
                    }
                    // Each result counts toward completion. When the count equals the number of
                    // rows, the loop is told to stop and commands are re-queried on the UI thread.
                    line.LoginResultChanged += (o, e) =>
                    {
                        lock (_calLoginCountLock)
                        {
                            // Handlers left from an earlier load are ignored.
                            if (loadGeneration != _LoadGeneration)
                            {
                                return;
                            }
                            _LoginCompleteCount++;
                            if (_LoginCompleteCount == csvLines.Count)
                            {
                                _LoginIsComplete = true;
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }
                        }
                        // Successes are counted separately. For example, with 3 rows and one
                        // failed login, completion reaches 3 but successes reach only 2, so
                        // CsvIsValid stays false and AddCommand stays disabled.
                        if (line.LoginResult == CreditAlgoClosePosition.AccountLoginResultType.SUCCESS)
                        {
                            if (Interlocked.Increment(ref _LoginSuccessCount) == csvLines.Count)
                            {
                                // Marked valid only when all rows succeed, using the
                                // HasInvalideLine value at the moment the last success arrives.
                                CsvIsValid = !HasInvalideLine;
                            }
                        }
                    };
                    lines.Add(line);
                }

                return lines;
            }
        }

        /// <summary>
        /// Results received in the current load; reset by LoadFile and by the loop when it
        /// finishes.
        /// </summary>
        private int _LoginCompleteCount = 0;
        private int _LoginSuccessCount = 0;
        /// <summary>
        /// Set by the row handlers once all rows have reported; it tells the login loop to exit.
        /// </summary>
        private bool _LoginIsComplete = false;
        /// <summary>
        /// Incremented once per LoadFile under _calLoginCountLock.
        /// </summary>
        private int _LoadGeneration = 0;
        /// <summary>
        /// Background login loop. Each pass logs in the rows queued so far and clears them, and it
        /// exits once parsing has finished and the queue is drained, or once all rows of the load
        /// have reported a result.
        /// </summary>
        private void RunDoAccountLogin()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // Polls every 20 ms for newly queued rows.
                    Thread.Sleep(20);
                    lock (_calLoginCountLock)
                    {
                        // Exits when all rows have reported and resets the flags for the next
                        // load.
                        if (_LoginIsComplete)
                        {
                            _LoginCompleteCount = 0;
                            _LoginIsComplete = false;
                            break;
                        }
                    }
                    // The flag is read before draining. If parsing was already done at that point,
                    // every row is already queued and this pass logs all of them in before
                    // exiting. Reading it after draining could skip rows added in between.
                    bool parseDone = _ParseIsDone;
                    lock (_doLoginLock)
                    {
                        int interval = 0;
                        foreach (var item in _DoAccountLoginList)
                        {
                            // Pauses 100 ms after every 21 logins in one pass; for example, 50
                            // queued rows give pauses after the 21st and 42nd logins.
                            interval++;
                            item.DoAccountLogin();
                            if (interval > 20)
                            {
                                Thread.Sleep(100);
                                interval = 0;
                            }
                        }
                        // Cleared under the same lock, so rows added by the parser wait for the
                        // next pass.
                        _DoAccountLoginList.Clear();
                    }
                    if (parseDone)
                    {
                        break;
                    }
                }
            });
        }

        #endregion

        #region 参考金额信息
        /// <summary>
        /// ReferenceTatoalBuyAmount
        /// </summary>
        private double _ReferenceTatoalBuyAmount;
        /// <summary>
        /// ReferenceTatoalBuyAmount
        /// </summary>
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

        /// <summary>
        /// ReferenceTatoalSellAmount
        /// </summary>
        private double _ReferenceTatoalSellAmount;
        /// <summary>
        /// ReferenceTatoalSellAmount
        /// </summary>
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
        /// Merges rows into GroupInsts and sums reference buy and sell amounts. It relies on the
        /// caller clearing GroupInsts first; a second call on the same rows would double the merged
        /// quantities.
        /// </summary>
        public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<TradeSvcCSVLineViewModel> instructions)
        {
            //计算总买入卖出所需资金
            double totalBuyAmount = 0;
            double totalSellAmount = 0;
            if (instructions != null && instructions.Count() > 0)
            {
                foreach (var item in instructions)
                {
                    double targetQty = 0;
                    double multiplier = GetCommodityMultiplier(item.SymbolFull);
                    //分组: 账户类型，账户，合约，方向
                    var key = $"{item.AccountType}_{item.Account}_{item.SymbolFull}_{item.TradeSide}";
                    if (ImportTargetType == TradeSvcImportTargetType.Qty)
                    {
                        // In quantity mode the text is parsed directly; unparsable text becomes
                        // -1.
                        targetQty = ExtensionMethods.ToDouble(item.TargetQty, -1);
                    }
                    else
                    {
                        // In amount mode the amount is converted to a quantity. For example, an
                        // amount of 100000 at a last price of 10 with a multiplier of 100 gives
                        // 100000 / 10 / 100 = 100. With no positive price or a zero multiplier the
                        // quantity stays 0.
                        double lastPrice = WHelper.GetCommodityLastPrice(item.SymbolFull);
                        if (lastPrice > 0 && multiplier != 0)
                        {
                            targetQty = ExtensionMethods.ToDouble(item.TargetQty, -1) / lastPrice / multiplier;
                        }
                    }

                    //做合并
                    if (GroupInsts.TryGetValue(key, out var old))
                    {
                        // Rows with the same key add their quantities; for example, two buy rows
                        // of 100 and 200 for one account and symbol become one group of 300.
                        old.TargetQty = (ExtensionMethods.ToDouble(old.TargetQty, -1) + targetQty).ToString();
                    }
                    else
                    {
                        // Groups are always built as quantity rows because the stored TargetQty is
                        // a converted quantity in both modes.
                        GroupInsts[key] = new TradeSvcCSVLineViewModel(TradeSvcImportTargetType.Qty)
                        {
                            AccountType = item.AccountType,
                            Account = item.Account,
                            AccountName = item.AccountName,
                            SymbolFull = item.SymbolFull,
                            TradeSide = item.TradeSide,
                            TargetQty = targetQty.ToString()
                        };
                    }

                    // Any side not recognized as a buy is counted as a sell.
                    if (WHelper.IsBuyTradeSide(item.TradeSide))
                    {
                        // Reference value is previous close × quantity × multiplier; for example,
                        // 10 × 1000 × 1 = 10000.
                        totalBuyAmount += WHelper.GetPrevClosePrice(item.SymbolFull) * targetQty * multiplier;
                    }
                    else
                    {
                        totalSellAmount += WHelper.GetPrevClosePrice(item.SymbolFull) * targetQty * multiplier;
                    }
                }
            }

            // Totals are expressed in units of 10000; the example above becomes 1.
            totalBuyAmount /= 10000.0;
            totalSellAmount /= 10000.0;

            ReferenceTatoalBuyAmount = totalBuyAmount;
            ReferenceTatoalSellAmount = totalSellAmount;
        }
        #endregion
    }
}
