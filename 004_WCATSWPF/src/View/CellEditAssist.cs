using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WCATSWPF.View
{
    /// <summary>
    /// Runs a command each time an edit of one of a DataGrid's cells is committed, with the grid as
    /// parameter: the white-list views bind it to EditSourceUpdateCommand, which marks the list changed
    /// so that Confirm uploads it.
    /// </summary>
    public static class CellEditAssist
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(CellEditAssist),
                new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject d) => (ICommand)d.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject d, ICommand value) => d.SetValue(CommandProperty, value);

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not DataGrid grid)
            {
                return;
            }
            grid.CellEditEnding -= Grid_CellEditEnding;
            if (e.NewValue != null)
            {
                grid.CellEditEnding += Grid_CellEditEnding;
            }
        }

        private static void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit)
            {
                return;
            }
            var grid = (DataGrid)sender;
            ICommand command = GetCommand(grid);
            if (command != null && command.CanExecute(grid))
            {
                command.Execute(grid);
            }
        }
    }
}
