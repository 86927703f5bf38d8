/*
 * Lists the maturity rows of one credit account for the lending screen and exports them. The
 * constructor narrows its own account view to credit accounts that have a lending fund account.
 * After that, each account change and each RefreshCommand run LoadExpireInfo, which awaits the
 * adapter query and then replaces the rows under the lock shared with ExpireView. IsQuerying is
 * true while a query is awaited, and it gates only RefreshCommand.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 到期管理: the maturity rows (NC-0021) of the selected credit account, queried through
    /// QueryAgreeMarginMonitorInfo for today, optionally for one symbol.
    /// </summary>
    public class ExpireManageViewModel : BaseViewModel
    {
        private ObservableCollection<ExpireManageInputViewModel> _ExpireSource = new ObservableCollection<ExpireManageInputViewModel>();
        /// <summary>
        /// Static, so every instance shares one lock. ExpireView is created with this lock, and
        /// _ExpireSource is only changed while holding it.
        /// </summary>
        private static readonly object _SyncExpireLock = new object();
        /// <summary>
        /// Replaced in the constructor by the account view's own SyncObject when that view is a
        /// SyncNeedListCollecitonView, so filtering and refreshing lock the same object as the
        /// view; otherwise a new object is kept.
        /// </summary>
        private object _SyncLoginAcctObject = new object();

        /// <summary>
        /// 集合视图
        /// </summary>
        public SyncNeedListCollecitonView ExpireView { get; set; }

        /// <summary>
        /// Only credit accounts with a fund account for the lending service are offered; the rows
        /// load on an account change or on refresh.
        /// </summary>
        public ExpireManageViewModel()
        {
            ExpireView = SyncNeedListCollecitonView.SafeCreateView(_ExpireSource, _SyncExpireLock);
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();

            _SyncLoginAcctObject = (AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
            lock (_SyncLoginAcctObject)
            {
                // The filter is added inside DeferRefresh, so the view is filtered once, when the
                // block ends, and the first position is then chosen among the accepted accounts.
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    AccountComprehensiveInfo.LoginedAccountsView.Filter += item =>
                    {
                        var actModel = item as DataModel.ModelAccount;
                        if (actModel == null)
                        {
                            return false;
                        }
                        // An account is accepted only when its type is a credit type and a lending
                        // fund account is found for it. Items that are not ModelAccount are
                        // hidden.
                        return CATSBizBase.IsCreditAcct(actModel.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(actModel.AcctType, actModel.Account) != null;
                    };
                }
                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }
            SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;
            // Subscribed after the first selection above, so a selection made during construction
            // does not reach this handler and the constructor itself runs no query.
            AccountComprehensiveInfo.AccountChanged += AccountComprehensiveInfo_AccountChanged;
            Order = new OrderViewModel();
        }

        private void AccountLoginChanged(object sender, System.EventArgs e)
        {
            lock (_SyncLoginAcctObject)
            {
                AccountComprehensiveInfo.LoginedAccountsView.Refresh();
            }
        }

        /// <summary>
        /// Skipped when no account is selected. A failed query clears the rows and tells why.
        /// </summary>
        public async void LoadExpireInfo()
        {
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }

            IsQuerying = true;
            // A symbol that is null, empty or only spaces is sent as an empty string.
            string symbol = string.IsNullOrWhiteSpace(Order?.Symbol) ? string.Empty : Order.Symbol;
            CRetVal<List<ExpireManageInputViewModel>> retVal = await CATSAwaitAdapter.QueryAgreeMarginMonitorInfo(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, string.Empty, symbol);
            IsQuerying = false;

            // The rows are cleared even when the query fails, so a failed query leaves an empty
            // list rather than the previous account's rows.
            lock (_SyncExpireLock)
            {
                _ExpireSource.Clear();
                if (retVal != null && retVal.nRetCode == 0 && retVal.retVal != null)
                {
                    _ExpireSource.AddRange(retVal.retVal);
                }
            }
            // A success code with a null list shows no message. A null result shows [] with no
            // error text, because interpolating null gives an empty string.
            if (retVal == null || retVal.nRetCode != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show($"到期信息查询失败: [{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
            }
            // Runs on the dispatcher so that RefreshCommand, whose CanExecute reads IsQuerying, is
            // asked again and re-enabled.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// 账户
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get { return _AccountComprehensiveInfo; } set { this.UpdateProperty(ref _AccountComprehensiveInfo, value); } }

        /// <summary>
        /// 委托 (the symbol filter)
        /// </summary>
        public OrderViewModel Order { get { return _Order; } set { this.UpdateProperty(ref _Order, value); } }

        /// <summary>
        /// 是否查询中
        /// </summary>
        public bool IsQuerying { get { return _IsQuerying; } set { this.UpdateProperty(ref _IsQuerying, value); } }

        private ICommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand((param) => LoadExpireInfo(), (param) => !IsQuerying);
                }
                return _RefreshCommand;
            }
        }

        /// <summary>
        /// Exports the rows shown (ExportDataType.ExpireInfo: GetExpireInfoCSVData's columns).
        /// </summary>
        private ICommand _ExportCommand;
        public ICommand ExportCommand
        {
            get
            {
                if (_ExportCommand == null)
                {
                    _ExportCommand = new RelayCommand((param) => ExportData.ExportDataCommand.Execute(new object[] { ExpireView, ExportDataType.ExpireInfo }));
                }
                return _ExportCommand;
            }
        }

        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            // Not gated by IsQuerying: an account change during a running query starts a second
            // query, and whichever answer is applied last fills the rows.
            LoadExpireInfo();
        }

        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private OrderViewModel _Order;
        private bool _IsQuerying;
    }
}
