/*
 * Draws one editable interpolation pair on an existing OxyPlot model as five annotations: a
 * horizontal line and a square marker for the left value, a segment joining the two ends, and a
 * marker and horizontal line for the right value. The constructor stores the values, sets up and
 * adds the annotations, draws them and hooks all five to the same mouse handlers. Mouse down picks
 * which ends are active, mouse move shifts the active values along Y, and mouse up clears both
 * flags. Each change updates InterpolationPair first, and Refresh then redraws every annotation
 * from it.
 */
using System;
using System.Collections.Generic;
using OxyPlot;
using System.Windows.Media;
using OxyPlot.Annotations;
using DataInterpolator.Properties;
using System.Windows;

namespace DataInterpolator.ViewModel
{
    // ONLY use this object if adding it to an existing plot!
    public class InterpPairViewObject
    {
        PlotModel _PlotViewModel;
        public InterpPairViewObject(PlotModel plotViewModel, double initialLeftValue, double initialRightValue)
        {
            // Only the model values are written here; nothing is drawn until Refresh runs further
            // down. The same holds when SetValues is called from outside.
            SetValues(initialLeftValue, initialRightValue);

            // This has to be stored before Refresh runs, because Refresh invalidates this plot.
            _PlotViewModel = plotViewModel;

            // These are the left, middle, and right indicators
            _LeftAnnotation.XAxisKey = InterpolationViewModel.__LeftKey;
            _LeftAnnotation.Type = OxyPlot.Annotations.LineAnnotationType.Horizontal;

            _LeftPoint.XAxisKey = InterpolationViewModel.__MiddleKey;
            _LeftPoint.Shape = MarkerType.Square;
            _LeftPoint.Size = 3.0;

            _MiddleAnnotation.XAxisKey = InterpolationViewModel.__MiddleKey;
            // With zero head length and width, the arrow draws as a plain segment.
            _MiddleAnnotation.HeadLength = 0.0;
            _MiddleAnnotation.HeadWidth = 0.0;

            _RightPoint.XAxisKey = InterpolationViewModel.__MiddleKey;
            _RightPoint.Shape = MarkerType.Square;
            _RightPoint.Size = 3.0;

            _RightAnnotation.XAxisKey = InterpolationViewModel.__RightKey;
            _RightAnnotation.Type = OxyPlot.Annotations.LineAnnotationType.Horizontal;

            plotViewModel.Annotations.Add(_LeftAnnotation);
            plotViewModel.Annotations.Add(_LeftPoint);
            plotViewModel.Annotations.Add(_MiddleAnnotation);
            plotViewModel.Annotations.Add(_RightPoint);
            plotViewModel.Annotations.Add(_RightAnnotation);

            Refresh();

            _LeftAnnotation.MouseDown += AnnotationMouseDown;
            _LeftPoint.MouseDown += AnnotationMouseDown;
            _MiddleAnnotation.MouseDown += AnnotationMouseDown;
            _RightPoint.MouseDown += AnnotationMouseDown;
            _RightAnnotation.MouseDown += AnnotationMouseDown;

            _LeftAnnotation.MouseMove += AnnotationMouseMove;
            _LeftPoint.MouseMove += AnnotationMouseMove;
            _MiddleAnnotation.MouseMove += AnnotationMouseMove;
            _RightPoint.MouseMove += AnnotationMouseMove;
            _RightAnnotation.MouseMove += AnnotationMouseMove;

            _LeftAnnotation.MouseUp += AnnotationMouseUp;
            _LeftPoint.MouseUp += AnnotationMouseUp;
            _MiddleAnnotation.MouseUp += AnnotationMouseUp;
            _RightPoint.MouseUp += AnnotationMouseUp;
            _RightAnnotation.MouseUp += AnnotationMouseUp;

            plotViewModel.InvalidatePlot(true);
        }

        void AnnotationMouseDown(object sender, OxyMouseDownEventArgs e)
        {
            // A right double click only raises DoubleRightClick and stops the event. Any other
            // non-left button is ignored, so it does not start a drag.
            if (e.ChangedButton == OxyMouseButton.Right && e.ClickCount == 2)
            {
                if (DoubleRightClick != null)
                    DoubleRightClick();
                e.Handled = true;
                return;
            }
            else if (e.ChangedButton != OxyMouseButton.Left)
                return;
            // The press position is kept in data coordinates, and the first move measures its Y
            // offset from it.
            _LastPoint = (sender as Annotation).InverseTransform(e.Position);
            if (sender == _LeftAnnotation || sender == _LeftPoint)
            {
                _LeftActive = true;
            }
            else if (sender == _MiddleAnnotation)
            {
                // Hit index 1 activates only the left end and index 2 only the right. Any other
                // index activates both, so the whole segment moves.
                _LeftActive = (e.HitTestResult.Index != 2);
                _RightActive = (e.HitTestResult.Index != 1);
            }
            else if (sender == _RightAnnotation || sender == _RightPoint)
            {
                _RightActive = true;
            }
            Refresh();
            e.Handled = true;
        }
        void AnnotationMouseMove(object sender, OxyMouseEventArgs e)
        {
            var p = (sender as Annotation).InverseTransform(e.Position);
            // Both ends move by the same offset. For example, with Left 10, Right 20, a last Y of
            // 12 and a pointer Y of 15, dy is 3, giving 13 and 23.
            if (_LeftActive && _RightActive)
            {
                var dy = p.Y - _LastPoint.Y;
                SetValues(InterpolationPair.Left + dy, InterpolationPair.Right + dy);
            }
            else if (_LeftActive)
            {
                // Dragging only the left end sets it to the pointer's Y, and the right value stays
                // as it is.
                SetValues(p.Y, InterpolationPair.Right);
            }
            else if (_RightActive)
            {
                SetValues(InterpolationPair.Left, p.Y);
            }
            // This is updated on every move, so each dy covers only the step since the previous
            // event.
            _LastPoint = p;

            // Moves over an annotation with no active end redraw nothing, but the event is still
            // marked handled.
            if (_LeftActive || _RightActive)
                Refresh();
            e.Handled = true;
        }
        void AnnotationMouseUp(object sender, OxyMouseEventArgs e)
        {
            // Releasing over any of the five annotations ends the drag of both ends.
            _LeftActive = false;
            _RightActive = false;
            Refresh();
        }

        bool _LeftActive = false;
        bool _RightActive = false;

        public DataInterpolator.Model.InterpPair InterpolationPair
        {
            get { return _InterpolationPair; }
            private set { _InterpolationPair = value; }
        }
        DataInterpolator.Model.InterpPair _InterpolationPair = new Model.InterpPair();

        public void SetValues(double left, double right)
        {
            _InterpolationPair.Left = left;
            _InterpolationPair.Right = right;
        }

        void Refresh()
        {
            _LeftAnnotation.Y = _InterpolationPair.Left;

            // The left end sits at X 0.5 on the middle axis. The right end sits at
            // InterpolationLevels + 0.5, so with 4 levels it is at 4.5.
            _LeftPoint.X = 0.5;
            _LeftPoint.Y = _InterpolationPair.Left;

            double dx = Settings.Default.InterpolationLevels + 0.5;
            _MiddleAnnotation.StartPoint = new DataPoint(0.50, _InterpolationPair.Left);
            _MiddleAnnotation.EndPoint = new DataPoint(dx, _InterpolationPair.Right);

            _RightPoint.X = dx;
            _RightPoint.Y = _InterpolationPair.Right;

            _RightAnnotation.Y = _InterpolationPair.Right;

            // The segment is reset to blue here, then either active end below turns it red.
            _MiddleAnnotation.Color = OxyPlot.OxyColors.Blue;

            if (_LeftActive)
            {
                // An active end shows its value as line text in red, and an inactive end clears
                // the text and returns to blue.
                _LeftAnnotation.Text = _InterpolationPair.Left.ToString();
                _LeftAnnotation.Color = OxyPlot.OxyColors.Red;
                _LeftPoint.Fill = OxyPlot.OxyColors.Red;

                _MiddleAnnotation.Color = OxyPlot.OxyColors.Red;
            }
            else
            {
                _LeftAnnotation.Text = "";
                _LeftAnnotation.Color = OxyPlot.OxyColors.Blue;
                _LeftPoint.Fill = OxyPlot.OxyColors.Blue;
            }

            if (_RightActive)
            {
                _RightAnnotation.Text = _InterpolationPair.Right.ToString();
                _RightAnnotation.Color = OxyPlot.OxyColors.Red;
                _RightPoint.Fill = OxyPlot.OxyColors.Red;

                _MiddleAnnotation.Color = OxyPlot.OxyColors.Red;
            }
            else
            {
                _RightAnnotation.Text = "";
                _RightAnnotation.Color = OxyPlot.OxyColors.Blue;
                _RightPoint.Fill = OxyPlot.OxyColors.Blue;
            }

            _PlotViewModel.InvalidatePlot(true);
        }
        /// <summary>
        /// This stays undefined until the first left press sets it.
        /// </summary>
        DataPoint _LastPoint = DataPoint.Undefined;

        PointAnnotation _LeftPoint = new PointAnnotation();
        LineAnnotation _LeftAnnotation = new LineAnnotation();
        ArrowAnnotation _MiddleAnnotation = new ArrowAnnotation();
        LineAnnotation _RightAnnotation = new LineAnnotation();
        PointAnnotation _RightPoint = new PointAnnotation();

        public event Action DoubleRightClick;

        /// <summary>
        /// The five annotations are taken off the plot model given to the constructor.
        /// </summary>
        public void RemoveFromPlot()
        {
            _PlotViewModel.Annotations.Remove(_LeftPoint);
            _PlotViewModel.Annotations.Remove(_LeftAnnotation);
            _PlotViewModel.Annotations.Remove(_MiddleAnnotation);
            _PlotViewModel.Annotations.Remove(_RightAnnotation);
            _PlotViewModel.Annotations.Remove(_RightPoint);
        }
    }
}
