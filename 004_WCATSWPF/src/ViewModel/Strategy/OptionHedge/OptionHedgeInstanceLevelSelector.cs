/*
 * Chooses the row template for option hedge cash instances from their level: Level0 and Level1 map
 * to the two template properties set from XAML, and any other level or any other kind of item gets
 * null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class OptionHedgeInstanceLevelSelector : DataTemplateSelector
    {
        public DataTemplate Level0 { get; set; }
        public DataTemplate Level1 { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            OptionHedgeCashInstance instance = item as OptionHedgeCashInstance;
            if (instance == null)
            {
                // Items that are not OptionHedgeCashInstance get no template from this selector.
                return null;
            }
            switch (instance.Type)
            {
                case InstanceLevel.Level0:
                    return this.Level0;
                case InstanceLevel.Level1:
                    return this.Level1;
                default:
                    return null;
            }
        }
    }
}
