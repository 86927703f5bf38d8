/*
 * A window base that applies the application-level "_DefaultWindow" style on construction and
 * closes itself when the window receives an Escape KeyDown.
 */
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF
{
    public class DefaultWindow : Window
    {
        public DefaultWindow()
        {
            this.Style = (Style)(Application.Current.Resources["_DefaultWindow"]);
            this.KeyDown += Window_KeyDown;
        }

        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
