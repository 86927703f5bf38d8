/*
 * Edits a black list of sub-account type, sub-account and symbol entries inside a closeable
 * dialog. Import reads a user-chosen CSV in two validation passes, first column count and then
 * duplicate keys, and replaces BlackList only if both pass. Export streams the current list to a
 * UTF-8 CSV and offers to open it. Clear swaps in an empty list. Import and Clear both mark the
 * edit as changed, and Confirm raises ConfirmEvent before closing, so subscribers can still read
 * BlackList and HasChange.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using System.Windows.Forms;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace WCATSWPF.ViewModel.Base
{
    /// <summary>
    /// One black-list entry. All three properties start as empty strings, so they are not null
    /// unless null is assigned.
    /// </summary>
    public class BlackItem
    {
        public string SubAcctType { get; set; } = string.Empty;
        public string SubAcct { get; set; } = string.Empty;
        public string Symbol { get; set; } = string.Empty;
    }

    /// <summary>
    /// The list is only ever replaced as a whole, never edited in place, so the reference check in
    /// the BlackList setter raises a notification on each import or clear.
    /// </summary>
    class BlackListSetViewModel : CloseableViewModel
    {
        /// <summary>
        /// Becomes true after a successful import or a clear. The setter is private, so only this
        /// view model can set it.
        /// </summary>
        private bool _HasChange;
        public bool HasChange
        {
            get => _HasChange;
            private set
            {
                if (_HasChange != value)
                {
                    _HasChange = value;
                    OnPropertyChanged(nameof(HasChange));
                }
            }
        }

        /// <summary>
        /// A bindable switch with change notification; nothing in this class reads it.
        /// </summary>
        private bool _IsUseBlackList;
        public bool IsUseBlackList
        {
            get => _IsUseBlackList;
            set
            {
                if (_IsUseBlackList != value)
                {
                    _IsUseBlackList = value;
                    OnPropertyChanged(nameof(IsUseBlackList));
                }
            }
        }

        private List<BlackItem> _BlackList;
        public List<BlackItem> BlackList
        {
            get => _BlackList;
            set
            {
                if (_BlackList != value)
                {
                    _BlackList = value;
                    OnPropertyChanged(nameof(BlackList));
                }
            }
        }

        #region Import CSV

        private ICommand _ImportCSVCommand;
        public ICommand ImportCSVCommand
        {
            get
            {
                if (_ImportCSVCommand == null)
                {
                    // The command is created once, on first access. A single-file dialog defaults
                    // to the CSV filter, and any result other than OK leaves the list untouched.
                    _ImportCSVCommand = new RelayCommand(param =>
                    {
                        OpenFileDialog fileDlg = new OpenFileDialog();
                        fileDlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        fileDlg.FilterIndex = 1;
                        fileDlg.Multiselect = false;
                        var result = fileDlg.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            ImportCSV(fileDlg.FileName);
                        }
                    });
                }
                return _ImportCSVCommand;
            }
        }

        /// <summary>
        /// Errors are raised as exceptions inside the using block, so the reader is disposed and
        /// the catch shows the message; BlackList changes only on full success.
        /// </summary>
        private void ImportCSV(string fileName)
        {
            try
            {
                using (var reader = new CSVReader(fileName, separator: ',', quote: '"', hasHeaders: false))
                {
                    var list = new List<BlackItem>();
                    // Drops empty rows and rows made of one whitespace-only field, such as a blank
                    // line or "   ". A row like ",," has three empty fields and is kept.
                    var lines = reader.Lines().Where(x => x.Length > 0 && (x.Length != 1 || !string.IsNullOrEmpty(x[0].Trim()))).ToList();
                    var errorMsgList = new List<string>();
                    // Stops at the first row whose field count is not 3, so at most one
                    // column-count message is produced.
                    for (int i = 0; i < lines.Count; i++)
                    {
                        if (lines[i].Length != 3)
                        {
                            errorMsgList.Add($"{ResourcesHelper.GetResource("Res_TheNumberOfColumnsInTheFileContentDoesNotMeetTheRequirementsThe", WordsType.Sentence, null)}{3}{ResourcesHelper.GetResource("Res_ColumnData", WordsType.Word | WordsType.LowerCase, null)}");
                            break;
                        }
                    }
                    if (errorMsgList.Count > 0)
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Sentence | WordsType.Colon, null) + "\r\n{0}", string.Join("\r\n", errorMsgList)));
                    }
                    // Duplicate detection keys on the three trimmed fields joined by underscores;
                    // for example " S ,123, 600000" gives "S_123_600000".
                    var set = new HashSet<string>();
                    foreach (var parts in lines)
                    {
                        var info = new BlackItem();
                        info.SubAcctType = parts[0].Trim();
                        info.SubAcct = parts[1].Trim();
                        info.Symbol = parts[2].Trim();
                        var key = $"{info.SubAcctType}_{info.SubAcct}_{info.Symbol}";
                        if (set.Contains(key))
                        {
                            // The reported row number is 1-based among the filtered lines, so it
                            // can differ from the file line when blank lines were skipped. All
                            // duplicates are collected before the single throw below.
                            errorMsgList.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst", WordsType.Sentence, null) + "{0}" + ResourcesHelper.GetResource("Res_TheRowHasTheSameLabelAsThePreviousRow", WordsType.Sentence, null) + "{1}", lines.IndexOf(parts) + 1, key));
                        }
                        else
                        {
                            set.Add(key);
                            list.Add(info);
                        }
                    }
                    if (errorMsgList.Count > 0)
                    {
                        throw new Exception(string.Format(ResourcesHelper.GetResource("Res_WrongDataFormatTheDetailsAreAsFollows", WordsType.Sentence | WordsType.Colon, null) + "\r\n{0}", string.Join("\r\n", errorMsgList)));
                    }
                    // Reached only with no errors, so the list is replaced all or nothing.
                    BlackList = list;
                    _HasChange = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a file that cannot be opened, is reported in a message
                // box rather than rethrown.
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }

        #endregion

        #region Export CSV

        private ICommand _ExportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                if (_ExportCSVCommand == null)
                {
                    // Created once on first access; the command parameter is ignored.
                    _ExportCSVCommand = new RelayCommand(param =>
                    {
                        ExportToCSV();
                    });
                }
                return _ExportCSVCommand;
            }
        }

        private void ExportToCSV()
        {
            // An empty or null list is reported before any dialog opens, so no empty file is
            // written.
            if (BlackList == null || BlackList.Count == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BlackListIsEmpty", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                return;
            }

            try
            {
                SaveFileDialog saveFile = new()
                {
                    DefaultExt = "*.csv",
                    AddExtension = true,
                    Filter = "csv files|*.csv",
                    OverwritePrompt = true,
                    CheckPathExists = true,
                    Title = ResourcesHelper.GetResource("Res_ExportInformation", null),
                    FileName = ResourcesHelper.GetResource("Res_Blacklist", null),
                };

                // Only an OK result writes. The file is overwritten, not appended, using
                // Encoding.UTF8, which makes StreamWriter write a byte-order mark first.
                if (saveFile.ShowDialog() == DialogResult.OK && saveFile.FileName != null)
                {
                    using (var writer = new StreamWriter(saveFile.FileName, false, Encoding.UTF8))
                    {
                        // GetCSVData is lazy, so chunks are written as the iterator yields them.
                        foreach (string csvData in GetCSVData())
                        {
                            writer.Write(csvData);
                        }
                    }

                    var ret = MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt", null), ResourcesHelper.GetResource("Res_Inquiry_XunWen", null), MessageBoxButton.YesNo, true);
                    if (ret == MessageBoxResult.Yes)
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = saveFile.FileName;
                        // UseShellExecute makes the saved file open in the application associated
                        // with its extension.
                        p.StartInfo.UseShellExecute = true;
                        p.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind", null), true);
            }
        }

        /// <summary>
        /// Builds one "type,acct,symbol\n" line per entry and yields whatever
        /// ExportData.TryFlushBuff releases after each line. If text is still buffered after the
        /// loop, its last character, the newline of the final row, is removed. A last TryFlushBuff
        /// call with true as the third argument then yields the remainder.
        /// </summary>
        private IEnumerable<string> GetCSVData()
        {
            string data;
            var sb = new StringBuilder();
            if (BlackList != null && BlackList.Count > 0)
            {
                foreach (var model in BlackList)
                {
                    sb.Append($"{model.SubAcctType},{model.SubAcct},{model.Symbol}");
                    sb.Append("\n");

                    if (ExportData.TryFlushBuff(sb, out data))
                    {
                        yield return data;
                    }
                }
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
            }
            if (ExportData.TryFlushBuff(sb, out data, true))
            {
                yield return data;
            }
        }

        #endregion

        /// <summary>
        /// Raised before CloseCommand runs, so handlers see the dialog state while it is still
        /// open.
        /// </summary>
        public event EventHandler ConfirmEvent;
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        ConfirmEvent?.Invoke(this, new EventArgs());
                        CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand;
            }
        }
        private ICommand _ClearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (_ClearCommand == null)
                {
                    _ClearCommand = new RelayCommand(param =>
                    {
                        // HasChange is set first so it is already true when the BlackList
                        // notification fires.
                        HasChange = true;
                        BlackList = new List<BlackItem>();
                    });
                }
                return _ClearCommand;
            }
        }
    }
}
