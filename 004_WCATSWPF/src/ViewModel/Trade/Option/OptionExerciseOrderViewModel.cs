/*
 * Order view model for option exercise. It turns off price entry, accepts only a positive share
 * quantity (not a money amount), and submits only when the trade side is "OC".
 */
using MessageBoxUtils;

using System.Windows;
using WCATSWPF.Common;
using WCATSWPF.Const;
using WCATSWPF.Helper;

namespace WCATSWPF.ViewModel.Trade.Option
{
    public class OptionExerciseOrderViewModel:OptionOrderViewModel
    {
        public override bool IsNeedPriceValue()
        {
            return false;
        }

        protected override bool IsAmountValueValide(string tradeSide)
        {
            // The checks run in order: an empty (NaN) amount, then money-amount mode, then a
            // non-positive quantity. Each failure shows a reminder and rejects.
            if (double.IsNaN(AmountValue))
            {
                WPFMessageBox.Show(IsMoneyAmount ? ResourcesHelper.GetResource("Res_PleaseEnterTheAmount"):ResourcesHelper.GetResource("Res_PleaseInputQuantity"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK);
                return false;
            }
            if (IsMoneyAmount)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_SpecifiedAmountToBuy"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK);
                return false;
            }
            if (AmountValue <= 0)
            {
                WPFMessageBox.Show(ResourcesHelper.GetResource("Res_TheExerciseQuantityShouldBeGreaterThan0"), ResourcesHelper.GetResource("Res_Remind"), MessageBoxButton.OK);
                return false;
            }
            return true;
        }

        protected override bool Submit()
        {
            // Any other trade side is reported as a failure through SubComplete, and nothing is
            // sent.
            if (TradeSide != "OC")
            {
                SubComplete(false, "Res_ThisFunctionOnlySupportsOptionExercise");
                return false;
            }
            return base.Submit();
        }
    }
}
