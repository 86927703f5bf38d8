/*
 * Submits a manual order through the trade service. Submit first refuses money-amount orders that
 * have no price, turns the amount into a quantity and passes the order through the trade-service
 * risk check. Only after that check passes does it commit algorithm instance parameters for the
 * account, and inside that callback it submits the smart order. Results arrive asynchronously and
 * are shown on the UI dispatcher; a success raises SubmitSuccessEvent, and sub-orders that
 * received an order number are recorded. The order counts as valid only when CorrId and StockAcct
 * are not blank.
 */
using System;
using System.Linq;
using System.Windows;

using CATSBizManager_CSharp;

using MessageBoxUtils;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Helper;
using WCATSWPF.View;
using WCATSWPF.ViewModel.Trade;
using static System.Ui_zh_Hans;

namespace WCATSWPF.ViewModel.Strategy.TradeSvc;

/// <summary>
/// 交易服务下单
/// </summary>
public class TradeSvcSmartOrderViewModel : SmartOrderViewModelEx
{
    public string StockAcct = string.Empty;
    public string AccountName = string.Empty;

    protected override bool CheckAmoutLotSize(double amount)
    {
        // Skips the lot-size check when any of the three symbol tests holds and IsGGTLGSB is set.
        // Otherwise the base rule applies.
        if ((Symbol.IsGGTSymbol() || Symbol.IsHKZSymbol() || Symbol.IsGGSymbol()) && IsGGTLGSB)
        {
            return true;
        }

        return base.CheckAmoutLotSize(amount);
    }

    /// <summary>
    /// 委托是否有效
    /// </summary>
    private bool IsOrderParamValid
    {
        get { return ExtensionMethods.IsNullOrEmptyOrWhiteSpace(this.CorrId) == false && ExtensionMethods.IsNullOrEmptyOrWhiteSpace(this.StockAcct) == false; }
    }

    /// <summary>
    /// 页面数据是否有效
    /// </summary>
    public override bool IsValide
    {
        get
        {
            return base.IsValide && IsOrderParamValid;
        }
    }

    public event EventHandler SubmitSuccessEvent;

    /// <summary>
    /// 下单
    /// </summary>
    protected override bool Submit()
    {
        if (IsMoneyAmount && !IsNeedPriceValue())
        {
            WPFMessageBox.Show(Res_SpecifiedAmountCanOnlyApplyToLimitOrder, Res_Remind);
            return false;
        }

        // Captured once and used in the callbacks below, so the recorded cancel items keep the
        // account as it was at submission.
        var submitAcct = Account;
        var submitAcctType = AcctType;

        // In money mode a missing last price falls back to the entered limit price; the order is
        // refused only when neither price nor the multiplier is usable.
        double ntUnit = 0;
        if (IsMoneyAmount)
        {
            var multiple = CATSBizBase.GetCommodityMultiplier(Symbol);
            var lastPrice = WHelper.GetCommodityLastPrice(Symbol);
            if (!(lastPrice > 0))
                lastPrice = PriceValue;

            if (lastPrice > 0 && multiple != 0)
            {
                // For example, amount 100000, last price 10 and multiplier 100 give 100 units. The
                // result is not rounded.
                ntUnit = AmountValue / lastPrice / multiple;
            }
            else
            {
                WPFMessageBox.Show("无法获取最新价或合约乘数，不能按金额委托", Res_Remind);
                return false;
            }
        }
        else
        {
            // Casting to long drops the fraction, so 150.7 becomes 150.
            ntUnit = (long)AmountValue;
        }

        var req = new TradeSvcCheckItem()
        {
            acctType = submitAcctType,
            acct = Account,
            acctName = AccountName,
            symbol = Symbol,
            tradeSide = TradeSide,
            limitPrice = PriceValue.ToString(),
            orderQty = ntUnit,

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

        var ccretItem = CATSTradeSvcRccAdapter.GetInstance().CheckTradeSvcRcc(req);
        // Any nonzero code stops the submission and shows the message mapped to that code. Only
        // zero lets the order through.
        if (ccretItem != 0)
        {
            MessageBoxUtils.WPFMessageBox.Show(CATSTradeSvcRccAdapter.GetInstance().GetErrMsg(ccretItem), Res_Remind);
            return false;
        }

        // 先算法实例参数设置
        var case1 = new CommitAlgoInstanceParamReq()
        {
            cashgroupProp = "",
            acct = submitAcct,
            acctType = submitAcctType,
            algoId = "",
            algoInstanceId = $"{submitAcctType}_{submitAcct}_TradeSvc",
            stockAccount = this.StockAcct,
            compactIdStr = "",
        };
        // The smart order is still submitted when committing the parameters fails; that failure is
        // only reported in a message box.
        CATSCreditClosePositionAdapter.CommitAlgoInstanceParam(case1, (retCommit, retmsg) =>
        {
            if (!retCommit)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    MessageBoxUtils.WPFMessageBox.Show("手工委托参数设置失败：" + retmsg, Res_Remind, true);
                });
            }
            CATSSmartOrderAdapter.SubmitSmartOrder(this,
                (ret, subRets) =>
                {
                    // Callback results are moved to the UI dispatcher before the code shows
                    // messages, raises the event or updates the view model.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        System.Text.StringBuilder strb = new System.Text.StringBuilder();
                        if (ret)
                        {
                            strb.Append(Res_SuccessfulCommission);

                            if (SubmitSuccessEvent != null)
                            {
                                SubmitSuccessEvent(this, new EventArgs());
                            }
                        }
                        else
                        {
                            strb.Append(Res_DelegationFailed_WeiTuoShiBai);
                        }

                        if (subRets != null && subRets.Count > 0)
                        {
                            strb.AppendLine();
                            foreach (var item in subRets)
                            {
                                // Lines are numbered from 1. A line shows the order number when
                                // Item1 is set, and otherwise the failure text in Item2.
                                strb.AppendLine(string.Format("{0}. {1}:{2}", subRets.IndexOf(item) + 1,
                                                              !string.IsNullOrEmpty(item.Item1) ? Res_SubDelegationSucceededOrderNo : Res_SubDelegateFailed,
                                                              !string.IsNullOrEmpty(item.Item1) ? item.Item1 : item.Item2));
                            }
                        }
                        if (subRets != null)
                        {
                            this.RecordLatestOrders(subRets.Where(x => !string.IsNullOrEmpty(x.Item1)).Select(x => new TradeCancelItem()
                            {
                                AcctType = submitAcctType,
                                Acct = submitAcct,
                                OrderNoToCancel = x.Item1
                            }).ToList());
                        }

                        this.SubComplete(ret, strb.ToString());
                    });
                },
                this.CorrType, this.CorrId, this.AccountName);
        });

        // Returns true once the request is handed off. The real outcome reaches the screen later
        // through SubComplete.
        return true;
    }
}
