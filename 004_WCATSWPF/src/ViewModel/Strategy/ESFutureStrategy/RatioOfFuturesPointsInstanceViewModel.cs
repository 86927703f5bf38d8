/*
 * Holds one ratio-of-futures-points instance's parameters and live state, and works out its profit
 * on the client. Changing either leg symbol in Param subscribes that leg's market data. A quote
 * refresh on either leg, a change of the fill statistics view or a change of TotalFee each
 * recompute Pnl through CalcPnlByExecStatis. That calculation takes the last price from the
 * subscribed legs, the USD rate from the adapter-filled rate properties, and the fills from the
 * shared statistics view under its lock. Viewing the parameters opens a read-only copy in a modal
 * window, and start and stop are passed to the adapter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.ESFutureStrategy
{
    /// <summary>
    /// One ratio-of-futures-points instance: a call leg and a put leg on two futures accounts,
    /// run by the server under CATSRatioOfFuturePointsAdapter.RatioOfFuturesPoints_AlgoID. The
    /// adapter fills the legs' current target and filled quantities, the running status, the USD
    /// rates and the fee; the profit is marked to market here as the grid instance does it.
    /// </summary>
    public class RatioOfFuturesPointsInstanceViewModel : StrategyInstanceViewModel
    {
        /// <summary>
        /// Status codes as the server sends them; they are strings, so RunningStatus compares them
        /// as text.
        /// </summary>
        public static readonly string RUNNING_STATUS_NORMAL = "0";
        public static readonly string RUNNING_STATUS_PLACING = "1";
        public static readonly string RUNNING_STATUS_REALMD_ERROR = "8";
        public static readonly string RUNNING_STATUS_TIME_ERROR = "7";

        /// <summary>
        /// Maps each known status code to a resource key, not to display text.
        /// </summary>
        private Dictionary<string, string> StatusTextMap = new Dictionary<string, string>()
        {
            {RUNNING_STATUS_NORMAL, "Res_DelegateReady_Ellipsis"},
            {RUNNING_STATUS_PLACING, "Res_PlacingAnOrder"},
            {RUNNING_STATUS_REALMD_ERROR, "Res_MarketNotAvailable"},
            {RUNNING_STATUS_TIME_ERROR, "Res_NotDuringTradingHours"},
        };

        private RatioOfFuturesPointsParam _Param;
        public RatioOfFuturesPointsParam Param
        {
            get => _Param;
            set
            {
                if (_Param != value)
                {
                    _Param = value;
                    OnPropertyChanged(nameof(Param));
                }
            }
        }

        private int _CurrentCallTargetQty;
        public int CurrentCallTargetQty
        {
            get => _CurrentCallTargetQty;
            set => UpdateProperty(ref _CurrentCallTargetQty, value);
        }

        private int _CurrentCallFilledQty;
        public int CurrentCallFilledQty
        {
            get => _CurrentCallFilledQty;
            set => UpdateProperty(ref _CurrentCallFilledQty, value);
        }

        private int _CurrentPutTargetQty;
        public int CurrentPutTargetQty
        {
            get => _CurrentPutTargetQty;
            set => UpdateProperty(ref _CurrentPutTargetQty, value);
        }

        private int _CurrentPutFilledQty;
        public int CurrentPutFilledQty
        {
            get => _CurrentPutFilledQty;
            set => UpdateProperty(ref _CurrentPutFilledQty, value);
        }

        /// <summary>
        /// Starts empty, which has no entry in StatusTextMap, so RunningStatusText also stays empty
        /// until a known code arrives.
        /// </summary>
        private string _RunningStatus = string.Empty;
        public string RunningStatus
        {
            get => _RunningStatus;
            set
            {
                if (_RunningStatus != value)
                {
                    _RunningStatus = value;
                    OnPropertyChanged(nameof(RunningStatus));
                    // An unknown status code clears the text instead of keeping the previous one.
                    RunningStatusText = StatusTextMap.ContainsKey(_RunningStatus) ? StatusTextMap[_RunningStatus] : string.Empty;
                }
            }
        }

        private string _RunningStatusText = string.Empty;
        public string RunningStatusText
        {
            get => _RunningStatusText;
            set => UpdateProperty(ref _RunningStatusText, value);
        }

        /// <summary>
        /// NaN until the adapter sends a rate; CalcPnlByExecStatis treats NaN or 0 as unusable and
        /// then gives NaN for the whole profit.
        /// </summary>
        private double _CallExchangeUSDRate = double.NaN;
        public double CallExchangeUSDRate
        {
            get => _CallExchangeUSDRate;
            set => UpdateProperty(ref _CallExchangeUSDRate, value);
        }

        private double _PutExchangeUSDRate = double.NaN;
        public double PutExchangeUSDRate
        {
            get => _PutExchangeUSDRate;
            set => UpdateProperty(ref _PutExchangeUSDRate, value);
        }

        private double _RatioOfCallPut = double.NaN;
        public double RatioOfCallPut
        {
            get => _RatioOfCallPut;
            set => UpdateProperty(ref _RatioOfCallPut, value);
        }

        /// <summary>
        /// NaN while unknown; a NaN fee is not subtracted, so Pnl then shows the result before
        /// fees.
        /// </summary>
        private double _TotalFee = double.NaN;
        public double TotalFee
        {
            get => _TotalFee;
            set => UpdateProperty(ref _TotalFee, value);
        }

        /// <summary>
        /// NaN means the profit cannot be computed yet; it stays NaN until every leg with fills has
        /// both a price and a rate.
        /// </summary>
        private double _Pnl = double.NaN;
        public double Pnl
        {
            get => _Pnl;
            set => UpdateProperty(ref _Pnl, value);
        }

        /// <summary>
        /// The current subscriptions, null until the matching symbol is first set; SubMarketData
        /// replaces them and GetLastPrice reads them.
        /// </summary>
        private CommonMDViewModel CallMD { get; set; }
        private CommonMDViewModel PutMD { get; set; }
        private EventHandler _MDUpdateHandler = null;

        public RatioOfFuturesPointsInstanceViewModel() : base(StrategyType.RatioOfFuturesPoints)
        {
            Param = new RatioOfFuturesPointsParam();
            // Kept in a field: the refresh event holds it weakly.
            _MDUpdateHandler = new EventHandler((s, e) => Pnl = CalcPnlByExecStatis());
            // Only the two symbol properties count here; other parameter edits leave the
            // subscriptions as they are.
            Param.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "CallSymbolFull" || e.PropertyName == "PutSymbolFull")
                {
                    SubMarketData();
                }
            };
            // A change of Pnl itself is not in this list, which avoids a loop.
            this.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "ExecStatisDataView" || e.PropertyName == "TotalFee")
                {
                    Pnl = CalcPnlByExecStatis();
                }
            };
        }

        /// <summary>
        /// 订阅实时行情: each leg resubscribes only when its symbol changed.
        /// </summary>
        public void SubMarketData()
        {
            // An empty symbol skips the leg and keeps any old subscription; the same symbol as
            // before does nothing, so repeated change notices do not resubscribe.
            if (!string.IsNullOrEmpty(Param.CallSymbolFull) && (CallMD == null || CallMD.SymbolFull != Param.CallSymbolFull))
            {
                if (CallMD != null)
                {
                    // The old subscription is dropped and its handler removed before the new one
                    // is taken, so one leg never feeds Pnl from two symbols.
                    CATSCommonMDAdapter.UnSubCommonMD(CallMD);
                    CallMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                }
                CallMD = CATSCommonMDAdapter.SubCommonMD(Param.CallSymbolFull);
                CallMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
            }
            if (!string.IsNullOrEmpty(Param.PutSymbolFull) && (PutMD == null || PutMD.SymbolFull != Param.PutSymbolFull))
            {
                if (PutMD != null)
                {
                    CATSCommonMDAdapter.UnSubCommonMD(PutMD);
                    PutMD.UnRegisterWeakRefreshEvent(_MDUpdateHandler);
                }
                PutMD = CATSCommonMDAdapter.SubCommonMD(Param.PutSymbolFull);
                PutMD.RegisterWeakRefreshEvent(_MDUpdateHandler);
            }
        }

        /// <summary>
        /// A positive settlement price wins over the latest price; no market data gives NaN.
        /// </summary>
        public double GetLastPrice(string symbolFull)
        {
            // Matches by symbol rather than by leg; if both legs share a symbol, the put
            // subscription is used.
            CommonMDViewModel md = PutMD != null && PutMD.SymbolFull == symbolFull ? PutMD
                : CallMD != null && CallMD.SymbolFull == symbolFull ? CallMD : null;
            if (md == null)
                return double.NaN;
            // Example: a settlement of 0 or NaN with a latest price of 3520 gives 3520, while a
            // settlement of 3518 gives 3518.
            if (md.SettlementPrice != null && !md.SettlementPrice.IsNaN && md.SettlementPrice.Value > 0)
                return md.SettlementPrice.Value;
            // Falls back to Zjcj, or NaN when it is null.
            return md.Zjcj != null ? md.Zjcj.Value : double.NaN;
        }

        /// <summary>
        /// Matches against Param's symbols, not the subscriptions; when both legs share a symbol
        /// the call rate wins, and an unknown symbol gives NaN.
        /// </summary>
        public double GetUSDRate(string symbolFull)
        {
            if (Param.CallSymbolFull == symbolFull)
                return CallExchangeUSDRate;
            else if (Param.PutSymbolFull == symbolFull)
                return PutExchangeUSDRate;
            return double.NaN;
        }

        /// <summary>
        /// Marks every fill to market and converts it to USD, then takes off TotalFee:
        /// (last * filled * multiplier - fill amount) / USD rate, negated for a sell. A leg without
        /// a usable price or rate makes the whole total NaN, and so does an empty fill list.
        /// </summary>
        public double CalcPnlByExecStatis()
        {
            if (ExecStatisDataView == null)
                return double.NaN;
            double retPnl = double.NaN;
            // Held for the whole loop so the collection cannot change while it is walked; the
            // early returns release the lock as they leave.
            lock (ExecStatisDataView.SyncObject)
            {
                foreach (StrategyExecStatisDataViewModel item in ExecStatisDataView.SourceCollection)
                {
                    double commodityMultiplier = CATSBizBase.GetCommodityMultiplier(item.SymbolFull, item.AcctType);
                    double lastPrice = GetLastPrice(item.SymbolFull);
                    // A zero price counts as a missing one, so one unpriced fill makes the whole
                    // result NaN instead of a partial sum.
                    if (double.IsNaN(lastPrice) || lastPrice == 0)
                        return double.NaN;
                    double usdRate = GetUSDRate(item.SymbolFull);
                    if (double.IsNaN(usdRate) || usdRate == 0)
                        return double.NaN;
                    // Example: last 105, 2 filled, multiplier 50, fill amount 10000 and rate 7
                    // give (10500 - 10000) / 7 = 71.43; for a sell the sign flips to -71.43.
                    double singlePnl = (lastPrice * item.FilledQty * commodityMultiplier - item.FillAmount) / usdRate;
                    if (!WHelper.IsBuyTradeSide(item.Tradeside))
                        singlePnl = -singlePnl;
                    // The first fill turns the NaN start into 0, so the sum only begins once there
                    // is at least one item.
                    if (double.IsNaN(retPnl)) retPnl = 0;
                    retPnl += singlePnl;
                }
            }
            if (!double.IsNaN(retPnl) && !double.IsNaN(TotalFee))
                retPnl -= TotalFee;
            return retPnl;
        }

        protected override void DoViewInstanceParam(object param)
        {
            // A new add-dialog view model shows the parameters, reusing the add form in viewing
            // mode.
            RatioOfFuturesPointsAddViewModel addVM = new RatioOfFuturesPointsAddViewModel();
            // A copy, so that viewing cannot alter this instance's parameters.
            this.Param.CopyTo(addVM.Param);
            // These run on the copy after CopyTo, so whatever they load lands on the dialog's
            // parameters and not on this instance's.
            addVM.Param.LoadTimeFromBase();
            addVM.Param.LoadAcctFromBase();
            addVM.IsJustViewing = true;
            addVM.IsForChangeParam = false;

            Window window = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_Check") + Common.Helpers.GetStrategyResource(StrategyType.RatioOfFuturesPoints) + ResourcesHelper.GetResource("Res_Example_ShiLi"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 400,
                Height = 600,
                Content = addVM,
            };
            // The view model asks to close through RequestClose, and this handler closes the
            // window it does not hold itself.
            addVM.RequestClose += (o, e) =>
            {
                window.Close();
            };
            // Modal: the call returns only after the window is closed.
            window.ShowDialog();
        }

        /// <summary>
        /// Start and stop are handled entirely by the adapter, which reports success and a message
        /// through callback.
        /// </summary>
        public override void DoStart(Action<bool, string> callback)
        {
            CATSRatioOfFuturePointsAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSRatioOfFuturePointsAdapter.DoStop(this, callback);
        }
    }
}
