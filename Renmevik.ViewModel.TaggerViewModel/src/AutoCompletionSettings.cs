/*
 * Stores name lists for auto-completion and a table that maps each name to a DateTime. The table
 * is kept as strings in NamesForSerialization, and Names converts it to and from SortedDictionary
 * on each access. Validate brings data saved under an older version string up to LATEST_VERSION.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Renmevik.Common;

namespace Renmevik.ViewModel.Tagger
{
    [Serializable]
    public partial class AutoCompletionSettings:BindableObject, IAutoCompletionSettings, ISerializable, IVersionableSettings
    {
        /// <summary>
        /// Holds the only copy of the name table; each value is a DateTime formatted with
        /// DATETIME_FORMAT.
        /// </summary>
        private SerializableDictionary<string, string> m_namesForSerialization;
        private List<string> m_stableNamesForMatch;
        private List<string> m_stableNamesForScene;
        private List<string> m_stableNamesForSegment;

        /// <summary>
        /// Data that never sets Version counts as "1.0", so Validate resets it.
        /// </summary>
        private string m_version = "1.0";
        private const string LATEST_VERSION = "1.2";

        /// <summary>
        /// Seven f digits keep DateTime's full tick precision, so formatting and parsing return the
        /// same value.
        /// </summary>
        private const string DATETIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffZ";

        public AutoCompletionSettings()
        {
            m_namesForSerialization = new SerializableDictionary<string, string>();
            m_stableNamesForMatch = new List<string>();
            m_stableNamesForScene = new List<string>();
            m_stableNamesForSegment = new List<string>();
        }

        public SerializableDictionary<string,string> NamesForSerialization
        {
            get { return m_namesForSerialization; }
            set
            {
                m_namesForSerialization = value;
            }
        } 

        [XmlIgnore]
        public SortedDictionary<string, DateTime> Names
        {
            get 
            {
                // Builds a new dictionary on each read, so changes to the returned object are not
                // stored; a value not in DATETIME_FORMAT makes ParseExact throw.
                SortedDictionary<string, DateTime> dict = null;

                if (m_namesForSerialization != null)
                {
                    dict = new SortedDictionary<string, DateTime>(
                        m_namesForSerialization.ToDictionary(
                        x => x.Key,
                        x => DateTime.ParseExact(x.Value, DATETIME_FORMAT, null, System.Globalization.DateTimeStyles.AdjustToUniversal)));
                }

                return dict;
            }
            set
            {
                // A null value leaves the stored table unchanged, but the change notification is
                // still raised.
                if (value != null)
                {
                    m_namesForSerialization = new SerializableDictionary<string, string>(
                        value.ToDictionary(
                        x => x.Key,
                        x => x.Value.ToString(DATETIME_FORMAT)));
                }

                RaisePropertyChanged("Names");
            }
        }

        public List<string> StableNamesForMatch
        {
            get { return m_stableNamesForMatch; }
            set { m_stableNamesForMatch = value; RaisePropertyChanged("StableNamesForMatch"); }
        }            

        public List<string> StableNamesForScene
        {
            get { return m_stableNamesForScene; }
            set { m_stableNamesForScene = value; RaisePropertyChanged("StableNamesForScene"); }
        }      

        public List<string> StableNamesForSegment
        {
            get { return m_stableNamesForSegment; }
            set { m_stableNamesForSegment = value; RaisePropertyChanged("StableNamesForSegment"); }
        }

        public void Validate()
        {
            // The Version constructor throws on a string it cannot parse.
            Version v = new Version(m_version);
            Version latest = new Version(LATEST_VERSION);

            // Example: "1.1" is below "1.2" but is not "1.0", so the data is kept and only the
            // version is raised; "1.0" replaces the name table and the match and segment lists
            // with empty ones and keeps the scene list.
            if (v < latest)
            {
                if (v == new Version("1.0"))
                {
                    m_namesForSerialization = new SerializableDictionary<string, string>();
                    m_stableNamesForMatch = new List<string>();
                    m_stableNamesForSegment = new List<string>();
                }
            }

            // Set to the latest version on every call, even when the stored version was higher.
            Version = LATEST_VERSION;
        }
        
        public string Version { get { return m_version; } set { m_version = value; } }
    }
}
