/*
 * Pairs a day-candle manager with a one-minute-candle manager and shows them as two tabs. It
 * merges their loading and filling flags into IsInitialing and IsFilling and keeps their
 * CandlesDataGrid in step. Whenever a one-minute summary finishes updating, it asks the day
 * manager to fill that symbol too. Callers route readiness checks and fills by period, and a
 * one-minute fill also fills day candles, reporting completion only after both finish. The ETF
 * index list is requested once in the constructor and shared by both managers.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using static WCATSWPF.Helper.WHelper;
namespace WCATSWPF.ViewModel.Strategy.PythonBackTest
{
    public class CandlesManageCollectionViewModel : CloseableViewModel
    {
        #region new version
        private IList<object> _Tabs;
        public IList<object> Tabs
        {
            get { return _Tabs; }
            private set
            {
                if (_Tabs != value)
                {
                    _Tabs = value;
                    OnPropertyChanged("Tabs");
                }
            }
        }
        #region single instance
        static CandlesManageCollectionViewModel _instance;
        static readonly object _mutext = new object();
        /// <summary>
        /// Creates the shared instance lazily under _mutext. The constructor is public, so separate
        /// instances can still be created directly.
        /// </summary>
        public static CandlesManageCollectionViewModel GetInstance()
        {
            lock (_mutext)
            {
                if (_instance == null)
                {
                    _instance = new CandlesManageCollectionViewModel();
                }
                return _instance;
            }
        }
        #endregion
        private CandlesManageViewModel DayCandlesMng { get; set; }
        private CandlesManageViewModel Min1CandlesMng { get; set; }
        public bool IsInitialing
        {
            get { return _IsInitialing; }
            set
            {
                if (_IsInitialing != value)
                {
                    _IsInitialing = value;
                    OnPropertyChanged("IsInitialing");
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }

        private bool _IsFilling = false;
        public bool IsFilling
        {
            get { return _IsFilling; }
            set
            {
                if (_IsFilling != value)
                {
                    _IsFilling = value;
                    OnPropertyChanged("IsFilling");
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        /// <summary>
        /// The query is asynchronous. On success the list is keyed by sIndexCode, with a later
        /// duplicate code replacing an earlier one, and the same dictionary goes to both managers;
        /// on failure both keep their current list.
        /// </summary>
        private void LoadETFList()
        {
            CATSBizManager.GetInstance().GetCatsTrdManager().IndexInfoQuery(string.Empty,
               cb =>
               {
                   if (cb.nRetCode == 0)
                   {
                       Dictionary<string, IndexInfo> dic = new Dictionary<string, IndexInfo>();
                       cb.retVal.ForEach(cbitem =>
                       {
                           dic[cbitem.sIndexCode] = cbitem;
                       });
                       DayCandlesMng.DicETFList = dic;
                       Min1CandlesMng.DicETFList = dic;
                   }
               }, 0L);
        }
        /// <summary>
        /// Starts true so the view shows initializing until UpdateInitial reads the managers' real
        /// state.
        /// </summary>
        bool _IsInitialing = true;
        public CandlesManageCollectionViewModel()
        {
            DayCandlesMng = new CandlesManageViewModel(CCatsMDManager.PeriodType.ePeriodDay);
            Min1CandlesMng = new CandlesManageViewModel(CCatsMDManager.PeriodType.ePeriodMin1);

            DayCandlesMng.PropertyChanged += CandlesMng_PropertyChanged;
            Min1CandlesMng.PropertyChanged += CandlesMng_PropertyChanged;

            DayCandlesMng.Downloader.PropertyChanged += Downloader_PropertyChanged;
            Min1CandlesMng.Downloader.PropertyChanged += Downloader_PropertyChanged;

            // Called after subscribing so the flag reflects summaries that were already loading or
            // had finished before the handlers were attached.
            UpdateInitial();

            //天线分钟线联动
            Min1CandlesMng.SummaryInfoUpdatedEvent += Min1CandlesMng_SummaryInfoUpdatedEvent;

            LoadETFList();
        }
        /// <summary>
        /// DoGenerate builds each tab's content right away. The generators return the existing
        /// managers, so the tabs share state with this view model.
        /// </summary>
        public void BuildTabs()
        {
            var dailyChartTab = new TabHeaderedContentViewModel()
            {
                Header = "Res_DailyChart",
                Generator = new ContentGenerator(() =>
                {
                    return DayCandlesMng;
                })
            };
            dailyChartTab.DoGenerate();
            var minuteChartTab = new TabHeaderedContentViewModel()
            {
                Header = "Res_MinuteChart",
                Generator = new ContentGenerator(() =>
                {
                    return Min1CandlesMng;
                })
            };
            minuteChartTab.DoGenerate();
            Tabs = new List<object>()
            {
                dailyChartTab,
                minuteChartTab
            };
        }

        private void Downloader_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsFilling")
            {
                // Recomputed from both downloaders on every change, so the flag stays true while
                // either one is still filling.
                IsFilling = DayCandlesMng.Downloader.IsFilling || Min1CandlesMng.Downloader.IsFilling;
            }
        }

        private void Min1CandlesMng_SummaryInfoUpdatedEvent(CandleSummaryInfo obj)
        {
            DayCandlesMng.FillCandles(new List<string>() { obj.SymbolFull }, null, true);
        }
        private void CandlesMng_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsLoadingSummary")
            {
                UpdateInitial();
            }
            else if (e.PropertyName == "CandlesDataGrid")
            {
                // Whichever manager changed its grid, the other is given the same grid object.
                if (sender == DayCandlesMng)
                {
                    Min1CandlesMng.CandlesDataGrid = DayCandlesMng.CandlesDataGrid;
                }
                else if (sender == Min1CandlesMng)
                {
                    DayCandlesMng.CandlesDataGrid = Min1CandlesMng.CandlesDataGrid;
                }
            }
        }
        private void UpdateInitial()
        {
            IsInitialing = DayCandlesMng.IsLoadingSummary || Min1CandlesMng.IsLoadingSummary;
        }

        /// <summary>
        /// Returns false, not null, for any period other than day or one-minute.
        /// </summary>
        public bool? IsDataReady(IList<string> symbols, DateTime startDate ,DateTime endDate, CCatsMDManager.PeriodType period)
        {
            if (period == CCatsMDManager.PeriodType.ePeriodDay)
            {
                return DayCandlesMng.IsDataReady(symbols, startDate, endDate);
            }
            else if (period == CCatsMDManager.PeriodType.ePeriodMin1)
            {
                return Min1CandlesMng.IsDataReady(symbols, startDate, endDate);
            }
            return false;
        }
        public void FillCandles(IList<string> symbols, CCatsMDManager.PeriodType period, Action callback)
        {
            if (period == CCatsMDManager.PeriodType.ePeriodDay)
            {
                DayCandlesMng.FillCandles(symbols, callback, true);
            }
            else if (period == CCatsMDManager.PeriodType.ePeriodMin1)
            {
                // Both callbacks capture finishFlag and count it under _mutext, so the caller's
                // callback runs once, when the second fill completes, whichever finishes first.
                // For example, one-minute done gives 1, then day done gives 2 and the callback
                // fires.
                int finishFlag = 0;
                Min1CandlesMng.FillCandles(symbols, () =>
                {
                    lock (_mutext)
                    {
                        finishFlag++;
                        if (finishFlag == 2)
                        {
                            callback?.Invoke();
                        }
                    }
                }, true);
                DayCandlesMng.FillCandles(symbols, () =>
                {
                    lock (_mutext)
                    {
                        finishFlag++;
                        if (finishFlag == 2)
                        {
                            callback?.Invoke();
                        }
                    }
                }, true);
            }
        }
        #endregion
    }
}
