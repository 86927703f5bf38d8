/*
 * Futures trading-center view model. It supplies the futures-specific account info objects, builds
 * the favourites quote list and the single- and multi-account order widgets, and copies the
 * multi-account selection into the order list and the widgets. Each Init override builds its
 * collection only while it is still null, so repeated calls keep the first instance. A static
 * command opens a modal close-position dialog for a position row. The private ClosePosition helper
 * builds its own follow-price widget and submits an order that closes the position's whole current
 * quantity through that widget's submit command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.Future
{
    /// <summary>
    /// 交易页面-期货-交易中心
    /// </summary>
    public class TradeFutureComprehensiveViewModel : TradeComprehensiveViewModel
    {
        /// <summary>
        /// Static, so one command instance is shared by every instance of this view model and every
        /// bound view; it is created on first read.
        /// </summary>
        private static ICommand _ClosePositionCommand;
        public static ICommand ClosePositionCommand
        {
            get
            {
                if (_ClosePositionCommand == null)
                {
                    _ClosePositionCommand = new RelayCommand((param) =>
                    {
                        // The command parameter must be a position row; null or any other type
                        // makes the command do nothing.
                        AccountFuturePositionViewModel position = param as AccountFuturePositionViewModel;

                        if (position == null)
                        {
                            return;
                        }
                        ShowClosePositionDialog(position);
                    });
                }
                return _ClosePositionCommand;
            }
        }

        /// <summary>
        /// Opens the close-position editor as a modal 410x200 window centred on the main window,
        /// with the view model as the window content.
        /// </summary>
        private static void ShowClosePositionDialog(AccountFuturePositionViewModel position)
        {
            //弹窗
            FuturePositionCloseViewModel vm = new FuturePositionCloseViewModel(position);
            DefaultWindow window = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_ClosePosition"),
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                Width = 410,
                Height = 200,
                Content = vm,
                ResizeMode = ResizeMode.NoResize
            };

            // Subscribed before ShowDialog, because ShowDialog blocks until the window closes;
            // RequestClose is how the view model closes its own host window.
            vm.RequestClose += (o, e) => { window.Close(); };
            window.ShowDialog();
        }

        /// <summary>
        /// Returns without ever invoking callback when position is null, when its account is not
        /// logged in, when the direction is neither "2" nor "3", or when the submit command
        /// refuses; otherwise callback is reached only through the order's CompleteEvent.
        /// </summary>
        private static void ClosePosition(AccountFuturePositionViewModel position, Action<bool?> callback,bool popupPromptText)
        {
            if (position == null)
            {
                return;
            }
            // A new widget with its own account info object is built on every call, separate from
            // the instances held in Widgets.
            FutureFollowPriceTradeWidgetViewModel followPriceWidget = new FutureFollowPriceTradeWidgetViewModel();
            followPriceWidget.AccountComprehensiveInfo = new FutureAccountComprehensiveInfoViewModel();

            //检查 position对应的账户是否在下拉列表中
            ModelAccount ma = followPriceWidget.AccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>().FirstOrDefault(x => x.Account == position.Account && x.AcctType== position.AccountType);
            // Both the account and the account type must match a logged-in account; otherwise
            // nothing is submitted.
            if (ma == null)
            {
                return;
            }

            //设置平仓参数
            followPriceWidget.Order.Symbol = position.SymbolFull;
            followPriceWidget.CheckedHedgeFlag = position.HedgeFlag;
            // Price type is set to "1" and the amount to the whole CurrentQty, so one order closes
            // the entire position.
            followPriceWidget.SelectedPriceType = "1";
            followPriceWidget.AmountValue = position.CurrentQty;

            followPriceWidget.CheckedOpenCloseName = FutureTradeWidgetViewModel._OpenCloseName_Close;
            followPriceWidget.Order.PopupPromptText = popupPromptText;
            string tradeSide = null;
            // Direction "2" closes through the widget's sell side and "3" through its buy side;
            // any other value leaves tradeSide null, and the submit below is skipped.
            if (position.Direction == "2")
            {
                tradeSide = followPriceWidget.SellTradeSideWithOpenClose;
            }
            else if (position.Direction == "3")
            {
                tradeSide = followPriceWidget.BuyTradeSideWithOpenClose;
            }
            // Attached before submission so that the completion result reaches the caller.
            followPriceWidget.Order.CompleteEvent += callback;

            //提交订单
            if (!string.IsNullOrEmpty(tradeSide))
            {
                // If CanExecute refuses, the method ends silently and callback is not invoked.
                if (followPriceWidget.Order.SubmitOrderCommand.CanExecute(tradeSide))
                {
                    followPriceWidget.Order.SubmitOrderCommand.Execute(tradeSide);
                }
            }
        }

        /// <summary>
        /// 入口函数
        /// </summary>
        /// <returns></returns>
        public override AccountComprehensiveInfoViewModel CreateAccountComprehensiveInfo()
        {
            return new FutureAccountComprehensiveInfoViewModel();
        }
        /// <summary>
        /// Multi-account counterpart of CreateAccountComprehensiveInfo, returning the futures
        /// multi-select account info.
        /// </summary>
        public override MultiSelectAccountComprehensiveInfoViewModel CreateAccountComprehensiveInfoForMultiSelect()
        {
            return new MultiFutureSelectAccountComprehensiveInfoViewModel();
        }

        /// <summary>
        /// Portfolio identifier passed to the favourites quote list; it is a fixed string, the same
        /// for every instance.
        /// </summary>
        public static string _MyPortfolioID
        {
            get
            {
                return "Res_FuturesOptionalStock";
            }
        }
        /// <summary>
        /// Regroups the favourites list each time its contents change. Grouping is cleared first,
        /// so for any exchange other than "CFFEX" the list is flat; for "CFFEX", rows are grouped
        /// by the key that the converter derives from SymbolFull.
        /// </summary>
        private void _PortfolioHQList_HQListChanged(object sender, EventArgs e)
        {
            //收藏改变了，把分组指定了
            ICollectionView fv = CollectionViewSource.GetDefaultView(PortfolioHQList.MyStockHQList);
            fv.GroupDescriptions.Clear();
            // The cast holds because this handler is attached only to the
            // FutureTradeComponentHQListViewModel created in InitPortfolioHQList.
            if(((FutureTradeComponentHQListViewModel)PortfolioHQList).SelectedExchange == "CFFEX")
            {
                fv.GroupDescriptions.Add(new PropertyGroupDescription("SymbolFull", new SymbolFullToCommodityTypeUIKeyConverter()));
            }
        }

        /// <summary>
        /// Read only inside InitPortfolioHQList when the list is first built; setting it to false
        /// later does not clear an exchange that is already selected.
        /// </summary>
        public bool IsSetDefaultSelectedExchange { get; set; } = true;

        public TradeFutureComprehensiveViewModel()
        {
        }
        /// <summary>
        /// MyStock期货是独立的
        /// </summary>
        protected override void InitPortfolioHQList()
        {
            // Builds the list once; later calls keep the existing instance and its handlers.
            if (PortfolioHQList == null)
            {
                FutureTradeComponentHQListViewModel my = new FutureTradeComponentHQListViewModel(_MyPortfolioID);
                this.PortfolioHQList = my;
                my.PropertyChanged += PortfolioHQList_PropertyChanged;
                // Handlers are attached before the default exchange is assigned, so any change
                // notification raised by that assignment is already handled.
                my.HQListChanged += _PortfolioHQList_HQListChanged;
                if (IsSetDefaultSelectedExchange)
                {
                    my.SelectedExchange = "CFFEX";
                }
            }
        }

        private void PortfolioHQList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        protected override void InitWidgets()
        {
            if (Widgets == null)
            {
                // Single-account widgets, in order: limit-price first, then follow-price.
                ObservableCollection<TradeWidgetBaseViewModel> wgs = new ObservableCollection<TradeWidgetBaseViewModel>();
                wgs.Add(new FutureLimitePriceTradeWidgetViewModel());
                wgs.Add(new FutureFollowPriceTradeWidgetViewModel());
                Widgets = wgs;
            }
        }

        protected override void InitMultiAccountWidgets()
        {
            if (MultiAccountWidgets == null)
            {
                ObservableCollection<TradeWidgetBaseViewModel> wgs = new ObservableCollection<TradeWidgetBaseViewModel>();
                // All three multi-account widgets accept a typed contract code.
                wgs.Add(new FuturesMultiAccountEqualTradeWidgetViewModel() { IsAllowCodeInput = true });
                wgs.Add(new FuturesMultiAccountEqualQtyWidgetViewModel() { IsAllowCodeInput = true });
                wgs.Add(new FuturesMultiAccountBatchSellwidgetViewModel() { IsAllowCodeInput = true});
                MultiAccountWidgets = wgs;
            }
        }

        public override void OnMultiSelectAccountChanged()
        {
            // The method returns at once. After 100 ms, a continuation hands the work to the UI
            // thread through BeginInvoke, because the views and collections updated below are
            // bound to the UI.
            Task.Delay(100).ContinueWith(x =>
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    var selectedAccounts = (AccountComprehensiveInfoForMultiSelect).GetSelectedAccount();

                    // The order list's account list is created on first use, then cleared and
                    // refilled rather than replaced, and RefreshView makes the list re-read it.
                    var orderview = OnlineFutureTradeOrderList as MultiAccountOnlineFutureTradeOrderListViewModel;
                    if (orderview.SelectedAccounts == null)
                    {
                        orderview.SelectedAccounts = new List<ModelAccount>();
                    }
                    orderview.SelectedAccounts.Clear();
                    orderview.SelectedAccounts.AddRange(selectedAccounts.ToList());
                    orderview.RefreshView();


                    //设置子组件的选中账户
                    if (MultiAccountWidgets != null)
                    {
                        // Every widget whose order is a MultiAccountEqualOrderViewModel receives
                        // the same account set. Each of the three widget types then recomputes its
                        // credit-operation button visibility for the new selection.
                        foreach (var item in MultiAccountWidgets)
                        {
                            var order = item.Order as MultiAccountEqualOrderViewModel;
                            if (order != null)
                            {
                                order.SelectedAccounts.Clear();
                                order.SelectedAccounts.AddRange(selectedAccounts.ToList());
                            }
                            if (item is FuturesMultiAccountEqualTradeWidgetViewModel)
                            {
                                (item as FuturesMultiAccountEqualTradeWidgetViewModel).SetCreditOprationButtonVisible();
                            }
                            if (item is FuturesMultiAccountEqualQtyWidgetViewModel)
                            {
                                (item as FuturesMultiAccountEqualQtyWidgetViewModel).SetCreditOprationButtonVisible();
                            }
                            if (item is FuturesMultiAccountBatchSellwidgetViewModel)
                            {
                                (item as FuturesMultiAccountBatchSellwidgetViewModel).SetCreditOprationButtonVisible();
                            }
                        }
                    }
                });
            });


        }
    }
}
