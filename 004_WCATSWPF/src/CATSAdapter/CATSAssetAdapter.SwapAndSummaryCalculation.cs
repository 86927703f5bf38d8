/*
 * Builds and refreshes the view-model rows behind the swap asset grid, the combined
 * equity-and-swap fund grid and the per-currency position summaries. Fund rows are copied out of
 * _FundCollection under its lock, then merged into the caller's collection under
 * _AssetCollectionSynchronizationLock; the two locks are taken one after the other and never
 * nested. The summary methods hold _PositionCollectionSynchronizationLock for their whole pass.
 * Rows are matched by account, account type and currency: a match is updated in place, a miss is
 * created and appended, and the fund and EQD summary merges then drop rows whose key the pass did
 * not record. Newly added swap asset rows are reported through _SWAPAssetSubedEventWrapper, posted
 * to the UI dispatcher.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Utils;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Mine;
namespace WCATSWPF.CATSAdapter
{
    public partial class CATSAssetAdapter
    {
        /// <summary>
        /// Copies the fund figures of each valid swap account into assets, one row per account,
        /// account type and currency. Rows are never removed here, so a row stays in assets after
        /// its fund or account leaves the source. Add and the property setters run on the calling
        /// thread; only the event is posted to the dispatcher.
        /// </summary>
        private void UpdateSWAPAssets(ObservableCollection<AccountSWAPFundViewModel> assets)
        {
            IList<string> existAccountKeys = new List<string>();
            // Each valid swap account is handled in full, including its locks and its event,
            // before the next one starts. The fund snapshot and the list of new rows are therefore
            // per account.
            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsSWAPAcct(x.AcctType)).ToList().ForEach(acct =>
            {
                // Gets one (AcctType, Account) pair for each newly created row, with the type
                // first, so an account that gains rows in two currencies appears twice.
                List<KeyValuePair<string, string>> subedAccounts = new List<KeyValuePair<string, string>>();
                List<AccountSWAPFundViewModel>? funds = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    // The hard cast throws InvalidCastException if any fund of a swap account is
                    // not an AccountSWAPFundViewModel. ToList runs inside the lock, so the
                    // snapshot is complete before the fund lock is released and the asset lock is
                    // taken.
                    funds = _FundCollection.Where(fund1 => fund1.Account == acct.Account && fund1.AccountType == acct.AcctType).Select(fund2 => (AccountSWAPFundViewModel)fund2)
                       .ToList();
                }
                lock (_AssetCollectionSynchronizationLock)
                {
                    if (funds != null && funds.Count > 0)
                    {
                        foreach (AccountSWAPFundViewModel fund in funds)
                        {
                            // The match is on account, type and currency together, so a new row is
                            // made for a currency the account has not shown yet, even when rows
                            // for its other currencies exist.
                            AccountSWAPFundViewModel item = assets.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (x.Currency == fund.Currency));
                            if (item == null)
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                                // The new row copies every balance field of the fund, and the
                                // update branch below copies the same list. A field added to one
                                // branch must be added to the other.
                                item = new AccountSWAPFundViewModel();
                                item.Currency = fund.Currency;
                                item.Account = acct.Account;
                                item.AccountType = acct.AcctType;
                                item.CurrentBalance = fund.CurrentBalance;
                                item.EnabledBalance = fund.EnabledBalance;
                                item.MInitBalance = fund.MInitBalance;
                                item.EInitBalance = fund.EInitBalance;
                                item.MFrozenBalance = fund.MFrozenBalance;
                                item.EFrozenBalance = fund.EFrozenBalance;
                                item.MChangeBalance = fund.MChangeBalance;
                                item.EChangeBalance = fund.EChangeBalance;
                                item.MFundAvl = fund.MFundAvl;
                                item.EFundAvl = fund.EFundAvl;
                                item.MSettleBalance = fund.MSettleBalance;
                                item.ESettleBalance = fund.ESettleBalance;
                                item.MProfit = fund.MProfit;
                                item.EProfit = fund.EProfit;
                                item.MTotalAsset = fund.MTotalAsset;
                                item.ETotalAsset = fund.ETotalAsset;
                                item.MMarketValue = fund.MMarketValue;
                                item.EMarketValue = fund.EMarketValue;
                                assets.Add(item);
                                subedAccounts.Add(new KeyValuePair<string, string>(acct.AcctType, acct.Account));
                            }
                            else
                            {
                                // Account, type and currency are rewritten with the values already
                                // matched on, so only the balance fields can actually change.
                                item.Currency = fund.Currency;
                                item.Account = acct.Account;
                                item.AccountType = acct.AcctType;
                                item.CurrentBalance = fund.CurrentBalance;
                                item.EnabledBalance = fund.EnabledBalance;
                                item.MInitBalance = fund.MInitBalance;
                                item.EInitBalance = fund.EInitBalance;
                                item.MFrozenBalance = fund.MFrozenBalance;
                                item.EFrozenBalance = fund.EFrozenBalance;
                                item.MChangeBalance = fund.MChangeBalance;
                                item.EChangeBalance = fund.EChangeBalance;
                                item.MFundAvl = fund.MFundAvl;
                                item.EFundAvl = fund.EFundAvl;
                                item.MSettleBalance = fund.MSettleBalance;
                                item.ESettleBalance = fund.ESettleBalance;
                                item.MProfit = fund.MProfit;
                                item.EProfit = fund.EProfit;
                                item.MTotalAsset = fund.MTotalAsset;
                                item.ETotalAsset = fund.ETotalAsset;
                                item.MMarketValue = fund.MMarketValue;
                                item.EMarketValue = fund.EMarketValue;
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + fund.Currency);
                            }
                        }
                    }
                }
                // BeginInvoke at Background priority makes the handlers run later on the UI thread
                // rather than inside this call. Each account with new rows posts its own call.
                if (subedAccounts.Count > 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        _SWAPAssetSubedEventWrapper.DoHandler(subedAccounts, new EventArgs());
                    }), DispatcherPriority.Background);
                }
            });
        }
        /// <summary>
        /// Fills funds with one row per valid EQD or swap account and currency, then prunes every
        /// row this pass did not produce. Swap accounts get a single row with currency "0", whose
        /// balances come from the swap fund's MFundAvl and EFundAvl. Other accounts copy
        /// EnabledBalance, UsedBailBalance and EnableBailBalance straight from the fund.
        /// </summary>
        private void UpdateEQDAndSWAPFunds(ObservableCollection<FundBaseViewModel> funds)
        {
            // Each row that is matched or created in the loop adds its key here, and the RemoveAll
            // after the loop keeps only those rows.
            IList<string> existAccountKeys = new List<string>();
            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && (CATSBizBase.IsEQDAcct(x.AcctType) || CATSBizBase.IsSWAPAcct(x.AcctType))).ToList().ForEach(acct =>
            {
                List<FundBaseViewModel>? list = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    // No cast is applied here, so funds of any FundBaseViewModel type are listed.
                    // The swap branches below test the type with as.
                    list = _FundCollection.Where(fund1 => fund1.Account == acct.Account && fund1.AccountType == acct.AcctType).ToList();
                }
                lock (_AssetCollectionSynchronizationLock)
                {
                    if (list != null && list.Count > 0)
                    {
                        foreach (FundBaseViewModel fund in list)
                        {
                            // Every swap fund maps to currency "0". A swap account with funds in
                            // several currencies therefore writes into the same Account_Type_0 row
                            // each time, and the last such fund in _FundCollection order sets its
                            // balances.
                            string rowCurrency = CATSBizBase.IsSWAPAcct(acct.AcctType) && fund is AccountSWAPFundViewModel ? "0" : fund.Currency;
                            FundBaseViewModel? item = funds.FirstOrDefault(x => x.Account == acct.Account && x.AccountType == acct.AcctType && (x.Currency == rowCurrency));
                            if (item == null)
                            {
                                // The key uses the row's currency. For swap accounts this is "0",
                                // matching the displayed currency set below.
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + rowCurrency);
                                item = new FundBaseViewModel();
                                item.Account = acct.Account;
                                item.AccountType = acct.AcctType;
                                if (CATSBizBase.IsSWAPAcct(acct.AcctType))
                                {
                                    AccountSWAPFundViewModel? swapFund = fund as AccountSWAPFundViewModel;
                                    if (swapFund != null)
                                    {
                                        item.Currency = "0";
                                        // Worked example: MFundAvl 1000.456 and EFundAvl 200.004
                                        // give EnabledBalance 1200.46, UsedBailBalance 200 and
                                        // EnableBailBalance 1000.46. Each figure is rounded to two
                                        // places on its own.
                                        item.EnabledBalance = Math.Round(swapFund.MFundAvl.Value + swapFund.EFundAvl.Value, 2);
                                        item.UsedBailBalance = Math.Round(swapFund.EFundAvl.Value, 2);
                                        item.EnableBailBalance = Math.Round(swapFund.MFundAvl.Value, 2);
                                    }
                                }
                                else
                                {
                                    // Non-swap rows keep the fund's own currency and copy its
                                    // three balances unchanged.
                                    item.Currency = fund.Currency;
                                    item.EnabledBalance = fund.EnabledBalance;
                                    item.UsedBailBalance = fund.UsedBailBalance;
                                    item.EnableBailBalance = fund.EnableBailBalance;
                                }
                                funds.Add(item);
                            }
                            else
                            {
                                existAccountKeys.Add(acct.Account + "_" + acct.AcctType + "_" + rowCurrency);
                                item.Account = acct.Account;
                                item.AccountType = acct.AcctType;
                                // This uses the same derivation as the new-row branch above, and
                                // the two must be changed together.
                                if (CATSBizBase.IsSWAPAcct(acct.AcctType))
                                {
                                    AccountSWAPFundViewModel? swapFund = fund as AccountSWAPFundViewModel;
                                    if (swapFund != null)
                                    {
                                        item.Currency = "0";
                                        item.EnabledBalance = Math.Round(swapFund.MFundAvl.Value + swapFund.EFundAvl.Value, 2);
                                        item.UsedBailBalance = Math.Round(swapFund.EFundAvl.Value, 2);
                                        item.EnableBailBalance = Math.Round(swapFund.MFundAvl.Value, 2);
                                    }
                                }
                                else
                                {
                                    // Currency is not reassigned for non-swap rows, because the
                                    // match already required it to equal the fund's currency.
                                    item.EnabledBalance = fund.EnabledBalance;
                                    item.UsedBailBalance = fund.UsedBailBalance;
                                    item.EnableBailBalance = fund.EnableBailBalance;
                                }
                            }
                        }
                    }
                }
            });
            // Runs once, after all accounts, under the asset lock. A row survives only if the pass
            // above recorded its key, so rows are dropped for accounts that turned invalid, lost
            // their funds or left the account list.
            lock (_AssetCollectionSynchronizationLock)
            {
                funds.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));
                // Also drops any row whose account WHelper.IsEQDSwapAllAccount flags, unless its
                // AccountType is ACCT_TYPE_FIXEQD, even if the pass above kept it.
                funds.RemoveAll(x => WCATSWPF.Helper.WHelper.IsEQDSwapAllAccount(x.Account) && (x.AccountType != CATSBizBase.ACCT_TYPE_FIXEQD));
            }
        }
        /// <summary>
        /// Adds each position in positionList whose currency equals summary.Currency onto the
        /// figures the summary already holds, then writes the totals back. It starts from the
        /// current values, so calling it twice with the same list counts each position twice. Every
        /// element must be a BasePositionViewModel, because the foreach casts each one.
        /// </summary>
        public void UpdateSummaryAssetPositionCalculation(AssetSummary summary, IEnumerable<object> positionList)
        {
            lock (_PositionCollectionSynchronizationLock)
            {
                // Worked example: start from zero totals with Asset 5000. A stock position with
                // MarketValue 1000 and Pnl 50, plus a future with MarketValue 300, IncomeBalance
                // 20 and a NaN CloseProfit, give StockMarketValue 1000, CommodityMarketValue 1000,
                // FutureMarketValue 300, MarketValue 1300, Asset 6000 and Pnl 70.
                double pnl = summary.Pnl.Value;
                double commodityMarketValue = summary.CommodityMarketValue;
                double marketValue = summary.MarketValue;
                double stockMarketValue = summary.StockMarketValue;
                double futureMarketValue = summary.FutureMarketValue;
                double optionMarketValue = summary.OptionMarketValue;
                double asset = summary.Asset;
                // margin is written back as StockAccountAsset. It receives the same additions as
                // asset and turns NaN in the same cases.
                double margin = summary.StockAccountAsset;
                foreach (BasePositionViewModel position in positionList)
                {
                    // Positions in any other currency are skipped entirely and touch no total.
                    if (position.Currency != summary.Currency)
                    {
                        continue;
                    }
                    // Account types are tested in this order, so a type that several predicates
                    // accept is counted only in the first matching branch. A type that none of
                    // them accept adds nothing.
                    if (CATSBizBase.IsStockAcct(position.AccountType))
                    {
                        // as gives null for any other position type, and the MarketValue access
                        // below then throws. Stock accounts must therefore carry
                        // AccountStockPositionViewModel rows; the same holds for the credit,
                        // future and option branches with their own types.
                        AccountStockPositionViewModel? stockPosition = position as AccountStockPositionViewModel;

                        stockMarketValue += stockPosition.MarketValue.Value;
                        commodityMarketValue += stockPosition.MarketValue.Value;
                        marketValue += stockPosition.MarketValue.Value;
                        pnl += stockPosition.Pnl.Value;
                        // Once asset and margin become NaN they stay NaN for the rest of the loop
                        // and in the summary, because NaN plus any number is NaN. Market values
                        // and pnl are still added.
                        if (WHelper.IsGGTAcct(position.AccountType))
                        {
                            asset = double.NaN;
                            margin = double.NaN;
                        }
                        else
                        {
                            // When the summary currency is "2", positions of IsA5StockAcct or
                            // IsA5StockOPRAcct types also turn asset and margin NaN. The continue
                            // skips the two additions below.
                            if (summary.Currency == "2")
                            {
                                if (WHelper.IsA5StockAcct(position.AccountType) || WHelper.IsA5StockOPRAcct(position.AccountType))
                                {
                                    asset = double.NaN;
                                    margin = double.NaN;
                                    continue;
                                }
                            }
                            asset += stockPosition.MarketValue.Value;
                            margin += stockPosition.MarketValue.Value;
                        }
                    }
                    else if (CATSBizBase.IsCreditAcct(position.AccountType))
                    {
                        // Credit positions feed the same totals as stock positions, but they never
                        // turn asset or margin NaN.
                        AccountCreditPositionViewModel? stockPosition = position as AccountCreditPositionViewModel;

                        stockMarketValue += stockPosition.MarketValue.Value;
                        commodityMarketValue += stockPosition.MarketValue.Value;
                        marketValue += stockPosition.MarketValue.Value;
                        pnl += stockPosition.Pnl.Value;
                        asset += stockPosition.MarketValue.Value;
                        margin += stockPosition.MarketValue.Value;
                    }
                    else if (CATSBizBase.IsFutureAcct(position.AccountType))
                    {
                        AccountFuturePositionViewModel? futurePosition = position as AccountFuturePositionViewModel;

                        // Futures add IncomeBalance plus CloseProfit to pnl, with a null or NaN
                        // CloseProfit counted as zero. Their market value goes to
                        // FutureMarketValue and MarketValue only, not to CommodityMarketValue,
                        // asset or margin.
                        pnl += futurePosition.IncomeBalance + (futurePosition.CloseProfit != null && !futurePosition.CloseProfit.IsNaN ? futurePosition.CloseProfit.Value : 0);
                        futureMarketValue += futurePosition.MarketValue;
                        marketValue += futurePosition.MarketValue;
                    }
                    else if (CATSBizBase.IsOptionAcct(position.AccountType))
                    {
                        AccountOptionPositionViewModel? optionPosition = position as AccountOptionPositionViewModel;
                        // Options add PositionProfit to pnl and their market value to the option,
                        // commodity and total market values. Asset and margin are left alone.
                        pnl += optionPosition.PositionProfit.Value;
                        optionMarketValue += optionPosition.MarketValue.Value;
                        commodityMarketValue += optionPosition.MarketValue.Value;
                        marketValue += optionPosition.MarketValue.Value;
                    }
                }
                // Pnl is replaced with a new UIPrice formatted "n2" rather than changed in place.
                summary.Pnl = new UIPrice(pnl, 0, "n2");
                summary.CommodityMarketValue = commodityMarketValue;
                summary.MarketValue = marketValue;
                summary.StockMarketValue = stockMarketValue;
                summary.FutureMarketValue = futureMarketValue;
                summary.OptionMarketValue = optionMarketValue;
                summary.Asset = asset;
                summary.StockAccountAsset = margin;
            }
        }

        /// <summary>
        /// Rebuilds the per-account rows of summarys from EQD positions in currency "0", leaving
        /// out positions on future symbols. It also keeps a total row whose Account is the text
        /// GetResource returns for _AccountSummaryString. Rows for accounts without qualifying
        /// positions are removed, and a total row left on its own is cleared as well.
        /// </summary>
        public void UpdateEQDRMBSummaryAssetPositionCalculation(ObservableCollection<EQDAssetSummary> summarys)
        {
            lock (_PositionCollectionSynchronizationLock)
            {
                IList<string> existAccountKeys = new List<string>();
                existAccountKeys.Add(System.ResourcesHelper.GetResource(_AccountSummaryString));
                List<object>? positions = GetPositionCollectionByMoney("0")?.ToList();
                // pnl starts as NaN and becomes a number only once a position has a finite Pnl, so
                // with no such position a new total row shows NaN rather than zero.
                // commodityMarketValue starts at zero because every position adds to it.
                double pnl = double.NaN;
                double commodityMarketValue = 0;
                // Holds per-account accumulators keyed by Account_AccountType; for example,
                // account 1001 of type X uses the key "1001_X".
                Dictionary<string, EQDAssetSummary> dic = new Dictionary<string, EQDAssetSummary>();
                if (positions != null && positions.Count > 0)
                {
                    // Keeps positions of EQD account types whose SymbolFull is not a future
                    // symbol. An element that is not a BasePositionViewModel passes a null type to
                    // IsEQDAcct.
                    List<object>? filters = positions.Where(x => CATSBizBase.IsEQDAcct((x as BasePositionViewModel)?.AccountType) && !WCATSWPF.Helper.WHelper.IsFutureSymbol((x as BasePositionViewModel)?.SymbolFull)).ToList();
                    if (filters != null && filters.Count > 0)
                    {
                        foreach (object position in filters)
                        {
                            AccountEQDPositionViewModel? eqdPositionView = position as AccountEQDPositionViewModel;
                            if (eqdPositionView != null)
                            {
                                // A missing or null entry is replaced with a fresh EQDAssetSummary
                                // for currency "0".
                                if (!dic.TryGetValue(eqdPositionView.Account + "_" + eqdPositionView.AccountType, out EQDAssetSummary scs) || scs == null)
                                {
                                    scs = new EQDAssetSummary("0") { Account = eqdPositionView.Account, AccountType = eqdPositionView.AccountType };
                                    dic[eqdPositionView.Account + "_" + eqdPositionView.AccountType] = scs;
                                }
                                // Only finite Pnl values are summed, so a NaN or infinite Pnl
                                // cannot spoil the account or overall totals. Its market value is
                                // still added below.
                                if (eqdPositionView.Pnl != null && !WCATSWPF.Common.Helpers.IsNaNOrInfinityDouble(eqdPositionView.Pnl.Value))
                                {
                                    // Both the account Pnl and the overall pnl can start as NaN,
                                    // so each is set to zero before its first addition; otherwise
                                    // the sum would stay NaN.
                                    if (scs.Pnl.IsNaN)
                                    {
                                        scs.Pnl.Value = 0;
                                    }
                                    if (double.IsNaN(pnl))
                                    {
                                        pnl = 0;
                                    }
                                    scs.Pnl.Value += eqdPositionView.Pnl.Value;
                                    pnl += eqdPositionView.Pnl.Value;
                                }
                                // Market value is added for every EQD position, whatever its Pnl.
                                scs.CommodityMarketValue += eqdPositionView.MarketValue;
                                commodityMarketValue += eqdPositionView.MarketValue;
                            }
                        }
                        if (dic.Count > 0)
                        {
                            foreach (KeyValuePair<string, EQDAssetSummary> item in dic)
                            {
                                // Rows are matched on the same Account_AccountType key that dic
                                // uses.
                                EQDAssetSummary? itemS = summarys.FirstOrDefault(x => x.Account + "_" + x.AccountType == item.Key);
                                if (itemS == null)
                                {
                                    existAccountKeys.Add(item.Key);
                                    // The new row takes the accumulated Pnl object and market
                                    // value from the dic entry.
                                    itemS = new EQDAssetSummary("0")
                                    {
                                        Account = item.Value.Account,
                                        AccountType = item.Value.AccountType,
                                        Pnl = item.Value.Pnl,
                                        CommodityMarketValue = item.Value.CommodityMarketValue
                                    };
                                    summarys.Add(itemS);
                                }
                                else
                                {
                                    existAccountKeys.Add(item.Key);
                                    itemS.Pnl = item.Value.Pnl;
                                    itemS.CommodityMarketValue = item.Value.CommodityMarketValue;
                                }
                            }
                        }
                    }
                }
                // Drops rows whose key was not recorded, which removes accounts that no longer
                // have qualifying positions. With no positions at all, only the seeded total key
                // remains.
                summarys.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType));

                if (summarys.Count > 0)
                {
                    // If the total row is the only row left, there are no account rows to sum, so
                    // the collection is emptied and the method returns.
                    if (summarys.Count == 1 && summarys[0].Account == System.ResourcesHelper.GetResource(_AccountSummaryString))
                    {
                        summarys.Clear();
                        return;
                    }
                    EQDAssetSummary? eqdSummaryView = summarys.FirstOrDefault(x => x.Account == System.ResourcesHelper.GetResource(_AccountSummaryString));
                    if (eqdSummaryView == null && summarys.Count == 0)
                    {
                        return;
                    }
                    // A total row is created only when none exists. It is built from the pnl and
                    // commodityMarketValue summed above and inserted first so it heads the list.
                    if (eqdSummaryView == null)
                    {
                        eqdSummaryView = new EQDAssetSummary("0")
                        {
                            Account = System.ResourcesHelper.GetResource(_AccountSummaryString),
                            Pnl = new UIPrice(pnl, 0, "n2"),
                            CommodityMarketValue = commodityMarketValue
                        };
                        summarys.Insert(0, eqdSummaryView);
                    }
                    // Copies each account's accumulated figures onto its row again. The total row
                    // is skipped, so an existing total row keeps the values it already had; only a
                    // newly created one receives this pass's sums.
                    foreach (EQDAssetSummary summary in summarys)
                    {
                        if (summary != eqdSummaryView && dic.TryGetValue(summary.Account + "_" + summary.AccountType, out EQDAssetSummary scs) && scs != null)
                        {
                            summary.Pnl = scs.Pnl;
                            summary.CommodityMarketValue = scs.CommodityMarketValue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs the same pass as the currency "0" method above, for positions and summaries in
        /// currency "2". Keep the two methods in step when either one changes.
        /// </summary>
        public void UpdateEQDHKDSummaryAssetPositionCalculation(ObservableCollection<EQDAssetSummary> summarys)
        {
            lock (_PositionCollectionSynchronizationLock)
            {
                IList<string> existAccountKeys = new List<string>();
                existAccountKeys.Add(System.ResourcesHelper.GetResource(_AccountSummaryString));
                // Positions come from GetPositionCollectionByMoney("2"), and every EQDAssetSummary
                // created below also uses "2", so all rows in summarys share that currency.
                List<object>? positions = GetPositionCollectionByMoney("2")?.ToList();
                double pnl = double.NaN;
                double commodityMarketValue = 0;
                Dictionary<string, EQDAssetSummary> dic = new Dictionary<string, EQDAssetSummary>();
                if (positions != null && positions.Count > 0)
                {
                    List<object>? filters = positions.Where(x => CATSBizBase.IsEQDAcct((x as BasePositionViewModel)?.AccountType) && !WCATSWPF.Helper.WHelper.IsFutureSymbol((x as BasePositionViewModel)?.SymbolFull)).ToList();
                    if (filters != null && filters.Count > 0)
                    {
                        foreach (object position in filters)
                        {
                            AccountEQDPositionViewModel? eqdPositionView = position as AccountEQDPositionViewModel;
                            if (eqdPositionView != null)
                            {
                                if (!dic.TryGetValue(eqdPositionView.Account + "_" + eqdPositionView.AccountType, out EQDAssetSummary scs) || scs == null)
                                {
                                    scs = new EQDAssetSummary("2") { Account = eqdPositionView.Account, AccountType = eqdPositionView.AccountType };
                                    dic[eqdPositionView.Account + "_" + eqdPositionView.AccountType] = scs;
                                }
                                // As in the currency "0" method, only finite Pnl values are added,
                                // and the NaN starting values are zeroed on first use.
                                if (eqdPositionView.Pnl != null && !WCATSWPF.Common.Helpers.IsNaNOrInfinityDouble(eqdPositionView.Pnl.Value))
                                {
                                    if (scs.Pnl.IsNaN)
                                    {
                                        scs.Pnl.Value = 0;
                                    }
                                    if (double.IsNaN(pnl))
                                    {
                                        pnl = 0;
                                    }
                                    scs.Pnl.Value += eqdPositionView.Pnl.Value;
                                    pnl += eqdPositionView.Pnl.Value;
                                }
                                scs.CommodityMarketValue += eqdPositionView.MarketValue;
                                commodityMarketValue += eqdPositionView.MarketValue;
                            }
                        }
                        if (dic.Count > 0)
                        {
                            foreach (KeyValuePair<string, EQDAssetSummary> item in dic)
                            {
                                EQDAssetSummary? itemS = summarys.FirstOrDefault(x => x.Account + "_" + x.AccountType == item.Key);
                                if (itemS == null)
                                {
                                    existAccountKeys.Add(item.Key);
                                    itemS = new EQDAssetSummary("2")
                                    {
                                        Account = item.Value.Account,
                                        AccountType = item.Value.AccountType,
                                        Pnl = item.Value.Pnl,
                                        CommodityMarketValue = item.Value.CommodityMarketValue
                                    };
                                    summarys.Add(itemS);
                                }
                                else
                                {
                                    existAccountKeys.Add(item.Key);
                                    itemS.Pnl = item.Value.Pnl;
                                    itemS.CommodityMarketValue = item.Value.CommodityMarketValue;
                                }
                            }
                        }
                    }
                }
                // Rows for accounts with no qualifying currency "2" positions in this pass are
                // dropped here.
                summarys.RemoveAll(x => !existAccountKeys.Contains(x.Account + "_" + x.AccountType));

                if (summarys.Count > 0)
                {
                    if (summarys.Count == 1 && summarys[0].Account == System.ResourcesHelper.GetResource(_AccountSummaryString))
                    {
                        summarys.Clear();
                        return;
                    }
                    EQDAssetSummary? eqdSummaryView = summarys.FirstOrDefault(x => x.Account == System.ResourcesHelper.GetResource(_AccountSummaryString));
                    if (eqdSummaryView == null && summarys.Count == 0)
                    {
                        return;
                    }
                    if (eqdSummaryView == null)
                    {
                        // The total row for this currency is created with currency "2" and
                        // inserted first.
                        eqdSummaryView = new EQDAssetSummary("2")
                        {
                            Account = System.ResourcesHelper.GetResource(_AccountSummaryString),
                            Pnl = new UIPrice(pnl, 0, "n2"),
                            CommodityMarketValue = commodityMarketValue
                        };
                        summarys.Insert(0, eqdSummaryView);
                    }
                    foreach (EQDAssetSummary summary in summarys)
                    {
                        if (summary != eqdSummaryView && dic.TryGetValue(summary.Account + "_" + summary.AccountType, out EQDAssetSummary scs) && scs != null)
                        {
                            summary.Pnl = scs.Pnl;
                            summary.CommodityMarketValue = scs.CommodityMarketValue;
                        }
                    }
                }
            }
        }
    }
}
