/*
 * Keeps the strategy's watch list of symbols as Instance objects, held both in an observable
 * collection for binding and in a dictionary keyed by symbol, with both guarded by InstancesLock.
 * Import adds only symbols not already listed, attaches their PMS position and subscribes them,
 * while Remove unsubscribes the selected items and drops them from both collections. Account asset
 * updates refresh each Instance's trade-account position. The clearance command builds sell orders
 * for a fraction of each sellable holding, submits them in sub-batches and logs the results. Each
 * Instance turns market data into deviation values and forwards frames to its buy session and,
 * when held and sellable, to its sell session.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Contracts;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.BuyNS;
using WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS.SellNS;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy.BuyLowSellHighNS
{
    public class OptionalStock : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Guards both _Items and Dic; every add, remove and iteration in this class that needs
        /// consistency takes it. It is also handed to the collection's synchronization, so bound
        /// views read _Items under the same lock.
        /// </summary>
        public readonly object InstancesLock = new();
        /// <summary>
        /// Indexes the same Instance objects as _Items by symbol. Import checks it before adding,
        /// so a symbol appears at most once, and Remove deletes from both in the same locked block.
        /// </summary>
        public Dictionary<string, Instance> Dic { get; private set; } = new Dictionary<string, Instance>();

        protected ObservableCollection<Instance> _Items = new();

        private bool disposed;

        public OptionalStock()
        {
            // Ties _Items to InstancesLock so changes made under that lock can be shown by bound
            // views.
            _Items.EnableCollectionSynchronization(InstancesLock);
        }

        /// <summary>
        /// Subscribes to asset updates and then pulls the current positions once; with the list
        /// still empty, that first pull changes nothing.
        /// </summary>
        public OptionalStock(BuyLowSellHigh buyLowSellHigh) : this()
        {
            this.buyLowSellHigh = buyLowSellHigh;
            buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.AssetUpdateEvent += AccountSymbol_AssetUpdateEvent;
            UpdatePosition();
        }

        /// <summary>
        /// Reuses the event handler with the account's current state, so a refresh and an event
        /// update take the same path.
        /// </summary>
        private void UpdatePosition()
        {
            AccountSymbol_AssetUpdateEvent(buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol);
        }

        /// <summary>
        /// Only symbols already in Dic are updated; positions for unknown symbols are ignored, and
        /// instances not named in items keep their previous PMSPosition.
        /// </summary>
        internal void UpdatePosition(IEnumerable<PMSPosition> items)
        {
            lock (InstancesLock)
            {
                foreach (var item in items)
                {
                    if (Dic.TryGetValue(item.sSymbol, out var instance))
                    {
                        instance.PMSPosition = item;
                    }
                }
            }
        }

        /// <summary>
        /// Runs under InstancesLock because Import and Remove change _Items, and iterating a
        /// collection while it changes throws. Each instance's Position becomes whatever the
        /// account returns for its symbol, which may be null.
        /// </summary>
        private void AccountSymbol_AssetUpdateEvent(AccountSymbol obj)
        {
            lock (InstancesLock)
            {
                foreach (var instance in _Items)
                {
                    instance.Position = obj.GetPositon(instance.Symbol);
                }
            }
        }

        /// <summary>
        /// Standard dispose pattern; the finalizer is suppressed once disposal has run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only records that disposal happened, so repeated calls return at once and release
        /// nothing else.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            disposed = true;
        }

        ~OptionalStock()
        {
            Dispose(false);
        }

        #region ClearanceCommand

        private ICommand _ClearanceCommand;
        /// <summary>
        /// Set only by the BuyLowSellHigh constructor; the commands and UpdatePosition all reach
        /// the account and category through it.
        /// </summary>
        private BuyLowSellHigh buyLowSellHigh;

        /// <summary>
        /// Created lazily on first access and then reused. The parameter is a divisor n, and the
        /// command sells 1/n of each sellable holding at the BID_1 price type.
        /// </summary>
        public ICommand ClearanceCommand
        {
            get
            {
                if (_ClearanceCommand == null)
                {
                    _ClearanceCommand = new AsyncCommand<object>(
                        async param =>
                        {
                            try
                            {
                                // A parameter that is not a boxed int makes this cast throw, which
                                // the outer catch shows as an error.
                                var divisor = (int)param;
                                // Validation runs before the confirmation prompt, so an invalid
                                // list never reaches the user's Yes/No choice.
                                Check();
                                // Answering No returns before any order is built.
                                if (!MessageBoxUtils.WPFMessageBox.YesNo($"是否清仓{_Items.Count}股票1/{divisor}持仓？"))
                                {
                                    return;
                                }
                                var stopwatch = System.Diagnostics.Stopwatch.StartNew();
                                var buf = new List<OrderParamViewModel>();

                                var accountSymbol = buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol;
                                foreach (var instance in _Items)
                                {
                                    var pMSPosition = buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.GetPMSPosition(buyLowSellHigh.category, instance.Symbol);
                                    var position = accountSymbol.GetPositon(instance.Symbol);
                                    // Symbols missing either the PMS position or the trade-account
                                    // position are skipped.
                                    if (pMSPosition != null && position != null)
                                    {
                                        // Takes the smaller of the strategy's net quantity and the
                                        // account's enabled quantity, then applies the fraction.
                                        // Example: net 1000, enabled 800 and divisor 2 pass 800
                                        // with 0.5 to GetSellRoundLotSizeQty, which returns the
                                        // order quantity.
                                        var qty = Helpers.GetSellRoundLotSizeQty(instance.Symbol,
                                        (int)Math.Min(pMSPosition.nNetQty, position.m_nEnabledQty), 1d / divisor);
                                        // A zero quantity or a symbol on the not-sell list
                                        // produces no order.
                                        if (qty > 0 && !buyLowSellHigh.ComprehensiveStrategyViewModel.IsInNotSellList(instance.Symbol))
                                        {
                                            var op = buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(buyLowSellHigh.category);
                                            // The Instance is stored in Tag so that results can be
                                            // mapped back to their symbols when logging.
                                            op.Tag = instance;
                                            op.CorrId = nameof(ConstParam.FastTradingAttackSelling);
                                            op.Symbol = instance.Symbol;
                                            op.TradeSide = "2";
                                            // The price type text is the Description attribute of
                                            // PkType.BID_1.
                                            op.PriceType = Helpers.GetCustomAttributeDescription(PkType.BID_1);
                                            op.IsMoneyAmount = false;
                                            op.AmountValue = qty;
                                            // Orders go into buf in _Items order; the result
                                            // offsets below index into this list.
                                            buf.Add(op);
                                        }
                                    }
                                }
                                int count = 0;
                                int success = 0;
                                string append = null;
                                // Each sub-batch carries its Orders and a Result task. The orders
                                // are registered with both order managers before the result is
                                // awaited, and a failure marks them failed in both, so later
                                // batches still get submitted.
                                foreach (var item in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderResultTask(buf))
                                {
                                    var orders = item.Orders;
                                    try
                                    {
                                        buyLowSellHigh.ComprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(orders);
                                        buyLowSellHigh.OrderUpdateMng.AppendNewOrder(orders);
                                        var r = await item.Result;
                                        r.CheckResults();
                                        // count totals results across all batches and is what the
                                        // closing splash reports.
                                        count += r.Results.Count;
                                        success += r.Results.Count(p => p.IsSuccess);
                                        // When a batch returns one result per order, result i
                                        // belongs to buf[Offset + i]. For example, Offset 20 with
                                        // i 3 gives buf[23], so each log line names its symbol,
                                        // price type and quantity.
                                        if (r.Results.Count == r.Count)
                                        {
                                            for (int i = 0; i < r.Results.Count; i++)
                                            {
                                                var op = buf[i + r.Offset];
                                                var instance = (Instance)op.Tag;
                                                var result = r.Results[i];
                                                CSUtils.Log(buyLowSellHigh.AsyncLog, instance.Symbol, $"PriceType:{op.PriceType},Qty:{op.AmountValue},{result}");
                                            }
                                        }
                                        else
                                        {
                                            // Otherwise orders were split and results no longer
                                            // line up with buf, so each result is posted as-is
                                            // with this note.
                                            append = ",存在拆单，无法显示OrderNo";
                                            foreach (var result in r.Results)
                                            {
                                                buyLowSellHigh.AsyncLog.Post($"{result},{append}");
                                            }
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        if (orders != null)
                                        {
                                            buyLowSellHigh.ComprehensiveStrategyViewModel.AllStockMng.FailOrder(orders);
                                            buyLowSellHigh.OrderUpdateMng.FailOrder(orders);
                                        }
                                    }
                                }
                                // Reports the number of results received, not the number that
                                // succeeded.
                                DlgHelper.ShowSplashTimeOut($"已提交{count}订单");
                            }
                            catch (Exception e)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(e);
                            }
                        },
                        param => true);
                }
                return _ClearanceCommand;
            }
        }

        #endregion ClearanceCommand

        /// <summary>
        /// Validation of the watch list, shared by the clearance command before its prompt.
        /// </summary>
        public void Check()
        {
            Checks.CheckOptionalShares(_Items);
        }

        /// <summary>
        /// Throws unless at least one instance has a trade-account position. All() is true on an
        /// empty sequence, so an empty list throws as well.
        /// </summary>
        public void CheckPosition()
        {
            if (_Items.All(p => p.Position == null))
            {
                throw new Exception(ResourcesHelper.GetResource("Res_NoPosition_WuChiCang"));
            }
        }

        #region ImportCommand

        private ICommand _ImportCommand;

        /// <summary>
        /// Enabled only while the strategy reports IsIdel(). An empty import returns without
        /// touching the lists. Each new symbol gets its PMS position, is added to both collections
        /// under the lock, and the whole new group is subscribed in one call.
        /// </summary>
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    _ImportCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                var hashSet = DlgHelper.ImportOptionalStock();
                                if (hashSet.Count == 0)
                                {
                                    return;
                                }
                                lock (InstancesLock)
                                {
                                    var classArr = new List<Instance>();
                                    // Symbols already in Dic are skipped, so re-importing the same
                                    // file adds nothing twice.
                                    foreach (var item in hashSet.Where(p => !Dic.ContainsKey(p)))
                                    {
                                        var instance = new Instance()
                                        {
                                            Symbol = item
                                        };

                                        {
                                            var position = buyLowSellHigh.ComprehensiveStrategyViewModel.AccountSymbol.GetPMSPosition(buyLowSellHigh.category, item);
                                            instance.PMSPosition = position;
                                        }

                                        _Items.Add(instance);
                                        classArr.Add(instance);
                                        Dic.Add(instance.Symbol, instance);
                                    }
                                    // Called with only the newly added instances, so existing ones
                                    // are not subscribed again.
                                    classArr.Subscripts();
                                }
                                // Runs after the lock is released and fills Position for every
                                // item, including the new ones.
                                UpdatePosition();
                            }
                            catch (Exception e)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(e);
                            }
                        }, param => buyLowSellHigh.IsIdel());
                }
                return _ImportCommand;
            }
        }

        #endregion ImportCommand

        #region RemoveCommand

        private ICommand _RemoveCommand;

        /// <summary>
        /// Enabled only while the strategy reports IsIdel(). The parameter must be an IList of
        /// Instance, typically the view's selection. It is copied into a new list first, so
        /// removing from Items does not change the list being iterated.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (_RemoveCommand == null)
                {
                    _RemoveCommand = new RelayCommand(
                        param =>
                        {
                            try
                            {
                                var selectedItems = ((System.Collections.IList)param).Cast<Instance>().ToList();
                                if (selectedItems.Count == 0)
                                {
                                    // An empty selection is reported as an error instead of being
                                    // silently ignored.
                                    throw new Exception(ResourcesHelper.GetResource("Res_SelectAtLeastOneItem"));
                                }
                                // A single item is named by its commodity name; several are shown
                                // as a count followed by the localized term.
                                var append = selectedItems.Count == 1 ? selectedItems[0].Symbol.GetCommodityName() : selectedItems.Count + $" {ResourcesHelper.GetResource("Res_Term")}";
                                if (!MessageBoxUtils.WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_Delete_ShiFouShanChu") + " " + append + "？")) return;
                                lock (InstancesLock)
                                {
                                    // Unsubscribes the selected instances before removing them,
                                    // inside the same lock as the removal.
                                    selectedItems.UnSubscripts();
                                    foreach (var instance in selectedItems)
                                    {
                                        Items.Remove(instance);
                                        Dic.Remove(instance.Symbol);
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                MessageBoxUtils.WPFMessageBox.ShowError(e);
                            }
                        }, param => buyLowSellHigh.IsIdel());
                }
                return _RemoveCommand;
            }
        }

        #endregion RemoveCommand

        /// <summary>
        /// Exposes _Items for binding; the setter raises a notification only when a different
        /// collection is assigned.
        /// </summary>
        public ObservableCollection<Instance> Items
        {
            get => _Items;
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

    }

    /// <summary>
    /// One watched symbol, holding its latest deviation values, display texts, buy and sell
    /// sessions, PMS position and trade-account position.
    /// </summary>
    public class Instance : NotifyMD
    {
        #region AveragePriceDeviation

        /// <summary>
        /// Refreshed from MDataFrame on every market-data update whose three inputs are all valid.
        /// </summary>
        protected double _AveragePriceDeviation;

        public double AveragePriceDeviation
        {
            get => _AveragePriceDeviation;
            set
            {
                if (_AveragePriceDeviation != value)
                {
                    _AveragePriceDeviation = value;
                    OnPropertyChanged("AveragePriceDeviation");
                }
            }
        }

        #endregion AveragePriceDeviation

        #region PriceAverageDeviation

        /// <summary>
        /// Updated together with AveragePriceDeviation from the same frame.
        /// </summary>
        protected double _PriceAverageDeviation;

        public double PriceAverageDeviation
        {
            get => _PriceAverageDeviation;
            set
            {
                if (_PriceAverageDeviation != value)
                {
                    _PriceAverageDeviation = value;
                    OnPropertyChanged("PriceAverageDeviation");
                }
            }
        }

        #endregion PriceAverageDeviation

        public Instance()
        {

        }

        #region Message

        protected string _Message;

        public string Message
        {
            get => _Message;
            set
            {
                if (_Message != value)
                {
                    _Message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        #endregion Message

        #region ToolTip

        protected string _ToolTip;

        public string ToolTip
        {
            get => _ToolTip;
            set
            {
                if (_ToolTip != value)
                {
                    _ToolTip = value;
                    OnPropertyChanged("ToolTip");
                }
            }
        }

        #endregion ToolTip

        /// <summary>
        /// Volatile so that OnNotifyMD sees the latest session reference written by AutoBuy or the
        /// setter without taking a lock.
        /// </summary>
        private volatile BuyNS.InstanceSession _BuyInstanceSession;

        /// <summary>
        /// If any of Zjcj, Cjjj or ZDF is null, NaN or infinite, the update is dropped and the
        /// deviations keep their previous values. Otherwise the deviations are always refreshed,
        /// the buy session gets every frame, and the sell session gets a frame only when a
        /// trade-account position exists and the symbol is not on the not-sell list.
        /// </summary>
        public override void OnNotifyMD(BasicMDViewModel md)
        {
            var zjcj = md.Zjcj?.Value;
            var cjjj = md.Cjjj?.Value;
            var zdf = md.ZDF?.Value;
            if (zjcj.IsNullNaNOrInfinityDouble() ||
                cjjj.IsNullNaNOrInfinityDouble() ||
                zdf.IsNullNaNOrInfinityDouble()
                )
                return;
            var MDataFrame = new MDataFrame(Symbol)
            {
                Price = zjcj.Value,
                Average = cjjj.Value,
                ZDF = zdf.Value,
                Tag = this
            };
            AveragePriceDeviation = MDataFrame.AveragePriceDeviation;
            PriceAverageDeviation = MDataFrame.PriceAverageDeviation;
            // With neither session attached, only the displayed deviations are updated.
            if (_BuyInstanceSession == null && _SellInstanceSession == null) return;
            _BuyInstanceSession?.Session?.Post(MDataFrame);
            if (Position != null) //有仓位
            {
                var sellSession = _SellInstanceSession?.Session;
                if (sellSession != null)
                {
                    if (sellSession.BuyLowSellHigh.ComprehensiveStrategyViewModel.IsInNotSellList(Symbol))
                    {
                        // A null Processor makes this comparison null rather than false, so
                        // nothing is logged in that case. The log is written only while the
                        // processor is still running.
                        if (sellSession?.Processor?.IsCompleted == false)
                        {
                            CSUtils.Log(sellSession.BuyLowSellHigh.AsyncLog, Symbol, "在不卖列表");
                        }
                    }
                    else
                    {
                        sellSession.Post(MDataFrame);
                    }
                }
            }
        }

        public BuyNS.InstanceSession BuyInstanceSession
        {
            get => _BuyInstanceSession;
            set
            {
                if (_BuyInstanceSession != value)
                {
                    _BuyInstanceSession = value;
                    OnPropertyChanged("BuyInstanceSession");
                }
            }
        }

        /// <summary>
        /// Creates a fresh per-instance buy session each call, replacing the previous reference.
        /// </summary>
        internal void AutoBuy(BuyNS.Session buySession)
        {
            this.BuyInstanceSession = new BuyNS.InstanceSession(buySession, this);
        }

        /// <summary>
        /// Volatile for the same reason as _BuyInstanceSession, since OnNotifyMD reads it without a
        /// lock.
        /// </summary>
        private volatile SellNS.InstanceSession _SellInstanceSession;

        public SellNS.InstanceSession SellInstanceSession
        {
            get => _SellInstanceSession;
            set
            {
                if (_SellInstanceSession != value)
                {
                    _SellInstanceSession = value;
                    OnPropertyChanged("SellInstanceSession");
                }
            }
        }

        internal void AutoSell(SellNS.Session sellSession)
        {
            SellInstanceSession = new SellNS.InstanceSession(sellSession, this);
        }

        protected PMSPosition _PMSPosition;

        /// <summary>
        /// Has no equality check, so every assignment notifies, including NetQty, which is derived
        /// from this value.
        /// </summary>
        public PMSPosition PMSPosition
        {
            get => _PMSPosition;
            set
            {
                _PMSPosition = value;
                OnPropertyChanged("PMSPosition");
                OnPropertyChanged("NetQty");
            }
        }

        /// <summary>
        /// Zero when no PMS position is attached.
        /// </summary>
        public long NetQty => _PMSPosition?.nNetQty ?? 0;

        protected CATSBizTradeAcctPosition _Position;

        public readonly object PositionLock = new();

        /// <summary>
        /// Both quantities read zero when no trade-account position is set.
        /// </summary>
        public long CurrentQty => _Position?.m_nCurrentQty ?? 0;

        public long EnabledQty => _Position?.m_nEnabledQty ?? 0;

        /// <summary>
        /// Has no equality check, so a refresh with the same object still updates bindings for the
        /// two quantities derived from it.
        /// </summary>
        public CATSBizTradeAcctPosition Position
        {
            get => _Position;
            set
            {
                _Position = value;
                OnPropertyChanged("Position");
                OnPropertyChanged("CurrentQty");
                OnPropertyChanged("EnabledQty");
            }
        }
    }

    /// <summary>
    /// Pairs an order view model with an order number that raises a notification only when it
    /// changes.
    /// </summary>
    public class OrderUpdate : ViewModelBase
    {
        public Trade.OrderUpdateViewModel Order { get; internal set; }

        protected string _OrderNo;

        /// <summary>
        /// Notifies only when the number actually changes.
        /// </summary>
        public string OrderNo
        {
            get => _OrderNo;
            set
            {
                if (_OrderNo != value)
                {
                    _OrderNo = value;
                    OnPropertyChanged("OrderNo");
                }
            }
        }
    }
}
