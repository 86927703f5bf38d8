/*
 * Backs a dialog that imports a CSV of pledge close-position instructions, logs in each row's
 * account and starts one close algorithm per row. Choosing or reloading a file runs LoadFile,
 * which parses the rows into line view models, queues them for a background login task, and groups
 * their quantities to compute a reference sell total. Login results arrive through each line's
 * LoginResultChanged event. A load generation counter kept under _calLoginCountLock stops handlers
 * and polling tasks from an earlier load from affecting the current one. AddCommand becomes
 * available once every row has logged in successfully and no row is invalid; it then checks sell
 * limits per group and starts the instances one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;

using CATSBizManager_CSharp;

using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;

using MessageBoxUtils;

using WCATSCS.Utils.CSVFile;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    /// <summary>
    /// Derives from CloseableViewModel, whose CloseCommand is executed by AddCommand after the
    /// algorithms are started.
    /// </summary>
    public class PledgeAlgoCloseCSVImportViewModel : CloseableViewModel
    {
        private string _FileName;
        private string _ErrorMsg;
        /// <summary>
        /// Set to false at the start of each parse. It becomes true only when every row of the
        /// current load reports a successful login and no row is invalid.
        /// </summary>
        private bool _CsvIsValid = false;
        private List<PledgeAlgoCloseCSVLineViewModel> _Lines;

        private bool _HasInvalideLine;

        private ICommand _Addcommand;
        private ICommand _OpenFileCommand;
        private ICommand _LoadFileCommand;
        private ICommand _SwitchFileCommand;
        /// <summary>
        /// Queue of rows still waiting to log in. ParseFileContent fills it and the
        /// RunDoAccountLogin task drains it; every access holds _doLoginLock.
        /// </summary>
        private List<PledgeAlgoCloseCSVLineViewModel> _DoAccountLoginList = new List<PledgeAlgoCloseCSVLineViewModel>();
        private object _doLoginLock = new object();
        /// <summary>
        /// Guards _LoadGeneration, _LoginCompleteCount and _LoginIsComplete, which the parse, the
        /// login handlers and the polling task all read and write.
        /// </summary>
        private object _calLoginCountLock = new object();
        private int _LoginCompleteCount = 0;
        private int _LoginSuccessCount = 0;
        private bool _LoginIsComplete = false;
        /// <summary>
        /// Incremented once per parse. Handlers and polling tasks capture the value of their own
        /// load and stop acting once it no longer matches.
        /// </summary>
        private int _LoadGeneration = 0;
        private double _ReferenceTatoalBuyAmount;
        private double _ReferenceTatoalSellAmount;

        public string FileName
        {
            get => _FileName;
            set
            {
                // Only a changed path reloads here, so choosing the same file again through
                // SwitchFileCommand leaves the rows as they are. LoadFileCommand, by contrast,
                // reloads unconditionally.
                if (_FileName != value)
                {
                    _FileName = value;
                    OnPropertyChanged(nameof(FileName));
                    this.Lines = null;
                    this.HasInvalideLine = false;
                    this.ErrorMsg = string.Empty;
                    LoadFile();
                }
            }
        }

        public string ErrorMsg
        {
            get => _ErrorMsg;
            set { if (_ErrorMsg != value) { _ErrorMsg = value; OnPropertyChanged(nameof(ErrorMsg)); } }
        }

        public bool CsvIsValid
        {
            get => _CsvIsValid;
            set { if (_CsvIsValid != value) { _CsvIsValid = value; OnPropertyChanged(nameof(CsvIsValid)); } }
        }

        public List<PledgeAlgoCloseCSVLineViewModel> Lines
        {
            get => _Lines;
            set
            {
                // The comparison is by reference, so assigning the same list instance raises
                // nothing. A new list also makes WPF re-query every command's CanExecute,
                // including AddCommand's.
                if (!ReferenceEquals(_Lines, value))
                {
                    _Lines = value;
                    OnPropertyChanged(nameof(Lines));
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public bool HasInvalideLine
        {
            get => _HasInvalideLine;
            set { if (_HasInvalideLine != value) { _HasInvalideLine = value; OnPropertyChanged(nameof(HasInvalideLine)); } }
        }


        public ICommand AddCommand
        {
            get
            {
                if (_Addcommand == null)
                {
                    // The CanExecute predicate requires a valid CSV, a loaded list and no invalid
                    // row. It is re-evaluated when Lines changes and when the last login result of
                    // a load arrives.
                    _Addcommand = new RelayCommand(delegate (object o)
                    {
                        //判断是否超卖
                        foreach (var item in GroupInsts)
                        {
                            // GroupInsts holds one summed line per account type, account and
                            // symbol, so each limit is checked against the total quantity of all
                            // rows for that symbol, not against single rows.
                            var line = item.Value;
                            var whiteItem = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(line.AccountType, line.Account, line.SymbolFull);
                            // A symbol without a white-list item skips both checks, and a limit of
                            // zero or less skips its own check.
                            if (whiteItem != null)
                            {
                                if (whiteItem.ShortLimitQty > 0)
                                {
                                    //超卖判断
                                    if (!PledgeCloseUtils.CheckMaxSellCount(line.AccountType, line.Account, line.SymbolFull, line.TargetQty.ToInt(-1)))
                                    {
                                        WPFMessageBox.Show(item.Key + ":此次委托成交后预计将超出卖出成交数量上限，委托失败", ResourcesHelper.GetResource(nameof(Res.Res_Remind)));
                                        // The first group that fails a check aborts the whole
                                        // command, so no instance starts and the dialog stays
                                        // open.
                                        return;
                                    }
                                }
                                if (whiteItem.LongLimitQty > 0)
                                {
                                    //超卖判断
                                    if (!PledgeCloseUtils.CheckMaxSellAmt(line.AccountType, line.Account, line.SymbolFull, line.TargetQty.ToInt(-1)))
                                    {
                                        WPFMessageBox.Show(item.Key + ":此次委托成交后预计将超出卖出成交金额上限，委托失败", ResourcesHelper.GetResource(nameof(Res.Res_Remind)));
                                        return;
                                    }
                                }
                            }
                        }
                        // Starts only after the user confirms. The dialog closes as soon as
                        // StartStrategy returns, which for several rows happens before the
                        // instances have started, because they start on a background task.
                        if (WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Res.Res_ConfirmAllStart)), ResourcesHelper.GetResource(nameof(Res.Res_Remind)), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                        {
                            this.StartStrategy();
                            this.CloseCommand.Execute(string.Empty);
                        }
                    }, (object o) => this.CsvIsValid && this.Lines != null && this.Lines.FirstOrDefault(x => !x.IsValide()) == null);
                }
                return _Addcommand;
            }
        }

        /// <summary>
        /// Keyed as AccountType_Account_SymbolFull_2 and rebuilt by
        /// DoCalculateBuySellReferenceAmountInfo, which LoadFile calls only when no line is
        /// invalid.
        /// </summary>
        private Dictionary<string, PledgeAlgoCloseCSVLineViewModel> GroupInsts = new Dictionary<string, PledgeAlgoCloseCSVLineViewModel>();

        private void StartStrategy()
        {
            if (this.Lines != null)
            {
                // Checks validity again, so nothing starts if any row is invalid at this point.
                if (this.Lines.FirstOrDefault(x => !x.IsValide()) == null)
                {
                    List<PledgeAlgoCloseCSVLineViewModel> startInstanceList = new List<PledgeAlgoCloseCSVLineViewModel>();
                    foreach (var row in this.Lines)
                    {
                        startInstanceList.Add(row);
                    }

                    // With several rows, the sequential start runs on a pool task so that waiting
                    // for each start does not hold the UI thread. A single row is started on the
                    // calling thread, which blocks until that start's callback fires.
                    if (startInstanceList.Count() > 1)
                    {

                        Task.Factory.StartNew(() =>
                        {
                            StartInstanceOnebyOne(startInstanceList);
                        });//不开线程，启动算法时，会卡顿
                    }
                    else
                    {
                        StartInstanceOnebyOne(startInstanceList);
                    }

                }
            }
        }

        private void StartInstanceOnebyOne(List<PledgeAlgoCloseCSVLineViewModel> startInstanceList)
        {
            if (startInstanceList == null || startInstanceList.Count() == 0)
            {
                return;
            }

            DateTime dt = DateTime.Now;

            for (int i = 0; i < startInstanceList.Count(); i++)
            {
                // A fresh event is created for each row. The WaitOne below lets row i+1 start only
                // after row i's StartAlgo callback has run, which also keeps i fixed while the
                // callback reads startInstanceList[i].
                AutoResetEvent autoEvent = new AutoResetEvent(false);

                Dictionary<string, string> dicParam = new Dictionary<string, string>();
                dicParam["account"] = startInstanceList[i].Account;
                dicParam["accountType"] = startInstanceList[i].AccountType;
                dicParam["symbolFull"] = startInstanceList[i].SymbolFull;
                dicParam["targetQty"] = startInstanceList[i].TargetQty.ToString();
                // The side is fixed at "2" and A5OPRIpawnSell at "1" for every row, the same side
                // that the grouping key uses.
                dicParam["tradeSide"] = "2";
                dicParam["A5OPRIpawnSell"] = "1";

                var algoParam = startInstanceList[i].ConvertToAlgoParam();
                WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseAddViewModel vm = new ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseAddViewModel(dicParam, algoParam);

                vm.SourceChannel = "pledgeClose";
                vm.StartAlgo((retStart, instanceId) =>
                {
                    // An empty instance id counts as a failure, and in that case the id argument
                    // is shown as the error text.
                    if (retStart && instanceId.Length > 0)
                    {
                        // autoEvent is set after this call returns, whatever the commit result, so
                        // a failed commit shows a message but never stops the later rows.
                        CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(new CommitAlgoInstanceParamReq()
                        {
                            acct = startInstanceList[i].Account,
                            acctType = startInstanceList[i].AccountType,
                            algoId = algoParam.AlgoId,
                            algoInstanceId = instanceId,
                            stockAccount = startInstanceList[i].StockAccount,
                            compactIdStr = "",
                            cashgroupProp = "",
                            param = { ["A5OPRIpawnSell"] = "1" }
                        }, (retCommit, retmsg) =>
                        {
                            if (!retCommit)
                            {
                                // Message boxes are marshalled to the UI dispatcher because these
                                // callbacks may run on other threads.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Res.Res_AlgorithmFailedToStart)) + "：" + retmsg, ResourcesHelper.GetResource(nameof(Res.Res_Remind)));
                                }));
                            }
                        });
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource(nameof(Res.Res_AlgorithmFailedToStart)) + "：" + instanceId, ResourcesHelper.GetResource(nameof(Res.Res_Remind)));
                        }));
                    }
                    autoEvent.Set();//通知wait算法启动结束

                }, false, "", "", "");

                //等待通知
                autoEvent.WaitOne(-1);
            }

            // Logs the row count and the elapsed milliseconds of the whole sequential start.
            WHelper.AppendEventLog(LogLevel.Info, $"{startInstanceList.Count()} strategyinstance start total {(DateTime.Now - dt).TotalMilliseconds} ms");
        }

        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    _OpenFileCommand = new RelayCommand(delegate (object o)
                    {
                        if (!string.IsNullOrEmpty(FileName))
                        {
                            try
                            {
                                // Opens the file with the shell's default program for its type.
                                // Any failure, such as a missing file, is shown in an error box.
                                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName) { UseShellExecute = true });
                            }
                            catch (Exception ex)
                            {
                                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource(nameof(Res.Res_AbnormalInformation)), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                            }
                        }
                    }, delegate (object o)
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
                    _LoadFileCommand = new RelayCommand(delegate (object o)
                    {
                        // Clears the previous result before reloading the same path, because the
                        // FileName setter reloads only when the path changes.
                        ErrorMsg = string.Empty;
                        Lines = null;
                        HasInvalideLine = false;
                        LoadFile();
                    }, delegate (object o)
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
                if (_SwitchFileCommand == null)
                {
                    _SwitchFileCommand = new RelayCommand(delegate (object param)
                    {
                        OpenFileDialog dlg = new OpenFileDialog();
                        // CSV files are shown first because FilterIndex is 1-based, and turning
                        // Multiselect off gives a single path.
                        dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        dlg.FilterIndex = 1;
                        dlg.Multiselect = false;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            // Assigning the path starts the load through the FileName setter.
                            FileName = dlg.FileName;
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
                // Throws when a row has the wrong number of fields, or when the reader or parsing
                // fails; the catch below turns this into ErrorMsg and NaN totals.
                List<PledgeAlgoCloseCSVLineViewModel> list = ParseFileContent(FileName);

                if (list != null && list.Count > 0)
                {
                    // A new polling task starts on every load with rows. It feeds the login queue until every
                    // row of this load has reported a login result.
                    RunDoAccountLogin();
                    // This flag decides below whether totals are computed, and in the login
                    // handlers it decides whether CsvIsValid can become true.
                    HasInvalideLine = list.FirstOrDefault(x => !x.IsValide()) != null;
                }
                // An empty file still assigns an empty list, which leaves AddCommand disabled
                // because CsvIsValid stays false when there are no logins.
                Lines = list;
                //计算已选择列表的合计 
                if (!HasInvalideLine)
                {
                    DoCalculateBuySellReferenceAmountInfo(Lines);
                }
                else
                {

                    // NaN marks totals that could not be computed for this load.
                    ReferenceTatoalBuyAmount = double.NaN;
                    ReferenceTatoalSellAmount = double.NaN;
                }
            }
            catch (Exception e)
            {
                ErrorMsg = e.Message;
                ReferenceTatoalBuyAmount = double.NaN;
                ReferenceTatoalSellAmount = double.NaN;
            }
        }

        private List<PledgeAlgoCloseCSVLineViewModel> ParseFileContent(string fileName)
        {
            using (CSVReader reader = new CSVReader(fileName))
            {
                // The success and completion counters restart at zero for each load, and the
                // generation captured here ties this load's handlers to it.
                _LoginSuccessCount = 0;
                int loadGeneration;
                lock (_calLoginCountLock)
                {
                    _LoadGeneration++;
                    _LoginCompleteCount = 0;
                    _LoginIsComplete = false;
                    loadGeneration = _LoadGeneration;
                }
                CsvIsValid = false;
                List<PledgeAlgoCloseCSVLineViewModel> list = new List<PledgeAlgoCloseCSVLineViewModel>();
                // Drops rows with no fields and rows whose only field is blank, so empty lines
                // count neither toward the row total nor in the field check.
                var lines = reader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                List<string> list1 = new List<string>();
                for (int i = 0; i < lines.Count; i++)
                {
                    // Every kept row must have exactly 7 fields. All mismatches are collected
                    // first and reported together, each with its zero-based index among the kept
                    // rows; for example, a short first row is reported with index 0.
                    if (lines[i].Length != 7)
                    {
                        list1.Add(string.Format(ResourcesHelper.GetResource(nameof(Res.Res_TheFirst)) + "{0}" + ResourcesHelper.GetResource(nameof(Res.Res_TheNumberOfFieldsInRowDataDoesNotMeetTheRequirements)), i));
                    }
                }

                if (list1.Count > 0)
                {
                    throw new Exception(string.Format(ResourcesHelper.GetResource(nameof(Res.Res_WrongDataFormatTheDetailsAreAsFollows)) + "\r\n{0}", string.Join("\r\n", list1)));
                }
                foreach (string[] data in lines)
                {
                    {
                        PledgeAlgoCloseCSVLineViewModel line = new PledgeAlgoCloseCSVLineViewModel();
                        line.AccountType = data[0].Trim();// 账户类型
                        line.Account = data[1].Trim();// 交易账号
                        line.StockAccount = data[2].Trim();// 股东代码
                        try
                        {
                            // Pads the code and appends the exchange. If either step throws, the
                            // trimmed raw code is kept and the row is still imported.
                            var s1 = WHelper.PadSymbol(data[3].Trim());
                            line.SymbolFull = WHelper.AppendExchange(s1);
                        }
                        catch (Exception)
                        {
                            line.SymbolFull = data[3].Trim();
                        }
                        line.TargetQty = data[4].Trim();// 质押数量
                        line.AlgoID = data[5].Trim();// 算法ID
                        line.Param = data[6].Trim();// 算法参数
                        // Queued under the lock because a polling task may be draining the list at
                        // the same time.
                        lock (_doLoginLock)
                        {
                            _DoAccountLoginList.Add(line);
                        }
                        //列表计算完成，设置按钮可用
                        line.LoginResultChanged += (o, e) =>
                        {
                            lock (_calLoginCountLock)
                            {
                                if (loadGeneration != _LoadGeneration)
                                {
                                    return;
                                }
                                _LoginCompleteCount++;
                                // Completion is reached when the count of finished logins hits the
                                // row count. Handlers left from an earlier load are ignored.
                                if (_LoginCompleteCount == lines.Count)
                                {
                                    // Setting this flag makes the polling task reset the counters
                                    // and exit on its next pass. The requery goes through the
                                    // dispatcher so that AddCommand's state refreshes on the UI
                                    // thread.
                                    _LoginIsComplete = true;

                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        CommandManager.InvalidateRequerySuggested();
                                    }));
                                }
                            }

                            // Successes are counted against the same row total, so 3 rows need 3
                            // successes, and one failed row keeps CsvIsValid false for the whole
                            // load.
                            if (line.LoginResult == A5CreditAlgoClosePosition.AccountLoginResultType.SUCCESS)
                            {
                                // Incremented atomically, because login callbacks can run
                                // concurrently.
                                if (Interlocked.Increment(ref _LoginSuccessCount) == lines.Count)
                                {
                                    CsvIsValid = !HasInvalideLine;
                                }
                            }
                        };
                        list.Add(line);
                    }
                }
                return list;
            }
        }

        private void RunDoAccountLogin()
        {
            // Captures the current generation so that this task exits once a newer file is parsed.
            int loadGeneration;
            lock (_calLoginCountLock)
            {
                loadGeneration = _LoadGeneration;
            }
            Task.Factory.StartNew(() =>
            {
                // Every 20 ms it logs in any queued rows. It pauses 100 ms after each 21 logins to
                // spread requests out, and it exits when completion is flagged or a newer load starts.
                while (true)
                {
                    System.Threading.Thread.Sleep(20);
                    lock (_calLoginCountLock)
                    {
                        if (loadGeneration != _LoadGeneration)
                        {
                            break;
                        }
                        if (_LoginIsComplete)
                        {
                            // Resets the counters for the next load. Only the task whose
                            // generation is still current can reach this point.
                            _LoginCompleteCount = 0;
                            _LoginIsComplete = false;
                            break;
                        }
                    }
                    // The queue lock is held through all logins and pauses of a pass, so
                    // ParseFileContent waits until the pass ends before adding rows. Rows queued
                    // later are picked up on a following pass.
                    lock (_doLoginLock)
                    {
                        int time = 0;
                        foreach (var item in _DoAccountLoginList)
                        {
                            time++;
                            // Uses whatever OperatorNo and OperatorPasswd hold at the moment the
                            // pass runs.
                            item.DoAccountLogin(OperatorNo, OperatorPasswd);
                            if (time > 20)
                            {
                                System.Threading.Thread.Sleep(100);
                                time = 0;
                            }
                        }
                        // Clearing after the pass means each queued row is passed to
                        // DoAccountLogin once.
                        _DoAccountLoginList.Clear();
                    }
                }
            });


        }

        /// <summary>
        /// 买入金额合计，卖出金额合计
        /// </summary>
        public double ReferenceTatoalBuyAmount
        {
            get => _ReferenceTatoalBuyAmount;
            set { if (_ReferenceTatoalBuyAmount != value) { _ReferenceTatoalBuyAmount = value; OnPropertyChanged("ReferenceTatoalBuyAmount"); } }
        }

        /// <summary>
        /// DoCalculateBuySellReferenceAmountInfo sets only this sell total, in units of ten
        /// thousand. LoadFile sets it to NaN when loading throws or a row is invalid.
        /// </summary>
        public double ReferenceTatoalSellAmount
        {
            get => _ReferenceTatoalSellAmount;
            set { if (_ReferenceTatoalSellAmount != value) { _ReferenceTatoalSellAmount = value; OnPropertyChanged("ReferenceTatoalSellAmount"); } }
        }

        /// <summary>
        /// 计算价格
        /// </summary>
        /// <param name="instructions"></param>
        public void DoCalculateBuySellReferenceAmountInfo(IEnumerable<PledgeAlgoCloseCSVLineViewModel> instructions)
        {
            // Cleared before regrouping so that AddCommand checks only the rows of the current
            // file.
            GroupInsts.Clear();
            //分组合并数量
            double Tatola = 0;
            if (instructions != null && instructions.Count() > 0)
            {
                foreach (PledgeAlgoCloseCSVLineViewModel inst in instructions)
                {
                    int TargetQty = 0;
                    // A quantity that is not an integer counts as 0, both in the group sum and in
                    // the total.
                    if (inst.TargetQty.IsInt())
                    {
                        TargetQty = inst.TargetQty.ToInt();
                    }

                    string TradeSide = "2";
                    //分组
                    string key = $"{inst.AccountType}_{inst.Account}_{inst.SymbolFull}_{TradeSide}";
                    if (GroupInsts.TryGetValue(key, out var item))
                    {
                        // Adds to the group's running quantity; for example, rows of 1000 and 2000
                        // for the same account and symbol leave "3000".
                        item.TargetQty = (item.TargetQty.ToDouble(-1) + TargetQty).ToString();
                    }
                    else
                    {
                        GroupInsts[key] = new PledgeAlgoCloseCSVLineViewModel()
                        {
                            AccountType = inst.AccountType,
                            Account = inst.Account,
                            SymbolFull = inst.SymbolFull,
                            TargetQty = TargetQty.ToString(),
                        };
                    }

                    {
                        //合计
                        Tatola += WHelper.GetPrevClosePrice(inst.SymbolFull) * TargetQty * CATSBizBase.GetCommodityMultiplier(inst.SymbolFull, inst.AccountType);
                    }
                }
            }

            // Each row adds previous close times quantity times the commodity multiplier, and the
            // sum is then scaled. For example, a row of 5000 at 10.00 with multiplier 1 adds
            // 50000, which is reported as 5.
            Tatola = Tatola / 10000;//转为万单位

            //设置值
            ReferenceTatoalSellAmount = Tatola;
        }

        /// <summary>
        /// Passed as the login credentials for every queued row; both values default to empty.
        /// </summary>
        public string OperatorNo { get; set; } = string.Empty;

        public string OperatorPasswd { get; set; } = string.Empty;
    }
}
