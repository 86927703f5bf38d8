/*
 * A stock trading view model that turns a widget-type key into a matching stock trade widget view
 * model and appends it. The key arrives as the command parameter and passes through a switch that
 * chooses the widget subclass, giving each widget its own new account info view model. The
 * finished widget is handed to the AppendWidget overload that takes a widget. The constructor
 * appends a limit-price widget as soon as the object is built. WidgetTypeList exposes the eight
 * accepted keys, and the command, order list and key list are each created once, on first read.
 */
using System.Collections.Generic;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.Trade;
public class StockTradeComponentViewModel: TradeComponentViewModel
{
    private ICommand _AppendTradeWidgetCommand;
    public override ICommand AppendTradeWidgetCommand
    {
        get
        {
            // The command is built on the first read, and later reads return that same instance.
            if (_AppendTradeWidgetCommand == null)
            {
                _AppendTradeWidgetCommand = new RelayCommand(param =>
                {
                    // If the parameter is not a string, `as` yields null, so the guard below
                    // returns and nothing is appended.
                    string widgetType = param as string;
                    AppendWidget(widgetType);
                });
            }
            return _AppendTradeWidgetCommand;
        }
    }
    private void AppendWidget(string widgetType)
    {
        if (string.IsNullOrEmpty(widgetType))
        {
            return;
        }
        StockTradeWidgetViewModel widget = null;
        // A key that is not empty but unknown falls to the default branch. For example,
        // "Res_Other" gets a limit-price widget.
        switch(widgetType)
        {
            case "Res_LimitPrice":
                widget = new StockLimitPriceTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            case "Res_MarketPrice":
                widget = new StockMarketPriceTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            case "Res_FixedPriceAfterHours":
                widget = new StockPHPTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            case "Res_FollowUp":
                widget = new StockFollowPriceTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            case "Res_DismantlingQuantity":
                widget = new StockCLTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            case "Res_PriceSplitting":
                widget = new StockCJTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            case "Res_Amount":
                widget = new StockMoneyBuyTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            // Only this key is a const, because case labels must be constants. The other keys are
            // static properties, so their text is repeated as literals above. If a property's text
            // is changed without its literal, that key drops to the default limit-price widget.
            case _AlgoTradeString:
                widget = new StockAlgoTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
            default:
                widget = new StockLimitPriceTradeWidgetViewModel { AccountComprehensiveInfo = new StockAccountComprehensiveInfoViewModel() };
                break;
        }
        if (widget != null)
        {
            AppendWidget(widget);
        }
    }

    private void Order_SymbolChanged(object sender, System.EventArgs e)
    {
    }

    private OnlineStockTradeOrderListViewModel _OnlineStockTradeOrderList;
    public override OnlineTradeOrderListViewModel OnlineTradeOrderList
    {
        get
        {
            // The stock-specific list is created once and then returned through the base list
            // type.
            if (_OnlineStockTradeOrderList == null)
            {
                _OnlineStockTradeOrderList = new OnlineStockTradeOrderListViewModel(null);
            }
            return _OnlineStockTradeOrderList;
        }
    }

    private SyncNeedListCollecitonView _SelectedAccountPositionView;
    public SyncNeedListCollecitonView SelectedAccountPositionView
    {
        get
        {
            return _SelectedAccountPositionView;
        }
        set
        {
            // The change is raised only when a different view is assigned, so setting the current
            // value again does not notify.
            if (_SelectedAccountPositionView != value)
            {
                _SelectedAccountPositionView = value;
                OnPropertyChanged(nameof(SelectedAccountPositionView));
            }
        }
    }

    private const string _AlgoTradeString = "TWAP";
    private static string _LimitPriceString { get { return "Res_LimitPrice"; } }
    private static string _MarketPriceString { get { return "Res_MarketPrice"; } }
    private static string _PHPPriceString { get { return "Res_FixedPriceAfterHours"; } }
    private static string _FollowPriceString { get { return "Res_FollowUp"; } }
    private static string _CLTradeString { get { return "Res_DismantlingQuantity"; } }
    private static string _CJTradeString { get { return "Res_PriceSplitting"; } }
    private static string _MoneyBuyString { get { return "Res_Amount"; } }
    private IList<string> _WidgetTypeList;
    public override IList<string> WidgetTypeList
    {
        get
        {
            if (_WidgetTypeList == null)
            {
                // The list order is the order in which the keys are exposed, and each entry is a
                // key the switch in AppendWidget accepts.
                _WidgetTypeList = new List<string>() { _LimitPriceString, _MarketPriceString, _PHPPriceString, _FollowPriceString, _CLTradeString, _CJTradeString, _MoneyBuyString, _AlgoTradeString };
            }
            return _WidgetTypeList;
        }
    }
    public StockTradeComponentViewModel()
    {
        // Every new instance starts with one limit-price widget.
        AppendWidget(_LimitPriceString);
    }
}
