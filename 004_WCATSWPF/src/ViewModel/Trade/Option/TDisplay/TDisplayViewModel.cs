/*
 * Builds an option T-quote board in which each row pairs the call and the put that share an end
 * date and a strike price. Setting Underlying loads its option commodities, derives the expiry
 * list with an all-months entry first, and selects that entry. Selecting a date rebuilds the rows,
 * calls UnsubMDs for the old infos and SubMDs for the new ones, and groups rows by EndDate only in
 * the all-months case. ChartSize changes and the scroll commands recompute which fields each side
 * shows, and a one-second timer flags the last in-the-money call of each expiry.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.View.Trade.Option.TDisplay;
using static WCATSWPF.ViewModel.Trade.Option.TDisplay.TDisplayViewModel;

namespace WCATSWPF.ViewModel.Trade.Option.TDisplay
{
    public class TDisplayViewModel : CloseableViewModel, IChart
    {
        string _Underlying = string.Empty;

        /// <summary>
        /// Sorted view over PairInfos, ordered by EndDate and then by StrikePrice. The timer and
        /// the grid read rows through this view, so its order decides which row counts as "last".
        /// </summary>
        public ICollectionView PairInfosView { get; private set; }

        Size _ChartSize;
        public Size ChartSize
        {
            get => _ChartSize;
            set => UpdateProperty(ref _ChartSize, value);
        }

        /// <summary>
        /// Holds the rows behind PairInfosView. Only Clear and OnCurrentSelectedDateChanged replace
        /// its contents.
        /// </summary>
        private ObservableCollection<TDisplayPairInfo> PairInfos { get; set; } = new ObservableCollection<TDisplayPairInfo>();

        public string Underlying
        {
            get => _Underlying;
            set => UpdateProperty(ref _Underlying, value);
        }
        List<DateWrapper> _Dates;
        List<Commodity> _Commodities = new List<Commodity>();
        List<double> _StrikePriceList;
        public List<DateWrapper> Dates
        {
            get => _Dates;
            set => UpdateProperty(ref _Dates, value);
        }
        public List<double> StrikePriceList
        {
            get => _StrikePriceList;
            set => UpdateProperty(ref _StrikePriceList, value);
        }

        /// <summary>
        /// Fixed width of the strike column. It is subtracted from ChartSize.Width before the
        /// remaining width is split between the call side and the put side.
        /// </summary>
        public double StrikePriceFieldWidth { get; set; } = 100;

        List<TDisplayCell> _CallShowFields = new List<TDisplayCell>();
        public List<TDisplayCell> CallShowFields
        {
            get => _CallShowFields;
            set => UpdateProperty(ref _CallShowFields, value);
        }
        List<TDisplayCell> _PutShowFields = new List<TDisplayCell>();
        public List<TDisplayCell> PutShowFields
        {
            get => _PutShowFields;
            set => UpdateProperty(ref _PutShowFields, value);
        }
        Dictionary<string, OptionGreekLetters> GreekLettersDic = new Dictionary<string, OptionGreekLetters>();
        DateWrapper _CurrentSelectedDate;
        public DateWrapper CurrentSelectedDate
        {
            get => _CurrentSelectedDate;
            set => UpdateProperty(ref _CurrentSelectedDate, value);
        }
        public List<Commodity> Commodities
        {
            get => _Commodities;
            set => UpdateProperty(ref _Commodities, value);
        }
        TDisplayPairInfo _CurrentSelectedPairInfo;

        public TDisplayPairInfo CurrentSelectedPairInfo
        {
            get => _CurrentSelectedPairInfo;
            set => UpdateProperty(ref _CurrentSelectedPairInfo, value);
        }
        /// <summary>
        /// Runs on the UI dispatcher, so the tick handler can read the view and set row flags
        /// without marshalling.
        /// </summary>
        DispatcherTimer _Timer = new DispatcherTimer();
        public TDisplayViewModel()
        {
            PairInfosView = new ListCollectionView(PairInfos);
            PairInfosView.SortDescriptions.Add(new SortDescription("EndDate", ListSortDirection.Ascending));
            PairInfosView.SortDescriptions.Add(new SortDescription("StrikePrice", ListSortDirection.Ascending));
            // Underlying, CurrentSelectedDate and ChartSize have plain setters, so their follow-up
            // work is routed through this PropertyChanged handler.
            PropertyChanged += TDisplayViewModel_PropertyChanged;

            TimeSpan intervel = TimeSpan.FromMilliseconds(1000);
            _Timer.Interval = intervel;
            _Timer.Tick += _Timer_Tick;
            _Timer.Start();
        }

        void _Timer_Tick(object sender, EventArgs e)
        {
            // For each end date, dict keeps the last pair in view order whose call InTheMoneyValue
            // is positive, and nonInMoneyDict keeps the first pair whose value is exactly zero.
            // NaN values are skipped, and negative values count as neither. Example: strikes 2.5,
            // 2.6 and 2.7 with call values 0.3, 0.2 and 0 flag the 2.6 row. An expiry with no
            // zero-valued call flags no row at all.
            List<TDisplayPairInfo> list = PairInfosView.Cast<TDisplayPairInfo>().ToList();
            Dictionary<string, TDisplayPairInfo> dict = new Dictionary<string, TDisplayPairInfo>();
            Dictionary<string, TDisplayPairInfo> nonInMoneyDict = new Dictionary<string, TDisplayPairInfo>();
            foreach (var t in list)
            {
                if (t == null || double.IsNaN(t.CallInfo.InTheMoneyValue))
                {
                    continue;
                }
                if (t.CallInfo.InTheMoneyValue > 0D)
                {
                    dict[t.EndDate] = t;
                }
                else if (t.CallInfo.InTheMoneyValue == 0D && !nonInMoneyDict.ContainsKey(t.EndDate))
                {
                    nonInMoneyDict[t.EndDate] = t;
                }
            }
            foreach (var t in list)
            {
                if (t == null)
                {
                    continue;
                }
                // Every row is written on each tick, so a flag cleared by a change in the data is
                // reset within one second.
                t.IsLastInMoneyCall = nonInMoneyDict.ContainsKey(t.EndDate) && dict.ContainsKey(t.EndDate) && t == dict[t.EndDate];
            }
        }

        void TDisplayViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Underlying))
            {
                OnUnderlyingChanged();
            }
            else if (e.PropertyName == nameof(CurrentSelectedDate))
            {
                OnCurrentSelectedDateChanged();
            }
            else if (e.PropertyName == nameof(ChartSize))
            {
                OnSizeChanged();
            }
        }

        /// <summary>
        /// Collects distinct, non-empty end dates and sorts them as strings, which gives ascending
        /// order for yyyyMMdd text. When at least one date exists, an empty DateWrapper, shown as
        /// all months, is put first. Example: three commodities spread over two expiries give three
        /// entries: the empty one, then the two dates. No commodities, or only blank dates, give an
        /// empty list.
        /// </summary>
        List<DateWrapper> ExtractDates(List<Commodity> commodites)
        {
            ISet<string> set = new HashSet<string>();
            if (commodites != null && commodites.Count > 0)
            {
                foreach (Commodity info in commodites)
                {
                    if (
                        !string.IsNullOrEmpty(info.m_sEndDate) &&
                        !set.Contains(info.m_sEndDate))
                        set.Add(info.m_sEndDate);
                }
            }
            List<DateWrapper> list = set.ToList().
                OrderBy(x => x).Select(x => new DateWrapper(x)).ToList();
            if (list.Count > 0)
                list.Insert(0, new DateWrapper(string.Empty));
            return list;
        }
        void OnUnderlyingChanged()
        {
            this.Commodities = TDisplayUtils.GetOptions(this.Underlying);
            this.Dates = this.ExtractDates(this.Commodities);
            // The all-months entry is selected by default. An empty list leaves the selection
            // null, which clears the rows.
            if (this.Dates != null && this.Dates.Count > 0)
            { 
                this.CurrentSelectedDate = this.Dates[0];
            }
            else
                this.CurrentSelectedDate = null;
        }
        /// <summary>
        /// Disposes both infos of every current row, calls UnsubMDs for them, and only then empties
        /// the collection. Replacing rows without calling this first would leave the old infos
        /// undisposed.
        /// </summary>
        void Clear()
        {
            List<OptionTDisplayInfo> displayInfos = new List<OptionTDisplayInfo>();

            PairInfos.ToList().ForEach(x => {
                x.CallInfo.Dispose();
                x.PutInfo.Dispose();
                displayInfos.Add(x.CallInfo);
                displayInfos.Add(x.PutInfo);
            });
            OptionTDisplayInfo.UnsubMDs(displayInfos);
            PairInfos.Clear();
        }

        void OnCurrentSelectedDateChanged()
        {
            if (this.CurrentSelectedDate == null)
            {
                Clear();
                return;
            }
            Dictionary<string, TDisplayPairInfo> dict = new Dictionary<string, TDisplayPairInfo>();
            string date = this.CurrentSelectedDate.Date;
            // An empty date keeps every commodity, as for all months. Otherwise only commodities
            // with that exact end date are kept.
            foreach (Commodity info in this.Commodities)
            {
                if (!string.IsNullOrEmpty(date) && info.m_sEndDate != date)
                    continue;
                TDisplayPairInfo pairInfo = null;
                // The key joins end date and strike, so a call and a put with equal values land in
                // one pair. Example: a call and a put both at strike 2.5 in the same expiry share
                // one row. A second commodity of the same side and key replaces the earlier info.
                string key = $"{info.m_sEndDate}_{info.m_dblStrikePrice}";
                if (!dict.TryGetValue(key, out pairInfo))
                {
                    pairInfo = new TDisplayPairInfo(info.m_sEndDate, info.m_dblStrikePrice);
                    dict[key] = pairInfo;
                }
                // Only "C" counts as a call; any other value, including null, is stored as a put.
                if (info.m_sCallOrPut == "C")
                {
                    pairInfo.CallInfo = new OptionTDisplayInfo(info, this.Underlying, false);
                }
                else
                {
                    pairInfo.PutInfo = new OptionTDisplayInfo(info, this.Underlying, false);
                }
            }
            // The new rows are complete before the old ones are cleared, disposed and
            // unsubscribed.
            Clear();
            PairInfos.AddRange(dict.Values.ToList());

            // A side with no contract gets an empty placeholder info. The later loops, the timer
            // and the show-field updates can then dereference CallInfo and PutInfo on every row.
            foreach (var item in PairInfos)
            {
                if (item.CallInfo == null)
                    item.CallInfo = new OptionTDisplayInfo(null, string.Empty, false);
                if (item.PutInfo == null)
                    item.PutInfo = new OptionTDisplayInfo(null, string.Empty, false);
            }

            List<OptionTDisplayInfo> displayInfos = new List<OptionTDisplayInfo>();
            foreach(TDisplayPairInfo info in PairInfos)
            {
                displayInfos.Add(info.CallInfo);
                displayInfos.Add(info.PutInfo);
            }
            OptionTDisplayInfo.SubMDs(displayInfos);

            // Grouping by EndDate is added only once for the all-months view, and it is removed
            // when a single expiry is chosen.
            if (string.IsNullOrEmpty(date))
            {
                if (PairInfosView.GroupDescriptions.Count == 0)
                { 
                  PairInfosView.GroupDescriptions.Add(new PropertyGroupDescription("EndDate"));
                }
            }
            else
            {
                PairInfosView.GroupDescriptions.Clear();
            }

            foreach (TDisplayPairInfo pairInfo in PairInfos)
            {
                if (this.CallShowFields != null)
                {
                    // Each info receives its own copy of the field list, so a later change to one
                    // row's list does not touch the shared property.
                    pairInfo.CallInfo.ShowFields = this.CallShowFields.ToList();
                }
                if (this.PutShowFields != null)
                {
                    pairInfo.PutInfo.ShowFields = this.PutShowFields.ToList();
                }
            }
        }
        void OnSizeChanged()
        {
            // The current first field type is kept, so a resize changes only how many fields fit.
            // An empty or null list falls back to the enum's default value.
            AdjustCallShowFields(this.CallShowFields != null && this.CallShowFields.Count > 0 ? this.CallShowFields[0].ValueType : default(TDisplayValueEnum));
            AdjustPutShowFields(this.PutShowFields != null && this.PutShowFields.Count > 0 ? this.PutShowFields[0].ValueType : default(TDisplayValueEnum));
        }
        void AdjustCallShowFields(TDisplayValueEnum callFirst)
        {
            // The width left after the strike column is split evenly between the sides. Example:
            // Width 900 with StrikePriceFieldWidth 100 gives 400 for each side.
            double putWidth = (ChartSize.Width - StrikePriceFieldWidth);
            double rest = putWidth / 2;
            this.CallShowFields = TDisplayUtils.GetShowFields(rest, callFirst);
            foreach (TDisplayPairInfo pairInfo in PairInfos)
            {
                pairInfo.CallInfo.ShowFields = this.CallShowFields.ToList();
            }
        }
        void AdjustPutShowFields(TDisplayValueEnum putFirst)
        {
            double putWidth = ChartSize.Width - StrikePriceFieldWidth;
            double rest = putWidth / 2;
            this.PutShowFields = TDisplayUtils.GetShowFields(rest, putFirst);
            foreach (TDisplayPairInfo pairInfo in PairInfos)
            {
                pairInfo.PutInfo.ShowFields = this.PutShowFields.ToList();
            }
        }
        private ICommand _LeftScrollCommand;
        private ICommand _RightScrollCommand;
        /// <summary>
        /// Reads the field at position 1 and finds its index in the show sequence; scrolling left
        /// is allowed only when that index is at least 2. A field missing from the sequence gives
        /// -1, which disallows it. The same rule is repeated inside LeftScrollCommand.
        /// </summary>
        bool IsCanLeftScroll(bool isCall)
        {
            if ((isCall && this.CallShowFields != null && this.CallShowFields.Count > 1) || (!isCall && this.PutShowFields != null && this.PutShowFields.Count > 1))
            {
                var firstValue = isCall ? this.CallShowFields[1].ValueType : this.PutShowFields[1].ValueType;
                List<TDisplayValueEnum> list = TDisplayUtils.GetEnumShowSequence();
                int firstIndex = list.IndexOf(firstValue);
                return firstIndex >= 2;
            }
            return false;
        }
        /// <summary>
        /// Scrolling right needs the last shown field to lie strictly inside the sequence: not
        /// first, not last, not missing. The field at position 1 must also sit before it. Example:
        /// with ten entries, a last field at index 6 and a field at position 1 at index 3 allow it,
        /// and the command then passes the value at index 4.
        /// </summary>
        bool IsCanRightScroll(bool isCall)
        {
            if ((isCall && this.CallShowFields != null && this.CallShowFields.Count > 1) || (!isCall && this.PutShowFields != null && this.PutShowFields.Count > 1))
            {
                var firstValue = isCall ? this.CallShowFields[1].ValueType : this.PutShowFields[1].ValueType;
                var lastValue = isCall ? this.CallShowFields[this.CallShowFields.Count - 1].ValueType : this.PutShowFields[this.PutShowFields.Count - 1].ValueType;
                List<TDisplayValueEnum> list = TDisplayUtils.GetEnumShowSequence();
                int lastIndex = list.IndexOf(lastValue);
                if (lastIndex <= 0 || lastIndex >= list.Count - 1)
                    return false;
                int firstIndex = list.IndexOf(firstValue);
                return firstIndex < lastIndex;
            }
            return false;
        }
        public ICommand LeftScrollCommand
        {
            get
            {
                if (_LeftScrollCommand == null)
                {
                    _LeftScrollCommand = new RelayCommand((param) =>
                    {
                        // Only the string "call" selects the call side; any other parameter,
                        // including null, scrolls the put side.
                        bool isCall = param != null && param is string && (string)param == "call";
                        if ((isCall && this.CallShowFields != null && this.CallShowFields.Count > 1) || (!isCall && this.PutShowFields != null && this.PutShowFields.Count > 1))
                        {
                            var firstValue = isCall ? this.CallShowFields[1].ValueType : this.PutShowFields[1].ValueType;
                            List<TDisplayValueEnum> list = TDisplayUtils.GetEnumShowSequence();
                            int firstIndex = list.IndexOf(firstValue);
                            if (firstIndex >= 2)
                            {
                                // Steps the first field back by one sequence position and rebuilds
                                // that side's fields for the current width. Example: position 1 at
                                // index 3 passes the value at index 2.
                                firstValue = list[firstIndex - 1];
                                if (isCall)
                                    AdjustCallShowFields(firstValue);
                                else
                                    AdjustPutShowFields(firstValue);
                            }
                        }
                    }, (param) =>
                    {
                        bool isCall = param != null && param is string && (string)param == "call";
                        return IsCanLeftScroll(isCall);
                    });
                }
                return _LeftScrollCommand;
            }
        }
        public ICommand RightScrollCommand
        {
            get
            {
                if (_RightScrollCommand == null)
                {
                    _RightScrollCommand = new RelayCommand((param) =>
                    {
                        bool isCall = param != null && param is string && (string)param == "call";
                        if ((isCall && this.CallShowFields != null && this.CallShowFields.Count > 1) || (!isCall && this.PutShowFields != null && this.PutShowFields.Count > 1))
                        {
                            var firstValue = isCall ? this.CallShowFields[1].ValueType : this.PutShowFields[1].ValueType;
                            var lastValue = isCall ? this.CallShowFields[this.CallShowFields.Count - 1].ValueType : this.PutShowFields[this.PutShowFields.Count - 1].ValueType;
                            List<TDisplayValueEnum> list = TDisplayUtils.GetEnumShowSequence();
                            int lastIndex = list.IndexOf(lastValue);
                            // Returns without change when the last field is already at either end
                            // of the sequence or is not in it.
                            if (lastIndex <= 0 || lastIndex >= list.Count - 1)
                                return;
                            int firstIndex = list.IndexOf(firstValue);
                            if (firstIndex < lastIndex)
                            {
                                firstValue = list[firstIndex + 1];
                                if (isCall)
                                    AdjustCallShowFields(firstValue);
                                else
                                    AdjustPutShowFields(firstValue);
                            }
                        }
                    }, (param) =>
                    {
                        bool isCall = param != null && param is string && (string)param == "call";
                        return IsCanRightScroll(isCall);
                    });
                }
                return _RightScrollCommand;
            }
        }
        protected DelegateCommand<object> _ScrollColumnCommand;
        /// <summary>
        /// Incremented atomically on each column scroll, so readers can tell that a new scroll
        /// request has been made.
        /// </summary>
        public int ScrollToken;
        /// <summary>
        /// One flag per ScrollColumnType, indexed by the enum's int value. Values outside 0 to 3
        /// throw inside CanExecuteScrollColumnCommand and end in false.
        /// </summary>
        bool[] CanExecuteScrollColumn = new bool[4];
        public ScrollColumnType ScrollColumnType { get; set; }
        DataGrid _dataGrid;
        public bool IsArrangeOverride { get; set; }
        public DataGrid DataGrid
        {
            get => _dataGrid;
            set
            {
                // The handler is detached from the previous grid, and removed before being added
                // to the new one, so it is never attached twice to the same grid.
                if (_dataGrid != null)
                {
                    _dataGrid.LayoutUpdated -= Value_LayoutUpdated;
                }
                _dataGrid = value;
                if (_dataGrid != null)
                {
                    _dataGrid.LayoutUpdated -= Value_LayoutUpdated;
                    _dataGrid.LayoutUpdated += Value_LayoutUpdated;
                }
            }
        }

        /// <summary>
        /// Each layout pass asks the scroll command to re-query CanExecute, so button states follow
        /// the panel's current scroll range.
        /// </summary>
        private void Value_LayoutUpdated(object sender, EventArgs e)
        {
            ScrollColumnCommand.RaiseCanExecuteChanged();
        }

        public DelegateCommand<object> ScrollColumnCommand 
        { 
            get
            {
                return _ScrollColumnCommand ??
                    (_ScrollColumnCommand = new DelegateCommand<object>(ExecuteScrollColumnCommand,
                        CanExecuteScrollColumnCommand));
            }
        }

        protected void ExecuteScrollColumnCommand(object obj)
        {
            try
            {
                // The argument must be a ScrollColumnType. A wrong argument, an unset grid or a
                // grid without columns throws, and the command then does nothing.
                ScrollColumnType scrollType = (ScrollColumnType)obj;
                ScrollColumnType = scrollType;
                Interlocked.Increment(ref ScrollToken);

                DataGridColumn column = _dataGrid.Columns.Last();
                // Toggling the last column's visibility is the only change this command makes to
                // the grid.
                column.Visibility = column.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (Exception)
            {
            }
        }

        protected bool CanExecuteScrollColumnCommand(object obj)
        {
            try
            {
                // The four flags are recomputed only while IsArrangeOverride is set; otherwise the
                // cached flag is returned. The rows are read from the first item's TDisplayPanel,
                // and an empty PairInfos throws in First and yields false.
                if (IsArrangeOverride)
                {
                    DataGridRow row = DataGrid.ItemContainerGenerator.ContainerFromItem(PairInfos.First()) as DataGridRow;
                    TDisplayPanel panel = row?.GetChildrenEx<TDisplayPanel>()?.FirstOrDefault();
                    if (panel?.ScrollRange == null)
                    {
                        // IsArrangeOverride stays set here, so the recompute is tried again on the
                        // next query once the panel has a scroll range.
                        return false;
                    }
                    int[] range = panel.GetRange();
                    // The flag is cleared after one successful read, so later queries reuse the
                    // cached results until IsArrangeOverride is set again.
                    IsArrangeOverride = false;
                    if (panel.ScrollRange == null)
                    {
                        for (int i = 0; i < CanExecuteScrollColumn.Length; ++i)
                        {
                            CanExecuteScrollColumn[i] = false;
                        }
                    }
                    else
                    {
                        foreach (ScrollColumnType type in EnumHelper.GetEnumValues<ScrollColumnType>())
                        {
                            switch (type)
                            {
                                case ScrollColumnType.LLeft:
                                    // Left-side flags compare entries 0 and 1 of the panel's
                                    // ScrollRange with GetRange, and right-side flags compare
                                    // entries 2 and 3. Example: LLeft is enabled while
                                    // ScrollRange[1] is below range[1].
                                    CanExecuteScrollColumn[(int)type] = panel.ScrollRange[1] < range[1];
                                    break;
                                case ScrollColumnType.LRight:
                                    CanExecuteScrollColumn[(int)type] = panel.ScrollRange[0] > range[0];
                                    break;
                                case ScrollColumnType.RLeft:
                                    CanExecuteScrollColumn[(int)type] = panel.ScrollRange[3] < range[3];
                                    break;
                                case ScrollColumnType.RRight:
                                    CanExecuteScrollColumn[(int)type] = panel.ScrollRange[2] > range[2];
                                    break;
                            }
                        }
                    }
                }

                return this.CanExecuteScrollColumn[(int)(ScrollColumnType)obj];
            }
            catch (Exception)
            {
            }
            return false;
        }
        private ICommand _DataGridLoadedCommand;
        public ICommand DataGridLoadedCommand
        {
            get
            {
                if (_DataGridLoadedCommand == null)
                {
                    _DataGridLoadedCommand = new RelayCommand(param =>
                    {
                        try
                        {
                            // A parameter that is not a DataGrid throws in the cast and is
                            // ignored, leaving the previous grid in place.
                            DataGrid = (DataGrid)param;
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
                return _DataGridLoadedCommand;
            }
        }

        /// <summary>
        /// Wraps an end-date string for the date picker; an empty Date stands for the all-months
        /// entry.
        /// </summary>
        public class DateWrapper
        {
            public string Date { get; set; } = string.Empty;

            public DateWrapper(string date)
            {
                this.Date = date;
            }
            public override string ToString()
            {
                if (string.IsNullOrEmpty(this.Date))
                {
                    return ResourcesHelper.GetResource("Res_AllMonths");
                }
                else
                {
                    // The date is parsed as yyyyMMdd. Days remaining are the whole-day difference
                    // plus one, never below zero. Example: an expiry two days and some hours away
                    // shows 3, and a past date shows 0.
                    DateTime time = Date.ToDateTime("yyyyMMdd", DateTime.MinValue);
                    int days = Math.Max(0, (time - DateTime.Now).Days + 1);
                    // The Chinese layout writes year, month and days with localized words. Other
                    // languages use yyyy/MM followed by the day count in parentheses.
                    if (LocalizationHelper.Singleton.IsZh)
                    {
                        return $"{time.Year}{ResourcesHelper.GetResource("Res_Year", WordsType.NounModifier)}{time.Month}{ResourcesHelper.GetResource("Res_Month", WordsType.Noun)}({days}{ResourcesHelper.GetResource("Res_Day", WordsType.Noun)})";
                    }
                    else
                    {
                        return $"{time.ToString("yyyy/MM")} ({days} {ResourcesHelper.GetResource("Res_Day")})";
                    }
                }
            }
        }
    }
}
