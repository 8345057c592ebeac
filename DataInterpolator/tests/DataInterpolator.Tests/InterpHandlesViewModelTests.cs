/*
 * Tests that drive InterpHandlesViewModel through OxyPlot mouse events on a plot laid out like the
 * interpolation plot, with well lanes on either side and a middle lane for the levels. The plot is
 * rendered to SVG after setup and after each click, so that the axes have screen transforms for
 * hit testing. Handles are read back as Left-Right pairs. Together they cover adding, removing and
 * dragging handles, and undo and redo.
 */
using System.Linq;
using DataInterpolator.ViewModel;
using OxyPlot;
using OxyPlot.Axes;
using Xunit;

namespace DataInterpolator.Tests
{
    public class InterpHandlesViewModelTests
    {
        private readonly PlotModel _Plot = new PlotModel();
        /// <summary>
        /// The middle lane spans 0.2 to 0.8 of the width with range 0.49 to 3.51, so the value 2 is
        /// near its centre and 3.5 just inside its right edge.
        /// </summary>
        private readonly LinearAxis _Middle = new LinearAxis { Key = "Middle", Position = AxisPosition.Top, StartPosition = 0.2, EndPosition = 0.8, Minimum = 0.49, Maximum = 3.51 };
        private readonly LinearAxis _Depth = new LinearAxis { Position = AxisPosition.Left, Minimum = 0, Maximum = 100 };
        private readonly InterpHandlesViewModel _Handles;

        public InterpHandlesViewModelTests()
        {
            // The interpolation plot's layout: the well lanes on the left and right, the levels in the middle
            _Plot.Axes.Add(new LinearAxis { Key = "Left", Position = AxisPosition.Top, StartPosition = 0.2, EndPosition = 0 });
            _Plot.Axes.Add(_Middle);
            _Plot.Axes.Add(new LinearAxis { Key = "Right", Position = AxisPosition.Top, StartPosition = 1, EndPosition = 0.8 });
            _Plot.Axes.Add(_Depth);
            // Rendering here gives the axes their screen layout before At is first used.
            _Handles = new InterpHandlesViewModel(_Plot) { XScale = 1 };
            Render();
        }

        /// <summary>
        /// The SVG text is discarded; only the layout pass is needed, so that Axis.Transform
        /// returns real screen positions.
        /// </summary>
        private void Render() => SvgExporter.ExportToString(_Plot, 600, 400, false, null, false);

        private ScreenPoint At(double middle, double depth) => new ScreenPoint(_Middle.Transform(middle), _Depth.Transform(depth));

        private void Click(OxyMouseButton button, int clicks, double middle, double depth)
        {
            // Rendering after each press lays out any handle just added, so the next click can hit
            // it.
            _Plot.HandleMouseDown(this, new OxyMouseDownEventArgs { ChangedButton = button, ClickCount = clicks, Position = At(middle, depth) });
            Render();
        }

        /// <summary>
        /// Pairs are listed as "Left-Right" joined by spaces, e.g. "30-30 60-60".
        /// </summary>
        private string Pairs() => string.Join(" ", _Handles.GetInterpList().Select(p => p.Left + "-" + p.Right));

        [Fact]
        public void DoubleClickAddsAHandleThatUndoAndRedoTakeBackAndRestore()
        {
            Click(OxyMouseButton.Left, 2, 2, 30);
            Click(OxyMouseButton.Left, 2, 2, 60);
            // A single click at 80 adds no handle; only the two double clicks do.
            Click(OxyMouseButton.Left, 1, 2, 80);
            Assert.Equal("30-30 60-60", Pairs());

            _Handles.Undo();
            Assert.Equal("30-30", Pairs());
            _Handles.Redo();
            Assert.Equal("30-30 60-60", Pairs());
        }

        [Fact]
        public void DoubleRightClickRemovesAHandleThatUndoRestores()
        {
            Click(OxyMouseButton.Left, 2, 2, 30);
            Click(OxyMouseButton.Left, 2, 2, 50);
            Assert.Equal("30-30 50-50", Pairs());
            // A double right-click at the right end of the handle at 50 removes only that handle.
            Click(OxyMouseButton.Right, 2, 3.5, 50);
            Assert.Equal("30-30", Pairs());

            _Handles.Undo();
            Assert.Equal("30-30 50-50", Pairs());
        }

        [Fact]
        public void DoubleRightClickStartsNoDrag()
        {
            // A pair built on its own needs Refresh and a render before it can be hit.
            var pair = new InterpPairVMO(_Plot, new DataInterpolator.Model.InterpPair { Left = 50, Right = 50 });
            pair.Refresh(0, 1);
            Render();
            var removals = 0;
            pair.DoubleRightClick += () => removals++;
            Click(OxyMouseButton.Right, 2, 3.5, 50);
            Assert.Equal(1, removals);
            // The double right-click raises the removal once and leaves the state None, so no drag
            // begins.
            Assert.Equal(InterpPairVMO.ActiveStates.None, pair.State);
        }

        [Fact]
        public void PressingTheRightEndOfTheMiddleLineDragsOnlyItsRightEnd()
        {
            Click(OxyMouseButton.Left, 2, 2, 50);
            // On the line's right end, clear of the right square and of the right well's line
            var press = new ScreenPoint(At(3.5, 50).X - 9.5, At(3.5, 50).Y);
            _Plot.HandleMouseDown(this, new OxyMouseDownEventArgs { ChangedButton = OxyMouseButton.Left, ClickCount = 1, Position = press });
            _Plot.HandleMouseMove(this, new OxyMouseEventArgs { Position = new ScreenPoint(press.X, _Depth.Transform(80)) });
            _Plot.HandleMouseUp(this, new OxyMouseEventArgs { Position = new ScreenPoint(press.X, _Depth.Transform(80)) });
            // Only the right depth follows the drag, to 80.
            Assert.Equal("50-80", Pairs());
        }
    }
}
