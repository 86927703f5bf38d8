/*
 * A grid of quota locate entries for the current account, with a debounced symbol filter. LoadData
 * fetches the entries on a thread-pool thread and builds item view models. It then replaces the
 * source contents on the UI thread, under the lock shared with the collection view. A version
 * counter discards the results of loads that a newer load has superseded. Each edit to the filter
 * text records a timestamp and starts a 20 ms DispatcherTimer. The timer refreshes the view and
 * then disables itself.
 */
using WCATSWPF.Helper;
using WCATSWPF.CATSAdapter;
using System.Windows;
using System.Windows.Input;
using CATSBizManager_CSharp;
using System.Windows.Threading;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.OTC;

public class OTCQuotaLocateInquiryViewModel : OTCServiceBaseViewModel
{
    /// <summary>
    /// This lock is static, so every instance of this view model takes the same lock when it
    /// changes its own source.
    /// </summary>
    private static readonly object _SyncQuotaLocateInquiryLock = new();
    private ObservableCollectionPlus<OTCGetQuotaLocateListItemViewModel> _QuotaLocateInquirySource = new();
    /// <summary>
    /// 查询序号，只接受最近一次查询的结果
    /// </summary>
    private int _LoadVersion;
    public SyncNeedListCollecitonView QuotaLocateInquiryView { get; set; }

    private OTCGetQuotaLocateListItemViewModel? _SelectSecurItem;
    public OTCGetQuotaLocateListItemViewModel? SelectSecurItem
    {
        get { return _SelectSecurItem; }
        set
        {
            UpdateProperty(ref _SelectSecurItem, value, nameof(SelectSecurItem));
        }
    }

    public OTCQuotaLocateInquiryViewModel()
    {
        QuotaLocateInquiryView = SyncNeedListCollecitonView.SafeCreateView(_QuotaLocateInquirySource, _SyncQuotaLocateInquiryLock);
        // ConfigInstanceView takes this same SyncObject lock again. Monitor locks are reentrant,
        // so this nesting on the same thread does not deadlock.
        if (QuotaLocateInquiryView is not null)
        {
            lock (QuotaLocateInquiryView.SyncObject)
            {
                using (QuotaLocateInquiryView.DeferRefresh())
                {
                    ConfigInstanceView();
                }
            }
        }
    }
    /// <summary>
    /// A null account does not trigger a reload, so the rows from the previous account stay in the
    /// grid.
    /// </summary>
    protected override void OnCurrentAccountChanged()
    {
        if (this.CurrentAccount != null)
        {
            LoadData();
        }
    }
    private ICommand? _RefreshCommand;
    public ICommand? RefreshCommand
    {
        get
        {
            if (_RefreshCommand == null)
            {
                _RefreshCommand = new RelayCommand(o =>
                {
                    if (this.CurrentAccount != null)
                    {
                        LoadData();
                    }
                }, o =>
                {
                    // Refresh is disabled while a load is pending. An account change calls
                    // LoadData directly and skips this check.
                    return IsQuerying == false;
                });
            }

            return _RefreshCommand;
        }
    }

    private bool _IsQuerying = false;
    public bool IsQuerying
    {
        get
        {
            return _IsQuerying;
        }
        set
        {
            UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
        }
    }

    private async void LoadData()
    {
        IsQuerying = true;

        CRetVal<List<OTCGetQuotaLocateListItem>?>? Ret = new CRetVal<List<OTCGetQuotaLocateListItem>?>();
        List<OTCGetQuotaLocateListItemViewModel> Source = new List<OTCGetQuotaLocateListItemViewModel>();
        // Each load takes the next version. For example, if loads 1 and 2 overlap, load 1's
        // continuation sees _LoadVersion equal to 2 and returns without touching the rows or
        // IsQuerying.
        int version = ++_LoadVersion;
        await Task.Run(async () =>
        {
            Ret = await CATSAwaitAdapter.OTCGetQuotaLocateList(this.CurrentAccount.AcctType, this.CurrentAccount.Account, "", "", "");

            IsQuerying = false;
            if (Ret?.nRetCode == 0)
            {
                if (Ret?.retVal is not null)
                {
                    foreach (OTCGetQuotaLocateListItem _OTCGetQuotaLocateListItem in Ret.retVal)
                    {
                        if (_OTCGetQuotaLocateListItem is not null)
                        {
                            OTCGetQuotaLocateListItemViewModel _OTCGetQuotaLocateListItemViewModel = new();
                            OTCServiceUtils.CopyOTCGetQuotaLocateList(_OTCGetQuotaLocateListItemViewModel, _OTCGetQuotaLocateListItem);
                            Source.Add(_OTCGetQuotaLocateListItemViewModel);
                        }
                    }
                }
            }
        }).ContinueWith(x =>
        {
            // Invoke runs on the UI thread, so the version check and the changes to the collection
            // are serialized with other UI work.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (version != _LoadVersion)
                {
                    return;
                }
                IsQuerying = false;
                if (Ret?.nRetCode == 0 && Ret?.retVal is not null)
                {
                    lock (_SyncQuotaLocateInquiryLock)
                    {
                        // Clear and AddRange run inside one lock, so a reader that holds the lock
                        // sees either the whole old list or the whole new list.
                        _QuotaLocateInquirySource.Clear();
                        _QuotaLocateInquirySource.AddRange(Source);
                    }
                }
                else
                {
                    lock (_SyncQuotaLocateInquiryLock)
                    {
                        // On failure the grid is emptied, so it does not keep showing rows from an
                        // earlier query.
                        _QuotaLocateInquirySource.Clear();
                    }
                    WHelper.AppendEventLog(Const.LogLevel.Debug, $"Biz {nameof(OTCQuotaLocateInquiryViewModel)} OTCGetQuotaLocateList failed:{Ret.nRetCode}_{Ret.sErrorMsg}");
                }
            });
        });

        // This prompts WPF to re-evaluate CanExecute, which re-enables Refresh now that IsQuerying
        // is false.
        await Application.Current.Dispatcher.BeginInvoke(() =>
        {
            CommandManager.InvalidateRequerySuggested();
        });
    }

    private void ConfigInstanceView()
    {
        lock (QuotaLocateInquiryView.SyncObject)
        {
            using (QuotaLocateInquiryView.DeferRefresh())
            {
                QuotaLocateInquiryView.IsLiveSorting = true;
                QuotaLocateInquiryView.IsLiveFiltering = true;
                // Live filtering on Symbol re-applies the filter when an item's Symbol changes,
                // without a full Refresh. Objects that are not item view models are always
                // filtered out.
                QuotaLocateInquiryView.LiveFilteringProperties.Add(nameof(OTCGetQuotaLocateListItemViewModel.Symbol));

                QuotaLocateInquiryView.Filter = item =>
                {
                    if (item is OTCGetQuotaLocateListItemViewModel instance)
                    {
                        return InstanceFilter(instance);
                    }

                    return false;
                };
            }
        }
    }

    private DispatcherTimer? _SearchConditionFilterTimer;

    /// <summary>
    /// 处理查询输入引起的定时器
    /// </summary>
    /// <param name="bEnable">false:停止, true: 启动</param>
    private void OperateConditionFilterTimer(bool bEnable)
    {
        lock (_TimerSearchLock)
        {
            if (_SearchConditionFilterTimer is null)
            {
                if (bEnable)
                {
                    _SearchConditionFilterTimer = new DispatcherTimer();
                    // The timer polls every 20 ms until its condition holds.
                    _SearchConditionFilterTimer.Interval = TimeSpan.FromMilliseconds(20);
                    _SearchConditionFilterTimer.Tick += (sender, arg) =>
                    {
                        // This compares the Milliseconds component of the time since the last edit
                        // against 500. An empty filter refreshes immediately.
                        if ((DateTime.Now - _LatestConditionFilterTime).Milliseconds >= 500 || string.IsNullOrEmpty(ConditionFilterText))
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                this.UpdateFilter();
                            });
                            // The timer is only disabled here, through the else branch, and is not
                            // recreated. The next edit re-enables the same timer, and its Tick
                            // handler is attached only once.
                            this.OperateConditionFilterTimer(false);
                        }
                    };
                    _SearchConditionFilterTimer.Start();
                }
            }
            else
            {
                _SearchConditionFilterTimer.IsEnabled = bEnable;
            }
        }
    }

    private DateTime _LatestConditionFilterTime = DateTime.MinValue;
    /// <summary>
    /// 查询定时器锁,多线程下防止重入
    /// </summary>
    private object _TimerSearchLock = new();

    /// <summary>
    /// The match is a case-insensitive substring match on Symbol. For example, "ab" matches "XAB1",
    /// and blank text shows every row.
    /// </summary>
    private bool InstanceFilter(OTCGetQuotaLocateListItemViewModel instance)
    {
        if (string.IsNullOrWhiteSpace(ConditionFilterText))
        {
            return true;
        }
        return instance.Symbol.ToUpper().Contains(ConditionFilterText.ToUpper());
    }

    private string _ConditionFilterText = string.Empty;
    public string ConditionFilterText
    {
        get
        {
            return _ConditionFilterText;
        }
        set
        {
            if (_ConditionFilterText != value)
            {
                _ConditionFilterText = value;
                OnPropertyChanged("ConditionFilterText");
                // Every change resets the timestamp, so the polling condition is measured from the
                // most recent keystroke.
                _LatestConditionFilterTime = DateTime.Now;
                OperateConditionFilterTimer(true);
            }
        }
    }

    private void UpdateFilter()
    {
        if (QuotaLocateInquiryView is not null)
        {
            lock (QuotaLocateInquiryView.SyncObject)
            {
                // Refresh runs the filter again on every item, under the view's lock.
                QuotaLocateInquiryView.Refresh();
            }
        }
    }
}
