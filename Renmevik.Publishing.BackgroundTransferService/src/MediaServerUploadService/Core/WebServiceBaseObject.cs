/*
 * Turns a derived object into text and back by calling the subclass's own WriteXml and ReadXml, in
 * two forms: plain XML text, or that XML gzip-compressed and base-64 encoded. Each form is read
 * back only by its matching Create method. The XML layout is left entirely to the subclass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.IO.Compression;

namespace Renmevik.MediaServerUploadService.Core
{
    public abstract class WebServiceBaseObject
    {
        public abstract void ReadXml(XmlReader reader);
        public abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// XmlWriter over a StringWriter writes an XML declaration naming the StringWriter's UTF-16
        /// encoding. CreateFromSerializedStringForm reads this text back.
        /// </summary>
        public string GetSerializedStringForm()
        {
            using (var stream = new System.IO.StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(stream))
                {
                    WriteXml(writer);
                    writer.Flush();
                }
                return stream.ToString();
            }
        }

        public void CreateFromSerializedStringForm(string serializedForm)
        {
            using (StringReader stream = new StringReader(serializedForm))
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    ReadXml(reader);
                }
            }
        }

        public string GetCompressedSerializedStringForm()
        {
            // Serialize the object to a memory stream
            using (var msOriginal = new MemoryStream())
            {
                var xmlSettings = new XmlWriterSettings();
                xmlSettings.OmitXmlDeclaration = true;
                // The compressed form leaves out the XML declaration, so the payload holds only
                // what WriteXml produces.
                using (XmlWriter writer = XmlWriter.Create(msOriginal, xmlSettings))
                {
                    WriteXml(writer);
                    // The writer buffers its output, so it must be flushed before msOriginal's
                    // bytes are read below.
                    writer.Flush();

                    // Compress the memory stream into a second memory stream
                    MemoryStream msCompressed = new MemoryStream();
                    // leaveOpen is true, so msCompressed stays usable after this block. Disposing
                    // the GZipStream writes the final compressed block, so the base-64 conversion
                    // has to come after it.
                    using (GZipStream compressionStream = new GZipStream(msCompressed, CompressionMode.Compress, true))
                    {
                        // GetBuffer returns the whole internal array, which can be longer than the
                        // data, so Length bounds the write. The base-64 call below does the same.
                        compressionStream.Write(msOriginal.GetBuffer(), 0, (int)msOriginal.Length);
                    }

                    // Convert the buffer containing the compress data to a base-64 string
                    return Convert.ToBase64String(msCompressed.GetBuffer(), 0, (int)msCompressed.Length);
                }
            }
        }


        public void CreateFromCompressedSerializedStringForm(string compressedText)
        {
            byte[] base64Data = Convert.FromBase64String(compressedText);

            // Get the uncompressed data into a memory stream
            using (MemoryStream compressedMs = new MemoryStream(base64Data))
            {
                MemoryStream uncompressedMs = new MemoryStream();
                using (GZipStream compressionStream = new GZipStream(compressedMs, CompressionMode.Decompress, true))
                {
                compressionStream.CopyTo(uncompressedMs);
                }

                // CopyTo leaves the position at the end of the stream, so rewinding lets the
                // XmlReader start at the first decompressed byte.
                uncompressedMs.Position = 0;

                // Deserialize the data from the second memory stream
                using (XmlReader reader = XmlReader.Create(uncompressedMs))
                {
                    ReadXml(reader);
                }
            }
        }
    }
}
