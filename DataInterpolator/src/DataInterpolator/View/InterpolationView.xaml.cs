/*
 * Code-behind for the interpolation view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace DataInterpolator.View
{
    public partial class InterpolationView : UserControl
    {
        public InterpolationView()
        {
            InitializeComponent();
        }
    }
}
