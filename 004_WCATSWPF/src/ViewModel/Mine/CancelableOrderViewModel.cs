/*
 * Lists the orders that can still be cancelled, narrowed by order source, symbol substring and
 * exact fund account; completed orders are always excluded. FilterEx is handed to
 * OrderUpdateCollectionViewModel as its predicate, and RefreshView re-applies it. A source change
 * refreshes through the UI dispatcher right away. Edits to the symbol and account filters are
 * debounced by DispatcherTimers that poll every 20 ms and refresh once the edit has settled or the
 * input looks complete. After each refresh, and once after construction, EditCommand is run with
 * "0" on the selection manager, and selection-count changes make WPF re-query command
 * availability.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;

namespace WCATSWPF.ViewModel.Mine
{
    /// <summary>
    /// 可撤委托ViewModel
    /// </summary>
    public class CancelableOrderViewModel : CloseableViewModel
    {
        #region 属性

        /// <summary>
        /// 委托来源
        /// </summary>
        #region SourceList
        private string[] _SourceList;
        /// <summary>
        /// Filled once in the constructor with the source keys; the private setter keeps the list
        /// fixed from outside.
        /// </summary>
        public string[] SourceList
        {
            get { return this._SourceList; }
            private set
            {
                if (this._SourceList != value)
                {
                    this._SourceList = value;
                    this.OnPropertyChanged("SourceList");
                }
            }
        }
        #endregion

        #region SelectedSource
        private string _SelectedSource;
        public string SelectedSource
        {
            get { return this._SelectedSource; }
            set
            {
                if (this._SelectedSource != value)
                {
                    this._SelectedSource = value;
                    this.OnPropertyChanged("SelectedSource");
                    // Assigning null stores and notifies, but does not refresh and leaves
                    // LastSelectedSource unchanged.
                    if (value != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            this.RefreshView();

                        });

                        // Recorded right away, before the queued refresh runs.
                        this.LastSelectedSource = value;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 上一次选择的委托来源; 子项[全部委托类型]需要保存最近使用的委托来源方便查询
        /// </summary>
        #region LastSelectedSource
        private string _LastSelectedSource;
        public string LastSelectedSource
        {
            get { return this._LastSelectedSource; }
            set
            {
                if (this._LastSelectedSource != value)
                {
                    this._LastSelectedSource = value;
                    this.OnPropertyChanged("LastSelectedSource");
                }
            }
        }
        #endregion

        /// <summary>
        /// 证券代码
        /// </summary>
        #region SymbolFilter
        private string _SymbolFilter;
        public string SymbolFilter
        {
            get { return this._SymbolFilter; }
            set
            {
                if (this._SymbolFilter != value)
                {
                    this._SymbolFilter = value;
                    this.OnPropertyChanged("SymbolFilter");
                    // The time stamp is written before the timer is enabled, so the first tick
                    // measures from this edit.
                    this._LatestSymbolFilterTime = DateTime.Now;
                    this.OperateSymbolFilterTimer(true);
                }
            }
        }
        #endregion
        /// <summary>
        /// Time of the most recent symbol edit; it stays at MinValue until the first edit.
        /// </summary>
        private DateTime _LatestSymbolFilterTime = DateTime.MinValue;
        /// <summary>
        /// Guards creating and toggling the symbol timer.
        /// </summary>
        private object _TimerLock = new object();

        /// <summary>
        /// 资金账户
        /// </summary>
        #region FundAccountFilter
        private string _FundAccountFilter;
        public string FundAccountFilter
        {
            get { return this._FundAccountFilter; }
            set
            {
                if (this._FundAccountFilter != value)
                {
                    this._FundAccountFilter = value;
                    this.OnPropertyChanged("FundAccountFilter");
                    this._LatestFundAccountFilterTime = DateTime.Now;
                    // Same debounce pattern as the symbol filter, with its own time stamp, lock
                    // and timer.
                    this.OperateFundAccountFilterTimer(true);
                }
            }
        }
        #endregion
        private DateTime _LatestFundAccountFilterTime = DateTime.MinValue;
        private object _FundAccountTimerLock = new object();

        #endregion

        #region 私有属性
        /// <summary>
        /// Both timers are created on the first edit and then reused by switching IsEnabled.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _SymbolFilterTimer;
        private System.Windows.Threading.DispatcherTimer _FundAccountFilterTime;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public CancelableOrderViewModel()
        {
            this.SourceList = CancelableOrderViewModel.GetSourceList();

            // FilterEx is passed as the row predicate, so every refresh re-evaluates all four
            // conditions for each order.
            this.CancelableTradeOrderList = new OrderUpdateCollectionViewModel(this.FilterEx);

            this.CancelableTradeOrderList.SelectionManager.PropertyChanged += this.SelectionManager_PropertyChanged;

            // Queued on the constructing thread's dispatcher, so the initial EditCommand runs
            // after the constructor has returned.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(() =>
            {
                this.CancelableTradeOrderList.SelectionManager.EditCommand.Execute("0");
            });
        }
        #endregion

        #region 公共方法
        private void RefreshView() //为确保Grid数据与BCore实时同步, 仅用来代替CancelableOrderList.Refresh()
        {
            // Refreshes first, then queues EditCommand, so the command sees the refreshed rows.
            this.CancelableTradeOrderList.RefreshView();
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(() =>
            {
                this.CancelableTradeOrderList.SelectionManager.EditCommand.Execute("0");
            });
        }

        private void OperateSymbolFilterTimer(bool bEnable) //如果你需要等待几秒钟后发生什么事情，你可以使用一个DispatcherTimer
        {
            lock(this._TimerLock)
            {
                // The first call with true creates and starts the timer. A call with false before
                // that does nothing, and later calls only turn the existing timer on or off.
                if(this._SymbolFilterTimer == null)
                {
                    if(bEnable)
                    {
                        this._SymbolFilterTimer = new DispatcherTimer();
                        this._SymbolFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                        this._SymbolFilterTimer.Tick += (sender, arg) =>
                        {
                            // && binds tighter than ||: the timer fires when the Milliseconds part
                            // of the time since the last edit reaches 300, or when the filter is
                            // exactly 6 characters. Example: typing "600519" refreshes on the next
                            // 20 ms tick without waiting.
                            if((DateTime.Now-this._LatestSymbolFilterTime).Milliseconds >= 300 ||
                                !string.IsNullOrEmpty(this.SymbolFilter) && this.SymbolFilter.Length == 6) //符合代码最小长度: 界面直接回车代码
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    this.RefreshView();

                                });
                                
                                // Turns the timer off after queuing the refresh, so it stops
                                // polling until the next edit enables it again.
                                this.OperateSymbolFilterTimer(false);
                            }
                        };
                        this._SymbolFilterTimer.Start();
                    }
                }
                else
                {
                    this._SymbolFilterTimer.IsEnabled = bEnable;
                }
            }
        }

        private void OperateFundAccountFilterTimer(bool bEnable) //如果你需要等待几秒钟后发生什么事情，你可以使用一个DispatcherTimer
        {
            lock(this._FundAccountTimerLock)
            {
                if(this._FundAccountFilterTime == null)
                {
                    if(bEnable)
                    {
                        this._FundAccountFilterTime = new DispatcherTimer();
                        this._FundAccountFilterTime.Interval = TimeSpan.FromMilliseconds(20);
                        this._FundAccountFilterTime.Tick += (sender, arg) =>
                        {
                            // An empty account filter fires at once, so clearing the box restores
                            // all accounts on the next tick.
                            if((DateTime.Now-this._LatestFundAccountFilterTime).Milliseconds >= 300 ||
                                string.IsNullOrEmpty(this.FundAccountFilter)) //任意长度: 界面直接回车账号
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    this.RefreshView();

                                });
                                
                                // Stops the account timer until the next edit.
                                this.OperateFundAccountFilterTimer(false);
                            }
                        };
                        this._FundAccountFilterTime.Start();
                    }
                }
                else
                {
                    this._FundAccountFilterTime.IsEnabled = bEnable;
                }
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// [股票类型| 期权类型 | 全部] 单执行查询的[过滤数据]
        /// </summary>
        protected bool SymbolSearchFilter(string symbol)
        {

                // An empty filter passes everything; otherwise string.Contains does an ordinal,
                // case-sensitive substring match, so "600" matches "600519".
                return string.IsNullOrEmpty(this.SymbolFilter) || symbol.Contains(this.SymbolFilter);

        }
        /// <summary>
        /// 兼容FundAccountFilter的CollectionView
        /// </summary>
        protected bool FundAccountSearchFilter(string acct)
        {
            // Unlike the symbol filter, this needs the whole account to match exactly.
            return string.IsNullOrEmpty(this.FundAccountFilter) || acct == this.FundAccountFilter;
        }
        /// <summary>
        /// Compares the source against the key strings by value. A null or unrecognized source
        /// falls to the last branch and passes everything. The normal source also accepts the
        /// corrType "UNKNOWN", and the DTrade source matches exactly two adapter algorithm IDs.
        /// </summary>
        public static bool OrderTypeFilter(string selectedSource, string corrType)
        {
            if (selectedSource == CancelableOrderViewModel._Source_All)
            {
                return true;
            }
            else if (selectedSource == CancelableOrderViewModel._Source_Algo)
            {
                return WHelper.IsAlgoOrder(corrType);
            }
            else if (selectedSource == CancelableOrderViewModel._Source_Normal)
            {
                return WHelper.IsOnlineOrder(corrType) || corrType == "UNKNOWN";
            }
            else if (selectedSource == CancelableOrderViewModel._Source_ClientStrategy)
            {
                return WHelper.IsClientStrategyOrder(corrType);
            }
            else if (selectedSource == CancelableOrderViewModel._Source_DTrade)
            {
                return corrType == CATSGYT0Adapter.GYT0_AlgoID || corrType == CATSTTradeAdapter.TTrade_AlgoID;
            }
            else
            {
                return true;
            }
        }
        private bool FilterEx(OrderUpdateViewModel order)
        {
            // An order shows only when it passes the source, symbol and account filters and its
            // status is not completed.
            return CancelableOrderViewModel.OrderTypeFilter(this.SelectedSource, order.CorrType) && this.SymbolSearchFilter(order.Symbol) && this.FundAccountSearchFilter(order.Acct)
                && !WHelper.OrderIsCompleted(order.Status);
        }

        private void SelectionManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof gives "SelectedCount"; InvalidateRequerySuggested makes WPF call CanExecute
            // again on commands that depend on the selection.
            if(e.PropertyName == nameof(CancelableTradeOrderList.SelectionManager.SelectedCount))
            {
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        #region 委托来源列表TOption
        /// <summary>
        /// These are resource key strings, and OrderTypeFilter compares against them by value.
        /// </summary>
        public static string _Source_All { get; } = "Res_AllOrdersType"; //全部委托列表
        public static string _Source_Algo { get; } = "Res_AlgoOrder";  //AlgoOrder列表(与交易界面[算法交易]的显示一致)
        public static string _Source_Normal { get; } = "Res_NormalOrder"; //普通委托列表(OnStatus) ---- 包含高级委托
        public static string _Source_ClientStrategy { get; } = "Res_StrategyList"; //策略委托列表(交易界面[策略交易])
        public static string _Source_DTrade { get; } = "Res_IntradayAlgo"; //券商策略(与交易界面[当日算法]的显示一致)

        /// <summary>
        /// 默认项: [全部委托列表]
        /// </summary>
        public static string[] GetSourceList()
        {
            // _Source_All comes first in the list.
            return new string[] { CancelableOrderViewModel._Source_All, CancelableOrderViewModel._Source_Algo, CancelableOrderViewModel._Source_Normal, 
                CancelableOrderViewModel._Source_ClientStrategy, CancelableOrderViewModel._Source_DTrade };
        }
        #endregion
        #endregion

        #region QrderUpdateViewModel
        private OrderUpdateCollectionViewModel _CancelableTradeOrderList;
        public OrderUpdateCollectionViewModel CancelableTradeOrderList
        {
            get { return this._CancelableTradeOrderList; }
            set
            {
                if (this._CancelableTradeOrderList != value)
                {
                    this._CancelableTradeOrderList = value;
                    this.OnPropertyChanged("CancelableTradeOrderList");
                }
            }
        }
        #endregion
    }
}
