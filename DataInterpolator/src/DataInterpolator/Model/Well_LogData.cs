/*
 * Stores a well log as five parallel column lists and presents each index as a row object.
 * LogDataRow either holds its own five values, when built with no arguments, or is a live view
 * that reads and writes one index of the parent's lists. Add takes a row and appends each field to
 * its column, which keeps the columns the same length. The indexer and enumerator hand out live
 * views. Because the class implements IEnumerable, XmlSerializer treats it as a collection of rows
 * and rebuilds it through Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataInterpolator.Model
{
    [XmlType("LogData")]
    public class Well_LogData : System.Collections.IEnumerable, IEnumerable<Well_LogData.LogDataRow>
    {
        public Well_LogData()
        {
            Time = new List<double>();
            Depth = new List<double>();
            DT1 = new List<double>();
            RhoB1 = new List<double>();
            Velocity = new List<double>();
        }

        /// <summary>
        /// Copies each row field into the column of the same name; the usual input is a detached
        /// row built with the parameterless constructor.
        /// </summary>
        public void Add(LogDataRow row)
        {
            Time.Add(row.Time);
            Depth.Add(row.Depth);
            DT1.Add(row.DT1);
            RhoB1.Add(row.RhoB1);
            Velocity.Add(row.Velocity);
        }

        /// <summary>
        /// Counts the Time column only and assumes the other lists match it.
        /// </summary>
        public int Count { get { return Time.Count; } }

        [XmlIgnore]
        public LogDataRow this[int index]
        {
            get
            {
                // Bounds are checked against Time alone, so a shorter column would fail later
                // inside the row accessors.
                if (index < 0 || index >= Time.Count)
                {
                    throw new IndexOutOfRangeException();
                }
                // Returns a new view on every call, and writing through that view changes the
                // stored columns.
                return new LogDataRow(this, index);
            }
        }

        // Note: Normally, we wouldn't serialize these data in this manner
        // since it's very memory intensive, but the plotting library
        // already has this data in these structures, and it makes a 
        // lot of the code simpler.
        [XmlArray("TimeValues")]
        [XmlArrayItem("Value")]
        public List<double> Time { get; set; }

        [XmlArray("DepthValues")]
        [XmlArrayItem("Value")]
        public List<double> Depth { get; set; }

        [XmlArray("DT1Values")]
        [XmlArrayItem("Value")]
        public List<double> DT1 { get; set; }

        [XmlArray("RhoB1Values")]
        [XmlArrayItem("Value")]
        public List<double> RhoB1 { get; set; }

        [XmlArray("VelocityValues")]
        [XmlArrayItem("Value")]
        public List<double> Velocity { get; set; }

        /// <summary>
        /// Re-reads Time.Count on every step, so rows appended during enumeration are also yielded.
        /// </summary>
        public IEnumerator<LogDataRow> GetEnumerator()
        {
            for (int t = 0; t < Time.Count; ++t)
            {
                yield return new LogDataRow(this, t);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Each accessor first checks _InternalData. Non-null means a detached row; null means a
        /// view bound to _LogData at _Index.
        /// </summary>
        public class LogDataRow
        {
            // PRIVATE
            private readonly Well_LogData _LogData;
            private readonly int _Index;
            /// <summary>
            /// Layout of the detached values: 0 Time, 1 Depth, 2 DT1, 3 RhoB1, 4 Velocity.
            /// </summary>
            private readonly double[] _InternalData;

            /// <summary>
            /// Creates a detached row with all five values zero, which XmlSerializer needs and
            /// which is also how rows are built for Add.
            /// </summary>
            public LogDataRow()
            {
                _InternalData = new double[5];
            }

            /// <summary>
            /// Creates a bound view. Nothing is copied, and the index is not checked until a
            /// property is used.
            /// </summary>
            public LogDataRow(Well_LogData logData, int index)
            {
                _LogData = logData;
                _Index = index;
            }

            [XmlAttribute]
            public double Time
            {
                get
                {
                    if (_InternalData != null)
                    {
                        return _InternalData[0];
                    }
                    return _LogData.Time[_Index];
                }
                set
                {
                    if (_InternalData != null)
                    {
                        _InternalData[0] = value;
                        return;
                    }
                    // Writes straight into the parent's column, so the change is visible to every
                    // other view of this index.
                    _LogData.Time[_Index] = value;
                }
            }

            [XmlAttribute]
            public double Depth
            {
                get
                {
                    if (_InternalData != null)
                    {
                        return _InternalData[1];
                    }
                    return _LogData.Depth[_Index];
                }
                set
                {
                    if (_InternalData != null)
                    {
                        _InternalData[1] = value;
                        return;
                    }
                    _LogData.Depth[_Index] = value;
                }
            }

            [XmlAttribute]
            public double DT1
            {
                get
                {
                    if (_InternalData != null)
                    {
                        return _InternalData[2];
                    }
                    return _LogData.DT1[_Index];
                }
                set
                {
                    if (_InternalData != null)
                    {
                        _InternalData[2] = value;
                        return;
                    }
                    _LogData.DT1[_Index] = value;
                }
            }

            [XmlAttribute]
            public double RhoB1
            {
                get
                {
                    if (_InternalData != null)
                    {
                        return _InternalData[3];
                    }
                    return _LogData.RhoB1[_Index];
                }
                set
                {
                    if (_InternalData != null)
                    {
                        _InternalData[3] = value;
                        return;
                    }
                    _LogData.RhoB1[_Index] = value;
                }
            }

            [XmlAttribute]
            public double Velocity
            {
                get
                {
                    if (_InternalData != null)
                    {
                        return _InternalData[4];
                    }
                    return _LogData.Velocity[_Index];
                }
                set
                {
                    if (_InternalData != null)
                    {
                        _InternalData[4] = value;
                        return;
                    }
                    _LogData.Velocity[_Index] = value;
                }
            }
        }
    }
}
