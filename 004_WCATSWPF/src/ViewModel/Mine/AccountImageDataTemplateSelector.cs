/*
 * Picks a data template for an account-type string, looking the template up in application
 * resources by key.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Mine
{
    public class AccountImageDataTemplateSelector : DataTemplateSelector
    {
        #region DataTemplateSelector Member

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            string account = item as string;
            if (!String.IsNullOrEmpty(account))
            {
                // Only the exact strings A and GJA get the picture template; every other non-empty
                // string gets the text template. FindResource throws if the key is missing.
                if (account == "A" || account == "GJA")
                {
                    return (DataTemplate)Application.Current.FindResource("_pictureImage");
                }
                else
                {
                    return (DataTemplate)Application.Current.FindResource("_accttypetextImage");
                }
            }

            // Null, empty or non-string items get null, so this selector chooses no template.
            return null;
        }

        #endregion
    }
}
