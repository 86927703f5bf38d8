/*
 * Stock-mode trade view model. It builds the single-account widget list, adding the algorithm
 * widget only when the algorithm strategy privilege is both enabled and visible, and a fixed list
 * of three multi-account widgets. It also supplies stock account info and a portfolio quote list
 * keyed by a resource key. When the multi-select account choice changes, it waits 100 ms and then,
 * on the UI dispatcher, copies the selected accounts into the multi-account order list and into
 * each multi-account widget's equal order and updates their credit operation buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.ViewModel.Strategy;

namespace WCATSWPF.ViewModel.Trade
{
    public class TradeStockComprehensiveViewModel : TradeComprehensiveViewModel
    {
        protected override void InitWidgets()
        {
            // Built once; a later call keeps the existing list.
            if (this.Widgets == null)
            {
                var widgets = new ObservableCollection<TradeWidgetBaseViewModel>();

                widgets.Add(new StockLimitPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockMarketPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockFollowPriceTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockCLTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockCJTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockGradientCJTradeWidgetViewModel() { IsAllowCodeInput = true });//跟踪成交界面
                widgets.Add(new StockMoneyBuyTradeWidgetViewModel() { IsAllowCodeInput = true });

                // The privilege is read only when the list is first built, so a later change does
                // not add or remove the algorithm widget.
                StrategyPrivileges AlgPrivileges = new StrategyPrivileges(StrategyType.Alog);
                if (AlgPrivileges.IsEnable && AlgPrivileges.IsVisible)
                {
                    // Without the privilege the list holds nine widgets, otherwise ten, with the
                    // algorithm widget placed before the back-hand and PHP widgets.
                    widgets.Add(new StockAlgoTradeWidgetViewModel() { IsAllowCodeInput = true });//算法单
                }

                widgets.Add(new StockBackHandTradeWidgetViewModel() { IsAllowCodeInput = true });
                widgets.Add(new StockPHPTradeWidgetViewModel() { IsAllowCodeInput = true });
                // Assigned once filled: the setter wires up only the widgets it finds.
                this.Widgets = widgets;
            }
        }

        protected override void InitMultiAccountWidgets()
        {
            // Same once-only pattern as InitWidgets: the three widgets are created on the first
            // call only.
            if (this.MultiAccountWidgets == null)
            {
                var multiAccountWidgets = new ObservableCollection<TradeWidgetBaseViewModel>();
                multiAccountWidgets.Add(new MultiAccountEqualTradeWidgetViewModel() { IsAllowCodeInput = true }); //等额
                multiAccountWidgets.Add(new MultiAccountEqualQtyWidgetViewModel() { IsAllowCodeInput = true });//等量
                multiAccountWidgets.Add(new MultiAccountBatchSellwidgetViewModel() { IsAllowCodeInput = true });//批量卖出
                // Assigned once filled: the setter wires up only the widgets it finds.
                this.MultiAccountWidgets = multiAccountWidgets;
            }
        }

        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new StockAccountComprehensiveInfoViewModel();
        }

        /// <summary>
        /// Returns the resource key itself, not translated text, and InitPortfolioHQList uses it as
        /// the portfolio ID. _MyPortfolioID_Chs resolves the same key for LocalizationHelper.Chs.
        /// </summary>
        public static string _MyPortfolioID { get { return "Res_OptionalShares"; } }

        public static string _MyPortfolioID_Chs { get { return ResourcesHelper.GetResource("Res_OptionalShares", LocalizationHelper.Chs); } }

        #region OnlineTool
        protected override void InitPortfolioHQList()
        {
            // Created once; later calls keep the existing portfolio list.
            if (this.PortfolioHQList == null)
            {
                this.PortfolioHQList = new PortfolioHQListViewModel(_MyPortfolioID);
            }
        }

        #endregion

        public override void OnMultiSelectAccountChanged()
        {
            // The ContinueWith continuation runs off the UI thread, hence the BeginInvoke back to
            // the dispatcher. The selection is read when the queued action runs, so several
            // changes within the delay each read the latest selection.
            Task.Delay(100).ContinueWith(x =>
            {
                Application.Current.Dispatcher.BeginInvoke(
                 () =>
                 {
                     IList<DataModel.ModelAccount> accounts = this.AccountComprehensiveInfoForMultiSelect.GetSelectedAccount();
                     MultiAccountOnlineStockTradeOrderListViewModel _idelist = this.OnlineStockTradeOrderList as MultiAccountOnlineStockTradeOrderListViewModel;
                     if (_idelist.SelectedAccounts == null)
                     {
                         _idelist.SelectedAccounts = new List<DataModel.ModelAccount>();
                     }
                     // The list is cleared and refilled rather than replaced, so any code already
                     // holding this list instance sees the new accounts before RefreshView runs.
                     _idelist.SelectedAccounts.Clear();
                     _idelist.SelectedAccounts.AddRange(accounts.ToList());
                     _idelist.RefreshView();
                     if (this.MultiAccountWidgets != null)
                     {
                         foreach (TradeWidgetBaseViewModel item in MultiAccountWidgets)
                         {
                             // Only widgets whose Order is a MultiAccountEqualOrderViewModel
                             // receive the accounts; the rest are left unchanged. Each order is
                             // refilled from its own copy of the selection.
                             MultiAccountEqualOrderViewModel order = item.Order as MultiAccountEqualOrderViewModel;
                             if (order != null)
                             {
                                 order.SelectedAccounts.Clear();
                                 order.SelectedAccounts.AddRange(accounts.ToList());
                             }

                             // Each of the three multi-account widget types refreshes its credit
                             // operation buttons after its accounts have been set.
                             if (item is MultiAccountEqualTradeWidgetViewModel)
                             {
                                 (item as MultiAccountEqualTradeWidgetViewModel).SetCreditOprationButtonVisible();
                             }
                             if (item is MultiAccountEqualQtyWidgetViewModel)
                             {
                                 (item as MultiAccountEqualQtyWidgetViewModel).SetCreditOprationButtonVisible();
                             }
                             if (item is MultiAccountBatchSellwidgetViewModel)
                             {
                                 (item as MultiAccountBatchSellwidgetViewModel).SetCreditOprationButtonVisible();
                             }
                         }
                     }
                 });
            });
        }
    }
}
