/*
 * Runs a basket-buy strategy over a user-imported list of symbols and turns it into batched buy
 * orders. Each instance lives in both `_Items` (bound through `View`) and `Dic` (keyed by symbol),
 * and both change only under `InstancesLock`. `Start` resets the per-instance sessions, clones and
 * rescales `Param`, and hands off to `GetResults`. On a thread-pool task, `GetResults` filters
 * each symbol by quote and rise limits, then sizes it against a per-symbol cap and a shared total
 * budget. When ordering, it sends the orders in sub-batches on a second task that owns a per-run
 * `OrderUpdateMng`. `UpdateOrders` later attaches incoming order updates to the matching
 * instances.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Common.Commands;
using WCATSWPF.Const;
using WCATSWPF.Contracts;
using WCATSWPF.Helper;
using WCATSWPF.Model;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class BasketBuying : ViewModelBase, IInstances<BasketBuyingNS.Instance>
    {
        /// <summary>
        /// Category passed to the session order manager and to every order parameter built here;
        /// the constructor passes the same enum value directly.
        /// </summary>
        private const CategoryEnum category = CategoryEnum.Category_LZMR;

        private ComprehensiveStrategyViewModel comprehensiveStrategyViewModel;

        public ComprehensiveStrategyViewModel ComprehensiveStrategyViewModel
        {
            get { return comprehensiveStrategyViewModel; }
        }

        private TimerEx _orders;
        public OrderUpdateMng OrderUpdateMng { get; private set; }

        /// <summary>
        /// One lock guards `_Items` and `Dic` together, so the list and the symbol index never
        /// disagree about which instances exist.
        /// </summary>
        public object InstancesLock { get; private set; } = new object();
        public Dictionary<string, BasketBuyingNS.Instance> Dic { get; private set; } = new Dictionary<string, BasketBuyingNS.Instance>();
        protected ObservableCollection<BasketBuyingNS.Instance> _Items = new ObservableCollection<BasketBuyingNS.Instance>();
        protected BasketBuyingNS.Param _Param = new BasketBuyingNS.Param();
        /// <summary>
        /// Built once per type from every `BasketBuyingPriceType` value that carries a
        /// `PkTypeAttribute`. Values without the attribute have no key, so only the sell-price
        /// cases in `GetOrderModel` may index it.
        /// </summary>
        private static readonly Dictionary<BasketBuyingPriceType, PkTypeAttribute> _AttackPriceTypeDic =
            EnumHelper.GetEnumValues<BasketBuyingPriceType>().Select(p => new { p, a = Helpers.GetAttribute<PkTypeAttribute>(p) })
            .Where(a => a.a != null).Select(a => Tuple.Create(a.p, a.a)).ToDictionary(p => p.Item1, p => p.Item2);

        public FocusManagerLogicBox FocusLogicBox { get; set; } = new FocusManagerLogicBox();

        /// <summary>
        /// Wires the view model to its parent. The non-session order manager, category position and
        /// order timer all come from the parent for the basket-buy category.
        /// </summary>
        public BasketBuying(ComprehensiveStrategyViewModel comprehensiveStrategyViewModel)
        {
            this.comprehensiveStrategyViewModel = comprehensiveStrategyViewModel;
            CSUtils.Initialize(this);

            // The collection view is created over `_Items` with the same lock used for every edit
            // of the list.
            View = SyncNeedListCollecitonView.SafeCreateView(_Items, InstancesLock);

            // Rows with the largest allocated quantity come first. Rows that were not allocated
            // keep the quantity of a fresh `BuySession`.
            Helpers.Sort(View,
                (name, old) => ListSortDirection.Descending, "BuySession.Qty");

            OrderUpdateMng = comprehensiveStrategyViewModel.GetOrderUpdateMng(CategoryEnum.Category_LZMR, false);
            _CategoryPosition = comprehensiveStrategyViewModel.GetCategoryPosition(CategoryEnum.Category_LZMR, OrderUpdateMng);
            _orders = comprehensiveStrategyViewModel.AccountSymbol.InitOrders(OrderUpdateMng, this);
        }

        public CategoryPosition CategoryPosition
        {
            get { return _CategoryPosition; }
            set
            {
                if (_CategoryPosition != value)
                {
                    _CategoryPosition = value;
                    OnPropertyChanged(nameof(CategoryPosition));
                }
            }
        }
        protected CategoryPosition _CategoryPosition;

        public SyncNeedListCollecitonView View { get; set; }

        private ICommand _ImportCommand;
        public ICommand ImportCommand
        {
            get
            {
                return _ImportCommand ?? (_ImportCommand = new RelayCommand(
                    param =>
                    {
                        try
                        {
                            // The import dialog returns the chosen symbols. An empty result ends
                            // the command without touching the list.
                            var symbols = DlgHelper.ImportOptionalStock();
                            if (symbols.Count == 0) return;

                            lock (InstancesLock)
                            {
                                var list = new List<BasketBuyingNS.Instance>();
                                // `Where` is evaluated lazily while `Dic` is filled inside the
                                // loop, so a symbol repeated within the same import is added only
                                // once, and symbols already present are skipped.
                                foreach (var symbol in symbols.Where(p => !Dic.ContainsKey(p)))
                                {
                                    var instance = new BasketBuyingNS.Instance
                                    {
                                        Symbol = symbol,
                                    };
                                    _Items.Add(instance);
                                    list.Add(instance);
                                    Dic.Add(instance.Symbol, instance);
                                }

                                // Subscribes only the newly added instances, not the whole list.
                                Common.Helpers.Subscripts(list);
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    },
                    param =>
                    {
                        return true;
                    }
                ));
            }
        }

        private ICommand _RemoveCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return _RemoveCommand ?? (_RemoveCommand = new RelayCommand(
                    param =>
                    {
                        try
                        {
                            // The command parameter is the grid's selected items. An empty
                            // selection raises an error that the catch block shows to the user.
                            var dels = ((IList)param).Cast<BasketBuyingNS.Instance>().ToList();
                            if (dels.Count == 0)
                                throw new Exception(ResourcesHelper.GetResource("Res_SelectAtLeastOneItem"));

                            // The confirmation names the commodity when one row is selected,
                            // otherwise it shows the count followed by a term label.
                            var desc = dels.Count == 1 ? WHelper.GetCommodityName(dels[0].Symbol) :
                                $"{dels.Count} {ResourcesHelper.GetResource("Res_Term")}";
                            if (!WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_Delete_ShiFouShanChu") + " " + desc + "？")) return;

                            lock (InstancesLock)
                            {
                                // Unsubscribes before removing, while the lock is still held, so
                                // no instance leaves the list with a live subscription.
                                Common.Helpers.UnSubscripts(dels);
                                foreach (var del in dels)
                                {
                                    Items.Remove(del);
                                    Dic.Remove(del.Symbol);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WPFMessageBox.ShowError(ex);
                        }
                    },
                    param =>
                    {
                        return true;
                    }
                ));
            }
        }

        public ObservableCollection<BasketBuyingNS.Instance> Items
        {
            get { return _Items; }
            set
            {
                if (_Items != value)
                {
                    _Items = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        public BasketBuyingNS.Param Param
        {
            get { return _Param; }
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        protected SelectionContainer _SelectionContainer = new SelectionContainer();
        public SelectionContainer SelectionContainer
        {
            get { return _SelectionContainer; }
            set
            {
                if (_SelectionContainer != value)
                {
                    _SelectionContainer = value;
                    OnPropertyChanged(nameof(SelectionContainer));
                }
            }
        }

        private ICommand _AllocateCommand;
        public ICommand AllocateCommand
        {
            get
            {
                return _AllocateCommand ?? (_AllocateCommand = new AsyncCommand<object>(async _ =>
                {
                    try
                    {
                        // Computes the allocation and shows the count in a splash, but sends no
                        // orders.
                        await Start(false, true);
                    }
                    catch (Exception ex)
                    {
                        WPFMessageBox.ShowError(ex);
                    }
                }, _ =>
                {
                    return true;
                }));
            }
        }

        private ICommand _BasketBuyingCommand;
        public ICommand BasketBuyingCommand
        {
            get
            {
                return _BasketBuyingCommand ?? (_BasketBuyingCommand = new AsyncCommand<object>(async _ =>
                {
                    try
                    {
                        // A dry run without a splash builds the order list that is shown for
                        // confirmation.
                        var list = await Start(false, false);
                        if (list.Count == 0)
                        {
                            throw new Exception("无标的触发");
                        }
                        if (WPFMessageBox.YesNo($"是否购买{list.Count}股票:\r\n{String.Join(Environment.NewLine, list.Select(p => $"{WHelper.GetCommodityName(p.Instance.Symbol)}: 委托:{p.Order.AmountValue},价格:{p.Order.PriceValue:N2}"))}"))
                        {
                            // The confirmed run calls `Start` again, so allocation is recomputed
                            // from the quotes current at that moment rather than reusing the
                            // previewed list.
                            await Start(true, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        WPFMessageBox.ShowError(ex);
                    }
                }, _ =>
                {
                    return true;
                }));
            }
        }

        protected BasketBuyingNS.Result _Result;
        public BasketBuyingNS.Result Result
        {
            get
            {
                return _Result;
            }
            set
            {
                if (_Result != value)
                {
                    _Result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        public readonly ConcurrentDictionary<string, OrderUpdateViewModel> UpdateOrdersDic = new ConcurrentDictionary<string, OrderUpdateViewModel>();
        /// <summary>
        /// Each update is cached by order number before matching. An update that arrives before an
        /// instance knows its order number can still be linked on a later call.
        /// </summary>
        internal void UpdateOrders(List<OrderUpdateViewModel> list)
        {
            foreach (var item in list)
            {
                UpdateOrdersDic[item.OrderNo] = item;
            }
            lock (InstancesLock)
            {
                // Under the instance lock, every instance whose `BuySession` has a non-empty order
                // number present in the cache gets the latest update for it.
                foreach (var instance in _Items)
                {
                    var orderNo = instance.BuySession?.OrderNo;
                    if (!string.IsNullOrEmpty(orderNo) && UpdateOrdersDic.TryGetValue(orderNo, out var item))
                    {
                        instance.OrderUpdate = item;
                    }
                }
            }
        }

        #region 总金额下单结构
        /// <summary>
        /// Pairs an allocated instance with the order parameters built for it. The list of these is
        /// both the preview result and the sending input.
        /// </summary>
        public class BuyInstance
        {
            public BasketBuyingNS.Instance Instance { get; internal set; }
            public OrderParamViewModel Order { get; internal set; }
        }

        /// <summary>
        /// Set only for an order run. `GetResults` moves it into the sending task and then clears
        /// this field.
        /// </summary>
        OrderUpdateMng sessionMng;

        /// <summary>
        /// `isOrder` chooses between sending orders and just allocating. `isShowSplash` chooses
        /// whether the run ends with a summary splash.
        /// </summary>
        private async Task<List<BuyInstance>> Start(bool isOrder, bool isShowSplash = true)
        {
            Param.Check();
            Common.Checks.CheckOptionalShares(_Items);

            Result = new BasketBuyingNS.Result();
            // Works on a snapshot of the list. The reset clears the previous run's message and
            // session, so rows left out this time show no stale quantity.
            var values = _Items.ToList();
            foreach (var instance in values)
            {
                instance.Message = null;
                instance.BuySession = new BasketBuyingNS.BuySession();
            }

            // Each order run gets a fresh session manager, created with `true` where the
            // constructor's manager uses `false`.
            if (isOrder)
            {
                sessionMng = this.ComprehensiveStrategyViewModel.GetOrderUpdateMng(category, true);
            }
            try
            {
                // Param is cloned through XML serialization, because the scaling in the next
                // overload would otherwise change the values bound to the UI.
                return await Start(values, Common.XmlSerializerHelper.CloneByXmlSerializer(Param), isOrder, isShowSplash);
            }
            finally
            {
                // The session manager lives only for one order run. It is disposed when the sending
                // task finishes, or once Start returns if no sending task took it over.
                sessionMng?.Dispose();
            }
        }

        private async Task<List<BuyInstance>> Start(List<BasketBuyingNS.Instance> values, BasketBuyingNS.Param param, bool isOrder, bool isShowSplash)
        {
            // Amounts are entered in units of 10,000 and limits in percent. For example,
            // `BuyTotal` 50 becomes 500,000 and `IncreaseUpperLimit` 5 becomes 0.05, which is the
            // scale of the `ZDF` rise value.
            param.BuyTotal *= 10000;
            param.BuyUpperLimit *= 10000;
            param.IncreaseUpperLimit = param.IncreaseUpperLimit / 100.0;
            param.IncreaseLowerLimit = param.IncreaseLowerLimit / 100.0;
            WHelper.Log(LogLevel.Info, param.ToString());

            var account = this.ComprehensiveStrategyViewModel.AccountSymbol.Account;

            var results = await GetResults(values, param, isOrder, isShowSplash);

            return results;
        }

        private async Task<List<BuyInstance>> GetResults(List<BasketBuyingNS.Instance> values, BasketBuyingNS.Param param, bool isOrder, bool isShowSplash)
        {
            // The whole allocation runs on the thread pool with the parent's cancellation token.
            // `_Result` and instance fields are therefore written off the UI thread.
            var buyOrders = await Task.Run(() =>
            {
                var list = new List<BuyInstance>();

                double totalAmt = 0;
                // Instances are taken in list order, so earlier rows use the total budget first.
                for (int i = 0; i < values.Count; ++i)
                {
                    var instance = values[i];
                    var price = instance.MDViewModel?.Zjcj?.Value;
                    if (Helpers.IsNullNaNOrInfinityDouble(price))
                    {
                        instance.Message = "没有价格";
                        continue;
                    }

                    var increase = instance.MDViewModel?.ZDF?.Value;
                    if (Helpers.IsNullNaNOrInfinityDouble(increase))
                    {
                        instance.Message = "没有涨跌幅";
                        continue;
                    }

                    // The parent's setting can veto a buy based on the rise alone. Its message is
                    // shown on the row.
                    if (!comprehensiveStrategyViewModel.Setting.CanBuy(increase.Value, out var message))
                    {
                        instance.Message = message;
                        continue;
                    }
                    // Only rises inside the closed range [lower, upper] go on. With limits
                    // 0.02–0.05, a rise of 0.06 is skipped here.
                    if (increase < param.IncreaseLowerLimit || increase > param.IncreaseUpperLimit)
                    {
                        instance.Message = $"未触发:{increase:P4} < 涨幅下限:{param.IncreaseLowerLimit:P4} || {increase:P4} > 涨幅上限:{param.IncreaseUpperLimit:P4}";
                        WHelper.Log(LogLevel.Info, instance.Message);
                        continue;
                    }

                    var symbol = instance.Symbol;

                    // 单票限额
                    double buyAmt = comprehensiveStrategyViewModel.GetBuyAmt(symbol);
                    // The per-symbol cap is the setting times 10,000, less what the parent reports
                    // as already bought for this symbol. For example, a cap of 30 with 100,000
                    // used leaves 200,000.
                    var maxAmt = comprehensiveStrategyViewModel.Setting.MaxAmountOfSingleSymbol * 10000;
                    double restAmt = maxAmt - buyAmt;
                    if (restAmt <= 0)
                    {
                        instance.Message = $"最大限额:{maxAmt},已使用:{buyAmt},还剩:{restAmt} <= 0";
                        WHelper.Log(LogLevel.Info, instance.Message);
                        continue;
                    }
                    // The amount per symbol is the smaller of the per-order upper limit and the
                    // cap's remainder.
                    var amt = Math.Min(param.BuyUpperLimit, restAmt);
                    if (amt <= 0)
                    {
                        instance.Message = $"单票最大限额:还剩:{amt}";
                        WHelper.Log(LogLevel.Info, instance.Message);
                        continue;
                    }

                    // When this symbol would go over the total budget, it gets only the remainder,
                    // and only if that remainder is at least the symbol's minimum amount. Example:
                    // budget 500,000, with 400,000 used and an amount of 200,000, gives a
                    // remainder of 100,000.
                    var total = totalAmt + amt;
                    if (total > param.BuyTotal)
                    {
                        var a = param.BuyTotal - totalAmt;  // 剩余部分能购买的额度
                        var minAmt = Helpers.GetMinAmt(instance.Symbol);
                        // A symbol without a usable minimum amount is skipped silently, with no
                        // row message.
                        if (Helpers.IsNaNOrInfinityDouble(minAmt)) continue;
                        if (a < minAmt)
                        {
                            // 停止购买
                            instance.Message = $"停止购买总金额还剩:{a} < {minAmt}";
                            WHelper.Log(LogLevel.Info, instance.Message);
                            // `break`, not `continue`: once the remainder is below one symbol's
                            // minimum, no later symbol is sized at all.
                            break;
                        }
                        amt = a;
                    }
                    // `totalAmt` advances by the uncapped sum, even when `amt` was cut to the
                    // remainder or the order model below turns out invalid. After a cut it exceeds
                    // `BuyTotal`, so the next symbol's remainder is negative.
                    totalAmt = total;

                    // Price and lot-rounded quantity come from the chosen price type. A zero price
                    // or quantity makes the model invalid, and the row gets no order.
                    var fillData = GetOrderModel(instance, amt, price.Value, param.PriceType);
                    if (fillData.IsValidate)
                    {
                        instance.BuySession.Qty = fillData.Qty;
                        instance.BuySession.Price = fillData.Price;
                        instance.BuySession.RaiseAmtChanged();

                        // Totals count every allocated row before anything is sent, so an order
                        // run counts rows that may later fail to send.
                        _Result.Allocated++;
                        _Result.TotalAmt += instance.BuySession.Amt;

                        // A fresh order parameter from the account is filled in. Trade side "1" is
                        // used for every row here.
                        var param2 = comprehensiveStrategyViewModel.AccountSymbol.GetOrderParamViewModel(category);
                        param2.PriceValue = fillData.Price;
                        param2.PriceType = "0";        //用户自己指定的价格
                        param2.AmountValue = fillData.Qty;
                        param2.CorrId = "BasketBuying";
                        param2.Symbol = symbol;
                        param2.TradeSide = "1";

                        list.Add(new BuyInstance
                        {
                            Order = param2,
                            Instance = instance
                        });
                    }
                }

                Task<int> task = null;
                if (isOrder)
                {
                    // The session manager is captured locally, because the field is cleared below
                    // while the sending task still uses it.
                    var mng = sessionMng;
                    task = Task.Run(async () =>
                     {
                         var success = 0;

                         // Sends the orders as sub-batches with 3000 as the slicing argument. Each
                         // slice yields its orders at once and an awaitable result.
                         foreach (var res in CATSOrderBatchBySingleOrderAdapter.SubBatchSliceOrderResultTask(list.Select(p => p.Order), 3000))
                         {
                             var subOrders = res.Orders;
                             try
                             {
                                 // Orders are recorded as new in the parent's, the category's and
                                 // the session's managers before the send result is awaited.
                                 comprehensiveStrategyViewModel.AllStockMng.AppendNewOrder(subOrders);
                                 OrderUpdateMng.AppendNewOrder(subOrders);
                                 mng.AppendNewOrder(subOrders);

                                 var result = await res.Result;
                                 result.CheckResults();
                                 mng.Add(result.Results);
                                 // A full result maps by position: result `ki` belongs to `list[ki
                                 // + Offset]`. For example, with `Offset` 3000, result 0 goes to
                                 // the 3001st row.
                                 if (result.Results.Count == result.Count)
                                 {
                                     //按顺序返回
                                     for (int ki = 0; ki < result.Results.Count; ++ki)
                                     {
                                         var listItem = list[ki + result.Offset];
                                         var tmp = result.Results[ki];
                                         listItem.Instance.Message = tmp.Msg;
                                         if (tmp.IsSuccess)
                                         {
                                             success++;
                                         }
                                     }
                                 }
                                 else
                                 {
                                     // When the result count does not match, no row can be
                                     // trusted. Every row in the slice gets the split-order error
                                     // text and counts as a failure.
                                     for (int ki = 0; ki < result.Count; ++ki)
                                     {
                                         list[ki + result.Offset].Instance.Message = ConstParam.SplitOrderError;
                                     }
                                 }
                             }
                             catch (Exception)
                             {
                                 // A failed slice is marked failed in all three managers, and
                                 // sending goes on with the next slice. The exception is not
                                 // rethrown.
                                 if (subOrders != null)
                                 {
                                     comprehensiveStrategyViewModel.AllStockMng.FailOrder(subOrders);
                                     OrderUpdateMng.FailOrder(subOrders);
                                     mng.FailOrder(subOrders);
                                 }
                             }
                         }
                         return success;
                     });
                    // The session manager is disposed only after the sending task ends, whatever
                    // its outcome.
                    task.ContinueWith(t => mng.Dispose());
                    // Clearing the field keeps the `finally` in `Start` from disposing a manager
                    // that the sending task still uses.
                    sessionMng = null;
                }

                if (isShowSplash)
                {
                    var msg = new StringBuilder();
                    if (isOrder)
                    {
                        int success;
                        // Blocks this worker for at most the server timeout. On timeout the splash
                        // reports 0 successes while the sending task keeps running.
                        if (task.Wait(ConstParam.WaitServerTimeout))
                        {
                            success = task.Result;
                        }
                        else
                        {
                            msg.AppendLine("Res_WaitingTimeout");
                            success = 0;
                        }
                        msg.Append($"分配股票数:{success}");
                    }
                    else
                    {
                        // Without ordering, the splash count is the number of allocated rows.
                        msg.Append($"分配股票数:{list.Count}");
                    }
                    DlgHelper.ShowSplashTimeOut(msg.ToString());
                }

                return list;
            }, comprehensiveStrategyViewModel.CancellationTokenSource.Token);

            return buyOrders;
        }

        /// <summary>
        /// Builds price and quantity for one symbol. A price type that is not handled leaves both
        /// at zero, which `IsValidate` rejects.
        /// </summary>
        private OrderModel GetOrderModel(BasketBuyingNS.Instance instance, double amt, double price, BasketBuyingPriceType priceType)
        {
            var result = new OrderModel();
            switch (priceType)
            {
                case BasketBuyingPriceType.SellPrice5_1:
                case BasketBuyingPriceType.SellPrice5:
                case BasketBuyingPriceType.SellPrice4:
                case BasketBuyingPriceType.SellPrice3:
                case BasketBuyingPriceType.SellPrice2:
                case BasketBuyingPriceType.SellPrice1:
                case BasketBuyingPriceType.SellPrice1_1:
                    {
                        // The attribute names which book price to use and an optional offset.
                        var priceAttribute = _AttackPriceTypeDic[priceType];
                        var orderPrice = instance.GetPrice(priceAttribute.PkType);
                        // When `IsNatural` rejects the book price, `break` leaves the result at
                        // zero and so invalid.
                        if (!Helpers.IsNatural(orderPrice))
                        {
                            break;
                        }
                        // The offset is in hundredths. An offset of 1 on a price of 10.00 gives
                        // 10.01.
                        if (priceAttribute.Offset != null)
                        {
                            orderPrice = orderPrice + (priceAttribute.Offset.Value / 100.0);
                        }
                        result.Price = orderPrice.Value;
                        result.Qty = Helpers.GetBuyRoundLotSizeQty(instance.Symbol, amt, result.Price);
                        break;
                    }
                case BasketBuyingPriceType.P1:
                case BasketBuyingPriceType.P2:
                    {
                        // Example: last price 10.00 gives 11.00 for P1 and 12.00 for P2.
                        // Quantity is then rounded to the symbol's buy lot at that price.
                        result.Price = price * ((priceType == BasketBuyingPriceType.P1) ? 1.1 : 1.2);
                        result.Qty = Helpers.GetBuyRoundLotSizeQty(instance.Symbol, amt, result.Price);
                        break;
                    }
            }
            return result;
        }

        #endregion
    }

    public class OrderModel
    {
        public double Price { get; set; }//下单价格
        public long Qty { get; set; }//下单数量(必须是100的倍数)

        /// <summary>
        /// Valid only when both price and quantity are strictly positive. The default zero model
        /// from an unhandled case or a missing book price fails here.
        /// </summary>
        public bool IsValidate
        {
            get
            {
                if (Price <= 0 || Qty <= 0) return false;
                return true;
            }
        }
    }
}
