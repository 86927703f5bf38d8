/*
 * Hands out shared collections and summary objects to the screens and fills the summaries with
 * totals. Every Sub and UnSub runs under _ThreadMutext, so the count change and the lazy creation
 * happen together, and two first callers cannot create two instances. No method here sets a
 * collection field back to null: UnSub only lowers the count, and a later Sub returns the same
 * instance. The position and fund groups keep no count. The calculation methods take the position
 * or fund lock instead and add onto whatever totals the summary already holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// The screens' subscriptions to the asset collections and summaries. Each Sub call counts one
    /// user more and gives the collection (created, with its binding synchronization, on first
    /// use); each UnSub counts one less. OnDispatch refreshes only what at least one user holds.
    /// </summary>
    public partial class CATSAssetAdapter
    {
        /// <summary>
        /// The count rises on every call, even when the collection already exists. Example: two
        /// screens subscribe, giving count 2 and one shared instance; one UnSub leaves 1. Each Sub
        /// needs one matching UnSub or the count never returns to zero.
        /// </summary>
        public AccountStockAssetCollection SubMainlandStockAssets()
        {
            lock (_ThreadMutext)
            {
                _MainlandStockAssetsReferenceCount++;
                if (_MainlandStockAssets == null)
                {
                    _MainlandStockAssets = new AccountStockAssetCollection();
                    // The asset collections are registered with
                    // _AssetCollectionSynchronizationLock, so code that changes them has to hold
                    // that same lock.
                    EnableCollectionSynchronization(_MainlandStockAssets, _AssetCollectionSynchronizationLock);
                }
                return _MainlandStockAssets;
            }
        }

        public void UnSubMainlandStockAssets()
        {
            lock (_ThreadMutext)
            {
                // The count is floored at zero: an UnSub without a matching Sub leaves it at 0
                // rather than going negative, so a later Sub still starts from 1.
                if (_MainlandStockAssetsReferenceCount > 0)
                {
                    _MainlandStockAssetsReferenceCount--;
                }
            }
        }

        public AccountCreditAssetCollection SubMainlandCreditAssets()
        {
            lock (_ThreadMutext)
            {
                // The counter keeps the spelling _MainlandCreidtAssetsReferenceCount; both this
                // Sub and its UnSub use that field.
                _MainlandCreidtAssetsReferenceCount++;
                if (_MainlandCreditAssets == null)
                {
                    _MainlandCreditAssets = new AccountCreditAssetCollection();
                    EnableCollectionSynchronization(_MainlandCreditAssets, _AssetCollectionSynchronizationLock);
                }
                return _MainlandCreditAssets;
            }
        }

        public void UnSubMainlandCreditAssets()
        {
            lock (_ThreadMutext)
            {
                if (_MainlandCreidtAssetsReferenceCount > 0)
                {
                    _MainlandCreidtAssetsReferenceCount--;
                }
            }
        }

        public AccountFutureAssetCollection SubMainlandFutureAssets()
        {
            lock (_ThreadMutext)
            {
                _MainlandFutureAssetsReferenceCount++;
                if (_MainlandFutureAssets == null)
                {
                    _MainlandFutureAssets = new AccountFutureAssetCollection();
                    EnableCollectionSynchronization(_MainlandFutureAssets, _AssetCollectionSynchronizationLock);
                }
                return _MainlandFutureAssets;
            }
        }

        public void UnSubMainlandFutureAssets()
        {
            lock (_ThreadMutext)
            {
                if (_MainlandFutureAssetsReferenceCount > 0)
                {
                    _MainlandFutureAssetsReferenceCount--;
                }
            }
        }

        public AccountOptionAssetCollection SubMainlandOptionAssets()
        {
            lock (_ThreadMutext)
            {
                // The option counter is the singular _MainlandOptionAssetReferenceCount, used by
                // both this Sub and its UnSub.
                _MainlandOptionAssetReferenceCount++;
                if (_MainlandOptionAssets == null)
                {
                    _MainlandOptionAssets = new AccountOptionAssetCollection();
                    EnableCollectionSynchronization(_MainlandOptionAssets, _AssetCollectionSynchronizationLock);
                }
                return _MainlandOptionAssets;
            }
        }

        public void UnSubMainlandOptionAssets()
        {
            lock (_ThreadMutext)
            {
                if (_MainlandOptionAssetReferenceCount > 0)
                {
                    _MainlandOptionAssetReferenceCount--;
                }
            }
        }

        public AccountStockAssetCollection SubHKStockAssets()
        {
            lock (_ThreadMutext)
            {
                _HKStockAssetsReferenceCount++;
                // HK stock assets use the same collection type as the mainland ones but a separate
                // instance and counter, so the two fill and count independently.
                if (_HKStockAssets == null)
                {
                    _HKStockAssets = new AccountStockAssetCollection();
                    EnableCollectionSynchronization(_HKStockAssets, _AssetCollectionSynchronizationLock);
                }
                return _HKStockAssets;
            }
        }

        public void UnSubHKStockAssets()
        {
            lock (_ThreadMutext)
            {
                if (_HKStockAssetsReferenceCount > 0)
                {
                    _HKStockAssetsReferenceCount--;
                }
            }
        }

        public AccountOverseaFutureAssetCollection SubOverseaAssets()
        {
            lock (_ThreadMutext)
            {
                _OverseaAssetsReferenceCount++;
                if (_OverseaAssets == null)
                {
                    // Unlike the other asset collections, this one is typed for overseas futures.
                    _OverseaAssets = new AccountOverseaFutureAssetCollection();
                    EnableCollectionSynchronization(_OverseaAssets, _AssetCollectionSynchronizationLock);
                }
                return _OverseaAssets;
            }
        }

        public void UnSubOverseaAssets()
        {
            lock (_ThreadMutext)
            {
                if (_OverseaAssetsReferenceCount > 0)
                {
                    _OverseaAssetsReferenceCount--;
                }
            }
        }

        public AccountEQDAssetCollection SubEQDAssets()
        {
            lock (_ThreadMutext)
            {
                _EQDAssetsReferenceCount++;
                if (_EQDAssets == null)
                {
                    _EQDAssets = new AccountEQDAssetCollection();
                    EnableCollectionSynchronization(_EQDAssets, _AssetCollectionSynchronizationLock);
                }
                return _EQDAssets;
            }
        }

        public void UnSubEQDAssets()
        {
            lock (_ThreadMutext)
            {
                if (_EQDAssetsReferenceCount > 0)
                {
                    _EQDAssetsReferenceCount--;
                }
            }
        }

        public AccountStockAssetCollection SubCYMERELAssets()
        {
            lock (_ThreadMutext)
            {
                _CYMERELAssetsReferenceCount++;
                if (_CYMERELAssets == null)
                {
                    // This also uses AccountStockAssetCollection, as a third independent instance
                    // with its own counter.
                    _CYMERELAssets = new AccountStockAssetCollection();
                    EnableCollectionSynchronization(_CYMERELAssets, _AssetCollectionSynchronizationLock);
                }
                return _CYMERELAssets;
            }
        }

        public void UnSubCYMERELAssets()
        {
            lock (_ThreadMutext)
            {
                if (_CYMERELAssetsReferenceCount > 0)
                {
                    _CYMERELAssetsReferenceCount--;
                }
            }
        }

        public AccountYLGESSAssetCollection SubYLGESSAssets()
        {
            lock (_ThreadMutext)
            {
                _YLGESSAssetsReferenceCount++;
                if (_YLGESSAssets == null)
                {
                    _YLGESSAssets = new AccountYLGESSAssetCollection();
                    EnableCollectionSynchronization(_YLGESSAssets, _AssetCollectionSynchronizationLock);
                }
                return _YLGESSAssets;
            }
        }

        public void UnSubYLGESSAssets()
        {
            lock (_ThreadMutext)
            {
                if (_YLGESSAssetsReferenceCount > 0)
                {
                    _YLGESSAssetsReferenceCount--;
                }
            }
        }

        public AccountSWAPAssetCollection SubSWAPAssets()
        {
            lock (_ThreadMutext)
            {
                _SWAPAssetsReferenceCount++;
                if (_SWAPAssets == null)
                {
                    _SWAPAssets = new AccountSWAPAssetCollection();
                    EnableCollectionSynchronization(_SWAPAssets, _AssetCollectionSynchronizationLock);
                }
                return _SWAPAssets;
            }
        }

        public void UnSubSWAPAssets()
        {
            lock (_ThreadMutext)
            {
                if (_SWAPAssetsReferenceCount > 0)
                {
                    _SWAPAssetsReferenceCount--;
                }
            }
        }

        public AccountEQDAndSWAPFundCollection SubEQDAndSWAPFunds()
        {
            lock (_ThreadMutext)
            {
                _EQDAndSWAPFundsReferenceCount++;
                if (_EQDAndSWAPFunds == null)
                {
                    _EQDAndSWAPFunds = new AccountEQDAndSWAPFundCollection();
                    // Although it holds funds, this collection is registered with the asset lock,
                    // like the asset collections above.
                    EnableCollectionSynchronization(_EQDAndSWAPFunds, _AssetCollectionSynchronizationLock);
                }
                return _EQDAndSWAPFunds;
            }
        }

        public void UnSubEQDAndSWAPFunds()
        {
            lock (_ThreadMutext)
            {
                if (_EQDAndSWAPFundsReferenceCount > 0)
                {
                    _EQDAndSWAPFundsReferenceCount--;
                }
            }
        }

        public AccountEQDAssetSummaryCollection SubEQDRMBAssetSummary()
        {
            lock (_ThreadMutext)
            {
                _EQDRMBAssetSummaryReferenceCount++;
                if (_EQDRMBAssetSummary == null)
                {
                    _EQDRMBAssetSummary = new AccountEQDAssetSummaryCollection();
                    // The EQD summary collections are registered with
                    // _PositionCollectionSynchronizationLock, the lock
                    // UpdateEQDSummaryAssetPositionCalculation holds while it adds, updates,
                    // removes and inserts their rows.
                    EnableCollectionSynchronization(_EQDRMBAssetSummary, _PositionCollectionSynchronizationLock);
                }
                return _EQDRMBAssetSummary;
            }
        }

        public void UnSubEQDRMBAssetSummary()
        {
            lock (_ThreadMutext)
            {
                if (_EQDRMBAssetSummaryReferenceCount > 0)
                {
                    _EQDRMBAssetSummaryReferenceCount--;
                }
            }
        }

        public AccountEQDAssetSummaryCollection SubEQDHKDAssetSummary()
        {
            lock (_ThreadMutext)
            {
                _EQDHKDAssetSummaryReferenceCount++;
                if (_EQDHKDAssetSummary == null)
                {
                    _EQDHKDAssetSummary = new AccountEQDAssetSummaryCollection();
                    // Each currency's summary is a separate instance of the same type, counted on
                    // its own.
                    EnableCollectionSynchronization(_EQDHKDAssetSummary, _PositionCollectionSynchronizationLock);
                }
                return _EQDHKDAssetSummary;
            }
        }

        public void UnSubEQDHKDAssetSummary()
        {
            lock (_ThreadMutext)
            {
                if (_EQDHKDAssetSummaryReferenceCount > 0)
                {
                    _EQDHKDAssetSummaryReferenceCount--;
                }
            }
        }

        public AccountEQDAssetSummaryCollection SubEQDUSDAssetSummary()
        {
            lock (_ThreadMutext)
            {
                _EQDUSDAssetSummaryReferenceCount++;
                if (_EQDUSDAssetSummary == null)
                {
                    _EQDUSDAssetSummary = new AccountEQDAssetSummaryCollection();
                    EnableCollectionSynchronization(_EQDUSDAssetSummary, _PositionCollectionSynchronizationLock);
                }
                return _EQDUSDAssetSummary;
            }
        }

        public void UnSubEQDUSDAssetSummary()
        {
            lock (_ThreadMutext)
            {
                if (_EQDUSDAssetSummaryReferenceCount > 0)
                {
                    _EQDUSDAssetSummaryReferenceCount--;
                }
            }
        }

        public AccountEQDAssetSummaryCollection SubEQDAndSWAPRMBAssetSummary()
        {
            lock (_ThreadMutext)
            {
                _EQDAndSWAPRMBAssetSummaryReferenceCount++;
                if (_EQDAndSWAPRMBAssetSummary == null)
                {
                    _EQDAndSWAPRMBAssetSummary = new AccountEQDAssetSummaryCollection();
                    EnableCollectionSynchronization(_EQDAndSWAPRMBAssetSummary, _PositionCollectionSynchronizationLock);
                }
                return _EQDAndSWAPRMBAssetSummary;
            }
        }

        public void UnSubEQDAndSWAPRMBAssetSummary()
        {
            lock (_ThreadMutext)
            {
                if (_EQDAndSWAPRMBAssetSummaryReferenceCount > 0)
                {
                    _EQDAndSWAPRMBAssetSummaryReferenceCount--;
                }
            }
        }

        /// <summary>
        /// The mainland ("0") summary, refreshed by OnDispatch from the positions and funds in
        /// RMB while it has users.
        /// </summary>
        public AssetSummary SubMainlandAssetSummary()
        {
            lock (_ThreadMutext)
            {
                _MainlandAssetSummaryReferenceCount++;
                // ??= creates the summary once, inside the lock; later calls only raise the count.
                // It is a single object, not a collection, so no synchronization registration is
                // made.
                return _MainlandAssetSummary ??= new AssetSummary("0");
            }
        }

        public void UnSubMainlandAssetSummary()
        {
            lock (_ThreadMutext)
            {
                if (_MainlandAssetSummaryReferenceCount > 0)
                {
                    _MainlandAssetSummaryReferenceCount--;
                }
            }
        }

        public AssetSummary SubHKAssetSummary()
        {
            lock (_ThreadMutext)
            {
                _HKAssetSummaryReferenceCount++;
                // The same as the mainland summary, but constructed with "2" and counted by
                // _HKAssetSummaryReferenceCount.
                return _HKAssetSummary ??= new AssetSummary("2");
            }
        }

        public void UnSubHKAssetSummary()
        {
            lock (_ThreadMutext)
            {
                if (_HKAssetSummaryReferenceCount > 0)
                {
                    _HKAssetSummaryReferenceCount--;
                }
            }
        }

        /// <summary>
        /// The positions in RMB ("0") grouped for the asset page; one group object for all users.
        /// </summary>
        public PositionGroupGroup SubMainlandPositions()
        {
            // The positions are fetched before the lock is taken, but they are used only on the
            // first call; later calls discard them and return the existing group.
            var positions = GetPositionCollectionByMoney("0");
            lock (_ThreadMutext)
            {
                // No count is kept, so there is no UnSub for the groups; every caller shares the
                // first group made.
                return _MainlandTopPositionGroup ??= new PositionGroupGroup(positions, _PositionCollectionSynchronizationLock);
            }
        }

        public PositionGroupGroup SubHKPositions()
        {
            var positions = GetPositionCollectionByMoney("2");
            lock (_ThreadMutext)
            {
                return _HKTopPositionGroup ??= new PositionGroupGroup(positions, _PositionCollectionSynchronizationLock);
            }
        }

        /// <summary>
        /// The funds in RMB ("0") grouped for the asset page; one group object for all users.
        /// </summary>
        public FundGroupGroup SubMainlandFunds()
        {
            var funds = GetFundCollectionByMoney("0");
            lock (_ThreadMutext)
            {
                // The fund groups are built with the fund lock, the same one
                // UpdateSummaryAssetFundCalculation holds.
                return _MainlandTopFundGroup ??= new FundGroupGroup(funds, _FundCollectionSynchronizationLock);
            }
        }

        public FundGroupGroup SubHKFunds()
        {
            var funds = GetFundCollectionByMoney("2");
            lock (_ThreadMutext)
            {
                return _HKTopFundGroup ??= new FundGroupGroup(funds, _FundCollectionSynchronizationLock);
            }
        }

        /// <summary>
        /// Adds the funds in the summary's currency onto its totals: balance and available cash;
        /// the balance also counts into the total equity, and into the stock account's net asset
        /// for the accounts other than futures and options (whose equity the positions do not
        /// carry). As with the positions, the caller starts from reset totals.
        /// </summary>
        public void UpdateSummaryAssetFundCalculation(AssetSummary summary, IEnumerable<FundBaseViewModel> fundList)
        {
            // The four totals are read into locals, added to, and written back once at the end;
            // because they start from the summary's current values, calling this twice without a
            // reset counts every fund twice.
            lock (_FundCollectionSynchronizationLock)
            {
                double currentBalance = summary.CurrentBalance;
                double enabledBalance = summary.EnalbedBalance;
                double asset = summary.Asset;
                // The local margin carries StockAccountAsset, the stock account's net asset.
                double margin = summary.StockAccountAsset;
                foreach (FundBaseViewModel fund in fundList)
                {
                    // A fund in another currency is skipped for all four totals.
                    if (fund.Currency != summary.Currency)
                    {
                        continue;
                    }
                    currentBalance += fund.CurrentBalance;
                    enabledBalance += fund.EnabledBalance;
                    asset += fund.CurrentBalance;
                    // Example: a stock account fund with balance 100 and available 80, plus a
                    // futures fund with 50 and 50, adds 150 to the balance, 130 to the available
                    // cash, 150 to the equity and 100 to StockAccountAsset.
                    if (!CATSBizBase.IsFutureAcct(fund.AccountType) && !CATSBizBase.IsOptionAcct(fund.AccountType))
                    {
                        margin += fund.CurrentBalance;
                    }
                }
                summary.CurrentBalance = currentBalance;
                summary.EnalbedBalance = enabledBalance;
                summary.Asset = asset;
                summary.StockAccountAsset = margin;
            }
        }

        /// <summary>
        /// The stock market value over the stock account's net asset; NaN where the net asset is
        /// 0 or unknown.
        /// </summary>
        public void UpdateSummaryAssetRatioCalculation(AssetSummary summary)
        {
            // Example: a market value of 300 over a net asset of 1200 gives 0.25. A net asset of 0
            // gives NaN rather than infinity.
            summary.StockMarketValueToStockAccountNetAssetRatio =
                summary.StockAccountAsset != 0 && !double.IsNaN(summary.StockAccountAsset)
                ? summary.StockMarketValue / summary.StockAccountAsset
                : double.NaN;
        }

        /// <summary>
        /// The USD ("1") equity-derivative summaries, built as the RMB and HKD ones are.
        /// </summary>
        public void UpdateEQDUSDSummaryAssetPositionCalculation(ObservableCollection<EQDAssetSummary> summarys)
        {
            // This differs from the EQD-and-swap RMB version only in its currency and in dropping
            // positions on future symbols.
            UpdateEQDSummaryAssetPositionCalculation(summarys, "1",
                p => CATSBizBase.IsEQDAcct(p.AccountType) && !WCATSWPF.Helper.WHelper.IsFutureSymbol(p.SymbolFull));
        }

        /// <summary>
        /// The RMB summaries of the equity-derivative and swap hedges: as the RMB summary, but the
        /// positions on future symbols (the hedges) count too.
        /// </summary>
        public void UpdateEQDAndSWAPRMBSummaryAssetPositionCalculation(ObservableCollection<EQDAssetSummary> summarys)
        {
            UpdateEQDSummaryAssetPositionCalculation(summarys, "0", p => CATSBizBase.IsEQDAcct(p.AccountType));
        }

        /// <summary>
        /// One row per account and type with its pnl (finite values only; NaN while none) and
        /// market value, plus the overall row at index 0, as UpdateEQDHKDSummaryAssetPositionCalculation
        /// builds them, over the positions in the currency that pass the filter.
        /// </summary>
        private void UpdateEQDSummaryAssetPositionCalculation(ObservableCollection<EQDAssetSummary> summarys, string currency, Func<BasePositionViewModel, bool> filter)
        {
            lock (_PositionCollectionSynchronizationLock)
            {
                // The overall row is told apart from account rows only by its Account being this
                // localized text.
                string summaryName = System.ResourcesHelper.GetResource(_AccountSummaryString);
                // The list is seeded with the overall row's name, then gets one key per account
                // row built in this pass.
                IList<string> existAccountKeys = new List<string> { summaryName };
                // The overall pnl starts as NaN and becomes 0 only at the first finite position
                // pnl, so it stays NaN when no position has one; the market value starts at 0.
                double pnl = double.NaN;
                double commodityMarketValue = 0;
                var dic = new Dictionary<string, EQDAssetSummary>();
                // A null position collection becomes an empty list at the loop, so the pass still
                // runs and removes stale rows.
                var positions = GetPositionCollectionByMoney(currency)?.OfType<AccountEQDPositionViewModel>().Where(x => filter(x)).ToList();
                foreach (var position in positions ?? new List<AccountEQDPositionViewModel>())
                {
                    // The key joins account and type, for example "A1" and "T" give "A1_T";
                    // existing rows are matched by the same join.
                    string key = position.Account + "_" + position.AccountType;
                    if (!dic.TryGetValue(key, out EQDAssetSummary scs) || scs == null)
                    {
                        scs = new EQDAssetSummary(currency) { Account = position.Account, AccountType = position.AccountType };
                        dic[key] = scs;
                    }
                    // Example: positions of A1_T with pnl 5, with pnl NaN, and with a null pnl
                    // give a row pnl of 5. The NaN and null ones are skipped here, but their
                    // market values are still added below.
                    if (position.Pnl != null && !WCATSWPF.Common.Helpers.IsNaNOrInfinityDouble(position.Pnl.Value))
                    {
                        if (scs.Pnl.IsNaN)
                        {
                            scs.Pnl.Value = 0;
                        }
                        if (double.IsNaN(pnl))
                        {
                            pnl = 0;
                        }
                        scs.Pnl.Value += position.Pnl.Value;
                        pnl += position.Pnl.Value;
                    }
                    scs.CommodityMarketValue += position.MarketValue;
                    commodityMarketValue += position.MarketValue;
                }
                foreach (var item in dic)
                {
                    existAccountKeys.Add(item.Key);
                    // A matching row is updated in place, so the row object bound in the view is
                    // kept; a new key is appended at the end.
                    var row = summarys.FirstOrDefault(x => x.Account + "_" + x.AccountType == item.Key);
                    if (row == null)
                    {
                        summarys.Add(new EQDAssetSummary(currency)
                        {
                            Account = item.Value.Account,
                            AccountType = item.Value.AccountType,
                            Pnl = item.Value.Pnl,
                            CommodityMarketValue = item.Value.CommodityMarketValue
                        });
                    }
                    else
                    {
                        // The row takes the freshly built Pnl object from the dictionary's entry,
                        // not a copy of its value.
                        row.Pnl = item.Value.Pnl;
                        row.CommodityMarketValue = item.Value.CommodityMarketValue;
                    }
                }
                // Rows whose key was not produced in this pass, such as an account with no
                // positions left, are removed.
                summarys.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType));
                // When only the overall row would remain, the collection is emptied so that no
                // total is shown without any account rows.
                if (summarys.Count == 1 && summarys[0].Account == summaryName)
                {
                    summarys.Clear();
                    return;
                }
                // The overall row is inserted at index 0 only when no row has summaryName as its
                // Account. It carries the pass's totals, with the pnl wrapped in a UIPrice.
                if (summarys.Count > 0 && summarys.FirstOrDefault(x => x.Account == summaryName) == null)
                {
                    summarys.Insert(0, new EQDAssetSummary(currency)
                    {
                        Account = summaryName,
                        Pnl = new UIPrice(pnl, 0, "n2"),
                        CommodityMarketValue = commodityMarketValue
                    });
                }
            }
        }
    }
}
