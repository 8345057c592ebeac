using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using OxyPlot;

namespace AutoCorrelatorGUI.Model
{
    /// <summary>
    /// Class used for reading the wells and computing their data.
    /// </summary>
    public class DataService : IDataService
    {
        private readonly List<Well> _Wells = new List<Well>();

        private bool _PerformAutoCorrelation = true;
        private NormalizationTypes _Normalization = NormalizationTypes.None;
        private bool _CalcDerivative;
        private double _IntervalTimeMS = 1;
        private MotherWaveletTypes _MotherWavelet = MotherWaveletTypes.Haar;
        private string _CompareWellTitle = "";

        /// <summary>
        /// Executes the StatusMessage event.
        /// </summary>
        public event Action<string> StatusMessage;

        /// <summary>
        /// Executes the WellDataUpdated event,
        /// indicating the well(s) have been
        /// updated.
        /// </summary>
        public event Action<UpdateTypes> WellDataUpdated;

        /// <summary>
        /// Loads the wells of an input file, one well a line: ID,value,value,...
        /// A line that does not read is left out and reported with its number.
        /// </summary>
        /// <param name="filename">The input file.</param>
        /// <param name="performAutoCorrelation">Whether the output is the autocorrelation of the series.</param>
        public void SetInputFile(string filename, bool performAutoCorrelation)
        {
            // Stored before the file check, so it takes effect even when the file is missing.
            _PerformAutoCorrelation = performAutoCorrelation;

            // A missing file leaves the previous wells loaded and raises no update.
            if (!File.Exists(filename))
            {
                OnStatusMessage("Could not find file: " + filename);
                return;
            }

            var badLines = new List<string>();
            // Cleared before reading, so a read error leaves only the wells read before it.
            _Wells.Clear();
            try
            {
                var lines = File.ReadAllLines(filename);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Blank lines are skipped and not reported as bad.
                    if (string.IsNullOrWhiteSpace(lines[i]))
                        continue;

                    var well = ReadWell(lines[i]);
                    if (well == null)
                        badLines.Add("Line " + (i + 1) + ": " + lines[i]);
                    else
                        _Wells.Add(well);
                }
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while reading file: " + filename, ex);
            }

            // Runs even after a read error, so the wells read so far still get outputs and a full
            // update.
            Recalculate();
            OnWellDataUpdated(UpdateTypes.Full);

            if (badLines.Count > 0)
            {
                // Reported after the update, so the message follows the refreshed view.
                OnStatusMessage("These lines of " + filename + " were left out:" + Environment.NewLine
                    + string.Join(Environment.NewLine, badLines));
            }
        }

        /// <summary>
        /// Sets the well that every well is compared with.
        /// </summary>
        /// <param name="wellTitle">The title of the comparison well.</param>
        public void SetCompareWell(string wellTitle)
        {
            // Kept even when no well has this title; Compare then falls back to the first well.
            _CompareWellTitle = wellTitle;
            try
            {
                Compare();
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while comparing wells", ex);
            }
            // Raised even when the comparison failed, so the view still refreshes.
            OnWellDataUpdated(UpdateTypes.Output);
        }

        /// <summary>
        /// Sets how the autocorrelation is normalized.
        /// </summary>
        public void SetNormalization(NormalizationTypes normalization)
        {
            _Normalization = normalization;
            OnOptionChanged(UpdateTypes.Output);
        }

        /// <summary>
        /// Sets whether the series is the first differences of the input values.
        /// </summary>
        public void SetCalcDerivative(bool calcDerivative)
        {
            _CalcDerivative = calcDerivative;
            OnOptionChanged(UpdateTypes.Full);
        }

        /// <summary>
        /// Sets the time between two samples, in milliseconds.
        /// </summary>
        public void SetIntervalTime(double intervalTimeMS)
        {
            _IntervalTimeMS = intervalTimeMS;
            OnOptionChanged(UpdateTypes.Full);
        }

        /// <summary>
        /// Sets the mother wavelet of the discrete wavelet transform.
        /// </summary>
        public void SetMotherWavelet(MotherWaveletTypes motherWavelet)
        {
            _MotherWavelet = motherWavelet;
            OnOptionChanged(UpdateTypes.Output);
        }

        /// <summary>
        /// Gets the loaded wells.
        /// </summary>
        /// <param name="callback"></param>
        public void GetWellData(Action<IList<Well>> callback)
        {
            try
            {
                // Passes the list itself, so the callback sees the wells the service keeps
                // recomputing.
                callback(_Wells);
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while retrieving well data", ex);
            }
        }

        /// <summary>
        /// Reads one line, ID,value,value,... into a well.
        /// </summary>
        /// <returns>The well, or null when the line does not read.</returns>
        private static Well ReadWell(string line)
        {
            // Only commas split fields, and values parse with the invariant culture, so "1,5" is
            // two values, not 1.5.
            var fields = line.Split(',');
            var title = fields[0].Trim();
            // A line needs a title and at least one value: "W1, 1.5, 2" gives W1 with points (0,
            // 1.5) and (1, 2).
            if (title.Length == 0 || fields.Length < 2)
                return null;

            var well = new Well(title);
            for (int i = 1; i < fields.Length; i++)
            {
                double value;
                // One bad value rejects the whole line; a trailing comma leaves an empty field
                // that fails here.
                if (!double.TryParse(fields[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return null;
                // X is the zero-based sample index, not a time.
                well.Input.Data.Add(new DataPoint(i - 1, value));
            }
            return well;
        }

        /// <summary>
        /// Recomputes the wells after an option changed. The first derivative
        /// changes the number of lags and the interval time the frequencies,
        /// so those announce a full update.
        /// </summary>
        private void OnOptionChanged(UpdateTypes updateType)
        {
            Recalculate();
            OnWellDataUpdated(updateType);
        }

        /// <summary>
        /// Computes every well's output, statistics, analysis,
        /// transforms and comparison.
        /// </summary>
        private void Recalculate()
        {
            try
            {
                foreach (var well in _Wells)
                {
                    // Rebuilt from Input every time, so turning the derivative off restores the
                    // original series.
                    var series = well.Input.Data.Select(p => p.Y).ToList();
                    if (_CalcDerivative)
                        series = series.Zip(series.Skip(1), (current, next) => next - current).ToList();

                    well.Output.Calc(series, _PerformAutoCorrelation, _Normalization);
                    // Input statistics use the raw input, not the differenced series.
                    well.Input.Stats.Calc(well.Input.Data);
                    well.Output.Stats.Calc(well.Output.Data);
                    // Analysis and Transform read Output, so they must run after Output.Calc.
                    well.Analysis.Calc(well.Output, _IntervalTimeMS);
                    well.Transform.Calc(well.Output.Data, _IntervalTimeMS, _MotherWavelet);
                }
                // Runs after every well is computed, since each well is compared with another
                // well's results.
                Compare();
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while computing the wells", ex);
            }
        }

        /// <summary>
        /// Compares every well with the comparison well:
        /// the one last named, else the first.
        /// </summary>
        private void Compare()
        {
            // No title match, including the initial empty title, falls back to the first well;
            // with no wells the loop does nothing.
            var compareWell = _Wells.FirstOrDefault(w => w.Title == _CompareWellTitle) ?? _Wells.FirstOrDefault();
            foreach (var well in _Wells)
                well.Comparison.Calc(well, compareWell);
        }

        private void OnWellDataUpdated(UpdateTypes updateType)
        {
            WellDataUpdated?.Invoke(updateType);
        }

        /// <summary>
        /// Executes the StatusMessage event.
        /// </summary>
        /// <param name="statusMessage"></param>
        private void OnStatusMessage(string statusMessage)
        {
            StatusMessage?.Invoke(statusMessage);
        }

        /// <summary>
        /// Notify the UI that an error occurred.
        /// </summary>
        /// <param name="message">A message to display.</param>
        /// <param name="ex">The exception that occurred.</param>
        private void OnExceptionOccurred(string message, Exception ex)
        {
            OnStatusMessage(message + Environment.NewLine + ex.Message);
        }
    }
}
