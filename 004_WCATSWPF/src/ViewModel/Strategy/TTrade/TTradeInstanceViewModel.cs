/*
 * Backs one T-trade strategy instance in the WPF UI. It holds the instance parameters, one
 * pending-and-filled row per symbol, and the profit statistics built from those rows. UpdatePafis
 * only stores the newest row list and sets a dirty flag. A 1.5-second DispatcherTimer tick merges
 * that list into the observable collection, subscribes market data for new symbols, and recomputes
 * position profit, market value, profit rates and win/loss counts from last prices. Participation
 * quantities come from the white list capped by beginning positions and are built under a lock,
 * while fee rates are loaded lazily. Start, stop, pause, resume and parameter changes are
 * forwarded to CATSTTradeAdapter, and modal dialogs are used to view or edit parameters.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Base;
using System.Windows.Input;
using WCATSWPF.Common;
using MessageBoxUtils;
using WCATSWPF.ViewModel.Trade.T0TS;
using WCATSWPF.CATSAdapter;
using WCATSWPF.ViewModel.Strategy.GYT0;

namespace WCATSWPF.ViewModel.Strategy.TTrade
{
    /// <summary>
    /// Instance-level totals are refreshed by the timer tick; per-symbol values live on the
    /// TTradePendingAndFilledInfo rows in PendingAndFillInfos.
    /// </summary>
    public class TTradeInstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        private TTradeParam _Param;
        public TTradeParam Param
        {
            get
            {
                return _Param;
            }
            set
            {
                UpdateProperty(ref _Param, value, nameof(Param));
            }
        }

        private double _CurrentWithdrawnRate;
        public double CurrentWithdrawnRate
        {
            get
            {
                return _CurrentWithdrawnRate;
            }
            set
            {
                if (_CurrentWithdrawnRate != value)
                {
                    _CurrentWithdrawnRate = value;
                    OnPropertyChanged(nameof(CurrentWithdrawnRate));
                }
            }
        }

        /// <summary>
        /// NaN until the first tick that has a nonzero participation total, so a missing rate is
        /// not shown as 0.
        /// </summary>
        private double _ProfitRate = double.NaN;
        public double ProfitRate
        {
            get
            {
                return _ProfitRate;
            }
            set
            {
                UpdateProperty(ref _ProfitRate, value, nameof(ProfitRate));
            }
        }

        private double _RealProfitRate = double.NaN;
        public double RealProfitRate
        {
            get
            {
                return _RealProfitRate;
            }
            set
            {
                UpdateProperty(ref _RealProfitRate, value, nameof(RealProfitRate));
            }
        }

        private int _WinCount;
        public int WinCount
        {
            get
            {
                return _WinCount;
            }
            set
            {
                UpdateProperty(ref _WinCount, value, nameof(WinCount));
            }
        }

        private int _LossCount;
        public int LossCount
        {
            get
            {
                return _LossCount;
            }
            set
            {
                UpdateProperty(ref _LossCount, value, nameof(LossCount));
            }
        }

        /// <summary>
        /// NaN while there are no rows, because there is then no denominator for the rate.
        /// </summary>
        private double _WinRate = double.NaN;
        public double WinRate
        {
            get
            {
                return _WinRate;
            }
            set
            {
                UpdateProperty(ref _WinRate, value, nameof(WinRate));
            }
        }

        /// <summary>
        /// One row per SymbolFull, merged and pruned by the timer tick; the tick runs on the
        /// dispatcher thread, so the collection is changed there.
        /// </summary>
        private ObservableCollection<TTradePendingAndFilledInfo> _PendingAndFillInfos;
        public ObservableCollection<TTradePendingAndFilledInfo> PendingAndFillInfos
        {
            get
            {
                return _PendingAndFillInfos;
            }
            set
            {
                if(_PendingAndFillInfos != value)
                {
                    _PendingAndFillInfos = value;
                    OnPropertyChanged(nameof(PendingAndFillInfos));
                }
            }
        }

        private double _TotalLongFilledAmount;
        public double TotalLongFilledAmount
        {
            get
            {
                return _TotalLongFilledAmount;
            }
            set
            {
                UpdateProperty(ref _TotalLongFilledAmount, value, nameof(TotalLongFilledAmount));
            }
        }

        private double _TotalShortFilledAmount;
        public double TotalShortFilledAmount
        {
            get
            {
                return _TotalShortFilledAmount;
            }
            set
            {
                UpdateProperty(ref _TotalShortFilledAmount, value, nameof(TotalShortFilledAmount));
            }
        }

        /// <summary>
        /// Sum of absolute row market values, so a short row adds to this total instead of
        /// offsetting a long one.
        /// </summary>
        private double _TotalPositionMarketValue;
        public double TotalPositionMarketValue
        {
            get
            {
                return _TotalPositionMarketValue;
            }
            set
            {
                UpdateProperty(ref _TotalPositionMarketValue, value, nameof(TotalPositionMarketValue));
            }
        }

        private double _CloseProfit;
        public double CloseProfit
        {
            get
            {
                return _CloseProfit;
            }
            set
            {
                UpdateProperty(ref _CloseProfit, value, nameof(CloseProfit));
            }
        }

        private double _CloseProfitExcludeFee;
        public double CloseProfitExcludeFee
        {
            get
            {
                return _CloseProfitExcludeFee;
            }
            set
            {
                UpdateProperty(ref _CloseProfitExcludeFee, value, nameof(CloseProfitExcludeFee));
            }
        }

        private double _PositionProfit;
        public double PositionProfit
        {
            get
            {
                return _PositionProfit;
            }
            set
            {
                UpdateProperty(ref _PositionProfit, value, nameof(PositionProfit));
            }
        }

        private double _PositionProfitExcludeFee;
        public double PositionProfitExcludeFee
        {
            get
            {
                return _PositionProfitExcludeFee;
            }
            set
            {
                UpdateProperty(ref _PositionProfitExcludeFee, value, nameof(PositionProfitExcludeFee));
            }
        }

        #region Statistics related
        private T0TSFeeInfoMng _FeeInfoMng;
        /// <summary>
        /// Created on first access with the fee rates and account current at that moment; later
        /// rate changes reach it only through UpdateFeeInfo.
        /// </summary>
        public T0TSFeeInfoMng FeeInfoMng
        {
            get
            {
                if (_FeeInfoMng == null)
                {
                    _FeeInfoMng = new T0TSFeeInfoMng();
                    _FeeInfoMng.UpdateFeeRateInfo(AccountType, Account, LoadFeeInfo());
                }
                return _FeeInfoMng;
            }
        }

        /// <summary>
        /// Market-data cache keyed by SymbolFull and never pruned here; a symbol is requested again
        /// on each tick until the subscription call returns an entry for it.
        /// </summary>
        private Dictionary<string, BasicMDViewModel> MDs { get; set; } = new Dictionary<string, BasicMDViewModel>();
        /// <summary>
        /// Guards SymbolToParicipateInfoMap. C# lock is reentrant, so UpdatePafiParticipateInfo can
        /// take it again while UpdateParticipateInfos already holds it.
        /// </summary>
        private object Mutext { get; set; } = new object();

        /// <summary>
        /// NaN until UpdateParticipateInfos has run with an account set; after that it holds the
        /// sum of the priced participation values.
        /// </summary>
        double _SumParticipateMarketValue = double.NaN;
        public double SumParticipateMarketValue
        {
            get
            {
                return _SumParticipateMarketValue;
            }
            set
            {
                UpdateProperty(ref _SumParticipateMarketValue, value, nameof(SumParticipateMarketValue));


            }
        }

        /// <summary>
        /// SymbolFull -&gt; (participating quantity, that quantity times previous close); the value
        /// is NaN when the quantity is 0 or no previous close is known.
        /// </summary>
        private Dictionary<string, Tuple<long, double>> SymbolToParicipateInfoMap { get; set; } = new Dictionary<string, Tuple<long, double>>();

        #endregion

        public TTradeInstanceViewModel() : base(StrategyType.TTrade)
        {
            Param = new TTradeParam();
            PendingAndFillInfos = new ObservableCollection<TTradePendingAndFilledInfo>();

            // Queued on the dispatcher, so it runs after construction has returned and the creator
            // has had a chance to set Account and AccountType.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                StartStopStatisTimer(true);
                UpdateParticipateInfos();
            }));
        }


        /// <summary>
        /// Copies the six rate fields from TTradeUtils.LoadFeeInfos into the rate object that
        /// FeeInfoMng expects.
        /// </summary>
        T0TSFeeRateInfo LoadFeeInfo()
        {
            GYT0FeeInfoViewModel info = TTradeUtils.LoadFeeInfos();
            T0TSFeeRateInfo result = new T0TSFeeRateInfo()
            {
                GHFRate_SH = info.GHFRate_SH,
                GHFRate_SZ = info.GHFRate_SZ,
                BUYYHSRate = info.BUYYHSRate,
                SELLYHSRate = info.SELLYHSRate,
                YJRate = info.YJRate,
                ETFYJRate = info.ETFYJRate,
            };
            return result;
        }

        public void UpdateFeeInfo()
        {
            // Rates are reloaded first, so the per-row fee recalculation below uses the new
            // values. The position-side estimate is refreshed by the next tick.
            FeeInfoMng.UpdateFeeRateInfo(AccountType, Account, LoadFeeInfo());
            // ObservableCollection has no ForEach, so a list snapshot is taken; only the rows
            // change, not the collection.
            PendingAndFillInfos.ToList().ForEach(x =>
            {
                UpdatePafiFeeInfo(x);
            });

            // Row CloseProfitExcludeFee values have just changed, so the instance totals are
            // summed again.
            UpdateNoneMDSumInstanceInfo();
        }

        /// <summary>
        /// Rebuilds the participation map from the white list, then pushes the new values onto
        /// every existing row.
        /// </summary>
        public void UpdateParticipateInfos()
        {
            lock (Mutext)
            {
                if (string.IsNullOrEmpty(AccountType) || string.IsNullOrEmpty(Account))
                {
                    // With no account yet, retries every 500 ms on the dispatcher until both
                    // account fields are set. The lock is released on return and is not held while
                    // waiting.
                    Task.Delay(500).ContinueWith(x =>
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateParticipateInfos();
                        }));
                    });

                    return;
                }

                WHelper.AppendEventLog(LogLevel.Info, $"UpdateParticipateInfos clear all");
                // Cleared first so symbols removed from the white list no longer keep old
                // participation values.
                SymbolToParicipateInfoMap.Clear();

                List<WhiteItem> whiteList = TTradeUtils.GetWhiteList();
                // A null white list gives an empty symbol list, which leaves the map empty and the
                // sum at 0.
                List<String> symbolFulls = whiteList?.Select(x => x.Symbol)?.ToList() ?? new List<string>();
                // Skips duplicate white-list symbols so each is counted once in the sum.
                HashSet<string> matchedMap = new HashSet<string>();


                double sum = 0;
                foreach (string symbolFull in symbolFulls)
                {
                    if (!matchedMap.Contains(symbolFull))
                    {
                        matchedMap.Add(symbolFull);
                        // Looked up per account; a null item adds no map entry, so rows for that
                        // symbol later get quantity 0 and value NaN.
                        WhiteItem whiteItem = TTradeUtils.GetWhiteItem(AccountType, Account, symbolFull);
                        if (whiteItem != null)
                        {
                            // A negative long limit is clamped to 0, which makes the participating
                            // quantity 0.
                            int qtyFromWhiteList = Math.Max(0, whiteItem.LongLimitQty);
                            long begQty = 0;
                            CATSBizTradeAcctPosition position;
                            // If no position copy is found, begQty stays 0, so the symbol
                            // participates with quantity 0.
                            if (CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(AccountType, Account, symbolFull, out position))
                            {
                                begQty = position.m_nBeginQty;
                            }

                            // The participating quantity is the smaller of limit and beginning
                            // quantity, e.g. limit 5000, begin 3000, previous close 10.5 -> qty
                            // 3000 and market value 31500, which is added to sum.
                            long qty = Math.Min(qtyFromWhiteList, begQty);
                            double marketValue = Double.NaN;
                            if(qty > 0)
                            {
                                double prevClosePrice= WHelper.GetPrevClosePrice(symbolFull);
                                // A previous close of 0 is treated as unknown: the value stays NaN
                                // and is left out of the sum.
                                if (prevClosePrice != 0)
                                {
                                    marketValue = qty * prevClosePrice;
                                    sum += marketValue;
                                }
                            }

                            SymbolToParicipateInfoMap[symbolFull] = new Tuple<long, double>(qty, marketValue);

                            WHelper.AppendEventLog(LogLevel.Info, $"UpdateParticipateInfos : acctType {AccountType},acct {Account}, symbol {symbolFull},beginQty {begQty},qtyInWhiteList {qtyFromWhiteList},marketValue {marketValue}");
                        }
                    }
                }
                // Only symbols with a known positive quantity and price contribute to this total.
                SumParticipateMarketValue = sum;

                PendingAndFillInfos.ToList().ForEach(x =>
                {
                    UpdatePafiParticipateInfo(x);
                });
            }
        }

        DispatcherTimer _StatisRefreshTimer;
        /// <summary>
        /// Creates the timer once, with a 1.5-second interval; later calls only switch IsEnabled,
        /// so the Tick handler is never attached twice.
        /// </summary>
        private void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (_StatisRefreshTimer == null)
                {
                    _StatisRefreshTimer = new DispatcherTimer();
                    _StatisRefreshTimer.Tick += _Timer_Tick;
                    _StatisRefreshTimer.Interval = TimeSpan.FromSeconds(1.5);
                    _StatisRefreshTimer.IsEnabled = true;
                    _StatisRefreshTimer.Start();
                }
                else
                {
                    _StatisRefreshTimer.IsEnabled = true;
                }
            }
            else
            {
                if (_StatisRefreshTimer != null)
                {
                    _StatisRefreshTimer.IsEnabled = false;
                }
            }
        }

        #region update profit info

        /// <summary>
        /// Latest row list passed to UpdatePafis, read on the next tick. Several calls between
        /// ticks collapse into one merge of the last list.
        /// </summary>
        private List<TTradePendingAndFilledInfo> LatestPafis { get; set; }
        /// <summary>
        /// Set by UpdatePafis and cleared by the tick, so the merge runs only when new data has
        /// arrived.
        /// </summary>
        private bool IsPafisDirty { get; set; }


        /// <summary>
        /// 只更新基础的内容，不涉及费用计算等
        /// </summary>
        /// <param name="pafis"></param>
        public void UpdatePafis(List<TTradePendingAndFilledInfo> pafis)
        {
            // The reference is kept, not copied. The list is read at the next tick, and new rows
            // from it are added to the collection as the same objects.
            LatestPafis = pafis;

            IsPafisDirty = true;
        }

        /// <summary>
        /// Computes unrealised profit of the net filled quantity at lastPrice, plus the estimated
        /// fee to close it. lastPrice 0 means no price.
        /// </summary>
        private void UpdatePositionProfit(double lastPrice, TTradePendingAndFilledInfo pafi)
        {
            if (pafi == null)
            {
                return;
            }

            if(lastPrice == 0)
            {
                // A flat row has no open position to price, so 0 is exact. An open row gets NaN,
                // which the tick's totals skip.
                if(pafi.NetFilledQty == 0)
                {
                    pafi.PositionProfit = 0;
                    pafi.PositionProfitExcludeFee = 0;
                }
                else
                {
                    pafi.PositionProfit = double.NaN;
                    pafi.PositionProfitExcludeFee = double.NaN;
                }
                return;
            }

            if (pafi.NetFilledQty > 0)
            {
                // Long example: net 1000, long average 10, last 10.2 -> (10.2 - 10) * 1000 = 200.
                pafi.PositionProfit = (lastPrice - pafi.LongAvgFilledPrice) * pafi.NetFilledQty;
                // Closing a long means selling, so the sell-side code "2" is used, on the full net
                // quantity at the current price.
                pafi.EstimateUnCloseFeeOfCloseSide = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "2", pafi.NetFilledQty, pafi.NetFilledQty * lastPrice).TotalFee;
            }
            else if (pafi.NetFilledQty < 0)
            {
                // NetFilledQty is negative here, so a price drop gives profit: short average 10,
                // last 9.8, net -1000 -> (-0.2) * (-1000) = 200.
                pafi.PositionProfit = (lastPrice - pafi.ShortAvgFilledPrice) * pafi.NetFilledQty;
                // Closing a short means buying back, so the buy-side code "1" is used with the
                // quantity and amount made positive.
                pafi.EstimateUnCloseFeeOfCloseSide = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "1", pafi.NetFilledQty * -1, pafi.NetFilledQty * -1 * lastPrice).TotalFee;
            }
            else
            {
                pafi.PositionProfit = 0;
                pafi.EstimateUnCloseFeeOfCloseSide = 0;
            }
            // Subtracts the opening-side fee still tied to the open quantity and the estimated
            // closing fee, e.g. 200 - 10 - 12 = 178.
            pafi.PositionProfitExcludeFee = pafi.PositionProfit - pafi.UnCloseFeeOfNetSide - pafi.EstimateUnCloseFeeOfCloseSide;
        }

        /// <summary>
        /// Signed market value of the net position, negative for shorts; lastPrice 0 gives 0 when
        /// flat and NaN when open.
        /// </summary>
        private void UpdatePositionMarketValue(double lastPrice, TTradePendingAndFilledInfo pafi)
        {
            if (pafi == null)
            {
                return;
            }

            if (lastPrice == 0)
            {
                if(pafi.NetFilledQty == 0)
                {
                    pafi.PositionMarketValue = 0;
                }
                else
                {
                    pafi.PositionMarketValue = double.NaN;
                }
                return;
            }
            pafi.PositionMarketValue = lastPrice * pafi.NetFilledQty;
        }

        /// <summary>
        /// Recomputes buy and sell fees from the filled totals and splits them into a closed part
        /// and a part still tied to the open net quantity.
        /// </summary>
        public void UpdatePafiFeeInfo(TTradePendingAndFilledInfo pafi)
        {
            if (pafi == null)
            {
                return;
            }

            // Buy fee covers all long fills ("1") and sell fee all short fills ("2"), matching the
            // side codes used in UpdatePositionProfit.
            pafi.BuyFee = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "1", pafi.LongFilledQty, pafi.LongFilledAmount);
            pafi.SellFee = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "2", pafi.ShortFilledQty, pafi.ShortFilledAmount);

            if (pafi.NetFilledQty > 0)
            {
                // The open quantity's share of the buy fee, e.g. long filled 3000, net 1000, buy
                // fee 30 -> 1000 / 3000 * 30 = 10.
                pafi.UnCloseFeeOfNetSide = (pafi.NetFilledQty * 1.0) / pafi.LongFilledQty * pafi.BuyFee.TotalFee;
            }
            else if (pafi.NetFilledQty == 0)
            {
                pafi.UnCloseFeeOfNetSide = 0;
            }
            else
            {
                // For a net short, the open share of the sell fee, with the negative net made
                // positive.
                pafi.UnCloseFeeOfNetSide = pafi.NetFilledQty * -1.0 / pafi.ShortFilledQty * pafi.SellFee.TotalFee;
            }

            // Fees belonging to closed round trips, e.g. sell fee 20 + buy fee 30 - open share 10
            // = 40.
            pafi.CloseFee = pafi.SellFee.TotalFee + pafi.BuyFee.TotalFee - pafi.UnCloseFeeOfNetSide;

            // With the example above, a close profit of 100 becomes 60 after fees.
            pafi.CloseProfitExcludeFee = pafi.CloseProfit - pafi.CloseFee;
        }


        /// <summary>
        /// Copies a symbol's participating quantity and value onto the row and derives QtyUsedRate,
        /// e.g. QtyUsed 1500 of 3000 -&gt; 0.5.
        /// </summary>
        private void UpdatePafiParticipateInfo(TTradePendingAndFilledInfo pafi)
        {
            lock (Mutext)
            {
                if (SymbolToParicipateInfoMap.ContainsKey(pafi.SymbolFull))
                {
                    Tuple<long, double> tp = SymbolToParicipateInfoMap[pafi.SymbolFull];
                    pafi.ParticipateQty = tp.Item1;
                    pafi.ParticipateMarketValue = tp.Item2;
                    pafi.QtyUsedRate = pafi.ParticipateQty == 0 ? 0 : (pafi.QtyUsed * 1.0 / pafi.ParticipateQty);
                }
                else
                {
                    // A symbol missing from the map gets quantity 0, value NaN and rate 0. This
                    // keeps its row's ProfitRate NaN on the next tick.
                    pafi.ParticipateQty = 0;
                    pafi.ParticipateMarketValue = Double.NaN;
                    pafi.QtyUsedRate = 0;
                }
                WHelper.AppendEventLog(LogLevel.Info, $"UpdatePafiParticipateInfo : acctType {AccountType},acct {Account}, symbol {pafi.SymbolFull},qty {pafi.ParticipateQty}, marketValue {pafi.ParticipateMarketValue},qtyUsedRate {pafi.QtyUsedRate}");
            }
        }

        /// <summary>
        /// 更新不依赖市场数据的内容，除PanFills外的内容
        /// </summary>
        private void UpdateNoneMDSumInstanceInfo()
        {
            // Enumerable.Sum over an empty sequence is also 0, so both branches give zeros when
            // there are no rows.
            if (PendingAndFillInfos.Count > 0)
            {
                TotalLongFilledAmount = PendingAndFillInfos.Sum(x => x.LongFilledAmount);
                TotalShortFilledAmount = PendingAndFillInfos.Sum(x => x.ShortFilledAmount);
                CloseProfit = PendingAndFillInfos.Sum(x => x.CloseProfit);
                CloseProfitExcludeFee = PendingAndFillInfos.Sum(x => x.CloseProfitExcludeFee);
            }
            else
            {
                TotalLongFilledAmount = 0;
                TotalShortFilledAmount = 0;
                CloseProfit = 0;
                CloseProfitExcludeFee = 0;
            }
        }

        #endregion

        /// <summary>
        /// Each tick does three things in order: it merges pending row data when dirty, subscribes
        /// market data for uncached symbols, then recomputes per-row and instance statistics from
        /// last prices.
        /// </summary>
        private void _Timer_Tick(object sender, EventArgs e)
        {
            if (IsPafisDirty)
            {
                // Cleared before the merge, so a call to UpdatePafis during the merge still
                // triggers another merge on a later tick.
                IsPafisDirty = false;
                if (LatestPafis != null && LatestPafis.Count > 0)
                {
                    HashSet<string> existSymbols = new HashSet<string>();
                    LatestPafis.ForEach(x =>
                    {
                        existSymbols.Add(x.SymbolFull);

                        // Linear match by SymbolFull. If the incoming list holds a symbol twice,
                        // the second entry overwrites the row added from the first.
                        TTradePendingAndFilledInfo exist = PendingAndFillInfos.FirstOrDefault(y => x.SymbolFull == y.SymbolFull);

                        if (exist != null)
                        {
                            // The existing object is updated in place, so bound UI rows and their
                            // participation values survive. Position-profit fields are not copied
                            // because they are recomputed below.
                            exist.LongAvgFilledPrice = x.LongAvgFilledPrice;
                            exist.LongPendingQty = x.LongPendingQty;
                            exist.LongFilledQty = x.LongFilledQty;
                            exist.LongFilledAmount = x.LongFilledAmount;

                            exist.ShortAvgFilledPrice = x.ShortAvgFilledPrice;
                            exist.ShortPendingQty = x.ShortPendingQty;
                            exist.ShortFilledQty = x.ShortFilledQty;
                            exist.ShortFilledAmount = x.ShortFilledAmount;

                            exist.NetFilledQty = x.NetFilledQty;
                            exist.NetPendingQty = x.NetPendingQty;

                            exist.BuyFee = x.BuyFee;
                            exist.SellFee = x.SellFee;

                            exist.UnCloseFeeOfNetSide = x.UnCloseFeeOfNetSide;
                            exist.CloseFee = x.CloseFee;

                            exist.CloseProfit = x.CloseProfit;
                            exist.CloseProfitExcludeFee = x.CloseProfitExcludeFee;

                            exist.RealParticipateMarketValue = x.RealParticipateMarketValue;
                            exist.QtyUsed = x.QtyUsed;
                        }
                        else
                        {
                            PendingAndFillInfos.Add(x);
                            exist = x;
                        }

                        // Participation is looked up only while the quantity is 0: new rows get
                        // values once, and zero-quantity rows retry on each merge.
                        if (exist.ParticipateQty == 0)
                        {
                            UpdatePafiParticipateInfo(exist);
                        }

                        // QtyUsed may just have changed, so the rate is recomputed even when
                        // participation was not looked up again.
                        exist.QtyUsedRate = exist.ParticipateQty == 0 ? 0 : (exist.QtyUsed * 1.0 / exist.ParticipateQty);
                    });

                    // Drops rows whose symbol is absent from the newest list, so the collection
                    // mirrors that list.
                    PendingAndFillInfos.RemoveAll(x => !existSymbols.Contains(x.SymbolFull));
                }
                else
                {
                    // A null or empty list clears every row, after which the totals below become
                    // zeros and the rates NaN.
                    PendingAndFillInfos.Clear();
                }

                UpdateNoneMDSumInstanceInfo();
            }

            // Only symbols without cached market data are requested, batched into one subscription
            // call.
            List<string> needUpdateSymbols = PendingAndFillInfos.Select(x => x.SymbolFull).ToList().Where(x => !MDs.ContainsKey(x)).ToList();
            if (needUpdateSymbols.Count > 0)
            {
                IList<BasicMDViewModel> subedMds = WCATSWPF.CATSAdapter.CATSMDSnapshotAdapter.BatchSubCommonMD(needUpdateSymbols);
                foreach (var md in subedMds)
                {
                    // Keyed by the returned symbol, so a symbol with no returned entry is
                    // requested again next tick.
                    MDs[md.SymbolFull] = md;
                }
            }

            // 更新对应数据
            double positionMarketSum = 0;
            double positionProfitSum = 0;
            double positionProfitExcludeFeeSum = 0;
            if (PendingAndFillInfos.Count > 0)
            {
                foreach (TTradePendingAndFilledInfo pafi in PendingAndFillInfos)
                {
                    BasicMDViewModel md = MDs.ContainsKey(pafi.SymbolFull) ? MDs[pafi.SymbolFull] : null;
                    // A missing snapshot, a null price or a NaN price becomes 0, which the two
                    // update methods read as "no price".
                    double lastPrice = md != null && md.Zjcj != null && !md.Zjcj.IsNaN ? md.Zjcj.Value : 0;

                    UpdatePositionProfit(lastPrice, pafi);
                    UpdatePositionMarketValue(lastPrice, pafi);

                    if (pafi.ParticipateMarketValue != 0 && !double.IsNaN(pafi.ParticipateMarketValue))
                    {
                        // Net profit after fees over the participation value, e.g. (178 + 60) /
                        // 31500 ≈ 0.00756. A zero or NaN value leaves the rate NaN.
                        pafi.ProfitRate = (pafi.PositionProfitExcludeFee + pafi.CloseProfitExcludeFee) / pafi.ParticipateMarketValue;
                    }
                    else
                    {
                        pafi.ProfitRate = Double.NaN;
                    }

                    if (pafi.RealParticipateMarketValue != 0 && !double.IsNaN(pafi.RealParticipateMarketValue))
                    {
                        // Same numerator, divided by the RealParticipateMarketValue supplied with
                        // the incoming row data.
                        pafi.RealProfitRate = (pafi.PositionProfitExcludeFee + pafi.CloseProfitExcludeFee) / pafi.RealParticipateMarketValue;
                    }
                    else
                    {
                        pafi.RealProfitRate = Double.NaN;
                    }

                    if (!double.IsNaN(pafi.PositionMarketValue))
                    {
                        // NaN rows are skipped so one unpriced open row does not turn the whole
                        // total into NaN.
                        positionMarketSum += Math.Abs(pafi.PositionMarketValue);
                    }

                    if (!double.IsNaN(pafi.PositionProfit))
                    {
                        positionProfitSum += pafi.PositionProfit;
                    }
                    if (!double.IsNaN(pafi.PositionProfitExcludeFee))
                    {
                        positionProfitExcludeFeeSum += pafi.PositionProfitExcludeFee;
                    }
                }
            }
            TotalPositionMarketValue = positionMarketSum;
            PositionProfit = positionProfitSum;
            PositionProfitExcludeFee = positionProfitExcludeFeeSum;

            // Divides by the white-list participation sum, which can include symbols that have no
            // row.
            if (SumParticipateMarketValue != 0 && !double.IsNaN(SumParticipateMarketValue))
            {
                ProfitRate = (PositionProfitExcludeFee + CloseProfitExcludeFee) / SumParticipateMarketValue;
            }
            else
            {
                ProfitRate = Double.NaN;
            }

            // NaN real values count as 0, so rows without one do not make the denominator NaN.
            double realParicipateSum = PendingAndFillInfos.Sum(x => !double.IsNaN(x.RealParticipateMarketValue) ? x.RealParticipateMarketValue : 0);
            if (realParicipateSum != 0 && !double.IsNaN(realParicipateSum))
            {
                RealProfitRate = (PositionProfitExcludeFee + CloseProfitExcludeFee) / realParicipateSum;
            }
            else
            {
                RealProfitRate = Double.NaN;
            }

            // A row counts as a win when net profit after fees is >= 0, so break-even rows are
            // wins. A NaN position profit fails the comparison and counts as a loss.
            WinCount = PendingAndFillInfos.Sum(x => x.PositionProfitExcludeFee + x.CloseProfitExcludeFee >= 0 ? 1 : 0);
            LossCount = PendingAndFillInfos.Count - WinCount;
            if (WinCount + LossCount > 0)
            {
                WinRate = WinCount * 1.0 / (WinCount + LossCount);
            }
            else
            {
                WinRate = Double.NaN;
            }
        }

        #region Instance operation

        public override void DoStart(Action<bool, string> callback)
        {
            // Start, stop, pause, resume and update requests go to CATSTTradeAdapter with this
            // instance; the result is reported through the callback.
            CATSTTradeAdapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSTTradeAdapter.DoStop(this, callback);
        }

        /// <summary>
        /// Opens a modal, read-only dialog showing a copy of the parameters and the account.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            TTradeAddViewModel vm = new TTradeAddViewModel();
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            // The dialog gets its own copy, so nothing done in it can reach this instance's Param.
            Param.CopyTo(vm.Param);
            vm.AccountComprehensiveInfo.SetAccount(this.Account, this.AccountType);

            Window window = new DefaultWindow
            {
                Title = WCATSWPF.Resources.Strings.Res_Check + Common.Helpers.GetStrategyResource(this.StrategyType) + WCATSWPF.Resources.Strings.Res_Example_ShiLi,
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Width = 600,
                Height = 280,
                Content = vm
            };

            vm.RequestClose += (o, e) => { window.Close(); };

            window.ShowDialog();
        }

        protected override void DoChangeInstanceParam(object param)
        {
            // Editing, including the account, is offered only while the instance is Ready.
            if(Status == StrategyStatus.Ready)
            {
                TTradeAddViewModel vm = new TTradeAddViewModel();
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                vm.IsCanChangeAccount = true;
                Param.CopyTo(vm.Param);
                vm.AccountComprehensiveInfo.SetAccount(this.Account, this.AccountType);
                Window window = new DefaultWindow
                {
                    Title = WCATSWPF.Resources.Strings.Res_Amend + Common.Helpers.GetStrategyResource(this.StrategyType) + WCATSWPF.Resources.Strings.Res_Example_ShiLi,
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 600,
                    Height = 220,
                    Content = vm
                };
                vm.ChangeParamEvent += (sender, e) =>
                {
                    // Only Param, Account and AccountType are replaced. Participation and fee data
                    // keep the previous values until UpdateParticipateInfos or UpdateFeeInfo run
                    // again.
                    vm.Param.CopyTo(this.Param);
                    // A missing selection sets the account fields to empty strings, which
                    // UpdateParticipateInfos treats as "not ready" and retries.
                    this.Account = vm.AccountComprehensiveInfo?.CurrentAccount?.Account ?? string.Empty;
                    this.AccountType = vm.AccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
                };
                vm.RequestClose += (o, e) => { window.Close(); };
                window.ShowDialog();
            }
        }

        #region Pause & Resume
        private bool _IsPaused;
        public bool IsPaused
        {
            get
            {
                return _IsPaused;
            }
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged(nameof(IsPaused));
                }
            }
        }

        private ICommand _pauseresumecommand;
        /// <summary>
        /// Created once. Execute toggles between resume and pause according to IsPaused, and does
        /// nothing unless the instance is Executing.
        /// </summary>
        public ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand(new Action<object>((param) =>
                    {
                        if (Status == StrategyStatus.Executing)
                        {
                            if (IsPaused)
                            {
                                DoResume();
                            }
                            else
                            {
                                DoPause();
                            }
                        }
                    }),
                      new Predicate<object>((param) => { return !IsOperating && CanPauseResume(param); }));
                }
                return _pauseresumecommand;
            }
        }
        public bool CanPauseResume(object param)
        {
            if (Status == StrategyStatus.Executing)
            {
                return true;
            }
            return false;
        }

        private void DoPause()
        {
            CATSTTradeAdapter.DoPause(this);
        }


        private void DoResume()
        {
            CATSTTradeAdapter.DoResume(this);
        }

        #endregion

        /// <summary>
        /// While Executing, opens an edit dialog with the account fixed; only start and end time
        /// changes are sent to the running strategy.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            if (Status == StrategyStatus.Executing)
            {
                TTradeAddViewModel vm = new TTradeAddViewModel();
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                vm.IsCanChangeAccount = false;
                Param.CopyTo(vm.Param);
                vm.AccountComprehensiveInfo.SetAccount(this.Account, this.AccountType);
                Window window = new DefaultWindow
                {
                    Title = WCATSWPF.Resources.Strings.Res_Amend + Common.Helpers.GetStrategyResource(this.StrategyType) + WCATSWPF.Resources.Strings.Res_Example_ShiLi,
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    Width = 600,
                    Height = 220,
                    Content = vm
                };
                vm.ChangeParamEvent += (sender, e) =>
                {

                    // Times are compared as HHmm, so a seconds-only difference such as 09:30:15 vs
                    // 09:30:00 sends no update.
                    if (vm.Param.StartTime.ToString("HHmm") != Param.StartTime.ToString("HHmm") || vm.Param.EndTime.ToString("HHmm") != Param.EndTime.ToString("HHmm"))
                    {
                        // The request carries the "updateParams" type plus both times in HHmm,
                        // even when only one of them changed.
                        Dictionary<string, string> updateData = new Dictionary<string, string>();
                        updateData["type"] = "updateParams";
                        updateData[CATSTTradeAdapter._StartTimeKey] = vm.Param.StartTime.ToString("HHmm");
                        updateData[CATSTTradeAdapter._EndTimeKey] = vm.Param.EndTime.ToString("HHmm");

                        CATSTTradeAdapter.DoUpdate(this, updateData, (ret, msg) =>
                        {
                            if (!ret)
                            {
                                // The callback's failure message is shown through the UI
                                // dispatcher, because a message box must be created on that
                                // thread.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    WPFMessageBox.Show(msg, WCATSWPF.Resources.Strings.Res_Remind, true);
                                }));
                            }
                        });
                    }
                };
                vm.RequestClose += (o, e) => { window.Close(); };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Mirrors the Executing check in DoUpdateInstance, so the update command is enabled only
        /// when the dialog would open.
        /// </summary>
        protected override bool CanUpdateInstance(object param)
        {
            return Status == StrategyStatus.Executing;
        }

        #endregion
    }
}
