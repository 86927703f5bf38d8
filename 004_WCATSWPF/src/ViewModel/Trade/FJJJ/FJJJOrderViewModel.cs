/*
 * Order model for graded fund trades that passes every tick-size and lot-size check and reports
 * that no price value is needed. Submit forces the price to 1 and rejects symbols whose market
 * data commodity type is not a fund. Otherwise it sends a single order and reports the outcome
 * through SubComplete on the UI dispatcher.
 */
using System;
using System.Windows;

using CATSBizManager_CSharp;

using Newtonsoft.Json;


using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Trade.FJJJ
{
    public class FJJJOrderViewModel : OrderViewModel
    {
        protected override bool CheckPriceTickSize(double price)//not need check
        {
            return true;
        }

        protected override bool CheckAmoutLotSize(double amount)//not need check
        {
            return true;
        }

        public override bool IsNeedPriceValue()
        {
            return false;
        }

        /// <summary>
        /// A null or empty symbol, or a symbol with no commodity in market data, counts as not a
        /// fund.
        /// </summary>
        private bool IsFund(string symbol)
        {
            if (string.IsNullOrEmpty(symbol))
            {
                return false;
            }

            Commodity commodity = CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(symbol);
            return commodity != null && commodity.m_strCommodityType == CATSBizBase.COM_TYPE_FUND;
        }

        protected override bool Submit()
        {
            // The price is set before the fund check, so it is 1 even when the order is rejected.
            this.PriceValue = 1;

            if (!IsFund(this.Symbol))
            {
                SubComplete(false, ResourcesHelper.GetResource("Res_OrderFailureCanOnlyCarryOnTheTransactionToTheFund"));
                return false;
            }

            // Submit returns true once the order is handed off, and the real result arrives later
            // in this callback. The callback is marshalled to the UI thread and appends the
            // adapter's text to the success or failure message.
            CATSOrderSingleAdapter.SubSingleOrder(this,
                (ret, msg) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                        string submitMsg = string.Empty;
                        if (ret)
                        {
                            submitMsg = ResourcesHelper.GetResource("Res_CommissionSuccessfulCommissionNo", WordsType.RESX_AND_CONFIG) + msg;
                        }
                        else
                        {
                            submitMsg = ResourcesHelper.GetResource("Res_DelegationFailed_WeiTuoShiBai", WordsType.RESX_AND_CONFIG) + msg;
                        }

                        SubComplete(ret, submitMsg);
                    }));
                },
                "", "", "");

            return true;
        }
    }
}
