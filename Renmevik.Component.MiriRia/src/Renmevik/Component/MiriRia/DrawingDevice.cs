/*
 * Holds the data of a request for an image of the video. GetImageParams carries the video
 * position, the pixel size and a GetImageClientObject; that object keeps the thumbnail descriptor,
 * drawing document, completion handler, client object and three rectangles. DrawingDevice owns a
 * native implementation pointer that Destructor releases on Dispose. Most drawing calls do nothing
 * here, while BeginDrawing reads the view box and view port from the composition view before
 * handing off, and two flags report whether video or an image has been rendered. FormatTime turns
 * counts of ten million units per second into readable text.
 */
using System;
using System.Runtime.InteropServices;
using Renmevik.Math;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using System.Runtime.CompilerServices;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// MiriRia.GetImageClientObject
    /// </summary>
    public class GetImageClientObject
    {
        public GetImageClientObject(ThumbnailDescriptor thumbnailDescriptor, Renmevik.Model.Drawing.IDocument drawingDocument, CreateFileImageCompletedHandler completedHandler,
            ICreateFileImageClientObject clientObject, Rect2 viewPort, Rect2 viewBox, Rect2 imageRect)
        {
            // Arguments are stored as given, without null checks, in public fields that callers
            // may overwrite later.
            m_thumbnailDescriptor = thumbnailDescriptor;
            m_drawingDocument = drawingDocument;
            m_completedHandler = completedHandler;
            m_clientObject = clientObject;
            m_viewPort = viewPort;
            m_viewBox = viewBox;
            m_imageRect = imageRect;
        }

        public ThumbnailDescriptor m_thumbnailDescriptor;

        public Renmevik.Model.Drawing.IDocument m_drawingDocument;

        public CreateFileImageCompletedHandler m_completedHandler;

        public ICreateFileImageClientObject m_clientObject;

        public Rect2 m_viewPort;

        public Rect2 m_viewBox;

        public Rect2 m_imageRect;
    }

    /// <summary>
    /// MiriRia.GetImageParams
    /// </summary>
    public class GetImageParams
    {
        public GetImageParams(long videoPosition, int width, int height, GetImageClientObject getImageClientObject)
        {
            // No validation is done, so zero or negative sizes and any position are accepted.
            m_videoPosition = videoPosition;
            m_width = width;
            m_height = height;
            m_getImageClientObject = getImageClientObject;
        }

        public long m_videoPosition;
        
        public int m_width;

        public int m_height;

        public GetImageClientObject m_getImageClientObject;
    }

    /// <summary>
    /// MiriRia.DrawingDevice class
    /// </summary>
    public partial class DrawingDevice : IDrawingDevice
    {
        #region Construction & Destruction

        #region Destructors & Disposers

        #region Destructor Dispose

        /// <summary>
        /// Destructor.
        /// <para>Releases unmanaged resources and performs other cleanup operations</para>
        /// </summary>
        private unsafe void Destructor()
        {
            // Reads the pointer once, so both release steps act on the same value.
            DrawingDeviceImpl* impl = m_pimpl;
            if (impl != null)
            {
                // Runs Module1.flr on the implementation, then frees its 160-byte block; the
                // pointer is cleared afterwards, so a second call skips both steps.
                Module1.flr((impl));
                Module1.delete((impl), 160uL);
            }
            m_pimpl = null;
            // Keeps this object reachable until the native release has finished.
            GC.KeepAlive(this);
        }


        #endregion

        #region dispose

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Inner Dispose method.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The native release happens only on an explicit Dispose, never when disposing is
            // false.
            if (disposing)
            {
                this.Destructor();
            }
        }


        #endregion

        #endregion

        #endregion Construction & Destruction

        #region IDrawingDevice Members 
        #region Public Members

        #region Methods

        #region AddVisualObjectToParent

        public virtual void AddVisualObjectToParent(IVisualObject visualObjectToAdd, IGroupVisualObject parent)
        {
        }

        #endregion

        #region RemoveVisualObjectFromParent

        public virtual void RemoveVisualObjectFromParent(IVisualObject visualObjectToRemove, IGroupVisualObject parent)
        {
        }

        #endregion

        #region IsVisualObjectAddedToParent

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsVisualObjectAddedToParent(IVisualObject visualObject, IGroupVisualObject parent)
        {
            // Always true, whatever object and parent are passed.
            return true;
        }

        #endregion

        #region BeginDrawing

        /// <summary>
        /// Begin a new drawing.
        /// </summary>
        /// <returns>True if the action succeeds.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool BeginDrawing()
        {
            // Both rectangles default to the unit rectangle and are used as they are when the
            // composition view has no view box manager.
            Rect2 viewBox = new Rect2(0.0, 0.0, 1.0, 1.0);
            Rect2 viewPort = new Rect2(0.0, 0.0, 1.0, 1.0);

            // m_compositionView must be set before BeginDrawing is called, because a null view
            // throws here.
            IViewBoxManager manager = m_compositionView.ViewBoxManager;
            if (manager != null)
            {
                viewBox = manager.ViewBox;
                viewPort = manager.ViewPort;
            }

            // The view port is passed first and the view box second, the reverse of the order in
            // which they are declared above.
            return BeginDrawingInternal(viewPort, viewBox);
        }

        #endregion

        #region BeginDrawGroup

        public virtual void BeginDrawGroup(IGroupVisualObject groupVisualObject)
        {
        }

        #endregion

        #region EndDrawGroup

        public virtual void EndDrawGroup(IGroupVisualObject groupVisualObject)
        {
        }

        #endregion

        #region BeginDrawVideoComposition

        public virtual void BeginDrawVideoComposition(IVideoCompositionVisualObject videoCompositionVisualObject, long start, long end, Rect2 destRect)
        {
        }

        #endregion

        #region EndDrawVideoComposition

        public virtual void EndDrawVideoComposition(IVideoCompositionVisualObject videoCompositionVisualObject)
        {
        }

        #endregion

        #region DrawGroup

        public virtual void DrawGroup(IGroupVisualObject groupVisualObject)
        {
        }

        #endregion

        #region DrawLiveVideo

        public virtual void DrawLiveVideo(ILiveVideoVisualObject liveVideoVisualObject, Rect2 srcRect, Rect2 destRect, VideoOrientation orientation)
        {
            // Throws on every call, so live video cannot be drawn through this device.
            throw new NotImplementedException();
        }

        #endregion

        #region HideVisualObject

        public virtual void HideVisualObject(IVisualObject visualObject)
        {
        }
        #endregion

        #endregion

        #region Properties

        #region RootVisualObject

        public virtual IGroupVisualObject RootVisualObject
       	{
       		get
       		{
       			// Always null, so callers must handle a device with no root visual object.
       			return null;
       		}
       	}

        #endregion

        #endregion

        #region HasRenderedVideo

        /// <summary>
        /// Checks if the drawing device has rendered a video at least once since it was initialized or been reset.
        /// </summary>
        /// <returns>true indicate that the last frame was rendered correctly</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasRenderedVideo()
        {
            // Returns the stored flag directly, without querying the native implementation.
            return m_hasRenderedVideo;
        }

        #endregion

        #region HasRenderedImage

        /// <summary>
        /// Checks if the drawing device has rendered once since it was initialized or been reset.
        /// </summary>
        /// <returns>true indicate that the last frame was rendered correctly</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasRenderedImage()
        {
            return m_hasRenderedImage;
        }

        #endregion

        #endregion
        #endregion IDrawingDevice Members       
       
        #region Private Fields

        #region General private fields

        /// <summary>
        /// The implementation.
        /// </summary>
        unsafe private DrawingDeviceImpl* m_pimpl;

        private ICompositionView m_compositionView;

        private long m_compositionStartTime;

        private long m_compositionEndTime;

        private bool m_isGetImage;

        private bool m_dumpDebugInfo;

        private bool m_hasRenderedVideo;

        private bool m_hasRenderedImage;

        #endregion

        #region private field with default values

        /// <summary>
        /// These fields are static, so the frame rate, last timestamp and frame count are shared by
        /// every DrawingDevice in the process.
        /// </summary>
        private static double m_fps = 0;

        /// <summary>
        /// Starts at DateTime.MinValue, since new DateTime() has zero ticks.
        /// </summary>
        private static DateTime m_lastFPSTime = new DateTime();

        private static int m_framesDisplayed = 0;

        #endregion

        #endregion Private Fields

        #region Helpers

        /// <summary>
        /// Splits the count into hours, minutes, seconds, milliseconds and the remaining
        /// sub-millisecond units. For 36,612,345,678, taking 1 hour leaves 612,345,678 and 1 minute
        /// leaves 12,345,678. Then 1 second leaves 2,345,678, and 234 milliseconds leave 5,678,
        /// giving 01:01:01.234_5678.
        /// </summary>
        private static string FormatTime(long time)
        {
            long hh = time / (600000000L * 60);
            time -= hh * (600000000L * 60);
            long mi = time / (600000000);
            time -= mi * (600000000);
            long ss = time / 10000000;
            time -= ss * 10000000;
            long ms = time / 10000;
            // Fields are zero-padded to 2, 3 and 4 digits, and hours above 99 simply print more
            // digits.
            return string.Format("{0:D2}:{1:D2}:{2:D2}.{3:D3}_{4:D4}", hh, mi, ss, ms, time - ms * 10000);
        }

        /// <summary>
        /// Does nothing, whatever m_dumpDebugInfo holds.
        /// </summary>
        private void DumpDebugInfo()
        {
            
        }

        #endregion

    }
}
