/*
 * Tests of the LAS text that ExportInterpInfo.GenerateLAS writes, and of the export view model,
 * which once opened by an ExportInterpolationMessage should show the same start, stop and step as
 * the LAS header for the first level.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataInterpolator.Model;
using DataInterpolator.ViewModel;
using DataInterpolator.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using Xunit;

namespace DataInterpolator.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Takes the header line for the mnemonic, then parses the text from the first double space
        /// after column 4 up to the colon, using the current culture.
        /// </summary>
        private static double Header(string las, string mnemonic)
        {
            var line = las.Split('\n').First(l => l.StartsWith(" " + mnemonic + "."));
            return double.Parse(line.Substring(line.IndexOf("  ", 4)).Split(':')[0], CultureInfo.CurrentCulture);
        }

        [Fact]
        public void LasFileHoldsTheLevelsDepthsAndValues()
        {
            // Worked: start 10 plus TrueOffset 1000 gives STRT 1010, and three values at step 0.5
            // end at 1010 + 2 × 0.5 = 1011; the NaN row is written as the LAS null -999.25.
            var data = new DataSet(10, 0.5, new[] { 80.0, double.NaN, 82.5 }) { TrueOffset = 1000 };
            var las = new ExportInterpInfo { WellTitle = "Mid", Company = "", Field = "", Location = "", API = "7", Country = "",
                County = "", State = "", ServiceCompany = "" }.GenerateLAS(1, data);

            Assert.Equal(1010, Header(las, "STRT"));
            Assert.Equal(1011, Header(las, "STOP"));
            Assert.Equal(0.5, Header(las, "STEP"));
            // Level 1 is written as "#2", so the well title carries the level one-based.
            Assert.Contains(" WELL.     Mid #2", las);
            var rows = las.Substring(las.IndexOf("~A")).Split('\n').Skip(1).Where(r => r.Trim().Length > 0)
                .Select(r => r.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)).ToList();
            Assert.Equal(new[] { "1010.5000", (-999.25).ToString("F4") }, rows[1]);
            Assert.Equal(3, rows.Count);
            // The last data row's depth matches STOP once formatted with four decimals.
            Assert.Equal(Header(las, "STOP").ToString("F4"), rows[2][0]);
        }

        [Fact]
        public void OpeningTheExportShowsTheFirstLevelsDepthsAsTheLasFileHasThem()
        {
            var service = TestLogs.TwoWellService();
            service.SetLeftWell("A");
            service.SetRightWell("B");
            var export = new ExportInterpolationViewModel(service);

            // Sending the message is what makes the view model read the levels; without it,
            // StartDepth and StopDepth would not be checked against live data.
            Messenger.Default.Send(new ExportInterpolationMessage());

            IList<DataSet> levels = null;
            service.GetInterpolatedValues((l, mid, r, lo, ro) => levels = mid);
            var las = new ExportInterpInfo { Company = "", WellTitle = "", Field = "", Location = "", API = "", Country = "",
                County = "", State = "", ServiceCompany = "" }.GenerateLAS(0, levels[0]);
            Assert.Equal(1000, export.StartDepth);
            Assert.Equal(Header(las, "STRT"), export.StartDepth);
            Assert.Equal(Header(las, "STOP"), export.StopDepth);
            Assert.Equal(5, export.Step);
        }
    }
}
