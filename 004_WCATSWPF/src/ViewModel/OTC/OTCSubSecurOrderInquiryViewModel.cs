/*
 * Lists the quota orders that OTCGetQuotaOrderList returns for the current account, with a symbol
 * text filter and an order status filter. LoadSubSecurOrderInquiry fetches on the thread pool and
 * replaces the rows on the UI thread, and a version counter discards results from superseded
 * loads. A change to either filter stamps a time and enables one shared dispatcher timer, whose
 * tick refreshes the view. The view's Filter delegate then applies InstanceFilter to each row. An
 * account change empties the list at once before reloading.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WCATSWPF;
using System.Windows.Input;
using System.Threading.Tasks;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;
using WCATSWPF.CATSAdapter;
using System.Windows;
using MessageBoxUtils;
using System.Windows.Threading;

namespace WCATSWPF.ViewModel.OTC
{
    /// <summary>
    /// 成分券申请查询VM
    /// </summary>
    public class OTCSubSecurOrderInquiryViewModel : OTCServiceBaseViewModel
    {
        #region 列表资源
        /// <summary>
        /// 显示列表
        /// </summary>
        public SyncNeedListCollecitonView SubSecurOrderInquiryView { get; set; }
        #endregion

        /// <summary>
        /// This is the row source behind SubSecurOrderInquiryView. Loads replace its contents under
        /// the static lock, which every instance of the class shares.
        /// </summary>
        private ObservableCollection<OTCGetQuotaOrderListItemViewModel> _SubSecurOrderInquirySource = new ObservableCollection<OTCGetQuotaOrderListItemViewModel>();

        // 同步对象
        private static readonly object _SyncSubSecurOrderInquiryLock = new object();

        #region 查询条件

        /// <summary>
        /// 刷新
        /// </summary>
        private ICommand _RefreshCommand;

        /// <summary>
        /// 是否正在查询
        /// </summary>
        private bool _IsQuerying = false;

        /// <summary>
        /// 查询序号，只接受最近一次查询的结果
        /// </summary>
        private int _LoadVersion;
        #endregion

        /// <summary>
        /// 筛选定时器
        /// </summary>
        private DispatcherTimer _SearchConditionFilterTimer = null;

        /// <summary>
        /// These are the status choices exposed through OrderStatusList, built once per instance
        /// from a fixed set of codes. The backing field is public, so it can also be replaced
        /// without a change notification.
        /// </summary>
        public Dictionary<string, string> _OrderStatusList = OTCServiceUtils.EApllyOrderStatus.FilteApllyOrderStatusDic(true, new string[] { "0", "1", "2", "3", "4", "5" });

        #region 构造&模板重写

        /// <summary>
        /// 申请单选择项
        /// </summary>
        private OTCGetQuotaOrderListItemViewModel _SelectSecurItem;

        /// <summary>
        /// 申请单选择项
        /// </summary>
        public OTCGetQuotaOrderListItemViewModel SelectSecurItem
        {
            get
            {
                return _SelectSecurItem;
            }

            set
            {
                UpdateProperty(ref _SelectSecurItem, value, nameof(SelectSecurItem));
            }
        }

        /// <summary>
        /// The view is configured under its lock and inside DeferRefresh, so filtering is in place
        /// before the first refresh.
        /// </summary>
        public OTCSubSecurOrderInquiryViewModel()
        {
            // 设置列表实例
            this.SubSecurOrderInquiryView = SyncNeedListCollecitonView.SafeCreateView(this._SubSecurOrderInquirySource, _SyncSubSecurOrderInquiryLock);

            if (this.SubSecurOrderInquiryView != null)
            {
                lock (this.SubSecurOrderInquiryView.SyncObject)
                {
                    using (this.SubSecurOrderInquiryView.DeferRefresh())
                    {
                        this.ConfigInstanceView();
                    }
                }
            }
        }
        #endregion

        #region 基类重写


        protected override void OnCurrentAccountChanged()
        {
            // Old rows are dropped at once, so the previous account's orders are not shown while
            // the new load runs; with no account, the list stays empty.
            this._SubSecurOrderInquirySource.Clear();
            if (CurrentAccount != null)
            {
                LoadSubSecurOrderInquiry();
            }
        }


        #endregion

        #region 命令&辅助函数

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    // Refresh does nothing without an account, and it is disabled while IsQuerying
                    // is true.
                    _RefreshCommand = new RelayCommand(
                        o =>
                        {
                            if (CurrentAccount != null)
                            {
                                LoadSubSecurOrderInquiry();
                            }
                        },
                        o =>
                        {
                            return !IsQuerying;
                        });
                }

                return _RefreshCommand;
            }
        }

        #endregion

        /// <summary>
        /// 是否正在查询
        /// </summary>
        public bool IsQuerying
        {
            set
            {
                UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
            }

            get
            {
                return _IsQuerying;
            }
        }

        public Dictionary<string, string> OrderStatusList
        {
            set
            {
                UpdateProperty(ref _OrderStatusList, value, nameof(OrderStatusList));
            }
            get
            {
                return this._OrderStatusList;
            }
        }

        // 配置Instance列表集合视图的显示
        private void ConfigInstanceView()
        {
            lock (this.SubSecurOrderInquiryView.SyncObject)
            {
                using (this.SubSecurOrderInquiryView.DeferRefresh())
                {
                    // 指定排序和过滤机制
                    this.SubSecurOrderInquiryView.IsLiveSorting = true;
                    this.SubSecurOrderInquiryView.IsLiveFiltering = true;
                    // Live filtering reacts to Symbol changes on rows. Filter text and status
                    // changes take effect only through the explicit Refresh in UpdateFilter.
                    this.SubSecurOrderInquiryView.LiveFilteringProperties.Add("Symbol");
                    this.SubSecurOrderInquiryView.Filter = (item) =>
                    {
                        OTCGetQuotaOrderListItemViewModel iv = item as OTCGetQuotaOrderListItemViewModel;
                        return (iv != null) && this.InstanceFilter(iv);
                    };
                }
            }
        }

        #region 过滤相关函数

        /// <summary>
        /// 条件过滤条件
        /// </summary>
        private string _ConditionFilterText = string.Empty;

        /// <summary>
        /// 条件过滤条件
        /// </summary>
        public string ConditionFilterText
        {
            set
            {
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;
                    this.OnPropertyChanged("ConditionFilterText");

                    // 最近一次修改时间
                    this._LatestConditionFilterTime = DateTime.Now;
                    // The view is not refreshed here; the timer tick queues the refresh.
                    this.OperateConditionFilterTimer(true);
                }
            }

            get
            {
                return _ConditionFilterText;
            }
        }


        // 用于筛选数据的定时器及其相关操作
        private object _TimerSearchLock = new object();
        // 最近一次输入筛选条件文字的时间
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        // 更新数据筛选结果
        private void UpdateFilter()
        {
            if (this.SubSecurOrderInquiryView != null)
            {
                lock (this.SubSecurOrderInquiryView.SyncObject)
                {
                    this.SubSecurOrderInquiryView.Refresh();
                }
            }
        }

        /// <summary>
        /// This timer is created on first use and only toggled afterwards. ConditionFilterText and
        /// SelectOrderStatus both use it, so a burst of edits to either filter ends in one refresh.
        /// </summary>
        private void OperateConditionFilterTimer(bool bEnable)
        {
            lock (this._TimerSearchLock)
            {
                if (this._SearchConditionFilterTimer == null)
                {
                    if (bEnable)
                    {
                        this._SearchConditionFilterTimer = new DispatcherTimer();
                        this._SearchConditionFilterTimer.Interval = TimeSpan.FromMilliseconds(20);

                        this._SearchConditionFilterTimer.Tick += (sender, arg) =>
                        {
                            // The tick proceeds when the millisecond part of the time since the
                            // last edit reaches 500 or the text is empty. It then queues one
                            // refresh and disables itself.
                            if ((DateTime.Now - this._LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(ConditionFilterText))
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.UpdateFilter();
                                }));

                                OperateConditionFilterTimer(false);
                            }
                        };

                        this._SearchConditionFilterTimer.Start();
                    }
                }
                else
                {
                    this._SearchConditionFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        // 过滤函数
        private bool InstanceFilter(OTCGetQuotaOrderListItemViewModel instance)
        {
            // With no text and no status, every row passes. Otherwise, the row must contain the
            // text in Symbol or SymbolShortName, case-insensitive, and then pass the status test.
            // Empty text matches any row here.
            if (string.IsNullOrWhiteSpace(ConditionFilterText) && string.IsNullOrWhiteSpace(SelectOrderStatus))
            {
                return true;
            }

            if (instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper()) || instance.SymbolShortName.ToUpper().Contains(ConditionFilterText.ToUpper()))
            {
                if (string.IsNullOrEmpty(SelectOrderStatus))
                {
                    // When no status is chosen, any status passes, because every string contains
                    // the empty string.
                    return instance.OrderStatus.ToUpper().Contains("");
                }
                else
                {
                    // A chosen status must equal the upper-cased OrderStatus exactly. For example,
                    // status "2" with empty text keeps only rows whose OrderStatus is "2".
                    return instance.OrderStatus.ToUpper().Equals(SelectOrderStatus);
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 选择的申请状态列表
        /// </summary>
        private string _SelectOrderStatus;

        /// <summary>
        /// 选择的申请状态列表
        /// </summary>
        public string SelectOrderStatus
        {
            get
            {
                return _SelectOrderStatus;
            }

            set
            {
                if (_SelectOrderStatus != value)
                {
                    _SelectOrderStatus = value;
                    this.OnPropertyChanged("SelectOrderStatus");

                    // Status changes reuse the text filter's timestamp and timer, so both filters
                    // are applied by the same delayed Refresh.
                    this._LatestConditionFilterTime = DateTime.Now;
                    this.OperateConditionFilterTimer(true);
                }

            }
        }

        // 刷新成分券申请
        private async void LoadSubSecurOrderInquiry()
        {
            IsQuerying = true;
            CRetVal<List<OTCGetQuotaOrderListItem>> ret = new CRetVal<List<OTCGetQuotaOrderListItem>>();
            List<OTCGetQuotaOrderListItemViewModel> SubSecurOrder = new List<OTCGetQuotaOrderListItemViewModel>();
            // This uses the same version guard as the split-instruction list: only the most recent
            // load may change the rows or clear IsQuerying in its continuation.
            int version = ++_LoadVersion;
            await Task.Run(async () =>
            {
                ret = await CATSAwaitAdapter.OTCGetQuotaOrderList(CurrentAccount.AcctType, CurrentAccount.Account);
                IsQuerying=false;
                if(ret?.nRetCode == 0)
                {
                    if (ret?.retVal != null)
                    {
                        foreach (var t in ret.retVal)
                        {
                            if (t != null)
                            {
                                OTCGetQuotaOrderListItemViewModel oItem = new OTCGetQuotaOrderListItemViewModel();
                                OTCServiceUtils.CopyOTCGetQuotaOrderList(oItem, t);
                                SubSecurOrder.Add(oItem);
                            }
                        }
                    }
                }
            }).ContinueWith(x =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (version != _LoadVersion)
                    {
                        return;
                    }
                    // The busy flag is cleared here on the UI thread, and only for the latest
                    // load.
                    IsQuerying = false;
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncSubSecurOrderInquiryLock)
                            {
                                _SubSecurOrderInquirySource.Clear();
                                _SubSecurOrderInquirySource.AddRange(SubSecurOrder);
                            }
                            return;
                        }
                    }
                    // A non-zero code or a null result empties the list, then logs the code and
                    // message.
                    lock (_SyncSubSecurOrderInquiryLock)
                    {
                        _SubSecurOrderInquirySource.Clear();
                    }
                    WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCSubSecurOrderInquiryViewModel OTCGetQuotaOrderList failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    
                });
            });
         

            // This only makes WPF re-query CanExecute, because the busy flag was already handled
            // in the continuation.
            await Application.Current.Dispatcher.BeginInvoke(new Action( () => { CommandManager.InvalidateRequerySuggested(); }));
        }
    }
}
