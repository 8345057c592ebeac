/*
 * Code-behind of the main window that sends the well list box's selection and the show, hide and
 * exit commands to the well list view model, which it takes from the list box's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using AutoCorrelatorGUI.ViewModel;

namespace AutoCorrelatorGUI
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DataContext is cast on every use, so a DataContext of another type throws here.
        /// </summary>
        private WellListViewModel WellList => (WellListViewModel)WellListBox.DataContext;

        private void Wells_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Passes the list box's whole current selection, not only the change carried in e.
            WellList.InternalWellData.SetSelectedItems(WellListBox.SelectedItems);
        }

        private void ShowSelected_Click(object sender, RoutedEventArgs e)
        {
            WellList.GroupWellSelect(true);
        }

        private void HideSelected_Click(object sender, RoutedEventArgs e)
        {
            WellList.GroupWellSelect(false);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
