using System;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// Who made an element and when (UTC).
    /// </summary>
    public class AuthorSignature
    {
        public DateTime CreationDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public long UserId { get; set; }

        public void DeepCopyTo(AuthorSignature target)
        {
            target.CreationDate = CreationDate;
            target.ModifiedDate = ModifiedDate;
            target.UserId = UserId;
        }

        internal AuthorSignature Copy()
        {
            var copy = new AuthorSignature();
            DeepCopyTo(copy);
            return copy;
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("sg");
            writer.WriteElementString("cd", XmlConvert.ToString(CreationDate, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("md", XmlConvert.ToString(ModifiedDate, XmlDateTimeSerializationMode.Utc));
            writer.WriteElementString("u", XmlConvert.ToString(UserId));
            writer.WriteEndElement();
        }

        internal static AuthorSignature ReadXml(XmlReader reader, IElementFactory factory)
        {
            AuthorSignature signature = factory.CreateAuthorSignature();
            reader.ReadStartElement("sg");
            signature.CreationDate = XmlConvert.ToDateTime(reader.ReadElementString("cd"), XmlDateTimeSerializationMode.Utc);
            signature.ModifiedDate = XmlConvert.ToDateTime(reader.ReadElementString("md"), XmlDateTimeSerializationMode.Utc);
            signature.UserId = XmlConvert.ToInt64(reader.ReadElementString("u"));
            reader.ReadEndElement();
            return signature;
        }
    }
}
