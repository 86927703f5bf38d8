/*
 * Holds the shared state of a ZeroMQ request service and starts its worker. The constructor stores
 * the port and fills a dispatch table from function IDs to handler methods. StartService runs
 * RunService on a background task, and a flag under a lock keeps more than one such task from
 * running at once. Each handler gets the request parameters, a reply callback and the requester's
 * router frame. Accounts get lazily created DataServiceRC objects that are shared across calls,
 * and cancel results are fed back into them.
 */
using CATSBizManager_CSharp;

using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

using System.Data;
using System.Windows.Threading;

using System;
using System.Windows;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Resources;

using System.Threading;
using System.Threading.Tasks;

using ZeroMQ;
using Newtonsoft.Json;

namespace WCATSWPF.DataService
{
    public partial class ZMQService
    {
        /// <summary>
        /// Read and written only under _StartZeroMQMutext. It is set before the worker task starts
        /// and cleared when that task ends, so StartService can start the service again once the
        /// worker has exited.
        /// </summary>
        private bool _HasStartZeroMQ = false;

        /// <summary>
        /// Maps a function ID to its handler. A handler takes the request's key/value parameters, a
        /// reply callback (FuncID, Acct, SubscribeKey, router frame) and the router frame of the
        /// requesting peer. InitFuncMap fills it once, from the constructor.
        /// </summary>
        private Dictionary<string, Action<Dictionary<string, string>, Action<string/*FuncID*/, string/*Acct*/, string/*SubscribeKey*/, ZFrame>, ZFrame>> _FuncMap;

        private const int IntervalTime = 10000;
        private const int IntervalEntrustTime = 10000;
        private const int LendEntrustInterval = 30;
        private const int QueryQuotaInterval = 30;
        private const int IntervalCashInfoTime = 10000;

        /// <summary>
        /// May differ from the constructor value after StartService, which adds one to it each time
        /// a bind fails because the address is in use.
        /// </summary>
        public string Port { get; private set; }

        #region Private Filed

        /// <summary>
        /// Guards _HasStartZeroMQ both when StartService checks it and when the worker task clears
        /// it on exit.
        /// </summary>
        private object _StartZeroMQMutext = new object();

        // To resolve crash issues caused by ObservableCollection synchronization
        private bool _NeedDoEnableCollectionSynchronization = true;
        // Message result to client
        private ConcurrentQueue<Tuple<string/*JsonString*/, string/*SubscribeKey*/, string/*SubNextUri*/, ZFrame/*RouterID*/>> Results { get; set; } = new ConcurrentQueue<Tuple<string/*JsonString*/, string/*SubscribeKey*/, string/*SubNextUri*/, ZFrame/*RouterID*/>>();

        // Key: acctType_acct => Value: DataServiceRC
        private object RCMapLock { get; set; } = new object();
        /// <summary>
        /// Read and written only inside GetRC under RCMapLock. Keys join the account type and
        /// account with an underscore, so type "S" and account "1001" give "S_1001".
        /// </summary>
        private Dictionary<string, DataServiceRC> AcctToRCMap = new Dictionary<string, DataServiceRC>();

        // Used for SubOrderUpdate for RC model multi client number
        private object SubOrderUpdateForRCLock { get; set; } = new object();

        /// <summary>
        /// These throttle timestamps start at DateTime.MinValue, so the time elapsed since them is
        /// as large as possible until each is first updated.
        /// </summary>
        private DateTime _QueryOptionCombinationTypesLatestTime = DateTime.MinValue;
        private DateTime _latestQueryOCPositionsTime = DateTime.MinValue;
        private DateTime _latestQueryOCOrderUpdatesTime = DateTime.MinValue;
        private DateTime _QueryOptionCombinationEnableQtyLatestTime = DateTime.MinValue;
        private DateTime _QueryOptionCombinationExerciseEnableQtyLatestTime = DateTime.MinValue;
        private DateTime _latestQueryOCExerciseOrderUpdatesTime = DateTime.MinValue;
        #endregion

        #region ConfirmingOrderEntityList
        /// <summary>
        /// The pair is linked by DoEnableCollectionSynchronization, which registers the list with
        /// this sync object.
        /// </summary>
        private CollectionSynchronization ConfirmingOrderEntityListSync { get; set; } = new CollectionSynchronization();
        private ObservableCollection<OrderEntity> ConfirmingOrderEntityList { get; set; } = new ObservableCollection<OrderEntity>();
        #endregion

        #region ConfirmingInstructionEntityList
        /// <summary>
        /// Same pairing as the order list above, for instructions.
        /// </summary>
        private CollectionSynchronization ConfirmingInstructionEntityListSync { get; set; } = new CollectionSynchronization();
        private ObservableCollection<InstructionEntity> ConfirmingInstructionEntityList { get; set; } = new ObservableCollection<InstructionEntity>();
        #endregion
        #region Service Instance
        /// <summary>
        /// Plain HashSets, unlike the concurrent dictionaries below.
        /// </summary>
        private ISet<string> _LegalInstIDs = new HashSet<string>();
        private ISet<string> _AuthorisedInstIDs = new HashSet<string>();
        private ISet<string> _DebugInstIDs = new HashSet<string>();
        // key: InstID   value: Type
        private ConcurrentDictionary<string, string> _InstIDToType = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Keeps a ZFrame per instance ID, the same frame type the Results queue carries as the
        /// router identity.
        /// </summary>
        private ConcurrentDictionary<string, ZFrame> _InstIDToZFrameDic = new ConcurrentDictionary<string, ZFrame>();
        /// <summary>
        /// Starts unsignaled. Each Set releases one waiting thread and then the event resets by
        /// itself.
        /// </summary>
        private AutoResetEvent _ResponseEvent = new AutoResetEvent(false);
        #endregion

        /// <summary>
        /// Starts at DateTime.MinValue, like the query timestamps above.
        /// </summary>
        private DateTime _latestDoStockTransferTime = DateTime.MinValue;

        #region Public
        /// <summary>
        /// Construction does not bind or listen; StartService must be called to run the service.
        /// </summary>
        public ZMQService(string port)
        {
            this.Port = port;

            this.InitFuncMap();
        }

        /// <summary>
        /// Registers both confirming lists with their sync objects. The flag makes only the first
        /// call do the work.
        /// </summary>
        public void DoEnableCollectionSynchronization()
        {
            if (!_NeedDoEnableCollectionSynchronization)
                return;

            _NeedDoEnableCollectionSynchronization = false;
            ConfirmingOrderEntityListSync.DoEnableCollectionSynchronization(ConfirmingOrderEntityList);
            ConfirmingInstructionEntityListSync.DoEnableCollectionSynchronization(ConfirmingInstructionEntityList);
        }

        public void StartService()
        {
            // The check-and-set of the flag happens under the lock, so two concurrent calls cannot
            // both start a worker.
            lock (_StartZeroMQMutext)
            {
                if (_HasStartZeroMQ)
                    return;

                _HasStartZeroMQ = true;

                // The worker runs RunService until it returns or throws. The task then clears the
                // started flag.
                Task.Factory.StartNew(() =>
                {
                    // Allows up to five attempts, but only address-in-use errors lead to a retry.
                    // Trace from port "5555" with every bind failing: attempts use 5555 to 5559,
                    // Port ends as "5560", and the loop exits with no message box.
                    int retryCount = 5;
                    while (retryCount > 0)
                    {
                        retryCount--;
                        try
                        {
                            RunService();
                        }
                        catch (Exception e)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "ZMQService Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);

                            // Address in use: try the next port
                            if (e is ZException zex && zex.ErrNo == 100)
                            {
                                // The next attempt binds to the port one higher.
                                Port = (Port.ToInt(-1) + 1).ToString();
                                continue;
                            }

                            // Without a running WPF application, no message box is shown.
                            if (Application.Current != null)
                            {
                                // The worker is a background task, so the message box is queued
                                // onto the UI thread's dispatcher.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_ClientRequestResponseMQServiceException", WordsType.Message, null) + e.Message, true);
                                }));
                            }
                            // Any other exception ends the loop with no retry, after logging and
                            // notifying the user.
                            break;
                        }
                        // RunService returning normally also ends the loop, so a clean return is
                        // never rerun.
                        break;
                    }

                    // Taking the same lock as StartService makes clearing the flag atomic with
                    // respect to a new start request.
                    lock (_StartZeroMQMutext)
                    {
                        _HasStartZeroMQ = false;
                    }
                });
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Uses a collection initializer, which calls Add, so two entries with equal keys would
        /// throw during construction. Each method must match the delegate signature. Both
        /// _ClientStrategyQueryArgs_FuncID and _ClientStrategyArguments_FuncID route to
        /// DoClientStrategyArguments.
        /// </summary>
        private void InitFuncMap()
        {
            _FuncMap = new Dictionary<string, Action<Dictionary<string, string>, Action<string, string, string, ZFrame>, ZFrame>>()
            {
                { _SubMarketData_FuncID, DoSubMarketData },
                { _UnSubMarketData_FuncID, DoUnSubMarketData },
                { _GetMinuteBar_FuncID, DoGetMinuteBar },
                { _GetCandle_FuncID, DoQueryCandles },
                { _SubMarketDataSnapshot_FuncID, DoSubMarketDataSnapshot },
                { _UnSubMarketDataSnapshot_FuncID, DoUnSubMarketDataSnapshot },
                { _DownloadMDCandles_FuncID, DoDownloadCandles },
                { _GetLastMinuteBar_FuncID, DoGetLastMinuteBar },
                { _GetMDRankingList_FuncID, DoGetMDRankingList },
                { _GetTradeFundInfo_FuncID, DoGetTradeFundInfo },
                { _GetPMSTradeFundInfo_FuncID, DoGetPMSTradeFundInfo },
                { _GetTradePosInfo_FuncID, DoGetTradeAcctPositions },
                { _GetPMSTradePosInfo_FuncID, DoGetPMSTradeAcctPositions },
                { _GetOrderUpdate_FuncID, DoGetOrderUpdate },
                { _DoOrderSingle_FuncID, DoOrderSingle },
                { _CancelOrder_FuncID, DoCancelOrder },
                { _DoStartAlgoInstance_FuncID, DoStartAlgoInstance },
                { _DoStartAlgoInstanceSupportAmt_FuncID, DoStartAlgoInstanceSupportAmt },
                { _DoStartSingleOrderInstance_FuncID, DoStartSingleOrderInstance },
                { _DoStartSPInstance_FuncID, DoStartSPInstance },
                { _DoStopUniversalInstance_FuncID, DoUniversalStopInstance },
                { _DoRzrqCashRepayment_FuncID, DoRzrqCashRepayment },
                { _DoRzrqDirectStockReturn_FuncID, DoRzrqDirectStockReturn },
                { _DoOptionCombinationOrder_FuncID, DoOptionCombinationOrder },
                { _DoOptionCombinationExercise_FuncID, DoOptionCombinationExercise },
                { _DoOrderBatch_FuncID, DoOrderBatch },
                { _GetTradeUpdate_FuncID, DoGetTradeUpdate },
                { _SubTradeUpdate_FuncID, DoSubTradeUpdate },
                { _UnSubTradeUpdate_FuncID, DoUnSubTradeUpdate },
                { _SubOrderUpdate_FuncID, DoSubOrderUpdate },
                { _UnSubOrderUpdate_FuncID, DoUnSubOrderUpdate },
                { _SubCancelOrderNotice_FuncID, DoSubCancelOrderNotice },
                { _UnSubCancelOrderNotice_FuncID, DoUnSubCancelOrderNotice },
                { _GetFuturePositionDetail_FuncID, DoGetFuturePositionDetail },
                { _SubStrategyStats_FuncID, DoSubStrategyStats },
                { _UnSubStrategyStats_FuncID, DoUnSubStrategyStats },
                { _GetCreditFundInfo_FuncID, DoGetCreditFundInfo },
                { _GetCreditCompact_FuncID, DoGetCreditCompact },
                { _GetCreditEnsloSecuQty_FuncID, DoGetCreditEnsloSecuQty },
                { _QueryOptionCombinationTypes_FuncID, DoQueryOptionCombinationTypes },
                { _QueryOptionCombinationPositions_FuncID, DoQueryOptionCombinationPositions },
                { _QueryOptionCombinationOrderUpdates_FuncID, DoQueryOptionCombinationOrderUpdates },
                { _QueryOptionCombinationEnableQty_FuncID, DoQueryOptionCombinationEnableQty },
                { _QueryOptionCombinationExerciseEnableQty_FuncID, DoQueryOptionCombinationExerciseEnableQty },
                { _QueryOptionCombinationExerciseOrdeUpdates_FuncID, DoQueryOptionCombinationExerciseOrdeUpdates },
                { _GetCreditMarginTarget_FuncID, DoGetCreditMarginTarget },
                { _GetCreditAgreeMarginSecu_FuncID, DoGetCreditAgreeMarginSecu },
                { _GetCreditUnfinishedContract_FuncID, DoGetCreditUnfinishedContract },
                { _CreditAgreeMarginApply_FuncID, DoCreditAgreeMarginApply },
                { _CreditAgreeMarginForward_FuncID, DoCreditAgreeMarginForward },
                { _QueryCreditAgreeMarginCompact_FuncID, QueryCreditAgreeMarginCompact },
                { _QueryCreditAgreeMarginApplyOrder_FuncID, QueryCreditAgreeMarginApplyOrder },
                { _QueryCreditAgreeMarginFeeRate_FuncID, QueryCreditAgreeMarginFeeRate },
                { _CreditAgreeMarginReturn_FuncID, DoCreditAgreeMarginReturn },
                { _CreditAgreeMarginExpireMonitor_FuncID, QueryAgreeMarginMonitorInfo },
                { _QueryCreditJysJzdGfxgp_FunID, QueryCreditJysJzdGfxgp },
                { _QueryAssureTarget_FuncId, QueryAssureTargetInfo },
                { _GetFDData_FuncID, DoGetFDData },
                { _GetCommodity_FuncID, DoGetCommodity },
                { _GetETFInfo_FuncID, DoGetETFInfo },
                { _GetETFComponents_FuncID, DoGetETFComponents },
                { _BTLiveStatus_FuncID, DoBTLiveStatus },
                { _BTLiveResult_FuncID, DoBTLiveResult },
                { _BTLiveInstanceList_FuncID, DoGetBTLiveInstanceList },
                { _ClientStrategyQueryArgs_FuncID, DoClientStrategyArguments },
                { _ClientStrategyChangeArgs_FuncID, DoClientStrategyChangeArguments },
                { _ClientStrategyStop_FuncID, DoClientStrategyStop },
                { _ClientStrategyRegister_FuncID, DoClientStrategyRegister },
                { _ClientStrategyStatus_FuncID, DoClientStrategyStatus },
                { _ClientStrategyArguments_FuncID, DoClientStrategyArguments },
                { _ClientStrategyAuthorise_FuncID, DoClientStrategyAuthorise },
                { _ClientStrategyOpenFileCheck_FuncID, DoClientStrategyOpenFileCheck },
                { _Get_CloudTokenAndUrlId_FuncID, DoGetCloudTokenAndUrlId },
                { _QueryBusiLendEntrust, QueryBusiLendEntrust },
                { _QueryBusiHisLendEntrust, QueryBusiHisLendEntrust },
                { _QueryAgreeMarginExtendQuota_FuncID, QueryAgreeMarginExtendQuota },
                { _DoSubOrderUpdateAll_FuncID, DoSubOrderUpdateAll },
                { _DoUnSubOrderUpdateAll_FuncID, DoUnSubOrderUpdateAll },
                { _DoSubTradeUpdateAll_FuncID, DoSubTradeUpdateAll },
                { _DoUnSubTradeUpdateAll_FuncID, DoUnSubTradeUpdateAll },
                { _QueryAgreeMarginCashinfo_FuncID, QueryAgreeMarginCashinfo },
                { _DoSpecialStockTransfer_FunID, DoSpecialStockTransfer },
                { _QuerySecurPool_FunID, QueryOTCSecurPoolInfo },
                { _QueryWhiteListSwapOrd, QueryOTCWhiteListSwapOrdInfo },
                { _DoQuotaSetOrder, DoOTCQuotaSetOrder },
                { _QueryQuotaOrderList, QueryOTCQuotaOrderListInfo },
                { _GetEqdBlacklistFast_FunID, GetEqdBlacklistFast },
                { _GetQuotaAdjustList_FunID, GetEqdQuotaAdjustList },
                { _GetNodelayRecallOrder_FunID, GetEqdNodelayRecallOrder },
                { _GetQuotaLocateList_FunID, GetEqdQuotaLocateList },
                { _QueryIPOQty_FunID, GetNewSharesEquityQty },
            };
        }

        /// <summary>
        /// Returns the cached DataServiceRC for an account, creating and caching it on first use.
        /// Creation runs inside the lock, so callers for any account wait while one constructor
        /// runs.
        /// </summary>
        private DataServiceRC GetRC(string acctType, string acct)
        {
            // For example, acctType "S" and acct "1001" give the key "S_1001", so the same pair
            // always maps to the same object.
            string key = acctType + "_" + acct;
            DataServiceRC rc = null;
            lock (RCMapLock)
            {
                if (!AcctToRCMap.TryGetValue(key, out rc))
                {
                    try
                    {
                        // A failing constructor leaves rc null, and the null is not stored, so
                        // the key is retried on the next call for that account. Callers must
                        // null-check the result.
                        rc = new DataServiceRC(acctType, acct);
                        AcctToRCMap[key] = rc;
                    }
                    catch (Exception e)
                    {
                        WHelper.AppendEventLog(LogLevel.Info, "DataServiceRC Create Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    }
                }
            }
            // This is the cached object, a newly stored one, or null if construction threw.
            return rc;
        }

        /// <summary>
        /// Handles the result of a cancel request. For an account whose RC has order checking
        /// enabled, it calls CancelRR with the cancelled order number. When the cancel failed (ret
        /// false), it also calls FailCancelRR(1). Calling GetRC here can create and cache an RC for
        /// an account not seen before.
        /// </summary>
        private void OnCancelCB(bool ret, ITradeCancelItem cancel)
        {
            // A null cancel item carries no account, so nothing is recorded.
            if (cancel == null)
                return;

            DataServiceRC rc = GetRC(cancel.AcctType, cancel.Acct);
            if (rc != null && rc.IsOrderRCEnable)
            {
                rc.CancelRR(cancel.OrderNoToCancel);
                if (!ret)
                {
                    rc.FailCancelRR(1);
                }
            }
        }

        /// <summary>
        /// A null or empty list passes with an empty errMsg. Otherwise each item becomes an
        /// (AcctType, Acct, OrderNoToCancel) tuple, and the overload taking tuples gives the result
        /// and message.
        /// </summary>
        private bool CheckCancelRisk(List<ITradeCancelItem> cancels, out string errMsg)
        {
            errMsg = string.Empty;
            if (cancels == null || cancels.Count == 0)
                return true;

            // Order is kept by the projection, and one tuple is built per item, duplicates
            // included.
            return CheckCancelRisk(cancels.Select(x => new Tuple<string, string, string>(x.AcctType, x.Acct, x.OrderNoToCancel)).ToList(), out errMsg);
        }
        #endregion
    }
}
