/*
 * Window_Closing passes the closing arguments to ClosingCommand, which may cancel. App.IsExiting
 * is set only if the window really closes. Exit_Click goes through the same path.
 */
using System.ComponentModel;
using System.Windows;
using DataInterpolator.ViewModel;

namespace DataInterpolator
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            ((MainViewModel)DataContext).ClosingCommand.Execute(e);
            App.IsExiting = !e.Cancel;
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
