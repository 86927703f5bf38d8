/*
 * Supplies a display name from resources and fixed pack URIs for the normal and accent icons of
 * the customization view.
 */
namespace WCATSWPF.ViewModel
{
    public class CustomizeViewModel : BaseViewModel, IIconViewModel
    {
        public string IconSource { get { return "/WCATSWPF;component/Image/customicon.png"; } }
        public string AccentIconSource { get { return "/WCATSWPF;component/Image/customiconaccent.png"; } }

        public CustomizeViewModel()
        {
            this.DisplayName = ResourcesHelper.GetResource("Res_Customized");
        }
    }
}
