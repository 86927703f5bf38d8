/*
 * Wraps the futures side of the comprehensive strategy. Construction subscribes to mainland
 * futures assets and disposal unsubscribes. Each change of futures account selects the matching
 * logged-in account in the trade view model, clears the symbol, and builds a position view and
 * order-update manager from that account's asset, or an empty view with no manager. Futures
 * widgets created by the trade view model have their smart orders tagged with a correlation type,
 * correlation id and the futures portfolio id. The OrderUpdateMng setter disposes the current
 * manager before storing a new one.
 */
using System;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Trade.Future;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using System.Linq;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;

public class Future : ViewModelBase, IDisposable
{
    #region Dispose   
    private bool disposed;
    private ComprehensiveCategoryStrategyViewModel comprehensiveCategoryStrategyViewModel;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                // Releases the manager's data subscriptions and the futures asset subscription
                // taken in the constructor.
                OrderUpdateMng?.Dispose();
                CATSAssetAdapter.Singleton.UnSubMainlandFutureAssets();
            }

            disposed = true;
        }
    }

    ~Future()
    {
        Dispose(false);
    }
    #endregion
    public AccountFutureAssetCollection FutureAssets { get; private set; }
    protected TradeFutureComprehensiveViewModel _TradeFuture = new TradeFutureComprehensiveViewModel();

    public Future(ComprehensiveCategoryStrategyViewModel comprehensiveCategoryStrategyViewModel)
    {
        this.comprehensiveCategoryStrategyViewModel = comprehensiveCategoryStrategyViewModel;
        FutureAssets = CATSAssetAdapter.Singleton.SubMainlandFutureAssets();
        _FutureAccount = new FutureAccountComprehensiveInfoViewModel();
        _FutureAccount.AccountChanged += _FutureAccount_AccountChanged;

        _TradeFuture.IsSetDefaultSelectedExchange = false;
        _TradeFuture.PropertyChanged += (sender, e) =>
        {
            var trade = sender as TradeFutureComprehensiveViewModel;
            if (trade == null)
                return;

            try
            {
                // Each time the Widgets collection is replaced, every futures widget's smart order
                // is tagged again; exceptions here are swallowed.
                if (e.PropertyName == "Widgets")
                {
                    if (trade.Widgets == null)
                        return;

                    foreach (var item in trade.Widgets.OfType<FutureTradeWidgetViewModel>())
                    {
                        var order = item.Order as SmartOrderViewModel;
                        if (order != null)
                        {
                            order.CorrType = "ComprehensiveStrategy";
                            order.CorrId = "Future";
                            order.PortfolioId = CSUtils.GetPortfolioId(CategoryEnum.Category_Future);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        };

        // Applies the initial account once, since AccountChanged only fires on later changes.
        OnAccountChanged();
    }

    private void _FutureAccount_AccountChanged(object sender, EventArgs e)
    {
        OnAccountChanged();
    }

    private void OnAccountChanged()
    {
        try
        {
            ModelAccount acc = GetModelAccount();

            _TradeFuture.AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentTo(acc);
            _TradeFuture.Symbol = null;

            // A null account or no matching asset leads to an empty position view and a null
            // manager, so a previous manager is disposed by the setter.
            AccountFutureAssetViewModel assset = acc == null ? null : FutureAssets.FirstOrDefault(p => p.EqualsAcct(acc));
            if (assset == null)
            {
                View = AccountFuturePositionView.CreatePositionView(new System.Collections.ArrayList(0), new object());
                OrderUpdateMng = null;
            }
            else
            {
                View = assset.CreatePositionView();
                InitOrderUpdateMng(acc);
            }

            AccountFuture = assset;
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Returns null when no futures account is selected or no logged-in account equals it.
    /// </summary>
    private ModelAccount GetModelAccount()
    {
        var acc = _FutureAccount.CurrentAccount == null ? (null) : (_TradeFuture.AccountComprehensiveInfo.LoginedAccountsView.Cast<ModelAccount>()
            .FirstOrDefault(x => Helpers.EqualsAcct(x, _FutureAccount.CurrentAccount)));
        return acc;
    }
    /// <summary>
    /// Creates the manager only when none exists; any failure is swallowed and leaves it null, and
    /// readers such as the parent's profit-and-loss timer then see 0.
    /// </summary>
    public void TryInitOrderUpdateMng()
    {
        if (OrderUpdateMng == null)
        {
            try
            {
                ModelAccount acc = GetModelAccount();
                InitOrderUpdateMng(acc);

            }
            catch (Exception)
            {
                
            }
        }
    }

    private void InitOrderUpdateMng(ModelAccount acc)
    {
        OrderUpdateMng = CSUtils.GetOrderUpdateMng(acc, CategoryEnum.Category_Future, false);
    }

    protected OrderUpdateMng _OrderUpdateMng;
    public OrderUpdateMng OrderUpdateMng
    {
        get { return _OrderUpdateMng; }
        set
        {
            // Whatever manager is currently held is disposed on every assignment, so callers
            // replacing it need not dispose the old one.
            _OrderUpdateMng?.Dispose();
            if (_OrderUpdateMng != value)
            {
                _OrderUpdateMng = value;
                OnPropertyChanged("OrderUpdateMng");
            }
        }

    }

    public SyncNeedListCollecitonView View { get; set; }
        
    protected AccountFutureAssetViewModel _AccountFuture;
    public AccountFutureAssetViewModel AccountFuture
    {
        get { return _AccountFuture; }
        set
        {
            if (_AccountFuture != value)
            {
                _AccountFuture = value;
                OnPropertyChanged("AccountFuture");
            }
        }
    }
    public TradeFutureComprehensiveViewModel TradeFuture
    {
        get { return _TradeFuture; }
        set
        {
            if (_TradeFuture != value)
            {
                _TradeFuture = value;
                OnPropertyChanged("TradeFuture");
            }
        }
    }

    protected FutureAccountComprehensiveInfoViewModel _FutureAccount;
    public FutureAccountComprehensiveInfoViewModel FutureAccount
    {
        get { return _FutureAccount; }
        set
        {
            if (_FutureAccount != value)
            {
                _FutureAccount = value;
                OnPropertyChanged("FutureAccount");
            }
        }
    }
}
