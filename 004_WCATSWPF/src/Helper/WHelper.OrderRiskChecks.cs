/*
 * Pre-trade risk checks that run before an order is sent; each returns true to let the order go
 * ahead and false to stop it. The Confirm* methods use global thresholds from
 * BasicSettingViewModel. The Check* methods use per-account, per-symbol settings from
 * RiskSettingAcctParamHelper and hand the user prompt to NoticeMaxQuantity, NoticeMaxAmount or
 * NoticePriceDeviation. When a check has only a quantity or only an amount, it derives the other
 * from a reference price times the commodity multiplier. Reject-type limits show a warning and
 * stop; confirm-type limits ask Yes/No and write the answer into the caller's ref confirmed flag,
 * and the first failing limit ends the check.
 */
using CATSBizManager_CSharp;
using CefSharp;
using MessageBoxUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;
using WCATSWPF.ViewModel.Base;

namespace WCATSWPF.Helper
{
    public static partial class WHelper
    {
        /// <summary>
        /// Runs up to four global checks in a fixed order: reject by quantity, reject by amount,
        /// confirm by quantity, confirm by amount. A rejection returns false without touching
        /// confirmed. A confirm prompt sets confirmed to the user's answer and returns false on
        /// anything but Yes. isBaseOrder only switches the message wording between order and
        /// target. If no prompt is shown, confirmed keeps the value the caller passed in.
        /// </summary>
        public static bool ConfirmMaxOrderQuantity(long targetQty, string symbol, ref bool confirmed, bool isBaseOrder = false)
        {
            if (BasicSettingViewModel.RejectMaxQuantityBeforeTradeCheck())
            {
                string intStr = BasicSettingViewModel.GetRejectBeforeTradeMaxQuantity();
                // A threshold that is empty or not an integer turns this check off. The test is
                // >=, so a quantity equal to the limit is already rejected: with limit 1000, a
                // quantity of 1000 stops the order.
                if (!string.IsNullOrEmpty(intStr) && intStr.IsInt() &&
                    targetQty >= intStr.ToInt(-1))
                {
                    if (isBaseOrder)
                    {
                        // The quantity is shown through RoundQty for the symbol, while the limit
                        // is shown exactly as the settings string holds it.
                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }

                    WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheTargetQuantityExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            if (BasicSettingViewModel.RejectMaxAmountBeforeTradeCheck())
            {
                string doubleStr = BasicSettingViewModel.GetRejectBeforeTradeMaxAmount();
                if (!string.IsNullOrEmpty(doubleStr) && doubleStr.IsDouble())
                {
                    // With a blank symbol no price is looked up and the amount stays 0, so only a
                    // threshold of zero or below can trip this check.
                    double targetAmt = 0.0;
                    if (!string.IsNullOrWhiteSpace(symbol))
                    {
                        // The amount is estimated from the previous close rather than a live
                        // price: close 10.5 × quantity 2000 × multiplier 1 gives 21000.
                        targetAmt = GetPrevClosePrice(symbol) * targetQty * CATSBizBase.GetCommodityMultiplier(symbol);
                    }
                    // Like the quantity check, an amount equal to the threshold counts as
                    // exceeding it.
                    if (targetAmt >= doubleStr.ToDouble())
                    {
                        if (isBaseOrder)
                        {
                            // Amounts are shown in units of ten thousand with two decimals, so
                            // 21000 is displayed as "2.10" followed by the ten-thousand unit text.
                            WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds")}{(doubleStr.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }

                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheTargetAmountExceeds")}{(doubleStr.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                }
            }

            // The confirm checks come after both reject checks, so hard limits apply before the
            // user is asked anything. A user who answers Yes here can still get the amount prompt
            // below, and answering No there overrides this answer.
            if (BasicSettingViewModel.ConfirmMaxQuantityBeforeTradeCheck())
            {
                string intStr = BasicSettingViewModel.GetConfirmBeforeTradeMaxQuantity();
                if (!string.IsNullOrEmpty(intStr) && intStr.IsInt() &&
                    targetQty >= intStr.ToInt(-1))
                {
                    if (isBaseOrder)
                    {
                        if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            confirmed = false;
                            return false;
                        }

                        // Execution falls through to the amount confirmation instead of returning,
                        // so one call can raise two prompts.
                        confirmed = true;
                    }
                    else
                    {
                        if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheTargetQuantityExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            confirmed = false;
                            return false;
                        }

                        confirmed = true;
                    }

                }
            }

            if (BasicSettingViewModel.ConfirmMaxAmountBeforeTradeCheck())
            {
                string doubleStr = BasicSettingViewModel.GetConfirmBeforeTradeMaxAmount();
                if (!string.IsNullOrEmpty(doubleStr) && doubleStr.IsDouble())
                {
                    double targetAmt = 0.0;
                    if (!string.IsNullOrWhiteSpace(symbol))
                    {
                        // Same previous-close estimate as the reject step; the amount is computed
                        // again because each step reads its own threshold.
                        targetAmt = GetPrevClosePrice(symbol) * targetQty * CATSBizBase.GetCommodityMultiplier(symbol);
                    }
                    if (targetAmt >= doubleStr.ToDouble())
                    {
                        if (isBaseOrder)
                        {
                            if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds")}{doubleStr.ToDouble() / 10000.0}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                            {
                                confirmed = false;
                                return false;
                            }

                            confirmed = true;
                        }
                        else
                        {
                            if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheTargetAmountExceeds")}{doubleStr.ToDouble() / 10000.0}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                            {
                                confirmed = false;
                                return false;
                            }

                            confirmed = true;
                        }

                    }
                }
            }
            // Reached when no enabled limit was hit or the user answered Yes to every prompt
            // shown.
            return true;
        }

        /// <summary>
        /// Mirror of ConfirmMaxOrderQuantity for callers that know the amount instead of the
        /// quantity. The order here is reject by amount, reject by quantity, confirm by amount,
        /// confirm by quantity. The ref confirmed flag and isBaseOrder work the same way.
        /// </summary>
        public static bool ConfirmMaxOrderAmount(double targetAmt, string symbol, ref bool confirmed, bool isBaseOrder = false)
        {
            if (BasicSettingViewModel.RejectMaxAmountBeforeTradeCheck())
            {
                string doubleStr = BasicSettingViewModel.GetRejectBeforeTradeMaxAmount();
                // The amount is compared directly, with no price lookup, and a value equal to the
                // threshold is rejected.
                if (!string.IsNullOrEmpty(doubleStr) && doubleStr.IsDouble() &&
                    targetAmt >= doubleStr.ToDouble())
                {
                    if (isBaseOrder)
                    {
                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds")}{(doubleStr.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }

                    WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheTargetAmountExceeds")}{(doubleStr.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            if (BasicSettingViewModel.RejectMaxQuantityBeforeTradeCheck())
            {
                string intStr = BasicSettingViewModel.GetRejectBeforeTradeMaxQuantity();
                if (!string.IsNullOrEmpty(intStr) && intStr.IsInt())
                {
                    // The quantity starts at 0 and stays 0 when the symbol is blank or no usable
                    // price or multiplier exists. A zero quantity then trips the check only if the
                    // configured limit is zero or below.
                    long targetQty = 0;
                    if (!string.IsNullOrWhiteSpace(symbol))
                    {
                        double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                        double tickPrice = GetPrevClosePrice(symbol);
                        // Requiring a positive price and a non-zero multiplier keeps the division
                        // below from producing infinity or NaN.
                        if (tickPrice > 0.0 && multiplier != 0.0)
                        {
                            // Quantity = amount / previous close / multiplier, rounded to the
                            // nearest whole number by Convert.ToInt64: 50000 / 12.5 / 1 gives
                            // 4000.
                            targetQty = Convert.ToInt64(targetAmt / tickPrice / multiplier);
                        }
                    }
                    // IsInt was already checked, so ToInt yields the configured value and the -1
                    // fallback is not reached through this path.
                    if (targetQty >= intStr.ToInt(-1))
                    {
                        if (isBaseOrder)
                        {
                            WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }

                        WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheTargetQuantityExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}", ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                }
            }

            if (BasicSettingViewModel.ConfirmMaxAmountBeforeTradeCheck())
            {
                string doubleStr = BasicSettingViewModel.GetConfirmBeforeTradeMaxAmount();
                // The amount confirmation comes before the quantity confirmation here, the reverse
                // of ConfirmMaxOrderQuantity.
                if (!string.IsNullOrEmpty(doubleStr) && doubleStr.IsDouble() && targetAmt >= doubleStr.ToDouble())
                {
                    if (isBaseOrder)
                    {
                        if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds")}{(doubleStr.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            confirmed = false;
                            return false;
                        }

                        confirmed = true;
                    }
                    else
                    {
                        if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetAmountIs")}{(targetAmt / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_TheTargetAmountExceeds")}{(doubleStr.ToDouble() / 10000.0).ToString("f2")}{ResourcesHelper.GetResource("Res_TenThousand")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                        {
                            confirmed = false;
                            return false;
                        }

                        confirmed = true;
                    }
                }
            }

            if (BasicSettingViewModel.ConfirmMaxQuantityBeforeTradeCheck())
            {
                string intStr = BasicSettingViewModel.GetConfirmBeforeTradeMaxQuantity();
                if (!string.IsNullOrEmpty(intStr) && intStr.IsInt())
                {
                    long targetQty = 0;
                    if (!string.IsNullOrWhiteSpace(symbol))
                    {
                        double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                        double tickPrice = GetPrevClosePrice(symbol);
                        if (tickPrice > 0.0 && multiplier != 0.0)
                        {
                            // Same derived quantity as the reject step, computed again against the
                            // confirm threshold.
                            targetQty = Convert.ToInt64(targetAmt / tickPrice / multiplier);
                        }
                    }
                    if (targetQty >= intStr.ToInt(-1))
                    {
                        if (isBaseOrder)
                        {
                            if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentOrderQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                            {
                                confirmed = false;
                                return false;
                            }

                            confirmed = true;
                        }
                        else
                        {
                            if (WPFMessageBox.Show($"{ResourcesHelper.GetResource("Res_TheCurrentTargetQuantityIs")}{RoundQty(targetQty, symbol, false)}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_TheTargetQuantityExceeds")}{intStr}{ResourcesHelper.GetResource("Res_Shares")}，{ResourcesHelper.GetResource("Res_ConfirmOrderSubmission")}", ResourcesHelper.GetResource("Res_Remind"),
                                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                            {
                                confirmed = false;
                                return false;
                            }

                            confirmed = true;
                        }

                    }
                }
            }

            // Reached when every enabled limit passed or each prompt was accepted.
            return true;
        }

        /// <summary>
        /// Checks an algo order's target quantity against the algo risk setting for this account
        /// type, account and symbol. A missing setting means no limit. The comparisons are strict,
        /// unlike the &gt;= used by the Confirm* methods: with limit 1000, a quantity of 1000
        /// passes. The quantity check runs first, then the estimated amount.
        /// </summary>
        public static bool CheckMaxAlgoOrderQuantity(string acctType, string acct, string symbol, long targetQty, ref bool confirmed)
        {
            var riskSetting =
                RiskSettingAcctParamHelper.GetInstance().GetAlgoRiskSettingItem(acctType, acct, symbol);

            if (riskSetting == null)
                return true;

            // Limits are stored as strings; a blank or non-numeric Qty turns the quantity check
            // off.
            if (!riskSetting.Qty.IsNullOrEmptyOrWhiteSpace() && riskSetting.Qty.IsLong() &&
                targetQty > riskSetting.Qty.ToLong(-1))
            {
                //若体控检查“订单数量”不通过
                confirmed = NoticeMaxQuantity(riskSetting.NoticeType, riskSetting.Qty.ToLong(-1), true);
                // The notice result goes both to confirmed and to the return value. The method
                // returns right after any notice, even one the user accepted, so the amount check
                // is skipped in that case.
                return confirmed;
            }

            if (!riskSetting.Amt.IsNullOrEmptyOrWhiteSpace() && riskSetting.Amt.IsDouble())
            {
                double targetAmt = 0.0;
                if (!string.IsNullOrWhiteSpace(symbol))
                {
                    // The amount uses the previous close × quantity × multiplier; a blank symbol
                    // leaves it at 0, which cannot exceed a non-negative limit.
                    targetAmt = GetPrevClosePrice(symbol) * targetQty * CATSBizBase.GetCommodityMultiplier(symbol);
                }
                if (targetAmt > riskSetting.Amt.ToDouble())
                {
                    //若体控检查“目标金额”不通过
                    confirmed = NoticeMaxAmount(riskSetting.NoticeType, riskSetting.Amt.ToDouble(), true);
                    return confirmed;
                }
            }

            return true;
        }

        /// <summary>
        /// Algo counterpart for amount input: the amount limit is checked first, then a quantity
        /// derived from the previous close. The result of whichever notice fires is stored in
        /// confirmed and returned.
        /// </summary>
        public static bool CheckMaxAlgoOrderAmount(string acctType, string acct, string symbol, double targetAmt, ref bool confirmed)
        {
            var riskSetting =
                RiskSettingAcctParamHelper.GetInstance().GetAlgoRiskSettingItem(acctType, acct, symbol);

            if (riskSetting == null)
                return true;

            if (!riskSetting.Amt.IsNullOrEmptyOrWhiteSpace() && riskSetting.Amt.IsDouble() &&
                targetAmt > riskSetting.Amt.ToDouble())
            {
                //若体控检查“目标金额”不通过
                confirmed = NoticeMaxAmount(riskSetting.NoticeType, riskSetting.Amt.ToDouble(), true);
                return confirmed;
            }

            if (!riskSetting.Qty.IsNullOrEmptyOrWhiteSpace() && riskSetting.Qty.IsLong())
            {
                //若体控检查“订单数量”不通过
                long targetQty = 0;
                // Unlike the Confirm* methods, a blank symbol skips the quantity comparison
                // entirely instead of comparing a zero quantity.
                if (!string.IsNullOrWhiteSpace(symbol))
                {
                    double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                    double tickPrice = GetPrevClosePrice(symbol);
                    if (tickPrice > 0.0 && multiplier != 0.0)
                    {
                        // Convert.ToInt64 rounds to the nearest integer, with halves going to the
                        // even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                        targetQty = Convert.ToInt64(targetAmt / tickPrice / multiplier);
                    }

                    // When no usable price exists the derived quantity stays 0 and passes any
                    // non-negative limit.
                    if (targetQty > riskSetting.Qty.ToLong(-1))
                    {
                        confirmed = NoticeMaxQuantity(riskSetting.NoticeType, riskSetting.Qty.ToLong(-1), true);
                        return confirmed;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Trade-order version of the quantity check. It reads the trade risk setting and prefers
        /// the caller's latest price over the previous close when estimating the amount. isAlgo is
        /// left false, so the notices use the order wording rather than the target wording.
        /// </summary>
        public static bool CheckMaxTradeOrderQuantity(string acctType, string acct, string symbol, double latestPrice, long targetQty, ref bool confirmed)
        {
            TradeRiskSettingItem riskSetting =
                RiskSettingAcctParamHelper.GetInstance().GetTradeRiskSettingItem(acctType, acct, symbol);

            if (riskSetting == null)
                return true;

            // A strict > comparison: a quantity equal to the configured limit passes.
            if (!riskSetting.Qty.IsNullOrEmptyOrWhiteSpace() && riskSetting.Qty.IsLong() &&
                targetQty > riskSetting.Qty.ToLong(-1))
            {
                //若体控检查“订单数量”不通过
                confirmed = NoticeMaxQuantity(riskSetting.NoticeType, riskSetting.Qty.ToLong(-1));
                return confirmed;
            }

            if (!riskSetting.Amt.IsNullOrEmptyOrWhiteSpace() && riskSetting.Amt.IsDouble())
            {
                double targetAmt = 0.0;
                if (!string.IsNullOrWhiteSpace(symbol))
                {
                    // The latest price is used unless it is zero, NaN or infinite; otherwise the
                    // previous close is used. For example, latest 0 and previous close 9.8 with
                    // quantity 500 and multiplier 1 gives 4900.
                    targetAmt = (latestPrice != 0.0 && !Helpers.IsNaNOrInfinityDouble(latestPrice) ? latestPrice : GetPrevClosePrice(symbol)) * targetQty * CATSBizBase.GetCommodityMultiplier(symbol);
                }
                if (targetAmt > riskSetting.Amt.ToDouble())
                {
                    //若体控检查“目标金额”不通过
                    confirmed = NoticeMaxAmount(riskSetting.NoticeType, riskSetting.Amt.ToDouble());
                    return confirmed;
                }
            }

            return true;
        }

        /// <summary>
        /// Trade-order check for amount input: the amount limit first, then a quantity derived from
        /// the latest price, or the previous close when no usable latest price exists.
        /// </summary>
        public static bool CheckMaxTradeOrderAmount(string acctType, string acct, string symbol, double latestPrice, double targetAmt, ref bool confirmed)
        {
            TradeRiskSettingItem riskSetting =
                RiskSettingAcctParamHelper.GetInstance().GetTradeRiskSettingItem(acctType, acct, symbol);

            if (riskSetting == null)
                return true;

            if (!riskSetting.Amt.IsNullOrEmptyOrWhiteSpace() && riskSetting.Amt.IsDouble() &&
                targetAmt > riskSetting.Amt.ToDouble())
            {
                //若体控检查“目标金额”不通过
                confirmed = NoticeMaxAmount(riskSetting.NoticeType, riskSetting.Amt.ToDouble(), true);
                return confirmed;
            }

            if (!riskSetting.Qty.IsNullOrEmptyOrWhiteSpace() && riskSetting.Qty.IsLong())
            {
                //若体控检查“订单数量”不通过
                long targetQty = 0;
                if (!string.IsNullOrWhiteSpace(symbol))
                {
                    double multiplier = CATSBizBase.GetCommodityMultiplier(symbol);
                    // Same price fallback rule as CheckMaxTradeOrderQuantity.
                    double tickPrice = latestPrice != 0.0 && !Helpers.IsNaNOrInfinityDouble(latestPrice) ? latestPrice : GetPrevClosePrice(symbol);
                    // The absolute value lets a negative price still give a positive quantity:
                    // amount 10000 at price -20 with multiplier 1 gives 500.
                    if (Math.Abs(tickPrice) > 0.0 && multiplier != 0.0)
                    {
                        targetQty = Convert.ToInt64(targetAmt / Math.Abs(tickPrice) / multiplier);
                    }

                    // The comparison sits inside the symbol block, so a blank symbol skips the
                    // quantity limit.
                    if (targetQty > riskSetting.Qty.ToLong(-1))
                    {
                        confirmed = NoticeMaxQuantity(riskSetting.NoticeType, riskSetting.Qty.ToLong(-1));
                        return confirmed;
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Checks that the order price lies inside a band around a reference price, with
        /// PriceDeviation read as a fraction. With latest 10 and deviation 0.05 the band is 9.5 to
        /// 10.5: 9.4 or 10.6 triggers the notice, while exactly 9.5 or 10.5 passes. A missing or
        /// non-numeric deviation turns the check off.
        /// </summary>
        public static bool CheckOrderPriceDeviation(string acctType, string acct, string symbol, double latestPrice, double orderPrice, ref bool confirmed)
        {
            TradeRiskSettingItem riskSetting =
                RiskSettingAcctParamHelper.GetInstance().GetTradeRiskSettingItem(acctType, acct, symbol);

            if (riskSetting == null)
                return true;

            if (!riskSetting.PriceDeviation.IsNullOrEmptyOrWhiteSpace() && riskSetting.PriceDeviation.IsDouble())
            {
                //委托价格>最新价*(1+委托价格偏离度)或委托价格<最新价*(1-委托价格偏离度) 提醒

                double latestPri = latestPrice;

                // A latestPrice of zero, NaN or infinity falls back to the commodity's last price,
                // as the quantity and amount checks treat it.
                if (latestPrice == 0.0 || Helpers.IsNaNOrInfinityDouble(latestPrice))
                {
                    // This check falls back to GetCommodityLastPrice, not GetPrevClosePrice.
                    latestPri = GetCommodityLastPrice(symbol);
                }

                //向下的偏离度
                double lowerDeviation = Math.Abs(latestPri) * (1 - Math.Abs(riskSetting.PriceDeviation.ToDouble()));

                // The deviation is taken as an absolute value, so a negative setting gives the
                // same band as a positive one. If the reference price is 0, the band collapses to
                // 0, so any positive order price trips the upper bound.
                if (orderPrice < lowerDeviation)
                {
                    //若体控检查“报价偏离”不通过
                    confirmed = NoticePriceDeviation(riskSetting.NoticeType, riskSetting.PriceDeviation);
                    // The raw PriceDeviation string is passed to the notice, and its result
                    // becomes both confirmed and the return value.
                    return confirmed;
                }

                //向上的偏离度
                double higherDeviation = Math.Abs(latestPri) * (1 + Math.Abs(riskSetting.PriceDeviation.ToDouble()));

                if (orderPrice > higherDeviation)
                {
                    //若体控检查“报价偏离”不通过
                    confirmed = NoticePriceDeviation(riskSetting.NoticeType, riskSetting.PriceDeviation);
                    return confirmed;
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a quantity-limit breach into a user decision based on noticeType. Refuse and All
        /// show a warning and return false, and Remind asks Yes/No and returns true only on Yes.
        /// Any other enum value returns true without showing a dialog. The message shows the
        /// configured limit, not the order's own quantity.
        /// </summary>
        public static bool NoticeMaxQuantity(string noticeType, long qty, bool isAlgo = false)
        {
            // isAlgo picks the target-quantity wording for algo orders and the order-quantity
            // wording otherwise.
            string tip = isAlgo ? ResourcesHelper.GetResource("Res_TheTargetQuantityExceeds") : ResourcesHelper.GetResource("Res_TheNumberOfOrdersExceeds");

            // Enum.Parse is case-sensitive here and also accepts numeric strings. A null
            // noticeType, or a name the enum does not define, throws instead of returning.
            switch ((RiskSettingAcctParamHelper.NoticeTypeEnum)Enum.Parse(typeof(RiskSettingAcctParamHelper.NoticeTypeEnum), noticeType))
            {
                case RiskSettingAcctParamHelper.NoticeTypeEnum.Refuse:
                case RiskSettingAcctParamHelper.NoticeTypeEnum.All:
                    WPFMessageBox.Show(
                        tip + qty + ResourcesHelper.GetResource("Res_Shares"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;

                case RiskSettingAcctParamHelper.NoticeTypeEnum.Remind:
                    if (WPFMessageBox.Show(
                            tip + qty + ResourcesHelper.GetResource("Res_Shares") +
                            "，" + ResourcesHelper.GetResource("Res_ConfirmSubmission"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) !=
                        MessageBoxResult.Yes)
                    {
                        return false;
                    }

                    return true;

                default:
                    break;
            }
            // Reached only for enum values other than Refuse, All and Remind; such settings let
            // the order through silently.
            return true;
        }

        /// <summary>
        /// Amount counterpart of NoticeMaxQuantity, with the same branching on noticeType: Refuse
        /// and All block, Remind asks Yes/No, and other values pass. The limit is printed with the
        /// default double formatting, not in units of ten thousand as the Confirm* messages are.
        /// </summary>
        public static bool NoticeMaxAmount(string noticeType, double amt, bool isAlgo = false)
        {
            string tip = isAlgo ? ResourcesHelper.GetResource("Res_TheTargetAmountExceeds") : ResourcesHelper.GetResource("Res_TheCommissionAmountExceeds");

            // Parsed the same way as in NoticeMaxQuantity, so an invalid or null noticeType
            // throws.
            switch ((RiskSettingAcctParamHelper.NoticeTypeEnum)Enum.Parse(typeof(RiskSettingAcctParamHelper.NoticeTypeEnum), noticeType))
            {
                case RiskSettingAcctParamHelper.NoticeTypeEnum.Refuse:
                case RiskSettingAcctParamHelper.NoticeTypeEnum.All:
                    WPFMessageBox.Show(
                        tip + amt + ResourcesHelper.GetResource("Res_Element"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;

                case RiskSettingAcctParamHelper.NoticeTypeEnum.Remind:
                    // Only an explicit Yes lets the order continue; closing the dialog or
                    // answering No returns false.
                    if (WPFMessageBox.Show(
                            tip + amt + ResourcesHelper.GetResource("Res_Element") +
                            "，" + ResourcesHelper.GetResource("Res_ConfirmSubmission"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.YesNo) !=
                        MessageBoxResult.Yes)
                    {
                        return false;
                    }

                    return true;

                default:
                    break;
            }
            return true;
        }
    }
}
