/*
 * One side of an order queue with its price. The quantity pairs sit in an observable collection
 * guarded by SyncObject and exposed through QtyView, and UpdateQtys replaces them all at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Analysis
{
    /// <summary>
    /// a single order queue(for a single order item) contains quantity queue
    /// </summary>
    public class OrderQueueViewModel : BindableBase
    {
        #region Public Properties
        public String SymbolFull { get; set; }
        public DateTime Time { get; set; }

        public bool IsBidQueue { get; set; }

        /// <summary>
        /// NaN marks that no price is set yet; because NaN never equals itself, assigning NaN again
        /// still raises PropertyChanged.
        /// </summary>
        private double _Price = double.NaN;
        public double Price
        {
            get { return _Price; }
            set
            {
                if (_Price != value)
                {
                    _Price = value;
                    OnPropertyChanged("Price");
                }
            }
        }

        private object SyncObject { get; set; } = new object();
        
        private ObservableCollection<Tuple<Int32, Int32>> QtyQueue { get; set; } = new ObservableCollection<Tuple<int, int>>();

        public ICollectionView QtyView { get; private set; }
        #endregion


        #region Ctor
        public OrderQueueViewModel(String symbolFull)
        {
            SymbolFull = symbolFull ?? string.Empty;
            // The view is created over QtyQueue with the same lock object that UpdateQtys takes.
            QtyView = SyncNeedListCollecitonView.SafeCreateView(QtyQueue, SyncObject);
        }
        #endregion

        public void UpdateQtys(List<Tuple<Int32, Int32>> qtys)
        {
            lock (SyncObject)
            {
                // The whole queue is cleared and refilled under the lock; a null list leaves it
                // empty.
                QtyQueue.Clear();

                if (qtys != null)
                {
                    QtyQueue.AddRange(qtys);
                }
            }
        }
    }
}
