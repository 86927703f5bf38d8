/*
 * A tree item container that also generates TreeListViewItem children, so every nesting depth gets
 * this type and can report its depth through Level.
 */
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.ViewModel.Strategy.OptionHedge
{
    public class TreeListViewItem : TreeViewItem
    {
        private int _level = -1;

        public int Level
        {
            get
            {
                // -1 marks a depth not yet computed. The first read walks up through owning
                // containers and caches the result. A top-level item, owned by the TreeView
                // itself, gets 0, its children 1, and grandchildren 2.
                if (this._level == -1)
                {
                    TreeListViewItem parent =
                        ItemsControlFromItemContainer(this) as TreeListViewItem;
                    this._level = (parent != null) ? parent.Level + 1 : 0;
                }

                return this._level;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Child containers get this type too, so the parent lookup in Level finds a
            // TreeListViewItem at every depth.
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }
    }
}
