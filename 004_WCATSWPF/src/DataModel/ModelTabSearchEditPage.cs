/*
 * Wraps a NavigatePageInfo so a tab page can be bound in an edit input. The page can only be set
 * through the constructor, and the parameterless constructor leaves mPage null.
 */
using System;
using WCATSWPF.Helper;
using WCATSWPF.DataModel;
using CATSBizManager_CSharp;
using WCATSWPF.Common;
using WCATSWPF.ViewModel;

namespace WCATSWPF.DataModel
{
    /// <summary>
    /// 绑定CATS Edit 输入的TAB
    /// </summary>
    [Serializable]
    public class ModelTabSearchEditPage : BindableBase
    {
        public NavigatePageInfo mPage { get; private set; }
        public ModelTabSearchEditPage(NavigatePageInfo page)
        {
            mPage = page;
        }

        public ModelTabSearchEditPage() { }
    }
}
