/*
 * Collects raw order updates, confirmations, errors, cancel rejects and trade updates from calling
 * threads into concurrent queues, and drains them on one background task that converts them to
 * ClientOrderUpdate and writes them to the configured writers. Every Enqueue method, SetWriter and
 * StopProcess signal one shared AutoResetEvent. On each wake the worker converts all queues,
 * confirmations first, and then writes under the writer lock. Client ids come either from
 * confirmations or from corrId values of the form prefix@clientId. Confirmed updates are cached
 * per order number so that a later duplicate or stale raw update is dropped. The constructor
 * starts the worker at once, StopProcess ends it after one more pass, and CloseWriter closes and
 * releases every writer.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
    public class ClientOrderUpdateProcess
    {
        /// <summary>
        /// Holds a confirmation passed to EnqueueOrderConfirm until the worker converts it. An
        /// OrderType equal to _CancelText selects the cancel branch in ConvertOrderConfirm.
        /// </summary>
        private class OrderConfirm
        {
            public string OrderType { get; set; } = string.Empty;

            public string AcctType { get; set; } = string.Empty;

            public string Account { get; set; } = string.Empty;

            public string OrderNo { get; set; } = string.Empty;

            public string ClientId { get; set; } = string.Empty;

            public string CorrType { get; set; } = string.Empty;
            public string CorrId { get; set; } = string.Empty;
        }

        /// <summary>
        /// Holds an error passed to EnqueueOrderError. ConvertOrderError turns it into an update
        /// that carries ErrMsg and a corrId rebuilt as CorrId@ClientId.
        /// </summary>
        private class OrderError
        {
            public string AcctType { get; set; } = string.Empty;

            public string Account { get; set; } = string.Empty;

            public string ErrMsg { get; set; } = string.Empty;

            public string ClientId { get; set; } = string.Empty;

            public string CorrType { get; set; } = string.Empty;
            public string CorrId { get; set; } = string.Empty;
        }

        public static string _OrderText = "O";
        /// <summary>
        /// ConvertOrderConfirm compares OrderType with this value. A match is written straight from
        /// the confirmation; any other value goes through the account manager lookup. Both fields
        /// are public, static and writable, so a change affects every instance.
        /// </summary>
        public static string _CancelText = "C";

        /// <summary>
        /// May be null at construction; SetWriter can supply it later and wakes the worker, so
        /// items still queued at that point get written with the new writer.
        /// </summary>
        public IClientOrderUpdateWriter OrderUpdateWriter { get; private set; }

        /// <summary>
        /// Optional. While it is null, queued TradeUpdate items stay in _TradeUpdateQueue, because
        /// the worker dequeues them only inside its non-null branch.
        /// </summary>
        public TradeUpdateDBFWriter TradeUpdateWriter { get; private set; }

        /// <summary>
        /// Together with CorrId, this filters EnqueueOrderConfirm and EnqueueOrderError: a call
        /// whose corrType and corrId do not both match exactly is ignored.
        /// </summary>
        public string CorrType { get; set; }

        /// <summary>
        /// Also the primary prefix in ParseClientIDFromCorrId: a corrId of the form CorrId@clientId
        /// yields clientId.
        /// </summary>
        public string CorrId { get; set; }

        /// <summary>
        /// Receives every confirmation, raw update and error in the same step as OrderUpdateWriter,
        /// so the two outputs stay in the same order.
        /// </summary>
        private ClientOrderUpdateExtInfoDBFWriter _clientOrderUpdateExtInfoDBFWriter;
        /// <summary>
        /// Receives cancel rejects only, and is checked for null independently of
        /// OrderUpdateWriter.
        /// </summary>
        private ClientCancelRejectDBFWriter _clientCancelRejectDBFWriter;

        /// <summary>
        /// Raised synchronously on the caller of EnqueueBizOrderUpdate, before the worker is
        /// signalled, with only the updates whose m_strCorrType equals the fixed value checked
        /// there.
        /// </summary>
        public event Action<List<CATSBizOrderUpdate>> ProcessRCOrderUpdateEvent;
        /// <summary>
        /// Raised on the caller of EnqueueCancelRejectOrder with the whole list it was given.
        /// </summary>
        public event Action<List<CATSBizOrderUpdate>> ProcessRCCancelRejectEvent;

        /// <summary>
        /// Stores the filter values and writers, then starts the worker immediately, so enqueue
        /// calls can be made as soon as the object exists. When tradeUpdateWriter is omitted, trade
        /// updates just accumulate.
        /// </summary>
        public ClientOrderUpdateProcess(string corrType, string corrId, IClientOrderUpdateWriter writer, ClientOrderUpdateExtInfoDBFWriter clientOrderUpdateExtInfoDBFWriter, ClientCancelRejectDBFWriter clientCancelRejectDBFWriter, TradeUpdateDBFWriter tradeUpdateWriter = null)
        {
            this.CorrType = corrType;
            this.CorrId = corrId;
            this.OrderUpdateWriter = writer;
            this.TradeUpdateWriter = tradeUpdateWriter;
            _clientOrderUpdateExtInfoDBFWriter = clientOrderUpdateExtInfoDBFWriter;
            _clientCancelRejectDBFWriter = clientCancelRejectDBFWriter;
            this.RunProcess();
        }

        /// <summary>
        /// Adds an extra corrId prefix, which ParseClientIDFromCorrId tries after this.CorrId but
        /// only when checkParseCorrid is true. Null, empty and already-listed values are skipped,
        /// so each prefix appears once; prefixes are tried in the order they were added.
        /// </summary>
        public void AppendParseCorrId(string corrId)
        {
            if (string.IsNullOrEmpty(corrId))
            {
                return;
            }

            if (ParseCorrIdList.Contains(corrId))
            {
                return;
            }

            ParseCorrIdList.Add(corrId);
        }

        private ConcurrentQueue<CATSBizOrderUpdate> _BizOrderUpdateQueue = new ConcurrentQueue<CATSBizOrderUpdate>();
        /// <summary>
        /// Returns without signalling the worker when the input is null or empty.
        /// </summary>
        public void EnqueueBizOrderUpdate(IEnumerable<CATSBizOrderUpdate> orderUpdates)
        {
            if (orderUpdates == null || orderUpdates.Count() == 0)
            {
                return;
            }

            foreach (var item in orderUpdates)
            {
                _BizOrderUpdateQueue.Enqueue(item);
            }

            // Only updates with this exact corr type go to ProcessRCOrderUpdateEvent. All updates,
            // matching or not, have already been queued above.
            var rcOrders = orderUpdates.Where(x => x.m_strCorrType == "CLIENT_SCAN_ORDER@4").ToList();
            if (rcOrders != null && rcOrders.Count > 0)
            {
                ProcessRCOrderUpdateEvent?.Invoke(rcOrders);
            }
            // AutoResetEvent keeps a single pending signal. Several Set calls made before the
            // worker wakes therefore lead to one pass, which drains everything queued so far.
            _ProcessEvent.Set();
        }

        private ConcurrentQueue<TradeUpdate> _TradeUpdateQueue = new ConcurrentQueue<TradeUpdate>();
        /// <summary>
        /// Queues trade updates and wakes the worker. They are written only while TradeUpdateWriter
        /// is set.
        /// </summary>
        public void EnqueueTradeUpdate(List<TradeUpdate> tradeUpdates)
        {
            if (tradeUpdates == null || tradeUpdates.Count() == 0)
            {
                return;
            }

            foreach (var item in tradeUpdates)
            {
                _TradeUpdateQueue.Enqueue(item);
            }

            _ProcessEvent.Set();
        }

        private ConcurrentQueue<OrderConfirm> _OrderConfirmQueue = new ConcurrentQueue<OrderConfirm>();
        /// <summary>
        /// Each instance accepts only confirmations that carry its own CorrType and CorrId. Any
        /// other confirmation returns without waking the worker.
        /// </summary>
        public void EnqueueOrderConfirm(string acctType, string account, string orderNo, string clientId, string corrType,
              string corrId, string orderType)
        {
            if (this.CorrType != corrType || this.CorrId != corrId)
            {
                return;
            }

            _OrderConfirmQueue.Enqueue(new OrderConfirm()
            {
                AcctType = acctType,
                Account = account,
                OrderNo = orderNo,
                ClientId = clientId,
                CorrType = corrType,
                CorrId = corrId,
                OrderType = orderType,
            });
            _ProcessEvent.Set();
        }

        private ConcurrentQueue<OrderError> _OrderErrorQueue = new ConcurrentQueue<OrderError>();
        /// <summary>
        /// Uses the same CorrType/CorrId filter as EnqueueOrderConfirm, and queues the error for
        /// ConvertOrderError.
        /// </summary>
        public void EnqueueOrderError(string acctType, string account, string errMsg, string clientId, string corrType, string corrId)
        {
            if (this.CorrType != corrType || this.CorrId != corrId)
            {
                return;
            }

            _OrderErrorQueue.Enqueue(new OrderError()
            {
                AcctType = acctType,
                Account = account,
                ErrMsg = errMsg,
                ClientId = clientId,
                CorrType = corrType,
                CorrId = corrId,
            });
            _ProcessEvent.Set();
        }

        private ConcurrentQueue<CATSBizOrderUpdate> _BizOrderUpdateCancelRejectQueue= new ConcurrentQueue<CATSBizOrderUpdate>();
        /// <summary>
        /// Raises ProcessRCCancelRejectEvent with the same list before signalling. The items are
        /// later written only to the cancel reject writer.
        /// </summary>
        public void EnqueueCancelRejectOrder(List<CATSBizOrderUpdate> orderUpdates)
        {
            if (orderUpdates == null || orderUpdates.Count() == 0)
            {
                return;
            }

            foreach (var item in orderUpdates)
            {
                _BizOrderUpdateCancelRejectQueue.Enqueue(item);
            }

            ProcessRCCancelRejectEvent?.Invoke(orderUpdates);
            _ProcessEvent.Set();
        }

        /// <summary>
        /// Shared wake-up signal between the producers and the worker. It starts unsignalled, so
        /// the worker blocks until the first call that sets it.
        /// </summary>
        private AutoResetEvent _ProcessEvent = new AutoResetEvent(false);

        /// <summary>
        /// Maps order number to client id, filled from non-cancel confirmations. Raw updates and
        /// cancel rejects for that order take their client id from here instead of parsing their
        /// corrId.
        /// </summary>
        private Dictionary<string, string> _OrderNoToClientIdMap = new Dictionary<string, string>();
        /// <summary>
        /// Holds, per order number, the last update emitted from a confirmation. The worker
        /// compares later raw updates for that order with it, and removes the entry once a raw
        /// update supersedes it, or matches it with a final status.
        /// </summary>
        private Dictionary<string, ClientOrderUpdate> _OrderConfirmFilledUpdate = new Dictionary<string, ClientOrderUpdate>();

        private List<string> ParseCorrIdList = new List<string>();

        /// <summary>
        /// Drains the raw update queue. A client id mapped from a confirmation wins; otherwise the
        /// corrId is parsed against this.CorrId and then the extra prefixes. If nothing matches,
        /// ClientId ends up empty.
        /// </summary>
        private List<ClientOrderUpdate> ConvertBizOrderUpdate()
        {
            List<ClientOrderUpdate> result = new List<ClientOrderUpdate>();
            CATSBizOrderUpdate item = null;
            while (_BizOrderUpdateQueue.TryDequeue(out item))
            {
                var updateItem = this.TranslateToClientOrderUpdate(item);
                if (_OrderNoToClientIdMap.ContainsKey(updateItem.OrderNo))
                {
                    updateItem.ClientId = _OrderNoToClientIdMap[updateItem.OrderNo];
                }
                else
                {
                    updateItem.ClientId = this.ParseClientIDFromCorrId(item.m_strCorrId, true);
                }

                result.Add(updateItem);
            }

            return result;
        }

        /// <summary>
        /// Drains confirmations. A cancel confirmation becomes a minimal update built only from its
        /// own fields, plus the CATS account from CATSAccountInfoAdapter. Any other confirmation
        /// records orderNo to clientId, then fetches the account manager's current update for that
        /// account and order number.
        /// </summary>
        private List<ClientOrderUpdate> ConvertOrderConfirm()
        {
            List<ClientOrderUpdate> result = new List<ClientOrderUpdate>();
            OrderConfirm item = null;
            while (_OrderConfirmQueue.TryDequeue(out item))
            {
                if (item.OrderType == _CancelText)
                {
                    result.Add(new ClientOrderUpdate()
                    {
                        ClientId = item.ClientId,
                        OrderNo = item.OrderNo,
                        CatsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount,
                        Acct = item.Account,
                        AcctType = item.AcctType,
                        CorrType = item.CorrType,
                        CorrId = item.CorrId + "@" + item.ClientId,
                    });
                }
                else
                {
                    this.MapClientIdToOrderNo(item.OrderNo, item.ClientId);
                    var bizOrderupdateItem = CATSBizManager.GetInstance().GetCatsAcctManager().GetOrderUpdate(item.AcctType, item.Account, item.OrderNo);
                    if (bizOrderupdateItem != null)
                    {
                        // Parsing here checks only this.CorrId. Take CorrId "X" and a confirmation
                        // ClientId "7". A stored corrId "X@7" parses to "7", so nothing is added.
                        // A stored corrId "Y@7" parses to empty, so the stored update is emitted
                        // with ClientId "7" and cached.
                        if (this.ParseClientIDFromCorrId(bizOrderupdateItem.m_strCorrId) != item.ClientId)
                        {
                            var updateItem = this.TranslateToClientOrderUpdate(bizOrderupdateItem);
                            updateItem.ClientId = item.ClientId;
                            result.Add(updateItem);
                            // Keyed by order number, so a later confirmation for the same order
                            // replaces the cached update.
                            this._OrderConfirmFilledUpdate[item.OrderNo] = updateItem;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Drains errors into updates that carry the error text, client id and accounts, with the
        /// same corrId rebuilding as cancel confirmations.
        /// </summary>
        private List<ClientOrderUpdate> ConvertOrderError()
        {
            List<ClientOrderUpdate> result = new List<ClientOrderUpdate>();
            OrderError item = null;
            while (_OrderErrorQueue.TryDequeue(out item))
            {
                result.Add(new ClientOrderUpdate()
                {
                    ErrMsg = item.ErrMsg,
                    ClientId = item.ClientId,
                    CatsAcct = CATSAccountInfoAdapter.GetCATSAccountInfo().CatsAccount,
                    Acct = item.Account,
                    AcctType = item.AcctType,
                    CorrType = item.CorrType,
                    CorrId = item.CorrId + "@" + item.ClientId,
                });
            }

            return result;
        }

        /// <summary>
        /// Converts cancel rejects exactly as ConvertBizOrderUpdate converts raw updates, so they
        /// get client ids by the same rules.
        /// </summary>
        private List<ClientOrderUpdate> ConvertCancelRejectOrderUpdate()
        {
            List<ClientOrderUpdate> result = new List<ClientOrderUpdate>();
            CATSBizOrderUpdate item = null;
            while (_BizOrderUpdateCancelRejectQueue.TryDequeue(out item))
            {
                var updateItem = this.TranslateToClientOrderUpdate(item);
                if (_OrderNoToClientIdMap.ContainsKey(updateItem.OrderNo))
                {
                    updateItem.ClientId = _OrderNoToClientIdMap[updateItem.OrderNo];
                }
                else
                {
                    updateItem.ClientId = this.ParseClientIDFromCorrId(item.m_strCorrId, true);
                }

                result.Add(updateItem);
            }

            return result;
        }

        /// <summary>
        /// 应用内生成的 corrId 的规则为 corrId + "@" + clientId
        /// </summary>
        private string ParseClientIDFromCorrId(string corrId, bool checkParseCorrid = false)
        {
            // Returns empty for null or empty input, and whenever no prefix matches, so callers
            // get an empty ClientId rather than null.
            if (string.IsNullOrEmpty(corrId))
            {
                return string.Empty;
            }

            // IndexOf(...) == 0 tests whether the string starts with the prefix. With CorrId "A1":
            // "A1@42" gives "42", "A1@" gives empty, and "A12@42" does not match, because the
            // prefix includes the '@'.
            if (corrId.IndexOf(this.CorrId + "@") == 0)
            {
                return corrId.Substring((this.CorrId + "@").Length);
            }

            // The first extra prefix that matches wins.
            if (checkParseCorrid)
            {
                foreach (var item in ParseCorrIdList)
                {
                    if (corrId.IndexOf(item + "@") == 0)
                    {
                        return corrId.Substring((item + "@").Length);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Compares the two updates field by field to spot a raw update that repeats a cached
        /// confirmation update. OriginalOrderNo, CounterOrderNo, StockAcct and Text are not
        /// compared, so updates that differ only in those fields count as equal.
        /// </summary>
        private bool IsClientOrderUpdateEqual(ClientOrderUpdate update1, ClientOrderUpdate update2)
        {
            return
                update1.Acct == update2.Acct &&
                update1.AcctType == update2.AcctType &&
                update1.AvgPrice == update2.AvgPrice &&
                update1.CancelQty == update2.CancelQty &&
                update1.CatsAcct == update2.CatsAcct &&
                update1.ClientId == update2.ClientId &&
                update1.CorrId == update2.CorrId &&
                update1.CorrType == update2.CorrType &&
                update1.ErrMsg == update2.ErrMsg &&
                update1.FilledQty == update2.FilledQty &&
                update1.OrderNo == update2.OrderNo &&
                update1.OrderParam == update2.OrderParam &&
                update1.OrderPrice == update2.OrderPrice &&
                update1.OrderQty == update2.OrderQty &&
                update1.OrderTime == update2.OrderTime &&
                update1.OrderType == update2.OrderType &&
                update1.Status == update2.Status &&
                update1.Symbol == update2.Symbol &&
                update1.TradeSide == update2.TradeSide;
        }

        /// <summary>
        /// Copies a CATS update into a ClientOrderUpdate and formats the order time as yyyy-MM-dd
        /// HH:mm:ss. Returns null for null input.
        /// </summary>
        private ClientOrderUpdate TranslateToClientOrderUpdate(CATSBizOrderUpdate update)
        {
            if (update == null)
            {
                return null;
            }

            string orderTime = string.Empty;
            // A 9-character time is read as HHmmssfff, with milliseconds. Any other length is
            // padded by WHelper.PadTime and read as HHmmss. For example, a time of 093015123 gives
            // 09:30:15, and the 123 milliseconds are dropped in the output format.
            if (update.m_strOrderTime.Length == 9)
            {
                var dt = $"{update.m_strOrderDate}{update.m_strOrderTime}".ToDateTime($"yyyyMMddHHmmssfff");
                // A DateTime.MinValue result is treated as a parse failure and yields an empty
                // OrderTime.
                orderTime = dt == DateTime.MinValue ? "" : dt.ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                var dt = $"{update.m_strOrderDate}{WHelper.PadTime(update.m_strOrderTime)}".ToDateTime($"yyyyMMddHHmmss");
                orderTime = dt == DateTime.MinValue ? "" : dt.ToString("yyyy-MM-dd HH:mm:ss");
            }

            return new ClientOrderUpdate()
            {
                OrderNo = update.m_strOrderNo,
                OriginalOrderNo = update.m_strOriginalOrderNo,
                Status = update.m_nStatus,
                AcctType = update.strAcctType,
                Acct = update.strAcct,
                CatsAcct = update.m_strCatsAcct,
                Symbol = update.m_strSymbol,
                TradeSide = update.m_strTradeSide,
                OrderQty = update.m_nOrderQty,
                OrderPrice = update.m_dblOrderPrice,
                OrderType = update.m_strOrderType,
                OrderParam = update.m_strOrderParam,
                CorrType = update.m_strCorrType,
                CorrId = update.m_strCorrId,
                FilledQty = update.m_nFilledQty,
                AvgPrice = update.m_dblAvgPrice,
                CancelQty = update.m_nCancelQty,
                CounterOrderNo = update.m_strCounterOrderNo,
                StockAcct = update.m_strStockAcct,
                OrderTime = orderTime,
                Text = update.m_strText,
            };
        }

        /// <summary>
        /// A later confirmation for the same order number overwrites the earlier client id. An
        /// empty order number or a null client id is ignored, but an empty client id is stored.
        /// </summary>
        private void MapClientIdToOrderNo(string orderNo, string clientId)
        {
            if (string.IsNullOrEmpty(orderNo) || clientId == null)
            {
                return;
            }

            this._OrderNoToClientIdMap[orderNo] = clientId;
        }

        private object _WriterLock = new object();
        /// <summary>
        /// Swaps the main writer and wakes the worker. The previous writer is not closed here.
        /// </summary>
        public void SetWriter(IClientOrderUpdateWriter writer)
        {
            lock (_WriterLock)
            {
                this.OrderUpdateWriter = writer;
                _ProcessEvent.Set();
            }
        }

        /// <summary>
        /// Raised on the worker task after the loop ends because of StopProcess. It is not raised
        /// when the worker exits through an exception.
        /// </summary>
        public event EventHandler StopedEvent;

        /// <summary>
        /// Read only at the bottom of the loop, so after StopProcess the worker still completes one
        /// full pass.
        /// </summary>
        private bool _IsStoped = false;
        /// <summary>
        /// The Set makes sure the worker wakes, drains and writes whatever is queued, and then
        /// leaves the loop.
        /// </summary>
        public void StopProcess()
        {
            this._IsStoped = true;
            _ProcessEvent.Set();
        }

        /// <summary>
        /// Takes the lock, so it waits for a batch in progress to finish. If the worker is still
        /// running afterwards, it keeps converting queued items, but none are written any more, and
        /// trade updates stay queued.
        /// </summary>
        public void CloseWriter()
        {
            lock (_WriterLock)
            {
                if (this.OrderUpdateWriter != null)
                {
                    this.OrderUpdateWriter.Close();
                    this.OrderUpdateWriter = null;
                }
                if (_clientOrderUpdateExtInfoDBFWriter != null)
                {
                    _clientOrderUpdateExtInfoDBFWriter.Close();
                    _clientOrderUpdateExtInfoDBFWriter = null;
                }
                if (_clientCancelRejectDBFWriter != null)
                {
                    _clientCancelRejectDBFWriter.Close();
                    _clientCancelRejectDBFWriter = null;
                }
                if (this.TradeUpdateWriter != null)
                {
                    this.TradeUpdateWriter.Close();
                    this.TradeUpdateWriter = null;
                }
            }
        }

        /// <summary>
        /// Any status other than 0 or 1 counts as final. The worker uses this to decide when a
        /// cached confirmation update can be dropped after an identical raw update arrives.
        /// </summary>
        private bool IsFinalOrderStatus(int status)
        {
            if (status != 0 && status != 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An old status of zero allows any new status. PartialFilled allows anything except zero.
        /// Filled, PartialCanceled, Canceled and Reject each allow only themselves, and any other
        /// old status allows anything. For example, old Filled with new PartialFilled returns
        /// false, so that raw update is skipped.
        /// </summary>
        private bool CheckStatusUpdateValide(OrderStatus statusOld, OrderStatus statusNew)
        {
            if (statusOld == 0)
            {
                return true;
            }

            if (statusOld == OrderStatus.PartialFilled)
            {
                return statusNew != 0;
            }

            if (statusOld == OrderStatus.Filled)
            {
                return statusNew == OrderStatus.Filled;
            }

            if (statusOld == OrderStatus.PartialCanceled)
            {
                return statusNew == OrderStatus.PartialCanceled;
            }

            if (statusOld == OrderStatus.Canceled)
            {
                return statusNew == OrderStatus.Canceled;
            }

            return statusOld != OrderStatus.Reject || statusNew == OrderStatus.Reject;
        }

        /// <summary>
        /// Starts the consumer task. Each pass writes in this order: confirmations, raw updates,
        /// errors, cancel rejects, then trade updates.
        /// </summary>
        private void RunProcess()
        {
            Task.Factory.StartNew(() =>
            {
                try
                {
                    do
                    {
                        _ProcessEvent.WaitOne();

                        // Confirmations are converted first, so the order-to-client map and the
                        // confirmation cache are updated before raw updates from the same pass are
                        // converted and filtered.
                        List<ClientOrderUpdate> orderConfirms = this.ConvertOrderConfirm();
                        List<ClientOrderUpdate> bizOrderUpdates = this.ConvertBizOrderUpdate();
                        List<ClientOrderUpdate> orderErrors = this.ConvertOrderError();
                        List<ClientOrderUpdate> cancelRejects = this.ConvertCancelRejectOrderUpdate();
                        // The writer lock is held for all writes. This keeps SetWriter and
                        // CloseWriter from swapping or closing a writer in the middle of a batch.
                        // Conversion happens outside the lock, so items converted while
                        // OrderUpdateWriter is null are discarded, not kept. A write that throws
                        // loses the rest of this batch only; the worker goes on with later ones.
                        try
                        {
                        lock (_WriterLock)
                        {
                            if (this.OrderUpdateWriter != null)
                            {
                                orderConfirms.ForEach(x =>
                                {
                                    this.OrderUpdateWriter.WriteOrderUpdate(x);
                                    this._clientOrderUpdateExtInfoDBFWriter.WriteOrderUpdate(x);
                                });
                                bizOrderUpdates.ForEach(x =>
                                {
                                    // A raw update equal to the cached update is a duplicate and
                                    // is skipped; the entry is dropped if its status is final. A
                                    // different update must pass the status and filled quantity
                                    // checks before it is written.
                                    if (_OrderConfirmFilledUpdate.ContainsKey(x.OrderNo))
                                    {
                                        var confirmItem = _OrderConfirmFilledUpdate[x.OrderNo];
                                        if (IsClientOrderUpdateEqual(confirmItem, x))
                                        {
                                            if (IsFinalOrderStatus(x.Status))
                                            {
                                                _OrderConfirmFilledUpdate.Remove(x.OrderNo);
                                            }

                                            return;
                                        }
                                        else
                                        {
                                            if (!CheckStatusUpdateValide((OrderStatus)confirmItem.Status, (OrderStatus)x.Status))
                                            {
                                                return;
                                            }

                                            // With a cached FilledQty of 300, a raw FilledQty of
                                            // 200 is treated as older and skipped. A value of 300
                                            // or more passes, and the entry is removed, so later
                                            // updates for that order are written without
                                            // comparison.
                                            if (x.FilledQty < confirmItem.FilledQty)
                                            {
                                                return;
                                            }

                                            _OrderConfirmFilledUpdate.Remove(x.OrderNo);
                                        }
                                    }

                                    this.OrderUpdateWriter.WriteOrderUpdate(x);
                                    this._clientOrderUpdateExtInfoDBFWriter.WriteOrderUpdate(x);
                                });
                                orderErrors.ForEach(x =>
                                {
                                    this.OrderUpdateWriter.WriteOrderUpdate(x);
                                    this._clientOrderUpdateExtInfoDBFWriter.WriteOrderUpdate(x);
                                });
                            }
                            // Cancel rejects depend only on their own writer, so they are still
                            // written while OrderUpdateWriter is null.
                            if (_clientCancelRejectDBFWriter != null)
                            {
                                cancelRejects.ForEach(x =>
                                {
                                    this._clientCancelRejectDBFWriter.WriteOrderUpdate(x);
                                });
                            }
                            if (this.TradeUpdateWriter != null)
                            {
                                TradeUpdate tradeUpdate = null;
                                // The only place trade updates are dequeued: inside the lock, and
                                // only while TradeUpdateWriter is set.
                                while (_TradeUpdateQueue.TryDequeue(out tradeUpdate))
                                {
                                    this.TradeUpdateWriter.WriteTradeUpdate(tradeUpdate);
                                }
                            }
                        }
                        }
                        catch (Exception writeEx)
                        {
                            WHelper.AppendEventLog(LogLevel.Info, "ClientOrderUpdateProcess Write Exception : {0}\r\n{1}", writeEx.Message, writeEx.StackTrace);
                        }
                    }
                    while (!this._IsStoped);

                    // Reached only after StopProcess ends the loop. StopedEvent is raised on the
                    // worker task.
                    if (this.StopedEvent != null)
                    {
                        this.StopedEvent(this, new EventArgs());
                    }
                }
                catch (Exception e)
                {
                    // An exception outside the guarded write block, for example during conversion,
                    // ends the worker for good. It is logged and, when a WPF application is
                    // running, a message box is shown through the UI dispatcher.
                    WHelper.AppendEventLog(LogLevel.Info, "ClientOrderUpdateProcess Thread Exception : {0}\r\n{1}", e.Message, e.StackTrace);
                    if (System.Windows.Application.Current != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show(System.ResourcesHelper.GetResource("Res_AbnormalSituationOccurredOnTheFlowHandlingClientOrderExport", System.WordsType.Trade) + e.Message, System.ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                        });
                    }
                }
            });
        }
    }


    /// <summary>
    /// Pairs a ClientOrderUpdate with a DateTime arrival time.
    /// </summary>
    class ClientOrderUpdateTimeWrapper
    {
        public ClientOrderUpdate Data { get; set; }

        public DateTime ArrivedTime { get; set; }
    }
}
