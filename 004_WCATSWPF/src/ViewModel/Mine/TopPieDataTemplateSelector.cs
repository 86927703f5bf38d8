/*
 * Chooses the pie chart template by item type. PositionGroupGroup and its subclasses get
 * "_topPositionPie", FundGroupGroup gets "_topFundPie", and anything else returns null so WPF uses
 * its default.
 */
using System.Windows;
using System.Windows.Controls;
using WCATSWPF.Common.Converter;

namespace WCATSWPF.ViewModel.Mine
{
    public class TopPieDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                if (item is PositionGroupGroup)
                {
                    // FindResource throws if the key is missing from the application's resources,
                    // rather than returning null.
                    return (DataTemplate)Application.Current.FindResource("_topPositionPie");
                }
                else if (item is FundGroupGroup)
                {
                    return (DataTemplate)Application.Current.FindResource("_topFundPie");
                }
            }
            return null;
        }
    }
}
