/*
 * Same as DefaultWindow, but it takes its style from the "_DefaultWindowEx" resource and still
 * closes itself when the window receives an Escape KeyDown.
 */
using System.Windows;
using System.Windows.Input;

namespace WCATSWPF
{
    public class DefaultWindowEx : Window
    {
        public DefaultWindowEx()
        {
            this.Style = (Style)(Application.Current.Resources["_DefaultWindowEx"]);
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
