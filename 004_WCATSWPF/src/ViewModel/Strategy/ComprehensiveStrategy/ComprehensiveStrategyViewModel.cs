/*
 * Ties one stock account to a set of strategy panels (basket buying, two buy-low-sell-high
 * instances, position, attack buying and selling, entrust) and creates order-update managers per
 * category, keeping non-session ones for disposal. A one-shot threading timer re-arms itself after
 * each tick to recompute day profit and loss for stocks and for the parent's futures, and to
 * refresh every registered CategoryPosition from the shared snapshot market-data manager. Setting
 * Symbol moves the market-data subscription and looks up the account's matching position. The buy
 * command turns a chosen amount into a buy order priced off the last trade and adds the results to
 * a splash window. FastTradingSplashScreenParam collects those results and rebuilds the splash
 * message on each addition.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Model;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;
using WCATSWPF.Contracts;
using WCATSWPF.Helper;
using WCATSWPF.View.SplashScreen;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy;

public class ComprehensiveStrategyViewModel : ViewModelBase, ISymbolMD, IBasicMDViewModel, IDisposable
{
    #region Dispose

    /// <summary>
    /// Guards Dispose so managed resources are released at most once.
    /// </summary>
    private bool disposed;
    /// <summary>
    /// Runs with period -1 (one shot) and is re-armed from inside its own callback.
    /// </summary>
    private readonly System.Threading.Timer _timer;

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
                CancellationTokenSource.Cancel();
                SnapshotMDMng.Dispose();
                // The timer callback can still run after this point; its Change call then throws
                // ObjectDisposedException, which the empty catch in the callback absorbs.
                _timer?.Dispose();
                _AttackSelling?.Dispose();
                Release();
            }

            disposed = true;
        }
    }

    ~ComprehensiveStrategyViewModel()
    {
        Dispose(false);
    }

    /// <summary>
    /// Disposes the account symbol and every manager registered through GetOrderUpdateMng with
    /// isSession false, including the fast-trading and all-stock managers.
    /// </summary>
    private void Release()
    {
        _AccountSymbol?.Dispose();
        
        foreach (var item in OrderUpdateMngs)
        {
            item.Dispose();
        }
    }

    #endregion

    #region 成员

    public EventHandler Handler { get; set; }
    public bool IsCallDirect { get; set; }

    public readonly SnapshotMDMng SnapshotMDMng = new SnapshotMDMng();
    public readonly List<OrderUpdateMng> OrderUpdateMngs=new List<OrderUpdateMng>();//策略客户端下的所有updatemng，释放时自动取消涉及的数据订阅

    public ICollectionView LoginedAccountsView { get; private set; }

    #region PkType
    public static Dictionary<PkType, KeyValue<PkType, string>> DicPkType { get; private set; }
    /// <summary>
    /// Builds the PkType lookup once per type: each enum value maps to a pair of the value and its
    /// description text.
    /// </summary>
    static ComprehensiveStrategyViewModel()
    {
        DicPkType = EnumHelper.GetEnumValues<PkType>().Select(p => new KeyValue<PkType, string>(p, Helpers.GetCustomAttributeDescriptionEx(p))).ToDictionary(p => p.Key, p => p);
    }
    #endregion

    #region 快速交易
    /// <summary>
    /// Quick-trade amounts are in units of ten thousand; BuyCommand multiplies by 10000, so 20
    /// becomes 200000.
    /// </summary>
    private readonly List<int> _Amounts = new List<int> { 10, 20, 50 };
    #endregion

    #endregion

    /// <summary>
    /// Order matters: _AccountSymbol must exist before GetOrderUpdateMng, which reads
    /// AccountSymbol.Account, and AllStockMng must be set before the timer first fires and before
    /// Initialize.
    /// </summary>
    public ComprehensiveStrategyViewModel(ComprehensiveCategoryStrategyViewModel comprehensiveCategoryStrategyViewModel, ModelAccount acc)
    {
        _Setting = ConfigHelper.GetConfig<ComprehensiveSetting>();
        CancellationTokenSource = new CancellationTokenSource();

        Parent = comprehensiveCategoryStrategyViewModel;
        _AccountSymbol = new AccountSymbol(acc, this);
        _BasketBuying = new BasketBuying(this);
        _BuyLowSellHigh = new BuyLowSellHigh(this, CategoryEnum.Category_GPDX);
        _InvestmentVarieties = new BuyLowSellHigh(this, CategoryEnum.Category_TZPZ);
        _Position = new Position(this);
        _AttackBuying = new AttackBuying(this);//放在AccountSymbol后面因为有引用
        _Entrust = new Entrust(this);
        // The return value is dropped; the manager is kept only in OrderUpdateMngs so Release
        // disposes it.
        GetOrderUpdateMng(CategoryEnum.Category_FastTrading);//初始化快速交易mng(非上层窗体创建的)
        AllStockMng = GetOrderUpdateMng(CategoryEnum.Category_AllStock); //初始化全部股票mng
        _AttackSelling = new AttackSelling(this);
        // Settings seconds become milliseconds, e.g. 5 s gives 5000. The value is captured once,
        // so a later Setting change does not alter the tick interval.
        var timeout = (int)TimeSpan.FromSeconds(Setting.UpdateCategoryPositionTimeoutSec).TotalMilliseconds;

        // Because the period is -1 and the finally block re-arms with Change(timeout, -1), ticks
        // never overlap and each starts timeout ms after the previous one finished.
        _timer = new System.Threading.Timer((_) =>
        {
            try
            {
                AccountSymbol.ProfitAndLossOfTheDay = AllStockMng.GetPnl(SnapshotMDMng);
                // Futures profit and loss falls back to 0 when the parent's futures manager has
                // not been created.
                AccountSymbol.ProfitAndLossOfTheDayFuture = comprehensiveCategoryStrategyViewModel.Future.OrderUpdateMng?.GetPnl(SnapshotMDMng) ?? 0;
                foreach (var item in CategoryPositions)
                {
                    item.Update(SnapshotMDMng);
                }
            }
            catch (Exception ex)
            {
                // A failing tick is only logged; the finally block still schedules the next one.
                WHelper.Log(LogLevel.Error, ex.Message);
            }
            finally
            {
                try
                {
                    _timer?.Change(timeout, -1);
                }
                catch (Exception)
                {
                }
            }
        }, null, timeout, -1);
        Initialize();
    }

    private void Initialize()
    {
        _AccountSymbol.Initialize(AllStockMng);
    }

    #region 分页专用

    protected int _TabIndex;
    public int TabIndex
    {
        get { return _TabIndex; }
        set
        {
            if (_TabIndex != value)
            {
                _TabIndex = value;
                OnPropertyChanged("TabIndex");
            }
        }
    }

    #endregion

    #region 设置

    private volatile ComprehensiveSetting _Setting;
    public ComprehensiveSetting Setting
    {
        get { return _Setting; }
        set
        {
            if (_Setting != value)
            {
                _Setting = value;
                OnPropertyChanged("Setting");
            }
        }
    }
    
    /// <summary>
    /// Session managers are returned without being tracked, so the caller owns their disposal.
    /// Others are added to OrderUpdateMngs and disposed by Release.
    /// </summary>
    public OrderUpdateMng GetOrderUpdateMng(CategoryEnum type, bool isSession = false)
    {
        var mng = CSUtils.GetOrderUpdateMng(AccountSymbol.Account, type, isSession);
        if (isSession)
            return mng;

        OrderUpdateMngs.Add(mng);
        return mng;
    }
    #endregion

    #region Entrust

    protected Entrust _Entrust;
    public Entrust Entrust
    {
        get { return _Entrust; }
        set
        {
            if (_Entrust != value)
            {
                _Entrust = value;
                OnPropertyChanged("Entrust");
            }
        }
    }

    #endregion

    #region CancellationTokenSource
    public CancellationTokenSource CancellationTokenSource { get; private set; }
    #endregion

    #region IsThinMode
    protected bool _IsThinMode;
    public bool IsThinMode
    {
        get
        {
            return this._IsThinMode;
        }
        set
        {
            if (this._IsThinMode != value)
            {
                this._IsThinMode = value;
                OnPropertyChanged("IsThinMode");
                OnThin(value);
            }
        }
    }

    public bool IsThinModeEnable
    {
        get
        {
            // Thin mode is offered only when the parent is hosted in its own window, not in the
            // application's main window.
            return this.Parent.Window != null && this.Parent.Window != Application.Current.MainWindow;
        }
    }

    public void RaiseIsThinModeEnableChanged()
    {
        OnPropertyChanged("IsThinModeEnable");
    }

    /// <summary>
    /// Holds the window height from before shrinking so leaving thin mode can restore it.
    /// </summary>
    private double Height;
    private void OnThin(bool value)
    {
        if (!IsThinModeEnable)
        {
            return;
        }
        var win = Parent.Window;
        var comprehensiveView = win.GetChildrenEx<ComprehensiveStrategyView>().FirstOrDefault();
        if (comprehensiveView == null)
            return;
        var grid = comprehensiveView.ThinGrid;
        // Shrinking sets the height to ThinGrid's top offset within the window plus the grid's
        // height. A grid at Y=120 with height 200 gives a 320-high window, cutting off everything
        // below the grid.
        if (value)
        {
            Height = win.ActualHeight;
            var p = grid.TranslatePoint(new Point(), win);
            win.Height = p.Y + grid.ActualHeight;
        }
        else
        {
            win.Height = Height;
        }
    }
    #endregion

    #region 品种相关

    protected string _Symbol;
    public string Symbol
    {
        get
        {
            return _Symbol;
        }
        set
        {
            if (_Symbol != value)
            {
                // The old symbol is unsubscribed before the field changes, so the unsubscribe
                // still sees the previous value.
                Helpers.UnSubscript(this);
                _Symbol = value;
                OnPropertyChanged("Symbol");
                Helpers.Subscript(this, value, true);
                if (string.IsNullOrEmpty(value))
                {
                    _AccountSymbol.Position = null;
                }
                else
                {
                    // Position lookup runs under the asset collection's sync lock. It matches
                    // account, account type and full symbol, and yields null when nothing matches.
                    lock (CATSAssetAdapter.Singleton.GetAssetCollectionSyncLock())
                    {
                        var stocks = CATSAssetAdapter.Singleton.GetPositionCollection().OfType<BasePositionViewModel>();
                        _AccountSymbol.Position = stocks.FirstOrDefault(p => p.Account == _AccountSymbol.Account.Account && p.AccountType == _AccountSymbol.Account.AcctType && p.SymbolFull == value);
                    }
                }
            }
        }
    }

    protected BasicMDViewModel _MDViewModel;
    public BasicMDViewModel MDViewModel
    {
        get { return _MDViewModel; }
        set
        {
            if (_MDViewModel != value)
            {
                _MDViewModel = value;
                OnPropertyChanged("MDViewModel");
            }
        }
    }

    #endregion

    protected AccountSymbol _AccountSymbol;
    public AccountSymbol AccountSymbol
    {
        get { return this._AccountSymbol; }
        set
        {
            if (_AccountSymbol != value)
            {
                _AccountSymbol = value; OnPropertyChanged("AccountSymbol");
            }
        }
    }

    /// <summary>
    /// 快速交易的数额列表
    /// </summary>
    public List<int> Amounts
    {
        get { return _Amounts; }
    }

    ICommand _BuyCommand;

    /// <summary>
    /// Serialises creating or reusing the splash window when several buy clicks complete close
    /// together.
    /// </summary>
    readonly object FastTradingLock = new object();
    FastTradingSplashScreenParam FastTradingSplashScreenParam;

    public ICommand BuyCommand
    {
        get
        {
            if (_BuyCommand == null)
            {
                _BuyCommand = new RelayCommand(
                async (param) =>
                {
                    try
                    {
                        // param is one of Amounts; a non-int param makes the cast throw, and the
                        // catch shows the error.
                        var v = (int)param;

                        var amt = v * 10000.0;
                        var result = await FastTrading(amt);
                        lock (FastTradingLock)
                        {
                            // An open splash is reused so results of quick successive buys pile up
                            // in one window; a new one is created after the previous one closed.
                            if (FastTradingSplashScreenParam == null || FastTradingSplashScreenParam.Param.IsClosed)
                            {
                                //创建跟随Window
                                FastTradingSplashScreenParam = new FastTradingSplashScreenParam(Window.GetWindow(Parent.View));
                            }
                            FastTradingSplashScreenParam.Add(new FastTradingSplashScreenParam.Entry() { result = result, amt = v });
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxUtils.WPFMessageBox.ShowError(ex);
                    }
                },
                (param) => true);
            }
            return _BuyCommand;
        }
    }

    /// <summary>
    /// 快速交易
    /// </summary>
    async Task<List<ServerResult>> FastTrading(double amt)
    {
        // The price is the last trade price, validated, shifted by the tick-size offset for the
        // symbol, then validated again; a missing last price fails the first check.
        WHelper.CheckCommoditySymbol(Symbol);
        var price = Checks.CheckPrice(WHelper.GetTickSizeOffsetPrice(Checks.CheckPrice(MDViewModel.Zjcj?.Value), Symbol, true));
        var order = AccountSymbol.GetOrderParamViewModel(CategoryEnum.Category_FastTrading);
        order.CorrId = "FastTradingHome";
        order.Symbol = Symbol;
        order.TradeSide = "1";
        order.PriceType = "0";
        order.IsMoneyAmount = true;
        order.PriceValue = price;
        order.AmountValue = amt;
        try
        {
            // The order is registered with the all-stock manager before submission so it is
            // tracked. If submission throws, or no result succeeds, FailOrder marks it. An empty
            // result list also counts as failure, because All is true on an empty sequence.
            AllStockMng.AppendNewOrder(order);
            // Cancelling the shared token, as Dispose does, stops the submission only if Task.Run
            // has not started it yet.
            var result = await Task.Run(() => CATSSmartOrderAdapter.SubmitSmartOrderTask(order, order.CorrType, order.CorrId, order.PortfolioId), CancellationTokenSource.Token);

            if (result.All(p => !p.IsSuccess))
                AllStockMng.FailOrder(order);
            return result;
        }
        catch (Exception)
        {
            AllStockMng.FailOrder(order);
            throw;
        }
    }

    #region BuyLowSellHigh
    protected BuyLowSellHigh _BuyLowSellHigh;
    public BuyLowSellHigh BuyLowSellHigh
    {
        get
        {
            return _BuyLowSellHigh;
        }
        set
        {
            if (_BuyLowSellHigh != value)
            {
                _BuyLowSellHigh = value;
                OnPropertyChanged("BuyLowSellHigh");
            }
        }
    }
    #endregion

    #region BuyLowSellHigh
    protected BuyLowSellHigh _InvestmentVarieties;
    public BuyLowSellHigh InvestmentVarieties
    {
        get
        {
            return _InvestmentVarieties;
        }
        set
        {
            if (_InvestmentVarieties != value)
            {
                _InvestmentVarieties = value;
                OnPropertyChanged("InvestmentVarieties");
            }
        }
    }
    #endregion

    #region 持仓
    protected Position _Position;
    public Position Position
    {
        get { return _Position; }
        set
        {
            if (_Position != value)
            {
                _Position = value;
                OnPropertyChanged("Position");
            }
        }
    }
    #endregion

    #region 攻击性长抛买入
    protected AttackSelling _AttackSelling;
    public AttackSelling AttackSelling
    {
        get
        {
            return _AttackSelling;
        }
        set
        {
            if (_AttackSelling != value)
            {
                _AttackSelling = value;
                OnPropertyChanged("AttackSelling");
            }
        }
    }
    #endregion

    #region 篮子买入
    protected BasketBuying _BasketBuying;
    public BasketBuying BasketBuying
    {
        get
        {
            return _BasketBuying;
        }
        set
        {
            if (_BasketBuying != value)
            {
                _BasketBuying = value;
                OnPropertyChanged("BasketBuying");
            }
        }
    }
    #endregion

    #region 攻击性买入卖出（长拋）
    protected AttackBuying _AttackBuying;
    public AttackBuying AttackBuying
    {
        get
        {
            return _AttackBuying;
        }
        set
        {
            if (_AttackBuying != value)
            {
                _AttackBuying = value;
                OnPropertyChanged("AttackBuying");
            }
        }
    }
    #endregion

    #region CMD
    private ICommand _SettingCommand;

    public ComprehensiveCategoryStrategyViewModel Parent { get; private set; }
    public OrderUpdateMng AllStockMng { get; private set; }

    public ICommand SettingCommand
    {
        get
        {
            if (_SettingCommand == null)
            {
                _SettingCommand = new RelayCommand(
                (param) =>
                {
                    try
                    {
                        // Editing happens on an XML-serialised clone, so cancelling the dialog
                        // leaves Setting untouched. The clone is saved to config before it
                        // replaces Setting.
                        var vm = XmlSerializerHelper.CloneByXmlSerializer(Setting);
                        if (!MessageBoxUtils.WPFMessageBox.YesNo(vm))
                            return;
                        ConfigHelper.SaveConfig(vm);
                        Setting = vm;
                    }
                    catch (Exception ex)
                    {
                        MessageBoxUtils.WPFMessageBox.ShowError(ex);
                    }
                },
                (param) => true);
            }
            return _SettingCommand;
        }
    }
    #endregion


    #region Method
    internal double GetBuyAmt() => Helpers.GetAmt(AllStockMng, _AccountSymbol.Account, true);
    internal double GetBuyAmt(string symbol) => Helpers.GetBuyAmt(AllStockMng, AccountSymbol.Account, symbol);

    /// <summary>
    /// 检查transaction是否在禁止交易
    /// </summary>
    /// <param name="s"> stock code</param>
    public void CheckInNotSellList(string s)
    {
        if (Position.NotSellListDic.ContainsKey(s))
        {
            throw new Exception(CSUtils.GetNotSellMsg(s));
        }
    }

    /// <summary>
    /// 检查是否在禁止交易
    /// </summary>
    /// <param name="s"> stock code</param>
    public bool IsInNotSellList(string s)
    {
        if (Position.NotSellListDic.ContainsKey(s))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Registers the new position under the list lock so the timer tick refreshes it from market
    /// data.
    /// </summary>
    internal CategoryPosition GetCategoryPosition(CategoryEnum category, OrderUpdateMng orderUpdateMng)
    {
        var c = new CategoryPosition(category, this,  orderUpdateMng);
        lock (CategoryPositions)
            CategoryPositions.Add(c);
        return c;
    }
    public readonly List<CategoryPosition> CategoryPositions = new List<CategoryPosition>();
    #endregion
}

/// <summary>
/// Keeps every fast-trade result shown in one auto-closing splash window.
/// </summary>
public class FastTradingSplashScreenParam
{
    private readonly List<Entry> buf = new List<Entry>();
    public SplashScreenParam Param;
    public FastTradingSplashScreenParam(Window parent)
    {
        // The splash closes by itself after 3000 ms.
        Param = new SplashScreenParam(parent) { AutoCloseMilliseconds = 3000 };
        DlgHelper.ShowSplashParam(Param);
    }
    /// <summary>
    /// Rebuilds the whole message from all entries on every call. Each line shows an amount with
    /// the ten-thousand unit and its results joined by spaces, followed by a total; entries of 10
    /// and 20 give Total:30.
    /// </summary>
    public void Add(Entry entry)
    {
        lock (buf)
        {
            buf.Add(entry);
            var sb = new StringBuilder();
            var sum = 0;
            foreach (var item in buf)
            {
                sum += item.amt;
                sb.AppendLine($"{item.amt}{ResourcesHelper.GetResource("Res_TenThousand_Wan")} \t{string.Join(" ", item.result)}");
            }
            sb.Append($"Total:{sum}{ResourcesHelper.GetResource("Res_TenThousand_Wan")}");
            Param.Message = sb;
            Param.Close(true);
        }
    }
    public class Entry
    {
        public int amt;
        public List<ServerResult> result;
    }
}
