using System;
using System.IO;
using System.Xml;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.ViewModel.Tagger;
using Xunit;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G1: what tagging rests on besides the WPF-bound view models (TaggingViewModel holds a
    /// routed command): the event buttons of a panel and their XML, and the match lock that the
    /// tagger holds while the images of its segments are made (counted, and refused to another
    /// tagger meanwhile).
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
        public void G1_EventButtonsKeepTheirEventThroughXml()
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
    }
}
