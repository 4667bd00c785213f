using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Renmevik.Library;
using Xunit;
using Base = Renmevik.Library.Base;
using Data = Renmevik.Library.Data;

namespace Renmevik.Tests.Documents
{
    /// <summary>
    /// The rules that documents, templates and references rest on.
    /// </summary>
    public class DocumentRulesTests
    {
        private static void SetDatabaseIds(IDocument document, long documentId)
        {
            var updater = new Data.DocumentIdUpdater();
            updater.ReadXml(XmlReader.Create(new StringReader($"<diu><di>{documentId}</di></diu>")));
            updater.UpdateDocumentIds((Data.Document)document);
        }

        [Fact]
        public void XmlExchangeThroughTheBaseClassKeepsWrapperAndDatabaseId()
        {
            IDocument document = DocumentTests.FullDocument();
            SetDatabaseIds(document, 31);
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("body");
                ((Base.Document)document).WriteXml(writer);
                writer.WriteEndElement();
            }
            Assert.Contains("<li>31</li>", text.ToString());

            IDocument loaded = Factory.Document.CreateDocument();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                ((System.Xml.Serialization.IXmlSerializable)loaded).ReadXml(reader);
            }
            Assert.Equal(31, loaded.Id);
            Assert.Equal(2, loaded.Segments.Count);
        }

        [Fact]
        public void DocumentFileOpensWhileAnotherReaderHoldsIt()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dfp");
            ((Data.Document)DocumentTests.FullDocument()).SaveToFile(path);
            try
            {
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    IDocument loaded = Factory.Document.CreateDocument();
                    ((Data.Document)loaded).ReadFromFile(path);
                    Assert.Equal("Final", loaded.Name);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReferenceIdsAreUniqueInADocumentAndSurviveLoadingAndCopying()
        {
            IDocument document = DocumentTests.FullDocument();
            var ids = new List<int> { document.Scenes[0].ReferenceId };
            ids.AddRange(document.Segments.Select(s => s.ReferenceId));
            Assert.Equal(ids.Count, ids.Distinct().Count());
            Assert.DoesNotContain(0, ids);

            IDocument loaded = Factory.Document.CreateDocument();
            using (XmlReader reader = XmlReader.Create(new StringReader(DocumentTests.Xml(document))))
            {
                reader.MoveToContent();
                ((Base.Document)loaded).FullReadXmlAsEmbedded(reader);
            }
            ISegment added = Factory.Document.CreateSegment();
            loaded.Segments.Add(added);
            Assert.True(added.ReferenceId > ids.Max());

            IDocument copy = Factory.Document.CreateDocument();
            ((Base.Document)document).DeepCopyTo((Base.Document)copy);
            Assert.Same(copy.Scenes[0], copy.Segments[0].Scene);
            Assert.Same(copy.Medias[0], copy.Scenes[0].DeviceTracks[0].MediaList[0].Media);
            Assert.IsAssignableFrom<IAttachedFile>(copy.AttachedFileList[0]);
            Assert.Equal(DocumentTests.Xml(document), DocumentTests.Xml(copy));
        }

        private class OrderVisitor : ILibraryEntityVisitor
        {
            public readonly List<string> Names = new List<string>();
            public void VisitScene(IScene scene) => Names.Add(scene.Name);
            public void VisitSegment(ISegment segment) => Names.Add(segment.Name);
        }

        [Fact]
        public void LibraryVisitorSeesScenesThenSegments()
        {
            var visitor = new OrderVisitor();
            DocumentTests.FullDocument().Accept(visitor);
            Assert.Equal(new[] { "Camera 1", "Goal", "Corner" }, visitor.Names);
        }

        [Fact]
        public void KeywordsCompareIgnoringCaseAndAccentsAndSort()
        {
            IKeywordList keyword = DocumentTests.Keyword("Équipe", "Rouge", "Numéro 9");
            Assert.True(keyword.StartsWith(new[] { "equipe", "ROUGE" }));
            Assert.True(keyword.EndsWith(new[] { "numero 9" }));
            Assert.False(keyword.StartsWith(new[] { "Equipe", "Rouge", "Numéro 9", "x" }));
            Assert.True(keyword.Equals(DocumentTests.Keyword("EQUIPE", "rouge", "numero 9")));
            Assert.Equal("Équipe.Rouge.Numéro 9", keyword.ToString(null, null));

            IKeywordListList keywords = Factory.Document.CreateKeywordList();
            keywords.Add(DocumentTests.Keyword("Team", "Red"));
            keywords.Add(DocumentTests.Keyword("action"));
            keywords.Add(DocumentTests.Keyword("Team"));
            keywords.Sort();
            Assert.Equal(new[] { "action", "Team", "Team.Red" }, keywords.Select(k => k.ToString(null, null)));
        }

        [Fact]
        public void ContentReferencesNameParentsMatchesAndKinds()
        {
            var segment = new Base.DCPReference(1, 2, 3, 4, 5);
            Assert.True(segment.IsSegment);
            Assert.Equal(new Base.DCPReference(1, 2, 3, 4), segment.ParentOf());
            Assert.Equal(new Base.DCPReference(1, 2, 3), segment.MatchOf());
            Assert.Equal(new Base.DCPReference(1, 2), segment.ParentOf().ParentOf().ParentOf());
            Assert.True(new Base.DCPReference(1).IsEqualOrParentOf(segment));
            Assert.False(new Base.DCPReference(1, 9).IsEqualOrParentOf(segment));
            Assert.True(new Base.DCPReference(1, 0).IsPool);
            Assert.False(new Base.DCPReference(-1, -1).IsCollection);
            Assert.True(new Base.DCPReference(-1, 6).IsCollection);

            var unsaved = new Base.DCPReference(Guid.NewGuid(), 4);
            Assert.Equal(unsaved.MatchUuid, unsaved.MatchOf().MatchUuid);
            Assert.True(unsaved == new Base.DCPReference(unsaved.ToString()));
            var set = new HashSet<Base.DCPReference> { new Base.DCPReference(segment) };
            Assert.Contains(new Base.DCPReference(1, 2, 3, 4, 5), set);
            Assert.True(Base.DCPReference.CreateTaggingTemplateReferenceForLocalId(8).IsTaggingTemplate);
            Assert.Null(new Base.DCPReference(1).ParentOf());
        }
    }
}
