/*
 * Computes descriptive statistics over the Y values of a list of points in one Calc call,
 * overwriting every property. An empty list leaves everything at zero except Minimum and Maximum,
 * which stay at their extreme sentinel values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxyPlot;

namespace AutoCorrelatorGUI.Model
{
	public class WellStats
	{
		public double Mean { get; set; }
		public double StdError { get; set; }
		public double Median { get; set; }
		public double Mode { get; set; }
		public double StdDev { get; set; }
		public double Variance { get; set; }
		public double Kurtosis { get; set; }
		public double Skewness { get; set; }
		public double Range { get; set; }
		public double Minimum { get; set; }
		public double Maximum { get; set; }
		public double Sum { get; set; }
		public int Count { get; set; }
		public double Norm { get; set; }

		public void Calc(IList<DataPoint> values)
		{
			Mean = 0;
			StdError = 0;
			Median = 0;
			Mode = 0;
			StdDev = 0;
			Variance = 0;
			Kurtosis = 0;
			Skewness = 0;
			Range = 0;
			Minimum = double.MaxValue;
			Maximum = double.MinValue;
			Sum = 0;
			Count = values.Count;
			Norm = 0;

			if(Count == 0)
				return;

			double count = Count;

			// This is a deferred query ordering the largest first. Each First, Last and ElementAt
			// call below enumerates it again over the list.
			var sortedValues = values.OrderByDescending(v => v.Y);

			for (int i = 0; i < values.Count; i++)
			{
				Sum += values[i].Y;
				Norm += values[i].Y * values[i].Y;
			}
			Maximum = sortedValues.First().Y;
			Minimum = sortedValues.Last().Y;
			Range = Maximum - Minimum;
			Mean = Sum / count;
			Norm = Math.Sqrt(Norm);

			for (int i = 0; i < values.Count; i++)
			{
				double diff = values[i].Y - Mean;
				double diffSquared = diff * diff;
				Variance += diffSquared;
				Skewness += diffSquared * diff;
				Kurtosis += diffSquared * diffSquared;
			}
			// Variance is the sample variance, divided by n - 1. Skewness and kurtosis use the
			// bias-adjusted sample forms, with kurtosis reported as the excess over 3.
			Variance /= (count - 1);
			StdDev = Math.Sqrt(Variance);
			StdError = StdDev / Math.Sqrt(count);
			Skewness = (count) / ((StdDev) * (StdDev) * (StdDev) * (count - 1) * (count - 2)) * Skewness;
            Kurtosis = (count) * (count + 1) / ((Math.Pow(StdDev,4)) * (count - 1) * (count - 2) * (count - 3)) * Kurtosis - 3 * (count - 1) * (count - 1) / ((count - 2) * (count - 3));

			// Descending order gives the same middle values. For Y of 1, 4, 2, 3 the order is 4,
			// 3, 2, 1 and medianIndex is 2, so the median averages 3 and 2 to give 2.5.
			int medianIndex = Count / 2;
			if (Count % 2 > 0)
			{
				Median = sortedValues.ElementAt(medianIndex).Y;
			}
			else {
				Median = (sortedValues.ElementAt(medianIndex - 1).Y + sortedValues.ElementAt(medianIndex).Y) / 2;
			}
			// GroupBy keeps first-appearance order and the sort is stable, so on a tie the value
			// seen first wins. With no repeats, the mode is the first point's Y.
			Mode = values.GroupBy(v => v.Y).OrderByDescending(g => g.Count()).First().Key;
		}
	}
}
