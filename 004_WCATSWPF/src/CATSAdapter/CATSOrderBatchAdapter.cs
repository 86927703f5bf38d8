/*
 * Turns a set of order view models into one batch order request for the CATS trade manager, and
 * reports the outcome through one callback. SubBatchOrder rejects empty or oversized input, then
 * maps each order to a SingleOrderField, pairing it by position with the optional correlation
 * lists. For EQD and SWAP accounts it rewrites the trade side. The response handler logs timing
 * and each result before calling back with the batch number and one (order number, message) pair
 * per result.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    public class CATSOrderBatchAdapter
    {
		/// <summary>
		/// 批量下单(若corrTypes,corrIds有指定批量，则一一对应，否则传空字符串)
		/// </summary>
		/// <param name="orders"></param>
		/// <param name="resultCallback">批次号、下单结果(Item1:OrderNo,Item2:下单消息内容)</param>
		/// <param name="corrTypes"></param>
		/// <param name="corrIds"></param>
		/// <param name="portfolioId"></param>
		public static void SubBatchOrder(IEnumerable<BaseOrderViewModel> orders,
			Action<bool,string, List<Tuple<string,string>>> resultCallback, IList<string> corrTypes=null,
									 IList<string> corrIds=null, string portfolioId=null)
		{
			// Failures found before submission call back with false, an empty batch number and one
			// pair whose Item1 is "error".
			if (orders == null || orders.Count() == 0)
            {
				resultCallback?.Invoke(false, string.Empty,new List<Tuple<string,string>>() { new Tuple<string, string>("error", "orders is empty") });
				return;
			}
			// More than 3000 orders are refused, so 3000 passes and 3001 fails.
			if (orders.Count() > 3000)
            {
				resultCallback?.Invoke(false, string.Empty,new List<Tuple<string, string>>() { new Tuple<string, string>("error", "each time's max number with batch order cannot be more than 3000") });
				return;
			}
			var req = new OrderBatchReqField() { m_sCorrId = string.Empty, m_sCorrType=string.Empty, m_sPortfolioId=portfolioId ?? string.Empty};
			// This counter is shared with the Select lambda. ToList runs that lambda once per
			// order in sequence, so i is the current order's position in corrTypes and corrIds.
			// With two corrIds and three orders, the third order gets an empty corrId.
			int i = 0;
			req.v_Orders = orders.Select(x =>
			{
				// A money-amount order sends AmountValue as orderAmt with zero quantity. Otherwise
				// the int cast drops any fraction, so 100.7 becomes orderQty 100 with orderAmt 0.
				SingleOrderField v = new SingleOrderField()
				{
					acct = x.Account,
					acctType = x.AcctType,
					symbol = x.Symbol,
					tradeSide = x.TradeSide,
					orderType = x.PriceType,
					orderPrice = WHelper.GetOrderPrice(x.Symbol,x.PriceType,x.PriceValue,x.CurrentSymbolTickSize),
					orderQty = x.IsMoneyAmount ? 0 : (int)x.AmountValue,
					orderAmt = x.IsMoneyAmount ? x.AmountValue : 0,
					corrType = (corrTypes != null && corrTypes.Count > i) ? corrTypes[i] : string.Empty,
					corrId = (corrIds != null && corrIds.Count > i) ? corrIds[i] : string.Empty,
					portfolioId = portfolioId ?? string.Empty,
					orderParam=x.OrderParam
				};
				//fix tradeside -buy/sell
				if (CATSBizBase.IsEQDAcct(x.AcctType))  //EQD
				{
					// If the symbol has no commodity, the conversion gets an empty commodity type.
					var cm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.Symbol);
					v.tradeSide = CATSBizBase.EQDTradeSideConvert(v.tradeSide, cm?.m_strCommodityType ?? string.Empty);  //fix EQD tradeside:B ---> Buy
				}
				if (CATSBizBase.IsSWAPAcct(x.AcctType))  //SWAP
				{
					v.tradeSide = CATSBizBase.SWAPTradeSideConvert(v.tradeSide);    
				}
				i++;
				return v;
			}).ToList();
			try
			{
				var dtBefore = DateTime.Now;
				CATSBizManager.GetInstance().GetCatsTrdManager().OrderBatch(req,
					new T_CatsBizNotify<OrderBatchRespField>((x) =>
					{
						if (x.nRetCode == 0)
						{
							var dtAfter = DateTime.Now;
							// Only results that carry an order number go into the response-time
							// record, tagged "OB".
							ResponseTimeStatisLogHelper.GetInstance().OrderConfirm(dtBefore,dtAfter,x.retVal.v_OrderResult.Where(y=> !string.IsNullOrEmpty(y.m_sOrderNo)).Select(y=>y.m_sOrderNo).ToList(),"OB");
							x.retVal.v_OrderResult.ForEach(y =>
							{

								WHelper.AppendEventLog(LogLevel.Debug, $"{x.retVal.v_OrderResult.IndexOf(y) + 1}.OrderBatch  Resp({x.nId}):[{y.m_sOrderNo}] [{y.m_sErrorMsg}]");
							});
							resultCallback?.Invoke(true, x.retVal.m_sBatchNo,x.retVal.v_OrderResult.Select(y=>new Tuple<string,string>(y.m_sOrderNo,y.m_sErrorMsg)).ToList());

						}
						else
						{

							resultCallback?.Invoke(false,string.Empty,new List<Tuple<string,string>>() { new Tuple<string, string>(string.Empty, x.sErrorMsg) });
						}

					}), 0);
			}
			catch (CATSBizManager_CSharp.CATSBizException cex)
			{
				// A submit-time CATSBizException is queued onto the UI dispatcher, so on this path
				// the callback runs after SubBatchOrder has returned.
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
                    

					WHelper.AppendEventLog(LogLevel.Debug, "OrderBatch order failed![{0}]", cex.ErrorMsg);
					WHelper.AppendEventLog(LogLevel.Error, LogShowType.EventWindow, "", "Order error", "Order error:" + cex.ErrorMsg);
					resultCallback?.Invoke(false,string.Empty,new List<Tuple<string, string>>() { new Tuple<string, string>(string.Empty, cex.ErrorMsg) });
				});
			}
		}
	}
}
