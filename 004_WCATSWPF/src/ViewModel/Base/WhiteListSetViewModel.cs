/*
 * Backs the white-list settings dialog. WhiteList holds WhiteItemEx rows and is exposed through a
 * collection view owned by a nested selection manager; the list can be edited, cleared, imported
 * from CSV or exported to CSV. The selection manager confirms a delete with the user and raises
 * RemoveEvent, which this view model turns into a batch removal. Import validates the whole file
 * first and replaces the list only if every row passes, and export writes the same six columns in
 * the order import reads them. Confirmation passes through two overridable hooks, PrevConfirm and
 * DirectCloseWindow, before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Base
{
    /// <summary>
    /// 白名单设置界面VM
    /// </summary>
    public class WhiteListSetViewModel : CloseableViewModel
    {
        /// <summary>
        /// Dirty flag. Within this class it is only set to true, by removal, clear, the edit
        /// command or a successful import.
        /// </summary>
        private bool _HasChange;
        public bool HasChange
        {
            get => this._HasChange;
            // InvalidateRequerySuggested makes WPF re-evaluate CanExecute on bound commands after
            // the flag changes.
            protected set
            {
                if (this._HasChange != value)
                {
                    this._HasChange = value;
                    this.OnPropertyChanged(nameof(HasChange));
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public WhiteItemsSelectionManager SelectionManager { get; set; }
        public ObservableCollectionPlus<WhiteItemEx> WhiteList { get; private set; } = new ObservableCollectionPlus<WhiteItemEx>();

        /// <summary>
        /// Toggling this does not set HasChange.
        /// </summary>
        private bool _IsUseWhiteList;
        public bool IsUseWhiteList
        {
            get => this._IsUseWhiteList;
            set
            {
                if (this._IsUseWhiteList != value)
                {
                    this._IsUseWhiteList = value;
                    this.OnPropertyChanged(nameof(IsUseWhiteList));
                }
            }
        }

        public WhiteListSetViewModel()
        {
            // The same lock object is given to the view factory and to the manager.
            object syncLock = new object();
            this.SelectionManager = new WhiteItemsSelectionManager(SyncNeedListCollecitonView.SafeCreateView(WhiteList, syncLock), syncLock);
            this.SelectionManager.RemoveEvent += new Action<IList<WhiteItemEx>>(this.SelectionManager_RemoveEvent);
        }

        /// <summary>
        /// Null or empty input is skipped, so nothing is marked changed. Otherwise every row
        /// contained in items is removed in one BatchRemove call.
        /// </summary>
        private void SelectionManager_RemoveEvent(IList<WhiteItemEx> items)
        {
            if (items == null || items.Count == 0)
                return;
            this.WhiteList.BatchRemove(x => items.Contains(x));
            HasChange = true;
        }

        /// <summary>
        /// 白名单条目
        /// </summary>
        public class WhiteItemEx : WhiteItem, ISelectableItem
        {
            private bool isSelected;
            public bool IsSelected
            {
                get { return isSelected; }
                set
                {
                    if (isSelected != value)
                    {
                        isSelected = value;
                        OnPropertyChanged(nameof(IsSelected));
                    }
                }
            }
            /// <summary>
            /// True by default, so rows start out editable.
            /// </summary>
            private bool isCurrentEditable = true;
            public bool IsCurrentEditable
            {
                get { return isCurrentEditable; }
                set
                {
                    if (isCurrentEditable != value)
                    {
                        isCurrentEditable = value;
                        OnPropertyChanged(nameof(IsCurrentEditable));
                    }
                }
            }
        }

        /// <summary>
        /// Only adds a confirmed remove command. It reports the selected rows through RemoveEvent
        /// and leaves deletion to the subscriber.
        /// </summary>
        public class WhiteItemsSelectionManager : ItemsSelectionManager
        {
            public WhiteItemsSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock) { }

            public event Action<IList<WhiteItemEx>> RemoveEvent;
            private ICommand _RemoveSelectedCommand;
            public ICommand RemoveSelectedCommand
            {
                get
                {
                    if (_RemoveSelectedCommand == null)
                    {
                        _RemoveSelectedCommand = new RelayCommand(o =>
                        {
                            // Executing does nothing unless the inherited IsEditingIteration is
                            // true. A Yes answer raises RemoveEvent with the selected rows and
                            // then resets the flag to false; No leaves everything unchanged.
                            if (!IsEditingIteration)
                            {
                                return;
                            }
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_AreYouSureYouWantToDeleteTheSelected + "{0}" + Res_Term, SelectedCount), Res_Remind, MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                RemoveEvent?.Invoke(GetSelectedItems<WhiteItemEx>());
                                IsEditingIteration = false;
                            }
                        });
                    }
                    return this._RemoveSelectedCommand;
                }
            }
        }

        /// <summary>
        /// Lazily created. Executing it only marks the dialog changed.
        /// </summary>
        public ICommand _EditSourceUpdateCommand;
        public ICommand EditSourceUpdateCommand
        {
            get
            {
                if (this._EditSourceUpdateCommand == null)
                {
                    this._EditSourceUpdateCommand = new RelayCommand((param) =>
                    {
                        this.HasChange = true;
                    });
                }
                return this._EditSourceUpdateCommand;
            }
        }

        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    // ImportCSV runs only when the user picks a file and presses OK; cancelling
                    // leaves the list untouched.
                    _ImportCSVCommand = new RelayCommand((param) =>
                    {
                        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                        openFileDialog.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        openFileDialog.FilterIndex = 1;
                        openFileDialog.Multiselect = false;
                        if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            this.ImportCSV(openFileDialog.FileName);
                        }
                    });
                }
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how files are read. Any exception, including the
        /// validation ones thrown below and failures opening the file, is caught at the end and
        /// shown to the user, and in that case WhiteList stays as it was.
        /// </summary>
        protected virtual void ImportCSV(string fileName)
        {
            try
            {
                using (var stream = new CSVReader(fileName, ',', '"', false))
                {
                    List<WhiteItemEx> items = new List<WhiteItemEx>();
                    // Drops rows with no fields or a single blank field, so empty lines are not
                    // counted. Row numbers in later messages are 1-based positions in this
                    // filtered list, not raw file lines.
                    var results = stream.Lines().Where(x => x.Length > 0 && !(x.Length == 1 && string.IsNullOrEmpty(x[0].Trim()))).ToList();
                    List<string> errors = new List<string>();
                    // Every row must have exactly 6 fields. The first mismatch adds one message
                    // and stops the scan, so a file with several bad rows gets a single message.
                    for (int index = 0; index < results.Count; index++)
                    {
                        if (results[index].Length != 6)
                        {
                            errors.Add($"{Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe}{6}{Res_ColumnData}");
                            break;
                        }
                    }
                    if (errors.Count > 0)
                    {
                        throw new Exception(string.Format(Res_WrongDataFormatTheDetailsAreAsFollows + "\r\n{0}", string.Join("\r\n", errors)));
                    }
                    HashSet<string> tempIndicator = new HashSet<string>();
                    foreach (var columns in results)
                    {
                        var itemEx = new WhiteItemEx();
                        itemEx.SubAcctType = columns[0].Trim();
                        itemEx.SubAcct = columns[1].Trim();
                        itemEx.Symbol = columns[2].Trim();
                        itemEx.SetForbiddenTradeSide(columns[3].Trim());
                        string longLimitQtyStr = columns[4].Trim();
                        string shortLimitQtyStr = columns[5].Trim();
                        // Each row reports at most one problem, checked in the order long limit,
                        // short limit, duplicate key. The loop continues past a bad row, so
                        // problems from all rows are collected into one message.
                        if (!longLimitQtyStr.IsLong())
                        {
                            errors.Add(string.Format(Res_TheFirst + "{0}" + Res_LineLongPositionLimit + "({1})" + Res_MustBeAnInteger, results.IndexOf(columns) + 1, longLimitQtyStr));
                            continue;
                        }
                        if (!shortLimitQtyStr.IsLong())
                        {
                            errors.Add(string.Format(Res_TheFirst + "{0}" + Res_LineShortPositionLimit + "({1})" + Res_MustBeAnInteger, results.IndexOf(columns) + 1, shortLimitQtyStr));
                            continue;
                        }
                        itemEx.LongLimitQty = longLimitQtyStr.ToInt(-1);
                        itemEx.ShortLimitQty = shortLimitQtyStr.ToInt(-1);
                        // The key joins SubAcctType, SubAcct and Symbol. For example, two valid
                        // rows both keyed A_B_C accept the first and report the second. A row
                        // rejected for a bad limit never records its key, so it cannot trigger a
                        // duplicate report on later rows.
                        string indicator = $"{itemEx.SubAcctType}_{itemEx.SubAcct}_{itemEx.Symbol}";
                        if (tempIndicator.Contains(indicator))
                        {
                            errors.Add(string.Format(Res_TheFirst + "{0}" + Res_TheRowHasTheSameLabelAsThePreviousRow + "{1}", results.IndexOf(columns) + 1, indicator));
                            continue;
                        }
                        tempIndicator.Add(indicator);
                        items.Add(itemEx);
                    }
                    // Throwing here jumps to the catch, so a single bad row aborts the whole
                    // import and the current list is kept.
                    if (errors.Count > 0)
                    {
                        throw new Exception(string.Format(Res_WrongDataFormatTheDetailsAreAsFollows + "\r\n{0}", string.Join("\r\n", errors)));
                    }
                    // Only reached when every row passed. The list is replaced, not merged.
                    this.WhiteList.Clear();
                    this.WhiteList.AddRange(items);
                    HasChange = true;
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, Res_Remind, true);
            }
        }

        private ICommand _ExportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                if (_ExportCSVCommand == null)
                {
                    _ExportCSVCommand = new RelayCommand((param) =>
                    {
                        this.ExportToCSV();
                    });
                }
                return _ExportCSVCommand;
            }
        }

        /// <summary>
        /// 合集为空的提示文案
        /// </summary>
        /// <returns></returns>
        protected virtual string GetEmptyPromptMsg()
        {
            return Res_TheListIsEmpty;
        }

        /// <summary>
        /// 默认表格名称
        /// </summary>
        /// <returns></returns>
        protected virtual string GetDefaultFileName()
        {
            return Res_WhiteList;
        }

        /// <summary>
        /// An empty list shows the GetEmptyPromptMsg text and returns before any dialog opens.
        /// </summary>
        protected void ExportToCSV()
        {
            if (this.WhiteList == null || this.WhiteList.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(GetEmptyPromptMsg(), Res_Remind, true);
                return;
            }

            try
            {
                System.Windows.Forms.SaveFileDialog save = new System.Windows.Forms.SaveFileDialog();
                save.DefaultExt = "*.csv";
                save.AddExtension = true;
                save.Filter = "csv files|*.csv";
                save.OverwritePrompt = true;
                save.CheckPathExists = true;
                save.Title = Res_ExportInformation;
                save.FileName = GetDefaultFileName();//默认文件名

                if (save.ShowDialog() == System.Windows.Forms.DialogResult.OK && save.FileName != null)
                {
                    // Encoding.UTF8 makes StreamWriter write a byte order mark. The false argument
                    // overwrites an existing file, which the dialog has already confirmed through
                    // OverwritePrompt.
                    using (var stream = new System.IO.StreamWriter(save.FileName, false, System.Text.Encoding.UTF8))
                    {
                        // GetCSVData is an iterator, so rows are built lazily while the stream is
                        // open.
                        foreach (var line in GetCSVData())
                        {
                            stream.Write(line);
                        }
                    }
                    if (MessageBoxUtils.WPFMessageBox.Show(Res_FileExportedSuccessfullyDoYouWantToOpenIt, Res_Inquiry_XunWen, MessageBoxButton.YesNo, true) == MessageBoxResult.Yes)
                    {
                        // UseShellExecute opens the file with whatever program the shell
                        // associates with it. A failure here is caught and shown like a write
                        // error.
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process.StartInfo.FileName = save.FileName;
                        process.StartInfo.UseShellExecute = true;
                        process.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, Res_Remind, true);
            }
        }

        /// <summary>
        /// Each row holds SubAcctType, SubAcct, Symbol, ForbiddenTradeSideText, LongLimitQty and
        /// ShortLimitQty, the order ImportCSV reads; SubAcctName and Remark are not written. Rows
        /// accumulate in sb and are yielded whenever TryFlushBuff reports a chunk, and the final
        /// call with true yields what remains.
        /// </summary>
        protected virtual IEnumerable<string> GetCSVData()
        {
            StringBuilder sb = new StringBuilder();
            if (this.WhiteList != null && WhiteList.Count > 0)
            {
                foreach (var item in WhiteList)
                {
                    sb.Append($"{item.SubAcctType},{item.SubAcct},{item.Symbol},{item.ForbiddenTradeSideText},{item.LongLimitQty},{item.ShortLimitQty}");
                    sb.Append("\n");
                    if (ExportData.TryFlushBuff(sb, out string val, false))
                    {
                        yield return val;
                    }
                }
                // Anything still buffered ends with the newline appended after a row. Removing it
                // keeps a trailing line break out of the final chunk.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
            }
            if (ExportData.TryFlushBuff(sb, out string valEnd, true))
            {
                yield return valEnd;
            }
        }

        /// <summary>
        /// Returning false skips ConfirmEvent and keeps the window open.
        /// </summary>
        protected virtual bool PrevConfirm()
        {
            return true;
        }

        /// <summary>
        /// Returning false still lets ConfirmEvent fire but keeps the window open.
        /// </summary>
        protected virtual bool DirectCloseWindow()
        {
            return true;
        }

        public event EventHandler ConfirmEvent;

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (this._ConfirmCommand == null)
                {
                    this._ConfirmCommand = new RelayCommand(param =>
                    {
                        // The order is PrevConfirm, then ConfirmEvent, then DirectCloseWindow
                        // deciding whether to close. CanExecute is always true.
                        if (PrevConfirm())
                        {
                            ConfirmEvent?.Invoke(this, new EventArgs());
                            if (DirectCloseWindow())
                            {
                                this.CloseCommand.Execute(null);
                            }
                        }
                    }, param => true);
                }
                return this._ConfirmCommand;
            }
        }

        private ICommand _ClearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (this._ClearCommand == null)
                {
                    this._ClearCommand = new RelayCommand(param =>
                    {
                        // Sets HasChange even if the list was already empty.
                        HasChange = true;
                        WhiteList.Clear();
                    });
                }
                return this._ClearCommand;
            }
        }
    }
}
