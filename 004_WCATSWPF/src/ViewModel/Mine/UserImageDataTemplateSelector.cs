/*
 * Chooses the avatar template for a user from the client-type string the item is bound to. The
 * type is tested against each category in a fixed order, and the first match returns the matching
 * template from the application resources.
 */
using System.Windows.Controls;
using WCATSWPF.Const;
using System.Windows;

namespace WCATSWPF.ViewModel.Mine
{
    public class UserImageDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // An item that is not a string, an empty string, or a type that matches no category
            // all give null, which leaves WPF to fall back to its default template handling.
            string clientType = item as string;
            if (!string.IsNullOrEmpty(clientType))
            {
                //普通用户
                if (CATSAccountInfoViewModel.IsCommonUserClientType(clientType))
                {
                    // FindResource throws if the key is not defined in the application resources.
                    return (DataTemplate)Application.Current.FindResource("_commonuseriamge");
                }

                //投顾
                if (CATSAccountInfoViewModel.IsConsultantClientType(clientType))
                {
                    return (DataTemplate)Application.Current.FindResource("_consultantimage");
                }

                //管理层
                if (CATSAccountInfoViewModel.IsManagerClientType(clientType))
                {
                    return (DataTemplate)Application.Current.FindResource("_managerimage");
                }

                //风控人员
                if (CATSAccountInfoViewModel.IsRiskManagerClientType(clientType))
                {
                    return (DataTemplate)Application.Current.FindResource("_riskmanagerimage");
                }

                //系统管理员
                if (CATSAccountInfoViewModel.IsSystemUserClientType(clientType))
                {
                    return (DataTemplate)Application.Current.FindResource("_sysadminimage");
                }
            }
            return null;
        }
    }
}
