/*
 * Loads algorithm strategy instances and the order updates of their accounts from the server, then
 * imports them into the local algo and account managers. Construction starts QueryHAInfo on a
 * worker task, which fills Instances, SubAcctOrderUpdates, OrderUpdates, ExecStatisUpdates and
 * UnknownOrderUpdates, then raises QuerySuccessEvent or QueryFailEvent. The success handler asks
 * the user and, on Yes, runs ImportCommand, which calls Dispatch. Dispatch pushes instances first
 * and waits until AlgoInstanceUpdateEvent has reported each one before pushing execution
 * statistics and orders; with no instances it pushes orders at once. IsInTransction is checked
 * before a query or import starts, and DispatchDoneEvent closes the view and clears the
 * collections.
 */
using CATSBizManager_CSharp;
using Google.FlatBuffers;
using protocol;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.Common;

namespace WCATSWPF.HA
{
    /// <summary>
    /// Its working state lives in the five collections below, which Clear empties together.
    /// Progress is exposed through IsInTransction, HasQueryComplete and TransactionText.
    /// </summary>
    public class HAStrategyViewModel : CloseableViewModel
    {
        /// <summary>
        /// Request names passed to CATSUtilityAdapter.QueryFlatBuffer: the first fetches algo
        /// instances for the CATS account, and the second fetches one page of one account's order
        /// updates.
        /// </summary>
        private static readonly string InstanceReqName = "HA_getAlgoInstance";
        private static readonly string OrderUpdateReqName = "HA_getOrderUpdates";

        #region property+command+event
        private ICommand _ImportCommand = null;
        public ICommand ImportCommand
        {
            get
            {
                if (_ImportCommand == null)
                {
                    // Execute repeats the CanExecute test because Execute is also called directly
                    // by the query-success handler. When both collections are empty it shows a
                    // notice instead of dispatching.
                    _ImportCommand = new RelayCommand(param =>
                    {
                        if (HasQueryComplete && !IsInTransction)
                        {
                            if(Instances.Count > 0 || OrderUpdates.Count > 0)
                                Dispatch();
                            else
                                MessageBoxUtils.WPFMessageBox.Show(LanguageMgr.GetWords("Res_NoDataToImport"), LanguageMgr.GetWords("Res_Remind"), true);
                        }
                    }, param =>
                    {
                        return (!IsInTransction && HasQueryComplete);
                    });
                }
                return _ImportCommand;
            }
        }
        private ICommand _QueryCommand = null;
        public ICommand QueryCommand
        {
            get
            {
                if (_QueryCommand == null)
                {
                    // Query is enabled whenever nothing is running and does not require an earlier
                    // query to have completed, so it also serves as the retry after a failure.
                    _QueryCommand = new RelayCommand(param =>
                    {
                        this.QueryHAInfo();
                    }, param =>
                    {
                        return (!IsInTransction);
                    });
                }
                return _QueryCommand;
            }
        }
        /// <summary>
        /// True while a query or an import runs; the setter is private, so only this class's query
        /// and dispatch code changes it.
        /// </summary>
        private bool _IsInTransction = false;
        public bool IsInTransction
        {
            get
            {
                return _IsInTransction;
            }
            private set
            {
                if (_IsInTransction != value)
                {
                    _IsInTransction = value;
                    this.OnPropertyChanged("IsInTransction");
                    // The setter is reached from worker threads in QueryHAInfoAsync, so the
                    // requery of command CanExecute states is queued to the UI dispatcher;
                    // otherwise the Import and Query commands could keep stale enabled states.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        /// <summary>
        /// Progress text set at each loading step and emptied whenever a query or import ends or
        /// fails.
        /// </summary>
        private string _TransactionText = string.Empty;
        public string TransactionText
        {
            get
            {
                return _TransactionText;
            }
            set
            {
                if (_TransactionText != value)
                {
                    _TransactionText = value;
                    this.OnPropertyChanged("TransactionText");
                }
            }
        }
        /// <summary>
        /// Set true only after a full successful query and set false at the start of each query and
        /// on exceptions; both ImportCommand and Dispatch require it.
        /// </summary>
        private bool _HasQueryComplete = false;
        public bool HasQueryComplete
        {
            get
            {
                return _HasQueryComplete;
            }
            set
            {
                if (_HasQueryComplete != value)
                {
                    _HasQueryComplete = value;
                    this.OnPropertyChanged("HasQueryComplete");
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }));
                }
            }
        }
        /// <summary>
        /// Private events raised after a null check; the constructor attaches the three handlers
        /// below, and each handler marshals its work to the UI dispatcher.
        /// </summary>
        private event EventHandler QuerySuccessEvent;
        private event Action<string> QueryFailEvent;
        private event EventHandler DispatchDoneEvent;
        #endregion

        public ObservableCollection<AlgoInstanceInfoEx> Instances { get; private set; } = new ObservableCollection<AlgoInstanceInfoEx>();
        /// <summary>
        /// Order updates grouped by the (account type, account) pair, as each account's paged query
        /// returned them. Dispatch and the instance-update handler pass each list to
        /// UpdateWhenOrderUpdate.
        /// </summary>
        public Dictionary<System.Tuple<string, string>, List<CATSBizOrderUpdate>> SubAcctOrderUpdates { get; private set; } = new Dictionary<System.Tuple<string, string>, List<CATSBizOrderUpdate>>();
        /// <summary>
        /// The same orders keyed by order number alone. If two accounts return the same number, the
        /// later account's order replaces the earlier one here, though both stay in
        /// SubAcctOrderUpdates. The import prompt counts this dictionary.
        /// </summary>
        public Dictionary<string, CATSBizOrderUpdate> OrderUpdates { get; private set; } = new Dictionary<string, CATSBizOrderUpdate>();
        /// <summary>
        /// Statistics derived from OrderUpdates after the merge with local orders; pushed only once
        /// every imported instance has been reported back, or not at all when there are no
        /// instances.
        /// </summary>
        public List<CATSBizAlgoExecStaticUpdate> ExecStatisUpdates = new List<CATSBizAlgoExecStaticUpdate>();
        /// <summary>
        /// Local orders whose number the server did not return and whose m_strCorrType is
        /// "UNKNOWN"; shown to the user in a dialog after import.
        /// </summary>
        public List<CATSBizOrderUpdate> UnknownOrderUpdates { get; private set; } = new List<CATSBizOrderUpdate>();

        /// <summary>
        /// Loading starts as soon as the view model is created; no separate load call is needed.
        /// </summary>
        public HAStrategyViewModel():base()
        {
            this.QueryHAInfo();
            this.QuerySuccessEvent += HAStrategyViewModel_QuerySuccessEvent;
            this.QueryFailEvent += HAStrategyViewModel_QueryFailEvent;
            this.DispatchDoneEvent += HAStrategyViewModel_DispatchDoneEvent;
        }

        /// <summary>
        /// On the UI thread it closes this view first. If unknown orders were found, it shows them
        /// in a modal window owned by the main window. Because ShowDialog blocks, Clear and the
        /// completion notice run only after that window is closed.
        /// </summary>
        private void HAStrategyViewModel_DispatchDoneEvent(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                this.CloseCommand.Execute(null);
                if (this.UnknownOrderUpdates.Count > 0)
                {
                    HAUnknownOrderUpdatesViewModel viewModel = new HAUnknownOrderUpdatesViewModel(this.UnknownOrderUpdates);
                    DefaultWindow window = new DefaultWindow()
                    {
                        Title = LanguageMgr.GetWords("Res_SuspiciousOrderConfirmation"),
                        ShowInTaskbar = false,
                        ResizeMode = ResizeMode.NoResize,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                        Owner = Application.Current.MainWindow,
                        Width = 900,
                        Height = 600,
                        Content = viewModel
                    };
                    // The dialog's view model closes its own window through RequestClose, which
                    // lets ShowDialog return.
                    viewModel.RequestClose += (object o, EventArgs e1) =>
                    {
                        window.Close();
                    };
                    window.ShowDialog();
                }
                this.Clear();
                MessageBoxUtils.WPFMessageBox.Show(LanguageMgr.GetWords("Res_AlgoOrderStrategyAndOrderDataIsImportedAlready"), LanguageMgr.GetWords("Res_Remind"), true);
            }), new object[] { });
        }

        /// <summary>
        /// On the UI thread it asks whether to import, quoting the instance and order counts; Yes
        /// runs ImportCommand and No closes the view. When both counts are zero only a notice is
        /// shown and the view stays open.
        /// </summary>
        private void HAStrategyViewModel_QuerySuccessEvent(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (this.Instances.Count > 0 || this.OrderUpdates.Count > 0)
                {
                    if (MessageBoxUtils.WPFMessageBox.Show(LanguageMgr.GetWords("Res_LoadAlgorithmPolicyInstance") +
                        this.Instances.Count +
                        LanguageMgr.GetWords("Res_OrdersItems") +
                        this.OrderUpdates.Count +
                        LanguageMgr.GetWords("Res_IfImportedYouCanSeeTheseInstancesAndOrdersInTheCorresponding") + "\r\n\r\n" +
                        LanguageMgr.GetWords("Res_Import_ShiFouDaoRu")
                        , LanguageMgr.GetWords("Res_Remind"), MessageBoxButton.YesNo, true, false) == MessageBoxResult.Yes)
                        this.ImportCommand.Execute(null);
                    else
                        this.CloseCommand.Execute(null);
                }
                else
                    MessageBoxUtils.WPFMessageBox.Show(LanguageMgr.GetWords("Res_UploadCompletedTransactionDataIsEmpty"), LanguageMgr.GetWords("Res_Remind"), true);
            }), new object[] { });
        }

        /// <summary>
        /// Shows the failure text with a hint to load again; the caller has already reset the
        /// progress state before raising the event.
        /// </summary>
        private void HAStrategyViewModel_QueryFailEvent(string errMsg)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                MessageBoxUtils.WPFMessageBox.Show(errMsg + "\r\n\r\n" + LanguageMgr.GetWords("Res_YouCanClickLoadDataToTryAgain"), LanguageMgr.GetWords("Res_Remind"), true);
            }), new object[] { });
        }

        /// <summary>
        /// Runs the async query on the thread pool. Errors that QueryHAInfoAsync handles itself
        /// raise QueryFailEvent there. This continuation fires only when the task faults, for
        /// example from a throwing query call or a null instance cast. It then logs, drops partial
        /// data, resets all progress state and reports the innermost exception's message.
        /// </summary>
        private void QueryHAInfo()
        {
            Task.Run(new Func<Task>(this.QueryHAInfoAsync)).ContinueWith(t =>
            {
                string errMsg = t.Exception.GetBaseException().Message;
                WHelper.AppendEventLog(LogLevel.Error, $"HA.QueryInstance failed: {errMsg}");
                this.Clear();
                this.HasQueryComplete = false;
                this.IsInTransction = false;
                this.TransactionText = string.Empty;
                if (this.QueryFailEvent != null)
                    this.QueryFailEvent(errMsg);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        async private Task QueryHAInfoAsync()
        {
            // Re-entry guard: a query started while another runs returns at once and leaves the
            // first one's state untouched.
            if (this.IsInTransction)
            {
                return;
            }
            this.IsInTransction = true;
            this.HasQueryComplete = false;
            // Results of any earlier query are discarded before loading, so counts from two
            // queries are not mixed.
            this.Clear();
            this.TransactionText = LanguageMgr.GetWords("Res_LoadAlgorithmPolicyData_Ellipsis");
            CRetVal<ByteBuffer> result = await CATSUtilityAdapter.QueryFlatBuffer(InstanceReqName, CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount, CATSBizManager.GetInstance());
            // Success needs two tests: the transport return code must be 0, and then the decoded
            // response's ErrorCode string must be "0". Each failure is logged and reported with
            // its own message, and HasQueryComplete stays false.
            if (result.nRetCode == 0)
            {
                FB_AlgoInstancesResponse response = FB_AlgoInstancesResponse.GetRootAsFB_AlgoInstancesResponse(result.retVal);
                if (response.ErrorCode == "0")
                {
                    for (var i = 0; i < response.AlgoInstancesLength; ++i)
                    {
                        FB_AlgoInstances? ins = response.AlgoInstances(i);
                        // The nullable entry is cast to its value; a missing entry throws, which
                        // faults the task and is handled by QueryHAInfo's continuation.
                        var instanceEx = HAUtils.ConvertInstance((FB_AlgoInstances)ins);
                        this.Instances.Add(instanceEx);
                    }
                    // Tuple compares by value, so each (account type, account) pair is queried
                    // once even when several instances or account-list entries share it. Instance
                    // pairs with an empty type or account are skipped, while account-list pairs
                    // are added without that check.
                    HashSet<System.Tuple<string, string>> acctTypeAndAcctList = new HashSet<System.Tuple<string, string>>();
                    foreach (var inst in this.Instances)
                    {
                        System.Tuple<string, string> kp = new System.Tuple<string, string>(HAUtils.GetInstanceAcctType(inst), HAUtils.GetInstanceAcct(inst));
                        if(!string.IsNullOrEmpty(kp.Item1) && !string.IsNullOrEmpty(kp.Item2))
                        {
                            if (!acctTypeAndAcctList.Contains(kp))
                                acctTypeAndAcctList.Add(kp);
                        }
                    }
                    var copyList = CATSAccountInfoAdapter.GetAccountListCopy().ToList();
                    foreach(var kp in copyList)
                    {
                        System.Tuple<string, string> kpItem = new System.Tuple<string, string>(kp.AcctType, kp.Account);
                        if (!acctTypeAndAcctList.Contains(kpItem))
                            acctTypeAndAcctList.Add(kpItem);
                    }
                    // With no account pairs at all, this whole block is skipped: no orders are
                    // loaded and no statistics are computed, yet the query still counts as
                    // successful.
                    if (acctTypeAndAcctList.Count > 0)
                    {
                        // Accounts are queried one after another, and each shows its account and
                        // type in TransactionText. If any account fails, everything loaded so far
                        // is discarded and the query ends without success. QueryOrderUpdates has
                        // already raised QueryFailEvent by then.
                        foreach (var item in acctTypeAndAcctList.ToList())
                        {
                            this.TransactionText = $"{LanguageMgr.GetWords("Res_LoadTransactionAccount")}{item.Item2}（{item.Item1}）{LanguageMgr.GetWords("Res_OrderData")}";
                            var subAcctOrderUpdates = await this.QueryOrderUpdates(item.Item1, item.Item2);
                            if (subAcctOrderUpdates == null)
                            {
                                this.Clear();
                                this.IsInTransction = false;
                                this.TransactionText = string.Empty;
                                return;
                            }
                            else
                            {
                                this.SubAcctOrderUpdates[new System.Tuple<string, string>(item.Item1, item.Item2)] = subAcctOrderUpdates;
                                // Example: accounts A and B that both return order N1 leave two
                                // lists in SubAcctOrderUpdates but one N1 entry in OrderUpdates,
                                // which holds B's order.
                                foreach (var subOrder in subAcctOrderUpdates)
                                    this.OrderUpdates[subOrder.m_strOrderNo] = subOrder;
                            }
                        }
                        this.TransactionText = LanguageMgr.GetWords("Res_InOrderAnalysis_Ellipsis");
                        List<CATSBizOrderUpdate> almightyOrders = default;

                        // Loads every local order, since the filter accepts all. A local order
                        // whose number the server returned has its filled quantity, average price,
                        // cancel quantity, status, last time and text copied onto the OrderUpdates
                        // entry. Other local orders are kept only when m_strCorrType is "UNKNOWN".
                        // When the call returns false, the merge is skipped.
                        if (CATSBizManager.GetInstance().GetCatsAcctManager().GetOrderUpdateByFilter(order => true, out almightyOrders))
                        {
                            int i = 0;
                            foreach (var order in almightyOrders)
                            {
                                ++i;
                                // Progress counter for the status text; with 250 local orders the
                                // last message shows 250.
                                this.TransactionText = LanguageMgr.GetWords("Res_TheFirst") + i + LanguageMgr.GetWords("Res_OrdersUnderAnalysis");
                                CATSBizOrderUpdate dicOrder;
                                if (this.OrderUpdates.TryGetValue(order.m_strOrderNo, out dicOrder))
                                {
                                    dicOrder.m_nFilledQty = order.m_nFilledQty;
                                    dicOrder.m_dblAvgPrice = order.m_dblAvgPrice;
                                    dicOrder.m_nCancelQty = order.m_nCancelQty;
                                    dicOrder.m_nStatus = order.m_nStatus;
                                    dicOrder.m_strLastTime = order.m_strLastTime;
                                    dicOrder.m_strText = order.m_strText;
                                }
                                else if (order.m_strCorrType == "UNKNOWN")
                                {
                                    this.UnknownOrderUpdates.Add(order);
                                }
                            }
                        }
                        // Statistics come from the merged OrderUpdates values, so only orders the
                        // server returned are counted.
                        var execStatis = HAUtils.CalcExecStatisUpdate(this.OrderUpdates.Values.ToList());
                        this.ExecStatisUpdates.AddRange(execStatis);
                    }
                    // success.
                    this.IsInTransction = false;
                    // HasQueryComplete becomes true only here, which is what enables
                    // ImportCommand.
                    this.HasQueryComplete = true;
                    this.TransactionText = string.Empty;
                    if (this.QuerySuccessEvent != null)
                        this.QuerySuccessEvent(this, new EventArgs());
                }
                else
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"HA.QueryInstance failed: {response.ErrorMsg}");
                    this.IsInTransction = false;
                    this.TransactionText = string.Empty;
                    if (this.QueryFailEvent != null)
                        this.QueryFailEvent(response.ErrorMsg);
                }
            }
            else
            {
                WHelper.AppendEventLog(LogLevel.Error, $"HA.QueryInstance failed: {result.sErrorMsg}");
                this.IsInTransction = false;
                this.TransactionText = string.Empty;
                if (this.QueryFailEvent != null)
                    this.QueryFailEvent(result.sErrorMsg);
            }
        }
        /// <summary>
        /// Pages through one account's orders, 1000 per request, starting at cursor "0" and
        /// stopping when the server returns "0". Returns null on a non-zero return code or an
        /// exception, after raising QueryFailEvent.
        /// </summary>
        async private Task<List<CATSBizOrderUpdate>> QueryOrderUpdates(string acctType, string acct)
        {
            List<CATSBizOrderUpdate> result = new List<CATSBizOrderUpdate>();
            // Example: pages that return cursors C1, C2 and then "0" take three requests, and
            // their orders are appended in page order.
            string cursor = "0";
            do
            {
                try
                {
                    // The parameter string is the account type, account, cursor and page size,
                    // separated by commas.
                    CRetVal<ByteBuffer> ret = await CATSUtilityAdapter.QueryFlatBuffer(OrderUpdateReqName, $"{acctType},{acct},{cursor},1000", CATSBizManager.GetInstance());
                    if (ret.nRetCode == 0)
                    {
                        FB_OrderUpdates2 data = FB_OrderUpdates2.GetRootAsFB_OrderUpdates(ret.retVal);
                        cursor = data.Cursor;
                        result.AddRange(HAUtils.ConvertOrderUpdate(data));
                    }
                    else
                    {
                        WHelper.AppendEventLog(LogLevel.Error, $"HA.QueryOrderUpdates {acctType}（{acct}）failed in cursor {cursor}： {ret.sErrorMsg}");
                        cursor = "0";
                        if (this.QueryFailEvent != null)
                            this.QueryFailEvent($"{LanguageMgr.GetWords("Res_InquiryAccountNumber")}{acctType}（{acct}）{LanguageMgr.GetWords("Res_OrderFailure")}{ret.sErrorMsg}");
                        return null;
                    }
                }
                catch(Exception ex)
                {
                    WHelper.AppendEventLog(LogLevel.Error, $"HA.QueryOrderUpdates {acctType}（{acct}）failed in cursor {cursor}： {ex.Message}");
                    // A throwing page is logged and reported, and the query stops instead of
                    // retrying forever.
                    cursor = "0";
                    if (this.QueryFailEvent != null)
                        this.QueryFailEvent($"{LanguageMgr.GetWords("Res_InquiryAccountNumber")}{acctType}（{acct}）{LanguageMgr.GetWords("Res_OrderFailure")}{ex.Message}");
                    return null;
                }
            } while (cursor != "0");
            return result;
        }
        /// <summary>
        /// Empties all five collections but leaves the flags and TransactionText to the caller. It
        /// is used before a query, on order-query failures, on exceptions and after an import.
        /// </summary>
        private void Clear()
        {
            this.Instances.Clear();
            this.SubAcctOrderUpdates.Clear();
            this.OrderUpdates.Clear();
            this.ExecStatisUpdates.Clear();
            this.UnknownOrderUpdates.Clear();
        }

        /// <summary>
        /// Does nothing unless a completed query is waiting and no other work is running. With
        /// instances present, IsInTransction stays true after this returns and
        /// Singleton_AlgoInstanceUpdateEvent finishes the import. Only the instance-free branch
        /// finishes here.
        /// </summary>
        private void Dispatch()
        {
            if (this.IsInTransction || !this.HasQueryComplete)
            {
                return;
            }
            this.IsInTransction = true;
            this.TransactionText = LanguageMgr.GetWords("Res_ImportData_Ellipsis");
            if (this.Instances.Count > 0)
            {
                // Collects the distinct algo ids, then their distinct strategy types, so each type
                // is subscribed once before instances are pushed. Example: instances with ids A, A
                // and B that all map to type T1 give a single SubInstance(T1) call.
                HashSet<string> algoIds = new HashSet<string>();
                foreach (AlgoInstanceInfoEx inst in this.Instances)
                {
                    if (!algoIds.Contains(inst.algoId))
                    {
                        algoIds.Add(inst.algoId);
                    }
                }
                HashSet<WCATSWPF.ViewModel.StrategyType> strategyTypes = new HashSet<WCATSWPF.ViewModel.StrategyType>();
                foreach (string algoId in algoIds)
                {
                    WCATSWPF.ViewModel.StrategyType strategyType = CATSAdapterHelper.GetStrategyTypeByAlgoID(algoId);
                    if (!strategyTypes.Contains(strategyType))
                    {
                        strategyTypes.Add(strategyType);
                    }
                }
                foreach (var type in strategyTypes)
                {
                    WCATSWPF.ViewModel.StrategyViewModelFactory.GetInstance().SubInstance(type);
                }
                // Removing the handler before adding it keeps repeated imports from attaching it
                // twice.
                CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent -= Singleton_AlgoInstanceUpdateEvent;
                CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent += Singleton_AlgoInstanceUpdateEvent;
                // Iterates a snapshot, so the loop stays valid if the update event removes entries
                // from Instances while UpdateWhenAlgoInstanceEx runs.
                foreach (AlgoInstanceInfoEx inst in this.Instances.ToList())
                {
                    WHelper.AppendEventLog(LogLevel.Info, $"HA import Instance: {inst.algoId} {inst.algoInstId} {inst.catsAcct}");
                    CATSBizManager.GetInstance().GetCatsAlgoManager().UpdateWhenAlgoInstanceEx(inst.algoId, inst);
                }
            }
            else
            {
                // Without instances there is nothing to wait for. Orders are registered and pushed
                // per account, empty lists are skipped, no statistics are pushed, and
                // DispatchDoneEvent is raised at once.
                if (this.SubAcctOrderUpdates.Count > 0)
                {
                    CATSBizManager.GetInstance().GetCatsAcctManager().RegisterOrderUpdateEvent(CATSAsyncCallbackHandler.BizSubOrderUpdateCallback);
                    foreach (var acctKv in this.SubAcctOrderUpdates)
                    {
                        foreach (CATSBizOrderUpdate order in acctKv.Value)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "HA import OrderUpdate:catsAcct: " + order.m_strCatsAcct + " " + order.ToString());
                        }
                        if (acctKv.Value.Count > 0)
                            CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenOrderUpdate(acctKv.Key.Item1, acctKv.Key.Item2, acctKv.Value);
                    }
                }

                this.IsInTransction = false;
                this.TransactionText = string.Empty;
                if (this.DispatchDoneEvent != null)
                    this.DispatchDoneEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Counts down the imported instances: only an event whose instance Remove finds in
        /// Instances counts, and other events are ignored. When the last instance is removed, the
        /// handler detaches itself and pushes statistics and then per-account orders. It then
        /// resets progress and raises DispatchDoneEvent. Example: three imported instances finish
        /// on the third matching event.
        /// </summary>
        private void Singleton_AlgoInstanceUpdateEvent(AlgoInstanceInfoEx inst)
        {
            if (this.Instances.Remove(inst))
            {
                if (this.Instances.Count == 0)
                {
                    CATSAsyncCallbackHandler.Singleton.AlgoInstanceUpdateEvent -= Singleton_AlgoInstanceUpdateEvent;
                    if (this.ExecStatisUpdates.Count > 0)
                    {
                        CATSBizManager.GetInstance().GetCatsAlgoManager().RegisterAlgoExecStaticUpdateEvent(CATSAsyncCallbackHandler.BizSubAlgoExecStaticUpdateCallback);
                        foreach (CATSBizAlgoExecStaticUpdate update in this.ExecStatisUpdates)
                        {
                            foreach (var hs in update.m_ExecStaticDatas)
                            {
                                WHelper.AppendEventLog(LogLevel.Info, $"HA import ExecStatisUpdates: {update.m_strAlgoId} {update.m_strAlgoInstanceId} {hs.Value.ToString()}");
                            }
                            CATSBizManager.GetInstance().GetCatsAlgoManager().UpdateWhenAlgoExecStaticUpdate(update);
                        }
                    }
                    if (this.SubAcctOrderUpdates.Count > 0)
                    {
                        CATSBizManager.GetInstance().GetCatsAcctManager().RegisterOrderUpdateEvent(CATSAsyncCallbackHandler.BizSubOrderUpdateCallback);
                        foreach (var acctKv in this.SubAcctOrderUpdates)
                        {
                            if (acctKv.Value.Count > 0)
                            {
                                foreach (CATSBizOrderUpdate order in acctKv.Value)
                                {
                                    WHelper.AppendEventLog(LogLevel.Info, "HA import OrderUpdate:catsAcct: " + order.m_strCatsAcct + " " + order.ToString());
                                }
                                CATSBizManager.GetInstance().GetCatsAcctManager().UpdateWhenOrderUpdate(acctKv.Key.Item1, acctKv.Key.Item2, acctKv.Value);
                            }
                        }
                    }
                    this.IsInTransction = false;
                    this.TransactionText = string.Empty;
                    if (this.DispatchDoneEvent != null)
                        this.DispatchDoneEvent(this, new EventArgs());
                }
            }
        }
    }
}
