/*
 * Binds a context-menu item to the row it was opened on. Each time the parent menu opens, a row of
 * the configured kind is looked up from the placement target. Its DataContext is then copied to
 * the menu item and the item is shown. If no row is found or the lookup throws, the item is
 * collapsed.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;

namespace WCATSWPF.Common.Behaviors {
    public partial class SetMenuItemDataContextBehavior : Behavior<MenuItem> {
        public RowType RowType { get; set; }
        
        protected override void OnAttached() {
            base.OnAttached();
            // Requires the menu item's direct parent to be a ContextMenu, or this cast throws.
            // Removing before adding keeps a single subscription.
            ContextMenu cm = (ContextMenu)(AssociatedObject.Parent);
            cm.Opened -= Cm_Opened;
            cm.Opened += Cm_Opened;
        }

        private void Cm_Opened(object sender, RoutedEventArgs e) {
            Visibility excelVisibility = Visibility.Collapsed;
            try {
                var placementTarget = ((ContextMenu)sender).PlacementTarget;
                var rowType = GetRowType();
                if (rowType is not null) {
                    if (Helpers.GetElemByHitTestSimple(placementTarget, rowType) is FrameworkElement item) {
                        SetDataContext(item, ref excelVisibility);
                    }
                }
            } catch (Exception) {
            } finally {
                // Runs even after an exception, so the item ends Collapsed unless SetDataContext
                // ran.
                AssociatedObject.Visibility = excelVisibility;
            }
        }
        /// <summary>
        /// RowType values other than ListBox and DataGrid give null, which leaves the item
        /// collapsed.
        /// </summary>
        protected Type GetRowType() {
            return (RowType) switch
            {
                RowType.ListBox => typeof(ListBoxItem),
                RowType.DataGrid => typeof(DataGridRow),
                _ => null,
            };
        }

        /// <summary>
        /// The menu item takes the data of the row under the pointer and is shown.
        /// </summary>
        private void SetDataContext(FrameworkElement item, ref Visibility visibility) {
            AssociatedObject.DataContext = item.DataContext;
            visibility = Visibility.Visible;
        }

        protected override void OnDetaching() {
            ContextMenu cm = (ContextMenu)AssociatedObject.Parent;
            cm.Opened -= Cm_Opened;
            base.OnDetaching();
        }

    }
}
