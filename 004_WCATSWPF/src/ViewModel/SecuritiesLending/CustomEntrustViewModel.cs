/*
 * Lists margin-apply orders for the current account and lets the user agree to or reject the
 * selected ones. The constructor wraps the observable collection in a synchronized view keyed by
 * ViewLock and builds a selection manager over that view. Loading the view, or running the refresh
 * command, queries the adapter and refills the collection under a lock. The confirm and reject
 * commands take the selected rows and send one adapter call per row, in sequence, on a worker task
 * behind a wait window. They then show a count of failures and successes and refresh the list
 * again.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.SecuritiesLending;
using WCATSWPF.ViewModel.Trade;
using System.Collections.Concurrent;

namespace WCATSWPF.ViewModel.SecuritiesLending
{

	/// <summary>
	/// 定制合约查询
	/// </summary>
    public class CustomEntrustViewModel : CloseableViewModel
    {
        /// <summary>
        /// Source of the account type and account ID sent in every query and confirm/reject call.
        /// It is set once in the constructor; if it or its CurrentAccount is null, both IDs come
        /// out null through the ?. chains.
        /// </summary>
        private AccountComprehensiveInfoViewModel _AccountComprehensiveInfo;
        public AccountComprehensiveInfoViewModel AccountComprehensiveInfo
        {
            get { return _AccountComprehensiveInfo; }
            private set
            {
                if (_AccountComprehensiveInfo != value)
                {
                    _AccountComprehensiveInfo = value;
                    OnPropertyChanged("AccountComprehensiveInfo");
                }
            }
        }
        /// <summary>
        /// Rows from the last successful query. RefreshCustomeEntrustData clears and refills this
        /// same instance, so the view built over it in the constructor stays attached. Assigning a
        /// new collection through the setter would not rebind CollctionView.
        /// </summary>
        private ObservableCollection<ContractVoucherInputViewModel> _ContractVoucherEntrustRspDataSource = new ObservableCollection<ContractVoucherInputViewModel>();
        public ObservableCollection<ContractVoucherInputViewModel> ContractVoucherEntrustRspDataSource
        {
            get { return _ContractVoucherEntrustRspDataSource; }
            set
            {
                if (_ContractVoucherEntrustRspDataSource != value)
                {
                    _ContractVoucherEntrustRspDataSource = value;
                    OnPropertyChanged("ContractVoucherEntrustRspDataSource");
                }
            }
        }

        /// <summary>
        /// The same lock object is handed to both the synchronized view and the selection manager,
        /// so they share one lock for this collection.
        /// </summary>
        public object ViewLock { get; private set; } = new object();
        /// <summary>
        /// Supplies the lock held while the collection is cleared and refilled, so those steps run
        /// as one block under that lock.
        /// </summary>
        private CollectionSynchronization ColSync { get; set; } = new CollectionSynchronization();

        private SyncNeedListCollecitonView collectionView;
        public SyncNeedListCollecitonView CollctionView
        {
            get { return collectionView; }
            set
            {
                if (collectionView != value)
                {
                    collectionView = value;
                    OnPropertyChanged("CollctionView");
                }
            }
        }

        /// <summary>
        /// Built in the constructor over CollctionView; the confirm and reject commands read
        /// SelectedCount and the selected items from it.
        /// </summary>
        public ItemsSelectionManager SelectionManager { get; set; }


        public CustomEntrustViewModel(AccountComprehensiveInfoViewModel account) : base()
        {
            this.AccountComprehensiveInfo = account;
            // The view must exist before the selection manager, which is constructed over it on
            // the next line.
            CollctionView = SyncNeedListCollecitonView.SafeCreateView(_ContractVoucherEntrustRspDataSource, this.ViewLock);
            SelectionManager = new ItemsSelectionManager(this.CollctionView, ViewLock);
            // Runs once with the argument "0", right after the manager is built and before any
            // rows are loaded.
            SelectionManager.EditCommand.Execute("0");
        }
        /// <summary>
        /// Loads the list whenever the base class reports a load. The call is not awaited, so
        /// OnLoad returns before the query finishes.
        /// </summary>
        protected override void OnLoad(object param)
        {
            SyncRefreshCustomeEntrustData();
        }
        private ICommand _RefreshEntrustDataCommand;
        public ICommand RefreshEntrustDataCommand
        {
            get
            {
                if (_RefreshEntrustDataCommand == null)
                {
                    // Created on first read and cached, so every binding reuses one command
                    // instance; the command parameter is ignored.
                    _RefreshEntrustDataCommand = new RelayCommand((o) =>
                    {
                        SyncRefreshCustomeEntrustData();
                    });
                }
                return _RefreshEntrustDataCommand;
            }
        }
        /// <summary>
        /// Fire-and-forget wrapper that awaits the query and shows a message only on a non-success
        /// code. For example, code 5 with message m shows the failure prefix followed by [5]m;
        /// success shows nothing.
        /// </summary>
        private async void SyncRefreshCustomeEntrustData()
        {
            var ret = await this.RefreshCustomeEntrustData();
            if (ret.Item1 != (int)ErrorCode.ec_success)
            {
                MessageBoxUtils.WPFMessageBox.Show($"{"委托查询失败:"}[{ret.Item1}]{ret.Item2}", ResourcesHelper.GetResource("Res_Remind"));
            }
        }

        /// <summary>
        /// Returns (code, message) in one of three ways: -1 with a fixed text when the adapter
        /// returns null; the success code after repopulating the collection; or the server's code
        /// and message after logging an error.
        /// </summary>
        private async Task<Tuple<int, string>> RefreshCustomeEntrustData()
        {
            string sAcctType = this.AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string sAcctID = this.AccountComprehensiveInfo?.CurrentAccount?.Account;
            // All remaining filters are sent as empty strings; only the account type and ID vary
            // between calls.
            string sStockTransAcct = "";
            string sTransDate = "";
            string sNextTransDate = "";
            string sTransCode = "";
            string sOrderId = "";
            string sStatus = "";
            string sRspCode = "";
            string sOrderContractID = "";

            var convObj = await CATSAdapter.CATSAwaitAdapter.QueryCreditAgreeMarginApplyOrder(sAcctType, sAcctID, sStockTransAcct, sTransDate, sNextTransDate, sTransCode, sOrderId, sStatus, sRspCode, sOrderContractID);

            if (convObj == null)
            {
                return new Tuple<int, string>(-1, "委托查询失败");
            }
            if (convObj != null && convObj.nRetCode == (int)ErrorCode.ec_success)
            {
                lock (ColSync.GetCollectionSyncLock())
                {
                    // The list is cleared inside the lock before anything is added, so a null or
                    // empty result leaves it empty rather than keeping stale rows.
                    ContractVoucherEntrustRspDataSource.Clear();
                    List<ContractVoucherInputViewModel> retVal = convObj.retVal;
                    if (retVal != null && retVal.Count > 0)
                    {
                        retVal.ForEach((p) => ContractVoucherEntrustRspDataSource.Add(p));
                    }
                }
                return new Tuple<int, string>((int)ErrorCode.ec_success, "委托查询成功");
            }
            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "NewZZSvc_NC0007 message query error : " + convObj?.sErrorMsg);
            return new Tuple<int, string>(convObj.nRetCode, convObj.sErrorMsg);
        }
        private ICommand _ConfirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                if (_ConfirmCommand == null)
                {
                    // Refuses to run with nothing selected; otherwise it hands the selected rows
                    // to the batch routine without awaiting it.
                    _ConfirmCommand = new RelayCommand((o) =>
                    {
                        if (SelectionManager.SelectedCount == 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请至少选择一条记录进行同意操作");
                            return;
                        }
                        var selectedItems = SelectionManager.GetSelectedItems<ContractVoucherInputViewModel>();

                        SyncConfirmEntrustData(selectedItems);
                    });
                }
                return _ConfirmCommand;
            }
        }

        /// <summary>
        /// Does nothing for a null or empty list. Each request is awaited before the next starts,
        /// so the counters and the builder are touched by one flow only, and the summary reads them
        /// after the task ends. With three rows and one failure, it reports 1 failed and 2
        /// succeeded and lists that one message; each failure message ends with a CRLF.
        /// </summary>
        private async void SyncConfirmEntrustData(IList<ContractVoucherInputViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0, successcount = 0;
                var sb = new System.Text.StringBuilder();

                var waitWidow = SecuritiesLendingHelper.ShowWaitWindow();
                await Task.Run(async () => // 保持异步
                {
                    foreach (var mod in listmods)
                    {
                        var convObj = await this.ConfirmEntrustData(mod);
                        if (convObj.Item1 != (int)ErrorCode.ec_success)
                        {
                            failcount++;
                            sb.Append(convObj.Item2);
                            sb.Append("\r\n");
                        }
                        else
                        {
                            successcount++;
                        }
                    }
                });
                // The window closes only after every request has returned. The summary is shown
                // next, and then the list is reloaded to reflect the new states.
                waitWidow.Close();
                MessageBoxUtils.WPFMessageBox.Show($"{"定制同意结果: "}[失败= {failcount} 条],[成功= {successcount} 条]." + "\r\n\r\n" + (failcount > 0 ? "失败结果如下:\r\n\r\n" + sb.ToString() : string.Empty),
                    ResourcesHelper.GetResource("Res_Remind"));

                SyncRefreshCustomeEntrustData();
            }
        }

        /// <summary>
        /// Same flow as SyncConfirmEntrustData, but it calls RejectEntrustData and uses the reject
        /// wording in the summary.
        /// </summary>
        private async void SyncRejectEntrustData(IList<ContractVoucherInputViewModel> listmods)
        {
            if (listmods != null && listmods.Count > 0)
            {
                int failcount = 0, successcount = 0;
                var sb = new System.Text.StringBuilder();
                
                var waitWidow = SecuritiesLendingHelper.ShowWaitWindow();
                await Task.Run(async () => // 保持异步
                {
                    foreach (var mod in listmods)
                    {
                        var convObj = await this.RejectEntrustData(mod);
                        if (convObj.Item1 != (int)ErrorCode.ec_success)
                        {
                            failcount++;
                            sb.Append(convObj.Item2);
                            sb.Append("\r\n");
                        }
                        else
                        {
                            successcount++;
                        }
                    }
                });
                waitWidow.Close();
                MessageBoxUtils.WPFMessageBox.Show($"{"定制拒绝结果: "}[失败= {failcount} 条],[成功= {successcount} 条]." + "\r\n\r\n" + (failcount > 0 ? "失败结果如下:\r\n\r\n" + sb.ToString() : string.Empty),
                    ResourcesHelper.GetResource("Res_Remind"));

                SyncRefreshCustomeEntrustData();
            }
        }

        /// <summary>
        /// Sends the row's ORDER_ID with operation "1" to the same adapter call that the reject
        /// path uses with "2". The result tuple follows the same pattern as the query: -1, success,
        /// or a logged server error.
        /// </summary>
        private async Task<Tuple<int, string>> ConfirmEntrustData(ContractVoucherInputViewModel mod)
        {
            string sAcctType = this.AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string sAcctID = this.AccountComprehensiveInfo?.CurrentAccount?.Account;
            string sOrderId = mod.ORDER_ID;
            string operation = "1";

            var convObj = await CATSAdapter.CATSAwaitAdapter.DoAgreeMarginCustomSolutionConfirm(sAcctType, sAcctID, sOrderId, operation);

            if (convObj == null)
            {
                return new Tuple<int, string>(-1, "定制确认失败");
            }
            if (convObj.nRetCode == (int)ErrorCode.ec_success)
            {
                return new Tuple<int, string>((int)ErrorCode.ec_success, "定制确认成功");
            }
            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "NewZZSvc_NC0011 message query error : " + convObj?.sErrorMsg);
            return new Tuple<int, string>(convObj.nRetCode, convObj.sErrorMsg);
        }
        /// <summary>
        /// Differs from ConfirmEntrustData only in sending "2" and in its messages. mod?. yields a
        /// null order ID for a null row instead of throwing.
        /// </summary>
        private async Task<Tuple<int, string>> RejectEntrustData(ContractVoucherInputViewModel mod)
        {
            string sAcctType = this.AccountComprehensiveInfo?.CurrentAccount?.AcctType;
            string sAcctID = this.AccountComprehensiveInfo?.CurrentAccount?.Account;
            string sOrderId = mod?.ORDER_ID;
            string operation = "2";

            var convObj = await CATSAdapter.CATSAwaitAdapter.DoAgreeMarginCustomSolutionConfirm(sAcctType, sAcctID, sOrderId, operation);

            if (convObj == null)
            {
                return new Tuple<int, string>(-1, "定制拒绝失败");
            }
            if (convObj.nRetCode == (int)ErrorCode.ec_success)
            {
                return new Tuple<int, string>((int)ErrorCode.ec_success, "定制拒绝成功");
            }
            WCATSWPF.Helper.WHelper.AppendEventLog(WCATSWPF.Const.LogLevel.Error, "NewZZSvc_NC0011 message query error : " + convObj?.sErrorMsg);
            return new Tuple<int, string>(convObj.nRetCode, convObj.sErrorMsg);
        }

        private ICommand _RejectCommand;
        public ICommand RejectCommand
        {
            get
            {
                if (_RejectCommand == null)
                {
                    // Mirrors ConfirmCommand: it blocks an empty selection with a prompt, and
                    // otherwise passes the selected rows to SyncRejectEntrustData.
                    _RejectCommand = new RelayCommand((o) =>
                    {
                        if (SelectionManager.SelectedCount == 0)
                        {
                            MessageBoxUtils.WPFMessageBox.Show("请至少选择一条记录进行拒绝操作");
                            return;
                        }
                        var selectedItems = SelectionManager.GetSelectedItems<ContractVoucherInputViewModel>();

                        SyncRejectEntrustData(selectedItems);
                    });
                }
                return _RejectCommand;
            }
        }

    }
}
