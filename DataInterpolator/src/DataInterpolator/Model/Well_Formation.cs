/*
 * XML-mapped formation top holding a name, depth and time, all written as attributes.
 */
using System.Xml.Serialization;

namespace DataInterpolator.Model
{
    [XmlType("Formation")]
    public class Well_Formation
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public double Depth { get; set; }
        [XmlAttribute]
        public double Time { get; set; }
    }
}
