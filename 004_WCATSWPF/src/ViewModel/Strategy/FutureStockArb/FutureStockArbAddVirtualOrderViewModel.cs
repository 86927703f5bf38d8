/*
 * A dialog model for entering one virtual order, limited to the futures account and the stock or
 * credit account given to the constructor. The constructor builds a sorted, filtered account view,
 * and each change of the current account sets the order's account fields, trade sides, accepted
 * commodity types and unit text. Setting a symbol resets the price to NaN and subscribes to market
 * data for it, so the price is filled from Zjcj as soon as a value is known. The add command
 * checks price and amount, raises AddOrderEvent with the order and closes; closing releases the
 * market data subscription.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb;

public class FutureStockArbAddVirtualOrderViewModel : CloseableViewModel
{
    #region 账号属性
    /// <summary>
    /// Its current item drives OnAccountSelectionChanged, which copies the account into
    /// VirtualOrder.
    /// </summary>
    public ICollectionView LoginedAccountsView { get; private set; }

    private CollectionViewSource LoginedAccountsSource { get; set; }
    #endregion

    private IEnumerable<string> _TradeSideList;
    
    /// <summary>
    /// 交易方向列表
    /// </summary>
    public IEnumerable<string> TradeSideList
    {
        get
        {
            return _TradeSideList;
        }
        private set
        {
            // The setter compares references, so the new list built on each account change always
            // raises the notification.
            if (_TradeSideList != value)
            {
                _TradeSideList = value;
                OnPropertyChanged("TradeSideList");
            }
        }
    }

    /// <summary>
    /// A comma-separated list of commodity type codes, split on ',' when a symbol is checked
    /// against the selected account.
    /// </summary>
    private string _SymbolAcceptTypes = string.Empty;

    /// <summary>
    /// 允许的证券类型种类列表
    /// </summary>
    public string SymbolAcceptTypes
    {
        get { return _SymbolAcceptTypes; }
        set
        {
            if (_SymbolAcceptTypes != value)
            {
                _SymbolAcceptTypes = value;
                OnPropertyChanged("SymbolAcceptTypes");
            }
        }
    }

    /// <summary>
    /// Holds a resource key ("Res_Lot" or "Res_Shares") rather than display text.
    /// </summary>
    private string _UnitText = string.Empty;
    /// <summary>
    /// 当前账户类型数量的单位
    /// </summary>
    public string UnitText
    {
        get { return _UnitText; }
        set
        {
            if (_UnitText != value)
            {
                _UnitText = value;
                OnPropertyChanged("UnitText");
            }
        }
    }

    private OrderViewModel _VirtualOrder;

    public OrderViewModel VirtualOrder
    {
        get { return _VirtualOrder; }
        set
        {
            if (_VirtualOrder != value)
            {
                _VirtualOrder = value;
                OnPropertyChanged("VirtualOrder");
            }
        }
    }

    /// <summary>
    /// The same delegate instance is kept so that UnRegisterWeakRefreshEvent receives the one that
    /// was registered.
    /// </summary>
    private EventHandler _MDViewModelUpdatedHandler;

    /// <summary>
    /// Example: choosing a futures account gives sides FA to FD and types "05,06,07,0O". If the
    /// symbol already entered has commodity type "01", it is cleared because "01" is not in that
    /// list. A symbol whose commodity lookup returns null is kept. If a symbol stays, its price is
    /// reset to NaN so that market data can fill it again.
    /// </summary>
    private void OnAccountSelectionChanged()
    {
        if (LoginedAccountsView.CurrentItem != null)
        {
            VirtualOrder.Account = ((ModelAccount)LoginedAccountsView.CurrentItem).Account;
            VirtualOrder.AcctType = ((ModelAccount)LoginedAccountsView.CurrentItem).AcctType;
        }
        else
        {
            VirtualOrder.Account = string.Empty;
            VirtualOrder.AcctType = string.Empty;
        }
        if (!string.IsNullOrEmpty(VirtualOrder.AcctType))
        {
            if (CATSBizBase.IsFutureAcct(VirtualOrder.AcctType))
            {
                TradeSideList = new List<string>() { "FA", "FB", "FC", "FD" };
                SymbolAcceptTypes = "05,06,07,0O";
                UnitText = "Res_Lot";
            }
            else
            {
                TradeSideList = new List<string>() { "1", "2" };
                SymbolAcceptTypes = "01,02,03";
                UnitText = "Res_Shares";
            }
            if (!string.IsNullOrEmpty(VirtualOrder.Symbol))
            {
                VirtualOrder.PriceValue = double.NaN;
                var com = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(VirtualOrder.Symbol);
                if (com != null && !SymbolAcceptTypes.Split(',').Contains(com.m_strCommodityType))
                {
                    VirtualOrder.Symbol = "";
                }
            }
        }
    }

    /// <summary>
    /// Item1 is the account and Item2 the account type; both must match exactly in the filter
    /// below.
    /// </summary>
    private System.Tuple<string, string> FutureAccount { get; set; }
    private System.Tuple<string, string> StockAccount { get; set; }

    public FutureStockArbAddVirtualOrderViewModel(string futureAccount, string futureAcctType, 
        string stockAccount, string stockAcctType)
    {
        this.FutureAccount = new(futureAccount, futureAcctType);
        this.StockAccount = new(stockAccount, stockAcctType);
        LoginedAccountsSource = CATSAccountInfoAdapter.CreateValideAccountViewSource();
        LoginedAccountsView = LoginedAccountsSource.View;
        // Accounts are ordered by SortIndex first, with Account breaking ties.
        LoginedAccountsSource.SortDescriptions.Add(new SortDescription("SortIndex", ListSortDirection.Ascending));
        LoginedAccountsSource.SortDescriptions.Add(new SortDescription("Account", ListSortDirection.Ascending));

        // Only valid accounts are accepted: a futures-type account must equal FutureAccount, and a
        // stock- or credit-type account must equal StockAccount. Any other type is rejected, so at
        // most these two entries appear.
        LoginedAccountsSource.Filter += (o, e) =>
        {
            ModelAccount model = (ModelAccount)e.Item;
            e.Accepted = false;
            if (model.IsAccountValide)
            {
                if (CATSBizBase.IsFutureAcct(model.AcctType))
                {
                    if (model.Account == FutureAccount.Item1 && model.AcctType == FutureAccount.Item2)
                    {
                        e.Accepted = true;
                    }
                }
                else if (CATSBizBase.IsStockAcct(model.AcctType) || CATSBizBase.IsCreditAcct(model.AcctType))
                {
                    if (model.Account == StockAccount.Item1 && model.AcctType == StockAccount.Item2)
                    {
                        e.Accepted = true;
                    }
                }
            }
        };
        _MDViewModelUpdatedHandler = new(MDViewModel_Updated);
        // VirtualOrder must exist before the account handlers run, because they write into it.
        VirtualOrder = new OrderViewModel { PriceType = "0" };
        VirtualOrder.SymbolChanged += VirtualOrder_SymbolChanged;
        LoginedAccountsView.CurrentChanged += (o, e) =>
        {
            OnAccountSelectionChanged();
        };
        // Applies the initial current item, because CurrentChanged only fires on later moves.
        OnAccountSelectionChanged();
        this.RequestClosing += FutureStockArbAddVirtualOrderViewModel_RequestClose;
    }

    private void FutureStockArbAddVirtualOrderViewModel_RequestClose(object sender, EventArgs e)
    {
        // MDViewModel is null if no known symbol was ever entered, so there is nothing to release.
        if (MDViewModel != null)
        {
            CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
            MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
        }
    }

    private void MDViewModel_Updated(object sender, EventArgs e)
    {
        // The price is filled only while it is still NaN, which means no value has been set since
        // the last reset, and only when the update belongs to the current symbol.
        if (double.IsNaN(VirtualOrder.PriceValue) && VirtualOrder.Symbol == MDViewModel.SymbolFull)
        {
            VirtualOrder.PriceValue = MDViewModel.Zjcj.Value;
        }
    }

    private CommonMDViewModel MDViewModel { get; set; }

    /// <summary>
    /// For an unknown commodity no subscription is made: the price stays NaN and any earlier
    /// subscription is kept.
    /// </summary>
    private void VirtualOrder_SymbolChanged(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(VirtualOrder.Symbol))
        {
            VirtualOrder.PriceValue = double.NaN;
            if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(VirtualOrder.Symbol) != null)
            {
                // The old subscription is released first, so at most one symbol is subscribed at a
                // time.
                if (MDViewModel != null)
                {
                    CATSCommonMDAdapter.UnSubCommonMD(MDViewModel);
                    MDViewModel.UnRegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                }
                MDViewModel = CATSCommonMDAdapter.SubCommonMD(VirtualOrder.Symbol);
                MDViewModel.RegisterWeakRefreshEvent(_MDViewModelUpdatedHandler);
                // Fills the price at once if data is already cached; otherwise MDViewModel_Updated
                // fills it when the first update arrives.
                if (double.IsNaN(VirtualOrder.PriceValue) && VirtualOrder.Symbol == MDViewModel.SymbolFull
                    && MDViewModel.Zjcj != null && !MDViewModel.Zjcj.IsNaN)
                {
                    VirtualOrder.PriceValue = MDViewModel.Zjcj.Value;
                }
            }
        }
    }

    private ICommand _AddCommand;
    /// <summary>
    /// 添加委托
    /// </summary>
    public ICommand AddCommand
    {
        get
        {
            if (_AddCommand == null)
            {
                // The command is created once and then reused on later reads.
                _AddCommand = new RelayCommand(param =>
                {
                    // Rejects prices and amounts of zero or below, showing a reminder and leaving
                    // the dialog open.
                    if(VirtualOrder.PriceValue <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PriceMustBeGreaterThan0", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        return;
                    }
                    if(VirtualOrder.AmountValue  <= 0)
                    {
                        MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_QuantityMustBeGreaterThat0", null), ResourcesHelper.GetResource("Res_Remind", null), true);
                        return;
                    }

                    // Subscribers receive the same OrderViewModel instance that this dialog edits.
                    AddOrderEvent?.Invoke(VirtualOrder);

                    CloseCommand.Execute(null);
                }, param => VirtualOrder.IsValide);
            }
            return _AddCommand;
        }
    }

    public event Action<OrderViewModel> AddOrderEvent;
}
