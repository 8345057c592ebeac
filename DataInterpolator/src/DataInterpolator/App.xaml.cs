using System.Windows;
using DataInterpolator.ViewModel;

namespace DataInterpolator
{
    public partial class App : Application
    {
        /// <summary>
        /// True once the main window closes, taking the other windows with it.
        /// </summary>
        public static bool IsExiting { get; set; }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
    }
}
