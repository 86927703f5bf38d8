/*
 * Checks text as an integer or a double and returns null when it parses. Otherwise it returns a
 * localized message from ResourcesHelper: the empty-text message for null or empty input, or a
 * format message for any other text.
 */
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF
{
    public static class ValidationUtils
    {
        public static string? ValidateInteger(string text)
        {
            if (string.IsNullOrEmpty(text))
                return ResourcesHelper.GetResource("Res_CannotBeEmpty");

            if (!int.TryParse(text, out int value))
                return ResourcesHelper.GetResource("Res_IsNotValidInteger");

            return null; // 유효하면 null 반환
        }

        public static string? ValidateDouble(string text)
        {
            if (string.IsNullOrEmpty(text))
                return ResourcesHelper.GetResource("Res_CannotBeEmpty");

            if (!double.TryParse(text, out double value))
                return ResourcesHelper.GetResource("Res_NotValidNumber");

            return null; // 유효하면 null 반환
        }
    }
}
