/*
 * Turns a batch of client instructions into cancel and order requests, checks each one against a
 * cached list of valid accounts, and submits the rest through the CATS adapters.
 * OnProcessInstruction runs cancels first, then orders. Each path marks rejected items with an
 * error, submits the others, reports errors to the optional OrderUpdateProcess, and raises
 * ProcessedOrdersEvent with the full input. Submission callbacks write the order number or error
 * back onto each item, queue a confirm or error, and raise OrderCBEvent or CancelCBEvent. CorrType
 * and CorrId tag every submission and report.
 */
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using Const = WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace WCATSWPF.ViewModel.Trade.ClientTrade
{
	public class ClientInstructionProcess : ClientInstructionInputEngine
	{
		/// <summary>
		/// Optional; when null, confirms and errors are not queued anywhere, and only the events
		/// report results.
		/// </summary>
		protected ClientOrderUpdateProcess OrderUpdateProcess { get; set; }

		private ICollectionView ValideAccountsView { get; set; }

		/// <summary>
		/// Snapshot of ValideAccountsView used by the pre-process checks; each change replaces it
		/// with a new list instead of editing it in place.
		/// </summary>
		private List<WCATSWPF.DataModel.ModelAccount> ValideAccounts { get; set; }

		public string CorrType { get; set; }

		public string CorrId { get; set; }

		public ClientInstructionProcess(string corrType, string corrId, IClientInstructionInput instructionInput, ClientOrderUpdateProcess orderUpdateProcess = null)
			: base(instructionInput)
		{
			CorrType = corrType;
			CorrId = corrId;
			OrderUpdateProcess = orderUpdateProcess;
			// Invoke runs synchronously on the UI dispatcher, so the view is created and the first
			// snapshot is taken before the constructor returns; PreProcessOrders and
			// PreProcessCancels read ValideAccounts and need it to be set.
			Application.Current.Dispatcher.Invoke(() =>
			{
				ValideAccountsView = CATSAccountInfoAdapter.CreateValideAccountView();
				// When the valid accounts change, refresh the cached account list
				ValideAccountsView.CollectionChanged += LoginedAccountsView_CollectionChanged;
				ValideAccounts = ValideAccountsView.Cast<WCATSWPF.DataModel.ModelAccount>().ToList();
			});
		}

		/// <summary>
		/// 在线账户列表变化时，更新临时变量
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LoginedAccountsView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Rebuilds the whole snapshot from the view instead of applying the change arguments,
			// so an add, a remove or a reset all give the same result.
			ValideAccounts = ValideAccountsView.Cast<WCATSWPF.DataModel.ModelAccount>().ToList();
		}

		/// <summary>
		/// 指令经过处理后生成的要执行的单（撤单，下单）
		/// </summary>
		public event Action<IEnumerable<IClientOrder>> ProcessedOrdersEvent;
		/// <summary>
		/// Null is ignored, so subscribers never receive a null sequence.
		/// </summary>
		protected void NotifyProcessedOrders(IEnumerable<IClientOrder> orders)
		{
			if (orders != null)
				ProcessedOrdersEvent?.Invoke(orders);
		}

		#region IClientInstructionInputEngineDriven 重写

		public override void OnProcessInstruction(List<ClientInstruction> instructions)
		{
			// Within one batch, cancels go out before new orders.
			ProcessCancels(GetCancels(instructions));
			ProcessOrders(GetOrders(instructions));
		}

		/// <summary>
		/// 过滤出撤单指令
		/// </summary>
		/// <param name="instructions"></param>
		/// <returns></returns>
		protected List<ClientCancel> GetCancels(IEnumerable<ClientInstruction> instructions)
		{
			// A null batch gives an empty list, so callers can pass the result straight on.
			if (instructions == null)
				return new List<ClientCancel>();

			// The logged count covers only instructions the utility classifies as cancels; the
			// rest are left for GetOrders.
			var cancels = instructions.Where(x => ClientInstructionUtils.IsCancelInstruction(x));
			WHelper.AppendEventLog(Const.LogLevel.Info, "GetCancels valid count:{0}", cancels.Count());
			return cancels.Select(x => ClientInstructionUtils.TranslateToCancel(x)).ToList();
		}

		/// <summary>
		/// 过滤出下单指令
		/// </summary>
		/// <param name="instructions"></param>
		/// <returns></returns>
		protected List<ClientOrder> GetOrders(IEnumerable<ClientInstruction> instructions)
		{
			if (instructions == null)
				return new List<ClientOrder>();

			var orders = instructions.Where(x => ClientInstructionUtils.IsOrderInstruction(x));
			WHelper.AppendEventLog(Const.LogLevel.Info, "GetOrders valid count:{0}", orders.Count());
			return orders.Select(x => ClientInstructionUtils.TranslateToOrder(x)).ToList();
		}

		/// <summary>
		/// 下单指令预处理
		/// </summary>
		/// <param name="order"></param>
		/// <returns>是否成功</returns>
		protected virtual bool PreProcessOrders(ClientOrder order)
		{
			//账户有效性验证
			if (!ValideAccounts.Exists(x => x.Account == order.Account && x.AcctType == order.AcctType))
			{
				// Reached only when no valid account matches both the account and its type. The
				// message is chosen in this order: missing account, then missing type, otherwise
				// the account/type pair is named as not logged in or not authorized.
				if (string.IsNullOrEmpty(order.Account))
					order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
				else if (string.IsNullOrEmpty(order.AcctType))
					order.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
				else
					order.ErrorMsg = $"{ResourcesHelper.GetResource("Res_AccountNo")}{order.Account}({order.AcctType}){ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized")}";
				return false;
			}
			return true;
		}

		/// <summary>
		/// 批量开单
		/// </summary>
		/// <param name="tradeorders"></param>
		protected void ProcessOrders(IEnumerable<ClientOrder> tradeorders)
		{
			if (tradeorders == null || tradeorders.Count() == 0)
				return;

			foreach (var order in tradeorders)
			{
				// The return value is unused; the next line reads rejection back from ErrorMsg, so
				// an override must set ErrorMsg to reject an order.
				PreProcessOrders(order);
			}
			var unSubOrders = tradeorders.Where(order => string.IsNullOrEmpty(order.ErrorMsg)).ToList();
			// Consultant accounts submit one order at a time; all other accounts submit in
			// batches.
			if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsConsultant)
			{
				//若是顾问投资者，不支持批量开单
				for (int i = 0; i < unSubOrders.Count; i++)
				{
					// The pause runs after every 50th order, so 120 orders pause twice, after the
					// 50th and after the 100th.
					SubSingleOrder(unSubOrders[i]);//逐笔下单
												   //发太快会导致服务器Cache满，产生大量干扰信息，需要限速
					if ((i + 1) % 50 == 0) // 50笔订单发送，至少要2ms
						Thread.Sleep(2);
				}
			}
			else
			{
				// Each batch call carries at most 1000 orders, so 2500 orders go as 1000, 1000,
				// then 500. A remainder of exactly one goes through SubSingleOrder instead, as
				// with 1001 orders.
				while (unSubOrders.Count > 0)
				{
					if (unSubOrders.Count == 1)
					{
						SubSingleOrder(unSubOrders[0]);//单笔开单
						break;
					}
					else if (unSubOrders.Count > 1)
					{
						SubBatchOrder(unSubOrders.Count > 1000 ? unSubOrders.Take(1000).ToList() : unSubOrders);//批量开单
						if (unSubOrders.Count <= 1000)
							break;
						// Removing the block just sent moves the rest to the front, so the next
						// pass takes the following 1000.
						unSubOrders.RemoveRange(0, 1000);
					}
				}
			}

			//处理错误指令
			if (OrderUpdateProcess != null)
				tradeorders.Where(order => !string.IsNullOrEmpty(order.ErrorMsg)).ToList().ForEach(order => OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, order.ErrorMsg, order.ClientId, CorrType, CorrId));
			// The logged count and the loop below cover the whole input, accepted and rejected
			// alike; the line above queued the rejected orders, those still carrying an ErrorMsg,
			// as errors.
			WHelper.AppendEventLog(Const.LogLevel.Info, "ClientInstructionProcess processed {0} orders", tradeorders.Count());
			int index = 1;
			// Every order, rejected ones included, gets its Time stamp before the event fires.
			foreach (var order in tradeorders)
			{
				WHelper.AppendEventLog(Const.LogLevel.Debug, $"{index++}. {order.ToString()}");
				order.Time = System.DateTime.Now;
			}
			// Subscribers receive the full input, not only the submitted orders; rejected items
			// are told apart by their ErrorMsg.
			ProcessedOrdersEvent?.Invoke(tradeorders);
		}

		#region Cancel

		/// <summary>
		/// 撤单指令预处理
		/// </summary>
		/// <param name="cancel"></param>
		/// <returns></returns>
		protected virtual bool PreProcessCancels(ClientCancel cancel)
		{
			//账户有效性验证
			if (!ValideAccounts.Exists(x => x.Account == cancel.Acct && x.AcctType == cancel.AcctType))
			{
				if (string.IsNullOrEmpty(cancel.Acct))
					cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountNumberCannotBeEmpty");
				else if (string.IsNullOrEmpty(cancel.AcctType))
					cancel.ErrorMsg = ResourcesHelper.GetResource("Res_AccountTypeCannotBeEmpty");
				else
					cancel.ErrorMsg = $"{ResourcesHelper.GetResource("Res_AccountNo")}{cancel.Acct}({cancel.AcctType}){ResourcesHelper.GetResource("Res_NotLoggedInOrNotAuthorized")}";
				return false;
			}
			return true;
		}

		/// <summary>
		/// 批量撤单
		/// </summary>
		/// <param name="cancels"></param>
		protected void ProcessCancels(IEnumerable<ClientCancel> cancels)
		{
			// Follows the same flow as ProcessOrders, but all valid cancels go out in one
			// SubCancelOrder call, with no chunking and no consultant branch.
			if (cancels == null || cancels.Count() == 0)
				return;

			foreach (var cancel in cancels)
			{
				PreProcessCancels(cancel);
			}
			// Only cancels that still have no ErrorMsg after the account check are sent.
			var unSubOrders = cancels.Where(x => string.IsNullOrEmpty(x.ErrorMsg)).ToList();
			SubCancelOrder(unSubOrders);
			//处理错误指令
			if (OrderUpdateProcess != null)
				cancels.Where(x => !string.IsNullOrEmpty(x.ErrorMsg)).ToList()
					.ForEach(cancel => OrderUpdateProcess.EnqueueOrderError(cancel.AcctType, cancel.Acct, cancel.ErrorMsg, cancel.ClientId, CorrType, CorrId));
			WHelper.AppendEventLog(Const.LogLevel.Info, "ClientInstructionProcess processed {0} cancel orders", cancels.Count());
			int index = 1;
			foreach (var cancel in cancels)
			{
				WHelper.AppendEventLog(Const.LogLevel.Debug, $"{index++}. {cancel.ToString()}");

				cancel.Time = System.DateTime.Now;
			}
			// As with orders, the event carries every cancel, rejected ones included.
			ProcessedOrdersEvent?.Invoke(cancels);
		}
		#endregion

		#endregion

		#region 下单相关

		/// <summary>
		/// 报盘返回信息（开单）
		/// </summary>
		public event Action<bool, ClientOrder> OrderCBEvent;

		/// <summary>
		/// 单笔开单
		/// </summary>
		/// <param name="order"></param>
		private void SubSingleOrder(ClientOrder order)
		{
			if (order == null)
				return;

			// The reference sent with the order joins CorrId and ClientId with '@', so CorrId "A1"
			// and ClientId "7" give "A1@7".
			CATSOrderSingleAdapter.SubSingleOrder(
				order,
				(ret, msg) =>
				{
					if (ret)
					{//成功
						// On success, the callback message carries the order number.
						var no = msg;
						order.OrderNo = no;
						order.ErrorMsg = string.Empty;
						if (OrderUpdateProcess != null)
							OrderUpdateProcess.EnqueueOrderConfirm(order.AcctType, order.Account, no, order.ClientId, CorrType, CorrId, ClientOrderUpdateProcess._OrderText);
						OrderCBEvent?.Invoke(ret, order);
					}
					else
					{//失败
						// On failure, the message is the error text; it is kept on the order and
						// reported.
						order.ErrorMsg = msg;
						if (OrderUpdateProcess != null)
							OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, msg, order.ClientId, CorrType, CorrId);
						OrderCBEvent?.Invoke(ret, order);
					}
				},
				CorrType, $"{CorrId}@{order.ClientId}", "");
		}

		/// <summary>
		/// 批量开单
		/// </summary>
		/// <param name="orders"></param>
		private void SubBatchOrder(IList<ClientOrder> orders)
		{
			if (orders == null || orders.Count == 0)
				return;

			// The trailing lists give each order its own CorrType and "CorrId@ClientId" reference,
			// in the same order as orders.
			CATSOrderBatchAdapter.SubBatchOrder(
				orders,
				(ret, no, results) =>
				{
					// Results are matched to orders by position, so they are used only when the
					// two counts agree.
					if (ret && results != null && orders.Count == results.Count)
					{//成功
						for (int i = 0; i < results.Count; i++)
						{
							var order = orders[i];
							var orderNo = results[i].Item1;
							var errorMsg = results[i].Item2;
							order.OrderNo = orderNo;
							// An empty order number means that item failed, and its error text is
							// kept; a non-empty number clears ErrorMsg.
							order.ErrorMsg = orderNo.IsEmpty() ? errorMsg : string.Empty;
							if (OrderUpdateProcess != null)
							{
								if (!orderNo.IsEmpty())
									OrderUpdateProcess.EnqueueOrderConfirm(order.AcctType, order.Account, orderNo, order.ClientId, CorrType, CorrId, ClientOrderUpdateProcess._OrderText);
								else
									OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, errorMsg, order.ClientId, CorrType, CorrId);
							}
							OrderCBEvent?.Invoke(!string.IsNullOrEmpty(orderNo), order);
						}
					}
					else
					{//失败
						// On failure, a single result is treated as one error for the whole batch
						// and copied to every order. A failed call with no results, or with any
						// other count, changes no order and raises no event.
						if (results != null && results.Count == 1)
						{//TC开单失败
							foreach (var order in orders)
							{
								var errorMsg = results[0].Item2;
								order.ErrorMsg = errorMsg;
								if (OrderUpdateProcess != null)
									OrderUpdateProcess.EnqueueOrderError(order.AcctType, order.Account, errorMsg, order.ClientId, CorrType, CorrId);
								OrderCBEvent?.Invoke(false, order);
							}
						}
					}
				},
				orders.Select(x => CorrType).ToList(), orders.Select(x => $"{CorrId}@{x.ClientId}").ToList(), null);
		}

		#endregion 下单相关

		#region 撤单相关

		/// <summary>
		/// 报盘返回信息（撤单）
		/// </summary>
		public event Action<bool, ClientCancel> CancelCBEvent;

		/// <summary>
		/// 批量撤单
		/// </summary>
		/// <param name="cancelOrders"></param>
		private void SubCancelOrder(IList<ClientCancel> cancelOrders)
		{
			if (cancelOrders == null || cancelOrders.Count == 0)
				return;

			// Each result tuple holds the order number in Item2 and the error text in Item3.
			CATSOrderUpdateExAdapter.CancelOrdersEx(cancelOrders, (ret, msg, results) =>
			{
				if (ret)
				{//成功
					// If the call succeeds but the result count differs from the cancel count,
					// nothing is written back and no event fires.
					if (results != null && results.Count == cancelOrders.Count())
					{
						for (int i = 0; i < results.Count; i++)
						{
							var cancel = cancelOrders[i];
							var orderNo = results[i].Item2;
							var errorMsg = results[i].Item3;
							cancel.OrderNo = orderNo;
							cancel.ErrorMsg = orderNo.IsEmpty() ? errorMsg : string.Empty;
							if (OrderUpdateProcess != null)
							{
								if (!orderNo.IsEmpty())
									OrderUpdateProcess.EnqueueOrderConfirm(cancel.AcctType, cancel.Acct, orderNo, cancel.ClientId, CorrType, CorrId, ClientOrderUpdateProcess._CancelText);
								else
									OrderUpdateProcess.EnqueueOrderError(cancel.AcctType, cancel.Acct, errorMsg, cancel.ClientId, CorrType, CorrId);
							}
							CancelCBEvent?.Invoke(!string.IsNullOrEmpty(orderNo), cancel);
						}
					}
				}
				else
				{//失败
					// A failed call applies its single message to every cancel in the batch.
					foreach (var cancel in cancelOrders)
					{
						cancel.ErrorMsg = msg;
						if (OrderUpdateProcess != null)
							OrderUpdateProcess.EnqueueOrderError(cancel.AcctType, cancel.Acct, msg, cancel.ClientId, CorrType, CorrId);
						CancelCBEvent?.Invoke(ret, cancel);
					}
				}
			});
		}
		#endregion
	}
}
