/*
 * Holds an observable cache of order-update view models keyed by order number and connects it to
 * the CATS business manager's order-update subscriptions. DoSubOrderUpdate subscribes the
 * manager's sub accounts once and hooks account lifecycle events so that accounts appearing later
 * are subscribed too. Normal accounts subscribe directly. CEP-node accounts first pull their order
 * history in pages through a FlatBuffer query and then subscribe. OnDispatch turns incoming
 * batches into view models with CopyOrder, merges them into the SourceCache and raises a weak
 * refresh event on the UI dispatcher, while OnDispatchReset rebuilds the cache from the manager's
 * stored orders.
 */
using CATSBizManager_CSharp;
using DynamicData;
using DynamicData.Kernel;
using Google.FlatBuffers;
using protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Other;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// The one instance owns the order cache, while subscription, pagination and cancel helpers are
    /// static and share only the static flags and the event wrapper.
    /// </summary>
    public class CATSOrderUpdateExAdapter : BindableBase
    {
        /// <summary>
        /// Creates the instance lazily under _Mutex. IsBusyLogDisable is read only at that moment,
        /// so ConvertOrderUpdate logs every order until the singleton has first been touched, and
        /// later setting changes are not picked up.
        /// </summary>
        public static CATSOrderUpdateExAdapter Singleton
        {
            get
            {
                lock (_Mutex)
                {
                    if (_Singleton == null)
                    {
                        _Singleton = new CATSOrderUpdateExAdapter();
                        IsBusyLogDisable = BasicSettingViewModel.BusyLogDisable();
                    }
                    return _Singleton;
                }
            }
        }

        private static CATSOrderUpdateExAdapter _Singleton;
        /// <summary>
        /// Orders requested per TDS fetch page. A page holding fewer orders than this ends
        /// pagination.
        /// </summary>
        private const int PageSize = 500;

        private static bool IsBusyLogDisable { get; set; } = false;

        /// <summary>
        /// Runs its body at most once per process. _HasDoSub is set under _SubLock before any work,
        /// so repeated calls from SubOrders and SubOrderupdate return at once, and the event
        /// handlers below are attached only once and never detached.
        /// </summary>
        public static void DoSubOrderUpdate()
        {
            lock (_SubLock)
            {
                if (_HasDoSub)
                    return;
                _HasDoSub = true;
                // The same list goes to both paths. SubOrderUpdate keeps only the non-CEP accounts
                // and SubCEPOrderUpdate keeps only the CEP ones, so the IsCepNodeLogin test splits
                // the accounts between them.
                List<CATSSubAcct> subAccts = CATSBizManager.GetInstance().GetCatsAcctManager().GetSubAcctList();
                SubOrderUpdate(subAccts);
                SubCEPOrderUpdate(subAccts);


                // Handlers that bring an account into use first call BizSubOrderUpdateCallback
                // with null and then subscribe just that one account. The cast requires the event
                // args to be GlobalHelper.AccountEventArgs, and any other type throws
                // InvalidCastException.
                GlobalHelper.GetInstance().AccountVerified += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    List<CATSSubAcct> subList = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubOrderUpdate(subList);
                    SubCEPOrderUpdate(subList);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountAdded += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    List<CATSSubAcct> subList = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubOrderUpdate(subList);
                    SubCEPOrderUpdate(subList);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                // Removal, unauthorization and logout make no new subscription. They only run the
                // null callback and reset the tag status.
                GlobalHelper.GetInstance().AccountRemoved += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountAuthorized += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    List<CATSSubAcct> subList = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubOrderUpdate(subList);
                    SubCEPOrderUpdate(subList);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountUnAuthorized += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                GlobalHelper.GetInstance().AccountUnlogined += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
                // A credit close account is handled like a verified or added account and is
                // subscribed on its own.
                GlobalHelper.GetInstance().CreditCloseAccountSubOrderUpdate += (object sender, EventArgs e) =>
                {
                    CATSAsyncCallbackHandler.BizSubOrderUpdateCallback(null);
                    List<CATSSubAcct> subList = new List<CATSSubAcct>() { ((GlobalHelper.AccountEventArgs)e).Account };
                    SubOrderUpdate(subList);
                    SubCEPOrderUpdate(subList);
                    CATSTagAdapter.Singleton.ResetAddTagStatus();
                };
            }
        }
        /// <summary>
        /// Guards only singleton creation. Subscription uses the separate _SubLock, so the two
        /// locks never nest here.
        /// </summary>
        private static object _Mutex = new Object();
        private static bool _HasDoSub = false;
        private static object _SubLock = new Object();

        /// <summary>
        /// Set to true by OnDispatch and OnDispatchReset even when the batch turns out empty, so it
        /// records that a dispatch arrived, not that orders exist.
        /// </summary>
        public bool HasTradeOrderUpdated { get; set; }

        /// <summary>
        /// An account qualifies if it is valid, or if it is a consultant login account seen by a
        /// manager, or if it is one of the three HS close account types. IsValidOrder and the
        /// OnDispatchReset filter repeat this rule, so all three must change together.
        /// </summary>
        private static bool CanSubscribe(CATSSubAcct subAcct)
        {
            return CATSAccountInfoAdapter.IsAccountValide(subAcct.acct, subAcct.acctType)
                || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(subAcct.acctType, subAcct.acct))
                || CATSBizBase.IsHsCreditCloseAcct(subAcct.acctType)
                || CATSBizBase.IsHsStockCloseAcct(subAcct.acctType)
                || CATSBizBase.IsHsHKCloseAcct(subAcct.acctType);
        }
        /// <summary>
        /// Subscribes each non-CEP account for live order updates and does no history fetch first.
        /// </summary>
        private static void SubOrderUpdate(List<CATSSubAcct> subAccts)
        {
            // A global switch turns off every subscription, and a null list is ignored.
            if (WHelper.IsNotSubOrderTradeUpdate || subAccts == null)
            {
                return;
            }
            subAccts = subAccts.Where(x => !WHelper.IsCepNodeLogin(x.acctType, x.acct)).ToList();
            // The privilege is read once per call and picks SubOrderUpdateEx when enabled,
            // otherwise SubOrderUpdate. The false flag here contrasts with the true flag the CEP
            // path passes after loading history itself.
            bool useEx = FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER_AUTO);
            subAccts.ForEach(subAcct =>
            {
                // The try sits inside the per-account lambda, so a CATSBizException for one
                // account is logged and alerted without stopping the remaining accounts.
                try
                {
                    if (!CanSubscribe(subAcct))
                    {
                        // Returning from the lambda skips only this account.
                        return;
                    }
                    if (useEx)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "Biz SubOrderUpdateEx: " + subAcct.acctType + "_" + subAcct.acct);
                        CATSBizManager.GetInstance().GetCatsAcctManager().SubOrderUpdateEx(subAcct, false, CATSAsyncCallbackHandler.BizSubOrderUpdateCallback, CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback, (cb) =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "Biz SubOrderUpdateExCB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                        });
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "Biz SubOrderUpdate: " + subAcct.acctType + "_" + subAcct.acct);
                        CATSBizManager.GetInstance().GetCatsAcctManager().SubOrderUpdate(subAcct, false, CATSAsyncCallbackHandler.BizSubOrderUpdateCallback, CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback, (cb) =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "Biz SubOrderUpdateCB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                        });
                    }
                }
                catch (CATSBizException ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, "Subscription account " + subAcct.acct + " Order flow failed, please log in the system again:" + ex.ErrorMsg);
                    ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_SubscriptionAccount") + subAcct.acct + ResourcesHelper.GetResource("Res_OrderFlowFailure") + ex.ErrorMsg, "");
                }
            });
        }
        /// <summary>
        /// Starts CEP subscriptions for the CEP-node accounts in the list that pass CanSubscribe.
        /// It returns without waiting for any of them.
        /// </summary>
        public static void SubCEPOrderUpdate(List<CATSSubAcct> subAccts)
        {
            if (WHelper.IsNotSubOrderTradeUpdate || subAccts == null)
            {
                return;
            }
            subAccts.Where(x => WHelper.IsCepNodeLogin(x.acctType, x.acct)).ToList().ForEach(subAcct =>
            {
                if (CanSubscribe(subAcct))
                {
                    // Each account runs on its own task, so a caller holding _SubLock does not
                    // wait for the history fetch, which can take up to the ten-second timeout.
                    Task.Factory.StartNew(() => SubCEPOrderUpdate(subAcct));
                }
            });
        }
        /// <summary>
        /// Nothing awaits this async void method. The order it keeps is history first, then the
        /// normal or Ex subscription with the history flag set to true, then the CEP-specific
        /// subscription.
        /// </summary>
        private static async void SubCEPOrderUpdate(CATSSubAcct subAcct)
        {
            if (subAcct == null)
            {
                return;
            }
            // Returns once the first page has been handled or has timed out. Later pages may still
            // be loading in the background when the subscriptions below are made.
            await QueryCEPOrderUpdates(subAcct.acctType, subAcct.acct);
            try
            {
                // The branch order is reversed from SubOrderUpdate, but the mapping is the same:
                // privilege on means SubOrderUpdateEx.
                if (!FuncPrivilegeConst.IsEnabled(FuncPrivilegeConst.FUNC_DBFUNIQUEID_SCAN_ORDER_AUTO))
                {
                    WHelper.AppendEventLog(LogLevel.Info, "Biz SubOrderUpdate skiphis: " + subAcct.acctType + "_" + subAcct.acct);
                    CATSBizManager.GetInstance().GetCatsAcctManager().SubOrderUpdate(subAcct, true, CATSAsyncCallbackHandler.BizSubOrderUpdateCallback, CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback, (cb) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "Biz SubOrderUpdateCB skiphis:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                    });
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Info, "Biz SubOrderUpdateEx skiphis: " + subAcct.acctType + "_" + subAcct.acct);
                    CATSBizManager.GetInstance().GetCatsAcctManager().SubOrderUpdateEx(subAcct, true, CATSAsyncCallbackHandler.BizSubOrderUpdateCallback, CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback, (cb) =>
                    {
                        WHelper.AppendEventLog(LogLevel.Debug, "Biz SubOrderUpdateExCB skiphis:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                    });
                }
                WHelper.AppendEventLog(LogLevel.Info, "Biz SubCEPOrderUpdate: " + subAcct.acctType + "_" + subAcct.acct);
                // The CEP-specific subscription is made in addition to the normal or Ex one, not
                // instead of it.
                CATSBizManager.GetInstance().GetCatsAcctManager().SubCEPOrderUpdate(subAcct, CATSAsyncCallbackHandler.BizSubOrderUpdateCallback, CATSAsyncCallbackHandler.BizSubAlertCancelRejectCallback, (cb) =>
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "Biz SubCEPOrderUpdateCB:{0}_{1}_{2}_{3}", subAcct.acctType, subAcct.acct, cb.nRetCode, cb.sErrorMsg);
                });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "Subscription cep account " + subAcct.acct + " Order flow failed, please log in the system again:" + ex.ErrorMsg);
                ClientAlertManager.Singleton.AppendLocalAlert(ResourcesHelper.GetResource("Res_SubscriptionCEPOrderUpdateError") + subAcct.acct + ResourcesHelper.GetResource("Res_OrderFlowFailure") + ex.ErrorMsg, "");
            }
        }
        /// <summary>
        /// Registered handlers run on the UI dispatcher after every OnDispatch that yields view
        /// models and after every OnDispatchReset. The sender is null and the EventArgs are empty.
        /// </summary>
        public static void RegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.RegisterHandler(handler);
        }
        /// <summary>
        /// Takes the same delegate instance that was registered.
        /// </summary>
        public static void UnRegisterWeakRefreshEvent(EventHandler handler)
        {
            _EventWrapper.UnRegisterHandler(handler);
        }

        private static WeakReferenceEventWrapper _EventWrapper = new WeakReferenceEventWrapper();
        /// <summary>
        /// Handed out through GetCollectionSyncLock for callers to lock. Nothing in this class
        /// takes it.
        /// </summary>
        private object _CollectionSyncLock = new object();
        /// <summary>
        /// Keyed by OrderNo, so AddOrUpdate with an existing order number replaces the stored view
        /// model rather than adding a second one.
        /// </summary>
        private ISourceCache<OrderUpdateViewModel, string> _OrdersSource = new SourceCache<OrderUpdateViewModel, string>(order => order.OrderNo);
        /// <summary>
        /// Built in the constructor. SubOrderupdate returns a fresh AsObservableCache over the same
        /// source instead of this field.
        /// </summary>
        private readonly IObservableCache<OrderUpdateViewModel, string> _AllOrders;
        private CATSOrderUpdateExAdapter()
        {
            HasTradeOrderUpdated = false;
            _AllOrders = _OrdersSource.AsObservableCache();
        }
        public object GetCollectionSyncLock() { return _CollectionSyncLock; }
        /// <summary>
        /// Emits refresh notifications for the items already cached, which lets bound views pick up
        /// changes made in place, such as through UpdateOrderTag.
        /// </summary>
        public void RefreshSource() { _OrdersSource.Refresh(); }
        /// <summary>
        /// Makes sure subscription has started, then returns a snapshot list. Later updates do not
        /// change the returned list.
        /// </summary>
        public List<OrderUpdateViewModel> SubOrders(Func<OrderUpdateViewModel, bool> filter = null)
        {
            DoSubOrderUpdate();
            if (filter == null)
            {
                return _OrdersSource.Items.ToList();
            }
            return _OrdersSource.Items.Where(x => filter(x)).ToList();
        }
        public int GetCount()
        {
            return _OrdersSource.Count;
        }
        /// <summary>
        /// Returns null for an unknown order number.
        /// </summary>
        public OrderUpdateViewModel GetOrderByOrderNo(string orderNo)
        {
            return _OrdersSource.Lookup(orderNo).ValueOrDefault();
        }
        /// <summary>
        /// An unknown order counts as not completed.
        /// </summary>
        public bool OrderIsCompleted(string orderNo)
        {
            var t = _OrdersSource.Lookup(orderNo).ValueOrDefault();
            return t != null && WHelper.OrderIsCompleted((OrderStatus)t.Status);
        }
        public bool ExistOrder(string orderNo)
        {
            return _OrdersSource.Lookup(orderNo).HasValue;
        }
        /// <summary>
        /// Changes the cached view model directly instead of going through Edit, so the cache emits
        /// no change set. An unknown order number is ignored.
        /// </summary>
        public void UpdateOrderTag(string orderNo, string tag)
        {
            var t = _OrdersSource.Lookup(orderNo).ValueOrDefault();
            if (t != null)
            {
                t.Tag = tag;
            }
        }
        /// <summary>
        /// Distinct correlation ids of orders whose CorrType is exactly "ALGO", case-sensitive.
        /// </summary>
        public IEnumerable<string> GetAlgoCorrIds()
        {
            return _OrdersSource.Items.Where(x => x.CorrType == "ALGO").Select(x => x.CorrId).Distinct().ToList();
        }
        /// <summary>
        /// Fills a view model from a business order. Instrument-derived fields are computed only
        /// while vm.OrderNo is still empty, meaning on a new view model, so a reused view model
        /// keeps its first multiplier and precision.
        /// </summary>
        public static void CopyOrder(OrderUpdateViewModel vm, CATSBizOrderUpdate order)
        {
            if (string.IsNullOrEmpty(vm.OrderNo))
            {
                Commodity instrumentInfo = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(order.m_strSymbol);
                double mulitplier = CATSBizBase.GetCommodityMultiplier(instrumentInfo, order.strAcctType);
                bool isPriceForAmount = true;
                // For bonds of subtype GZNHG the filled amount is quantity times 100 and ignores
                // price. Filling 10 gives a FilledAmount of 1000, while a normal order with 200
                // filled at 10.5 and a multiplier of 1 gives 2100.
                if (instrumentInfo != null && instrumentInfo.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && instrumentInfo.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_GZNHG)
                {
                    isPriceForAmount = false;
                    mulitplier = 100;
                }
                vm.IsPriceForAmount = isPriceForAmount;
                vm.Multiplier = mulitplier;
                vm.PricePrecision = WHelper.GetPricePrecision(instrumentInfo);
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
            // Time strings are parsed together with the order date.
            vm.OrderTime = order.m_strOrderTime.ToDateTimeNew(order.m_strOrderDate);
            vm.LastTime = order.m_strLastTime.ToDateTimeNew(order.m_strOrderDate);
            vm.OrderDate = order.m_strOrderDate;
            // Cancelled quantity is not subtracted. With 1000 ordered, 300 filled and 700
            // cancelled, this still shows 700.
            vm.OrderRemainQty = order.m_nOrderQty - order.m_nFilledQty;
            vm.OrderType = order.m_strOrderType;
            vm.Status = order.m_nStatus;
            vm.Symbol = order.m_strSymbol;
            vm.Text = order.m_strText;
            vm.TradeSide = order.m_strTradeSide;
            vm.Payload = order.m_strPayLoad;
            vm.ClOrderNo = order.m_strClOrderNo;
            // Uses vm.IsPriceForAmount and vm.Multiplier, which are set above only on a new view
            // model and otherwise carried over from an earlier copy.
            vm.FilledAmount = vm.IsPriceForAmount ? (order.m_nFilledQty * order.m_dblAvgPrice * vm.Multiplier) : (order.m_nFilledQty * vm.Multiplier);
            // Fill ratio from 0 to 1, with zero order quantity guarded. For example, 300 of 1000
            // gives 0.3.
            vm.ArcProgressViewModel.Percent = vm.OrderQty == 0 ? 0 : (double)vm.FilledQty / vm.OrderQty;
            vm.ExtAcct = order.m_extAcct;
            vm.StockAcct = order.m_strStockAcct;

            // 获取zya8 运营id
            if(WHelper.IsZYA8Acct(order.strAcctType) && !string.IsNullOrEmpty(order.m_strPayLoad))
            {
                // OperatorId is overwritten only when extraction finds an id. Otherwise any
                // earlier value stays.
                string? zya8OptId = WHelper.ExtractZYA8OptId(order.m_strPayLoad);
                if (zya8OptId != null)
                {
                    vm.OperatorId = zya8OptId;
                }
            }
        }
        /// <summary>
        /// Starts subscription if needed. Each call wraps the same source in a new observable
        /// cache.
        /// </summary>
        public IObservableCache<OrderUpdateViewModel, string> SubOrderupdate()
        {
            DoSubOrderUpdate();
            return _OrdersSource.AsObservableCache();
        }
        /// <summary>
        /// The same account rule as CanSubscribe, applied to the order's own account fields. A null
        /// order is rejected.
        /// </summary>
        private bool IsValidOrder(CATSBizOrderUpdate order)
        {
            return order != null && (CATSAccountInfoAdapter.IsAccountValide(order.strAcct, order.strAcctType) || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(order.strAcctType, order.strAcct)) || CATSBizBase.IsHsStockCloseAcct(order.strAcctType) || CATSBizBase.IsHsCreditCloseAcct(order.strAcctType) || CATSBizBase.IsHsHKCloseAcct(order.strAcctType));
        }
        /// <summary>
        /// Merges a batch of order updates into the cache and notifies refresh listeners. A null or
        /// empty batch only sets HasTradeOrderUpdated.
        /// </summary>
        public void OnDispatch(List<CATSBizOrderUpdate> orders)
        {
            HasTradeOrderUpdated = true;
            if (orders == null || orders.Count == 0)
            {
                return;
            }

            // Orders failing IsValidOrder are dropped. Every surviving order gets a new view
            // model, so CopyOrder computes instrument fields each time and the new object replaces
            // any cached one with the same OrderNo.
            var viewModels = orders.Where(IsValidOrder).Select(order =>
            {
                OrderUpdateViewModel vm = new OrderUpdateViewModel();
                CopyOrder(vm, order);
                return vm;
            }).ToList();
            // 有一些发送接口，服务器回复空白的OrderUpdate,则无需要通知界面更新
            if (viewModels.Count == 0)
            {
                return;
            }
            // One Edit applies the whole batch, so observers get a single change set.
            _OrdersSource.Edit(updater => updater.AddOrUpdate(viewModels));
            // BeginInvoke queues the notification without blocking the dispatching thread.
            // Handlers run on the UI thread after the cache has already changed.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _EventWrapper.DoHandler(null, new EventArgs());
            });
        }
        /// <summary>
        /// Rebuilds the cache from the order store held by the account manager. Observers first see
        /// the clear, then one add batch per qualifying account.
        /// </summary>
        public void OnDispatchReset()
        {
            WHelper.AppendEventLog(LogLevel.Info, "DispatchReset order update");
            HasTradeOrderUpdated = true;
            _OrdersSource.Clear();
            // This keeps valid accounts, consultant login accounts seen by a manager, and the HS
            // close account types that CanSubscribe allows.
            var validAccts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide || (CATSAccountInfoAdapter.GetCATSAccountInfo().IsManager && CATSAccountInfoAdapter.IsConsultantLoginAccount(x.AcctType, x.Account)) || CATSBizBase.IsHsCreditCloseAcct(x.AcctType) || CATSBizBase.IsHsStockCloseAcct(x.AcctType) || CATSBizBase.IsHsHKCloseAcct(x.AcctType)).ToList();
            validAccts.ForEach(acct =>
            {
                // The selector builds a new view model for each stored order, in the same way as
                // OnDispatch.
                var items = CATSBizManager.GetInstance().GetCatsAcctManager().Select_OrderUpdate(acct.AcctType, acct.Account, (x) =>
                {
                    OrderUpdateViewModel vm = new OrderUpdateViewModel();
                    CopyOrder(vm, x);
                    return vm;
                });
                _OrdersSource.Edit(updater => updater.AddOrUpdate(items));
            });
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                _EventWrapper.DoHandler(null, new EventArgs());
            });
        }
        /// <summary>
        /// Sends one batch cancel for all items. A null or empty input returns without calling the
        /// callback. The callback gets a success flag, a message and a list of tuples holding the
        /// original order number, the cancel order number and an error message.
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
            List<BatchCancelByOrderNosField> fields = toCancel.Select(x => new BatchCancelByOrderNosField()
            {
                acct = x.Acct,
                acctType = x.AcctType,
                orderNo = x.OrderNoToCancel
            }).ToList();
            try
            {
                CATSBizManager.GetInstance().GetCatsTrdManager().BatchCancelByOrderNos(fields, (cb) =>
                {
                    // A zero return code means the batch was accepted. Each entry may still carry
                    // its own errorMsg, which is passed on in the tuples.
                    if (cb.nRetCode == 0)
                    {
                        cb.retVal.ForEach(x =>
                        {
                            // IndexOf gives a 1-based position for the log line.
                            WHelper.AppendEventLog(LogLevel.Debug, "{0}. cancelOrderNo[{1}] orgOrderNo[{2}] errorMsg[{3}]", cb.retVal.IndexOf(x) + 1, x.cancelOrderNo, x.orgOrderNo, x.errorMsg);
                        });
                        callback?.Invoke(true, string.Empty, cb.retVal.Select(x => new Tuple<string, string, string>(x.orgOrderNo, x.cancelOrderNo, x.errorMsg)).ToList());
                    }
                    else
                    {
                        // On failure the tuple list is null and the message joins a localized
                        // prefix with the server error.
                        callback?.Invoke(false, ResourcesHelper.GetResource("Res_CancellationRequestSubmissionFailedErrorMessage")! + "\n" + cb.sErrorMsg, null);
                    }
                });
            }
            catch (CATSBizException ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, "batch cancel order exception![{0}]", ex.ErrorMsg);
                callback?.Invoke(false, string.Format(ResourcesHelper.GetResource("Res_CancellationFailedPleaseTryAgainLaterErrorMessage")! + "\n{0}", ex.ErrorMsg), null);
            }
        }
        /// <summary>
        /// Loads CEP order history starting at position 0. The first page is awaited with a
        /// timeout, and if it succeeds with a returned position id of at least PageSize, the
        /// remaining pages load in the background. For example, a returned 500 continues from 500
        /// and a returned 320 stops. The check compares the position id, not the page's order
        /// count.
        /// </summary>
        public static async Task QueryCEPOrderUpdates(string acctType, string acct)
        {
            int nextPositionId = 0;
            CATSBizManager.GetInstance().GetCatsAcctManager().RegisterOrderUpdateEvent(CATSAsyncCallbackHandler.BizSubOrderUpdateCallback);
            KeyValuePair<bool, int> firstQueryRet = await ProcessFirstQueryWithTimeout(acctType, acct, nextPositionId);
            if (firstQueryRet.Key && firstQueryRet.Value >= PageSize)
            {
                // The pagination task is not awaited, so callers resume after the first page.
                _ = Task.Run(() => ContinuePagination(acctType, acct, firstQueryRet.Value));
            }
        }
        /// <summary>
        /// Returns true with the next position id on success, or false with 0 after a failure, a
        /// timeout or an exception.
        /// </summary>
        private static async Task<KeyValuePair<bool, int>> ProcessFirstQueryWithTimeout(string acctType, string acct, int nextPositionId)
        {
            try
            {
                // The request carries account type, account, an empty order number, the start
                // position and the page size. It is built as a FlatBuffer and sent as base64.
                FlatBufferBuilder builder = new FlatBufferBuilder(1024);
                StringOffset acctTypeOffset = builder.CreateString(acctType);
                StringOffset acctOffset = builder.CreateString(acct);
                StringOffset orderNoOffset = builder.CreateString("");
                var request = TdsFetchOrderRequest.CreateTdsFetchOrderRequest(builder, acctTypeOffset, acctOffset, orderNoOffset, nextPositionId, PageSize);
                builder.Finish(request.Value);
                string flatBufferBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchOrder_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");
                var queryTask = CATSUtilityAdapter.QueryTradeFlatBuffer("TDS_fetchOrder_B64", flatBufferBase64, CATSBizManager.GetInstance(), 0);
                // A ten-second timer races the query. If the timer wins, the result is false and
                // the query task is left running with its result unread.
                var timeout = Task.Delay(10000);
                var completedTask = await Task.WhenAny(queryTask, timeout);
                if (completedTask == queryTask)
                {
                    var res = await queryTask;
                    if (res.nRetCode == 0)
                    {
                        var orderRsp = TdsFetchOrderResponse.GetRootAsTdsFetchOrderResponse(res.retVal);
                        WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchOrder_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{orderRsp.NextPositionId},{orderRsp.OrderLength}");
                        nextPositionId = orderRsp.NextPositionId;
                        // Only non-empty pages are passed to the account manager through
                        // UpdateWhenOrderUpdate.
                        if (orderRsp.OrderLength > 0)
                        {
                            var orders = ConvertOrderUpdate(orderRsp);
                            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenOrderUpdate(acctType, acct, orders);
                        }
                        return new KeyValuePair<bool, int>(true, nextPositionId);
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPOrderUpdates {acctType}（{acct}）failed in nextPositionId {nextPositionId}： {res.sErrorMsg}");
                        return new KeyValuePair<bool, int>(false, 0);
                    }
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, "QueryCEPOrderUpdates timeout: " + acctType + "_" + acct);
                    return new KeyValuePair<bool, int>(false, 0);
                }
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPOrderUpdates first exception: {acctType}_{acct},{ex.Message}");
                return new KeyValuePair<bool, int>(false, 0);
            }
        }
        /// <summary>
        /// Fetches pages from the given position until a page holds fewer than PageSize orders, a
        /// page comes back empty, a request fails or an exception occurs.
        /// </summary>
        private static async Task ContinuePagination(string acctType, string acct, int initialNextPositionId)
        {
            try
            {
                int nextPositionId = initialNextPositionId;
                // Starts at 1 to count the first page. The loop stops once queryTimes reaches
                // 2000, so it fetches at most 1999 further pages of 500 orders each.
                int queryTimes = 1;
                int cnt = 0;
                do
                {
                    queryTimes++;
                    FlatBufferBuilder builder = new FlatBufferBuilder(1024);
                    StringOffset acctTypeOffset = builder.CreateString(acctType);
                    StringOffset acctOffset = builder.CreateString(acct);
                    StringOffset orderNoOffset = builder.CreateString("");
                    var request = TdsFetchOrderRequest.CreateTdsFetchOrderRequest(builder, acctTypeOffset, acctOffset, orderNoOffset, nextPositionId, PageSize);
                    builder.Finish(request.Value);
                    string flatBufferBase64 = Convert.ToBase64String(builder.DataBuffer.ToSizedArray());
                    WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchOrder_B64: {acctType}_{acct}_{nextPositionId}_{PageSize}");
                    var res = await CATSUtilityAdapter.QueryTradeFlatBuffer("TDS_fetchOrder_B64", flatBufferBase64, CATSBizManager.GetInstance(), 0);
                    if (res.nRetCode == 0)
                    {
                        var orderRsp = TdsFetchOrderResponse.GetRootAsTdsFetchOrderResponse(res.retVal);
                        WHelper.AppendEventLog(LogLevel.Info, $"Biz TDS_fetchOrder_B64 result: {acctType}_{acct}_{nextPositionId}_{PageSize}:{orderRsp.NextPositionId},{orderRsp.OrderLength}");
                        nextPositionId = orderRsp.NextPositionId;
                        cnt = orderRsp.OrderLength;
                        // An empty page ends the loop before any update is made.
                        if (orderRsp.OrderLength <= 0)
                        {
                            break;
                        }
                        var orders = ConvertOrderUpdate(orderRsp);
                        CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenOrderUpdate(acctType, acct, orders);
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPOrderUpdates continue {acctType}（{acct}）failed in nextPositionId {nextPositionId}：{res.sErrorMsg}");
                        return;
                    }
                    // Pauses 100 ms between pages by blocking the current thread-pool thread.
                    Thread.Sleep(100);
                } while (cnt >= PageSize && queryTimes < 2000);
            }
            catch (Exception ex)
            {
                WHelper.AppendEventLog(LogLevel.Error, $"QueryCEPOrderUpdates continue exception: {acctType}_{acct},{ex.Message}");
            }
        }
        /// <summary>
        /// Maps each order in a fetch response to a CATSBizOrderUpdate. Quantities are cast to int
        /// and OrderTime becomes its string form. Fields the initializer does not set, such as
        /// payload and client order number, stay as the constructor leaves them.
        /// </summary>
        public static List<CATSBizOrderUpdate> ConvertOrderUpdate(TdsFetchOrderResponse orderRsp)
        {
            List<CATSBizOrderUpdate> orders = new List<CATSBizOrderUpdate>();
            for (int i = 0; i < orderRsp.OrderLength; i++)
            {
                // Value on the nullable entry throws if an entry is missing, and both callers
                // catch that as a general exception.
                var item = orderRsp.Order(i).Value;
                var order = new CATSBizOrderUpdate()
                {
                    strAcctType = item.AcctType,
                    strAcct = item.Acct,
                    m_strSymbol = item.Symbol,
                    m_nOrderQty = (int)item.OrderQty,
                    m_dblOrderPrice = item.OrderPrice,
                    m_strTradeSide = item.TradeSide,
                    m_strOrderType = item.OrderType,
                    m_strOrderParam = item.OrderParam,
                    m_strOrderNo = item.OrderNo,
                    m_nFilledQty = (int)item.FilledQty,
                    m_dblAvgPrice = item.AvgPrice,
                    m_nCancelQty = (int)item.CancelQty,
                    m_strOrderTime = item.OrderTime.ToString(),
                    m_strCorrType = item.CorrType,
                    m_strCorrId = item.CorrId,
                    m_nStatus = item.Status,
                    m_strOrderDate = item.OrderDate,
                    m_strText = item.Text,
                    m_strCatsAcct = item.CatsAcct,
                    m_strLastTime = item.LastTime
                };
                // EQD trade sides are converted back using the instrument's commodity type. An
                // unknown symbol passes an empty type.
                if (CATSBizBase.IsEQDAcct(order.strAcctType))
                {
                    var instrument = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(order.m_strSymbol);
                    order.m_strTradeSide = CATSBizBase.EQDTradeSideConvertBack(order.m_strTradeSide, instrument?.m_strCommodityType ?? string.Empty);
                }
                if (CATSBizBase.IsSWAPAcct(order.strAcctType))
                {
                    // SWAP accounts map the server's trade side back to the terminal's own form.
                    order.m_strTradeSide = CATSBizBase.SWAPTradeSideConvertBack(order.m_strTradeSide);
                }
                orders.Add(order);
            }
            // Logs one line per order unless busy logging was disabled when the singleton was
            // created.
            if (!IsBusyLogDisable)
            {
                orders.ForEach(x =>
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"CACH.QueryOrderUpdate: {x.m_strOrderNo}, {x.m_nStatus}, {x.strAcctType}, {x.strAcct}, {x.m_strSymbol}, {x.m_strTradeSide}, {x.m_nOrderQty}, {x.m_nFilledQty}");
                });
            }
            return orders;
        }
    }
}
