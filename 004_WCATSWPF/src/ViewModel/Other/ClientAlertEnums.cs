/*
 * Comparison operators for client alert thresholds, and whether a threshold value is numeric or
 * text.
 */
namespace WCATSWPF.ViewModel.Other
{
    public enum ClientAlertComparePattern
    {
        lt = 0,
        le = 1,
        gt = 2,
        ge = 3,
        ne = 4,
        eq = 5,
        contains = 6,
        any = 7
    }

    public enum ClientAlertThresholdValueType
    {
        Numeric = 0,
        Text = 1
    }
}
