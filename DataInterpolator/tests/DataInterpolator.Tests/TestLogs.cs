using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DataInterpolator.Model;

namespace DataInterpolator.Tests
{
    /// <summary>
    /// Writes log and tops files in the fixed-width layout that LogFile reads.
    /// </summary>
    internal static class TestLogs
    {
        /// <summary>
        /// 40 rows give depths 1000 to 1195 and times 100 to 178.
        /// </summary>
        public const int Rows = 40;

        /// <summary>
        /// Created once per process in a fresh GUID folder, so separate runs never share files.
        /// </summary>
        public static string Folder { get; } = Directory.CreateDirectory(
            Path.Combine(Path.GetTempPath(), "DataInterpolatorTests", Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// DT changes from row to row, so a value read back shows which index it came from.
        /// </summary>
        public static double DT(int row) => 100 + 10 * Math.Sin(row / 3.0);

        /// <summary>
        /// A log of Rows samples: time 100 + 2i ms, depth 1000 + 5i ft,
        /// DT1 = DT(i) + dtShift, velocity 10000 ft/s.
        /// </summary>
        public static string WriteLog(string well, double dtShift, string header = "DT1")
        {
            var sb = Header(well, "Sample Rate = 2");
            // The time column is 10 wide and the others 15, matching the fixed-width layout read.
            sb.AppendLine("TIME".PadRight(10) + string.Concat(new[] { "DEPTH", header, "RHOB1", "(1)VELOCITY" }.Select(h => h.PadRight(15))));
            sb.AppendLine().AppendLine().AppendLine();
            for (int i = 0; i < Rows; i++)
            {
                // RHOB1 holds the null value only in row 0.
                var values = new[] { 1000 + 5.0 * i, DT(i) + dtShift, i == 0 ? -9999.25 : 2.3, 10000 };
                sb.AppendLine(F(100 + 2.0 * i).PadLeft(10) + string.Concat(values.Select(v => F(v).PadLeft(15))));
            }
            return Write(well + ".log", sb);
        }

        /// <summary>
        /// A tops file with the formations given as (name, depth, time).
        /// </summary>
        public static string WriteTops(string well, params Tuple<string, double, double>[] formations)
        {
            var sb = Header(well, "Formation Tops");
            sb.AppendLine().AppendLine().AppendLine().AppendLine();
            foreach (var f in formations)
                sb.AppendLine(f.Item1.PadRight(17) + F(f.Item2).PadLeft(10) + "".PadLeft(15) + F(f.Item3).PadLeft(13));
            return Write(well + ".tops", sb);
        }

        public static Tuple<string, double, double> Top(string name, double depth, double time) => Tuple.Create(name, depth, time);

        /// <summary>
        /// A service holding wells A and B (B's DT1 20 higher than A's) with
        /// zero reference LogStart, a window that holds the logs and
        /// a sampling distance equal to the logs' depth step.
        /// </summary>
        public static DataService TwoWellService()
        {
            var service = new DataService();
            // This window holds every sample of the test logs.
            service.SetWindow(-100000, 100000);
            service.SetZeroRef("LogStart");
            service.SetSamplingDistance(5);
            service.ImportLogFiles(new[]
            {
                WriteLog("A", 0), WriteTops("A", Top("TopA", 1050, 0.11), Top("BotB", 1150, 0.13)),
                WriteLog("B", 20), WriteTops("B", Top("TopA", 1040, 0.10), Top("BotB", 1160, 0.13))
            });
            return service;
        }

        private static StringBuilder Header(string well, string line3)
        {
            return new StringBuilder().AppendLine("~Header").AppendLine(" Wellname: " + well)
                .AppendLine("Time Datum: 0").AppendLine("KB: 50").AppendLine(line3).AppendLine().AppendLine();
        }

        /// <summary>
        /// The invariant culture keeps "." as the decimal point on any machine. Up to nine decimals
        /// are kept, with no trailing zeros.
        /// </summary>
        private static string F(double v) => v.ToString("0.#########", CultureInfo.InvariantCulture);

        private static string Write(string name, StringBuilder sb)
        {
            // The GUID prefix makes each file unique while the name still ends with the well name
            // and extension.
            var path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + "-" + name);
            File.WriteAllText(path, sb.ToString());
            return path;
        }
    }
}
