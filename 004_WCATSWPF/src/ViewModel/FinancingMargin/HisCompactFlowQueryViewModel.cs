/*
 * Runs a history query of contract flow records for the chosen credit account over a past date
 * range and an optional symbol. SearchCommand checks the dates, gets a CreditHisCompactFlowMng for
 * the current account and the parameters, builds the bound view from it and then calls Search.
 * With no current account, the manager and the view are both null and no search runs. Changing the
 * account clears only the view, so old results disappear until the next search.
 */
using MessageBoxUtils;
using System;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;
using ResourcesHelper = System.ResourcesHelper;

namespace WCATSWPF.ViewModel.FinancingMargin
{
    public class  HisCompactFlowQueryViewModel : BaseViewModel
    {
        public bool _IsQuerying = false;
        /// <summary>
        /// 开始日期 WPF绑定用
        /// </summary>
        public DateTime StartDate 
        {
            get { return _StartDate; }
            set
            {
                if (_StartDate != value)
                {
                    _StartDate = value;
                    OnPropertyChanged(nameof(StartDate));
                }
            }
        }
        /// <summary>
        /// 结束日期 WPF绑定用
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                if (_EndDate != value)
                {
                    _EndDate = value;
                    OnPropertyChanged(nameof(EndDate));
                }
            }
        }

        /// <summary>
        /// 股票代码 WPF绑定用
        /// </summary>
        public string Symbol
        {
            get { return _Symbol; }
            set
            {
                if(_Symbol != value)
                {
                    _Symbol = value;
                    OnPropertyChanged(nameof(Symbol));
                }
            }
        }
        public bool IsQuerying
        {
            get
            {
                return _IsQuerying;
            }
            set
            {
                if(_IsQuerying != value)
                {
                    _IsQuerying = value;
                    OnPropertyChanged(nameof(IsQuerying));
                }
            }
        }

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        /// <summary>
        /// 账户选择分类组合模型 WPF绑定用
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged(nameof(AccountComprehensiveInfo));
                }
            }
        }

        private SyncNeedListCollecitonView _HisFlowCompactsView;
        /// <summary>
        /// 合约流水集合视图 WPF绑定用
        /// </summary>
        public SyncNeedListCollecitonView HisFlowCompactsView
        {
            get { return _HisFlowCompactsView; }
            private set
            {
                if (_HisFlowCompactsView != value)
                {
                    _HisFlowCompactsView = value;
                    OnPropertyChanged(nameof(HisFlowCompactsView));
                }
            }
        }

        private CreditHisCompactFlowMng _HisCompactFlowMng;
        /// <summary>
        /// 合约流水管理 WPF绑定用
        /// </summary>

        public CreditHisCompactFlowMng HisCompactFlowMng
        {
            get { return _HisCompactFlowMng; }
            private set
            {
                if (_HisCompactFlowMng != value)
                {
                    _HisCompactFlowMng = value;
                    OnPropertyChanged(nameof(HisCompactFlowMng));
                }
            }
        }




        private System.Windows.Input.ICommand _SearchCommand;
        /// <summary>
        /// 搜索命令
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (_SearchCommand == null)
                {
                    _SearchCommand = new RelayCommand(param =>
                    {
                        // Each failed check shows a reminder and stops the command before any
                        // query state changes.
                        if (StartDate > EndDate)
                        {
                            WPFMessageBox.Show("起始日期不能大于结束日期", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        // DateTime.Today is midnight, so an end date anywhere in today fails and
                        // only earlier days can be queried.
                        if (EndDate >= DateTime.Today)
                        {
                            WPFMessageBox.Show("结束日期不能大于等于当前日期", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }

                        // Counts both ends of the range: an end 30 days after the start gives 30 +
                        // 1 = 31 and passes, while 31 days gives 32 and is rejected.
                        if((EndDate - StartDate).Days + 1 > 31)
                        {
                            WPFMessageBox.Show("查询间隔不能超过31天", ResourcesHelper.GetResource("Res_Remind"), true);
                            return;
                        }


                        // A null CurrentAccount gives no manager, and the next line then sets the
                        // view to null too, clearing earlier results; the view is built from the
                        // manager before Search is called.
                        HisCompactFlowMng = AccountComprehensiveInfo.CurrentAccount == null ? null : CreditHisCompactFlowMng.GetMng(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, StartDate, EndDate, Symbol);
                        HisFlowCompactsView = HisCompactFlowMng?.CreateView();
                        if (HisCompactFlowMng != null)
                        {
                            HisCompactFlowMng.Search();
                        }
                    });
                }
                return _SearchCommand;
            }
        }

        /// <summary>
        /// The defaults are eight days ago and yesterday, both at the current time of day, so the
        /// range check sees 7 + 1 = 8 days and the end-date check passes.
        /// </summary>
        public DateTime _StartDate = DateTime.Now.AddDays(-8);
        public DateTime _EndDate = DateTime.Now.AddDays(-1);
        public string _Symbol = string.Empty;
        public HisCompactFlowQueryViewModel()
        {
            // The compact-flow subtype supplies the account selection; its AccountChanged event is
            // subscribed only here, in the constructor.
            AccountComprehensiveInfo = new CompactFlowAccountComprehensiveInfoViewModel();
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, EventArgs e)
        {
            // Only the view is cleared; HisCompactFlowMng keeps the previous manager until the
            // next search replaces it.
            HisFlowCompactsView = null;
        }
    }
}
