using System;
using Renmevik.Model.Drawing;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// What a converter writes: a media file (InputPath) or a drawing document with its videos
    /// (InputDrawingDocument), from CueIn to CueOut, to OutputPath with an encoding profile.
    /// </summary>
    public interface IConversionDocument
    {
        Uri InputPath { get; set; }

        IDocument InputDrawingDocument { get; set; }

        Uri OutputPath { get; set; }

        long CueIn { get; set; }

        long CueOut { get; set; }

        long SpecialPosition { get; set; }

        IEncodingProfile EncodingProfile { get; set; }

        IEncodingOptions EncodingOptions { get; set; }
    }
}
