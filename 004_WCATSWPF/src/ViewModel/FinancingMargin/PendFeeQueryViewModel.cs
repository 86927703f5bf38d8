/*
 * Drives the pending-interest query screen. It holds the credit account selector, a collection of
 * result rows and a thread-synchronized view over that collection. The rows are loaded once at
 * construction, again whenever the selected account changes, and on the refresh command. Each load
 * queries the adapter asynchronously for the current account and discards the answer if the
 * account changed in the meantime. It then replaces the rows under ViewLock and asks WPF to
 * re-check command availability.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using WCATSWPF.Common;
using System.Windows.Input;
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.ViewModel.Trade;
using WCATSWPF.CATSAdapter;
using System.Collections.Generic;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    /// <summary>
    /// 待还息查询
    /// </summary>
    public class PendFeeQueryViewModel : BaseViewModel
    {
        private SyncNeedListCollecitonView _PendFeeQueryView = null;
        public string Title { get; set; } = string.Empty;
        public SyncNeedListCollecitonView PendFeeQueryView
        {
            get { return _PendFeeQueryView; }
            set
            {
                if (_PendFeeQueryView != value)
                {
                    _PendFeeQueryView = value;
                    this.OnPropertyChanged("PendFeeQueryView");
                }
            }
        }

        /// <summary>
        /// Not used for the list; refresh locks ViewLock, the same lock the view below is built with.
        /// </summary>
        public object _PendFeeLock { get; private set; } = new object();
        private  bool _IsQueryingPendFee = false;
        public bool IsQueryingPendFee
        {
            get { return _IsQueryingPendFee; }
            set 
            {
                if (_IsQueryingPendFee != value)
                {
                    _IsQueryingPendFee = value;
                    this.OnPropertyChanged("IsQueryingPendFee");
                }
            }
        }
        private ObservableCollection<PendFeeQueryRspListViewModel> _QueryCreditPendfareRsp = new ObservableCollection<PendFeeQueryRspListViewModel>();
        public ObservableCollection<PendFeeQueryRspListViewModel> QueryCreditPendfareRsp
        {
            get { return _QueryCreditPendfareRsp; }
            set
            {
                if (_QueryCreditPendfareRsp != value)
                {
                    _QueryCreditPendfareRsp = value;
                    this.OnPropertyChanged("QueryCreditPendfareRsp");
                }
            }
        }

        public object ViewLock { get; private set; } = new object();

        AccountComprehensiveInfoViewModel _AccountComprehensiveInfo = null;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            private set 
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    this.OnPropertyChanged("AccountComprehensiveInfo");
                
                }
            }
        }


        public PendFeeQueryViewModel(string title)
        {
            this.Title = title;
            // The account info is created before subscribing and before the first query, because
            // UpdatePendFee reads CurrentAccount from it.
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            // The view wraps the collection instance held in _QueryCreditPendfareRsp at this
            // point, with ViewLock as its lock. Any write to that collection must take ViewLock,
            // as UpdatePendFee does.
            PendFeeQueryView = SyncNeedListCollecitonView.SafeCreateView(_QueryCreditPendfareRsp, ViewLock);
            //查询一次
            UpdatePendFee();
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            UpdatePendFee();
        }

        /// <summary>
        /// 刷新待偿还查询
        /// </summary>
        ICommand _PendFeeRefreshCommand;
        public ICommand PendFeeRefreshCommand
        {
            get
            {
                return _PendFeeRefreshCommand ?? (
                    _PendFeeRefreshCommand = new RelayCommand(
                        param =>
                        {
                            UpdatePendFee();
                        }
                       , param =>
                       {
                           // Refresh is allowed only while IsQueryingPendFee is false.
                           return !this.IsQueryingPendFee;

                       }));
            }
        }

        public async void UpdatePendFee()
        {
            // With no account selected, nothing is queried and the rows stay as they are.
            if (AccountComprehensiveInfo.CurrentAccount != null)
            {
                ModelAccount account = AccountComprehensiveInfo.CurrentAccount;
                // If the account changes while waiting, this query's result is dropped.
                List<PendFeeQueryRspListViewModel> pendFeeQueryRspList;
                try
                {
                    pendFeeQueryRspList = await CATSCreditPendFeeAdapter.Query(account.AcctType,account.Account);
                }
                catch (Exception)
                {
                    // If the query throws, the method returns and the existing rows stay on
                    // screen.
                    return;
                }
                if (account != AccountComprehensiveInfo.CurrentAccount)
                {
                    return;
                }

                lock (ViewLock)
                {
                    // Clearing and refilling inside one lock keeps the view from reading a
                    // half-replaced list. An empty result still clears the old rows.
                    _QueryCreditPendfareRsp.Clear();
                    if (pendFeeQueryRspList.Count > 0)
                    {
                        _QueryCreditPendfareRsp.AddRange(pendFeeQueryRspList);
                    }
                }
               
                this.IsQueryingPendFee = false;

                // InvalidateRequerySuggested is posted to the UI dispatcher, so the refresh
                // command's CanExecute is re-evaluated against the new IsQueryingPendFee value.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //重新验证Icommand
                    CommandManager.InvalidateRequerySuggested();
                }));
            }

        }
      
    }
}
