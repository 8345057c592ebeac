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
            App.IsExiting = true;
            ((MainViewModel)DataContext).ClosingCommand.Execute(e);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
