/*
 * Narrows the inherited stock account view to a subset of accounts.
 */
using CATSBizManager_CSharp;
using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    public class BondConvertAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// Keeps an account only if it is valid and its AcctType passes one of these four checks.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide
                   && (account.AcctType.IsSELREVEXStockAcct()
                       || account.AcctType.IsSELREVEXCreditAcct()
                       || account.AcctType.IsA5StockAcct() 
                       || account.AcctType.IsZYA8StockAcct());
        }
    }
}
