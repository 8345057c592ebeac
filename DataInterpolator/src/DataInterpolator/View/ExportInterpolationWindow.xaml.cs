/*
 * Code-behind for the export window; it only loads its XAML layout.
 */
using System.Windows;

namespace DataInterpolator.View
{
    public partial class ExportInterpolationWindow : Window
    {
        public ExportInterpolationWindow()
        {
            InitializeComponent();
        }
    }
}
