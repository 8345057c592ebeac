using System.ComponentModel;
using System.Configuration;
using DataInterpolator.Utility;
using GalaSoft.MvvmLight;

namespace DataInterpolator.Utility
{
    /// <summary>
    /// Application settings store this type as a string through the type converter named here, so
    /// that conversion has to carry all four values.
    /// </summary>
    [TypeConverter(typeof (WindowSizeSettingsConverter))]
    [SettingsSerializeAs(SettingsSerializeAs.String)]
    public class WindowSizeSettings : ObservableObject
    {
        /// <summary>
        /// These names must match the property names exactly, since listeners match PropertyChanged
        /// on the string.
        /// </summary>
        public const string LeftPropertyName = "Left";
        private double _Left;

        public const string TopPropertyName = "Top";
        private double _Top;

        public const string WidthPropertyName = "Width";
        private double _Width;

        public const string HeightPropertyName = "Height";
        private double _Height;

        /// <summary>
        /// Sets and gets the Left property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double Left
        {
            get { return _Left; }
            set
            {
                // An unchanged value returns early so no PropertyChanged is raised. Because NaN
                // never equals itself, assigning NaN always raises the event. Top, Width and
                // Height follow the same rule.
                if (_Left == value)
                {
                    return;
                }

                _Left = value;
                // The field is assigned before the event, so handlers read the new value.
                RaisePropertyChanged(LeftPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the Top property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double Top
        {
            get { return _Top; }
            set
            {
                if (_Top == value)
                {
                    return;
                }

                _Top = value;
                RaisePropertyChanged(TopPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the Width property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set
            {
                if (_Width == value)
                {
                    return;
                }

                _Width = value;
                RaisePropertyChanged(WidthPropertyName);
            }
        }

        /// <summary>
        /// Sets and gets the Height property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public double Height
        {
            get { return _Height; }
            set
            {
                if (_Height == value)
                {
                    return;
                }

                _Height = value;
                RaisePropertyChanged(HeightPropertyName);
            }
        }
    }
}
