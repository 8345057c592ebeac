/*
 * Holds four observable properties of a well: title, visibility, colour and focus level, each with
 * a backing field and a public name constant. Every setter returns early when the new value equals
 * the current one. Otherwise it stores the value first and then raises PropertyChanged with the
 * constant, so PropertyChanged is raised only on a real change and after the field is updated.
 */
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace Common.ViewModel
{
    /// <summary>
    /// The properties that every well view model shows.
    /// </summary>
    public class WellBase : ObservableObject
    {
        public const string TitlePropertyName = "Title";
        /// <summary>
        /// Protected, so a subclass can write the title directly without raising PropertyChanged.
        /// </summary>
        protected string _Title = "";
        public string Title
        {
            get { return _Title; }
            set
            {
                if (_Title == value)
                    return;

                _Title = value;
                RaisePropertyChanged(TitlePropertyName);
            }
        }

        public const string VisiblePropertyName = "Visible";
        private bool _Visible = true;
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                if (_Visible == value)
                    return;

                _Visible = value;
                RaisePropertyChanged(VisiblePropertyName);
            }
        }

        public const string ColorPropertyName = "Color";
        /// <summary>
        /// This is the WPF System.Windows.Media colour, not the OxyColor used in the palettes.
        /// </summary>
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
        /// <summary>
        /// New wells start as Focused rather than Unfocused.
        /// </summary>
        private FocusLevels _Focus = FocusLevels.Focused;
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
    }
}
