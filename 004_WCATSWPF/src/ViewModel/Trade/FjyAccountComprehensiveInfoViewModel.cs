/*
 * Limits the trading account list to valid accounts whose type passes at least one of seven
 * WHelper type checks for SELREVEX, ATP, normal and A5 accounts; everything else comes from the
 * stock account info base class.
 */
using System.CodeDom;
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Common;
using WCATSWPF.Helper;
using WCATSWPF.Const;

namespace WCATSWPF.ViewModel.Trade
{
    //交易模块，账户综合信息     
    public class FjyAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide &&
                   (WHelper.IsSELREVEXCreditAcct(account.AcctType)
                   || WHelper.IsSELREVEXStockAcct(account.AcctType)
                   || WHelper.IsATPStockAcct(account.AcctType)
                   || WHelper.IsATPCreditAcct(account.AcctType)
                   || WHelper.IsNormalStockAcct(account.AcctType)
                   || WHelper.IsNormalCreditAcct(account.AcctType)
                   || WHelper.IsA5Acct(account.AcctType)
                   );
        }
    }
}
