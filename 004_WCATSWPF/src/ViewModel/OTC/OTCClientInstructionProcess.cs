/*
 * Turns a batch of OTC client instructions into cancels and orders, checks each one against a
 * snapshot of the valid accounts, and submits those that pass through the CATS adapters.
 * OnProcessInstruction handles cancels before orders. Each path marks rejects through ErrorMsg and
 * reports them to the optional ClientOrderUpdateProcess, tagged with CorrType and CorrId. It then
 * stamps Time and raises ProcessedOrdersEvent with the whole batch. Submission results come back
 * in adapter callbacks, which set OrderNo or ErrorMsg, queue a confirm or an error, and raise
 * OrderCBEvent or CancelCBEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade.ClientTrade;

namespace WCATSWPF.ViewModel.OTC
{
	public class OTCClientInstructionProcess : OTCClientInstructionInputEngine
	{
		/// <summary>
		/// Optional; when null, confirms and errors are not queued anywhere, but the events still
		/// fire.
		/// </summary>
		protected ClientOrderUpdateProcess OrderUpdateProcess { get; set; }
		private ICollectionView ValideAccountsView { get; set; }
		/// <summary>
		/// A list snapshot of ValideAccountsView, read by both account checks and rebuilt whenever
		/// the view's collection changes.
		/// </summary>
		private List<ModelAccount> ValideAccounts { get; set; }
		public string CorrType { get; set; }
		public string CorrId { get; set; }

		public OTCClientInstructionProcess(string corrType, string corrId, IOTCClientInstructionInput instructionInput, ClientOrderUpdateProcess orderUpdateProcess = null):
			base(instructionInput)
		{
			this.CorrType = corrType;
			this.CorrId = corrId;
			this.OrderUpdateProcess = orderUpdateProcess;
			// Dispatcher.Invoke runs synchronously on the UI thread, so the view exists and the
			// first snapshot is taken before the constructor returns.
			System.Windows.Application.Current.Dispatcher.Invoke(() =>
			{
				ValideAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
				ValideAccountsView.CollectionChanged += LoginedAccountsView_CollectionChanged;
				ValideAccounts = ValideAccountsView.Cast<ModelAccount>().ToList();
			});
		}

		/// <summary>
		/// Re-reads the whole view instead of applying the change delta, so later checks see the
		/// current account set.
		/// </summary>
		private void LoginedAccountsView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			ValideAccounts = ValideAccountsView.Cast<ModelAccount>().ToList();
		}

		public event Action<IEnumerable<IClientOrder>> ProcessedOrdersEvent;
		/// <summary>
		/// A null batch is dropped without raising the event.
		/// </summary>
		protected void NotifyProcessedOrders(IEnumerable<IClientOrder> orders)
		{
			if (orders != null)
			{
				ProcessedOrdersEvent?.Invoke(orders);
			}
		}

		public override void OnProcessInstruction(List<OTCClientInstruction> instructions)
		{
			ProcessCancels(GetCancels(instructions));
			ProcessOrders(GetOrders(instructions));
		}

		/// <summary>
		/// Returns an empty list for null input; the filter is enumerated twice, once for the
		/// logged count and once for translation.
		/// </summary>
		protected List<ClientCancel> GetCancels(IEnumerable<OTCClientInstruction> instructions)
		{
			if (instructions == null) { return new List<ClientCancel>(); }
			var instCancels = instructions.Where(x => OTCClientInstructionUtils.IsCancelInstruction(x));
			WHelper.AppendEventLog(LogLevel.Info, "GetCancels valid count:{0}", instCancels.Count());

			return instCancels.Select(x => OTCClientInstructionUtils.TranslateToCancel(x)).ToList();
		}

		protected List<ClientOrder> GetOrders(IEnumerable<OTCClientInstruction> instructions)
		{
			if (instructions == null) { return new List<ClientOrder>(); }
			var orderInst = instructions.Where(x => OTCClientInstructionUtils.IsOrderInstruction(x));
			WHelper.AppendEventLog(LogLevel.Info, "GetOrders valid count:{0}", orderInst.Count());
			return orderInst.Select(x => OTCClientInstructionUtils.TranslateToOrder(x)).ToList();
		}

		/// <summary>
		/// An order passes only if some entry in ValideAccounts matches both Account and AcctType.
		/// Otherwise ErrorMsg is set: the empty-account message takes precedence over the
		/// empty-type one, and a filled but unknown pair gets the not-logged-in message built from
		/// both values.
		/// </summary>
		protected virtual bool PreProcessOrders(ClientOrder order)
		{
			if (!ValideAccounts.Exists(x => x.Account == order.Account&& x.AcctType == order.AcctType))
			{
				if (string.IsNullOrEmpty(order.Account))
				{
					order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
				}
				else if (string.IsNullOrEmpty(order.AcctType))
				{
					order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
				}
				else
				{
					order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo")
					+ order.Account + "(" + order.AcctType + ")"
					+ ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
				}
				return false;
			}
			return true;
		}

		protected void ProcessOrders(IEnumerable<ClientOrder> tradeorders)
		{
			// Null or empty input returns before any logging, error queuing or event.
			if (tradeorders == null || tradeorders.Count() == 0) { return; }
			foreach (var item in tradeorders)
			{
				// The returned flag is not used; the filter below reads ErrorMsg instead.
				PreProcessOrders(item);
			}

			// Any order whose ErrorMsg is non-empty is left out here, whatever set it.
			var validOrders = tradeorders.Where(order => string.IsNullOrEmpty(order.ErrorMsg)).ToList();
			bool isConsultant = CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant;
			// Consultant logins submit one order per call; other logins use batches.
			if (isConsultant)
			{
				for (int i = 0; i < validOrders.Count; i++)
				{
					SubSingleOrder(validOrders[i]);
					// Pauses 2 ms after every 50th submission; with 120 orders it sleeps after the
					// 50th and the 100th.
					if ((i + 1) % 50 == 0)
					{ // 防止发送太多协议，中途出现网络拥塞导致协议接近断开
						System.Threading.Thread.Sleep(2);
					}
				}
			}
			else
			{
				// Sends batches of up to 1000 taken from the front until none remain: 2500 orders
				// go as 1000, 1000, 500, while 1001 orders go as one batch of 1000 followed by one
				// single submission. With no valid orders the body does nothing and the loop ends.
				do
				{
					if (validOrders.Count == 1)
					{
						SubSingleOrder(validOrders[0]);
						break;
					}
					if (validOrders.Count > 1)
					{
						SubBatchOrder(validOrders.Count > 1000 ? validOrders.Take(1000).ToList() : validOrders);
						if (validOrders.Count <= 1000)
						{
							break;
						}
						validOrders.RemoveRange(0, 1000);
					}
				} while (validOrders.Count > 0);
			}

			// Reports every order whose ErrorMsg is set at this point, which includes those that
			// failed the account check.
			if (OrderUpdateProcess != null)
			{
				tradeorders.Where(order => !string.IsNullOrEmpty(order.ErrorMsg)).ToList().ForEach(order =>
				{
					OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, order.ErrorMsg, order.ClientId, this.CorrType, this.CorrId);
				});
			}

			WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionProcess processed {0} orders", tradeorders.Count());
			int i2 = 1;
			foreach (var item in tradeorders)
			{
				WHelper.AppendEventLog(LogLevel.Debug, $"{i2++}. {item.ToString()}");
				// order.time will be modified here to notice OutterOrderUpdateProcess to print
				item.Time = DateTime.Now;
			}
			// Raised with the full input, rejected orders included, after each Time is stamped.
			ProcessedOrdersEvent?.Invoke(tradeorders);
		}

		/// <summary>
		/// Same account check as PreProcessOrders, applied to a cancel's Acct and AcctType.
		/// </summary>
		protected virtual bool PreProcessCancels(ClientCancel cancel)
		{
			if (!ValideAccounts.Exists(x => x.Account == cancel.Acct && x.AcctType == cancel.AcctType))
			{
				if (string.IsNullOrEmpty(cancel.Acct))
				{
					cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
				}
				else if (string.IsNullOrEmpty(cancel.AcctType))
				{
					cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
				}
				else
				{
					cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNo")
					+ cancel.Acct + "(" + cancel.AcctType + ")"
					+ ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized");
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Follows the same steps as ProcessOrders, but all valid cancels go in one SubCancelOrder
		/// call, with no batching and no consultant split.
		/// </summary>
		protected void ProcessCancels(IEnumerable<ClientCancel> cancels)
		{
			if (cancels == null || cancels.Count() == 0) { return; }
			foreach (var item in cancels)
			{
				PreProcessCancels(item);
			}
			var validCancels = cancels.Where(x => string.IsNullOrEmpty(x.ErrorMsg)).ToList();
			SubCancelOrder(validCancels);

			if (OrderUpdateProcess != null)
			{
				cancels.Where(x => !string.IsNullOrEmpty(x.ErrorMsg)).ToList().ForEach(cancel =>
				{
					OrderUpdateProcess.EnqueueOrderError(cancel.AcctType, cancel.Acct, cancel.ErrorMsg, cancel.ClientId, this.CorrType, this.CorrId);
				});
			}

			WHelper.AppendEventLog(LogLevel.Info, "ClientInstructionProcess processed {0} cancel orders", cancels.Count());
			int i2 = 1;
			foreach (var item in cancels)
			{
				WHelper.AppendEventLog(LogLevel.Debug, $"{i2++}. {item.ToString()}");
				// cancel.time will be modified here to notice OutterOrderUpdateProcess to print
				item.Time = DateTime.Now;
			}
			ProcessedOrdersEvent?.Invoke(cancels);
		}

		/// <summary>
		/// Raised from the submission callbacks: true with the order once it has an order number,
		/// false once ErrorMsg holds the failure text.
		/// </summary>
		public event Action<bool, ClientOrder> OrderCBEvent;
		/// <summary>
		/// On success the callback's msg is the order number; on failure it is the error text. The
		/// reference sent is CorrId@ClientId, so CorrId "A" and ClientId "7" give "A@7".
		/// </summary>
		private void SubSingleOrder(ClientOrder order)
		{
			if (order == null) { return; }
			CATSOrderSingleAdapter.SubSingleOrder(order, (ret, msg) =>
			{
				if (ret)
				{
					var no = msg;
					order.OrderNo = no;
					order.ErrorMsg = string.Empty;

					if (OrderUpdateProcess != null)
					{
						OrderUpdateProcess.EnqueueOrderConfirm(order.AcctType, order.Account, no,
							order.ClientId, this.CorrType, this.CorrId, ClientOrderUpdateProcess._OrderText);
					}
					OrderCBEvent?.Invoke(true, order);
				}
				else
				{
					order.ErrorMsg = msg;
					OrderUpdateProcess?.EnqueueOrderError(order.AcctType, order.Account, msg,
						order.ClientId, this.CorrType, this.CorrId);
					OrderCBEvent?.Invoke(false, order);
				}
			}, this.CorrType, $"{this.CorrId}@{order.ClientId}", "");
		}
		private void SubBatchOrder(IList<ClientOrder> orders)
		{
			if (orders == null || orders.Count == 0) { return; }
			CATSOrderBatchAdapter.SubBatchOrder(orders, (ret, no, results) =>
			{
				// Results are paired with orders by index only when the call succeeded and both
				// counts match. Item1 is the order number, and Item2 becomes ErrorMsg only when
				// that number is empty.
				if (ret && results != null && orders.Count == results.Count)
				{
					// if succeeded, each result in the results should match the input order
					for (int i = 0; i < results.Count; i++)
					{
						var order = orders[i];
						var result = results[i];
						var orderNo = result.Item1;
						var error = result.Item2;
						order.OrderNo = orderNo;
						order.ErrorMsg = orderNo.IsEmpty() ? error : string.Empty;

						if (OrderUpdateProcess != null)
						{
							if (!orderNo.IsEmpty())
                            {
								OrderUpdateProcess.EnqueueOrderConfirm(order.AcctType, order.Account, orderNo,
									order.ClientId, this.CorrType, this.CorrId, ClientOrderUpdateProcess._OrderText);
							}
							else
                            {
								OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, error,
									order.ClientId, this.CorrType, this.CorrId);
							}
						}
						OrderCBEvent?.Invoke(!string.IsNullOrEmpty(orderNo), order);
					}
				}
				else
				{
					// A failure carrying a single result applies that one error to every order in
					// the batch; any other failure shape leaves the orders unchanged and raises no
					// callback event.
					if (results != null && results.Count == 1)
					{
						foreach (var order in orders)
						{
							var error = results[0].Item2;
							order.ErrorMsg = error;

							OrderUpdateProcess?.EnqueueOrderError(order.AcctType, order.Account, error,
								order.ClientId, this.CorrType, this.CorrId);
							OrderCBEvent?.Invoke(false, order);
						}
					}
				}
			}, orders.Select(x => this.CorrType).ToList(), orders.Select(x => $"{this.CorrId}@{x.ClientId}").ToList());
		}

		/// <summary>
		/// Raised once per cancel from the CancelOrdersEx callback, true when a CATS order number
		/// came back.
		/// </summary>
		public event Action<bool, ClientCancel> CancelCBEvent;
		private void SubCancelOrder(IList<ClientCancel> cancelOrders)
		{
			if (cancelOrders == null || cancelOrders.Count == 0) { return; }
			CATSOrderUpdateExAdapter.CancelOrdersEx(cancelOrders,
				(retValue, errorMsg, results) =>
				{
					/// Cancel Result: (Origin client id, CATS order no, error message)
					if (retValue)
					{
						// Results are matched to cancels by index; if the counts differ, no cancel
						// is updated and no event is raised.
						if (results != null
								&& results.Count == cancelOrders.Count())
						{
							for (int i = 0; i < results.Count; i++)
							{
								var order = cancelOrders[i];
								var result = results[i];
								var orderNo = result.Item2;
								var error = result.Item3;
								order.OrderNo = orderNo;
								order.ErrorMsg = orderNo.IsEmpty() ? error : string.Empty;
								if (OrderUpdateProcess != null)
								{
									if (!orderNo.IsEmpty())
									{
										OrderUpdateProcess.EnqueueOrderConfirm(order.AcctType, order.Acct, orderNo,
											order.ClientId, this.CorrType, this.CorrId, ClientOrderUpdateProcess._CancelText);
									}
									else
									{
										OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Acct, error,
											order.ClientId, this.CorrType, this.CorrId);
									}
								}
								CancelCBEvent?.Invoke(!string.IsNullOrEmpty(orderNo), order);
							}
						}
					}
					else
					{
						// A failed call marks every cancel in the list with the same errorMsg.
						foreach (var order in cancelOrders)
						{
							order.ErrorMsg = errorMsg;
							OrderUpdateProcess?.EnqueueOrderError(order.AcctType, order.Acct, errorMsg,
								order.ClientId, this.CorrType, this.CorrId);
							CancelCBEvent?.Invoke(false, order);
						}
					}
				});
		}
	}
}
