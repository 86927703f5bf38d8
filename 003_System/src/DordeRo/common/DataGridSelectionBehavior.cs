/*
 * Makes a press anywhere on a DataGrid row select that row, and turns two presses on the same row
 * within 500 ms into a MouseDoubleClick raised on one of its cells. Enabling the attached property
 * hooks row loading and unloading. Each row that is created gets a PreviewMouseLeftButtonDown
 * handler, and that handler is removed when the row unloads. The press handler keeps the last
 * pressed row and a stopwatch in static fields, so this state is shared by every grid that uses
 * the behaviour.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DordeRo.common;

public static class DataGridSelectionBehavior
{
    public static readonly DependencyProperty EnableRowEmptyClickSelectProperty =
        DependencyProperty.RegisterAttached(
            "EnableRowEmptyClickSelect", typeof(bool), typeof(DataGridSelectionBehavior),
            new PropertyMetadata(false, OnEnabledChanged));

    public static bool GetEnableRowEmptyClickSelect(DependencyObject obj) =>
        (bool)obj.GetValue(EnableRowEmptyClickSelectProperty);

    public static void SetEnableRowEmptyClickSelect(DependencyObject obj, bool value) =>
        obj.SetValue(EnableRowEmptyClickSelectProperty, value);

    /// <summary>
    /// Exceptions are swallowed here, so a failure leaves the grid without the behaviour and gives
    /// no error.
    /// </summary>
    private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            if (d is not DataGrid dg) return;
            // 이벤트 핸들러 중복 등록 방지
            dg.LoadingRow -= OnLoadingRow;
            dg.UnloadingRow -= OnUnloadingRow;
            // Removing before adding means a row load or unload handler is registered at most
            // once, whatever order the values are set in.
            if ((bool)e.NewValue)
            {
                dg.LoadingRow += OnLoadingRow;
                dg.UnloadingRow += OnUnloadingRow;
            }
        }
        catch (Exception)
        {
        }
    }

    private static void OnLoadingRow(object sender, DataGridRowEventArgs e)
    {
        // Rows are attached as they are created, so only rows that have been generated respond to
        // the behaviour.
        e.Row.PreviewMouseLeftButtonDown += OnRowMouseDown;
    }

    private static void OnUnloadingRow(object sender, DataGridRowEventArgs e)
    {
        e.Row.PreviewMouseLeftButtonDown -= OnRowMouseDown;
    }

    // 행 클릭 시 빈 행 클릭 여부 판단
    static DataGridRow _lastRow = null;   // 마지막 선택 행 추가

    static readonly Stopwatch _sw = new Stopwatch();

    private static void OnRowMouseDown(object? sender, MouseButtonEventArgs e)
    {
        try
        {
            // The cast assumes the handler is attached only to DataGridRow instances, which
            // OnLoadingRow guarantees.
            var row = (DataGridRow)sender!;
            var dg = (DataGrid)ItemsControl.ItemsControlFromItemContainer(row);
            if (dg == null) return;

            // 행 선택 (보험)
            row.IsSelected = true;
            dg.SelectedItem = row.Item;

            // 더블클릭 판단
            bool dbl = ReferenceEquals(_lastRow, row)
                && _sw.IsRunning
                && _sw.ElapsedMilliseconds <= 500;

            // Restart must come after the dbl test, or the elapsed time would always read near
            // zero.
            _sw.Restart();
            _lastRow = row;

            // A second click inside a cell already gets the native double-click from that cell.
            if (!dbl || (e.ClickCount == 2 && IsInCell(e.OriginalSource))) return;

            // If no column is current, the first column is used; a grid with no columns throws
            // here and the catch ends the handler.
            var col = dg.CurrentColumn ?? dg.Columns[0];
            var cell = GetCell(dg, row, col);
            if (cell == null) return;

            var evt = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left)
            {
                RoutedEvent = DataGrid.MouseDoubleClickEvent,
                Source = cell
            };
            // Raising the event on the cell lets MouseDoubleClick handlers on the grid receive it
            // with the cell as its source.
            cell.RaiseEvent(evt);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Walks up through visual parents, or through logical parents for non-visual elements such as
    /// text runs, until it reaches a DataGridCell or runs out of ancestors.
    /// </summary>
    private static bool IsInCell(object source)
    {
        var d = source as DependencyObject;
        while (d != null && d is not DataGridCell)
            d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
        return d != null;
    }

    private static DataGridCell GetCell(DataGrid dg, DataGridRow row, DataGridColumn column)
    {
        try
        {
            // GetCellContent returns the element shown inside the cell, whose Parent is the
            // DataGridCell; a null content, for example an unrealized cell, yields null.
            var content = column?.GetCellContent(row);   // 버튼/텍스트 등
            var parent = content?.Parent as DataGridCell;
            return parent;
        }
        catch (Exception)
        {
        }

        return null;
    }
}
