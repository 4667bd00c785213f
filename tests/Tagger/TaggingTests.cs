using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Renmevik.Component.Media;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Renmevik.ViewModel.Tagger;
using Xunit;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G1: what tagging rests on besides the WPF-bound view models (TaggingViewModel holds a
    /// routed command, so Mono cannot load the class): the event buttons of a panel and their XML,
    /// the still shot an event makes with its drawing and the images the image composer makes of it,
    /// kept through a saved match, and the match lock that the tagger holds while the images of its
    /// segments are made (counted, and refused to another tagger meanwhile).
    /// </summary>
    [Collection("LocalLibrary")]
    public class TaggingTests
    {
        private readonly LocalLibraryFixture m_library;

        public TaggingTests(LocalLibraryFixture library)
        {
            m_library = library;
        }

        [Fact]
        public void G1_AnEventButtonsStillShotKeepsItsTimeCodeAndImagesThroughASavedMatch()
        {
            EventButton button = new EventButton
            {
                Label = "Shot",
                Color = ColorTag.Red,
                Position = TimeSpan.FromSeconds(-1),
                Preroll = TimeSpan.FromSeconds(2),
                Duration = TimeSpan.FromSeconds(5)
            };
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                button.Save(writer);
            }

            EventButton loaded = new EventButton();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                loaded.Load(reader);
            }
            Assert.Equal(new object[] { "Shot", ColorTag.Red, TimeSpan.FromSeconds(-1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(5) },
                new object[] { loaded.Label, loaded.Color, loaded.Position, loaded.Preroll, loaded.Duration });

            // The still shot with a time code that TaggingViewModel saves (SaveSegment), its images
            // made into the scene's media folder under the library folder, whose name has a space.
            Assert.Contains(" ", m_library.Folder);
            IPresenterItemMatch match = m_library.CreateVideoMatch("G1 match");
            IPresenterItemSegment segment = m_library.Factory.CreateSegment(match.SceneList[0], MediaFiles.Seconds(1), MediaFiles.Seconds(1), loaded.Label);
            TextNode timeCode = new TextNode { Text = new TimeCodeData(segment.CueIn), TextAttribute = new TextAttribute() };
            TimeCodeDrawingTool.UpdateTimeCodeTextStroke(timeCode, segment.CueIn);
            segment.DrawingDocument = new Document();
            segment.DrawingDocument.AddChild(timeCode);
            segment.DrawingDocument.Accept(new EvaluateDataVisitor(new DataTime(segment.CueIn), false));
            ThumbnailDescriptor[] images = { MediaHelper.CreateThumbnailDescriptor(segment, false), MediaHelper.CreateDrawingImageThumbnailDescriptor(segment, true) };
            using (IImageComposer composer = TaggerSupport.Factory.CreateImageComposer())
            using (CountdownEvent done = new CountdownEvent(images.Length))
            {
                foreach (ThumbnailDescriptor image in images)
                {
                    MediaFiles.OnUiThread(() => composer.CreateFileImageAsync(SnapshotTests.VideoWithDrawing(), image, (success, client) => done.Signal(), null));
                }
                Assert.True(done.Wait(60000));
            }
            // TaggingViewModel.OnCreateFileImageCompleted attaches an image found at its local path.
            Assert.All(images, image => Assert.True(File.Exists(image.DestPath.LocalPath)));
            segment.SetThumbnail(images[0].DestPath);
            segment.SetDrawingImage(images[1].DestPath);
            segment.UpdateDB(PresenterItemPropertyEnum.DefaultUpdate);

            string file = Path.Combine(m_library.Folder, "G1 match.dfp");
            m_library.Factory.SaveMatch(match, file);
            IPresenterItemSegment reloaded = m_library.Factory.LoadMatch(file, false).SceneList[0].SegmentList.Single();
            Assert.Equal(images.Select(image => image.DestPath.LocalPath), new[] { reloaded.Thumbnail, reloaded.DrawingUrl });
            ITextNode readBack = (ITextNode)reloaded.DrawingDocument.Children[0];
            Assert.Equal("-00:00.50", readBack.Text.GetValue(new DataTime(MediaFiles.Seconds(0.5))));
            Assert.Equal(0.5, ColorHelper.GetColorDouble(readBack.TextAttribute.Stroke, new DataTime(MediaFiles.Seconds(0.5))).A);
        }

        [Fact]
        public void TheMatchLockIsCountedAndRefusedToAnotherTagger()
        {
            IPresenterItemMatch match = m_library.Factory.CreateSingleSceneDocument();
            RefCountedPIMatchLocker tagger = new RefCountedPIMatchLocker(match);
            PIMatchLocker other = new PIMatchLocker(match);

            Assert.True(tagger.TryAcquireLock());
            Assert.True(tagger.TryAcquireLock());
            Assert.True(tagger.IsLockedByMe());
            Assert.False(other.TryAcquireLock());

            Assert.False(tagger.ReleaseLock());
            Assert.False(other.TryAcquireLock());
            Assert.True(tagger.ReleaseLock());
            Assert.False(tagger.ReleaseLock());

            Assert.True(other.TryAcquireLock());
            Assert.False(tagger.TryAcquireLock());
            Assert.True(other.ReleaseLock());
            tagger.Dispose();
        }

        [Fact]
        public void ATaggerLockerDisposedWhileLockedUnlocksTheMatch()
        {
            IPresenterItemMatch match = m_library.Factory.CreateSingleSceneDocument();
            RefCountedPIMatchLocker tagger = new RefCountedPIMatchLocker(match);
            Assert.True(tagger.TryAcquireLock());

            tagger.Dispose();

            Assert.True(new PIMatchLocker(match).TryAcquireLock());
        }
    }
}
