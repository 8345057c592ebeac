/*
 * Reads a fixed-width text table into one array per column, plus a negated depth row, then
 * projects a chosen column onto an index grid. ParseFile must run first, because SetSelectedColumn
 * and UpdateIndexedData read the names and arrays it fills. The column names come from the seventh
 * line and the values from the eleventh line onward. After parsing, the depth and every column are
 * trimmed to the same rows, so that RowData[i] and ColumnData[c][i] describe one row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DataInterpolator.Model
{
	public class InputFile
	{
		#region Constructor

		public InputFile(string filename)
		{
			this.Parsed = false;
			this.Filename = filename;
			this.IndexedXValues = new List<double>();
			this.IndexedYValues = new List<double>();
		}
		#endregion	//  Constructor

		#region Properties

		public int RowCount { get; set; }

		public bool Parsed { get; private set; }
		public string Filename { get; private set; }
		public string SelectedColumn { get; private set; }
		public string[] ColumnNames { get; set; }
		public double[][] ColumnData { get; set; }
		public double[] RowData { get; set; }

		public List<double> IndexedXValues { get; private set; }
		public List<double> IndexedYValues { get; private set; }

		#endregion	//  Properties

		#region Methods


		/// <summary>
		/// Matches names without regard to case and returns the first match, or -1.
		/// </summary>
		private int GetColumnIndex(string columnName)
		{
			for (int i = 0; i < ColumnNames.Length; i++)
			{
				if (string.Equals(columnName, ColumnNames[i], StringComparison.OrdinalIgnoreCase))
					return i;
			}

			return -1;
		}

		/// <summary>
		/// An unknown name is ignored, and the earlier selection stays in place.
		/// </summary>
		public void SetSelectedColumn(string columnName)
		{
			if (GetColumnIndex(columnName) == -1)
				return;

			this.SelectedColumn = columnName;
		}

		/// <summary>
		/// Both lists are cleared together and filled in step, so they stay parallel. If the
		/// selected column is not found, they keep their old contents.
		/// </summary>
		public void UpdateIndexedData(double indexStart, double indexSpacing)
		{
			int colIndex = GetColumnIndex(this.SelectedColumn);

			if (colIndex == -1)
				return;

			this.IndexedXValues.Clear();
			this.IndexedYValues.Clear();
			for (int i = 0; i < this.RowCount; i++)
			{
				if (!double.IsNaN(this.ColumnData[colIndex][i]))
				{
					// Maps depth onto grid units: with RowData -1000, indexStart -1010 and spacing
					// 0.5 this gives 20.
					this.IndexedXValues.Add((this.RowData[i] - indexStart) / indexSpacing);
					this.IndexedYValues.Add(this.ColumnData[colIndex][i]);
				}
			}
		}

		/// <summary>
		/// The first field is 10 characters wide and each later field is 15. A 40-character line
		/// gives the fields [0,10), [10,25) and [25,40). A 39-character line gives only two fields,
		/// because a partial last field is dropped.
		/// </summary>
		private string[] SeparateLine(string line)
		{
			if (line.Length < 10)
				return null;

			int lastIdx = 0;
			var lineParts = new List<string>();
			for (int i = 10; i <= line.Length; i += 15)
			{
				lineParts.Add(line.Substring(lastIdx, i-lastIdx).Trim());
				lastIdx = i;
			}

			return lineParts.ToArray();
		}

		/// <summary>
		/// Finds the first and last entries that are neither zero nor NaN, and gives -1 for both
		/// when there are none.
		/// </summary>
		private void FindLeadTrailZeros(List<double> data, out int firstValid, out int lastValid)
		{
			firstValid = data.FindIndex(val => val != 0 && !double.IsNaN(val));
			lastValid = data.FindLastIndex(val => val != 0 && !double.IsNaN(val));
		}

		public void ParseFile()
		{
			if (this.Parsed)
				return;

			if (!File.Exists(Filename))
				throw new FileNotFoundException("Could not find file: " + Filename);

			var readLines = File.ReadAllLines(Filename);
			if (readLines.Length < 12)
				throw new FileLoadException("Error loading file. Invalid format.", Filename);

			//  Get some info...
			var colNames = new List<string>(SeparateLine(readLines[6]));
			var colData = new List<List<double>>();
			for (int i = 0; i < colNames.Count; i++)
				colData.Add(new List<double>());

			for (int i = 10; i < readLines.Length; i++)
			{
				var colVals = SeparateLine(readLines[i]);
				// A row whose field count differs from the header is skipped, so every column
				// keeps the same length.
				if (colVals == null || colVals.Length != colNames.Count)
					continue;

				for (int c = 0; c < colVals.Length; c++)
				{
					double val = double.NaN;
					// A field that fails to parse becomes NaN, and so does the marker -9999.25.
					if (!double.TryParse(colVals[c], out val))
						val = double.NaN;

					//  Substitute NaNs for unknown values
					if (val == -9999.25)
						val = double.NaN;

					colData[c].Add(val);
				}
			}

			//  Convert Depth to be a "distance from sea level"
			List<double> rowData = null;
			// Walks backward so that RemoveAt does not shift columns still to be visited. Because
			// every DEPTH match replaces rowData, the lowest-index DEPTH column is the one kept,
			// with its sign flipped (1500 becomes -1500).
			for (int i = colNames.Count - 1; i >= 0; i--)
			{
				if (string.Equals("DEPTH", colNames[i], StringComparison.OrdinalIgnoreCase))
				{
					rowData = colData[i];
					for (int j = 0; j < rowData.Count; j++)
						rowData[j] *= -1;

					colData.RemoveAt(i);
					colNames.RemoveAt(i);
				}

				//  Also remove "TIME" column
				else if (string.Equals("TIME", colNames[i], StringComparison.OrdinalIgnoreCase))
				{
					colData.RemoveAt(i);
					colNames.RemoveAt(i);
				}
			}

			//  Remove all leading & trailing NaN values from our columns
			int firstValidIdx = 0;
			int lastValidIdx = 0;
			// Trims to the rows between the first and last depth that is neither zero nor NaN. The
			// tail is removed before the head so that lastValidIdx still points at the right row.
			FindLeadTrailZeros(rowData, out firstValidIdx, out lastValidIdx);
			rowData.RemoveRange(lastValidIdx+1, rowData.Count - (lastValidIdx+1));
			rowData.RemoveRange(0, firstValidIdx);

			for (int i = 0; i < colData.Count; i++)
			{
				colData[i].RemoveRange(lastValidIdx + 1, colData[i].Count - (lastValidIdx + 1));
				colData[i].RemoveRange(0, firstValidIdx);
			}

			//  Convert into an array, so we can access it more quickly later
			this.RowData = rowData.ToArray();
			this.RowCount = rowData.Count;
			this.ColumnData = new double[colData.Count][];
			for (int i = 0; i < colData.Count; i++)
			{
				//  Mark leading & trailing invalid values as NaN for this column only
				FindLeadTrailZeros(colData[i], out firstValidIdx, out lastValidIdx);
				for (int j = 0; j < firstValidIdx; j++)
					colData[i][j] = double.NaN;
				for (int j = lastValidIdx + 1; j < colData[i].Count; j++)
					colData[i][j] = double.NaN;

				this.ColumnData[i] = colData[i].ToArray();
			}

			this.ColumnNames = colNames.ToArray();
			// The first remaining column is selected by default. Setting Parsed makes any later
			// call return at once.
			this.SelectedColumn = colNames[0];
			this.Parsed = true;
		}
		#endregion	//  Methods
	}
}
