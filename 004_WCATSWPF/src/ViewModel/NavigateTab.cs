/*
 * Pairs a parent frame with a sub view model. When no parent is set, ParentTabName returns an
 * empty string instead of calling GetHeaderName on a null parent.
 */
using DynamicData;
using WCATSWPF.Common;
using WCATSWPF.ViewModel.Analysis;

namespace WCATSWPF.ViewModel
{
    public class NavigateTab
    {
        public FrameViewModelEx ParentTab { get; set; }
        public BaseViewModel SubTab { get; set; }
        public string ParentTabName
        {
            get
            {
                if (ParentTab == null)
                {
                    return string.Empty;
                }
                return ParentTab.GetHeaderName();
            }
        }
    }
}
