/*
 * Queries and lists a credit account's unfinished margin contracts. The view model owns an account
 * selector for credit accounts and runs the query on construction and again on each account
 * change. Each run awaits the adapter query, then replaces the list on the UI dispatcher under the
 * lock that the collection view also uses. A version counter discards results from any run that a
 * newer run has superseded.
 */
using MessageBoxUtils;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class UnfinishedContractViewModel : BaseViewModel
    {
        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get
            {
                return _AccountComprehensiveInfo;
            }
            private set
            {
                if (_AccountComprehensiveInfo == value)
                    return;

                _AccountComprehensiveInfo = value;
                OnPropertyChanged(nameof(AccountComprehensiveInfo));
            }
        }

        ObservableCollection<AgreeMarginConfirmRspViewModel> AgreeMaginList;
        SyncNeedListCollecitonView _UnfinishedContractCollectionView;
        public SyncNeedListCollecitonView UnfinishedContractCollectionView
        {
            get
            {
                return _UnfinishedContractCollectionView;
            }
            set
            {
                if (_UnfinishedContractCollectionView == value)
                    return;

                _UnfinishedContractCollectionView = value;
                OnPropertyChanged(nameof(UnfinishedContractCollectionView));
            }
        }

        /// <summary>
        /// The date range defaults to seven days before construction up to construction time, time
        /// of day included.
        /// </summary>
        private DateTime beginDate = DateTime.Now.AddDays(-7);
        public DateTime BeginDate
        {
            get => beginDate;
            set
            {
                if (beginDate != value)
                {
                    beginDate = value;
                    OnPropertyChanged(nameof(BeginDate));
                }
            }
        }
        private DateTime endDate = DateTime.Now;
        public DateTime EndDate
        {
            get => endDate;
            set
            {
                if (endDate != value)
                {
                    endDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        /// <summary>
        /// Lock passed to SafeCreateView and taken again when the list is replaced, so the view and
        /// the update use the same object.
        /// </summary>
        private object _syncObject = new object();
        /// <summary>
        /// Counts started queries; each run keeps its own number and applies its results only if no
        /// later run has started since.
        /// </summary>
        private int _queryVersion;
        public UnfinishedContractViewModel()
        {
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;

            AgreeMaginList = new ObservableCollection<AgreeMarginConfirmRspViewModel>();
            UnfinishedContractCollectionView = SyncNeedListCollecitonView.SafeCreateView(AgreeMaginList, _syncObject);
            // Runs the first query straight away, so when no credit account is selected at
            // construction the user sees the select-account message.
            QueryCommand.Execute(null);
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            QueryCommand.Execute(null);
        }

        ICommand queryCommand;
        public ICommand QueryCommand
        {
            get
            {
                if( queryCommand == null )
                {
                    queryCommand = new RelayCommand(async p =>
                    {
                        // Stops with a message when no account is chosen; no version number is
                        // taken then, so a run already in flight can still apply its results.
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCreditAccountFirst"), true);
                            return;
                        }
                        // Account type and account are read after the null check; a later account
                        // change starts another query, and only the most recently started query
                        // fills the list.
                        var version = Interlocked.Increment(ref _queryVersion);
                        var retList = await CATSCreditAgreeMarginAdapter.QueryUnfinishedContract(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account);
                        // The list is replaced on the UI dispatcher, and Clear followed by
                        // AddRange happens as a single step inside the shared lock.
                        await Application.Current.Dispatcher.BeginInvoke(() => {
                            lock (_syncObject)
                            {
                                // The version is checked after the await. Example: run 1 starts,
                                // the account changes and run 2 starts; if run 1 returns last, its
                                // version 1 differs from the current 2 and its rows are dropped.
                                if (AgreeMaginList != null && version == Volatile.Read(ref _queryVersion))
                                {
                                    AgreeMaginList.Clear();
                                    AgreeMaginList.AddRange(retList);
                                }
                            }
                        });
                    });
                }
                return queryCommand;
            }
        }
    }
}
