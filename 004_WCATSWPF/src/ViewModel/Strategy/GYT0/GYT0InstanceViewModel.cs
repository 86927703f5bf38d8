/*
 * Holds the state of one strategy instance for display. It merges per-symbol pending-and-filled
 * snapshots into a bound collection, prices them against subscribed market data and sums them into
 * instance-wide profit, rate and win statistics. UpdatePafis only stores the newest snapshot and
 * marks it dirty. A 1.5-second DispatcherTimer started from init does the merge, the market data
 * subscription, the per-row pricing and the totals. UpdateParticipateInfos builds a
 * symbol-to-participation map under Mutext from the white list, account positions and previous
 * close prices, and each row reads its participation quantity and value from that map. Fees come
 * from a lazily created fee manager; start, stop, pause, resume and parameter updates go to
 * CATSGYT0Adapter, and sub-instance status updates are applied on the dispatcher.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Analysis;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Trade.T0TS;
using WCATSWPF.ViewModel.Strategy.QUADAVIK;

namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    /// <summary>
    /// Adds pause state and a pause/resume command to the base strategy instance behaviour; start,
    /// stop, pause, resume and live parameter updates are all passed to CATSGYT0Adapter.
    /// </summary>
    public class GYT0InstanceViewModel : StrategyInstanceViewModel, IPausableStrategyViewModel
    {
        /// <summary>
        /// Market data models keyed by full symbol, filled by the timer tick for rows that have
        /// none yet; this class only adds entries, so a symbol subscribed once is not subscribed
        /// again.
        /// </summary>
        private Dictionary<string, BasicMDViewModel> MDs { get; set; } = new Dictionary<string, BasicMDViewModel>();

        private GYT0Param _Param;
        /// <summary>
        /// Dialogs copy this object into their own Param with CopyTo, and a parameter change copies
        /// the dialog's values back into this same object rather than replacing it.
        /// </summary>
        public GYT0Param Param
        {
            get => _Param;
            set
            {
                UpdateProperty(ref _Param, value);
            }
        }

        private double _CurrentWithdrawnRate;
        public double CurrentWithdrawnRate
        {
            get => _CurrentWithdrawnRate;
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
		/// Starts as NaN so the rate reads as unknown until the first timer tick computes it from
		/// SumParticipateMarketValue.
		/// </summary>
		private double _ProfitRate = double.NaN;
		public double ProfitRate
		{
			get => _ProfitRate;
			set
			{
				UpdateProperty(ref _ProfitRate, value);
			}
		}

        /// <summary>
        /// Same numerator as ProfitRate, but divided by the sum of the rows' real participation
        /// values; NaN when that sum is zero.
        /// </summary>
        private double _RealProfitRate = double.NaN;
        public double RealProfitRate
        {
            get => _RealProfitRate;
            set
            {
                UpdateProperty(ref _RealProfitRate, value);
            }
        }

		/// <summary>
		/// Rows whose fee-excluded position profit plus close profit is above zero; every other
		/// row, including ones at exactly zero or NaN, counts toward LossCount.
		/// </summary>
		private int _WinCount;
		public int WinCount
		{
			get => _WinCount;
			set
			{
				UpdateProperty(ref _WinCount, value);
			}
		}

        private int _LossCount;
		public int LossCount
		{
			get => _LossCount;
			set
			{
				UpdateProperty(ref _LossCount, value);
			}
		}

		/// <summary>
		/// NaN while there are no rows, otherwise WinCount over the row count.
		/// </summary>
		private double _WinRate = double.NaN;
		public double WinRate
		{
			get => _WinRate;
			set
			{
				UpdateProperty(ref _WinRate, value);
			}
		}

		/// <summary>
		/// This and the three totals below need no market price; UpdateNoneMDSumInstanceInfo
		/// recomputes them after each merge and after fee changes.
		/// </summary>
		private double _TotalLongFilledAmount;
		public double TotalLongFilledAmount
		{
			get => _TotalLongFilledAmount;
			set
			{
				UpdateProperty(ref _TotalLongFilledAmount, value);
			}
		}

        private double _TotalShortFilledAmount;
		public double TotalShortFilledAmount
		{
			get => _TotalShortFilledAmount;
			set
			{
				UpdateProperty(ref _TotalShortFilledAmount, value);
			}
		}

        private double _CloseProfit;
		public double CloseProfit
		{
			get => _CloseProfit;
			set
			{
				UpdateProperty(ref _CloseProfit, value);
			}
		}

		private double _CloseProfitExcludeFee;
		public double CloseProfitExcludeFee
		{
			get => _CloseProfitExcludeFee;
			set
			{
				UpdateProperty(ref _CloseProfitExcludeFee, value);
			}
		}

		/// <summary>
		/// Sum of the rows' position profit with NaN rows skipped, so a symbol without a price
		/// contributes nothing instead of making the total NaN.
		/// </summary>
		private double _PositionProfit;
		public double PositionProfit
		{
			get => _PositionProfit;
			set
			{
				UpdateProperty(ref _PositionProfit, value);
			}
		}

		private double _PositionProfitExcludeFee;
		public double PositionProfitExcludeFee
		{
			get => _PositionProfitExcludeFee;
			set
			{
				UpdateProperty(ref _PositionProfitExcludeFee, value);
			}
		}

		/// <summary>
		/// Sum of absolute row market values, so shorts (negative values) add to it instead of
		/// offsetting longs; +5000 long and -3000 short give 8000.
		/// </summary>
		private double _TotalPositionMarketValue;
		public double TotalPositionMarketValue
		{
			get => _TotalPositionMarketValue;
			set
			{
				UpdateProperty(ref _TotalPositionMarketValue, value);
			}
		}

        private ObservableCollection<GYT0PendingAndFilledInfoEx> _PendingAndFillInfos;
        /// <summary>
        /// One row per full symbol; the timer tick updates existing rows in place instead of
        /// replacing them, so bindings and GYT0InstanceExtraViewModel keep the same objects.
        /// </summary>
        public ObservableCollection<GYT0PendingAndFilledInfoEx> PendingAndFillInfos
        {
            get => _PendingAndFillInfos;
            set
            {
                if (_PendingAndFillInfos != value)
                {
                    _PendingAndFillInfos = value;
                    OnPropertyChanged(nameof(PendingAndFillInfos));
                }
            }
        }

        /// <summary>
        /// Null until the queued init work runs on the dispatcher; it wraps GYT0SubInstances with
        /// SyncSubInstMutex, the lock AddOrUpdateSubInst holds while editing the collection.
        /// </summary>
        public SyncNeedListCollecitonView SubInstanceView { get; set; }

        private ObservableCollection<GYT0SubInstanceViewModel> _GYT0SubInstances = new ObservableCollection<GYT0SubInstanceViewModel>();
        public ObservableCollection<GYT0SubInstanceViewModel> GYT0SubInstances
        {
            get => _GYT0SubInstances;            
            set
            {
                if (_GYT0SubInstances != value)
                {
                    _GYT0SubInstances = value;
                    OnPropertyChanged(nameof(GYT0SubInstances));
                }
            }
        }

        /// <summary>
        /// Guards SymbolToParicipateInfoMap; UpdateParticipateInfos holds it while rebuilding and
        /// then calls UpdatePafiParticipateInfo, which takes it again on the same thread, which C#
        /// monitors allow.
        /// </summary>
        private object Mutext { get; set; } = new object();
        /// <summary>
        /// Key is the white-list symbol, matched exactly against each row's SymbolFull; Item1 is
        /// the participating quantity and Item2 its value at the previous close, NaN when the
        /// quantity is zero or no close price exists.
        /// </summary>
        private Dictionary<string, Tuple<long, double>> SymbolToParicipateInfoMap { get; set; } = new Dictionary<string, Tuple<long, double>>();

        // 该值同时用于显示和ProfitRate的计算 
        private double _SumParticipateMarketValue = double.NaN; 
        public double SumParticipateMarketValue
        {
            get => _SumParticipateMarketValue;
            set => UpdateProperty(ref _SumParticipateMarketValue, value);
        }

        private WCATSWPF.ViewModel.Trade.T0TS.T0TSFeeInfoMng _FeeInfoMng;
        /// <summary>
        /// Created on first read with the account and rates current at that moment; later account
        /// or rate changes reach it only through UpdateFeeInfo.
        /// </summary>
        public WCATSWPF.ViewModel.Trade.T0TS.T0TSFeeInfoMng FeeInfoMng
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

        private GYT0InstanceExtraViewModel _GYT0InstanceExtraViewModel;
        /// <summary>
        /// Created by the timer tick once there is at least one row; after that the tick only
        /// extends its symbol list.
        /// </summary>
        public GYT0InstanceExtraViewModel GYT0InstanceExtraViewModel
        {
            get => _GYT0InstanceExtraViewModel;
            set
            {
                if (_GYT0InstanceExtraViewModel != value)
                {
                    _GYT0InstanceExtraViewModel = value;
                    OnPropertyChanged(nameof(GYT0InstanceExtraViewModel));
                }
            }
        }

        private bool _IsSupportSubInstView;
        public bool IsSupportSubInstView
        {
            get => _IsSupportSubInstView;
            set
            {
                UpdateProperty(ref _IsSupportSubInstView, value);
            }
        }

        /// <summary>
        /// Holds resource keys of the extra tabs, not display text.
        /// </summary>
        private List<string> _ExtraTabList;
        public List<string> ExtraTabList
        {
            get => _ExtraTabList;
            set
            {
                if (_ExtraTabList != value)
                {
                    _ExtraTabList = value;
                    OnPropertyChanged(nameof(ExtraTabList));
                }
            }
        }

        /// <summary>
        /// Created on the application dispatcher inside init's queued work, so its ticks run on
        /// that thread and can change bound collections directly.
        /// </summary>
        private DispatcherTimer _StatisRefreshTimer;

        public GYT0InstanceViewModel(StrategyType type) : base(type)
        {
            init();
        }

        private void init()
        {
            Param = new GYT0Param();
            PendingAndFillInfos = new ObservableCollection<GYT0PendingAndFilledInfoEx>();
            // Only the TLT0 and TLT0_ZY strategy types show the sub-instance view; they also get
            // the basket run status tab below.
            IsSupportSubInstView = (StrategyType == StrategyType.TLT0 || StrategyType == StrategyType.TLT0_ZY);
            // Runs after the constructor returns, when the application dispatcher processes it;
            // until then no statistics refresh, and SubInstanceView and
            // SubInstanceSelectionManager are null.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                StartStopStatisTimer(true);

                UpdateParticipateInfos();

				// The view and the selection manager get SyncSubInstMutex, the same lock
				// AddOrUpdateSubInst uses for the collection.
				SubInstanceView = SyncNeedListCollecitonView.SafeCreateView(GYT0SubInstances, SyncSubInstMutex);
				SubInstanceSelectionManager = new GYT0SubInstancesSelectionManager(SubInstanceView, SyncSubInstMutex);
			});
            if (IsSupportSubInstView)
            {
                ExtraTabList = new List<string>
                {
                    "Res_BasketRunStatus",
                    "Res_NetProfitAndLoss",
                    "Res_PerformStatistics",
                    "Res_TimeSharing",
                };
            }
            else
            {
                ExtraTabList = new List<string>
                {                    
                    "Res_NetProfitAndLoss",
                    "Res_PerformStatistics",
                    "Res_TimeSharing",
                };
            }
        }

        /// <summary>
        /// Copies the six rate fields from the strategy type's utility fee data into the fee
        /// manager's rate type; no other fields are carried over.
        /// </summary>
        private T0TSFeeRateInfo LoadFeeInfo()
        {
            var info = GYT0Utils.GetInstance(this.StrategyType).LoadFeeInfos();

            T0TSFeeRateInfo t0FeeRateInfo = new T0TSFeeRateInfo(){
                                                GHFRate_SH = info.GHFRate_SH,
                                                GHFRate_SZ = info.GHFRate_SZ,
                                                BUYYHSRate = info.BUYYHSRate,
                                                SELLYHSRate = info.SELLYHSRate,
                                                YJRate = info.YJRate,
                                                ETFYJRate = info.ETFYJRate
                                            };
            return t0FeeRateInfo;
        }

        /// <summary>
        /// Pushes the latest rates for the current account into the fee manager, recomputes buy,
        /// sell and close fees on every row, then re-sums the price-free totals so close profit
        /// after fees is current before any tick runs.
        /// </summary>
        public void UpdateFeeInfo()
        {
            FeeInfoMng.UpdateFeeRateInfo(AccountType, Account, LoadFeeInfo());

            PendingAndFillInfos.ToList().ForEach(x => {
                UpdatePafiFeeInfo(x);
            });

            UpdateNoneMDSumInstanceInfo(); // 当实例没启动前，切换下账户 费率等信息会更新，但是none md也需要更新
        }

        /// <summary>
        /// Rebuilds the participation map from scratch and refreshes every row from it. Each unique
        /// white-list symbol takes part with the smaller of its long limit and the account's
        /// beginning position, valued at the previous close; those values sum to
        /// SumParticipateMarketValue, the denominator of ProfitRate.
        /// </summary>
        public void UpdateParticipateInfos()
        {
            lock (Mutext)
            {
                // With no account there is no position to read, so it returns and retries every
                // 500 ms on the dispatcher until AccountType and Account are both set; the map
                // stays unchanged in the meantime.
                if (string.IsNullOrEmpty(AccountType) || string.IsNullOrEmpty(Account))
                {
                    Task.Delay(500).ContinueWith(x => 
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            UpdateParticipateInfos();
                        });
                    });
                    return;
                }
                
                WHelper.AppendEventLog(LogLevel.Info, $"UpdateParticipateInfos clear all");
                // Cleared before rebuilding, so symbols dropped from the white list lose their
                // participation entries.
                SymbolToParicipateInfoMap.Clear();                


                List<string> symbolNameList;

                // With an imported white list the symbols come from CustomWhiteList, read under
                // its own lock; otherwise they come from the strategy type's utility white list,
                // and a null list becomes empty.
                if (Param.IsCheckedImportWhiteList)
                {
                    lock (Param.SyncWhiteList)
                    {
                        symbolNameList = Param.CustomWhiteList.Select(x => x.Symbol).ToList();
                    }

                    if (symbolNameList == null)
                    {
                        symbolNameList = new List<string>();
                    }
                }
                else
                {
                    var wIts = GYT0Utils.GetInstance(this.StrategyType).GetWhiteList();
                    symbolNameList = wIts?.Select(it => it.Symbol).ToList();
                    if (symbolNameList == null)
                    {
                        symbolNameList = new List<string>();
                    }
                }

                var uniqSymbolnameList = new HashSet<string>();

                double sumMarketVal = 0;
                // Duplicate symbols are skipped after their first occurrence, so each symbol adds
                // its market value to the sum only once.
                symbolNameList.ForEach(symbol =>
                {
                    if (!uniqSymbolnameList.Contains(symbol))
                    {
                        uniqSymbolnameList.Add(symbol);
                    }
                    else
                    {
                        return;
                    }

                    int limitQtyOfWhiteItem = 0;                    
                    if (Param.IsCheckedImportWhiteList)
                    {
                        GYT0ImportWhiteListItem wItem = null;
                        // RealWhiteList is searched first and CustomWhiteList is the fallback; a
                        // symbol found in neither gets no map entry, so its rows show quantity 0
                        // and value NaN.
                        lock (Param.SyncWhiteList)
                        {
                            GYT0ImportWhiteListItem item = Param.RealWhiteList.FirstOrDefault(p => p.Symbol == symbol);
                            if (item == null)
                            {
                                wItem = Param.CustomWhiteList.FirstOrDefault(p => p.Symbol == symbol);
                            }
                            else
                            {
                                wItem = item;
                            }
                        }

                        if (wItem == null)
                        {
                            return;
                        }

                        limitQtyOfWhiteItem = wItem.LongLimitQty;
                    }
                    else
                    {
                        // Looked up for the current account; a null result leaves the symbol out
                        // of the map.
                        var wIt = GYT0Utils.GetInstance(this.StrategyType).GetWhiteItem(AccountType, Account, symbol);
                        if (wIt == null)
                        {
                            return;
                        }
                        limitQtyOfWhiteItem = wIt.LongLimitQty;
                    }

                    // Negative limits are clamped to zero, which makes the quantity zero and the
                    // value NaN.
                    limitQtyOfWhiteItem = Math.Max(0, limitQtyOfWhiteItem);

                    var beginQty = 0L;
                    CATSBizTradeAcctPosition position;
                    var catsRet = CATSBizManager.GetInstance().GetCatsAcctManager().GetAcctPositonCopy(AccountType, Account, symbol, out position); // 此处为了简化判断，不做risk_user 匹配
                    // If the position copy cannot be read, the beginning quantity stays 0 and the
                    // symbol takes part with quantity 0.
                    if (catsRet)
                    {
                        beginQty = position.m_nBeginQty;
                    }

                    // Example: a limit of 1000 and a beginning position of 600 give 600; at a
                    // previous close of 5.0 the value is 3000, which is added to the sum.
                    var qty = Math.Min(limitQtyOfWhiteItem, beginQty);
                    
                    var marketValue = double.NaN;
                    if (qty > 0)
                    {
                        double prevClosePrice = WHelper.GetPrevClosePrice(symbol);
                        // A zero previous close leaves the value NaN and keeps it out of the sum,
                        // though the quantity is still recorded.
                        if (prevClosePrice != 0)
                        {
                            marketValue = qty * prevClosePrice;
                            sumMarketVal += marketValue;

                        }                        
                    }

                    SymbolToParicipateInfoMap[symbol] = new Tuple<long, double>(qty, marketValue);
                    WHelper.AppendEventLog(LogLevel.Info
                        , $"UpdateParticipateInfos : acctType {AccountType},acct {Account}, symbol {symbol},beginQty {beginQty},qtyInWhiteList {limitQtyOfWhiteItem},marketValue {marketValue}");
                });
                // Zero when no symbol has a priced quantity, which makes ProfitRate NaN on the
                // next tick.
                SumParticipateMarketValue = sumMarketVal;

                // Rows already present pick up the new quantities now, without waiting for the
                // next merge.
                PendingAndFillInfos.ToList().ForEach(x => 
                { 
                    UpdatePafiParticipateInfo(x);
                });
            }
        }

        /// <summary>
        /// Creates the 1.5-second timer on the first start and afterwards only toggles IsEnabled,
        /// so repeated starts never attach a second Tick handler.
        /// </summary>
        private void StartStopStatisTimer(bool start)
        {
            if (start)
            {
                if (_StatisRefreshTimer == null)
                {
                    _StatisRefreshTimer = new DispatcherTimer();
                    _StatisRefreshTimer.Tick += new EventHandler(_Timer_Tick);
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

        private List<GYT0PendingAndFilledInfoEx> LatestPafis { get; set; }
        private bool IsPafisDirty { get; set; }
        /// <summary>
        /// Only records the newest snapshot and sets the dirty flag; the next tick consumes it, so
        /// several calls between ticks result in one merge of the last list.
        /// </summary>
        public void UpdatePafis(List<GYT0PendingAndFilledInfoEx> pafis)
        {
            LatestPafis = pafis;
            IsPafisDirty = true;                
        }

        /// <summary>
        /// Values the open net position at lastPrice and estimates the fee to close it. A long uses
        /// the long average price and a short uses the short average price with its negative
        /// quantity, so both give positive profit when the price moves in their favour; short -100
        /// at 10.0 with last 9.5 gives (9.5 - 10.0) * -100 = 50.
        /// </summary>
        private void UpdatePositionProfit(double lastPrice, GYT0PendingAndFilledInfoEx pafi)
        {
            if (null == pafi) { return; }
            // A zero price means no usable quote: flat rows show 0, rows holding a position show
            // NaN, and EstimateUnCloseFeeOfCloseSide keeps its previous value.
            if (lastPrice == 0)
            {
                if (pafi.NetFilledQty == 0)
                {
                    pafi.PositionProfit = 0;
                    pafi.PositionProfitExcludeFee = 0;
                }
                else
                {
                    pafi.PositionProfit = double.NaN;       // 前端显示为"--" 
                    pafi.PositionProfitExcludeFee = double.NaN;
                }
                return;
            }

            if (pafi.NetFilledQty > 0)
            {
                pafi.PositionProfit = (lastPrice - pafi.LongAvgFilledPrice) * pafi.NetFilledQty;
                // Closing a long is charged on side "2", the code SellFee uses, for the full net
                // quantity at lastPrice.
                pafi.EstimateUnCloseFeeOfCloseSide = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "2", pafi.NetFilledQty, pafi.NetFilledQty * lastPrice).TotalFee;
            }
            else if (pafi.NetFilledQty < 0)
            {
                pafi.PositionProfit = (lastPrice - pafi.ShortAvgFilledPrice) * pafi.NetFilledQty;
                // Closing a short is charged on side "1", the code BuyFee uses; quantity and
                // amount are negated to be positive.
                pafi.EstimateUnCloseFeeOfCloseSide = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "1", pafi.NetFilledQty * -1, pafi.NetFilledQty * -1 * lastPrice).TotalFee;
            }
            else
            {
                pafi.PositionProfit = 0;
                pafi.EstimateUnCloseFeeOfCloseSide = 0;
            }


            // Example: profit 50, an open-side fee share of 10 and an estimated closing fee of 8
            // give 32.
            pafi.PositionProfitExcludeFee = pafi.PositionProfit - pafi.UnCloseFeeOfNetSide - pafi.EstimateUnCloseFeeOfCloseSide;
        }

        /// <summary>
        /// Produces a signed value, so shorts come out negative; the tick takes the absolute value
        /// when totalling.
        /// </summary>
        private void UpdatePositionMarketValue(double lastPrice, GYT0PendingAndFilledInfoEx pafi)
        {
            if (null == pafi) { return; }
            if (lastPrice == 0)
            {
                if (pafi.NetFilledQty == 0)
                {
                    pafi.PositionMarketValue = 0;                    
                }
                else
                {
                    pafi.PositionMarketValue = double.NaN;      // 前端显示为"--"                   
                }
                return;
            }

            pafi.PositionMarketValue = lastPrice * pafi.NetFilledQty;
        }

        /// <summary>
        /// Recomputes fees from the row's filled quantities and amounts, then splits the fee of the
        /// side that built the net position between its closed part and its still-open part.
        /// </summary>
        public void UpdatePafiFeeInfo(GYT0PendingAndFilledInfoEx pafi)
        {
            if (null == pafi) { return; }

            pafi.BuyFee = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "1", pafi.LongFilledQty, pafi.LongFilledAmount);
            pafi.SellFee = FeeInfoMng.CalcFee(AccountType, Account, pafi.SymbolFull, "2", pafi.ShortFilledQty, pafi.ShortFilledAmount);

            // The open share is that side's fee scaled by net over filled quantity; bought 300,
            // sold 200, net 100 and a buy fee of 30 give 100 / 300 * 30 = 10, and CloseFee becomes
            // the sell fee + 30 - 10.
            if (pafi.NetFilledQty > 0)
            {
                pafi.UnCloseFeeOfNetSide = (pafi.NetFilledQty) * 1.0 / pafi.LongFilledQty * pafi.BuyFee.TotalFee;
            }
            else if (pafi.NetFilledQty == 0)
            {
                pafi.UnCloseFeeOfNetSide = 0;
            }
            else  // < 0
            {
                pafi.UnCloseFeeOfNetSide = (pafi.NetFilledQty) * -1.0 / pafi.ShortFilledQty * pafi.SellFee.TotalFee;
            }
            pafi.CloseFee = pafi.SellFee.TotalFee + pafi.BuyFee.TotalFee - pafi.UnCloseFeeOfNetSide;
            // Uses the row's CloseProfit as it stands, so that value must already be current.
            pafi.CloseProfitExcludeFee = pafi.CloseProfit - pafi.CloseFee;
        }

        /// <summary>
        /// Copies the map entry for the row's symbol; with no entry the row gets quantity 0, value
        /// NaN and usage rate 0. Example: participation 600 and QtyUsed 300 give a usage rate of
        /// 0.5.
        /// </summary>
        private void UpdatePafiParticipateInfo(GYT0PendingAndFilledInfoEx pafi)
        {
            lock (Mutext)
            {
                if (SymbolToParicipateInfoMap.ContainsKey(pafi.SymbolFull))
                {
                    var pair = SymbolToParicipateInfoMap[pafi.SymbolFull];
                    pafi.ParticipateQty = pair.Item1;
                    pafi.ParticipateMarketValue = pair.Item2;
                    pafi.QtyUsedRate = pafi.ParticipateQty != 0 ? (double)(pafi.QtyUsed)/ pafi.ParticipateQty : 0;
                }
                else
                {
                    pafi.ParticipateQty = 0;
                    pafi.ParticipateMarketValue = double.NaN;
                    pafi.QtyUsedRate = 0;
                }

                WHelper.AppendEventLog(LogLevel.Info
                        , $"UpdatePafiParticipateInfo : acctType {AccountType},acct {Account}, symbol {pafi.SymbolFull},qty {pafi.ParticipateQty}, marketValue {pafi.ParticipateMarketValue},qtyUsedRate {pafi.QtyUsedRate}");
            }
        }

        /// <summary>
        /// Sums totals that need no market price; an empty collection resets them to zero instead
        /// of keeping older values.
        /// </summary>
        private void UpdateNoneMDSumInstanceInfo()
        {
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

        /// <summary>
        /// Merges a pending snapshot if one arrived, subscribes market data for new symbols, then
        /// reprices every row and recomputes the instance totals and rates. Repricing runs on every
        /// tick even without a new snapshot, so rows follow price changes between snapshots.
        /// </summary>
        private void _Timer_Tick(object sender, EventArgs e)
        {
            if (IsPafisDirty)
            {
                // Cleared first so the same snapshot is merged only once.
                IsPafisDirty = false;

                if (LatestPafis != null && LatestPafis.Count > 0)
                {
                    var existSymbols = new HashSet<string>();

                    LatestPafis.ForEach(x =>
                    {
                        existSymbols.Add(x.SymbolFull);
                        // Existing rows are updated field by field to keep the bound objects;
                        // participation and price-dependent fields are not taken from the
                        // snapshot.
                        var pafi = PendingAndFillInfos.FirstOrDefault(y => x.SymbolFull == y.SymbolFull);
                        if (pafi != null)
                        {
                            pafi.LongAvgFilledPrice = x.LongAvgFilledPrice;
                            pafi.LongPendingQty = x.LongPendingQty;
                            pafi.LongFilledQty = x.LongFilledQty;
                            pafi.LongFilledAmount = x.LongFilledAmount;
                            pafi.ShortAvgFilledPrice = x.ShortAvgFilledPrice;
                            pafi.ShortPendingQty = x.ShortPendingQty;
                            pafi.ShortFilledQty = x.ShortFilledQty;
                            pafi.ShortFilledAmount = x.ShortFilledAmount;
                            pafi.NetFilledQty = x.NetFilledQty;
                            pafi.NetPendingQty = x.NetPendingQty;
                            pafi.BuyFee = x.BuyFee;
                            pafi.SellFee = x.SellFee;
                            pafi.UnCloseFeeOfNetSide = x.UnCloseFeeOfNetSide;
                            pafi.CloseFee = x.CloseFee;
                            pafi.CloseProfit = x.CloseProfit;
                            pafi.CloseProfitExcludeFee = x.CloseProfitExcludeFee;

                            pafi.RealParticipateMarketValue = x.RealParticipateMarketValue;
                            pafi.QtyUsed = x.QtyUsed;
                            
                        }
                        else
                        {
                            // For a new symbol, the snapshot object itself becomes the row.
                            PendingAndFillInfos.Add(x);
                            pafi = x;
                        }

                        // Rows still at zero participation look it up; rows that have a quantity
                        // keep it until UpdateParticipateInfos rebuilds the map.
                        if (pafi.ParticipateQty == 0)
                        {
                            UpdatePafiParticipateInfo(pafi);
                        }
                        
                        // Recomputed because QtyUsed was just copied from the snapshot.
                        pafi.QtyUsedRate = pafi.ParticipateQty != 0 ? (double)(pafi.QtyUsed) / pafi.ParticipateQty : 0;
                        
                    });

                    // Rows whose symbol is absent from the latest snapshot are dropped.
                    PendingAndFillInfos.RemoveAll(x => !existSymbols.Contains(x.SymbolFull));
                }
                else
                {
                    // A null or empty snapshot clears every row.
                    PendingAndFillInfos.Clear();
                }

                UpdateNoneMDSumInstanceInfo();
            }

            // Symbols without cached market data are subscribed in one batch, and the returned
            // models are cached under their own SymbolFull.
            var unsubscribedSymbols = PendingAndFillInfos.Select(x => x.SymbolFull).ToList().Where(x => !MDs.ContainsKey(x)).ToList();
            if (unsubscribedSymbols.Count > 0)
            {
                var mds = CATSMDSnapshotAdapter.BatchSubCommonMD(unsubscribedSymbols);
                foreach (var md in mds)
                {
                    MDs[md.SymbolFull] = md;
                }
            }

            double positionProfit = 0;
            double positionProfitExcludeFee = 0;
            double currentMarektValue = 0;

            var lastPrice = 0.0;

            if (PendingAndFillInfos.Count > 0)           
            {
                // GYT0InstanceExtraViewModel使用 一定要先初始化  
                if (this.GYT0InstanceExtraViewModel == null)
                {
                    this.GYT0InstanceExtraViewModel = new GYT0InstanceExtraViewModel(PendingAndFillInfos, InstanceID);
                }
                else
                {
                    //更新标的列表dll
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Runs only when the counts differ and appends only labels not already
                        // present, each made of the full symbol, a space and the symbol name;
                        // labels for removed rows stay in the list.
                        if (PendingAndFillInfos.Count != this.GYT0InstanceExtraViewModel.SymbolFullList.Count)
                        {
                            SymbolFullToSymbolNameConverter symbolNameConv = new SymbolFullToSymbolNameConverter();
                            List<string> list = PendingAndFillInfos.Select(p => p.SymbolFull + " " + symbolNameConv.Convert(p.SymbolFull, null, null, null)).Where(item =>
                            {
                                return !this.GYT0InstanceExtraViewModel.SymbolFullList.Contains(item);
                            }).ToList();
                            this.GYT0InstanceExtraViewModel.SymbolFullList.AddRange(list);
                        }
                    });
                }
                foreach (var pafi in PendingAndFillInfos)
                {
                    BasicMDViewModel md = MDs.ContainsKey(pafi.SymbolFull) ? MDs[pafi.SymbolFull] : null;

                    // Missing market data or a NaN latest price becomes 0, which the two update
                    // methods treat as having no quote.
                    lastPrice = md != null && md.Zjcj != null && !md.Zjcj.IsNaN ? md.Zjcj.Value : 0;

                    this.UpdatePositionProfit(lastPrice, pafi);
                    this.UpdatePositionMarketValue(lastPrice, pafi);

                    // Row rate is fee-excluded position profit plus close profit over the
                    // participation value; NaN when that value is zero or unknown.
                    if (pafi.ParticipateMarketValue != 0 && !double.IsNaN(pafi.ParticipateMarketValue))
                    {
                        pafi.ProfitRate = (pafi.PositionProfitExcludeFee + pafi.CloseProfitExcludeFee) / pafi.ParticipateMarketValue;
                    }
                    else
                    {
                        pafi.ProfitRate = double.NaN;
                    }

                    if (pafi.RealParticipateMarketValue != 0 && !double.IsNaN(pafi.RealParticipateMarketValue))
                    {
                        pafi.RealProfitRate = (pafi.PositionProfitExcludeFee + pafi.CloseProfitExcludeFee) / pafi.RealParticipateMarketValue;
                    }
                    else
                    {
                        pafi.RealProfitRate = double.NaN;
                    }

                    // NaN rows are skipped so one unpriced symbol does not make the instance
                    // totals NaN.
                    if (!double.IsNaN(pafi.PositionMarketValue))
                    {
                        currentMarektValue += Math.Abs(pafi.PositionMarketValue);
                    }

                    if (!double.IsNaN(pafi.PositionProfit))
                    {
                        positionProfit += pafi.PositionProfit;
                    }

                    if (!double.IsNaN(pafi.PositionProfitExcludeFee))
                    {
                        positionProfitExcludeFee += pafi.PositionProfitExcludeFee;
                    }

                   
                }
            }

            TotalPositionMarketValue = currentMarektValue;
            PositionProfit = positionProfit;
            PositionProfitExcludeFee = positionProfitExcludeFee;

            // Example: position profit after fees of 200 plus close profit after fees of 100 over
            // a participation value of 30000 gives 0.01.
            ProfitRate = (SumParticipateMarketValue != 0 && !double.IsNaN(SumParticipateMarketValue)) ? (PositionProfitExcludeFee + CloseProfitExcludeFee) / SumParticipateMarketValue : double.NaN;

            // NaN real participation values count as 0 in this sum.
            var sumRealParticipateMarketValue = PendingAndFillInfos.Sum(x => (!double.IsNaN(x.RealParticipateMarketValue) ? x.RealParticipateMarketValue : 0));
            RealProfitRate = (sumRealParticipateMarketValue != 0 && !double.IsNaN(sumRealParticipateMarketValue)) ? (PositionProfitExcludeFee + CloseProfitExcludeFee) / sumRealParticipateMarketValue : double.NaN;

            // A row is a win only if its fee-excluded total is above zero; all other rows count as
            // losses.
            WinCount = PendingAndFillInfos.Sum(x => x.PositionProfitExcludeFee + x.CloseProfitExcludeFee > 0 ? 1 : 0);
            LossCount = PendingAndFillInfos.Count - WinCount;

            // Example: 3 rows with 2 wins give 2 / 3; with no rows the rate is NaN.
            if ((PendingAndFillInfos.Count > 0) && (WinCount + LossCount > 0))
            {
                WinRate = (double)(WinCount) / (WinCount + LossCount);
            }
            else
            {
                WinRate = double.NaN;
            }
        }

        private object SyncSubInstMutex = new Object();
        /// <summary>
        /// Applies (full symbol, status text) pairs to the sub-instance collection on the
        /// dispatcher. Unknown symbols are added with this instance as parent, and known ones get
        /// their status replaced; entries with an empty or whitespace symbol are ignored, and a
        /// null list does nothing.
        /// </summary>
        public void AddOrUpdateSubInst(List<Tuple<string, string>> symbolStatus)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (symbolStatus == null)
                {
                    return;
                }

                lock (SyncSubInstMutex)
                {
                    foreach (Tuple<string, string> item in symbolStatus)
                    {
                        if (!item.Item1.IsNullOrEmptyOrWhiteSpace())
                        {
                            GYT0SubInstanceViewModel subInst = _GYT0SubInstances.FirstOrDefault(x => x.SymbolFull == item.Item1);
                            if (subInst == null)
                            {
                                _GYT0SubInstances.Add(new GYT0SubInstanceViewModel() { SymbolFull = item.Item1, ParentInstanceId = this.InstanceID, SubInstanceStatus = GetGYT0SubInstanceStatus(item.Item2) });
                            }
                            else
                            {
                                subInst.SubInstanceStatus = GetGYT0SubInstanceStatus(item.Item2);                               
                            }
                        }
                    }
                }                
            });
        }

        /// <summary>
        /// Parses case-insensitively; text that names no enum member becomes Unknown.
        /// </summary>
        private GYT0SubInstanceStatus GetGYT0SubInstanceStatus(string strStatus)
        {
            GYT0SubInstanceStatus status;
            if (Enum.TryParse(strStatus, true, out status))
            {
                return status;                
            }
            else
            {
                return GYT0SubInstanceStatus.Unknown;
            }

        }

        public GYT0SubInstancesSelectionManager SubInstanceSelectionManager { get; set; }

        public override void DoStart(Action<bool, string> callback)
        {
            CATSGYT0Adapter.DoStart(this, callback);
        }

        protected override void DoStop(Action<bool, string> callback)
        {
            CATSGYT0Adapter.DoStop(this, callback);
        }

        /// <summary>
        /// Opens a modal, view-only dialog on the dialog's own copy of Param. The instance list
        /// shows when the custom or failed white list has entries, otherwise the white list shows;
        /// width depends on the UI language and on whether the type is ZCETFT0, and height follows
        /// the dialog's DialogHeight.
        /// </summary>
        protected override void DoViewInstanceParam(object param)
        {
            GYT0AddViewModel vm = new GYT0AddViewModel(this.StrategyType);
            vm.IsJustViewing = true;
            vm.IsForChangeParam = false;
            Param.CopyTo(vm.Param);
            vm.IsWhiteInstancesListVisible = (Param.CustomWhiteList != null && Param.CustomWhiteList.Count > 0) || (Param.FailWhiteList != null && Param.FailWhiteList.Count > 0);
            vm.IsWhiteListVisible = !vm.IsWhiteInstancesListVisible;
            vm.AccountComprehensiveInfo.SetAccount(Account, AccountType);
            var window = new DefaultWindow
            {
                Title = $"{Properties.Resources.Res_Check}{Common.Helpers.GetStrategyResource(this.StrategyType)}{Properties.Resources.Res_Example_ShiLi}",
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = Application.Current.MainWindow,
                Width = LocalizationHelper.Singleton.IsEn ? ((this.StrategyType == StrategyType.ZCETFT0) ? 980 : 850) : ((this.StrategyType == StrategyType.ZCETFT0) ? 630 : 600),
                Content = vm
            };
            window.SetBinding(Window.HeightProperty, new Binding("DialogHeight") { Source = vm });
            vm.RequestClose += delegate { window.Close(); };
            window.ShowDialog();
        }

        /// <summary>
        /// Does nothing unless the status is Ready. The account may be changed: on ChangeParamEvent
        /// the dialog's parameters are copied back into Param, and Account and AccountType come
        /// from the chosen account, falling back to empty strings.
        /// </summary>
        protected override void DoChangeInstanceParam(object param)
        {
            if (Status == StrategyStatus.Ready)
            {
                GYT0AddViewModel vm = new GYT0AddViewModel(this.StrategyType);
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                vm.IsCanChangeAccount = true;
                Param.CopyTo(vm.Param);
                // The white list section shows only when ImportWhiteList has entries.
                vm.IsWhiteListVisible = (Param.ImportWhiteList != null && Param.ImportWhiteList.Count != 0);
                vm.AccountComprehensiveInfo.SetAccount(Account, AccountType);

                var window = new DefaultWindow
                {
                    Title = $"{Properties.Resources.Res_Amend}{Common.Helpers.GetStrategyResource(this.StrategyType)}{Properties.Resources.Res_Example_ShiLi}",
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
					Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsEn ? ((this.StrategyType == StrategyType.ZCETFT0) ? 980 : 830) : ((this.StrategyType == StrategyType.ZCETFT0) ? 630 : 580),
                    Content = vm
                };
                window.SetBinding(Window.HeightProperty, new Binding("DialogHeight") { Source = vm });
                vm.ChangeParamEvent += delegate (object sender, EventArgs e)
                {
                    vm.Param.CopyTo(Param);
                    Account = vm.AccountComprehensiveInfo?.CurrentAccount?.Account ?? string.Empty;
                    AccountType = vm.AccountComprehensiveInfo?.CurrentAccount?.AcctType ?? string.Empty;
                };
                vm.RequestClose += delegate { window.Close(); };
                window.ShowDialog();
            }
        }

        /// <summary>
        /// This class only reads it, to choose between pause and resume.
        /// </summary>
        private bool _IsPaused = false;
        public bool IsPaused
        {
            get => _IsPaused;
            set
            {
                if (_IsPaused != value)
                {
                    _IsPaused = value;
                    OnPropertyChanged(nameof(IsPaused));
                }
            }
        }

        private System.Windows.Input.ICommand _pauseresumecommand;
        /// <summary>
        /// Pauses or resumes depending on IsPaused and does nothing unless executing; the command
        /// is disabled while IsOperating is true or the status is not Executing.
        /// </summary>
        public System.Windows.Input.ICommand PauseResumeCommand
        {
            get
            {
                if (_pauseresumecommand == null)
                {
                    _pauseresumecommand = new RelayCommand(
                        param =>
                        {
                            if (Status == StrategyStatus.Executing)
                            {
                                if (IsPaused)
                                {
                                    this.DoResume();
                                }
                                else
                                {
                                    this.DoPause();
                                }
                            }
                        },
                        param => (!this.IsOperating) && this.CanPauseResume(param));
                }
                return _pauseresumecommand;
            }
        }

        public bool CanPauseResume(object param)
        {
            return Status == StrategyStatus.Executing;
        }

        private void DoPause()
        {
            CATSGYT0Adapter.DoPause(this);
        }

        private void DoResume()
        {
            CATSGYT0Adapter.DoResume(this);
        }

        /// <summary>
        /// Used while executing, with the account locked. Only a change of start or end time,
        /// compared at hour-and-minute precision, is sent to the adapter as an updateParams
        /// request, and other edits in the dialog are not copied into Param here; 09:30:15 to
        /// 09:30:45 counts as no change.
        /// </summary>
        protected override void DoUpdateInstance(object param)
        {
            if (Status == StrategyStatus.Executing)
            {
                GYT0AddViewModel vm = new GYT0AddViewModel(this.StrategyType);
                vm.IsJustViewing = false;
                vm.IsForChangeParam = true;
                vm.IsCanChangeAccount = false;
                Param.CopyTo(vm.Param);                
                vm.AccountComprehensiveInfo.SetAccount(Account, AccountType);

                var window = new DefaultWindow
                {
                    Title = $"{Properties.Resources.Res_Amend}{Common.Helpers.GetStrategyResource(this.StrategyType)}{Properties.Resources.Res_Example_ShiLi}",
                    ShowInTaskbar = false,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
					Owner = Application.Current.MainWindow,
                    Width = LocalizationHelper.Singleton.IsEn ? ((this.StrategyType == StrategyType.ZCETFT0) ? 980 : 830) : ((this.StrategyType == StrategyType.ZCETFT0) ? 630 : 580),
                    Content = vm
                };
                window.SetBinding(Window.HeightProperty, new Binding("DialogHeight") { Source = vm });
                vm.ChangeParamEvent += delegate (object sender, EventArgs e)
                {
                    if (vm.Param.StartTime.ToString("HHmm") != Param.StartTime.ToString("HHmm")
                        || vm.Param.EndTime.ToString("HHmm") != Param.EndTime.ToString("HHmm"))
                    {
                        Dictionary<string, string> paramsDic = new Dictionary<string, string>();
                        paramsDic["type"] = "updateParams";
                        paramsDic[CATSGYT0Adapter._StartTimeKey] = vm.Param.StartTime.ToString("HHmm");
                        paramsDic[CATSGYT0Adapter._EndTimeKey] = vm.Param.EndTime.ToString("HHmm");
                        // A failure message is shown through the dispatcher; success shows
                        // nothing.
                        CATSGYT0Adapter.DoUpdate(this, paramsDic, (ret, msg) =>
                        {
                            if (ret == false)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(msg, Properties.Resources.Res_Remind, true);
                                });
                            }
                        });
                    }
                };
                vm.RequestClose += delegate { window.Close(); };
                window.ShowDialog();
            }
        }

        protected override bool CanUpdateInstance(object param)
        {
            return (Status == StrategyStatus.Executing);
        }

        private System.Windows.Input.ICommand _StopSelectedSubInstancecommand;

        /// <summary>
        /// Acts only while the selection manager is in editing mode. After a Yes it stops each
        /// selected sub-instance whose CanStop is true and then leaves editing mode; a No, or an
        /// empty selection, leaves editing mode on.
        /// </summary>
        public System.Windows.Input.ICommand StopSelectedSubInstancecommand
        {
            get
            {
                if (_StopSelectedSubInstancecommand == null)
                {
                    _StopSelectedSubInstancecommand = new RelayCommand(
                        param =>
                        {
                            if (!SubInstanceSelectionManager.IsEditingIteration)
                            {
                                return;
                            }

                            var ret = MessageBoxUtils.WPFMessageBox.Show(string.Format(Properties.Resources.Res_AreYouSureYouWantToStopTheSelected + "{0}" + Properties.Resources.Res_Term, SubInstanceSelectionManager.SelectedCount), Properties.Resources.Res_Remind, MessageBoxButton.YesNo, MessageBoxImage.Question, true);
                            if (ret == MessageBoxResult.Yes)
                            {
                                var list = SubInstanceSelectionManager.GetSelectedItems<GYT0SubInstanceViewModel>();
                                if (list == null || list.Count() == 0)
                                {
                                    return;
                                }

                                foreach (var item in list)
                                {
                                    if (item.CanStop())
                                    {
                                        item.DoBatchStop();
                                    }
                                }

                                SubInstanceSelectionManager.IsEditingIteration = false;
                            }
                        }
                        );
                }
                return _StopSelectedSubInstancecommand;
            }
        }       

    }
}
