/*
 * Configures the futures trading screens. Two account-filter view models split valid futures
 * accounts into domestic and overseas sets. The follow-price and limit-price widget models fix
 * which price-type codes each order widget offers. The order model screens a symbol's commodity
 * before handing submission to its base class, and the quick-quantity model supplies three
 * settings keys with their default quantities. The domestic widget models also expose an exchange
 * filter string, which is lifted whenever any overseas futures account is present in the account
 * list.
 */
using CATSBizManager_CSharp;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WCATSWPF;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FutureAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// An account passes only when it is valid, is a futures account and is not an overseas
        /// futures account. The overseas subclass keeps the same checks but requires the overseas
        /// test to be true, so no account appears in both lists.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && !WHelper.IsOverseaFutureAcct(account.AcctType) && CATSBizBase.IsFutureAcct(account.AcctType);
        }
    }
    public class FutureOverseaAccountComprehensiveInfoViewModel : FutureAccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && WHelper.IsOverseaFutureAcct(account.AcctType) && CATSBizBase.IsFutureAcct(account.AcctType);
        }
    }
}
namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FutureFollowPriceTradeWidgetViewModel : FutureTradeWidgetViewModel
    {
        public FutureFollowPriceTradeWidgetViewModel()
        {
            DisplayName = "Res_FollowUp";
        }
        /// <summary>
        /// The list depends on the Market property, not the market argument: for CFFEX it is the
        /// three codes shown, and for any other market "1" is inserted as the second entry.
        /// </summary>
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return Market == "CFFEX" ? new List<string>() { "4", "AL", "PL" } : new List<string>() { "4", "1", "AL", "PL" };
        }
        /// <summary>存在境外期货账户时不限制交易所</summary>
        public string IncludeExchanges
        {
            get
            {
                // The account list is copied and scanned on every read, so the value tracks the
                // current accounts; with no overseas account the result is a comma-separated list
                // of six exchange codes.
                var overseaAccount = CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => WHelper.IsOverseaFutureAcct(x.AcctType));
                return overseaAccount != null ? string.Empty : "CFFEX,DCE,SHFE,CZCE,INE,GFEX";
            }
        }
    }
    public class FutureOverseaFollowPriceTradeWidgetViewModel : FutureOverseaTradeWidgetViewModel
    {
        public FutureOverseaFollowPriceTradeWidgetViewModel()
        {
            DisplayName = "Res_FollowUp";
        }
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            // The overseas list is the same for every market.
            return new List<string>() { "LP", "1", "AL", "PL" };
        }
    }
    public class FutureLimitePriceTradeWidgetViewModel : FutureTradeWidgetViewModel
    {
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return new List<string>() { "0" };
        }
        /// <summary>存在境外期货账户时不限制交易所</summary>
        public string IncludeExchanges
        {
            get
            {
                var overseaAccount = CATSAccountInfoAdapter.GetAccountListCopy().FirstOrDefault(x => WHelper.IsOverseaFutureAcct(x.AcctType));
                return overseaAccount != null ? string.Empty : "CFFEX,DCE,SHFE,CZCE,INE,GFEX";
            }
        }
    }
    public class FutureOverseaLimitePriceTradeWidgetViewModel : FutureOverseaTradeWidgetViewModel
    {
        protected override IEnumerable<string> GetPriceTypeList(string market)
        {
            return new List<string>() { "0" };
        }
    }
}
namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FutureOrderViewModel : SmartOrderViewModel
    {
        /// <summary>
        /// Trace: an empty Symbol or an unknown commodity goes straight to base.Submit. A commodity
        /// on an overseas futures exchange is refused. A non-future commodity is accepted only when
        /// its type is a futures option, and any other non-future is refused. Refusals report
        /// through SubComplete with a resource message and return false without calling the base.
        /// </summary>
        protected override bool Submit()
        {
            var commodity = string.IsNullOrEmpty(Symbol) ? null : CATSBizManager.GetInstance().GetCatsMDManager().GetCommodity(Symbol);
            if (commodity != null)
            {
                if (WHelper.IsOverseaFutureExchange(commodity.m_strExchange))
                {
                    SubComplete(false, ResourcesHelper.GetResource("Res_FailedToPlaceAnOrderYouCanTTradeOverseasFutures"));
                    return false;
                }
                if (!WHelper.IsFutureCommodity(commodity))
                {
                    if (WHelper.IsFutureOptionCommodityType(commodity.m_strCommodityType))
                    {
                        return base.Submit();
                    }
                    SubComplete(false, ResourcesHelper.GetResource("Res_YouCanOnlyTradeFuturesForOtherTypesOfObjectsPleaseGoToThe"));
                    return false;
                }
            }
            return base.Submit();
        }
    }
}
namespace WCATSWPF.ViewModel.Trade.Future
{
    public class FutureFrequentCountViewModel : FrequentCountViewModel
    {
        private const string KEY_ORDERBOX_QUICK_FUTUREQTY1 = "trade.orderboxFutureQuick.qty1";
        private const string KEY_ORDERBOX_QUICK_FUTUREQTY2 = "trade.orderboxFutureQuick.qty2";
        private const string KEY_ORDERBOX_QUICK_FUTUREQTY3 = "trade.orderboxFutureQuick.qty3";
        protected override void DoInit()
        {
            // Keys and defaults pair by index, so qty1 falls back to 1, qty2 to 2 and qty3 to 5;
            // both arrays must keep the same length and order.
            QtyKeyList = new string[] { KEY_ORDERBOX_QUICK_FUTUREQTY1, KEY_ORDERBOX_QUICK_FUTUREQTY2, KEY_ORDERBOX_QUICK_FUTUREQTY3 };
            QtyDefaultValueList = new int[] { 1, 2, 5 };
        }
    }
}
