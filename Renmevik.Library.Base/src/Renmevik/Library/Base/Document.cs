using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A match: its medias, scenes and segments, with keywords, comments, drawing and attached
    /// files. It gives the reference ids of the elements added to it and finds them back.
    /// </summary>
    public class Document : Element, IXmlSerializable, IReferenceIdGenerator, IDereferencer
    {
        public enum KindEnum
        {
            Timeline,
            Storyboard
        }

        internal const string NAMESPACE = "http://schema.renmevik.com/2007/10/DCPLibraryCoreBase";
        private const string TOP_ELEMENT_NAME = "dd";
        private const string XSD_TYPE_NAME = "PublishedDocument";
        private const string LOCAL_SCHEMA =
            "<xs:schema xmlns:tns='" + NAMESPACE + "' xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='" + NAMESPACE + "' elementFormDefault='qualified'>" +
                "<xs:complexType name='" + XSD_TYPE_NAME + "'>" +
                    "<xs:sequence><xs:any minOccurs='0' maxOccurs='unbounded' processContents='skip' /></xs:sequence>" +
                "</xs:complexType>" +
            "</xs:schema>";

        private int m_lastReferenceId;
        private FileDescriptionList m_attachedFileList;
        private Drawing m_drawing;

        public Document(IElementFactory factory) : base(factory)
        {
            Uuid = Guid.NewGuid();
            Medias = factory.CreateMediaList();
            Medias.Parent = this;
            Scenes = factory.CreateSceneList();
            Scenes.Parent = this;
            Segments = factory.CreateSegmentList();
            Segments.Parent = this;
            AttachedFileList = factory.CreateFileDescriptionItemList();
            Keywords = factory.CreateKeywordList();
            TextComments = factory.CreateTextualAnnotationList();
            AudioComments = factory.CreateAudioCommentList();
        }

        public Guid Uuid { get; protected set; }
        public string Name { get; set; }
        public KindEnum Kind { get; set; }
        public DateTime Date { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string CommentDescription { get; set; }
        public string Thumbnail { get; set; }
        public string Trailer { get; set; }
        public string MediaRootDir { get; set; }
        public bool MediaAreLocal { get; set; }
        public long OveralMediaSizeInBytes { get; set; }
        public DCPReference TaggingTemplateReference { get; set; }
        public AuthorSignature Signature { get; set; }
        public MediaList Medias { get; private set; }
        public SceneList Scenes { get; private set; }
        public SegmentList Segments { get; private set; }
        public KeywordList Keywords { get; set; }
        public TextualAnnotationList TextComments { get; private set; }
        public AudioCommentList AudioComments { get; set; }

        public FileDescriptionList AttachedFileList
        {
            get { return m_attachedFileList; }
            set
            {
                m_attachedFileList = value;
                if (value != null)
                {
                    value.Parent = this;
                }
            }
        }

        public Drawing Drawing
        {
            get { return m_drawing; }
            set
            {
                m_drawing = value;
                if (value != null)
                {
                    value.Parent = this;
                    value.DrawingDocument?.SetParent(value, this);
                }
            }
        }

        #region Reference ids
        public int GenerateReferenceId()
        {
            return ++m_lastReferenceId;
        }

        internal void NoteReferenceId(int referenceId)
        {
            m_lastReferenceId = Math.Max(m_lastReferenceId, referenceId);
        }

        /// <summary>
        /// The scene, segment, media or device track of this document with that reference id.
        /// </summary>
        public IParentHood Dereference(int referenceId)
        {
            foreach (Scene scene in Scenes)
            {
                if (scene.ReferenceId == referenceId)
                {
                    return scene;
                }
                foreach (DeviceTrack track in scene.DeviceTracks)
                {
                    if (track.ReferenceId == referenceId)
                    {
                        return track;
                    }
                }
            }
            foreach (Segment segment in Segments)
            {
                if (segment.ReferenceId == referenceId)
                {
                    return segment;
                }
            }
            return Medias.FindByReferenceId(referenceId);
        }

        private void EnsureReferenceIds()
        {
            foreach (Media media in Medias)
            {
                media.AssignReferenceId();
            }
            foreach (Scene scene in Scenes)
            {
                scene.AssignReferenceId();
                foreach (DeviceTrack track in scene.DeviceTracks)
                {
                    track.AssignReferenceId();
                    foreach (TrimmedMedia trimmed in track.MediaList)
                    {
                        trimmed.AssignReferenceId();
                    }
                }
            }
            foreach (Segment segment in Segments)
            {
                segment.AssignReferenceId();
            }
        }

        /// <summary>
        /// Points the segments at their scenes and the device tracks at their medias.
        /// </summary>
        private void ResolveLinks()
        {
            foreach (Scene scene in Scenes)
            {
                foreach (DeviceTrack track in scene.DeviceTracks)
                {
                    foreach (TrimmedMedia trimmed in track.MediaList)
                    {
                        trimmed.ResolveMedia(Medias);
                    }
                }
            }
            foreach (Segment segment in Segments)
            {
                segment.ResolveScene(Scenes);
            }
        }
        #endregion

        #region Copy and visit
        public void DeepCopyTo(Document target)
        {
            EnsureReferenceIds();
            target.Uuid = Uuid;
            target.Name = Name;
            target.Kind = Kind;
            target.Date = Date;
            target.ModifiedDate = ModifiedDate;
            target.CommentDescription = CommentDescription;
            target.Thumbnail = Thumbnail;
            target.Trailer = Trailer;
            target.MediaRootDir = MediaRootDir;
            target.MediaAreLocal = MediaAreLocal;
            target.OveralMediaSizeInBytes = OveralMediaSizeInBytes;
            target.TaggingTemplateReference = TaggingTemplateReference == null ? null : new DCPReference(TaggingTemplateReference);
            target.Signature = Signature?.Copy();
            Medias.DeepCopyTo(target.Medias, m =>
            {
                Media copy = Factory.CreateMedia();
                m.DeepCopyTo(copy);
                return copy;
            });
            Scenes.DeepCopyTo(target.Scenes, s =>
            {
                Scene copy = Factory.CreateScene();
                s.DeepCopyTo(copy);
                return copy;
            });
            Segments.DeepCopyTo(target.Segments, s =>
            {
                Segment copy = Factory.CreateSegment();
                s.DeepCopyTo(copy);
                return copy;
            });
            if (AttachedFileList != null)
            {
                if (target.AttachedFileList == null)
                {
                    target.AttachedFileList = Factory.CreateFileDescriptionItemList();
                }
                AttachedFileList.DeepCopyTo(target.AttachedFileList, f =>
                {
                    FileDescriptionItem copy = Factory.CreateFileDescriptionItem();
                    f.DeepCopyTo(copy);
                    return copy;
                });
            }
            Keywords.CopyTo(target.Keywords);
            TextComments.DeepCopyTo(target.TextComments, t => t.Copy());
            AudioComments.CopyTo(target.AudioComments);
            target.Drawing = Drawing?.Copy();
            target.ResolveLinks();
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitDocument(this);
            foreach (Media media in Medias)
            {
                media.Accept(visitor);
            }
            foreach (Scene scene in Scenes)
            {
                scene.Accept(visitor);
            }
            foreach (Segment segment in Segments)
            {
                segment.Accept(visitor);
            }
            if (AttachedFileList != null)
            {
                foreach (FileDescriptionItem file in AttachedFileList)
                {
                    file.Accept(visitor);
                }
            }
            foreach (AudioComment comment in AudioComments)
            {
                comment.Accept(visitor);
            }
            Drawing?.Accept(visitor);
            DerivedAccept(visitor);
        }
        #endregion

        #region Hooks of the derived classes
        protected virtual void DerivedDeepCopyTo(Document target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        protected virtual void DerivedAccept(ILocalVisitor localToAssemblyVisitor)
        {
        }
        #endregion

        #region XML
        public static XmlQualifiedName GetSchema(XmlSchemaSet schemaSet)
        {
            schemaSet.XmlResolver = new XmlUrlResolver();
            schemaSet.Add(XmlSchema.Read(new StringReader(LOCAL_SCHEMA), null));
            return new XmlQualifiedName(XSD_TYPE_NAME, NAMESPACE);
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Writes the content of the document into the element that the caller opened.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            WriteContent(writer);
        }

        /// <summary>
        /// Reads the content of the document, up to the end of the element or to the first element
        /// it does not know, which is left for the caller.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            ReadContent(reader);
        }

        /// <summary>
        /// Writes the document as one element ("dd").
        /// </summary>
        public void FullWriteXmlAsEmbedded(XmlWriter writer)
        {
            writer.WriteStartElement(TOP_ELEMENT_NAME);
            WriteContent(writer);
            writer.WriteEndElement();
        }

        public void FullReadXmlAsEmbedded(XmlReader reader)
        {
            if (!reader.IsStartElement(TOP_ELEMENT_NAME))
            {
                throw new XmlException($"Expected element missing: {TOP_ELEMENT_NAME} element expected");
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.ReadStartElement();
            ReadContent(reader);
            while (reader.IsStartElement())
            {
                reader.Skip();
            }
            reader.ReadEndElement();
        }

        private void WriteContent(XmlWriter writer)
        {
            EnsureReferenceIds();
            writer.WriteElementString("gu", Uuid.ToString());
            XmlHelper.Write(writer, "n", Name);
            writer.WriteElementString("kd", Kind.ToString());
            XmlHelper.Write(writer, "dt", Date);
            XmlHelper.Write(writer, "md", ModifiedDate);
            XmlHelper.Write(writer, "de", CommentDescription);
            XmlHelper.Write(writer, "th", Thumbnail);
            XmlHelper.Write(writer, "tl", Trailer);
            XmlHelper.Write(writer, "mr", MediaRootDir);
            writer.WriteElementString("ml", XmlConvert.ToString(MediaAreLocal));
            XmlHelper.Write(writer, "ms", OveralMediaSizeInBytes);
            XmlHelper.Write(writer, "tt", TaggingTemplateReference?.ToString());
            Signature?.WriteXml(writer);
            Medias.WriteXml(writer, "mds");
            Scenes.WriteXml(writer, "scs");
            Segments.WriteXml(writer, "ses");
            AttachedFileList?.WriteXml(writer, "afl");
            Keywords.WriteXml(writer, "kl");
            TextComments.WriteXml(writer, "tcl");
            AudioComments.WriteXml(writer, "acl");
            Drawing?.WriteXml(writer);
            DerivedWriteXmlAsEmbedded(writer);
        }

        private void ReadContent(XmlReader reader)
        {
            while (reader.IsStartElement() && ReadChild(reader))
            {
            }
            m_lastReferenceId = 0;
            foreach (Media media in Medias)
            {
                NoteReferenceId(media.ReferenceId);
            }
            foreach (Scene scene in Scenes)
            {
                NoteReferenceId(scene.ReferenceId);
                foreach (DeviceTrack track in scene.DeviceTracks)
                {
                    NoteReferenceId(track.ReferenceId);
                    foreach (TrimmedMedia trimmed in track.MediaList)
                    {
                        NoteReferenceId(trimmed.ReferenceId);
                    }
                }
            }
            foreach (Segment segment in Segments)
            {
                NoteReferenceId(segment.ReferenceId);
            }
            ResolveLinks();
        }

        private bool ReadChild(XmlReader r)
        {
            switch (r.LocalName)
            {
                case "gu": Uuid = Guid.Parse(XmlHelper.ReadString(r)); return true;
                case "n": Name = XmlHelper.ReadString(r); return true;
                case "kd": Kind = (KindEnum)Enum.Parse(typeof(KindEnum), XmlHelper.ReadString(r)); return true;
                case "dt": Date = XmlHelper.ReadDate(r); return true;
                case "md": ModifiedDate = XmlHelper.ReadDate(r); return true;
                case "de": CommentDescription = XmlHelper.ReadString(r); return true;
                case "th": Thumbnail = XmlHelper.ReadString(r); return true;
                case "tl": Trailer = XmlHelper.ReadString(r); return true;
                case "mr": MediaRootDir = XmlHelper.ReadString(r); return true;
                case "ml": MediaAreLocal = XmlConvert.ToBoolean(XmlHelper.ReadString(r)); return true;
                case "ms": OveralMediaSizeInBytes = XmlHelper.ReadLong(r); return true;
                case "tt": TaggingTemplateReference = new DCPReference(XmlHelper.ReadString(r)); return true;
                case "sg": Signature = AuthorSignature.ReadXml(r, Factory); return true;
                case "mds": Medias.Clear(); Medias.ReadXml(r); return true;
                case "scs": Scenes.Clear(); Scenes.ReadXml(r); return true;
                case "ses": Segments.Clear(); Segments.ReadXml(r); return true;
                case "afl":
                    AttachedFileList = Factory.CreateFileDescriptionItemList();
                    AttachedFileList.ReadXml(r);
                    return true;
                case "kl": Keywords.Clear(); Keywords.ReadXml(r); return true;
                case "tcl": TextComments.Clear(); TextComments.ReadXml(r); return true;
                case "acl": AudioComments.Clear(); AudioComments.ReadXml(r); return true;
                case Drawing.ELEMENT_NAME: Drawing = Drawing.Read(r, Factory, this); return true;
                default: return DerivedReadXmlAsEmbedded(r);
            }
        }
        #endregion
    }
}
