/*
 * Validates a bound GXPair3Param through a WPF binding group and turns the message of any
 * exception from Check into a failed ValidationResult.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.GXPair3;

public class GXPair3ParamValidationRule : ValidationRule
{
    #region Overrides
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        // Only the first item of the binding group is validated. Because Check is virtual, a
        // GXPair3ParamEx item also gets its account-selection checks.
        var param = (value as System.Windows.Data.BindingGroup).Items[0] as GXPair3Param;

        try
        {
            param.Check();
        }
        catch (Exception ex)
        {
            return new ValidationResult(false, ex.Message);
        }

        return ValidationResult.ValidResult;
    }
    #endregion
}
