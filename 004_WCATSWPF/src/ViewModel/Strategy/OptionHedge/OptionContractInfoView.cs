/*
 * Wraps a list that is shared between threads in a collection view and reports changes to its
 * SelectionManager. The constructor is protected, so CreateContractInfoView is the way to build
 * one. It first registers the list and its lock object for collection synchronization and then
 * builds the view. SelectionManager stays null until InitSelectionManager is called, which creates
 * an ItemsSelectionManager over this view using the same SyncObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
   public class OptionContractInfoView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot lead to invoking null.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected OptionContractInfoView(IList list, object syncObject) : base(list, syncObject)
        {
        }

        public ItemsSelectionManager SelectionManager
        { 
            get { return _SelectionManager; }
            set
            {
                // Raises the notification only when a different instance is assigned; assigning
                // the current one again is silent.
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    this.OnPropertyChanged(nameof(SelectionManager));
                }
            }
        }

        /// <summary>
        /// Synchronization is enabled on the list before the view exists, so the view is built over
        /// a list that is already registered with its lock object.
        /// </summary>
        public static OptionContractInfoView CreateContractInfoView(IList list, object syncObject)
        {
            SyncNeedListCollecitonView.EnableEnableCollectionSynchronization(list, syncObject);
            var iv = new OptionContractInfoView(list, syncObject);

            return iv;
        }

        /// <summary>
        /// Call after construction; until then SelectionManager is null. Each call replaces the
        /// manager with a new one, and that replacement raises PropertyChanged.
        /// </summary>
        public void InitSelectionManager()
        {
           this.SelectionManager =  new ItemsSelectionManager(this, this.SyncObject);
        }
   }
}
