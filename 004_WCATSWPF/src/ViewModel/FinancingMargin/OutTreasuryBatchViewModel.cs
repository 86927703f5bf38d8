/*
 * A view model for a batch stock-return screen. It queries the confirmed margin agreement
 * contracts of the selected credit account into ConfirmRspCollection. The user moves chosen
 * contracts, or rows read from a CSV file, into a pending list, AgreeMarginWillFinishVMCollection.
 * That list is submitted row by row through AgreeMarginFinish2, and can be pruned or exported back
 * to CSV. Account changes on the embedded account view model rerun the query, and a finished batch
 * removes its successful rows and queries again. Each list sits behind its own synchronized
 * collection view and selection manager, and IsApplying keeps a second batch from starting while
 * one runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DordeRo;
using WCATSWPF.ViewModel.Trade;
using System.Collections.ObjectModel;
using System.Windows;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.FinancingMargin;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class OutTreasuryBatchViewModel : BaseViewModel
    {
        /// <summary>
        /// The order matters: the account view model must exist and be subscribed before
        /// SetParamViewModeAccountInfo reads its CurrentAccount. Each collection view is built over
        /// the collection instance present at construction, with a fresh lock object that the
        /// paired selection manager also receives.
        /// </summary>
        public OutTreasuryBatchViewModel()
        {
            Title = "Res_BatchOfStockReturn";
            // The credit-account variant is stored through the base-typed property. Its
            // AccountChanged event is the only trigger here that requeries when the user picks
            // another account.
            this.AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            this.AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            this.ConfirmRspCollctionView = SyncNeedListCollecitonView.SafeCreateView(this.ConfirmRspCollection, new object());
            SelectionManager = new ItemsSelectionManager(this.ConfirmRspCollctionView, this.ConfirmRspCollctionView.SyncObject);

            this.AgreeMarginWillFinishView = SyncNeedListCollecitonView.SafeCreateView(this.AgreeMarginWillFinishVMCollection, new object());
            SelectionManagerWillFinish = new ItemsSelectionManager(this.AgreeMarginWillFinishView,this.AgreeMarginWillFinishView.SyncObject);

            // The initial query runs only if an account is already current; otherwise the list
            // stays empty until AccountChanged fires.
            SetParamViewModeAccountInfo();

            // Queued on the dispatcher, so both selection managers get their edit call after the
            // constructor returns rather than during it.
            App.Current.Dispatcher.BeginInvoke(() =>
            {
                this.SelectionManager.EditCommand.Execute("0");
                this.SelectionManagerWillFinish.EditCommand.Execute("0");
            });
        }
        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            SetParamViewModeAccountInfo();
        }

        /// <summary>
        /// Declared async void, so callers (Refresh, account changes, the constructor path) cannot
        /// await it and carry on at once. The explicit account check only prompts when reached
        /// through Refresh, because SetParamViewModeAccountInfo filters the null case first.
        /// </summary>
        private async void QueryAgreeMargin()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAccountFirst"), true);
                return;
            }
            // The request carries only the account and account type; every contract returned for
            // that account is listed.
            var cRetVal = await FinancingSecuritiesRequestManage.AgreeMarginConfirmQuery(new AgreeMarginConfirmViewModel()
            {
                Acct =AccountComprehensiveInfo.CurrentAccount.Account, 
                AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType
            });

            // The results are applied on the UI dispatcher, since the bound ObservableCollection
            // must change on the UI thread.
            await App.Current.Dispatcher.BeginInvoke(() =>
            {
                // On success the list is rebuilt wholesale by clearing it and adding each returned
                // row. On failure the old rows stay and the user sees the return code and error
                // text.
                if(cRetVal.nRetCode ==0)
                {
                    ConfirmRspCollection.Clear();
                    foreach(var item in cRetVal.retVal)
                    {
                        ConfirmRspCollection.Add(item);
                    }
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_FailedToQueryContract", WordsType.Sentence)}[{cRetVal.nRetCode}]{cRetVal.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            });
        }
        /// <summary>
        /// Skips the query silently when no account is selected, so opening the screen without an
        /// account shows no prompt.
        /// </summary>
        private void SetParamViewModeAccountInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                QueryAgreeMargin();
            }
        }
        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        /// <summary>
        /// The setter is private, and the constructor is the only place that assigns it, so the
        /// AccountChanged subscription made there stays attached to the live instance.
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }



        /// <summary>
        /// Holds the latest query results, which are the source rows that AddCommand copies into
        /// the pending list.
        /// </summary>
        private ObservableCollection<AgreeMarginConfirmRspViewModel> confirmRspCollection = new ObservableCollection<AgreeMarginConfirmRspViewModel>();
        public ObservableCollection<AgreeMarginConfirmRspViewModel> ConfirmRspCollection
        {
            get { return confirmRspCollection; }
            set
            {
                if (confirmRspCollection != value)
                {
                    confirmRspCollection = value;
                    OnPropertyChanged(nameof(ConfirmRspCollection));
                }
            }
        }

        private SyncNeedListCollecitonView confirmRspCollectionView;
        public SyncNeedListCollecitonView ConfirmRspCollctionView
        {
            get { return confirmRspCollectionView; }
            set
            {
                if (confirmRspCollectionView != value)
                {
                    confirmRspCollectionView = value;
                    OnPropertyChanged(nameof(ConfirmRspCollctionView));
                }
            }
        }

        public ItemsSelectionManager SelectionManager { get; set; }

        public ItemsSelectionManager SelectionManagerWillFinish { get; set; }


        /// <summary>
        /// The pending list: filled by AddCommand and ImportCSVFileCommand, drained by
        /// RemoveCommand and by successful submissions, and written whole by the export command.
        /// </summary>
        private ObservableCollection<AgreeMarginWillFinishViewModel> agreeMarginWillFinishVMCollection = new ObservableCollection<AgreeMarginWillFinishViewModel>();
        public ObservableCollection<AgreeMarginWillFinishViewModel> AgreeMarginWillFinishVMCollection
        {
            get { return agreeMarginWillFinishVMCollection; }
            set
            {
                if (agreeMarginWillFinishVMCollection != value)
                {
                    agreeMarginWillFinishVMCollection = value;
                    OnPropertyChanged(nameof(AgreeMarginWillFinishVMCollection));
                }
            }
        }

        private SyncNeedListCollecitonView agreeMarginWillFinishView;
        public SyncNeedListCollecitonView AgreeMarginWillFinishView
        {
            get { return agreeMarginWillFinishView; }
            set
            {
                if (agreeMarginWillFinishView != value)
                {
                    agreeMarginWillFinishView = value;
                    OnPropertyChanged(nameof(AgreeMarginWillFinishView));
                }
            }
        }

        private bool _IsCanExecute = true;
        public bool IsCanExecute
        {
            get { return _IsCanExecute; }
            set
            {
                if (_IsCanExecute != value)
                {
                    _IsCanExecute = value;
                    OnPropertyChanged(nameof(IsCanExecute));
                }
            }
        }
        /// <summary>
        /// Created on first access and cached in _RefreshCommand; the same instance is returned
        /// afterwards.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(param =>
                    {
                        Refresh();
                    });
                }
                return _RefreshCommand;
            }
        }
        private void Refresh()
        {
            QueryAgreeMargin();
        }
        private ICommand _RefreshCommand;
        /// <summary>
        /// Nothing happens when no pending row is selected, because the confirmation dialog is only
        /// shown when SelectedCount is above zero. Only a Yes answer deletes anything.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (removeCommand == null)
                {
                    removeCommand = new RelayCommand(p =>
                    {
                        //“您确定要删除已选择的”  “个条目吗？”
                        if (SelectionManagerWillFinish.SelectedCount > 0 && MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.Plural | WordsType.SpaceAfter), SelectionManagerWillFinish.SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                        {
                            // Rows are removed through the view while holding its SyncObject, the
                            // same lock object the selection manager was given.
                            lock (AgreeMarginWillFinishView.SyncObject)
                            {
                                foreach (var item in SelectionManagerWillFinish.GetSelectedItems<AgreeMarginWillFinishViewModel>())
                                {
                                    AgreeMarginWillFinishView.Remove(item);
                                }
                            }
                        }
                    });
                }
                return removeCommand;
            }
        }
        private ICommand removeCommand;

        /// <summary>
        /// Builds a small modal wait window without a close button so the user cannot dismiss it.
        /// ShowDialog is queued with BeginInvoke, so this method returns the window at once instead
        /// of blocking, and the caller must call Close on it.
        /// </summary>
        private Window ShowWaitWindow()
        {
            //弹框窗口
            DefaultWindow waitwindow = new DefaultWindow()
            {
                ContentTemplate = (DataTemplate)App.Current.Resources["_requestdialog"],
                ShowInTaskbar = false,
                Icon = null,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                //在循环操作的时候，父窗口弹框可能已经消失，导致这里父窗口找不到，所以指定父窗口为主窗口
                Owner = App.Current.MainWindow,
                Width = 256,
                Height = 96,
                Padding = new Thickness(0),
            };
            ExtensionWindowProperty.SetHasCloseBtn(waitwindow, false);
            App.Current.Dispatcher.BeginInvoke(() =>
            {
                waitwindow.ShowDialog();
            });
            return waitwindow;
        }
        /// <summary>
        /// Set true for the whole batch submission, and reset only inside the final dispatcher
        /// callback of BatchReturnStockCommand.
        /// </summary>
        private bool IsApplying { get; set; } = false;
        
        //批量申请合约平仓命令
        public ICommand BatchReturnStockCommand
        {
            get
            {
                if (batchReturnStockCommand == null)
                {
                    // Runs in this order: a selection check, a busy check, confirmation, then one
                    // awaited request per selected row, and finally a UI-thread summary and
                    // cleanup. With no rows selected it does nothing at all.
                    batchReturnStockCommand = new RelayCommand(async p =>
                    {
                        if (SelectionManagerWillFinish.SelectedCount > 0)
                        {
                            // The busy check comes before the confirmation, so a second click
                            // during a running batch only shows a notice.
                            if (IsApplying)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ApplicationIsStillProcessingPleaseTryAgainLater"), ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }

                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToSubmitTheSelected", WordsType.SpaceAfter) + "{0}" + ResourcesHelper.GetResource("Res_Stocks_ZhiGuPiao", WordsType.Plural | WordsType.SpaceAfter), SelectionManagerWillFinish.SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                // The selection is snapshotted with ToList, so changes to the
                                // selection while requests are awaited do not alter which rows are
                                // submitted.
                                List<AgreeMarginWillFinishViewModel> normalVMs = SelectionManagerWillFinish.GetSelectedItems<AgreeMarginWillFinishViewModel>().ToList();
                                List<AgreeMarginWillFinishViewModel> successVMs = new List<AgreeMarginWillFinishViewModel>();
                                Dictionary<AgreeMarginWillFinishViewModel, string> applyCallbackErrorResult = new Dictionary<AgreeMarginWillFinishViewModel, string>();
                                IsApplying = true;
                                //设置一个等待窗口
                                var waitWindow = ShowWaitWindow();
                                // Requests are sent one at a time in selection order, each awaited
                                // before the next. A failure does not stop the loop.
                                foreach (var vm in normalVMs)
                                {
                                    //批量申请
                                    var cRetVal = await FinancingSecuritiesRequestManage.AgreeMarginFinish2(new AgreeMarginFinishViewModel()
                                    { 
                                        Acct = vm.Acct, 
                                        AcctType=vm.AcctType, 
                                        AllotNo=vm.AllotNo,
                                        RepaidAmount = vm.RepaidAmount
                                    });
                                    // Each row's Desc shows the outcome: the server's description
                                    // on success, or the error text on failure.
                                    if (cRetVal.nRetCode == 0)
                                    {
                                        successVMs.Add(vm);
                                        vm.Desc = cRetVal.retVal.Desc;
                                    }
                                    else
                                    {
                                        // Failures are keyed by row, and the error text for each
                                        // is kept for the summary message.
                                        applyCallbackErrorResult[vm] = cRetVal.sErrorMsg;
                                        vm.Desc = cRetVal.sErrorMsg;
                                    }
                                }
                                // Example: if 3 rows are submitted and 1 fails, the message shows
                                // a header with the count 1 and one line with that row's Symbol,
                                // AllotNo and error. The 2 successful rows are then removed from
                                // the pending list.
                                await App.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    //弹框提示
                                    if (applyCallbackErrorResult.Count == 0)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_StockReturnApplicationIsSubmittedPleaseCheckInOrderInquiry"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                    else
                                    {
                                        List<string> messages = new List<string>();
                                        messages.Add($"{ResourcesHelper.GetResource("Res_Following", WordsType.SpaceAfter)}{applyCallbackErrorResult.Count}{ResourcesHelper.GetResource("Res_ApplicationError", WordsType.SpaceBefore | WordsType.Sentence)}\r\n");
                                        foreach (var result in applyCallbackErrorResult)
                                        {
                                            messages.Add($"{ResourcesHelper.GetResource("Res_Underlying", WordsType.SpaceAfter)}{result.Key.Symbol}，{ResourcesHelper.GetResource("Res_ContractCode_HeYueBianMa", WordsType.SpaceAfter)}{result.Key.AllotNo}{ResourcesHelper.GetResource("Res_ApplicationErrorFor", WordsType.SpaceAfter | WordsType.SpaceBefore | WordsType.Sentence)}{result.Value}");
                                        }
                                        MessageBoxUtils.WPFMessageBox.Show(string.Join("\r\n", messages), ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                    // The local result lists are cleared once the message has been
                                    // built; they exist only for this one batch.
                                    applyCallbackErrorResult.Clear();

                                    //删除item
                                    AgreeMarginWillFinishVMCollection.RemoveAll(x=> successVMs.Contains(x));
                                    successVMs.Clear();
                                    // Every row's selection flag is cleared, not only the
                                    // submitted ones, and then the manager's edit and selection
                                    // info is updated.
                                    SelectionManagerWillFinish.ItemsViewToSelectableItems().ToList().ForEach(x => { x.IsSelected = false; });
                                    SelectionManagerWillFinish.UpdateEditableAndSelectInfo(false);
                                    // Resetting IsApplying before closing the wait window lets a
                                    // new batch start right after the window goes away.
                                    IsApplying = false;
                                    //关闭等待窗口
                                    waitWindow.Close();
                                    // Requeries the confirmed contract list only; the pending list
                                    // keeps its failed rows with their error in Desc.
                                    Refresh();
                                });
                            }
                        }
                    });
                }
                return batchReturnStockCommand;
            }
        }
        private ICommand batchReturnStockCommand;

        //添加命令
        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    // Copies the selected query rows into the pending list. If any selected
                    // contract's AllotNo already appears in the pending list, the whole add is
                    // aborted and nothing is inserted.
                    addCommand = new RelayCommand(async p =>
                    {
                        if (SelectionManager.SelectedCount > 0)
                        {
                            List<AgreeMarginConfirmRspViewModel> insertVMs = SelectionManager.GetSelectedItems<AgreeMarginConfirmRspViewModel>().ToList();
                            //检查有没重复的
                            List<AgreeMarginWillFinishViewModel> errorVMs = new List<AgreeMarginWillFinishViewModel>();
                            foreach (var vm in insertVMs)
                            {
                                // The match is by AllotNo against rows already pending only; two
                                // selected rows with the same AllotNo are not compared with each
                                // other.
                                var eVM = AgreeMarginWillFinishVMCollection.FirstOrDefault(x => x.AllotNo == vm.AllotNo);
                                if (eVM != null)
                                {
                                    errorVMs.Add(eVM);
                                }
                            }

                            if (errorVMs.Count > 0)
                            {
                                List<string> messages = new List<string>();
                                messages.Add($"{ResourcesHelper.GetResource("Res_Following", WordsType.SpaceAfter)}{errorVMs.Count}{ResourcesHelper.GetResource("Res_DuplicateItemPleaseCheckBeforeImportingAgain", WordsType.SpaceBefore | WordsType.Sentence)}\r\n");
                                foreach (var errorVM in errorVMs)
                                {
                                    messages.Add($"{ResourcesHelper.GetResource("Res_Underlying", WordsType.SpaceAfter)}{errorVM.Symbol}，{ResourcesHelper.GetResource("Res_ContractCode_HeYueBianMa", WordsType.SpaceAfter)}{errorVM.AllotNo}");
                                }

                                MessageBoxUtils.WPFMessageBox.Show(string.Join("\r\n", messages), ResourcesHelper.GetResource("Res_Remind"), true);
                                return;
                            }
                            // The account is checked after the duplicate check, because each new
                            // row takes its account and type from the current account rather than
                            // from the contract row.
                            if (this.AccountComprehensiveInfo.CurrentAccount == null)
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAccountFirst"), true);
                                return;
                            }
                            // RepaidAmount starts equal to ConfirmAmount, which is also kept as
                            // text in AgreeAmount. Example: a contract confirmed for 1000 yields
                            // AgreeAmount "1000" and RepaidAmount 1000.
                            var rspModels = insertVMs.Select(x => new AgreeMarginWillFinishViewModel()
                            {
                                AllotNo = x.AllotNo,
                                Acct = this.AccountComprehensiveInfo.CurrentAccount.Account,
                                AcctType = this.AccountComprehensiveInfo.CurrentAccount.AcctType,
                                Symbol = x.StockCode,
                                AgreeAmount = x.ConfirmAmount.ToString(),
                                RepaidAmount = x.ConfirmAmount
                            }).ToList();

                            //添加
                            AgreeMarginWillFinishVMCollection.AddRange(rspModels);
                            //查询补充可还股票

                            foreach(var rsp in rspModels)
                            {
                                // The rows are already in the list when this runs, so the
                                // returnable amount fills in row by row as each query completes. A
                                // failed query leaves EnableAmount empty.
                                var ret = await FinancingSecuritiesRequestManage.AgreeMarginCanbeReturnedAmountQuery2(rsp.AcctType, rsp.Acct, rsp.Symbol);
                                if(ret.nRetCode ==0)
                                {
                                    rsp.EnableAmount = ret.retVal.ToString();
                                }
                                else
                                {
                                    rsp.EnableAmount = string.Empty;
                                }
                            }
                        }
                    });
                }
                return addCommand;
            }
        }
        private ICommand addCommand;

        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    // Imports pending rows from a user-chosen CSV file. Any exception from the
                    // dialog, the reader or the follow-up queries is caught and its message is
                    // shown.
                    _ImportCSVFileCommand = new RelayCommand(async p =>
                    {
                        try
                        {
                            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
                            fileDialog.DefaultExt = "*.csv";
                            fileDialog.AddExtension = true;
                            fileDialog.Filter = "csv files|*.csv";
                            fileDialog.CheckPathExists = true;
                            fileDialog.Title = ResourcesHelper.GetResource("Res_Import");
                            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (fileDialog.FileName != null)
                                {
                                    // A null or empty result from the reader ends the command
                                    // without a message.
                                    var importVMs = CSVMarginFinishRW.ReadCSVFile(fileDialog.FileName);
                                    if (importVMs != null && importVMs.Count() > 0)
                                    {
                                        List<AgreeMarginWillFinishViewModel> errorVMs = new List<AgreeMarginWillFinishViewModel>();
                                        foreach (var vm in importVMs)
                                        {
                                            // Same duplicate rule as AddCommand: one imported
                                            // AllotNo already pending rejects the whole file.
                                            var eVM = AgreeMarginWillFinishVMCollection.FirstOrDefault(x => x.AllotNo == vm.AllotNo);
                                            if (eVM != null)
                                            {
                                                errorVMs.Add(eVM);
                                            }
                                        }

                                        if (errorVMs.Count > 0)
                                        {
                                            List<string> messages = new List<string>();
                                            messages.Add($"{ResourcesHelper.GetResource("Res_Following", WordsType.SpaceAfter)}{errorVMs.Count}{ResourcesHelper.GetResource("Res_DuplicateItemPleaseCheckTheFileBeforeImportingAgain", WordsType.SpaceBefore | WordsType.Sentence)}\r\n");
                                            foreach (var errorVM in errorVMs)
                                            {
                                                messages.Add($"{ResourcesHelper.GetResource("Res_Underlying", WordsType.SpaceAfter)}{errorVM.Symbol}，{ResourcesHelper.GetResource("Res_ContractCode_HeYueBianMa", WordsType.SpaceAfter)}{errorVM.AllotNo}");
                                            }

                                            MessageBoxUtils.WPFMessageBox.Show(string.Join("\r\n", messages), ResourcesHelper.GetResource("Res_Remind"), true);
                                            return;
                                        }

                                        // Imported rows are added with the account fields the
                                        // reader produced; unlike AddCommand, no current account
                                        // is required.
                                        AgreeMarginWillFinishVMCollection.AddRange(importVMs);
                                        //查询补充可还股票
                                        foreach (var vm in importVMs)
                                        {
                                            // As in AddCommand, each imported row gets its
                                            // returnable amount from its own account type, account
                                            // and symbol, or an empty string when the query fails.
                                            var ret = await FinancingSecuritiesRequestManage.AgreeMarginCanbeReturnedAmountQuery2(vm.AcctType, vm.Acct, vm.Symbol);
                                            if (ret.nRetCode == 0)
                                            {
                                                vm.EnableAmount = ret.retVal.ToString();
                                            }
                                            else
                                            {
                                                vm.EnableAmount = string.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (System.Exception err)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(err.Message, ResourcesHelper.GetResource("Res_Remind"), true);

                        }
                    });
                }
                return _ImportCSVFileCommand;
            }
        }
        private ICommand _ImportCSVFileCommand;


        /// <summary>
        /// 导出文件
        /// </summary>
        public ICommand ExportToSCVFileCommand
        {
            get
            {
                if (_ExportToSCVFileCommand == null)
                {
                    // Exports every pending row, selected or not, to the chosen file. The dialog
                    // asks before overwriting an existing file, and any write error is shown as a
                    // message.
                    _ExportToSCVFileCommand = new RelayCommand(p =>
                    {
                        try
                        {
                            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
                            fileDialog.DefaultExt = "*.csv";
                            fileDialog.AddExtension = true;
                            fileDialog.Filter = "csv files|*.csv";
                            fileDialog.OverwritePrompt = true;
                            fileDialog.CheckPathExists = true;
                            fileDialog.Title = ResourcesHelper.GetResource("Res_Export");
                            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (fileDialog.FileName != null)
                                {
                                    CSVMarginFinishRW.WriteToCSVFile(fileDialog.FileName, AgreeMarginWillFinishVMCollection);
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SavedToFolder"), ResourcesHelper.GetResource("Res_Remind"), true);
                                }
                            }
                        }
                        catch (System.Exception err)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(err.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                        }
                    });
                }
                return _ExportToSCVFileCommand;
            }
        }
        private ICommand _ExportToSCVFileCommand;
    }
}
