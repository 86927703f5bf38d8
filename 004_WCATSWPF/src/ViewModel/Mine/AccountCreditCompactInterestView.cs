/*
 * A synchronized collection view for credit compact interest rows that also exposes a selection
 * manager and a target description for binding. Instances come from CreateCompactView, which
 * enables collection synchronization on the list with the given lock before building the view.
 * Both properties raise PropertyChanged only when the value actually changes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountCreditCompactInterestView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected AccountCreditCompactInterestView(IList list, object syncObject) : base(list, syncObject)
        {
        }

        /// <summary>
        /// The constructor is protected, so this factory is how callers get a view whose list has
        /// synchronization enabled.
        /// </summary>
        public static AccountCreditCompactInterestView CreateCompactView(IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);

            AccountCreditCompactInterestView rlt = new AccountCreditCompactInterestView(list, syncObject);
            return rlt;
        }

        protected ItemsSelectionManager _SelectionManager;

        public ItemsSelectionManager SelectionManager
        {
            get { return _SelectionManager; }
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("SelectionManager"));
                }
            }
        }

        /// <summary>
        /// SelectionManager stays null until this is called; the new manager works on this view
        /// under the same lock object.
        /// </summary>
        public void InitSelectionManager()
        {
            this.SelectionManager = new ItemsSelectionManager(this, this.SyncObject);
        }

        protected string _targetDesc = String.Empty;

        /// <summary>
        /// Setting an equal string raises no notification; the field starts as an empty string.
        /// </summary>
        public string TargetDesc
        {
            get { return _targetDesc; }
            set
            {
                if (_targetDesc != value)
                {
                    _targetDesc = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("TargetDesc"));
                }
            }
        }
    }
}
