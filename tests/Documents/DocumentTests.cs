using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Renmevik.Library;
using Renmevik.Library.Data;
using Xunit;
using Base = Renmevik.Library.Base;
using Data = Renmevik.Library.Data;

namespace Renmevik.Tests.Documents
{
    /// <summary>
    /// D1-D5: documents and templates built through Factory.Document, saved and read back.
    /// </summary>
    public class DocumentTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "rdoc" + Guid.NewGuid().ToString("N"));

        public DocumentTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(m_folder))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(m_folder, true);
        }

        internal static IKeywordList Keyword(params string[] terms)
        {
            IKeywordList keyword = Factory.Document.CreateKeyword();
            keyword.CreateFromStringList(terms);
            return keyword;
        }

        /// <summary>
        /// A match with every kind of element: one video scene with a data track, two segments.
        /// </summary>
        internal static IDocument FullDocument()
        {
            IDocumentElementFactory factory = Factory.Document;
            IDocument document = factory.CreateDocument();
            document.Name = "Final";
            document.CommentDescription = "Cup final";
            document.Thumbnail = "final.jpg";
            document.MediaRootDir = "final";
            document.Keywords.Add(Keyword("Competition", "Cup"));

            IMedia video = factory.CreateMedia();
            video.LocalURL = "final.mp4";
            video.ThumbnailRemote = "http://media.example/final.jpg";
            video.VideoProperties = new Base.MediaProperties { Width = 1280, Height = 720, Duration = TimeSpan.FromMinutes(90).Ticks };
            document.Medias.Add(video);

            IScene scene = factory.CreateScene();
            scene.Name = "Camera 1";
            scene.CueIn = TimeSpan.FromSeconds(5);
            scene.CueOut = TimeSpan.FromMinutes(90);
            document.Scenes.Add(scene);
            scene.DeviceTracks.SetMediaToLegacyTrack(video);
            IDeviceTrack data = factory.CreateDeviceTrack(new Guid("1F2E3D4C-0000-0000-0000-000000000001"));
            data.Label = "GPS";
            scene.DeviceTracks.Add(data);
            scene.DeviceTrackProperties.FindOrCreatePropertyForTrackIndex(1).Thumbnail = "gps.jpg";

            ISegment goal = factory.CreateSegment();
            goal.Name = "Goal";
            goal.Scene = scene;
            goal.CueIn = new MediaPosition(TimeSpan.FromSeconds(60));
            goal.CueOut = new MediaPosition(TimeSpan.FromSeconds(70));
            goal.Color = "Color3";
            goal.Keywords.Add(Keyword("Team", "Red"));
            IAudioComment comment = factory.CreateAudioComment();
            comment.NameOrDescription = "Great shot";
            comment.AudioURL = new Uri("goal.wav", UriKind.Relative);
            goal.AudioComments.Add(comment);
            goal.Drawing = factory.CreateDrawing();
            goal.Drawing.ImageUri = new Uri("goal.png", UriKind.Relative);
            document.Segments.Add(goal);

            ISegment corner = factory.CreateSegment();
            corner.Name = "Corner";
            corner.Scene = scene;
            corner.CueIn = new MediaPosition(TimeSpan.FromSeconds(100));
            corner.CueOut = new MediaPosition(TimeSpan.FromSeconds(110));
            document.Segments.Add(corner);

            document.AttachedFileList = factory.CreateAttachedFileList();
            IAttachedFile sheet = factory.CreateAttachedFile();
            sheet.DownloadURL = "sheet.pdf";
            sheet.OriginalFileName = "Team sheet.pdf";
            document.AttachedFileList.Add(sheet);
            ((Base.Document)document).TextComments.Add(new Base.TextualAnnotation { Text = "Rainy" });
            return document;
        }

        internal static string Xml(IDocument document)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
            {
                ((Base.Document)document).FullWriteXmlAsEmbedded(writer);
            }
            return text.ToString();
        }

        [Fact]
        public void D1_DocumentSavedToDfpReadsBackEqual()
        {
            IDocument document = FullDocument();
            string path = Path.Combine(m_folder, "final" + Data.Document.PersistencyFileExtension);
            ((Data.Document)document).SaveToFile(path);

            IDocument loaded = Factory.Document.CreateDocument();
            Assert.True(((Data.Document)loaded).IsADocumentFile(path));
            ((Data.Document)loaded).ReadFromFile(path);

            Assert.Equal(Xml(document), Xml(loaded));
            ISegment goal = loaded.Segments[0];
            Assert.Same(loaded.Scenes[0], goal.Scene);
            Assert.Equal(TimeSpan.FromSeconds(65).Ticks, goal.MediaCueIn.Ticks);
            Assert.Equal("Red", goal.Keywords[0].Second);
            Assert.Equal("Great shot", goal.AudioComments[0].NameOrDescription);
            ITrimmedMedia trimmed = loaded.Scenes[0].DeviceTracks.GetOrCreateLegacyTrack().MediaList[0];
            Assert.Same(loaded.Medias[0], trimmed.Media);
            Assert.Equal(2, loaded.Scenes[0].DeviceTracks.Count);
            Assert.Equal("Team sheet.pdf", loaded.AttachedFileList[0].OriginalFileName);
            Assert.Equal(document.Guid, loaded.Guid);
        }

        [Fact]
        public void D2_TaggingTemplateSavedToDftReadsBack()
        {
            ITaggingTemplate template = Factory.Document.CreateTaggingTemplate();
            template.Name = "Football";
            template.Description = "Match events";
            template.Language = "en";
            template.Keywords.Add(Keyword("Action", "Shot"));
            string path = Path.Combine(m_folder, "football" + Data.TaggingTemplate.PersistencyFileExtension);
            ((Data.TaggingTemplate)template).SaveToFile(path);

            ITaggingTemplate loaded = Factory.Document.CreateTaggingTemplate();
            Assert.True(((Data.TaggingTemplate)loaded).IsATaggingTemplateFile(path));
            ((Data.TaggingTemplate)loaded).ReadFromFile(path);
            Assert.Equal(new object[] { "Football", "Match events", "en", template.Guid, "Shot" },
                new object[] { loaded.Name, loaded.Description, loaded.Language, loaded.Guid, loaded.Keywords[0].Second });
            Assert.Equal(template.Signature.CreationDate, loaded.Signature.CreationDate);

            ITaggingTemplate clone = template.Clone();
            Assert.Equal(template.GenerateWebServiceSerializedForm(), clone.GenerateWebServiceSerializedForm());
        }

        [Fact]
        public void D3_DocumentIdsAreRemappedFromTheDatabaseIds()
        {
            IDocument document = FullDocument();
            var updater = new DocumentIdUpdater();
            updater.ReadXml(XmlReader.Create(new StringReader(
                $"<diu><di>42</di><r id='{document.Scenes[0].ReferenceId}'>7</r>" +
                $"<r id='{document.Segments[0].ReferenceId}'>8</r><r id='{document.Segments[1].ReferenceId}'>9</r></diu>")));
            updater.UpdateDocumentIds((Data.Document)document);
            Assert.Equal(new long[] { 42, 7, 8, 9 },
                new[] { document.Id, document.Scenes[0].Id, document.Segments[0].Id, document.Segments[1].Id });

            var readBack = new DocumentIdUpdater();
            readBack.CreateFromDocument((Data.Document)document);
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                readBack.WriteXml(writer);
            }
            Assert.Contains("<di>42</di>", text.ToString());
            Assert.Contains($"<r id=\"{document.Segments[1].ReferenceId}\">9</r>", text.ToString());
        }

        [Fact]
        public void D4_DisassociatingFromRemoteZapsRemoteLinksAndKeepsLocalOnes()
        {
            IDocument document = FullDocument();
            document.ThumbnailRemote = "http://media.example/doc.jpg";
            document.UrlOfUploadedInstance = "http://library.example/m/3";
            document.Segments[0].ThumbnailRemote = "http://media.example/goal.jpg";
            document.Segments[0].AudioComments[0].AudioURLRemote = new Uri("http://media.example/goal.wav");
            document.Segments[0].Drawing.ImageUriRemote = new Uri("http://media.example/goal.png");
            document.AttachedFileList[0].DownloadURLRemote = "http://media.example/sheet.pdf";
            document.Scenes[0].DeviceTrackProperties[0].ThumbnailRemote = "http://media.example/gps.jpg";

            document.DisassociateFromRemote();

            Assert.Equal(string.Empty, document.ThumbnailRemote);
            Assert.Null(document.UrlOfUploadedInstance);
            Assert.Equal(string.Empty, document.Medias[0].ThumbnailRemote);
            Assert.Equal(string.Empty, document.Segments[0].ThumbnailRemote);
            Assert.Null(document.Segments[0].AudioComments[0].AudioURLRemote);
            Assert.Null(document.Segments[0].Drawing.ImageUriRemote);
            Assert.Equal(string.Empty, document.AttachedFileList[0].DownloadURLRemote);
            Assert.Equal(string.Empty, document.Scenes[0].DeviceTrackProperties[0].ThumbnailRemote);
            Assert.Equal("final.jpg", document.Thumbnail);
            Assert.Equal("final.mp4", document.Medias[0].LocalURL);
            Assert.Equal(-1, document.RemoteDBId);
        }

        [Fact]
        public void D5_ReferencesOfElementsAndOfTheCloudSource()
        {
            IDocument document = FullDocument();
            new DocumentIdUpdater().UpdateDocumentIds((Data.Document)document);
            var updater = new DocumentIdUpdater();
            updater.ReadXml(XmlReader.Create(new StringReader(
                $"<diu><di>42</di><r id='{document.Scenes[0].ReferenceId}'>7</r><r id='{document.Segments[1].ReferenceId}'>9</r></diu>")));
            updater.UpdateDocumentIds((Data.Document)document);

            Assert.Equal(new Base.DCPReference(-1, -1, 42), document.GetDCPReference());
            Assert.Equal(new Base.DCPReference(-1, -1, 42, 7), document.Scenes[0].GetDCPReference());
            Base.DCPReference corner = document.Segments[1].GetDCPReference();
            Assert.Equal(new Base.DCPReference(-1, -1, 42, 7, 9), corner);
            Assert.Equal(corner, new Base.DCPReference(corner.ToString()));

            // A document that came from the cloud library knows its pool, collection and id there.
            string xml = Xml(document).Replace("</dd>",
                "<fi>55</fi><pdsi><pi>3</pi><pn>Club</pn><ci>12</ci><cn>Cup</cn></pdsi></dd>");
            IDocument imported = Factory.Document.CreateDocument();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                ((Base.Document)imported).FullReadXmlAsEmbedded(reader);
            }
            Assert.Equal(55, imported.RemoteDBId);
            Assert.Equal("dcpl://www.contentserver.example/p3/c12/m55", imported.SourceInfo.GetForeignReference().AbsoluteUri);
            Assert.Null(document.SourceInfo.GetForeignReference());
        }
    }
}
