/*
 * Defines the parameter-key strings for gold ETF strategy orders and a base order-entry view
 * model. Setting Symbol looks up the tick and lot size. SubmitOrderCommand checks IsValide and
 * IsOrderQtyValid, lets PrevSubmitOrderEvent handlers veto, and asks for confirmation. Submit then
 * builds parameters through the overridable SetUpdateParams and sends them with
 * CATSGoldETFAdapter.UpdateOnParam to the instance found by InstanceId. The adapter's result is
 * marshalled to the UI thread, where it raises the success or error events and shows prompts.
 * IsSubmitting blocks new submissions for 1.5 seconds after a send.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Strategy.ETF;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace WCATSWPF.ViewModel.Strategy.GoldETFPremiumDiscount
{
    /// <summary>
    /// Key and value strings for the dictionaries that SetUpdateParams overrides pass to the
    /// adapter.
    /// </summary>
    public class GoldETFOrderParamsDef
    {
        public static readonly string TypeKey = "type";
        public static readonly string BuyETFTypeKey = "buyETF";
        public static readonly string SellETFTypeKey = "sellETF";
        public static readonly string RedeemETFTypeKey = "redeemETF";
        public static readonly string CreateETFTypeKey = "createETF";
        public static readonly string TradeGoldTypeKey = "tradeGold";
        public static readonly string AcctTypeKey = "acctType";
        public static readonly string AcctKey = "acct";
        public static readonly string SymbolKey = "symbol";
        public static readonly string TradeSideKey = "tradeSide";
        public static readonly string OrderTypeKey = "orderType";
        public static readonly string OrderPriceKey = "orderPrice";
        public static readonly string OrderQtyKey = "orderQty";
        public static readonly string OrderNoKey = "orderNo";
        public static readonly string OrderParamKey = "orderParam";
        public static readonly string ProdCode1Key = "prodCode1";
        public static readonly string ProdCode2Key = "prodCode2";
        public static readonly string Au9999Key = "Au99.99";
        public static readonly string Au9995Key = "Au99.95";
        public static readonly string Weight1Key = "weight1";
        public static readonly string Weight2Key = "weight2";
        public static readonly string AcctStockNoKey = "acctStockNo";
        public static readonly string DepositUnitKey = "depositUnit";
        public static readonly string TotalWeightKey = "totalWeight";
        public static readonly string TotalVolumeKey = "totalVolume";
        public static readonly string ExchDataKey = "exchDate";
    }
    public class GoldETFOrderViewModel : BaseViewModel
    {
        private string _Symbol = string.Empty;
        private string _TradeSide;
        private string _PriceType;
        /// <summary>
        /// NaN means no price entered; IsValide rejects NaN only when the price type needs a price.
        /// </summary>
        private double _PriceValue = double.NaN;
        public EventHandler PriceValueChanged;
        private long _OrderQty;
        private string _OrderParam = string.Empty;
        private bool _IsSubmitting;
        private string _PromptText;
        private string _PromptTradeSide;
        /// <summary>
        /// Tick size 0.01 and lot size 100 are also the fallbacks the Symbol setter uses when no
        /// commodity is found.
        /// </summary>
        private double _CurrentSymbolTickSize = 0.01;
        private double _CurrentSymbolLotSize = 100;
        private string _StockAcct = string.Empty;
        private string _TradingUnits = string.Empty;
        private string _PurchaseRedeemType = YLGESSPhysicalRedemptionTradeWidgetViewModel._ApplyForThePurchaseText;
        private bool _PopupPromptText;
        private bool _PopupErrorMsg = true;
        private DispatcherTimer _PromptTimer;
        private string _AcctType = string.Empty;
        private string _Acct = string.Empty;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                _Symbol = value;

                // An empty symbol skips the lookup and falls back to the defaults.
                Commodity com = string.IsNullOrEmpty(_Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_Symbol);
                if (com != null)
                {
                    CurrentSymbolTickSize = com.m_dblTickSize;
                    // The lot size depends on AcctType as it is when Symbol is set; the AcctType
                    // setter does not recompute it, so AcctType should be set first.
                    CurrentSymbolLotSize = CATSBizBase.GetCommodityLotSize(com, AcctType);
                }
                else
                {
                    CurrentSymbolTickSize = 0.01;
                    CurrentSymbolLotSize = 100;
                }
                OnPropertyChanged("Symbol");
            }
        }
        public string TradeSide
        {
            get { return _TradeSide; }
            set
            {
                UpdateProperty(ref _TradeSide, value);
            }
        }
        public string PriceType
        {
            get { return _PriceType; }
            set
            {
                UpdateProperty(ref _PriceType, value);
            }
        }
        public double PriceValue
        {
            get { return _PriceValue; }
            set
            {
                // Because NaN never equals NaN, assigning NaN again still raises both
                // notifications.
                if (_PriceValue != value)
                {
                    _PriceValue = value;
                    OnPropertyChanged("PriceValue");
                    PriceValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        public long OrderQty
        {
            get { return _OrderQty; }
            set
            {
                UpdateProperty(ref _OrderQty, value);
            }
        }
        public string OrderParam
        {
            get { return _OrderParam; }
            set
            {
                UpdateProperty(ref _OrderParam, value);
            }
        }
        public bool IsSubmitting
        {
            get { return _IsSubmitting; }
            set
            {
                if (_IsSubmitting != value)
                {
                    _IsSubmitting = value;
                    OnPropertyChanged("IsSubmitting");
                    // Requery makes WPF re-evaluate SubmitOrderCommand's CanExecute, which depends
                    // on IsSubmitting.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        public double CurrentSymbolTickSize
        {
            get { return _CurrentSymbolTickSize; }
            set
            {
                UpdateProperty(ref _CurrentSymbolTickSize, value);
            }
        }
        public double CurrentSymbolLotSize
        {
            get { return _CurrentSymbolLotSize; }
            set
            {
                UpdateProperty(ref _CurrentSymbolLotSize, value);
            }
        }
        protected virtual bool CheckAmoutLotSize(Int64 qty)
        {
            // A lot size of 0 accepts any quantity. Example: with lot size 100, qty 250 leaves 50
            // and fails, while qty 300 leaves 0 and passes.
            if (CurrentSymbolLotSize == 0 || (qty % CurrentSymbolLotSize) == 0)
                return true;

            return false;
        }
        public string StockAcct
        {
            get { return _StockAcct; }
            set
            {
                UpdateProperty(ref _StockAcct, value);
            }
        }
        public string TradingUnits
        {
            get { return _TradingUnits; }
            set
            {
                UpdateProperty(ref _TradingUnits, value);
            }
        }
        public string PurchaseRedeemType
        {
            get { return _PurchaseRedeemType; }
            set
            {
                // Blank values are ignored, so the previous text stays.
                if (value.IsNullOrEmptyOrWhiteSpace())
                    return;

                UpdateProperty(ref _PurchaseRedeemType, value);
            }
        }
        public static bool IsKCBSymbol(string symbol)
        {
            return WHelper.IsKCBSymbol(symbol);
        }
        public static bool IsYLGESSSymbol(string symbol)
        {
            return WHelper.IsYLGESSSymbol(symbol);
        }
        public static bool IsNeedPriceValue(string priceType)
        {
            return WHelper.IsNeedPriceValue(priceType);
        }
        /// <summary>
        /// Returns an empty dictionary; subclasses supply the real order parameters that Submit
        /// sends.
        /// </summary>
        protected virtual Dictionary<string, string> SetUpdateParams()
        {
            return new Dictionary<string, string>();
        }

        public string PromptText
        {
            get { return _PromptText; }
            set
            {
                UpdateProperty(ref _PromptText, value);
            }
        }
        public string PromptTradeSide
        {
            get { return _PromptTradeSide; }
            set
            {
                UpdateProperty(ref _PromptTradeSide, value);
            }
        }
        public bool PopupPromptText
        {
            get { return _PopupPromptText; }
            set
            {
                UpdateProperty(ref _PopupPromptText, value);
            }
        }
        public bool PopupErrorMsg
        {
            get { return _PopupErrorMsg; }
            set
            {
                UpdateProperty(ref _PopupErrorMsg, value);
            }
        }
        /// <summary>
        /// Shows a prompt and clears it after 60 seconds. The timer is created once, and its tick
        /// clears the text and disables the timer. Later prompts re-enable it, but a prompt that
        /// arrives while it is running keeps the existing countdown.
        /// </summary>
        void PropmtForSeconds(string promptText)
        {
            PromptText = promptText;
            PromptTradeSide = TradeSide;

            if (!string.IsNullOrEmpty(promptText))
            {
                if (_PromptTimer == null)
                {
                    _PromptTimer = new DispatcherTimer();
                    _PromptTimer.Interval = TimeSpan.FromSeconds(60);
                    _PromptTimer.Tick += (object sender, EventArgs arg) =>
                    {
                        PromptText = string.Empty;
                        _PromptTimer.IsEnabled = false;
                    };
                    _PromptTimer.Start();
                }
                else
                {
                    _PromptTimer.IsEnabled = true;
                }
            }

            // A modal box is shown too, even for an empty text, when PopupPromptText is set.
            if (PopupPromptText)
                WPFMessageBox.Show(promptText, ResourcesHelper.GetResource("Res_Remind"), true);
        }

        public string AcctType
        {
            get { return _AcctType; }
            set { UpdateProperty(ref _AcctType, value); }
        }
        public string Acct
        {
            get { return _Acct; }
            set { UpdateProperty(ref _Acct, value); }
        }
        public event Action<bool?> CompleteEvent;
        /// <summary>
        /// Null and true results both show the timed prompt. False shows a message box only if
        /// PopupErrorMsg is set. CompleteEvent is raised with the result in every case.
        /// </summary>
        protected void SubComplete(bool? ret, string msg)
        {
            if (ret == null)
                this.PropmtForSeconds(msg);
            else if ((bool)ret)
                this.PropmtForSeconds(msg);
            else if (PopupErrorMsg)
                WPFMessageBox.Show(msg.ToString(), ResourcesHelper.GetResource("Res_Remind"), true);
            if (CompleteEvent != null)
                CompleteEvent(ret);
        }
        public event Action<string> OrderSuccessEvent;
        public event Action<string> OrderErrorEvent;
        /// <summary>
        /// Returns false only when the instance cannot be resolved. True means the request was
        /// handed to the adapter, not that it succeeded; the outcome arrives through the callback.
        /// </summary>
        protected bool Submit()
        {
            var orderParam = SetUpdateParams();
            var instance = GetGoldETFInstance();
            if (instance == null)
                return false;
            CATSGoldETFAdapter.UpdateOnParam(instance, orderParam, (bool ret, string msg) =>
            {
                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (ret)
                    {
                        // On success the adapter's message is replaced by the next GoldETFUtils
                        // sequence number, which is what OrderSuccessEvent and the prompt show.
                        msg = $"{GoldETFUtils.GetNextSequence()}";
                        this.OrderSuccessEvent?.Invoke(msg);
                    }
                    else
                    {
                        this.OrderErrorEvent?.Invoke(msg);
                    }
                    SubComplete(ret, ret ? ResourcesHelper.GetResource("Res_SuccessfulCommission", WordsType.Phrase | WordsType.Colon) + $"{msg}" : ResourcesHelper.GetResource("Res_OrderFailed", WordsType.Phrase | WordsType.Colon) + $"{msg}");
                }));
            });

            return true;
        }

        public event EventHandler SymbolChanged;
        public Dispatcher Dispatcher { get; private set; }
        public string InstanceId { get; set; } = string.Empty;
        public GoldETFOrderViewModel(string instanceId)
        {
            this.InstanceId = instanceId;
            // Captures the dispatcher of the constructing thread for the Symbol-change requery.
            this.Dispatcher = Dispatcher.CurrentDispatcher;
            this.PropertyChanged += GoldETFOrderViewModel_PropertyChanged;
        }

        /// <summary>
        /// SymbolChanged is raised synchronously on whichever thread set Symbol, while the requery
        /// is queued on the captured dispatcher.
        /// </summary>
        private void GoldETFOrderViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Symbol")
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();

                }));
                SymbolChanged?.Invoke(this, new EventArgs());
            }
        }

        protected virtual bool IsOrderQtyValid(string tradeSide)
        {
            // A buy needs a positive quantity that passes CheckAmoutLotSize; a sell needs only a
            // positive quantity. For a failed buy, the message is the STAR-board text for KCB
            // symbols, the greater-than-zero text for lot size 0, and otherwise the lot-multiple
            // text.
            if (tradeSide.IsBuyTradeSide())
            {
                if (OrderQty <= 0 || !CheckAmoutLotSize(OrderQty))
                {
                    if (IsKCBSymbol(Symbol))
                    {
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheQuantityOfStockTradingInSciTechInnovationBoardShouldBeGreater"),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                    }
                    else if (CurrentSymbolLotSize == 0)
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BuyQuantityShouldBeGreaterThan0"),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                    else
                        WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PurchaseQuantityShouldBeGreaterThan0And", WordsType.Phrase) + string.Format($"{CurrentSymbolLotSize}") +
                            ResourcesHelper.GetResource("Res_IntegralMultipleOf", WordsType.Phrase), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                    return false;
                }
                return true;
            }
            else
            {
                if (OrderQty <= 0)
                {
                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SellQuantitiyShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                    return false;
                }
                return true;
            }
        }

        public virtual bool IsNeedPriceValue()
        {
            return IsNeedPriceValue(PriceType);
        }
        /// <summary>
        /// Requires a symbol, account type and account, a positive quantity, and a non-NaN price
        /// when the price type needs one.
        /// </summary>
        public virtual bool IsValide
        {
            get
            {
                if (this.Symbol.IsNullOrEmptyOrWhiteSpace()
                    || this.AcctType.IsNullOrEmptyOrWhiteSpace() || this.Acct.IsNullOrEmptyOrWhiteSpace()
                    || (IsNeedPriceValue() && double.IsNaN(this.PriceValue))
                    || this.OrderQty <= 0)
                {
                    return false;
                }

                return true;
            }
        }
        /// <summary>
        /// Returns null for a blank id, an id the factory does not know, or a strategy instance of
        /// another type.
        /// </summary>
        public GoldETFInstanceViewModel GetGoldETFInstance()
        {
            if (this.InstanceId.IsNullOrEmptyOrWhiteSpace())
                return null;
            var model = StrategyViewModelFactory.GetInstance().GetInstanceByID(this.InstanceId);
            if (model == null)
                return null;

            return model as GoldETFInstanceViewModel;
        }
        public class PrevSubmitEventArgs : EventArgs
        {
            public bool Confirm { get; set; } = true;
        }
        /// <summary>
        /// A PrevSubmitOrderEvent handler can set Confirm to false to cancel before the
        /// confirmation dialog appears; the same args object is later passed to
        /// SuccessSubmitOrderEvent.
        /// </summary>
        public delegate void PrevSubmitEventHander(object sender, PrevSubmitEventArgs args);

        public event PrevSubmitEventHander PrevSubmitOrderEvent;
        public event PrevSubmitEventHander SuccessSubmitOrderEvent;

        ICommand _SubmitOrderCommand;
        public ICommand SubmitOrderCommand
        {
            get => _SubmitOrderCommand ?? (_SubmitOrderCommand = new RelayCommand(new Action<object>(param =>
            {
                // The command parameter is the trade side; a null or empty value stops here after
                // being stored in TradeSide.
                if (IsValide && !IsSubmitting)
                {
                    this.TradeSide = param as string;
                    if (string.IsNullOrEmpty(this.TradeSide))
                        return;

                    if (!IsOrderQtyValid(TradeSide))
                        return;
                    PrevSubmitEventArgs args = new PrevSubmitEventArgs();
                    PrevSubmitOrderEvent?.Invoke(this, args);
                    if (!args.Confirm)
                        return;
                    if (WPFMessageBox.Show(ConfirmText(), "委托确认", MessageBoxButton.OKCancel, MessageBoxImage.Information, true, false) == MessageBoxResult.OK)
                    {
                        // IsSubmitting becomes true only if Submit sent the request. After 1.5
                        // seconds SuccessSubmitOrderEvent is raised and the flag cleared, whatever
                        // the adapter reported.
                        this.IsSubmitting = Submit();
                        if (IsSubmitting)
                        {
                            _ = Task.Delay(1500).ContinueWith((x) =>
                            {
                                App.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    SuccessSubmitOrderEvent?.Invoke(this, args);
                                    IsSubmitting = false;
                                }));
                            });
                        }
                    }
                }
            }), new Predicate<object>(param =>
            {
                // CanExecute mirrors the execute guard so the button is disabled while invalid or
                // submitting.
                return IsValide && !IsSubmitting;
            })));
        }
        /// <summary>
        /// Price is formatted with as many decimals as GetPrecision reports for the tick size, or
        /// shown as "--" when NaN; quantity gets group separators.
        /// </summary>
        public virtual string ConfirmText()
        {
            return $"代码：{this.Symbol + " " + this.Symbol.GetCommodityName()}\n" +
                    $"交易：{ResourcesHelper.GetResource(this.TradeSide.TradesideToUIKey())}\n" +
                    $"类型：{(this.PriceType.IsNullOrEmptyOrWhiteSpace() ? "--" : ResourcesHelper.GetResource(this.PriceType.OrderTypeToUIKey()))}\n" +
                    $"价格：{(double.IsNaN(this.PriceValue) ? $"--" : $"{this.PriceValue.ToString($"f{this.CurrentSymbolTickSize.GetPrecision()}")}")}\n" +
                    $"数量：{this.OrderQty:N0}";
        }
    }
}
