/*
 * Configures the option version of the comprehensive trade screen. Factory overrides return option
 * account-info view models, and the Init overrides lazily build the quote list and the single- and
 * multi-account widget sets once. OnMultiSelectAccountChanged pushes the current multi-account
 * selection into the online order list and each multi-account widget.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CATSBizManager_CSharp;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using WCATSWPF.CATSAdapter;
using WCATSWPF.DataModel;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class TradeOptionComprehensiveViewModel : TradeComprehensiveViewModel
    {
        /// <summary>
        /// Resource key passed as the portfolio ID when the quote list is created.
        /// </summary>
        private string _MyPortfolioID { get => "Res_OptionsOptionalStock"; }
        public TradeOptionComprehensiveViewModel()
        {
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new FutureOptionAccountComprehensiveInfoViewModel();
        }

        public override MultiSelectAccountComprehensiveInfoViewModel CreateAccountComprehensiveInfoForMultiSelect()
        {
            return new MultiOptionSelectAccountComprehensiveInfoViewModel();
        }

        protected override void InitPortfolioHQList()
        {
            // Each Init method builds its object only while the property is still null, so later
            // calls keep the first instance and its state.
            if(PortfolioHQList == null)
            {
                var vm = new OptionTradeComponentHQListViewModel(_MyPortfolioID);
                // The quote list opens on its option tab.
                vm.SelectedTab = OptionTradeComponentHQListViewModel._TabOption;
                PortfolioHQList = vm;
            }
        }

        protected override void InitWidgets()
        {
            if(Widgets == null)
            {
                Widgets = new ObservableCollection<TradeWidgetBaseViewModel>()
                {
                    new OptionTradeWidgetViewModel(),
                    new OptionCoveredNewTradeWidgetViewModel(),
                    new OptionCoveredCloseTradeWidgetViewModel(),
                    new OptionExerciseTradeWidgetViewModel(),
                    new OptionCoveredTransferTradeWidgetViewModel(),
                };
            }
        }

        protected override void InitMultiAccountWidgets()
        {
            if (MultiAccountWidgets == null)
            {
                // Every multi-account widget is created with IsAllowCodeInput set to true.
                MultiAccountWidgets = new ObservableCollection<TradeWidgetBaseViewModel>()
                {
                    new OptionMultiAccountEqualTradeWidgetViewModel() { IsAllowCodeInput = true },
                    new OptionMultiAccountEqualQtyWidgetViewModel() { IsAllowCodeInput = true },
                    new OptionMultiAccountBatchSellWidgetViewModel() { IsAllowCodeInput = true },
                };
            }
        }

        public override void OnMultiSelectAccountChanged()
        {
            // The work waits 100 ms on a background continuation and is then posted to the UI
            // dispatcher, so the selection is read from AccountComprehensiveInfoForMultiSelect as
            // it stands after the delay.
            Task.Delay(100).ContinueWith(x =>
            {
                App.Current.Dispatcher.BeginInvoke(() =>
                {
                    var accountList = AccountComprehensiveInfoForMultiSelect.GetSelectedAccount();
                    // The online order list's SelectedAccounts is created on first use, then
                    // cleared and refilled so it mirrors the current selection instead of
                    // accumulating; RefreshView then reapplies the list's view.
                    var lst = OnlineOptionTradeOrderList as MultiAccountOnlineOptionTradeOrderListViewModel;
                    if (lst.SelectedAccounts == null)
                    {
                        lst.SelectedAccounts = new List<ModelAccount>();
                    }
                    lst.SelectedAccounts.Clear();
                    lst.SelectedAccounts.AddRange(accountList.ToList());
                    lst.RefreshView();

                    if (MultiAccountWidgets != null)
                    {


                        // Each widget whose Order is an equal-order model receives its own ToList
                        // copy of the selection. Each of the three listed widget types then
                        // re-evaluates its credit operation button visibility; other widget types
                        // are skipped.
                        foreach (var widget in MultiAccountWidgets)
                        {
                            MultiAccountEqualOrderViewModel? equalOrder = widget.Order as MultiAccountEqualOrderViewModel;
                            if (equalOrder != null)
                            {
                                equalOrder.SelectedAccounts.Clear();
                                equalOrder.SelectedAccounts.AddRange(accountList.ToList());
                            }
                            if (widget is OptionMultiAccountEqualTradeWidgetViewModel)
                            {
                                (widget as OptionMultiAccountEqualTradeWidgetViewModel).SetCreditOprationButtonVisible();
                            }
                            if (widget is OptionMultiAccountEqualQtyWidgetViewModel)
                            {
                                (widget as OptionMultiAccountEqualQtyWidgetViewModel).SetCreditOprationButtonVisible();
                            }
                            if (widget is OptionMultiAccountBatchSellWidgetViewModel)
                            {
                                (widget as OptionMultiAccountBatchSellWidgetViewModel).SetCreditOprationButtonVisible();
                            }
                        }
                    }
                    
                });
            });
        }
    }
}
