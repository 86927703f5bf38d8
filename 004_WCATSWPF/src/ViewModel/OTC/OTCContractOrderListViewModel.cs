/*
 * Loads the contract orders behind one swap order summary row and submits the selected ones as a
 * pre-split instruction. The constructor wraps a private collection in a synchronized view guarded
 * by a static lock. When it gets a row, it keeps that row as the query request and builds a
 * selection manager over the same view and lock. OTCGetContractOrderList fetches rows off the UI
 * thread, then swaps the collection contents on the dispatcher. SendCommand asks for confirmation,
 * sends the joined ids of the selected orders, closes the view, and raises PreSplitSuccessed on
 * success.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.OTC
{
    internal class OTCContractOrderListViewModel : CloseableViewModel
    {

        private OTCGetSwapOrderSumItemViewModel _Req;
        public OTCGetSwapOrderSumItemViewModel Req
        {
            get => _Req;
            set
            {
                // Change notification is raised only when a different instance is assigned, so
                // reassigning the same request object does not refresh bindings.
                if (_Req != value)
                {
                    _Req = value;
                    this.OnPropertyChanged(nameof(Req));
                }
            }
        }
        public SyncNeedListCollecitonView ContractOrderListView { get; set; }

        public ItemsSelectionManager SelectionManager { get; set; }


        private bool _IsQuerying = false;
        public bool IsQuerying
        {
            get => _IsQuerying;
            set
            {
                UpdateProperty(ref _IsQuerying, value, nameof(IsQuerying));
            }
        }

        /// <summary>
        /// The lock is static, so every instance of this view model shares it; the view, the
        /// selection manager and the list updates below all use this same object.
        /// </summary>
        static readonly object _SyncContractOrderListLock = new object();
        private ObservableCollectionPlus<OTCGetContractOrderListItemViewModel> _ContractOrderListSource = new ObservableCollectionPlus<OTCGetContractOrderListItemViewModel>();


        public OTCContractOrderListViewModel(OTCGetSwapOrderSumItemViewModel selectItem)
        {
            // The view is built over the private source together with the lock, so edits made
            // under the lock stay in step with what the view exposes.
            this.ContractOrderListView = SyncNeedListCollecitonView.SafeCreateView(_ContractOrderListSource, _SyncContractOrderListLock);
            if (selectItem != null)
            {
                Req = selectItem;
                // The selection manager works on the same view and lock, so it sees exactly the
                // rows the query loads.
                SelectionManager = new ItemsSelectionManager(ContractOrderListView,_SyncContractOrderListLock);
                //选中所有
                SelectionManager.EditCommand.Execute("0");
                // The handlers are attached after the initial select-all runs, so any events
                // raised by that first execution do not reach them.
                SelectionManager.IsAllSelectedChanged += IsAllSelectedChanged;
                SelectionManager.SelectionChanged += SelectionManager_SelectionChanged; ;
            }
        }

        private  void SelectionManager_SelectionChanged()
        {
            // The count is recomputed by enumerating the selected items on every change, not
            // adjusted incrementally.
            SelectCount = SelectionManager.GetSelectedItems<OTCGetContractOrderListItemViewModel>().Count();
        }

        void IsAllSelectedChanged(object sender, EventArgs e)
        {
            // Only the transition to "not all selected" is handled: it zeroes the manager's count
            // and then unticks each item that is still selected; a null or empty selection returns
            // after the count reset.
            if (SelectionManager.IsAllSelected == false)
            {
                SelectionManager.SelectedCount = 0;
                var items = SelectionManager.GetSelectedItems<OTCGetContractOrderListItemViewModel>();
                if (items == null || items.Count == 0)
                {
                    return;
                }

                foreach (var item in items)
                {
                    item.IsSelected = false;
                }
            }
        }


        private int _SelectCount = 0;
        public int SelectCount
        {
            get => _SelectCount;
            set
            {
                UpdateProperty(ref _SelectCount, value, nameof(SelectCount));
            }
        }


        private bool _IsSending = false;
        public bool IsSending
        {
            get
            {
                return _IsSending;
            }
            set
            {
                UpdateProperty(ref _IsSending, value, nameof(IsSending));
            }
        }

        /// <summary>
        /// This is a public delegate field rather than an event; it is invoked only after a send
        /// returns code 0.
        /// </summary>
        public EventHandler PreSplitSuccessed;

        private ICommand _SendCommand;
        public ICommand SendCommand
        {
            get
            {
                if (_SendCommand == null)
                {
                    // 初始化Command
                    _SendCommand = new RelayCommand(o =>
                    {
                        if (!MessageBoxUtils.WPFMessageBox.YesNo(ResourcesHelper.GetResource("Res_ConfirmWhetherToSubmit")))
                            return;
                        OTCPutSplitInstr();

                    },
                    o =>
                    {
                        // While a send is in flight the command reports it cannot execute, which
                        // blocks a second submission from the same screen.
                        return !IsSending;
                    });

                }
                return _SendCommand;
            }
        }
        private async void OTCPutSplitInstr()
        {
            IsSending = true;
            var SelectedItem = SelectionManager.GetSelectedItems<OTCGetContractOrderListItemViewModel>().ToList();
            if (SelectedItem == null || SelectedItem.Count == 0)
            {
                //界面所有选中按钮已经限制点击按钮时正在发送，所有理论不应该在进入这里，为避免意外直接返回，不能使用FinallyUnpackWrapUp包裹
                return;
            }
            // Each of contract, account and account type comes from the first selected item with a
            // non-empty value. For example, if items carry ContractID "", "C1" and "C2", then "C1"
            // is used; if none has one, null is passed.
            var Contractid = SelectedItem.FirstOrDefault(x => !string.IsNullOrEmpty(x.ContractID))?.ContractID;
            var Account = SelectedItem.FirstOrDefault(x => !string.IsNullOrEmpty(x.Acct))?.Acct;
            var AcctType = SelectedItem.FirstOrDefault(x => !string.IsNullOrEmpty(x.AcctType))?.AcctType;
            // All selected order ids go out as one comma-separated string, e.g. items A1, A2 and
            // A3 give "A1,A2,A3".
            string orderid = string.Join(",", SelectedItem.Select(p => p.OrderId));
            CRetVal<string> ret3 = await  CATSAwaitAdapter.OTCPutSplitInstr(AcctType, Account, Contractid, orderid);
            // The flag is cleared before the view closes and whatever the outcome, so the command
            // becomes executable again.
            IsSending = false;
            
            // 发送完成后默认跳转至合约单界面
            CloseCommand.Execute(null); //CloseCommand调用是底层抽象类的命令
            //提示框都在最后执行
            if (ret3 != null && ret3.nRetCode == 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_PreSplitInstructionsGeneratedSuccessfully"), ResourcesHelper.GetResource("Res_Remind"), true);
                // Selection state and the displayed count are reset only on success; on failure
                // the selection is left as it was.
                SelectionManager.IsAllSelected = false;
                SelectCount = 0;
                PreSplitSuccessed?.Invoke(this, new EventArgs());
            }
            else
            {
                // If ret3 is null, string.Format renders both placeholders empty, so the message
                // still shows without a code.
                MessageBoxUtils.WPFMessageBox.Show(string.Format(ResourcesHelper.GetResource("Res_FailedToGeneratePreSplitInstruction"), ret3?.nRetCode, ret3?.sErrorMsg), ResourcesHelper.GetResource("Res_Remind"), true);
                WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCPutSplitInstr failed:{ret3?.nRetCode}_{ret3?.sErrorMsg}");
            }
        }

        /// <summary>
        /// OTC拆分指令页面查询合约单请求
        /// </summary>
        /// <returns></returns>
        public async Task OTCGetContractOrderList()
        {
            IsQuerying = true;
            // Both ret and ContractOrderList are captured by the worker lambda, which fills them,
            // and by the continuation, which reads them on the UI thread.
            CRetVal<List<OTCGetContractOrderListItem>> ret = new();
            List<OTCGetContractOrderListItemViewModel> ContractOrderList = new List<OTCGetContractOrderListItemViewModel>();
            await Task.Run(async () =>
            {
                
                ret = await CATSAwaitAdapter.OTCGetContractOrderList(Req.AcctType, Req.Acct, Req.Symbol, Req.TradeType, Req.OrderDate);
                
                // Rows are built only for return code 0; null entries in the result are skipped,
                // so the list may be shorter than the reply.
                if (ret?.nRetCode == 0)
                {
                    if (ret?.retVal is not null)
                    {
                        //只需要挑选指定字段，内部极少量构建，无需构建太重的线程
                        foreach (OTCGetContractOrderListItem item in ret.retVal)
                        {
                            if (item != null)
                            {
                                var op = new OTCGetContractOrderListItemViewModel();
                                OTCServiceUtils.CopyOTCGetContractOrderList(op, item);
                                ContractOrderList.Add(op);
                            }

                        }
                    }
                }
            }).ContinueWith(x =>
            {
                // 等待完成后更新 UI（由于底层API的应答线程是非UI线程，这里显式切换到UI线程绑定数据）
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Every branch clears the collection, and only a successful reply with a
                    // non-null result repopulates it, so a failed query leaves an empty list
                    // rather than stale rows.
                    if (ret?.nRetCode == 0)
                    {
                        if (ret?.retVal is not null)
                        {
                            lock (_SyncContractOrderListLock)
                            {
                                _ContractOrderListSource.Clear();
                                _ContractOrderListSource.InsertRange(ContractOrderList);
                            }
                        }
                        else
                        {
                            lock (_SyncContractOrderListLock)
                            {
                                _ContractOrderListSource.Clear();
                            }
                            WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetContractOrderList failed:{ret.nRetCode}_{ret.sErrorMsg}");
                        }
                    }
                    else
                    {
                        lock (_SyncContractOrderListLock)
                        {
                            _ContractOrderListSource.Clear();
                        }
                        WHelper.AppendEventLog(LogLevel.Debug, $"Biz OTCGetContractOrderList failed:{ret?.nRetCode}_{ret?.sErrorMsg}");
                    }
                });
            });
            // The querying flag is reset on the dispatcher after the list update.
            // InvalidateRequerySuggested then makes WPF re-evaluate CanExecute on bound commands
            // such as SendCommand.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsQuerying = false;
                // 刷新 Command 状态
                CommandManager.InvalidateRequerySuggested();
            }));
        }
    }
}
