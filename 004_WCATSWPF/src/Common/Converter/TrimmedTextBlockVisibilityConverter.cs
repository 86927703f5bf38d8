/*
 * Makes an element visible only when a bound TextBlock's text is wider than the width stored in
 * its Tag; otherwise it is collapsed. The text is measured at its full unwrapped width using the
 * block's own font family, style, weight, stretch, size and flow direction. That width is then
 * compared with the Tag value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace WCATSWPF.Common.Converter
{
    public class TrimmedTextBlockVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding keeps the element collapsed.
            if (value == null)
                return Visibility.Collapsed;

            TextBlock target = (TextBlock)value;

            if (IsTextTrimmed(target))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private bool IsTextTrimmed(TextBlock textBlock)
        {
            Typeface typeface = new Typeface(textBlock.FontFamily,
                                        textBlock.FontStyle,
                                        textBlock.FontWeight,
                                        textBlock.FontStretch);

            FormattedText formattedText = new FormattedText(
                                        textBlock.Text,
                                        System.Threading.Thread.CurrentThread.CurrentCulture,
                                        textBlock.FlowDirection,
                                        typeface,
                                        textBlock.FontSize,
                                        textBlock.Foreground);

            // With no Tag there is no width to compare against, so the text is taken as trimmed
            // and the element is shown.
            if (textBlock.Tag == null)
                return true; // 如果沒有設置Tag，默认视为被裁剪

            // The Tag is read through its string form. If the conversion gives -1, any measured
            // width exceeds it and the text counts as trimmed.
            double targetWidth = textBlock.Tag.ToString().ToDouble(-1d);

            return formattedText.Width > targetWidth;
        }
    }
}
