/*
 * Feeds the statistics grid. The constructor reuses the column manager stored in the settings, or
 * creates one, and gives it a single ID column. It then subscribes to FullRefreshMessage and sends
 * RequestDataMessage carrying its own handler, so the current data can reach it right away.
 * OnFullRefresh stores the view and sizes the input and output columns from the wells.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Properties;
using AutoCorrelatorGUI.ViewModel.Messages;
using Common.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace AutoCorrelatorGUI.ViewModel
{
    /// <summary>
    /// The statistics grid, whose columns the user checks in the
    /// StatsColumnManager's tree; the choice is kept in the settings.
    /// </summary>
    public class StatsDisplayViewModel : ViewModelBase
    {
        private ListCollectionView _InternalWellDataView;

        public StatsDisplayViewModel()
        {
            if (Settings.Default.StatsColumns == null)
                Settings.Default.StatsColumns = new StatsColumnManager();
            ColumnManager = Settings.Default.StatsColumns;
            // The column list is rebuilt on every construction and starts with only the ID column,
            // which is bound to each well's Title.
            ColumnManager.Columns = new ObservableCollection<DataGridColumn>
            {
                new DataGridTextColumn { Header = "ID", Binding = new Binding("Title") }
            };

            // Registering comes before the request, so a reply sent back through the messenger is
            // not missed.
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        public StatsColumnManager ColumnManager { get; private set; }

        public ListCollectionView InternalWellDataView
        {
            get
            {
                return _InternalWellDataView;
            }

            set
            {
                // Setting the same view again raises no PropertyChanged.
                if (_InternalWellDataView == value)
                    return;

                _InternalWellDataView = value;
                RaisePropertyChanged("InternalWellDataView");
            }
        }

        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellDataView = message.DataView;

            var wells = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            // Output X values are rounded to integer lags. For example, lags -3 to 3 give a
            // minimum of -3 and a maximum of 3. With no wells or no points, DefaultIfEmpty yields
            // a single 0, so Min and Max are 0 instead of throwing.
            var outputX = wells.SelectMany(w => w.Output.Data).Select(p => (int)Math.Round(p.X)).DefaultIfEmpty().ToList();
            // The input column count is the longest input series among the wells, or 0 when there
            // are none.
            ColumnManager.SetIOColumnCount(wells.Select(w => w.Input.Data.Count).DefaultIfEmpty().Max(), outputX.Min(), outputX.Max());
        }
    }
}
