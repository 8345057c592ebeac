/*
 * Code-behind that passes the list's selection and the show and hide buttons on to the
 * WellListViewModel held as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using DataInterpolator.ViewModel;

namespace DataInterpolator.View
{
    public partial class WellListView : UserControl
    {
        public WellListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts on every use, so DataContext must already be a WellListViewModel when any handler
        /// runs, or the cast throws.
        /// </summary>
        private WellListViewModel ViewModel => (WellListViewModel)DataContext;

        private void Wells_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.InternalWellData.SetSelectedItems(((ListBox)sender).SelectedItems);
        }

        private void ShowSelected_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.GroupWellSelect(true);
        }

        private void HideSelected_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.GroupWellSelect(false);
        }
    }
}
