using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A scene of a document: one recording (its device tracks), with its cue points in ticks.
    /// </summary>
    public class Scene : Element
    {
        internal const string ELEMENT_NAME = "sc";

        public Scene(IElementFactory factory) : base(factory)
        {
            DeviceTracks = factory.CreateDeviceTrackList();
            DeviceTracks.Parent = this;
            Keywords = factory.CreateKeywordList();
            AudioComments = factory.CreateAudioCommentList();
            DeviceTrackProperties = factory.CreateDeviceTrackProperties();
            DeviceTrackProperties.Parent = this;
        }

        internal override bool HasReferenceId
        {
            get { return true; }
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Thumbnail { get; set; }
        public long CueIn { get; set; }
        public long CueOut { get; set; }
        public TimeSpan SynchTimeOffset { get; set; }
        public DateTime StartRecTimestampUTC { get; set; }
        public AuthorSignature Signature { get; set; }
        public DeviceTrackList DeviceTracks { get; private set; }
        public KeywordList Keywords { get; set; }
        public AudioCommentList AudioComments { get; set; }
        public Drawing Drawing { get; set; }
        public GraphicDataOverlay DataOverlay { get; set; }
        public DeviceTrackProperties DeviceTrackProperties { get; private set; }

        public void DeepCopyTo(Scene target)
        {
            target.ReferenceId = ReferenceId;
            target.Name = Name;
            target.Description = Description;
            target.Thumbnail = Thumbnail;
            target.CueIn = CueIn;
            target.CueOut = CueOut;
            target.SynchTimeOffset = SynchTimeOffset;
            target.StartRecTimestampUTC = StartRecTimestampUTC;
            target.Signature = Signature?.Copy();
            DeviceTracks.DeepCopyTo(target.DeviceTracks, t => t.Copy());
            Keywords.CopyTo(target.Keywords);
            AudioComments.CopyTo(target.AudioComments);
            target.Drawing = Drawing?.Copy();
            target.DataOverlay = DataOverlay?.Copy();
            DeviceTrackProperties.CopyTo(target.DeviceTrackProperties);
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitScene(this);
            foreach (AudioComment comment in AudioComments)
            {
                comment.Accept(visitor);
            }
            Drawing?.Accept(visitor);
            DataOverlay?.Accept(visitor);
            foreach (DeviceTrack track in DeviceTracks)
            {
                track.DataOverlay?.Accept(visitor);
            }
            foreach (DeviceTrackProperty property in DeviceTrackProperties)
            {
                property.Accept(visitor);
            }
        }

        protected virtual void DerivedDeepCopyTo(Scene target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_NAME);
            XmlHelper.Write(writer, "ri", ReferenceId);
            XmlHelper.Write(writer, "n", Name);
            XmlHelper.Write(writer, "de", Description);
            XmlHelper.Write(writer, "th", Thumbnail);
            XmlHelper.Write(writer, "ci", CueIn);
            XmlHelper.Write(writer, "co", CueOut);
            XmlHelper.Write(writer, "so", SynchTimeOffset.Ticks);
            XmlHelper.Write(writer, "sr", StartRecTimestampUTC);
            Signature?.WriteXml(writer);
            DeviceTracks.WriteXml(writer, "dts");
            Keywords.WriteXml(writer, "kl");
            AudioComments.WriteXml(writer, "acl");
            Drawing?.WriteXml(writer);
            DataOverlay?.WriteXml(writer);
            DeviceTrackProperties.WriteXml(writer, "tps");
            DerivedWriteXmlAsEmbedded(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "ri": ReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "n": Name = XmlHelper.ReadString(r); return true;
                    case "de": Description = XmlHelper.ReadString(r); return true;
                    case "th": Thumbnail = XmlHelper.ReadString(r); return true;
                    case "ci": CueIn = XmlHelper.ReadLong(r); return true;
                    case "co": CueOut = XmlHelper.ReadLong(r); return true;
                    case "so": SynchTimeOffset = new TimeSpan(XmlHelper.ReadLong(r)); return true;
                    case "sr": StartRecTimestampUTC = XmlHelper.ReadDate(r); return true;
                    case "sg": Signature = AuthorSignature.ReadXml(r, Factory); return true;
                    case "dts": DeviceTracks.ReadXml(r); return true;
                    case "kl": Keywords.ReadXml(r); return true;
                    case "acl": AudioComments.ReadXml(r); return true;
                    case Drawing.ELEMENT_NAME: Drawing = Drawing.Read(r, Factory, this); return true;
                    case GraphicDataOverlay.ELEMENT_NAME:
                        DataOverlay = Factory.CreateGraphicDataOverlay();
                        DataOverlay.ReadXml(r);
                        return true;
                    case "tps": DeviceTrackProperties.ReadXml(r); return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }
    }

    public class SceneList : ElementList<Scene>
    {
        public SceneList(IElementFactory factory) : base(factory)
        {
        }

        internal override void WriteItem(XmlWriter writer, Scene item)
        {
            item.WriteXml(writer);
        }

        internal override Scene CreateItem(XmlReader reader)
        {
            return Factory.CreateScene();
        }

        internal override void ReadItem(XmlReader reader, Scene item)
        {
            item.ReadXml(reader);
        }
    }

    /// <summary>
    /// A segment of a document: a time range of one scene (cue points in ticks from the scene's
    /// CueIn), with its keywords, comments and drawing.
    /// </summary>
    public class Segment : Element
    {
        internal const string ELEMENT_NAME = "se";
        private int m_sceneReferenceId;

        public Segment(IElementFactory factory) : base(factory)
        {
            Keywords = factory.CreateKeywordList();
            AudioComments = factory.CreateAudioCommentList();
            TextComments = factory.CreateTextualAnnotationList();
            SecundaryTracksProperties = factory.CreateDeviceTrackProperties();
        }

        internal override bool HasReferenceId
        {
            get { return true; }
        }

        public string Name { get; set; }
        public string CommentDescription { get; set; }
        public string Thumbnail { get; set; }
        public string Color { get; set; }
        public long CueIn { get; set; }
        public long CueOut { get; set; }
        public AuthorSignature Signature { get; set; }
        public Scene Scene { get; set; }
        public KeywordList Keywords { get; set; }
        public AudioCommentList AudioComments { get; set; }
        public TextualAnnotationList TextComments { get; private set; }
        public Drawing Drawing { get; set; }

        public DeviceTrackProperties SecundaryTracksProperties
        {
            get { return m_secundaryTracksProperties; }
            set
            {
                m_secundaryTracksProperties = value;
                if (value != null)
                {
                    value.Parent = this;
                }
            }
        }
        private DeviceTrackProperties m_secundaryTracksProperties;

        public void DeepCopyTo(Segment target)
        {
            target.ReferenceId = ReferenceId;
            target.Name = Name;
            target.CommentDescription = CommentDescription;
            target.Thumbnail = Thumbnail;
            target.Color = Color;
            target.CueIn = CueIn;
            target.CueOut = CueOut;
            target.Signature = Signature?.Copy();
            target.Scene = Scene;
            target.m_sceneReferenceId = Scene != null ? Scene.ReferenceId : m_sceneReferenceId;
            Keywords.CopyTo(target.Keywords);
            AudioComments.CopyTo(target.AudioComments);
            TextComments.DeepCopyTo(target.TextComments, t => t.Copy());
            target.Drawing = Drawing?.Copy();
            SecundaryTracksProperties.CopyTo(target.SecundaryTracksProperties);
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitSegment(this);
            foreach (AudioComment comment in AudioComments)
            {
                comment.Accept(visitor);
            }
            Drawing?.Accept(visitor);
            foreach (DeviceTrackProperty property in SecundaryTracksProperties)
            {
                property.Accept(visitor);
            }
        }

        protected virtual void DerivedDeepCopyTo(Segment target)
        {
        }

        protected virtual bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            return false;
        }

        protected virtual void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_NAME);
            XmlHelper.Write(writer, "ri", ReferenceId);
            XmlHelper.Write(writer, "sr", Scene != null ? Scene.ReferenceId : m_sceneReferenceId);
            XmlHelper.Write(writer, "n", Name);
            XmlHelper.Write(writer, "de", CommentDescription);
            XmlHelper.Write(writer, "th", Thumbnail);
            XmlHelper.Write(writer, "cl", Color);
            XmlHelper.Write(writer, "ci", CueIn);
            XmlHelper.Write(writer, "co", CueOut);
            Signature?.WriteXml(writer);
            Keywords.WriteXml(writer, "kl");
            AudioComments.WriteXml(writer, "acl");
            TextComments.WriteXml(writer, "tcl");
            Drawing?.WriteXml(writer);
            SecundaryTracksProperties.WriteXml(writer, "tps");
            DerivedWriteXmlAsEmbedded(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "ri": ReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "sr": m_sceneReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "n": Name = XmlHelper.ReadString(r); return true;
                    case "de": CommentDescription = XmlHelper.ReadString(r); return true;
                    case "th": Thumbnail = XmlHelper.ReadString(r); return true;
                    case "cl": Color = XmlHelper.ReadString(r); return true;
                    case "ci": CueIn = XmlHelper.ReadLong(r); return true;
                    case "co": CueOut = XmlHelper.ReadLong(r); return true;
                    case "sg": Signature = AuthorSignature.ReadXml(r, Factory); return true;
                    case "kl": Keywords.ReadXml(r); return true;
                    case "acl": AudioComments.ReadXml(r); return true;
                    case "tcl": TextComments.ReadXml(r); return true;
                    case Drawing.ELEMENT_NAME: Drawing = Drawing.Read(r, Factory, this); return true;
                    case "tps": SecundaryTracksProperties.ReadXml(r); return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }

        /// <summary>
        /// Points Scene at the document's scene that the stored reference id names.
        /// </summary>
        internal void ResolveScene(SceneList scenes)
        {
            if (Scene != null)
            {
                m_sceneReferenceId = Scene.ReferenceId;
                Scene = null;
            }
            if (m_sceneReferenceId != 0)
            {
                foreach (Scene scene in scenes)
                {
                    if (scene.ReferenceId == m_sceneReferenceId)
                    {
                        Scene = scene;
                    }
                }
            }
        }
    }

    public class SegmentList : ElementList<Segment>
    {
        public SegmentList(IElementFactory factory) : base(factory)
        {
        }

        internal override void WriteItem(XmlWriter writer, Segment item)
        {
            item.WriteXml(writer);
        }

        internal override Segment CreateItem(XmlReader reader)
        {
            return Factory.CreateSegment();
        }

        internal override void ReadItem(XmlReader reader, Segment item)
        {
            item.ReadXml(reader);
        }
    }
}
