/*
 * Defines the well record saved to XML and the database that holds wells keyed by Guid.
 * WellDatabase exposes its wells twice: Wells is a change-observed dictionary used at runtime, and
 * WellList is an array view that XmlSerializer reads and writes. Any change to the dictionary
 * marks the database as having unsaved changes, and Load and Save clear that flag once the file
 * work succeeds.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using OxyPlot;

namespace DataInterpolator.Model
{
    public class Well
    {
        /// <summary>
        /// ID is regenerated on every construction and is not serialized, so a well gets a new ID
        /// each time a database is loaded. The runtime result objects are created here, but Tops
        /// and LogData stay null until assigned or deserialized.
        /// </summary>
        public Well()
        {
            ID = Guid.NewGuid();

            ExtrapolatedData = new Well_ExtrapolatedData();
            OutputData = new Well_OutputData();
            IsoData = new Well_IsoData();
        }

        #region Serialized Values

        [XmlIgnore]
        public Guid ID { get; private set; }

        [XmlAttribute]
        public string Title { get; set; }

        public double TimeDatum { get; set; }

        public double KB { get; set; }
        public double SampleRate { get; set; }

        public double SeismicDatum { get; set; }
        public double SeismicVelocity { get; set; }

        public Well_Tops Tops { get; set; }

        public Well_LogData LogData { get; set; }

        #endregion

        #region Runtime Values

        [XmlIgnore]
        public Well_ExtrapolatedData ExtrapolatedData { get; set; }

        [XmlIgnore]
        public Well_OutputData OutputData { get; set; }

        [XmlIgnore]
        public Well_IsoData IsoData { get; set; }

        #endregion
    }

    public class WellDatabase
    {
        public WellDatabase()
        {
            Wells = new Common.Utility.ObservableDictionary<Guid, Well>();

            UnsavedChanges = false;
        }

        [XmlIgnore]
        public string Filename { get; set; }

        [XmlIgnore]
        public bool UnsavedChanges { get; set; }

        private Common.Utility.ObservableDictionary<Guid, Well> _Wells;

        [XmlIgnore]
        public Common.Utility.ObservableDictionary<Guid, Well> Wells
        {
            get { return _Wells; }
            // Moves the change handler from the old dictionary to the new one, so only the current
            // dictionary can set UnsavedChanges.
            set
            {
                if (_Wells != null)
                {
                    _Wells.CollectionChanged -= Wells_CollectionChanged;
                }

                _Wells = value;

                if (_Wells != null)
                {
                    _Wells.CollectionChanged += Wells_CollectionChanged;
                }
            }
        }
        [XmlArray("Wells")]
        [XmlArrayItem("Well")]
        public Well[] WellList
        {
            get { return Wells.Values.ToArray(); }
            // Replaces the whole dictionary and keys each well by its ID; if wells share an ID,
            // only the last one is kept.
            set
            {
                Wells = new Common.Utility.ObservableDictionary<Guid, Well>();
                foreach (Well w in value)
                {
                    Wells[w.ID] = w;
                }
            }
        }

        private void Wells_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UnsavedChanges = true;
        }

        public void Load(string filename)
        {
            if (!System.IO.File.Exists(filename))
            {
                throw new System.IO.FileNotFoundException("Could not find file: " + filename);
            }

            XmlSerializer serial = new XmlSerializer(typeof(WellDatabase));

            using(var stream = new System.IO.FileStream(filename, System.IO.FileMode.Open))
            {
                // Only the wells are copied out of the deserialized instance, and assigning
                // WellList rebuilds Wells in this object.
                WellDatabase loadedDatabase = (WellDatabase)serial.Deserialize(stream);

                WellList = loadedDatabase.WellList;
            }

            // Filename and the clean state are set only after deserialization succeeds.
            // UnsavedChanges is cleared after the copy so that notifications raised while
            // rebuilding do not leave it set.
            Filename = filename;
            UnsavedChanges = false;
        }

        /// <summary>
        /// Saves to the current Filename and turns any failure, including a null Filename, into
        /// false.
        /// </summary>
        public bool Save()
        {
            try
            {
                Save(Filename);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save(string filename)
        {
            // Rebuilds Wells from its own values before the filename check, so the dictionary
            // instance is replaced even when the save then fails.
            WellList = Wells.Values.ToArray();

            if (filename == null)
            {
                throw new System.IO.FileNotFoundException("No filename specified");
            }

            XmlSerializer serial = new XmlSerializer(typeof(WellDatabase));

            // FileMode.Create truncates an existing file. Only WellList is written, because the
            // other public members are marked XmlIgnore.
            using (var stream = new System.IO.FileStream(filename, System.IO.FileMode.Create))
            {
                serial.Serialize(stream, this);
            }

            Filename = filename;
            UnsavedChanges = false;
        }

        /// <summary>
        /// Linear search by title that returns the first match in dictionary order, or Guid.Empty
        /// when there is no dictionary or no match.
        /// </summary>
        public Guid TitleToID(string title)
        {
            if (_Wells == null) return Guid.Empty;

            foreach(var well in _Wells.Values)
            {
                if (well.Title == title)
                {
                    return well.ID;
                }
            }

            return Guid.Empty;
        }
    }
}
