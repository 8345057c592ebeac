using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Properties;
using AutoCorrelatorGUI.ViewModel.Messages;
using Common.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using OxyPlot;

namespace AutoCorrelatorGUI.ViewModel
{
    /// <summary>
    /// Owns the list of wells that every panel shows.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private readonly IDataService _DataService;

        /// <summary>
        /// Saved settings reach the data service before any panel can ask for data.
        /// </summary>
        public MainViewModel(IDataService dataService)
        {
            _DataService = dataService;
            _DataService.SetNormalization(Settings.Default.NormalizationMethod);
            _DataService.SetCalcDerivative(Settings.Default.CalcFirstDerivative);
            _DataService.SetIntervalTime(Settings.Default.IntervalTimeMS);
            _DataService.SetMotherWavelet(Settings.Default.MotherWavelet);
            _DataService.SetCompareWell(Settings.Default.ComparisonWellStr);

            // Every panel holds a list from its first RequestDataMessage on
            WellData = new MultiSelectBindingList<WellVM>();
            WellDataView = new ListCollectionView(WellData);

            // A panel built after this point gets the current view at once through
            // ComponentRequestData.
            Messenger.Default.Register<RequestDataMessage>(this, ComponentRequestData);

            _DataService.WellDataUpdated += _DataService_WellDataUpdated;
            _DataService.StatusMessage += message => MessageBox.Show(message);
        }

        public MultiSelectBindingList<WellVM> WellData { get; private set; }

        public ListCollectionView WellDataView { get; private set; }

        /// <summary>
        /// Only a full update replaces the list and view. Other updates keep the same wells, so
        /// refresh the view and tell both plots their data changed.
        /// </summary>
        private void _DataService_WellDataUpdated(UpdateTypes updateType)
        {
            if (updateType == UpdateTypes.Full)
            {
                WellsFullUpdate();
                return;
            }

            WellDataView.Refresh();
            Messenger.Default.Send(new DataUpdateMessage(DataUpdateTypes.Output));
            Messenger.Default.Send(new DataUpdateMessage(DataUpdateTypes.Transform));
        }

        /// <summary>
        /// A new list is built instead of clearing the old one. Panels keep the old list until
        /// FullRefreshMessage moves them over.
        /// </summary>
        private void WellsFullUpdate()
        {
            var newList = new MultiSelectBindingList<WellVM>();

            _DataService.GetWellData(w =>
            {
                for (int i = 0; i < w.Count; i++)
                {
                    // Colors cycle through the palette: with N palette colors, well N reuses the
                    // color of well 0.
                    OxyColor c = DefaultPalettes.Color[i % DefaultPalettes.Color.Count];
                    newList.Add(new WellVM(w[i]) { Color = Color.FromArgb(c.A, c.R, c.G, c.B) });
                }
            });

            WellData = newList;
            WellDataView = new ListCollectionView(WellData);

            // Panels pick up the new list only from this message; without it they keep showing the
            // old one.
            Messenger.Default.Send(new FullRefreshMessage(WellDataView));
        }

        private void ComponentRequestData(RequestDataMessage request)
        {
            // The reply goes only to the requesting panel, so one created after the last full
            // update catches up.
            request.RequestData(new FullRefreshMessage(WellDataView));
        }

        private RelayCommand _OpenInputCommand;
        public RelayCommand OpenInputCommand => _OpenInputCommand ?? (_OpenInputCommand = new RelayCommand(
            () => Messenger.Default.Send(new MenuCommandMessage(MenuCommandTypes.OpenInput))));

        private RelayCommand _ProcessInputCommand;
        public RelayCommand ProcessInputCommand => _ProcessInputCommand ?? (_ProcessInputCommand = new RelayCommand(
            () => Messenger.Default.Send(new MenuCommandMessage(MenuCommandTypes.ProcessInput))));
    }
}
