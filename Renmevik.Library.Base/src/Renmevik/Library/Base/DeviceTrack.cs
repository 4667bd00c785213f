using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A part of a media played in a device track, from CueIn to CueOut (ticks).
    /// </summary>
    public class TrimmedMedia : Element
    {
        internal int m_mediaReferenceId;

        public TrimmedMedia(IElementFactory factory) : base(factory)
        {
        }

        internal override bool HasReferenceId
        {
            get { return true; }
        }

        /// <summary>
        /// The media, which the document holds in its media list.
        /// </summary>
        public Media Media { get; set; }
        public long CueIn { get; set; }
        public long CueOut { get; set; }

        internal void DeepCopyTo(TrimmedMedia target)
        {
            target.ReferenceId = ReferenceId;
            target.Media = Media;
            target.m_mediaReferenceId = Media != null ? Media.ReferenceId : m_mediaReferenceId;
            target.CueIn = CueIn;
            target.CueOut = CueOut;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("tm");
            XmlHelper.Write(writer, "ri", ReferenceId);
            XmlHelper.Write(writer, "mr", Media != null ? Media.ReferenceId : m_mediaReferenceId);
            XmlHelper.Write(writer, "ci", CueIn);
            XmlHelper.Write(writer, "co", CueOut);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "ri": ReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "mr": m_mediaReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "ci": CueIn = XmlHelper.ReadLong(r); return true;
                    case "co": CueOut = XmlHelper.ReadLong(r); return true;
                    default: return false;
                }
            });
        }

        /// <summary>
        /// Points Media at the document's media that the stored reference id names.
        /// </summary>
        internal void ResolveMedia(MediaList medias)
        {
            if (Media != null)
            {
                m_mediaReferenceId = Media.ReferenceId;
            }
            Media = m_mediaReferenceId != 0 ? medias.FindByReferenceId(m_mediaReferenceId) : null;
        }
    }

    public class TrimmedMediaList : ElementList<TrimmedMedia>
    {
        public TrimmedMediaList(IElementFactory factory) : base(factory)
        {
        }

        internal override void WriteItem(XmlWriter writer, TrimmedMedia item)
        {
            item.WriteXml(writer);
        }

        internal override TrimmedMedia CreateItem(XmlReader reader)
        {
            return Factory.CreateTrimmedMedia();
        }

        internal override void ReadItem(XmlReader reader, TrimmedMedia item)
        {
            item.ReadXml(reader);
        }
    }

    /// <summary>
    /// A track of a scene: the video of the scene (the legacy track, of kind Guid.Empty) or data
    /// of another kind (images, sensor data...), with an extension for that kind.
    /// </summary>
    public class DeviceTrack : Element
    {
        public DeviceTrack(IElementFactory factory, Guid kind) : base(factory)
        {
            Kind = kind;
            MediaList = factory.CreateTrimmedMediaList();
            MediaList.Parent = this;
            Extension = factory.CreateDeviceTrackExtension(kind);
        }

        internal override bool HasReferenceId
        {
            get { return true; }
        }

        public Guid Kind { get; private set; }
        public int TrackId { get; set; }
        public string Label { get; set; }
        public TimeSpan SynchOffset { get; set; }
        public GraphicDataOverlay DataOverlay { get; set; }
        public TrimmedMediaList MediaList { get; private set; }
        public IDeviceTrackExtension Extension { get; private set; }

        internal DeviceTrack Copy()
        {
            DeviceTrack target = Factory.CreateDeviceTrack(Kind);
            target.ReferenceId = ReferenceId;
            target.TrackId = TrackId;
            target.Label = Label;
            target.SynchOffset = SynchOffset;
            target.DataOverlay = DataOverlay?.Copy();
            MediaList.DeepCopyTo(target.MediaList, t =>
            {
                TrimmedMedia copy = Factory.CreateTrimmedMedia();
                t.DeepCopyTo(copy);
                return copy;
            });
            if (Extension != null && target.Extension != null)
            {
                Extension.DeepCopyTo(target.Extension);
            }
            return target;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("dt");
            writer.WriteAttributeString("k", Kind.ToString());
            XmlHelper.Write(writer, "ri", ReferenceId);
            XmlHelper.Write(writer, "id", TrackId);
            XmlHelper.Write(writer, "l", Label);
            XmlHelper.Write(writer, "so", SynchOffset.Ticks);
            DataOverlay?.WriteXml(writer);
            MediaList.WriteXml(writer, "tl");
            if (Extension != null)
            {
                writer.WriteStartElement("x");
                Extension.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "ri": ReferenceId = (int)XmlHelper.ReadLong(r); return true;
                    case "id": TrackId = (int)XmlHelper.ReadLong(r); return true;
                    case "l": Label = XmlHelper.ReadString(r); return true;
                    case "so": SynchOffset = new TimeSpan(XmlHelper.ReadLong(r)); return true;
                    case GraphicDataOverlay.ELEMENT_NAME:
                        DataOverlay = Factory.CreateGraphicDataOverlay();
                        DataOverlay.ReadXml(r);
                        return true;
                    case "tl": MediaList.ReadXml(r); return true;
                    case "x":
                        if (Extension == null)
                        {
                            return false;
                        }
                        Extension.ReadXml(r);
                        return true;
                    default: return false;
                }
            });
        }
    }

    public class DeviceTrackList : ElementList<DeviceTrack>
    {
        public DeviceTrackList(IElementFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// The track that holds the scene's video (kind Guid.Empty), created when missing.
        /// </summary>
        public DeviceTrack GetOrCreateLegacyTrack()
        {
            foreach (DeviceTrack track in this)
            {
                if (track.Kind == Guid.Empty)
                {
                    return track;
                }
            }
            DeviceTrack legacy = Factory.CreateDeviceTrack(Guid.Empty);
            Insert(0, legacy);
            return legacy;
        }

        /// <summary>
        /// Makes the media the whole content of the legacy track.
        /// </summary>
        public void SetMediaToLegacyTrack(Media media)
        {
            DeviceTrack legacy = GetOrCreateLegacyTrack();
            legacy.MediaList.Clear();
            TrimmedMedia trimmed = Factory.CreateTrimmedMedia();
            trimmed.Media = media;
            trimmed.CueOut = media.VideoProperties != null ? media.VideoProperties.Duration : 0;
            legacy.MediaList.Add(trimmed);
        }

        internal override void WriteItem(XmlWriter writer, DeviceTrack item)
        {
            item.WriteXml(writer);
        }

        internal override DeviceTrack CreateItem(XmlReader reader)
        {
            return Factory.CreateDeviceTrack(new Guid(reader.GetAttribute("k")));
        }

        internal override void ReadItem(XmlReader reader, DeviceTrack item)
        {
            item.ReadXml(reader);
        }
    }
}
