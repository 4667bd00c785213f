using Renmevik.Library.Base;
using Renmevik.Math;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// The drawing area of a video: its frame, in pixels, from the top left corner.
    /// </summary>
    public static class ViewBoxHelper
    {
        public static Rect2 ComputeViewBoxFromMediaProperties(MediaProperties mediaProperties)
        {
            if (mediaProperties == null || mediaProperties.Width == 0 || mediaProperties.Height == 0)
            {
                return new Rect2(false);
            }
            return new Rect2(0, 0, System.Math.Abs(mediaProperties.Width), System.Math.Abs(mediaProperties.Height));
        }
    }
}
