/*
 * Tests for the interpolation and iso-plot view models, each built on the two-well service from
 * TestLogs. One test drives the interpolation plot's middle axis with simulated mouse events to
 * add and drag a handle, then checks the recalculated middle level against values computed from
 * TestLogs.DT. The others check that a KB zero reference clears the plot without a status message,
 * and that formation choices round-trip through Settings. Messenger.Default and Settings.Default
 * are static, so state is shared across tests.
 */
using System.Collections.Generic;
using System.Linq;
using DataInterpolator.Model;
using DataInterpolator.Properties;
using DataInterpolator.ViewModel;
using DataInterpolator.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using OxyPlot;
using Xunit;

namespace DataInterpolator.Tests
{
    public class ViewModelTests
    {
        /// <summary>
        /// Captures the middle collection handed to the callback and returns the values of its
        /// entry at index 1; if the callback is not run before GetInterpolatedValues returns,
        /// levels stays null and the indexing throws.
        /// </summary>
        private static List<double> MiddleLevel(DataService service)
        {
            IList<DataSet> levels = null;
            service.GetInterpolatedValues((l, mid, r, lo, ro) => levels = mid);
            return levels[1].Values.ToList();
        }

        [Fact]
        public void RecalculateBlendsThroughTheHandlesAndResetAllRemovesThem()
        {
            var service = TestLogs.TwoWellService();
            var interpolation = new InterpolationViewModel(service);
            service.SetSamplingDistance(5);
            interpolation.LeftWellTitle = "A";
            interpolation.RightWellTitle = "B";
            // As MainViewModel passes the service's update on
            Messenger.Default.Send(new PartialUpdateMessage(PartialUpdateTypes.Interp));
            var straight = MiddleLevel(service);

            var plot = interpolation.PlotViewModel;
            var middle = plot.Axes.First(a => a.Key == InterpolationViewModel.__MiddleKey);
            // Rendering to SVG lays out the axes so that their Transform calls give real screen
            // positions.
            SvgExporter.ExportToString(plot, 800, 600, false, null, false);
            ScreenPoint At(double x, double depth) => new ScreenPoint(middle.Transform(x), plot.DefaultYAxis.Transform(depth));

            // Add a handle at depth 50 (index 10) and drag its left end down to depth 80 (index 16)
            plot.HandleMouseDown(this, new OxyMouseDownEventArgs { ChangedButton = OxyMouseButton.Left, ClickCount = 2, Position = At(2, 50) });
            // Renders again after the double-click so the newly added handle is laid out before it
            // is dragged.
            SvgExporter.ExportToString(plot, 800, 600, false, null, false);
            plot.HandleMouseDown(this, new OxyMouseDownEventArgs { ChangedButton = OxyMouseButton.Left, ClickCount = 1, Position = At(0.5, 50) });
            plot.HandleMouseMove(this, new OxyMouseEventArgs { Position = At(0.5, 80) });
            plot.HandleMouseUp(this, new OxyMouseEventArgs { Position = At(0.5, 80) });

            interpolation.RecalculateCommand.Execute(null);
            var paired = MiddleLevel(service);
            // The left end (well A) now sits at index 16 and the right end (well B, DT 20 higher)
            // at index 10, so the middle level at index 13 averages them: (DT(16) + DT(10) + 20) /
            // 2.
            Assert.Equal((TestLogs.DT(16) + TestLogs.DT(10) + 20) / 2, paired[(16 + 10) / 2], 1e-6);
            Assert.NotEqual(straight, paired);

            interpolation.ResetAllCommand.Execute(null);
            interpolation.RecalculateCommand.Execute(null);
            // With every handle removed, recalculation must give back the straight result.
            Assert.Equal(straight, MiddleLevel(service));
        }

        [Fact]
        public void WithoutIndexedLogsTheInterpolationPlotIsClearedWithoutAnError()
        {
            var service = TestLogs.TwoWellService();
            // With the zero reference set to KB, the update below must post no status message and
            // leave the plot with no series.
            service.SetZeroRef("KB");
            var interpolation = new InterpolationViewModel(service);
            interpolation.LeftWellTitle = "A";
            interpolation.RightWellTitle = "B";
            var messages = new List<string>();
            service.StatusMessage += messages.Add;

            Messenger.Default.Send(new PartialUpdateMessage(PartialUpdateTypes.Interp));
            Assert.Empty(messages);
            Assert.Empty(interpolation.PlotViewModel.Series);
        }

        [Fact]
        public void IsoPlotFormationChoicesStartFromAndAreSavedToTheSettings()
        {
            var service = TestLogs.TwoWellService();
            // Set before the view model is built, because the initial top choice is read from this
            // setting.
            Settings.Default.TopFormationTitle = "TopA";
            var isoPlots = new IsoPlotsViewModel(service);
            Assert.Equal("TopA", isoPlots.TopFormationChoice);

            isoPlots.BotFormationChoice = "BotB";
            Assert.Equal("BotB", Settings.Default.BotFormationTitle);
            // The title joins the top and bottom choices with " - ".
            Assert.Equal("TopA - BotB", isoPlots.TimePachViewModel.Title);
        }
    }
}
