/*
 * Replaces a DataGrid's built-in column sorting with a WellVMComparer. Setting AllowCustomSort to
 * true subscribes to the grid's Sorting event. When a column that carries a CustomSorter is
 * clicked, the handler flips that column's direction, clears the sort arrows on the other columns
 * and installs the comparer as the view's CustomSort. Columns without a sorter, or items sources
 * whose default view is not a ListCollectionView, keep the grid's own sorting.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AutoCorrelatorGUI.Utility
{
    /// <summary>
    /// Attached properties that let a DataGrid sort its view with a column's own comparer:
    /// CustomSorter on the column, AllowCustomSort on the grid.
    /// </summary>
    public static class CustomSort
    {
        public static readonly DependencyProperty CustomSorterProperty = DependencyProperty.RegisterAttached(
            "CustomSorter", typeof(WellVMComparer), typeof(CustomSort));

        public static readonly DependencyProperty AllowCustomSortProperty = DependencyProperty.RegisterAttached(
            "AllowCustomSort", typeof(bool), typeof(CustomSort), new PropertyMetadata(false, OnAllowCustomSortChanged));

        public static WellVMComparer GetCustomSorter(DataGridColumn column) => (WellVMComparer)column.GetValue(CustomSorterProperty);

        public static void SetCustomSorter(DataGridColumn column, WellVMComparer value) => column.SetValue(CustomSorterProperty, value);

        public static bool GetAllowCustomSort(DataGrid grid) => (bool)grid.GetValue(AllowCustomSortProperty);

        public static void SetAllowCustomSort(DataGrid grid, bool value) => grid.SetValue(AllowCustomSortProperty, value);

        private static void OnAllowCustomSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGrid)d;
            // Unsubscribing first keeps repeated true values from adding the handler twice, and a
            // false value leaves it removed.
            grid.Sorting -= Grid_Sorting;
            if ((bool)e.NewValue)
                grid.Sorting += Grid_Sorting;
        }

        private static void Grid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var grid = (DataGrid)sender;
            var sorter = GetCustomSorter(e.Column);
            var view = CollectionViewSource.GetDefaultView(grid.ItemsSource) as ListCollectionView;
            if (sorter == null || view == null)
                return;

            // Marking the event handled stops the grid's own sort from running after this one.
            e.Handled = true;
            // A column with no direction or a descending one becomes ascending; only an ascending
            // column turns descending.
            var direction = e.Column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            foreach (var column in grid.Columns)
                column.SortDirection = null;
            e.Column.SortDirection = direction;

            // The same comparer object is reused on every click, so its path and direction must be
            // set before it is assigned, because assigning CustomSort re-sorts the view.
            sorter.SortMemberPath = e.Column.SortMemberPath;
            sorter.SortDirection = direction;
            view.CustomSort = sorter;
        }
    }
}
