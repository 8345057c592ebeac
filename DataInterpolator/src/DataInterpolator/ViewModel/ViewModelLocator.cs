/*
 * Registers the data service and the view models with SimpleIoc once, in a static constructor, and
 * exposes them to XAML bindings through ServiceLocator.
 */
using DataInterpolator.Design;
using DataInterpolator.Model;
using DataInterpolator.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;

namespace DataInterpolator.ViewModel {
    public class ViewModelLocator {
        static ViewModelLocator() {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Design mode gets sample data. At run time, settings are reloaded from their stored
            // values before DataService is registered.
            if (ViewModelBase.IsInDesignModeStatic)
                SimpleIoc.Default.Register<IDataService, DesignDataService>();
            else {
                Settings.Default.Reload();
                SimpleIoc.Default.Register<IDataService, DataService>();
            }

            SimpleIoc.Default.Register<ExportInterpolationViewModel>();
            SimpleIoc.Default.Register<DatabaseViewModel>();
            SimpleIoc.Default.Register<InterpolationViewModel>();
            SimpleIoc.Default.Register<IsoPlotsViewModel>();
            SimpleIoc.Default.Register<WellListViewModel>();
            // These calls only register types. Each view model is created the first time its
            // property is read, and SimpleIoc returns that same instance afterwards.
            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public DatabaseViewModel Database => ServiceLocator.Current.GetInstance<DatabaseViewModel>();

        public InterpolationViewModel Interpolation => ServiceLocator.Current.GetInstance<InterpolationViewModel>();

        public IsoPlotsViewModel IsoPlots => ServiceLocator.Current.GetInstance<IsoPlotsViewModel>();

        public WellListViewModel WellList => ServiceLocator.Current.GetInstance<WellListViewModel>();

        public ExportInterpolationViewModel Export => ServiceLocator.Current.GetInstance<ExportInterpolationViewModel>();

        public static void Cleanup() {
            // Persists the settings written by the view models, such as the zero reference, window
            // and axis values.
            Settings.Default.Save();
        }
    }
}
