using System.Collections.Generic;

namespace Renmevik.Component.TaggingSession
{
    /// <summary>
    /// A tagging event as a shared tagging session exchanges it: label, description, cue points
    /// (reference time), colour (a ColorTag name) and keywords (each a list of terms).
    /// </summary>
    public class EventDescription
    {
        public string Label { get; set; }

        public string Description { get; set; }

        public long CueIn { get; set; }

        public long CueOut { get; set; }

        public string Color { get; set; }

        public List<List<string>> Keywords { get; set; }
    }
}
