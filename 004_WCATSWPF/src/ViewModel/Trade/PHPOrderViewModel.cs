/*
 * Variant of the single-order form that always requires a price and, once the base account–symbol
 * check passes, rejects account types that IsA5Acct, IsSELREVEXStockAcct and IsZYA8StockAcct all
 * refuse, with a message box.
 */
using CATSBizManager_CSharp;
using MessageBoxUtils;
using WCATSWPF.CATSAdapter;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class PHPOrderViewModel : SingleOrderViewModel
    {
        public override bool IsNeedPriceValue()
        {
            return true;
        }

        protected override bool IsAccountFellowSymbol()
        {
            var ret = base.IsAccountFellowSymbol();

            if (ret && !WHelper.IsA5Acct(this.AcctType) && !WHelper.IsSELREVEXStockAcct(this.AcctType) && !WHelper.IsZYA8StockAcct(this.AcctType))
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_AfterhoursFixedriceTradingIsNotSupportThisAcctType"), ResourcesHelper.GetResource("Res_Remind"));
                return false;
            }
            return ret;
        }
    }
}
