/*
 * Keeps fund and position view models for every valid trading account, each held both in a master
 * collection and in a per-currency table for WPF binding. Data arrives pushed for one account
 * (UpdateTradeAcctInfo, UpdateCreditFund) or pulled for all accounts (Refresh), which also drops
 * rows and market-data subscriptions the manager no longer reports. Position rows change only
 * under the position lock, fund rows only under the fund lock, and per-currency tables are created
 * under a third lock. New positions start quote subscriptions: batched snapshots for stock, credit
 * and option holdings, and one subscription per contract for futures.
 * DoEnableCollectionSynchronization registers the collections and their locks with WPF binding so
 * that other threads can change them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using WCATSWPF.DataModel;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.Helper;
using System.Collections;
using System.Windows.Threading;
using System.Windows;
using System.Runtime.ExceptionServices;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// Lock order used here: the position or fund lock is taken first and _ThreadMutext, when
    /// needed, inside it. No shown method holds the position and fund locks at the same time.
    /// </summary>
    public class AssetMng
    {
        #region public methods
        public AssetMng()
        {
        }

        /// <summary>
        /// 更新资金账户的信用账户信息。
        /// </summary>
        /// <param name="creditAcctFund"></param>
        public bool UpdateCreditFund(CATSBizCreditAcctFund creditAcctFund)
        {
            // A null record returns false without touching any collection.
            if (creditAcctFund == null)
            {
                return false;
            }

            // The account must be known to the adapter and flagged valid. Otherwise the push is
            // dropped and false is returned.
            ModelAccount account = CATSAccountInfoAdapter.GetModelAccount(creditAcctFund.m_strFundAcct, creditAcctFund.m_strAcctType);
            if (account == null || !account.IsAccountValide)
            {
                return false;
            }

            lock (_FundCollectionSynchronizationLock)
            {
                // Matches on account and type only, not currency, so the first fund row of that
                // account wins. The as-cast yields null for a row that is not a credit fund view
                // model. Rows exist only after UpdateCreditAcctFunds has created them, so credit
                // data that arrives before any fund data is ignored.
                AccountCreditFundViewModel fund = _FundCollection.FirstOrDefault(exist => exist.Account == creditAcctFund.m_strFundAcct && exist.AccountType == creditAcctFund.m_strAcctType) as AccountCreditFundViewModel;
                if (fund != null)
                {
                    // Order matters: AdjustCreditFundInvalideValue is applied to the incoming
                    // record first, and CopyCreditFundEx then copies from that same record.
                    AssetUtils.AdjustCreditFundInvalideValue(creditAcctFund);
                    AssetUtils.CopyCreditFundEx(fund, creditAcctFund);
                }
            }

            // True only means the account was valid. It is returned whether or not a fund row
            // matched.
            return true;
        }
        #endregion

        /// <summary>
        /// 一次性重新获取信息融资融券账户信息
        /// </summary>
        private void RefreshCreditFundInfo()
        {
            // Re-reads every valid credit account from the manager instead of only the account
            // that changed. It touches _FundCollection only while holding the fund lock.
            var tAccounts = CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide && CATSBizBase.IsCreditAcct(x.AcctType)).ToList();
            // Every valid credit account is processed, not only the one that triggered the call.
            tAccounts.ForEach((ModelAccount acct) =>
            {
                CATSBizCreditAcctFund tCreditFund = null;
                // The out value is used only when the manager returns true. On false the account's
                // row keeps its previous credit figures.
                if(CATSBizManager.GetInstance().GetCatsAcctManager().GetCreditAcctCopy(acct.AcctType,acct.Account,out tCreditFund))
                {
                    lock (_FundCollectionSynchronizationLock)
                    {
                    // Same lookup rule as UpdateCreditFund: account and type only, first match,
                    // null unless the row is a credit fund view model.
                    var fund = _FundCollection.FirstOrDefault(exist => exist.Account == acct.Account && exist.AccountType == acct.AcctType) as AccountCreditFundViewModel;
                    if (fund != null) //资金账户存在，才会激活优先融资融券账户的信息展示
                    {
                        // Same adjust-then-copy order as in UpdateCreditFund.
                        AssetUtils.AdjustCreditFundInvalideValue(tCreditFund);
                        AssetUtils.CopyCreditFundEx(fund, tCreditFund);
                    }
                    }
                }
            });
        }
        /// <summary>
        /// 更新资金账户的账户信息。
        /// </summary>
        /// <param name="tradeAcctInfo"></param>
        public bool UpdateTradeAcctInfo(CATSBizTradeAcctInfo tradeAcctInfo)
        {
            // A null record returns false before any lookup.
            if (tradeAcctInfo == null)
            {
                return false;
            }

            // Invalid or unknown accounts are dropped here, before positions or funds are touched.
            ModelAccount account = CATSAccountInfoAdapter.GetModelAccount(tradeAcctInfo.m_strAcct, tradeAcctInfo.m_strAcctType);
            if (account == null || !account.IsAccountValide)
            {
                return false;
            }

            //更新持仓相关信息
            UpdatePositions(tradeAcctInfo.m_strAcctType, tradeAcctInfo.m_strAcct, tradeAcctInfo.m_mPositionInfo.Values.ToList(), account.Remark);

            //更新资金相关信息
            UpdateFunds(tradeAcctInfo.m_strAcctType, tradeAcctInfo.m_strAcct, tradeAcctInfo.m_mFundInfo.Values.ToList(), account.Remark);

            // GetFundList returns a list copied under the fund lock, so the loops below run
            // without that lock. The rows themselves are the live objects shared with the bound
            // collections.
            IList<FundBaseViewModel> fundViewModels = GetFundList(tradeAcctInfo.m_strAcct, tradeAcctInfo.m_strAcctType);

            // The foreach casts each row to AccountStockFundViewModel. This holds because fund
            // rows of stock accounts are created as that type in UpdateStockAcctFunds.
            if (CATSBizBase.IsStockAcct(tradeAcctInfo.m_strAcctType))
            {
                foreach (AccountStockFundViewModel fundViewModel in fundViewModels)
                {
                    // For GGT accounts, positions are read from the "2" table, the same table
                    // their funds are filed under. Other accounts read the fund row's own currency
                    // table. Each fund row therefore aggregates only positions in its table: a
                    // stock account with fund rows in "0" and "1" gets two separate sums.
                    this.CalculateStockPositionValues(fundViewModel, GetFundPositionListCopy(tradeAcctInfo.m_strAcctType, tradeAcctInfo.m_strAcct, WHelper.IsGGTAcct(tradeAcctInfo.m_strAcctType) ? "2" : fundViewModel.Currency).Cast<AccountStockPositionViewModel>());
                    if (WHelper.IsGGTAcct(fundViewModel.AccountType))
                    {
                        // GGT rows get NaN instead of a computed asset figure.
                        fundViewModel.AccountAsset = Double.NaN;
                    }
                    else
                    {
                        // MarketValue was set just above by CalculateStockPositionValues. Example:
                        // CurrentBalance 1000 and MarketValue 180 give AccountAsset 1180.
                        fundViewModel.AccountAsset = fundViewModel.CurrentBalance + fundViewModel.MarketValue;
                    }
                }

            }
            else if (CATSBizBase.IsOptionAcct(tradeAcctInfo.m_strAcctType))
            {
                // The foreach casts each row to AccountOptionFundViewModel, matching the type
                // UpdateOptionAcctFunds creates for option accounts.
                foreach (AccountOptionFundViewModel fundViewModel in fundViewModels)
                {
                    // Option fund rows receive the summed market value and profit of the account's
                    // option positions in the same currency.
                    this.CalculateOptionPositionValues(fundViewModel, GetFundPositionListCopy(tradeAcctInfo.m_strAcctType, tradeAcctInfo.m_strAcct, fundViewModel.Currency).Cast<AccountOptionPositionViewModel>());
                }
            }

            //处理融资融券账户信息情况
            if (CATSBizBase.IsCreditAcct(tradeAcctInfo.m_strAcctType))
            {
                // Runs after UpdateFunds so that newly created credit fund rows exist and can
                // receive their credit figures.
                RefreshCreditFundInfo();
            }

            return true;
        }

        /// <summary>
        /// Rebuilds from manager copies for every valid account while recording which fund keys,
        /// position keys and symbols are still reported. It then removes rows and subscriptions
        /// outside those sets. Adds and in-place updates happen before any removal.
        /// </summary>
        public void Refresh()
        {
            // Fund keys take the form account_type_currency. Position keys vary by account kind so
            // that they match the identity each Update*AcctPositions method uses.
            HashSet<string> existFundKeys = new HashSet<string>();
            HashSet<string> existPosKeys = new HashSet<string>();
            // Symbols needing futures market data and symbols needing snapshots are tracked
            // separately, because they are released through different adapters below.
            HashSet<string> existFutureSymbols = new HashSet<string>();
            HashSet<string> existNonfutureSymbols = new HashSet<string>();

            CATSAccountInfoAdapter.GetAccountListCopy().Where(x => x.IsAccountValide).ToList().ForEach((ModelAccount acct) =>
            {
                var tPoss = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(acct.AcctType, acct.Account);
                // UpdatePositions ignores an empty list. An account with no positions adds no keys
                // here, so all its old rows are removed by the sweep below.
                UpdatePositions(acct.AcctType, acct.Account, tPoss, acct.Remark);
                foreach (var tPos in tPoss)
                {
                    if (CATSBizBase.IsStockAcct(acct.AcctType))
                    {
                        existNonfutureSymbols.Add(tPos.m_strSymbol);
                        // Example: account "A1", type "S" and symbol "X" give the key "A1_S_X".
                        existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + tPos.m_strSymbol);
                    }
                    else if (CATSBizBase.IsCreditAcct(acct.AcctType))
                    {
                        existNonfutureSymbols.Add(tPos.m_strSymbol);
                        existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + tPos.m_strSymbol);
                    }
                    else if (CATSBizBase.IsFutureAcct(acct.AcctType))
                    {
                        existFutureSymbols.Add(tPos.m_strSymbol);
                        // Futures keys add direction and hedge flag, so two rows for the same
                        // contract with different direction or hedge flag are kept apart.
                        existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + tPos.m_strSymbol + "_" + tPos.m_strDirection + "_" + tPos.m_strHedgeFlag);
                    }
                    else if (CATSBizBase.IsOptionAcct(acct.AcctType))
                    {
                        existNonfutureSymbols.Add(tPos.m_strSymbol);
                        Commodity tCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(tPos.m_strSymbol);
                        if (tCommodity != null && !string.IsNullOrEmpty(tCommodity.m_sUnderlying))
                        {
                            // The underlying is recorded so that its snapshot subscription,
                            // started in UpdateOptionAcctPositions, survives the sweep.
                            existNonfutureSymbols.Add(tCommodity.m_sUnderlying);
                        }
                        // Option keys add direction but no hedge flag, the same identity
                        // UpdateOptionAcctPositions matches on.
                        existPosKeys.Add(acct.Account + "_" + acct.AcctType + "_" + tPos.m_strSymbol + "_" + tPos.m_strDirection);
                    }
                }
                var tFunds = CATSBizManager.GetInstance().GetCatsAcctManager().GetTrdAcctFundCopy(acct.AcctType, acct.Account);
                UpdateFunds(acct.AcctType, acct.Account, tFunds, acct.Remark);
                foreach (var tFund in tFunds)
                {
                    // The money type is the same field the Update*AcctFunds methods store in
                    // Currency, so these keys line up with the sweep below.
                    existFundKeys.Add(acct.Account + "_" + acct.AcctType + "_" + tFund.m_strMoneyType);
                }   
            });
            // Runs after every account's funds are in place, so credit rows created above also get
            // their credit figures.
            RefreshCreditFundInfo();

            lock (_PositionCollectionSynchronizationLock)
            {
                // Builds each row's key from its view model fields, in the same shapes used above,
                // and removes every row whose key was not collected. The cast to
                // BasePositionViewModel assumes every item derives from it.
                var nonexist_poss = _PositionCollection.RemoveAll(x =>
                {
                    if (x is AccountFuturePositionViewModel)
                        return !existPosKeys.Contains(((BasePositionViewModel)x).Account + "_" + ((BasePositionViewModel)x).AccountType + "_" + ((BasePositionViewModel)x).SymbolFull + "_" + ((AccountFuturePositionViewModel)x).Direction + "_" + ((AccountFuturePositionViewModel)x).HedgeFlag);
                    else if (x is AccountOptionPositionViewModel)
                        return !existPosKeys.Contains(((BasePositionViewModel)x).Account + "_" + ((BasePositionViewModel)x).AccountType + "_" + ((BasePositionViewModel)x).SymbolFull + "_" + ((AccountOptionPositionViewModel)x).Direction);
                    else
                        return !existPosKeys.Contains(((BasePositionViewModel)x).Account + "_" + ((BasePositionViewModel)x).AccountType + "_" + ((BasePositionViewModel)x).SymbolFull);
                });

                if (nonexist_poss != null && nonexist_poss.Count > 0)
                {
                    foreach (BasePositionViewModel pos in nonexist_poss)
                    {
                        // Each removed row is also taken out of the per-currency table matching
                        // its Currency, the table it was added to.
                        GetPositionCollectionByMoney(pos.Currency).Remove(pos);
                    }
                }
            }

            lock (_FundCollectionSynchronizationLock)
            {
                // A fund row is dropped when no fund record with its account, type and currency
                // was reported in this pass.
                var nonexist_funds = _FundCollection.RemoveAll(x => !existFundKeys.Contains(x.Account + "_" + x.AccountType + "_" + x.Currency));
                if (nonexist_funds != null && nonexist_funds.Count > 0)
                {
                    foreach (var fund in nonexist_funds)
                    {
                        // GGT fund rows were filed under "2" rather than their own currency, so
                        // they are removed from that table.
                        GetFundCollectionByMoney(WHelper.IsGGTAcct(fund.AccountType) ? "2" : fund.Currency).Remove(fund);
                    }
                }
            }

            // ToList materialises the stale entries first, so removing them from the dictionary
            // inside the loop does not alter a collection being enumerated.
            var nonexist_mDs = _SubMDList.Where(pair => !existFutureSymbols.Contains(pair.Key)).ToList();
            foreach (var mD in nonexist_mDs)
            {
                // Futures subscriptions are released one by one, matching how they were started
                // one per symbol.
                CATSCommonMDAdapter.UnSubCommonMD(mD.Value);
                _SubMDList.Remove(mD.Key);
            }

            // Snapshot subscriptions whose symbol no stock, credit or option position still holds
            // are released in a single batch call, then removed from the dictionary.
            var nonexist_mDSnapshots = _SubMDSnapshotList.Where(pair => !existNonfutureSymbols.Contains(pair.Key)).ToList<KeyValuePair<string, BasicMDViewModel>>();
            CATSMDSnapshotAdapter.BatchUnSubCommonMD(nonexist_mDSnapshots.Select(x => x.Value).ToList<BasicMDViewModel>());
            foreach (var mDSnapshot in nonexist_mDSnapshots)
            {
                _SubMDSnapshotList.Remove(mDSnapshot.Key);
            }
        }

        #region private methods

        /// <summary>
        /// Called only from UpdatePositions, which already holds the position lock. Existing rows
        /// are updated in place. New rows are built, appended to both the master collection and
        /// their currency table, and queued for snapshot quotes.
        /// </summary>
        private void UpdateStockAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> newAddedSymbols = new HashSet<string>();
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                // Identity is account, type and symbol. The cast to AccountStockPositionViewModel
                // below relies on the account type separating stock rows from rows of other kinds.
                var exist = _PositionCollection.FirstOrDefault(x => acct == ((BasePositionViewModel)x).Account && acctType == ((BasePositionViewModel)x).AccountType && ((BasePositionViewModel)x).SymbolFull == pos.m_strSymbol);
                if (exist != null)
                {
                    AssetUtils.CopyStockPosition((AccountStockPositionViewModel)exist, pos);
                    // Skipping ahead means an existing row never requests a new subscription.
                    continue;
                }

                Commodity tCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                AccountStockPositionViewModel positionViewModel = new AccountStockPositionViewModel();
                positionViewModel.Account = acct;
                positionViewModel.AccountType = acctType;
                positionViewModel.AccountRemark = acctRemark;
                if (tCommodity != null)
                {
                    positionViewModel.CommodityType = tCommodity.m_strCommodityType;
                    positionViewModel.CommditySubType = tCommodity.m_strCommoditySubType;
                    positionViewModel.Exchange = tCommodity.m_strExchange;
                }
                else
                {
                    // Fallback values used when the commodity lookup finds nothing.
                    positionViewModel.CommodityType = "01";
                    positionViewModel.CommditySubType = "";
                    positionViewModel.Exchange = "";
                }

                // Currency is taken from the commodity only when it is non-empty. Otherwise the
                // row goes to the "0" table.
                if (tCommodity != null && tCommodity.m_sCurrency.Length > 0)
                {
                    positionViewModel.Currency = tCommodity.m_sCurrency;
                }
                else
                {
                    positionViewModel.Currency = "0";
                }
                // Copied after the key fields are set. The row is added to the collections only
                // once it is fully populated.
                AssetUtils.CopyStockPosition(positionViewModel, pos);

                _PositionCollection.Add(positionViewModel);
                // The same object sits in both collections, so later in-place updates show in
                // both.
                GetPositionCollectionByMoney(positionViewModel.Currency).Add(positionViewModel);

                if (!_SubMDSnapshotList.ContainsKey(pos.m_strSymbol))
                {
                    // A HashSet is used so several positions of one symbol produce a single
                    // request.
                    if (!(tCommodity != null && tCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && tCommodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BZQ))    //回购产品不需要申请行情
                        newAddedSymbols.Add(pos.m_strSymbol);
                }
            }

            // One batch request for all new symbols. Each result is stored under the SymbolFull it
            // reports, and Refresh later sweeps by that key.
            foreach (BasicMDViewModel priceViewModel in CATSMDSnapshotAdapter.BatchSubCommonMD(newAddedSymbols.ToList()))
            {
                _SubMDSnapshotList[priceViewModel.SymbolFull] = priceViewModel;
            }
        }

        /// <summary>
        /// Same flow as UpdateStockAcctPositions, but with AccountCreditPositionViewModel and
        /// CopyCreditPosition. Runs under the position lock taken by UpdatePositions.
        /// </summary>
        private void UpdateCreditAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> newAddedSymbols = new HashSet<string>();
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                // Identity is account, type and symbol. The cast below relies on credit accounts
                // only ever having credit position rows.
                var exist = _PositionCollection.FirstOrDefault(x => acct == ((BasePositionViewModel)x).Account && acctType == ((BasePositionViewModel)x).AccountType && ((BasePositionViewModel)x).SymbolFull == pos.m_strSymbol);
                if (exist != null)
                {
                    AssetUtils.CopyCreditPosition((AccountCreditPositionViewModel)exist, pos);
                    continue;
                }

                Commodity tCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);
                AccountCreditPositionViewModel positionViewModel = new AccountCreditPositionViewModel();
                positionViewModel.Account = acct;
                positionViewModel.AccountType = acctType;
                positionViewModel.AccountRemark = acctRemark;
                if (tCommodity != null)
                {
                    positionViewModel.CommodityType = tCommodity.m_strCommodityType;
                    positionViewModel.CommditySubType = tCommodity.m_strCommoditySubType;
                    positionViewModel.Exchange = tCommodity.m_strExchange;
                }
                else
                {
                    // Fallback values used when the commodity lookup finds nothing.
                    positionViewModel.CommodityType = "01";
                    positionViewModel.CommditySubType = "";
                    positionViewModel.Exchange = "";
                }

                if (tCommodity != null && tCommodity.m_sCurrency.Length > 0)
                {
                    positionViewModel.Currency = tCommodity.m_sCurrency;
                }
                else
                {
                    positionViewModel.Currency = "0";
                }
                AssetUtils.CopyCreditPosition(positionViewModel, pos);

                _PositionCollection.Add(positionViewModel);
                this.GetPositionCollectionByMoney(positionViewModel.Currency).Add(positionViewModel);

                if (!_SubMDSnapshotList.ContainsKey(pos.m_strSymbol))
                {
                    if(!(tCommodity != null && tCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && tCommodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BZQ))    //回购产品不需要申请行情
                        newAddedSymbols.Add(pos.m_strSymbol);
                }
            }

            // Batched snapshot request. Results are stored under their reported SymbolFull.
            foreach (BasicMDViewModel priceViewModel in CATSMDSnapshotAdapter.BatchSubCommonMD(newAddedSymbols.ToList()))
            {
                _SubMDSnapshotList[priceViewModel.SymbolFull] = priceViewModel;
            }
        }

        /// <summary>
        /// Futures rows are identified by account, type, symbol, direction and hedge flag. They use
        /// per-symbol market data kept in _SubMDList rather than snapshots.
        /// </summary>
        private void UpdateFutureAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> newAddedSymbols = new HashSet<string>();
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                var exist = _PositionCollection.FirstOrDefault(x => 
                {
                    // The as-cast makes rows of any other kind fail the match, so they are never
                    // updated as futures.
                    AccountFuturePositionViewModel future = x as AccountFuturePositionViewModel;
                    if (future != null && acct == future.Account && acctType == future.AccountType && future.SymbolFull == pos.m_strSymbol && future.Direction == pos.m_strDirection && future.HedgeFlag == pos.m_strHedgeFlag)
                        return true;
                    return false;
                });
                if (exist != null)
                {
                    AssetUtils.CopyFuturePosition((AccountFuturePositionViewModel)exist, pos);
                    continue;
                }
                
                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);

                AccountFuturePositionViewModel positionViewModel = new AccountFuturePositionViewModel();
                positionViewModel.Account = acct;
                positionViewModel.AccountType = acctType;
                positionViewModel.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    positionViewModel.CommodityType = commodity.m_strCommodityType;
                    positionViewModel.CommditySubType = commodity.m_strCommoditySubType;
                    positionViewModel.Exchange = commodity.m_strExchange;
                }
                else
                {
                    // Fallback values used when the commodity lookup finds nothing.
                    positionViewModel.CommodityType = "05";
                    positionViewModel.CommditySubType = "";
                    positionViewModel.Exchange = "";
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    positionViewModel.Currency = commodity.m_sCurrency;
                }
                else
                {
                    positionViewModel.Currency = "0";
                }
                AssetUtils.CopyFuturePosition(positionViewModel, pos);

                _PositionCollection.Add(positionViewModel);
                GetPositionCollectionByMoney(positionViewModel.Currency).Add(positionViewModel);

                // Checks _SubMDList, the futures subscription map, not the snapshot map.
                if (!_SubMDList.ContainsKey(pos.m_strSymbol))
                {
                    newAddedSymbols.Add(pos.m_strSymbol);
                }
            }

            foreach (string tSymbol in newAddedSymbols)     //期货订阅行情
            {
                // One subscription per symbol, keyed by the requested symbol. The set keeps two
                // rows of the same contract, for example with different directions, from
                // subscribing twice.
                _SubMDList[tSymbol] = CATSCommonMDAdapter.SubCommonMD(tSymbol);
            }
        }

        /// <summary>
        /// Same flow as UpdateFutureAcctPositions, with AccountOverseaFuturePositionViewModel and
        /// CopyOverseaFuturePosition. Subscriptions go into the same _SubMDList as domestic
        /// futures.
        /// </summary>
        private void UpdateESFutureAcctPositions(string acctType,string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> newAddedSymbols = new HashSet<string>();
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                var exist = _PositionCollection.FirstOrDefault(x =>
                {
                    // The as-cast restricts matching to overseas futures rows. The identity
                    // includes direction and hedge flag.
                    AccountOverseaFuturePositionViewModel overseafuture = x as AccountOverseaFuturePositionViewModel;
                    if (overseafuture != null && acct == overseafuture.Account && acctType == overseafuture.AccountType && overseafuture.SymbolFull == pos.m_strSymbol && overseafuture.Direction == pos.m_strDirection && overseafuture.HedgeFlag == pos.m_strHedgeFlag)
                        return true;
                    return false;
                });
                if (exist != null)
                {
                    AssetUtils.CopyOverseaFuturePosition((AccountOverseaFuturePositionViewModel)exist, pos);
                    continue;
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);

                AccountOverseaFuturePositionViewModel positionViewModel = new AccountOverseaFuturePositionViewModel();
                positionViewModel.Account = acct;
                positionViewModel.AccountType = acctType;
                positionViewModel.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    positionViewModel.CommodityType = commodity.m_strCommodityType;
                    positionViewModel.CommditySubType = commodity.m_strCommoditySubType;
                    positionViewModel.Exchange = commodity.m_strExchange;
                }
                else
                {
                    // Fallback values used when the commodity lookup finds nothing.
                    positionViewModel.CommodityType = "05";
                    positionViewModel.CommditySubType = "";
                    positionViewModel.Exchange = "";
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    positionViewModel.Currency = commodity.m_sCurrency;
                }
                else
                {
                    positionViewModel.Currency = "0";
                }

                AssetUtils.CopyOverseaFuturePosition(positionViewModel, pos);

                _PositionCollection.Add(positionViewModel);
                GetPositionCollectionByMoney(positionViewModel.Currency).Add(positionViewModel);

                if (!_SubMDList.ContainsKey(pos.m_strSymbol))
                {
                    newAddedSymbols.Add(pos.m_strSymbol);
                }
            }

            foreach (string tSymbol in newAddedSymbols)     //订阅行情
            {
                // One subscription per new symbol, stored under the requested symbol.
                _SubMDList[tSymbol] = CATSCommonMDAdapter.SubCommonMD(tSymbol);
            }
        }

        /// <summary>
        /// Option rows are identified by account, type, symbol and direction. New rows queue
        /// snapshot requests for both the option and its underlying.
        /// </summary>
        private void UpdateOptionAcctPositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            HashSet<string> newAddedSymbols = new HashSet<string>();
            foreach (CATSBizTradeAcctPosition pos in poss)
            {
                var exist = _PositionCollection.FirstOrDefault(x =>
                {
                    // The as-cast restricts matching to option rows.
                    AccountOptionPositionViewModel option = x as AccountOptionPositionViewModel;
                    if (option != null && acct == option.Account && acctType == option.AccountType && option.SymbolFull == pos.m_strSymbol && option.Direction == pos.m_strDirection)
                        return true;
                    return false;
                });
                if (exist != null)
                {
                    AssetUtils.CopyOptionPosition((AccountOptionPositionViewModel)exist, pos);
                    continue;
                }

                Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(pos.m_strSymbol);

                AccountOptionPositionViewModel positionViewModel = new AccountOptionPositionViewModel();
                positionViewModel.Account = acct;
                positionViewModel.AccountType = acctType;
                positionViewModel.AccountRemark = acctRemark;
                if (commodity != null)
                {
                    positionViewModel.CommodityType = commodity.m_strCommodityType;
                    positionViewModel.CommditySubType = commodity.m_strCommoditySubType;
                    positionViewModel.Exchange = commodity.m_strExchange;
                }
                else
                {
                    // Fallback values used when the commodity lookup finds nothing.
                    positionViewModel.CommodityType = "08";
                    positionViewModel.CommditySubType = "";
                    positionViewModel.Exchange = "";
                }

                if (commodity != null && commodity.m_sCurrency.Length > 0)
                {
                    positionViewModel.Currency = commodity.m_sCurrency;
                }
                else
                {
                    positionViewModel.Currency = "0";
                }

                AssetUtils.CopyOptionPosition(positionViewModel, pos);

                _PositionCollection.Add(positionViewModel);
                GetPositionCollectionByMoney(positionViewModel.Currency).Add(positionViewModel);

                //期权持仓是没有价格信息，需要订阅期权的行情和单腿的行情
                if (!_SubMDSnapshotList.ContainsKey(pos.m_strSymbol))
                {
                    newAddedSymbols.Add(pos.m_strSymbol);
                }
                // The set removes duplicates when several option positions share one underlying.
                if (commodity != null && !string.IsNullOrEmpty(commodity.m_sUnderlying) && !_SubMDSnapshotList.ContainsKey(commodity.m_sUnderlying))
                {
                    newAddedSymbols.Add(commodity.m_sUnderlying);
                }
            }

            // Batched snapshot request. Results are stored under their reported SymbolFull.
            foreach (BasicMDViewModel priceViewModel in CATSMDSnapshotAdapter.BatchSubCommonMD(newAddedSymbols.ToList()))
            {
                _SubMDSnapshotList[priceViewModel.SymbolFull] = priceViewModel;
            }
        }
        
        /// <summary>
        /// Null or empty arguments, including an empty position list, return without change. An
        /// empty list therefore never removes rows here; only Refresh removes rows.
        /// </summary>
        private void UpdatePositions(string acctType, string acct, IList<CATSBizTradeAcctPosition> poss, string acctRemark)
        {
            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct) || poss == null || poss.Count == 0)
            {
                return;
            }

            // The lock is held across the whole batch, so readers that take the same lock never
            // see it half applied. Account types matching none of the branches are ignored.
            lock (_PositionCollectionSynchronizationLock)
            {
                if (CATSBizBase.IsStockAcct(acctType))
                {
                    UpdateStockAcctPositions(acctType, acct, poss, acctRemark);
                }
                else if (CATSBizBase.IsCreditAcct(acctType))
                {
                    UpdateCreditAcctPositions(acctType, acct, poss, acctRemark);
                }
                else if (CATSBizBase.IsFutureAcct(acctType))
                {
                    //期货账户
                    if (WHelper.IsOverseaFutureAcct(acctType))
                    {
                        UpdateESFutureAcctPositions(acctType,acct,poss,acctRemark);
                    }
                    else
                    {
                        UpdateFutureAcctPositions(acctType, acct, poss, acctRemark);
                    }
                }
                else if (CATSBizBase.IsOptionAcct(acctType))
                {
                    UpdateOptionAcctPositions(acctType, acct, poss, acctRemark);
                }
            }
        }

        /// <summary>
        /// 更新证券账户的资金信息。
        /// </summary>
        private void UpdateStockAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            // Each record is matched to a row by account, type and money type.
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                FundBaseViewModel exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType && exist1.Currency == fund.m_strMoneyType);
                // The cast holds because existing rows for a stock account are created here as
                // AccountStockFundViewModel.
                AccountStockFundViewModel tmp = exist == null ? new AccountStockFundViewModel() : (AccountStockFundViewModel)exist;
                // The adjust call comes before the copy on the same record.
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyStockFund(tmp, fund);
                // Key fields and remark are set only when the row is new. The remark of an
                // existing row is not refreshed.
                if (exist == null)
                {
                    exist = tmp;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    // GGT stock rows go into the "2" table whatever their currency. Refresh
                    // removes them from that same table.
                    GetFundCollectionByMoney(WHelper.IsGGTAcct(acctType) ? "2" : exist.Currency).Add(exist);
                }
            }
        }

        /// <summary>
        /// Creates the credit fund rows that UpdateCreditFund and RefreshCreditFundInfo later fill
        /// with credit figures. Runs under the fund lock taken by UpdateFunds.
        /// </summary>
        private void UpdateCreditAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                FundBaseViewModel exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType && exist1.Currency == fund.m_strMoneyType);
                AccountCreditFundViewModel tmp = exist == null ? new AccountCreditFundViewModel() : (AccountCreditFundViewModel)exist;
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyCreditFund(tmp, fund);
                if (exist == null)
                {
                    exist = tmp;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }
        }
        /// <summary>
        /// 更新国内期货账户的资金信息。
        /// </summary>
        private void UpdateFutureAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            // Same match, cast, adjust and copy flow as the stock version, for
            // AccountFutureFundViewModel rows. Runs under the fund lock taken by UpdateFunds.
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                FundBaseViewModel exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType && exist1.Currency == fund.m_strMoneyType);
                AccountFutureFundViewModel tmp = exist == null ? new AccountFutureFundViewModel() : (AccountFutureFundViewModel)exist;
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyFutureFund(tmp, fund);
                if (exist == null)
                {
                    exist = tmp;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }
        }
        /// <summary>
        /// 更新外盘期货账户的资金信息。
        /// </summary>
        private void UpdateESFutureAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            // Same flow as the other fund methods, for AccountOverseaFutureFundViewModel rows.
            // Runs under the fund lock taken by UpdateFunds.
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                FundBaseViewModel exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType && exist1.Currency == fund.m_strMoneyType);
                AccountOverseaFutureFundViewModel tmp = exist == null ? new AccountOverseaFutureFundViewModel() : (AccountOverseaFutureFundViewModel)exist;
                AssetUtils.AdjustInvalideValue(fund);
                AssetUtils.CopyOverseaFutureFund(tmp, fund);
                if (exist == null)
                {
                    exist = tmp;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }
        }
        /// <summary>
        /// Same flow as the other fund methods, for AccountOptionFundViewModel rows. Runs under the
        /// fund lock taken by UpdateFunds.
        /// </summary>
        private void UpdateOptionAcctFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            foreach (CATSBizTradeAcctFund fund in funds)
            {
                FundBaseViewModel exist = _FundCollection.FirstOrDefault(exist1 => exist1.Account == acct && exist1.AccountType == acctType && exist1.Currency == fund.m_strMoneyType);
                AccountOptionFundViewModel tmp = exist == null ? new AccountOptionFundViewModel() : (AccountOptionFundViewModel)exist;
                AssetUtils.AdjustInvalideValue(fund);
                // Unlike the other fund copies, CopyOptionFund also receives the account type.
                AssetUtils.CopyOptionFund(tmp, fund,acctType);
                if (exist == null)
                {
                    exist = tmp;
                    exist.Account = acct;
                    exist.AccountType = acctType;
                    exist.Currency = fund.m_strMoneyType;
                    exist.AccountRemark = acctRemark;
                    _FundCollection.Add(exist);
                    GetFundCollectionByMoney(exist.Currency).Add(exist);
                }
            }
        }
        /// <summary>
        /// Null or empty arguments return without change. The fund lock covers the whole dispatch,
        /// and account types matching no branch are ignored.
        /// </summary>
        private void UpdateFunds(string acctType, string acct, IList<CATSBizTradeAcctFund> funds, string acctRemark)
        {
            if (string.IsNullOrEmpty(acctType) || string.IsNullOrEmpty(acct) || funds == null || funds.Count == 0)
            {
                return;
            }

            lock (_FundCollectionSynchronizationLock)
            {
                if (CATSBizBase.IsStockAcct(acctType))
                {
                    //n个账户的资金信息
                    UpdateStockAcctFunds(acctType, acct, funds, acctRemark);
                }
                else if (CATSBizBase.IsCreditAcct(acctType))
                {
                    UpdateCreditAcctFunds(acctType, acct, funds, acctRemark);
                }
                else if (CATSBizBase.IsFutureAcct(acctType))
                {
                    if (WHelper.IsOverseaFutureAcct(acctType))
                    {
                        UpdateESFutureAcctFunds(acctType,acct, funds, acctRemark);
                    }
                    else
                    {
                        UpdateFutureAcctFunds(acctType,acct, funds, acctRemark);
                    }
                }
                else if (CATSBizBase.IsOptionAcct(acctType))
                {
                    UpdateOptionAcctFunds(acctType, acct, funds, acctRemark);
                }
            }
        }

        /// <summary>
        /// 获取的基金的列表。
        /// </summary>
        public IList<FundBaseViewModel> GetFundList(string account, string acctType)
        {
            lock (_FundCollectionSynchronizationLock)
            {
                // ToList copies the matches inside the lock. The caller gets a list that later
                // adds and removes do not change, though the rows in it are live objects.
                return _FundCollection.Where(x => x.Account == account && x.AccountType == acctType).ToList();
            }
        }
        #endregion

        /// <summary>
        /// 线程安全的获取指定账户和币种的持仓列表
        /// </summary>
        private IEnumerable<BasePositionViewModel> GetFundPositionListCopy(string acctType, string account, string currency)
        {
            // The table is fetched under _ThreadMutext before the position lock is taken. Only the
            // enumeration below runs under the position lock, the lock the binding engine also
            // uses for this table.
            var tPoss = GetPositionCollectionByMoney(currency);
            List<BasePositionViewModel> copy = new List<BasePositionViewModel>();
            lock (_PositionCollectionSynchronizationLock)
            {
                foreach (var pos in tPoss)
                {
                    var tPos = pos as BasePositionViewModel;
                    // The as-cast skips any item that is not a BasePositionViewModel. The filter
                    // keeps only this account's rows.
                    if (tPos != null && tPos.Account == account && tPos.AccountType == acctType)
                    {
                        copy.Add(tPos);
                    }
                }
            }
            // The returned list is a snapshot, so callers can iterate it without holding the lock.
            return copy;
        }

        private void CalculateStockPositionValues(AccountStockFundViewModel fundData, IEnumerable<AccountStockPositionViewModel> positions)
        {
            if (fundData == null)
            {
                return;
            }

            // A null or empty sequence resets all figures to zero instead of leaving old values.
            if (positions != null && positions.Count() > 0)
            {
                double tStockValue = 0, tFundValue = 0, tRepoValue = 0;
                double tMarketValue = 0, tPnl = 0;
                foreach (AccountStockPositionViewModel tPosition in positions)
                {
                    Commodity tCommodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(tPosition.SymbolFull);
                    // A position whose commodity lookup returns null contributes nothing, not even
                    // to MarketValue or Pnl.
                    if (tCommodity != null)
                    {
                        // A position lands in at most one of the three buckets, but every position
                        // with a known commodity counts toward the total. Example: stock 100, fund
                        // 50 and repo 30 give 100, 50, 30 and a total of 180.
                        if (tCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_STOCK)
                        {
                            tStockValue += tPosition.MarketValue.Value;
                        }
                        if (tCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_FUND)
                        {
                            tFundValue += tPosition.MarketValue.Value;
                        }   
                        //回购计算方法
                        if (tCommodity.m_strCommodityType == CATSBizBase.COM_TYPE_BONDS && tCommodity.m_strCommoditySubType == CATSBizBase.COM_SUBTYPE_BZQ)
                        {
                            tRepoValue += tPosition.MarketValue.Value;
                        }
                        tMarketValue += tPosition.MarketValue.Value;
                        tPnl += tPosition.Pnl.Value;
                    }
                }
                fundData.StockMaketValue = tStockValue;
                fundData.FundMaketValue = tFundValue;
                fundData.RepurchaseMaketValue = tRepoValue;
                fundData.MarketValue = tMarketValue;
                // Pnl is wrapped in a UIPrice with the standard .NET "n2" format, which shows two
                // decimal places.
                fundData.IncomeBalance = new UIPrice(tPnl, 0, "n2");
            }
            else
            {
                fundData.StockMaketValue = 0;
                fundData.FundMaketValue = 0;
                fundData.RepurchaseMaketValue = 0;
                fundData.MarketValue = 0;
                fundData.IncomeBalance = new UIPrice(0, 0, "n2");
            }
        }

        private void CalculateOptionPositionValues(AccountOptionFundViewModel fundData, IEnumerable<AccountOptionPositionViewModel> positions)
        {
            if (fundData != null)
            {
                // Sums each option position's market value. An empty or null sequence gives 0.
                fundData.PositionMarketValue = positions != null && positions.Count() > 0 ? positions.Sum(x => x.MarketValue.Value) : 0;
                fundData.PositionProfit = positions != null && positions.Count() > 0 ? positions.Sum(x => x.PositionProfit.Value) : 0;
            }

        }
        #region private objects
        /// <summary>
        /// Holds futures subscriptions, both domestic and overseas. An entry is added when a new
        /// futures row needs data and removed by Refresh once no futures position holds the symbol.
        /// </summary>
        private IDictionary<string, CommonMDViewModel> _SubMDList = new Dictionary<string, CommonMDViewModel>();    //Key-合约代码, Value-构建的通用行情模型
        /// <summary>
        /// Holds snapshot subscriptions for stock, credit and option positions and option
        /// underlyings, keyed by the SymbolFull each result reports.
        /// </summary>
        private Dictionary<string, BasicMDViewModel> _SubMDSnapshotList = new Dictionary<string, BasicMDViewModel>();
        /// <summary>
        /// Guards _PositionCollection and every per-currency position table. It is also handed to
        /// WPF binding for those collections.
        /// </summary>
        private object _PositionCollectionSynchronizationLock = new object();
        /// <summary>
        /// Guards _FundCollection and every per-currency fund table. It is also handed to WPF
        /// binding for those collections.
        /// </summary>
        private object _FundCollectionSynchronizationLock = new object();

        /// <summary>
        /// Guards only the two per-currency maps during their get-or-create steps.
        /// </summary>
        private object _ThreadMutext = new object();

        /// <summary>
        /// Cleared by the first DoEnableCollectionSynchronization call, so registration runs once
        /// per instance.
        /// </summary>
        private bool _NeedDoEnableCollectionSynchronization = true;
        /// <summary>
        /// 开启资金和持仓的集合的线程同步，确保线程安全。
        /// 注意：BindingOperations.EnableCollectionSynchronization只能在主线程里执行。
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="lockObject"></param>
        protected void EnableCollectionSynchronization(IEnumerable collection, object lockObject)
        {
            // A null collection is ignored.
            if (collection == null)
            {
                return;
            }

            // From any other thread the registration goes through the application dispatcher.
            // Invoke blocks until it finishes, so registration is complete when this method
            // returns.
            if (Dispatcher.CurrentDispatcher != Application.Current.Dispatcher)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BindingOperations.EnableCollectionSynchronization(collection, lockObject);
                });
            }
            else
            {
                BindingOperations.EnableCollectionSynchronization(collection, lockObject);
            }
        }

        /// <summary>
        /// Lets outside code take the same lock the binding engine and this class use when it
        /// enumerates position collections.
        /// </summary>
        public object GetPositionCollectionSyncLock()
        {
            return _PositionCollectionSynchronizationLock;
        }

        /// <summary>
        /// Lets outside code take the same lock the binding engine and this class use when it
        /// enumerates fund collections.
        /// </summary>
        public object GetFundCollectionSyncLock()
        {
            return _FundCollectionSynchronizationLock;
        }

        /// <summary>
        /// Every row added here is also added to exactly one per-currency table, and Refresh
        /// removes it from both.
        /// </summary>
        protected ObservableCollection<FundBaseViewModel> _FundCollection = new ObservableCollection<FundBaseViewModel>();

        /// <summary>
        /// Get-or-create: the same instance is returned for a code on every call, so the UI and
        /// this class always share one table per currency.
        /// </summary>
        protected ObservableCollection<FundBaseViewModel> GetFundCollectionByMoney(string currency)
        {
            lock (_ThreadMutext)
            {
                ObservableCollection<FundBaseViewModel> fundTable = null;
                if (_MoneyFundCollectionMap.ContainsKey(currency))
                {
                    fundTable = _MoneyFundCollectionMap[currency];
                }
                else
                {
                    fundTable = new ObservableCollection<FundBaseViewModel>();
                    _MoneyFundCollectionMap[currency] = fundTable;
                }
                return fundTable;
            }
        }

        /// <summary>
        /// Holds position rows of several view model types. Lookups cast items to
        /// BasePositionViewModel or test for a specific subtype.
        /// </summary>
        protected ObservableCollection<object> _PositionCollection = new ObservableCollection<object>();
        private IDictionary<string, ObservableCollection<object>> _MoneyPositionCollectionMap = new Dictionary<string, ObservableCollection<object>>();
        private IDictionary<string, ObservableCollection<FundBaseViewModel>> _MoneyFundCollectionMap = new Dictionary<string, ObservableCollection<FundBaseViewModel>>();
        /// <summary>
        /// Returns the live collection, not a copy. Callers enumerating it from another thread
        /// should take GetPositionCollectionSyncLock.
        /// </summary>
        public ObservableCollection<object> GetPositionCollection()
        {
            return _PositionCollection;
        }
        /// <summary>
        /// Returns the live collection, not a copy. Callers enumerating it from another thread
        /// should take GetFundCollectionSyncLock.
        /// </summary>
        public ObservableCollection<FundBaseViewModel> GetFundCollection()
        {
            return _FundCollection;
        }

        /// <summary>
        /// Get-or-create under _ThreadMutext, so two threads asking for a new code at once receive
        /// the same table.
        /// </summary>
        public ObservableCollection<object> GetPositionCollectionByMoney(string currency)
        {
            lock (_ThreadMutext)
            {
                ObservableCollection<object> positionTable = null;
                if (_MoneyPositionCollectionMap.ContainsKey(currency))
                {
                    positionTable = _MoneyPositionCollectionMap[currency];
                }
                else
                {
                    positionTable = new ObservableCollection<object>();
                    _MoneyPositionCollectionMap[currency] = positionTable;
                }
                return positionTable;
            }
        }

        /// <summary>
        /// 开启资金和持仓的集合的同步。
        /// </summary>
        public void DoEnableCollectionSynchronization()
        {
            // Only the first call does any work. Later calls return at once.
            if (_NeedDoEnableCollectionSynchronization)
            {
                _NeedDoEnableCollectionSynchronization = false;
                this.InitCollectionSynchronization();
            }
        }

        /// <summary>
        /// Registers the master collections and pre-creates the tables for codes "0" to "14", so
        /// they exist and are registered before any data arrives. The method is virtual, so derived
        /// classes can change what is registered.
        /// </summary>
        protected virtual void InitCollectionSynchronization()
        {
            this.EnableCollectionSynchronization(_PositionCollection, _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(_FundCollection, _FundCollectionSynchronizationLock);

            // Only these fifteen codes are registered here. A table that
            // GetPositionCollectionByMoney first creates for any other code gets no registration
            // from this class.
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("0"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("1"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("2"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("3"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("4"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("5"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("6"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("7"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("8"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("9"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("10"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("11"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("12"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("13"), _PositionCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetPositionCollectionByMoney("14"), _PositionCollectionSynchronizationLock);

            // Fund tables for the same fifteen codes are registered with the fund lock, including
            // "2", which also receives GGT stock fund rows.
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("0"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("1"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("2"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("3"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("4"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("5"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("6"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("7"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("8"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("9"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("10"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("11"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("12"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("13"), _FundCollectionSynchronizationLock);
            this.EnableCollectionSynchronization(this.GetFundCollectionByMoney("14"), _FundCollectionSynchronizationLock);
        }
        #endregion
    }
}
