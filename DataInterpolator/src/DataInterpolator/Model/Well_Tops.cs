/*
 * Holds a well's formation tops and looks them up by name with linear scans. With duplicate names
 * the indexer returns the first match, and a missing name throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataInterpolator.Model
{
    [XmlType("Tops")]
    public class Well_Tops
    {
        public Well_Tops()
        {
            Formations = new List<Well_Formation>();
        }

        public List<Well_Formation> Formations { get; set; }

        public Well_Formation this[string title]
        {
            get
            {
                int index = Formations.FindIndex(w => w.Name == title);

                if (index < 0)
                {
                    throw new KeyNotFoundException();
                }

                return Formations[index];
            }
        }

        public bool Contains(string title)
        {
            return Formations.Count(w => w.Name == title) > 0;
        }
    }
}
