/*
 * Extends the synchronized collection view with property change notification and an optional
 * ItemsSelectionManager. The constructor is protected, so instances come from CreateStockFundView,
 * which first enables collection synchronization on the list with the lock object.
 * SelectionManager stays null until InitSelectionManager builds one over this view and SyncObject.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class StockFundView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager;

        /// <summary>
        /// Applies NonSerialized to the event's backing field, so subscribers are excluded from
        /// serialization.
        /// </summary>
        [field: NonSerialized]

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            propertyChanged?.Invoke(this,
                new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Throws for a null array and otherwise raises one event per name, in order.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            foreach (string propertyName in propertyNames)
                OnPropertyChanged(propertyName);
        }

        protected StockFundView(IList list, object syncObject) : base(list, syncObject)
        {
        }

        public ItemsSelectionManager SelectionManager
        {
            get
            {
                return _SelectionManager;
            }
            set
            {
                if (!ReferenceEquals(_SelectionManager, value))
                {
                    _SelectionManager = value;
                    OnPropertyChanged("SelectionManager");
                }
            }
        }

        /// <summary>
        /// The new modifier hides a base static factory of the same name, so calls through this
        /// type return a StockFundView.
        /// </summary>
        public static new StockFundView CreateStockFundView(IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);

            return new StockFundView(list, syncObject);
        }
        public void InitSelectionManager()
        {
            // Replaces any existing manager, and the setter raises SelectionManager because the
            // new instance is a different reference.
            SelectionManager = new ItemsSelectionManager(this, SyncObject);
        }
    }
}
