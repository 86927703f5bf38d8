/*
 * Submits a pledge-close sell order. Validity requires a correlation id and a stock account on top
 * of the base checks. Submission first checks the whitelist sell limits, then commits the algo
 * instance parameters and submits the smart order from inside that callback. Results arrive
 * asynchronously and are reported on the UI thread, where successful sub-orders are recorded for
 * cancellation and SubComplete receives the log text. Submit itself returns true as soon as the
 * commit request is sent.
 */
using Google.FlatBuffers;
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Windows;
using DordeRo;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Controls;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Base;
using WCATSWPF.ViewModel.Trade;
using Xceed.Wpf.AvalonDock.Layout;


namespace WCATSWPF.ViewModel.Strategy.PledgeAlgoClosePosition
{
    /// <summary>
    /// 双融平仓下单
    /// </summary>
    public class PledgeCloseSmartOrderViewModel : SmartOrderViewModelEx
    {
        /// <summary>
        /// Stock account sent as stockAccount in the commit request; a blank value makes IsValide
        /// false.
        /// </summary>
        public string StockAcct = string.Empty;

        #region 1552新需求修改
        /// <summary>
        /// For symbols WHelper classifies as GGT, HKZ or GG, IsGGTLGSB set to true skips the
        /// lot-size check; every other case uses the base check.
        /// </summary>
        protected override bool CheckAmoutLotSize(double amount)
        {
            if (
                (WHelper.IsGGTSymbol(Symbol) || WHelper.IsHKZSymbol(Symbol) || WHelper.IsGGSymbol(Symbol))
                )
            {
                if (IsGGTLGSB == true)
                {
                    return true;
                }
            }

            return base.CheckAmoutLotSize(amount);
        }
        #endregion

        private bool IsOrderParamValid
        {
            get { return !CorrId.IsNullOrEmptyOrWhiteSpace() && !StockAcct.IsNullOrEmptyOrWhiteSpace(); }
        }

        public override bool IsValide
        {
            get
            {
                return base.IsValide && IsOrderParamValid;
            }
        }

        public event EventHandler SubmitSuccessEvent;

        protected override bool Submit()
        {
            // A money amount is only accepted for order types that need a price; otherwise the
            // user is told and nothing is sent.
            if (IsMoneyAmount && !IsNeedPriceValue())
            {
                MessageBoxUtils.WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedAmountCanOnlyApplyToLimitOrder"),
                    ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, true);
                return false;
            }
            // Without a whitelist entry for this account type, account and symbol, no limit checks
            // run. A positive ShortLimitQty triggers the quantity check and a positive
            // LongLimitQty the amount check. AmountValue is truncated to int, so 250.7 is checked
            // as 250.
            var item = CATSPledgeCloseWhiteListAdapter.GetInstance().GetdPledgeCloseWhiteItem(AcctType, Account, Symbol);
            if (item != null)
            {
                if (item.ShortLimitQty > 0)
                {
                    var showSum = PledgeCloseUtils.CheckMaxSellCount(AcctType, Account, Symbol, (int)AmountValue);
                    if (!showSum)
                    {
                        MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交数量上限，委托失败", ResourcesHelper.GetResource("Res_Remind"),
                             MessageBoxButton.OK, true);
                        return false;
                    }
                }

                if (item.LongLimitQty > 0)
                {
                    var showMoney = PledgeCloseUtils.CheckMaxSellAmtWithPrice(AcctType, Account, Symbol, (int)AmountValue, PriceValue);
                    if (!showMoney)
                    {
                        MessageBoxUtils.WPFMessageBox.Show("此次委托成交后预计将超出卖出成交金额上限，委托失败", ResourcesHelper.GetResource("Res_Remind"),
                             MessageBoxButton.OK, true);
                        return false;
                    }
                }
            }

            // Account and account type are copied into locals, so the request and the cancel
            // records use the values present when Submit ran.
            string submitAcct = Account;
            string submitAcctType = AcctType;

            // The instance id joins account type and account; for example, type T and account 88
            // give T_88_PledgeClose.
            CATSBizManager_CSharp.CommitAlgoInstanceParamReq commReqParam = new CATSBizManager_CSharp.CommitAlgoInstanceParamReq()
            {
                acct = submitAcct,
                acctType = submitAcctType,
                algoId = "",
                algoInstanceId = $"{submitAcctType}_{submitAcct}_PledgeClose",
                stockAccount = this.StockAcct,
                compactIdStr = "",
                cashgroupProp = ""
            };

            // A failed commit only shows a message; the smart order is still submitted afterwards.
            CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(commReqParam, (retCommit, retmsg) =>
            {
                if (retCommit == false)
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        MessageBoxUtils.WPFMessageBox.Show("手工委托参数设置失败：" + retmsg, ResourcesHelper.GetResource("Res_Remind"), true);
                    });
                }

                CATSSmartOrderAdapter.SubmitSmartOrder(this, (ret, subRets) =>
                {
                    // Result handling goes through the dispatcher, so the message text, the
                    // success event and SubComplete run on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        StringBuilder newLogInfo = new StringBuilder();

                        if (ret == true)
                        {
                            newLogInfo.Append(ResourcesHelper.GetResource("Res_SuccessfulCommission"));
                            if (SubmitSuccessEvent != null)
                                SubmitSuccessEvent(this, new EventArgs());
                        }
                        else
                        {

                            newLogInfo.Append(ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai"));
                        }
                        //打印返回信息
                        if ((subRets != null) && subRets.Count > 0)
                        {
                            // Each sub-result gets a numbered line. An empty Item1 means that
                            // sub-order failed and Item2 is shown; otherwise Item1 is shown as the
                            // order number. Example: (A1, x) and (empty, busy) give "1. …:A1" and
                            // "2. …:busy".
                            newLogInfo.AppendLine();
                            subRets.ForEach((tp) =>
                            {
                                newLogInfo.AppendLine(string.Format("{0}. {1}:{2}",
                                    subRets.IndexOf(tp) + 1,
                                    string.IsNullOrEmpty(tp.Item1) ? ResourcesHelper.GetResource("Res_SubDelegateFailed") : ResourcesHelper.GetResource("Res_SubDelegationSucceededOrderNo"),
                                    string.IsNullOrEmpty(tp.Item1) ? tp.Item2 : tp.Item1
                                ));
                            });
                        }

                        // Only sub-orders that returned an order number are recorded as cancel
                        // targets, under the submitted account and account type.
                        RecordLatestOrders(subRets.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem
                        {
                            AcctType = submitAcctType,
                            Acct = submitAcct,
                            OrderNoToCancel = x.Item1
                        }).ToList());

                        SubComplete(ret, newLogInfo.ToString());
                    });
                }, CorrType, CorrId, PortfolioId);
            });
            return true;

        }
    }
}
