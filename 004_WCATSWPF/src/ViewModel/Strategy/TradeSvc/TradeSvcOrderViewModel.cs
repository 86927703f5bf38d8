/*
 * Supplies a status-filtered order list for the trade-service view. The constructor loads the
 * control items, builds the status choices, and hands FilterEx to the order collection as its
 * predicate. For each order, FilterEx first writes the account name from the matching control item
 * onto the order, then tests the order's status against SelectedStatus. Changing SelectedStatus
 * queues a refresh on the UI dispatcher so the collection reapplies the filter.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc
{
    public class TradeSvcOrderViewModel : CloseableViewModel
    {
        #region Data

        /// <summary>
        /// Filled in the constructor; FilterEx searches it to attach account names to orders.
        /// </summary>
        private List<OrderTradeSvcControlParamRspItem> _TradeSvcControlItems = new();
        private Mine.OrderUpdateCollectionViewModelEx _OrderCollection;
        public Mine.OrderUpdateCollectionViewModelEx OrderCollection
        {
            get { return _OrderCollection; }
            private set
            {
                if (!object.ReferenceEquals(_OrderCollection, value))
                {
                    _OrderCollection = value;
                    OnPropertyChanged(nameof(OrderCollection));
                }
            }
        }


        #region Status

        /// <summary>
        /// These are the only two non-numeric entries of StatusList. Every other entry is the
        /// decimal text of an order-status value, which OrderStatusFilter compares with
        /// status.ToString().
        /// </summary>
        private static string _Status_All => "Res_AllStatus";
        private static string _Status_NewAndPartialFilled => @"已报和部成";

        private string[] _StatusList = null;
        public string[] StatusList
        {
            get { return _StatusList; }
            private set
            {
                if (_StatusList != value)
                {
                    _StatusList = value;
                    OnPropertyChanged(nameof(StatusList));
                }
            }
        }

        private string _SelectedStatus;
        public string SelectedStatus
        {
            get { return _SelectedStatus; }
            set
            {
                if (_SelectedStatus != value)
                {
                    _SelectedStatus = value;
                    OnPropertyChanged(nameof(SelectedStatus));
                    if (value != null)
                    {
                        // BeginInvoke queues the refresh, so the setter returns before the
                        // collection re-filters. A null selection neither refreshes nor overwrites
                        // LastSelectedStatus.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() => RefreshView());
                        LastSelectedStatus = value;
                    }
                }
            }
        }

        private string _LastSelectedStatus;
        public string LastSelectedStatus
        {
            get { return _LastSelectedStatus; }
            set
            {
                if (_LastSelectedStatus != value)
                {
                    _LastSelectedStatus = value;
                    OnPropertyChanged(nameof(LastSelectedStatus));
                }
            }
        }

        /// <summary>
        /// The all-status entry and the combined new/partially-filled entry are checked first. Any
        /// other selection matches only when the decimal text of status equals it exactly; for
        /// example, a selection of "5" accepts status 5 and nothing else.
        /// </summary>
        protected bool OrderStatusFilter(int status)
        {
            if (SelectedStatus == _Status_All)
            {
                return true;
            }

            if (SelectedStatus == _Status_NewAndPartialFilled)
            {
                return status == (int)CATSBizManager_CSharp.enumOrderStatus.OS_New || status == (int)CATSBizManager_CSharp.enumOrderStatus.OS_PartFilled;
            }

            return status.ToString() == SelectedStatus;
        }

        #endregion
        #endregion
        #region New
        public TradeSvcOrderViewModel()
        {
            _TradeSvcControlItems = CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
            // Each status is cast to byte before concatenation, so the entry is its numeric text
            // rather than the enum name. This matches the status.ToString() comparison in
            // OrderStatusFilter.
            StatusList = new string[] { _Status_All, (byte)CATSBizManager_CSharp.enumOrderStatus.OS_New + "", (byte)CATSBizManager_CSharp.enumOrderStatus.OS_PartFilled + "", _Status_NewAndPartialFilled, (byte)CATSBizManager_CSharp.enumOrderStatus.OS_FilledInAll + "", (byte)CATSBizManager_CSharp.enumOrderStatus.OS_Canceled + "", (byte)CATSBizManager_CSharp.enumOrderStatus.OS_Rejected + "", (byte)CATSBizManager_CSharp.enumOrderStatus.OS_Expired + "" };
            // Assigning the field directly bypasses the setter, so no refresh is queued here. The
            // explicit BeginInvoke below performs the first refresh.
            _SelectedStatus = _Status_All;

            // OrderCollection has to exist before the queued RefreshView runs, because RefreshView
            // dereferences it.
            OrderCollection = new Mine.OrderUpdateCollectionViewModelEx(FilterEx);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() => RefreshView());
        }

        #endregion
        #region Private Properties

        private Mine.TradeOrderFilter CATSFilter { get; set; } = null;
        #endregion
        #region Private Functions

        private void RefreshView()
        {
            OrderCollection.RefreshView();
        }

        private bool FilterEx(ViewModel.Trade.OrderUpdateViewModel order)
        {
            // Takes the first control item whose account type and account match and whose name is
            // not blank. With no match, the order's AcctName becomes an empty string. The name is
            // rewritten on every filter pass.
            var item = _TradeSvcControlItems.FirstOrDefault(x => x.accttype == order.AcctType && x.acct == order.Acct && !x.acctname.IsNullOrEmptyOrWhiteSpace());
            order.AcctName = item?.acctname ?? string.Empty;

            return OrderStatusFilter(order.Status);
        }
        #endregion
    }
}
