/*
 * The library's document: the data document behind IDocument. Each change of a property is
 * reported to the attached extension and then to PropertyChanged listeners. It also records where
 * the document came from in the cloud library (DocumentSourceInfo) and its id there.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Renmevik.Common;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	internal class Document : Renmevik.Library.Data.Document, IDocument, IReferencable
	{
		private const string FOREIGN_ID_ELEMENT_NAME = "fi";

		private readonly DocumentSourceInfo m_sourceInfo;
		private IAggregatedObject m_aggregatedObject;

		internal Document()
			: base(DocumentFactory.Instance)
		{
			m_sourceInfo = new DocumentSourceInfo(this);
			Date = DateTime.UtcNow;
			ModifiedDate = Date;
		}

		#region Properties

		public Guid Guid
		{
			get { return Uuid; }
		}

		/// <summary>
		/// Id of the document in the cloud library; 0 when it has no copy there.
		/// </summary>
		public long ForeignCBSId { get; internal set; }

		/// <summary>
		/// Id of the document in the cloud library; -1 (PIMatch.DefaultRemoteDBId) when it has no copy there.
		/// </summary>
		public long RemoteDBId
		{
			get { return ForeignCBSId != 0 ? ForeignCBSId : -1; }
		}

		public IDocumentSourceInfo SourceInfo
		{
			get { return m_sourceInfo; }
		}

		public new string Name
		{
			get { return base.Name; }
			set
			{
				base.Name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public new DateTime ModifiedDate
		{
			get { return base.ModifiedDate; }
			set
			{
				base.ModifiedDate = value;
				NotifyPropertyChanged("ModifiedDate");
			}
		}

		public new string CommentDescription
		{
			get { return base.CommentDescription; }
			set
			{
				base.CommentDescription = value;
				NotifyPropertyChanged("CommentDescription");
			}
		}

		public new string Thumbnail
		{
			get { return base.Thumbnail; }
			set
			{
				base.Thumbnail = value;
				NotifyPropertyChanged("Thumbnail");
			}
		}

		public new string MediaRootDir
		{
			get { return base.MediaRootDir; }
			set
			{
				base.MediaRootDir = value;
				NotifyPropertyChanged("MediaRootDir");
			}
		}

		public new bool MediaAreLocal
		{
			get { return base.MediaAreLocal; }
			set
			{
				base.MediaAreLocal = value;
				NotifyPropertyChanged("MediaAreLocal");
			}
		}

		public new string UrlOfUploadedInstance
		{
			get { return base.UrlOfUploadedInstance; }
			set
			{
				base.UrlOfUploadedInstance = value;
				NotifyPropertyChanged("UrlOfUploadedInstance");
			}
		}

		ISceneList IDocument.Scenes
		{
			get { return (ISceneList)Scenes; }
		}

		ISegmentList IDocument.Segments
		{
			get { return (ISegmentList)Segments; }
		}

		IMediaList IDocument.Medias
		{
			get { return (IMediaList)Medias; }
		}

		IKeywordListList IDocument.Keywords
		{
			get { return (IKeywordListList)Keywords; }
		}

		IAudioCommentList IDocument.AudioComments
		{
			get { return (IAudioCommentList)AudioComments; }
		}

		IAttachedFileList IDocument.AttachedFileList
		{
			get { return (IAttachedFileList)AttachedFileList; }
			set
			{
				AttachedFileList = (FileDescriptionList)value;
				NotifyPropertyChanged("AttachedFileList");
			}
		}

		IDrawing IDocument.Drawing
		{
			get { return (IDrawing)Drawing; }
			set
			{
				Drawing = (Base.Drawing)value;
				NotifyPropertyChanged("Drawing");
			}
		}

		public IAggregatedObject Extension
		{
			get { return m_aggregatedObject; }
			set
			{
				if (value == null)
				{
					if (m_aggregatedObject != null)
					{
						m_aggregatedObject.InitAggregate(null);
						m_aggregatedObject = null;
						NotifyPropertyChanged("Extension");
					}
					return;
				}
				if (m_aggregatedObject != value)
				{
					if (m_aggregatedObject != null)
						m_aggregatedObject.InitAggregate(null);
					m_aggregatedObject = value;
					m_aggregatedObject.InitAggregate(this);
					NotifyPropertyChanged("Extension");
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gives the document the id that the local database assigned it.
		/// </summary>
		internal void SetDatabaseId(long id)
		{
			SetId(id);
		}

		public DCPReference GetDCPReference()
		{
			return new ReferenceBuilder().CreateDCPReference(this);
		}

		public void DisassociateFromRemote()
		{
			ForeignCBSId = 0;
			UrlOfUploadedInstance = null;
			m_sourceInfo.Initialize(0, String.Empty, 0, String.Empty);
			new DocumentMediaProcessor().ZapAllRemoteMediaLinks(this);
			NotifyPropertyChanged("RemoteDBId");
		}

		public void Accept(ILibraryEntityVisitor visitor)
		{
			((SceneList)Scenes).Accept(visitor);
			((SegmentList)Segments).Accept(visitor);
		}

		public IReferenceBuildable LocateReferencedItem(Type itemType, int referenceId)
		{
			if (itemType == typeof(IScene))
			{
				return ((SceneList)Scenes).LocateSceneByRefId(referenceId);
			}
			if (itemType == typeof(ISegment))
			{
				return ((SegmentList)Segments).LocateSegmentByRefId(referenceId);
			}
			return null;
		}

		protected override void DerivedDeepCopyTo(Base.Document target)
		{
			base.DerivedDeepCopyTo(target);
			Document document = target as Document;
			if (document != null)
			{
				document.ForeignCBSId = ForeignCBSId;
				m_sourceInfo.DeepCopyTo(document.m_sourceInfo);
			}
		}

		protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
		{
			if (base.DerivedReadXmlAsEmbedded(xmlReader))
			{
				return true;
			}
			if (xmlReader.IsStartElement(FOREIGN_ID_ELEMENT_NAME))
			{
				ForeignCBSId = xmlReader.ReadElementContentAsLong();
				return true;
			}
			if (xmlReader.IsStartElement(DocumentSourceInfo.TOP_ELEMENT_NAME))
			{
				m_sourceInfo.ReadXml(xmlReader);
				return true;
			}
			return false;
		}

		protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
		{
			base.DerivedWriteXmlAsEmbedded(writer);
			if (ForeignCBSId != 0)
			{
				writer.WriteStartElement(FOREIGN_ID_ELEMENT_NAME);
				writer.WriteValue(ForeignCBSId);
				writer.WriteEndElement();
			}
			if (m_sourceInfo.CBSContentPoolId != 0)
			{
				m_sourceInfo.WriteXml(writer);
			}
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			if (m_aggregatedObject != null)
			{
				m_aggregatedObject.NotifyPropertyChanged(propertyName);
			}

			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		public event PropertyChangedEventHandler PropertyChanged;

		#region IReferenceBuildable Members

		int IReferenceBuildable.ReferenceId
		{
			get { return ReferenceId; }
		}

		#endregion
	}
}
