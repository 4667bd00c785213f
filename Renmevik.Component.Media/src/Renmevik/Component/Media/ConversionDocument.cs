using System;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// A conversion document. Its cues start unset (long.MinValue and long.MaxValue), which
    /// converts the whole input.
    /// </summary>
    public class ConversionDocument : IConversionDocument
    {
        public ConversionDocument()
        {
            CueIn = long.MinValue;
            CueOut = long.MaxValue;
        }

        public Uri InputPath { get; set; }

        public IDocument InputDrawingDocument { get; set; }

        public Uri OutputPath { get; set; }

        public long CueIn { get; set; }

        public long CueOut { get; set; }

        public long SpecialPosition { get; set; }

        public IEncodingProfile EncodingProfile { get; set; }

        public IEncodingOptions EncodingOptions { get; set; }
    }
}
