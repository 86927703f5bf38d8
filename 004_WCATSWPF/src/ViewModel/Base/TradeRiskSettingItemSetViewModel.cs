/*
 * Defines a selectable wrapper for trade risk setting items and the dialog view model that edits a
 * list of them. The list is wrapped in a collection view and shared with a nested selection
 * manager, together with a lock created in the constructor. That manager confirms removal with the
 * user and raises RemoveEvent, and the view model then deletes those items. Removing or clearing
 * marks the dialog changed, and ConfirmCommand raises ConfirmEvent and then closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Base
{
    /// <summary>
    /// Adds selection and per-item editability to TradeRiskSettingItem so the selection manager can
    /// work with it through ISelectableItem. Both properties notify only when the value actually
    /// changes.
    /// </summary>
    public class TradeRiskSettingItemEx : TradeRiskSettingItem, ISelectableItem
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
        /// Defaults to true, so items are editable until set otherwise.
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

    public class TradeRiskSettingItemSetViewModel : CloseableViewModel
    {
        /// <summary>
        /// Dirty flag; this class only ever sets it to true, on removal or clear.
        /// </summary>
        private bool _HasChange;
        public bool HasChange
        {
            get { return _HasChange; }
            // Raising the change and calling InvalidateRequerySuggested makes WPF re-evaluate
            // CanExecute on bound commands whenever the flag flips.
            protected set
            {
                if (_HasChange != value)
                {
                    _HasChange = value;
                    OnPropertyChanged(nameof(HasChange));
                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                }
            }
        }
        public TradeRiskSettingItemsSelectionManager SelectionManager { get; set; }
        /// <summary>
        /// The setter is public, but the selection manager's view is built from the instance
        /// present at construction. Assigning a new collection later does not change what that view
        /// wraps.
        /// </summary>
        public ObservableCollection<TradeRiskSettingItemEx> TradeRiskSettingItemList { get; set; } = new ObservableCollection<TradeRiskSettingItemEx>();
        public TradeRiskSettingItemSetViewModel()
        {
            // One lock object is shared by the view and the manager.
            object syncLock = new object();
            this.SelectionManager = new TradeRiskSettingItemsSelectionManager(SyncNeedListCollecitonView.SafeCreateView(TradeRiskSettingItemList, syncLock), syncLock);
            this.SelectionManager.RemoveEvent += new Action<IList<TradeRiskSettingItemEx>>(this.SelectionManager_RemoveEvent);
        }

        /// <summary>
        /// Null or empty input returns without marking a change. Otherwise every passed item is
        /// removed from the list.
        /// </summary>
        private void SelectionManager_RemoveEvent(IList<TradeRiskSettingItemEx> items)
        {
            if (items == null || items.Count == 0)
                return;
            this.TradeRiskSettingItemList.RemoveAll(x => items.Contains(x));
            HasChange = true;
        }

        public class TradeRiskSettingItemsSelectionManager : ItemsSelectionManager
        {
            public TradeRiskSettingItemsSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock)
            {
            }
            public event Action<IList<TradeRiskSettingItemEx>> RemoveEvent;
            private ICommand _RemoveSelectedCommand;
            public ICommand RemoveSelectedCommand
            {
                get
                {
                    if (_RemoveSelectedCommand == null)
                    {
                        // Runs only while the inherited IsEditingIteration is true. A Yes answer
                        // hands the selected items to RemoveEvent and then resets the flag; a No
                        // answer changes nothing.
                        _RemoveSelectedCommand = new RelayCommand(o =>
                        {
                            if (!IsEditingIteration)
                            {
                                return;
                            }
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_AreYouSureYouWantToDeleteTheSelected + "{0}" + Res_Term, SelectedCount), Res_Remind, MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                RemoveEvent?.Invoke(GetSelectedItems<TradeRiskSettingItemEx>());
                                IsEditingIteration = false;
                            }
                        });
                    }
                    return this._RemoveSelectedCommand;
                }
            }
        }

        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (this._ConfirmCommand == null)
                {
                    // PrevConfirm always returns true here, so executing this raises ConfirmEvent
                    // and then closes through the inherited CloseCommand. CanExecute is always
                    // true.
                    this._ConfirmCommand = new RelayCommand(param =>
                    {
                        if (PrevConfirm())
                        {
                            ConfirmEvent?.Invoke(this, new EventArgs());
                            this.CloseCommand.Execute(null);
                        }
                    }, param => true);
                }
                return this._ConfirmCommand;
            }
        }

        protected bool PrevConfirm()
        {
            return true;
        }

        public event EventHandler ConfirmEvent;

        private ICommand _ClearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (this._ClearCommand == null)
                {
                    this._ClearCommand = new RelayCommand(param =>
                    {
                        // Marks a change even when the list was already empty.
                        HasChange = true;
                        TradeRiskSettingItemList.Clear();
                    });
                }
                return this._ClearCommand;
            }
        }
    }
}
