// Stand-in for GalaSoft.MvvmLight.ObservableObject and ViewModelBase (MvvmLight, not served by any
// registry here): property change notification and the design mode flag that the view models use.
using System.ComponentModel;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged; a null name means that every property changed.
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Unlike MvvmLight, design mode here relies on LicenseManager alone.
    /// </summary>
    public class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// True when the code runs inside a designer rather than the program.
        /// </summary>
        public static bool IsInDesignModeStatic => LicenseManager.UsageMode == LicenseUsageMode.Designtime;
    }
}
