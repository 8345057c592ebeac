/*
 * Holds one evenly spaced series of y values in which NaN marks a gap, and at construction records
 * the range of the non-NaN values and where the first and last of them sit. The x position of
 * index i is XOffset + i * XSpacing, and TrueOffset plays no part in these figures.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataInterpolator.Model
{
	public class DataSet
	{
		private List<double> _Values;

		public DataSet(double xOffset, double xSpacing, IEnumerable<double> yVals)
		{
			this.XOffset = xOffset;
			this.XSpacing = xSpacing;

			_Values = new List<double>(yVals);
			// Min and Max throw InvalidOperationException when yVals has no non-NaN value, so a
			// set must hold at least one real number.
			this.MinValues = _Values.Where(v => !double.IsNaN(v)).Min();
			this.MaxValues = _Values.Where(v => !double.IsNaN(v)).Max();

			FirstValidIdx = _Values.FindIndex(v => !double.IsNaN(v));
			// With XOffset 100, XSpacing 0.5 and two leading NaNs, FirstValidIdx is 2 and MinX is
			// 101.
			MinX = this.XOffset + FirstValidIdx * xSpacing;

			LastValidIdx = _Values.FindLastIndex(v => !double.IsNaN(v));
			MaxX = this.XOffset + LastValidIdx * xSpacing;
		}

		public double TrueOffset { get; set; }
		public double XOffset { get; private set; }
		public double XSpacing { get; private set; }

		public List<double> Values
		{
			get { return _Values; }
		}

		/// <summary>
		/// Returns the plain indices 0 to Count-1, not positions scaled by XOffset and XSpacing.
		/// </summary>
		public List<double> XValues
		{
			get
			{
				var vals = new List<double>();
				for (int i = 0; i < _Values.Count; i++)
					vals.Add(i);
				return vals;
			}
		}

		public double MinValues { get; private set; }
		public double MaxValues { get; private set; }

		public double MinX { get; private set; }
		public double MaxX { get; private set; }

		public int FirstValidIdx { get; private set; }
		public int LastValidIdx { get; private set; }
		/// <summary>
		/// Counts the span from first to last valid value, so NaN gaps inside it are included.
		/// </summary>
		public int ValidIdxCount { get { return LastValidIdx - FirstValidIdx + 1; } }
	}
}
