using System;
using System.Windows;
using System.Windows.Controls;
using DataInterpolator.Properties;
using DataInterpolator.ViewModel;

namespace DataInterpolator.View
{
    public partial class DatabaseWindow : Window
    {
        public DatabaseWindow()
        {
            InitializeComponent();
            // Set on open, so a window still open at exit is shown again at the next start.
            Settings.Default.DatabaseWindowVisible = true;
        }

        /// <summary>
        /// Clears DatabaseWindowVisible when the window is closed on its own;
        /// a window left open at exit keeps it, and opens again at the next start.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (!App.IsExiting)
                Settings.Default.DatabaseWindowVisible = false;
        }

        /// <summary>
        /// Copies the grid's multi-selection into InternalWellData, which RemoveLogsCommand reads.
        /// </summary>
        private void Wells_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((DatabaseViewModel)DataContext).InternalWellData.SetSelectedItems(((DataGrid)sender).SelectedItems);
        }
    }
}
