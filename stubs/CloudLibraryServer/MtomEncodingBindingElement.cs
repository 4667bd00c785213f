using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml;

namespace Renmevik.Stubs.CloudLibraryServer
{
    /// <summary>
    /// MTOM for the media server's file service as Mono's WCF client sends it: that client puts
    /// the MIME headers (with the boundary) at the start of the body rather than in the HTTP
    /// header, so a request whose content type has no boundary is read from its body's headers.
    /// Answers are written as plain MTOM with the boundary in the content type.
    /// </summary>
    public class MtomEncodingBindingElement : MessageEncodingBindingElement
    {
        private readonly MtomMessageEncodingBindingElement m_inner = new MtomMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8)
        {
            ReaderQuotas = { MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue }
        };

        public override MessageVersion MessageVersion
        {
            get { return m_inner.MessageVersion; }
            set { m_inner.MessageVersion = value; }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new Factory(new Encoder(m_inner.CreateMessageEncoderFactory().Encoder));
        }

        public override BindingElement Clone()
        {
            return new MtomEncodingBindingElement();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            return context.CanBuildInnerChannelListener<TChannel>();
        }

        private class Factory : MessageEncoderFactory
        {
            private readonly MessageEncoder m_encoder;

            public Factory(MessageEncoder encoder) { m_encoder = encoder; }

            public override MessageEncoder Encoder { get { return m_encoder; } }

            public override MessageVersion MessageVersion { get { return m_encoder.MessageVersion; } }
        }

        private class Encoder : MessageEncoder
        {
            private readonly MessageEncoder m_inner;
            private readonly string m_boundary = Guid.NewGuid().ToString("N");

            public Encoder(MessageEncoder inner) { m_inner = inner; }

            public override string ContentType
            {
                get { return "multipart/related; type=\"application/xop+xml\"; boundary=\"" + m_boundary + "\"; start=\"<root>\"; start-info=\"text/xml\""; }
            }

            public override string MediaType { get { return "multipart/related"; } }

            public override MessageVersion MessageVersion { get { return m_inner.MessageVersion; } }

            public override bool IsContentTypeSupported(string contentType) { return true; }

            private static string BoundaryHeader(string contentType)
            {
                return contentType != null && contentType.Contains("boundary") ? contentType : null;
            }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                return m_inner.ReadMessage(buffer, bufferManager, BoundaryHeader(contentType));
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                return m_inner.ReadMessage(stream, maxSizeOfHeaders, BoundaryHeader(contentType));
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateMtomWriter(stream, Encoding.UTF8, int.MaxValue, "text/xml", m_boundary, "root", false, false))
                {
                    message.WriteMessage(writer);
                    writer.Flush();
                }
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                MemoryStream stream = new MemoryStream();
                stream.Write(new byte[messageOffset], 0, messageOffset);
                WriteMessage(message, stream);
                byte[] buffer = bufferManager.TakeBuffer((int)stream.Length);
                Array.Copy(stream.GetBuffer(), buffer, stream.Length);
                return new ArraySegment<byte>(buffer, messageOffset, (int)stream.Length - messageOffset);
            }
        }
    }
}
