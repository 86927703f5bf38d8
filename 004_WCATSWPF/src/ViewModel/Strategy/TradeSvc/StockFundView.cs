/*
 * Wraps a list shared across threads as a collection view, adding property change notification and
 * an optional ItemsSelectionManager. Outside subclasses, instances come from CreateStockFundView,
 * which first enables collection synchronization on the list with the given lock object.
 * InitSelectionManager must be called afterwards to attach a selection manager.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class StockFundView : SyncNeedListCollecitonView, INotifyPropertyChanged
    {
        protected ItemsSelectionManager _SelectionManager;

        //在某个属性发生更改时触发，并通知其他代码属性值已改变。

        #region PropertyChanged事件处理程序逻辑
        [field: NonSerialized]//表示字段不可序列化
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises one notification per name, in array order. A null array throws; an empty one
        /// raises nothing.
        /// </summary>
        protected void OnPropertyChanged(params string[] propertyNames)
        {
            if (propertyNames == null)
            {
                throw new ArgumentNullException(nameof(propertyNames));
            }
            foreach (var p in propertyNames)
                OnPropertyChanged(p);
        }
        #endregion

        protected StockFundView(IList list, object syncObject) : base(list, syncObject)
        {

        }

        public ItemsSelectionManager SelectionManager
        {
            get => _SelectionManager;
            set
            {
                if (_SelectionManager != value)
                {
                    _SelectionManager = value;
                    OnPropertyChanged(nameof(SelectionManager));
                }
            }
        }

        public static StockFundView CreateStockFundView(IList list, object syncObject)
        {
            EnableEnableCollectionSynchronization(list, syncObject);
            return new StockFundView(list, syncObject);
        }

        public void InitSelectionManager()
        {
            // Builds the manager over this view and its lock object, replaces any earlier one, and
            // raises SelectionManager's notification.
            SelectionManager = new ItemsSelectionManager(this, SyncObject);
        }
    }
}
