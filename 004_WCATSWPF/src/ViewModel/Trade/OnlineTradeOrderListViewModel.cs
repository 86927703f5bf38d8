/*
 * Base for the online order lists. It accepts orders that pass the enhanced base filter and are
 * either online by CorrType or belong to a CSICR account type. It also exposes three display flags
 * read from the basic settings. The flags are loaded once in the constructor and reloaded each
 * time the global setting event fires.
 */
using System;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class OnlineTradeOrderListViewModel : EnhanceOrderUpdateCollectionViewModel
    {
        protected override bool OrderViewFilter(OrderUpdateViewModel order)
        {
            // An order from a CSICR account type passes even when its CorrType is not online.
            return base.OrderViewFilter(order) && (WHelper.IsOnlineOrder(order.CorrType) || CATSBizBase.IsCSICRAcct(order.AcctType));
        }

        private bool _IsSupportStockAcct;
        public bool IsSupportStockAcct
        {
            get => _IsSupportStockAcct;
            set => this.UpdateProperty(ref _IsSupportStockAcct, value);
        }

        private bool _IsShowingExtAcct;
        public bool IsShowingExtAcct
        {
            get => _IsShowingExtAcct;
            set => this.UpdateProperty(ref _IsShowingExtAcct, value);
        }

        private bool _IsShowOperatorId;
        public bool IsShowOperatorId
        {
            get => _IsShowOperatorId;
            set  => this.UpdateProperty(ref _IsShowOperatorId, value);
        }

        /// <summary>
        /// Held in a field so the delegate registered with GlobalEventCenter stays referenced for
        /// this object's lifetime.
        /// </summary>
        EventHandler _SettingChangedHandler;
        public OnlineTradeOrderListViewModel(Func<OrderUpdateViewModel, bool> filter = null) : base(filter)
        {
            _SettingChangedHandler = new EventHandler(SettingChangedHandler);
            GlobalEventCenter.RegisterSettingEvent(_SettingChangedHandler);

            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            // True only when the sub-account-on-order setting is checked and the account info
            // reports a debug version.
            IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
            IsShowOperatorId = BasicSettingViewModel.GetShowOptIdFilter();
        }

        /// <summary>
        /// Repeats the constructor's three reads, so the flags follow any later change to the
        /// settings.
        /// </summary>
        private void SettingChangedHandler(object sender, EventArgs args)
        {
            IsSupportStockAcct = BasicSettingViewModel.IsTradeSupportStockAcct();
            IsShowingExtAcct = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck() && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion();
            IsShowOperatorId = BasicSettingViewModel.GetShowOptIdFilter();
        }
    }
}
