/*
 * Reads one fixed-width text file into a Well. ParseFile finds the line holding the well name,
 * reads the time datum and KB from the next two lines, and then treats the file as log data if the
 * third line after the name holds a sample rate, or as formation tops if it does not. Both parsers
 * cut rows into columns of fixed character widths through SeparateLine. Log data is gathered into
 * five index-aligned lists, and FindLeadTrailZeros then sets each list's leading and trailing
 * zero/NaN stretch to NaN.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace DataInterpolator.Model
{
    /// <summary>
    /// Responsible for a single file of data.
    /// </summary>
    public class LogFile
    {
        // The well name regex
        private Regex _WellRegex = new Regex("(?: Wellname)(?::?)(?: *)(?<name>.+)");

        // Time datum regex
        private Regex _TimeDatumRegex = new Regex("(?:Time Datum)(?::?)(?: *)(?<value>[0-9/.]+)");

        // KB regex
        private Regex _KBRegex = new Regex("(?:KB)(?::?)(?: *)(?<value>[0-9/.]+)");

        // Sample rate regex
        private Regex _SampleRegex = new Regex("(?:Sample Rate = )(?: *)(?<rate>[0-9/.]+)");

        /// <summary>
        /// Only stores the path; the file is not touched until ParseFile is called.
        /// </summary>
        public LogFile(string filename)
        {
            Parsed = false;
            Filename = filename;
        }

        public int RowCount { get; set; }

        public bool Parsed { get; private set; }

        public string Filename { get; private set; }

        public Well Well { get; private set; }

        /// <summary>
        /// Splits a line into trimmed fixed-width fields, using adv as column widths and reusing
        /// the last width for all further columns. Example with {10, 15} on a 30-character line:
        /// fields are chars 0-9 and 10-24, then idx becomes 40 and the loop stops, so the 5
        /// leftover characters are dropped.
        /// </summary>
        private string[] SeparateLine(string line, int[] adv)
        {
            // Lines shorter than the first column give null rather than an empty array.
            if (line.Length < adv[0]) return null;

            var parts = new List<string>();

            int idx = adv[0];
            int advIdx = 0;

            while (idx <= line.Length)
            {
                // idx marks the end of the current column, so its start is idx minus that column's
                // width.
                parts.Add(line.Substring(idx - adv[advIdx], adv[advIdx]).Trim());

                // Once the last width is reached, advIdx stops moving and that width repeats.
                if (advIdx < adv.Length - 1)
                {
                    advIdx++;
                }
                idx += adv[advIdx];
            }

            return parts.ToArray();
        }

        /// <summary>
        /// Finds the first and last entries that are neither zero nor NaN, then may widen the range
        /// by one entry at either end when that neighbouring zero continues the step of the values
        /// beside it. If no valid entry exists, both outputs are -1.
        /// </summary>
        private void FindLeadTrailZeros(List<double> data, out int firstValid, out int lastValid)
        {
            firstValid = data.FindIndex(val => val != 0 && !double.IsNaN(val));

            // Some data logs might have the zero value set extra low.
            // If the second data value equals first data value in the data set
            // the validStart index should be one less than indexOf value. 
            if(firstValid > 0 && (data.Count - 1) > (firstValid + 1))
            {
                // Example: [0, 0, 0.5, 1.0, 1.5] gives firstValid 2 and diff 0.5; 0.5 - 0.5 == 0,
                // so firstValid becomes 1 and that zero is kept. The check needs at least two
                // entries after firstValid.
                var diff = data[firstValid + 1] - data[firstValid];
                if ((data[firstValid] - diff) == 0)
                {
                    firstValid = firstValid - 1;
                }
            }

            lastValid = data.FindLastIndex(val => val != 0 && !double.IsNaN(val));

            // Needs at least two entries after lastValid.
            if ((lastValid != -1) && (lastValid < (data.Count + 1))
                && (data.Count - 1) > (lastValid + 1))
            {
                // Example: [..., -1.0, -0.5, 0, 0] gives lastValid at -0.5 and diff 0.5; -0.5 +
                // 0.5 == 0, so the following zero is kept. The comparison is exact floating-point
                // equality.
                var diff = data[lastValid] - data[lastValid - 1];
                if ((data[lastValid] + diff) == 0)
                {
                    lastValid = lastValid + 1;
                }
            }
        }

        /// <summary>
        /// Looks for the wellname in the header.
        /// </summary>
        /// <param name="lines">The lines of the file.</param>
        /// <param name="wellname">The string for which the wellname should be stored.</param>
        /// <returns>Returns (-1 if not found and) the index in the array where the header was found.</returns>
        private int FindWellname(string[] lines, out string wellname)
        {
            wellname = "";
            for (int i = 0; i < lines.Length; ++i)
            {
                var m = _WellRegex.Match(lines[i]);
                // The first matching line wins. The pattern needs a space before "Wellname", and
                // the captured name is trimmed.
                if (m.Success)
                {
                    wellname = m.Groups["name"].Value.Trim();
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Maps header text to fixed slots: 0 time, 1 depth, 2 dt1, 3 rhob1 or rhoz1, 4
        /// (1)velocity. Matching ignores case and surrounding spaces, only the first occurrence
        /// fills a slot, and a missing column stays -1.
        /// </summary>
        private int[] GetHeaderIndexes(string[] splitHeaders)
        {
            int[] indexes = { -1, -1, -1, -1, -1 };
            for (int i = 0; i < splitHeaders.Length; ++i)
            {
                if (indexes[0] == -1 && splitHeaders[i].Trim().ToLower() == "time")
                {
                    indexes[0] = i;
                }
                else if (indexes[1] == -1 && splitHeaders[i].Trim().ToLower() == "depth")
                {
                    indexes[1] = i;
                }
                else if (indexes[2] == -1 && splitHeaders[i].Trim().ToLower() == "dt1")
                {
                    indexes[2] = i;
                }
                else if (indexes[3] == -1 && (splitHeaders[i].Trim().ToLower() == "rhob1"
                    || splitHeaders[i].Trim().ToLower() == "rhoz1"))
                {
                    indexes[3] = i;
                }
                else if (indexes[4] == -1 && splitHeaders[i].Trim().ToLower() == "(1)velocity")
                {
                    indexes[4] = i;
                }
            }
            return indexes;
        }

        private void ParseLogDataFile(string[] lines, int startIndex)
        {
            // Replaces any LogData left on the Well.
            Well.LogData = new Well_LogData();

            // Find the sample rate
            var m = _SampleRegex.Match(lines[startIndex + 3]);
            // The sample rate is read from the third line after the well name line.
            double rate = 0d;
            if (!m.Success || !double.TryParse(m.Groups["rate"].Value.Trim(), out rate))
                throw new Exception();
            Well.SampleRate = rate;

            // The first column is 10 characters wide and every later column is 15.
            int[] advancers = { 10, 15 };
            // The column header row is six lines after the well name line.
            var headerIndexes = GetHeaderIndexes(SeparateLine(lines[startIndex + 6], advancers));
            if (headerIndexes[0] == -1)
            {
                throw new Exception("Missing TIME column in log file. Cannot import log files without the TIME column");
            }

            // Data rows start ten lines after the well name line; the lines in between are not
            // read.
            for (int i = startIndex + 10; i < lines.Length; ++i)
            {
                var splitRow = SeparateLine(lines[i], advancers);
                if (splitRow != null && splitRow.Length >= 2)
                {
                    double timeVal = double.NaN;
                    // A row whose time does not parse is dropped. A column that is present but
                    // fails to parse also drops the row. A missing column leaves NaN.
                    if (double.TryParse(splitRow[headerIndexes[0]], out timeVal))
                    {
                        // The value -9999.25 is stored as NaN in every column.
                        if (timeVal == -9999.25) timeVal = double.NaN;

                        double depthVal = double.NaN;
                        if (headerIndexes[1] == -1 || double.TryParse(splitRow[headerIndexes[1]], out depthVal))
                        {
                            if (depthVal == -9999.25) depthVal = double.NaN;
                            // Found time and depth
                            double dt1Val = double.NaN;
                            if (headerIndexes[2] == -1 || double.TryParse(splitRow[headerIndexes[2]], out dt1Val))
                            {
                                if (dt1Val == -9999.25) dt1Val = double.NaN;
                                double rhoB1Val = double.NaN;
                                if (headerIndexes[3] == -1 || double.TryParse(splitRow[headerIndexes[3]], out rhoB1Val))
                                {
                                    if (rhoB1Val == -9999.25) rhoB1Val = double.NaN;
                                    double velVal = double.NaN;
                                    if (headerIndexes[4] == -1 || double.TryParse(splitRow[headerIndexes[4]], out velVal))
                                    {
                                        if (velVal == -9999.25) velVal = double.NaN;
                                        // All five lists are appended together, so one index
                                        // refers to the same row in each list.
                                        Well.LogData.Time.Add(timeVal);
                                        Well.LogData.Depth.Add(depthVal);
                                        Well.LogData.DT1.Add(dt1Val);
                                        Well.LogData.RhoB1.Add(rhoB1Val);
                                        Well.LogData.Velocity.Add(velVal);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            var firstValidIndex = 0;
            var lastValidIndex = 0;

            // Attempt to trim down some of the start/end leading
            // zeros. Should be able to exclude all zeros at start
            // and end.
            // This will make wavelet decomposition more intuitive
            // when viewing because it will not have to estimate foward or
            // back from a zero value.
            // Because various logs need to be indexed similarly and some values
            // will be NaN no matter what. It can be assumed that if firstValidIndex
            // is not 0 that all values between [firstValidStart, lastValidStart]
            // are valid and should be used together for any calculations.
            FindLeadTrailZeros(Well.LogData.Time, out firstValidIndex, out lastValidIndex);
            // Entries are overwritten rather than removed, so the lists stay aligned. If the list
            // has no valid value, both indexes are -1 and every entry becomes NaN. Each list is
            // trimmed on its own range.
            for (int i = 0; i < Well.LogData.Time.Count; ++i)
            {
                if (i < firstValidIndex || i > lastValidIndex)
                {
                    Well.LogData.Time[i] = double.NaN;
                }
            }

            FindLeadTrailZeros(Well.LogData.Depth, out firstValidIndex, out lastValidIndex);
            for (int i = 0; i < Well.LogData.Depth.Count; ++i)
            {
                if (i < firstValidIndex || i > lastValidIndex)
                {
                    Well.LogData.Depth[i] = double.NaN;
                }
            }

            FindLeadTrailZeros(Well.LogData.DT1, out firstValidIndex, out lastValidIndex);
            for (int i = 0; i < Well.LogData.DT1.Count; ++i)
            {
                if (i < firstValidIndex || i > lastValidIndex)
                {
                    Well.LogData.DT1[i] = double.NaN;
                }
            }

            FindLeadTrailZeros(Well.LogData.RhoB1, out firstValidIndex, out lastValidIndex);
            for (int i = 0; i < Well.LogData.RhoB1.Count; ++i)
            {
                if (i < firstValidIndex || i > lastValidIndex)
                {
                    Well.LogData.RhoB1[i] = double.NaN;
                }
            }

            FindLeadTrailZeros(Well.LogData.Velocity, out firstValidIndex, out lastValidIndex);
            for (int i = 0; i < Well.LogData.Velocity.Count; ++i)
            {
                if (i < firstValidIndex || i > lastValidIndex)
                {
                    Well.LogData.Velocity[i] = double.NaN;
                }
            }
        }

        /// <summary>
        /// Reads formation rows into Well.Tops. Field 0 is the name, field 1 the depth and field 3
        /// the time; the other fields are cut but not used.
        /// </summary>
        private void ParseTopsFile(string[] lines, int startIndex)
        {
            Well.Tops = new Well_Tops();

            // Find the top and bottom formations
            // Because this is not a log header this is easier to parse
            int[] advancers = { 17, 10, 15, 13, 15 };

            // Formation rows start eight lines after the well name line.
            for (int i = startIndex + 8; i < lines.Length; ++i)
            {
                var splitLines = SeparateLine(lines[i], advancers);
                // Rows giving fewer than four fields are skipped.
                if (splitLines != null && splitLines.Length >= 4)
                {
                    var form = new Well_Formation();
                    form.Name = splitLines[0];

                    double val = double.NaN;
                    // val is reused for time and then depth. A formation is added only when both
                    // parse, and -9999.25 becomes NaN in each.
                    if (double.TryParse(splitLines[3], out val))
                    {
                        if (val == -9999.25) val = double.NaN;
                        form.Time = val;
                        if (double.TryParse(splitLines[1], out val))
                        {
                            if (val == -9999.25) val = double.NaN;
                            form.Depth = val;
                            Well.Tops.Formations.Add(form);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point. Once a parse has succeeded, later calls return at once. A failed parse can
        /// be retried, because Parsed is still false.
        /// </summary>
        public void ParseFile()
        {
            if (Parsed)
            {
                return;
            }

            if (!File.Exists(Filename))
            {
                throw new FileNotFoundException("Could not find file: " + Filename);
            }

            var lines = File.ReadAllLines(Filename);
            // Files under 12 lines are rejected before any header search.
            if (lines.Length < 12)
            {
                throw new FileLoadException("Error loading file. Invalid format.", Filename);
            }

            // A new Well is created on each attempt. If a later step throws, Well keeps whatever
            // was already set.
            Well = new Well();

            string wellname = "";
            int startIndex = FindWellname(lines, out wellname);
            if (startIndex == -1)
            {
                throw new Exception();
            }

            Well.Title = wellname;

            // Find time datum
            var match = _TimeDatumRegex.Match(lines[startIndex + 1]);
            double val = 0d;
            // The time datum must be on the line right after the well name, and its value must
            // parse as a double.
            if (!match.Success || !double.TryParse(match.Groups["value"].Value.Trim(), out val))
                throw new Exception();
            Well.TimeDatum = val;

            // Find KB
            match = _KBRegex.Match(lines[startIndex + 2]);
            // KB must be on the second line after the well name.
            if (!match.Success || !double.TryParse(match.Groups["value"].Value.Trim(), out val))
                throw new Exception();
            Well.KB = val;

            // Need to parse well logs OR well tops only
            match = _SampleRegex.Match(lines[startIndex + 3]);
            // The same sample-rate pattern decides the layout: a match means log data, and
            // anything else is parsed as tops.
            if (match.Success)
            {
                ParseLogDataFile(lines, startIndex);
            }
            else
            {
                ParseTopsFile(lines, startIndex);
            }

            // Set only after every step has completed without throwing.
            Parsed = true;
        }
    }
}
