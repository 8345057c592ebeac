/*
 * Drives four OxyPlot charts that compare wells: a time-vs-depth line per well, and three scatter
 * charts (IsoTime vs IsoPach, IsoTime vs interval velocity, IsoPach vs interval velocity), each
 * with a least-squares trend line over the visible wells. Data arrives by messenger: a full
 * refresh hands over the well list, which is then watched for item changes, and partial updates
 * resend point data. Each well's series are kept in four dictionaries keyed by well ID, so
 * CreateAllSeries must run before SyncAllProps or SyncAllData, which look up every well's ID. The
 * selectable formations are those shared by all visible wells, and the chosen pair is saved to
 * settings and passed to the data service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using Common.ViewModel;
using DataInterpolator.Model;
using GalaSoft.MvvmLight.Messaging;
using DataInterpolator.ViewModel.Messages;
using OxyPlot.Annotations;
using Common.Utility;
using System.ComponentModel;

namespace DataInterpolator.ViewModel
{
    /// <summary>
    /// Holds one PlotModel per chart plus the statistics object, all rebuilt or redrawn from the
    /// current well list.
    /// </summary>
    public class IsoPlotsViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Fields
        private readonly IDataService _DataService;
        MultiSelectBindingList<WellVMO> _InternalWellData;


        /// <summary>
        /// Each map holds one series per well for one chart, keyed by the well's ID;
        /// CreateAllSeries clears and refills all four together, and the sync methods index them
        /// directly, so every well in the list needs an entry.
        /// </summary>
        private Dictionary<Guid, LineSeries> _TitleToTimeDepth = new Dictionary<Guid, LineSeries>();
        private Dictionary<Guid, ScatterSeries> _TitleToTimePach = new Dictionary<Guid, ScatterSeries>();
        private Dictionary<Guid, ScatterSeries> _TitleToTimeVel = new Dictionary<Guid, ScatterSeries>();
        private Dictionary<Guid, ScatterSeries> _TitleToPachVel = new Dictionary<Guid, ScatterSeries>();

        public const string FormationOptionsPropertyName = "FormationOptions";

        private BindingList<string> _FormationOptions = new BindingList<string>();

        public const string TopFormationChoicePropertyName = "TopFormationChoice";
        /// <summary>
        /// Starts from the saved setting; the property setter writes changes back to the same
        /// setting.
        /// </summary>
        private string _TopFormationChoice = Properties.Settings.Default.TopFormationTitle;

        public const string BotFormationChoicePropertyName = "BotFormationChoice";
        private string _BotFormationChoice = Properties.Settings.Default.BotFormationTitle;
        #endregion

        #region Constructors
        /// <summary>
        /// Stats is created first because SyncTrendLines calls Stats.Update, and the plot models
        /// are built before the data request goes out, because its callback, OnFullRefresh, clears
        /// and fills their series.
        /// </summary>
        public IsoPlotsViewModel(IDataService dataService)
        {
            Stats = new IsoPlotStatsVMO();

            _DataService = dataService;
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Register<PartialUpdateMessage>(this, OnPartialUpdate);

            SetUpPlotViewModels();

            Messenger.Default.Register<MenuCommandMessage>(this, OnMenuCommand);
            Messenger.Default.Send<RequestDataMessage>(new RequestDataMessage(OnFullRefresh));
        }

        #endregion

        #region Methods
        /// <summary>
        /// Axis.Reset drops any zoom or pan so each axis returns to its automatic range, and
        /// InvalidatePlot(true) redraws with the data updated.
        /// </summary>
        private void ResetAxes(PlotModel model)
        {
            foreach (var axis in model.Axes)
            {
                axis.Reset();
            }
            model.InvalidatePlot(true);
        }

        /// <summary>
        /// Only the RefreshPlot command is handled; every other menu command is ignored here.
        /// </summary>
        private void OnMenuCommand(MenuCommandMessage command)
        {
            if (command.CommandType == MenuCommandTypes.RefreshPlot)
            {
                ResetAxes(TimeDepthViewModel);
                ResetAxes(TimePachViewModel);
                ResetAxes(TimeVelViewModel);
                ResetAxes(PachVelViewModel);
            }
        }

        #endregion

        #region Properties
        public PlotModel TimeDepthViewModel
        {
            get; private set;
        }

        public PlotModel TimePachViewModel
        {
            get; private set;
        }

        public PlotModel TimeVelViewModel
        {
            get; private set;
        }

        public PlotModel PachVelViewModel
        {
            get; private set;
        }

        public IsoPlotStatsVMO Stats
        {
            get; private set;
        }
        #endregion

        #region Methods
        private void SetUpPlotViewModels()
        {
            // Only this chart gets a fixed title; the three iso charts are titled from the chosen
            // formations by SetTitles.
            TimeDepthViewModel = new PlotModel { Title = "Time vs. Depth" };
            var timeAxis = new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Key = "xAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "Time",
                Unit = "ms",
                MinimumPadding = 0.05,
                MaximumPadding = 0.05
            };
            // StartPosition 1 and EndPosition 0 flip the vertical axis, so depth grows downward.
            var depthAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                StartPosition = 1,
                EndPosition = 0,
                Key = "yAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "Depth",
                Unit = "ft",
                MinimumPadding = 0.05,
                MaximumPadding = 0.05
            };

            TimeDepthViewModel.Axes.Add(timeAxis);
            TimeDepthViewModel.Axes.Add(depthAxis);
            TimeDepthViewModel.IsLegendVisible = true;
            TimeDepthViewModel.LegendPlacement = LegendPlacement.Outside;
            TimeDepthViewModel.InvalidatePlot(true);

            // The iso charts use 0.25 padding instead of 0.05 because each well adds a single
            // point, and the wider margin keeps points off the chart edges.
            TimePachViewModel = new PlotModel();
            timeAxis = new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Key = "xAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "IsoTime",
                MinimumPadding = 0.25,
                MaximumPadding = 0.25
            };
            var pachAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                Key = "yAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "IsoPach",
                MinimumPadding = 0.25,
                MaximumPadding = 0.25
            };
            TimePachViewModel.Axes.Add(timeAxis);
            TimePachViewModel.Axes.Add(pachAxis);
            TimePachViewModel.IsLegendVisible = true;
            TimePachViewModel.LegendPlacement = LegendPlacement.Outside;
            TimePachViewModel.InvalidatePlot(true);

            TimeVelViewModel = new PlotModel();
            timeAxis = new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Key = "xAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "IsoTime",
                MinimumPadding = 0.25,
                MaximumPadding = 0.25
            };
            var velAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                Key = "yAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "Interval Velocity",
                Unit = "ft/s",
                MinimumPadding = 0.25,
                MaximumPadding = 0.25
            };
            TimeVelViewModel.Axes.Add(timeAxis);
            TimeVelViewModel.Axes.Add(velAxis);
            TimeVelViewModel.IsLegendVisible = true;
            TimeVelViewModel.LegendPlacement = LegendPlacement.Outside;
            TimeVelViewModel.InvalidatePlot(true);

            PachVelViewModel = new PlotModel();
            pachAxis = new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Key = "xAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "IsoPach",
                MinimumPadding = 0.25,
                MaximumPadding = 0.25
            };
            velAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                Key = "yAxis",
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                Title = "Interval Velocity",
                Unit = "ft/s",
                MinimumPadding = 0.25,
                MaximumPadding = 0.25
            };
            PachVelViewModel.Axes.Add(pachAxis);
            PachVelViewModel.Axes.Add(velAxis);
            PachVelViewModel.IsLegendVisible = true;
            PachVelViewModel.LegendPlacement = LegendPlacement.Outside;
            PachVelViewModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Titles the three iso charts as "Top - Bot", for example "A - B"; the time-depth chart
        /// keeps its own title.
        /// </summary>
        private void SetTitles(string topTitle, string botTitle)
        {
            TimePachViewModel.Title = topTitle + " - " + botTitle;
            TimeVelViewModel.Title = topTitle + " - " + botTitle;
            PachVelViewModel.Title = topTitle + " - " + botTitle;

            TimePachViewModel.InvalidatePlot(true);
            TimeVelViewModel.InvalidatePlot(true);
            PachVelViewModel.InvalidatePlot(true);
        }
        #endregion

        #region UI Synced Properties
        public MultiSelectBindingList<WellVMO> InternalWellData
        {
            get { return _InternalWellData; }
            // Unsubscribes from the old list before swapping, so edits to a replaced list no
            // longer trigger redraws here; the change notice is raised even when the same list is
            // assigned again.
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

        public BindingList<string> FormationOptions
        {
            get { return _FormationOptions; }
            set
            {
                if (_FormationOptions == value) { return; }

                _FormationOptions = value;
                RaisePropertyChanged(FormationOptionsPropertyName);
            }
        }

        public string TopFormationChoice
        {
            get {return _TopFormationChoice;}
            // The equality check matters because RefreshFormationOptions assigns this on every
            // refresh; when the value does change, it is saved to settings, announced, used to
            // retitle the charts and then handed to the data service, in that order.
            set
            {
                if (_TopFormationChoice == value) { return; }

                _TopFormationChoice = value;
                Properties.Settings.Default.TopFormationTitle = value;
                RaisePropertyChanged(TopFormationChoicePropertyName);
                SetTitles(TopFormationChoice, BotFormationChoice);
                _DataService.SetTopFormation(_TopFormationChoice);
            }
        }

        public string BotFormationChoice
        {
            get { return _BotFormationChoice; }
            // Same steps as TopFormationChoice, applied to the bottom formation and its setting.
            set
            {
                if (_BotFormationChoice == value) { return; }

                _BotFormationChoice = value;
                Properties.Settings.Default.BotFormationTitle = value;
                RaisePropertyChanged(BotFormationChoicePropertyName);
                SetTitles(TopFormationChoice, BotFormationChoice);
                _DataService.SetBotFormation(_BotFormationChoice);
            }
        }
        #endregion

        #region Messages

        /// <summary>
        /// Takes the well list from the view's source collection, which must be a
        /// MultiSelectBindingList&lt;WellVMO&gt;; otherwise the cast gives null and the calls below
        /// read its Count. Series are built before their styles and points are set, and formation
        /// options are recomputed last from the new list.
        /// </summary>
        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVMO>;
            CreateAllSeries();
            SyncAllProps();
            SyncAllData();

            RefreshFormationOptions();
        }

        /// <summary>
        /// Works in two passes. Example: visible wells A {X,Y,Z} and B {Y,Z} plus hidden C {W}; the
        /// first pass collects X, Y, Z in order of first appearance, and the second keeps only Y
        /// and Z.
        /// </summary>
        private void RefreshFormationOptions()
        {
            //format options consist of formations present in ALL visible wells
            List<string> formationsInVisibleWells = new List<string>();
            foreach( var well in _InternalWellData)
            {
                if (!well.Visible) {continue;}
                foreach(var formation in well.TopsData.Formations)
                {
                    if (!formationsInVisibleWells.Contains(formation.Name))
                    {
                        formationsInVisibleWells.Add(formation.Name);
                    }
                }
            }

            List<string> options = new List<string>();

            //if any visible well does NOT contain the formation, this means it does not apply
            for (int i = 0; i < formationsInVisibleWells.Count; i++)
            {
                bool missingInAWell = false;
                foreach(var well in _InternalWellData)
                {
                    // Hidden wells are skipped, so hiding a well can widen the options.
                    if (well.Visible && !well.TopsData.Contains(formationsInVisibleWells[i]))
                    {
                        missingInAWell = true;
                        break;
                    }
                }

                if (!missingInAWell)
                {
                    options.Add(formationsInVisibleWells[i]);
                }
            }

            // A new list is assigned each time, so the equality check in the setter always passes
            // and bound views get a change notice.
            FormationOptions = new BindingList<string>(options);

            // The top keeps its old index, or 0 if it is missing; the bottom keeps its old index
            // but is forced at least one past the top. Example: options [Y,Z] with top Z (1) and
            // bot Y (0) gives possibleTop 1 and possibleBot 2.
            var possibleTop = Math.Max(FormationOptions.IndexOf(TopFormationChoice), 0);
            var possibleBot = Math.Max(FormationOptions.IndexOf(BotFormationChoice), possibleTop + 1);

            // With fewer options than needed the choice becomes empty; an empty list empties both,
            // and in the example above the top stays Z while the bottom becomes "".
            if (FormationOptions.Count >= possibleTop + 1)
            {
                TopFormationChoice = FormationOptions[possibleTop];
            }
            else
            {
                TopFormationChoice = "";
            }

            if (FormationOptions.Count >= possibleBot + 1)
            {
                BotFormationChoice = FormationOptions[possibleBot];
            }
            else
            {
                BotFormationChoice = "";
            }
        }

        /// <summary>
        /// Events without a property descriptor, such as items added, removed or a list reset, are
        /// ignored. Visible changes restyle, refit the trend lines (which use only visible series)
        /// and recompute formations; Focus only restyles; Title rebuilds everything as a full
        /// refresh does; other properties are ignored.
        /// </summary>
        private void OnItemChanged(object sender, ListChangedEventArgs e)
        {
            if (e.PropertyDescriptor == null) { return; }

            if (e.PropertyDescriptor.Name == "Visible")
            {
                SyncAllProps();
                SyncTrendLines();
                RefreshFormationOptions();
            }
            else if (e.PropertyDescriptor.Name == "Focus")
            {
                SyncAllProps();
            }
            else if (e.PropertyDescriptor.Name == "Title")
            {
                CreateAllSeries();
                SyncAllProps();
                SyncAllData();
                RefreshFormationOptions();
            }
        }

        /// <summary>
        /// Clearing the plots and maps together keeps them in step, and a well gets the same marker
        /// in all four charts.
        /// </summary>
        private void CreateAllSeries()
        {
            TimeDepthViewModel.Series.Clear();
            _TitleToTimeDepth.Clear();

            TimePachViewModel.Series.Clear();
            _TitleToTimePach.Clear();

            TimeVelViewModel.Series.Clear();
            _TitleToTimeVel.Clear();

            PachVelViewModel.Series.Clear();
            _TitleToPachVel.Clear();

            for (int i = 0; i < InternalWellData.Count; i++)
            {
                Series newSeries;
                // The marker is picked by list index modulo the palette length, so markers repeat
                // once there are more wells than palette entries.
                newSeries = new LineSeries { MarkerType = DefaultPalettes.Marker[i % DefaultPalettes.Marker.Length] };
                // Assignment by indexer means a repeated ID replaces the map entry, while both
                // series stay in the plot.
                _TitleToTimeDepth[InternalWellData[i].ID] = (LineSeries)newSeries;
                TimeDepthViewModel.Series.Add(newSeries);

                newSeries = new ScatterSeries { MarkerType = DefaultPalettes.Marker[i % DefaultPalettes.Marker.Length] };
                _TitleToTimePach[InternalWellData[i].ID] = (ScatterSeries)newSeries;
                TimePachViewModel.Series.Add(newSeries);

                newSeries = new ScatterSeries { MarkerType = DefaultPalettes.Marker[i % DefaultPalettes.Marker.Length] };
                _TitleToTimeVel[InternalWellData[i].ID] = (ScatterSeries)newSeries;
                TimeVelViewModel.Series.Add(newSeries);

                newSeries = new ScatterSeries { MarkerType = DefaultPalettes.Marker[i % DefaultPalettes.Marker.Length] };
                _TitleToPachVel[InternalWellData[i].ID] = (ScatterSeries)newSeries;
                PachVelViewModel.Series.Add(newSeries);
            }
        }

        /// <summary>
        /// Restyles every series from its well, then redraws all four charts.
        /// </summary>
        private void SyncAllProps()
        {
            for (int i = 0; i < InternalWellData.Count; i++)
            {
                SyncWellPropsToSeries(InternalWellData[i], _TitleToTimeDepth[InternalWellData[i].ID]);
                SyncWellPropsToSeries(InternalWellData[i], _TitleToTimePach[InternalWellData[i].ID]);
                SyncWellPropsToSeries(InternalWellData[i], _TitleToTimeVel[InternalWellData[i].ID]);
                SyncWellPropsToSeries(InternalWellData[i], _TitleToPachVel[InternalWellData[i].ID]);
            }

            TimeDepthViewModel.InvalidatePlot(true);
            TimePachViewModel.InvalidatePlot(true);
            TimeVelViewModel.InvalidatePlot(true);
            PachVelViewModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Copies title, visibility and color from the well. Unfocused wells are drawn with alpha
        /// divided by 10 using integer division, so alpha 255 becomes 25; focused wells use
        /// thickness 2 and highlighted wells use 4. Any other focus value leaves color and size as
        /// they were.
        /// </summary>
        private void SyncWellPropsToSeries(WellVMO well, Series series)
        {
            series.Title = well.Title;
            series.IsVisible = well.Visible;
            var newColor = OxyColor.FromArgb(well.Color.A, well.Color.R, well.Color.G, well.Color.B);
            switch (well.Focus)
            {
                case FocusLevels.Unfocused:
                    SeriesSetColorSize(series, OxyColor.FromAColor((byte)(well.Color.A / 10), newColor), 2);
                    break;
                case FocusLevels.Focused:
                    SeriesSetColorSize(series, newColor, 2);
                    break;
                case FocusLevels.Highlighted:
                    SeriesSetColorSize(series, newColor, 4);
                    break;
            }
        }

        /// <summary>
        /// Line series take the size as stroke thickness. Scatter series take it plus one as marker
        /// size, which gives 3 for unfocused and focused wells and 5 for highlighted ones.
        /// </summary>
        private void SeriesSetColorSize(Series series, OxyColor color, double size)
        {
            var lseries = series as LineSeries;
            if (lseries != null)
            {
                lseries.Color = color;
                lseries.StrokeThickness = size;
            }
            var sseries = series as ScatterSeries;
            if (sseries != null)
            {
                sseries.MarkerFill = color;
                sseries.MarkerStroke = color;
                sseries.MarkerSize = 1 + size;
                sseries.MarkerStrokeThickness = 1;
            }
        }

        /// <summary>
        /// Only the time-depth chart is redrawn here because SyncTrendLines redraws the other
        /// three.
        /// </summary>
        private void SyncAllData()
        {
            for (int i = 0; i < InternalWellData.Count; i++)
            {
                var id = InternalWellData[i].ID;
                SyncWellDataToSeries(InternalWellData[i], _TitleToTimeDepth[id], _TitleToTimePach[id], _TitleToTimeVel[id], _TitleToPachVel[id]);
            }
            SyncTrendLines();
            TimeDepthViewModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Refits each iso chart's trend line from the current points and visibility, then updates
        /// Stats from the full well list.
        /// </summary>
        private void SyncTrendLines()
        {
            AddRegressionLine(TimePachViewModel, _TitleToTimePach.Values.ToList());
            AddRegressionLine(TimeVelViewModel, _TitleToTimeVel.Values.ToList());
            AddRegressionLine(PachVelViewModel, _TitleToPachVel.Values.ToList());
            
            Stats.Update(InternalWellData);

            TimePachViewModel.InvalidatePlot(true);
            TimeVelViewModel.InvalidatePlot(true);
            PachVelViewModel.InvalidatePlot(true);
        }

        /// <summary>
        /// Points are cleared first so repeated syncs replace rather than add; the time-depth
        /// series takes the whole output curve, and each scatter series holds exactly one point per
        /// well.
        /// </summary>
        private void SyncWellDataToSeries(WellVMO well, LineSeries timeDepth, ScatterSeries timePach, ScatterSeries timeVel, ScatterSeries pachVel)
        {
            timeDepth.Points.Clear();
            timePach.Points.Clear();
            timeVel.Points.Clear();
            pachVel.Points.Clear();

            timeDepth.Points.AddRange(well.OutputData.Data);
            timePach.Points.Add(new ScatterPoint(well.IsoData.IsoTime, well.IsoData.IsoPach));
            timeVel.Points.Add(new ScatterPoint(well.IsoData.IsoTime, well.IsoData.IntervalVelocity));
            pachVel.Points.Add(new ScatterPoint(well.IsoData.IsoPach, well.IsoData.IntervalVelocity));
        }

        /// <summary>
        /// Pools points from visible series only, so hidden wells do not affect the fit.
        /// </summary>
        private void AddRegressionLine(PlotModel model, List<ScatterSeries> series)
        {
            var xValsList = new List<double>();
            var yValsList = new List<double>();

            foreach(var line in series)
            {
                if (line.IsVisible)
                {
                    foreach(var point in line.Points)
                    {
                        xValsList.Add(point.X);
                        yValsList.Add(point.Y);
                    }
                }
            }

            double rSquared = 1, yIntercept = 0, slope = 0;
            // The fit runs before the count check; with no points or a single point, the double
            // divisions give NaN or infinity rather than an exception, and the result is discarded
            // by the early return below.
            LinearRegression(xValsList.ToArray(), yValsList.ToArray(), 0, xValsList.Count, out rSquared, out yIntercept, out slope);

            // Removes at most one FunctionSeries, the first found; the trend itself is drawn as an
            // annotation.
            for (int i = 0; i < model.Series.Count; i++)
            {
                if (model.Series[i] is FunctionSeries)
                {
                    model.Series.RemoveAt(i);
                    break;
                }
            }

            // Annotations are cleared on every call, so an old trend line disappears even when too
            // few points remain to draw a new one.
            model.Annotations.Clear();
            if (xValsList.Count < 2)
                return;

            // A LinearEquation annotation draws y = slope·x + intercept across the whole plot,
            // labelled with the equation and r² to seven significant digits.
            var r = new LineAnnotation
            {
                Intercept = yIntercept,
                Slope = slope,
                Text = "y = " + slope.ToString("G7") + "x + " + yIntercept.ToString("G7") + Environment.NewLine + "r^2 = " + rSquared.ToString("G7"),
                Type = LineAnnotationType.LinearEquation
            };

            model.Annotations.Add(r);
        }

        /// <summary>
        /// Least-squares fit over indices [inclusiveStart, exclusiveEnd). The slope is Σxy−ΣxΣy/n
        /// divided by Σx²−(Σx)²/n, the intercept is ȳ minus slope times x̄, and r is
        /// (nΣxy−ΣxΣy)/√((nΣx²−(Σx)²)(nΣy²−(Σy)²)). Example: (1,2),(2,4),(3,6) gives ssX 14−12=2,
        /// codeviates 28−24=4, slope 2, intercept 4−2·2=0, r=12/√(6·24)=1.
        /// </summary>
        public static void LinearRegression(double[] xVals, double[] yVals,
                                        int inclusiveStart, int exclusiveEnd,
                                        out double rsquared, out double yintercept,
                                        out double slope)
        {
            double sumOfX = 0;
            double sumOfY = 0;
            double sumOfXSq = 0;
            double sumOfYSq = 0;
            double ssX = 0;
            double sumCodeviates = 0;
            double sCo = 0;
            double count = exclusiveEnd - inclusiveStart;

            for (int ctr = inclusiveStart; ctr < exclusiveEnd; ctr++)
            {
                double x = xVals[ctr];
                double y = yVals[ctr];
                sCo += x * y;
                sumOfX += x;
                sumOfY += y;
                sumOfXSq += x * x;
                sumOfYSq += y * y;
            }
            // When all x values are equal, ssX is 0, so the slope and intercept become infinite or
            // NaN.
            ssX = sumOfXSq - ((sumOfX * sumOfX) / count);
            sumCodeviates = sCo - ((sumOfX * sumOfY) / count);

            double ssdX = (count * sumOfXSq) - (sumOfX * sumOfX);
            double ssdY = (count * sumOfYSq) - (sumOfY * sumOfY);

            double correlation = ((count * sCo) - (sumOfX * sumOfY)) / Math.Sqrt(ssdX * ssdY);

            rsquared = correlation * correlation;
            yintercept = sumOfY / count - ((sumCodeviates / ssX) * sumOfX / count);
            slope = sumCodeviates / ssX;
        }
        #endregion

        #region Partial Updates
        /// <summary>
        /// The bitwise test passes if either the Analysis flag or the Output flag is set. Only
        /// point data and trend lines are resynced; styles and formation options are left as they
        /// are.
        /// </summary>
        private void OnPartialUpdate(PartialUpdateMessage message)
        {
            if ((message.UpdateType & (PartialUpdateTypes.Analysis | PartialUpdateTypes.Output)) > 0)
            {
                SyncAllData();
            }
        }
        #endregion
    }
}
