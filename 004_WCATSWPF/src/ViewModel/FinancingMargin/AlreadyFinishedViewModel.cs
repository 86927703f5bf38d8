/*
 * Lists contracts confirmed as finished within a date range for the selected credit account. The
 * query command checks that an account is chosen and sends the account and the range, formatted
 * yyyyMMdd, through FinancingSecuritiesRequestManage.AgreeMarginConfirmFinishedQuery. On the
 * dispatcher it then either replaces the list contents or shows an error with the return code. The
 * list is an ObservableCollection exposed through a SyncNeedListCollecitonView created with
 * _syncObject, and the callback holds the same lock while it clears and refills the collection.
 */
using System;
using System.Collections.Generic;
using MessageBoxUtils;
using System.Windows.Input;
using WCATSWPF.Common;
using CATSBizManager_CSharp;
using WCATSWPF.ViewModel.Trade;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class AlreadyFinishedViewModel:BaseViewModel
    {
       
        /// <summary>
        /// A shared lock: it is given to SafeCreateView and taken in
        /// AgreeMarginConfirmFinishedQueryCallBack, so both must use this same object.
        /// </summary>
        Object _syncObject = new object();


        /// <summary>
        /// Defaults to seven days before the view model is created, time of day included; only the
        /// date part reaches the query, through the yyyyMMdd format.
        /// </summary>
        DateTime beginDate = DateTime.Now.AddDays(-7);

        public DateTime BeginDate
        {
            get { return beginDate; }
            set
            {
                if (beginDate != value)
                {

                    beginDate = value;
                    OnPropertyChanged("BeginDate");
                }
            }
        }

        /// <summary>
        /// Defaults to the creation time, so a range opened today ends today.
        /// </summary>
        DateTime endDate = DateTime.Now;

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                if (endDate != value)
                {
                    
                    endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }


        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get { return this._AccountComprehensiveInfo; } private set { if (this._AccountComprehensiveInfo != value) { this._AccountComprehensiveInfo = value; OnPropertyChanged("AccountComprehensiveInfo"); } } }

        private ObservableCollection<AgreeMarginConfirmRspViewModel> AgreeMaginList;

        private SyncNeedListCollecitonView _FinishedContractCollectionView;
        public SyncNeedListCollecitonView FinishedContractCollectionView { get { return this._FinishedContractCollectionView; } set { if (this._FinishedContractCollectionView != value) { this._FinishedContractCollectionView = value; OnPropertyChanged("FinishedContractCollectionView"); } } }

        public AlreadyFinishedViewModel()
        {
                  // A credit-account info view model is stored in the base-typed property, and its
                  // CurrentAccount supplies Account and AcctType for the query.
                  AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();
                  AgreeMaginList = new ObservableCollection<AgreeMarginConfirmRspViewModel>();
                 FinishedContractCollectionView = SyncNeedListCollecitonView.SafeCreateView(AgreeMaginList, _syncObject);

        }
       
        
        private ICommand queryCommand;
        public ICommand QueryCommand
        {
            get
            {
                if (queryCommand == null)
                {
                    // An async lambda, so the command returns before the query finishes and the
                    // results arrive later on the dispatcher.
                    queryCommand = new RelayCommand(async (p) =>
                    {
                        if (AccountComprehensiveInfo == null || AccountComprehensiveInfo.CurrentAccount == null)
                        {
                            WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PleaseSelectCreditAccountFirst"), true);
                            return;
                        }

                        // Sets only account, account type and the two dates; CreditType, Symbol,
                        // Status and DateFlag stay null, and CompactTerm stays 0.
                        CRetVal<List<AgreeMarginConfirmRspViewModel>> ret = await FinancingSecuritiesRequestManage.AgreeMarginConfirmFinishedQuery(new AgreeMarginConfirmFinishedQueryReqViewModel()
                        {
                            Acct = AccountComprehensiveInfo.CurrentAccount.Account,
                            AcctType = AccountComprehensiveInfo.CurrentAccount.AcctType,
                            BeginDate = BeginDate.ToString("yyyyMMdd"),
                            EndDate = EndDate.ToString("yyyyMMdd")
                        });

                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (ret.nRetCode == 0)
                            {
                                AgreeMarginConfirmFinishedQueryCallBack(ret.retVal);                                
                            }
                            else
                            {
                                WPFMessageBox.Show(string.Format("{0}[{1}]{2}", ResourcesHelper.GetResource("Res_FailedToQueryContract", WordsType.NotationalPoster), ret.nRetCode, ret.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                            }
                        }));                      
                    });
                }

                return queryCommand;
            }
        }

        /// <summary>
        /// Clears the collection and then adds the results, so an empty result leaves the grid
        /// empty rather than keeping the old rows.
        /// </summary>
        private void AgreeMarginConfirmFinishedQueryCallBack(List<AgreeMarginConfirmRspViewModel> list)
        {
            lock (_syncObject)
            {
                if (AgreeMaginList == null)
                {
                    AgreeMaginList = new ObservableCollection<AgreeMarginConfirmRspViewModel>();
                }

                AgreeMaginList.Clear();
                AgreeMaginList.AddRange(list);
            }
        }

    }


}
