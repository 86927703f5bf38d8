/*
 * Three one-key securities-lending operations, explicitly numbered 0 to 2.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending
{
    public enum OneKeyOperateType
    {
        OneKeyBuyAndReturnBonds = 0,
        OneKeyBuyCollateralSecurity = 1,
        OneKeyAgreedExtension = 2
    }
}
