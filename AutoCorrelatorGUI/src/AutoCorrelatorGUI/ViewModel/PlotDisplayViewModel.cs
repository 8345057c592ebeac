/*
 * Plots each well's autocorrelation output as a marked line against interval lag. A full refresh
 * binds the well list, rebuilds one series per well, and then syncs appearance followed by points.
 * Output updates re-copy points and reset the axes, and list changes only restyle. Series are
 * found by well title in a map filled by CreateAllSeries, so it must run before either sync.
 */
using Common.Utility;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Utility;
using AutoCorrelatorGUI.ViewModel.Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;

namespace AutoCorrelatorGUI.ViewModel
{
    public class PlotDisplayViewModel : ViewModelBase
    {
        public PlotDisplayViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Register<DataUpdateMessage>(this, OnDataUpdate);

            PlotViewModel = new PlotModel { Title = "Auto Correlation" };
            var xAxis = new LinearAxis { Position = AxisPosition.Bottom, Key = "xAxis", MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, IntervalLength = 50, MinorStep = 100, Title = "Interval Lag" };
            var yAxis = new LinearAxis { Position = AxisPosition.Left, Key = "yAxis", MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, IntervalLength = 50, MinorStep = 100, Title = "Autocorrelation Coefficient" };
            PlotViewModel.Axes.Add(xAxis);
            PlotViewModel.Axes.Add(yAxis);
            PlotViewModel.IsLegendVisible = true;
            PlotViewModel.InvalidatePlot(true);

            // The request carries OnFullRefresh as its callback, so whatever answers it can hand
            // the current data straight to this instance.
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        /// <summary>
        /// The setter moves the ListChanged handler from the old list to the new one; null
        /// unsubscribes without subscribing again.
        /// </summary>
        private MultiSelectBindingList<WellVM> _InternalWellData;
        public MultiSelectBindingList<WellVM> InternalWellData
        {
            get { return _InternalWellData; }
            set
            {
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

        public PlotModel PlotViewModel { get; private set; }

        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            // Series are built first because both sync methods look them up in the map by well
            // title.
            CreateAllSeries();
            SyncAllProps();
            SyncAllData();
        }
        private void OnDataUpdate(DataUpdateMessage message)
        {
            // Only output updates concern this plot; other update kinds are ignored.
            if (message.UpdateType == DataUpdateTypes.Output)
            {
                SyncAllData();
                foreach (var axis in PlotViewModel.Axes)
                {
                    // Resetting each axis drops any zoom or pan so the new data is shown at its
                    // own range.
                    axis.Reset();
                }
            }
        }

        private void OnItemChanged(object sender, ListChangedEventArgs e)
        {
            // A list change re-applies title, visibility, colour and width only; points are left
            // untouched.
            SyncAllProps();                                                      
        }

        /// <summary>
        /// Keyed by well title, so each well needs a distinct title; a repeated title overwrites
        /// the earlier entry, and that series is never synced.
        /// </summary>
        private Dictionary<string, LineSeries> _TitleToSeries = new Dictionary<string, LineSeries>();
        private static MarkerType[] _MarkerPalette = new MarkerType[] { MarkerType.Circle, MarkerType.Square, MarkerType.Diamond, MarkerType.Triangle };
        // Clears all series in PlotViewModel.
        // Adds a single series for each well.
        private void CreateAllSeries()
        {
            PlotViewModel.Series.Clear();
            _TitleToSeries.Clear();
            for (int i = 0; i < InternalWellData.Count; i++)
            {
                // Every series is a plain LineSeries whose marker cycles through four shapes by
                // index, so the fifth well (index 4) repeats the first well's circle.
                var series = new LineSeries { MarkerType = _MarkerPalette[i % _MarkerPalette.Length] };
                _TitleToSeries[InternalWellData[i].Title] = series;
                PlotViewModel.Series.Add(series);
            }
        }

        private void SyncAllProps()
        {
            for (int i = 0; i < InternalWellData.Count; i++)
            {
                SyncWellPropsToSeries(InternalWellData[i], _TitleToSeries[InternalWellData[i].Title]);
            }
            PlotViewModel.InvalidatePlot(true);
        }

        private void SyncWellPropsToSeries(WellVM well, LineSeries series)
        {
            series.Title = well.Title;
            series.IsVisible = well.Visible;
            var wellColor = OxyColor.FromArgb(well.Color.A, well.Color.R, well.Color.G, well.Color.B);
            switch (well.Focus)
            {
                case WellVM.FocusLevels.Low:
                    // Low focus divides alpha by ten, e.g. 255 becomes 25, fading wells that are
                    // not focused while keeping their hue.
                    SeriesSetColorSize(series, OxyColor.FromAColor(Convert.ToByte(well.Color.A / 10), wellColor), 2.0);
                    break;
                case WellVM.FocusLevels.Normal:
                    SeriesSetColorSize(series, wellColor, 2.0);
                    break;
                case WellVM.FocusLevels.High:
                    // High focus doubles the line width from 2 to 4.
                    SeriesSetColorSize(series, wellColor, 4.0);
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
            // Marker size follows width: 3 at width 2 and 5 at width 4.
            series.MarkerSize = 1 + size;
            series.MarkerStrokeThickness = 1;
        }

        private void SyncAllData()
        {
            for (int i = 0; i < InternalWellData.Count; i++)
            {
                SyncWellDataToSeries(InternalWellData[i], _TitleToSeries[InternalWellData[i].Title]);
            }
            PlotViewModel.InvalidatePlot(true);
        }

        private void SyncWellDataToSeries(WellVM well, LineSeries series)
        {
            series.Points.Clear();
            // Output points are copied as they are, with no offset, after clearing so repeated
            // syncs do not accumulate.
            series.Points.AddRange(well.Output.Data);
        }
    }
}
