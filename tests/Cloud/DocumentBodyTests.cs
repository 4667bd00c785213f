using System;
using System.IO;
using System.Xml;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Library.Web;
using Renmevik.Model.LocalSession;
using Renmevik.Model.WebSession;
using Renmevik.Tests.Documents;
using Xunit;
using Base = Renmevik.Library.Base;

namespace Renmevik.Tests.Cloud
{
    [Collection("Cloud")]
    public class DocumentBodyTests
    {
        private readonly CloudFixture m_cloud;

        public DocumentBodyTests(CloudFixture cloud)
        {
            m_cloud = cloud;
        }

        private static AsyncCompletedEventArgs<string> Call(Action<WebServiceClient, Action<AsyncCompletedEventArgs<string>>> call)
        {
            AsyncCompletedEventArgs<string> completion = null;
            call(WebServiceClient.Create(), e => completion = e);
            CloudFixture.WaitFor(() => completion != null);
            Assert.Null(completion.Error);
            return completion;
        }

        [Fact]
        public void PublishedBodyIsFoundByItsShareUrlAndReadBackWhole()
        {
            WebSessionManager session = m_cloud.SignIn("publisher");
            long collectionId = m_cloud.CreateCollection(session, "Published");
            IDocument document = DocumentTests.FullDocument();
            var body = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(body))
            {
                ((Base.Document)document).WriteXml(writer);
            }

            string url = Call((c, done) => { c.AddDocumentToCollectionCompleted += (s, e) => done(e); c.AddDocumentToCollectionAsync(collectionId, body.ToString(), session.SecurityToken, false); }).Result;
            // The share address as the publisher's LocalShareItem reads it: the content reference in CR, unescaped.
            var reference = new DCPReference(new Uri(url).Query.Substring("?CR=".Length));
            Assert.Equal(session.UserInfo.PersonalChannelId, reference.PoolId);
            Assert.Equal(collectionId, reference.CollectionId);
            Assert.Equal(url, new WebLinkBuilder(WebServiceClient.ServerBaseUrl).BuildPresenterUrl(reference));

            string served = Call((c, done) => { c.GetDocumentFromCollectionCompleted += (s, e) => done(e); c.GetDocumentFromCollectionAsync(reference.CollectionId, reference.MatchId, session.SecurityToken); }).Result;
            var mediaFolder = Path.Combine(m_cloud.Storage, "media");
            var deserializer = new DocumentDeserializer(new MediaManager(new LibraryCoreSolleniaSession { DocumentBasePath = mediaFolder, MediaBasePath = mediaFolder, CachedMediaBasePath = mediaFolder }));
            using (XmlReader reader = XmlReader.Create(new StringReader(served)))
            {
                deserializer.ReadXml(reader);
            }
            IDocument imported = Factory.Document.CreateDocument();
            deserializer.DeepCopyTo((Base.Document)imported);
            Assert.Equal(DocumentTests.Xml(document), DocumentTests.Xml(imported));
        }
    }
}
