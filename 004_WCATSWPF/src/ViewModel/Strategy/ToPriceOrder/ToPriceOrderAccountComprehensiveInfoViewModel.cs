/*
 * Decides which accounts show in the account picker for a new to-price order. An account passes
 * only if IsAccountValide is true and its AcctType is a stock, credit or futures type. The filter
 * reads the static ToPriceOrderAddViewModel.StrategeSubType each time it runs, so the result
 * follows the sub-type selected at that moment.
 */
using System.Windows;


using WCATSWPF.ViewModel.Trade;

using WCATSWPF.DataModel;
namespace WCATSWPF.ViewModel.Strategy.ToPriceOrder
{
    /// <summary>
    /// 设置止损单新增止损单的账户选择栏信息的ViewModel
    /// 只显示股票、信用、期货类型的账户
    /// </summary>
    class ToPriceOrderAccountComprehensiveInfoViewModel : StockAccountComprehensiveInfoViewModel
    {


        /// <summary>
        /// 根据账户类型进行筛选
        /// 部分策略子类型下港股通账户不显示
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        protected override bool AccountFilter(ModelAccount account)
        {
            // For any sub-type other than SZTP, XDTP, SZQS, XDQS, CGHL or CDFT, accounts for which
            // WHelper.IsGGTAcct is true are also hidden. For those six sub-types they stay in the
            // list.
            if ( ToPriceOrderAddViewModel.StrategeSubType != DJXDStrategeSubType.SZTP &&
                ToPriceOrderAddViewModel.StrategeSubType != DJXDStrategeSubType.XDTP &&
                ToPriceOrderAddViewModel.StrategeSubType != DJXDStrategeSubType.SZQS &&
                ToPriceOrderAddViewModel.StrategeSubType != DJXDStrategeSubType.XDQS &&
                ToPriceOrderAddViewModel.StrategeSubType != DJXDStrategeSubType.CGHL &&
                ToPriceOrderAddViewModel.StrategeSubType != DJXDStrategeSubType.CDFT )
            {
                if (!account.IsAccountValide)
                {
                    return false;
                }

                return (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType))
                    && !WCATSWPF.Helper.WHelper.IsGGTAcct(account.AcctType);
            }
            else
            {
                return account.IsAccountValide 
                    && (CATSBizManager_CSharp.CATSBizBase.IsStockAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsCreditAcct(account.AcctType)
                    || CATSBizManager_CSharp.CATSBizBase.IsFutureAcct(account.AcctType));

            }
        }
    }
}
