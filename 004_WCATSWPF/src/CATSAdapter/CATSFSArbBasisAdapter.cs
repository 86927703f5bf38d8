/*
 * Keeps one basis row view model per future and tracking symbol pair and fills it from pushed
 * futures-spot basis data. SubFutureStockArbBasis starts the subscription; OnDispatch updates
 * existing rows in place through UpdateByInstance and adds new rows to an observable collection
 * under the CollectionSynchronization lock, which the views from CreateBasisView are built with.
 */
using CATSBizManager_CSharp;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Strategy.FutureStockArb;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.Windows.Threading;
using WCATSWPF.ViewModel;

namespace WCATSWPF.CATSAdapter
{
    public class CATSFSArbBasisAdapter
    {
        private static readonly object _mutext = new object();
        private static CATSFSArbBasisAdapter _instance;
        public static CATSFSArbBasisAdapter GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CATSFSArbBasisAdapter();
                }
                return _instance;
            }
        }

        public CollectionSynchronization CollectionSync { get; private set; }
        /// <summary>
        /// Keyed by the future symbol followed by the tracking symbol, concatenated with no
        /// separator.
        /// </summary>
        private readonly Dictionary<string, FutureStockArbBasisViewModel> _ArbPriceDiffInstanceMap = new Dictionary<string, FutureStockArbBasisViewModel>();
        private ObservableCollection<FutureStockArbBasisViewModel> _PriceDiffs;

        public CATSFSArbBasisAdapter()
        {
            CollectionSync = new CollectionSynchronization();
            _PriceDiffs = new ObservableCollection<FutureStockArbBasisViewModel>();
        }

        public void DoEnableCollectionSynchronization()
        {
            CollectionSync.DoEnableCollectionSynchronization(_PriceDiffs);
        }
        /// <summary>
        /// The view is built over the same collection and sync lock that OnDispatch takes when
        /// adding rows.
        /// </summary>
        public SyncNeedListCollecitonView CreateBasisView()
        {
            return SyncNeedListCollecitonView.SafeCreateView(_PriceDiffs, CollectionSync.GetCollectionSyncLock());
        }

        /// <summary>
        /// Does nothing if either argument is null. Rates use a two-decimal percent format, basis
        /// two fixed decimals, and a zero future or tracking price becomes NaN; other prices get a
        /// format using the symbol's price precision.
        /// </summary>
        public static void UpdateByInstance(FutureStockArbBasisViewModel vm, FutureStockBasises instance)
        {
            if (vm == null || instance == null)
                return;

            vm.SpotRate = new UIPrice(instance.dblSpotRate, 0, "p2");
            vm.AnnualYield = new UIPrice(instance.dblAnnualYield, 0, "p2");
            vm.TrackSymbolFull = instance.sTrackingSymbol;
            vm.FutureSymbolFull = instance.sFutureSymbol;
            vm.Basis = new UIPrice(instance.dblBasis, 0, "n2");
            vm.RemainingDays = instance.nRemainDays;
            vm.DueDate = WHelper.IntToDate(instance.nDueDate);
            vm.FuturePrice = instance.dblFuturePrice == 0 ? new UIPrice(double.NaN) : new UIPrice(instance.dblFuturePrice, instance.dblFuturePrice, "n" + WHelper.GetPricePrecision(instance.sFutureSymbol));
            vm.TrackPrice = instance.dblTrackingPrice == 0 ? new UIPrice(double.NaN) : new UIPrice(instance.dblTrackingPrice, instance.dblTrackingPrice, "n" + WHelper.GetPricePrecision(instance.sTrackingSymbol));
            vm.IndexOrETF = instance.bIndexNotETF;
            vm.IsValid = instance.bIsValid;
        }

        public static void SubFutureStockArbBasis()
        {
            // Pushed data goes to BizSubFSBasisCallback; the second callback only logs whether the
            // subscription succeeded.
            CATSBizManager.GetInstance().GetCatsTrdManager().SubFutureStockBasises(CATSAsyncCallbackHandler.BizSubFSBasisCallback, (cb) =>
            {
                if (cb.nRetCode == 0)
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "SubFutureStockBasises sucseed.");
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Debug, "SubFutureStockBasises failed.error:{0}", cb.sErrorMsg);
                }
            });
        }

        /// <summary>
        /// Pushes arrive as a list of batches; each basis either updates its existing row or gets a
        /// new row that is stored in the map and added to the collection.
        /// </summary>
        public static void OnDispatch(IList<List<FutureStockBasises>> basisList)
        {
            if (basisList == null || basisList.Count == 0)
                return;
            foreach (List<FutureStockBasises> basises in basisList)
            {
                foreach (FutureStockBasises basis in basises)
                {
                    var mapInstance = GetInstance()._ArbPriceDiffInstanceMap;
                    if (mapInstance.ContainsKey(basis.sFutureSymbol + basis.sTrackingSymbol))
                    {
                        UpdateByInstance(mapInstance[basis.sFutureSymbol + basis.sTrackingSymbol], basis);
                    }
                    else
                    {
                        var view_model = new FutureStockArbBasisViewModel();
                        UpdateByInstance(view_model, basis);
                        mapInstance[basis.sFutureSymbol + basis.sTrackingSymbol] = view_model;

                        // Only additions take the collection lock, since updates change properties
                        // of rows already in the collection.
                        lock (CATSFSArbBasisAdapter.GetInstance().CollectionSync.GetCollectionSyncLock())
                        {
                            GetInstance()._PriceDiffs.Add(view_model);
                        }
                    }
                }
            }
        }
    }
}
