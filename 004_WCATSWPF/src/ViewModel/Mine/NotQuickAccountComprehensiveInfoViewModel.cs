using CATSBizManager_CSharp;

using System;

using WCATSWPF.DataModel;

using static WCATSWPF.Helper.WHelper;

namespace WCATSWPF.ViewModel.Mine
{

    /// <summary>
    /// Account list filtered to non-quick-trade accounts.
    /// </summary>
    public class NotQuickAccountComprehensiveInfoViewModel : Trade.AccountComprehensiveInfoViewModel
    {
        public static readonly string ATPPrefix = "ATP";
        public static readonly string SELREVEXPrefix = "SELREVEX";

        protected override bool AccountFilter(ModelAccount account)
        {
            if (account.IsAccountValide)
            {
                if (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizBase.IsOptionAcct(account.AcctType))
                {
                    // Stock and credit types are rejected unless they end with the ATP or SELREVEX
                    // variant of the suffix. Those variants, and types with neither suffix, are
                    // kept only if they end with the option suffix and are not SELREVEX option
                    // accounts. Types ending with a plain stock or credit suffix return true.
                    if ((!account.AcctType.EndsWith(CATSBizBase.ACCT_TYPE_STOCK) ||
                        account.AcctType.EndsWith(ATPPrefix + CATSBizBase.ACCT_TYPE_STOCK) ||
                        account.AcctType.EndsWith(SELREVEXPrefix + CATSBizBase.ACCT_TYPE_STOCK)) &&
                        (!account.AcctType.EndsWith(CATSBizBase.ACCT_TYPE_CREDIT) ||
                        account.AcctType.EndsWith(ATPPrefix + CATSBizBase.ACCT_TYPE_CREDIT) ||
                        account.AcctType.EndsWith(SELREVEXPrefix + CATSBizBase.ACCT_TYPE_CREDIT))
                        )
                        return account.AcctType.EndsWith(CATSBizBase.ACCT_TYPE_OPTION) &&
                            !Helper.WHelper.IsSELREVEXOptionAcct(account.AcctType);
                    else
                        return true;
                }
            }
            return false;
        }
    }
}
