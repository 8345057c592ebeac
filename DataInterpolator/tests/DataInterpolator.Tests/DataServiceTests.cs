/*
 * xUnit tests that drive DataService through its public calls, using log and tops files written by
 * the TestLogs helpers. They check the resulting wells, status messages, unsaved-changes flag and
 * update events. Each test builds its own service. Two helpers capture what the service reports
 * through callbacks and events. Because Messages subscribes at the moment it is called, each test
 * calls it just before the step whose messages it checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataInterpolator.Model;
using Xunit;

namespace DataInterpolator.Tests
{
    public class DataServiceTests
    {
        /// <summary>
        /// The list arrives only through the callback, so this returns whatever the callback had
        /// set by the time GetWellData returned, or null if it had not run.
        /// </summary>
        private static IList<Well> Wells(DataService service)
        {
            IList<Well> wells = null;
            service.GetWellData(w => wells = w);
            return wells;
        }

        /// <summary>
        /// Only messages raised after this call are collected; earlier ones, such as those from
        /// building the service, are not seen.
        /// </summary>
        private static List<string> Messages(DataService service)
        {
            var messages = new List<string>();
            service.StatusMessage += messages.Add;
            return messages;
        }

        [Fact]
        public void ImportJoinsEachLogWithItsTopsAndReportsABadFile()
        {
            var service = new DataService();
            var messages = Messages(service);
            var bad = Path.Combine(TestLogs.Folder, "bad.log");
            File.WriteAllText(bad, "not a log file");

            // The file order mixes a log before its tops, an unreadable file, a log with no tops,
            // and tops before their log; the expected titles A and TopsFirst show that a log
            // without tops yields no well and that pairing does not depend on file order.
            service.ImportLogFiles(new[]
            {
                TestLogs.WriteLog("A", 0), bad, TestLogs.WriteTops("A", TestLogs.Top("TopA", 1050, 0.11)),
                TestLogs.WriteLog("NoTops", 0), TestLogs.WriteTops("TopsFirst", TestLogs.Top("TopA", 1050, 0.11)), TestLogs.WriteLog("TopsFirst", 0)
            });

            Assert.Equal(new[] { "A", "TopsFirst" }, Wells(service).Select(w => w.Title).OrderBy(t => t));
            Assert.Equal(2, Wells(service).Single(w => w.Title == "TopsFirst").SampleRate);
            var well = Wells(service).Single(w => w.Title == "A");
            Assert.Equal(TestLogs.Rows, well.LogData.Count);
            Assert.Equal("TopA", well.Tops.Formations.Single().Name);
            Assert.Contains(messages, m => m.Contains("bad.log"));
            Assert.True(service.UnsavedChanges());

            var noVelocity = TestLogs.WriteLog("NoVelocity", 0);
            // Swaps the text 10000 in the written log for the LAS null value -9999.25; the import
            // then reports, as its last message, that it finds no first velocity value.
            File.WriteAllText(noVelocity, File.ReadAllText(noVelocity).Replace("          10000", "       -9999.25"));
            service.ImportLogFiles(new[] { noVelocity, TestLogs.WriteTops("NoVelocity", TestLogs.Top("TopA", 1050, 0.11)) });
            Assert.Contains("Unable to find first velocity value for well: NoVelocity", messages.Last());
        }

        [Fact]
        public void LogFileReadsColumnsAndNullValuesAndRejectsALogWithoutTime()
        {
            // Row 1 at depth 1005 and SampleRate 2 come from the generated file; row 0 has no
            // RhoB1 value and reads as NaN.
            var log = new LogFile(TestLogs.WriteLog("Columns", 0));
            log.ParseFile();
            Assert.Equal(50, log.Well.KB);
            Assert.Equal(2, log.Well.SampleRate);
            Assert.Equal(1005, log.Well.LogData[1].Depth);
            Assert.Equal(TestLogs.DT(1), log.Well.LogData[1].DT1, 1e-6);
            Assert.True(double.IsNaN(log.Well.LogData[0].RhoB1));

            var noTime = TestLogs.WriteLog("NoTime", 0);
            // Renaming the TIME header makes ParseFile throw; Assert.Throws matches the exact type
            // Exception, not a subclass.
            File.WriteAllText(noTime, File.ReadAllText(noTime).Replace("TIME      ", "CLOCK     "));
            Assert.Throws<Exception>(() => new LogFile(noTime).ParseFile());
        }

        [Fact]
        public void DatabaseSavedAndLoadedKeepsItsWells()
        {
            var service = TestLogs.TwoWellService();
            var database = new WellDatabase { WellList = Wells(service).ToArray() };
            var file = Path.Combine(TestLogs.Folder, "wells.xml");
            database.Save(file);
            Assert.Equal(file, database.Filename);

            var loaded = new DataService();
            Assert.True(loaded.LoadDatabaseFile(file));
            // A freshly loaded database counts as saved.
            Assert.False(loaded.UnsavedChanges());
            var well = Wells(loaded).Single(w => w.Title == "B");
            // Well B's DT1 sits 20 above A's at every row, and that offset, the NaN RhoB1 and the
            // BotB top at 1160 all survive the save and load.
            Assert.Equal(TestLogs.DT(7) + 20, well.LogData[7].DT1, 1e-6);
            Assert.True(double.IsNaN(well.LogData[0].RhoB1));
            Assert.Equal(1160, well.Tops["BotB"].Depth);

            var messages = Messages(loaded);
            // A missing file returns false and raises exactly one status message.
            Assert.False(loaded.LoadDatabaseFile(Path.Combine(TestLogs.Folder, "missing.xml")));
            Assert.Single(messages);
        }

        [Fact]
        public void ALoadWhoseWindowHoldsNoSamplesIsReportedAndLaterUpdatesArrive()
        {
            var service = TestLogs.TwoWellService();
            var file = Path.Combine(TestLogs.Folder, "window.xml");
            new WellDatabase { WellList = Wells(service).ToArray() }.Save(file);
            // The window 10000 to 20000 is set before loading, and, as the test name says, it
            // holds no samples, so the load reports that it has no DT1 points yet still raises
            // exactly one Full update; a later SetTopFormation then raises an Analysis update.
            service.SetWindow(10000, 20000);
            service.SetLeftWell("A");
            service.SetRightWell("B");
            var messages = Messages(service);
            var updates = new List<PartialUpdateTypes>();
            service.WellDataUpdated += updates.Add;

            Assert.True(service.LoadDatabaseFile(file));
            Assert.Contains(messages, m => m.Contains("No DT1 data points"));
            Assert.Equal(PartialUpdateTypes.Full, Assert.Single(updates));
            service.SetTopFormation("TopA");
            Assert.Equal(PartialUpdateTypes.Analysis, updates.Last());
        }

        [Fact]
        public void RemoveWellsAndNewDatabaseEmptyTheList()
        {
            var service = TestLogs.TwoWellService();
            // RemoveWells takes well IDs, not titles.
            service.RemoveWells(new[] { Wells(service).First(w => w.Title == "A").ID });
            Assert.Equal("B", Wells(service).Single().Title);

            // NewDatabase both empties the list and clears the unsaved-changes flag.
            service.NewDatabase();
            Assert.Empty(Wells(service));
            Assert.False(service.UnsavedChanges());
        }

        [Fact]
        public void EditingAWellRecomputesItsOutput()
        {
            var service = TestLogs.TwoWellService();
            // Before the edit, with SeismicDatum as the zero reference, A's last output point is
            // at Y 1195.
            Assert.True(service.SetZeroRef("SeismicDatum"));
            var well = Wells(service).First(w => w.Title == "A");
            Assert.Equal(1195, well.OutputData.Data.Last().Y, 6);
            var updates = new List<PartialUpdateTypes>();
            service.WellDataUpdated += updates.Add;

            // A seismic datum 100 ft above the KB at 2000 ft/s, and the KB 50 ft above the datum
            service.UpdateWell(well.ID, w => { w.SeismicDatum = 150; w.SeismicVelocity = 2000; return true; });

            Assert.Equal(-100, well.ExtrapolatedData.RefValues["SeismicDatum"].Depth);
            // Worked: the last log depth 1000 + 5 × (Rows − 1), plus the 100 ft between datum and
            // KB.
            Assert.Equal(1000 + 5 * (TestLogs.Rows - 1) + 100, well.OutputData.Data.Last().Y, 6);
            // Updates are flags, so the Output bit is masked out of each; an update that carries
            // other bits as well still passes.
            Assert.Contains(updates, u => (u & PartialUpdateTypes.Output) != 0);
            Assert.True(service.UnsavedChanges());
        }

        [Fact]
        public void ZeroReferenceAndWindowChangeTheOutput()
        {
            var service = TestLogs.TwoWellService();
            var well = Wells(service).First(w => w.Title == "A");
            // On the starting reference, A's output has XOffset 100 and its point at Y 0 has X 0.
            Assert.Equal(100, well.OutputData.XOffset);
            Assert.Equal(0, well.OutputData.Data.First(p => p.Y == 0).X);

            // With the KB as reference, the output starts at Y 0 and the point at X 300 lies at Y
            // 1000, the first log depth.
            Assert.True(service.SetZeroRef("KB"));
            Assert.Equal(0, well.OutputData.Data.First().Y);
            Assert.Equal(1000, well.OutputData.Data.First(p => p.X == 300).Y, 6);

            // The window 0 to 500 clips every output point into that depth range.
            Assert.True(service.SetWindow(0, 500));
            Assert.All(well.OutputData.Data, p => Assert.InRange(p.Y, 0, 500));

            var messages = Messages(service);
            // An unknown reference returns false and raises exactly one message.
            Assert.False(service.SetZeroRef("Nowhere"));
            Assert.Single(messages);
        }

        [Fact]
        public void FormationsGiveIsopachIsotimeAndIntervalVelocity()
        {
            var service = TestLogs.TwoWellService();
            service.SetTopFormation("TopA");
            service.SetBotFormation("BotB");

            var iso = Wells(service).First(w => w.Title == "B").IsoData;
            // The expected values fit IntervalVelocity = 2 × IsoPach / IsoTime: 2 × 120 / 0.03 =
            // 8000.
            Assert.Equal(120, iso.IsoPach, 6);
            Assert.Equal(0.03, iso.IsoTime, 6);
            Assert.Equal(8000, iso.IntervalVelocity, 3);

            // The same iso object read above is checked again, so it is updated in place; an
            // unknown bottom formation zeroes the isopach.
            service.SetBotFormation("Unknown");
            Assert.Equal(0, iso.IsoPach);

            // A top at the KB, where the extrapolated log starts, keeps the time of the tops file
            var messages = Messages(service);
            var well = Wells(service).First(w => w.Title == "A");
            // A top at depth 0 with time 0.02 raises no message, and its reference time reads back
            // as 20, a factor of 1000 on the tops value.
            service.UpdateWell(well.ID, w => { w.Tops.Formations.Add(new Well_Formation { Name = "Surface", Depth = 0, Time = 0.02 }); return true; });
            Assert.Empty(messages);
            Assert.Equal(20, well.ExtrapolatedData.RefValues["Surface"].Time, 9);
        }

        [Fact]
        public void LevelsBlendTheLeftAndRightLogs()
        {
            var service = TestLogs.TwoWellService();
            service.SetInterpolationLevels(3);
            service.SetLeftWell("A");
            service.SetRightWell("B");

            DataSet left = null, right = null;
            IList<DataSet> levels = null;
            // The callback gives left, levels and right, plus two further arguments that this test
            // ignores.
            service.GetInterpolatedValues((l, mid, r, lo, ro) => { left = l; levels = mid; right = r; });

            Assert.Equal(TestLogs.DT(12), left.Values[12], 1e-6);
            Assert.Equal(TestLogs.DT(12) + 20, right.Values[12], 1e-6);
            Assert.Equal(3, levels.Count);
            for (int level = 0; level < 3; level++)
                Assert.Equal(TestLogs.DT(12) + 5 * (level + 1), levels[level].Values[12], 1e-6);

            var messages = Messages(service);
            // A negative sampling distance is reported as a single message.
            service.SetSamplingDistance(-5);
            Assert.Contains("Check the sign on the Sampling Distance", messages.Single());
        }

        [Fact]
        public void PairsMatchDepthsAndOverlappingPairsAreReported()
        {
            var service = TestLogs.TwoWellService();
            service.SetInterpolationLevels(1);
            service.SetLeftWell("A");
            service.SetRightWell("B");
            // One pair ties A's index 10 to B's index 20, so a single level at index 15, halfway,
            // is the mean of DT(10) and DT(20) + 20.
            service.SetInterpolationPairs(new List<InterpPair> { new InterpPair { Left = 10, Right = 20 } });

            IList<DataSet> levels = null;
            service.GetInterpolatedValues((l, mid, r, lo, ro) => levels = mid);
            Assert.Equal((TestLogs.DT(10) + TestLogs.DT(20) + 20) / 2, levels[0].Values[15], 1e-6);

            var messages = Messages(service);
            // These pairs cross: 10 comes before 20 on the left, but 30 comes after 5 on the
            // right, so they are rejected with the "must not overlap" message.
            service.SetInterpolationPairs(new List<InterpPair>
            {
                new InterpPair { Left = 10, Right = 30 }, new InterpPair { Left = 20, Right = 5 }
            });
            Assert.Contains(messages, m => m.Contains("must not overlap"));
        }
    }
}
