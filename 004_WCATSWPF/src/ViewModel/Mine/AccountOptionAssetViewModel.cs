/*
 * Describes the options asset entry and builds the filtered view of its positions.
 * CreatePositionView takes the currency's position list and shared lock from the asset adapter
 * singleton. Holding that lock and with refresh deferred, it sets the filter. For the summary
 * account the view shows every options-account position, grouped by account; otherwise it shows
 * positions of this exact account and type.
 */
using System.ComponentModel;
using System.Windows.Data;
using WCATSWPF.CATSAdapter;
using CATSBizManager_CSharp;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountOptionAssetViewModel : AssetInfo
    {
        public AccountOptionFundViewModel Fund { get; set; }

        public AccountOptionAssetViewModel()
            : base()
        {
            // Resource: Options
            DisplayName = ResourcesHelper.GetResource("Res_Options", null);
            Fund = new AccountOptionFundViewModel();
        }
        public override SyncNeedListCollecitonView CreatePositionView()
        {
            var view = AccountOptionPositionView.CreatePositionView(
                CATSAssetAdapter.Singleton.GetPositionCollectionByMoney(Currency),
                CATSAssetAdapter.Singleton.GetPositionCollectionSyncLock());

            lock (view.SyncObject)
            {
                using (view.DeferRefresh())
                {
                    // No live-filtering property is listed here, so a change to a position's
                    // properties does not re-run the filter by itself.
                    view.IsLiveFiltering = true;

                    if (Account == CATSAssetAdapter._AccountSummaryString)
                    {
                        // Unlike the futures view there is no zero-quantity check, so positions
                        // stay listed whatever their quantity.
                        view.Filter = item => CATSBizBase.IsOptionAcct((item as BasePositionViewModel).AccountType);
                        view.GroupDescriptions.Add(new PropertyGroupDescription("Account"));
                    }
                    else
                    {
                        view.Filter = item =>
                        {
                            BasePositionViewModel pos = item as BasePositionViewModel;
                            return pos.Account == Account && pos.AccountType == AccountType;
                        };
                    }
                }

                return view;
            }
        }

    }
}
