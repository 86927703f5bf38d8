/*
 * Serves per-account snapshots of the fund, position and credit compact collections, and refreshes
 * one credit fund view model from the account manager. Fund queries take the fund collection lock
 * and build a list inside it, so callers can enumerate the result without holding the lock.
 * Position and compact views wrap the shared collections and their locks; the view class is picked
 * by account type. Filtering is then set up while holding the view's sync object and inside a
 * deferred refresh. RefreshCreditFund finds the target view model under the lock, then writes fund
 * values and concentration ratios into it outside the lock.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.CATSAdapter
{
    public partial class CATSAssetAdapter
    {
        #region Snapshot data API

        /// <summary>
        /// Both account and account type must match exactly; ToList runs inside the lock, so the
        /// returned list is a point-in-time copy that later additions to the collection do not
        /// change.
        /// </summary>
        public IList<FundBaseViewModel> GetFundList(string account,string acctType)
        {
            lock(_FundCollectionSynchronizationLock)
            {
                return _FundCollection.Where(x => x.Account == account && x.AccountType == acctType).ToList();
            }
        }

        /// <summary>
        /// Returns every fund whose account type is EQD, across all accounts, as a list built under
        /// the lock.
        /// </summary>
        public IList<FundBaseViewModel> GetEQDFundList()
        {
            lock (_FundCollectionSynchronizationLock)
            {
                return _FundCollection.Where(x =>  CATSBizBase.IsEQDAcct(x.AccountType)).ToList();
            }
        }

        public SyncNeedListCollecitonView CreatePositionView(string account, string acctType, Predicate<object> filter = null)
        {
            SyncNeedListCollecitonView view = null;
            // The first matching branch decides the view class; an account type that matches no
            // branch leaves view null, and null is returned with no filter set.
            if (CATSBizBase.IsStockAcct(acctType) || CATSBizBase.IsCSICRAcct(acctType))
            {
                view = AccountStockPositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock);
            }
            else if (CATSBizBase.IsCreditAcct(acctType))
            {
                view = AccountCreditPositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock, acctType,account);
            }
            else if (CATSBizBase.IsFutureAcct(acctType))
            {
                // Within futures, the oversea check runs first, so oversea accounts never get the
                // domestic futures view.
                if (WHelper.IsOverseaFutureAcct(acctType))
                {
                    view = AccountOverseaFuturePositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock);
                }
                else
                {
                    view = AccountFuturePositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock);
                }

            }
            else if (CATSBizBase.IsOptionAcct(acctType))
            {
                view = AccountOptionPositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock);
            }
            else if (CATSBizBase.IsEQDAcct(acctType) || CATSBizBase.IsSWAPAcct(acctType))
            {
                view = AccountEQDPositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock);
            }
            else if (CATSBizBase.IsYLGESSAcct(acctType))
            {
                view = AccountYLGESSPositionView.CreatePositionView(_PositionCollection, _PositionCollectionSynchronizationLock);
            }

            if (view != null)
            {
                // DeferRefresh batches the filter and live-filtering changes so the view
                // recomputes once when the using block ends.
                lock (view.SyncObject)
                {
                    using (view.DeferRefresh())
                    {
                        view.IsLiveFiltering = true;
                        if (CATSBizBase.IsFutureAcct(acctType))
                        {
                            // Registering CurrentQty for live filtering makes the view re-run the
                            // filter when a futures position's quantity changes, so a position
                            // that drops to zero leaves the view without a manual refresh.
                            view.LiveFilteringProperties.Add("CurrentQty");
                        }

                        if (filter != null)
                        {
                            // A caller-supplied filter replaces the default one entirely, so it
                            // must do its own account and account type matching.
                            view.Filter = filter;
                        }
                        else
                        {
                            view.Filter = item =>
                            {
                                AssetBaseInfo info = item as AssetBaseInfo;
                                // The default filter keeps only items belonging to this account
                                // and account type.
                                if (info.Account == account && info.AccountType == acctType)
                                {
                                    // Futures positions also need to be
                                    // AccountFuturePositionViewModel with CurrentQty above zero: a
                                    // quantity of 0 is hidden, a quantity of 3 is shown.
                                    if (CATSBizBase.IsFutureAcct(acctType))
                                    {
                                        AccountFuturePositionViewModel futurePos = item as AccountFuturePositionViewModel;
                                        return futurePos != null && futurePos.CurrentQty > 0;
                                    }

                                    return true;
                                }

                                return false;
                            };
                        }
                    }
                }
            }

            return view;
        }

        public SyncNeedListCollecitonView CreateCreditCompactView(string account, string acctType)
        {
            SyncNeedListCollecitonView view = null;
            // Only credit accounts get a compact view; any other account type returns null.
            if (CATSBizBase.IsCreditAcct(acctType))
            {
                view = AccountCreditCompactView.CreateCompactView(_CreditCompactCollection, _CreditCompactCollectionSynchronizationLock);

                lock (view.SyncObject)
                {
                    using (view.DeferRefresh())
                    {
                        view.IsLiveFiltering = true;
                        // The filter limits the shared compact collection to this account and
                        // account type.
                        view.Filter = item =>
                        {
                            AccountCreditCompactViewModel info = item as AccountCreditCompactViewModel;
                            return (info.Account == account && info.AccountType == acctType);
                        };
                    }
                }

            }

            return view;
        }

        #endregion

        #region NetEngine API

        private static object _Mutext = new object();
        private static bool _HasDoSub = false;
        private static object _SubLock = new object();

        #endregion

        #region Sub                

        private void RefreshCreditFund(ModelAccount acct)
        {
            CATSBizCreditAcctFund creditAcctFund = null;
            // When the manager call returns false, nothing is updated.
            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetCreditAcctCopy(acct.AcctType, acct.Account, out creditAcctFund))
            {
                AccountCreditFundViewModel fundViewModel = null;
                lock (_FundCollectionSynchronizationLock)
                {
                    // Only the base entry with an empty ExtAcct is refreshed; an entry that is not
                    // an AccountCreditFundViewModel becomes null through the as cast and ends the
                    // method.
                    fundViewModel = _FundCollection.FirstOrDefault(exist => exist.Account == acct.Account && exist.AccountType == acct.AcctType && string.IsNullOrEmpty(exist.ExtAcct)) as AccountCreditFundViewModel;
                }
                if (fundViewModel == null)
                {
                    return;
                }
                // Values are adjusted before copying, so the view model receives the adjusted fund
                // values.
                AssetUtils.AdjustCreditFundInvalideValue(creditAcctFund);
                AssetUtils.CopyCreditFundEx(fundViewModel, creditAcctFund);

                if (creditAcctFund.m_ClientRatios.Values.Count() > 0)
                {
                    // Only the first value the ratio collection enumerates is used, even when it
                    // holds several.
                    CreditClientRatio clientRatio = creditAcctFund.m_ClientRatios.Values.ToList()[0];
                    AssetUtils.AdjustCreditClientRatioInvalideValue(clientRatio);
                    fundViewModel.Stib_client_net_conc_ratio = clientRatio.stib_client_net_conc_ratio;
                    fundViewModel.Stib_gem_net_conc_ratio = clientRatio.stib_gem_net_conc_ratio;

                    // The source of the special ratio depends on the account type. A5 uses
                    // stb_net_long_ratio, SELREVEX reuses the gem ratio, and all others use
                    // special_net_conc_ratio.
                    if (WHelper.IsA5CreditAcct(acct.AcctType))
                    {
                        fundViewModel.Special_net_conc_ratio = clientRatio.stb_net_long_ratio;
                    }
                    else if (WHelper.IsSELREVEXCreditAcct(acct.AcctType))
                    {
                        fundViewModel.Special_net_conc_ratio = clientRatio.stib_gem_net_conc_ratio;
                    }                    
                    else
                    {
                        fundViewModel.Special_net_conc_ratio = clientRatio.special_net_conc_ratio;
                    }
                }
                else
                {
                    // With no client ratio, all three ratios are set to NaN, so stale values from
                    // an earlier refresh do not remain.
                    fundViewModel.Stib_client_net_conc_ratio = double.NaN;
                    fundViewModel.Stib_gem_net_conc_ratio = double.NaN;
                    fundViewModel.Special_net_conc_ratio = double.NaN;
                }
            }
        }

        #endregion
    }
}
