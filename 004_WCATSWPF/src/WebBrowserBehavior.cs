/*
 * Lets a WebBrowser's page be set from XAML or a binding through an attached Body string, which is
 * passed to Navigate whenever it changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF
{
    public class WebBrowserBehavior
    {
        public static readonly DependencyProperty BodyProperty = DependencyProperty.RegisterAttached("Body", typeof(string), typeof(WebBrowserBehavior), new PropertyMetadata(new PropertyChangedCallback(OnChanged)));

        public static string GetBody(DependencyObject dependencyObject)
        {
            return (string)dependencyObject.GetValue(BodyProperty);
        }

        public static void SetBody(DependencyObject dependencyObject, string body)
        {
            dependencyObject.SetValue(BodyProperty, body);
        }

        /// <summary>
        /// The target must be a WebBrowser or the cast throws. Null or empty values are ignored, so
        /// the page last navigated to stays shown.
        /// </summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var me3browser = (WebBrowser)d;
            var body = (string)e.NewValue;

            if (!string.IsNullOrEmpty(body))
            {
                me3browser.Navigate(body);
            }
        }
    }
}
