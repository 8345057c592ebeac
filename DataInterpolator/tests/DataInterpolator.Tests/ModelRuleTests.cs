using System.Collections.Generic;
using System.ComponentModel;
using DataInterpolator.Utility;
using DataInterpolator.ViewModel;
using Xunit;

namespace DataInterpolator.Tests
{
    public class ModelRuleTests
    {
        [Fact]
        public void RegressionLineFitsThePointsWithItsRSquared()
        {
            IsoPlotsViewModel.LinearRegression(new[] { 1.0, 2, 3, 4 }, new[] { 3.0, 5, 7, 9 }, 0, 4, out var r2, out var intercept, out var slope);
            Assert.Equal(new[] { 1.0, 1, 2 }, new[] { r2, intercept, slope });

            IsoPlotsViewModel.LinearRegression(new[] { 1.0, 2, 3 }, new[] { 1.0, 3, 2 }, 0, 3, out r2, out intercept, out slope);
            Assert.Equal(0.25, r2, 1e-9);
            Assert.Equal(0.5, slope, 1e-9);
        }

        [Fact]
        public void StatisticsOfTheIsoValues()
        {
            var stats = new IsoPlotStatsVMO.InternalStats();
            stats.Update(new List<double> { 4, 1, 4, 3 });
            Assert.Equal(3, stats.Mean);
            Assert.Equal(3.5, stats.Median);
            Assert.Equal(4, stats.Mode);
            Assert.Equal(2, stats.Variance);
            Assert.Equal(3, stats.Range);
            Assert.Equal(4, stats.Count);

            stats.Update(new List<double>());
            Assert.Equal(0, stats.Mean);
        }

        [Fact]
        public void WindowPlaceIsKeptAsText()
        {
            var converter = TypeDescriptor.GetConverter(typeof(WindowSizeSettings));
            var size = (WindowSizeSettings)converter.ConvertFromInvariantString("10.5,20,800,600");
            Assert.Equal(new[] { 10.5, 20, 800, 600 }, new[] { size.Left, size.Top, size.Width, size.Height });
            Assert.Equal("10.5,20,800,600", converter.ConvertToInvariantString(size));
        }
    }
}
