/*
 * Backs a WPF screen that lists the portfolios of one portfolio type and lets the user browse,
 * filter, sort, multi-select, delete, import, save and start them. LoadPortfolios runs once, from
 * a 100 ms timer after the first load. It fetches the list through CATSPortfolioListAdapter and
 * mirrors it into OrdersCollection, which a registered refresh handler keeps in step afterwards.
 * Three properties drive the detail areas: ViewingPortfolio for inspecting or editing,
 * ViewingPositionAvailable for the by-available-quantity flow, and CurrentOrder for the order
 * being parameterised. The selection commands move an order into CurrentOrder and save a
 * still-local portfolio first. CSV and account-position imports build portfolios flagged
 * IsLocalPortfolio, and OrderCommand starts a saved one through the HY or extended adapter.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.MultiStrategy;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.ViewModel.Trade.Option;

namespace WCATSWPF.ViewModel.Strategy
{
    /// <summary>
    /// Implements IComparer itself so that UpdateSort can hand this instance to the default
    /// collection view of OrdersCollection as its CustomSort. Compare then reads the current
    /// IsTimeSort and IsNameSort flags on every comparison.
    /// </summary>
    public class PortfolioOrderCollection : CloseableViewModel, IComparer
    {
        /// <summary>
        /// Tri-state summary of the row check boxes: true when every order is selected, false when
        /// none is, and null when only some are. It starts as false, which matches a fresh list
        /// with nothing selected.
        /// </summary>
        private bool? _IsAllSelected = false;
        #region Properties

        private ICommand _SelectCurrentOrderCommand;
        /// <summary>
        /// Toggle that makes the given order the CurrentOrder for weight-based ordering. Passing a
        /// non-order, null, or the order that is already current clears CurrentOrder instead. Its
        /// CanExecute is ByWeightIsValid, so it is enabled only when the viewed portfolio has what
        /// that check requires.
        /// </summary>
        public ICommand SelectCurrenOrderCommand
        {
            get
            {
                if (_SelectCurrentOrderCommand == null)
                {
                    _SelectCurrentOrderCommand = new Common.RelayCommand((param) =>
                    {
                        PortfolioOrderViewModel order = param as PortfolioOrderViewModel;
                        if (order != null && CurrentOrder != order)
                        {
                            if (order.Parameter != null)
                            {
                                // Clearing IsPlaceOrder on both objects is what later sends
                                // OrderCommand down the NewDoStartPortfolio path. The
                                // AvailableDoStartPortfolio branch requires IsPlaceOrder to be
                                // true.
                                order.Parameter.IsPlaceOrder = order.Portfolio.IsPlaceOrder = false;
                                order.Parameter.ImporType = order.Portfolio.ImporType;

                                // A by-available-quantity portfolio hands its own account view and
                                // chosen account to the parameter. This keeps the order on the
                                // same account whose enabled quantities filled AvailableNumbers.
                                if (order.Portfolio.ImporType == PortfolioImportType.ImportByAvailableQuantity)
                                {
                                    order.Parameter.PlaceOrderLoginedAccountsView = order.Portfolio.LoginedAccountsView;
                                    order.Parameter.PlaceOrderCurrentAccount = order.Portfolio.SelectedAccount;
                                }
                            }

                            // A local portfolio has not been saved yet, so it cannot become
                            // current directly. CurrentOrder is assigned only inside the save
                            // callback and only on success, so a failed save leaves the previous
                            // selection in place.
                            if (order.Portfolio.IsLocalPortfolio)
                            {
                                if (string.IsNullOrEmpty(order.Portfolio.PortfolioId))
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCombinationID"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }

                                // For HY portfolios Remark carries the import type as
                                // "ImportType_" plus the enum's integer value. Amount portfolios
                                // are stamped with the specific-amount type. A non-amount
                                // portfolio still marked specific-amount is stamped as a normal
                                // file import, and any other Remark is left as it is.
                                if (order.Portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE)
                                {
                                    if (order.IsAmountPortfolio)//非均价组合
                                    {
                                        order.Portfolio.Remark = "ImportType_" + ((int)PortfolioImportType.ImportFromSpecificAmtFile).ToString();
                                    }
                                    else
                                    {
                                        if (order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile)
                                        {
                                            order.Portfolio.Remark = "ImportType_" + ((int)PortfolioImportType.ImportFromFileNormal).ToString();
                                        }
                                    }
                                    if (order.Parameter != null)
                                    {
                                        // IsSpecificAmt is derived from Portfolio.ImporType here.
                                        // CurrentOrder's setter reads it to decide whether
                                        // NumCopies changes trigger recalculation.
                                        order.Parameter.IsSpecificAmt = order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile;
                                    }
                                }

                                // The name is forced to equal the id before saving, so a local
                                // portfolio is always stored under its id.
                                order.Portfolio.PortfolioName = order.Portfolio.PortfolioId;
                                order.Portfolio.SavePortfolio((ret, msg) =>
                                {
                                    if (ret == true)
                                    {
                                        // After a successful save the list of that type is
                                        // refreshed, and the portfolio is marked non-local so
                                        // later selections skip this save path. Only then does it
                                        // become CurrentOrder.
                                        CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                                        order.Portfolio.IsLocalPortfolio = false;
                                        CurrentOrder = order;
                                    }
                                    else
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show((string.Format(ResourcesHelper.GetResource("Res_FailedToSaveCombination_BaoCunZuHeShiBai") + "{0}", msg)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                });
                                // Returns before the saved-portfolio branch below. Any assignment
                                // of CurrentOrder for a local portfolio happens later, in the save
                                // callback.
                                return;
                            }
                            else
                            {
                                // Multi-strategy portfolios are checked row by row with
                                // MultiStrategyPortfolioElementValidator, and the first invalid
                                // component blocks selection.
                                if (order.Portfolio.PortfolioType == PortfolioCommon.MultiStrategyAlgoID)
                                {
                                    var invalideComponent = order.Portfolio.Componets.FirstOrDefault(x => !MultiStrategyPortfolioElementValidator.IsValide(x as PortfolioExtendComponetViewModel));
                                    if (invalideComponent != null)
                                    {
                                        // _root is the Grid handed to OnLoad. The grid named
                                        // "_multidatagrid" is searched under it and cached in
                                        // _MultiPortfolioViewDataGrid, and the invalid row is
                                        // scrolled into view on the call that performs that
                                        // search. Exceptions from the search are swallowed so that
                                        // the message below is still shown.
                                        if (_root != null && _MultiPortfolioViewDataGrid == null)
                                        {
                                            try
                                            {
                                                _MultiPortfolioViewDataGrid = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_multidatagrid") as DataGrid;
                                                if (_MultiPortfolioViewDataGrid != null)
                                                {
                                                    _MultiPortfolioViewDataGrid.ScrollIntoView(invalideComponent);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        // Returning here leaves CurrentOrder unchanged until every
                                        // component passes validation.
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreInvalidLinesInTheCombinationPleaseHoverOverTheRedAreaOf"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                CurrentOrder = order;
                            }
                        }
                        else
                        {
                            CurrentOrder = null;
                        }
                    }, (o) => { return ByWeightIsValid(); });
                }
                return _SelectCurrentOrderCommand;
            }
        }

        /// <summary>
        /// Raised from the CurrentChanged handler wired in AvailableNumbersPlaceOrderViewCommand
        /// after AvailableNumbers has been refreshed for the newly chosen account. It is raised
        /// even when no account or no component is present.
        /// </summary>
        public event EventHandler AccountSelectionChanged;


        private ICommand _AvailableNumbersPlaceOrderCommand;
        /// <summary>
        /// Counterpart of SelectCurrenOrderCommand for placing orders by available quantity. It
        /// sets IsPlaceOrder to true and always passes the portfolio's account view and account to
        /// the parameter. Toggling off also re-reads the enabled quantities of the portfolio's
        /// selected account. Its CanExecute is IsValid, which needs a positive total of
        /// AvailableNumbers when a position view or current order exists.
        /// </summary>
        public ICommand AvailableNumbersPlaceOrderCommand
        {
            get
            {
                if (_AvailableNumbersPlaceOrderCommand == null)
                {
                    _AvailableNumbersPlaceOrderCommand = new Common.RelayCommand((param) =>
                    {
                        PortfolioOrderViewModel order = param as PortfolioOrderViewModel;
                        if (order != null && CurrentOrder != order)
                        {
                            // IsPlaceOrder set to true, combined with the
                            // ImportByAvailableQuantity import type, makes OrderCommand route this
                            // order to AvailableDoStartPortfolio.
                            order.Parameter.IsPlaceOrder = order.Portfolio.IsPlaceOrder = true;
                            order.Parameter.ImporType = order.Portfolio.ImporType;
                            order.Parameter.PlaceOrderLoginedAccountsView = order.Portfolio.LoginedAccountsView;
                            order.Parameter.PlaceOrderCurrentAccount = order.Portfolio.SelectedAccount;

                            if (order.Portfolio.IsLocalPortfolio)
                            {
                                if (string.IsNullOrEmpty(order.Portfolio.PortfolioId))
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCombinationID"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }

                                // Same Remark rules as in SelectCurrenOrderCommand: an amount
                                // portfolio is stamped specific-amount, and a non-amount one still
                                // marked specific-amount is stamped as a normal file import.
                                if (order.Portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE)
                                {
                                    if (order.IsAmountPortfolio)//非均价组合
                                    {
                                        order.Portfolio.Remark = "ImportType_" + ((int)PortfolioImportType.ImportFromSpecificAmtFile).ToString();
                                    }
                                    else
                                    {
                                        if (order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile)
                                        {
                                            order.Portfolio.Remark = "ImportType_" + ((int)PortfolioImportType.ImportFromFileNormal).ToString();
                                        }
                                    }
                                    if (order.Parameter != null)
                                    {
                                        order.Parameter.IsSpecificAmt = order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile;
                                    }
                                }

                                order.Portfolio.PortfolioName = order.Portfolio.PortfolioId;
                                order.Portfolio.SavePortfolio((ret, msg) =>
                                {
                                    if (ret == true)
                                    {
                                        CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                                        order.Portfolio.IsLocalPortfolio = false;
                                        CurrentOrder = order;
                                    }
                                    else
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show((string.Format(ResourcesHelper.GetResource("Res_FailedToSaveCombination_BaoCunZuHeShiBai") + "{0}", msg)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                });
                                return;
                            }
                            else
                            {
                                if (order.Portfolio.PortfolioType == PortfolioCommon.MultiStrategyAlgoID)
                                {
                                    var invalideComponent = order.Portfolio.Componets.FirstOrDefault(x => !MultiStrategyPortfolioElementValidator.IsValide(x as PortfolioExtendComponetViewModel));
                                    if (invalideComponent != null)
                                    {
                                        if (_root != null && _MultiPortfolioViewDataGrid == null)
                                        {
                                            try
                                            {
                                                _MultiPortfolioViewDataGrid = Common.WPFHelper.FindElement<FrameworkElement>(_root, "_multidatagrid") as DataGrid;
                                                if (_MultiPortfolioViewDataGrid != null)
                                                {
                                                    _MultiPortfolioViewDataGrid.ScrollIntoView(invalideComponent);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThereAreInvalidLinesInTheCombinationPleaseHoverOverTheRedAreaOf"), ResourcesHelper.GetResource("Res_Remind"), true);
                                        return;
                                    }
                                }
                                CurrentOrder = order;
                            }
                        }
                        else
                        {
                            // This branch runs both for a null parameter and for clicking the
                            // current order again. In the second case the position quantities are
                            // refreshed so the view shows the account's latest enabled amounts
                            // after deselection.
                            CurrentOrder = null;
                            if (order != null && order.Portfolio != null)
                            {
                                SetCurrentAccountPositionEnabledQty(order.Portfolio);
                            }
                        }
                    }, (o) => { return IsValid(); });
                }
                return _AvailableNumbersPlaceOrderCommand;
            }
        }

        private ICommand _PortfolioViewCommand;
        /// <summary>
        /// Toggles ViewingPortfolio: a new order opens it, and null or the already-viewed order
        /// closes it. A saved portfolio runs its RefreshCommand on opening, while a local one keeps
        /// its in-memory contents. SaveCommand passes null here to close the view after saving.
        /// </summary>
        public ICommand PortfolioViewCommand
        {
            get
            {
                if (_PortfolioViewCommand == null)
                {
                    _PortfolioViewCommand = new Common.RelayCommand((param) =>
                    {
                        if (param != null && ViewingPortfolio != param)
                        {
                            ViewingPortfolio = (PortfolioOrderViewModel)param;
                            if (!ViewingPortfolio.Portfolio.IsLocalPortfolio)
                            {
                                ViewingPortfolio.Portfolio.RefreshCommand.Execute(null);
                            }
                        }
                        else
                        {
                            ViewingPortfolio = null;
                        }
                    });
                }
                return _PortfolioViewCommand;
            }
        }
        private ICommand _AvailableNumbersPlaceOrderViewCommand;
        /// <summary>
        /// Toggles ViewingPositionAvailable, the view used for by-available-quantity portfolios.
        /// Opening it wires account tracking and subscribes market data for every component.
        /// Closing it detaches the AddComponentEvent handler from the AvalOrderPortfolioViewModel
        /// before clearing the property.
        /// </summary>
        public ICommand AvailableNumbersPlaceOrderViewCommand
        {
            get
            {
                if (_AvailableNumbersPlaceOrderViewCommand == null)
                {
                    _AvailableNumbersPlaceOrderViewCommand = new Common.RelayCommand((param) =>
                    {
                        if (param != null && ViewingPositionAvailable != param)
                        {
                            ViewingPositionAvailable = (PortfolioOrderViewModel)param;
                            if (!ViewingPositionAvailable.Portfolio.IsLocalPortfolio)
                            {
                                ViewingPositionAvailable.Portfolio.RefreshCommand.Execute(null);
                            }
                            // The account view is borrowed from the parameter only once per
                            // portfolio, because the null check fails after the first assignment.
                            // That also means the CurrentChanged handler below is attached only
                            // once for that view.
                            if (ViewingPositionAvailable.Portfolio.ImporType == PortfolioImportType.ImportByAvailableQuantity && ViewingPositionAvailable.Portfolio.LoginedAccountsView == null)
                            {
                                ViewingPositionAvailable.Portfolio.LoginedAccountsView = ViewingPositionAvailable.Parameter.LoginedAccountsView;
                                // The handler reads ViewingPositionAvailable when it fires, not
                                // the portfolio being set up here. An account change therefore
                                // updates whichever portfolio is being viewed at that moment, and
                                // it does nothing to quantities when none is viewed.
                                ViewingPositionAvailable.Portfolio.LoginedAccountsView.CurrentChanged += (o, e) =>
                                {
                                    if (ViewingPositionAvailable != null && ViewingPositionAvailable.Portfolio.SelectedAccount != null && ViewingPositionAvailable.Portfolio.Componets != null && ViewingPositionAvailable.Portfolio.Componets.Count > 0)
                                    {
                                        //获取当前账户的持仓信息
                                        foreach (PortfolioComponetViewModel item in ViewingPositionAvailable.Portfolio.Componets.Cast<PortfolioComponetViewModel>())
                                        {
                                            CATSBizTradeAcctPosition currentPos;
                                            // Asks the account manager for a copy of this symbol's
                                            // position in the selected account. A missing position
                                            // gives 0, and m_nEnabledQty is cast to int.
                                            CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(ViewingPositionAvailable.Portfolio.SelectedAccount.AcctType, ViewingPositionAvailable.Portfolio.SelectedAccount.Account, item.Symbol, out currentPos);
                                            item.AvailableNumbers = currentPos != null ? (int)currentPos.m_nEnabledQty : 0;
                                        }
                                    }
                                    AccountSelectionChanged?.Invoke(o, e);
                                };

                            }
                            if (ViewingPositionAvailable != null && ViewingPositionAvailable.Portfolio != null)
                            {
                                // Subscribes market data for all components present now.
                                // Components added later are covered by the AddComponentEvent
                                // handler attached just below.
                                PortfolioComponentSubMD(ViewingPositionAvailable.Portfolio);
                                var portfolio = ViewingPositionAvailable.Portfolio as AvalOrderPortfolioViewModel;
                                if (portfolio != null)
                                {
                                    portfolio.AddComponentEvent += Portfolio_AddComponentEvent;
                                }
                            }
                        }
                        else
                        {
                            if (ViewingPositionAvailable != null && ViewingPositionAvailable.Portfolio != null)
                            {
                                var portfolio = ViewingPositionAvailable.Portfolio as AvalOrderPortfolioViewModel;
                                if (portfolio != null)
                                {
                                    portfolio.AddComponentEvent -= Portfolio_AddComponentEvent;
                                }
                            }
                            ViewingPositionAvailable = null;
                        }
                    });
                }
                return _AvailableNumbersPlaceOrderViewCommand;
            }
        }

        /// <summary>
        /// Subscribes market data for one newly added component by wrapping it in a single-item
        /// list for SubMDs. A null component is ignored.
        /// </summary>
        private void Portfolio_AddComponentEvent(PortfolioComponetViewModel obj)
        {
            if (obj != null)
            {
                CATSAdapter.CATSPortfolioListAdapter.SubMDs(new List<PortfolioComponetViewModel>() { obj });
            }
        }
        /// <summary>
        /// Accepts any object and does nothing unless it is a PortfolioViewModel with at least one
        /// component. Cast requires every component to be a PortfolioComponetViewModel.
        /// </summary>
        private void PortfolioComponentSubMD(object sender)
        {
            PortfolioViewModel portfolio = sender as PortfolioViewModel;
            if (portfolio != null && portfolio.Componets != null && portfolio.Componets.Count > 0)
            {
                CATSAdapter.CATSPortfolioListAdapter.SubMDs(portfolio.Componets.Cast<PortfolioComponetViewModel>().ToList());
            }
        }

        private ICommand _PortfolioClickCommand;
        /// <summary>
        /// Routes a click on a list row. Outside edit mode, a portfolio of any other import type
        /// opens in the viewer. A by-available-quantity portfolio always opens in the
        /// position-available view. In edit mode, other portfolios toggle their check box and the
        /// count is recomputed; for example, editing with a normal import type flips IsSelected.
        /// </summary>
        public ICommand PortfolioClickCommand
        {
            get
            {
                if (_PortfolioClickCommand == null)
                {
                    _PortfolioClickCommand = new Common.RelayCommand((param) =>
                    {
                        PortfolioOrderViewModel portfolioOrderViewModel = (PortfolioOrderViewModel)param;
                        if (!IsEditingPortfolio && portfolioOrderViewModel.Portfolio.ImporType != PortfolioImportType.ImportByAvailableQuantity)
                        {
                            PortfolioViewCommand.Execute(param);
                        }
                        else
                        {
                            if (portfolioOrderViewModel != null)
                            {
                                if (portfolioOrderViewModel.Portfolio.ImporType == PortfolioImportType.ImportByAvailableQuantity)
                                {
                                    AvailableNumbersPlaceOrderViewCommand.Execute(param);
                                }
                                else
                                {
                                    portfolioOrderViewModel.IsSelected = !portfolioOrderViewModel.IsSelected;
                                    UpdateIsAllSelectedAndCount();
                                }
                            }
                        }
                    });
                }
                return _PortfolioClickCommand;
            }
        }

        #region select multiple

        /// <summary>
        /// Set while UpdateIsAllSelectedAndCount assigns IsAllSelected. It tells that setter the
        /// value was derived from the rows, so the setter must not write it back to every order.
        /// </summary>
        private bool _FromSourceUpdated = false;

        private ICommand _SourceUpdatedCommand;
        /// <summary>
        /// Called by the view when a row's selection source changes, so that the tri-state header
        /// and SelectedCount follow edits made directly on the rows.
        /// </summary>
        public ICommand SourceUpdatedCommand
        {
            get
            {
                if (_SourceUpdatedCommand == null)
                {
                    _SourceUpdatedCommand = new Common.RelayCommand((o) =>
                    {
                        UpdateIsAllSelectedAndCount();
                    });
                }
                return _SourceUpdatedCommand;
            }
        }

        private int _SelectedCount = 0;
        public int SelectedCount
        {
            get { return _SelectedCount; }
            set
            {
                if (_SelectedCount != value)
                {
                    _SelectedCount = value;
                    OnPropertyChanged(nameof(SelectedCount));
                }
            }
        }

        /// <summary>
        /// Applies the same tri-state rule as UpdateIsAllSelectedAndCount to any list but returns
        /// the result instead of assigning it. For example, with 3 orders: 0 selected gives false,
        /// 3 gives true and 1 gives null. An empty list counts 0 and gives false.
        /// </summary>
        private bool? CheckAllSelected(IList<PortfolioOrderViewModel> orders)
        {
            int totalCount = 0;
            foreach (var order in orders)
            {
                if (order.IsSelected)
                {
                    totalCount++;
                }
            }
            if (totalCount == 0)
            {
                return false;
            }
            else if (totalCount == orders.Count && orders.Count > 0)
            {
                return true;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Recounts selected rows and derives IsAllSelected and SelectedCount from them, guarded by
        /// _FromSourceUpdated. An empty collection gives false and 0. OrdersCollection must not be
        /// null when this runs.
        /// </summary>
        private void UpdateIsAllSelectedAndCount()
        {
            _FromSourceUpdated = true;
            int totalCount = 0;
            foreach (var order in OrdersCollection)
            {
                if (order.IsSelected)
                {
                    totalCount++;
                }
            }
            if (totalCount == 0)
            {
                IsAllSelected = false;
            }
            else if (totalCount == OrdersCollection.Count && OrdersCollection.Count > 0)
            {
                IsAllSelected = true;
            }
            else
            {
                IsAllSelected = null;
            }
            SelectedCount = totalCount;
            _FromSourceUpdated = false;
        }

        /// <summary>
        /// Only a change made outside a recount is pushed to the rows: true selects every order and
        /// false clears every order, each also setting SelectedCount. Null, the partial state,
        /// never touches the rows.
        /// </summary>
        public bool? IsAllSelected
        {
            get => _IsAllSelected;
            set
            {
                if (_IsAllSelected != value)
                {
                    _IsAllSelected = value;
                    OnPropertyChanged(nameof(IsAllSelected));

                    if (!_FromSourceUpdated)
                    {
                        if (_IsAllSelected == true)
                        {
                            foreach (var order in OrdersCollection)
                            {
                                order.IsSelected = true;
                            }
                            SelectedCount = OrdersCollection.Count;
                        }
                        else if (_IsAllSelected == false)
                        {
                            foreach (var order in OrdersCollection)
                            {
                                order.IsSelected = false;
                            }
                            SelectedCount = 0;
                        }
                    }
                }
            }
        }



        #endregion

        public ICommand _SaveCommand;
        /// <summary>
        /// Saves a local portfolio passed as the parameter; non-orders and saved portfolios are
        /// ignored. An empty id is rejected, and HY Remark stamping follows the same rules as the
        /// selection commands. On success the list is refreshed, the portfolio is marked non-local,
        /// and the viewer is closed by executing PortfolioViewCommand with null.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new Common.RelayCommand((o) =>
                    {
                        PortfolioOrderViewModel order = o as PortfolioOrderViewModel;
                        if (order != null && order.Portfolio.IsLocalPortfolio)
                        {
                            if (string.IsNullOrEmpty(order.Portfolio.PortfolioId))
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseInputCombinationID"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                            if (order.Portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE)
                            {
                                if (order.IsAmountPortfolio)//非均价组合
                                {
                                    order.Portfolio.Remark = "ImportType_" + ((int)PortfolioImportType.ImportFromSpecificAmtFile).ToString();
                                }
                                else
                                {
                                    if (order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile)
                                    {
                                        order.Portfolio.Remark = "ImportType_" + ((int)PortfolioImportType.ImportFromFileNormal).ToString();
                                    }
                                }
                                if (order.Parameter != null)
                                {
                                    order.Parameter.IsSpecificAmt = order.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile;
                                }
                            }

                            order.Portfolio.PortfolioName = order.Portfolio.PortfolioId;
                            order.Portfolio.SavePortfolio((ret, msg) =>
                            {
                                if (ret == true)
                                {
                                    CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                                    order.Portfolio.IsLocalPortfolio = false;
                                    // The close is queued on the application dispatcher, so it
                                    // runs on the UI thread after the save callback returns.
                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        PortfolioViewCommand.Execute(null);
                                    });
                                }
                                else
                                {
                                    MessageBoxUtils.WPFMessageBox.Show((string.Format(ResourcesHelper.GetResource("Res_FailedToSaveCombination_BaoCunZuHeShiBai") + "{0}", msg)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            });
                        }
                    });
                }
                return _SaveCommand;
            }
        }

        /// <summary>
        /// These resource keys serve as the items of ImportTextList. ImportCommand compares its
        /// string parameter against the raw keys, so the bound item must be the key itself and not
        /// its translated text.
        /// </summary>
        private string _ImportFile => "Res_File";
        private string _ImportAccountPosition => "Res_AccountPortfolio";
        private string _ImportAccountZeroPosition => "Res_AccountOddLots";
        private string _ImportPositionAvailable => "Res_FilesAvailableByPosition";
        /// <summary>
        /// Assigned once in the constructor, in the order file, account position, account odd lots,
        /// and file available by position.
        /// </summary>
        public IEnumerable<string> ImportTextList { get; private set; }

        private ICommand _ImportCommand;
        /// <summary>
        /// Dispatches an import request. Multi-strategy lists ignore the parameter and always
        /// import a multi-strategy CSV. Otherwise the parameter may be a PortfolioImportType or one
        /// of the ImportTextList keys. NA and specific-amount go to the HY CSV import, where NA
        /// returns at once. The two position imports open an account picker. Any other enum value
        /// or unknown string does nothing.
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    _ImportCommand = new Common.RelayCommand((o) =>
                    {
                        if (PortfolioType == PortfolioCommon.MultiStrategyAlgoID)
                        {
                            ImportFromCsvFile_MultiPortfolio();
                        }
                        else
                        {
                            if (o is PortfolioImportType)
                            {
                                PortfolioImportType imtype = (PortfolioImportType)o;
                                if (imtype == PortfolioImportType.NA || imtype == PortfolioImportType.ImportFromSpecificAmtFile)
                                {
                                    ImportFromCsvFile_HYPortfolio(imtype);
                                }
                                else if (imtype == PortfolioImportType.ImportFromAccountPosition)
                                {
                                    // int.MaxValue as the upper bound keeps every position whose
                                    // enabled quantity is above zero.
                                    ImportPostion(string.Empty, int.MaxValue);
                                }
                                else if (imtype == PortfolioImportType.ImportFromAccountZeroPosition)
                                {
                                    // An upper bound of 100 keeps only positions with enabled
                                    // quantity from 1 to 99. The resource text is appended to the
                                    // account to form the portfolio id.
                                    ImportPostion(ResourcesHelper.GetResource("Res_AKindOfFractionalShares"), 100);
                                }
                            }
                            else if (o is string)
                            {
                                string stringIm = o as string;
                                if (stringIm == _ImportFile)
                                {
                                    ImportFromCsvFile_HYPortfolio(PortfolioImportType.ImportFromFileNormal);
                                }
                                else if (stringIm == _ImportAccountPosition)
                                {
                                    ImportPostion(string.Empty, int.MaxValue);
                                }
                                else if (stringIm == _ImportAccountZeroPosition)
                                {
                                    ImportPostion(ResourcesHelper.GetResource("Res_AKindOfFractionalShares"), 100);
                                }
                                else if (stringIm == _ImportPositionAvailable)
                                {
                                    ImportFromCsvFile_AvailablePlaceOrder(PortfolioImportType.ImportByAvailableQuantity);
                                }
                            }
                        }
                    });
                }
                return _ImportCommand;
            }
        }

        private static ICommand _SetDefaultParamCommand;
        /// <summary>
        /// Static, so it can be bound without an instance. The parameter is the portfolio type
        /// string, and an empty one is ignored. Multi-strategy opens the extended default-parameter
        /// editor in a resizable 950x750 dialog; every other type opens the plain editor at a fixed
        /// 660x615. ShowDialog blocks until the editor raises RequestClose.
        /// </summary>
        public static ICommand SetDefaultParamCommand
        {
            get
            {
                if (_SetDefaultParamCommand == null)
                {
                    _SetDefaultParamCommand = new Common.RelayCommand((param) =>
                    {
                        var portfolioType = param as string;
                        if (string.IsNullOrEmpty(portfolioType))
                        {
                            return;
                        }
                        if (portfolioType == PortfolioCommon.MultiStrategyAlgoID)
                        {
                            PortfolioExtendSaveParamCollection window = new PortfolioExtendSaveParamCollection(false);
                            var win = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_DefaultParametersSetting"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.CanResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = System.Windows.Application.Current.MainWindow,
                                Width = 950,
                                Height = 750,
                                Content = window,
                            };
                            window.RequestClose += (a, b) =>
                            {
                                win.Close();
                            };
                            win.ShowDialog();
                        }
                        else
                        {
                            PortfolioParameterSaveViewModel window = new PortfolioParameterSaveViewModel();
                            var win = new DefaultWindow
                            {
                                Title = ResourcesHelper.GetResource("Res_DefaultParametersSetting"),
                                ShowInTaskbar = false,
                                ResizeMode = ResizeMode.NoResize,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Owner = System.Windows.Application.Current.MainWindow,
                                Width = 660,
                                Height = 615,
                                Content = window,
                            };
                            window.RequestClose += (a,b)=>
                            {
                                win.Close();
                            };
                            win.ShowDialog();
                        }
                    });
                }
                return _SetDefaultParamCommand;
            }
        }

        #endregion

        #region load

        /// <summary>
        /// Cached on first successful lookup under _root, so later validation failures can reuse it
        /// without searching the visual tree again.
        /// </summary>
        DataGrid _MultiPortfolioViewDataGrid;
        /// <summary>
        /// The Grid passed to OnLoad; it stays null when OnLoad receives anything else.
        /// </summary>
        Grid _root;

        /// <summary>
        /// Decides which list LoadPortfolios fetches and how ImportCommand routes. Only
        /// MultiStrategyAlgoID and HYPortfolio_TYPE lead to any loading.
        /// </summary>
        public string PortfolioType
        {
            get => _PortfolioType;
            set
            {
                if (_PortfolioType != value)
                {
                    _PortfolioType = value;
                    OnPropertyChanged(nameof(PortfolioType));
                }
            }
        }
        /// <summary>
        /// Defers LoadPortfolios by one 100 ms DispatcherTimer tick, so it runs on the UI thread
        /// after the first load completes. The timer stops itself on its first tick, so the list
        /// loads exactly once per instance.
        /// </summary>
        protected override void OnFirstLoad(object param)
        {
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += (o, e) => { timer.Stop(); LoadPortfolios(); };
            timer.Start();
            base.OnFirstLoad(param);
        }

        /// <summary>
        /// Stores the view's root Grid for the data-grid search in the selection commands. A
        /// non-Grid parameter leaves _root null, which turns that search off.
        /// </summary>
        protected override void OnLoad(object param)
        {
            _root = param as Grid;
            base.OnLoad(param);
        }

        bool _IsFirstLoading = false;
        /// <summary>
        /// While true, UpdateOrderCollectionByPortfolioList leaves IsPortfolioListEmpty alone. When
        /// it turns false, emptiness is computed once here, so a list that stays empty only after
        /// loading ends is reported as empty.
        /// </summary>
        public bool IsFirstLoading
        {
            get => _IsFirstLoading;
            set
            {
                if (_IsFirstLoading != value)
                {
                    _IsFirstLoading = value;
                    OnPropertyChanged(nameof(IsFirstLoading));
                    if (!_IsFirstLoading)
                    {
                        IsPortfolioListEmpty = OrdersCollection == null || OrdersCollection.Count == 0;
                    }
                }
            }
        }

        bool _IsPortfolioListEmpty = false;
        public bool IsPortfolioListEmpty
        {
            get => _IsPortfolioListEmpty;
            set
            {
                if (_IsPortfolioListEmpty != value)
                {
                    _IsPortfolioListEmpty = value;
                    OnPropertyChanged(nameof(IsPortfolioListEmpty));
                }
            }
        }


        bool _IsEditingPortfolio = false;
        /// <summary>
        /// Leaving edit mode sets IsAllSelected to false outside a recount. That clears IsSelected
        /// on every row and resets SelectedCount, unless IsAllSelected was already false.
        /// </summary>
        public bool IsEditingPortfolio
        {
            get => _IsEditingPortfolio;
            set
            {
                if (_IsEditingPortfolio != value)
                {
                    _IsEditingPortfolio = value;
                    OnPropertyChanged(nameof(IsEditingPortfolio));
                    if (!_IsEditingPortfolio)
                    {
                        IsAllSelected = false;
                    }
                }
            }
        }

        bool _IsDeleting = false;
        /// <summary>
        /// True while the DeleteOrders chain is still removing portfolios; it is cleared when the
        /// pending list is empty.
        /// </summary>
        public bool IsDeleting
        {
            get => _IsDeleting;
            set
            {
                if (_IsDeleting != value)
                {
                    _IsDeleting = value;
                    OnPropertyChanged(nameof(IsDeleting));
                }
            }
        }

        private ObservableCollection<PortfolioOrderViewModel> _OrdersCollection;
        /// <summary>
        /// LoadPortfolios installs the filter and sort on the default view of the collection
        /// instance it creates. A different instance assigned later would get its own default view
        /// without them.
        /// </summary>
        public ObservableCollection<PortfolioOrderViewModel> OrdersCollection
        {
            get => _OrdersCollection;
            set
            {
                if (_OrdersCollection != value)
                {
                    _OrdersCollection = value;
                    OnPropertyChanged(nameof(OrdersCollection));
                }
            }
        }

        private string _FilterString = string.Empty;
        /// <summary>
        /// Refreshing the default view re-runs the filter set in LoadPortfolios. That filter is a
        /// case-sensitive substring match on PortfolioId, and an empty string shows every
        /// portfolio.
        /// </summary>
        public string FilterString
        {
            get => _FilterString;
            set
            {
                if (_FilterString != value)
                {
                    _FilterString = value;
                    OnPropertyChanged(nameof(FilterString));
                    if (OrdersCollection != null)
                    {
                        CollectionViewSource.GetDefaultView(OrdersCollection).Refresh();
                    }
                }
            }
        }

        private bool? _IsTimeSort = false;
        /// <summary>
        /// True sorts by creation time ascending and false descending. Setting any value also nulls
        /// IsNameSort, so only one sort key is active. The initial false therefore shows the newest
        /// portfolios first.
        /// </summary>
        public bool? IsTimeSort
        {
            get => _IsTimeSort;
            set
            {
                if (_IsTimeSort != value)
                {
                    _IsTimeSort = value;
                    OnPropertyChanged(nameof(IsTimeSort));
                    if (value.HasValue)
                    {
                        // Nulling the other flag does not cascade back, because its setter only
                        // reacts to a non-null value.
                        IsNameSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        private bool? _IsNameSort = null;
        /// <summary>
        /// True sorts by PortfolioId ascending and false descending. Setting a value nulls
        /// IsTimeSort. Null alone does nothing, which stops the two setters from calling each other
        /// endlessly.
        /// </summary>
        public bool? IsNameSort
        {
            get => _IsNameSort;
            set
            {
                if (_IsNameSort != value)
                {
                    _IsNameSort = value;
                    OnPropertyChanged(nameof(IsNameSort));
                    if (value.HasValue)
                    {
                        IsTimeSort = null;
                        UpdateSort();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the active sort to the default ListCollectionView of OrdersCollection. Assigning
        /// this instance as CustomSort makes the view order rows through Compare. When both flags
        /// are null the custom sort is removed. Without a ListCollectionView nothing happens.
        /// </summary>
        private void UpdateSort()
        {
            var collectionView = CollectionViewSource.GetDefaultView(OrdersCollection) as ListCollectionView;

            if (collectionView == null)
            {
                return;
            }

            if (!IsTimeSort.HasValue && !IsNameSort.HasValue)
            {
                collectionView.CustomSort = null;
                return;
            }

            collectionView.CustomSort = this;
        }


        /// <summary>
        /// Matches the fixed portfolio ids exposed as _MyPortfolioID and _MyPortfolioID_Chs by the
        /// stock, future and option trade view models and by
        /// AgreeMarginGeneralSourceApplyViewModel. UpdateOrderCollectionByPortfolioList uses it to
        /// keep those portfolios out of the list.
        /// </summary>
        private bool IsMyStockPortfolio(PortfolioViewModel portfolio)
        {
            return portfolio != null && portfolio.PortfolioId == TradeStockComprehensiveViewModel._MyPortfolioID || portfolio.PortfolioId == FutureTradeComprehensiveViewModel._MyPortfolioID
                 || portfolio.PortfolioId == OptionTradeComprehensiveViewModel._MyPortfolioID

                  || portfolio.PortfolioId == TradeStockComprehensiveViewModel._MyPortfolioID_Chs || portfolio.PortfolioId == FutureTradeComprehensiveViewModel._MyPortfolioID_Chs
                 || portfolio.PortfolioId == OptionTradeComprehensiveViewModel._MyPortfolioID_Chs

                  || portfolio.PortfolioId == SecuritiesLending.AgreeMarginGeneralSourceApplyViewModel._MyPortfolioID;

        }
        /// <summary>
        /// Uses whichever flag holds a value, checking the time flag first. Example: with
        /// IsTimeSort false, A created at 09:00 and B at 10:00, B.CompareTo(A) is positive, so B
        /// sorts before A. PortfolioId uses string.CompareTo, which is culture-aware. With neither
        /// flag set every pair compares equal.
        /// </summary>
        public int Compare(object x, object y)
        {
            var vmX = x as PortfolioOrderViewModel;
            var vmY = y as PortfolioOrderViewModel;

            if (IsTimeSort.HasValue)
            {
                return IsTimeSort.Value ? vmX.Portfolio.CreateTime.CompareTo(vmY.Portfolio.CreateTime) : vmY.Portfolio.CreateTime.CompareTo(vmX.Portfolio.CreateTime);
            }
            else if (IsNameSort.HasValue)
            {
                return IsNameSort.Value ? vmX.Portfolio.PortfolioId.CompareTo(vmY.Portfolio.PortfolioId) : vmY.Portfolio.PortfolioId.CompareTo(vmX.Portfolio.PortfolioId);
            }
            return 0;
        }

        /// <summary>
        /// Stored so this object holds the delegate it registered, and so the null check in
        /// LoadPortfolios registers it only once.
        /// </summary>
        private EventHandler _PortfolioRefreshedHandler;
        /// <summary>
        /// The list returned by RefreshPortfolios. PortfolioRefreshedHandler re-syncs from this
        /// same instance rather than fetching a new list.
        /// </summary>
        private ObservableCollection<PortfolioViewModel> _PortfolioList;
        private void PortfolioRefreshedHandler(object sender, EventArgs arg)
        {
            UpdateOrderCollectionByPortfolioList(_PortfolioList);
        }

        /// <summary>
        /// Merges a portfolio list into OrdersCollection in place, creating the collection if
        /// needed. Existing wrappers, matched by reference to their portfolio, are kept, so their
        /// IsSelected and any CurrentOrder or ViewingPortfolio reference survive a refresh. New
        /// portfolios are wrapped and appended. Wrappers whose portfolio left the list are removed,
        /// and a null or empty list clears everything.
        /// </summary>
        private void UpdateOrderCollectionByPortfolioList(ObservableCollection<PortfolioViewModel> portfolioList)
        {
            if (OrdersCollection == null)
            {
                OrdersCollection = new ObservableCollection<PortfolioOrderViewModel>();
            }

            if (portfolioList == null || portfolioList.Count == 0)
            {
                OrdersCollection.Clear();
            }
            else
            {
                foreach (var item in portfolioList)
                {
                    if (!IsMyStockPortfolio(item))
                    {
                        var existOne = OrdersCollection.FirstOrDefault(x => x.Portfolio == item);
                        if (existOne != null)
                        {
                            if (existOne.Portfolio.PortfolioType == PortfolioCommon.HYPortfolio_TYPE)
                            {
                                // A kept HY wrapper gets IsSpecificAmt re-derived from its
                                // portfolio's current import type after every refresh.
                                existOne.Parameter.IsSpecificAmt = existOne.Portfolio.ImporType == PortfolioImportType.ImportFromSpecificAmtFile;
                            }
                        }
                        else
                        {
                            var newone = new PortfolioOrderViewModel(item);
                            OrdersCollection.Add(newone);
                            // The portfolio requested by the constructor opens in the viewer the
                            // first time it appears. Clearing the id afterwards stops later
                            // refreshes from reopening it.
                            if (item.PortfolioId == _InitViewPortfolioID)
                            {
                                _InitViewPortfolioID = string.Empty;
                                PortfolioViewCommand.Execute(newone);
                            }
                        }
                    }
                }
                // Removes wrappers whose portfolio is no longer contained in the list. Wrappers
                // for excluded portfolios are never created above, so they are not left behind
                // here.
                OrdersCollection.RemoveAll(x => !portfolioList.Contains(x.Portfolio));
            }
            if (!IsFirstLoading)
            {
                IsPortfolioListEmpty = OrdersCollection.Count == 0;
            }
        }

        /// <summary>
        /// Loads only multi-strategy and HY lists; for other types OrdersCollection stays null. It
        /// registers the refresh handler once and fetches the list, passing this instance to the
        /// adapter. It then builds a fresh collection, fills it, and installs the id filter and
        /// current sort on its default view.
        /// </summary>
        private void LoadPortfolios()
        {
            if (PortfolioType == PortfolioCommon.MultiStrategyAlgoID || PortfolioType == PortfolioCommon.HYPortfolio_TYPE)
            {
                if (_PortfolioRefreshedHandler == null)
                {
                    _PortfolioRefreshedHandler = PortfolioRefreshedHandler;
                    CATSAdapter.CATSPortfolioListAdapter.RegisterWeakRefreshEvent(_PortfolioRefreshedHandler);
                }
                _PortfolioList = CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolios(PortfolioType, this);


                OrdersCollection = new ObservableCollection<PortfolioOrderViewModel>();
                UpdateOrderCollectionByPortfolioList(_PortfolioList);

                var collectionView = CollectionViewSource.GetDefaultView(OrdersCollection) as ListCollectionView;
                collectionView.Filter = (item) =>
                {
                    var order = item as PortfolioOrderViewModel;
                    return string.IsNullOrEmpty(FilterString) || order.Portfolio.PortfolioId.Contains(FilterString);
                };
                UpdateSort();
            }
        }

        /// <summary>
        /// Id of the portfolio to open automatically once it shows up in the list. It is cleared
        /// after first use.
        /// </summary>
        private string _InitViewPortfolioID = string.Empty;
        public PortfolioOrderViewModel _CurrentOrder = null;
        /// <summary>
        /// Switches the order being parameterised, detaching the NumCopies handler from the old
        /// order and attaching one to the new. ExtendParameter takes precedence over Parameter in
        /// both steps, so detach and attach always pair up. An extended order receives the
        /// ParamViewModel of a freshly built PortfolioExtendParamSaveViewModel every time it
        /// becomes current. A plain order is initialised, and unless it is specific-amount it is
        /// tracked and recalculated.
        /// </summary>
        public PortfolioOrderViewModel CurrentOrder
        {
            get => _CurrentOrder;
            set
            {
                if (_CurrentOrder != value)
                {
                    if (_CurrentOrder != null && _CurrentOrder.ExtendParameter != null)
                    {
                        _CurrentOrder.ExtendParameter.PropertyChanged -= ExtendParameter_PropertyChanged;
                    }
                    else if (_CurrentOrder != null && _CurrentOrder.Parameter != null)
                    {
                        _CurrentOrder.Parameter.PropertyChanged -= Parameter_PropertyChanged;
                    }
                    _CurrentOrder = value;
                    if (_CurrentOrder != null && _CurrentOrder.ExtendParameter != null)
                    {
                        var vm = new PortfolioExtendParamSaveViewModel(false, string.Empty);
                        _CurrentOrder.ExtendParameter.Param = vm.ParamViewModel;
                        _CurrentOrder.ExtendParameter.PropertyChanged += ExtendParameter_PropertyChanged;
                        _CurrentOrder.ReCalculateBuySellReferenceAmountInfo();
                    }
                    else if (_CurrentOrder != null && _CurrentOrder.Parameter != null)
                    {
                        _CurrentOrder.Parameter.Initialize();
                        if (!_CurrentOrder.Parameter.IsSpecificAmt)
                        {
                            _CurrentOrder.Parameter.PropertyChanged += Parameter_PropertyChanged;
                            _CurrentOrder.ReCalculateBuySellReferenceAmountInfo();
                            // The lambda reads _CurrentOrder when it fires. It recalculates
                            // whichever order is current at that time and does nothing when none
                            // is.
                            _CurrentOrder.Parameter.AccountSelectionChanged += (o, e) => { _CurrentOrder?.ReCalculateBuySellReferenceAmountInfo(); };
                        }
                    }
                    OnPropertyChanged(nameof(CurrentOrder));
                }
            }
        }

        /// <summary>
        /// Only a NumCopies change triggers the recalculation; every other property change is
        /// ignored. Handlers move with CurrentOrder, so the sender is expected to belong to it.
        /// </summary>
        private void Parameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PortfolioOrderParameterViewModelEx.NumCopies))
            {
                CurrentOrder.DoCalculateBuySellReferenceAmountInfo();
            }
        }

        private void ExtendParameter_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PortfolioExtendOrderParameterViewModel.NumCopies))
            {
                CurrentOrder.DoCalculateBuySellReferenceAmountInfo();
            }
        }

        public PortfolioOrderViewModel _ViewingPortfolio = null;
        public PortfolioOrderViewModel ViewingPortfolio
        {
            get => _ViewingPortfolio;
            set
            {
                if (_ViewingPortfolio != value)
                {
                    _ViewingPortfolio = value;
                    OnPropertyChanged(nameof(ViewingPortfolio));
                }
            }
        }

        public PortfolioOrderViewModel _ViewingPositionAvailable = null;
        public PortfolioOrderViewModel ViewingPositionAvailable
        {
            get => _ViewingPositionAvailable;
            set
            {
                if (_ViewingPositionAvailable != value)
                {
                    _ViewingPositionAvailable = value;
                    OnPropertyChanged(nameof(ViewingPositionAvailable));
                }
            }
        }

        private ICommand _OrderCommand;
        /// <summary>
        /// Only composite-trade parameters are checked; every other strategy passes. NumCopies must
        /// be positive. The execute gap must be at least autoCancel × (replace + 1): with
        /// auto-cancel 10 and 2 replacements the gap must be at least 30, so 25 is rejected. These
        /// fields must hold integer text, because int.Parse throws otherwise.
        /// </summary>
        private bool CheckExtendParamInputComplete(PortfolioExtendOrderParameterViewModel parameter)
        {
            if (parameter.Param.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade)
            {
                var numCopies = int.Parse(parameter.NumCopies);
                if (numCopies <= 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_OrderLotSizeShouldBeGreaterThan0"), true);
                    return false;
                }

                var gapSec = int.Parse(parameter.Param.CompositeParam.ExecuteGapSeconds);
                var replaceNum = int.Parse(parameter.Param.CompositeParam.NumReplace);
                var autoCancelSec = int.Parse(parameter.Param.CompositeParam.AutoCancelSec);
                if (gapSec < autoCancelSec * (replaceNum + 1))
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_SingleRoundSingleInterval") + "（{0}）" + ResourcesHelper.GetResource("Res_ItShouldBeTheMaximumNumberOfWithdrawalAndCompensation") + "（{1}）+1 * " + ResourcesHelper.GetResource("Res_TimeOfAutomaticCancellation") + "({2})", parameter.Param.CompositeParam.ExecuteGapSeconds, parameter.Param.CompositeParam.NumReplace, parameter.Param.CompositeParam.AutoCancelSec), true);
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Starts a saved portfolio. A plain parameter uses AvailableDoStartPortfolio for
        /// by-available-quantity orders placed through that flow, and NewDoStartPortfolio for
        /// everything else. An extended parameter must be valid and pass
        /// CheckExtendParamInputComplete, or nothing happens and the view stays open. CanExecute
        /// demands a non-local order with a selected account, or a valid extended parameter.
        /// </summary>
        public ICommand OrderCommand
        {
            get
            {
                if (_OrderCommand == null)
                {
                    _OrderCommand = new Common.RelayCommand((o) =>
                    {
                        if (o == null)
                        {
                            return;
                        }
                        PortfolioOrderViewModel order = o as PortfolioOrderViewModel;
                        if (order == null)
                        {
                            return;
                        }
                        if (!order.Portfolio.IsLocalPortfolio)
                        {
                            if (order.Parameter != null)
                            {
                                if (order.Portfolio.ImporType == PortfolioImportType.ImportByAvailableQuantity && order.Portfolio.IsPlaceOrder == true)
                                {
                                    AvailableDoStartPortfolio(order);
                                }
                                else
                                {
                                    CATSHYPortfolioAdapter.NewDoStartPortfolio(order.Portfolio.PortfolioId, order.Parameter, (ret, msg) =>
                                    {
                                        if (!ret)
                                        {
                                            Application.Current.Dispatcher.BeginInvoke(() =>
                                            {
                                                MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                            });
                                        }
                                    });
                                }
                                // The view closes right after the start request is issued, without
                                // waiting for its callback. A failure therefore surfaces later as
                                // a message box, queued on the dispatcher.
                                this.CloseCommand.Execute(null);
                            }
                            else if (order.ExtendParameter != null && order.ExtendParameter.IsValid
                                && CheckExtendParamInputComplete(order.ExtendParameter))
                            {
                                CATSHYExtendPortfolioAdapter.DoStartPortfolio(order.Portfolio.PortfolioId, order.ExtendParameter.Param, order.ExtendParameter.NumCopies, false, (ret, msg) =>
                                {
                                    if (!ret)
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                    }
                                });
                                this.CloseCommand.Execute(null);
                            }
                        }
                    }, (param) =>
                    {
                        if (param == null)
                        {
                            return false;
                        }
                        var o = param as PortfolioOrderViewModel;
                        if (o == null || o.Portfolio.IsLocalPortfolio)
                        {
                            return false;
                        }
                        else if (o.Parameter != null)
                        {
                            return o.Parameter.SelectedAccount != null;
                        }
                        else
                        {
                            return o.ExtendParameter != null && o.ExtendParameter.IsValid;
                        }
                    });
                }
                return _OrderCommand;
            }
        }

        /// <summary>
        /// Remove Command
        /// </summary>
        private ICommand _RemoveCommand;
        /// <summary>
        /// After a Yes on the confirmation, which names PortfolioName, removes one portfolio
        /// through the adapter. It then refreshes that portfolio type's list whatever the removal
        /// result.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new Common.RelayCommand((o) =>
                    {
                        if (o is PortfolioOrderViewModel order)
                        {
                            if (order.Portfolio != null)
                            {
                                if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteTheCombination") + "[{0}]" + ResourcesHelper.GetResource("Res_DoYou", WordsType.SENTENCE), order.Portfolio.PortfolioName), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                                {
                                    CATSAdapter.CATSPortfolioListAdapter.RemovePortfolio(order.Portfolio, (ret1) =>
                                    {
                                        CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolios(order.Portfolio.PortfolioType);
                                    });
                                }
                            }
                        }
                    });
                }
                return _RemoveCommand;
            }
        }

        ICommand _RemoveSelectedCommand;
        /// <summary>
        /// Guards _ToBeDeleteOrders, which RemoveSelectedCommand fills and the removal callbacks
        /// shrink.
        /// </summary>
        object _Mutext = new object();
        IList<PortfolioOrderViewModel> _ToBeDeleteOrders = new List<PortfolioOrderViewModel>();
        /// <summary>
        /// Removes pending portfolios one at a time: each removal callback drops the finished item
        /// and calls this again, so the next removal starts only after the previous one reports
        /// back. Example with A, B, C: A is removed and 2 remain, then B, then C. At zero the list
        /// is refreshed once, and the final call clears IsDeleting. Items are dropped whatever the
        /// removal result.
        /// </summary>
        private void DeleteOrders()
        {
            if (_ToBeDeleteOrders.Count > 0)
            {
                IsDeleting = true;
                var firstOrder = _ToBeDeleteOrders[0];
                CATSAdapter.CATSPortfolioListAdapter.RemovePortfolio(firstOrder.Portfolio, (ret1) =>
                {
                    lock (_Mutext)
                    {
                        _ToBeDeleteOrders.Remove(firstOrder);
                        if (_ToBeDeleteOrders.Count == 0)
                        {
                            CATSAdapter.CATSPortfolioListAdapter.RefreshPortfolios(firstOrder.Portfolio.PortfolioType);
                        }
                    }
                    DeleteOrders();
                });
            }
            else
            {
                IsDeleting = false;
            }
        }

        /// <summary>
        /// After confirmation, snapshots the checked orders under the lock and only then leaves
        /// edit mode. This order matters because leaving edit mode clears IsSelected on every row.
        /// The snapshot is then handed to the sequential DeleteOrders chain.
        /// </summary>
        public ICommand RemoveSelectedCommand
        {
            get
            {
                if (_RemoveSelectedCommand == null)
                {
                    _RemoveSelectedCommand = new Common.RelayCommand((o) =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ConfirmToCancelSelectedCombination"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                        {
                            lock (_Mutext)
                            {
                                _ToBeDeleteOrders.Clear();
                                foreach (var order in OrdersCollection)
                                {
                                    if (order.IsSelected)
                                    {
                                        _ToBeDeleteOrders.Add(order);
                                    }
                                }
                            }
                            IsEditingPortfolio = false;
                            DeleteOrders();
                        }
                    });
                }
                return _RemoveSelectedCommand;
            }
        }

        #region Default Param

        /// <summary>
        /// Fills an extended parameter set from saved defaults, choosing the normal or replace set
        /// by isForReplace. The strategy type is read after the default index is applied, so the
        /// branch sees the loaded strategy. Only composite and algo strategies receive
        /// sub-parameters, and a null argument is ignored.
        /// </summary>
        static void LoadDefaultExtendParam(PortfolioExtendParamViewModel extendParam, bool isForReplace)
        {
            if(extendParam==null)
            {
                return;
            }
            extendParam.UseSpCash = PortfolioExtendParamSaveViewModel.LoadDefaultUseSpcash(isForReplace);
            extendParam.CheckedHedgeFlag = PortfolioExtendParamSaveViewModel.LoadDefaultCheckedHedgeFlag(isForReplace);
            extendParam.SelectedStrategyIndex = PortfolioExtendParamSaveViewModel.LoadDefaultSelectedStrategyIndex(isForReplace);
            if (extendParam.SelectedStrategyType == PortfolioExtendParamViewModel._CompositeTrade)
            {
                PortfolioExtendParamSaveViewModel.LoadDefaultCompositeParam(extendParam.CompositeParam,isForReplace);
            }
            else if (extendParam.SelectedStrategyType == PortfolioExtendParamViewModel._AlgoTrade)
            {
                PortfolioExtendParamSaveViewModel.LoadDefaultAlgoParam(extendParam.AlgoParam, isForReplace);
            }
        }

        private static ICommand _LoadDefaultExtendParamCommand;
        /// <summary>
        /// Static command that expects a PortfolioExtendOrderParameterViewModel and loads the
        /// normal defaults into its Param; any other parameter is ignored.
        /// </summary>
        public static ICommand LoadDefaultExtendParamCommand
        {
            get
            {
                if (_LoadDefaultExtendParamCommand == null)
                {
                    _LoadDefaultExtendParamCommand = new Common.RelayCommand((param) =>
                    {
                        var order = param as PortfolioExtendOrderParameterViewModel;
                        if (order == null)
                        {
                            return;
                        }
                        LoadDefaultExtendParam(order.Param,false);
                    });
                }
                return _LoadDefaultExtendParamCommand;
            }
        }


        private static ICommand _LoadDefaultExtendReplaceParamCommand;
        /// <summary>
        /// Same as LoadDefaultExtendParamCommand but loads the replace defaults, isForReplace true,
        /// into the given parameter's Param.
        /// </summary>
        public static ICommand LoadDefaultExtendReplaceParamCommand
        {
            get
            {
                if (_LoadDefaultExtendReplaceParamCommand == null)
                {
                    _LoadDefaultExtendReplaceParamCommand = new Common.RelayCommand((param) =>
                    {
                        var order = param as PortfolioExtendOrderParameterViewModel;
                        if (order == null)
                        {
                            return;
                        }
                        LoadDefaultExtendParam(order.Param, true);
                    });
                }
                return _LoadDefaultExtendReplaceParamCommand;
            }
        }

        #endregion



        private string _PortfolioType = string.Empty;
        /// <summary>
        /// Only records the type and the portfolio id to open first, and builds the import menu.
        /// Loading waits for OnFirstLoad.
        /// </summary>
        public PortfolioOrderCollection(string portfolioType, string initViewPortfolioID)
        {
            PortfolioType = portfolioType;
            _InitViewPortfolioID = initViewPortfolioID;
            ImportTextList = new string[] { _ImportFile, _ImportAccountPosition, _ImportAccountZeroPosition, _ImportPositionAvailable };
        }
        #endregion

        #region Import

        /// <summary>
        /// Imports a multi-strategy CSV into the given portfolio, all or nothing. More than 2000
        /// lines are refused. Each line holds account type, account, symbol, quantity, side, buy
        /// price, sell price and an optional remark. Components are added only when no line
        /// produced an error and every row passes the validator. Otherwise the errors or the
        /// invalid rows are shown and false is returned.
        /// </summary>
        private bool ParseFileContentToPortfolio_Multi(string fileName, PortfolioViewModel portfolioVm)
        {
            try
            {
                using (WCATSCS.Utils.CSVFile.CSVReader reader = new WCATSCS.Utils.CSVFile.CSVReader(fileName, ','))
                {
                    var lines = reader.Lines().ToList();
                    if (lines.Count > 2000)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheImportedListDataDoesNotMeetTheRequirementsMoreThan2000Entries"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }

                    List<PortfolioExtendComponetViewModel> oks = new List<PortfolioExtendComponetViewModel>();
                    List<PortfolioExtendComponetViewModel> invalideLines = new List<PortfolioExtendComponetViewModel>();
                    List<string> errMsgs = new List<string>();
                    HashSet<string> existSymbols = new HashSet<string>();
                    foreach (var tokens in lines)
                    {
                        // A wrong column count ends parsing at that line (break), and its message
                        // carries no line number. Every other problem skips just its own line
                        // (continue), so all such problems are collected.
                        if (tokens.Length != 7 && tokens.Length != 8)
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheNumberOfColumnsDoesNotMeetTheRequirementsTheContentsOfThe")));
                            break;
                        }
                        PortfolioExtendComponetViewModel comp = new PortfolioExtendComponetViewModel();
                        comp.AccountType = tokens[0].Trim();
                        comp.Account = tokens[1].Trim();

                        try
                        {
                            // An ArgumentException from padding or exchange resolution is reported
                            // as that line's symbol error.
                            comp.Symbol = WHelper.AppendExchange(WHelper.PadSymbol(tokens[2].Trim()), true, true);
                        }
                        catch (ArgumentException)
                        {
                            // IndexOf finds this exact token array by reference, giving a 1-based
                            // line number; the first line of the file is 1.
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_LineSubjectCode") + "{1}" + ResourcesHelper.GetResource("Res_UnclearPleaseSpecifyTheMarket"), lines.IndexOf(tokens) + 1, tokens[2]));
                            continue;
                        }

                        comp.Qty = tokens[3].Trim();
                        comp.TradeSide = tokens[4].Trim();
                        comp.BuyPrice = tokens[5].Trim();
                        comp.SellPrice = tokens[6].Trim();
                        comp.Remark = tokens.Length > 7 ? tokens[7].Trim() : string.Empty;


                        var account = WCATSWPF.CATSAdapter.CATSAccountInfoAdapter.GetModelAccount(comp.Account, comp.AccountType);

                        if (account == null)
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，账户或账户类型有误", lines.IndexOf(tokens) + 1, comp.Account));
                            continue;
                        }

                        // The account-class checks are separate ifs, not else-ifs, so an account
                        // type matching more than one class must satisfy every matching side list.
                        if (CATSBizBase.IsSWAPAcct(comp.AccountType))
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，暂不支持SWAP账户类型", lines.IndexOf(tokens) + 1, comp.AccountType));
                            continue;
                        }

                        if (CATSBizBase.IsCreditAcct(comp.AccountType))
                        {
                            if (!(new List<string> { "A", "C", "1", "B", "D", "2" }.Contains(comp.TradeSide)))
                            {
                                errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，" + ResourcesHelper.GetResource("Res_TradeDirectionIsWrong") + "{1}", lines.IndexOf(tokens) + 1, comp.TradeSide));
                                continue;
                            }
                        }

                        if (CATSBizBase.IsEQDAcct(comp.AccountType))
                        {
                            if (!(new List<string> { "1", "2", "E30", "E40" }.Contains(comp.TradeSide)))
                            {
                                errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，" + ResourcesHelper.GetResource("Res_TradeDirectionIsWrong") + "{1}", lines.IndexOf(tokens) + 1, comp.TradeSide));
                                continue;
                            }
                        }

                        if (CATSBizBase.IsFutureAcct(comp.AccountType))
                        {
                            if (!(new List<string> { "FA", "FB", "FC", "FD", "FG", "FH" }.Contains(comp.TradeSide)))
                            {
                                errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，" + ResourcesHelper.GetResource("Res_TradeDirectionIsWrong") + "{1}", lines.IndexOf(tokens) + 1, comp.TradeSide));
                                continue;
                            }
                        }


                        if (CATSBizBase.IsStockAcct(comp.AccountType))
                        {
                            if (!(new List<string> { "1", "2" }.Contains(comp.TradeSide)))
                            {
                                errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，" + ResourcesHelper.GetResource("Res_TradeDirectionIsWrong") + "{1}", lines.IndexOf(tokens) + 1, comp.TradeSide));
                                continue;
                            }
                        }

                        if (CATSBizBase.IsOptionAcct(comp.AccountType))
                        {
                            if (!(new List<string> { "FA", "FB", "FC", "FD" }.Contains(comp.TradeSide)))
                            {
                                errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}行，" + ResourcesHelper.GetResource("Res_TradeDirectionIsWrong") + "{1}", lines.IndexOf(tokens) + 1, comp.TradeSide));
                                continue;
                            }
                        }

                        // A duplicate means the same account type, account, symbol and side. The
                        // same symbol in one account with a different side is allowed.
                        string key = string.Format("{0}_{1}_{2}_{3}", comp.AccountType, comp.Account, comp.Symbol, comp.TradeSide);

                        // A repeated key is recorded as an error and the row is not added to oks,
                        // which blocks the whole import.
                        if (existSymbols.Contains(key))
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_TheLineHasADuplicateWithThePreviousLineAccountNumber") + "({1})，" + ResourcesHelper.GetResource("Res_Underlying") + "({2})。", lines.IndexOf(tokens) + 1, comp.Account, tokens[2]));
                        }
                        else
                        {
                            existSymbols.Add(key);
                            // IsRepetitionComponent compares against components already in the
                            // target portfolio. This matters when importing into the viewed local
                            // portfolio.
                            if (portfolioVm.Componets.Any(x => x.IsRepetitionComponent(comp)))
                            {
                                errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheFirst") + "{0}" + ResourcesHelper.GetResource("Res_LineSameAccountNumber") + "({1})、" + ResourcesHelper.GetResource("Res_Underlying") + "({2})" + ResourcesHelper.GetResource("Res_LinesWithTransactionDirectionAlreadyExistInThePortfolio"), lines.IndexOf(tokens) + 1, comp.Account, tokens[2]));
                                continue;
                            }
                            else
                            {
                                oks.Add(comp);
                                // Rows that fail the validator still go into oks, so the dialog
                                // below can list them together with the valid rows.
                                if (!MultiStrategyPortfolioElementValidator.IsValide(comp))
                                {
                                    invalideLines.Add(comp);
                                }
                            }
                        }
                    }

                    if (errMsgs.Count == 0 && invalideLines.Count == 0)
                    {
                        foreach (var ok in oks)
                        {
                            portfolioVm.AddComponet(ok);
                        }
                        return true;
                    }
                    else if (errMsgs.Count > 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ErrorInImportingDataDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errMsgs)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (invalideLines.Count > 0)
                    {
                        // Reached only when there are no errors but some rows are invalid. The
                        // dialog receives every parsed row plus the invalid count, and it scrolls
                        // to the first invalid row once loaded. The method still returns false
                        // afterwards.
                        MulitiStrategyCSVInvalideViewModel window = new MulitiStrategyCSVInvalideViewModel(oks);
                        window.InvalideCount = invalideLines.Count;
                        var win = new DefaultWindow
                        {
                            Title = ResourcesHelper.GetResource("Res_TheCombinationContentOfTheFileIsWrong") + System.IO.Path.GetFileName(fileName) + "）",
                            ShowInTaskbar = false,
                            ResizeMode = ResizeMode.NoResize,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = System.Windows.Application.Current.MainWindow,
                            Width = 660,
                            Height = 658,
                            Content = window,
                            ContentTemplate = (DataTemplate)(Application.Current.Resources["_MultiCSVInvalideLinesShow"])
                        };
                        window.RequestClose += (a, b) =>
                        {
                            win.Close();
                        };
                        win.Loaded += (o, e) =>
                        {
                            var d = Common.WPFHelper.FindElement<FrameworkElement>(win, "_datagrid") as DataGrid;
                            if (d != null)
                            {
                                d.ScrollIntoView(invalideLines[0]);
                            }
                        };
                        win.ShowDialog();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from reading the file, is shown with its message
                // and leads to false.
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToImportFilePleaseTryAgainLater") + "\n{0}", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }



        /// <summary>
        /// Parses a six-column HY CSV into a new portfolio whose id and name are the file name
        /// without extension, with the import type stamped in Remark. Column 0 is the symbol, 2 an
        /// integer quantity, 3 and 4 the buy and sell prices, and 5 the remark. Every line is
        /// checked, and any error rejects the whole file and returns null.
        /// </summary>
        private PortfolioViewModel ParseFileContentToPortfolio(string fileName, PortfolioImportType imtype)
        {
            try
            {
                using (WCATSCS.Utils.CSVFile.CSVReader reader = new WCATSCS.Utils.CSVFile.CSVReader(fileName, ','))
                {
                    List<string> errMsgs = new List<string>();

                    fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    PortfolioViewModel portfolioVm = new PortfolioViewModel()
                    {
                        PortfolioType = PortfolioCommon.HYPortfolio_TYPE,
                        PortfolioId = fileName,
                        PortfolioName = fileName,
                        ExtraParam = string.Empty,
                        Remark = "ImportType_" + ((int)imtype).ToString(),
                    };
                    HashSet<string> existSymbols = new HashSet<string>();

                    // A return inside ForEach only skips the current line, so all errors are
                    // gathered before the decision below.
                    reader.Lines().ToList().ForEach(tokens =>
                    {
                        if (tokens.Length != 6)
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheNumberOfDataFieldsDoesNotMeetTheRequirements") + "{0}", string.Join(",", tokens)));
                            return;
                        }
                        string symbol = WHelper.PadSymbol(tokens[0]);
                        // Duplicates are detected on the padded symbol before the exchange is
                        // appended. The symbol is recorded even when later checks on its line
                        // fail.
                        if (existSymbols.Contains(symbol))
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_DuplicateCodeFound") + "{0}", symbol));
                            return;
                        }
                        existSymbols.Add(symbol);
                        string fullSymbol = WHelper.AppendExchange(symbol, false, true);
                        // A full symbol without a dot means AppendExchange could not attach an
                        // exchange suffix.
                        if (!fullSymbol.Contains("."))
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_ThereIsNoExchangeInformationOfThisCode") + "{0}", symbol));
                            return;
                        }
                        else if (!tokens[2].IsInt())
                        {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingQuantityMustBeAnInteger") + "{1}", symbol, tokens[2]));
                            return;
                        }
                        else if (!tokens[3].IsDouble())
                        {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingPriceIsEmptyOrInvalid") + "{1}", symbol, tokens[3]));
                            return;
                        }
                        else if (!tokens[4].IsDouble())
                        {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingPriceIsEmptyOrInvalid") + "{1}", symbol, tokens[4]));
                            return;
                        }

                        portfolioVm.AddComponet(new PortfolioComponetViewModel()
                        {
                            Symbol = fullSymbol,
                            Qty = tokens[2],
                            BuyPrice = tokens[3],
                            SellPrice = tokens[4],
                            Remark = tokens[5]
                        });
                    });
                    if (errMsgs.Count > 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ErrorInImportingDataTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errMsgs)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        return portfolioVm;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToImportFilePleaseTryAgainLater_DaoRuWenJianShiBaiQingShaoHouZhongShi") + "\n({0})", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }

        /// <summary>
        /// Same file format and rules as ParseFileContentToPortfolio. It differs only in building
        /// an AvalOrderPortfolioViewModel, which the by-available-quantity view expects.
        /// </summary>
        private AvalOrderPortfolioViewModel ParseFileContentToAvalPortfolio(string fileName, PortfolioImportType imtype)
        {
            try
            {
                using (WCATSCS.Utils.CSVFile.CSVReader reader = new WCATSCS.Utils.CSVFile.CSVReader(fileName, ','))
                {
                    List<string> errMsgs = new List<string>();

                    fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                    var portfolioVm = new AvalOrderPortfolioViewModel()
                    {
                        PortfolioType = PortfolioCommon.HYPortfolio_TYPE,
                        PortfolioId = fileName,
                        PortfolioName = fileName,
                        ExtraParam = string.Empty,
                        Remark = "ImportType_" + ((int)imtype).ToString(),
                    };
                    HashSet<string> existSymbols = new HashSet<string>();

                    reader.Lines().ToList().ForEach(tokens =>
                    {
                        if (tokens.Length != 6)
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_TheNumberOfDataFieldsDoesNotMeetTheRequirements") + "{0}", string.Join(",", tokens)));
                            return;
                        }
                        string symbol = WHelper.PadSymbol(tokens[0]);
                        if (existSymbols.Contains(symbol))
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_DuplicateCodeFound") + "{0}", symbol));
                            return;
                        }
                        existSymbols.Add(symbol);
                        string fullSymbol = WHelper.AppendExchange(symbol, false, true);
                        if (!fullSymbol.Contains("."))
                        {
                            errMsgs.Add(string.Format(ResourcesHelper.GetResource("Res_ThereIsNoExchangeInformationOfThisCode") + "{0}", symbol));
                            return;
                        }
                        else if (!tokens[2].IsInt())
                        {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingQuantityMustBeAnInteger") + "{1}", symbol, tokens[2]));
                            return;
                        }
                        else if (!tokens[3].IsDouble())
                        {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingPriceIsEmptyOrInvalid") + "{1}", symbol, tokens[3]));
                            return;
                        }
                        else if (!tokens[4].IsDouble())
                        {
                            errMsgs.Add(string.Format("{0}" + ResourcesHelper.GetResource("Res_TheCorrespondingPriceIsEmptyOrInvalid") + "{1}", symbol, tokens[4]));
                            return;
                        }

                        portfolioVm.AddComponet(new PortfolioComponetViewModel()
                        {
                            Symbol = fullSymbol,
                            Qty = tokens[2],
                            BuyPrice = tokens[3],
                            SellPrice = tokens[4],
                            Remark = tokens[5]
                        });
                    });
                    if (errMsgs.Count > 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_ErrorInImportingDataTheDetailsAreAsFollows") + "\r\n{0}", string.Join("\r\n", errMsgs)), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        return portfolioVm;
                    }
                }
            }
            catch (Exception e)
            {
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToImportFilePleaseTryAgainLater_DaoRuWenJianShiBaiQingShaoHouZhongShi") + "\n({0})", e.Message), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return null;
        }

        /// <summary>
        /// Picks a CSV whose file name becomes the portfolio id. When a portfolio is being viewed,
        /// the import goes into it only if it is a local multi-strategy portfolio, which is renamed
        /// first; otherwise nothing happens. With nothing viewed, a new local portfolio is created.
        /// On success a new wrapper is opened, and because it differs from ViewingPortfolio the
        /// toggle always opens it.
        /// </summary>
        private void ImportFromCsvFile_MultiPortfolio()
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string portfolioID = System.IO.Path.GetFileNameWithoutExtension(dlg.FileName);
                PortfolioViewModel portfolio = null;
                if (ViewingPortfolio != null)
                {
                    portfolio = ViewingPortfolio.Portfolio;
                    if (portfolio.PortfolioType != PortfolioCommon.MultiStrategyAlgoID || !portfolio.IsLocalPortfolio)
                    {
                        return;
                    }
                    portfolio.PortfolioId = portfolioID;
                    portfolio.PortfolioName = portfolioID;
                }
                else
                {
                    portfolio = new PortfolioViewModel()
                    {
                        PortfolioType = PortfolioCommon.MultiStrategyAlgoID,
                        PortfolioId = portfolioID,
                        PortfolioName = portfolioID,
                        ExtraParam = string.Empty,
                        Remark = string.Empty,
                        IsLocalPortfolio = true,
                    };
                }
                var ret = ParseFileContentToPortfolio_Multi(dlg.FileName, portfolio);
                if (ret && portfolio != null)
                {
                    var order = new PortfolioOrderViewModel(portfolio) { IsAmountPortfolio = false };
                    PortfolioViewCommand.Execute(order);
                }
            }
        }

        /// <summary>
        /// Maps a commodity type to a bucket: IF, CF and TF give "2", SO gives "3", any other
        /// non-empty type gives "1", and null or empty gives an empty string.
        /// </summary>
        private string GetMyOwnCommodityType(string commodityType)
        {
            if (string.IsNullOrEmpty(commodityType))
            {
                return string.Empty;
            }

            if (commodityType == CATSBizBase.COM_TYPE_IF || commodityType == CATSBizBase.COM_TYPE_CF || commodityType == CATSBizBase.COM_TYPE_TF)
            {
                return "2";
            }
            if (commodityType == CATSBizBase.COM_TYPE_SO)
            {
                return "3";
            }
            return "1";
        }
        /// <summary>
        /// Returns false as soon as two known components fall in different buckets. For example, a
        /// stock bucketed "1" followed by an IF future bucketed "2" returns false. Symbols without
        /// commodity data are skipped, and null input counts as consistent.
        /// </summary>
        private bool CheckPortfolioComponent(IEnumerable<IPortfolioComponet> components)
        {
            if (components == null)
            {
                return true;
            }

            var myownCommodityType = string.Empty;
            foreach (var item in components)
            {
                var commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(item.Symbol);
                if (commodity != null)
                {
                    if (string.IsNullOrEmpty(myownCommodityType))
                    {
                        myownCommodityType = GetMyOwnCommodityType(commodity.m_strCommodityType);
                    }
                    else if (myownCommodityType != GetMyOwnCommodityType(commodity.m_strCommodityType))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Imports an HY CSV as a local portfolio and opens it in the viewer. Mixed commodity
        /// buckets prompt a Yes/No: No aborts and Yes keeps the file as is. IsAmountPortfolio is
        /// true only for the specific-amount import. NA returns before any dialog.
        /// </summary>
        private void ImportFromCsvFile_HYPortfolio(PortfolioImportType imtype)
        {
            if (imtype == PortfolioImportType.NA)
            {
                return;
            }
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                PortfolioViewModel portfolio = ParseFileContentToPortfolio(dlg.FileName, imtype);
                if (portfolio != null)
                {
                    if (!CheckPortfolioComponent(portfolio.Componets))
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    portfolio.IsLocalPortfolio = true;
                    var order = new PortfolioOrderViewModel(portfolio) { IsAmountPortfolio = imtype == PortfolioImportType.ImportFromSpecificAmtFile };
                    PortfolioViewCommand.Execute(order);
                }
            }
        }

        /// <summary>
        /// Like ImportFromCsvFile_HYPortfolio but builds an AvalOrderPortfolioViewModel, fills
        /// enabled quantities, and opens it in the position-available view instead of the viewer.
        /// </summary>
        private void ImportFromCsvFile_AvailablePlaceOrder(PortfolioImportType imtype)
        {
            if (imtype == PortfolioImportType.NA)
            {
                return;
            }

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
            dlg.FilterIndex = 1;
            dlg.Multiselect = false;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AvalOrderPortfolioViewModel portfolio = ParseFileContentToAvalPortfolio(dlg.FileName, imtype);
                if (portfolio != null)
                {
                    if (!CheckPortfolioComponent(portfolio.Componets))
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheUnderlyingTypesInThePortfolioShouldBeConsistentAndStocks"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }
                    // Quantities are filled here only if the new portfolio already has a
                    // SelectedAccount; otherwise the components are left as they are.
                    SetCurrentAccountPositionEnabledQty(portfolio);
                    portfolio.IsLocalPortfolio = true;
                    var order = new PortfolioOrderViewModel(portfolio) { IsAmountPortfolio = imtype == PortfolioImportType.ImportFromSpecificAmtFile };
                    AvailableNumbersPlaceOrderViewCommand.Execute(order);
                }
            }
        }

        /// <summary>
        /// Sets each component's AvailableNumbers to the enabled quantity held in the portfolio's
        /// selected account, and to 0 when there is no position. Nothing changes when no account is
        /// selected. Componets must be non-null.
        /// </summary>
        public void SetCurrentAccountPositionEnabledQty(PortfolioViewModel portfolio)
        {
            if (portfolio != null && portfolio.Componets.Count > 0)
            {
                foreach (PortfolioComponetViewModel item in portfolio.Componets.Cast<PortfolioComponetViewModel>())
                {
                    if (portfolio.SelectedAccount != null)
                    {
                        CATSBizTradeAcctPosition currentPos;
                        CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(portfolio.SelectedAccount.AcctType, portfolio.SelectedAccount.Account, item.Symbol, out currentPos);
                        item.AvailableNumbers = currentPos != null ? (int)currentPos.m_nEnabledQty : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Opens an account picker. On selection it builds a local HY portfolio named after the
        /// account plus the given suffix, tagged "ImportType_1" without a suffix and "ImportType_2"
        /// with one. It takes the positions whose enabled quantity is above 0 and below the limit,
        /// using the current quantity and zero prices. Example with limit 100: enabled 50 and
        /// current 150 is included with Qty "150", while enabled 100 is excluded.
        /// </summary>
        private void ImportPostion(string portfoioStr, int enabledQty)
        {
            var accountSelect = new AccountSelectViewModel();
            accountSelect.SelectEvent += (account) =>
            {
                if (account == null)
                {
                    return;
                }

                PortfolioViewModel portfolio = new PortfolioViewModel()
                {
                    PortfolioType = PortfolioCommon.HYPortfolio_TYPE,
                    PortfolioId = account.Account + portfoioStr,
                    PortfolioName = account.Account + portfoioStr,
                    ExtraParam = string.Empty,
                    Remark = "ImportType_" + (string.IsNullOrEmpty(portfoioStr) ? 1 : 2).ToString(),
                };
                var positions = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(account.AcctType, account.Account);
                // Stock and credit accounts are narrowed to positions WHelper.IsMainStockPos
                // accepts for the account's stock accounts; other account types keep every
                // position.
                if (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType))
                {
                    var stocckAccts = WHelper.GetStockAccts(account.AcctType, account.Account);
                    positions = positions.Where(pos => WHelper.IsMainStockPos(stocckAccts, pos)).ToList();
                }
                positions.Where(positionInfo => positionInfo.m_nEnabledQty > 0 && positionInfo.m_nEnabledQty < enabledQty).ToList().ForEach(positionInfo =>
                {
                    var component = new PortfolioComponetViewModel();
                    component.Symbol = positionInfo.m_strSymbol;
                    component.Qty = positionInfo.m_nCurrentQty.ToString();
                    component.BuyPrice = "0";
                    component.SellPrice = "0";
                    component.Remark = string.Empty;
                    portfolio.AddComponet(component);
                });
                portfolio.IsLocalPortfolio = true;
                var order = new PortfolioOrderViewModel(portfolio) { IsAmountPortfolio = false };
                PortfolioViewCommand.Execute(order);
            };
            var win = new DefaultWindow
            {
                Title = ResourcesHelper.GetResource("Res_SelectAccount"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow,
                Width = 380,
                Height = 340,
                Content = accountSelect
            };
            accountSelect.RequestClose += (o, e) =>
            {
                win.Close();
            };
            win.ShowDialog();
        }

        #endregion
        #region AvailableDoStartPortfolio
        /// <summary>
        /// Builds a temporary portfolio named the original id plus fixed text and the current
        /// HH:mm:ss time. It holds only components with positive AvailableNumbers, each sized to
        /// that number. Example: A 300, B 0 and C 100 yield A "300" and C "100". It saves the
        /// portfolio, waits 50 ms, starts it with the original order's Parameter, and removes it
        /// once the start callback arrives.
        /// </summary>
        public void AvailableDoStartPortfolio(PortfolioOrderViewModel order)
        {
            if (order != null && order.Portfolio != null)
            {
                var availablePortfolio = new PortfolioViewModel()
                {
                    PortfolioId = order.Portfolio.PortfolioId + "_按持仓可用_" + DateTime.Now.ToString("HH:mm:ss"),
                    PortfolioName = order.Portfolio.PortfolioName,
                    PortfolioType = order.Portfolio.PortfolioType
                };
                foreach (PortfolioComponetViewModel item in order.Portfolio.Componets.Cast<PortfolioComponetViewModel>())
                {
                    if (item.AvailableNumbers > 0)
                    {
                        availablePortfolio.Componets.Add(new PortfolioComponetViewModel()
                        {
                            PortfolioId = availablePortfolio.PortfolioId,
                            Symbol = item.Symbol,
                            SymbolName = item.SymbolName,
                            Qty = item.AvailableNumbers.ToString(),
                            BuyPrice = item.BuyPrice,
                            SellPrice = item.SellPrice,
                            Remark = item.Remark,
                        });
                    }
                }
                var availableOrder = new PortfolioOrderViewModel(availablePortfolio);
                availableOrder.Parameter = order.Parameter;
                availableOrder.Portfolio.SavePortfolio(async (ret, msg) =>
                {
                    if (!ret)
                    {
                        // A failed save is reported on the UI thread and the start is never
                        // attempted.
                        await Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("AvailableDoStartPortfolio 创建组合失败:" + msg, ResourcesHelper.GetResource("Res_Remind"), true);
                        });
                        return;
                    }
                    else
                    {
                        await Task.Delay(50);
                        CATSHYPortfolioAdapter.NewDoStartPortfolio(availableOrder.Portfolio.PortfolioId, availableOrder.Parameter, (ret, msg) =>{
                            // Removal is requested before ret is checked, so the temporary
                            // portfolio is removed whether the start succeeded or failed, and the
                            // removal is logged.
                            CATSAdapter.CATSPortfolioListAdapter.RemovePortfolio(availableOrder.Portfolio, (ret1) =>
                            {
                                WHelper.AppendEventLog(LogLevel.Info, "Biz Combination RemovePortfolio(" + availableOrder.Portfolio.SelectedAccount?.Account + "):" + availablePortfolio.PortfolioName);
                            });
                            if (!ret)
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(msg, ResourcesHelper.GetResource("Res_Remind"), true);
                                });
                            }
                        });
                    }


                });
            }
        }
        #endregion


        /// <summary>
        /// CanExecute of AvailableNumbersPlaceOrderCommand. When a position view or current order
        /// exists, it needs a selected account and a positive AvailableNumbers total, with the
        /// position view taking precedence. Totals 0 and 0 give false, and 0 and 100 give true. A
        /// missing account gives false. With neither present, it is true while a portfolio is
        /// viewed or the list is non-empty.
        /// </summary>
        private bool IsValid()
        {
            if (ViewingPositionAvailable != null || CurrentOrder != null)
            {
                if (ViewingPositionAvailable != null && ViewingPositionAvailable.Portfolio != null)
                {
                    if (ViewingPositionAvailable.Portfolio.SelectedAccount != null)
                    {
                        return ViewingPositionAvailable.Portfolio.Componets.Cast<PortfolioComponetViewModel>().ToList().Sum(p => p.AvailableNumbers) > 0;
                    }
                }
                else if (CurrentOrder != null && CurrentOrder.Portfolio != null)
                {
                    if (CurrentOrder.Portfolio.SelectedAccount != null)
                    {
                        return CurrentOrder.Portfolio.Componets.Cast<PortfolioComponetViewModel>().ToList().Sum(p => p.AvailableNumbers) > 0;
                    }
                }
            }
            else
            {
                if (ViewingPortfolio != null)
                {
                    return true;
                }
                else
                {
                    return OrdersCollection != null && OrdersCollection.Count > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// CanExecute of SelectCurrenOrderCommand. A by-available-quantity position view only needs
        /// a selected account. A viewed portfolio without Parameter is enough on its own, but one
        /// with Parameter needs a selected account. Otherwise a non-empty list suffices.
        /// </summary>
        private bool ByWeightIsValid()
        {
            if (ViewingPositionAvailable != null && ViewingPositionAvailable.Portfolio.ImporType == PortfolioImportType.ImportByAvailableQuantity)
            {
                return ViewingPositionAvailable.Portfolio != null && ViewingPositionAvailable.Portfolio.SelectedAccount != null;
            }
            else if (ViewingPortfolio != null)
            {
                if (ViewingPortfolio.Parameter == null)
                {
                    return ViewingPortfolio.Portfolio != null;
                }
                else
                {
                    return ViewingPortfolio.Parameter != null && ViewingPortfolio.Parameter.SelectedAccount != null;
                }
            }
            else
            {
                return OrdersCollection != null && OrdersCollection.Count > 0;
            }
        }
    }
}
