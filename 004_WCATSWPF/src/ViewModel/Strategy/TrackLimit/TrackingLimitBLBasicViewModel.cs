/*
 * Holds the bindable state of a BL tracking-limit strategy for WPF. Each setter raises a change
 * notice only when the value actually differs, and several read-only text properties turn stored
 * enums or flags into resource keys or formatted strings. The constructor fills a drop-down of
 * preset values from a fresh ReduceRateSettingViewModel and appends a "set common data" entry. It
 * then watches the collection's default view, so choosing that entry opens a modal editor, and a
 * save rebuilds the list. A handler on its own PropertyChanged clears the price when the flag
 * switches to Alert, and CopyTo transfers settings between two instances.
 */
using System;
using System.Text;
using System.ComponentModel;
using WCATSWPF.ViewModel.Trade;
using System.Collections.ObjectModel;
using System.Windows.Data;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;
using WCATSWPF.Common;
using WCATSWPF.Common.Converter;

namespace WCATSWPF.ViewModel.Strategy.TrackLimit
{
    public class TrackingLimitBLBasicViewModel : BaseViewModel
    {
        private string symbol;
        private string acctType;
        private string account;
        private string strategyType;
        private double markVol;
        private double ztVolDecPct;
        private AlertOrOrderFlag alertOrOrderFlag;
        private TradePriceType tradePriceType;
        private double tradePrice;
        private TradePriceDiffTypeEnum tradePriceDiffType;
        private double tradePriceDiffValue;
        private double targetVol;
        //组件显示用
        private double _CurrentSymbolTickSize = 0.01;
        /// <summary>
        /// Display defaults used until a caller sets them: tick size 0.01, reduce rate 1, lot size
        /// 100.
        /// </summary>
        private double _CurrentreduceRate = 1;
        private double _CurrentSymbolLotSize = 100;
        private bool _IsValid;
        private bool _IsNeedToShow = true;
        private ulong currentBuy1Vol;
        /// <summary>
        /// TradePriceText reads this tick size on every fetch to pick its number format.
        /// </summary>
        public double CurrentSymbolTickSize { get => _CurrentSymbolTickSize; set { if (_CurrentSymbolTickSize != value) { _CurrentSymbolTickSize = value; OnPropertyChanged("CurrentSymbolTickSize"); } } }
        public double CurrentreduceRate { get => _CurrentreduceRate; set { if (_CurrentreduceRate != value) { _CurrentreduceRate = value; OnPropertyChanged("CurrentreduceRate"); } } }
        public double CurrentSymbolLotSize { get => _CurrentSymbolLotSize; set { if (_CurrentSymbolLotSize != value) { _CurrentSymbolLotSize = value; OnPropertyChanged("CurrentSymbolLotSize"); } } }
        public FocusManagerLogicBox FocusLogicBox { get; set; }
        public string Symbol { get { return symbol; } set { if (symbol != value) { symbol = value; OnPropertyChanged("Symbol"); } } }
        public string AcctType { get { return acctType; } set { if (acctType != value) { acctType = value; OnPropertyChanged("AcctType"); } } }
        public string Account { get { return account; } set { if (account != value) { account = value; OnPropertyChanged("Account"); } } }
        public string StrategyType { get { return strategyType; } set { if (strategyType != value) { strategyType = value; OnPropertyChanged("StrategyType"); } } }
        public double MarkVol { get { return markVol; } set { if (markVol != value) { markVol = value; OnPropertyChanged("MarkVol"); } } }
        /// <summary>
        /// Also refreshes ZtVolDecPercent, after this property's own notice. NaN, zero or a
        /// negative value shows "--"; anything else shows the number with a percent sign, e.g. 12.5
        /// gives "12.5%".
        /// </summary>
        public double ZtVolDecPct { get { return ztVolDecPct; } set { if (ztVolDecPct != value) { ztVolDecPct = value; OnPropertyChanged("ZtVolDecPct"); if (Double.IsNaN(ZtVolDecPct) || ZtVolDecPct <= 0d) { ZtVolDecPercent = "--"; } else { ZtVolDecPercent = $"{ZtVolDecPct}%"; } } } }
        private string ztVolDecPercent;
        public string ZtVolDecPercent { get { return ztVolDecPercent; } set { if (ztVolDecPercent != value) { ztVolDecPercent = value; OnPropertyChanged("ZtVolDecPercent"); } } }

        public string TradePriceText
        {
            get
            {
                // Computed on every read. NaN or zero shows "--"; otherwise the format string
                // comes from passing CurrentSymbolTickSize through
                // DoublePrecisionToStringFormatConverter.
                if (Double.IsNaN(tradePrice) || tradePrice == 0d) return "--";
                DoublePrecisionToStringFormatConverter converter = new DoublePrecisionToStringFormatConverter();
                return tradePrice.ToString(converter.Convert(this.CurrentSymbolTickSize, null, null, null) as string);
            }
        }

        public AlertOrOrderFlag AlertOrOrderFlag
        {
            get
            {
                return alertOrOrderFlag;
            }
            set
            {
                if (alertOrOrderFlag != value)
                {
                    alertOrOrderFlag = value;
                    OnPropertyChanged("AlertOrOrderFlag");
                }
            }
        }

        private string alertOrOrderFlagText;
        /// <summary>
        /// Yields a resource key, not translated text. Alert maps to "Res_Alert" and every other
        /// flag maps to "Res_PlaceOrder".
        /// </summary>
        public string AlertOrOrderFlagText { get { alertOrOrderFlagText = (this.AlertOrOrderFlag == AlertOrOrderFlag.Alert) ? "Res_Alert" : "Res_PlaceOrder"; return alertOrOrderFlagText; } }

        public TradePriceType TradePriceType
        {
            get
            {
                return tradePriceType;
            }
            set
            {
                if (tradePriceType != value)
                {
                    tradePriceType = value;
                    OnPropertyChanged("TradePriceType");
                }
            }
        }

        private string tradePriceTypeText;
        public string TradePriceTypeText
        {
            get
            {
                // Maps four price types to resource keys. Any other type, such as NNULL, leaves
                // the backing field unchanged, so it returns the key from the previous read, or
                // null if none was set.
                switch (this.TradePriceType)
                {
                    case TradePriceType.SpecicalPrice://指定价
                        tradePriceTypeText = "Res_SpecifiedPrice";
                        break;
                    case TradePriceType.TopPrice:////涨停价
                        tradePriceTypeText = "Res_UpLimitPrice";
                        break;
                    case TradePriceType.MarketPrice:////市价
                        tradePriceTypeText = "Res_MarketPrice";
                        break;
                    case TradePriceType.LastClosedPrice:////昨收价
                        tradePriceTypeText = "Res_PreviousClosingPrice";
                        break;
                    default:
                        break;
                }
                return tradePriceTypeText;
            }
        }


        public double TradePrice
        {
            get
            {
                return tradePrice;
            }
            set
            {
                if (tradePrice != value)
                {
                    tradePrice = value;
                    OnPropertyChanged("TradePrice");
                }
            }
        }

        public TradePriceDiffTypeEnum TradePriceDiffType
        {
            get
            {
                return tradePriceDiffType;
            }
            set
            {
                if (tradePriceDiffType != value)
                {
                    tradePriceDiffType = value;
                    OnPropertyChanged("TradePriceDiffType");
                }
            }
        }

        public string TradePriceDiffTypeText
        {
            get
            {
                // Reads the backing field directly, and unrecognised diff types give an empty
                // string.
                switch (tradePriceDiffType)
                {
                    case TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_ABS:
                        return "Res_AbsoluteValue";
                    case TradePriceDiffTypeEnum.PRICE_DIFF_TYPE_RATIO:
                        return "Res_Proportion";
                    default:
                        return "";
                }
            }
        }

        public double TradePriceDiffValue
        {
            get
            {
                return tradePriceDiffValue;
            }
            set
            {
                if (tradePriceDiffValue != value)
                {
                    tradePriceDiffValue = value;
                    OnPropertyChanged("TradePriceDiffValue");
                }
            }
        }

        public double TargetVol
        {
            get
            {
                return targetVol;
            }
            set
            {
                if (targetVol != value)
                {
                    targetVol = value;
                    OnPropertyChanged("TargetVol");
                }
            }
        }

        /// <summary>
        /// 组件是否合规 1-合规 0-不合规
        /// </summary>
        public bool IsValid
        {
            get => _IsValid;
            set
            {
                if (_IsValid != value)
                {
                    _IsValid = value;
                    OnPropertyChanged("IsValid");
                }
            }
        }

        /// <summary>
        /// 组件是否显示
        /// </summary>
        public bool IsNeedToShow
        {
            get => _IsNeedToShow;
            set
            {
                if (_IsNeedToShow != value)
                {
                    _IsNeedToShow = value;
                    OnPropertyChanged("IsNeedToShow");
                }
            }
        }

        public ulong CurrentBuy1Vol
        {
            get => currentBuy1Vol;
            set
            {
                if (currentBuy1Vol != value)
                {
                    currentBuy1Vol = value;
                    OnPropertyChanged("CurrentBuy1Vol");
                }
            }
        }
        /// <summary>
        /// Its setter also announces OrderFlagText, because that text is derived from this value.
        /// </summary>
        private string orderFlag;
        public string OrderFlag
        {
            get { return orderFlag; }
            set
            {
                if (orderFlag != value)
                {
                    orderFlag = value;
                    OnPropertyChanged("OrderFlag");
                    OnPropertyChanged("OrderFlagText");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string alertFlag = "";
        public string AlertFlag
        {
            get { return alertFlag; }
            set
            {
                if (alertFlag != value)
                {
                    alertFlag = value;
                    OnPropertyChanged("AlertFlag");
                }
            }
        }
        public string OrderFlagText
        {
            get
            {
                // Null, empty or whitespace gives "--". Exactly "0" gives "Res_NoOrder", and any
                // other text, e.g. "1", gives "Res_OrderPlaced".
                if (OrderFlag.IsNullOrEmptyOrWhiteSpace())
                {
                    return "--";
                }
                else
                {
                    if (OrderFlag == "0")
                    {
                        return "Res_NoOrder";
                    }
                    else
                    {
                        return "Res_OrderPlaced";
                    }
                }
            }
        }
        //FrequentCountSetting
        private ObservableCollection<FrequentlyUsedCountItem> _FrequentlyUsedCountList = new ObservableCollection<FrequentlyUsedCountItem>();

        public TrackingLimitBLBasicViewModel()
        {
            // Subscribing first means every later property change on this instance, including ones
            // made through CopyTo, passes through the handler.
            this.PropertyChanged += TrackingLimitBLBasicViewModel_PropertyChanged;

            UpdateFrequentlyUsedCountList();
            // Clears the view's current position so nothing starts preselected. The CurrentChanged
            // handler is attached only after this, so this move does not open the dialog.
            CollectionViewSource.GetDefaultView(this.FrequentlyUsedCountList).MoveCurrentToPosition(-1);
            CollectionViewSource.GetDefaultView(this.FrequentlyUsedCountList)
                .CurrentChanged += (o, e) =>  //选择更新时触发
                                {
                                    FrequentlyUsedCountItem item = (o as ICollectionView).CurrentItem
                                        as FrequentlyUsedCountItem;
                                    // Only the sentinel entry appended by
                                    // UpdateFrequentlyUsedCountList opens the editor; selecting a
                                    // preset value does nothing here.
                                    if (null != item && item.Item1 == "Res_SetCommonData")
                                    {
                                        // A new instance from the overridable factory becomes the
                                        // dialog content, so the editor starts from values freshly
                                        // read from the global parameters.
                                        ReduceRateSettingViewModel vm = CreateFrequentCountVM();
                                        // A fixed 300 by 300 window that cannot be resized,
                                        // centered on and owned by the main window, and kept off
                                        // the taskbar.
                                        DefaultWindow window = new DefaultWindow
                                        {
                                            Title = ResourcesHelper.GetResource("Res_SetCommonData"),
                                            ShowInTaskbar = false,
                                            ResizeMode = ResizeMode.NoResize,
                                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                            Owner = Application.Current.MainWindow,
                                            Content = vm,
                                            Width = 300,
                                            Height = 300,
                                        };
                                        // Closes the window, then rebuilds the drop-down only when
                                        // the editor reports a save, so a cancelled edit keeps the
                                        // current entries.
                                        vm.RequestClose += (a, b) =>  //关闭时触发
                                            {
                                                window.Close();
                                                if (vm.HasSaved)
                                                {
                                                    UpdateFrequentlyUsedCountList();
                                                }

                                            };
                                        // ShowDialog blocks until the window closes, which makes
                                        // the edit modal.
                                        window.ShowDialog();
                                    }
                                };
        }

        private void TrackingLimitBLBasicViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Switching to Alert sets TradePrice to 0 through its property, which raises a notice.
            // It sets the price type through the field, so no TradePriceType notice is raised.
            if (e.PropertyName.Equals("AlertOrOrderFlag"))
            {
                if (this.AlertOrOrderFlag == AlertOrOrderFlag.Alert)
                {
                    this.TradePrice = 0;
                    this.tradePriceType = TradePriceType.NNULL;
                }
            }
        }

        /// <summary>
        /// 报点数量下拉控件用的
        /// </summary>
        public ObservableCollection<FrequentlyUsedCountItem> FrequentlyUsedCountList
        {
            get => _FrequentlyUsedCountList;
        }

        /// <summary>
        /// 更新下拉框内容
        /// </summary>
        private void UpdateFrequentlyUsedCountList()
        {

            //保存第一部份 通过系统设置保存的
            _FrequentlyUsedCountList.Clear();
            // Clears and refills the same collection instance, so bound views stay attached. The
            // presets come from the Items of a new factory-built settings model.
            foreach (var item in CreateFrequentCountVM().Items)
            {
                _FrequentlyUsedCountList.Add(item);//CommonlyUsed01~CommonlyUsed10

            }
            // The sentinel entry always goes last, with an empty label; the CurrentChanged handler
            // in the constructor recognises it by this key.
            _FrequentlyUsedCountList.Add(new FrequentlyUsedCountItem("Res_SetCommonData", ""));
        }

        /// <summary>
        /// Overridable factory; both the drop-down contents and the edit dialog use whatever
        /// instance this returns.
        /// </summary>
        protected virtual ReduceRateSettingViewModel CreateFrequentCountVM()
        {
            return new ReduceRateSettingViewModel();
        }

        public void CopyTo(TrackingLimitBLBasicViewModel source, TrackingLimitBLBasicViewModel target)
        {
            // Copies from source to target and ignores this instance; it does nothing if either
            // argument is null. When the source has a null Account, AcctType or StrategyType, the
            // target keeps its own value, while Symbol and the remaining values are copied even
            // when null or zero. Every assignment goes through a property, so the target raises
            // notices. If AlertOrOrderFlag becomes Alert, the target's handler zeros its price and
            // sets its type to NNULL, then the later TradePriceType and TradePrice lines overwrite
            // both with the source values.
            if (target != null && source != null)
            {
                target.Account = source.Account == null ? target.Account : source.Account;
                target.AcctType = source.AcctType == null ? target.AcctType : source.AcctType;
                target.AlertOrOrderFlag = source.AlertOrOrderFlag;
                target.IsNeedToShow = source.IsNeedToShow;
                target.IsValid = source.IsValid;
                target.MarkVol = source.MarkVol;
                target.StrategyType = source.StrategyType == null ? target.strategyType : source.strategyType;
                target.TradePriceDiffType = source.TradePriceDiffType;
                target.TradePriceDiffValue = source.TradePriceDiffValue;
                target.TradePriceType = source.TradePriceType;
                target.TradePrice = source.TradePrice;
                // Goes through the property, so the change notice fires and ZtVolDecPercent is
                // recomputed on the target.
                target.ZtVolDecPct = source.ZtVolDecPct;
                target.Symbol = source.Symbol;
                target.TargetVol = source.TargetVol;
            }
        }
    }
}
