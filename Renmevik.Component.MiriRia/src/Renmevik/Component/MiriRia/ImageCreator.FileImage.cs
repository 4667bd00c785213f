/*
 * The other half of ImageCreator: it opens the video through the engine and writes the frame at
 * the descriptor's position (rounded down to a frame) as a JPEG whose longer side is MaxSize. The
 * engine shows the picture turned upright, so the orientation needs no further turn.
 */
using System;
using df_CorePlayer;
using df_MixerSourcePlugIn;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
    public partial class ImageCreator
    {
        public virtual unsafe bool CreateFileImage(Uri mediaUri, FrameRate frameRate, VideoOrientationEnum orientation, ThumbnailDescriptor thumbnailDescriptor)
        {
            string path = mediaUri.IsFile ? mediaUri.LocalPath : mediaUri.AbsoluteUri;
            ISourceCache* sourceCache = ISourceCache.Create();
            ICorePlayer* player = ICorePlayer.Create(sourceCache, null);
            IMediaManager* timeline = IMediaManager.Create();
            ITimelineObject* video = null;
            try
            {
                SourceInfo info = sourceCache->GetSourceInfo(path);
                if (info == null || !info.HasVideo)
                {
                    return false;
                }
                bool isTurned = info.Rotation == 90 || info.Rotation == 270;
                int width = isTurned ? info.Height : info.Width;
                int height = isTurned ? info.Width : info.Height;
                double scale = thumbnailDescriptor.MaxSize > 0.0 ? thumbnailDescriptor.MaxSize / System.Math.Max(width, height) : 1.0;
                long position = thumbnailDescriptor.Position;
                long frame = frameRate != null ? frameRate.AverageTimePerFrameRoundedAsLong : 0L;
                if (frame > 0L)
                {
                    position -= position % frame;
                }
                video = timeline->CreateVideoTimelineObject(path, 0L, info.Duration, 0L);
                ICorePlayerImage* image;
                if (player->GetImage(timeline, position, System.Math.Max(2, (int)System.Math.Round(width * scale)), System.Math.Max(2, (int)System.Math.Round(height * scale)), 0.0, 0.0, 1.0, 1.0, &image) != 0)
                {
                    return false;
                }
                int result = image->SaveJpeg(thumbnailDescriptor.DestPath.LocalPath, thumbnailDescriptor.Quality);
                image->Release();
                return result == 0;
            }
            finally
            {
                if (video != null)
                {
                    video->Release();
                }
                timeline->Release();
                player->Release();
                sourceCache->Release();
            }
        }
    }
}
