/*
 * Account selectors that differ only in which accounts their AccountFilter override accepts. Each
 * filter first requires IsAccountValide and then tests the account type with CATSBizBase checks.
 * The base selector accepts stock or credit types, and the HQ variant adds CSICR. The WithoutHK
 * variant accepts stock or credit types that are not GGT. The last variant also accepts the two
 * QFEQD codes and still excludes GGT.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

using WCATSWPF.CATSAdapter;
using WCATSWPF.Model;
using CATSBizManager_CSharp;
using WCATSWPF.DataModel;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade
{
    /// <summary>
    /// 证券账户，用于非港股账户、信用账户显示
    /// </summary>
    public class StockAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// An account passes when it is valid and its type is stock or credit; GGT types are not
        /// excluded here.
        /// </summary>
        protected override bool AccountFilter(ModelAccount account)
        {
            return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType));
        }
    }

    public class HQStockAccountComprehensiveInfoViewModel : AccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            // Derives directly from AccountComprehensiveInfoViewModel and widens the
            // stock-or-credit set with CSICR account types.
            return account.IsAccountValide && (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType)  || CATSBizBase.IsCSICRAcct(account.AcctType));
        }
    }


    /// <summary>
    /// 证券账户，用于非港股账户、信用账户显示,不包含港股
    /// </summary>
    public class StockAccountWithoutHKComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        protected override bool AccountFilter(ModelAccount account)
        {
            if (account.IsAccountValide)
            {
                // Stock or credit types pass only when IsGGTAcct is false. An invalid account or
                // any other type falls through to false.
                if (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType))
                {
                    return !account.AcctType.IsGGTAcct();
                } 
            }
                return false;
        }
    }

    /// <summary>
    /// 证券账户，用于非港股账户、信用账户显示,不包含港股
    /// </summary>
    public class StockAccountContainQFEQDWithoutHKComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {
        /// <summary>
        /// These codes are matched by exact, case-sensitive string equality, in addition to the
        /// CATSBizBase checks.
        /// </summary>
        private const string ACCTTYPE_SZQFEQD = "SZQFEQD";
        private const string ACCTTYPE_SHQFEQD = "SHQFEQD";
        protected override bool AccountFilter(ModelAccount account)
        {
            if (account.IsAccountValide)
            {
                if (CATSBizBase.IsStockAcct(account.AcctType) || CATSBizBase.IsCreditAcct(account.AcctType) || account.AcctType == ACCTTYPE_SZQFEQD || account.AcctType == ACCTTYPE_SHQFEQD)
                {
                    // The GGT exclusion also applies to the QFEQD codes.
                    return !account.AcctType.IsGGTAcct();
                }
            }
            return false;
        }
    }
}
