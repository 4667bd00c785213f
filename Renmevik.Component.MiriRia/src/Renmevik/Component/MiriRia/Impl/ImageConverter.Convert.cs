/*
 * The other half of ImageConverter: the engine's file renderer rewrites the image as a JPEG that
 * fits in the profile's size, keeping its proportions, with the profile's quality.
 */
using System;
using System.Threading;
using df_CorePlayer;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia.Impl
{
    internal partial class ImageConverter
    {
        public virtual unsafe bool Convert(Uri source, Uri target, ImageEncodingProfile encodingProfile)
        {
            ISourceCache* sourceCache = ISourceCache.Create();
            ICoreFileRenderer* renderer = ICoreFileRenderer.Create(sourceCache);
            try
            {
                SourceInfo info = sourceCache->GetSourceInfo(source.LocalPath);
                if (info == null || !info.HasVideo)
                {
                    return false;
                }
                ConversionSettings settings = new ConversionSettings { InputPath = source.LocalPath, OutputPath = target.LocalPath, ImageQuality = encodingProfile.Quality };
                if (encodingProfile.Width > 0 && encodingProfile.Height > 0)
                {
                    double scale = System.Math.Min((double)encodingProfile.Width / info.Width, (double)encodingProfile.Height / info.Height);
                    settings.Width = System.Math.Max(2, (int)System.Math.Round(info.Width * scale));
                    settings.Height = System.Math.Max(2, (int)System.Math.Round(info.Height * scale));
                }
                bool succeeded = false;
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    if (renderer->Start(settings, null, 0.0, 0.0, 1.0, 1.0, () => { succeeded = true; done.Set(); }, errorCode => done.Set()) != 0)
                    {
                        return false;
                    }
                    done.WaitOne();
                }
                return succeeded;
            }
            finally
            {
                renderer->Release();
                sourceCache->Release();
            }
        }
    }
}
