/*
 * Exposes two settable DataTemplate properties, Stock and Credit, on a WPF DataTemplateSelector
 * whose SelectTemplate returns null for any item and container.
 */
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.ViewModel.Mine;

namespace WCATSWPF.ViewModel.Strategy.ComprehensiveStrategy
{
    public class AccountSelector : DataTemplateSelector
    {
        public DataTemplate Stock
        {
            get;
            set;
        }
        public DataTemplate Credit
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return null;
        }
    }
}
