/*
 * Describes one navigation target by page names, category and page type; the strings start empty
 * rather than null and PageType starts as UnKnown.
 */
using System;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.ViewModel
{
    public class NavigatePageInfo
    {
        public string ParentPageName { get; set; } = String.Empty;
        public string SubPageName { get; set; } = String.Empty;
        public string Category { get; set; } = String.Empty;
        public string SubPageSpell { get; set; } = String.Empty;
        public NavigateParentPageType PageType = NavigateParentPageType.UnKnown;
    }
}
