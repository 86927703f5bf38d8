/*
 * Loads the margin agreement applications for one account into an observable collection and shows
 * them through a lock-synchronized collection view, whose filter can hide entries not in status
 * "1". Setting Account starts a query, and toggling the status filter schedules a view refresh.
 * The selection count drives IsCancelEnabled. Three commands ask the user to confirm, then pass
 * allot numbers to CancelApply. CancelApply sends cancellations one at a time, reports any
 * failures together and then queries again, so the grid shows the updated statuses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.View;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class EntrustViewModel:BaseViewModel
    {
        /// <summary>
        /// Row the view binds as current; LeftDoubleClickCommand reads its AllotNo to cancel that
        /// single entry.
        /// </summary>
        private AgreeMarginRspViewModel _SelectedObj;
        public AgreeMarginRspViewModel SelectedObj
        {
            get => _SelectedObj;
            set
            {
                if (_SelectedObj!=value)
                {
                    _SelectedObj = value;
                    OnPropertyChanged(nameof(SelectedObj));
                }
            }
        }
        /// <summary>
        /// Filter switch read by the view's Filter predicate; changing it triggers a delayed
        /// Refresh through EntrustViewModel_PropertyChanged.
        /// </summary>
        private bool _IsJustDisplayCanCanceled;
        /// <summary>
        /// 仅显示可以撤销 True/False
        /// </summary>
        public bool IsJustDisplayCanCanceled
        {
            get => _IsJustDisplayCanCanceled;
            set
            {
                if (_IsJustDisplayCanCanceled != value)
                {
                    _IsJustDisplayCanCanceled = value;
                    OnPropertyChanged(nameof(IsJustDisplayCanCanceled));
                }
            }
        }
        /// <summary>
        /// Kept in step with the selection by SelectionManager_PropertyChanged, so it is true
        /// exactly while at least one item is selected.
        /// </summary>
        private bool isCancelEnabled;
        /// <summary>
        /// 能否执行撤销命令
        /// </summary>
        public bool IsCancelEnabled
        {
            get => isCancelEnabled;
            set
            {
                if (isCancelEnabled != value)
                {
                    isCancelEnabled = value;
                    OnPropertyChanged(nameof(IsCancelEnabled));
                }
            }
        }

        /// <summary>
        /// QueryApply clears and refills this same instance, so the view built over it in the
        /// constructor keeps tracking its contents.
        /// </summary>
        private ObservableCollection<AgreeMarginRspViewModel> agreeMarginCollection = new ObservableCollection<AgreeMarginRspViewModel>();
        public ObservableCollection<AgreeMarginRspViewModel> AgreeMarginCollection
        {
            get => agreeMarginCollection;
            set
            {
                if (agreeMarginCollection!=value)
                {
                    agreeMarginCollection = value;
                    OnPropertyChanged(nameof(AgreeMarginCollection));
                }
            }
        }
        /// <summary>
        /// Built once in the constructor around AgreeMarginCollection; its SyncObject is the lock
        /// taken for every edit of the collection.
        /// </summary>
        private SyncNeedListCollecitonView collectionView;
        public ItemsSelectionManager SelectionManager { get; set; }
        public SyncNeedListCollecitonView CollctionView
        {
            get => collectionView;
            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged(nameof(CollctionView));
                }
            }
        }
        private string acctype;
        public string AccountType
        {
            get => acctype;
            set
            {
                if (acctype != value)
                {
                    acctype = value;
                    OnPropertyChanged(nameof(AccountType));
                }
            }
        }
        private string account;
        public string Account
        {
            get => account;
            set
            {
                if (account != value)
                {
                    account = value;
                    OnPropertyChanged(nameof(Account));
                }
            }
        }

        public EntrustViewModel()
        {
            // Subscribed first so that any later change to Account or IsJustDisplayCanCanceled
            // reaches the handler.
            this.PropertyChanged += EntrustViewModel_PropertyChanged;
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(AgreeMarginCollection, new object());
            // The selection manager is given the same view and lock, so selection and collection
            // edits synchronize on one object.
            SelectionManager = new ItemsSelectionManager(CollctionView, CollctionView.SyncObject);
            SelectionManager.PropertyChanged += SelectionManager_PropertyChanged;
            lock (CollctionView.SyncObject)
            {
                // DeferRefresh holds back view refreshes while live filtering and the filter are
                // configured, so the view refreshes once when the block ends.
                using (CollctionView.DeferRefresh())
                {
                    // Live filtering on Status re-evaluates an item when its Status changes, so an
                    // entry that leaves status "1" can drop out without a manual Refresh.
                    CollctionView.IsLiveFiltering = true;
                    CollctionView.LiveFilteringProperties.Add(nameof(AgreeMarginRspViewModel.Status));//让赋值生效
                    // Items that are not AgreeMarginRspViewModel are always rejected. When the
                    // flag is false, every such item passes; when it is true, only Status "1"
                    // passes.
                    CollctionView.Filter = o =>
                    {
                        if (o is AgreeMarginRspViewModel obj)
                        {
                            if (IsJustDisplayCanCanceled)
                            {
                                if (obj.Status=="1")//只显示可以撤销的
                                {
                                    return true;
                                }
                                else return false;
                            }
                            return true;
                        }
                        else return false;
                    };
                }
            }
            // Queued on the dispatcher, so EditCommand runs after the constructor has returned,
            // not during construction.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                this.SelectionManager.EditCommand.Execute("0");
            });
        }

        private void EntrustViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsJustDisplayCanCanceled))
            {
                // After a 100 ms delay the continuation runs on a pool thread, so Refresh is sent
                // back to the UI dispatcher that owns the view.
                _ = Task.Delay(100).ContinueWith(x =>
                    {
                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            CollctionView.Refresh();
                        });
                    });
            }
            // Only Account triggers a query, and QueryApply returns early while AccountType is
            // blank, so AccountType must be set before Account.
            if (e.PropertyName == nameof(Account))
            {
                QueryApply();
            }
        }
        /// <summary>
        /// True from the request being sent until its result is handled on the dispatcher;
        /// CancelApply refuses to run while it is set.
        /// </summary>
        bool _IsQuerying;
        public bool IsQuerying
        {
            get => _IsQuerying;
            set
            {
                if (_IsQuerying!=value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged(nameof(IsQuerying));
                }
            }
        }
        /// <summary>
        /// Fire-and-forget entry point; callers cannot await it. It returns without querying if
        /// either account field is null, empty or whitespace.
        /// </summary>
        public async void QueryApply()
        {
            if (string.IsNullOrWhiteSpace(Account) || string.IsNullOrWhiteSpace(AccountType))
            {
                return;
            }
            AgreeMarginApplyQueryParamViewModel param = new AgreeMarginApplyQueryParamViewModel();
            param.Acct = Account;
            param.AcctType = AccountType;
            param.Symbol = string.Empty;
            param.CompactTerm = 0;
            param.CreditType = "1";
            param.Status = string.Empty;
            // Set before the await and reset only inside the dispatcher callback, so cancellations
            // stay blocked for the whole round trip.
            IsQuerying = true;
            var ret = await FinancingSecuritiesRequestManage.AgreeMarginApplyQuery(param);
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                IsQuerying = false;
                // On failure the existing rows are left untouched, and only the error code and
                // message are shown.
                if (ret.nRetCode == 0)
                {
                    // The clear and refill happen under the view's lock in one block, so the
                    // collection is replaced as a whole with the returned items.
                    lock (CollctionView.SyncObject)
                    {
                        AgreeMarginCollection.Clear();
                        foreach (AgreeMarginRspViewModel item in ret.retVal)
                        {
                            AgreeMarginCollection.Add(item);
                        }
                    }
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_QueryDelegationFailed", WordsType.LowerCase)}[{ret.nRetCode}]{ret.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"), true);
                }
            });
        }

        private void SelectionManager_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName==nameof(SelectionManager.SelectedCount))
            {
                // For example, SelectedCount 0 gives false and SelectedCount 3 gives true; other
                // property changes of the manager are ignored.
                IsCancelEnabled = SelectionManager.SelectedCount > 0;
            }
        }

        /// <summary>
        /// Shared by all three cancel commands. A null or empty list, or a query still running,
        /// sends nothing.
        /// </summary>
        private async void CancelApply(List<string> allotNos)
        {
            if (allotNos == null || allotNos.Count == 0)
            {
                return;
            }
            if (IsQuerying)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_QueryIsInProgressPleaseCancelTheOrderLater"), ResourcesHelper.GetResource("Res_Remind"), true);
                return;
            }
            // Keyed by allot number, so a number listed twice that fails twice leaves one entry,
            // holding the last error message.
            Dictionary<string, string> cancelCallbackErrorResult = new Dictionary<string, string>();
            foreach (var item in allotNos)
            {
                // Requests go out one at a time in list order, and a failure does not stop the
                // rest. With three numbers where one fails, the summary reports a count of 1 and
                // one detail line.
                var ret = await FinancingSecuritiesRequestManage.AgreeMarginCancel2(AccountType, Account, item);
                if (ret.nRetCode!=0)
                {
                    cancelCallbackErrorResult[item] = ret.sErrorMsg;
                }
            }
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (cancelCallbackErrorResult.Count > 0)
                {
                    List<string> msgs = new List<string>();
                    msgs.Add($"{ResourcesHelper.GetResource("Res_Following", WordsType.SuffixSpace)}{cancelCallbackErrorResult.Count}{ResourcesHelper.GetResource("Res_ItemCancellationError", WordsType.PrefixSpace | WordsType.LowerCase)}\r\n");
                    foreach (var item in cancelCallbackErrorResult)
                    {
                        msgs.Add($"{ResourcesHelper.GetResource("Res_ContractNo", WordsType.SuffixSpace)}{item.Key}{ResourcesHelper.GetResource("Res_CancellationError", WordsType.SuffixSpace | WordsType.PrefixSpace | WordsType.LowerCase)}{item.Value}");
                    }                    
                    MessageBoxUtils.WPFMessageBox.Show(string.Join("\r\n", msgs), ResourcesHelper.GetResource("Res_Remind"), true);
                }
                // The list is re-queried whether or not any cancellation failed, so the statuses
                // shown reflect the server after the attempt.
                cancelCallbackErrorResult.Clear();
                QueryApply();
            });
        }
        private ICommand _LeftDoubleClickCommand;
        public ICommand LeftDoubleClickCommand
        {
            get
            {
                if (_LeftDoubleClickCommand == null)
                {
                    // Does nothing when no row is current; otherwise it asks for Yes/No
                    // confirmation, naming the allot number, before cancelling that one entry.
                    _LeftDoubleClickCommand = new RelayCommand(p =>
                    {
                        if (SelectedObj != null)
                        {
                            if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_IsTheContractConfirmed", WordsType.SuffixSpace) + "{0}" + ResourcesHelper.GetResource("Res_CancelOrder_JinXingCheDan", WordsType.SuffixSpace | WordsType.QuestionMark), SelectedObj.AllotNo),
                                ResourcesHelper.GetResource("Res_Remind"),
                                MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                            {
                                CancelApply(new List<string>() { SelectedObj.AllotNo });
                            }
                        }
                    });
                }
                return _LeftDoubleClickCommand;
            }
        }
        private ICommand cancelSelectedCommand;
        public ICommand CancelSelectedCommand
        {
            get
            {
                if (cancelSelectedCommand == null)
                {
                    cancelSelectedCommand = new RelayCommand(p =>
                    {
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureYouWantToCheckTheSelected", WordsType.SuffixSpace) + "{0}" + ResourcesHelper.GetResource("Res_ItemForCancellation", WordsType.SuffixSpace | WordsType.QuestionMark), SelectionManager.SelectedCount),
                            ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            // Takes the items flagged as selected, keeps only those that implement
                            // IFinancing, and collects their allot numbers; items of other types
                            // are dropped silently.
                            var allotNos = SelectionManager.ItemsViewToSelectableItems().Where(x => x.IsSelected).Select(x => x as IFinancing).Where(x => x != null).Select(x => x.AllotNo).ToList();
                            CancelApply(allotNos);
                        }
                    });
                }
                return cancelSelectedCommand;
            }
        }
        private ICommand cancelAllApplyCommand;
        public ICommand CancelAllApplyCommand
        {
            get
            {
                if (cancelAllApplyCommand == null)
                {
                    cancelAllApplyCommand = new RelayCommand(p =>
                    {
                        // With an empty collection the user is told there is nothing to cancel,
                        // and no request is made.
                        if (AgreeMarginCollection.Count==0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_NoOutstandingOrder"),ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }
                        if (MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_AreYouSureToCancelAllEntrustments"), SelectionManager.SelectedCount), ResourcesHelper.GetResource("Res_Remind"),
                            MessageBoxButton.YesNo, MessageBoxImage.Question, true, false) == MessageBoxResult.Yes)
                        {
                            // Reads the underlying collection rather than the view, so entries
                            // hidden by the status filter are included in the cancellation too.
                            var allotNos =AgreeMarginCollection.Select(x => x.AllotNo).ToList();
                            CancelApply(allotNos);
                        }
                    });
                }
                return cancelAllApplyCommand;
            }
        }
    }
}
