/*
 * Turns a multi-selection of strategy instances into batch operations, each exposed as a
 * RelayCommand that is built on first access and then cached. Apart from tagging, every command
 * does nothing unless the inherited IsEditingIteration flag is set. Each then reads the selection
 * with GetSelectedItems<StrategyInstanceViewModel>(), usually asks for confirmation, hands the
 * items to StrategyInstanceOperateUtils or to an export, and clears the flag afterwards. A
 * declined prompt or a failed export leaves the flag set. Tagging opens a modal dialog and clears
 * the flag only from that dialog's close request. UpdateInstanceEditable filters the selection by
 * instance status for each editing-type code and deselects items that do not qualify.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.ViewModel.Strategy.UniversalStrategyAPI;

namespace WCATSWPF.ViewModel.Strategy
{
    public class StrategyInstanceSelectionManager : ItemsSelectionManager
    {
        /// <summary>
        /// Backing fields for the command properties. Each is filled on the first get and reused
        /// afterwards, so every binding to a property receives the same command instance.
        /// </summary>
        private ICommand _RemoveSelectedCommand;
        private ICommand _StartSelectedCommand;
        private ICommand _StopSelectedCommand;
        private ICommand _RestartSelectedCommand;
        private ICommand _UnifyRestartSelectedCommand;
        private ICommand _PauseSelectedCommand;
        private ICommand _ResumeSelectedCommand;
        private ICommand _ExportRestartToFileCommand;
        private ICommand _AddTagCommand;

        /// <summary>
        /// Adds no state beyond the lazily built commands; the view and the lock go unchanged to
        /// ItemsSelectionManager.
        /// </summary>
        public StrategyInstanceSelectionManager(CollectionView itemsView, object syncLock)
            : base(itemsView, syncLock)
        {
        }

        public ICommand RemoveSelectedCommand
        {
            get
            {
                if (_RemoveSelectedCommand == null)
                {
                    _RemoveSelectedCommand = new Common.RelayCommand(o =>
                    {
                        // Guard shared by the batch commands: nothing runs, and no prompt appears,
                        // unless the base class has IsEditingIteration set.
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        // The message places SelectedCount between two resource strings; with 3
                        // items selected, 3 appears between the question text and the term word.
                        // Only Yes proceeds, and any other answer returns with IsEditingIteration
                        // still set.
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheSelected", WordsType.TrailingSpace) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.BothSidesSpace), SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            // The selection is read after the dialog closes, so the removal uses
                            // the items selected at the moment of confirmation.
                            var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();
                            StrategyInstanceOperateUtils.RemoveInstances(selectedItems);
                            // Cleared only after RemoveInstances returns; an exception from that
                            // call would skip this reset.
                            IsEditingIteration = false;
                        }
                    });
                }

                return _RemoveSelectedCommand;
            }
        }

        public ICommand StartSelectedCommand
        {
            get
            {
                if (_StartSelectedCommand == null)
                {
                    _StartSelectedCommand = new Common.RelayCommand(o =>
                    {
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        // Same confirm-then-act pattern as removal, with the start prompt and
                        // StartInstances.
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureToStartTheSelected", WordsType.TrailingSpace) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.BothSidesSpace), SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();
                            StrategyInstanceOperateUtils.StartInstances(selectedItems);
                            IsEditingIteration = false;
                        }
                    });
                }

                return _StartSelectedCommand;
            }
        }

        public ICommand StopSelectedCommand
        {
            get
            {

                if (_StopSelectedCommand == null)
                {
                    _StopSelectedCommand = new Common.RelayCommand(o =>
                    {
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        // The selection is read before any prompt here because the choice of
                        // prompt depends on the strategy types selected.
                        var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();
                        // Keeps one representative per distinct StrategyType. For example, three
                        // TLT0 instances plus one YLT0 give two entries, so the generic prompt
                        // below is used. An empty selection gives zero entries and also takes the
                        // generic branch.
                        var ss = selectedItems.GroupBy(x => x.StrategyType).Select(x => x.First()).ToList();
                        // The type-specific warning applies only when all selected instances share
                        // one StrategyType and that type is in this list.
                        if (ss != null && ss.Count == 1 && (ss[0].StrategyType == StrategyType.TLT0
                            || ss[0].StrategyType == StrategyType.TLT0_ZY
                            || ss[0].StrategyType == StrategyType.GYT0Plus || ss[0].StrategyType == StrategyType.LLT0Plus
                            || ss[0].StrategyType == StrategyType.LHHJT0 || ss[0].StrategyType == StrategyType.HXT0
                            || ss[0].StrategyType == StrategyType.YLT0
                            || ss[0].StrategyType == StrategyType.ZCETFT0
                            || ss[0].StrategyType == StrategyType.ZCT0
                            || ss[0].StrategyType == StrategyType.KFT0
                            || ss[0].StrategyType == StrategyType.QNDT0
                            || ss[0].StrategyType == StrategyType.XHT0
                            || ss[0].StrategyType == StrategyType.JGT0
                            || ss[0].StrategyType == StrategyType.KFGYT0
                            || ss[0].StrategyType == StrategyType.KFGYPlusT0
                            || ss[0].StrategyType == StrategyType.SYWT0))
                        {
                            // TLT0 and TLT0_ZY get their own warning text, and the other listed
                            // types share one. With OK/Cancel buttons, only a Cancel result
                            // aborts; any other result goes on to stop the instances.
                            if (MessageBoxUtils.WPFMessageBox.Show(ss[0].StrategyType == StrategyType.TLT0 || ss[0].StrategyType == StrategyType.TLT0_ZY
                                ? ResourcesHelper.GetResource("Res_TlStrategyStopTips") : ResourcesHelper.GetResource("Res_T0StopTips"),
                                ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OKCancel, MessageBoxImage.Question, true, false) == MessageBoxResult.Cancel)
                            {
                                return;
                            }

                            StrategyInstanceOperateUtils.StopInstances(selectedItems);
                            IsEditingIteration = false;
                        }
                        else
                        {
                            // Mixed or unlisted types get the generic Yes/No confirmation with the
                            // count, and only Yes stops them.
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToStopTheSelected", WordsType.TrailingSpace) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.BothSidesSpace), SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                StrategyInstanceOperateUtils.StopInstances(selectedItems);
                                IsEditingIteration = false;
                            }
                        }

                    });
                }

                return _StopSelectedCommand;
            }
        }

        public ICommand RestartSelectedCommand
        {
            get
            {
                if (_RestartSelectedCommand == null)
                {
                    _RestartSelectedCommand = new Common.RelayCommand((object param) =>
                    {
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();
                        // No confirmation is asked. The second argument is true unless the command
                        // parameter is a StrategyType value: a parameter of StrategyType.YLT0
                        // passes false, while null or a string passes true.
                        StrategyInstanceOperateUtils.RestartInstances(selectedItems, param == null || !(param is StrategyType));
                        IsEditingIteration = false;
                    });
                }

                return _RestartSelectedCommand;
            }
        }

        public ICommand UnifyRestartSelectedCommand
        {
            get
            {
                if (_UnifyRestartSelectedCommand == null)
                {
                    _UnifyRestartSelectedCommand = new Common.RelayCommand((object param) =>
                    {
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();

                        // A StrategyType parameter is passed on with false; anything else,
                        // including null, sends a null type with true.
                        if (param != null && param is StrategyType)
                        {
                            var type = (StrategyType)param;
                            StrategyInstanceOperateUtils.UnifyRestartInstance(selectedItems, type, false);
                        }
                        else
                        {
                            StrategyInstanceOperateUtils.UnifyRestartInstance(selectedItems, null, true);
                        }
                        IsEditingIteration = false;
                    });
                }

                return _UnifyRestartSelectedCommand;
            }
        }

        public ICommand PauseSelectedCommand
        {
            get
            {
                if (_PauseSelectedCommand == null)
                {
                    _PauseSelectedCommand = new Common.RelayCommand((object param) =>
                    {
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        // Same confirm-then-act pattern as removal, with the pause prompt and
                        // PauseInstances.
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToPauseTheSelected", WordsType.TrailingSpace) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.BothSidesSpace), SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();
                            StrategyInstanceOperateUtils.PauseInstances(selectedItems);
                            IsEditingIteration = false;
                        }
                    });
                }

                return _PauseSelectedCommand;
            }
        }

        public ICommand ResumeSelectedCommand
        {
            get
            {
                if (_ResumeSelectedCommand == null)
                {
                    _ResumeSelectedCommand = new Common.RelayCommand((object param) =>
                    {
                        if (!IsEditingIteration)
                        {
                            return;
                        }
                        // Same confirm-then-act pattern, with the resume prompt and
                        // ResumeInstances.
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToResumeTheSelected", WordsType.TrailingSpace) + "{0}" + ResourcesHelper.GetResource("Res_Term", WordsType.BothSidesSpace), SelectedCount), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            var selectedItems2 = GetSelectedItems<StrategyInstanceViewModel>();
                            StrategyInstanceOperateUtils.ResumeInstances(selectedItems2);
                            IsEditingIteration = false;
                        }
                    });
                }

                return _ResumeSelectedCommand;
            }
        }

        public ICommand ExportRestartToFileCommand
        {
            get
            {
                if (_ExportRestartToFileCommand == null)
                {
                    _ExportRestartToFileCommand = new Common.RelayCommand((object param) =>
                    {
                        {
                            // Same IsEditingIteration guard as the other batch commands.
                            if (!IsEditingIteration)
                            {
                                return;
                            }
                            var selectedItems = GetSelectedItems<StrategyInstanceViewModel>();
                            // The restart instructions are built with the same flag rule as
                            // RestartSelectedCommand: true unless the parameter is a StrategyType.
                            var bathTestViewModel = new StrategyBatchRestartViewModel(selectedItems, param == null || !(param is StrategyType));
                            // When Instructions is null nothing is exported, but control still
                            // reaches the flag reset at the end.
                            if (bathTestViewModel.Instructions != null)
                            {
                                // Only instructions whose StrategyType equals the algorithm type
                                // key are exported; instructions of every other type are dropped.
                                var algoInstructions = bathTestViewModel.Instructions.Where(x => x.StrategyType == UniversalStrategyAPI.UniversalUtils._Algo_TypeKey).ToList();
                                // With no such instruction, a notice is shown and the command
                                // returns with IsEditingIteration still set.
                                if (algoInstructions.Count == 0)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereIsNoAlgorithmInstanceWithResidueGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }

                                // Any exception from the dialog, the write or the file launch is
                                // shown as its message, and the command returns without clearing
                                // the flag.
                                try
                                {
                                    var savefiledialog = new System.Windows.Forms.SaveFileDialog();
                                    savefiledialog.DefaultExt = "*.csv";
                                    savefiledialog.AddExtension = true;
                                    savefiledialog.Filter = "csv files|*.csv";
                                    savefiledialog.OverwritePrompt = true;
                                    savefiledialog.CheckPathExists = true;
                                    savefiledialog.Title = ResourcesHelper.GetResource("Res_ExportInformation");
                                    savefiledialog.FileName = ResourcesHelper.GetResource("Res_ResidualInstruction");
                                    // Cancelling the save dialog skips writing but still reaches
                                    // the flag reset below.
                                    if (System.Windows.Forms.DialogResult.OK == savefiledialog.ShowDialog() && savefiledialog.FileName != null)
                                    {
                                        // Opened with append set to false, so a file accepted at
                                        // the overwrite prompt is replaced; the text is written as
                                        // UTF-8.
                                        using (var writer = new System.IO.StreamWriter(savefiledialog.FileName, false, System.Text.Encoding.UTF8))
                                        {
                                            // Writes each chunk the iterator yields, in order, to
                                            // the same writer.
                                            foreach (var csvItem in GetAlgoInstructionCSVData(algoInstructions))
                                            {
                                                writer.Write(csvItem);
                                            }
                                        }
                                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                                        {
                                            // UseShellExecute lets the shell open the .csv with
                                            // the program associated with that extension.
                                            System.Diagnostics.Process processExecute = new System.Diagnostics.Process();
                                            processExecute.StartInfo.FileName = savefiledialog.FileName;
                                            processExecute.StartInfo.UseShellExecute = true;
                                            processExecute.Start();
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
                                    return;
                                }
                            }
                            // Reached after a successful export, a cancelled dialog or a null
                            // Instructions list; the earlier returns skip it.
                            IsEditingIteration = false;
                        }
                    });
                }

                return _ExportRestartToFileCommand;
            }
        }

        public ICommand AddTagCommand
        {
            get
            {
                if (_AddTagCommand == null)
                {
                    _AddTagCommand = new Common.RelayCommand((object param) =>
                    {
                        // Unlike the other commands there is no IsEditingIteration guard. The
                        // dialog is given the InstanceID of each selected instance.
                        AddTagViewModel viewModel = new AddTagViewModel("ALGO");
                        viewModel.ItemList = GetSelectedItems<StrategyInstanceViewModel>().Select(x => x.InstanceID).ToList();

                        // An empty selection returns before any window is created, so no dialog
                        // appears.
                        if (viewModel.ItemList == null || viewModel.ItemList.Count == 0)
                        {
                            return;
                        }

                        // A modal window centred on the application's main window, with the view
                        // model as its content so its template renders the dialog.
                        var window = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_AddTag"),
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Application.Current.MainWindow,
                            Padding = new Thickness(0, 0, 0, 0),
                            // Because of the fact that DefaultWindow has a Border in its control template, the size of DefaultWindow should become larger.
                            Width = 283,
                            Height = 175,
                            Content = viewModel
                        };

                        // The flag is reset only when the view model raises RequestClose, and the
                        // same handler closes the window.
                        viewModel.RequestClose += (o, e) =>
                        {
                            window.Close();
                            IsEditingIteration = false;
                        };

                        // ShowDialog blocks until the window closes, so the command returns only
                        // after the dialog is gone.
                        window.ShowDialog();
                    });
                }

                return _AddTagCommand;
            }
        }

        /// <summary>
        /// Yields the CSV text for the instructions in chunks released by ExportData.TryFlushBuff;
        /// a null or empty list yields nothing. Each row holds AcctType, Account, SymbolFull,
        /// TargetQty, TradeSide, the algorithm ID taken out of Param, and the rest of Param
        /// serialized again, and ends with a newline.
        /// </summary>
        private IEnumerable<string> GetAlgoInstructionCSVData(List<UniversalInstruction> instructions)
        {
            if (instructions != null)
            {
                if (instructions.Count == 0)
                {
                    yield break;
                }

                var sb = new System.Text.StringBuilder();
                foreach (var instruction in instructions)
                {
                    //账户类型,资金账号,股票代码(全),订单数量,下单方向,策略实例ID,算法用户可见参数
                    sb.Append(instruction.AcctType).Append(",");
                    sb.Append(instruction.Account).Append(",");
                    sb.Append(instruction.SymbolFull).Append(",");
                    sb.Append(instruction.TargetQty).Append(",");
                    sb.Append(instruction.TradeSide).Append(",");
                    // Param is parsed into a dictionary so that the ID can get its own column and
                    // be removed before the rest is serialized. For example, a Param with the ID
                    // key and two other entries puts the ID in the sixth column and only the other
                    // two entries in the seventh.
                    var param = UniversalUtils.ToDictionary(instruction.Param);
                    // When the ID key is missing, the sixth column is empty and the row is still
                    // written.
                    sb.Append(param.ContainsKey(UniversalUtils._AlgoIDKey) ? param[UniversalUtils._AlgoIDKey] : string.Empty).Append(",");
                    param.Remove(UniversalUtils._AlgoIDKey);
                    sb.Append(UniversalUtils.FromDictionary(param)).Append("\n");
                    var value = string.Empty;
                    // TryFlushBuff with false decides whether any text is released after this row;
                    // when it returns true, that chunk is yielded before the next row.
                    if (ExportData.TryFlushBuff(sb, out value, false))
                    {
                        yield return value;
                    }
                }
                // If the buffer still holds text, its last character is removed. When the final
                // row is still buffered, that character is the row's trailing newline.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                var value1 = string.Empty;
                // The flush with true releases whatever is left in the buffer as the last chunk.
                if (ExportData.TryFlushBuff(sb, out value1, true))
                {
                    yield return value1;
                }
            }
        }

        /// <summary>
        /// For each editing-type code, sets IsCurrentEditable from the instance's status and
        /// deselects the item when it is not editable. Items that are not a
        /// StrategyInstanceViewModel, and codes other than "0" to "8", leave the item unchanged.
        /// </summary>
        protected override void UpdateInstanceEditable(ISelectableItem item, string currentEditingType)
        {
            StrategyInstanceViewModel instance = item as StrategyInstanceViewModel;
            if (instance == null)
            {
                return;
            }

            // Codes "0" and "1" apply the same rule: only status Ready qualifies.
            if (currentEditingType == "0")
            {
                item.IsCurrentEditable = instance.Status == StrategyStatus.Ready;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "1")
            {
                item.IsCurrentEditable = instance.Status == StrategyStatus.Ready;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "2")
            {
                // Ready instances qualify, and so do Stopped instances that still have a
                // RunningChildInstance.
                item.IsCurrentEditable = instance.Status == StrategyStatus.Ready
                    || (instance.Status == StrategyStatus.Stopped && instance.RunningChildInstance != null);
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "3")
            {
                // Codes "3", "4" and "7" require Stopped with no RunningChildInstance, the
                // opposite of the stopped case accepted for "2".
                item.IsCurrentEditable = instance.Status == StrategyStatus.Stopped && instance.RunningChildInstance == null;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "4")
            {
                item.IsCurrentEditable = instance.Status == StrategyStatus.Stopped && instance.RunningChildInstance == null;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "5")
            {
                // Needs status Ready, the IPausableStrategyViewModel interface and IsPaused false.
                // A Ready instance without the interface is excluded.
                item.IsCurrentEditable = instance.Status == StrategyStatus.Ready
                    && (instance is IPausableStrategyViewModel)
                    && !((IPausableStrategyViewModel)instance).IsPaused;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "6")
            {
                // The mirror of "5": status Ready, pausable and currently paused.
                item.IsCurrentEditable = instance.Status == StrategyStatus.Ready
                    && (instance is IPausableStrategyViewModel)
                    && ((IPausableStrategyViewModel)instance).IsPaused;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "7")
            {
                item.IsCurrentEditable = instance.Status == StrategyStatus.Stopped && instance.RunningChildInstance == null;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (currentEditingType == "8")
            {
                // Needs only a non-blank InstanceID, whatever the status.
                item.IsCurrentEditable = !instance.InstanceID.IsNullOrEmptyOrWhiteSpace();
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
        }
    }
}
