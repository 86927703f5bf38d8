/*
 * Runs a background worker that turns client instructions read from a portfolio CSV into orders
 * and cancels, and submits them through the CATS adapters. Callers queue whole portfolio batches
 * or single cancel instructions, and each enqueue signals an AutoResetEvent. The task started by
 * the constructor then wakes, empties both queues under one lock, and handles the cancels before
 * each portfolio batch in queue order. Translated lists are published through ProcessedOrdersEvent
 * and ProcessedCancelsEvent before submission, and through SubedOrdersEvent and SubedCancelsEvent
 * from the adapter callbacks. StopProcess ends the loop after StopedEvent is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.ClientTrade.PortfolioCSVClientTrade
{
    public class PortfolioClientInstructionProcess
    {
        public string CorrType { get; set; }
        public string CorrId { get; set; }

        /// <summary>
        /// Auto-reset, so several Set calls made before the worker waits collapse into a single
        /// wake; nothing is lost because the worker empties both queues completely on each wake.
        /// </summary>
        private AutoResetEvent _InstructionEvent = new AutoResetEvent(false);
        /// <summary>
        /// One lock guards both queues, so an enqueue can never interleave with the worker's
        /// copy-and-clear snapshot.
        /// </summary>
        private object _QueueLock = new object();
        private Queue<Tuple<string, IEnumerable<ClientInstruction>>> _PortfolioInstructions = new Queue<Tuple<string, IEnumerable<ClientInstruction>>>();
        private Queue<ClientInstruction> _CancelInstructions = new Queue<ClientInstruction>();
        /// <summary>
        /// Written by StopProcess on the caller's thread and read by the worker after each wake.
        /// </summary>
        private bool _IsStoped = false;

        public PortfolioClientInstructionProcess(string corrType,string corrId)
        {
            this.CorrType = corrType;
            this.CorrId = corrId;

            // The worker starts during construction, so the instance is listening before the
            // caller has attached any event handlers.
            this.RunProcess();
        }

        public void EnqueuePortfolioInstruction(string portfolio, IEnumerable<ClientInstruction> instructions)
        {
            // A null or empty batch is ignored without signalling the worker; Count() enumerates
            // the sequence once just to test it.
            if (instructions != null && instructions.Count() > 0)
            {
                // A single non-order instruction rejects the whole batch: the error is logged and
                // nothing from the batch is queued.
                if (instructions.Any(x => { return !x.IsOrderInstruction(); }))
                {
                    WHelper.AppendEventLog(LogLevel.Error, "should not exist cancel instruction in portfolio csv file");
                    return;
                }

                lock (this._QueueLock)
                {
                    this._PortfolioInstructions.Enqueue(new Tuple<string, IEnumerable<ClientInstruction>>(portfolio, instructions));
                }

                // Set is called after the lock is released, so when the worker wakes, the new item
                // is already visible in the queue.
                this._InstructionEvent.Set();
            }
        }
        public void EnqueueCancelInstruction(ClientInstruction instruction)
        {
            // An instruction that is not a cancel is dropped silently, with no log entry and no
            // signal.
            if (instruction.IsCancelInstruction())
            {
                lock (this._QueueLock)
                {
                    this._CancelInstructions.Enqueue(instruction);
                }

                this._InstructionEvent.Set();
            }
        }
        
        public event EventHandler StopedEvent;
        public event Action<string, IEnumerable<IClientOrder>> ProcessedOrdersEvent;
        public event Action<IEnumerable<IClientOrder>> ProcessedCancelsEvent;
        /// <summary>
        /// The worker sees the flag on its next wake. If it is busy, it finishes the current pass
        /// first, and because the event stays set, the next WaitOne returns immediately.
        /// </summary>
        public void StopProcess()
        {
            this._IsStoped = true;
            this._InstructionEvent.Set();
        }
        private void RunProcess()
        {
            Task.Factory.StartNew(()=>
            {
                // WaitOne without a timeout only returns true, so the loop can end only through
                // the break below.
                while (this._InstructionEvent.WaitOne())
                {
                    try
                    {
                        // The flag is checked before the queues are emptied, so instructions still
                        // queued when StopProcess is called are never processed.
                        if (this._IsStoped)
                        {
                            if (this.StopedEvent != null)
                                this.StopedEvent(this, new EventArgs());
                            
                            break;
                        }

                        Tuple<string, IEnumerable<ClientInstruction>>[] portfolioInstructions = null;
                        ClientInstruction[] cancelInstructions = null;
                        // Copying and then clearing inside the lock takes a snapshot. The adapter
                        // calls below run outside the lock, so enqueuers are not blocked while
                        // submissions are in progress.
                        lock (this._QueueLock)
                        {
                            if (this._PortfolioInstructions.Count > 0)
                            {
                                portfolioInstructions = new Tuple<string, IEnumerable<ClientInstruction>>[this._PortfolioInstructions.Count];
                                this._PortfolioInstructions.CopyTo(portfolioInstructions, 0);

                                this._PortfolioInstructions.Clear();
                            }

                            if (this._CancelInstructions.Count > 0)
                            {
                                cancelInstructions = new ClientInstruction[this._CancelInstructions.Count];
                                this._CancelInstructions.CopyTo(cancelInstructions, 0);
                                this._CancelInstructions.Clear();
                            }
                        }

                        // In the same wake, cancels are translated and submitted before any
                        // portfolio orders.
                        if (cancelInstructions != null)
                        {
                            List<ClientCancel> cancels = cancelInstructions.Select(x => { return x.TranslateToCancel(); }).ToList();
                            if (this.ProcessedCancelsEvent != null)
                            {
                                this.ProcessedCancelsEvent(cancels);
                            }

                            this.ProcessCancels(cancels);
                        }

                        if (portfolioInstructions != null)
                        {
                            foreach (var x in portfolioInstructions)
                            {
                                // A fresh id tags each batch, so a handler can match the
                                // ProcessedOrdersEvent and SubedOrdersEvent calls that belong to
                                // the same portfolio.
                                string guid = this.GetGuid();
                                var orders = x.Item2.Select(y => { return y.TranslateToOrder(); }).ToList();
                                if (this.ProcessedOrdersEvent != null)
                                {
                                    this.ProcessedOrdersEvent(guid, orders);
                                }

                                this.ProcessOrders(guid, orders);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged at Info level and the loop goes on waiting.
                        // Instructions already taken from the queues in this pass are not put
                        // back.
                        WHelper.AppendEventLog(LogLevel.Info, "PortfolioClientInstructionProcess Thread Exception : {0}\r\n{1}", ex.Message, ex.StackTrace);

                        if (System.Windows.Application.Current != null)
                        {
                            // The worker runs on a thread-pool thread, so the message box is
                            // posted to the WPF dispatcher. When there is no running Application,
                            // only the log entry is written.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AbnormalSituationOccurredOnTheFlowOfHandlingClientTrade", WordsType.Colon) + ex.Message, ResourcesHelper.GetResource("Res_Remind"));
                            }));
                        }
                    }
                }

                WHelper.AppendEventLog(LogLevel.Info, "PortfolioClientInstructionProcess Stopped");
            });
        }

        /// <summary>
        /// Created on first use by either ProcessOrders or ProcessCancels and reused for every
        /// later batch.
        /// </summary>
        private System.ComponentModel.ICollectionView LoginedAccountsView { get; set; }
        public event Action<string,IEnumerable<IClientOrder>> SubedOrdersEvent;
        /// <summary>
        /// Splits the orders by whether their account and account type match a valid account.
        /// Exactly one valid order goes through the single-order adapter, two or more go through
        /// the batch adapter, and zero raises SubedOrdersEvent at once. In every branch the event
        /// receives the full original list, invalid orders included, each carrying its ErrorMsg.
        /// </summary>
        private void ProcessOrders(string guid, IList<ClientOrder> orders)
        {
            if (orders == null || orders.Count == 0)
                return;

            if (this.LoginedAccountsView == null)
                this.LoginedAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();

            var valideAccounts = this.LoginedAccountsView.Cast<ModelAccount>();
            // This query is lazy, so it is evaluated once by Count() and again by the foreach. A
            // match needs both Account and AcctType to be equal.
            IEnumerable<ClientOrder> invalideOrders = orders.Where(order => { return valideAccounts.FirstOrDefault(x => x.Account == order.Account && x.AcctType == order.AcctType) == null; });
            if (invalideOrders.Count() > 0)
            {
                foreach (var order in invalideOrders)
                {
                    // The first matching cause wins. For example, Account "A1" with an empty
                    // AcctType gets the account-type message, and only when both are present is
                    // the not-logged-in message built around the account number.
                    if (string.IsNullOrEmpty(order.Account))
                        order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
                    else if (string.IsNullOrEmpty(order.AcctType))
                        order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
                    else
                        order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo") + order.Account + ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
                }
            }
            
            List<ClientOrder> valideorders = orders.Where(order => { return valideAccounts.FirstOrDefault(x => x.Account == order.Account && x.AcctType == order.AcctType) != null; }).ToList();
            if (valideorders.Count == 1)
            {
                // On success the callback's message is taken as the new order number and any
                // earlier error is cleared; on failure the message becomes the order's error.
                CATSOrderSingleAdapter.SubSingleOrder(valideorders[0], (ret, msg) =>
                    {
                        if (ret)
                        {
                            string no = msg;
                            valideorders[0].OrderNo = no;
                            valideorders[0].ErrorMsg = string.Empty;
                        }
                        else
                        {
                            valideorders[0].ErrorMsg = msg;
                        }

                        if (this.SubedOrdersEvent != null)
                            this.SubedOrdersEvent(guid, orders);
                    }, this.CorrType, this.CorrId);
            }
            else if (valideorders.Count > 1)
            {
                // Each valid order is sent with the shared CorrType and its own correlation id,
                // built as CorrId + "@" + ClientId.
                CATSOrderBatchAdapter.SubBatchOrder(valideorders, (ret, no, results) =>
                    {
                        // Results are matched to orders by index, which is why the counts must
                        // agree. With 3 orders and 3 results, an order whose result has an empty
                        // order number gets that result's message, and the others get an empty
                        // ErrorMsg.
                        if (ret && results != null && valideorders.Count == results.Count)
                        {
                            for (int i = 0; i < results.Count; i++)
                            {
                                ClientOrder order = valideorders[i];
                                string orderNo = results[i].Item1;
                                string errMsg = results[i].Item2;

                                order.OrderNo = orderNo;
                                order.ErrorMsg = orderNo.IsEmpty() ? errMsg : string.Empty;
                            }

                            if (this.SubedOrdersEvent != null)
                            {
                                this.SubedOrdersEvent(guid, orders);
                            }
                        }
                        else if (results != null && results.Count == 1)
                        {
                            // A single result for several orders is treated as one batch-wide
                            // error, and its message is copied onto every valid order.
                            foreach (var vorder in valideorders)
                            {
                                string msg = results[0].Item2;
                                vorder.ErrorMsg = msg;
                            }

                            if (this.SubedOrdersEvent != null)
                            {
                                this.SubedOrdersEvent(guid, orders);
                            }
                        }
                        else
                        {
                            // In any other outcome the orders keep whatever ErrorMsg they had, and
                            // the event is still raised.
                            if (this.SubedOrdersEvent != null)
                            {
                                this.SubedOrdersEvent(guid, orders);
                            }
                        }
                    },
                    valideorders.Select(x => { return this.CorrType; }).ToList(),
                    valideorders.Select(x => { return CorrId + "@" + x.ClientId; }).ToList());
            }
            else
            {
                if (this.SubedOrdersEvent != null)
                    this.SubedOrdersEvent(guid, orders);
            }
        }

        public event Action<IEnumerable<IClientOrder>> SubedCancelsEvent;
        /// <summary>
        /// Uses the same account split as ProcessOrders, but all valid cancels go through one batch
        /// cancel call. Each result supplies the order number in Item2 and the error in Item3.
        /// </summary>
        protected void ProcessCancels(IEnumerable<ClientCancel> cancels)
        {
            if (cancels == null || cancels.Count() == 0)
                return;

            if (this.LoginedAccountsView == null)
                this.LoginedAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();

            var valideAccounts = this.LoginedAccountsView.Cast<ModelAccount>();
            IEnumerable<ClientCancel> invalidecancels = cancels.Where(order => { return valideAccounts.FirstOrDefault(x => x.Account == order.Acct && x.AcctType == order.AcctType) == null; });
            if (invalidecancels.Count() > 0)
            {
                foreach (var cancel in invalidecancels)
                {
                    if (string.IsNullOrEmpty(cancel.Acct))
                        cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
                    else if (string.IsNullOrEmpty(cancel.AcctType))
                        cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
                    else
                        cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo") + cancel.Acct + ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
                }
            }

            List<ClientCancel> valideCancels = cancels.Where(order => { return valideAccounts.FirstOrDefault(x => x.Account == order.Acct && x.AcctType == order.AcctType) != null; }).ToList();
            if (valideCancels.Count > 0)
            {
                
                CATSOrderUpdateExAdapter.CancelOrdersEx(valideCancels, (ret, msg, results) =>
                {
                    if (ret)
                    {
                        // When ret is true but the number of results differs from the number of
                        // valid cancels, no cancel fields are set and SubedCancelsEvent is not
                        // raised.
                        if (results != null && results.Count == valideCancels.Count())
                        {
                            for (int i = 0; i < results.Count; i++)
                            {
                                ClientCancel cancel = valideCancels[i];
                                string orderNo = results[i].Item2;
                                string errMsg = results[i].Item3;

                                cancel.OrderNo = orderNo;
                                cancel.ErrorMsg = orderNo.IsEmpty() ? errMsg : string.Empty;
                            }

                            if (this.SubedCancelsEvent != null)
                                this.SubedCancelsEvent(cancels);
                        }
                    }
                    else
                    {
                        // On failure, the adapter's message is copied onto every valid cancel.
                        foreach (var vcancel in valideCancels)
                        {
                            vcancel.ErrorMsg = msg;
                        }

                        if (this.SubedCancelsEvent != null)
                            this.SubedCancelsEvent(cancels);
                    }
                });
            }
            else
            {
                if (this.SubedCancelsEvent != null)
                    this.SubedCancelsEvent(cancels);
            }
        }


        /// <summary>
        /// Static, so ids stay unique across all instances of the class for the life of the
        /// process; the set only ever grows.
        /// </summary>
        private static HashSet<string> _GeneratedGuids = new HashSet<string>();
        /// <summary>
        /// Multiplies (byte + 1) over the GUID's 16 bytes into a long, which wraps on overflow in
        /// the default unchecked context, then subtracts the current ticks and formats the result
        /// as hex. For example, 300 − 100 = 200 gives "c8", while a negative difference prints as
        /// its 16-digit two's-complement form.
        /// </summary>
        private string GenerateStringID()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
            {
                i *= (b + 1);
            }
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// Keeps generating ids until it gets one not already in the static set, then records it so
        /// the same id is never handed out twice.
        /// </summary>
        private string GetGuid()
        {
            string id = string.Empty;
            do
            {
                id = this.GenerateStringID();
            } while (_GeneratedGuids.Contains(id));

            _GeneratedGuids.Add(id);
            return id;
        }
}
}
