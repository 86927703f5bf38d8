/*
 * Edits a list of sell limits, one per account type, account and symbol, each a share quantity
 * (ShortLimitQty) or a money amount (LongLimitQty), and keeps the list in step with the server
 * through a BlackWhiteListMng. Entries come from the server (LoadWhiteList,
 * SubWhiteListOrderUpdate), from a CSV import or from the add dialog. CSV imports and
 * SubWhiteListOrderUpdate then start a background trade login for each distinct account. Counters
 * guarded by _calLoginCountLock track that login round. PrevConfirm refuses to confirm while
 * logins are running, after a failed login, or when an entry is already exceeded; the confirm
 * handler then uploads the list and reloads the adapter's copy.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class PledgeCloseWhiteListSetViewModel : WhiteListSetViewModel
    {
        private bool _IsQueryingWhiteList;
        /// <summary>
        /// Bound flag that is true while a server load runs; setting the value it already has
        /// raises no change notification.
        /// </summary>
        public bool IsQueryingWhiteList
        {
            get
            {
                return _IsQueryingWhiteList;
            }
            set
            {
                if (_IsQueryingWhiteList != value)
                {
                    _IsQueryingWhiteList = value;
                    OnPropertyChanged(nameof(IsQueryingWhiteList));
                }
            }
        }
        /// <summary>
        /// Operator number sent as UserID in each trade login; it is copied, with the password,
        /// into the add dialog's view model.
        /// </summary>
        public string OperatorNo { get; set; } = string.Empty;
        public string OperatorPasswd { get; set; } = string.Empty;

        /// <summary>
        /// Logins finished in the current round, failures included; ImportCSV resets it to zero
        /// before it starts a new round.
        /// </summary>
        private int _LoginCompleteCount = 0;
        /// <summary>
        /// Failed logins; while it is above zero PrevConfirm refuses, until ImportCSV resets it.
        /// </summary>
        private int _LoginFailedCount = 0;
        /// <summary>
        /// Manager built for the pledge-close list kind; its cached WhiteList backs GetWhiteList,
        /// GetWhiteItem and the server loads.
        /// </summary>
        private BlackWhiteListMng BWMng { get; set; } = new BlackWhiteListMng(CATSPledgeCloseWhiteListAdapter.PledgeCloseListFor);
        /// <summary>
        /// False while a login round runs; ImportCSV and PrevConfirm both refuse to go on while it
        /// is false.
        /// </summary>
        private bool _LoginIsComplete = false;
        /// <summary>
        /// Number of distinct accounts the current round started; the round ends when
        /// _LoginCompleteCount reaches it.
        /// </summary>
        private int _LoginTargetCount = 0;
        private object _calLoginCountLock = new object();
        private object _doLoginLock = new object();
        public PledgeCloseWhiteListSetViewModel() : base()
        {
            ConfirmEvent += PledgeCloseRccSetViewModel_ConfirmEvent;
        }

        /// <summary>
        /// Acts only when the list was edited. It uploads the list and reloads the adapter's
        /// pledge-close entries only when the upload returns code 0. On any other code the error
        /// box is posted to the UI dispatcher and the reload is skipped.
        /// </summary>
        private async void PledgeCloseRccSetViewModel_ConfirmEvent(object? sender, EventArgs e)
        {
            if (HasChange)
            {
                CRetVal<int> ret = await UpdateWhiteList(WhiteList.Select(x => (WhiteItem)x).ToList());
                if (ret.nRetCode != 0)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToUpdateWhitelistListToServer") + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    });
                    return;
                }
                await CATSPledgeCloseWhiteListAdapter.GetInstance().ReLoadPledgeCloseWhiteItems();
            }
        }

        /// <summary>
        /// Gate before confirming. It fails while a login round runs or if any login in it failed,
        /// then tests every entry against what has already been sold. The loop checks all entries
        /// before returning, so each exceeded entry gets its Remark set, not just the first.
        /// </summary>
        protected override bool PrevConfirm()
        {
            lock (_calLoginCountLock)
            {
                if (!_LoginIsComplete)
                {
                    MessageBoxUtils.WPFMessageBox.Show("正在查询账户信息请稍后重试", "Res_Remind", true);
                    return false;
                }
            }
            if (_LoginFailedCount > 0)
            {
                MessageBoxUtils.WPFMessageBox.Show("存在异常账户，请核对后重新导入", "Res_Remind", true);
                return false;
            }
            bool IsExceed = false;
            var WhiteList = this.WhiteList.Select(x => (WhiteItem)x).ToList();
            if (WhiteList != null)
            {
                foreach (var item in WhiteList)
                {
                    // 数量阈值
                    if (item.ShortLimitQty > 0)
                    {
                        // Filled manual quantity plus the target of algo sells already started
                        // must not pass the limit. For example, a limit of 1000 with 300 filled
                        // and an algo target of 800 gives 1100, so the entry is flagged. The
                        // pending count plays no part in the test.
                        int PendingCount = 0, FilledCount = 0;
                        PledgeCloseUtils.GetSellPendingAndFilledCount(item.SubAcctType, item.SubAcct, item.Symbol, out PendingCount, out FilledCount);
                        int AlgoSellTarget = PledgeCloseUtils.GetAlgoSellTargetQty(item.SubAcctType, item.SubAcct, item.Symbol);
                        if (FilledCount + AlgoSellTarget > item.ShortLimitQty)
                        {
                            IsExceed = true;
                            item.Remark = $"已委托数量超过最大卖出数量，已启动算法卖出目标量:{AlgoSellTarget} 手工委托量:{FilledCount}";
                        }
                    }

                    // 金额阈值
                    if (item.LongLimitQty > 0)
                    {
                        // Same test for the amount limit, using the filled amount and the algo
                        // sell target amount.
                        int PendingAmt = 0, FilledAmt = 0;
                        PledgeCloseUtils.GetSellPendingAndFilledAmt(item.SubAcctType, item.SubAcct, item.Symbol, out PendingAmt, out FilledAmt);
                        int AlgoSellTarget = PledgeCloseUtils.GetAlgoSellTargetAmt(item.SubAcctType, item.SubAcct, item.Symbol);
                        if (FilledAmt + AlgoSellTarget > item.LongLimitQty)
                        {
                            IsExceed = true;
                            item.Remark = $"已委托数量超过最大卖出金额，已启动算法卖出金额:{AlgoSellTarget} 手工委托金额:{FilledAmt}";
                        }
                    }
                }
            }

            // One message covers all flagged entries; their Remark text holds the figures.
            if (IsExceed)
            {
                MessageBoxUtils.WPFMessageBox.Show("最大卖出数量/金额更新失败，请核对", "Res_Remind", true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts a login round over the accounts in WhiteList that WhiteItemExComparer sees as
        /// distinct. The round state is set under the lock before the task starts, so a check made
        /// right after this call already sees the round as running.
        /// </summary>
        private void RunDoAccountLogin()
        {
            var accts = WhiteList.Distinct(new WhiteItemExComparer()).ToList();
            lock (_calLoginCountLock)
            {
                _LoginIsComplete = false;
                _LoginTargetCount = accts.Count;
            }
            // DoAccountLogin is async void and returns at its first await, so logins overlap. The
            // loop pauses 100 ms after every 21 calls: iCount reaches 21, passes the > 20 test,
            // and is reset.
            Task.Factory.StartNew(() =>
            {
                int iCount = 0;
                // Duplicate account entries are logged in only once. The completion check in
                // DoAccountLogin compares with the number of accounts taken here.
                foreach (var item in accts)
                {
                    iCount++;
                    DoAccountLogin(item);
                    if (iCount > 20)
                    {
                        System.Threading.Thread.Sleep(100);
                        iCount = 0;
                    }
                }
            });
            return;
        }

        //登录交易账户
        public async void DoAccountLogin(WhiteItem whiteAcct)
        {
            // Each login is forced (UserForceLogin=1) and names the operator by OperatorNo. On
            // success the account is passed to CreditCloseAccountSubOrderUpdateEvent. On failure
            // the failed count rises and the entry's Remark gets the return code followed by the
            // error message. Success or not, the attempt counts toward ending the round.
            var exSetting = "UserID=" + OperatorNo + "|UserForceLogin=1";

            var res = await CATSAccountInfoAdapter.TradeAcctLogin(whiteAcct.SubAcctType, whiteAcct.SubAcct, OperatorPasswd, exSetting);
            if (res.nRetCode == 0)
            {
                ModelAccount account = new()
                {
                    AcctType = whiteAcct.SubAcctType,
                    Account = whiteAcct.SubAcct
                };
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(account);
            }
            else
            {
                _LoginFailedCount++;
                whiteAcct.Remark = $"{res.nRetCode}{res.sErrorMsg}";
            }

            lock (_calLoginCountLock)
            {
                _LoginCompleteCount++;
                // The round counts as complete when the number of finished logins, successful or
                // not, equals the number of distinct accounts the round started, so later list
                // changes do not move it.
                if (_LoginCompleteCount == _LoginTargetCount)
                {
                    lock (_calLoginCountLock)
                    {
                        _LoginIsComplete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Default name offered when the list is exported.
        /// </summary>
        protected override string GetDefaultFileName()
        {
            return $"最大卖出数量或金额";
        }

        /// <summary>
        /// Raised after every upload attempt, whatever its result, with a null sender.
        /// </summary>
        public event EventHandler? WhiteListUpdateEvent;

        /// <summary>
        /// Loads the list from the server into BWMng and appends a copy of each cached entry to
        /// WhiteList without clearing it first. A failed load leaves BWMng's earlier cache, which
        /// is still appended. No logins run here, so the round is marked complete, which lets
        /// import and confirm go ahead.
        /// </summary>
        public async void LoadWhiteList()
        {
            IsQueryingWhiteList = true;
            var task = BWMng.LoadWhiteList();
            var ret = await task;
            if (ret.nRetCode == 0)
            {
                BWMng.UpdateWhiteList(ret.retVal);
            }

            _LoginIsComplete = true;

            IsQueryingWhiteList = false;

            WHelper.AppendEventLog(LogLevel.Debug, "PledgeClose white list:");

            BWMng.WhiteList?.ForEach(x => WHelper.AppendEventLog(LogLevel.Debug, $"{x.SubAcctType} {x.SubAcct} {x.Symbol} {x.LongLimitQty} {x.ShortLimitQty} {x.ForbiddenTradeSideText}"));

            // Only account type, account, symbol and both limits are copied into new WhiteItemEx
            // objects; a null cache appends nothing.
            this.WhiteList.AddRange(BWMng.WhiteList?.Select(x => new WhiteItemEx()
            {
                SubAcctType = x.SubAcctType,
                SubAcct = x.SubAcct,
                Symbol = x.Symbol,
                ShortLimitQty = x.ShortLimitQty,
                LongLimitQty = x.LongLimitQty,
            }).ToList() ?? new List<WhiteItemEx>());
        }

        /// <summary>
        /// BWMng's cache is replaced before the upload, so GetWhiteList and GetWhiteItem return the
        /// new entries even if the upload then fails.
        /// </summary>
        public async Task<CRetVal<int>> UpdateWhiteList(List<WhiteItem> whiteList)
        {
            BWMng.UpdateWhiteList(whiteList);
            var task = BWMng.ResetUploadWhiteList(whiteList);
            var ret = await task;
            WhiteListUpdateEvent?.Invoke(null, new EventArgs());
            return ret;
        }

        /// <summary>
        /// Returns a new list holding the cached entries, or an empty list when nothing is cached.
        /// </summary>
        public List<WhiteItem> GetWhiteList()
        {
            if (BWMng.WhiteList == null)
            {
                return new List<WhiteItem>();
            }
            return BWMng.WhiteList.ToList();
        }

        public WhiteItem? GetWhiteItem(string acctType, string acct, string symbol)
        {
            return BWMng.GetWhiteItem(acctType, acct, symbol);
        }

        /// <summary>
        /// Replaces WhiteList with the rows of a CSV file: account type, account, symbol, limit
        /// kind and limit value. All problems are gathered and thrown as one exception, which the
        /// catch below shows in a message box, so a bad file leaves WhiteList unchanged.
        /// </summary>
        protected override void ImportCSV(string fileName)
        {
            try
            {
                using (var csvReader = new CSVReader(fileName, ',', '"', false))
                {
                    // Import is refused while a login round runs; otherwise both counters are
                    // reset for the round this import will start. Returning here still disposes
                    // the reader.
                    lock (_calLoginCountLock)
                    {
                        if (!_LoginIsComplete)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_CheckingAccountInformationPleaseTryAgainLater"), "Res_Remind", true);
                            return;
                        }

                        _LoginCompleteCount = 0;
                        _LoginFailedCount = 0;
                    }

                    // 将文件内容解析为CSV
                    var whitelist_list = new List<WhiteItemEx>();
                    // 过滤空白行
                    List<string[]> csvData = csvReader.Lines().Where(x => x.Length != 0 && (!(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim())))).ToList();

                    //列数校验
                    List<string> errList = new List<string>();
                    // Every row must have exactly five columns. The first bad row adds one error
                    // and ends the scan, and the import then stops before any row is parsed.
                    for (int i = 0; i < csvData.Count; i++)
                    {
                        if (csvData[i].Length != 5)
                        {
                            errList.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe")}{5}{ResourcesHelper.GetResource("Res_ColumnData")}");
                            break;
                        }
                    }

                    if (errList.Count > 0)
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errList)));
                    }

                    // 检查重复
                    var hashSet = new HashSet<string>();
                    // Rows are numbered by csvData.IndexOf(row) + 1, their position among the
                    // non-blank rows kept above. With a blank second line, the file's third line
                    // is reported as row 2. A row with an error is skipped and the scan goes on,
                    // so every error is listed.
                    foreach (var row in csvData)
                    {
                        WhiteItemEx item = new WhiteItemEx();
                        item.SubAcctType = row[0].Trim();
                        item.SubAcct = row[1].Trim();
                        item.Symbol = row[2].Trim();
                        // Kind 1 sets a quantity limit and kind 2 an amount limit. Any other kind
                        // sets neither, and the row still goes on to the duplicate check.
                        if (row[3].Trim() == "1")
                        {
                            // 数量阈值
                            string shortLimitQty = row[4].Trim();
                            if (!shortLimitQty.IsLong())
                            {
                                errList.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_MaximumQuantityAmtToSell") + "({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger"), csvData.IndexOf(row) + 1, shortLimitQty));
                                continue;
                            }
                            else
                            {
                                // Account type and account must be given together or both left
                                // empty; one without the other is an error.
                                if ((string.IsNullOrEmpty(item.SubAcctType) && !string.IsNullOrEmpty(item.SubAcct))
                                    || (!string.IsNullOrEmpty(item.SubAcctType) && string.IsNullOrEmpty(item.SubAcct)))
                                {
                                    errList.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf"), csvData.IndexOf(row) + 1));
                                    continue;
                                }
                                item.ShortLimitQty = shortLimitQty.ToInt(-1);
                            }
                        }
                        else if (row[3].Trim() == "2")
                        {
                            // 金额阈值
                            var longLimitQty = row[4].Trim();
                            // The amount may be an integer or a decimal; the int cast truncates,
                            // so 1234.56 is stored as 1234.
                            if (!longLimitQty.IsLong() && !longLimitQty.IsDouble())
                            {
                                errList.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_MaximumAmountToSell") + "({1})" + ResourcesHelper.GetResource("Res_MustBeAnInteger"), csvData.IndexOf(row) + 1, longLimitQty));
                                continue;
                            }
                            else
                            {
                                if ((string.IsNullOrEmpty(item.SubAcctType) && !string.IsNullOrEmpty(item.SubAcct))
                                    || (!string.IsNullOrEmpty(item.SubAcctType) && string.IsNullOrEmpty(item.SubAcct)))
                                {
                                    errList.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf"), csvData.IndexOf(row) + 1));
                                    continue;
                                }
                                item.LongLimitQty = (int)longLimitQty.ToDouble(-1);
                            }
                        }

                        // Rows are unique by account type, account and symbol; a repeat is
                        // reported and only the first such row is kept.
                        var key = $"{item.SubAcctType}_{item.SubAcct}_{item.Symbol}";
                        if (hashSet.Contains(key))
                        {
                            errList.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame"), csvData.IndexOf(row) + 1));
                        }
                        else
                        {
                            hashSet.Add(key);
                            whitelist_list.Add(item);
                        }
                    }

                    if (errList.Count > 0)
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errList)));
                    }

                    // Only a fully valid file gets here. Logins start only for a non-empty list,
                    // while the list counts as changed even when empty.
                    WhiteList.Clear();
                    WhiteList.AddRange(whitelist_list);
                    if (WhiteList.Count > 0)
                        RunDoAccountLogin();
                    HasChange = true;
                }
            }
            catch (Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }

        // 白名单账户订单更新接收响应
        public async void SubWhiteListOrderUpdate()
        {
            // Reloads from the server like LoadWhiteList, appending to WhiteList, then starts a
            // login round when the list has entries. The round is marked complete first, so an
            // empty list does not leave import and confirm blocked.
            _LoginIsComplete = true;
            IsQueryingWhiteList = true;
            var task = BWMng.LoadWhiteList();
            var ret = await task;
            if (ret.nRetCode == 0)
            {
                BWMng.UpdateWhiteList(ret.retVal);
            }
            IsQueryingWhiteList = false;

            WHelper.AppendEventLog(LogLevel.Debug, "PledgeClose white list:");

            BWMng.WhiteList?.ForEach(x => WHelper.AppendEventLog(LogLevel.Debug, $"{x.SubAcctType} {x.SubAcct} {x.Symbol} {x.LongLimitQty} {x.ShortLimitQty} {x.ForbiddenTradeSideText}"));

            this.WhiteList.AddRange(BWMng.WhiteList?.Select(x => new WhiteItemEx()
            {
                SubAcctType = x.SubAcctType,
                SubAcct = x.SubAcct,
                Symbol = x.Symbol,
                ShortLimitQty = x.ShortLimitQty,
                LongLimitQty = x.LongLimitQty,
            }).ToList() ?? new List<WhiteItemEx>());
            if (WhiteList.Count == 0)
            {
                return;
            }

            RunDoAccountLogin();
        }

        /// <summary>
        /// Yields the export in chunks, one line per entry: a quantity limit followed by 股, or an
        /// amount with two decimals followed by 元. An entry with neither limit gives an empty line.
        /// ExportData.TryFlushBuff decides when a partial buffer is handed out, and the final call
        /// with true emits what remains.
        /// </summary>
        protected override IEnumerable<string> GetCSVData()
        {
            StringBuilder sb = new StringBuilder();
            if (WhiteList != null && WhiteList.Count > 0)
            {
                foreach (var kvp in WhiteList)
                {
                    if (kvp.ShortLimitQty > 0)
                    {
                        sb.Append($"{kvp.SubAcctType},{kvp.SubAcct},{kvp.Symbol},{kvp.ShortLimitQty}股");
                    }
                    if (kvp.LongLimitQty > 0)
                    {
                        sb.Append($"{kvp.SubAcctType},{kvp.SubAcct},{kvp.Symbol},{kvp.LongLimitQty.ToString("f2")}元");
                    }
                    sb.Append("\n");
                    if (ExportData.TryFlushBuff(sb, out string buff, false))
                    {
                        yield return buff;
                    }
                }
                // Drops the last character still buffered, which is the newline after the final
                // entry when that line was not yet flushed, so the export does not end with a line
                // break.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
            }
            if (ExportData.TryFlushBuff(sb, out string buff2, true))
            {
                yield return buff2;
            }
        }
        #region 弹窗方法

        /// <summary>
        /// 打开样例文件方法
        /// </summary>
        private void OpenFile(string? file)
        {
            // A missing file is ignored without a message. An existing file is opened by the shell
            // with its associated program, and a failure to start it is shown as an error.
            if (string.IsNullOrEmpty(file)) return;
            if (File.Exists(file))
            {
                try
                {
                    ProcessStartInfo psi = new ProcessStartInfo(file) { UseShellExecute = true };
                    Process.Start(psi);
                }
                catch (Exception ex)
                {
                    WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_AbnormalInformation"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        private ICommand? _OpenCSVSampleCommand = null;
        /// <summary>
        /// 打开样例文件
        /// </summary>
        public ICommand OpenCSVSampleCommand
        {
            get
            {
                if (_OpenCSVSampleCommand == null)
                {
                    _OpenCSVSampleCommand = new RelayCommand((param) =>
                    {
                        // The path is relative, so it resolves against the process's current
                        // directory. The template name is always taken from the Chinese resources,
                        // whatever the UI language.
                        OpenFile($"doc\\{ResourcesHelper.GetResource("Res_MaximumSellQuantityImportTemplate", LocalizationHelper.Chs)}.xlsx");
                    });
                }
                return _OpenCSVSampleCommand;
            }
        }

    /// <summary>
    /// 添加白名单Command
    /// </summary>
    private ICommand? _AddWhiteItemCommand = null;

        /// <summary>
        /// Opens the add dialog modally. A new account and symbol pair is appended with both limits
        /// from the dialog. For an existing pair only the matching limit is updated, and a request
        /// to switch between quantity and amount is refused with a message.
        /// </summary>
        public ICommand AddWhiteItemCommand
        {
            get
            {

                if (_AddWhiteItemCommand == null)
                {
                    _AddWhiteItemCommand = new RelayCommand((param) =>
                    {
                        var vm = new PledgeCloseWhiteListAddViewModel();
                        vm.OperatorNo = this.OperatorNo;
                        vm.OperatorPasswd = this.OperatorPasswd;
                        vm.AddCompleted += (object? o, EventArgs e) =>
                        {
                            if (o != null)
                            {
                                var whiteItem = o as PledgeCloseWhiteListAddViewModel;
                                if (whiteItem != null)
                                {
                                    // The account type comes from the dialog view model vm, while
                                    // the account and symbol come from the sender.
                                    var item = WhiteList.FirstOrDefault(x => x.SubAcctType == vm.SelectedPledgeCloseAcctType && x.SubAcct == whiteItem.Account && x.Symbol == whiteItem.SymbolFull);
                                    if (item != null)
                                    {
                                        // These refusals return before CloseCommand, so the dialog
                                        // stays open for another try.
                                        if (whiteItem.IsAmt && item.ShortLimitQty > 0)
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(whiteItem.Account + "_" + whiteItem.SymbolFull + "已经设置过按数量限制，不能再按金额限制", ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }
                                        if (whiteItem.IsQty && item.LongLimitQty > 0)
                                        {
                                            MessageBoxUtils.WPFMessageBox.Show(whiteItem.Account + "_" + whiteItem.SymbolFull + "已经设置过按金额限制，不能再按数量限制", ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }

                                        if (whiteItem.IsQty)
                                        {
                                            item.ShortLimitQty = whiteItem.MaxSellQty;
                                        }
                                        if (whiteItem.IsAmt)
                                        {
                                            item.LongLimitQty = whiteItem.MaxSellAmt;
                                        }
                                    }
                                    else
                                    {
                                        WhiteList.Add(new WhiteItemEx()
                                        {
                                            SubAcctType = vm.SelectedPledgeCloseAcctType,
                                            SubAcct = whiteItem.Account,
                                            Symbol = whiteItem.SymbolFull,
                                            ShortLimitQty = whiteItem.MaxSellQty,
                                            LongLimitQty = whiteItem.MaxSellAmt,
                                        });
                                    }
                                    HasChange = true;
                                }
                            }
                            // Reached after a successful add, or when the sender is not the dialog
                            // view model.
                            vm.CloseCommand.Execute(null);
                        };
                        // Owned by the main window and centred on it; it is wider when the UI
                        // language is English.
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_AddMaximumSellableQuantityAmount"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Content = vm,
                            Width = LocalizationHelper.Singleton.IsEn ? 370 : 280,
                            Height = 330,
                        };
                        vm.RequestClose += (object? a, EventArgs b) =>
                        {
                            window.Close();
                        };
                        window.ShowDialog();

                    });
                }
                return _AddWhiteItemCommand;
            }
        }
        #endregion
    }
}
