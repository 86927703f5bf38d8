/*
 * Submits a batch of orders through the CATS trade manager's OrderBatchByPriceType call and
 * reports the outcome through one callback. One corrType and one corrId apply to every order, and
 * tick offsets and auto-cancel seconds are passed per order. EQD and SWAP trade sides are
 * rewritten as in the plain batch path. Failures from the server or from a CATSBizException play a
 * fail sound before the callback reports false.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.CATSAdapter
{
    public class CATSOrderBatchByPriceTypeAdapter
    {
        public static void SubBatchOrder(IEnumerable<BaseOrderViewModel> orders, Action<bool, string, List<Tuple<string, string>>> callback, string corrType = "", string corrId = "", string portfolioId = "")
        {
            if (orders == null || orders.Count() == 0)
            {
				// Here the early-failure pair has an empty Item1, not "error".
				callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>() { new Tuple<string, string>(string.Empty, "orders is empty") });
				return;
			}
			// The limit is 3000 orders per call, so 3001 orders are rejected without any request
			// being sent.
			if (orders.Count() > 3000)
            {
				callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>() { new Tuple<string, string>(string.Empty, "each time's max number with batch order cannot be more than 3000") });
				return;
			}
			// The corrType goes on the request and on each order, while corrId goes only on each
			// order. A null portfolioId becomes an empty string.
			var req = new OrderBatchReqField() { m_sCorrId = string.Empty, m_sCorrType = corrType, m_sPortfolioId = portfolioId ?? string.Empty };
			
			req.v_Orders = orders.Select(x =>
			{
				// Auto-cancel seconds are sent only when IsAutoCancel is set, and 0 otherwise.
				// Quantity and amount follow the same money-amount split as the plain batch path.
				SingleOrderField v = new SingleOrderField()
				{
					acct = x.Account,
					acctType = x.AcctType,
					symbol = x.Symbol,
					tradeSide = x.TradeSide,
					orderType = x.PriceType,
					orderPrice = WHelper.GetOrderPrice(x.Symbol, x.PriceType, x.PriceValue, x.CurrentSymbolTickSize),
					orderQty = x.IsMoneyAmount ? 0 : (int)x.AmountValue,
					orderAmt = x.IsMoneyAmount ? x.AmountValue : 0,
					corrId = corrId,
					corrType = corrType,
					portfolioId = portfolioId ?? string.Empty,
					orderParam = x.OrderParam,
					nTicks = x.PriceTicks,
					autoCancelSec = x.IsAutoCancel?x.AutoCancelSec:0
				};
				//fix tradeside -buy/sell
				if (CATSBizBase.IsEQDAcct(x.AcctType))  //EQD
				{
					// An unknown symbol gives a null commodity, and then an empty commodity type
					// is passed to the conversion.
					var cm = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(x.Symbol);
					v.tradeSide = CATSBizBase.EQDTradeSideConvert(v.tradeSide, cm?.m_strCommodityType ?? string.Empty);  //fix EQD tradeside:B ---> Buy
				}
				if (CATSBizBase.IsSWAPAcct(x.AcctType))   //SWAP
				{
					v.tradeSide = CATSBizBase.SWAPTradeSideConvert(v.tradeSide);
				}
				return v;
			}).ToList();
			
			try
			{
				var dtBefore=DateTime.Now;
				CATSBizManager.GetInstance().GetCatsTrdManager().OrderBatchByPriceType(req,
					new T_CatsBizNotify<OrderBatchRespField>((x) =>
					{
						if (x.nRetCode == 0)
						{
							var dtAfter = DateTime.Now;
							// Response times are recorded under the tag "OBBPT" for results that
							// have a non-empty order number.
							ResponseTimeStatisLogHelper.GetInstance().OrderConfirm(dtBefore,dtAfter,x.retVal.v_OrderResult.Where(y => !string.IsNullOrEmpty(y.m_sOrderNo)).Select(y => y.m_sOrderNo).ToList(), "OBBPT");
							x.retVal.v_OrderResult.ForEach(y =>
							{

								// The log number is the result's 1-based position, found with
								// IndexOf.
								WHelper.AppendEventLog(LogLevel.Debug, $"{x.retVal.v_OrderResult.IndexOf(y) + 1}.OrderBatchByPriceType  Resp({x.nId}):[{y.m_sOrderNo}] [{y.m_sErrorMsg}]");
							});
							callback?.Invoke(true, x.retVal.m_sBatchNo, x.retVal.v_OrderResult.Select(y => new Tuple<string, string>(y.m_sOrderNo, y.m_sErrorMsg)).ToList());

						}
						else
						{
							// A non-zero return code plays the fail sound and passes the server's
							// error message back as the only pair.
							WHelper.PlaySoundSpecific("media\\fail.wav");
							callback?.Invoke(false, string.Empty, new List<Tuple<string, string>>() { new Tuple<string, string>(string.Empty, x.sErrorMsg) });
						}

					}), 0);
			}
			catch (CATSBizManager_CSharp.CATSBizException cex)
			{
				// The sound, log entry and callback run later on the UI dispatcher, after this
				// method has returned.
				Application.Current.Dispatcher.BeginInvoke(() =>
				{
                    
					WHelper.PlaySoundSpecific("media\\fail.wav");
					WHelper.AppendEventLog(LogLevel.Debug, "OrderBatch order Exception![{0}]", cex.ErrorMsg);
					callback?.Invoke(false,string.Empty, new List<Tuple<string, string>>() { new Tuple<string, string>(string.Empty, cex.ErrorMsg) });
				});
			}
		}
    }
}
