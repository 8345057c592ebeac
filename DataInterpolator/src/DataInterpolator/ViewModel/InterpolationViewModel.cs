/*
 * View model behind a three-part OxyPlot chart: a left well curve, a right well curve, and a row
 * of interpolated curves drawn in columns between them. Messenger messages (full refresh, partial
 * update, menu commands) and property setters drive it. The data service hands back left,
 * interpolated and right data sets plus two depth offsets through a callback, and the view model
 * rebuilds every series from them. The axes built in SetUpPlotViewModels are shared by all
 * plotting methods, and InterpHandlesViewModel is created only after them. Sampling distance and
 * interpolation levels live in application settings and are pushed to the service whenever they
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using DataInterpolator.Model;
using OxyPlot;
using DataInterpolator.Utility;
using DataInterpolator.ViewModel.Messages;
using Common.Utility;
using Common.ViewModel;

namespace DataInterpolator.ViewModel
{
    public class InterpolationViewModel : ViewModelBase
    {
        // Constants
        #region Constants
        public const double __MiddleAxisMinPad = 0.49;
        public const double __MiddleAxisMaxPad = 0.51;

        /// <summary>
        /// Keys that bind series and annotations to the three top horizontal axes.
        /// </summary>
        public const string __LeftKey = "Left";
        public const string __MiddleKey = "Middle";
        public const string __RightKey = "Right";
        /// <summary>
        /// Vertical axis keys; interpolated series share the left vertical key, so they follow the
        /// left axis' zoom.
        /// </summary>
        const string __VertLeftKey = "VerticalLeft";
        const string __VertRightKey = "VerticalRight";

        public const string LeftWellTitlePropertyName = "LeftWellTitle";
        public const string RightWellTitlePropertyName = "RightWellTitle";
        public const string WellTitleChoicesPropertyName = "WellTitleChoices";
        public const string SamplingDistancePropertyName = "SamplingDistance";
        public const string InterpolationLevelsPropertyName = "InterpolationLevels";
        public const string XAxisMinPropertyName = "XAxisMin";
        public const string XAxisMaxPropertyName = "XAxisMax";
        #endregion

        // Class Attributes
        #region Class Attributes
        readonly IDataService _DataService;
        /// <summary>
        /// Created after the axes exist, so UpdateAxesSpacing during setup finds it null and skips
        /// its refresh.
        /// </summary>
        readonly InterpHandlesViewModel _Handles;
        private MultiSelectBindingList<WellVMO> _InternalWellData;
        ShiftedLinearAxis _LeftAxis;
        RectangleAnnotation _MiddleRect;
        RelayCommand _RecalculateCommand;
        RelayCommand _ResetAllCommand;
        ShiftedLinearAxis _RightAxis;
        /// <summary>
        /// Each top axis owns a horizontal slice of the plot, which UpdateAxesSpacing assigns.
        /// </summary>
        LinearAxis _TopLeft, _TopMiddle, _TopRight;
        private double _XAxisMax;

        private double _XAxisMin;

        public PlotModel PlotViewModel { get; } = new PlotModel();
        private string _LeftWellTitle = "";
        private string _RightWellTitle = "";

        /// <summary>
        /// When true, the X range is taken from the data bounds on every redraw; when false,
        /// XAxisMin/XAxisMax are used, but only if max &gt; min.
        /// </summary>
        private bool _UseXAxisDefaults = true;

        private BindingList<string> _WellTitleChoices = new BindingList<string>();
        #endregion

        // Constructor
        public InterpolationViewModel(IDataService dataService)
        {
            // Order matters: handlers are registered first, then the axes and the handles (which
            // take the plot model) are built, saved settings go to the service, and finally data
            // is requested with OnFullRefresh passed as the reply callback.
            _DataService = dataService;
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Register<PartialUpdateMessage>(this, OnPartialUpdate);

            SetUpPlotViewModels();

            _Handles = new InterpHandlesViewModel(PlotViewModel);
            _DataService.SetInterpolationLevels(Properties.Settings.Default.InterpolationLevels);
            _DataService.SetSamplingDistance(Properties.Settings.Default.SampingDistance);
            Messenger.Default.Register<MenuCommandMessage>(this, OnMenuCommand);
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        // Public Properties
        public MultiSelectBindingList<WellVMO> InternalWellData
        {
            get { return _InternalWellData; }
            set
            {
                // The old list is unhooked before the new one is hooked, so only the current list
                // reaches OnItemChanged; null leaves no subscription.
                if (_InternalWellData != null)
                    _InternalWellData.ListChanged -= OnItemChanged;
                _InternalWellData = value;
                if (_InternalWellData != null)
                    _InternalWellData.ListChanged += OnItemChanged;
                RaisePropertyChanged(nameof(InternalWellData));
            }
        }
        public string LeftWellTitle
        {
            get { return _LeftWellTitle; }
            set
            {
                // Assigning the same title does nothing; otherwise the service is told the new
                // left well. RefreshWellTitleOptions assigns through this setter, so its picks
                // reach the service too.
                if (_LeftWellTitle == value)
                    return;

                _LeftWellTitle = value;
                RaisePropertyChanged(LeftWellTitlePropertyName);
                _DataService.SetLeftWell(value);
            }
        }
        public string RightWellTitle
        {
            get { return _RightWellTitle; }
            set
            {
                // Same rule as LeftWellTitle, for the right well.
                if (_RightWellTitle == value)
                    return;

                _RightWellTitle = value;
                RaisePropertyChanged(RightWellTitlePropertyName);
                _DataService.SetRightWell(value);
            }
        }
        public BindingList<string> WellTitleChoices
        {
            set
            {
                // Replaced as a whole list by RefreshWellTitleOptions, so the view sees a new
                // reference and a change notification.
                if (_WellTitleChoices == value)
                    return;

                _WellTitleChoices = value;
                RaisePropertyChanged(WellTitleChoicesPropertyName);
            }
            get { return _WellTitleChoices; }
        }
        public double SamplingDistance
        {
            get
            {
                // Backed by application settings, not a field; the setter writes the setting and
                // then forwards it to the service.
                return Properties.Settings.Default.SampingDistance;
            }
            set
            {
                if (Properties.Settings.Default.SampingDistance == value)
                    return;

                Properties.Settings.Default.SampingDistance = value;
                RaisePropertyChanged(SamplingDistancePropertyName);
                _DataService.SetSamplingDistance(Properties.Settings.Default.SampingDistance);
            }
        }
        public int InterpolationLevels
        {
            get
            {
                return Properties.Settings.Default.InterpolationLevels;
            }
            set
            {
                if (Properties.Settings.Default.InterpolationLevels == value)
                    return;

                // The top axes are resized for the new count before the service is told, so the
                // column layout matches the new number of levels.
                Properties.Settings.Default.InterpolationLevels = value;
                RaisePropertyChanged(InterpolationLevelsPropertyName);
                UpdateAxesSpacing(value);
                _DataService.SetInterpolationLevels(Properties.Settings.Default.InterpolationLevels);
            }
        }
        public bool UseXAxisDefaults
        {
            get { return _UseXAxisDefaults; }
            set
            {
                // Switching defaults on runs a recalculation; switching off leaves the current
                // min/max in place until they are edited.
                if (_UseXAxisDefaults == value)
                    return;
                _UseXAxisDefaults = value;
                //  If we're using the defaults, force a recalculation
                if (_UseXAxisDefaults)
                    RecalculateCommand.Execute(null);
                RaisePropertyChanged(nameof(UseXAxisDefaults));
            }
        }
        public double XAxisMin
        {
            get { return _XAxisMin; }
            set
            {
                // Any real change runs RecalculateCommand before raising the change notification.
                if (_XAxisMin == value)
                    return;

                _XAxisMin = value;
                RecalculateCommand.Execute(null);
                RaisePropertyChanged(XAxisMinPropertyName);
            }
        }
        public double XAxisMax
        {
            get { return _XAxisMax; }
            set
            {
                if (_XAxisMax == value)
                    return;

                _XAxisMax = value;
                RecalculateCommand.Execute(null);
                RaisePropertyChanged(XAxisMaxPropertyName);
            }
        }

        public RelayCommand RecalculateCommand
        {
            get
            {
                // Created once on first use; it sends the handles' current interpolation pairs to
                // the service.
                return _RecalculateCommand
                    ?? (_RecalculateCommand = new RelayCommand(
                    () =>
                    {
                        _DataService.SetInterpolationPairs(_Handles.GetInterpList());
                    }));
            }
        }

        public RelayCommand ResetAllCommand
        {
            get
            {
                return _ResetAllCommand
                    ?? (_ResetAllCommand = new RelayCommand(
                    () =>
                    {
                        // Clears the handles and resets axis zoom, then redraws. The data service
                        // is not called here.
                        _Handles.Clear();
                        PlotViewModel.ResetAllAxes();
                        PlotViewModel.InvalidatePlot(true);
                    }));
            }
        }



        // Plotting
        #region Plotting
        void OnMenuCommand(MenuCommandMessage command)
        {
            // Only RefreshPlot is handled. It resets every axis view and redraws without
            // rebuilding any series.
            if (command.CommandType == MenuCommandTypes.RefreshPlot)
            {
                foreach (var axis in PlotViewModel.Axes)
                    axis.Reset();
                PlotViewModel.InvalidatePlot(true);
            }
        }
        void _DataService_WellDataUpdated(PartialUpdateTypes updateType)
        {
            // A bitwise test of the RecalculateRequired flag; other flags are ignored.
            if ((updateType & PartialUpdateTypes.RecalculateRequired) > 0)
                _DataService_InterpolatedValuesUpdated();
        }
        void OnFullRefresh(FullRefreshMessage message)
        {
            // The list is set first, so the title choices are rebuilt from it before the plot is
            // regenerated.
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVMO>;
            RefreshWellTitleOptions();
            _DataService_InterpolatedValuesUpdated();
        }
        void OnPartialUpdate(PartialUpdateMessage message)
        {
            // Partial updates replot only when the RecalculateRequired flag is set.
            if ((message.UpdateType & PartialUpdateTypes.RecalculateRequired) > 0)
                _DataService_InterpolatedValuesUpdated();
        }
        void OnItemChanged(object sender, ListChangedEventArgs e)
        {
            // Only Visible or Title changes rebuild the choices. Adds and removes carry no
            // PropertyDescriptor and are ignored.
            if (e.PropertyDescriptor?.Name == nameof(WellVMO.Visible))
            {
                RefreshWellTitleOptions();
                return;
            }
            if (e.PropertyDescriptor?.Name == nameof(WellVMO.Title))
            {
                RefreshWellTitleOptions();
            }
        }
        void RefreshWellTitleOptions()
        {
            // Lists the titles of visible wells, then keeps the current selections where possible.
            // The left index is the current left title's index, or 0 if it is gone. The right
            // index defaults to the next slot, or to the current right title's index if that title
            // is still listed. An index past the end gives "". Example: choices [A,B,C] with left
            // "B" and right "Z" give B and C; with [A] only, left is A and right is "".
            List<string> visibleWells = new List<string>();
            foreach (var item in _InternalWellData)
                if (item.Visible)
                    visibleWells.Add(item.Title);

            WellTitleChoices = new BindingList<string>(visibleWells.ToList());
            int currLeftIdx = Math.Max(WellTitleChoices.IndexOf(LeftWellTitle), 0);
            int rightIdx = currLeftIdx + 1;
            if (WellTitleChoices.Contains(RightWellTitle))
                rightIdx = Math.Max(WellTitleChoices.IndexOf(RightWellTitle), 0);
            if (WellTitleChoices.Count >= currLeftIdx + 1)
                LeftWellTitle = WellTitleChoices[currLeftIdx];
            else
                LeftWellTitle = "";
            if (WellTitleChoices.Count >= rightIdx + 1)
                RightWellTitle = WellTitleChoices[rightIdx];
            else
                RightWellTitle = "";
        }
        /// <summary>
        /// Combines the bounds of the non-null sets. min/maxX come from MinValues/MaxValues
        /// (plotted horizontally), and min/maxY come from MinX/MaxX. If every set is null, the
        /// defaults are -1..1 and 0..200.
        /// </summary>
        private void GetBounds(List<DataSet> sets, out double minX, out double maxX, out double minY, out double maxY)
        {
            bool hadValid = false;
            minX = double.MaxValue;
            maxX = double.MinValue;
            minY = double.MaxValue;
            maxY = double.MinValue;
            for (int i = 0; i < sets.Count; i++)
            {
                if (sets[i] != null)
                {
                    hadValid = true;

                    minX = Math.Min(minX, sets[i].MinValues);
                    maxX = Math.Max(maxX, sets[i].MaxValues);
                    minY = Math.Min(minY, sets[i].MinX);
                    maxY = Math.Max(maxY, sets[i].MaxX);
                }
            }
            if (!hadValid)
            {
                minX = -1;
                maxX = 1;
                minY = 0;
                maxY = 200;
            }
        }

        void _DataService_InterpolatedValuesUpdated()
        {
            // Old series are dropped before the callback adds new ones; the handles are refreshed
            // after the call returns.
            PlotViewModel.Series.Clear();
            _DataService.GetInterpolatedValues((left, interp, right, leftTrueOffset, rightTrueOffset) =>
            {

                // The shifts are set first, because the axis label formatters add them to every
                // tick value.
                if (_LeftAxis != null)
                    _LeftAxis.Shift = leftTrueOffset;
                if (_RightAxis != null)
                    _RightAxis.Shift = rightTrueOffset;
                double minX = double.MaxValue, maxX = double.MinValue;
                double minY = double.MaxValue, maxY = double.MinValue;
                GetBounds(new List<DataSet>() { left, right }, out minX, out maxX, out minY, out maxY);
                // The midpoint of the value range is the two-colour split for the well curves. For
                // example, values 40..120 give a limit of 80.
                double limit = (minX + maxX) / 2;

                if (UseXAxisDefaults)
                {
                    // Backing fields are written directly, skipping the setters, so no
                    // recalculation is triggered; only the notifications are raised.
                    _XAxisMin = minX;
                    _XAxisMax = maxX;
                    RaisePropertyChanged(XAxisMinPropertyName);
                    RaisePropertyChanged(XAxisMaxPropertyName);
                }
                else
                    if (XAxisMax > XAxisMin)
                {
                    minX = XAxisMin;
                    maxX = XAxisMax;
                }
                if (left != null)
                {
                    // The handles take X offset and spacing from the left set only, and a valid
                    // index range from each side.
                    _Handles.XOffset = left.XOffset;
                    _Handles.XScale = left.XSpacing;
                    _Handles.LeftBounds = new Tuple<int, int>(left.FirstValidIdx, left.LastValidIdx);
                    var series = GenerateSeries(left, 1, 0);
                    series.XAxisKey = __LeftKey;
                    series.YAxisKey = __VertLeftKey;
                    series.Limit = limit;
                    series.YShift = leftTrueOffset;
                    series.Title = "Left Well";
                    PlotViewModel.Series.Add(series);
                }
                if (right != null)
                {
                    _Handles.RightBounds = new Tuple<int, int>(right.FirstValidIdx, right.LastValidIdx);
                    var series = GenerateSeries(right, 1, 0);
                    series.XAxisKey = __RightKey;
                    series.YAxisKey = __VertRightKey;
                    series.Limit = limit;
                    series.YShift = rightTrueOffset;
                    series.Title = "Right Well";
                    PlotViewModel.Series.Add(series);
                }
                if (interp != null)
                {
                    // Maps each interpolated curve into its own middle column. A value v lands at
                    // i+1 + (v − limit)·xScale. With 40..120 and limit 80, xScale is −1/80, so 40
                    // sits at i+1.5 and 120 at i+0.5. The column is one unit wide, and larger
                    // values fall to the left, as on the reversed top-left and top-right axes.
                    double xScale = -1.0 / (maxX - minX);

                    for (int i = 0; i < interp.Count; i++)
                    {
                        double offset = i + 1 - limit * xScale;

                        var series = GenerateSeries(interp[i], xScale, offset);
                        series.XAxisKey = __MiddleKey;
                        series.YAxisKey = __VertLeftKey;
                        // The split sits at the column centre. XScale and XShift invert the
                        // mapping: x·XScale + XShift gives back the original value v.
                        series.Limit = i + 1;
                        series.XScale = 1.0 / xScale;
                        series.XShift = -i * series.XScale - series.XScale + limit;
                        // The depth shift is interpolated linearly between the left and right
                        // shifts by (i+1)/(n+1). For example, n=3 with shifts 100 and 200 gives
                        // 125, 150 and 175. The title uses the same fraction, e.g. "25.0%
                        // Interpolation".
                        series.YShift = ((i + 1) / (interp.Count + 1.0)) * (_RightAxis.Shift - _LeftAxis.Shift) + _LeftAxis.Shift;
                        series.Title = String.Format("{0:P1} Interpolation", (i + 1.0) / (interp.Count + 1.0));
                        PlotViewModel.Series.Add(series);
                    }
                }

                // Runs inside the callback, after all series exist, using either the data bounds
                // or the manual X bounds.
                SetBounds(minX, maxX, minY, maxY);
            });
            _Handles.FullRefresh();
        }
        void SetBounds(double minX, double maxX, double minY, double maxY)
        {
            // Pads 5% of the range. If min equals max, it pads 5% of the value, or 0.1 when that
            // value is zero. For example, 40..120 pads 4, giving 36..124. Only the left and right
            // top axes get these limits; the middle axis is fixed by UpdateAxesSpacing.
            double xPad = 0;
            if (maxX != minX)
                xPad = (maxX - minX) * 0.05;
            else
                if (maxX != 0)
                xPad = maxX * 0.05;
            else
                xPad = 0.1;
            _TopLeft.Maximum = maxX + xPad;
            _TopLeft.Minimum = minX - xPad;
            _TopRight.Maximum = maxX + xPad;
            _TopRight.Minimum = minX - xPad;

            foreach (var axis in PlotViewModel.Axes)
            {
                // A vertical axis whose shown limit still equals its data limit has its limit
                // cleared to NaN and is reset, so it refits the new data. Limits that differ are
                // kept.
                if (axis.IsVertical())
                {
                    if (axis.DataMinimum == axis.ActualMinimum)
                    {
                        axis.Minimum = double.NaN;
                        axis.Reset();
                    }
                    if (axis.DataMaximum == axis.ActualMaximum)
                    {
                        axis.Maximum = double.NaN;
                        axis.Reset();
                    }
                }
            }
        }
        #endregion
        #region Plot Setup
        void SetUpPlotViewModels()
        {
            // Light grey background behind the middle columns, spanning 0.49 to 10.51 on the
            // middle axis. Its height follows the left axis through TransformChanged below.
            _MiddleRect = new RectangleAnnotation();
            _MiddleRect.Fill = OxyColor.FromRgb(245, 245, 245);
            _MiddleRect.Layer = AnnotationLayer.BelowAxes;
            _MiddleRect.XAxisKey = __MiddleKey;
            _MiddleRect.MaximumX = __MiddleAxisMaxPad + 10;
            _MiddleRect.MinimumX = __MiddleAxisMinPad;
            PlotViewModel.Annotations.Add(_MiddleRect);

            _LeftAxis = new ShiftedLinearAxis();
            _LeftAxis.Key = __VertLeftKey;
            _LeftAxis.MinimumPadding = 0.1;
            _LeftAxis.MaximumPadding = 0.1;
            // Start 1 and end 0 reverse the axis, so depth increases downward.
            _LeftAxis.StartPosition = 1;
            _LeftAxis.EndPosition = 0;
            _LeftAxis.Position = AxisPosition.Left;
            _LeftAxis.Title = "Depth";
            _LeftAxis.Unit = "ft";

            // Ticks show the raw value plus Shift, so labels read true depth while points are
            // plotted relative to the offset. The format falls back to an empty string.
            _LeftAxis.LabelFormatter = (v) =>
                string.Format("{0:" + (_LeftAxis.ActualStringFormat ?? _LeftAxis.StringFormat ?? string.Empty) + "}", (v + _LeftAxis.Shift));

            _RightAxis = new ShiftedLinearAxis();
            _RightAxis.Key = __VertRightKey;
            _RightAxis.StartPosition = 1;
            _RightAxis.EndPosition = 0;
            _RightAxis.Position = AxisPosition.Right;
            _RightAxis.Title = "Depth";
            _RightAxis.Unit = "ft";

            _RightAxis.LabelFormatter = (v) =>
                string.Format("{0:" + (_RightAxis.ActualStringFormat ?? _RightAxis.StringFormat ?? string.Empty) + "}", (v + _RightAxis.Shift));

            // The right axis is slaved to the left one. Each left zoom or pan copies its range and
            // steps to the right axis and resizes the background rectangle, so both wells scroll
            // together.
            _LeftAxis.TransformChanged += (object o, EventArgs e) =>
            {
                var self = o as LinearAxis;
                _RightAxis.AbsoluteMinimum = self.ActualMinimum;
                _RightAxis.Minimum = self.ActualMinimum;
                _RightAxis.AbsoluteMaximum = self.ActualMaximum;
                _RightAxis.Maximum = self.ActualMaximum;
                _RightAxis.MinorStep = self.ActualMinorStep;
                _RightAxis.MajorStep = self.ActualMajorStep;
                _RightAxis.Reset();
                _MiddleRect.MinimumY = self.ActualMinimum;
                _MiddleRect.MaximumY = self.ActualMaximum;
            };
            PlotViewModel.Axes.Add(_LeftAxis);
            PlotViewModel.Axes.Add(_RightAxis);

            _TopLeft = new LinearAxis();
            _TopLeft.Position = AxisPosition.Top;
            _TopLeft.Key = __LeftKey;
            _TopLeft.Title = "Left Axis DT1";
            _TopLeft.Unit = "μs/ft";
            // The top axes cannot be zoomed or panned; their ranges come only from SetBounds and
            // UpdateAxesSpacing.
            _TopLeft.IsZoomEnabled = false;
            _TopLeft.IsPanEnabled = false;
            _TopLeft.StartPosition = 1;
            _TopLeft.EndPosition = 0;
            _TopLeft.MinimumPadding = 0.1;
            _TopLeft.MaximumPadding = 0.1;
            PlotViewModel.Axes.Add(_TopLeft);

            _TopMiddle = new LinearAxis();
            _TopMiddle.Position = AxisPosition.Top;
            _TopMiddle.Key = __MiddleKey;
            _TopMiddle.Title = "Interpolation Index";
            _TopMiddle.IsZoomEnabled = false;
            _TopMiddle.IsPanEnabled = false;
            // One major tick per integer, one per interpolation column, with no minor ticks drawn.
            _TopMiddle.MinorTickSize = 0;
            _TopMiddle.MinorStep = 1;
            _TopMiddle.MajorStep = 1;
            _TopMiddle.MinimumPadding = 0.1;
            _TopMiddle.MaximumPadding = 0.1;
            PlotViewModel.Axes.Add(_TopMiddle);

            _TopRight = new LinearAxis();
            _TopRight.Position = AxisPosition.Top;
            _TopRight.Key = __RightKey;
            _TopRight.Title = "Right Axis DT1";
            _TopRight.Unit = "μs/ft";
            _TopRight.IsZoomEnabled = false;
            _TopRight.IsPanEnabled = false;
            _TopRight.StartPosition = 1;
            _TopRight.EndPosition = 0;
            _TopRight.MinimumPadding = 0.1;
            _TopRight.MaximumPadding = 0.1;
            PlotViewModel.Axes.Add(_TopRight);

            // Sizes the columns for the saved level count; _Handles is still null here.
            UpdateAxesSpacing(Properties.Settings.Default.InterpolationLevels);
            PlotViewModel.IsLegendVisible = false;
            PlotViewModel.InvalidatePlot(true);
        }
        void UpdateAxesSpacing(int interpCount)
        {
            // Splits the plot width into n+2 equal slices: the left well first, n interpolation
            // columns, then the right well. For example, n=3 gives a width of 0.2: the left axis
            // runs 0.2→0 (reversed), the middle 0.2..0.8, and the right 1→0.8 (reversed). The
            // middle range is pinned with absolute limits, so it cannot drift.
            double width = 1.0 / (interpCount + 2);
            _TopLeft.StartPosition = width;
            _TopLeft.EndPosition = 0;
            _TopMiddle.StartPosition = width;
            _TopMiddle.EndPosition = 1 - width;
            _TopRight.StartPosition = 1;
            _TopRight.EndPosition = 1 - width;
            _TopMiddle.Minimum = __MiddleAxisMinPad;
            _TopMiddle.AbsoluteMinimum = _TopMiddle.Minimum;
            _TopMiddle.Maximum = interpCount + __MiddleAxisMaxPad;
            _TopMiddle.AbsoluteMaximum = _TopMiddle.Maximum;
            if (_Handles != null)
                _Handles.FullRefresh();
        }

        private ShiftedTwoColorAreaSeries GenerateSeries(DataSet data, double xScale, double xOffset)
        {
            // Builds a two-colour area series whose colours split at Limit, which callers set
            // afterwards.
            var generated = new ShiftedTwoColorAreaSeries();
            generated.Color = OxyColors.Tomato;
            generated.Color2 = OxyColors.LightBlue;
            generated.MarkerFill = OxyColors.Tomato;
            generated.MarkerFill2 = OxyColors.LightBlue;
            generated.StrokeThickness = 2;
            generated.Limit = 0;
            generated.Smooth = false;
            generated.UseYAxisLimit = false;
            generated.CanTrackerInterpolatePoints = false;
            generated.XLabel = "DT1";
            generated.YLabel = "Depth";
            // NaN values are skipped, leaving gaps. Horizontal position is value·xScale + xOffset,
            // and vertical position is i·XSpacing + XOffset. For example, spacing 0.5, offset 1000
            // and i=4 give 1002.
            for (int i = 0; i < data.Values.Count; i++)
            {
                if (!double.IsNaN(data.Values[i]))
                    generated.Points.Add(new DataPoint(data.Values[i] * xScale + xOffset, i * data.XSpacing + data.XOffset));
            }
            return generated;
        }
        #endregion
    }
}
