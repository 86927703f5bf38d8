/*
 * Shows per-account daily profit rows for the current trader (closed profit, position profit and
 * fee) together with their totals. Past days come from an awaited CATSAwaitAdapter.QueryT0TSPnl
 * call. That query reruns on first load, whenever either date changes, and when the
 * T0TSLimitInfoMng singleton raises its position-initialised event. Today's rows are never taken
 * from that query; they are built from the main view model's account statistics, and a one-second
 * DispatcherTimer keeps them current. All rows live in one ObservableCollection exposed through a
 * date-sorted view, and the totals are summed again from that view after every change.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.T0TS
{
    class T0TSProfitStatisViewModel : CloseableViewModel, IT0TSDispatcherObject
    {
        /// <summary>
        /// Captured from the thread that constructs the view model.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; } = Dispatcher.CurrentDispatcher;


        /// <summary>
        /// Date-descending view over ProfitInfos; the totals are summed over this view, not over
        /// the raw collection.
        /// </summary>
        public ICollectionView ProfitView { get; set; }

        private ObservableCollection<T0TSProfitInfoEx> ProfitInfos { get; set; } = new ObservableCollection<T0TSProfitInfoEx>();

        /// <summary>
        /// Empty until the limit manager supplies a value; while it is empty, LoadHistoryProfits
        /// returns without querying.
        /// </summary>
        private string TraderID { get; set; } = string.Empty;

        private DateTime _StartDate = DateTime.MinValue;

        /// <summary>
        /// ¿ªÊ¼Ê±¼ä
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            set { UpdateProperty(ref _StartDate, value); }
        }

        private DateTime _EndDate = DateTime.MinValue;

        /// <summary>
        /// ½áÊøÊ±¼ä
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set { UpdateProperty(ref _EndDate, value); }
        }


        private double _TotalFee = 0;

        public double TotalFee
        {
            get { return _TotalFee; }
            set
            {
                if (_TotalFee != value)
                {
                    _TotalFee = value;
                    OnPropertyChanged(nameof(TotalFee));
                }
            }
        }

        private double _TotalPositionProfit = 0;

        public double TotalPositionProfit
        {
            get { return _TotalPositionProfit; }
            set
            {
                if (_TotalPositionProfit != value)
                {
                    _TotalPositionProfit = value;
                    OnPropertyChanged(nameof(TotalPositionProfit));
                }
            }
        }

        private double _TotalCloseProfit = 0;

        public double TotalCloseProfit
        {
            get { return _TotalCloseProfit; }
            set
            {
                if (_TotalCloseProfit != value)
                {
                    _TotalCloseProfit = value;
                    OnPropertyChanged(nameof(TotalCloseProfit));
                }
            }
        }


        private DispatcherTimer _Timer = new DispatcherTimer();

        public T0TSProfitStatisViewModel()
        {
            // The closing handler undoes this subscription and the timer started below, so each of
            // them must stay paired with its counterpart there.
            RequestClosing += T0TSProfitStatisViewModel_RequestClosing;
            TraderID = T0TSLimitInfoMng.GetInstance().TraderID;
            T0TSLimitInfoMng.GetInstance().PositionInitedEvent += T0TSProfitStatis_PositionInitedEvent;
            ProfitView = new ListCollectionViewEx(ProfitInfos);
            ProfitView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Date", System.ComponentModel.ListSortDirection.Descending));
            // Both dates are set before the PropertyChanged handler is attached, so these first
            // values trigger no query; the first load comes from OnFirstLoad.
            EndDate = DateTime.Now;
            // Builds the first day of the current month by appending 01 to the yyyyMM text and
            // parsing the result as yyyyMMdd.
            StartDate = $"{DateTime.Now.ToString("yyyyMM")}01".ToDateTime("yyyyMMdd", DateTime.MinValue);
            PropertyChanged += T0TSProfitStatisViewModel_PropertyChanged;
            // Each tick refreshes today's rows and the totals.
            _Timer.Interval = TimeSpan.FromMilliseconds(1000);
            _Timer.Tick += _Timer_Tick;
            _Timer.Start();
        }

        /// <summary>
        /// A change to either date runs the query command at once, so editing the range reloads the
        /// rows with no separate query step.
        /// </summary>
        private void T0TSProfitStatisViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(StartDate) || e.PropertyName == nameof(EndDate))
            {
                QueryCommand.Execute(null);
            }
        }

        protected override void OnFirstLoad(object param)
        {
            base.OnFirstLoad(param);
            LoadHistoryProfits();
        }

        private void UpdateSummaryInfo()
        {
            // Taking the rows from the view means its filter, if any, applies; an empty view gives
            // zero for all three totals.
            List<T0TSProfitInfoEx> profitInfos = ProfitView.Cast<T0TSProfitInfoEx>().ToList();
            TotalCloseProfit = profitInfos.Sum(x => x.CloseProfit);
            TotalPositionProfit = profitInfos.Sum(x => x.PositionProfit);
            TotalFee = profitInfos.Sum(x => x.Fee);
        }

        private void _Timer_Tick(object? sender, EventArgs e)
        {
            var today = DateTime.Now.ToString("yyyyMMdd");
            // Snapshot taken before any add or remove, so rows added below are not counted as
            // existing ones.
            var existTodayProfits = ProfitInfos.Where(y => y.Date.ToString("yyyyMMdd") == today).ToList();
            // When EndDate is before today, the live rows for today are removed instead of
            // refreshed.
            if (!IsTodayInDateRange())
            {
                existTodayProfits.ForEach(x => ProfitInfos.Remove(x));
            }
            else
            {
                List<T0TSProfitInfoEx> todayProfits = GetTodayProfits();
                todayProfits.ForEach(x =>
                {
                    // Rows are matched by AcctType together with Acct.
                    T0TSProfitInfoEx? existProfitInfo = existTodayProfits.FirstOrDefault(y => x.AcctType == y.AcctType && x.Acct == y.Acct);
                    if (existProfitInfo != null)
                    {
                        // Updating the existing object in place keeps the same row in the
                        // collection and in the view.
                        existProfitInfo.Date = x.Date;
                        existProfitInfo.AcctType = x.AcctType;
                        existProfitInfo.Acct = x.Acct;
                        existProfitInfo.CloseProfit = x.CloseProfit;
                        existProfitInfo.PositionProfit = x.PositionProfit;
                        existProfitInfo.Fee = x.Fee;
                    }
                    else
                    {
                        ProfitInfos.Add(x);
                    }
                });
                // Removes today's rows for accounts that no longer appear in the account
                // statistics.
                existTodayProfits.Where(x => todayProfits.FirstOrDefault(y => x.AcctType == y.AcctType && x.Acct == y.Acct) == null).ToList().ForEach(x =>
                {
                    ProfitInfos.Remove(x);
                });
            }
            UpdateSummaryInfo();
        }

        /// <summary>
        /// Compares days as yyyyMMdd integers, so time of day is ignored and an EndDate at any time
        /// today still includes today. Only the end bound is checked, and an EndDate of
        /// DateTime.MinValue counts as no upper limit.
        /// </summary>
        private bool IsTodayInDateRange()
        {
            if (EndDate != DateTime.MinValue)
            {
                return DateTime.Now.ToString("yyyyMMdd").ToInt(-1) <= EndDate.ToString("yyyyMMdd").ToInt(-1);
            }
            return true;
        }

        /// <summary>
        /// Builds one row per entry in the main view model's AccountStatisInfos, each dated with
        /// the current time.
        /// </summary>
        private List<T0TSProfitInfoEx> GetTodayProfits()
        {
            return T0TSUtils.GetMainViewModel().AccountInfo.AccountStatisInfos.Select(x => new T0TSProfitInfoEx { Date = DateTime.Now, AcctType = x.AcctType, Acct = x.Acct, CloseProfit = x.CloseProfit, PositionProfit = x.PositionProfit, Fee = x.Fee }).ToList();
        }

        /// <summary>
        /// Detaches from the long-lived limit manager and stops the timer, so neither keeps calling
        /// into a closed view model.
        /// </summary>
        private void T0TSProfitStatisViewModel_RequestClosing(object? sender, EventArgs e)
        {
            T0TSLimitInfoMng.GetInstance().PositionInitedEvent -= T0TSProfitStatis_PositionInitedEvent;
            _Timer.Stop();
            _Timer = null;
        }

        /// <summary>
        /// Reads the trader ID again before reloading, because the value held since construction
        /// may still be empty.
        /// </summary>
        private void T0TSProfitStatis_PositionInitedEvent(object? sender, EventArgs e)
        {
            TraderID = T0TSLimitInfoMng.GetInstance().TraderID;
            LoadHistoryProfits();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it, and each completed call replaces
        /// the whole collection. It returns without a message when there is no trader ID, or when
        /// both dates are set and StartDate is after EndDate.
        /// </summary>
        private async void LoadHistoryProfits()
        {
            if (string.IsNullOrEmpty(TraderID))
            {
                return;
            }
            if (EndDate != DateTime.MinValue && StartDate != DateTime.MinValue)
            {
                if (StartDate > EndDate)
                {
                    return;
                }
            }
            CRetVal<List<UsageLog>> ret = await CATSAwaitAdapter.QueryT0TSPnl(TraderID, StartDate, EndDate);
            // After the await, the rest runs only if T0TSUtils.IsT0TSThreadObject accepts this
            // object; the collection update is then posted through T0TSUtils.BeginInvoke.
            if (!T0TSUtils.IsT0TSThreadObject(this))
            {
                return;
            }
            T0TSUtils.BeginInvoke(new Action(() =>
            {
                if (ret.nRetCode == 0)
                {
                    var today = DateTime.Now.ToString("yyyyMMdd");
                    // History rows dated today are dropped, because today's figures come from the
                    // live account statistics added below.
                    var profits = ret.retVal.Where(x => x.useddate != today).Select(x =>
                    {
                        T0TSProfitInfoEx profitInfo = new T0TSProfitInfoEx { AcctType = x.acctType, Acct = x.acct, Date = x.useddate.ToDateTime("yyyyMMdd", DateTime.MinValue) };
                        // The fields of paramExt are read by position: index 3 is the fee, 4 the
                        // closed profit and 5 the position profit.
                        var paramList = ClientUsageLog.ParseParamEx(x.paramExt);
                        profitInfo.CloseProfit = paramList[4].ToDouble();
                        profitInfo.PositionProfit = paramList[5].ToDouble();
                        profitInfo.Fee = paramList[3].ToDouble();
                        return profitInfo;
                    });
                    // profits is a deferred query, so the parsing above runs inside AddRange,
                    // after the old rows are cleared.
                    ProfitInfos.Clear();
                    ProfitInfos.AddRange(profits);
                    if (IsTodayInDateRange())
                    {
                        ProfitInfos.AddRange(GetTodayProfits());
                    }
                    UpdateSummaryInfo();
                }
                else
                {
                    // On a non-zero return code the rows and totals stay as they were and the
                    // error text is shown.
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ErrorInQueryingProfitAndLossData")}{ret.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            }));
        }


        private ICommand _QueryCommand;

        /// <summary>
        /// ²éÑ¯Ö÷ÃüÁî
        /// </summary>
        public ICommand QueryCommand
        {
            get
            {
                if (_QueryCommand == null)
                {
                    _QueryCommand = new WCATSWPF.Common.RelayCommand(
                        new Action<dynamic>(param =>
                        {
                            // Neither warning stops the call; LoadHistoryProfits repeats both
                            // checks and returns without loading when either fails.
                            if (string.IsNullOrEmpty(TraderID))
                            {
                                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_QueryNotAllowedInCurrentState"), true);
                            }
                            if (EndDate != DateTime.MinValue && StartDate != DateTime.MinValue)
                            {
                                if (StartDate > EndDate)
                                {
                                    WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheStartTimeCannotBeLaterThanTheEndTime"), true);
                                }
                            }
                            LoadHistoryProfits();
                        }));
                }
                return _QueryCommand;
            }
        }
    }
}
