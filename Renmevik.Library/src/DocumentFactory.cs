/*
 * Builds the concrete document elements for the library behind one shared instance. The elements'
 * own constructors also pass that instance to their base classes. Every element kind can be
 * created through two surfaces, the overridden Base-typed methods and the explicit
 * IDocumentElementFactory methods, and both return the same concrete classes, so a new element
 * kind needs an entry in each. Drawing documents, overlay media managers, device-track extensions
 * and tagging panels come from optional sub-factories that callers register through the Initialize
 * methods. Until one is registered, its creators fall back to an adapter around null, the base
 * implementation, or null itself.
 */
using System;

using Renmevik.Library.Base;

namespace Renmevik.Library
{
	/// <summary>
	/// The purpose of this factory is to produce objects that wrap the raw Sollenia objects by implementing the placeholder
	/// interface pertinent to each kind of raw Sollenia object.
	/// </summary>
	internal class DocumentFactory : Renmevik.Library.Data.DocumentFactory, IElementFactory, Renmevik.Library.Base.ITaggingElementFactory2, Renmevik.Library.Base.ITaggingElementFactory, IDocumentElementFactory
	{
		#region Construction, Singleton

		/// <summary>
		/// Created during type initialization, so it exists before any element constructor reads
		/// Instance; Drawing and GraphicDataOverlay pass it to their base constructors.
		/// </summary>
		private static readonly DocumentFactory Factory = new DocumentFactory();
		internal static DocumentFactory Instance
		{
			get { return Factory; }
		}

		/// <summary>
		/// Starts as an adapter over a null external logger, so Logger never returns null even
		/// before InitializeLogger is called.
		/// </summary>
		private LoggerExternalAdapter m_logger = new LoggerExternalAdapter(null);

		/// <summary>
		/// The four sub-factories stay null until their Initialize method is called, and every
		/// creator that uses one checks for null first.
		/// </summary>
		private IDrawingDocumentFactory m_drawingDocumentFactory;
		private IGraphicDataOverlayFactory m_gdoFactory;
		private ITaggingFactory m_taggingFactory;
		private IDeviceTrackExtensionFactory m_deviceTrackExtFactory;

		#endregion

		#region ITaggingElementFactory2 Members

		public IInternalLogger Logger
		{
			get { return m_logger; }
		}

		#endregion

		#region IElementFactory Members

		public override Base.Document CreateDocument()
		{
			return new Document();
		}

		public override Base.Scene CreateScene()
		{
			return new Scene();
		}

		public override Base.SceneList CreateSceneList()
		{
			return new SceneList();
		}

		public override Base.DeviceTrack CreateDeviceTrack()
		{
			return new DeviceTrack(Guid.Empty);
		}

		public override Base.DeviceTrack CreateDeviceTrack(Guid kind)
		{
			return new DeviceTrack(kind);
		}

		public override Base.DeviceTrackList CreateDeviceTrackList()
		{
			return new DeviceTrackList();
		}

		public override Base.TrimmedMedia CreateTrimmedMedia()
		{
			return new TrimmedMedia();
		}

		public override Base.TrimmedMediaList CreateTrimmedMediaList()
		{
			return new TrimmedMediaList();
		}

		public override Base.Media CreateMedia()
		{
			return new Media();
		}

		public override Base.MediaList CreateMediaList()
		{
			return new MediaList();
		}

		public override Base.Segment CreateSegment()
		{
			return new Segment();
		}

		public override Base.SegmentList CreateSegmentList()
		{
			return new SegmentList();
		}

		public override Base.Keyword CreateKeyword()
		{
			return new Keyword();
		}

		public override Base.KeywordList CreateKeywordList()
		{
			return new KeywordList();
		}

		public override Base.FileDescriptionItem CreateFileDescriptionItem()
		{
			return new AttachedFile();
		}

		public override Base.FileDescriptionList CreateFileDescriptionItemList()
		{
			return new AttachedFileList();
		}

		public override Base.AudioComment CreateAudioComment()
		{
			return new AudioComment();
		}

		public override Base.AudioCommentList CreateAudioCommentList()
		{
			return new AudioCommentList();
		}

		public override Base.Drawing CreateDrawing()
		{
			return new Drawing();
		}

		public override Base.IDrawingDocument CreateDrawingDocument()
		{
			// Without a registered factory the adapter wraps null, so its XML writing and copying
			// do nothing and its reading skips the element.
			if (m_drawingDocumentFactory == null)
			{
				return new DrawingDocumentAdapter(null);
			}

			return new DrawingDocumentAdapter(m_drawingDocumentFactory.CreateDrawingDocument());
		}

		public override Base.DeviceTrackProperty CreateDeviceTrackProperty()
		{
			return new DeviceTrackProperty();
		}

		public override Base.DeviceTrackProperties CreateDeviceTrackProperties()
		{
			return new DeviceTrackPropertyList();
		}

		/// <summary>
		/// Callers get null for every kind until a device-track extension factory is registered.
		/// </summary>
		public override Base.IDeviceTrackExtension CreateDeviceTrackExtension(Guid kind)
		{
			if (m_deviceTrackExtFactory == null)
			{
				return null;
			}

			return m_deviceTrackExtFactory.CreateDeviceTrackExtension(kind);
		}

		/// <summary>
		/// Only the first non-null factory is kept: later calls are ignored once the field is set,
		/// while a call with null leaves the field open for a later call.
		/// </summary>
		public void InitializeFactoryForDrawingDocument(IDrawingDocumentFactory dcFactory)
		{
			if (m_drawingDocumentFactory == null)
			{
				m_drawingDocumentFactory = dcFactory;
			}
		}

		/// <summary>
		/// Same first-registration-wins rule as the drawing document factory; the other two
		/// Initialize methods below follow it too.
		/// </summary>
		public void InitializeFactoryForDataOverlay(IGraphicDataOverlayFactory gdoFactory)
		{
			if (m_gdoFactory == null)
			{
				m_gdoFactory = gdoFactory;
			}
		}

		public void InitializeFactoryForDeviceTrackExtension(IDeviceTrackExtensionFactory dtFactory)
		{
			if (m_deviceTrackExtFactory == null)
			{
				m_deviceTrackExtFactory = dtFactory;
			}
		}

		public void InitializeFactoryForTaggingElements(ITaggingFactory teFactory)
		{
			if (m_taggingFactory == null)
			{
				m_taggingFactory = teFactory;
			}
		}

		/// <summary>
		/// Unlike the factory setters, this replaces the logger on every call, and a null external
		/// logger is wrapped the same way as at construction.
		/// </summary>
		public void InitializeLogger(IExternalLogger externalLogger)
		{
			m_logger = new LoggerExternalAdapter(externalLogger);
		}

		#endregion

		#region IReferenceBuilderElementFactory2 Members

		public override Base.GraphicDataOverlay CreateGraphicDataOverlay()
		{
			return new GraphicDataOverlay();
		}

		/// <summary>
		/// Falls back to the base class's manager when no overlay factory is registered.
		/// </summary>
		public override Base.DDEMediaManager CreateGDOMediaSourceManager()
		{
			if (m_gdoFactory == null)
			{
				return base.CreateGDOMediaSourceManager();
			}

			return m_gdoFactory.CreateGDOMediaSourceManager();
		}

		/// <summary>
		/// The media manager is passed straight through to the registered overlay factory; without
		/// one it is not used and the adapter wraps null.
		/// </summary>
		public override Base.IDrawingDocumentExtended CreateDrawingDocumentExtended(Base.DDEMediaManager mediaManager)
		{
			if (m_gdoFactory == null)
			{
				return new DrawingDocumentExtendedAdapter(null);
			}
			return new DrawingDocumentExtendedAdapter(m_gdoFactory.CreateDrawingDocumentExtended(mediaManager));
		}

		#endregion

		#region IDocumentElementFactory Members

		/// <summary>
		/// The explicit interface methods below mirror the overrides above and return the same
		/// concrete types, so the two sets must change together.
		/// </summary>
		IDocument IDocumentElementFactory.CreateDocument()
		{
			return new Document();
		}

		IScene IDocumentElementFactory.CreateScene()
		{
			return new Scene();
		}

		ISceneList IDocumentElementFactory.CreateSceneList()
		{
			return new SceneList();
		}

		IDeviceTrack IDocumentElementFactory.CreateDeviceTrack()
		{
			return new DeviceTrack(Guid.Empty);
		}

		IDeviceTrack IDocumentElementFactory.CreateDeviceTrack(Guid kind)
		{
			return new DeviceTrack(kind);
		}

		IDeviceTrackList IDocumentElementFactory.CreateDeviceTrackList()
		{
			return new DeviceTrackList();
		}

		ITrimmedMediaList IDocumentElementFactory.CreateTrimmedMediaList()
		{
			return new TrimmedMediaList();
		}

		ITrimmedMedia IDocumentElementFactory.CreateTrimmedMedia()
		{
			return new TrimmedMedia();
		}

		IMedia IDocumentElementFactory.CreateMedia()
		{
			return new Media();
		}

		IMediaList IDocumentElementFactory.CreateMediaList()
		{
			return new MediaList();
		}

		ISegment IDocumentElementFactory.CreateSegment()
		{
			return new Segment();
		}

		ISegmentList IDocumentElementFactory.CreateSegmentList()
		{
			return new SegmentList();
		}

		IKeywordList IDocumentElementFactory.CreateKeyword()
		{
			return new Keyword();
		}

		IKeywordListList IDocumentElementFactory.CreateKeywordList()
		{
			return new KeywordList();
		}

		IAttachedFile IDocumentElementFactory.CreateAttachedFile()
		{
			return new AttachedFile();
		}

		IAttachedFileList IDocumentElementFactory.CreateAttachedFileList()
		{
			return new AttachedFileList();
		}

		IAudioComment IDocumentElementFactory.CreateAudioComment()
		{
			return new AudioComment();
		}

		IAudioCommentList IDocumentElementFactory.CreateAudioCommentList()
		{
			return new AudioCommentList();
		}

		IDrawing IDocumentElementFactory.CreateDrawing()
		{
			return new Drawing();
		}

		IDrawingDocument IDocumentElementFactory.CreateDrawingDocument()
		{
			if (m_drawingDocumentFactory == null)
			{
				return new DrawingDocumentAdapter(null);
			}

			return new DrawingDocumentAdapter(m_drawingDocumentFactory.CreateDrawingDocument());
		}

		IDeviceTrackProperty IDocumentElementFactory.CreateDeviceTrackProperty()
		{
			return new DeviceTrackProperty();
		}

		IDeviceTrackPropertyList IDocumentElementFactory.CreateDeviceTrackPropertyList()
		{
			return new DeviceTrackPropertyList();
		}

		ITaggingTemplate IDocumentElementFactory.CreateTaggingTemplate()
		{
			return new TaggingTemplate();
		}

		/// <summary>
		/// Passes the kind to the constructor for every kind, with no single-timeline special case.
		/// </summary>
		ITaggingTemplate IDocumentElementFactory.CreateTaggingTemplate(Base.TaggingTemplateKindEnum kind)
		{
			return new TaggingTemplate(kind);
		}

		IGraphicDataOverlay IDocumentElementFactory.CreateGraphicDataOverlay()
		{
			return new GraphicDataOverlay();
		}

		#endregion

		#region ITaggingElementFactory Members

		/// <summary>
		/// Returns null until a tagging factory is registered.
		/// </summary>
		public override Base.ITaggingPanel CreateTaggingPanel()
		{
			if (m_taggingFactory == null)
			{
				return null;
			}

			return m_taggingFactory.CreateTaggingPanel();
		}

		public override Base.TaggingTemplate CreateTaggingTemplate()
		{
			return new TaggingTemplate();
		}

		/// <summary>
		/// Single-timeline kinds (monographic or stereo) go to the parameterless overload and so to
		/// the plain tagging factory. Any other kind needs a registered factory that also
		/// implements ITaggingFactory2, otherwise null is returned. For example,
		/// SingleTimelineStereo reaches m_taggingFactory.CreateTaggingPanel() with no kind, while
		/// any other kind with a plain factory yields null.
		/// </summary>
		public override Base.ITaggingPanel CreateTaggingPanel(Base.TaggingTemplateKindEnum kind)
		{
			if ((kind != Base.TaggingTemplateKindEnum.SingleTimelineMonographic) &&
				(kind != Base.TaggingTemplateKindEnum.SingleTimelineStereo))
			{
				ITaggingFactory2 tf2 = m_taggingFactory as ITaggingFactory2;
				if (tf2 == null)
				{
					return null;
				}
				return tf2.CreateTaggingPanel(kind);
			}

			return CreateTaggingPanel();
		}

		/// <summary>
		/// Single-timeline kinds get the parameterless TaggingTemplate constructor; every other
		/// kind is passed to the constructor.
		/// </summary>
		public override Base.TaggingTemplate CreateTaggingTemplate(Base.TaggingTemplateKindEnum kind)
		{
			if ((kind != Base.TaggingTemplateKindEnum.SingleTimelineMonographic) &&
				(kind != Base.TaggingTemplateKindEnum.SingleTimelineStereo))
			{
				return new TaggingTemplate(kind);
			}

			return new TaggingTemplate();
		}

		#endregion
	}
}
