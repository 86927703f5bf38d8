/*
 * Backs a window that imports rows of account type, account and amount from a CSV file, checks
 * each row, and sends them as fund transfers into or out of quick-trade accounts. Rows live in two
 * per-direction lists created in OnLoad, and BankTransferVmCollection shows the list for the
 * current direction; flipping IsNormaToQuickTransfer swaps its contents. Import validates each
 * row, sets its error texts and HasInvalideLine, and prefills stored passwords. The batch command
 * then submits only error-free, not-yet-successful rows one after another through DoBatchTransfer.
 * CanExcute is false while a batch runs, which blocks import, removal and another submit until the
 * last row has reported.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 快捷交易账户间导入资金调拨model
    /// </summary>
    public class ImportTransferBetweenQuickTradeAccountViewModel : CloseableViewModel
    {
        /// <summary>
        /// The two direction strings are compared by exact value in the TransferDirectionText
        /// setter, so whatever the direction selector binds must supply one of these two strings
        /// unchanged.
        /// </summary>
        public static string _NormalToQuickText => "Res_TransferToFastTrade";//转入快速交易
        public static string _QuickToNormalText => "Res_TransferOutFastTrade";//转出快速交易
        private string _TransferDirectionText;
        /// <summary>
        /// 指令类型
        /// </summary>
        public string TransferDirectionText
        {
            get { return _TransferDirectionText; }
            set
            {
                // Any value other than _NormalToQuickText, including null, makes the flag false
                // and so selects the quick-to-normal direction. For example,
                // "Res_TransferOutFastTrade" gives false and "Res_TransferToFastTrade" gives true.
                if (_TransferDirectionText != value)
                {
                    this._TransferDirectionText = value;
                    OnPropertyChanged("TransferDirectionText");
                    // 指令类型值 跟界面Item 显示值不一致
                    IsNormaToQuickTransfer = value == _NormalToQuickText ? true : false;
                }
            }
        }

        #region 资金调拨
        /// <summary>
        /// The constructor builds the selection view over this instance, and the rest of the class
        /// edits it in place with Clear, Add and Remove, so the view keeps tracking it.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BanlanceTransferReqFieldViewModel> _BankTransferVmCollection = new();
        public  System.Collections.ObjectModel.ObservableCollection<BanlanceTransferReqFieldViewModel> BankTransferVmCollection
        {
            get { return _BankTransferVmCollection; }
            set 
            {
                if (this._BankTransferVmCollection != value)
                {
                    this._BankTransferVmCollection = value;
                    OnPropertyChanged("BankTransferVmCollection");
                }
            }
        }

        /// <summary>
        /// Set to true by import and balance checks whenever a row gets an error text. It is
        /// cleared only after a full scan finds no row with any error text left.
        /// </summary>
        private bool hasInvalideLine = false;
        /// <summary>
        /// 是否含有异常数据
        /// </summary>
        public bool HasInvalideLine
        {
            get
            {
                return hasInvalideLine;
            }
            set
            {
                if (this.hasInvalideLine != value)
                {
                    this.hasInvalideLine = value;
                    OnPropertyChanged("HasInvalideLine");
                }
            }
        }
        /// <summary>
        /// Per-direction backing lists that keep the imported rows of each direction while the
        /// other direction is shown. They are null until OnLoad creates them.
        /// </summary>
        private List<BanlanceTransferReqFieldViewModel> NormaToQuickMods { get; set; }
        private List<BanlanceTransferReqFieldViewModel> QuickToNormaMods { get; set; }
        /// <summary>
        /// Starts as true so that the constructor's assignment of _NormalToQuickText does not run
        /// the list-swapping branch of this setter.
        /// </summary>
        private bool _IsNormaToQuickTransfer = true;
        /// <summary>
        /// 是否转入快速交易
        /// </summary>
        public bool IsNormaToQuickTransfer
        {
            get { return _IsNormaToQuickTransfer; }
            set
            {
                if (this._IsNormaToQuickTransfer != value)
                {
                    this._IsNormaToQuickTransfer = value;
                    // Clearing and then refilling from the backing list lets each direction keep
                    // its own imported rows. The collection is only a view of whichever list
                    // matches the current direction.
                    BankTransferVmCollection.Clear();
                    // Leaving edit mode here means a removal started in one direction cannot act
                    // on rows after the swap, because RemoveSelectedCommand does nothing unless
                    // IsEditingIteration is true.
                    if (this.SelectionManager != null)
                        SelectionManager.IsEditingIteration = false;
                    if (IsNormaToQuickTransfer)
                    {
                        BankTransferVmCollection.AddRange(NormaToQuickMods);
                    }
                    else
                    {
                        BankTransferVmCollection.AddRange(QuickToNormaMods);
                    }
                    OnPropertyChanged("IsNormaToQuickTransfer");
                }
            }
        }
        /// <summary>
        /// False from the start of DoBatchTransfer until its last row reports. It is the CanExecute
        /// predicate of BatchApplyAgreeCommand, and import and row removal also check it.
        /// </summary>
        private bool canExcute = true;
        public  bool CanExcute
        {
            get { return canExcute; }
            set 
            {
                if (canExcute != value)
                {
                    canExcute = value;
                    OnPropertyChanged("CanExcute");
                }
            }
        }
        /// <summary>
        /// Persisted as "1" or "0" under the SaveFunPswCheck configuration key, and read back in
        /// OnLoad. On each successful transfer it decides whether that row's fund password is
        /// stored in or cleared from the account manager.
        /// </summary>
        private bool isFunPswCheck = false;
        /// <summary>
        /// 资金密码是否校验
        /// </summary>
        public bool IsFunPswCheck
        {
            get { return isFunPswCheck; }
            set
            {
                if (isFunPswCheck != value)
                {
                    isFunPswCheck = value;
                    // The write happens only when the value changes. For example, when OnLoad
                    // reads a missing or "0" key, the flag is already false and nothing is
                    // written.
                    if (IsFunPswCheck)
                        WHelper.ModifyConfiguration("SaveFunPswCheck", "1");
                    else
                        WHelper.ModifyConfiguration("SaveFunPswCheck", "0");
                    OnPropertyChanged("IsFunPswCheck");
                }
            }
        }
        #endregion

        // 资金账户信息
        public WCATSWPF.ViewModel.Trade.AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get; private set; }
        /// <summary>
        /// Read once when the view model is created. Its m_sCatsAcct is the owner key for every
        /// stored sub-account bank or fund password read or written below.
        /// </summary>
        private CATSAcct catsAcctInfo = CATSBizManager.GetInstance().GetCatsAcctManager().GetCatsAcct();
        /// <summary>
        ///  构造函数
        /// </summary>
        public ImportTransferBetweenQuickTradeAccountViewModel()
        {
            // Setting the direction here runs the setter, which sets IsNormaToQuickTransfer from
            // the string comparison. That flag is already true, so nothing changes and the setter
            // body that touches the lists does not run. This matters because NormaToQuickMods and
            // QuickToNormaMods are still null until OnLoad.
            this.TransferDirectionText = _NormalToQuickText;
            // 快速交易资金账户信息
            AccountComprehensiveInfo = new QuickAccountComprehensiveInfoViewModel();
            // The same lock object goes to both the synchronized collection view and the selection
            // manager, so both coordinate on one lock for access to BankTransferVmCollection.
            object syncLock = new object();
            SelectionManager = new TransferSelectionManager(SyncNeedListCollecitonView.SafeCreateView(this.BankTransferVmCollection, syncLock), syncLock);
            // The manager only raises RemoveEvent; the actual deletion from the collection and the
            // backing lists is done by SelectionManager_RemoveEvent.
            SelectionManager.RemoveEvent += new Action<IList<BanlanceTransferReqFieldViewModel>>(SelectionManager_RemoveEvent);
        }

        
        /// <summary>
        /// Deletes the currently selected rows from both the visible collection and the backing
        /// list of the current direction, so switching direction does not bring them back. The
        /// handler rereads the selection from SelectionManager instead of using the items argument.
        /// </summary>
        private void SelectionManager_RemoveEvent(IList<BanlanceTransferReqFieldViewModel> items)
        {
            if (SelectionManager.SelectedCount > 0)
            {
                // Rows are refused while a batch runs because DoBatchTransfer is still iterating
                // over and updating them.
                if (!CanExcute)
                {
                    WPFMessageBox.Show("资金调拨处理中，请勿删除数据", ResourcesHelper.GetResource("Res_Remind"));
                    return;
                }
                var transfers = SelectionManager.GetSelectedItems<BanlanceTransferReqFieldViewModel>();
                foreach (var model in transfers)
                {
                    BankTransferVmCollection.Remove(model);
                    if (IsNormaToQuickTransfer)
                    {
                        NormaToQuickMods.Remove(model);
                    }
                    else
                    {
                        QuickToNormaMods.Remove(model);
                    }
                    // HasInvalideLine is only ever cleared here, never set. It drops to false once
                    // no remaining row carries an account, account type or balance error.
                    if (BankTransferVmCollection.Where(a => !string.IsNullOrWhiteSpace(a.AcctError) || !string.IsNullOrWhiteSpace(a.AcctTypeError) || !string.IsNullOrWhiteSpace(a.BalanceError)).Count() == 0)
                    {
                        HasInvalideLine = false;
                    }
                }
            }
        }

        public TransferSelectionManager SelectionManager { get; set; }
        #region override

        /// <summary>
        /// The backing lists must exist before any import or direction switch, since both of those
        /// add to them or read from them.
        /// </summary>
        protected override void OnLoad(object param)
        {
            NormaToQuickMods = new List<BanlanceTransferReqFieldViewModel>();
            QuickToNormaMods = new List<BanlanceTransferReqFieldViewModel>();
            // Assigning through the property restores the saved checkbox state. Any value other
            // than "1", including a missing key, leaves it false.
            IsFunPswCheck = (WHelper.GetConfigByKey("SaveFunPswCheck") == "1") ? true : false;
            base.OnLoad(param);
        }
        #endregion

        #region 文件导入与导出

        /// <summary>
        /// 将数据写入CSV文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="finishs"></param>
        public void WriteToCSVFile(string filePath, IEnumerable<BanlanceTransferReqFieldViewModel> finishs)
        {
            if (WHelper.EnsureDirectory(filePath))
            {
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(filePath, false, System.Text.Encoding.GetEncoding("gb2312")))
                {
                    var datas = GetCsvData(finishs);
                    foreach (var data in datas)
                    {
                        file.Write(data);
                    }
                }
            }
        }

        /// <summary>
        /// 获取csv字符串列表
        /// </summary>
        /// <param name="finishs"></param>
        /// <returns></returns>
        private IEnumerable<string> GetCsvData(IEnumerable<BanlanceTransferReqFieldViewModel> finishs)
        {
            StringBuilder stb = new StringBuilder();
            // 添加表头
            stb.Append("账户类型,");//账户类型
            stb.Append("账号,");//账号
            if (IsNormaToQuickTransfer)
                stb.Append("转入金额\n");//转入金额
            else
                stb.Append("转出金额\n");//转出金额
            // A string is yielded only when TryFlushBuff reports success; otherwise the sequence
            // is empty and the written file stays empty.
            if (ExportData.TryFlushBuff(stb, out var str, true))
                yield return str;
        }

        /// <summary>
        /// Sends one transfer request per row, awaiting each in turn, so requests never overlap.
        /// Each row's Ret_Msg and IsHandleSuccessful are updated as its reply arrives. Completion
        /// is detected when successcount plus failcount reaches the row count, which happens at the
        /// last row whichever branch it takes. That is the point where CanExcute is restored and
        /// the summary is shown.
        /// </summary>
        private async void DoBatchTransfer(IList<BanlanceTransferReqFieldViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0;
                int successcount = 0;
                int SelectTotalCount = listmods.Count;
                // Turning this off first makes the batch button's CanExecute false and makes
                // import and removal refuse to run until the final row has been counted.
                CanExcute = false;
                int handleCount = 0;
                foreach (BanlanceTransferReqFieldViewModel mod in listmods)
                {
                    handleCount++;
                    CATSBizManager_CSharp.QuickTrdFundTransferReqField reqfield = new CATSBizManager_CSharp.QuickTrdFundTransferReqField();
                    reqfield.acctType = mod.AcctType;
                    reqfield.acct = mod.Acct;
                    reqfield.fundPassword = mod.FunPassword;
                    // The amount goes out as the double's invariant-culture ToString. For example,
                    // 1500.5 is sent as "1500.5", and 100 is sent as "100" with no decimal places.
                    reqfield.occurBalance = mod.Balance.ToString(CultureInfo.InvariantCulture);
                    // The direction code is "0" for into quick trade and "1" for out of it, read
                    // from the current flag for each row.
                    reqfield.transDirection = IsNormaToQuickTransfer ? "0" : "1";//转入:0 转出:1
                    try
                    {
                        var response = await CATSUtilityAdapter.QuickTrdFundTransfer(reqfield, CATSBizManager.GetInstance());
                        // Shows the count handled so far against the total, for example "3 / 10"
                        // after the third reply.
                        Progress = $"{handleCount} / {SelectTotalCount}";
                        if (response.nRetCode == 0)
                        {
                            mod.IsHandleSuccessful = true;
                            successcount++;
                            WHelper.AppendEventLog(LogLevel.Info, "cash is transfer successful {0}", "");//现金转账已成功
                            mod.Ret_Msg = "✓";//已成功
                            //更新账户管理中保存的资金密码(用于下次启动还能保存资金密码)
                            if (IsFunPswCheck)
                            {
                                CATSBizManager.GetInstance().GetCatsAcctManager().SetSubAccFundPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct, mod.FunPassword);
                            }
                            else
                            {
                                CATSBizManager.GetInstance().GetCatsAcctManager().ClearSubAccFundPwd(catsAcctInfo.m_sCatsAcct, mod.AcctType, mod.Acct);
                            }
                            // Suppose 5 rows are submitted, the last one succeeds and 2 earlier
                            // ones failed. Both totals then add up to 5 here, the failure summary
                            // reports 5 submitted and 2 failed, and the window stays open.
                            if ((successcount + failcount) == SelectTotalCount)//处理完毕
                            {
                                CanExcute = true;

                                if (failcount > 0)
                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Submit_TiJiao")} {SelectTotalCount} {ResourcesHelper.GetResource("Res_Term")},{ResourcesHelper.GetResource("Res_FailLowercase")} {failcount} {ResourcesHelper.GetResource("Res_Term")},{ResourcesHelper.GetResource("Res_PleaseCheckTheSpecificReason")}.", ResourcesHelper.GetResource("Res_Remind"));
                                        //提交{SelectTotalCount}条,失败{failcount}条,请查看具体原因.
                                    });
                                // The window is closed and the success message shown only when
                                // every submitted row succeeded.
                                if (successcount == SelectTotalCount)
                                    await Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        CloseCommand.Execute(null);
                                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_Batch") + ResourcesHelper.GetResource("Res_CashIsTransferredSuccessfully"), ResourcesHelper.GetResource("Res_Remind"));//批量 + 现金转账已成功
                                    });
                                // CommandManager re-queries CanExecute to re-enable the batch
                                // button now that CanExcute is true again. The other completion
                                // paths make the same call.
                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    CommandManager.InvalidateRequerySuggested();
                                });
                            }
                        }
                        else
                        {
                            // The server's error text is kept on the row so the user can see why
                            // it failed. IsHandleSuccessful false keeps the row eligible for the
                            // next submit.
                            mod.Ret_Msg = response.sErrorMsg;
                            mod.IsHandleSuccessful = false;
                            failcount++;
                            if ((successcount + failcount) == SelectTotalCount)//处理完毕
                            {
                                CanExcute = true;

                                await Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Submit_TiJiao")} {SelectTotalCount} {ResourcesHelper.GetResource("Res_Term")},{ResourcesHelper.GetResource("Res_FailLowercase")} {failcount} {ResourcesHelper.GetResource("Res_Term")},{ResourcesHelper.GetResource("Res_PleaseCheckTheSpecificReason")}.", ResourcesHelper.GetResource("Res_Remind"));
                                    //提交{SelectTotalCount}条,失败{failcount}条,请查看具体原因.
                                    CommandManager.InvalidateRequerySuggested();
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A thrown call counts as a failure like an error reply, with the
                        // exception text shown on the row.
                        mod.IsHandleSuccessful = false;
                        failcount++;
                        mod.Ret_Msg = ex.Message;
                        if ((successcount + failcount) == SelectTotalCount)
                        {
                            CanExcute = true;

                            await Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Submit_TiJiao")} {SelectTotalCount} {ResourcesHelper.GetResource("Res_Term")},{ResourcesHelper.GetResource("Res_FailLowercase")} {failcount} {ResourcesHelper.GetResource("Res_Term")},{ResourcesHelper.GetResource("Res_PleaseCheckTheSpecificReason")}.", ResourcesHelper.GetResource("Res_Remind"));
                                //提交{SelectTotalCount}条,失败{failcount}条,请查看具体原因.
                                CommandManager.InvalidateRequerySuggested();
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将CSV文件数据读取到转账列表
        /// </summary>
        /// <param name="filePath"></param>
        public IEnumerable<BanlanceTransferReqFieldViewModel> ReadCSVFile(string filePath)
        {
            using (CSVReader reader = new CSVReader(filePath, ',', '"', true))
            {
                var csvLinesOfTokens = reader.Lines().ToList();
                if (csvLinesOfTokens != null)
                {
                    var modelList = csvLinesOfTokens.Select(tokens => ReadCSVLine(tokens)).ToList();
                    foreach (var model in modelList)
                    {
                        if (model == null)
                        {
                            WHelper.AppendEventLog(LogLevel.Error, $"Import File {System.IO.Path.GetFileName(filePath)} Wrong content: wrong number of columns or wrong type of field");//导入文件{}错误内容：列数或字段类型错误
                            return null;
                        }
                    }

                    return modelList;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取CSV导入客户端列表
        /// </summary>
        /// <param name="tokens"></param>
        /// <returns></returns>
        private BanlanceTransferReqFieldViewModel ReadCSVLine(string[] tokens)
        {
            if (tokens == null || tokens.Length < 3)
            {
                return null;
            }
            return new BanlanceTransferReqFieldViewModel()
            {

                AcctType = tokens[0].Trim(),
                Acct = tokens[1].Trim(),
                Balance = tokens[2].Trim().ToDouble(),
            };
        }
        private ICommand _ExportToSCVFileCommand;

        /// <summary>
        /// 导出为CSV文件
        /// </summary>
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null)
                {
                    // Exports whatever GetCsvData yields for the visible collection. The suggested
                    // file name follows the current direction, and any exception is shown in a
                    // message box.
                    _ExportToSCVFileCommand = new RelayCommand((p) =>
                    {
                        try
                        {
                            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                            saveFileDialog.DefaultExt = "*.csv";
                            saveFileDialog.AddExtension = true;
                            saveFileDialog.Filter = "csv files|*.csv";
                            saveFileDialog.OverwritePrompt = true;
                            saveFileDialog.CheckPathExists = true;
                            saveFileDialog.Title = ResourcesHelper.GetResource("Res_Export");//导出
                            saveFileDialog.FileName = IsNormaToQuickTransfer ? "转入快速交易" : "转出快速交易";
                            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (saveFileDialog.FileName != null)
                                {
                                    WriteToCSVFile(saveFileDialog.FileName, BankTransferVmCollection);
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder"), ResourcesHelper.GetResource("Res_Remind"));//已保存到所选文件夹
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                        }
                    });
                }
                return _ExportToSCVFileCommand;
            }
        }

        //导入进度
        private string progress;
        /// <summary>
        /// 导入进度
        /// </summary>
        public string Progress
        {
            get
            {
                return progress;
            }
            set
            {
                if (this.progress != value)
                {
                    progress = value;
                    OnPropertyChanged("Progress");
                }
            }
        }
        private ICommand _BatchApplyAgreeCommand;
        /// <summary>
        /// 批量转账确认
        /// </summary>
        public ICommand BatchApplyAgreeCommand
        {
            get
            {
                if (_BatchApplyAgreeCommand == null)
                {
                    // Submits only rows that have not yet succeeded and carry no error text, so
                    // pressing it again after a partial failure retries just the failed rows.
                    _BatchApplyAgreeCommand = new RelayCommand((p) =>
                    {
                        var selects = BankTransferVmCollection.Where(a => a.IsHandleSuccessful == false && string.IsNullOrWhiteSpace(a.AcctError) && string.IsNullOrWhiteSpace(a.AcctTypeError) && string.IsNullOrWhiteSpace(a.BalanceError)).ToList();
                        if (selects.Count > 0)
                        {
                            // The duplicate key is the account type and account concatenated, for
                            // example type "1" with account "100" gives "1100". A key held by two
                            // or more selected rows blocks the whole submission.
                            var group = selects.GroupBy(a => a.AcctType + a.Acct);
                            if (group != null && group.Count() > 0)
                            {
                                var ChongfuMsg = new StringBuilder();
                                foreach (var item in group)
                                {
                                    if (item.Count() > 1)
                                    {
                                        ChongfuMsg.Append($"账户类型{item.ElementAt(0).AcctType},账户{item.ElementAt(0).Acct}数据重复.");
                                        ChongfuMsg.Append("\r\n");
                                    }
                                }
                                if (ChongfuMsg.ToString().Length > 0)
                                {
                                    WPFMessageBox.Show(ChongfuMsg.ToString().TrimEnd('\r', '\n'), ResourcesHelper.GetResource("Res_Remind"));
                                    return;
                                }
                            }

                            // A single row with a blank fund password blocks the whole submission,
                            // since every request sends FunPassword.
                            var specialNullPasswords = selects.Where(a => string.IsNullOrWhiteSpace(a.FunPassword)).ToList();
                            if (specialNullPasswords != null && specialNullPasswords.Count > 0)
                            {
                                WPFMessageBox.Show("提交的选项资金密码不能为空", ResourcesHelper.GetResource("Res_Remind"));
                                return;
                            }
                            var ret = WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmit"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (ret == MessageBoxResult.Yes)//是否确认提交
                            {
                                Progress = string.Empty;
                                // DoBatchTransfer is async void and is not awaited, so the command
                                // returns at once while the batch continues and reports through
                                // Progress and the message boxes.
                                DoBatchTransfer(selects);
                            }
                        }
                    }, (p) => CanExcute == true);
                }
                return _BatchApplyAgreeCommand;

            }
        }

        private ICommand _ImportCSVFileCommand;
        /// <summary>
        /// 导入CSV文件
        /// </summary>
        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    // New rows are appended to the current direction's list and to the visible
                    // collection, so rows from repeated imports accumulate rather than replace
                    // each other.
                    _ImportCSVFileCommand = new RelayCommand((o) =>
                    {
                        if (!CanExcute)
                        {
                            WPFMessageBox.Show("资金调拨处理中，无法进行导入操作", ResourcesHelper.GetResource("Res_Remind"));
                            return;
                        }
                        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                        openFileDialog.DefaultExt = "*.csv";
                        openFileDialog.AddExtension = true;
                        openFileDialog.Filter = "csv files|*.csv";
                        openFileDialog.CheckPathExists = true;
                        openFileDialog.Title = ResourcesHelper.GetResource("Res_Import");//导入

                        try
                        {
                            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (openFileDialog.FileName != null)
                                {
                                    var modelList = ReadCSVFile(openFileDialog.FileName);
                                    // csv数据是否为空
                                    if (modelList != null && modelList.Count() > 0)
                                    {
                                        foreach (var tempmodel in modelList)
                                        {
                                            if (string.IsNullOrWhiteSpace(tempmodel.AcctType))
                                            {
                                                tempmodel.AcctTypeError = "账户类型不能为空";
                                                HasInvalideLine = true;
                                            }
                                            if (string.IsNullOrWhiteSpace(tempmodel.Acct))
                                            {
                                                tempmodel.AcctError = IsNormaToQuickTransfer ? "转入账号不能为空" : "转出账号不能为空";
                                                HasInvalideLine = true;
                                            }
                                            // The account lookups run only when both type and
                                            // account are present. A row that exists but is not in
                                            // the quick account list gets the quick-trade-only
                                            // error on both fields.
                                            if (!string.IsNullOrWhiteSpace(tempmodel.AcctType) && !string.IsNullOrWhiteSpace(tempmodel.Acct))
                                            {
                                                //检查账户是否存在
                                                if (!CATSAccountInfoAdapter.IsAccountValide(tempmodel.Acct, tempmodel.AcctType))
                                                {
                                                    tempmodel.AcctError = ResourcesHelper.GetResource("Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized");//账户不存在或未登录或未授权
                                                    tempmodel.AcctTypeError = ResourcesHelper.GetResource("Res_TheAccountDoesNotExistHasNotBeenLoggedInOrHasNotBeenAuthorized");//账户不存在或未登录或未授权
                                                    HasInvalideLine = true;
                                                }
                                                //检查是否为快捷交易账户
                                                if (CATSAccountInfoAdapter.IsAccountValide(tempmodel.Acct, tempmodel.AcctType) && AccountComprehensiveInfo.GetAccountList().Find(a => a.Account == tempmodel.Acct) == null)
                                                {
                                                    tempmodel.AcctError = "资金调拨功能只适用于快捷交易账户";
                                                    tempmodel.AcctTypeError = "资金调拨功能只适用于快捷交易账户";
                                                    HasInvalideLine = true;
                                                }
                                            }
                                            // Zero or negative amounts are flagged, and the same
                                            // rule is rerun by Tempmodel_BalanceChangedEvent
                                            // whenever the amount is edited.
                                            if (tempmodel.Balance <= 0)
                                            {
                                                tempmodel.BalanceError = IsNormaToQuickTransfer ? "转入金额必须大于0" : "转出金额必须大于0";
                                                HasInvalideLine = true;
                                            }
                                            tempmodel.BalanceChangedEvent += Tempmodel_BalanceChangedEvent;
                                            // Only account errors stop the prefill. A row with
                                            // just a balance error still gets its available
                                            // balance and stored passwords.
                                            if (string.IsNullOrWhiteSpace(tempmodel.AcctTypeError) && string.IsNullOrWhiteSpace(tempmodel.AcctError))
                                            {
                                                var accountdata = CATSAssetAdapter.Singleton.GetFundList(tempmodel.Acct, tempmodel.AcctType).Where(x => x.Account == tempmodel.Acct).FirstOrDefault();
                                                // The available balance is shown with two decimals,
                                                // for example 1234.5 becomes "1234.50". When no fund
                                                // row matches the account, the null argument makes
                                                // string.Format produce an empty string.
                                                tempmodel.EnabledBalance = string.Format("{0:R}", accountdata?.EnabledBalance.ToString("0.00"));// 获取可取资金
                                                string tempBankPassword = string.Empty;
                                                // Prefills the bank and fund passwords saved for
                                                // this sub-account under the logged-in CATS account,
                                                // so the user need not retype them.
                                                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccBankPwd(catsAcctInfo.m_sCatsAcct, tempmodel.AcctType, tempmodel.Acct, out tempBankPassword);
                                                tempmodel.BankPassword = tempBankPassword;
                                                string tempFunPassword = string.Empty;
                                                CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAccFundPwd(catsAcctInfo.m_sCatsAcct, tempmodel.AcctType, tempmodel.Acct, out tempFunPassword);
                                                tempmodel.FunPassword = tempFunPassword;
                                            }
                                            if (IsNormaToQuickTransfer)
                                            {
                                                NormaToQuickMods.Add(tempmodel);
                                            }
                                            else
                                            {
                                                QuickToNormaMods.Add(tempmodel);
                                            }
                                            BankTransferVmCollection.Add(tempmodel);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                        }
                    });
                }
                return _ImportCSVFileCommand;

            }
        }

        #endregion
        /// <summary>
        /// Revalidates a row when its amount changes. A non-positive amount sets the error and the
        /// flag; a positive amount clears only that row's balance error. HasInvalideLine is then
        /// cleared only if no row has any error left. For example, a row that still has an account
        /// error keeps the flag true.
        /// </summary>
        private void Tempmodel_BalanceChangedEvent(object? sender, EventArgs e)
        {
            if (sender != null && sender is BanlanceTransferReqFieldViewModel model)
            {
                if (model.Balance <= 0)
                {
                    model.BalanceError = IsNormaToQuickTransfer ? "转入金额必须大于0" : "转出金额必须大于0";
                    HasInvalideLine = true;
                    return;
                }
                else
                {
                    model.BalanceError = null;
                    if (BankTransferVmCollection?.Where(a => !string.IsNullOrWhiteSpace(a.AcctError) || !string.IsNullOrWhiteSpace(a.BalanceError) || !string.IsNullOrWhiteSpace(a.AcctTypeError)).Count() == 0)
                    {
                        HasInvalideLine = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the remove command whose deletions are carried out by the outer view model through
        /// RemoveEvent.
        /// </summary>
        public new class TransferSelectionManager : ItemsSelectionManager
        {
            public event Action<IList<BanlanceTransferReqFieldViewModel>> RemoveEvent;
            public TransferSelectionManager(System.Windows.Data.CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
            {
            }

            private ICommand _RemoveSelectedCommand;

            public ICommand RemoveSelectedCommand
            {
                get
                {
                    if (_RemoveSelectedCommand == null)
                    {
                        _RemoveSelectedCommand = new RelayCommand((o) =>
                        {
                            // The command is ignored outside edit mode. After raising RemoveEvent
                            // it leaves edit mode, so each removal needs edit mode to be entered
                            // again.
                            if (!IsEditingIteration)
                                return;
                            RemoveEvent?.Invoke(GetSelectedItems<BanlanceTransferReqFieldViewModel>());
                            IsEditingIteration = false;
                        });
                    }
                    return _RemoveSelectedCommand;
                }
            }

        }
    }
}
