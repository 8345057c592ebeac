/*
 * Lets the user place, drag and remove interpolation handles on a plot, each pairing a Left index
 * with a Right index. The handles are kept in an ordered linked list whose Left values and Right
 * values never decrease from one handle to the next. A double left click inside the middle axis
 * inserts a handle in order, dragging moves one or both ends within its neighbours and the bounds,
 * and a double right click removes it. After each change RefreshInterpVM re-clamps the whole list
 * and redraws. Undo and redo, triggered by menu messages, save the list as XML snapshots and
 * rebuild the handles from them.
 */
namespace DataInterpolator.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Input;
    using System.Xml;
    using Common.Utility;
    using DataInterpolator.Model;
    using DataInterpolator.ViewModel.Messages;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;
    using OxyPlot;
    using OxyPlot.Axes;

    public class InterpHandlesViewModel
    {
        #region Fields

        /// <summary>
        /// True while FullRefresh rebuilds the handle views. Add and RefreshInterpVM check it to
        /// skip per-handle redraws and undo snapshots during the rebuild.
        /// </summary>
        private bool _IsRefreshing;
        /// <summary>
        /// Counts steps back from index 0 of _UndoStack. Undo raises it and Redo lowers it; 0 means
        /// there is nothing left to redo.
        /// </summary>
        private int _UndoPosition;
        /// <summary>
        /// XML snapshots of the handle list, written by UpdateUndoList and read back by
        /// LoadUndoPosition.
        /// </summary>
        private CircularBuffer<string> _UndoStack = new CircularBuffer<string>(100);
        /// <summary>
        /// The model list, kept in ascending order; the clamping in RefreshInterpVM and
        /// PairVM_ValueChanged relies on this node order.
        /// </summary>
        private LinkedList<InterpPair> _InterpPairs = new LinkedList<InterpPair>();
        /// <summary>
        /// One plotted view per pair; FullRefresh rebuilds it from _InterpPairs.
        /// </summary>
        private List<InterpPairVMO> _InterpPairsVM = new List<InterpPairVMO>();
        /// <summary>
        /// The middle axis, which turns a click's horizontal position into a fraction between its
        /// ends.
        /// </summary>
        private LinearAxis _TopMiddle;
        
        #endregion
        #region Constructor

        public InterpHandlesViewModel(PlotModel plotModel)
        {
            // Index limits default to 0 through 100 on both sides until a caller sets other
            // bounds.
            LeftBounds = new Tuple<int, int>(0, 100);
            RightBounds = new Tuple<int, int>(0, 100);

            PlotViewModel = plotModel;
            foreach (var axis in PlotViewModel.Axes)
            {
                if (axis.Key == InterpolationViewModel.__MiddleKey)
                {
                    _TopMiddle = axis as LinearAxis;
                    break;
                }
            }

            PlotViewModel.MouseDown += (s, e) =>
                                           {
                                               if (e.ChangedButton == OxyMouseButton.Left &&
                                                   e.ClickCount > 1)
                                               {
                                                   // The fraction of the way across the middle axis.
                                                   // For an axis from 0 to 10, a click at 2.5 gives
                                                   // 0.25. Clicks on or beyond either end of the axis
                                                   // are ignored.
                                                   var xp = (_TopMiddle.InverseTransform(e.Position.X) - _TopMiddle.Minimum)/(_TopMiddle.Maximum - _TopMiddle.Minimum);
                                                   if (xp <= 0 || xp >= 1)
                                                       return;

                                                   var dy = PlotViewModel.DefaultYAxis.InverseTransform(e.Position.Y);
                                                   // The vertical plot value becomes an index. With
                                                   // XOffset 1000 and XScale 0.5, a value of 1010.2
                                                   // gives (1010.2 - 1000) / 0.5 = 20.4, which rounds
                                                   // to 20.
                                                   var idx = ConvertToIdx(dy);

                                                   var pair = new InterpPair();
                                                   pair.Left = idx;
                                                   pair.Right = idx;
                                                   
                                                   if (_InterpPairs.Count == 0)
                                                   {
                                                       _InterpPairs.AddLast(pair);
                                                   }
                                                   else
                                                   {
                                                       // Finds the first pair whose line, evaluated at the
                                                       // click fraction, lies beyond the clicked index.
                                                       // Example: a pair with Left 10 and Right 30 at
                                                       // fraction 0.25 gives 10 * 0.75 + 30 * 0.25 = 15, so
                                                       // a click at index 12 stops here.
                                                       var curNode = _InterpPairs.First;
                                                       for (; curNode != null; curNode = curNode.Next)
                                                       {
                                                           if (curNode.Value .Left * (1 - xp) + curNode.Value.Right * xp > idx)
                                                               break;
                                                       }

                                                       if (curNode != null)
                                                       {
                                                           // Because the new pair goes before that one, both of
                                                           // its ends are capped by it to keep the order; in
                                                           // the example it becomes Left 10, Right 12.
                                                           pair.Left = Math.Min(curNode.Value.Left, idx);
                                                           pair.Right = Math.Min(curNode.Value.Right, idx);
                                                           _InterpPairs.AddBefore(curNode, pair);
                                                       }
                                                       else
                                                       {
                                                           // No pair lies beyond the click, so the new pair
                                                           // goes last and is raised to at least the current
                                                           // last pair's ends.
                                                           pair.Left = Math.Max(_InterpPairs.Last.Value.Left, idx);
                                                           pair.Right = Math.Max(_InterpPairs.Last.Value.Right, idx);
                                                           _InterpPairs.AddLast(pair);
                                                       }
                                                   }

                                                   // Add creates the view, clamps and redraws, and
                                                   // records an undo snapshot.
                                                   Add(pair);
                                               }
                                           };

            Messenger.Default.Register<MenuCommandMessage>(this, OnMenuCommand);
        }

        private void OnMenuCommand(MenuCommandMessage command)
        {
            // Menu command types other than Undo and Redo are ignored here.
            if (command.CommandType == MenuCommandTypes.Undo)
            {
                Undo();
            }
            else if (command.CommandType == MenuCommandTypes.Redo  )
            {
                Redo();
            }
        }

        #endregion
        #region Public Properties

        public PlotModel PlotViewModel { get; private set; }

        public double XOffset { get; set; }
        public double XScale { get; set; }
        public Tuple<int, int> LeftBounds { get; set; }
        public Tuple<int, int> RightBounds { get; set; }

        #endregion
        #region Public Methods

        public void Add(InterpPair interpPair)
        {
            // Wraps the pair in a plotted view and wires its events. The pair must already be in
            // _InterpPairs because PairVM_ValueChanged looks up its node there; both the mouse
            // handler and FullRefresh add it first.
            var pairVM = new InterpPairVMO(PlotViewModel, interpPair);
            pairVM.DoubleRightClick += () =>
                                           {
                                               // A double right click removes the handle. Its
                                               // events are detached first, and the Contains check
                                               // stops a repeated click from removing it twice. The
                                               // list is then re-clamped, fully redrawn and
                                               // snapshotted.
                                               pairVM.ValueChanged -= PairVM_ValueChanged;
                                               pairVM.StateChanged -= PairVM_StateChanged;

                                               if (_InterpPairsVM.Contains(pairVM))
                                               {
                                                   pairVM.RemoveFromPlot();
                                                   _InterpPairsVM.Remove(pairVM);
                                                   _InterpPairs.Remove(pairVM.Pair);
                                               }

                                               RefreshInterpVM(null);
                                               UpdateUndoList();
                                           };

            pairVM.ValueChanged += PairVM_ValueChanged;
            pairVM.StateChanged += PairVM_StateChanged;
            _InterpPairsVM.Add(pairVM);
            RefreshInterpVM(pairVM);

            // During FullRefresh no snapshot is taken per pair, so a rebuilt or restored list does
            // not become a new undo step.
            if (!_IsRefreshing)
            {
                UpdateUndoList();
            }
        }

        /// <summary>
        /// Snapshots are taken only when the state returns to None, not on each value change, so
        /// all value changes made between state changes share one undo step.
        /// </summary>
        private void PairVM_StateChanged(InterpPairVMO vm, InterpPairVMO.ActiveStates previousState)
        {
            if (vm.State == InterpPairVMO.ActiveStates.None)
            {
                UpdateUndoList();
            }
            RefreshInterpVM(vm);
        }

        private void PairVM_ValueChanged(InterpPairVMO vm, double dy)
        {
            // dy is converted to whole index steps: with XScale 0.5, a dy of 2.6 gives 5.2, which
            // rounds to 5.
            var offset = (int)Math.Round(dy / XScale);
            var idxLeft = vm.Pair.Left;
            var idxRight = vm.Pair.Right;

            // State is a flag set, so a state that holds both Left and Right moves both ends by
            // the same offset.
            if ((vm.State & InterpPairVMO.ActiveStates.Left) > 0)
            {
                idxLeft = idxLeft + offset;
            }
            if ((vm.State & InterpPairVMO.ActiveStates.Right) > 0)
            {
                idxRight = idxRight + offset;
            }

            // The moved ends are clamped between the neighbouring pairs' ends and then to the
            // bounds, so a drag cannot pass another handle or leave the index range.
            var curNode = _InterpPairs.Find(vm.Pair);
            if (curNode.Previous != null)
            {
                idxLeft = Math.Max( idxLeft, curNode.Previous.Value.Left);
                idxRight = Math.Max(idxRight, curNode.Previous.Value.Right);
            }

            if (curNode.Next != null)
            {
                idxLeft = Math.Min(idxLeft, curNode.Next.Value.Left);
                idxRight = Math.Min(idxRight, curNode.Next.Value.Right);
            }

            vm.Pair.Left = Math.Min(Math.Max(LeftBounds.Item1, idxLeft), LeftBounds.Item2);
            vm.Pair.Right = Math.Min(Math.Max(RightBounds.Item1, idxRight), RightBounds.Item2);
            RefreshInterpVM(vm);
        }
        
        public void Remove()
        {}

        /// <summary>
        /// Removes all pairs and their views, then records the empty list as an undo step unless
        /// the call happens during a refresh.
        /// </summary>
        public void Clear()
        {
            _InterpPairs.Clear();
            FullRefresh();

            if (!_IsRefreshing)
            {
                UpdateUndoList();
            }
        }

        public void Undo()
        {
            // Undo moves one entry further from index 0 and stops at the last stored entry; with 3
            // snapshots and position 2, nothing happens.
            if (_UndoPosition + 1 >= _UndoStack.Count )
                return;
            LoadUndoPosition(++_UndoPosition);
        }
        
        public void Redo()
        {
            // Redo moves back toward index 0 and stops there.
            if (_UndoPosition == 0)
                return;
            LoadUndoPosition(--_UndoPosition);
        }

        #endregion
        #region Private Methods

        private int ConvertToIdx(double xVal)
        {
            // Maps a plot value to the nearest index; ConvertFromIdx performs the inverse mapping
            // without rounding.
            xVal -= XOffset;
            xVal /= XScale;
            return (int)Math.Round(xVal);
        }

        private double ConvertFromIdx(int xIdx)
        {
            return xIdx*XScale + XOffset;
        }

        private void LoadUndoPosition(int position)
        {
            if (position >= _UndoStack.Count)
                return;

            // Restoring replaces the linked list with new pairs read from XML, so the existing
            // views are discarded and rebuilt. FullRefresh takes no snapshot, so loading an entry
            // leaves the history unchanged.
            var serial = new System.Xml.Serialization.XmlSerializer(typeof(List<InterpPair>));
            using (TextReader reader = new StringReader(_UndoStack[position]))
            {
                var pairs = (List<InterpPair>)serial.Deserialize(reader);
                _InterpPairs = new LinkedList<InterpPair>(pairs);
                FullRefresh();
            }
        }

        private void UpdateUndoList()
        {
            var serial = new System.Xml.Serialization.XmlSerializer(typeof (List<InterpPair>));
            using (var writer = new StringWriter())
            {
                // GetInterpList copies the list, so the snapshot records the pairs as they are at
                // this moment.
                serial.Serialize(writer,  GetInterpList());
                var curState = writer.ToString();

                // Positions already undone are dropped from index 0 before the new state is
                // stored. After two undos, an edit discards two entries and resets the position to
                // 0, so those states can no longer be redone.
                while (_UndoPosition > 0)
                {
                    if (_UndoStack.Count == 0)
                    {
                        _UndoPosition = 0;
                        break;
                    }
                    _UndoStack.RemoveAt(0);
                    _UndoPosition--;
                }

                _UndoStack.Enqueue( curState );
            }
        }

        #endregion
        #region Public Methods

        public void FullRefresh()
        {
            // The flag suppresses per-pair clamping, redraws and snapshots while every view is
            // recreated. A single RefreshInterpVM(null) at the end then clamps and redraws them
            // all together.
            _IsRefreshing = true;

            foreach (var pairVM in _InterpPairsVM)
                pairVM.RemoveFromPlot();
            _InterpPairsVM.Clear();
            foreach (var pair in _InterpPairs)
                Add(pair);

            _IsRefreshing = false;

            RefreshInterpVM(null);
        }

        public List<InterpPair> GetInterpList()
        {
            // Returns a new list that holds the same pair objects, so changing an element changes
            // the handle it belongs to.
            return new List<InterpPair>(_InterpPairs);
        }

        #endregion
        #region Private

        /// <summary>
        /// Enforces the ordering rule across the whole list, then redraws. The forward pass raises
        /// each end to at least the previous pair's end, and the first pair to at least the lower
        /// bound. The backward pass lowers each end to at most the next pair's end, and the last
        /// pair to at most the upper bound. Example with bounds 0 to 6 and Left values 5, 3, 8: the
        /// forward pass gives 5, 5, 8 and the backward pass gives 5, 5, 6.
        /// </summary>
        private void RefreshInterpVM(InterpPairVMO interpVM)
        {
            if (_IsRefreshing)
                return;

            var curNode = _InterpPairs.First;
            while (curNode != null)
            {
                if (curNode.Previous != null)
                {
                    curNode.Value.Left = Math.Max(curNode.Previous.Value.Left, curNode.Value.Left);
                    curNode.Value.Right = Math.Max(curNode.Previous.Value.Right, curNode.Value.Right);
                }
                else
                {
                    curNode.Value.Left = Math.Max(LeftBounds.Item1, curNode.Value.Left);
                    curNode.Value.Right = Math.Max(RightBounds.Item1, curNode.Value.Right);
                }

                curNode = curNode.Next;
            }

            curNode = _InterpPairs.Last;
            while (curNode != null)
            {
                if (curNode.Next != null)
                {
                    curNode.Value.Left = Math.Min(curNode.Next.Value.Left, curNode.Value.Left);
                    curNode.Value.Right = Math.Min(curNode.Next.Value.Right, curNode.Value.Right);
                }
                else
                {
                    curNode.Value.Left = Math.Min(LeftBounds.Item2, curNode.Value.Left);
                    curNode.Value.Right = Math.Min(RightBounds.Item2, curNode.Value.Right);
                }

                curNode = curNode.Previous;
            }

            var updateList = new List<InterpPairVMO>();
            // A null argument redraws every handle; otherwise only the given handle is redrawn.
            if (interpVM == null)
            {
                updateList.AddRange(_InterpPairsVM);
            }
            else
            {
                updateList.Add( interpVM );
            }

            foreach (var item in updateList)
            {
                    item.Refresh(XOffset, XScale);
            }

            // Passing true makes OxyPlot update its series data as well as repaint.
            PlotViewModel.InvalidatePlot(true);
        }

        #endregion
    }
}
