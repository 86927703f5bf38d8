/*
 * Backs an editing dialog for a list of CustomItemEx entries. The entries live in the observable
 * CustomList, which is wrapped in a collection view and handed to a nested selection manager
 * together with a lock object created in the constructor. Removing selected rows is a two-step
 * hand-off: the manager asks the user, then raises RemoveEvent, and this view model deletes the
 * matching items from CustomList. Removal, clearing and the edit command all set HasChange.
 * ConfirmCommand runs the PrevConfirm hook, raises ConfirmEvent and then closes the dialog.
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
    public class SetCustomListViewModel : CloseableViewModel
    {
        /// <summary>
        /// Dirty flag for the dialog; code in this class only ever sets it to true and never resets
        /// it.
        /// </summary>
        private bool _HasChange;
        public bool HasChange
        {
            get => this._HasChange;
            // The setter is protected, so only this class and subclasses can mark changes.
            // InvalidateRequerySuggested makes WPF re-evaluate CanExecute on bound commands, so
            // bindings that depend on this flag update when it flips.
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

        public CustomItemsSelectionManager SelectionManager { get; set; }
        public ObservableCollection<CustomItemEx> CustomList { get; private set; } = new ObservableCollection<CustomItemEx>();

        public SetCustomListViewModel()
        {
            // The same lock object goes to both the view factory and the manager, so both use one
            // lock for this collection.
            object syncLock = new object();
            this.SelectionManager = new CustomItemsSelectionManager(SyncNeedListCollecitonView.SafeCreateView(CustomList, syncLock), syncLock);
            // Wiring this handler is what lets the manager's remove command change CustomList,
            // because the manager never touches the collection itself.
            this.SelectionManager.RemoveEvent += new Action<IList<CustomItemEx>>(this.SelectionManager_RemoveEvent);
        }

        /// <summary>
        /// Null or empty input returns early, so HasChange is not set when nothing was chosen.
        /// Otherwise every item contained in the passed list is removed and the dialog is marked
        /// changed.
        /// </summary>
        private void SelectionManager_RemoveEvent(IList<CustomItemEx> items)
        {
            if (items == null || items.Count == 0)
                return;
            this.CustomList.RemoveAll(x => items.Contains(x));
            HasChange = true;
        }

        /// <summary>
        /// 白名单条目
        /// </summary>
        public class CustomItemEx : WhiteItem, ISelectableItem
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
            /// Starts as true, so new items are editable unless something turns this off.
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

            private string _customName = string.Empty;
            public string CustomName
            {
                get { return _customName; }
                set
                {
                    if (_customName != value)
                    {
                        _customName = value;
                        OnPropertyChanged(nameof(CustomName));
                    }
                }
            }
        }

        /// <summary>
        /// Its only addition is the confirm-then-remove command. It reports the chosen items
        /// through RemoveEvent instead of deleting them itself.
        /// </summary>
        public class CustomItemsSelectionManager : ItemsSelectionManager
        {
            public CustomItemsSelectionManager(CollectionView itemsView, object syncLock) : base(itemsView, syncLock) { }

            public event Action<IList<CustomItemEx>> RemoveEvent;
            private ICommand _RemoveSelectedCommand;
            public ICommand RemoveSelectedCommand
            {
                get
                {
                    if (_RemoveSelectedCommand == null)
                    {
                        _RemoveSelectedCommand = new RelayCommand(o =>
                        {
                            // Does nothing unless the inherited IsEditingIteration flag is set.
                            // After a confirmed removal the flag is reset to false, so a second
                            // execution needs it set again.
                            if (!IsEditingIteration)
                            {
                                return;
                            }
                            // The prompt embeds SelectedCount. Answering No leaves the selection
                            // and the flag unchanged.
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(Res_AreYouSureYouWantToDeleteTheSelected + "{0}" + Res_Term, SelectedCount), Res_Remind, MessageBoxButton.YesNo, MessageBoxImage.Question, true) == MessageBoxResult.Yes)
                            {
                                RemoveEvent?.Invoke(GetSelectedItems<CustomItemEx>());
                                IsEditingIteration = false;
                            }
                        });
                    }
                    return this._RemoveSelectedCommand;
                }
            }
        }

        /// <summary>
        /// Created on first access and cached. Executing it only marks the dialog changed; it never
        /// edits the list.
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

        /// <summary>
        /// Hook for subclasses to veto confirmation. Returning false skips both ConfirmEvent and
        /// closing.
        /// </summary>
        protected virtual bool PrevConfirm()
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
                    // ConfirmEvent subscribers run before CloseCommand, so they see the list as
                    // edited. CanExecute is always true, even when HasChange is false.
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

        private ICommand _ClearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (this._ClearCommand == null)
                {
                    this._ClearCommand = new RelayCommand(param =>
                    {
                        // HasChange is set even if CustomList was already empty.
                        HasChange = true;
                        CustomList.Clear();
                    });
                }
                return this._ClearCommand;
            }
        }
    }
}
