/*
 * Wraps a list that is shared across threads in a collection view that raises property-change
 * notifications and carries a selection manager. Instances come only from CreateAccountInfoView,
 * since the constructor is protected; it hands the list and lock object to the base class's
 * EnableEnableCollectionSynchronization before building the view. InitSelectionManager must be
 * called afterwards to attach an ItemsSelectionManager over this view and the same SyncObject;
 * until then SelectionManager is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition
{
    public class AccountInfoView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager;
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot cause a null dereference.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Raises one notification per name, in array order; a null array throws, while a null
        /// entry is passed on as-is.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }

            foreach (var propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }
        }

        protected AccountInfoView(IList list, object syncObject) : base(list,syncObject)
        {

        }
        
        public ItemsSelectionManager SelectionManager
        {
            get { return _SelectionManager; }
            set
            {
                // Compared by reference, so assigning the same manager instance again raises
                // nothing.
                if (!object.ReferenceEquals(_SelectionManager, value))
                {
                    _SelectionManager = value;
                    this.OnPropertyChanged("SelectionManager");
                }
            }
        }
        
        public static AccountInfoView CreateAccountInfoView(IList list, object syncObject)
        {
            SyncNeedListCollecitonView.EnableEnableCollectionSynchronization(list, syncObject);
            return new AccountInfoView(list, syncObject);
        }
        public void InitSelectionManager()
        {
            SelectionManager = new ItemsSelectionManager(this, SyncObject);
        }


    }
}
