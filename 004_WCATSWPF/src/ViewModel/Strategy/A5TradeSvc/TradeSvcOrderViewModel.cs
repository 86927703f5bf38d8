/*
 * Presents the order list for this strategy view, filtered by order status. The status list offers
 * an all-statuses entry, numeric status codes as strings, and a combined entry. Choosing one
 * queues RefreshView on the UI dispatcher. RefreshView swaps in a fresh
 * OrderUpdateCollectionViewModelEx that uses FilterEx as its predicate and carries over the old
 * collection's two display flags. FilterEx defers to OrderStatusFilter, which reads SelectedStatus
 * at the time of each call.
 */
using System;
using System.Collections.Generic;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcOrderViewModel : CloseableViewModel
    {
        #region public fields

        OrderUpdateCollectionViewModelEx _OrderCollection;
        public OrderUpdateCollectionViewModelEx OrderCollection
        {
            get { return _OrderCollection; }
            private set 
            {
                if (_OrderCollection != value)
                {
                    _OrderCollection = value;
                    OnPropertyChanged("OrderCollection");
                }
            }
        }

        /// <summary>
        /// These sentinel values are compared by OrderStatusFilter; they are non-numeric text, so
        /// they cannot equal the decimal string of any status code.
        /// </summary>
        private static string _Status_All
        {
            get { return "Res_AllStatus"; }
        }

        private static string _Status_NewAndPartialFilled
        {
            get { return "已报和部成"; }
        }

        string[] _StatusList;
        public string[] StatusList
        {
            get { return _StatusList; }
            private set
            {
                if (_StatusList != value)
                {
                    _StatusList = value;
                    OnPropertyChanged("StatusList");
                }
            }
        }
        string _SelectedStatus;
        public string SelectedStatus
        {
            get { return _SelectedStatus; }
            set
            {
                // Assigning null updates the field and notifies, but it neither refreshes the list
                // nor overwrites LastSelectedStatus, so the previous choice survives when a
                // binding clears the selection.
                if (_SelectedStatus != value)
                {
                    _SelectedStatus = value;
                    OnPropertyChanged("SelectedStatus");
                    if (value != null)
                    {
                        // BeginInvoke runs the rebuild after this setter returns, so the new
                        // collection's filter sees the SelectedStatus that has already been
                        // stored.
                        App.Current.Dispatcher.BeginInvoke(new Action(() => RefreshView()));
                        LastSelectedStatus = value;
                    }
                }
            }
        }
        string _LastSelectedStatus;
        public string LastSelectedStatus
        {
            get { return _LastSelectedStatus; }
            set
            {
                if (_LastSelectedStatus != value)
                {
                    _LastSelectedStatus = value;
                    OnPropertyChanged("LastSelectedStatus");
                }
            }
        }
        #endregion
        /// <summary>
        /// With SelectedStatus "3", status 3 formats as "3" and passes while status 2 fails. The
        /// combined entry passes only New and PartialFilled. Any other text matches no integer and
        /// hides every order.
        /// </summary>
        protected bool OrderStatusFilter(int status)
        {
            if (SelectedStatus == _Status_All)
                return true;
            else if (SelectedStatus == _Status_NewAndPartialFilled)
            {
                return (status == (int)Const.OrderStatus.New || status == (int)Const.OrderStatus.PartialFilled);
            }
            else
                return status.ToString("D") == SelectedStatus;
        }
        private bool FilterEx(OrderUpdateViewModel order)
        {
            return OrderStatusFilter(order.Status);
        }

        /// <summary>
        /// The constructor replaces this empty initial list with the items from the trade-service
        /// adapter.
        /// </summary>
        private List<OrderTradeSvcControlParamRspItem> _TradeSvcControlItems = new List<OrderTradeSvcControlParamRspItem>();
        #region ctor
        public TradeSvcOrderViewModel()
        {
            _TradeSvcControlItems = CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();

            // The list order is: all statuses, "0", "1", the combined entry, then "2" through "5".
            // The numeric entries match order.Status by its exact decimal text.
            StatusList = new[]
            {
                _Status_All,
                (0.ToString("D")),
                (1.ToString("D")),
                (_Status_NewAndPartialFilled),
                (2.ToString("D")),
                (3.ToString("D")),
                (4.ToString("D")),
                (5.ToString("D")),
            };
            // Setting the backing field skips the setter's queued refresh and its
            // LastSelectedStatus update; the single initial refresh is queued on the next line
            // instead.
            this._SelectedStatus = _Status_All;
            App.Current.Dispatcher.BeginInvoke(new Action(() => RefreshView()));
        }
        #endregion

        TradeOrderFilter CATSFilter { get; set; }

        /// <summary>
        /// Each call builds a new collection rather than re-filtering the current one, so a filter
        /// change takes effect by replacing the bound OrderCollection.
        /// </summary>
        private void RefreshView()
        {
            var oldCollection = this.OrderCollection;
            if (this.OrderCollection != null)
            {
                var isShowingCorrTypeAndId = this.OrderCollection.IsShowingCorrTypeAndId;
            }
            if (this.OrderCollection != null)
            {
                var isShowingCatsAcct = this.OrderCollection.IsShowingCatsAcct;
            }

            var newCollection = new OrderUpdateCollectionViewModelEx(FilterEx);
            // On the first call there is no old collection, so the new one keeps its default
            // flags; after that, the flags from the previous collection are copied across.
            if (oldCollection != null)
            {
                newCollection.IsShowingCorrTypeAndId = oldCollection.IsShowingCorrTypeAndId;
                newCollection.IsShowingCatsAcct = oldCollection.IsShowingCatsAcct;
            }
            this.OrderCollection = newCollection;
        }
    }
}
