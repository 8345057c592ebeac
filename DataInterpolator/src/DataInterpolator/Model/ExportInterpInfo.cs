/*
 * Writes one DataSet as LAS 2.0 text with a depth column and a DT column, and fills the ~Well
 * header from the string properties and the log date. GenerateLAS gets the depth range from
 * StartDepth and StopDepth and formats header values through FormatValue and FormatField. It then
 * builds the data rows in two passes so the columns line up. The depth of row i is XOffset + i *
 * XSpacing + TrueOffset, and NaN values are written as the null value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DataInterpolator.Model
{
	public class ExportInterpInfo
	{
		/// <summary>
		/// Written in the NULL header line, and written in place of any NaN value.
		/// </summary>
		const double __NullValue = -999.25;

		public string Filename { get; set; }

		public string Company { get; set; }
		public string WellTitle { get; set; }
		public string Field { get; set; }
		public string Location { get; set; }
		public string API { get; set; }
		public string Country { get; set; }
		public string County { get; set; }
		public string State { get; set; }
		public string ServiceCompany { get; set; }
		public DateTime LogDate { get; set; }


		/// <summary>
		/// The index is zero-based, and index + 1 is appended to the well title and the API number
		/// so that each exported level gets its own label.
		/// </summary>
		public string GenerateLAS(int index, DataSet data)
		{
			//  Calculate values we're going to export
			double startDepth = StartDepth(data);
			double stopDepth = StopDepth(data);
			double stepLength = data.XSpacing;

			//  Format everything into the LAS file
			var sb = new StringBuilder();
			sb.AppendLine("~Version");
			sb.AppendLine("VERS .        2      : CWLS LAS Version 2.0");
			sb.AppendLine("WRAP .        NO     : One Line per Depth Step  ");
			sb.AppendLine("~Well");
			sb.AppendLine("#MNEM.UNIT      DATA TYPE    INFORMATION");
			sb.AppendLine("#----------   ------------   ------------------------------");
			sb.AppendLine(" STRT.F                   " + FormatValue(startDepth, 12) + "  : START Depth");
			sb.AppendLine(" STOP.F                   " + FormatValue(stopDepth, 12) + "  : STOP DEPTH");
			sb.AppendLine(" STEP.F                   " + FormatValue(stepLength, 12, 5) + "  : STEP LENGTH");
			sb.AppendLine(" NULL.                    " + FormatValue(__NullValue, 12) + "  : NULL VALUE");
			sb.AppendLine(" COMP.     " + FormatField(Company, 27) + "  : COMPANY");
			// With WellTitle "Alpha" and index 0 this writes "Alpha #1", padded to 27 characters.
			sb.AppendLine(" WELL.     " + FormatField(WellTitle, 27, " #" + (index + 1).ToString()) + "  : WELL");
			sb.AppendLine(" FLD .     " + FormatField(Field, 27) + "  : FIELD");
			sb.AppendLine(" LOC .     " + FormatField(Location, 27) + "  : LOCATION");
			sb.AppendLine(" API .     " + FormatField(API, 27, (index + 1).ToString()) + "  : API REFERENCE NUMBER");
			sb.AppendLine(" CTRY.     " + FormatField(Country, 27) + "  : COUNTRY             ");
			sb.AppendLine(" CNTY.     " + FormatField(County, 27) + "  : COUNTY              ");
			sb.AppendLine(" STAT.     " + FormatField(State, 27) + "  : STATE               ");
			sb.AppendLine(" SRVC.     " + FormatField(ServiceCompany, 27) + "  : SERVICE COMPANY  ");
			sb.AppendLine(" DATE.     " + FormatField(LogDate.ToString("MM-dd-yyyy"), 27) + "  : LOG DATE          ");
			sb.AppendLine("~Curve");
			sb.AppendLine("#MNEM.UNIT       API CODE    CURVE DESCRIPTION");
			sb.AppendLine("#----------   ------------   ------------------------------");
			sb.AppendLine(" DEPT .F                                :DEPTH");
			sb.AppendLine(" DT   .US/F   60 520 32 00              :2 SONIC TRANSIT TIME");
			sb.AppendLine("~Other");
			sb.AppendLine("# ");
			sb.AppendLine("# ");

			//  Now we'll generate our actual data. We need to do this in a few stages to make it line up nicely
			var colWidths = new List<int>(2);
			var xStrs = new List<string>();
			var yStrs = new List<string>();
			colWidths.Add(5);
			colWidths.Add(5);

			//  Strings!
			for (int i = 0; i < data.Values.Count; i++)
			{
				// The depth includes TrueOffset, so these rows agree with the STRT and STOP values
				// written above.
				var x = data.XOffset + i * data.XSpacing + data.TrueOffset;
				// A maxChars of -1 turns off padding, so the string length measures the width the
				// value needs.
				var xStr = FormatValue(x, -1);
				var yStr = FormatValue(data.Values[i], -1);

				// Each column ends as wide as its longest string, and never narrower than 5
				// characters.
				colWidths[0] = Math.Max(colWidths[0], xStr.Length);
				colWidths[1] = Math.Max(colWidths[1], yStr.Length);

				xStrs.Add(xStr);
				yStrs.Add(yStr);
			}

			//  Add padding between columns
			for (int i = 1; i < colWidths.Count; i++)
				colWidths[i] += 4;

			// The header starts with '#' and each data row starts with a space, so both use one
			// leading character and the labels sit over the right-aligned columns.
			sb.AppendLine("#" + "DEPT".PadLeft(colWidths[0]) + "DT".PadLeft(colWidths[1]));
			sb.AppendLine("~A");

			for (int i = 0; i < data.Values.Count; i++)
				sb.AppendLine(" " + xStrs[i].PadLeft(colWidths[0]) + yStrs[i].PadLeft(colWidths[1]));

			return sb.ToString();
		}

		/// <summary>
		/// The first depth of a level, as the LAS file gives it.
		/// </summary>
		public static double StartDepth(DataSet data)
		{
			// Row 0 always lies at XOffset, even when it is NaN, because leading NaNs are not
			// skipped here.
			return data.XOffset + data.TrueOffset;
		}

		/// <summary>
		/// The depth of a level's last row, as the LAS file gives it.
		/// </summary>
		public static double StopDepth(DataSet data)
		{
			// With XOffset 100, XSpacing 0.5, five values and TrueOffset 10, this gives 100 + 4 *
			// 0.5 + 10 = 112.
			return data.XOffset + (data.Values.Count - 1) * data.XSpacing + data.TrueOffset;
		}

		/// <summary>
		/// Shortens the prefix so that prefix plus suffix fits in max, then pads on the right. With
		/// max 27 and the suffix " #12" (4 characters), at most 23 characters of the prefix are
		/// kept.
		/// </summary>
		private string FormatField(string prefix, int max, string suffix = "")
		{
			//  Prefix can't make the whole thing too long
			prefix = prefix.Substring(0, Math.Min(max - suffix.Length, prefix.Length));

			return (prefix + suffix).PadRight(max);
		}

		/// <summary>
		/// Writes the value in fixed-point form with numDec decimals and left-pads it when maxChars
		/// is positive. For example, 12.3 with maxChars 12 becomes "12.3000" behind five spaces.
		/// </summary>
		private string FormatValue(double value, int maxChars, int numDec = 4)
		{
			// Make sure that values are in the right range
			if (double.IsNaN(value))
				value = __NullValue;

			string decimalFormat = "F" + numDec;
			string valueStr = value.ToString(decimalFormat);
			if (maxChars > 0)
				valueStr = valueStr.PadLeft(maxChars);

			return valueStr;
		}
	}
}
