/*
 * Builds one row of an option T-display: it tracks one option contract, computes its derived
 * figures and writes them into display cells. Setting Symbol subscribes to pushed greeks and fires
 * PropertyChanged. OptionTDisplayInfo_PropertyChanged is the dispatcher that reacts to each
 * property change: it rewires feeds, recomputes the figures and rewrites the cells. Option,
 * order-book and underlying feeds are attached either by the instance itself when IsSubMDSelf is
 * true, or in bulk by SubMDs and UnsubMDs. Their refresh events drive the Calc methods, and each
 * resulting property change updates its cell. ShowFields decides which cells exist and in what
 * order.
 */
using CATSBizManager_CSharp;
using protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using DordeRo;

namespace WCATSWPF.ViewModel.Trade.Option.TDisplay
{
    /// <summary>
    /// One row of the T-display. Derived figures default to NaN, meaning "not computable yet", and
    /// NaN flows through every Calc method to the cells. Double-click support comes from
    /// DoubleClickCommand, which opens the row's Symbol in the main window.
    /// </summary>
    public class OptionTDisplayInfo : BindableBase, IDoubleClickItem
    {
        private string _Underlying = String.Empty;
        private string _Symbol = String.Empty;
        private double _InTheMoneyValue = double.NaN;
        private double _InTheMoneyRate = double.NaN;
        private double _TimeValue = double.NaN;
        /// <summary>
        /// Starts as an empty object so CalcActualLeverage and the greek cells can read it before
        /// any greeks have arrived.
        /// </summary>
        private OptionGreekLetters _GreekLetters = new OptionGreekLetters();
        private CommonMDViewModel _MDUnderlying;
        private CommonMDViewModel _MD;
        private double _Leverage = double.NaN;
        private double _ActualLeverage = double.NaN;
        private double _PremiumRate = double.NaN;
        private BidAskBookViewModel _BidAsk;
        private List<TDisplayCell> _ShowFields;
        /// <summary>
        /// The handlers are kept in fields so that the same delegate instance is passed to
        /// RegisterWeakRefreshEvent and later to UnRegisterWeakRefreshEvent.
        /// </summary>
        private EventHandler _MDUnderlyingUpdatedHandler;
        private EventHandler _MDUpdatedHandler;
        private EventHandler _BidAskBookUpdateHandler;
        private ICommand _DoubleClickCommand;
        private bool disposed = false;

        /// <summary>
        /// Holds one cell per ShowFields entry in the same order. OnShowFieldsChanged reuses these
        /// cells rather than recreating them, so existing bindings to cell objects survive a layout
        /// change.
        /// </summary>
        public ObservableCollection<TDisplayCell> DisplayCells { get; private set; } = new ObservableCollection<TDisplayCell>();
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                // The old value must be captured before UpdateProperty overwrites _Symbol, so that
                // the old greeks subscription can be dropped.
                string oldSymbol = _Symbol;
                UpdateProperty(ref _Symbol, value);
                if (oldSymbol != _Symbol)
                {
                    // An empty old symbol means no greeks subscription was made, which is the case
                    // on the first assignment from the constructor.
                    if (!string.IsNullOrEmpty(oldSymbol))
                    {
                        CATSBizManager.GetInstance().GetFlatBuffersManager().UnsubOptionGreeks(oldSymbol, (res) => { }, 0);
                    }
                    if (!string.IsNullOrEmpty(_Symbol))
                    {
                        // Greeks are subscribed for every row, whatever IsSubMDSelf says, which is
                        // why Dispose releases this subscription unconditionally.
                        CATSBizManager.GetInstance().GetFlatBuffersManager().SubOptionGreeks(_Symbol, (res) =>
                        {
                            OnGreeksUpdate(res);
                        }, (res) => { }, 0);
                    }
                }
            }
        }
        public CommonMDViewModel MD
        {
            get { return _MD; }
            set { UpdateProperty(ref _MD, value); }
        }
        public OptionGreekLetters GreekLetters
        {
            get { return _GreekLetters; }
            set { UpdateProperty(ref _GreekLetters, value); }
        }
        public List<TDisplayCell> ShowFields
        {
            get { return _ShowFields; }
            set { UpdateProperty(ref _ShowFields, value); }
        }
        public BidAskBookViewModel BidAsk
        {
            get { return _BidAsk; }
            set { UpdateProperty(ref _BidAsk, value); }
        }

        public string Underlying
        {
            get { return _Underlying; }
            // Assigned only by the constructor. Its PropertyChanged triggers the underlying-feed
            // wiring in OptionTDisplayInfo_PropertyChanged.
            private set { UpdateProperty(ref _Underlying, value); }
        }

        public CommonMDViewModel MDUnderlying
        {
            get { return _MDUnderlying; }
            set { UpdateProperty(ref _MDUnderlying, value); }
        }

        /// <summary>
        /// Provides the strike, the call/put flag and the end date that every Calc method reads.
        /// </summary>
        private Commodity OptionComodity { get; set; }

        public double InTheMoneyValue
        {
            get { return _InTheMoneyValue; }
            set { UpdateProperty(ref _InTheMoneyValue, value); }
        }

        public ICommand DoubleClickCommand
        {
            get
            {
                // Created lazily on first access and then cached, so bindings always receive the
                // same command instance.
                if (_DoubleClickCommand == null)
                {
                    _DoubleClickCommand = new RelayCommand((param) =>
                    {
                        if (!string.IsNullOrEmpty(Symbol))
                        {
                            MainWindowViewModel.Singleton.SwitchToSymbol(Symbol);
                        }
                    });
                }
                return _DoubleClickCommand;
            }
        }

        public double TimeValue
        {
            get { return _TimeValue; }
            set { UpdateProperty(ref _TimeValue, value); }
        }

        public double Leverage
        {
            get { return _Leverage; }
            set { UpdateProperty(ref _Leverage, value); }
        }

        public double ActualLeverage
        {
            get { return _ActualLeverage; }
            set { UpdateProperty(ref _ActualLeverage, value); }
        }

        public double InTheMoneyRate
        {
            get { return _InTheMoneyRate; }
            set { UpdateProperty(ref _InTheMoneyRate, value); }
        }

        public double PremiumRate
        {
            get { return _PremiumRate; }
            set { UpdateProperty(ref _PremiumRate, value); }
        }

        /// <summary>
        /// When true, the row subscribes and releases its own option, order-book and underlying
        /// feeds on Symbol or Underlying changes and in Dispose. When false, those feeds are
        /// attached only by SubMDs and released only by UnsubMDs.
        /// </summary>
        private bool IsSubMDSelf { get; set; }

        public OptionTDisplayInfo(Commodity c, string underlying, bool subMDSelf)
        {
            // The handler is hooked first so that the Symbol and Underlying assignments below
            // already pass through it. This loads the greeks snapshot and, when subMDSelf is true,
            // subscribes the feeds.
            PropertyChanged += OptionTDisplayInfo_PropertyChanged;
            IsSubMDSelf = subMDSelf;
            _MDUnderlyingUpdatedHandler = MDUnderlying_Updated;
            _MDUpdatedHandler = MD_Updated;
            _BidAskBookUpdateHandler = BidAskBook_Updated;
            OptionComodity = c;
            // Symbol is set before Underlying, so the option feed exists before the underlying
            // feed. A null commodity leaves Symbol empty, so no greeks subscription is made.
            Symbol = c?.m_strCommodityCode ?? string.Empty;
            Underlying = underlying;
        }

        /// <summary>
        /// A new underlying price affects every derived figure, so all six are recomputed. Each
        /// assignment raises PropertyChanged, and that rewrites the matching cell.
        /// </summary>
        private void MDUnderlying_Updated(object sender, EventArgs e)
        {
            InTheMoneyValue = CalcInTheMoneyValue();
            InTheMoneyRate = CalcInTheMoneyRate();
            TimeValue = CalcTimeValue();
            Leverage = CalcLeverage();
            ActualLeverage = CalcActualLeverage();
            PremiumRate = CalcPremiumRate();
        }

        /// <summary>
        /// Intrinsic value depends only on the underlying and the strike, so it is not recomputed
        /// here. Only the figures that read the option's own price are refreshed.
        /// </summary>
        private void MD_Updated(object sender, EventArgs e)
        {
            UpdateMDCells();
            TimeValue = CalcTimeValue();
            Leverage = CalcLeverage();
            ActualLeverage = CalcActualLeverage();
            PremiumRate = CalcPremiumRate();
        }

        private void BidAskBook_Updated(object sender, EventArgs e)
        {
            UpdateBidAskCells();
        }

        private void OptionTDisplayInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Symbol))
            {
                // A fresh object is used so that greeks from the previous symbol are not carried
                // over when no snapshot exists. The snapshot copy does not set
                // UnderlyingPriceFromPutCallParity; only OnGreeksUpdate fills that value.
                OptionGreekLetters greeks = new OptionGreekLetters();
                FB_OptionDerivative2? gk = CATSBizManager.GetInstance().GetFlatBuffersManager().GetOptionGreeks(Symbol);
                if (gk != null)
                {
                    greeks.Delta = gk.Value.Delta;
                    greeks.Theta = gk.Value.Theta;
                    greeks.Vega = gk.Value.Vega;
                    greeks.Gamma = gk.Value.Gamma;
                    greeks.Rho = gk.Value.Rho;
                    greeks.ImpliedVolatility = gk.Value.ImpliedVolatility;
                    greeks.TheoryPrice = gk.Value.TheoryPrice;
                }
                // This assignment raises its own PropertyChanged, which refreshes the greek cells
                // and ActualLeverage further down this handler.
                GreekLetters = greeks;
                if (IsSubMDSelf)
                {
                    // The old symbol's feeds are released before subscribing the new one, so on
                    // this path the row holds at most one option feed and one book feed at a time.
                    if (MD != null)
                    {
                        CATSQueryMDAdapter.UnSubCommonMD(MD);
                        CATSQueryMDAdapter.UnSubBidAsk(BidAsk);

                        MD.UnRegisterWeakRefreshEvent(_MDUpdatedHandler);
                        BidAsk.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                    }
                    // The cells are refreshed straight after subscribing, so they show current
                    // values without waiting for the first refresh event.
                    MD = CATSQueryMDAdapter.SubCommonMD(Symbol);
                    BidAsk = CATSQueryMDAdapter.SubBidAsk(Symbol);

                    MD.RegisterWeakRefreshEvent(_MDUpdatedHandler);
                    BidAsk.RegisterWeakRefreshEvent(_BidAskBookUpdateHandler);

                    UpdateMDCells();
                    UpdateBidAskCells();
                }
            }
            else if (e.PropertyName == nameof(Underlying))
            {
                if (IsSubMDSelf)
                {
                    if (MDUnderlying != null)
                    {
                        CATSQueryMDAdapter.UnSubCommonMD(MDUnderlying);

                        MDUnderlying.UnRegisterWeakRefreshEvent(_MDUnderlyingUpdatedHandler);
                    }
                    // Only intrinsic value, its rate and time value are computed here. Leverage,
                    // ActualLeverage and PremiumRate are filled by the next MDUnderlying_Updated
                    // or MD_Updated.
                    MDUnderlying = CATSQueryMDAdapter.SubCommonMD(Underlying);

                    MDUnderlying.RegisterWeakRefreshEvent(_MDUnderlyingUpdatedHandler);

                    InTheMoneyValue = CalcInTheMoneyValue();
                    InTheMoneyRate = CalcInTheMoneyRate();
                    TimeValue = CalcTimeValue();
                }
            }
            else if (e.PropertyName == nameof(ShowFields))
            {
                OnShowFieldsChanged();
            }
            else if (e.PropertyName == nameof(InTheMoneyValue))
            {
                UpdateInTheMoneyValueCell();
            }
            else if (e.PropertyName == nameof(InTheMoneyRate))
            {
                UpdateInTheMoneyRateCell();
            }
            else if (e.PropertyName == nameof(TimeValue))
            {
                UpdateTimeValueCell();
            }
            else if (e.PropertyName == nameof(GreekLetters))
            {
                UpdateGreeksCells();
                // ActualLeverage is leverage times Delta, so it has to be recomputed whenever the
                // greeks change.
                ActualLeverage = CalcActualLeverage();
            }
            else if (e.PropertyName == nameof(Leverage))
            {
                UpdateLeverageCell();
            }
            else if (e.PropertyName == nameof(ActualLeverage))
            {
                UpdateActualLeverageCell();
            }
            else if (e.PropertyName == nameof(PremiumRate))
            {
                UpdatePremiumRateCell();
            }
        }

        /// <summary>
        /// Bulk alternative to per-row subscription. It does nothing for a null or empty list.
        /// Results are paired with rows by index, so it relies on the batch calls returning one
        /// entry per symbol in the same order. Option feeds are wired first; then underlying feeds
        /// are wired and the first underlying-based figures are computed. The leverage figures wait
        /// for the first refresh event.
        /// </summary>
        public static void SubMDs(List<OptionTDisplayInfo> displayInfos)
        {
            if (displayInfos == null || displayInfos.Count == 0)
            {
                return;
            }
            var rs = displayInfos.Select(x => x.Symbol).ToList();
            var mds = CATSQueryMDAdapter.BatchSubCommonMD(rs);
            var bidasks = CATSQueryMDAdapter.BatchSubBidAsk(rs);
            for (int i = 0; i < displayInfos.Count; i++)
            {
                var displayInfo = displayInfos[i];
                displayInfo.MD = mds[i];
                displayInfo.BidAsk = bidasks[i];
                displayInfo.MD.RegisterWeakRefreshEvent(displayInfo._MDUpdatedHandler);
                displayInfo.BidAsk.RegisterWeakRefreshEvent(displayInfo._BidAskBookUpdateHandler);
                displayInfo.UpdateMDCells();
                displayInfo.UpdateBidAskCells();
            }

            //标的
            var underlyings = CATSQueryMDAdapter.BatchSubCommonMD(displayInfos.Select(x => x.Underlying).ToList());
            // MDUnderlying must be assigned before the Calc calls, because GetUnderlyingLastPrice
            // reads it and returns NaN while it is null.
            for (int i = 0; i < displayInfos.Count; i++)
            {
                var displayInfo = displayInfos[i];
                displayInfo.MDUnderlying = underlyings[i];
                displayInfo.MDUnderlying.RegisterWeakRefreshEvent(displayInfo._MDUnderlyingUpdatedHandler);

                displayInfo.InTheMoneyValue = displayInfo.CalcInTheMoneyValue();
                displayInfo.InTheMoneyRate = displayInfo.CalcInTheMoneyRate();
                displayInfo.TimeValue = displayInfo.CalcTimeValue();
            }
        }

        /// <summary>
        /// Reverses SubMDs row by row. Rows whose MD or MDUnderlying is null are skipped for that
        /// feed, so rows that were never subscribed are tolerated.
        /// </summary>
        public static void UnsubMDs(List<OptionTDisplayInfo> displayInfos)
        {
            if (displayInfos == null || displayInfos.Count == 0)
            {
                return;
            }
            displayInfos.ForEach(x =>
            {
                if (x.MD != null)
                {
                    CATSQueryMDAdapter.UnSubCommonMD(x.MD);
                    CATSQueryMDAdapter.UnSubBidAsk(x.BidAsk);

                    x.MD.UnRegisterWeakRefreshEvent(x._MDUpdatedHandler);
                    x.BidAsk.UnRegisterWeakRefreshEvent(x._BidAskBookUpdateHandler);
                }
                if (x.MDUnderlying != null)
                {
                    CATSQueryMDAdapter.UnSubCommonMD(x.MDUnderlying);
                    x.MDUnderlying.UnRegisterWeakRefreshEvent(x._MDUnderlyingUpdatedHandler);
                }
            });
        }


        /// <summary>
        /// Reconciles DisplayCells with ShowFields. A null or empty layout clears every cell. If
        /// the counts match and each position has the same ValueType, nothing changes, so a list
        /// that differs only in Width keeps the old widths. Otherwise cells are appended or removed
        /// at the end, every cell is reset, and all updaters refill it. Example: ShowFields
        /// [LastPrice, Delta, Bid1Price] against cells [LastPrice, Delta] appends one Unknown cell,
        /// then retypes and refills all three.
        /// </summary>
        private void OnShowFieldsChanged()
        {
            if (ShowFields == null || ShowFields.Count == 0)
            {
                DisplayCells.Clear();
                return;
            }

            bool isSameTag = false;
            if (ShowFields.Count == DisplayCells.Count)
            {
                int i = 0;
                // The loop breaks at the first ValueType mismatch. i reaches ShowFields.Count only
                // when every position matched.
                for (i = 0; i < ShowFields.Count; ++i)
                {
                    if (ShowFields[i].ValueType != DisplayCells[i].ValueType)
                    {
                        isSameTag = false;
                        break;
                    }
                }
                if (i == ShowFields.Count)
                {
                    isSameTag = true;
                }
            }

            if (isSameTag)
            {
                return;
            }

            int size = ShowFields.Count;
            while (DisplayCells.Count < size)
            {
                DisplayCells.Add(new TDisplayCell(TDisplayValueEnum.Unknown));
            }
            while (DisplayCells.Count > size)
            {
                DisplayCells.RemoveAt(DisplayCells.Count - 1);
            }

            for (int i = 0; i < ShowFields.Count; ++i)
            {
                DisplayCells[i].ValueType = ShowFields[i].ValueType;
                DisplayCells[i].Width = ShowFields[i].Width;
                DisplayCells[i].Text = "";
                DisplayCells[i].Background = null;
                // This is the default look. Cells whose ValueType no updater below handles keep
                // the empty text and this brush.
                DisplayCells[i].Foreground = (Brush)Application.Current.Resources["_fgbrush"];
            }

            // Every updater runs after a layout change because each one fills only the cells whose
            // ValueType it finds.
            UpdateMDCells();
            UpdateBidAskCells();
            UpdateInTheMoneyValueCell();
            UpdateInTheMoneyRateCell();
            UpdateTimeValueCell();
            UpdateGreeksCells();
            UpdateLeverageCell();
            UpdateActualLeverageCell();
            UpdatePremiumRateCell();
        }

        /// <summary>
        /// Each lookup takes the first cell of a given ValueType, so if a type appears twice in
        /// ShowFields only its first cell is filled. A missing MD or missing field shows "--" with
        /// _equalbrush. Volume, open interest and turnover always use _cjllinebrush, and RiseSpeed
        /// always uses _equalbrush; the price fields take their colour from their own Brush.
        /// </summary>
        private void UpdateMDCells()
        {
            TDisplayCell ZJZJCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.LastPrice);
            TDisplayCell ZDFCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.ZDF);
            TDisplayCell CJLCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.TotalVolume);
            TDisplayCell CCLCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.OpenInterest);
            TDisplayCell FDCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.RiseSpeed);
            TDisplayCell CJECell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.TotalTurnover);
            TDisplayCell ZJSCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.PrevSettlement);
            TDisplayCell JRKPCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Open);
            TDisplayCell ZGCJCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.High);
            TDisplayCell ZDCJCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Low);
            TDisplayCell JRJSCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Settlement);

            if (ZJZJCell != null)
            {
                ZJZJCell.Text = this.MD != null && this.MD.Zjcj != null ? this.MD.Zjcj.ToString() : "--";
                ZJZJCell.Foreground = this.MD != null && this.MD.Zjcj != null ? this.MD.Zjcj.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (ZDFCell != null)
            {
                ZDFCell.Text = this.MD != null && this.MD.ZDF != null ? this.MD.ZDF.ToString() : "--";
                ZDFCell.Foreground = this.MD != null && this.MD.ZDF != null ? this.MD.ZDF.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (CJLCell != null)
            {
                CJLCell.Text = this.MD != null && this.MD.Cjsl != null ? this.MD.Cjsl.ToString() : "--";
                CJLCell.Foreground = Application.Current.Resources["_cjllinebrush"] as Brush;
            }
            if (CCLCell != null)
            {
                CCLCell.Text = this.MD != null && this.MD.OpenInterest != null ? this.MD.OpenInterest.ToString() : "--";
                CCLCell.Foreground = Application.Current.Resources["_cjllinebrush"] as Brush;
            }
            if (FDCell != null)
            {
                FDCell.Text = this.MD != null && this.MD.ZS != null ? this.MD.ZS.ToString() : "--";
                FDCell.Foreground = Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (CJECell != null)
            {
                CJECell.Text = this.MD != null && this.MD.Cjje != null ? this.MD.Cjje.ToString() : "--";
                CJECell.Foreground = Application.Current.Resources["_cjllinebrush"] as Brush;
            }
            if (ZJSCell != null)
            {
                ZJSCell.Text = this.MD != null && this.MD.PrevSettlementPrice != null ? this.MD.PrevSettlementPrice.ToString() : "--";
                ZJSCell.Foreground = this.MD != null && this.MD.PrevSettlementPrice != null ? this.MD.PrevSettlementPrice.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (JRKPCell != null)
            {
                JRKPCell.Text = this.MD != null && this.MD.Jrkp != null ? this.MD.Jrkp.ToString() : "--";
                JRKPCell.Foreground = this.MD != null && this.MD.Jrkp != null ? this.MD.Jrkp.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (ZGCJCell != null)
            {
                ZGCJCell.Text = this.MD != null && this.MD.Zgcj != null ? this.MD.Zgcj.ToString() : "--";
                ZGCJCell.Foreground = this.MD != null && this.MD.Zgcj != null ? this.MD.Zgcj.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (ZDCJCell != null)
            {
                ZDCJCell.Text = this.MD != null && this.MD.Zdcj != null ? this.MD.Zdcj.ToString() : "--";
                ZDCJCell.Foreground = this.MD != null && this.MD.Zdcj != null ? this.MD.Zdcj.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (JRJSCell != null)
            {
                JRJSCell.Text = this.MD != null && this.MD.SettlementPrice != null ? this.MD.SettlementPrice.ToString() : "--";
                JRJSCell.Foreground = this.MD != null && this.MD.SettlementPrice != null ? this.MD.SettlementPrice.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
        }
        /// <summary>
        /// Only the top level of each side is shown, read from index 0 of BidBookItems and
        /// AskBookItems. A null BidAsk or null price shows "--".
        /// </summary>
        private void UpdateBidAskCells()
        {
            TDisplayCell Bid1Cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Bid1Price);
            TDisplayCell Ask1Cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Ask1Price);
            if (Bid1Cell != null)
            {
                Bid1Cell.Text = this.BidAsk != null && this.BidAsk.BidBookItems[0].Price != null ? this.BidAsk.BidBookItems[0].Price.ToString() : "--";
                Bid1Cell.Foreground = this.BidAsk != null && this.BidAsk.BidBookItems[0].Price != null ? this.BidAsk.BidBookItems[0].Price.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (Ask1Cell != null)
            {
                Ask1Cell.Text = this.BidAsk != null && this.BidAsk.AskBookItems[0].Price != null ? this.BidAsk.AskBookItems[0].Price.ToString() : "--";
                Ask1Cell.Foreground = this.BidAsk != null && this.BidAsk.AskBookItems[0].Price != null ? this.BidAsk.AskBookItems[0].Price.Brush : Application.Current.Resources["_equalbrush"] as Brush;
            }
        }

        /// <summary>
        /// Returns NaN when there is no underlying feed, no last price, or a NaN last price; every
        /// caller then yields NaN.
        /// </summary>
        private double GetUnderlyingLastPrice()
        {
            if (MDUnderlying == null)
            {
                return double.NaN;
            }
            if (MDUnderlying.Zjcj != null && !MDUnderlying.Zjcj.IsNaN)
            {
                return MDUnderlying.Zjcj.Value;
            }

            return double.NaN;
        }

        /// <summary>
        /// The settlement price is used ahead of the last trade price. Once a settlement price is
        /// present, time value, leverage and premium rate are all based on it. With settlement NaN
        /// and last price 0.25, the result is 0.25.
        /// </summary>
        private double GetOptionLastPrice()
        {
            if (MD == null)
            {
                return double.NaN;
            }

            if(MD.SettlementPrice != null && !MD.SettlementPrice.IsNaN)
            {
                return MD.SettlementPrice.Value;
            }
            if(MD.Zjcj != null && !MD.Zjcj.IsNaN)
            {
                return MD.Zjcj.Value;
            }

            return double.NaN;
        }

        /// <summary>
        /// Only "C" counts as a call; any other value is treated as a put in every Calc method.
        /// </summary>
        private bool IsCallOption()
        {
            return OptionComodity.m_sCallOrPut == "C";
        }

        private int GetRemainDays()
        {
            // If parsing yields DateTime.MinValue, the difference is hugely negative and Math.Max
            // below clamps the result to 0.
            DateTime expireDate = OptionComodity.m_sEndDate.ToDateTime("yyyyMMdd", DateTime.MinValue);
            // TimeSpan.Days truncates toward zero. With an end date 20 days ahead and a current
            // time of 10:00, the gap is 19 days 14 hours, so Days is 19 and the result is 20.
            // Ending today gives -10 hours, so Days is 0 and the result is 1. Ending yesterday
            // gives Days of -1, so the result is clamped to 0.
            return Math.Max(0, (expireDate - DateTime.Now).Days + 1);     //加1为了算这一天
        }
        /// <summary>
        /// 计算内在价值
        /// </summary>
        private double CalcInTheMoneyValue(bool adjust = true)
        {
            double underlyingLastPrice = GetUnderlyingLastPrice();
            if (double.IsNaN(underlyingLastPrice))
            {
                return double.NaN;
            }
            double inTheMoneyValue = IsCallOption() ? underlyingLastPrice - OptionComodity.m_dblStrikePrice : OptionComodity.m_dblStrikePrice - underlyingLastPrice;
            if (!adjust)
            {
                return inTheMoneyValue;
            }
            return Math.Max(0, inTheMoneyValue);
        }
        /// <summary>
        /// 计算内在价值百分比
        /// </summary>
        private double CalcInTheMoneyRate()
        {
            // The unclamped value is used, so out-of-the-money options get a negative rate. A put
            // with strike 3.0 and underlying 3.2 gives -0.2 / 3.0 ≈ -0.0667. A zero strike returns
            // NaN instead of dividing.
            double inTheMoneyValue = CalcInTheMoneyValue(false);
            if (!double.IsNaN(inTheMoneyValue) && OptionComodity.m_dblStrikePrice != 0)
            {
                return inTheMoneyValue / OptionComodity.m_dblStrikePrice;
            }

            return double.NaN;
        }
        /// <summary>
        /// 计算时间价值
        /// </summary>
        private double CalcTimeValue()
        {
            // A missing option price gives NaN. A missing underlying price makes intrinsic value
            // NaN, which is treated as 0, so the time value then equals the whole option price.
            double lastPrice = GetOptionLastPrice();
            if (double.IsNaN(lastPrice))
            {
                return double.NaN;
            }

            double inTheMoneyValue = CalcInTheMoneyValue(true);
            if (double.IsNaN(inTheMoneyValue) || inTheMoneyValue < 0)
            {
                inTheMoneyValue = 0;
            }

            // Example: option price 0.25 and intrinsic 0.2 give 0.05. An out-of-the-money option
            // keeps its full 0.25.
            return lastPrice - inTheMoneyValue;
        }

        /// <summary>
        /// Measures how far the underlying must move to reach the break-even point, as a fraction
        /// of the underlying price. A call with strike 3.0, price 0.25 and underlying 3.2 gives
        /// 3.25 / 3.2 - 1 = 0.015625. A put gives 1 - 2.75 / 3.2 = 0.140625. A zero underlying
        /// price returns NaN.
        /// </summary>
        private double CalcPremiumRate()
        {
            double lastPrice = GetOptionLastPrice();
            if (double.IsNaN(lastPrice))
            {
                return double.NaN;
            }
            double underlyingLastPrice = GetUnderlyingLastPrice();
            if (double.IsNaN(underlyingLastPrice) || underlyingLastPrice == 0)
            {
                return double.NaN;
            }

            double breakPoint = IsCallOption() ? OptionComodity.m_dblStrikePrice + lastPrice : OptionComodity.m_dblStrikePrice - lastPrice;
            if (IsCallOption())
            {
                return breakPoint / underlyingLastPrice - 1;
            }
            else
            {
                return 1 - breakPoint / underlyingLastPrice;
            }
        }

        /// <summary>
        /// Underlying price divided by option price; for example 3.2 / 0.25 = 12.8. A zero option
        /// price returns NaN instead of dividing.
        /// </summary>
        private double CalcLeverage()
        {
            double lastPrice = GetOptionLastPrice();
            if (double.IsNaN(lastPrice) || lastPrice == 0)
            {
                return double.NaN;
            }
            double underlyingLastPrice = GetUnderlyingLastPrice();
            if (double.IsNaN(underlyingLastPrice))
            {
                return double.NaN;
            }

            return underlyingLastPrice / lastPrice;
        }

        /// <summary>
        /// Leverage times Delta, made positive by Math.Abs so puts with negative Delta give the
        /// same sign as calls. Example: 12.8 × 0.6 = 7.68. It stays NaN until a Delta is available.
        /// </summary>
        private double CalcActualLeverage()
        {
            double leverage = CalcLeverage();
            if (double.IsNaN(leverage))
            {
                return double.NaN;
            }
            if (double.IsNaN(GreekLetters.Delta))
            {
                return double.NaN;
            }

            return Math.Abs(leverage * GreekLetters.Delta);
        }

        /// <summary>
        /// Computes the d1 term from the formula noted above CalcTheoryPrice. It uses the
        /// underlying price implied by put-call parity from the greeks push, the fixed 0.03 in
        /// yearTreasuryBenchmark, a zero dividend yield, and GetRemainDays divided by 244. A NaN
        /// parity price or NaN implied volatility, or a zero strike, returns NaN.
        /// </summary>
        private double CalcG4()
        {
            double valuationUnderlyingPrice = GreekLetters.UnderlyingPriceFromPutCallParity;
            double strikePrice = OptionComodity.m_dblStrikePrice;
            double yearTreasuryBenchmark = 0.03;
            double dividendYield = 0;
            double iv = GreekLetters.ImpliedVolatility;
            double valuationDays = GetRemainDays() / 244.0d;
            if (double.IsNaN(valuationUnderlyingPrice) || double.IsNaN(iv) || strikePrice == 0)
            {
                return double.NaN;
            }
            return (Math.Log(valuationUnderlyingPrice / strikePrice) +
                (yearTreasuryBenchmark - dividendYield + Math.Pow(iv, 2) / 2) * valuationDays)
                / (iv * Math.Pow(valuationDays, 0.5));
        }

        /// <summary>
        /// Computes the d2 term: d1 minus the implied volatility times the square root of the same
        /// time fraction used in CalcG4.
        /// </summary>
        private double CalcH4()
        {
            double iv = GreekLetters.ImpliedVolatility;
            if (double.IsNaN(iv))
            {
                return double.NaN;
            }
            double valuationDays = GetRemainDays() / 244.0d;
            double g4 = CalcG4();
            if (double.IsNaN(g4))
            {
                return double.NaN;
            }
            return g4 - iv * Math.Pow(valuationDays, 0.5);
        }

        //根据隐含波动率，计算理论价格
        //Call价值=S*N(d1)-X*e^(-rT)*N(d2) 
        //d1=[ln(S/X)+(r+v^2/2)*T]/v*t^0.5 
        //d2=d1-v*t^0.5 
        private double CalcTheoryPrice()
        {
            // The S*N(d1) term of the noted formula is computed as the parity price times Delta.
            // The K*e^(-rT)*N(d2) term uses normdist of CalcH4's value. A put is then derived from
            // the call value by put-call parity: C - S + K*e^(-rT).
            double valuationUnderlyingPrice = GreekLetters.UnderlyingPriceFromPutCallParity;
            double delta = GreekLetters.Delta;
            double strikePrice = OptionComodity.m_dblStrikePrice;
            double yearTreasuryBenchmark = 0.03;
            double valuationDays = GetRemainDays() / 244.0d;
            double h4 = CalcH4();
            if (double.IsNaN(valuationUnderlyingPrice) || double.IsNaN(delta) ||
                double.IsNaN(h4))
            {
                return double.NaN;
            }

            double cPrice = valuationUnderlyingPrice * delta - strikePrice * Math.Exp(-yearTreasuryBenchmark * valuationDays) * TDisplayUtils.normdist(h4, 0, 1, true);
            if (IsCallOption())
            {
                return cPrice;
            }
            else
            {
                return cPrice - valuationUnderlyingPrice + strikePrice * Math.Exp(-yearTreasuryBenchmark * valuationDays);
            }
        }

        /// <summary>
        /// Zero or NaN shows "--" with _equalbrush, so at-the-money and out-of-the-money options
        /// show no intrinsic value. A positive value is shown with four decimals in _upbrush; for
        /// example 0.2 becomes "0.2000".
        /// </summary>
        private void UpdateInTheMoneyValueCell()
        {
            TDisplayCell cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.InTheMoneyValue);
            if (cell != null)
            {
                if (double.IsNaN(InTheMoneyValue) || InTheMoneyValue <= 0)
                {
                    cell.Text = "--";
                    cell.Foreground = Application.Current.Resources["_equalbrush"] as Brush;
                }
                else
                {
                    cell.Text = InTheMoneyValue.ToString("f4");
                    cell.Foreground = Application.Current.Resources["_upbrush"] as Brush;
                }
            }
        }

        /// <summary>
        /// The text and colour both come from UIPrice, built from the same value twice with a "p2"
        /// format.
        /// </summary>
        private void UpdateInTheMoneyRateCell()
        {
            TDisplayCell cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.InTheMoneyRate);
            if (cell != null)
            {
                UIPrice uiPrice = new UIPrice(InTheMoneyRate, InTheMoneyRate, "p2");
                cell.Text = uiPrice.ToString();
                cell.Foreground = uiPrice.Brush;
            }
        }

        private void UpdateTimeValueCell()
        {
            TDisplayCell cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.TimeValue);
            if (cell != null)
            {
                UIPrice uiPrice = new UIPrice(TimeValue, TimeValue, "f4");
                cell.Text = uiPrice.ToString();
                cell.Foreground = uiPrice.Brush;
            }
        }

        /// <summary>
        /// Unlike the rate cells, the leverage cells always use _equalbrush and take only the text
        /// from UIPrice.
        /// </summary>
        private void UpdateLeverageCell()
        {
            TDisplayCell cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Leverage);
            if (cell != null)
            {
                UIPrice uiPrice = new UIPrice(Leverage, Leverage, "f2");
                cell.Text = uiPrice.ToString();
                cell.Foreground = Application.Current.Resources["_equalbrush"] as Brush;
            }
        }

        private void UpdateActualLeverageCell()
        {
            TDisplayCell cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.ActualLeverage);
            if (cell != null)
            {
                UIPrice uiPrice = new UIPrice(ActualLeverage, ActualLeverage, "f2");
                cell.Text = uiPrice.ToString();
                cell.Foreground = Application.Current.Resources["_equalbrush"] as Brush;
            }
        }

        private void UpdatePremiumRateCell()
        {
            TDisplayCell cell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.PremiumRate);
            if (cell != null)
            {
                UIPrice uiPrice = new UIPrice(PremiumRate, PremiumRate, "p2");
                cell.Text = uiPrice.ToString();
                cell.Foreground = uiPrice.Brush;
            }
        }

        /// <summary>
        /// Delta, Theta, Vega, Gamma and Rho use four decimals and UIPrice's brush. Implied
        /// volatility uses "p2", and it and the theory price are always drawn with _equalbrush. The
        /// theory price shown is the pushed value, not a locally computed one.
        /// </summary>
        private void UpdateGreeksCells()
        {
            TDisplayCell deltaCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Delta);
            TDisplayCell thetaCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Theta);
            TDisplayCell vegaCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Vega);
            TDisplayCell gammaCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Gamma);
            TDisplayCell rhoCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Rho);
            TDisplayCell ivCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.Volatility);
            TDisplayCell theoryPriceCell = DisplayCells.FirstOrDefault(x => x.ValueType == TDisplayValueEnum.TheoryPrice);

            if (deltaCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.Delta, GreekLetters.Delta, "f4");
                deltaCell.Text = uiPrice.ToString();
                deltaCell.Foreground = uiPrice.Brush;
            }
            if (thetaCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.Theta, GreekLetters.Theta, "f4");
                thetaCell.Text = uiPrice.ToString();
                thetaCell.Foreground = uiPrice.Brush;
            }
            if (vegaCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.Vega, GreekLetters.Vega, "f4");
                vegaCell.Text = uiPrice.ToString();
                vegaCell.Foreground = uiPrice.Brush;
            }
            if (gammaCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.Gamma, GreekLetters.Gamma, "f4");
                gammaCell.Text = uiPrice.ToString();
                gammaCell.Foreground = uiPrice.Brush;
            }
            if (rhoCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.Rho, GreekLetters.Rho, "f4");
                rhoCell.Text = uiPrice.ToString();
                rhoCell.Foreground = uiPrice.Brush;
            }
            if (ivCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.ImpliedVolatility, GreekLetters.ImpliedVolatility, "p2");
                ivCell.Text = uiPrice.ToString();
                ivCell.Foreground = Application.Current.Resources["_equalbrush"] as Brush;
            }
            if (theoryPriceCell != null)
            {
                UIPrice uiPrice = new UIPrice(GreekLetters.TheoryPrice, GreekLetters.TheoryPrice, "f4");
                theoryPriceCell.Text = uiPrice.ToString();
                theoryPriceCell.Foreground = Application.Current.Resources["_equalbrush"] as Brush;
            }
        }

        /// <summary>
        /// Runs for each greeks push on the current symbol's subscription. A push whose Symbol
        /// differs from the current one is discarded, so values for another contract never land in
        /// this row.
        /// </summary>
        private void OnGreeksUpdate(FB_OptionDerivative2 greeks)
        {
            if (greeks.Symbol != Symbol)
            {
                return;
            }

            OptionGreekLetters greekLetters = new OptionGreekLetters();
            greekLetters.Delta = greeks.Delta;
            greekLetters.Theta = greeks.Theta;
            greekLetters.Vega = greeks.Vega;
            greekLetters.Gamma = greeks.Gamma;
            greekLetters.Rho = greeks.Rho;
            greekLetters.ImpliedVolatility = greeks.ImpliedVolatility;
            // Only pushes carry StkPrice. This is the sole place UnderlyingPriceFromPutCallParity
            // is set, and CalcG4 and CalcTheoryPrice read it.
            greekLetters.UnderlyingPriceFromPutCallParity = greeks.StkPrice;
            greekLetters.TheoryPrice = greeks.TheoryPrice;

            WHelper.AppendEventLog(Const.LogLevel.Info, $"{Symbol} {greeks.TheoryPrice}");
            // The assignment goes through the application dispatcher, so the PropertyChanged chain
            // and every cell write run on the dispatcher thread whatever thread delivered the
            // push.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                GreekLetters = greekLetters;
            });
        }

        /// <summary>
        /// The disposed flag makes repeat calls no-ops. Feeds are released here only when the row
        /// subscribed them itself. The greeks subscription is always released because the Symbol
        /// setter makes it regardless of IsSubMDSelf. The base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (IsSubMDSelf)
                {
                    if (MD != null)
                    {
                        CATSQueryMDAdapter.UnSubCommonMD(MD);
                        CATSQueryMDAdapter.UnSubBidAsk(BidAsk);

                        MD.UnRegisterWeakRefreshEvent(_MDUpdatedHandler);
                        BidAsk.UnRegisterWeakRefreshEvent(_BidAskBookUpdateHandler);
                    }
                    if (MDUnderlying != null)
                    {
                        CATSQueryMDAdapter.UnSubCommonMD(MDUnderlying);
                        MDUnderlying.UnRegisterWeakRefreshEvent(_MDUnderlyingUpdatedHandler);
                    }
                }
                if (!string.IsNullOrEmpty(Symbol))
                {
                    CATSBizManager.GetInstance().GetFlatBuffersManager().UnsubOptionGreeks(Symbol, (res) => { }, 0);
                }
            }

            disposed = true;
            base.Dispose(disposing);
        }
    }
}
