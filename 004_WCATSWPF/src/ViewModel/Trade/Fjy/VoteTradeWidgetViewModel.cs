/*
 * Drives an online voting widget. For the current account it pages through vote records, fills one
 * shared vote list and a list of distinct meetings, and lets the user pick a meeting, enter votes
 * and send them one motion at a time. Two filtered views over the same vote list split the
 * selected meeting's motions by type: "L" carries a vote quantity and "P" carries a result text.
 * Each list has its own lock object, registered with WPF collection synchronization. Changing
 * account clears everything and starts a new query, and the back command resets the page flag,
 * selection and entered votes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using CATSBizManager_CSharp;


using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Mine;


namespace WCATSWPF.ViewModel.Trade.Fjy
{
    public class VoteTradeWidgetViewModel : FjyTradeWidgetViewModel
    {
        /// <summary>
        /// Exposed as Order and tagged "VOTE" in the constructor.
        /// </summary>
        private FjySingleOrderViewModel _SingleOrder = new FjySingleOrderViewModel();
        /// <summary>
        /// Motion type for motions whose vote is a result text, shown in the non-cumulative view.
        /// </summary>
        public const string MotionType_NotComulativeVoteInfosView = "P";
        /// <summary>
        /// Motion type for motions whose vote is a quantity, shown in the cumulative view.
        /// </summary>
        public const string MotionType_ComulativeVoteInfosView = "L";
        /// <summary>
        /// Lock for _MeetingSouce, also given to its view and to WPF collection synchronization.
        /// </summary>
        object _SyncMeetingObj = new object();
        /// <summary>
        /// One lock shared by _VoteInfoSource and both vote views built on it.
        /// </summary>
        object _SyncVoteSourceObj = new object();
        /// <summary>
        /// Every vote record from the last accepted query; both vote views filter this one
        /// collection.
        /// </summary>
        ObservableCollection<VoteInfoViewModel> _VoteInfoSource = new ObservableCollection<VoteInfoViewModel>();
        /// <summary>
        /// One record per distinct key, taken from the vote records and shown as the meeting list.
        /// </summary>
        ObservableCollection<VoteInfoViewModel> _MeetingSouce = new ObservableCollection<VoteInfoViewModel>();
        public static string VoteResult_Agree
        {
            get
            {
                return "Res_Agree";
            }
        }
        public static string VoteResult_Oppose
        {
            get
            {
                return "Res_Oppose";
            }
        }
        public static string VoteResult_Abstain
        {
            get
            {
                return "Res_Abstain";
            }
        }
        /// <summary>
        /// Set by EnterCastVotePageCommand and cleared by BackCommand.
        /// </summary>
        private bool _IsCastVotePage;
        public bool IsCastVotePage
        {
            get { return _IsCastVotePage; }
            set
            {
                if (IsCastVotePage != value)
                {
                    _IsCastVotePage = value;
                    OnPropertyChanged("IsCastVotePage");
                }
            }
        }
        /// <summary>
        /// Set when a query starts for a selected account; this class never clears it.
        /// </summary>
        public bool IsInited;
        /// <summary>
        /// True while CastVoteCommand runs, which makes its CanExecute return false.
        /// </summary>
        private bool _IsCastVoteIng;
        public bool IsCastVoteIng
        {
            get { return _IsCastVoteIng; }
            set
            {
                if (_IsCastVoteIng != value)
                {
                    _IsCastVoteIng = value;
                    OnPropertyChanged("IsCastVoteIng");
                }
            }
        }
        public override FjyOrderViewModel Order { get { return _SingleOrder; } }

        SyncNeedListCollecitonView _MeetingView;
        public SyncNeedListCollecitonView MeetingView
        {
            get { return _MeetingView; }
            set
            {
                if (_MeetingView != value)
                {
                    _MeetingView = value;
                    OnPropertyChanged("MeetingView");
                }
            }
        }
        SyncNeedListCollecitonView _ComulativeVoteInfosView;
        public SyncNeedListCollecitonView ComulativeVoteInfosView
        {
            get { return _ComulativeVoteInfosView; }
            set
            {
                if (_ComulativeVoteInfosView != value)
                {
                    _ComulativeVoteInfosView = value;
                    OnPropertyChanged("ComulativeVoteInfosView");
                }
            }
        }
        SyncNeedListCollecitonView _NotComulativeVoteInfosView;
        public SyncNeedListCollecitonView NotComulativeVoteInfosView
        {
            get { return _NotComulativeVoteInfosView; }
            set
            {
                if (_NotComulativeVoteInfosView != value)
                {
                    _NotComulativeVoteInfosView = value;
                    OnPropertyChanged("NotComulativeVoteInfosView");
                }
            }
        }
        /// <summary>
        /// Setting a meeting installs the view filters before the change is raised. Setting null
        /// leaves the filters in place, and they then reject every item because the filter methods
        /// return false with no meeting.
        /// </summary>
        VoteInfoViewModel _CurrentSelectedMeeting;
        public VoteInfoViewModel CurrentSelectedMeeting
        {
            get { return _CurrentSelectedMeeting; }
            set
            {
                if (_CurrentSelectedMeeting != value)
                {
                    _CurrentSelectedMeeting = value;
                    OnCurrentSelectedMeeting();
                    OnPropertyChanged("CurrentSelectedMeeting");
                }
            }
        }

        public VoteTradeWidgetViewModel()
        {
            DisplayName = ResourcesHelper.GetResource("Res_OnlineVoting");
            _SingleOrder.OrderParam = "VOTE";
            // Both vote views wrap the same collection under the same lock and differ only in the
            // filters installed later.
            MeetingView = SyncNeedListCollecitonView.SafeCreateView(_MeetingSouce, _SyncMeetingObj);
            ComulativeVoteInfosView = SyncNeedListCollecitonView.SafeCreateView(_VoteInfoSource, _SyncVoteSourceObj);
            NotComulativeVoteInfosView = SyncNeedListCollecitonView.SafeCreateView(_VoteInfoSource, _SyncVoteSourceObj);

            // Registering the locks lets WPF bindings read the collections while code on other
            // threads changes them under the same locks.
            BindingOperations.EnableCollectionSynchronization(_MeetingSouce, _SyncMeetingObj);
            BindingOperations.EnableCollectionSynchronization(_VoteInfoSource, _SyncVoteSourceObj);
            AccountChangedEvent += VoteTradeWidgetViewModel_AccountChangedEvent;
        }

        /// <summary>
        /// Old data is cleared first so the previous account's votes never remain. No query runs
        /// when no account is selected.
        /// </summary>
        private void VoteTradeWidgetViewModel_AccountChangedEvent(object sender, EventArgs e)
        {
            RestVoteInfo();
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                return;
            QueryVoteInfoCommand.Execute(null);
        }

        /// <summary>
        /// Each collection is cleared under its own lock before the selected meeting is nulled.
        /// </summary>
        private void RestVoteInfo()
        {
            lock (_SyncVoteSourceObj)
            {
                _VoteInfoSource.Clear();
            }
            lock (_SyncMeetingObj)
            {
                _MeetingSouce.Clear();
            }
            CurrentSelectedMeeting = null;
        }
        /// <summary>
        /// Keeps an item only when its key equals the selected meeting's key and its motion type is
        /// "L".
        /// </summary>
        private bool ComulativeVoteInfosFilter(VoteInfoViewModel voteInfo)
        {
            if (CurrentSelectedMeeting == null)
                return false;
            return (voteInfo.key == CurrentSelectedMeeting.key) && (voteInfo.MotionType == MotionType_ComulativeVoteInfosView);
        }
        /// <summary>
        /// Same as the cumulative filter, but for motion type "P".
        /// </summary>
        private bool NotComulativeVoteInfosFilter(VoteInfoViewModel voteInfo)
        {
            if (CurrentSelectedMeeting == null)
                return false;
            return (voteInfo.key == CurrentSelectedMeeting.key) && (voteInfo.MotionType == MotionType_NotComulativeVoteInfosView);
        }
        /// <summary>
        /// Filters are only replaced for a non-null meeting, and assigning Filter makes each view
        /// re-apply it.
        /// </summary>
        private void OnCurrentSelectedMeeting()
        {
            if (CurrentSelectedMeeting != null)
            {
                ComulativeVoteInfosView.Filter = item =>
                {
                    var voteInfo = item as VoteInfoViewModel;
                    if (voteInfo == null)
                        return false;
                    return ComulativeVoteInfosFilter(voteInfo);
                };
                NotComulativeVoteInfosView.Filter = item =>
                {
                    var voteInfo = item as VoteInfoViewModel;
                    if (voteInfo == null)
                        return false;
                    return NotComulativeVoteInfosFilter(voteInfo);
                };
            }
        }
        /// <summary>
        /// Marks a query in flight and disables QueryVoteInfoCommand meanwhile.
        /// </summary>
        bool IsQueryingVote { get; set; }
        /// <summary>
        /// Records a request that arrived during a running query, so its result is treated as
        /// stale.
        /// </summary>
        bool _QueryPending;
        /// <summary>
        /// Reads up to 10 pages of 1000 records, starting at index 0, and stops early on an error
        /// code or an empty page. For example, with 2,500 records the pages at 0, 1000 and 2000
        /// return data and the empty page at 3000 ends the loop. Records gathered before an error
        /// are still published.
        /// </summary>
        private async void QueryVoteInfo()
        {
            if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                return;
            IsInited = true;
            // A second call while a query is in flight returns at once, and the current account is
            // queried again once the running query ends.
            if (IsQueryingVote)
            {
                _QueryPending = true;
                return;
            }
            IsQueryingVote = true;
            _QueryPending = false;
            // The account is captured so the results can be checked against whichever account is
            // current when they arrive.
            var account = AccountComprehensiveInfo.CurrentAccount;
            List<VoteInfoViewModel> votes = new List<VoteInfoViewModel>();
            int browIndex = 0;
            int maxTimes = 10;
            do
            {
                maxTimes--;
                var ret = await CATSVoteAdapter.QueryVoteInfo(account.AcctType, account.Account, "1000", browIndex.ToString());
                if (ret.nRetCode != 0)
                {
                    break;
                }
                // The index advances before the empty check, but an empty page ends the loop
                // anyway.
                browIndex += 1000;
                if (ret.retVal == null || ret.retVal.Count == 0)
                    break;
                foreach (var item in ret.retVal)
                {
                    votes.Add(
                          new VoteInfoViewModel()
                          {
                              VoteCode = item.voteCode,
                              MeetingCode = item.meetingCode,
                              Symbol = item.symbol
                              ,
                              MeetingName = item.meetingName
                              ,
                              MotionCode = item.motionCode
                              ,
                              MotionName = item.motionName
                              ,
                              MotionType = item.motionType
                              ,
                              AlloweAbstention = item.alloweAbstention == 1
                              ,
                              BeginDate = item.beginDate
                              ,
                              EndDate = item.endDate
                          }
                          );
                }

            } while (maxTimes > 0);
            // Awaiting the dispatcher operation waits until the action has run, so stale is
            // settled before it is read below.
            bool stale = false;
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Results are dropped when another query was requested meanwhile or the account
                // changed, because they would overwrite newer data.
                if (_QueryPending || AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount != account)
                {
                    stale = true;
                    return;
                }
                lock (_SyncVoteSourceObj)
                {
                    _VoteInfoSource.Clear();
                    _VoteInfoSource.AddRange(votes);
                }
                lock (_SyncMeetingObj)
                {
                    _MeetingSouce.Clear();
                    // Distinct with VoteInfoComparer keeps the first record for each key, so each
                    // key gets one meeting row.
                    var distinct = votes.Distinct(new VoteInfoComparer());
                    if (distinct != null && distinct.Count() > 0)
                        _MeetingSouce.AddRange(distinct);
                }
                // Prompts WPF to re-evaluate the commands' CanExecute states.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }));

            // The flag is cleared before the retry, so the recursive call starts a real query
            // instead of only marking one pending.
            IsQueryingVote = false;
            if (stale)
                QueryVoteInfo();

        }

        /// <summary>
        /// Created on first access; disabled while a query is in flight.
        /// </summary>
        public ICommand QueryVoteInfoCommand
        {
            get
            {
                if (_QueryVoteInfoCommand == null)
                {
                    _QueryVoteInfoCommand = new RelayCommand(param =>
                    {
                        QueryVoteInfo();
                    }, param => !IsQueryingVote);
                }
                return _QueryVoteInfoCommand;
            }
        }

        /// <summary>
        /// Expects a two-item object array whose items, joined as "{0}_{1}", are matched against
        /// meeting keys. For example, ["A","B"] selects the meeting keyed "A_B". Any other
        /// parameter does nothing, while a matching array opens the page even if no meeting is
        /// found.
        /// </summary>
        public ICommand EnterCastVotePageCommand
        {
            get
            {
                if (_EnterCastVotePageCommand == null)
                {
                    _EnterCastVotePageCommand = new RelayCommand(param =>
                    {
                        if (param != null && param is Object[])
                        {
                            var arr = param as object[];
                            if (arr != null && arr.Length == 2)
                            {
                                lock (_SyncMeetingObj)
                                {
                                    CurrentSelectedMeeting = _MeetingSouce.FirstOrDefault(x => x.key == string.Format("{0}_{1}", arr[0], arr[1]));
                                }
                                IsCastVotePage = true;
                            }
                        }
                    });
                }
                return _EnterCastVotePageCommand;
            }
        }
        /// <summary>
        /// Clears the result and quantity of every record under the vote lock, not only those of
        /// the selected meeting.
        /// </summary>
        private void ResetVoteResult()
        {
            lock (_SyncVoteSourceObj)
            {
                foreach (var item in _VoteInfoSource)
                {
                    item.VoteResult = "";
                    item.VoteQty = 0;
                }
            }
        }
        /// <summary>
        /// Leaves the cast-vote page and discards all entered votes, so reopening a meeting starts
        /// blank.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                if (_BackCommand == null)
                {
                    _BackCommand = new RelayCommand(param =>
                    {
                        IsCastVotePage = false;
                        CurrentSelectedMeeting = null;
                        ResetVoteResult();
                    });
                }
                return _BackCommand;
            }
        }
        /// <summary>
        /// Collects the selected meeting's motions from both views and asks for confirmation,
        /// naming the unvoted motions if there are any. It then sends one CastVote per voted
        /// motion. Missing meeting or account makes it return without setting IsCastVoteIng.
        /// </summary>
        public ICommand CastVoteCommand
        {
            get
            {
                if (_CastVoteCommand == null)
                {
                    _CastVoteCommand = new RelayCommand(param =>
                    {
                        if (CurrentSelectedMeeting == null)
                            return;
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                            return;
                        IsCastVoteIng = true;
                        List<VoteInfoViewModel> zolVoteQty = new List<VoteInfoViewModel>();
                        List<string> zolNoVote = new List<string>();
                        lock (_SyncVoteSourceObj)
                        {
                            // Cumulative motions with a quantity above 0 are to be sent; those
                            // left at 0 are listed by motion code as unvoted.
                            var t = ComulativeVoteInfosView.Cast<VoteInfoViewModel>().Where<VoteInfoViewModel>(x => x.key == CurrentSelectedMeeting.key && x.VoteQty > 0).ToList();
                            var t1 = ComulativeVoteInfosView.Cast<VoteInfoViewModel>().Where<VoteInfoViewModel>(x => x.key == CurrentSelectedMeeting.key && x.VoteQty == 0).ToList()?.Select(x => x.MotionCode).ToList();
                            if (t1 != null && t1.Count > 0)
                            {
                                zolNoVote.AddRange(t1);
                            }
                            if (t != null && t.Count > 0)
                                zolVoteQty.AddRange(t);

                            // Non-cumulative motions count as voted when their result text is not
                            // blank.
                            var v = NotComulativeVoteInfosView.Cast<VoteInfoViewModel>().Where<VoteInfoViewModel>(x => x.key == CurrentSelectedMeeting.key && x.VoteResult.IsNullOrEmptyOrWhiteSpace() == false).ToList();
                            var v1 = NotComulativeVoteInfosView.Cast<VoteInfoViewModel>().Where<VoteInfoViewModel>(x => x.key == CurrentSelectedMeeting.key && x.VoteResult.IsNullOrEmptyOrWhiteSpace() == true).ToList()?.Select(x => x.MotionCode).ToList();

                            if (v1 != null && v1.Count > 0)
                            {
                                zolNoVote.AddRange(v1);
                            }
                            if (v != null && v.Count > 0)
                                zolVoteQty.AddRange(v);
                        }
                        // With nothing to send, the user is asked to choose at least one proposal
                        // and the command ends.
                        if (zolVoteQty.Count == 0)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectAtLeastOneProposalToVote"), ResourcesHelper.GetResource("Res_Remind"), true);
                            }));

                            IsCastVoteIng = false;
                            return;
                        }
                        // Unvoted codes are joined with commas for the prompt, so codes 1 and 3
                        // give "1,3". Without unvoted codes a plain confirmation is asked, and
                        // declining either prompt sends nothing.
                        if (zolNoVote.Count > 0)
                        {

                            StringBuilder sb = new StringBuilder();
                            foreach (var item in zolNoVote)
                            {
                                sb.Append(item + ",");
                            }
                            string str = sb.ToString().TrimEnd(',');
                            if (MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_Motion")}{str}{ResourcesHelper.GetResource("Res_NotVote")},{ResourcesHelper.GetResource("Res_ConfirmSubmission")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                            {
                                IsCastVoteIng = false;

                                return;
                            }
                        }
                        else if (MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_ConfirmSubmission")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo, true, false) != MessageBoxResult.Yes)
                        {
                            IsCastVoteIng = false;

                            return;
                        }

                        // Cumulative motions send their quantity as text; the others send their
                        // result text.
                        foreach (var item in zolVoteQty)
                        {
                            string vote = "";
                            if (item.MotionType == MotionType_ComulativeVoteInfosView)
                            {
                                vote = item.VoteQty.ToString();
                            }
                            else
                            {
                                vote = item.VoteResult;
                            }
                            string motionCode = item.MotionCode;
                            // A code without a dot gets ".00" appended, so "3" becomes "3.00"
                            // while "3.01" is sent unchanged.
                            if (motionCode.Contains(".") == false)
                            {
                                motionCode += ".00";
                            }
                            CATSVoteAdapter.CastVote(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, item.VoteCode, item.MeetingCode, motionCode, vote, (retVote, retmsg) =>
                            {
                                // Only failures are reported, one message box per failed motion on
                                // the UI thread; successes show nothing.
                                if (retVote == false)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBoxUtils.WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_VoteFailed")},{ResourcesHelper.GetResource("Res_CompanyCode")}{item.Symbol},{ResourcesHelper.GetResource("Res_MotionCode")}:{item.MotionCode}：{retmsg}", ResourcesHelper.GetResource("Res_Error"), true);
                                    }));
                                }
                            });
                        }
                        // Cleared once the loop has issued every call; their callbacks may still
                        // arrive afterwards.
                        IsCastVoteIng = false;

                    }, param => !IsCastVoteIng);
                }
                return _CastVoteCommand;
            }
        }
        private ICommand _QueryVoteInfoCommand;
        private ICommand _EnterCastVotePageCommand;
        private ICommand _BackCommand;
        private ICommand _CastVoteCommand;
    }
    /// <summary>
    /// Two records are equal when their key strings match, and two nulls are equal. The hash is
    /// taken from key, so it agrees with Equals, and Distinct yields one record per key.
    /// </summary>
    public class VoteInfoComparer : IEqualityComparer<VoteInfoViewModel>
    {
        public bool Equals(VoteInfoViewModel? x, VoteInfoViewModel? y)
        {
            if (x == null)
                return y == null;

            return x.key == y.key;
        }

        public int GetHashCode(VoteInfoViewModel obj)
        {
            if (obj == null)
                return 0;
            return obj.key.GetHashCode();
        }
    }
}
