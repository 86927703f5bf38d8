/*
 * A collection view over an item list and its sync object that also raises property-change
 * notifications and can carry an ItemsSelectionManager. Instances are made through
 * CreateStockFundView, which enables collection synchronization on the list first.
 * InitSelectionManager then attaches a selection manager bound to this view and the same sync
 * object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    /// <summary>
    /// 此类被理解成 ViewModels List。
    /// </summary>
    public class StockFundView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager = null;


        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Raises one notification per name, in order; a null array throws ArgumentNullException.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");

            foreach (string item in propertyNames)
                this.OnPropertyChanged(item);
        }

        /// <summary>
        /// Protected, so outside code goes through CreateStockFundView.
        /// </summary>
        protected StockFundView(System.Collections.IList list, object syncObject) : base(list, syncObject) { }

        public ItemsSelectionManager SelectionManager
        {
            get { return _SelectionManager; }
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    OnPropertyChanged("SelectionManager");
                }
            }
        }

        /// <summary>
        /// Synchronization is enabled on the list with the same sync object before the view is
        /// built around it.
        /// </summary>
        public static StockFundView CreateStockFundView(System.Collections.IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);

            return new StockFundView(list, syncObject);
        }

        /// <summary>
        /// SelectionManager stays null until this is called, and the change notification fires only
        /// when the new manager differs from the old one.
        /// </summary>
        public void InitSelectionManager()
        {
            SelectionManager = new ItemsSelectionManager(this, this.SyncObject);
        }
    }
}
