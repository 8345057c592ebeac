/*
 * Builds the container once, in the static constructor. It points ServiceLocator at SimpleIoc,
 * reloads the settings when not in the designer, and registers the data service and each view
 * model. Each property resolves its view model from the container; SimpleIoc hands back the same
 * cached instance each time. Cleanup saves the settings, which persists whatever the view models
 * stored there, such as the stats column manager.
 */
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Properties;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

namespace AutoCorrelatorGUI.ViewModel
{
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            // This must run before any property below calls GetInstance.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // In the designer the settings are not reloaded, so design-time views use the default
            // values.
            if (!ViewModelBase.IsInDesignModeStatic)
                Settings.Default.Reload();

            // SimpleIoc injects this DataService into any registered constructor that takes an
            // IDataService.
            SimpleIoc.Default.Register<IDataService, DataService>();
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<InputFileViewModel>();
            SimpleIoc.Default.Register<OptionsViewModel>();
            SimpleIoc.Default.Register<WellListViewModel>();
            SimpleIoc.Default.Register<InputDisplayViewModel>();
            SimpleIoc.Default.Register<OutputDisplayViewModel>();
            SimpleIoc.Default.Register<PeakTroughDisplayViewModel>();
            // Registering does not construct anything. A view model is built, and its constructor
            // runs, the first time its property is read.
            SimpleIoc.Default.Register<StatsDisplayViewModel>();
            SimpleIoc.Default.Register<PlotDisplayViewModel>();
            SimpleIoc.Default.Register<FourierDisplayViewModel>();
            SimpleIoc.Default.Register<PowerDisplayViewModel>();
            SimpleIoc.Default.Register<WaveletDisplayViewModel>();
        }

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public InputFileViewModel InputFile => ServiceLocator.Current.GetInstance<InputFileViewModel>();

        public OptionsViewModel Options => ServiceLocator.Current.GetInstance<OptionsViewModel>();

        public WellListViewModel WellList => ServiceLocator.Current.GetInstance<WellListViewModel>();

        public InputDisplayViewModel InputDisplay => ServiceLocator.Current.GetInstance<InputDisplayViewModel>();

        public OutputDisplayViewModel OutputDisplay => ServiceLocator.Current.GetInstance<OutputDisplayViewModel>();

        public PeakTroughDisplayViewModel PeakTroughDisplay => ServiceLocator.Current.GetInstance<PeakTroughDisplayViewModel>();

        public StatsDisplayViewModel StatsDisplay => ServiceLocator.Current.GetInstance<StatsDisplayViewModel>();

        public PlotDisplayViewModel PlotDisplay => ServiceLocator.Current.GetInstance<PlotDisplayViewModel>();

        public FourierDisplayViewModel FourierDisplay => ServiceLocator.Current.GetInstance<FourierDisplayViewModel>();

        public PowerDisplayViewModel PowerDisplay => ServiceLocator.Current.GetInstance<PowerDisplayViewModel>();

        public WaveletDisplayViewModel WaveletDisplay => ServiceLocator.Current.GetInstance<WaveletDisplayViewModel>();

        /// <summary>
        /// Saves the settings, including the StatsColumnManager that StatsDisplayViewModel keeps in
        /// them.
        /// </summary>
        public static void Cleanup()
        {
            Settings.Default.Save();
        }
    }
}
