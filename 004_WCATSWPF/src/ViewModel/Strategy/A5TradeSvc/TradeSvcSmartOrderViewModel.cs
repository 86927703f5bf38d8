/*
 * Extends the smart order form for trade-service orders. Validation additionally needs a non-blank
 * CorrId and StockAcct. Submit converts the entered amount into a share quantity, runs the
 * trade-service risk check, and then either sends the order directly or first commits
 * algo-instance parameters and sends only if that commit succeeds. SubmitCallBack reports the
 * outcome on the UI dispatcher, records successful sub-order numbers for cancelling, raises
 * SubmitSuccessEvent on success and passes the result to SubComplete.
 */
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using System.Windows;
using CATSBizManager_CSharp;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using System.Linq;
using WCATSWPF.ViewModel.Trade;
using CATSUpdateDll;
using System.Reactive.Linq;
using System.Text;
using MessageBoxUtils;
using static CATSBizManager_CSharp.CATSBizBase;
using Application = System.Windows.Application;

namespace WCATSWPF.ViewModel.Strategy.A5TradeSvc
{
    public class TradeSvcSmartOrderViewModel : SmartOrderViewModelEx
    {
        /// <summary>
        /// For symbols that pass any of the three WHelper tests, IsGGTLGSB makes any amount
        /// acceptable. In every other case the base lot-size rule decides.
        /// </summary>
        protected override bool CheckAmoutLotSize(double amount)
        {
            //港股通购卖只能单笔习惯
            if (WHelper.IsGGTSymbol(Symbol) || WHelper.IsHKZSymbol(Symbol) || WHelper.IsGGSymbol(Symbol))
            {
                if (IsGGTLGSB)
                {
                    return true;
                }
            }

            return base.CheckAmoutLotSize(amount);
        }

        private bool IsOrderParamValid
        {
            get
            {
                return !CorrId.IsNullOrEmptyOrWhiteSpace() &&
                    !StockAcct.IsNullOrEmptyOrWhiteSpace();
            }
        }

        public override bool IsValide
        {
            get
            {
                bool ret = base.IsValide && IsOrderParamValid;
                return ret;
            }
        }

        public string AccountName = string.Empty;

        public TradeSvcSmartOrderViewModel()
        {
        }
        public event EventHandler SubmitSuccessEvent;

        /// <summary>
        /// Each check that fails before sending shows a message and returns false. A true result
        /// means the request was started, not that the order was accepted; the outcome arrives
        /// later in SubmitCallBack.
        /// </summary>
        protected override bool Submit()
        {
            if (IsMoneyAmount)
            {
                if (!IsNeedPriceValue())
                {
                    MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedAmountCanOnlyApplyToLimitOrder"), ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }

            // Captured in locals so the later callbacks record the account that was current when
            // Submit ran.
            string submitAcctType = AcctType;
            string submitAcct = Account;

            //股数转换，委托股数都是传为股数的形式
            double orderQty = 0;

            if (IsMoneyAmount)
            {
                double multiplier = CATSBizBase.GetCommodityMultiplier(Symbol);
                //金额要换算成股数再传
                double lastPrice = WHelper.GetCommodityLastPrice(Symbol);
                // With no last price the entered limit price converts the amount; if neither price
                // nor the multiplier is usable, the order is refused.
                if (!(lastPrice > 0))
                    lastPrice = PriceValue;
                if (lastPrice > 0 && multiplier != 0)
                {
                    // Example: an amount of 100000 at price 10 with multiplier 100 gives 100. The
                    // quotient is not rounded here.
                    orderQty = AmountValue / lastPrice / multiplier;
                }
                else
                {
                    MessageBoxUtils.WPFMessageBox.Show("无法获取最新价或合约乘数，不能按金额委托", ResourcesHelper.GetResource("Res_Remind"));
                    return false;
                }
            }
            else
            {
                // In share mode the entered amount is truncated, so 150.7 becomes 150.
                orderQty = (long)AmountValue;
            }

            TradeSvcCheckItem checkParam = new TradeSvcCheckItem()
            {
                acctType = submitAcctType,
                acct = Account,
                acctName = AccountName,
                symbol = Symbol,
                tradeSide = TradeSide,
                limitPrice = PriceValue.ToString(),
                orderQty = orderQty,
                algoBeginDate = "",
                algoEndDate = "",
                algoBeginTime = "",
                algoEndTime = "",
                isDownOrUpStopStockNotTrade = true,
                isAlgo = false,
                isAlgoUpdate = false,
                instanceId = "",
                isDownStopNotSellOrUpStopNotBuy = null,
            };
            // Any non-zero code from the risk check blocks submission, and the adapter's error
            // text for that code is shown.
            int checkRet = WCATSWPF.CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(checkParam);

            if (checkRet != 0)
            {
                MessageBoxUtils.WPFMessageBox.Show(WCATSWPF.CATSAdapter.CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(checkRet),
                        ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }

            // Wrapped in an action so both branches below send the same request, with
            // SubmitCallBack receiving the captured account.
            var submitSmartOrder = new Action(() =>
            {
                WCATSWPF.CATSAdapter.CATSSmartOrderAdapter.SubmitSmartOrder(this, (ret, subRets) => SubmitCallBack(ret, subRets, submitAcctType, submitAcct), CorrType, CorrId, AccountName);
            });

            if (CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion())
            {
                submitSmartOrder();
            }
            else
            {
                //特殊需求 先请求绑定参数，在委托，成功后再委托
                CommitAlgoInstanceParamReq commitAlgoMParam = new CommitAlgoInstanceParamReq()
                {
                    acct = submitAcct,
                    acctType = submitAcctType,
                    algoId = "",
                    algoInstanceId = $"{submitAcctType}_{submitAcct}_TradeSvc",
                    stockAccount = StockAcct,
                    compactIdStr = "",
                    cashgroupProp = ""
                };

                // Failure messages are posted to the application dispatcher. If the commit fails
                // the order is never sent, even though Submit has already returned true.
                CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(commitAlgoMParam, (retCommit, retmsg) =>
                {
                    if (!retCommit)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("手工委托参数设置失败：" + (retmsg), ResourcesHelper.GetResource("Res_Remind"), true);
                        }));
                        return;
                    }
                    submitSmartOrder();
                });
            }


            return true;
        }

        /// <summary>
        /// Each subRets entry pairs a sub-order number with a note; an empty number marks a failed
        /// sub-order. All UI work is posted to the application dispatcher.
        /// </summary>
        private void SubmitCallBack(bool ret, List<Tuple<string/*subOrderID*/, string/*notes*/>> subRets, string submitAcctType, string submitAcct)
		{
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
                StringBuilder returnSb = new StringBuilder();
                if (ret)
				{
					returnSb.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));

					SubmitSuccessEvent?.Invoke(this, new EventArgs() );
                }
				else
				{
					returnSb.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                }
				if (subRets != null && subRets.Count > 0)
				{
					returnSb.AppendLine();
					foreach (var item in subRets)
					{
						// Lines are numbered from 1. Each shows the order number when there is
						// one, otherwise the note.
						returnSb.AppendLine($"{subRets.IndexOf(item) + 1}. " + $"{(!string.IsNullOrEmpty(item.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"))}:" +
							$"{(!string.IsNullOrEmpty(item.Item1) ? item.Item1 : item.Item2)}");
					}
				}

				// Only sub-orders that have a number are recorded as cancellable, under the
				// account captured at submit time. A null subRets records an empty list.
				this.RecordLatestOrders((subRets ?? new List<Tuple<string, string>>()).Where(x => !string.IsNullOrEmpty(x.Item1))
					.Select(x => new TradeCancelItem()
					{
						AcctType = submitAcctType,
						Acct = submitAcct,
						OrderNoToCancel = x.Item1,
					}).ToList());

				this.SubComplete(ret, returnSb.ToString());
			}));
		}
	}
}
