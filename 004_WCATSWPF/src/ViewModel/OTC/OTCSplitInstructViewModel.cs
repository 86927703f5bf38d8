/*
 * Lists the split instructions of the current account, filters them by typed symbol text and
 * drives the actions on the selected row. LoadSplitInstr fetches on the thread pool and replaces
 * the rows on the UI thread. A load counter discards the results of any load that a newer one has
 * superseded. Loads start on account change, when the tab becomes selected, and on refresh. The
 * allocate and deal-detail commands open modal dialogs backed by their own view models, while
 * execute and delete send a status change. A successful status change or allocation raises
 * OperateSuccessed, which reloads the list, and every command is disabled while IsQuerying is
 * true.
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
    /// 拆单指令查询VM
    /// </summary>
    public class OTCSplitInstructViewModel : OTCServiceBaseViewModel
    {
        #region 列表资源
        /// <summary>
        /// 显示列表
        /// </summary>
        public SyncNeedListCollecitonView SplitInstrView { get; set; }

        /// <summary>
        /// 申请单选择项
        /// </summary>
        private OTCGetSplitInstrListItemViewModel _SelectSecurItem;

        /// <summary>
        /// 申请单选择项
        /// </summary>
        public OTCGetSplitInstrListItemViewModel SelectSecurItem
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

        // 数据源
        private ObservableCollection<OTCGetSplitInstrListItemViewModel> _SplitInstrSource = new ObservableCollection<OTCGetSplitInstrListItemViewModel>();

        // 同步对象
        private static readonly object _SyncSplitInstrLock = new object();

        /// <summary>
        /// This is raised after a successful status change or a forwarded allocation success. The
        /// constructor subscribes a handler that reloads the list, so any other subscriber runs
        /// alongside that reload.
        /// </summary>
        public EventHandler OperateSuccessed;
        #endregion

        #region 查询条件

        /// <summary>
        /// These are the status values passed to OTCPutSplitStatus, which also compares against
        /// them to pick the result message to show.
        /// </summary>
        static public readonly string DeleteStatus = ("-2");    // 删除
        static public readonly string DealStatus = ("2");       // 执行

        /// <summary>
        /// 拆单
        /// </summary>
        private ICommand _AllocateCommand;
        /// <summary>
        /// 执行
        /// </summary>
        private ICommand _DealCommand;      
        /// <summary>
        /// 删除
        /// </summary>
        private ICommand _DeleteCommand;        
        /// <summary>
        /// 拆单明细
        /// </summary>
        private ICommand _CheckCommand;
        /// <summary>
        /// 刷新
        /// </summary>
        private ICommand _RefreshCommand;

        /// <summary>
        /// 是否正在查询
        /// </summary>
        private bool _IsQuerying = false;

        // 查询序号，只接受最近一次查询的结果
        private int _LoadVersion;

        // 是否在当前显示页
        private bool _IsSelected = false;

        // 筛选定时器
        private DispatcherTimer _SearchConditionFilterTimer = null;
        #endregion

        #region 构造&模板重写


        /// <summary>
        /// ConfigInstanceView takes the same lock and defers refresh again. Both nest on the same
        /// thread without blocking, and the view recomputes once after all the settings are
        /// applied.
        /// </summary>
        public OTCSplitInstructViewModel()
        {
            // 设置列表实例
            this.SplitInstrView = SyncNeedListCollecitonView.SafeCreateView(this._SplitInstrSource, _SyncSplitInstrLock);

            if (this.SplitInstrView != null)
            {
                lock (this.SplitInstrView.SyncObject)
                {
                    using (this.SplitInstrView.DeferRefresh())
                    {
                        this.ConfigInstanceView();
                    }
                }
            }

            // Every success reloads through RefreshCommand, whose action does nothing when there
            // is no current account.
            OperateSuccessed += (o, e) =>
            {
                this.RefreshCommand.Execute(null);
            };
        }



        #endregion

        #region 基类重写

        /// <summary>
        /// This is also called from the IsSelected setter when the tab becomes visible. With no
        /// account, the existing rows are left as they are.
        /// </summary>
        protected override void OnCurrentAccountChanged()
        {
            if (CurrentAccount != null)
            {
                LoadSplitInstr();
            }

        }        

        #endregion

        #region 命令&辅助函数

        /// <summary>
        /// 拆单
        /// </summary>
        public ICommand AllocateCommand
        {
            get
            {
                if (_AllocateCommand == null)
                {
                    _AllocateCommand = new RelayCommand(
                        o =>
                        {
                            // With no selected row, the command does nothing.
                            if (SelectSecurItem != null)
                            {
                                OTCGetSplitContractList(SelectSecurItem);
                            }
                        },
                        o =>
                        {
                            // The CanExecute of every command here is !IsQuerying, and
                            // LoadSplitInstr ends with InvalidateRequerySuggested so that buttons
                            // re-enable after a load.
                            return !IsQuerying;
                        });
                }

                return _AllocateCommand;
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public ICommand DealCommand
        {
            get
            {
                if (_DealCommand == null)
                {
                    _DealCommand = new RelayCommand(
                        o =>
                        {
                            if (SelectSecurItem != null)
                            {
                                // The user must confirm before the request goes out; answering no
                                // changes nothing.
                                if (!MessageBoxUtils.WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_AreYouSureYouWantToExecuteThisSplitOrder")))
                                {
                                    return;
                                }
                                OTCPutSplitStatus(SelectSecurItem, DealStatus);
                            }
                        },
                        o =>
                        {
                            return !IsQuerying;
                        });
                }

                return _DealCommand;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_DeleteCommand == null)
                {
                    _DeleteCommand = new RelayCommand(
                        o =>
                        {
                            if (SelectSecurItem != null)
                            {
                                // Delete uses the same confirm-then-send flow as execute, with the
                                // delete status value.
                                if (!MessageBoxUtils.WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_AreYouSureYouWantToDeleteThisSplitOrder")))
                                {
                                    return;
                                }
                                OTCPutSplitStatus(SelectSecurItem, DeleteStatus);
                            }
                        },
                        o =>
                        {
                            return !IsQuerying;
                        });
                }

                return _DeleteCommand;
            }
        }

        /// <summary>
        /// 成交明细
        /// </summary>
        public ICommand CheckCommand
        {
            get
            {
                if (_CheckCommand == null)
                {
                    _CheckCommand = new RelayCommand(
                        o =>
                        {
                            if (SelectSecurItem != null)
                            {
                                // This opens the deal-detail dialog for the selected instruction,
                                // which is independent of the list load.
                                OTCGetSplitDealList(SelectSecurItem);
                            }
                        },
                        o =>
                        {
                            return !IsQuerying;
                        });
                }

                return _CheckCommand;
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(
                        o =>
                        {
                            // 刷新数据
                            if (CurrentAccount != null)
                            {
                                // Refresh reloads for the current account only; with no account,
                                // the command leaves the list unchanged.
                                LoadSplitInstr();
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

        #region 界面属性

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

        /// <summary>
        /// Switching to this tab reloads the data for the current account; switching away only
        /// raises the notification.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    this.OnPropertyChanged("IsSelected");
                    if (_IsSelected)
                    {
                        OnCurrentAccountChanged();
                    }
                }
            }

            get
            {
                return _IsSelected;
            }
        }
        
        // 条件过滤条件
        private string _ConditionFilterText = string.Empty;
        // 条件过滤条件
        public string ConditionFilterText
        {
            // Each edit stamps the time and enables the filter timer instead of refreshing the
            // view here; the view is refreshed later from the timer tick.
            set
            {
                if (_ConditionFilterText != value)
                {
                    _ConditionFilterText = value;
                    this.OnPropertyChanged("ConditionFilterText");

                    // 最近一次修改时间
                    this._LatestConditionFilterTime = DateTime.Now;
                    this.OperateConditionFilterTimer(true);
                }
            }

            get
            {
                return _ConditionFilterText;
            }
        }
        #endregion

        #region 辅助函数


        // 用于筛选数据的定时器及其相关操作
        private object _TimerSearchLock = new object();
        // 最近一次输入筛选条件文字的时间
        private DateTime _LatestConditionFilterTime = DateTime.MinValue;
        // 更新数据筛选结果
        private void UpdateFilter()
        {
            if (this.SplitInstrView != null)
            {
                lock (this.SplitInstrView.SyncObject)
                {
                    this.SplitInstrView.Refresh();
                }
            }
        }

        /// <summary>
        /// The timer is created on the first enable and afterwards only toggled through IsEnabled,
        /// so each instance has one timer with one Tick handler. Calls that disable it before it
        /// exists do nothing.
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
                            // On each 20 ms tick, this compares the millisecond part of the time
                            // since the last edit with 500, or proceeds at once when the text is
                            // empty. When it proceeds, it queues one UpdateFilter and disables the
                            // timer until the next edit.
                            if ((DateTime.Now - this._LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(ConditionFilterText))
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    this.UpdateFilter();
                                }));

                                // Disabling from inside the tick goes through the else branch,
                                // because the timer already exists by then.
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

        // 配置Instance列表集合视图的显示
        private void ConfigInstanceView()
        {
            lock (this.SplitInstrView.SyncObject)
            {
                using (this.SplitInstrView.DeferRefresh())
                {
                    // 指定排序和过滤机制
                    this.SplitInstrView.IsLiveSorting = true;
                    this.SplitInstrView.IsLiveFiltering = true;
                    // Live filtering re-evaluates a row when its Symbol changes; changes to the
                    // filter text are applied only through the explicit Refresh in UpdateFilter.
                    this.SplitInstrView.LiveFilteringProperties.Add("Symbol");
                    this.SplitInstrView.Filter = (item) =>
                    {
                        OTCGetSplitInstrListItemViewModel iv = item as OTCGetSplitInstrListItemViewModel;
                        // Items of any other type are hidden.
                        return (iv != null) && this.InstanceFilter(iv);
                    };
                }
            }

        }

        // 过滤函数
        private bool InstanceFilter(OTCGetSplitInstrListItemViewModel instance)
        {
            // Blank or whitespace-only text shows every row. Otherwise the row matches by a
            // case-insensitive substring test on Symbol or SymbolName. For example, the text "ab"
            // keeps a row whose Symbol is "XABC".
            if (string.IsNullOrWhiteSpace(ConditionFilterText))
            {
                return true;
            }

            return (instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper()) || instance.SymbolName.ToUpper().Contains(ConditionFilterText.ToUpper()));
        }

        // 请求拆单状态修改
        private async void OTCPutSplitStatus(OTCGetSplitInstrListItemViewModel selectItem, string splitStatus)
        {
            // The id goes through the same IsDoubleNotNaN check as the deal-list query; a rejected
            // id returns without any message.
            string splitId = selectItem.SplitId.ToString();
            if (!splitId.IsDoubleNotNaN())
            {
                return;
            }

            // Each status change request gets a freshly generated request id.
            string requestId = OTCServiceUtils.GuidTo16String();
            // The request is awaited directly from the UI thread, and IsQuerying is left unchanged
            // while it runs.
            CRetVal<string> ret = await CATSAwaitAdapter.OTCPutSplitStatus(selectItem.AcctType, selectItem.Acct, selectItem.ContractId, requestId, splitId, splitStatus);
            // The message depends on which status was requested, and a status other than the two
            // constants gets no message. On success, OperateSuccessed triggers a reload; on
            // failure, the code and text are shown and then logged.
            if (splitStatus == DealStatus)
            {
                if (ret != null && ret.nRetCode == 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThisSplitOrderHasBeenExecuted"), ResourcesHelper.GetResource("Res_Remind"), true);
                    OperateSuccessed?.Invoke(this, new EventArgs());
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToExecuteSplitOrder"), ret.nRetCode, ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                    WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCPutSplitStatus_Deal failed:{ret.nRetCode}_{ret.sErrorMsg}");
                }
            }
            else if (splitStatus == DeleteStatus)
            {
                if (ret != null && ret.nRetCode == 0)
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ThisSplitOrderHasBeenDeleted"), ResourcesHelper.GetResource("Res_Remind"), true);
                    OperateSuccessed?.Invoke(this, new EventArgs());
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToDeleteSplitOrder"), ret.nRetCode, ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                    WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCPutSplitStatus_Delete failed:{ret.nRetCode}_{ret.sErrorMsg}");
                }
            }

        }

        //窗口拆单
        private async void OTCGetSplitContractList(OTCGetSplitInstrListItemViewModel selectItem)
        {
            // The contract list is loaded before the window is built, so the dialog opens with its
            // rows already present.
            OTCSplitContractListViewModel vm = new OTCSplitContractListViewModel(selectItem);
            await vm.OTCGetSplitContractList();
            DefaultWindow dw = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_SplitOrder"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 1000,
                Height = 500,
                Content = vm
            };

            // A successful allocation inside the dialog is forwarded as OperateSuccessed, which
            // reloads this list.
            vm.AllocateSuccessed += (o, e) =>
            {
                OperateSuccessed?.Invoke(o, e);
            };

            dw.Loaded += (o, e) =>
            {

            };

            // When the dialog's view model asks to close, the window closes itself. Until then,
            // ShowDialog blocks here and keeps the main window modal.
            vm.RequestClosing += (o, e) => dw.Close();

            dw.ShowDialog();
        }

        //窗口成交明细
        private async void OTCGetSplitDealList(OTCGetSplitInstrListItemViewModel selectItem)
        {
            // This follows the same fetch-then-show-modally pattern as the allocate dialog. No
            // success event is wired, since this dialog only displays deals.
            OTCSplitDealListViewModel vm = new OTCSplitDealListViewModel(selectItem);
            await vm.OTCGetSplitDealList();
            DefaultWindow dw = new DefaultWindow()
            {
                Title = ResourcesHelper.GetResource("Res_SplitOrderTransactionDetails"),
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                Padding = new Thickness(0, 0, 0, 0),
                Width = 1000,
                Height = 500,
                Content = vm
            };

            dw.Loaded += (o, e) =>
            {

            };

            vm.RequestClosing += (o, e) => dw.Close();

            dw.ShowDialog();
        }

        // 刷新普通申请
        private async void LoadSplitInstr()
        {
            // The busy flag is set before the first await, so commands are disabled for the whole
            // load.
            IsQuerying = true;
            CRetVal<List<OTCGetSplitInstrListItem>> ret = new CRetVal<List<OTCGetSplitInstrListItem>>();
            List<OTCGetSplitInstrListItemViewModel> SplitInstrList = new List<OTCGetSplitInstrListItemViewModel>();
            // Each call takes a new version number. For example, if load 1 is still running when a
            // refresh starts load 2, then load 1's continuation sees 1 != 2 and drops its rows,
            // and only load 2 clears IsQuerying.
            int version = ++_LoadVersion;
            await Task.Run(async () =>
            {
                // CurrentAccount is read inside the background task, so the account used is
                // whichever one is current when the task runs.
                ret = await CATSAwaitAdapter.OTCGetSplitInstrList(CurrentAccount.AcctType, CurrentAccount.Account);
                if (ret?.nRetCode == 0)
                {
                    if(ret?.retVal != null)
                    {
                        foreach (var t in ret.retVal)
                        {
                            if (t != null)
                            {
                                OTCGetSplitInstrListItemViewModel oItem = new OTCGetSplitInstrListItemViewModel();
                                OTCServiceUtils.CopyOTCGetSplitInstrList(oItem, t);
                                SplitInstrList.Add(oItem);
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
                        // A superseded load neither changes the list nor logs anything.
                        return;
                    }
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal != null)
                        {
                            lock (_SyncSplitInstrLock)
                            {
                                _SplitInstrSource.Clear();
                                _SplitInstrSource.AddRange(SplitInstrList);
                            }
                            return;
                        }
                    }
                    // A non-zero code or a null result empties the list before the failure is
                    // logged.
                    lock (_SyncSplitInstrLock)
                    {
                        _SplitInstrSource.Clear();
                    }
                    WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCSplitInstructViewModel OTCGetSplitInstrList failed:{ret.nRetCode}_{ret.sErrorMsg}");
                    
                });
            });

            // Only the latest load clears the busy flag, but every load makes WPF re-query
            // CanExecute.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() => { if (version == _LoadVersion) { IsQuerying = false; } CommandManager.InvalidateRequerySuggested(); }));
        }
        #endregion
    }
}
