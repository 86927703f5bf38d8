/*
 * Supplies the resource key Res_Quotation as DisplayName plus normal and accent icon image paths
 * for IIconViewModel.
 */
namespace WCATSWPF.ViewModel
{
    class HQViewModel : BaseViewModel, IIconViewModel
    {
        public string IconSource { get { return "/WCATSWPF;component/Image/hqicon.png"; } }
        public string AccentIconSource { get { return "/WCATSWPF;component/Image/hqiconaccent.png"; } }

        public HQViewModel()
        {
            DisplayName = "Res_Quotation";
        }
    }
}
