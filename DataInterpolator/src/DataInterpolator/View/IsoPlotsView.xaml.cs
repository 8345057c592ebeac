/*
 * Code-behind for the iso plots view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DataInterpolator.View
{
    public partial class IsoPlotsView : UserControl
    {
        public IsoPlotsView()
        {
            InitializeComponent();
        }
    }
}
