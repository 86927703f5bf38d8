/*
 * Loads one ETF's daily creation/redemption cash history from an external data query and exposes
 * it as a thread-synchronized collection view. Choosing a time range sets the start date and
 * triggers a reload. Each reload replaces the whole list under a shared lock, optionally puts the
 * caller-supplied item for today on top, and then derives each row's CashBalance from its own
 * Cashdif and the next row's Esticash. IsQuerying disables the refresh command while a query is in
 * flight.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System;
using System.Collections.Generic;
using WCATSWPF.Helper;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using System.Linq;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.ETF
{
    public class ETFHisDetailedListViewModel : BaseViewModel
    {
        /// <summary>
        /// 时间范围 Key Value
        /// </summary>
        public Dictionary<string, string> _TimeRangeList;
        /// <summary>
        /// Holds one of the month-count keys below, and the view binds it to TimeRangeList's keys.
        /// </summary>
        private string _SelectTimeRange;
        
        /// <summary>
        /// Lock shared by the collection view and every change to _HisOrderSource, so that a
        /// rebuild is never seen half done.
        /// </summary>
        private readonly Object _SyncHisOrdersObject;
        private ObservableCollection<ETFHisOrderViewModel> _HisOrderSource;

        private ICommand _RefreshCommand;

        /// <summary>
        /// Keys of TimeRangeList, also read by SetDate as the number of months to go back.
        /// </summary>
        public const string OneMonth = "1";
        public const string ThreeMonth = "3";
        public const string HalfAYear = "6";
        public const string OneYear = "12";

        /// <summary>
        /// TimeRangeList
        /// </summary>
        public Dictionary<string, string> TimeRangeList
        {
            get
            {
                return _TimeRangeList;
            }
            set
            {
                UpdateProperty(ref _TimeRangeList, value);
            }
        }

        public string SelectTimeRange
        {
            get
            {
                return _SelectTimeRange;
            }
            set
            {
                // SetDate must run before LoadHisList because the query text reads StartDate, and
                // re-selecting the same value does not reload.
                if (_SelectTimeRange != value)
                {
                    _SelectTimeRange = value;
                    SetDate(value);
                    LoadHisList();
                    OnPropertyChanged("SelectTimeRange");
                }
            }
        }

        public SyncNeedListCollecitonView CollctionView { get; set; }

        /// <summary>
        /// AddMonths clamps to the last day of a shorter month, so stepping back one month from the
        /// 31st can land on the 30th. An unknown key leaves StartDate as it was.
        /// </summary>
        private void SetDate(string timeRange)
        {
            switch (timeRange)
            {
                case OneMonth:
                    var now1 = DateTime.Now;
                    var start1 = now1.AddMonths(-1);
                    StartDate = start1.ToString("yyyyMMdd");
                    break;
                case ThreeMonth:
                    var now3 = DateTime.Now;
                    var start3 = now3.AddMonths(-3);
                    StartDate = start3.ToString("yyyyMMdd");
                    break;
                case HalfAYear:
                    var now6 = DateTime.Now;
                    var start6 = now6.AddMonths(-6);
                    StartDate = start6.ToString("yyyyMMdd");
                    break;
                case OneYear:
                    var now12 = DateTime.Now;
                    var start12 = now12.AddMonths(-12);
                    StartDate = start12.ToString("yyyyMMdd");
                    break;
                default:
                    break;
            }
        }


        private string EtfSymbol { get; set; }
        private string StartDate { get; set; }
        /// <summary>
        /// Set once in the constructor, so a view kept open past midnight still queries up to the
        /// day it was opened.
        /// </summary>
        private string EndDate { get; set; }

        private ETFHisOrderItem FirstOrderItem { get; set; }

        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // The can-execute test keeps Refresh disabled while IsQuerying is true, so a
                    // second load cannot start during the first.
                    _RefreshCommand = new RelayCommand(param => { LoadHisList();}, x => !IsQuerying);
                }
                return _RefreshCommand;
            }
        }

        private bool _IsQuerying;
        public bool IsQuerying
        {
            get
            {
                return _IsQuerying;
            }
            set
            {
                UpdateProperty(ref _IsQuerying, value);
            }
        }
        
        /// <summary>
        /// The list of one ETF's daily creation/redemption cash figures, newest first, read for the
        /// last month at first. item is the day's own figures, shown on top until the day's row is
        /// in the table.
        /// </summary>
        public ETFHisDetailedListViewModel(ETFHisOrderItem item, string etfSymbol)
        {
            FirstOrderItem = item;
            EtfSymbol = etfSymbol;
            // EndDate and the synchronized collection must exist before SelectTimeRange is
            // assigned, because that assignment starts the first load.
            EndDate = DateTime.Now.ToString("yyyyMMdd");
            _SyncHisOrdersObject = new object();
            _HisOrderSource = new ObservableCollection<ETFHisOrderViewModel>();
            // The view is created over _HisOrderSource with the same lock object that guards every
            // Clear and AddRange below.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_HisOrderSource, _SyncHisOrdersObject);
            TimeRangeList = new Dictionary<string, string>
            {
                { OneMonth, ResourcesHelper.GetResource("Res_LastMonth") },
                { ThreeMonth, ThreeMonth + ResourcesHelper.GetResource("Res_Month") },
                { HalfAYear, ResourcesHelper.GetResource("Res_SixMonths") },
                { OneYear, OneMonth + ResourcesHelper.GetResource("Res_Year") },
            };
            // Assigning the range runs SetDate and LoadHisList, so this line is what triggers the
            // initial one-month query.
            SelectTimeRange = OneMonth;
        }

        /// <summary>
        /// async void: exceptions are not returned to a caller, and the method is started from the
        /// property setter and the command without being awaited.
        /// </summary>
        private async void LoadHisList()
        {
            // trade_dt is compared against yyyyMMdd strings, so StartDate and EndDate must keep
            // that format. Rows come back newest first, which the CashBalance pass below relies
            // on.
            var sqlBase = $"select s_info_windcode,trade_dt,f_info_esticash,f_info_cashdif from ChinaETFPchRedmList where trade_dt>={StartDate} and trade_dt<={EndDate} and s_info_windcode='{EtfSymbol?.Replace("'", "''")}' order by trade_dt desc";
            var paramNames = new List<string>();
            var paramValues = new List<string>();
            IsQuerying = true;
            var mgr = await ExteneralDataHelper.getFDBizManager();
                CRetVal<CATSFDData> ret = await CATSAwaitAdapter.QueryFDData(sqlBase, paramNames, paramValues, mgr);
            IsQuerying = false;
            if(ret != null && ret.nRetCode == 0)
            {
                var hisList = new List<ETFHisOrderViewModel>();
                if (ret?.retVal.TableData != null && ret.retVal.TableData.Count > 0)
                {
                    for (int i = 0; i < ret.retVal.TableData.Count; i++)
                    {
                        var newItem = new ETFHisOrderViewModel();
                        var tmpHisItem = new ETFHisOrderItem();
                        var datas = ret.retVal.TableData[i];
                        // A row with fewer than four columns still produces an item, and its empty
                        // strings leave the view-model prices at the "--" default.
                        if (datas.Count >= 4)
                        {
                            tmpHisItem.symbol = datas[0];
                            tmpHisItem.date = datas[1];
                            tmpHisItem.esticash = datas[2];
                            tmpHisItem.cashdif = datas[3];
                        }
                        ETFHisOrderUtils.CopyClientETFHisOrderItem(newItem, tmpHisItem);
                        hisList.Add(newItem);
                    }

                    // 计算 潜在现金差额
                    lock(_SyncHisOrdersObject)
                    {
                        _HisOrderSource.Clear();
                        if (FirstOrderItem != null)
                        {
                            // 过滤 队列里的 每日申赎，FirstOrderItem 如果已经 在 hisList 中出现 不单独 insert first
                            var tmpFirstOrderItem = hisList.Find(n => n.Date == DateTime.Now.ToString("yyyyMMdd"));
                            if (tmpFirstOrderItem == null)
                            {
                                // 队列里插入 每日申赎修改 时间
                                ETFHisOrderViewModel newItem = new ETFHisOrderViewModel();
                                ETFHisOrderUtils.CopyClientETFHisOrderItem(newItem, FirstOrderItem);
                                _HisOrderSource.Add(newItem);
                            }
                        }
                        // After this the list is newest first, with FirstOrderItem, if added, at
                        // index 0 ahead of the queried rows.
                        _HisOrderSource.AddRange(hisList);
                        if (_HisOrderSource.Count > 0)
                        {
                            for (int ci = 0; ci < _HisOrderSource.Count; ++ci)
                            {
                                if (ci + 1 < _HisOrderSource.Count)
                                {
                                    // Each row's CashBalance is its own Cashdif minus the next,
                                    // older row's Esticash. For example, with Cashdif 1,200.50 on
                                    // row 0 and Esticash 1,000.00 on row 1, row 0 shows 200.50.
                                    _HisOrderSource[ci].CashBalance = new UIPrice((_HisOrderSource[ci].Cashdif.Value - _HisOrderSource[ci + 1].Esticash.Value), 0, "n2");
                                }
                                else
                                {
                                    // The oldest row has no earlier day to subtract from, so it
                                    // shows the "--" placeholder.
                                    _HisOrderSource[ci].CashBalance = ETFHisOrderUtils.DefRnfValue;
                                }
                            }
                        }
                    }
                }
                else
                {
                    lock (_SyncHisOrdersObject)
                    {
                        _HisOrderSource.Clear();
                    }
                }
            }
            else
            {
                // On failure the list is emptied rather than left showing the previous range, and
                // the return code and message are logged.
                lock (_SyncHisOrdersObject)
                {
                    _HisOrderSource.Clear();
                }
                WHelper.AppendEventLog(Const.LogLevel.Error, $"Biz LoadETFHisOrder from ChinaETFPchRedmList failed:{ret?.nRetCode}_{ret?.sErrorMsg}");
            }

            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // CommandManager only re-evaluates can-execute on UI activity, so without this the
                // Refresh button can stay disabled after IsQuerying turns false.
                CommandManager.InvalidateRequerySuggested(); // must,
            });
        }
    }
}
