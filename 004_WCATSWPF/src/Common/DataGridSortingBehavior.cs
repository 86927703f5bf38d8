/*
 * Adds a third click state to DataGrid column sorting: clicking a column that is already sorted
 * descending clears its sort instead of switching back to ascending. Attaching and detaching hook
 * and unhook the grid's Sorting event, and elements that are not a DataGrid are ignored.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace WCATSWPF.Common;

public sealed class DataGridSortingBehavior : Behavior<UIElement>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        if (AssociatedObject is DataGrid dataGrid)
        {
            dataGrid.Sorting += new DataGridSortingEventHandler(Datagrid_Sorting);
        }
    }

    protected override void OnDetaching()
    {
        if (AssociatedObject is DataGrid dataGrid)
        {
            dataGrid.Sorting -= new DataGridSortingEventHandler(Datagrid_Sorting);
        }

        base.OnDetaching();
    }

    private void Datagrid_Sorting(object sender, DataGridSortingEventArgs e)
    {
        var dg = (DataGrid)sender;
        var sortPropertyName = e.Column.SortMemberPath;
        if (string.IsNullOrEmpty(sortPropertyName))
        {
            return;
        }

        // An unsorted column is left to the grid's own handling, which sorts it ascending.
        if (e.Column.SortDirection == null)
        {
            return;
        }

        if (e.Column.SortDirection == System.ComponentModel.ListSortDirection.Descending)
        {
            e.Column.SortDirection = null;

            // Without Shift, only this column's sort descriptions are removed; with Shift held,
            // all of them are cleared.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
            {
                var lists = (from sd in dg.Items.SortDescriptions where sd.PropertyName == sortPropertyName select sd).ToList();
                foreach (var sd in lists)
                {
                    dg.Items.SortDescriptions.Remove(sd);
                }
            }
            else
            {
                dg.Items.SortDescriptions.Clear();
            }
            dg.Items.Refresh();
            // Marking the event handled stops the grid from applying its own ascending sort after
            // this reset.
            e.Handled = true;
        }
    }
}
