using System.Collections.Generic;
using Renmevik.Component.Media;
using Renmevik.Component.MediaCore;
using Renmevik.Component.MiriRia;
using Renmevik.Model.Drawing;
using Xunit;

namespace Renmevik.Tests.Media
{
    /// <summary>
    /// M5: the timeline-object visitors: ranges in the document's time, objects kept or remade
    /// when the document comes back, and the changes the update visitor finds.
    /// </summary>
    public class TimelineVisitorTests
    {
        [Fact]
        public void Ranges_are_taken_in_the_parents_time_and_an_unbounded_node_is_empty()
        {
            long start = 0L;
            long end = 0L;
            TimelineObjectCreationVisitor.GetTimelineObjectRange(new Group { Start = 2L, End = 5L }, 10L, ref start, ref end);
            Assert.Equal(new[] { 12L, 15L }, new[] { start, end });

            TimelineObjectCreationVisitor.GetTimelineObjectRange(new Group(), 10L, ref start, ref end);
            Assert.Equal(new[] { 10L, 10L }, new[] { start, end });

            start = MediaFiles.Seconds(5.0);
            end = MediaFiles.Seconds(20.0);
            TimelineObjectCreationVisitor.GetNativeTimelineObjectRange(ref start, ref end);
            Assert.Equal(new[] { 0L, MediaFiles.Seconds(35.0) }, new[] { start, end });
        }

        [Fact]
        public void A_document_visited_again_keeps_its_unchanged_videos_and_remakes_the_moved_ones()
        {
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(null))
            using (IVideoComposer composer = factory.CreateVideoComposer(null))
            {
                DFCorePlayer player = ((VideoComposer)composer).CorePlayer;
                Document document = new Document();
                Group group = new Group { Start = MediaFiles.Seconds(1.0), End = MediaFiles.Seconds(3.0) };
                VideoNode first = new VideoNode(new MediaDescriptor(MediaFiles.Video, VideoOrientationEnum.Normal)) { Start = 0L, End = MediaFiles.Seconds(1.0) };
                VideoNode second = new VideoNode(new MediaDescriptor(MediaFiles.LongVideo, VideoOrientationEnum.Normal)) { Start = MediaFiles.Seconds(1.0), End = MediaFiles.Seconds(2.0) };
                group.AddChild(first);
                group.AddChild(second);
                document.AddChild(group);

                List<ITimelineObject> before = null;
                List<ITimelineObject> after = null;
                MediaFiles.OnUiThread(() =>
                {
                    player.SetCompositionView(new PlayerTestsView());
                    player.SetDrawingDocument(document);
                    before = player.TimelineObjects;
                    Assert.Equal(MediaFiles.Seconds(3.0), player.VideoDuration);

                    using (TimelineObjectUpdateVisitor update = new TimelineObjectUpdateVisitor(before, false))
                    {
                        update.VisitDocument(document);
                        Assert.False(update.HasFoundChanges());
                        second.End = MediaFiles.Seconds(1.5);
                        update.VisitDocument(document);
                        Assert.True(update.HasFoundChanges());
                        Assert.Equal(new[] { MediaFiles.Seconds(2.0), MediaFiles.Seconds(3.0) }, new[] { update.GetStart(), update.GetEnd() });
                    }

                    player.SetDrawingDocument(document);
                    after = player.TimelineObjects;
                    Assert.Equal(MediaFiles.Seconds(2.5), player.VideoDuration);
                });

                Assert.Equal(2, after.Count);
                Assert.Same(before[0], after[0]);
                Assert.NotSame(before[1], after[1]);
                Assert.Null(((VideoTimelineObject)before[1]).MediaDescriptor);

                List<ITimelineObject> cloned = new List<ITimelineObject>();
                new TimelineObjectCloneVisitor(after, cloned).VisitDocument((Document)document.Clone());
                Assert.Equal(after, cloned);
            }
        }

        private class PlayerTestsView : ICompositionView
        {
            public ICompositionContainer CompositionContainer
            {
                get { return new CompositionContainer(0UL, 0UL); }
            }

            public IViewBoxManager ViewBoxManager
            {
                get { return null; }
            }

            public event CompositionContainerChangedHandler CompositionContainerChanged;
        }
    }
}
