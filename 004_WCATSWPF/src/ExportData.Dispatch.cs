/*
 * Turns the data bound to a grid into CSV lines for export. GetCSVData takes an untyped data
 * object and an ExportDataType, recovers a typed list of row view models from it, and passes that
 * list to the matching formatter of this partial class. In most branches the runtime shape of data
 * is tested in a fixed order (ICollectionView, a concrete asset collection, or a plain typed
 * sequence), and the first match wins. Where the source is shared, rows are copied with ToList or
 * ToArray while a lock is held, so formatting runs on a snapshot after the lock is released. The
 * lock is either an adapter-wide lock from CATSAssetAdapter.Singleton or the SyncObject of a
 * SyncNeedListCollecitonView. A few types first call a refresh method on the object passed in, and
 * two types ignore data entirely.
 */
namespace WCATSWPF
{
    using CATSAdapter;
    using CATSBizManager_CSharp;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using WCATSWPF.ViewModel;
    using WCATSWPF.ViewModel.FinancingMargin;
    using WCATSWPF.ViewModel.Mine;
    using WCATSWPF.ViewModel.SecuritiesLending;
    using WCATSWPF.ViewModel.Strategy;
    using WCATSWPF.ViewModel.Strategy.ETF;
    using WCATSWPF.ViewModel.Strategy.FutureStockArb;
    using WCATSWPF.ViewModel.Strategy.GYBB;
    using WCATSWPF.ViewModel.Strategy.GYT0;
    using WCATSWPF.ViewModel.Strategy.GXPair3;
    using WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition;
    using WCATSWPF.ViewModel.Strategy.PortfolioService;
    using WCATSWPF.ViewModel.Strategy.TTrade;
    using WCATSWPF.ViewModel.Strategy.VolT0;
    using WCATSWPF.ViewModel.TCA;
    using WCATSWPF.ViewModel.Trade;
    using WCATSWPF.ViewModel.Trade.LendEntrust;
    using WCATSWPF.ViewModel.Trade.T0TS;
    using WCATSWPF.ViewModel.OTC;

    public static partial class ExportData
    {
        /// <summary>
        /// The branch is chosen by type, not by the runtime class of data; inside the branch, the
        /// shape of data decides how rows are read. If the two disagree, the call can fail in
        /// different ways. For example, Orders with a view of position rows fails in
        /// Cast&lt;T&gt;() with InvalidCastException when the first wrong row is enumerated. If no
        /// shape test matches, the typed local stays null and is passed on. The result comes from a
        /// formatter of this class, from ExportData.Empty, or is null in the EQDFunds case.
        /// </summary>
        public static IEnumerable<string> GetCSVData(object data, ExportDataType type)
        {
            
            // A null data returns Empty before the switch is reached. GYT0SuccessWhite and
            // GYT0FailWhite never read data, but they still need a non-null argument to reach
            // their formatters.
            if (data == null)
            {
                return ExportData.Empty;
            }

            // Cases without braces share the switch block's declaration space, which is why every
            // local declared in them has a distinct name. Braced cases get their own scope.
            switch (type)
            {
                case ExportDataType.Orders:
                    // Stays null if data is neither of the two shapes tested below, and that null
                    // is handed to GetOrderCSVData unchanged.
                    IEnumerable<OrderUpdateViewModel> orders = null;
                    // Tested before the read-only collection. Enumerating a collection view yields
                    // only the rows it currently exposes, after any filter, in its current sort
                    // order, so the export matches what the grid shows.
                    if (data is ICollectionView)
                    {
                        // No lock is taken for orders. ToList still copies the rows, so
                        // GetOrderCSVData formats a fixed list even if the view changes
                        // afterwards.
                        orders = (data as ICollectionView).Cast<OrderUpdateViewModel>().ToList();
                    }
                    else if (data is ReadOnlyObservableCollection<OrderUpdateViewModel>)
                    {
                        // The collection already holds OrderUpdateViewModel, so Cast only changes
                        // the static type. ToList is what makes the copy.
                        orders = (data as ReadOnlyObservableCollection<OrderUpdateViewModel>).Cast<OrderUpdateViewModel>().ToList();
                    }
                    return ExportData.GetOrderCSVData(orders);
                case ExportDataType.StockPositions:
                    IEnumerable<AccountStockPositionViewModel> stockPositions = null;
                    // Only an ICollectionView is accepted for stock positions. Any other shape
                    // sends null to GetStockPosCSVData.
                    if (data is ICollectionView)
                    {
                        // The adapter's position lock is held only while the view is enumerated
                        // and copied, not while the CSV is built. The same lock object guards the
                        // credit, future, option and EQD position branches below.
                        lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                        {
                            stockPositions = (data as ICollectionView).Cast<AccountStockPositionViewModel>().ToList();
                        }
                    }
                    return ExportData.GetStockPosCSVData(stockPositions);
                case ExportDataType.CreditPositions:
                    IEnumerable<AccountCreditPositionViewModel> creditPositions = null;
                    if (data is ICollectionView)
                    {
                        lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                        {
                            // Copied under the same position lock as stock positions; rows that
                            // are not AccountCreditPositionViewModel make Cast throw during
                            // ToList.
                            creditPositions = (data as ICollectionView).Cast<AccountCreditPositionViewModel>().ToList();
                        }
                    }
                    // Credit positions go to GetStockPosCSVData as well, so that method name
                    // accepts credit rows and stock rows alike, whether through overloads or a
                    // shared parameter type.
                    return ExportData.GetStockPosCSVData(creditPositions);
                case ExportDataType.FuturePositions:
                    IEnumerable<AccountFuturePositionViewModel> futurePositions = null;
                    if (data is ICollectionView)
                    {
                        lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                        {
                            // Future rows are snapshotted under the shared position lock before
                            // GetFuturePosCSVData runs without it.
                            futurePositions = (data as ICollectionView).Cast<AccountFuturePositionViewModel>().ToList();
                        }
                    }
                    return ExportData.GetFuturePosCSVData(futurePositions);
                case ExportDataType.OptionPositions:
                    IEnumerable<AccountOptionPositionViewModel> optionPositions = null;
                    if (data is ICollectionView)
                    {
                        lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                        {
                            // Option rows follow the same pattern: copied under the position lock,
                            // then formatted without it.
                            optionPositions = (data as ICollectionView).Cast<AccountOptionPositionViewModel>().ToList();
                        }
                    }
                    return ExportData.GetOptionPosCSVData(optionPositions);
                case ExportDataType.EQDPositions:
                    IEnumerable<AccountEQDPositionViewModel> eQDPositions = null;
                    if (data is ICollectionView)
                    {
                        lock (CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock())
                        {
                            eQDPositions = (data as ICollectionView).Cast<AccountEQDPositionViewModel>().ToList();
                        }
                    }
                    // Like the other position types, a non-view data object leaves eQDPositions
                    // null for the formatter.
                    return ExportData.GetEQDPosCSVData(eQDPositions);
                case ExportDataType.StockFunds:
                    IEnumerable<AccountStockFundViewModel> stockFunds = null;
                    // Stock funds accept three shapes, tried in order: a view (fund lock), an
                    // AccountStockAssetCollection (asset lock), then a plain sequence of funds
                    // (fund lock).
                    if (data is ICollectionView)
                    {
                        lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                        {
                            stockFunds = (data as ICollectionView).Cast<AccountStockFundViewModel>().ToList();
                        }
                    }
                    else if (data is AccountStockAssetCollection)
                    {
                        // Asset rows are kept as AccountStockAssetViewModel here, not projected to
                        // their funds as in the credit, future, option and EQD branches, and they
                        // go to a separate formatter.
                        IEnumerable<AccountStockAssetViewModel> temp;
                        lock (CATSAssetAdapter.Singleton.GetAssetCollectionSyncLock()) // 其实是为了同步内部的资金
                        {
                            // The collection is copied inside the lock, so GetStockFundAssetCSVData
                            // works on a snapshot.
                            temp = (data as AccountStockAssetCollection).ToList();
                        }
        
                        // Returns directly, so the GetStockFundCSVData call at the end of this
                        // case is skipped for asset collections.
                        return ExportData.GetStockFundAssetCSVData(temp);
                    }
                    else if (data is IEnumerable<AccountStockFundViewModel>)
                    {
                        // A plain sequence is also copied under the fund lock, so a live fund list
                        // can be passed in and still be read consistently.
                        lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                        {
                            stockFunds = (data as IEnumerable<AccountStockFundViewModel>).ToList();
                        }
                    }
                   
                    // stockFunds is null here when data matched none of the three shapes.
                    return ExportData.GetStockFundCSVData(stockFunds);
                case ExportDataType.CreditFunds:
                    {
                        // The braces give this case its own scope, so creditFunds cannot clash
                        // with names in other cases.
                        IEnumerable<AccountCreditFundViewModel> creditFunds = null;
                        if (data is ICollectionView)
                        {
                            // Same fund lock as the stock fund view branch, held only for the
                            // copy.
                            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                            {
                                creditFunds = (data as ICollectionView).Cast<AccountCreditFundViewModel>().ToList();
                            }
                        }
                        else if (data is AccountCreditAssetCollection)
                        {
                            lock (CATSAssetAdapter.Singleton.GetAssetCollectionSyncLock()) // 其实是为了同步内部的资金
                            {
                                // Each asset contributes its Fund property, so the list has one
                                // fund per asset, in collection order. Because ToList forces the
                                // Select, the projection runs entirely inside the asset lock.
                                creditFunds = (data as AccountCreditAssetCollection).Select((x) => x.Fund).ToList();
                            }
                        }
                        else if (data is IEnumerable<AccountCreditFundViewModel>)
                        {
                            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                            {

                                // The plain fund sequence is materialised under the fund lock
                                // before the lock is released.
                                creditFunds = (data as IEnumerable<AccountCreditFundViewModel>).ToList();
                            }
                        }
                        // creditFunds is null if data was none of the three shapes.
                        return ExportData.GetCreditFundCSVData(creditFunds);
                    }
                case ExportDataType.FutureFunds:
                    {
                        IEnumerable<AccountFutureFundViewModel> futureFunds = null;
                        if (data is ICollectionView)
                        {
                            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                            {
                                // Future fund view rows are copied under the fund lock.
                                futureFunds = (data as ICollectionView).Cast<AccountFutureFundViewModel>().ToList();
                            }
                        }
                        else if (data is AccountFutureAssetCollection)
                        {
                            lock (CATSAssetAdapter.Singleton.GetAssetCollectionSyncLock()) // 其实是为了同步内部的资金
                            {
                                // The same projection as for credit: one Fund per asset, copied
                                // while the asset lock is held.
                                futureFunds = (data as AccountFutureAssetCollection).Select((x) => x.Fund).ToList();
                            }
                        }
                        else if (data is IEnumerable<AccountFutureFundViewModel>)
                        {
                            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                            {

                                futureFunds = (data as IEnumerable<AccountFutureFundViewModel>).ToList();
                            }
                        }
                        // Returns whatever list was built, or null when no shape matched.
                        return ExportData.GetFutureFundCSVData(futureFunds);
                    }
                case ExportDataType.OptionFunds:
                    {
                        IEnumerable<AccountOptionFundViewModel> optionFunds = null;
                        if (data is ICollectionView)
                        {
                            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                            {
                                // Option fund view rows are snapshotted under the fund lock.
                                optionFunds = (data as ICollectionView).Cast<AccountOptionFundViewModel>().ToList();
                            }
                        }
                        else if (data is AccountOptionAssetCollection)
                        {
                            lock (CATSAssetAdapter.Singleton.GetAssetCollectionSyncLock()) // 其实是为了同步内部的资金
                            {
                                // Projects each option asset to its Fund inside the asset lock,
                                // for the same reason as the credit branch.
                                optionFunds = (data as AccountOptionAssetCollection).Select((x) => x.Fund).ToList();
                            }
                        }
                        else if (data is IEnumerable<AccountOptionFundViewModel>)
                        {
                            lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                            {

                                optionFunds = (data as IEnumerable<AccountOptionFundViewModel>).ToList();
                            }
                        }
                        // optionFunds stays null for an unrecognised shape.
                        return ExportData.GetOptionFundCSVData(optionFunds);
                    }
                case ExportDataType.AssetSummary:
                    {
                        IEnumerable<AssetSummary> assetSummary = null;
                        // Only a typed sequence is accepted and no lock is taken. ToList copies it
                        // without any synchronisation.
                        if (data is IEnumerable<AssetSummary>)
                        {
                            assetSummary = (data as IEnumerable<AssetSummary>).ToList();
                        }

                        // assetSummary is null when data is some other object.
                        return ExportData.GetAssetSummaryCSVData(assetSummary);
                    }
                case ExportDataType.UniversalExecStatis:
                    IEnumerable<StrategyInstanceViewModel> universalStrategyStatis = null;
                    // This type accepts only a SyncNeedListCollecitonView. The view's own
                    // SyncObject guards enumeration, not an adapter lock.
                    if (data is SyncNeedListCollecitonView)
                    {
                        // data is read through two casts: once for SyncObject, and once as
                        // ICollectionView inside the lock. So the view class is expected to
                        // implement ICollectionView. If it did not, Cast would receive null and
                        // throw ArgumentNullException.
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            universalStrategyStatis = (data as ICollectionView).Cast<StrategyInstanceViewModel>().ToList();
                        }
                    }
                    // universalStrategyStatis is null if data was not the synced view.
                    return ExportData.GetUniversalStrategyStatisCSVData(universalStrategyStatis);
                case ExportDataType.AlgoPerformance:
                    TCADataGridViewModel algoPerformance = null;
                    // This case passes the grid view model itself rather than a list of rows. Any
                    // other object becomes null for GetAlgoPerformance.
                    if (data is TCADataGridViewModel)
                    {
                        algoPerformance = data as TCADataGridViewModel;
                    }
                    return ExportData.GetAlgoPerformance(algoPerformance);
                case ExportDataType.AgreeMargin:
                    IEnumerable<AccountCreditCompactViewModel> creditCompacts = null;
                    if (data is ICollectionView)
                    {
                        // Credit compacts have their own adapter lock, separate from the position,
                        // fund and asset locks.
                        lock (CATSAssetAdapter.Singleton.GetCreditCompactCollectionSyncLock())
                        {
                            creditCompacts = (data as ICollectionView).Cast<AccountCreditCompactViewModel>().ToList();
                        }
                    }
                    // creditCompacts stays null unless data is a collection view.
                    return ExportData.GetAgreeMarginCSVData(creditCompacts);
                case ExportDataType.ExecStatis:
                    IEnumerable<StrategyExecStatisDataViewModel> execStatisDetails = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Snapshot of the execution statistics rows, taken under the view's
                            // SyncObject.
                            execStatisDetails = (data as ICollectionView).Cast<StrategyExecStatisDataViewModel>().ToList();
                        }
                    }
                    // execStatisDetails is null when data is not a SyncNeedListCollecitonView.
                    return ExportData.GetStrategyStatisCSVData(execStatisDetails);
                case ExportDataType.ExecStatisEx:
                // Both ExecStatisEx types share this branch and differ only in the flag passed
                // below.
                case ExportDataType.ExecStatisExPreCloseMarketValue:
                    IEnumerable<StrategyExecStatisDataViewModel> execStatisDetailsEx = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            execStatisDetailsEx = (data as ICollectionView).Cast<StrategyExecStatisDataViewModel>().ToList();
                        }
                    }
                    // The flag is true only for ExecStatisExPreCloseMarketValue. For example, type
                    // ExecStatisEx compares unequal and passes false. One formatter serves both
                    // layouts.
                    return ExportData.GetStrategyStatisCSVDataEx(execStatisDetailsEx, type == ExportDataType.ExecStatisExPreCloseMarketValue);
                case ExportDataType.FutureStockArbDetail:
                    IEnumerable<FutureStockArbIterationDetailViewModel> futureStockArbDetailInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Iteration detail rows are copied while the view's SyncObject is
                            // held.
                            futureStockArbDetailInfos = (data as ICollectionView).Cast<FutureStockArbIterationDetailViewModel>().ToList();
                        }
                    }
                    // The list is null if data was not the synced view.
                    return ExportData.GetFutureStockArbDetailCSVData(futureStockArbDetailInfos);
                case ExportDataType.AgreeMarginConfirmRsp:
                    IEnumerable<AgreeMarginConfirmRspViewModel> agreeMarginConfirmRspInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Confirm-response rows from the synced view are copied under its
                            // SyncObject.
                            agreeMarginConfirmRspInfos = (data as ICollectionView).Cast<AgreeMarginConfirmRspViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginConfirmRspViewModel>)
                    {
                        // A plain sequence is passed on as is, with no copy and no lock. The
                        // formatter enumerates it later, in whatever state it is in at that time.
                        agreeMarginConfirmRspInfos = data as IEnumerable<AgreeMarginConfirmRspViewModel>;
                    }
                    return ExportData.GetAgreeMarginConfirmRspCSVData(agreeMarginConfirmRspInfos);
                case ExportDataType.EQDFunds:
                    IEnumerable<AccountEQDFundViewModel> eQDFunds = null;
                    // This type accepts two row classes, so it uses two locals. At most one of
                    // them is filled by the shape tests below.
                    IEnumerable<FundBaseViewModel> fundBaseInfos = null;
                    if (data is ICollectionView)
                    {
                        lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                        {
                            // EQD fund view rows are copied under the fund lock.
                            eQDFunds = (data as ICollectionView).Cast<AccountEQDFundViewModel>().ToList();
                        }
                    }
                    else if (data is AccountEQDAssetCollection)
                    {
                        lock (CATSAssetAdapter.Singleton.GetAssetCollectionSyncLock()) // 其实是为了同步内部的资金
                        {
                            // Projects each EQD asset to its Fund under the asset lock, as in the
                            // other asset-collection branches.
                            eQDFunds = (data as AccountEQDAssetCollection).Select((x) => x.Fund).ToList();
                        }
                    }
                    else if (data is IEnumerable<AccountEQDFundViewModel>)
                    {
                        lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                        {
                            // A typed EQD fund sequence matches before the FundBaseViewModel test,
                            // and it is copied under the fund lock.
                            eQDFunds = (data as IEnumerable<AccountEQDFundViewModel>).ToList();
                        }
                    }
                    else if (data is IEnumerable<FundBaseViewModel>)
                    {
                        lock (CATSAssetAdapter.Singleton.GetFundCollectionSyncLock())
                        {
                            // Base fund rows are also copied under the fund lock.
                            fundBaseInfos = (data as IEnumerable<FundBaseViewModel>).ToList();
                        }
                    }
                    // EQD fund rows are checked before base fund rows, and an empty list counts as
                    // no data. For example, a view with zero rows gives an empty eQDFunds and a
                    // null fundBaseInfos, so neither test passes.
                    if (eQDFunds != null && eQDFunds.Count() > 0)
                    {
                        return ExportData.GetEQDFundCSVData(eQDFunds);
                    }
                    if (fundBaseInfos != null && fundBaseInfos.Count() > 0)
                    {
                        // A second GetEQDFundCSVData taking FundBaseViewModel rows.
                        return ExportData.GetEQDFundCSVData(fundBaseInfos);
                    }
                    // When both lists are null or empty, the result is null rather than Empty, so
                    // a caller of this type must check for null.
                    return null;
                case ExportDataType.HistoricalProfitLoss:
                    IEnumerable<T0TSProfitInfoEx> t0TSProfitInfos = null;
                    // A ListCollectionViewEx is read without any lock. Any other shape leaves
                    // t0TSProfitInfos null for GetProfitCSVData.
                    ListCollectionViewEx profitCollectionView = data as ListCollectionViewEx;
                    if (profitCollectionView != null)
                    {
                        t0TSProfitInfos = profitCollectionView.Cast<T0TSProfitInfoEx>().ToList();
                    }
                    return ExportData.GetProfitCSVData(t0TSProfitInfos);
                
                case ExportDataType.TransactionsStatisticsDaily:
                    // The name is qualified with ViewModel.Mine to pick that
                    // TransactionsStatisticsDaily class. Any other object returns Empty.
                    var transStatis = data as ViewModel.Mine.TransactionsStatisticsDaily;
                    if (transStatis == null)
                        return ExportData.Empty;

                    // The statistics are recomputed right before View is read, so the export
                    // reflects current data.
                    transStatis.UpdateExecStatis();
                    // View's current items are cast to TransactionsStatisticsDailyEntry and copied
                    // without a lock, then formatted.
                    return ExportData.GetTransactionsStatisticsDailyCSVData(transStatis.View.Cast<TransactionsStatisticsDailyEntry>().ToList());
                case ExportDataType.DTradePnl:
                    {
                        // This type exports a single strategy instance, not a list. Any other
                        // object gives Empty.
                        var strategyViewModel = data as GYT0InstanceViewModel;
                        if (strategyViewModel == null)
                        {
                            return ExportData.Empty;
                        }
                        // The instance is wrapped in a one-element array, so
                        // GetPendingAndFillInfosCSVData, which takes a sequence of instances, can
                        // be reused for one instance.
                        return ExportData.GetPendingAndFillInfosCSVData(new GYT0InstanceViewModel[]{strategyViewModel});
                    }
                case ExportDataType.CreditCompact:
                    IEnumerable<CreditCompact> creditCompactInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Credit compact rows are copied under the view's SyncObject.
                            creditCompactInfos = (data as ICollectionView).Cast<CreditCompact>().ToList();
                        }
                    }
                    else if (data is IEnumerable<CreditCompact>)
                    {
                        // A plain CreditCompact sequence is passed on without a copy or a lock.
                        creditCompactInfos = data as IEnumerable<CreditCompact>;
                    }
                    return ExportData.GetRZRQAgreeConfirmRspCSVData(creditCompactInfos);
                case ExportDataType.TTradePnl:
                    // The TTrade counterpart of DTradePnl. A non-matching object returns Empty.
                    var tTradeStrategyViewModel = data as TTradeInstanceViewModel;
                    if (tTradeStrategyViewModel == null)
                    {
                        return ExportData.Empty;
                    }
                    // Again a one-element array, this time of TTradeInstanceViewModel, for the
                    // same GetPendingAndFillInfosCSVData name.
                    return ExportData.GetPendingAndFillInfosCSVData(new TTradeInstanceViewModel[]{tTradeStrategyViewModel});
                case ExportDataType.GXPair3:
                     // Fully qualified, and materialised as an array rather than a list. Only the
                     // synced view shape is accepted.
                     WCATSWPF.ViewModel.Strategy.GXPair3.GXPair3InstanceViewModel[] gxPair3InstanceViewModels = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // ToArray runs inside the lock, so the array is a fixed snapshot of
                            // the instances.
                            gxPair3InstanceViewModels = (data as ICollectionView).Cast<WCATSWPF.ViewModel.Strategy.GXPair3.GXPair3InstanceViewModel>().ToArray();
                        }
                    }
                    return ExportData.GetGXPair3CSVData(gxPair3InstanceViewModels);

                case ExportDataType.VolT0:
                    WCATSWPF.ViewModel.Strategy.VolT0.VolT0InstanceViewModel[] volT0InstanceViewModels = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // VolT0 instances are snapshotted to an array in the same way as
                            // GXPair3.
                            volT0InstanceViewModels = (data as ICollectionView).Cast<WCATSWPF.ViewModel.Strategy.VolT0.VolT0InstanceViewModel>().ToArray();
                        }
                    }
                    // volT0InstanceViewModels is null when data is not the synced view.
                    return ExportData.GetVolT0CSVData(volT0InstanceViewModels);
                case ExportDataType.CreditEnsloSecuQty:
                    IEnumerable<AccountCreditEnsloSecuQtyViewModel> creditEnso = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // ToArray here, although the local is typed as IEnumerable; the
                            // formatter gets an array snapshot.
                            creditEnso = (data as ICollectionView).Cast<AccountCreditEnsloSecuQtyViewModel>().ToArray();
                        }
                    }
                    return ExportData.GetCreditEnsloQtyCSVData(creditEnso);
                case ExportDataType.FinishedContract:
                    IEnumerable<AgreeMarginConfirmRspViewModel> finishedInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Finished contracts reuse AgreeMarginConfirmRspViewModel rows and are
                            // copied under SyncObject.
                            finishedInfos = (data as ICollectionView).Cast<AgreeMarginConfirmRspViewModel>().ToArray();
                        }
                    }
                    // Finished and unfinished contracts go to the same GetContractCSVData, so the
                    // two exports share one column layout.
                    return ExportData.GetContractCSVData(finishedInfos);
                case ExportDataType.UnfinishedContract:
                    IEnumerable<AgreeMarginConfirmRspViewModel> UnfinishedContractInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Unfinished contract rows are copied to an array under the view's
                            // SyncObject.
                            UnfinishedContractInfos = (data as ICollectionView).Cast<AgreeMarginConfirmRspViewModel>().ToArray();
                        }
                    }
                    return ExportData.GetContractCSVData(UnfinishedContractInfos);
                
                case ExportDataType.PromiseEntrust:
                    IEnumerable<AgreeMarginEntrustViewModel> promiseEntrustInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Promise entrust rows from the synced view are copied under its lock.
                            promiseEntrustInfos = (data as ICollectionView).Cast<AgreeMarginEntrustViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginEntrustViewModel>)
                    {
                        // A plain entrust sequence is passed through uncopied.
                        promiseEntrustInfos = data as IEnumerable<AgreeMarginEntrustViewModel>;
                    }
                    return ExportData.GetPromiseEntrustRspCSVData(promiseEntrustInfos);
                case ExportDataType.OrienteeringEntrust:
                    IEnumerable<AgreeMarginEntrustViewModel> OrienteeringEntrustInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // The same row class as PromiseEntrust, read the same way, but sent to
                            // a different formatter.
                            OrienteeringEntrustInfos = (data as ICollectionView).Cast<AgreeMarginEntrustViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginEntrustViewModel>)
                    {
                        OrienteeringEntrustInfos = data as IEnumerable<AgreeMarginEntrustViewModel>;
                    }
                    // The local and the method name are used as spelled. Both shapes end here.
                    return ExportData.GetOrienteeringEntrusttRspCSVData(OrienteeringEntrustInfos);
                case ExportDataType.Contract:
                    IEnumerable<AgreeMarginCompactViewModel> ContractInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Contract rows from the synced view are copied under SyncObject.
                            ContractInfos = (data as ICollectionView).Cast<AgreeMarginCompactViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginCompactViewModel>)
                    {
                        ContractInfos = data as IEnumerable<AgreeMarginCompactViewModel>;
                    }
                    // A plain AgreeMarginCompactViewModel sequence reaches GetContractRspCSVData
                    // without a copy.
                    return ExportData.GetContractRspCSVData(ContractInfos);
                case ExportDataType.HisContract:
                    IEnumerable<AgreeMarginCompactViewModel> HisContractInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Historical contracts use the same row class as Contract.
                            HisContractInfos = (data as ICollectionView).Cast<AgreeMarginCompactViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginCompactViewModel>)
                    {
                        HisContractInfos = data as IEnumerable<AgreeMarginCompactViewModel>;
                    }
                    // Historical contracts have their own formatter, GetHisContractRspCSVData.
                    return ExportData.GetHisContractRspCSVData(HisContractInfos);
                case ExportDataType.Entrust:
                    IEnumerable<AgreeMarginEntrustViewModel> agreeMarginEntrust = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Entrust rows are snapshotted under the view's lock.
                            agreeMarginEntrust = (data as ICollectionView).Cast<AgreeMarginEntrustViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginEntrustViewModel>)
                    {
                        agreeMarginEntrust = data as IEnumerable<AgreeMarginEntrustViewModel>;
                    }
                    // The formatter also receives the export type, fixed here to Entrust.
                    return ExportData.GetEntrustRspCSVData(agreeMarginEntrust, ExportDataType.Entrust);
                case ExportDataType.AgreeMarginEntrust:
                    IEnumerable<AgreeMarginRspViewModel> agreeMarginRsp = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Agree-margin response rows are copied under SyncObject.
                            agreeMarginRsp = (data as ICollectionView).Cast<AgreeMarginRspViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginRspViewModel>)
                    {
                        agreeMarginRsp = data as IEnumerable<AgreeMarginRspViewModel>;
                    }
                    // agreeMarginRsp is null if data is neither shape.
                    return ExportData.GetAgreeMarginEntrustCSVData(agreeMarginRsp);
                case ExportDataType.SecuritiesEnquiry:
                    IEnumerable<MarginTargetViewModel> marginTargetInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Margin target rows from the synced view are copied inside the lock.
                            marginTargetInfos = (data as ICollectionView).Cast<MarginTargetViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<MarginTargetViewModel>)
                    {
                        marginTargetInfos = data as IEnumerable<MarginTargetViewModel>;
                    }
                    // A plain sequence is enumerated later by the formatter, not here.
                    return ExportData.GetSecuritiesEnquiryCSVData(marginTargetInfos);
                case ExportDataType.AssureTarget:
                    IEnumerable<AssureTargetViewModel> assureTargetInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Assure target rows are copied under SyncObject.
                            assureTargetInfos = (data as ICollectionView).Cast<AssureTargetViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AssureTargetViewModel>)
                    {
                        assureTargetInfos = data as IEnumerable<AssureTargetViewModel>;
                    }
                    // Both accepted shapes feed GetSecuritiesAssureTargetCSVData.
                    return ExportData.GetSecuritiesAssureTargetCSVData(assureTargetInfos);
                case ExportDataType.BuyBackHisRecord:
                    IEnumerable<GYBBHisFilledQtyDetailEx> buyBackHisRecordInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Buy-back history rows are snapshotted under the view's lock.
                            buyBackHisRecordInfos = (data as ICollectionView).Cast<GYBBHisFilledQtyDetailEx>().ToList();
                        }
                    }
                    else if (data is IEnumerable<GYBBHisFilledQtyDetailEx>)
                    {
                        buyBackHisRecordInfos = data as IEnumerable<GYBBHisFilledQtyDetailEx>;
                    }
                    // buyBackHisRecordInfos is null for any other shape of data.
                    return ExportData.GetBuyBackHisRecordCSVData(buyBackHisRecordInfos);
                case ExportDataType.TicketDetail:
                    IEnumerable<ContractVoucherInputViewModel> ticketDetailInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Voucher input rows are copied under SyncObject for the detail
                            // export.
                            ticketDetailInfos = (data as ICollectionView).Cast<ContractVoucherInputViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ContractVoucherInputViewModel>)
                    {
                        ticketDetailInfos = data as IEnumerable<ContractVoucherInputViewModel>;
                    }
                    // The ticket detail and ticket total exports take the same row class and
                    // differ only in formatter.
                    return ExportData.GetTicketDetailCSVData(ticketDetailInfos);
                case ExportDataType.TicketTotal:
                    IEnumerable<ContractVoucherInputViewModel> ticketTotalInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Copied the same way as TicketDetail.
                            ticketTotalInfos = (data as ICollectionView).Cast<ContractVoucherInputViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ContractVoucherInputViewModel>)
                    {
                        ticketTotalInfos = data as IEnumerable<ContractVoucherInputViewModel>;
                    }
                    // Totals are produced by GetTicketTotalCSVData from the same kind of rows.
                    return ExportData.GetTicketTotalCSVData(ticketTotalInfos);
                case ExportDataType.ContractErrorData:
                    IEnumerable<ContractVoucherImportModel> importErrorInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Import error rows are copied under the view's lock.
                            importErrorInfos = (data as ICollectionView).Cast<ContractVoucherImportModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ContractVoucherImportModel>)
                    {
                        importErrorInfos = data as IEnumerable<ContractVoucherImportModel>;
                    }
                    // Contract and orientation-contract import errors share
                    // ContractVoucherImportModel but use separate formatters.
                    return ExportData.GetImportContractErrorInfoCSVData(importErrorInfos);
                case ExportDataType.OrientationContractErrorData:
                    IEnumerable<ContractVoucherImportModel> importtErrorZDCHTInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // The local name is used as spelled. The rows are copied under
                            // SyncObject.
                            importtErrorZDCHTInfos = (data as ICollectionView).Cast<ContractVoucherImportModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ContractVoucherImportModel>)
                    {
                        importtErrorZDCHTInfos = data as IEnumerable<ContractVoucherImportModel>;
                    }
                    // Orientation-contract error rows go to their own formatter.
                    return ExportData.GetImportOrientationContractErrorInfoCSVData(importtErrorZDCHTInfos);
                case ExportDataType.DelayErrorData:
                    IEnumerable<ImportForwordDataViewModel> delayErrorDataInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Forward-import error rows are snapshotted under the lock.
                            delayErrorDataInfos = (data as ICollectionView).Cast<ImportForwordDataViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ImportForwordDataViewModel>)
                    {
                        delayErrorDataInfos = data as IEnumerable<ImportForwordDataViewModel>;
                    }
                    // delayErrorDataInfos is null when data matches neither shape.
                    return ExportData.GetImportDelayErrorInfoCSVData(delayErrorDataInfos);
                case ExportDataType.GiveBackErrorData:
                    IEnumerable<ImportReturnDataViewModel> giveBackErrorDataInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Return-import error rows are copied under SyncObject.
                            giveBackErrorDataInfos = (data as ICollectionView).Cast<ImportReturnDataViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ImportReturnDataViewModel>)
                    {
                        giveBackErrorDataInfos = data as IEnumerable<ImportReturnDataViewModel>;
                    }
                    // Both shapes end in GetImportGiveBackErrorInfoCSVData.
                    return ExportData.GetImportGiveBackErrorInfoCSVData(giveBackErrorDataInfos);
                case ExportDataType.BasketDetail:
                    IEnumerable<ContractVoucherInputViewModel> basketDetailInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Basket detail reuses ContractVoucherInputViewModel rows, copied
                            // under the lock.
                            basketDetailInfos = (data as ICollectionView).Cast<ContractVoucherInputViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ContractVoucherInputViewModel>)
                    {
                        basketDetailInfos = data as IEnumerable<ContractVoucherInputViewModel>;
                    }
                    // A plain sequence is passed on uncopied for basket detail.
                    return ExportData.GetBasketDetailInfoCSVData(basketDetailInfos);
                case ExportDataType.ExpireInfo:
                    IEnumerable<ExpireManageInputViewModel> expireInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Expiry rows are snapshotted under the view's SyncObject.
                            expireInfos = (data as ICollectionView).Cast<ExpireManageInputViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ExpireManageInputViewModel>)
                    {
                        expireInfos = data as IEnumerable<ExpireManageInputViewModel>;
                    }
                    // expireInfos is null for any other shape.
                    return ExportData.GetExpireInfoCSVData(expireInfos);

                case ExportDataType.BondImpawnStockDetail:
                    IEnumerable<SecuImpawnAmtQryItem> bondImpawnStockInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Bond pledge rows from the synced view are copied under its lock.
                            bondImpawnStockInfos = (data as ICollectionView).Cast<SecuImpawnAmtQryItem>().ToList();
                        }
                    }
                    else if (data is IEnumerable<SecuImpawnAmtQryItem>)
                    {
                        bondImpawnStockInfos = data as IEnumerable<SecuImpawnAmtQryItem>;
                    }
                    // A plain SecuImpawnAmtQryItem sequence is passed through directly.
                    return ExportData.GetBondImpawnStockCSVData(bondImpawnStockInfos);

                case ExportDataType.BidRound:
                    IEnumerable<AuctionPrameViewModel> bidRoundInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Bid round rows use AuctionPrameViewModel, copied under SyncObject.
                            bidRoundInfos = (data as ICollectionView).Cast<AuctionPrameViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AuctionPrameViewModel>)
                    {
                        bidRoundInfos = data as IEnumerable<AuctionPrameViewModel>;
                    }
                    // BidRound and BidOrderDetail take the same row class but different
                    // formatters.
                    return ExportData.GetBidRoundCSVData(bidRoundInfos);

                case ExportDataType.BidOrderDetail:
                    IEnumerable<AuctionPrameViewModel> bidOrderDetailInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Copied the same way as BidRound.
                            bidOrderDetailInfos = (data as ICollectionView).Cast<AuctionPrameViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AuctionPrameViewModel>)
                    {
                        bidOrderDetailInfos = data as IEnumerable<AuctionPrameViewModel>;
                    }
                    // Order detail columns come from GetBidOrderDetailCSVData.
                    return ExportData.GetBidOrderDetailCSVData(bidOrderDetailInfos);

                case ExportDataType.ClosePositionStatisticsDaily:
                    // The class name is used as spelled. Any other object returns Empty.
                    var closePositionStatis = data as ClosePositionStatisticsDailyViewModle;
                    if (closePositionStatis == null)
                        return ExportData.Empty;

                    // The refresh runs before View is read, so the export reflects current
                    // statistics. It also changes the state of the object that was passed in.
                    closePositionStatis.UpdateExecStatis();
                    // View's items are cast to ClosePositionStatisticsDailyViewModleEntry and
                    // copied without a lock.
                    return ExportData.GetClosePositionStatisticsDailyCSVData(closePositionStatis.View.Cast<ClosePositionStatisticsDailyViewModleEntry>().ToList());

                case ExportDataType.BatchApplyContractInfo:
                    IEnumerable<ContractVoucherImportModel> batchApplyContractInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Batch-apply rows reuse ContractVoucherImportModel and are copied
                            // under SyncObject.
                            batchApplyContractInfos = (data as ICollectionView).Cast<ContractVoucherImportModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ContractVoucherImportModel>)
                    {
                        batchApplyContractInfos = data as IEnumerable<ContractVoucherImportModel>;
                    }
                    // batchApplyContractInfos is null when data matches neither shape.
                    return ExportData.GetBatchApplyContractInfoCSVData(batchApplyContractInfos);

                case ExportDataType.LendEntrust:
                    IEnumerable<LendingEntrustDefViewModel> lendEntrustInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Lending entrust rows are snapshotted under the view's lock.
                            lendEntrustInfos = (data as ICollectionView).Cast<LendingEntrustDefViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<LendingEntrustDefViewModel>)
                    {
                        lendEntrustInfos = data as IEnumerable<LendingEntrustDefViewModel>;
                    }
                    // Current and historical lending entrusts use the same row class but separate
                    // formatters.
                    return ExportData.GetLendEntrustInfoCSVData(lendEntrustInfos);

                case ExportDataType.HisLendEntrust:
                    IEnumerable<LendingEntrustDefViewModel> hisLendEntrustInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Copied the same way as LendEntrust.
                            hisLendEntrustInfos = (data as ICollectionView).Cast<LendingEntrustDefViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<LendingEntrustDefViewModel>)
                    {
                        hisLendEntrustInfos = data as IEnumerable<LendingEntrustDefViewModel>;
                    }
                    // Historical rows go to GetHisLendEntrustInfoCSVData.
                    return ExportData.GetHisLendEntrustInfoCSVData(hisLendEntrustInfos);

                case ExportDataType.PortfolioInfo:
                    IEnumerable<ProductViewModel> portfolioInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Product rows from the synced view are copied under SyncObject.
                            portfolioInfos = (data as ICollectionView).Cast<ProductViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ProductViewModel>)
                    {
                        portfolioInfos = data as IEnumerable<ProductViewModel>;
                    }
                    // A plain ProductViewModel sequence is passed through uncopied.
                    return ExportData.GetPortfolioInfoRecordCSVData(portfolioInfos);

                 case ExportDataType.PortfolioComponentInfo:
                    IEnumerable<ProductDistViewModel> portfolioComponentInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Component rows are snapshotted under the view's lock.
                            portfolioComponentInfos = (data as ICollectionView).Cast<ProductDistViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ProductDistViewModel>)
                    {
                        portfolioComponentInfos = data as IEnumerable<ProductDistViewModel>;
                    }
                    // portfolioComponentInfos is null for any other shape.
                    return ExportData.GetPortfolioComponentInfoRecordCSVData(portfolioComponentInfos);
                case ExportDataType.AgreeMarginCashInfo:
                    IEnumerable<CashinfoQueryViewModel> cashinfoInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Cash info rows are copied under SyncObject.
                            cashinfoInfos = (data as ICollectionView).Cast<CashinfoQueryViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<CashinfoQueryViewModel>)
                    {
                        cashinfoInfos = data as IEnumerable<CashinfoQueryViewModel>;
                    }
                    // Both shapes reach GetAgreeMarginCashInfoRecordCSVData.
                    return ExportData.GetAgreeMarginCashInfoRecordCSVData(cashinfoInfos);
                case ExportDataType.PortfolioClientOrder:
                    IEnumerable<ClientOrderViewModel> portfolioClientOrder = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Client order rows are snapshotted inside the lock.
                            portfolioClientOrder = (data as ICollectionView).Cast<ClientOrderViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ClientOrderViewModel>)
                    {
                        portfolioClientOrder = data as IEnumerable<ClientOrderViewModel>;
                    }
                    // portfolioClientOrder is null when data is neither shape.
                    return ExportData.GetPortfolioClientOrderRecordCSVData(portfolioClientOrder);
                case ExportDataType.BasketCompactItem:
                    IEnumerable<AgreeMarginCompactViewModel> basketCompactInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Basket compact items reuse AgreeMarginCompactViewModel rows, copied
                            // under SyncObject.
                            basketCompactInfos = (data as ICollectionView).Cast<AgreeMarginCompactViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<AgreeMarginCompactViewModel>)
                    {
                        basketCompactInfos = data as IEnumerable<AgreeMarginCompactViewModel>;
                    }
                    // These rows go to a formatter separate from Contract and HisContract.
                    return ExportData.GetBasketCompactItemsRecordCSVData(basketCompactInfos);
                case ExportDataType.SecurPoolInquiry:
                    IEnumerable<OTCGetQuotaSummaryListItemViewModel> securPoolInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Quota summary rows are copied under the view's lock.
                            securPoolInfos = (data as ICollectionView).Cast<OTCGetQuotaSummaryListItemViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<OTCGetQuotaSummaryListItemViewModel>)
                    {
                        securPoolInfos = data as IEnumerable<OTCGetQuotaSummaryListItemViewModel>;
                    }
                    // A plain sequence reaches GetSecurPoolInfoRecordCSVData without a copy.
                    return ExportData.GetSecurPoolInfoRecordCSVData(securPoolInfos);
                case ExportDataType.SubSecurOrderInquiry:
                    IEnumerable<OTCGetQuotaOrderListItemViewModel> subSecurOrders = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Quota order rows are snapshotted under SyncObject.
                            subSecurOrders = (data as ICollectionView).Cast<OTCGetQuotaOrderListItemViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<OTCGetQuotaOrderListItemViewModel>)
                    {
                        subSecurOrders = data as IEnumerable<OTCGetQuotaOrderListItemViewModel>;
                    }
                    // subSecurOrders is null for any other shape.
                    return ExportData.GetSubSecurPoolInfoRecordCSVData(subSecurOrders);
                case ExportDataType.WhiteListSwap:
                    IEnumerable<OTCGetWhiteListSwapItemViewModel> streamSwapInfos = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // White-list swap rows are copied inside the lock.
                            streamSwapInfos = (data as ICollectionView).Cast<OTCGetWhiteListSwapItemViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<OTCGetWhiteListSwapItemViewModel>)
                    {
                        streamSwapInfos = data as IEnumerable<OTCGetWhiteListSwapItemViewModel>;
                    }
                    // Both shapes end in GetWhiteListSwapInfoRecordCSVData.
                    return ExportData.GetWhiteListSwapInfoRecordCSVData(streamSwapInfos);
                case ExportDataType.WhiteListSwapOrd:
                    IEnumerable<OTCGetWhiteListSwapOrdItemViewModel> streamSwapOrds = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Swap order rows are copied under SyncObject.
                            streamSwapOrds = (data as ICollectionView).Cast<OTCGetWhiteListSwapOrdItemViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<OTCGetWhiteListSwapOrdItemViewModel>)
                    {
                        streamSwapOrds = data as IEnumerable<OTCGetWhiteListSwapOrdItemViewModel>;
                    }
                    // streamSwapOrds is null when data matches neither shape.
                    return ExportData.GetWhiteListSwapOrdCSVData(streamSwapOrds);
                case ExportDataType.RiskQuotaStatus:
                    IEnumerable<OTCGetRiskQuotaStatusItemViewModel> riskQuotaStatuss = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Risk quota status rows are snapshotted under the view's lock.
                            riskQuotaStatuss = (data as ICollectionView).Cast<OTCGetRiskQuotaStatusItemViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<OTCGetRiskQuotaStatusItemViewModel>)
                    {
                        riskQuotaStatuss = data as IEnumerable<OTCGetRiskQuotaStatusItemViewModel>;
                    }
                    // A plain sequence is passed through uncopied.
                    return ExportData.GetRiskQuotaStatusCSVData(riskQuotaStatuss);
                case ExportDataType.ComponentStockInfoContent:
                    IEnumerable<ETFComponentViewModel> etfComponents = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // ETF component rows are copied under SyncObject.
                            etfComponents = (data as ICollectionView).Cast<ETFComponentViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ETFComponentViewModel>)
                    {
                        etfComponents = data as IEnumerable<ETFComponentViewModel>;
                    }
                    // etfComponents is null for any other shape.
                    return ExportData.GetComponentStockInfoContentCSVData(etfComponents);
                case ExportDataType.CashDifferenceDetails:
                    IEnumerable<ETFDetailItemViewModel> cashDifferenceDetailss = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Cash difference detail rows are snapshotted inside the lock.
                            cashDifferenceDetailss = (data as ICollectionView).Cast<ETFDetailItemViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ETFDetailItemViewModel>)
                    {
                        cashDifferenceDetailss = data as IEnumerable<ETFDetailItemViewModel>;
                    }
                    // Both shapes reach GetCashDifferenceDetailsCSVData.
                    return ExportData.GetCashDifferenceDetailsCSVData(cashDifferenceDetailss);
                case ExportDataType.HistoricalCashDifference:
                    IEnumerable<ETFHisOrderViewModel> historicalCashDifferences = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Historical order rows are copied under SyncObject.
                            historicalCashDifferences = (data as ICollectionView).Cast<ETFHisOrderViewModel>().ToList();
                        }
                    }
                    else if (data is IEnumerable<ETFHisOrderViewModel>)
                    {
                        historicalCashDifferences = data as IEnumerable<ETFHisOrderViewModel>;
                    }
                    // historicalCashDifferences is null when data matches neither shape.
                    return ExportData.GetHistoricalCashDifferenceCSVData(historicalCashDifferences);
                case ExportDataType.GYT0SuccessWhite:
                    // data is not read here. The rows come from GetGYT0SuccessWhiteListCSVData
                    // itself, although a null data has already returned Empty above.
                    return GetGYT0SuccessWhiteListCSVData();
                case ExportDataType.GYT0FailWhite:
                    // Like the success list, this case ignores data.
                    return GetGYT0FailWhiteListCSVData();
            // Only the synced view shape is accepted. A plain sequence leaves the list null.
            case ExportDataType.CreditCompactFlow:
                    IEnumerable<CompactFlowViewModel> CreditCompactFlowViewModle = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Compact flow rows are copied under the view's SyncObject.
                            CreditCompactFlowViewModle = (data as ICollectionView).Cast<CompactFlowViewModel>().ToList();
                        }
                    }
                    // CreditCompactFlowViewModle is null for any other shape.
                    return ExportData.GetCompactFlowCSVData(CreditCompactFlowViewModle);
                    case ExportDataType.CreditHisCompactFlow:
                    IEnumerable<CompactHisFlowViewModel> CreditCompactHisFlowViewModle = null;
                    if (data is SyncNeedListCollecitonView)
                    {
                        lock ((data as SyncNeedListCollecitonView).SyncObject)
                        {
                            // Historical compact flow rows are snapshotted inside the lock.
                            CreditCompactHisFlowViewModle = (data as ICollectionView).Cast<CompactHisFlowViewModel>().ToList();
                        }
                    }
                    // There is no plain-sequence fallback, so only the synced view yields rows
                    // here.
                    return ExportData.GetHisCompactFlowCSVData(CreditCompactHisFlowViewModle);
                    case ExportDataType.ETFIOPV:
                    IEnumerable<ETFExpectEarningItemViewModel> ETFExpectEarningItemViewModle = null;
                    // A ListCollectionView is read without a lock. Any other shape gives null to
                    // GetETFIOPVCSVData.
                    if (data is ListCollectionView)
                    {
                         // Cast throws during ToList if a row is not
                         // ETFExpectEarningItemViewModel.
                         ETFExpectEarningItemViewModle = (data as ListCollectionView).Cast<ETFExpectEarningItemViewModel>().ToList();
                    }
                    return ExportData.GetETFIOPVCSVData(ETFExpectEarningItemViewModle);
                // Any ExportDataType without a case here produces Empty, so a new type needs its
                // own case to export anything.
                default:
                    return ExportData.Empty;
            }
        }
    }
}
