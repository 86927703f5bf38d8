/*
 * Shows a list of client instruction wrappers, passed in with an instruction file path, so the
 * user can tick some and hand the ticked ones to the ExecuteOrders subscribers before the window
 * closes. SelectedCount tracks the selection: the view refreshes it through
 * SelectCheckBoxSourceUpdatedCommand after each checkbox change. That count drives both the
 * three-state IsAllSelected header and whether the execute command is enabled. The clear command
 * overwrites the instruction file with an empty template after the user confirms, empties the
 * list, raises ClearInstructionFileEvent and closes. DisableFileClear lets the owner switch that
 * command off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using System.Data;
using System.Windows;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System.Windows.Input;
using WCATSWPF.Const;
using System.IO;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class DBFUniqueIdSelectToExecuteViewModel : CloseableViewModel
    {

        /// <summary>
        /// The list reference is stored as is, so IsSelected flags set by this view model land on
        /// the caller's wrappers. SelectedCount is not computed here, so it stays 0 and
        /// IsAllSelected stays false even for pre-ticked items until the checkbox command runs.
        /// </summary>
        public DBFUniqueIdSelectToExecuteViewModel(IList<IClientInstructionWrapper> orderList, string instructionFileName)
        {
            OrderList = orderList;
            InstructionFileName = instructionFileName;
        }


        private IList<IClientInstructionWrapper> _OrderList;
        public IList<IClientInstructionWrapper> OrderList
        {
            get
            {
                return _OrderList;
            }
            set
            {
                if (_OrderList != value)
                {
                    _OrderList = value;
                    OnPropertyChanged("OrderList");
                }
            }
        }

        private int _SelectedCount;
        public int SelectedCount
        {
            get
            {
                return _SelectedCount;
            }
            // Changing the count also recomputes the header state: 0 gives false, a count equal to
            // the list size gives true, and anything in between gives null; for example 3 of 5
            // gives null. With an empty list the 0 case wins, giving false.
            set
            {
                if (_SelectedCount != value)
                {
                    _SelectedCount = value;
                    OnPropertyChanged("SelectedCount");
                    if (_SelectedCount == 0)
                    {
                        IsAllSelected = false;
                    }
                    else if (OrderList != null && _SelectedCount == OrderList.Count())
                    {
                        IsAllSelected = true;
                    }
                    else
                    {
                        IsAllSelected = null;
                    }
                }
            }
        }

        /// <summary>
        /// Three states for the header checkbox: true means all ticked, false means none, and null
        /// means some.
        /// </summary>
        private bool? _IsAllSelected = false;
        public bool? IsAllSelected
        {
            get { return _IsAllSelected; }
            set
            {
                if (_IsAllSelected != value)
                {
                    _IsAllSelected = value;
                    this.OnPropertyChanged("IsAllSelected");
                }
            }
        }

        private ICommand _SelectAllCommand;
        public ICommand SelectAllCommand
        {
            get
            {
                if (_SelectAllCommand == null)
                {
                    _SelectAllCommand = new RelayCommand((param) =>
                    {
                        if (OrderList == null)
                        {
                            return;
                        }
                        // When some or all items are ticked, a header click clears everything, so
                        // an indeterminate header empties the selection rather than filling it.
                        // Only the none-ticked state selects all.
                        if (!IsAllSelected.HasValue)
                        {
                            // ToList makes a copy so that List.ForEach can be used on the IList;
                            // the flags are still set on the same wrapper objects.
                            OrderList.ToList().ForEach(x => x.IsSelected = false);
                            SelectedCount = 0;
                        }
                        else if (IsAllSelected.Value == true)
                        {
                            OrderList.ToList().ForEach(x => x.IsSelected = false);
                            SelectedCount = 0;
                        }
                        else
                        {
                            OrderList.ToList().ForEach(x => x.IsSelected = true);
                            SelectedCount = OrderList.Count();
                        }
                    });
                }
                return _SelectAllCommand;
            }
        }

        private ICommand _SelectCheckBoxSourceUpdatedCommand;
        public ICommand SelectCheckBoxSourceUpdatedCommand
        {
            get
            {
                if (_SelectCheckBoxSourceUpdatedCommand == null)
                {
                    _SelectCheckBoxSourceUpdatedCommand = new RelayCommand((param) =>
                    {
                        // Recounts every item on each checkbox change instead of adding or
                        // subtracting one, so the count cannot drift from the items' actual flags.
                        SelectedCount = CalculateSelectedCount();
                    });
                }
                return _SelectCheckBoxSourceUpdatedCommand;
            }
        }

        /// <summary>
        /// Invoked with only the ticked items, and only when at least one item is ticked and a
        /// handler is attached.
        /// </summary>
        public event Action<IList<IClientInstructionWrapper>> ExecuteOrders = null;

        private ICommand _ExecuteSelectedOrders;
        public ICommand ExecuteSelectedOrders
        {
            get
            {
                if (_ExecuteSelectedOrders == null)
                {
                    _ExecuteSelectedOrders = new RelayCommand((param) =>
                    {
                        if (OrderList != null && OrderList.Count() > 0)
                        {
                            var selectedItems = OrderList.Where(x => x.IsSelected).ToList();
                            if (selectedItems != null && selectedItems.Count > 0)
                            {
                                if (ExecuteOrders != null)
                                {
                                    ExecuteOrders(selectedItems);
                                }
                            }
                        }
                        // Closes in every case, including when nothing was ticked or no one is
                        // subscribed to ExecuteOrders.
                        CloseCommand.Execute(null);
                    },
                    (param) =>
                    {
                        // CanExecute depends only on SelectedCount, so the button stays disabled
                        // until that count has been refreshed, even if items are already ticked.
                        return SelectedCount > 0;
                    });
                }
                return _ExecuteSelectedOrders;
            }
        }

        /// <summary>
        /// Starts true, and only DisableFileClear changes it; the private setter means outside code
        /// cannot turn it back on.
        /// </summary>
        private bool _CanFileClear = true;
        public bool CanFileClear
        {
            get
            {
                return _CanFileClear;
            }
            private set
            {
                if (_CanFileClear != value)
                {
                    _CanFileClear = value;
                    OnPropertyChanged("CanFileClear");
                }
            }
        }

        public event EventHandler ClearInstructionFileEvent;

        private ICommand _ClearInstructionFileCommand;
        public ICommand ClearInstructionFileCommand
        {
            get
            {
                if (_ClearInstructionFileCommand == null)
                {
                    _ClearInstructionFileCommand = new RelayCommand((param) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "want to clear dbf plus instruction file {0}", InstructionFileName);
                        // The list is reset and the window closed only when the file was actually
                        // overwritten; if the user declines or the copy fails, the window stays
                        // open with the list intact.
                        if (CleareInstructionFile())
                        {
                            OrderList = new List<IClientInstructionWrapper>();
                            SelectedCount = 0;
                            // Makes WPF re-query CanExecute, so the execute button disables now
                            // that SelectedCount is 0.
                            CommandManager.InvalidateRequerySuggested();
                            if (ClearInstructionFileEvent != null)
                            {
                                ClearInstructionFileEvent(this, new EventArgs());
                            }
                            CloseCommand.Execute(null);
                        }
                    },
                    (param) =>
                    {
                        return CanFileClear;
                    });
                }
                return _ClearInstructionFileCommand;
            }
        }

        private string InstructionFileName { get; set; }

        /// <summary>
        /// Returns true only when the file exists, the user answers Yes, and the copy succeeds. A
        /// missing file or a No returns false without any message; an exception shows an error box
        /// with its message and returns false.
        /// </summary>
        private bool CleareInstructionFile()
        {
            try
            {
                if (File.Exists(InstructionFileName))
                {
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AreYouSureYouWantToEmptyTheCommandFile"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        WHelper.EnsureDirectory(this.InstructionFileName);
                        // The template path is relative, so it resolves against the process's
                        // current directory; the overwrite flag replaces the existing instruction
                        // file in place.
                        File.Copy("scan_order\\empty_files\\instructions_UniqueId.dbf", InstructionFileName, true);
                        WHelper.AppendEventLog(LogLevel.Debug, "dbf plus instruction file {0} cleared", InstructionFileName);
                        return true;
                    }
                }
            }
            catch (System.Exception e)
            {
                WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToEmptyCommandFile", WordsType.FILTER_BIZWORDSTATUS_INPROGRESS) + "{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"),
                     MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return false;
        }

        private int CalculateSelectedCount()
        {
            int cnt = 0;
            // A null or empty list yields 0.
            if (OrderList != null && OrderList.Count() > 0)
            {
                foreach (var item in OrderList)
                {
                    if (item.IsSelected)
                    {
                        cnt++;
                    }
                }
            }
            return cnt;
        }


        /// <summary>
        /// Re-queries commands right away, so the clear button disables without waiting for the
        /// next UI event.
        /// </summary>
        public void DisableFileClear()
        {
            CanFileClear = false;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
