/*
 * Converts a text cash-repayment query result into the bindable row for the repayment table.
 * Identity fields are copied across as text, and each quantity is parsed to a double only when it
 * reads as a number.
 */
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.SecuritiesLending
{
    /// <summary>
    /// Holds no state; CopyCashinfo is static and needs no instance.
    /// </summary>
    public class ContractVoucherUtils
    {
        /// <summary>
        /// 复制现金偿还视图模型
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="item"></param>
        public static void CopyCashinfo(CashinfoQueryViewModel vm, CashinfoQueryItem item)
        {
            vm.AcctType = item.AcctType;
            // The item's FundAccount goes into the view model's Account property.
            vm.Account = item.FundAccount;
            vm.CorpCode = item.CorpCode;
            vm.ExchangeType = item.ExchangeType;
            vm.StockCode = item.StockCode;
            vm.StockName = item.StockName;
            // A quantity string that IsDoubleNotNaN rejects is skipped, so the view model keeps
            // its previous value rather than being reset to 0. Reusing one view model for several
            // items can therefore carry a quantity over from an earlier item.
            if (ExtensionMethods.IsDoubleNotNaN(item.LeftQty))
            {
                vm.LeftQty = double.Parse(item.LeftQty);
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.FrozenQty))
            {
                vm.FrozenQty = double.Parse(item.FrozenQty);
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.BeginSellQty))
            {
                vm.BeginSellQty = double.Parse(item.BeginSellQty);
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.BeginAvailableQty))
            {
                vm.BeginAvailableQty = double.Parse(item.BeginAvailableQty);
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.AvailableQty))
            {
                vm.AvailableQty = double.Parse(item.AvailableQty);
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.RealBuyQty))
            {
                vm.RealBuyQty = double.Parse(item.RealBuyQty);
            }
            if (ExtensionMethods.IsDoubleNotNaN(item.RealSellQty))
            {
                vm.RealSellQty = double.Parse(item.RealSellQty);
            }
        }
    }
}
