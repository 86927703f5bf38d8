/*
 * Extends the trade order-update collection with display flags for the order grid and limits
 * cancellation to one algo correlation id. The constructor reads three values from the basic
 * settings and registers a handler with GlobalEventCenter; the handler reapplies the same three
 * values whenever a setting event fires. The extra account column is shown only when the
 * sub-account option is on and the account info reports a debug version.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using MessageBoxUtils;
using CATSBizManager_CSharp;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class OrderUpdateCollectionViewModelEx : WCATSWPF.ViewModel.Trade.OrderUpdateCollectionViewModel
    {
        /// <summary>
        /// When non-empty, DoCancelOrders cancels only orders whose CorrId equals this value; null
        /// or empty cancels every order passed in.
        /// </summary>
        private String _SelectedAlgoCorrId;

        /// <summary>
        /// This flag and the three below start false and are not set by this class's constructor or
        /// setting handler.
        /// </summary>
        private bool _IsShowingOrderParam;

        private bool _IsShowingFutureOrders;

        private bool _IsShowingCorrTypeAndId;

        private bool _IsShowingCatsAcct;

        private bool _IsShowingExtAcct;

        /// <summary>
        /// Kept as a field so the exact delegate instance passed to RegisterSettingEvent can be
        /// referred to again.
        /// </summary>
        private EventHandler _SettingChangedHandler;



        public String SelectedAlgoCorrId
        {
            get { return _SelectedAlgoCorrId; }
            set 
            {
                if (_SelectedAlgoCorrId != value)
                {
                    _SelectedAlgoCorrId = value;
                    OnPropertyChanged("SelectedAlgoCorrId");
                }
            }
        }

        public bool IsShowingOrderParam 
        {
            get { return _IsShowingOrderParam; }
            set
            {
                if (_IsShowingOrderParam != value)
                {
                    _IsShowingOrderParam = value;
                    OnPropertyChanged("IsShowingOrderParam");
                }
            }
        }

        public bool IsShowingFutureOrders
        {
            get { return _IsShowingFutureOrders; }
            set
            {
                if (_IsShowingFutureOrders != value)
                {
                    _IsShowingFutureOrders = value;
                    OnPropertyChanged("IsShowingFutureOrders");
                }
            }
        }

        public bool IsShowingCorrTypeAndId
        {
            get { return _IsShowingCorrTypeAndId; }
            set
            {
                if (_IsShowingCorrTypeAndId != value)
                {
                    _IsShowingCorrTypeAndId = value;
                    OnPropertyChanged("IsShowingCorrTypeAndId");
                }
            }
        }

        public bool IsShowingCatsAcct
        {
            get { return _IsShowingCatsAcct; }
            set
            {
                if (_IsShowingCatsAcct != value)
                {
                    _IsShowingCatsAcct = value;
                    OnPropertyChanged("IsShowingCatsAcct");
                }
            }
        }

        public bool IsShowingExtAcct
        {
            get { return _IsShowingExtAcct; }
            set
            {
                if (_IsShowingExtAcct != value)
                {
                    _IsShowingExtAcct = value;
                    OnPropertyChanged("IsShowingExtAcct");
                }
            }
        }

        private bool _IsSupportStockAcct;

        public bool IsSupportStockAcct
        {
            get { return _IsSupportStockAcct; }

            set { base.UpdateProperty<bool>(ref _IsSupportStockAcct, value, "IsSupportStockAcct"); }
        }

        private bool _IsShowOperatorId;

        public bool IsShowOperatorId
        {
            get { return _IsShowOperatorId; }

            set { this.UpdateProperty<bool>(ref _IsShowOperatorId, value, "IsShowOperatorId"); }
        }

        protected override void DoCancelOrders(IEnumerable<Trade.OrderUpdateViewModel> orders)
        {   
            // A null or empty sequence returns before any cancel request is made.
            if (orders == null || !orders.Any()) { return; }
                       
            // For example, with SelectedAlgoCorrId "A1" and orders with CorrId "A1" and "B2", only
            // the "A1" order is passed on. If nothing matches, CancelOrderUpdate still receives an
            // empty sequence.
            Trade.OrderUpdateViewModel.CancelOrderUpdate(orders.Where(x => string.IsNullOrEmpty(SelectedAlgoCorrId) || x.CorrId == SelectedAlgoCorrId));
        }

        public OrderUpdateCollectionViewModelEx(Func<Trade.OrderUpdateViewModel, bool> filter = null)
            : base(filter)
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            // Both conditions must hold; with the sub-account option off, the account info is not
            // queried because && short-circuits.
            IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
            IsShowOperatorId = BasicSettingViewModel.GetShowOptIdFilter();
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            // Each instance registers its own handler, so every live collection refreshes its
            // flags on a setting change.
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);           
        }

        /// <summary>
        /// Recomputes the same three flags as the constructor; their setters raise notifications so
        /// bound columns update.
        /// </summary>
        void SettingChangedHandler(object sender, EventArgs args)
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
            IsShowOperatorId = BasicSettingViewModel.GetShowOptIdFilter();
        }
    }
}
