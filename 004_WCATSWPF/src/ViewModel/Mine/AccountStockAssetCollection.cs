/*
 * Groups stock asset rows under a heading. At construction it decides once whether sub-account
 * display is on: that needs the order sub-account setting checked and a debug version.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using WCATSWPF;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
namespace WCATSWPF.ViewModel.Mine
{
    public class AccountStockAssetCollection : ObservableCollection<AccountStockAssetViewModel>
    {
        public string DisplayName { get; set; }
        public bool IsShowingExtAcct { get; set; }
        public AccountStockAssetCollection()
        {
            // Stores the resource key itself, unlike the overseas futures collection, which
            // resolves its heading through ResourcesHelper.
            DisplayName = "Res_Stocks";
            bool isOn = BasicSettingViewModel.GetChooseASubAccountWhenPlacingAnOrderCheck();
            IsShowingExtAcct = isOn && CATSAccountInfoAdapter.GetCATSAccountInfo().IsDebugVersion(); //开关打开&&debug
        }
    }
}
