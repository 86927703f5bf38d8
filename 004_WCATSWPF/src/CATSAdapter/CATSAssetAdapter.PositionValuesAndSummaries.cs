/*
 * Keeps per-account fund rows, position totals and asset rows in step, and derives summary figures
 * from them. The fund updaters find or create rows in _FundCollection keyed by account, account
 * type and currency. The position calculators fold a position list into totals on one fund row,
 * writing zeros when the list is null or empty. Each summary updater keeps one row, marked by
 * _AccountSummaryString, at index 0 of an asset list and overwrites its figures with sums over the
 * other rows. UpdateStockAssets builds stock asset rows from the account list and _FundCollection
 * under two locks, drops stale rows, rebuilds the summary and then sets per-position ratios that
 * read both the rows and the summary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.DataModel;
using WCATSWPF.Common;
using System.Collections.ObjectModel;
using WCATSWPF.Helper;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Collections.Immutable;
using DynamicData;
using DynamicData.Binding;
using System.Reactive.Subjects;
using System.Windows.Threading;
using Xceed.Wpf.AvalonDock;

namespace WCATSWPF.CATSAdapter
{
    public partial class CATSAssetAdapter
    {
        /// <summary>
        /// Runs once per currency entry in funds. Each entry is matched to an existing row by
        /// account, account type and currency; when none matches, a new SWAP fund row is created.
        /// When a row already exists, it must be an AccountSWAPFundViewModel, or the cast throws.
        /// An empty funds list changes nothing.
        /// </summary>
        private void UpdateSwapAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (var fund in funds) // 有多少币别就有多少fund数据
            {
                var existFundData = _FundCollection.FirstOrDefault(exist => exist.Account == acct && exist.AccountType == acctType && exist.Currency == fund.m_strMoneyType);
                var fundData = existFundData == null ? new AccountSWAPFundViewModel() : (AccountSWAPFundViewModel)existFundData;
                // Runs before the copy, so the copy reads whatever this call leaves in fund.
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopySWAPFund(fundData, fund, acctType);
                // Identity fields and list membership are set only for a new row. A later call
                // with the same account, type and currency finds the row and only copies values
                // onto it, so it is never added twice.
                if (existFundData == null)
                {
                    existFundData = fundData;
                    existFundData.Account = acct;
                    existFundData.AccountType = acctType;
                    existFundData.Currency = fund.m_strMoneyType;
                    existFundData.AccountRemark = acctRemark;
                    _FundCollection.Add(existFundData);
                    // The row also goes into the list that GetFundCollectionByMoney returns for
                    // its currency, so that list sees the row alongside _FundCollection.
                    GetFundCollectionByMoney(existFundData.Currency).Add(existFundData);
                }
            }
        }

        /// <summary>
        /// Same find-or-create flow as UpdateSwapAcctFunds, but it builds and casts to
        /// AccountYLGESSFundViewModel and copies with CopyYLGESSFund. That copy does not take the
        /// account type.
        /// </summary>
        private void UpdateYLGESSAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (var fund in funds) // 有多少币别就有多少fund数据
            {
                var existFundData = _FundCollection.FirstOrDefault(exist => exist.Account == acct && exist.AccountType == acctType && exist.Currency == fund.m_strMoneyType);
                var fundData = existFundData == null ? new AccountYLGESSFundViewModel() : (AccountYLGESSFundViewModel)existFundData;
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyYLGESSFund(fundData, fund);
                if (existFundData == null)
                {
                    existFundData = fundData;
                    existFundData.Account = acct;
                    existFundData.AccountType = acctType;
                    existFundData.Currency = fund.m_strMoneyType;
                    existFundData.AccountRemark = acctRemark;
                    _FundCollection.Add(existFundData);
                    GetFundCollectionByMoney(existFundData.Currency).Add(existFundData);
                }
            }
        }

        /// <summary>
        /// A null fundData is ignored. Otherwise the market value and profit-and-loss of every
        /// position are totalled, and market value is also split into stock, fund and repurchase
        /// buckets by the commodity type from the market-data manager. Example: stock 100/pnl 5,
        /// fund 50/pnl -2, and a symbol with no commodity at 30 give MarketValue 180, stock 100,
        /// fund 50, repurchase 0 and IncomeBalance 3.
        /// </summary>
        private void CalculateStockPositionValues(AccountStockFundViewModel fundData, IEnumerable<AccountStockPositionViewModel> positions)
        {
            if(fundData == null)
            {
                return;
            }

            if (positions != null && positions.Count() > 0)
            {
                double stockTotalValue = 0.0, fundTotalValue = 0.0, repurchaseTotalValue = 0.0, positionMarketValue = 0.0, positionIncomeBalance = 0.0;
                foreach (var position in positions)
                {
                    // MarketValue and Pnl are read through .Value with no null check, so each
                    // position must have both set.
                    positionMarketValue += position.MarketValue.Value;
                    positionIncomeBalance += position.Pnl.Value;
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(position.SymbolFull);
                    // A symbol the market-data manager does not know still counts toward the
                    // overall totals but toward no bucket, so the three buckets can sum to less
                    // than MarketValue.
                    if(commodity != null)
                    {
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK)
                            stockTotalValue += position.MarketValue.Value;
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_FUND)
                            fundTotalValue += position.MarketValue.Value;
                        // Only bonds whose subtype is COM_SUBTYPE_BZQ count as repurchase; other
                        // bonds go into no bucket.
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BZQ)
                            repurchaseTotalValue += position.MarketValue.Value;
                    }
                }
                fundData.StockMaketValue = stockTotalValue;
                fundData.FundMaketValue = fundTotalValue;
                fundData.RepurchaseMaketValue = repurchaseTotalValue;
                fundData.MarketValue = positionMarketValue;
                // Profit and loss is wrapped in a UIPrice with format "n2"; the other totals are
                // stored as plain doubles.
                fundData.IncomeBalance = new UIPrice(positionIncomeBalance, 0, "n2");
            }
            else
            {
                // A null or empty list resets every figure to zero rather than leaving the old
                // values in place.
                fundData.StockMaketValue = 0.0;
                fundData.FundMaketValue = 0.0;
                fundData.RepurchaseMaketValue = 0.0;
                fundData.MarketValue = 0.0;
                fundData.IncomeBalance = new UIPrice(0.0, 0, "n2");
            }
        }

        /// <summary>
        /// Same totals and bucket rules as CalculateStockPositionValues, but the results go to the
        /// A5GGT fields. This lets one fund row hold both sets of figures side by side.
        /// </summary>
        private void CalculateA5GGTStockPositionValues(AccountStockFundViewModel fundData, IEnumerable<AccountStockPositionViewModel> positions)
        {
            if (fundData == null)
            {
                return;
            }

            if (positions != null && positions.Count() > 0)
            {
                double a5StockTotalValue = 0.0, a5FundTotalValue = 0.0, a5RepurchaseTotalValue = 0.0, positionA5MarketValue = 0.0, positionA5IncomeBalance = 0.0;
                foreach (var position in positions)
                {
                    positionA5MarketValue += position.MarketValue.Value;
                    positionA5IncomeBalance += position.Pnl.Value;
                    Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(position.SymbolFull);
                    if (commodity != null)
                    {
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK)
                            a5StockTotalValue += position.MarketValue.Value;
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_FUND)
                            a5FundTotalValue += position.MarketValue.Value;
                        if (commodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && commodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BZQ)
                            a5RepurchaseTotalValue += position.MarketValue.Value;
                    }
                }
                fundData.A5GGTStockMaketValue = a5StockTotalValue;
                fundData.A5GGTFundMaketValue = a5FundTotalValue;
                fundData.A5GGTRepurchaseMaketValue = a5RepurchaseTotalValue;
                fundData.A5GGTMarketValue = positionA5MarketValue;
                fundData.A5GGTIncomeBalance = new UIPrice(positionA5IncomeBalance, 0, "n2");
            }
            else
            {
                fundData.A5GGTStockMaketValue = 0.0;
                fundData.A5GGTFundMaketValue = 0.0;
                fundData.A5GGTRepurchaseMaketValue = 0.0;
                fundData.A5GGTMarketValue = 0.0;
                fundData.A5GGTIncomeBalance = new UIPrice(0.0, 0, "n2");
            }
        }

        /// <summary>
        /// Only the income balance is derived here. A position with a null Pnl counts as 0, so for
        /// example 10, null and -4 sum to 6.
        /// </summary>
        private void CalculateCreditPositionValues(AccountCreditFundViewModel fundData, IEnumerable<AccountCreditPositionViewModel> positions)
        {
            if(fundData == null)
            {
                return;
            }

            if (positions != null && positions.Count() > 0)
            {
                fundData.IncomeBalance = positions.Sum(x=>x.Pnl?.Value ?? 0.0);
            }
            else
            {
                fundData.IncomeBalance = 0.0;
            }
        }

        /// <summary>
        /// Sets the fund's MarketValue to the sum of position market values, or to 0 when the list
        /// is null or empty. A null fundData is ignored.
        /// </summary>
        private void CalculateFuturePositionValues(AccountFutureFundViewModel fundData, IEnumerable<AccountFuturePositionViewModel> positions)
        {
            if(fundData == null)
            {
                return;
            }

            if (positions != null && positions.Count() > 0)
            {
                fundData.MarketValue = positions.Sum(x => x.MarketValue);
            }
            else
            {
                fundData.MarketValue = 0.0;
            }
        }

        /// <summary>
        /// Writes the position market value and position profit totals onto an option fund row. It
        /// tests the list twice, so both figures become 0 together when the list is null or empty.
        /// </summary>
        private void CalculateOptionPositionValuesToFund(AccountOptionFundViewModel fundData, IEnumerable<AccountOptionPositionViewModel> positions)
        {
            if (fundData != null)
            {
                fundData.PositionMarketValue = positions != null && positions.Count() > 0 ? positions.Sum(x => x.MarketValue.Value) : 0.0;
                fundData.PositionProfit = positions != null && positions.Count() > 0 ? positions.Sum(x => x.PositionProfit.Value) : 0.0;
            }
        }

        /// <summary>
        /// Account value that marks the summary row in every asset list. All summary updaters skip
        /// rows with this account when summing.
        /// </summary>
        public static string _AccountSummaryString { get { return "Res_AccountSummary"; } }
        /// <summary>
        /// Returns without change when the list is empty. It inserts a summary row at index 0 only
        /// when none exists, so repeated calls keep a single summary row. If the list holds only
        /// the summary, every sum becomes 0.
        /// </summary>
        private void UpdateSummaryStockAsset(string currency, IList<AccountStockAssetViewModel> assets)
        {
            AccountStockAssetViewModel sumAsset = assets.FirstOrDefault(x => x.Account == _AccountSummaryString);
            if (sumAsset == null && assets.Count == 0)
                return;

            if (sumAsset == null)
            {
                sumAsset = new AccountStockAssetViewModel();
                sumAsset.Account = _AccountSummaryString;
                sumAsset.Currency = currency;
                assets.Insert(0, sumAsset);
            }

            double opening = 0.0, marketValue = 0.0, enabled = 0.0, fetchable = 0.0, frozen = 0.0, accountAsset = 0.0;
            double stockTotalValue = 0.0, fundTotalValue = 0.0, repurchaseTotalValue = 0.0, positionMarketValue = 0.0, positionIncomeBalance = 0.0;

            // The ToList snapshot keeps the summary out of its own totals and avoids enumerating
            // the list while its rows are written.
            foreach (var asset in assets.Where(x => x.Account != _AccountSummaryString).ToList())
            {
                opening += asset.UI_BeginBalance;
                marketValue += asset.UI_CurrentBalance;
                enabled += asset.UI_EnabledBalance;
                fetchable += asset.UI_FetchBalance;
                frozen += asset.UI_FrozenBalance;
                accountAsset += asset.UI_AccountAsset;

                stockTotalValue += asset.UI_StockMaketValue;
                fundTotalValue += asset.UI_FundMaketValue;
                repurchaseTotalValue += asset.UI_RepurchaseMaketValue;
                positionMarketValue += asset.UI_MarketValue;
                positionIncomeBalance += asset.UI_IncomeBalance.Value;
            }
            sumAsset.UI_BeginBalance = opening;
            sumAsset.UI_CurrentBalance = marketValue;
            sumAsset.UI_EnabledBalance = enabled;
            sumAsset.UI_FetchBalance = fetchable;
            sumAsset.UI_FrozenBalance = frozen;
            sumAsset.UI_AccountAsset = accountAsset;

            sumAsset.UI_StockMaketValue = stockTotalValue;
            sumAsset.UI_FundMaketValue = fundTotalValue;
            sumAsset.UI_RepurchaseMaketValue = repurchaseTotalValue;
            sumAsset.UI_MarketValue = positionMarketValue;
            sumAsset.UI_IncomeBalance = new UIPrice(positionIncomeBalance, 0, "n2");

            // Ratio of summed position market value to summed account asset, for example 200 /
            // 1000 = 0.2. It is NaN when account asset is 0 or NaN, instead of dividing by zero.
            sumAsset.UI_MarketValueToFundAccountAssetRatio = !double.IsNaN(sumAsset.UI_AccountAsset) && sumAsset.UI_AccountAsset != 0 ? sumAsset.UI_MarketValue / sumAsset.UI_AccountAsset : double.NaN;
        }

        /// <summary>
        /// Same find-or-create summary flow as the stock version. Here the sums are written onto
        /// the summary row's Fund, so asset.Fund must be non-null for every row, the summary
        /// included.
        /// </summary>
        private void UpdateSummaryCreditAsset(string currency, IList<AccountCreditAssetViewModel> assets)
        {
            AccountCreditAssetViewModel sumAsset = assets.FirstOrDefault(x => x.Account == _AccountSummaryString);
            if (sumAsset == null && assets.Count == 0)
                return;

            if (sumAsset == null)
            {
                sumAsset = new AccountCreditAssetViewModel();
                sumAsset.Account = _AccountSummaryString;
                sumAsset.Currency = currency;
                assets.Insert(0, sumAsset);
            }

            double totalLiabilities = 0.0, assetValue = 0.0, accountBalance = 0.0, actualBalance = 0.0, fetchable = 0.0, marginAvailable = 0.0, marginBalance = 0.0;
            double enabledGuaranteeCredit = 0.0, availableGuaranteeCredit = 0.0;
            foreach (var asset in assets.Where(x => x.Account != _AccountSummaryString).ToList())
            {
                // Each local sums a different Fund field, and each total is written back to that
                // same field below.
                assetValue += asset.Fund.CashAsset;
                accountBalance += asset.Fund.MarketValue;
                actualBalance += asset.Fund.GaranteeAsset;
                totalLiabilities += asset.Fund.Debt;
                fetchable += asset.Fund.Fetchable;
                marginAvailable += asset.Fund.EnabledMargin;
                marginBalance += asset.Fund.UsedMargin;

                enabledGuaranteeCredit += asset.Fund.MDBPKYZJ;
                availableGuaranteeCredit += asset.Fund.MRZBDKYZJ;
            }
            sumAsset.Fund.CashAsset = assetValue;
            sumAsset.Fund.MarketValue = accountBalance;
            sumAsset.Fund.GaranteeAsset = actualBalance;
            sumAsset.Fund.Debt = totalLiabilities;
            sumAsset.Fund.Fetchable = fetchable;
            sumAsset.Fund.EnabledMargin = marginAvailable;
            sumAsset.Fund.UsedMargin = marginBalance;

            sumAsset.Fund.MDBPKYZJ = enabledGuaranteeCredit;
            sumAsset.Fund.MRZBDKYZJ = availableGuaranteeCredit;
        }

        /// <summary>
        /// 更新期货资产数据中的合计数据
        /// </summary>
        private void UpdateSummaryFutureAsset(string currency, IList<AccountFutureAssetViewModel> assets, bool isOversea)
        {
            AccountFutureAssetViewModel sumAsset = assets.FirstOrDefault(x => x.Account == _AccountSummaryString);
            if (sumAsset == null && assets.Count == 0)
                return;

            if (sumAsset == null)
            {
                sumAsset = new AccountFutureAssetViewModel(isOversea);
                sumAsset.Account = _AccountSummaryString;
                sumAsset.Currency = currency;
                assets.Insert(0, sumAsset);
            }

            double preBalance = 0.0, availableBalance = 0.0, rightProfit = 0.0, closeProfit = 0.0, positionProfit = 0.0, margin = 0.0, frozenMargin = 0.0;
            foreach (var asset in assets.Where(x => x.Account != _AccountSummaryString).ToList())
            {
                preBalance += asset.Fund.CurrentBalance;
                availableBalance += asset.Fund.EnabledBalance;
                rightProfit += asset.Fund.DynamicEquity;
                // CloseProfit and PositionProfit are UIPrice values read through .Value and
                // written back as new UIPrice objects with "n2". The other fields are plain
                // doubles.
                closeProfit += asset.Fund.CloseProfit.Value;
                positionProfit += asset.Fund.PositionProfit.Value;
                margin += asset.Fund.CurrMargin;
                frozenMargin += asset.Fund.FrozenMargin;
            }
            sumAsset.Fund.CurrentBalance = preBalance;
            sumAsset.Fund.EnabledBalance = availableBalance;
            sumAsset.Fund.DynamicEquity = rightProfit;
            sumAsset.Fund.CloseProfit = new UIPrice(closeProfit, 0, "n2"); ;
            sumAsset.Fund.PositionProfit = new UIPrice(positionProfit, 0, "n2"); ;
            sumAsset.Fund.CurrMargin = margin;
            sumAsset.Fund.FrozenMargin = frozenMargin;
        }

        /// <summary>
        /// 更新期权资产数据中的合计数据
        /// </summary>
        private void UpdateSummaryOptoinAsset(string currency, IList<AccountOptionAssetViewModel> assets)
        {
            AccountOptionAssetViewModel sumAsset = assets.FirstOrDefault(x => x.Account == _AccountSummaryString);
            if (sumAsset == null && assets.Count == 0)
                return;

            if (sumAsset == null)
            {
                sumAsset = new AccountOptionAssetViewModel();
                sumAsset.Account = _AccountSummaryString;
                sumAsset.Currency = currency;
                assets.Insert(0, sumAsset);
            }

            double availableBalance = 0.0, preBalance = 0.0, rightProfit = 0.0, totalBalance = 0.0, frozenBalance = 0.0, fetchBalance = 0.0, bailBalance = 0.0, enableDebitBail = 0.0;
            double positionMarketValue = 0.0, positionProfit = 0.0;
            foreach (var asset in assets.Where(x => x.Account != _AccountSummaryString).ToList())
            {
                availableBalance += asset.Fund.EnabledBalance;
                preBalance += asset.Fund.CurrentBalance;
                rightProfit += asset.Fund.TotalEquity;
                totalBalance += asset.Fund.TotalBalance;
                frozenBalance += asset.Fund.FrozenBalance;
                fetchBalance += asset.Fund.FetchBalance;
                bailBalance += asset.Fund.UsedBailBalance;
                enableDebitBail += asset.Fund.EnableBailBalance;

                positionMarketValue += asset.Fund.PositionMarketValue;
                positionProfit += asset.Fund.PositionProfit;
            }
            sumAsset.Fund.EnabledBalance = availableBalance;
            sumAsset.Fund.CurrentBalance = preBalance;
            sumAsset.Fund.TotalEquity = rightProfit;
            sumAsset.Fund.TotalBalance = totalBalance;
            sumAsset.Fund.FrozenBalance = frozenBalance;
            sumAsset.Fund.FetchBalance = fetchBalance;
            sumAsset.Fund.UsedBailBalance = bailBalance;
            sumAsset.Fund.EnableBailBalance = enableDebitBail;

            sumAsset.Fund.PositionMarketValue = positionMarketValue;
            sumAsset.Fund.PositionProfit = positionProfit;

            // If any row in the list, the summary included, has an SELREVEX option account type, the
            // risk ratio is set to NaN. Otherwise it is used bail divided by total balance, or 0
            // when the total is zero.
            if (assets.FirstOrDefault(x => WHelper.IsSELREVEXOptionAcct(x.AccountType)) == null)
                sumAsset.Fund.MarginRiskPercent = sumAsset.Fund.TotalBalance != 0 ? sumAsset.Fund.UsedBailBalance / sumAsset.Fund.TotalBalance : 0;
            else
                sumAsset.Fund.MarginRiskPercent = double.NaN;
            // The current risk ratio on the summary is always reset to 0 and is not derived from
            // the other rows.
            sumAsset.Fund.CurrentMarginRiskPercent = 0.0;
        }

        /// <param name="currency">若为空串，则默认情况下较证券账户界面做出货币合计，不管有几个币别（业务需求）</param>
        private void UpdateStockAssets(string currency, ObservableCollection<AccountStockAssetViewModel> assets, bool isCYMEREL = false)
        {
            // Keys take the form account_type_currency. The summary key is added first so the
            // summary row survives the RemoveAll below. With an empty currency no summary key is
            // added, so any summary row is removed.
            IList<string> existAccountKeys = new List<string>();
            if (!string.IsNullOrEmpty(currency))
            {
                existAccountKeys.Add(_AccountSummaryString + "__" + currency);
            }

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x =>
                x.IsAccountValide &&
                WHelper.IsCYMERELAcct(x.AcctType) == isCYMEREL &&
                CATSBizBase.IsStockAcct(x.AcctType)).
                ToList().
                ForEach(acct =>
                {
                    // The fund rows are read into a list under the fund lock. The asset lock is
                    // taken only afterwards, so the two locks are never held together.
                    List<FundBaseViewModel> fundCollection = null;
                    lock (_FundCollectionSynchronizationLock)
                        fundCollection = (WHelper.IsGGTAcct(acct.AcctType) || WHelper.IsA5StockAcct(acct.AcctType) || WHelper.IsRISKFILL0Acct(acct.AcctType) || WHelper.IsZYA8StockAcct(acct.AcctType) || WHelper.IsSELREVEXStockAcct(acct.AcctType)) && (currency == "2" || string.IsNullOrEmpty(currency))
                                            ? _FundCollection.Where(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (string.IsNullOrEmpty(currency) || x.Currency == "0")).ToList() // 暂时算CNH的金额，参考CNY_SP_FundCollection的生成方式
                                            : _FundCollection.Where(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (string.IsNullOrEmpty(currency) || x.Currency == currency)).ToList();
                    lock (_AssetCollectionSynchronizationLock)
                    {
                        if (fundCollection != null && fundCollection.Count > 0)
                        {
                            foreach (var fund in fundCollection)
                            {
                                // With currency "2", only the account types in that group produce
                                // rows.
                                if (currency == "2" && !WHelper.IsGGTAcct(acct.AcctType) && !WHelper.IsRISKFILL0Acct(acct.AcctType) && !WHelper.IsA5StockAcct(acct.AcctType) && !WHelper.IsZYA8StockAcct(acct.AcctType) && !WHelper.IsSELREVEXStockAcct(acct.AcctType))
                                    continue;

                                // With currency "0", GGT accounts are left out.
                                if (currency == "0" && WHelper.IsGGTAcct(acct.AcctType))
                                    continue;

                                // The lookup also matches ExtAcct, but the recorded key does not
                                // include it. Rows that differ only by ExtAcct therefore share a
                                // key and are kept or removed together.
                                AccountStockAssetViewModel asset = assets.FirstOrDefault(x => x.Currency == fund.Currency && x.Account == acct.Account && x.AccountType == acct.AcctType && x.ExtAcct == fund.ExtAcct);
                                if (asset == null)
                                {
                                    existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                                    asset = new AccountStockAssetViewModel();
                                    asset.Currency = fund.Currency;
                                    asset.Account = acct.Account;
                                    asset.AccountType = acct.AcctType;
                                    asset.ExtAcct = fund.ExtAcct;
                                    // Fund links the row to the fund row found above. It is null
                                    // if that fund row is not an AccountStockFundViewModel.
                                    asset.Fund = fund as AccountStockFundViewModel;
                                    // IsA5GGT is set only when a row is first created, so an
                                    // existing row keeps its earlier flag.
                                    if (currency == "2")
                                    {
                                        if (WHelper.IsA5StockAcct(acct.AcctType) || WHelper.IsA5StockOPRAcct(acct.AcctType))
                                        {
                                            asset.IsA5GGT = true;
                                        }
                                    }
                                    assets.Add(asset);
                                }
                                else
                                {
                                    // An existing row only records its key so that RemoveAll keeps
                                    // it.
                                    existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                                }
                            }
                        }
                    }
                });

            lock (_AssetCollectionSynchronizationLock)
            {
                // Removes rows for accounts that are no longer valid, no longer match the filters,
                // or have no fund row in this currency.
                assets.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));
                if (assets.Count > 0)
                {
                    if (assets.Count == 1 && assets[0].Account == _AccountSummaryString) // 担保资产——此情况不会出现，暂保留逻辑，以防万一
                    {
                        // 清空 担保资产 数据
                        assets.Clear();
                        return;
                    }

                    // The summary is rebuilt only for a named currency. This runs before the
                    // ratios below, which read the summary's UI_AccountAsset.
                    if (!string.IsNullOrEmpty(currency))
                        UpdateSummaryStockAsset(currency, assets);
                    // Looked up after the rebuild, so it is null when currency is empty and the
                    // summary row was removed.
                    var summaryAsset = assets.FirstOrDefault(x => x.Account == _AccountSummaryString);
                    foreach (var asset in assets)
                    {
                        if (asset != summaryAsset)
                        {
                            // A copy of the positions is read, so the loop below does not
                            // enumerate the row's live position list.
                            var positions = asset.GetPositionsCopy(); ;
                            if (positions != null && positions.Count() > 0)
                            {
                                foreach (AccountStockPositionViewModel position in positions)
                                {
                                    // Position market value over the row's fund account asset, for
                                    // example 50 / 500 = 0.1, or 0 when account asset is 0.
                                    position.MarketValueToFundAccountAssetRatio = asset.Fund.AccountAsset != 0 ? position.MarketValue.Value / asset.Fund.AccountAsset : 0.0; // 市值/币别合计
                                    // Set only when a summary row exists, for example a pnl of 20
                                    // over a summary account asset of 2000 gives 0.01. With no
                                    // summary, the position keeps its previous value.
                                    if (summaryAsset != null)
                                        position.PnlToAllStockAssetRatio = summaryAsset.UI_AccountAsset != 0 ? position.Pnl.Value / summaryAsset.UI_AccountAsset : 0.0; // 浮动盈亏/沪港深总资产
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
