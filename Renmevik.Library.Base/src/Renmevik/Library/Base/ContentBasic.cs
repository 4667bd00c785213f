using System;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// What a library listing holds of an item, without loading it.
    /// </summary>
    public class ContentBase
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Thumbnail { get; set; }
    }

    public class MatchBasic : ContentBase
    {
        public int ContentPoolId { get; set; }
        public int CollectionId { get; set; }
        public DateTime ModifiedDate { get; set; }
    }

    public class SceneBasic : ContentBase
    {
        public long DocumentId { get; set; }
    }

    public class SegmentBasic : ContentBase
    {
        public enum SegmentTypeEnum
        {
            Segment,
            Event
        }

        public long DocumentId { get; set; }
        public long SceneId { get; set; }
        public long CueIn { get; set; }
        public long CueOut { get; set; }
        public string Color { get; set; }
        public int AnnotationCount { get; set; }
        public DateTime CreationDate { get; set; }

        public void DeepCopyTo(SegmentBasic target)
        {
            target.Id = Id;
            target.Name = Name;
            target.Description = Description;
            target.Thumbnail = Thumbnail;
            target.DocumentId = DocumentId;
            target.SceneId = SceneId;
            target.CueIn = CueIn;
            target.CueOut = CueOut;
            target.Color = Color;
            target.AnnotationCount = AnnotationCount;
            target.CreationDate = CreationDate;
        }
    }

    public class CollectionBasic : ContentBase
    {
    }

    public class ChannelBasic : ContentBase
    {
    }

    public class TaggingTemplateBasic : ContentBase
    {
        public int ContentPoolId { get; set; }
        public TaggingTemplateKindEnum Kind { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public DateTimeOffset ModifiedDate { get; set; }
    }
}
