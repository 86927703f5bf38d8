/*
 * Picks the tab header template by view model type. The main window's view model gets the
 * "_frametabmainheader" resource and every other item gets "_frametabheader". FindResource throws
 * if either key cannot be found.
 */
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel
{
    public class FrameTabHeaderTemplateSelector: DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is MainWindowViewModel)
            {
                return (DataTemplate)Application.Current.FindResource("_frametabmainheader");
            }
            else
            {
                return (DataTemplate)Application.Current.FindResource("_frametabheader");
            }
        }
    }
}
