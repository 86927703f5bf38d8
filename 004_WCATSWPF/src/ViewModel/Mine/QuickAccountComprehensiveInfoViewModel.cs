using CATSBizManager_CSharp;
using System;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;
using WCATSWPF.ViewModel.Trade;

namespace WCATSWPF.ViewModel.Mine
{
    public class QuickAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        public static readonly string ATPPrefix = "ATP";
        public static readonly string SELREVEXPrefix = "SELREVEX";
        public static readonly string XTSPrefix = "XTS";

        /// <summary>
        /// Accepts only valid stock, credit or option accounts. Stock and credit accounts must have
        /// a type ending in an ATP, SELREVEX or XTS prefix joined to the type constant. Option accounts
        /// must pass the SELREVEX option check. Every other account is rejected.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            if (account.IsAccountValide)
            {
                if (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || CATSBizBase.IsOptionAcct(account.AcctType))
                {
                    return account.AcctType.EndsWith(ATPPrefix + CATSBizBase.ACCT_TYPE_STOCK)
                            || account.AcctType.EndsWith(SELREVEXPrefix + CATSBizBase.ACCT_TYPE_STOCK)
                            || account.AcctType.EndsWith(XTSPrefix + CATSBizBase.ACCT_TYPE_STOCK)
                            || account.AcctType.EndsWith(ATPPrefix + CATSBizBase.ACCT_TYPE_CREDIT)
                            || account.AcctType.EndsWith(SELREVEXPrefix + CATSBizBase.ACCT_TYPE_CREDIT)
                            || account.AcctType.EndsWith(XTSPrefix + CATSBizBase.ACCT_TYPE_CREDIT)
                            || account.AcctType.IsSELREVEXOptionAcct()
                            ;
                }
            }

            return false;
        }
    }
}
