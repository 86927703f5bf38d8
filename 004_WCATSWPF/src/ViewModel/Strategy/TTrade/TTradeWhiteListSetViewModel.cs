/*
 * Binds the T+0 white list settings screen to TTradeUtils. Loading fetches the server list and
 * copies each entry into an editable WhiteItemEx. Saving uploads the items if anything changed,
 * then asks the server to reload the T+0 white list. Outcomes are shown in message boxes queued on
 * the UI dispatcher.
 */
using CATSBizManager_CSharp;

using System;
using System.Linq;
using System.Threading.Tasks;

using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Strategy.GYT0;

using System.Windows;

using static WCATSWPF.ViewModel.Base.WhiteListSetViewModel;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    public class TTradeWhiteListSetViewModel : GYT0WhiteListSetViewModel
    {
        public TTradeWhiteListSetViewModel() : base(StrategyType.GYT0)
        {

        }

        protected override async Task DoLoadWhiteList()
        {
            await TTradeUtils.LoadWhiteList();
            // A null result from GetWhiteList becomes an empty list, so loading with no data adds
            // nothing instead of throwing.
            WhiteList.AddRange(
                    TTradeUtils.GetWhiteList()?.Select(x =>
                    {
                        var item = new WhiteItemEx()
                        {
                            SubAcctType = x.SubAcctType,
                            SubAcct = x.SubAcct,
                            Symbol = x.Symbol,
                            LongLimitQty = x.LongLimitQty,
                            ShortLimitQty = x.ShortLimitQty,
                        };
                        // The forbidden side arrives as text and is applied through
                        // SetForbiddenTradeSide, not copied by the initializer like the other five
                        // values.
                        item.SetForbiddenTradeSide(x.ForbiddenTradeSideText);
                        return item;
                    }).ToList() ?? new System.Collections.Generic.List<WhiteItemEx>()
                );
        }

        protected async override void DoUpdateWhiteList()
        {
            // With no changes the upload is skipped, but the server reload below still runs.
            if (HasChange)
            {
                // On a nonzero return code the server message is shown and the method returns
                // before the reload.
                CRetVal<int> ret = await TTradeUtils.UpdateWhiteList(WhiteList.Select(x => x as WhiteItem).ToList());
                if (ret.nRetCode != 0)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FailedToUpdateWhitelistListToServer") + ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                    return;
                }
            }
            // Reached after a successful upload or when nothing changed. The reload's return code
            // chooses both the message text and the icon.
            var retReload = await CATSAwaitAdapter.ReloadTTradeWhiteList();
            await Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                MessageBoxUtils.WPFMessageBox.Show(retReload.nRetCode == 0 ? ResourcesHelper.GetResource("Res_WhiteListListUpdatedSuccessfully") : ResourcesHelper.GetResource("Res_WhiteListUpdateFailed") + retReload.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, retReload.nRetCode == 0 ? MessageBoxImage.None : MessageBoxImage.Error);
            }));
        }
    }
}
