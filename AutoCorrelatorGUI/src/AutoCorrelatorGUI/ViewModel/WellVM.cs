/*
 * Wraps a model Well for binding. Title and the Input, Output, Analysis, Comparison and Transform
 * sections are forwarded read-only. Visible, Color and Focus are held here and raise change
 * notifications; they default to true, black and Normal. These property names are the paths
 * WellVMComparer walks, such as "Input.Data[1].Y".
 */
using System.Windows.Media;
using AutoCorrelatorGUI.Model;
using GalaSoft.MvvmLight;

namespace AutoCorrelatorGUI.ViewModel
{
    /// <summary>
    /// A well as the grids and plots show it.
    /// </summary>
    public class WellVM : ObservableObject
    {
        /// <summary>
        /// How prominently the well is drawn.
        /// </summary>
        public enum FocusLevels
        {
            /// <summary>
            /// This nested enum is separate from Common.ViewModel.FocusLevels, which has four
            /// different values.
            /// </summary>
            Low,
            Normal,
            High
        }

        /// <summary>
        /// The forwarding properties read this well on each call, but changes made to it raise no
        /// PropertyChanged here.
        /// </summary>
        private readonly Well _Well;

        public WellVM(Well well)
        {
            _Well = well;
        }

        public string Title => _Well.Title;

        /// <summary>
        /// Each constant must match its property's name, or listeners keyed on the string miss the
        /// change.
        /// </summary>
        public const string VisiblePropertyName = "Visible";
        private bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                // Assigning the current value again raises no PropertyChanged.
                if (_Visible == value)
                    return;

                _Visible = value;
                RaisePropertyChanged(VisiblePropertyName);
            }
        }

        public const string ColorPropertyName = "Color";
        private Color _Color = Colors.Black;
        public Color Color
        {
            get { return _Color; }
            set
            {
                if (_Color == value)
                    return;

                _Color = value;
                RaisePropertyChanged(ColorPropertyName);
            }
        }

        public const string FocusPropertyName = "Focus";
        private FocusLevels _Focus = FocusLevels.Normal;
        public FocusLevels Focus
        {
            get { return _Focus; }
            set
            {
                if (_Focus == value)
                    return;

                _Focus = value;
                RaisePropertyChanged(FocusPropertyName);
            }
        }

        public Well_Input Input => _Well.Input;

        public Well_Output Output => _Well.Output;

        public Well_Analysis Analysis => _Well.Analysis;

        public Well_Comparison Comparison => _Well.Comparison;

        public Well_Transform Transform => _Well.Transform;
    }
}
