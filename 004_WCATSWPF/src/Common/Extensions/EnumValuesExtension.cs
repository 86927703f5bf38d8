/*
 * Two XAML markup extensions supply an enum's values or its names, for example as an items list.
 * Both need EnumType, given as a constructor argument or as a property, and ProvideValue throws
 * ArgumentException when it is unset. A type that is not an enum makes Enum.GetValues or
 * Enum.GetNames throw.
 */
using System;
using System.Windows.Markup;

namespace WCATSWPF.Common.Extensions {
    [MarkupExtensionReturnType(typeof(Object[]))]
    public class EnumValuesExtension : MarkupExtension {
        public EnumValuesExtension() { }
        public EnumValuesExtension(Type enumType) {
            EnumType = enumType;
        }

        /// <summary>
        /// ConstructorArgument ties the property to the constructor parameter, so the extension can
        /// be written back to XAML in positional form.
        /// </summary>
        [ConstructorArgument("enumType")]
        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            if(EnumType == null) {
                throw new ArgumentException("The enum type is not set");
            }

            return GetValues();
        }

        object GetValues() {
            return Enum.GetValues(EnumType);
        }
    }

    [MarkupExtensionReturnType(typeof(String[]))]
    public class EnumNamesExtension : MarkupExtension {
        public EnumNamesExtension() { }
        public EnumNamesExtension(Type enumType) {
            EnumType = enumType;
        }

        [ConstructorArgument("enumType")]
        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            if(EnumType == null) {
                throw new ArgumentException("The enum type is not set");
            }

            return Enum.GetNames(EnumType);
        }
    }
}
