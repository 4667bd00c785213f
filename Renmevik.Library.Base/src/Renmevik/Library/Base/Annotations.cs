using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A recorded audio comment of a scene or a segment.
    /// </summary>
    public class AudioComment : Element
    {
        public AudioComment(IElementFactory factory) : base(factory)
        {
        }

        public string NameOrDescription { get; set; }
        public Uri AudioURL { get; set; }

        public void DeepCopyTo(AudioComment target)
        {
            target.NameOrDescription = NameOrDescription;
            target.AudioURL = AudioURL;
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitAudioComment(this);
        }

        protected virtual void DerivedDeepCopyTo(AudioComment target)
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
            writer.WriteStartElement("ac");
            XmlHelper.Write(writer, "n", NameOrDescription);
            XmlHelper.Write(writer, "u", AudioURL);
            DerivedWriteXmlAsEmbedded(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "n": NameOrDescription = XmlHelper.ReadString(r); return true;
                    case "u": AudioURL = XmlHelper.ReadUri(r); return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }
    }

    public class AudioCommentList : ElementList<AudioComment>
    {
        public AudioCommentList(IElementFactory factory) : base(factory)
        {
        }

        /// <summary>
        /// A list that gathers comments of several elements (they keep their own parents).
        /// </summary>
        public AudioCommentList() : base(null)
        {
        }

        internal void CopyTo(AudioCommentList target)
        {
            DeepCopyTo(target, c =>
            {
                AudioComment copy = Factory.CreateAudioComment();
                c.DeepCopyTo(copy);
                return copy;
            });
        }

        internal override void WriteItem(XmlWriter writer, AudioComment item)
        {
            item.WriteXml(writer);
        }

        internal override AudioComment CreateItem(XmlReader reader)
        {
            return Factory.CreateAudioComment();
        }

        internal override void ReadItem(XmlReader reader, AudioComment item)
        {
            item.ReadXml(reader);
        }
    }

    /// <summary>
    /// A file attached to a document.
    /// </summary>
    public class FileDescriptionItem : Element
    {
        public FileDescriptionItem(IElementFactory factory) : base(factory)
        {
        }

        public string DownloadURL { get; set; }
        public string OriginalName { get; set; }

        public void DeepCopyTo(FileDescriptionItem target)
        {
            target.DownloadURL = DownloadURL;
            target.OriginalName = OriginalName;
            DerivedDeepCopyTo(target);
        }

        public void Accept(ILocalVisitor visitor)
        {
            visitor.VisitFileDescriptionItem(this);
        }

        protected virtual void DerivedDeepCopyTo(FileDescriptionItem target)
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
            writer.WriteStartElement("fd");
            XmlHelper.Write(writer, "u", DownloadURL);
            XmlHelper.Write(writer, "on", OriginalName);
            DerivedWriteXmlAsEmbedded(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "u": DownloadURL = XmlHelper.ReadString(r); return true;
                    case "on": OriginalName = XmlHelper.ReadString(r); return true;
                    default: return DerivedReadXmlAsEmbedded(r);
                }
            });
        }
    }

    public class FileDescriptionList : ElementList<FileDescriptionItem>
    {
        public FileDescriptionList(IElementFactory factory) : base(factory)
        {
        }

        internal override void WriteItem(XmlWriter writer, FileDescriptionItem item)
        {
            item.WriteXml(writer);
        }

        internal override FileDescriptionItem CreateItem(XmlReader reader)
        {
            return Factory.CreateFileDescriptionItem();
        }

        internal override void ReadItem(XmlReader reader, FileDescriptionItem item)
        {
            item.ReadXml(reader);
        }
    }

    /// <summary>
    /// A text comment of a document.
    /// </summary>
    public class TextualAnnotation
    {
        public string Text { get; set; }
        public AuthorSignature Signature { get; set; }

        internal TextualAnnotation Copy()
        {
            return new TextualAnnotation { Text = Text, Signature = Signature?.Copy() };
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ta");
            XmlHelper.Write(writer, "t", Text);
            Signature?.WriteXml(writer);
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader, IElementFactory factory)
        {
            XmlHelper.ReadChildren(reader, r =>
            {
                switch (r.LocalName)
                {
                    case "t": Text = XmlHelper.ReadString(r); return true;
                    case "sg": Signature = AuthorSignature.ReadXml(r, factory); return true;
                    default: return false;
                }
            });
        }
    }

    public class TextualAnnotationList : ElementList<TextualAnnotation>
    {
        public TextualAnnotationList(IElementFactory factory) : base(factory)
        {
        }

        internal override void WriteItem(XmlWriter writer, TextualAnnotation item)
        {
            item.WriteXml(writer);
        }

        internal override TextualAnnotation CreateItem(XmlReader reader)
        {
            return new TextualAnnotation();
        }

        internal override void ReadItem(XmlReader reader, TextualAnnotation item)
        {
            item.ReadXml(reader, Factory);
        }
    }
}
