/*
 * Keeps the rows of a CommonTcaFuncResp and builds DataGrid columns for them at run time. The view
 * hands its DataGrid in through LoadCommand. FillData can run before or after that: FillDataGrid
 * does nothing until a grid is known, and LoadCommand refills when a new grid arrives. A
 * double-click with exactly one selected row raises DoubleClickedEvent with that row.
 */
using CATSBizManager_CSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WCATSWPF.Common;

namespace WCATSWPF.ViewModel.TCA
{
    public class TCADataGridViewModel : BindableBase
    {
        private ICommand _LoadCommand;
        public ICommand LoadCommand
        {
            get
            {
                if (_LoadCommand == null)
                {
                    _LoadCommand = new RelayCommand((param) =>
                    {
                        DataGrid dataGrid = param as DataGrid;
                        // Rebuilds only when a different grid instance is passed. A repeated load
                        // of the same grid does not regenerate its columns.
                        if (_DataGrid != dataGrid)
                        {
                            _DataGrid = dataGrid;
                            FillDataGrid();
                        }
                    });

                }
                return _LoadCommand;
            }
        }
        public ObservableCollection<object> Rows { get; private set; } = new ObservableCollection<object>();
        // 列标题
        public List<string> ColumnHeaders { get; private set; }
        private DataGrid _DataGrid;

        public TCADataGridViewModel()
        {
           
        }

        public void FillData(CommonTcaFuncResp data)
        {
            // The same Rows collection is reused, so a grid already bound to it sees the changes
            // in place.
            Rows.Clear();

            foreach (var row in TCAUtils.BuildDynamicRespRows(data))
            {
                Rows.Add(row);
            }
            // The column names become both the headers and the binding paths of the generated
            // columns.
            ColumnHeaders = data.tableColumns.Select(x => x.name).ToList();
            FillDataGrid();
        }


        private void FillDataGrid()
        {
            if (_DataGrid == null)
            {
                return;
            }
            // 清空之前动态生成的列
            GenerateDataGridColumns(_DataGrid, ColumnHeaders);
            // ItemsSource is set after the columns are rebuilt, so the rows bind to the new column
            // set.
            _DataGrid.ItemsSource = Rows;
        }

        // 动态生成 DataGrid 列
        private void GenerateDataGridColumns(DataGrid dataGrid, List<string> columnHeaders)
        {
            if (dataGrid == null)
                return;

            // 清空之前动态生成的列
            dataGrid.Columns.Clear();

            if (columnHeaders == null || columnHeaders.Count == 0)
            {
                return;
            }

            foreach (var header in columnHeaders)
            {
                // If no definition is found, the raw column name is used as the header and no
                // format is applied.
                TCAUtils.ColumnDefinition columnDefinition = TCAUtils.GetColumnDefinition(header);
                string formatStr = (columnDefinition != null && !string.IsNullOrWhiteSpace(columnDefinition.display_format)) ?
                    ($"{columnDefinition.display_format}") : string.Empty;
                dataGrid.Columns.Add(new DataGridTextColumn
                {
                    Header = columnDefinition != null ? columnDefinition.display_name : header,
                    Binding = new Binding(header) { StringFormat = formatStr },
                });
            }
        }

        //列双击效果 start
        private ICommand _DoubleClickCommand;

        public event Action<object> DoubleClickedEvent;

        public ICommand DoubleClickCommand
        {
            get
            {
                if (_DoubleClickCommand == null)
                {
                    _DoubleClickCommand = new RelayCommand((param) =>
                    {
                        DataGrid dataGrid = param as DataGrid;
                        if (dataGrid == null)
                        {
                            return;
                        }
                        // When several rows or none are selected, nothing is raised.
                        if (dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1)
                        {
                            DoubleClickedEvent?.Invoke(dataGrid.SelectedItems[0]);
                        }
                    });
                }
                return _DoubleClickCommand;
            }
        }

        public void ClearData()
        {
            // Only detaches the rows from the grid. Rows and the columns keep their contents until
            // the next FillData. This needs LoadCommand to have already supplied the grid.
            _DataGrid.ItemsSource = null;
        }

    }

}
