/*
 * Runs ViewModelLocator.Cleanup from the application's Exit event handler as the application shuts
 * down.
 */
using System.Windows;
using AutoCorrelatorGUI.ViewModel;

namespace AutoCorrelatorGUI
{
    public partial class App : Application
    {
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ViewModelLocator.Cleanup();
        }
    }
}
