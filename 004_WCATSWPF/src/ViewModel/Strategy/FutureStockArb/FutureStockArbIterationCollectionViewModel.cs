/*
 * Manages a live, grouped list of future/stock arbitrage iterations and a multi-select edit mode
 * for acting on them in batches. EditCommand enters edit mode with an operation code in
 * EditingType: "0" for linked removal, "1" for close, "2" for force close and "3" for rollover.
 * Clicks and group commands then toggle IsSelected, but only on items whose IsCurrentEditable flag
 * allows it. The first selected item narrows which other items stay editable, so a batch only
 * holds compatible iterations. The batch commands either send the selected ids to the trading
 * manager (removal) or open a modal dialog (close, force close, rollover). Every walk over
 * IterationListView takes its SyncObject lock, and a one-second DispatcherTimer recomputes
 * NetPositionAmount under the same lock.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbIterationCollectionViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing flag for edit mode; it changes only through the setter below, which also clears
        /// per-item state on exit.
        /// </summary>
        private bool _IsEditingIteration = false;
        public bool IsEditingIteration
        {
            get
            {
                return _IsEditingIteration;
            }
            set
            {
                if (_IsEditingIteration != value)
                {
                    _IsEditingIteration = value;
                    OnPropertyChanged("IsEditingIteration");
                    // Leaving edit mode clears every item's selection and makes each item editable
                    // again. This walks SourceCollection rather than the view, so it reaches
                    // whatever the view's source holds.
                    if (!_IsEditingIteration)
                    {
                        lock (IterationListView.SyncObject)
                        {
                            foreach (FutureStockArbIterationViewModel iteration in IterationListView.SourceCollection)
                            {
                                iteration.IsSelected = false;
                                iteration.IsCurrentEditable = true;
                            }
                        }
                        // All items were just deselected, so the count is zeroed directly instead
                        // of recounted through UpdateSelectedCount.
                        SelectedCount = 0;
                    }
                }
            }
        }
        /// <summary>
        /// True while a batch removal is waiting for its server callback; the four batch commands
        /// report CanExecute false until it is cleared.
        /// </summary>
        private bool _IsInTransaction = false;
        public bool IsInTransaction
        {
            get
            {
                return _IsInTransaction;
            }
            set
            {
                if (_IsInTransaction != value)
                {
                    _IsInTransaction = value;
                    OnPropertyChanged("IsInTransaction");
                }
            }
        }
        /// <summary>
        /// NaN until the first timer tick writes a sum, so the display has no value before the
        /// first one-second interval passes.
        /// </summary>
        private double _NetPositionAmount = Double.NaN;
        public double NetPositionAmount
        {
            get
            {
                return _NetPositionAmount;
            }
            set
            {
                UpdateProperty(ref _NetPositionAmount, value, "NetPositionAmount");
            }
        }
        /// <summary>
        /// Operation code for the current edit session, read by both editability updaters; a value
        /// outside "0" to "3" matches no branch there and leaves every item's editability
        /// unchanged.
        /// </summary>
        private string _EditingType = "0";
        public string EditingType
        {
            get
            {
                return _EditingType;
            }
            set
            {
                if (_EditingType != value)
                {
                    _EditingType = value;
                    OnPropertyChanged("EditingType");
                }
            }
        }

        private ICommand _EditCommand;
        public ICommand EditCommand
        {
            get
            {
                if (_EditCommand == null)
                {
                    _EditCommand = new RelayCommand((o) =>
                    {
                        // A non-string parameter yields null, which matches no mode, so the items
                        // keep their current editability.
                        EditingType = o as string;                  
                        IsEditingIteration = true;
                        // Must run after EditingType is set because it reads the new mode; setting
                        // IsEditingIteration to true does not touch the items, so this call is
                        // what applies the mode's rules.
                        UpdateIterationEditableByStatus();
                    });
                }
                return _EditCommand;
            }
        }

        /// <summary>
        /// Cached number of selected items, rewritten by UpdateSelectedCount; SetItemSelection
        /// branches on it right after recounting, and the removal prompt shows it.
        /// </summary>
        private int _SelectedCount = 0;
        public int SelectedCount
        {
            get
            {
                return _SelectedCount;
            }
            set
            {
                if (_SelectedCount != value)
                {
                    _SelectedCount = value;
                    OnPropertyChanged("SelectedCount");
                }
            }
        }

        private ICommand _RemoveSelectedCommand;
        /// <summary>
        /// 批量联动下架
        /// </summary>
        public ICommand RemoveSelectedCommand
        {
            get
            {
                if (_RemoveSelectedCommand == null)
                {
                    _RemoveSelectedCommand = new RelayCommand((o) =>
                    {
                        // The prompt shows the cached SelectedCount, while DoRemoveSelected
                        // re-reads the selection itself after the user confirms.
                        if (MessageBoxUtils.WPFMessageBox.Show(String.Format(Res_AreYouSureYouWantToDeleteTheSelected + "{0}" + Res_Arbitrage_GeTaoLi, SelectedCount),
                                Res_Remind, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            DoRemoveSelected();
                        };
                    }, (param) =>
                    {
                        // Disabled while a removal is pending, so a second batch cannot start
                        // before the first callback arrives.
                        return !IsInTransaction;
                    });
                }
                return _RemoveSelectedCommand;
            }
        }
        /// <summary>
        /// Removes the selected iterations in one asynchronous request. A snapshot is taken under
        /// the lock, so the lock is not held during the server call. Only the ArbitrageId values
        /// are sent. Success leaves edit mode, which also clears the selection. Failure keeps the
        /// selection and shows the returned error text, so the same batch can be resubmitted.
        /// </summary>
        private void DoRemoveSelected()
        {
            IList<FutureStockArbIterationViewModel> iterations = null;
            lock (IterationListView.SyncObject)
            {
                iterations =
                    IterationListView.Cast<FutureStockArbIterationViewModel>().Where(x => x.IsSelected).ToList();
            }
            if (iterations != null && iterations.Count > 0)
            {
                List<string> arbitrageIds = iterations.Select(x => x.ArbitrageId).ToList();

                // Set before the request is sent, so the batch commands are disabled until the
                // callback clears the flag on either outcome.
                IsInTransaction = true;
                CATSBizManager.GetInstance().GetCatsTrdManager().DeleteFutureStockArbitrage(arbitrageIds, (cb) =>
                {
                    IsInTransaction = false;
                    // A return code of 0 is treated as success; any other code shows the error
                    // text and stays in edit mode.
                    if (cb.nRetCode == 0)
                    {
                        IsEditingIteration = false;
                    }
                    else
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_DeletionFailedPleaseTryAgainLaterNews + "\n{0}", cb.sErrorMsg), Res_Remind, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                });
            }
        }

        private ICommand _CloseSelectedCommand = null;
        /// <summary>
        /// 平仓选中项
        /// </summary>
        public ICommand CloseSelectedCommand
        {
            get
            {
                if (_CloseSelectedCommand == null)
                {
                    _CloseSelectedCommand = new RelayCommand((o) =>
                    {
                        IList<FutureStockArbIterationViewModel> iterations = null;
                        lock (IterationListView.SyncObject)
                        {
                            iterations =
                                IterationListView.Cast<FutureStockArbIterationViewModel>().Where(x => x.IsSelected).ToList();
                        }
                        // An empty selection does nothing. Otherwise the first selected item fixes
                        // the future symbol and tracking symbol that the whole batch must share.
                        if (iterations != null && iterations.Count > 0)
                        {
                            string futureSymbol = iterations[0].FutureSymbol;
                            string tracingSymbol = iterations[0].TrackingSymbol;
                            foreach (FutureStockArbIterationViewModel iteration in iterations)
                            {
                                // One mismatching or non-closable item aborts the whole command
                                // silently, with no dialog and no message.
                                if (iteration.FutureSymbol != futureSymbol || iteration.TrackingSymbol != tracingSymbol)
                                {
                                    return;
                                }
                                if (!iteration.CanClose)
                                {
                                    return;
                                }
                            }

                            // The basket/ETF choice is taken from the first item only. Edit mode
                            // ends only if the dialog reports that a close was actually submitted;
                            // cancelling keeps the selection.
                            if (DoCloseArbitrage(futureSymbol, iterations.Select(x => x.ArbitrageId).ToList(), iterations[0].BasketOrETF))
                            {
                                IsEditingIteration = false;
                            }
                        }

                    }, (param) =>
                    {
                        return !IsInTransaction;
                    });
                }
                return _CloseSelectedCommand;
            }
        }


        private ICommand _ForceCloseSelectedCommand = null;
        /// <summary>
        /// 强制平仓选中项
        /// </summary>
        public ICommand ForceCloseSelectedCommand
        {
            get
            {
                if (_ForceCloseSelectedCommand == null)
                {
                    _ForceCloseSelectedCommand = new RelayCommand((o) =>
                    {
                        IList<FutureStockArbIterationViewModel> iterations = null;
                        lock (IterationListView.SyncObject)
                        {
                            iterations =
                                IterationListView.Cast<FutureStockArbIterationViewModel>().Where(x => x.IsSelected).ToList();
                        }
                        if (iterations != null && iterations.Count > 0)
                        {
                            // For force close the batch must share the future symbol and basket
                            // name of the first selected item, rather than the tracking symbol
                            // used by plain close.
                            string futureSymbol = iterations[0].FutureSymbol;
                            string basketName = iterations[0].BasketName;
                            foreach (FutureStockArbIterationViewModel iteration in iterations)
                            {
                                if (iteration.FutureSymbol != futureSymbol || iteration.BasketName != basketName)
                                {
                                    return;
                                }
                                // Any item without CanForceClose aborts the command with no
                                // feedback.
                                if (!iteration.CanForceClose)
                                {
                                    return;
                                }
                            }

                            // Edit mode ends only when the force-close dialog reports a
                            // submission.
                            if (DoForceCloseArbitrage(futureSymbol, iterations.Select(x => x.ArbitrageId).ToList()))
                            {
                                IsEditingIteration = false;
                            }
                        }

                    }, (param) =>
                    {
                        return !IsInTransaction;
                    });
                }
                return _ForceCloseSelectedCommand;
            }
        }

        private ICommand _ZQSelectedCommand = null;
        /// <summary>
        /// 展期选中项
        /// </summary>
        public ICommand ZQSelectedCommand
        {
            get
            {
                if (_ZQSelectedCommand == null)
                {
                    _ZQSelectedCommand = new RelayCommand((o) =>
                    {
                        IList<FutureStockArbIterationViewModel> iterations = null;
                        lock (IterationListView.SyncObject)
                        {
                            iterations =
                                IterationListView.Cast<FutureStockArbIterationViewModel>().Where(x => x.IsSelected).ToList();
                        }
                        if (iterations != null && iterations.Count > 0)
                        {
                            // Rollover only requires a common future symbol and CanRollover on
                            // every selected item.
                            string futureSymbol = iterations[0].FutureSymbol;
                            foreach (FutureStockArbIterationViewModel iteration in iterations)
                            {
                                if (iteration.FutureSymbol != futureSymbol)
                                {
                                    return;
                                }
                                if (!iteration.CanRollover)
                                {
                                    return;
                                }
                            }

                            // Edit mode ends only when the rollover dialog raised its rollover
                            // event.
                            if (DoZQArbitrage(futureSymbol, iterations.Select(x => x.ArbitrageId).ToList()))
                            {
                                IsEditingIteration = false;
                            }
                        }

                    }, (param) =>
                    {
                        return !IsInTransaction;
                    });
                }
                return _ZQSelectedCommand;
            }
        }

        private ICommand _IterationClickCommand = null;
        public ICommand IterationClickCommand
        {
            get
            {
                if (_IterationClickCommand == null)
                {
                    _IterationClickCommand = new RelayCommand((param) =>
                    {
                        // Clicks toggle selection only in edit mode; outside it, and for a
                        // parameter that is not an iteration, the command does nothing.
                        if (IsEditingIteration)
                        {
                            FutureStockArbIterationViewModel item = param as FutureStockArbIterationViewModel;
                            if (item != null)
                            {
                                SetItemSelection(item, !item.IsSelected);
                            }
                        }
                    });
                }
                return _IterationClickCommand;
            }
        }

        /// <summary>
        /// Changes one item's selection and re-anchors the editable set. Items that are not
        /// currently editable are ignored. When the count becomes 1, the single selected item
        /// becomes the anchor for UpdateIterationEditableByFirstSelected. When it becomes 0,
        /// editability falls back to the plain status rules. At 2 or more nothing is recomputed, so
        /// the set narrowed by the anchor stays in force.
        /// </summary>
        private void SetItemSelection(FutureStockArbIterationViewModel iteration, bool selected)
        {
            if (iteration != null && iteration.IsCurrentEditable)
            {
                iteration.IsSelected = selected;
                UpdateSelectedCount();
                // Example in close mode: selecting A (future F, tracking T) gives a count of 1,
                // and only closable, not-today F/T items stay editable. Selecting a compatible B
                // gives a count of 2 with no change. Deselecting A brings the count back to 1 with
                // B as anchor, and the same F/T set results.
                if (SelectedCount == 1)
                {
                    IList<FutureStockArbIterationViewModel> iterations = null;
                    lock (IterationListView.SyncObject)
                    {
                        // The anchor is looked up again rather than taken from the parameter,
                        // because the parameter may have just been deselected, leaving some other
                        // item as the only selection.
                        iterations =
                            IterationListView.Cast<FutureStockArbIterationViewModel>().Where(x => x.IsSelected).ToList();
                    }
                    UpdateIterationEditableByFirstSelected(iterations[0]);
                }
                else if (SelectedCount == 0)
                {
                    UpdateIterationEditableByStatus();
                }

            }
        }

        private ICommand _SelectGroupItemsCommand = null;
        /// <summary>
        /// 选中组元素命令(联动选中，非联动则忽略)
        /// </summary>
        public ICommand SelectGroupItemsCommand
        {
            get
            {
                if (_SelectGroupItemsCommand == null)
                {
                    _SelectGroupItemsCommand = new RelayCommand((paramer) =>
                    {
                        // Expects a two-element array of a group name string followed by the
                        // group's items; any other shape that still casts to an object array is
                        // ignored. The group name is read but not used.
                        object[] objArray = (object[])paramer;
                        if (objArray != null && objArray.Length == 2
                            && objArray[0] is string && objArray[1] is IEnumerable<object>)
                        {
                            string groupName = (string)objArray[0];
                            IEnumerable<object> groupItemCol = (IEnumerable<object>)objArray[1];

                            try
                            {
                                // Each item goes through SetItemSelection. The first selection in
                                // an empty batch narrows editability, and that deselects any
                                // incompatible items. So later group members that no longer match
                                // fail the IsCurrentEditable check and are skipped.
                                foreach (object obj in groupItemCol)
                                {
                                    FutureStockArbIterationViewModel iteration = obj as FutureStockArbIterationViewModel;
                                    if (iteration != null && iteration.IsCurrentEditable)
                                    {
                                        SetItemSelection(iteration, true);
                                    }
                                }
                                // Final recount after the loop. If an ArgumentException stops the
                                // loop, items already selected stay selected and this recount is
                                // skipped.
                                UpdateSelectedCount();
                            }
                            catch (ArgumentException)
                            {
                                //集合已经改变，不能修改属性
                                return;
                            }
                        }
                    });
                }
                return _SelectGroupItemsCommand;
            }
        }
        private ICommand _UnSelectGroupItemsCommand = null;
        /// <summary>
        /// 反选中组元素命令(联动选中，非联动则忽略)
        /// </summary>
        public ICommand UnSelectGroupItemsCommand
        {
            get
            {
                if (_UnSelectGroupItemsCommand == null)
                {
                    _UnSelectGroupItemsCommand = new RelayCommand((paramer) =>
                    {
                        object[] objArray = (object[])paramer;
                        if (objArray != null && objArray.Length == 2
                            && objArray[0] is string && objArray[1] is IEnumerable<object>)
                        {
                            string groupName = (string)objArray[0];
                            IEnumerable<object> groupItemCol = (IEnumerable<object>)objArray[1];

                            try
                            {
                                // Same pass as the select command, but clearing selection. Once
                                // the count reaches zero inside SetItemSelection, editability is
                                // reset by status for the remaining items.
                                foreach (object obj in groupItemCol)
                                {
                                    FutureStockArbIterationViewModel iteration = obj as FutureStockArbIterationViewModel;
                                    if (iteration != null && iteration.IsCurrentEditable)
                                    {
                                        SetItemSelection(iteration, false);
                                    }
                                }
                                UpdateSelectedCount();
                            }
                            catch (ArgumentException)
                            {
                                //集合已经改变，不能修改属性
                                return;
                            }
                        }
                    });
                }
                return _UnSelectGroupItemsCommand;
            }
        }
        /// <summary>
        /// Counts IsSelected items as enumerated by IterationListView under its lock, then
        /// publishes the total in one SelectedCount assignment.
        /// </summary>
        private void UpdateSelectedCount()
        {
            int count = 0;
            lock (IterationListView.SyncObject)
            {
                foreach (FutureStockArbIterationViewModel iteration in IterationListView.Cast<FutureStockArbIterationViewModel>())
                {
                    if (iteration.IsSelected)
                    {
                        ++count;
                    }
                }
            }
            SelectedCount = count;
        }
        /// <summary>
        /// 根据展开的项目，切换选中项的可编辑性
        /// </summary>
        private void UpdateIterationEditableByFirstSelected(FutureStockArbIterationViewModel firstSelectedIteration)
        {
            // A null anchor leaves all items unchanged. Otherwise a snapshot of the view is taken
            // under the lock, and the items are updated after the lock is released.
            if (firstSelectedIteration == null)
            {
                return;
            }
            IList<FutureStockArbIterationViewModel> iterations = null;
            lock (IterationListView.SyncObject)
            {
                iterations = IterationListView.Cast<FutureStockArbIterationViewModel>().ToList();
            }
            if (iterations == null || iterations.Count == 0)
            {
                return;
            }
            // In removal mode every item is editable and existing selections are kept, since
            // removal places no compatibility rule on the batch.
            if (EditingType == "0")//联动下架
            {
                foreach (FutureStockArbIterationViewModel iteration in iterations)
                {
                    iteration.IsCurrentEditable = true;
                }
            }
            else if (EditingType == "1")//平盘
            {
                string futureSymbol = firstSelectedIteration.FutureSymbol;
                string trackingSymbol = firstSelectedIteration.TrackingSymbol;
                foreach (FutureStockArbIterationViewModel iteration in iterations)
                {
                    // An item stays editable only if it can be closed, was not opened today, and
                    // shares the anchor's future and tracking symbols. Items that fail are also
                    // deselected, so the selection never holds something this mode's rules
                    // exclude.
                    iteration.IsCurrentEditable = iteration.CanClose && !iteration.IsTodayOpen() &&
                                                    iteration.FutureSymbol == futureSymbol && iteration.TrackingSymbol == trackingSymbol;
                    if (!iteration.IsCurrentEditable)
                    {
                        iteration.IsSelected = false;
                    }
                }
            }
            else if (EditingType == "2")//强制平盘
            {
                string futureSymbol = firstSelectedIteration.FutureSymbol;
                string basketName = firstSelectedIteration.BasketName;
                foreach (FutureStockArbIterationViewModel iteration in iterations)
                {
                    // Force-close compatibility uses basket name instead of tracking symbol, and
                    // it also excludes positions opened today.
                    iteration.IsCurrentEditable = iteration.CanForceClose && !iteration.IsTodayOpen() &&
                                                    iteration.FutureSymbol == futureSymbol && iteration.BasketName == basketName;
                    if (!iteration.IsCurrentEditable)
                    {
                        iteration.IsSelected = false;
                    }
                }
            }
            else if (EditingType == "3")//展期
            {
                string futureSymbol = firstSelectedIteration.FutureSymbol;
                foreach (FutureStockArbIterationViewModel iteration in iterations)
                {
                    // Rollover only checks CanRollover and the anchor's future symbol; positions
                    // opened today are not excluded here.
                    iteration.IsCurrentEditable = iteration.CanRollover &&
                                                    iteration.FutureSymbol == futureSymbol;
                    if (!iteration.IsCurrentEditable)
                    {
                        iteration.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 根据当前状态，切换子项是否可用
        /// </summary>
        private void UpdateIterationEditableByStatus(FutureStockArbIterationViewModel item)
        {
            if (item == null)
            {
                return;
            }
            // Per-item status rules with no anchor, used on entering edit mode and when the
            // selection empties. Removal mode makes the item editable and leaves its selection
            // alone. The other modes apply their capability checks, and in close and force-close
            // modes also the opened-today check, deselecting any item that fails. An unknown mode
            // leaves the item untouched.
            if (EditingType == "0")//联动下架
            {
                item.IsCurrentEditable = true;
                return;
            }
            else if (EditingType == "1")//平盘
            {
                item.IsCurrentEditable = item.CanClose && !item.IsTodayOpen();
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (EditingType == "2")//强制平盘
            {
                item.IsCurrentEditable = item.CanForceClose && !item.IsTodayOpen();
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                    return;
                }
            }
            else if (EditingType == "3")//展期
            {
                item.IsCurrentEditable = item.CanRollover;
                if (!item.IsCurrentEditable)
                {
                    item.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// 根据当前状态，切换所有可用项目
        /// </summary>
        private void UpdateIterationEditableByStatus()
        {
            // Snapshots the view under the lock and then applies the per-item status rules to each
            // item outside it; an empty view returns without changes.
            IList<FutureStockArbIterationViewModel> iterations = null;
            lock (IterationListView.SyncObject)
            {
                iterations = IterationListView.Cast<FutureStockArbIterationViewModel>().ToList();
            }
            if (iterations == null || iterations.Count == 0)
            {
                return;
            }
            foreach (FutureStockArbIterationViewModel iter in iterations)
            {
                UpdateIterationEditableByStatus(iter);
            }
        }

        /// <summary>
        /// Shared by the batch close command. Without a future symbol or at least one id it returns
        /// false and no dialog opens. Otherwise it fills a close view model with the ids, the
        /// symbol and the basket/ETF choice, and shows it in a modal window owned by the main
        /// window.
        /// </summary>
        public static bool DoCloseArbitrage(string futureSymbol, List<string> arbitrageIds, bool basketOrEtf)
        {
            if (string.IsNullOrEmpty(futureSymbol)
                || arbitrageIds == null || arbitrageIds.Count == 0)
            {
                return false;
            }
            FutureStockArbCloseViewModel vm = new FutureStockArbCloseViewModel();
            vm.ToCloseArbitrageIds = arbitrageIds;
            vm.FutureParam.Symbol = futureSymbol;
            vm.SelectETFIndex(basketOrEtf);

            Window window = new DefaultWindow
            {
                Title = Res_ClosePosition,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 650,
                Height = 700,
                Content = vm
            };

            bool hasDoClose = false;

            // The dialog's close event marks a submission. This flag is the method's result, so
            // closing the window any other way returns false.
            vm.DoCloseEvent += (o, e) =>
            {
                hasDoClose = true;
            };
            // The view model asks for its window to be closed through this event, which keeps the
            // window out of the view model's hands.
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            // ShowDialog blocks until the window closes, so the flag is final when it is returned.
            window.ShowDialog();
            return hasDoClose;

        }


        /// <summary>
        /// Same pattern as DoCloseArbitrage for force close, without a basket/ETF choice and with a
        /// shorter window; it returns true only if the force-close view model raised its close
        /// event.
        /// </summary>
        public static bool DoForceCloseArbitrage(string futureSymbol, List<string> arbitrageIds)
        {
            if (string.IsNullOrEmpty(futureSymbol)
                || arbitrageIds == null || arbitrageIds.Count == 0)
            {
                return false;
            }
            FutureStockArbForceCloseViewModel vm = new FutureStockArbForceCloseViewModel();
            vm.ToCloseArbitrageIds = arbitrageIds;
            vm.FutureParam.Symbol = futureSymbol;

            Window window = new DefaultWindow
            {
                Title = Res_QiangPing,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 650,
                Height = 620,
                Content = vm
            };

            bool hasDoClose = false;
            vm.DoCloseEvent += (o, e) =>
            {
                hasDoClose = true;
            };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
            return hasDoClose;
        }

        /// <summary>
        /// Same modal pattern for rollover. The selected future symbol is placed in the view
        /// model's near-future parameter, and the result is true only if DoZQEvent fired before the
        /// window closed.
        /// </summary>
        public static bool DoZQArbitrage(string futureSymbol, List<string> arbitrageIds)
        {
            if (string.IsNullOrEmpty(futureSymbol)
                || arbitrageIds == null || arbitrageIds.Count == 0)
            {
                return false;
            }
            FutureStockArbZQViewModel vm = new FutureStockArbZQViewModel();
            vm.ToZQArbitrageIds = arbitrageIds;
            vm.NearFutureParam.Symbol = futureSymbol;

            Window window = new DefaultWindow
            {
                Title = Res_ExhibitionPeriod,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 650,
                Height = 620,
                Content = vm
            };

            bool hasDoZQ = false;
            vm.DoZQEvent += (o, e) =>
            {
                hasDoZQ = true;
            };
            vm.RequestClose += (o, e) =>
            {
                window.Close();
            };
            window.ShowDialog();
            return hasDoZQ;
        }

        /// <summary>
        /// Assigned once in the constructor; its SyncObject is the lock that every enumeration in
        /// this class and the timer tick takes.
        /// </summary>
        public SyncNeedListCollecitonView IterationListView
        {
            get;
            private set;
        }
        public override int LayoutRegionCount
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Order matters here. The adapter's SubArbIteration runs before the list view is
        /// requested, and both InitView and the timer dereference IterationListView, so they must
        /// follow its assignment.
        /// </summary>
        public FutureStockArbIterationCollectionViewModel()
        {
            CATSArbIterationAdapter.SubArbIteration();
            IterationListView = CATSArbIterationAdapter.GetInstance().CreateIterationListView();
            InitView();
            StartRefreshPNLTimer();
        }
        private void InitView()
        {
            // If the view already has any group description, it is left as is, so GroupKey
            // grouping is added at most once per view.
            if (IterationListView.GroupDescriptions.Count > 0)
            {
                return;
            }
            lock (IterationListView.SyncObject)
            {
                // Live grouping and the GroupKey description are applied inside one deferred
                // refresh, under the view's lock.
                using (IterationListView.DeferRefresh())
                {
                    IterationListView.IsLiveGrouping = true;                  
                    IterationListView.GroupDescriptions.Add(new PropertyGroupDescription("GroupKey"));
                }
            }
        }

        /// <summary>
        /// Created on first start and kept afterwards; StopRefreshPNLTimer only disables it, so a
        /// later start re-enables the same instance.
        /// </summary>
        private DispatcherTimer _PNLRefreshTimer = null;
        private void StartRefreshPNLTimer()
        {
            if (_PNLRefreshTimer == null)
            {
                _PNLRefreshTimer = new DispatcherTimer();
                _PNLRefreshTimer.Tick += new EventHandler(_IPNLRefreshTimer_Tick);
                // Ticks once a second on the dispatcher of the thread that created the timer.
                _PNLRefreshTimer.Interval = TimeSpan.FromSeconds(1);
                _PNLRefreshTimer.IsEnabled = true;
                _PNLRefreshTimer.Start();
            }
            else
            {
                _PNLRefreshTimer.IsEnabled = true;
            }
        }
        /// <summary>
        /// Pauses the net-position refresh; NetPositionAmount keeps its last value until the timer
        /// is enabled again.
        /// </summary>
        private void StopRefreshPNLTimer()
        {
            if (_PNLRefreshTimer != null)
            {
                _PNLRefreshTimer.IsEnabled = false;
            }
        }
        /// <summary>
        /// Recomputes NetPositionAmount from a snapshot of the view taken under the lock. The lock
        /// stays held while the sums are computed.
        /// </summary>
        void _IPNLRefreshTimer_Tick(object sender, EventArgs e)
        {
            lock (IterationListView.SyncObject)
            {
                List<FutureStockArbIterationViewModel> iterationList = IterationListView.Cast<FutureStockArbIterationViewModel>().ToList(); ;

                // Null or NaN market values count as 0. Example: stock values 100000 and NaN with
                // future values -98000 and -50000 give 100000 + (-148000) = -48000. An empty list
                // gives 0, not NaN.
                NetPositionAmount = iterationList.Sum(x => x.StockMarketValue != null && !x.StockMarketValue.IsNaN ? x.StockMarketValue.Value : 0.0)
                                  + iterationList.Sum(x => x.FutureMarketValue != null && !x.FutureMarketValue.IsNaN ? x.FutureMarketValue.Value : 0.0);
            }
        }
    }
}
