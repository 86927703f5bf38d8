/*
 * Loads cash info rows for the current credit account into _CashinfoSource, which CashinfoView
 * shows under a lock shared by all instances. The account list is limited to credit accounts that
 * SecuritiesLendingHelper has fund info for, and is filtered again when the helper reports
 * accounts available. LoadCashinfo runs on every account change and through RefreshCommand, whose
 * CanExecute is false while IsQuerying is true.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// 头寸信息ViewModel
    /// </summary>
    public class AgreeMarginCashInfoViewModel : BaseViewModel
    {
        private ObservableCollection<CashinfoQueryViewModel> _CashinfoSource = new ObservableCollection<CashinfoQueryViewModel>();
        /// <summary>
        /// 集合视图
        /// </summary>
        public SyncNeedListCollecitonView CashinfoView { get; set; }
        /// <summary>
        /// Static, so the view and the collection updates of every instance take the same lock.
        /// </summary>
        private static readonly object _SyncCashInfoLock = new object();
        private object _SyncLoginAcctObject = new object();
       
        public AgreeMarginCashInfoViewModel()
        {
            CashinfoView = SyncNeedListCollecitonView.SafeCreateView(_CashinfoSource, _SyncCashInfoLock);
            AccountComprehensiveInfo = new CreditAccountComprehensiveInfoViewModel();

            _SyncLoginAcctObject = (AccountComprehensiveInfo.LoginedAccountsView as SyncNeedListCollecitonView)?.SyncObject ?? new object();
            lock (_SyncLoginAcctObject)
            {
                using (AccountComprehensiveInfo.LoginedAccountsView.DeferRefresh())
                {
                    AccountComprehensiveInfo.LoginedAccountsView.Filter += item =>
                    {
                        var actModel = item as DataModel.ModelAccount;
                        if (actModel == null)
                        {
                            return false;
                        }
                        return CATSBizBase.IsCreditAcct(actModel.AcctType) && SecuritiesLendingHelper.GetFundAcctInfo(actModel.AcctType, actModel.Account) != null;
                    };
                }
                AccountComprehensiveInfo.LoginedAccountsView.MoveCurrentToPosition(0);
            }
            SecuritiesLendingHelper.CreditAcctAvaliabled += AccountLoginChanged;
            // AccountChanged is subscribed only after the first account is selected, so that
            // selection does not reach LoadCashinfo through this handler. The constructor itself
            // queries nothing.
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

        #region 命令区

        public async void LoadCashinfo()
        {
            // With no current account it returns before touching the busy flag or the rows, so the
            // previous rows stay.
            if (AccountComprehensiveInfo.CurrentAccount == null)
            {
                return;
            }

            IsQuerying = true;
            string symbol = string.Empty;
            if (!string.IsNullOrWhiteSpace(Order?.Symbol))
            {
                // An entered symbol passes through WHelper.RipExchange before the query; a blank
                // one is sent as an empty string.
                symbol = WHelper.RipExchange(Order.Symbol);
            }

            CRetVal<List<CashinfoQueryItem>> retVal = null;
            retVal = await CATSAwaitAdapter.QueryMarginCashinfo(AccountComprehensiveInfo.CurrentAccount.AcctType, AccountComprehensiveInfo.CurrentAccount.Account, symbol);

            IsQuerying = false;

            if (retVal != null && retVal.nRetCode == 0 && retVal.retVal != null)
            {
                var querylist = new List<CashinfoQueryViewModel>();
                // Null entries are skipped, and each other item is copied into a new
                // CashinfoQueryViewModel. The list is built outside the lock so that the lock
                // covers only the clear and refill.
                foreach (var srcCash in retVal.retVal)
                {
                    if (srcCash == null)
                    {
                        continue;
                    }
                    var model = new CashinfoQueryViewModel();
                    ContractVoucherUtils.CopyCashinfo(model, srcCash);
                    querylist.Add(model);
                }
                lock (_SyncCashInfoLock)
                {
                    _CashinfoSource.Clear();
                    _CashinfoSource.AddRange(querylist);
                }

            }
            else
            {
                lock (_SyncCashInfoLock)
                {
                    // Any failure, including a null reply or a null list with code 0, empties the
                    // grid and shows the code and message; the message box is shown while the lock
                    // is still held.
                    _CashinfoSource.Clear();

                    MessageBoxUtils.WPFMessageBox.Show($"头寸信息查询失败: [{retVal?.nRetCode}]{retVal?.sErrorMsg}", ResourcesHelper.GetResource("Res_Remind"));
                }
            }
            // Re-queries CanExecute so the refresh button enables again after IsQuerying is
            // cleared.
            await Application.Current.Dispatcher.BeginInvoke(() =>
            {
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            });
        }
        #endregion

        #region 属性

        /// <summary>
        /// 账户
        /// </summary>
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo { get { return _AccountComprehensiveInfo; } set { this.UpdateProperty(ref _AccountComprehensiveInfo, value); } }
        /// <summary>
        /// 委托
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
                    _RefreshCommand = new RelayCommand((param) => LoadCashinfo(),
                                (param) => { return !IsQuerying; });
                }
                return _RefreshCommand;
            }
        }
 
        #endregion

        #region 私有方法

        /// <summary>
        /// 账户切换触发请求
        /// </summary>
        private void AccountComprehensiveInfo_AccountChanged(object sender, System.EventArgs e)
        {
            // Called directly rather than through RefreshCommand, so an account change starts a
            // query even while another is in flight. Replies carry no version, so whichever
            // finishes last fills the grid.
            LoadCashinfo();
        }
        #endregion


        #region 字段

        //基本界面成员
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        private OrderViewModel _Order;
        private bool _IsQuerying;

        #endregion
    }
}
