/*
 * Runs a mock back test of one T0 strategy type's white list against the back-test service and
 * shows the results in three views: summed per symbol, summed per day, and one row per symbol-day
 * grouped by date. DoBackTestDetail sends the white list in batches of 20 FlatBuffer requests. It
 * adds each batch's rows to DetailResults and the per-symbol sums to ResultsBySymbol, then builds
 * the day and date-grouped views once every batch has succeeded. ExportCommand writes whichever
 * view is selected to CSV. MinBackTestCommand asks for a single symbol-day through
 * QueryMinBackTestDetail and opens its rows in a separate window.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using com.zalveto.cats.GYT0MockBackTest;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;
using System.Collections.ObjectModel;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using System.IO;
using Xceed.Wpf.AvalonDock;
using System.Threading.Tasks;
namespace WCATSWPF.ViewModel.Strategy.GYT0
{
    public class GYT0MockBackTestViewModel : CloseableViewModel
    {
        /// <summary>
        /// Back test of the white list of one T0 strategy type. The dates default to the month that
        /// ends 30 days ago, the latest end date BackTestCommand accepts; the by-symbol rows are
        /// filtered by SelectedFilterString.
        /// </summary>
        public GYT0MockBackTestViewModel(StrategyType type)
        {
            Type = type;
            Results = new ObservableCollection<GYT0MockBackTestResultInfo>();
            DetailResults = new ObservableCollection<GYT0MockBackTestResultInfoDetail>();
            ResultsBySymbol = new ObservableCollection<GYT0MockBackTestResultInfoDetail>();
            ResultsByDay = new ObservableCollection<GYT0MockBackTestResultInfoDetail>();
            ResultsDetailsSortByDate = new ObservableCollection<GYT0MockBackTestResultInfoDetail>();
            EndDate = DateTime.Today.AddDays(-30);
            BeginDate = EndDate.AddMonths(-1);
            ResultFilterStrings = new List<string> { _FilterShowAll, _FilterShowWin, _FilterShowLose, _FilterShowNoTrade };
            SelectedFilterString = _FilterShowAll;
            ViewTypes = new List<string> { _ViewBySymbol, _ViewByDay, _ViewByDetail };
            SelectedViewType = _ViewBySymbol;
            // The default view of ResultsBySymbol is the one a bound grid shows, so the isb
            // predicate set here applies to that grid. The handler below refreshes it whenever the
            // filter choice changes.
            CollectionViewSource.GetDefaultView(ResultsBySymbol).Filter = isb;
            PropertyChanged += GYT0MockBackTestViewModel_PropertyChanged;
        }

        DateTime beginDate;
        public DateTime BeginDate
        {
            get { return beginDate; }
            set
            {
                if (beginDate != value)
                {
                    beginDate = value;
                    OnPropertyChanged("BeginDate");
                }
            }
        }
        DateTime endDate;
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                if (endDate != value)
                {
                    endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }
        /// <summary>
        /// Summary rows of symbol, quantity and Pnl, filled only by DoBackTest.
        /// </summary>
        public ObservableCollection<GYT0MockBackTestResultInfo> Results { get; private set; }
        /// <summary>
        /// Every symbol-day row returned by DoBackTestDetail across all batches, in arrival order.
        /// It is the source for the by-day and by-date views and for SumPnl.
        /// </summary>
        public ObservableCollection<GYT0MockBackTestResultInfoDetail> DetailResults { get; private set; }
        /// <summary>
        /// One summed row per symbol. It is appended batch by batch, so rows stay in white-list
        /// order.
        /// </summary>
        public ObservableCollection<GYT0MockBackTestResultInfoDetail> ResultsBySymbol { get; private set; }
        /// <summary>
        /// One summed row per date. It is filled only after every batch succeeds.
        /// </summary>
        public ObservableCollection<GYT0MockBackTestResultInfoDetail> ResultsByDay { get; private set; }
        /// <summary>
        /// The rows of DetailResults regrouped so that all rows of one date sit together. It is
        /// filled only after every batch succeeds.
        /// </summary>
        public ObservableCollection<GYT0MockBackTestResultInfoDetail> ResultsDetailsSortByDate { get; private set; }

        ICommand _BackTestCommand;
        public ICommand BackTestCommand {
            get
            {
                if (_BackTestCommand == null)
                {
                    _BackTestCommand = new RelayCommand(param => {
                        // The check uses DateTime.Now rather than Today, so the limit carries the
                        // current time of day. An EndDate at midnight exactly 30 days back is
                        // therefore still earlier than the limit and is accepted.
                        var start = DateTime.Now;
                        var limit = start.AddDays(-30);
                        if (limit < EndDate)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_BackTestingCanOnlyBeStartedOneMonthAgo"), ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        // Only the detail back test is started from here. It fills all three views
                        // that the export and view selector use.
                        DoBackTestDetail();
                    });
                }
                return _BackTestCommand;
            }
        }
        ICommand _ExportCommand;
        public ICommand ExportCommand 
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new RelayCommand(param => {
                        IEnumerable<string> csvdata=null;
                        var fileName=string.Empty;
                        // The view-type strings are resource keys, so the selected view is matched
                        // against the same keys that ViewTypes was built from.
                        if (SelectedViewType== _ViewBySymbol)
                        {
                            // ToList takes a snapshot of the collection, and the CSV generator
                            // reads that snapshot lazily while ExportResultToCsv writes the file.
                            csvdata = GetTestResultInfoDetailCSVDataBySymbol(ResultsBySymbol.ToList());
                            fileName = ResourcesHelper.GetResource("Res_SubjectSummaryBackTestData");
                        }
                        else if (SelectedViewType == _ViewByDay)
                        {
                            csvdata = GetTestResultInfoDetailCSVDataByDate(ResultsByDay.ToList());
                            fileName = ResourcesHelper.GetResource("Res_DateSummaryBackTestData");
                        }
                        else if (SelectedViewType == _ViewByDetail)
                        {
                            csvdata = GetTestResultInfoDetailCSVDataSortByDate(ResultsDetailsSortByDate.ToList());
                            fileName = ResourcesHelper.GetResource("Res_DetailedDataOfBackTesting");
                        }
                        // csvdata stays null only when SelectedViewType matches none of the three
                        // keys, and then no save dialog appears.
                        if(csvdata!=null)
                            ExportResultToCsv(csvdata, fileName);
                    });
                }
                return _ExportCommand;
            }
        }
        ICommand _MinBackTestCommand;
        public ICommand MinBackTestCommand
        {
            get
            {
                if (_MinBackTestCommand == null)
                {
                    _MinBackTestCommand = new RelayCommand(async param => {
                        // The command parameter must be a detail row. Any other value, including
                        // null, makes the command do nothing.
                        var itemInfo = param as GYT0MockBackTestResultInfoDetail;
                        if (itemInfo == null)
                        {
                            return;
                        }
                        // The intraday query runs only from the detail view, because only there
                        // does a row carry a real Date. Rows summed by symbol have Date set to 0.
                        if(SelectedViewType== _ViewByDetail)
                        {
                            // The row's Date is passed as both the begin and the end date, so the
                            // query covers that one day for that symbol with the row's UserQty.
                            var ret = await QueryMinBackTestDetail(itemInfo.Symbol, itemInfo.UserQty, itemInfo.Date, itemInfo.Date);
                            if(ret.nRetCode==0)
                            {
                                var viewModel = new GYT0MockBackTestMinResultsViewer(ret.retVal);
                                // The window is not modal, so several intraday result windows can
                                // be open at once. Each one closes when its view model raises
                                // RequestClose.
                                DefaultWindow window = new DefaultWindow() { Title = ResourcesHelper.GetResource("Res_CheckTheResultsOfBackTestingWithinDay"), WindowStartupLocation = WindowStartupLocation.CenterOwner, ShowInTaskbar = true, Width = 680, Height = 600, Content = viewModel, ResizeMode = ResizeMode.NoResize};
                                viewModel.RequestClose += (o, s) => { window.Close(); };
                                window.Show();
                            }
                            else
                            {
                                // The message box is queued through TryBeginInvoke on the
                                // application dispatcher rather than shown inline.
                                Application.Current.TryBeginInvoke(new Action(() => {
                                    WPFMessageBox.Show(ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                                }));
                            }
                        }
                    });
                }
                return _MinBackTestCommand;
            }
        }

        /// <summary>
        /// NaN means there is no result yet. Both back tests reset it to NaN at the start and on
        /// any error, then set it to the running total after each batch.
        /// </summary>
        double _SumPnl=double.NaN;
        public double SumPnl { get { return _SumPnl; } set { UpdateProperty(ref _SumPnl, value); } }

        /// <summary>
        /// True from the moment a run starts until it ends, whether it finishes or stops on an
        /// error. It is not set when the white list is empty.
        /// </summary>
        bool _IsBackTesting = false;
        public bool IsBackTesting { get { return _IsBackTesting; } set { UpdateProperty(ref _IsBackTesting, value); } }

        /// <summary>
        /// This is the largest ActualDays reported by any batch, published only when no batch
        /// failed; otherwise it stays NaN.
        /// </summary>
        double _ActualBackTestDays = double.NaN;
        public double ActualBackTestDays { get { return _ActualBackTestDays; } set { UpdateProperty(ref _ActualBackTestDays, value); } }

        /// <summary>
        /// The four filter options are resource keys. ResultFilterStrings holds the keys
        /// themselves, and isb compares SelectedFilterString against them.
        /// </summary>
        static string _FilterShowAll { get { return "Res_ShowAll"; } }
        static string _FilterShowWin { get { return "Res_ShowTheStockGainProfit"; } }
        static string _FilterShowLose { get { return "Res_ShowTheStockGainLoss"; } }
        static string _FilterShowNoTrade { get { return "Res_ShowTheStockNotExectued"; } }
        public List<string> ResultFilterStrings { get; private set; }
        string _SelectedFilterString;
        public string SelectedFilterString { get { return _SelectedFilterString; } set { UpdateProperty(ref _SelectedFilterString, value); } }

        string _SelectedViewType;
        public string SelectedViewType { get { return _SelectedViewType; } set { UpdateProperty(ref _SelectedViewType, value); } }
        /// <summary>
        /// These view-type keys are public and static. ViewTypes lists them, and the export and
        /// intraday commands branch on them.
        /// </summary>
        public static string _ViewBySymbol { get { return "Res_UnderlyingSummary"; } }
        public static string _ViewByDay { get { return "Res_DateSummary"; } }
        public static string _ViewByDetail { get { return "Res_Detail"; } }
        public IEnumerable<string> ViewTypes { get; set; }
        public StrategyType Type { get; private set; }

        /// <summary>
        /// Refreshing the default view makes the isb predicate run again over ResultsBySymbol with
        /// the newly selected filter.
        /// </summary>
        private void GYT0MockBackTestViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedFilterString")
            {
                CollectionViewSource.GetDefaultView(ResultsBySymbol).Refresh();
            }
        }
        /// <summary>
        /// This is the summary back test. It follows the same batching as DoBackTestDetail, but it
        /// calls the "GYT0_BackTest" service and fills only Results with per-symbol quantity and
        /// Pnl.
        /// </summary>
        async void DoBackTest()
        {
            var whiteList = GYT0Utils.GetWhiteList(Type).ToList();
            if (whiteList == null || whiteList.Count == 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_WhiteListIsEmptyPleaseAddTheListAndRunBacktest"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            // Earlier results are cleared and the totals set to NaN before the first request, so a
            // run that fails partway leaves no stale figures.
            IsBackTesting = true;
            Results.Clear();
            SumPnl = double.NaN;
            ActualBackTestDays = double.NaN;

            // Symbols are sent at most 20 per request. For example, a white list of 45 symbols
            // goes out as three requests of 20, 20 and 5.
            int eachTimeCount = 20;
            bool hasError = false;
            long actualDays = 0;
            while (whiteList.Count>0)
            {
                // Once a batch fails, the loop stops and the remaining symbols are never sent.
                if (hasError)
                    break;
                // The batch is taken from the front and then removed, so the loop ends once the
                // list is empty.
                var sublist = whiteList.Take(Math.Min(eachTimeCount, whiteList.Count)).ToList();
                whiteList.RemoveRange(0, sublist.Count);
                var fbb = new FlatBufferBuilder(1024);
                // Dates are sent as eight-digit yyyyMMdd numbers, whose numeric order matches date
                // order. BeginDate and EndDate are read again for every batch.
                var beginDT = BeginDate.ToString("yyyyMMdd").ToLong();
                var endDT = EndDate.ToString("yyyyMMdd").ToLong();
                // Each symbol string has to be created in the builder before the table that refers
                // to it, which is why CreateString is nested inside each
                // CreateFB_GYT0MockBackTestStockInfo call.
                var stockInfoOffsets = new Offset<FB_GYT0MockBackTestStockInfo>[sublist.Count];
                int count = 0;
                foreach (var item in sublist)
                {
                    stockInfoOffsets[count++] = FB_GYT0MockBackTestStockInfo.CreateFB_GYT0MockBackTestStockInfo(fbb, fbb.CreateString(item.Symbol), item.LongLimitQty);
                }
                fbb.Finish(FB_GYT0MockBackTestRequest.CreateFB_GYT0MockBackTestRequest(fbb, beginDT, endDT, FB_GYT0MockBackTestRequest.CreateStockInfoVector(fbb, stockInfoOffsets)).Value);
                // The finished FlatBuffer bytes travel as a Base64 string in the query.
                var req_str = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                var ret = await WCATSWPF.CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer("GYT0_BackTest", req_str, CATSBizManager.GetInstance());
                // Awaiting the dispatcher operation makes the loop wait until this handler has
                // run. hasError and actualDays are therefore up to date before the next batch is
                // built.
                await Application.Current.Dispatcher.BeginInvoke(() => {
                    if (ret.nRetCode == 0)
                    {
                        var response = FB_GYT0MockBackTestResponse.GetRootAsFB_GYT0MockBackTestResponse(ret.retVal);
                        if (response.ErrorCode == "0")
                        {
                            // Each batch may report a different day count, and the largest one is
                            // kept.
                            actualDays = Math.Max(actualDays, response.ActualDays);
                            for (int index = 0; index < response.ResultsLength; ++index)
                            {
                                var item = response.Results(index).Value;
                                Results.Add(new GYT0MockBackTestResultInfo() { Symbol = item.Symbol, Qty = item.Qty, Pnl = item.Pnl });
                            }
                            // The sum is taken over every row received so far, so SumPnl grows as
                            // batches arrive.
                            SumPnl = Results.Sum(x => x.Pnl);
                        }
                        else
                        {
                            // Both a service-level error (nonzero nRetCode) and an application
                            // error (ErrorCode other than "0") log the message, show it to the
                            // user and throw away all rows collected so far.
                            WHelper.AppendEventLog(LogLevel.Error, "GYT0 backtest error: " + response.ErrorMsg);
                            WPFMessageBox.Show(response.ErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                            Results.Clear();
                            SumPnl = double.NaN;
                            ActualBackTestDays = double.NaN;
                            hasError = true;
                        }
                    }
                    else {
                        WHelper.AppendEventLog(LogLevel.Error, "GYT0 backtest error: " + ret.sErrorMsg);
                        WPFMessageBox.Show(ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                        Results.Clear();
                        SumPnl = double.NaN;
                        ActualBackTestDays = double.NaN;
                        hasError = true;
                    }
                });
            }
            // The day count is only published when every batch succeeded; otherwise it stays NaN
            // from the error path.
            if (!hasError)
                ActualBackTestDays = actualDays;
            IsBackTesting = false;
        }

        /// <summary>
        /// This detail back test calls "GYT0_BackTest_DayDetail", which returns one row per symbol
        /// and day. Its per-symbol sums arrive batch by batch. The per-day and date-grouped views
        /// are built at the end from all rows, because one date's rows come from every batch.
        /// </summary>
        async void DoBackTestDetail()
        {
            var whiteList = GYT0Utils.GetWhiteList(Type).ToList();
            if (whiteList == null || whiteList.Count == 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_WhiteListIsEmptyPleaseAddTheListAndRunBacktest"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            IsBackTesting = true;
            DetailResults.Clear();
            ResultsByDay.Clear();
            ResultsBySymbol.Clear();
            ResultsDetailsSortByDate.Clear();
            SumPnl = double.NaN;
            ActualBackTestDays = double.NaN;

            int eachTimeCount = 20;
            bool hasError = false;
            long actualDays = 0;
            while (whiteList.Count > 0)
            {
                if (hasError)
                    break;
                var sublist = whiteList.Take(Math.Min(eachTimeCount, whiteList.Count)).ToList();
                whiteList.RemoveRange(0, sublist.Count);
                var fbb = new FlatBufferBuilder(1024);
                var beginDT = BeginDate.ToString("yyyyMMdd").ToLong();
                var endDT = EndDate.ToString("yyyyMMdd").ToLong();
                var stockInfoOffsets = new Offset<FB_GYT0MockBackTestStockInfo>[sublist.Count];
                int count = 0;
                foreach (var item in sublist)
                {
                    stockInfoOffsets[count++] = FB_GYT0MockBackTestStockInfo.CreateFB_GYT0MockBackTestStockInfo(fbb, fbb.CreateString(item.Symbol), item.LongLimitQty);
                }
                fbb.Finish(FB_GYT0MockBackTestRequest.CreateFB_GYT0MockBackTestRequest(fbb, beginDT, endDT, FB_GYT0MockBackTestRequest.CreateStockInfoVector(fbb, stockInfoOffsets)).Value);
                var req_str = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
                // Only the service name and the response type differ from DoBackTest; the request
                // is built in the same way.
                var ret = await WCATSWPF.CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer("GYT0_BackTest_DayDetail", req_str, CATSBizManager.GetInstance());
                await Application.Current.Dispatcher.BeginInvoke(() => {
                    if (ret.nRetCode == 0)
                    {
                        var response = FB_GYT0MockBackTestResponseDetail.GetRootAsFB_GYT0MockBackTestResponseDetail(ret.retVal);
                        if (response.ErrorCode == "0")
                        {
                            actualDays = Math.Max(actualDays, response.ActualDays);
                            // The batch's rows go into a local list first, so SumResultsBySymbol
                            // sums only this batch. Each symbol is in a single batch, so its
                            // summed row is complete.
                            List<GYT0MockBackTestResultInfoDetail> results = new List<GYT0MockBackTestResultInfoDetail>();
                            for (int index = 0; index < response.ResultsLength; ++index)
                            {
                                var item = response.Results(index).Value;
                                var itemDetail = new GYT0MockBackTestResultInfoDetail() { Date = item.Date, Time = item.Time, Symbol = item.Symbol, UserQty = item.UserQty, Qty = item.Qty, Pnl = item.Pnl, PrevClosePrice = item.PrevClosePrice, FilledCount = item.Count};
                                // The position value is UserQty times the previous close. For
                                // example, 1000 shares at 10.5 give a UserBalance of 10500.
                                itemDetail.UserBalance = itemDetail.UserQty * itemDetail.PrevClosePrice;
                                // PnlRate is Pnl divided by UserBalance, for example 21 / 10500 =
                                // 0.002. It is NaN when the balance is zero or negative, and the
                                // CSV export then writes "--".
                                itemDetail.PnlRate = itemDetail.UserBalance > 0.0 ? (itemDetail.Pnl / itemDetail.UserBalance) : double.NaN;
                                // QtyUsedRate is half of Qty divided by UserQty. For example, Qty
                                // 600 with UserQty 1000 gives 0.3. It is NaN when UserQty is not
                                // positive.
                                itemDetail.QtyUsedRate= itemDetail.UserQty > 0 ? (itemDetail.Qty/2.0 / itemDetail.UserQty): double.NaN;
                                results.Add(itemDetail);
                            }
                            ResultsBySymbol.AddRange(SumResultsBySymbol(results));
                            DetailResults.AddRange(results);
                            // The total is recomputed over all rows received so far after each
                            // batch.
                            SumPnl = DetailResults.Sum(x => x.Pnl);
                        }
                        else
                        {
                            WHelper.AppendEventLog(LogLevel.Error, "GYT0 backtest error: " + response.ErrorMsg);
                            WPFMessageBox.Show(response.ErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                            DetailResults.Clear();
                            ResultsBySymbol.Clear();
                            ResultsByDay.Clear();
                            ResultsDetailsSortByDate.Clear();
                            SumPnl = double.NaN;
                            ActualBackTestDays = double.NaN;
                            hasError = true;
                        }
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, "GYT0 backtest error: " + ret.sErrorMsg);
                        WPFMessageBox.Show(ret.sErrorMsg, ResourcesHelper.GetResource("Res_Remind"), true);
                        DetailResults.Clear();
                        ResultsBySymbol.Clear();
                        ResultsByDay.Clear();
                        ResultsDetailsSortByDate.Clear();
                        SumPnl = double.NaN;
                        ActualBackTestDays = double.NaN;
                        hasError = true;
                    }
                });
            }
            if (!hasError)
            {
                ActualBackTestDays = actualDays;
                // The day sums and the date-grouped rows are built on the dispatcher from the full
                // DetailResults. This happens only after the loop, because a date's rows are
                // spread over all batches.
                await Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    ResultsByDay.AddRange(SumResultsByDate(DetailResults));
                    ResultsDetailsSortByDate.AddRange(SortResultsByDate(DetailResults));
                });
            }
            // This runs even after an error, so the busy flag never stays set once the loop has
            // ended.
            IsBackTesting = false;
        }

        /// <summary>
        /// This static method sends one symbol with qty and a begin/end date range to
        /// "GYT0_BackTest_MinDetail" and converts the rows in the same way as the detail back test.
        /// It shows no UI; the caller decides how to report a nonzero nRetCode.
        /// </summary>
        public static async Task<CRetVal<List<GYT0MockBackTestResultInfoDetail>>> QueryMinBackTestDetail(string symbol, long qty, long beiginDT, long endDT)
        {
            var fbb = new FlatBufferBuilder(1024);
            var stockInfoOffsets = new Offset<FB_GYT0MockBackTestStockInfo>[1];
            stockInfoOffsets[0] = FB_GYT0MockBackTestStockInfo.CreateFB_GYT0MockBackTestStockInfo(fbb, fbb.CreateString(symbol), qty);
            fbb.Finish(FB_GYT0MockBackTestRequest.CreateFB_GYT0MockBackTestRequest(fbb, beiginDT, endDT, FB_GYT0MockBackTestRequest.CreateStockInfoVector(fbb, stockInfoOffsets)).Value);
            var req_str = Convert.ToBase64String(fbb.DataBuffer.ToSizedArray());
            var ret = await WCATSWPF.CATSAdapter.CATSUtilityAdapter.QueryFlatBuffer("GYT0_BackTest_MinDetail", req_str, CATSBizManager.GetInstance());
            var results = new List<GYT0MockBackTestResultInfoDetail>();
            // The result always carries a non-null list, which stays empty on any error. nRetCode
            // and sErrorMsg start as the transport's values.
            var retVal = new CRetVal<List<GYT0MockBackTestResultInfoDetail>> { nRetCode = ret.nRetCode, retVal = results, sErrorMsg = ret.sErrorMsg };
            if (ret.nRetCode == 0)
            {
                var response = FB_GYT0MockBackTestResponseDetail.GetRootAsFB_GYT0MockBackTestResponseDetail(ret.retVal);
                if (response.ErrorCode == "0")
                {
                    for (int index = 0; index < response.ResultsLength; ++index)
                    {
                        var item = response.Results(index).Value;
                        var itemDetail = new GYT0MockBackTestResultInfoDetail() { Date = item.Date, Time = item.Time, Symbol = item.Symbol, UserQty = item.UserQty, Qty = item.Qty, Pnl = item.Pnl, PrevClosePrice = item.PrevClosePrice, FilledCount = item.Count };
                        itemDetail.UserBalance = itemDetail.UserQty * itemDetail.PrevClosePrice;
                        itemDetail.PnlRate = itemDetail.UserBalance > 0.0 ? (itemDetail.Pnl / itemDetail.UserBalance) : double.NaN;
                        itemDetail.QtyUsedRate = itemDetail.UserQty > 0 ? (itemDetail.Qty / 2.0 / itemDetail.UserQty) : double.NaN;
                        results.Add(itemDetail);
                    }
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, "GYT0 backtest error: " + response.ErrorMsg);
                    // For an application-level error, the response's ErrorCode string is converted
                    // with ToInt(-1) and replaces nRetCode, and its message replaces sErrorMsg.
                    retVal.nRetCode = response.ErrorCode.ToInt(-1);
                    retVal.sErrorMsg = response.ErrorMsg;
                }
            }
            else
            {
                // For a transport error, the received nRetCode and sErrorMsg are returned
                // unchanged and the error is only logged here.
                WHelper.AppendEventLog(LogLevel.Error, "GYT0 backtest error: " + ret.sErrorMsg);
            }
            return retVal;
        }

        /// <summary>
        /// Groups the rows by symbol and returns one summed row per symbol, in the order each
        /// symbol first appears. For example, rows A, B, A give [sum(A), sum(B)]. The second pass
        /// over items, with the HashSet, exists only to keep that order.
        /// </summary>
        static IEnumerable<GYT0MockBackTestResultInfoDetail> SumResultsBySymbol(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            var dic = new Dictionary<string, List<GYT0MockBackTestResultInfoDetail>>();
            foreach (var item in items)
            {
                if (!dic.TryGetValue(item.Symbol, out var list))
                {
                    list = new List<GYT0MockBackTestResultInfoDetail>();
                    dic[item.Symbol] = list;
                }
                list.Add(item);
            }
            var r = new List<GYT0MockBackTestResultInfoDetail>();
            var symbols = new HashSet<string>();
            foreach (var item in items)
            {
                if (!symbols.Contains(item.Symbol))
                {
                    r.Add(SumSameSymbolResults(dic[item.Symbol]));
                    symbols.Add(item.Symbol);
                }
            }
            return r;
        }
        /// <summary>
        /// Groups the rows by Date and returns one summed row per date, in order of first
        /// appearance rather than sorted. For example, dates d2, d1, d2 give [sum(d2), sum(d1)].
        /// </summary>
        static IEnumerable<GYT0MockBackTestResultInfoDetail> SumResultsByDate(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            var dic = new Dictionary<long, List<GYT0MockBackTestResultInfoDetail>>();
            foreach (var item in items)
            {
                if (!dic.TryGetValue(item.Date, out var list))
                {
                    list = new List<GYT0MockBackTestResultInfoDetail>();
                    dic[item.Date] = list;
                }
                list.Add(item);
            }
            var r = new List<GYT0MockBackTestResultInfoDetail>();
            var dates = new HashSet<long>();
            foreach (var item in items)
            {
                if (!dates.Contains(item.Date))
                {
                    r.Add(SumSameDateResults(dic[item.Date]));
                    dates.Add(item.Date);
                }
            }
            return r;
        }
        /// <summary>
        /// This does not sort by date value. It keeps every row and regroups them so that all rows
        /// of one date are adjacent, with dates in first-appearance order. For example, rows
        /// (d1,A), (d2,A), (d1,B) become (d1,A), (d1,B), (d2,A).
        /// </summary>
        static IEnumerable<GYT0MockBackTestResultInfoDetail> SortResultsByDate(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            var dic = new Dictionary<long, List<GYT0MockBackTestResultInfoDetail>>();
            var dates = new List<long>();
            var dateSet = new HashSet<long>();
            foreach (var item in items)
            {
                if (!dic.TryGetValue(item.Date, out var list))
                {
                    list = new List<GYT0MockBackTestResultInfoDetail>();
                    dic[item.Date] = list;
                }
                list.Add(item);
                // dateSet only records which dates have been seen; the dates list keeps their
                // order.
                if (!dateSet.Contains(item.Date))
                {
                    dates.Add(item.Date);
                }
                dateSet.Add(item.Date);
            }
            var r = new List<GYT0MockBackTestResultInfoDetail>();
            foreach (var date in dates)
            {
                r.AddRange(dic[date]);
            }
            return r;
        }

        /// <summary>
        /// Builds the per-symbol total row. Date, Time and PrevClosePrice are zeroed because they
        /// have no meaning for a sum. An empty or null list gives a default row.
        /// </summary>
        static GYT0MockBackTestResultInfoDetail SumSameSymbolResults(List<GYT0MockBackTestResultInfoDetail> items)
        {
            var r = new GYT0MockBackTestResultInfoDetail();
            if (items == null || items.Count == 0)
            {
                return r;
            }
            r.Symbol = items[0].Symbol;
            r.Date = 0;
            r.Time = 0;
            r.UserQty = items.Sum(x => x.UserQty);
            r.UserBalance = items.Sum(x => x.UserBalance);
            r.PrevClosePrice = 0;
            r.Qty = items.Sum(x => x.Qty);
            r.FilledCount = items.Sum(x => x.FilledCount);
            r.Pnl = items.Sum(x => x.Pnl);
            // The rates are recomputed from the summed amounts rather than averaged. For example,
            // a Pnl of 30 on a summed balance of 20000 gives 0.0015.
            r.PnlRate = r.UserBalance > 0 ? (r.Pnl / r.UserBalance) : double.NaN;
            r.QtyUsedRate = r.UserQty > 0 ? (r.Qty/2.0 / r.UserQty) : double.NaN;
            // No win rate is computed per symbol, so the by-symbol CSV has no such column.
            r.WinRate = double.NaN;
            return r;
        }

        /// <summary>
        /// Builds the per-date total row in the same way as SumSameSymbolResults, with a blank
        /// Symbol, and adds a win rate. The by-date CSV export also calls it on all day rows to get
        /// the grand total.
        /// </summary>
        static GYT0MockBackTestResultInfoDetail SumSameDateResults(List<GYT0MockBackTestResultInfoDetail> items)
        {
            var r = new GYT0MockBackTestResultInfoDetail();
            if (items == null || items.Count == 0)
            {
                return r;
            }
            r.Symbol = string.Empty;
            r.Date = items[0].Date;
            r.Time = 0;
            r.UserQty = items.Sum(x => x.UserQty);
            r.UserBalance = items.Sum(x => x.UserBalance);
            r.PrevClosePrice = 0;
            r.Qty = items.Sum(x => x.Qty);
            r.FilledCount = items.Sum(x => x.FilledCount);
            r.Pnl = items.Sum(x => x.Pnl);
            r.PnlRate = r.UserBalance > 0 ? (r.Pnl / r.UserBalance) : double.NaN;
            r.QtyUsedRate = r.UserQty > 0 ? (r.Qty / 2.0 / r.UserQty) : double.NaN;
            // The win rate counts only rows that traded (Qty > 0). For example, 4 rows of which 3
            // traded and 2 made a profit give 2 / 3 ≈ 0.667. It is NaN if nothing traded.
            var c = items.Count(x => x.Qty > 0);
            r.WinRate = c > 0 ? (items.Count(x => x.Pnl > 0) / (double)c) : double.NaN;
            return r;
        }

        /// <summary>
        /// Produces the by-symbol CSV lazily as text chunks, so nothing is built until
        /// ExportResultToCsv enumerates the result inside its try block. The column headers are
        /// resource strings.
        /// </summary>
        static IEnumerable<string> GetTestResultInfoDetailCSVDataBySymbol(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            if (items == null)
            { yield break; }
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BottomBinQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BottomBinUtilizationRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatioProfitAndLossAmountOpeningMarketValue")).Append("\n");
            foreach (var item in items)
            {
                sb.Append(Common.Helpers.EscapeCsvStr(item.Symbol ?? "")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr(WHelper.GetCommodityName(item.Symbol) ?? "")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.UserQty}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Qty}")).Append(",");
                // NaN rates are written as "--". Otherwise p2 formats the value as a percentage
                // with two decimals, so 0.3 appears as 30.00 % in the current culture.
                sb.Append(double.IsNaN(item.QtyUsedRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.QtyUsedRate:p2}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Pnl:f2}")).Append(",");
                sb.Append(double.IsNaN(item.PnlRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.PnlRate:p5}")).Append("\n");
                // Rows accumulate in sb and are handed out whenever ExportData.TryFlushBuff
                // produces a chunk, so a long export is not held as one string.
                if (ExportData.TryFlushBuff(sb, out var buff))
                {
                    yield return buff;
                }
            }
            // The closing call passes true after all rows have been appended, so whatever is still
            // in sb is returned.
            if (ExportData.TryFlushBuff(sb, out var buff2, true))
            {
                yield return buff2;
            }
        }
        /// <summary>
        /// Produces the by-date CSV: one line per day row, followed by a header line of total
        /// labels and a line of totals. The first cell of the totals line is blank, and so is its
        /// last.
        /// </summary>
        static IEnumerable<string> GetTestResultInfoDetailCSVDataByDate(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            if (items == null)
            { yield break; }
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Date")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatioProfitAndLossAmountOpeningMarketValue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BottomBinUtilizationRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_NumberOfTransactions")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_SuccessRate")).Append("\n");
            foreach (var item in items)
            {
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Date}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Pnl:f2}")).Append(",");
                sb.Append(double.IsNaN(item.PnlRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.PnlRate:p5}")).Append(",");
                sb.Append(double.IsNaN(item.QtyUsedRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.QtyUsedRate:p2}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.FilledCount}")).Append(",");
                sb.Append(double.IsNaN(item.WinRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.WinRate:p2}")).Append("\n");
                if (ExportData.TryFlushBuff(sb, out var buff))
                {
                    yield return buff;
                }
            }
            // The totals header has five labels and an empty sixth cell, matching the six columns
            // of the day rows.
            sb.Append(ResourcesHelper.GetResource("Res_Total_HeJi")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalRevenue")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalYield")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalBottomBinUtilizationRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_TotalTransactions")).Append(",");
            sb.Append("").Append("\n");
            // Summing all day rows gives the grand Pnl, Qty and FilledCount. items is enumerated
            // again here, which works because the export passes in a list.
            var sumv = SumSameDateResults(items.ToList());
            sb.Append("").Append(",");
            sb.Append(Common.Helpers.EscapeCsvStr($"{sumv.Pnl:f2}")).Append(",");
            var tmp = items.ToList();
            if (tmp.Count > 0)
            {
                // The total rate divides the grand Pnl by the first day row's UserBalance, not by
                // a sum. For example, a total Pnl of 300 against a first-day balance of 100000
                // gives 0.30000 %.
                var pnlRate = tmp[0].UserBalance > 0.0 ? (sumv.Pnl / tmp[0].UserBalance) : double.NaN;
                sb.Append(double.IsNaN(pnlRate) ? "--" : Common.Helpers.EscapeCsvStr($"{pnlRate:p5}")).Append(",");
                // The total usage rate also uses the first day row's UserQty and is written with
                // five decimals, unlike the two used on the day rows.
                var Ratio = tmp[0].UserQty > 0 ? (sumv.Qty / 2.0 / tmp[0].UserQty) : double.NaN;
                sb.Append(double.IsNaN(Ratio) ? "--" : Common.Helpers.EscapeCsvStr($"{Ratio:p5}")).Append(",");
            }
            else
            {
                // With no day rows, both rate cells are written as "--".
                sb.Append("--").Append(",");
                sb.Append("--").Append(",");
            }
            sb.Append(Common.Helpers.EscapeCsvStr($"{sumv.FilledCount}")).Append(",");
            sb.Append("").Append("\n");
            if (ExportData.TryFlushBuff(sb, out var buff1, true))
            {
                yield return buff1;
            }
        }

        /// <summary>
        /// Produces the detail CSV in the order of ResultsDetailsSortByDate, with the date first
        /// and otherwise the same columns as the by-symbol export.
        /// </summary>
        static IEnumerable<string> GetTestResultInfoDetailCSVDataSortByDate(IEnumerable<GYT0MockBackTestResultInfoDetail> items)
        {
            if (items == null)
            { yield break; }
            var sb = new StringBuilder();
            sb.Append(ResourcesHelper.GetResource("Res_Date")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockCode_ZhengQuanDaiMa")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_StockName_ZhengQuanMingChen")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BottomBinQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_OrderQuantity")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_BottomBinUtilizationRate")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossAmount")).Append(",");
            sb.Append(ResourcesHelper.GetResource("Res_ProfitAndLossRatioProfitAndLossAmountOpeningMarketValue")).Append("\n");
            foreach (var item in items)
            {
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Date}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr(item.Symbol ?? "")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr(WHelper.GetCommodityName(item.Symbol) ?? "")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.UserQty}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Qty}")).Append(",");
                sb.Append(double.IsNaN(item.QtyUsedRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.QtyUsedRate:p2}")).Append(",");
                sb.Append(Common.Helpers.EscapeCsvStr($"{item.Pnl:f2}")).Append(",");
                sb.Append(double.IsNaN(item.PnlRate) ? "--" : Common.Helpers.EscapeCsvStr($"{item.PnlRate:p5}")).Append("\n");
                if (ExportData.TryFlushBuff(sb, out var buff))
                {
                    yield return buff;
                }
            }
            if (ExportData.TryFlushBuff(sb, out var buff1, true))
            {
                yield return buff1;
            }
        }
        /// <summary>
        /// Asks for a target file, writes every chunk to it, and offers to open the file. Because
        /// the chunks are generated lazily, a failure while building them is caught here and shown
        /// in the same message box as a file error.
        /// </summary>
        public static void ExportResultToCsv(IEnumerable<string> results, string fileName)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.DefaultExt = "*.csv";
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = "csv files|*.csv";
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.Title = ResourcesHelper.GetResource("Res_ExportInformation");
                saveFileDialog.FileName = fileName ?? ResourcesHelper.GetResource("Res_BacktestResult");
                // Cancelling the dialog leaves results unenumerated, so no CSV text is built.
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != null)
                {
                    // append is false, so an existing file chosen after the overwrite prompt is
                    // replaced. The text is written as UTF-8.
                    using (var stream = new StreamWriter(saveFileDialog.FileName, false, Encoding.UTF8))
                    {
                        foreach (var line in results)
                            stream.Write(line);
                        // Each chunk is written without a separator because the chunks already
                        // contain their line breaks; one more newline is added at the end.
                        stream.WriteLine();
                    }
                    // On Yes, the file is opened through the shell, so the program registered for
                    // .csv opens it.
                    if (WPFMessageBox.Show(ResourcesHelper.GetResource("Res_FileExportedSuccessfullyDoYouWantToOpenIt"), ResourcesHelper.GetResource("Res_Inquiry_XunWen"),  MessageBoxButton.YesNo, true) == MessageBoxResult.Yes)
                    {
                        Process process = new Process();
                        process.StartInfo.FileName = saveFileDialog.FileName;
                        process.StartInfo.UseShellExecute = true;
                        process.Start();
                    }
                }
            }
            catch(Exception ex)
            {
                WPFMessageBox.Show(ex.Message, ResourcesHelper.GetResource("Res_Remind"), true);
            }
        }
        /// <summary>
        /// Filter predicate for the default view of ResultsBySymbol. Win keeps Pnl &gt; 0, Lose
        /// keeps Pnl &lt; 0 and NoTrade keeps Pnl == 0.
        /// </summary>
        bool isb(object item)
        {
            // "Show all" passes every item before any cast, so that choice never depends on the
            // item's type.
            if (SelectedFilterString == _FilterShowAll)
            {
                return true;
            }
            // Items that are not a GYT0MockBackTestResultInfo pass every filter.
            var r = item as GYT0MockBackTestResultInfo;
            if (r == null)
            {
                return true;
            }
            if (SelectedFilterString == _FilterShowWin)
            {
                return r.Pnl > 0;
            }
            else if (SelectedFilterString == _FilterShowLose)
            {
                return r.Pnl < 0;
            }
            else if (SelectedFilterString == _FilterShowNoTrade)
            {
                return r.Pnl == 0;
            }
            return true;
        }
    }
}
