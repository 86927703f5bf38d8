/*
 * Keeps a single in-memory store of order updates from the CATS business layer and feeds it to WPF
 * views. Live batches arrive through OnDispatch. Each order lands in _mapOrders by order number,
 * or, if that number is already held by another account, in _shadowMapOrders under an
 * acctType_acct_orderNo key. New models go to the top of the master list _Orders and are handed to
 * every registered filter adapter. OnDispatchReset snapshots the maps into the unfreeze copies,
 * clears everything and reloads from the business layer. While IsFrozenUpdate is set, live batches
 * go only to the unfreeze maps and the cancelable adapters. Collections are shared with WPF under
 * _CollectionSynchronizationLock; _AdapterLock guards the adapter lists, and where both are held
 * the collection lock is taken first.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Other;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Process-wide adapter reached through Singleton; it extends BindableBase but raises no
    /// property notifications of its own here.
    /// </summary>
    public class CATSOrderUpdateAdapter : BindableBase
    {
        /// <summary>
        /// Passed to BindingOperations.EnableCollectionSynchronization for _Orders and every
        /// adapter collection, so WPF reads and the writes below serialize on it. It is also handed
        /// out by GetCollectionSyncLock.
        /// </summary>
        private readonly object _CollectionSynchronizationLock = new object();
        /// <summary>
        /// Guards the adapter lists, the adapter maps and the subscription counts. Code that needs
        /// both locks takes this one inside _CollectionSynchronizationLock, never the other way
        /// round.
        /// </summary>
        private readonly object _AdapterLock = new object();
        /// <summary>
        /// Primary index keyed by order number alone; the first account to report a number owns the
        /// slot. ExistOrder, UpdateOrderTag and the unfrozen GetOrderByOrderNo look only here.
        /// </summary>
        public readonly ConcurrentDictionary<string, OrderUpdateViewModel> _mapOrders =
            new ConcurrentDictionary<string, OrderUpdateViewModel>();
        /// <summary>
        /// Master list holding the same model instances as the two maps. Every insert goes to index
        /// 0, so newer arrivals sit at the top.
        /// </summary>
        private ObservableCollectionEx<OrderUpdateViewModel> _Orders =
            new ObservableCollectionEx<OrderUpdateViewModel>();
        /// <summary>
        /// Holds orders whose number is already in _mapOrders under a different account. The key
        /// comes from GetShodowKey, so two accounts sharing an order number do not overwrite each
        /// other.
        /// </summary>
        private ConcurrentDictionary<string, OrderUpdateViewModel> _shadowMapOrders =
            new ConcurrentDictionary<string, OrderUpdateViewModel>();

        private static readonly object _Mutext = new object();
        private static CATSOrderUpdateAdapter _Singleton;
        /// <summary>
        /// Lazily creates the instance under _Mutext, so concurrent first calls still produce one
        /// adapter.
        /// </summary>
        public static CATSOrderUpdateAdapter Singleton
        {
            get
            {
                lock (_Mutext)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSOrderUpdateAdapter();
                    }

                    return _Singleton;
                }
            }
        }

        /// <summary>
        /// Private so Singleton is the only way in. HasTradeOrderUpdated stays false until the
        /// first OnDispatch or OnDispatchReset.
        /// </summary>
        private CATSOrderUpdateAdapter()
        {
            HasTradeOrderUpdated = false;
        }
        #region Init

        private bool _NeedDoEnableCollectionSynchronization = true;
        /// <summary>
        /// One-time registration of _Orders with WPF collection synchronization. Later calls see
        /// the cleared flag and do nothing.
        /// </summary>
        public void DoEnableCollectionSynchronization()
        {
            if (_NeedDoEnableCollectionSynchronization)
            {
                _NeedDoEnableCollectionSynchronization = false;
                EnableCollectionSynchronization(_Orders);
            }
        }
        #endregion

        #region subscribe

        private static bool _HasDoSub = false;
        private static readonly object _SubLock = new object();

        /// <summary>
        /// Performs the order-update subscription at most once per process, guarded by the static
        /// _HasDoSub under _SubLock. It subscribes every current sub account, then hooks account
        /// lifecycle events. Each handler first calls BizSubOrderUpdateCallback(null) and finishes
        /// with ResetAddTagStatus. Events that carry an account (verified, added, authorized,
        /// credit close) also subscribe just that one account.
        /// </summary>
        public static void DoSubOrderUpdate()
        {
            lock (_SubLock)
            {
                if (_HasDoSub)
                {
                    return;
                }

                // The flag is set before any work. A nested call on the same thread, which Monitor
                // allows to re-enter the lock, therefore returns at once instead of subscribing
                // twice.
                _HasDoSub = true;
                SubOrderUpdate(CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList());
                // The event args are cast to GlobalHelper.AccountEventArgs, so these events must
                // be raised with that type.
                GlobalHelper.GetInstance().AccountVerified += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    SubOrderUpdate(new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountAdded += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    SubOrderUpdate(new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                // Removal, unauthorization and unlogin only run the callback reset and tag reset;
                // nothing is unsubscribed here.
                GlobalHelper.GetInstance().AccountRemoved += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountAuthorized += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    SubOrderUpdate(new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountUnAuthorized += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountUnlogined += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdate += (sender, e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    SubOrderUpdate(new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account });
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
            }
        }

        /// <summary>
        /// Subscribes each given account to order updates, unless WHelper.IsNotSubOrderTradeUpdate
        /// is set, in which case it returns without touching any account. It accepts the same
        /// accounts that OnDispatch accepts: valid ones, consultant login accounts for managers,
        /// and the three HS close account types. Others are skipped silently.
        /// </summary>
        private static void SubOrderUpdate(List<CATSSubAcct> subAccts)
        {
            if (WHelper.IsNotSubOrderTradeUpdate)
            {
                return;
            }

            // Read once per call, so every account in the batch uses the same API variant (the Ex
            // call when the privilege is on).
            bool useEx = FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER_AUTO);
            subAccts.ForEach(subAcct =>
            {
                try
                {
                    if (CATSAccountInfoAdapter.IsAccountValide(subAcct.acct, subAcct.acctType) || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(subAcct.acctType, subAcct.acct)) || CATSBizBase.IsHsCreditCloseAcct(subAcct.acctType) || CATSBizBase.IsHsStockCloseAcct(subAcct.acctType) || CATSBizBase.IsHsHKCloseAcct(subAcct.acctType))
                    {
                        var acctManager = CATSBizManager.GetInstance().GetCatsAcctManager();
                        if (useEx)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "Biz SubOrderUpdateEx: " + subAcct.acctType + "_" + subAcct.acct);
                            // The registered callbacks carry the order stream. The inline lambda
                            // only logs the subscription's own return code and error message.
                            acctManager.SubOrderUpdateEx(subAcct, false,
                                CATSAsyncCallbackHandler.BizSubOrderUpdateCallback,
                                CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback,
                                cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "Biz SubOrderUpdateEx CB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                                }, 0);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "Biz SubOrderUpdate: " + subAcct.acctType + "_" + subAcct.acct);
                            acctManager.SubOrderUpdate(subAcct, false,
                                CATSAsyncCallbackHandler.BizSubOrderUpdateCallback,
                                CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback,
                                cb =>
                                {
                                    WHelper.AppendEventLog(LogLevel.Debug, "Biz SubOrderUpdateCB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                                }, 0);
                        }
                    }
                }
                catch (CATSBizException ex)
                {
                    // The catch sits inside the per-account lambda. A CATSBizException for one
                    // account is logged and raised as a local alert, and the loop goes on to the
                    // next account.
                    WHelper.AppendEventLog(LogLevel.Error, "Subscription account " + subAcct.acct + " Order flow failed, please log in the system again:" + ex.ErrorMsg);
                    ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_SubscriptionAccount") + subAcct.acct + ResourcesHelper.GetResource("Res_OrderFlowFailure") + ex.ErrorMsg, "");
                }
            });
        }

        #endregion

        #region dispatch

        /// <summary>
        /// Copies every field of a raw update onto a view model. Multiplier, IsPriceForAmount and
        /// PricePrecision are looked up only while vm.OrderNo is still empty, which is true only
        /// for a fresh model. Later updates reuse the values chosen on that first copy.
        /// </summary>
        public static void CopyOrder(OrderUpdateViewModel vm, CATSBizOrderUpdate order)
        {
            if (string.IsNullOrEmpty(vm.OrderNo))
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(order.m_strSymbol);
                var multiplier = CATSBizBase.GetCommodityMultiplier(commodity, order.strAcctType);
                var isPriceForAmount = true;
                // For this bond subtype, the filled amount is quantity times a fixed multiplier of
                // 100 and ignores price. Every other commodity, including a null lookup, keeps the
                // multiplier from GetCommodityMultiplier and a price-based amount.
                if (commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                {
                    isPriceForAmount = false;
                    multiplier = 100d;
                }

                vm.IsPriceForAmount = isPriceForAmount;
                vm.Multiplier = multiplier;
                vm.PricePrecision = WHelper.GetPricePrecision(commodity);
            }

            vm.OrderNo = order.m_strOrderNo;
            vm.Acct = order.strAcct;
            vm.AcctType = order.strAcctType;
            vm.AvgPrice = order.m_dblAvgPrice;
            vm.CancelQty = order.m_nCancelQty;
            vm.CatsAcct = order.m_strCatsAcct;
            vm.CorrId = order.m_strCorrId;
            vm.CorrType = order.m_strCorrType;
            vm.PortfolioId = order.m_strPortfolioId;
            vm.FilledQty = order.m_nFilledQty;
            vm.OrderParam = order.m_strOrderParam;
            vm.OrderPrice = order.m_dblOrderPrice;
            vm.OrderQty = order.m_nOrderQty;
            vm.OrderTime = WHelper.ToDateTimeNew(order.m_strOrderTime, order.m_strOrderDate);
            vm.LastTime = WHelper.ToDateTimeNew(order.m_strLastTime, order.m_strOrderDate);
            vm.OrderDate = order.m_strOrderDate;
            // Cancelled quantity is not subtracted. For example, 1000 ordered with 300 filled
            // gives 700, even if the rest was cancelled.
            vm.OrderRemainQty = order.m_nOrderQty - order.m_nFilledQty;
            vm.OrderType = order.m_strOrderType;
            vm.Status = order.m_nStatus;
            vm.Symbol = order.m_strSymbol;
            vm.Text = order.m_strText;
            vm.TradeSide = order.m_strTradeSide;
            vm.Payload = order.m_strPayLoad;
            // Price-based example: 300 filled at an average of 10.5 with multiplier 1 gives 3150.
            // For the fixed-multiplier bond case, 300 filled gives 300 × 100 = 30000.
            vm.FilledAmount = vm.IsPriceForAmount ? order.m_nFilledQty * order.m_dblAvgPrice * vm.Multiplier : order.m_nFilledQty * vm.Multiplier;
            // A fraction from 0 to 1, so 300 of 1000 gives 0.3. A zero order quantity yields 0
            // rather than the Infinity or NaN that double division would give.
            vm.ArcProgressViewModel.Percent = vm.OrderQty != 0 ? (double)vm.FilledQty / vm.OrderQty : 0.0;
            vm.ExtAcct = order.m_extAcct;
        }

        /// <summary>
        /// Applies one update. An existing model is changed in place; when its status changes, each
        /// live-filtering adapter's membership is re-checked. With no existing model, a new one is
        /// created and stored in the shadow or main map as isShadow says. It is then put at the top
        /// of _Orders and handed through Insert to every symbol, algo-instance and general adapter.
        /// </summary>
        private void OnOrderUpdate(CATSBizOrderUpdate order, OrderUpdateViewModel exist, bool isShadow)
        {
            if (exist != null)
            {
                // The status must be compared before CopyOrder overwrites it, or the change would
                // never be seen.
                var triggerFilter = exist.Status != order.m_nStatus;
                CopyOrder(exist, order);
                if (triggerFilter)
                {
                    lock (_CollectionSynchronizationLock)
                    {
                        lock (_AdapterLock)
                        {
                            // Only adapters in _LiveFilterList react to status changes; other
                            // adapters keep whatever membership they had. A model that stops
                            // matching is removed, and one that starts matching is inserted at the
                            // top.
                            foreach (var adapter in _LiveFilterList)
                            {
                                var orders = adapter.SubOrders() as ObservableCollection<OrderUpdateViewModel>;
                                if (orders.Contains(exist) && !adapter.Filter(exist))
                                {
                                    orders.Remove(exist);
                                }
                                else if (!orders.Contains(exist) && adapter.Filter(exist))
                                {
                                    orders.Insert(0, exist);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                var order_vm = new OrderUpdateViewModel();
                CopyOrder(order_vm, order);
                lock (_CollectionSynchronizationLock)
                {
                    // Shadow entries use the composite key, while primary entries use the bare
                    // order number, matching the lookups in OnDispatch.
                    if (isShadow)
                        _shadowMapOrders[GetShodowKey(order)] = order_vm;
                    else
                        _mapOrders[order.m_strOrderNo] = order_vm;
                    _Orders.Insert(0, order_vm);
                    lock (_AdapterLock)
                    {
                        // The new model reaches every adapter group. This must happen under
                        // _AdapterLock because Subscribe and Unsubscribe calls change these maps.
                        foreach (var pair in _OnlineSymbolAdapterMap)
                        {
                            pair.Value.Insert(order_vm);
                        }

                        foreach (var pair in _AlgoInstanceAdapterMap)
                        {
                            pair.Value.Insert(order_vm);
                        }

                        foreach (var handler in _GeneralAdapterList)
                        {
                            handler.Insert(order_vm);
                        }
                    }
                }
            }
        }

        private string GetShodowKey(CATSBizOrderUpdate order)
        {
            // For example, account type "S", account "100" and order "9" give "S_100_9". The
            // view-model overload below must build exactly the same string so reset inserts and
            // live lookups agree.
            return $"{order.strAcctType}_{order.strAcct}_{order.m_strOrderNo}";
        }

        private string GetShodowKey(OrderUpdateViewModel order)
        {
            return $"{order.AcctType}_{order.Acct}_{order.OrderNo}";
        }

        //未冻结
        private void OnUnfreezeOrderUpdate(CATSBizOrderUpdate order, OrderUpdateViewModel exist, bool isShadow)
        {
            // Mirror of OnOrderUpdate for frozen mode. It uses the unfreeze maps and only the
            // cancelable adapter list, and never touches _Orders or the other adapter groups.
            if (exist != null)
            {
                var triggerFilter = exist.Status != order.m_nStatus;
                CopyOrder(exist, order);
                if (triggerFilter)
                {
                    lock (_CollectionSynchronizationLock)
                    {
                        lock (_AdapterLock)
                        {
                            foreach (var adapter in _UnfreezeCancelableLiveFilterList)
                            {
                                var orders = adapter.SubOrders() as ObservableCollection<OrderUpdateViewModel>;
                                if (orders.Contains(exist) && !adapter.Filter(exist))
                                {
                                    orders.Remove(exist);
                                }
                                else if (!orders.Contains(exist) && adapter.Filter(exist))
                                {
                                    orders.Insert(0, exist);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                var order_vm = new OrderUpdateViewModel();
                CopyOrder(order_vm, order);
                lock (_CollectionSynchronizationLock)
                {
                    // A new frozen-mode order is stored only in the unfreeze maps and handed to
                    // the cancelable adapters.
                    if (isShadow)
                        _shadowUnfreezeCancelMapOrders[GetShodowKey(order)] = order_vm;
                    else
                        _unfreezeCancelMapOrders[order.m_strOrderNo] = order_vm;
                    lock (_AdapterLock)
                    {
                        foreach (var adapter in _UnfreezeCancelableLiveFilterList)
                        {
                            adapter.Insert(order_vm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Full rebuild after a dispatch reset. It snapshots the live maps into the unfreeze maps,
        /// clears the maps, _Orders and every symbol, algo and general adapter collection, and,
        /// when not frozen, reloads from the business layer. It then raises the refresh event.
        /// Cancelable adapters other than the base one are not cleared here.
        /// </summary>
        public void OnDispatchReset()
        {
            WHelper.AppendEventLog(LogLevel.Info, "DispatchReset order update");
            HasTradeOrderUpdated = true;
            lock (_CollectionSynchronizationLock)
            {
                //先备份一下未冻结结余的数据，存起来等下订阅后能够对比差异
                if (_mapOrders.Count > 0)
                {
                    // A snapshot copies the key/value pairs into a new dictionary; the view model
                    // objects stay shared. An empty map leaves the previous snapshot in place.
                    _unfreezeCancelMapOrders =
                        new ConcurrentDictionary<string, OrderUpdateViewModel>(_mapOrders);
                }

                if (_shadowMapOrders.Count > 0)
                {
                    _shadowUnfreezeCancelMapOrders =
                        new ConcurrentDictionary<string, OrderUpdateViewModel>(_shadowMapOrders);
                }

                _mapOrders.Clear();
                _shadowMapOrders.Clear();
                _Orders.Clear();
                lock (_AdapterLock)
                {
                    foreach (var pair in _OnlineSymbolAdapterMap)
                    {
                        (pair.Value.SubOrders() as ObservableCollection<OrderUpdateViewModel>).Clear();
                    }

                    foreach (var pair in _AlgoInstanceAdapterMap)
                    {
                        (pair.Value.SubOrders() as ObservableCollection<OrderUpdateViewModel>).Clear();
                    }

                    foreach (var handler in _GeneralAdapterList)
                    {
                        (handler.SubOrders() as ObservableCollection<OrderUpdateViewModel>).Clear();
                    }
                }
            }

            // When frozen, nothing is reloaded: the live maps and views stay empty while
            // frozen-mode batches feed only the unfreeze maps.
            if (!IsFrozenUpdate)
            {
                // The base cancelable adapter, the first entry of
                // _UnfreezeCancelableLiveFilterList, is cleared and refilled together with the
                // main views in this branch.
                var unfreezeBaseCancelableAdapter = GetUnfreezeBaseCancelableAdapterOrders();
                if (unfreezeBaseCancelableAdapter != null && unfreezeBaseCancelableAdapter.SubOrders() != null)
                {
                    (unfreezeBaseCancelableAdapter.SubOrders() as ObservableCollection<OrderUpdateViewModel>)?.Clear();
                }

                // Valid accounts, consultant login accounts when the user is a manager, and the HS
                // close account types are reloaded; this is the same account test OnDispatch
                // applies to live updates.
                CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(x.AcctType, x.Account)) || CATSBizBase.IsHsCreditCloseAcct(x.AcctType) || CATSBizBase.IsHsStockCloseAcct(x.AcctType) || CATSBizBase.IsHsHKCloseAcct(x.AcctType)).ToList().ForEach(acct =>
{
    // Each returned update is projected into a new view model by CopyOrder, then indexed under the
    // same rule as live dispatch. The first model with a given order number goes into _mapOrders,
    // and any later one with that number goes into the shadow map.
    foreach (var vm in CATSBizManager.GetInstance().GetCatsAcctManager().Select_OrderUpdate(acct.AcctType, acct.Account,
        x => {
            OrderUpdateViewModel vm = new OrderUpdateViewModel();
            CopyOrder(vm, x);
            return vm;
        }))
    {
        lock (_CollectionSynchronizationLock)
        {
            if (!_mapOrders.ContainsKey(vm.OrderNo))
            {
                _mapOrders[vm.OrderNo] = vm;
            }
            else
            {
                _shadowMapOrders[GetShodowKey(vm)] = vm;
            }

            // Each reloaded model is inserted at index 0, so _Orders ends up in reverse query
            // order.
            _Orders.Insert(0, vm);
            lock (_AdapterLock)
            {
                foreach (var pair in _OnlineSymbolAdapterMap)
                {
                    pair.Value.Insert(vm);
                }

                foreach (var pair in _AlgoInstanceAdapterMap)
                {
                    pair.Value.Insert(vm);
                }

                foreach (var handler in _GeneralAdapterList)
                {
                    handler.Insert(vm);
                }

                // Account orders also go into the base cancelable adapter; the close-position
                // orders loaded below do not.
                if (unfreezeBaseCancelableAdapter != null)
                {
                    unfreezeBaseCancelableAdapter.Insert(vm);
                }
            }
        }
    }
});

                // Close-position orders are fetched in one call for all accounts, without the
                // per-account test used above, and indexed the same way.
                foreach (var vm in CATSBizManager.GetInstance().GetCatsAcctManager().Select_ClosePosition_OrderUpdate(
        x => {
            OrderUpdateViewModel vm = new OrderUpdateViewModel();
            CopyOrder(vm, x);
            return vm;
        }))
                {
                    lock (_CollectionSynchronizationLock)
                    {
                        if (!_mapOrders.ContainsKey(vm.OrderNo))
                        {
                            _mapOrders[vm.OrderNo] = vm;
                        }
                        else
                        {
                            _shadowMapOrders[GetShodowKey(vm)] = vm;
                        }

                        _Orders.Insert(0, vm);
                        lock (_AdapterLock)
                        {
                            foreach (var pair in _OnlineSymbolAdapterMap)
                            {
                                pair.Value.Insert(vm);
                            }

                            foreach (var pair in _AlgoInstanceAdapterMap)
                            {
                                pair.Value.Insert(vm);
                            }

                            foreach (var handler in _GeneralAdapterList)
                            {
                                handler.Insert(vm);
                            }
                        }
                    }
                }
            }

            WHelper.AppendEventLog(LogLevel.Info, "DispatchReset order update done");
            // Raised asynchronously on the UI dispatcher, so handlers registered through
            // RegisterWeakRefreshEvent run on the UI thread after this method has returned.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _EventWrapper.DoHandler(null, new EventArgs());
            });
        }

        /// <summary>
        /// Routes a live batch and sets HasTradeOrderUpdated even when the batch is empty. In
        /// frozen mode the batch is diverted to DispatchUnfreezeOrders. A null or empty batch
        /// returns before the refresh event, so no event is raised.
        /// </summary>
        public void OnDispatch(List<CATSBizOrderUpdate> orders)
        {
            HasTradeOrderUpdated = true;
            if (IsFrozenUpdate)
            {
                DispatchUnfreezeOrders(orders);
                return;
            }
            if (orders == null || orders.Count == 0)
            {
                return;
            }

            foreach (var order in orders)
            {
                // Updates for accounts failing this test are dropped without a log entry. The test
                // matches the one in SubOrderUpdate.
                if (CATSAccountInfoAdapter.IsAccountValide(order.strAcct, order.strAcctType) || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(order.strAcctType, order.strAcct)) || CATSBizBase.IsHsStockCloseAcct(order.strAcctType) || CATSBizBase.IsHsCreditCloseAcct(order.strAcctType) || CATSBizBase.IsHsHKCloseAcct(order.strAcctType))
                {
                    OrderUpdateViewModel exist = null;
                    if (_mapOrders.TryGetValue(order.m_strOrderNo, out exist))
                    {
                        // Example: order "9" of account "100" already owns the main slot, and an
                        // update for order "9" of account "200" arrives. It is routed to shadow
                        // key "S_200_9", which is either updated or created.
                        if (order.strAcct != exist.Acct || order.strAcctType != exist.AcctType)
                        {
                            OrderUpdateViewModel viewModel = null;
                            if (_shadowMapOrders.TryGetValue(GetShodowKey(order), out viewModel))
                            {
                                OnOrderUpdate(order, viewModel, true);
                            }
                            else
                            {
                                OnOrderUpdate(order, null, true);
                            }
                        }
                        else
                        {
                            OnOrderUpdate(order, exist, false);
                        }
                    }
                    else
                    {
                        OnOrderUpdate(order, null, false);
                    }
                }
            }

            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _EventWrapper.DoHandler(null, new EventArgs());
            });
        }

        /// <summary>
        /// Same routing as OnDispatch against _unfreezeCancelMapOrders and its shadow map. These
        /// were seeded by the last reset's snapshot, so frozen updates are compared against the
        /// orders known at that time.
        /// </summary>
        private void DispatchUnfreezeOrders(List<CATSBizOrderUpdate> orders)
        {
            if (orders == null || orders.Count == 0)
            {
                return;
            }

            foreach (var order in orders)
            {
                if (CATSAccountInfoAdapter.IsAccountValide(order.strAcct, order.strAcctType) || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(order.strAcctType, order.strAcct)) || CATSBizBase.IsHsStockCloseAcct(order.strAcctType) || CATSBizBase.IsHsCreditCloseAcct(order.strAcctType) || CATSBizBase.IsHsHKCloseAcct(order.strAcctType))
                {
                    OrderUpdateViewModel exist = null;
                    if (_unfreezeCancelMapOrders.TryGetValue(order.m_strOrderNo, out exist))
                    {
                        if (order.strAcct != exist.Acct || order.strAcctType != exist.AcctType)
                        {
                            OrderUpdateViewModel viewModel = null;
                            if (_shadowUnfreezeCancelMapOrders.TryGetValue(GetShodowKey(order), out viewModel))
                            {
                                OnUnfreezeOrderUpdate(order, viewModel, true);
                            }
                            else
                            {
                                OnUnfreezeOrderUpdate(order, null, true);
                            }
                        }
                        else
                        {
                            OnUnfreezeOrderUpdate(order, exist, false);
                        }
                    }
                    else
                    {
                        OnUnfreezeOrderUpdate(order, null, false);
                    }
                }
            }

            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _EventWrapper.DoHandler(null, new EventArgs());
            });
        }
        #endregion

        #region ui api

        /// <summary>
        /// Static, so refresh handlers are shared by the whole process. The three dispatch paths
        /// fire it through the UI dispatcher.
        /// </summary>
        private static WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper();
        private static bool _IsFrozenUpdate = false;
        public static event EventHandler IsFrozenUpdateChanged;

        /// <summary>
        /// Frozen mode is on at startup only when the stored setting is exactly "1"; a missing
        /// setting or any other value leaves it off.
        /// </summary>
        static CATSOrderUpdateAdapter()
        {
            string frozenSetting = WHelper.GetConfigByKey(SettingConst.GUI_FrozenOrderUpdate, "");
            _IsFrozenUpdate = !string.IsNullOrEmpty(frozenSetting) && frozenSetting == "1";
        }

        /// <summary>
        /// The setter acts only on a real change. It raises IsFrozenUpdateChanged, calls
        /// BizSubOrderUpdateCallback(null), and persists the new value as "1" or "0" for the static
        /// constructor to read next time.
        /// </summary>
        public static bool IsFrozenUpdate
        {
            get { return _IsFrozenUpdate; }
            set
            {
                if (_IsFrozenUpdate != value)
                {
                    _IsFrozenUpdate = value;
                    if (IsFrozenUpdateChanged != null)
                    {
                        IsFrozenUpdateChanged(null, EventArgs.Empty);
                    }
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    WHelper.ModifyConfiguration(SettingConst.GUI_FrozenOrderUpdate, _IsFrozenUpdate ? "1" : "0");
                }
            }
        }

        /// <summary>
        /// The first call performs the subscription. The live master collection itself is returned,
        /// so callers must enumerate it under GetCollectionSyncLock when other threads may write.
        /// </summary>
        public IEnumerable<OrderUpdateViewModel> SubOrders()
        {
            DoSubOrderUpdate();
            return _Orders;
        }

        /// <summary>
        /// Returns the orders of the first cancelable adapter, which is the not-completed
        /// TradeOrderFilter created with the list unless it has been unregistered.
        /// </summary>
        public IEnumerable<OrderUpdateViewModel> SubUnfreezeCancelOrders()
        {
            DoSubOrderUpdate();
            var filterAdapter = _UnfreezeCancelableLiveFilterList.First();
            if (filterAdapter != null)
            {
                return filterAdapter.GetOrders();
            }
            return null;
        }

        private CATSOrderUpdateFilterAdapter GetUnfreezeBaseCancelableAdapterOrders()
        {
            if (_UnfreezeCancelableLiveFilterList.First() != null)
            {
                return _UnfreezeCancelableLiveFilterList.First();
            }

            return null;
        }

        public static void RegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.RegisterHandler(handler);
        }

        public static void UnRegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.UnRegisterHandler(handler);
        }

        public int GetCount()
        {
            return _Orders.Count;
        }

        /// <summary>
        /// When unfrozen, only the main map is searched, so shadow entries are not found by number.
        /// When frozen, the business layer is queried with empty account type and account, and a
        /// fresh, uncached model is built on each call. Returns null when nothing is found.
        /// </summary>
        public OrderUpdateViewModel GetOrderByOrderNo(string orderNo)
        {
            if (!IsFrozenUpdate)
            {
                if (!string.IsNullOrEmpty(orderNo) && _mapOrders.ContainsKey(orderNo))
                {
                    return _mapOrders[orderNo];
                }
            }
            else
            {
                var to_return = CATSBizManager.GetInstance().GetCatsAcctManager().GetOrderUpdate(string.Empty, string.Empty,
                orderNo);
                if (to_return != null)
                {
                    OrderUpdateViewModel vm = new OrderUpdateViewModel();
                    CopyOrder(vm, to_return);
                    return vm;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at _mapOrders; an order known only through the shadow map reports false.
        /// </summary>
        public bool ExistOrder(string orderNo)
        {
            return !string.IsNullOrEmpty(orderNo) && _mapOrders.ContainsKey(orderNo);
        }

        /// <summary>
        /// The tag change is made under the collection lock so it does not interleave with
        /// CopyOrder writes from dispatch on the same model.
        /// </summary>
        public void UpdateOrderTag(string orderNo, string tag)
        {
            lock (_CollectionSynchronizationLock)
            {
                if (ExistOrder(orderNo))
                {
                    _mapOrders[orderNo].Tag = tag;
                }
            }
        }

        /// <summary>
        /// Every adapter registered through RegisterFilterOrders in general mode. _LiveFilterList
        /// is the subset re-checked on status changes, plus any symbol or algo-instance adapter
        /// with IsLiveFiltering set.
        /// </summary>
        private List<CATSOrderUpdateFilterAdapter> _GeneralAdapterList = new List<CATSOrderUpdateFilterAdapter>();
        private List<CATSOrderUpdateFilterAdapter> _LiveFilterList = new List<CATSOrderUpdateFilterAdapter>();

        //可冻结的list
        private List<CATSOrderUpdateFilterAdapter> _UnfreezeCancelableLiveFilterList =
            new List<CATSOrderUpdateFilterAdapter>() {
                new TradeOrderFilter(x=> !WHelper.OrderIsCompleted(x.Status))
            };

        /// <summary>
        /// Replaced by a fresh snapshot of _mapOrders on each non-empty reset, then updated in
        /// place by DispatchUnfreezeOrders while frozen.
        /// </summary>
        public ConcurrentDictionary<string, OrderUpdateViewModel> _unfreezeCancelMapOrders =
            new ConcurrentDictionary<string, OrderUpdateViewModel>();
        private ConcurrentDictionary<string, OrderUpdateViewModel> _shadowUnfreezeCancelMapOrders =
            new ConcurrentDictionary<string, OrderUpdateViewModel>();
        /// <summary>
        /// General mode adds the adapter once and syncs its live-filter membership with its current
        /// IsLiveFiltering on every call. A new adapter is registered for collection
        /// synchronization and filled from _Orders; an existing one is refilled only when
        /// refreshIfExist is true. Cancelable mode adds the adapter to the cancelable list and
        /// fills it from the base cancelable adapter, ignoring refreshIfExist.
        /// </summary>
        public void RegisterFilterOrders(CATSOrderUpdateFilterAdapter adapter, bool refreshIfExist = false, bool unfreezeCancelableOrder = false)
        {
            bool needSort = false;
            if (!unfreezeCancelableOrder)
            {
                lock (_AdapterLock)
                {
                    if (adapter == null)
                    {
                        return;
                    }

                    if (!_GeneralAdapterList.Contains(adapter))
                    {
                        needSort = true;
                        _GeneralAdapterList.Add(adapter);
                    }

                    if (adapter.IsLiveFiltering)
                    {
                        // Adds the adapter when it is newly registered or was registered earlier
                        // without live filtering.
                        if (needSort || !_LiveFilterList.Contains(adapter))
                            _LiveFilterList.Add(adapter);
                    }
                    else
                    {
                        // An already registered adapter whose IsLiveFiltering has turned off is
                        // taken out of the live list.
                        if (!needSort && _LiveFilterList.Contains(adapter))
                            _LiveFilterList.Remove(adapter);
                    }
                }

                // Done after _AdapterLock is released because InitAdapter takes the collection
                // lock, which must be acquired before _AdapterLock.
                if (needSort)
                {
                    EnableCollectionSynchronization(adapter.SubOrders());
                    InitAdapter(adapter);
                }
                else if (refreshIfExist)
                {
                    InitAdapter(adapter);
                }
            }
            else
            {
                lock (_AdapterLock)
                {
                    // Cancelable adapters are filled from the base unfreeze view; for a newly
                    // added adapter, SubUnfreezeCancelOrders calls DoSubOrderUpdate after
                    // _AdapterLock is released.
                    if (!_UnfreezeCancelableLiveFilterList.Contains(adapter))
                    {
                        _UnfreezeCancelableLiveFilterList.Add(adapter);
                        needSort = true;
                    }
                }

                if (needSort)
                {
                    EnableCollectionSynchronization(adapter.SubOrders());
                    InitUnfreezeAdapter(adapter);
                }
            }
        }

        /// <summary>
        /// Drops the adapter from every list it is in, but does not clear its collection; it just
        /// stops receiving updates.
        /// </summary>
        public void UnRegisterFilterOrders(CATSOrderUpdateFilterAdapter adapter)
        {
            lock (_AdapterLock)
            {
                if (_GeneralAdapterList.Contains(adapter))
                {
                    _GeneralAdapterList.Remove(adapter);
                    if (_LiveFilterList.Contains(adapter))
                        _LiveFilterList.Remove(adapter);
                }

                if (_UnfreezeCancelableLiveFilterList.Contains(adapter))
                {
                    _UnfreezeCancelableLiveFilterList.Remove(adapter);
                }
            }
        }

        #endregion

        #region by symbol

        /// <summary>
        /// One shared adapter per symbol, with an empty or null symbol mapped to "AllSymbols".
        /// _SubOnlineSymbolCountsMap counts how many subscribers share each adapter.
        /// </summary>
        private Dictionary<string, CATSOrderUpdateOnlineSymbolAdapter> _OnlineSymbolAdapterMap =
            new Dictionary<string, CATSOrderUpdateOnlineSymbolAdapter>();
        private Dictionary<string, int> _SubOnlineSymbolCountsMap = new Dictionary<string, int>();

        /// <summary>
        /// Reference-counted subscription. If two views subscribe "X", they share one adapter with
        /// a count of 2, and a single unsubscribe leaves it at 1 and alive. Only the first
        /// subscriber triggers synchronization setup and the initial fill.
        /// </summary>
        public IEnumerable<OrderUpdateViewModel> SubOnlineSymbolOrders(string symbolFull)
        {
            CATSOrderUpdateOnlineSymbolAdapter adapter = null;
            bool needsorted = false;
            lock (_AdapterLock)
            {
                var key = symbolFull;
                if (string.IsNullOrEmpty(key))
                {
                    key = "AllSymbols";
                }

                if (!_OnlineSymbolAdapterMap.TryGetValue(key, out adapter))
                {
                    needsorted = true;
                    // The adapter receives the symbol as passed, possibly null or empty, while the
                    // map key is "AllSymbols".
                    adapter = new CATSOrderUpdateOnlineSymbolAdapter(symbolFull);
                    _OnlineSymbolAdapterMap[key] = adapter;
                    if (adapter.IsLiveFiltering)
                        _LiveFilterList.Add(adapter);
                }

                if (_SubOnlineSymbolCountsMap.ContainsKey(key))
                {
                    _SubOnlineSymbolCountsMap[key] += 1;
                }
                else
                {
                    _SubOnlineSymbolCountsMap[key] = 1;
                }
            }

            if (needsorted)
            {
                EnableCollectionSynchronization(adapter.SubOrders());
                InitAdapter(adapter);
            }

            return adapter.SubOrders();
        }

        /// <summary>
        /// Decrements the count. At zero or below, the adapter is removed from the map, the live
        /// list and the count map. An unknown key is ignored.
        /// </summary>
        public void UnsubOnlineSymbolOrders(string symbolFull)
        {
            lock (_AdapterLock)
            {
                var key = symbolFull;
                if (string.IsNullOrEmpty(key))
                {
                    key = "AllSymbols";
                }

                if (_SubOnlineSymbolCountsMap.ContainsKey(key))
                {
                    _SubOnlineSymbolCountsMap[key] -= 1;
                    if (_SubOnlineSymbolCountsMap[key] <= 0)
                    {
                        var adapter = _OnlineSymbolAdapterMap[key];
                        _OnlineSymbolAdapterMap.Remove(key);
                        _LiveFilterList.Remove(adapter);
                        _SubOnlineSymbolCountsMap.Remove(key);
                    }
                }
            }
        }

        #endregion

        #region by algoinstance

        /// <summary>
        /// Adapters keyed by instanceID + "_" + symbolFull; for example instance "7" with symbol
        /// "X" gives "7_X", and a null symbol gives "7_". Counts work as for symbols.
        /// </summary>
        private Dictionary<string, CATSOrderUpdateAlgoInstanceAdapter> _AlgoInstanceAdapterMap =
            new Dictionary<string, CATSOrderUpdateAlgoInstanceAdapter>();
        private Dictionary<string, int> _SubAlgoInstanceCountsMap = new Dictionary<string, int>();

        /// <summary>
        /// Returns null for an empty instance ID. Child IDs are replaced on every call, including
        /// for an existing adapter, but only a newly created adapter is filled;
        /// UpdateAlgoInstanceChildIDs refills an existing one.
        /// </summary>
        public IEnumerable<OrderUpdateViewModel> SubAlgoInstanceOrders(string instanceID, string symbolFull, IEnumerable<string> childInstanceIDs = null)
        {
            if (string.IsNullOrEmpty(instanceID))
            {
                return null;
            }

            CATSOrderUpdateAlgoInstanceAdapter adapter = null;
            bool needsorted = false;
            lock (_AdapterLock)
            {
                var key = instanceID + "_" + symbolFull;
                if (!_AlgoInstanceAdapterMap.TryGetValue(key, out adapter))
                {
                    needsorted = true;
                    adapter = new CATSOrderUpdateAlgoInstanceAdapter(instanceID, symbolFull);
                    _AlgoInstanceAdapterMap[key] = adapter;
                    if (adapter.IsLiveFiltering)
                        _LiveFilterList.Add(adapter);
                }

                adapter.SetChildInstanceIDs(childInstanceIDs);
                if (_SubAlgoInstanceCountsMap.ContainsKey(key))
                {
                    _SubAlgoInstanceCountsMap[key] += 1;
                }
                else
                {
                    _SubAlgoInstanceCountsMap[key] = 1;
                }
            }

            if (needsorted)
            {
                EnableCollectionSynchronization(adapter.SubOrders());
                InitAdapter(adapter);
            }

            return adapter.SubOrders();
        }

        public void UnsubAlgoInstanceOrders(string instanceID, string symbolFull)
        {
            if (string.IsNullOrEmpty(instanceID))
            {
                return;
            }

            lock (_AdapterLock)
            {
                var key = instanceID + "_" + symbolFull;
                if (_SubAlgoInstanceCountsMap.ContainsKey(key))
                {
                    _SubAlgoInstanceCountsMap[key] -= 1;
                    if (_SubAlgoInstanceCountsMap[key] <= 0)
                    {
                        var adapter = _AlgoInstanceAdapterMap[key];
                        _AlgoInstanceAdapterMap.Remove(key);
                        _LiveFilterList.Remove(adapter);
                        _SubAlgoInstanceCountsMap.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// With no adapter for the key, the adapter stays null and InitAdapter returns without
        /// doing anything.
        /// </summary>
        public void UpdateAlgoInstanceChildIDs(string parentInstanceID, string symbolFull, IEnumerable<string> childInstanceIDs)
        {
            if (string.IsNullOrEmpty(parentInstanceID))
            {
                return;
            }

            CATSOrderUpdateAlgoInstanceAdapter adapter = null;
            lock (_AdapterLock)
            {
                var key = parentInstanceID + "_" + symbolFull;
                if (_AlgoInstanceAdapterMap.TryGetValue(key, out adapter))
                {
                    adapter.SetChildInstanceIDs(childInstanceIDs);
                }
            }

            // The adapter is refilled from all orders because the change in child IDs
            // alters which existing orders match; InitAdapter takes the collection lock
            // after _AdapterLock is released.
            InitAdapter(adapter);
        }

        #endregion

        #region utility

        /// <summary>
        /// Rebuilds an adapter from scratch: clears its collection and passes every model in
        /// _Orders to Add under the collection lock. SubOrders() also triggers the one-time
        /// subscription.
        /// </summary>
        private void InitAdapter(CATSOrderUpdateFilterAdapter adapter)
        {
            if (adapter == null)
            {
                return;
            }

            lock (_CollectionSynchronizationLock)
            {
                (adapter.SubOrders() as ObservableCollection<OrderUpdateViewModel>).Clear();
                foreach (var vm in SubOrders())
                {
                    adapter.Add(vm);
                }
            }
        }

        /// <summary>
        /// Same rebuild as InitAdapter but sourced from the base cancelable adapter's orders
        /// instead of _Orders. A null source leaves the collection empty.
        /// </summary>
        private void InitUnfreezeAdapter(CATSOrderUpdateFilterAdapter adapter)
        {
            if (adapter == null)
            {
                return;
            }

            lock (_CollectionSynchronizationLock)
            {
                (adapter.SubOrders() as ObservableCollection<OrderUpdateViewModel>).Clear();
                var unfreezeOrders = SubUnfreezeCancelOrders();
                if (unfreezeOrders != null)
                {
                    foreach (var vm in unfreezeOrders)
                    {
                        adapter.Add(vm);
                    }
                }
            }
        }

        /// <summary>
        /// WPF requires registration on the UI thread. When called from another thread, it hops
        /// there synchronously with Invoke, so the collection is registered before the caller fills
        /// it.
        /// </summary>
        private void EnableCollectionSynchronization(IEnumerable collection)
        {
            if (collection == null)
            {
                return;
            }

            if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
                });
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, _CollectionSynchronizationLock);
            }
        }

        /// <summary>
        /// Lets views lock the same object WPF and this adapter use when they enumerate the shared
        /// collections.
        /// </summary>
        public object GetCollectionSyncLock()
        {
            return _CollectionSynchronizationLock;
        }

        /// <summary>
        /// Stays false after construction until the first OnDispatch or OnDispatchReset sets it to
        /// true; nothing here resets it.
        /// </summary>
        public bool HasTradeOrderUpdated { get; set; }

        #endregion

        #region defer notify

        /// <summary>
        /// Sets deferral on _Orders and on every symbol, algo-instance and general adapter.
        /// Cancelable adapters are not included, and SendNotify below covers the same groups.
        /// </summary>
        public void DeferNotify(bool deferNotify)
        {
            _Orders.DeferNotify = deferNotify;
            lock (_AdapterLock)
            {
                foreach (var pair in _OnlineSymbolAdapterMap)
                {
                    pair.Value.DeferNotify(deferNotify);
                }

                foreach (var pair in _AlgoInstanceAdapterMap)
                {
                    pair.Value.DeferNotify(deferNotify);
                }

                foreach (var handler in _GeneralAdapterList)
                {
                    handler.DeferNotify(deferNotify);
                }
            }
        }

        public void SendNotify()
        {
            _Orders.SendNotify();
            lock (_AdapterLock)
            {
                foreach (var pair in _OnlineSymbolAdapterMap)
                {
                    pair.Value.SendNotify();
                }

                foreach (var pair in _AlgoInstanceAdapterMap)
                {
                    pair.Value.SendNotify();
                }

                foreach (var handler in _GeneralAdapterList)
                {
                    handler.SendNotify();
                }
            }
        }

        #endregion

        #region Cancel All

        /// <summary>
        /// Sends one batch cancel covering every item. A null or empty input returns without
        /// invoking the callback. On success the callback receives true and one (orgOrderNo,
        /// cancelOrderNo, errorMsg) tuple per result. A non-zero return code, or a CATSBizException
        /// thrown by the call itself, gives false, a localized message and a null list.
        /// </summary>
        public static void CancelOrdersEx(IEnumerable<ITradeCancelItem> toCancel, Action<bool, string, IList<Tuple<string, string, string>>> callback)
        {

            if (toCancel == null)
            {
                return;
            }

            if (!toCancel.Any())
            {
                return;
            }

            List<BatchCancelByOrderNosField> fields = toCancel.Select(x => new BatchCancelByOrderNosField() { acct = x.Acct, acctType = x.AcctType, orderNo = x.OrderNoToCancel }).ToList();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().BatchCancelByOrderNos(
                    fields,
                    cb =>
                    {
                        if (cb.nRetCode == 0)
                        {
                            cb.retVal.ForEach(field => {
                                // The logged number is the entry's 1-based position taken from
                                // IndexOf on the result list.
                                WHelper.AppendEventLog(LogLevel.Debug, "{0}. cancelOrderNo[{1}] orgOrderNo[{2}] errorMsg[{3}]",
                                cb.retVal.IndexOf(field) + 1,
                                field.cancelOrderNo,
                                field.orgOrderNo,
                                field.errorMsg);
                            });

                            callback?.Invoke(true, string.Empty,
                                cb.retVal.Select(x => new Tuple<string, string, string>(x.orgOrderNo, x.cancelOrderNo, x.errorMsg)).ToList());
                        }
                        else
                        {
                            callback?.Invoke(false, ResourcesHelper.GetResource("Res_CancellationRequestSubmissionFailedErrorMessage") + "\n" + cb.sErrorMsg, null);
                        }
                    });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "batch cancel order exception![{0}]", ex.ErrorMsg);
                callback?.Invoke(false, string.Format(ResourcesHelper.GetResource("Res_CancellationFailedPleaseTryAgainLaterErrorMessage") + "\n{0}", ex.ErrorMsg), null);
            }
        }
        #endregion
    }
}
