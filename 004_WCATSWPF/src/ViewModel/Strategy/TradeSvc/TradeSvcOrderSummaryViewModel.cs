/*
 * Backs an order summary screen. It filters the sub-orders from CATSOrderUpdateExAdapter by the
 * optional account, account type and symbol given at construction, and shows one row per account,
 * type and symbol with pending, filled, cancelled and rejected totals in a grouped collection
 * view. OnLoad starts a three-second DispatcherTimer, and each tick reloads only when IsDirty is
 * set. IsDirty starts true and is set again by the order-update handler that UpdateExecStatis
 * registers. A reload merges the new totals into the existing rows in place, and GroupText
 * switches the grouping between account and symbol.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Trade;

using CATSBizManager_CSharp;
using static System.Ui_zh_Hans;


namespace WCATSWPF.ViewModel.Strategy.TradeSvc;

public class TradeSvcOrderSummaryViewModel : CloseableViewModel
{
    private static readonly KeyValueViewModel<string, string> AllTradeSide = new KeyValueViewModel<string, string>(null, Res_AllTrades);

    public static string _GroupByAccountText { get { return Res_GroupByAccount; } }
    public static string _GroupBySymbolText { get { return Res_GroupBySymbol; } }

    public string GroupText
    {
        get { return this._GroupText; }
        set
        {
            if (this._GroupText != value)
            {
                // Null or empty text is ignored. A real change regroups the view later through the
                // dispatcher instead of inside the setter.
                if (string.IsNullOrEmpty(value)) return;
                this._GroupText = value;
                this.OnPropertyChanged("GroupText");

                Application.Current.Dispatcher.BeginInvoke(() => { RefreshGroup(); });
            }
        }
    }
    /// <summary>
    /// Starts at the account label to match the AcctDesc grouping that the constructor adds.
    /// </summary>
    private string _GroupText = _GroupByAccountText;

    protected override void Dispose(bool disposing)
    {
        if (this.disposed) return;
        // The timer is touched only on explicit disposal. The finalizer path runs on the finalizer
        // thread, not on the dispatcher thread that owns the timer.
        if (disposing)
        {
            StartStopStatisTimer(false);  //关闭生命周期
        }
        this.disposed = true;

        base.Dispose(disposing);
    }

    // finalizer
    ~TradeSvcOrderSummaryViewModel()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// Starts true so the first tick loads data without waiting for an order update.
    /// </summary>
    private bool IsDirty { get; set; } = true;
    private object SyncObject = new object();
    private readonly ObservableCollection<TradeSvcOrderSummaryInstanceViewModel> _data = new ObservableCollection<TradeSvcOrderSummaryInstanceViewModel>();

    public TradeSvcOrderSummaryViewModel(string acct = null, string acctType = null, string symbol = null, string tradeSide = null)
    {
        this.acct = acct;
        this.acctType = acctType;
        this.symbol = symbol;

        this.DisplayName = Name;
        // The view starts grouped by AcctDesc, the same grouping RefreshGroup applies for the
        // account label.
        this.View = SyncNeedListCollecitonView.SafeCreateView(_data, new object());
        this.View.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
    }

    private void RefreshGroup()
    {
        if (this.View != null)
        {
            // Holds the view's SyncObject while regrouping. DeferRefresh batches the clear and the
            // add into a single refresh when the using block ends.
            lock (this.View.SyncObject)
            {
                using (this.View.DeferRefresh())
                {
                    // 如果在分组过程中有数据的刷新，会导致UI报错且渲染失败的问题，取消全表刷新
                    this.View.IsLiveGrouping = true;
                    this.View.GroupDescriptions.Clear();
                    this.View.LiveGroupingProperties.Clear();

                    // Any text other than the two known labels leaves the view ungrouped.
                    if (this.GroupText == _GroupByAccountText)
                    {
                        this.View.GroupDescriptions.Add(new PropertyGroupDescription("AcctDesc"));
                    }
                    else if (this.GroupText == _GroupBySymbolText)
                    {
                        this.View.GroupDescriptions.Add(new PropertyGroupDescription("SymbolDesc"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 订单更新事件回调函数
    /// </summary>
    private EventHandler _OrderUpdateEventHandler;

    /// <summary>
    /// 订单更新事件回调
    /// </summary>
    private void OrderUpdateEventHandler(object sender, EventArgs e)
    {
        IsDirty = true;  //脏数据标注，下个周期装载数据
    }

    /// <summary>
    /// 订单汇总界面运行时使用
    /// </summary>
    public override string DisplayName { get; set; }

    protected override void OnLoad(object param)
    {
        base.OnLoad(param);
        this.StartStopStatisTimer(true);
    }

    /// <summary>
    /// 添加/移除辅助数据集的计时器
    /// </summary>
    /// <param name="start"></param>
    private void StartStopStatisTimer(bool start)
    {
        if (start)
        {
            if (this._StatisRefreshTimer == null)
            {
                // The timer is tied to the dispatcher of the thread that calls OnLoad and ticks
                // every three seconds.
                this._StatisRefreshTimer = new DispatcherTimer() { IsEnabled = true };
                this._StatisRefreshTimer.Tick += _Timer_Tick;
                this._StatisRefreshTimer.Interval = TimeSpan.FromSeconds(3);
                this._StatisRefreshTimer.Start();
            }
            else
            {
                this._StatisRefreshTimer.IsEnabled = true;
            }
        }
        else
        {
            if (this._StatisRefreshTimer != null)
            {
                this._StatisRefreshTimer.IsEnabled = false;
            }
        }
    }

    private DispatcherTimer _StatisRefreshTimer;

    /// <summary>
    /// 监控数据是否需要加载（脏数据）
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _Timer_Tick(object sender, EventArgs e)
    {
        LoadData();
    }

    /// <summary>
    /// The flag is cleared before the update, so an order event that arrives during the reload
    /// marks the data dirty again for the next tick.
    /// </summary>
    private void LoadData()
    {
        // 重新加载数据
        if (IsDirty)
        {
            IsDirty = false;
            this.UpdateExecStatis();
        }
    }

    public void UpdateExecStatis(bool isFocusUpdate = false)
    {
        // Runs on every reload. Holding the delegate in a field keeps it reachable for as long as
        // this view model is.
        this._OrderUpdateEventHandler = this.OrderUpdateEventHandler;
        CATSOrderUpdateExAdapter.RegisterWeakRefreshEvent(this._OrderUpdateEventHandler);

        // An empty or null filter matches everything. For example, with acct set and symbol null,
        // every symbol of that account is kept.
        var filteredOrders = CATSOrderUpdateExAdapter.Singleton.SubOrders(null)
            .Where(p => (string.IsNullOrEmpty(this.acct) || p.Acct == this.acct)
                && (string.IsNullOrEmpty(this.acctType) || p.AcctType == this.acctType)
                && (string.IsNullOrEmpty(this.symbol) || p.Symbol == this.symbol));
        var orderInstances = CalExecStatisDatas(filteredOrders);

        // Matching relies on the row type's equality. Two rows built from the same Acct, AcctType
        // and Symbol must compare equal, or existing rows are dropped and added again.
        var dicItems = orderInstances.ToDictionary(p => p, p => p);
        // Walks backwards so that removing a row does not shift the indexes still to visit. A
        // matched row gets the new totals in place and its key leaves dicItems. A row with no
        // match is removed.
        for (int i = _data.Count - 1; i >= 0; i--)
        {
            var item = _data[i];
            if (dicItems.TryGetValue(item, out var inst))
            {
                item.PendingQty = inst.PendingQty;
                item.FilledQty = inst.FilledQty;
                item.CancelQty = inst.CancelQty;
                item.RejectQty = inst.RejectQty;

                dicItems.Remove(inst);
            }
            else
            {
                _data.Remove(item);
            }
        }
        // Only keys that had no existing row are left at this point, so these are appended as new
        // rows.
        _data.AddRange(dicItems.Keys);
    }

    #region Props
    /// <summary>
    /// 数据集
    /// </summary>
    public SyncNeedListCollecitonView View
    {
        get { return this._View; }
        set
        {
            if (this._View != value)
            {
                this._View = value;
                this.OnPropertyChanged("View");
            }
        }
    }
    protected SyncNeedListCollecitonView _View;
    private bool disposed;
    private string acct;
    private readonly string acctType;
    private readonly string symbol;
    #endregion


    #region 计算统计数据
    /// <summary>
    /// 计算指定的所，指定账户下所有合约的各个状态的数量汇总
    /// </summary>
    /// <param name="orderUpdates"></param>
    /// <returns></returns>
    public static List<TradeSvcOrderSummaryInstanceViewModel> CalExecStatisDatas(IEnumerable<OrderUpdateViewModel> orderUpdates)
    {
        var results = new List<TradeSvcOrderSummaryInstanceViewModel>();

        //按账户，合约，指定方向汇总各个状态的数量
        var dicGroup = new Dictionary<TradeSvcOrderSummaryInstanceViewModel, List<OrderUpdateViewModel>>();

        //请求数据时，缓存映射的数据
        CATSTagAdapter.Singleton.GetTags();

        //按账户，合约分组
        foreach (var orderUpdate in orderUpdates)
        {
            List<OrderUpdateViewModel> items = null;
            // A fresh row doubles as the dictionary key. Only Acct, AcctType and Symbol are set,
            // so orders that share these three fields land in one list.
            var groupKey = new TradeSvcOrderSummaryInstanceViewModel()
            {
                Acct = orderUpdate.Acct,
                AcctType = orderUpdate.AcctType,
                Symbol = orderUpdate.Symbol,
            };

            if (!dicGroup.TryGetValue(groupKey, out items))
            {
                items = new List<OrderUpdateViewModel>();
                dicGroup[groupKey] = items;
            }
            items.Add(orderUpdate);
        }

        // For each key, a rejected order adds its whole OrderQty to RejectQty and nothing to
        // PendingQty. Every other order adds OrderQty minus filled minus cancelled, floored at 0.
        // For example, an order of 100 with 30 filled and 20 cancelled plus a rejected order of 50
        // with nothing filled give pending 50, filled 30, cancel 20 and reject 50.
        foreach (var item in dicGroup)
        {
            // The account name comes from the static control list. The first entry with the same
            // type and account and a non-blank name wins; without one the name is empty.
            var rspItem = _TradeSvcControlItems.FirstOrDefault(x => x.accttype == item.Key.AcctType && x.acct == item.Key.Acct && !ExtensionMethods.IsNullOrEmptyOrWhiteSpace(x.acctname));

            item.Key.AcctName = rspItem != null ? rspItem.acctname : string.Empty;

            // 未成交
            item.Key.PendingQty = item.Value.Sum(p => p.Status == (int)Const.OrderStatus.Rejected ? 0 : System.Math.Max(0, p.OrderQty - p.FilledQty - p.CancelQty));
            // 已成交
            item.Key.FilledQty = item.Value.Sum(p => p.FilledQty);
            // 已撤单
            item.Key.CancelQty = item.Value.Sum(p => p.CancelQty);
            // 已拒绝
            item.Key.RejectQty = item.Value.Sum(p => p.Status == (int)Const.OrderStatus.Rejected ? p.OrderQty : 0);

            results.Add(item.Key);
        }

        return results;
    }
    #endregion

    public static string Name
    {
        get
        {
            return Res_OrderSummary;
        }
    }

    #region 交易服务控制列表数据
    /// <summary>
    /// A static initializer fills this once, on first use of the type, and this class never
    /// reassigns it. Accounts that appear later get blank names.
    /// </summary>
    private static List<OrderTradeSvcControlParamRspItem> _TradeSvcControlItems = CATSTradeSvcRccAdapter.GetInstance().GetTradeSvcRccItems();
    #endregion
}
