/*
 * Smart-order view model for pledge closing. It relaxes the lot-size rule for symbols matched by
 * three WHelper checks when IsGGTLGSB is set, and it also requires a correlation ID and a stock
 * account. Before sending, Submit enforces the sell quantity and amount limits from the
 * pledge-close white list. It then builds a send action that tags sell orders with the pledge-sell
 * parameter, logs and sends the smart order, and reports the results on the UI dispatcher. Outside
 * the AE version, the send runs only after an algorithm-instance parameter commit for the account
 * answers, whether or not that commit succeeded.
 */
using CATSBizManager_CSharp;
using Newtonsoft.Json;
using PaaSLib;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using static WCATSWPF.CATSAdapter.CATSCreditClosePositionAdapter;

using static WCATSWPF.ViewModel.Strategy.A5CreditAlgoClosePosition.CreditAlgoCloseAddViewModel;

namespace WCATSWPF.ViewModel.Strategy.A5PledgeAlgoClosePosition
{
    public class PledgeCloseSmartOrderViewModel : SmartOrderViewModelEx
    {
        /// <summary>
        /// Replaces OrderParam on sell orders (TradeSide "2") just before the order is converted.
        /// </summary>
        private readonly string A5PledgeSellOrderParam = "A5OPRIpawnSell=1";

        /// <summary>
        /// Skips the base lot-size check only when IsGGTLGSB is set and the symbol matches any of
        /// the three symbol tests.
        /// </summary>
        protected override bool CheckAmoutLotSize(double amount)
        {
            if ((Helper.WHelper.IsGGTSymbol(this.Symbol) || Helper.WHelper.IsHKZSymbol(this.Symbol) || Helper.WHelper.IsGGSymbol(this.Symbol)) && this.IsGGTLGSB )
            {
                return true;
            }
            else
            {
                return base.CheckAmoutLotSize(amount);
            }
        }

        /// <summary>
        /// Both values must be non-blank, and IsValide adds this to the base validity.
        /// </summary>
        private bool IsOrderParamValid => !this.CorrId.IsNullOrEmptyOrWhiteSpace() && !this.StockAcct.IsNullOrEmptyOrWhiteSpace();

        public override bool IsValide => base.IsValide && this.IsOrderParamValid ; 

        /// <summary>
        /// Raised on the UI dispatcher, and only when the overall submit result is true.
        /// </summary>
        public event EventHandler SubmitSuccessEvent;

        /// <summary>
        /// Returns false only on the three pre-checks. Otherwise it returns true as soon as sending
        /// has started, before the outcome is known; the real result arrives later through
        /// SubComplete.
        /// </summary>
        protected override bool Submit()
        {
            // A money amount is accepted only for order types that need a price.
            if (IsMoneyAmount && !IsNeedPriceValue())
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedAmountCanOnlyApplyToLimitOrder"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                return false;
            }
            //合规下单，检查卖出限制数量与金额
            var item = CATSAdapter.CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(AcctType, Account, Symbol);
            // Limits apply only when a white-list entry exists, and each check runs only if its
            // limit field is above zero; AmountValue is truncated to int, so 100.9 is checked as
            // 100.
            if (item != null)
            {
                if(item.ShortLimitQty > 0 && !PledgeCloseUtils.CheckMaxSellCount(AcctType, Account, Symbol, (int)AmountValue))
                {
                    MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交数量上限，委托失败", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                    return false;
                }

                if(item.LongLimitQty > 0 && !PledgeCloseUtils.CheckMaxSellAmtWithPrice(AcctType, Account, Symbol, (int)AmountValue, PriceValue))
                {
                    MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交金额上限，委托失败", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true, false);
                    return false;
                }
            }


            // Account values are captured now so that the cancel items built in the later callback
            // use the account the order was sent with.
            string submitAcct = this.Account;
            string submitAcctType = this.AcctType;

            Action submitSmartOrder = () =>
            {
                if (TradeSide == "2")
                {
                    this.OrderParam = A5PledgeSellOrderParam;
                }

                //将智能委托参数进行转换
                var paramJObject = SmartOrderParamUtil.ConvertCATSSmartOrder(this);
                var smartOrderParamStr = paramJObject.ToString(Formatting.None);
                //记录智能下单日志
                PaaS_RecordSmartOrderLogAdapter.GetInstance().RecordLog(this, smartOrderParamStr, "pre_qstock");
                // The result callback is marshalled onto the UI dispatcher before it builds
                // messages or raises events.
                CATSAdapter.CATSSmartOrderAdapter.SubmitSmartOrder(this,
                   (ret, subRets) =>
                   {
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                       {
                           StringBuilder msgSb = new StringBuilder();
                           if (ret)
                           {
                               msgSb.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                               SubmitSuccessEvent?.Invoke(this, new EventArgs());
                           }
                           else
                           {
                               msgSb.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                           }

                           if (subRets != null && subRets.Count > 0)
                           {
                               msgSb.AppendLine();
                               foreach (var st in subRets)
                               {
                                   // Each sub-result gets a numbered line: a non-empty Item1 is
                                   // shown as the order number of a successful sub-order,
                                   // otherwise Item2 is shown as the failure text, e.g. "2.
                                   // <failed text>:<reason>".
                                   msgSb.AppendLine($"{subRets.IndexOf(st) + 1}. {(!string.IsNullOrEmpty(st.Item1) ? ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo") : ResourcesHelper.GetResource("Res_SubDelegateFailed"))}:{(!string.IsNullOrEmpty(st.Item1) ? st.Item1 : st.Item2)}");
                               }
                           }

                           // Only sub-orders that returned an order number are recorded as
                           // cancellable items.
                           this.RecordLatestOrders(subRets.Where(x=> !string.IsNullOrEmpty(x.Item1)).Select(x => new ViewModel.Trade.TradeCancelItem() { AcctType = submitAcctType, Acct = submitAcct, OrderNoToCancel = x.Item1 }).ToList());

                           this.SubComplete(ret, msgSb.ToString());
                       }));
                   },
                   this.CorrType, this.CorrId, this.PortfolioId);
            };

            // The AE version sends directly, with no parameter commit.
            if (CATSAdapter.CATSAccountInfoAdapter.GetCATSAccountInfo().IsAEVersion())
            {
                submitSmartOrder();
            }
            else
            {
                //提交质押平仓参数
                CommitAlgoInstanceParamReq commitAlgoInstanceParamReq = new CommitAlgoInstanceParamReq()
                {
                    acct = submitAcct,
                    acctType = submitAcctType,
                    algoId = "",
                    algoInstanceId = string.Format("{0}_{1}_{2}", submitAcctType, submitAcct, "PledgeClose"),
                    stockAccount = this.StockAcct,
                    compactIdStr = "",
                    cashgroupProp = ""
                };

                // The instance ID joins type, account and "PledgeClose", e.g. "T_123_PledgeClose".
                // A failed commit shows a message, but the order is still sent.
                CommitAlgoInstanceParam(commitAlgoInstanceParamReq, (retCommit, retmsg) =>
                {
                    if (!retCommit)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBoxUtils.WPFMessageBox.Show("手工委托参数设置失败：" + retmsg, ResourcesHelper.GetResource("Res_Remind"), true);
                        }));
                    }
                    submitSmartOrder();
                });
            }
            return true;
        }
    }
}
