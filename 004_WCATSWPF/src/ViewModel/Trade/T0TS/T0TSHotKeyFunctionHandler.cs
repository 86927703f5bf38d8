/*
 * Turns a triggered hotkey function into events. HandleFunc raises the event that matches
 * func.Type. A separate switch then raises BuyingEvent or SellingEvent when func.Info's group is
 * Buying or Selling, so one call can raise two events. Subscribers attach to the events they
 * handle, and the handler keeps no other state.
 */
using System;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSHotKeyFunctionHandler
    {
        /// <summary>
        /// HandleFunc raises each event below with the triggering function itself, so a subscriber
        /// can read that function's Info values and HotKey.
        /// </summary>
        public event Action<T0TSHotKeyFunction> BuyEvent;

        public event Action<T0TSHotKeyFunction> SellEvent;

        public event Action<T0TSHotKeyFunction> PositionCloseEvent;

        public event Action<T0TSHotKeyFunction> RzmrEvent;

        public event Action<T0TSHotKeyFunction> RqmcEvent;

        public event Action<T0TSHotKeyFunction> MqhqEvent;

        public event Action<T0TSHotKeyFunction> MqhkEvent;

        public event Action<T0TSHotKeyFunction> PriceUpEvent;

        public event Action<T0TSHotKeyFunction> PriceDownEvent;

        public event Action<T0TSHotKeyFunction> AmountUpEvent;

        public event Action<T0TSHotKeyFunction> AmountDownEvent;

        public event Action<T0TSHotKeyFunction> CreateTradeWindowEvent;

        public event Action<T0TSHotKeyFunction> RestoreAllWindowsEvent;

        public event Action<T0TSHotKeyFunction> CancelLastInCurrentWindow;

        public event Action<T0TSHotKeyFunction> PriceLimitEvent;

        public event Action<T0TSHotKeyFunction> FullPositionEvent;

        public event Action<T0TSHotKeyFunction> HalfPositionEvent;

        public event Action<T0TSHotKeyFunction> ProportionalPositionsEvent;

        public event Action<T0TSHotKeyFunction> InputSymbolEvent;

        public event Action<T0TSHotKeyFunction> InputPriceEvent;

        public event Action<T0TSHotKeyFunction> InputQuantityEvent;

        /// <summary>
        /// 买入分组内的功能命令按钮事件
        /// </summary>
        public event Action<T0TSHotKeyFunction> BuyingEvent;

        /// <summary>
        /// 卖出分组内的功能命令按钮事件
        /// </summary>
        public event Action<T0TSHotKeyFunction> SellingEvent;


        public T0TSHotKeyFunctionHandler()
        {
        }

        /// <summary>
        /// A null func is ignored. func.Info is read by the group switch, so any func passed here
        /// must carry an Info.
        /// </summary>
        public void HandleFunc(T0TSHotKeyFunction func)
        {
            if (func == null)
                return;

            #region 处理函数


            // A type with no case here raises nothing from this switch but can still reach a group
            // event below. Events invoked with ?. are skipped when nobody has subscribed.
            switch (func.Type)
            {
                case T0TSHotKeyFunctionType.Buy:
                    BuyEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.Sell:
                    SellEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.PositionClose:
                    PositionCloseEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.Rzmr:
                    RzmrEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.Rqmc:
                    RqmcEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.Mqhq:
                    MqhqEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.Mqhk:
                    MqhkEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.PriceUp:
                    PriceUpEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.PriceDown:
                    PriceDownEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.AmountUp:
                    AmountUpEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.AmountDown:
                    AmountDownEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.CreateTradeWindow:
                    CreateTradeWindowEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.RestoreAllWindows:
                    RestoreAllWindowsEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.CancelLastInCurrentWindow:
                    CancelLastInCurrentWindow?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.PriceLimit:
                    PriceLimitEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.FullPosition:
                    FullPositionEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.HalfPosition:
                    HalfPositionEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.ProportionalPositions:
                    ProportionalPositionsEvent?.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.InputSymbol:
                    InputSymbolEvent.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.InputPrice:
                    InputPriceEvent.Invoke(func);
                    break;
                case T0TSHotKeyFunctionType.InputQty:
                    InputQuantityEvent.Invoke(func);
                    break;
            }

            #endregion
            #region 分组内的功能按钮
            // Runs after the type switch whatever its outcome. For example, a Buy function in the
            // Buying group raises BuyEvent and then BuyingEvent. None and other groups raise
            // nothing here.
            switch (func.Info.HotKeyGroupType)
            {
                case HotKeyGroupType.Buying:
                    BuyingEvent?.Invoke(func);
                    break;
                case HotKeyGroupType.Selling:
                    SellingEvent?.Invoke(func);
                    break;
            }
            #endregion

        }
    }
}
