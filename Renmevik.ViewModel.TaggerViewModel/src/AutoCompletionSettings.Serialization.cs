using System.Collections.Generic;
using System.Runtime.Serialization;
using Renmevik.Common;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// The serialized form of the settings: their version, the names with the time each was last
    /// used, and the stable names of matches, scenes and segments.
    /// </summary>
    public partial class AutoCompletionSettings
    {
        private const string VERSION_KEY = "Version";
        private const string NAMES_KEY = "Names";
        private const string NAME_TIMES_KEY = "NameTimes";
        private const string STABLE_NAMES_FOR_MATCH_KEY = "StableNamesForMatch";
        private const string STABLE_NAMES_FOR_SCENE_KEY = "StableNamesForScene";
        private const string STABLE_NAMES_FOR_SEGMENT_KEY = "StableNamesForSegment";

        protected AutoCompletionSettings(SerializationInfo info, StreamingContext context)
        {
            m_version = info.GetString(VERSION_KEY);
            string[] names = (string[])info.GetValue(NAMES_KEY, typeof(string[]));
            string[] nameTimes = (string[])info.GetValue(NAME_TIMES_KEY, typeof(string[]));
            m_namesForSerialization = new SerializableDictionary<string, string>();
            for (int i = 0; i < names.Length; i++)
            {
                m_namesForSerialization[names[i]] = nameTimes[i];
            }
            m_stableNamesForMatch = (List<string>)info.GetValue(STABLE_NAMES_FOR_MATCH_KEY, typeof(List<string>));
            m_stableNamesForScene = (List<string>)info.GetValue(STABLE_NAMES_FOR_SCENE_KEY, typeof(List<string>));
            m_stableNamesForSegment = (List<string>)info.GetValue(STABLE_NAMES_FOR_SEGMENT_KEY, typeof(List<string>));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(VERSION_KEY, m_version);
            info.AddValue(NAMES_KEY, new List<string>(m_namesForSerialization.Keys).ToArray());
            info.AddValue(NAME_TIMES_KEY, new List<string>(m_namesForSerialization.Values).ToArray());
            info.AddValue(STABLE_NAMES_FOR_MATCH_KEY, m_stableNamesForMatch);
            info.AddValue(STABLE_NAMES_FOR_SCENE_KEY, m_stableNamesForScene);
            info.AddValue(STABLE_NAMES_FOR_SEGMENT_KEY, m_stableNamesForSegment);
        }
    }
}
