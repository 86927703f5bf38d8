/*
 * Keeps a per-period list of candle coverage summaries (symbol, first and last date) and drives
 * their downloads through one CandlesDownloader. The constructor creates the downloader, registers
 * the list with WPF under a shared lock, live-sorts it by LastDate and loads stored summaries on a
 * background task. Symbols join the list from the search box, a CSV import, an index's components
 * or FillCandles; new entries are added under the lock and handed to the downloader. IsDataReady
 * checks the loaded summaries against a date range. CandleSummaryInfo tracks one symbol's coverage
 * and widens it backward, then forward, through chained FillCandles callbacks.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSCS.Utils.CSVFile;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class CandlesManageViewModel:CloseableViewModel
    {

        /// <summary>
        /// Changed both from the background LoadSummary task and from UI commands. Every Add or
        /// Clear happens inside _CollectionSynchronizationLock, which the constructor registers
        /// with WPF so bound views can follow changes made off the UI thread.
        /// </summary>
        private ObservableCollection<CandleSummaryInfo> _CandleSummaryInfoList = new ObservableCollection<CandleSummaryInfo>();
        /// <summary>
        /// Exposed only as IEnumerable, so new entries must come through this view model and its
        /// lock.
        /// </summary>
        public IEnumerable<CandleSummaryInfo> CandleSummaryInfoList
        {
            get { return _CandleSummaryInfoList; }
        }


        /// <summary>
        /// True while LoadSummary runs. FillMDCommand is disabled during that time, and IsDataReady
        /// returns null.
        /// </summary>
        private bool _IsLoadingSummary;
        public bool IsLoadingSummary
        {
            get
            {
                return _IsLoadingSummary;
            }
            set
            {
                if(_IsLoadingSummary != value)
                {
                    _IsLoadingSummary = value;
                    OnPropertyChanged("IsLoadingSummary");
                }
            }
        }


        private string _SearchSymbol = string.Empty;
        public string SearchSymbol
        {
            get
            {
                return _SearchSymbol;
            }
            set
            {
                // The equality guard also ends the loop with SelectedSummaryInfo, whose setter
                // writes this property back.
                if (_SearchSymbol != value)
                {
                    _SearchSymbol = value;
                    OnPropertyChanged("SearchSymbol");

                    // C# lock is re-entrant, so the nested call from SelectedSummaryInfo on the
                    // same thread does not block. If the symbol is a known commodity but not yet
                    // listed, it gets a local-first entry and a download. If nothing matches while
                    // an item was selected, the selection becomes null and that setter resets this
                    // text to empty.
                    lock (_CollectionSynchronizationLock)
                    {
                    //如果在數據庫中存在此合約，但不在清單中，則加進去
                    if (CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(_SearchSymbol ?? string.Empty) != null &&
                        !_CandleSummaryInfoList.Any(x => x.SymbolFull == SearchSymbol))
                    {
                        var info = new CandleSummaryInfo()
                        {
                            SymbolFull = SearchSymbol,
                            Period = this.Period,
                            IsAPI = false
                        };
                        _CandleSummaryInfoList.Add(info);
                        Downloader.StartDownload(new List<CandleSummaryInfo>() { info }, null);
                    }

                    //同時切換項目
                    SelectedSummaryInfo = _CandleSummaryInfoList.FirstOrDefault(x => x.SymbolFull == SearchSymbol);
                    }
                    // Called outside the lock because it only scrolls the grid.
                    this.SwitchToItem(SelectedSummaryInfo);
                }
            }
        }

        private CandleSummaryInfo _SelectedSummaryInfo;
        public CandleSummaryInfo SelectedSummaryInfo
        {
            get
            {
                return _SelectedSummaryInfo;
            }
            set
            {
                // Keeps the search text in step with the selection. Setting the same symbol back
                // is a no-op, because the SearchSymbol guard sees an equal value.
                if (_SelectedSummaryInfo != value)
                {
                    _SelectedSummaryInfo = value;
                    OnPropertyChanged("SelectedSummaryInfo");

                    if(_SelectedSummaryInfo != null)
                    {
                        //同時切換搜索樹木
                        SearchSymbol = _SelectedSummaryInfo.SymbolFull;
                    }
                    else
                    {
                        SearchSymbol = string.Empty;
                    }

                }
            }
        }

        /// <summary>
        /// Captured in OnLoad. It is used only by SwitchToItem to scroll the selected row into
        /// view.
        /// </summary>
        private DataGrid _CandlesDataGrid;
        public DataGrid CandlesDataGrid
        {
            get
            {
                return _CandlesDataGrid;
            }
            set
            {
                if(_CandlesDataGrid != value)
                {
                    _CandlesDataGrid = value;
                    OnPropertyChanged("CandlesDataGrid");
                }
            }
        }

        /// <summary>
        /// Looks up the element named "_items" under the loaded view and keeps it only if it is a
        /// DataGrid. Any exception from the lookup is caught and ignored, so base.OnLoad still
        /// runs.
        /// </summary>
        protected override void OnLoad(object param)
        {
            FrameworkElement element = param as FrameworkElement;
            try
            {
                var source = WPFHelper.FindElement<FrameworkElement>(element, "_items");
                if(source is DataGrid grid)
                {
                    CandlesDataGrid = source as DataGrid;
                }
            }
            catch(Exception)
            {
                
            }


            base.OnLoad(param);
        }

        private ICommand _ImportCSVFileCommand;
        public ICommand ImportCSVFileCommand
        {
            get
            {
                if (_ImportCSVFileCommand == null)
                {
                    // Reads one symbol per row and queues them as local-first entries. FillCandles
                    // does nothing while a download is running, so an import made then adds no
                    // rows. Read errors are written to the event log.
                    _ImportCSVFileCommand = new RelayCommand(param =>
                    {
                        System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                        ofd.Filter = "CSV Files (.csv)|*.csv|All Files (*.*)|*.*";
                        ofd.FilterIndex = 1;
                        ofd.Multiselect = false;
                        if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                var symbols = ReadCSVSymbolFile(ofd.FileName);
                                FillCandles(symbols, () => { }, false);
                            }
                            catch(Exception exp)
                            {
                                WHelper.AppendEventLog(LogLevel.Error, "candles mangager import csv file " + ofd.FileName + " exception: " + exp.Message);
                            }
                        }
                    });
                }
                return _ImportCSVFileCommand;
            }
        }


        /// <summary>
        /// Keeps only rows with exactly one token. For example, the row ["AAA"] gives "AAA", while
        /// ["BBB","1"] becomes empty and is filtered out. The reader is disposed before returning.
        /// </summary>
        private IList<string> ReadCSVSymbolFile(string filePath)
        {
            using (CSVReader reader = new CSVReader(filePath))
            {
                var list = reader.Lines().ToList();
                if (list != null)
                    return list?.Select(tokens => tokens != null && tokens.Length == 1 ? tokens[0] : string.Empty)
                        .Where(x => !string.IsNullOrEmpty(x)).ToList();
                return null;
            }
        }

        /// <summary>
        /// A null item is ignored, and the scroll is skipped until OnLoad has found the grid.
        /// </summary>
        public virtual void SwitchToItem(CandleSummaryInfo item)
        {
            if (item == null)
                return;

            if (_CandlesDataGrid != null)
            {
                _CandlesDataGrid.ScrollIntoView(item);
            }
        }




        private ICommand _FillMDCommand;
        public ICommand FillMDCommand
        {
            get
            {
                if(_FillMDCommand == null)
                {
                    // Works as a start/stop toggle. When idle, it switches every entry to
                    // local-first and downloads the whole list; otherwise it stops the downloader.
                    // CanExecute checks only IsLoadingSummary, so the command stays enabled during
                    // a download for stopping.
                    _FillMDCommand = new RelayCommand((param) =>
                    {
                        if (this.Downloader.IsDownloading == false)
                        {
                            foreach (var info in _CandleSummaryInfoList)
                            {
                                if (info != null)
                                    info.IsAPI = false;
                            }

                            this.Downloader.StartDownload(_CandleSummaryInfoList, null);
                        }
                        else
                            this.Downloader.StopDownload();
                    }, (param) =>
                    {
                        return !IsLoadingSummary;
                    });
                }
                return _FillMDCommand;
            }
        }



        private ICommand _SingleFillMDCommand;
        public ICommand SingleFillMDCommand
        {
            get
            {
                if(_SingleFillMDCommand == null)
                {
                    // The parameter is the row's CandleSummaryInfo; anything else is ignored. Only
                    // that entry is downloaded, in local-first mode, and the command is disabled
                    // while any download runs.
                    _SingleFillMDCommand = new RelayCommand((param) =>
                    {
                        CandleSummaryInfo info = param as CandleSummaryInfo;
                        if (info == null)
                            return;

                        info.IsAPI=false;

                        this.Downloader.StartDownload(new List<CandleSummaryInfo>() { info }, null);
                    }, (param) =>
                    {
                        return Downloader.IsDownloading == false;
                    });
                }
                return _SingleFillMDCommand;
            }
        }



        private ICommand _SingleRefreshMDCommand;
        public ICommand SingleRefreshMDCommand
        {
            get
            {
                if (_SingleRefreshMDCommand == null)
                {
                    // Like SingleFillMDCommand, but clears the entry first. With both dates back
                    // at MinValue, IsEmpty is true, so GetStartDate and UpdateToDateByStep treat
                    // it as never downloaded.
                    _SingleRefreshMDCommand = new RelayCommand((param) =>
                    {
                        CandleSummaryInfo info = param as CandleSummaryInfo;
                        if (info == null)
                            return;

                        info.SetToEmpty();
                        info.IsAPI = false;
                        this.Downloader.StartDownload(new List<CandleSummaryInfo>() { info }, null);
                    }, (param) =>
                    {
                        return Downloader.IsDownloading == false;
                    });
                }
                return _SingleRefreshMDCommand;
            }
        }


        private ICommand _FillIndexCommand;

        public ICommand FillIndexCommand
        {
            get
            {
                if(_FillIndexCommand == null)
                {
                    // The parameter is an index code. Empty codes and codes not in DicETFList are
                    // ignored. A known code queues all its component symbols as local-first
                    // entries.
                    _FillIndexCommand = new RelayCommand((param) =>
                    {
                        string etfCode = param as string;
                        if(!string.IsNullOrEmpty(etfCode) && DicETFList.ContainsKey(etfCode))
                        {
                            FillCandles(DicETFList[etfCode].v_Components.Select(x=>x.sSymbol).ToList(),()=> { }, false);
                        }

                    }, (param) =>
                    {
                        return Downloader.IsDownloading == false;
                    });
                }
                return _FillIndexCommand;
            }
        }



        /// <summary>
        /// Setting this rebuilds ETFCodeList from each value's sIndexCode, and null clears it.
        /// FillIndexCommand looks codes up by dictionary key, so a listed code works only where its
        /// key equals its sIndexCode.
        /// </summary>
        private Dictionary<string, IndexInfo> _DicETFList;
        public Dictionary<string,IndexInfo> DicETFList
        {
            get { return _DicETFList; }
            set { if (_DicETFList != value)
                {
                    _DicETFList = value;
                    OnPropertyChanged("DicETFList");

                    if(_DicETFList == null)
                    {
                        this.ETFCodeList = null;
                    }
                    else
                        this.ETFCodeList = _DicETFList.Values.Select(x => x.sIndexCode).ToList();
                } 
            }
        }
        private IEnumerable<String> _ETFCodeList;

        public IEnumerable<string> ETFCodeList
        {
            get { return _ETFCodeList; }
            set { if (_ETFCodeList != value)
                {
                    _ETFCodeList = value;
                    OnPropertyChanged("ETFCodeList");
                } 
            }
        }



        /// <summary>
        /// Only runs with a non-empty list and an idle downloader; otherwise it just invokes the
        /// callback. Existing entries are reused and keep their IsAPI flag, and unknown symbols get
        /// a new entry with this Period and isAPI. The whole query, ToList included, runs under the
        /// lock. A repeated symbol, such as ["A","A"], creates one entry that appears twice in
        /// infos.
        /// </summary>
        public void FillCandles(IList<string> symbols, Action callback,bool isAPI=true)
        {
            if (symbols != null && symbols.Count > 0&&this.Downloader.IsDownloading == false)
            {
                List<CandleSummaryInfo> infos;
                lock (_CollectionSynchronizationLock)
                infos = symbols.Select(symbol =>
                {
                    var info = _CandleSummaryInfoList.FirstOrDefault(x => x.SymbolFull == symbol);
                    if (info != null)
                        return info;

                    info = new CandleSummaryInfo();
                    info.SymbolFull = symbol;
                    info.Period = this.Period;

                    info.IsAPI = isAPI;

                    _CandleSummaryInfoList.Add(info);
                    return info;

                }).Where(x => x != null).ToList();

                this.Downloader.StartDownload(infos, () => { callback?.Invoke(); });

            }
            else
                callback?.Invoke();
        }

        /// <summary>
        /// Created once in the constructor for this view model's Period; the private setter keeps
        /// it fixed.
        /// </summary>
        private CandlesDownloader _Downloader;
        public CandlesDownloader Downloader {
            get { return _Downloader; }
            private set { if (_Downloader != value)
                {
                    _Downloader = value;
                    OnPropertyChanged("Downloader");
                }
            }
        }

        /// <summary>
        /// Fixed at construction. It chooses which stored summaries LoadSummary reads, and it is
        /// stamped on each new entry.
        /// </summary>
        public CCatsMDManager.PeriodType Period { get; private set; }

        private object _CollectionSynchronizationLock = new object();
        /// <summary>
        /// The order matters: the collection is registered with its lock before LoadSummaryAsync
        /// starts adding from a worker thread. Live sorting on LastDate re-sorts the default view
        /// whenever an entry's LastDate changes.
        /// </summary>
        public CandlesManageViewModel(CCatsMDManager.PeriodType period)
        {
            this.Period = period;
            this.Downloader = new CandlesDownloader(period);
            this.Downloader.SummaryInfoUpdatedEvent += Downloader_SummaryInfoUpdatedEvent;

            BindingOperations.EnableCollectionSynchronization(_CandleSummaryInfoList, _CollectionSynchronizationLock);
            var collectionView = CollectionViewSource.GetDefaultView(_CandleSummaryInfoList) as ListCollectionView;
            collectionView.IsLiveSorting = true;
            collectionView.LiveSortingProperties.Add("LastDate");

            LoadSummaryAsync();
        }

        /// <summary>
        /// Re-raises the downloader's per-entry update notifications to this view model's
        /// listeners.
        /// </summary>
        public event Action<CandleSummaryInfo> SummaryInfoUpdatedEvent;
        private void Downloader_SummaryInfoUpdatedEvent(CandleSummaryInfo obj)
        {
            SummaryInfoUpdatedEvent?.Invoke(obj);
        }

        private IDictionary<string,CandleSummaryInfo> _SummaryInfoDic;
        /// <summary>
        /// Runs on the LoadSummaryAsync worker thread. For periods other than D1 and M1 the
        /// dictionary is not reloaded. Clearing under the lock drops entries added earlier, such as
        /// a searched symbol, and refills the list from the dictionary.
        /// </summary>
        private void LoadSummary()
        {
            IsLoadingSummary = true;

            if (this.Period == CCatsMDManager.PeriodType.PERIOD_D1)
            {
                _SummaryInfoDic = MDUtils.GetDayCandleSummaryInfos();
            }
            else if (this.Period == CCatsMDManager.PeriodType.PERIOD_M1)
            {
                _SummaryInfoDic = MDUtils.GetMin1CandleSummaryInfos();
            }
            lock (_CollectionSynchronizationLock)
            {
            _CandleSummaryInfoList.Clear();
            if(_SummaryInfoDic!=null)
            foreach (var symbolInfo in _SummaryInfoDic.Values.ToList())
            {
                _CandleSummaryInfoList.Add(symbolInfo);
            }
            }

            IsLoadingSummary = false;
        }

        /// <summary>
        /// After loading, it asks the dispatcher to re-query commands, so buttons whose CanExecute
        /// reads IsLoadingSummary refresh once the flag drops.
        /// </summary>
        public void LoadSummaryAsync()
        {
            Task.Factory.StartNew(() =>
            {
                LoadSummary();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                }));
            });
        }


        /// <summary>
        /// 檢查指定日期範圍的數據是否已經下載完成
        /// </summary>
        /// <param name="symbols">商品代號集合</param>
        /// <param name="startDate">開始日期</param>
        /// <param name="endDate">結束日期</param>
        /// <returns>
        /// true: 目标区间存在；
        /// false: 不存在；
        /// null: 无法判断，還在查詢已經存在的數據
        /// </returns>
        public bool? IsDataReady(IList<string> symbols,DateTime startDate, DateTime endDate)
        {
            // Returning null tells the caller to ask again later, rather than reporting missing
            // data.
            if (IsLoadingSummary)    //正在加载摘要，无法判断
                return null;

            // Symbols unknown to the market-data manager are dropped and never block readiness, so
            // an empty filtered list yields true.
            symbols = symbols.Where(x => CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x) != null).ToList();

            // True only if every remaining symbol has an entry covering the whole range. For
            // example, an entry spanning 2020-01-01 to 2020-12-31 covers 2020-03-01 to 2020-06-30,
            // but not a range ending 2021-01-15.
            return CandleSummaryInfoList != null &&
                    !symbols.Any(symbol => {
                        var info = CandleSummaryInfoList.FirstOrDefault(x => x.SymbolFull == symbol);
                        if (info == null)
                            return true;
                        return !(info.FirstDate <= startDate && info.LastDate >= endDate);
                    });
        }
    }


    /// <summary>
    /// 一般只记录某個合約所有已经存在的时间区间
    /// CANDLESERVICE中進行了按此區間查詢的優先级调配
    /// 如果FirstDate和LastDate為0，則表示Empty，表示無數據下載成功
    /// </summary>
    public class CandleSummaryInfo : BindableBase
    {
        public string SymbolFull { get; set; }

        /// <summary>
        /// MinValue in either date is the marker IsEmpty uses for "nothing downloaded".
        /// </summary>
        private DateTime _FirstDate = DateTime.MinValue;
        public DateTime FirstDate
        {
            get
            {
                return _FirstDate;
            }
            set
            {
                if(_FirstDate != value)
                {
                    _FirstDate = value;
                    OnPropertyChanged("FirstDate");
                }
            }
        }

        private DateTime _LastDate = DateTime.MinValue;
        public DateTime LastDate
        {
            get
            {
                return _LastDate;
            }
            set
            {
                if(_LastDate != value)
                {
                    _LastDate = value;
                    OnPropertyChanged("LastDate");
                }
            }
        }


        public CCatsMDManager.PeriodType Period { get; set; }


        /// <summary>
        /// Set while a FillCandles request for this entry is outstanding. UpdateToDateByStep
        /// returns at once while it is true, and finishCallback is not invoked.
        /// </summary>
        private bool _IsUpdateing=false;

        public bool IsUpdateing
        {
            get { return _IsUpdateing; }
            set { if(_IsUpdateing != value)
                {
                    _IsUpdateing = value;
                    OnPropertyChanged("IsUpdateing");
                }
            }
        }

        /// <summary>
        /// 如果此标志存在，则只从API获取本数据；否则先查询本地數據
        /// </summary>
        private bool _IsAPI = true;
        /// <summary>
        /// Defaults to true. Callers of FillCandles that omit isAPI therefore get API-only entries,
        /// while the commands pass false.
        /// </summary>
        public bool IsAPI
        {
            get
            {
                return _IsAPI;
            }

            set
            {
                if(_IsAPI != value)
                {
                    _IsAPI = value;
                    OnPropertyChanged("IsAPI");
                }
            }
        }

        /// <summary>
        /// 下载之前的数据
        /// </summary>
        /// <param name="month">数据跨度</param>
        public void UpdatePrevMonth(int month,Action finishCallback=null)
        {
            // Extends coverage backward. For example, with FirstDate 2020-05-10 and month 2, the
            // range is 2020-03-10 to 2020-05-09. The end lies before LastDate, so the forward step
            // fetches nothing.
            if (IsEmpty())
                return;

            UpdateToDateByStep(this.FirstDate.AddMonths(-month), this.FirstDate.AddDays(-1),0, finishCallback);
        }

        /// <summary>
        /// 下载之后的数据
        /// </summary>
        /// <param name="month">数据跨度</param>
        public void UpdateNextMonth(int month, Action finishCallback = null)
        {
            if (IsEmpty())
                return;

            // Extends coverage forward. For example, with LastDate 2020-05-10 and month 1, the
            // range is 2020-05-11 to 2020-06-10. The start is not before FirstDate, so only the
            // forward fetch runs.
            UpdateToDateByStep(this.LastDate.AddDays(1), this.LastDate.AddMonths(month),0, finishCallback);
        }
        /// <summary>
        /// 下载到当前日期
        /// </summary>
        public void UpdateToToday(Action finishCallback = null)
        {
            // The start comes from GetStartDate's yyyyMMdd string, and the end is today.
            UpdateToDateByStep(DateTime.ParseExact(this.GetStartDate(), "yyyyMMdd", CultureInfo.InvariantCulture), DateTime.Today,0, finishCallback);
        }

        /// <summary>
        /// D1 always starts at 1990-01-01. For M1, API mode goes back three years from today; local
        /// mode starts at 2015-01-01 when empty, otherwise at FirstDate. Any other period returns
        /// an empty string.
        /// </summary>
        public string GetStartDate()
        {
            if (this.Period == CCatsMDManager.PeriodType.PERIOD_D1)
            {
                return "19900101";     //天线商品，从1990年初开始
            }
            else if (this.Period == CCatsMDManager.PeriodType.PERIOD_M1)
            {
                if (this.IsAPI)
                {
                    //从API下载，期货最大3年
                    return DateTime.Today.AddYears(-3).ToString("yyyyMMdd");
                }
                else
                {
                    if (this.IsEmpty())
                    {
                        return "20150101";   //如果还没有下载过早起数据，则从2015年开始
                    }
                    else
                    {
                        return this.FirstDate.ToString("yyyyMMdd"); //如果下载过之前的数据，则只下载之前的缺口
                    }
                }
            }
            return "";
        }


        /// <summary>
        /// 是否为从未下载过数据
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // One MinValue date is enough to count the entry as empty.
            if (this.FirstDate == DateTime.MinValue ||
                this.LastDate == DateTime.MinValue)
                return true;
            return false;
        }

        /// <summary>
        /// 設置為還沒下載過數據的狀態，避免下次會下載的縮小範圍
        /// </summary>
        public void SetToEmpty()
        {
            // Clearing both dates makes the next update fetch the full requested range in one
            // call, instead of only the gaps outside the old range.
            this.FirstDate = DateTime.MinValue;
            this.LastDate = DateTime.MinValue;
        }

        /// <summary>
        /// Flag 0 fills the gap before FirstDate, then calls itself with flag 1 to fill the gap
        /// after LastDate. finishCallback runs once at the end of that chain.
        /// </summary>
        private void UpdateToDateByStep(DateTime startDate, DateTime endDate,int flag, Action finishCallback = null)
        {
            if (IsUpdateing == true)
                return;

            if (this.IsEmpty())
            {
                this.IsUpdateing = true;
                // An empty entry is fetched in one call. Its dates are taken from the first and
                // last returned candles, and they stay empty if nothing comes back.
                MDClientBizManager.BizInstance.GetCatsMDManager().FillCandles(this.SymbolFull, this.Period, startDate, endDate.AddDays(1), cb =>
                {
                    var candles = cb.retVal;
                    if (candles != null && candles.Count > 0)
                    {
                        this.FirstDate = candles[0].DateTimeAt;
                        this.LastDate = candles[candles.Count - 1].DateTimeAt;
                    }
                    this.IsUpdateing = false;

                    finishCallback?.Invoke();
                });
            }
            else
            {
                if(flag==0)
                {
                    if (startDate < this.FirstDate)
                    {
                        IsUpdateing = true;
                        // The backward request ends at the current FirstDate. Only FirstDate is
                        // moved, to the first returned candle.
                        MDClientBizManager.BizInstance.GetCatsMDManager().FillCandles(this.SymbolFull, this.Period, startDate, this.FirstDate, cb =>
                        {
                            var candles = cb.retVal;
                            if (candles != null && candles.Count > 0)
                            {
                                this.FirstDate = candles[0].DateTimeAt;
                            }
                            IsUpdateing = false;

                            // IsUpdateing is cleared before this recursion, so the guard at the
                            // top lets the forward step through.
                            UpdateToDateByStep(startDate, endDate, 1, finishCallback);
                        });
                    }
                    else
                        UpdateToDateByStep(startDate, endDate, 1, finishCallback);
                }
                else if (flag == 1)
                {
                    if (this.LastDate < endDate)
                    {
                        IsUpdateing = true;
                        // The forward request starts the day after LastDate and passes endDate one
                        // day later, as the empty branch does.
                        MDClientBizManager.BizInstance.GetCatsMDManager().FillCandles(this.SymbolFull, this.Period, this.LastDate.AddDays(1), endDate.AddDays(1), cb =>
                        {
                            var candles = cb.retVal;
                            if (candles != null && candles.Count > 0)
                            {
                                this.LastDate = candles[candles.Count - 1].DateTimeAt;
                            }
                            IsUpdateing = false;

                            finishCallback?.Invoke();
                        });
                    }
                    else
                    {
                        // Nothing is missing after LastDate, so the chain ends here and the caller
                        // is notified.
                        IsUpdateing = false;
                        finishCallback?.Invoke();
                    }
                }
            }
        }
    }
}
