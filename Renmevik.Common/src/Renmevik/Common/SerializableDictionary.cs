using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Renmevik.Common
{
    /// <summary>
    /// A dictionary that XmlSerializer can write and read: one item element per entry, with a key
    /// and a value element each written by the serializer of its type.
    /// </summary>
    [Serializable]
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ITEM_ELEMENT_NAME = "item";
        private const string KEY_ELEMENT_NAME = "key";
        private const string VALUE_ELEMENT_NAME = "value";

        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }

            reader.MoveToContent();
            while (reader.NodeType == XmlNodeType.Element)
            {
                reader.ReadStartElement(ITEM_ELEMENT_NAME);
                reader.ReadStartElement(KEY_ELEMENT_NAME);
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement(VALUE_ELEMENT_NAME);
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                Add(key, value);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (KeyValuePair<TKey, TValue> entry in this)
            {
                writer.WriteStartElement(ITEM_ELEMENT_NAME);
                writer.WriteStartElement(KEY_ELEMENT_NAME);
                keySerializer.Serialize(writer, entry.Key);
                writer.WriteEndElement();
                writer.WriteStartElement(VALUE_ELEMENT_NAME);
                valueSerializer.Serialize(writer, entry.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
