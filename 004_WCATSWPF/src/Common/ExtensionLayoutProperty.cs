/*
 * Defines an attached LayoutLocation property, Location, that XAML can set on any element, with
 * the static Get and Set accessors WPF uses to resolve it.
 */
using System.Windows;

namespace WCATSWPF.Common
{
    public static class ExtensionLayoutProperty
    {
        /// <summary>
        /// Elements that never set it report LayoutLocation.Left.
        /// </summary>
        public static readonly DependencyProperty LocationProperty = DependencyProperty.RegisterAttached("Location", typeof(LayoutLocation), typeof(ExtensionLayoutProperty), new PropertyMetadata(LayoutLocation.Left));

        public static LayoutLocation GetLocation(DependencyObject d)
        {
            return (LayoutLocation)d.GetValue(LocationProperty);
        }

        public static void SetLocation(DependencyObject d, LayoutLocation brush)
        {
            d.SetValue(LocationProperty, brush);
        }
    }
}
