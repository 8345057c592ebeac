/*
 * Keeps a DataGrid's Columns in step with a view model's ObservableCollection of DataGridColumn
 * objects. Setting BindableColumns copies the collection into the grid and subscribes to the
 * collection's changes. Adds and removes are applied one item at a time, and any other change,
 * such as a reset, replace or move, rebuilds the grid's columns from the whole collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace AutoCorrelatorGUI.Utility
{
    /// <summary>
    /// An attached property that fills a DataGrid's columns from a view model's
    /// collection of columns and follows that collection's changes.
    /// </summary>
    public static class DataGridColumns
    {
        public static readonly DependencyProperty BindableColumnsProperty = DependencyProperty.RegisterAttached(
            "BindableColumns", typeof(ObservableCollection<DataGridColumn>), typeof(DataGridColumns),
            new PropertyMetadata(null, OnBindableColumnsChanged));

        public static ObservableCollection<DataGridColumn> GetBindableColumns(DataGrid grid) =>
            (ObservableCollection<DataGridColumn>)grid.GetValue(BindableColumnsProperty);

        public static void SetBindableColumns(DataGrid grid, ObservableCollection<DataGridColumn> value) =>
            grid.SetValue(BindableColumnsProperty, value);

        private static void OnBindableColumnsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGrid)d;
            var columns = e.NewValue as ObservableCollection<DataGridColumn>;
            Fill(grid, columns);
            if (columns == null)
                return;

            // The handler is not removed when BindableColumns later points to another collection,
            // so the old collection can still raise it; the check below makes those calls do
            // nothing.
            columns.CollectionChanged += (sender, args) =>
            {
                if (GetBindableColumns(grid) != columns)
                    return;

                // Added columns are appended at the end of the grid's columns, not inserted at
                // their index in the collection.
                if (args.Action == NotifyCollectionChangedAction.Add)
                    foreach (DataGridColumn column in args.NewItems)
                        grid.Columns.Add(column);
                else if (args.Action == NotifyCollectionChangedAction.Remove)
                    foreach (DataGridColumn column in args.OldItems)
                        grid.Columns.Remove(column);
                else
                    Fill(grid, columns);
            };
        }

        private static void Fill(DataGrid grid, ObservableCollection<DataGridColumn> columns)
        {
            // Clearing first means a null collection leaves the grid with no columns.
            grid.Columns.Clear();
            if (columns != null)
                foreach (var column in columns)
                    grid.Columns.Add(column);
        }
    }
}
