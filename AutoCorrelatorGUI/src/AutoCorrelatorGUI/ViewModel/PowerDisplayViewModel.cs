/*
 * Keeps an OxyPlot power spectral density chart in step with a shared list of wells, with one line
 * series per well. A full-refresh message, or the reply to the data request sent at construction,
 * swaps in the well list, rebuilds the series keyed by well title, and then copies display
 * properties and power points onto them. Transform updates only reload the points and reset the
 * axes, while any change to the list re-copies display properties. Every series lookup goes
 * through the title dictionary, so that dictionary has to be rebuilt whenever the list is
 * replaced.
 */
using Common.Utility;
using Common.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.ViewModel.Messages;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Collections.Generic;
using System.ComponentModel;

namespace AutoCorrelatorGUI.ViewModel
{
    public class PowerDisplayViewModel : ViewModelBase
    {
        public PowerDisplayViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Register<DataUpdateMessage>(this, OnDataUpdate);

            PlotViewModel = new PlotModel { Title = "Power Spectral Density" };
            var xAxis = new LinearAxis { Position = AxisPosition.Bottom, Key = "xAxis", MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, IntervalLength = 50, MinorStep = 100, Title = "Frequency", Unit = "Hz" };
            var yAxis = new LinearAxis { Position = AxisPosition.Left, Key = "yAxis", MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, IntervalLength = 50, Title = "Power" };
            PlotViewModel.Axes.Add(xAxis);
            PlotViewModel.Axes.Add(yAxis);

            PlotViewModel.IsLegendVisible = true;
            PlotViewModel.InvalidatePlot(true);
            // Sent after the plot and axes exist, because OnFullRefresh, which is passed as the
            // reply handler, adds series to this plot.
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }
        public MultiSelectBindingList<WellVM> InternalWellData
        {
            get { return _InternalWellData; }
            set
            {
                // The old list's handler is removed first, so a replaced list stops triggering
                // property syncs on this view model.
                if (_InternalWellData != null)
                {
                    _InternalWellData.ListChanged -= OnItemChanged;
                }
                _InternalWellData = value;
                if (_InternalWellData != null)
                {
                    _InternalWellData.ListChanged += OnItemChanged;
                }
                RaisePropertyChanged("InternalWellData");
            }
        }

        #region "private helper functions"
        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            // Series must be created before both syncs, since those steps find each series by the
            // well's title.
            CreateAllSeries();
            SyncAllProps();
            SyncAllData();
        }
        private void OnDataUpdate(DataUpdateMessage message)
        {
            // Other update types are ignored here; resetting each axis drops any zoom or pan so
            // the view can fit the newly loaded points.
            if (message.UpdateType == DataUpdateTypes.Transform)
            {
                SyncAllData();
                foreach (var axis in PlotViewModel.Axes)
                {
                    axis.Reset();
                }
            }
        }
        private void OnItemChanged(object sender, ListChangedEventArgs e)
        {
            // Any list change, including an edit to a single item, re-syncs the properties of
            // every series rather than only the changed one.
            SyncAllProps();
        }

        private static MarkerType[] _MarkerPalette = new[] { MarkerType.Circle, MarkerType.Square, MarkerType.Diamond, MarkerType.Triangle };

        private void CreateAllSeries()
        {
            PlotViewModel.Series.Clear();
            _TitleToSeries.Clear();

            for (int i = 0; i < InternalWellData.Count; ++i)
            {
                // Markers cycle by index: the fifth well (i = 4) takes 4 % 4 = 0 and so gets
                // Circle again.
                var newSeries = new LineSeries { MarkerType = _MarkerPalette[i % _MarkerPalette.Length] };
                // If two wells share a title, the later series overwrites the entry; the earlier
                // series stays in the plot but is never synced.
                _TitleToSeries[InternalWellData[i].Title] = newSeries;
                PlotViewModel.Series.Add(newSeries);
            }
        }
        private void SyncAllProps()
        {
            for (int i=0;i<InternalWellData.Count;++i)
            {
                // Each current title must be a key from the last CreateAllSeries; a title renamed
                // or added since then is not in the dictionary.
                SyncWellPropsToSeries(InternalWellData[i], _TitleToSeries[InternalWellData[i].Title]);
            }
            PlotViewModel.InvalidatePlot(true);
        }
        private void SyncWellPropsToSeries(WellVM well, LineSeries series)
        {

            series.Title = well.Title;
            series.IsVisible = well.Visible;
            var color = OxyColor.FromArgb(well.Color.A, well.Color.R, well.Color.G, well.Color.B);
            switch (well.Focus)
            {
                case WellVM.FocusLevels.Low:
                    // Low focus divides the alpha by ten, so 255 becomes 25, and keeps a thickness
                    // of 2.
                    SeriesSetColorSize(series, OxyColor.FromAColor((byte)(well.Color.A / 10), color), 2);
                    break;
                case WellVM.FocusLevels.Normal:
                    SeriesSetColorSize(series, color, 2);
                    break;
                case WellVM.FocusLevels.High:
                    SeriesSetColorSize(series, color, 4);
                    break;
                default:
                    break;
            }
        }
        private void SeriesSetColorSize(LineSeries series, OxyColor color, double size)
        {
            series.Color = color;
            series.MarkerFill = color;
            series.MarkerStroke = color;
            series.StrokeThickness = size;
            // Markers are one unit larger than the line, so thickness 2 gives size 3 and thickness
            // 4 gives size 5.
            series.MarkerSize = 1 + size;
            series.MarkerStrokeThickness = 1;
        }
        private void SyncAllData()
        {
            for (int i = 0; i < InternalWellData.Count; ++i)
            {
                SyncWellDataToSeries(InternalWellData[i], _TitleToSeries[InternalWellData[i].Title]);
            }
            PlotViewModel.InvalidatePlot(true);
        }
        private void SyncWellDataToSeries(WellVM well, LineSeries series)
        {
            // Clearing first makes the new points replace the old ones instead of adding to them.
            series.Points.Clear();

            series.Points.AddRange(well.Transform.PowerData);
        } 
        #endregion

        public PlotModel PlotViewModel { get; private set; }

        #region "private fields"
        private MultiSelectBindingList<WellVM> _InternalWellData;
        private Dictionary<string, LineSeries> _TitleToSeries = new Dictionary<string, LineSeries>(); 
        #endregion
    }
}
