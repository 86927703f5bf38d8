/*
 * Decides which accounts show in the account picker for the other to-price order form. Only valid
 * stock and credit accounts pass, because each branch ends with a test that rejects futures
 * accounts. The static ToPriceOrderAddViewModel.StrategeSubType, read when the filter runs,
 * chooses the branch.
 */
using System.Windows;

using WCATSWPF.ViewModel.Trade;
using WCATSWPF.DataModel;
namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// 设置移动保本止盈单新增移动保本止盈单的账户选择栏信息的ViewModel
    /// 只显示股票、信用类型的账户
    /// </summary>
    class ToPriceOrderAccountComprehensiveInfoViewModelEx : StockAccountComprehensiveInfoViewModel
    {

        /// <summary>
        /// 根据账户类型进行筛选
        /// 股票账户和信用账户显示,期货账户不显示
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        protected override bool AccountFilter(ModelAccount account)
        {
            // For ZZZY, XQZY, DZZS and ZZZS, accounts flagged by WHelper.IsGGTAcct are allowed.
            // Every other sub-type goes to the else branch, which also drops them.
            if (ToPriceOrderAddViewModel.StrategeSubType == DJXDStrategeSubType.ZZZY    //追踪止盈
                || ToPriceOrderAddViewModel.StrategeSubType == DJXDStrategeSubType.XQZY //止盈
                || ToPriceOrderAddViewModel.StrategeSubType == DJXDStrategeSubType.DZZS //动态止损
                || ToPriceOrderAddViewModel.StrategeSubType == DJXDStrategeSubType.ZZZS //跟踪止损
                )
            {
                if (!account.IsAccountValide)
                {
                    return false;
                }

                // A stock or credit account passes the OR group and is not a futures type, so it
                // is shown. A futures account passes the OR group but then fails the trailing
                // !IsFutureAcct, so it is hidden.
                return (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType))
                    && !CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType);

            }
            else
            {
                if (!account.IsAccountValide)
                {
                    return false;
                }

                return (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType))
                    && !WCATSWPF.Helper.WHelper.IsGGTAcct(account.AcctType) && !CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType);

            }
         }
    }
}
