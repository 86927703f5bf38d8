/*
 * Maintains the pledge-close sell-limit list, where each row links an account type, an account and
 * a symbol to a maximum sell quantity (ShortLimitQty), a maximum sell amount (LongLimitQty), or
 * both. Rows come from the server through BWMng, from a CSV import, or from the add dialog. After
 * a CSV import or SubWhiteListOrderUpdate, every distinct account is logged in on a background
 * task and each login callback is counted. The counters guarded by _calLoginCountLock gate both a
 * new import and the confirm check. Confirming uploads the list and then reloads the adapter's
 * items.
 */
using CATSBizManager_CSharp;
using System.IO;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.DataModel;
using WCATSWPF.Common;
using System.Windows.Input;
using System.Windows;
using WCATSCS.Utils.CSVFile;
using static WCATSWPF.ViewModel.Base.WhiteListSetViewModel;
using System.Text;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    public class PledgeCloseWhiteListSetViewModel : WhiteListSetViewModel
    {
        /// <summary>
        /// Bound by the view while the server list is loading; the setter raises PropertyChanged
        /// only when the value actually changes.
        /// </summary>
        private bool _IsQueryingWhiteList;
        /// <summary>
        /// _LoginCompleteCount counts finished login callbacks, successful or not.
        /// _LoginFailedCount counts the failures. _LoginTargetCount is the number of logins
        /// started. Completion, and with it _LoginIsComplete, is reached when the first count
        /// equals the target.
        /// </summary>
        private int _LoginCompleteCount;
        private int _LoginFailedCount;
        private bool _LoginIsComplete;
        private int _LoginTargetCount;
        private ICommand _OpenCSVSampleCommand;
        private ICommand _AddWhiteItemCommand;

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
        /// Server-side list manager bound to the pledge-close list kind. The load, upload and
        /// lookup methods below all go through it.
        /// </summary>
        private BlackWhiteListMng BWMng { get; set; } = new BlackWhiteListMng(CATSPledgeCloseWhiteListAdapter.PledgeCloseListFor);
        /// <summary>
        /// Guards the login counters and _LoginIsComplete, which are shared between the UI thread
        /// and the login callbacks.
        /// </summary>
        private object _calLoginCountLock = new object();
        private object _doLoginLock = new object();

        public PledgeCloseWhiteListSetViewModel()
        {
            ConfirmEvent += PledgeCloseRccSetViewModel_ConfirmEvent;
        }

        /// <summary>
        /// Runs on confirm only when the list was edited. The WhiteItemEx rows are cast to
        /// WhiteItem before the upload. If the server returns a nonzero code, the error is shown on
        /// the UI thread and the adapter reload is skipped. The adapter's copy is refreshed only
        /// after a successful upload.
        /// </summary>
        private async void PledgeCloseRccSetViewModel_ConfirmEvent(object? sender, EventArgs e)
        {
            if (HasChange)
            {
                var ret = await UpdateWhiteList(WhiteList.Select(x => (WhiteItem)x).ToList());
                if (ret.nRetCode != 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("Res_FailedToUpdateWhitelistListToServer".GetResource() + ret.sErrorMsg,
                                 "Res_Remind".GetResource(), MessageBoxButton.OK, MessageBoxImage.Error, true);
                    });
                    return;
                }
                await CATSPledgeCloseWhiteListAdapter.GetInstance().ReLoadPledgeCloseWhiteItems();
            }
        }

        /// <summary>
        /// 确认保存前的检查
        /// </summary>
        /// <returns></returns>
        protected override bool PrevConfirm()
        {
            // Confirming is refused until every login started by the last import or reload has
            // called back.
            lock (_calLoginCountLock)
            {
                if (!_LoginIsComplete)
                {
                    MessageBoxUtils.WPFMessageBox.Show(@"正在查询账户信息请稍后重试", "Res_Remind", true);
                    return false;
                }
            }

            // Any account whose login failed blocks confirm. That account's Remark already holds
            // the error code and message written by DoAccountLogin.
            if (_LoginFailedCount > 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(@"存在异常账户，请核对后重新导入", "Res_Remind", true);
                return false;
            }
            var ret = false;
            // Checks each row's limits against what has already been sold. A quantity limit is
            // compared with filled shares plus the target of running algorithm sells. For example,
            // a limit of 1000 with 600 filled and a running target of 500 gives 1100 > 1000, so
            // the check fails. An amount limit is compared the same way using amounts, and its
            // Remark replaces the quantity Remark. The return inside the lambda only skips to the
            // next row; it does not stop the loop.
            WhiteList.Select(x => (WhiteItem)x).ToList()?.ForEach(x =>
            {
                if (x.ShortLimitQty > 0)
                {
                    var pending = 0;
                    var filled = 0;
                    PledgeCloseUtils.GetSellPendingAndFilledCount(x.SubAcctType, x.SubAcct, x.Symbol, out pending, out filled);
                    var runningAlgoSell = PledgeCloseUtils.GetAlgoSellTargetQty(x.SubAcctType, x.SubAcct, x.Symbol);
                    if (filled + runningAlgoSell > x.ShortLimitQty)
                    {
                        ret = true;
                        x.Remark = $"已委托数量超过最大卖出数量，已启动算法卖出目标量:{runningAlgoSell} 手工委托量:{filled}";
                    }
                }

                if (x.LongLimitQty > 0)
                {
                    var pending = 0;
                    var filled = 0;
                    PledgeCloseUtils.GetSellPendingAndFilledAmt(x.SubAcctType, x.SubAcct, x.Symbol, out pending, out filled);
                    var runningAlgoSell = PledgeCloseUtils.GetAlgoSellTargetAmt(x.SubAcctType, x.SubAcct, x.Symbol);
                    if (filled + runningAlgoSell > x.LongLimitQty)
                    {
                        ret = true;
                        x.Remark = $"已委托数量超过最大卖出金额，已启动算法卖出金额:{runningAlgoSell} 手工委托金额:{filled}";
                        return;
                    }
                }
            });
            // A single failing row rejects the whole confirm, and every failing row keeps its
            // explanation in Remark.
            if (ret)
            {
                MessageBoxUtils.WPFMessageBox.Show(@"最大卖出数量/金额更新失败，请核对", "Res_Remind", true);
                return false;
            }

            return true;
        }

        private void RunDoAccountLogin()
        {
            // Each distinct account is logged in once, using WhiteItemExComparer for the distinct
            // test. The counters are reset under the lock before any login starts, so early
            // callbacks cannot be counted against an old target.
            var accts = WhiteList.Distinct(new WhiteItemExComparer()).ToList();
            lock (_calLoginCountLock)
            {
                _LoginIsComplete = false;
                _LoginCompleteCount = 0;
                _LoginFailedCount = 0;
                _LoginTargetCount = accts.Count;
            }
            // DoAccountLogin is async void, so this loop only starts logins and does not wait for
            // them. After every 21 starts, i goes past 20 and the loop pauses 100 ms to spread out
            // the requests.
            Task.Factory.StartNew(() =>
            {
                var i = 0;
                foreach (var d in accts)
                {
                    i++;
                    DoAccountLogin(d);
                    if (i > 20)
                    {
                        System.Threading.Thread.Sleep(100);
                        i = 0;
                    }
                }

            });
        }

        public async void DoAccountLogin(WhiteItem whiteAcct)
        {
            // Logs in the row's account with empty third and fourth arguments. On success, an
            // account of the close type is built and passed to GlobalHelper for order-update
            // handling.
            var ret = await CATSAccountInfoAdapter.TradeAcctLogin(whiteAcct.SubAcctType, whiteAcct.SubAcct, "", "");
            if (ret.nRetCode == 0)
            {
                var acct = new ModelAccount()
                {
                    AcctType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE,
                    Account = whiteAcct.SubAcct,
                };
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdateEvent(acct);
            }
            else
            {
                // This increment is done outside the lock, unlike the completion count below. A
                // failure also puts the return code and message into the row's Remark so the user
                // can see which account failed.
                _LoginFailedCount++;
                whiteAcct.Remark = $"{ret.nRetCode}{ret.sErrorMsg}";
            }

            lock (_calLoginCountLock)
            {
                _LoginCompleteCount++;
                // Completion means one callback for each distinct account, counted with the same
                // WhiteItemExComparer that RunDoAccountLogin iterates with. The target is the
                // number of accounts RunDoAccountLogin started, so later list changes do not move it.
                if (_LoginCompleteCount == _LoginTargetCount)
                {
                    // The inner lock takes the same object the thread already holds. Monitor locks
                    // are reentrant, so this nests without blocking.
                    lock (_calLoginCountLock)
                    {
                        _LoginIsComplete = true;
                    }
                }
            }
        }

        /// <summary>
        /// Default file name offered when the list is exported.
        /// </summary>
        protected override string GetDefaultFileName()
        {
            return "最大卖出数量或金额";
        }

        public event EventHandler? WhiteListUpdateEvent;
        /// <summary>
        /// Loads the server list into BWMng, updating it only when the load returns code 0. It then
        /// appends copies of the rows to WhiteList without clearing it first. _LoginIsComplete is
        /// set directly because no logins are started on this path, so import and confirm are not
        /// held back.
        /// </summary>
        public async void LoadWhiteList()
        {
            IsQueryingWhiteList = true;
            var ret = await BWMng.LoadWhiteList();
            if (ret.nRetCode == 0)
            {
                BWMng.UpdateWhiteList(ret.retVal);
            }

            _LoginIsComplete = true;
            IsQueryingWhiteList = false;
            WHelper.AppendEventLog(Const.LogLevel.Debug, "PledgeClose white list:");
            // Writes every loaded row, with both limits and the forbidden side, to the debug event
            // log.
            BWMng.WhiteList?.ForEach(x =>
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, $"{x.SubAcctType} {x.SubAcct} {x.Symbol} {x.LongLimitQty} {x.ShortLimitQty} {x.ForbiddenTradeSideText}");
            });
            WhiteList.AddRange(GetWhiteList().Select(x => new WhiteListSetViewModel.WhiteItemEx
            {
                SubAcctType = x.SubAcctType,
                SubAcct = x.SubAcct,
                Symbol = x.Symbol,
                ShortLimitQty = x.ShortLimitQty,
                LongLimitQty = x.LongLimitQty,
            }).ToList());
        }

        /// <summary>
        /// The local BWMng copy is replaced before the upload. WhiteListUpdateEvent fires with a
        /// null sender whether or not the upload succeeded, so subscribers must check the returned
        /// code themselves.
        /// </summary>
        public async Task<CRetVal<int>> UpdateWhiteList(List<WhiteItem> whiteList)
        {
            BWMng.UpdateWhiteList(whiteList);
            var ret = await BWMng.ResetUploadWhiteList(whiteList);
            WhiteListUpdateEvent?.Invoke(null, new EventArgs());
            return ret;
        }

        /// <summary>
        /// 用于界面的订阅
        /// </summary>
        public List<WhiteItem> GetWhiteList()
        {
            // Returns a new list each time, or an empty list before the first load, so callers can
            // enumerate it while BWMng is being updated.
            if (BWMng.WhiteList == null)
            {
                return new List<WhiteItem>();
            }
            return BWMng.WhiteList.ToList();
        }

        /// <summary>
        /// Lookup by account type, account and symbol is delegated to BWMng; it returns null when
        /// nothing matches.
        /// </summary>
        public WhiteItem? GetWhiteItem(string acctType, string acct, string symbol)
        {
            return BWMng.GetWhiteItem(acctType, acct, symbol);
        }

        protected override void ImportCSV(string fileName)
        {
            try
            {
                using (CSVReader reader = new CSVReader(fileName, ',', '"'))
                {
                    // An import is refused while logins from the previous import or reload are
                    // still running. Otherwise the counters are cleared here, and
                    // RunDoAccountLogin resets them again with the new target.
                    lock (_calLoginCountLock)
                    {
                        if (!_LoginIsComplete)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("Res_CheckingAccountInformationPleaseTryAgainLater".GetResource(), "Res_Remind",
                                true);
                            return;
                        }

                        _LoginCompleteCount = 0;
                        _LoginFailedCount = 0;
                    }

                    var newWhiteItemList = new List<WhiteItemEx>();
                    // Keeps only rows with at least one field that is not a single blank cell. Row
                    // numbers in the error messages below count these kept rows, not lines in the
                    // file.
                    var lines = reader.Lines().Where(x => x.Length != 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim())/*第1列为空*/)).ToList();//过滤空行
                    List<string> errMsgList = new List<string>();
                    //检查Excel中表格内容是否符合要求
                    for (int i = 0; i < lines.Count; i++)
                    {
                        // Every row must have exactly five columns. The loop stops at the first
                        // bad row, so only one column error is reported before the exception.
                        if(lines[i].Length != 5)
                        {
                            errMsgList.Add($"{"Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe".GetResource()}{5}{"Res_ColumnData".GetResource()}");
                            break;
                        }
                    }
                    if (errMsgList.Count > 0)
                    {
                        throw new Exception($"{"Res_WrongDataFormatTheDetailsAreAsFollows".GetResource()}\r\n{string.Join("\r\n", errMsgList)}");
                    }

                    // The columns are account type, account, symbol, limit kind and limit value.
                    // Kind "1" is a share quantity and kind "2" is an amount. Any other kind adds
                    // the row with no limit and without the account check.
                    var keySet = new HashSet<string>();
                    foreach (var whiteAcct in lines)
                    {
                        var newRt = new WhiteListSetViewModel.WhiteItemEx();
                        newRt.SubAcctType = whiteAcct[0].Trim();
                        newRt.SubAcct = whiteAcct[1].Trim();
                        newRt.Symbol = whiteAcct[2].Trim();
                        if (whiteAcct[3].Trim() == "1")
                        {
                            var qty = whiteAcct[4].Trim();
                            if (!qty.IsLong())
                            {
                                errMsgList.Add($@"{"Res_TheFirst".GetResource()}{lines.IndexOf(whiteAcct) + 1}{"Res_MaximumQuantityAmtToSell".GetResource()}({qty}){"Res_MustBeAnInteger".GetResource()}");
                                continue;
                            }
                            // Account type and account must both be filled or both be empty;
                            // exactly one of them being filled is an error.
                            if ((string.IsNullOrEmpty(newRt.SubAcctType) && !string.IsNullOrEmpty(newRt.SubAcct))
                                || (!string.IsNullOrEmpty(newRt.SubAcctType) && string.IsNullOrEmpty(newRt.SubAcct)))
                            {
                                errMsgList.Add($@"{"Res_TheFirst".GetResource()}{lines.IndexOf(whiteAcct) + 1}{"Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf".GetResource()}");
                                continue;
                            }
                            // The quantity is only parsed after the row passes both checks, so
                            // rows with errors never reach newWhiteItemList.
                            newRt.ShortLimitQty = qty.ToInt(-1);
                        }
                        else if (whiteAcct[3].Trim() == "2")
                        {
                            var amt = whiteAcct[4].Trim();
                            // An amount may be an integer or a decimal.
                            if (!amt.IsLong() && !amt.IsDouble())
                            {
                                errMsgList.Add($@"{"Res_TheFirst".GetResource()}{lines.IndexOf(whiteAcct) + 1}{"Res_MaximumAmountToSell".GetResource()}({amt}){"Res_MustBeAnInteger".GetResource()}");
                                continue;
                            }
                            if ((string.IsNullOrEmpty(newRt.SubAcctType) && !string.IsNullOrEmpty(newRt.SubAcct))
                                 || (!string.IsNullOrEmpty(newRt.SubAcctType) && string.IsNullOrEmpty(newRt.SubAcct)))
                            {
                                errMsgList.Add($@"{"Res_TheFirst".GetResource()}{lines.IndexOf(whiteAcct) + 1}{"Res_LinePleaseEnterTheCompleteAccountTypeAndAccountInformationOrIf".GetResource()}");
                                continue;
                            }
                            // The amount is kept in the int field LongLimitQty, so the cast drops
                            // the fraction. For example, "1234.56" becomes 1234.
                            newRt.LongLimitQty = (int)amt.ToDouble(-1);
                        }
                        

                        // The key is account type, account and symbol joined by '_'. A second row
                        // with the same key is an error even if its limit kind differs.
                        string key = $"{newRt.SubAcctType}_{newRt.SubAcct}_{newRt.Symbol}";
                        if (keySet.Contains(key))
                        {
                            errMsgList.Add($@"{"Res_TheFirst".GetResource()}{lines.IndexOf(whiteAcct) + 1}{"Res_TheInformationOfTheLineIsRepeatedThereCannotBeALineWithTheSame".GetResource()}");
                            continue;
                        }
                        keySet.Add(key);

                        newWhiteItemList.Add(newRt);
                    }
                    // All row errors are gathered and thrown together. WhiteList is replaced only
                    // when the whole file is valid, so a bad file leaves the current list
                    // untouched.
                    if (errMsgList.Count > 0)
                    {
                        throw new Exception($"{"Res_WrongDataFormatTheDetailsAreAsFollows".GetResource()}\r\n{string.Join("\r\n", errMsgList)}");
                    }
                    WhiteList.Clear();
                    WhiteList.AddRange(newWhiteItemList);
                    // Logins start only when at least one row was imported. With no rows,
                    // _LoginIsComplete keeps its previous value.
                    if (WhiteList.Count > 0)
                        RunDoAccountLogin();
                    HasChange = true;
                }
            }
            catch (Exception overCountEx)
            {
                // Format errors and reader exceptions both end here and are shown as a single
                // message.
                MessageBoxUtils.WPFMessageBox.Show(overCountEx.Message, "Res_Remind".GetResource(), true);
            }
        }

        /// <summary>
        /// 子账户信息变化后刷新
        /// </summary>
        public async void SubWhiteListOrderUpdate()
        {
            // The loaded rows replace the rows in WhiteList. RunDoAccountLogin then resets the
            // flag that was set here.
            _LoginIsComplete = true;
            // Same load and log steps as LoadWhiteList, but WhiteList is cleared before the rows
            // are copied in.
            IsQueryingWhiteList = true;
            var ret = await BWMng.LoadWhiteList();
            if (ret.nRetCode == 0)
            {
                BWMng.UpdateWhiteList(ret.retVal);
            }
            IsQueryingWhiteList = false;
            WHelper.AppendEventLog(Const.LogLevel.Debug, "PledgeClose white list:");
            BWMng.WhiteList?.ForEach(x =>
            {
                WHelper.AppendEventLog(Const.LogLevel.Debug, $"{x.SubAcctType} {x.SubAcct} {x.Symbol} {x.LongLimitQty} {x.ShortLimitQty} {x.ForbiddenTradeSideText}");
            });
            WhiteList.Clear();
            WhiteList.AddRange(GetWhiteList().Select(x => new WhiteListSetViewModel.WhiteItemEx
            {
                SubAcctType = x.SubAcctType,
                SubAcct = x.SubAcct,
                Symbol = x.Symbol,
                ShortLimitQty = x.ShortLimitQty,
                LongLimitQty = x.LongLimitQty,
            }).ToList());

            // An empty list returns before RunDoAccountLogin, so _LoginIsComplete stays true.
            if (WhiteList.Count == 0)
            {
                return;
            }
            RunDoAccountLogin();
        }

        /// <summary>
        /// Streams the export text in chunks. After each row, ExportData.TryFlushBuff decides
        /// whether the buffered text is handed out. The final call passes true to hand out what
        /// remains.
        /// </summary>
        protected override IEnumerable<string> GetCSVData()
        {
            //筛选listview里要导出的数据
            var sbContent = new StringBuilder();

            if (this.WhiteList != null && this.WhiteList.Count > 0)
            {
                foreach (var d in WhiteList)
                {
                    // A quantity limit is written with a share suffix and an amount limit with two
                    // decimals and a currency suffix. If a row has both, they land on the same
                    // line. If it has neither, the line is empty.
                    if (d.ShortLimitQty > 0)
                    {
                        sbContent.Append($"{d.SubAcctType},{d.SubAcct},{d.Symbol},{d.ShortLimitQty}股");
                    }

                    if (d.LongLimitQty > 0)
                    {
                        sbContent.Append($"{d.SubAcctType},{d.SubAcct},{d.Symbol},{d.LongLimitQty.ToString("f2")}元");
                    }

                    sbContent.Append("\n");

                    if (ExportData.TryFlushBuff(sbContent, out var a))
                    {
                        yield return a;
                    }
                }

                // Drops the trailing newline of the last row before the final flush.
                if (sbContent.Length > 0)
                {
                    sbContent.Remove(sbContent.Length - 1, 1);
                }
            }

            if (ExportData.TryFlushBuff(sbContent, out var b, true))
            {
                yield return b;
            }
        }

        private void OpenFile(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return;
            }
            // UseShellExecute opens the file with the application registered for its type. A
            // relative path is resolved against the process working directory, and a missing file
            // is silently ignored.
            if (File.Exists(file))
            {
                try
                {
                    System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(file);
                    psi.UseShellExecute = true;
                    System.Diagnostics.Process.Start(psi);
                }
                catch (Exception ex)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, "Res_AbnormalInformation".GetResource(), MessageBoxButton.OK, MessageBoxImage.Error, true);
                }
            }
        }
        public ICommand OpenCSVSampleCommand
        {
            get
            {
                // The command is created on first access and reused afterwards. The template name
                // is always looked up in the Chs resources, whatever the UI language is.
                return _OpenCSVSampleCommand ?? (_OpenCSVSampleCommand = new RelayCommand(param =>
                {
                    //打开文件，样例文件需要发布时，配置成复制且保留现有文件
                    OpenFile($@"doc\{"Res_MaximumSellQuantityImportTemplate".GetResource(LocalizationHelper.Chs)}.xlsx");
                }));
            }
        }
        public ICommand AddWhiteItemCommand
        {
            get
            {
                return _AddWhiteItemCommand ?? (_AddWhiteItemCommand = new RelayCommand(param =>
                {
                    var vm = new PledgeCloseWhiteListAddViewModel();
                    //创建数量/金额限制窗体
                    vm.AddCompleted += (o, e) =>
                    {
                        if (o != null)
                        {
                            var whiteItem = o as PledgeCloseWhiteListAddViewModel;
                            if (whiteItem != null)
                            {
                                // Looks for an existing row with the close account type, the
                                // entered account and the full symbol.
                                var it = this.WhiteList.FirstOrDefault(x => x.SubAcctType == CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE
                                    && x.SubAcct == whiteItem.Account && x.Symbol == whiteItem.SymbolFull);
                                if (it != null)
                                {
                                    // An existing row keeps the kind of limit it already has;
                                    // switching between quantity and amount is rejected. Returning
                                    // here skips CloseCommand, so the add window stays open for a
                                    // correction.
                                    if (whiteItem.IsAmt && it.ShortLimitQty > 0)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show($"{whiteItem.Account}_{whiteItem.SymbolFull}" + "已经设置过按数量限制，不能再按金额限制", "Res_Remind".GetResource(), true);
                                        return;
                                    }
                                    if (whiteItem.IsQty && it.LongLimitQty > 0)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show($"{whiteItem.Account}_{whiteItem.SymbolFull}" + "已经设置过按金额限制，不能再按数量限制", "Res_Remind".GetResource(), true);
                                        return;
                                    }
                                    if (whiteItem.IsQty)
                                    {
                                        // Only the chosen limit is overwritten on the existing
                                        // row. A new row receives both MaxSellQty and MaxSellAmt
                                        // from the dialog.
                                        it.ShortLimitQty = whiteItem.MaxSellQty;
                                    }
                                    if (whiteItem.IsAmt)
                                    {
                                        it.LongLimitQty = whiteItem.MaxSellAmt;
                                    }
                                }
                                else
                                {
                                    this.WhiteList.Add(new WhiteListSetViewModel.WhiteItemEx()
                                    {
                                        SubAcctType = CATSBizBase.ACCT_TYPE_HS_STOCK_CLOSE,
                                        SubAcct = whiteItem.Account,
                                        Symbol = whiteItem.SymbolFull,
                                        ShortLimitQty = whiteItem.MaxSellQty,
                                        LongLimitQty = whiteItem.MaxSellAmt
                                    });
                                }
                                // Marks the list as edited so the confirm handler uploads it. No
                                // account login is started for rows added this way.
                                HasChange = true;
                            }
                        }
                        vm.CloseCommand.Execute(null);
                    };
                    // The dialog is modal and centred on the main window. It is wider when the UI
                    // is in English.
                    var window = new DefaultWindow()
                    {
                        Title = "Res_AddMaximumSellableQuantityAmount".GetResource(),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Content = vm,
                        Width = LocalizationHelper.Singleton.IsEn ? 370 : 280,
                        Height = 280
                    };
                    // The dialog view model asks for closing through RequestClose, which closes
                    // this window.
                    vm.RequestClose += (a, b) =>
                    {
                        window?.Close();
                    };
                    window?.ShowDialog();
                }));
            }
        }

    }
}
