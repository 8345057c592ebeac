/*
 * Implements IDataService without a database. Its only real work is GenerateDataSets, which builds
 * two random, loosely matched point series for previews. One sequence of bounded steps is shared
 * by both series. Each series then adds its own Y jitter and X spacing, and CombineXY scales the
 * coordinates and pairs them. The well and file operations throw NotSupportedException, the
 * setting methods do nothing, and the events are declared but never raised here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataInterpolator.Model;
using OxyPlot;

namespace DataInterpolator.Design
{
    public class DesignDataService : IDataService
    {
        /// <summary>
        /// Every generator draws from this one Random, so the two series differ only by their own
        /// draws on top of the shared movement.
        /// </summary>
        private static Random _Rand = new Random();

        #region Static Methods

        /// <summary>
        /// Both series use the same movement, so their shapes follow each other. The left series
        /// gets tight spacing (X factor in [0.95, 1.05)) and no Y jitter. The right series gets
        /// wider spacing (factor in [0.75, 1.25)) and Y steps scaled by a factor in [0.5, 1.5). X
        /// is then multiplied by -1 and Y by 10, so X runs negative and Y stays within [-10, 10].
        /// </summary>
        public static void GenerateDataSets(int count, Action<IList<DataPoint>, IList<DataPoint>> callback)
        {
            var movement = GenerateMovement(count);

            var lXValues = VaryXValues(0.0, 5.0, count, 0.1);
            var lYValues = VaryYValues(0.0, movement, 0.0);

            var rXValues = VaryXValues(0.0, 5.0, count, 0.5);
            var rYValues = VaryYValues(0.0, movement, 1.0);

            callback.Invoke(CombineXY(-1.0, lXValues, 10.0, lYValues), CombineXY(-1.0, rXValues, 10.0, rYValues));
        }

        /// <summary>
        /// Returns count step sizes, not positions, for a walk kept inside [-1, 1]. Each step's
        /// scale starts at 0.5 and loses |step|/2 for each of up to four of the most recent steps,
        /// with a floor of 0.05. A run of large moves therefore damps the next one.
        /// </summary>
        private static List<Double> GenerateMovement(int count)
        {
            double max = 1.0;
            double min = -1.0;

            double windowSize = max - min;

            List<double> values = new List<double>();

            double maxVariance = windowSize * 0.1;
            double lastValue = 0.0;

            for (int index = 0; index < count; ++index)
            {
                maxVariance = 0.5;
                // Visits at most the last four entries, because i stops once it reaches
                // values.Count - 5.
                for (int i = values.Count - 1; i >= 0 && i > values.Count - 5; --i)
                {
                    maxVariance -= Math.Abs(values[i]) / windowSize;
                }

                maxVariance = Math.Max(maxVariance, 0.05);

                // Calc new value
                double newValue = _Rand.NextDouble() * windowSize - (lastValue - min);

                // Before this scaling, the raw draw lies in [-(lastValue + 1), 1 - lastValue),
                // which is the step that would land anywhere in [-1, 1). Shrinking it moves the
                // target toward the current position. Example: lastValue 0 and a draw of 0.75 give
                // 0.5, and times 0.5 on the first step that becomes 0.25.
                newValue *= maxVariance;

                // Limit value
                double sumValue = Math.Min(Math.Max(lastValue + newValue, min), max);

                // Stores the step actually taken after clamping, so a running sum of the list
                // reproduces the clamped positions.
                newValue = sumValue - lastValue;

                values.Add(newValue);
                lastValue = sumValue;
            }

            return values;
        }

        /// <summary>
        /// Turns steps into positions starting at startValue. Each step is multiplied by a factor
        /// in [1 - variance/2, 1 + variance/2), and the running value is clamped to [-1, 1] after
        /// every step. With variance 0 the factor is exactly 1, giving the plain running sum.
        /// </summary>
        private static IList<double> VaryYValues(double startValue, List<double> movement, double variance)
        {
            List<double> values = new List<double>();
            double lastValue = startValue;
            
            for (int i = 0; i < movement.Count; ++i)
            {
                double newValue = _Rand.NextDouble() * variance + (1.0 - variance / 2.0);

                newValue *= movement[i];

                lastValue += newValue;

                lastValue = Math.Max(lastValue, -1.0);
                lastValue = Math.Min(lastValue, 1.0);

                values.Add(lastValue);
            }

            return values;
        }

        /// <summary>
        /// Produces count increasing positions, where each step is increment times a factor in [1 -
        /// variance/2, 1 + variance/2). The first value is already one step past startValue, e.g. 0
        /// + 5 × 1.02 = 5.1.
        /// </summary>
        private static IList<double> VaryXValues(double startValue, double increment, int count, double variance)
        {
            List<double> values = new List<double>();
            double lastValue = startValue;

            for (int i = 0; i < count; ++i)
            {
                double newValue = _Rand.NextDouble() * variance + (1.0 - variance / 2.0);

                newValue *= increment;

                lastValue += newValue;

                values.Add(lastValue);
            }

            return values;
        }

        /// <summary>
        /// Pairs x[i] with y[i] after scaling. The loop follows x.Count, so y needs at least as
        /// many entries; this holds in GenerateDataSets because both lists have count entries.
        /// </summary>
        private static IList<DataPoint> CombineXY(double xScale, IList<double> x, double yScale, IList<double> y)
        {
            List<DataPoint> points = new List<DataPoint>();

            for (int i = 0; i < x.Count; ++i)
            {
                points.Add(new DataPoint(xScale * x[i], yScale * y[i]));
            }

            return points;
        }

        #endregion

        #region Events

        ///<inheritdoc/>
        public event Action<string> StatusMessage;
        ///<inheritdoc/>
        public event Action<PartialUpdateTypes> WellDataUpdated;

        #endregion

        #region Input Events

        /// <inheritdoc/>
        public void SetLeftWell(string wellTitle)
        {
            throw new NotSupportedException();
        }
        /// <inheritdoc/>
        public void SetRightWell(string wellTitle)
        {
            throw new NotSupportedException();
        }
        /// <inheritdoc/>
        public void SetSamplingDistance(double distanceFeet)
        {
        }
        /// <inheritdoc/>
        public void SetInterpolationLevels(int levelCount)
        {
        }
        /// <inheritdoc/>
        public void SetInterpolationPairs(IList<InterpPair> pairs)
        {
        }

        #endregion

        #region Output Events

        /// <inheritdoc/>
        public void GetInterpolatedValues(Action<DataSet, IList<DataSet>, DataSet, double, double> callback)
        {
            // Builds a 100-point pair and hands it to an empty lambda; the callback passed in is
            // not invoked.
            GenerateDataSets(100, (left, right) =>
                {
                    // do nothing
                });
        }
        ///<inheritdoc/>
        public void NewDatabase()
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public bool UnsavedChanges()
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public string SaveDatabaseFile(bool showDialog)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public bool LoadDatabaseFile(string filename)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public void ImportLogFiles(IList<string> fileNames)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public void RemoveWells(IList<Guid> wellIDs)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public void GetWellData(Action<IList<Well>> callback)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public void UpdateWell(Guid id, Func<Well, bool> callback)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public bool SetZeroRef(string refPoint)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public void SetTopFormation(string topFormationTitle)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public void SetBotFormation(string botFormationTitle)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public bool SetWindow(double minValue, double maxValue)
        {
            throw new NotSupportedException();
        }
        ///<inheritdoc/>
        public bool ExportInterpolation(ExportInterpInfo exportInfo)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Unused Events

        public event Action<IList<string>, string> LeftFileColumnsUpdated;

        public event Action<IList<string>, string> RightFileColumnsUpdated;

        public event Action InterpolatedValuesUpdated;

        public void SetLeftFile(string filename)
        {
        }
        public void SetLeftFileColumn(string columnName)
        {
        }
        public void SetRightFile(string filename)
        {
        }
        public void SetRightFileColumn(string columnName)
        {
        }

        #endregion
    }
}
