/*
 * Sorts wells by a number found by walking a dotted property path with reflection. Compare reads
 * each well through GetValue and flips the sign of the result for a descending sort. GetValue
 * takes one path segment at a time: it looks up the named property and can then index into a list
 * or a dictionary with an integer. A step that fails to resolve gives NaN.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace AutoCorrelatorGUI.Utility
{
    /// <summary>
    /// Compares two wells by the number at SortMemberPath, such as
    /// "Input.Data[3].Y" or "Output.DataStore[-2]", in SortDirection.
    /// A well without that value sorts before the others.
    /// </summary>
    public class WellVMComparer : IComparer
    {
        /// <summary>
        /// A segment is a word, optionally followed by a bracketed integer that may be negative.
        /// For example, "Data[3]" gives name Data and index 3, and "DataStore[-2]" gives index -2.
        /// A segment with a non-integer index does not match.
        /// </summary>
        private static readonly Regex _Segment = new Regex(@"^(?<name>\w+)(\[(?<index>-?\d+)\])?$");

        public string SortMemberPath { get; set; }

        public ListSortDirection SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            int result = GetValue(x).CompareTo(GetValue(y));
            // NaN compares below every number and equal to NaN, so in a descending sort the wells
            // that lack the value come last.
            return SortDirection == ListSortDirection.Ascending ? result : -result;
        }

        private double GetValue(object well)
        {
            object value = well;
            foreach (var part in SortMemberPath.Split('.'))
            {
                var match = _Segment.Match(part.Trim());
                if (value == null || !match.Success)
                    return double.NaN;

                // An unknown property name makes GetProperty return null. The ?. then leaves value
                // null, and GetValue returns NaN.
                value = value.GetType().GetProperty(match.Groups["name"].Value)?.GetValue(value);
                if (match.Groups["index"].Success)
                {
                    int index = int.Parse(match.Groups["index"].Value);
                    var list = value as IList;
                    var dictionary = value as IDictionary;
                    // A list takes only an index from 0 to Count-1, so a negative index such as -2
                    // resolves only through a dictionary that holds the boxed int as a key.
                    if (list != null)
                        value = index >= 0 && index < list.Count ? list[index] : null;
                    else if (dictionary != null)
                        value = dictionary.Contains(index) ? dictionary[index] : null;
                    else
                        value = null;
                }
            }
            return value == null ? double.NaN : Convert.ToDouble(value);
        }
    }
}
