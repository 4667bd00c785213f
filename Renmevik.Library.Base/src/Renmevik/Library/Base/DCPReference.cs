using System;
using System.Globalization;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// Reference to an item of a library: a pool (channel), a collection of a pool, a match
    /// (document), a scene or a segment of a match, or a tagging template. Ids are database ids;
    /// a match not yet in the database is named by its uuid. Two references are equal when they
    /// name the same item.
    /// </summary>
    public class DCPReference : IEquatable<DCPReference>
    {
        public enum KindEnum
        {
            Undefined,
            Pool,
            PoolCollection,
            Match,
            Scene,
            Segment,
            TaggingTemplate
        }

        private const char SEPARATOR = '/';

        public DCPReference()
        {
        }

        public DCPReference(long poolId)
        {
            PoolId = poolId;
            Kind = KindEnum.Pool;
        }

        /// <summary>
        /// A collection of a pool; it names no match (MatchId -1) until one is set.
        /// </summary>
        public DCPReference(long poolId, long collectionId) : this(poolId)
        {
            CollectionId = collectionId;
            MatchId = -1;
            Kind = KindEnum.PoolCollection;
        }

        public DCPReference(long poolId, long collectionId, long matchId) : this(poolId, collectionId)
        {
            MatchId = matchId;
            Kind = KindEnum.Match;
        }

        public DCPReference(long poolId, long collectionId, long matchId, long sceneId) : this(poolId, collectionId, matchId)
        {
            SceneId = sceneId;
            Kind = KindEnum.Scene;
        }

        public DCPReference(long poolId, long collectionId, long matchId, long sceneId, long segmentId)
            : this(poolId, collectionId, matchId, sceneId)
        {
            SegmentId = segmentId;
            Kind = KindEnum.Segment;
        }

        /// <summary>
        /// A match known by its uuid only (not yet in the database).
        /// </summary>
        public DCPReference(Guid matchUuid)
        {
            MatchUuid = matchUuid;
            Kind = KindEnum.Match;
        }

        public DCPReference(Guid matchUuid, long sceneId) : this(matchUuid)
        {
            SceneId = sceneId;
            Kind = KindEnum.Scene;
        }

        public DCPReference(Guid matchUuid, long sceneId, long segmentId) : this(matchUuid, sceneId)
        {
            SegmentId = segmentId;
            Kind = KindEnum.Segment;
        }

        public DCPReference(DCPReference other)
        {
            Kind = other.Kind;
            PoolId = other.PoolId;
            CollectionId = other.CollectionId;
            MatchId = other.MatchId;
            SceneId = other.SceneId;
            SegmentId = other.SegmentId;
            MatchUuid = other.MatchUuid;
            TaggingTemplateId = other.TaggingTemplateId;
            TaggingTemplateUuid = other.TaggingTemplateUuid;
        }

        /// <summary>
        /// Parses the form that ToString gives.
        /// </summary>
        public DCPReference(string reference)
        {
            string[] parts = reference.Split(SEPARATOR);
            if (parts.Length != 9)
            {
                throw new FormatException($"Invalid content reference '{reference}'.");
            }
            Kind = (KindEnum)Enum.Parse(typeof(KindEnum), parts[0]);
            PoolId = long.Parse(parts[1], CultureInfo.InvariantCulture);
            CollectionId = long.Parse(parts[2], CultureInfo.InvariantCulture);
            MatchId = long.Parse(parts[3], CultureInfo.InvariantCulture);
            SceneId = long.Parse(parts[4], CultureInfo.InvariantCulture);
            SegmentId = long.Parse(parts[5], CultureInfo.InvariantCulture);
            TaggingTemplateId = long.Parse(parts[6], CultureInfo.InvariantCulture);
            MatchUuid = Guid.Parse(parts[7]);
            TaggingTemplateUuid = Guid.Parse(parts[8]);
        }

        public static DCPReference CreateTaggingTemplateReference(Guid taggingTemplateUuid)
        {
            return new DCPReference { Kind = KindEnum.TaggingTemplate, TaggingTemplateUuid = taggingTemplateUuid };
        }

        public static DCPReference CreateTaggingTemplateReferenceForLocalId(int taggingTemplateId)
        {
            return new DCPReference { Kind = KindEnum.TaggingTemplate, TaggingTemplateId = taggingTemplateId };
        }

        private long m_matchId;
        private long m_sceneId;
        private long m_segmentId;
        private Guid m_matchUuid;

        /// <summary>
        /// Setting the id of a deeper item (a match id or uuid, a scene id, a segment id) makes the
        /// reference name that item.
        /// </summary>
        public KindEnum Kind { get; private set; }
        public long PoolId { get; set; }
        public long CollectionId { get; set; }

        public long MatchId
        {
            get { return m_matchId; }
            set
            {
                m_matchId = value;
                if (value > 0 && Kind < KindEnum.Match)
                {
                    Kind = KindEnum.Match;
                }
            }
        }

        public long SceneId
        {
            get { return m_sceneId; }
            set
            {
                m_sceneId = value;
                if (value != 0 && Kind < KindEnum.Scene)
                {
                    Kind = KindEnum.Scene;
                }
            }
        }

        public long SegmentId
        {
            get { return m_segmentId; }
            set
            {
                m_segmentId = value;
                if (value != 0 && Kind < KindEnum.Segment)
                {
                    Kind = KindEnum.Segment;
                }
            }
        }

        public Guid MatchUuid
        {
            get { return m_matchUuid; }
            set
            {
                m_matchUuid = value;
                if (value != Guid.Empty && Kind < KindEnum.Match)
                {
                    Kind = KindEnum.Match;
                }
            }
        }

        public long TaggingTemplateId { get; set; }
        public Guid TaggingTemplateUuid { get; set; }

        /// <summary>
        /// A pool, or the pool's own entry among its collections (collection 0).
        /// </summary>
        public bool IsPool
        {
            get { return Kind == KindEnum.Pool || (Kind == KindEnum.PoolCollection && CollectionId == 0); }
        }

        /// <summary>
        /// A collection; collection -1 names no collection.
        /// </summary>
        public bool IsCollection
        {
            get { return Kind == KindEnum.PoolCollection && CollectionId != 0 && CollectionId != -1; }
        }

        public bool IsMatch
        {
            get { return Kind == KindEnum.Match; }
        }

        public bool IsScene
        {
            get { return Kind == KindEnum.Scene; }
        }

        public bool IsSegment
        {
            get { return Kind == KindEnum.Segment; }
        }

        public bool IsTaggingTemplate
        {
            get { return Kind == KindEnum.TaggingTemplate; }
        }

        /// <summary>
        /// The item that holds this one: segment, scene, match, collection, pool; null for a pool.
        /// </summary>
        public DCPReference ParentOf()
        {
            var parent = new DCPReference(this);
            switch (Kind)
            {
                case KindEnum.Segment:
                    parent.SegmentId = 0;
                    parent.Kind = KindEnum.Scene;
                    return parent;
                case KindEnum.Scene:
                    parent.SceneId = 0;
                    parent.Kind = KindEnum.Match;
                    return parent;
                case KindEnum.Match:
                    return new DCPReference(PoolId, CollectionId);
                case KindEnum.PoolCollection:
                case KindEnum.TaggingTemplate:
                    return new DCPReference(PoolId);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The match of a match, a scene or a segment; null for other kinds.
        /// </summary>
        public DCPReference MatchOf()
        {
            if (!IsMatch && !IsScene && !IsSegment)
            {
                return null;
            }
            var match = new DCPReference(this) { SceneId = 0, SegmentId = 0 };
            match.Kind = KindEnum.Match;
            return match;
        }

        public bool IsEqualOrParentOf(DCPReference other)
        {
            for (DCPReference item = other; item != null; item = item.ParentOf())
            {
                if (Equals(item))
                {
                    return true;
                }
            }
            return false;
        }

        public bool Equals(DCPReference other)
        {
            return !ReferenceEquals(other, null)
                && Kind == other.Kind
                && PoolId == other.PoolId
                && CollectionId == other.CollectionId
                && MatchId == other.MatchId
                && SceneId == other.SceneId
                && SegmentId == other.SegmentId
                && MatchUuid == other.MatchUuid
                && TaggingTemplateId == other.TaggingTemplateId
                && TaggingTemplateUuid == other.TaggingTemplateUuid;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DCPReference);
        }

        public override int GetHashCode()
        {
            return ((int)Kind * 397) ^ PoolId.GetHashCode() ^ (CollectionId.GetHashCode() << 3) ^ (MatchId.GetHashCode() << 7)
                ^ (SceneId.GetHashCode() << 11) ^ (SegmentId.GetHashCode() << 13) ^ MatchUuid.GetHashCode()
                ^ TaggingTemplateId.GetHashCode() ^ TaggingTemplateUuid.GetHashCode();
        }

        public static bool operator ==(DCPReference left, DCPReference right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(DCPReference left, DCPReference right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return string.Join(SEPARATOR.ToString(), Kind,
                PoolId.ToString(CultureInfo.InvariantCulture), CollectionId.ToString(CultureInfo.InvariantCulture),
                MatchId.ToString(CultureInfo.InvariantCulture), SceneId.ToString(CultureInfo.InvariantCulture),
                SegmentId.ToString(CultureInfo.InvariantCulture), TaggingTemplateId.ToString(CultureInfo.InvariantCulture),
                MatchUuid, TaggingTemplateUuid);
        }
    }
}
