/*
 * Mirrors the account manager's arbitrage iterations and their per-symbol details into observable
 * view-model collections that WPF views bind to, and totals their PnL and market values.
 * OnDispatch drives a full refresh in a fixed order: first the iteration list, then each
 * iteration's detail set, then the totals and the open-position fields. Market-data updates re-run
 * only the totals. Each iteration and each detail is held twice: once in a dictionary keyed by
 * arbitrage id or symbol for lookup, and once in an observable collection for display, which is
 * changed only inside its CollectionSynchronization lock. Subscribing to arbitrage pushes is a
 * separate static step, guarded by a flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using CATSBizManager_CSharp;
using DordeRo;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// GetInstance hands out one shared instance, and the per-arbitrage dictionaries below all use
    /// the arbitrage id as their key.
    /// </summary>
    public class CATSArbIterationAdapter
    {
        /// <summary>
        /// Guards the lazy creation in GetInstance, so concurrent first callers get the same
        /// instance.
        /// </summary>
        private static readonly object _mutext = new object();
        /// <summary>
        /// Set to true under _SubLock before the subscribe call, so SubArbIteration subscribes at
        /// most once; the flag stays true even if that call throws.
        /// </summary>
        public static bool _HasDoSub = false;

        private static CATSArbIterationAdapter _instance = null;
        private static object _SubLock = new object();
        /// <summary>
        /// Bound collection of iterations for the list view; it is only changed inside
        /// IterationCollectionSync's lock.
        /// </summary>
        private ObservableCollection<FutureStockArbIterationViewModel> _Arbiterations = null;

        /// <summary>
        /// Maps each arbitrage id to the same view-model object held in _Arbiterations.
        /// </summary>
        private Dictionary<string, FutureStockArbIterationViewModel> _ArbiterationsMap =
            new Dictionary<string, FutureStockArbIterationViewModel>();

        /// <summary>
        /// Holds, for each arbitrage id, its detail view models keyed by symbol;
        /// CalculatePnlAndMarketValue indexes this for every id in _ArbiterationsMap, so an entry
        /// must exist for each one.
        /// </summary>
        private Dictionary<string, Dictionary<string, FutureStockArbIterationDetailViewModel>> _ArbiterationDetailsMap =
          new Dictionary<string, Dictionary<string, FutureStockArbIterationDetailViewModel>>();

        /// <summary>
        /// Holds, for each arbitrage id, the bound collection containing the same detail objects as
        /// _ArbiterationDetailsMap.
        /// </summary>
        private Dictionary<string, ObservableCollection<FutureStockArbIterationDetailViewModel>> _ArbiterationDetailsList
            = new Dictionary<string, ObservableCollection<FutureStockArbIterationDetailViewModel>>();

        /// <summary>
        /// Holds, for each arbitrage id, the sync object whose lock guards the matching collection
        /// in _ArbiterationDetailsList.
        /// </summary>
        private Dictionary<string, CollectionSynchronization> _ArbiterationDetailLockList = new Dictionary<string, CollectionSynchronization>();

        public static CATSArbIterationAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSArbIterationAdapter();
                }
                return _instance;
            }
        }

        public CollectionSynchronization IterationCollectionSync { get; private set; }
        public CATSArbIterationAdapter()
        {
            IterationCollectionSync = new CollectionSynchronization();
            _Arbiterations = new ObservableCollection<FutureStockArbIterationViewModel>();

            // Every market-data update recomputes the per-iteration totals from the current detail
            // PnL, without re-reading the iteration or detail lists.
            CATSMDSnapshotAdapter.MDUpdatedEvent += new Action<List<string>>(CATSMDSnapshotAdapter_MDUpdatedEvent);
        }

        void CATSMDSnapshotAdapter_MDUpdatedEvent(List<string> obj)
        {
            CalculatePnlAndMarketValue();
        }

        public void DoEnableCollectionSynchronization()
        {
            IterationCollectionSync.DoEnableCollectionSynchronization(_Arbiterations);
        }

        /// <summary>
        /// Order matters here. The detail refresh walks _ArbiterationsMap as just rebuilt, and
        /// CalculatePnlAndMarketValue indexes _ArbiterationDetailsMap with every key of that map,
        /// so running the totals before the detail refresh would throw KeyNotFoundException for a
        /// newly added iteration.
        /// </summary>
        public void OnDispatch()
        {
            UpdateIterationList();
            UpdateIterationDetailList();

            CalculatePnlAndMarketValue();
            ExtraInfoUpdate();
        }

        private void ExtraInfoUpdate()
        {
            List<FutureStockArbIterationViewModel> copyIteration = null;
            // Copies the collection under its lock, so the loop below works on a snapshot and is
            // not affected by concurrent adds or removes.
            lock (IterationCollectionSync.GetCollectionSyncLock())
            {
                copyIteration = _Arbiterations.ToList();
            }

            copyIteration.ForEach(x =>
            {
                // An iteration with no detail entry passes null to CalcOpenMarketValue and ends up
                // with HasPosition false.
                var detail = _ArbiterationDetailsList.ContainsKey(x.ArbitrageId) ? _ArbiterationDetailsList[x.ArbitrageId].ToList() : null;
                var val = FutureStockArbIterationViewModel.CalcOpenMarketValue(detail);

                x.StockOpenMarketValue = val.Item1;
                x.FutureOpenMarketValue = val.Item2;
                // A position remains when cumulative sells and buys of any symbol differ: bought
                // 300 and sold 200 gives 100, so true; bought and sold 200 each gives 0.
                x.HasPosition = detail != null && detail.Exists(y => y.SellQty - y.BuyQty != 0);
            });
        }

        public SyncNeedListCollecitonView CreateIterationListView()
        {
            // The view is created with the same lock that guards changes to _Arbiterations.
            return SyncNeedListCollecitonView.SafeCreateView(_Arbiterations, IterationCollectionSync.GetCollectionSyncLock());
        }

        public SyncNeedListCollecitonView CreateIterationDetailListView(string arbitrageId)
        {
            // A null or empty id, or an id not yet loaded by a dispatch, yields null rather than a
            // view.
            if (string.IsNullOrEmpty(arbitrageId))
            {
                return null;
            }

            if (_ArbiterationDetailsList.ContainsKey(arbitrageId))
            {
                // UpdateIterationDetails stores the list and its sync object together, so a key
                // present in the list dictionary also has a lock entry.
                return SyncNeedListCollecitonView.SafeCreateView(_ArbiterationDetailsList[arbitrageId], _ArbiterationDetailLockList[arbitrageId].GetCollectionSyncLock());
            }

            return null;
        }

        private void CalculatePnlAndMarketValue()
        {
            foreach (KeyValuePair<string, FutureStockArbIterationViewModel> kvp in _ArbiterationsMap)
            {
                //calc in collectionlock, read no necessary to lock
                FutureStockArbIterationViewModel iteration = kvp.Value;
                // All totals start as NaN and stay NaN when an iteration has no details, so an
                // empty iteration shows NaN rather than zero.
                double PnlDouble = double.NaN, RealizedPnlDouble = double.NaN, UnrealizedPnlDouble = double.NaN, FutureMarketValue = double.NaN, StockMarketValue = double.NaN;

                Dictionary<string, FutureStockArbIterationDetailViewModel> details = _ArbiterationDetailsMap[kvp.Key];
                if (details != null && details.Count > 0)
                {
                    PnlDouble = 0.0;
                    RealizedPnlDouble = 0.0;
                    UnrealizedPnlDouble = 0.0;
                    FutureMarketValue = 0.0;
                    StockMarketValue = 0.0;
                    foreach (KeyValuePair<string, FutureStockArbIterationDetailViewModel> kvpDetail in details)
                    {
                        FutureStockArbIterationDetailViewModel detail = kvpDetail.Value;
                        CATSBizManager_CSharp.Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(detail.Symbol);

                        // A null or NaN detail value adds 0, so one missing figure does not turn
                        // the whole total into NaN; for example, detail PnLs of 120.5, NaN and -20
                        // sum to 100.5.
                        RealizedPnlDouble += (detail.RealizedPnl != null && !detail.RealizedPnl.IsNaN) ? detail.RealizedPnl.Value : 0.0;
                        UnrealizedPnlDouble += (detail.UnrealizedPnl != null && !detail.UnrealizedPnl.IsNaN) ? detail.UnrealizedPnl.Value : 0.0;
                        PnlDouble += (detail.Pnl != null && !detail.Pnl.IsNaN) ? detail.Pnl.Value : 0.0;

                        // A detail whose symbol has no commodity still counts toward the PnL
                        // totals but adds nothing to either market value.
                        if (commodity != null)
                        {
                            // Commodity types IF and CF are summed as futures market value; every
                            // other type is summed as stock market value.
                            if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_IF || commodity.m_strCommodityType == CATSBizBase.COM_TYPE_CF)
                            {
                                FutureMarketValue += (detail.MarketValue != null && !detail.MarketValue.IsNaN) ? detail.MarketValue.Value : 0.0;
                            }
                            else
                            {
                                StockMarketValue += (detail.MarketValue != null && !detail.MarketValue.IsNaN) ? detail.MarketValue.Value : 0.0;
                            }
                        }
                    }
                }

                iteration.Pnl = new UIPrice(PnlDouble, 0.00, "n2");
                iteration.RealizedPnl = new UIPrice(RealizedPnlDouble, 0.00, "n2");
                iteration.UnrealizedPnl = new UIPrice(UnrealizedPnlDouble, 0.00, "n2");
                iteration.FutureMarketValue = new UIPrice(FutureMarketValue, FutureMarketValue, "n2");
                iteration.StockMarketValue = new UIPrice(StockMarketValue, StockMarketValue, "n2");
            }
        }

        public static void SubArbIteration()
        {
            // Once _HasDoSub is set, later calls return without subscribing again, even after a
            // failed attempt.
            lock (_SubLock)
            {
                if (!_HasDoSub)
                {
                    _HasDoSub = true;

                    try
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "Biz SubArbIteration");
                        // The first delegate is handed to SubArbitrage as its callback; the second
                        // only logs the returned code and error message.
                        CATSBizManager.GetInstance().GetCatsAcctManager().SubArbitrage(CATSAsyncCallbackHandler.BizSubFSIterationCallback, cb =>
                        {
                            WHelper.AppendEventLog(LogLevel.Debug, "Biz SubArbitrage CB:{0},{1}", cb.nRetCode, cb.sErrorMsg);
                        }, 0);
                    }
                    catch (CATSBizException e)
                    {
                        // On a CATSBizException the error is logged, shown and added as a local
                        // alert, and the flag is not reset.
                        WHelper.AppendEventLog(LogLevel.Error, LogShowType.ConsoleEventMsgBox, "", "Failed to subscribe to arbitrage details", "Failed to subscribe to arbitrage details. Please contact technical personnel for details:{0}", e.ErrorMsg);
                        WCATSWPF.ViewModel.Other.ClientAlertManager.Singleton.AppendLocalAlert(string.Format(ResourcesHelper.GetResource("Res_FailedToSubscribeToArbitrageDetails") + "{0}", e.ErrorMsg), "");
                    }
                }
            }
        }

        private void UpdateIterationList()
        {
            //(ID, vm)
            HashSet<string> existingID = new HashSet<string>();
            // Iterations with status 11 are left out here, so the pruning below treats them as
            // gone and removes them from both the map and the collection.
            CATSBizManager.GetInstance().GetCatsAcctManager().GetArbitrageList().Where(x => x.nStatus != 11).ToList().ForEach(arbInfo =>
            {
                existingID.Add(arbInfo.sArbitrageId);

                FutureStockArbIterationViewModel iterationVm = null;
                // A known id is updated in place, so bound rows keep their object identity. A new
                // view model is filled in before it is added to the map and the collection.
                if (_ArbiterationsMap.TryGetValue(arbInfo.sArbitrageId, out iterationVm))
                {
                    UpdateByInstance(iterationVm, arbInfo);
                }
                else
                {
                    iterationVm = new FutureStockArbIterationViewModel();
                    UpdateByInstance(iterationVm, arbInfo);
                    _ArbiterationsMap[arbInfo.sArbitrageId] = iterationVm;
                    lock (IterationCollectionSync.GetCollectionSyncLock())
                    {
                        _Arbiterations.Add(iterationVm);
                    }
                }
            });

            // Removes every id not returned in this round. The predicate uses v.ArbitrageId, which
            // UpdateByInstance set equal to the key; the collection is pruned separately, under
            // its lock.
            WHelper.RemoveDicAll(_ArbiterationsMap, (k, v) => !existingID.Contains(v.ArbitrageId));
            lock (IterationCollectionSync.GetCollectionSyncLock())
            {
                _Arbiterations.RemoveAll(v => !existingID.Contains(v.ArbitrageId));
            }
        }

        private void UpdateIterationDetailList()
        {
            HashSet<string> existingID = new HashSet<string>();
            // Refreshes the details of every iteration still in the map, creating its storage the
            // first time the id is seen.
            foreach (var kv in _ArbiterationsMap)
            {
                existingID.Add(kv.Key);
                UpdateIterationDetails(kv.Key);
            }

            // Drops the details and bound lists of iterations that were removed.
            WHelper.RemoveDicAll(_ArbiterationDetailsMap, (k, v) => !existingID.Contains(k));
            WHelper.RemoveDicAll(_ArbiterationDetailsList, (k, v) => !existingID.Contains(k));
        }

        /// <summary>
        /// Two set of data to maintain,dic for realtime update and append, collection for view
        /// 两套数据，字典，用于实时更新、附加，列表用于绘制
        /// </summary>
        /// <param name="arbitrageId"></param>
        private void UpdateIterationDetails(string arbitrageId)
        {
            Dictionary<string, FutureStockArbIterationDetailViewModel> details;
            if (_ArbiterationDetailsMap.TryGetValue(arbitrageId, out details))
            {
                UpdateIterationDetails(arbitrageId, details, _ArbiterationDetailsList[arbitrageId], _ArbiterationDetailLockList[arbitrageId]);
            }
            else
            {
                // The first time an id is seen, the dictionary, the bound list and its sync object
                // are created and stored under the same key, which CreateIterationDetailListView
                // relies on.
                details = new Dictionary<string, FutureStockArbIterationDetailViewModel>();
                _ArbiterationDetailsMap[arbitrageId] = details;

                ObservableCollection<FutureStockArbIterationDetailViewModel> detailList = new ObservableCollection<FutureStockArbIterationDetailViewModel>();
                _ArbiterationDetailsList[arbitrageId] = detailList;

                CollectionSynchronization collectionSync = new CollectionSynchronization();
                // Synchronization is enabled on the new list before any item is added to it.
                collectionSync.DoEnableCollectionSynchronization(detailList);
                _ArbiterationDetailLockList[arbitrageId] = collectionSync;

                UpdateIterationDetails(arbitrageId, details, detailList, collectionSync);
            }
        }

        private static void UpdateIterationDetails(string arbitrageId, Dictionary<string, FutureStockArbIterationDetailViewModel> details, ObservableCollection<FutureStockArbIterationDetailViewModel> detailList, CollectionSynchronization collectionSync)
        {
            HashSet<string> existingSymbol = new HashSet<string>();
            // Details are keyed by symbol, so a symbol repeated in one result updates the same
            // view model instead of adding a second row.
            CATSBizManager.GetInstance().GetCatsAcctManager().GetArbitrageDetails(arbitrageId).ForEach(d =>
            {
                FutureStockArbIterationDetailViewModel detailVm = null;
                if (details.TryGetValue(d.sSymbol, out detailVm))
                {
                    UpdateDetail(detailVm, d);
                }
                else
                {
                    detailVm = new FutureStockArbIterationDetailViewModel();
                    UpdateDetail(detailVm, d);
                    details[d.sSymbol] = detailVm;
                    lock (collectionSync.GetCollectionSyncLock())
                    {
                        detailList.Add(detailVm);
                    }
                }
                // Records every returned symbol, whether updated or new, for the pruning below.
                existingSymbol.Add(d.sSymbol);
            });

            WHelper.RemoveDicAll(details, (k, v) => !existingSymbol.Contains(k));
            // Like the add above, this removal from the bound list is done under
            // collectionSync's lock.
            lock (collectionSync.GetCollectionSyncLock())
            {
                // Rows are matched by Symbol, which UpdateDetail set from the same sSymbol used as
                // the dictionary key.
                detailList.RemoveAll(x => !existingSymbol.Contains(x.Symbol));
            }
        }

        private static void UpdateDetail(FutureStockArbIterationDetailViewModel vm, ArbitrageDetails detail)
        {
            //price
            string precision = "f" + WHelper.GetPricePrecision(detail.sSymbol).ToString();
            vm.ArbitrageId = detail.sArbitrageId;
            vm.AcctType = detail.sAcctType;
            vm.Acct = detail.sAcct;
            vm.Symbol = detail.sSymbol;
            vm.BuyAvgPrice = new UIPrice(detail.dblCumBuyAvgPx, detail.dblCumBuyAvgPx, precision);
            vm.TargetQty = detail.nTargetQty;
            vm.BuyQty = detail.nCumBuyQty;
            vm.SellAvgPrice = new UIPrice(detail.dblCumSellAvgPx, detail.dblCumSellAvgPx, precision);
            vm.SellQty = detail.nCumSellQty;
            // Runs after quantities and prices are set, so the detail's own PnL and market value
            // use this update's figures.
            vm.CalculatePnlAndMarketValue();
        }

        public static void UpdateByInstance(FutureStockArbIterationViewModel vm, Arbitrages arbInfo)
        {
            vm.ArbitrageId = arbInfo.sArbitrageId;
            vm.FutureAcctType = arbInfo.sAcctType_Future;
            vm.FutureAcct = arbInfo.sAcct_Future;
            vm.FutureQty = arbInfo.nFutureTargetQty;
            vm.FutureSymbol = arbInfo.sFutureCode;
            vm.Status = arbInfo.nStatus;
            vm.Message = arbInfo.sMessage;

            vm.StockAcctType = arbInfo.sAcctType_Stock;
            vm.StockAcct = arbInfo.sAcct_Stock;
            // An sBasketOrEtf value of "0" sets BasketOrETF true; any other value, including null,
            // sets it false.
            vm.BasketOrETF = arbInfo.sBasketOrEtf == "0" ? true : false;
            vm.BasketName = arbInfo.sBasketCode;
            // The date and time strings are each converted with ToInt(-1) before IntToDatetime
            // combines them.
            vm.OpenTime = WHelper.IntToDatetime(arbInfo.sOpenDate.ToInt(-1), arbInfo.sOpenTime.ToInt(-1));
            vm.OpenInstanceID = arbInfo.sOpenAIID;
            vm.TrackingSymbol = arbInfo.sIndexCode;
            vm.OpenTriggerBasis = arbInfo.sOpenTrigerBasis;
            vm.OpenBasis = arbInfo.sOpenBasis;
            vm.CloseTriggerBasis = arbInfo.sCloseTrigerBasis;
            vm.CloseBasis = arbInfo.sCloseBasis;

            // Joins the RipExchange results for the future symbol and the basket name with "_". It
            // reads FutureSymbol and BasketName, so it must run after they are assigned above.
            vm.GroupKey = $"{WHelper.RipExchange(vm.FutureSymbol)}_{WHelper.RipExchange(vm.BasketName)}";
        }

    }
}
