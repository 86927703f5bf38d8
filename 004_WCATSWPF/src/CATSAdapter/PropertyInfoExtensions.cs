using System;
using System.Globalization;
using System.Reflection;

namespace WCATSWPF.CATSAdapter
{
    /// <summary>
    /// Fills a model property from the text of a reply column (CATSAwaitAdapter's business
    /// queries map columns onto their view models by name).
    /// </summary>
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// Text goes as it is to a text property; for another type it is converted (numbers with
        /// the invariant culture, enums by name or number, a nullable to its underlying type). An
        /// empty value or one that does not convert leaves the property as it was and gives false.
        /// </summary>
        public static bool SetValueWithConvert(this PropertyInfo prop, object target, string value)
        {
            if (prop == null || !prop.CanWrite)
            {
                return false;
            }
            var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
            if (type == typeof(string) || type == typeof(object))
            {
                prop.SetValue(target, value);
                return true;
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            try
            {
                object converted = type.IsEnum
                    ? Enum.Parse(type, value.Trim(), true)
                    : Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
                prop.SetValue(target, converted);
                return true;
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return false;
            }
        }
    }
}
