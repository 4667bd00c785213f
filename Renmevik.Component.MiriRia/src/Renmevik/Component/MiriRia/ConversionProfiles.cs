/*
 * Turns a conversion document's encoding profile into the settings of the engine's file renderer.
 * A video is written as H.264 and AAC; a size of 0 keeps the source's, QuickTime960x540 fits the
 * picture in 960 x 540, and a sound profile writes the sound alone.
 */
using df_CorePlayer;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
    internal static class ConversionProfiles
    {
        internal static ConversionSettings CreateSettings(IConversionDocument conversionDocument, SourceInfo source)
        {
            ConversionSettings settings = new ConversionSettings
            {
                OutputPath = conversionDocument.OutputPath.LocalPath,
                CueIn = conversionDocument.CueIn,
                CueOut = conversionDocument.CueOut
            };
            if (conversionDocument.InputPath != null)
            {
                settings.InputPath = conversionDocument.InputPath.LocalPath;
            }
            VideoAudioEncodingProfile videoProfile = conversionDocument.EncodingProfile as VideoAudioEncodingProfile;
            AudioEncodingProfile audioProfile = conversionDocument.EncodingProfile as AudioEncodingProfile;
            if (videoProfile != null)
            {
                settings.Width = (int)videoProfile.VideoSize.Width;
                settings.Height = (int)videoProfile.VideoSize.Height;
                settings.VideoKbps = videoProfile.VideoKbps;
                settings.AudioKbps = videoProfile.AudioKbps;
                if (videoProfile.MediaContainerType == MediaContainerType.QuickTime960x540 && source != null && source.Width > 0 && source.Height > 0)
                {
                    double scale = System.Math.Min(960.0 / source.Width, 540.0 / source.Height);
                    settings.Width = (int)(source.Width * scale);
                    settings.Height = (int)(source.Height * scale);
                }
            }
            else if (audioProfile != null)
            {
                settings.AudioOnly = true;
                settings.AudioKbps = audioProfile.AudioKbps;
                settings.AudioSampleRate = audioProfile.SampleRate;
                settings.AudioChannels = audioProfile.Channels;
            }
            return settings;
        }
    }
}
