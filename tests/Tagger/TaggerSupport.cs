using System;
using System.IO;
using System.Threading;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Model.Presenter;
using Renmevik.Tests.LocalLibrary;
using Renmevik.Tests.Media;
using Renmevik.ViewModel.Tagger;
using Xunit;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// What the tagger tests share: matches of the local library made as the tagger imports videos
    /// (TaggerViewModelBase.StaticAddScene, over the media component and its engine stand-in), a
    /// composition view, and waiting for the player.
    /// </summary>
    internal static class TaggerSupport
    {
        public static readonly DFSoftwareVideoComponentFactory Factory = new DFSoftwareVideoComponentFactory(null);

        /// <summary>
        /// A match of as many scenes as asked, each holding a copy of the 2-second test video.
        /// </summary>
        public static IPresenterItemMatch CreateMatch(LocalLibraryFixture library, string name, int sceneCount)
        {
            IPresenterItemMatch match = library.Factory.CreateTempMatch(true);
            match.Name = name;
            for (int i = 0; i < sceneCount; i++)
            {
                string clip = MediaFiles.Output(name + i + ".mp4");
                File.Copy(MediaFiles.Video, clip);
                Assert.True(TaggerViewModelBase.StaticAddScene(match, clip, Factory));
            }
            return match;
        }

        public static IPresenterItemSegment AddSegment(LocalLibraryFixture library, IPresenterItemScene scene, double cueIn, double cueOut, string name)
        {
            return library.Factory.CreateSegment(scene, MediaFiles.Seconds(cueIn), MediaFiles.Seconds(cueOut), name);
        }

        /// <summary>
        /// Waits until the condition, read on the UI thread, holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            bool holds = false;
            while (!holds && DateTime.UtcNow < end)
            {
                MediaFiles.OnUiThread(() => holds = condition());
                if (!holds)
                {
                    Thread.Sleep(20);
                }
            }
            Assert.True(holds, "condition not reached");
        }

        public class CompositionView : ICompositionView
        {
            public ICompositionContainer CompositionContainer
            {
                get { return new CompositionContainer(0UL, 0UL); }
            }

            public IViewBoxManager ViewBoxManager { get; set; }

            public event CompositionContainerChangedHandler CompositionContainerChanged;
        }
    }
}
