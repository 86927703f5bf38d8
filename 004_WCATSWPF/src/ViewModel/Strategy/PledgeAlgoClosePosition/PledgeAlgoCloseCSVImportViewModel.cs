/*
 * Imports a CSV of pledge close-position instructions, logs into each row's account in the
 * background, and launches one algorithm instance per row. Setting FileName or running
 * LoadFileCommand clears the view state and calls LoadFile, which parses rows into line view
 * models, queues them for login and starts a polling loop that drains the queue. Each row's
 * LoginResultChanged handler counts completions and successes in shared counters tagged with a
 * load generation, so handlers from an earlier load are ignored. AddCommand can run once every row
 * has logged in; it checks merged quantities against white-list limits, asks for confirmation,
 * then starts instances one at a time and closes the view.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using WCATSCS.Utils;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.Algo;
using WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class PledgeAlgoCloseCSVImportViewModel : CloseableViewModel
    {
        /// <summary>
        /// Queue of rows waiting for DoAccountLogin; ParseFileContent adds to it under
        /// _doLoginLock, and the loop in RunDoAccountLogin drains and clears it under the same
        /// lock.
        /// </summary>
        private List<PledgeAlgoCloseCSVLineViewModel> _DoAccountLoginList = new List<PledgeAlgoCloseCSVLineViewModel>();
        private object _doLoginLock = new object();
        /// <summary>
        /// Guards _LoginCompleteCount, _LoginIsComplete, _loginLoopRunning and _loginGeneration,
        /// which the parse, the login loop and the login handlers all touch from different threads.
        /// </summary>
        private object _calLoginCountLock = new object();
        private int _LoginCompleteCount;
        private int _LoginSuccessCount;
        private bool _LoginIsComplete;
        private bool _loginLoopRunning;
        /// <summary>
        /// Incremented on each parse; every handler captures the value of its own parse and returns
        /// early once a newer load has replaced it.
        /// </summary>
        private int _loginGeneration;

        public string FileName
        {
            get { return _FileName; }
            // Only a changed path reloads, so picking the same file again keeps the current lines
            // and LoadFileCommand is the way to reload. Lines, HasInvalideLine and ErrorMsg are
            // cleared first so a failed parse doesn't leave the previous file's rows on screen.
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged("FileName");
                    Lines = null;
                    HasInvalideLine = false;
                    ErrorMsg = string.Empty;                    
                    LoadFile();
                }
            }
        }
        private string _FileName;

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
        private string _ErrorMsg;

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
        private bool _CsvIsValid;

        public List<PledgeAlgoCloseCSVLineViewModel> Lines
        {
            get { return _Lines; }
            set
            {
                // InvalidateRequerySuggested makes WPF query CanExecute again, and the AddCommand
                // condition depends on Lines.
                if (_Lines != value)
                {
                    _Lines = value;
                    OnPropertyChanged("Lines");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        private List<PledgeAlgoCloseCSVLineViewModel> _Lines;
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
        private bool _HasInvalideLine;

        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    // Walks GroupInsts, which holds one merged entry per account type, account and
                    // symbol. For an entry with a white-list item, a positive ShortLimitQty runs
                    // the count check, otherwise a positive LongLimitQty runs the amount check,
                    // each with the merged TargetQty, or -1 when it isn't an integer. The first
                    // failing group shows a message prefixed with its key and aborts the whole
                    // import.
                    _Addcommand = new RelayCommand(o => {

                            foreach (var kv in GroupInsts)
                            {
                                var inst = kv.Value;
                                WCATSWPF.ViewModel.Base.WhiteItem dict = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(inst.AccountType, inst.Account, inst.SymbolFull);
                                if (dict != null)
                                {
                                    if (dict.ShortLimitQty > 0 && !PledgeCloseUtils.CheckMaxSellCount(inst.AccountType, inst.Account, inst.SymbolFull, inst.TargetQty.ToInt(-1)))
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(kv.Key + ":" + "此次委托成交后预计将超出卖出成交数量上限，委托失败", ResourcesHelper.GetResource(ResConst.Res_Remind), true);
                                        return;
                                    }
                                    else if (dict.LongLimitQty > 0 && !PledgeCloseUtils.CheckMaxSellAmt(inst.AccountType, inst.Account, inst.SymbolFull, inst.TargetQty.ToInt(-1)))
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(kv.Key + ":" + "此次委托成交后预计将超出卖出成交金额上限，委托失败", ResourcesHelper.GetResource(ResConst.Res_Remind), true);
                                        return;
                                    }
                                }
                            }

                            // Only a Yes answer starts the instances; any other result leaves the
                            // view open with nothing started.
                            if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(ResConst.Res_ConfirmAllStart), ResourcesHelper.GetResource(ResConst.Res_Remind), MessageBoxButton.YesNo, true) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                            StartStrategy();
                            // The view closes as soon as StartStrategy returns; with several rows
                            // the starts go on in a background task after closing.
                            CloseCommand.Execute("");
                        },
                        p => (this.CsvIsValid && this.Lines != null && this.Lines.FirstOrDefault(x => !x.IsValide()) == null));
                }
                return _Addcommand;
            }
        }
        private ICommand _Addcommand;

        /// <summary>
        /// Copies Lines into a new list before starting. With two or more rows the sequential start
        /// runs on a pool task; a single row is started on the calling thread, which then waits
        /// inside StartInstanceOnebyOne until the start callback fires.
        /// </summary>
        private void StartStrategy()
        {
            List<PledgeAlgoCloseCSVLineViewModel> startInstanceList;

            if (this.Lines != null && this.Lines.FirstOrDefault(x => !x.IsValide()) == null)
            {
                startInstanceList = new List<PledgeAlgoCloseCSVLineViewModel>();

                // 需要开始的实例列表
                foreach (var inst in this.Lines)
                {
                    startInstanceList.Add(inst);
                }

                if (startInstanceList.Count() > 1)
                {
                    Task.Factory.StartNew(() => { StartInstanceOnebyOne(startInstanceList); });
                }
                else
                    StartInstanceOnebyOne(startInstanceList);
            }
        }

        /// <summary>
        /// Starts each row's algorithm in order and blocks on an AutoResetEvent until that row's
        /// StartAlgo callback sets it, so only one start is in flight at a time. Null or empty
        /// input returns at once.
        /// </summary>
        private void StartInstanceOnebyOne(List<PledgeAlgoCloseCSVLineViewModel> startInstanceList)
        {
            if (startInstanceList == null || startInstanceList.Count() == 0)
            {
                return;
            }

            DateTime sttTime = DateTime.Now;

            for (int i = 0; i < startInstanceList.Count; i++)
            {
                // 等待后台任务完成
                var autoEvent = new AutoResetEvent(false);
                // Input for CreditAlgoCloseAddViewModel; tradeSide is fixed at "2" for every row,
                // the same side used in the GroupInsts keys.
                Dictionary<string, string> inpara = new Dictionary<string, string>();
                inpara["account"] = startInstanceList[i].Account;
                inpara["accountType"] = startInstanceList[i].AccountType;
                inpara["symbolFull"] = startInstanceList[i].SymbolFull;
                inpara["targetQty"] = startInstanceList[i].TargetQty.ToString();
                inpara["tradeSide"] = "2";

                var param = startInstanceList[i].ConvertToAlgoParam();

                CreditAlgoCloseAddViewModel model = new CreditAlgoCloseAddViewModel(inpara, param);

                model.SourceChannel = "pledgeClose";

                model.StartAlgo((ret,instanceId) =>
                {
                    // A start counts as successful only when ret is true and the instance id is
                    // non-empty; the instance's runtime parameters are then committed with empty
                    // compact id and cash group fields. A commit failure only shows a message
                    // through the UI dispatcher and does not stop the remaining rows.
                    if (ret && instanceId.Length > 0)
                    {
                        // 提交一次运行参数
                        CommitAlgoInstanceParamReq commitreq = new CommitAlgoInstanceParamReq();
                        commitreq.acct = startInstanceList[i].Account;
                        commitreq.acctType = startInstanceList[i].AccountType;
                        commitreq.algoId = param.AlgoId;
                        commitreq.algoInstanceId = instanceId;
                        commitreq.stockAccount = startInstanceList[i].StockAccount;
                        commitreq.compactIdStr = "";
                        commitreq.cashgroupProp = "";

                        CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(commitreq, (retCommit, retmsg) =>
                        {
                            if (!retCommit)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(ResConst.Res_AlgorithmFailedToStart) + "：" + retmsg,
                                        ResourcesHelper.GetResource(ResConst.Res_Remind), true);
                                }));
                                return;
                            }
                        });
                    }
                    else
                    {
                        // The second callback argument is appended to the failure text in this
                        // branch.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource(ResConst.Res_AlgorithmFailedToStart) + "：" + instanceId,
                                ResourcesHelper.GetResource(ResConst.Res_Remind), true);
                        }));
                    }

                    // Set after both branches so the loop always moves on; the commit request is
                    // issued but not awaited before the next row starts.
                    autoEvent.Set();
                }, false, "");
                // Blocks this thread until the callback above has run for row i, which keeps the
                // starts strictly sequential.
                autoEvent.WaitOne();
            }

            // 打印总共实例开启时间
            WHelper.AppendEventLog(LogLevel.Info, string.Format("{0} strategyinstance start total {1} ms", startInstanceList.Count, (DateTime.Now - sttTime).TotalMilliseconds));
        }

        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    // Opens the file through the shell with its associated application; exceptions
                    // such as a missing file are shown in an error box.
                    _OpenFileCommand = new RelayCommand(o => {
                        if (!string.IsNullOrEmpty(this.FileName))
                        {
                            try
                            {
                                Process.Start(new ProcessStartInfo(this.FileName) { UseShellExecute = true });
                            }
                            catch (Exception ex)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource(ResConst.Res_AbnormalInformation), MessageBoxButton.OK, MessageBoxImage.Error, true);
                            }
                        }
                    },
                    p => !string.IsNullOrEmpty(this.FileName));
                }
                return _OpenFileCommand;
            }
        }
        private ICommand _OpenFileCommand;
        public ICommand LoadFileCommand
        {
            get
            {
                if (_LoadFileCommand == null)
                {
                    _LoadFileCommand = new RelayCommand(o =>
                    {
                        // Clears the same state as the FileName setter and parses the current path
                        // again, so a file edited on disk can be reloaded.
                        this.ErrorMsg = string.Empty;
                        this.Lines = null;
                        this.HasInvalideLine = false;
                        this.LoadFile();
                    },
                    p => !string.IsNullOrEmpty(this.FileName));
                }
                return _LoadFileCommand;
            }
        }
        private ICommand _LoadFileCommand;
        public ICommand SwitchFileCommand
        {
            get
            {
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand(
                    param =>
                    {
                        // Filter index 1 puts the CSV entry first; assigning FileName parses the
                        // file through its setter.
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.Multiselect = false;
                        bool? userClickedOK = openFileDialog.ShowDialog() == DialogResult.OK;
                        if (userClickedOK == true)
                        {
                            this.FileName = openFileDialog.FileName;
                        }
                    });
                }
                return _SwitchFileCommand;
            }
        }
        private ICommand _SwitchFileCommand;

        /// <summary>
        /// Rows are queued for login during parsing, and the background loop is started once
        /// parsing yields rows. Any parse error ends up in ErrorMsg, and
        /// the reference amounts are set to NaN so no stale total is shown.
        /// </summary>
        private void LoadFile()
        {
            try
            {
                List<PledgeAlgoCloseCSVLineViewModel> lines = ParseFileContent(FileName);
                // An empty result skips the login loop and leaves HasInvalideLine false, so the
                // sell total is computed over no lines and comes out 0.
                if (lines != null && lines.Count() > 0)
                {
                    RunDoAccountLogin();
                    this.HasInvalideLine = lines.FirstOrDefault(x => !x.IsValide()) != null;
                }
                this.Lines = lines;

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
                this.ErrorMsg = ex.Message;

                ReferenceTatoalBuyAmount = double.NaN;
                ReferenceTatoalSellAmount = double.NaN;
            }
        }

        private List<PledgeAlgoCloseCSVLineViewModel> ParseFileContent(string fileName)
        {
            using (CSVReader reader = new CSVReader(fileName, ',', '"', false))
            {
                // Reset before any row exists; CsvIsValid stays false until the success count
                // reaches the row count.
                _LoginSuccessCount = 0;
                this.CsvIsValid = false;
                List<PledgeAlgoCloseCSVLineViewModel> instructions = new List<PledgeAlgoCloseCSVLineViewModel>();
                // Blank rows are dropped before checking: a row with no fields, or with one field
                // that is whitespace only. Rows with several empty fields are kept and must still
                // have seven fields.
                var lines = reader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();

                List<string> error = new List<string>();
                // Every kept row must have exactly seven fields: account type, account, stock
                // account, symbol, target quantity, algorithm id and parameter text. The index i
                // in each message is zero-based among the kept rows. All bad rows go into one
                // exception, which LoadFile shows through ErrorMsg.
                for (int i = 0; i < lines.Count; i++)
                {
                    if (lines[i].Length != 7)
                    {
                        error.Add(String.Format(ResourcesHelper.GetResource(ResConst.Res_TheFirst, WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource(ResConst.Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements, WordsType.SpaceBefore | WordsType.SpaceAfter), i));
                    }
                }
                if (error.Count > 0)
                {
                    throw new Exception(String.Format(ResourcesHelper.GetResource(ResConst.Res_WrongDataFormatTheDetailsAreAsFollows, WordsType.Colon | WordsType.SpaceAfter) + "\r\n{0}", String.Join("\r\n", error)));
                }
                int generation;
                // The generation bump and counter reset happen together under the lock, so a late
                // handler from a previous file sees the new generation and is discarded instead of
                // counting toward this file.
                lock (_calLoginCountLock)
                {
                    generation = ++_loginGeneration;
                    _LoginCompleteCount = 0;
                    _LoginIsComplete = lines.Count == 0;
                }
                foreach (var line in lines)
                {
                    PledgeAlgoCloseCSVLineViewModel instruction = new PledgeAlgoCloseCSVLineViewModel();
                    instruction.AccountType = line[0].Trim();
                    instruction.Account = line[1].Trim();
                    instruction.StockAccount = line[2].Trim();
                    try
                    {
                        // The symbol goes through WHelper.PadSymbol and AppendExchange; if either
                        // throws, the raw trimmed text is kept as SymbolFull.
                        var symbol = WHelper.PadSymbol(line[3].Trim());
                        instruction.SymbolFull = WHelper.AppendExchange(symbol);
                    }
                    catch (Exception)
                    {
                        instruction.SymbolFull = line[3].Trim();
                    }
                    instruction.TargetQty = line[4].Trim();
                    instruction.AlgoID = line[5].Trim();
                    instruction.Param = line[6].Trim();

                    // Rows are queued as they are built; whichever login loop is running drains
                    // them on its next pass.
                    lock (_doLoginLock)
                    {
                        _DoAccountLoginList.Add(instruction);
                    }

                    // Runs on each login result. Completions are counted per generation; when the
                    // count reaches the row count, _LoginIsComplete stops the login loop and the
                    // dispatcher re-queries commands. With 3 rows, the third result, successful or
                    // not, ends the loop.
                    instruction.LoginResultChanged += (o, e) =>
                    {
                        lock (_calLoginCountLock)
                        {
                            if (generation != _loginGeneration)
                                return;
                            _LoginCompleteCount++;
                            if (_LoginCompleteCount == lines.Count)
                            {
                                _LoginIsComplete = true;
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                }));
                            }
                        }
                        // Successes are counted apart from completions, so a failed login still
                        // ends the loop but keeps CsvIsValid false.
                        if (instruction.LoginResult == AccountLoginResultType.SUCCESS)
                        {

                            // This counter is incremented atomically because callbacks may run
                            // concurrently. CsvIsValid becomes true only when every row has logged
                            // in successfully and no line is invalid.
                            if (Interlocked.Increment(ref _LoginSuccessCount) == lines.Count)
                            {
                                this.CsvIsValid = !(this.HasInvalideLine);
                            }
                        }
                    };
                    instructions.Add(instruction);
                }
                return instructions;
            }
        }

        /// <summary>
        /// Only one loop runs at a time; a call while one is running returns at once and leaves the
        /// newly queued rows to that loop.
        /// </summary>
        private void RunDoAccountLogin()
        {
            lock (_calLoginCountLock)
            {
                if (_loginLoopRunning)
                    return;
                _loginLoopRunning = true;
            }
            Task.Factory.StartNew(() =>
             {
                 while (true)
                 {
                     // Each pass sleeps 20 ms, then exits if all logins of the current load have
                     // completed; the exit resets the flags so the next load can start a new loop.
                     System.Threading.Thread.Sleep(20);
                     lock (_calLoginCountLock)
                     {
                         if (_LoginIsComplete)
                         {
                             _LoginCompleteCount = 0;
                             _LoginIsComplete = false;
                             _loginLoopRunning = false;
                             break;
                         }
                     }

                     // Drains the queue under the lock and pauses 100 ms after every 21 logins,
                     // when countTmp passes 20; with 50 rows the pauses come after the 21st and
                     // 42nd.
                     lock (_doLoginLock)
                     {
                         int countTmp = 0;
                         foreach (var model in _DoAccountLoginList)
                         {
                             countTmp++;
                             model.DoAccountLogin();
                             if (countTmp > 20)
                             {
                                 Thread.Sleep(100);
                                 countTmp = 0;
                             }
                         }
                         // Cleared after the pass so each queued row is asked to log in once; the
                         // loop then only waits for results.
                         _DoAccountLoginList.Clear();
                     }
                 }

             });
        }

        /// <summary>
        /// 参考买入金额
        /// </summary>
        public double ReferenceTatoalBuyAmount
        {
            get { return _ReferenceTatoalBuyAmount; }
            set
            {
                if (_ReferenceTatoalBuyAmount != value)
                {
                    _ReferenceTatoalBuyAmount = value;
                    OnPropertyChanged(nameof(ReferenceTatoalBuyAmount));
                }
            }
        }
        private double _ReferenceTatoalBuyAmount;
        /// <summary>
        /// 参考卖出金额
        /// </summary>
        public double ReferenceTatoalSellAmount
        {
            get { return _ReferenceTatoalSellAmount; }
            set
            {
                // Holds the sell total divided by 10,000, as computed in
                // DoCalculateBuySellReferenceAmountInfo.
                if (_ReferenceTatoalSellAmount != value)
                {
                    _ReferenceTatoalSellAmount = value;
                    OnPropertyChanged(nameof(ReferenceTatoalSellAmount));
                }
            }
        }
        private double _ReferenceTatoalSellAmount;


        /// <summary>
        /// Merged rows keyed by account type, account, symbol and side; rebuilt by
        /// DoCalculateBuySellReferenceAmountInfo and read by AddCommand for the limit checks. Its
        /// entries are new objects, not the rows in Lines.
        /// </summary>
        Dictionary<string, PledgeAlgoCloseCSVLineViewModel> GroupInsts = new Dictionary<string, PledgeAlgoCloseCSVLineViewModel>();

        /// <summary>
        /// 计算参考金额
        /// </summary>
        /// <param name="instructions"></param>
        public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<PledgeAlgoCloseCSVLineViewModel> instructions)
        {
            // Merges rows that share account type, account and symbol into GroupInsts and sums
            // previous close × quantity × multiplier over all rows; a non-integer TargetQty counts
            // as 0. Two rows for one account and symbol with 100 and 200 merge to 300; at a
            // previous close of 10.0 and multiplier 1 they add 3000, reported as 0.3.
            double totalSellAmount = 0.0d;
            GroupInsts.Clear();
            if (instructions != null && instructions.Count() > 0)
            {
                foreach (var inst in instructions)
                {
                    int targetQty = 0;
                    if (inst.TargetQty.IsInt())
                        targetQty = inst.TargetQty.ToInt(-1);
                    string tradeSide = "2";
                    // 构造 accttype_account_symbolfull_tradeside
                    string key = $"{inst.AccountType}_{inst.Account}_{inst.SymbolFull}_{tradeSide}";
                    if (GroupInsts.TryGetValue(key, out PledgeAlgoCloseCSVLineViewModel originInst))
                    {
                        // Quantities are added as numbers and stored back as text, so "100" plus
                        // 200 becomes "300".
                        originInst.TargetQty = (originInst.TargetQty.ToDouble(-1) + targetQty).ToString();
                    }
                    else
                    {
                        GroupInsts[key] = new PledgeAlgoCloseCSVLineViewModel()
                        {
                            AccountType = inst.AccountType,
                            Account = inst.Account,
                            SymbolFull = inst.SymbolFull,
                            TargetQty = targetQty.ToString()
                        };
                    }

                    totalSellAmount += WHelper.GetPrevClosePrice(inst.SymbolFull) * targetQty * CATSBizBase
                        .GetCommodityMultiplier(inst.SymbolFull, inst.AccountType);
                }
            }

            // Dividing by 10,000 gives the total in units of ten thousand; no buy total is
            // computed here.
            totalSellAmount = totalSellAmount / 10000.0d;
            this.ReferenceTatoalSellAmount = totalSellAmount;
        }
    }
}
