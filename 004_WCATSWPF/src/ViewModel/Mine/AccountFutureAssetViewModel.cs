/*
 * Describes a futures asset entry, either domestic or overseas, and builds the live-filtered view
 * of its positions. The constructor fixes the oversea flag and starts an empty fund model.
 * CreatePositionView takes the currency's position list and shared lock from the asset adapter
 * singleton, then sets up filtering while holding the view's lock. For the summary account the
 * view shows futures positions of every account of the matching oversea kind, grouped by account.
 * Otherwise it shows only positions of this exact account and type.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountFutureAssetViewModel : AssetInfo
    {
        /// <summary>
        /// Set only by the constructor. The summary filter keeps a position only when
        /// WHelper.IsOverseaFutureAcct of its type equals this flag.
        /// </summary>
        public Boolean IsOversea { get; private set; }

        public AccountFutureFundViewModel Fund { get; set; }

        public AccountFutureAssetViewModel(Boolean isOversea)
        {
            // Resource: Futures
            DisplayName = ResourcesHelper.GetResource("Res_Futures", null);
            Fund = new AccountFutureFundViewModel();
            IsOversea = isOversea;
        }

        public override SyncNeedListCollecitonView CreatePositionView()
        {
            var view = AccountFuturePositionView.CreatePositionView(
                CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(Currency),
                CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());

            lock (view.SyncObject)
            {
                // DeferRefresh holds back refreshing until the using block ends, so the filter,
                // live properties and grouping take effect in one pass.
                using (view.DeferRefresh())
                {
                    // With CurrentQty listed as a live property, a position whose quantity changes
                    // to 0 leaves the view without a manual refresh. It comes back if the quantity
                    // becomes nonzero again.
                    view.IsLiveFiltering = true;
                    // Real-time filtering of items where the quantity is zero.
                    view.LiveFilteringProperties.Add("CurrentQty");

                    if (Account == CATSAssetAdapter._AccountSummaryString)
                    {
                        view.Filter = item =>
                                      {
                                          BasePositionViewModel pos = item as BasePositionViewModel;
                                          AccountFuturePositionViewModel fPos = item as AccountFuturePositionViewModel;
                                          // Only AccountFuturePositionViewModel items carry
                                          // CurrentQty, so any other position type is never
                                          // treated as zero here. Example: a futures position with
                                          // CurrentQty 0 gives true and is hidden.
                                          Boolean bIsAceZero = fPos != null && fPos.CurrentQty == 0;

                                          return CATSBizBase.IsFutureAcct(pos.AccountType) &&
                                                 WHelper.IsOverseaFutureAcct(pos.AccountType) == IsOversea && !bIsAceZero;
                                      };

                        // Summary mode groups rows by each position's Account property.
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    else
                    {
                        view.Filter = item =>
                        {
                            BasePositionViewModel pos = item as BasePositionViewModel;
                            AccountFuturePositionViewModel fPos = item as AccountFuturePositionViewModel;
                            Boolean bIsAceZero = fPos != null && fPos.CurrentQty == 0;

                            return pos.Account == Account && pos.AccountType == AccountType && !bIsAceZero;
                        };
                    }
                }

                return view;
            }
        }
    }
}
