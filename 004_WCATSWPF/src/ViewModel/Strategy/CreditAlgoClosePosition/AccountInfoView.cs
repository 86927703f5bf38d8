/*
 * Wraps a list in a synchronized collection view, and gives that view an ItemsSelectionManager and
 * property-change notification. Because the constructor is protected, outside code builds the view
 * through CreateAccountInfoView. That factory calls EnableEnableCollectionSynchronization on the
 * same list and lock before it constructs the view. Callers then call InitSelectionManager, which
 * attaches a manager built on this view and its SyncObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace WCATSWPF.ViewModel.Strategy.CreditAlgoClosePosition
{
    public class AccountInfoView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises one notification per name, in order, and an empty array raises none. A call with
        /// a single string binds to the overload above, so this one runs only for two or more names
        /// or an explicit array.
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

        protected AccountInfoView(IList list, Object syncObject)
            : base(list, syncObject)
        {
        }
        /// <summary>
        /// 选择管理器
        /// </summary>
        public ItemsSelectionManager SelectionManager
        {
            get => _SelectionManager;
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    OnPropertyChanged("SelectionManager");
                }
            }
        }

        public static AccountInfoView CreateAccountInfoView(IList list, Object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);

            return new AccountInfoView(list, syncObject);
        }

        public void InitSelectionManager()
        {
            SelectionManager = new ItemsSelectionManager(this, SyncObject);
        }
    }

}
