/*
 * Shows each well's Fourier transform as one OxyPlot series on a shared frequency/power plot. A
 * full refresh binds the well list and rebuilds one series per well in the chosen line style. It
 * then copies each well's appearance and points into its series. Transform updates only re-copy
 * points and reset the axes, and list changes only re-copy appearance. Series are found through a
 * title-keyed map, so CreateAllSeries must run before either sync whenever the list or the line
 * style changes. The bin spacing read at full refresh either shifts the plotted points or closes
 * the last step, depending on the style.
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
    public class FourierDisplayViewModel : ViewModelBase
    {
        public FourierDisplayViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Register<DataUpdateMessage>(this, OnDataUpdate);

            PlotViewModel = new PlotModel { Title = "Fourier Transform" };
            var xAxis = new LinearAxis { Position = AxisPosition.Bottom, Key = "xAxis", MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, IntervalLength = 50, MinorStep = 100, Title = "Frequency (Hz)" };
            var yAxis = new LinearAxis { Position = AxisPosition.Left, Key = "yAxis", MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.None, IntervalLength = 50, MinorStep = 100, Title = "Power (dB)" };
            PlotViewModel.Axes.Add(xAxis);
            PlotViewModel.Axes.Add(yAxis);
            PlotViewModel.IsLegendVisible = true;
            PlotViewModel.InvalidatePlot(true);

            // The request carries OnFullRefresh as its callback, so whatever answers it can hand
            // the current data straight to this instance.
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        /// <summary>
        /// The setter moves the ListChanged subscription from the old list to the new one, so a
        /// replaced list stops driving this plot; null is accepted without subscribing.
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
            // Spacing falls back to 1 when there are no wells, no transform or fewer than two
            // points. Otherwise it is the X gap between the first two points of the first well and
            // is applied to every well; for example, points at 0, 10, 20 Hz give 10.
            _FreqSpacing = 1;
            if (InternalWellData != null && InternalWellData.Count > 0)
            {
                var transform = InternalWellData[0].Transform;
                if (transform != null && transform.FourierData.Count > 1)
                {
                    _FreqSpacing = transform.FourierData[1].X - transform.FourierData[0].X;
                }
            }
            // Series must exist in the map before appearance and data are synced into them, since
            // both syncs look series up by title.
            CreateAllSeries();
            SyncAllProps();
            SyncAllData();
        }

        private void OnDataUpdate(DataUpdateMessage message)
        {
            // Other update kinds are ignored here, and the spacing keeps the value from the last
            // full refresh.
            if (message.UpdateType == DataUpdateTypes.Transform)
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
            // Any change in the list re-syncs colour, width and visibility only; points and the
            // number of series stay as they are.
            SyncAllProps();
        }

        /// <summary>
        /// Maps a well title to its series, so each well needs a distinct title to get its own
        /// series; a repeated title overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, LineSeries> _TitleToSeries = new Dictionary<string, LineSeries>();
        /// <summary>
        /// Markers cycle by well index modulo 4, so index 5 gets Square, the same as index 1.
        /// </summary>
        private static MarkerType[] _MarkerPalette = new MarkerType[] { MarkerType.Circle, MarkerType.Square, MarkerType.Diamond, MarkerType.Triangle };

        private LineSeries CreateSeries(int index)
        {
            LineSeries series = null;
            // StairStepSeries derives from LineSeries, so all four styles fit the same map and
            // sync code; an unlisted style yields null.
            switch (_LineStyleChoice)
            {
                case FourierLineStyles.Line:
                    series = new LineSeries();
                    break;
                case FourierLineStyles.LineAndMarker:
                    series = new LineSeries { MarkerType = _MarkerPalette[index % _MarkerPalette.Length] };
                    break;
                case FourierLineStyles.StairStep:
                    series = new StairStepSeries();
                    break;
                case FourierLineStyles.StairStepAndMarker:
                    series = new StairStepSeries { MarkerType = _MarkerPalette[index % _MarkerPalette.Length] };
                    break;
                default:
                    break;
            }
            return series;
        }

        // Clears all series in PlotViewModel.
        // Adds a single series for each well.
        private void CreateAllSeries()
        {
            PlotViewModel.Series.Clear();
            _TitleToSeries.Clear();
            for (int i = 0; i < InternalWellData.Count; i++)
            {
                var series = CreateSeries(i);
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
                    // Low focus keeps the hue but divides alpha by ten, e.g. 255 becomes 25,
                    // fading wells that are not focused.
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
            // Marker size tracks line width: 3 at width 2 and 5 at width 4.
            series.MarkerSize = 1 + size;
            series.MarkerStrokeThickness = 1;
            // The cast holds because series are rebuilt in the current style whenever the style
            // changes, so a stair-step style always has StairStepSeries here.
            if (_LineStyleChoice == FourierLineStyles.StairStep || _LineStyleChoice == FourierLineStyles.StairStepAndMarker)
            {
                (series as StairStepSeries).VerticalStrokeThickness = size / 2;
                (series as StairStepSeries).VerticalLineStyle = LineStyle.Dot;
            }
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
            // Points are replaced rather than appended, so repeated syncs do not accumulate.
            series.Points.Clear();
            switch (_LineStyleChoice)
            {
                case FourierLineStyles.Line:
                case FourierLineStyles.LineAndMarker:
                    foreach (DataPoint item in well.Transform.FourierData)
                    {
                        // In line styles each point moves right by half a bin so it sits at the
                        // bin's centre: with 10 Hz spacing, points at 0, 10, 20 plot at 5, 15, 25.
                        series.Points.Add(new DataPoint(item.X + _FreqSpacing / 2, item.Y));
                    }
                    break;
                case FourierLineStyles.StairStep:
                case FourierLineStyles.StairStepAndMarker:
                    // Stair steps start at each bin's left edge. An extra point one spacing past
                    // the last closes the final step, e.g. a last point at 20 Hz adds a point at
                    // 30 Hz with the same power.
                    series.Points.AddRange(well.Transform.FourierData);
                    var lastPoint = well.Transform.FourierData[well.Transform.FourierData.Count - 1];
                    series.Points.Add(new DataPoint(lastPoint.X + _FreqSpacing, lastPoint.Y));
                    break;
                default:
                    break;
            }
        }

        private double _FreqSpacing = 1;

        public const string LineStyleChoicePropertyName = "LineStyleChoice";
        /// <summary>
        /// Stair step is the starting style.
        /// </summary>
        private FourierLineStyles _LineStyleChoice = FourierLineStyles.StairStep;
        public IEnumerable<KeyValuePair<Enum, string>> LineStyleOptionList
        {
            get
            {
                // Pairs each FourierLineStyles value with its description, for a style picker to
                // bind to.
                return EnumHelper.GetAllValuesAndDescriptions<FourierLineStyles>();
            }
        }
        public FourierLineStyles LineStyleChoice
        {
            get
            {
                return _LineStyleChoice;
            }
            set
            {
                if (_LineStyleChoice == value)
                {
                    return;
                }
                _LineStyleChoice = value;
                RaisePropertyChanged(LineStyleChoicePropertyName);

                // The series type depends on the style, so the setter rebuilds all series and then
                // re-syncs appearance and data instead of only restyling.
                CreateAllSeries();
                SyncAllProps();
                SyncAllData();
            }
        }
    }
}
