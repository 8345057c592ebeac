/*
 * Draws one interpolation pair as five OxyPlot annotations spread over three x axes and lets the
 * user drag either end, or both, with the left mouse button. The constructor adds the annotations
 * to the plot and wires every one of them to the same three mouse handlers. Mouse down picks the
 * active ends in State, mouse move reports vertical drag as a delta through ValueChanged, and
 * mouse up clears State. Refresh repositions and recolours the annotations from Pair and sets
 * _PrevVertVal, which nothing else resets, so each delta is measured from the last Refresh.
 */
using System;
using DataInterpolator.Model;
using OxyPlot;
using OxyPlot.Annotations;
using DataInterpolator.Properties;
using GalaSoft.MvvmLight;

namespace DataInterpolator.ViewModel
{
  public class InterpPairVMO
  {
    /// <summary>
    /// Flags, so Left | Right (value 3) marks both ends being dragged together.
    /// </summary>
    [Flags]
    public enum ActiveStates
    {
      None = 0,
      Left = 1,
      Right = 2
    }

    #region Private Fields

    /// <summary>
    /// Plot y value that the next mouse move's delta is taken against.
    /// </summary>
    private double _PrevVertVal;
    /// <summary>
    /// Fraction of the middle axis span where the pointer last moved, 0 at __MiddleAxisMinPad;
    /// Refresh uses it to place the reference point along the segment when both ends are active.
    /// </summary>
    private double _PrevHorizVal;
    private PlotModel _PlotViewModel;
    private ActiveStates _State;
    private PointAnnotation _LeftPoint = new PointAnnotation();
    private LineAnnotation _LeftAnnotation = new LineAnnotation();
    private ArrowAnnotation _MiddleAnnotation = new ArrowAnnotation();
    private LineAnnotation _RightAnnotation = new LineAnnotation();
    private PointAnnotation _RightPoint = new PointAnnotation();

    #endregion

    #region Construction

    public InterpPairVMO(PlotModel plotViewModel, InterpPair interpPair)
    {
      _PlotViewModel = plotViewModel;
      Pair = interpPair;

      // The horizontal lines sit on the left and right axes; the points and the connecting arrow
      // sit on the middle axis.
      _LeftAnnotation.XAxisKey = InterpolationViewModel.__LeftKey;
      _LeftAnnotation.Type = LineAnnotationType.Horizontal;
      _LeftAnnotation.TextHorizontalAlignment = HorizontalAlignment.Left;
      _LeftAnnotation.TextPadding = .1;
      _LeftAnnotation.FontSize = 16;
      _LeftAnnotation.FontWeight = 1.5;

      _LeftPoint.XAxisKey = InterpolationViewModel.__MiddleKey;
      _LeftPoint.Shape = MarkerType.Square;
      _LeftPoint.Size = 5;
      _MiddleAnnotation.XAxisKey = InterpolationViewModel.__MiddleKey;
      // Zero head length and width draw the arrow as a plain segment.
      _MiddleAnnotation.HeadLength = 0;
      _MiddleAnnotation.HeadWidth = 0;
      _RightPoint.XAxisKey = InterpolationViewModel.__MiddleKey;
      _RightPoint.Shape = MarkerType.Square;
      _RightPoint.Size = 5;

      _RightAnnotation.XAxisKey = InterpolationViewModel.__RightKey;
      _RightAnnotation.Type = LineAnnotationType.Horizontal;
      _RightAnnotation.TextHorizontalAlignment = HorizontalAlignment.Center;
      _RightAnnotation.TextLinePosition = .5;
      _RightAnnotation.TextPadding = .1;
      _RightAnnotation.FontSize = 16;
      _RightAnnotation.FontWeight = 1.5;

      // RemoveFromPlot takes these same five annotations out again.
      plotViewModel.Annotations.Add(_LeftAnnotation);
      plotViewModel.Annotations.Add(_LeftPoint);
      plotViewModel.Annotations.Add(_MiddleAnnotation);
      plotViewModel.Annotations.Add(_RightPoint);
      plotViewModel.Annotations.Add(_RightAnnotation);

      // Each handler is shared by all five annotations and tells them apart by sender.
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
    }

    public InterpPair Pair { get; set; }

    #endregion

    #region Mouse Events

    public event Action<InterpPairVMO, double> ValueChanged;
    public event Action<InterpPairVMO, ActiveStates> StateChanged;
    public event Action DoubleRightClick;

    /// <summary>
    /// Raises StateChanged with the previous state, only when the value actually changes.
    /// </summary>
    public ActiveStates State
    {
      get { return _State; }
      set
      {
        if(_State == value)
          return;

        var prevValue = _State;
        _State = value;
        if(StateChanged != null)
          StateChanged(this, prevValue);
      }
    }

    private void AnnotationMouseDown(object sender, OxyMouseDownEventArgs e)
    {
      // A right double click is reported and consumed; any other non-left button is ignored
      // without marking the event handled.
      if(e.ChangedButton == OxyMouseButton.Right && e.ClickCount == 2)
      {
        if(DoubleRightClick != null)
          DoubleRightClick();
        e.Handled = true;
        return;
      }
      else if(e.ChangedButton != OxyMouseButton.Left)
        return;

      // On the middle segment, hit index 1 selects only Left and index 2 only Right; any other
      // index, e.g. 0, selects Left | Right.
      if(sender == _LeftAnnotation || sender == _LeftPoint)
        State = ActiveStates.Left;
      else if(sender == _MiddleAnnotation)
        State = ((e.HitTestResult.Index == 2) ? ActiveStates.None : ActiveStates.Left) |
                (e.HitTestResult.Index == 1 ? ActiveStates.None : ActiveStates.Right);
      else if(sender == _RightAnnotation || sender == _RightPoint)
        State = ActiveStates.Right;

      e.Handled = true;
    }

    private void AnnotationMouseMove(object sender, OxyMouseEventArgs e)
    {
      if(State == ActiveStates.None)
        return;

      // Converts the screen position into this annotation's data coordinates so Y compares
      // directly with _PrevVertVal.
      var plotData = ((Annotation)sender).InverseTransform(e.Position);
      var deltaVal = plotData.Y - _PrevVertVal;
      // Zero vertical movement raises nothing and leaves _PrevHorizVal unchanged.
      if(Math.Abs(deltaVal) > 0)
      {
        // Stored before ValueChanged fires, so a Refresh run by a listener already sees the new
        // fraction.
        _PrevHorizVal = (plotData.X - InterpolationViewModel.__MiddleAxisMinPad)/
                        (Settings.Default.InterpolationLevels + InterpolationViewModel.__MiddleAxisMaxPad - InterpolationViewModel.__MiddleAxisMinPad);

        if(ValueChanged != null)
          ValueChanged(this, deltaVal);
      }

      e.Handled = true;
    }

    /// <summary>
    /// A release of any button ends the drag.
    /// </summary>
    private void AnnotationMouseUp(object sender, OxyMouseEventArgs e)
    {
      State = ActiveStates.None;
    }

    #endregion

    public void Refresh(double xOffset, double xScale)
    {
      // Both ends use the same scale and offset, e.g. Left 2 with scale 3 and offset 1 gives y 7.
      var leftYVal = Pair.Left*xScale + xOffset;
      var rightYVal = Pair.Right*xScale + xOffset;
      _LeftAnnotation.Y = leftYVal;
      _LeftPoint.X = .5;
      _LeftPoint.Y = leftYVal;

      // The middle segment runs from x 0.5 to InterpolationLevels + 0.5, so with 10 levels it ends
      // at 10.5.
      double middleXRight = Settings.Default.InterpolationLevels + .5;
      _MiddleAnnotation.StartPoint = new DataPoint(.5, leftYVal);
      _MiddleAnnotation.EndPoint = new DataPoint(middleXRight, rightYVal);
      _RightPoint.X = middleXRight;
      _RightPoint.Y = rightYVal;
      _RightAnnotation.Y = rightYVal;

      // Blue by default; either active end turns the segment red and shows its own y value as
      // text.
      _MiddleAnnotation.Color = OxyColors.Blue;
      if((State & ActiveStates.Left) > 0)
      {
        _LeftAnnotation.Text = leftYVal.ToString();
        _LeftAnnotation.Color = OxyColors.Red;
        _LeftPoint.Fill = OxyColors.Red;
        _MiddleAnnotation.Color = OxyColors.Red;
      }
      else
      {
        _LeftAnnotation.Text = "";
        _LeftAnnotation.Color = OxyColors.Blue;
        _LeftPoint.Fill = OxyColors.Blue;
      }
      if((State & ActiveStates.Right) > 0)
      {
        _RightAnnotation.Text = rightYVal.ToString();
        _RightAnnotation.Color = OxyColors.Red;
        _RightPoint.Fill = OxyColors.Red;
        _MiddleAnnotation.Color = OxyColors.Red;
      }
      else
      {
        _RightAnnotation.Text = "";
        _RightAnnotation.Color = OxyColors.Blue;
        _RightPoint.Fill = OxyColors.Blue;
      }

      // Reference for the next drag delta: the active end's y, or for both ends the point at
      // _PrevHorizVal along the segment, e.g. left 10, right 20, fraction 0.25 gives 12.5; with
      // nothing active it is 0.
      if(State == (ActiveStates.Left | ActiveStates.Right))
        _PrevVertVal = (rightYVal - leftYVal)*_PrevHorizVal + leftYVal;
      else if((State & ActiveStates.Left) > 0)
        _PrevVertVal = leftYVal;
      else if((State & ActiveStates.Right) > 0)
        _PrevVertVal = rightYVal;
      else
        _PrevVertVal = 0;
    }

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
