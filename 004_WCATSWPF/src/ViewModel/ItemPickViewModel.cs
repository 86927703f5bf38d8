/*
 * Backs a pick-list dialog. It wraps each supplied object, lets the user narrow the list with a
 * regular expression, and hands the chosen object to SelectEvent subscribers before closing.
 * Selection ends either through ConfirmCommand, using CurrentSelectedItem, or by double-clicking
 * an item, and both paths execute CloseCommand. Filtering is debounced: each FilterString change
 * stamps the time and enables a DispatcherTimer. After 300 ms without edits, the timer validates
 * the pattern, refreshes the default collection view and switches itself off. An invalid pattern
 * skips the refresh, so the view keeps its last valid result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.ViewModel
{
    public class ItemPickViewModel : CloseableViewModel
    {
        #region 事件
        /// <summary>
        /// 定义一个选中后要消费的事件
        /// </summary>
        public event Action<object> SelectEvent;
        #endregion

        #region 绑定属性
        #region Item列表
        /// <summary>
        /// 列表项集合
        /// </summary>
        public ObservableCollection<DoubleClickItemWrapper> Items { get; private set; } = new ObservableCollection<DoubleClickItemWrapper>();
        #endregion

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = ResourcesHelper.GetResource("Res_List_LieBiao");

        #region 确认命令
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        private ICommand _ConfirmCommand;

        public ICommand ConfirmCommand
        {
            get 
            {
                if (_ConfirmCommand == null)
                {
                    // Closing happens whether or not an item is selected. SelectEvent fires only
                    // when there is a selection.
                    _ConfirmCommand = new RelayCommand(param =>
                    {
                        if (CurrentSelectedItem  != null)
                        {
                            SelectEvent?.Invoke(this.CurrentSelectedItem.Item);
                        }
                        this.CloseCommand.Execute(null);
                    });
                }
                return _ConfirmCommand; 
            }
        }
        #endregion

        #region 当前选中项
        /// <summary>
        /// 当前选中项
        /// </summary>
        private DoubleClickItemWrapper _CurrentSelectedItem;
        public DoubleClickItemWrapper CurrentSelectedItem
        {
            get { return _CurrentSelectedItem; }
            set
            {
                if (_CurrentSelectedItem != value)
                {
                    _CurrentSelectedItem = value;
                    OnPropertyChanged("CurrentSelectedItem");
                }
            }
        }
        #endregion

        #region 是否显示筛选框
        /// <summary>
        /// 是否显示筛选框
        /// </summary>
        private bool _ShowFilter;
        public bool ShowFilter
        {
            get { return _ShowFilter; }
            set
            {
                if (_ShowFilter != value)
                {
                    _ShowFilter = value;
                    OnPropertyChanged("ShowFilter");
                }
            }
        }

        private string _FilterString = string.Empty;
        public string FilterString
        {
            get { return _FilterString; }
            set
            {
                if (_FilterString != value)
                {
                    _FilterString = value;
                    OnPropertyChanged("FilterString");
                    
                    // The time is stamped before the timer is enabled, so the quiet period counts
                    // from the latest edit. For example, edits at 0, 100 and 250 ms lead to a
                    // refresh on the first tick at or after 550 ms.
                    _LatestFilterTime = DateTime.Now;
                    OperateFilterTimer(true);
                }
            }
        }
        #endregion
        #endregion

        #region 筛选timer
        /// <summary>
        /// Null until the first filter edit. After that it is only enabled and disabled, never
        /// recreated.
        /// </summary>
        private DispatcherTimer? _FilterTimer;
        private DateTime _LatestFilterTime = DateTime.MinValue;
        /// <summary>
        /// 用于timer生命周期的锁
        /// </summary>
        private object _TimerLock = new object();
        #endregion
        #region 构造
        /// <param name="title">标题，为空时使用默认标题</param>

        public ItemPickViewModel(IEnumerable<object> items, string title = "")
        {
            // 构造Item
            if (items != null && items.Count() > 0)
            {
                // Each wrapper's DoubleClickEvent is subscribed before the wrapper is added. Null
                // or empty input leaves Items empty.
                items.Select(x => new DoubleClickItemWrapper(x)).ToList().ForEach(x =>
                {
                    x.DoubleClickEvent += Item_DoubleClickEvent;
                    Items.Add(x);
                });
            }
            
            // 设置标题
            if (string.IsNullOrEmpty(title) == false)
            {
                // An empty title keeps the default resource title.
                this.Title = title;
            }

            // 设置显示内容筛选器
            ICollectionView filterTarget = System.Windows.Data.CollectionViewSource.GetDefaultView(Items);
            // The predicate sits on the default view of Items, the same view UpdateFilter
            // refreshes. Items that are not wrappers are hidden, and an empty filter shows every
            // wrapper.
            filterTarget.Filter = item =>
            {
                if(item is DoubleClickItemWrapper item_DCIWrapper)
                {
                    if (string.IsNullOrEmpty(this.FilterString) == false)
                    {
                        var str = item_DCIWrapper.Item.ToString();
                        bool match_ItemToString = false;
                        try
                        {
                            // The item's ToString text is matched case-insensitively. A pattern
                            // that throws counts as no match rather than propagating from inside
                            // the view.
                            match_ItemToString = System.Text.RegularExpressions.Regex.IsMatch(str, this.FilterString, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        }
                        catch (Exception ex)
                        {
                            match_ItemToString = false;
                        }
                        return match_ItemToString;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                
            };
        }
        #endregion

        /// <summary>
        /// The sender is cast to DoubleClickItemWrapper, so this handler relies on being attached
        /// only to wrappers, as the constructor does.
        /// </summary>
        void Item_DoubleClickEvent(object sender, EventArgs e)
        {
            SelectEvent?.Invoke(((DoubleClickItemWrapper)sender).Item);
            this.CloseCommand.Execute(null);
        }

        #region 私有方法
        /// <summary>
        /// The first enabling call creates and starts the timer. Later calls only toggle IsEnabled,
        /// and a disabling call before the timer exists does nothing.
        /// </summary>
        private void OperateFilterTimer(bool bEnable)
        {
            lock (_TimerLock)
            {
                if((null == _FilterTimer)&&(bEnable))
                {
                    _FilterTimer = new DispatcherTimer();
                    // 20 ms is only the polling step. The 300 ms check in Tick is the actual
                    // debounce delay.
                    _FilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                    _FilterTimer.Tick += (sender, arg) =>
                    {
                        if ((DateTime.Now - _LatestFilterTime).TotalMilliseconds >= 300)
                        {
                            // The refresh is queued on the application dispatcher, and the timer
                            // is disabled right after queuing, before the queued work runs.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                //1.判断表达式是否合法
                                bool bCorrect = true;
                                try
                                {
                                    // The fixed input only serves to find out whether the pattern
                                    // itself throws. The match result is discarded.
                                    System.Text.RegularExpressions.Regex.IsMatch("test", FilterString, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                }
                                catch (Exception ex)
                                {
                                    bCorrect = false;
                                }
                                //表达式合法才执行筛选
                                if (bCorrect)
                                {
                                    UpdateFilter();
                                }
                            }));

                            // Stops polling until the next FilterString change enables the timer
                            // again.
                            OperateFilterTimer(false);
                        }

                    };
                    _FilterTimer.Start();
                }
                else if(null != _FilterTimer)
                {
                    _FilterTimer.IsEnabled = bEnable;
                }
            }
        }

        /// <summary>
        /// Refresh re-evaluates the filter predicate for every item.
        /// </summary>
        private void UpdateFilter()
        {
            var itemsSource = System.Windows.Data.CollectionViewSource.GetDefaultView(this.Items);
            if (itemsSource != null)
            {
                itemsSource.Refresh();
            }
        }
        #endregion
    }
}
