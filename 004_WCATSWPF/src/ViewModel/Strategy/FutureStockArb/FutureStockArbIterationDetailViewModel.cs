/*
 * Keeps one account's fills on one symbol and turns them, plus a live price, into realized,
 * unrealized and total profit and a market value for display. Setting Symbol swaps the market-data
 * subscription and hooks its last-price event. Each last-price update reruns
 * CalculatePnlAndMarketValue, which takes the price through GetLastPrice and falls back to the
 * previous close from the commodity lookup. The quantities and both average prices are read
 * directly by the calculation, so they need to hold values before the first tick arrives.
 */
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using System;

namespace WCATSWPF.ViewModel.Strategy.FutureStockArb
{
    public class FutureStockArbIterationDetailViewModel : BindableBase
    {
        /// <summary>
        /// Plain auto-property that raises no change notification, unlike every other property
        /// here, so a binding only sees the value present when it first reads it.
        /// </summary>
        public string ArbitrageId { get; set; }

        //我方账户
        private string _acct = string.Empty;
        public string Acct
        {
            get { return _acct; }
            set
            {
                if (_acct != value)
                {
                    _acct = value;
                    OnPropertyChanged("Acct");
                }
            }
        }

        private string _AcctType = string.Empty;
        public string AcctType
        {
            get { return _AcctType; }
            set
            {
                if (_AcctType != value)
                {
                    _AcctType = value;
                    OnPropertyChanged("AcctType");
                }
            }
        }

        private string _Symbol;
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if (_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged("Symbol");

                    //订阅
                    if (MDViewModel != null)
                    {
                        // The old handler is detached and the old subscription released before the
                        // new one is taken. This way only one feed drives recalculation, and the
                        // old feed keeps no reference to this object through its event.
                        MDViewModel.ZjcjUpdatedEvent -= MDViewModel_ZjcjUpdatedEvent;
                        CATSMDSnapshotAdapter.UnSubCommonMD(MDViewModel);
                    }
                    // Subscribes for the new symbol and re-attaches the handler. The symbol change
                    // itself does not recalculate anything; new figures wait for the first
                    // last-price event from the new feed.
                    MDViewModel = CATSMDSnapshotAdapter.SubCommonMD(_Symbol);
                    MDViewModel.ZjcjUpdatedEvent += MDViewModel_ZjcjUpdatedEvent;
                }
            }
        }

        /// <summary>
        /// Each last-price tick recomputes every derived value. Within this class this handler is
        /// the only caller of the calculation.
        /// </summary>
        private void MDViewModel_ZjcjUpdatedEvent(object sender, EventArgs e)
        {
            CalculatePnlAndMarketValue();
        }

        private int _TargetQty;
        public int TargetQty
        {
            get { return _TargetQty; }
            set
            {
                if (_TargetQty != value)
                {
                    _TargetQty = value;
                    OnPropertyChanged("TargetQty");
                }
            }
        }

        private int _BuyQty;
        public int BuyQty
        {
            get { return _BuyQty; }
            set
            {
                if (_BuyQty != value)
                {
                    _BuyQty = value;
                    OnPropertyChanged("BuyQty");
                }
            }
        }

        private UIPrice _BuyAvgPrice;
        public UIPrice BuyAvgPrice
        {
            get { return _BuyAvgPrice; }
            set
            {
                if (_BuyAvgPrice != value)
                {
                    _BuyAvgPrice = value;
                    OnPropertyChanged("BuyAvgPrice");
                }
            }
        }

        private int _SellQty;
        public int SellQty
        {
            get { return _SellQty; }
            set
            {
                if (_SellQty != value)
                {
                    _SellQty = value;
                    OnPropertyChanged("SellQty");
                }
            }
        }

        private UIPrice _SellAvgPrice;
        public UIPrice SellAvgPrice
        {
            get { return _SellAvgPrice; }
            set
            {
                if (_SellAvgPrice != value)
                {
                    _SellAvgPrice = value;
                    OnPropertyChanged("SellAvgPrice");
                }
            }
        }

        private UIPrice _RefPrice;
        public UIPrice RefPrice
        {
            get { return _RefPrice; }
            set
            {
                if (_RefPrice != value)
                {
                    _RefPrice = value;
                    OnPropertyChanged("RefPrice");
                }
            }
        }

        private UIPrice _Pnl;
        public UIPrice Pnl
        {
            get { return _Pnl; }
            set
            {
                if (_Pnl != value)
                {
                    _Pnl = value;
                    OnPropertyChanged("Pnl");
                }
            }
        }

        private UIPrice _UnrealizedPnl;
        public UIPrice UnrealizedPnl
        {
            get { return _UnrealizedPnl; }
            set
            {
                if (_UnrealizedPnl != value)
                {
                    _UnrealizedPnl = value;
                    OnPropertyChanged("UnrealizedPnl");
                }
            }
        }

        private UIPrice _RealizedPnl;
        public UIPrice RealizedPnl
        {
            get { return _RealizedPnl; }
            set
            {
                if (_RealizedPnl != value)
                {
                    _RealizedPnl = value;
                    OnPropertyChanged("RealizedPnl");
                }
            }
        }

        private UIPrice _MarketValue;
        public UIPrice MarketValue
        {
            get { return _MarketValue; }
            set
            {
                if (_MarketValue != value)
                {
                    _MarketValue = value;
                    OnPropertyChanged("MarketValue");
                }
            }
        }

        /// <summary>
        /// Current subscription, null until Symbol is first set. GetLastPrice reads Zjcj from it.
        /// </summary>
        private BasicMDViewModel MDViewModel { get; set; }

        /// <summary>
        /// Returns the subscribed last price when one exists and is not NaN. Otherwise it returns
        /// the previous close from the commodity lookup, or 0 when the symbol is unknown there. A 0
        /// result is what makes the calculation show NaN for the price-dependent fields.
        /// </summary>
        private double GetLastPrice()
        {
            if (MDViewModel != null && MDViewModel.Zjcj != null && !MDViewModel.Zjcj.IsNaN)
            {
                return MDViewModel.Zjcj.Value;
            }

            //如果没有最新,用昨收盘替代
            Commodity commodity = (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol));
            if (commodity == null)
            {
                return 0;
            }
            return commodity.m_dblPrevClose;
        }

        public void CalculatePnlAndMarketValue()
        {
            // Without a symbol nothing is recomputed, so the earlier values stay shown.
            if (string.IsNullOrEmpty(Symbol)) { return; }
            Commodity commodity = (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol));
            // A missing commodity and a zero multiplier both fall back to 1. The figures then come
            // out in raw price units instead of collapsing to zero.
            double dblMultiplier = commodity == null ? 1 : commodity.m_dblMultiplier;
            if (dblMultiplier == 0)
            {
                dblMultiplier = 1;
            }
            string upperSymbol = Symbol.ToUpper();
            // The match is case-insensitive and applies only to symbols ending in .CFFEX. An IF or
            // IH prefix forces 300 and an IC prefix forces 200, overriding the looked-up value.
            // Other prefixes keep what the lookup gave.
            if (upperSymbol.EndsWith(".CFFEX"))
            {
                if (upperSymbol.StartsWith("IF") || upperSymbol.StartsWith("IH"))
                {
                    dblMultiplier = 300;
                }
                if (upperSymbol.StartsWith("IC"))
                {
                    dblMultiplier = 200;
                }
            }

            // Only the matched part of buys and sells counts as closed. For example, BuyQty 3 at
            // 10.0 and SellQty 5 at 10.5 with multiplier 300 give realizedVol 3 and RealizedPnl
            // (10.5 − 10.0) × 300 × 3 = 450.
            int realizedVol = Math.Min(SellQty, BuyQty);
            RealizedPnl = new UIPrice((SellAvgPrice.Value - BuyAvgPrice.Value) * dblMultiplier * realizedVol, 0, "n2");

            double lastPrice = GetLastPrice();
            //如果最新为0,设置为NaN.
            if (lastPrice == 0)
            {
                // With no usable price, every price-dependent field becomes NaN. Total Pnl is kept
                // only when the position is flat (SellQty equals BuyQty), and then it equals the
                // realized amount.
                RefPrice = new UIPrice(double.NaN);
                MarketValue = new UIPrice(double.NaN);
                UnrealizedPnl = new UIPrice(double.NaN);
                Pnl = (SellQty == BuyQty) ? new UIPrice(RealizedPnl.Value, 0, "n2") : new UIPrice(double.NaN);
                return;
            }

            // RefPrice shows the price actually used, which may be the previous close rather than
            // a live price.
            RefPrice = new UIPrice(lastPrice);

            //市值=现价*净头寸
            double dblMarketValue = lastPrice * dblMultiplier * ((BuyQty) - (SellQty));
            // The unrealized and total figures that follow value only the unmatched remainder on
            // each side at the current price. In the example the long remainder is 3 − 3 = 0 and
            // the short remainder 5 − 3 = 2, so UnrealizedPnl is (10.5 − 10.2) × 300 × 2 = 180 and
            // Pnl is 450 + 180 = 630.
            MarketValue = new UIPrice(dblMarketValue, dblMarketValue, "n2");
            //浮动盈亏 =  (多头剩余头寸*(现价-多头均价) + 空头剩余头寸*(空头均价-现价))
            UnrealizedPnl = new UIPrice((lastPrice - BuyAvgPrice.Value) * dblMultiplier * (BuyQty - realizedVol) + (SellAvgPrice.Value - lastPrice) * dblMultiplier * (SellQty - realizedVol), 0, "n2");

            //盈亏 = 平仓盈亏 + 浮动盈亏
            Pnl = new UIPrice(RealizedPnl.Value + UnrealizedPnl.Value, 0, "n2");
        }
    }
}
