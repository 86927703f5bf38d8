/*
 * A TreeView that wraps each item in a TreeListViewItem, and treats items that already are one as
 * their own container.
 */
using System.Windows.Controls;
using System.Windows;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class TreeListView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

    }
}
