namespace Renmevik.Library.Base
{
    /// <summary>
    /// What the signed-in user may do in a channel.
    /// </summary>
    public class UserChannelRights
    {
        public bool CanAdmin { get; set; }
        public bool CanDefineKeyword { get; set; }
        public bool CanDeleteMatch { get; set; }
        public bool CanManageContent { get; set; }
        public bool IsLoggedInMember { get; set; }
    }

    /// <summary>
    /// What the signed-in user may do in a collection.
    /// </summary>
    public class UserCollectionRights
    {
        public bool CanCopyMatch { get; set; }
        public bool CanDownload { get; set; }
        public bool CanEditMatch { get; set; }
        public bool CanEditMyComment { get; set; }
        public bool CanPromoteMatch { get; set; }
        public bool CanRemoveMatch { get; set; }
        public bool CanSubscribe { get; set; }
        public bool IsSubscribed { get; set; }
    }

    /// <summary>
    /// What a channel holds beyond its basic description.
    /// </summary>
    public class ChannelExtended
    {
    }

    /// <summary>
    /// What a new segment is made of (scene, cue points, name, kind, keywords).
    /// </summary>
    public class NewSegmentCreationInfo
    {
        public long SceneId { get; set; }
        public long CueIn { get; set; }
        public long CueOut { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public SegmentBasic.SegmentTypeEnum SegmentType { get; set; }
        public KeywordList Keywords { get; set; }
    }
}
