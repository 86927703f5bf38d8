/*
 * Names the qualification flag codes "0" and "1", with no label lookup.
 */
namespace WCATSWPF.ViewModel.SecuritiesLending;

public class EQualificationType
{
    public const string No = "0";
    public const string Yes = "1";
}
