using Microsoft.Win32;
using OxyPlot;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace DataInterpolator.Model
{
    /// <summary>
    /// Class used for interacting with the well data.
    /// </summary>
    public class DataService : IDataService
    {
        private static readonly Random _Rand = new Random();

        private int _EvenDataCount;
        private double _EvenDataXEnd;
        private double _EvenDataXStart;
        private bool _IsRefreshing;

        private DataSet _LeftInterpolatedSet;
        private Well _LeftWell;

        private string _BotFormationTitle = "";

        private WellDatabase _Database = new WellDatabase();

        private int _InterpolationLevels = 3;

        private IList<InterpPair> _InterpPairs = new List<InterpPair>();

        private readonly List<DataSet> _MidInterpolatedSets = new List<DataSet>();

        private DataSet _RightInterpolatedSet;
        private Well _RightWell;
        private double _SamplingDistance = -1;

        private string _TopFormationTitle = "";

        private string _ZeroReference = "KB";

        private double _WindowMax;
        private double _WindowMin;

        /// <summary>
        /// Creates a new DataService.
        /// </summary>
        public DataService()
        {
            _SamplingDistance = -1;
        }

        /// <summary>
        /// Executes the StatusMessage event.
        /// </summary>
        public event Action<string> StatusMessage;

        /// <summary>
        /// Executes the WellDataUpdated event,
        /// indicating the well(s) have been
        /// updated.
        /// </summary>
        public event Action<PartialUpdateTypes> WellDataUpdated;

        /// <summary>
        /// Get the interpolated values.
        /// </summary>
        /// <param name="callback"></param>
        public void GetInterpolatedValues(Action<DataSet, IList<DataSet>, DataSet, double, double> callback)
        {
            if (!IsReady()) return;

            try
            {
                callback(_LeftInterpolatedSet, _MidInterpolatedSets, _RightInterpolatedSet,
                    _LeftWell.OutputData.YOffset, _RightWell.OutputData.YOffset);
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred during interpolation", ex);
            }
        }

        /// <summary>
        /// Set the number of interpolation levels.
        /// </summary>
        /// <param name="levelCount"></param>
        public void SetInterpolationLevels(int levelCount)
        {
            if (_InterpolationLevels == levelCount) return;
            _InterpolationLevels = levelCount;

            try
            {
                OnWellDataUpdated(UpdateMidInterpolation());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting interpolation level", ex);
            }
        }

        /// <summary>
        /// Sets the lists of interpolation that will
        /// serve as the boundaries between
        /// non-continuous zones.
        /// </summary>
        /// <param name="pairs"></param>
        public void SetInterpolationPairs(IList<InterpPair> pairs)
        {
            if (pairs == null) return;

            _InterpPairs = pairs;

            try
            {
                OnWellDataUpdated(UpdateMidInterpolation());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting interpolation pairs", ex);
            }
        }

        /// <summary>
        /// Sets how far each DT1 data point
        /// should be from each other.
        /// </summary>
        /// <param name="distanceFeet">A distance in feet.</param>
        public void SetSamplingDistance(double distanceFeet)
        {
            if (_SamplingDistance == distanceFeet) return;
            _SamplingDistance = distanceFeet;
            try
            {
                OnWellDataUpdated(UpdateIndexedData());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting sampling distance", ex);
            }
        }

        /// <summary>
        /// Loads an existing database file.
        /// </summary>
        /// <param name="filename">The file name of the database.</param>
        public bool LoadDatabaseFile(string filename)
        {
            try
            {
                _Database.Load(filename);
                OnFullRefresh();
                return true;
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while loading database: " + filename, ex);
            }
            return false;
        }

        /// <summary>
        /// Creates wells based on the files listed
        /// and adds the wells to the database.
        /// 
        /// Note this does not overwrite existing wells
        /// by default. Currently, the log data and
        /// well tops are tied to the file used to
        /// define the well.
        /// 
        /// If the well already exists and there is
        /// no log data but the existing well does have
        /// log data, the existing log data is retained.
        /// If the existing well does not have log data but
        /// the file being imported does have log
        /// data, the file being imported will become
        /// the known log data.
        /// </summary>
        /// <param name="fileNames"></param>
        public void ImportLogFiles(IList<string> fileNames)
        {
            List<LogFile> logFiles = new List<LogFile>();

            for(int i = 0; i < fileNames.Count; i++)
            {
                LogFile logFile = new LogFile(fileNames[i]);
                try
                {
                    logFile.ParseFile();
                }
                catch (Exception ex)
                {
                    OnExceptionOccurred("Error occurred while parsing file: " + fileNames[i], ex);
                    continue;
                }

                logFiles.Add(logFile);
            }

            Dictionary<string, Well> wellList = new Dictionary<string, Well>();
            foreach (LogFile logFile in logFiles)
            {
                Well well = null;
                if (!wellList.ContainsKey(logFile.Well.Title))
                {
                    // Doesn't exist yet, meaning not in
                    // collection or database.
                    well = logFile.Well;
                    wellList[well.Title] = well;
                }
                else
                {
                    well = wellList[logFile.Well.Title];
                    // At this point, the wellList loses ownership,
                    // so we need to merge the logFile.Well into
                    // the existing collection.
                    // If they aren't the same well ID, then don't merge.
                    if(well.KB != logFile.Well.KB ||
                        well.TimeDatum != logFile.Well.TimeDatum)
                    {
                        continue;
                    }
                }

                if (well.Tops == null && logFile.Well.Tops != null)
                {
                    well.Tops = logFile.Well.Tops;
                }
                else if (well.LogData == null && logFile.Well.LogData != null)
                {
                    well.LogData = logFile.Well.LogData;
                    well.SampleRate = logFile.Well.SampleRate;
                }
            }

            foreach (Well well in wellList.Values)
            {
                if (well.LogData != null && well.Tops != null)
                {
                    _Database.Wells[well.ID] = well;
                }
            }

            OnFullRefresh();
        }

        /// <summary>
        /// Gets the wells from the database.
        /// </summary>
        /// <param name="callback"></param>
        public void GetWellData(Action<IList<Well>> callback)
        {
            try
            {
                callback(_Database.WellList);
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while retrieving well data", ex);
            }
        }

        /// <summary>
        /// Saves a database file. Will show a dialog
        /// if no database file has been linked.
        /// </summary>
        /// <param name="showDialog">Whether the saving should be via a dialog.</param>
        /// <returns></returns>
        public string SaveDatabaseFile(bool showDialog)
        {
            try
            {
                if(showDialog == false && _Database.Save())
                {
                    return _Database.Filename;
                }
                else
                {
                    var diag = new SaveFileDialog();
                    diag.AddExtension = true;
                    diag.DefaultExt = ".xml";
                    diag.Filter = "XML File (*.xml)|*.xml|All Files (*.*)|*.*";
                    diag.Title = "Specify The Database File";

                    if (diag.ShowDialog() == true)
                    {
                        _Database.Save(diag.FileName);
                        return _Database.Filename;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while saving database", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Remove the wells from the database.
        /// </summary>
        /// <param name="wellIDs">The IDs of the wells to remove.</param>
        public void RemoveWells(IList<Guid> wellIDs)
        {
            foreach (var id in wellIDs)
            {
                _Database.Wells.Remove(id);
            }
            OnFullRefresh();
        }

        /// <summary>
        /// Creates a new database.
        /// </summary>
        public void NewDatabase()
        {
            _Database = new WellDatabase();
            OnFullRefresh();
        }

        /// <summary>
        /// Sets the zero ref
        /// </summary>
        /// <param name="refPoint"></param>
        public bool SetZeroRef(string refPoint)
        {
            if (string.IsNullOrWhiteSpace(refPoint)) refPoint = "KB";
            if (_ZeroReference == refPoint) return true;

            var orig = _ZeroReference;
            _ZeroReference = refPoint;

            try
            {
                OnWellDataUpdated(UpdateOutput());
                return true;
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting zero reference", ex);
                _ZeroReference = orig; // Restore the zero reference if error
                return false;
            }
        }

        /// <summary>
        /// Sets the top formation to use for
        /// interpolation.
        /// </summary>
        /// <param name="topFormationTitle">The name of the top formation.</param>
        public void SetTopFormation(string topFormationTitle)
        {
            if (_TopFormationTitle == topFormationTitle) return;
            _TopFormationTitle = topFormationTitle;

            try
            {
                OnWellDataUpdated(UpdateAnalysis());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting top formation", ex);
            }
        }

        /// <summary>
        /// Sets the bottom formation to use for
        /// interpolation.
        /// </summary>
        /// <param name="botFormationTitle">The name of the bottom formation.</param>
        public void SetBotFormation(string botFormationTitle)
        {
            if (_BotFormationTitle == botFormationTitle) return;
            _BotFormationTitle = botFormationTitle;
            try
            {
                OnWellDataUpdated(UpdateAnalysis());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting bottom formation", ex);
            }
        }

        /// <summary>
        /// Set a time/depth window to is used as the
        /// interpolation start and stop points, depending
        /// on the zero reference being used.
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public bool SetWindow(double minValue, double maxValue)
        {
            if (_WindowMin == minValue && _WindowMax == maxValue) return true;
            var origMin = _WindowMin;
            var origMax = _WindowMax;

            _WindowMin = minValue;
            _WindowMax = maxValue;

            try
            {
                OnWellDataUpdated(UpdateOutput());
                return true;
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting window values", ex);
                _WindowMin = origMin; // Restore the window if error
                _WindowMax = origMax;
                return false;
            }
        }

        /// <summary>
        /// Sets the left well for interpolation.
        /// Leave null or empty to set the left well to null.
        /// </summary>
        /// <param name="wellTitle">The title of the well to use as the left well.</param>
        public void SetLeftWell(string wellTitle)
        {
            Well leftWell = null;

            var wellID = _Database.TitleToID(wellTitle);
            if (_Database.Wells.ContainsKey(wellID))
            {
                leftWell = _Database.Wells[wellID];
            }

            if (_LeftWell == leftWell) return;

            _LeftWell = leftWell;

            try
            {
                OnWellDataUpdated(UpdateIndexedData());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting left well", ex);
            }
        }

        /// <summary>
        /// Sets the right well for interpolation.
        /// Leave null or empty to set the right well to null.
        /// </summary>
        /// <param name="wellTitle">The title of the well to use as the right well.</param>
        public void SetRightWell(string wellTitle)
        {
            Well rightWell = null;

            var wellID = _Database.TitleToID(wellTitle);
            if (_Database.Wells.ContainsKey(wellID))
            {
                rightWell = _Database.Wells[wellID];
            }

            if (_RightWell == rightWell) return;

            _RightWell = rightWell;

            try
            {
                OnWellDataUpdated(UpdateIndexedData());
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while setting right well", ex);
            }
        }

        /// <summary>
        /// Determine if there are unsaved changes
        /// to the database.
        /// </summary>
        /// <returns>True if unsaved changes exist.</returns>
        public bool UnsavedChanges()
        {
            return _Database != null && _Database.UnsavedChanges;
        }

        /// <summary>
        /// Update a specific well.
        /// </summary>
        /// <param name="id">The ID of the well to update.</param>
        /// <param name="callback">The operations to apply to the well.</param>
        public void UpdateWell(Guid id, Func<Well, bool> callback)
        {
            if (_Database.Wells.ContainsKey(id))
            {
                try
                {
                    // It will be expected that all values will change
                    if (callback(_Database.Wells[id]))
                    {
                        OnWellDataUpdated(OnInputChanged());
                        _Database.UnsavedChanges = true;
                    }
                }
                catch (Exception ex)
                {
                    OnExceptionOccurred("Error occurred while updating well", ex);
                }
            }
        }

        /// <summary>
        /// Exports the last interpolation.
        /// </summary>
        /// <param name="exportInfo"></param>
        public bool ExportInterpolation(ExportInterpInfo exportInfo)
        {
            if (!IsReady()) return false;

            var dirName = Path.GetDirectoryName(Path.GetFullPath(exportInfo.Filename));
            var baseName = Path.GetFileNameWithoutExtension(Path.GetFullPath(exportInfo.Filename));
            var extension = Path.GetExtension(Path.GetFullPath(exportInfo.Filename));

            for (int i = 0; i < _MidInterpolatedSets.Count; i++)
            {
                var fileName = Path.Combine(dirName, baseName + "-" + (i + 1) + extension);
                if(File.Exists(fileName))
                {
                    var result = MessageBox.Show("One of the interpolation files, "+fileName
                        +", already exists. Would you like to overwrite the file? "
                        +"Select 'Cancel' to abort the export process.",
                        "File Already Exists",
                        MessageBoxButton.YesNoCancel);

                    if (result == MessageBoxResult.No) continue;
                    if (result == MessageBoxResult.Cancel) return false;
                }

                var LASFile = exportInfo.GenerateLAS(i, _MidInterpolatedSets[i]);
                File.WriteAllText(fileName, LASFile);
            }

            return true;
        }

        /// <summary>
        /// Verifies that the DataService is ready
        /// to perform indexed interpolation on its
        /// two wells.
        /// </summary>
        /// <returns></returns>
        private bool IsReady()
        {
            if (_LeftWell == null) return false;
            if (_RightWell == null) return false;

            return true;
        }

        /// <summary>
        /// Executes the StatusMessage event.
        /// </summary>
        /// <param name="statusMessage"></param>
        private void OnStatusMessage(string statusMessage)
        {
            if (StatusMessage != null)
            {
                StatusMessage(statusMessage);
            }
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

        /// <summary>
        /// Find the lead/trailing zero indexes.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="firstValid"></param>
        /// <param name="lastValid"></param>
        private void FindLeadTrailZeros(List<double> data, out int firstValid, out int lastValid)
        {
            firstValid = data.FindIndex(val => val != 0 && !double.IsNaN(val));
            lastValid = data.FindLastIndex(val => val != 0 && !double.IsNaN(val));
        }

        /// <summary>
        /// Respace the data based on a set of indexes.
        /// </summary>
        /// <param name="indexedX">The x-values for the original data.</param>
        /// <param name="indexedY">The y-values for the original data.</param>
        /// <param name="desiredX">The x-values to use for the new data.</param>
        /// <returns>A new DataSet.</returns>
        private DataSet Respace(List<double> indexedX, List<double> indexedY, IList<double> desiredX)
        {
            if (desiredX.Count == 0) return null;

            int firstDTIdx = 0, lastDTIdx = indexedX.Count - 1;
            FindLeadTrailZeros(indexedY, out firstDTIdx, out lastDTIdx);

            IList<double> respacedData = null;
            int validDTCount = lastDTIdx - firstDTIdx + 1;
            WaveletStudio.Functions.WaveMath.RespacePoints(
                indexedX.GetRange(firstDTIdx, validDTCount),
                indexedY.GetRange(firstDTIdx, validDTCount),
                desiredX, ref respacedData);

            return new DataSet(_EvenDataXStart, _SamplingDistance, respacedData);
        }

        /// <summary>
        /// Calculate an interpolation step.
        /// </summary>
        /// <param name="coeff">The coefficient for the step being executed.
        /// Must range from (0,1), exclusive.</param>
        /// <param name="indexedPairs"></param>
        /// <returns></returns>
        private DataSet CalculateInterpStep(double coeff, List<InterpPair> indexedPairs)
        {
            if (!IsReady()) return null;

            IList<double> linFitLeft = new List<double>();
            IList<double> linFitRight = new List<double>();

            var prevPair = indexedPairs[0];
            var currPair = indexedPairs[1];

            int firstValidIdx = 0;
            int lastValidIdx = _EvenDataCount;

            for (int i = firstValidIdx; i < lastValidIdx; ++i)
            {
                double currIdx = i;
                double startLeft = 0;
                double endLeft = 0;

                // Which two pairings do we fall between?
                for (int j = 1; j < indexedPairs.Count; ++j)
                {
                    prevPair = indexedPairs[j-1];
                    currPair = indexedPairs[j];

                    startLeft = prevPair.Left * (1 - coeff) + prevPair.Right * coeff;
                    endLeft = currPair.Left * (1 - coeff) + currPair.Right * coeff;

                    if (currIdx >= startLeft && currIdx < endLeft)
                    {
                        break;
                    }
                }

                var fitCoeff = (currIdx - startLeft) / (endLeft - startLeft);

                linFitLeft.Add(fitCoeff * (currPair.Left - prevPair.Left) + prevPair.Left);
                linFitRight.Add(fitCoeff * (currPair.Right - prevPair.Right) + prevPair.Right);
            }

            var respacedLeft = Respace(_LeftInterpolatedSet.XValues, _LeftInterpolatedSet.Values, linFitLeft);
            var respacedRight = Respace(_RightInterpolatedSet.XValues, _RightInterpolatedSet.Values, linFitRight);

            var finalX = new List<double>();
            var finalY = new List<double>();
            for (int i = 0; i < (lastValidIdx - firstValidIdx); ++i)
            {
                finalX.Add(firstValidIdx + i);
                finalY.Add(respacedLeft.Values[i]*(1.0 - coeff) + respacedRight.Values[i]*coeff);
            }

            return new DataSet(_EvenDataXStart, _SamplingDistance, finalY)
            {
                TrueOffset = (_RightWell.OutputData.YOffset - _LeftWell.OutputData.YOffset)*coeff + _LeftWell.OutputData.YOffset
            };
        }

        /// <summary>
        /// Generate Gaussian distributed values.
        /// </summary>
        /// <param name="mean"></param>
        /// <param name="stdDev"></param>
        /// <returns></returns>
        private double RandGaussian(double mean, double stdDev)
        {
            double u1 = _Rand.NextDouble(); //these are uniform(0,1) random doubles
            double u2 = _Rand.NextDouble();
            double randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) *
                         Math.Sin(2.0 * Math.PI * u2); //random normal(0,1)
            return mean + stdDev * randStdNormal; //random normal(mean,stdDev^2)
        }

        /// <summary>
        /// Executes the WellDataUpdated event.
        /// </summary>
        private void OnFullRefresh()
        {
            _IsRefreshing = true;
            try
            {
                OnInputChanged();
            }
            catch (Exception ex)
            {
                OnExceptionOccurred("Error occurred while refreshing well data", ex);
            }
            if(WellDataUpdated != null)
            {
                WellDataUpdated(PartialUpdateTypes.Full);
            }
            _IsRefreshing = false;
        }

        /// <summary>
        /// Executs the WellDataUpdated event with
        /// the specified partial update types.
        /// </summary>
        /// <param name="updateType">The types of partial updates.</param>
        private void OnWellDataUpdated(PartialUpdateTypes updateType)
        {
            if (true == _IsRefreshing) return;

            if (WellDataUpdated != null)
            {
                WellDataUpdated(updateType);
            }
        }

        /// <summary>
        /// Calculate extrapolations only because
        /// input them changed.
        /// </summary>
        private PartialUpdateTypes OnInputChanged()
        {
            return UpdateExtrapolated() | PartialUpdateTypes.Input;
        }

        /// <summary>
        /// Calculates extrapolations and then outputs.
        /// </summary>
        private PartialUpdateTypes UpdateExtrapolated()
        {
            // Extrapolate
            foreach (var well in _Database.Wells.Values)
            {
                well.ExtrapolatedData.Calc(well);
            }

            return UpdateOutput() | PartialUpdateTypes.Extrapolated;
        }

        /// <summary>
        /// Calculates output then performs analysis and
        /// refreshes indexed data.
        /// </summary>
        private PartialUpdateTypes UpdateOutput()
        {
            // Calc
            foreach (var well in _Database.Wells.Values)
            {
                well.OutputData.Calc(well, _ZeroReference, _WindowMin, _WindowMax);
            }

            return UpdateAnalysis() | UpdateIndexedData() | PartialUpdateTypes.Output;
        }

        /// <summary>
        /// Performs the formation analysis on
        /// each well.
        /// </summary>
        private PartialUpdateTypes UpdateAnalysis()
        {
            // Analyze
            foreach (var well in _Database.Wells.Values)
            {
                well.IsoData.Calc(well.Tops, _TopFormationTitle, _BotFormationTitle);
            }

            return PartialUpdateTypes.Analysis;
        }

        /// <summary>
        /// Up/Down samples specific wells to be equally
        /// divided from their start to stop points. Note
        /// that specific well output must already be calculated.
        /// </summary>
        /// <returns></returns>
        private PartialUpdateTypes UpdateIndexedData()
        {
            // No point to continue into expensive respacing
            // if we can't interpolate.
            if (!IsReady() ||
                _ZeroReference == "KB" || 
                _ZeroReference == "SeismicDatum") return PartialUpdateTypes.None;

            var leftIndexRatio = 0d;
            var rightIndexRatio = 0d;
            try
            {
                var left_DTStart = _LeftWell.LogData.First(r => !double.IsNaN(r.Depth)
                    && !double.IsNaN(r.DT1) && r.Depth - _LeftWell.OutputData.YOffset >= _WindowMin
                    && r.Depth - _LeftWell.OutputData.YOffset <= _WindowMax).Depth - _LeftWell.OutputData.YOffset;
                var right_DTStart = _RightWell.LogData.First(r => !double.IsNaN(r.Depth)
                    && !double.IsNaN(r.DT1) && r.Depth - _RightWell.OutputData.YOffset >= _WindowMin
                    && r.Depth - _RightWell.OutputData.YOffset <= _WindowMax).Depth - _RightWell.OutputData.YOffset;
                leftIndexRatio = Math.Min(left_DTStart / _SamplingDistance, right_DTStart / _SamplingDistance);

                var left_DTEnd = _LeftWell.LogData.Last(r => !double.IsNaN(r.Depth)
                    && !double.IsNaN(r.DT1) && r.Depth - _LeftWell.OutputData.YOffset >= _WindowMin
                    && r.Depth - _LeftWell.OutputData.YOffset <= _WindowMax).Depth - _LeftWell.OutputData.YOffset;
                var right_DTEnd = _RightWell.LogData.Last(r => !double.IsNaN(r.Depth)
                    && !double.IsNaN(r.DT1) && r.Depth - _RightWell.OutputData.YOffset >= _WindowMin
                    && r.Depth - _RightWell.OutputData.YOffset <= _WindowMax).Depth - _RightWell.OutputData.YOffset;
                rightIndexRatio = Math.Max(left_DTEnd / _SamplingDistance, right_DTEnd / _SamplingDistance);

                if (leftIndexRatio > rightIndexRatio)
                {
                    throw new Exception("Invalid configuration. Sampling Distance caused indexing to "
                        +"result in decreasing values. Check the sign on the Sampling Distance");
                }
            }
            catch (InvalidOperationException)
            {
                throw new Exception("No DT1 data points for interpolation were found with the "
                    +"selected Window and Zero Reference. Consider changing the Window Min and Max.");
            }
            
            var firstIdx = (int)Math.Ceiling(leftIndexRatio);
            var lastIdx = (int)Math.Floor(rightIndexRatio);
            _EvenDataCount = lastIdx - firstIdx + 1;
            _EvenDataXStart = firstIdx * _SamplingDistance;
            _EvenDataXEnd = lastIdx * _SamplingDistance;

            var origX = new List<double>();
            var leftOrigY = new List<double>();
            var finalX = new List<double>();
            for (int i = 0; i < _LeftWell.LogData.Count; ++i)
            {
                if(!double.IsNaN(_LeftWell.LogData[i].Depth) && !double.IsNaN(_LeftWell.LogData[i].DT1) )
                {
                    var trueDepth = _LeftWell.LogData[i].Depth - _LeftWell.OutputData.YOffset;
                    if (trueDepth >= _WindowMin && trueDepth <= _WindowMax)
                    {
                        origX.Add((trueDepth - _EvenDataXStart) / _SamplingDistance);
                        leftOrigY.Add(_LeftWell.LogData[i].DT1);
                    }
                }
            }

            for (int i = 0; i < _EvenDataCount; ++i)
            {
                finalX.Add(i);
            }

            // Interpolate the log data using code from Wavelet Explorer
            _LeftInterpolatedSet = Respace(origX, leftOrigY, finalX);
            _LeftInterpolatedSet.TrueOffset = _LeftWell.OutputData.YOffset;

            origX.Clear();
            leftOrigY.Clear();
            for (int i = 0; i < _RightWell.LogData.Count; ++i)
            {
                if (!double.IsNaN(_RightWell.LogData[i].Depth) && !double.IsNaN(_RightWell.LogData[i].DT1))
                {
                    var trueDepth = _RightWell.LogData[i].Depth - _RightWell.OutputData.YOffset;
                    if (trueDepth >= _WindowMin && trueDepth <= _WindowMax)
                    {
                        origX.Add((trueDepth - _EvenDataXStart) / _SamplingDistance);
                        leftOrigY.Add(_RightWell.LogData[i].DT1);
                    }
                }
            }

            _RightInterpolatedSet = Respace(origX, leftOrigY, finalX);
            _RightInterpolatedSet.TrueOffset = _RightWell.OutputData.YOffset;

            return UpdateMidInterpolation();
        }

        /// <summary>
        /// Performs the calculation of the mid interpolation
        /// based on option of non-continuous zones.
        /// </summary>
        private PartialUpdateTypes UpdateMidInterpolation()
        {
            if (!IsReady() || _InterpolationLevels < 1 || _LeftInterpolatedSet == null || _RightInterpolatedSet == null)
                return PartialUpdateTypes.None;

            _MidInterpolatedSets.Clear();

            var indexedPairs = new List<InterpPair>(_InterpPairs);
            indexedPairs.Insert(0, new InterpPair() { Left = _LeftInterpolatedSet.FirstValidIdx, Right = _RightInterpolatedSet.FirstValidIdx });
            indexedPairs.Add(new InterpPair() { Left = _LeftInterpolatedSet.LastValidIdx, Right = _RightInterpolatedSet.LastValidIdx });

            for (int i = 1; i < indexedPairs.Count; ++i)
            {
                if (indexedPairs[i - 1].Right > indexedPairs[i].Right)
                {
                    throw new Exception("Invalid Configuration. Interpolation Pairs must not overlap");
                }
            }

            var increment = 1.0 / (_InterpolationLevels + 1);
            for (int i = 0; i < _InterpolationLevels; ++i)
            {
                _MidInterpolatedSets.Add(CalculateInterpStep((i + 1) * increment, indexedPairs));
            }

            return PartialUpdateTypes.Interp;
        }
    }
}
